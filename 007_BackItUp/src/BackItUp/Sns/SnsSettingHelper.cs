using System;
using System.Collections.Generic;
using System.IO;
using Dalvetia.Dashboard.Contract.DataItem;

namespace BackItUp.Sns
{
    /// <summary>
    /// Where the SNS work keeps its files, and the settings of each site.
    /// </summary>
    public static class SnsSettingHelper
    {
        private static readonly Dictionary<SnsSite, SnsSetting> settings = new Dictionary<SnsSite, SnsSetting>();

        /// <summary>
        /// The folder of the SNS work's own data, under the user's application data.
        /// </summary>
        private static string SNSDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dalvetia", "Dalvetia Dashboard 2.0", "SNS"); }
        }

        /// <summary>
        /// The folder of the records of transfers that ended while the dashboard was away.
        /// </summary>
        public static string SNSHistoryRecordPath
        {
            get { return Path.Combine(SNSDataPath, "History"); }
        }

        /// <summary>
        /// The folder of the transfers that were paused when the program ended.
        /// </summary>
        public static string SNSPauseTaskPath
        {
            get { return Path.Combine(SNSDataPath, "PausedTasks"); }
        }

        /// <summary>
        /// The folder of the times that the last transfers ended.
        /// </summary>
        public static string SNSLatestDateTimePath
        {
            get { return Path.Combine(SNSDataPath, "LatestDateTime"); }
        }

        /// <summary>
        /// The folder that files saved from the sites go to: "My Online Documents" in the user's
        /// documents.
        /// </summary>
        public static string GetMyOnlineDocumentsPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "My Online Documents");
        }

        /// <summary>
        /// The settings of a site, one shared object a site: the dashboard sets them, the workers
        /// read them.
        /// </summary>
        public static SnsSetting GetSetting(SnsSite site)
        {
            lock (settings)
            {
                SnsSetting setting;
                if (!settings.TryGetValue(site, out setting))
                {
                    setting = new SnsSetting();
                    settings[site] = setting;
                }
                return setting;
            }
        }
    }
}
