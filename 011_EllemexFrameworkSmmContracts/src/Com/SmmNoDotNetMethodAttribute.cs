using System;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// Marks a .net method as not available in .Net. A method marked with this attribute is NOT exported to a .Net wrappers.
    /// When converting a tl to .Net wrappers (with tblimp for example) all methodsa tagged with the attribute are ignored.
    /// This is useful when a com method has been completely replaced in .Net with some other mechanism and it make no sense to expose it in .Net.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SmmNoDotNetMethodAttribute : Attribute
    {
    }
}
