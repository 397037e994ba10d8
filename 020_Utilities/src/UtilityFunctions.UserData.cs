using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Utilities
{
    public static partial class UtilityFunctions
    {
        private const string ProductRegistryKey = @"Software\Dalvetia\Dalvetia DashBoard\Dalvetia DashBoard 2.0";
        private const string BiosRegistryKey = @"HARDWARE\DESCRIPTION\System\BIOS";

        /// <summary>
        /// The current user's roaming application data folder (%APPDATA%), under which the
        /// dashboard keeps its files.
        /// </summary>
        public static string GetAppDataFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// The current time as a Unix time stamp: whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static long GetCurrentTimeStamp()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// The installed dashboard's version, from the Version value of the product's key under
        /// HKEY_LOCAL_MACHINE; empty when it isn't there, so callers fall back to their assembly's.
        /// </summary>
        public static string GetCurrentVersionFromReg()
        {
            return ReadMachineValue(ProductRegistryKey, "Version");
        }

        /// <summary>
        /// The version of Windows as kernel32.dll's file version (e.g. "10.0.19041.1"); the OS
        /// version that the runtime reports where that file isn't found.
        /// </summary>
        public static string GetKernel32DllVersion()
        {
            string kernel32 = Path.Combine(Environment.SystemDirectory, "kernel32.dll");
            if (!File.Exists(kernel32))
            {
                return Environment.OSVersion.Version.ToString();
            }

            FileVersionInfo info = FileVersionInfo.GetVersionInfo(kernel32);
            return string.Format("{0}.{1}.{2}.{3}", info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
        }

        /// <summary>
        /// The computer's manufacturer and model as its firmware names them; each stays as it is
        /// when the system doesn't tell it.
        /// </summary>
        public static void GetOSInfo(ref string manufacturer, ref string model)
        {
            string value = ReadMachineValue(BiosRegistryKey, "SystemManufacturer");
            if (!string.IsNullOrEmpty(value))
            {
                manufacturer = value;
            }

            value = ReadMachineValue(BiosRegistryKey, "SystemProductName");
            if (!string.IsNullOrEmpty(value))
            {
                model = value;
            }
        }

        private static string ReadMachineValue(string keyName, string valueName)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, false))
                {
                    object value = key == null ? null : key.GetValue(valueName);
                    return value == null ? string.Empty : value.ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine("ReadMachineValue {0}\\{1}: {2}", keyName, valueName, ex.Message);
                return string.Empty;
            }
        }
    }
}
