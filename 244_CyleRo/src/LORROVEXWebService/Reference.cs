namespace CyleRo.LORROVEXWebService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.mapgis.com.cn/civ", ConfigurationName="LORROVEXWebService.LORROVEXWebServiceSoap")]
    public interface LORROVEXWebServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.mapgis.com.cn/civ/HelloWorld", ReplyAction="*")]
        CyleRo.LORROVEXWebService.HelloWorldResponse HelloWorld(CyleRo.LORROVEXWebService.HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.mapgis.com.cn/civ/AcceptProject", ReplyAction="*")]
        CyleRo.LORROVEXWebService.AcceptProjectResponse AcceptProject(CyleRo.LORROVEXWebService.AcceptProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.mapgis.com.cn/civ/PayCost", ReplyAction="*")]
        CyleRo.LORROVEXWebService.PayCostResponse PayCost(CyleRo.LORROVEXWebService.PayCostRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.mapgis.com.cn/civ/AllowBuilding", ReplyAction="*")]
        CyleRo.LORROVEXWebService.AllowBuildingResponse AllowBuilding(CyleRo.LORROVEXWebService.AllowBuildingRequest request);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public class AcceptProjectRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CyleRo.LORROVEXWebService.AcceptedInfo acceptInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public CyleRo.LORROVEXWebService.MaterialInfo[] listMaterialInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.DateTime operTime;
        
        public AcceptProjectRequestBody() {
        }
        
        public AcceptProjectRequestBody(CyleRo.LORROVEXWebService.AcceptedInfo acceptInfo, CyleRo.LORROVEXWebService.MaterialInfo[] listMaterialInfo, System.DateTime operTime) {
            this.acceptInfo = acceptInfo;
            this.listMaterialInfo = listMaterialInfo;
            this.operTime = operTime;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public class PayCostRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string AcceptNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Operator;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public CyleRo.LORROVEXWebService.ArrayOfInt listPayIndex;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Remark;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.DateTime OperTime;
        
        public PayCostRequestBody() {
        }
        
        public PayCostRequestBody(string AcceptNo, string Operator, CyleRo.LORROVEXWebService.ArrayOfInt listPayIndex, string Remark, System.DateTime OperTime) {
            this.AcceptNo = AcceptNo;
            this.Operator = Operator;
            this.listPayIndex = listPayIndex;
            this.Remark = Remark;
            this.OperTime = OperTime;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public class AllowBuildingRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ApplyNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public CyleRo.LORROVEXWebService.CustRelationInfo[] listCustRelnfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.DateTime OperTime;

        public AllowBuildingRequestBody() {
        }
        
        public AllowBuildingRequestBody(string ApplyNo, CyleRo.LORROVEXWebService.CustRelationInfo[] listCustRelnfo, System.DateTime OperTime) {
            this.ApplyNo = ApplyNo;
            this.listCustRelnfo = listCustRelnfo;
            this.OperTime = OperTime;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LORROVEXWebServiceSoapClient : System.ServiceModel.ClientBase<CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap>, CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap {

        public LORROVEXWebServiceSoapClient() {
        }
        
        public LORROVEXWebServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LORROVEXWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LORROVEXWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LORROVEXWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyleRo.LORROVEXWebService.HelloWorldResponse CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap.HelloWorld(CyleRo.LORROVEXWebService.HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }

        public string HelloWorld() {
            CyleRo.LORROVEXWebService.HelloWorldRequest inValue = new CyleRo.LORROVEXWebService.HelloWorldRequest();
            inValue.Body = new CyleRo.LORROVEXWebService.HelloWorldRequestBody();
            CyleRo.LORROVEXWebService.HelloWorldResponse retVal = ((CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap)(this)).HelloWorld(inValue);
            return retVal.Body.HelloWorldResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyleRo.LORROVEXWebService.AcceptProjectResponse CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap.AcceptProject(CyleRo.LORROVEXWebService.AcceptProjectRequest request) {
            return base.Channel.AcceptProject(request);
        }

        public CyleRo.LORROVEXWebService.FuncBackInfo AcceptProject(CyleRo.LORROVEXWebService.AcceptedInfo acceptInfo, CyleRo.LORROVEXWebService.MaterialInfo[] listMaterialInfo, System.DateTime operTime) {
            CyleRo.LORROVEXWebService.AcceptProjectRequest inValue = new CyleRo.LORROVEXWebService.AcceptProjectRequest();
            inValue.Body = new CyleRo.LORROVEXWebService.AcceptProjectRequestBody();
            inValue.Body.acceptInfo = acceptInfo;
            inValue.Body.listMaterialInfo = listMaterialInfo;
            inValue.Body.operTime = operTime;
            CyleRo.LORROVEXWebService.AcceptProjectResponse retVal = ((CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap)(this)).AcceptProject(inValue);
            return retVal.Body.AcceptProjectResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyleRo.LORROVEXWebService.PayCostResponse CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap.PayCost(CyleRo.LORROVEXWebService.PayCostRequest request) {
            return base.Channel.PayCost(request);
        }

        public CyleRo.LORROVEXWebService.FuncBackInfo PayCost(string AcceptNo, string Operator, CyleRo.LORROVEXWebService.ArrayOfInt listPayIndex, string Remark, System.DateTime OperTime) {
            CyleRo.LORROVEXWebService.PayCostRequest inValue = new CyleRo.LORROVEXWebService.PayCostRequest();
            inValue.Body = new CyleRo.LORROVEXWebService.PayCostRequestBody();
            inValue.Body.AcceptNo = AcceptNo;
            inValue.Body.Operator = Operator;
            inValue.Body.listPayIndex = listPayIndex;
            inValue.Body.Remark = Remark;
            inValue.Body.OperTime = OperTime;
            CyleRo.LORROVEXWebService.PayCostResponse retVal = ((CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap)(this)).PayCost(inValue);
            return retVal.Body.PayCostResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyleRo.LORROVEXWebService.AllowBuildingResponse CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap.AllowBuilding(CyleRo.LORROVEXWebService.AllowBuildingRequest request) {
            return base.Channel.AllowBuilding(request);
        }

        public CyleRo.LORROVEXWebService.FuncBackInfo AllowBuilding(string ApplyNo, CyleRo.LORROVEXWebService.CustRelationInfo[] listCustRelnfo, System.DateTime OperTime) {
            CyleRo.LORROVEXWebService.AllowBuildingRequest inValue = new CyleRo.LORROVEXWebService.AllowBuildingRequest();
            inValue.Body = new CyleRo.LORROVEXWebService.AllowBuildingRequestBody();
            inValue.Body.ApplyNo = ApplyNo;
            inValue.Body.listCustRelnfo = listCustRelnfo;
            inValue.Body.OperTime = OperTime;
            CyleRo.LORROVEXWebService.AllowBuildingResponse retVal = ((CyleRo.LORROVEXWebService.LORROVEXWebServiceSoap)(this)).AllowBuilding(inValue);
            return retVal.Body.AllowBuildingResult;
        }
    }
}
