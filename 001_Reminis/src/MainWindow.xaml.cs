using System.Windows;
using System.Windows.Controls;
using Reminis.Model;
using Reminis.Controller;

namespace Reminis;

/// <summary>
/// Hlavní okno aplikace. Tento okno je odpovědné za zobrazení hlavního menu, kde uživatel může vybrat různé obrázky a provádět úpravy vybraných položek pomocí tlačítek.
/// Obsahuje metody a události pro práci s interakcemi s uživatelským rozhraním a logikou aplikace.
/// </summary>
public partial class MainWindow : Window
{
}
