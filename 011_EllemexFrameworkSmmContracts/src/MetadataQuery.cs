using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Imports the COM IMetadataQuery interface into .Net
    /// </summary>
    public class MetadataQuery
    {
        /// <summary>
        /// Constructs a new <c cref="MetadataQuery">MetadataQuery</c> instance
        /// </summary>
        public MetadataQuery()
        {
        }

        /// <summary>
        /// Constructs a new <c cref="MetadataQuery">MetadataQuery</c> instance out of a MetadataQuery originating from the COM world
        /// </summary>
        /// <param name="comQuery">The COM query which needs to be projected to .Net</param>
        public MetadataQuery(Com.IMetadataQuery comQuery)
        {
            if (comQuery == null)
            {
                throw new ArgumentNullException("comQuery");
            }
            // The 'as' cast gives null, not an exception, when the COM object is an IMediaObjectId
            // of another type. ObjectId may therefore be null after this call.
            ObjectId = (comQuery.ObjectId as MediaObjectId);
            FileChangeDate = comQuery.FileChangeDate;
        }

        /// <summary>
        /// The object id of the media object to query
        /// </summary>
        public MediaObjectId ObjectId { get; set; }

        /// <summary>
        /// The property which must match the on disc media objects file change date
        /// </summary>
        public DateTime FileChangeDate { get; set; }
    }
}
