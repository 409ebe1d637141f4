using Microsoft.Win32;

namespace GE73_Sync
{
    /// <summary>
    /// Reads the emulator's registry values. Project_Name is the key under SOFTWARE that holds them;
    /// Set_Garena_Color switches it by the emulator's window title.
    /// </summary>
    internal static class CRegistry
    {
        public static string Project_Name { get; set; } = "BlueStacks_pelravel2";

        /// <summary>
        /// Returns null when the key or the value is missing.
        /// </summary>
        public static object RegistryReadValue(RegistryHive hive, string subKey, string valueName, RegistryView view)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (RegistryKey key = baseKey.OpenSubKey(subKey))
            {
                return key?.GetValue(valueName);
            }
        }
    }
}
