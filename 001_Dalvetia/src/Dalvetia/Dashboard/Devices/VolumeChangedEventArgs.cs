using System;

namespace Dalvetia.Dashboard.Devices
{
    /// <summary>
    /// What VolumeService's VolumeChanged tells: which volume (by its serial number and root
    /// path) was added, removed or updated, and for an update the volume's data before it.
    /// </summary>
    public class VolumeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// How the volume changed.
        /// </summary>
        public enum ChangedAction
        {
            /// <summary>The volume appeared.</summary>
            Add,

            /// <summary>The volume went away.</summary>
            Remove,

            /// <summary>The volume is still there; its data was read again.</summary>
            Update,
        }

        /// <summary>
        /// The change of the volume with that serial number, at rootPath; oldPartitionData is the
        /// volume's data before an update (null otherwise).
        /// </summary>
        public VolumeChangedEventArgs(long volumeSerialNumber, ChangedAction action, string rootPath, IPartitionData oldPartitionData)
        {
            VolumeSerialNumber = volumeSerialNumber;
            Action = action;
            RootPath = rootPath;
            OldPartitionData = oldPartitionData;
        }

        /// <summary>The volume's serial number.</summary>
        public long VolumeSerialNumber { get; private set; }

        /// <summary>How the volume changed.</summary>
        public ChangedAction Action { get; private set; }

        /// <summary>The volume's root path (such as "E:\").</summary>
        public string RootPath { get; private set; }

        /// <summary>The volume's data before an update; null for an addition or a removal.</summary>
        public IPartitionData OldPartitionData { get; private set; }
    }
}
