using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Utilities
{
    /// <summary>
    /// The members that the dashboard calls: volumes and paths, capacities, e-mail addresses,
    /// the registry, time, languages and job names. None of them touches WPF.
    /// </summary>
    public static partial class UtilityFunctions
    {
        /// <summary>
        /// The languages of the settings page's language list, in its order: the list index is
        /// the index into this array, and each entry is the language's Windows LCID.
        /// </summary>
        private static readonly int[] LanguageCodes = { 1033, 1031, 1036, 1040, 3082, 1043, 1046, 1049, 1041, 2052, 1028, 1042 };

        /// <summary>
        /// The folder that holds the device descriptions (the device catalog, devices.xml, and a
        /// folder per product, each with its images and ProductInfo.xml): Devices beside the
        /// program, where the dashboard's build puts the catalog.
        /// </summary>
        public static string DeviceFolderPath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Devices");
            }
        }

        /// <summary>
        /// Every text of the string resource (IDS_... to its text in the current UI language),
        /// for a program that lists them in its own resources.
        /// </summary>
        public static IDictionary<string, string> LoadStrings()
        {
            var texts = new Dictionary<string, string>();
            ResourceSet neutral = strings.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            foreach (DictionaryEntry entry in neutral)
            {
                string id = (string)entry.Key;
                texts[id] = LoadString(id);
            }

            return texts;
        }

        /// <summary>
        /// The same folder as DeviceFolderPath, as the device settings read it.
        /// </summary>
        public static string getDevicePath()
        {
            return DeviceFolderPath;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize);

        /// <summary>
        /// The serial number of the volume that holds path, or 0 when the path is empty or the
        /// volume can't be read.
        /// </summary>
        public static long GetVolumeSerialNumber(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return 0;
            }

            try
            {
                string root = Path.GetPathRoot(path);
                uint serialNumber, maximumComponentLength, flags;
                if (GetVolumeInformation(root, null, 0, out serialNumber, out maximumComponentLength, out flags, null, 0))
                {
                    return serialNumber;
                }
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine("GetVolumeSerialNumber({0}): {1}", path, ex.Message);
            }

            return 0;
        }

        /// <summary>
        /// The root path (such as "E:\") of the ready volume with that serial number, or an empty
        /// string when no such volume is connected.
        /// </summary>
        public static string QueryVolumeRootPath(long volumeSerialNumber)
        {
            if (volumeSerialNumber == 0)
            {
                return string.Empty;
            }

            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && GetVolumeSerialNumber(drive.RootDirectory.FullName) == volumeSerialNumber)
                {
                    return drive.RootDirectory.FullName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The path moved onto another volume: its root is replaced by newRootPath, the rest
        /// stays ("E:\Backup" on "F:\" gives "F:\Backup").
        /// </summary>
        public static string ReplaceRootPath(string path, string newRootPath)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(newRootPath))
            {
                return path;
            }

            string root = Path.GetPathRoot(path);
            return Path.Combine(newRootPath, path.Substring(root.Length));
        }

        /// <summary>
        /// Whether path is parentPath itself or lies below it; letter case and a trailing
        /// separator don't count.
        /// </summary>
        public static bool IsPathIncluded(string parentPath, string path)
        {
            if (string.IsNullOrEmpty(parentPath) || string.IsNullOrEmpty(path))
            {
                return false;
            }

            string parent = parentPath.TrimEnd('\\', '/');
            string child = path.TrimEnd('\\', '/');
            if (string.Equals(parent, child, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return child.StartsWith(parent, StringComparison.OrdinalIgnoreCase)
                && (child[parent.Length] == '\\' || child[parent.Length] == '/');
        }

        /// <summary>
        /// Whether the current user is granted all of rights on the folder or file at path; a
        /// missing path or unreadable rules count as not accessible.
        /// </summary>
        public static bool IsPathAccessible(string path, FileSystemRights rights)
        {
            try
            {
                FileSystemSecurity security;
                if (Directory.Exists(path))
                {
                    security = Directory.GetAccessControl(path);
                }
                else if (File.Exists(path))
                {
                    security = File.GetAccessControl(path);
                }
                else
                {
                    return false;
                }

                var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                FileSystemRights allowed = 0;
                FileSystemRights denied = 0;
                foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier)))
                {
                    if (!rule.IdentityReference.Equals(identity.User) && !identity.Groups.Contains(rule.IdentityReference))
                    {
                        continue;
                    }
                    if (rule.AccessControlType == AccessControlType.Deny)
                    {
                        denied |= rule.FileSystemRights;
                    }
                    else
                    {
                        allowed |= rule.FileSystemRights;
                    }
                }

                return (allowed & rights) == rights && (denied & rights) == 0;
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine("IsPathAccessible({0}): {1}", path, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A byte count as text in the largest unit that keeps it at 1 or more (B, KB, MB, GB,
        /// TB, 1024 apart): with one decimal when withDecimal, followed by the unit when
        /// withUnit. 1610612736 gives "1.5 GB".
        /// </summary>
        public static string CoverterCapacityToString(double capacity, bool withUnit, bool withDecimal)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            int unit = 0;
            while (capacity >= 1024 && unit < units.Length - 1)
            {
                capacity /= 1024;
                unit++;
            }

            string text = capacity.ToString(withDecimal ? "0.#" : "0", CultureInfo.CurrentCulture);
            return withUnit ? text + " " + units[unit] : text;
        }

        /// <summary>
        /// Whether text has the form of an e-mail address (name@domain.tld, no spaces).
        /// </summary>
        public static bool IsValidEmailAddress(string text)
        {
            return !string.IsNullOrEmpty(text)
                && Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        }

        /// <summary>
        /// Writes a string value under HKEY_CURRENT_USER\subKey, creating the key when missing.
        /// </summary>
        public static void WriteKeyValue(string subKey, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(subKey))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// The Windows LCID of the language at index in the language list (English, 1033, for an
        /// index outside it).
        /// </summary>
        public static int ConvertToLanguageCode(int index)
        {
            return index >= 0 && index < LanguageCodes.Length ? LanguageCodes[index] : LanguageCodes[0];
        }

        /// <summary>
        /// Whether the system is older than Windows Vista (NT 6.0).
        /// </summary>
        public static bool IsBelowVista()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major < 6;
        }

        /// <summary>
        /// The zero-based week of the month that date falls in, counted in whole weeks from the
        /// 1st (days 1-7 give 0, days 8-14 give 1, ... 29-31 give 4).
        /// </summary>
        public static int GetWeekOfMonth(DateTime date)
        {
            return (date.Day - 1) / 7;
        }

        /// <summary>
        /// The local time zone as Windows describes it: bias is UTC minus local time, in minutes.
        /// </summary>
        public struct TimeZoneInformation
        {
            /// <summary>UTC minus local time now, in minutes (-60 for UTC+1).</summary>
            public int bias;

            /// <summary>The time zone's standard name.</summary>
            public string standardName;
        }

        /// <summary>
        /// The local time zone's current bias and name.
        /// </summary>
        public static TimeZoneInformation GetTimeZone()
        {
            TimeZoneInfo local = TimeZoneInfo.Local;
            return new TimeZoneInformation
            {
                bias = -(int)local.GetUtcOffset(DateTime.Now).TotalMinutes,
                standardName = local.StandardName
            };
        }

        /// <summary>
        /// The job file name made the current user's own: "name.nji" becomes "name (user).nji",
        /// so users of one machine keep separate automatic jobs.
        /// </summary>
        public static string GetUserNameWithJob(string jobFileName)
        {
            if (string.IsNullOrEmpty(jobFileName))
            {
                return jobFileName;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}){2}", Path.GetFileNameWithoutExtension(jobFileName), Environment.UserName, Path.GetExtension(jobFileName));
        }
    }
}
