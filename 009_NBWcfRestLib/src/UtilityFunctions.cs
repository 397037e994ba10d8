/*
 * Path helpers that screen names for invalid characters before any disk lookup; CheckPathStatus
 * classifies a path so PathExists and IsDir share one probe.
 */
using System;
using System.Linq;
using System.IO;

namespace NBWcfRestLib
{
    /// <summary>
    /// Firewall protocol
    /// </summary>
    public enum FirewallProtocol { tcp = 6, udp = 17 }

    public class UtilityFunctions
    {
        private enum PathStatus
        {
            Invalid = -1,
            NotExists = 0,
            IsDir = 1,
            IsFile = 2,
        }

        /// <summary>
        /// Directory is tested before file, and a name that fails IsValidPathName gets Invalid
        /// without touching the disk, which PathExists and IsDir both report as false.
        /// </summary>
        private static PathStatus CheckPathStatus(string path)
        {
            if (!IsValidPathName(path))
                return PathStatus.Invalid;

            if (Directory.Exists(path))
            {
                return PathStatus.IsDir;
            }
            if (File.Exists(path))
            {
                return PathStatus.IsFile;
            }
            return PathStatus.NotExists;
        }

        public static bool PathExists(string path)
        {
            var status = CheckPathStatus(path);
            return PathStatus.IsDir == status || PathStatus.IsFile == status;
        }

        public static bool IsDir(string path)
        {
            var status = CheckPathStatus(path);
            return PathStatus.IsDir == status;
        }

        /// <summary>
        /// Checks characters only, not existence; null, empty or whitespace-only text is rejected,
        /// and the loop stops at the first invalid character found.
        /// </summary>
        public static bool IsValidPathName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;
            var retvalue = true;
            var invalidPathChars = Path.GetInvalidPathChars();
            foreach (char c in invalidPathChars)
            {
                if (path.Contains(c))
                {
                    retvalue = false;
                    break;
                }
            }
            return retvalue;
        }

        /// <summary>
        /// Same scan with the file-name set, which is stricter than the path set, so a name
        /// containing a separator such as / fails here but not in IsValidPathName.
        /// </summary>
        public static bool IsValidFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return false;
            var retvalue = true;
            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            foreach (char c in invalidFileNameChars)
            {
                if (name.Contains(c))
                {
                    retvalue = false;
                    break;
                }
            }
            return retvalue;
        }

        /// <summary>
        /// will create full path if needed
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static DirectoryInfo CreateDirectory(Uri fullPath)
        {
            return UtilityFunctions.CreateDirectory(fullPath.LocalPath);
        }
        /// <summary>
        /// will create full path if needed
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static DirectoryInfo CreateDirectory(string fullPath)
        {
            // Returns null instead of throwing for an invalid name; otherwise
            // Directory.CreateDirectory builds every missing parent and returns the existing
            // directory if it is already there.
            if (UtilityFunctions.IsValidPathName(fullPath))
            {
                return Directory.CreateDirectory(fullPath);
            }
            return null;
        }
    }
}
