using System.Collections.Generic;
using System.IO;
using Dalvetia.Dashboard.Devices;
using Utilities;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// A device of the dashboard's device list (a DAS, a NAS or a cloud drive), as DeviceManager
    /// lists it and the device settings page shows it: what the device tells of itself, what the
    /// devices file tells of its product, and the dashboard's own state of it (hidden, default,
    /// registered, a running thumbnail generation).
    /// </summary>
    public class DeviceSettingInfo : IDeviceData
    {
        /// <summary>The id that the device list knows the device by.</summary>
        public string UniqueId { get; set; }

        /// <summary>The product's id.</summary>
        public string ProductID { get; set; }

        /// <summary>The product's name (its folder under the device descriptions).</summary>
        public string ProductName { get; set; }

        /// <summary>The name that the dashboard shows.</summary>
        public string ProductLabel { get; set; }

        /// <summary>The product's colour.</summary>
        public string Color { get; set; }

        /// <summary>The small image's path.</summary>
        public string SmallImage { get; set; }

        /// <summary>The middle image's path.</summary>
        public string MiddleImage { get; set; }

        /// <summary>The large image's path.</summary>
        public string LargeImage { get; set; }

        /// <summary>The root paths of the device's partitions, such as "E:\".</summary>
        public IEnumerable<string> PartitionsRootPath { get; set; }

        /// <summary>The device's serial number.</summary>
        public string SerialNumber { get; set; }

        /// <summary>The device's firmware version.</summary>
        public string FirmWare { get; set; }

        /// <summary>The folder of the product's images.</summary>
        public string ImagePath { get; set; }

        /// <summary>The device's description.</summary>
        public string Description { get; set; }

        /// <summary>The used space, as the dashboard shows it.</summary>
        public string UsedSpace { get; set; }

        /// <summary>The used share of the capacity, from 0 to 100.</summary>
        public double UsedSpacePercent { get; set; }

        /// <summary>Whether the user hid the device from the plans' targets.</summary>
        public bool IsHidden { get; set; }

        /// <summary>Whether the device is registered with its maker.</summary>
        public bool IsRegister { get; set; }

        /// <summary>The device's maker.</summary>
        public string Manufacturer { get; set; }

        /// <summary>The device's model.</summary>
        public string Model { get; set; }

        /// <summary>Whether the device is connected now.</summary>
        public bool IsConnecting { get; set; }

        /// <summary>Whether the device is the default backup target.</summary>
        public bool IsDefault { get; set; }

        /// <summary>Whether the device is one of this maker's products.</summary>
        public bool IsDalvetiaDevice { get; set; }

        /// <summary>The capacity in bytes.</summary>
        public long Capacity { get; set; }

        /// <summary>The capacity as the dashboard shows it, such as "931.5 GB".</summary>
        public string CapacityString
        {
            get { return UtilityFunctions.CoverterCapacityToString(Capacity, true, true); }
        }

        /// <summary>The free space in bytes.</summary>
        public long FreeSpace { get; set; }

        /// <summary>What kind of device this is, which chooses the settings page's panels.</summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>The features of the device's product.</summary>
        public Fetures DeviceFetures { get; set; }

        /// <summary>The device's drive letters, such as "E: F:".</summary>
        public string DriveLetter { get; set; }

        /// <summary>Whether video thumbnails are being made for the device.</summary>
        public bool IsGettingThumbmail { get; set; }

        /// <summary>The thumbnail generation's progress, from 0 to 100.</summary>
        public int ThumbmailPercent { get; set; }

        /// <summary>The thumbnails made so far.</summary>
        public int SucceedCount { get; set; }

        /// <summary>The videos whose thumbnail failed so far.</summary>
        public int FailCount { get; set; }

        /// <summary>Whether the device's account has expired (a cloud drive).</summary>
        public bool IsExpired { get; set; }

        /// <summary>The file system, such as "NTFS".</summary>
        public string FormatType { get; set; }

        /// <summary>The USB vendor id.</summary>
        public int VID { get; set; }

        /// <summary>The id that the DAS service knows the device by, such as "\\.\PHYSICALDRIVE1".</summary>
        public string DeviceID { get; set; }

        /// <summary>Whether the device's standby timer can be set.</summary>
        public bool IsSupportPowerSetting { get; set; }

        /// <summary>Whether the device's LED can be set.</summary>
        public bool IsSupportLedSetting { get; set; }

        /// <summary>
        /// A copy of the device's values, which later changes of either leave apart.
        /// </summary>
        public IDeviceData Copy()
        {
            return (IDeviceData)MemberwiseClone();
        }

        /// <summary>
        /// Reads the free space of the partitions that are there again, and the used space and
        /// share from it.
        /// </summary>
        public void RefreshFreeSpace()
        {
            if (PartitionsRootPath == null)
            {
                return;
            }

            long free = 0;
            foreach (string rootPath in PartitionsRootPath)
            {
                if (!string.IsNullOrEmpty(rootPath) && Directory.Exists(rootPath))
                {
                    free += new DriveInfo(rootPath).AvailableFreeSpace;
                }
            }

            FreeSpace = free;
            UsedSpace = UtilityFunctions.CoverterCapacityToString(Capacity - free, true, true);
            UsedSpacePercent = Capacity > 0 ? (Capacity - free) * 100.0 / Capacity : 0;
        }

        /// <summary>
        /// The same device: the same UniqueId.
        /// </summary>
        public bool Equals(IDeviceData other)
        {
            return other != null && UniqueId == other.UniqueId;
        }
    }
}
