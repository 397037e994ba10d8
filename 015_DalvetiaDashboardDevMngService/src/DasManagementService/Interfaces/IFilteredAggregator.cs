/*
 * The source that the cache reads from: a snapshot list of part and device info pairs, plus events
 * for later additions and removals.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
    using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;

    internal interface IFilteredAggregator
    {
        /// <summary>
        /// Removal args carry only the device id, so the pair is null.
        /// </summary>
        event EventHandler<FilteredAggregatorEventArgs> DalvetiaDasRemoved;

        /// <summary>
        /// Attach args carry only the pair in DalvetiaDas.
        /// </summary>
        event EventHandler<FilteredAggregatorEventArgs> DalvetiaDasAdded;

        List<Tuple<DasBasicPart, DeviceInfo>> GetAllExternalDasAndDalvetiaDasInfo();

    }
}
