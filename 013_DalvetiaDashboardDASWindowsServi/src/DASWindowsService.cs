/*
 * Runs as a Windows service that, on start, opens WCF hosts for the disk enumeration and DEVIF
 * services and begins capacity LED updates through one CapacityLedService instance, then tears
 * these down on stop. Session logon and logoff restart or halt the LED updates on that same
 * instance, so cls is state shared by OnStart, OnStop and OnSessionChange and stays null until
 * OnStart runs. Each step also writes an event log entry.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Management;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using Dalvetia.Dashboard.CapacityLedService;
using Dalvetia.Dashboard.DEVIFService;
using Dalvetia.Dashboard.DiskEnumerationService;

namespace Dalvetia.Dashboard.DASWindowsService
{
    public class DASWindowsService : ServiceBase
    {
        /// <summary>
        /// ProjectInstaller installs under this name too, so both must match for the service
        /// control manager.
        /// </summary>
        public const string DASWindowsServiceName = "Dalvetia Dashboard Services";

        private IContainer components;
        public ServiceHost diskEnumerationServiceHost;
        public ServiceHost devifServiceHost;
        /// <summary>
        /// Passed first to StartUpdateCapacityLed in OnStart as 60 * 1000 = 60000, while interval
        /// (3600 * 1000 = 3600000) goes second.
        /// </summary>
        private long duringtime = 60 * 1000;
        private long interval = 3600 * 1000;
        private Dalvetia.Dashboard.CapacityLedService.CapacityLedService cls;
        public DASWindowsService()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            CanHandlePowerEvent = true;
            CanHandleSessionChangeEvent = true;
            CanPauseAndContinue = true;
            CanShutdown = true;
            ServiceName = DASWindowsServiceName;
        }

        protected override void OnStart(string[] args)
        {
            // A host left from an earlier start is closed before it is replaced; a ServiceHost
            // built from a type alone takes its endpoints from the application configuration.
            if (diskEnumerationServiceHost != null)
            {
                diskEnumerationServiceHost.Close();
            }
            diskEnumerationServiceHost = new ServiceHost(typeof(DiskEnumerationWmiService));
            diskEnumerationServiceHost.Open();

            if (devifServiceHost != null)
            {
                devifServiceHost.Close();
            }
            devifServiceHost = new ServiceHost(typeof(DEVIFService.DEVIFService));
            devifServiceHost.Open();

            cls = new Dashboard.CapacityLedService.CapacityLedService();
            cls.StartUpdateCapacityLed(duringtime, interval);
            // The first argument serves as the event source and the current time is the message.
            EventLog.WriteEntry(DASWindowsService.DASWindowsServiceName + " start", System.DateTime.Now.ToLongTimeString());
        }

        protected override void OnStop()
        {
            if(cls != null)
            {
                cls.StopUpdateCapacityLed();
            }
            if (diskEnumerationServiceHost != null)
            {
                diskEnumerationServiceHost.Close();
                // Nulling the hosts lets a later OnStart build fresh ones without closing these
                // again.
                diskEnumerationServiceHost = null;
            }
            if (devifServiceHost != null)
            {
                devifServiceHost.Close();
                devifServiceHost = null;
            }
            EventLog.WriteEntry(DASWindowsService.DASWindowsServiceName + " stop", System.DateTime.Now.ToLongTimeString());
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            var reason = changeDescription.Reason;

            if(reason == SessionChangeReason.SessionLogon)
            { 
                if (cls != null)
                {
                    cls.StopUpdateCapacityLed();
                    cls.SetCapacityLed(null);
                    // Clears the LED, then restarts with interval in both positions, so 3600000
                    // replaces the 60000 used in OnStart.
                    cls.StartUpdateCapacityLed(interval, interval);
                }
                EventLog.WriteEntry(DASWindowsService.DASWindowsServiceName + " Session Logon", System.DateTime.Now.ToLongTimeString());
            }
            if (reason == SessionChangeReason.SessionLogoff)
            {
                if (cls != null)
                {
                    cls.StopUpdateCapacityLed();
                    // Updates stay stopped until the next logon or service start; other session
                    // change reasons are ignored.
                    cls.SetCapacityLed(null);
                }
                EventLog.WriteEntry(DASWindowsService.DASWindowsServiceName + " Session Logoff", System.DateTime.Now.ToLongTimeString());
            }
        }
    }
}
