namespace Dalvetia.Dashboard.DalvetiaWifiService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceInformation", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    [System.SerializableAttribute()]
    public class WifiDeviceInformation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_modelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Dalvetia.Dashboard.DalvetiaWifiService.WifiDeviceState device_stateField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string device_id {
            get {
                return this.device_idField;
            }
            set {
                if ((object.ReferenceEquals(this.device_idField, value) != true)) {
                    this.device_idField = value;
                    this.RaisePropertyChanged("device_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string device_model {
            get {
                return this.device_modelField;
            }
            set {
                if ((object.ReferenceEquals(this.device_modelField, value) != true)) {
                    this.device_modelField = value;
                    this.RaisePropertyChanged("device_model");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Dalvetia.Dashboard.DalvetiaWifiService.WifiDeviceState device_state {
            get {
                return this.device_stateField;
            }
            set {
                if ((this.device_stateField.Equals(value) != true)) {
                    this.device_stateField = value;
                    this.RaisePropertyChanged("device_state");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace Dalvetia.Dashboard.DalvetiaWifiService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WifiControlServiceClient : System.ServiceModel.DuplexClientBase<Dalvetia.Dashboard.DalvetiaWifiService.IWifiControlService>, Dalvetia.Dashboard.DalvetiaWifiService.IWifiControlService {
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public string GetConnnectionString() {
            return base.Channel.GetConnnectionString();
        }
        
        public void SetCurrentRunningAccount(string account) {
            base.Channel.SetCurrentRunningAccount(account);
        }
        
        public void SetTargetPath(string targetPath) {
            base.Channel.SetTargetPath(targetPath);
        }
        
        public void SetTargetPathAndSerialNum(string targetPath, string dasSerialNum, int status) {
            base.Channel.SetTargetPathAndSerialNum(targetPath, dasSerialNum, status);
        }
        
        public string GetTargetPath() {
            return base.Channel.GetTargetPath();
        }
        
        public string GetDasSerialNum() {
            return base.Channel.GetDasSerialNum();
        }
        
        public void StartMovingBackups() {
            base.Channel.StartMovingBackups();
        }
        
        public void StopMovingBackups() {
            base.Channel.StopMovingBackups();
        }
        
        public Dalvetia.Dashboard.DalvetiaWifiService.WifiDeviceInformation[] GetConnectedDevices() {
            return base.Channel.GetConnectedDevices();
        }
        
        public Dalvetia.Dashboard.DalvetiaWifiService.WifiDeviceState GetDeviceState(string deviceId, string deviceModelName) {
            return base.Channel.GetDeviceState(deviceId, deviceModelName);
        }
        
        public void AddServicePortToWinFireWall() {
            base.Channel.AddServicePortToWinFireWall();
        }
        
        public void SetDalvetiaToken(string token, string dalvetiaServiceAddress, string accountEmail, string timeout) {
            base.Channel.SetDalvetiaToken(token, dalvetiaServiceAddress, accountEmail, timeout);
        }
        
        public void ClearDalvetiaToken() {
            base.Channel.ClearDalvetiaToken();
        }
        
        public void SetDeviceXml(string deviceXMLpath) {
            base.Channel.SetDeviceXml(deviceXMLpath);
        }
    }
}
