using System;
using System.Text;
using Microsoft.Win32;

namespace ColorSyncLib.Example
{
    /// <summary>
    /// Does the host's part for the native stand-in (stubs/MonitorStandIn): writes each monitor's
    /// EDID where Windows keeps it, HKLM\SYSTEM\CurrentControlSet\Enum\DISPLAY\&lt;id&gt;\&lt;instance&gt;\Device Parameters,
    /// and describes the adapters and monitors to the stand-in in COLORSYNC_STANDIN_DISPLAYS.
    /// </summary>
    public static class StandInHost
    {
        /// <summary>
        /// Writes the EDID of monitor number n of that model and returns its part of the
        /// description, "&lt;hardware id&gt;:&lt;instance&gt;:&lt;support bits&gt;".
        /// </summary>
        public static string Monitor(string modelName, int number, uint supportBits)
        {
            string hardwareId = "ACR" + number.ToString("X4");
            string instance = "5&standin&0&UID" + number;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Enum\DISPLAY\" + hardwareId + @"\" + instance + @"\Device Parameters"))
            {
                key.SetValue("EDID", Edid(modelName, number), RegistryValueKind.Binary);
            }
            return hardwareId + ":" + instance + ":" + supportBits;
        }

        /// <summary>
        /// Layout: "&lt;adapter&gt;=&lt;monitor&gt;,&lt;monitor&gt;;&lt;adapter&gt;=...", e.g.
        /// \\.\DISPLAY1=ACR0001:5&amp;standin&amp;0&amp;UID1:8191.
        /// </summary>
        public static void Describe(string layout)
        {
            Environment.SetEnvironmentVariable("COLORSYNC_STANDIN_DISPLAYS", layout);
        }

        /// <summary>
        /// A 128-byte EDID 1.4: manufacturer ACR, product code n, a detailed timing in the first
        /// descriptor and the model name in the second (tag 0xFC, ended by a line feed, padded with
        /// spaces).
        /// </summary>
        private static byte[] Edid(string modelName, int number)
        {
            byte[] edid = new byte[128];
            byte[] header = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };
            header.CopyTo(edid, 0);
            int manufacturer = (('A' - '@') << 10) | (('C' - '@') << 5) | ('R' - '@');
            edid[8] = (byte)(manufacturer >> 8);
            edid[9] = (byte)manufacturer;
            edid[10] = (byte)number;
            edid[11] = (byte)(number >> 8);
            edid[18] = 1;
            edid[19] = 4;
            edid[54] = 0x3A;
            edid[55] = 0x02;

            byte[] name = Encoding.ASCII.GetBytes((modelName + "\n").PadRight(13));
            edid[75] = 0xFC;
            Array.Copy(name, 0, edid, 77, Math.Min(13, name.Length));

            int sum = 0;
            for (int i = 0; i < 127; i++)
                sum += edid[i];
            edid[127] = (byte)(256 - sum % 256);
            return edid;
        }
    }
}
