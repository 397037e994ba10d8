using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Specifies various options indicating the result of a media source's update.
    /// </summary>
    [Flags]
    public enum SourceUpdatedOptions
    {
        /// <summary>
        /// No (special) options.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Thumbnail has been generated as part of the update.
        /// </summary>
        ThumbnailAlreadyGenerated = 0x0001,

        /// <summary>
        /// The thumbnail is being replaced while the update.
        /// </summary>
        ThumbnailExtractionInProcess = 0x0002
    }
    // EOF SourceUpdatedOptions
}
