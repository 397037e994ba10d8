using System;
using System.Diagnostics;
using System.Globalization;

namespace Utilities.Log
{
    /// <summary>
    /// The log of the dashboard side: each line goes, with its time, to the trace listeners that
    /// the program's config names.
    /// </summary>
    public static class Loger
    {
        /// <summary>
        /// Writes a message as it is.
        /// </summary>
        public static void Write(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ", CultureInfo.InvariantCulture) + message);
        }

        /// <summary>
        /// Writes a message, formatted with args when any are given.
        /// </summary>
        public static void WriteLine(string format, params object[] args)
        {
            Write(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Writes a detailed message, such as a whole reply.
        /// </summary>
        public static void WriteDetail(string message)
        {
            Write(message);
        }
    }
}
