/*
 * Copies a file or a whole folder tree between two paths given relative to the device root. The
 * constructor joins both relative paths onto that root. CanPerform refuses identical paths, paths
 * that resolve outside the root, a missing source or an existing target. PerformOperation repeats
 * the root check, then does a folder copy or a file copy depending on whether the source is a
 * directory.
 */
using System;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class CopyFileOperator: FileOperator
    {
        public CopyFileOperator(TwoPathOpParams theParams)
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
            get { return Directory.Exists(FromFullPath); }
        }

        public override bool CanPerform
        {
            get
            {
                // Same-path copies are refused before any disk access, and the comparison ignores
                // case, so "A.txt" and "a.txt" count as the same path.
                if (string.Compare(FromFullPath, ToFullPath, true) == 0) return false;
                if (!IsInsideDeviceRoot(FromFullPath) || !IsInsideDeviceRoot(ToFullPath)) return false;
                return this.IsSourceExist && !this.IsTargetExist;
            }
        }

        private bool IsInsideDeviceRoot(string fullPath)
        {
            try
            {
                // An empty root falls back to the current directory. The added trailing separator
                // stops a sibling such as C:\rootX from matching the root C:\root.
                var root = Path.GetFullPath(string.IsNullOrEmpty(DeviceRootFullPath) ? "." : DeviceRootFullPath);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // If either path cannot be resolved, for example because it holds invalid
                // characters, it counts as outside the root.
                return false;
            }
        }

        public override bool PerformOperation()
        {
            if (!IsInsideDeviceRoot(FromFullPath) || !IsInsideDeviceRoot(ToFullPath)) return false;
            if (IsDir)
                return CopyFolder(FromFullPath, ToFullPath);
            return CopyFile(FromFullPath, ToFullPath);
        }

        public static bool CopyFile(string fromPath, string toPath)
        {
            var fileInfo = new FileInfo(fromPath);
            try
            {
                // Overwrite is off, so an existing target raises IOException and the copy reports
                // false; other exception types are not caught here.
                fileInfo.CopyTo(toPath ,false);
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        private bool CopyFolder(string fromPath, string toPath)
        {
            var sourceDir = new DirectoryInfo(fromPath);
            var targetDir = UtilityFunctions.CreateDirectory(toPath);
            string targetPath = targetDir.FullName;
            DirectoryInfo[] cSubDirs = sourceDir.GetDirectories();

            foreach (DirectoryInfo subdir in cSubDirs)
            {
                // Skips the subfolder that is the copy target itself, so copying a folder into its
                // own subtree does not recurse into the copy being built.
                if (string.Compare(subdir.FullName.TrimEnd(Path.DirectorySeparatorChar),
                        Path.GetFullPath(ToFullPath).TrimEnd(Path.DirectorySeparatorChar), true) == 0) continue;
                CopyFolder(subdir.FullName, Path.Combine(targetPath, subdir.Name));
            }

            FileInfo[] cFiles = sourceDir.GetFiles();

            foreach (FileInfo file in cFiles)
            {
                CopyFile(file.FullName, Path.Combine(targetPath, file.Name));
            }
            return true;
        }
    }
}
