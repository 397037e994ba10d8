/*
 * Picks Dalvetia DAS drives from the shared DeviceManager.DeviceListView as backup targets and
 * moves dashboard data between such drives. GetAllDevices refreshes free space, wraps each DAS
 * device in a MobileTargetDevice carrying the volume serial of its emptiest partition, and flags
 * the device with most free space as default. The serial-number lookups resolve a device's
 * partition roots or label from the same list. MoveDataToNewDrive uses them on a background task
 * to move each old partition's "Dalvetia Dashboard" folder onto the emptiest partition of the new
 * drive. MobileTargetDevice is the JSON shape, with JsonIgnore keeping identification and UI
 * fields out of it.
 */
using BackItUp;
using BackItUp.Common;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using Dalvetia.Dashboard.Contract;
using Dalvetia.Dashboard.Devices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Utilities;
using System.Management;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The lookups read DeviceManager.DeviceListView at call time and keep no state of their own.
    /// </summary>
    public static class MobileBackupToDASHelper
    {       
        #region GetAllDevices

        /// <summary>
        /// DAS need carry free space and include Default To Mobile is or not
        /// </summary>
        /// <returns></returns>
        public static List<MobileTargetDevice> GetAllDevices()
        {
            // Stays empty when the device list is null or empty; if building the list throws, the
            // exception is only logged and whatever devices holds at that point is returned.
            List<MobileTargetDevice> devices = new List<MobileTargetDevice>();
            try
            {
                if (DeviceManager.DeviceListView == null || DeviceManager.DeviceListView.Count == 0)
                {
                    return devices;
                }

                //refresh free space
                foreach (var item in DeviceManager.DeviceListView)
                {
                    // PC and DAS entries both get their free space refreshed, though only DAS
                    // entries are taken below.
                    if (item.DeviceType == DeviceType.ePC || item.DeviceType == DeviceType.eDalvetiaDas)
                    {
                        item.RefreshFreeSpace();
                    }
                }

                // Only eDalvetiaDas devices become targets, and the loop above has refreshed their
                // free space, so freeSpace here is current.
                devices = DeviceManager.DeviceListView.Where(o => o.DeviceType == DeviceType.eDalvetiaDas)
                    .Select(o=> new MobileTargetDevice {
                    productName = o.ProductLabel,
                    DiskSerialNumber = o.SerialNumber,
                    ProductID=o.ProductID,
                    color=o.Color,
                    Image=o.SmallImage,
                    ParitionVolumeSN = getMaxFreeSpacePartition(o),
                    freeSpace=o.FreeSpace,
                    capacity=o.Capacity
                }).ToList();

                if (devices.Count()>0)
                {
                    // The sorted sequence yields the same objects held in the list, so setting
                    // IsDefault here marks the list entry. Example: devices with 10 GB and 50 GB
                    // free give the 50 GB one IsDefault; on a tie the earlier device wins because
                    // OrderByDescending is stable.
                    devices.OrderByDescending(o=>o.freeSpace).FirstOrDefault().IsDefault=true;
                }
               
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine(ex.ToString());
            }

            return devices;
        }
        #endregion

        #region GetDiskByDeviceSerialNumber
        /// <summary>
        /// Get Disk Root Path List By Device Serial Number
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static List<string> GetDiskRootPathsBySerialNumber(string serialNumber)
        {
            // A null or empty serial yields an empty list, whereas an empty device list yields
            // null.
            if (string.IsNullOrEmpty(serialNumber))
            {
                return new List<string>();
            }
            List<string> root = null;
            IDeviceData diskRootPaths;
            if (DeviceManager.DeviceListView == null || DeviceManager.DeviceListView.Count == 0)
            {
                return null;
            }
            // When BackItUp.App.IsDebug is set, the serial is ignored and the first DAS device's
            // partitions are returned, so any non-empty serial resolves to that device.
            if (BackItUp.App.IsDebug)
            {
                diskRootPaths = DeviceManager.DeviceListView.FirstOrDefault(o => o.DeviceType == DeviceType.eDalvetiaDas);
                if ((diskRootPaths != null) && ((diskRootPaths.PartitionsRootPath != null)) && diskRootPaths.PartitionsRootPath.Count() > 0)
                {
                    root = diskRootPaths.PartitionsRootPath.ToList();
                }
            }
            else
            {
                // Serials match case-insensitively under the current culture and the first match
                // wins; a device with no partitions leaves root null.
                diskRootPaths = DeviceManager.DeviceListView.FirstOrDefault(o => string.Equals(serialNumber, o.SerialNumber, StringComparison.CurrentCultureIgnoreCase));
                if ((diskRootPaths != null) && ((diskRootPaths.PartitionsRootPath != null)) && diskRootPaths.PartitionsRootPath.Count() > 0)
                {
                    root = diskRootPaths.PartitionsRootPath.ToList();
                }
            }

            return root;
        }
        #endregion

        #region GetDiskNameByDeviceSerialNumber
        /// <summary>
        /// Get Disk Name By Device Serial Number
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static string GetDiskNameBySerialNumber(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                return string.Empty;
            }
            string diskName = null;
            if (DeviceManager.DeviceListView == null || DeviceManager.DeviceListView.Count == 0)
            {
                return null;
            }

            // Same case-insensitive first-match lookup as GetDiskRootPathsBySerialNumber, but
            // yields the product label, or null when no device matches or its label is empty.
            var diskRootPaths = DeviceManager.DeviceListView.FirstOrDefault(o => String.Equals(serialNumber, o.SerialNumber, StringComparison.CurrentCultureIgnoreCase));
            if ((diskRootPaths != null) && ((!string.IsNullOrEmpty(diskRootPaths.ProductLabel))))
            {
                diskName = diskRootPaths.ProductLabel;
            }

            return diskName;
        }

        #endregion
        #region MoveData
        public static void MoveDataToNewDrive(string oldDiskSerialNumber, string newDiskSerialNumber)
        {
            // The move runs on a thread-pool task and the method returns at once without a Task,
            // so callers cannot tell when or whether the move finished.
            var preTask = Task.Factory.StartNew(() =>
            {               
                if (string.IsNullOrEmpty(oldDiskSerialNumber) ||
               string.IsNullOrEmpty(newDiskSerialNumber))
                {
                    return;
                }
                // Each early return leaves both drives untouched: missing serials, no devices, or
                // no usable partition on the new drive.
                List<string> oldDiskLetterList = GetDiskRootPathsBySerialNumber(oldDiskSerialNumber);
                if (oldDiskLetterList == null)
                {
                    return;
                }

                List<string> newDiskLetterList = GetDiskRootPathsBySerialNumber(newDiskSerialNumber);
                if (newDiskLetterList == null)
                {
                    return;
                }
                // GetMaxFreeSpaceLetter gives null when no root exists and an empty string on
                // errors; Directory.Exists is false for both, which ends the move.
                string newDiskPath = GetMaxFreeSpaceLetter(newDiskLetterList);
                if (!Directory.Exists(newDiskPath))
                {
                    return;
                }
                newDiskPath = Path.Combine(newDiskPath, "Dalvetia Dashboard");
                // 1:get sd disk partition path
                string dashboardDirectory = string.Empty;
                List<string> needMoveFolders = new List<string>();
                // Only old partitions that already hold a "Dalvetia Dashboard" folder are
                // collected; if none do, nothing is moved.
                foreach (string oldDiskLetter in oldDiskLetterList)
                {
                    dashboardDirectory = Path.Combine(oldDiskLetter, "Dalvetia Dashboard");
                    if (Directory.Exists(dashboardDirectory))
                    {
                        needMoveFolders.Add(dashboardDirectory);
                    }
                }

                foreach (string moveFolder in needMoveFolders)
                {
                    try
                    {
                        // Every old partition's "Dalvetia Dashboard" folder is moved into the same
                        // target folder, so with two old partitions the second move merges into
                        // what the first created. A failure on one folder is logged and the rest
                        // are still tried.
                        FileSystem.MoveDirectory(moveFolder, newDiskPath);
                    }
                    catch (Exception ex)
                    {
                        Utilities.Log.Loger.WriteLine("MoveTo file exception:" + ex.ToString());
                    }
                }
            });

            // Exceptions in the move loop are caught there, so this continuation only logs
            // failures escaping the rest of the task body, such as one thrown by the lookups.
            preTask.ContinueWith(task =>
            {
                if (preTask.Exception != null)
                {
                    Utilities.Log.Loger.WriteLine("Move file exception:" + preTask.Exception.ToString());
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Picks the existing root with the largest TotalFreeSpace. Example: roots with 5 GB and 20
        /// GB free give the 20 GB root. Null or empty input, or a DriveInfo failure, gives an empty
        /// string; a list where no root exists gives null.
        /// </summary>
        public static string GetMaxFreeSpaceLetter(List<string> letters)
        {
            if (letters == null || letters.Count == 0)
            {
                return string.Empty;
            }
            try
            {
                return letters.Where(o=>Directory.Exists(o))
                    .OrderByDescending(o => new DriveInfo(o).TotalFreeSpace)
                    .FirstOrDefault();
            }
            catch (Exception )
            {
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Ranks partitions by AvailableFreeSpace, unlike GetMaxFreeSpaceLetter, and returns the
        /// winner's volume serial number rather than its path. Returns 0 when there are no
        /// partitions, none exists, or any step throws.
        /// </summary>
        private static long getMaxFreeSpacePartition(IDeviceData deviceData)
        {
            long partitionVolumeName =0;
            try
            {
                if (deviceData.PartitionsRootPath != null && deviceData.PartitionsRootPath.Count() > 0)
                {
                    var partitionRoot = deviceData.PartitionsRootPath.Where(o => Directory.Exists(o))
                       .OrderByDescending(o => new DriveInfo(o).AvailableFreeSpace).FirstOrDefault();
                    if (partitionRoot != null)
                    {
                        partitionVolumeName = Utilities.UtilityFunctions.GetVolumeSerialNumber(partitionRoot);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine(ex.ToString());
            }
            return partitionVolumeName;
        }


    }

    /// <summary>
    /// Projection of one DAS device; Json.NET writes productName, color, freeSpace, capacity and
    /// their two string forms, while properties marked JsonIgnore stay out of the JSON.
    /// </summary>
    public class MobileTargetDevice
    {
        [JsonIgnore]
        public long ParitionVolumeSN { get; set; }

        [JsonIgnore]
        public string PartitionLetter { get; set; }

        [JsonIgnore]
        public string DiskSerialNumber { get; set; }

        /// <summary>
        /// mobile need
        /// </summary>
        public string productName { get; set; }
        public string color { get; set; }
       
        [JsonIgnore]
        public string Image { get; set; }

        [JsonIgnore]
        public string ProductID { get; set; }

        /// <summary>
        /// Computed on each read: the localized IDS_FREE_SPACE_DESC template is formatted with the
        /// converted freeSpace as its first argument.
        /// </summary>
        [JsonIgnore]
        public string freeSpaceStringWithFree {
            get {
                string freespaceString = Utilities.UtilityFunctions.LoadString("IDS_FREE_SPACE_DESC");
                return string.Format(freespaceString, Utilities.UtilityFunctions.CoverterCapacityToString(freeSpace, true, true));
            }
        }

        public string freeSpaceString {
            get
            {
                return Utilities.UtilityFunctions.CoverterCapacityToString(freeSpace, true, true);
            }
        }
        /// <summary>
        /// Set in GetAllDevices from the device's FreeSpace after the refresh; the string
        /// properties derive from it on each read.
        /// </summary>
        public long freeSpace { get; set; }

        public long capacity { get; set; }

        public string capacityString {
            get {
                return Utilities.UtilityFunctions.CoverterCapacityToString(capacity, true, true);
            }
        }

        [JsonIgnore]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Returns productName, which is null when the device's ProductLabel was null.
        /// </summary>
        public override string ToString()
        {
            return this.productName;
        }
    }
}
