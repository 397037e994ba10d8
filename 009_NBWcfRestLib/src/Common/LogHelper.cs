/*
 * Appends timestamped lines to a per-day log file under C:\Log, and writes only when that folder
 * already exists. The formatting overload replaces null arguments and then passes the finished
 * text to the single-string overload, which does the file work.
 */
using System;
using System.IO;

namespace NBWcfRestLib.Common
{
    public static class LogHelper
    {
        //Log format control parm
        private const string parmFormat = "{0} | {1} ";
        private const string timeFormat = "yyyy/MM/dd HH:mm:ss fff";
        private const string dayFormat = "yyyyMMdd";

        //log file name and folder info
        private const string logFileName = @"MobileService.log";
        private const string logFolderName = "Log";
        private static string folderPath = "";

        public static void WriteLine(string format, params object[] args)
        {
            // Nulls are replaced inside the caller's own args array, so each null argument prints
            // as the word Null.
            CheckNullParms(args);
            WriteLine(string.Format(format, args));
        }

        public static void WriteLine(string info)
        {
            try
            {
                // The folder is never created here. If C:\Log is missing the line is dropped, and
                // any exception inside the try is swallowed, so logging never throws to the
                // caller.
                folderPath = Path.Combine(@"C:\", logFolderName);
                if (Directory.Exists(folderPath))
                {
                    // The day-format string is joined directly to MobileService.log with no
                    // separator, which gives one log file per calendar day.
                    string logFilePath = Path.Combine(folderPath, DateTime.Now.ToString(dayFormat) + logFileName);

                    string log = string.Format(parmFormat, DateTime.Now.ToString(timeFormat), info) + "\r\n";

                    File.AppendAllText(logFilePath, log);
                }
            }
            catch
            {
            }
        }

        private static void CheckNullParms(object[] args) 
        {
            for(int i = 0;i < args.Length;i++) 
            {
                if (null == args[i])
                    args[i] = "Null";            
            }
        }
    }
}
