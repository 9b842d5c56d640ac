/*
 * Starts without a window: it turns on file logging when a registry value allows it, registers the
 * toast activator under the app id that the parser takes from the command line, has the parser
 * launch its toast and shuts down. A failed registration is only logged, and the toast is still
 * launched.
 */
using System;
using System.Reflection;
using System.Windows;
using Microsoft.Toolkit.Uwp.Notifications;
using TsDotNetLib;

namespace VALNEVIKToastCreatorCS
{
    /// <summary>
    /// Command-line program with no window: it shows the toast that its arguments describe and
    /// ends.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Null means logging is off; Log.LogWrite writes nothing for a null log, so callers need
        /// no check.
        /// </summary>
        public static Log _log = null;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            InitialLog();
            ToastLaunchArgumentParser parser = new ToastLaunchArgumentParser(e.Args);
            try
            {
                // CreateToastNotifier throws unless the app id and the activator are registered first.
                DesktopNotificationManagerCompat.RegisterAumidAndComServer<ToastActivator>(parser.appID);
                DesktopNotificationManagerCompat.RegisterActivator<ToastActivator>();
            }
            catch (Exception ex)
            {
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"register ex: {ex.ToString()}");
            }
            parser.LaunchToast();
            // The program ends right after the toast is launched.
            Shutdown();
        }

        static void InitialLog()
        {
            try
            {
                // The simple assembly name, the text before the first comma of the full name,
                // names both the registry value and the log file.
                string binName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];

                // Logging turns on only when a value with the program's name exists under this
                // key; its content is not read.
                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\ConceptD Palette\Log", binName))
                {
                    string logPath = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\OEM\\ConceptD Palette\\Log\\" + Environment.UserName + "_" + binName + ".log";
                    _log = new Log(logPath, binName);
                }
            }
            catch
            {
                // Any failure while checking the registry or building the log leaves logging off
                // rather than stopping startup.
                _log = null;
            }
        }
    }
}
