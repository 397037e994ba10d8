/*
 * Checks the usage-data code. Events are posted as JSON to a telemetry address read from a
 * settings file under a temporary application data folder. A post the server refuses is stored as
 * a file and sent again with a later post. A device report's checksum is checked apart from that.
 * The constructor points both XDG_CONFIG_HOME and appdata at the temporary folder, and Dispose
 * restores both and deletes the folder.
 */
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserDataCollection;
using UserDataCollection.HttpHelper;
using Utilities.Encrypt;
using Xunit;

namespace Dalvetia.Tests
{
    [Collection("ApplicationData")]
    public class UserDataCollectionTests : IDisposable
    {
        private readonly string appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// Saved before the constructor overwrites them, so Dispose can put them back. A null value
        /// restores the variable by removing it.
        /// </summary>
        private readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string oldAppData = Environment.GetEnvironmentVariable("appdata");

        public UserDataCollectionTests()
        {
            // The helper finds %APPDATA% as the ApplicationData folder, StoreData by expanding
            // %appdata%: under Mono the first is XDG_CONFIG_HOME, the second a variable of that name.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            Environment.SetEnvironmentVariable("appdata", appData);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            Environment.SetEnvironmentVariable("appdata", oldAppData);
            if (Directory.Exists(appData))
            {
                Directory.Delete(appData, true);
            }
        }

        [Fact]
        public void Events_ArePostedToTheTelemetryService_AndAFailedPostIsStoredAndSentAgain()
        {
            using (LocalHttpServer server = new LocalHttpServer())
            {
                // The settings file that names the telemetry address. It is written before the
                // helper instance is taken below.
                string files = Path.Combine(appData, @"Dalvetia\Dalvetia Dashboard 2.0\Files");
                Directory.CreateDirectory(files);
                File.WriteAllText(Path.Combine(files, NewUserDataHelper.USERDATAHELPER_FILENAME),
                    "<NewUserDataHelper><TelemetryAPI>" + server.Address.TrimEnd('/') + "</TelemetryAPI></NewUserDataHelper>");
                NewUserDataHelper helper = NewUserDataHelper.Instance;

                helper.Rating(4, "fine");
                // Answers the next request with the given status and returns its method, path and
                // body.
                Tuple<string, string, string> post = server.Answer(200, "");
                Assert.Equal("POST", post.Item1);
                Assert.Equal(NewUserDataHelper.ENDPOINT, post.Item2);
                JObject sent = JObject.Parse(post.Item3);
                Assert.Equal(helper.UserID, (string)sent["header"]["client_id"]);
                Assert.Equal("Dalvetia-Dashboard", (string)sent["header"]["request_type"]);
                // The rating event is expected as the only payload entry, with activity ID Rating,
                // four stars and the comment.
                JToken rating = Assert.Single(sent["payload"]);
                Assert.Equal((int)ActivityIds.Rating, (int)rating["activity_id"]);
                Assert.Equal(4, (int)rating["star_rating"]);
                Assert.Equal("fine", (string)rating["star_comment"]);

                helper.DriveTest("SN-1", true);
                // After the 500 reply, the event is stored as DriveTest.json under
                // StoreData.udcPath. Storing happens after the reply, so the loop polls up to 100
                // times, 100 ms apart, about 10 seconds in all.
                server.Answer(500, "");
                string stored = Path.Combine(StoreData.udcPath, "DriveTest.json");
                for (int i = 0; i < 100 && !File.Exists(stored); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal("SN-1", (string)JObject.Parse(File.ReadAllText(stored))["payload"][0]["serial_num"]);

                // The next post is expected to carry just the stored drive test, with true sent as
                // "Pass", and the stored file removed afterwards.
                helper.SetTaskEvent();
                JToken resent = Assert.Single(JObject.Parse(server.Answer(200, "").Item3)["payload"]);
                Assert.Equal((int)ActivityIds.DriveTest, (int)resent["activity_id"]);
                Assert.Equal("Pass", (string)resent["drive_test"]);
                Assert.False(File.Exists(stored));
            }
        }

        [Fact]
        public void DeviceReport_ChecksumSignsTheIdAndTheTimeItIsSentWith()
        {
            DeviceUserData report = new DeviceUserData("client-1", "Model X", "SN-2");
            string checksum = report.GenerateANewChecksum();

            // DateParseHandling.None keeps log_ts as the raw string that was hashed. Otherwise
            // Json.NET would parse it into a DateTime and reformat it.
            JObject sent = JsonConvert.DeserializeObject<JObject>(report.JsonData, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            Assert.Equal("DeviceUserData", (string)sent["type"]);
            Assert.Equal(checksum, (string)sent["checksum"]);
            // The checksum is the MD5 of "REQUEST_SECRET_KEY|", the upper-cased client ID
            // ("client-1" becomes "CLIENT-1"), "|", and the upper-cased log_ts.
            Assert.Equal(EncryptHelper.EncodeString2MD5("REQUEST_SECRET_KEY|CLIENT-1|" + ((string)sent["log_ts"]).ToUpper()), checksum);
            // The file name is the type, an underscore and the serial number, plus the JSON
            // extension.
            Assert.Equal("DeviceUserData_SN-2" + JsonHelper.JsonFileNameExtension, report.SavingFilename);

            // Reading the JSON back keeps the timestamp and checksum, and the report matches by
            // its serial number.
            DeviceUserData read = JsonHelper.DeSerialize<DeviceUserData>(report.JsonData);
            Assert.True(read.MatchIdentifier("SN-2"));
            Assert.Equal(report.TimeStamp, read.TimeStamp);
            Assert.Equal(checksum, read.CheckSum);
        }
    }
}
