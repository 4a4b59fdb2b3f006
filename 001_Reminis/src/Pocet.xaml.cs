using Reminis.Model;
using System.Windows;
using System.Windows.Controls;
namespace Reminis;

/// <summary>
/// Interakční logika pro okno "Počítej"
/// Uživatele vrátí do hlavního okna. 
/// </summary>
public partial class Pocet : Window
{
}
