namespace Reminis.Model;

/// <summary>
/// Model pro ThemeName.
/// </summary>
internal class ThemeNameModel
{
    /// <summary>
    /// Na?te a zap?e skute?n? ThemeName na kterou byl hr?? nav?d?n.
    /// Null na za?tku.
    /// </summary>
    public string ActualThemeName { get; set; } = null!;

    /// <summary>
    /// Na?te a zap?e p?edchoz? ThemeName na kterou byl hr?? nav?d?n.
    /// Null na za?tku.
    /// </summary>
    public string PreviousThemeName { get; set; } = null!;

    /// <summary>
    /// Ur?uje jestli byl vybr?n RandomGame SubsetName a je zapnut? dan?.
    /// </summary>
    public bool RandomGameSelected { get; set; }
}
