using System.Collections.Generic;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Uploader.Helper;
using Utilities.Log;

namespace Dalvetia.Dashboard.Uploader.Online
{
    /// <summary>
    /// Runs the SNS workers, one for downloads and one for uploads a site, and hands each request
    /// of the dashboard (a TaskItem published through WebManager) to the worker of its site. The
    /// dashboard starts it by its first use of Instance and ends it with Destory.
    /// </summary>
    public sealed class ThreadManager
    {
        private static readonly ThreadManager instance = new ThreadManager();

        /// <summary>
        /// The download worker of a site comes before its upload worker, which takes every request
        /// of the site.
        /// </summary>
        private readonly List<IThreadWorker> workers = new List<IThreadWorker>();

        private ThreadManager()
        {
            object facebookLock = new object();
            workers.Add(new FacebookThreadWorker(false, facebookLock));
            workers.Add(new FacebookThreadWorker(true, facebookLock));
            foreach (IThreadWorker worker in workers)
            {
                worker.Init();
                PausedTasksList pausedTasks = worker.GetLocalPausedTask();
                if (pausedTasks != null)
                {
                    pausedTasks.WorkTaskItemList.ForEach(item => worker.AddTask(item));
                }
            }
            WebManager.Instance.Subscribe<TaskItem>(OnRequest);
        }

        /// <summary>
        /// The one ThreadManager of the process, with its workers running.
        /// </summary>
        public static ThreadManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Takes no more requests and ends the workers, which keep their unfinished transfers as
        /// paused tasks for the next run.
        /// </summary>
        public void Destory()
        {
            WebManager.Instance.Unsubscribe<TaskItem>(OnRequest);
            workers.ForEach(worker => worker.Destory());
        }

        private void OnRequest(TaskItem task)
        {
            task.WorkType = ToWorkerWorkType(task.WorkType);
            IThreadWorker worker = workers.Find(w => w.IsMyTask(task));
            Loger.WriteLine("ThreadManager.OnRequest Site:{0} WorkType:{1} TaskType:{2} Worker:{3}", task.Site, task.WorkType, task.TaskType, worker != null);
            if (worker == null)
            {
                return;
            }
            switch (task.TaskType)
            {
                case TaskType.Cancel:
                    worker.CancelTask(task);
                    break;
                case TaskType.Pause:
                    worker.PauseTask(task);
                    break;
                case TaskType.Resume:
                    worker.ResumeTask(task);
                    break;
                default:
                    if (task.WorkType == WorkType.LogOut)
                    {
                        workers.FindAll(w => w.Site == task.Site).ForEach(w => w.UserLogout());
                    }
                    else
                    {
                        worker.AddTask(new WorkTaskItem(task, false));
                    }
                    break;
            }
        }

        /// <summary>
        /// The dashboard names some requests by what the user asks for; the workers name them by
        /// the work they run.
        /// </summary>
        private static WorkType ToWorkerWorkType(WorkType workType)
        {
            switch (workType)
            {
                case WorkType.Share:
                case WorkType.eUpload:
                case WorkType.UserMaintaince:
                    return WorkType.Upload;
                case WorkType.Save:
                case WorkType.SavingFiles:
                case WorkType.eBackup:
                    return WorkType.Download;
                case WorkType.GetNewFiles:
                    return WorkType.ForGetNewFiles;
                case WorkType.ForceGetNewFiles:
                    return WorkType.ForGetNewFilesFromWeb;
                case WorkType.QueryRunningTask:
                    return WorkType.QueryRunning;
                case WorkType.GetHistoryRecords:
                    return WorkType.QueryRunning0;
                case WorkType.GetNewestDateTimePhotoRecords:
                    return WorkType.QueryNetworkAndLoginState;
                default:
                    return workType;
            }
        }
    }
}
