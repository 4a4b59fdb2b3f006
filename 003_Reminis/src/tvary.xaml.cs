/*
 * Runs one round of a shape game: three images from a randomly chosen theme, two from other themes
 * of the same game, and three drop rectangles. Construction builds the model from the named XAML
 * controls and loads the pictures and the heading. It then creates ImageBehaviorHandler on the
 * rectangle list and shuffles the image positions. Image_MouseMove and Canvas_MouseUp route drags
 * through the handler using the shared model, and Grid_Drop forwards drops to it. The next button
 * opens either a random game or a new round that excludes the current theme.
 */
using Reminis.Controller;
using Reminis.Model;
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

namespace Reminis
{
    public partial class Tvary : Window
    {
        private ImageBehaviorHandler _controller;
        private ObjectCanvasModel _imageModel;
        /// <summary>
        /// Carries the theme names and the random flag; it is created either in the second
        /// constructor or by ConstructorInit.
        /// </summary>
        private ThemeNameModel _folderNameModel;

        public Tvary(bool randomGame)
        {
            InitializeComponent();
            ConstructorInit(randomGame);
        }

        /// <summary>
        /// Sets the previous theme before ConstructorInit runs, so the ??= keeps this model and the
        /// database pick receives that theme to skip.
        /// </summary>
        public Tvary(string previousSubfolderName, bool randomGame)
        {
            InitializeComponent();
            _folderNameModel = new ThemeNameModel();
            _folderNameModel.PreviousThemeName = previousSubfolderName;
            ConstructorInit(randomGame);
            LoadIcon();
        }
        /// <summary>
        /// Relies on InitializeComponent having run in the calling constructor. Images load before
        /// the shuffle, so the theme pictures land in Image1 to Image3 and the others in Image4 and
        /// Image5 before their positions are mixed.
        /// </summary>
        private void ConstructorInit(bool randomGame)
        {
            InitializeModel();
            _folderNameModel ??= new ThemeNameModel();
            _folderNameModel.RandomGameSelected = randomGame;
            LoadImagesFromDatabase();
            _controller = new ImageBehaviorHandler(_imageModel.Rectangles);
            _controller.ImageMouseMoveEvent += Image_MouseMove; // Register the event handler
            ShuffleImages();
            LoadIcon();
        }

        private void LoadIcon()
        {
            Uri iconUri = new Uri("ikona.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
        }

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
        /// Only the first three images get map entries, and each may go into any of the three
        /// rectangles; Image4 and Image5 have no entry. Rectangle bounds are read once from
        /// Canvas.Left/Top and Width/Height, so later layout changes are not reflected and unset
        /// values read as NaN.
        /// </summary>
        private void InitializeModel()
        {
            _imageModel = new ObjectCanvasModel();
            _imageModel.Images.AddRange(new List<Image> { Image1, Image2, Image3, Image4, Image5 });
            _imageModel.Rectangles.AddRange(new List<Rectangle> { Rectangle1, Rectangle2, Rectangle3 });

            _imageModel.ImageRectangles = new Dictionary<Image, List<Rectangle>>();
            _imageModel.ImageRectangles[Image1] = new List<Rectangle> { Rectangle1, Rectangle2, Rectangle3 };
            _imageModel.ImageRectangles[Image2] = new List<Rectangle> { Rectangle1, Rectangle2, Rectangle3 };
            _imageModel.ImageRectangles[Image3] = new List<Rectangle> { Rectangle1, Rectangle2, Rectangle3 };

            _imageModel.RectanglePositions = new List<(Point position, Size size)>();

            var rectangle1Position = new Point(Canvas.GetLeft(Rectangle1), Canvas.GetTop(Rectangle1));
            var rectangle1Size = new Size(Rectangle1.Width, Rectangle1.Height);
            _imageModel.RectanglePositions.Add((rectangle1Position, rectangle1Size));

            var rectangle2Position = new Point(Canvas.GetLeft(Rectangle2), Canvas.GetTop(Rectangle2));
            var rectangle2Size = new Size(Rectangle2.Width, Rectangle2.Height);
            _imageModel.RectanglePositions.Add((rectangle2Position, rectangle2Size));

            var rectangle3Position = new Point(Canvas.GetLeft(Rectangle3), Canvas.GetTop(Rectangle3));
            var rectangle3Size = new Size(Rectangle3.Width, Rectangle3.Height);
            _imageModel.RectanglePositions.Add((rectangle3Position, rectangle3Size));
        }

        /// <summary>
        /// Only the first stored rectangle area under the pointer is tested. If the handler's count
        /// check on it returns false, the handler is not asked to move the image.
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
        /// The map passes through a local because properties cannot be passed by ref, and the
        /// result is stored back.
        /// </summary>
        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var imageRectangles = _imageModel.ImageRectangles;
            _controller.CanvasMouseUp(ref e, ref MainCanvas, ref imageRectangles);
            _imageModel.ImageRectangles = imageRectangles;
        }

