using Reminis.Model;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;

namespace Reminis;

/// <summary>
/// Okno nastavení pro správu hry, tvarů a motivů.
/// Zde uživatel může pod každou možností stavovat jejich vlastnosti
/// </summary>
public partial class Nastaveni : Window
{
}
