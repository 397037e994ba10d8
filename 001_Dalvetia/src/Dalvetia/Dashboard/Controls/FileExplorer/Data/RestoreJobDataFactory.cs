/*
 * Builds the starting restore tree for a job. There is one root node, named and iconed after the
 * shell item with a fixed parsing name, and its children are the job's top-level backup items as
 * partitions. Each partition is expanded one more level while building: its folders become child
 * nodes and its files go into AllFiles. Deeper levels are left to RestoreJobData's enumerations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NBEngineLib;
using Dalvetia.Dashboard.FileExplorer;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Shell;
using Utilities.Log;


namespace Dalvetia.Dashboard.Controls.FileExplorer.Data
{
    public class RestoreJobDataFactory : IFileExplorerDataSource
    {

        /// <summary>
        /// Returns null when source is not an IJobData, or when its file-backup-item collection is
        /// missing or fails to read; a read failure is logged. The root keeps that item in UserData
        /// and takes the shell parsing name as its FullPath. That FullPath is what sends
        /// RestoreJobData.EnumerateFileSystemEntries into its partition branch for this node.
        /// </summary>
        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool IsShowCheckBox = true)
        {
            var jobdata = source as IJobData;
            if (jobdata == null)
                return null;
            IFileBackupItem o = null;
            try
            {
                o = jobdata.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILEBACKUPITEM) as IFileBackupItem;
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
            if (o == null)
            {
                return null;
            }

            var list = new List<FileExplorerData>();
            var shell = new DataSourceShell();
            var subitems = shell.GetSubItems(true);
            // A shell item with this parsing name is needed here; the root takes its path, icon
            // and display name from it.
            var item = subitems.FirstOrDefault(
                shellItem => String.Compare(shellItem.ParsingName, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", true) == 0);
             var node= new RestoreJobData();
            node.IsFolder = true;
            node.UserData = o;
            node.FullPath = item.ParsingName;
            node.Icon = item.Icon;
            node.DisplayName = item.DisplayName;
            node.IsLoadedWhenInit = true;
            node.IsShowCheckBox = true;
            node.IsExpandWhenInit = true;
            node.ChildNodes = new List<FileExplorerData>();
            var partitionItem = RestoreJobData.GetFirstChild(o);
            var sitems = item.GetSubItems(true);
            while (partitionItem != null)
            {
                FileExplorerData partitionNode = new RestoreJobData();
                partitionNode.IsFolder = true;
                partitionNode.UserData = partitionItem;
                RestoreJobData.SetProperty(partitionNode);
                partitionNode.ChildNodes = new List<FileExplorerData>();
                var allFiles = new List<string>();
                // The partition icon comes from the shell item whose Path matches the partition's
                // FullPath. If there is none, it comes from CommonProvider for that path as a
                // directory.
                var v = sitems.FirstOrDefault(
                    shellItem => CommonProvider.IsPathEqual(partitionNode.FullPath, shellItem.Path));
                if (v != null)
                {
                    partitionNode.Icon = v.Icon;
                }
                else
                {
                    partitionNode.Icon = CommonProvider.LoadFileInfo(partitionNode.FullPath, System.IO.FileAttributes.Directory);
                }
                var entry = RestoreJobData.GetFirstChild(partitionItem);
                // Folder entries become child nodes whose AllFiles holds their own direct files.
                // File entries directly under the partition go into the partition's AllFiles.
                while (entry != null)
                {
                    if (RestoreJobData.GetIsFolder(entry))
                    {
                        var folderNode = new RestoreJobData();
                        folderNode.IsFolder = true;
                        folderNode.UserData = entry;
                        RestoreJobData.SetProperty(folderNode);
                        folderNode.Icon = CommonProvider.LoadFileInfo(folderNode.FullPath, System.IO.FileAttributes.Directory);
                        var folderEntry = RestoreJobData.GetFirstChild(entry);
                        var childList = new List<string>();
                        while (folderEntry != null)
                        {
                            if (!RestoreJobData.GetIsFolder(folderEntry))
                            {
                                childList.Add(RestoreJobData.getPath(folderEntry));
                            }
                            folderEntry = RestoreJobData.GetNextSibling(folderEntry);
                        }
                        folderNode.AllFiles = childList;
                        partitionNode.ChildNodes.Add(folderNode);
                    }
                    else
                    {
                        allFiles.Add(RestoreJobData.getPath(entry));
                    }
                    entry = RestoreJobData.GetNextSibling(entry);
                }
                partitionNode.AllFiles = allFiles;
                node.ChildNodes.Add(partitionNode);
                partitionItem = RestoreJobData.GetNextSibling(partitionItem);
            }
            // The shell object is disposed only after every partition has been built.
            shell.Dispose();
            list.Add(node);
            return list;

        }


        /// <summary>
        /// InitDefaultDataSource and CancelInit called through the interface land here and throw;
        /// only a call through a RestoreJobDataFactory reference reaches the public method.
        /// </summary>
        List<FileExplorerData> IFileExplorerDataSource.InitDefaultDataSource(object source, bool isShowCheckBox)
        {
            throw new NotSupportedException();
        }

        void IFileExplorerDataSource.CancelInit()
        {
            throw new NotSupportedException();
        }

        void IDisposable.Dispose()
        {
        }

    }
}
