/*
 * Checks the two NAS calls behind the NAS Manage panel against a LocalHttpServer that stands for
 * the NAS. The manage page posts a form login to the host that the NasTestIP setting names,
 * whatever host it is passed. The token request is signed with an HMAC over the request line, its
 * date header and its body, and gives an empty string on a refusal.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Properties;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The NAS's calls of the device settings' NAS Manage panel (its link button), against a
    /// local server that stands for the NAS.
    /// </summary>
    [Collection("DAS service")]
    public class NasInfoHelperTests
    {
        [Fact]
        public void ManagePage_PostsTheLoginToTheNasThatTheTestIPSettingNames()
        {
            using (var nas = new LocalHttpServer())
            {
                string testIP = Settings.Default.NasTestIP;
                // Authority is the local server's host and port, so the login goes there; the host
                // passed, nas.invalid, never resolves.
                Settings.Default.NasTestIP = new Uri(nas.Address).Authority;
                try
                {
                    // GotoManagePage returns before its request is answered, so the same thread
                    // can answer it next.
                    NasInfoHelper.GotoManagePage("nas.invalid", "admin", "secret");

                    Tuple<string, string, string> login = nas.Answer(200, "signed in");
                    Assert.Equal("POST", login.Item1);
                    Assert.Equal("/login", login.Item2);
                    Assert.Equal("username=admin&password=secret", login.Item3);

                    NasInfoHelper.GotoManagePage("nas.invalid", "admin", "p&ss=1+");
                    // The fields are form-encoded, so the &, = and + in "p&ss=1+" are sent as %26,
                    // %3D and %2B and can't split the fields.
                    Assert.Equal("username=admin&password=p%26ss%3D1%2B", nas.Answer(200, "signed in").Item3);
                }
                finally
                {
                    // Restored in finally because the settings are shared with the other tests.
                    Settings.Default.NasTestIP = testIP;
                }
            }
        }

        [Fact]
        public void CumulusToken_SignsTheRequestWithThePasswordsHash_AndReadsTheToken_OrNoneOnARefusal()
        {
            // The token call names no port: the NAS answers on http's own.
            using (var nas = new LocalHttpServer(80))
            {
                string token = null;
                // GetCumulusToken blocks for its reply, so it runs on a task while this thread
                // answers.
                Task call = Task.Run(() => token = NasInfoHelper.GetCumulusToken("127.0.0.1", "admin", "secret"));
                Tuple<string, string, string> request = nas.Answer(200, "{\"token\": \"t0k3n\"}");
                Assert.True(call.Wait(TimeSpan.FromSeconds(30)));

                Assert.Equal("t0k3n", token);
                Assert.Equal("POST", request.Item1);
                Assert.Equal(NasInfoHelper.getTokenApi, request.Item2);
                Assert.Equal("{}", request.Item3);
                // The key is the password's SHA-1 in lower-case hex; the signed text names the
                // request and the date that the request sends.
                byte[] key = Encoding.UTF8.GetBytes("e5e9fa1ba31ecd1ae84f75caaa474f3a663f05f4");
                // The signed text is the method and path, the DATE-AUTH header that was sent, and
                // the body, joined by newlines; the test rebuilds it from the captured header.
                string signed = "POST " + NasInfoHelper.getTokenApi + "\nDate: " + nas.Headers["DATE-AUTH"] + "\n{}";
                string signature = Convert.ToBase64String(new HMACSHA1(key).ComputeHash(Encoding.UTF8.GetBytes(signed)));
                // The header holds the scheme, then a user part and the Base64 signature joined by
                // a colon.
                Assert.Equal("HMAC-SHA1-DATE YWRtaW4=:" + signature, nas.Headers["Authentication"]);

                call = Task.Run(() => token = NasInfoHelper.GetCumulusToken("127.0.0.1", "admin", "wrong"));
                nas.Answer(401, "{\"error\": \"unauthorized\"}");
                Assert.True(call.Wait(TimeSpan.FromSeconds(30)));
                // A 401 gives an empty string rather than null.
                Assert.Equal(string.Empty, token);
            }
        }
    }
}
