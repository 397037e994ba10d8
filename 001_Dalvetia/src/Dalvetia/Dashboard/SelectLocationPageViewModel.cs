/*
 * View model for the restore step where the user picks a target folder. It fills a file tree
 * limited to fixed and removable drives, keeps the navigation bar's title and tooltip in step with
 * the chosen folder, and on save writes the choice into the step's RestoreFilesArgs. Preprocessor
 * subscribes to path changes, LoadData fills the tree, and SaveData writes the choice. Close
 * removes the subscriptions made by the constructor and Preprocessor, and reports a cancel when
 * SaveData did not run after the last LoadData.
 */
using BackItUp.Common;
using Ellemex.BackItUp;
using Ellemex.BackItUp.Navigation;
using Dalvetia.Dashboard.FileExplorer.Data;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.Restore;
using Ellemex.BackItUp.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Windows;
using Utilities;

namespace Dalvetia.Dashboard {
    class SelectLocationPageViewModel : ViewModelBase, INavigationBarController, INavigationStepController {

        #region NAvigationBar Information
        string _title;
        public string Title {
            get {
                return _title;
            }
            private set {
                _title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public string _toolTipString;
        public string ToolTipString {
            get {
                return _toolTipString;
            }
            private set {
                _toolTipString = value;
                this.OnPropertyChanged("ToolTipString");
            }
        }
        /// <summary>
        /// Job whose data the tree was last loaded for. It starts empty, and LoadData rebuilds the
        /// tree only when the job GUID differs, so revisiting the step for the same job leaves the
        /// tree as it was.
        /// </summary>
        private string _currentJobGuid = string.Empty;

        /// <summary>
        /// True until SaveData runs, and set back to true by each LoadData; Close reads it to tell
        /// a saved step from an abandoned one.
        /// </summary>
        private bool bCancel = true;
        #endregion
        #region Constructor and Variables
        public SelectLocationPageViewModel(IFileTree iUserControlFilesExplorer) {
            this._iUserControlFilesExplorer = iUserControlFilesExplorer;
            // Whenever the selected plan changes, the handler resets Title and the tooltip to the
            // original-location texts, which the first plan starts with too; Close removes it.
            RestorePlanHelper.RestoreSelectPlanChanged += RestorePlanHelper_RestoreSelectPlanChanged;
            RestorePlanHelper_RestoreSelectPlanChanged(null);
        }
        void RestorePlanHelper_RestoreSelectPlanChanged(string newSelectedPlan) {
            this.Title = UtilityFunctions.LoadString("IDS_NAVI_RESTORE_ORG");
            this.ToolTipString = UtilityFunctions.LoadString("IDS_NAVI_RESTORE_ORG_DESC");
        }
        #endregion
        /// <summary>
        /// A folder counts as a new target only if it is non-empty, differs from _originalPath and
        /// exists on disk. For example, an existing D:\Restore shows the location title with that
        /// path in the tooltip, while a deleted folder falls back to the original-location texts.
        /// </summary>
        void _iUserControlFilesExplorer_ChosedPathChanged(string ChosedPath) {
            String selectedDir = ChosedPath;
            bool isValidLocationChosed = !string.IsNullOrEmpty(selectedDir) && selectedDir != _originalPath && Directory.Exists(selectedDir);
            Title = UtilityFunctions.LoadString(isValidLocationChosed ? "IDS_NAVI_RESTORE_LOCATION" : "IDS_NAVI_RESTORE_ORG");
            ToolTipString = isValidLocationChosed ? string.Format(UtilityFunctions.LoadString("IDS_NAVI_RESTORE_LOCATION_DESC"), selectedDir) : UtilityFunctions.LoadString("IDS_NAVI_RESTORE_ORG_DESC");
        }

        private readonly IFileTree _iUserControlFilesExplorer = null;

        #region INavigationStepController members

        private string _originalPath = null;
        #region Preprocessor
        public BackItUp.Common.ResultCode Preprocessor(INavigationStep stepMyself) {
            // The handler added here is removed again in Close.
            this._iUserControlFilesExplorer.ChosePathChanged += _iUserControlFilesExplorer_ChosedPathChanged;
            return ResultCode.OK;
        }
        #endregion

        #region LoadData
        public bool IsValidData {
            get {
                return true;
            }
        }

        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom) {
            bCancel = true;
            // Stored so that SaveData and Close send analytics only when this step is the current
            // restore page.
            MainWindowViewModel.Instance.currentRestorePage = stepMyself.SourceUri;

            RestoreFilesArgs args = stepMyself.UserData as RestoreFilesArgs;
            // A step without RestoreFilesArgs throws ArgumentNullException instead of loading.
            if (args == null) {
                throw new ArgumentNullException("Please check codes, RestoreFilesArgs should not be null.");
            }
            string currentGuid = args.JobGuid;
            if (currentGuid == this._currentJobGuid) {
                return ResultCode.OK;
            }

            this._currentJobGuid = currentGuid;

            //Set DriveFilter
            List<DriveType> filterForInclude = new List<DriveType> { DriveType.Fixed, DriveType.Removable };
            this._iUserControlFilesExplorer.SetDriveFilterForInclude(filterForInclude);

            IFileExplorerDataSource dataFactory = new DalvetiaDataFactory();
            var initData = dataFactory.InitDefaultDataSource(null, false);

            this._iUserControlFilesExplorer.InitTree(initData);

            return ResultCode.OK;
        }
        #endregion LoadData

        public ResultCode SaveData(INavigationStep stepMyself) {
            bCancel = false;
            if (String.Compare(stepMyself.SourceUri, MainWindowViewModel.Instance.currentRestorePage) == 0) {
                AnalyticsHelper.TrackEvent("Restore", 2, "Target", "Restore", "0");
            }
            RestoreFilesArgs args = stepMyself.UserData as RestoreFilesArgs;
            if (args == null) {
                throw new ArgumentNullException("Please check codes, RestoreFilesArgs should not be null.");
            }

            string chosedPath = this._iUserControlFilesExplorer.GetSelectedPath();
            // An empty selection skips the access check and means restoring to the original
            // location. A chosen folder must allow both reading and writing; otherwise a message
            // is shown and the step fails, with UserData kept.
            if (!string.IsNullOrEmpty(chosedPath) && !UtilityFunctions.IsPathAccessible(chosedPath, FileSystemRights.ReadData | FileSystemRights.WriteData)) {
                MessageBox.Show(UtilityFunctions.LoadString("IDS_SELECT_LOCATION_WRONG_LOCATION"), UtilityFunctions.LoadString("IDS_SELECT_LOCATION_DEFAULT_TITLE"));
                return ResultCode.Failed;
            }
            // UserData is cleared only after the check passes; args still holds the object, so the
            // assignment below reaches it.
            stepMyself.UserData = null;

            // LocationPath stays null when nothing was chosen or when the original path was
            // chosen.
            var reallyChosePath = !string.IsNullOrEmpty(chosedPath) && chosedPath != _originalPath;
            args.LocationPath = reallyChosePath ? chosedPath : null;

            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo) {
            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself) 
        {
            // A cancel is counted only when SaveData has not run since the last LoadData and this
            // step is still the current restore page.
            if (bCancel == true && String.Compare(stepMyself.SourceUri, MainWindowViewModel.Instance.currentRestorePage) == 0)
            {
                AnalyticsHelper.TrackEvent("Restore", 3, "Target", "Cancel", "0");
            }
            if (this._iUserControlFilesExplorer != null) {
                this._iUserControlFilesExplorer.ChosePathChanged -= _iUserControlFilesExplorer_ChosedPathChanged;
            }
            RestorePlanHelper.RestoreSelectPlanChanged -= RestorePlanHelper_RestoreSelectPlanChanged;
            return ResultCode.OK;
        }
        #endregion
    }
}
