using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Uploader.Helper;

namespace Dalvetia.Dashboard.Uploader.Online
{
    /// <summary>
    /// A worker of one site, for its uploads or its downloads, as the ThreadManager runs it: its
    /// thread, its queue of work, and the requests that act on that work.
    /// </summary>
    public interface IThreadWorker
    {
        /// <summary>
        /// The worker's site.
        /// </summary>
        SnsSite Site { get; }

        /// <summary>
        /// Starts the worker's thread.
        /// </summary>
        bool Init();

        /// <summary>
        /// Ends the worker's thread; its unfinished transfers are kept as paused tasks.
        /// </summary>
        void Destory();

        /// <summary>
        /// Whether the worker takes the request.
        /// </summary>
        bool IsMyTask(TaskItem task);

        /// <summary>
        /// Queues work.
        /// </summary>
        bool AddTask(WorkTaskItem task);

        /// <summary>
        /// Cancels the running and queued work of the request's type.
        /// </summary>
        bool CancelTask(TaskItem task);

        /// <summary>
        /// Pauses the running and queued work of the request's type.
        /// </summary>
        bool PauseTask(TaskItem task);

        /// <summary>
        /// Resumes the paused or halted work of the request's type.
        /// </summary>
        bool ResumeTask(TaskItem task);

        /// <summary>
        /// Drops the work of the user who logs out.
        /// </summary>
        void UserLogout();

        /// <summary>
        /// The transfers that were paused when the program last ended; null when there are none
        /// to take up again.
        /// </summary>
        PausedTasksList GetLocalPausedTask();
    }
}
