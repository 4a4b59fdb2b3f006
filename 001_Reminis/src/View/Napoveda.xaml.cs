using System.Windows;
using System.Windows.Controls;

namespace Reminis.View;

/// <summary>
/// Okno Napovedy obsahuje stručné popisy her a slouží jako rozsáhlejší záložka nápovědy.
/// </summary>
public partial class Napoveda : Window
{
}
