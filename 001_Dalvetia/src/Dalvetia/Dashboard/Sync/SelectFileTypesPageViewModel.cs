/*
 * Lets the user pick what a sync job copies and writes that choice back into the engine job data.
 * Two modes share one set of FileTypeItem objects. In category mode the user checks the personal
 * root, one or more of its four type children, and a custom item. In files-or-folders mode the
 * user checks paths in the injected file explorer and picks media-type filters. On its first
 * visit, LoadData restores both modes and the active tab from the job. SaveData calls setSource to
 * write the filter profile, thumbnail flag and source collection. Tab switches carry the selection
 * across through SelectPathsByType and SelectTypeByPaths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using BackItUp.Common;
using NBEngineLib;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;
using Ellemex.BackItUp.Navigation;
using Utilities.Log;
using Dalvetia.Dashboard.FileExplorer;
using Dalvetia.Dashboard.FileExplorer.Data;
using System.Windows.Shell;
using System.Collections.ObjectModel;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.DevMngService;
using Dalvetia.Dashboard.Devices;
using System.Windows.Controls;
using Utilities;

namespace Dalvetia.Dashboard.Sync
{
    /// <summary>
    /// Preprocessor, LoadData, SaveData, LeaveTo and Close serve the step contract, UserManualName
    /// serves the help contract, and Title with ToolTipString give the bar its text.
    /// </summary>
    public class SelectFileTypesPageViewModel : ViewModelBase, IHelpContextController, INavigationBarController,INavigationStepController
    {

        #region private 

        /// <summary>
        /// Counted together with the explorer's own IsNothingSelected when
        /// IsFilsExplorerNothingSelected decides whether files mode has a selection.
        /// </summary>
        private List<string>  _fileExplorerPaths = new List<string>();

        /// <summary>
        /// Backs IsCopy_Fliter; setSource sets it false when files mode is saved with no filter
        /// type checked, and true when one or more is checked.
        /// </summary>
        public bool _isCopy_Fliter = true;
        /// <summary>
        /// Backs IsSourceOK; every check-change handler in this class sets it back to true.
        /// </summary>
        public bool _isSourceOK = true;
        /// <summary>
        /// Backs Title; UpdateStepTitleAndTooltip is the only code here that assigns it.
        /// </summary>
        public string _title;
        public string _toolTipString;

        /// <summary>
        /// Starts true and is saved into the job as 1 or 0; UpdateFileTypeItemsFromJobData reads it
        /// back by comparing the stored value with 1.
        /// </summary>
        private bool _isThumbnailCreate = true;
 
        /// <summary>
        /// Null only when the parameterless constructor is used; LoadData in files mode, setSource
        /// in files mode and tab switching call it without a null check, so those paths need a real
        /// explorer.
        /// </summary>
        private IUserControlFilesExplorer _iUserControlFilesExplorer=null;

        /// <summary>
        /// Root of the category tree; its four children are reached through ChildItems and also sit
        /// flat in Items.
        /// </summary>
        private FileTypeItem _itemPersonal;
        /// <summary>
        /// Holds explorer paths that match no category default paths; it becomes one extra source
        /// entry when checked with a non-empty path list.
        /// </summary>
        private FileTypeItem _itemCustom;
        /// <summary>
        /// Typed UnKnown and kept in OthersItems; setSource fills it with the playlist paths from
        /// FilterSourcePath so they become a separate source entry.
        /// </summary>
        private FileTypeItem _itemOthers;

        /// <summary>
        /// Backs UiJobData; LoadData and SaveData take the job from the step's UserData, not from
        /// this field.
        /// </summary>
        public UIJobData _uiJobData;

        /// <summary>
        /// Backs IsFilterShow, toggled by the show command and cleared by the hide command and by
        /// any explorer check change.
        /// </summary>
        public bool _isFilterShow = false;

        /// <summary>
        /// Backs Fliter_Photos; this flag and the three below choose which extension lists
        /// setSource puts into the filter profile in files mode.
        /// </summary>
        public bool _fliter_Photos = false;

        public bool _fliter_Videos = false;

        public bool _fliter_Music = false;

        public bool _fliter_Documents = false;

        // For sync
        private bool _isSelectedFilesOrFolders = false;

        #endregion

        #region ctor

        /// <summary>
        /// Needs a non-null explorer and throws otherwise, limits the explorer to fixed and
        /// removable drives, then builds the items and subscribes to check changes.
        /// </summary>
        public SelectFileTypesPageViewModel(IUserControlFilesExplorer iUserControlFilesExplorer)
        {
            _iUserControlFilesExplorer = iUserControlFilesExplorer;
            if (_iUserControlFilesExplorer == null)
            {
                throw new ArgumentNullException("_iUserControlFilesExplorer");
            }

            // Only these two drive types are offered, so other drive types stay out of the
            // explorer tree.
            List<DriveType> drivetypeList = new List<DriveType>(){DriveType.Fixed, DriveType.Removable};
            _iUserControlFilesExplorer.SetDriveFilterForInclude(drivetypeList);

            AddItems();
            PageLoad();
        }

        /// <summary>
        /// With no explorer, PageLoad returns early, so only category mode can work on an instance
        /// built this way.
        /// </summary>
        public SelectFileTypesPageViewModel()
        {
            AddItems();
            PageLoad();
        }

        /// <summary>
        /// Adds the handler each time it runs, so calling it again would make the handler fire
        /// twice per change.
        /// </summary>
        public void PageLoad()
        {
            if (_iUserControlFilesExplorer == null)
            {
                return;
            }
            _iUserControlFilesExplorer.FileExplorerCheckedItemChanged += _iUserControlFilesExplorer_FileExplorerCheckedItemChanged;
        }

        /// <summary>
        /// Any check change in the explorer clears the source warning and folds the filter panel
        /// away.
        /// </summary>
        void _iUserControlFilesExplorer_FileExplorerCheckedItemChanged()
        {
            IsSourceOK = true;
            IsFilterShow = false;
        }

        /// <summary>
        /// Items receives the personal root followed by Documents, Music, Images and Videos, and
        /// each child is both linked to the root and listed flat. Loops over Items therefore see
        /// the root as well, which is why they skip the Personal type. OthersItems gets the custom
        /// and others items.
        /// </summary>
        private void AddItems()
        {
            Items = new ObservableCollection<FileTypeItem>();
            OthersItems = new ObservableCollection<FileTypeItem>();

            /*
             * In Personal folder, group all sub types together using folder structrue. 
             */
            _itemPersonal = new FileTypeItem(null,
                                      PATHLIST_TYPE.Personal,
                                      UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES"),
                                      UtilityFunctions.LoadString("IDS_SYNC_ALL_PERSONAL_FILES_DESC"), true)
            {
                IsChecked = false,
            };
            // Resolved through the engine; GetDefaultPaths returns null if the engine gives no
            // collection.
            _itemPersonal.Paths = GetDefaultPaths(PATHLIST_TYPE.Personal);
            // The root has no extension filter; only the children carry comma-terminated lists,
            // and setSource builds its own lists instead of reading these.
            _itemPersonal.Filter = String.Empty;
            Items.Add(_itemPersonal);

            FileTypeItem _item = new FileTypeItem(_itemPersonal,
                                                  PATHLIST_TYPE.Documents,
                                                  UtilityFunctions.LoadString("IDS_DOCUMENTS"),
                                                  String.Format(UtilityFunctions.LoadString("IDS_SELECTFILES_MEDIA_DESC"), UtilityFunctions.LoadString("IDS_DOCUMENTS")),
                                                  true)
                                                  {
                                                      IsChecked = false,
                                                  };
            // The trailing comma matches the format of the other Filter strings on the children.
            _item.Filter = "doc,docx,docm,txt,xls,ppt,pptx,pptm,pdf,ps,rtf,dot,xlsx,xlsm,xml,xps,wpd,wks,wps,wdb,wri,htm,html,123,odf,odt,ods,odp,mobi,azw,prc,";
            _item.Paths = GetDefaultPaths(PATHLIST_TYPE.Documents);
            _itemPersonal.AddChild(_item);
            Items.Add(_item);

            _item = new FileTypeItem(_itemPersonal,
                                     PATHLIST_TYPE.Music,
                                     UtilityFunctions.LoadString("IDS_MUSIC"),
                                    String.Format(UtilityFunctions.LoadString("IDS_SELECTFILES_MEDIA_DESC"), UtilityFunctions.LoadString("IDS_MUSIC")),
                                    true)
                                         {
                                             IsChecked = false,
                                         };
            _item.Filter = "aac,ac3,asf,flac,m4a,mp3,mp4,ogg,ra,rm,rmvb,wav,wma,m3u,pls,";
            _item.Paths = GetDefaultPaths(PATHLIST_TYPE.Music);
            _itemPersonal.AddChild(_item);
            Items.Add(_item);

            _item = new FileTypeItem(_itemPersonal, PATHLIST_TYPE.Images,
                                     UtilityFunctions.LoadString("IDS_IMAGES"),
                                    String.Format(UtilityFunctions.LoadString("IDS_SELECTFILES_MEDIA_DESC"), UtilityFunctions.LoadString("IDS_IMAGES")),
                                    true)
                                         {
                                             IsChecked = false,
                                         };
            _item.Filter = "jpg,jpeg,bmp,png,gif,tiff,";
            _item.Paths = GetDefaultPaths(PATHLIST_TYPE.Images);
            _itemPersonal.AddChild(_item);
            Items.Add(_item);

            _item = new FileTypeItem(_itemPersonal, PATHLIST_TYPE.Videos,
                                     UtilityFunctions.LoadString("IDS_VIDEOS"),
                                    String.Format(UtilityFunctions.LoadString("IDS_SELECTFILES_MEDIA_DESC"), UtilityFunctions.LoadString("IDS_VIDEOS")),
                                    true)
                                         {
                                             IsChecked = false,
                                         };
            _item.Filter = "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";
            _item.Paths = GetDefaultPaths(PATHLIST_TYPE.Videos);
            _itemPersonal.AddChild(_item);
            Items.Add(_item);

            // Starts unchecked with IsDefault false; SelectType and SelectTypeByPaths check it and
            // fill its Paths when explorer paths are left over.
            _itemCustom = new FileTypeItem(null, PATHLIST_TYPE.Custom,
                                           UtilityFunctions.LoadString("IDS_CUSTOM"),
                                            UtilityFunctions.LoadString("IDS_CUSTOM_DESC"),
                                            false)
                                           {
                                               IsDefault =false,
                                           };
                                            
            OthersItems.Add(_itemCustom);
            // Shares the custom item's display strings but has type UnKnown, so
            // UpdateStepTitleAndTooltip and SelectPathsByType leave it out of their category
            // handling.
            _itemOthers = new FileTypeItem(null, PATHLIST_TYPE.UnKnown,
                                     UtilityFunctions.LoadString("IDS_CUSTOM"),
                                     UtilityFunctions.LoadString("IDS_CUSTOM_DESC"),
                                     false);
            OthersItems.Add(_itemOthers);
        }

        #endregion

        #region interface implementation

        public string UserManualName 
        {
            // The help page name is fixed and does not depend on the current tab.
            get { return "toc.html";}
        }

        /// <summary>
        /// Pairs with Close: each call adds one more subscription of
        /// OnFilesExplorerCheckboxChecked, so every call must be matched by a Close to avoid
        /// duplicate title refreshes.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            if (_iUserControlFilesExplorer != null)
            {
                _iUserControlFilesExplorer.FileExplorerCheckedItemChanged += OnFilesExplorerCheckboxChecked;
            }
            return ResultCode.OK;
        }

        /// <summary>
        /// Only the first visit restores state from the job; later visits keep whatever the user
        /// left on the page.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            if (isFirst)
            {
                // A step whose UserData is not a UIJobData with non-null Data is refused with
                // ArgumentNullException.
                UIJobData jobData = stepMyself.UserData as UIJobData;
                if (jobData == null || jobData.Data == null)
                {
                    throw new ArgumentNullException("userData", "should be class UIJobData");
                }

                // Categories and filter flags are restored first, because the files-mode branch
                // below pushes the restored categories into the explorer through
                // SelectPathsByType.
                UpdateFileTypeItemsFromJobData(jobData);

                // This is the flag SaveData writes: true means the user last saved in
                // files-or-folders mode.
                bool isFilesOrFolders = jobData.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_SOURCEPAGE_INDEX);
                if (isFilesOrFolders)
                {
                    // Tab 1 is files mode. The explorer is cleared and given its exclusion list,
                    // then loaded with a fresh data source, and the paths of the restored
                    // categories are ticked last.
                    SelectedIndex = 1;
                    IsSelectedFilesOrFolders = true;
                    _iUserControlFilesExplorer.UnCheckAll();
                    _iUserControlFilesExplorer.SetPathsFilterForExclude(GetPathsToExclude());

                    DalvetiaDataFactory dataFactory = new DalvetiaDataFactory();
                    List<FileExplorerData> dataSource = dataFactory.InitDefaultDataSource(null, true);
                    _iUserControlFilesExplorer.LoadDataSource(dataSource);
                    SelectPathsByType();
                }
                else
                {
                    // Tab 0 is category mode, and the explorer is left untouched.
                    SelectedIndex = 0;
                }

                // Raises IsValidData and sets IsSourceOK, so the navigation state reflects the
                // restored selection at once.
                OnCheckedChangedCommand(null);
            }
            return ResultCode.OK;
        }

        /// <summary>
        /// Fails the same way as LoadData on bad user data. It writes sources and filters through
        /// setSource, then stores the current mode for the next LoadData.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            UIJobData jobData = stepMyself.UserData as UIJobData;
            if (jobData == null || jobData.Data == null)
            {
                throw new ArgumentNullException("userData", "should be class UIJobData");
            }

            setSource(jobData);

            if (IsSelectedFilesOrFolders)
            {
                // Both branches store the current value of IsSelectedFilesOrFolders.
                jobData.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_SOURCEPAGE_INDEX, true);
            }
            else
            {
                jobData.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_SOURCEPAGE_INDEX, false);
            }
            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Removes the handler added by Preprocessor; the one added by PageLoad stays attached.
        /// </summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            if (_iUserControlFilesExplorer != null)
            {
                _iUserControlFilesExplorer.FileExplorerCheckedItemChanged -= OnFilesExplorerCheckboxChecked;
            }
            return ResultCode.OK;
        }

        #region public property

        public string SelectFilePageTitle
        {
            // The localized step string is formatted with the fixed arguments "1" and "2".
            get { return string.Format(UtilityFunctions.LoadString("IDS_STEP"), "1", "2"); }
        }

        public string Title
        {
            get { return _title; }
            private set { _title = value; OnPropertyChanged("Title"); }
        }

        public string ToolTipString
        {
            get { return _toolTipString; }
            private set { _toolTipString = value; OnPropertyChanged("ToolTipString"); }
        }

        /// <summary>
        /// In files mode the page is valid only when the explorer has a selection and at least one
        /// of the four filters is on. In category mode it is valid only when personal or a personal
        /// child is checked. For example, custom alone checked in category mode gives false.
        /// </summary>
        public bool IsValidData
        {
            get
            {
                if (IsSelectedFilesOrFolders)
                {
                    return !IsFilsExplorerNothingSelected && (Fliter_Photos || Fliter_Music || Fliter_Videos || Fliter_Documents);
                }
                return !IsCategoryNothingSelected;
            }
        }
        #endregion

        #region private property
        /// <summary>
        /// Check if FilesExplorer selected nothing
        /// </summary>
        private bool IsFilsExplorerNothingSelected
        {
            // True when there is no explorer, or when both the local path list is empty and the
            // explorer reports nothing checked.
            get
            {
                if (_iUserControlFilesExplorer == null)
                {
                    return true;
                }

                if (_fileExplorerPaths.Count == 0 && _iUserControlFilesExplorer.IsNothingSelected)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Check if the user selected nothing.
        /// </summary>
        private bool IsCategoryNothingSelected
        {
            get
            {
                // IsChecked is a nullable bool, so a null (partly checked) root falls through to
                // the child test.
                if (_itemPersonal.IsChecked == true)
                {
                    return false;
                }

                // Any child checked is enough, whatever the root's own state.
                if (_itemPersonal.ChildItems.Any(o => o.IsChecked == true))
                {
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region private methods


        /// <summary>
        /// Raised when the explorer's checks change while the step is active. It re-evaluates
        /// IsValidData and rebuilds the title and tooltip.
        /// </summary>
        private void OnFilesExplorerCheckboxChecked()
        {
            OnPropertyChanged("IsValidData");
            string tip = string.Empty;
            UpdateStepTitleAndTooltip();
        }

        /// <summary>
        /// Returns the first item in Items with the given type, or null when there is none; the
        /// Personal type finds the root.
        /// </summary>
        private FileTypeItem GetFileTypeItem(PATHLIST_TYPE eType)
        {
            ObservableCollection<FileTypeItem> ItemsExceptMine =
            new ObservableCollection<FileTypeItem>(Items.Where(item => item.MyFiletype == eType));
            if (ItemsExceptMine != null && ItemsExceptMine.Count > 0)
            {
                return ItemsExceptMine[0];
            }
            return null;
        }

        // Update UI based on each paths in UIJobData
        private void UpdateFileTypeItemsFromJobData(UIJobData uiIobData)
        {
            if (uiIobData == null || uiIobData.Data == null)
            {
                return;
            }

            // Any failure is logged and swallowed, for example a missing filter collection or a
            // non-bool property. The category state already applied stays, and the filter flags
            // keep their earlier values.
            try
            {
                List<string> listPaths = new List<string>();
                if (uiIobData.SourcePaths != null)
                {
                    foreach (PathListItemWrapper pItem in uiIobData.SourcePaths)
                    {
                        // A wrapper is skipped when it is null, has no path list, or its first
                        // path entry is null.
                        if (pItem == null || pItem.Paths == null ||
                            pItem.Paths.FirstOrDefault() == null)
                            continue;

                        listPaths.AddRange(pItem.Paths.Select(o=>o.Path).ToList());

                    }
                }

                if (listPaths == null || listPaths.Count <= 0)
                {
                    // Default for a job without saved paths: everything personal, with all four
                    // filter types selected.
                    _itemPersonal.IsChecked = true;
                    Fliter_Music = true;
                    Fliter_Photos = true;
                    Fliter_Videos = true;
                    Fliter_Documents = true;
                    return;
                }
                // The root and each child are reset before SelectType re-derives their checks from
                // the saved paths.
                _itemPersonal.IsChecked = false;

                // The ToList forces the lazy Select to run, which is what applies the assignment
                // to every child; its result is thrown away.
                _itemPersonal.ChildItems.Select(o => o.IsChecked = false).ToList();

                // SelectType removes matched default paths from listPaths in place, so the
                // top-level check below runs only on the paths left over.
                SelectType(listPaths);
                // If any leftover path passes CommonProvider.CheckIsTopLevel against the personal
                // item's Path, the root is checked even though SelectType did not match it.
                if (listPaths.Any(o => CommonProvider.CheckIsTopLevel(o, _itemPersonal.Path)))
                {
                    _itemPersonal.IsChecked = true;
                }

                // Only the first profile in the job's filter collection is read, which matches
                // setSource writing a single profile.
                object obj = uiIobData.Data.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS);
                IBackupFilters backUpFilters = obj as IBackupFilters;
                INBCollection collection = backUpFilters.GetCollection(NBEngineLib.NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE);
                INBProfile profile = collection.At(0) as INBProfile;
                object obj2 = profile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST);
                // These unboxing casts throw if the engine returns anything but a bool, and the
                // catch below then skips the rest.
                bool bFliter_Music = (bool)profile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_MUSIC_INCLUDE);
                bool bFliter_Documents = (bool)profile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_DOCUMENTI_NCLUDE);
                bool bFliter_Videos = (bool)profile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_VIDEO_INCLUDE);
                bool bFliter_Photos = (bool)profile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_PHOTO_INCLUDE);

                Fliter_Music = bFliter_Music;
                Fliter_Photos = bFliter_Photos;
                Fliter_Videos = bFliter_Videos;
                Fliter_Documents = bFliter_Documents;

                // The job stores the thumbnail setting as an int; only 1 counts as on.
                IsThumbnailCreate =
                    (int)uiIobData.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNC_THUMBNAIL) == 1;
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Set FilterSourcePath and Filters items in BackupFilters
        /// </summary>
        /// <param name="uiJobData"></param>
        
        private void setSource(UIJobData uiJobData)
        {
            string extensions = string.Empty;
            // Counts how many filter types are on; zero turns IsCopy_Fliter off.
            int count = 0;
            // Filter only
            if (IsSelectedFilesOrFolders)
            {
                // Photos
                if (Fliter_Photos == true)
                {
                    // Photos alone gives seven entries after trimming and splitting: jpg, jpeg,
                    // bmp, png, gif, tiff, tif.
                    extensions += "jpg,jpeg,bmp,png,gif,tiff,tif,";
                    count += 1;
                }
                // Music
                if (Fliter_Music == true)
                {
                    // Music and Videos both list asf, mp4, rm and rmvb, so with both on these
                    // names appear twice in the extension array.
                    extensions += "aac,ac3,asf,flac,m4a,mp3,mp4,ogg,ra,rm,rmvb,wav,wma,m3u,pls,wpl,";
                    count += 1;
                }

                // Documents
                if (Fliter_Documents == true)
                {
                    extensions += "doc,docx,htm,html,key,numbers,pages,pdf,ppt,pptx,txt,rtf,vcf,xls,xlsx,";
                    count += 1;
                }

                // Videos
                if (Fliter_Videos == true)
                {
                    extensions += "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";
                    count += 1;
     
                }
                
                if (count==0)
                {
                    IsCopy_Fliter = false;
                }
                else{
                        IsCopy_Fliter = true;
                }

                // Dropping the trailing comma keeps Split from producing an empty last entry; with
                // no type checked the string is empty and the else branch runs.
                extensions = extensions.TrimEnd(',');
                if (!string.IsNullOrEmpty(extensions))
                {
                    // The engine's file-filter collection is used as a profile and is then changed
                    // in place by the calls below.
                    INBProfile iNBProfile = BackItUp.App.NBEngine.GetCollection(
                                                    NBEngineLib.NB_ENGINE_COLLECTION_TYPE.
                                                    NB_ENGINE_COLLECTION_FILTER_FILE) as INBProfile;
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED, true);

                    #region create filter

                    List<string> filterLst = new List<string>();
                    // Each comma-separated name becomes one array entry; the names carry no
                    // leading dot.
                    foreach (string str in extensions.Split(','))
                    {
                        filterLst.Add(str);
                    }

                    string[] arr = filterLst.ToArray();

                    // Both modes write the same fixed filter name into the profile.
                    string sFilterName = "MediaLibraryFilter";
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERNAME, sFilterName);

                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST, arr);

                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);

                    // The playlist folder is built as the user's Music folder plus "\Playlists".
                    // It is added to FilterSourcePath only if an equal string is not already
                    // there, and it is removed when music is off.
                    if(Fliter_Music)
                    {
                        //Add playlist path to filter file
                        string sPlayListPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                        sPlayListPath += "\\Playlists";

                        bool bNeedInsert = true;
                        // FilterSourcePath creates its list on first read, so this test always
                        // passes and the loop runs over the current entries.
                        if (FilterSourcePath!=null)
                        {
                            foreach (string str in FilterSourcePath)
                            {
                                if (str == sPlayListPath)
                                {
                                    bNeedInsert = false;
                                    break;
                                }
                            }
                        }

                        if (bNeedInsert)
                        {
                            FilterSourcePath.Add(sPlayListPath);
                        }

                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_MUSIC_INCLUDE, true);
                    }
                    else
                    {
                        //Remove playlist path from filter file
                        string sPlayListPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                        sPlayListPath += "\\Playlists";
                        // List.Remove takes out only the first equal entry, so any extra copies
                        // stay.
                        FilterSourcePath.Remove(sPlayListPath);
                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_MUSIC_INCLUDE, false);
                    }

                    if(Fliter_Documents)
                    {
                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_DOCUMENTI_NCLUDE, true);
                    }
                    else
                    {
                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_DOCUMENTI_NCLUDE, false);
                    }

                    if (Fliter_Videos)
                    {
                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_VIDEO_INCLUDE, true);
                    }
                    else
                    {
                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_VIDEO_INCLUDE, false);
                    }

                    if (Fliter_Photos)
                    {
                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_PHOTO_INCLUDE, true);
                    }
                    else
                    {
                        iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_PHOTO_INCLUDE, false);
                    }

                    // The profile relies only on the explicit extension list, with no standard
                    // filter type.
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERTYPE, NBEngineLib.STANDARD_FILTER_TYPE.eStandardFilterTypeNone);

                    // create NBCollection
                    NBEngineLib.INBCollection collection = new NBEngineLib.NBCollection() as NBEngineLib.INBCollection;
                    // The profile is wrapped in a new one-element collection, then in a new
                    // BackupFilters object, and that object is set as the job's filter collection.
                    collection.Add(iNBProfile);

                    // create backup filters
                    NBEngineLib.IBackupFilters backupFilters = new NBEngineLib.BackupFilters() as NBEngineLib.IBackupFilters;
                    backupFilters.SetCollection(NBEngineLib.NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE, collection);
                    uiJobData.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS, backupFilters);

                    #endregion
                    // The local COM wrappers are released and nulled after they have been handed
                    // to the job data.
                    UtilityFunctions.DisposeCOMObject(backupFilters);
                    backupFilters = null;
                    UtilityFunctions.DisposeCOMObject(collection);
                    collection = null;
                }
                else
                {
                    //no filter files
                    INBProfile iNBProfile = BackItUp.App.NBEngine.GetCollection(NBEngineLib.NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_FILE) as INBProfile;
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_MUSIC_INCLUDE, false);
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_DOCUMENTI_NCLUDE, false);
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_VIDEO_INCLUDE, false);
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_PHOTO_INCLUDE, false);
                }
            }
            else
            {
                // Category mode always uses all four lists, so the string is never empty and the
                // check below always passes.
                extensions += "jpg,jpeg,bmp,png,gif,tiff,tif,";
                extensions += "aac,ac3,asf,flac,m4a,mp3,mp4,ogg,ra,rm,rmvb,wav,wma,m3u,pls,wpl,";
                extensions += "doc,docx,htm,html,key,numbers,pages,pdf,ppt,pptx,txt,rtf,vcf,xls,xlsx,";
                extensions += "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";

                extensions = extensions.TrimEnd(',');
                if (!string.IsNullOrEmpty(extensions))
                {

                    INBProfile iNBProfile = BackItUp.App.NBEngine.GetCollection(
                                                    NBEngineLib.NB_ENGINE_COLLECTION_TYPE.
                                                    NB_ENGINE_COLLECTION_FILTER_FILE) as INBProfile;
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED, true);

                    #region create filter

                    List<string> fileterList = new List<string>();
                    foreach (string str in extensions.Split(','))
                    {
                        fileterList.Add(str);
                    }

                    string[] arr = fileterList.ToArray();

                    string sFilterName = "MediaLibraryFilter";
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERNAME, sFilterName);

                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST, arr);

                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);

                    //Add playlist path to filter file
                    string sPlayListPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                    sPlayListPath += "\\Playlists";

                    // Added without first searching for an existing copy, so each save in category
                    // mode appends one more entry of the same path.
                    FilterSourcePath.Add(sPlayListPath);

                    // All four include flags are set, matching the full extension list above.
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_MUSIC_INCLUDE, true);
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_DOCUMENTI_NCLUDE, true);
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_VIDEO_INCLUDE, true);
                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_PHOTO_INCLUDE, true);

                    iNBProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERTYPE, NBEngineLib.STANDARD_FILTER_TYPE.eStandardFilterTypeNone);

                    // create NBCollection
                    NBEngineLib.INBCollection collection = new NBEngineLib.NBCollection() as NBEngineLib.INBCollection;
                    collection.Add(iNBProfile);

                    // create backup filters
                    NBEngineLib.IBackupFilters backupFilters = new NBEngineLib.BackupFilters() as NBEngineLib.IBackupFilters;
                    backupFilters.SetCollection(NBEngineLib.NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE, collection);
                    uiJobData.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS, backupFilters);

                    #endregion
                    UtilityFunctions.DisposeCOMObject(backupFilters);
                    backupFilters = null;

                    UtilityFunctions.DisposeCOMObject(collection);
                    collection = null;
                }
            }
            // Written in both modes: 1 when thumbnails are on, 0 when off.
            uiJobData.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNC_THUMBNAIL,
                                      IsThumbnailCreate ? 1:0);

            

            // for set source item
            if (IsSelectedFilesOrFolders)
            {
                SelectTypeByPaths();
                SelectPathsByType();
            }
            // Playlist paths collected above become the others item. That item is written to the
            // job as a separate source next to the categories and custom paths.
            if (FilterSourcePath != null && FilterSourcePath.Count != 0)
            {
                _itemOthers.IsChecked = true;
                _itemOthers.IsDefault = false;
                _itemOthers.Paths = new List<string>(FilterSourcePath);
            }

            // Building the collection also appends every path to SyncSourcePath, which this method
            // does not clear first.
            INBCollection collectionSource = GetFileTypeItemsNBCollection();
            uiJobData.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM, collectionSource);
            UtilityFunctions.DisposeCOMObject(collectionSource);
        }


        /// <summary>
        /// Files mode titles the step with the checked paths or a prompt. Category mode uses the
        /// personal strings, a single child's name, or a multi-folder summary. When only custom is
        /// checked, the title is its paths. If Title ends up empty, generic strings are used.
        /// </summary>
        private void UpdateStepTitleAndTooltip()
        {
            if (IsSelectedFilesOrFolders)
            {
                // With nothing checked, the step shows the select-files prompt and its tooltip.
                if (_iUserControlFilesExplorer != null && _iUserControlFilesExplorer.IsNothingSelected)
                {
                    Title = UtilityFunctions.LoadString("IDS_SELECTE_FILES");
                    ToolTipString = UtilityFunctions.LoadString("IDS_SELECTE_FILES_TOSYNC");
                }
                else if (_iUserControlFilesExplorer != null && _iUserControlFilesExplorer.GetCheckedPaths() != null)
                {
                    // Paths are joined with " ,"; for example C:\A and D:\B give "C:\A ,D:\B". The
                    // tooltip is left unchanged here.
                    Collection<string> pathCollection = _iUserControlFilesExplorer.GetCheckedPaths();
                    string tip = null;
                    bool isFirst = true;
                    if (pathCollection != null && pathCollection.Count>0)
                    {
                        foreach(string path in pathCollection)
                        {
                            if (isFirst)
                            {
                                tip += path;
                                isFirst = false;
                            }
                            else
                            {
                                tip += " ,";
                                tip += path;
                            }

                        }
                    }
                     
                    Title = tip;
                    
                }
            }
            else
            {
                // A fully checked root overrides the children and the custom item for the title.
                if (_itemPersonal.IsChecked == true)
                {
                    ToolTipString = UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES_DESC");
                    Title = UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES");
                }
                else
                {
                    List<FileTypeItem> ItemsExceptMine = new List<FileTypeItem>();
                    if (IsSelectedFilesOrFolders == false)
                    {
                        foreach (FileTypeItem item in Items)
                        {
                            // Only visible children count; the AllLocalFiles, UnKnown and Personal
                            // types are left out of the count.
                            if (!item.IsVisible || item.MyFiletype == PATHLIST_TYPE.AllLocalFiles || item.MyFiletype == PATHLIST_TYPE.UnKnown || item.MyFiletype == PATHLIST_TYPE.Personal)
                            {
                                continue;
                            }
                            if (item.IsChecked.Equals(true))
                            {
                                ItemsExceptMine.Add(item);
                            }
                        }
                    }
                    if (ItemsExceptMine.Count == 1)
                    {
                        // Reset to null so the loop starts fresh; the child's paths are appended
                        // with no separator between them.
                        ToolTipString = null;

                        foreach (String path in ItemsExceptMine[0].Paths)
                        {
                            ToolTipString += path;
                        }

                        Title = ItemsExceptMine[0].Name;
                        if (_itemCustom.IsChecked == true)
                        {
                            string tip = null;
                            foreach (string path in _itemCustom.Paths)
                            {
                                tip += " ,";
                                tip += path;
                            }
                        }
                    }
                    else if (ItemsExceptMine.Count > 1)
                    {
                        string sTempTip = string.Empty;
                        // Every name except the last is followed by ", ", so Documents and Music
                        // give "Documents, Music" for the format string.
                        for (int index = 0; index < ItemsExceptMine.Count - 1; index++)
                        {
                            sTempTip += ItemsExceptMine[index].Name;
                            sTempTip += ", ";
                        }

                        sTempTip += ItemsExceptMine[ItemsExceptMine.Count - 1].Name;

                        string sDesc = UtilityFunctions.LoadString("IDS_SYNC_MULTIFOLDERS_SELECTED_DESC");
                        ToolTipString = string.Format(sDesc, sTempTip);
                        Title = UtilityFunctions.LoadString("IDS_MULTIFOLDERS_SELECTED");
                        if (_itemCustom.IsChecked == true)
                        {
                            string tip = null;
                            foreach (string path in _itemCustom.Paths)
                            {
                                tip += " ,";
                                tip += path;
                            }
                        }
                    }
                    else
                    {
                        // With no child checked, the title comes from the custom paths joined with
                        // " ,". If custom is unchecked too, Title keeps its previous value.
                        if (_itemCustom.IsChecked == true)
                        {
                            string tip = null;
                            bool isFirst = true;
                            foreach (string path in _itemCustom.Paths)
                            {
                                if (isFirst)
                                {
                                    tip += path;
                                    isFirst = false;
                                }
                                else
                                {
                                    tip += " ,";
                                    tip += path;
                                }
                            }
                            Title = tip;
                        }

                    }
                }
            }

            // Also covers a files-mode selection whose joined path string came out null or empty.
            if (string.IsNullOrEmpty(Title))
            {
                ToolTipString = string.Format(UtilityFunctions.LoadString("IDS_NAVI_FILES_SELECTED_SYNC_DESC"),
                  string.Empty);
                Title = UtilityFunctions.LoadString("IDS_NAVI_FILES_SELECTED");
            }

            // Builds the names of the active filter types, joined with " , "; for example Photos
            // and Music give "Photos , Music", and a single type gives just its name.
            string tipFilter = null;
            {
                List<string> typeList = new List<string>();
                {
                    bool isFirst = true;
                    if (Fliter_Photos)
                    {
                        typeList.Add(UtilityFunctions.LoadString("IDS_PHOTOS"));
                    }
                    if (Fliter_Videos)
                    {
                        typeList.Add(UtilityFunctions.LoadString("IDS_VIDEOS"));
                    }
                    if (Fliter_Music)
                    {
                        typeList.Add(UtilityFunctions.LoadString("IDS_MUSIC"));
                    }
                    if (Fliter_Documents)
                    {
                        typeList.Add(UtilityFunctions.LoadString("IDS_DOCUMENTS"));
                    }
                    foreach (string type in typeList)
                    {
                        if (typeList.Count == 1)
                        {
                            tipFilter = type;
                        }
                        else if (isFirst)
                        {
                            tipFilter += type;
                            isFirst = false;
                        }
                        else
                        {
                            tipFilter += " , ";
                            tipFilter += type;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Raised on a category check change. It re-evaluates IsValidData and clears the source
        /// warning but does not refresh the title.
        /// </summary>
        private void OnCheckedChangedCommand(object parameter)
        {
            OnPropertyChanged("IsValidData");

            IsSourceOK = true;
        }

        /// <summary>
        /// Raised when a filter box changes, because the filter setters themselves do not raise
        /// IsValidData.
        /// </summary>
        private void OnFilterCheckedChangedCommand(object parameter)
        {
            OnPropertyChanged("IsValidData");

            IsSourceOK = true;
        }

        /// <summary>
        /// Builds the "Dalvetia Dashboard 2.0" folder path on each partition of every local Dalvetia
        /// device, leaving out cloud devices, so that the explorer hides those folders. Empty
        /// partition roots are skipped, because combining them would give a relative path.
        /// </summary>
        private List<string> GetPathsToExclude()
        {
            List<string> result = new List<string>();
            foreach (IDeviceData data in DeviceManager.DeviceListView)
            {
                // Path.Combine on a root such as "E:\" gives "E:\Dalvetia Dashboard 2.0".
                if (data != null && data.IsDalvetiaDevice && data.DeviceType != DeviceType.eDalvetiaCloud)
                {
                    IEnumerable<string> paths = data.PartitionsRootPath;
                    if (paths != null)
                    {
                        foreach (string path in paths)
                        {
                            if (!string.IsNullOrEmpty(path))
                            {
                                string sPath = Path.Combine(path, "Dalvetia Dashboard 2.0");
                                result.Add(sPath);
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #endregion interface implementation

        #region public methods

        /// <summary>
        /// A checked root adds one root entry. A partly checked (null) root adds each checked child
        /// instead, and an unchecked root adds no category entry. Custom and others are added when
        /// checked with a non-empty path list. Every path added is also appended to SyncSourcePath.
        /// </summary>
        private INBCollection GetFileTypeItemsNBCollection()
        {

            INBCollection result = new NBCollection();
            if (_itemPersonal.IsChecked == true)
            {
                // Create personal
                IPathListItem item = _itemPersonal.GetIPathListItem();
                result.Add(item);

                // The root's paths are reloaded from the engine before they are listed, replacing
                // anything set earlier.
                _itemPersonal.Paths = FileTypeItem.GetDefaultPaths(_itemPersonal.MyFiletype);
                foreach(string path in _itemPersonal.Paths)
                {
                    SyncSourcePath.Add(path);
                }
            }
            else
            {
                // Children are read only for a partly checked root; an unchecked root with a
                // checked child adds nothing here.
                if (_itemPersonal.IsChecked==null)
                {
                    foreach (FileTypeItem dataItem in Items)
                    {
                        if (dataItem.MyFiletype != PATHLIST_TYPE.Personal)
                        {
                            if (dataItem.IsChecked == true)
                            {
                                IPathListItem item = dataItem.GetIPathListItem();
                                result.Add(item);
                                // Each checked child's paths are reset to the engine defaults,
                                // dropping any other paths it held.
                                dataItem.Paths = FileTypeItem.GetDefaultPaths(dataItem.MyFiletype);
                                foreach (string path in dataItem.Paths)
                                {
                                    SyncSourcePath.Add(path);
                                } 
                            }

                        }
                    }
                }
            }

            // Equals(true) on a nullable bool is false for null, so a partly checked custom item
            // is left out.
            if (_itemCustom.IsChecked.Equals(true) && _itemCustom.Paths!=null && _itemCustom.Paths.Count > 0)
            {
                IPathListItem item = _itemCustom.GetIPathListItem();
                result.Add(item);
                foreach (string path in _itemCustom.Paths)
                {
                    SyncSourcePath.Add(path);   
                }

            }

            if (_itemOthers.IsChecked.Equals(true) && _itemOthers.Paths != null && _itemOthers.Paths.Count>0)
            {
                IPathListItem item = _itemOthers.GetIPathListItem();
                result.Add(item);
                foreach (string path in _itemOthers.Paths)
                {
                    SyncSourcePath.Add(path);
                }

            }

            return result;
        }
        #endregion

        #region private property


        /// <summary>
        /// Created empty on first read. GetFileTypeItemsNBCollection appends to it on each save, so
        /// repeated saves can list a path more than once.
        /// </summary>
        public List<string> _syncSourcePath;
        public List<string> SyncSourcePath
        {
            get
            {
                if (_syncSourcePath == null)
                {
                    _syncSourcePath = new List<string>();
                }
                return _syncSourcePath;
            }
            set
            {
                _syncSourcePath = value;
                OnPropertyChanged("SyncSourcePath");
            }
        }


        /// <summary>
        /// Collects playlist folder paths. setSource and SelectType add to it, and setSource copies
        /// it into the others item. It is created empty on first read and never returns null.
        /// </summary>
        public List<string> _filterSourcePath;
        public List<string> FilterSourcePath
        {
            get
            {
                if (_filterSourcePath == null)
                {
                    _filterSourcePath = new List<string>();
                }
                return _filterSourcePath;
            }
            set
            {
                _filterSourcePath = value;
                OnPropertyChanged("FilterSourcePath");
            }
        }

        public UIJobData UiJobData
        {
            get { return _uiJobData; }
            set { _uiJobData = value; OnPropertyChanged("UiJobData"); }
        }

        public bool IsFilterShow
        {
            get { return _isFilterShow; }
            set { _isFilterShow = value; OnPropertyChanged("IsFilterShow"); }
        }

        /// <summary>
        /// Asks the engine for the default paths of one type, copies them into a new list and
        /// releases the COM collection. It returns null when the engine gives no collection.
        /// </summary>
        public static List<string> GetDefaultPaths(PATHLIST_TYPE eType)
        {
            INBCollection defaultPaths
                = (BackItUp.App.NBEngine.GetCollection2(NBEngineLib.NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_PATHS_OF_FILE_TYPE, eType)) as INBCollection;
            if (defaultPaths != null)
            {
                List<string> list = new List<string>();
                NBCollectionWrapper.ConvertAll<string, string>(defaultPaths, list, null);
                UtilityFunctions.DisposeCOMObject(defaultPaths);
                return list; 
            }
            return null;
        }

        /// <summary>
        /// Like the three filter properties below, the setter raises only its own name; IsValidData
        /// is refreshed through FilterCheckedChangedCommand.
        /// </summary>
        public bool Fliter_Photos
        {
            get
            {
                return _fliter_Photos;
            }
            set
            {
                _fliter_Photos = value;
                OnPropertyChanged("Fliter_Photos");
            }
        }
        
        public bool Fliter_Videos
        {
            get
            {
                return _fliter_Videos;
            }
            set
            {
                _fliter_Videos = value;
                OnPropertyChanged("Fliter_Videos");
            }
        }
        
        public bool Fliter_Music
        {
            get
            {
                return _fliter_Music;
            }
            set
            {
                _fliter_Music = value;
                OnPropertyChanged("Fliter_Music");
            }
        }
        
        public bool Fliter_Documents
        {
            get
            {
                return _fliter_Documents;
            }
            set
            {
                _fliter_Documents = value;
                OnPropertyChanged("Fliter_Documents");
            }
        }

        
        
        /// <summary>
        /// Written by setSource in files mode and readable by bindings afterwards.
        /// </summary>
        public bool IsCopy_Fliter
        {
            get
            {
                return _isCopy_Fliter;
            }
            set
            {
                _isCopy_Fliter = value;
                OnPropertyChanged("IsCopy_Fliter");
            }
        }

        
        
        
        
        
        
        
        public bool IsSourceOK
        {
            get
            {
                return _isSourceOK;
            }
            set
            {
                _isSourceOK = value;
                OnPropertyChanged("IsSourceOK");
            }
        }



        /// <summary>
        /// Also raises SelectFilesOrFolderString and Title, so bindings that depend on the mode
        /// re-read them.
        /// </summary>
        public bool IsSelectedFilesOrFolders
        {
            get { return _isSelectedFilesOrFolders; }
            set
            {
                _isSelectedFilesOrFolders = value;
                OnPropertyChanged("IsSelectedFilesOrFolders");
                OnPropertyChanged("SelectFilesOrFolderString");
                OnPropertyChanged("Title");//为了更新filter状态
            }
        }

        public string SelectFilesOrFolderString
        {
            get
            {
                // The string chosen depends on the mode: files mode gets the select-location text.
                return UtilityFunctions.LoadString(IsSelectedFilesOrFolders ? "IDS_BACKUP_NEW_SELECTLOCATION" : "IDS_SELECTE_FILES");
            }
        }

        /// <summary>
        /// The parameter must be the TabControl; a null or different object throws when
        /// SelectedContent is read.
        /// </summary>
        private void OnSelectionChangedCommand(object parameter)
        {
            TabControl tControl=parameter as TabControl;


            // The event is ignored when the selected content's type name is Grid at index 1 or
            // StackPanel at index 0. Otherwise the mode is flipped.
            string str = tControl.SelectedContent.ToString();
            if (str == "System.Windows.Controls.Grid" && tControl.SelectedIndex == 1)
                return;
            if (str == "System.Windows.Controls.StackPanel" && tControl.SelectedIndex == 0)
                return;
            IsSelectedFilesOrFolders = !IsSelectedFilesOrFolders;
            // This test reads the bound SelectedIndex property, not the control's index.
            if (SelectedIndex == 1)
            {
                // The category state is saved into the snapshot properties before the explorer is
                // cleared and reloaded. Returning to tab 0 can then restore the state if the
                // explorer has not finished loading.
                SetDefaultSource();
                _iUserControlFilesExplorer.UnCheckAll();
                // Nasty code to workaround FileExplorer lack of feature of excluding items
                // We need to exlude the folder .dalvetia in dalvetia drive as the user does not
                // want to view that folder in the file explorer
                _iUserControlFilesExplorer.SetPathsFilterForExclude(GetPathsToExclude());

                // Same reload sequence as the files-mode branch of LoadData: exclude, load a fresh
                // source, then tick the category paths.
                DalvetiaDataFactory SDFactory = new DalvetiaDataFactory();
                List<FileExplorerData> dataSource = SDFactory.InitDefaultDataSource(null, true);
                _iUserControlFilesExplorer.LoadDataSource(dataSource);
                SelectPathsByType();
            }

            if (SelectedIndex == 0)
            {
                // Once loading is done, the explorer checks are the source of truth; before that,
                // the snapshot from SetDefaultSource is used.
                bool isLoadInitCompleted = UserControlFilesExplorer.IsLoadingCompleted();
                if (isLoadInitCompleted)
                {
                    SelectTypeByPaths();
                }
                else
                {
                    if (IsPersonal == true)
                    {
                        _itemPersonal.IsChecked = true;
                    }
                    else if (IsPersonal == null)
                    {
                        // AddItems adds one item of each of these types, so FirstOrDefault always
                        // finds one here.
                        Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Personal).IsChecked = IsPersonal;
                        Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Documents).IsChecked = IsDocuments;
                        Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Music).IsChecked = IsMusic;
                        Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Images).IsChecked = IsImages;
                        Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Videos).IsChecked = IsVideos;
                    }
                    // Custom paths come back only when the snapshot recorded custom as checked.
                    if (IsCustom == true)
                    {
                        _itemCustom.IsChecked = IsCustom;
                        _itemCustom.IsDefault = IsCustomDefault;
                        _itemCustom.Paths = CustomPaths;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the snapshot, then records the current category and custom state. The snapshot is
        /// left all false when both the root and custom are unchecked, and it records only
        /// IsPersonal when the root is fully checked.
        /// </summary>
        private void SetDefaultSource()
        {
            IsPersonal = false;
            IsDocuments = false;
            IsMusic = false;
            IsImages = false;
            IsVideos = false;
            IsCustom = false;
            IsCustomDefault = false;
            CustomPaths = null;
            // Equals(false) on a nullable bool is true only for an actual false. For example, a
            // partly checked root with custom unchecked does not return here.
            if (_itemPersonal.IsChecked.Equals(false) && _itemCustom.IsChecked.Equals(false))
            {
                return;
            }
            if (_itemPersonal.IsChecked == true)
            {
                IsPersonal = true;
                return;
            }
            else if (_itemPersonal.IsChecked == null)
            {
                // The root's value is null in this branch, and the four children are copied as
                // they are.
                IsPersonal = Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Personal).IsChecked;
                IsDocuments = Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Documents).IsChecked;
                IsMusic = Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Music).IsChecked;
                IsImages = Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Images).IsChecked;
                IsVideos = Items.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Videos).IsChecked;
            }
            // Custom is recorded only when it is checked and has a path list; IsCustom then holds
            // true.
            if (_itemCustom.IsChecked == true && _itemCustom.Paths != null)
            {
                IsCustom = _itemCustom.IsChecked;
                if (IsCustom == true)
                {
                    IsCustomDefault = _itemCustom.IsDefault;
                    CustomPaths = _itemCustom.Paths;
                }
            }
        }

        /// <summary>
        /// Ticks in the explorer the default paths of the selected categories plus the custom
        /// paths. It does nothing when both the root and custom are unchecked.
        /// </summary>
        private void SelectPathsByType()
        {
            if (_itemPersonal.IsChecked.Equals(false) && _itemCustom.IsChecked.Equals(false))
            {
                return;
            }
            //SelectSourcePageViewModel-SelectFile
            if (_itemPersonal.IsChecked == true)
            {               
                // A fully checked root ticks the root's own default paths rather than each
                // child's.
                List<string> paths = FileTypeItem.GetDefaultPaths(_itemPersonal.MyFiletype);       
                if (paths != null)
                {
                    _iUserControlFilesExplorer.SetCheckedItems(paths);
                }
            }
            else if (_itemPersonal.IsChecked == null)
            {
                foreach (FileTypeItem dataItem in Items)
                {
                    // Only fully checked children count; a null or missing path list from the
                    // engine is skipped.
                    if (dataItem.IsChecked == true && dataItem.MyFiletype != PATHLIST_TYPE.Personal && dataItem.MyFiletype!= PATHLIST_TYPE.UnKnown)
                    {
                        List<string> paths = FileTypeItem.GetDefaultPaths(dataItem.MyFiletype);
                        if (paths != null)
                        {
                            _iUserControlFilesExplorer.SetCheckedItems(paths);
                        }
                    }
                }
            }
            //SelectSourcePageViewModel-SelectLocation
            if (_itemCustom.IsChecked == true && _itemCustom.Paths != null)
            {
                _iUserControlFilesExplorer.SetCheckedItems(_itemCustom.Paths);
            }
        }

        /// <summary>
        /// Reads the explorer checks back into categories and custom. If the root's paths are all
        /// checked, the root is checked; otherwise each child is checked by its own paths. The
        /// matched default paths are then unticked in the explorer, and whatever stays ticked
        /// becomes the custom item's paths.
        /// </summary>
        private void SelectTypeByPaths()
        {
            _itemPersonal.IsChecked = false;

            Collection<string> paths = _iUserControlFilesExplorer.GetCheckedPaths();
            // With nothing checked, custom is cleared too and the children keep their previous
            // checks.
            if (paths == null || paths.Count <= 0)
            {
                _itemCustom.IsChecked = false;
                _itemCustom.Paths = null;
                return;
            }

            if (_itemPersonal.IsMyPathsIncluded(paths))
            {
                _itemPersonal.IsChecked = true;
            }
            else
            {
                foreach (FileTypeItem dataItem in Items)
                {
                    if (dataItem.MyFiletype == PATHLIST_TYPE.Personal)
                    {
                        continue;
                    }
                    // For example, checks on the Documents default paths plus "D:\Work" check
                    // Documents, untick its defaults, and leave "D:\Work" as the only custom path.
                    dataItem.IsChecked = dataItem.IsMyPathsIncluded(paths);
                }
            }

            foreach (FileTypeItem dataItem in Items)
            {
                // Only a true value passes; null and false are both skipped.
                if (dataItem.IsChecked != false && dataItem.IsChecked != null)
                {
                    // default paths, for multifolder
                    _iUserControlFilesExplorer.SetUnCheckedItems(FileTypeItem.GetDefaultPaths(dataItem.MyFiletype));
                }
            }

            // remaining non-default paths, for custom
            paths = _iUserControlFilesExplorer.GetCheckedPaths();
            // Read again because the unticking above changed the explorer's checks.
            if (paths == null || paths.Count <= 0)
            {
                _itemCustom.IsChecked = false;
                _itemCustom.Paths = null;
                return;
            }
            _itemCustom.IsChecked = true;
            _itemCustom.IsDefault = false;
            _itemCustom.Paths = new List<string>(paths);
        }

        /// <summary>
        /// Works like SelectTypeByPaths but on a plain list, and it changes the caller's list in
        /// place. Matched default paths are removed. Leftover paths containing "\Playlists" go to
        /// FilterSourcePath, and the others become custom paths. Nothing is changed in the
        /// explorer.
        /// </summary>
        private void SelectType(List<string> FileExplorerPaths)
        {
            _itemPersonal.IsChecked = false;

            List<string> paths = FileExplorerPaths;
            if (paths == null || paths.Count <= 0)
            {
                return;
            }

            //Remove invalid cloud path, otherwise engine crash
            paths.RemoveAll(pathRemove => string.IsNullOrEmpty(pathRemove));

            if (_itemPersonal.IsMyPathsIncluded(paths))
            {
                _itemPersonal.IsChecked = true;
                if (_itemPersonal.IsChecked == true)
                {
                    // Each default path removes one equal entry from the list. For example, a list
                    // with the personal paths plus "D:\Work" leaves only "D:\Work".
                    foreach (string path in _itemPersonal.Paths)
                    {
                        paths.Remove(path);
                    }
                    // If only personal paths were saved, custom keeps its current state.
                    if (paths == null || paths.Count <= 0)
                    {
                        return;
                    }

                    List<string> extraPaths = new List<string>();

                    foreach (string leftoverPath in paths)
                    {
                        if (!leftoverPath.Contains("\\Playlists"))
                        {
                            extraPaths.Add(leftoverPath);
                        }
                        else
                        {
                            FilterSourcePath.Add(leftoverPath);
                        }
                    }

                    _itemCustom.IsChecked = true;
                    _itemCustom.IsDefault = false;
                    _itemCustom.Paths = new List<string>(extraPaths);

                    return;
                }
            }

            foreach (FileTypeItem dataItem in Items)
            {
                if (dataItem.MyFiletype == PATHLIST_TYPE.Personal)
                {
                    continue;
                }
                // Every child's check and Paths are reset here, whether or not it matched.
                dataItem.IsChecked = dataItem.IsMyPathsIncluded(paths);
                dataItem.Paths = GetDefaultPaths(dataItem.MyFiletype);
                
                if (dataItem.IsChecked == true)
                {
                    foreach (string path in dataItem.Paths)
                    {
                        paths.Remove(path);
                    }
                }     
            }

            // When every path matched a child, custom keeps its previous state.
            if (paths == null || paths.Count <= 0)
            {
                return;
            }

            List<string> customPaths = new List<string>();

            foreach (string leftoverPath in paths)
            {
                if (!leftoverPath.Contains("\\Playlists"))
                {
                    customPaths.Add(leftoverPath);
                }
                else
                {
                    FilterSourcePath.Add(leftoverPath);
                }
            }
            _itemCustom.IsChecked = true;
            _itemCustom.IsDefault = false;
            // Custom gets a copy, so later changes to the caller's list do not reach it.
            _itemCustom.Paths = new List<string>(customPaths);
        }

        public void OnShowFiltersCommand()
        {
            // Each call flips the filter panel between shown and hidden.
            IsFilterShow = !IsFilterShow;
        }

        public void OnHideFiltersCommand()
        {
            IsFilterShow = false;
        }

        public bool IsThumbnailCreate
        {
            get { return _isThumbnailCreate; }
            set
            {
                _isThumbnailCreate = value;
                OnPropertyChanged("IsThumbnailCreate");
            }
        }

        #endregion

        #region public commands

        /// <summary>
        /// Flat list of the personal root and its four children, in the order AddItems adds them.
        /// </summary>
        public ObservableCollection<FileTypeItem> Items { get; private set; }

        /// <summary>
        /// Holds the custom and others items, kept apart from the category list.
        /// </summary>
        public ObservableCollection<FileTypeItem> OthersItems { get; private set; }
        private ICommand _checkedChangedCommand;
        public ICommand CheckedChangedCommand
        {
            get
            {
                if (_checkedChangedCommand == null)
                {
                    // Created on first read and reused afterwards; this and the three commands
                    // below share the same can-execute check.
                    _checkedChangedCommand = new DelegateCommand<object>(this.OnCheckedChangedCommand, CanExcute);
                }
                return _checkedChangedCommand;
            }
        }

        private ICommand _filterCheckedChangedCommand;
        public ICommand FilterCheckedChangedCommand
        {
            get
            {
                if (_filterCheckedChangedCommand == null)
                {
                    _filterCheckedChangedCommand = new DelegateCommand<object>(this.OnFilterCheckedChangedCommand, CanExcute);
                }
                return _filterCheckedChangedCommand;
            }
        }

        private ICommand _showFiltersCommand;
        public ICommand ShowFiltersCommand
        {
            get
            {
                if (_showFiltersCommand == null)
                {
                    _showFiltersCommand = new DelegateCommand(this.OnShowFiltersCommand, CanExcute);
                }
                return _showFiltersCommand;
            }
        }
        private ICommand _hideFiltersCommand;
        public ICommand HideFiltersCommand
        {
            get
            {
                if (_hideFiltersCommand == null)
                {
                    _hideFiltersCommand = new DelegateCommand(this.OnHideFiltersCommand, CanExcute);
                }
                return _hideFiltersCommand;
            }
        }

        #endregion

        #region for dalvetia
        private SelectFile _selectFile;
        /// <summary>
        /// Returned by QueryTabItem for index 0 when it implements ISyncTabItemController.
        /// </summary>
        public SelectFile SelectFile
        {
            get
            {
                return _selectFile;
            }
            set
            {
                _selectFile = value;
                OnPropertyChanged("SelectFile");
            }
        }

        private SelectLocation _selectLocation;
        /// <summary>
        /// Returned by QueryTabItem for index 1 when it implements ISyncTabItemController.
        /// </summary>
        public SelectLocation SelectLocation
        {
            get
            {
                return _selectLocation;
            }
            set
            {
                _selectLocation = value;
                OnPropertyChanged("SelectLocation");
            }
        }


        public ICommand _selectionChangedCommand;
        /// <summary>
        /// Unlike the other commands, a new command object is created on every read of this
        /// property.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get
            {
                _selectionChangedCommand = new DelegateCommand<object>(this.OnSelectionChangedCommand, CanExcute);
                return _selectionChangedCommand;
            }
        }
        private int selectedIndex;
        public int SelectedIndex
        {
            // Reading this property has a side effect: any value other than 2 sets
            // MainWindowViewModel.Instance.IsShowWarn to false.
            get
            {
                if (selectedIndex != 2)
                {
                    MainWindowViewModel.Instance.IsShowWarn = false;
                }
                return selectedIndex;
            }
            set
            {
                // Tab 0 is category mode and tab 1 is files mode, as set by LoadData.
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        private bool? _isPersonal = false;
        /// <summary>
        /// Snapshot of the root's check state, written by SetDefaultSource and read back when
        /// returning to tab 0 before the explorer has loaded.
        /// </summary>
        public bool? IsPersonal
        {
            get
            {
                return _isPersonal;
            }
            set
            {
                _isPersonal = value;
                OnPropertyChanged("IsPersonal");
            }
        }

        private bool? _isDocuments = false;
        /// <summary>
        /// The four child snapshots are copied only when the root was partly checked; otherwise
        /// they stay false.
        /// </summary>
        public bool? IsDocuments
        {
            get
            {
                return _isDocuments;
            }
            set
            {
                _isDocuments = value;
                OnPropertyChanged("IsDocuments");
            }
        }

        private bool? _isMusic = false;
        public bool? IsMusic
        {
            get
            {
                return _isMusic;
            }
            set
            {
                _isMusic = value;
                OnPropertyChanged("IsMusic");
            }
        }

        private bool? _isImages = false;
        public bool? IsImages
        {
            get
            {
                return _isImages;
            }
            set
            {
                _isImages = value;
                OnPropertyChanged("IsImages");
            }
        }

        private bool? _isVideos = false;
        public bool? IsVideos
        {
            get
            {
                return _isVideos;
            }
            set
            {
                _isVideos = value;
                OnPropertyChanged("IsVideos");
            }
        }

        private bool? _isCustom = false;
        /// <summary>
        /// Snapshot of the custom item's check; only a true value restores custom on return to tab
        /// 0.
        /// </summary>
        public bool? IsCustom
        {
            get
            {
                return _isCustom;
            }
            set
            {
                _isCustom = value;
                OnPropertyChanged("IsCustom");
            }
        }

        private bool _isCustomDefault;
        /// <summary>
        /// Snapshot of the custom item's IsDefault flag, restored together with its paths.
        /// </summary>
        public bool IsCustomDefault
        {
            get
            {
                return _isCustomDefault;
            }
            set
            {
                _isCustomDefault = value;
                OnPropertyChanged("IsCustomDefault");
            }
        }

        private List<string> _customPaths;
        /// <summary>
        /// Created empty on first read, so after SetDefaultSource sets null, the next read returns
        /// a new empty list instead of null.
        /// </summary>
        public List<string> CustomPaths
        {
            get
            {
                if (_customPaths == null)
                {
                    _customPaths = new List<string>();
                }
                return _customPaths;
            }
            set
            {
                _customPaths = value;
                OnPropertyChanged("CustomPaths");
            }
        }
        #endregion

        #region for dalvetia
        /// <summary>
        /// Gives each tab view model a LoadData hook that QueryTabItem can reach.
        /// </summary>
        internal interface ISyncTabItemController
        {
            bool LoadData();
        }

        /// <summary>
        /// Index 0 maps to SelectFile and 1 to SelectLocation; any other index, or an object that
        /// does not implement the interface, gives null.
        /// </summary>
        private ISyncTabItemController QueryTabItem(int index)
        {
            ISyncTabItemController result = null;
            switch (index)
            {
                case 0:
                    result = this.SelectFile as ISyncTabItemController;
                    break;
                case 1:
                    result = this.SelectLocation as ISyncTabItemController;
                    break;
                default:

                    break;
            }
            return result;
        }
        #endregion





    }
}
