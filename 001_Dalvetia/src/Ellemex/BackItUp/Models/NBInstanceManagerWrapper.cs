using System;
using System.Windows;
using NBEngineLib;
using Utilities.Log;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// The engine's instance manager (App.NBInstanceManager) as the plan lists need it: its job
    /// status and progress messages as events, and the calls that pause, continue, stop and
    /// cancel a running plan. The engine's messages are '?'-separated fields; they are read as
    /// "name?status?progress state?job type?backup type?file?progress?..." (a status, at least 8
    /// fields) and "name?progress?job type?..." (a progress, at least 6 fields), the counts that
    /// the main window checks as well. The events are raised on the dashboard's thread.
    /// </summary>
    public class NBInstanceManagerWrapper : INBInstanceManagerWrapper
    {
        /// <summary>
        /// Listens to the engine's instance manager, when the engine runs.
        /// </summary>
        public NBInstanceManagerWrapper()
        {
            _IInstanceManagerEvents_Event statusEvents = global::BackItUp.App.NBInstanceManager as _IInstanceManagerEvents_Event;
            if (statusEvents != null)
            {
                statusEvents.SetJobStatus += OnSetJobStatus;
            }
            _IInstanceManagerEvents2_Event progressEvents = global::BackItUp.App.NBInstanceManager as _IInstanceManagerEvents2_Event;
            if (progressEvents != null)
            {
                progressEvents.SetRunningJobProgress += OnSetRunningJobProgress;
            }
        }

        /// <summary>A job changed its status.</summary>
        public event JobStatusChangedEventHandler JobStatusChanged;

        /// <summary>A running job reported its progress.</summary>
        public event JobProgressChangedEventHandler JobProgressChanged;

        /// <summary>A running job asks for a dialog.</summary>
        public event ShowDialogEventHandler ShowDialogEvent;

        /// <summary>
        /// The engine's running jobs (their hidden core windows); null when the engine doesn't run.
        /// </summary>
        public static IHideWindowManager HideWindowManager
        {
            get { return global::BackItUp.App.NBInstanceManager as IHideWindowManager; }
        }

        /// <summary>
        /// Answers a job's dialog: the engine gets "job name?result?checked (1 or 0)".
        /// </summary>
        public void SetMessageReturnResult(uint messageId, ShowDialogEventArgs.DialogType type, string jobName, int result, bool isChecked)
        {
            IInstanceManager instanceManager = global::BackItUp.App.NBInstanceManager as IInstanceManager;
            if (instanceManager != null)
            {
                instanceManager.SetMessageReturnResult(messageId, string.Join("?", jobName, result, isChecked ? 1 : 0));
            }
        }

        /// <summary>Pauses the named running job; null when the engine doesn't run.</summary>
        public static bool? PauseRunningJob(string jobName)
        {
            return HideWindowManager == null ? (bool?)null : HideWindowManager.PauseNamedRunningNBCore(jobName);
        }

        /// <summary>Continues the named paused (or stopped) job; null when the engine doesn't run.</summary>
        public static bool? ContinueRunningJob(string jobName)
        {
            return HideWindowManager == null ? (bool?)null : HideWindowManager.ContinueNamedRunningNBCore(jobName);
        }

        /// <summary>Stops the named running job; null when the engine doesn't run.</summary>
        public static bool? StopRunningJob(string jobName)
        {
            return HideWindowManager == null ? (bool?)null : HideWindowManager.ShutDownNamedRunningNBCore(jobName);
        }

        /// <summary>Cancels the halted job of the plan file; null when the engine doesn't run.</summary>
        public static bool? CancelHaltedJob(string jobFilePath)
        {
            return HideWindowManager == null ? (bool?)null : HideWindowManager.CancelHaltedJob(jobFilePath);
        }

        /// <summary>
        /// The status that a job status message tells; null for a message with too few fields.
        /// </summary>
        public static JobStatusChangedEventArgs ParseJobStatus(string message)
        {
            string[] fields = (message ?? string.Empty).Split('?');
            int status, jobType, backupType, progress;
            if (fields.Length < 8 || !int.TryParse(fields[1], out status) || !int.TryParse(fields[3], out jobType) || !int.TryParse(fields[4], out backupType))
            {
                return null;
            }
            int.TryParse(fields[6], out progress);
            return new JobStatusChangedEventArgs
            {
                JobName = fields[0],
                JobStatus = (JobStatus)status,
                JobType = (JobType)jobType,
                BackupTyp = (NBBackupType)backupType,
                FilePath = fields[5],
                ProgressValue = progress
            };
        }

        /// <summary>
        /// The progress that a running job's message tells; null for a message with too few
        /// fields.
        /// </summary>
        public static JobProgressChangedEventArgs ParseJobProgress(string message)
        {
            string[] fields = (message ?? string.Empty).Split('?');
            int progress, jobType;
            if (fields.Length < 6 || !int.TryParse(fields[1], out progress) || !int.TryParse(fields[2], out jobType))
            {
                return null;
            }
            return new JobProgressChangedEventArgs
            {
                JobName = fields[0],
                ProgressPreviousValue = progress,
                JobType = (JobType)jobType
            };
        }

        private void OnSetJobStatus(string message)
        {
            JobStatusChangedEventArgs args = ParseJobStatus(message);
            if (args == null)
            {
                Loger.WriteLine("NBInstanceManagerWrapper: job status not understood: {0}", message);
                return;
            }
            Raise(() =>
            {
                JobStatusChangedEventHandler handler = JobStatusChanged;
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        private void OnSetRunningJobProgress(string message)
        {
            JobProgressChangedEventArgs args = ParseJobProgress(message);
            if (args == null)
            {
                return;
            }
            Raise(() =>
            {
                JobProgressChangedEventHandler handler = JobProgressChanged;
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        private static void Raise(Action action)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
