// Stand-in for the outside TsDotNetLib library: only the registry member that the suite calls.
using Microsoft.Win32;

namespace TsDotNetLib
{
    public static class Registry
    {
        /// <summary>
        /// True when HKEY_LOCAL_MACHINE\subKey exists and holds a value named valueName.
        /// </summary>
        public static bool ValueExistsLM(string subKey, string valueName)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey, false))
            {
                return key != null && key.GetValue(valueName) != null;
            }
        }
    }
}
