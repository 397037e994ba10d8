using System;
using System.Reflection;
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
    /// types of every assembly loaded before the contract's, and remembers what it found; the
    /// dashboard's WPF assemblies can't be read under Mono, and each one fails one look-up before
    /// Mono passes over it. The test process looks the DAS service's client contracts up as it
    /// loads, until each is found, so that no test meets those failures.
    /// </summary>
    internal static class WcfClientContracts
    {
        [ModuleInitializer]
        internal static void LookUp()
        {
            LookUp(() => new ChannelFactory<DEVIFServiceContract>("NetTcpBinding_IDEVIFService").Abort());
            LookUp(() => new ChannelFactory<DiskEnumerationServiceContract>("NetTcpBinding_IDiskEnumerationService").Abort());
        }

        private static void LookUp(Action createFactory)
        {
            for (int unreadable = AppDomain.CurrentDomain.GetAssemblies().Length; ; unreadable--)
            {
                try
                {
                    createFactory();
                    return;
                }
                catch (ReflectionTypeLoadException) when (unreadable > 0)
                {
                }
            }
        }
    }
}
