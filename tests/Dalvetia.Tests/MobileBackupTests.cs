using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BackItUp.WebAccess;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;
using Dalvetia.Dashboard.Properties;
using Dalvetia.Dashboard.SNSBLL;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dalvetia.Tests
{
    [Collection("ApplicationData")]
    public class MobileBackupTests : IDisposable
    {
        private readonly string appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly LocalHttpServer server = new LocalHttpServer();

        public MobileBackupTests()
        {
            // LocalDataManager keeps the account under %APPDATA%, which is XDG_CONFIG_HOME under
            // Mono; the session takes the cloud service's address from the settings.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            Settings.Default.DalvetiaServiceHost = server.Address;
            Settings.Default.DalvetiaServiceBaseAddress = "api/";
        }

        public void Dispose()
        {
            server.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            if (Directory.Exists(appData))
            {
                Directory.Delete(appData, true);
            }
        }

        /// <summary>
        /// A plan as the service lists it: the plan itself is a JSON text in the body.
        /// </summary>
        private static JObject Plan(string id, string type, string subType)
        {
            string body = new JObject { ["type"] = type, ["subType"] = subType, ["deviceName"] = "Phone" }.ToString();
            return new JObject { ["id"] = id, ["target"] = "SN-" + id, ["body"] = body, ["updated"] = "01/02/2020 10:00:00" };
        }

        [Fact]
        public void SignIn_StoresTheAccount_ThenThePlansAreReadWithItsToken()
        {
            // As when the mobile backup page opens: no account is stored yet.
            Assert.True(string.IsNullOrEmpty(LocalDataManager.Instance.LocalUserData.token));
            TaskQueue queue = TaskQueueTable.Instance.GetTaskQueue("LoginSession");
            TaskCompletionSource<bool> canceled = new TaskCompletionSource<bool>();
            TaskQueue.TaskFinishEventHandler finished = (sender, e) => canceled.SetResult(e.Cancel);
            queue.Finished += finished;
            LoginData account = new LoginData { username = "a@b.example", email = "a@b.example", password = "secret1", uuid = "U1" };
            queue.AddTask(new DalvetiaLoginTask(account, "LoginSession"));
            queue.AddTask(new GetAllPlanFromTimeTask());

            Tuple<string, string, string> login = server.Answer(200, "{\"error\":\"0\",\"data\":{\"token\":\"T1\",\"email\":\"a@b.example\"}}");
            Assert.Equal("POST", login.Item1);
            Assert.Equal("/api/user/login", login.Item2);
            JObject sent = JObject.Parse(login.Item3);
            Assert.Equal("a@b.example", (string)sent["email"]);
            Assert.Equal("secret1", (string)sent["password"]);
            Assert.Equal("WIN", (string)sent["appid"]);

            JArray plans = new JArray(Plan("1", "cloud", "dropbox"), Plan("2", "wifi", null), Plan("3", "periodic", "nas"));
            Tuple<string, string, string> list = server.Answer(200, new JObject { ["error"] = "0", ["data"] = plans }.ToString());
            Assert.Equal("GET", list.Item1);
            Assert.Equal("/api/plan/all/T1", list.Item2);

            Assert.True(canceled.Task.Wait(TimeSpan.FromSeconds(30)), "the sign-in queue did not finish");
            queue.Finished -= finished;
            Assert.False(canceled.Task.Result);
            Assert.Equal("T1", LocalDataManager.Instance.LocalUserData.token);
            Assert.Contains("<token>T1</token>", File.ReadAllText(Path.Combine(appData, @"Dalvetia\Dalvetia Dashboard 2.0\Users", "LocalUserData.xml")));
            // The periodic plan of a NAS is not the dashboard's.
            List<MobileBackupPlanWrapper> read = LocalDataManager.Instance.LocalMobileBackupPlans;
            Assert.Equal(new[] { "1", "2" }, read.Select(plan => plan.id));
            Assert.Equal(MobileBackupPlanType.CLOUDTODAS, read[0].planInfo.BackupPlanType);
            Assert.Equal(MobileBackupPlanType.WIFITODAS, read[1].planInfo.BackupPlanType);
        }

        [Fact]
        public void SignIn_WithAWrongPassword_GivesTheServicesErrorAndNoToken()
        {
            DalvetiaSession session = new DalvetiaSession(30);
            Task<UserInfo> login = Task.Run(() => session.Login(new LoginData { email = "a@b.example", password = "wrong-1" }));

            server.Answer(200, "{\"error\":\"4\",\"error_message\":\"wrong password\"}");

            UserInfo answer = login.Result;
            Assert.Equal("4", answer.error);
            Assert.Equal("wrong password", answer.error_message);
            Assert.Null(answer.token);
        }

        [Fact]
        public void CloudDownload_ReachesTheAccountsManager_AndEndsFailedWithoutAnAccountOnTheDrive()
        {
            var ended = new List<string>();
            WebAccessDownloadProgressChangedEventHandler listen = (percent, state, planID, site) => ended.Add(percent + " " + state + " " + planID + " " + site);
            WebAccessManager.Instance.DownloadProgressChanged += listen;
            try
            {
                // A cloud-to-DAS plan's run (MobileBackupPlanUI.onBackup).
                UITaskFactory.CreateDownLoadTask(new WebAccessTask { PlanID = "plan-7", Site = SnsSite.GoogleDrive, CloudAccount = "a@b.example", CloudPath = "a@b.example\\Phone", DownloadPath = appData });

                Assert.Equal(new[] { "100 Failed plan-7 GoogleDrive" }, ended);
            }
            finally
            {
                WebAccessManager.Instance.DownloadProgressChanged -= listen;
            }
        }
    }
}
