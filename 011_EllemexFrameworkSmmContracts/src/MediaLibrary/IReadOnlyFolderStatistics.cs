namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Specifies a read-only folder's statistical information.
    /// </summary>
    public interface IReadOnlyFolderStatistics
    {
        /// <summary>
        /// Only Picture, Music and Video get their own counts; Document and disc kinds have none.
        /// </summary>
        long MediaCount { get; }

        long PictureCount { get; }

        long MusicCount { get; }

        long VideoCount { get; }

        bool IsUsedByPlaylist { get; }

        bool IsUsedBySlideshow { get; }

        bool HasEditedPictures { get; }
    }
    // EOF IReadOnlyFolderStatistics
}
