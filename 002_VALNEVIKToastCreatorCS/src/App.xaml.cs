using System;
using System.Reflection;
using System.Windows;
using TsDotNetLib;

namespace VALNEVIKToastCreatorCS
{
    /// <summary>
    /// Command-line program with no window: it shows the toast that its arguments describe and
    /// ends.
    /// </summary>
    public partial class App : Application
    {
        public static Log _log = null;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            InitialLog();
            new ToastLaunchArgumentParser(e.Args).LaunchToast();
            Shutdown();
        }

        static void InitialLog()
        {
            try
            {
                string binName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];

                // Logging is enabled only when the registry value named after the assembly exists;
                // otherwise _log stays null.
                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\ConceptD Palette\Log", binName))
                {
                    string logPath = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\OEM\\ConceptD Palette\\Log\\" + Environment.UserName + "_" + binName + ".log";
                    _log = new Log(logPath, binName);
                }
            }
            catch
            {
                _log = null;
            }
        }
    }
}
