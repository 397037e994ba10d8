/*
 * Carries the dashboard's LED, capacity-LED, disk power, device info, selection and diagnostic
 * calls to the DEVIF service over a duplex WCF channel. Each operation method passes its arguments
 * unchanged to base.Channel, the proxy that DuplexClientBase builds around the callback instance
 * context, and returns the service's answer as it is. Faults and timeouts on the channel therefore
 * reach the caller as exceptions.
 */
namespace Dalvetia.Dashboard.DASServiceWrapper.DEVIFService {
    /// <summary>
    /// The duplex client of the DEVIF service, on the endpoint of the program's config for the
    /// contract DEVIFService.IDEVIFService.
    /// </summary>
    public class DEVIFServiceClient : System.ServiceModel.DuplexClientBase<Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.IDEVIFService>, Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.IDEVIFService {
        
        /// <summary>
        /// callbackInstance wraps the object that receives the service's calls back to the client,
        /// and DuplexClientBase needs it to build the channel.
        /// </summary>
        public DEVIFServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        /// <summary>
        /// The first call through Channel opens the client's channel if the caller has not opened
        /// it.
        /// </summary>
        public bool SetLedStatus(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.LedStatus ledStatus) {
            return base.Channel.SetLedStatus(ledStatus);
        }
        
        public Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.LedStatus GetLedStatus() {
            return base.Channel.GetLedStatus();
        }
        
        /// <summary>
        /// getDefaultValue is passed through as given, and this client adds no defaulting of its
        /// own.
        /// </summary>
        public Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DiskPowerState GetPowerState(string deviceId, bool getDefaultValue) {
            return base.Channel.GetPowerState(deviceId, getDefaultValue);
        }
        
        public Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DiskPowerState GetSelectedDevicePowerSettings(bool getDefaultValue) {
            return base.Channel.GetSelectedDevicePowerSettings(getDefaultValue);
        }
        
        public bool SetPowerState(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DiskPowerState diskPowerState) {
            return base.Channel.SetPowerState(diskPowerState);
        }
        
        public Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceInfo GetDeviceInfo(string deviceId) {
            return base.Channel.GetDeviceInfo(deviceId);
        }
        
        public bool SendDiagnostic(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceDiagnostic deviceDiagnostic) {
            return base.Channel.SendDiagnostic(deviceDiagnostic);
        }
        
        /// <summary>
        /// The client keeps no fields between calls, so the caller must hold the DeviceDiagnostic
        /// it gave SendDiagnostic and pass it here.
        /// </summary>
        public Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceDiagnosticStatus PullDiagnosticStatus(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceDiagnostic deviceDiagnostic) {
            return base.Channel.PullDiagnosticStatus(deviceDiagnostic);
        }
        
        public bool SetSelected(string deviceId) {
            return base.Channel.SetSelected(deviceId);
        }
        
        public Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.LedStatus GetCapacityLedStatus() {
            return base.Channel.GetCapacityLedStatus();
        }
        
        public bool SetCapacityLedStatus(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.CapacityLedStatus capacityLedStatus) {
            return base.Channel.SetCapacityLedStatus(capacityLedStatus);
        }
        
        /// <summary>
        /// percentFilled is sent unchecked, so any range rule lies with the service.
        /// </summary>
        public bool RefreshDeviceCapacityLedStatus(string deviceId, int percentFilled) {
            return base.Channel.RefreshDeviceCapacityLedStatus(deviceId, percentFilled);
        }
    }
}
