using System.Windows;

namespace Reminis
{
    public partial class App : Application
    {
    }
}
