using BackItUp.Common;
using Ellemex.BackItUp.Models;

namespace Utilities
{
    /// <summary>
    /// The calls that pause, continue, stop and cancel a plan's run in the engine (through
    /// NBInstanceManagerWrapper). Each returns the engine's answer, or null when the engine
    /// doesn't run.
    /// </summary>
    public static partial class DashboardUtilityFunctions
    {
        /// <summary>
        /// Pauses the named plan's run; showMessage tells the user when the engine refuses.
        /// </summary>
        public static bool? PauseRunningJob(string jobName, bool showMessage)
        {
            return Answer(NBInstanceManagerWrapper.PauseRunningJob(jobName), showMessage);
        }

        /// <summary>
        /// Continues the named plan's paused or stopped run; showMessage tells the user when the
        /// engine refuses.
        /// </summary>
        public static bool? ContinueRunningJob(string jobName, bool showMessage)
        {
            return Answer(NBInstanceManagerWrapper.ContinueRunningJob(jobName), showMessage);
        }

        /// <summary>
        /// Stops the named plan's run.
        /// </summary>
        public static bool? StopRunningJob(string jobName)
        {
            return NBInstanceManagerWrapper.StopRunningJob(jobName);
        }

        /// <summary>
        /// Cancels the halted run of the plan file; showMessage tells the user when the engine
        /// refuses.
        /// </summary>
        public static bool? CancelHaltedJob(string jobFilePath, bool showMessage)
        {
            return Answer(NBInstanceManagerWrapper.CancelHaltedJob(jobFilePath), showMessage);
        }

        private static bool? Answer(bool? result, bool showMessage)
        {
            if (showMessage && result == false)
            {
                CustomMessageBox.Show(global::BackItUp.App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER), Ellemex.Framework.Wpf.EllemexApplication.Current.Name, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
            return result;
        }
    }
}
