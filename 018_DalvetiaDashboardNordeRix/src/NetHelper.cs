/*
 * Calls the backup service's plan and settings endpoints. Each call first reads the token and
 * service address from the registry through TokenHelper into the shared token and serviceAddress
 * fields, and returns null when either is empty. It then sends the request through BaseSession and
 * parses the JSON envelope. Network and parsing failures are traced and turned into null, so
 * callers get null when no one is logged in, the status is not OK, or any exception occurs. The
 * Instance getter applies the registry timeout again on every access, so a changed timeout takes
 * effect on the next request.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using UserDataCollection.HttpHelper;

namespace Dalvetia.Dashboard.NordeRix
{
    /// <summary>
    /// JSON read by GetPlanByPlanIDInfo; only planID is used there.
    /// </summary>
    public class PlanIDInfo
    {
        public string planID { get; set; }
        public string device_id { get; set; }
    }

    /// <summary>
    /// Lazily created single instance, shared by all callers of Instance.
    /// </summary>
    public class SessionHelper : BaseSession
    {
        static SessionHelper _instance;
        public static SessionHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SessionHelper();
                }
                try
                {
                    string timeout = string.Empty;
                    // Example: a stored "30" becomes a 30 s timeout. When the value is empty or
                    // not a number, TryParse sets timeoutServer to 0, SetTimeout ignores it, and
                    // the previous timeout stays in force.
                    TokenHelper.GetTimeout(out timeout);
                    int timeoutServer = 60;
                    int.TryParse(timeout, out timeoutServer);
                    System.Diagnostics.Trace.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Server time out : " + timeout);
                    _instance.SetTimeout(timeoutServer);
                } catch (Exception) { }

                return _instance;
            }
        }

        /// <summary>
        /// Overwritten from the registry at the start of every request method, so these fields hold
        /// whatever the last call read.
        /// </summary>
        private string token;
        private string serviceAddress = string.Empty;
        /// <summary>
        /// Envelope error code that GetPlanById reports as an expired token.
        /// </summary>
        private const string TOKENERROR = "3";

        /// <summary>
        /// Parses jsonContent into PlanIDInfo and passes on its planID; if jsonContent cannot be
        /// parsed, the result is null and isTokenExpired stays false.
        /// </summary>
        public MobileBackupPlanWrapper GetPlanByPlanIDInfo(string jsonContent, out bool isTokenExpired)
        {
            isTokenExpired = false;

            try
            {
                PlanIDInfo planIDInfo = JsonHelper.DeSerialize<PlanIDInfo>(jsonContent);
                if (planIDInfo != null)
                {
                    return GetPlanById(planIDInfo.planID, out isTokenExpired);
                }

            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Fetches one plan by GET and fills planInfo by parsing the plan's body string. It returns
        /// null when no token or address is stored, when the status is not OK, or on any exception,
        /// which is only traced.
        /// </summary>
        public MobileBackupPlanWrapper GetPlanById(string id, out bool isTokenExpired)
        {
            TokenHelper.GetToken(out token, out serviceAddress);

            isTokenExpired = false;
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(serviceAddress))
            {
                return null;
            }

            // The stored address is used as a prefix, so it must end with a separator. Example:
            // address "A/", id "7" and token "T" give "A/plan/one/7/T".
            string requesturl = serviceAddress + "plan/one/" + id + "/" + token;

            HttpWebResponse response = null;
            try
            {
                response = this.CreateGetHttpResponse(requesturl, 60);

                string statusDescription = response.StatusDescription;
                HttpStatusCode statusCode = response.StatusCode;
                if (statusCode == HttpStatusCode.OK)
                {
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    string responseString = sr.ReadToEnd();

                    OneMobileBackupPlanWrapperResponse info = JsonHelper.DeSerialize<OneMobileBackupPlanWrapperResponse>(responseString);
                    if (info != null)
                    {
                        // An expired-token code only sets the flag; parsing goes on and data is
                        // still returned if it succeeds, so callers check the flag as well as the
                        // result.
                        if (info.error == SessionHelper.TOKENERROR) {

                            isTokenExpired = true;
                        }

                        // When the envelope has no data, this line throws, and the catch turns
                        // that into a null result.
                        MobileBackupPlan mobileBackupPlan = JsonHelper.DeSerialize<MobileBackupPlan>(info.data.body);
                        info.data.planInfo = mobileBackupPlan;
                        return info.data;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.Write("GetPlanById fail: {0}" + ex.Message);
            }
            finally
            {
                if (response != null)
                {
                    // Closing the response releases the connection even when reading or parsing
                    // failed.
                    response.Close();
                }
            }
            return null;
        }

        #region Service Data Setting Implementation

        /// <summary>
        /// Posts the settings object as JSON to info/delete and returns the envelope's payload
        /// together with its error code and message. The stored token is first written into data
        /// when data is a ConfigsInfo or ConfigInfo; any other type is sent unchanged.
        /// </summary>
        public ItemInfo DeleteInfo(object data)
        {
            TokenHelper.GetToken(out token, out serviceAddress);

            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(serviceAddress))
            {
                return null;
            }

            string apiname = "info/delete";
            string url = serviceAddress + apiname;

            // The token is set on the caller's own object, so it is still filled in after the call
            // returns.
            if (data is ConfigsInfo)
            {
                ConfigsInfo configs = (ConfigsInfo)data;
                configs.token = token;
            }
            if (data is ConfigInfo)
            {
                ConfigInfo config = (ConfigInfo)data;
                config.token = token;
            }

            HttpWebResponse response = null;
            try
            {
                response = PostRequest(url, JsonHelper.Serialize(data), false, HTTPContentType.Json);

                string statusDescription = response.StatusDescription;
                HttpStatusCode statusCode = response.StatusCode;
                if (statusCode == HttpStatusCode.OK)
                {
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    string responseString = sr.ReadToEnd();

                    DeviceInfoResponse info = JsonHelper.DeSerialize<DeviceInfoResponse>(responseString);
                    // A missing data still yields an ItemInfo, so a server error with no payload
                    // reaches the caller as error and error_message instead of null.
                    if (info.data == null) {
                        info.data = new ItemInfo();
                    }
                    info.data.error = info.error;
                    info.data.error_message = info.error_message;
                    return info.data;
                }

            }
            catch (Exception ex)
            {
                Trace.Write("DeleteInfo fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Same flow as DeleteInfo, sent to info/set, with each step and the full response text
        /// written to the log through LogHelper.
        /// </summary>
        public ItemInfo PostIInfo(object data)
        {
            LogHelper.WriteLine("[Session Helper] : PostIInfo");
            TokenHelper.GetToken(out token, out serviceAddress);

            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(serviceAddress))
            {
                return null;
            }

            string apiname = "info/set";
            string url = serviceAddress + apiname;

            if (data is ConfigsInfo)
            {
                ConfigsInfo configs = (ConfigsInfo)data;
                configs.token = token;
            }
            if (data is ConfigInfo)
            {
                ConfigInfo config = (ConfigInfo)data;
                config.token = token;
            }

            HttpWebResponse response = null;
            try
            {
                LogHelper.WriteLine("[Session Helper]: Post data");
                string requestJSON = JsonHelper.Serialize(data);
                // Only the length of the request JSON is logged, not its content.
                LogHelper.WriteLine("[Session Helper] data length: {0}", requestJSON == null ? 0 : requestJSON.Length);
                response = PostRequest(url, requestJSON, false, HTTPContentType.Json);
                string statusDescription = response.StatusDescription;
                HttpStatusCode statusCode = response.StatusCode;
                LogHelper.WriteLine("Post OK");
                if (statusCode == HttpStatusCode.OK)
                {
                    LogHelper.WriteLine("[Session Helper] OK");
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    string responseString = sr.ReadToEnd();
                    LogHelper.WriteLine(responseString);

                    DeviceInfoResponse info = JsonHelper.DeSerialize<DeviceInfoResponse>(responseString);
                    if (info.data == null) 
                    {
                        info.data = new ItemInfo();
                    }
                    info.data.error = info.error;
                    info.data.error_message = info.error_message;
                    return info.data;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("[Session Helper]: PostIInfo fail: {0}", ex.ToString());
                Trace.Write("PostIInfo fail: {0}", ex.ToString());
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            return null;
        }

        #endregion
    }
}
