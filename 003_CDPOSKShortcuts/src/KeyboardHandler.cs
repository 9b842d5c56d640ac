using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace CDPOSKShortcuts
{
    /// <summary>
    /// Picks the layout of the program whose window is in front: a folder named after its process
    /// under the layouts folder, holding Default.xaml.
    /// </summary>
    public class KeyboardHandler
    {
        /// <summary>
        /// The layouts folder that the installer fills, the same one that holds ViewModel's fixed
        /// PS layout.
        /// </summary>
        public const string ShortCutKey_file = "C:\\ProgramData\\OEM\\ConceptD Palette\\CDPKBshortcut\\ShortCutKey_file";

        /// <summary>
        /// Null until GetTaskWindows finds a layout for the program in front.
        /// </summary>
        public string DefaultKeyboardStyle_XML;

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// ShortCutKey_file\&lt;name&gt;\Default.xaml, or null when that file does not exist. Every
        /// layout path is built here, since ChangeKeyboardStyle compares paths exactly.
        /// </summary>
        public static string LayoutPath(string name)
        {
            string layout = Path.Combine(ShortCutKey_file, name, "Default.xaml");
            return File.Exists(layout) ? layout : null;
        }

        public bool GetTaskWindows()
        {
            try
            {
                IntPtr hWnd = GetForegroundWindow();
                if (hWnd == IntPtr.Zero)
                    return false;

                uint processId;
                GetWindowThreadProcessId(hWnd, out processId);
                string layout = LayoutPath(Process.GetProcessById((int)processId).ProcessName);
                if (layout == null)
                    return false;

                DefaultKeyboardStyle_XML = layout;
                return true;
            }
            catch
            {
                // The window's process may have ended in the meantime; DefaultKeyboardStyle_XML keeps
                // its value, so the layout shown stays (the fixed one while it is still null).
                return false;
            }
        }
    }
}
