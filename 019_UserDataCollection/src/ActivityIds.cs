namespace UserDataCollection
{
    /// <summary>
    /// The activity that a payload reports, sent as its activity_id.
    /// </summary>
    public enum ActivityIds
    {
        ClientInfo = 1,
        DeviceInfo,
        DeviceLost,
        DeviceHeartBeat,
        BackupCreate,
        BackupDelete,
        BackupManual,
        BackupAuto,
        Restore,
        DriveUnreadable,
        ParagonWin,
        Rating,
        DisplayRating,
        BackRating,
        CancelRating,
        DriveTest,
        MonthlyReport,
        SocialShare,
        SocialSave,
        MobileBackup,
        LED,
        Power,
        Thumbnail,
        SmartCopyCreate,
        SmartCopyDelete,
        SmartCopyDaily
    }

    /// <summary>
    /// The kind of an older report, sent by name as its type.
    /// </summary>
    public enum ReportType
    {
        ApplicationUserData,
        DeviceUserData,
        CloudUserData
    }

    /// <summary>
    /// Where a backup plan keeps its copies.
    /// </summary>
    public enum TargetType
    {
        Das,
        Nas,
        Cloud
    }
}
