/*
 * Drives the file-selection step of the share wizard. It shows a file explorer limited to the
 * service's supported file types on fixed and removable drives. It counts checked items to set the
 * navigation bar title, tooltip and IsValidData, and when leaving it writes the checked files into
 * the ShareJobData upload list. Navigation calls come in order: Preprocessor subscribes to check
 * changes, LoadData configures the explorer on the first visit, LeaveTo validates and composes,
 * and Close unsubscribes. SetFilter must fill extensionFilters before the explorer gets it, and
 * ValidateData must fill listSelectedPaths before ComposeShareJobData reads it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using BackItUp.Common;
using BackItUp.Sns;
using BackItUp.Sns.UIModel;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.FileExplorer.Data;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.SNSBLL;
using Utilities.Log;
using System.IO;
using Utilities;

namespace Dalvetia.Dashboard.Share
{
    class SelectFilesViewModel : ViewModelBase, INavigationBarController, INavigationStepController
    {
        /// <summary>
        /// Replaced in the constructor by the no-file-selected title.
        /// </summary>
        private string _title = UtilityFunctions.LoadString("IDS_SHARE_SELECT_ALBUM");
        private string _toolTipString = UtilityFunctions.LoadString("IDS_SHARE_SELECT_FILES_TOOLTIP");
        private bool _isValidData;
        private string introduction = string.Empty;
        private SNSConsistentControler controler;
        private BaseService service;
        /// <summary>
        /// Extensions allowed in the explorer, built from the service's MIME types without
        /// duplicates.
        /// </summary>
        private List<string> extensionFilters = new List<string>();
        private IUserControlFilesExplorer iUserControlFilesExplorer;
        /// <summary>
        /// Filled by ValidateData and read by ComposeShareJobData.
        /// </summary>
        private Collection<String> listSelectedPaths;

        private readonly string navigationBarTitle_NoFileSelected = UtilityFunctions.LoadString("IDS_SHARE_SELECT_FILES");
        private readonly string navigationBarTooltip_NoFileSelected = UtilityFunctions.LoadString("IDS_SHARE_SELECT_FILES_TOOLTIP");

        private readonly string navigationBarTitle_HasFileSelected = UtilityFunctions.LoadString("IDS_SHARE_FILES_SELECTED");
        /// <summary>
        /// Used as a format string, with the selected count as argument 0.
        /// </summary>
        private readonly string navigationBarTooltip_HasFileSelected = UtilityFunctions.LoadString("IDS_NAVI_FILES_SELECTED_SHARE_DESC");

        /// <summary>
        /// Starts with the no-file title and tooltip; the explorer itself is configured later, in
        /// LoadData.
        /// </summary>
        public SelectFilesViewModel(IUserControlFilesExplorer iUserControlFilesExplorer)
        {
            Controler = SNSConsistentControler.Instance;
            Title = navigationBarTitle_NoFileSelected;
            ToolTipString = navigationBarTooltip_NoFileSelected;
            this.iUserControlFilesExplorer = iUserControlFilesExplorer;
            
        }

        #region Properties
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }
        public string ToolTipString
        {
            get
            {
                return this._toolTipString;
            }
            set
            {
                this._toolTipString = value;
                this.OnPropertyChanged("ToolTipString");
            }
        }

        public bool IsValidData
        {
            get
            {
                return this._isValidData;
            }
            // PropertyChanged is raised even when the value is unchanged, so bindings are
            // refreshed on every assignment.
            set
            {
                if (this._isValidData != value)
                {
                    this._isValidData = value;
                }
                this.OnPropertyChanged("IsValidData");
            }
        }

        /// <summary>
        /// Each call adds a subscription, so it has to be paired with Close to avoid duplicate
        /// handler calls.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            if (iUserControlFilesExplorer != null)
            {
                iUserControlFilesExplorer.FileExplorerCheckedItemChanged += new FileExplorerCheckedItemChangeEventhandle(iUserControlFilesExplorer_FilesExplorerCheckedItemChanged);
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Only the first visit configures the explorer, and it requires a ShareJobData with a
        /// service, otherwise it throws. Later visits keep the user's checked items.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            if (isFirst)
            {             
                ShareJobData uiIobData = stepMyself.UserData as ShareJobData;
                if (uiIobData == null || uiIobData.Service == null)
                {
                    throw new ArgumentNullException("userData", "should be class ShareJobData");
                }
                else
                {
                    this.SetDefault(uiIobData);
                }
            }
            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// A missing service returns InvalidParams with no message. When no file is checked, the
        /// user sees a hint, IsValidData becomes false and InvalidParams is returned. Otherwise the
        /// upload list is rebuilt and OK is returned.
        /// </summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            ShareJobData uiIobData = stepMyself.UserData as ShareJobData;
            if (uiIobData == null)
            {
                throw new ArgumentNullException("userData", "should be class ShareJobData");
            }

            if (uiIobData.Service == null)
                return ResultCode.InvalidParams;

            if (!this.ValidateData())
            {
                this.IsValidData = false;
                return ResultCode.InvalidParams;
            }
            this.ComposeShareJobData(ref uiIobData);

            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            if (iUserControlFilesExplorer != null)
            {
                // Removal works because a new delegate with the same target and method compares
                // equal to the one added in Preprocessor.
                iUserControlFilesExplorer.FileExplorerCheckedItemChanged -= new FileExplorerCheckedItemChangeEventhandle(iUserControlFilesExplorer_FilesExplorerCheckedItemChanged);
            }
            return ResultCode.OK;
        }

        public string Introduction
        {
            get { return this.introduction; }
            set
            {
                this.introduction = value;
                OnPropertyChanged("Introduction");
            }
        }

        public SNSConsistentControler Controler
        {
            get
            {
                return controler;
            }
            set
            {
                controler = value;
            }
        }
        public BaseService Service
        {
            get
            {
                return this.service;
            }
            set
            {
                this.service = value;
                this.OnPropertyChanged("Service");
            }
        }
        #endregion

        #region Event handler
        /// <summary>
        /// Counts checked paths without the filtered search. For example, 3 checked items give the
        /// files-selected title, a tooltip formatted with 3 and IsValidData true; 0 restores the
        /// no-file texts and sets IsValidData false.
        /// </summary>
        private void iUserControlFilesExplorer_FilesExplorerCheckedItemChanged()
        {        
            int count;
            // A null result from the explorer counts as zero selected files.
            if (this.GetSelectedFilesPath(false) == null)
            {
                count = 0;
            }
            else
            {            
                count = this.GetSelectedFilesPath(false).Count;          
            }
            if (count == 0)
            {
                Title = navigationBarTitle_NoFileSelected;
                ToolTipString = navigationBarTooltip_NoFileSelected;
            }
            else if (count > 0)
            {
                Title = navigationBarTitle_HasFileSelected;
                ToolTipString = string.Format(navigationBarTooltip_HasFileSelected, count);
            }

            if (count > 0)
            {
                IsValidData = true;
            }
            else
            {
                IsValidData = false;
            }
        }
        #endregion

        #region Private helper functions
        /// <summary>
        /// Rebuilds the upload list from scratch with one UploadFile per selected path; title and
        /// description are both the file name without extension. A path that throws while being
        /// converted is skipped.
        /// </summary>
        private void ComposeShareJobData(ref ShareJobData uiIobData)
        {
            uiIobData.List.Clear();
            foreach (string names in this.listSelectedPaths)
            {
                try
                {
                    UploadFile file = new UploadFile();
                    file.FilePath = names;
                    // Takes the text after the last backslash; with no backslash, LastIndexOf
                    // returns -1, so the whole string is kept. For example, "C:\Pics\beach.jpg"
                    // gives "beach.jpg" and then the title "beach".
                    string shortname = file.FilePath.Substring(file.FilePath.LastIndexOf("\\") + 1);
                    string filename = Path.GetFileNameWithoutExtension(shortname);
                    file.Title = filename;
                    file.Description = filename;                    
                    uiIobData.List.Add(file);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sets Service and the introduction text for the site; sites not listed leave the
        /// introduction unchanged. SetFilter runs before SetExtensionFilterForInclude, so the
        /// explorer receives the filled list. Only fixed and removable drives are offered before
        /// the default data source is loaded.
        /// </summary>
        private void SetDefault(ShareJobData uiIobData)
        {
            this.Service = uiIobData.Service;
            switch (uiIobData.Service.SnsSite)
            {
                case SnsSite.Flickr:
                case SnsSite.Facebook: this.Introduction = UtilityFunctions.LoadString("IDS_SHARE_SELECT_FILES_TITLE"); break;
                case SnsSite.Youtube: this.Introduction = UtilityFunctions.LoadString("IDS_SHARE_SELECT_VIDEOS_TITLE"); break;
            }

            this.SetFilter();

            iUserControlFilesExplorer.SetExtensionFilterForInclude(extensionFilters);

            List<System.IO.DriveType> driveTypeList = new List<System.IO.DriveType> { System.IO.DriveType.Fixed, System.IO.DriveType.Removable };
            iUserControlFilesExplorer.SetDriveFilterForInclude(driveTypeList);

            DalvetiaDataFactory dataFactory = new DalvetiaDataFactory();
            List<FileExplorerData> dataSource = dataFactory.InitDefaultDataSource(null, true);

            iUserControlFilesExplorer.LoadDataSource(dataSource);
        }

        /// <summary>
        /// Maps each supported MIME type to its extensions through SnsHelper, keeping first-seen
        /// order and skipping repeats; a null or empty mapping adds nothing. Without a service the
        /// list is left untouched.
        /// </summary>
        private void SetFilter()
        {
            if (Service == null)
                return;

            // Cleared first so that a repeated call does not keep extensions from an earlier
            // service.
            this.extensionFilters.Clear();

            foreach (string mime in this.Service.SupportedMimeType)
            {
                string[] extensions = SnsHelper.Instance.MimeTypeToExtensionMap(mime);
                if (extensions != null && extensions.Length > 0)
                {
                    foreach (string ext in extensions)
                    {
                        if (!this.extensionFilters.Contains(ext))
                        {
                            this.extensionFilters.Add(ext);
                        }
                    }
                }
            }           
        }

        /// <summary>
        /// Uses the filtered search rather than the plain checked list and stores the result for
        /// ComposeShareJobData; an empty or null result shows the hint.
        /// </summary>
        public bool ValidateData()
        {
            bool statusCode = true;

            this.listSelectedPaths = this.GetSelectedFilesPath(true);

            if (this.listSelectedPaths == null || this.listSelectedPaths.Count == 0)
            {
                this.HintNoSource();
                statusCode = false;
            }

            return statusCode;
        }

        /// <summary>Get selected files.</summary>
        /// <returns>Collection of selected files</returns>
        public Collection<String> GetSelectedFilesPath(bool isNeedSearch = false)
        {
            Collection<String> allcheckedList = new Collection<string>();

            FilesSearchHelper helper = new FilesSearchHelper();
            helper.StrFilterTypeList.Clear();
            helper.StrFilterTypeList = this.extensionFilters;

            // Without search, the explorer's GetCheckedPaths result is returned as it is. With
            // search, each path from GetCheckedFilesWithFilter is logged and copied into the new
            // collection.
            if (!isNeedSearch)
            {
                allcheckedList = iUserControlFilesExplorer.GetCheckedPaths();
            }
            else
            {
                foreach (string path in iUserControlFilesExplorer.GetCheckedFilesWithFilter())
                {
                    Loger.WriteLine("SelectFilesViewModel.GetSelectedFilesPath Get path from treeview, {0}", path);
                    allcheckedList.Add(path);
                }
            }

            return allcheckedList;
        }

        /// <summary>
        /// Shows a modal OK box with the application title as caption through CustomMessageBox.
        /// </summary>
        private void HintNoSource()
        {
            string caption = global::BackItUp.App.AppTitle;
            string msg = UtilityFunctions.LoadString("IDS_SHARE_SELECT_NOFILES");
            CustomMessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        #endregion Private helper functions
    }
}
