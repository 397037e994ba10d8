/*
 * Hosts the file-transfer endpoint on a port through a listener made by Factory, and publishes
 * where clients can reach it. Start creates the listener once and starts it. It then builds a
 * ServiceConnectionInfo from the host name and the listener's local IPs, stores its JSON in
 * WifiStatus and subscribes to network address changes. On each change the callback rebuilds that
 * info and raises a WifiStatus notification only when the JSON differs. Close stops and closes the
 * listener if it is listening.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net;

using LitJson;

using NBWcfRestLib.Common;
using NBWcfRestLib.WifiControl;
using NBNetworkLib;

namespace NBWcfRestLib.Files
{
    public class FileTransferService
    {
        private IFactory _factory;
        private IListener _listener;

        public FileTransferService(int port, string ipType = "46")
        {
            Port = port;
            IpType = ipType;
            _factory = new Factory();
        }

        private string ServiceName { get { return "Files"; } }

	private Type ServiceType {
            get { return typeof(FileTransfer); }
        }


        public static string GetTargetPath()
        {
            return ServiceInfo.GetTargetPath();
            
        }

        /// <summary>
        /// Only an existing directory is handed to ServiceInfo; any other path is just logged, and
        /// ServiceInfo's target is left as it was.
        /// </summary>
        public static void SetTargetPath(string targetPath)
        {
            if (Directory.Exists(targetPath))
            {
                LogHelper.WriteLine("SetTargetPath Success:{0}", targetPath);
                ServiceInfo.SetTargetPath(targetPath);
            }
            else
            {
                LogHelper.WriteLine("SetTargetPath Fail:{0}", targetPath);
            }
        }

        private int Port { get; set; }
        private string IpType { get; set; }
        public Uri BaseAddress { get; private set; }
        public ServiceConnectionInfo ConnectionInfo { get; protected set; }

        public string ConnectionInfoJson
        {
            get
            {
                return JsonMapper.ToJson(ConnectionInfo);
            }
        }

        public void Start()
        {
            // The listener is created once and reused by later Start calls, including calls made
            // after Close.
            if (_listener == null)
            {
                _listener = _factory.CreateListener(Port, typeof(IFileTransfer), typeof(FileTransfer), IpType);
            }
            LogHelper.WriteLine("!!!!!!!! 123");
            LogHelper.WriteLine("!!!!!!!!" + IpType);

            // Returning here keeps a repeated Start from restarting the listener or subscribing
            // the address handler a second time.
            if (_listener.IsListening)
            {
                return;
            }

            _listener.Start();

            var hostName = Dns.GetHostName();
            var ipAddresses = _listener.LocalIPAddresses.Select(item => item.ToString()).ToArray();

            ConnectionInfo = new ServiceConnectionInfo { port = Port, serverName = hostName, IPs = ipAddresses, ServiceName = ServiceName };

            //test?
            var jsonString = JsonMapper.ToJson(ConnectionInfo);
            var serviceInfoObject = JsonMapper.ToObject<ServiceConnectionInfo>(jsonString);
            //end of test

            WifiStatus.Instance.ConnectionInfoString = JsonMapper.ToJson(ConnectionInfo);

            // Subscribed last, once ConnectionInfo and WifiStatus hold the first snapshot that the
            // callback compares against.
            NetworkChange.NetworkAddressChanged += AddressChangedCallback;
        }

        public void Close()
        {
            if (_listener == null)
            {
                return;
            }

            // A listener that was never started or is already stopped is left untouched.
            if (_listener.IsListening)
            {
                _listener.Stop();
                _listener.Close();
            }
        }

        private void AddressChangedCallback(object sender, EventArgs e)
        {
            if (_listener == null)
            {
                return;
            }

            try
            {
                var hostName = Dns.GetHostName();
                var ipAddresses = _listener.LocalIPAddresses.Select(item => item.ToString()).ToArray();
                ConnectionInfo = new ServiceConnectionInfo { port = Port, serverName = hostName, IPs = ipAddresses, ServiceName = ServiceName };

                //test?
                var jsonString = JsonMapper.ToJson(ConnectionInfo);
                var serviceInfoObject = JsonMapper.ToObject<ServiceConnectionInfo>(jsonString);
                //end of test

                string connectionInfoJson = JsonMapper.ToJson(ConnectionInfo);
                // Comparing the JSON strings suppresses the notification when an address change
                // leaves the port, host name and IPs the same.
                if (!WifiStatus.Instance.ConnectionInfoString.Equals(connectionInfoJson))
                {
                    WifiStatus.Instance.ConnectionInfoString = JsonMapper.ToJson(ConnectionInfo);
                    WifiStatus.Instance.OnWifiConnectionInfoModified();
                }


            }
            catch (Exception ex)
            {
                // Exceptions, such as those from the host name lookup, are traced rather than
                // thrown into the network-change event.
                Trace.WriteLine(ex);
            }
        }
    }
}
