/*
 * Checks two pieces of the social-site code. One is a file search that keeps only files whose
 * extensions are in its filter list, looking through every folder beneath the given ones. The
 * other is an upload's job status, which sets a three-valued in-process flag and renames some
 * statuses when they are set. Each test instance gets its own temporary folder, and Dispose
 * deletes it.
 */
using System;
using System.IO;
using System.Linq;
using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.SNSBLL;
using Xunit;

namespace Dalvetia.Tests
{
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// A new GUID folder for each test instance, so tests never see each other's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Creates any missing folders, writes the relative path as the file's content, and returns
        /// the full path for comparing against the search's results.
        /// </summary>
        private string File(string relativePath)
        {
            string path = Path.Combine(folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, relativePath);
            return path;
        }

        [Fact]
        public void FilesSearchHelper_ChoosesTheFilesOfTheSitesTypes_InEveryFolderBeneath()
        {
            string photo = File("a.jpg");
            string video = File(Path.Combine("trip", "day1", "b.mp4"));
            File("notes.txt");
            // The test expects this upper-case name to be left out under the ".jpg" filter.
            File("C.JPG");
            FilesSearchHelper helper = new FilesSearchHelper();
            helper.StrFilterTypeList.AddRange(new[] { ".jpg", ".mp4" });

            Assert.True(helper.Search(new[] { new DirectoryInfo(folder) }));
            Assert.Equal(new[] { photo, video }.OrderBy(p => p), helper.FileInfoList.Select(f => f.FullName).OrderBy(p => p));

            // The "gone" folder is never created, and a search that includes it is expected to
            // return false.
            Assert.False(helper.Search(new[] { new DirectoryInfo(folder), new DirectoryInfo(Path.Combine(folder, "gone")) }));
        }

        [Fact]
        public void ProcessInfo_IsInProcessWhileQueuedOrRunning_UnknownWhilePaused_WhateverThePageCallsTheState()
        {
            UploadProcessInfo share = new UploadProcessInfo();
            Assert.False(share.IsInprocess);

            foreach (SNSJobStatus running in new[] { SNSJobStatus.Start, SNSJobStatus.eJobScheduled, SNSJobStatus.QueryFiles, SNSJobStatus.ProcessInData, SNSJobStatus.JOB_STATUS_RUNNING, SNSJobStatus.Uploading })
            {
                share.JobStatus = running;
                Assert.True(share.IsInprocess);
            }

            // A paused job reads back as Paused, and its in-process flag is null rather than true
            // or false.
            share.JobStatus = SNSJobStatus.eJobPaused;
            Assert.Null(share.IsInprocess);
            Assert.Equal(SNSJobStatus.Paused, share.JobStatus);

            // A failed job reads back as Faulted and counts as not in process.
            share.JobStatus = SNSJobStatus.eJobFailed;
            Assert.False(share.IsInprocess);
            Assert.Equal(SNSJobStatus.Faulted, share.JobStatus);
        }
    }
}
