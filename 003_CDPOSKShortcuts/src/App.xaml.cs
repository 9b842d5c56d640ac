using System.Windows;

namespace CDPOSKShortcuts
{
    public partial class App : Application
    {
    }
}
