using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.DevMngService;
using Ellemex.BackItUp.Models;
using System.Windows.Input;
using Utilities;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// Panel data for a cloud account; the device info passed in is ignored.
    /// </summary>
    public class CloudInfoPanelData : ModelBase, IInfoPanelData
    {
        private CloudUserInfo _cloudUserInfo;
        private ICommand _openWebPortalCommand;

        public CloudInfoPanelData(DeviceSettingInfo deviceInfo)
        {

        }

        public CloudUserInfo CloudUserInfo
        {
            get
            {
                // Loaded lazily from the main window view model on first read, so later changes to
                // that instance's value are not picked up once cached.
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
