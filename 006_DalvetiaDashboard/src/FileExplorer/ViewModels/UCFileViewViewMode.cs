using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Model;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard.FileExplorer.ViewModels
{
    /// <summary>
    /// The file view's data: the folders and files of the folder selected in the tree (or the
    /// results of a search in it), the extension filter and the check boxes, which follow the
    /// tree's check state.
    /// </summary>
    public class UCFileViewViewMode : ViewModelBase
    {
        private readonly UCFileView view;
        private FileExplorerData currentData;
        private List<string> extensionFilter;
        private List<string> defaultCheckedItems = new List<string>();
        private SearchHelper searchHelper;

        /// <summary>The view model of the view.</summary>
        public UCFileViewViewMode(UCFileView view)
        {
            this.view = view;
            Files = new RangeObservableCollection<FileItem>();
        }

        /// <summary>Raised when a search ended.</summary>
        public event CollectDataFinishEventHandle SearchFinished;

        /// <summary>The folders and files listed.</summary>
        public RangeObservableCollection<FileItem> Files { get; private set; }

        /// <summary>The paths of the checked items.</summary>
        public Collection<string> SelectedFileSystemEntries
        {
            get { return GetCheckedItems(); }
        }

        /// <summary>Whether no item is checked.</summary>
        public bool IsNothingSelected
        {
            get { return !Files.Any(o => o.IsChecked); }
        }

        /// <summary>Lists the folder.</summary>
        public void SetCurrentPath(FileExplorerData data)
        {
            StopSearch();
            currentData = data;
            ReLoad();
        }

        /// <summary>
        /// Lists the current folder again: its folders, and its files that pass the extension
        /// filter, each checked as the tree has it.
        /// </summary>
        public void ReLoad()
        {
            Files.Clear();
            if (currentData == null)
            {
                return;
            }
            IEnumerable<FileExplorerData> entries = null;
            try
            {
                entries = currentData.EnumerateFileSystemEntries();
                if (entries != null)
                {
                    Files.AddRange(entries.Where(o => o != null && IsShown(o)).Select(CreateItem).ToList());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        /// <summary>Checks each listed item (or the one of path) as the tree has it.</summary>
        public void UpdateCheckStatus(string path)
        {
            foreach (FileItem item in Files.Where(o => CommonProvider.IsNullOrEmpty(path) || CommonProvider.IsPathEqual(o.FullPath, path)))
            {
                item.IsChecked = GetTreeStatus(item);
            }
        }

        /// <summary>
        /// A folder of the tree was checked: the item of path takes its state, and every item
        /// does when path is the listed folder or one above it (or null).
        /// </summary>
        public void SetCheckItem(string path, bool? isChecked)
        {
            bool isAll = path == null || (currentData != null && (CommonProvider.IsPathEqual(currentData.FullPath, path) || CommonProvider.CheckIsTopLevel(path, currentData.FullPath)));
            foreach (FileItem item in Files.Where(o => isAll || CommonProvider.IsPathEqual(o.FullPath, path)))
            {
                item.IsChecked = isChecked == true;
            }
        }

        /// <summary>Checks the items of these paths.</summary>
        public void SetCheckItems(List<string> checkedItems)
        {
            if (checkedItems == null)
            {
                return;
            }
            foreach (FileItem item in Files.Where(o => CommonProvider.IsContains(checkedItems, o.FullPath)))
            {
                item.IsChecked = true;
            }
        }

        /// <summary>Checks the items of these paths now and whenever they are listed.</summary>
        public void SetDefaultCheckedItems(List<string> checkedItems)
        {
            defaultCheckedItems = checkedItems ?? new List<string>();
            SetCheckItems(defaultCheckedItems);
        }

        /// <summary>Lists only the files with these extensions (all files for null or empty).</summary>
        public void SetExtensionFilter(List<string> filter)
        {
            extensionFilter = filter;
            ReLoad();
        }

        /// <summary>
        /// Lists the folders and files beneath the current folder whose name contains keyword;
        /// an empty keyword lists the folder again.
        /// </summary>
        public void Search(string keyword)
        {
            StopSearch();
            if (CommonProvider.IsNullOrEmpty(keyword) || currentData == null)
            {
                ReLoad();
                RaiseSearchFinished();
                return;
            }
            Files.Clear();
            searchHelper = new SearchHelper(new List<FileExplorerData> { currentData }, new List<string> { keyword });
            searchHelper.CollectDataUpdate += datas =>
            {
                List<FileItem> items = datas.Where(IsShown).Select(CreateItem).ToList();
                view.Dispatcher.BeginInvoke(new Action(() => Files.AddRange(items)));
            };
            searchHelper.CollectDataFinish += () => view.Dispatcher.BeginInvoke(new Action(RaiseSearchFinished));
            searchHelper.StartCollectPathAsync(true);
        }

        /// <summary>Empties the view.</summary>
        public void Clear()
        {
            StopSearch();
            currentData = null;
            Files.Clear();
        }

        /// <summary>Lists these items instead of a folder.</summary>
        public void LoadCustomData(List<FileItem> dataSource)
        {
            Files.Clear();
            if (dataSource != null)
            {
                Files.AddRange(dataSource);
            }
        }

        /// <summary>The paths of the checked items.</summary>
        public Collection<string> GetCheckedItems()
        {
            return new Collection<string>(Files.Where(o => o.IsChecked).Select(o => o.FullPath).ToList());
        }

        private void StopSearch()
        {
            if (searchHelper != null)
            {
                searchHelper.StopCollectPathAsync();
                searchHelper = null;
            }
        }

        private void RaiseSearchFinished()
        {
            CollectDataFinishEventHandle handler = SearchFinished;
            if (handler != null)
            {
                handler();
            }
        }

        private bool IsShown(FileExplorerData data)
        {
            return data.IsFolder || CommonProvider.IsNull(extensionFilter)
                || extensionFilter.Any(o => CommonProvider.IsEqual(o, System.IO.Path.GetExtension(data.FullPath ?? string.Empty)));
        }

        private FileItem CreateItem(FileExplorerData data)
        {
            data.LoadIcon();
            FileItem item = new FileItem(data);
            item.IsChecked = GetTreeStatus(item) || CommonProvider.IsContains(defaultCheckedItems, item.FullPath);
            return item;
        }

        private bool GetTreeStatus(FileItem item)
        {
            return view.Host != null && view.Host.GetFolderCheckedStatus(item.FullPath, item.IsFolder) == true;
        }
    }
}
