using System;

namespace Ellemex.BackItUp.Threads
{
    /// <summary>
    /// An order processing factory stopped processing.
    /// </summary>
    public class OrderProcessingEventArgs : EventArgs
    {
    }
}
