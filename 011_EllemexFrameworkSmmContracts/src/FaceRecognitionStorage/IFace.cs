using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
	#region Interface Definitions

	/// <summary>
	/// Interface describing the schema of a face part on an image
	/// </summary>
	public interface IFace
	{
		/// <summary>
		/// Unique ID of a face
		/// </summary>
		FaceId FaceId { get; }

		/// <summary>
		/// ID of the image the face was detected on
		/// </summary>
		MediaObjectId SourceFile { get; set; }

		/// <summary>
		/// Bounding box of the face on the source file
		/// </summary>
		Rectangle FaceRegionOnImage { get; set; }

		/// <summary>
		/// Person that was recognized in the face
		/// </summary>
		PersonId AssociatedPerson { get; }
	}

	#endregion
}
