using System.Collections.Generic;
using System.Windows.Input;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Devices;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The sign-in of a cloud drive (Dropbox, OneDrive, Google Drive) that the device lists and
    /// the backup targets add: AddCloudCmd signs in to the drive that its parameter names, and
    /// DeviceListChanged tells the lists to read their devices again once it is signed in.
    /// </summary>
    public class CloudSignInSignOutViewModel : ViewModelBase
    {
        private ICommand addCloudCmd;

        /// <summary>
        /// Raised when a cloud drive was signed in, so that it shows among the devices.
        /// </summary>
        public static event DeviceListChangeEventHandler DeviceListChanged;

        /// <summary>
        /// Signs in to the cloud drive that the parameter names (a SnsSite).
        /// </summary>
        public ICommand AddCloudCmd
        {
            get { return addCloudCmd ?? (addCloudCmd = new DelegateCommand<object>(OnAddCloud, parameter => parameter is SnsSite)); }
        }

        private void OnAddCloud(object parameter)
        {
            WebAccessLoginHelper loginHelper = new WebAccessLoginHelper((SnsSite)parameter, string.Empty, string.Empty, false);
            loginHelper.LoginCompleted += OnLoginCompleted;
            loginHelper.Login();
        }

        private void OnLoginCompleted(string email, bool isAuthorize, string cloudName)
        {
            DeviceListChangeEventHandler handler = DeviceListChanged;
            if (isAuthorize && handler != null)
            {
                handler(true, new List<string>());
            }
        }
    }
}
