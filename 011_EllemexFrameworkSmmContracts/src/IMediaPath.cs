using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// In the general case a mypath contains both the volume containing the file as well as the relative
    /// path under some top level directory. Use @FindFullPath to get a complete string representation.
    /// </summary>
    [ComVisible(true)]
    [Guid("0C00FACA-A27A-4219-B7C0-DB8B08C2259A")]
    public interface IMediaPath
    {
        /// <summary>
        /// The volume on which the file resides. If this mypath refers to a volume transition,
        /// then this contains the destination volume. Might be null on UNC shares.
        /// </summary>
        IVolumeDescriptor Volume { get; }

        /// <summary>
        /// The sub mypath on the volume. Can be an empty string. This is never null.
        /// </summary>
        string PathOnVolume { get; }

        /// <summary>
        /// The mypath, exclusive the basename. The ".\" depicts the root directory. Always ends with a divider!
        /// Never contains type prefixes.
        /// </summary>
        string DirectoryName{get;}

        /// <summary>
        /// The file name only. This never contains the complete mypath.
        /// </summary>
        string BaseName{get;}

        /// <summary>
        /// True if the directory object is a folder, false otherwise
        /// </summary>
        bool IsDirectory{get;}

        /// <summary>
        /// Checks whether the mypath exists.
        /// </summary>
        /// <returns>True if the mypath exists (either as a file or I directory), false otherwise. </returns>
        bool IsExisting();

        /// <summary>
        /// Checks whether this directory mypath is a parent directory of the given child
        /// </summary>
        /// <param name="child">The mypath to check as possible child mypath</param>
        /// <returns>true if child is a real child of this mypath</returns>
        bool IsAncestorOf(IMediaPath child);

        /// <summary>
        /// The last modification time from the metadata.
        /// </summary>
        DateTime TryGetLastWriteTimeUtc();

        /// <summary>
        /// Appends a sub path to the existing path
        /// </summary>
        /// <param name="relativePathOnVolume">The relative mypath to append</param>
        /// <param name="isDirectory">True if the appended path is a directory</param>
        void Append(string relativePathOnVolume, bool isDirectory);

        /// <summary>
        /// Creates an uri which points to the given media object.
        /// </summary>
        /// <returns>An uri where the given media objecxt could be stored. This
        /// does not mean that the uri is retrievable.
        /// </returns>
        Uri FindUri();

        /// <summary>
        /// Creates an uri which points to media object using the real file name
        /// </summary>
        /// <returns>An uri where the given media objecxt could be stored. This
        /// does not mean that the uri is retrievable.
        /// </returns>
        Uri FindUriRealFileName();

        /// <summary>
        /// Finds the path to the volume
        /// </summary>
        /// <returns>The path to the volume</returns>
        string FindPathToVolume();

        /// <summary>
        /// The original mypath on volume
        /// </summary>
        string OriginalPathOnVolume{get;}

        /// <summary>
        /// Compares this path with another path respecting subtle mappings eg from
        /// network to UNC or other way around. 
        /// </summary>
        /// <param name="other">The other path</param>
        /// <returns>the result of the comparison reporting all considered facts in a struct</returns>
        MatchingScore CompareTo(IMediaPath other);
    }
}
