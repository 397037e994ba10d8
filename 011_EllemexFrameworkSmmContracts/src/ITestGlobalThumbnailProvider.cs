/*
 * Declares a non-COM contract that returns thumbnail paths for a source, given either as a
 * MediaObjectId or as an IMediaPath, at one or more ThumbnailSize values. Every call takes a
 * modification time and a ThumbnailExtraction mode, and some also take a GmdsUpdate mode. The
 * calls that take a GtnpCourse pass it by ref, so the callee can read it and also replace it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace Ellemex.Framework.SmmContracts
{
    public interface ITestGlobalThumbnailProvider
    {
        IEnumerable<IMediaPath> GetThumbnailsWithCourseInfo(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction extractionMode, ref GtnpCourse course);
        IMediaPath GetThumbnailWithCourseInfo(MediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction extractionMode, ref GtnpCourse course);
        IMediaPath GetThumbnailWithCourseInfo(IMediaPath sourceFile, ThumbnailSize size, DateTime fileModificationTime, ThumbnailExtraction thumbnailExtractionMode, ref GtnpCourse course);
        IMediaPath GetThumbnail(IMediaPath sourceFile, ThumbnailSize size, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction thumbnailExtractionMode);
        IMediaPath GetThumbnail(IMediaPath sourceFile, ThumbnailSize size, DateTime fileModificationTime, ThumbnailExtraction thumbnailExtractionMode);
        /// <summary>
        /// Unlike the MediaObjectId multi-size overload, this one takes a path as its source and
        /// its sizes as an array.
        /// </summary>
        IEnumerable<IMediaPath> GetThumbnailsForMediaPath(IMediaPath sourceFile, ThumbnailSize[] sizes, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction thumbnailExtractionMode, ref GtnpCourse course);

        int ThumbnailSmallPixel { get; }
        int ThumbnailLargePixel { get; }
        /// <summary>
        /// Maps a ThumbnailSize to an IPropertyKey.
        /// </summary>
        IPropertyKey GetThumbnailPropertyKey(ThumbnailSize size);
    }
}
