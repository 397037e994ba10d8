using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using BackItUp.Common;
using Dalvetia.Dashboard.Restore;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using NBEngineLib;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard.Navigation
{
    /// <summary>
    /// A navigation host for the steps of the restore: the plan (and its backup found on the
    /// devices or the cloud drives), the files of one of its backups, and the place to restore
    /// them to. The steps share one RestoreFilesArgs; when the wizard finishes, its page has
    /// each visited step save into it, and the host has the engine run the restore job that it
    /// holds.
    /// </summary>
    public class RestoreNavigationHost : NavigationHostBase
    {
        private readonly RestoreFilesArgs _args = new RestoreFilesArgs();
        private readonly NavigationStep _planStep = new NavigationStep(NavigationSourceName.SelectPlanPageTypeName, UtilityFunctions.LoadString("IDS_SELECT_PLAN_DEFAULT_TITLE"), -1L, new SelectPlanPageViewModel());
        private readonly NavigationStep _filesStep = new NavigationStep(NavigationSourceName.SelectFilesToRestorePageTypeName, UtilityFunctions.LoadString("IDS_SELECTE_FILES"));
        private readonly NavigationStep _locationStep = new NavigationStep(NavigationSourceName.SelectLocationPageTypeName, UtilityFunctions.LoadString("IDS_SELECT_LOCATION_DEFAULT_TITLE"));
        private readonly List<INavigationStep> _steps;

        /// <summary>
        /// The three steps, sharing one RestoreFilesArgs.
        /// </summary>
        public RestoreNavigationHost()
        {
            _steps = new List<INavigationStep> { _planStep, _filesStep, _locationStep };
            _steps.ForEach(step => step.UserData = _args);
        }

        /// <summary>The steps, in their order.</summary>
        public override IEnumerable<INavigationStep> Steps
        {
            get { return _steps; }
            set { }
        }

        /// <summary>
        /// Creates the steps' pages (a page without a view model of its own takes the step's)
        /// and prepares their view models.
        /// </summary>
        public override ResultCode Preprocessor()
        {
            foreach (INavigationStep step in _steps)
            {
                FrameworkElement page = step.SourceElement;
                if (page.DataContext == null)
                {
                    page.DataContext = step.ViewModel;
                }
            }
            return base.Preprocessor();
        }

        /// <summary>
        /// The files need a plan that can be restored from, and the place needs files too.
        /// </summary>
        public override bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo)
        {
            int to = _steps.IndexOf(stepTo);
            return _steps.Take(Math.Max(to, 0)).All(IsValidStep);
        }

        /// <summary>
        /// Finishing, once the steps saved their data into the shared RestoreFilesArgs: points
        /// the restore job at the chosen place (none: where the files were), then saves the job
        /// and has the engine run it. Failed when no restore job was made (no files checked).
        /// </summary>
        public override ResultCode SaveData()
        {
            // The place's step lets go of the arguments when it saves; they stay the steps' own.
            _steps.ForEach(step => step.UserData = _args);
            if (_args.SelectedRestoreJob == null)
            {
                return ResultCode.Failed;
            }

            IJobData restoreJob = _args.SelectedRestoreJob;
            if (!string.IsNullOrEmpty(_args.LocationPath))
            {
                var targets = new List<PathListItemWrapper>
                {
                    new PathListItemWrapper { Paths = new List<PathItemWrapper> { new PathItemWrapper { Path = _args.LocationPath, MediaType = Medium_Type.eHDD } } }
                };
                INBCollection targetPaths = NBCollectionWrapper.ConvertAll<PathListItemWrapper, IPathListItem>(targets, PathListItemWrapper.Converter);
                restoreJob.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, targetPaths);
                UtilityFunctions.DisposeCOMObject(targetPaths);
            }

            UIJobData restore = new UIJobData(restoreJob, true) { JobFilePath = string.Empty };
            ResultCode result = restore.Save();
            if (result != ResultCode.OK)
            {
                return result;
            }
            try
            {
                restore.Run();
            }
            catch (COMException ex)
            {
                Loger.WriteLine("RestoreNavigationHost: {0} {1} files of {2} to {3}: {4}", restore.Name, _args.totalCount, _args.JobName, _args.LocationPath, ex.Message);
                return ResultCode.Failed;
            }
            Loger.WriteLine("RestoreNavigationHost: {0} runs, {1} files of {2} to {3}", restore.Name, _args.totalCount, _args.JobName, _args.LocationPath ?? "their place");
            return ResultCode.OK;
        }

        /// <summary>
        /// The wizard closed: each step lets go of what it holds.
        /// </summary>
        public void Close()
        {
            foreach (INavigationStep step in _steps)
            {
                INavigationStepController controller = step.ViewModel as INavigationStepController;
                if (controller != null)
                {
                    controller.Close(step);
                }
            }
            UtilityFunctions.DisposeCOMObject(_args.SelectedRestoreJob);
            _args.SelectedRestoreJob = null;
        }

        private static bool IsValidStep(INavigationStep step)
        {
            INavigationBarController controller = step.ViewModel as INavigationBarController;
            return controller == null || controller.IsValidData;
        }
    }
}
