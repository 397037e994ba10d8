/*
 * Parses the query of a chunk-upload commit request into a working path and an upload ID. The
 * request is valid only when the path passes the path-name check and the upload ID holds
 * non-whitespace text.
 */
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class CommitChunkUploadParams : FileOpParams
    {
        public const string PathKey = "path";
        public const string UploadIdKey = "upload_id";

        public CommitChunkUploadParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            WorkingPath = OptionalParam(PathKey);
            UploadID = OptionalParam(UploadIdKey);
            // Trim removes those characters only from the two ends, not from inside the path.
            if (WorkingPath != null)
                WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
        }

        public string WorkingPath { get; private set; }
        public string UploadID { get; private set; }

        protected override bool IsValid
        {
            get { return UtilityFunctions.IsValidPathName(WorkingPath) && !string.IsNullOrWhiteSpace(UploadID); }
        }
    }
}
