using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A smart media object ID which is used for Gmd II 
    /// </summary>
    [ComVisible(true)]
    [Guid("7A25140D-1A55-4E9F-83CC-3E022DD06EAC")]
    public interface IMediaObjectId : IEquatable<IMediaObjectId>
    {
        /// <summary>
        /// Base name of the object, including extension, for example "CAT.JPG"
        /// </summary>
        string BaseName { get; }

        /// <summary>
        /// The Media Library internal index for the folder that the object belongs to. 
        /// See <c cref="MediaObjectIdType">MediaObjectIdType</c> for the reserved values.
        /// </summary>
        long FolderId { get; }

        /// <summary>
        /// Gets a long hash value
        /// </summary>
        long LongHash { get;}

        /// <summary>
        /// Declared here so that COM clients get ToString as an interface member. MediaObjectId
        /// returns "FolderId:BaseName", the form SetId parses back.
        /// </summary>
        string ToString();

        /// <summary>
        /// Checks whether this media object id refers to a media object inside a track (local EllemexConnect file) 
        /// </summary>
        bool IsEllemexConnectFileId { get; }


    }
}
