using System;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// Where an error came from.
    /// </summary>
    public enum ErrorType
    {
        Web,
        UploadError
    }

    /// <summary>
    /// The error codes that the dashboard tells apart.
    /// </summary>
    public enum ErrorCode
    {
        OK = ErrorInfo.ErrorCodeSuccess,
        EAuth,
        EInvalidImageType
    }

    /// <summary>
    /// The error of a file, a login or a logout, as the site's plug-in reported it.
    /// </summary>
    [Serializable]
    public class ErrorInfo
    {
        /// <summary>
        /// The code of no error.
        /// </summary>
        public const int ErrorCodeSuccess = 0;

        /// <summary>
        /// Where the error came from.
        /// </summary>
        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// The error's code; ErrorCodeSuccess when there was none.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// The plug-in's text of the error.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The code as the dashboard's ErrorCode.
        /// </summary>
        public ErrorCode ToErrorCodeEnum()
        {
            return (ErrorCode)ErrorCode;
        }
    }
}
