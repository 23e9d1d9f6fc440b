/*
 * Reads and writes one named value under a subkey of a registry hive, using the default registry
 * view and opening and closing the keys on every call. The private Read and Write helpers do the
 * key handling. The public typed wrappers change the ref argument only when the stored value has
 * the expected type, and write with the matching value kind.
 */
using Microsoft.Win32;

namespace Flow.Core.WinSDKHelpers
{
    /// <summary>
    /// Reads and writes single registry values. A read leaves the ref value as it was when the key
    /// or value is missing or of another type.
    /// </summary>
    public static class RegistryUtils
    {
        public static void ReadString(RegistryHive hive, string key, string value, ref string result)
        {
            if (Read(hive, key, value) is string text)
                result = text;
        }

        public static void ReadInt32(RegistryHive hive, string key, string value, ref int result)
        {
            if (Read(hive, key, value) is int number)
                result = number;
        }

        public static void WriteString(RegistryHive hive, string key, string value, string data)
        {
            Write(hive, key, value, data, RegistryValueKind.String);
        }

        public static void WriteInt32(RegistryHive hive, string key, string value, int data)
        {
            Write(hive, key, value, data, RegistryValueKind.DWord);
        }

        static object Read(RegistryHive hive, string key, string value)
        {
            // A missing subkey gives null from OpenSubKey, and the ?. turns that into a null
            // result, which neither typed read accepts.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (RegistryKey subKey = baseKey.OpenSubKey(key))
                return subKey?.GetValue(value);
        }

        static void Write(RegistryHive hive, string key, string value, object data, RegistryValueKind kind)
        {
            // CreateSubKey opens the subkey or creates it with any missing parents, so a write
            // needs no existing key.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (RegistryKey subKey = baseKey.CreateSubKey(key))
                subKey.SetValue(value, data, kind);
        }
    }
}
