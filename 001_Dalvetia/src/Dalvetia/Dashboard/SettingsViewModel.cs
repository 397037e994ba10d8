using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.Resource;
using Ellemex.BackItUp.ViewModels;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The dashboard's settings as the settings page and the other pages use them: the features,
    /// the updates, the download folder of saved files, the log and sharing, read from the
    /// user's settings file at first use and written back by Save. Without a file, every feature
    /// is turned on.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        private static SettingsViewModel instance;

        private readonly string settingsPath;
        private string lastBackupTime;
        private string lastSyncTime;

        private SettingsViewModel(string settingsPath)
        {
            this.settingsPath = settingsPath;
            LogSettings = new LogSettings();
        }

        /// <summary>
        /// The settings of the user (%APPDATA%\Dalvetia\Dalvetia Dashboard 2.0\Files\Settings.xml),
        /// read at first use. The instance stands before the file is read, as the settings'
        /// setters ask it whether they are being read.
        /// </summary>
        public static SettingsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingsViewModel(Path.Combine(UtilityFunctions.GetAppDataFolder(), StringConstant.SETTING_PATH, StringConstant.SettingsXmlFileName));
                    instance.Load();
                }
                return instance;
            }
        }

        /// <summary>Which features are turned on, and the language and country.</summary>
        public FeturesSettings FeturesSettings { get; private set; }

        /// <summary>The updates: the versions offered and ignored.</summary>
        public UpdateSettings UpdateSettings { get; private set; }

        /// <summary>Where files saved from the social sites go.</summary>
        public SaveSettings SaveSettings { get; private set; }

        /// <summary>The activity log that the settings page shows.</summary>
        public LogSettings LogSettings { get; private set; }

        /// <summary>The settings of sharing to the social sites.</summary>
        public ShareSettings ShareSettings { get; private set; }

        /// <summary>
        /// The devices whose hidden and default marks the device settings set: the device list's.
        /// </summary>
        public IEnumerable<IDeviceData> DeviceDescriptions
        {
            get { return DeviceManager.DeviceListView; }
        }

        /// <summary>
        /// Whether the settings are being read from the file; setters then store their value
        /// without acting on it.
        /// </summary>
        public bool IsDeserializing { get; private set; }

        /// <summary>When the last backup ran, as the Backup tile shows it.</summary>
        public string LastBackupTime
        {
            get { return lastBackupTime; }
            set { lastBackupTime = value; OnPropertyChanged("LastBackupTime"); }
        }

        /// <summary>When the last sync ran, as the Sync tile shows it.</summary>
        public string LastSyncTime
        {
            get { return lastSyncTime; }
            set { lastSyncTime = value; OnPropertyChanged("LastSyncTime"); }
        }

        /// <summary>
        /// Writes the settings to the user's settings file.
        /// </summary>
        public void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(settingsPath));
                var file = new SettingsFile
                {
                    FeturesSettings = FeturesSettings,
                    UpdateSettings = UpdateSettings,
                    SaveSettings = SaveSettings,
                    ShareSettings = ShareSettings
                };
                using (var stream = File.Create(settingsPath))
                {
                    new XmlSerializer(typeof(SettingsFile)).Serialize(stream, file);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("Settings not saved to {0}: {1}", settingsPath, ex.Message);
            }
        }

        private void Load()
        {
            SettingsFile file = null;
            IsDeserializing = true;
            try
            {
                if (File.Exists(settingsPath))
                {
                    using (var stream = File.OpenRead(settingsPath))
                    {
                        file = (SettingsFile)new XmlSerializer(typeof(SettingsFile)).Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("Settings not read from {0}: {1}", settingsPath, ex.Message);
            }
            finally
            {
                IsDeserializing = false;
            }

            if (file == null || file.FeturesSettings == null)
            {
                file = file ?? new SettingsFile();
                file.FeturesSettings = new FeturesSettings
                {
                    IsSupportProtectFeature = true,
                    IsSupportSyncFeature = true,
                    IsSupportSocialFeature = true,
                    IsSupportCloudFeature = true,
                    IsSupportMobileBackupFeature = true
                };
            }

            FeturesSettings = file.FeturesSettings;
            FillChoices(FeturesSettings);
            UpdateSettings = file.UpdateSettings ?? new UpdateSettings();
            SaveSettings = file.SaveSettings ?? new SaveSettings();
            ShareSettings = file.ShareSettings ?? new ShareSettings();
        }

        /// <summary>
        /// The choices that the settings page offers: the languages (in the order of their
        /// codes), the countries, and on and off for the protect and social features.
        /// </summary>
        private static void FillChoices(FeturesSettings features)
        {
            features.LanguageStrings = new ObservableCollection<string>(UtilityFunctions.GetLanguageNames());
            features.CountryStrings = new ObservableCollection<string>(CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(culture => new RegionInfo(culture.Name).EnglishName).Distinct().OrderBy(name => name));
            string[] onOff = { UtilityFunctions.LoadString("IDS_SETTING_FEATURE_ON"), UtilityFunctions.LoadString("IDS_SETTING_FEATURE_OFF") };
            features.BackupCtrlStrings = new ObservableCollection<string>(onOff);
            features.SocialNetworkCtrlStrings = new ObservableCollection<string>(onOff);
        }

        /// <summary>
        /// The settings file's content.
        /// </summary>
        [XmlRoot("Settings")]
        public class SettingsFile
        {
            /// <summary>Which features are turned on.</summary>
            public FeturesSettings FeturesSettings { get; set; }

            /// <summary>The updates.</summary>
            public UpdateSettings UpdateSettings { get; set; }

            /// <summary>Where saved files go.</summary>
            public SaveSettings SaveSettings { get; set; }

            /// <summary>The settings of sharing.</summary>
            public ShareSettings ShareSettings { get; set; }
        }
    }
}
