/*
 * Wraps one duplex DEVIF service proxy behind IDEVIFServiceWrapper and forwards every service
 * operation to that proxy under a single lock, so concurrent callers reach the session one at a
 * time. Service callbacks travel from the proxy's InstanceContext into a DEVIFServiceCallback
 * object. This class relays that object's OnCallback event as its own Callback event. The proxy
 * and the callback wiring are built once in the constructor and kept for the wrapper's lifetime.
 */
using System;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
using CallbackData = Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.CallbackData;
using LedStatus = Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.LedStatus;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    public class DEVIFServiceWrapper : IDEVIFServiceWrapper
    {
        private readonly IDEVIFService _devifSrv;
        /// <summary>
        /// Guards _devifSrv, and each method holds it for the whole remote call, so a slow call
        /// blocks every other caller until it returns.
        /// </summary>
        private readonly object _devIfSrvLocker = new object();
        public DEVIFServiceWrapper()
        {
            // The relay handler is attached before the proxy is created, so it is in place before
            // any callback can be delivered.
            DEVIFServiceCallback devifSrvCallback = new DEVIFServiceCallback();
            devifSrvCallback.OnCallback += DEVIFServiceCallback_OnCallback;
            System.ServiceModel.InstanceContext instanceContext = new System.ServiceModel.InstanceContext(devifSrvCallback);
            _devifSrv = new DEVIFServiceClient(instanceContext);
        }
        /// <summary>
        /// Raised once per service callback; handlers run on a WCF thread and do not take
        /// _devIfSrvLocker.
        /// </summary>
        public event EventHandler<DEVIFServiceClientEventArgs> Callback;

        /// <summary>
        /// Passes the original sender through, so handlers see the DEVIFServiceCallback instance as
        /// sender, not this wrapper.
        /// </summary>
        private void DEVIFServiceCallback_OnCallback(object sender, DEVIFServiceClientEventArgs e)
        {
            if (Callback != null)
            {
                Callback(sender, e);
            }
        }

        public bool SetLedStatus(LedStatus ledStatus)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.SetLedStatus(ledStatus);
            }
        }

        public LedStatus GetLedStatus()
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.GetLedStatus();
            }
        }

        /// <summary>
        /// getDefaultValue is passed through unchanged, and the result is whatever the service
        /// returns, which can include Unknown (-2) or Never (-1).
        /// </summary>
        public DiskPowerState GetPowerState(string deviceId, bool getDefaultValue)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.GetPowerState(deviceId, getDefaultValue);
            }
        }

        public DiskPowerState GetSelectedDevicePowerSettings(bool getDefaultValue)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.GetSelectedDevicePowerSettings(getDefaultValue);
            }
        }

        public bool SetPowerState(DiskPowerState diskPowerState)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.SetPowerState(diskPowerState);
            }
        }

        public DeviceInfo GetDeviceInfo(string deviceId)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.GetDeviceInfo(deviceId);
            }
        }

        public bool SendDiagnostic(DeviceDiagnostic deviceDiagnostic)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.SendDiagnostic(deviceDiagnostic);
            }
        }

        public DeviceDiagnosticStatus PullDiagnosticStatus(DeviceDiagnostic deviceDiagnostic)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.PullDiagnosticStatus(deviceDiagnostic);
            }
        }

        public bool SetSelected(string deviceId)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.SetSelected(deviceId);
            }
        }

        public LedStatus GetCapacityLedStatus()
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.GetCapacityLedStatus();
            }
        }

        public bool SetCapacityLedStatus(CapacityLedStatus capacityLedStatus)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.SetCapacityLedStatus(capacityLedStatus);
            }
        }

        /// <summary>
        /// percentFilled is forwarded exactly as given.
        /// </summary>
        public bool RefreshDeviceCapacityLedStatus(string deviceId, int percentFilled)
        {
            lock (_devIfSrvLocker)
            {
                return _devifSrv.RefreshDeviceCapacityLedStatus(deviceId, percentFilled);
            }
        }
    }
}
