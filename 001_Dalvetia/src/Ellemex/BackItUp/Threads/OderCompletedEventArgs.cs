using System;

namespace Ellemex.BackItUp.Threads
{
    /// <summary>
    /// An order's item finished its work.
    /// </summary>
    public class OderCompletedEventArgs : EventArgs
    {
        /// <summary>The item's result.</summary>
        public OderCompletedEventArgs(global::BackItUp.Common.BackItUpResult result)
        {
            Result = result;
        }

        /// <summary>What the item's work handed back.</summary>
        public global::BackItUp.Common.BackItUpResult Result { get; private set; }
    }
}
