// Stand-in for WMI's Win32_DiskDrive provider: each disk of this machine is a block device under
// /sys/block with a device behind it (loop and RAM devices have none); its partitions
// (Win32_DiskPartition) are the block device's partitions, and their volumes (Win32_LogicalDisk)
// the places where /proc/mounts mounts them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.Management
{
    /// <summary>
    /// Reads the Win32_DiskDrive instances from /sys/block.
    /// </summary>
    public static class Win32DiskDrive
    {
        private const string ClassName = "Win32_DiskDrive";
        private const string PartitionClassName = "Win32_DiskPartition";
        private const string VolumeClassName = "Win32_LogicalDisk";

        /// <summary>
        /// The folder of the block devices; a test may point it at a folder of its own.
        /// </summary>
        public static string BlockFolder = "/sys/block";

        /// <summary>
        /// The instances of the class, which must be Win32_DiskDrive; ordered by device name, each
        /// one's Index is its place.
        /// </summary>
        internal static List<ManagementBaseObject> GetInstances(string className)
        {
            if (!string.Equals(className, ClassName, StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Invalid class " + className);
            }

            var disks = new List<ManagementBaseObject>();
            var folders = Directory.GetDirectories(BlockFolder).Where(folder => Directory.Exists(Path.Combine(folder, "device"))).OrderBy(folder => folder, StringComparer.Ordinal);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string devicePath = RealPath(Path.Combine(folder, "device"));
                string model = ReadValue(folder, "device/model");
                model = model.Length > 0 ? (ReadValue(folder, "device/vendor") + " " + model).Trim() : null;
                bool usb = devicePath.Contains("/usb");
                disks.Add(new ManagementObject(new Dictionary<string, object>
                {
                    { "__CLASS", ClassName },
                    { "DeviceID", "/dev/" + name },
                    { "Name", "/dev/" + name },
                    { "Manufacturer", ReadValue(folder, "device/vendor") },
                    { "SerialNumber", ReadValue(folder, "serial") },
                    { "Index", (uint)disks.Count },
                    { "Model", model },
                    { "Caption", model },
                    { "Description", "Disk drive" },
                    { "PNPDeviceID", devicePath },
                    { "InterfaceType", usb ? "USB" : "SCSI" },
                    { "MediaType", usb ? "External hard disk media" : ReadValue(folder, "removable") == "1" ? "Removable Media" : "Fixed hard disk media" },
                    { "Size", ulong.Parse("0" + ReadValue(folder, "size")) * 512 },
                    { "Partitions", (uint)Directory.GetDirectories(folder, name + "*").Count(part => File.Exists(Path.Combine(part, "partition"))) },
                }));
            }

            return disks;
        }

        /// <summary>
        /// A disk's partitions, in the order of their numbers, or a partition's mounted volumes.
        /// </summary>
        internal static List<ManagementBaseObject> GetRelated(ManagementBaseObject source, string relatedClass)
        {
            string sourceClass = source["__CLASS"] as string;
            string device = Path.GetFileName((string)source["DeviceID"]);
            var related = new List<ManagementBaseObject>();
            if (sourceClass == ClassName && string.Equals(relatedClass, PartitionClassName, StringComparison.OrdinalIgnoreCase))
            {
                string folder = Path.Combine(BlockFolder, device);
                var partitions = Directory.GetDirectories(folder, device + "*").Where(part => File.Exists(Path.Combine(part, "partition"))).OrderBy(part => int.Parse(ReadValue(part, "partition")));
                foreach (string part in partitions)
                {
                    related.Add(new ManagementObject(new Dictionary<string, object>
                    {
                        { "__CLASS", PartitionClassName },
                        { "DeviceID", "/dev/" + Path.GetFileName(part) },
                        { "Index", (uint)related.Count },
                        { "StartingOffset", ulong.Parse("0" + ReadValue(part, "start")) * 512 },
                        { "Size", ulong.Parse("0" + ReadValue(part, "size")) * 512 },
                    }));
                }
            }
            else if (sourceClass == PartitionClassName && string.Equals(relatedClass, VolumeClassName, StringComparison.OrdinalIgnoreCase))
            {
                foreach (string[] mount in File.ReadAllLines("/proc/mounts").Select(line => line.Split(' ')).Where(fields => fields.Length > 1 && fields[0] == "/dev/" + device))
                {
                    string mountPoint = mount[1].Replace("\\040", " ");
                    related.Add(new ManagementObject(new Dictionary<string, object>
                    {
                        { "__CLASS", VolumeClassName },
                        { "DeviceID", mountPoint },
                        { "Name", mountPoint },
                    }));
                }
            }
            else
            {
                throw new NotSupportedException("Invalid association " + sourceClass + " to " + relatedClass);
            }

            return related;
        }

        private static string ReadValue(string folder, string file)
        {
            string path = Path.Combine(folder, file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }

        /// <summary>
        /// The path with its links resolved, such as /sys/devices/.../usb1/... for a USB disk.
        /// </summary>
        private static string RealPath(string path)
        {
            IntPtr resolved = realpath(path, IntPtr.Zero);
            string result = Marshal.PtrToStringAnsi(resolved) ?? path;
            free(resolved);
            return result;
        }

        [DllImport("libc")]
        private static extern IntPtr realpath(string path, IntPtr resolvedPath);

        [DllImport("libc")]
        private static extern void free(IntPtr pointer);
    }
}
