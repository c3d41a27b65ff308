namespace CityServer.PelnoRio.HotlineSystemServer {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://127.0.0.1/CallCServiceFB/Service", ConfigurationName="HotlineSystemServer.ccwebsForXJSoap")]
    public interface ccwebsForXJSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://127.0.0.1/CallCServiceFB/Service/setServResult", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string setServResult(string res);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ccwebsForXJSoapClient : System.ServiceModel.ClientBase<ccwebsForXJSoap>, ccwebsForXJSoap {
        
        public ccwebsForXJSoapClient() {
        }
        
        public ccwebsForXJSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ccwebsForXJSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ccwebsForXJSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ccwebsForXJSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string setServResult(string res) {
            return base.Channel.setServResult(res);
        }
    }
}
