/*
 * Declares a non-COM contract that gets object ids for paths, extracts or reads metadata limited
 * to a set of property keys, writes single values, and creates face objects from a rectangle in a
 * media file. It also has a Cleanup call. The metadata and write calls take the file's last change
 * time. The update mode defaults to GmdsUpdate.Immediate.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;

namespace Ellemex.Framework.SmmContracts
{
    public interface ITestGlobalMetadataProvider
    {
        void Cleanup();
        MediaObjectId GetObjectId(IMediaPath path);
        IObjectMetadata ExtractMetadata(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet, DateTime lastChangeTime);
        IObjectMetadata GetMetadataDoNotExtract(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet, DateTime lastChangeTime);
        /// <summary>
        /// Besides the metadata, this method returns a GmdpCourse through an out parameter, so the
        /// caller must supply a variable to receive it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        IObjectMetadata GetMetadataWithCourseInfo(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet, DateTime lastChangeTime, out GmdpCourse course, GmdsUpdate mode = GmdsUpdate.Immediate);
        void WriteToGmds(IMediaPath mediaPath, IPropertyKey key, object data, DateTime lastChangeTime, GmdsUpdate mode = GmdsUpdate.Immediate);
        MediaObjectId CreateFace(IMediaPath mediaPath, int left, int top, int width, int height);
    }
}
