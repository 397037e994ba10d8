namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// The priority that a task is scheduled with.
    /// </summary>
    public enum TaskPriority
    {
    }
}
