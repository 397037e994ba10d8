namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Defines error identifiers related to the media source that can be associated with a <see cref="IMediaItem"/>.
    /// </summary>
    public enum ErrorState
    {
        /// <summary>
        /// No error found, the media source is healthy.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// The media source is corrupt.
        /// </summary>
        FileCorrupt = 1,

        /// <summary>
        /// The media source is locked.
        /// </summary>
        FileLocked = 2,

        /// <summary>
        /// The media source could not be accessed.
        /// </summary>
        FileNotFound = 3,

        /// <summary>
        /// Access to the physical media has been denied.
        /// </summary>
        AccessDenied = 4
    }
    // EOF ErrorState
}
