/*
 * Defines the JSON shapes exchanged with the backup service: request bodies that carry a token,
 * and response envelopes that hold error, error_message and a data payload. Newtonsoft.Json maps
 * public properties by their exact names. Members marked JsonIgnore exist only in memory, and the
 * caller fills them after parsing. A plan arrives as a MobileBackupPlanWrapper whose body string
 * is itself JSON; SessionHelper parses that body into a MobileBackupPlan and attaches it as
 * planInfo. MobileBackupPlan then turns its raw type and subType strings into enums and builds
 * display and folder names from them.
 */
using System;
using System.Collections.Generic;

namespace Dalvetia.Dashboard.NordeRix
{
    /// <summary>
    /// appid and appkey have only getters over fixed field values, so they are written into the
    /// serialized JSON but cannot be changed by callers or set by deserialization.
    /// </summary>
    public class LoginData
    {
        public string username { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string uuid { get; set; }

        string _appid = "WIN";
        public string appkey
        {
            get
            {
                return _appkey;
            }
        }

        string _appkey = "YOUR_APP_KEY";
        public string appid
        {
            get
            {
                return _appid;
            }
        }

        public string token { get; set; }
    }
    /// <summary>
    /// Carries the same fixed appid and appkey as LoginData, plus app and OS version fields that
    /// the caller fills before sending.
    /// </summary>
    public class RegisterData
    {
        string _appid = "WIN";
        string _appkey = "YOUR_APP_KEY";

        public string username { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string uuid { get; set; }
        public string appid
        {
            get
            {
                return _appid;
            }
        }
        public string appkey
        {
            get
            {
                return _appkey;
            }
        }
        public string appversion { get; set; }
        public string osversion { get; set; }
    }
    public class ChangePasswordRequest
    {
        public string token { get; set; }
        public string new_password { get; set; }
    }
    public class DeletePlanRequest
    {
        public string token { get; set; }
        public string id { get; set; }
    }
    public class DeleteAllInfoRequest
    {
        public string token { get; set; }
        public string type { get; set; }
    }

    public class LogoutInfo
    {
        public string token { get; set; }
    }

    #region Service Data Setting

    /// <summary>
    /// token is blank until SessionHelper.DeleteInfo or PostIInfo writes the stored token into it
    /// just before posting.
    /// </summary>
    public class ConfigInfo
    {
        public string token { get; set; }
        public string type { get; set; }
        public string device_sn { get; set; }
        public string body { get; set; }
    }
    /// <summary>
    /// Batch form of ConfigInfo: one token covers the whole list, and the ConfigInfo2 items carry
    /// no token of their own.
    /// </summary>
    public class ConfigsInfo
    {
        public string token { get; set; }
        public List<ConfigInfo2> data { get; set; }
    }
    public class ConfigInfo2
    {
        public string type { get; set; }
        public string device_sn { get; set; }
        public string body { get; set; }
    }

    /// <summary>
    /// Envelope for a list result; error and error_message sit beside data rather than inside each
    /// item.
    /// </summary>
    public class ExchangeInfoResponse
    {
        public string error { get; set; }
        public string error_message { get; set; }
        public List<ExchangeInfo> data { get; set; }
    }
    public class ExchangeInfo
    {
        /// <summary>
        /// These two fields are ignored by JSON, so parsing never fills them; code has to copy them
        /// from the envelope.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string error { get; set; }
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string error_message { get; set; }

        public string id { get; set; }
        public string owner { get; set; }
        public string type { get; set; }
        public string device_sn { get; set; }
        public string body { get; set; }
    }

    public class DeviceInfoResponse
    {
        public string error { get; set; }
        public string error_message { get; set; }
        public ItemInfo data { get; set; }
    }

    /// <summary>
    /// Payload for single settings calls; after parsing, SessionHelper copies the envelope's error
    /// and error_message into the two ignored fields below, so one object carries both payload and
    /// status.
    /// </summary>
    public class ItemInfo
    {
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string error { get; set; }
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string error_message { get; set; }

        public string id { get; set; }
        public string owner { get; set; }
        public string type { get; set; }
        public string device_sn { get; set; }
        public string body { get; set; }
    }

