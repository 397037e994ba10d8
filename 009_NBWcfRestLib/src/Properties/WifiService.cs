using System.Configuration;

namespace NBWcfRestLib.Properties
{
    /// <summary>
    /// The Wi-Fi backup service's settings: the backup target folder and the serial number of the
    /// DAS it is on, kept per user across restarts, and the name of the target's temporary folder.
    /// </summary>
    public sealed class WifiService : ApplicationSettingsBase
    {
        private static readonly WifiService defaultInstance = (WifiService)Synchronized(new WifiService());

        /// <summary>
        /// The one instance the service reads and saves.
        /// </summary>
        public static WifiService Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The folder that the phone's files go to; empty until the dashboard sets it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TargetPath
        {
            get { return (string)this["TargetPath"]; }
            set { this["TargetPath"] = value; }
        }

        /// <summary>
        /// The serial number of the DAS that holds the target folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DasSerialNum
        {
            get { return (string)this["DasSerialNum"]; }
            set { this["DasSerialNum"] = value; }
        }

        /// <summary>
        /// The name of the folder under the target that holds chunked uploads; empty takes the
        /// service's default.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string TempFolderName
        {
            get { return (string)this["TempFolderName"]; }
        }
    }
}
