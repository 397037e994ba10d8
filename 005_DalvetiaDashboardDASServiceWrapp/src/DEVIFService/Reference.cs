namespace Dalvetia.Dashboard.DASServiceWrapper.DEVIFService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskPowerState", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DEVIFService")]
    public enum DiskPowerState {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = -2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Never = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThreeMinutes = 180,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FourMinutes = 240,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FiveMinutes = 300,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenMinutes = 600,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FifteenMinutes = 900,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThirtyMinutes = 1800,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OneHour = 3600,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TwoHours = 7200,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThreeHours = 10800,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FourHours = 14400,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FiveHours = 18000,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DEVIFService.IDEVIFService", CallbackContract=typeof(IDEVIFServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IDEVIFService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/SetLedStatus", ReplyAction="http://tempuri.org/IDEVIFService/SetLedStatusResponse")]
        bool SetLedStatus(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.LedStatus ledStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/GetLedStatus", ReplyAction="http://tempuri.org/IDEVIFService/GetLedStatusResponse")]
        Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.LedStatus GetLedStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/GetPowerState", ReplyAction="http://tempuri.org/IDEVIFService/GetPowerStateResponse")]
        Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DiskPowerState GetPowerState(string deviceId, bool getDefaultValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/GetSelectedDevicePowerSettings", ReplyAction="http://tempuri.org/IDEVIFService/GetSelectedDevicePowerSettingsResponse")]
        Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DiskPowerState GetSelectedDevicePowerSettings(bool getDefaultValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/SetPowerState", ReplyAction="http://tempuri.org/IDEVIFService/SetPowerStateResponse")]
        bool SetPowerState(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DiskPowerState diskPowerState);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/GetDeviceInfo", ReplyAction="http://tempuri.org/IDEVIFService/GetDeviceInfoResponse")]
        Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceInfo GetDeviceInfo(string deviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/SendDiagnostic", ReplyAction="http://tempuri.org/IDEVIFService/SendDiagnosticResponse")]
        bool SendDiagnostic(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceDiagnostic deviceDiagnostic);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/PullDiagnosticStatus", ReplyAction="http://tempuri.org/IDEVIFService/PullDiagnosticStatusResponse")]
        Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceDiagnosticStatus PullDiagnosticStatus(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.DeviceDiagnostic deviceDiagnostic);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/SetSelected", ReplyAction="http://tempuri.org/IDEVIFService/SetSelectedResponse")]
        bool SetSelected(string deviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/GetCapacityLedStatus", ReplyAction="http://tempuri.org/IDEVIFService/GetCapacityLedStatusResponse")]
        Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.LedStatus GetCapacityLedStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/SetCapacityLedStatus", ReplyAction="http://tempuri.org/IDEVIFService/SetCapacityLedStatusResponse")]
        bool SetCapacityLedStatus(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.CapacityLedStatus capacityLedStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDEVIFService/RefreshDeviceCapacityLedStatus", ReplyAction="http://tempuri.org/IDEVIFService/RefreshDeviceCapacityLedStatusResponse")]
        bool RefreshDeviceCapacityLedStatus(string deviceId, int percentFilled);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IDEVIFServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IDEVIFService/OnCallback")]
        void OnCallback(Dalvetia.Dashboard.DASServiceWrapper.DEVIFService.CallbackData data);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedStatus", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DEVIFService")]
    public enum LedStatus {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off = 0,
    }
}
