/*
 * Registers each interface of the device management service with its implementation in the shared
 * container, so that code resolving through Container.Instance, such as DasCache's parameterless
 * constructor, can obtain these types.
 */
using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.DevMngService.DasManagementService;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;

namespace Dalvetia.Dashboard.DevMngService
{
    internal class Assembler : IAssembler
    {
        public void RegisterDependencies()
        {
            // IDasDevice and IDasSummary are the only two registrations made without the true
            // argument.
            Container.Instance.RegisterType<IDasTester, DasTester>(true);
            Container.Instance.RegisterType<IDasHardwareSettings, DasHardwareSettings>(true);
            Container.Instance.RegisterType<IDasDevice, DasDevice>();
            Container.Instance.RegisterType<IFilteredAggregator, FilteredAggregator>(true);
            Container.Instance.RegisterType<IDasFactory, DasFactory>(true);
            Container.Instance.RegisterType<IDasCache, DasCache>(true);
            Container.Instance.RegisterType<IDeviceManagementService, DeviceManagementService>(true);
            Container.Instance.RegisterType<IDasSummary, DasSummary>();
            Container.Instance.RegisterType<IDasSummaryFactory, DasSummaryFactory>(true);
        }
    }
}
