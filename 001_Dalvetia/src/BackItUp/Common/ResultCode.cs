namespace BackItUp.Common
{
    /// <summary>
    /// The outcome of a wizard step or host call (load, save, leave, close).
    /// </summary>
    public enum ResultCode
    {
        /// <summary>The call succeeded; navigation may go on.</summary>
        OK,

        /// <summary>The call failed; the wizard stays where it is.</summary>
        Failed,

        /// <summary>The data that the call needs is missing or incomplete.</summary>
        InvalidParams
    }
}
