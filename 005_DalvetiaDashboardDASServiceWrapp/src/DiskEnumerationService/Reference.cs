namespace Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DiskEnumerationService.IDiskEnumerationService", CallbackContract=typeof(IDiskEnumerationServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IDiskEnumerationService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDiskEnumerationService/GetAllExternalDas", ReplyAction="http://tempuri.org/IDiskEnumerationService/GetAllExternalDasResponse")]
        System.Collections.Generic.List<Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService.DasBasicPart> GetAllExternalDas();
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IDiskEnumerationServiceCallback {
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IDiskEnumerationService/RemovableDiskAddedCallback")]
        void RemovableDiskAddedCallback(Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService.DasBasicPart disk);

        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IDiskEnumerationService/RemovableDiskRemovedCallback")]
        void RemovableDiskRemovedCallback(Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService.DasBasicPart disk);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DiskEnumerationServiceClient : System.ServiceModel.DuplexClientBase<Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService.IDiskEnumerationService>, Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService.IDiskEnumerationService {
        
        public DiskEnumerationServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public DiskEnumerationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public DiskEnumerationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public DiskEnumerationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public DiskEnumerationServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public System.Collections.Generic.List<Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService.DasBasicPart> GetAllExternalDas() {
            return base.Channel.GetAllExternalDas();
        }
    }
}
