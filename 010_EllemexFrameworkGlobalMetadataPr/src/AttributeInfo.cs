/*
 * Holds a BasicMetadataIdentifierAttribute that is set once in the constructor; subclasses pair it
 * with a reflected method or property.
 */
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    internal class AttributeInfo
    {
        public AttributeInfo( BasicMetadataIdentifierAttribute attribute )
        {
            Attribute = attribute;
        }

        #region Public Members

        public BasicMetadataIdentifierAttribute Attribute { get; private set; }

        #endregion
    }
}
