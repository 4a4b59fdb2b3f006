using System;

namespace Reminis.Model;

/// <summary>
/// Reprezentuje model pro název motivu a jeho vlastnosti.
/// </summary>
internal class ThemeNameModel
{
    /// <summary>
    /// Obsahuje aktuální aktivní název motivu. Pokud vybraná hra není náhodná (tedy `RandomGameSelected` je false), aktualizuje tuto proměnnou dynamicky.
    /// Pokud je hodnota `RandomGameSelected` true a vybírá se nový motiv, pak je motiv ulozen do této proměnné.
    /// </summary>
    public string ActualThemeName { get; set; } = "None";

    /// <summary>
    /// Obsahuje informaci o předchozím motivu. Při vytvoření nového motivu je toto pole aktualizováno,
    /// aby nedošlo k zacyklení, kdy by byl vybrán stejný aktivní motiv jako předchozí.
    /// </summary>
    public string PreviousThemeName { get; set; } = "None";

    /// <summary>
    /// Určuje, zda je „Random Game“ vybrán jako aktuální hra.
    /// </summary>
    public bool RandomGameSelected { get; set; } = false;
}
