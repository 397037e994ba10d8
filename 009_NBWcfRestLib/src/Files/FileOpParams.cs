/*
 * Turns a file request's query string or JSON body into a JsonData parameter set. From that set it
 * takes the device ID and, for metadata requests, a working path. The base constructor parses the
 * parameters first, so subclass constructors can read QueryParams. CheckValid then tests the
 * device ID before the subclass's IsValid rule. DevicePath joins the base URI and the device ID
 * into a per-device folder URI.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

using LitJson;

using NBWcfRestLib.Common;

namespace NBWcfRestLib.Files
{
    internal abstract class FileOpParams
    {
        public const string DeviceIDKey = "device_id";

        public static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

        protected abstract bool IsValid { get; }

        public JsonData QueryParams { get; private set; }

        /// <summary>
        /// Query parameters take precedence: a non-empty query string is copied key by key, and the
        /// body is read only when there is none. When both are absent the result is null.
        /// </summary>
        public static JsonData ParseParameters(NameValueCollection requestQueryParams, Stream requestBody = null)
        {
            JsonData result = null;
            if (requestQueryParams != null && requestQueryParams.Count > 0)
            {
                result = new JsonData();
                foreach (string key in requestQueryParams.AllKeys)
                {
                    result[key] = requestQueryParams[key];
                }
            }
            else if (requestBody != null)
            {
                StreamReader reader = new StreamReader(requestBody, Encoding.UTF8);
                char[] buffer = new char[Constant.MaxMessageSize];
                // A single Read of up to MaxMessageSize (1024) characters; the JSON parsed is
                // whatever that one call returns.
                int length = reader.Read(buffer, 0, Constant.MaxMessageSize);
                string requestContent = new string(buffer, 0, length);
                LogHelper.WriteLine("FileOpParams requestContent:{0}", requestContent);
                result = JsonMapper.ToObject(requestContent);
            }

            return result;
        }

        public FileOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
        {
            QueryParams = ParseParameters(requestQueryParams, requestBody);
            // The appended slash makes BasePath a folder URI, so DevicePath adds DeviceID below it
            // instead of replacing its last segment.
            BasePath = new Uri(basePath + "/");
            // A missing device_id key is caught and leaves DeviceID null, which CheckValid reports
            // as InvalidDeviceID.
            try
            {
                DeviceID = (string)QueryParams[DeviceIDKey];
                LogHelper.WriteLine("DeviceID:{0}", DeviceID);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {

            }

            // Trim cuts invalid file-name characters from both ends only, e.g. "/dev1/" becomes
            // "dev1"; any such characters inside the ID stay.
            if (DeviceID != null)
                DeviceID = DeviceID.Trim(InvalidFileNameChars);
        }

        public ErrorCode CheckValid()
        {
            if (string.IsNullOrWhiteSpace(DeviceID))
                return ErrorCode.InvalidDeviceID;

            if (!IsValid)
                return ErrorCode.InvalidParams;

            return ErrorCode.OK;
        }

        /// <summary>
        /// The parameter's value, or null when the request leaves it out.
        /// </summary>
        protected string OptionalParam(string key)
        {
            return QueryParams.ContainsKey(key) ? (string)QueryParams[key] : null;
        }

        public string DeviceID { get; protected set; }

        public Uri BasePath { get; private set; }

        public Uri DevicePath
        {
            get
            {
                // e.g. BasePath ".../files/" and DeviceID "dev1" give ".../files/dev1/".
                return new Uri(BasePath, DeviceID + "/");
            }
        }
    };

    internal class MetaDataOpParams : FileOpParams
    {
        public const string PathKey = "path";
        public const string ListKey = "list";

        public MetaDataOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            // Normalizes to a relative backslash path, e.g. "/docs/a.txt" becomes "docs\a.txt". A
            // failed lookup is logged and leaves WorkingPath null.
            try
            {
                WorkingPath = (string)QueryParams[PathKey];
                if (WorkingPath != null)
                {
                    WorkingPath = WorkingPath.TrimStart('/');
                    WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
                    WorkingPath = WorkingPath.Replace("/", "\\");
                }
            }
            catch (System.Exception e)
            {
                LogHelper.WriteLine("MetaDataOpParams Error: {0}", e);
            }

            try
            {
                // Any casing of "true" sets IsList; a missing key ends in the empty catch, so
                // IsList stays false.
                IsList = string.Equals((string)QueryParams[ListKey], "true", System.StringComparison.CurrentCultureIgnoreCase);
            }
            catch (System.Exception)
            {

            }

        }

        public string WorkingPath { get; private set; }
        public bool IsList { get; private set; }

        protected override bool IsValid
        {
            get { return UtilityFunctions.IsValidPathName(WorkingPath); }
        }
    }




}
