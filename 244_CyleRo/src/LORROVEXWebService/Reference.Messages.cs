// The service reference's message types that its client (Reference.cs) uses and no file held: the request and response
// messages of each operation of LORROVEXWebServiceSoap with their bodies, the array of numbers and the answer FuncBackInfo, in the
// form the client's calls and the web service's (152's LORROVEXWebService) operations give them.
namespace CyleRo.LORROVEXWebService {

    /// <summary>
    /// HelloWorld takes no arguments, so its body contract has no members and the body element is
    /// empty.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class HelloWorldRequestBody {
    }

    /// <summary>
    /// IsWrapped=false makes Body itself the SOAP body's element. Its name and the civ namespace
    /// come from the MessageBodyMember attribute, here HelloWorld. Each request and response pair
    /// below is built the same way.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class HelloWorldRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="HelloWorld", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.HelloWorldRequestBody Body;

        public HelloWorldRequest() {
        }

        /// <summary>
        /// The parameterless constructor lets the serializer create the message before it fills
        /// Body. This one builds a request from a ready body in one step.
        /// </summary>
        public HelloWorldRequest(CyleRo.LORROVEXWebService.HelloWorldRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public class HelloWorldResponseBody {

        /// <summary>
        /// EmitDefaultValue=false leaves a null result out of the response. An absent element reads
        /// back as null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string HelloWorldResult;
    }

    /// <summary>
    /// Responses have only the implicit parameterless constructor and are filled by
    /// deserialization.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class HelloWorldResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="HelloWorldResponse", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.HelloWorldResponseBody Body;
    }

    /// <summary>
    /// The body element is AcceptProject. The answer carries a FuncBackInfo rather than a string.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AcceptProjectRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="AcceptProject", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.AcceptProjectRequestBody Body;

        public AcceptProjectRequest() {
        }

        public AcceptProjectRequest(CyleRo.LORROVEXWebService.AcceptProjectRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public class AcceptProjectResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CyleRo.LORROVEXWebService.FuncBackInfo AcceptProjectResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AcceptProjectResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="AcceptProjectResponse", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.AcceptProjectResponseBody Body;
    }

    /// <summary>
    /// PayCost and AllowBuilding follow the same unwrapped request and response shape as
    /// AcceptProject, and each answers a FuncBackInfo.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class PayCostRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PayCost", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.PayCostRequestBody Body;

        public PayCostRequest() {
        }

        public PayCostRequest(CyleRo.LORROVEXWebService.PayCostRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public class PayCostResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CyleRo.LORROVEXWebService.FuncBackInfo PayCostResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class PayCostResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PayCostResponse", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.PayCostResponseBody Body;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AllowBuildingRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="AllowBuilding", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.AllowBuildingRequestBody Body;

        public AllowBuildingRequest() {
        }

        public AllowBuildingRequest(CyleRo.LORROVEXWebService.AllowBuildingRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public class AllowBuildingResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CyleRo.LORROVEXWebService.FuncBackInfo AllowBuildingResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AllowBuildingResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="AllowBuildingResponse", Namespace="http://www.mapgis.com.cn/civ", Order=0)]
        public CyleRo.LORROVEXWebService.AllowBuildingResponseBody Body;
    }

    /// <summary>
    /// Serializes as an ArrayOfInt element with one int child per item in list order. Deriving from
    /// List&lt;int&gt; lets code fill and read it as an ordinary list.
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfInt", Namespace="http://www.mapgis.com.cn/civ", ItemName="int")]
    public class ArrayOfInt : System.Collections.Generic.List<int> {
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="FuncBackInfo", Namespace="http://www.mapgis.com.cn/civ")]
    public class FuncBackInfo {

        /// <summary>
        /// IsRequired=true makes deserialization fail when IsResult is missing, instead of quietly
        /// reading false. The Order values fix IsResult before ErrorMsg in the element sequence.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=0)]
        public bool IsResult { get; set; }

        /// <summary>
        /// A null ErrorMsg is left out of the message, so a successful answer may carry no error
        /// text at all.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ErrorMsg { get; set; }
    }
}
