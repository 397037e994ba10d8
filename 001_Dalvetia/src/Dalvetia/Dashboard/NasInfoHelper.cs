/*
 * Gathers information about NAS devices and opens their management pages. GetContent makes HTTP
 * GET requests from URL templates stored in application settings, and a configured test IP
 * overrides the caller's address. The serial number, firmware version and user names are cut out
 * of the returned markup by plain string search. Devices of the Cumulus kind are queried with form
 * POSTs that carry JSON bodies, and their login token is requested with a date-stamped HMAC-SHA1
 * signature. Known devices live in one static dictionary keyed by UniqueId, and every access to it
 * locks on the dictionary. Most network and parse failures are logged or swallowed and turned into
 * empty results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using Dalvetia.Dashboard.Devices;

using UserDataCollection.HttpHelper;

using Utilities.Log;

namespace Dalvetia.Dashboard
{
    public static class NasInfoHelper
    {
        /// <summary>
        /// Shared store keyed by NasDeviceInfo.UniqueId, holding at most one entry per id. AddNAS,
        /// RemoveNAS, FindDisconnectDriver and GetNasByID each lock on this instance before
        /// touching it.
        /// </summary>
        private static Dictionary<string, NasDeviceInfo> dictNasInfos = new Dictionary<string, NasDeviceInfo>();
        public static string CirusUDN = "3b2b54a3-5512-4a2b-93f2";
        /// <summary>
        /// This path is used twice, to build the token URL and inside the signed payload. Both uses
        /// must stay identical or the signature will not match the request.
        /// </summary>
        public static string getTokenApi = "/api/external/5.0/nas_authentication.NasAuth.get_authentication_token";
        /// <summary>
        /// urlFormat is a format string whose {0} receives the host. A non-empty NasTestIP setting
        /// replaces nasIP, but nasIP must still be non-empty for a request to be made. The method
        /// returns an empty string on empty inputs or on any download exception, and callers treat
        /// empty as "no data".
        /// </summary>
        private static string GetContent(string nasIP, string urlFormat)
        {
            if (string.IsNullOrEmpty(nasIP) || string.IsNullOrEmpty(urlFormat)) { return string.Empty; }
            var testIP = Dalvetia.Dashboard.Properties.Settings.Default.NasTestIP;
            string url = string.Empty;
            if (!string.IsNullOrEmpty(testIP))
            {
                // A test address, when set, sends every request to that one device.
                url = string.Format(urlFormat, testIP);
            }
            else if (!string.IsNullOrEmpty(nasIP))
            {
                url = string.Format(urlFormat, nasIP);
            }
            else { return String.Empty; }

            string content = string.Empty;
            try
            {
                WebClient wc = new WebClient();
                Loger.WriteDetail($"*Find NAS* Get Content url: {url}");
                wc.Headers.Add("Accept", "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8");
                content = wc.DownloadString(new Uri(url));
                Loger.WriteDetail($"*Find NAS* Get Content response: {content}");
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }

            return content;
        }

        /// <summary>
        /// Returns the text between the first &lt;serialno&gt; and the first &lt;/serialno&gt;. For
        /// "&lt;a&gt;&lt;serialno&gt;ABC123&lt;/serialno&gt;&lt;/a&gt;", startIndex is 3, the
        /// content starts at 13, endIndex is 19, and Substring(13, 6) gives "ABC123". It returns an
        /// empty string when either tag is missing.
        /// </summary>
        public static string GetSerialNumber(string nasIP)
        {
            Loger.WriteDetail($"*Find NAS* Ip: {nasIP}, NasInfo: {Dalvetia.Dashboard.Properties.Settings.Default.NasInfo}");
            string content = GetContent(nasIP, Dalvetia.Dashboard.Properties.Settings.Default.NasInfo);
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }

            try
            {
                string startString = "<serialno>";
                string endString = "</serialno>";
                int startIndex = content.IndexOf(startString);
                int endIndex = content.IndexOf(endString);
                if (startIndex == -1 || endIndex == -1)
                {
                    return string.Empty;
                }

                // Rejects a closing tag that appears before the end of the opening tag, which
                // would give Substring a negative length.
                if (endIndex < (startIndex + startString.Length)) { return String.Empty; }

                return content.Substring(startIndex + startString.Length, endIndex - startIndex - startString.Length);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("NasInfoHelper.GetSerialNumber ex {0}", ex.ToString());
            }

            return String.Empty;
        }

        /// <summary>
        /// Uses the same first-tag-pair extraction as GetSerialNumber, here on &lt;version&gt; from
        /// the NasFirmware URL template.
        /// </summary>
        public static string GetFirmware(string nasIP)
        {
            string content = GetContent(nasIP, Dalvetia.Dashboard.Properties.Settings.Default.NasFirmware);
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }

            try
            {
                string startString = "<version>";
                string endString = "</version>";
                int startIndex = content.IndexOf(startString);
                int endIndex = content.IndexOf(endString);
                if (startIndex == -1 || endIndex == -1)
                {
                    return string.Empty;
                }

                if (endIndex < (startIndex + startString.Length)) { return String.Empty; }

                return content.Substring(startIndex + startString.Length, endIndex - startIndex - startString.Length);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("NasInfoHelper.GetFirmware ex {0}", ex.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null when nothing was downloaded, but an empty list when the content has no user
        /// entries. Callers can tell "unreachable" apart from "no users".
        /// </summary>
        public static List<string> GetAllUserNames(string nasIP)
        {
            var content = GetContent(nasIP, Dalvetia.Dashboard.Properties.Settings.Default.NasUsers);
            if (String.IsNullOrEmpty(content)) { return null; }

            List<string> nasUserNames = new List<string>();

            try
            {
                string userNameKey = "username=\"";
                int startIndex = content.IndexOf(userNameKey);
                string tempSting = content;
                // Each pass cuts the string just after username=" and reads up to the next quote.
                // Empty and repeated names are skipped. For `username="bob" username="bob"
                // username="amy"` the result is ["bob", "amy"]. If the closing quote is missing,
                // Substring(0, -1) throws; the exception is logged and the names found so far are
                // returned.
                while (startIndex != -1)
                {
                    tempSting = tempSting.Substring(startIndex + userNameKey.Length);
                    var endIndex = tempSting.IndexOf("\"");
                    var userName = tempSting.Substring(0, endIndex);
                    if (!String.IsNullOrEmpty(userName) && !nasUserNames.Contains(userName))
                    {
                        nasUserNames.Add(userName);
                    }

                    startIndex = tempSting.IndexOf(userNameKey);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("NasInfoHelper.GetAllUserNames ex {0}", ex.ToString());
            }

            return nasUserNames;
        }

        /// <summary>
        /// Fills the NasLogin template, with {0} for the host, {1} for the username and {2} for the
        /// password. Both credentials are URI-escaped, and null becomes empty. The test IP setting
        /// takes precedence over nasIP, and an empty string is returned when neither is set.
        /// </summary>
        public static string GetManageWebUrl(string nasIP, string username, string password)
        {
            var testIP = Dalvetia.Dashboard.Properties.Settings.Default.NasTestIP;
            string ip = String.Empty;
            if (!String.IsNullOrEmpty(testIP))
            {
                ip = testIP;
            }
            else if (!string.IsNullOrEmpty(nasIP))
            {
                ip = nasIP;
            }
            else { return string.Empty; }
            var url = Dalvetia.Dashboard.Properties.Settings.Default.NasLogin;
            return string.Format(url, ip, Uri.EscapeDataString(username ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty));
        }

        /// <summary>
        /// formatString receives the ip as {0}. parms is sent as the UTF-8 POST body, and the
        /// response is decoded with Encoding.Default, the system ANSI code page. Any exception,
        /// including one from a bad format string or null parms, yields an empty string.
        /// </summary>
        public static string GetCumulusContent(string ip, string formatString, string parms)
        {
            try
            {
                string url = string.Format(formatString, ip);

                byte[] bs = Encoding.UTF8.GetBytes(parms);
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
                myHttpWebRequest.Method = "POST";
                myHttpWebRequest.ServicePoint.Expect100Continue = false;
                var timeOut = 5000;
                // TryParse sets timeOut to 0 when parsing fails, and the range check then restores
                // it to 5000. Values outside 5000–15000 ms also fall back to 5000. A setting of
                // "8000" stays 8000; "20000" or "abc" becomes 5000.
                Int32.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.NasLoginTimeOut, out timeOut);
                if (timeOut < 5000 || timeOut > 15000)
                {
                    timeOut = 5000;
                }

                myHttpWebRequest.Timeout = timeOut;
                myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                myHttpWebRequest.ContentLength = bs.Length;

                using (Stream reqStream = myHttpWebRequest.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }

                HttpWebResponse myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                StreamReader sr = new StreamReader(myHttpWebResponse.GetResponseStream(), Encoding.Default);
                String srcString = sr.ReadToEnd();
                myHttpWebResponse.Close();
                sr.Close();
                return srcString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The body asks for the whole list, with limit -1 and offset 0. Each element that has a
        /// non-null login contributes it, without de-duplication. A failed request or an unparsable
        /// response gives an empty list, never null.
        /// </summary>
        public static List<string> GetCumulusNasUserNames(string ip)
        {
            string formatString = Dalvetia.Dashboard.Properties.Settings.Default.CumulusNasUsers;
            string parmsString = "{\"with_parameters\": {\"__sub_type__\": \"Unicode\",\"__elements__\": [],\"__type__\": \"List\"},\"list_info\": {\"__type__\": \"ListInfo\",\"__properties__\": {\"limit\": -1,\"offset\": 0}}}";

            var content = GetCumulusContent(ip, formatString, parmsString);

            List<string> nasUserNames = new List<string>();
            CumulusNasUserInfoResponse response = JsonHelper.DeSerialize<CumulusNasUserInfoResponse>(content);
            if (response != null && response.user_list != null && response.user_list.__elements__ != null)
            {
                foreach (var item in response.user_list.__elements__)
                {
                    if (item.__properties__ != null && item.__properties__.login != null)
                    {
                        nasUserNames.Add(item.__properties__.login);
                    }
                }
            }
            return nasUserNames;
        }

        /// <summary>
        /// Posts an empty JSON object to the CumulusNasInfo URL and returns
        /// infos.__properties__.version. It returns an empty string when the response or infos is
        /// null.
        /// </summary>
        public static string GetCumulusNasFirmware(string ip)
        {
            string infoString = Dalvetia.Dashboard.Properties.Settings.Default.CumulusNasInfo;
            string parms = "{}";
            var content = GetCumulusContent(ip, infoString, parms);
            CumulusNasInfoResponse response = JsonHelper.DeSerialize<CumulusNasInfoResponse>(content);
            string firmware = string.Empty;
            if (response != null && response.infos != null && response.infos.__properties__.version != null)
            {
                firmware = response.infos.__properties__.version;
            }
            return firmware;
        }

        /// <summary>
        /// Encodes the password with Encoding.Default and hashes it with SHA-1. The 20 hash bytes
        /// are formatted by BitConverter as "AB-CD-…", the dashes are removed and the result is
        /// lowercased, giving 40 lowercase hex characters.
        /// </summary>
        public static string GetSHA1Hash(string password)
        {
            string srcString = password;
            byte[] srcbyte = System.Text.Encoding.Default.GetBytes(srcString);
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] dstbyte = sha1.ComputeHash(srcbyte);
            string sha1Str = System.BitConverter.ToString(dstbyte);
            sha1Str = sha1Str.Replace("-", "");
            return sha1Str.ToLower();
        }

        /// <summary>
        /// Signs the string "POST &lt;api&gt;\nDate: &lt;RFC 1123 date&gt;\n{}" with HMAC-SHA1. The
        /// key is the UTF-8 bytes of the lowercase hex SHA-1 of the password. The Authentication
        /// header carries the Base64 username and the Base64 signature. The same date string
        /// travels in DATE-AUTH, so the device can rebuild the payload. The method returns the
        /// token, or an empty string when the request or parsing fails.
        /// </summary>
        public static string GetCumulusToken(string ip, string username, string password)
        {
            // The "R" format gives an RFC 1123 date such as "Mon, 01 Jan 2024 00:00:00 GMT". It
            // must be the same string that is signed and sent in DATE-AUTH.
            string dateStr = string.Format("{0:R}", DateTime.UtcNow);
            Loger.WriteLine($"Get Token:  Date- {dateStr}");
            string url = $"http://{ip}:80{getTokenApi}";
            Loger.WriteLine($"Get Token:  Url- {url}");
            string payloadString = $"POST {getTokenApi}\nDate: {dateStr}\n{"{}"}";
            Loger.WriteLine($"Get Token:  payload- {payloadString}");
            var userNameBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(username));
            Loger.WriteLine($"Get Token:  userNameBase64- {userNameBase64}");

            byte[] payload = System.Text.Encoding.UTF8.GetBytes(payloadString);
            byte[] key = System.Text.Encoding.UTF8.GetBytes(GetSHA1Hash(password));

            var hasher = new System.Security.Cryptography.HMACSHA1(key);
            // The CryptoStream feeds the payload through the HMAC into a null stream. Close
            // finishes the hash, so hasher.Hash is only valid after it.
            CryptoStream stream = new System.Security.Cryptography.CryptoStream(Stream.Null, hasher, CryptoStreamMode.Write);
            stream.Write(payload, 0, payload.Length);
            stream.Close();
            string signature = Convert.ToBase64String(hasher.Hash);

            string authHeader = $"HMAC-SHA1-DATE {userNameBase64}:{signature}";

            try
            {
                // The body "{}" must match the last line of the signed payload.
                byte[] bs = Encoding.UTF8.GetBytes("{}");
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
                myHttpWebRequest.Method = "POST";
                myHttpWebRequest.ServicePoint.Expect100Continue = false;
                var timeOut = 5000;
                Int32.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.NasLoginTimeOut, out timeOut);
                if (timeOut < 5000 || timeOut > 15000)
                {
                    timeOut = 5000;
                }

                myHttpWebRequest.Timeout = timeOut;
                myHttpWebRequest.ContentType = "text/json";
                myHttpWebRequest.ContentLength = bs.Length;
                myHttpWebRequest.Headers.Add("DATE-AUTH", dateStr);
                myHttpWebRequest.Headers.Add("Authentication", authHeader);
                myHttpWebRequest.Headers.Add("X-HTTP-Method-Override", "POST");
                myHttpWebRequest.Headers.Add("Keep-Alive", "300");
                using (Stream reqStream = myHttpWebRequest.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }

                Loger.WriteLine($"Get Token:  request");
                HttpWebResponse myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                StreamReader sr = new StreamReader(myHttpWebResponse.GetResponseStream(), Encoding.Default);
                String srcString = sr.ReadToEnd();
                myHttpWebResponse.Close();
                sr.Close();
                var cToken = JsonHelper.DeSerialize<CumulusToken>(srcString);
                Loger.WriteLine($"Get Token:  cToken{cToken}");
                return cToken.token;
            }
            catch (Exception ex)
            {
                Loger.WriteLine($"Get Token:  ex- {ex.Message}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens the default browser on the device with the login name and token in the query
        /// string. If no token was obtained, the page still opens with an empty token.
        /// </summary>
        public static void GotoCumulusManagePage(string ip, string username, string password)
        {
            try
            {
                var token = GetCumulusToken(ip, username, password);
                var url = $"http://{ip}?login={Uri.EscapeDataString(username ?? string.Empty)}&token={Uri.EscapeDataString(token ?? string.Empty)}";
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Without a password, the device root is opened directly. With a password, a background
        /// task POSTs the query part of the management URL to its path part. If the response body
        /// is an absolute http or https URL, that URL is opened; otherwise the device root is
        /// opened. The method returns before the login finishes.
        /// </summary>
        public static void GotoManagePage(string ip, string username, string password)
        {
            if (String.IsNullOrEmpty(password))
            {
                try
                {
                    var url = $"http:\\\\{ip}\\";
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(ex.ToString());
                }
            }
            else
            {
                var manageURL = GetManageWebUrl(ip, username, password);
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var startUrl = manageURL.Substring(0, manageURL.IndexOf('?'));
                        var parms = manageURL.Substring(manageURL.IndexOf('?') + 1);
                        byte[] bs = Encoding.UTF8.GetBytes(parms);
                        HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(startUrl));
                        myHttpWebRequest.Method = "POST";
                        myHttpWebRequest.ServicePoint.Expect100Continue = false;
                        var timeOut = 5000;
                        Int32.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.NasLoginTimeOut, out timeOut);
                        if (timeOut < 5000 || timeOut > 15000)
                        {
                            timeOut = 5000;
                        }

                        myHttpWebRequest.Timeout = timeOut;
                        myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                        myHttpWebRequest.ContentLength = bs.Length;

                        using (Stream reqStream = myHttpWebRequest.GetRequestStream())
                        {
                            reqStream.Write(bs, 0, bs.Length);
                        }

                        HttpWebResponse myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                        StreamReader sr = new StreamReader(myHttpWebResponse.GetResponseStream(), Encoding.Default);
                        String srcString = sr.ReadToEnd();
                        myHttpWebResponse.Close();
                        sr.Close();
                        Loger.WriteLine(srcString);
                        Uri redirectUri;
                        // Only a well-formed absolute http or https response is handed to
                        // Process.Start. Any other response text falls back to the root page.
                        if (srcString.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                            && Uri.TryCreate(srcString.Trim(), UriKind.Absolute, out redirectUri)
                            && (redirectUri.Scheme == Uri.UriSchemeHttp || redirectUri.Scheme == Uri.UriSchemeHttps))
                        {
                            System.Diagnostics.Process.Start(redirectUri.AbsoluteUri);
                        }
                        else
                        {
                            System.Diagnostics.Process.Start($"http:\\\\{ip}\\");
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(ex.ToString());
                        System.Diagnostics.Process.Start($"http:\\\\{ip}\\");
                    }
                }
                    );
            }
        }

        /// <summary>
        /// An entry with the same UniqueId is removed and re-added, so the latest NasDeviceInfo
        /// replaces the stored one.
        /// </summary>
        public static void AddNAS(NasDeviceInfo nasDeviceInfo)
        {
            Loger.WriteLine($"*Find NAS* AddNAS.");
            lock (dictNasInfos)
            {
                if (!dictNasInfos.Keys.Contains(nasDeviceInfo.UniqueId))
                {
                    Loger.WriteLine($"*Find NAS* AddNAS, add new.");
                    dictNasInfos.Add(nasDeviceInfo.UniqueId, nasDeviceInfo);
                }
                else
                {
                    dictNasInfos.Remove(nasDeviceInfo.UniqueId);
                    dictNasInfos.Add(nasDeviceInfo.UniqueId, nasDeviceInfo);
                }
            }
        }

        public static void RemoveNAS(string uniqueID)
        {
            lock (dictNasInfos)
            {
                if (dictNasInfos.Keys.Contains(uniqueID))
                {
                    dictNasInfos.Remove(uniqueID);
                }
            }
        }

        /// <summary>
        /// Finds the first mapped path, across all devices, whose drive letter no longer exists as
        /// a directory. It removes that path from the device's list, clears the stored user for
        /// private paths through NasAccountHelper.UpdateUser, and returns the device. Only one path
        /// is handled per call, and the method returns null when none are missing.
        /// </summary>
        public static NasDeviceInfo FindDisconnectDriver()
        {
            lock (dictNasInfos)
            {
                foreach (var ID in dictNasInfos.Keys)
                {
                    var nasInfo = dictNasInfos[ID];
                    if (nasInfo.MapPaths != null && nasInfo.MapPaths.Count > 0)
                    {
                        for (int i = 0; i < nasInfo.MapPaths.Count; i++)
                        {
                            var driver = nasInfo.MapPaths[i];
                            var driverLetter = driver.DriverLetter;
                            if (!string.IsNullOrEmpty(driverLetter))
                            {
                                if (!System.IO.Directory.Exists(driverLetter))
                                {
                                    // Returning right after removing the path keeps the loop from
                                    // continuing over the list it just changed.
                                    nasInfo.MapPaths.Remove(nasInfo.MapPaths[i]);
                                    if (driver.PathType == NasPathType.Private)
                                    {
                                        // This call runs while the dictionary lock is still held.
                                        NasAccountHelper.UpdateUser(driver.LoginUserName, String.Empty, nasInfo.UniqueId);
                                    }

                                    return nasInfo;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up the device under the lock and returns null for an unknown id.
        /// </summary>
        public static NasDeviceInfo GetNasByID(string uniqueID)
        {
            lock (dictNasInfos)
            {
                if (dictNasInfos.Keys.Contains(uniqueID))
                {
                    return dictNasInfos[uniqueID];
                }
            }

            return null;
        }
    }
}
