/*
 * Writes diagnostic lines to Trace, prefixed "check das: ", and appends them with a millisecond
 * timestamp to a daily file in C:\Log. The folder is never created here, so file output happens
 * only when C:\Log already exists, and every failure inside WriteLine is swallowed.
 */
using System;
using System.IO;

namespace Dalvetia.Dashboard.DevMngService
{
    public static class LogHelper
    {
        private static string folderPath = "";
        private const string parmFormat = "{0} | {1} ";
        private const string timeFormat = "yyyy/MM/dd HH:mm:ss fff";
        private const string dayFormat = "yyyyMMdd";
        private const string logFileName = "DasService.log";
        private const string logFolderName = "Log";
        public static void WriteLine(string format, params object[] args)
        {
            CheckNullParms(args);
            WriteLine(string.Format(format, args));
        }


        public static void WriteLine(string info)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("check das: "  + info);
                folderPath = Path.Combine(@"C:\", logFolderName);
                if (Directory.Exists(folderPath))
                {
                    // The file name is the day in yyyyMMdd form joined directly to DasService.log,
                    // so each day gets its own file.
                    string filePath = Path.Combine(folderPath, DateTime.Now.ToString(dayFormat) + logFileName);
                    string logInfo = string.Format(parmFormat, DateTime.Now.ToString(timeFormat), info) + "\r\n";
                    File.AppendAllText(filePath, logInfo);
                }
            }
            catch { }
        }
        /// <summary>
        /// Nulls are replaced in the caller's params array itself, so string.Format prints "Null"
        /// instead of an empty field.
        /// </summary>
        private static void CheckNullParms(object[] args)
        {
            for (var index = 0; index < args.Length; index++)
            {
                if (args[index] == null)
                {
                    args[index] = "Null";
                }
            }
        }

    }
}
