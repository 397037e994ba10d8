using System;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// Marks a .net class or method as being an equivalent for some com class / method.
    /// A type marked with this attribute is not exported to a tlb and must be implemented in some other way
    /// in a managed assembly (eg by hand).
    /// This is sometimes useful when the com class is incompatible to be automatically exported (eg returns an open list).
    /// Attached methods are also not exported by default.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SmmEquivalentComInterfaceAttribute : Attribute
    {
    }
}
