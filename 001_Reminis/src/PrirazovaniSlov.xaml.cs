using Reminis.Model;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;

namespace Reminis;

/// <summary>
/// Interakční logika pro PrirazovaniSlov.xaml
/// </summary>
public partial class PrirazovaniSlov : Window
{
}
