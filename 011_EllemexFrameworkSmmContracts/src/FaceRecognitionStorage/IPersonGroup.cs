using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
	/// <summary>
	/// Interface describing a person group
	/// </summary>
	public interface IPersonGroup
	{
		/// <summary>
		/// Identifier for the person group.
		/// </summary>
		PersonGroupId PersonGroupId { get; }

		/// <summary>
		/// Name of the person group.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Persons that are part of this person group.
		/// </summary>
		IEnumerable<PersonId> PersonsInGroup { get; }

		/// <summary>
		/// Adds a person to the person group.
		/// </summary>
		/// <param name="personId">The ID of the person to be added to the group.</param>
		void AddPersonToGroup( PersonId personId );

		/// <summary>
		/// Atomically adds a whole enumeration of persons to the person group.
		/// </summary>
		/// <param name="personIds">The person IDs to be added.</param>
		void AddPersonRangeToGroup(IEnumerable<PersonId> personIds);

		/// <summary>
		/// Removes the given person from the group.
		/// </summary>
		/// <param name="personId">ID of the person to be removed.</param>
		void RemovePerson( PersonId personId );

		/// <summary>
		/// Atomically removes a whole enumeration of persons from the group.
		/// </summary>
		/// <param name="personIds">The person IDs to be removed.</param>
		void RemovePersonRange( IEnumerable<PersonId> personIds );
	}
}
