using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.SmmContracts.Com;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Represents the store for media object's metadata as data bases or files on disc
    /// </summary>
    public interface IGlobalMetadataStore : IDisposable
    {
        /// <summary>
        /// Retrieves metadata for the given object. 
        /// </summary>
        /// <param name="objectId">The object's id</param>
        /// <param name="fileChangeTime">The file change time</param>
        /// <param name="keySet">The requested set of metadata</param>
        /// <returns>Metadata as an IObjectMetadata instance</returns>
        IObjectMetadata GetMetadata(MediaObjectId objectId, DateTime fileChangeTime, IEnumerable<IPropertyKey> keySet);

        /// <summary>
        /// Gets metadata for the given object when the object is a file under important circumstances.
        /// - Film file of a title
        /// - Rippping file
        /// </summary>
        /// <param name="objectId">The object's id</param>
        /// <param name="keySet">Which metadata to query</param>
        /// <returns>The requested metadata</returns>
        IObjectMetadata GetMetadataForOfflineFile(MediaObjectId objectId, IEnumerable<IPropertyKey> keySet);

        /// <summary>
        /// Retrieves metadata for the media objects in the query.
        /// </summary>
        /// <param name="queryInfos">The media objects to query</param>
        /// <param name="keySet">The metadata to query</param>
        /// <returns>The map of matching metadata</returns>
        IDictionary<MediaObjectId, IObjectMetadata> GetMetadataForRange(IEnumerable<MetadataQuery> queryInfos, 
            IEnumerable<IPropertyKey> keySet);

        /// <summary>
        /// Returns the list of all metadata keys stored for a specific object.
        /// </summary>
        /// <param name="objectId">The required mobject</param>
        /// <returns>The keys</returns>
        IEnumerable<IPropertyKey> GetKeys(MediaObjectId objectId);

        /// <summary>
        /// Gets the ZERO base index which uniquely identifies an Metadata Change.
        /// </summary>
        long LastChangeIndex{get;}

        /// <summary>
        /// Retrieves changed MediaObjectIds for the given metadata change indices
        /// </summary>
        /// <param name="start">The first index of the range</param>
        /// <param name="end">The last index of the range</param>
        /// <returns>The changed MediaObjectIds</returns>
        IEnumerable<MediaObjectId> GetChangedObjectIds(long start, long end);

        /// <summary>
        /// Creates an (empty) object matching this store's implementation. 
        /// </summary>
        /// <returns>The required instance</returns>
        IObjectMetadata CreateEmptyObjectMetadata();

        /// <summary>
        /// Creates the special EllemexConnect Media Object Id
        /// </summary>
        /// <param name="ellemexConnectFileId">The EllemexConnect file Id</param>
        /// <returns>The required instance</returns>
        IMediaObjectId CreateEllemexConnectMediaObjectId(string ellemexConnectFileId);

        /// <summary>
        /// Stores object metadata
        /// </summary>
        /// <param name="objectId">The object's id to store the metadata to</param>
        /// <param name="metadata">The metadata</param>
        void Store(MediaObjectId objectId, IObjectMetadata metadata);

        /// <summary>
        /// Stores object metadata
        /// </summary>
        /// <param name="objectMetadataSet">The object metadata mapped to the media object id's</param>
        void StoreRange(IDictionary<MediaObjectId, IObjectMetadata> objectMetadataSet);

        /// <summary>
        /// Deletes concrete metadata of the given object. 
        /// </summary>
        /// <param name="objectId">The object's id</param>
        /// <param name="metadata">The metadata to delete</param>
        void DeleteMetadata(MediaObjectId objectId, IObjectMetadata metadata);

        /// <summary>
        /// Deletes all metadata of the given object. 
        /// </summary>
        /// <param name="objectId">The Object id</param>
        void Delete(MediaObjectId objectId);

        /// <summary>
        /// Deletes all metadata of the objects in the range
        /// </summary>
        /// <param name="objectIds">The objects to delete</param>
        void DeleteRange(IEnumerable<MediaObjectId> objectIds);

        /// <summary>
        /// Gets the version number from the metadata store
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the metadata store's identifier.
        /// </summary>
        Guid Identifier { get; }

        /// <summary>
        /// Applies changes to the global metadata store.
        /// </summary>
        /// <param name="oldObjectId">The current name of the MO</param>
        /// <param name="newObjectId">The wanted name of the MO</param>
        void ApplyChange(MediaObjectId oldObjectId, MediaObjectId newObjectId);


        /// <summary>
        /// Applies changes of media object ids to the GMDS
        /// </summary>
        /// <param name="changeSet">The changes to apply</param>
        void ApplyChanges(IEnumerable<IMediaObjectIdChange> changeSet);

        /// <summary>
        /// Gets the persistent file which contains the metadata.
        /// </summary>
        /// <returns>The path for the metadata store file</returns>
        IMediaPath GetStorageFile(MediaObjectId mediaObjectId, IPropertyKey propertyKey);

        /// <summary>
        /// Writes to reg when and waht file was modified the last time. 
        /// </summary>
        /// <param name="mediaObjectId">The MO</param>
        /// <param name="propertyKey">The property</param>
        /// <param name="fileModificationDate">When the file was modified the last time</param>
        /// <param name="source">The sourxce</param>
        void SetFileChanged(MediaObjectId mediaObjectId, IPropertyKey propertyKey, DateTime fileModificationDate, PropertySource source);

        /// <summary>
        /// Gets the persistent file from which the metadata ca be reinitialized with correct user.
        /// </summary>
        /// <returns>The path for the required metadata file</returns>
        IMediaPath GetFile(MediaObjectId mediaObjectId, IPropertyKey propertyKey, DateTime fileModificationDate);

        /// <summary>
        /// Gets a writer interface for adding metadata to the store.
        /// </summary>
        /// <param name="threshold">The maximum number of metadata to add</param>
        /// <returns>The required writer interface</returns>
        IGlobalMetadataStoreWriter GetGmdsWriter(int threshold = 600);

        /// <summary>
        /// Checks whether the current license still allows changes to this module
        /// </summary>
        /// <returns>true if the license has changed and this module needs to be restarted</returns>
        bool LicenseHasChanged();

        /// <summary>
        /// Get GMDS configuration value
        /// </summary>
        /// <remarks>
        /// The purpose of the generic configuration is to have a global configuration.
        /// </remarks>
        /// <param name="key">Configuration key</param>
        /// <returns>Configuration value</returns>
        string GetConfiguration(string key);

        /// <summary>
        /// Set GMDS configuration value
        /// </summary>
        /// <remarks>
        /// The purpose of the generic configuration is to have a global configuration.
        /// </remarks>
        /// <param name="key">Configuration key</param>
        /// <param name="value">Configuration value</param>
        void SetConfiguration(string key, string value);

       
        /// <summary>
        /// An event which indicates a change in the media object identifier
        /// </summary>
        [SmmNoComMethod]
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Handler needs to be accessible from COM")]
        event GlobalMetadataChangedEventHandler MetadataChanged;
    }
}
