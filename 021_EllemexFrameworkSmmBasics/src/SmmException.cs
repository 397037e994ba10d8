using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Base of the exceptions that the media management framework throws.
    /// </summary>
    [Serializable]
    public class SmmException : Exception
    {
        public SmmException()
        {
        }

        public SmmException(string message) : base(message)
        {
        }

        public SmmException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SmmException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
