/*
 * Declares paired SOAP body contracts. Every request carries one body member: a string named xml,
 * except that uploadImage carries a byte array and main a string array. Every response carries one
 * string named return. Each member sits inside a wrapper element in one shared namespace. The
 * attributes alone fix the wire format, so the WrapperName spellings, the namespace string and the
 * field names must match exactly what the service sends and expects.
 */
namespace CityServer.TZ.TZHotLineWebService
{
    using System.ServiceModel;
    using System.Xml.Serialization;

    // The request and response messages of the hotline web service's proxy (CallServicePortType, HotLineWebService.cs),
    // which the part's service reference names and holds no file of: each wraps its one parameter or its return in
    // the operation's element of the service's namespace, as the proxy's SOAP operations send and read them.
    [MessageContract(WrapperName = "acceptBill", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class acceptBillRequest
    {
        /// <summary>
        /// Order = 0 places this, the only body member, first inside the acceptBill wrapper. The
        /// field name xml becomes the child element's name, so renaming the field changes the wire
        /// format.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "acceptBillResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class acceptBillResponse
    {
        /// <summary>
        /// The @ lets the keyword return serve as a field name. The element read from the
        /// acceptBillResponse wrapper is named return, and its text arrives as one string for the
        /// caller to parse.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "acceptBillToWorkflow", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class acceptBillToWorkflowRequest
    {
        /// <summary>
        /// Because this is a string, any XML markup put here is written as escaped character text
        /// inside the xml element, not as nested elements.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "acceptBillToWorkflowResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class acceptBillToWorkflowResponse
    {
        /// <summary>
        /// With IsNullable = true, a return element marked xsi:nil reads back as null, so callers
        /// of this response must handle a null string.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "addDealMaterial", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addDealMaterialRequest
    {
        /// <summary>
        /// A null xml is still sent, as an empty element marked xsi:nil, rather than being left out
        /// of the addDealMaterial wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "addDealMaterialResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addDealMaterialResponse
    {
        /// <summary>
        /// The child return element is qualified with this namespace. A reply whose element used
        /// another namespace would leave the field unread and null.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "addStopWaterInfos", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addStopWaterInfosRequest
    {
        /// <summary>
        /// This has the same shape as every other request, a single string body member; only
        /// WrapperName sets addStopWaterInfos apart on the wire.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "addStopWaterInfosResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addStopWaterInfosResponse
    {
        /// <summary>
        /// The addStopWaterInfosResponse wrapper name is the request's wrapper name plus Response,
        /// and it must keep that exact spelling and case for the reply to be read.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "addStopWaterInfosNh", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addStopWaterInfosNhRequest
    {
        /// <summary>
        /// This request differs from addStopWaterInfos only in its wrapper element's name; the
        /// payload is the same single xml string.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "addStopWaterInfosNhResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addStopWaterInfosNhResponse
    {
        /// <summary>
        /// An empty return element reads back as an empty string, while one marked xsi:nil reads
        /// back as null, so the two cases give different values.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "addVisitAcceptBill", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addVisitAcceptBillRequest
    {
        /// <summary>
        /// Public fields, not properties, carry the body, because the message contract and
        /// XmlSerializer both read public fields directly.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "addVisitAcceptBillResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addVisitAcceptBillResponse
    {
        /// <summary>
        /// Reply for addVisitAcceptBill: the single return string is the whole of what the proxy
        /// gets back from the call.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "addmaterial", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addmaterialRequest
    {
        /// <summary>
        /// addmaterial is all lower case, unlike addDealMaterial. XML names are case-sensitive, so
        /// the wrapper spelling must stay exactly as written.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "addmaterialResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class addmaterialResponse
    {
        /// <summary>
        /// With only one body member, Order = 0 only makes it first; a second member would need a
        /// higher Order to follow it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "backAcceptBill", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class backAcceptBillRequest
    {
        /// <summary>
        /// This class never inspects the payload: whatever text the caller builds for
        /// backAcceptBill becomes the xml element's content.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "backAcceptBillResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class backAcceptBillResponse
    {
        /// <summary>
        /// IsWrapped = true means the return element never stands alone in the body; it is always
        /// read from inside the backAcceptBillResponse element.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "backDealAcceptBillPublic", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class backDealAcceptBillPublicRequest
    {
        /// <summary>
        /// backDealAcceptBillPublic and dealAcceptBillPublic carry the same single string; only
        /// their wrapper element names differ.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "backDealAcceptBillPublicResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class backDealAcceptBillPublicResponse
    {
        /// <summary>
        /// A reply that lacks the return child leaves this field at its default, null.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "dealAcceptBill", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class dealAcceptBillRequest
    {
        /// <summary>
        /// The xml string is the entire content of the dealAcceptBill wrapper; nothing else travels
        /// in the request body.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "dealAcceptBillResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class dealAcceptBillResponse
    {
        /// <summary>
        /// Like every response here, the reply is plain text. Any structure inside it must be
        /// parsed by the caller after deserialization.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "dealAcceptBillPublic", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class dealAcceptBillPublicRequest
    {
        /// <summary>
        /// Every message here repeats the same namespace string, so changing it in one class
        /// affects only that one operation's messages.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "dealAcceptBillPublicResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class dealAcceptBillPublicResponse
    {
        /// <summary>
        /// The element name return comes from the field's name without the @, which serialization
        /// treats as absent.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "delayApprovalBill", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class delayApprovalBillRequest
    {
        /// <summary>
        /// XmlElement sets only nullability here; the element name still comes from the field name
        /// xml.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "delayApprovalBillResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class delayApprovalBillResponse
    {
        /// <summary>
        /// A null reply value appears here only when the service marks return as nil or leaves it
        /// out; otherwise a string, possibly empty, arrives.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "deleteDealMaterial", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class deleteDealMaterialRequest
    {
        /// <summary>
        /// Only members marked MessageBodyMember go into the body, so a field added to this partial
        /// class without that attribute is not sent.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "deleteDealMaterialResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class deleteDealMaterialResponse
    {
        /// <summary>
        /// A reply wrapper named anything other than deleteDealMaterialResponse would not fill this
        /// field.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "deliveryBillToOtherDept", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class deliveryBillToOtherDeptRequest
    {
        /// <summary>
        /// Nothing here checks or shapes the content of xml before deliveryBillToOtherDept sends
        /// it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "deliveryBillToOtherDeptResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class deliveryBillToOtherDeptResponse
    {
        /// <summary>
        /// The reply text is handed over unchanged, apart from the unescaping of any XML entities
        /// in it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "getBillInfo", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillInfoRequest
    {
        /// <summary>
        /// The getBillInfo request's whole input is one string; there are no separate typed
        /// parameters in the body.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "getBillInfoResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillInfoResponse
    {
        /// <summary>
        /// The return string carries getBillInfo's reply exactly as the element's text content.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "getBillInfoPublic", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillInfoPublicRequest
    {
        /// <summary>
        /// getBillInfoPublic has the same shape as getBillInfo; only the wrapper element names tell
        /// the two apart.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "getBillInfoPublicResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillInfoPublicResponse
    {
        /// <summary>
        /// As with every response, the single member uses Order 0 and the shared namespace.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "getBillList", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillListRequest
    {
        /// <summary>
        /// For the getBillList request, any filter text the caller supplies travels inside this one
        /// string.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "getBillListResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillListResponse
    {
        /// <summary>
        /// The reply is one string, not a typed list; splitting it into entries is left to the
        /// caller.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "getBillStatus", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillStatusRequest
    {
        /// <summary>
        /// getBillStatus takes the same single xml member, qualified in the shared namespace.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "getBillStatusResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getBillStatusResponse
    {
        /// <summary>
        /// The status reply is a bare string; its content is not interpreted here.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "getStopWaterInfos", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getStopWaterInfosRequest
    {
        /// <summary>
        /// getStopWaterInfos and getStopWaterInfosNh send identical body shapes under different
        /// wrapper names.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "getStopWaterInfosResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getStopWaterInfosResponse
    {
        /// <summary>
        /// A nil return reads back as null, so callers must check for null before parsing.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "getStopWaterInfosNh", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getStopWaterInfosNhRequest
    {
        /// <summary>
        /// This is the Nh variant: the same single xml body member, under the getStopWaterInfosNh
        /// wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "getStopWaterInfosNhResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getStopWaterInfosNhResponse
    {
        /// <summary>
        /// The reply wrapper's name must be spelled getStopWaterInfosNhResponse exactly, Nh
        /// included, to be matched.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "getStr", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getStrRequest
    {
        /// <summary>
        /// getStr takes the same one-string body as the other requests.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "getStrResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class getStrResponse
    {
        /// <summary>
        /// getStr's reply is a plain string read from the return element.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "repairAcceptBillPublic", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class repairAcceptBillPublicRequest
    {
        /// <summary>
        /// repairAcceptBillPublic's request follows the shared pattern of one nullable string at
        /// Order 0.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "repairAcceptBillPublicResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class repairAcceptBillPublicResponse
    {
        /// <summary>
        /// The wrapper for this reply is repairAcceptBillPublicResponse, qualified in the shared
        /// namespace.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "updateBill", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class updateBillRequest
    {
        /// <summary>
        /// The updateBill request carries its whole input as one escaped text value.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "updateBillResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class updateBillResponse
    {
        /// <summary>
        /// The updateBill reply is a single return string, empty or null when the service sends it
        /// so.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "updateBillPublic", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class updateBillPublicRequest
    {
        /// <summary>
        /// updateBillPublic has the same shape as updateBill; only the wrapper element names
        /// differ.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "updateBillPublicResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class updateBillPublicResponse
    {
        /// <summary>
        /// Like every reply here, this reads one string from the return element.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "uploadImage", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class uploadImageRequest
    {
        /// <summary>
        /// XmlSerializer writes a byte[] as base64 text in the bytearr element, so the image grows
        /// by a third on the wire: 3 bytes become 4 characters, and 300 KB becomes about 400 KB.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public byte[] bytearr;
    }
    [MessageContract(WrapperName = "uploadImageResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class uploadImageResponse
    {
        /// <summary>
        /// The reply to an upload is a plain return string, the same shape as every other response.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "uselessAcceptBill", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class uselessAcceptBillRequest
    {
        /// <summary>
        /// uselessAcceptBill's request follows the same single xml member pattern.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string xml;
    }
    [MessageContract(WrapperName = "uselessAcceptBillResponse", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class uselessAcceptBillResponse
    {
        /// <summary>
        /// This reply is read from the uselessAcceptBillResponse wrapper, like the other responses.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string @return;
    }
    [MessageContract(WrapperName = "main", WrapperNamespace = "http://service.webservice.com", IsWrapped = true)]
    public partial class MainRequest
    {
        /// <summary>
        /// XmlElement on a string array writes each item as its own args element directly inside
        /// the main wrapper, with no enclosing array element, so two items give two args elements.
        /// The class name MainRequest never reaches the wire; only WrapperName does.
        /// </summary>
        [MessageBodyMember(Namespace = "http://service.webservice.com", Order = 0)]
        [XmlElement(IsNullable = true)]
        public string[] args;
    }

}
