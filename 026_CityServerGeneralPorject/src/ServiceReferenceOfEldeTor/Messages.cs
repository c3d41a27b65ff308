// The request and response messages of the workflow web service's operations that Reference.cs uses and does not
// hold, written from the client's calls: each request carries the parameters its wrapper sets, each response the
// value its wrapper returns; IOException is the fault type the operations name.
namespace CityServer.GeneralPorject.ServiceReferenceOfEldeTor {
    public partial class WorkFlowService {
    }

    public partial class DeptNoService {
    }

    public partial class setWorkFlowService {
        /// <summary>
        /// Holds a reference to a WorkFlowService object, a class that declares no members in this
        /// namespace. setWorkFlowService has no constructor or initializer, so the field is null
        /// until a caller assigns it.
        /// </summary>
        public WorkFlowService workFlowService;
    }

    public partial class setDeptNoService {
        /// <summary>
        /// Same shape as setWorkFlowService: one public reference field, null until it is assigned.
        /// </summary>
        public DeptNoService deptNoService;
    }

    public partial class IOException {
        /// <summary>
        /// The fault's text is carried as a plain field. The class shares its name with
        /// System.IO.IOException. A file that imports both this namespace and System.IO must
        /// therefore qualify the name, or the bare reference is ambiguous and will not compile.
        /// </summary>
        public string message;
    }

    public partial class getCheckMeterRequest {
        /// <summary>
        /// Every request class here is a bag of public fields with no constructor, validation or
        /// defaults. A string field the caller does not set stays null, and nothing in these
        /// classes rejects an empty or null value before it is sent.
        /// </summary>
        public string data;
    }

    public partial class getCheckMeterResponse {
        /// <summary>
        /// The @ prefix is needed because return is a C# keyword; the field's real name is return,
        /// and reflection or any lookup by name sees it that way. Every single-value response below
        /// repeats this one field, so a response object is just the returned value.
        /// </summary>
        public string @return;
    }

    public partial class getBillDataInfoRequest {
        public string data;
    }

    public partial class getBillDataInfoResponse {
        public string @return;
    }

    public partial class getCardInfoRequest {
        /// <summary>
        /// This request names its field param, while its neighbours use data. The names are not
        /// interchangeable: code that fills a request must use the exact name each class declares,
        /// and a mismatch fails to compile rather than sending the wrong field.
        /// </summary>
        public string param;
    }

    public partial class getCardInfoResponse {
        public string @return;
    }

    public partial class getSelfLoglistRequest {
        public string data;
    }

    public partial class getSelfLoglistResponse {
        public string @return;
    }

    public partial class getcredFilesListRequest {
        public string param;
    }

    public partial class getcredFilesListResponse {
        public string @return;
    }

    public partial class updateSonFlowRequest {
        /// <summary>
        /// This is the first of three separate strings. Each is set and read on its own, so a
        /// caller that leaves one out sends null for that field rather than getting an error.
        /// </summary>
        public string workno;
        public string billno;
        public string processid;
    }

    public partial class updateSonFlowResponse {
        public string @return;
    }

    public partial class getBillnoProcesRequest {
        public string data;
    }

    public partial class getBillnoProcesResponse {
        public string @return;
    }

    public partial class DeleteBuildListRequest {
        public string data;
    }

    public partial class DeleteBuildListResponse {
        public string @return;
    }

    public partial class getBillStatusRequest {
        public string data;
    }

    public partial class getBillStatusResponse {
        public string @return;
    }

    public partial class getSelfPeramlistRequest {
        public string data;
    }

    public partial class getSelfPeramlistResponse {
        public string @return;
    }

    public partial class GetProjlistRequest {
        public string data;
    }

    public partial class GetProjlistResponse {
        public string @return;
    }

    public partial class addbuilduserDataRequest {
        public string data;
    }

    public partial class addbuilduserDataResponse {
        public string @return;
    }

