/*
 * Defines the device cache: a device list that can be forcibly refreshed, plus events for devices
 * added and removed.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces
{
    using System;
    using System.Collections.ObjectModel;

    internal interface IDasCache
    {
        event EventHandler<DasCacheChangedEventArgs> DalvetiaDasAdded;

        event EventHandler<DasCacheChangedEventArgs> DalvetiaDasRemoved;

        /// <summary>
        /// A true forceRefresh rebuilds the list from the source instead of reusing the cached one.
        /// </summary>
        ReadOnlyCollection<IDasDevice> GetAllDas(bool forceRefresh);
    }
}
