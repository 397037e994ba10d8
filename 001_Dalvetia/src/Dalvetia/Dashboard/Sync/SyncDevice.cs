using System.IO;

namespace Dalvetia.Dashboard.Sync
{
    /// <summary>
    /// A volume of a newly plugged drive that a sync plan can copy to, as DetectSyncDevice lists
    /// it.
    /// </summary>
    public class SyncDevice
    {
        /// <summary>The id of the drive in DeviceManager's list.</summary>
        public string UniqueID { get; set; }

        /// <summary>The drive's name as the dashboard shows it.</summary>
        public string DeviceName { get; set; }

        /// <summary>The drive's serial number.</summary>
        public string SerialNumber { get; set; }

        /// <summary>The volume's serial number.</summary>
        public long VolumnSN { get; set; }

        /// <summary>The volume's root, such as "E:\".</summary>
        public string DriveLetter { get; set; }

        /// <summary>What kind of drive holds the volume (removable or fixed).</summary>
        public DriveType DriveType { get; set; }
    }
}
