/*
 * Moves or renames a file or folder between two paths given relative to the device root.
 * CanPerform refuses identical paths, paths resolving outside the root, a missing source or an
 * existing target. PerformOperation creates the target's parent folder first, then moves a
 * directory with Directory.Move or a file with File.Move.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class MoveFileOperator : FileOperator
    {
        public MoveFileOperator(TwoPathOpParams theParams)
            : base(theParams)
        {
            FromFullPath = Path.Combine(DeviceRootFullPath, theParams.FromPath);
            ToFullPath = Path.Combine(DeviceRootFullPath, theParams.ToPath);
        }

        public string FromFullPath { get; private set; }
        public string ToFullPath { get; private set; }

        public bool IsSourceExist
        {
            get { return UtilityFunctions.PathExists(FromFullPath); }
        }

        public bool IsTargetExist
        {
            get { return UtilityFunctions.PathExists(ToFullPath); }
        }

        public bool IsDir
        {
            get { return UtilityFunctions.IsDir(FromFullPath); }
        }

        public override bool CanPerform
        {
            get
            {
                // Because the comparison ignores case, a rename that only changes letter case is
                // refused.
                if (string.Compare(FromFullPath, ToFullPath, true) == 0) return false;
                if (!IsInsideDeviceRoot(FromFullPath) || !IsInsideDeviceRoot(ToFullPath)) return false;
                return IsSourceExist && !IsTargetExist;
            }
        }

        private bool IsInsideDeviceRoot(string fullPath)
        {
            try
            {
                // An empty root means the current directory, and the appended separator stops a
                // sibling folder whose name starts with the root's name from passing.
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

        /// <summary>
        /// The root check is repeated here because callers may skip CanPerform. Every failure after
        /// that check is traced, and the method then returns false.
        /// </summary>
        public override bool PerformOperation()
        {
            if (!IsInsideDeviceRoot(FromFullPath) || !IsInsideDeviceRoot(ToFullPath)) return false;
            try
            {
                var toPath = Path.GetDirectoryName(ToFullPath);
                // The parent folder is created first because both Move calls fail when the
                // target's parent is missing.
                UtilityFunctions.CreateDirectory(toPath);
                if (IsDir)
                {
                    // An existing target directory is removed first. The non-recursive Delete
                    // throws when that directory has contents, which ends in false through the
                    // catch.
                    if (Directory.Exists(ToFullPath))
                        Directory.Delete(ToFullPath);
                    Directory.Move(FromFullPath, ToFullPath);
                }
                else
                {
                    if (Directory.Exists(ToFullPath))
                        Directory.Delete(ToFullPath);
                    File.Move(FromFullPath, ToFullPath);
                }

            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e);
                return false;
            }
            return true;
        }
    }
}
