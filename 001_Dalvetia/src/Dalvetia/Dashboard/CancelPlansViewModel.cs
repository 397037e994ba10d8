using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The backup tile's cancel: asks, then stops every backup plan that runs, is paused or is
    /// halted (a halted plan is marked canceled, saved and its run canceled through its file).
    /// </summary>
    public class CancelPlansViewModel : ViewModelBase
    {
        private ICommand okCommand;

        /// <summary>The dialog for the tile's command (its parameter isn't needed).</summary>
        public CancelPlansViewModel(object parameter)
        {
        }

        /// <summary>The question.</summary>
        public string Message
        {
            get { return UtilityFunctions.LoadString("IDS_CANCEL_PLANS_DESC"); }
        }

        /// <summary>Stops the plans and closes the dialog (the parameter).</summary>
        public ICommand OkCommand
        {
            get { return okCommand ?? (okCommand = new DelegateCommand<object>(OnOk, CanExcute)); }
        }

        private void OnOk(object parameter)
        {
            BackupPageViewModel.Instance.PlanList.Where(plan => plan.UIJobData != null && (plan.UIJobData.JobExecutionStatus == JobStatus.eJobRunning ||
                plan.UIJobData.JobExecutionStatus == JobStatus.eJobPaused || plan.UIJobData.JobExecutionStatus == JobStatus.eJobHalted ||
                plan.UIJobData.JobExecutionStatus == JobStatus.eJobStarted)).ToList().ForEach(plan =>
                {
                    bool isHalted = plan.UIJobData.JobExecutionStatus == JobStatus.eJobHalted;
                    plan.UIJobData.JobExecutionStatus = JobStatus.eJobCanceled;
                    plan.JobExecutionStatus = JobStatus.eJobCanceled;
                    if (isHalted)
                    {
                        plan.UIJobData.Save();
                        DashboardUtilityFunctions.CancelHaltedJob(plan.UIJobData.JobFilePath, false);
                    }
                    else
                    {
                        DashboardUtilityFunctions.StopRunningJob(plan.UIJobData.Name);
                    }
                });
            BackupTask.Instance.RefreshStatus();

            Window window = parameter as Window;
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
