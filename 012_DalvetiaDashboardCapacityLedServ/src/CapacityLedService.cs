/*
 * Periodically sets a device's capacity LED to show how full its drives are.
 * StartUpdateCapacityLed starts a thread-pool timer whose ticks run CapacityChangeShouldDo, which
 * connects to the device management service through the dependency container if needed and then
 * calls SetCapacityLed. SetCapacityLed reads the summary list, adds up free space over each
 * summary's drive letters, selects that device through the DEVIF wrapper and sends the percent
 * filled. The resolved services stay in fields and are reused on later ticks, and exceptions from
 * connecting or updating are caught and dropped, so a failed tick just waits for the next one.
 */
using System.Threading;
using System.Timers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using Dalvetia.Dashboard.DASServiceWrapper;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
using Dalvetia.Dashboard.DevMngService;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using Dalvetia.Dashboard.DependencyInjection;
using Container = Dalvetia.Dashboard.DependencyInjection.Container;
using Dalvetia.Dashboard.Utils;
using Dalvetia.Dashboard.Utils.ServiceControllerNamespace;

namespace Dalvetia.Dashboard.CapacityLedService
{
    public class CapacityLedService
    {
        private const string Unique = "{13B02C41-6C7E-4B2B-906D-B414FDA91E37}";
        private const int ServiceStartTimeout = 5;
        private const string DasServiceName = "Dalvetia Dashboard Services";
        private const string ServiceControllerParameterName = "serviceName";
        private IDeviceManagementService _deviceManagementService;
        private IDEVIFServiceWrapper _devifServiceWrapper;
        private IServiceController _serviceController;

        /// <summary>
        /// Leaves _deviceManagementService null if the service is not installed, does not start
        /// within ServiceStartTimeout, or any step throws; callers test that field to decide
        /// whether to go on.
        /// </summary>
        private void ConnectToService()
        {
            try
            {
                var assemblyLoader = new AssemblyLoader();
                assemblyLoader.AutoLoad();
                var parameters = new Dictionary<string, object>();
                // The controller is resolved for the named service by passing the name under the
                // serviceName parameter.
                parameters.Add(ServiceControllerParameterName, DasServiceName);
                _serviceController = Container.Instance.Resolve<IServiceController>(parameters);

                if (!_serviceController.GetServiceInstalledStatus())
                {
                    return;
                }

                if (!_serviceController.WaitUntilServiceStart(ServiceStartTimeout))
                {
                    return;
                }
                _deviceManagementService = Container.Instance.Resolve<IDeviceManagementService>();
            }
            catch (Exception)
            {
            }
        }

        private System.Threading.Timer stateTimer;

        /// <summary>
        /// With System.Threading.Timer, duringtime is the delay in milliseconds before the first
        /// tick and interval is the period between ticks; the AutoResetEvent only travels along as
        /// the callback state.
        /// </summary>
        public void StartUpdateCapacityLed(long duringtime, long interval)
        {
            AutoResetEvent autoEvent = new AutoResetEvent(false);

            TimerCallback timerDelegate =
                new TimerCallback(CapacityChangeShouldDo);

            stateTimer = new System.Threading.Timer(timerDelegate,
                                    autoEvent,
                                    duringtime,
                                    interval);

        }

        public void StopUpdateCapacityLed()
        {
            // Disposing the timer stops further ticks from being scheduled, and clearing the field
            // makes a second call do nothing.
            if (stateTimer != null)
            {
                stateTimer.Dispose();
                stateTimer = null;
            }
        }

        private void CapacityChangeShouldDo(Object stateInfo)
        {
            if (_deviceManagementService == null)
            {
                ConnectToService();
            }
            SetCapacityLed(stateInfo);
        }

        /// <summary>
        /// Public, so it can also be called outside the timer; it connects on its own when no
        /// service is held yet.
        /// </summary>
        public void SetCapacityLed(Object stateInfo)
        {
            if (_deviceManagementService == null)
            {
                ConnectToService();
            }

            if (_deviceManagementService == null)
            {
                return;
            }

            try
            {
                ObservableCollection<IDasSummary> dasSummaries = _deviceManagementService.GetDasSummaryList(true);

                string[] driverLetters;
                char[] driverSeperators;
                double share;

                foreach (IDasSummary dasSummary in dasSummaries)
                {
                    // Summaries with no drive letter, with the literal UNKNOWN, or without
                    // capacity LED support are skipped.
                    if (!string.IsNullOrEmpty(dasSummary.DriveLetter) && dasSummary.CapacityLedSupported && !string.Equals(dasSummary.DriveLetter, "UNKNOWN"))
                    {
                        share = 0.0;
                        driverSeperators = new char[] { ' ' };
                        // A value such as "E: F:" splits into "E:" and "F:", and the free bytes of
                        // both drives are added into share.
                        driverLetters = dasSummary.DriveLetter.Split(driverSeperators, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string driveLetter in driverLetters)
                        {
                            if (driveLetter != " ")
                            {
                                var di = new DriveInfo(driveLetter);
                                share = share + di.TotalFreeSpace;
                            }
                        }

                        if (_devifServiceWrapper == null)
                        {
                            _devifServiceWrapper = Container.Instance.Resolve<IDEVIFServiceWrapper>();
                        }

                        // This return ends the whole loop, so no later summary gets its LED
                        // updated either.
                        if (_devifServiceWrapper == null)
                        {
                            return;
                        }

                        // Selecting the device first makes the following status call apply to this
                        // summary's device.
                        _devifServiceWrapper.SetSelected(dasSummary.DeviceID);

                        // For example, Size 500 and share 125 give (500 - 125) * 100 / 500 = 75;
                        // the cast below truncates, so 74.9 would become 74.
                        double percentFilled = (dasSummary.Size - share) * 100 / dasSummary.Size;

                        var capacityledstatus = new CapacityLedStatus();
                        capacityledstatus.LedOn = true;
                        capacityledstatus.PercentFilled = (Int32)percentFilled;
                        _devifServiceWrapper.SetCapacityLedStatus(capacityledstatus);
                    }

                }
            }
            catch (Exception)
            {
            }
        }
    }
}
