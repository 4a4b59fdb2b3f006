using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
namespace Reminis.Model
{
    /// <summary>
    /// Reprezentuje model pro obrázkové prvky a jejich obdélníkové ohraničení ve vizuálním prostoru.
    /// </summary>
    public class ObjectCanvasModel
    {
        /// <summary>
        /// Seznam obrázků v prostoru canvas se atributy `Uid` a `Name`, které jsou využívány pro ukládání dat o cestě k obrázkům.
        /// </summary>
        public List<Image> Images { get; set; } = new List<Image>();

        /// <summary>
        /// Přiřazuje každému obrázku seznam obdélníků, které mají na sobě umístěné. 
        /// Díky tomu je možné manipulovat s obdélníky v závislosti na obrázcích, které jsou jim přiřazeny.
        /// </summary>
        public Dictionary<Image, List<Rectangle>> ImageRectangles { get; set; } = new Dictionary<Image, List<Rectangle>>();

        /// <summary>
        /// Seznam obdélníků ve WPF canvasu, které se dynamicky mění podle chování uživatele.
        /// </summary>
        public List<Rectangle> Rectangles { get; set; } = new List<Rectangle>();

        /// <summary>
        /// Seznam definovaných po sobě jdoucích obdélníků v canvasu.
        /// </summary>
        public List<(Point position, Size size)> RectanglePositions { get; set; } = new List<(Point position, Size size)>();
    }
}
