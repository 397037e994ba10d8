/*
 * A WPF user control that shows a checkable folder tree and hands most of its work to
 * UCFileTreeViewModel, which is both its DataContext and the owner of the tree data and
 * checked-path bookkeeping. The control turns TreeView selection, expansion and checkbox clicks
 * into view model calls, then raises events to the host. The events are SelectedPathChange and
 * ChosePathChanged for selection, CheckedItemChange for checks, and
 * FileExplorerLoadingCompletedChangedTree when loading ends. The last selected path is kept in
 * _selectPath, which selection handling and SetSelectPath both write. Filters sit in static
 * DataFactory properties that the constructor resets, so the Set...Filter methods must be called
 * after construction.
 */
using Dalvetia.Dashboard.FileExplorer.Data;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Model;
using Dalvetia.Dashboard.FileExplorer.Shell;
using Dalvetia.Dashboard.FileExplorer.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dalvetia.Dashboard.FileExplorer
{

    public partial class UCFileTree : UserControl, IFileTree
    {

        /// <summary>
        /// Owns the tree's items, checked entries and loading state; created once per control and
        /// never replaced.
        /// </summary>
        private UCFileTreeViewModel viewModel;
        public event SelectedPathChangeEventHandle SelectedPathChange;
        public event CheckedItemChangeEventHandle CheckedItemChange;
        public event ChosePathChangeEventHandle ChosePathChanged;

        public static readonly DependencyProperty DefaultSelectedPathProperty = DependencyProperty.Register("DefaultSelectedPath", typeof(string), typeof(UCFileTree), new PropertyMetadata(string.Empty));

        private List<string> shellSubPaths = new List<string>();

        public UCFileTree()
        {
           // The view model gets a reference to this control.
           viewModel = new UCFileTreeViewModel(this);
            InitializeComponent();
            // These filters are static, so they are shared by every instance: building any new
            // UCFileTree clears filters that were set for another tree.
            DataFactory.FilterDriveTypes = null;
            DataFactory.FilterKeywords = null;
            DataFactory.FilterPaths = null;
            DataFactory.NotBackupPaths = null;
            DataContext = viewModel;
            treeDirectory.SelectedItemChanged += treeDirectory_SelectedItemChanged;
            Unloaded += UCFileTree_Unloaded;
            Loaded += UCFileTree_Loaded;
            // Relays the view model's loading-complete signal through this control's own event, so
            // hosts do not subscribe to the view model directly.
            viewModel.FileExplorerLoadingCompletedChangedVM += FileExplorerLoadingCompletedChangedVM;
        }

        /// <summary>
        /// The null check lets the view model finish loading even when no host has subscribed.
        /// </summary>
        private void FileExplorerLoadingCompletedChangedVM()
        {
            if (FileExplorerLoadingCompletedChangedTree != null)
            {
                FileExplorerLoadingCompletedChangedTree();
            }
        }

        public event FileExplorerLoadingCompletedEventhandle FileExplorerLoadingCompletedChangedTree;


        private void UCFileTree_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the static exit flag each time the control is loaded, so a new session does
            // not see a leftover exit state.
            if (CommonProvider.IsExplorerExit)
            {
                CommonProvider.IsExplorerExit = false;
            }
        }

        private void UCFileTree_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Order of steps: record the path, raise SelectedPathChange with the folder's data, log,
        /// then raise ChosePathChanged with the plain path. A selection that is not a FolderInfo,
        /// such as null after the tree is cleared, is ignored and leaves SelectPath unchanged.
        /// </summary>
        private void treeDirectory_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            FolderInfo folder = treeDirectory.SelectedItem as FolderInfo;
            if (folder == null)
                return;
            SelectPath = folder.FullPath;
            if (SelectedPathChange != null)
            {
                SelectedPathChange(folder.FileExplorerData);
            }
            LogHelper.Log("UCFileTree ChosedPathChanged:{0}",_selectPath);
            if (ChosePathChanged != null)
            {
                ChosePathChanged(_selectPath);
            }
        }

        private void treeDirectory_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded is a routed event, so OriginalSource picks the item that actually expanded,
            // which may be nested below the item that raised the handler.
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item == null)
                return;
            if (!(item.Header is FolderInfo))
                return;
            FolderInfo folder = item.Header as FolderInfo;
            // Asks the view model to reload the expanded folder's children, so their content is
            // current when they are shown.
            viewModel.RefreshData(folder);
        }


        private void treeDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Click bubbles up from any element in the tree, so only CheckBox sources with a
            // definite true or false state are handled. An indeterminate (null) box is skipped.
            CheckBox box = e.OriginalSource as CheckBox;
            if (box == null)
                return;
            if (!(box.IsChecked.HasValue))
                return;
            // The checkbox Tag carries the FolderInfo it belongs to. Untagged boxes, and folders
            // with an empty path, are ignored.
            FolderInfo folder = box.Tag as FolderInfo;
            if (folder == null)
                return;

            if (CommonProvider.IsNullOrEmpty(folder.FullPath))
                return;
            string absolutePath = folder.FullPath;
            LogHelper.Log("CheckedPath:{0}-->{1}", absolutePath, box.IsChecked);
            // A regular path is synced as a single entry. A shell path is expanded into its sub
            // paths, and each one is synced with the same checked value.
            if (!CommonProvider.IsShellPath(absolutePath))
            {
                viewModel.SyncCheckedItem(absolutePath, box.IsChecked.Value);
            }
            else
            {
                DataSourceShell ds = folder.ShellObject as DataSourceShell;
                if (ds != null)
                {
                    List<string> paths = CommonProvider.GetShellSubPaths(ds);
                    foreach (var path in paths)
                    {
                        viewModel.SyncCheckedItem(path, box.IsChecked.Value);
                    }
                }
            }
            if (CheckedItemChange != null)
            {
                if (!CommonProvider.IsShellPath(absolutePath))
                {
                    CheckedItemChange(folder.FileExplorerData, box.IsChecked);
                }
                else
                {
                    // For a shell folder, one event is raised per child node, each carrying the
                    // parent's FileExplorerData with that child's IsChecked. A shell folder with
                    // three children raises three events.
                    for (int j = 0; j < folder.ChildNodes.Count; j++)
                    {
                        FolderInfo childNode = folder.ChildNodes[j];
                        CheckedItemChange(folder.FileExplorerData, childNode.IsChecked);
                    }
                }
            }
        }

        private string _selectPath;
        /// <summary>
        /// Only stores the value. No event or binding notification is raised, so callers learn of
        /// changes through the selection events.
        /// </summary>
        public string SelectPath
        {
            get { return _selectPath; }
            set
            {
                if (_selectPath != value)
                {
                    _selectPath = value;
                }
            }
        }

        public Collection<string> CheckedFileSystemEntries
        {
            get { return viewModel.SelectedFileSystemEntries; }
        }

        /// <summary>
        /// True when the tree has at least one top-level item, whether or not it is loaded or
        /// checked.
        /// </summary>
        public bool IsTreeViewItemExist
        {
            get
            {
                if (treeDirectory.Items.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public string DefaultSelectedPath
        {
            get { return (string)GetValue(DefaultSelectedPathProperty); }
            set
            {
                SetValue(DefaultSelectedPathProperty, value);
            }
        }

        #region IUCMyFilesView
        public IUserControlFilesExplorer Host { get; set; }

        /// <summary>
        /// A path that is not an existing directory, including one removed since it was selected,
        /// is returned as string.Empty.
        /// </summary>
        public string GetSelectedPath() 
        {
            LogHelper.Log("UCFileTree GetSelectPath:{0}", _selectPath);
            return Directory.Exists(_selectPath) ? _selectPath : string.Empty;
        }

        /// <summary>
        /// Focuses the control first. The search starts from the current selection, or from the
        /// first top-level item if nothing is selected. An empty request falls back to
        /// DefaultSelectedPath. SelectPath is updated even if the view model does not find the
        /// path.
        /// </summary>
        public void SetSelectPath(string currentPath)
        {
            this.Focus();
            if (treeDirectory.Items == null)
                return;
            FolderInfo root = treeDirectory.SelectedItem as FolderInfo;
            if (root == null && treeDirectory.Items.Count > 0)
                root = treeDirectory.Items.GetItemAt(0) as FolderInfo;
            if (root == null)
                return;
            if (CommonProvider.IsNullOrEmpty(currentPath)&&!CommonProvider.IsNullOrEmpty(DefaultSelectedPath))
            {
                currentPath=DefaultSelectedPath;
            }
            LogHelper.Log("selectpath:{0}", currentPath);
            viewModel.SelectItem(root, currentPath);
            SelectPath = currentPath;
        }

        public bool? GetFolderCheckedStatus(string path, bool isFolder)
        {

            return viewModel.GetItemCheckedStatus(path, isFolder);
        }

        public bool IsLoadingCompleted()
        {
            return viewModel.IsLoadingCompleted;
        }

        public void SetCheckedItems(IEnumerable<string> allCheckItems)
        {
            viewModel.SetCheckedItems(allCheckItems);
        }

        /// <summary>
        /// Routes by kind: folders go to SetShellItem or SetCheckedItem depending on whether the
        /// path is a shell path, and files go to SetFile. All of them pass true; SetUnCheckedItem
        /// mirrors this with false.
        /// </summary>
        public void SetCheckedItem(string checkItem, bool isFolder)
        {
            if (isFolder)
            {
                if (CommonProvider.IsShellPath(checkItem))
                {
                    viewModel.SetShellItem(checkItem, true);
                }
                else
                {
                    viewModel.SetCheckedItem(checkItem,true);
                }
            }
            else
            {
                viewModel.SetFile(checkItem, true);
            }
        }

        public void SetUnCheckedItems(IEnumerable<string> allUnCheckItems)
        {
            viewModel.SetUnCheckedItems(allUnCheckItems);
        }

        public void SetUnCheckedItem(string unCheckedItem, bool isFolder)
        {
            if (isFolder)
            {
                if (CommonProvider.IsShellPath(unCheckedItem))
                {
                    viewModel.SetShellItem(unCheckedItem, false);
                }
                else
                {
                    viewModel.SetCheckedItem(unCheckedItem, false);
                }
            }
            else
            {
                viewModel.SetFile(unCheckedItem, false);
            }
        }


        public void RefreshFolder(FolderInfo folder)
        {
            viewModel.RunRefreshFolder(folder);
        }

        /// <summary>
        /// Looks only at top-level items. A root that is checked or partly checked (null) means
        /// something is selected. An empty tree counts as nothing selected.
        /// </summary>
        public bool IsNothingSelected
        {
            get
            {
                bool isNothingSelected = true;
                if (treeDirectory.Items.Count > 0)
                {
                    for (int i = 0; i < treeDirectory.Items.Count; i++)
                    {
                        FolderInfo folderInfo = treeDirectory.Items[i] as FolderInfo;
                        if (folderInfo.IsChecked == true || folderInfo.IsChecked == null)
                        {
                            return false;
                        }
                    }
                }
                return isNothingSelected;
            }
        }
        /// <summary>
        /// Also looks only at top-level items, and any unchecked or partly checked root gives
        /// false. An empty tree returns true, so IsSelectedAll and IsNothingSelected can both be
        /// true at once.
        /// </summary>
        public bool IsSelectedAll
        {
            get
            {
                if (treeDirectory.Items.Count > 0)
                {
                    for (int i = 0; i < treeDirectory.Items.Count; i++)
                    {
                        FolderInfo folderInfo = treeDirectory.Items[i] as FolderInfo;
                        if (folderInfo.IsChecked == false || folderInfo.IsChecked == null)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Sets only the top-level items. Whether children follow depends on FolderInfo's IsChecked
        /// setter.
        /// </summary>
        public void CheckAll()
        {
            if (treeDirectory.Items.Count > 0)
            {
                for (int i = 0; i < treeDirectory.Items.Count; i++)
                {
                    FolderInfo folderInfo = treeDirectory.Items[i] as FolderInfo;
                    if (folderInfo != null)
                    {
                        folderInfo.IsChecked = true;
                    }
                }
            }
        }

        public void UnCheckAll()
        {
            if (treeDirectory.Items.Count > 0)
            {
                for (int i = 0; i < treeDirectory.Items.Count; i++)
                {
                    FolderInfo folderInfo = treeDirectory.Items[i] as FolderInfo;
                    if (folderInfo != null)
                    {
                        folderInfo.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the existing tree before building a new one from DefaultSelectedPath and the
        /// optional data, then resets the scroll position to the top.
        /// </summary>
        public void InitTree(List<FileExplorerData> data = null)
        {
            LogHelper.Log("UCFileTree Init Tree with data ==>");
            viewModel.ClearAll();
            viewModel.InitTree(DefaultSelectedPath, data);
            ScrollToTop();
            LogHelper.Log("UCFileTree Init Tree with data <== ");
        }

        public void AddData(FileExplorerData childData)
        {
            FolderInfo folder = null;
            // SelectedItem is read through the Dispatcher so AddData can be called from a worker
            // thread. The view model call below still runs on the caller's thread.
            Dispatcher.Invoke(new Action(()=> {
                folder = treeDirectory.SelectedItem as FolderInfo;
            }));
            // With no folder selected, the new data is dropped silently.
            if (folder == null)
            { 
                return;           
            }
            viewModel.AddData(folder, childData);
        }

        public void ScrollToTop()
        {
            try
            {
               
                // Walks the TreeView template: its first visual child, then that child's first
                // child, which is expected to be the ScrollViewer. With a different template the
                // cast yields null and nothing scrolls. Before the template is applied the child
                // count is zero.
                int childCount = VisualTreeHelper.GetChildrenCount(treeDirectory);
                if (childCount > 0)
                {
                    DependencyObject visualChild = VisualTreeHelper.GetChild(treeDirectory, 0);
                    ScrollViewer scrollViewer = VisualTreeHelper.GetChild(visualChild, 0) as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToTop();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        public void ClearAll()
        {
            viewModel.ClearAll();
        }

        public void SetDriveFilterForInclude(List<DriveType> driveTypes)
        {
            // Compares by reference, so passing the same list instance again does nothing. A
            // different list with equal contents is still assigned.
            if (DataFactory.FilterDriveTypes != driveTypes)
            {
                DataFactory.FilterDriveTypes = driveTypes;
            }
        }

        public void SetKeywordFilterForExclude(List<string> keywords)
        {
            if (DataFactory.FilterKeywords != keywords)
            {
                DataFactory.FilterKeywords = keywords;
            }
        }

        public void SetPathsFilterForExclude(IEnumerable<string> paths)
        {
            // A null argument leaves the previous filter in place instead of clearing it. ToList
            // takes a snapshot, so later changes to the caller's sequence are not seen.
            if (CommonProvider.IsNull(paths))
                return;
           DataFactory.FilterPaths = paths.ToList();
        }

        public void SetPathsNotBackupForExclude(IEnumerable<string> paths)
        {
            if (CommonProvider.IsNull(paths))
                return;
            DataFactory.NotBackupPaths = paths.ToList();
        }

     
        /// <summary>
        /// Returns the view model's live collection rather than a copy.
        /// </summary>
        public Collection<string> GetCheckedPaths()
        {
            LogHelper.Log("UCFileTree GetCheckedPaths: ");
            return CheckedFileSystemEntries;
        }

        /// <summary>
        /// Child nodes are added first with their tri-state value, then checked files as true.
        /// Duplicate keys are skipped, so a child node's state wins over a checked file with the
        /// same path. If an exception occurs it is logged, and the entries gathered so far are
        /// returned.
        /// </summary>
        private Dictionary<string, bool?> GetCheckedItems(FolderInfo folder)
        {
            Dictionary<string, bool?> checkedItems = new Dictionary<string, bool?>();
            try
            {
                if (folder.ChildNodes != null)
                {
                    for (int i = 0; i < folder.ChildNodes.Count; i++)
                    {
                        FolderInfo childNode = folder.ChildNodes[i];
                        if (childNode.FullPath != null && !CommonProvider.IsContains(checkedItems.Keys, childNode.FullPath))
                        {
                            checkedItems.Add(childNode.FullPath, childNode.IsChecked);
                        }
                    }
                }
                if (folder.CheckedFiles != null)
                {
                    foreach (string checkedFiles in folder.CheckedFiles)
                    {
                        if (!CommonProvider.IsContains(checkedItems.Keys, checkedFiles))
                        {
                            checkedItems.Add(checkedFiles, true);
                        }
                    }
                }
            
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.Write(ex.ToString());
            }
            return checkedItems;
        }


        /// <summary>
        /// Reuses the shellSubPaths field: each call clears it and returns the same list instance,
        /// so a later call overwrites what an earlier caller holds. Non-shell folders yield an
        /// empty list.
        /// </summary>
        private List<string> getShellSubPaths(FolderInfo folder)
        {
            shellSubPaths.Clear();
            if(!CommonProvider.IsShellPath(folder.FullPath))
            {
                return shellSubPaths;
            }
            DataSourceShell shell = folder.ShellObject as DataSourceShell;
            getSubPathByRecursion(shell);
            return shellSubPaths;
        }

        /// <summary>
        /// Sub items with an empty Path are treated as containers and searched recursively. Every
        /// other sub item adds its Path as a leaf, so only concrete paths end up in the list.
        /// </summary>
        private void getSubPathByRecursion(DataSourceShell shell)
        {
           var subItems = shell.GetSubItems(true);
           foreach (var sub in subItems)
           {
               if (CommonProvider.IsNullOrEmpty(sub.Path))
               {
                   getSubPathByRecursion(sub);
               }
               else
               {
                   shellSubPaths.Add(sub.Path);
               }
           }
        }

        #endregion
   }
}
