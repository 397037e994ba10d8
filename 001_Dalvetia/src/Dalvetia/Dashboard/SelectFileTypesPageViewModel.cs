/*
 * Backs a backup wizard step where the user chooses what to back up, either by ticking file-type
 * categories or by checking folders in a file explorer tree. LoadData copies the job's source path
 * list into the category items and reads the job's exclude patterns. Switching modes converts one
 * selection into the other: SelectPathsByType projects categories onto the tree, and
 * SelectTypeByPaths turns checked tree paths back into categories plus a custom path list.
 * SaveData writes the categories into the job as a path list collection. Preprocessor subscribes
 * to the tree's change event and Close unsubscribes, so the navigation host is expected to call
 * them in pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvetia.Dashboard.FileExplorer.Data;
using System.Collections.ObjectModel;
using Dalvetia.Dashboard.FileExplorer.Interface;
using BackItUp.Common;
using Ellemex.BackItUp.ViewModels;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Commands;
using NBEngineLib;
using Dalvetia.Dashboard.FileExplorer;
using System.Windows.Controls;
using System.IO;
using System.Windows;
using Utilities;
using BackupSelectFile = Dalvetia.Dashboard.Sync.SelectFile;
using BackupSelectLocation = Dalvetia.Dashboard.Sync.SelectLocation;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The navigation host drives this step through Preprocessor, LoadData, SaveData, LeaveTo and
    /// Close; the bound commands handle checkbox, tab and mode changes in between.
    /// </summary>
    public class SelectFileTypesPageViewModel : ViewModelBase, INavigationBarController, INavigationStepController
    {
        /// <summary>
        /// Backing field for Title, written only through the private setter so the change
        /// notification is raised.
        /// </summary>
        public string _title;
        /// <summary>
        /// Backing field for ToolTipString; it holds the description half of
        /// GetStepTitleAndTooltip's result.
        /// </summary>
        public string _toolTipString;
        #region Constructor

        /// <summary>
        /// Tree control used in files-and-folders mode; the constructor rejects null, and the field
        /// is not reassigned afterwards.
        /// </summary>
        IUserControlFilesExplorer _iUserControlFilesExplorer = null;

        /// <summary>
        /// Root of the category tree. Its IsChecked is three-state, and the code reads true as
        /// everything, null as a partial selection of categories, and false as nothing.
        /// </summary>
        private FileTypeItem _itemAllFiles;
        /// <summary>
        /// Holds user paths that match no category. It is a child of the root but is never added to
        /// Items, so GetFileTypeItem falls back to it for any type that is not listed.
        /// </summary>
        private FileTypeItem _itemCustom;
        /// <summary>
        /// Child of the root with type UnKnown, kept out of Items. When checked, the saved list and
        /// the tree selection start from all local files and then remove the unchecked categories.
        /// </summary>
        private FileTypeItem _itemOthers;

        /// <summary>
        /// Throws ArgumentNullException for a null explorer, limits the explorer to fixed and
        /// removable drives, and builds the category list.
        /// </summary>
        public SelectFileTypesPageViewModel(IUserControlFilesExplorer iUserControlFilesExplorer)
        {
            _iUserControlFilesExplorer = iUserControlFilesExplorer;

            if (_iUserControlFilesExplorer == null)
            {
                throw new ArgumentNullException("_iUserControlFilesExplorer");
            }
            List<System.IO.DriveType> filterList = new List<System.IO.DriveType>() { System.IO.DriveType.Fixed, System.IO.DriveType.Removable };
            _iUserControlFilesExplorer.SetDriveFilterForInclude(filterList);

            // Items holds the root first and then the five categories in display order; loops over
            // Items therefore never visit _itemOthers or _itemCustom.
            Items = new ObservableCollection<FileTypeItem>();
            _itemAllFiles = new FileTypeItem(null
                                            , NBEngineLib.PATHLIST_TYPE.AllLocalFiles
                                            , UtilityFunctions.LoadString("IDS_ALL_FILES")
                                            , UtilityFunctions.LoadString("IDS_ALL_FILES_DESC")
                                            , true);
            Items.Add(_itemAllFiles);

            // Each category is registered twice: as a child of the root and as an entry in Items,
            // so it appears in the bound list.
            FileTypeItem itemFileTypePersonal = new FileTypeItem(_itemAllFiles
                                            , NBEngineLib.PATHLIST_TYPE.Personal
                                            , UtilityFunctions.LoadString("IDS_PERSONAL")
                                            , UtilityFunctions.LoadString("IDS_PERSONAL_DESC")
                                            , true);
            _itemAllFiles.AddChild(itemFileTypePersonal);
            Items.Add(itemFileTypePersonal);

            FileTypeItem itemFileTypeDocument = new FileTypeItem(_itemAllFiles
                                            , NBEngineLib.PATHLIST_TYPE.Documents
                                            , UtilityFunctions.LoadString("IDS_DOCUMENTS")
                                            , UtilityFunctions.LoadString("IDS_DOCUMENTS_DESC")
                                            , true);
            _itemAllFiles.AddChild(itemFileTypeDocument);
            Items.Add(itemFileTypeDocument);

            FileTypeItem itemFileTypeMusic = new FileTypeItem(_itemAllFiles
                                            , NBEngineLib.PATHLIST_TYPE.Music
                                            , UtilityFunctions.LoadString("IDS_MUSIC")
                                            , UtilityFunctions.LoadString("IDS_MUSIC_DESC")
                                            , true);
            _itemAllFiles.AddChild(itemFileTypeMusic);
            Items.Add(itemFileTypeMusic);

            FileTypeItem itemFileTypeImage = new FileTypeItem(_itemAllFiles
                                            , NBEngineLib.PATHLIST_TYPE.Images        
                                            , UtilityFunctions.LoadString("IDS_IMAGES")
                                            , UtilityFunctions.LoadString("IDS_IMAGES_DESC")
                                            , true);
            _itemAllFiles.AddChild(itemFileTypeImage);
            Items.Add(itemFileTypeImage);

            FileTypeItem itemFileTypeVideo = new FileTypeItem(_itemAllFiles
                                            , NBEngineLib.PATHLIST_TYPE.Videos  
                                            , UtilityFunctions.LoadString("IDS_VIDEOS")
                                            , UtilityFunctions.LoadString("IDS_VIDEOS_DESC")
                                            , true);
            _itemAllFiles.AddChild(itemFileTypeVideo);
            Items.Add(itemFileTypeVideo);

            _itemOthers = new FileTypeItem(_itemAllFiles
                                            , NBEngineLib.PATHLIST_TYPE.UnKnown     
                                            , UtilityFunctions.LoadString("IDS_CUSTOM")
                                            , UtilityFunctions.LoadString("IDS_CUSTOM_DESC")
                                            , false);
            _itemAllFiles.AddChild(_itemOthers);

            // IsDefault false marks that this item's paths come from its Paths list rather than
            // from FileTypeItem.GetDefaultPaths.
            _itemCustom = new FileTypeItem(_itemAllFiles
                                            , NBEngineLib.PATHLIST_TYPE.Custom
                                            , UtilityFunctions.LoadString("IDS_CUSTOM")
                                            , UtilityFunctions.LoadString("IDS_CUSTOM_DESC")
                                            , false)
            { IsDefault = false };

            _itemAllFiles.AddChild(_itemCustom);
        }

        /// <summary>
        /// Runs when the explorer raises FileExplorerCheckedItemChanged (subscribed in
        /// Preprocessor); it recomputes validity, the title and the tooltip after each tree check
        /// change.
        /// </summary>
        private void OnFilesExplorerCheckboxChecked()
        {
            OnPropertyChanged("IsValidData");
            string strTooltip = string.Empty;
            Title = GetStepTitleAndTooltip(ref strTooltip);
            ToolTipString = strTooltip;
        }

        #endregion

        #region PRoperties

        public string Title
        {
            get
            {
                return _title;
            }
            private set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ToolTipString
        {
            get
            {
                return _toolTipString;
            }
            private set
            {
                _toolTipString = value;
                OnPropertyChanged("ToolTipString");
            }
        }

        /// <summary>
        /// In files-and-folders mode the step is valid when the tree has anything checked. In type
        /// mode it is valid when the root is true or null; for example, if only Music is ticked and
        /// the root reads null, the step counts as valid.
        /// </summary>
        public bool IsValidData
        {
            get
            {
                if (IsSelectedFilesOrFolders && _iUserControlFilesExplorer != null)
                {
                    return !_iUserControlFilesExplorer.IsNothingSelected;
                }
                else
                {
                    return _itemAllFiles.IsChecked == true || _itemAllFiles.IsChecked == null;
                }
            }
        }
        #endregion

        #region INavigationStepController
        /// <summary>
        /// Each call adds one handler to the explorer event, and Close removes one, so repeated
        /// calls without Close would raise the handler more than once per change.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            _iUserControlFilesExplorer.FileExplorerCheckedItemChanged += OnFilesExplorerCheckboxChecked;
            return ResultCode.OK;
        }

        /// <summary>
        /// Only the first visit reads the job; later visits keep the in-memory selection the user
        /// already made.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {

            if (isFirst)
            {
                // Throws if the step's user data is not a UIJobData with non-null Data.
                UIJobData uiJobData = stepMyself.UserData as UIJobData;
                if (uiJobData == null || uiJobData.Data == null)
                {
                    throw new ArgumentNullException("userData", "should be class UIJobData");
                }

                UpdateFileTypeItemsFromJobData(uiJobData);

                // The exclude patterns are flattened into folder paths, kept for the tree's
                // not-backed-up filter, and then OnCheckedChangedCommand refreshes the title,
                // tooltip and IsValidData for the loaded state.
                string strExcludePathList = GetExcludePathList(uiJobData);
                ExcludePathList = GetReallyPathList(strExcludePathList);
                OnCheckedChangedCommand(null);
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Writes the selection into the job. In files-and-folders mode the tree is first converted
        /// into categories, because only categories are saved.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            UIJobData uiJobData = stepMyself.UserData as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("userData", "should be class UIJobData");
            }

            if (IsSelectedFilesOrFolders)
            {
                // The snapshot is taken before SelectTypeByPaths, because that conversion calls
                // SetUnCheckedItems on the default paths of each matched category.
                Collection<string> treeCheckedPaths = _iUserControlFilesExplorer.GetCheckedPaths();
                SelectTypeByPaths();
                // Put the tree back as the user left it, since the conversion unchecks paths.
                if (treeCheckedPaths != null && treeCheckedPaths.Count > 0)
                {
                    _iUserControlFilesExplorer.SetCheckedItems(new List<string>(treeCheckedPaths));
                }
            }
            // The collection is built from the category state, handed to the job data, and then
            // released as a COM object once handed over.
            INBCollection iNBCollection= GetFileTypeItemsNBCollection();
            uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM, iNBCollection);
            UtilityFunctions.DisposeCOMObject(iNBCollection);
            // The no-read-permission exclusion flag is set only for an all-files backup; in any
            // other case the property is left as it was in the job.
            if (_itemAllFiles.IsChecked == true)
            {
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_EXCLUDE_NO_READ_PERMISSION_FILES, true);
            }

            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }
        /// <summary>
        /// Detaches the handler added in Preprocessor; the null check guards the unsubscribe.
        /// </summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            if (_iUserControlFilesExplorer != null)
            {
                _iUserControlFilesExplorer.FileExplorerCheckedItemChanged -= OnFilesExplorerCheckboxChecked;
            }
            return ResultCode.OK;
        }

        /// <summary>
        /// Fills the IDS_STEP format placeholders with the literals "1" and "3".
        /// </summary>
        public string SelectFilePageTitle
        {
            get
            {
                string selectFilesPageTitle = UtilityFunctions.LoadString("IDS_STEP");
                selectFilesPageTitle = string.Format(selectFilesPageTitle, "1", "3");
                return selectFilesPageTitle;
            }
        }
        #endregion

        #region Binding Properties

        private bool _isSelectedFilesOrFolders;
        /// <summary>
        /// True means files-and-folders (tree) mode and false means file-type mode. The setter does
        /// not compare against the old value, and it notifies the label and Title that depend on
        /// it.
        /// </summary>
        public bool IsSelectedFilesOrFolders
        {
            set
            {
                _isSelectedFilesOrFolders = value;
                OnPropertyChanged("IsSelectedFilesOrFolders");
                OnPropertyChanged("SelectFilesOrFolderString");
                OnPropertyChanged("Title");
            }

            get
            {
                return _isSelectedFilesOrFolders;
            }
        }

        /// <summary>
        /// The button label names the mode the user can switch to, chosen from the current mode.
        /// </summary>
        public string SelectFilesOrFolderString
        {
            get
            {
                return UtilityFunctions.LoadString(IsSelectedFilesOrFolders ? "IDS_BACKUP_NEW_SELECTLOCATION" : "IDS_SELECT_APECIFIC_FOLDER");
            }
        }

        public ObservableCollection<FileTypeItem> Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Created on first read and cached, so the binding keeps one instance.
        /// </summary>
        private System.Windows.Input.ICommand _checkedChangedCommand = null;
        public System.Windows.Input.ICommand CheckedChangedCommand
        {
            get
            {
                if (_checkedChangedCommand == null)
                {
                    _checkedChangedCommand = new DelegateCommand<object>(OnCheckedChangedCommand, CanExcute);
                }
                return _checkedChangedCommand;
            }
        }

        /// <summary>
        /// A new command instance is returned on each read.
        /// </summary>
        public System.Windows.Input.ICommand SelectFilesOrFolderCommand
        {
            get
            {
                return new DelegateCommand(OnSelectFilesOrFolderCommand, CanExcute);
            }
        }

    
        /// <summary>
        /// Reassigned with a new command on every read of SelectionChangedCommand.
        /// </summary>
        public System.Windows.Input.ICommand _selectionChangedCommand = null;
        public System.Windows.Input.ICommand SelectionChangedCommand
        {
            get
            {
                _selectionChangedCommand = new DelegateCommand<object>(OnSelectionChangedCommand, CanExcute);
                return _selectionChangedCommand;
            }
        }

        /// <summary>
        /// Bound tab index; OnSelectionChangedCommand uses 1 for tree mode and 0 for type mode.
        /// </summary>
        private int selectedIndex;
        public int SelectedIndex
        {
            get
            {
                // Reading the property has a side effect: whenever the index is not 2, the main
                // window's IsShowWarn flag is cleared.
                if (selectedIndex != 2)
                {
                    MainWindowViewModel.Instance.IsShowWarn = false;
                }
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Folders taken from the job's filter profiles; they are passed to the tree as
        /// not-backed-up exclusions each time tree mode is entered.
        /// </summary>
        private List<string> _excludePathList = new List<string>();
        public List<string> ExcludePathList
        {
            get { return _excludePathList; }
            set
            {
                _excludePathList = value;
                OnPropertyChanged("ExcludePathList");
            }
        }


        /// <summary>
        /// SelectFile and SelectLocation are read only by QueryTabItem, which maps tab indexes 0
        /// and 1 to them.
        /// </summary>
        private BackupSelectFile _selectFile;
        public BackupSelectFile SelectFile
        {
            set
            {
                _selectFile = value;
                OnPropertyChanged("SelectFile");
            }
            get
            {
                return _selectFile;
            }
        }

        private BackupSelectLocation _selectLocation;
        public BackupSelectLocation SelectLocation
        {
            set
            {
                _selectLocation = value;
                OnPropertyChanged("SelectLocation");
            }
            get
            {
                return _selectLocation;
            }
        }

        /// <summary>
        /// IsAllFiles through CustomPaths form a snapshot of the category state. SetDefaultSource
        /// takes it on entering tree mode, and OnSelectionChangedCommand restores it when leaving
        /// tree mode before the tree has finished loading.
        /// </summary>
        private bool? _isAllFiles = false;
        public bool? IsAllFiles
        {
            set
            {
                _isAllFiles = value;
                OnPropertyChanged("IsAllFiles");
            }
            get
            {
                return _isAllFiles;
            }
        }

        private bool? _isPersonal = false;
        public bool? IsPersonal
        {
            set
            {
                _isPersonal = value;
                OnPropertyChanged("IsPersonal");
            }
            get
            {
                return _isPersonal;
            }
        }

        private bool? _isDocuments = false;
        public bool? IsDocuments
        {
            set
            {
                _isDocuments = value;
                OnPropertyChanged("IsDocuments");
            }
            get
            {
                return _isDocuments;
            }
        }

        private bool? _isMusic = false;
        public bool? IsMusic
        {
            set
            {
                _isMusic = value;
                OnPropertyChanged("IsMusic");
            }
            get
            {
                return _isMusic;
            }
        }

        private bool? _isImages = false;
        public bool? IsImages
        {
            set
            {
                _isImages = value;
                OnPropertyChanged("IsImages");
            }
            get
            {
                return _isImages;
            }
        }

        private bool? _isVideos = false;
        public bool? IsVideos
        {
            set
            {
                _isVideos = value;
                OnPropertyChanged("IsVideos");
            }
            get
            {
                return _isVideos;
            }
        }

        private bool? _isCustom = false;
        public bool? IsCustom
        {
            set
            {
                _isCustom = value;
                OnPropertyChanged("IsCustom");
            }
            get
            {
                return _isCustom;
            }
        }

        private bool _isCustomDefault = false;
        public bool IsCustomDefault
        {
            set
            {
                _isCustomDefault = value;
                OnPropertyChanged("IsCustomDefault");
            }
            get
            {
                return _isCustomDefault;
            }
        }

        /// <summary>
        /// Never returns null: after SetDefaultSource assigns null, the next read creates and
        /// stores an empty list, so a restore copies an empty list rather than null.
        /// </summary>
        private List<string> _customPaths = null;
        public List<string> CustomPaths
        {
            set
            {
                _customPaths = value;
                OnPropertyChanged("CustomPaths");
            }
            get
            {
                if (_customPaths == null)
                {
                    _customPaths = new List<string>();
                }
                return _customPaths;
            }
        }

        #endregion

        #region Help Functions

        /// <summary>
        /// Returns the first item in Items with the given type, or _itemCustom otherwise. For
        /// example, AllLocalFiles maps to the root, and both Custom and UnKnown map to _itemCustom
        /// because neither type is in Items, so the result is never null.
        /// </summary>
        FileTypeItem GetFileTypeItem(PATHLIST_TYPE eType)
        {
            ObservableCollection<FileTypeItem> item = new ObservableCollection<FileTypeItem>(from items in Items where items.MyFiletype == eType select items);
            if (item != null && item.Count > 0)
            {
                return item[0];
            }

            return _itemCustom;
        }

        /// <summary>
        /// Concatenates the pattern strings of every filter profile with no separator added, so
        /// GetReallyPathList splits entries only where the patterns themselves contain ';'. Null or
        /// empty patterns are skipped, and a job without filters yields an empty string.
        /// </summary>
        string GetExcludePathList(UIJobData uiIobData)
        {
            string excludePaths = string.Empty;
            object objCol = uiIobData.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS);
            if (objCol != null)
            {
                IBackupFilters filters = objCol as IBackupFilters;
                INBCollection col = filters.GetCollection(NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE);

                if (col != null)
                {
                    // The index is UInt64 to match the type that GetCount returns.
                    for (UInt64 i = 0; i < col.GetCount(); i++)
                    {
                        INBProfile profile = (col.At(i) as INBProfile);
                        string patternString = profile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PATTERNSTRING) as string;
                        if (!string.IsNullOrEmpty(patternString))
                        {
                            excludePaths += patternString;
                        }
                    }
                }
            }

            return excludePaths;
        }

        /// <summary>
        /// Splits on ';', drops empty entries, and removes the "\*" wildcard from entries ending
        /// with it. For example, "C:\Temp\*;D:\Data" becomes ["C:\Temp", "D:\Data"]. Replace
        /// removes every "\*" in such an entry, not only the trailing one.
        /// </summary>
        List<string> GetReallyPathList(string path)
        {
            List<string> list = new List<string>();            
            string[] pathList = path.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in pathList)
            { 
                string tmp = "";
                try
                {
                    // For a one-character entry such as "x", Substring gets a negative start and
                    // throws ArgumentOutOfRangeException; the catch keeps such entries unchanged.
                    tmp = item.Substring(item.Length - 2);
                    if (tmp == @"\*")
                    {
                        string tmpItem = item;
                        tmpItem = tmpItem.Replace(@"\*", "");
                        list.Add(tmpItem);
                    }
                    else {
                        list.Add(item);
                    }
                }
                catch
                {
                    list.Add(item);
                }               
            }
            return list;
        }

        /// <summary>
        /// Resets the root to unchecked and then applies each source path item to its category: the
        /// category is checked unless the item is excluded, and it takes the item's IsDefault flag
        /// and a copy of its path strings.
        /// </summary>
        void UpdateFileTypeItemsFromJobData(UIJobData uiIobData)
        {
            if (uiIobData == null || uiIobData.Data == null)
            {
                return;
            }

            _itemAllFiles.IsChecked = false;
            if (uiIobData.SourcePaths != null)
            {
                foreach (PathListItemWrapper item in uiIobData.SourcePaths)
                {
                    if (item != null)
                    {
                        FileTypeItem tmpFileType = GetFileTypeItem(item.MyFiletype);
                        if (tmpFileType != null)
                        {
                            tmpFileType.IsChecked = !item.IsExcluded;
                            tmpFileType.IsDefault = item.IsDefault;

                            // Paths is cleared before the copy, so a source item without paths
                            // leaves the category with null Paths instead of its earlier list.
                            tmpFileType.Paths = null;
                            if (item.Paths != null)
                            {
                                tmpFileType.Paths = new List<string>();
                                foreach (PathItemWrapper pathItem in item.Paths)
                                {
                                    tmpFileType.Paths.Add(pathItem.Path);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the path list for the job from the category state. If the root is true, the
        /// result is the root alone and custom paths are not added. If the root is null, checked
        /// categories are added, and when Others is checked the root and the unchecked categories
        /// are added first. If the root is false, no category entries are added. Custom is then
        /// appended if it is checked and has paths.
        /// </summary>
        NBEngineLib.INBCollection GetFileTypeItemsNBCollection()
        {
            INBCollection returnCol = new NBEngineLib.NBCollection();
            NBEngineLib.IPathListItem pathListItem;
            if (_itemAllFiles.IsChecked == true)
            {
                pathListItem = _itemAllFiles.GetIPathListItem();
                returnCol.Add(pathListItem);
                return returnCol;
            }
            else if (!_itemAllFiles.IsChecked.HasValue)
            {
                // For example, with Others checked and only Music unchecked, the result is root
                // (marked not excluded), Music, then Personal, Documents, Images and Videos.
                if (_itemOthers.IsChecked == true)
                {
                    pathListItem = _itemAllFiles.GetIPathListItem();
                    pathListItem.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED, false);
                    returnCol.Add(pathListItem);

                    foreach (FileTypeItem item in Items)
                    {
                        if (item.MyFiletype != PATHLIST_TYPE.AllLocalFiles && item.IsChecked != true)
                        {
                            pathListItem = item.GetIPathListItem();
                            returnCol.Add(pathListItem);
                        }
                    }
                }

                foreach (FileTypeItem item in Items)
                {
                    if (item.MyFiletype != PATHLIST_TYPE.AllLocalFiles && item.IsChecked == true)
                    {
                        pathListItem = item.GetIPathListItem();
                        returnCol.Add(pathListItem);
                    }
                }
            }

            // Nullable Equals(true) holds only when IsChecked has the value true, so a null
            // (partial) custom item is not saved.
            if (_itemCustom.IsChecked.Equals(true) && _itemCustom.Paths != null && _itemCustom.Paths.Count > 0)
            {
                pathListItem = _itemCustom.GetIPathListItem();
                returnCol.Add(pathListItem);
            }
            return returnCol;
        }

        /// <summary>
        /// Computes the step title and returns the tooltip through the ref parameter. Any path that
        /// leaves the title null or empty ends in the generic "files selected" strings; for
        /// example, tree mode with something checked, or a partial root with no visible category
        /// checked.
        /// </summary>
        string GetStepTitleAndTooltip(ref string toolTip)
        {
            string title = null;
            string description = null;

            if (IsSelectedFilesOrFolders)
            {
                if (_iUserControlFilesExplorer != null && _iUserControlFilesExplorer.IsNothingSelected)
                {
                    title = UtilityFunctions.LoadString("IDS_SELECTE_FILES");
                    description = UtilityFunctions.LoadString("IDS_SELECTE_FILES_TOBACKUP");
                }
            }
            else
            {
                // Type mode: nothing checked asks the user to pick a location, fully checked shows
                // the all-files strings, and null (partial) describes the individual checked
                // categories.
                if (_itemAllFiles.IsChecked == false)
                {
                    title = UtilityFunctions.LoadString("IDS_BACKUP_NEW_SELECTLOCATION");
                    description = UtilityFunctions.LoadString("IDS_BACKUP_NEW_SELECTLOCATION_DESC");
                }
                else if (_itemAllFiles.IsChecked == true)
                {
                    description = UtilityFunctions.LoadString("IDS_ALL_FILES_DESC");

                    title = UtilityFunctions.LoadString("IDS_ALL_FILES");
                }
                else
                {
                    List<FileTypeItem> checkedItems = new List<FileTypeItem>();

                    if (!IsSelectedFilesOrFolders)
                    {
                        foreach (FileTypeItem item in Items)
                        {
                            // Only visible named categories count. Custom is not in Items and
                            // UnKnown and the default enum value are filtered out, so custom paths
                            // never appear in the list of names.
                            if (item.IsVisible && item.MyFiletype != NBEngineLib.PATHLIST_TYPE.AllLocalFiles && item.MyFiletype != NBEngineLib.PATHLIST_TYPE.UnKnown && item.MyFiletype != default(NBEngineLib.PATHLIST_TYPE))
                            {
                                if (item.IsChecked.Equals(true))
                                {
                                    checkedItems.Add(item);
                                }
                            }
                        }
                    }

                    if (checkedItems.Count == 1)
                    {
                        description = checkedItems[0].Description;
                        title = checkedItems[0].Name;
                    }
                    else if (checkedItems.Count > 1)
                    {
                        string fileTypes = string.Empty;
                        // Joins the names with ", " and no trailing separator. For example, names
                        // A, B and C give "A, B, C", which fills the placeholder of
                        // IDS_MULTIFOLDERS_SELECTED_DESC.
                        for (int i = 0; i < checkedItems.Count - 1; i++)
                        {
                            fileTypes += checkedItems[i].Name;
                            fileTypes += ", ";
                        }
                        fileTypes += checkedItems[checkedItems.Count - 1].Name;

                        string tmp = UtilityFunctions.LoadString("IDS_MULTIFOLDERS_SELECTED_DESC");
                        description = string.Format(tmp, fileTypes);
                        title = UtilityFunctions.LoadString("IDS_MULTIFOLDERS_SELECTED");
                    }
                }

            }

            if (string.IsNullOrEmpty(title))
            {
                // The generic description is formatted with an empty string for its placeholder.
                description = string.Format(UtilityFunctions.LoadString("IDS_NAVI_FILES_SELECTED_BACKUP_DESC"), string.Empty);
                title = UtilityFunctions.LoadString("IDS_NAVI_FILES_SELECTED");
            }

            toolTip = description;
            return title;
        }

        /// <summary>
        /// The parameter is ignored, which lets LoadData call this with null to refresh the title,
        /// tooltip and IsValidData.
        /// </summary>
        void OnCheckedChangedCommand(object parameter)
        {         
            string toolTip=string.Empty;
            Title = GetStepTitleAndTooltip(ref toolTip);
            ToolTipString = toolTip;

            OnPropertyChanged("IsValidData");
        }

        /// <summary>
        /// Collects, for every device flagged IsDalvetiaDevice other than the cloud type, each
        /// non-empty partition root joined with "Dalvetia Dashboard 2.0". For example, root "E:\"
        /// gives "E:\Dalvetia Dashboard 2.0". The list is given to the tree as an exclude filter.
        /// </summary>
        private List<string> GetPathsToExclude()
        {
            List<string> paths = new List<string>();

            foreach (Dalvetia.Dashboard.Devices.IDeviceData deviceData in DeviceManager.DeviceListView)
            {
                if (deviceData != null && deviceData.IsDalvetiaDevice && deviceData.DeviceType != Dalvetia.Dashboard.Devices.DeviceType.eDalvetiaCloud)
                {
                    IEnumerable<string> rootPaths = deviceData.PartitionsRootPath;
                    if (rootPaths != null)
                    {
                        foreach (string root in rootPaths)
                        {
                            if (!string.IsNullOrEmpty(root))
                            {
                                string path = Path.Combine(root, "Dalvetia Dashboard 2.0");
                                paths.Add(path);
                            }
                        }
                    }
                }
            }
            return paths;
        }

        //Switch between "Select files and folders" and "Select specific file types"
        void OnSelectFilesOrFolderCommand()
        {
            // The flag is toggled first, so the branch below tests the new mode.
            IsSelectedFilesOrFolders = !IsSelectedFilesOrFolders;

            if (IsSelectedFilesOrFolders)
            {
                // Entering tree mode clears old checks, sets both exclude lists, and reloads the
                // data source before SelectPathsByType marks the category paths, so only the
                // current categories end up checked.
                _iUserControlFilesExplorer.UnCheckAll();
                _iUserControlFilesExplorer.SetPathsFilterForExclude(GetPathsToExclude());
                _iUserControlFilesExplorer.SetPathsNotBackupForExclude(ExcludePathList);
              
                DalvetiaDataFactory dalvetiaDataFactory = new DalvetiaDataFactory();
                List<FileExplorerData> listForFileExplorer = dalvetiaDataFactory.InitDefaultDataSource(null, true);
                _iUserControlFilesExplorer.LoadDataSource(listForFileExplorer);
                SelectPathsByType();

                string strTooltip = string.Empty;
                Title = GetStepTitleAndTooltip(ref strTooltip);
                ToolTipString = strTooltip;
            }
            else
            {
                // Leaving tree mode turns the tree's checked paths back into categories; this
                // branch does not refresh the title.
                SelectTypeByPaths();
            }
        }


        void OnSelectionChangedCommand(object parameter)
        {
            // The parameter is expected to be the TabControl. If the selected content's type name
            // and the tab index form one of the two pairs listed, the method returns without
            // toggling the mode.
            TabControl tab = parameter as TabControl;
            string tabContentType = tab.SelectedContent.ToString();
            if (tabContentType == "System.Windows.Controls.Border" && tab.SelectedIndex == 1
                || tabContentType == "System.Windows.Controls.StackPanel" && tab.SelectedIndex == 0)
            {
                return;
            }

            IsSelectedFilesOrFolders = !IsSelectedFilesOrFolders;

            // The bound SelectedIndex, not the control's index, picks the branch. Index 1
            // snapshots the categories and then runs the same tree setup as
            // OnSelectFilesOrFolderCommand.
            if (SelectedIndex == 1)
            {
                SetDefaultSource();

                _iUserControlFilesExplorer.UnCheckAll();
                _iUserControlFilesExplorer.SetPathsFilterForExclude(GetPathsToExclude());

                _iUserControlFilesExplorer.SetPathsNotBackupForExclude(ExcludePathList);
               
                DalvetiaDataFactory dalvetiaDataFactory = new DalvetiaDataFactory();
                List<FileExplorerData> listForFileExplorer = dalvetiaDataFactory.InitDefaultDataSource(null, true);
                _iUserControlFilesExplorer.LoadDataSource(listForFileExplorer);
                SelectPathsByType();

            }
            else if (SelectedIndex == 0)
            {
                // The static load check on the control class decides whether the tree can be
                // converted; if it cannot, the snapshot is restored instead of reading a tree that
                // is still loading.
                bool isLoadFinish = UserControlFilesExplorer.IsLoadingCompleted();
                if (isLoadFinish)
                {
                    SelectTypeByPaths();
                }
                else
                {
                    // A snapshot with IsAllFiles false changes nothing, so the categories keep
                    // their current state.
                    if (IsAllFiles == true)
                    {
                        _itemAllFiles.IsChecked = true;
                    }
                    else if (!IsAllFiles.HasValue)
                    {
                        _itemAllFiles.IsChecked = null;
                        // FirstOrDefault is dereferenced directly; the constructor puts one item
                        // of each of these types into Items.
                        Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Personal).IsChecked = IsPersonal;
                        Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Documents).IsChecked = IsDocuments;
                        Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Music).IsChecked = IsMusic;
                        Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Images).IsChecked = IsImages;
                        Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Videos).IsChecked = IsVideos;

                        _itemCustom.IsChecked = IsCustom;
                        if (IsCustom == true)
                        {
                            _itemCustom.IsDefault = IsCustomDefault;
                            _itemCustom.Paths = CustomPaths;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the snapshot to all false and then copies the current category state. With the
        /// root false and custom true, the early return is passed but neither branch matches, so
        /// the snapshot stays all false.
        /// </summary>
        void SetDefaultSource()
        {
            IsAllFiles = false;
            IsPersonal = false;
            IsDocuments = false;
            IsMusic = false;
            IsImages = false;
            IsVideos = false;
            IsCustom = false;
            IsCustomDefault = false;
            CustomPaths = null;

            if (_itemAllFiles.IsChecked.Equals(false) && _itemCustom.IsChecked.Equals(false))
            {
                return;
            }
            // A fully checked root records only IsAllFiles; the per-category values stay false
            // because the root implies them.
            if (_itemAllFiles.IsChecked == true)
            {
                IsAllFiles = true;
            }
            else if (!_itemAllFiles.IsChecked.HasValue)
            {
                IsPersonal = Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Personal).IsChecked;
                IsDocuments = Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Documents).IsChecked;
                IsMusic = Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Music).IsChecked;
                IsImages = Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Images).IsChecked;
                IsVideos = Items.FirstOrDefault(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.Videos).IsChecked;

                IsCustom = _itemCustom.IsChecked;
                if (IsCustom == true)
                {
                    IsCustomDefault = _itemCustom.IsDefault;
                    CustomPaths = _itemCustom.Paths;
                }
            }
        }

        /// <summary>
        /// Projects the categories onto the tree. If the root is true, the all-files default paths
        /// are checked. If the root is null and Others is checked, the all-files paths are checked
        /// and the paths of unchecked categories removed; the paths of checked categories and the
        /// custom paths are then checked. With the root false, nothing is marked.
        /// </summary>
        void SelectPathsByType()
        {
            List<string> paths;
            if (_itemAllFiles.IsChecked.Equals(false) && _itemCustom.IsChecked.Equals(false))
            {
                return;
            }
            if (_itemAllFiles.IsChecked == true)
            {
                paths = FileTypeItem.GetDefaultPaths(_itemAllFiles.MyFiletype);

                if (paths != null)
                {
                    _iUserControlFilesExplorer.SetCheckedItems(paths);
                }
            }
            else if (_itemAllFiles.IsChecked != false)
            {
                // For example, with Others checked and Music unchecked, the all-files default
                // paths are checked and then Music's paths are unchecked again.
                if (_itemOthers.IsChecked == true)
                {
                    paths = FileTypeItem.GetDefaultPaths(_itemAllFiles.MyFiletype);
                    if (paths != null)
                    {
                        _iUserControlFilesExplorer.SetCheckedItems(paths);
                    }

                    foreach (FileTypeItem item in Items)
                    {
                        if (item.IsChecked != true && item.MyFiletype != NBEngineLib.PATHLIST_TYPE.AllLocalFiles && item.MyFiletype != NBEngineLib.PATHLIST_TYPE.UnKnown)
                        {
                            // A category uses its default paths when IsDefault is set, and its own
                            // stored Paths otherwise.
                            paths = item.IsDefault ? FileTypeItem.GetDefaultPaths(item.MyFiletype) : item.Paths;
                            if (paths != null)
                            {
                                _iUserControlFilesExplorer.SetUnCheckedItems(paths);
                            }
                        }
                    }
                }

                foreach (FileTypeItem item in Items)
                {
                    if (item.IsChecked == true && item.MyFiletype != NBEngineLib.PATHLIST_TYPE.AllLocalFiles && item.MyFiletype != NBEngineLib.PATHLIST_TYPE.UnKnown)
                    {
                        paths = item.IsDefault ? FileTypeItem.GetDefaultPaths(item.MyFiletype) : item.Paths;
                        if (paths != null)
                        {
                            _iUserControlFilesExplorer.SetCheckedItems(paths);
                        }
                    }
                }
                if (_itemCustom.IsChecked == true && _itemCustom.Paths != null)
                {
                    _iUserControlFilesExplorer.SetCheckedItems(_itemCustom.Paths);
                }
            }
        }

        /// <summary>
        /// Converts checked tree paths into categories and mutates the tree on the way. For
        /// example, if the tree holds the Music default folder and "D:\Projects", Music is checked,
        /// its default paths are unchecked in the tree, and the leftover "D:\Projects" becomes the
        /// custom path list. With nothing checked, the root stays false and custom paths stay null.
        /// </summary>
        void SelectTypeByPaths()
        {
            _itemAllFiles.IsChecked = false;
            _itemCustom.Paths = null;

            Collection<string> checkedPath = _iUserControlFilesExplorer.GetCheckedPaths();
            if (checkedPath == null || checkedPath.Count <= 0)
            {
                return;
            }

            // If the checked paths include the root's own paths, the root alone is checked; the
            // tree and the custom paths are left as they are.
            if (_itemAllFiles.IsMyPathsIncluded(checkedPath))
            {
                _itemAllFiles.IsChecked = true;
            }
            else
            {
                foreach (FileTypeItem item in Items)
                {
                    if (item.MyFiletype != NBEngineLib.PATHLIST_TYPE.AllLocalFiles)
                    {                        
                        item.IsChecked = item.IsMyPathsIncluded(checkedPath);                        
                    }
                }
               
                foreach (FileTypeItem item in Items)
                {
                    if (item.IsChecked == true)
                    {
                        // Unchecking the default paths of each matched category leaves only
                        // unmatched paths checked; SaveData restores the tree afterwards for this
                        // reason.
                        _iUserControlFilesExplorer.SetUnCheckedItems(FileTypeItem.GetDefaultPaths(item.MyFiletype));
                    }
                }
                Collection<string> tmp = _iUserControlFilesExplorer.GetCheckedPaths();
                if (tmp == null || tmp.Count <= 0)
                {
                    return;
                }
                else
                {
                    // Any remaining checked paths become the custom item's explicit list, marked
                    // non-default so saving uses these paths.
                    _itemCustom.IsChecked = true;
                    _itemCustom.IsDefault = false;
                    _itemCustom.Paths = new List<string>(tmp);

                }
            }
        }
        #endregion


        /// <summary>
        /// Maps tab index 0 to SelectFile and 1 to SelectLocation. The cast with as returns null
        /// when the object does not implement the interface, and any other index also yields null.
        /// </summary>
        IBackupTabItemController QueryTabItem(int index)
        {
            IBackupTabItemController ctrl = null;
            switch (index)
            {
                case 0:
                    {
                        ctrl = SelectFile as IBackupTabItemController;
                        break;
                    }
                case 1:
                    {
                        ctrl = SelectLocation as IBackupTabItemController;
                        break;
                    }
                default:
                    {
                        break;
                    }

            }

            return ctrl;
        }

        /// <summary>
        /// Tab content objects implement this to expose a LoadData call that returns a bool.
        /// </summary>
        internal interface IBackupTabItemController
        {
            bool LoadData();
        }
    }
}
