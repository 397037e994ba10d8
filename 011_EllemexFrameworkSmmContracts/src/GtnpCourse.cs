using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// What to do when a thumbnail file does not exist
    /// </summary>
    [Flags]
    [ComVisible(true)]
    [Guid("8DA9056A-DE3C-4C37-A0D9-0BB287207145")]
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    public enum GtnpCourse
    {
        /// <summary>
        /// Do nothing
        /// </summary>
        None = 0,
        /// <summary>
        /// The thumbnail file might exist but it is not accessible by this user. Do not try to recreate it!
        /// </summary>
        ThumbnailFileExists = 1,
        /// <summary>
        /// The thumbnail file is here BUT NOT CURRENT
        /// </summary>
        ThumbnailFileIsHereAndCurrent = 2,
        /// <summary>
        /// There is a problem with the file update mypath. Never try to create this thumbnail again!
        /// </summary>
        PoisonedInGmds = 4,
        /// <summary>
        /// The kind of this media object is not known
        /// </summary>
        MediaKindUnspecified = 8,
        /// <summary>
        /// The kind of this media object is Picture
        /// </summary>
        MediaKindPicture = 16,
        /// <summary>
        /// The kind of this media object is Music
        /// </summary>
        MediaKindMusic = 32,
        /// <summary>
        /// The kind of this media object is Video
        /// </summary>
        MediaKindVideo = 64,
        /// <summary>
        /// The kind of this media object is Other
        /// </summary>
        MediaKindOther = 128,
        /// <summary>
        /// The thumbnail extraction returned ok.
        /// </summary>
        ExtractionResultOk = 256,
        /// <summary>
        /// The thumbnail extraction returned about with access denied. Don't mind about the posion flag. 
        /// Will be set in the execution result.
        /// </summary>
        ExtractionResultNoAccess = 512,
        /// <summary>
        /// The thumbnail extraction returned a poison error. Don't mind about the posion flag.
        /// Will be set in the execution result.
        /// </summary>
        ExtractionResultPoisoned = 1024,
        /// <summary>
        /// The thumbnail should be extracted. 
        /// </summary>
        Extraction = 4096,
        /// <summary>
        /// Thumbnail extraction should be done out of process.
        /// </summary>
        OutOfProcess = 8192,
        /// <summary>
        /// The thumbnail that is stored in gmds and the thumbnail for the media object
        /// differ only by around one hour. This might happen when under vista the favourites folder is moved
        /// to a german folder or vice vera.Of course other locations like My Music are affected as well.
        /// </summary>
        DiffIsMultipleOfOneHour = 16384,
        /// <summary>
        /// The requested query could not be evaluated as the file name could not be found. 
        /// </summary>
        Failed2GetUriFromSourceId = 32768
    }
}
