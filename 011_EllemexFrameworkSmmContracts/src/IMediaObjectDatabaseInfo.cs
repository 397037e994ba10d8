namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Interface for database metadata property container
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("707C535A-B8B2-489F-BCD8-73A950DA45AB")]
    public interface IMediaObjectDatabaseInfo
    {
        /// <summary>
        /// true if the metadata for the media object has been deleted, but not yet been removed from the database, false otherwise
        /// </summary>
        bool IsDeleted { get; }

        /// <summary>
        /// Gets the index of the last change
        /// </summary>
        long LastChangeIndex { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the system is limited by license
        /// </summary>
        bool IsLimitedByLicense { get; set; }
    }
}
