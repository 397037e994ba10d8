/*
 * Converts a count of seconds since the Unix epoch into a UTC DateTime; for example, 86400 seconds
 * gives exactly one day past the epoch.
 */
using System;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    public class DateTimeHelper
    {
        private static DateTime utc1970 = new DateTime(1970, 1, 1, 0,0,0, DateTimeKind.Utc);

        public static DateTime UTC1970 { get { return utc1970; } }

        public static DateTime GetTimeFrom1970(long elapseSeconds)
        {
            TimeSpan elapseTime = TimeSpan.FromSeconds((double)elapseSeconds);

            DateTime time1970 = utc1970 + elapseTime;

            return time1970;
        }
    }
}
