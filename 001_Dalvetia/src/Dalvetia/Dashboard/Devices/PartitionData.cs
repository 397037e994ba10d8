using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Utilities;

namespace Dalvetia.Dashboard.Devices
{
    /// <summary>
    /// One place that plans can back up to: a partition (or a NAS share) of a device, or a cloud,
    /// with the sizes and names that the target lists show. A partition's label, file system and
    /// sizes are read from the drive when it is created.
    /// </summary>
    public class PartitionData : IPartitionData
    {
        private string displayName;

        /// <summary>A target whose values its creator sets.</summary>
        public PartitionData()
        {
            IsEnable = true;
            CloudIsDisplay = Visibility.Collapsed;
        }

        /// <summary>
        /// The target at root: a root path ("E:\"), the roots of a device's shares (a NAS, whose
        /// first root stands for it), or null for a cloud.
        /// </summary>
        public PartitionData(object root)
            : this()
        {
            var roots = root as IEnumerable<string>;
            RootPath = root as string ?? (roots == null ? null : roots.FirstOrDefault());
            if (string.IsNullOrEmpty(RootPath))
            {
                return;
            }

            try
            {
                var drive = new DriveInfo(RootPath);
                if (drive.IsReady)
                {
                    VolumeLabel = drive.VolumeLabel;
                    FileSystem = drive.DriveFormat;
                    TotalSize = drive.TotalSize;
                    UsedSpace = drive.TotalSize - drive.AvailableFreeSpace;
                }
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine("PartitionData({0}): {1}", RootPath, ex.Message);
            }
        }

        /// <summary>The kind of device.</summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>The unique id of the device.</summary>
        public string DeviceUniqueId { get; set; }

        /// <summary>The device's serial number.</summary>
        public string SerialNumber { get; set; }

        /// <summary>The device's picture.</summary>
        public string Image { get; set; }

        /// <summary>The name shown: the one set, else the label with the drive ("Backup (E:)").</summary>
        public string DisplayName
        {
            get { return displayName ?? string.Format("{0} ({1})", string.IsNullOrEmpty(VolumeLabel) ? ProductLabel : VolumeLabel, RootPathDescription); }
            set { displayName = value; }
        }

        /// <summary>The device's product name.</summary>
        public string ProductLabel { get; set; }

        /// <summary>The device's product id (for clouds: Dropbox, OneDrive, Google Drive).</summary>
        public string ProductID { get; set; }

        /// <summary>The volume's label.</summary>
        public string VolumeLabel { get; set; }

        /// <summary>The partition's root path.</summary>
        public string RootPath { get; set; }

        /// <summary>The folder under the root that a sync plan copies to.</summary>
        public string RootFolder { get; set; }

        /// <summary>The root without its last backslash ("E:").</summary>
        public string RootPathDescription
        {
            get { return RootPath == null ? string.Empty : RootPath.TrimEnd('\\'); }
        }

        /// <summary>The size of the partition, in bytes.</summary>
        public long TotalSize { get; set; }

        /// <summary>The free space as text.</summary>
        public string FressSpaceDescription
        {
            get { return UtilityFunctions.CoverterCapacityToString(FreeSpace, true, true); }
        }

        /// <summary>The used space, in bytes.</summary>
        public long UsedSpace { get; set; }

        /// <summary>The free space, in bytes.</summary>
        public long FreeSpace
        {
            get { return TotalSize - UsedSpace; }
        }

        /// <summary>Whether the target is chosen.</summary>
        public bool? IsChecked { get; set; }

        /// <summary>The volume's serial number.</summary>
        public long VolumeSerialNumber { get; set; }

        /// <summary>The volume's file system.</summary>
        public string FileSystem { get; set; }

        /// <summary>A NAS's shares.</summary>
        public List<IPartitionData> SubPartitionDatas { get; set; }

        /// <summary>The share of a NAS that is chosen.</summary>
        public string SelectedSubPath { get; set; }

        /// <summary>The descriptions of a NAS's shares.</summary>
        public List<string> SubPaths { get; set; }

        /// <summary>Whether the target can be chosen (a NAS: when it has a share).</summary>
        public bool IsEnable { get; set; }

        /// <summary>Whether the device's serial number is shown (two devices of one name).</summary>
        public bool IsShowSN { get; set; }

        /// <summary>Whether the device is the default target.</summary>
        public bool IsDefaultBackupDevice { get; set; }

        /// <summary>Whether a sync plan's advanced options were set for the target.</summary>
        public bool IsAdvancedOption { get; set; }

        /// <summary>The account of a cloud.</summary>
        public string CloudAccount { get; set; }

        /// <summary>
        /// Whether path is the partition's root (without regard to case or a last backslash).
        /// </summary>
        public bool IsPathEqual(string path)
        {
            return path != null && RootPath != null && string.Equals(path.TrimEnd('\\'), RootPath.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether the cloud's account is shown.</summary>
        public Visibility CloudIsDisplay { get; set; }
    }
}
