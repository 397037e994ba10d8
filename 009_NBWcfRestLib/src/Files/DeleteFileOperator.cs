/*
 * Deletes one file or directory named by a path relative to the device root. The combined path
 * must resolve inside that root and must exist. CanPerform holds both checks, and PerformOperation
 * runs them again before deleting.
 */
using System;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class DeleteFileOperator : FileOperator
    {
        public DeleteFileOperator(OnePathOpParams theParams) : base(theParams)
        {
            DeletingFullPath = Path.Combine(DeviceRootFullPath, theParams.WorkingPath);
        }

        public string DeletingFullPath { get; private set; }
        public bool IsPathExist
        {
            get { return UtilityFunctions.PathExists(DeletingFullPath); }
        }

        public override bool CanPerform
        {
            get { return IsInsideDeviceRoot(DeletingFullPath) && IsPathExist; }
        }

        private bool IsInsideDeviceRoot(string fullPath)
        {
            try
            {
                // Same root resolution as the copy and move operators: an empty root means the
                // current directory, and the added separator stops prefix matches on sibling
                // folder names.
                var root = Path.GetFullPath(string.IsNullOrEmpty(DeviceRootFullPath) ? "." : DeviceRootFullPath);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool PerformOperation()
        {
            if (!CanPerform) return false;
            try
            {
                if (UtilityFunctions.IsDir(DeletingFullPath))
                {
                    // The recursive delete removes the directory together with all of its
                    // contents.
                    Directory.Delete(DeletingFullPath, true);
                }
                else
                {
                    File.Delete(DeletingFullPath);
                }
                return true;
            }
            catch (IOException)
            {

                // Only IOException becomes false; other exceptions, such as access denial, pass to
                // the caller.
                return false;
            }
        }
    }
}
