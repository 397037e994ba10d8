namespace BackItUp.Wizard
{
    /// <summary>
    /// The kind of automatic backup a wizard host sets up; none is named yet.
    /// </summary>
    public enum AutoBackupType
    {
    }
}
