/*
 * Writes log lines to the debug trace and, when a C:\Log folder already exists, appends them with
 * a millisecond timestamp to a per-day file named by the date followed by DasService.log. Any
 * exception raised while writing is swallowed, so a logging failure does not reach the caller. The
 * formatting overload replaces null arguments with the text Null before formatting.
 */
using System;
using System.Diagnostics;
using System.IO;
namespace Dalvetia.Dashboard.DiskEnumerationService
{
    public static class LogHelper
    {

        private const string parmFormat = "{0} | {1} ";

        private const string timeFormat = "yyyy/MM/dd HH:mm:ss fff";

        private const string dayFormat = "yyyyMMdd";

        private const string logFileName = "DasService.log";

        private const string logFolderName = "Log";

        private static string folderPath = "";

        public static void WriteLine(string format, params object[] args)
        {
            CheckNullParms(args);

            WriteLine(string.Format(format, args));
        }

        public static void WriteLine(string info)
        {
            try
            {
                Trace.WriteLine("check das: " + info);

                // Recomputed on every call; the folder is never created here, so without it only
                // the trace output is written.
                folderPath = Path.Combine(@"C:\", logFolderName);

                if (Directory.Exists(folderPath))
                {
                    //combine log file path
                    var logFilePath = Path.Combine(folderPath, string.Concat(DateTime.Now.ToString(dayFormat), logFileName));

                    //format content
                    string record = string.Format(parmFormat, DateTime.Now.ToString(timeFormat), info) + "\r\n";

                    File.AppendAllText(logFilePath, record);
                }
            }
            catch
            {
                //do not dump when logger error.
            }
        }

        /// <summary>
        /// 处理NULL参数
        /// </summary>
        /// <param name="args"></param>
        private static void CheckNullParms(object[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == null)
                {
                    // Changes the caller's array in place.
                    args[i] = "Null";
                }
            }
        }

    }
}
