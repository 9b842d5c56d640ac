using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace CDPOSKShortcuts
{
    /// <summary>
    /// The on-screen keyboard: its DataContext, a ViewModel, loads the layout of the program in
    /// front, or the fixed PS layout. Every layout is loaded once, and a timer switches to the
    /// layout of the program that is in front.
    /// </summary>
    public partial class MainWindow : Window
    {
        readonly KeyboardHandler keyboardHandler = new KeyboardHandler();
        readonly DispatcherTimer followTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        readonly ViewModel viewModel;

        public MainWindow()
        {
            InitializeComponent();
            viewModel = (ViewModel)DataContext;

            // Like GetTaskWindows, only folders holding Default.xaml are layouts.
            List<string> layouts = new List<string>();
            foreach (string folder in Directory.GetDirectories(KeyboardHandler.ShortCutKey_file))
            {
                string layout = KeyboardHandler.LayoutPath(Path.GetFileName(folder));
                if (layout != null)
                    layouts.Add(layout);
            }
            viewModel.LoadKeyboardStyle(layouts);

            followTimer.Tick += FollowForegroundProgram;
            followTimer.Start();
        }

        void FollowForegroundProgram(object sender, EventArgs e)
        {
            keyboardHandler.GetTaskWindows();
            Keys_ItemsControl.ItemsSource = viewModel.ChangeKeyboardStyle(keyboardHandler.DefaultKeyboardStyle_XML);
        }
    }
}