    public partial class getProjectUserListRequest {
        public string data;
    }

    public partial class getProjectUserListResponse {
        public string @return;
    }

    public partial class getBillProcessRequest {
        public string data;
    }

    public partial class getBillProcessResponse {
        public string @return;
    }

    public partial class UpdateProjlistRequest {
        public string data;
    }

    public partial class UpdateProjlistResponse {
        public string @return;
    }

    public partial class getBillListStopHRequest {
        public string data;
    }

    public partial class getBillListStopHResponse {
        public string @return;
    }

    public partial class getBillStepColumnRequest {
        /// <summary>
        /// This request has two fields instead of the usual single string. Nothing here checks that
        /// either billno or processid is present, so an unset one goes out as null.
        /// </summary>
        public string billno;
        public string processid;
    }

    public partial class getBillStepColumnResponse {
        public string @return;
    }

    public partial class getWbTypeRequest {
        public string wbname;
    }

    public partial class getWbTypeResponse {
        public string @return;
    }

    public partial class checkUserRequest {
        public string param;
    }

    public partial class checkUserResponse {
        public string @return;
    }

    public partial class getMeterAllCountRequest {
        public string data;
    }

    public partial class getMeterAllCountResponse {
        public string @return;
    }

    public partial class pldealBillsRequest {
        public string data;
    }

    public partial class pldealBillsResponse {
        public string @return;
    }

    public partial class getCascadeDataRequest {
        public string flowId;
    }

    public partial class getCascadeDataResponse {
        public string @return;
    }

    public partial class dowloadFileRequest {
        public string param;
    }

    public partial class dowloadFileResponse {
        public string @return;
    }

    public partial class DeleteQuotaListRequest {
        public string data;
    }

    public partial class DeleteQuotaListResponse {
        public string @return;
    }

    public partial class getComJsonDataRequest {
        public string data;
    }

    public partial class getComJsonDataResponse {
        public string @return;
    }

    public partial class DeleteLoglistRequest {
        public string data;
    }

    public partial class DeleteLoglistResponse {
        public string @return;
    }

    public partial class getSelfVerifListRequest {
        public string data;
    }

    public partial class getSelfVerifListResponse {
        public string @return;
    }

    public partial class spdealBillsRequest {
        public string data;
    }

    public partial class spdealBillsResponse {
        public string @return;
    }

    public partial class getFlowcodeRequest {
        public string data;
    }

    public partial class getFlowcodeResponse {
        public string @return;
    }

    public partial class stopProjectRequest {
        public string data;
    }

    public partial class stopProjectResponse {
        public string @return;
    }

    public partial class cancelProjectRequest {
        public string data;
    }

    public partial class cancelProjectResponse {
        public string @return;
    }

    public partial class getBusMonitorBillistRequest {
        public string data;
    }

    public partial class getBusMonitorBillistResponse {
        public string @return;
    }

    public partial class printEInvoiceRequest {
        /// <summary>
        /// This is the widest parameter list apart from GenerateImageRequest: seven fields of mixed
        /// types. Only printid is a value type.
        /// </summary>
        public string ltdno;
        public string pcid;
        /// <summary>
        /// printid is an int, so it can never be null. An unset printid is 0, so a request built
        /// without assigning it cannot be told apart from one that passes 0 on purpose, unlike the
        /// string fields, where unset shows as null.
        /// </summary>
        public int printid;
        public string billtype;
        public string worktype;
        public string phone;
        public string billno;
    }

    public partial class printEInvoiceResponse {
        public string @return;
    }

    public partial class addSurveyDataRequest {
        public string data;
    }

    public partial class addSurveyDataResponse {
        public string @return;
    }

    public partial class getMeetingUserRequest {
        public string data;
    }

    public partial class getMeetingUserResponse {
        public string @return;
    }

    public partial class getDeptUserRequest {
        public string data;
    }

