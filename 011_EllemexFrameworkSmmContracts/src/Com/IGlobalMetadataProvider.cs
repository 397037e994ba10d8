using System;
using System.Runtime.InteropServices;
using System.Collections;


namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// Interface to the Global MetaDataStore wrapped for COM Interop
    /// </summary>
    [ComVisible(true)]
    [Guid("3EC20EAD-F57E-40E6-BD69-0036690CA131")]
    [SmmEquivalentComInterface]
    public interface IGlobalMetadataProvider
    {
        /// <summary>
        /// Gets the metadata.
        /// </summary>
        /// <param name="mediaPath">The media path.</param>
        /// <param name="keySet">The key set.</param>
        /// <param name="lastChangeTime">The last change time.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>An IObjectMetadata object containing the requested metadata.</returns>
        IObjectMetadata GetMetadata(IMediaPath mediaPath, IEnumerable keySet, DateTime lastChangeTime, GmdsUpdate mode);

        /// <summary>
        /// Returns the requested metadata for the passed object ids.
        /// </summary>
        /// <param name="mediaPaths">The mediaPaths of the media files.</param>
        /// <param name="keySet">The metadata keys which should be chosen from the store.</param>
        /// <param name="lastChangeTimes">The last change times of the media files.</param>
        /// <param name="mode">Do we read data for Media Files or for Offline Files?</param>
        /// <returns>An dictionary containing the metadata for every requested media file ordered
        /// by its ids.</returns>
        IEnumerable GetManyMetadata(IEnumerable mediaPaths, IEnumerable keySet, IEnumerable lastChangeTimes, GmdsUpdate mode);

        /// <summary>
        /// Returns the requested metadata for the passed object id.
        /// </summary>
        /// <param name="mediaPath">The mediaPath of the media file.</param>
        /// <param name="keySet">The metadata keys which should be chosen from the store.</param>
        /// <returns>An ObjectMetadata object containing the media file's requested metadata.</returns>
        IObjectMetadata GetMetadataForOfflineFile(IMediaPath mediaPath, IEnumerable keySet);

        /// <summary>
        /// Invalidates the metadataService. Starts a completely new database query and processing.
        /// </summary>
        void ForceGmdsUpdate();

        /// <summary>
        /// Stores metadata for a single media object.
        /// </summary>
        /// <param name="mediaPath">The media file's mediaPath.</param>
        /// <param name="propertiesToStore">Contains the meta information which is to be stored for the passed media file.</param>
        /// <param name="lastChangeTime">The date of last change of the media file</param>
        void StoreMetadata(IMediaPath mediaPath, IPropertyContainer propertiesToStore, DateTime lastChangeTime);

        /// <summary>
        /// Stores the passed metadata for an "Offline file". An offline file has not necessarily a physical representation
        /// on a local disk. Storing metadata for offline files can help to have metadata for files being no longer present
        /// in the library's database.
        /// </summary>
        /// <param name="mediaPath">The media file's mediaPath.</param>
        /// <param name="propertiesToStore">Contains the meta information which is to be stored for the passed media file.</param>
        void StoreMetadataForOfflineFile(IMediaPath mediaPath, IPropertyContainer propertiesToStore);

        /// <summary>
        /// Applies the rename step.
        /// </summary>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        void Rename(IMediaPath oldPath, IMediaPath newPath);

        /// <summary>
        /// Applies the move step.
        /// </summary>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        void Move(IMediaPath oldPath, IMediaPath newPath);

        /// <summary>
        /// Deletes the metadata for the passed <paramref name="mediaPath"/>.
        /// </summary>
        /// <param name="mediaPath">The media path.</param>
        /// <remarks>If the media path is null or empty an <see cref="ArgumentNullException"/> is thrown.</remarks>
        void Delete(IMediaPath mediaPath);

        /// <summary>
        /// Deletes the metadata for the passed <paramref name="mediaPaths"/>.
        /// </summary>
        /// <param name="mediaPaths">The media paths.</param>
        /// <remarks>If <paramref name="mediaPaths"/> is null an <see cref="ArgumentNullException"/> is thrown.</remarks>
        void DeleteRange(IEnumerable mediaPaths);

        /// <summary>
        /// Informs the client that the user has entered a new license key during a running instance.
        /// </summary>
        bool LicenseHasChanged();

        /// <summary>
        /// Last change index in ChangeSet log.
        /// </summary>
        long LastChangeMetadataIndex { get; }

        /// <summary>
        /// Gets the changed metadata for a start index in the change log.
        /// </summary>
        /// <param name="start">Start index.</param>
        /// <param name="end">End index.</param>
        /// <param name="keySet">Property keys to consider.</param>
        /// <param name="parameters">ADITIONAL PARAMETERS PASSED BY A KEY-VALUE ARRAY IN P,V FASHON.
        /// ex. p1,v1,p2,v2,p3,v3...
        /// Parameters named:
        ///		getMoveOfflineFilesOnly</param>
        /// <returns>object id and metadata map that was changed on/for that object.</returns>
        IDictionary GetChangedMetadata(long start, long end, IEnumerable keySet, IEnumerable parameters);

        /// <summary>
        /// Gets the changed object ids between change indexes.
        /// </summary>
        /// <param name="start">Start index.</param>
        /// <param name="end">End index.</param>
        /// <returns>MediaObject Ids.</returns>
        IEnumerable GetChangedObjectIds(long start, long end);

        /// <summary>
        /// Gets the changed object ids between change indexes.
        /// </summary>
        /// <param name="start">Start index.</param>
        /// <param name="end">End index.</param>
        /// <param name="parameters">Parameters.</param>
        /// <returns>MediaObject Ids.</returns>
        /// <remarks>ADITIONAL PARAMETERS PASSED BY A KEY-VALUE ARRAY IN P,V FASHON.
        /// ex. p1,v1,p2,v2,p3,v3...
        /// Parameters named:
        ///		MediaPath</remarks>
        IEnumerable GetMovedMediaFiles(long start, long end, IEnumerable parameters);
		
        /// <summary>
        /// Last change index in ChangeSet log.
        /// </summary>
        long LastChangePathMapperIndex { get; }

        /// <summary>
        /// Queries the configuration value with the given key.
        /// </summary>
        /// <param name="key">The key of the configuration value.</param>
        /// <returns>The desired configuration value.</returns>
        string GetConfiguration(string key);

        /// <summary>
        /// Sets the configuration value with the given key and value.
        /// </summary>
        /// <param name="key">The key of the configuration value.</param>
        /// <param name="value">The configuration value.</param>
        void SetConfiguration(string key, string value);
    }
}
