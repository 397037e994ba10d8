/*
 * Checks the backup side's helpers and its task queue: the unique plan name, the ordering of plans
 * by backup time, the parsing of the engine's status and progress strings, and a queue whose steps
 * run in the order added and stop at the first that fails. The queue tests sync with the queue's
 * run through two events. Starting blocks on one event until the test has added every step.
 * Finished sets the other, which the test waits on for up to five seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Dalvetia.Dashboard;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;
using Xunit;

namespace Dalvetia.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// A queue step that records its run and succeeds when told to.
        /// </summary>
        private class Step : WorkTask
        {
            /// <summary>
            /// Shared with the test, so each run appends its step's name and the test can check
            /// both the order and which steps ran at all.
            /// </summary>
            private readonly List<string> runs;
            private readonly bool succeeds;

            public Step(string name, List<string> runs, bool succeeds)
                : base(name)
            {
                this.runs = runs;
                this.succeeds = succeeds;
            }

            /// <summary>
            /// The name is recorded before the outcome is decided, so a failing step still shows in
            /// runs. Only a succeeding step calls the base PerformTask, and the failure test
            /// expects a step that skips that call to count as failed.
            /// </summary>
            protected override void PerformTask(object param)
            {
                runs.Add(taskName);
                if (succeeds)
                {
                    base.PerformTask(param);
                }
            }
        }

        [Fact]
        public void UniqueJobName_IsTheFirstPlanNumberThatNoPlanHas_WhateverTheCase()
        {
            Assert.Equal("Plan 1", UIJobData.GetUniqueJobName(new string[0]));
            // Matching ignores case and skips nulls: with Plan 1 and plan 2 taken, the first free
            // number is 3.
            Assert.Equal("Plan 3", UIJobData.GetUniqueJobName(new[] { "Plan 1", "plan 2", null }));
            // The lowest free number is chosen, not one past the highest: with only Plan 2 taken,
            // Plan 1 is still free.
            Assert.Equal("Plan 1", UIJobData.GetUniqueJobName(new[] { "Plan 2" }));
        }

        [Fact]
        public void JobDataComparer_OrdersByBackupTime_WithNullsFirst()
        {
            var older = new UIJobData(false, false, "a.nbi") { BackupDateTime = new DateTime(2020, 1, 1) };
            var newer = new UIJobData(false, false, "b.nbi") { BackupDateTime = new DateTime(2021, 1, 1) };
            var comparer = new UIJobDataComparer();

            var list = new List<UIJobData> { newer, older };
            list.Sort(comparer);
            Assert.Same(older, list[0]);
            // A null job sorts before any job, and two nulls compare equal.
            Assert.Equal(0, comparer.Compare(null, null));
            Assert.Equal(-1, comparer.Compare(null, older));
            Assert.Equal(1, comparer.Compare(older, null));
        }

        [Fact]
        public void TaskQueue_RunsItsStepsInOrder_AndFinishesNotCanceled()
        {
            var runs = new List<string>();
            var finished = new ManualResetEvent(false);
            bool? canceled = null;
            var queue = new TaskQueue();
            queue.Finished += (sender, e) => { canceled = e.Cancel; finished.Set(); };
            // The run waits until both steps are in, so that it can't end between the two.
            var added = new ManualResetEvent(false);
            // The test can only pass if Starting is raised off the test's thread; otherwise this
            // wait would block the first AddTask before added.Set is ever reached.
            queue.Starting += (sender, e) => added.WaitOne();

            queue.AddTask(new Step("one", runs, true));
            queue.AddTask(new Step("two", runs, true));
            added.Set();

            // The five-second limit makes a queue that never raises Finished fail the test instead
            // of hanging it.
            Assert.True(finished.WaitOne(5000));
            Assert.Equal(new[] { "one", "two" }, runs);
            Assert.False(canceled);
            Assert.False(queue.IsRunning);
        }

        [Fact]
        public void TaskQueue_DropsTheStepsAfterOneThatFails_AndFinishesCanceled()
        {
            var runs = new List<string>();
            var finished = new ManualResetEvent(false);
            CancelEventArgs args = null;
            var queue = new TaskQueue();
            queue.Finished += (sender, e) => { args = e; finished.Set(); };
            var added = new ManualResetEvent(false);
            queue.Starting += (sender, e) => added.WaitOne();

            queue.AddTask(new Step("sign in", runs, false));
            queue.AddTask(new Step("load plans", runs, true));
            added.Set();

            Assert.True(finished.WaitOne(5000));
            // Only the failing first step ran; the second was dropped without running.
            Assert.Equal(new[] { "sign in" }, runs);
            Assert.True(args.Cancel);
        }

        [Fact]
        public void EngineJobStatus_IsReadFromItsFields_AndAShortMessageIsNone()
        {
            // Fields are separated by question marks, and the test reads field 0 as the job name,
            // field 5 as the file path and field 6 as the progress value.
            JobStatusChangedEventArgs status = NBInstanceManagerWrapper.ParseJobStatus("Plan 1?2?ProgOver?31?1?C:\\Jobs\\Plan 1.nbk?100?0");

            Assert.Equal("Plan 1", status.JobName);
            Assert.Equal("C:\\Jobs\\Plan 1.nbk", status.FilePath);
            Assert.Equal(100, status.ProgressValue);
            // Three fields are too few, so parsing answers null rather than throwing.
            Assert.Null(NBInstanceManagerWrapper.ParseJobStatus("Plan 1?2?ProgOver"));
            // A second field that is not a number also gives null.
            Assert.Null(NBInstanceManagerWrapper.ParseJobStatus("Plan 1?done?ProgOver?31?1?C:\\Jobs\\Plan 1.nbk?100?0"));

            // Progress strings have their own layout: the job name first and the previous progress
            // value second.
            JobProgressChangedEventArgs progress = NBInstanceManagerWrapper.ParseJobProgress("Plan 1?57?31?a?b?c");
            Assert.Equal("Plan 1", progress.JobName);
            Assert.Equal(57, progress.ProgressPreviousValue);
        }
    }
}
