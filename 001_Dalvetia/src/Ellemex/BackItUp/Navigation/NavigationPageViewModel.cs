using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BackItUp.Common;
using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Navigation;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;

namespace Ellemex.BackItUp.Navigation
{
    /// <summary>
    /// The wizard of a NavigationPage: the step to the page names it (its SourceId, a
    /// NavigationSourceType) and hands it the plan to edit (its UserData; none for a new plan),
    /// or the share's site and files.
    /// Finish is offered once every step's data is valid (the host's CanFinish, with the steps'
    /// defaults); it lets every step write its data to the plan, a step not shown yet after
    /// loading the plan's values as its first showing would, then the wizard's host saves (and
    /// runs) it; finish and cancel go back to the page the wizard was opened from.
    /// </summary>
    public class NavigationPageViewModel : NavigationViewModel, INavigationStepController
    {
        private ICommand nextCommand;
        private ICommand finishCommand;
        private ICommand cancelCommand;
        private string returnPage;

        /// <summary>The wizard's steps, in order.</summary>
        public IList<INavigationStep> Steps { get; private set; }

        /// <summary>Goes to the wizard's step after the current one.</summary>
        public ICommand NextCommand
        {
            get { return nextCommand ?? (nextCommand = new DelegateCommand<object>(parameter => Navigate(StepAfter(CurrentStep)), parameter => StepAfter(CurrentStep) != null)); }
        }

        /// <summary>Saves the plan and closes the wizard.</summary>
        public ICommand FinishCommand
        {
            get { return finishCommand ?? (finishCommand = new DelegateCommand<object>(parameter => Finish(), parameter => NavigationHostController != null && NavigationHostController.CanFinish())); }
        }

        /// <summary>Closes the wizard without saving.</summary>
        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new DelegateCommand<object>(parameter => GoBackToReturnPage(), CanExcute)); }
        }

        /// <summary>Nothing to prepare before the wizard is built.</summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Builds the wizard the first time its page is shown, and shows its step at the step's
        /// TargetPageIndex.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            if (!isFirst)
            {
                return ResultCode.OK;
            }

            NavigationHostBase host;
            switch ((NavigationSourceType)stepMyself.SourceId)
            {
                case NavigationSourceType.BackupSubNavigation:
                    UIJobData plan = stepMyself.UserData as UIJobData;
                    host = plan == null ? new NewBackupNavigationHost() : new EditBackupNavigationHost(plan);
                    Steps = new List<INavigationStep>
                    {
                        new NavigationStep(NavigationSourceName.SelectFileTypesPageTypeName, null),
                        new NavigationStep(NavigationSourceName.SelectTargetsPageTypeName, null),
                        new NavigationStep(NavigationSourceName.SelectSchedulePageTypeName, null)
                    };
                    returnPage = NavigationSourceName.BackupPageTypeName;
                    break;
                case NavigationSourceType.SyncSubNavigation:
                    UIJobData syncPlan = stepMyself.UserData as UIJobData;
                    host = syncPlan == null ? new NewSyncNavigationHost() : new EditSyncNavigationHost(syncPlan);
                    Steps = new List<INavigationStep>
                    {
                        new NavigationStep(NavigationSourceName.SyncSelectFileTypesPageName, null),
                        new NavigationStep(NavigationSourceName.SyncSelectTargetsPageName, null)
                    };
                    returnPage = NavigationSourceName.SyncPageTypeName;
                    break;
                case NavigationSourceType.RestoreSubNavigation:
                    host = new RestoreNavigationHost();
                    Steps = host.Steps.ToList();
                    returnPage = NavigationSourceName.BackupPageTypeName;
                    break;
                case NavigationSourceType.ShareSubNavigation:
                    host = new SNSShareNavigationHost(stepMyself.UserData as ShareJobData);
                    Steps = host.Steps.ToList();
                    returnPage = NavigationSourceName.SelectAccountPageTypeName;
                    break;
                default:
                    return ResultCode.InvalidParams;
            }

            // The pages (and with them their view models) are made before the host hands the
            // plan to the steps; a step without a page (the share's account) is a title only.
            if (Steps.Any(step => step.SourceUri != null && step.SourceElement == null))
            {
                return ResultCode.InvalidParams;
            }
            host.Steps = Steps;
            NavigationHostController = host;
            HasNavigationBar = true;
            OnPropertyChanged("Steps");

            ResultCode result = host.Preprocessor();
            if (result == ResultCode.OK)
            {
                Navigate(Steps.Skip(stepMyself.TargetPageIndex < Steps.Count ? stepMyself.TargetPageIndex : 0).First(step => step.SourceElement != null));
            }
            return result;
        }

        /// <summary>Nothing is saved when the wizard's page is left; Finish saves.</summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>The wizard's page can always be left.</summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        /// <summary>Lets each step of the wizard go.</summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            if (Steps != null)
            {
                foreach (INavigationStep step in Steps)
                {
                    INavigationStepController controller = step.ViewModel as INavigationStepController;
                    if (controller != null)
                    {
                        controller.Close(step);
                    }
                }
                Steps = null;
            }
            return ResultCode.OK;
        }

        private INavigationStep StepAfter(INavigationStep step)
        {
            int index = Steps == null || step == null ? -1 : Steps.IndexOf(step);
            return index >= 0 && index + 1 < Steps.Count ? Steps[index + 1] : null;
        }

        private void Finish()
        {
            foreach (INavigationStep step in Steps)
            {
                INavigationStepController controller = step.ViewModel as INavigationStepController;
                if (controller != null && !NavigationSteps.Contains(step))
                {
                    controller.LoadData(true, step, null);
                }
                if (controller != null && controller.SaveData(step) != ResultCode.OK)
                {
                    Navigate(step);
                    return;
                }
            }

            if (NavigationHostController.SaveData() == ResultCode.OK)
            {
                GoBackToReturnPage();
            }
        }

        private void GoBackToReturnPage()
        {
            Close(null);
            MainWindowViewModel.Instance.NavigateCommand.Execute(returnPage ?? NavigationSourceName.HomePageTypeName);
        }
    }
}
