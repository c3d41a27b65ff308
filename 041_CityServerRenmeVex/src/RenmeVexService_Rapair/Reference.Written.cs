// The repair web service's reference that 041's survey assignment (CaseManageOper.pcAassign) calls: the
// messages and the client that no file held beside its contract (RenmeVexService_RapairSoap) and request
// body, written from the calls. SOAP (basic HTTP) at the address of the setting RenmeVexService_Rapair.
using System.Configuration;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CityServer.RenmeVex.RenmeVexService_Rapair
{
    /// <summary>
    /// 分派给维修系统的普查问题
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class PcAssignInfo
    {
        /// <summary>
        /// DataMember Order fixes the sequence in which DataContractSerializer writes the elements.
        /// Changing an Order value or inserting a member moves elements in the SOAP body.
        /// </summary>
        [DataMember(Order = 0)] public string station;//站点
        [DataMember(Order = 1)] public string dept;//反馈单位
        [DataMember(Order = 2)] public string reportor;//反馈人
        [DataMember(Order = 3)] public string reportTime;//反馈时间
        [DataMember(Order = 4)] public string gisLayer;//设施类别
        [DataMember(Order = 5)] public string address;//地址
        [DataMember(Order = 6)] public string type;//措施类型
        [DataMember(Order = 7)] public string whContent;//维护内容
        [DataMember(Order = 8)] public string eventContent;//事件内容
        [DataMember(Order = 9)] public string timely;//处结时限
        [DataMember(Order = 10)] public string assignTime;//派工时间
        [DataMember(Order = 11)] public string liaison;//联系人
        [DataMember(Order = 12)] public string tel;//联系电话
        [DataMember(Order = 13)] public string assignPerson;//派工人
        [DataMember(Order = 14)] public string source;//案件来源
        [DataMember(Order = 15)] public string dealStation;//处理部门
        [DataMember(Order = 16)] public string remark;//备注
        [DataMember(Order = 17)] public string equipChoose;//设施选择
        [DataMember(Order = 18)] public string GisNo;//GIS编号
        [DataMember(Order = 19)] public string pic;//图片
        [DataMember(Order = 20)] public string xy;//坐标
        [DataMember(Order = 21)] public string facilitiesNo;//设施编号
        [DataMember(Order = 22)] public string facilitiesCaliber;//设施口径
    }

    /// <summary>
    /// 维修服务的答复：成功时 statusCode 为新事件的ID
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class Status
    {
        /// <summary>
        /// The empty initial values hold only for instances built with new. DataContractSerializer
        /// creates objects without running field initializers, so a reply that lacks an element
        /// leaves that field null.
        /// </summary>
        [DataMember(Order = 0)] public string statusCode = "";
        [DataMember(Order = 1)] public string errMsg = "";
    }

    /// <summary>
    /// IsWrapped = false means no wrapper element is added: the body member's Name and Namespace
    /// become the outermost element inside the SOAP body.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class HelloWorldRequest
    {
        [MessageBodyMember(Name = "HelloWorld", Namespace = "http://www.gis-vendor.example/civ", Order = 0)]
        public object Body;
    }

    [MessageContract(IsWrapped = false)]
    public class HelloWorldResponse
    {
        [MessageBodyMember(Name = "HelloWorldResponse", Namespace = "http://www.gis-vendor.example/civ", Order = 0)]
        public HelloWorldResponseBody Body;
    }

    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class HelloWorldResponseBody
    {
        /// <summary>
        /// EmitDefaultValue = false leaves the element out when the string is null.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)] public string HelloWorldResult;
    }

    [MessageContract(IsWrapped = false)]
    public class SyncPcAssignInfoRequest
    {
        /// <summary>
        /// The element name SyncPcAssignInfo and the service namespace here are what the service
        /// matches the operation on; renaming either changes the request on the wire.
        /// </summary>
        [MessageBodyMember(Name = "SyncPcAssignInfo", Namespace = "http://www.gis-vendor.example/civ", Order = 0)]
        public SyncPcAssignInfoRequestBody Body;

        public SyncPcAssignInfoRequest() { }

        /// <summary>
        /// The client always uses this constructor, so Body is set before the message is sent.
        /// </summary>
        public SyncPcAssignInfoRequest(SyncPcAssignInfoRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [MessageContract(IsWrapped = false)]
    public class SyncPcAssignInfoResponse
    {
        [MessageBodyMember(Name = "SyncPcAssignInfoResponse", Namespace = "http://www.gis-vendor.example/civ", Order = 0)]
        public SyncPcAssignInfoResponseBody Body;
    }

    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class SyncPcAssignInfoResponseBody
    {
        /// <summary>
        /// When the reply carries no result element, this stays null, and SyncPcAssignInfo then
        /// returns null to its caller.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)] public Status SyncPcAssignInfoResult;
    }

    /// <summary>
    /// 维修服务的客户端，地址取设置 RenmeVexService_Rapair
    /// </summary>
    public class RenmeVexService_RapairSoapClient : ClientBase<RenmeVexService_RapairSoap>
    {
        /// <summary>
        /// Uses a default BasicHttpBinding, so its default message-size and timeout limits apply.
        /// The address is read from appSettings on every construction, and a missing setting makes
        /// the EndpointAddress constructor throw.
        /// </summary>
        public RenmeVexService_RapairSoapClient()
            : base(new BasicHttpBinding(), new EndpointAddress(ConfigurationManager.AppSettings["RenmeVexService_Rapair"]))
        {
        }

        /// <summary>
        /// Packs the four arguments into one request body, sends it through the channel and unwraps
        /// the Status. Transport and SOAP faults come out of the channel call as exceptions. The
        /// method also expects the reply to carry a body.
        /// </summary>
        public Status SyncPcAssignInfo(PcAssignInfo param, string loginName, string station, string userids)
        {
            SyncPcAssignInfoResponse response = Channel.SyncPcAssignInfo(new SyncPcAssignInfoRequest(new SyncPcAssignInfoRequestBody(param, loginName, station, userids)));
            return response.Body.SyncPcAssignInfoResult;
        }
    }
}
