/*
 * Supplies the display values for one NAS device's settings panel. These are a summary with drive
 * letters, capacity and free-space text, used and free percentages, serial, firmware, image, and
 * the user of the private mapped path. The constructor copies them from the given
 * DeviceSettingInfo and from the NAS record looked up by its UniqueId, then subscribes to the main
 * window's device-change event. Each time that event fires, RefreshData reloads the values and
 * raises change notifications so bound views update.
 */
using System.Linq;
using System.Windows.Forms;
using Dalvetia.Dashboard.Devices;
using Utilities;
using Ellemex.BackItUp.Models;
using BackItUp.Common.Converters;

namespace Dalvetia.Dashboard.DeviceSettings
{
    public class NasInfoPanelData : ModelBase, IInfoPanelData
    {
        private string _summaryWithLetter = string.Empty;
        /// <summary>
        /// Puts the label first and the drive letters in parentheses, so label "NAS1" with letters
        /// "Z:" gives "NAS1(Z:)".
        /// </summary>
        private const string summaryWithLetterFormat = "{0}({1})";
        private NasDeviceInfo _nasDeviceInfo;
        private DeviceSettingInfo _deviceSettingInfo;
        private string _userName;
        

        public NasInfoPanelData(DeviceSettingInfo dsi)
        {
            if (dsi == null)
            {
                // A null argument leaves every property at its default and skips the device-change
                // subscription, and any later RefreshData call returns at once.
                return;
            }

            _deviceSettingInfo = dsi;

            this.IsDalvetiaDevice = dsi.IsDalvetiaDevice;

            // Gives "Dalvetia X, " for a Dalvetia device labelled X and "X, " otherwise, keeping
            // the trailing comma and space.
            this.SumDesc = dsi.IsDalvetiaDevice ? "Dalvetia " : "";
            this.SumDesc = this.SumDesc + dsi.ProductLabel + ", ";

            // Without a NAS record, the summary and user name stay empty, and the other values
            // come from the settings object alone.
            _nasDeviceInfo = NasInfoHelper.GetNasByID(dsi.UniqueId);
            if (_nasDeviceInfo != null)
            {
                this.SummaryWithLetter = string.Format(summaryWithLetterFormat, dsi.ProductLabel, _nasDeviceInfo.DriveLetters);

                // The user name comes from the first mapped path of private type, and other path
                // types are ignored.
                var path = _nasDeviceInfo.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private);
                if (path != null)
                {
                    this.UserName = path.LoginUserName;
                }

            }

            this.Capacity = UtilityFunctions.CoverterCapacityToString((double)dsi.Capacity, true, true);
            this.SerialNum = dsi.SerialNumber;
            this.FirmwareVersion = dsi.FirmWare;
            this.LargeImage = dsi.LargeImage;

            // The loaded resource string is used as a format, with the readable size as its one
            // argument.
            string freeSpaceDescFormat = UtilityFunctions.LoadString("IDS_FREE_SPACE_DESC");
            this.FreeSpace = string.Format(freeSpaceDescFormat, FileSizeToStringConverter.Parse(dsi.FreeSpace));

            this.UsedRate = dsi.UsedSpacePercent;
            // The two percentages always sum to 100, so 35 used gives 65 free.
            this.FreeRate = 100 - dsi.UsedSpacePercent;

            //Refreh when device change
            MainWindow.DeviceChanged += delegate
            {
                RefreshData();
            };
        }

        public string Capacity { get; set; }

        public string SummaryWithLetter
        {
            get
            {
                return _summaryWithLetter;
            }
            set
            {
                // Notification is raised only when the text actually changes.
                if (_summaryWithLetter != value)
                {
                    _summaryWithLetter = value;
                    OnPropertyChanged("SummaryWithLetter");
                }
            }
        }

        public double FreeRate { get; set; }

        public double UsedRate { get; set; }

        public string ProductName { get; set; }

        public string FreeSpace { get; set; }

        public bool IsDalvetiaDevice { get; set; }

        public string SumDesc { get; set; }

        public string SerialNum { get; set; }

        public string FirmwareVersion { get; set; }

        public string LargeImage { get; set; }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }

        public void ExecExplorer()
        {
        }

        /// <summary>
        /// refresh data when device may be changed
        /// </summary>
        public void RefreshData()
        {
            // This field is set only by a constructor that received a non-null argument.
            if (_deviceSettingInfo == null)
            {
                return;
            }

            // Capacity, FreeSpace and the rates are auto properties, so their change notification
            // is raised here after they are set.
            this.Capacity = UtilityFunctions.CoverterCapacityToString((double)_deviceSettingInfo.Capacity, true, true);
            OnPropertyChanged("Capacity");

            // The NAS record is looked up again on every refresh, so drive letters and mapped
            // paths are read fresh each time.
            _nasDeviceInfo = NasInfoHelper.GetNasByID(_deviceSettingInfo.UniqueId);
            if (_nasDeviceInfo != null)
            {
                this.SummaryWithLetter = string.Format(summaryWithLetterFormat, _deviceSettingInfo.ProductLabel, _nasDeviceInfo.DriveLetters);

                var path = _nasDeviceInfo.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private);
                if (path != null)
                {
                    this.UserName = path.LoginUserName;
                }
                else
                {
                    // Unlike the constructor, a refresh clears a user name whose private path is
                    // no longer present.
                    this.UserName = string.Empty;
                }

                // Free space and rates are updated only when the NAS record is found. Otherwise
                // they keep their earlier values, although Capacity was still refreshed above.
                string freeSpaceDescFormat = UtilityFunctions.LoadString("IDS_FREE_SPACE_DESC");
                this.FreeSpace = string.Format(freeSpaceDescFormat, FileSizeToStringConverter.Parse(_deviceSettingInfo.FreeSpace));

                this.UsedRate = _deviceSettingInfo.UsedSpacePercent;
                this.FreeRate = 100 - _deviceSettingInfo.UsedSpacePercent;
                OnPropertyChanged("FreeSpace");
                OnPropertyChanged("UsedRate");
                OnPropertyChanged("FreeRate");
            }
        }
    }
}
