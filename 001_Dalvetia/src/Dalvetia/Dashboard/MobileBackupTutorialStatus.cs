namespace Dalvetia.Dashboard
{
    /// <summary>
    /// What MobileBackupTutorialWindow shows: the tutorial, or the choice of a plan's target drive.
    /// </summary>
    public enum MobileBackupTutorialStatus
    {
        /// <summary>How to back up a phone with the phone app.</summary>
        Tutorial,

        /// <summary>The drive that a cloud plan copies to.</summary>
        SelectTarget,

        /// <summary>The drive that a Wi-Fi plan copies to.</summary>
        SelectTarget4WIFI
    }
}
