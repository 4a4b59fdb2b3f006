/*
 * Runs a WPF game window with the same setup, dragging and navigation flow as the Pocet window:
 * five images paired one to one with five rectangles on MainCanvas, dragging handed to
 * ImageBehaviorHandler, and a Next button that reopens this window or picks one of four games at
 * random. Its images come from a random database theme for the game "Posloupnost". They are sorted
 * by the last character of each stored path, so Image1 to Image5 get them in that order before
 * ImagePositionHandler reorders the images on the canvas. No labels are set here.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;
using Reminis.Model;
using Reminis.Controller;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Windows.Input;
using System.Runtime;

namespace Reminis;

public partial class Posloupnost : Window
{

    /// <summary>
    /// Built in ConstructorInit from the rectangle list; its ImageMouseMoveEvent is routed to
    /// Image_MouseMove.
    /// </summary>
    private ImageBehaviorHandler _controller;

    /// <summary>
    /// Holds the images, rectangles, pairing map and rectangle bounds shared by the handlers; it is
    /// passed by ref, so the controller may replace it.
    /// </summary>
    private ObjectCanvasModel _imageModel;

    /// <summary>
    /// Carries the previous and current theme names and the random-mode flag read by Next_Click.
    /// </summary>
    private ThemeNameModel _folderNameModel;


    public Posloupnost(bool randomGame)
        {
        ConstructorInit(randomGame);

        LoadIcon();
        }


    /// <summary>
    /// The previous theme name is set first; the ??= in ConstructorInit keeps this instance, and
    /// LoadImages reads the name from it.
    /// </summary>
    public Posloupnost(string previousSubfolderName, bool randomGame)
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
    /// InitializeComponent must run before InitializeModel, which reads the named elements, and the
    /// original positions are recorded before LoadImages and the shuffle.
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
        // The images list goes through a local for the ref call, and whatever list comes back is
        // stored in the model.
        new ImagePositionHandler().ShuffleImagePositions(positions, ref images);
        _imageModel.Images = images;
    }

    /// <summary>
    /// Image1..Image5 each map to a one-item list holding the rectangle with the same number.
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

        // Bounds are read once at construction, and Image_MouseMove tests the pointer against
        // them; an unset Canvas.Left or Width gives NaN.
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

                // The break means only the first rectangle containing the pointer is checked.
                foreach ((Point position, Size size)
                    in _imageModel.RectanglePositions)
                {
                    var rectPoint = position;
                    var rectSize = size;

                    if (_controller.Overlaps(pos, rectPoint, rectSize))
                    {
                        // A false result from the count check blocks this drag step.
                        isOverlaping = !_controller.CheckImageCountOnRectangleCoords(position, size, ref _imageModel, ref MainCanvas);

                        break;
                    }
                }

                // The drag continues when no rectangle contains the pointer or the check returned
                // true.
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
        // The local copy lets the map be passed by ref, and writing it back keeps any dictionary
        // the controller swaps in.
        var imageRectangles = _imageModel.ImageRectangles;
        _controller.CanvasMouseUp(ref e,
                                    ref MainCanvas,
                                    ref imageRectangles);
        _imageModel.ImageRectangles = imageRectangles;
    }


    /// <summary>
    /// Shows MainWindow, then closes this window.
    /// </summary>
    private void HomeButton_Click(object sender, RoutedEventArgs e)
    {
        MainWindow window = new MainWindow();
        window.Show();
        this.Close();
    }


    private void LoadImages()
    {
        int gameId = DatabaseLoadHandler.GetGameId("Posloupnost");

        // A -1 game or subfolder id ends loading early, and the images and title stay as they
        // were.
        if(gameId == -1)
        {
            return;
        }

        // An empty previous theme name is sent as null; a non-empty one passes through unchanged.
        string? previousSub = !String.IsNullOrEmpty(_folderNameModel.PreviousThemeName) ? _folderNameModel.PreviousThemeName : null;

        (int id, string name) = DatabaseLoadHandler.GetRandomSubfolder(gameId, previousSub);

        if (id == -1)
        {
            return;
        }

        _folderNameModel.ActualThemeName = name;

        Title = "Posloupnost - " + _folderNameModel.ActualThemeName;

        var imageDataList = DatabaseLoadHandler.GetImages(id);
        // The sort key is the last character of the stored path string: a path ending in "3" gets
        // key 3, and any non-digit ending gets int.MaxValue, which sorts after every digit key.
        // OrderBy is stable, so equal keys keep database order; for example, endings "2", "x", "1"
        // come out as "1", "2", "x".
        imageDataList = imageDataList
        .OrderBy(data =>
        {
            string path = data.Item1;

            if (int.TryParse(path[path.Length-1].ToString(), out int number))
            {
                return number;
            }
            else
            {
                // Если не удалось, возвращаем максимальное значение
                return int.MaxValue;
            }
        })
        .ToList();

        // The sorted rows fill the images by index up to the shorter list, so Image1 gets the
        // lowest key.
        for (int i = 0; i < imageDataList.Count && i < _imageModel.Images.Count; i++)
        {
            var (path, imageBytes) = imageDataList[i];
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = new MemoryStream(imageBytes);
            // OnLoad decodes the whole image during EndInit, so the bitmap does not need the
            // stream afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            _imageModel.Images[i].Source = bitmap;
        }
    }


    /// <summary>
    /// In non-random mode the new window gets ActualThemeName as its previous theme; this window
    /// closes in both branches.
    /// </summary>
    private void Next_Click(object sender, RoutedEventArgs e)
    {
        if (_folderNameModel.RandomGameSelected)
        {
            RunRandomGame();
        }
        else
        {
            Posloupnost posloupnost = new Posloupnost(_folderNameModel.ActualThemeName , false);
            posloupnost.Show();
            
        }
        this.Close();
    }

    private void RunRandomGame()
    {
        Random rand = new Random();
        // The result is 0 to 3, one per case, and every game opens in random mode; for example, 1
        // reopens Posloupnost(true).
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
