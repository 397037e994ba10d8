/*
 * Reports storage figures for the configured target folder as a data contract. The figures are the
 * free space on its drive, a total made of that free space plus what the folder already holds, and
 * a serial number from WifiService. All values are computed once, in the constructor, from
 * WifiService.Default.TargetPath, and nothing refreshes them afterward.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using NBWcfRestLib.Properties;

namespace NBWcfRestLib
{
    [DataContract]
    public class TargetInfo
    {
        private const string DataMemberName_AvailableFreeSpace = "available_free_space";
        private const string DataMemberName_TotalSpace = "total_space";
        private const string DataMemberName_DASSerialNumber = "das_serial_number";
        [DataMember(Name = DataMemberName_AvailableFreeSpace)]
        public long AvailableFreeSpace { get; private set; }

        [DataMember(Name = DataMemberName_TotalSpace)]
        public long TotalSpace { get; private set; }

        [DataMember(Name = DataMemberName_DASSerialNumber)]
        public string DASSerialNumber { get; private set; }

        public TargetInfo()
        {
            RefreshTargetInfo();
        }

        private void RefreshTargetInfo()
        {
            string targetPath = BasePath;
            // An unset or missing target leaves every figure at its default: 0, 0 and null.
            if (string.IsNullOrEmpty(targetPath) || !Directory.Exists(BasePath))
                return;

            try
            {
                AvailableFreeSpace = GetTargetAvailableFreeSpace(BasePath);
                // e.g. 100 GB free plus 20 GB already in the folder gives a TotalSpace of 120 GB.
                TotalSpace = AvailableFreeSpace + GetMobileBackupUsedSpace(targetPath);
                DASSerialNumber = WifiService.Default.DasSerialNum;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            // If an exception cut the try short after AvailableFreeSpace was set, TotalSpace would
            // still be 0; this clamp keeps TotalSpace no smaller than the free space.
            if (TotalSpace < AvailableFreeSpace)
                TotalSpace = AvailableFreeSpace;
        }

        private long GetTargetAvailableFreeSpace(string validTargetPath)
        {
            return TargetInfo.GetAvailableFreeSpace(validTargetPath);
        }

        /// <summary>
        /// Errors become 0 here, so TotalSpace then falls back to the free space alone.
        /// </summary>
        private long GetMobileBackupUsedSpace(string validTargetPath)
        {
            try
            {
                return GetDirectorySize(validTargetPath);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return 0;
        }

        /// <summary>
        /// Sums file lengths recursively through all subfolders; a missing folder counts as 0.
        /// </summary>
        private long GetDirectorySize(string filePath)
        {
            if (!Directory.Exists(filePath))
                return 0;
            long totalSize = 0;
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(filePath);
                foreach (FileInfo childFile in dirInfo.GetFiles())
                {
                    totalSize += childFile.Length;
                }

                foreach (DirectoryInfo subDir in dirInfo.GetDirectories())
                {
                    totalSize += GetDirectorySize(subDir.FullName);
                }
            }
            catch (Exception ex)
            {
                // A failure in one folder is traced and the sum gathered so far for that folder is
                // still returned, so one unreadable folder does not zero the whole total.
                Trace.WriteLine(ex);
            }
            return totalSize;
        }

        internal string BasePath
        {
            get
            {
                return GetTargetPath();
            }
        }

        /// <summary>
        /// Read on every BasePath access, so it follows WifiService's current target path.
        /// </summary>
        internal static string GetTargetPath()
        {
            return WifiService.Default.TargetPath;
        }

        /// <summary>
        /// Only a rooted path is measured, by the free space of its root's drive, e.g. "E:\Backup"
        /// gives that of "E:\" ("/" on Linux). Other paths, or a drive that is not ready, return 0.
        /// </summary>
        public static long GetAvailableFreeSpace(string validTargetPath)
        {
            try
            {
                if (Path.IsPathRooted(validTargetPath))
                {
                    string driveStr = Path.GetPathRoot(validTargetPath);
                    DriveInfo driveInfo = new DriveInfo(driveStr);
                    if (driveInfo.IsReady)
                    {
                        return driveInfo.AvailableFreeSpace;
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return 0;
        }
    }
}
