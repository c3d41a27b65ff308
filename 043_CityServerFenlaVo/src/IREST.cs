/*
 * Declares the WCF web HTTP contract for a pipe-network project service. It covers project lists
 * and lifecycle checks, stage files and their reviews, point, line and region map data, scrap
 * records, statistics, map image export, geometry error reports with audits, and map marks kept in
 * groups. Each method answers the HTTP verb and URI template in its attribute, and path and query
 * variables bind to parameters by name. Results are serialized as JSON unless the method returns a
 * Stream or a Message. Several routes come as a GET carrying query parameters plus a POST on the
 * same path that takes the request body instead.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr;
using CityServer.DataTypes;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data.OleDb;
using System.IO;
using System.Web;
using System.ServiceModel;
using System.Xml.XPath;
using System.Data.SqlClient;
using Peldavia_MapGISCitySvr_Edit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CityWorkFlow;
using System.Timers;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using MelveTec.security;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using CityServer.FenlaVo.Model;
using Robot;
using System.Security.Policy;
using System.Runtime.ConstrainedExecution;
using NPOI.HSSF.Util;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// Every member of this interface carries OperationContract together with either WebGet or
    /// WebInvoke, so each one is exposed as an HTTP endpoint; a method without OperationContract
    /// would not be reachable even though the interface still declares it. WCF checks when the host
    /// opens that every variable in each UriTemplate has an input parameter of the same name, so
    /// renaming only the template variable or only the parameter stops the service from starting.
    /// The Namespace here qualifies the contract's names in metadata and XML messages; it does not
    /// change the relative paths the templates match.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {

        /// <summary>
        /// Declared through WebInvoke with Method set to GET, which dispatches the same way a
        /// WebGet would, on the fixed path CaseManage/test with no parameters. Because the return
        /// type is string and the response format is JSON, WCF writes the value as a JSON string
        /// literal. Plain text therefore reaches the client wrapped in double quotes, with any
        /// quotes or backslashes inside it escaped.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "CaseManage/test")]
        string test();
        // 获取项目列表
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "GetProData?proNode={proNode}&proStatus={proStatus}&proName={proName}&userName={userName}&isCheck={isCheck}&dateStart={dateStart}&dateEnd={dateEnd}&creater={creater}&region={region}&orderField={orderField}&isDesc={isDesc}&pageIndex={pageIndex}&pageSize={pageSize}&proType={proType}&proClient={proClient}&isDesignChange={isDesignChange}&projectSource={projectSource}&isCAD={isCAD}&measureUnit={measureUnit}&supervisorUnit={supervisorUnit}&installBuilUnit={installBuilUnit}&isMeasureReview={isMeasureReview}")]
        Results<ProInfoData> GetProData(string proNode, string proStatus, string proName, string userName, string isCheck, string dateStart, string dateEnd, string creater, string region, string orderField, string isDesc, int pageIndex, int pageSize, string proType, string proClient, string isDesignChange, string projectSource, int isCAD, string measureUnit, string supervisorUnit, string installBuilUnit, string isMeasureReview);

        // 添加项目
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
              UriTemplate = "AddProtData?proName={proName}&region={region}&creater={creater}&createDate={createDate}&station={station}&planner={planner}&proType={proType}&projectClient={projectClient}&entrustContacts={entrustContacts}&parentCode={parentCode}&projectSource={projectSource}&associatedNumber={associatedNumber}&addNotes={addNotes}")]
        Status AddProtData(string proName, string region, string creater, string createDate, string station, string planner, string proType, string projectClient, string entrustContacts, string parentCode,string projectSource,string associatedNumber,string addNotes);

        // 删除项目
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
              UriTemplate = "DeleteProData?proCode={proCode}&proName={proName}&proDeleter={proDeleter}&proNode={proNode}")]
        Status DeleteProData(string proCode, string proName, string proDeleter, string proNode);

        // 编辑项目
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "EditProtData?proCode={proCode}&proName={proName}&region={region}&creater={creater}&createDate={createDate}&planner={planner}&proType={proType}&projectClient={projectClient}&entrustContacts={entrustContacts}&parentCode={parentCode}&associatedNumber={associatedNumber}&addNotes={addNotes}")]
        Status EditProtData(string proCode, string proName, string region, string creater, string createDate, string planner, string proType, string projectClient, string entrustContacts, string parentCode,string associatedNumber,string addNotes);

        // 变更项目状态
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
               UriTemplate = "ChangeProState?proNode={proNode}&toProStatus={toProStatus}&proCode={proCode}&auditor={auditor}&opinion={opinion}&fileUrl={fileUrl}&submitter={submitter}")]
        Status ChangeProState(string proNode, string toProStatus, string proCode, string auditor, string opinion, string fileUrl,string submitter);


        // 项目环节审核操作
        /// <summary>
        /// 
        /// </summary>
        /// <param name="proNode">节点名称（规划方案，设计或施工）</param>
        /// <param name="toProStatus">下一个状态(规划方案 (完成)/ 设计期 (完成)/ 施工期 (完成))</param>
        /// <param name="proCode">项目编号</param>
        /// <param name="opinion">审核意见</param>
        /// <param name="state">审核结果(确认通过/退回修改)</param>
        /// <param name="id">申请记录成功时返回的id值，用于区分不同环节的资料上传</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "ProCheck?proNode={proNode}&toProStatus={toProStatus}&proCode={proCode}&opinion={opinion}&state={state}&id={id}&actualAuditor={actualAuditor}&auditoDate={auditoDate}&operation={operation}&isReview={isReview}&comReviewStatus={comReviewStatus}&comReviewOption={comReviewOption}&buildCompleteder={buildCompleteder}&transferToReview={transferToReview}&buildToCompleteReviewer={buildToCompleteReviewer}&buildToCompleteStatus={buildToCompleteStatus}&manageToCompleteReviewer={manageToCompleteReviewer}&manageToCompleteStatus={manageToCompleteStatus}&isWholeReview={isWholeReview}&buildToCompleteOpinion={buildToCompleteOpinion}&manageToCompleteOpinion={manageToCompleteOpinion}")]
        Status ProCheck(string proNode, string toProStatus, string proCode, string opinion, string state, string id, string actualAuditor, string auditoDate, string operation,int isReview,string comReviewStatus,string comReviewOption,string buildCompleteder,string transferToReview,string buildToCompleteReviewer,string buildToCompleteStatus,string manageToCompleteReviewer, string manageToCompleteStatus, int isWholeReview, string buildToCompleteOpinion, string manageToCompleteOpinion);

        // 添加点线数据
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "AddPointLineData")]
        Status AddPointLineData(List<PipeData> items);


        /// <summary>
        /// 删除点线数据
        /// </summary>
        /// <param name="proCode">项目编号</param>
        /// <param name="pipeCode">gis码</param>
        /// <param name="geomType">点线类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "DelPointLineData?proCode={proCode}&pipeCode={pipeCode}&geomType={geomType}")]
        Status DelPointLineData(string proCode, string pipeCode, string geomType);

        /// <summary>
        /// 移动点位数据
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "movePoint")]
        Status movePoint(List<MovePipeModel> items);

        /// <summary>
        /// 添加多边形
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="geomType"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "AddRegion?proCode={proCode}&geomType={geomType}&geometry={geometry}")]
        Status AddRegion(string proCode, string geomType, string geometry);

        /// <summary>
        /// 获取项目点线图层数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="proNode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "GetProMapData?proCode={proCode}&proNode={proNode}")]
        Results<PipeModel> GetProMapData(string proCode, string proNode);

        /// <summary>
        /// 施工阶段数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="proNode"></param>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "GettBuildMapData?proCode={proCode}&proNode={proNode}&fileID={fileID}")]
        Results<PipeModel> GettBuildMapData(string proCode, string proNode, string fileID);

        /// <summary>
        /// 编辑某点线图层属性数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="pipeCode"></param>
        /// <param name="geomType"></param>
        /// <param name="fieldNames"></param>
        /// <param name="fieldValues"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "EditPipeAttData?proCode={proCode}&pipeCode={pipeCode}&geomType={geomType}&fieldNames={fieldNames}&fieldValues={fieldValues}&remarks={remarks}")]
        Status EditPipeAttData(string proCode, string pipeCode, string geomType, string fieldNames, string fieldValues, string remarks);
       /// <summary>
       /// 编辑某点线图层属性数据
       /// </summary>
       /// <param name="requestStream"></param>
       /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "EditPipeAttData")]
        Status EditPipeAttDataPost(Stream requestStream);
        // 获取项目资料数据
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "GetProSubmitInfo?proCode={proCode}&proNode={proNode}")]
        Results<ProSubmitModel> GetProSubmitInfo(string proCode, string proNode);

        /// <summary>
        ///将规划方案数据导入GIS
        /// </summary>
        /// <param name="userId">用户名</param>
        /// <param name="mapServerName">文档名称</param>
        /// <param name="netName">网络名</param>
        /// <param name="proCode">项目编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "{userId}/{mapServerName}/DrawData2Gis?proCode={proCode}&serverIp={ip}&serverPort={port}&netName={netName}")]
        Status DrawData2Gis(string userId, string mapServerName, string netName, string proCode, string ip, string port);
        /// <summary>
        /// 将规划方案数据导入GIS（IIS调用接口）
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "IISDrawData2Gis?proCode={proCode}")]
        Status IISDrawData2Gis(string proCode);

        /// <summary>
        /// 获取文件数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetProFileData?proCode={proCode}&proNode={proNode}&isCAD={isCAD}&isSurvey={isSurvey}")]
        Results<ProFileModel> GetProFileData(string proCode, string proNode, int isCAD, int isSurvey);


        /// <summary>
        /// 施工阶段上传文件数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetBuildFileData?userName={userName}&proCode={proCode}&proNode={proNode}&dateStart={dateStart}&dateEnd={dateEnd}&type={type}&isReview={isReview}")]
        Results<BuildFileModel> GetBuildFileData(string userName, string proCode, string proNode, string dateStart, string dateEnd, string type, int isReview);

        /// <summary>
        /// Uses WebInvoke with Method GET instead of WebGet, which routes identically. The only
        /// input, company, comes from the query string: if the key is left out the parameter
        /// arrives as null, and if it is present but blank it arrives as an empty string, so
        /// routing never rejects the call for lack of a company. The List&lt;string&gt; result is
        /// serialized as a JSON array of strings; an empty list becomes an empty array, and a null
        /// return is written as JSON null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "queryInstall?company={company}")]
        List<string> queryInstall(string company);

        /// <summary>
        /// 施工阶段文件审核
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "BuilStageCheck?fileID={fileID}&auditoType={auditoType}&auditor={auditor}&state={state}&operation={operation}&totalAuditor={totalAuditor}&manageReviewOpinions={manageReviewOpinions}&manageReviewer={manageReviewer}&buildReviewOpinions={buildReviewOpinions}&buildReviewer={buildReviewer}&isReview={isReview}&reviewCheck={reviewCheck}&proCode={proCode}")]
        Status BuilStageCheck(string fileID, string auditoType,  string auditor, string state,string operation,string totalAuditor, string manageReviewOpinions, string manageReviewer, string buildReviewOpinions, string buildReviewer,int isReview,string reviewCheck,string proCode);


        /// <summary>
        /// 项目各阶段添加文件
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "AddProFileData?proCode={proCode}&uploader={uploader}&uploadDate={uploadDate}&fileUrl={fileUrl}&proNode={proNode}&isCAD={isCAD}&resultType={resultType}&pipeLength={pipeLength}&isSurvey={isSurvey}")]
        Status AddProFileData(string proCode, string uploader, string uploadDate, string fileUrl, string proNode, int isCAD, string resultType, string pipeLength, int isSurvey);


        /// <summary>
        /// 施工阶段添加文件
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "AddBuildFileData?proCode={proCode}&uploader={uploader}&uploadDate={uploadDate}&pFileUrl={pFileUrl}&lFileUrl={lFileUrl}&pictureUrl={pictureUrl}&proNode={proNode}&pipeLength={pipeLength}&sectionName={sectionName}")]
        Status AddBuildFileData(string proCode, string uploader, string uploadDate, string pFileUrl, string lFileUrl,string pictureUrl, string proNode, string pipeLength, string sectionName);
       /// <summary>
       /// 添加阶段子标题
       /// </summary>
       /// <param name="sectionName"></param>
       /// <param name="fileID"></param>
       /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
     UriTemplate = "AddSectionName?sectionName={sectionName}&fileID={fileID}")]
        Status AddSectionName(string sectionName, string fileID);


        /// <summary>
        /// 施工阶段修改文件
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "EditBuildFileData?proCode={proCode}&proNode={proNode}&fileID={fileID}&reviser={reviser}&reviseDate={reviseDate}&pFileUrl={pFileUrl}&lFileUrl={lFileUrl}")]
        Status EditBuildFileData(string proCode, string proNode, string fileID, string reviser, string reviseDate, string pFileUrl, string lFileUrl);


        /// <summary>
        /// 阶段文件上传规土部门审核
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="fileID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "BuildFileCheck?proCode={proCode}&fileID={fileID}&auditoType={auditoType}&auditInitiationTime={auditInitiationTime}&initiatingAuditor={initiatingAuditor}")]
        Status BuildFileCheck(string proCode, string fileID, string auditoType, string initiatingAuditor, string auditInitiationTime);



        //删除文件
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "DeleteProFile?fielID={fielID}&isCAD={isCAD}")]
        Status DeleteProFile(string fielID,int isCAD);


        /// <summary>
        /// Takes the construction-stage file by the three query keys proCode, proNode and fileID,
        /// all bound as strings. WCF applies no conversion or validation to them, so a missing key
        /// reaches the method as null and a blank one as an empty string. This differs from
        /// DeleteProFile above, which identifies a file by the single query key fielID (spelled
        /// that way in its template) plus an int isCAD. A non-numeric isCAD there fails conversion
        /// before the method runs, while nothing here can fail at that stage.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "DeleteBuildFile?proCode={proCode}&proNode={proNode}&fileID={fileID}")]
        Status DeleteBuildFile(string proCode, string proNode, string fileID);


        /// <summary>
        /// 获取规划方案可粘贴的数据
        /// </summary>
        /// <param name="proName">项目名称</param>
        /// <param name="creater">项目创建人</param>
        /// <param name="planner">规划方案编制人</param>
        /// <param name="region">所属区域</param>
        /// <param name="dateStart">开始日期</param>
        /// <param name="dateEnd">结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "GetPlanToGisData?proName={proName}&creater={creater}&planner={planner}&region={region}&dateStart={dateStart}&dateEnd={dateEnd}")]
        Results<ProInfoData> GetPlanToGisData(string proName, string creater, string planner, string region, string dateStart, string dateEnd);

        // 项目施工阶段回退到设计阶段的调用接口
        /// <summary>
        /// 
        /// </summary>
        /// <param name="proCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "ProChangeStateEdit?proCode={proCode}")]
        Status ProChangeStateEdit(string proCode);

        // 同步集团公司人员和机构
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "SyncCompanyGroupsAndUsers?detail={detail}")]
        string SyncCompanyGroupsAndUsers(string detail);
        


        /// <summary>
        /// 施工阶段，编辑建设单位
        /// </summary>
        /// <param name="builState">建设状态</param>
        /// <param name="builManage">建设管理</param>
        /// <param name="builCompany">建设单位</param>
        /// <param name="constructor">施工单位</param>
        /// <param name="builContact">建设单位联系人</param>
        /// <param name="builRemarks">备注</param>
        /// <param name="measure">测量</param>
        /// <param name="supervisor">监查</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
          UriTemplate = "EditBuilData?proCode={proCode}&builState={builState}&builManage={builManage}&builCompany={builCompany}&installBuilCompany={installBuilCompany}&constructor={constructor}&builContact={builContact}&builRemarks={builRemarks}&measure={measure}&supervisor={supervisor}&engineerConstruction={engineerConstruction}&majorRepairNum={majorRepairNum}&entrustingDate={entrustingDate}&engineeringStatus={engineeringStatus}")]
        Status EditBuilData(string proCode, string builState, string builManage, string builCompany, string installBuilCompany, string constructor, string builContact, string builRemarks, string measure, string supervisor, string engineerConstruction, string majorRepairNum, string entrustingDate,string engineeringStatus);

        /// <summary>
        ///   获取项目列表
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">正序或者倒叙</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectStage">当前阶段</param>
        /// <param name="region">所属县区</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "GetProParameter?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectName={projectName}&projectStage={projectStage}&region={region}&planStart={planStart}&planEnd={planEnd}&designStart={designStart}&designEnd={designEnd}&completionStart={completionStart}&completionEnd={completionEnd}&Planner={Planner}&PlanningAuditor={PlanningAuditor}&Designer={Designer}&DesignReviewer={DesignReviewer}&builder={builder}&ConstructionAuditor={ConstructionAuditor}")]
        Results<ProParameter> GetProParameter(string pageSize, string pageIndex, string sortFields, string direction, string projectName, string projectStage, string region, string planStart, string planEnd, string designStart, string designEnd, string completionStart, string completionEnd, string Planner, string PlanningAuditor, string Designer, string DesignReviewer, string builder, string ConstructionAuditor);

        /// <summary>
        /// Returns a Results&lt;ProScrapModel&gt; filtered only by proCode. A missing proCode binds
        /// as null rather than failing the route. The write endpoints below name the project key
        /// ProjectCode, not proCode. A client that reads these records here and writes them through
        /// AddProScrapData has to use both spellings, and renaming either template key changes the
        /// public query string for that endpoint alone.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "GetProScrapData?proCode={proCode}")]
        Results<ProScrapModel> GetProScrapData(string proCode);
        /// <summary>
        /// Binds every value as a plain string, including IsDigOut and the plural oIDs, gisCodes,
        /// geometrys and distances. WCF therefore performs no splitting of lists and no numeric or
        /// boolean conversion, and the list encoding a client uses has to agree with whatever the
        /// implementing class parses. Geometry text travels inside the query string, so characters
        /// such as &amp;, # or + must be percent-encoded by the client or the value will be cut
        /// short or altered. The total size is also bounded by the server's URL length limit, which
        /// the POST form on the same path does not face.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "AddProScrapData?layerID={layerID}&layerName={layerName}&oIDs={oIDs}&gisCodes={gisCodes}&geomType={geomType}&geometrys={geometrys}&IsDigOut={IsDigOut}&ProjectCode={ProjectCode}&distances={distances}")]
        Status AddProScrapData(string layerID, string layerName, string oIDs, string gisCodes, string geomType, string geometrys, string IsDigOut, string ProjectCode, string distances);
        /// <summary>
        /// Shares the AddProScrapData path with the GET form above; WCF picks between the two by
        /// HTTP method, since only one of them is declared for POST. Despite its name, the
        /// requestStream parameter is typed PScrapModel, so the body is deserialized into that
        /// model before the call instead of being handed over as raw bytes. The default body style
        /// is Bare, so the body must be the model itself, not an object wrapping it. A body that
        /// does not fit the model fails before the method runs, and members absent from the body
        /// keep their default values.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "AddProScrapData")]
        Status AddProScrapDataPost(PScrapModel requestStream);
        /// <summary>
        /// IDs is one string, so an entire batch of record ids travels as a single text value; the
        /// separator is whatever the implementing class splits on, since WCF does not split it.
        /// There is only one attrValue for the whole IDs string, so a single request through this
        /// form cannot assign different values to different ids. Long id lists also push against
        /// URL length limits, which the POST variant on the same path avoids by reading the body
        /// instead.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "BatchEditScrapAttrValue?IDs={IDs}&attrValue={attrValue}")]
        Status BatchEditScrapAttrValue(string IDs, string attrValue);
        /// <summary>
        /// POST counterpart of the batch edit on the same BatchEditScrapAttrValue path, told apart
        /// from the GET form by HTTP method. The Stream parameter receives the request body exactly
        /// as sent, with no deserialization. The content type and layout a client posts therefore
        /// have to match what the implementing class reads, and WCF reports no format error of its
        /// own. The reply is still a Status serialized to JSON, because only the input is raw here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "BatchEditScrapAttrValue")]
        Status BatchEditScrapAttrValuePost(Stream requestStream);
        /// <summary>
        /// Like the batch edit, the whole set of ids to remove arrives as one IDs string, with no
        /// splitting done by WCF. A request with IDs blank or missing still reaches the method, as
        /// an empty string or as null respectively, so routing never filters out an empty batch.
        /// The operation is bound to HTTP GET, and the same path also accepts a POST body through
        /// BatchDeleteScrapDataPost below.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "BatchDeleteScrapData?IDs={IDs}")]
        Status BatchDeleteScrapData(string IDs);
        /// <summary>
        /// Same BatchDeleteScrapData path as the GET form, selected when the request method is
        /// POST. The body is passed through unparsed as a Stream, so the ids are no longer limited
        /// by URL length or query-string encoding, but their format is defined entirely by what the
        /// implementing class reads from the stream. The Status result is serialized to JSON
        /// exactly as for the GET variant.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
         UriTemplate = "BatchDeleteScrapData")]
        Status BatchDeleteScrapDataPost(Stream requestStream);

        /// <summary>
        /// Unlike GetProData, which declares pageIndex and pageSize as int, this list takes them as
        /// strings. WCF therefore accepts any text here, including blank values, and a non-numeric
        /// page number is not rejected before the method runs; conversion is up to the implementing
        /// class. sortFields and direction are also raw strings. The first seven filters match
        /// GetCountNumOfStateType parameter for parameter, so a client can request a page of plan
        /// projects and the matching state counts with one set of filter values.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetPlanProjectList?areaName={areaName}&createTime={createTime}&planMan={planMan}&auditor={auditor}&createMan={createMan}&state={state}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&cycle={cycle}")]
        Results<PlanProjectData> GetPlanProjectList(string areaName, string createTime, string planMan, string auditor, string createMan, string state, string info, string pageIndex, string pageSize, string sortFields, string direction, string cycle);

        /// <summary>
        /// Takes no input and returns a string. With the JSON response format, WCF writes that
        /// string as a single JSON string value. If the implementing class returns JSON text, the
        /// client receives it quoted and escaped and has to parse it a second time. The typed list
        /// endpoints around it, such as GetPlanProjectList, return objects that are serialized once
        /// and need no second parse.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetSelectValueOfPlanProject")]
        string GetSelectValueOfPlanProject();

        /// <summary>
        /// Accepts exactly the seven filters that open GetPlanProjectList (areaName, createTime,
        /// planMan, auditor, createMan, state and info) but not the paging, sorting or cycle
        /// values. The counts are therefore computed over the whole filtered set, not over a page.
        /// The result is a string, so, as with GetSelectValueOfPlanProject, it reaches the client
        /// as a JSON string literal. GetCountNumOfDesignStateType and GetScrapSummary, by contrast,
        /// return typed objects.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetCountNumOfStateType?areaName={areaName}&createTime={createTime}&planMan={planMan}&auditor={auditor}&createMan={createMan}&state={state}&info={info}")]
        string GetCountNumOfStateType(string areaName, string createTime, string planMan, string auditor, string createMan, string state, string info);

        /// <summary>
        /// Filters construction-stage projects by area, creation time, measurement unit,
        /// supervision unit and a free-text info value, then pages and sorts. pageIndex, pageSize,
        /// sortFields and direction are strings, so WCF accepts any text for them without
        /// conversion. The five filters are the same ones GetCountNumOfBuildStateType accepts, in
        /// the same order, so the same query values can feed both calls.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "GetBuildProjectList?areaName={areaName}&createTime={createTime}&measurementUnit={measurementUnit}&supervisionUnit={supervisionUnit}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<BuildProjectData> GetBuildProjectList(string areaName, string createTime, string measurementUnit, string supervisionUnit, string info, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// Returns a string without parameters. The JSON response format turns the return value
        /// into a quoted JSON string literal, so structured data built as JSON text by the
        /// implementing class arrives double-encoded. The client has to parse that text again after
        /// reading the response, as with the plan and completed-project select-value endpoints.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "GetSelectValueOfBuildProject")]
        string GetSelectValueOfBuildProject();
        /// <summary>
        /// Uses the five filters of GetBuildProjectList without its paging and sorting keys. The
        /// totals therefore describe the whole filtered set regardless of which page a client is
        /// showing. The count result is declared as string rather than a typed model, so it reaches
        /// the client as one escaped JSON string, not as a JSON object with named fields.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetCountNumOfBuildStateType?areaName={areaName}&createTime={createTime}&measurementUnit={measurementUnit}&supervisionUnit={supervisionUnit}&info={info}")]
        string GetCountNumOfBuildStateType(string areaName, string createTime, string measurementUnit, string supervisionUnit, string info);



        /// <summary>
        /// Has the same shape as the construction-stage list but adds a completeAuditor filter
        /// between supervisionUnit and info. Paging and sorting values are strings here too, so
        /// blank or non-numeric page values reach the method unconverted. The six filters match
        /// GetCountNumOfCompletedStateType one for one, so a page and its counts can come from
        /// identical filter values.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "GetCompletedProjectList?areaName={areaName}&createTime={createTime}&measurementUnit={measurementUnit}&supervisionUnit={supervisionUnit}&completeAuditor={completeAuditor}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<CompletedProjectData> GetCompletedProjectList(string areaName, string createTime, string measurementUnit, string supervisionUnit, string completeAuditor, string info, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// No parameters, string result. Under the JSON response format the returned text is
        /// emitted as a JSON string literal, with quotes and backslashes inside it escaped. A
        /// client expecting an object or array must parse the string it receives a second time.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "GetSelectValueOfCompletedProject")]
        string GetSelectValueOfCompletedProject();
        /// <summary>
        /// Takes the six filters of GetCompletedProjectList, including completeAuditor, and none of
        /// its paging or sorting keys. Leaving a filter key out of the query string binds it as
        /// null, and sending it empty binds an empty string. Which of those counts as "no filter"
        /// is decided by the implementing class, not by the route. Like the other count endpoints
        /// that return string, its reply is a JSON string literal.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetCountNumOfCompletedStateType?areaName={areaName}&createTime={createTime}&measurementUnit={measurementUnit}&supervisionUnit={supervisionUnit}&completeAuditor={completeAuditor}&info={info}")]
        string GetCountNumOfCompletedStateType(string areaName, string createTime, string measurementUnit, string supervisionUnit, string completeAuditor, string info);

        /// <summary>
        /// 统计管理生命周期数据查询
        /// </summary>
        /// <param name="status">项目状态</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "StatisticalManage/GetLifeCycleData?status={status}")]
        LifeCycleResModal GetLifeCycleData(string status);


        /// <summary>
        /// 统计管理生命周期数据导出
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="statisticsType">统计类型（按区县统计  按状态统计）</param>
        /// <param name="timeDimension">时间维度 （年 季  月）</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "LifeCycleDataExport?startTime={startTime}&endTime={endTime}&statisticsType={statisticsType}&timeDimension={timeDimension}")]
        ExportResult LifeCycleDataExport(string startTime, string endTime, string statisticsType, string timeDimension);


        /// <summary>
        /// Export the map depends on the map service and parameters.
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="f"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <param name="dpi"></param>
        /// <param name="imageSR"></param>
        /// <param name="bboxSR"></param>
        /// <param name="format"></param>
        /// <param name="layerDefs"></param>
        /// <param name="layers"></param>
        /// <param name="transparent"></param>
        /// <param name="time"></param>
        /// <param name="layerTimeOptions"></param>
        /// <param name="dynamicLayers"></param>
        /// <param name="gdbVersion"></param>
        /// <param name="mapScale">Parameter is designed to scale the size of the symbol based on the map scale.</param>
        /// <param name="annotation"></param>
        /// <param name="disableCache"></param>
        /// <param name="token"></param>
        /// <returns>Stream</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/export?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}&token={token}")]
        Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR,
            string format, string layerDefs, string layers, string transparent, string time, 
            string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token);

         /// <summary>
        /// Export the map depends on the map service and parameters.
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="f"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <param name="dpi"></param>
        /// <param name="imageSR"></param>
        /// <param name="bboxSR"></param>
        /// <param name="format"></param>
        /// <param name="layerDefs"></param>
        /// <param name="transparent"></param>
        /// <param name="time"></param>
        /// <param name="layerTimeOptions"></param>
        /// <param name="layers"></param>
        /// <param name="gdbVersion"></param>
        /// <param name="mapScale">Parameter is designed to scale the size of the symbol based on the map scale.</param>
        /// <returns>Stream</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportDynamicAnnotation?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&layers={layers}&gdbVersion={gdbVersion}&mapScale={mapScale}")]
        Stream ExportDynamicAnnotation(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR,
            string format, string layerDefs, string transparent, string time,
            string layerTimeOptions, string layers, string gdbVersion, string mapScale);
        /// <summary>
        /// 统计管理阶段项目数量查询
        /// </summary>
        /// <param name="status">项目状态</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "StatisticalManage/GetStageQuantity?status={status}&startTime={startTime}&endTime={endTime}")]
        StageQuantityResModal GetStageQuantity(string status, string startTime, string endTime);


        /// <summary>
        /// 统计管理各阶段项目趋势分析 
        /// </summary>
        /// <param name="status">项目状态</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "StatisticalManage/GetTrendData?status={status}")]
        TrendAnalysisResModal GetTrendData(string status);




        /// <summary>
        /// 区域分析-各区县情况
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "StatisticalManage/GetAreaAnalyseData")]
        DataForAreaResModal GetAreaAnalyseData();

        /// <summary>
        /// 区域分析-整体情况
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "StatisticalManage/GetAreaAnalyseOverViewData?year={year}")]
        DataForAreaOverResModal GetAreaAnalyseOverViewData(string year);


        /// <summary>
        /// Lists scrap projects filtered by area, creation time, creating user, auditor and free
        /// text, then pages and sorts them. pageIndex, pageSize, sortFields and direction arrive as
        /// unconverted strings. The five filters are exactly the parameters of GetScrapSummary, so
        /// a client can request a page and its summary with the same values.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetScrapProjectList?areaName={areaName}&createTime={createTime}&createMan={createMan}&auditor={auditor}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<ScrapProjectData> GetScrapProjectList(string areaName, string createTime, string createMan, string auditor, string info, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// Takes the same five filters as GetScrapProjectList without paging or sorting, so the
        /// summary covers every matching record, not one page. Unlike the plan, construction and
        /// completed count endpoints, which return string, this one returns a typed ScrapStates.
        /// That model is serialized once as a JSON object, so the client reads its fields directly
        /// without a second parse.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetScrapSummary?areaName={areaName}&createTime={createTime}&createMan={createMan}&auditor={auditor}&info={info}")]
        ScrapStates GetScrapSummary(string areaName, string createTime, string createMan, string auditor, string info);

        /// <summary>
        /// No inputs and a string return. The value is written as a JSON string literal under the
        /// JSON response format, so any JSON text the implementing class builds arrives quoted and
        /// escaped. This matches how the plan, construction and completed select-value endpoints
        /// deliver their results.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetSelectValueOfScrapProject")]
        string GetSelectValueOfScrapProject();



        /// <summary>
        /// The POST body is deserialized into a List&lt;PipeData&gt;, the same element type that
        /// AddPointLineData accepts, so both endpoints take the same payload shape. With the
        /// default Bare body style, the body must be the array itself, not an object wrapping it.
        /// An empty array binds as an empty list, and a body that cannot be read as PipeData items
        /// fails before the method runs. The result is an errorData object, not the Status that
        /// AddPointLineData returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GisDataCheck")]
        errorData GisDataCheck(List<PipeData> hisExcelDatas);




        /// <summary>
        /// 设计项目列表
        /// </summary>
        /// <param name="areaName">行政区划</param>
        /// <param name="createTime">创建时间</param>
        /// <param name="wtf">委托方</param>
        /// <param name="type">项目类型</param>
        /// <param name="info">关键字查询</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetDesignProjectList?areaName={areaName}&createTime={createTime}&wtf={wtf}&type={type}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<DesignProjectData> GetDesignProjectList(string areaName, string createTime, string wtf, string type, string info, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// 获取设计阶段各种下拉筛选框的值
        /// </summary>
        /// <param name="name">计划人员个设计人员name值</param>
        /// <returns>List</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
      UriTemplate = "GetSelectValueOfDesignProject?name={name}")]
        List<string> GetSelectValueOfDesignProject(string name);

        /// <summary>
        /// 获取设计阶段项目状态数量
        /// </summary>
        /// <param name="areaName">行政区划</param>
        /// <param name="createTime">创建时间</param>
        /// <param name="wtf">委托方</param>
        /// <param name="type">项目类型</param>
        /// <param name="info">关键字查询</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
       UriTemplate = "GetCountNumOfDesignStateType?areaName={areaName}&createTime={createTime}&wtf={wtf}&type={type}&info={info}")]
        DesignStatusNum GetCountNumOfDesignStateType(string areaName, string createTime, string wtf, string type, string info);

        /// <summary>
        /// 日志添加
        /// </summary>
        /// <param name="log">日志信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "AddOperLog")]
        string AddOperLog(LogModal log);

        /// <summary>
        /// 流程节点发送消息给下一个节点
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "FlowNodeSendMessage")]
        Status FlowNodeSendMessage();

        /// <summary>
        /// 流程审核传递当前节点的处理人
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="currentNode"></param>
        /// <param name="submitter"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "AddAuditorRecord?proCode={proCode}&currentNode={currentNode}&submitter={submitter}&operation={operation}")]
        Status AddAuditorRecord(string proCode, string currentNode, string submitter,string operation);


        /// <summary>
        /// 状态为待招投标的项目来插入设备数据
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "InsertProjcetEauipDataToGis?status={status}")]
        Status InsertProjcetEauipDataToGis(string status);

        /// <summary>
        /// 状态为待设计的项目来更新设备数据
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "UpdateProjcetEauipDataToGis?status={status}")]
        Status UpdateProjcetEauipDataToGis(string status);

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="proNode"></param>
        /// <param name="proName"></param>
        /// <param name="isCheck">状态(是否审核)</param>
        /// <param name="dateStart"></param>
        /// <param name="dateEnd"></param>
        /// <param name="creater"></param>
        /// <param name="region"></param>
        /// <param name="orderField">排序字段</param>
        /// <param name="isDesc">是否降序</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "GetProDatas?proNode={proNode}&proStatus={proStatus}&proName={proName}&userName={userName}&isCheck={isCheck}&dateStart={dateStart}&dateEnd={dateEnd}&creater={creater}&region={region}&orderField={orderField}&isDesc={isDesc}&pageIndex={pageIndex}&pageSize={pageSize}&proType={proType}&proClient={proClient}&isDesignChange={isDesignChange}&projectSource={projectSource}&isCAD={isCAD}&measureUnit={measureUnit}&supervisorUnit={supervisorUnit}&installBuilUnit={installBuilUnit}")]
        Results<ProInfoData> GetProDatas(string proNode, string proStatus, string proName, string userName, string isCheck, string dateStart, string dateEnd, string creater, string region, string orderField, string isDesc, int pageIndex, int pageSize, string proType, string proClient, string isDesignChange, string projectSource, int isCAD, string measureUnit, string supervisorUnit, string installBuilUnit);





        #region  
        /// <summary>
        ///     上报要素
        /// </summary>
        /// <param name="reporter"></param>
        /// <param name="auditor"></param>
        /// <param name="jhxx"></param>
        /// <param name="jhfw"></param>
        /// <param name="errorDescription"></param>
        /// <param name="operAliasName"></param>
        /// <param name="chushen"></param>
        /// <param name="reporterStation"></param>
        /// <param name="eventType"></param>
        /// <param name="eventSource"></param>
        /// <param name="address"></param>
        /// <param name="contactNumber"></param>
        /// <param name="reporterDepart"></param>
        /// <param name="layerIds"></param>
        /// <param name="objectIds"></param>
        /// <param name="mapServerName"></param>
        /// <param name="tablePrefix"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "{mapServerName}/reportGeometryErrorByAudit?reporter={reporter}&auditor={auditor}&jhxx={jhxx}&jhfw={jhfw}&errorDescription={errorDescription}&operAliasName={operAliasName}&chushen={chushen}&reporterStation={reporterStation}&eventType={eventType}&eventSource={eventSource}&address={address}&contactNumber={contactNumber}&reporterDepart={reporterDepart}&layerIds={layerIds}&objectIds={objectIds}&reporterName={reporterName}&auditorName={auditorName}&tablePrefix={tablePrefix}&handleStation={handleStation}")]
        Message ReportGeometryErrorByAudit(string mapServerName, string reporter, string auditor, string jhxx, string jhfw, string errorDescription, string operAliasName, string chushen, string reporterStation, string eventType, string eventSource,
                                            string address, string contactNumber, string reporterDepart, string layerIds, string objectIds, string reporterName, string auditorName, string tablePrefix,string handleStation);
       /// <summary>
        ///     上报要素
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "{mapServerName}/reportGeometryErrorByAudit")]
        Message ReportGeometryErrorByAuditPost(string mapServerName,Stream requestStream);
        
        /// <summary>
        /// 错误要素上传照片等附件
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, 
            UriTemplate = "{mapServerName}/uploadGeometryErrorAttachment/{id}")]
        Message UploadGeometryErrorAttachment(string mapServerName, string id, Stream stream);

        /// <summary>
        /// 获取错误要素附件列表
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/getGeometryErrorAttachmentList?id={id}")]
        Message GetGeometryErrorAttachmentList(string mapServerName, string id);

        /// <summary>
        /// 获取错误要素附件
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/getAttachmentDetail/{id}/{fileName}")]
        Stream GetAttachmentDetail(string mapServerName, string id, string fileName);

        /// <summary>
        /// 审核员获取错误报错数据
        /// </summary>
        /// <param name="chushen"></param>
        /// <param name="auditor"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/getUpdateGraphForAudit?auditor={auditor}&reporter={reporter}&starttime={starttime}&endtime={endtime}&operAliasName={operAliasName}&reporterDepart={reporterDepart}&reporttime={reporttime}&layerName={layerName}&chushen={chushen}&eventstate={eventstate}&eventType={eventType}&tablePrefix={tablePrefix}")]
        List<AuditDataAttr> GetUpdateGraphForAudit(string mapServerName, string auditor, string reporter, string starttime, string endtime, string operAliasName, string reporterDepart, string reporttime,string layerName, string chushen, string eventstate, string eventType, string tablePrefix);

        /// <summary>
        /// 质量初审员审核纠错信息（一审）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="opinion"></param>
        /// <param name="auditState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/auditUpdateGraph_chushen?id={id}&opinion={opinion}&auditState={auditState}&tablePrefix={tablePrefix}")]
        Message AuditUpdateGraph_chushen(string mapServerName, string id, string opinion, string auditState,string tablePrefix);


        /// <summary>
        /// 质量核查员审核纠错信息（二审）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="opinion"></param>
        /// <param name="auditState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/auditUpdateGraph?id={id}&opinion={opinion}&auditState={auditState}&gj={gj}&auditAfterFileUrl={auditAfterFileUrl}&tablePrefix={tablePrefix}")]
        Message AuditUpdateGraph(string mapServerName, string id, string opinion, string auditState, string gj, string auditAfterFileUrl, string tablePrefix);
        
        /// <summary>
        /// mapServerName is a path segment, so the route only matches when that segment is present
        /// and non-empty. The id, the three file URL values and tablePrefix are query parameters
        /// that bind as null when left out. Because the file URLs travel inside the query string, a
        /// URL containing &amp; or ? must be percent-encoded by the client, or it is split into
        /// separate query keys and reaches the method truncated. The return type is Message, so the
        /// response body is whatever the implementing class builds rather than a JSON-serialized
        /// object.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/sendPic?id={id}&auditBeforeFileUrl={auditBeforeFileUrl}&auditAfterFileUrl={auditAfterFileUrl}&errorFileUrl={errorFileUrl}&tablePrefix={tablePrefix}")]
        Message sendPic(string mapServerName, string id, string auditBeforeFileUrl, string auditAfterFileUrl, string errorFileUrl,string tablePrefix);
        

        
        /// <summary>
        /// 错误要素修改属性值
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="fieldNames"></param>
        /// <param name="oldValues"></param>
        /// <param name="newValues"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/{layerId}/updateAtt?objectId={objectId}&fieldNames={fieldNames}&oldValues={oldValues}&newValues={newValues}&operName={operName}&reporter={reporter}&auditor={auditor}&operAliasName={operAliasName}&reporterDepart={reporterDepart}&identifier={identifier}&chushen={chushen}&reporterStation={reporterStation}&eventSource={eventSource}")]
        Message UpdateAtt(string mapServerName, string layerId, int objectId, string fieldNames, string oldValues, string newValues, string operName, string reporter, string auditor, string operAliasName, string reporterDepart, string identifier, string chushen, string reporterStation, string eventSource);

        /// <summary>
        /// 审核修改属性值
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="fieldNames"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/{layerId}/auditUpdateAttr?objectId={objectId}&id={id}&fieldNames={fieldNames}&fieldValues={fieldValues}&opinion={opinion}&auditState={auditState}")]
        Message AuditUpdateAttr(string mapServerName, string layerId, string objectId, string id, string fieldNames, string fieldValues, string opinion, string auditState);

        /// <summary>
        /// 统计纠错要素
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/getErrorStat?starttime={starttime}&endtime={endtime}&tablePrefix={tablePrefix}&station={station}")]
        Message GetErrorStat(string mapServerName, string starttime, string endtime, string tablePrefix,string station);

        /// <summary>
        /// 统计纠错要素
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="tablePrefix"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/getErrorStatXls?starttime={starttime}&endtime={endtime}&tablePrefix={tablePrefix}&station={station}")]
        Message GetErrorStatXls(string mapServerName, string starttime, string endtime, string tablePrefix,string station);
        /// <summary>
        /// 获取查询范围内的地破检查要素
        /// </summary>
        /// <param name="rings"></param>
        /// <param name="xy"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/GetAreaRespon?rings={rings}&xy={xy}")]
        Message GetAreaRespon(string mapServerName, string rings, string xy);
        //获取审核记录
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/getAuditHistory?operators={operators}&starttime={starttime}&endtime={endtime}&auditState={auditState}&reporter={reporter}&operAliasName={operAliasName}&reporterDepart={reporterDepart}&audittime={audittime}&auditMan={auditMan}&layerName={layerName}&station={station}&objectId={objectId}&eventType={eventType}&eventSource={eventSource}&address={address}&contactNumber={contactNumber}&gj={gj}&tablePrefix={tablePrefix}")]
        List<AuditHistoryData> GetAuditHistory(string mapServerName, string operators, string starttime, string endtime, string auditState, string reporter, string operAliasName, string reporterDepart, string audittime, string auditMan, string layerName,string station, string objectId, string eventType, string eventSource, string address, string contactNumber, string gj, string tablePrefix);

        /// <summary>
        /// 导出纠错审核记录
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="auditor"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="auditState"></param>
        /// <param name="reporter"></param>
        /// <param name="operAliasName"></param>
        /// <param name="reporterDepart"></param>
        /// <param name="audittime"></param>
        /// <param name="auditMan"></param>
        /// <param name="layerName"></param>
        /// <param name="station"></param>
        /// <param name="objectId"></param>
        /// <param name="eventType"></param>
        /// <param name="eventSource"></param>
        /// <param name="address"></param>
        /// <param name="contactNumber"></param>
        /// <param name="gj"></param>
        /// <param name="tablePrefix"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/exportErrorRecordsXls?auditor={auditor}&starttime={starttime}&endtime={endtime}&auditState={auditState}&reporter={reporter}&operAliasName={operAliasName}&reporterDepart={reporterDepart}&audittime={audittime}&auditMan={auditMan}&layerName={layerName}&station={station}&objectId={objectId}&eventType={eventType}&eventSource={eventSource}&address={address}&contactNumber={contactNumber}&gj={gj}&tablePrefix={tablePrefix}")]
        Message ExportErrorRecordsXls(string mapServerName, string auditor, string starttime, string endtime, string auditState, string reporter, string operAliasName, string reporterDepart, string audittime, string auditMan,string layerName, string station, string objectId, string eventType, string eventSource, string address, string contactNumber, string gj, string tablePrefix);
        #endregion


        /// <summary>
        /// 获取地图标注点
        /// </summary>
        /// <param name="gonghao">用户账号</param>
        /// <param name="keyWords">关键字</param>
        /// <param name="station">分局</param>
        /// <param name="currentUser">用户账号</param>
        /// <param name="geometry">地图范围坐标</param>
        /// <param name="geometryType">地图范围坐标类型 point 点 folygon 多边形</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "GetMapMarkList2?gonghao={gonghao}&keyWords={keyWords}&station={station}&currentUser={currentUser}&geometry={geometry}&geometryType={geometryType}")]
        Message GetMapMarkList2(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType);

        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
             UriTemplate = "addGroup?name={name}")]
        Status addGroup(string name);

        /// <summary>
        /// 获取分组list
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
             UriTemplate = "GetGroupAll")]
        List<group> getGroup();

        /// <summary>
        /// 更新分组
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
             UriTemplate = "UpdateGroupsName?id={id}&name={name}")]
        Status updateGroupsName(string id, string name);

        /// <summary>
        /// 删除图层分组
        /// </summary>
        /// <param name="id">主键id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "deleteGroupByID?id={id}")]
        Status deleteGroupsByID(string id);


        /// <summary>
        /// 添加地图标注点2.0
        /// </summary>
        /// <param name="gonghao">用户账号</param>
        /// <param name="markName">标注点名称</param>
        /// <param name="station">分局</param>
        /// <param name="geometry">坐标数组</param>
        /// <param name="geometryType">标注点类型 point 点 folygon 多边形 </param>
        /// <param name="symbol">样式</param>
        /// <param name="permission"></param>
        /// <param name="groupId">分组ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "AddMapMark2?gonghao={gonghao}&markName={markName}&station={station}&geometry={geometry}&geometryType={geometryType}&symbol={symbol}&permission={permission}&groupId={groupId}")]
        Message AddMapMark2(string gonghao, string markName, string station, string geometry, string geometryType, string symbol, string permission, string groupId);

        /// <summary>
        /// 添加地图标注点2.0
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "AddMapMark2")]
        Message AddMapMark2Post(Stream requestStream);
        /// <summary>
        /// 编辑地图标注点
        /// </summary>
        /// <param name="id">标注点编号</param>
        /// <param name="groupId">所属分组</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "EditMapMark?id={id}&groupId={groupId}")]
        Message editMapMark(string id, string groupId);
        
        /// <summary>
        /// 批量编辑地图标注点
        /// </summary>
        /// <param name="id">标注点编号</param>
        /// <param name="groupId">所属分组</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "EditMapMarks?id={id}&groupId={groupId}")]
        Message editMapMarks(string id, string groupId);
        /// <summary>
        ///批量编辑地图标注点
        /// </summary>
        /// <param name="requestStream">object (id,bz,delFlag) </param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "editMapMarks")]
        Message editMapMarksPost(Stream requestStream);

        /// <summary>
        /// 删除地图标注点2.0
        /// </summary>
        /// <param name="id">标注点编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "RemoveMapMark2?id={id}")]
        Message RemoveMapMark2(string id);

        /// <summary>
        /// POST counterpart of RemoveMapMark2 on the same path, chosen by HTTP method. The GET form
        /// receives the mark's id from the query string, but here there is no id parameter, so
        /// whatever identifies the marks to remove has to be inside the raw body stream. The reply
        /// is a Message, so its body and content type are set by the implementing class;
        /// ResponseFormat does not serialize a Message return.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json,
           UriTemplate = "RemoveMapMark2")]
        Message RemoveMapMark2Post(Stream requestStream);
    }
}
