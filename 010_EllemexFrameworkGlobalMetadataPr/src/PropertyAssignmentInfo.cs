/*
 * Pairs a reflected property with a BasicMetadataIdentifierAttribute through the AttributeInfo
 * base, as MethodInvocationInfo does for methods; both values are fixed at construction.
 */
using System.Reflection;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    internal class PropertyAssignmentInfo : AttributeInfo
    {
        public PropertyAssignmentInfo( PropertyInfo propertyInfo, BasicMetadataIdentifierAttribute attribute )
            : base(attribute)
        {
            PropertyInfo = propertyInfo;
        }

        #region Public Members

        public PropertyInfo PropertyInfo { get; private set; }

        #endregion
    }
}
