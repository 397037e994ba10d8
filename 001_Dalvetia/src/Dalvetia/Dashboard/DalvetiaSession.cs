/*
 * Sends account, plan and info requests to a web service whose address comes from application
 * settings, and turns each JSON reply into model objects. Every public method first rewrites the
 * shared serverAPIAddress and serverAddress fields to host plus base plus an endpoint path, so the
 * fields always describe the most recent call. It then either POSTs serialized request data
 * through the inherited PostRequest, or GETs a path that ends in the locally stored user token
 * through CreateGetHttpResponse. On HTTP 200 the body is read as UTF-8, deserialized with
 * JsonHelper, and the envelope's error and error_message are copied onto the returned object or
 * objects. Exceptions are logged, and non-200 statuses and exceptions both make the method return
 * null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using Dalvetia.Dashboard.NordeRix;
using System.IO;
using Utilities.Log;
using UserDataCollection.HttpHelper;
using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.Properties;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Relies on BaseSession for SetTimeout, PostRequest and CreateGetHttpResponse. Callers tell a
    /// service-side error from a transport failure by checking for null first and then reading the
    /// error fields on the returned object.
    /// </summary>
    public class DalvetiaSession : BaseSession
    {
        #region NetworkDetect
        /// <summary>
        /// The Windows sensapi IsNetworkAlive function reports whether the machine has any network
        /// connection, and its out value receives connection-type flags. Login, Register and
        /// ChangePassword call it before sending, so that with no connection they return at once
        /// instead of waiting on a request.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("sensapi.dll")]
        private extern static bool IsNetworkAlive(out int connectionDescription);

        #endregion

        /// <summary>
        /// Read once per instance from application settings. The endpoint path is appended
        /// directly, so host and base must already carry any separators, for example host + base +
        /// "user/login".
        /// </summary>
        private string serverHostAddress = Settings.Default.DalvetiaServiceHost;
        private string serverBaseAddress = Settings.Default.DalvetiaServiceBaseAddress;
        
        /// <summary>
        /// Both fields are overwritten at the start of every call. serverAPIAddress holds only the
        /// endpoint path and serverAddress the full request URL built from it.
        /// </summary>
        private string serverAPIAddress = "";
        private string serverAddress = string.Empty;

        /// <summary>
        /// The timeout is handed unchanged to the base class, which defines its unit and how
        /// requests use it.
        /// </summary>
        public DalvetiaSession( int timeout )
        {
            this.SetTimeout(timeout);
        }
        
        /// <summary>
        /// data must be a LoginData; the cast runs before the try block, so another type throws
        /// InvalidCastException to the caller instead of being logged. The result is a UserInfo
        /// carrying only the no-network error, the reply's UserInfo with error fields copied in, or
        /// null on a non-200 status or any caught exception.
        /// </summary>
        public override UserInfo Login(object data)
        {
            this.serverAPIAddress = "user/login";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;

            LoginData requestData = (LoginData)data;
            HttpWebResponse response = null;

            try
            {
                // Only the boolean result is used; the connection flags in dwInfo are ignored.
                int dwInfo;
                bool isNetworkConnected = true;
                isNetworkConnected = IsNetworkAlive(out dwInfo);
                if (!isNetworkConnected)
                {
                    UserInfo userInfo = new UserInfo();
                    userInfo.error = "100"; // no network
                    return userInfo;
                }

                response = this.PostRequest(this.serverAddress, requestData.Serialize(), false);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                // Any status other than 200 skips parsing and leads to the final return null, so
                // the caller gets no error text for HTTP-level failures.
                if (code == HttpStatusCode.OK)
                {

                    // The body is decoded as UTF-8 whatever the response headers say.
                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    UserInfoResponse userInfoRsp = JsonHelper.DeSerialize<UserInfoResponse>(json);
                      
                    // A reply may carry an error with no payload. An empty UserInfo is created so
                    // the error still reaches the caller: a reply with error "x" and data null
                    // yields a new UserInfo whose error is "x".
                    if (userInfoRsp.data == null)
                    {
                        userInfoRsp.data = new UserInfo();
                    }
                    userInfoRsp.data.error = userInfoRsp.error;
                    userInfoRsp.data.error_message = userInfoRsp.error_message;
                    return userInfoRsp.data;
                }

                response.Close();
            }
            catch (Exception ex)
            {
                // Any exception from the request, the read or the JSON parse is logged with its
                // message only, and execution continues to return null.
                Loger.WriteLine("DalvetiaSession.login fail:{0}", ex.Message);
            }
            finally
            {
                // The finally block runs on every exit, including the return inside the try, so
                // the response is closed after its body has been read.
                if (response != null)
                    response.Close();
            }

            return null;
        }

        /// <summary>
        /// Same flow as Login against "user/register", with data cast to RegisterData before the
        /// try block. The network check, the null-data handling and the null-on-failure result all
        /// match.
        /// </summary>
        public override UserInfo Register(object data)
        {
            this.serverAPIAddress = "user/register";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;

            RegisterData requestData = (RegisterData)data;
            HttpWebResponse response = null;

            try
            {
                int dwInfo;
                bool isNetworkConnected = true;
                isNetworkConnected = IsNetworkAlive(out dwInfo);
                if (!isNetworkConnected)
                {
                    UserInfo userInfo = new UserInfo();
                    userInfo.error = "100"; // no network
                    return userInfo;
                }
                response = this.PostRequest(this.serverAddress, requestData.Serialize(), false);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    UserInfoResponse userInfoRsp = JsonHelper.DeSerialize<UserInfoResponse>(json);

                    if (userInfoRsp.data == null)
                    {
                        userInfoRsp.data = new UserInfo();
                    }
                    userInfoRsp.data.error = userInfoRsp.error;
                    userInfoRsp.data.error_message = userInfoRsp.error_message;
                    return userInfoRsp.data;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.Register fail {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;
        }

        /// <summary>
        /// Unlike Login, this performs no network check. The token comes from the shared
        /// LocalDataManager singleton and is read before the try block, so an exception while
        /// reading it reaches the caller instead of being logged.
        /// </summary>
        public UserInfo Logout()
        {
            this.serverAPIAddress = "user/logout";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;

            HttpWebResponse response = null;
            LogoutInfo requestData = new LogoutInfo();
            requestData.token = LocalDataManager.Instance.LocalUserData.token;
            try
            {

                // The token goes in the POST body, while the GET methods below place it in the URL
                // path.
                response = this.PostRequest(this.serverAddress, requestData.Serialize(), false);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    UserInfoResponse userInfoRsp = JsonHelper.DeSerialize<UserInfoResponse>(json);

                    if (userInfoRsp.data == null)
                    {
                        userInfoRsp.data = new UserInfo();
                    }
                    userInfoRsp.data.error = userInfoRsp.error;
                    userInfoRsp.data.error_message = userInfoRsp.error_message;
                    return userInfoRsp.data;
                }

                response.Close();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.logout fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;
        }

        /// <summary>
        /// The request must be a ChangePasswordRequest, and the cast happens before the try block.
        /// The network check runs first, so with no connection the caller gets a UserInfo carrying
        /// only the no-network error and no request is sent.
        /// </summary>
        public UserInfo ChangePassword(object data)
        {
            this.serverAPIAddress = "user/password/change";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;

            HttpWebResponse response = null;
            ChangePasswordRequest requestData = (ChangePasswordRequest)data;
            try
            {
                int dwInfo;
                bool isNetworkConnected = true;
                isNetworkConnected = IsNetworkAlive(out dwInfo);
                if (!isNetworkConnected)
                {
                    UserInfo userInfo = new UserInfo();
                    userInfo.error = "100"; // no network
                    return userInfo;
                }

                response = this.PostRequest(this.serverAddress, requestData.Serialize(), false);

                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    UserInfoResponse userInfoRsp = JsonHelper.DeSerialize<UserInfoResponse>(json);

                    if (userInfoRsp.data == null)
                    {
                        userInfoRsp.data = new UserInfo();
                    }
                    userInfoRsp.data.error = userInfoRsp.error;
                    userInfoRsp.data.error_message = userInfoRsp.error_message;
                    return userInfoRsp.data;
                }

                response.Close();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.ChangePassword fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;

        }


        /// <summary>
        /// Posts to "info/delete/all" without a network check. The reply is parsed as a
        /// UserInfoResponse, so the result is a UserInfo whose error fields carry the outcome, or
        /// null on failure.
        /// </summary>
        public UserInfo DeleteAllInfosByType(object data)
        {
            this.serverAPIAddress = "info/delete/all";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;

            HttpWebResponse response = null;
            DeleteAllInfoRequest requestData = (DeleteAllInfoRequest)data;
            try
            {
                response = this.PostRequest(this.serverAddress, requestData.Serialize(), false);

                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    UserInfoResponse userInfoRsp = JsonHelper.DeSerialize<UserInfoResponse>(json);

                    if (userInfoRsp.data == null)
                    {
                        userInfoRsp.data = new UserInfo();
                    }
                    userInfoRsp.data.error = userInfoRsp.error;
                    userInfoRsp.data.error_message = userInfoRsp.error_message;
                    return userInfoRsp.data;
                }

                response.Close();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.DeleteAllInfosByType fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;


        }


        /// <summary>
        /// Posts a DeletePlanRequest to "plan/delete" and returns the UserInfo from the reply with
        /// envelope errors copied in. The cast runs before the try block.
        /// </summary>
        public UserInfo DeletePlan(object data)
        {
            this.serverAPIAddress = "plan/delete";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;

            HttpWebResponse response = null;
            DeletePlanRequest requestData = (DeletePlanRequest)data;
            try
            {
                response = this.PostRequest(this.serverAddress, requestData.Serialize(), false);

                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    UserInfoResponse userInfoRsp = JsonHelper.DeSerialize<UserInfoResponse>(json);

                    if (userInfoRsp.data == null)
                    {
                        userInfoRsp.data = new UserInfo();
                    }
                    userInfoRsp.data.error = userInfoRsp.error;
                    userInfoRsp.data.error_message = userInfoRsp.error_message;
                    return userInfoRsp.data;
                }

                response.Close();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.DeletePlan fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;


        }

        /// <summary>
        /// Returns the whole deserialized envelope unchanged. No error fields are copied and the
        /// plan body is not parsed into planInfo as GetPlanById does, so callers read error and
        /// data from the envelope itself.
        /// </summary>
        public OneMobileBackupPlanWrapperResponse UpdatePlanInfo(object data)
        {
            this.serverAPIAddress = "plan/update";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;
            HttpWebResponse response = null;

            MobileBackupPlan4Update requestData = (MobileBackupPlan4Update)data;
            try
            {
                response = this.PostRequest(this.serverAddress, requestData.Serialize(), false);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    OneMobileBackupPlanWrapperResponse oneMobileBackupPlanWrapperResponse = JsonHelper.DeSerialize<OneMobileBackupPlanWrapperResponse>(json);

                    return oneMobileBackupPlanWrapperResponse;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.UpdatePlanInfo fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;
        }

        /// <summary>
        /// data is not cast, so its Serialize call must resolve to a method callable on any object.
        /// The reply is parsed as a DeviceInfoResponse whose data is an ItemInfo.
        /// </summary>
        public ItemInfo DeleteInfo(object data)
        {
            this.serverAPIAddress = "info/delete";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;
            HttpWebResponse response = null;
            try
            {
                response = this.PostRequest(this.serverAddress, data.Serialize(), false);

                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    DeviceInfoResponse deviceInfoResponse = JsonHelper.DeSerialize<DeviceInfoResponse>(json);

                    // An empty ItemInfo stands in for missing data so the envelope's error and
                    // error_message can still be returned.
                    if (deviceInfoResponse.data == null)
                    {
                        deviceInfoResponse.data = new ItemInfo();
                    }
                    deviceInfoResponse.data.error = deviceInfoResponse.error;
                    deviceInfoResponse.data.error_message = deviceInfoResponse.error_message;
                    return deviceInfoResponse.data;
                }


            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.DeleteInfo fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;


        }

        /// <summary>
        /// data must be a ConfigInfo, posted to "info/set". The result is the ItemInfo from the
        /// reply with the envelope's error fields, or null on a non-200 status or exception.
        /// </summary>
        public ItemInfo PostIInfo(object data)
        {
            this.serverAPIAddress = "info/set";
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;

            ConfigInfo info = (ConfigInfo)data;
            HttpWebResponse response = null;
            try
            {
                response = this.PostRequest(this.serverAddress, info.Serialize(), false);

                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    DeviceInfoResponse deviceInfoResponse = JsonHelper.DeSerialize<DeviceInfoResponse>(json);

                    if (deviceInfoResponse.data == null)
                    {
                        deviceInfoResponse.data = new ItemInfo();
                    }
                    deviceInfoResponse.data.error = deviceInfoResponse.error;
                    deviceInfoResponse.data.error_message = deviceInfoResponse.error_message;
                    return deviceInfoResponse.data;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.PostIInfo fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;
        }

        /// <summary>
        /// GETs "info/DAS/" followed by the token, passing 60 to CreateGetHttpResponse. Unlike
        /// GetWIFIInfo, a 200 reply with no data list returns null, the same value as a failure.
        /// </summary>
        public List<ExchangeInfo> GetDASInfo()
        {
            string token = LocalDataManager.Instance.LocalUserData.token;
            this.serverAPIAddress = "info/DAS/" + token;
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;
            HttpWebResponse response = null;
            try
            {
                response = this.CreateGetHttpResponse(this.serverAddress, 60);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    ExchangeInfoResponse deviceInfoResponse = JsonHelper.DeSerialize<ExchangeInfoResponse>(json);
                    
                    // Each item in the list receives a copy of the single envelope-level error and
                    // message, so every entry reports the same outcome.
                    if (deviceInfoResponse.data != null)
                    {
                        foreach (ExchangeInfo item in deviceInfoResponse.data)
                        {
                            item.error = deviceInfoResponse.error;
                            item.error_message = deviceInfoResponse.error_message;
                        }
                    }
                    
                    return deviceInfoResponse.data;
                }
            }
            catch (WebException err)
            {
                // A timeout is shown to the user by setting the main window view model's
                // ErrorContent to a localized string. Other WebExceptions are caught here as well
                // and leave no log entry, because the general catch below never sees them.
                if (err.Status == WebExceptionStatus.Timeout)
                {
                    MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_ERROR_REQUEST_TIMEOUT");
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.GetDASInfo fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
            return null;
        }

        /// <summary>
        /// Same GET pattern as GetDASInfo against "info/wifi/" plus the token, but with different
        /// handling of an empty reply.
        /// </summary>
        public List<ExchangeInfo> GetWIFIInfo()
        {
            string token = LocalDataManager.Instance.LocalUserData.token;
            this.serverAPIAddress = "info/wifi/" + token;
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;
            HttpWebResponse response = null;

            try
            {
                response = this.CreateGetHttpResponse(this.serverAddress, 60);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    ExchangeInfoResponse deviceInfoResponse = JsonHelper.DeSerialize<ExchangeInfoResponse>(json);

                    if (deviceInfoResponse.data != null)
                    {
                        foreach (ExchangeInfo item in deviceInfoResponse.data)
                        {
                            item.error = deviceInfoResponse.error;
                            item.error_message = deviceInfoResponse.error_message;
                        }
                        return deviceInfoResponse.data;
                    }

                    // A successful reply without data yields an empty list, so callers can tell
                    // "no entries" apart from a failure, which returns null.
                    return new List<ExchangeInfo>();

                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.GetWIFIInfo fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
            return null;
        }

        /// <summary>
        /// The id and token are concatenated into the path with slashes and no encoding: id "p1"
        /// and token "t" give "plan/one/p1/t".
        /// </summary>
        public MobileBackupPlanWrapper GetPlanById(string id)
        {
            string token = LocalDataManager.Instance.LocalUserData.token;
            this.serverAPIAddress = "plan/one/" + id + "/" + token;
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;
            HttpWebResponse response = null;
            try
            {
                response = this.CreateGetHttpResponse(this.serverAddress, 60);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    OneMobileBackupPlanWrapperResponse oneMobileBackupPlanWrapperResponse = JsonHelper.DeSerialize<OneMobileBackupPlanWrapperResponse>(json);

                    // A null envelope, such as one parsed from a JSON null, makes the method fall
                    // through to return null.
                    if (oneMobileBackupPlanWrapperResponse != null)
                    {
                        // The wrapper's body is itself a JSON string, so the plan is deserialized
                        // a second time and attached as planInfo. If data is null, the
                        // NullReferenceException is caught and logged and the method returns null.
                        MobileBackupPlan planinfo = JsonHelper.DeSerialize<MobileBackupPlan>(oneMobileBackupPlanWrapperResponse.data.body);

                        oneMobileBackupPlanWrapperResponse.data.planInfo = planinfo;

                        return oneMobileBackupPlanWrapperResponse.data;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.GetPlanById fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;
        }

        /// <summary>
        /// Returns the envelope with data replaced by a filtered list of wrappers whose bodies
        /// parsed. The envelope's error fields are left as received and are not copied onto the
        /// items.
        /// </summary>
        public AllMobileBackupPlanWrapperResponse GetAllPlans()
        {
            string token = LocalDataManager.Instance.LocalUserData.token;
            this.serverAPIAddress = "plan/all/" + token;
            this.serverAddress = this.serverHostAddress + this.serverBaseAddress + this.serverAPIAddress;
            HttpWebResponse response = null;
            try
            {
                response = this.CreateGetHttpResponse(this.serverAddress, 60);
                string status = response.StatusDescription;
                HttpStatusCode code = response.StatusCode;
                if (code == HttpStatusCode.OK)
                {

                    StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

                    string json = reader.ReadToEnd();

                    AllMobileBackupPlanWrapperResponse allMobileBackupPlanWrapperResponse = JsonHelper.DeSerialize<AllMobileBackupPlanWrapperResponse>(json);
                    // Missing data becomes an empty list, so the loop runs zero times and the
                    // caller receives an empty list instead of null.
                    if (allMobileBackupPlanWrapperResponse.data == null)
                    {
                        allMobileBackupPlanWrapperResponse.data = new List<MobileBackupPlanWrapper>();
                    }

                    List<MobileBackupPlanWrapper> planWarpper = new List<MobileBackupPlanWrapper>();
                    foreach (MobileBackupPlanWrapper mbpwarpper in allMobileBackupPlanWrapperResponse.data)
                    {
                        // Each wrapper is parsed separately. One whose body fails to deserialize
                        // is silently dropped while the rest are kept, and nothing is logged for
                        // it.
                        try
                        {
                            MobileBackupPlan planinfo = JsonHelper.DeSerialize<MobileBackupPlan>(mbpwarpper.body);

                            // Periodic plans with subType "nas" are left out of the result, so
                            // callers never see them even when the service returns them.
                            if(planinfo.BackupPlanType == MobileBackupPlanType.PERIODIC 
                                && planinfo.subType == "nas")
                            {
                                continue;
                            }

                            mbpwarpper.planInfo = planinfo;
                            planWarpper.Add(mbpwarpper);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Every wrapper in the returned list has planInfo set from its own body,
                    // because only successfully parsed and unfiltered wrappers were added.
                    allMobileBackupPlanWrapperResponse.data = planWarpper;

                    return allMobileBackupPlanWrapperResponse;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DalvetiaSession.GetAllPlans fail: {0}", ex.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return null;
        }
    }
}
