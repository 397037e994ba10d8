using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.Utils.ServiceControllerNamespace;

namespace Dalvetia.Dashboard.Utils
{
    /// <summary>
    /// Registers the helpers of this library that the service's callers resolve.
    /// </summary>
    public class Assembler : IAssembler
    {
        /// <summary>
        /// IServiceController is resolved with the parameter serviceName.
        /// </summary>
        public void RegisterDependencies()
        {
            Container.Instance.RegisterType<IServiceController, ServiceController>();
        }
    }
}