    public partial class getDeptUserResponse {
        public string @return;
    }

    public partial class getNextUserByStepNameRequest {
        public string data;
    }

    public partial class getNextUserByStepNameResponse {
        public string @return;
    }

    public partial class getBillnoByWorknoRequest {
        public string param;
    }

    public partial class getBillnoByWorknoResponse {
        public string @return;
    }

    public partial class getMeternoallocationRequest {
        public string data;
    }

    public partial class getMeternoallocationResponse {
        public string @return;
    }

    public partial class getDossierTypeRequest {
        public string data;
    }

    public partial class getDossierTypeResponse {
        public string @return;
    }

    public partial class getSelfBuildTaskRequest {
        public string data;
    }

    public partial class getSelfBuildTaskResponse {
        public string @return;
    }

    public partial class getProjectPicRequest {
        public string data;
    }

    public partial class getProjectPicResponse {
        public string @return;
    }

    public partial class getBusFinishBillistRequest {
        public string data;
    }

    public partial class getBusFinishBillistResponse {
        public string @return;
    }

    public partial class getBillStatusdatRequest {
        public string data;
    }

    public partial class getBillStatusdatResponse {
        public string @return;
    }

    public partial class getNextAppuserByStepNameRequest {
        public string data;
    }

    public partial class getNextAppuserByStepNameResponse {
        public string @return;
    }

    public partial class getProjectDetailRequest {
        public string data;
    }

    public partial class getProjectDetailResponse {
        public string @return;
    }

    public partial class getSelfUserCardnoRequest {
        public string data;
    }

    public partial class getSelfUserCardnoResponse {
        public string @return;
    }

    public partial class getDossiernameRequest {
        public string data;
    }

    public partial class getDossiernameResponse {
        public string @return;
    }

    public partial class saveFormQuotapriceRequest {
        public string data;
    }

    public partial class saveFormQuotapriceResponse {
        public string @return;
    }

    public partial class getMeterByNoRequest {
        public string data;
    }

    public partial class getMeterByNoResponse {
        public string @return;
    }

    public partial class upAppcidRequest {
        public string data;
    }

    public partial class upAppcidResponse {
        public string @return;
    }

    public partial class getFlowStepListRequest {
        public string data;
    }

    public partial class getFlowStepListResponse {
        public string @return;
    }

    public partial class getFlowBillSendContentDataByAllRequest {
        public string param;
    }

    public partial class getFlowBillSendContentDataByAllResponse {
        public string @return;
    }

    public partial class getProjUsernoListRequest {
        public string data;
    }

    public partial class getProjUsernoListResponse {
        public string @return;
    }

    public partial class getSelfQuotaTaskRequest {
        public string data;
    }

    public partial class getSelfQuotaTaskResponse {
        public string @return;
    }

    public partial class getBusFinishBillisttsRequest {
        /// <summary>
        /// userno and bscode are two strings instead of one data or param field. Each defaults to
        /// null when not assigned.
        /// </summary>
        public string userno;
        public string bscode;
    }

    public partial class getBusFinishBillisttsResponse {
        public string @return;
    }

    public partial class getSelfUserApCountRequest {
        public string data;
    }

    public partial class getSelfUserApCountResponse {
        public string @return;
    }

    public partial class DeletePeramlistRequest {
        public string data;
    }

    public partial class DeletePeramlistResponse {
        public string @return;
    }

    public partial class getUpFileRequest {
        public string data;
    }

    public partial class getUpFileResponse {
        public string @return;
    }

    public partial class getAttFilesListRequest {
        public string param;
    }

    public partial class getAttFilesListResponse {
        public string @return;
    }

    public partial class getUserByNoRequest {
        public string data;
    }

    public partial class getUserByNoResponse {
        public string @return;
    }

    public partial class getDataDictionaryRequest {
        public string param;
    }

    public partial class getDataDictionaryResponse {
        public string @return;
    }

