using System.Windows;

namespace Reminis;
/// <summary>
/// Interaction logic for App.xaml
/// Třída `App` je hlavní vstupní bod aplikace, která inicializuje prostředí WPF.
/// </summary>
public partial class App : Application
{
}
