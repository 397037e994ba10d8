using System;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// Marks a method a parameter to be a net equivalent to a parameter missing in the original com method.
    /// The parameter marked with this attribute is not exported to the tlb for the method in which it occurs.
    /// When the tlb is converted to .net wrappers via tblimp such a parameter is added to the method and is
    /// set to the value of the replacedWithType.
    /// This is sometimes useful when the com class is incompatible to be automatically exported (eg conversion to streams).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
    public sealed class SmmEquivalentNetParameterAttribute : Attribute
    {
        /// <summary>
        /// Creates an instance of this attribute
        /// </summary>
        /// <param name="parameterName">The parameter for which a replacement is requested</param>
        /// <param name="typeUsedInNet">The replacement type to use for the parameter</param>
        public SmmEquivalentNetParameterAttribute(string parameterName, Type typeUsedInNet)
        {
            // AllowMultiple is true, so one method can carry one instance per replaced parameter.
            // Each instance pairs one parameter name with one .NET type. Neither argument is
            // checked for null.
            ParameterName = parameterName;
            TypeUsedInNet = typeUsedInNet;
        }

        /// <summary>
        /// The parameter that is missing 
        /// </summary>
        public string ParameterName { get; private set; }

        /// <summary>
        /// The type which should be marked in the parameter list for .net
        /// </summary>
        public Type TypeUsedInNet { get; private set; }
    }
}
