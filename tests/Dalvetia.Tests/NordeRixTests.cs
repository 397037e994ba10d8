/*
 * Tests the session helper's plan and info calls against a local server. The constructor stores a
 * token together with the server's address, so SessionHelper sends its requests there with that
 * token, and Dispose clears it. Each call runs on a task while the test answers its single
 * request, and then the parsed result is checked.
 */
using System;
using System.Threading.Tasks;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.NordeRix;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dalvetia.Tests
{
    [Collection("DAS service")]
    public class NordeRixTests : IDisposable
    {
        private readonly LocalHttpServer server = new LocalHttpServer();

        public NordeRixTests()
        {
            // tok-1 is the token expected in the plan path and in the posted setting.
            TokenHelper.WriteToken("tok-1", server.Address, "a@b.example", "5");
        }

        public void Dispose()
        {
            TokenHelper.ClearToken();
            server.Dispose();
        }

        [Fact]
        public void GetPlanByPlanIDInfo_ReturnsTheParsedPlan_OrReportsAnExpiredToken()
        {
            // Wrapped in a function so that the same request can be sent twice: once answered with
            // a plan, once with an expired-token error.
            Func<Tuple<MobileBackupPlanWrapper, bool>> getPlan = () =>
            {
                bool expired;
                MobileBackupPlanWrapper plan = SessionHelper.Instance.GetPlanByPlanIDInfo("{\"planID\":\"p-7\",\"device_id\":\"d-1\"}", out expired);
                return Tuple.Create(plan, expired);
            };

            Task<Tuple<MobileBackupPlanWrapper, bool>> call = Task.Run(getPlan);
            // The plan body is JSON inside a JSON string, so it is escaped twice; its type "cloud"
            // and subType "dropbox" must become Cloud and Dropbox.
            Tuple<string, string, string> request = server.Answer(200,
                "{\"error\":\"0\",\"data\":{\"id\":\"p-7\",\"owner\":\"u-1\",\"body\":\"{\\\"type\\\":\\\"cloud\\\",\\\"subType\\\":\\\"dropbox\\\",\\\"deviceName\\\":\\\"Pixel\\\"}\"}}");
            Assert.Equal("GET", request.Item1);
            // The plan ID from the request text and the stored token both go into the path.
            Assert.Equal("/plan/one/p-7/tok-1", request.Item2);
            Assert.False(call.Result.Item2);
            Assert.Equal("u-1", call.Result.Item1.owner);
            Assert.Equal(MobileBackupPlanType.Cloud, call.Result.Item1.planInfo.BackupPlanType);
            Assert.Equal(SnsSite.Dropbox, call.Result.Item1.planInfo.CloudSite);
            Assert.Equal("Pixel", call.Result.Item1.planInfo.deviceName);

            call = Task.Run(getPlan);
            // Error "3" is read as an expired token: the flag turns true and no plan is returned.
            server.Answer(200, "{\"error\":\"3\",\"error_message\":\"token expired\"}");
            Assert.True(call.Result.Item2);
            Assert.Null(call.Result.Item1);
        }

        [Fact]
        public void PostIInfo_SendsTheSettingWithTheStoredToken_AndReturnsTheReply()
        {
            ConfigInfo setting = new ConfigInfo { type = "das", device_sn = "SN-3", body = "{}" };
            Task<ItemInfo> call = Task.Run(() => SessionHelper.Instance.PostIInfo(setting));

            Tuple<string, string, string> request = server.Answer(200,
                "{\"error\":\"0\",\"error_message\":\"ok\",\"data\":{\"id\":\"i-9\",\"type\":\"das\",\"device_sn\":\"SN-3\"}}");
            Assert.Equal("POST", request.Item1);
            Assert.Equal("/info/set", request.Item2);
            JObject sent = JObject.Parse(request.Item3);
            // The stored token is posted next to the setting's own fields.
            Assert.Equal("tok-1", (string)sent["token"]);
            Assert.Equal("SN-3", (string)sent["device_sn"]);

            Assert.Equal("i-9", call.Result.id);
            // The reply's error and message are carried on the returned item together with its
            // data.
            Assert.Equal("0", call.Result.error);
            Assert.Equal("ok", call.Result.error_message);
        }
    }
}
