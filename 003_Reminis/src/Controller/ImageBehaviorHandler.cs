/*
 * Handles dragging picture tiles on a canvas and dropping them onto target rectangles. While the
 * left button is held, ImageMouseMove takes the image under the mouse, records where it first sat,
 * lifts it above the others and keeps it centred on the cursor. CanvasMouseUp then snaps the image
 * into a matching rectangle or animates it back. The two methods share draggedImage and the
 * recorded positions, so a mouse-up only acts after a mouse-move has set draggedImage. A
 * successful drop turns the rectangle's outline green and raises ImageMouseMoveEvent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Reminis.Controller;
using Brushes = System.Windows.Media.Brushes;
using Canvas = System.Windows.Controls.Canvas;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Reminis.Model;
using System.Windows.Documents;

namespace Reminis.Controller
{
    class ImageBehaviorHandler
    {
        /// <summary>
        /// Raised on a successful drop inside one of the dragged image's target rectangles, with
        /// the mouse-up arguments; it is not raised on mouse moves.
        /// </summary>
        public event ImageMouseMoveEventHandler ImageMouseMoveEvent;

        public delegate void ImageMouseMoveEventHandler(object sender, MouseEventArgs e);
                
        private bool isDragging = false;
    
        private Image draggedImage = null;
        
        private Point originalPosition;
        
        /// <summary>
        /// Holds the position each image had when it was first dragged. An entry is never
        /// overwritten, so a failed drop always returns the image to that first spot, even after
        /// earlier successful drops.
        /// </summary>
        private Dictionary<Image, Point> originalImagePositions = new Dictionary<Image, Point>();
        
        private List<Rectangle> rectangles;
        
        private HashSet<Rectangle> filledRectangles = new HashSet<Rectangle>();

        public ImageBehaviorHandler(List<Rectangle> rectangles)
        {
            this.rectangles = rectangles;
        }

        /// <summary>
        /// Called for each mouse move over an image; nothing happens unless the left button is
        /// down.
        /// </summary>
        public void ImageMouseMove(ref object sender, ref MouseEventArgs e, ref Canvas MainCanvas)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                draggedImage = (Image)sender;
                isDragging = true;
                
                if (!originalImagePositions.ContainsKey(draggedImage))
                {
                    originalImagePositions.Add(draggedImage, new Point(Canvas.GetLeft(draggedImage), Canvas.GetTop(draggedImage)));
                }

                originalPosition = new Point(Canvas.GetLeft(draggedImage), Canvas.GetTop(draggedImage));
                // Removing and re-adding the image puts it last in Children, so it draws above the
                // other images when their ZIndex values are equal.
                MainCanvas.Children.Remove(draggedImage);
                MainCanvas.Children.Add(draggedImage);
                
                // The other images stop taking hits, so the pointer crossing them during the drag
                // does not route mouse events to them. CanvasMouseUp turns hit testing back on.
                foreach (var child in MainCanvas.Children)
                {
                    if (child is Image && child != draggedImage)
                    {
                        ((Image)child).IsHitTestVisible = false;
                    }
                }
                
                // A running snap or return animation would override the local values set below, so
                // both animations are cleared first.
                draggedImage.BeginAnimation(Canvas.LeftProperty, null);
                draggedImage.BeginAnimation(Canvas.TopProperty, null);
                
                // Centres the image on the cursor: with the cursor at X 300 and an image 120 wide,
                // Left becomes 240.
                Canvas.SetLeft(draggedImage, e.GetPosition(MainCanvas).X - draggedImage.ActualWidth / 2);
                Canvas.SetTop(draggedImage, e.GetPosition(MainCanvas).Y - draggedImage.ActualHeight / 2);
            }
        }

        /// <summary>
        /// Ends a drag. Hit testing is restored on all images first, then the release point is
        /// tested against the dragged image's candidate rectangles from imageRectangles.
        /// </summary>
        public void CanvasMouseUp(ref MouseButtonEventArgs e, ref Canvas MainCanvas, ref Dictionary<Image, List<Rectangle>> imageRectangles)
        {
            foreach (var child in MainCanvas.Children)
            {
                if (child is Image)
                {
                    ((Image)child).IsHitTestVisible = true;
                }
            }
            
            if (draggedImage != null)
            {                
                Point releasePoint = e.GetPosition(MainCanvas);
                
                if (imageRectangles.ContainsKey(draggedImage))
                {
                    List<Rectangle> potentialRectangles = imageRectangles[draggedImage];
                    
                    // Bounds are inclusive on all four edges. An image with no entry in
                    // imageRectangles goes back to its first position, while one with an empty
                    // list gets no animation and stays where it was released.
                    foreach (Rectangle rectangle in potentialRectangles)
                    {
                        if (releasePoint.X >= Canvas.GetLeft(rectangle) && releasePoint.X <= Canvas.GetLeft(rectangle) + rectangle.Width &&
                            releasePoint.Y >= Canvas.GetTop(rectangle) && releasePoint.Y <= Canvas.GetTop(rectangle) + rectangle.Height)
                        {
                            filledRectangles.Add(rectangle);
                            ImageMouseMoveEvent?.Invoke(this, e);
                            
                            // Centres the image inside the rectangle: with Left 100, width 200 and
                            // an image 120 wide, targetX is 100 + (200 - 120) / 2 = 140.
                            double targetX = Canvas.GetLeft(rectangle) + (rectangle.Width - draggedImage.ActualWidth) / 2;
                            double targetY = Canvas.GetTop(rectangle) + (rectangle.Height - draggedImage.ActualHeight) / 2;

                            DoubleAnimation animationX = new DoubleAnimation(targetX, TimeSpan.FromSeconds(0.5));
                            DoubleAnimation animationY = new DoubleAnimation(targetY, TimeSpan.FromSeconds(0.5));

                            draggedImage.BeginAnimation(Canvas.LeftProperty, animationX);
                            draggedImage.BeginAnimation(Canvas.TopProperty, animationY);
                            
                            rectangle.Stroke = Brushes.Green;
                            
                            break;
                        }
                        // Runs for each rectangle tested before a hit. A later hit starts new
                        // animations on the same properties, and those replace this one.
                        AnimateImageToOriginalPosition(draggedImage);
                    }
                }
                else
                {
                    AnimateImageToOriginalPosition(draggedImage);
                }
                draggedImage = null;
            }
            isDragging = false;
        }
        
        /// <summary>
        /// The lookup below always finds an entry, because ImageMouseMove records one for every
        /// image it sets as draggedImage. Clearing the animations first makes the new ones start
        /// from the image's base position.
        /// </summary>
        private void AnimateImageToOriginalPosition(Image image)
        {
            image.BeginAnimation(Canvas.LeftProperty, null);
            image.BeginAnimation(Canvas.TopProperty, null);
            
            Point originalPosition = originalImagePositions[image];
            
            DoubleAnimation animationX = new DoubleAnimation(originalPosition.X, TimeSpan.FromSeconds(0.5));
            DoubleAnimation animationY = new DoubleAnimation(originalPosition.Y, TimeSpan.FromSeconds(0.5));

            image.BeginAnimation(Canvas.LeftProperty, animationX);
            image.BeginAnimation(Canvas.TopProperty, animationY);
        }

        /// <summary>
        /// Drag-and-drop counterpart of the mouse-up path. It centres the image on the drop point
        /// with no animation or rectangle check, then ends the drag.
        /// </summary>
        public void GridDrop(ref DragEventArgs e, ref Canvas MainCanvas)
        { Point dropPosition = e.GetPosition(MainCanvas); if (draggedImage != null) { Canvas.SetLeft(draggedImage, dropPosition.X - draggedImage.ActualWidth / 2); Canvas.SetTop(draggedImage, dropPosition.Y - draggedImage.ActualHeight / 2); draggedImage = null; } }
        
        /// <summary>
        /// Uses the same inclusive edge test as CanvasMouseUp, for a point against a position and a
        /// size.
        /// </summary>
        public bool Overlaps(Point mousePosition, Point rectanglePosition, Size rectangleSize) { return mousePosition.X >= rectanglePosition.X && mousePosition.X <= rectanglePosition.X + rectangleSize.Width && mousePosition.Y >= rectanglePosition.Y && mousePosition.Y <= rectanglePosition.Y + rectangleSize.Height; }
        
        /// <summary>
        /// Counts the images, other than the one being dragged, that lie wholly inside the
        /// rectangle, using each image's position in canvas coordinates. It returns true when 0 or
        /// 2 are inside, so 1 or 3 give false.
        /// </summary>
        public bool CheckImageCountOnRectangleCoords(Point rectanglePosition, Size rectangleSize, ref ObjectCanvasModel _imageModel, ref Canvas MainCanvas)
        {
            int imagesCount = 0;
            
            foreach (var image in _imageModel.Images)
            {
                if (image == draggedImage)
                {
                    continue; 
                }

                Point imagePosition = image.TranslatePoint(new Point(0, 0), MainCanvas);
                double imageRight = imagePosition.X + image.ActualWidth;
                double imageBottom = imagePosition.Y + image.ActualHeight;
                
                if (imagePosition.X >= rectanglePosition.X && imageRight <= (rectanglePosition.X + rectangleSize.Width) && 
                    imagePosition.Y >= rectanglePosition.Y && imageBottom <= (rectanglePosition.Y + rectangleSize.Height))
                {
                    imagesCount++;
                }
            }
            return imagesCount == 2 || imagesCount == 0;
        }
    }
}
