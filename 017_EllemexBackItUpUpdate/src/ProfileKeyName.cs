/*
 * Key names looked up in the update profile, shared by ProfileParser so both of its parse methods
 * read the same INI keys.
 */
namespace Ellemex.BackItUp.Update
{
    public static class ProfileKeyName
    {
        public const string NewestVersionKeyName = "NewestVersion";

        public const string TestFlagKeyName = "TestFlag";

        /// <summary>
        /// Names the version-map section that ParseSection consults; DeviceFilesUpdateVersion plays
        /// the same role for ParseForDeviceFileSection.
        /// </summary>
        public const string SessionUpdateVersionKeyName = "SessionUpdateVersion";

        public const string UpdateTypeKeyName = "UpdateType";
        
        public const string URLKeyName = "URL";

        public const string NameKeyName = "Name";

        public const string ByteSizeKeyName = "ByteSize";

        public const string MD5KeyName = "MD5";

        public const string ReleaseNotesKeyName = "ReleaseNotes";

        public const string DeviceFilesLatestVersionKeyName = "DeviceFilesLatestVersion";

        public const string DeviceFilesUpdateVersionKeyName = "DeviceFilesUpdateVersion";
    }
}
