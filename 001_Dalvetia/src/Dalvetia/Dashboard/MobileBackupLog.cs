using System.Collections.Generic;
using BackItUp.Sns.LogLayer;
using Dalvetia.Dashboard.DateModel;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Writes a cloud plan's download run (the MobileBackupLogParm that the cloud downloader
    /// publishes) to the user's activity log, as the sharing and saving runs are written: the
    /// title, from where to where, when it started, and how it ended.
    /// </summary>
    public class MobileBackupLog
    {
        private const string CONST_LOG_SPACE = "  ";

        private static MobileBackupLog instance;

        /// <summary>
        /// The log of the mobile backup.
        /// </summary>
        public static MobileBackupLog Instance
        {
            get { return instance ?? (instance = new MobileBackupLog()); }
        }

        /// <summary>
        /// Writes the run's lines.
        /// </summary>
        public void Write(MobileBackupLogParm parm)
        {
            string start = parm.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE;
            string result = parm.FailFilesList.Count == 0
                ? string.Format(UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_LOG_SUCCESS"), parm.SuccessFilesCount, parm.NewFilesCount)
                : string.Format(UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_LOG_FAILED"), parm.FailFilesList.Count, parm.FailReason);
            List<string> logs = new List<string>
            {
                start + UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_TITLE"),
                start + string.Format(UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_FULL_TITLE_VIA"), parm.PhoneName, parm.DASName, parm.CloudName),
                start + string.Format(UtilityFunctions.LoadString("IDS_LOG_START_DATE"), parm.StartTime.ToString("MM/dd/yy")),
                parm.EndTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + result
            };

            LogWrap logWrap = new LogWrap();
            logWrap.Init();
            foreach (string log in logs)
            {
                logWrap.SetUserLog(log, GetType().Name, -1, false);
            }
            logWrap.Uninit();
        }
    }
}
