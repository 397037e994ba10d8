using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    // Class is necessary as the global metadata provider needs access off the MediaPath of a
    // metadata query
    internal class MetadataQueryWithMediaPath : MetadataQuery
    {
        /// <summary>
        /// Returns the same instance, so the path can be set inside a query-building expression.
        /// </summary>
        public MetadataQueryWithMediaPath SetMediaPath(IMediaPath m)
        {
            MediaPath = m;
            return this;
        }

        public IMediaPath MediaPath { get; set; }
    }
}