    #endregion

    public class UserInfoResponse
    {
        public string error { get; set; }
        public string error_message { get; set; }
        public UserInfo data { get; set; }
    }

    public class UserInfo
    {
        public string token { get; set; }

        /// <summary>
        /// error_message and username are ignored by JSON, while error and email are read and
        /// written normally.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string error_message { get; set; }
        public string error { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string username { get; set; }
        public string email { get; set; }
    }

    #region mobile backup plan data info
    public class AllMobileBackupPlanWrapperResponse
    {
        public string error { get; set; }
        public string error_message { get; set; }
        public List<MobileBackupPlanWrapper> data { get; set; }
    }

    public class OneMobileBackupPlanWrapperResponse
    {
        public string error { get; set; }
        public string error_message { get; set; }
        public MobileBackupPlanWrapper data { get; set; }
    }

    /// <summary>
    /// Server record of a plan; body holds the plan settings as a JSON string, which is parsed
    /// separately into planInfo.
    /// </summary>
    public class MobileBackupPlanWrapper
    {
        public string id { get; set; }
        public string owner { get; set; }
        public string source { get; set; }
        public string target { get; set; }
        public string source_state { get; set; }
        public string target_state { get; set; }
        public string body { get; set; }
        public string created { get; set; }
        public string updated { get; set; }

        /// <summary>
        /// Not part of the JSON; SessionHelper.GetPlanById sets it from the parsed body, so it
        /// stays null on a freshly deserialized wrapper.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public MobileBackupPlan planInfo { get; set; }

        /// <summary>
        /// Copies another wrapper's fields onto this one but leaves id and source_state untouched,
        /// so the object keeps its identity and its existing source-side state; planInfo is shared
        /// by reference, not copied.
        /// </summary>
        public void Update(MobileBackupPlanWrapper plan)
        {
            this.owner = plan.owner;
            this.source = plan.source;
            this.target = plan.target;
            this.target_state = plan.target_state;
            this.body = plan.body;
            this.created = plan.created;
            this.updated = plan.updated;
            this.planInfo = plan.planInfo;
        }
    }

    /// <summary>
    /// Request body for changing a plan: the editable wrapper fields plus the token, without owner
    /// or timestamps.
    /// </summary>
    public class MobileBackupPlan4Update
    {
        public string id { get; set; }
        public string source { get; set; }
        public string target { get; set; }
        public string source_state { get; set; }
        public string target_state { get; set; }
        public string body { get; set; }

        public string token { get; set; }
    }

    /// <summary>
    /// Plan settings parsed from a wrapper's body; the JsonIgnore properties are derived or
    /// in-memory values and are neither read from nor written to that body.
    /// </summary>
    public class MobileBackupPlan
    {
        public string type { get; set; }
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public MobileBackupPlanType BackupPlanType
        {
            get
            {
                // Matching is exact and case-sensitive: "cloud" gives Cloud, but "Cloud", null or
                // any other text falls through to None.
                if (type == "cloud")
                {
                    return MobileBackupPlanType.Cloud;
                }
                if (type == "wifi")
                {
                    return MobileBackupPlanType.Wifi;
                }
                if (type == "periodic")
                {
                    return MobileBackupPlanType.PERIODIC;
                }
                return MobileBackupPlanType.None;
            }
        }

