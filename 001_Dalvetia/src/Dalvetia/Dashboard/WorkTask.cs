namespace Dalvetia.Dashboard
{
    /// <summary>
    /// One step of a TaskQueue (a call to the mobile backup's server, a sign-in...). A step
    /// overrides PerformTask and calls base.PerformTask when it succeeded: only then does the
    /// queue go on to the next step; a step that returns without it ends its queue's run as
    /// canceled.
    /// </summary>
    public class WorkTask
    {
        /// <summary>What the step works on (a request, a plan...).</summary>
        protected object m_param;

        /// <summary>The step's name (for most steps: the name of the queue it is meant for).</summary>
        protected string taskName;

        /// <summary>The queue that runs the step; null until it is added to one.</summary>
        protected TaskQueue container;

        /// <summary>A step named taskName with nothing to work on.</summary>
        public WorkTask(string taskName)
            : this(null, taskName)
        {
        }

        /// <summary>A step named taskName that works on param.</summary>
        public WorkTask(object param, string taskName)
        {
            m_param = param;
            this.taskName = taskName;
        }

        /// <summary>The step's name.</summary>
        public string TaskName
        {
            get { return taskName; }
        }

        /// <summary>True once the step has succeeded.</summary>
        public bool IsSucceeded { get; private set; }

        /// <summary>
        /// Runs the step in container (with the value that the queue's TaskStarting handlers
        /// passed on); tells whether it succeeded.
        /// </summary>
        internal bool Run(TaskQueue container, object param)
        {
            this.container = container;
            IsSucceeded = false;
            PerformTask(param);
            return IsSucceeded;
        }

        /// <summary>
        /// The step's work; this base marks the step as succeeded, so that its queue goes on.
        /// </summary>
        protected virtual void PerformTask(object param)
        {
            IsSucceeded = true;
        }
    }
}
