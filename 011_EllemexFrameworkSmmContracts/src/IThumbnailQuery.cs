/*
 * Declares a COM-visible thumbnail request with settable source id, sizes as non-generic
 * IEnumerable for COM, UTC modification time, update and extraction modes and GtnpCourse. It also
 * has a read-only FirstSize and a ToString override.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("EBFA43E4-8AF4-45F6-9C85-BCB744BFFE28")]
    public interface IThumbnailQuery
    {
        IMediaObjectId SourceId { get; set; }

        IEnumerable ComSizes { get; set; }

        ThumbnailSize FirstSize { get; }

        DateTime FileModificationTimeUtc { get; set; }

        GmdsUpdate UpdateMode { get; set; }

        ThumbnailExtraction ExtractionMode { get; set; }

        GtnpCourse Course { get; set; }
        string ToString();
    }
}
