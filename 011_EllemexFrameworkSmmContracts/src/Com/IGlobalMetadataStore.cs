using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts.Com
{
	/// <summary>
	/// A wrapper interface to access the GlobalMetadataStore (GMDS) from outside of .NET, that
	/// is from within unmanaged code. GMDS is the heart of each metadata based Autoplay Media 
	/// Manager application and could be used to store and retrieve arbitrary metadata for any 
	/// kind of media object.
	/// </summary>
	[Guid("87CE5662-BF3B-48DB-A261-125F6DC71D17")]
	[ComVisible(true)]
	[SmmEquivalentComInterface]
	public interface IGlobalMetadataStore : IDisposable
	{
		#region Read Methods

		/// <summary>
		/// Reads the metadata of the object referenced by <paramref name="objectId"/>.
		/// </summary>
		/// <param name="objectId">The object's id whose metadata should be read.</param>
		/// <param name="fileChangeTime">The timestamp of the objects last write date. This is necessary to determine if the stored file with the passed object id has a different timestamp. If true the stored metadata has to be updated, otherwise the stored metadata is considered to be up to date. The current timestamp of the object is reported to the metadata store.</param>
		/// <param name="keySet">The set of property keys which should be retrieved from the store.</param>
		/// <returns>The <see cref="IObjectMetadata"/> instance containing the requested metadata for the object.</returns>
		IObjectMetadata GetMetadata(MediaObjectId objectId, DateTime fileChangeTime, IEnumerable keySet);

		/// <summary>
		/// Reads the metadata of an offline file, which is a file whose physical instance could no longer found on a disk.
		/// </summary>
		/// <param name="objectId">The object's id whose metadata should be read.</param>
		/// <param name="keySet">The set of property keys which should be retrieved from the store.</param>
		/// <returns>The <see cref="IObjectMetadata"/> instance containing the requested metadata for the object.</returns>
		IObjectMetadata GetMetadataForOfflineFile(MediaObjectId objectId, IEnumerable keySet);

		/// <summary>
		/// Reads the metadata for many objects identified by their object ids.
		/// </summary>
		/// <param name="queryInfos">The query information containing the object ids of the objects whose metadata should be fetched (using a <see cref="IMetadataQuery"/> enumeration).</param>
		/// <param name="keySet">The set of property keys specifying which properties should be fetched from the store.</param>
		/// <returns>A dictionary containing the requested metadata ordered by the object ids.</returns>
		IDictionary GetMetadataForRange( IEnumerable queryInfos, IEnumerable keySet );

		/// <summary>
		/// Returns all stored property keys for the object <paramref name="objectId"/>.
		/// </summary>
		/// <param name="objectId">The requested object's id.</param>
		/// <returns>An enumeration of all known property keys for the object with Id <paramref name="objectId"/>.</returns>
		IEnumerable GetKeys(MediaObjectId objectId);

		#endregion

		#region read access for con. changes through changeset-log

		/// <summary>
		/// Returns the highest change index in the log.
		/// </summary>
		long LastChangeIndex { get; }

		/// <summary>
		/// Returns all changed object ids from the change set log in the range [<paramref name="start"/>, <paramref name="end"/>].
		/// </summary>
		/// <param name="start">The start index in the set of changed object ids.</param>
		/// <param name="end">The end index in the set of changed object ids.</param>
		/// <returns>An enumeration of object ids which is in the range <paramref name="start"/> and <paramref name="end"/>.</returns>
		IEnumerable GetChangedObjectIds(long start, long end);

		#endregion

		#region Store Methods and Factory

		/// <summary>
		/// Factory method to create emtpy metadata container.
		/// </summary>
		/// <returns>A new instance of ObjectMetatdata (empty).</returns>
		IObjectMetadata CreateEmptyObjectMetadata();

		/// <summary>
		/// Gets a Neroconnect media object id from the specified "cloud" object id.
		/// </summary>
		/// <param name="ellemexConnectFileId">The "cloud" object id.</param>
		/// <returns>The new <see cref="IMediaObjectId"/>.</returns>
		IMediaObjectId CreateEllemexConnectMediaObjectId(string ellemexConnectFileId);

		/// <summary>
		/// Stores the passed object metadata under the passed object id.
		/// </summary>
		/// <param name="objectId">The id under which the metadata object should be stored.</param>
		/// <param name="metadata">The object metadata to store.</param>
		void Store(MediaObjectId objectId, IObjectMetadata metadata);
		
		/// <summary>
		/// Store a range of (probably) metadata to GMDS. All existing entries will be overwritten.
		/// </summary>
		/// <param name="objectMetadataSet">The metadata sets to store. It is keyed by object id.</param>
		[SmmEquivalentNetParameter("objectMetadataSet", typeof(System.Collections.Generic.IDictionary<MediaObjectId, IObjectMetadata>))]
		void StoreRange(IDictionary objectMetadataSet);

		#endregion

		#region Delete Methods

		/// <summary>
		/// Deletes the specified metadata related to the object with id <paramref name="objectId"/>.
		/// </summary>
		/// <param name="objectId">The object's id.</param>
		/// <param name="metadata">The metadata which should be deleted.</param>
		void DeleteMetadata(MediaObjectId objectId, IObjectMetadata metadata);

		/// <summary>
		/// Delete all metadata related to the media object with id <paramref name="objectId"/>.
		/// </summary>
		/// <param name="objectId">The object id.</param>
		void Delete(MediaObjectId objectId);

		/// <summary>
		/// Deletes range of metadata.
		/// </summary>
		/// <param name="objectIds">IEnumerabe of object ids.</param>
		void DeleteRange(IEnumerable objectIds);

		#endregion

		#region Ms Basis Methods

		/// <summary>
		/// Returns the version of the GMDS (this version refers to its database version).
		/// </summary>
		string Version { get; }

		/// <summary>
		/// The unique GUID that identifies this GMDS store uniquely.
		/// </summary>
		Guid Identifier { get; }

		#endregion

		#region Global Metadata changes

		/// <summary>
		/// Applies the change from the old id to the new id.
		/// </summary>
		/// <param name="oldObjectId">Old object id.</param>
		/// <param name="newObjectId">New object id.</param>
		void ApplyChange(MediaObjectId oldObjectId, MediaObjectId newObjectId);

		/// <summary>
		/// Applies the <see cref="IMediaObjectIdChangeSet"/> of changes
		/// stored in an <see cref="IEnumerable"/>.
		/// </summary>
		/// <param name="changeSet">An <see cref="IEnumerable"/> of <see cref="IMediaObjectIdChangeSet"/> items.</param>
		void ApplyChanges(IEnumerable changeSet);

		#endregion

		#region File Tracking

		/// <summary>
		/// Gets the instance of the storage file of the meta information for <paramref name="mediaObjectId"/> with key <paramref name="propertyKey"/>.
		/// </summary>
		/// <param name="mediaObjectId">The id of the media object.</param>
		/// <param name="propertyKey">The key to the metadata.</param>
		/// <returns>Returns an <see cref="IMediaPath"/> instance to the metadata storage file.</returns>
		IMediaPath GetStorageFile( MediaObjectId mediaObjectId, IPropertyKey propertyKey );

		/// <summary>
		/// Notifies the Gmds that a source file has been changed.
		/// </summary>
		/// <param name="mediaObjectId">The media object's id.</param>
		/// <param name="propertyKey">The associated metadata key.</param>
		/// <param name="fileModificationDate">The date the file was modified and thus triggers the change notification.</param>
		/// <param name="source">The change's source.</param>
		void SetFileChanged( MediaObjectId mediaObjectId, IPropertyKey propertyKey, DateTime fileModificationDate, PropertySource source );

		/// <summary>
		/// Gets the GMDS' own copy of a source file identified by its id and property key.
		/// </summary>
		/// <param name="mediaObjectId">The id to locate the source file.</param>
		/// <param name="propertyKey">The key that specifies the copy file.</param>
		/// <param name="fileModificationDate">The current modification date of the source file.</param>
		/// <returns>Return the path to the GMDS own copy of the metadata.</returns>
		IMediaPath GetFile( MediaObjectId mediaObjectId, IPropertyKey propertyKey, DateTime fileModificationDate );

		#endregion

		#region bulk ops

		/// <summary>
		/// Gets a writer of the Gmds that caches write access within the writer until it decides to commit them to the Gmds.
		/// </summary>
		/// <param name="threshold">The uncommited changes threshold which will trigger the Gmds itself to commit uncommited changes.</param>
		/// <returns>A <see cref="IGlobalMetadataStoreWriter"/> instance.</returns>
		IGlobalMetadataStoreWriter GetGmdsWriter( int threshold = 600 );
		#endregion

		#region License check

		/// <summary>
		/// Informs the client that the user has entered a new license key during a running instance.
		/// </summary>
		bool LicenseHasChanged();

		#endregion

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
