/*
 * Declares COM-visible metadata for one media object: a general property container and a list of
 * per-stream containers addressed by an int index, plus database and extraction info. Combine
 * takes in a second IObjectMetadata, and AdoptDatabaseInfo takes database info from the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("6CA0ADD1-06E4-4B08-A399-FE5C250FD0B6")]
    public interface IObjectMetadata
    {
        IPropertyContainer GeneralMetadata { get; }

        int StreamCount { get; }
        IPropertyContainer GetStreamMetadata(int streamNumber);
        bool HasStreamMetadata();
        void AppendStream(IPropertyContainer container);
        void InsertStream(IPropertyContainer streamContainer, int index);
        void RemoveStream(int index);


        IMediaObjectDatabaseInfo DatabaseInfo { get; }
        IMediaObjectExtractionInfo ExtractionInfo { get; }

        void Combine(IObjectMetadata second);
        void AdoptDatabaseInfo(IMediaObjectDatabaseInfo databaseInfo);

        bool IsEmpty { get; }

        bool HasProperty(IPropertyKey key);
    }
}
