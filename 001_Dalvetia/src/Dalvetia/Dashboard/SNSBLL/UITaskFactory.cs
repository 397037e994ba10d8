/*
 * Turns dashboard requests for a social site into TaskItem or WebAccessTask messages and publishes
 * them through WebManager.Instance, so the UI never runs the work itself. CreateTask maps a
 * requested WorkType onto one private builder, and some requests are sent under a different
 * WorkType. Cancel, Pause and Resume send the WorkType they are given, tagged with a TaskType.
 * Every TaskItem gets a fresh GUID as its TaskID. For Facebook, Flickr and YouTube, saving and
 * uploading commands record an analytics event first, and album-list requests mark the site's
 * service as refreshing after publishing.
 */
using System;
using Utilities.Log;

using Dalvetia.Dashboard.Contract.DataItem;
using BackItUp.Sns.UIModel;
using BackItUp.Common;

using System.ServiceModel;

using Utilities;

using System.IO;

namespace Dalvetia.Dashboard.SNSBLL {
    class UITaskFactory {
        /// <summary>
        /// Dispatches on workType through the chain below. A type that matches no branch publishes
        /// nothing, though both log lines are still written. Only the Upload branch reads
        /// parameters.
        /// </summary>
        public static void CreateTask(SnsSite snsSite, WorkType workType, params object[] parameters) {

            Loger.WriteLine("UITaskFactory.CreateTask Send InsertNew command start, WorkType: {0}, Site: {1}", workType.ToString(), snsSite.ToString());

            // Each WorkType value appears in only one branch, so the order of the checks does not
            // change which builder runs.
            if (workType == WorkType.GetHistoryRecords) {
                CreateGetHistoryRecordsTask(snsSite);
            }
            else if (workType == WorkType.CheckNetworkAndLoginState) {
                CreateCheckNetworkAndLoginStateTask(snsSite);
            }
            else if (workType == WorkType.ForceCheckNetworkAndLoginState) {
                CreateForceCheckNetworkAndLoginStateTask(snsSite);
            }
            else if (workType == WorkType.BackupAll || workType == WorkType.GetNewFilesCount) {
                // BackupAll (and the count of new files) is published as GetNewFiles, and
                // BackupAllNow (and the list of new files) as ForceGetNewFiles, so the WorkType sent
                // differs from the one requested.
                CreateGetNewFilesTask(snsSite);
            }
            else if (workType == WorkType.BackupAllNow || workType == WorkType.GetFileList) {
                CreateForceGetNewFilesTask(snsSite);
            }
            else if (workType == WorkType.GetAlbumList) {
                CreateGetAlbumListTask(snsSite);
            }
            else if (workType == WorkType.ForceGetAlbumList) {
                CreateForceGetAlbumListTask(snsSite);
            }
            else if (workType == WorkType.QueryRunningTask || workType == WorkType.GetStatus) {

                // A status request and a running-task query are both sent as QueryRunningTask.
                CreateQueryRunningTask(snsSite);
            }
            else if (workType == WorkType.GetNewestDateTimePhotoRecords || workType == WorkType.UpdateLatestDateTime) {
                // UpdateLatestDateTime is sent as GetNewestDateTimePhotoRecords, so the receiver
                // sees the same WorkType for both requests.
                CreateGetLatestDateTimeTask(snsSite);
            }
            else if (workType == WorkType.LogOut) {
                CreateUserLogoutTask(snsSite);
            }
            else if (workType == WorkType.Upload) {
                // Upload needs exactly one extra argument, and it must be an UploadTask. With no
                // argument, two arguments, or another type, nothing is published.
                if (parameters.Length == 1) {
                    UploadTask uploadTask = parameters[0] as UploadTask;
                    if (uploadTask != null) {
                        CreateUploadTask(snsSite, uploadTask);
                    }
                }
            }
            else if (workType == WorkType.SavingFiles) {
                // SavingFiles goes to CreateDownload, which is the only CreateTask path that
                // records analytics.
                CreateDownload(snsSite);
            }
            Loger.WriteLine("UITaskFactory.CreateTask Send  InsertNew command end");
        }

        /// <summary>
        /// Forwards a ready-built WebAccessTask unchanged, unlike the TaskItem paths, which build
        /// their message here.
        /// </summary>
        public static void CreateDownLoadTask(WebAccessTask parm) {
            Loger.WriteLine("UITaskFactory.CreateDownLoadTask,{0}", parm);
            WebManager.Instance.Publish<WebAccessTask>(parm);
        }


