using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.DevMngService;
using Ellemex.BackItUp.Models;
using System.Windows.Input;
using Utilities;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// Panel data for a cloud account: a cloud drive's (Dropbox, OneDrive, Google Drive) by the
    /// device's ProductID, which the device list fills in as it opens the page; else the
    /// dashboard's own cloud account.
    /// </summary>
    public class CloudInfoPanelData : ModelBase, IInfoPanelData
    {
        private CloudUserInfo _cloudUserInfo;
        private ICommand _openWebPortalCommand;

        public CloudInfoPanelData(DeviceSettingInfo deviceInfo)
        {
            string productId = deviceInfo == null ? null : deviceInfo.ProductID;
            if (productId == UtilityFunctions.LoadString("IDS_DROPBOX"))
            {
                _cloudUserInfo = MainWindowViewModel.Instance.DropBoxData;
            }
            else if (productId == UtilityFunctions.LoadString("IDS_ONEDRIVE"))
            {
                _cloudUserInfo = MainWindowViewModel.Instance.OneDriveData;
            }
            else if (productId == "Google Drive")
            {
                _cloudUserInfo = MainWindowViewModel.Instance.GoogleDriveData;
            }
        }

        public CloudUserInfo CloudUserInfo
        {
            get
            {
                // The dashboard's own account is loaded lazily from the main window view model on
                // first read, so later changes to that instance's value are not picked up once
                // cached.
                if (_cloudUserInfo == null)
                {
                    _cloudUserInfo = MainWindowViewModel.Instance.CloudUserInfo;
                }

                return _cloudUserInfo;
            }

            // Setting null makes the next get reload from the main window view model.
            set
            {
                _cloudUserInfo = value;
                OnPropertyChanged("CloudUserInfo");
            }
        }

        public void ExecExplorer()
        {
        }

        public ICommand OpenWebPortalCommand { get; set; }
    }
}
