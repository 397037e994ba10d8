using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Dalvetia.Dashboard.FileExplorer.Interface
{
    /// <summary>
    /// The file explorer (a folder tree beside a file view) as the pages that choose files and
    /// folders use it.
    /// </summary>
    public interface IUserControlFilesExplorer
    {
        /// <summary>Raised when the user checks or unchecks a folder or file.</summary>
        event FileExplorerCheckedItemChangeEventhandle FileExplorerCheckedItemChanged;

        /// <summary>Whether nothing is checked in the tree nor in the file view.</summary>
        bool IsNothingSelected { get; }

        /// <summary>Shows only the drives of these types.</summary>
        void SetDriveFilterForInclude(List<DriveType> driveTypes);

        /// <summary>Leaves these paths out of the tree.</summary>
        void SetPathsFilterForExclude(IEnumerable<string> paths);

        /// <summary>Leaves these paths, which can't be backed up, out of the tree.</summary>
        void SetPathsNotBackupForExclude(IEnumerable<string> paths);

        /// <summary>Lists only the files with these extensions.</summary>
        void SetExtensionFilterForInclude(List<string> extensionFilter);

        /// <summary>Builds the tree from these root entries (the computer's when null).</summary>
        void LoadDataSource(List<FileExplorerData> Datas = null);

        /// <summary>Checks these folders and files.</summary>
        bool SetCheckedItems(IEnumerable<string> collection);

        /// <summary>Unchecks these folders and files.</summary>
        void SetUnCheckedItems(IEnumerable<string> collection);

        /// <summary>Checks every root of the tree and every listed file.</summary>
        void CheckAll();

        /// <summary>Unchecks every root of the tree and every listed file.</summary>
        void UnCheckAll();

        /// <summary>The checked folders and files; null or empty when nothing is checked.</summary>
        Collection<string> GetCheckedPaths();

        /// <summary>The files under the checked paths that pass the extension filter.</summary>
        IEnumerable<string> GetCheckedFilesWithFilter();

        /// <summary>Whether the folder or file is checked in the tree (null: partly).</summary>
        bool? GetFolderCheckedStatus(string path, bool isFolder);
    }

    /// <summary>
    /// The explorer's folder tree, as a page that lets the user choose one folder uses it.
    /// </summary>
    public interface IFileTree
    {
        /// <summary>Raised with the path of the folder that the user selects.</summary>
        event ChosePathChangeEventHandle ChosePathChanged;

        /// <summary>The explorer that holds the tree; null when the tree stands alone.</summary>
        IUserControlFilesExplorer Host { get; set; }

        /// <summary>Shows only the drives of these types.</summary>
        void SetDriveFilterForInclude(List<DriveType> driveTypes);

        /// <summary>Builds the tree from these root entries (the computer's when null).</summary>
        void InitTree(List<FileExplorerData> data = null);

        /// <summary>The selected folder, when it exists on disk; else an empty string.</summary>
        string GetSelectedPath();
    }

    /// <summary>
    /// The explorer's file view, which lists the folder selected in the tree.
    /// </summary>
    public interface IFileView
    {
        /// <summary>The explorer that holds the view.</summary>
        IUserControlFilesExplorer Host { get; set; }

        /// <summary>Lists the entries of this folder.</summary>
        void SetPath(FileExplorerData data);
    }
}
