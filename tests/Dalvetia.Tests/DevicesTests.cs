using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BackItUp.WebAccess;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.DateModel;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.Properties;
using Utilities;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The dashboard's device list: the devices described by the catalog that the dashboard's
    /// build ships, and the cloud drives whose accounts WebAccessManager holds. It shares the NAS
    /// settings' collection, as the NAS search does.
    /// </summary>
    [Collection("NAS settings")]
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
        public void NasFound_IsDescribedByTheShippedCatalog_SoTheSyncPageOffersIt()
        {
            // The device list's start searches at the address of the settings; that search ends here.
            DeviceManager.StopDetectNas();
            string searchAddress = Settings.Default.NasSearchAddress;
            string testIP = Settings.Default.NasTestIP;
            using (var nas = new LocalHttpServer())
            using (var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Settings.Default.NasSearchAddress = responder.Client.LocalEndPoint.ToString();
                Settings.Default.NasTestIP = new Uri(nas.Address).Authority;
                try
                {
                    // The device list's rescan.
                    DeviceManager.RemoveAllNasBeforeRescan();
                    DeviceManager.StopDetectNas();
                    DeviceManager.StartDetectNas();
                    IPEndPoint from = null;
                    responder.Client.ReceiveTimeout = 30000;
                    responder.Receive(ref from);
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nLOCATION: " + nas.Address + "description.xml\r\n\r\n");
                    responder.Send(answer, answer.Length, from);
                    nas.Answer(200, "<root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><friendlyName>Office NAS</friendlyName>"
                        + "<modelName>Cirus</modelName><UDN>uuid:" + NasInfoHelper.CirusUDN + "-0011aabbccee</UDN></device></root>");
                    nas.Answer(200, "<info><serialno>NAS-0077</serialno></info>");
                    nas.Answer(200, "<firmware><version>2.1.7</version></firmware>");
                    nas.Answer(200, "<users><user username=\"alice\"/></users>");

                    IDeviceData target = null;
                    for (int wait = 0; target == null && wait < 300; wait++)
                    {
                        Thread.Sleep(100);
                        target = DeviceManager.SyncDeviceListView.FirstOrDefault(o => o.UniqueId == "NAS-0077");
                    }

                    Assert.NotNull(target);
                }
                finally
                {
                    DeviceManager.StopDetectNas();
                    DeviceManager.RemoveAllNasBeforeRescan();
                    Settings.Default.NasSearchAddress = searchAddress;
                    Settings.Default.NasTestIP = testIP;
                }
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
                // As the sign-in's end (CloudSignInSignOutViewModel) joins it.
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
