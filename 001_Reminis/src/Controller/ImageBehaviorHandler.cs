using Reminis.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Reminis.Controller
{
    /// <summary>
    /// Třída pro správu chování perzistentního wpf canvasu.
    /// </summary>
    internal class ImageBehaviorHandler
    {
        /// <summary>
        /// Delegát pro obslužná metoda události pro pohyb myši na obrázku.
        /// </summary>
        /// <param name="sender">Objekt, který událost vyvolal.</param>
        /// <param name="e">Parametr události.</param>
        public delegate void ImageMouseMoveEventHandler(object sender, MouseEventArgs e);
        /// <summary>
        /// Metoda, která je volána, když se myš pohybuje nad obrázkem.
        /// Je potřeba pro definování chování pro obrázek.
        /// </summary>
        public event ImageMouseMoveEventHandler? ImageMouseMoveEvent;

        /// <summary>
        /// Obsluhuje událost pohybu myši nad obrázkem v canvasu.
        /// </summary>
        /// <param name="sender">Obrázek, nad kterým se uživatel pohybuje.</param>
        /// <param name="e">Argumenty události pohybu myši.</param>
        /// <param name="MainCanvas">Canvas, ve kterém se obrázek nachází.</param>
        public void ImageMouseMove(ref object sender, ref MouseEventArgs e, ref Canvas MainCanvas)
        {
            // The start point must be read before DoDragDrop, because that call blocks until the
            // drop finishes.
            var source = e.MouseDevice.GetPosition(MainCanvas);
            var image = (Image)sender;

            // The three conditions short-circuit, so a drag only starts while the left button is
            // held. The move is applied only when the drop reports Move and the image is still on
            // the canvas.
            if (e.LeftButton == MouseButtonState.Pressed &&
                DragDrop.DoDragDrop(image, new DataObject("meh", (Image)sender), DragDropEffects.Move) == DragDropEffects.Move &&
                MainCanvas.Children.Contains(image))
            {
                // This point is read after the drop, so the difference from source is the whole
                // drag distance. For example, a start of (10,20) and an end of (60,80) give a
                // shift of (50,60).
                var target = e.MouseDevice.GetPosition(MainCanvas);
                double x = target.X - source.X;
                double y = target.Y - source.Y;

                if (!double.IsNaN(x) || !double.IsNaN(y))
                    MoveElement((UIElement)image, x, y);
            }
        }

        /// <summary>
        /// Odchytává situaci, kdy uživatel pustí levé tlačítko myši, v závislosti na tom, co myš dělala, například pohyb.
        /// </summary>
        /// <param name="e">Parametr události.</param>
        /// <param name="MainCanvas">Canvas, ve kterém se obrázek nachází.</param>
        /// <param name="imageRectangles">Obdélníky v canvasu, které reprezentují aktivní body.</param>
        public void CanvasMouseUp(ref MouseButtonEventArgs e, ref Canvas MainCanvas, ref Dictionary<Image, List<Rectangle>> imageRectangles)
        {
            // The keys are copied with ToList because the loop assigns to dictionary entries, and
            // changing the dictionary while enumerating its live key collection would throw.
            foreach (var img in imageRectangles.Keys.ToList())
            {
                if (MainCanvas.Children.Contains(img) == false)
                {
                    // An image that left the canvas during a drag is put back, and its rectangle
                    // list is set to null. Later readers of imageRectangles must allow for that
                    // null.
                    MainCanvas.Children.Add(img);
                    imageRectangles[img] = null;
                }
            }
        }

        /// <summary>
        /// Obsluhuje událost přetažení obrázku na canvas.
        /// </summary>
        /// <param name="e">Událostní argumenty.</param>
        /// <param name="MainCanvas">Canvas, ve kterém se obrázek nachází.</param>
        public void GridDrop(ref DragEventArgs e, ref Canvas MainCanvas)
        {
            // "meh" must match the format name used in ImageMouseMove, or GetData returns null and
            // the drop is ignored.
            var data = e.Data.GetData("meh") as Image;

            if (data != null && !MainCanvas.Children.Contains(data))
            {
                MainCanvas.Children.Add(data);
                // The image is centered on the drop point. For example, a drop at x = 300 with a
                // width of 100 sets Left to 250. This needs an explicit Width and Height, since
                // NaN would propagate.
                Canvas.SetLeft(data, e.GetPosition(MainCanvas).X - (data.Width / 2));
                Canvas.SetTop(data, e.GetPosition(MainCanvas).Y - (data.Height / 2));
            }
        }

        /// <summary>
        /// Kontroluje, zda se myš překrývá s obdélníkem.
        /// </summary>
        /// <param name="mousePosition">Pozice myši.</param>
        /// <param name="rectanglePosition">Pozice obdélníku.</param>
        /// <param name="rectangleSize">Velikost obdélníku.</param>
        /// <returns>True, pokud se myš překrývá s obdélníkem, jinak false.</returns>
        public bool Overlaps(Point mousePosition, Point rectanglePosition, Size rectangleSize)
        {
            // The edges are inclusive, so a point exactly on the border counts as inside. For
            // example, with X = 10 and Width = 50, both 10 and 60 match.
            return mousePosition.X >= rectanglePosition.X && mousePosition.X <= rectanglePosition.X + rectangleSize.Width &&
                   mousePosition.Y >= rectanglePosition.Y && mousePosition.Y <= rectanglePosition.Y + rectangleSize.Height;
        }

        /// <summary>
        /// Kontroluje, zda jsou v daném obdélníku obrázky.
        /// </summary>
        /// <param name="rectanglePosition">Pozice obdélníku.</param>
        /// <param name="rectangleSize">Velikost obdélníku.</param>
        /// <param name="_imageModel">Model obrázku.</param>
        /// <param name="MainCanvas">Canvas, ve kterém se obrázek nachází.</param>
        /// <returns>True, pokud jsou v obdélníku obrázky, jinak false.</returns>
        public bool CheckImageCountOnRectangleCoords(Point rectanglePosition, Size rectangleSize, ref ObjectCanvasModel _imageModel, ref Canvas MainCanvas)
        {
            Canvas canvas = MainCanvas;
            List<Image> imagesInsideRectangle = _imageModel.Images.Where(img => CheckImagePosition(img, rectanglePosition, rectangleSize, canvas)).ToList();
            // Only images whose Name parses to a positive integer count, so pictures without a
            // numeric name never fill a rectangle.
            List<int> imageValuesOnRect = imagesInsideRectangle.Select(GetImageValue).Where(v => v > 0).ToList();

            if (imageValuesOnRect.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }          
        }

        /// <summary>
        /// Kontroluje, zda je obrázek v daném obdélníku.
        /// </summary>
        /// <param name="img">Obrázek.</param>
        /// <param name="position">Pozice obrázku.</param>
        /// <param name="size">Velikost obrázku.</param>
        /// <param name="MainCanvas">Canvas, ve kterém se obrázek nachází.</param>
        /// <returns>True, pokud je obrázek v daném prostoru, jinak false.</returns>
        private bool CheckImagePosition(Image img, Point position, Size size, Canvas MainCanvas)
        {
            double leftEdgeImage = Canvas.GetLeft(img);
            double topEdgeImage = Canvas.GetTop(img);
            double rightEdgeImage = Canvas.GetLeft(img) + img.Width;
            double bottomEdgeImage = Canvas.GetTop(img) + img.Height;

            // The image must lie wholly inside the rectangle; partial overlap returns false. If
            // Left or Top is unset, GetLeft and GetTop give NaN and every comparison is false.
            if(position.X <= leftEdgeImage && rightEdgeImage <= position.X + size.Width && position.Y <= topEdgeImage && bottomEdgeImage <= position.Y + size.Height)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Zjišťuje hodnotu obrázku podle názvu souboru nebo cesty.
        /// </summary>
        /// <param name="img">Obrázek, jehož hodnota se má zjistit.</param>
        /// <returns>Vrací číselnou hodnotu obrázku podle názvu souboru nebo cesty.</returns>
        private int GetImageValue(Image img)
        {
            string fileName = img.Name;
            // Any Name that does not parse as an Int32 maps to -1, which the caller filters out as
            // "no value".
            return Int32.TryParse(fileName, out int numericValue) ? numericValue : -1;
        }

        /// <summary>
        /// Pohybuje obrázkem na canvasu skrze změnu pozice na doposud definované souřadnice osy X a Y.
        /// </summary>
        /// <param name="element">Element (obrázek), který má být posunut.</param>
        /// <param name="x">Velikost posunutí na ose x.</param>
        /// <param name="y">Velikost posunutí na ose y.</param>
        private void MoveElement(UIElement element, double x, double y)
        {
            // Shifts add to an existing TranslateTransform, so repeated drags accumulate. Only a
            // missing transform, or one of another type, is replaced.
            TranslateTransform? translateTransform = element.RenderTransform as TranslateTransform;
            if (translateTransform != null)
            {
                translateTransform.X += x;
                translateTransform.Y += y;
                return;
            }
            element.RenderTransform = new TranslateTransform(x, y);
        }
    }
}
