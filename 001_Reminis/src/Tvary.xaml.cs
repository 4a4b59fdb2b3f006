using Reminis.Model;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;

namespace Reminis;

/// <summary>
/// Interakční logika pro Tvary.xaml
/// </summary>
public partial class Tvary : Window
{
}
