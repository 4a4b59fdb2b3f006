/*
 * Holds the current and previous theme names and the random-game flag for a game window.
 */
namespace Reminis.Model
{
    internal class ThemeNameModel
    {
        public string? ActualThemeName { get; set; }
        public string? PreviousThemeName { get; set; }
        public bool RandomGameSelected { get; set; }
    }
}
