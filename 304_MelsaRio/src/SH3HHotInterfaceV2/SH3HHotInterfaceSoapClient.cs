#pragma warning disable 1591

namespace MelsaRio.SH3HHotInterfaceV2 {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SH3HHotInterfaceSoapClient : System.ServiceModel.ClientBase<MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap>, MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap {
        
        public SH3HHotInterfaceSoapClient() {
        }
        
        public SH3HHotInterfaceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SH3HHotInterfaceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SH3HHotInterfaceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SH3HHotInterfaceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2.HelloWorldResponse MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap.HelloWorld(MelsaRio.SH3HHotInterfaceV2.HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        public string HelloWorld() {
            MelsaRio.SH3HHotInterfaceV2.HelloWorldRequest inValue = new MelsaRio.SH3HHotInterfaceV2.HelloWorldRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2.HelloWorldRequestBody();
            MelsaRio.SH3HHotInterfaceV2.HelloWorldResponse retVal = ((MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap)(this)).HelloWorld(inValue);
            return retVal.Body.HelloWorldResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2.CommunicationResponse MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap.Communication(MelsaRio.SH3HHotInterfaceV2.CommunicationRequest request) {
            return base.Channel.Communication(request);
        }
        
        public string Communication() {
            MelsaRio.SH3HHotInterfaceV2.CommunicationRequest inValue = new MelsaRio.SH3HHotInterfaceV2.CommunicationRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2.CommunicationRequestBody();
            MelsaRio.SH3HHotInterfaceV2.CommunicationResponse retVal = ((MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap)(this)).Communication(inValue);
            return retVal.Body.CommunicationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2.ConditionConfirmationResponse MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap.ConditionConfirmation(MelsaRio.SH3HHotInterfaceV2.ConditionConfirmationRequest request) {
            return base.Channel.ConditionConfirmation(request);
        }
        
        public string ConditionConfirmation(string WinServiceKey) {
            MelsaRio.SH3HHotInterfaceV2.ConditionConfirmationRequest inValue = new MelsaRio.SH3HHotInterfaceV2.ConditionConfirmationRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2.ConditionConfirmationRequestBody();
            inValue.Body.WinServiceKey = WinServiceKey;
            MelsaRio.SH3HHotInterfaceV2.ConditionConfirmationResponse retVal = ((MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap)(this)).ConditionConfirmation(inValue);
            return retVal.Body.ConditionConfirmationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2.GetZZInfoResponse MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap.GetZZInfo(MelsaRio.SH3HHotInterfaceV2.GetZZInfoRequest request) {
            return base.Channel.GetZZInfo(request);
        }
        
        public bool GetZZInfo(MelsaRio.SH3HHotInterfaceV2.BackInfo hotZZInfo) {
            MelsaRio.SH3HHotInterfaceV2.GetZZInfoRequest inValue = new MelsaRio.SH3HHotInterfaceV2.GetZZInfoRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2.GetZZInfoRequestBody();
            inValue.Body.hotZZInfo = hotZZInfo;
            MelsaRio.SH3HHotInterfaceV2.GetZZInfoResponse retVal = ((MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap)(this)).GetZZInfo(inValue);
            return retVal.Body.GetZZInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2.GetDelayInfoResponse MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap.GetDelayInfo(MelsaRio.SH3HHotInterfaceV2.GetDelayInfoRequest request) {
            return base.Channel.GetDelayInfo(request);
        }
        
        public bool GetDelayInfo(MelsaRio.SH3HHotInterfaceV2.HotDelayInfo hotDelayInfo) {
            MelsaRio.SH3HHotInterfaceV2.GetDelayInfoRequest inValue = new MelsaRio.SH3HHotInterfaceV2.GetDelayInfoRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2.GetDelayInfoRequestBody();
            inValue.Body.hotDelayInfo = hotDelayInfo;
            MelsaRio.SH3HHotInterfaceV2.GetDelayInfoResponse retVal = ((MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap)(this)).GetDelayInfo(inValue);
            return retVal.Body.GetDelayInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2.GetFinishInfoResponse MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap.GetFinishInfo(MelsaRio.SH3HHotInterfaceV2.GetFinishInfoRequest request) {
            return base.Channel.GetFinishInfo(request);
        }
        
        public bool GetFinishInfo(MelsaRio.SH3HHotInterfaceV2.FinishInfo finishinfo) {
            MelsaRio.SH3HHotInterfaceV2.GetFinishInfoRequest inValue = new MelsaRio.SH3HHotInterfaceV2.GetFinishInfoRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2.GetFinishInfoRequestBody();
            inValue.Body.finishinfo = finishinfo;
            MelsaRio.SH3HHotInterfaceV2.GetFinishInfoResponse retVal = ((MelsaRio.SH3HHotInterfaceV2.SH3HHotInterfaceSoap)(this)).GetFinishInfo(inValue);
            return retVal.Body.GetFinishInfoResult;
        }
    }
}

#pragma warning restore 1591
