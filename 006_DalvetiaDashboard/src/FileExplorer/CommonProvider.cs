using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Dalvetia.Dashboard.FileExplorer;
using Dalvetia.Dashboard.FileExplorer.Shell;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The file explorer's helpers: tests of lists and strings, comparisons of paths, drives,
    /// the attribute filter of listed entries, and the shell's icons and type names.
    /// </summary>
    public static class CommonProvider
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_TYPENAME = 0x400;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Set while the explorer is closing, so that its background walks stop.
        /// </summary>
        public static bool IsExplorerExit { get; set; }

        /// <summary>Whether the list is null or empty.</summary>
        public static bool IsNull<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>Whether the list holds at least one item.</summary>
        public static bool IsNotNull<T>(this IEnumerable<T> source)
        {
            return !IsNull(source);
        }

        /// <summary>Whether the text is null or empty.</summary>
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>Whether source contains value, ignoring case.</summary>
        public static bool IsContains(string source, string value)
        {
            return source != null && value != null && source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Whether the list holds value, ignoring case.</summary>
        public static bool IsContains(IEnumerable<string> items, string value)
        {
            return items != null && items.Any(o => IsEqual(o, value));
        }

        /// <summary>Whether the two texts are equal, ignoring case.</summary>
        public static bool IsEqual(string left, string right)
        {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the two paths name the same place: case and trailing separators aside
        /// ("C:\Data\" and "c:\data" are equal).
        /// </summary>
        public static bool IsPathEqual(string left, string right)
        {
            if (left == null || right == null)
            {
                return left == right;
            }
            return IsEqual(left.TrimEnd('\\', '/'), right.TrimEnd('\\', '/'));
        }

        /// <summary>
        /// Whether top is a folder above sub ("C:\Data" above "C:\Data\Photos"; not above
        /// "C:\Database", nor above itself).
        /// </summary>
        public static bool CheckIsTopLevel(string top, string sub)
        {
            if (string.IsNullOrEmpty(top) || string.IsNullOrEmpty(sub) || sub.Length <= top.Length)
            {
                return false;
            }
            if (!sub.StartsWith(top, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            char last = top[top.Length - 1];
            char next = sub[top.Length];
            return last == '\\' || last == '/' || next == '\\' || next == '/';
        }

        /// <summary>Whether the path is a shell parsing name ("::{...}") rather than a disk path.</summary>
        public static bool IsShellPath(string path)
        {
            return path != null && path.StartsWith("::", StringComparison.Ordinal);
        }

        /// <summary>
        /// Whether a listed entry is shown: hidden and system entries, and entries whose
        /// attributes can't be read, are left out; an entry that isn't on disk (a backup's) stays.
        /// </summary>
        public static bool CheckFileAttributes(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            try
            {
                FileAttributes attributes = File.GetAttributes(path);
                return (attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0;
            }
            catch (FileNotFoundException)
            {
                return true;
            }
            catch (DirectoryNotFoundException)
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the path exists, waiting at most seconds (an unreachable network drive can
        /// hang); null when the time ran out.
        /// </summary>
        public static bool? CheckPathExistWithTimeout(string path, double seconds)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            Task<bool> check = Task.Run(() => Directory.Exists(path) || File.Exists(path));
            if (check.Wait(TimeSpan.FromSeconds(seconds)))
            {
                return check.Result;
            }
            return null;
        }

        /// <summary>The type of the drive that holds path; null when it can't be read.</summary>
        public static DriveType? GetDriveType(string path)
        {
            try
            {
                return new DriveInfo(Path.GetPathRoot(path)).DriveType;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The file system (NTFS, FAT32...) of the drive that holds path; null when it can't be read.</summary>
        public static string GetDriveFormat(string path)
        {
            try
            {
                return new DriveInfo(Path.GetPathRoot(path)).DriveFormat;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The disk paths beneath a shell item: its items that have a path, and those beneath
        /// its virtual items.
        /// </summary>
        public static List<string> GetShellSubPaths(DataSourceShell shell)
        {
            var paths = new List<string>();
            if (shell == null)
            {
                return paths;
            }
            foreach (var sub in shell.GetSubItems(true))
            {
                if (IsNullOrEmpty(sub.Path))
                {
                    paths.AddRange(GetShellSubPaths(sub));
                }
                else
                {
                    paths.Add(sub.Path);
                }
            }
            return paths;
        }

        /// <summary>
        /// The shell's small icon of the file or folder on disk, and its type name; null (and an
        /// empty type) when the shell can't give them.
        /// </summary>
        public static Icon LoadFileInfo(string path, out string typeName)
        {
            return GetFileInfo(path, 0, SHGFI_ICON | SHGFI_SMALLICON | SHGFI_TYPENAME, out typeName);
        }

        /// <summary>
        /// The shell's small icon of a file or folder with these attributes and path's extension,
        /// whether or not path exists; null when the shell can't give it.
        /// </summary>
        public static Icon LoadFileInfo(string path, FileAttributes attributes)
        {
            string typeName;
            return GetFileInfo(path, (uint)attributes, SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES, out typeName);
        }

        private static Icon GetFileInfo(string path, uint attributes, uint flags, out string typeName)
        {
            typeName = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            try
            {
                SHFILEINFO info = new SHFILEINFO();
                if (SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(info), flags) == IntPtr.Zero || info.hIcon == IntPtr.Zero)
                {
                    return null;
                }
                typeName = info.szTypeName;
                Icon icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
                DestroyIcon(info.hIcon);
                return icon;
            }
            catch (Exception ex)
            {
                LogHelper.Log("LoadFileInfo({0}): {1}", path, ex.Message);
                return null;
            }
        }
    }
}