        /// <summary>
        /// Sends a new WebAccessTask that carries only the plan ID it is given.
        /// </summary>
        public static void CancelDownLoadTask(string planID) {
            Loger.WriteLine("UITaskFactory.CancelDownLoadTask,{0}", planID);
            WebManager.Instance.Publish<WebAccessTask>(new WebAccessTask() { PlanID = planID });
        }

        /// <summary>
        /// The TaskType marks this item as a cancel, and the WorkType says which kind of job it
        /// applies to; that WorkType is passed as given, without the remapping CreateTask does.
        /// Analytics are sent only for the three named sites and only for SavingFiles or Upload.
        /// For example, Youtube with SavingFiles records Save/YouTube/Cancel.
        /// </summary>
        public static void CreateCancelTask(SnsSite snsSite, WorkType workType) {
            if (snsSite == SnsSite.Facebook || snsSite == SnsSite.Flickr || snsSite == SnsSite.Youtube) {
                if (workType == WorkType.SavingFiles) {
                    AnalyticsHelper.TrackEvent("Save",
                        2, snsSite==SnsSite.Flickr ? "Flickr" : snsSite==SnsSite.Youtube ? "YouTube" : "Facebook",
                        "Cancel", "0");
                }
                else if (workType == WorkType.Upload) {
                    AnalyticsHelper.TrackEvent(
                        snsSite == SnsSite.Flickr ? "Share Flickr" : snsSite == SnsSite.Youtube ? "Share YouTube" : "Share Facebook",
                        2, "Share", "Cancel", "0");
                }
            }
            Loger.WriteLine("UITaskFactory.CreateCancelTask Send Cancel command start, WorkType: {0}, Site: {1}", workType.ToString(), snsSite.ToString());
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.TaskType = TaskType.Cancel;
            AnSyncTask.WorkType = workType;
            // The command is published for any site; only the analytics step depends on the site.
            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
            Loger.WriteLine("UITaskFactory.CreateCancelTask Send Cancel command end");
        }

        /// <summary>
        /// Same shape as CreateCancelTask, with TaskType.Pause and the Pause analytics action.
        /// </summary>
        public static void CreatePauseTask(SnsSite snsSite, WorkType workType) {
            if (snsSite == SnsSite.Facebook || snsSite == SnsSite.Flickr || snsSite == SnsSite.Youtube) {
                if (workType == WorkType.SavingFiles) {
                    AnalyticsHelper.TrackEvent("Save",
                        2, snsSite == SnsSite.Flickr ? "Flickr" : snsSite == SnsSite.Youtube ? "YouTube" : "Facebook",
                        "Pause", "0");
                }
                else if (workType == WorkType.Upload) {
                    AnalyticsHelper.TrackEvent(
                        snsSite == SnsSite.Flickr ? "Share Flickr" : snsSite == SnsSite.Youtube ? "Share YouTube" : "Share Facebook",
                        2, "Share", "Pause", "0");
                }
            }
            Loger.WriteLine("UITaskFactory.CreatePauseTask Send Pause command start, WorkType: {0}, Site: {1}", workType.ToString(), snsSite.ToString());
            TaskItem pauseTask = new TaskItem();
            pauseTask.Site = snsSite;
            pauseTask.TaskID = Guid.NewGuid().ToString();
            pauseTask.TaskType = TaskType.Pause;
            pauseTask.WorkType = workType;
            WebManager.Instance.Publish<TaskItem>(pauseTask);
            Loger.WriteLine("UITaskFactory.CreatePauseTask Send Pause command end");
        }

        /// <summary>
        /// Same shape again, with TaskType.Resume. A resume is published even for a job that was
        /// never paused, since nothing here checks state.
        /// </summary>
        public static void CreateResumeTask(SnsSite snsSite, WorkType workType) {
            if (snsSite == SnsSite.Facebook || snsSite == SnsSite.Flickr || snsSite == SnsSite.Youtube) {
                if (workType == WorkType.SavingFiles) {
                    AnalyticsHelper.TrackEvent("Save",
                        2, snsSite == SnsSite.Flickr ? "Flickr" : snsSite == SnsSite.Youtube ? "YouTube" : "Facebook",
                        "Resume", "0");
                }
                else if (workType == WorkType.Upload) {
                    AnalyticsHelper.TrackEvent(
                        snsSite == SnsSite.Flickr ? "Share Flickr" : snsSite == SnsSite.Youtube ? "Share YouTube" : "Share Facebook",
                        2, "Share", "Resume", "0");
                }
            }
            Loger.WriteLine("UITaskFactory.CreateResumeTask Send Resume command start, WorkType: {0}, Site: {1}", workType.ToString(), snsSite.ToString());
            TaskItem resumeTask = new TaskItem();
            resumeTask.Site = snsSite;
            resumeTask.TaskID = Guid.NewGuid().ToString();
            resumeTask.TaskType = TaskType.Resume;
            resumeTask.WorkType = workType;
            WebManager.Instance.Publish<TaskItem>(resumeTask);
            Loger.WriteLine("UITaskFactory.CreateResumeTask Send Resume command end");
        }