    public partial class getMeternoOutputRequest {
        public string data;
    }

    public partial class getMeternoOutputResponse {
        public string @return;
    }

    public partial class getGridListRequest {
        public string data;
    }

    public partial class getGridListResponse {
        public string @return;
    }

    public partial class addVerifDataRequest {
        public string data;
    }

    public partial class addVerifDataResponse {
        public string @return;
    }

    public partial class getFlowBillSendContentDataByBillnoRequest {
        public string param;
    }

    public partial class getFlowBillSendContentDataByBillnoResponse {
        public string @return;
    }

    public partial class getFlowBillSendContentDataByCIDRequest {
        public string param;
    }

    public partial class getFlowBillSendContentDataByCIDResponse {
        public string @return;
    }

    public partial class saveDelayedRequest {
        public string data;
    }

    public partial class saveDelayedResponse {
        public string @return;
    }

    public partial class getSelfUserTaskCountRequest {
        public string data;
    }

    public partial class getSelfUserTaskCountResponse {
        public string @return;
    }

    public partial class delAttachFileRequest {
        /// <summary>
        /// The attachment to remove is named by a single string field called fileid, not the data
        /// or param name most requests use. No format is enforced here.
        /// </summary>
        public string fileid;
    }

    public partial class delAttachFileResponse {
        public string @return;
    }

    public partial class getPrintProSJRequest {
        public string param;
    }

    public partial class getPrintProSJResponse {
        public string @return;
    }

    public partial class updateBillMsrStatusRequest {
        public string param;
    }

    public partial class updateBillMsrStatusResponse {
        public string @return;
    }

    public partial class getStatisticRequest {
    }

    public partial class getStatisticResponse {
        /// <summary>
        /// getStatisticRequest above declares no fields at all, so this operation takes nothing
        /// from the caller, and its whole payload is the string that comes back here.
        /// </summary>
        public string @return;
    }

    public partial class getWeChatUserRequest {
        public string data;
    }

    public partial class getWeChatUserResponse {
        public string @return;
    }

    public partial class GetCheckUpdataRequest {
        public string data;
    }

    public partial class GetCheckUpdataResponse {
        public string @return;
    }

    public partial class getWorkNoRequest {
        /// <summary>
        /// flowcode is the only input, held as one string with no range or format rule applied in
        /// this class.
        /// </summary>
        public string flowcode;
    }

    public partial class getWorkNoResponse {
        public string @return;
    }

    public partial class addCardByOldcardRequest {
        /// <summary>
        /// cardno and billno are independent plain fields, so the order in which a caller assigns
        /// them makes no difference.
        /// </summary>
        public string cardno;
        public string billno;
    }

    public partial class addCardByOldcardResponse {
        public string @return;
    }

    public partial class saveFlowFilesRequest {
        public string data;
    }

    public partial class saveFlowFilesResponse {
        public string @return;
    }

    public partial class addAssignuserRequest {
        public string data;
    }

    public partial class addAssignuserResponse {
        public string @return;
    }

    public partial class getSelfUserTaskapRequest {
        public string data;
    }

    public partial class getSelfUserTaskapResponse {
        public string @return;
    }

    public partial class DeleteCheckdataRequest {
        public string data;
    }

    public partial class DeleteCheckdataResponse {
        public string @return;
    }

    public partial class updateProjectDataRequest {
        public string data;
    }

    public partial class updateProjectDataResponse {
        public string @return;
    }

    public partial class getSelfUserTaskRequest {
        public string data;
    }

    public partial class getSelfUserTaskResponse {
        public string @return;
    }

    public partial class getMethodValByBillnoRequest {
        /// <summary>
        /// Three inputs travel together. jsonstr is kept as an opaque string: nothing here parses
        /// it or checks that it fits billno or flowid.
        /// </summary>
        public string billno;
        public string flowid;
        public string jsonstr;
    }

