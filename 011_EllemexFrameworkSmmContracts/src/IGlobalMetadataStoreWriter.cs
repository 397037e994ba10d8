namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A metadata store writer interface for adding metadata to the store
    /// </summary>
    public interface IGlobalMetadataStoreWriter
    {
        /// <summary>
        /// Stores object metadata
        /// </summary>
        /// <param name="objectId">The object's id to store the metadata to</param>
        /// <param name="metadata">The metadata</param>
        void Store(MediaObjectId objectId, IObjectMetadata metadata);
        /// <summary>
        /// Forces the writer to write all collected metadata to its database or files even if threshold has not yet been reached.
        /// </summary>
        void ForceUpdate();
    }
}
