/*
 * Reads an update description from an INI-style profile through a two-step lookup. The caller's
 * section names a version-map section, that section maps the caller's current version to a package
 * section, and the package section holds the type, URL, file name, checksum, size and notes. Both
 * parse methods follow this path and differ only in the key that names the map section and in the
 * record type they fill. The profile path is the only shared state, and it must be set by the
 * constructor or the property before parsing.
 */
using System;

using System.IO;
using Utilities;

namespace Ellemex.BackItUp.Update
{
    internal class ProfileParser : IProfileParser
    {

        private string _profilePath = null;
        public string ProfilePath
        {
            get { return _profilePath; }
            set { _profilePath = value; }
        }

        /// <summary>
        /// Returns the text after the first occurrence of pre, or null when pre is absent; for
        /// example, pre "Windows_v" and value "Windows_v2.1.0" give "2.1.0".
        /// </summary>
        private string GetLatestVersion(string pre, string value)
        {
            int idx = value.IndexOf(pre);
            if (idx < 0)
            {
                return null;
            }

            string version = value.Substring(idx + pre.Length);

            return version;
        }

        /// <summary>
        /// Example walk: section Dalvetia_Windows has SessionUpdateVersion=Map, section Map has key
        /// 1.0 (myVersion) = Windows_v2.1.0, and section Windows_v2.1.0 holds URL, Name, MD5 and
        /// the rest; LatestVersion becomes 2.1.0.
        /// </summary>
        public IUpdateItem ParseSection(string sectionName, string myVersion)
        {
            // An empty path or section name throws, while a path to a file that does not exist
            // returns null instead.
            if (string.IsNullOrEmpty(_profilePath) || string.IsNullOrEmpty(sectionName))
            {
                throw new ArgumentNullException("Section name can't be null:" + sectionName + "; or the profile must exist:" + _profilePath); 
            }

            if (!File.Exists(_profilePath))
            {
                return null; 
            }

            UpdateItem updateItemParsed = new UpdateItem();

            string strValue = UtilityFunctions.GetProfileString(sectionName, ProfileKeyName.TestFlagKeyName, "0", _profilePath);
            // TestFlag counts as set only for "1" or "true" in any letter case; the default "0"
            // and any other text give false.
            updateItemParsed.IsDebug = (!string.IsNullOrEmpty(strValue) && ((strValue == "1") || string.Compare(strValue, "true", true) == 0));

            
            string commonSectionName;

            commonSectionName = UtilityFunctions.GetProfileString(sectionName, ProfileKeyName.SessionUpdateVersionKeyName, "", _profilePath);

            // When the map section or the version entry is missing, the item is returned with only
            // IsDebug set and every other property at its default.
            if (!string.IsNullOrEmpty(commonSectionName))
            {
                strValue = UtilityFunctions.GetProfileString(commonSectionName, myVersion, "", _profilePath);

                if (!string.IsNullOrEmpty(strValue))
                { 
                    string latestVersion = GetLatestVersion("Windows_v", strValue);
                    if (!string.IsNullOrEmpty(latestVersion))
                    {
                        updateItemParsed.LatestVersion = latestVersion;
                    }

                    // The whole mapped value, not just the extracted version, names the package
                    // section read below.
                    commonSectionName = strValue;
                    strValue = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.UpdateTypeKeyName, "Setup", _profilePath);
                    // A missing UpdateType defaults to Setup; only "Patch" in any letter case
                    // selects Patch.
                    updateItemParsed.UpdateType = ((!string.IsNullOrEmpty(strValue) && string.Compare(strValue, "Patch", true) == 0) ? Update.UpdateType.Patch : Update.UpdateType.Setup);

                    updateItemParsed.Url = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.URLKeyName, "", _profilePath);
                    updateItemParsed.FileName = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.NameKeyName, "", _profilePath);
                    updateItemParsed.MD5 = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.MD5KeyName, "", _profilePath);
                    updateItemParsed.ReleaseNotes = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.ReleaseNotesKeyName, "", _profilePath);

                    // ByteSize stays 0 when absent; text that long.Parse cannot read throws out of
                    // this method.
                    strValue = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.ByteSizeKeyName, "", _profilePath);
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        updateItemParsed.TotalBytes = long.Parse(strValue);
                    }
                }
            }

            return updateItemParsed;

        }

        /// <summary>
        /// Same walk as ParseSection, but it reaches the map section through
        /// DeviceFilesUpdateVersion, fills a DeviceFilesUpdateItem and never reads ReleaseNotes,
        /// which stays null; it is not on IProfileParser, so only code holding a ProfileParser can
        /// call it.
        /// </summary>
        public IUpdateItem ParseForDeviceFileSection(string sectionName, string myVersion)
        {
            if (string.IsNullOrEmpty(_profilePath) || string.IsNullOrEmpty(sectionName))
            {
                throw new ArgumentNullException("Section name can't be null:" + sectionName + "; or the profile must exist:" + _profilePath);
            }

            if (!File.Exists(_profilePath))
            {
                return null;
            }

            DeviceFilesUpdateItem updateItemParsed = new DeviceFilesUpdateItem();

            string strValue = UtilityFunctions.GetProfileString(sectionName, ProfileKeyName.TestFlagKeyName, "0", _profilePath);
            updateItemParsed.IsDebug = (!string.IsNullOrEmpty(strValue) && ((strValue == "1") || string.Compare(strValue, "true", true) == 0));


            string commonSectionName;

            commonSectionName = UtilityFunctions.GetProfileString(sectionName, ProfileKeyName.DeviceFilesUpdateVersionKeyName, "", _profilePath);

            if (!string.IsNullOrEmpty(commonSectionName))
            {
                strValue = UtilityFunctions.GetProfileString(commonSectionName, myVersion, "", _profilePath);

                if (!string.IsNullOrEmpty(strValue))
                {
                    string latestVersion = GetLatestVersion("Windows_v", strValue);
                    if (!string.IsNullOrEmpty(latestVersion))
                    {
                        updateItemParsed.LatestVersion = latestVersion;
                    }

                    commonSectionName = strValue;
                    strValue = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.UpdateTypeKeyName, "Setup", _profilePath);
                    updateItemParsed.UpdateType = ((!string.IsNullOrEmpty(strValue) && string.Compare(strValue, "Patch", true) == 0) ? Update.UpdateType.Patch : Update.UpdateType.Setup);

                    updateItemParsed.Url = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.URLKeyName, "", _profilePath);
                    updateItemParsed.FileName = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.NameKeyName, "", _profilePath);
                    updateItemParsed.MD5 = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.MD5KeyName, "", _profilePath);

                    strValue = UtilityFunctions.GetProfileString(commonSectionName, ProfileKeyName.ByteSizeKeyName, "", _profilePath);
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        updateItemParsed.TotalBytes = long.Parse(strValue);
                    }
                }
            }

            return updateItemParsed;

        }

        /// <summary>
        /// The path may be null here; parsing then throws until ProfilePath is set.
        /// </summary>
        public ProfileParser(string profilePath)
        {
            _profilePath = profilePath;
        }

        public ProfileParser()
        {
        }
    }
}
