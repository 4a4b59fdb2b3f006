/*
 * Runs a WPF game window in which five images on MainCanvas are dragged onto five rectangles, with
 * each image paired with one rectangle in a dictionary. Construction builds the model from the
 * named XAML elements and records the images' starting positions. It then fills the images and
 * five labels from a randomly chosen database theme for the game "Počet", and passes the positions
 * to ImagePositionHandler to reorder the images. Mouse moves and mouse-up on the canvas go to
 * ImageBehaviorHandler, which gets the canvas and the model by ref. Next either reopens this
 * window with the current theme name or starts one of four game windows at random.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Reminis.Controller;
using System;
using Reminis.Model;
using System.Windows.Media.Imaging;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Reminis;

public partial class Pocet : Window
    {
    /// <summary>
    /// Built in ConstructorInit from the rectangle list; its ImageMouseMoveEvent is routed to
    /// Image_MouseMove.
    /// </summary>
    private ImageBehaviorHandler _controller;

    /// <summary>
    /// Holds the images, the rectangles, the image-to-rectangle map and the rectangle bounds that
    /// every handler here reads; it is passed by ref, so the controller may replace it.
    /// </summary>
    private ObjectCanvasModel _imageModel;

    /// <summary>
    /// Carries the previous and current theme names and whether Next should pick a random game.
    /// </summary>
    private ThemeNameModel _folderNameModel;


    public Pocet(bool randomGame)
        {
        ConstructorInit(randomGame);

        LoadIcon();
        }

    /// <summary>
    /// The previous theme name is set before ConstructorInit so that LoadImages can pass it to
    /// GetRandomSubfolder; the ??= in ConstructorInit then keeps this instance.
    /// </summary>
    public Pocet(string previousSubfolderName, bool randomGame)
    {
        _folderNameModel = new ThemeNameModel();
        _folderNameModel.PreviousThemeName = previousSubfolderName;
        ConstructorInit(randomGame);
        LoadIcon();
    }

    private void LoadIcon()
    {
        var iconUri = new Uri("ikona.png", UriKind.RelativeOrAbsolute);
        Icon = BitmapFrame.Create(iconUri);
    }

    /// <summary>
    /// Order matters: InitializeComponent creates the named elements that InitializeModel reads,
    /// and the original positions are taken before LoadImages and the shuffle change anything.
    /// </summary>
    private void ConstructorInit(bool randomGame)
    {
        InitializeComponent();
        InitializeModel();
        _folderNameModel ??= new ThemeNameModel();
        _folderNameModel.RandomGameSelected = randomGame;
        _controller = new ImageBehaviorHandler(_imageModel.Rectangles);
        _controller.ImageMouseMoveEvent += Image_MouseMove;
        var positions = new ImagePositionHandler().GetOriginalPositions(_imageModel.Images).ToArray();
        LoadImages();
        var images = _imageModel.Images;
        // Images is copied into a local so it can be passed by ref, and the list that comes back
        // is stored in the model.
        new ImagePositionHandler().ShuffleImagePositions(positions, ref images);
        _imageModel.Images = images;
    }

    /// <summary>
    /// Pairs ImageN with RectangleN one to one, so each of the five images maps to a one-item
    /// rectangle list.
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

        // Snapshots each rectangle's Canvas.Left/Top and Width/Height at construction, so later
        // moves of a rectangle are not seen here. WPF returns NaN for an unset Canvas.Left or
        // Width.
        _imageModel.RectanglePositions = new List<(Point, Size)>
            {
                (new Point(Canvas.GetLeft(Rectangle1), Canvas.GetTop(Rectangle1)), new Size(Rectangle1.Width, Rectangle1.Height)),
                (new Point(Canvas.GetLeft(Rectangle2), Canvas.GetTop(Rectangle2)), new Size(Rectangle2.Width, Rectangle2.Height)),
                (new Point(Canvas.GetLeft(Rectangle3), Canvas.GetTop(Rectangle3)), new Size(Rectangle3.Width, Rectangle3.Height)),
                (new Point(Canvas.GetLeft(Rectangle4), Canvas.GetTop(Rectangle4)), new Size(Rectangle4.Width, Rectangle4.Height)),
                (new Point(Canvas.GetLeft(Rectangle5), Canvas.GetTop(Rectangle5)), new Size(Rectangle5.Width, Rectangle5.Height))
            };
    }


    private void Image_MouseMove(object sender, MouseEventArgs e)
        {

            if (sender is Image image)
            {
                var pos = e.GetPosition(MainCanvas);
                bool isOverlaping = false;

                // Only the first rectangle whose bounds contain the pointer is checked, because of
                // the break.
                foreach ((Point position, Size size)
                    in _imageModel.RectanglePositions)
                {
                    var rectPoint = position;
                    var rectSize = size;

                    if (_controller.Overlaps(pos, rectPoint, rectSize))
                    {
                        // If the count check returns false, isOverlaping becomes true and this
                        // drag step is skipped.
                        isOverlaping = !_controller.CheckImageCountOnRectangleCoords(position, size, ref _imageModel, ref MainCanvas);

                        break;
                    }
                }

                // The move is passed on when the pointer is over no rectangle, or when the check
                // for the rectangle it is over returned true.
                if (isOverlaping == false)
                {
                    _controller.ImageMouseMove(ref sender,
                                                ref e,
                                                ref MainCanvas);
                }

            }
        }
    private void Canvas_MouseUp(
        object sender,
        MouseButtonEventArgs e)
    {
        // The map is copied into a local for the ref call and written back, so a replaced
        // dictionary is kept.
        var imageRectangles = _imageModel.ImageRectangles;
        _controller.CanvasMouseUp(ref e,
                                    ref MainCanvas,
                                    ref imageRectangles);
        _imageModel.ImageRectangles = imageRectangles;
    }


    /// <summary>
    /// The new MainWindow is shown before this one closes.
    /// </summary>
    private void HomeButton_Click(object sender, RoutedEventArgs e)
    {
        MainWindow window = new MainWindow();
        window.Show();
        this.Close();
    }

    private void LoadImages()
    {
        int gameId = DatabaseLoadHandler.GetGameId("Počet");

        // A -1 here or from GetRandomSubfolder returns at once, leaving the images, labels and
        // title unchanged.
        if (gameId == -1)
        {
            return;
        }

        (int id, string name) = DatabaseLoadHandler.GetRandomSubfolder(gameId, _folderNameModel.PreviousThemeName) ;

        if (id == -1)
        {
            return;
        }

        _folderNameModel.ActualThemeName = name;
        Title = $"Počet - {name}";

        var imageDataList = DatabaseLoadHandler.GetImages(id);

        // Stops at the shorter list: three rows fill Image1 to Image3, while seven rows fill only
        // the five images.
        for (int i = 0; i < imageDataList.Count && i < _imageModel.Images.Count; i++)
        {
            // Each row is a (path, bytes) pair; the bytes are decoded through an in-memory stream.
            var (path, imageBytes) = imageDataList[i];
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = new MemoryStream(imageBytes);
            bitmap.EndInit();
            _imageModel.Images[i].Source = bitmap;

            // Извлекаем число из имени файла
            string fileName = System.IO.Path.GetFileNameWithoutExtension(path);
            // A path "x/apple4.png" gives the name "apple4" and the label "4"; only one character
            // is taken, so "apple12" gives "2".
            char numberChar = fileName[fileName.Length-1]; // предполагается, что число - это последний символ

            // Обновляем соответствующий Label
            var label = (Label)FindName($"label{i + 1}");
            if (label != null)
            {
                label.Content = numberChar.ToString();
            }
        }

    }

    /// <summary>
    /// In non-random mode the new window gets ActualThemeName as its previous theme; in both
    /// branches this window closes after the next one is shown.
    /// </summary>
    private void Next_Click(object sender, RoutedEventArgs e)
    {
        if (_folderNameModel.RandomGameSelected)
        {
            RunRandomGame();
        }
        else
        {
            Pocet pocet = new Pocet(_folderNameModel.ActualThemeName ,false);
            pocet.Show();
            
        }
        this.Close();
    }

    private void RunRandomGame()
    {
        Random rand = new Random();
        // Next(0, 4) returns 0 to 3, so any of the four game windows can be chosen, and each opens
        // in random mode; for example, 2 opens PrirazovaniSlov(true).
        int num = rand.Next(0, 4);

        switch (num)
        {
            case 0:
                {
                    Pocet pocetApp = new Pocet(true);
                    pocetApp.Show();
                    break;
                }
            case 1:
                {
                    Posloupnost posApp = new Posloupnost(true);
                    posApp.Show();
                    break;
                }
            case 2:
                {
                    PrirazovaniSlov priraSlovApp = new PrirazovaniSlov(true);
                    priraSlovApp.Show();
                    break;
                }
            case 3:
                {
                    Tvary tvarApp = new Tvary(true);
                    tvarApp.Show();
                    break;
                }
        }
    }

}
