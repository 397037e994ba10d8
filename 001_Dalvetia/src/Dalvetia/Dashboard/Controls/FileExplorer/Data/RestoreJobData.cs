/*
 * Turns backup-engine file items into file-explorer nodes so a restore job can be browsed. Each
 * node keeps its IFileBackupItem in UserData. The static helpers read that item's properties and
 * walk its children as a chain: first child, then next sibling, until null. Engine exceptions are
 * swallowed, so a failure ends a walk instead of throwing. The enumeration overrides create a
 * fresh RestoreJobData per child, fill it through SetProperty, and add the folder flag, backup
 * path and, for folders, the paths of their direct files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NBEngineLib;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Shell;
using Utilities.Log;

namespace Dalvetia.Dashboard.Controls.FileExplorer.Data
{
    public class RestoreJobData:FileExplorerData
    {
        /// <summary>
        /// Location of this item inside the backup, filled by the enumerations from getBackupPath;
        /// LoadIcon tries it before FullPath.
        /// </summary>
        public string BackUpPath { get; set; }

        /// <summary>
        /// Backed by a plain field that starts null, so code that adds children first assigns a new
        /// list, as the factory and the partition branch of EnumerateFileSystemEntries do.
        /// Assigning the same list reference again changes nothing.
        /// </summary>
        public override List<FileExplorerData> ChildNodes
        {
            get
            {
                return _childNodes;
            }
            set
            {
                if (_childNodes != value)
                {
                    _childNodes = value;
                }
            }
        }

        private List<FileExplorerData> _childNodes;

        /// <summary>
        /// Every RestoreJobData is marked this way, including each child node the enumerations
        /// create.
        /// </summary>
        public RestoreJobData()
        {
            IsComputerNodes = true;
        }

        /// <summary>
        /// Copies the path, display name, modified date and actual size from the node's
        /// IFileBackupItem onto the node. It returns without change when the node is null, UserData
        /// is null or UserData is not an IFileBackupItem. If a read throws, the exception is logged
        /// and any properties read before it stay set, so FullPath can be filled while Size is not.
        /// </summary>
        internal static void SetProperty(FileExplorerData node)
        {
            if (node == null)
                return;
            var o = node.UserData;
            if (o == null)
                return;
            var item = o as IFileBackupItem;
            if (item == null)
                return;

            try
            {
                node.FullPath = item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH);
                node.DisplayName = item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_WINNAME);
                node.LastModifyTime = item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_MODIFIEDDATE);
                node.Size = item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ACTUALSIZE);
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Tests the Directory bit (0x10) of the item's attribute word. Attributes 0x30 give 0x30
        /// &amp; 0x10 = 0x10, a folder; 0x20 gives 0, a file. A null item, a failed read or a
        /// failed cast is logged and counts as a file.
        /// </summary>
        internal static bool GetIsFolder(IFileBackupItem item)
        {
            try
            {
                return ((uint) item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE
                    .NB_FILEBACKUPITEM_PROPERTY_ATTRIBUTES) & (uint)System.IO.FileAttributes.Directory)!=0;
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// The child collection holds only the first child; the rest are reached with
        /// GetNextSibling. Errors and a null item both give null, which ends the caller's loop.
        /// </summary>
        internal static IFileBackupItem GetFirstChild(IFileBackupItem jobData)
        {
            if (jobData == null)
                return null;
            try
            {
                var child = jobData.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as IFileBackupItem;
                if (child !=null)
                {
                    return child;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Callers walk one level as GetFirstChild, then GetNextSibling until null. Any exception
        /// here also gives null, which ends the walk at that item.
        /// </summary>
        internal static IFileBackupItem GetNextSibling(IFileBackupItem jobData)
        {
            if (jobData == null)
                return null;
            try
            {
                var child = jobData.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as IFileBackupItem;
                if (child != null)
                {
                    return child;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Used to fill AllFiles. Gives an empty string for a null item or a failed read.
        /// </summary>
        internal static string getPath(IFileBackupItem jobData)
        {
            if (jobData == null)
                return string.Empty;

            try
            {
                return jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH);
            }
            catch (Exception)
            {
            }
            return string.Empty;

        }

        /// <summary>
        /// Joins the backup folder with the target path, e.g. "D:\Backup" and "Job1\a.txt" give
        /// "D:\Backup\Job1\a.txt". If either part is null, Path.Combine throws and the result is an
        /// empty string. Most callers then fall back to FullPath.
        /// </summary>
        internal static string getBackupPath(IFileBackupItem jobData)
        {
            if (jobData == null)
                return string.Empty;

            try
            {
                return System.IO.Path.Combine(jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_BACKUPFOLDER),
                    jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_TARGETPATH));
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns only folder children, each with AllFiles listing the paths of its direct files.
        /// The whole level comes back in one call and isEndPage is always true. The result is null
        /// when UserData is not an IFileBackupItem or has no children, but an empty list when
        /// UserData is null.
        /// </summary>
        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            var list = new List<FileExplorerData>();
            if (UserData != null)
            {
                var jobData = UserData as IFileBackupItem;
                if (jobData == null)
                {
                    isEndPage = true;
                    return null;
                }
                var child = GetFirstChild(jobData);
                if (child == null)
                {
                    isEndPage = true;
                    return null;
                }
                while (child != null)
                {
                    if (GetIsFolder(child))
                    {
                        var node = new RestoreJobData();
                        node.IsFolder = true;
                        node.UserData = child;
                        SetProperty(node);
                        // One level only: files inside nested subfolders are not added to this
                        // folder's AllFiles.
                        var itemChild = GetFirstChild(child);
                        var allFiles = new List<string>();
                        while (itemChild != null)
                        {
                           
                            if (!GetIsFolder(itemChild))
                            {
                                allFiles.Add(getPath(itemChild));
                            }
                            itemChild = GetNextSibling(itemChild);
                        }
                        node.AllFiles = allFiles;
                        list.Add(node);
                    }
                    child = GetNextSibling(child);
                   
                }
            }
            isEndPage = true;
            return list;
        }

        /// <summary>
        /// Returns folders and files together. The partition branch is taken only when FullPath
        /// equals the parsing name that the factory gives the root node.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(
            bool bExcludeWithDefaultFilters = false)
        {
            var list = new List<FileExplorerData>();

            var jobData = UserData as IFileBackupItem;
            if (jobData != null)
            {
                // Children here are partitions. Each gets an empty ChildNodes list, plus the icon
                // of the shell item whose Path matches its FullPath. Any exception, including a
                // missing shell item with that parsing name, is logged, and the partitions added
                // before it are returned.
                if (CommonProvider.IsPathEqual(FullPath, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"))
                {
                    #region this pc
                    try
                    {

                        var child = GetFirstChild(jobData);
                        // Having no partitions gives null rather than an empty list.
                        if (child == null)
                            return null;
                        var shell = new DataSourceShell();
                        var subitems = shell.GetSubItems(true);
                        var item = subitems.FirstOrDefault(o =>String.Compare(o.ParsingName, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", true) == 0);
                        var sitems = item.GetSubItems(true);
                        while (child != null)
                        {
                            FileExplorerData partitionNode = new RestoreJobData();
                            partitionNode.IsFolder = true;
                            partitionNode.UserData = child;
                            SetProperty(partitionNode);
                            partitionNode.ChildNodes = new List<FileExplorerData>();
                            var v = sitems.FirstOrDefault(o => CommonProvider.IsPathEqual(partitionNode.FullPath, o.Path));
                            if (v != null)
                            {
                                partitionNode.Icon = v.Icon;
                            }
                            list.Add(partitionNode);
                            child = GetNextSibling(child);
                        }
                        shell.Dispose();
                        item.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(ex.ToString());
                    }

                    #endregion
                }
                else
                {
                    // For other nodes, every child becomes a node. A folder's Size is overwritten
                    // with -1, and a file's Size is read again from the engine after SetProperty.
                    var child = GetFirstChild(jobData);
                    while (child != null)
                    {
                        var node = new RestoreJobData();
                        node.UserData = child;
                        SetProperty(node);
                        if (GetIsFolder(child))
                        {
                            node.Size = -1;
                            node.IsFolder = true;
                        }
                        else
                        {
                            node.IsFolder = false;
                            node.Size = child.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ACTUALSIZE);
                        }
                        // An empty backup path falls back to FullPath, so LoadIcon still has a
                        // path to try first.
                        var p = getBackupPath(child);
                        if (string.IsNullOrEmpty(p))
                        {
                            p = node.FullPath;
                        }
                        node.BackUpPath = p;
                        list.Add(node);
                        child = GetNextSibling(child);
                    }
                }
            }
            return list;

        }

        /// <summary>
        /// Returns only non-folder children. A null or empty filter keeps every file; otherwise
        /// CommonProvider.IsContains tests the DisplayName against the filter. BackUpPath gets no
        /// FullPath fallback here, so it can be empty.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            var list = new List<FileExplorerData>();
            var jobData = UserData as IFileBackupItem;
            if (jobData != null)
            {
                var child = GetFirstChild(jobData);

                while (child != null)
                {
                    if (GetIsFolder(child) == false)
                    {
                        var node = new RestoreJobData();
                        node.IsFolder = false;
                        node.UserData = child;
                        SetProperty(node);
                        node.BackUpPath = getBackupPath(child);
                        if (string.IsNullOrEmpty(filter))
                        {
                            list.Add(node);
                        }
                        else
                        {
                            if (CommonProvider.IsContains(node.DisplayName, filter))
                                list.Add(node);
                        }
                    }

                    child = GetNextSibling(child);
                }
            }
            return list;
        }


        /// <summary>
        /// Same filter rule as EnumerateFiles, but for folder children, with BackUpPath falling
        /// back to FullPath. Unlike the paged overload, it does not fill AllFiles.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            var list = new List<FileExplorerData>();
            var jobData = UserData as IFileBackupItem;
            if (jobData != null)
            {
                var child = GetFirstChild(jobData);

                while (child != null)
                {
                    if (GetIsFolder(child) == true)
                    {
                        var node = new RestoreJobData();
                        node.IsFolder = true;
                        node.UserData = child;
                        SetProperty(node);
                        var p = getBackupPath(child);
                        if (string.IsNullOrEmpty(p))
                        {
                            p = node.FullPath;
                        }
                        node.BackUpPath = p;
                        if (string.IsNullOrEmpty(filter))
                        {
                            list.Add(node);
                        }
                        else
                        {
                            if (CommonProvider.IsContains(node.DisplayName, filter))
                                list.Add(node);
                        }
                    }

                    child = GetNextSibling(child);
                }
            }
            return list;
        }

        public override string ToString()
        {
            return string.Format("RestoreJobData:{0}", FullPath);
        }

        /// <summary>
        /// An icon already set is kept. Otherwise it asks CommonProvider for an icon for
        /// BackUpPath, using the directory or normal attribute to match IsFolder. It retries with
        /// FullPath only when that first attempt returns null.
        /// </summary>
        public override void LoadIcon()
        {
            if(Icon!=null)
                return;
            if (IsFolder)
            {
                Icon = CommonProvider.LoadFileInfo(BackUpPath, System.IO.FileAttributes.Directory);
            }
            else
            {
                Icon = CommonProvider.LoadFileInfo(BackUpPath, System.IO.FileAttributes.Normal);
            }
            if (Icon == null)
            {
                if (IsFolder)
                {
                    Icon = CommonProvider.LoadFileInfo(FullPath, System.IO.FileAttributes.Directory);
                }
                else
                {
                    Icon = CommonProvider.LoadFileInfo(FullPath, System.IO.FileAttributes.Normal);
                }
            }
        }

        /// <summary>
        /// Both insertion entry points throw NotSupportedException for this node type.
        /// </summary>
        public override FileExplorerData InsertFromPath(string path)
        {
            throw new System.NotSupportedException();
        }

        public override FileExplorerData InsertFromShell(DataSourceShell shell)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Nothing is released here, including the IFileBackupItem held in UserData.
        /// </summary>
        public override void Dispose()
        {
            
        }
    }
}
