using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dalvetia.Dashboard.FileExplorer.Data;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Model;
using Dalvetia.Dashboard.FileExplorer.Shell;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard.FileExplorer.ViewModels
{
    /// <summary>
    /// The folder tree's data: its root folders, the loading of a folder's children when it is
    /// expanded (or when a path beneath it is looked for), and the checked folders and files.
    /// </summary>
    public class UCFileTreeViewModel : ViewModelBase
    {
        private const int PageSize = 200;
        private bool isLoadingCompleted;

        /// <summary>The view model of the tree.</summary>
        public UCFileTreeViewModel(UCFileTree tree)
        {
            Folders = new ObservableCollection<FolderInfo>();
        }

        /// <summary>Raised when the tree was built.</summary>
        public event FileExplorerLoadingCompletedEventhandle FileExplorerLoadingCompletedChangedVM;

        /// <summary>The root folders that the tree shows.</summary>
        public ObservableCollection<FolderInfo> Folders { get; private set; }

        /// <summary>Whether the tree was built.</summary>
        public bool IsLoadingCompleted
        {
            get { return isLoadingCompleted; }
        }

        /// <summary>
        /// The checked folders and files, topmost first: a wholly checked folder stands for all
        /// beneath it, a partly checked one gives its checked children and files, and a checked
        /// virtual folder gives the paths beneath it.
        /// </summary>
        public Collection<string> SelectedFileSystemEntries
        {
            get
            {
                var paths = new Collection<string>();
                foreach (FolderInfo folder in Folders)
                {
                    CollectChecked(folder, paths);
                }
                return paths;
            }
        }

        /// <summary>
        /// Builds the tree from these root entries (the computer's when null), expands the
        /// folders that ask for it and selects defaultSelectedPath.
        /// </summary>
        public void InitTree(string defaultSelectedPath, List<FileExplorerData> data)
        {
            isLoadingCompleted = false;
            List<FolderInfo> roots = DataFactory.GetRootDataSource(data);
            if (roots != null)
            {
                foreach (FolderInfo root in roots)
                {
                    Folders.Add(root);
                    ExpandWhenInit(root);
                }
                if (!CommonProvider.IsNullOrEmpty(defaultSelectedPath) && Folders.Count > 0)
                {
                    SelectItem(Folders[0], defaultSelectedPath);
                }
            }
            isLoadingCompleted = true;
            FileExplorerLoadingCompletedEventhandle handler = FileExplorerLoadingCompletedChangedVM;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>Drops every folder of the tree.</summary>
        public void ClearAll()
        {
            Folders.Clear();
            isLoadingCompleted = false;
        }

        /// <summary>Loads the children of the folder, once.</summary>
        public void RefreshData(FolderInfo folder)
        {
            if (folder == null || folder.IsDefaultNull || folder.IsLoaded || folder.FileExplorerData == null)
            {
                return;
            }
            var children = new List<FolderInfo>();
            bool isEndPage = false;
            for (int pageIndex = 0; !isEndPage; pageIndex++)
            {
                List<FileExplorerData> page = folder.FileExplorerData.EnumerateDirectories(PageSize, pageIndex, out isEndPage);
                if (page == null)
                {
                    break;
                }
                children.AddRange(DataFactory.GetDataSource(page, folder));
            }
            folder.ChildNodes.Clear();
            folder.ChildNodes.AddRange(children);
            folder.IsLoaded = true;
        }

        /// <summary>Loads the children of the folder again.</summary>
        public void RunRefreshFolder(FolderInfo folder)
        {
            if (folder == null)
            {
                return;
            }
            folder.IsLoaded = false;
            RefreshData(folder);
        }

        /// <summary>Adds an entry as a child of the folder.</summary>
        public void AddData(FolderInfo folder, FileExplorerData childData)
        {
            FolderInfo child = DataFactory.GetFolderInfo(childData, folder);
            if (child != null && folder.IsLoaded)
            {
                folder.ChildNodes.Add(child);
            }
        }

        /// <summary>
        /// Selects (and shows) the folder of path beneath root, loading the folders on the way.
        /// </summary>
        public void SelectItem(FolderInfo root, string path)
        {
            FolderInfo folder = FindFolder(Folders.Contains(root) ? Folders : new[] { root }, path);
            if (folder == null)
            {
                return;
            }
            for (FolderInfo parent = folder.ParentNode; parent != null; parent = parent.ParentNode)
            {
                parent.IsExpanded = true;
            }
            folder.IsSelected = true;
        }

        /// <summary>Checks or unchecks the folder of path, as the tree's check box did.</summary>
        public void SyncCheckedItem(string path, bool isChecked)
        {
            SetCheckedItem(path, isChecked);
        }

        /// <summary>Checks or unchecks the folder of path, loading the folders on the way.</summary>
        public void SetCheckedItem(string path, bool isChecked)
        {
            FolderInfo folder = FindFolder(Folders, path);
            if (folder != null)
            {
                folder.IsChecked = isChecked;
            }
        }

        /// <summary>Checks or unchecks the virtual folder of the shell's parsing name path.</summary>
        public void SetShellItem(string path, bool isChecked)
        {
            SetCheckedItem(path, isChecked);
        }

        /// <summary>
        /// Checks or unchecks a file: it is kept among the checked files of its folder, which
        /// then works out its state; a file of a wholly checked folder that is unchecked leaves
        /// the folder's other files checked.
        /// </summary>
        public void SetFile(string path, bool isChecked)
        {
            FolderInfo folder = FindParentFolder(Folders, path);
            if (folder == null)
            {
                return;
            }
            RefreshData(folder);
            if (isChecked)
            {
                if (folder.IsChecked != true && !CommonProvider.IsContains(folder.CheckedFiles, path))
                {
                    folder.CheckedFiles.Add(path);
                }
            }
            else if (folder.IsChecked == true)
            {
                folder.CheckedFiles.Clear();
                folder.CheckedFiles.AddRange(folder.LoadAllFiles().Where(o => !CommonProvider.IsPathEqual(o, path)));
            }
            else
            {
                folder.CheckedFiles.RemoveAll(o => CommonProvider.IsPathEqual(o, path));
            }
            folder.VerifyCheckState();
        }

        /// <summary>Checks these folders and files.</summary>
        public void SetCheckedItems(IEnumerable<string> paths)
        {
            SetItems(paths, true);
        }

        /// <summary>Unchecks these folders and files.</summary>
        public void SetUnCheckedItems(IEnumerable<string> paths)
        {
            SetItems(paths, false);
        }

        /// <summary>
        /// Whether the folder or file of path is checked: the folder's own state, else that of
        /// the nearest loaded folder above it (null: partly, where a file is checked when it is
        /// among the folder's checked files).
        /// </summary>
        public bool? GetItemCheckedStatus(string path, bool isFolder)
        {
            FolderInfo folder = isFolder ? FindFolder(Folders, path, false) : null;
            if (folder != null)
            {
                return folder.IsChecked;
            }
            FolderInfo parent = FindParentFolder(Folders, path);
            if (parent == null || parent.IsChecked != null)
            {
                return parent != null && parent.IsChecked == true;
            }
            return !isFolder && CommonProvider.IsContains(parent.CheckedFiles, path);
        }

        private void SetItems(IEnumerable<string> paths, bool isChecked)
        {
            if (paths == null)
            {
                return;
            }
            foreach (string path in paths)
            {
                FolderInfo folder = FindFolder(Folders, path);
                if (folder != null)
                {
                    folder.IsChecked = isChecked;
                }
                else
                {
                    SetFile(path, isChecked);
                }
            }
        }

        /// <summary>
        /// Loads (and expands) the folders that ask for it; a folder whose children are still to
        /// be listed gets the placeholder, so that it shows that it can be expanded.
        /// </summary>
        private void ExpandWhenInit(FolderInfo folder)
        {
            if (folder.IsExpandWhenInit || folder.IsLoadedWhenInit)
            {
                RefreshData(folder);
                folder.IsExpanded = folder.IsExpandWhenInit;
            }
            else if (!folder.IsLoaded && folder.ChildNodes.Count == 0)
            {
                folder.ChildNodes.Add(new FolderInfo { IsDefaultNull = true });
            }
            foreach (FolderInfo child in folder.LoadedChildren)
            {
                ExpandWhenInit(child);
            }
        }

        /// <summary>
        /// The folder of path, looked for beneath virtual folders and beneath the folders above
        /// path, which are loaded on the way when isLoading; null when there is none.
        /// </summary>
        private FolderInfo FindFolder(IEnumerable<FolderInfo> folders, string path, bool isLoading = true)
        {
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return null;
            }
            foreach (FolderInfo folder in folders.Where(o => o != null && !o.IsDefaultNull).ToList())
            {
                if (CommonProvider.IsPathEqual(folder.FullPath, path))
                {
                    return folder;
                }
                if (CommonProvider.IsShellPath(folder.FullPath) || CommonProvider.CheckIsTopLevel(folder.FullPath, path))
                {
                    if (isLoading)
                    {
                        RefreshData(folder);
                    }
                    FolderInfo found = FindFolder(folder.LoadedChildren, path, isLoading);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>The nearest loaded folder above path; null when there is none.</summary>
        private static FolderInfo FindParentFolder(IEnumerable<FolderInfo> folders, string path)
        {
            foreach (FolderInfo folder in folders.Where(o => o != null && !o.IsDefaultNull))
            {
                bool isAbove = CommonProvider.CheckIsTopLevel(folder.FullPath, path);
                if (isAbove || CommonProvider.IsShellPath(folder.FullPath))
                {
                    FolderInfo below = FindParentFolder(folder.LoadedChildren, path);
                    if (below != null)
                    {
                        return below;
                    }
                    if (isAbove)
                    {
                        return folder;
                    }
                }
            }
            return null;
        }

        private static void CollectChecked(FolderInfo folder, Collection<string> paths)
        {
            if (folder == null || folder.IsDefaultNull || folder.IsChecked == false)
            {
                return;
            }
            if (folder.IsChecked == true && !CommonProvider.IsShellPath(folder.FullPath))
            {
                paths.Add(folder.FullPath);
                return;
            }
            if (folder.IsChecked == true && !folder.IsLoaded)
            {
                foreach (string path in CommonProvider.GetShellSubPaths(folder.ShellObject as DataSourceShell))
                {
                    paths.Add(path);
                }
                return;
            }
            foreach (FolderInfo child in folder.LoadedChildren)
            {
                CollectChecked(child, paths);
            }
            foreach (string file in folder.CheckedFiles)
            {
                paths.Add(file);
            }
        }
    }
}
