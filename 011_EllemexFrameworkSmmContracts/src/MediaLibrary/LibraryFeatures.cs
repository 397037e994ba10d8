using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Specifies a set of necessary functionalities (supported by the data store).
    /// </summary>
    [Flags]
    public enum LibraryFeatures
    {
        /// <summary>
        /// No libary features.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Favorites are supported.
        /// </summary>
        Favorites = 0x00000001,

        /// <summary>
        /// File scanner settings can be modified.
        /// </summary>
        FileScannerSettings = 0x00000002,

        /// <summary>
        /// Can enable/disable indexed folder operations.
        /// </summary>
        IndexedFolderConfiguration = 0x00000004,

        /// <summary>
        /// Browsing offline files is supported.
        /// </summary>
        OfflineBrowsing = 0x00000008,

        /// <summary>
        /// Names are escaped.
        /// </summary>
        NameEscaped = 0x00000010
    }
    // EOF LibraryFeatures
}
