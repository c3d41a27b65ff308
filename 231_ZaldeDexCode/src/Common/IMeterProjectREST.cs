/*
 * Declares the REST service contract for the water-meter project workflow: applications,
 * exploration records and details, customer lists, fee tables, materials, attachments, contracts,
 * meter hookup, bills, completion and financial settlement, workflow case moves and construction
 * statistics. Each operation carries the same three attributes: the platform interceptor,
 * OperationContract, and WebInvoke, which maps an HTTP verb and a URI template onto the method.
 * Path and query variables bind to parameters by name. Where a complex parameter remains, there is
 * only one, and it is read from the request body. Several templates are shared between operations
 * so that only the verb tells them apart, and the interface itself holds no state.
 */
using CityWorkFlow.Entity;
using RalveNia.DAL.PRINOTO_Model.CaseInfo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.FinancialInfo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using ZaldeDex.Code.Entity;
using System.Collections.Generic;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MelveTec.WorkFlowDotNet.Utility;
using System.ServiceModel.Web;

namespace ZaldeDex.Code.Common {
    /// <summary>
    /// 接口描述信息
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IMeterProjectREST {

        #region 设备管理
        /// <summary>
        /// POSTed to MeterApplyInfo/MeterProjectApply. No URI variable claims the MeterApplyInfo
        /// parameter, so the whole object is read from the request body. Unlike most operations
        /// here, it is marked with InterceptionType.EmptyOperation rather than NormalOperation. The
        /// same marker appears only on UpdateProjectGeoInfo, UpdateProjectBoolInfo and
        /// SaveSettlementProtocol, so changing how that interception type behaves touches exactly
        /// these four save operations. The result is a Status, so anything the caller learns about
        /// the stored application comes from that wrapper.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.EmptyOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterApplyInfo/MeterProjectApply")]
        Status InsertMeterApplyInfo(RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.MeterApplyInfo meterApplyInfo);
        #endregion 设备管理

        #region 查询待查项目和归档项目

        /// <summary>
        /// Parameterless GET at MeterApplyInfo/GetExploreMenNames: nothing is read from the path,
        /// query or body, so every call asks the same question. It returns Results&lt;FlowUser&gt;,
        /// the user entity from the workflow library. GetAllExploredPerson further down returns
        /// only Results&lt;string&gt; and requires a UserID query value, so a client needing user
        /// objects rather than plain strings has to call this one.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterApplyInfo/GetExploreMenNames")]
        Results<FlowUser> GetExploreMenNames();

        /// <summary>
        /// Parameterless GET at MeterApplyInfo/MeterProjectTest returning a Status, so its outcome
        /// cannot depend on anything the caller sends. The MeterApplyInfo prefix is a literal that
        /// is repeated in three templates in this region. Each template is an independent string,
        /// so renaming the prefix means editing every one of them, or clients of the unchanged ones
        /// will keep hitting the old path.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterApplyInfo/MeterProjectTest")]
        Status MeterProjectTest();

        /// <summary>
        /// Takes its input from two binding sources. projectType comes from the last path segment
        /// and projectID from the query string: GET MeterExploreInfo/GetAcceptNO/abc?projectID=12
        /// binds projectType="abc" and projectID=12. UriTemplate path variables must be strings,
        /// which is why projectType is a string, while the query value is converted to int. A
        /// non-numeric projectID fails that conversion before the method body runs, and an absent
        /// one binds as 0. GET MeterExploreInfo/{projectID} has one segment after the prefix and
        /// this route has two, so the two GET routes do not compete.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterExploreInfo/GetAcceptNO/{projectType}?projectID={projectID}")]
        Results<string> GetAcceptNO(int projectID, string projectType);
        #endregion

        #region 水表装夹勘察信息
        /// <summary>
        /// POST to the bare MeterExploreInfo route, with the record taken from the body. The same
        /// resource name carries three more operations that differ in verb and segment. PUT
        /// MeterExploreInfo/{ID} updates, and GET and DELETE MeterExploreInfo/{projectID} read and
        /// remove. The PUT's segment binds to a parameter named ID while the GET and DELETE bind
        /// theirs to projectID. The same URL position therefore holds different keys depending on
        /// the verb: the value named ID for updates and the value named projectID for reads and
        /// deletes.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterExploreInfo")]
        Status InsertMeterExploreInfo(RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.MeterExploreInfo info);

        /// <summary>
        /// 更新水表装夹勘察信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "MeterExploreInfo/{ID}")]
        Status UpdateMeterExploreInfo(RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.MeterExploreInfo info, string ID);

        /// <summary>
        /// 根据项目Id获取水表装夹勘察信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterExploreInfo/{projectID}")]
        Results<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.MeterExploreInfo> GetMeterExploreInfo(string projectID);

        /// <summary>
        /// 删除水表装夹勘察信息,主表数据
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "MeterExploreInfo/{projectID}")]
        Status DeleteMeterExploreInfo(string projectID);
        #endregion

        #region 水表装夹勘察详情

        /// <summary>
        /// The project key comes from the path and the body is deserialized into the List, so one
        /// call can carry many detail rows, and an empty list is still a valid body. The same
        /// MeterExploreDetail/{projectID} template also serves DELETE and GET, chosen by verb.
        /// Removing individual rows instead goes through MeterExploreDetailByID/{ids}, whose ids
        /// segment arrives as a single string. Any splitting of that string is left to the
        /// implementation.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterExploreDetail/{projectID}")]
        Status InsertMeterExploreDetail(string projectID, List<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.MeterExploreDetail> details);

        /// <summary>
        /// 删除水表装夹勘察详情表的数据，根据条件ProjetID
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "MeterExploreDetail/{projectID}")]
        Status DeleteMeterExploreDetail(string projectID);

        /// <summary>
        /// 删除水表装夹勘察详情表的数据，根据条件ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "MeterExploreDetailByID/{ids}")]
        Status DeleteMeterExploreDetailByID(string ids);

        /// <summary>
        /// 获取水表装夹勘察详情表的数据，根据条件ProjetID
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterExploreDetail/{projectID}")]
        Results<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.MeterExploreDetail> GetMeterExploreDetail(string projectID);


        #endregion


        #region 水表计划用户塘报
        /// <summary>
        /// 导入客户excel表
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="projectID"></param>
        /// <param name="userTrueName"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportCustomerInfos?fileName={fileName}&projectID={projectID}&userTrueName={userTrueName}")]
        Status ImportCustomerInfos(string fileName, string projectID, string userTrueName);


        /// <summary>
        /// 批量插入客户计划信息
        /// </summary>
        /// <param name="customerInfos"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CustomerInfos?projectID={projectID}")]
        Status InsertCustomerInfos(string projectID, List<CustomerInfo> customerInfos);

        /// <summary>
        /// 删除一个客户塘世名单
        /// </summary>
        /// <param name="customerInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CustomerInfoDel")]
        Results<int> DeleteCustomerInfo(CustomerInfo customerInfo);


        /// <summary>
        /// 修改一个客户的登记信息
        /// </summary>
        /// <param name="customerInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CustomerInfoPage")]
        Results<int> UpdateCustomerInfo(CustomerInfo customerInfo);

        /// <summary>
        /// GET CustomerInfo?projectID=… binds projectID as an int, so a non-numeric value is
        /// rejected during binding and an absent one becomes 0. The paged GetCustomerInfoPage, by
        /// contrast, takes projectID as a string and leaves conversion to the implementation. The
        /// CustomerInfo literal is a different route from CustomerInfos (POST insert) and
        /// CustomerInfoDel (POST delete). It also differs from CustomerInfoPage, which is shared by
        /// the GET paging query and the POST UpdateCustomerInfo. UriTemplate literals match whole
        /// segments, so these are separate routes despite the common prefix.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CustomerInfo?projectID={projectID}")]
        Results<CustomerInfo> GetCustomerInfo(int projectID);



        /// <summary>
        /// 得到客户的分页信息
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="projectID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CustomerInfoPage?mark={mark}&projectID={projectID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<CustomerInfo> GetCustomerInfoPage(int mark, string projectID, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="mark"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCustomerInfo?mark={mark}&projectID={ProjectID}")]
        Results<string> ExportCustomerInfo(int ProjectID, int mark);
        #endregion

        #region 导入导出水表水费表

        /// <summary>
        /// 导入水费表
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="projectID"></param>
        /// <param name="userTrueName"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportProjectFeeInfos?fileName={fileName}&projectID={projectID}&userTrueName={userTrueName}")]
        Status ImportProjectFeeInfos(string fileName, string projectID, string userTrueName);
        /// <summary>
        /// 导出一个工程地段统计表格
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportProjectFeeInfo?projectID={ProjectID}")]
        Results<string> ExportProjectFeeInfo(int ProjectID);

        #endregion

        #region 水表用户水费表
        /// <summary>
        /// 批量修改一个工程下的水表表费明细
        /// </summary>
        /// <param name="feeDetails"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectFeeDetail/{ID}")]
        Status UpdateProjectFeeDetail(List<ProjectFeeDetail> feeDetails, string ID);

        /// <summary>
        /// 得到一个工程的水表水费详情
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectFeeDetail?projectID={projectID}")]
        Results<ProjectFeeDetail> GetProjectFeeDetail(int projectID);

        /// <summary>
        /// 水费详情的分页
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectFeeDetailPage?projectID={projectID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<ProjectFeeDetail> GetProjectFeeDetailPageable(string projectID, string pageSize, string pageIndex, string sortFields, string direction);

        #endregion

        #region 工程用户时间信息
        /// <summary>
        /// 插入工程时间信息
        /// </summary>
        /// <param name="projectFee"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectFee")]
        Status InsertProjectFee(ProjectFee projectFee);

        /// <summary>
        /// The ProjectFee object comes from the body and ID from the path, so ID is a string even
        /// when it holds a number. This route pairs with POST ProjectFee, which inserts without any
        /// ID, and with GET ProjectFee?projectID=…, which reads by project. The GET's key is a
        /// query value named projectID, while the PUT's is a path segment named ID. A PUT sent
        /// without the extra segment matches neither template.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "ProjectFee/{ID}")]
        Status UpdateProjectFee(ProjectFee projectFee, string ID);

        /// <summary>
        /// 根据projectID获取工程时间信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectFee?projectID={projectID}")]
        Results<ProjectFee> GetProjectFee(string projectID);

        #endregion
        #region 查询待办项目和已办项目
        /// <summary>
        /// 根据用户userID获取用户工程待办案件信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="UserID"></param>
        /// <param name="ProjectName"></param>
        /// <param name="distractCenter"></param>
        /// <param name="queryActiveOnly"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProject/{UserID}/DoingProjectCaseInfo?applyNo={applyNo}&acceptNo={acceptNo}&activeName={activeName}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&ProjectName={ProjectName}&distractCenter={distractCenter}&queryActiveOnly={queryActiveOnly}")]
        Results<MeterProjectCaseInfo> GetDoingProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, string pageSize, string pageIndex, string sortFields, string direction, string ProjectName, string distractCenter, bool queryActiveOnly);


        /// <summary>
        /// 根据用户userID获取用户工程已办案件信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="UserID"></param>
        /// <param name="ProjectName"></param>
        /// <param name="queryActiveOnly"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProject/{UserID}/DoneProjectCaseInfo?applyNo={applyNo}&acceptNo={acceptNo}&activeName={activeName}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&ProjectName={ProjectName}&queryActiveOnly={queryActiveOnly}")]
        Results<MeterProjectCaseInfo> GetDoneProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, string pageSize, string pageIndex, string sortFields, string direction, string ProjectName, bool queryActiveOnly);

        /// <summary>
        /// 获取用户已办的历史案件列表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="proApplyNo"></param>
        /// <param name="proAcceptNo"></param>
        /// <param name="ProjectName"></param>
        /// <param name="activeName"></param>
        /// <param name="activeFrom"></param>
        /// <param name="activeTo"></param>
        /// <param name="queryActiveOnly"></param>
        /// <param name="proState"></param>
        /// <param name="proCustom"></param>
        /// <param name="applyDateFrom"></param>
        /// <param name="applyDateTo"></param>
        /// <param name="settleDateFrom"></param>
        /// <param name="settleDateTo"></param>
        /// <param name="depositDateFrom"></param>
        /// <param name="depositDateTo"></param>
        /// <param name="contractNo"></param>
        /// <param name="distractCenter"></param>
        /// <param name="station"></param>
        /// <param name="exploreMan"></param>
        /// <param name="meterProperty"></param>
        /// <param name="meterPrjType"></param>
        /// <param name="depositMan"></param>
        /// <param name="builder"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DoneProjectCaseInfo/{userid}/HistoryBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&proApplyNo={proApplyNo}&proAcceptNo={proAcceptNo}&ProjectName={ProjectName}&activeName={activeName}&activeFrom={activeFrom}&activeTo={activeTo}&queryActiveOnly={queryActiveOnly}&proState={proState}&proCustom={proCustom}&applyDateFrom={applyDateFrom}&applyDateTo={applyDateTo}&settleDateFrom={settleDateFrom}&settleDateTo={settleDateTo}&depositDateFrom={depositDateFrom}&depositDateTo={depositDateTo}&contractNo={contractNo}&distractCenter={distractCenter}&station={station}&exploreMan={exploreMan}&meterProperty={meterProperty}&meterPrjType={meterPrjType}&depositMan={depositMan}&builder={builder}")]
        Results<MeterProjectCaseInfo> GetHistoryCaseInfoWithPaging(string userid,
          string pageSize, string pageIndex, string sortFields, string direction,
          string proApplyNo, string proAcceptNo, string ProjectName, string activeName,
          string activeFrom, string activeTo, bool queryActiveOnly,
          string proState, string proCustom,
          string applyDateFrom, string applyDateTo,
          string settleDateFrom, string settleDateTo,
          string depositDateFrom, string depositDateTo,
          string contractNo, string distractCenter, string station, string exploreMan, string meterProperty,
            string meterPrjType, string depositMan, string builder);


        /// <summary>
        /// 获取账务经办人列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProject/{UserID}/DepositManList")]
        List<string> GetAllDepositManList(string UserID);

        /// <summary>
        /// 获取用户正在办理的案件数
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProject/{UserID}/GetDoingProjectCaseNum")]
        int GetDoingProjectCaseNum(string UserID);

        /// <summary>
        /// GET DoneProjectCaseInfo/{userid}/DepositBox with userid as the only path variable and
        /// eight query values. It shares its path shape with HistoryBox and CanceledBox, so only
        /// the last literal segment tells the three apart. Its query parameters are the first eight
        /// of HistoryBox's, without the date, state, person and other filters. Paging arrives as
        /// text, so pageSize=20&amp;pageIndex=1 binds "20" and "1", and an omitted value binds as
        /// null. Non-numeric or missing text therefore reaches the implementation unchanged.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DoneProjectCaseInfo/{userid}/DepositBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&proApplyNo={proApplyNo}&proAcceptNo={proAcceptNo}&ProjectName={ProjectName}&activeName={activeName}")]
        Results<MeterProjectCaseInfo> GetDepositCaseInfoWithPaging(string userid, string pageSize, string pageIndex, string sortFields, string direction,
          string proApplyNo, string proAcceptNo, string ProjectName, string activeName);



        /// <summary>
        /// Same parameters and path shape as DepositBox, differing only in the final literal
        /// CanceledBox. Client code for one can serve the other by swapping that segment, and which
        /// cases appear is decided entirely inside the implementation. sortFields and direction are
        /// passed through as raw strings, so their accepted values are set by the implementation
        /// rather than by this contract.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DoneProjectCaseInfo/{userid}/CanceledBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&proApplyNo={proApplyNo}&proAcceptNo={proAcceptNo}&ProjectName={ProjectName}&activeName={activeName}")]
        Results<MeterProjectCaseInfo> GetCanceledCaseInfoWithPaging(string userid, string pageSize, string pageIndex, string sortFields, string direction,
         string proApplyNo, string proAcceptNo, string ProjectName, string activeName);

        #endregion


        #region 更新项目基本信息
        /// <summary>
        /// 更新项目基本信息
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterProjectInfo")]
        Results<int> UpdateMeterProjectInfo(MeterProjectInfo projectInfo);
        /// <summary>
        /// 根据projectID获取项目信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProjectInfo?projectID={projectID}")]
        Results<MeterProjectInfo> GetMeterProjectInfo(string projectID);

        /// <summary>
        /// 根据已办和待办项目的projectID，获取项目基本信息详情,查勘信息详情
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProjectInfo/ProjectInfo?projectID={projectID}")]
        Results<MeterProjectGeoInfo> GetProjectKanChaInfo(string projectID);

        /// <summary>
        /// 获取项目基本信息详情,查勘信息详情
        /// </summary>
        /// <param name="states"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterAllProjectInfo?states={states}")]
        Results<MeterProjectGeoInfo> GetProjectGeoInfos(string states);

        /// <summary>
        /// 更新项目基本信息详情,查勘信息详情
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.EmptyOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterProjectInfo/ProjectInfo")]
        Results<int> UpdateProjectGeoInfo(MeterProjectGeoInfo info);
        #endregion

        #region 水表材料库
        /// <summary>
        /// 导入材料库
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportMaterialLib?fileName={fileName}&type={type}")]
        Status ImportMaterialLib(string fileName, int type);

        /// <summary>
        /// 删除材料
        /// </summary>
        /// <param name="materialID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "MaterialLib?materialID={materialID}")]
        Status DeleteMaterialLib(int materialID);

        /// <summary>
        /// 获取材料库
        /// </summary>
        /// <param name="name"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <param name="type"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortField"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialLib?pageSize={pageSize}&pageNum={pageNum}&sortField={sortField}&isDesc={isDesc}&name={name}&spec={spec}&priceTime={priceTime}&type={type}")]
        Results<MaterialDetail> GetMaterialLib(string name, string spec, string priceTime, string type, string pageSize, string pageNum, string sortField, string isDesc);


        /// <summary>
        /// 更新项目材料详情
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterMaterialDetail")]
        Results<int> UpdateMeterMaterialDetail(List<MaterialDetail> details);

        /// <summary>
        /// 删除项目材料详情
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "MeterMaterialDetail/{ID}")]
        Results<int> DeleteMeterMaterialDetail(string ID);

        /// <summary>
        /// GET MeterMaterialDetail?projectID=…&amp;type=… binds both values as ints, so both are
        /// converted during binding and an absent one becomes 0. The same literal route also takes
        /// POST for UpdateMeterMaterialDetail with a list body, and DELETE MeterMaterialDetail/{ID}
        /// removes by path segment. A parameter named type is an int here and in ImportMaterialLib
        /// but a string in GetMaterialLib. There, any conversion is left to the implementation
        /// rather than done by the framework.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterMaterialDetail?projectID={projectID}&type={type}")]
        Results<MaterialDetail> GetMeterMaterialDetail(int projectID, int type);
        #endregion

        #region 工程附件

        /// <summary>
        /// 根据ID删除附件信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentInfo?ID={ID}")]
        Status DeleteAttachmentInfo(int ID);


        /// <summary>
        /// 根据projectID获取附件信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentInfoList?projectID={projectID}")]
        Results<AttachmentInfo> GetAttachmentInfo(int projectID);

        /// <summary>
        /// 批量插入
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AttachmentInfo/commcon")]
        Status SaveAttachmentInfo(List<AttachmentInfo> infos);

        /// <summary>
        /// 根据projectID和type获取附件信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="type"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentInfos?projectID={projectID}&type={type}&parent={parent}")]
        Results<AttachmentInfo> GetAttachmentInfos(string projectID, string type, string parent);


        /// <summary>
        /// GET AttachmentsForPanel takes projectID and fileType as query strings, so
        /// ?projectID=7&amp;fileType=2 binds "7" and "2" with no numeric conversion. The route
        /// literal differs from the method name, so searching for the URL text will not turn up the
        /// method. The result has the same Results&lt;AttachmentInfo&gt; shape as
        /// GetAttachmentInfo, GetAttachmentInfos and the CAD, PS, SG and JG drawing getters, so one
        /// result handler fits all of these reads.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentsForPanel?projectID={projectID}&fileType={fileType}")]
        Results<AttachmentInfo> GetUploadedFilesForInitPanel(string projectID, string fileType);
        /// <summary>
        /// 分页获取附件信息
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="uploader"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAttachmentListPaging?fileName={fileName}&uploader={uploader}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<AttachmentInfo> GetAttachmentListPaging(string fileName, string uploader, string pageIndex, string pageSize, string sortFields, string direction);

        #endregion
        #region MeterContract
        /// <summary>
        /// Six string query values, bound by name, not by position. Here both the template and the
        /// signature list pageIndex before pageSize. The sibling GetContractProjectListWithPaging
        /// declares pageSize first while its template keeps pageIndex first, and both still bind
        /// correctly. Unlike that sibling, this route has no acceptNumber filter. Because every
        /// value is a string, an absent filter arrives as null while projectName= with nothing
        /// after it arrives as an empty string, and the implementation sees these as different
        /// inputs.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetContractProjectList?projectName={projectName}&applyNumber={applyNumber}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<ContractCaseInfo> GetContractProjectList(string projectName, string applyNumber, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// Same filters as GetContractProjectList plus acceptNumber. The signature orders pageSize
        /// before pageIndex while the template puts pageIndex first. UriTemplate binds each {name}
        /// to the parameter of that name, so reordering either side is harmless. Renaming a
        /// parameter without renaming its {name} in the template breaks the binding.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetContractProjectListWithPaging?projectName={projectName}&applyNumber={applyNumber}&acceptNumber={acceptNumber}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<ContractCaseInfo> GetContractProjectListWithPaging(string projectName, string applyNumber, string acceptNumber, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Bound to GET even though it records a contract number, so projectID, contractNO, saveMan
        /// and contractType all come from the query string and none from a body. For example,
        /// ?projectID=5&amp;contractNO=A1&amp;saveMan=X&amp;contractType=1 binds four strings. It
        /// returns a bare int rather than Status, so success or failure is carried only by that
        /// number as the implementation sets it. Because the values travel in the URL, a contract
        /// number containing &amp; or # must be percent-encoded by the caller, or it will split or
        /// cut short the query.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SaveContractNO?projectID={projectID}&contractNO={contractNO}&saveMan={saveMan}&contractType={contractType}")]
        int SaveContractNO(string projectID, string contractNO, string saveMan,string contractType);

        #endregion


        #region 装夹验收
        /// <summary>
        /// 得到正在等待装锚曼上线下的工程列表
        /// </summary>
        /// <param name="userID"></param> 
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/{UserID}/GetMeterHookProjectList?projectName={projectName}&applyNumber={applyNumber}&acceptNumber={acceptNumber}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<MeterHookCaseInfo> GetMeterHookProjectList(string userID, string projectName, string applyNumber, string acceptNumber, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// 装锚班的人员列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/GetMeterHookMenNames/{projectID}")]
        Results<string> GetMeterHookMenNames(string projectID);
        /// <summary>
        /// 装夹验收班的人员列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/GetPartFinishMenNames/{projectID}")]
        Results<string> GetPartFinishMenNames(string projectID);

        /// <summary>
        /// 启动装表工作流
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="projectID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/{UserID}/LaunchMeterHookFlow?underTakeMan={underTakeMan}&projectID={projectID}&opinion={opinion}")]
        int LaunchMeterHookFlow(string UserID, string underTakeMan, string projectID, string opinion);

        /// <summary>
        /// 获取项目下的所有客户表详情信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="isHook"></param>
        /// <param name="caseNo"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CustomerDetailInfoWithPaging?projectID={projectID}&isHook={isHook}&caseNo={caseNo}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<CustomerInfo> GetCustomerDetailInfoWithPaging(int projectID, int isHook, string caseNo, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// 获取项目下的挂表完成数量
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCustomerHookNum?projectID={projectID}")]
        int GetCustomerHookNum(string projectID);

        /// <summary>
        /// 获取项目下的所有客户表详情信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CustomerDetailInfo?projectID={projectID}")]
        Results<CustomerInfo> GetCustomerDetailInfo(int projectID);


        /// <summary>
        /// 获取正在办理的装夹验收案件列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="projectName"></param>
        /// <param name="applyNumber"></param>
        /// <param name="acceptNumber"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/{UserID}/GetDoingMeterHookCaseInfo?projectName={projectName}&applyNumber={applyNumber}&acceptNumber={acceptNumber}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<MeterHookCaseInfo> GetDoingMeterHookCaseInfo(string UserID, string projectName, string applyNumber, string acceptNumber, string pageSize, string pageIndex, string sortFields, string direction);


        /// <summary>
        /// 更新水表条码对应信息
        /// </summary>
        /// <param name="barCode"></param>
        /// <param name="steelSeal"></param>
        /// <param name="meterReading"></param>
        /// <param name="hookMan"></param>
        /// <param name="joinID"></param>
        /// <param name="oldBarCode"></param>
        /// <param name="oldSteelSeal"></param>
        /// <param name="oldMeterReading"></param>
        /// <returns></returns> 
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/UpdateMeterHookBarCode?barCode={barCode}&steelSeal={steelSeal}&meterReading={meterReading}&hookMan={hookMan}&joinID={joinID}&oldBarCode={oldBarCode}&oldSteelSeal={oldSteelSeal}&oldMeterReading={oldMeterReading}")]
        int UpdateMeterHookBarCode(string barCode, string steelSeal, int meterReading, string hookMan, string joinID, string oldBarCode, string oldSteelSeal, int oldMeterReading);


        /// <summary>
        /// GET MeterHook/GetMeterHookProjectInfo with projectID as a query string, bound without
        /// numeric conversion. It takes no user, unlike GetMeterHookProjectList and
        /// GetDoingMeterHookCaseInfo, which place UserID in the path, so its inputs are just the
        /// project key. The route has two segments while the {UserID} routes under MeterHook have
        /// three, so they never compete for a request. It returns MeterHookProjectInfo, a different
        /// type from the MeterHookCaseInfo lists.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/GetMeterHookProjectInfo?projectID={projectID}")]
        Results<MeterHookProjectInfo> GetMeterHookProjectInfo(string projectID);


        /// <summary>
        ///获取水表办理环节用户上限
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/GetMeterCustomerStatInfo?projectID={projectID}")]
        Results<MeterCustomerStat> GetMeterCustomerStatInfo(string projectID);


        /// <summary>
        /// 装表完成同时更新表册
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/UpdateBook?projectID={projectID}")]
        int UpdateBook(string projectID);


        /// <summary>
        /// 是否确认保修
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/ConfirmWaterInfo?projectID={projectID}&userName={userName}")]
        int ConfirmWaterInfo(string projectID, string userName);

        /// <summary>
        /// 更新施工负责人
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="contructReceiveMan"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterHook/UpdateContructInfo?projectID={projectID}&contructReceiveMan={contructReceiveMan}")]
        Status UpdateContructInfo(string projectID, string contructReceiveMan);
        #endregion

        #region 表后检查申请 
        /// <summary>
        /// UserID comes from the path and underTakeMan and projectID from the query. The flow is
        /// started through a GET binding, so every repeated request reaches the implementation
        /// again. It mirrors LaunchMeterHookFlow under the MeterHook prefix but has no opinion
        /// parameter. The int result is the only feedback the caller gets, with its meaning set by
        /// the implementation.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterCheck/{UserID}/LaunchMeterCheckFlow?underTakeMan={underTakeMan}&projectID={projectID}")]
        int LaunchMeterCheckFlow(string UserID, string underTakeMan, string projectID);
        #endregion

        #region 帐单区

        #region 查询
        /// <summary>
        /// GET BillInfoManage/GetBillInfoListBox with eleven string query values. Four are for
        /// paging and sorting, followed by acceptNO, registerMan, two register-time bounds, two
        /// make-bill-time bounds and state. The time bounds are plain text, so whatever follows
        /// registerTimeFrom= arrives unchanged. Parsing it, and deciding whether each bound is
        /// inclusive, happens in the implementation. Omitted filters bind as null, and the route
        /// literal differs from the method name.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BillInfoManage/GetBillInfoListBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&acceptNO={acceptNO}&registerMan={registerMan}&registerTimeFrom={registerTimeFrom}&registerTimeTo={registerTimeTo}&makeBillTimeFrom={makeBillTimeFrom}&makeBillTimeTo={makeBillTimeTo}&state={state}")]
        Results<BillInfo> GetBillInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
          string acceptNO, string registerMan, string registerTimeFrom, string registerTimeTo, string makeBillTimeFrom, string makeBillTimeTo,
        string state);

        /// <summary>
        /// Parameterless GET at BillInfoManage/QueryCondition. It returns a bare List&lt;string&gt;
        /// rather than a Results wrapper, so no status or count surrounds the values and callers
        /// read a plain list. It shares the BillInfoManage prefix with the bill listing, delete and
        /// add-or-update routes.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BillInfoManage/QueryCondition")]
        List<string> GetBillInfoQueryCon();
        #endregion

        #region 增删改

        /// <summary>
        /// Deletes through a GET. billId comes from the query and is converted to int during
        /// binding, so ?billId=abc is rejected before the method runs, and an absent billId binds
        /// as 0 and reaches the implementation as that value. The outcome is carried by the int
        /// result rather than a Status, as decided by the implementation.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BillInfoManage/DeleteBillInfo?billId={billId}")]
        int DeleteBillInfo(int billId);

        /// <summary>
        /// POST BillInfoManage/AddOrUpdateBillInfo with the whole BillInfo in the body. One route
        /// serves both insert and update. The posted object is the only input, so whether a call
        /// inserts or updates is decided inside the implementation from that object alone.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BillInfoManage/AddOrUpdateBillInfo")]
        Status AddOrUpdateBillInfo(BillInfo billInfo);

        #endregion


        /// <summary>
        /// POST MeterInfoManage/AddOrUpdateMeterInfo with a WaterMeterStorsge body; the type name
        /// is used as declared. It sits in the bill region but under its own MeterInfoManage
        /// prefix. Like AddOrUpdateBillInfo, it exposes one route for both insert and update and
        /// returns Status.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterInfoManage/AddOrUpdateMeterInfo")]
        Status AddOrUpdateMeterInfo(WaterMeterStorsge model);

        #endregion

        #region 工程附件
        /// <summary>
        /// 批量保存CAD施工图附件记录
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CADDrawingInfo")]
        Status UpdateCADDrawingInfo(List<AttachmentInfo> infos);


        /// <summary>
        /// 根据projectID获取CAD施工图附件记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CADDrawingInfo?projectID={projectID}")]
        Results<AttachmentInfo> GetCADDrawingInfo(int projectID);


        /// <summary>
        /// 保存配水说明思路文件记录
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PsDocInfo")]
        Status UpdatePsDocInfo(List<AttachmentInfo> infos);

        /// <summary>
        /// 根据projectID获取配水说明思路文件记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PsDocInfo?projectID={projectID}")]
        Results<AttachmentInfo> GetPsDocInfo(int projectID);

        /// <summary>
        /// 保存现场竣工记录数据
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SGDrawingInfo")]
        Status UpdateSGDrawingInfo(List<AttachmentInfo> infos);
        /// <summary>
        /// 根据projectID获取现场竣工记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SGDrawingInfo?projectID={projectID}")]
        Results<AttachmentInfo> GetSGDrawingInfo(int projectID);


        /// <summary>
        /// 保存竣工记录数据
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "JGDrawingInfo")]
        Status UpdateJGDrawingInfo(List<AttachmentInfo> infos);
        /// <summary>
        /// 根据projectID获取竣工记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "JGDrawingInfo?projectID={projectID}")]
        Results<AttachmentInfo> GetJGDrawingInfo(int projectID);



        #endregion

        #region 竣工验收相关
        #region 工程账目信息

        /// <summary>
        /// 保存工程账目数据
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PayDetail1")]
        Status UpdatePayDetail1(MeterPayDetail detail);

        /// <summary>
        /// 保存工程账目数据
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PayDetail")]
        Status UpdatePayDetail(List<MeterPayDetail> details);


        /// <summary>
        /// 根据Pay_Index删除账目数据
        /// </summary>
        /// <param name="pay_Index"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "PayDetail?pay_Index={pay_Index}")]
        Status DeletePayDetail(string pay_Index);


        /// <summary>
        /// 根据projectID获取工程账目数据
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PayDetail?projectID={projectID}")]
        List<MeterPayDetail> GetPayDetail(int projectID);

        #endregion
        #region  费用信息



        /// <summary>
        /// 根据projectID获取工程账目数据
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FeeInfo?projectID={projectID}")]
        Results<MeterPayDetail> GetFeeInfo(int projectId);
        #endregion

        #region 其它信息
        /// <summary>
        /// 保存其它信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.EmptyOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateProjectBoolInfo")]
        Results<int> UpdateProjectBoolInfo(CompletionData info);

        /// <summary>
        /// 获取其它信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectBoolInfo?projectID={projectID}")]
        Results<CompletionData> GetProjectBoolInfo(int projectID);


        #endregion

        #region 结算协议
        /// <summary>
        /// 根据projectID获取结算协议
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SettlementProtocol?projectID={projectID}")]
        Results<AttachmentInfo> GetSettlementProtocol(int projectID);


        /// <summary>
        /// 批量保存结算协议
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SettleProtocolAttachment")]
        Status UpdateSettleProtocolAttachment(List<AttachmentInfo> infos);

        /// <summary>
        /// 保存结算协议的表单信息
        /// </summary>
        /// <param name="sePro"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.EmptyOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SettlementProtocol")]
        Status SaveSettlementProtocol(SettlementProtocol sePro);
        /// <summary>
        /// 根据projectID获取结算协议
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SettlementProtocolInfo?projectID={projectID}")]
        Results<SettlementProtocol> GetSettlementProtocolInfo(string projectID);

        #endregion
        #endregion


        #region 竣工验收
        /// <summary>
        /// 保存终勘验收
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "finalAcceptanceInfo")]
        Results<int> UpdateFinalAcceptance(FinalAcceptance info);



        /// <summary>
        /// 保存施工队回访
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "constructionTeamSettle")]
        Results<int> UpdateconstructionTeamSettle(FinalAcceptance info);

        /// <summary>
        /// 保存工程收入情况
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "projectRevnueSituation")]
        Results<int> UpdateProjectRevnueSituation(FinalAcceptance info);

        /// <summary>
        /// 获取终勘验收
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getFinalAcceptanceInfo?projectID={projectID}")]
        FinalAcceptance GetFinalAcceptanceInfo(string projectID);


        #endregion

        #region 财务结算
        /// <summary>
        /// 保存财务结算
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "financialSettleInfo")]
        Results<int> UpdateFinancialInfo(FinancialSettle info);

        /// <summary>
        /// 获取财务结算
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getFinancialSettle?projectID={projectID}")]
        FinancialSettle GetFinancialSettleInfo(string projectID);
        #endregion

        #region 财务管理员
        /// <summary>
        /// 获取财务案件
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="applyNO"></param>
        /// <param name="acceptNO"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProject/{UserID}/GetFinancialSettleInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&applyNO={applyNO}&acceptNO={acceptNO}&projectName={projectName}")]
        Results<RalveNia.DAL.PRINOTO_Model.HuBiao.FinancialInfo.FinancialInfo> GetFinancialProject(string UserID, string pageSize, string pageIndex, string sortFields, string applyNO, string acceptNO, string projectName);

        /// <summary>
        /// 退回账目
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="balanceNumber"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProject/{UserID}/BatchDrawbackProject?balanceNumber={balanceNumber}")]
        int BatchDrawbackProject(string UserID, string balanceNumber);
        #endregion

        #region 结算单相关
        /// <summary>
        /// 结算单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="applyNo"></param>
        /// <param name="acceptNo"></param>
        /// <param name="projectName"></param>
        /// <param name="settleCode"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterProject/{UserID}/GetJieSuanDanList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&applyNo={applyNo}&acceptNo={acceptNo}&projectName={projectName}&settleCode={settleCode}")]
        Results<FinancialSettle> GetJieSuanDanList(string UserID, string pageSize, string pageIndex, string sortFields, string applyNo, string acceptNo, string projectName, string settleCode);



        /// <summary>
        /// GET GetJieSuanProjects?settleCode=… takes a single settleCode string and returns Results
        /// of the FinancialInfo type also used by GetFinancialProject. The route literal (JieSuan)
        /// and the method name (JiSuan) are spelled differently, so a search by either name finds
        /// only one of them. It complements GetJieSuanDanList, which lists FinancialSettle records
        /// under MeterProject/{UserID}, whereas this route needs no user.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetJieSuanProjects?settleCode={settleCode}")]
        Results<RalveNia.DAL.PRINOTO_Model.HuBiao.FinancialInfo.FinancialInfo> GetJiSuanProjectsInSettleCode(string settleCode);


        #endregion


        #region 工作流

        /// <summary>
        /// 案件接手
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver")]
        string CaseHandOver(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);

        /// <summary>
        /// 案件退回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseDrawBack")]
        string CaseDrawBack(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);


        /// <summary>
        /// POST WorkFlow/CaseHandBack with a CaseInfo body, returning a string. It has the same
        /// signature as CaseHandOver, CaseDrawBack, CaseFinish, CaseDeposit, CaseUnDeposit and
        /// CaseCancel. The same CaseInfo shape therefore goes to any of these WorkFlow routes, and
        /// only the literal last segment selects the action. The string result is whatever the
        /// implementation reports, and none of these routes returns Status.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack")]
        string CaseHandBack(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);

        /// <summary>
        /// 案件办理完毕
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish")]
        string CaseFinish(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);





        /// <summary>
        /// Batch form of CaseFinish. The body is a List of CaseInfo despite the singular parameter
        /// name, and one string comes back for the whole list rather than one per case. Any
        /// per-case outcome therefore has to be carried inside that single string. An empty list is
        /// still a valid body.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinishMany")]
        string CaseFinishMany(List<RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo> caseInfo);
        /// <summary>
        /// Although it reads data, it is bound to POST at WorkFlow/GetHandoverTree, which lets the
        /// CaseInfo travel as a request body; a GET binding cannot take a body parameter. It
        /// returns a TreeNodeSerializable directly, without a Results wrapper. The route literal
        /// differs from the method name, so the URL and the method have to be searched for
        /// separately.
        /// </summary>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        TreeNodeSerializable GetStepHandoverToUsers(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);


        /// <summary>
        /// 案件挂接
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseDeposit")]
        string CaseDeposit(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);


        /// <summary>
        /// 案件撤销挂接
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseUnDeposit")]
        string CaseUnDeposit(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);



        /// <summary>
        /// 结案
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseCancel")]
        string CaseCancel(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);


        #endregion

        #region 工程方式确定书


        /// <summary>
        /// 获取所有的勘察员
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryExploreMan?UserID={UserID}")]
        Results<string> GetAllExploredPerson(string UserID);

        /// <summary>
        /// 导出一个计划用户导出excel
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportMeterHookInfo?projectID={ProjectID}")]
        Results<string> ExportMeterHookInfo(int ProjectID);

        #endregion

        #region  建设情况统计

        /// <summary>
        /// 得到建设情况信息
        /// </summary> 
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Construction/GetConstructionState?projectID={projectID}")]
        Results<ConstructionStateModel> GetConstructionState(string projectID);

        /// <summary>
        /// 得到建设情况的表后检查页签的信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(InterceptionType.NormalOperation)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Construction/GetConstructionSupervision?projectID={projectID}")]
        Results<ConstuctionSurpvisionModel> GetConstructionSupervision(string projectID);
        #endregion
    }
}
