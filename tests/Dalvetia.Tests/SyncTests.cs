using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.Properties;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The sync job's targets: the NAS boxes that the device list finds on the network, against
    /// a local UPnP responder and a local server that stand for the NAS. The tests that change
    /// the NAS settings, or start the device list, which asks the DAS service for its drives, run
    /// in the DAS service's collection: one after the other, and never while another test calls
    /// the DAS service (Mono's WCF can lose a reply when a host first answers two calls at once).
    /// </summary>
    [Collection("DAS service")]
    public class SyncTests
    {
        private const string Udn = "3b2b54a3-5512-4a2b-93f2-0011aabbccdd";

        [Fact]
        public void NasRescan_ListsTheNasThatAnswersTheSearch_WithItsSerialNumberFirmwareAndUsers_AsASyncTarget()
        {
            using (var nas = new HttpListener())
            using (var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                string address = "http://127.0.0.1:" + FreePort() + "/";
                nas.Prefixes.Add(address);
                nas.Start();
                // Threads of their own: the search waits a few seconds only, and the pool may be busy with other tests.
                new Thread(() => ServeNas(nas)) { IsBackground = true }.Start();
                new Thread(() => AnswerSearches(responder, address + "description.xml")) { IsBackground = true }.Start();

                string searchAddress = Settings.Default.NasSearchAddress;
                string testIP = Settings.Default.NasTestIP;
                Settings.Default.NasSearchAddress = responder.Client.LocalEndPoint.ToString();
                Settings.Default.NasTestIP = new Uri(address).Authority;
                var added = new List<string>();
                DeviceListChangeEventHandler listen = (bAdd, uniqueIds) => { if (bAdd) { lock (added) { added.AddRange(uniqueIds); } } };
                try
                {
                    DeviceManager.DeviceListChanged += listen;
                    // The device list's rescan (the devices page's).
                    DeviceManager.RemoveAllNasBeforeRescan();
                    DeviceManager.StopDetectNas();
                    DeviceManager.StartDetectNas();

                    IDeviceData device = null;
                    Stopwatch wait = Stopwatch.StartNew();
                    while (device == null && wait.Elapsed < TimeSpan.FromSeconds(30))
                    {
                        Thread.Sleep(100);
                        device = DeviceManager.DeviceListView.FirstOrDefault(o => o.DeviceType == DeviceType.eDalvetiaNas);
                    }

                    Assert.NotNull(device);
                    Assert.Equal("NAS-0042", device.UniqueId);
                    Assert.Equal("NAS-0042", device.SerialNumber);
                    Assert.Equal("2.1.7", device.FirmWare);
                    Assert.Equal("Living room NAS", device.ProductLabel);
                    // The shipped device catalog describes its model, so the Sync page offers it.
                    Assert.Contains(DeviceManager.SyncDeviceListView, o => o.UniqueId == "NAS-0042");
                    lock (added)
                    {
                        Assert.Contains("NAS-0042", added);
                    }

                    NasDeviceInfo info = NasInfoHelper.GetNasByID("NAS-0042");
                    Assert.Equal("127.0.0.1", info.IP);
                    Assert.Equal(NasInfoHelper.CirusUDN, info.DeviceUDN);
                    Assert.Equal(new[] { "alice", "bob" }, info.AllUserNames);
                    Assert.False(info.IsSignIn);
                }
                finally
                {
                    DeviceManager.DeviceListChanged -= listen;
                    DeviceManager.StopDetectNas();
                    DeviceManager.RemoveAllNasBeforeRescan();
                    Settings.Default.NasSearchAddress = searchAddress;
                    Settings.Default.NasTestIP = testIP;
                }
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers each UPnP search with the NAS's description address, until the client closes.
        /// </summary>
        private static void AnswerSearches(UdpClient responder, string location)
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    string request = Encoding.ASCII.GetString(responder.Receive(ref from));
                    if (request.StartsWith("M-SEARCH"))
                    {
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nST: upnp:rootdevice\r\nLOCATION: " + location + "\r\n\r\n");
                        responder.Send(answer, answer.Length, from);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        }

        /// <summary>
        /// The NAS's pages: its UPnP description, and the information, firmware and users pages
        /// that the NasInfo, NasFirmware and NasUsers settings name.
        /// </summary>
        private static void ServeNas(HttpListener nas)
        {
            var pages = new Dictionary<string, string>
            {
                { "/description.xml", "<root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><friendlyName>Living room NAS</friendlyName>"
                    + "<modelName>Cirus</modelName><UDN>uuid:" + Udn + "</UDN></device></root>" },
                { "/info.xml", "<info><serialno>NAS-0042</serialno></info>" },
                { "/firmware.xml", "<firmware><version>2.1.7</version></firmware>" },
                { "/users.xml", "<users><user username=\"alice\"/><user username=\"bob\"/><user username=\"alice\"/></users>" },
            };
            try
            {
                while (true)
                {
                    HttpListenerContext context = nas.GetContext();
                    string page;
                    context.Response.StatusCode = pages.TryGetValue(context.Request.Url.AbsolutePath, out page) ? 200 : 404;
                    byte[] bytes = Encoding.UTF8.GetBytes(page ?? string.Empty);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }
    }
}
