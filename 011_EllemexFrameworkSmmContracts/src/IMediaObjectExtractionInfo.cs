using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Interface for extraction metadata property container
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("C8D7B931-854E-4807-99CD-FF81C1C0E02B")]
    public interface IMediaObjectExtractionInfo
    {
        /// <summary>
        /// True if a property has been marked as extracted before
        /// </summary>
        bool GetHasPropertyBeenTriedToExtract(IPropertyKey key);

        /// <summary>
        /// Marks a property as tried to extract
        /// </summary>
        void SetHasPropertyBeenTriedToExtract(IPropertyKey key);

        /// <summary>
        /// Add property tried
        /// </summary>
        void AddHasPropertyBeenTriedToExtract(IMediaObjectExtractionInfo other);

        /// <summary>
        /// Clears property tried
        /// </summary>
        void ClearHasPropertyBeenTriedToExtract();

        /// <summary>
        /// Get source type of the property
        /// </summary>
        PropertySource GetPropertySourceType(IPropertyKey key);

        /// <summary>
        /// Source type of the property
        /// </summary>
        void SetPropertySourceType(IPropertyKey key, PropertySource sourceType);

        /// <summary>
        /// Gets or sets a value indicating whether the file is poisoned
        /// </summary>
        bool IsPoisoned { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the system is limited by license
        /// </summary>
        bool IsLimitedByLicense { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the system is storing
        /// </summary>
        bool IsStoring { get; set; }

        /// <summary>
        /// Gets or sets the file modification time
        /// </summary>
        DateTime FileModificationTime { get; set; }

        /// <summary>
        /// Gets or sets the size
        /// </summary>
        long Size { get; set; }
    }
}
