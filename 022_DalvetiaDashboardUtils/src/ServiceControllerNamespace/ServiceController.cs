using System;
using System.Linq;
using System.ServiceProcess;

namespace Dalvetia.Dashboard.Utils.ServiceControllerNamespace
{
    /// <summary>
    /// Asks the service manager about the service named serviceName.
    /// </summary>
    public class ServiceController : IServiceController
    {
        private readonly string _serviceName;

        /// <summary>
        /// Resolved with serviceName given as a parameter override.
        /// </summary>
        public ServiceController(string serviceName)
        {
            _serviceName = serviceName;
        }

        /// <summary>
        /// Tells whether the service manager lists the service.
        /// </summary>
        public bool GetServiceInstalledStatus()
        {
            return System.ServiceProcess.ServiceController.GetServices().Any(service => service.ServiceName == _serviceName);
        }

        /// <summary>
        /// Waits up to timeout seconds for the service to be running.
        /// </summary>
        public bool WaitUntilServiceStart(int timeout)
        {
            using (var controller = new System.ServiceProcess.ServiceController(_serviceName))
            {
                try
                {
                    controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeout));
                    return true;
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    return false;
                }
            }
        }
    }
}
