using System.Collections.Generic;
using System.Linq;

namespace Dalvetia.Dashboard.Devices
{
    /// <summary>
    /// A NAS that DeviceManager found on the network: its address and ids, its users, and the
    /// shares of it that are mapped to drive letters. NasInfoHelper keeps them by UniqueId.
    /// </summary>
    public class NasDeviceInfo
    {
        private List<NasMapPath> mapPaths = new List<NasMapPath>();

        /// <summary>The NAS's id in the device list (its serial number), by which NasInfoHelper keeps it.</summary>
        public string UniqueId { get; set; }

        /// <summary>The model's part of the UDN (the UDN without its last, per-box group).</summary>
        public string DeviceUDN { get; set; }

        /// <summary>The NAS's serial number (its UDN, for a model that tells none).</summary>
        public string SerialNumber { get; set; }

        /// <summary>The NAS's network address.</summary>
        public string IP { get; set; }

        /// <summary>The NAS's users, who can sign in to their private shares.</summary>
        public List<string> AllUserNames { get; set; }

        /// <summary>The NAS's shares that are mapped to drive letters.</summary>
        public List<NasMapPath> MapPaths
        {
            get { return mapPaths; }
            set { mapPaths = value ?? new List<NasMapPath>(); }
        }

        /// <summary>Whether a user is signed in, that is, has a private share mapped.</summary>
        public bool IsSignIn
        {
            get { return MapPaths.Any(o => o.PathType == NasPathType.Private); }
        }

        /// <summary>The mapped shares' drive letters, separated by spaces (such as "Z: Y:").</summary>
        public string DriveLetters
        {
            get { return string.Join(" ", MapPaths.Where(o => !string.IsNullOrEmpty(o.DriverLetter)).Select(o => o.DriverLetter).ToArray()); }
        }
    }
}
