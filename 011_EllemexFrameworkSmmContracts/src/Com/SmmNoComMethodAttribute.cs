using System;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// Marks a .net method as being ignored. A method marked with this attribute is NOT exported to a tlb.
    /// This is sometimes useful when the com class is incompatible to be automatically exported (eg returns an open list).
    /// This attribute may never be used for .net classes (or interfaces) that are directly exported to com.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SmmNoComMethodAttribute : Attribute
    {
    }
}
