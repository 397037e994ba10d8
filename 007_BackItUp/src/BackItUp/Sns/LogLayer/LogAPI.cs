using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace BackItUp.Sns.LogLayer
{
    /// <summary>
    /// The user's log of sharing and saving: lines are gathered after CreateUserLogFile and
    /// written to the log file when it is closed.
    /// </summary>
    public static class LogAPI
    {
        private const string DEFAULT_LOG_FILE_NAME = "SNS.log";

        private static readonly List<string> lines = new List<string>();
        private static string logFilePath;

        /// <summary>
        /// Opens the log file logFileName (SNS.log when empty) in the log folder of
        /// applicationName, under the user's application data. False when the folder cannot be
        /// made.
        /// </summary>
        public static bool CreateUserLogFile(string applicationName, string logFileName)
        {
            try
            {
                string path = GetUserLogFilePath(applicationName, logFileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                lock (lines)
                {
                    logFilePath = path;
                    lines.Clear();
                }
                return true;
            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine("LogAPI.CreateUserLogFile ex {0}", e);
                return false;
            }
        }

        /// <summary>
        /// The log file logFileName (SNS.log when empty) of applicationName: in its log folder
        /// under the user's application data.
        /// </summary>
        public static string GetUserLogFilePath(string applicationName, string logFileName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dalvetia", applicationName, "Log");
            return Path.Combine(folder, string.IsNullOrEmpty(logFileName) ? DEFAULT_LOG_FILE_NAME : logFileName);
        }

        /// <summary>
        /// Adds a line to the log, after the time when bAddTimeStamp is set; sourceFile and
        /// lineNumber tell where it came from for the program's own log. Returns 0, or -1 when no
        /// log file is open.
        /// </summary>
        public static int SetUserLog(string message, string sourceFile, int lineNumber, bool bAddTimeStamp)
        {
            lock (lines)
            {
                if (logFilePath == null)
                {
                    return -1;
                }
                lines.Add(bAddTimeStamp ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ", CultureInfo.InvariantCulture) + message : message);
            }
            Utilities.Log.Loger.WriteLine("LogAPI.SetUserLog {0}({1}): {2}", sourceFile, lineNumber, message);
            return 0;
        }

        /// <summary>
        /// Writes the gathered lines to the log file, after what it holds when isNeedAppendLog is
        /// set and in its place otherwise, and closes it. False when the file cannot be written.
        /// </summary>
        public static bool CloseLog(bool isNeedAppendLog)
        {
            lock (lines)
            {
                try
                {
                    if (logFilePath == null)
                    {
                        return false;
                    }
                    if (isNeedAppendLog)
                    {
                        File.AppendAllLines(logFilePath, lines);
                    }
                    else
                    {
                        File.WriteAllLines(logFilePath, lines);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Utilities.Log.Loger.WriteLine("LogAPI.CloseLog ex {0}", e);
                    return false;
                }
                finally
                {
                    lines.Clear();
                    logFilePath = null;
                }
            }
        }
    }
}
