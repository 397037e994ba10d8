/*
 * Keeps one process-wide table of named TaskQueue objects, reached through the lazily created
 * Instance. A lookup by name creates and registers a queue on first use, so callers never get
 * null. Every dictionary access locks on the dictionary itself. Abort stops all running queues and
 * empties the table, and the finalizer does the same.
 */
using System.Collections.Generic;

namespace Dalvetia.Dashboard
{
    public class TaskQueueTable
    {
        /// <summary>
        /// Set on the first read of Instance; the constructor is protected.
        /// </summary>
        private static TaskQueueTable instance = null;
        private IDictionary<string, TaskQueue> schedulars;

        public static TaskQueueTable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TaskQueueTable();
                }

                return instance;
            }
        }


        /// <summary>
        /// Delegates to the shared Instance, not this object, and returns the queue typed as
        /// object.
        /// </summary>
        public object this[string index]
        {
            get
            {
                return Instance.GetTaskQueue(index);
                
            }

        }

        
        protected TaskQueueTable()
        {
            // Invariant case-insensitive comparer, so "Build" and "build" name one queue.
            schedulars = new Dictionary<string, TaskQueue>(System.StringComparer.InvariantCultureIgnoreCase);
        }


        public TaskQueue GetTaskQueue(string name)
        {
            TaskQueue queue = null;
            lock (schedulars)
            {
                if (schedulars.ContainsKey(name))
                {
                    queue = schedulars[name];
                }
                else
                {
                    queue = new TaskQueue();
                    schedulars.Add(name, queue);
                }
            }            
            return queue;
        }

        ~TaskQueueTable()
        {
            Abort();
        }

        public void Abort()
        {
            lock (schedulars)
            {
                foreach (TaskQueue item in schedulars.Values)
                {
                    // Idle queues are not aborted, only dropped by Clear.
                    if(item.IsRunning)
                    item.Abort();
                }
                schedulars.Clear();
            }
        }


        public void AbortTaskQueue(string name)
        {
            TaskQueue queue;
            lock (schedulars)
            {
                if (schedulars.TryGetValue(name,out queue))
                {
                    // Aborts whether or not the queue is running; unknown names are ignored.
                    queue.Abort();
                    schedulars.Remove(name);
                }
            }
        }

        public bool IsRunning
        {
            get
            {
                // Stays false for an empty table.
                bool isRunning = false;
                lock (schedulars)
                {
                    foreach (TaskQueue item in schedulars.Values)
                    {
                        if (item.IsRunning)
                        {
                            isRunning = true;
                            break;
                        }
                    }                    
                }
                return isRunning; 
            }
        }

    }


  
}
