/*
 * A WPF control that lists the entries of one folder in the lvFiles grid and hands its IFileView
 * calls to a UCFileViewViewMode it creates and uses as its DataContext. Double-clicking either
 * opens a file with the shell or raises CurrentDirectoryChanged so the host can navigate, and
 * clicking a column header sorts the grid with folders and files kept apart. Checkbox clicks are
 * passed up or spread over all items. When dragging is allowed, shell drops of folders or of files
 * whose extension is in the filter are checked through Host, after which the view reloads or asks
 * to navigate. The owning window found on Loaded is needed by the drag image helper and for
 * refocusing after a drop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;
using System.Linq;
using Dalvetia.Dashboard.FileExplorer.ViewModels;
using System.Collections.Specialized;
using Dalvetia.Dashboard.FileExplorer;
using System.Windows.Interop;
using System.Runtime.InteropServices.ComTypes;
using Dalvetia.Dashboard.Controls.FileExplorer.DragDrop;
using Dalvetia.Dashboard.FileExplorer.Model;
using Dalvetia.Dashboard.FileExplorer.Interface;
using System.IO;

namespace Dalvetia.Dashboard.FileExplorer
{
    public partial class UCFileView : UserControl, IFileView
    {
        /// <summary>
        /// Defaults to true; when false, double-clicking a file no longer opens it and is treated
        /// like a folder, so CurrentDirectoryChanged is raised with the file's path.
        /// </summary>
        public static readonly DependencyProperty IsOpenFileInViewProperty = DependencyProperty.Register("IsOpenFileInView",
            typeof(bool), typeof(UCFileView), new PropertyMetadata(true));
        /// <summary>
        /// Defaults to false; only when true does MouseLeave turn AllowDrop back on after
        /// OnDragEnter has turned it off.
        /// </summary>
        public static readonly DependencyProperty IsEnableDragProperty = DependencyProperty.Register("IsEnableDrag",
           typeof(bool), typeof(UCFileView), new PropertyMetadata(false));

        #region fields
        private UCFileViewViewMode viewModel;
        /// <summary>
        /// Header and direction of the last sort; they decide whether the next click on a header
        /// flips the direction, and SetPath resets both.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastDirection;
        /// <summary>
        /// Window that hosts this control, found by walking up the visual tree on Loaded; it
        /// supplies the handle for the drag image helper and is activated after a drop.
        /// </summary>
        private Window _currentWindow;
        /// <summary>
        /// Extensions accepted for dropped files; the same list is passed to the view model.
        /// </summary>
        private List<string> _extensionFilter;
        private bool isLoaded = false;
        /// <summary>
        /// Folder now shown; doDrop compares it with the folder of the dropped files to choose
        /// between reloading and navigating.
        /// </summary>
        private string currentPath = string.Empty;
        /// <summary>
        /// Last search keyword; while it is non-empty, double-clicking a folder does not navigate.
        /// </summary>
        private string _searchWords = string.Empty;
        #endregion

        #region construct function
        public UCFileView()
        {
           
            // The view model is built before InitializeComponent and set as DataContext
            // afterwards, so bindings resolve against it once the XAML exists.
            viewModel = new UCFileViewViewMode(this);

            InitializeComponent();
            this.DataContext = this.viewModel;

            this.lvFiles.MouseDoubleClick += lvFiles_MouseDoubleClick;

            this.Loaded += new RoutedEventHandler(UCFileView_Loaded);
            this.Unloaded += new RoutedEventHandler(UCFileView_Unloaded);
            this.MouseLeave += new MouseEventHandler(UCFileView_MouseLeave);

            this.viewModel.SearchFinished += new CollectDataFinishEventHandle(viewModel_SearchFinished);
        }
         private void lvFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FileItem item = this.lvFiles.SelectedItem as FileItem;
            if (item == null)
            {
                return;
            }
            // A file that exists is opened with its default shell program; a failure to start it
            // is only logged.
            if (File.Exists(item.FullPath) && IsOpenFileInView)
            {
                try
                {
                    System.Diagnostics.Process.Start(item.FullPath);
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex);
                }
                return;
            }
            // Reached for folders, and for files when IsOpenFileInView is false; navigation is
            // skipped while search results are shown.
            if (String.IsNullOrEmpty(this._searchWords))
            {
                this.currentPath = item.FullPath;
                if (CurrentDirectoryChanged != null)
                {
                    CurrentDirectoryChanged(item.FullPath);
                }
            }
        }
        #endregion

        #region Click 事件
         /// <summary>
         /// Shared click handler for the list: header clicks sort, checkbox clicks propagate check
         /// states.
         /// </summary>
         private void ButtonBaseClickedHandler(object sender, RoutedEventArgs e)
         {
             try
             {
                 GridViewColumnHeader obj = e.OriginalSource as GridViewColumnHeader;
                 if (obj != null)
                 {
                     // The column's HeaderStringFormat holds the property name to sort by, so
                     // columns without it cannot be sorted.
                     if (obj.Column.HeaderStringFormat == null)
                     {
                         return;
                     }
                     string text = (string)obj.Column.HeaderStringFormat;
                     // The padding header fills space to the right of the last column and is not a
                     // real column.
                     if (obj.Role == GridViewColumnHeaderRole.Padding)
                     {
                         return;
                     }
                     ListSortDirection direction;
                     // A header not clicked before starts Descending; clicking it again toggles.
                     // For example, three clicks on the same header sort Descending, Ascending,
                     // Descending.
                     if (!ReferenceEquals(obj, this._lastHeaderClicked))
                     {
                         direction = ListSortDirection.Descending;
                     }
                     else if (_lastDirection == ListSortDirection.Ascending)
                     {
                         direction = ListSortDirection.Descending;

                     }
                     else
                     {
                         direction = ListSortDirection.Ascending;
                     }
                     Sort(text, direction);
                     if (direction == ListSortDirection.Ascending)
                     {
                         this.SetSortStyle(obj.Column, true);
                     }
                     else
                     {
                         this.SetSortStyle(obj.Column, false);
                     }

                     // Only the header template of the previously sorted column is cleared; the
                     // current column keeps the style just set.
                     if (_lastHeaderClicked != null && !ReferenceEquals(_lastHeaderClicked, obj))
                     {
                         _lastHeaderClicked.Column.HeaderTemplate = null;
                     }
                     _lastHeaderClicked = obj;
                     _lastDirection = direction;            
                 }
             }
             catch (Exception ex)
             {
                 LogHelper.Log(ex);
             }
             
             // Runs after the header logic whatever happened there, since a click can come from a
             // checkbox instead of a header.
             CheckBox checkbox = e.OriginalSource as CheckBox;
             if (checkbox != null && this.ChildItemChecked != null)
             {
                 // An item row's checkbox carries its FileItem in Tag and is reported through
                 // ChildItemChecked; a checkbox without one is treated as the select-all box and
                 // pushes its state to every item.
                 FileItem fileItem = checkbox.Tag as FileItem;
                 if (fileItem != null)
                 {
                     if (!CommonProvider.IsNullOrEmpty(fileItem.FullPath))
                     {
                         this.ChildItemChecked(fileItem.FullPath, fileItem.IsFolder, checkbox.IsChecked.Value);
                     }
                 }
                 else if (this.lvFiles.ItemsSource != null)
                 {
                     var list = this.lvFiles.ItemsSource.OfType<FileItem>();
                     if (list != null)
                     {
                         // The loop walks by index and stops at the first element that is not a
                         // FileItem, or at the end of the list.
                         int i = 0;
                         FileItem fileItem1 = list.ElementAtOrDefault(i);
                         while (fileItem1 != null)
                         {
                             fileItem1.IsChecked = checkbox.IsChecked.Value;
                             i = i + 1;
                             fileItem1 = list.ElementAtOrDefault(i);
                         }
                     }
                 }
             }
         }

        #endregion

         private void UCFileView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void UCFileView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again each time the control is added back into a visual tree; the flag
            // keeps the handlers from being attached twice.
            if (isLoaded) return;
            DependencyObject parentObj = VisualTreeHelper.GetParent(this);

            while (!(parentObj is Window) && parentObj != null)
            {
                parentObj = VisualTreeHelper.GetParent(parentObj);
            }

            this._currentWindow = parentObj as Window;

            ObservableCollection<FileItem> fileItems = this.lvFiles.ItemsSource as ObservableCollection<FileItem>;

            if (fileItems != null)
            {
                // This adds the handlers subscribed to ItemCollectionChanged at this moment;
                // handlers added to that event later are not attached to the collection.
                fileItems.CollectionChanged += ItemCollectionChanged;
            }

            var gridView = this.lvFiles.View as GridView;
            if (gridView != null && gridView.Columns != null)
            {
                gridView.Columns.CollectionChanged += Columns_CollectionChanged;
            }

            isLoaded = true;
        }

        void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The first column is pinned: any drag that moves a column into or out of index 0 is
            // moved straight back.
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                var gridView = this.lvFiles.View as GridView;
                if (gridView == null) return;
                if (gridView.Columns == null) return;
                if (e.NewStartingIndex == 0)
                {
                    // The handler is detached during the undo move so that move does not re-enter
                    // it. For example, dragging column 0 to index 2 gives Old=0, New=2, and
                    // Move(2, 0) returns it.
                    gridView.Columns.CollectionChanged -= Columns_CollectionChanged;
                    gridView.Columns.Move(e.NewStartingIndex, e.OldStartingIndex);
                    gridView.Columns.CollectionChanged += Columns_CollectionChanged;
                }
                if (e.OldStartingIndex == 0)
                {
                    gridView.Columns.CollectionChanged -= Columns_CollectionChanged;
                    gridView.Columns.Move(e.NewStartingIndex, e.OldStartingIndex);
                    gridView.Columns.CollectionChanged += Columns_CollectionChanged;
                }
            }
        }

        void UCFileView_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores dropping after OnDragEnter disabled it for an unsupported file, so the next
            // drag is checked again.
            if (this.IsEnableDrag)
            {
                this.AllowDrop = true;
            }
        }

        private void viewModel_SearchFinished()
        {
            if (SearchFinished != null)
            {
                this.SearchFinished();
            }
        }

        /// <summary>
        /// Clears the header template of every column, removing the sort display before a new
        /// folder is shown.
        /// </summary>
        private void RestoreSortStyle()
        {
            var gridView = this.lvFiles.View as GridView;
            if (gridView != null && gridView.Columns.IsNotNull())
            {
                foreach (GridViewColumn gvc in gridView.Columns)
                {
                    gvc.HeaderTemplate = null;
                }
            }
        }

        /// <summary>
        /// setCustomStyle
        /// </summary>
        /// <param name="column"></param>
        /// <param name="isAsc">Asc>true,Desc>false</param>
        private void SetSortStyle(GridViewColumn column, bool isAsc)
        {
            Style customHeaderStyle = null;
            if (isAsc)
            {
                customHeaderStyle = FileExplorerStyle.GetSortAscStyle(this.lvFiles);
            }
            else
            {
                customHeaderStyle = FileExplorerStyle.GetSortDescStyle(this.lvFiles);
            }
            // If the style lookup returns null, the column keeps its current header style.
            if (customHeaderStyle != null)
            {
                column.HeaderContainerStyle = customHeaderStyle;
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            if (string.IsNullOrEmpty(sortBy)) return;
            // Sorting applies to the default view of ItemsSource, which the view model and SetPath
            // share.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lvFiles.ItemsSource);

            dataView.SortDescriptions.Clear();

            // IsFile is the first sort key, in the same direction as the chosen column, so folders
            // and files are never mixed; ascending puts folders (false) first, descending puts
            // files first.
            SortDescription isFileSD = new SortDescription("IsFile", direction);
            dataView.SortDescriptions.Add(isFileSD);

            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }

        #region IFileView Members

        public void ReLoad()
        {
            if (viewModel != null)
            {
                viewModel.ReLoad();
            }
        }

        public void UpdateCheckStatus(string path = "")
        {
            if (viewModel != null)
            {
                viewModel.UpdateCheckStatus(path);
            }
        }

        /// <summary>
        /// Needs either a path or a shell object; otherwise the call is ignored and the current
        /// view stays.
        /// </summary>
        public void SetPath(FileExplorerData data)
        {
            if (data == null) return;
            if (data.FullPath == null && data.ShellObject == null) return;

            // Resetting the sort state means the first header click in the new folder sorts
            // descending again.
            this._lastHeaderClicked = null;
            this._lastDirection = ListSortDirection.Ascending;

            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lvFiles.ItemsSource);
            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
            }
            this.RestoreSortStyle();

            currentPath = data.FullPath;
            this.viewModel.SetCurrentPath(data);
        }

        public void SetCheckItem(string path, bool? isChecked)
        {
            this.viewModel.SetCheckItem(path, isChecked);
        }

        public void SetExtensionFilter(System.Collections.Generic.List<string> extensionFilter)
        {
            this._extensionFilter = extensionFilter;
            this.viewModel.SetExtensionFilter(extensionFilter);
        }

        public void Search(string keyword)
        {
            this._searchWords = keyword;
            viewModel.Search(keyword);
        }

        public void Clear()
        {
            viewModel.Clear();
        }

        public void LoadDataSource(List<FileItem> dataSource)
        {
            this.viewModel.LoadCustomData(dataSource);
        }

        /// <summary>
        /// Logs every checked path between markers before returning the list; a logging failure is
        /// logged and the list is still returned.
        /// </summary>
        public Collection<string> GetCheckedItems()
        {
            var checkedItems = this.viewModel.GetCheckedItems();
            try
            {
                LogHelper.Log("GetCheckedItems ==>");
                if (checkedItems.IsNotNull())
                {
                    foreach (var i in checkedItems)
                    {
                        LogHelper.Log(i);
                    }
                }
                LogHelper.Log("GetCheckedItems <==");
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex.Message);
            }
            return checkedItems;
        }

        /// <summary>
        /// Logs the incoming paths the same way, then hands them to the view model even when the
        /// list is null.
        /// </summary>
        public void SetCheckedItems(List<string> checkedItems)
        {
            LogHelper.Log("SetCheckedItems ==>");
            if (checkedItems.IsNotNull())
            {
                foreach (var i in checkedItems)
                {
                    LogHelper.Log(i);
                }
            }
            LogHelper.Log("SetCheckedItems <==");
            this.viewModel.SetCheckItems(checkedItems);
        }

        internal void SetDefaultCheckedItems(List<string> checkedItems)
        {
            this.viewModel.SetDefaultCheckedItems(checkedItems);
        }

        public event ItemCheckedEventHandle ItemChecked;

        public event ChildItemCheckedEventHandle ChildItemChecked;

        public event CurrentDirectoryChangedEventHandle CurrentDirectoryChanged;

        public event NotifyCollectionChangedEventHandler ItemCollectionChanged;

        public event CollectDataFinishEventHandle SearchFinished;

        public bool IsOpenFileInView
        {
            get
            {
                return (bool)this.GetValue(UCFileView.IsOpenFileInViewProperty);
            }
            set
            {
                this.SetValue(UCFileView.IsOpenFileInViewProperty, value);
            }
        }

        public bool IsEnableDrag
        {
            get
            {
                return (bool)this.GetValue(UCFileView.IsEnableDragProperty);
            }
            set
            {
                this.SetValue(UCFileView.IsEnableDragProperty, value);
            }
        }

        /// <summary>
        /// Receives the checked paths when files are dropped onto the view.
        /// </summary>
        public IUserControlFilesExplorer Host
        {
            get;
            set;
        }

        public Collection<string> CheckedFileSystemEntries
        {
            get
            {
                return this.viewModel.SelectedFileSystemEntries;
            }
        }

        public bool IsNothingSelected
        {
            get { return this.viewModel.IsNothingSelected; }
        }
        #endregion

        #region Drag and Drop
        protected override void OnDragEnter(DragEventArgs e)
        {
            // AllowDrop may have been turned off by an earlier drag over this control; it stays
            // off until the mouse leaves.
            if (!this.AllowDrop) return;
            e.Effects = DragDropEffects.Copy;
            bool dataPresent = e.Data.GetDataPresent(DataFormats.FileDrop);
            if (dataPresent)
            {
                String[] filenames = (String[])e.Data.GetData(DataFormats.FileDrop);
                // Only the first dropped path decides whether the whole drop is accepted.
                string filename = filenames.FirstOrDefault();

                string directoryName = Path.GetDirectoryName(filename);
                string exten = Path.GetExtension(filename);
                bool isDirectory = Directory.Exists(filename);
                if (isDirectory)
                {
                    this.doDropEnter(e);
                }
                else if (this._extensionFilter.Any(o => CommonProvider.IsEqual(o, exten)))
                {
                    this.doDropEnter(e);
                }
                else
                {
                    // Rejects the drag by switching dropping off; MouseLeave turns it back on when
                    // IsEnableDrag is set.
                    this.AllowDrop = false;
                }
            }
        }

        /// <summary>
        /// Starts the shell drag image: the cursor position relative to this control goes to the
        /// helper together with the owning window's handle, the data object and the chosen effect.
        /// </summary>
        private void doDropEnter(DragEventArgs e)
        {
            Win32Point pt;
            Point p = e.GetPosition(this);
            pt.x = (int)p.X;
            pt.y = (int)p.Y;

            WindowInteropHelper myHelper = new WindowInteropHelper(this._currentWindow);
            IDropTargetHelper helper = new DragDropHelper() as IDropTargetHelper;
            helper.DragEnter(myHelper.Handle, (System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref pt, (int)e.Effects);
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            // A new helper instance is created in each drag handler and told that the drag has
            // left.
            IDropTargetHelper helper = new DragDropHelper() as IDropTargetHelper;
            helper.DragLeave();
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            // Each drag-over reports Copy and moves the shell drag image to the cursor position.
            e.Effects = DragDropEffects.Copy;
            Win32Point pt;
            Point p = e.GetPosition(this);
            pt.x = (int)p.X;
            pt.y = (int)p.Y;

            IDropTargetHelper helper = new DragDropHelper() as IDropTargetHelper;
            helper.DragOver(ref pt, (int)e.Effects);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy;
            Win32Point pt;
            Point p = e.GetPosition(this);
            pt.x = (int)p.X;
            pt.y = (int)p.Y;

            IDropTargetHelper helper = new DragDropHelper() as IDropTargetHelper;
            // The helper is told about the drop first so the drag image is removed before the
            // files are handled.
            helper.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref pt, (int)e.Effects);

            bool dataPresent = e.Data.GetDataPresent(DataFormats.FileDrop);
            if (dataPresent)
            {
                String[] filenames = (String[])e.Data.GetData(DataFormats.FileDrop);
                string filename = filenames.FirstOrDefault();

                // The folder of the first dropped path becomes the target. For example, dropping
                // C:\a\b.txt gives directoryName C:\a, and C:\a\sub gives C:\a.
                string directoryName = Path.GetDirectoryName(filename);
                string exten = Path.GetExtension(filename);
                bool isDirectory = Directory.Exists(filename);
                if (isDirectory)
                {
                    if (directoryName != null)
                    {
                        // A root path such as C:\ has no parent folder, so a dropped drive root is
                        // ignored.
                        this.doDrop(directoryName, filenames);
                    }
                }
                else if (this._extensionFilter.Any(o => CommonProvider.IsEqual(o, exten)))
                {
                    if (directoryName != null)
                        this.doDrop(directoryName, filenames);
                }
            }
        }

        /// <summary>
        /// Marks all dropped paths as checked through Host, then shows their folder: it reloads if
        /// that folder is already shown, otherwise it asks the host to navigate there.
        /// </summary>
        private void doDrop(string directoryName, IEnumerable<string> checkedPaths)
        {
            if (directoryName != null && checkedPaths != null)
            {
                var paths = checkedPaths.ToList();
                if (this.Host != null)
                {
                    this.Host.SetCheckedItems(paths);
                }

                if (CommonProvider.IsPathEqual(this.currentPath, directoryName))
                {
                    this.ReLoad();
                }
                else if (this.CurrentDirectoryChanged != null)
                {
                    this.CurrentDirectoryChanged(directoryName);
                }

                // ItemChecked is raised after the view changes so listeners see the new checked
                // state.
                if (this.ItemChecked != null)
                {
                    this.ItemChecked();
                }

                // The drop leaves focus with the drag source; activating the window and focusing
                // this control brings keyboard focus back here.
                this._currentWindow.Activate();
                this._currentWindow.Focus();
                this.Focus();
            }
        }
        #endregion
    }
}
