using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Indicates an error in processing the media library.
    /// </summary>
    [Serializable]
    public class MediaLibraryException : Exception
    {
        /// <summary>
        /// Creates a new instance of the MediaLibraryException class
        /// </summary>
        public MediaLibraryException()
        {
        }

        /// <summary>
        /// Creates a new instance of the MediaLibraryException class
        /// </summary>
        /// <param name="message">Diagnostic message</param>
        public MediaLibraryException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates a new instance of the MediaLibraryException class
        /// </summary>
        /// <param name="message">Diagnostic message</param>
        /// <param name="inner">Inner exception</param>
        public MediaLibraryException(string message, Exception inner): base(message, inner) 
        {
        }

        /// <summary>
        /// Creates a new instance of the MediaLibraryException class
        /// </summary>
        /// <param name="info">Data to be serialized</param>
        /// <param name="context">Serialization context</param>
        protected MediaLibraryException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Indicates an error in processing the media library.
    /// </summary>
    [Serializable]
    public class InvalidDatabaseException : MediaLibraryException
    {
        /// <summary>
        /// Creates a new instance of the InvalidDatabaseException class
        /// </summary>
        public InvalidDatabaseException()
        {
        }
        /// <summary>
        /// Creates a new instance of the InvalidDatabaseException class
        /// </summary>
        /// <param name="message">Diagnostic message</param>
        public InvalidDatabaseException(string message): base(message)
        {
        }

        /// <summary>
        /// Creates a new instance of the InvalidDatabaseException class
        /// </summary>
        /// <param name="message">Diagnostic message</param>
        /// <param name="inner">Inner exception</param>
        public InvalidDatabaseException(string message, Exception inner): base(message, inner) 
        {
        }

        /// <summary>
        /// Creates a new instance of the InvalidDatabaseException class
        /// </summary>
        /// <param name="info">Data to be serialized</param>
        /// <param name="context">Serialization context</param>
        protected InvalidDatabaseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
