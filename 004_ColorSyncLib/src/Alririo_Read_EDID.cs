using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace ColorSyncLib
{
    /// <summary>
    /// Lists the connected monitors, one entry per monitor in each of four lists at the same
    /// position: the model name from its EDID, the device name of its adapter (\\.\DISPLAYn),
    /// whether the adapter drives more than one monitor (1) or not (0), and the monitor's position
    /// on its adapter.
    /// </summary>
    public class Alririo_Read_EDID
    {
        private const int DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x1;
        private const int DISPLAY_DEVICE_ACTIVE = 0x1;
        private const uint EDD_GET_DEVICE_INTERFACE_NAME = 0x1;

        /// <summary>
        /// The display-name descriptor tag in an EDID's 18-byte descriptor blocks.
        /// </summary>
        private const byte EDID_MONITOR_NAME_TAG = 0xFC;

        private static List<string> Monitor_ModelName_List = new List<string>();
        private static List<string> Monitor_DeviceName_List = new List<string>();
        private static List<int> Monitor_IsClone_List = new List<int>();
        private static List<int> Monitor_CloneIndex_List = new List<int>();

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool EnumDisplayDevicesW(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        public static void AlririoReset_AllList()
        {
            Monitor_ModelName_List.Clear();
            Monitor_DeviceName_List.Clear();
            Monitor_IsClone_List.Clear();
            Monitor_CloneIndex_List.Clear();
        }

        /// <summary>
        /// Appends one entry per active monitor on each adapter attached to the desktop.
        /// </summary>
        public static void AlririoListConnectMonitor()
        {
            DISPLAY_DEVICE adapter = NewDisplayDevice();
            for (uint adapterIndex = 0; EnumDisplayDevicesW(null, adapterIndex, ref adapter, 0); adapterIndex++, adapter = NewDisplayDevice())
            {
                if ((adapter.StateFlags & DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) == 0)
                    continue;

                // The monitor pass asks for interface names, which carry the monitor's hardware id
                // and instance, the path of its EDID in the registry.
                List<string> monitorIds = new List<string>();
                DISPLAY_DEVICE monitor = NewDisplayDevice();
                for (uint monitorIndex = 0; EnumDisplayDevicesW(adapter.DeviceName, monitorIndex, ref monitor, EDD_GET_DEVICE_INTERFACE_NAME); monitorIndex++, monitor = NewDisplayDevice())
                {
                    if ((monitor.StateFlags & DISPLAY_DEVICE_ACTIVE) != 0)
                        monitorIds.Add(monitor.DeviceID);
                }

                for (int cloneIndex = 0; cloneIndex < monitorIds.Count; cloneIndex++)
                {
                    Monitor_ModelName_List.Add(ReadModelName(monitorIds[cloneIndex]));
                    Monitor_DeviceName_List.Add(adapter.DeviceName);
                    Monitor_IsClone_List.Add(monitorIds.Count > 1 ? 1 : 0);
                    Monitor_CloneIndex_List.Add(cloneIndex);
                }
            }
        }

        public static List<string> Get_Monitor_ModelName_List()
        {
            return Monitor_ModelName_List;
        }

        public static List<string> Get_Monitor_DeviceName_List()
        {
            return Monitor_DeviceName_List;
        }

        public static List<int> Get_Monitor_IsClone_List()
        {
            return Monitor_IsClone_List;
        }

        public static List<int> Get_Monitor_CloneIndex_List()
        {
            return Monitor_CloneIndex_List;
        }

        private static DISPLAY_DEVICE NewDisplayDevice()
        {
            DISPLAY_DEVICE device = new DISPLAY_DEVICE();
            device.cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE));
            return device;
        }

        /// <summary>
        /// Reads the model name from the EDID of the monitor with that interface name, of the form
        /// \\?\DISPLAY#&lt;hardware id&gt;#&lt;instance&gt;#{class guid}. An empty string when the
        /// EDID is missing or holds no display name.
        /// </summary>
        private static string ReadModelName(string monitorInterfaceName)
        {
            string[] parts = monitorInterfaceName.Split('#');
            if (parts.Length < 3)
                return string.Empty;

            string keyPath = @"SYSTEM\CurrentControlSet\Enum\DISPLAY\" + parts[1] + @"\" + parts[2] + @"\Device Parameters";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, false))
            {
                byte[] edid = key == null ? null : key.GetValue("EDID") as byte[];
                return edid == null ? string.Empty : ModelNameFromEDID(edid);
            }
        }

        /// <summary>
        /// The four descriptor blocks start at byte 54 and are 18 bytes long. A display descriptor
        /// begins with three zero bytes and its tag; the text is bytes 5 to 17, ended by a line feed
        /// and padded with spaces.
        /// </summary>
        private static string ModelNameFromEDID(byte[] edid)
        {
            for (int offset = 54; offset + 18 <= edid.Length && offset <= 108; offset += 18)
            {
                if (edid[offset] == 0 && edid[offset + 1] == 0 && edid[offset + 2] == 0 && edid[offset + 3] == EDID_MONITOR_NAME_TAG)
                {
                    string text = Encoding.ASCII.GetString(edid, offset + 5, 13);
                    int end = text.IndexOf('\n');
                    return (end < 0 ? text : text.Substring(0, end)).Trim();
                }
            }
            return string.Empty;
        }
    }
}
