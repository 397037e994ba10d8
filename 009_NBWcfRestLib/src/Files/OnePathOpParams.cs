/*
 * Parses the path argument of a single-path file operation and accepts it only when it resolves
 * inside the base path.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    class OnePathOpParams : FileOpParams
    {
        public const string PathKey = "path";

        private readonly string _basePath;

        public OnePathOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            _basePath = basePath;
            WorkingPath = OptionalParam(PathKey);
            if (WorkingPath != null)
            {
                // Trim removes the listed characters only at both ends, and slashes are then
                // turned into backslashes, so docs/a.txt becomes docs\a.txt.
                WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
                WorkingPath = WorkingPath.Replace("/", "\\");
            }
        }

        public string WorkingPath { get; private set; }

        protected override bool IsValid
        {
            get
            {
                return UtilityFunctions.IsValidPathName(WorkingPath) && IsWithinBase(_basePath, WorkingPath);
            }
        }

        private static bool IsWithinBase(string basePath, string relativePath)
        {
            try
            {
                // With base C:\repo, root becomes C:\repo\, and the trailing separator stops a
                // sibling such as C:\repo2 from matching; ..\x resolves to C:\x and fails, while .
                // resolves to C:\repo and passes by the second test.
                string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(Path.Combine(root, relativePath));
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(full + Path.DirectorySeparatorChar, root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
