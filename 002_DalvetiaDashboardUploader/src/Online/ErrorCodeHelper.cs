using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Online
{
    /// <summary>
    /// Turns the SNS plug-in's error codes into the codes of ErrorInfo.
    /// </summary>
    public static class ErrorCodeHelper
    {
        /// <summary>
        /// The code of ErrorInfo for the plug-in's code of an error of the given type: the
        /// plug-in reports the codes that the dashboard tells apart (0 for none), so the code is
        /// kept for either type.
        /// </summary>
        public static int ToErrorCode(ErrorType errorType, int pluginErrorCode)
        {
            return pluginErrorCode;
        }
    }
}
