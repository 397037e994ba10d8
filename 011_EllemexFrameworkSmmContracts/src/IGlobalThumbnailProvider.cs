using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// This interface abstracts away the generic creation and retrieval process for Thumbnails. This allows
    /// for different implementations in the cases the extraction is done on a (video conference) client or the Metadata Store 2 service host.
    /// </summary>
    public interface IGlobalThumbnailProvider : IThumbnailProviderBase
    {
        ///<summary>
        /// Returns a full path to a thumbnail using a bunch of settings.
        ///</summary>
        ///<param name="sourceId">The source id</param>
        ///<param name="size">The size object</param>
        ///<param name="fileModificationTime">The modification time of the source file</param>
        ///<param name="updateMode">The update mode</param>
        ///<param name="extractionMode">The extraction mode</param>
        ///<returns>The minimal width thumbnail path</returns>
        IMediaPath GetThumbnail(MediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime,
            GmdsUpdate updateMode = GmdsUpdate.Immediate,
            ThumbnailExtraction extractionMode = ThumbnailExtraction.OutOfProcess);

        ///<summary>
        ///Returns full paths to thumbnails
        ///</summary>
        ///<param name="sourceId">The source id</param>
        ///<param name="sizes">An enumerable of ThumbnailSizes</param>
        ///<param name="fileModificationTime">The modification time of the source file</param>
        ///<param name="updateMode">The update mode</param>
        ///<param name="extractionMode">The extraction mode</param>
        ///<returns>Path of thumbnails or <see langword="null"/> in the case an error occurred</returns>
        IEnumerable<IMediaPath> GetThumbnails(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes, DateTime fileModificationTime, 
            GmdsUpdate updateMode, ThumbnailExtraction extractionMode);

        ///<summary>
        ///Returns full paths to thumbnails. This method is used by the C# Thumbnail provider.
        ///</summary>
        ///<param name="sourceId">The source id</param>
        ///<param name="sizes">An enumerable of ThumbnailSizes</param>
        ///<param name="fileModificationTime">The modification time of the source file</param>
        ///<param name="updateMode">The update mode</param>
        ///<param name="extractionMode">The extraction mode</param>
        ///<param name="course">Some information about the thumbnail course. Not meaningful in case of an error</param>
        ///<returns>Path of thumbnails or <see langword="null"/> in the case an error occurred</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "5#")]
        IEnumerable<IMediaPath> GetThumbnailsWithCourseInfo(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes, DateTime fileModificationTime,
            GmdsUpdate updateMode, ThumbnailExtraction extractionMode, ref GtnpCourse course);

        ///<summary>
        ///Returns thumbnail paths from the GMDS. This will not trigger thumbnail generation. This will also never throw.
        ///</summary>
        ///<param name="sourceId">The source id</param>
        ///<param name="sizes">An enumerable of ThumbnailSizes</param>
        ///<returns>Path of thumbnails or <see langword="null"/> in the case an error occurred, meaning that one or more thumbnails could not be found in the GMDS.</returns>
        IEnumerable<IMediaPath> GetThumbnailPaths(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes);

        /// <summary>
        /// Checks whether the thumbnail was updated from outside the provider.
        /// </summary>
        /// <param name="sourceId">The media object Id</param>
        /// <param name="fileModificationTimeUtc">The modification time of the file (UTC)</param>
        /// <returns><code>True</code> if could be updated, <code>False</code> otherwise</returns>
        bool ThumbnailsUpdatedFromOutside(MediaObjectId sourceId, DateTime fileModificationTimeUtc);

        /// <summary>
        /// This method identifies the given thumbnail to be removed from disc.
        /// </summary>
        /// <param name="sourceId">The object id</param>
        void Delete(IMediaObjectId sourceId);
    }
}
