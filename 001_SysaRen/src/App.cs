using System.Windows;
using System.Windows.Media;


namespace SysaRen;

/// <summary>
///     App.xaml の相互作用ロジック
/// </summary>
public partial class App : Application
{
    public static MainWindow? main_windows;

    /// <summary>
    /// OnStartup event handler override
    /// </summary>
    /// <param name="e"></param>
    protected override void OnStartup(StartupEventArgs e)
    {
        try
        {
            base.OnStartup(e);

            // The tier sits in the high word, so shifting by 16 gives 0, 1 or 2. Only tier 2, full
            // hardware acceleration, forces software rendering.
            if (RenderCapability.Tier >> 16 >= 2)
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }

            // Keeps the app alive while the main window is built.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // Under App.Main, InitializeComponent sets StartupUri and WPF opens MainWindow.xaml
            // after this method, so the window is made here only when no StartupUri is set.
            if (StartupUri == null)
            {
                main_windows = new MainWindow();
                main_windows.Show();
            }
        }
        catch
        {
            // No window may exist, so the app would never see its last window close: end Run and
            // let Startup.Main log the exception.
            throw;
        }

        // Once startup has succeeded, closing the last window ends the app.
        Current.ShutdownMode = ShutdownMode.OnLastWindowClose;
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void InitializeComponent()
    {
        this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.STAThreadAttribute()]
    public static void Main()
    {
        SysaRen.App app = new SysaRen.App();
        app.InitializeComponent();
        app.Run();
    }
}