    public partial class getMethodValByBillnoResponse {
        /// <summary>
        /// This is the only array-valued result in the namespace. It may be null or hold any number
        /// of elements, so a caller must check both null and Length before indexing; reading
        /// element 0 of an empty array throws IndexOutOfRangeException.
        /// </summary>
        public string[] @return;
    }

    public partial class getProjectListRequest {
        public string data;
    }

    public partial class getProjectListResponse {
        public string @return;
    }

    public partial class getBusFinishBillistapRequest {
        public string data;
    }

    public partial class getBusFinishBillistapResponse {
        public string @return;
    }

    public partial class getDealuserRequest {
        public string data;
    }

    public partial class getDealuserResponse {
        public string @return;
    }

    public partial class getUserWeChatnoRequest {
        /// <summary>
        /// This uses the same single-string request shape as most operations above; an unset data
        /// stays null.
        /// </summary>
        public string data;
    }

    public partial class updateMsrStatusRequest {
        /// <summary>
        /// updateMsrStatusRequest uses param while the requests around it use data. Assigning data
        /// on this class would not compile, which catches that mix-up at build time.
        /// </summary>
        public string param;
    }

    public partial class getGridInfoRequest {
        public string data;
    }



    public partial class uploadsqlFileRequest {
        public string data;
    }

    public partial class updateProjectDataseRequest {
        public string data;
    }

    public partial class operationRequest {
        /// <summary>
        /// Three free-form strings are sent as one request. This class does no parsing of url or
        /// json and does not check that either agrees with service; all three are null unless
        /// assigned.
        /// </summary>
        public string url;
        public string json;
        public string service;
    }

    public partial class checkSubmitFlowRequest {
        public string data;
    }

    public partial class getFlowStepByFlowCodeRequest {
        public string data;
    }

    public partial class peopleChangeDealBillRequest {
        public string data;
    }

    public partial class getStopHisRequest {
        public string data;
    }

    public partial class getFeeinfosRequest {
        public string param;
    }

    public partial class getBusApproveBillistRequest {
        public string data;
    }

    public partial class appUpliadFilesRequest {
        public string data;
    }

    public partial class getNoassignTaskRequest {
        public string data;
    }

    public partial class GenerateImageRequest {
        /// <summary>
        /// This is the largest request: ten string fields, all independent and all null unless set.
        /// filecontent holds the entire file body as one string, so the whole content sits in
        /// memory inside this object for as long as the request is referenced.
        /// </summary>
        public string flowcode;
        public string filecontent;
        public string offeruser;
        public string ltdno;
        public string businessno;
        public string certType;
        public string columnname;
        public string filebatch;
        public string filesuffix;
        /// <summary>
        /// fileName and filesuffix are separate fields, so nothing here keeps them consistent. For
        /// example, a fileName ending in one extension can be sent with a different filesuffix, and
        /// this class will not notice.
        /// </summary>
        public string fileName;
    }

    public partial class getWeChatChangeRequest {
        public string data;
    }

    public partial class getSonWorkNoRequest {
        /// <summary>
        /// workno and mainbillno are separate strings, and neither is checked here; either may be
        /// null if the caller skips it.
        /// </summary>
        public string workno;
        public string mainbillno;
    }

    public partial class peopleChangeSubmitRequest {
        public string data;
    }

    public partial class submitRequest {
        public string data;
    }

    public partial class addBuildLogDataRequest {
        public string data;
    }

    public partial class chargeWorkFeeRequest {
        /// <summary>
        /// This request carries one param string, like getFeeinfosRequest above; both take param
        /// rather than data.
        /// </summary>
        public string param;
    }

    public partial class dealBillRequest {
        public string data;
    }

    public partial class getProjectFinishListRequest {
        /// <summary>
        /// This is the last request class, using the common single data field. As everywhere in
        /// this namespace, an unassigned value goes out as null.
        /// </summary>
        public string data;
    }
}