        /// <summary>
        /// Delegates drop handling to the handler, together with the shared canvas.
        /// </summary>
        private void Grid_Drop(object sender, DragEventArgs e)
        {
            _controller.GridDrop(ref e, ref MainCanvas);
        }

        private void HomeButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
            this.Close();
        }

        /// <summary>
        /// The picked theme name is stored even when the subfolder id is -1, so Next still passes
        /// it on. On either -1 nothing loads and the heading keeps its XAML text. PreviousThemeName
        /// is passed as is and is null on a first round.
        /// </summary>
        private void LoadImagesFromDatabase()
        {
            int gameId = DatabaseLoadHandler.GetGameId("Tvary");

            if (gameId == -1)
            {
                return; // Handle invalid game ID
            }

            var (subfolderId, subfolderName) = DatabaseLoadHandler.GetRandomSubfolder(gameId, _folderNameModel.PreviousThemeName);
            _folderNameModel.ActualThemeName = subfolderName;
            if (subfolderId == -1)
            {
                return; // Handle invalid subfolder ID
            }
            NadpisLabel.Content = "Přesuňte do prázdných políček obrázky, jejichž tvar je " + subfolderName;

            List<(string imageName, byte[] imageData)> imageDataList = DatabaseLoadHandler.GetImages(subfolderId);

            // Load the first three images from the selected folder
            for (int i = 0; i < imageDataList.Count && i < 3; i++)
            {
                LoadImageFromByteArray(imageDataList[i].imageData, _imageModel.Images[i]);
            }

            // Load the additional two images from random subfolders in the same game
            LoadImagesFromRandomSubfolders(gameId, subfolderId);
        }

        /// <summary>
        /// Requests two images from other themes and places them in Images[3] and Images[4]; if
        /// fewer come back, the rest keep their source.
        /// </summary>
        private void LoadImagesFromRandomSubfolders(int gameId, int excludedSubfolderId)
        {
            var imageDataList = DatabaseLoadHandler.GetRandomImages(gameId, 2, excludedSubfolderId);
            for (int i = 0; i < imageDataList.Count && i < 2; i++)
            {
                LoadImageFromByteArray(imageDataList[i].Data, _imageModel.Images[i + 3]);
            }
        }

        /// <summary>
        /// OnLoad makes EndInit decode the whole stream, which lets the using block dispose the
        /// stream right after. A decode error shows a message and leaves the control's source
        /// unchanged, and the other images still load.
        /// </summary>
        private void LoadImageFromByteArray(byte[] imageData, Image imageControl)
        {
            try
            {
                BitmapImage bitmapImage = new BitmapImage();
                using (var stream = new MemoryStream(imageData))
                {
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = stream;
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                }

                imageControl.Source = bitmapImage;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error loading image: {ex.Message}");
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
                // it again.
                Tvary tvary = new Tvary(_folderNameModel.ActualThemeName, false);
                tvary.Show();
            }
            this.Close();
        }
        /// <summary>
        /// random.Next(0, 4) gives a value from 0 to 3. Each value opens one of the four games in
        /// random mode, this one included.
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
