namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A unit of work that a scheduler runs in chunks, by priority.
    /// </summary>
    public abstract class Task
    {
        protected Task(TaskPriority priority)
        {
            Priority = priority;
        }

        /// <summary>
        /// The priority given at construction.
        /// </summary>
        public TaskPriority Priority { get; private set; }

        /// <summary>
        /// Runs one chunk of the work; the result is the chunk's answer.
        /// </summary>
        protected abstract bool ProcessChunk();
    }
}
