/*
 * Runs the Wi-Fi backup host once per test class, from a temp copy of the build whose config names
 * free ports. The tests then drive it from two sides. The phone side is plain HTTP REST calls
 * through Post. The dashboard side is a WCF duplex net.tcp control channel, whose callbacks are
 * queued for the test to take in arrival order. Each test first sets a target folder through the
 * control channel and marks a phone connected, then checks uploads, chunked uploads, file
 * operations, restore plans, device listing and callbacks. The last class starts its own host next
 * to a local HTTP server, to capture what the host posts to the account.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using LitJson;
using NBWcfRestLib;
using NBWcfRestLib.WifiControl;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// Runs the Wi-Fi backup service as the README does, under mono-service, from a copy of its
    /// build whose config names free ports, and stops it after the tests.
    /// </summary>
    public sealed class WifiBackupServiceFixture : IDisposable
    {
        private const string Program = "NBWcfRestLib.Host.exe";
        /// <summary>
        /// This folder holds the copied build, the rewritten config, mono-service's lock file and
        /// all target folders, and Dispose deletes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "wifi-" + Guid.NewGuid().ToString("N"));
        private readonly Process service;

        public WifiBackupServiceFixture()
        {
            Directory.CreateDirectory(folder);
            string build = Path.GetDirectoryName(typeof(WifiBackupServiceFixture).Assembly.Location);
            // Only assemblies are copied here; the config is written next to them below, with the
            // new ports.
            foreach (string file in Directory.GetFiles(build).Where(file => file.EndsWith(".dll") || file.EndsWith(".exe")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            int filesPort = FreePort();
            int controlPort = FreePort();
            XDocument config = XDocument.Load(Path.Combine(build, Program + ".config"));
            // Single throws unless exactly one appSettings entry has this key; it gets the port
            // for the REST side.
            config.Descendants("add").Single(item => (string)item.Attribute("key") == "FileTransferPort").SetAttributeValue("value", filesPort);
            XElement endpoint = config.Descendants("service").Single().Element("endpoint");
            // UriBuilder keeps the scheme, host and path of the configured endpoint address and
            // swaps only its port.
            endpoint.SetAttributeValue("address", new UriBuilder((string)endpoint.Attribute("address")) { Port = controlPort }.Uri);
            config.Save(Path.Combine(folder, Program + ".config"));
            // This is read back from the edited element, so the client connects to the same
            // address the host was given.
            ControlAddress = (string)endpoint.Attribute("address");
            // The trailing slash lets call names, with or without a query string, be appended
            // directly.
            FilesAddress = string.Format("http://127.0.0.1:{0}/", filesPort);

            // --no-daemon keeps the host in the foreground so this Process can track and kill it.
            // -l puts its lock file in the temp folder, and -d makes it run from the copy, so it
            // reads the rewritten config.
            service = Process.Start(new ProcessStartInfo("mono-service", string.Format("--no-daemon -l:{0}/service.lock -d:{0} {1}", folder, Program)) { UseShellExecute = false });
            var watch = Stopwatch.StartNew();
            // Get returns 0 while nothing answers yet. The fixture polls every 200 ms and gives up
            // after 60 s or as soon as the process has exited.
            while (Get("get_service_info") != 200)
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60) && !service.HasExited, "the service did not start");
                Thread.Sleep(200);
            }
        }

        public string ControlAddress { get; private set; }

        public string FilesAddress { get; private set; }

        /// <summary>
        /// A new, empty target folder laid out as the dashboard makes it: Dalvetia Dashboard, the
        /// account, the phone's folder.
        /// </summary>
        public string NewTarget(string account)
        {
            // The random segment keeps each test's target apart. The layout ends in the account
            // and "phone_1", which get_devices later reports as the phone's folder.
            return Directory.CreateDirectory(Path.Combine(folder, "targets", Guid.NewGuid().ToString("N"), "Dalvetia Dashboard", account, "phone_1")).FullName;
        }

        /// <summary>
        /// A control client of the dashboard's kind, called back on callback.
        /// </summary>
        public IWifiControlService Connect(IWifiServiceCallback callback)
        {
            // The InstanceContext wraps the callback object, so calls the service makes back on
            // this channel go to it; the binding uses no transport security.
            var factory = new DuplexChannelFactory<IWifiControlService>(new InstanceContext(callback), new NetTcpBinding(SecurityMode.None), ControlAddress);
            return factory.CreateChannel();
        }

        /// <summary>
        /// POSTs body to the phone's REST call; gives the status and the answer's text.
        /// </summary>
        public Tuple<int, string> Post(string call, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(FilesAddress + call);
            request.Method = "POST";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            // Answer returns the status even for error codes, so tests can assert on 400, 403, 404
            // and 506.
            return Answer(request);
        }

        /// <summary>
        /// Answers only the status code. A request that gets no HTTP response at all, as when the
        /// host is not listening yet, counts as 0.
        /// </summary>
        private int Get(string call)
        {
            try
            {
                return Answer(WebRequest.Create(FilesAddress + call)).Item1;
            }
            catch (WebException)
            {
                return 0;
            }
        }

        /// <summary>
        /// HttpWebRequest throws for error statuses, and the filter takes the response carried by
        /// that exception, so the status and body are read either way. A WebException with no
        /// response is not caught and goes to the caller.
        /// </summary>
        private static Tuple<int, string> Answer(WebRequest request)
        {
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return Tuple.Create((int)response.StatusCode, reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick a free loopback port. The listener is stopped at once
        /// so the host can bind that port.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The fixture waits for the process to end before deleting the folder it runs from.
            service.Kill();
            service.WaitForExit();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// The dashboard's side of the control channel: each callback goes into Calls.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WifiCallbackRecorder : IWifiServiceCallback
    {
        /// <summary>
        /// This is a blocking queue because callbacks arrive on WCF threads while the test thread
        /// waits in Next. The behavior attribute lets them arrive without a synchronization
        /// context, even while a control call is under way.
        /// </summary>
        public BlockingCollection<string> Calls { get; } = new BlockingCollection<string>();

        /// <summary>
        /// Each entry keeps only the device id or the operation type, not the model name.
        /// </summary>
        public void WifiDeviceConnected(string deviceId, string deviceModelName) => Calls.Add("connected " + deviceId);

        public void WifiDeviceDisconnected(string deviceId, string deviceModelName) => Calls.Add("disconnected " + deviceId);

        public void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType) => Calls.Add("started " + operationType);

        public void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType) => Calls.Add("ended " + operationType);

        public void WifiConnectionInfoStringModified(string newConnectionInfoString) => Calls.Add("info");

        public void WifiPlanArrived(string newPlanInfo) => Calls.Add("plan " + newPlanInfo);

        public void TargetPathRequested(string diskSerialNumber) => Calls.Add("target " + diskSerialNumber);

        /// <summary>
        /// Takes the oldest callback not yet taken, waiting up to 15 s, and fails the test if none
        /// arrives.
        /// </summary>
        public string Next()
        {
            string call;
            Assert.True(Calls.TryTake(out call, 15000), "no callback came");
            return call;
        }
    }

    /// <summary>
    /// The service shares one state between all callers, so these tests run one after another
    /// against one service, each with a phone and a target folder of its own. The token is the
    /// machine's (the registry's), so they run apart from the other tests that set it.
    /// </summary>
    [Collection("DAS service")]
    public class WifiBackupServiceTests : IClassFixture<WifiBackupServiceFixture>
    {
        private readonly WifiBackupServiceFixture service;
        /// <summary>
        /// Each test gets a fresh recorder and its own control channel to the one shared host.
        /// </summary>
        private readonly WifiCallbackRecorder callbacks = new WifiCallbackRecorder();
        private readonly IWifiControlService control;

        public WifiBackupServiceTests(WifiBackupServiceFixture service)
        {
            this.service = service;
            control = service.Connect(callbacks);
        }

        private void ConnectPhone(string deviceId, string state = "StateIsConnnected")
        {
            // The device id goes into the JSON unescaped, so it must not contain quotes or
            // backslashes. The state defaults to the connected one.
            var answer = service.Post("set_connection_state", "{\"device_id\":\"" + deviceId + "\",\"device_model\":\"pixel\",\"device_state\":\"" + state + "\"}");
            Assert.Equal(200, answer.Item1);
        }

        [Fact]
        public void Upload_WholeAndInChunks_LandsUnderTheTargetPath_AndDownloadsBack()
        {
            string target = service.NewTarget("phone@x.example");
            // The target is set before the phone connects, and uploads below land under it.
            control.SetTargetPath(target);
            ConnectPhone("phone-1");

            Assert.Equal(200, service.Post("upload?device_id=phone-1&path=whole.txt", "the whole file").Item1);
            Assert.Equal("the whole file", File.ReadAllText(Path.Combine(target, "whole.txt")));
            // A device id that is not connected is refused with 400, and nothing is written.
            Assert.Equal(400, service.Post("upload?device_id=another-phone&path=other.txt", "not this phone's").Item1);
            Assert.False(File.Exists(Path.Combine(target, "other.txt")));

            // With no upload_id, this starts a new chunked upload. The answer's offset is the
            // bytes held so far: "first chunk, " is 13 bytes.
            JsonData first = JsonMapper.ToObject(service.Post("chunked_upload?offset=0", "first chunk, ").Item2);
            string uploadId = (string)first["upload_id"];
            Assert.Equal(13, (int)first["offset"]);
            var wrongOffset = service.Post("chunked_upload?upload_id=" + uploadId + "&offset=5", "out of place");
            // An offset that is not the current one is refused with 403, and the answer gives the
            // offset to resume from, still 13.
            Assert.Equal(403, wrongOffset.Item1);
            Assert.Equal(13, (int)JsonMapper.ToObject(wrongOffset.Item2)["offset"]);
            // 13 bytes plus "second chunk" (12 bytes) gives an offset of 25.
            Assert.Equal(25, (int)JsonMapper.ToObject(service.Post("chunked_upload?upload_id=" + uploadId + "&offset=13", "second chunk").Item2)["offset"]);
            Directory.CreateDirectory(Path.Combine(target, "a folder"));
            // Committing onto a path that is an existing folder gives 506. The same upload id is
            // then committed to a file path successfully.
            Assert.Equal(506, service.Post("commit_chunked_upload", "{\"device_id\":\"phone-1\",\"path\":\"a folder\",\"upload_id\":\"" + uploadId + "\"}").Item1);
            Assert.Equal(200, service.Post("commit_chunked_upload", "{\"device_id\":\"phone-1\",\"path\":\"chunks.txt\",\"upload_id\":\"" + uploadId + "\"}").Item1);
            Assert.Equal("first chunk, second chunk", File.ReadAllText(Path.Combine(target, "chunks.txt")));

            var download = service.Post("download", "{\"device_id\":\"phone-1\",\"path\":\"chunks.txt\"}");
            Assert.Equal(200, download.Item1);
            Assert.Equal("first chunk, second chunk", download.Item2);
            // A missing file gives 404, and a body with no path gives 400.
            Assert.Equal(404, service.Post("download", "{\"device_id\":\"phone-1\",\"path\":\"missing.txt\"}").Item1);
            Assert.Equal(400, service.Post("download", "{\"device_id\":\"phone-1\"}").Item1);
        }

        [Fact]
        public void FileOperationMove_MovesTheFileWithinTheTarget()
        {
            string target = service.NewTarget("phone@x.example");
            control.SetTargetPath(target);
            ConnectPhone("phone-3");
            Assert.Equal(200, service.Post("upload?device_id=phone-3&path=before.txt", "moving").Item1);

            var moved = service.Post("fileops/move", "{\"device_id\":\"phone-3\",\"from_path\":\"before.txt\",\"to_path\":\"after.txt\"}");

            Assert.Equal(200, moved.Item1);
            Assert.False(File.Exists(Path.Combine(target, "before.txt")));
            Assert.Equal("moving", File.ReadAllText(Path.Combine(target, "after.txt")));
            // A missing source gives 404, and a body with no to_path gives 400.
            Assert.Equal(404, service.Post("fileops/move", "{\"device_id\":\"phone-3\",\"from_path\":\"missing.txt\",\"to_path\":\"elsewhere.txt\"}").Item1);
            Assert.Equal(400, service.Post("fileops/move", "{\"device_id\":\"phone-3\",\"from_path\":\"after.txt\"}").Item1);
        }

        [Fact]
        public void FileOperationCopy_OfAFolderIntoItsOwnSubfolder_CopiesItOnce()
        {
            string target = service.NewTarget("phone@x.example");
            control.SetTargetPath(target);
            ConnectPhone("phone-6");
            // The upload's path "dir/a.txt" puts the file in a subfolder of the target.
            Assert.Equal(200, service.Post("upload?device_id=phone-6&path=dir/a.txt", "a").Item1);

            Assert.Equal(200, service.Post("fileops/copy", "{\"device_id\":\"phone-6\",\"from_path\":\"dir\",\"to_path\":\"dir/inner\"}").Item1);
            Assert.Equal("a", File.ReadAllText(Path.Combine(target, "dir", "inner", "a.txt")));
            // Copying a folder into its own subfolder copies it once: inner gets a.txt, but no
            // inner/inner appears.
            Assert.False(Directory.Exists(Path.Combine(target, "dir", "inner", "inner")));
        }

        [Fact]
        public void RestorePlan_OfAnotherAccount_IsRefused()
        {
            control.SetTargetPath(service.NewTarget("phone@x.example"));
            ConnectPhone("phone-7", "StateIsDisconnected");

            Assert.Equal(400, service.Post("set_restore_plan", "{\"device_id\":\"phone-7\",\"device_name\":\"phone_1\",\"dalvetia_account\":\"nobody@x.example\"}").Item1);
        }

        [Fact]
        public void ControlClient_SetsTheToken_AndIsCalledBackWhenAPhoneConnects()
        {
            string target = service.NewTarget("phone@x.example");
            control.SetDalvetiaToken("token-1", "http://127.0.0.1:9/", "phone@x.example", "5");
            control.SetTargetPathAndSerialNum(target, "SN-1", 1);
            // The serial number given with the target path is read back through the control
            // channel.
            Assert.Equal("SN-1", control.GetDasSerialNum());

            ConnectPhone("phone-2");
            // The connect callback must arrive before the state query is checked.
            Assert.Equal("connected phone-2", callbacks.Next());
            Assert.Equal(WifiDeviceState.StateIsConnnected, control.GetDeviceState("phone-2", "pixel"));

            // The phone asks for its folders under the token's account on the DAS of that serial.
            var devices = service.Post("get_devices", "{\"das_serial_number\":\"SN-1\",\"device_id\":\"phone-2\",\"dalvetia_account\":\"phone@x.example\"}");
            Assert.Equal(200, devices.Item1);
            // The answer is a JSON array whose first entry is the phone folder made by NewTarget.
            // Another account gets 400.
            Assert.Equal("phone_1", (string)JsonMapper.ToObject(devices.Item2)[0]["Name"]);
            Assert.Equal(400, service.Post("get_devices", "{\"das_serial_number\":\"SN-1\",\"device_id\":\"phone-2\",\"dalvetia_account\":\"other@x.example\"}").Item1);

            // Each state change maps to one callback in this order: backing up starts
            // OperationBackup, connected again ends it, and disconnected reports the phone gone.
            ConnectPhone("phone-2", "StateIsBackingUp");
            Assert.Equal("started OperationBackup", callbacks.Next());
            ConnectPhone("phone-2", "StateIsConnnected");
            Assert.Equal("ended OperationBackup", callbacks.Next());
            ConnectPhone("phone-2", "StateIsDisconnected");
            Assert.Equal("disconnected phone-2", callbacks.Next());
        }
    }

    /// <summary>
    /// The running service's DeviceManager follows the drives of the DAS service (run in the
    /// tests' process, as DasServiceTests do) and posts them, with the Wi-Fi info, to the account
    /// of the token that the dashboard sets.
    /// </summary>
    [Collection("DAS service")]
    public class WifiBackupDeviceManagerTests : IClassFixture<DasServiceFixture>
    {
        [Fact]
        public void DeviceManager_PostsEachDasAndItsWifiInfo_ToTheTokensAccount()
        {
            // The DAS service runs, as mono-service tells with its lock file, unless one is there.
            string lockFile = "/tmp/Dalvetia_Dashboard_Services.lock";
            // The lock file is created only if absent, and only a lock created here is deleted in
            // finally.
            bool ownLock = !File.Exists(lockFile);
            if (ownLock)
            {
                File.WriteAllText(lockFile, Process.GetCurrentProcess().Id + "\n");
            }
            string deviceXml = Path.GetTempFileName();
            // A device list with one entry, whose label is later expected as the DAS entry's
            // productName.
            File.WriteAllText(deviceXml, "<devices><device><FW_name>Others</FW_name><label>Dalvetia Drive</label><color>blue</color></device></devices>");

            try
            {
                // LocalHttpServer stands in for the account server. This host is a new fixture of
                // its own, with its own ports and folder.
                using (var account = new LocalHttpServer())
                using (var service = new WifiBackupServiceFixture())
                {
                    IWifiControlService control = service.Connect(new WifiCallbackRecorder());
                    control.SetDeviceXml(deviceXml);
                    control.SetDalvetiaToken("token-3", account.Address, "das@x.example", "5");

                    // Answer waits for a request, replies with 200 and the given JSON, and returns
                    // what was sent: Item2 is the path and Item3 the body.
                    Tuple<string, string, string> post = account.Answer(200, "{\"error\":\"0\",\"data\":{}}");
                    Assert.Equal("/info/set", post.Item2);
                    JsonData sent = JsonMapper.ToObject(post.Item3);
                    Assert.Equal("token-3", (string)sent["token"]);
                    var entries = Enumerable.Range(0, sent["data"].Count).Select(i => sent["data"][i]).ToList();
                    // First is used because more than one DAS entry may be posted. Exactly one
                    // wifi entry must share that DAS's device_sn.
                    JsonData das = entries.First(entry => (string)entry["type"] == "DAS");
                    Assert.Equal("Dalvetia Drive", (string)JsonMapper.ToObject((string)das["body"])["productName"]);
                    JsonData wifi = entries.Single(entry => (string)entry["type"] == "wifi" && (string)entry["device_sn"] == (string)das["device_sn"]);
                    Assert.Equal("Files", (string)JsonMapper.ToObject((string)wifi["body"])["ServiceName"]);
                }
            }
            finally
            {
                if (ownLock)
                {
                    File.Delete(lockFile);
                }
                // The temp device list is removed whether or not the test passed.
                File.Delete(deviceXml);
            }
        }
    }
}
