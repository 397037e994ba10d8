using Utilities.Log;

namespace UserDataCollection
{
    /// <summary>
    /// The user data collection's log: its lines go to the dashboard's log.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Writes a message, formatted with args when any are given.
        /// </summary>
        public static void WriteLine(string format, params object[] args)
        {
            Loger.WriteLine(format, args);
        }
    }
}
