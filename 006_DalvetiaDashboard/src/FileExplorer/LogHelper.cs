using System;
using Utilities.Log;

namespace Dalvetia.Dashboard.FileExplorer
{
    /// <summary>
    /// The file explorer's log: its lines go to the dashboard's log.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Writes a message, formatted with args when any are given.
        /// </summary>
        public static void Log(string format, params object[] args)
        {
            Loger.WriteLine(format, args);
        }

        /// <summary>
        /// Writes an exception with its stack.
        /// </summary>
        public static void Log(Exception ex)
        {
            Loger.WriteLine(ex.ToString());
        }
    }
}
