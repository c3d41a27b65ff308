namespace MelsaRio.SH3HHotInterfaceV2_New {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SH3HHotInterfaceSoapClient : System.ServiceModel.ClientBase<MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap>, MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap {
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
        MelsaRio.SH3HHotInterfaceV2_New.HelloWorldResponse MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap.HelloWorld(MelsaRio.SH3HHotInterfaceV2_New.HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        public string HelloWorld() {
            MelsaRio.SH3HHotInterfaceV2_New.HelloWorldRequest inValue = new MelsaRio.SH3HHotInterfaceV2_New.HelloWorldRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2_New.HelloWorldRequestBody();
            MelsaRio.SH3HHotInterfaceV2_New.HelloWorldResponse retVal = ((MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap)(this)).HelloWorld(inValue);
            return retVal.Body.HelloWorldResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2_New.CommunicationResponse MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap.Communication(MelsaRio.SH3HHotInterfaceV2_New.CommunicationRequest request) {
            return base.Channel.Communication(request);
        }
        
        public string Communication() {
            MelsaRio.SH3HHotInterfaceV2_New.CommunicationRequest inValue = new MelsaRio.SH3HHotInterfaceV2_New.CommunicationRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2_New.CommunicationRequestBody();
            MelsaRio.SH3HHotInterfaceV2_New.CommunicationResponse retVal = ((MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap)(this)).Communication(inValue);
            return retVal.Body.CommunicationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2_New.ConditionConfirmationResponse MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap.ConditionConfirmation(MelsaRio.SH3HHotInterfaceV2_New.ConditionConfirmationRequest request) {
            return base.Channel.ConditionConfirmation(request);
        }
        
        public string ConditionConfirmation(string WinServiceKey) {
            MelsaRio.SH3HHotInterfaceV2_New.ConditionConfirmationRequest inValue = new MelsaRio.SH3HHotInterfaceV2_New.ConditionConfirmationRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2_New.ConditionConfirmationRequestBody();
            inValue.Body.WinServiceKey = WinServiceKey;
            MelsaRio.SH3HHotInterfaceV2_New.ConditionConfirmationResponse retVal = ((MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap)(this)).ConditionConfirmation(inValue);
            return retVal.Body.ConditionConfirmationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2_New.GetZZInfoResponse MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap.GetZZInfo(MelsaRio.SH3HHotInterfaceV2_New.GetZZInfoRequest request) {
            return base.Channel.GetZZInfo(request);
        }
        
        public bool GetZZInfo(MelsaRio.SH3HHotInterfaceV2_New.BackInfo hotZZInfo) {
            MelsaRio.SH3HHotInterfaceV2_New.GetZZInfoRequest inValue = new MelsaRio.SH3HHotInterfaceV2_New.GetZZInfoRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2_New.GetZZInfoRequestBody();
            inValue.Body.hotZZInfo = hotZZInfo;
            MelsaRio.SH3HHotInterfaceV2_New.GetZZInfoResponse retVal = ((MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap)(this)).GetZZInfo(inValue);
            return retVal.Body.GetZZInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2_New.GetFinishInfoResponse MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap.GetFinishInfo(MelsaRio.SH3HHotInterfaceV2_New.GetFinishInfoRequest request) {
            return base.Channel.GetFinishInfo(request);
        }
        
        public bool GetFinishInfo(MelsaRio.SH3HHotInterfaceV2_New.FinishInfo finishinfo) {
            MelsaRio.SH3HHotInterfaceV2_New.GetFinishInfoRequest inValue = new MelsaRio.SH3HHotInterfaceV2_New.GetFinishInfoRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2_New.GetFinishInfoRequestBody();
            inValue.Body.finishinfo = finishinfo;
            MelsaRio.SH3HHotInterfaceV2_New.GetFinishInfoResponse retVal = ((MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap)(this)).GetFinishInfo(inValue);
            return retVal.Body.GetFinishInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2_New.PostFiltByCustomserviceidResponse MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap.PostFiltByCustomserviceid(MelsaRio.SH3HHotInterfaceV2_New.PostFiltByCustomserviceidRequest request) {
            return base.Channel.PostFiltByCustomserviceid(request);
        }
        
        public MelsaRio.SH3HHotInterfaceV2_New.FuncBackInfo PostFiltByCustomserviceid() {
            MelsaRio.SH3HHotInterfaceV2_New.PostFiltByCustomserviceidRequest inValue = new MelsaRio.SH3HHotInterfaceV2_New.PostFiltByCustomserviceidRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2_New.PostFiltByCustomserviceidRequestBody();
            MelsaRio.SH3HHotInterfaceV2_New.PostFiltByCustomserviceidResponse retVal = ((MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap)(this)).PostFiltByCustomserviceid(inValue);
            return retVal.Body.PostFiltByCustomserviceidResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MelsaRio.SH3HHotInterfaceV2_New.GetFilesBySerialNumberResponse MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap.GetFilesBySerialNumber(MelsaRio.SH3HHotInterfaceV2_New.GetFilesBySerialNumberRequest request) {
            return base.Channel.GetFilesBySerialNumber(request);
        }
        
        public MelsaRio.SH3HHotInterfaceV2_New.FuncBackFileInfo GetFilesBySerialNumber(string SerialNumber) {
            MelsaRio.SH3HHotInterfaceV2_New.GetFilesBySerialNumberRequest inValue = new MelsaRio.SH3HHotInterfaceV2_New.GetFilesBySerialNumberRequest();
            inValue.Body = new MelsaRio.SH3HHotInterfaceV2_New.GetFilesBySerialNumberRequestBody();
            inValue.Body.SerialNumber = SerialNumber;
            MelsaRio.SH3HHotInterfaceV2_New.GetFilesBySerialNumberResponse retVal = ((MelsaRio.SH3HHotInterfaceV2_New.SH3HHotInterfaceSoap)(this)).GetFilesBySerialNumber(inValue);
            return retVal.Body.GetFilesBySerialNumberResult;
        }
    }
}
