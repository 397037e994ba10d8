/*
 * Hosts a folder tree and a file list and keeps their selection and check marks in step. It also
 * re-raises those changes to the owner through its own events. The constructor wires tree events
 * to view updates and view events to tree updates, so a navigation or check in one pane is
 * mirrored in the other. Alongside the panes' own check state, clickCheckedPaths records paths the
 * user checked directly; when IsEnableCheckLogicPath is on, GetCheckedPaths uses it to rewrite the
 * panes' result. Filters are written to DataFactory, and static helpers act on the panes of the
 * most recently constructed instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Model;
using Dalvetia.Dashboard.FileExplorer.Data;

namespace Dalvetia.Dashboard.FileExplorer
{
    /// <summary>
    /// UserControlFilesExplorer.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlFilesExplorer : UserControl, IUserControlFilesExplorer
    {
        #region Members
        /// <summary>
        /// Text of the active search. Navigation in either pane resets it to empty, and while it is
        /// non-empty, checks made in the view are not copied to the tree.
        /// </summary>
        public static readonly DependencyProperty SearchWordsProperty =
            DependencyProperty.Register("SearchWords", typeof(string), typeof(UserControlFilesExplorer),
                                        new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsEnableDragProperty =
            DependencyProperty.Register("IsEnableDrag", typeof(bool), typeof(UserControlFilesExplorer),
                                        new PropertyMetadata(false));
        public static readonly DependencyProperty IsOpenFileInViewProperty =
            DependencyProperty.Register("IsOpenFileInView", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(true));
        public static readonly DependencyProperty DefaultSelectedPathProperty =
            DependencyProperty.Register("DefaultSelectedPath", typeof(string), typeof(UserControlFilesExplorer), new PropertyMetadata(@"::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"));
        /// <summary>
        /// When true, GetCheckedPaths passes its result through checkLogicPaths before returning
        /// it.
        /// </summary>
        public static readonly DependencyProperty IsEnableCheckLogicPathProperty =
            DependencyProperty.Register("IsEnableCheckLogicPath", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        /// <summary>
        /// Full path of the last tree selection, returned by GetSelectedPath; it stays null until
        /// the tree reports a non-null selection.
        /// </summary>
        private string _selectedPath;
        /// <summary>
        /// Kept so GetCheckedFilesWithFilter can give FileExplorerHelper the same filter the view
        /// received.
        /// </summary>
        private List<string> _extensionFilter;
        private FileExplorerData _currentSelectedFileExplorerData;
        private List<FileExplorerData> _currentDataSource;
        public event FilesExplorerSelectedPathChangeEventHandle FilesExplorerSelectedPathChanged;
        public event FileExplorerCheckedItemChangeEventhandle FileExplorerCheckedItemChanged;
        public event FileExplorerFileChangeEventhandle FileExplorerFileChanged;
        public event FileExplorerSearchEventhandle FileExplorerSearchFinished;
        public event FileExplorerLoadingCompletedEventhandle FileExplorerLoadingCompletedChanged; 
        /// <summary>
        /// Paths the user checked directly in either pane. updateClickCheckPath maintains it,
        /// LoadDataSource clears it and checkLogicPaths reads it.
        /// </summary>
        private List<string> clickCheckedPaths = new List<string>(); 
        #endregion
        #region Constructor
        /// <summary>
        /// Static copies of one instance's parts, overwritten by every constructor call, so
        /// RefreshFileView, ShowMask, HideMask and IsLoadingCompleted act on the last constructed
        /// control.
        /// </summary>
        private static UCFileView FileView = null;
        private static System.Windows.Controls.Border BorderMask = null;
        internal static UCFileTree FileTree;
        public UserControlFilesExplorer()
        {
            // The named parts exist only after InitializeComponent, so it must run before they are
            // copied, given a Host and subscribed to.
            InitializeComponent();
            BorderMask = borderMask;
            FileView = this.fileView;
            FileTree = this.fileTree;
            fileView.Host = this;
            fileTree.Host = this;
            // Tree-to-view links: selection and check changes in the tree update the view and are
            // re-raised to the owner.
            this.fileTree.SelectedPathChange += new SelectedPathChangeEventHandle(fileTree_SelectedPathChanged);
            this.fileTree.CheckedItemChange += new CheckedItemChangeEventHandle(fileTree_CheckedItemChanged);
            this.fileTree.ChosePathChanged += new ChosePathChangeEventHandle(fileTree_ChosedPathChanged);
            // View-to-tree links: checks and folder changes in the view are pushed back into the
            // tree.
            this.fileView.ChildItemChecked += new ChildItemCheckedEventHandle(fileView_ChildItemCheckedChanged);
            this.fileView.CurrentDirectoryChanged += new CurrentDirectoryChangedEventHandle(fileView_CurrentDirectoryChanged);
            this.fileView.ItemChecked += new ItemCheckedEventHandle(fileView_ItemChecked);
            this.Loaded += new RoutedEventHandler(UserControlFilesExplorer_Loaded);
            this.fileTree.FileExplorerLoadingCompletedChangedTree += this.fileTree_FileExplorerLoadingCompletedChangedTree;
        }

        /// <summary>
        /// Passes the tree's loading-completed signal on to subscribers of this control.
        /// </summary>
        private void fileTree_FileExplorerLoadingCompletedChangedTree()
        {
            if (this.FileExplorerLoadingCompletedChanged != null)
            {
                this.FileExplorerLoadingCompletedChanged();
            }
        }

        private void UserControlFilesExplorer_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Forwards the view's plain item-check signal without touching the tree or
        /// clickCheckedPaths.
        /// </summary>
        private void fileView_ItemChecked()
        {
            if (FileExplorerCheckedItemChanged != null)
            {
                FileExplorerCheckedItemChanged();
            }
        }

        /// <summary>
        /// Records the check in clickCheckedPaths and mirrors it into the tree only when
        /// SearchWords is empty. It then raises FileExplorerCheckedItemChanged in both cases.
        /// </summary>
        private void fileView_ChildItemCheckedChanged(string path, bool isFolder, bool isChecked)
        {
            LogHelper.Log(string.Format("path:{0} IsChecked:{1}", path, isChecked));
            updateClickCheckPath(path, isChecked);
            if (string.IsNullOrEmpty(SearchWords))
            {
                if (isChecked)
                {
                    this.fileTree.SetCheckedItem(path, isFolder);
                }
                else
                {
                    this.fileTree.SetUnCheckedItem(path, isFolder);
                }
            }

            if (FileExplorerCheckedItemChanged != null)
            {
                FileExplorerCheckedItemChanged();
            }
        }

        /// <summary>
        /// Opening a folder in the view moves the tree selection to it and ends any search.
        /// </summary>
        private void fileView_CurrentDirectoryChanged(string path)
        {
            LogHelper.Log("fileView_CurrentDirectoryChanged:" + path);
            this.fileTree.SetSelectPath(path);
            SearchWords = string.Empty;
        }

        /// <summary>
        /// A null isChecked is recorded in clickCheckedPaths as unchecked, but the view still
        /// receives the null itself.
        /// </summary>
        private void fileTree_CheckedItemChanged(FileExplorerData data, bool? isChecked)
        {
            LogHelper.Log("Path:{0} IsChecked:{1}", data, isChecked);
            updateClickCheckPath(data.FullPath, isChecked ?? false);
            fileView.SetCheckItem(data.FullPath, isChecked);

            if (FileExplorerCheckedItemChanged != null)
            {
                FileExplorerCheckedItemChanged();
            }
        }

        /// <summary>
        /// The view is pointed at the new folder before FilesExplorerSelectedPathChanged fires, so
        /// handlers see _selectedPath already updated. _currentSelectedFileExplorerData is set only
        /// after the handlers and the search reset have run.
        /// </summary>
        private void fileTree_SelectedPathChanged(FileExplorerData SelectedData)
        {
            if (SelectedData == null)
                return;
            LogHelper.Log("fileTree_SelectedPathChanged:{0}", SelectedData);
            _selectedPath = SelectedData.FullPath;
            fileView.SetPath(SelectedData);
            if (FilesExplorerSelectedPathChanged != null)
            {
                FilesExplorerSelectedPathChanged(_selectedPath);
            }
            SearchWords = string.Empty;
            _currentSelectedFileExplorerData =SelectedData;
        }

        private void fileTree_ChosedPathChanged(string ChosedPath)
        {
        }

        #region Search

        void fileView_ItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;
            if (e.NewItems == null)
                return;
            var list = e.NewItems.OfType<FileItem>();
        }

        /// <summary>
        /// Replaces the view's items with the given file list.
        /// </summary>
        void searchSummary_SearchCategoryChanged(List<FileItem> files)
        {
            fileView.LoadDataSource(files);
        }

        void fileView_SearchFinished()
        {
        }
        #endregion
        #endregion
        #region APIS

        /// <summary>
        /// Adds a node to the tree only; the view is not touched here.
        /// </summary>
        public void AddData(FileExplorerData childData)
        {
            fileTree.AddData(childData);
        }

        /// <summary>
        /// True only when neither pane reports a selection.
        /// </summary>
        public bool IsNothingSelected
        {
            get
            {
                return fileTree.IsNothingSelected && fileView.IsNothingSelected;
            }
        }

        public bool IsSelectedAll
        {
            get { return fileTree.IsSelectedAll; }
        }

        public bool IsTreeViewItemExist
        {
            get { return fileTree.IsTreeViewItemExist; }
        }

        public string SearchWords
        {
            get { return (string)GetValue(SearchWordsProperty); }
            set { SetValue(SearchWordsProperty, value); }
        }

        /// <summary>
        /// The tree's list is used first. The view's list is used when CommonProvider.IsNull
        /// rejects the tree's list. The result is optionally rewritten by checkLogicPaths and then
        /// logged entry by entry. It can be null, so callers must handle that.
        /// </summary>
        public Collection<string> GetCheckedPaths()
        {
            var result = fileTree.CheckedFileSystemEntries;
            if(CommonProvider.IsNull(result))
            {
                result = fileView.CheckedFileSystemEntries;
                LogHelper.Log("tree result is null, use view .");
            }
            if(IsEnableCheckLogicPath)
            {
                result = checkLogicPaths(result);
            }
            LogHelper.Log("Checked Result is null?? {0}",result==null);
            if (result != null)
            {
                LogHelper.Log("Checked Result is:<----------");
                foreach (var path in result)
                {
                    LogHelper.Log(path);
                }
                LogHelper.Log("Checked Result over:---------->");
            }
            return result;
        }

        /// <summary>
        /// Applies the same paths to tree and view. A null collection changes nothing, and the
        /// method returns true in every case.
        /// </summary>
        public bool SetCheckedItems(IEnumerable<string> collection)
        {
            if (collection != null)
            {
                LogHelper.Log("Set CheckedItems======begin");
                foreach (var item in collection)
                {
                    LogHelper.Log(item);
                }
                LogHelper.Log("Set CheckedItems======end");
                fileTree.SetCheckedItems(collection);
                fileView.SetDefaultCheckedItems(collection.ToList());
            }
            return true;
        }

        public bool SetCheckedItems(IEnumerable<string> collection, bool isSumFiles)
        {
            if (collection != null)
            {
                LogHelper.Log("Set CheckedItems======begin");
                foreach (var item in collection)
                {
                    LogHelper.Log(item);
                }
                LogHelper.Log("Set CheckedItems======end");
                fileTree.SetCheckedItems(collection);
                fileView.SetDefaultCheckedItems(collection.ToList());
            }
            return true;
        }

        /// <summary>
        /// Checks one path in the tree only, always passing true for the folder flag.
        /// </summary>
        public bool SetCheckedItem(string path)
        {
            LogHelper.Log("SelectPath");
            fileTree.SetCheckedItem(path, true);
            return true;
        }

        /// <summary>
        /// collection must not be null, because it is enumerated for logging before the tree sees
        /// it. Only the tree is updated.
        /// </summary>
        public void SetUnCheckedItems(IEnumerable<string> collection)
        {
            LogHelper.Log("UnCheck collection:");
            foreach (var item in collection)
            {
                LogHelper.Log(item);
            }
            fileTree.SetUnCheckedItems(collection);
        }

        public void SetUnCheckedItem(string path)
        {
            LogHelper.Log("UnCheck:  " + path);
            fileTree.SetUnCheckedItem(path, true);
        }

        /// <summary>
        /// Both panes are set; the view receives a null path together with the new state.
        /// </summary>
        public void CheckAll()
        {
            LogHelper.Log("SelectAll");
            fileTree.CheckAll();
            fileView.SetCheckItem(null, true);
        }

        public void UnCheckAll()
        {
            LogHelper.Log("UnCheckAll");
            fileTree.UnCheckAll();
            fileView.SetCheckItem(null, false);
        }

        /// <summary>
        /// Resets the view and clickCheckedPaths before building the tree, so clicks recorded for
        /// the previous source cannot affect checkLogicPaths. A null Datas is replaced by
        /// DefaultDataFactory's default source.
        /// </summary>
        public void LoadDataSource(List<FileExplorerData> Datas = null)
        {
            LogHelper.Log("LoadDataSource -->");
            fileView.Clear();
            clickCheckedPaths.Clear();
            if (Datas == null)
            {
                Datas = new DefaultDataFactory().InitDefaultDataSource(null, true);
            }
            this.fileTree.InitTree(Datas);
            _currentDataSource = Datas;
            LogHelper.Log("LoadDataSource  <-- ");
        }

        public void SetExtensionFilterForInclude(List<string> extensionFilter)
        {
            this.fileView.SetExtensionFilter(extensionFilter);
            _extensionFilter = extensionFilter;
            LogHelper.Log("SetExtensionFilter");
        }

        /// <summary>
        /// A null result from GetCheckedPaths yields an empty collection. Otherwise GetCheckedPaths
        /// runs a second time for the helper, so the checked list is built and logged twice.
        /// </summary>
        IEnumerable<string> IUserControlFilesExplorer.GetCheckedFilesWithFilter()
        {
            var result = GetCheckedPaths();
            if (result != null)
            {
                var helper = new FileExplorerHelper(GetCheckedPaths().ToList(), _extensionFilter);
                return helper.CollectPathFilePaths();
            }
            else
                return new Collection<string>();
        }

        /// <summary>
        /// The comparison is by reference: passing the same list instance again leaves DataFactory
        /// untouched, while a new list with equal contents is still assigned.
        /// </summary>
        public void SetDriveFilterForInclude(List<DriveType> driveTypes)
        {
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

        /// <summary>
        /// When CommonProvider.IsNull rejects paths, the previous DataFactory.FilterPaths stays in
        /// place. Otherwise it is replaced by a ToList copy, so later changes to the caller's
        /// sequence do not reach it.
        /// </summary>
        public void SetPathsFilterForExclude(IEnumerable<string> paths)
        {
            Utilities.Log.Loger.WriteLine("FilterPath: ");
            if (CommonProvider.IsNull(paths))
            {
                return;
            }
            foreach(var p in paths)
            {
                Utilities.Log.Loger.WriteLine("FilterPath: "+p);
            }
            DataFactory.FilterPaths = paths.ToList();
        }

        /// <summary>
        /// Same pattern as SetPathsFilterForExclude, but it writes DataFactory.NotBackupPaths.
        /// </summary>
        public void SetPathsNotBackupForExclude(IEnumerable<string> paths)
        {
            Utilities.Log.Loger.WriteLine("NotBackupPaths: ");
            if (CommonProvider.IsNull(paths))
            {
                return;
            }
            foreach (var p in paths)
            {
                Utilities.Log.Loger.WriteLine("NotBackupPaths: " + p);
            }
            DataFactory.NotBackupPaths = paths.ToList();
        }

        public void StartSearch(string searchWord)
        {
            fileView.Search(searchWord);
        }

        public string GetSelectedPath()
        {
            LogHelper.Log("GetSelectedPath");
            return _selectedPath;
        }
     
        /// <summary>
        /// Empties both panes but leaves clickCheckedPaths, _selectedPath and the DataFactory
        /// filters as they are.
        /// </summary>
        public void ClearFileExplorer()
        {
            this.fileView.Clear();
            this.fileTree.ClearAll();
        }

        /// <summary>
        /// Runs the action synchronously on the control's dispatcher thread.
        /// </summary>
        private void Invoke(Action a)
        {
            this.Dispatcher.Invoke(a);
        }

        #endregion

        /// <summary>
        /// Get or set Drag-to-check is Enabled.
        /// </summary>
        public bool IsEnableDrag
        {
            get { return (bool)GetValue(IsEnableDragProperty); }
            set { SetValue(IsEnableDragProperty, value); }
        }

        public bool IsOpenFileInView
        {
            get
            {
                return (bool)GetValue(IsOpenFileInViewProperty);
            }
            set
            {
                SetValue(IsOpenFileInViewProperty, value);
            }
        }

        public string DefaultSelectedPath
        {
            get
            {
                return (string)GetValue(DefaultSelectedPathProperty);
            }
            set
            {
                SetValue(DefaultSelectedPathProperty, value);
            }
        }

        public bool IsEnableCheckLogicPath
        {
            get { return (bool)GetValue(IsEnableCheckLogicPathProperty); }
            set { SetValue(IsEnableCheckLogicPathProperty, value); }
        }

        public void RefreshFolder(FolderInfo folder)
        {
            fileTree.RefreshFolder(folder);
        }

        /// <summary>
        /// Any exception from reloading is logged and swallowed. That includes the
        /// NullReferenceException raised when no instance has been constructed yet.
        /// </summary>
        public static void RefreshFileView()
        {
            try
            {
                FileView.ReLoad();
            }
            catch(Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        /// <summary>
        /// An empty path is passed to the view as is, and failures are logged rather than thrown.
        /// </summary>
        public void RefreshFileViewCheckStatus(string path="")
        {
            try
            {
                fileView.UpdateCheckStatus(path);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        public bool? GetFolderCheckedStatus(string path, bool isFolder)
        {
            return fileTree.GetFolderCheckedStatus(path, isFolder);
        }

        /// <summary>
        /// Does nothing until an instance has been constructed and BorderMask is set.
        /// </summary>
        public static void HideMask()
        {
            if (BorderMask != null)
            {
                BorderMask.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public static void ShowMask()
        {
            if (BorderMask != null)
            {
                BorderMask.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Unlike the mask helpers, this has no null check on FileTree, so an instance must have
        /// been constructed first.
        /// </summary>
        public static bool IsLoadingCompleted()
        {
            return FileTree.IsLoadingCompleted();
        }

        /// <summary>
        /// Each path from the panes is replaced by the clicked paths p for which
        /// CheckIsTopLevel(path, p) is true. A path that is itself in clickCheckedPaths, or has no
        /// such entries, is kept as is. A null or empty input, or an empty click list, returns the
        /// input unchanged; so does a list whose first element is null. Example: logicResult {C:\A,
        /// C:\B}, clicks {C:\A\x}. If CheckIsTopLevel(C:\A, C:\A\x) is true and nothing matches
        /// C:\B, the result is {C:\A\x, C:\B}.
        /// </summary>
        Collection<string> checkLogicPaths(Collection<string> logicResult)
        {
            if (logicResult == null ||logicResult.FirstOrDefault()==null)
                return logicResult;
            if (clickCheckedPaths == null || clickCheckedPaths.FirstOrDefault() == null)
                return logicResult;
            var checkedPaths = new Collection<string>();

            for (int i = 0; i < logicResult.Count; i++)
            {
                string logicPath = logicResult[i];
                if(clickCheckedPaths.Contains(logicPath))
                {
                    checkedPaths.Add(logicPath);
                    continue;
                }
                // Matches are added in click-list order. A clicked path can appear more than once
                // if it matches several logic paths.
                var children = clickCheckedPaths.Where(o => CommonProvider.CheckIsTopLevel(logicPath, o));
                if (children != null && children.FirstOrDefault() != null)
                {
                    foreach (var p in children.ToList())
                    {
                        checkedPaths.Add(p);
                    }
                }
                else
                {
                    checkedPaths.Add(logicPath);
                }
            }
            return checkedPaths;
        }

        /// <summary>
        /// Updates clickCheckedPaths for one check change, ignoring empty and shell paths. Entries
        /// o with CheckIsTopLevel(path, o) are removed first, whatever the new state. Checking then
        /// adds path once. Unchecking does not add path; it also removes entries o with
        /// CheckIsTopLevel(o, path).
        /// </summary>
        void updateClickCheckPath(string path, bool isChecked)
        {
            if (string.IsNullOrEmpty(path))
                return;
            if (CommonProvider.IsShellPath(path))
                return;
            var allSelsectedOnClickPaths = clickCheckedPaths.Where(o => CommonProvider.CheckIsTopLevel(path, o));
            if (allSelsectedOnClickPaths != null && allSelsectedOnClickPaths.FirstOrDefault() != null)
            {
                // ToList copies the matches first, because removing from clickCheckedPaths while
                // the lazy Where query is still enumerating it would throw.
                foreach (var p in allSelsectedOnClickPaths.ToList())
                {
                    clickCheckedPaths.Remove(p);
                }
            }
            if (isChecked)
            {
                if (!clickCheckedPaths.Contains(path))
                {
                    clickCheckedPaths.Add(path);
                }
            }
            else
            {
                var results = clickCheckedPaths.Where(o => CommonProvider.CheckIsTopLevel(o, path));
                if(results != null && results.FirstOrDefault()!=null)
                {
                    foreach(var p in results.ToList())
                    {
                        clickCheckedPaths.Remove(p);
                    }
                }
            }
        }
    }
}
