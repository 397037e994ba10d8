/*
 * Declares a COM-visible contract that maps media paths to MediaObjectId values and back, applies
 * renames, moves and folder changes, and exposes a change log addressed by long indexes. A caller
 * can read LastChangeIndex now and later pass that value to GetChangesBetweenIndexes to get the
 * changes in that range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("BECD068B-07FB-4063-8177-66127BD9F3D9")]
    public interface IObjectIdPathMapper
    {
        MediaObjectId GetObjectId(IMediaPath mediaPath);
        MediaObjectId GetObjectIdFromWindowsBaseName(long folderId, string unnormalizedBaseName);
        MediaObjectId GetObjectIdFromBaseName(long folderId, string baseName, bool isBaseNameEscaped);

        ISimpleIpc SimpleIpc { get; }

        /// <summary>
        /// COM cannot carry generic IEnumerable&lt;T&gt;, so this member is hidden from COM and
        /// ComGetObjectIds serves COM clients instead.
        /// </summary>
        [ComVisible(false)]
        IEnumerable<MediaObjectId> GetObjectIds(IEnumerable<IMediaPath> mediaPathCollection);
        IMediaObjectIdChange Rename(IMediaPath oldMediaPath, IMediaPath newMediaPath);
        IMediaObjectIdChange Move(IMediaPath oldMediaPath, IMediaPath newMediaPath);

        void RenameFolder(IMediaPath oldPath, IMediaPath newPath);
        void MoveFolder(IMediaPath oldPath, IMediaPath newPath);
        void DeleteFolder(IMediaPath path);

        IMediaPath GetPathToObject(MediaObjectId mediaObjectId);

        long LastChangeIndex { get; }

        [ComVisible(false)]
        IEnumerable<IMediaObjectIdChange> GetChangesBetweenIndexes(long firstIndex, long lastIndex);

        /// <summary>
        /// Non-generic COM counterparts of GetObjectIds and GetChangesBetweenIndexes, taking and
        /// returning plain IEnumerable.
        /// </summary>
        IEnumerable ComGetObjectIds(IEnumerable mediaPathCollection);
        IEnumerable ComGetChangesBetweenIndexes(long firstIndex, long lastIndex);
    }
}