        public string isDeleteAfterDownload { get; set; }
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public bool IsDeleteAfterDownload {
            // Only the exact string "1" counts as true; "0", "true", empty and null all give
            // false.
            get { return isDeleteAfterDownload == "1"; }
        }
        public string backupBridgeAccount { get; set; }
        public string subType { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public Dalvetia.Dashboard.Contract.DataItem.SnsSite CloudSite
        {
            get
            {
                // Unmatched subType values, including null, fall through to Weibo, which
                // CloudSiteString then turns into an empty string.
                if (subType == "dropbox")
                {
                    return Dalvetia.Dashboard.Contract.DataItem.SnsSite.Dropbox;
                }
                if (subType == "googledrive")
                {
                    return Dalvetia.Dashboard.Contract.DataItem.SnsSite.GoogleDrive;
                }
                if (subType == "onedrive")
                {
                    return Dalvetia.Dashboard.Contract.DataItem.SnsSite.OneDrive;
                }
                return Dalvetia.Dashboard.Contract.DataItem.SnsSite.Weibo;
            }
        }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string CloudSiteString
        {
            get
            {
                // Each label is looked up by its resource key through UtilityFunctions.LoadString
                // on every read.
                switch (CloudSite)
                {
                    case Contract.DataItem.SnsSite.Dropbox:
                        return Utilities.UtilityFunctions.LoadString("IDS_DROPBOX");
                    case Contract.DataItem.SnsSite.GoogleDrive:
                        return Utilities.UtilityFunctions.LoadString("IDS_GOOGLEDRIVE");
                    case Contract.DataItem.SnsSite.OneDrive:
                        return Utilities.UtilityFunctions.LoadString("IDS_ONEDRIVE");
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Joins names with underscores according to the plan kind. Example: deviceName "Phone1",
        /// subType "dropbox" and backupBridgeAccount "me" give "Phone1_", then the IDS_DROPBOX
        /// text, then "_me". A Wi-Fi plan for "Phone1" gives "Phone1_WiFi". Periodic and unknown
        /// plans give an empty string.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string SaveFolderName {
            get {
                try
                {
                    // For a cloud plan whose site is none of the three drives, this stays empty
                    // and the middle part is blank, for example "Phone1__me".
                    string cloudBackupPlaceText = string.Empty;
                    if (this.BackupPlanType == MobileBackupPlanType.Cloud) {
                        string formatString = "{0}_{1}_{2}";
                        if (CloudSite == Contract.DataItem.SnsSite.Dropbox)
                        {
                            cloudBackupPlaceText = Utilities.UtilityFunctions.LoadString("IDS_DROPBOX");
                        }
                        if (CloudSite == Contract.DataItem.SnsSite.GoogleDrive)
                        {
                            cloudBackupPlaceText = Utilities.UtilityFunctions.LoadString("IDS_GOOGLEDRIVE");
                        }
                        if (CloudSite == Contract.DataItem.SnsSite.OneDrive)
                        {
                            cloudBackupPlaceText = Utilities.UtilityFunctions.LoadString("IDS_ONEDRIVE");
                        }
                        
                        return string.Format(formatString, this.deviceName, cloudBackupPlaceText, this.backupBridgeAccount);
                    }
                    else if (this.BackupPlanType == MobileBackupPlanType.Wifi)
                    {
                        string formatString = "{0}_{1}";
                        cloudBackupPlaceText = "WiFi";
                        return string.Format(formatString, this.deviceName, cloudBackupPlaceText);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                catch (Exception)
                {
                    // Any exception from loading a string or formatting yields an empty name
                    // instead of reaching the caller.
                    return string.Empty;
                }
            }
        }
        public string backupBridgePath { get; set; }
        public string deviceName { get; set; }
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string DriveSerialNumber { get; set; }
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string CreateTime { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string ID { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public bool IsDelete { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string UserName { get; set; }
        public string targetName { get; set; }
    }
    #endregion

    /// <summary>
    /// Selects the Content-Type header that BaseSession sends: wwwform gives form-urlencoded and
    /// Json gives application/json.
    /// </summary>
    public enum HTTPContentType
    {
        wwwform,
        Json
    }

    /// <summary>
    /// A plan's kind: from a cloud drive to a DAS (CLOUDTODAS), from the phone over Wi-Fi to a
    /// DAS (WIFITODAS), or run periodically; the dashboard names the first two by their longer
    /// names.
    /// </summary>
    public enum MobileBackupPlanType
    {
        None,
        Wifi,
        Cloud,
        PERIODIC,
        /// <summary>
        /// Each alias shares the number of the value it names, so CLOUDTODAS == Cloud and WIFITODAS
        /// == Wifi, and comparing BackupPlanType against either name gives the same result.
        /// </summary>
        CLOUDTODAS = Cloud,
        WIFITODAS = Wifi
    }
}
