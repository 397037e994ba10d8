using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Runs steps (WorkTask) one after the other on a background thread, in the order they were
    /// added. A run starts when a step is added to an idle queue and lasts until no step is left;
    /// Finished then tells whether it was canceled: a step failed (the steps after it are
    /// dropped) or the queue was aborted.
    /// </summary>
    public class TaskQueue
    {
        /// <summary>A step is about to run; a handler may change the value the step gets.</summary>
        public delegate void TaskStartingEeventHandler(WorkTask task, ref object param);

        /// <summary>A run ended; e.Cancel is true when it was canceled.</summary>
        public delegate void TaskFinishEventHandler(object sender, CancelEventArgs e);

        private readonly Queue<WorkTask> tasks = new Queue<WorkTask>();
        private Thread worker;
        private bool isAborted;

        /// <summary>A run begins; a handler that sets e.Cancel drops the run's steps.</summary>
        public event CancelEventHandler Starting;

        /// <summary>A step is about to run.</summary>
        public event TaskStartingEeventHandler TaskStarting;

        /// <summary>A run ended.</summary>
        public event TaskFinishEventHandler Finished;

        /// <summary>True while a run goes on.</summary>
        public bool IsRunning
        {
            get
            {
                lock (tasks)
                {
                    return worker != null;
                }
            }
        }

        /// <summary>
        /// Adds a step after the others; starts a run when the queue is idle.
        /// </summary>
        public void AddTask(WorkTask task)
        {
            Thread thread;
            lock (tasks)
            {
                tasks.Enqueue(task);
                if (worker != null)
                {
                    return;
                }
                isAborted = false;
                thread = worker = new Thread(Work) { IsBackground = true, Name = "TaskQueue" };
            }
            thread.Start();
        }

        /// <summary>
        /// Drops the steps that haven't run; the run ends as canceled after the step that runs now.
        /// </summary>
        public void Abort()
        {
            lock (tasks)
            {
                tasks.Clear();
                isAborted = true;
            }
        }

        private void Work()
        {
            var startArgs = new CancelEventArgs();
            CancelEventHandler starting = Starting;
            if (starting != null)
            {
                starting(this, startArgs);
            }
            bool isCanceled = startArgs.Cancel;
            object param = null;

            while (true)
            {
                WorkTask task;
                lock (tasks)
                {
                    if (isCanceled || isAborted || tasks.Count == 0)
                    {
                        isCanceled |= isAborted;
                        tasks.Clear();
                        worker = null;
                        break;
                    }
                    task = tasks.Dequeue();
                }

                TaskStartingEeventHandler taskStarting = TaskStarting;
                if (taskStarting != null)
                {
                    taskStarting(task, ref param);
                }

                try
                {
                    isCanceled = !task.Run(this, param);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("TaskQueue: {0} failed: {1}", task.TaskName, ex.Message);
                    isCanceled = true;
                }
            }

            TaskFinishEventHandler finished = Finished;
            if (finished != null)
            {
                finished(this, new CancelEventArgs(isCanceled));
            }
        }
    }
}
