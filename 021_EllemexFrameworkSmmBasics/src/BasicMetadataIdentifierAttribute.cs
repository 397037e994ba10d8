using System;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Marks a property or method that supplies a basic metadata value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class BasicMetadataIdentifierAttribute : Attribute
    {
    }
}
