/*
 * Declares a disposable, COM-visible store that retrieves, stores and deletes IPropertyContainer
 * data keyed by SharedObjectId. A data version can be written into a container with SetDataVersion
 * and read back with TryGetDataVersion, which returns a bool beside the out value.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("C3DFFA5B-8FE6-4314-ADB0-B2A63116AE59")]
    public interface ISharedDataStore : IDisposable
    {
        IPropertyContainer Retrieve(SharedObjectId sharedObjectId);
        void Store(SharedObjectId sharedObjectId, IPropertyContainer data);

        void Delete(SharedObjectId sharedObjectId);

        bool TryGetDataVersion(IPropertyContainer data, out int dataVersion);
        void SetDataVersion(IPropertyContainer data, int dataVersion);
        Int16 Version { get; }
    }
}
