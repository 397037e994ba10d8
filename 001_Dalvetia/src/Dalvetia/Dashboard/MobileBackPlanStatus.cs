using System;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The state of a phone backup plan. Ready is the bit that every state able to run shares,
    /// and NotLoginOrNoTarget holds both of the bits that keep a plan from running; plans sort by
    /// this value, the runnable ones first.
    /// </summary>
    [Flags]
    public enum MobileBackPlanStatus
    {
        /// <summary>Target and sign-in are in place, the plan waits for the phone.</summary>
        Ready = 1,

        /// <summary>Files are being copied.</summary>
        Transfering = Ready | 2,

        /// <summary>Waiting for its next run.</summary>
        Pending = Ready | 4,

        /// <summary>No drive chosen, or the chosen drive is not attached.</summary>
        NoTarget = 8,

        /// <summary>The cloud drive of the plan is not signed in.</summary>
        NotLogin = 16,

        /// <summary>Neither signed in to the cloud drive nor a target.</summary>
        NotLoginOrNoTarget = NoTarget | NotLogin
    }
}
