using System.Configuration;

namespace Dalvetia.Dashboard.Properties
{
    /// <summary>
    /// The dashboard's settings: the addresses of the services it talks to and the values it
    /// keeps for the user. Each can be overridden in the program's config; Save keeps the
    /// changed values for the user.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The settings of the running program.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The highest level of the page views and events that the analytics report (1 the
        /// main ones, 3 all); 0 reports none.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int AnalyticsLevel
        {
            get { return (int)this["AnalyticsLevel"]; }
            set { this["AnalyticsLevel"] = value; }
        }

        /// <summary>
        /// The analytics account that the page views and events go to; empty reports nothing.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("UA-00000000-1")]
        public string AnalyticsTrackingId
        {
            get { return (string)this["AnalyticsTrackingId"]; }
            set { this["AnalyticsTrackingId"] = value; }
        }

        /// <summary>
        /// The app store page of the phone app, opened from the mobile backup page.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("https://apps.apple.com/")]
        public string AppStoreUrl
        {
            get { return (string)this["AppStoreUrl"]; }
            set { this["AppStoreUrl"] = value; }
        }

        /// <summary>
        /// This computer's id toward the cloud service, made once and kept.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CloudUUID
        {
            get { return (string)this["CloudUUID"]; }
            set { this["CloudUUID"] = value; }
        }

        /// <summary>
        /// The NAS's information request ({0}: the NAS's address).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://{0}/api/external/5.0/system.System.get_infos")]
        public string CumulusNasInfo
        {
            get { return (string)this["CumulusNasInfo"]; }
            set { this["CumulusNasInfo"] = value; }
        }

        /// <summary>
        /// The NAS's user list request ({0}: the NAS's address).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://{0}/api/external/5.0/user.User.list")]
        public string CumulusNasUsers
        {
            get { return (string)this["CumulusNasUsers"]; }
            set { this["CumulusNasUsers"] = value; }
        }

        /// <summary>
        /// The path of the cloud service's API under its host.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("api/")]
        public string DalvetiaServiceBaseAddress
        {
            get { return (string)this["DalvetiaServiceBaseAddress"]; }
            set { this["DalvetiaServiceBaseAddress"] = value; }
        }

        /// <summary>
        /// The cloud service's host.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8990/")]
        public string DalvetiaServiceHost
        {
            get { return (string)this["DalvetiaServiceHost"]; }
            set { this["DalvetiaServiceHost"] = value; }
        }

        /// <summary>
        /// The cloud account's page for a forgotten password.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8990/password")]
        public string ForgetPasswordUrl
        {
            get { return (string)this["ForgetPasswordUrl"]; }
            set { this["ForgetPasswordUrl"] = value; }
        }

        /// <summary>
        /// The Google Play page of the phone app, opened from the mobile backup page.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("https://play.google.com/")]
        public string GooglePlayUrl
        {
            get { return (string)this["GooglePlayUrl"]; }
            set { this["GooglePlayUrl"] = value; }
        }

        /// <summary>
        /// The update version that the user chose to ignore.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string IgnoreVersion
        {
            get { return (string)this["IgnoreVersion"]; }
            set { this["IgnoreVersion"] = value; }
        }

        /// <summary>
        /// The timeout of the cloud service's requests, in seconds.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("60")]
        public string MobileHttpTimeout
        {
            get { return (string)this["MobileHttpTimeout"]; }
            set { this["MobileHttpTimeout"] = value; }
        }

        /// <summary>
        /// The NAS's firmware page ({0}: the NAS's address).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://{0}/firmware.xml")]
        public string NasFirmware
        {
            get { return (string)this["NasFirmware"]; }
            set { this["NasFirmware"] = value; }
        }

        /// <summary>
        /// The NAS's information page ({0}: the NAS's address).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://{0}/info.xml")]
        public string NasInfo
        {
            get { return (string)this["NasInfo"]; }
            set { this["NasInfo"] = value; }
        }

        /// <summary>
        /// The NAS's management page ({0}: address, {1}: user, {2}: password).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://{0}/login?username={1}&password={2}")]
        public string NasLogin
        {
            get { return (string)this["NasLogin"]; }
            set { this["NasLogin"] = value; }
        }

        /// <summary>
        /// The timeout of the NAS's requests, in milliseconds (5000 to 15000).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5000")]
        public string NasLoginTimeOut
        {
            get { return (string)this["NasLoginTimeOut"]; }
            set { this["NasLoginTimeOut"] = value; }
        }

        /// <summary>
        /// Where the NAS search (UPnP's discovery request) is sent: address and port.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("239.255.255.250:1900")]
        public string NasSearchAddress
        {
            get { return (string)this["NasSearchAddress"]; }
            set { this["NasSearchAddress"] = value; }
        }

        /// <summary>
        /// An address that replaces every NAS's address when set (a test NAS).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NasTestIP
        {
            get { return (string)this["NasTestIP"]; }
            set { this["NasTestIP"] = value; }
        }

        /// <summary>
        /// The NAS's user list page ({0}: the NAS's address).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://{0}/users.xml")]
        public string NasUsers
        {
            get { return (string)this["NasUsers"]; }
            set { this["NasUsers"] = value; }
        }

        /// <summary>
        /// The update profile that lists the latest version.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8990/update/profile.xml")]
        public string UpdatingProfileUrl
        {
            get { return (string)this["UpdatingProfileUrl"]; }
            set { this["UpdatingProfileUrl"] = value; }
        }

        /// <summary>
        /// The online user manual, under which the help opens a page's own help page.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8990/help/")]
        public string UserManualUrl
        {
            get { return (string)this["UserManualUrl"]; }
            set { this["UserManualUrl"] = value; }
        }
    }
}
