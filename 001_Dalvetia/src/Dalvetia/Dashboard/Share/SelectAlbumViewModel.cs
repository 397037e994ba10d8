/*
 * Backs the album-selection step of a share wizard for Facebook, Flickr and YouTube, and starts
 * the upload when the step is saved. On the first LoadData, the step's ShareJobData supplies the
 * service and the files, and SetDefault fills in per-site texts and a default album.
 * CheckedChangedCommand then records an existing album the user ticks and switches the title and
 * tooltip to the chosen-album texts. SaveData or ShareCommand calls StartUpload, which turns
 * SelectedAlbum and FilesPathForUpload into an UploadTask for UITaskFactory and marks the
 * service's upload as running. LoadData must have run once before StartUpload, because StartUpload
 * needs Service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.SNSBLL;
using BackItUp.Common;
using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.Contract.DataItem;
using Utilities;

namespace Dalvetia.Dashboard.Share
{
    internal class SelectAlbumViewModel : ViewModelBase, INavigationBarController, INavigationStepController
    {
        private string _title = string.Empty;
        private string _toolTipString = string.Empty;
        private string _toolTipComment = string.Empty;

        public string Title
        {
            get
            {
                return _title;
            }

            set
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

            set
            {
                _toolTipString = value;
                OnPropertyChanged("ToolTipString");
            }
        }

        public string ToolTipComment
        {
            get
            {
                return _toolTipComment;
            }

            set
            {
                _toolTipComment = value;
                OnPropertyChanged("ToolTipComment");
            }
        }

        /// <summary>
        /// LoadData and LeaveTo set this to true, and nothing in this class sets it back to false.
        /// </summary>
        private bool _isValidData;

        public bool IsValidData
        {
            get
            {
                return _isValidData;
            }

            set
            {
                _isValidData = value;
                OnPropertyChanged("IsValidData");
            }
        }

        /// <summary>
        /// Needs no preparation and always reports OK.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Setup runs only on the first entry, so returning to the step keeps the earlier album
        /// choice and texts. A missing or wrong UserData, or one without Service or List, throws
        /// ArgumentNullException named "userData".
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            if (isFirst)
            {
                var uiIobData = stepMyself.UserData as ShareJobData;
                if (uiIobData == null || uiIobData.Service == null || uiIobData.List == null)
                {
                    throw new ArgumentNullException("userData", @"should be class ShareJobData");
                }

                this.SetDefault(uiIobData);
            }

            IsValidData = true;
            return ResultCode.OK;
        }

        /// <summary>
        /// Each call hands a new upload task to UITaskFactory through StartUpload and then reports
        /// OK.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            this.StartUpload();
            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            IsValidData = true;
            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// These texts load from resources once per instance. SetDefault uses the NoAlbumSelected
        /// pairs, and OnCheckedChangedCommand uses the HasAlbumSelected pairs, passing each of
        /// those tooltips to string.Format with the album name as its first argument.
        /// </summary>
        private string introduction = string.Empty;
        private readonly string navigationBarTitle_Facebook_NoAlbumSelected = UtilityFunctions.LoadString("IDS_SHARE_SELECT_ALBUM");
        private readonly string navigationBarTooltip_Facebook_NoAlbumSelected = UtilityFunctions.LoadString("IDS_SHARE_NEW_ALBUMNAME_DESC");
        private readonly string navigationBarTitle_Facebook_HasAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_ALBUM");
        private readonly string navigationBarTooltip_Facebook_HasAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_ALBUM_DESC");
        private readonly string navigationBarTitle_Flickr_NoAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_SELECT_SET");
        private readonly string navigationBarTooltip_Flickr_NoAlbumSelected = UtilityFunctions.LoadString("IDS_SHARE_NEW_SETNAME_DESC");
        private readonly string navigationBarTitle_Flickr_HasAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_SET");
        private readonly string navigationBarTooltip_Flickr_HasAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_SET_DESC");
        private readonly string navigationBarTitle_YouTube_NoAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_SELECT_CATA");
        private readonly string navigationBarTooltip_YouTube_NoAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_SELECT_CATA_DESC");
        private readonly string navigationBarTitle_YouTube_HasAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_CATA");
        private readonly string navigationBarTooltip_YouTube_HasAlbumSelected = UtilityFunctions.LoadString("IDS_NAVI_SHARE_CATA_DESC");

        public string Introduction
        {
            get
            {
                return this.introduction;
            }

            set
            {
                this.introduction = value;
                OnPropertyChanged("Introduction");
            }
        }

        /// <summary>
        /// It starts in create-new mode, so StartUpload sends the typed name and comment unless
        /// SetDefault (YouTube) turns the flag off.
        /// </summary>
        private UIAlbum selectedAlbum = new UIAlbum { IsCreateNewAlbum = true };

        public UIAlbum SelectedAlbum
        {
            get
            {
                return this.selectedAlbum;
            }

            // The incoming object takes over the current AlbumName and AlbumComment before it
            // replaces the old one, so typed text survives a swap. For example, if the current
            // name is "Trip" and the new value's name is "X", the stored album keeps "Trip".
            set
            {
                var temp = value;
                temp.AlbumName = selectedAlbum.AlbumName;
                temp.AlbumComment = selectedAlbum.AlbumComment;
                this.selectedAlbum = temp;
                OnPropertyChanged("SelectedAlbum");
            }
        }

        private SNSConsistentControler controler;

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

        private BaseService service;

        public BaseService Service
        {
            get
            {
                return this.service;
            }

            set
            {
                this.service = value;
                OnPropertyChanged("Service");
            }
        }

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        private ICommand shareCommand;

        public ICommand ShareCommand
        {
            get
            {
                if (shareCommand == null)
                {
                    shareCommand = new DelegateCommand<object>(this.OnShare, CanExcute);
                }

                return shareCommand;
            }
        }

        private ICommand _checkedChangedCommand;

        public ICommand CheckedChangedCommand
        {
            get
            {
                if (_checkedChangedCommand == null)
                {
                    _checkedChangedCommand = new DelegateCommand<object>(this.OnCheckedChangedCommand, CanExcute);
                }

                return _checkedChangedCommand;
            }
        }

        /// <summary>
        /// SetDefault assigns the job data's own list here; StartUpload copies its items into the
        /// task.
        /// </summary>
        private IList<UploadFile> filesPathForUpload = new List<UploadFile>();

        public IList<UploadFile> FilesPathForUpload
        {
            get 
            { 
                return this.filesPathForUpload; 
            } 

            set 
            { 
                this.filesPathForUpload = value; 
                OnPropertyChanged("FilesPathForUpload"); 
            }
        }

        public SelectAlbumViewModel()
        {
            Controler = SNSConsistentControler.Instance;
        }

        ~SelectAlbumViewModel()
        {
        }

        /// <summary>
        /// Facebook and Flickr stay in create-new mode and prefill the album or set name and
        /// comment from resources. YouTube switches to an existing category and preselects the
        /// first of Service.Albums. Any other site only gets its files and service, and its texts
        /// stay empty.
        /// </summary>
        private void SetDefault(ShareJobData uiIobData)
        {
            FilesPathForUpload = uiIobData.List;
            this.Service = uiIobData.Service;

            switch (this.Service.SnsSite)
            {
                case SnsSite.Facebook:
                    this.Introduction = UtilityFunctions.LoadString("IDS_SHARE_STEP3_INTRODUCTION_FACEBOOK");
                    this.Title = this.navigationBarTitle_Facebook_NoAlbumSelected;
                    this.ToolTipString = this.navigationBarTooltip_Facebook_NoAlbumSelected;
                    // Writing through the getter changes the album in place, so no SelectedAlbum
                    // change notification is raised.
                    this.SelectedAlbum.AlbumName = UtilityFunctions.LoadString("IDS_SHARE_NEW_ALBUMNAME");
                    this.SelectedAlbum.AlbumComment = UtilityFunctions.LoadString("IDS_SHARE_NEW_ALBUMCOMMENTS");
                    this.ToolTipComment = UtilityFunctions.LoadString("IDS_SHARE_NEW_ALBUMCOMMENTS_DESC");
                    break;
                case SnsSite.Flickr:
                    this.Introduction = UtilityFunctions.LoadString("IDS_SHARE_STEP3_INTRODUCTION_FLICKR");
                    this.Title = this.navigationBarTitle_Flickr_NoAlbumSelected;
                    this.SelectedAlbum.AlbumName = UtilityFunctions.LoadString("IDS_SHARE_NEW_SETNAME");
                    this.SelectedAlbum.AlbumComment = UtilityFunctions.LoadString("IDS_SHARE_NEW_SETCOMMENTS");
                    this.ToolTipString = this.navigationBarTooltip_Flickr_NoAlbumSelected;
                    this.ToolTipComment = UtilityFunctions.LoadString("IDS_SHARE_NEW_SETCOMMENTS_DESC");
                    break;
                case SnsSite.Youtube:
                    this.Introduction = UtilityFunctions.LoadString("IDS_SHARE_STEP3_INTRODUCTION_YOUTUBE");
                    this.Title = this.navigationBarTitle_YouTube_NoAlbumSelected;
                    this.ToolTipString = this.navigationBarTooltip_YouTube_NoAlbumSelected;
                    this.SelectedAlbum.IsCreateNewAlbum = false;
                    // If the service has no albums, RelatedAlbum stays unset, and StartUpload then
                    // sends empty ID, name and description.
                    if (this.Service.Albums.Count > 0)
                    {
                        this.SelectedAlbum.RelatedAlbum = this.Service.Albums[0];
                    }

                    break;
            }
        }

        /// <summary>
        /// Album fields start as empty strings, so the task never carries null for them. Create-new
        /// mode sends the typed name and comment with no ID. Otherwise the ID, name and description
        /// come from RelatedAlbum; if RelatedAlbum is null, all three stay empty.
        /// </summary>
        private void StartUpload()
        {
            UploadTask task = new UploadTask();
            task.AlbumID = string.Empty;
            task.AlbumName = string.Empty;
            task.AlbumDescription = string.Empty;

            if (SelectedAlbum.IsCreateNewAlbum)
            {
                task.AlbumName = SelectedAlbum.AlbumName;
                task.AlbumDescription = SelectedAlbum.AlbumComment;
            }
            else if (SelectedAlbum != null && SelectedAlbum.RelatedAlbum != null)
            {
                task.AlbumID = SelectedAlbum.RelatedAlbum.Id;
                task.AlbumName = SelectedAlbum.RelatedAlbum.Name;
                task.AlbumDescription = SelectedAlbum.RelatedAlbum.Description;
            }

            // The task's own list is cleared and refilled item by item, so it holds the files and
            // not FilesPathForUpload itself.
            task.UploadFileList.Clear();
            foreach (var file in this.FilesPathForUpload)
            {
                task.UploadFileList.Add(file);
            }

            // The task travels to the factory inside an object array. The status and message
            // change only after CreateTask returns.
            UITaskFactory.CreateTask(this.Service.SnsSite, WorkType.Upload, new object[] { task });
            this.Service.UploadProcessInfo.JobStatus = SNSJobStatus.JOB_STATUS_RUNNING;
            this.Service.UploadProcessInfo.Message = UtilityFunctions.LoadString("IDS_SHARE_UPLOADING");
        }

        private void OnShare(object parameter)
        {
            this.StartUpload();
        }

        /// <summary>
        /// Calls with no service, a null parameter or a parameter that is not an Album are ignored.
        /// IsCreateNewAlbum is left as it is, so StartUpload uses the ticked album only when that
        /// flag is false.
        /// </summary>
        private void OnCheckedChangedCommand(object parameter)
        {
            if (this.Service == null || parameter == null)
            {
                return;
            }

            var checkedAlbum = parameter as Album;
            if (checkedAlbum == null)
            {
                return;
            }

            switch (this.Service.SnsSite)
            {
                case SnsSite.Facebook:
                    Title = this.navigationBarTitle_Facebook_HasAlbumSelected;
                    this.ToolTipString = string.Format(this.navigationBarTooltip_Facebook_HasAlbumSelected, checkedAlbum.Name);
                    break;
                case SnsSite.Flickr:
                    Title = this.navigationBarTitle_Flickr_HasAlbumSelected;
                    this.ToolTipString = string.Format(this.navigationBarTooltip_Flickr_HasAlbumSelected, checkedAlbum.Name);
                    break;
                case SnsSite.Youtube:
                    Title = this.navigationBarTitle_YouTube_HasAlbumSelected;
                    this.ToolTipString = string.Format(this.navigationBarTooltip_YouTube_HasAlbumSelected, checkedAlbum.Name);
                    break;
            }

            // The album is recorded for every site, even one the switch does not handle, whose
            // title and tooltip stay unchanged.
            SelectedAlbum.RelatedAlbum = checkedAlbum;
        }
    }
}
