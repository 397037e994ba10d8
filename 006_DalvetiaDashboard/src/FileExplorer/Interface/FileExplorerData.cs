using System;
using System.Collections.Generic;
using System.Drawing;
using Dalvetia.Dashboard.FileExplorer.Shell;

namespace Dalvetia.Dashboard.FileExplorer.Interface
{
    /// <summary>
    /// One folder or file of an explorer's data source (the disk through the shell, or a backup's
    /// catalogue): what the tree and the file view show of it, and how its children are listed.
    /// </summary>
    public abstract class FileExplorerData : IDisposable
    {
        /// <summary>
        /// A new entry shows a check box unless its source says otherwise.
        /// </summary>
        protected FileExplorerData()
        {
            IsShowCheckBox = true;
        }

        /// <summary>The path, or the shell's parsing name of a virtual folder.</summary>
        public string FullPath { get; set; }

        /// <summary>The name shown.</summary>
        public string DisplayName { get; set; }

        /// <summary>The time of the last change.</summary>
        public DateTime LastModifyTime { get; set; }

        /// <summary>The size in bytes; -1 for a folder.</summary>
        public long Size { get; set; }

        /// <summary>Whether the entry is a folder.</summary>
        public bool IsFolder { get; set; }

        /// <summary>The type name shown in the file view.</summary>
        public string FileType { get; set; }

        /// <summary>The icon; null until LoadIcon or the source sets it.</summary>
        public Icon Icon { get; set; }

        /// <summary>The tooltip shown in the tree.</summary>
        public string ToolTip { get; set; }

        /// <summary>The source's own object (such as a backup item).</summary>
        public object UserData { get; set; }

        /// <summary>The shell item behind the entry, if any.</summary>
        public object ShellObject { get; set; }

        /// <summary>Whether the entry belongs to the computer's drives and folders.</summary>
        public bool IsComputerNodes { get; set; }

        /// <summary>Whether the tree loads the entry's children when it is built.</summary>
        public bool IsLoadedWhenInit { get; set; }

        /// <summary>Whether the tree shows a check box for the entry.</summary>
        public bool IsShowCheckBox { get; set; }

        /// <summary>Whether the tree shows the entry expanded when it is built.</summary>
        public bool IsExpandWhenInit { get; set; }

        /// <summary>The paths of the files directly in the folder, where the source knows them.</summary>
        public List<string> AllFiles { get; set; }

        /// <summary>The child folders that the source built already; null when they are listed on demand.</summary>
        public abstract List<FileExplorerData> ChildNodes { get; set; }

        /// <summary>One page of the child folders; isEndPage tells whether it was the last.</summary>
        public abstract List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage);

        /// <summary>The child folders and files.</summary>
        public abstract IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false);

        /// <summary>The child files whose name contains filter (all of them for an empty filter).</summary>
        public abstract IEnumerable<FileExplorerData> EnumerateFiles(string filter);

        /// <summary>The child folders whose name contains filter (all of them for an empty filter).</summary>
        public abstract IEnumerable<FileExplorerData> EnumerateDirectories(string filter);

        /// <summary>Sets Icon (and FileType where the source knows it).</summary>
        public abstract void LoadIcon();

        /// <summary>The entry of a folder path, as the source builds it.</summary>
        public abstract FileExplorerData InsertFromPath(string path);

        /// <summary>The entry of a shell item, as the source builds it.</summary>
        public abstract FileExplorerData InsertFromShell(DataSourceShell shell);

        /// <summary>Releases what the entry holds (its shell item).</summary>
        public abstract void Dispose();
    }
}
