using Reminis.Controller;
using Reminis.Model;
using System.Windows;
using System.Windows.Controls;

namespace Reminis;

/// <summary>
/// Interakční logika pro Posloupnost.xaml
/// </summary>
public partial class Posloupnost : Window
{
}
