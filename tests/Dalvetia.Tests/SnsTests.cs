/*
 * Exercises the SNS work through its public path: a TaskItem published on WebManager reaches a
 * site's worker, and the resulting SnsCallback comes back to the subscribers. Request subscribes,
 * publishes, waits up to ten seconds for one callback and unsubscribes in a finally. The Workers
 * fixture starts ThreadManager's workers once for the class and stops them after the last test.
 * The history tests write records and paused tasks with HistoryFileHelper under the user's
 * application data and read them back.
 */
using System;
using System.Collections.Concurrent;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Uploader.Helper;
using Dalvetia.Dashboard.Uploader.Online;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The SNS work keeps its files in the user's application data, which the tests of this
    /// collection move about, so they run one after the other.
    /// </summary>
    [Collection("ApplicationData")]
    public class SnsTests : IClassFixture<SnsTests.Workers>
    {
        /// <summary>
        /// Runs the SNS workers for the tests of this class, as the dashboard does from its start
        /// to its end.
        /// </summary>
        public sealed class Workers : IDisposable
        {
            public Workers()
            {
                // Reading Instance creates the ThreadManager and with it the workers; the
                // assertion makes sure that read happens.
                Assert.NotNull(ThreadManager.Instance);
            }

            public void Dispose()
            {
                // Stops the workers once every test of the class is done.
                ThreadManager.Instance.Destory();
            }
        }

        /// <summary>
        /// Subscribes before publishing, so a callback raised on a worker thread before the wait
        /// starts is still caught.
        /// </summary>
        private static SnsCallback Request(TaskItem task)
        {
            BlockingCollection<SnsCallback> callbacks = new BlockingCollection<SnsCallback>();
            Action<SnsCallback> onCallback = callbacks.Add;
            WebManager.Instance.Subscribe(onCallback);
            try
            {
                WebManager.Instance.Publish(task);
                SnsCallback callback;
                // The 10000 ms limit fails the test instead of hanging it when no worker answers.
                Assert.True(callbacks.TryTake(out callback, 10000));
                return callback;
            }
            finally
            {
                // Unsubscribed in finally, so a later test's callbacks don't land in this
                // collection.
                WebManager.Instance.Unsubscribe(onCallback);
            }
        }

        [Fact]
        public void ARequestPublishedThroughWebManagerComesBackFromTheSitesWorkerAsAnSnsCallback()
        {
            SnsCallback callback = Request(new TaskItem { Site = SnsSite.Facebook, TaskID = "1", WorkType = WorkType.CheckNetworkAndLoginState });

            Assert.Equal(SnsSite.Facebook, callback.Site);
            Assert.Equal(WorkType.CheckNetworkAndLoginState, callback.WorkType);
            Assert.Equal(CallbackReason.Normal, callback.Reason);
            // With no network or login, the site is reported as unreachable and logged out, with a
            // Normal reason.
            Assert.False(callback.WebSiteInfo.IsWebSiteAccessable);
            Assert.False(callback.LoginInfo.IsLoggedIn);
        }

        [Fact]
        public void ACancelFromTheSharePage_ReachesTheUploadWorkerAsTheCancelOfItsUploads()
        {
            // A cancel sent as user maintenance is answered by the upload worker: the work type is
            // Upload, all tasks are complete and the state is UserCanceled.
            SnsCallback callback = Request(new TaskItem { Site = SnsSite.Facebook, TaskID = "3", TaskType = TaskType.Cancel, WorkType = WorkType.UserMaintaince });

            Assert.Equal(WorkType.Upload, callback.WorkType);
            Assert.True(callback.TaskCompletedCallback.IsAllTaskCompleted);
            Assert.Equal(TaskState.UserCanceled, callback.TaskCompletedCallback.TaskState);
        }

        [Fact]
        public void GetHistoryRecords_ReplaysTheResultsKeptWhileTheDashboardWasAwayOnce()
        {
            // Cleared first, so only the one record saved next is replayed.
            HistoryFileHelper.CleanHistoryRecords(SnsSite.Facebook);
            HistoryFileHelper.SaveHistoryRecords(SnsSite.Facebook, new SnsCallback { Site = SnsSite.Facebook, WorkType = WorkType.Upload, TaskCompletedCallback = new TaskCompletedCallback { TaskState = TaskState.Completed } });

            SnsCallback callback = Request(new TaskItem { Site = SnsSite.Facebook, TaskID = "2", WorkType = WorkType.GetHistoryRecords });

            // The replayed record comes back under QueryRunning0, with its own work type moved
            // into RunningType.
            Assert.Equal(WorkType.QueryRunning0, callback.WorkType);
            Assert.Equal(WorkType.Upload, callback.RunningType);
            Assert.Equal(TaskState.Completed, callback.TaskCompletedCallback.TaskState);
            // Replaying empties the stored records, so each is returned only once.
            Assert.Empty(HistoryFileHelper.LoadHistoryRecords(SnsSite.Facebook).RecordsList);
        }

        [Fact]
        public void HistoryFileHelper_ReadsBackTheSavedHistoryRecordsAndPausedTasks()
        {
            // A different site from the other tests, so these files don't mix with the Facebook
            // ones.
            SnsSite site = SnsSite.MySpace;
            HistoryFileHelper.CleanHistoryRecords(site);
            // The boolean picks one of two paused-task stores; saving under true leaves the false
            // store empty, so its load returns null.
            HistoryFileHelper.CleanPausedTasks(site, true);
            try
            {
                SnsCallback failedUpload = new SnsCallback { Site = site, WorkType = WorkType.Upload, Reason = CallbackReason.NoNetwork, TaskCompletedCallback = new TaskCompletedCallback { TaskState = TaskState.Failed } };
                failedUpload.TaskCompletedCallback.UploadFilelList.Add(new CompletedUploadFileInfo { FilePath = "a.jpg", ErrorInfo = new ErrorInfo { ErrorCode = 6 } });
                // Records are appended in save order, so index 0 is the failed upload and index 1
                // the download.
                Assert.True(HistoryFileHelper.SaveHistoryRecords(site, failedUpload));
                Assert.True(HistoryFileHelper.SaveHistoryRecords(site, new SnsCallback { Site = site, WorkType = WorkType.Download }));

                HistoryRecords history = HistoryFileHelper.LoadHistoryRecords(site);
                Assert.Equal(2, history.RecordsList.Count);
                Assert.Equal(CallbackReason.NoNetwork, history.RecordsList[0].Reason);
                Assert.Equal(TaskState.Failed, history.RecordsList[0].TaskCompletedCallback.TaskState);
                // The nested upload list and its error code survive the save and load.
                Assert.Equal(6, history.RecordsList[0].TaskCompletedCallback.UploadFilelList[0].ErrorInfo.ErrorCode);
                Assert.Equal(WorkType.Download, history.RecordsList[1].WorkType);

                UploadTask upload = new UploadTask { AlbumName = "Trip" };
                upload.UploadFileList.Add(new UploadFile { FilePath = "b.jpg", Title = "b" });
                WorkTaskItem paused = new WorkTaskItem(new TaskItem { Site = site, WorkType = WorkType.Upload, UploadTask = upload }, false);
                paused.TaskState = TaskState.UserPaused;
                paused.IsPaused = true;
                // The paused state, the album name and the file list must all come back from the
                // file.
                Assert.True(HistoryFileHelper.SavePausedTasks(site, true, paused));

                PausedTasksList tasks = HistoryFileHelper.LoadPausedTasks(site, true);
                Assert.Single(tasks.WorkTaskItemList);
                Assert.True(tasks.WorkTaskItemList[0].IsPaused);
                Assert.Equal("Trip", tasks.WorkTaskItemList[0].WorkUploadTask.AlbumName);
                Assert.Equal("b.jpg", tasks.WorkTaskItemList[0].WorkUploadTask.UploadFileList[0].FilePath);
                Assert.Null(HistoryFileHelper.LoadPausedTasks(site, false));
            }
            finally
            {
                // Cleared in finally, so a failed assertion leaves no files for later runs.
                HistoryFileHelper.CleanHistoryRecords(site);
                HistoryFileHelper.CleanPausedTasks(site, true);
            }
        }
    }
}
