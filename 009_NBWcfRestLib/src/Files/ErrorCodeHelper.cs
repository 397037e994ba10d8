/*
 * Translates the service's ErrorCode values into HTTP status codes through one process-wide lookup
 * table. WriteWebResponse sets only the status code on the response, and codes missing from the
 * table fall back to 500.
 */
using System.Collections.Generic;
using System.Net;

namespace NBWcfRestLib.Files
{
    internal class ErrorCodeHelper
    {
        private Dictionary<ErrorCode, HttpStatusCode> ErrorCodeMap;

        /// <summary>
        /// Built by the static initializer, so the table is filled before Instance first returns.
        /// </summary>
        private static readonly ErrorCodeHelper instance = new ErrorCodeHelper();

        public static ErrorCodeHelper Instance
        {
            get { return ErrorCodeHelper.instance; }
        }

        private ErrorCodeHelper()
        {
            // Several codes share a status: invalid params, id, offset, expired and bad request
            // all give 400, and already-exists and forbidden both give 403. The last three entries
            // are cast from the plain integers 506, 507 and 508.
            ErrorCodeMap = new Dictionary<ErrorCode, HttpStatusCode>{
                {ErrorCode.OK,                      HttpStatusCode.OK}, 
                {ErrorCode.InvalidParams,           HttpStatusCode.BadRequest}, 
                {ErrorCode.InvalidId,               HttpStatusCode.BadRequest},
                {ErrorCode.InvalidOffest,           HttpStatusCode.BadRequest},
                {ErrorCode.Expired,                 HttpStatusCode.BadRequest},
                {ErrorCode.NotFound,                HttpStatusCode.NotFound}, 
                {ErrorCode.AlreadyExists,           HttpStatusCode.Forbidden},  
                {ErrorCode.Forbidden,               HttpStatusCode.Forbidden}, 
                {ErrorCode.BadRequest,              HttpStatusCode.BadRequest},
                {ErrorCode.Busy,                    HttpStatusCode.ServiceUnavailable}, 
                {ErrorCode.BasePathNotSet,          HttpStatusCode.ServiceUnavailable}, 
                {ErrorCode.TargetNoEnoughFreeSpace, HttpStatusCode.RequestEntityTooLarge},
                {ErrorCode.Unknown,                 HttpStatusCode.InternalServerError},
                {ErrorCode.ReadAccessDeny,          HttpStatusCode.HttpVersionNotSupported},
                {ErrorCode.WriteAccessDeny,         (HttpStatusCode)506},
                {ErrorCode.DalvetiaUserNotLogin,     (HttpStatusCode)507},
                {ErrorCode.DalvetiaDeviceUnavailable,(HttpStatusCode)508},
            };
        }

        public void WriteWebResponse(NBNetworkLib.IListenerResponse response, ErrorCode code, string message = null)
        {
            // ContainsKey guards the indexer, which would throw for an unmapped code.
            if (ErrorCodeMap.ContainsKey(code))
            {
                response.StatusCode = ErrorCodeMap[code];
                return;
            }
            response.StatusCode = HttpStatusCode.InternalServerError;
        }
    }
}
