using System;
using System.Runtime.InteropServices;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Describes the change of a media object's identifier
    /// </summary>
    [ComVisible(true)]
    [Guid("82E09182-E797-47F5-AA21-10D81BA2A918")]
    public interface IMediaObjectIdChange
    {
        /// <summary>
        /// The current name of the MO
        /// </summary>
        MediaObjectId OldValue { get; set; }
        /// <summary>
        /// The wanted name of the MO
        /// </summary>
        MediaObjectId NewValue { get; set; }
        /// <summary>
        /// When the change was made
        /// </summary>
        DateTime Timestamp { get; set; }
    }
}
