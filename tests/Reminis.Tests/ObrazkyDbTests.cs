using Reminis.Controller;
using Xunit;

namespace Reminis.Tests;

/// <summary>
/// Runs the data layer of Nastavení and of the games on a fresh copy of the shipped obrazky.db,
/// in a temporary working folder of its own for each test. The working folder belongs to the
/// whole process, so these tests run one after another in one collection.
/// </summary>
[Collection("obrazky.db")]
public class ObrazkyDbTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("reminis-").FullName;

    public ObrazkyDbTests()
    {
        File.Copy(Path.Combine(AppContext.BaseDirectory, "obrazky.db"), Path.Combine(_folder, "obrazky.db"));
        Directory.SetCurrentDirectory(_folder);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Directory.Delete(_folder, true);
    }

    private static void AddTheme(string game, string theme, params string[] files) =>
        DatabaseSettingsHandler.AddNewTheme(game, theme, files.ToList(), files.Select(f => new byte[] { (byte)f.Length, 1, 2 }).ToList());

    /// <summary>
    /// Counts this process's open handles on the test's obrazky.db, where Linux lists them in /proc/self/fd.
    /// </summary>
    private static int HandlesOnDb() => !Directory.Exists("/proc/self/fd") ? 0 :
        Directory.GetFiles("/proc/self/fd").Count(f => new FileInfo(f).LinkTarget?.EndsWith("obrazky.db") == true);

    [Fact]
    public void Settings_ListsTheGames_AndStoresANewThemeUnderItsGame()
    {
        Assert.Equal(new[] { "Počet", "Posloupnost", "Pojmenování", "Tvary" }, DatabaseSettingsHandler.GetAllGames());
        Assert.Equal(0, HandlesOnDb());

        AddTheme("Posloupnost", "Strom", "strom2.png", "strom1.png");
        int handles = HandlesOnDb();

        Assert.Equal(new[] { "Strom" }, DatabaseSettingsHandler.GetSubfoldersForGame("Posloupnost"));
        Assert.Empty(DatabaseSettingsHandler.GetSubfoldersForGame("Tvary"));
        Assert.True(HandlesOnDb() <= handles, "listing the themes left a handle on obrazky.db open");
    }

    [Fact]
    public void Game_LoadsTheDrawnThemeWithItsPictures()
    {
        AddTheme("Počet", "Jablka", "jablko1.png", "jablko2.png", "jablko3.png");
        int gameId = DatabaseLoadHandler.GetGameId("Počet");

        (int id, string name) = DatabaseLoadHandler.GetRandomSubfolder(gameId, null);

        Assert.Equal("Jablka", name);
        var images = DatabaseLoadHandler.GetImages(id);
        Assert.Equal(new[] { "jablko1", "jablko2", "jablko3" }, images.Select(i => i.Name));
        Assert.Equal(new byte[] { 11, 1, 2 }, images[0].Data);
    }

    [Fact]
    public void Tvary_DrawsExtraPicturesOnlyFromTheGamesOtherThemes()
    {
        AddTheme("Tvary", "Kruh", "mince.png", "kolo.png", "talir.png");
        AddTheme("Tvary", "Čtverec", "okno.png");
        AddTheme("Počet", "Hrušky", "hruska1.png", "hruska2.png");
        int gameId = DatabaseLoadHandler.GetGameId("Tvary");
        int kruhId = DatabaseLoadHandler.GetRandomSubfolder(gameId, "Čtverec").Item1;

        var extra = DatabaseLoadHandler.GetRandomImages(gameId, 2, kruhId);

        Assert.Equal(new[] { "okno" }, extra.Select(i => i.Name));
    }

    [Fact]
    public void ErrorPaths_UnknownGameAndNoThemeLeft()
    {
        Assert.Equal(-1, DatabaseLoadHandler.GetGameId("Neznámá hra"));

        int gameId = DatabaseLoadHandler.GetGameId("Tvary");
        Assert.Equal((-1, null), DatabaseLoadHandler.GetRandomSubfolder(gameId));

        AddTheme("Tvary", "Kruh", "mince.png");
        Assert.Equal((-1, null), DatabaseLoadHandler.GetRandomSubfolder(gameId, "Kruh"));
    }
}
