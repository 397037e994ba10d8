/*
 * Loads log4net settings from the application configuration, then hands one DASWindowsService
 * instance to the service control manager.
 */
using System.ServiceProcess;
using log4net;
using log4net.Config;

namespace Dalvetia.Dashboard.DASWindowsService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            XmlConfigurator.Configure();
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new DASWindowsService()
            };
            // Blocks until the service stops.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
