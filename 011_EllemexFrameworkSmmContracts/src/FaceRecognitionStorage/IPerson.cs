using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    #region Interface Definitions

    /// <summary>
    /// Interface describing the schema of persons known to the recognition engine
    /// </summary>
    public interface IPerson
	{
		/// <summary>
		/// Identifier of a person
		/// </summary>
		PersonId PersonId { get; }
		
		/// <summary>
		/// Name of the person
		/// </summary>
		string Name { get; set; }
		
		/// <summary>
		/// The portrait of the person
		/// </summary>
		FaceId KeyFace { get; set; }
		
		/// <summary>
		/// Groups/Categories the person is associated to
		/// </summary>
		IEnumerable<PersonGroupId> Groups { get; }

		/// <summary>
		/// Faces that are part of this persons portfolio
		/// </summary>
		IEnumerable<FaceId> Faces { get; }

		/// <summary>
		/// Adds the given face to the person.
		/// </summary>
		/// <param name="faceId">Face ID of the face to be added to the person. The face is associated
		/// with the person in the face recognition database.</param>
		void AddFace( FaceId faceId );

		/// <summary>
		/// Atomically adds the given range of faces to the person.
		/// </summary>
		/// <param name="faceIds">Range of FaceIds to be associated to this person.</param>
		void AddFaceRange( IEnumerable<FaceId> faceIds );

		/// <summary>
		/// Removes the given face from the person. The image face is not deleted from the
		/// database, but not associated to the person anymore.
		/// </summary>
		/// <param name="faceId">ID of the face to be removed.</param>
		void RemoveFace( FaceId faceId );

		/// <summary>
		/// Atomically removes the given range of FaceIds from the person. The faces are not
		/// deleted from the database, but not associated to the person anymore.
		/// </summary>
		/// <param name="faceIds">Range of FaceIDs to be removed.</param>
		void RemoveFaceRange( IEnumerable<FaceId> faceIds );
	}

    #endregion
}
