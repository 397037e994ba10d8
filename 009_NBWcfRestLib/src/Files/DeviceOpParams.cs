/*
 * Wraps a request whose only checked value is the device ID; the request is valid when that ID
 * passes the path-name check.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class DeviceOpParams : FileOpParams
    {
        public DeviceOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            if (String.IsNullOrWhiteSpace(DeviceID))
                return;
        }


        protected override bool IsValid
        {
            get { return UtilityFunctions.IsValidPathName(DeviceID); }
        }
    }
}
