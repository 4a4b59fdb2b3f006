/*
 * Reads where each image sits on a canvas, then randomly swaps those positions among the images
 * and moves each image to its new spot. The position array must follow the image list's order and
 * be at least as long.
 */
using System.Windows;
using System.Windows.Controls;

namespace Reminis.Controller;

internal class ImagePositionHandler
{
    /// <summary>
    /// Na?te p?vodn? pozice v?ech image.
    /// </summary>
    public IEnumerable<Point> GetOriginalPositions(List<Image> images)
    {
        // Lazy: each position is read only when the sequence is enumerated.
        foreach (var image in images) yield return new Point(Canvas.GetLeft(image), Canvas.GetTop(image));
    }

    /// <summary>
    /// N?hodn? zam?en? p?vodn?ch poz?ic image.
    /// Zam?ch?v?n? pomoc? Fisher-Yates shuffle.
    /// </summary>
    public void ShuffleImagePositions(Point[] originalPositions, ref List<Image> images)
    {
        var rand = new Random();
        // Swaps happen on a copy, so the caller's array keeps the original positions.
        var positions = originalPositions.ToArray();
        for (var i = images.Count - 1; i > 0; i--)
        {
            // j runs from 0 to i, so an image can keep its own spot.
            var j = rand.Next(i + 1);
            (positions[i], positions[j]) = (positions[j], positions[i]);
            Canvas.SetLeft(images[i], positions[i].X);
            Canvas.SetTop(images[i], positions[i].Y);
            Canvas.SetLeft(images[j], positions[j].X);
            Canvas.SetTop(images[j], positions[j].Y);
        }
    }
}
