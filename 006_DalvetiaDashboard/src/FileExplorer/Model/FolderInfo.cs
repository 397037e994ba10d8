using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard.FileExplorer.Model
{
    /// <summary>
    /// A folder of the explorer's tree. Its check box is three-state: checking a folder checks
    /// what lies beneath it, and a folder is checked when all beneath it is, unchecked when
    /// nothing is, and partly checked (null) in between. Files that are checked one by one in a
    /// folder that is not wholly checked are kept in CheckedFiles.
    /// </summary>
    public class FolderInfo : ModelBase
    {
        private bool? isChecked = false;
        private bool isCheckedWhenInit;
        private bool isExpanded;
        private bool isSelected;

        /// <summary>A new folder has no checked files and no children yet.</summary>
        public FolderInfo()
        {
            CheckedFiles = new List<string>();
            ChildNodes = new RangeObservableCollection<FolderInfo>();
        }

        /// <summary>The name shown.</summary>
        public string DisplayName { get; set; }

        /// <summary>The path, or the shell's parsing name of a virtual folder.</summary>
        public string FullPath { get; set; }

        /// <summary>The tooltip shown.</summary>
        public string ToolTip { get; set; }

        /// <summary>The icon of the data source.</summary>
        public System.Drawing.Icon DrawingIcon { get; set; }

        /// <summary>The icon as the tree shows it; null without one.</summary>
        public ImageSource Icon
        {
            get { return FileExplorerStyle.ToImageSource(DrawingIcon); }
        }

        /// <summary>The entry of the data source that the folder shows.</summary>
        public FileExplorerData FileExplorerData { get; set; }

        /// <summary>The shell item behind the folder, if any.</summary>
        public object ShellObject { get; set; }

        /// <summary>The folder above; null for a root.</summary>
        public FolderInfo ParentNode { get; set; }

        /// <summary>The child folders; a single placeholder (IsDefaultNull) until they are loaded.</summary>
        public RangeObservableCollection<FolderInfo> ChildNodes { get; set; }

        /// <summary>The paths of the files directly in the folder, where the data source knows them.</summary>
        public List<string> AllFiles { get; set; }

        /// <summary>The files in the folder checked one by one while the folder isn't wholly checked.</summary>
        public List<string> CheckedFiles { get; private set; }

        /// <summary>Whether this is the placeholder that stands for children not loaded yet.</summary>
        public bool IsDefaultNull { get; set; }

        /// <summary>Whether the children were loaded.</summary>
        public bool IsLoaded { get; set; }

        /// <summary>Whether the children are loaded when the tree is built.</summary>
        public bool IsLoadedWhenInit { get; set; }

        /// <summary>Whether the folder belongs to the computer's drives and folders.</summary>
        public bool IsComputerNodes { get; set; }

        /// <summary>Whether the folder is shown expanded when the tree is built.</summary>
        public bool IsExpandWhenInit { get; set; }

        /// <summary>Whether the folder shows a check box.</summary>
        public bool IsShowCheckBox { get; set; }

        /// <summary>Whether a filter left some of the children out.</summary>
        public bool IsHaveExcludePath { get; set; }

        /// <summary>
        /// The check state that the folder starts with (its parent's when that is wholly
        /// checked); setting it sets IsChecked without touching parent or children.
        /// </summary>
        public bool IsCheckedWhenInit
        {
            get { return isCheckedWhenInit; }
            set
            {
                isCheckedWhenInit = value;
                isChecked = value;
            }
        }

        /// <summary>Whether the folder is shown expanded.</summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>Whether the folder is the tree's selected one.</summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Checked (true), unchecked (false) or partly checked (null). Setting true or false sets
        /// the loaded children the same way and drops CheckedFiles, then the folders above work
        /// out their state again.
        /// </summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        /// <summary>The loaded child folders, without the placeholder.</summary>
        public IEnumerable<FolderInfo> LoadedChildren
        {
            get { return ChildNodes == null ? Enumerable.Empty<FolderInfo>() : ChildNodes.Where(o => o != null && !o.IsDefaultNull); }
        }

        /// <summary>
        /// Works out the state from the loaded children and from the files checked one by one:
        /// true when all of them are checked, false when none is, null in between.
        /// </summary>
        public void VerifyCheckState()
        {
            var states = LoadedChildren.Select(o => o.IsChecked).ToList();
            List<string> files = LoadAllFiles();
            if (files.Count > 0)
            {
                int checkedCount = files.Count(o => CommonProvider.IsContains(CheckedFiles, o));
                states.Add(checkedCount == 0 ? false : checkedCount == files.Count ? (bool?)true : null);
            }
            else if (CheckedFiles.Count > 0)
            {
                states.Add(null);
            }

            bool? state = false;
            if (states.Count > 0 && states.All(o => o == true))
            {
                state = true;
            }
            else if (states.Any(o => o != false))
            {
                state = null;
            }
            SetIsChecked(state, false, true);
        }

        /// <summary>
        /// The paths of the files directly in the folder: AllFiles, listed from the data source
        /// the first time when the source didn't give them.
        /// </summary>
        public List<string> LoadAllFiles()
        {
            if (AllFiles == null)
            {
                try
                {
                    IEnumerable<FileExplorerData> files = FileExplorerData == null ? null : FileExplorerData.EnumerateFiles(string.Empty);
                    AllFiles = files == null ? new List<string>() : files.Select(o => o.FullPath).ToList();
                }
                catch (System.Exception ex)
                {
                    LogHelper.Log(ex);
                    AllFiles = new List<string>();
                }
            }
            return AllFiles;
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == isChecked)
            {
                return;
            }
            isChecked = value;
            if (updateChildren && value.HasValue)
            {
                CheckedFiles.Clear();
                foreach (FolderInfo child in LoadedChildren)
                {
                    child.SetIsChecked(value, true, false);
                }
            }
            if (updateParent && ParentNode != null)
            {
                ParentNode.VerifyCheckState();
            }
            OnPropertyChanged("IsChecked");
        }
    }
}
