namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// Why a piece of work ended as it did.
    /// </summary>
    public enum CallbackReason
    {
        Normal,
        NoNetwork,
        NetworkIssue,
        MakeOffline,
        DiskIsFull,
        DriveDisconnect,
        AccountNotExist
    }
}
