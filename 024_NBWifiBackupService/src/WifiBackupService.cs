using System.Configuration;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using log4net.Config;
using NBWcfRestLib.Files;
using NBWcfRestLib.WifiControl;

namespace NBWcfRestLib.Host
{
    /// <summary>
    /// The Wi-Fi backup service: hosts WifiControlService for the dashboard on the endpoint of its
    /// config, runs FileTransferService for the phone on the configured port, opens that port in
    /// the firewall and starts following the DAS drives.
    /// </summary>
    public class WifiBackupService : ServiceBase
    {
        private ServiceHost _controlHost;
        private FileTransferService _fileTransferService;

        /// <summary>
        /// Runs the service under the service manager (mono-service here).
        /// </summary>
        public static void Main()
        {
            XmlConfigurator.Configure();
            Run(new WifiBackupService());
        }

        /// <summary>
        /// A service named NBWifiBackupService.
        /// </summary>
        public WifiBackupService()
        {
            ServiceName = "NBWifiBackupService";
        }

        /// <summary>
        /// Opens the control host and the file transfer listener; DeviceManager.Init waits for the
        /// DAS service, so it runs on its own thread.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            _controlHost = new ServiceHost(typeof(WifiControlService));
            _controlHost.Open();
            int port = int.Parse(ConfigurationManager.AppSettings["FileTransferPort"]);
            _fileTransferService = new FileTransferService(port);
            _fileTransferService.Start();
            WindowsFirewallHelper.AddPort("BiuHTTP", port, FirewallProtocol.tcp);
            new Thread(DeviceManager.Init) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Closes the listener and the control host.
        /// </summary>
        protected override void OnStop()
        {
            _fileTransferService.Close();
            _controlHost.Close();
        }
    }
}
