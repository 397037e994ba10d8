using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// An attribute for mapping a MetadataIds field
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    sealed public class MetadataIdMappingAttribute : Attribute
    {

        /// <summary>
        /// Constructs an instance of the attribute
        /// </summary>
        /// <param name="legacyId">The GMD II name</param>
        /// <param name="extractionLevel">The extraction level to use</param>
        public MetadataIdMappingAttribute(string legacyId, ExtractionLevel extractionLevel = ExtractionLevel.Fast)
        {
            // The setters are private, so the mapping is fixed once the attribute is built. A
            // field that names no level gets ExtractionLevel.Fast.
            LegacyId = legacyId;
            ExtractionLevel = extractionLevel;
        }

        /// <summary>
        /// The GMD II legacy Id (Is allways for the full path type)
        /// </summary>
        public string LegacyId { get; private set; }
        /// <summary>
        /// The extraction level
        /// </summary>
        public ExtractionLevel ExtractionLevel { get; private set; }
    }
}
