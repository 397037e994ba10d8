/*
 * Registers the two service wrapper implementations against their interfaces in the shared
 * container, so callers resolve them by interface.
 */
using Dalvetia.Dashboard.DependencyInjection;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    public class Assembler : IAssembler
    {
        public void RegisterDependencies()
        {
            Container.Instance.RegisterType<IDiskEnumerationServiceWrapper, DiskEnumerationServiceWrapper>(true);
            Container.Instance.RegisterType<IDEVIFServiceWrapper, DEVIFServiceWrapper>(true);
        }
    }
}
