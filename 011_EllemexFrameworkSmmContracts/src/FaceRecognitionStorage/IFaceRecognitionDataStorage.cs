using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    /// <summary>
    /// Interface for access to the face recognition database. Serves as entry point to 
    /// all supported data types of the face recognition database.
    /// </summary>
    public interface IFaceRecognitionDataStorage : System.IDisposable
	{
		/// <summary>
		/// Consumers of the face recognition storage can register for this event to be informed about
		/// changes in the database.
		/// </summary>
		event System.EventHandler<DataChangedEventArgs> DataChanged;

		#region PersonGroup operations

		/// <summary>
		/// Queries a new person group ID and associates the given name with it.
		/// </summary>
		/// <param name="name">The name of the group to be created.</param>
		/// <returns>New person group ID.</returns>
		PersonGroupId CreateGroup( string name );

		/// <summary>
		/// Queries new person group IDs and associates the given names with these IDs atomically.
		/// </summary>
		/// <param name="names">Names for the new groups.</param>
		/// <returns>New person group IDs.</returns>
		IEnumerable<PersonGroupId> CreateGroupRange( IEnumerable<string> names );

		/// <summary>
		/// Deletes the given group. If the group doesn't exist, a FileReclamentException is thrown.
		/// </summary>
		/// <param name="groupId">Group ID to be deleted.</param>
		void DeleteGroup( PersonGroupId groupId );

		/// <summary>
		/// Tries to delete the given groups atomically. If one of the groups doesn't exist, a FileReclamentException is thrown and none of the groups is deleted at all.
		/// </summary>
		/// <param name="groupIds">Range of group IDs to be deleted atomically.</param>
		void DeleteGroupRange( IEnumerable<PersonGroupId> groupIds );

		/// <summary>
		/// Enumerate all person groups known to the database.
		/// </summary>
		/// <returns>Range of group IDs.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This is a method not a property" )]
		IEnumerable<PersonGroupId> GetAllPersonGroups();

		/// <summary>
		/// Get the person group object for the given ID.
		/// </summary>
		/// <param name="groupId">Group ID that identifies the group to be retrieved.</param>
		/// <returns>Group object.</returns>
		IPersonGroup GetPersonGroup( PersonGroupId groupId );

		/// <summary>
		/// Get the person group object for the given IDs atomically.
		/// </summary>
		/// <param name="groupIds">Group IDs that identify the ranges to be retrieved.</param>
		/// <returns>Range of group objects.</returns>
		IEnumerable<IPersonGroup> GetPersonGroupRange( IEnumerable<PersonGroupId> groupIds );

		#endregion

		#region Face operations

		/// <summary>
		/// Associates a new face with a new face ID.
		/// </summary>
		/// <param name="sourceFile">ID of the image the face was detected on.</param>
		/// <param name="faceRegionOnImage">Bounding box of the face on the source file.</param>
		/// <returns>New face ID.</returns>
		FaceId CreateFace( MediaObjectId sourceFile, Rectangle faceRegionOnImage );

		/// <summary>
		/// Deletes the given face from the database.
		/// </summary>
		/// <param name="faceId">Face ID to be deleted.</param>
		void DeleteFace( FaceId faceId );

		/// <summary>
		/// Atomically deletes the given faces from the database.
		/// </summary>
		/// <param name="faceIds">Range of face IDs to be deleted.</param>
		void DeleteFaceRange( IEnumerable<FaceId> faceIds );

		/// <summary>
		/// Gets all known Face IDs from the database.
		/// </summary>
		/// <returns>Range of face IDs.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This is a method not a property" )]
		IEnumerable<FaceId> GetAllFaces();

		/// <summary>
		/// Get a face object from the database.
		/// </summary>
		/// <param name="faceId">Face ID to be retrieved.</param>
		/// <returns>Face object of the given ID.</returns>
		IFace GetFace( FaceId faceId );

		/// <summary>
		/// Atomically get a range of face objects from the database.
		/// </summary>
		/// <param name="faceIds">Face IDs to be retrieved.</param>
		/// <returns>Range of face objects of the given IDs.</returns>
		IEnumerable<IFace> GetFaceRange( IEnumerable<FaceId> faceIds );

		#endregion

		#region Person operations

		/// <summary>
		///  Associates a new person with the given key face.
		/// </summary>
		/// <param name="name">Name of the new person</param>
		/// <param name="keyFaceId">Key face ID that identifies the unique face of the person.</param>
		/// <returns>The new person ID.</returns>
		PersonId CreatePerson( string name, FaceId keyFaceId );

		/// <summary>
		/// Deletes the given person from the database.
		/// </summary>
		/// <param name="personId">ID of the person to be deleted.</param>
		void DeletePerson( PersonId personId );

		/// <summary>
		/// Atomically delete the given person IDs from the database.
		/// </summary>
		/// <param name="personIds">Person IDs to be deleted.</param>
		void DeletePersonRange( IEnumerable<PersonId> personIds );

		/// <summary>
		/// Queries all person IDs known to the face recognition database.
		/// </summary>
		/// <returns>Range of person IDs.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This is a method not a property" )]
		IEnumerable<PersonId> GetAllPersons();

		/// <summary>
		/// Gets the person object for the given person IDs.
		/// </summary>
		/// <param name="personId">Person ID to be queried.</param>
		/// <returns>Person object associated with the given ID.</returns>
		IPerson GetPerson( PersonId personId );

		/// <summary>
		/// Atomically gets the IPerson objects of the given person IDs.
		/// </summary>
		/// <param name="personIds">Person IDs to be queried.</param>
		/// <returns>Range of person objects of the given IDs.</returns>
		IEnumerable<IPerson> GetPersonRange( IEnumerable<PersonId> personIds );

		#endregion
	}
}
