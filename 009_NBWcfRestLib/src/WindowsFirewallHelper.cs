/*
 * Opens and closes Windows Firewall exceptions through the COM firewall manager, created by
 * ProgID. Every method catches and traces its own exceptions, so callers see no failure; only
 * AddPort records one, by setting IsPortAdded false and remembering the port, which
 * AddServicePortToWinFireWall checks in order to retry.
 */
using System;
using System.Collections.Generic;
using NetFwTypeLib;
using System.Diagnostics;

namespace NBWcfRestLib
{
    public class WindowsFirewallHelper
    {
        /// <summary>
        /// Starts true, meaning no retry is pending; it turns false only when AddPort fails.
        /// </summary>
        private static bool isPortAdded = true;
        private static readonly int defaultPort = 8888;
        /// <summary>
        /// Holds 8888 until a failed AddPort replaces it with that call's port.
        /// </summary>
        private static int portToAdd = defaultPort;

        public static bool IsPortAdded
        {
            get { return isPortAdded; }
            set { isPortAdded = value; }
        }

        public static int PortToAdd
        {
            get { return portToAdd; }
            set { portToAdd = value; }
        }

        public static void AddPort(string name, int port, FirewallProtocol protocol)
        {
            try
            {
                // GetTypeFromProgID returns null when the ProgID is not registered, and
                // CreateInstance then throws, which lands in the catch below.
                Type ftype = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                NetFwTypeLib.INetFwMgr fmanager = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(ftype);

                Type aptype = Type.GetTypeFromProgID("HNetCfg.FwOpenPort");
                NetFwTypeLib.INetFwOpenPort appPort = (NetFwTypeLib.INetFwOpenPort)Activator.CreateInstance(aptype);
                appPort.Name = name;
                appPort.Port = port;
                // The cast keeps the number: FirewallProtocol uses the IP protocol numbers 6 and
                // 17, which are also the TCP and UDP values of NET_FW_IP_PROTOCOL_.
                appPort.Protocol = (NetFwTypeLib.NET_FW_IP_PROTOCOL_)protocol;
                // Scope ALL opens the port to every remote address, not only the local subnet.
                appPort.Scope = NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                appPort.Enabled = true;

                var AddPort = false;
                foreach (INetFwOpenPort app in fmanager.LocalPolicy.CurrentProfile.GloballyOpenPorts)
                {
                    if (appPort == app)
                    {
                        AddPort = true;
                        break;
                    }
                }

                if (!AddPort)
                {
                    fmanager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(appPort);
                }
                // Reached on success whether or not Add ran, clearing any pending retry.
                IsPortAdded = true;
            }
            catch (Exception excepObj)
            {
                Trace.WriteLine(excepObj);
                // Recording the port here is what lets a later AddServicePortToWinFireWall retry
                // the same port.
                PortToAdd = port;
                IsPortAdded = false;
            }
        }

        /// <summary>
        /// Authorizes an executable by its image path under the given display name instead of
        /// opening a port; failures are only traced and leave no state behind.
        /// </summary>
        public static void AddApp(string name, string executablePath)
        {
            try
            {
                Type ftype = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                NetFwTypeLib.INetFwMgr fmanager = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(ftype);

                Type aftype = Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication");
                NetFwTypeLib.INetFwAuthorizedApplication appfilewall = (NetFwTypeLib.INetFwAuthorizedApplication)Activator.CreateInstance(aftype);

                appfilewall.Name = name;
                appfilewall.ProcessImageFileName = executablePath;
                appfilewall.Enabled = true;
                fmanager.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(appfilewall);
                var AddApp = false;
                foreach (INetFwAuthorizedApplication app in fmanager.LocalPolicy.CurrentProfile.AuthorizedApplications)
                {
                    if (appfilewall == app)
                    {
                        AddApp = true;
                        break;
                    }
                }

                if (!AddApp)
                {
                    fmanager.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(appfilewall);
                }
            }
            catch (Exception excepObj)
            {
                Trace.WriteLine(excepObj);
            }
        }

        /// <summary>
        /// Removes the globally open port matching both number and protocol, with the protocol cast
        /// the same way as in AddPort.
        /// </summary>
        public static void DeletePort(int port, FirewallProtocol protocol)
        {
            try
            {
                Type ftype = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                NetFwTypeLib.INetFwMgr fmanager = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(ftype);
                fmanager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove(port, (NetFwTypeLib.NET_FW_IP_PROTOCOL_)protocol);
            }
            catch (Exception excepObj)
            {
                Trace.WriteLine(excepObj);
            }
        }

        /// <summary>
        /// Removes the authorized-application entry keyed by executable path; neither delete method
        /// touches IsPortAdded or PortToAdd.
        /// </summary>
        public static void DeleteApp(string executablePath)
        {
            try
            {
                Type ftype = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                NetFwTypeLib.INetFwMgr fmanager = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(ftype);
                fmanager.LocalPolicy.CurrentProfile.AuthorizedApplications.Remove(executablePath);
            }
            catch (Exception excepObj)
            {
                Trace.WriteLine(excepObj);
            }
        }
    }
}
