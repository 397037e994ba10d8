/*
 * Exception type for the global metadata provider, deriving from SmmException and offering the
 * usual set of constructors.
 */
using System;
using System.Runtime.Serialization;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    [Serializable]
    public class GlobalMetadataProviderException : SmmException
    {
        #region Constructors

        public GlobalMetadataProviderException() : base()
        {
        }

        public GlobalMetadataProviderException(string message) : base(message)
        {
        }

        public GlobalMetadataProviderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo during deserialization, which the
        /// Serializable attribute needs for runtime serialization to work.
        /// </summary>
        protected GlobalMetadataProviderException( SerializationInfo info, StreamingContext context )
            : base(info, context) {}

        #endregion
    }
}