        /// <summary>
        /// The builders below do not assign TaskType, unlike the cancel, pause and resume commands.
        /// </summary>
        private static void CreateGetHistoryRecordsTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            // History records are requested as they are; no flag or analytics event goes with
            // them.
            AnSyncTask.WorkType = WorkType.GetHistoryRecords;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        private static void CreateCheckNetworkAndLoginStateTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.CheckNetworkAndLoginState;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        /// <summary>
        /// Differs from the plain check only in the WorkType it sends.
        /// </summary>
        private static void CreateForceCheckNetworkAndLoginStateTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.ForceCheckNetworkAndLoginState;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);

        }

        private static void CreateGetNewFilesTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.GetNewFiles;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        private static void CreateForceGetNewFilesTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.ForceGetNewFiles;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        /// <summary>
        /// Normal album refresh. CreateForceGetAlbumListTask differs only in the WorkType it sends
        /// and, for YouTube, in the culture file it writes first.
        /// </summary>
        private static void CreateGetAlbumListTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.GetAlbumList;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
            // The service's IsInRefreshAlbumList flag is raised only after the task is published,
            // so it marks a refresh that has already been requested.
            BaseService s = SNSConsistentControler.Instance.Container.GetService(snsSite);
            s.IsInRefreshAlbumList = true;
        }

        private static void CreateForceGetAlbumListTask(SnsSite snsSite) {

            // For YouTube only, the current thread's culture name, such as en-US, is written to
            // lang.txt in a folder under the roaming application data folder before the task is
            // published. FileMode.Create replaces any earlier file, so the file holds only the
            // latest name.
            if (snsSite == SnsSite.Youtube) {
                string strDirSlash = System.Environment.ExpandEnvironmentVariables(@"%Appdata%\Ellemex\Ellemex 11\OnlineServices\");
                string strTxtFilePath = strDirSlash + "lang.txt";
                FileStream fileStreamLang = new FileStream(strTxtFilePath, FileMode.Create);
                StreamWriter streamWriter = new StreamWriter(fileStreamLang);
                string currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                if (currentCulture != null) {
                    streamWriter.Write(currentCulture);
                }
                // Closing the writer also closes the underlying FileStream and flushes the text to
                // disk.
                streamWriter.Close();
            }

            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.ForceGetAlbumList;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
            BaseService s = SNSConsistentControler.Instance.Container.GetService(snsSite);
            s.IsInRefreshAlbumList = true;
        }

        private static void CreateQueryRunningTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.QueryRunningTask;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        private static void CreateGetLatestDateTimeTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.GetNewestDateTimePhotoRecords;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        private static void CreateUserLogoutTask(SnsSite snsSite) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.LogOut;
            AnSyncTask.Site = snsSite;
            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        private static void CreateUploadTask(SnsSite snsSite, UploadTask uploadTask) {
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.Upload;
            // The UploadTask from CreateTask travels on the TaskItem itself; no other builder sets
            // this property.
            AnSyncTask.UploadTask = uploadTask;
            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }

        /// <summary>
        /// Records the Save/Start analytics event for the three named sites before publishing the
        /// SavingFiles task, in the same form as the Cancel, Pause and Resume events above.
        /// </summary>
        private static void CreateDownload(SnsSite snsSite) {
            if (snsSite == SnsSite.Facebook || snsSite == SnsSite.Flickr || snsSite == SnsSite.Youtube) {
                AnalyticsHelper.TrackEvent("Save",
                    2, snsSite == SnsSite.Flickr ? "Flickr" : snsSite == SnsSite.Youtube ? "YouTube" : "Facebook",
                    "Start", "0");
            }
            TaskItem AnSyncTask = new TaskItem();
            AnSyncTask.Site = snsSite;
            AnSyncTask.TaskID = Guid.NewGuid().ToString();
            AnSyncTask.WorkType = WorkType.SavingFiles;

            WebManager.Instance.Publish<TaskItem>(AnSyncTask);
        }
    }
}
