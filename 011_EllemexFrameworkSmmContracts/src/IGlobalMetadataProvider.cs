using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.SmmContracts.Com;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// This servce provides a standardized interface for reading metadata from the Metadata Store.
    /// It includes a timestamp mechanismn that makes sure that the metadata are up to date but prevents
    /// repeated re-reads.
    /// </summary>
    public interface IGlobalMetadataProvider
    {
        /// <summary>
        /// Queries for metadata of the given object. 
        /// This method returns only the essential data. See GetMetadataHiFi for the 'high fidelity' variant.
        /// </summary>
        /// <param name="mediaPath">The object's media path</param>
        /// <param name="keySet">Which keySet to query</param>
        /// <param name="lastChangeTime">The last modification time known to the caller</param>
        /// <param name="mode">What to do when the metadata are not available</param>
        /// <returns>The object metadata</returns>
        IObjectMetadata GetMetadata(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet, DateTime lastChangeTime, 
            GmdsUpdate mode = GmdsUpdate.Immediate);

        /// <summary>
        /// As GetMetadata but allows for a bunch of queries (eg for the more data scenario) at once.
        /// Returns a List of IObjectMetadata but might contain nulls!
        /// </summary>
        /// <param name="mediaPaths">The media paths</param>
        /// <param name="keySet">The keyset to query</param>
        /// <param name="lastChangeTimes">The last change times known to the caller</param>
        /// <param name="mode">What to do when the requested metadata are not available</param>
        /// <returns>The metadata queried</returns>
        [SmmNoComMethod]
        IEnumerable<IObjectMetadata> GetManyMetadata(IEnumerable<IMediaPath> mediaPaths, 
            IEnumerable<IPropertyKey> keySet, IEnumerable<DateTime> lastChangeTimes, GmdsUpdate mode);

        /// <summary>
        /// Get metadata of a media object
        /// </summary>
        /// <param name="mediaPath">The full mypath to identify the required file</param>
        /// <param name="keySet">Which keySet to query</param>
        /// <returns>The requested metadata</returns>
        IObjectMetadata GetMetadataForOfflineFile(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet);

        /// <summary>
        /// Queries for metadata of the given object. 
        /// This method returns only the essential data. See GetMetaData for simplest variant. 
        /// </summary>
        /// <param name="mediaPath">The object's media path</param>
        /// <param name="dataReceiver">The data receiver. Must have a parameter less constructor.</param>
        /// <param name="lastChangeTime">The last modification time known to the caller</param>
        /// <param name="mode">What to do when the metadata are not available</param>
        [SmmNoComMethod]
        void AdvancedGetMetadata(IMediaPath mediaPath, object dataReceiver, 
            DateTime lastChangeTime, GmdsUpdate mode = GmdsUpdate.Immediate);

        /// <summary>
        /// Get property keys which should be loaded to fill a data receiver object.
        /// </summary>
        /// <param name="typeOfDataReceiver">The type of the data receiver object.</param>
        /// <returns>The property keys required by the data receiver</returns>
        [SmmNoComMethod]
        IEnumerable<IPropertyKey> GetRequiredMetadata(Type typeOfDataReceiver);

        /// <summary>
        /// Assigns the metadata contained within a metadata (groups) to some data receiver.
        /// Of course it is much faster to hardcode the assignments, but there are several
        /// usecases which are not performance critical.
        /// </summary>
        /// <param name="objectMetadata">Subset of the metadata</param>
        /// <param name="dataReceiver">The data receiver to assign to.</param>
        [SmmNoComMethod]
        void AssignMetadata(IObjectMetadata objectMetadata, object dataReceiver);

        /// <summary>
        /// Forces the metadata store to update its metadata from the files.
        /// </summary>
        /// <remarks>
        /// This is only used to make sure that the changes made by some singleton apply are 
        /// really reflected also by the service which is used for writing the metadata to disc.
        /// Normally changes are only propagated when the original service returns or
        /// when the later service gets restarted.
        /// </remarks>
        void ForceGmdsUpdate();

        /// <summary>
        /// Stores some property set to the media object.
        /// </summary>
        /// <param name="mediaPath">The full path identifying the media object</param>
        /// <param name="propertiesToStore">The properties to store</param>
        /// <param name="lastChangeTime">The lastchangetime</param>
        void StoreMetadata(IMediaPath mediaPath, IPropertyContainer propertiesToStore, DateTime lastChangeTime);

        /// <summary>
        /// Stores some poperty set to a film or ripping file 
        /// </summary>
        /// <param name="mediaPath">The full mypath identifying the media object</param>
        /// <param name="propertiesToStore">The properties to store</param>
        void StoreMetadataForOfflineFile(IMediaPath mediaPath, IPropertyContainer propertiesToStore);

        /// <summary>
        /// Informs about a rename. The GMDS service updates the data base information once this method returns.
        /// </summary>
        /// <param name="oldPath">The old is where we get the metadata from</param>
        /// <param name="newPath">The new path is the "new Id" for this metadata object</param>
        void Rename(IMediaPath oldPath, IMediaPath newPath);

        /// <summary>
        /// Informs about a move from one folder to another. The GMDS service updates the data base 
        /// information once this method returns.
        /// </summary>
        /// <param name="oldPath">The old is where we get the metadata from</param>
        /// <param name="newPath">The new path is the "new Id" for this metadata object</param>
        void Move(IMediaPath oldPath, IMediaPath newPath);

        /// <summary>
        /// Informs about a delete. The metadata for the obejct is removed from the data base.
        /// </summary>
        /// <param name="mediaPath">The path to identify the metadata for deletion.</param>
        void Delete(IMediaPath mediaPath);

        /// <summary>
        /// Informs about a range delete. The metadata for the objects are removed from the database.
        /// </summary>
        /// <param name="mediaPaths">The paths to delete</param>
        void DeleteRange(IEnumerable<IMediaPath> mediaPaths);

        /// <summary>
        /// Checks whether the current license still allows changes to this module
        /// </summary>
        /// <returns>true if the license has changed and this module needs to be restarted</returns>
        bool LicenseHasChanged();

        /// <summary>
        /// Gets the ZERO base index which uniquely identifies an Metadata Change.
        /// </summary>
        long LastChangeMetadataIndex { get; }

 
        /// <summary>
        /// Requests changed ObjectMetadata from the GMDS service. 
        /// </summary>
        /// <param name="start">The first index of the range</param>
        /// <param name="end">The last index of the range</param>
        /// <param name="keySet">The limiting key set</param>
        /// <param name="parameters">Additional query parameters</param>
        /// <returns>The changed metadata</returns>
        IEnumerable<System.Collections.Generic.KeyValuePair<object, IObjectMetadata>> GetChangedMetadata(long start, long end, 
            IEnumerable<IPropertyKey> keySet, IEnumerable<IMetadataParameter> parameters);

        /// <summary>
        /// Retrieves changed MediaObjectIds for the given metadata change indices
        /// </summary>
        /// <param name="start">The first index of the range</param>
        /// <param name="end">The last index of the range</param>
        /// <returns>The changed MediaObjectIds</returns>
        IEnumerable<MediaObjectId> GetChangedObjectIds(long start, long end);

        /// <summary>
        /// An event which indicates a change in the media object identifier
        /// </summary>
        [SmmNoComMethod]
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Consistency with other handlers which needs to be accessible from COM. And maybe sometime this also needs to be accessible from COM. ")]
        event GlobalMetadataChangedEventHandler MetadataChanged;

        /// <summary>
        /// Queries for moved media files in a certain range
        /// </summary>
        /// <param name="start">The first index to evaluate</param>
        /// <param name="end">The last index to query</param>
        /// <param name="parameters">Additional query parameters</param>
        IEnumerable<IMovedFileInfo> GetMovedMediaFiles(long start, long end, IEnumerable<IMetadataParameter> parameters);

        /// <summary>
        /// Gets the ZERO base index which uniquely identifies an Metadata Change.
        /// </summary>
        long LastChangePathMapperIndex { get; }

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
    }
}
