/*
 * Runs one round of a word-matching game with five images and five drop rectangles. The
 * constructor builds the model from the named XAML controls and hands the rectangle list to
 * ImageBehaviorHandler. It then loads the pictures and labels for a random theme from the database
 * and shuffles the image positions. Drags go through Image_MouseMove, which checks the stored
 * rectangle areas before letting the handler move the image, and through Canvas_MouseUp, which
 * passes the image-to-rectangle map to the handler. The next button opens either a random game or
 * a new round of this one that excludes the current theme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using Reminis.Model;
using Reminis.Controller;

namespace Reminis
{
    public partial class PrirazovaniSlov : Window
    {
        /// <summary>
        /// Drives dragging and the drop checks; it is created in ConstructorInit once the rectangle
        /// list is filled.
        /// </summary>
        ImageBehaviorHandler _controller;
        private ObjectCanvasModel _imageModel;
        private ThemeNameModel _folderNameModel;

        public PrirazovaniSlov(bool randomGame)
        {
            ConstructorInit(randomGame);
            LoadIcon();
        }

        /// <summary>
        /// Stores the previous theme before ConstructorInit runs, so the ??= there keeps this model
        /// and LoadImages can exclude that theme from the random pick.
        /// </summary>
        public PrirazovaniSlov(string previousSubfolderName, bool randomGame)
        {
            _folderNameModel = new ThemeNameModel();
            _folderNameModel.PreviousThemeName = previousSubfolderName;
            ConstructorInit(randomGame);
            LoadIcon();
        }
        /// <summary>
        /// InitializeComponent must run first, because InitializeModel reads the named controls.
        /// The model must be filled before the handler receives its rectangle list. Images load
        /// before the shuffle, so each picture is assigned by its original index.
        /// </summary>
        private void ConstructorInit(bool randomGame)
        {
            InitializeComponent();
            InitializeModel();
            _controller = new ImageBehaviorHandler(_imageModel.Rectangles);
            _folderNameModel ??= new ThemeNameModel();
            _folderNameModel.RandomGameSelected = randomGame;
            _controller.ImageMouseMoveEvent += Image_MouseMove; // přihlášení handleru
            LoadImages();
            ShuffleImages();
        }

        private void LoadIcon()
        {
            Uri iconUri = new Uri("ikona.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
        }

        /// <summary>
        /// The current positions are read first and handed to the shuffle. The list is passed by
        /// ref and written back in case the call replaces it.
        /// </summary>
        private void ShuffleImages()
        {
            // Retrieve the original positions of the images
            Point[] originalPositions = new ImagePositionHandler().GetOriginalPositions(_imageModel.Images).ToArray();

            // Retrieve the list of images from the model
            List<Image> images = _imageModel.Images;

            // Shuffle the images using the ImagePositionHandler
            new ImagePositionHandler().ShuffleImagePositions(originalPositions, ref images);

            // Update the model's images with the shuffled list
            _imageModel.Images = images;
        }

        /// <summary>
        /// Pairs each image with exactly one rectangle of the same index. It records each
        /// rectangle's Canvas.Left/Top and Width/Height as they are now. These tuples are a
        /// snapshot, so later moves or resizes are not reflected, and an unset value reads as NaN.
        /// </summary>
        private void InitializeModel()
        {
            _imageModel = new ObjectCanvasModel();
            _imageModel.Images.AddRange(new List<Image> { Image1, Image2, Image3, Image4, Image5 });
            _imageModel.Rectangles.AddRange(new List<Rectangle> { Rectangle1, Rectangle2, Rectangle3, Rectangle4, Rectangle5 });

            _imageModel.ImageRectangles = new Dictionary<Image, List<Rectangle>>();
            _imageModel.ImageRectangles[Image1] = new List<Rectangle> { Rectangle1 };
            _imageModel.ImageRectangles[Image2] = new List<Rectangle> { Rectangle2 };
            _imageModel.ImageRectangles[Image3] = new List<Rectangle> { Rectangle3 };
            _imageModel.ImageRectangles[Image4] = new List<Rectangle> { Rectangle4 };
            _imageModel.ImageRectangles[Image5] = new List<Rectangle> { Rectangle5 };

            _imageModel.RectanglePositions = new List<(Point position, Size size)>
        {
            (new Point(Canvas.GetLeft(Rectangle1), Canvas.GetTop(Rectangle1)), new Size(Rectangle1.Width, Rectangle1.Height)),
            (new Point(Canvas.GetLeft(Rectangle2), Canvas.GetTop(Rectangle2)), new Size(Rectangle2.Width, Rectangle2.Height)),
            (new Point(Canvas.GetLeft(Rectangle3), Canvas.GetTop(Rectangle3)), new Size(Rectangle3.Width, Rectangle3.Height)),
            (new Point(Canvas.GetLeft(Rectangle4), Canvas.GetTop(Rectangle4)), new Size(Rectangle4.Width, Rectangle4.Height)),
            (new Point(Canvas.GetLeft(Rectangle5), Canvas.GetTop(Rectangle5)), new Size(Rectangle5.Width, Rectangle5.Height))
        };
        }
        /// <summary>
        /// Senders that are not images are ignored. Only the first stored rectangle area under the
        /// pointer is tested; if the handler's count check on it returns false, the move is not
        /// forwarded. When that check passes, or when no area is under the pointer, the handler
        /// moves the image.
        /// </summary>
        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            Image image = sender as Image;
            if (image != null)
            {
                Point mousePos = e.GetPosition(MainCanvas);
                bool collisionDetected = false;

                foreach (var (rectPos, rectSize) in _imageModel.RectanglePositions)
                {
                    if (_controller.Overlaps(mousePos, rectPos, rectSize))
                    {
                        collisionDetected = !_controller.CheckImageCountOnRectangleCoords(rectPos, rectSize, ref _imageModel, ref MainCanvas);
                        break;
                    }
                }

                if (!collisionDetected)
                {
                    _controller.ImageMouseMove(ref sender, ref e, ref MainCanvas);
                }
            }
        }

        /// <summary>
        /// The map goes through a local because properties cannot be passed by ref; it is written
        /// back in case the handler replaced it.
        /// </summary>
        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var imageRectangles = _imageModel.ImageRectangles;
            _controller.CanvasMouseUp(ref e, ref MainCanvas, ref imageRectangles);
            _imageModel.ImageRectangles = imageRectangles;

        }

        private void HomeButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
            this.Close();
        }

        /// <summary>
        /// Nothing loads when the game or subfolder lookup returns -1, and the controls keep their
        /// XAML content. An empty previous theme becomes null before the random pick.
        /// </summary>
        private void LoadImages()
        {
            int gameId = DatabaseLoadHandler.GetGameId("Pojmenování");

            if (gameId != -1)
            {
                string? excludedSubfolderName = !string.IsNullOrEmpty(_folderNameModel.PreviousThemeName) ? _folderNameModel.PreviousThemeName : null;
                var (subfolderId, subfolderName) = DatabaseLoadHandler.GetRandomSubfolder(gameId, excludedSubfolderName);

                if (subfolderId != -1)
                {
                    _folderNameModel.ActualThemeName = subfolderName;
                    this.Title = "Přiřazování slov - " + _folderNameModel.ActualThemeName;

                    List<(string imageName, byte[] imageData)> imageDataList = DatabaseLoadHandler.GetImages(subfolderId);
                    // Sorts by the last character of the name read as a digit. For example, "img2"
                    // gets key 2 and "img1" gets key 1, so img1 comes first. A name not ending in
                    // a digit gets int.MaxValue and goes last, and OrderBy keeps database order
                    // among equal keys.
                    imageDataList = imageDataList.OrderBy(data =>
                    {
                        string fileName = data.imageName;
                        return int.TryParse(fileName[fileName.Length - 1].ToString(), out int number) ? number : int.MaxValue;
                    }).ToList();

                    // Fills at most as many controls as there are images. The shuffle has not run
                    // yet, so entry i goes to Image(i+1) and its extension-less name goes to
                    // label(i+1), matching Rectangle(i+1) in the map.
                    for (int i = 0; i < imageDataList.Count && i < _imageModel.Images.Count; i++)
                    {
                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = new MemoryStream(imageDataList[i].imageData);
                        // OnLoad decodes the whole stream at EndInit, so the bitmap no longer
                        // depends on the stream afterwards.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();

                        _imageModel.Images[i].Source = bitmapImage;

                        string labelFileName = System.IO.Path.GetFileNameWithoutExtension(imageDataList[i].imageName);

                        Label label = FindName($"label{i + 1}") as Label;
                        if (label != null)
                        {
                            label.Content = labelFileName;
                        }
                    }
                }
            }
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            if (_folderNameModel.RandomGameSelected)
            {
                RunRandomGame();
            }
            else
            {
                // Passing the current theme as the previous one keeps the next round from drawing
                // the same theme.
                PrirazovaniSlov prirazovaniSlov = new PrirazovaniSlov(_folderNameModel.ActualThemeName, false);
                prirazovaniSlov.Show();
            }
            this.Close();
        }

        /// <summary>
        /// Next(0, 4) yields a value from 0 to 3, so each of the four games, this one included, can
        /// start. Each starts in random mode with no theme excluded.
        /// </summary>
        private void RunRandomGame()
        {
            // Initialize a random number generator
            Random random = new Random();

            // Generate a random number between 0 and 3
            int randomNumber = random.Next(0, 4);

            // Use a switch case to select and run the corresponding game
            switch (randomNumber)
            {
                case 0:
                    new Pocet(true).Show();
                    break;
                case 1:
                    new Posloupnost(true).Show();
                    break;
                case 2:
                    new PrirazovaniSlov(true).Show();
                    break; 
                case 3:
                    new Tvary(true).Show();
                    break;
            }
        }
    }
}
