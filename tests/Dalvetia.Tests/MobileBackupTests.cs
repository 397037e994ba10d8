/*
 * Drives the mobile backup flow against a local HTTP server that stands for the cloud account
 * service. Each test points the settings' service host at that server and XDG_CONFIG_HOME at a
 * fresh temporary folder, then answers the dashboard's requests one at a time through
 * server.Answer. The sign-in tests queue a login task on the "LoginSession" queue and wait for its
 * Finished event. The start-up test runs the dashboard's singletons in a second application domain
 * wired to a Wi-Fi backup service fixture, and reaches them through DoCallBack and the domain's
 * named data slots. The download tests listen to WebAccessManager and WebManager for the single
 * failed end of a cloud download.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using BackItUp.WebAccess;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.DalvetiaWifiService;
using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;
using Dalvetia.Dashboard.Properties;
using Dalvetia.Dashboard.SNSBLL;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The mobile backup's tests keep the account under %APPDATA%, as the ApplicationData tests
    /// do, and hand it to a Wi-Fi backup service, which keeps it as the machine's token, as the
    /// DAS service's tests do; so they run apart from all others.
    /// </summary>
    [CollectionDefinition("Mobile backup", DisableParallelization = true)]
    public class MobileBackupCollection
    {
    }

    /// <summary>
    /// xUnit builds a new instance for every test, so the constructor and Dispose bracket each test
    /// with its own folder and server.
    /// </summary>
    [Collection("Mobile backup")]
    public class MobileBackupTests : IDisposable
    {
        /// <summary>
        /// A folder unique to this instance; it exists only once something writes under it, which
        /// is why Dispose checks before deleting.
        /// </summary>
        private readonly string appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// Kept so Dispose can put the variable back; if it was unset this is null, and setting
        /// null removes the variable again.
        /// </summary>
        private readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// Each Answer call waits for one request and replies to it, returning the request's
        /// method, path and body as Item1, Item2 and Item3.
        /// </summary>
        private readonly LocalHttpServer server = new LocalHttpServer();

        public MobileBackupTests()
        {
            // LocalDataManager keeps the account under %APPDATA%, which is XDG_CONFIG_HOME under
            // Mono; the session takes the cloud service's address from the settings.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            // Settings.Default is process-wide, so every test sets it again; the "api/" base
            // address is why the expected paths begin with /api/.
            Settings.Default.DalvetiaServiceHost = server.Address;
            Settings.Default.DalvetiaServiceBaseAddress = "api/";
        }

        public void Dispose()
        {
            server.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            if (Directory.Exists(appData))
            {
                // Deleted recursively, because the account file sits several folders deep.
                Directory.Delete(appData, true);
            }
        }

        /// <summary>
        /// A plan as the service lists it: the plan itself is a JSON text in the body.
        /// </summary>
        private static JObject Plan(string id, string type, string subType)
        {
            // The plan is serialized to text and nested in the item as a string, and a null
            // subType becomes a JSON null. For example, Plan("2", "wifi", null) gives id "2",
            // target "SN-2" and a body whose subType is null.
            string body = new JObject { ["type"] = type, ["subType"] = subType, ["deviceName"] = "Phone" }.ToString();
            return new JObject { ["id"] = id, ["target"] = "SN-" + id, ["body"] = body, ["updated"] = "01/02/2020 10:00:00" };
        }

        /// <summary>
        /// Both tasks are queued before any answer, and the plan list request carries T1, so the
        /// token from the login must be stored before GetAllPlanFromTimeTask builds its path.
        /// </summary>
        [Fact]
        public void SignIn_StoresTheAccount_ThenThePlansAreReadWithItsToken()
        {
            // As when the mobile backup page opens: no account is stored yet.
            Assert.True(string.IsNullOrEmpty(LocalDataManager.Instance.LocalUserData.token));
            // The queue is fetched by name, so the test uses the same queue the dashboard signs in
            // on; e.Cancel in its Finished event reports whether the run was cancelled.
            TaskQueue queue = TaskQueueTable.Instance.GetTaskQueue("LoginSession");
            TaskCompletionSource<bool> canceled = new TaskCompletionSource<bool>();
            // SetResult throws if it is called a second time, so the handler is removed once the
            // wait is over.
            TaskQueue.TaskFinishEventHandler finished = (sender, e) => canceled.SetResult(e.Cancel);
            queue.Finished += finished;
            LoginData account = new LoginData { username = "a@b.example", email = "a@b.example", password = "secret1", uuid = "U1" };
            queue.AddTask(new DalvetiaLoginTask(account, "LoginSession"));
            queue.AddTask(new GetAllPlanFromTimeTask());

            // Answer blocks until the login request arrives. The JSON error "0" marks success, and
            // data.token becomes the token for the later calls.
            Tuple<string, string, string> login = server.Answer(200, "{\"error\":\"0\",\"data\":{\"token\":\"T1\",\"email\":\"a@b.example\"}}");
            Assert.Equal("POST", login.Item1);
            Assert.Equal("/api/user/login", login.Item2);
            JObject sent = JObject.Parse(login.Item3);
            Assert.Equal("a@b.example", (string)sent["email"]);
            Assert.Equal("secret1", (string)sent["password"]);
            Assert.Equal("WIN", (string)sent["appid"]);

            // The list holds a cloud, a wifi and a periodic plan; only the first two are expected
            // back after reading.
            JArray plans = new JArray(Plan("1", "cloud", "dropbox"), Plan("2", "wifi", null), Plan("3", "periodic", "nas"));
            Tuple<string, string, string> list = server.Answer(200, new JObject { ["error"] = "0", ["data"] = plans }.ToString());
            Assert.Equal("GET", list.Item1);
            Assert.Equal("/api/plan/all/T1", list.Item2);

            // The thirty-second limit turns a missing request or answer into a failed test instead
            // of a hang.
            Assert.True(canceled.Task.Wait(TimeSpan.FromSeconds(30)), "the sign-in queue did not finish");
            queue.Finished -= finished;
            // False means the queue ended without being cancelled.
            Assert.False(canceled.Task.Result);
            Assert.Equal("T1", LocalDataManager.Instance.LocalUserData.token);
            // Besides being held in memory, the token is written to disk as XML in the users
            // folder under the config home.
            Assert.Contains("<token>T1</token>", File.ReadAllText(Path.Combine(appData, @"Dalvetia\Dalvetia Dashboard 2.0\Users", "LocalUserData.xml")));
            // The periodic plan of a NAS is not the dashboard's.
            List<MobileBackupPlanWrapper> read = LocalDataManager.Instance.LocalMobileBackupPlans;
            // The list order is kept, so read[0] is the cloud plan and read[1] the wifi plan.
            Assert.Equal(new[] { "1", "2" }, read.Select(plan => plan.id));
            Assert.Equal(MobileBackupPlanType.CLOUDTODAS, read[0].planInfo.BackupPlanType);
            Assert.Equal(MobileBackupPlanType.WIFITODAS, read[1].planInfo.BackupPlanType);
        }

        /// <summary>
        /// LocalUserData is reset first so the view model starts at the Login step even when an
        /// earlier test signed in.
        /// </summary>
        [Fact]
        public void SignIn_WithAWrongPassword_ShowsItsMessageInTheMainWindow()
        {
            // As the dashboard starts with nobody signed in.
            LocalDataManager.Instance.LocalUserData = new LocalUserData();
            Assert.Equal(MobileBackupSteps.Login, MobileBackupViewModel.Instance.Step);
            TaskQueue queue = TaskQueueTable.Instance.GetTaskQueue("LoginSession");
            TaskCompletionSource<bool> ended = new TaskCompletionSource<bool>();
            TaskQueue.TaskFinishEventHandler finished = (sender, e) => ended.SetResult(e.Cancel);
            queue.Finished += finished;
            queue.AddTask(new DalvetiaLoginTask(new LoginData { email = "a@b.example", password = "wrong-1" }, "LoginSession"));

            // The HTTP status is 200, so the refusal comes only from the body: error "4" must lead
            // to the incorrect-password text.
            server.Answer(200, "{\"error\":\"4\",\"error_message\":\"wrong password\"}");

            Assert.True(ended.Task.Wait(TimeSpan.FromSeconds(30)), "the sign-in queue did not finish");
            queue.Finished -= finished;
            // The expected message is loaded from the same string resource, so the check holds in
            // any UI language.
            Assert.Equal(Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INCORRECT_PASSWORD_DESC"), MainWindowViewModel.Instance.ErrorContent);
        }

        /// <summary>
        /// The dashboard's start (App), in an application domain of its own: the dashboard's
        /// singletons, and its config, whose Wi-Fi backup service channel goes to the service
        /// here. An earlier sign-in saved the account; the mobile backup page is not opened.
        /// </summary>
        [Fact]
        public void DashboardStart_WithASavedAccount_HandsTheWifiServiceTheAccount_AndIsCalledBack()
        {
            // Writes the account file where LocalDataManager reads it, as an earlier sign-in
            // would, with the token T9 that the start-up requests must carry.
            string users = Path.Combine(appData, @"Dalvetia\Dalvetia Dashboard 2.0\Users");
            Directory.CreateDirectory(users);
            using (FileStream saved = File.Create(Path.Combine(users, "LocalUserData.xml")))
            {
                new XmlSerializer(typeof(LocalUserData)).Serialize(saved, new LocalUserData { token = "T9", email = "saved@x.example" });
            }
            using (var service = new WifiBackupServiceFixture())
            {
                // The DAS is attached, and the machine keeps no account from another run.
                var control = service.Connect(new WifiCallbackRecorder());
                // The service starts with no account, so the first folder request fails until the
                // dashboard hands over the saved one.
                control.ClearDalvetiaToken();
                control.SetTargetPathAndSerialNum(service.NewTarget("saved@x.example"), "SN-9", 1);
                string askForFolders = "{\"das_serial_number\":\"SN-9\",\"device_id\":\"phone-9\",\"dalvetia_account\":\"saved@x.example\"}";
                // This 400 is the baseline: the service does not know the account yet.
                Assert.Equal(400, service.Post("get_devices", askForFolders).Item1);

                string build = Path.GetDirectoryName(typeof(MobileBackupTests).Assembly.Location);
                // The built dashboard's own config is copied, with the Wi-Fi endpoint's address
                // pointed at the fixture, so the second domain's WCF client calls it.
                XDocument config = XDocument.Load(Path.Combine(build, "Dalvetia.Dashboard.exe.config"));
                config.Descendants("endpoint").Single(item => (string)item.Attribute("name") == MobileWifiService.EndpointName).SetAttributeValue("address", service.ControlAddress);
                config.Root.Element("system.diagnostics").Remove();
                string configPath = Path.Combine(appData, "Dalvetia.Dashboard.exe.config");
                config.Save(configPath);
                // A separate application domain has its own static singletons and reads this
                // config, so the dashboard starts as at launch without sharing state with this
                // domain.
                AppDomain dashboard = AppDomain.CreateDomain("dashboard", null, new AppDomainSetup { ApplicationBase = build, ConfigurationFile = configPath });
                // Statics don't cross domains, so the server address goes over as domain data for
                // StartDashboard to read.
                dashboard.SetData("account service", server.Address);
                // The callbacks are static methods, so no test instance has to cross the domain
                // boundary.
                dashboard.DoCallBack(StartDashboard);

                // Start-up asks for the plans and then the DAS info with the saved token T9; empty
                // lists in the answers let it go on.
                Assert.Equal("/api/plan/all/T9", server.Answer(200, "{\"error\":\"0\",\"data\":[]}").Item2);
                Assert.Equal("/api/info/DAS/T9", server.Answer(200, "{\"error\":\"0\",\"data\":[]}").Item2);
                // started exists separately in each domain, so the wait must run inside the
                // dashboard domain, and its result comes back through the "started" slot.
                dashboard.DoCallBack(WaitForTheStart);
                Assert.True((bool)dashboard.GetData("started"), "the start-up tasks did not finish");

                // The phone's folders on the DAS under the account, which the service now knows.
                Tuple<int, string> folders = service.Post("get_devices", askForFolders);
                Assert.Equal(200, folders.Item1);
                Assert.Contains("phone_1", folders.Item2);
                // The phone's backup starts: the dashboard hears of it.
                service.Post("set_connection_state", "{\"device_id\":\"phone-9\",\"device_model\":\"pixel\",\"device_state\":\"StateIsConnnected\"}");
                // TakeWorkState takes the first state reported, which must be phone-9 working.
                service.Post("set_connection_state", "{\"device_id\":\"phone-9\",\"device_model\":\"pixel\",\"device_state\":\"StateIsBackingUp\"}");
                dashboard.DoCallBack(TakeWorkState);
                Assert.Equal("phone-9 True", dashboard.GetData("work state"));
                // Unloading drops the dashboard domain and its singletons before the using block
                // disposes the service fixture.
                AppDomain.Unload(dashboard);
            }
        }

        /// <summary>
        /// Static, so each application domain has its own copy; only the callbacks below, running
        /// in the dashboard domain, fill and read them.
        /// </summary>
        private static readonly ManualResetEventSlim started = new ManualResetEventSlim();
        private static readonly BlockingCollection<string> workStates = new BlockingCollection<string>();

        private static void StartDashboard()
        {
            // Mono's WCF finds a client endpoint's contract among the types of the loaded
            // assemblies, which it can't read in the dashboard's (WPF): it is handed the contract
            // as it would have found it there.
            Assembly wcf = typeof(ChannelFactory).Assembly;
            // These are internal types of Mono's WCF, so they are reached by reflection with flags
            // that cover non-public and static members.
            Type namedType = wcf.GetType("System.ServiceModel.Configuration.NamedConfigType");
            object contract = Activator.CreateInstance(namedType, true);
            BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            namedType.GetProperty("Category", any).SetValue(contract, Enum.ToObject(wcf.GetType("System.ServiceModel.Configuration.NamedConfigCategory"), 1));
            namedType.GetProperty("Name", any).SetValue(contract, typeof(IWifiControlService).GetCustomAttribute<ServiceContractAttribute>().ConfigurationName);
            namedType.GetProperty("Type", any).SetValue(contract, typeof(IWifiControlService));
            ((IList)wcf.GetType("System.ServiceModel.Configuration.ConfigUtil").GetField("cached_named_config_types", any).GetValue(null)).Add(contract);

            // The test domain's settings are not visible here, so the host is set again from the
            // domain data.
            Settings.Default.DalvetiaServiceHost = (string)AppDomain.CurrentDomain.GetData("account service");
            Settings.Default.DalvetiaServiceBaseAddress = "api/";
            // Subscribed before the view model is built, so no state change during start-up is
            // missed; only the device ID and isWorking are kept, for example "phone-9 True".
            MobileWifiService.Instance.WorkStateChanged += (deviceId, planId, isWorking) => workStates.Add(deviceId + " " + isWorking);
            MobileBackupViewModel mobileBackup = MobileBackupViewModel.Instance;
            // After the view model's own handler, which links the service.
            TaskQueueTable.Instance.GetTaskQueue("Init").Finished += (sender, e) => started.Set();
        }

        private static void WaitForTheStart()
        {
            // Blocks for up to thirty seconds, and stores false if the Init queue never finished.
            AppDomain.CurrentDomain.SetData("started", started.Wait(TimeSpan.FromSeconds(30)));
        }

        private static void TakeWorkState()
        {
            string state;
            // Waits up to 15 seconds and stores null if no state arrived, so the assertion shows
            // the missing event.
            AppDomain.CurrentDomain.SetData("work state", workStates.TryTake(out state, 15000) ? state : null);
        }

        [Fact]
        public void CloudDownload_ReachesTheAccountsManager_AndEndsFailedWithoutAnAccountOnTheDrive()
        {
            var ended = new List<string>();
            // Each report is kept as "percent state planID site", so a single entry shows that the
            // run ended in one report.
            WebAccessDownloadProgressChangedEventHandler listen = (percent, state, planID, site) => ended.Add(percent + " " + state + " " + planID + " " + site);
            WebAccessManager.Instance.DownloadProgressChanged += listen;
            try
            {
                // A cloud-to-DAS plan's run (MobileBackupPlanUI.onBackup).
                UITaskFactory.CreateDownLoadTask(new WebAccessTask { PlanID = "plan-7", Site = SnsSite.GoogleDrive, CloudAccount = "a@b.example", CloudPath = "a@b.example\\Phone", DownloadPath = appData });

                // The check comes right after the call with no wait, so the failed report must be
                // raised before CreateDownLoadTask returns.
                Assert.Equal(new[] { "100 Failed plan-7 GoogleDrive" }, ended);
            }
            finally
            {
                // Removed in finally because WebAccessManager is a singleton that the other tests
                // share.
                WebAccessManager.Instance.DownloadProgressChanged -= listen;
            }
        }

        [Fact]
        public void CloudDownload_WithAnAccountThatIsNotAuthorized_EndsFailed()
        {
            // The end of the download is published through WebManager; the blocking collection
            // lets the test wait for it to arrive from another thread.
            var published = new BlockingCollection<TaskProgress>();
            Action<TaskProgress> listen = published.Add;
            WebManager.Instance.Subscribe(listen);
            try
            {
                // The drive's COM client is missing here, so the account reports no authorization.
                var drive = WebAccessManager.Instance.CreateClient(SnsSite.Dropbox, Path.Combine(appData, "drive"));
                new Dalvetia.Dashboard.DateModel.DownloadHelper(drive) { PlanID = "plan-8" }
                    .StartDownload(new WebAccessTask { PlanID = "plan-8", Site = SnsSite.Dropbox, CloudPath = "a@b.example\\Phone", DownloadPath = appData });

                TaskProgress progress;
                // The ten-second limit fails the test instead of hanging it if nothing is
                // published.
                Assert.True(published.TryTake(out progress, 10000), "the download never ended");
                // The run ends at progress 100 with the Failed state, although nothing was
                // downloaded.
                Assert.Equal("100 Failed plan-8", progress.Progress + " " + progress.TaskState + " " + progress.PlanID);
            }
            finally
            {
                WebManager.Instance.Unsubscribe(listen);
            }
        }
    }
}
