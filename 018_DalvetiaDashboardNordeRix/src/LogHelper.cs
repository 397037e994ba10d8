/*
 * Appends timestamped lines to a daily log file, but only when the folder C:\Log already exists;
 * otherwise messages are dropped. Every error is swallowed, so logging never disturbs the caller.
 */
using System;
using System.IO;

namespace Dalvetia.Dashboard.NordeRix
{
    public static class LogHelper
    {
        private const string parmFormat = "{0} | {1} ";
        private const string timeFormat = "yyyy/MM/dd HH:mm:ss fff";
        private const string dayFormat = "yyyyMMdd";
        private const string logFileName = "MobileService.log";
        private const string logFolderName = "Log";
        private static string folderPath = "";

        public static void WriteLine(string format, params object[] args) {

            // Null arguments are replaced with "Null" in the caller's own array before formatting.
            CheckNullParms(args);
            WriteLine(string.Format(format, args));
        }

        public static void WriteLine(string info)
        {
            try
            {
                folderPath = Path.Combine("C:\\", logFolderName);
                if (Directory.Exists(folderPath))
                {
                    // The file name is the day as yyyyMMdd followed by MobileService.log, so each
                    // day gets its own file.
                    string logFullPath = Path.Combine(folderPath, DateTime.Now.ToString(dayFormat) + logFileName);
                    // Each line is the time with milliseconds, a pipe, then the message, ending in
                    // CRLF.
                    string message = string.Format(parmFormat, DateTime.Now.ToString(timeFormat), info) + "\r\n";
                    File.AppendAllText(logFullPath, message);
                }
            }
            catch {
            }
        }

        private static void CheckNullParms(object[] args) {

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == null)
                {
                    args[i] = "Null";
                }
            }
        }
    }
}
