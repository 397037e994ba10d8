/*
 * Checks that UITaskFactory.CreateTask turns a page's request into TaskItems published through the
 * WebManager singleton. A temporary subscriber collects those items while the request runs. One
 * test covers an upload share with its files and album. The other covers how the work types the
 * pages ask for are renamed to the ones the workers handle.
 */
using System.Collections.Generic;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.SNSBLL;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The requests are published to the SNS workers when these run, so the tests run apart from
    /// theirs.
    /// </summary>
    [Collection("ApplicationData")]
    public class UITaskFactoryTests
    {
        /// <summary>
        /// Collects only the items published before the request returns. The finally block
        /// unsubscribes even when the request throws, so the shared singleton never keeps a stale
        /// subscriber.
        /// </summary>
        private static List<TaskItem> Published(System.Action request)
        {
            List<TaskItem> published = new List<TaskItem>();
            // The delegate is held in one variable so the same instance goes to both Subscribe and
            // Unsubscribe.
            System.Action<TaskItem> onRequest = published.Add;
            WebManager.Instance.Subscribe(onRequest);
            try
            {
                request();
            }
            finally
            {
                WebManager.Instance.Unsubscribe(onRequest);
            }
            return published;
        }

        [Fact]
        public void CreateTask_PublishesTheShareWithItsFilesAndAlbumThroughWebManager()
        {
            UploadTask share = new UploadTask { AlbumName = "Trip", AlbumDescription = "Summer" };
            share.UploadFileList.Add(new UploadFile { FilePath = "C:\\Pictures\\beach.jpg", Title = "beach", Description = "beach" });

            List<TaskItem> published = Published(() => UITaskFactory.CreateTask(SnsSite.Facebook, WorkType.Upload, share));

            // Exactly one item is expected. It carries the share object itself, a non-empty task
            // ID and TaskType.Undefined.
            TaskItem request = Assert.Single(published);
            Assert.Equal(SnsSite.Facebook, request.Site);
            Assert.Equal(WorkType.Upload, request.WorkType);
            Assert.Equal(TaskType.Undefined, request.TaskType);
            Assert.False(string.IsNullOrEmpty(request.TaskID));
            Assert.Same(share, request.UploadTask);

            // A payload that is not an UploadTask is expected to publish nothing for an upload.
            Assert.Empty(Published(() => UITaskFactory.CreateTask(SnsSite.Facebook, WorkType.Upload, "not a share")));
        }

        [Fact]
        public void CreateTask_AsksTheWorkersUnderTheirNamesForWhatWebAdapterWantsToKnow()
        {
            List<TaskItem> published = Published(() =>
            {
                UITaskFactory.CreateTask(SnsSite.Facebook, WorkType.GetStatus);
                UITaskFactory.CreateTask(SnsSite.Facebook, WorkType.GetNewFilesCount);
                UITaskFactory.CreateTask(SnsSite.Facebook, WorkType.GetFileList, null);
                UITaskFactory.CreateTask(SnsSite.Facebook, WorkType.UpdateLatestDateTime);
            });

            // The calls are expected to publish in order, each under its worker name: GetStatus
            // becomes QueryRunningTask, GetNewFilesCount becomes GetNewFiles, GetFileList becomes
            // ForceGetNewFiles, and UpdateLatestDateTime becomes GetNewestDateTimePhotoRecords.
            Assert.Equal(new[] { WorkType.QueryRunningTask, WorkType.GetNewFiles, WorkType.ForceGetNewFiles, WorkType.GetNewestDateTimePhotoRecords }, published.ConvertAll(t => t.WorkType).ToArray());
        }
    }
}
