/*
 * Extends the disk enumeration contract with events raised when the service reports a removable
 * disk added or removed.
 */
using System;
using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    public interface IDiskEnumerationServiceWrapper : IDiskEnumerationService
    {
        event EventHandler<DiskEnumerationServiceClientEventArgs> RemovableDiskAdded;
        event EventHandler<DiskEnumerationServiceClientEventArgs> RemovableDiskRemoved;
    }
}
