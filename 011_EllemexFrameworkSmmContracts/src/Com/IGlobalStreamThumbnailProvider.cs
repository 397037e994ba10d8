using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts.Com
{
	/// <summary>
	/// The global GMDS' data provider interface.
	/// This is the interface used by applications to request thumbnail images from the GMDS.
	/// </summary>
	[ComVisible(true)]
	[Guid("901B83E8-8E56-41F7-B7C8-066742078BD9")]
	[SmmEquivalentComInterface]
	public interface IGlobalStreamThumbnailProvider
	{
		/// <summary>
		/// Deliver the Thumbnail, with the specified ID, as a stream.
		/// </summary>
		/// <param name="query">The query of the thumbnail.</param>
		/// <returns>Com interface pointer to .Net IStream, Marshal.GetIUnknownForObject()</returns>
		[SmmNoDotNetMethod]
		IntPtr GetComThumbnailStream(IThumbnailQuery query);

		/// <summary>
		/// Sets the thumbnail image (whose stream pointer is passed) for an object with the 
		/// passed objectId.
		/// </summary>
		/// <param name="sourceId">The objects Id.</param>
		/// <param name="size">The target thumbnail size.</param>
		/// <param name="fileModificationTime">The timestamp of the last modification of the physical object on the disk the thumbnail is stored for.</param>
		/// <param name="thumbnail">IStream, using COM QueryInterface for IStream</param>
		void PutThumbnail(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime,
			[MarshalAs(UnmanagedType.IUnknown)]object thumbnail);

        /// <summary>
        /// Create thumbnails for media file with source id or source media path in the query.
        /// </summary>
        /// <param name="query">The thumbnail query containing source id or path.</param>
        /// <returns>True, if thumbnail were successfully created.</returns>
        bool CreateThumbnails(IThumbnailQuery query);
		
		/// <summary>
		/// Delete all thumbnails with hash source id.
		/// </summary>
		/// <param name="sourceId">Thumbnail to delete.</param>
		void Delete(IMediaObjectId sourceId);
		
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
		/// Informs the client that the user has entered a new license key during a running instance.
		/// </summary>
		bool LicenseHasChanged();

		/// <summary>
		/// Last change index in ChangeSet log.
		/// </summary>
		long LastChangeIndex { get; }

		/// <summary>
		/// Gets the changed object ids between start and end.
		/// </summary>
		/// <returns>MediaObject Ids.</returns>
		/// <param name="firstIndex">The start index of the changeset.</param>
		/// <param name="lastIndex">The end index of the changeset.</param>
		IEnumerable GetChangesBetweenIndexes(long firstIndex, long lastIndex);
	}
}
