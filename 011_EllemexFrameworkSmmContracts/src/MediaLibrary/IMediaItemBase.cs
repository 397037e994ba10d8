using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// A MediaItemBase item is a single "object" which represents a media item that e.g. to view or rate or whatever operation in a MediaLibrary's context.
    /// </summary>
    /// <remarks>These objects already exist within the context of a selection when a list/playlist/media library is created.</remarks>
    public interface IMediaItemBase
    {
        /// <summary>
        /// Gets the URI to a media (e.g. for playback etc.).
        /// </summary>
        /// <remarks>This property might return a null reference for specialized media item which represent an item that is not associated to a target which can be refered to by an URI.</remarks>
        Uri Uri { get; }

        /// <summary>
        /// Gets a value indicating the media kind of this media item.
        /// </summary>
        /// <remarks>This property might return a MediaKind.Unspecified for specialized media item which represent an item that is not associated to a particular media kind.</remarks>
        MediaKind MediaKind { get; }
    }
    // EOF IMediaItemBase
}
