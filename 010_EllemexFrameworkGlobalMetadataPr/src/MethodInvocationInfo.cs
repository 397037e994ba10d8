/*
 * Pairs a reflected method with a BasicMetadataIdentifierAttribute, which is kept by the
 * AttributeInfo base; both values are fixed once the constructor has run.
 */
using System.Reflection;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    internal class MethodInvocationInfo : AttributeInfo
    {
        public MethodInvocationInfo( MethodInfo methodInfo, BasicMetadataIdentifierAttribute attribute )
            : base(attribute)
        {
            MethodInfo = methodInfo;
        }

        #region Public Members

        public MethodInfo MethodInfo { get; private set; }

        #endregion
    }
}
