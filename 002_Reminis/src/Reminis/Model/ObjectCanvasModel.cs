/*
 * Holds the canvas images and rectangles, which rectangles belong to each image, and rectangle
 * positions with sizes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Reminis.Model;

public class ObjectCanvasModel
{
    public List<Image> Images { get; set; } = new ();
    
    public List<Rectangle> Rectangles { get; set; } = new ();

    public Dictionary<Image, List<Rectangle>> ImageRectangles { get; set; } = new ();
    
    public List<(Point Position, Size Size)> RectanglePositions { get; set; } = new ();
}
