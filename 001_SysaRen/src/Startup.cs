/*
 * Starts the WPF app as a single instance. Main sets up optional logging, then takes a named mutex
 * and either runs App or brings the window titled "SysaRen" of the running instance to the front.
 * _log is created only when a registry value named after the assembly exists, and stays null
 * otherwise.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Windows;
using TsDotNetLib;
using System.Runtime.InteropServices;
using System.Threading;

namespace SysaRen
{
    public class Startup
    {
        public static Log _log = null;
        const int SW_RESTORE = 9;
        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("User32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [STAThread]
        public static void Main()
        {
            InitialLog();

            try
            {
                bool isOpen;
                // isOpen is true only when this process created the mutex, which is named after
                // the product name, and so owns it.
                Mutex mutex = new Mutex(true, System.Windows.Forms.Application.ProductName, out isOpen);
                if (isOpen == true)
                {
                    App _app = new App();
                    _app.Run();
                    // This runs only after Run returns, when the app has shut down, so the name
                    // stays held for the whole session.
                    mutex.ReleaseMutex();
                }
                else
                {
                    // The window is found by exact title; if none matches, this second instance
                    // just exits.
                    IntPtr c_hWnd = FindWindow(null, "SysaRen");
                    if (c_hWnd != IntPtr.Zero)
                    {
                        SetForegroundWindow(c_hWnd);
                        // SW_RESTORE (9) un-minimizes the window after it is brought forward.
                        ShowWindowAsync(c_hWnd, SW_RESTORE);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogWrite(_log, LogType.FATAL, MethodBase.GetCurrentMethod().Name, "Initial app exception. ex = " + ex.ToString());
            }
        }


        static void InitialLog(string logPostFix = null)
        {
            try
            {
                //除錯紀錄目錄
                string logPath = null, binName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];

                // binName is the assembly's short name: "SysaRen, Version=…" split at the first
                // comma gives "SysaRen".
                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\ConceptD Palette\Log", binName))
                {
                    // The file name is built as user name, underscore, binName and optional
                    // postfix, e.g. "<user>_SysaRen.log".
                    if (logPostFix == null)
                        logPath = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\OEM\\ConceptD Palette\\Log\\" + Environment.UserName + "_" + binName + ".log";
                    else
                        logPath = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\OEM\\ConceptD Palette\\Log\\" + Environment.UserName + "_" + binName + "_" + logPostFix + ".log";

                    _log = new Log(logPath, binName);
                }
            }
            catch
            {
                // Any failure while setting up the log leaves logging off instead of stopping
                // startup.
                _log = null;
            }

        }
    }
}
