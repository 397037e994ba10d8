using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts.Com
{
	/// <summary>
	/// Describes a single metadata query entry used for range reads from the GMDS.
	/// </summary>
	[ComVisible(true)]
	[Guid("576FFF14-D4F5-4C95-ABFA-877DC39EA54C")]
	public interface IMetadataQuery
	{
		/// <summary>
		/// The id of the object whose metadata is requested.
		/// </summary>
		IMediaObjectId ObjectId { get; set; }

		/// <summary>
		/// The last change date of the object's file.
		/// </summary>
		DateTime FileChangeDate { get; set; }
	}
}
