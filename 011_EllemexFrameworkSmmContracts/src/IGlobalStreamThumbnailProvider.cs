using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.IO;
using Ellemex.Framework.SmmContracts.Com;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// This interface abstracts the creation of thumbnails for media objects using streams
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IGlobalStreamThumbnailProvider : IThumbnailProviderBase
    {
        ///<summary>
        ///Returns a file stream containing the thumbnail. 
        ///The file stream is readable but not writeable.
        ///</summary>
        ///<param name="query">The query</param>
        ///<returns>A readonly file stream with the thubmnail in png format</returns>
        [SmmNoComMethod]
        Stream GetThumbnailStream(IThumbnailQuery query);

        ///<summary>
        ///Stores a thumbnail stream on disk. This method does not fulfill the policy. It always stores!
        ///</summary>
        ///<param name="sourceId">The source id</param>
        ///<param name="size">The size object</param>
        /// <param name="fileModificationTime">The source item's change time</param>
        ///<param name="thumbnail">The thumbnail stream. Opened as yet unknown values. Should probably be fix size max x by max y and set thus to a value.</param>
        [SmmNoComMethod]
        void PutThumbnail(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, Stream thumbnail);

        ///<summary>
        ///Forces the provider to create a thumbnail. In this case, the thumbnail is written to disc
        ///and a full path Id is returned.
        ///</summary>
        ///<param name="query">The query</param>
        ///<returns>True on success, else false</returns>
        bool CreateThumbnails(IThumbnailQuery query);

        ///<summary>
        ///This method identifies the given thumbnail to be removed from disc.
        ///</summary>
        /// <param name="sourceId">The object id</param>
        void Delete(IMediaObjectId sourceId);


        /// <summary>
        /// This method identifies the given thumbnail to be renamed/moved on disc (thumbnails are stored by base name only, so this can be seen as a delete/create sequence)
        /// </summary>
        /// <param name="oldPath">The old is where we have the metadata from</param>
        /// <param name="newPath">Hte new path is the "new Id" for this metadata object</param>
        void Rename(IMediaPath oldPath, IMediaPath newPath);

        /// <summary>
        /// This method identifies the given thumbnail to be renamed/moved on disc (thumbnails are stored by base name only, so this can be seen as a delete/create sequence)
        /// </summary>
        /// <param name="oldPath">The old is where we have the metadata from</param>
        /// <param name="newPath">Hte new path is the "new Id" for this metadata object</param>
        void Move(IMediaPath oldPath, IMediaPath newPath);

        /// <summary>
        /// Checks whether the current license still allows changes to this module
        /// </summary>
        /// <returns>true if the license has changed and this module needs to be restarted</returns>
        bool LicenseHasChanged();

        /// <summary>
        /// Gets the ZERO base index which uniquely identifies an metadata change
        /// </summary>
        long LastChangeIndex { get; }

        /// <summary>
        /// Gets all changed MediaObjectIds between first and last
        /// </summary>
        /// <param name="firstIndex">The ZERO base index to start the search</param>
        /// <param name="lastIndex">The ZERO base index to end the search</param>
        IEnumerable GetChangesBetweenIndexes(long firstIndex, long lastIndex);



        /// <summary>
        /// Gets all changed MediaObjectIds between first and last
        /// </summary>
        /// <param name="firstIndex">The ZERO base index to start the search</param>
        /// <param name="lastIndex">The ZERO base index to end the search</param>
        IEnumerable<IMediaObjectId> GetChangesBetween(long firstIndex, long lastIndex);

        /// <summary>
        /// Retrieves the thumbnail streams for the given objects.
        /// </summary>
        /// <param name="sourceIds">The object ids</param>
        /// <param name="query">Details for retrieving the thumbnails</param>
        [SmmNoComMethod]
        IEnumerable<Stream> GetThumbnailStreams(IEnumerable<MediaObjectId> sourceIds, ThumbnailQuery query);

    }
}
