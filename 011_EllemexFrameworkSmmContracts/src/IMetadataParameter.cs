using System;
using Ellemex.Framework.SmmContracts;
namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A parameter for changed metadata queries
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("6956252E-D065-42A7-9F4C-0993E202E136")]
    public interface IMetadataParameter
    {
        /// <summary>
        /// Media Path to use for the given object id
        /// </summary>
        IMediaPath MediaPath { get; }

        /// <summary>
        /// File change time
        /// </summary>
        DateTime FileChangeTime { get; }

        /// <summary>
        /// Owner id for this query. Used to identify the client
        /// </summary>
        object OwnerId { get; }

        /// <summary>
        /// Result set containing of all ids for which changes were requested
        /// </summary>
        MediaObjectId MediaObjectId { get; }
    }
}
