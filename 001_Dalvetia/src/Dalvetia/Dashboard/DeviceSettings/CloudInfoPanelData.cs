using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.DevMngService;
using Ellemex.BackItUp.Models;
using System.Windows.Input;
using Utilities;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// Panel data for a cloud account: the cloud drive's (Dropbox, OneDrive, Google Drive) that
    /// the device list chose (CloudSelectName) and fills in as it opens the page; else the
    /// dashboard's own cloud account.
    /// </summary>
    public class CloudInfoPanelData : ModelBase, IInfoPanelData
    {
        private CloudUserInfo _cloudUserInfo;
        private ICommand _openWebPortalCommand;

        public CloudInfoPanelData(DeviceSettingInfo deviceInfo)
        {
            // The device list names the cloud drive that it opens this page for.
            switch (MainWindowViewModel.Instance.CloudSelectName)
            {
                case NBEngineLib.Cloud_Type.eDropbox:
                    _cloudUserInfo = MainWindowViewModel.Instance.DropBoxData;
                    break;
                case NBEngineLib.Cloud_Type.eOnedrive:
                    _cloudUserInfo = MainWindowViewModel.Instance.OneDriveData;
                    break;
                case NBEngineLib.Cloud_Type.eGoogleDrive:
                    _cloudUserInfo = MainWindowViewModel.Instance.GoogleDriveData;
                    break;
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
