using System;

namespace Dalvetia.Dashboard.Devices
{
    /// <summary>
    /// A share of a NAS mapped to a drive letter: the public share (\\address\Public) or the
    /// signed-in user's private share (\\address\user name).
    /// </summary>
    public class NasMapPath
    {
        /// <summary>The share's network path, such as \\192.168.1.20\Public.</summary>
        public string NetWorkPath { get; set; }

        /// <summary>Whether the share is the public one or the user's private one.</summary>
        public NasPathType PathType { get; set; }

        /// <summary>The drive letter that the share is mapped to, such as "Z:".</summary>
        public string DriverLetter { get; set; }

        /// <summary>
        /// The user whose private share this is (a private share is named after its user); empty
        /// for the public share.
        /// </summary>
        public string LoginUserName
        {
            get { return PathType == NasPathType.Private ? ShareName : string.Empty; }
        }

        /// <summary>
        /// The share as the pages list it: its name and drive letter, such as "Public (Z:)".
        /// </summary>
        public string PathDescription
        {
            get { return string.IsNullOrEmpty(NetWorkPath) ? string.Empty : string.Format("{0} ({1})", ShareName, DriverLetter); }
        }

        /// <summary>
        /// Whether this is the share at networkPath (network paths are compared without case).
        /// </summary>
        public bool IsPathEqual(string networkPath)
        {
            return string.Equals(NetWorkPath, networkPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether this is the share that a page listed as description.
        /// </summary>
        public bool IsPathDescriptionEqual(string description)
        {
            return !string.IsNullOrEmpty(description) && string.Equals(PathDescription, description, StringComparison.OrdinalIgnoreCase);
        }

        private string ShareName
        {
            get { return NetWorkPath == null ? string.Empty : NetWorkPath.TrimEnd('\\').Substring(NetWorkPath.TrimEnd('\\').LastIndexOf('\\') + 1); }
        }
    }
}
