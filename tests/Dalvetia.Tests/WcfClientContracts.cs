using System.Runtime.CompilerServices;
using System.ServiceModel;
using DEVIFServiceContract = Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.IDEVIFService;
using DiskEnumerationServiceContract = Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService.IDiskEnumerationService;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Marks the module initializer (the attribute is not in .NET Framework 4.8).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Dalvetia.Tests
{
    /// <summary>
    /// Mono's WCF finds the contract that a client endpoint of the config names by reading the
    /// types of every assembly loaded before the contract's; the dashboard's WPF assemblies can't
    /// be read under Mono. The test process looks the DAS service's client contracts up once, as
    /// it loads, before any test can load those assemblies.
    /// </summary>
    internal static class WcfClientContracts
    {
        [ModuleInitializer]
        internal static void LookUpBeforeWpfLoads()
        {
            new ChannelFactory<DEVIFServiceContract>("NetTcpBinding_IDEVIFService").Abort();
            new ChannelFactory<DiskEnumerationServiceContract>("NetTcpBinding_IDiskEnumerationService").Abort();
        }
    }
}
