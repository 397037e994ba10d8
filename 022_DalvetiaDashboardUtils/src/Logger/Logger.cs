using System;
using log4net;

namespace Dalvetia.Dashboard.Utils.Logger
{
    /// <summary>
    /// Writes to the log4net logger named after T, as the program's config sets log4net up.
    /// </summary>
    public class Logger<T> : ILogger<T>
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(T));

        /// <summary>
        /// Writes the message at the Info level.
        /// </summary>
        public void Info(Func<string> message)
        {
            if (_log.IsInfoEnabled)
            {
                _log.Info(message());
            }
        }

        /// <summary>
        /// Writes the message at the Debug level.
        /// </summary>
        public void Debug(Func<string> message)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(message());
            }
        }

        /// <summary>
        /// Writes the message and the exception at the Error level.
        /// </summary>
        public void Error(Func<string> message, Exception exception)
        {
            if (_log.IsErrorEnabled)
            {
                _log.Error(message(), exception);
            }
        }
    }
}
