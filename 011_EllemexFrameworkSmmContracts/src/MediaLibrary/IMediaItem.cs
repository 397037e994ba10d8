/*
 * Describes a library media item as read-only properties, grouped in three tiers on top of the Uri
 * and MediaKind inherited from IMediaItemBase. The interface exposes no property setters, so the
 * marked, hidden, error and rotation states change only through their Set methods.
 */
using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Specifies that a <see cref="IMediaItem"/> object isn't associated to a particular list.
    /// </summary>
    public interface IMediaItem : IMediaItemBase
    {
        //
        // MediaItem (Tier 1) Properties
        //

        MediaObjectId ObjectId { get; }

        string DisplayName { get; }

        string Artist { get; }

        string AlbumArtist { get; }

        string Title { get; }

        string Album { get; }

        string Genre { get; }

        TimeSpan Duration { get; }

        int TrackNumber { get; }

        int ProductionYear { get; }

        //
        // MediaItem (Tier 2) Methods and Properties
        //

        int Width { get; }

        int Height { get; }

        DateTime FileCreationTime { get; }

        DateTime FileModificationTime { get; }

        DateTime ItemCreationTime { get; }

        DateTime ItemImportTime { get; }

        Uri ThumbnailUri { get; }

        Uri SmallThumbnailUri { get;  }

        long FileSize { get; }

        string MimeType { get; }

        string EventName { get; }

        bool IsMarked { get; }

        bool IsDeleted { get; }

        bool IsInLibrary { get; }

        float AspectRatio { get; }

        int DiskNumber { get; }

        int Rating { get; }

        bool IsHidden { get; }

        /// <summary>
        /// Holds a single ErrorState value, where NoError (0) means the media source is healthy; it
        /// is changed through SetErrorState.
        /// </summary>
        ErrorState ErrorState { get; }

        bool IsFileOffline { get; }

        //
        // MediaItem (Tier 3) Methods and Properties
        //

        string FileName { get; }

        string Extension { get; }

        void SetIsMarked(bool value);

        void SetIsHidden(bool value);

        void SetErrorState(ErrorState value);

        void SourceUpdating();

        /// <summary>
        /// The options are a flags value, so ThumbnailAlreadyGenerated and
        /// ThumbnailExtractionInProcess can be combined, while None (0) marks an update with no
        /// special outcome.
        /// </summary>
        void SourceUpdated(SourceUpdatedOptions options);

        int PostProcessingRotation { get; }

        void SetPostProcessingRotation(int value);
    }
    // EOF IMediaItem
}
