using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Dalvetia.Dashboard.FileExplorer.Shell
{
    /// <summary>
    /// An item of the shell's namespace as the explorer walks it: the desktop (the item that the
    /// parameterless constructor makes), the computer with its drives, and the folders and files
    /// on disk. Virtual items have a parsing name ("::{...}") and no path.
    /// </summary>
    public class DataSourceShell : IDisposable
    {
        /// <summary>The parsing name of the computer, which holds the drives.</summary>
        public const string ComputerParsingName = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";

        private readonly bool isDesktop;
        private readonly bool isFolder;
        private Icon icon;
        private string typeName;

        /// <summary>
        /// The desktop, the root of the namespace.
        /// </summary>
        public DataSourceShell()
            : this(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true)
        {
            isDesktop = true;
            DisplayName = "Desktop";
        }

        private DataSourceShell(string path, bool isFolder)
        {
            Path = path;
            ParsingName = path;
            this.isFolder = isFolder;
            DisplayName = path == null ? null : System.IO.Path.GetFileName(path.TrimEnd('\\', '/'));
            if (string.IsNullOrEmpty(DisplayName))
            {
                DisplayName = path;
            }
        }

        /// <summary>The path on disk; empty for a virtual item.</summary>
        public string Path { get; private set; }

        /// <summary>The shell's name of the item: its path, or "::{...}" for a virtual item.</summary>
        public string ParsingName { get; private set; }

        /// <summary>The name shown.</summary>
        public string DisplayName { get; private set; }

        /// <summary>The shell's small icon; null for a virtual item or where the shell gives none.</summary>
        public Icon Icon
        {
            get
            {
                LoadInfo();
                return icon;
            }
        }

        /// <summary>The shell's type name ("File folder"...).</summary>
        public string TypeName
        {
            get
            {
                LoadInfo();
                return typeName;
            }
        }

        /// <summary>
        /// The items in this one: the desktop holds the computer, the user's folder and its own
        /// entries; the computer holds the drives; a folder holds its entries. Hidden and system
        /// entries are left out, and files too when isFolderOnly.
        /// </summary>
        public List<DataSourceShell> GetSubItems(bool isFolderOnly = false)
        {
            var items = new List<DataSourceShell>();
            if (ParsingName == ComputerParsingName)
            {
                foreach (string drive in Environment.GetLogicalDrives())
                {
                    items.Add(new DataSourceShell(drive, true) { DisplayName = GetDriveName(drive) });
                }
                return items;
            }
            if (isDesktop)
            {
                items.Add(new DataSourceShell(null, true) { ParsingName = ComputerParsingName, Path = string.Empty, DisplayName = "Computer" });
                string userFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (!string.IsNullOrEmpty(userFolder))
                {
                    items.Add(new DataSourceShell(userFolder, true));
                }
            }
            if (!isFolder || string.IsNullOrEmpty(Path) || !Directory.Exists(Path))
            {
                return items;
            }
            try
            {
                items.AddRange(Directory.EnumerateDirectories(Path).Where(CommonProvider.CheckFileAttributes).Select(o => new DataSourceShell(o, true)));
                if (!isFolderOnly)
                {
                    items.AddRange(Directory.EnumerateFiles(Path).Where(CommonProvider.CheckFileAttributes).Select(o => new DataSourceShell(o, false)));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("DataSourceShell.GetSubItems({0}): {1}", Path, ex.Message);
            }
            return items;
        }

        /// <summary>
        /// One page of the folders in this item (pageIndex 0 is the first); isEndPage tells
        /// whether no folder follows.
        /// </summary>
        public List<DataSourceShell> GetFolderByPage(int pageSize, int pageIndex, out bool isEndPage)
        {
            List<DataSourceShell> folders = GetSubItems(true);
            List<DataSourceShell> page = folders.Skip(pageSize * pageIndex).Take(pageSize).ToList();
            isEndPage = pageSize * (pageIndex + 1) >= folders.Count;
            return page;
        }

        /// <summary>
        /// Nothing outside managed memory is held; the icon may still be shown elsewhere.
        /// </summary>
        public void Dispose()
        {
        }

        private void LoadInfo()
        {
            if (typeName != null)
            {
                return;
            }
            typeName = string.Empty;
            if (!string.IsNullOrEmpty(Path))
            {
                icon = isFolder
                    ? CommonProvider.LoadFileInfo(Path, FileAttributes.Directory)
                    : CommonProvider.LoadFileInfo(Path, out typeName);
            }
        }

        private static string GetDriveName(string drive)
        {
            try
            {
                DriveInfo info = new DriveInfo(drive);
                if (info.IsReady && !string.IsNullOrEmpty(info.VolumeLabel))
                {
                    return string.Format("{0} ({1})", info.VolumeLabel, drive.TrimEnd('\\'));
                }
            }
            catch (Exception)
            {
            }
            return drive;
        }
    }
}
