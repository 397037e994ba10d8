using System;

namespace Dalvetia.Dashboard.Utils.Logger
{
    /// <summary>
    /// The service side's log for the class T; each message is built only when its level is on.
    /// </summary>
    public interface ILogger<T>
    {
        /// <summary>
        /// Writes the message at the Info level.
        /// </summary>
        void Info(Func<string> message);

        /// <summary>
        /// Writes the message at the Debug level.
        /// </summary>
        void Debug(Func<string> message);

        /// <summary>
        /// Writes the message and the exception at the Error level.
        /// </summary>
        void Error(Func<string> message, Exception exception);
    }
}
