/*
 * Builds one device object from a part and device info pair supplied by the filtered aggregator.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces
{
    using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
    using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;


    internal interface IDasFactory
    {
        IDasDevice CreateDasDevice(DasBasicPart dasBasicPart, DeviceInfo deviceInfo);

    }
}
