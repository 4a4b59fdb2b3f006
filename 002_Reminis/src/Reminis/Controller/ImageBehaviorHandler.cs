using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Reminis.Model;

namespace Reminis.Controller;

internal class ImageBehaviorHandler
{
    //event pro p?esn?j?c? obr?zek
    public event ImageMouseMoveEventHandler ImageMouseMoveEvent;
    public delegate void ImageMouseMoveEventHandler(object sender, MouseEventArgs e);
    
    /// <summary>
    /// Metoda na p?esouv?n? obrazku po Canvasu.
    /// </summary>
    public void ImageMouseMove(ref object sender, ref MouseEventArgs e, ref Canvas MainCanvas)
    {
        //Pokud je mouse button zm??knut? a obrazek existuje
        //Na?ten? udalosti eventhandleru
            ImageMouseMoveEvent?.Invoke(sender, e);
            
            // The cast throws for a sender that is not an Image, so the null check below only
            // matters for a null sender.
            var image = (Image)sender;
        if (e.LeftButton == MouseButtonState.Pressed && image != null)
        {
                //Get the offset position of the mouse relative to the image.
                var last = e.GetPosition(image);

                //Ensure the image stays within the canvas boundaries
                //Minim?ln? pozice jsou ty kde se nach?z? lev? horn? roh canvasu,
                //Maxim?ln? pozice jsou ty kde se nach?z? prav? doln? roh canvasu
                var newX = Canvas.GetLeft(image) + e.GetPosition(MainCanvas).X - last.X;
                // The maximum is the canvas size minus the image size, so the whole image stays
                // inside the canvas. If the image is larger than the canvas, max stays at 0 and the
                // image is held at the top-left edge.
                var maxX = Math.Max(0, MainCanvas.ActualWidth - image.Width);
                var newY = Canvas.GetTop(image) + e.GetPosition(MainCanvas).Y - last.Y;
                var maxY = Math.Max(0, MainCanvas.ActualHeight - image.Height);

                //Sets the image position to the current mouse position.
                Canvas.SetLeft(image, Math.Clamp(newX, 0, maxX));
                Canvas.SetTop(image, Math.Clamp(newY, 0, maxY));
        }
    }

    /// <summary>
    /// Sn??? eliminate images - zji?t?n?, zda a kter? obrazky maj? b?t odstran?ny.
    /// </summary>
    public void CanvasMouseUp(ref MouseButtonEventArgs e, ref Canvas MainCanvas, ref Dictionary<Image, List<Rectangle>> imageRectangles)
    {
        //Projet? v?echny obr?zky a p?ehledat jsou-li v n?kter?m z rectangles
        var scale = 0.6;
        // A target counts as hit only when more than 65% of the scaled image area lies inside it.
        var overlapThreshold = 0.65;
        // ToList takes a snapshot, because children are removed from the canvas during the loop.
        foreach (Image image in MainCanvas.Children.OfType<Image>().ToList())
        {
            //Z?sk?n? image position
            var imgLeft = Canvas.GetLeft(image);
            var imgTop = Canvas.GetTop(image);
            // The hit area is the image's top-left corner with 0.6 of its size, e.g. a 100x80
            // image tests against a 60x48 rectangle.
            var imgWidth = image.ActualWidth;
            var imgHeight = image.ActualHeight;
            //Zmenseni imageRect podle meritka
            var imgRect = new Rect(imgLeft, imgTop, imgWidth * scale, imgHeight * scale);

            //Obrazek bez prirazenych rectanglu se preskoci
            if(!imageRectangles.TryGetValue(image, out List<Rectangle> rectanglesForImage))
                continue;

            //Pro v?echny rectangles najdi jestli se kryj? s imagem
            var rectangleRemoved = false;
            foreach (Rectangle rectangle in MainCanvas.Children.OfType<Rectangle>().ToList())
            {
                // Only rectangles assigned to this image are tested, so dropping an image on
                // another image's target removes nothing.
                if (!rectanglesForImage.Contains(rectangle))
                    continue;

                var rectLeft = Canvas.GetLeft(rectangle);
                var rectTop = Canvas.GetTop(rectangle);
                var rect = new Rect(rectLeft, rectTop, rectangle.Width, rectangle.Height);

                //Kontrola jestli se oba recty kryj?
                if (!rect.IntersectsWith(imgRect))
                    continue;

                //Pocita podil obrazku prekryteho rectanglem
                var intersection = Rect.Intersect(rect, imgRect);
                // Example: a 30x48 intersection over a 60x48 image area gives 0.5, below the
                // threshold, so nothing is removed.
                var overlap = intersection.Width * intersection.Height / (imgRect.Width * imgRect.Height);

                if (overlap > overlapThreshold)
                {
                    MainCanvas.Children.Remove(rectangle);
                    rectangleRemoved = true;
                }
            }

            if (rectangleRemoved)
            {
                MainCanvas.Children.Remove(image);
            }
        }

        // The canvas is disabled once its height falls to 10 or less.
        if (MainCanvas.ActualHeight <= 10)
        {
            MainCanvas.IsEnabled = false;
        }
    }

    /// <summary>
    /// Jestli se rectangle mouse slu?uje s rectanglem obr?zku - metoda pro overlap.
    /// </summary>
    public bool Overlaps(Point mousePosition, Point rectanglePosition, Size rectangleSize)
    {
        // Strict comparisons, so a point exactly on an edge does not count as inside.
        return mousePosition.X > rectanglePosition.X && mousePosition.X < rectanglePosition.X + rectangleSize.Width &&
               mousePosition.Y > rectanglePosition.Y && mousePosition.Y < rectanglePosition.Y + rectangleSize.Height;
    }

    /// <summary>
    /// Metoda na kontrolu interakce s rects pri pokladani obrazku na canvas.
    /// </summary>
    public bool CheckImageCountOnRectangleCoords(Point rectanglePosition, Size rectangleSize,
        ref ObjectCanvasModel _imageModel, ref Canvas MainCanvas)
    {
        //V?echny obrazky p?ed pokusem o p?id?n? mus? b?t kontrolov?ny
        //kv?li interakci image s rects nad?le.
        foreach (var img in MainCanvas.Children.OfType<Image>().ToList())
        {
            // Images not yet laid out (height under 1) or hidden are skipped.
            if (img.ActualHeight < 1 || img.Visibility != Visibility.Visible)
                continue;
                
            var left = Canvas.GetLeft(img);
            var top = Canvas.GetTop(img);
            var right = left + img.ActualWidth;
            var imageBounds = new Rect(left, top, img.ActualWidth, img.ActualHeight);

            // Matches only when the rectangle lies fully within this image's bounds; rectangles 4
            // or 5 wide are ignored here.
            if (rectanglePosition.X >= left && rectanglePosition.X + rectangleSize.Width <= right &&
                rectanglePosition.Y >= top && rectanglePosition.Y + rectangleSize.Height <= imageBounds.Bottom &&
                !(rectangleSize.Width == 4 || rectangleSize.Width == 5))
            {
                if (!_imageModel.ImageRectangles.ContainsKey(img))
                    continue;

                var rectanglesForImage = _imageModel.ImageRectangles[img];

                // Rectangles are compared by size, not identity: any canvas rectangle wider than 6
                // with the same width and height as one assigned to this image blocks placement.
                if (MainCanvas.Children.OfType<Rectangle>().Any(r =>
                    rectanglesForImage.Any(ir => ir.Width == r.Width && ir.Height == r.Height) &&
                    r.Width > 6))
                    return false;
            }
        }

        return true;
    }
}
