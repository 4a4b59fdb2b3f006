/*
 * Reads the canvas positions of a list of images and hands those same positions back out to the
 * images in random order.
 */
using System.Windows;
using System.Windows.Controls;

namespace Reminis.Controller
{
    internal class ImagePositionHandler
    {             
        /// <summary>
        /// The positions are read lazily, when the sequence is enumerated, so a caller must copy
        /// them, for example with ToArray, before shuffling; otherwise it sees the new positions.
        /// </summary>
        public IEnumerable<Point> GetOriginalPositions(List<Image> images)
        {
            for (int i = 0; i < images.Count; i++)
            {
                Image image = images[i];
                yield return GetImagePosition(image);
            }
        }

        private Point GetImagePosition(Image image)
        {
            double left = Canvas.GetLeft(image);
            double top = Canvas.GetTop(image);
            return new Point(left, top);
        }

        /// <summary>
        /// Assigns the i-th shuffled point to the i-th image. There must be at least as many points
        /// as images or the indexing throws; extra points go unused.
        /// </summary>
        public void ShuffleImagePositions(Point[] originalPositions, ref List<Image> images)
        {
            Random rnd = new Random();
            List<Point> shuffledPositions = originalPositions.OrderBy(x => rnd.Next()).ToList();
            int positionIndex = 0;
            
            foreach (var image in images)
            {
                image.SetValue(Canvas.LeftProperty, shuffledPositions[positionIndex].X);
                image.SetValue(Canvas.TopProperty, shuffledPositions[positionIndex].Y);
                positionIndex++;
            }
        }
    }
}
