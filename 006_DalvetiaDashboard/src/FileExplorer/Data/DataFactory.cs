/*
 * Turns raw explorer entries into a tree of FolderInfo nodes for a folder picker, using static
 * filter lists shared by every call. GetRootDataSource builds default entries when none are given,
 * then FilterDrive and FilterLibrary set unwanted child slots to null in place, and the list
 * overload of GetFolderInfo converts the top level. Children go through the single-entry
 * GetFolderInfo, which drops null entries and those rejected by the keyword, path or not-backup
 * checks. It gives each kept node one placeholder child so its real children can be loaded later,
 * which is why the static lists must be set before the tree is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Model;

namespace Dalvetia.Dashboard.FileExplorer.Data
{
    internal static class DataFactory
    {
        /// <summary>
        /// When null or empty, drive types are not filtered; otherwise only drives whose type is in
        /// this list survive FilterDrive.
        /// </summary>
        internal static List<DriveType> FilterDriveTypes = null;

        /// <summary>
        /// File-system formats that a drive or library location must report to stay in the tree.
        /// The property below hands out this same list instance, so changes made through it change
        /// the filtering.
        /// </summary>
        private static List<string> filterDriveFormatsForInclude = new List<string> { "FAT", "FAT32", "NTFS", "CDFS", "UDF" ,"exFAT"};
        internal static List<string> FilterDriveFormatsForInclude
        {
            get
            {
                return DataFactory.filterDriveFormatsForInclude;
            }
        }

        /// <summary>
        /// Null means no keyword filtering; otherwise a child whose trimmed display name contains
        /// any keyword is dropped. FilterPaths and NotBackupPaths work the same way against the
        /// full path.
        /// </summary>
        internal static List<string> FilterKeywords = null;

        internal static List<string> FilterPaths = null;

        internal static List<string> NotBackupPaths = null;
        internal static List<FolderInfo> GetRootDataSource(List<FileExplorerData> explorerData = null)
        {
            LogHelper.Log("GetRootDataSource ====>");
            // Without caller data the default source is built; a null result there ends the call
            // with null.
            if (explorerData == null)
            {
                IFileExplorerDataSource fileExplorerDataSource = new DefaultDataFactory();
                explorerData = fileExplorerDataSource.InitDefaultDataSource(null, true);
                if (explorerData == null)
                    return null;
            }
            // Both filters null out slots instead of removing them, so indexes stay valid during
            // their loops; conversion later skips the nulls.
            FilterDrive(explorerData);
            FilterLibrary(explorerData);
            if (CommonProvider.IsNull(explorerData))
            {
                return null;
            }
            // Top-level entries are converted with no parent and aren't checked against the
            // keyword or path lists; only their descendants are.
            List<FolderInfo> result = GetFolderInfo(explorerData, null);
            LogHelper.Log("GetRootDataSource <====");
            return result;
        } 
        internal static IEnumerable<FolderInfo> GetDataSource(List<FileExplorerData> explorerData, FolderInfo Parentfolder)
        {
            // Deferred LINQ query: each enumeration converts the entries again and may set the
            // parent's exclude flag again. Null and excluded entries are left out.
            return explorerData.Select(o => GetFolderInfo(o, Parentfolder)).Where(o => o!=null);
        }

        internal static FolderInfo GetFolderInfo(FileExplorerData data, FolderInfo parentFolder)
        {
            #region check
            if (data == null)
                return null;
            // The three checks run in order and the first failure wins; a rejected entry marks its
            // parent as having an excluded path and yields null.
            if (CheckFilterKeywords(data) == false)
            {
                parentFolder.IsHaveExcludePath = true;
                return null;
            }
            if (CheckFilterPaths(data) == false)
            {
                parentFolder.IsHaveExcludePath = true;
                return null;
            }
            if (CheckNotBackupPaths(data) == false)
            {
                parentFolder.IsHaveExcludePath = true;
                return null;
            }
            #endregion

            var folder = new FolderInfo()
            {
                DisplayName = data.DisplayName,
                FullPath = data.FullPath,
                DrawingIcon = data.Icon,
                IsLoadedWhenInit = data.IsLoadedWhenInit,
                IsComputerNodes = data.IsComputerNodes,
                IsExpandWhenInit = data.IsExpandWhenInit,
                IsShowCheckBox = data.IsShowCheckBox,
                ParentNode = parentFolder,
                ShellObject = data.ShellObject,
                IsLoaded = false,
                FileExplorerData = data,
                ToolTip = data.ToolTip,
                AllFiles = data.AllFiles
            };

            // A child starts checked only when the parent is checked; a parent whose IsChecked is
            // false or null gives false.
            folder.IsCheckedWhenInit = parentFolder.IsChecked == true ? true : false;

            folder.ChildNodes = new RangeObservableCollection<FolderInfo>();
            // One placeholder child with IsDefaultNull set stands in for the real children, which
            // aren't loaded yet, matching IsLoaded false.
            folder.ChildNodes.Add(new FolderInfo() { IsDefaultNull = true });
            folder.IsLoaded = false;
            return folder;
        }

        #region filter
        private static void FilterDrive(List<FileExplorerData> explorerDatas)
        {
            if (CommonProvider.IsNull(explorerDatas))
            {
                return;
            }

            // Only the direct children of the entry with exactly this shell path are filtered;
            // other entries are left as they are.
            var firstOrDefault = explorerDatas.FirstOrDefault(o => o.FullPath == @"::{20D04FE0-3AEA-1069-A2D8-08002B30309D}");
            if (firstOrDefault != null && CommonProvider.IsNotNull(firstOrDefault.ChildNodes))
            {
                for (int i = 0; i < firstOrDefault.ChildNodes.Count; i++)
                {
                    var data = firstOrDefault.ChildNodes[i];
                    if (FilterDriveTypes != null && FilterDriveTypes.Count > 0)
                    {
                        // A drive whose type can't be determined is nulled and skipped; one whose
                        // type isn't listed is nulled but still goes through the format check
                        // below.
                        var dirveType = CommonProvider.GetDriveType(data.FullPath);
                        if (dirveType == null)
                        {
                            firstOrDefault.ChildNodes[i] = null;
                            continue;
                        }
                        if (!FilterDriveTypes.Contains(dirveType.Value))
                        {
                            firstOrDefault.ChildNodes[i] = null;
                        }
                    }

                    // Format filter, only for paths that exist as directories: an empty format or
                    // one outside the include list nulls the slot. Example: a drive reporting NTFS
                    // stays; one reporting a format not among the six listed is removed.
                    if (CommonProvider.IsNotNull(filterDriveFormatsForInclude) && Directory.Exists(data.FullPath))
                    {
                        var drivrFormat = CommonProvider.GetDriveFormat(data.FullPath);
                        if (CommonProvider.IsNullOrEmpty(drivrFormat))
                        {
                            firstOrDefault.ChildNodes[i] = null;
                        }

                        if (!CommonProvider.IsContains(filterDriveFormatsForInclude, drivrFormat))
                        {
                            firstOrDefault.ChildNodes[i] = null;
                        }
                    }
                }
            }
        }

        private static void FilterLibrary(List<FileExplorerData> explorerDatas)
        {
            if (CommonProvider.IsNull(explorerDatas))
            {
                return;
            }
            // Filters the grandchildren of the entry with this shell path, that is, the locations
            // inside each of its child entries.
            FileExplorerData firstOrDefault = explorerDatas.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, @"::{031E4825-7B94-4DC3-B131-E946B44C8DD5}"));
            if (firstOrDefault != null && CommonProvider.IsNotNull(firstOrDefault.ChildNodes))
            {
                foreach (var item in firstOrDefault.ChildNodes)
                {
                    if (item != null && CommonProvider.IsNotNull(item.ChildNodes))
                    {
                        for (int i = 0; i < item.ChildNodes.Count; i++)
                        {
                            var data = item.ChildNodes[i];
                            var drivrFormat = CommonProvider.GetDriveFormat(data.FullPath);
                            // Unlike FilterDrive, a null format keeps the location; only a known
                            // format outside the include list removes it.
                            if (drivrFormat != null && !CommonProvider.IsContains(filterDriveFormatsForInclude, drivrFormat))
                            {
                                item.ChildNodes[i] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All three checks return true to keep an entry; a null list, a null entry or an empty
        /// name or path keeps it.
        /// </summary>
        private static bool CheckFilterKeywords(FileExplorerData explorerData)
        {
            if (CommonProvider.IsNull(FilterKeywords))
            {
                return true;
            }
            if (explorerData == null)
            {
                return true;
            }

            var displayName = explorerData.DisplayName.Trim();
            if (CommonProvider.IsNullOrEmpty(displayName))
            {
                return true;
            }

            if (FilterKeywords.Any(o => CommonProvider.IsContains(displayName, o)))
            {
                return false;
            }

            return true;
        }

        private static bool CheckFilterPaths(FileExplorerData explorerData)
        {
            if (CommonProvider.IsNull(FilterPaths))
            {
                return true;
            }
            if (explorerData == null)
            {
                return true;
            }

            var path = explorerData.FullPath;
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return true;
            }

            // An entry is dropped when CommonProvider.IsPathEqual holds for its full path and any
            // listed path.
            if (FilterPaths.Any(o => CommonProvider.IsPathEqual(path, o)))
            {
                return false;
            }

            return true;
        }

        private static bool CheckNotBackupPaths(FileExplorerData explorerData)
        {
            if (CommonProvider.IsNull(NotBackupPaths))
            {
                return true;
            }
            if (explorerData == null)
            {
                return true;
            }

            var path = explorerData.FullPath;
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return true;
            }

            if (NotBackupPaths.Any(o => CommonProvider.IsPathEqual(path, o)))
            {
                return false;
            }

            return true;
        }
        #endregion
        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="parentfolder"></param>
        /// <returns></returns>
        private static List<FolderInfo> GetFolderInfo(List<FileExplorerData> dataSource, FolderInfo parentfolder)
        {
            // Converts each non-null entry with IsCheckedWhenInit false and goes one level into
            // its children through the single-entry overload.
            var folerInfos = new List<FolderInfo>();
            foreach (var item in dataSource)
            {
                if (item != null)
                {
                    var folder = new FolderInfo()
                    {
                        DisplayName = item.DisplayName,
                        FullPath = item.FullPath,
                        IsLoadedWhenInit = item.IsLoadedWhenInit,
                        IsComputerNodes = item.IsComputerNodes,
                        IsExpandWhenInit = item.IsExpandWhenInit,
                        IsShowCheckBox = item.IsShowCheckBox,
                        ParentNode = parentfolder,
                        ShellObject = item.ShellObject,
                        FileExplorerData = item,
                        ToolTip = item.ToolTip,
                        IsLoaded = false,
                        AllFiles = item.AllFiles,
                        IsCheckedWhenInit = false
                    };

                    if (item.ChildNodes != null)
                    {
                        folder.ChildNodes = new RangeObservableCollection<FolderInfo>();
                        // Children pass the keyword and path checks here, and each converted child
                        // already carries its own placeholder.
                        var children = item.ChildNodes.Select(o => GetFolderInfo(o, folder)).Where(o => o != null);

                        if (CommonProvider.IsNotNull(children))
                        {
                            var childrens = children.ToList();
                            // If any converted child is itself a placeholder, the node gets a
                            // single placeholder and stays unloaded; otherwise the children are
                            // attached and the node is marked loaded, so they aren't fetched
                            // again.
                            var firstOrDefault = childrens.FirstOrDefault(o => o.IsDefaultNull);
                            if (firstOrDefault != null)
                            {
                                folder.ChildNodes.Add(new FolderInfo() { IsDefaultNull = true });
                            }
                            else
                            {
                                folder.ChildNodes.AddRange(childrens);
                                folder.IsLoaded = true;
                            }
                        }
                    }
                    folerInfos.Add(folder);
                }
            }
            return folerInfos;
        }
    }
}
