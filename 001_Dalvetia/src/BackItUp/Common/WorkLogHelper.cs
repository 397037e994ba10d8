using System;
using System.IO;
using BackItUp.Sns.LogLayer;
using Utilities.Log;

namespace BackItUp.Common
{
    /// <summary>
    /// The user's activity log, which the settings' log tab shows: the log file that LogWrap
    /// writes the share, save and mobile backup runs to.
    /// </summary>
    public static class WorkLogHelper
    {
        /// <summary>
        /// The log's text; empty when there is no log yet or it can't be read.
        /// </summary>
        public static string GetContent()
        {
            LogWrap log = new LogWrap();
            string path = LogAPI.GetUserLogFilePath(log.ApplicationName, log.LogFileName);
            try
            {
                return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            }
            catch (IOException e)
            {
                Loger.WriteLine("WorkLogHelper.GetContent {0}: {1}", path, e.Message);
                return string.Empty;
            }
        }
    }
}
