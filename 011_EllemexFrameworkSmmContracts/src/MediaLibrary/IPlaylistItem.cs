namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Specifies that a <see cref="IMediaItem"/> object is associated to a particular
    /// playlist and is a member of this playlist.
    /// </summary>
    public interface IPlaylistItem : IMediaItem
    {
        /// <summary>
        /// Gets the item's position within the containing playlist.
        /// </summary>
        int Position { get; set; }
    }
    // EOF IPlaylistItem
}
