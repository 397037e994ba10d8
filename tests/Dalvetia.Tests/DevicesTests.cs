using System;
using System.IO;
using System.Linq;
using BackItUp.WebAccess;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.DateModel;
using Dalvetia.Dashboard.Devices;
using Utilities;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The dashboard's device list: the cloud drives whose accounts WebAccessManager holds (the
    /// catalog's part is in SyncTests' NAS rescan). It runs in the DAS service's collection, as
    /// the device list's other tests do (see SyncTests).
    /// </summary>
    [Collection("DAS service")]
    public class DevicesTests
    {
        /// <summary>
        /// A Dropbox account that its drive has authorized (the drive's COM client, which tells
        /// that, is missing here).
        /// </summary>
        private class SignedInDropbox : DropboxHelper
        {
            public SignedInDropbox(string tokenPath)
                : base(tokenPath, true)
            {
            }

            public override bool IsAuthorized(bool bRefresh)
            {
                return true;
            }
        }

        [Fact]
        public void SignedInCloudDrive_JoinsTheDevices_AsItsReadersNameIt_AndLeavesAtSignOut()
        {
            // The device list's start, which lists the accounts kept from an earlier run.
            Assert.DoesNotContain(DeviceManager.DeviceListView, o => o.DeviceType == DeviceType.eDalvetiaCloud);
            string tokenPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(tokenPath);
            WebAccessManager.Instance.Add(new SignedInDropbox(tokenPath) { LoginEmail = "a@b.example", LoginTotal = "1000", LoginUsedSpace = "400" });
            try
            {
                // As the sign-in (WebAccessLoginHelper), once the drive authorized it, joins it.
                DeviceManager.AddClouds();

                IDeviceData cloud = DeviceManager.DeviceListView.Single(o => o.DeviceType == DeviceType.eDalvetiaCloud);
                Assert.Equal(UtilityFunctions.LoadString("IDS_DROPBOX"), cloud.ProductID);
                Assert.Equal("Dropbox", cloud.ProductName);
                Assert.Equal(600, cloud.FreeSpace);
                Assert.True(MainWindowViewModel.Instance.DropBoxData.IsLogin);
                Assert.Equal("a@b.example", MainWindowViewModel.Instance.DropBoxData.EmailAddress);

                // The sign-out (SelectTargetsPageViewModel's).
                DeviceManager.DeleteDropbox();
                Assert.DoesNotContain(DeviceManager.DeviceListView, o => o.DeviceType == DeviceType.eDalvetiaCloud);
            }
            finally
            {
                // The accounts as the next start loads them: the test's is not in the users' folder.
                WebAccessManager.Instance.Init();
                MainWindowViewModel.Instance.DropBoxData.IsLogin = false;
                Directory.Delete(tokenPath, true);
            }
        }
    }
}
