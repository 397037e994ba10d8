/*
 * Keeps the folder that online documents download to, and moves it along with its drive. The path
 * is tied to a volume by serial number. On a device change or a call to UpdateDownLoadPath, the
 * serial is resolved to the volume's current root and the path is re-rooted there; the serial is
 * then read again and the settings saved through SettingsViewModel. When that volume is gone,
 * UpdateDownLoadPath picks the matching device partition with the most free space, or falls back
 * to a default folder in the user profile. Nothing moves while a service is downloading.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using BackItUp.Common;
using System.Windows.Forms;
using Ellemex.BackItUp.Models;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.SNSBLL;
using Utilities;


namespace Dalvetia.Dashboard
{
    [Serializable]
    public class SaveSettings : ModelBase
    {
        public readonly string DOWNLOADFOLDER = "My Online Documents";
        /// <summary>
        /// Default folder under the user profile. A path equal to it counts as the default, so on a
        /// move it gets the folder name under the new root instead of a re-rooted copy.
        /// </summary>
        string defualtSavePath = String.Empty;
        public SaveSettings()
        {
            defualtSavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), DOWNLOADFOLDER);
        }

        string downloadPath = String.Empty;
        [XmlElement]
        public string DownloadPath
        {
            get
            {
                return downloadPath;
            }
            set
            {
                // The folder is created on every assignment, so reading saved settings also
                // creates the saved folder. Creation errors are ignored, and the path is stored
                // even if the folder cannot be made.
                downloadPath = value;
                CreateFolder(downloadPath);
                OnPropertyChanged("DownloadPath");
            }
        }

        /// <summary>
        /// Serial number of the volume that holds DownloadPath; used to find that volume again
        /// after its root changes.
        /// </summary>
        private long _downloadDriveSN;
        [XmlElement]
        public long DownLoadDriveSN
        {
            get
            {
                return _downloadDriveSN;
            }
            set
            {


                _downloadDriveSN = value;
                OnPropertyChanged("DownLoadDriveSN");
            }
        }

        private bool isAutoDownloadFromFacebook;
        [XmlElement]
        public bool IsAutoDownloadFromFacebook
        {
            get
            {
                return isAutoDownloadFromFacebook;
            }
            set
            {


                isAutoDownloadFromFacebook = value;
                OnPropertyChanged("IsAutoDownloadFromFacebook");

            }
        }

        private bool isAutoDownloadFromFlickr;
        [XmlElement]
        public bool IsAutoDownloadFromFlickr
        {
            get
            {
                return isAutoDownloadFromFlickr;
            }
            set
            {


                isAutoDownloadFromFlickr = value;
                OnPropertyChanged("IsAutoDownloadFromFlickr");
            }
        }

        /// <summary>
        /// A device came or went (the main window hands on its device changes): the download
        /// folder follows its drive to the drive's new root.
        /// </summary>
        internal void WindowMain_DeviceChanged()
        {
            // Skipped during downloads so the folder does not move under an active download.
            if (isDownloading)
                return;

            string volume = UtilityFunctions.QueryVolumeRootPath(DownLoadDriveSN);
                
            // If the volume is not found, nothing changes. Otherwise the path is re-rooted even
            // when the root is unchanged, the serial is read again from the new path, and the
            // settings are saved.
            if (Directory.Exists(volume))
            {
                if (downloadPath == defualtSavePath)
                {   
                    DownloadPath = Path.Combine(volume, DOWNLOADFOLDER);
                }
                else
                {
                    DownloadPath = UtilityFunctions.ReplaceRootPath(DownloadPath, volume);
                }
                DownLoadDriveSN = UtilityFunctions.GetVolumeSerialNumber(DownloadPath);
                SettingsViewModel.Instance.Save();
            }
        }

        /// <summary>
        /// True if any service's IsInprocess is true or null, so an unknown state counts as
        /// downloading. Any exception is logged and gives false.
        /// </summary>
        private bool isDownloading
        {
            get
            {
                try
                {
                    if (SNSConsistentControler.Instance.Container.Services.Any(o => o.DownloadProcessInfo.IsInprocess == true || o.DownloadProcessInfo.IsInprocess == null))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.Log.Loger.WriteLine(ex.ToString());
                }

                return false;
            }
        }


        public void UpdateDownLoadPath()
        {
            if (isDownloading)
                return;
            string volume = UtilityFunctions.QueryVolumeRootPath(DownLoadDriveSN);
            if (Directory.Exists(volume))
            {
                // Unlike the device-change handler, nothing is moved or saved when the resolved
                // root equals the current path string.
                if (volume != downloadPath)
                {
                    if (downloadPath == defualtSavePath)
                    {   
                        DownloadPath = Path.Combine(volume, DOWNLOADFOLDER);
                    }
                    else
                    {
                        DownloadPath = UtilityFunctions.ReplaceRootPath(DownloadPath, volume);
                    }
                    DownLoadDriveSN = UtilityFunctions.GetVolumeSerialNumber(DownloadPath);
                    SettingsViewModel.Instance.Save();
                }
            }
            else
            {
                // The volume is gone: choose a matching device partition, or fall back to the
                // default folder.
                string strVolume = getDalvetiaDriveLetter();

                if (!string.IsNullOrEmpty(strVolume))
                {
                    DownloadPath = Path.Combine(strVolume, DOWNLOADFOLDER);
                    DownLoadDriveSN = UtilityFunctions.GetVolumeSerialNumber(DownloadPath);
                }
                else
                {
                    // The default folder keeps the old serial, which still names the missing
                    // volume.
                    DownloadPath = defualtSavePath;
                }

                SettingsViewModel.Instance.Save();
            }
        }

        /// <summary>
        /// Among devices that pass both the device flag check and the device type check, returns
        /// the non-empty partition root with the most free space, or an empty string if there is
        /// none. The comparison is strict, so a tie keeps the first root and a drive with no free
        /// space is never chosen. Example: roots with 10 GB and 40 GB free give the 40 GB root.
        /// Roots that throw are logged and skipped.
        /// </summary>
        private string getDalvetiaDriveLetter()
        {
            var strSel = string.Empty;
            long maxFreeSpace = 0;
            foreach (IDeviceData dev in DeviceManager.DeviceListView)
            {
                if (dev != null && dev.IsDalvetiaDevice && dev.DeviceType == DeviceType.eDalvetiaDas)
                {

                    if (dev.PartitionsRootPath != null && dev.PartitionsRootPath.Count() != 0)
                    {
                        foreach (var driveLetter in dev.PartitionsRootPath)
                        {
                            if (!string.IsNullOrEmpty(driveLetter))
                            {
                                try
                                {
                                    var dirver = new DriveInfo(driveLetter);

                                    if (dirver.AvailableFreeSpace > maxFreeSpace)
                                    {
                                        Utilities.Log.Loger.WriteLine("current:" + dirver.RootDirectory);
                                        maxFreeSpace = dirver.AvailableFreeSpace;
                                        strSel = driveLetter;
                                    }
                                }
                                catch (Exception e)
                                {
                                    Utilities.Log.Loger.WriteLine(e.ToString());
                                }
                            }
                        }
                    }
                }
            }

            return strSel;
        }

        /// <summary>
        /// Swallows every error, so callers never learn whether the folder exists.
        /// </summary>
        private void CreateFolder(string newPath)
        {
            try
            {
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
