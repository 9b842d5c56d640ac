using System.Windows;

namespace CDPOSKShortcuts
{
    /// <summary>
    /// The on-screen keyboard: its DataContext, a ViewModel, loads the layout of the program in
    /// front, or the fixed PS layout.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
