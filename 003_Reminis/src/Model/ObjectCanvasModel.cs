/*
 * Holds the shared drag-and-drop state of a game window: the image controls, the drop rectangles,
 * which rectangles each image maps to, and a snapshot of each rectangle's canvas position and
 * size.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Reminis.Model
{
    public class ObjectCanvasModel
    {
        public List<Image> Images { get; set; }
        public Dictionary<Image, List<Rectangle>> ImageRectangles { get; set; }
        public List<Rectangle> Rectangles { get; set; }
        public List<(Point position, Size size)> RectanglePositions { get; set; } // List pro ukládání pozic rectangles

        public ObjectCanvasModel()
        {
            Images = new List<Image>();
            ImageRectangles = new Dictionary<Image, List<Rectangle>>();
            Rectangles = new List<Rectangle>();
            RectanglePositions = new List<(Point position, Size size)>();
        }
    }
}
