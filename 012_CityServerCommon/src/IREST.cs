/*
 * Declares the city server's WCF REST contract. Each operation is bound to an HTTP GET or POST URL
 * template, and most declare JSON responses. Many operations come in pairs: a GET binds
 * query-string variables to parameters by name, and a POST, usually at the same path, hands the
 * raw request body to the implementing class as a Stream for it to decode. The operations cover
 * map marks, saved map areas and query conditions, knowledge entries, weather, SMS drafts and
 * dashboard statistics. They also include many sync triggers that return Status, grouped under URL
 * prefixes so that repeated path tails stay distinct. No state is held here; routing, parameter
 * conversion and serialization are all done by the framework from these attributes.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.ServiceModel.Channels;
using CityServer.DataTypes;
using CityServer.Common.supportClasses;
using CityServer.Lawer;

namespace CityServer.Common
{
    /// <summary>
    /// The Namespace only sets the contract's XML namespace in metadata. Request URLs come from
    /// each operation's UriTemplate resolved against the endpoint base address, so changing this
    /// namespace moves no route.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisservice.example/civ")]
    public interface IREST
    {
        /***地图标注**/
        [OperationContract]
        [WebGet(UriTemplate = "AddMapMark?gonghao={gonghao}&markName={markName}&geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        string AddMapMark(string gonghao, string markName, string geometry, string geometryType);

        /// <summary>
        /// POST partner of AddMapMark at the same path; WCF tells the two apart by HTTP method. The
        /// body arrives unread as a Stream and the framework binds nothing from it, so the fields
        /// it must carry are defined only by the implementing class.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddMapMark", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        string AddMapMarkPost(Stream requestStream);

        /// <summary>
        /// Returns a raw Message, so the implementation builds the whole response body itself. The
        /// JSON ResponseFormat does not reshape it as it would a serialized return value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMapMarkList?gonghao={gonghao}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkList(string gonghao);

        /// <summary>
        /// POST form of GetMapMarkList. Its template has no gonghao variable, so that value can
        /// only reach the implementation through the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMapMarkList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkListPost(Stream requestStream);

        /// <summary>
        /// Returns a plain string that the framework serializes as a JSON string value. For
        /// example, a returned ok is sent as "ok" with the quotes included.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RemoveMapMark?gonghao={gonghao}&markName={markName}", ResponseFormat = WebMessageFormat.Json)]
        string RemoveMapMark(string gonghao, string markName);

        /// <summary>
        /// POST twin of RemoveMapMark at the same path. The response has the same quoted-string
        /// shape as the GET form.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveMapMark", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        string RemoveMapMarkPost(Stream requestStream);

        //将标注存到服务器文本文件中
        [OperationContract]
        [WebGet(UriTemplate = "AddMapMark2?gonghao={gonghao}&markName={markName}&station={station}&geometry={geometry}&geometryType={geometryType}&symbol={symbol}&permission={permission}", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapMark2(string gonghao, string markName, string station, string geometry, string geometryType, string symbol, string permission);

        /// <summary>
        /// POST form of AddMapMark2. None of the GET form's seven query variables are in this
        /// template, so they have to travel inside the stream body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddMapMark2", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapMark2Post(Stream requestStream);

        /// <summary>
        /// Query variables are optional in a UriTemplate match. Any variable left out of the URL,
        /// such as keyWords or geometry, reaches the method as null, so the implementation must
        /// handle null filters.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMapMarkList2?gonghao={gonghao}&keyWords={keyWords}&station={station}&currentUser={currentUser}&geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkList2(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType);

        /// <summary>
        /// POST twin at the same path, separated from the GET only by HTTP method. The body is
        /// handed over undecoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMapMarkList2", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkList2Post(Stream requestStream);

        /// <summary>
        /// Returns a typed ExportResultExcel object that the framework serializes to JSON. The
        /// Stream-returning exports elsewhere in this contract send raw bytes instead.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMapMarkListExport?gonghao={gonghao}&keyWords={keyWords}&station={station}&currentUser={currentUser}&geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        ExportResultExcel GetMapMarkListExport(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType);

        //分页查询
        [OperationContract]
        [WebGet(UriTemplate = "GetMapMarkListByPaging?gonghao={gonghao}&keyWords={keyWords}&pageIndex={pageIndex}&pageSize={pageSize}&createMan={createMan}&markType={markType}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkListByPaging(string gonghao, string keyWords, string pageIndex, string pageSize, string createMan, string markType);

        /// <summary>
        /// POST form of the paging query. In the GET form, pageIndex and pageSize are strings, so
        /// any numeric parsing or range checks happen in the implementation, not in the framework.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMapMarkListByPaging", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkListByPagingPost(Stream requestStream);

        //打印
        [OperationContract]
        [WebGet(UriTemplate = "ExportMapMarkList", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportMapMarkList();

        /// <summary>
        /// Deletes by one id passed in the query string. The POST below shares the path
        /// RemoveMapMark2, and the two are told apart only by HTTP method.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RemoveMapMark2?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Message RemoveMapMark2(string id);

        /// <summary>
        /// POST form of RemoveMapMark2. The id is not in the template here, so it must come from
        /// the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveMapMark2", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message RemoveMapMark2Post(Stream requestStream);

        /// <summary>
        /// Parameterless GET. The POST twin below still accepts a body Stream at the same path,
        /// which the GET form has no way to supply.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAllMapMarkConfigFile", ResponseFormat = WebMessageFormat.Json)]
        Message GetAllMapMarkConfigFile();

        /// <summary>
        /// POST form of GetAllMapMarkConfigFile, receiving whatever body the caller sends as an
        /// unread Stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAllMapMarkConfigFile", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetAllMapMarkConfigFilePost(Stream requestStream);

        //获取地图标记数据读取到本地存储
        [OperationContract]
        [WebGet(UriTemplate = "GetAllMapMarkToLocal?gonghao={gonghao}&keyWords={keyWords}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAllMapMarkToLocal(string gonghao, string keyWords);

        /// <summary>
        /// POST form of GetAllMapMarkToLocal. gonghao and keyWords are not in this template, so
        /// they travel in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAllMapMarkToLocal", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetAllMapMarkToLocalPost(Stream requestStream);

        //地图标注
        [OperationContract]
        [WebGet(UriTemplate = "AddMapMark3?gonghao={gonghao}&markName={markName}&station={station}&geometry={geometry}&geometryType={geometryType}&symbol={symbol}&permission={permission}", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapMark3(string gonghao, string markName, string station, string geometry, string geometryType, string symbol, string permission);

        /// <summary>
        /// POST form of AddMapMark3. The GET form takes the same seven variables as AddMapMark2,
        /// but under a distinct path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddMapMark3", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapMark3Post(Stream requestStream);

        /// <summary>
        /// Takes the same six optional query variables as GetMapMarkList2, under the
        /// GetMapMarkList3 path, and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMapMarkList3?gonghao={gonghao}&keyWords={keyWords}&station={station}&currentUser={currentUser}&geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkList3(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType);

        /// <summary>
        /// POST twin at the GetMapMarkList3 path. The filter values must be carried in the body
        /// stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMapMarkList3", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkList3Post(Stream requestStream);

        /// <summary>
        /// Deletes by a single id string. The framework does not validate or convert it; that is
        /// left to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RemoveMapMark3?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Message RemoveMapMark3(string id);

        /// <summary>
        /// POST form of RemoveMapMark3 at the same path, with the id supplied through the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveMapMark3", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message RemoveMapMark3Post(Stream requestStream);



        #region 临时用
        //临时使用
        [OperationContract]
        [WebGet(UriTemplate = "AddComplexItem?name={name}&floor={floor}&underground={underground}&geometry={geometry}&userId={userId}&userName={userName}&address={address}&organization={organization}&master={master}&description={description}", ResponseFormat = WebMessageFormat.Json)]
        int AddComplexItem(string name, string floor, string underground, string geometry, string userId, string userName, string address, string organization, string master, string description);

        /// <summary>
        /// WebInvoke with no Method set defaults to POST. The template AddComplexItemPost differs
        /// from the GET path AddComplexItem, so this POST has its own URL. The int result is sent
        /// as a bare JSON number.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddComplexItemPost", ResponseFormat = WebMessageFormat.Json)]
        int AddComplexItemPost(Stream stream);

        //临时使用
        [OperationContract]
        [WebGet(UriTemplate = "UpdateComplexItem?id={id}&name={name}&floor={floor}&underground={underground}&address={address}&organization={organization}&master={master}&description={description}", ResponseFormat = WebMessageFormat.Json)]
        int UpdateComplexItem(string id, string name, string floor, string underground, string address, string organization, string master, string description);

        /// <summary>
        /// Also a POST by default, at UpdateComplexItemPost, a separate path from the GET
        /// UpdateComplexItem. Its int result is written as a bare JSON number.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateComplexItemPost", ResponseFormat = WebMessageFormat.Json)]
        int UpdateComplexItemPost(Stream stream);

        //删除一个复合体
        [OperationContract]
        [WebGet(UriTemplate = "DelComplexItem?id={id}", ResponseFormat = WebMessageFormat.Json)]
        bool DelComplexItem(string id);

        /// <summary>
        /// The List&lt;ComplexItem&gt; result is serialized by the framework as a JSON array, so a
        /// list with no items is sent as an empty array.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetComplexItems?id={id}", ResponseFormat = WebMessageFormat.Json)]
        List<ComplexItem> GetComplexItems(string id);

        //临时使用
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadFloorPicture?id={id}&floor={floor}&title={title}&fileName={fileName}&userName={userName}", ResponseFormat = WebMessageFormat.Json)]
        Message UploadFloorPicture(string id, string floor, string title, string fileName, string userName, Stream stream);

        //删除楼层图片
        [OperationContract]
        [WebGet(UriTemplate = "DelFloorPicture?id={id}", ResponseFormat = WebMessageFormat.Json)]
        bool DelFloorPicture(string id);

        //上传附件
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadComplexFile?id={id}&type={type}&size={size}&userName={userName}&fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        Message UploadComplexFile(string id, string type, string size, string userName, string fileName, Stream stream);

        //删除附件
        [OperationContract]
        [WebGet(UriTemplate = "DelComplexFile?id={id}", ResponseFormat = WebMessageFormat.Json)]
        bool DelComplexFile(string id);

        //保存地图显示范围
        [OperationContract]
        [WebGet(UriTemplate = "AddMapShowArea?name={name}&gonghao={gonghao}&area={area}&layers={layers}", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapShowArea(string name, string gonghao, string area, string layers);

        /// <summary>
        /// POST twin of AddMapShowArea at the same path. name, gonghao, area and layers must be
        /// read from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddMapShowArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapShowAreaPost(Stream requestStream);

        //获取地图显示范围列表
        [OperationContract]
        [WebGet(UriTemplate = "GetMapShowAreaList?gonghao={gonghao}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapShowAreaList(string gonghao);

        /// <summary>
        /// POST form of GetMapShowAreaList. gonghao is not in the template, so it comes from the
        /// body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMapShowAreaList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapShowAreaListPost(Stream requestStream);

        //删除地图显示范围
        [OperationContract]
        [WebGet(UriTemplate = "RemoveMapShowArea?gonghao={gonghao}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        Message RemoveMapShowArea(string gonghao, string name);

        /// <summary>
        /// POST form of RemoveMapShowArea at the same path, separated from the GET only by HTTP
        /// method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveMapShowArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message RemoveMapShowAreaPost(Stream requestStream);


        //获取滚动信息
        [OperationContract]
        [WebGet(UriTemplate = "GetRollingDisplay?client={client}", ResponseFormat = WebMessageFormat.Json)]
        Message GetRollingDisplay(string client);

        //获取用户查询表达式
        [OperationContract]
        [WebGet(UriTemplate = "GetSqlConditionData?gonghao={gonghao}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSqlConditionData(string gonghao);

        /// <summary>
        /// POST twin of GetSqlConditionData. The raw body is passed through undecoded for the
        /// implementation to parse.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSqlConditionData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetSqlConditionDataPost(Stream requestStream);

        //保存用户条件数据
        [OperationContract]
        [WebGet(UriTemplate = "SaveSqlConditionData?gonghao={gonghao}&name={name}&condition={condition}", ResponseFormat = WebMessageFormat.Json)]
        Message SaveSqlConditionData(string gonghao, string name, string condition);

        /// <summary>
        /// POST form of SaveSqlConditionData. A long condition text can be sent in the body this
        /// way instead of in the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveSqlConditionData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SaveSqlConditionDataPost(Stream requestStream);

        //删除用户条件数据
        [OperationContract]
        [WebGet(UriTemplate = "DelSqlConditionData?gonghao={gonghao}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        Message DelSqlConditionData(string gonghao, string name);

        /// <summary>
        /// POST form of DelSqlConditionData at the same path. gonghao and name come from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DelSqlConditionData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DelSqlConditionDataPost(Stream requestStream);

        //查询统计分析条件数据
        [OperationContract]
        [WebGet(UriTemplate = "GetStatisticsConditionData?gonghao={gonghao}", ResponseFormat = WebMessageFormat.Json)]
        Message GetStatisticsConditionData(string gonghao);

        /// <summary>
        /// POST twin of GetStatisticsConditionData, returning a raw Message built by the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetStatisticsConditionData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetStatisticsConditionDataPost(Stream requestStream);

        //保存统计分析条件数据
        [OperationContract]
        [WebGet(UriTemplate = "SaveStatisticsConditionData?gonghao={gonghao}&name={name}&layerName={layerName}&condition={condition}&outStatistics={outStatistics}&groupByFieldsForStatistics={groupByFieldsForStatistics}&geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        Message SaveStatisticsConditionData(string gonghao, string name, string layerName, string condition, string outStatistics, string groupByFieldsForStatistics, string geometry, string geometryType);

        /// <summary>
        /// POST form of SaveStatisticsConditionData. The GET form's eight variables, including
        /// geometry, are absent here and must be carried in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveStatisticsConditionData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SaveStatisticsConditionDataPost(Stream requestStream);

        //删除统计分析条件数据
        [OperationContract]
        [WebGet(UriTemplate = "DelStatisticsConditionData?gonghao={gonghao}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        Message DelStatisticsConditionData(string gonghao, string name);

        /// <summary>
        /// Parameterless GET whose whole response is a Message built by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DelStatisticsConditionData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DelStatisticsConditionDataPost(Stream requestStream);

        //查询天气预报
        [OperationContract]
        [WebGet(UriTemplate = "GetWeather", ResponseFormat = WebMessageFormat.Json)]
        Message GetWeather();

        //知识管理
        [OperationContract]
        [WebGet(UriTemplate = "AddKnowledge?classifyId={classifyId}&gonghao={gonghao}&title={title}&content={content}&attechmentIds={attechmentIds}&attechments={attechments}", ResponseFormat = WebMessageFormat.Json)]
        Message AddKnowledge(string classifyId, string gonghao, string title, string content, string attechmentIds, string attechments);

        /// <summary>
        /// POST form of AddKnowledge. title, content and the attachment values are not bound by the
        /// framework here; the implementation reads them from the stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddKnowledge", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddKnowledgePost(Stream requestStream);

        /// <summary>
        /// Every field of the update, including knowledgeId, arrives as a separate optional query
        /// string, so an omitted one is null rather than an unchanged value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateKnowledge?knowledgeId={knowledgeId}&classifyId={classifyId}&gonghao={gonghao}&title={title}&content={content}&attechmentIds={attechmentIds}&attechments={attechments}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateKnowledge(string knowledgeId, string classifyId, string gonghao, string title, string content, string attechmentIds, string attechments);

        /// <summary>
        /// POST twin of UpdateKnowledge at the same path, with the fields carried in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateKnowledge", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateKnowledgePost(Stream requestStream);

        /// <summary>
        /// Deletes by knowledgeId given in the query string, with the response written as a raw
        /// Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteKnowledge?knowledgeId={knowledgeId}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteKnowledge(string knowledgeId);

        /// <summary>
        /// POST form of DeleteKnowledge at the same path, with the id supplied through the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteKnowledge", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteKnowledgePost(Stream requestStream);

        /// <summary>
        /// Three optional query filters; any omitted one arrives as null. Returns a Message built
        /// by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetKnowledgeIds?classifyId={classifyId}&keywords={keywords}&client={client}", ResponseFormat = WebMessageFormat.Json)]
        Message GetKnowledgeIds(string classifyId, string keywords, string client);

        /// <summary>
        /// POST twin of GetKnowledgeIds, with the raw body left for the implementation to decode.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetKnowledgeIds", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetKnowledgeIdsPost(Stream requestStream);

        /// <summary>
        /// knowledgeIds is a single string. The framework does not split it, so any list format
        /// inside it is defined by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetKnowledgeByIds?knowledgeIds={knowledgeIds}", ResponseFormat = WebMessageFormat.Json)]
        Message GetKnowledgeByIds(string knowledgeIds);

        /// <summary>
        /// POST form of GetKnowledgeByIds, useful when the id list is too long for a URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetKnowledgeByIds", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetKnowledgeByIdsPost(Stream requestStream);


        //知识管理—知识类型管理
        [OperationContract]
        [WebGet(UriTemplate = "AddKnowledgeClassify?classify={classify}&client={client}", ResponseFormat = WebMessageFormat.Json)]
        Message AddKnowledgeClassify(string classify,string client);

        /// <summary>
        /// POST twin of AddKnowledgeClassify. classify and client must be carried in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddKnowledgeClassify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddKnowledgeClassifyPost(Stream requestStream);

        /// <summary>
        /// Deletes a classify entry by its id, taken from the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteKnowledgeClassify?classifyId={classifyId}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteKnowledgeClassify(string classifyId);

        /// <summary>
        /// POST form of DeleteKnowledgeClassify at the same path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteKnowledgeClassify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteKnowledgeClassifyPost(Stream requestStream);

        /// <summary>
        /// Takes classifyId and the new classify value as query strings and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateKnowledgeClassify?classifyId={classifyId}&classify={classify}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateKnowledgeClassify(string classifyId, string classify);

        /// <summary>
        /// POST twin of UpdateKnowledgeClassify, decoded by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateKnowledgeClassify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateKnowledgeClassifyPost(Stream requestStream);

        /// <summary>
        /// Lists classify entries filtered by the optional client query variable.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetKnowledgeClassifyList?client={client}", ResponseFormat = WebMessageFormat.Json)]
        Message GetKnowledgeClassifyList(string client);

        /// <summary>
        /// POST form of GetKnowledgeClassifyList at the same path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetKnowledgeClassifyList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetKnowledgeClassifyListPost(Stream requestStream);

        //工程管理
        [OperationContract]
        [WebGet(UriTemplate = "GetProjectData?Paging={Paging}&Type={Type}&Where={Where}", ResponseFormat = WebMessageFormat.Json)]
        Message GetProjectData(string Paging, string Type, string Where);

        /// <summary>
        /// The template variable type binds to the parameter Type, because WCF matches template
        /// variables to parameter names without regard to case. All thirteen values travel in the
        /// query string, so long texts such as ProjectContent lengthen the URL.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ProjectOperation?type={type}&AssignmentID={AssignmentID}&AssignmentContent={AssignmentContent}&ProjectName={ProjectName}&AssBeginTime={AssBeginTime}&Construction={Construction}&ProjectManager={ProjectManager}&Linkman={Linkman}&LinkmanNum={LinkmanNum}&AssignmentPrjMan={AssignmentPrjMan}&ProjectContent={ProjectContent}&Remark={Remark}&mapServerName={mapServerName}", ResponseFormat = WebMessageFormat.Json)]
        Message ProjectOperation(string Type, string AssignmentID, string AssignmentContent, string ProjectName, string AssBeginTime, string Construction, string ProjectManager, string Linkman, string LinkmanNum, string AssignmentPrjMan, string ProjectContent, string Remark, string mapServerName);

        //现场抄表服务
        [OperationContract]
        [WebGet(UriTemplate = "QueryOverviewInfo", ResponseFormat = WebMessageFormat.Json)]
        Message QueryOverviewInfo();

        /// <summary>
        /// IDs arrives as one unsplit string, and the raw Message response is built by the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QueryDetailInfo?IDs={IDs}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryDetailInfo(string IDs);

        // SMS、DYH、DNZ\HC
        [OperationContract]
        [WebGet(UriTemplate = "OperateMeterBook?type={type}&bookNumber={bookNumber}&reporter={reporter}&centerPoint={centerPoint}&geometry={geometry}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        Message OperateMeterBook(string type, string bookNumber, string reporter, string centerPoint, string geometry, string area);

        /// <summary>
        /// The MeterBook query variable is passed through as a string with no conversion.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QueryList?MeterBook={MeterBook}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryList(string MeterBook);

        //统计
        [OperationContract]
        [WebGet(UriTemplate = "StatWorkload?ClassName={ClassName}&startDate={startDate}&endDate={endDate}")]
        Message StatWorkload(string ClassName,string startDate, string endDate);

        /// <summary>
        /// Neither this operation nor StatWorkload sets ResponseFormat. Both return Message, so the
        /// body is exactly what the implementation writes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "StatOrderService?startTime={startTime}&endTime={endTime}&servicePlace={servicePlace}&type={type}")]
        Message StatOrderService(string startTime, string endTime, string servicePlace, string type);

        /// <summary>
        /// With no UriTemplate, WCF builds the default one from the method name and parameter
        /// names, so this answers GET QuerySpecialPlace?key=value.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message QuerySpecialPlace(string key);

        /// <summary>
        /// Default template: the call is
        /// SpecialPlaceOper?fields=...&amp;values=...&amp;operType=..., with every value arriving
        /// as a string.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message SpecialPlaceOper(string fields, string values, string operType);

        //工程管理
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message QueryMeterProject(string Name, string Type, string UserNum, string BoxNum, string Paging);

        /// <summary>
        /// Default template from the method name. For example, AddMeterProject?Name=a&amp;Type=b
        /// binds Name "a" and Type "b"; the other four are null if left out.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message AddMeterProject(string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule);

        /// <summary>
        /// Default template with seven query variables, ID included. Edits go through GET like the
        /// rest of this group.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message EditMeterProject(string ID, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule);

        /// <summary>
        /// Default template DeleteMeterProjects?IDs=..., where IDs is one string that is parsed, if
        /// at all, by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message DeleteMeterProjects(string IDs);

        //查询未来七天的天气预报
        [OperationContract]
        [WebGet(UriTemplate = "GetOneWeekWeather?cityid={cityid}", ResponseFormat = WebMessageFormat.Json)]
        Message GetOneWeekWeather(string cityid);

        //导出城市列表
        [OperationContract]
        [WebGet(UriTemplate = "ExportCitysToExcel", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportCitysToExcel();

        /// <summary>
        /// 通过天气预报查询七天各个时段的天气
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetOneWeekWeatherNew?cityid={cityid}", ResponseFormat = WebMessageFormat.Json)]
        Message GetOneWeekWeatherNew(string cityId);

        /// <summary>
        /// 查询七天天气预报
        /// </summary>
        /// <param name="cityName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetTotalWeekWeather?cityName={cityName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetTotalWeekWeather(string cityName);

        //查询历史天气数据
        [OperationContract]
        [WebGet(UriTemplate = "GetWeatherHistory?cityName={cityName}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWeatherHistory(string cityName, string startDate, string endDate);

        /// <summary>
        /// 坐标转换
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CoordsTransformation?fileName={fileName}&ellipsoidType={ellipsoidType}&middleLine={middleLine}&xoffset={xoffset}&yoffset={yoffset}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Message CoordsTransformation(string fileName, string ellipsoidType, string middleLine, double xoffset, double yoffset,string to);

        /// <summary>
        /// The path is spelled IsCoodsTransformationSuccess and must be called that way. It takes
        /// only a fileName string, whereas CoordsTransformation has double xoffset and yoffset that
        /// the framework converts from text, so non-numeric offsets fail before that method runs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "IsCoodsTransformationSuccess?fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        Message IsCoodsTransformationSuccess(string fileName);


        #endregion 临时用

        #region 数据仓库
        /// <summary>
        /// //通用数据库抽取
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DataWarehousing", ResponseFormat = WebMessageFormat.Json)]
        Status DataWarehousing();
        #endregion
        #region 供水信息
        /// <summary>
        /// 传感器数据仓库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SensorDataWarehousing", ResponseFormat = WebMessageFormat.Json)]
        Status SensorDataWarehousing();
        /// <summary>
        /// 大用户基础站点
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "LargeUserSite", ResponseFormat = WebMessageFormat.Json)]
        Status LargeUserSite();//同步大用户站点到缓存
        /// <summary>
        /// 大用户一次计量线上抄读数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncLargeUserData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncLargeUserData();
        /// <summary>
        /// 从远程数据库同步站点数据到本地缓存
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncStationInfo", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationInfo();

        /// <summary>
        /// 从远程数据同步最新的站点传感器数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncSensorRealTimeInfo", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTimeInfo();
        /// <summary>
        /// Parameterless GET at the root. The normeno/ and torrotia/ GetSensorRealTimeData
        /// templates take query variables and are separate routes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSensorRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status GetSensorRealTimeData();
        /// <summary>
        /// Parameterless GET trigger whose outcome is reported as a Status serialized to JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncSensorID", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorID();
        /// <summary>
        /// 从远程数据库同步寻呼转发器站的最新数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncSensorRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTimeData();
        /// <summary>
        /// 从远程数据库同步寻呼主站最新数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncEndSensorData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncEndSensorData();
        /// <summary>
        /// 同步实时数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "jinna/SyncStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData_jn();
        #endregion
        #region 单点数据传输
        /// <summary>
        /// Unlike the Stream-based POSTs, this body is deserialized by the framework into a
        /// HydrantBaseData object before the method runs, so a body that cannot be deserialized
        /// never reaches the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeviceInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DeviceInfo(HydrantBaseData data);
      
        /// <summary>
        /// Same typed-body pattern as DeviceInfo, deserializing into HydrantRealData.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DataPush", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DataPush(HydrantRealData data);


        /// <summary>
        /// 同步漏损数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "renmevex/SyncHydrantData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncHydrantData_jn();
        #endregion

        #region 二次加压
        /// <summary>
        /// Parameterless GET whose raw Message response is written by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterAreaList", ResponseFormat = WebMessageFormat.Json)]
        Message GetBoosterAreaList();

        /// <summary>
        /// pageSize and pageIndex are int, so the framework converts the query text: pageSize=20
        /// binds 20, while pageSize=abc fails conversion before the method runs. The typed
        /// BoosterResult is serialized to JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterList?area={area}&name={name}&pageSize={pageSize}&pageIndex={pageIndex}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        BoosterResult GetBoosterList(string area, string name, int pageSize, int pageIndex, string type);

        /// <summary>
        /// The one waterQualityIndex query value is passed through as a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiZhiMonitorProduct?waterQualityIndex={waterQualityIndex}", ResponseFormat = WebMessageFormat.Json)]
        Message ShuiZhiMonitorProduct(string waterQualityIndex);

        /// <summary>
        /// Parameterless GET whose Message response is built entirely by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CompressorStationMonitor", ResponseFormat = WebMessageFormat.Json)]
        Message CompressorStationMonitor();

        /// <summary>
        /// Parameterless GET returning a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiLiangMonitorProduct", ResponseFormat = WebMessageFormat.Json)]
        Message ShuiLiangMonitorProduct();

        /// <summary>
        /// Parameterless GET returning a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiYaMonitorProduct", ResponseFormat = WebMessageFormat.Json)]
        Message ShuiYaMonitorProduct();

        /// <summary>
        /// {mapServerName} is a path segment, so GET siteA/GetContourInfo?vtime=1 binds
        /// mapServerName "siteA" and vtime "1". Binding goes by name, so the parameter order need
        /// not follow the template.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetContourInfo?vtime={vtime}", ResponseFormat = WebMessageFormat.Json)]
        ContourInfo GetContourInfo(string vtime, string mapServerName);    

        /// <summary>
        /// The parameters are declared in the opposite order to GetContourInfo, which makes no
        /// difference because template variables bind by name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetIsolinePressure?vtime={vtime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetIsolinePressure(string mapServerName, string vtime);
        
        #endregion

        #region 曲线下载
        /// <summary>
        /// number is a string; the framework does not check that it is numeric.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetFileEntityList?number={number}", ResponseFormat =WebMessageFormat.Json)]
        Message GetFileEntityList(string number);

        #endregion

        #region 漏损编号查询

        /// <summary>
        /// Each of the three values is a single unsplit string, so any list encoding in areaIds or
        /// stationIds is set by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateDivisionID?areaTableName={areaTableName}&areaIds={areaIds}&stationIds={stationIds}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateDivisionID(string areaTableName, string areaIds, string stationIds);

        /// <summary>
        /// POST twin of UpdateDivisionID at the same path, with the three values carried in the
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateDivisionID", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateDivisionIDPost(Stream requestStream);

        #endregion

        #region 站点与传感器缓存

        //将站点属性转入缓存
        [OperationContract]
        [WebGet(UriTemplate = "SyncStation_zc?fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStation_zc(string fileName);

        //将传感器属性转入缓存
        [OperationContract]
        [WebGet(UriTemplate = "SyncSensor_zc?fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensor_zc(string fileName);

        //获取实时转发数据
        [OperationContract]
        [WebGet(UriTemplate = "GetSensorRealTimeData_zc?ip={ip}&port={port}", ResponseFormat = WebMessageFormat.Json)]
        Status GetSensorRealTimeData_zc(string ip,string port);
        #endregion

        #region 大数据可视化
        /// <summary>
        /// This is distinct from the prefixed SyncStationData templates ("jinna/", "zalnovio/" and
        /// others). Each template must stay unique, or the service fails at startup.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData();
        #endregion
        #region 短信功能

        /// <summary>
        /// The GET form takes no parameters. The "renmevex/SendMessage" template below is a separate
        /// URL.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SendMessage", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessage();

        /// <summary>
        /// road stays a string, while pageSize and pageIndex are converted to int by the framework.
        /// Non-integer text for either rejects the request before the method runs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetYHXX?road={road}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Message GetYHXX(string road,int pageSize,int pageIndex);

        /// <summary>
        /// Takes one optional road filter that is null when omitted, and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGSList?road={road}", ResponseFormat = WebMessageFormat.Json)]
        Message GetGSList(string road);

        /// <summary>
        /// Parameterless; the typed Results&lt;SmsDraftItem&gt; is serialized by the framework.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSMSDraftList", ResponseFormat = WebMessageFormat.Json)]
        Results<SmsDraftItem> GetSMSDraftList();

        /// <summary>
        /// Deletes a draft by id and reports the outcome as a serialized Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DelSMSDraft?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Status DelSMSDraft(string id);

        /// <summary>
        /// WebInvoke with no Method is a POST. The path InsertSMSDraft lacks the Post suffix that
        /// the method name carries.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertSMSDraft", ResponseFormat = WebMessageFormat.Json)]
        Status InsertSMSDraftPost(Stream stream);

        /// <summary>
        /// Also a POST by default, at the EditSMSDraft path. The draft content is read from the raw
        /// stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditSMSDraft", ResponseFormat = WebMessageFormat.Json)]
        Status EditSMSDraftPost(Stream stream);
        #endregion

        #region 产销差短信功能

        /// <summary>
        /// Shares its tail with the root SendMessage but is a separate route under renmevex/.
        /// content and gsList travel in the URL, so callers have to URL-encode them.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "renmevex/SendMessage?draftIds={draftIds}&title={title}&systemName={systemName}&sender={sender}&content={content}&gsList={gsList}", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessage_JN(string draftIds, string title, string systemName, string sender, string content, string gsList);

        /// <summary>
        /// POST by default. Its path renmevex/SendMessagePost ends in Post, unlike most POST twins,
        /// which reuse the GET path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "renmevex/SendMessagePost", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessagePost_JN(Stream requestStream);

        #endregion
        #region 管线建设生命周期
        /// <summary>
        /// guid is passed as a string; the framework does not check its format.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "LifeCycleQuery?guid={guid}", ResponseFormat = WebMessageFormat.Json)]
        Results<LifeCycle> LifeCycleQuery(string guid);

        #endregion
        #region 预警系统
        /// <summary>
        /// All four filters are optional query variables, and an omitted one arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmList?stationTypeName={stationTypeName}&startTime={startTime}&endTime={endTime}&sensorID={sensorID}", ResponseFormat = WebMessageFormat.Json)]
        Results<AlarmInfo> GetAlarmList(string stationTypeName, string startTime, string endTime, string sensorID);
        #endregion
        #region 设备基础信息信息集合推送

        /// <summary>
        /// 设备信息批量入库
        /// </summary>
        /// <param name="eventNum"></param>
        /// <param name="pipeLine"></param>
        /// <param name="nonPipeLine"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncEquitmentInfo?eventNum={eventNum}&pipeLine={pipeLine}&nonPipeLine={nonPipeLine}&infos={infos}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncEquitmentInfo(string eventNum, string pipeLine, string nonPipeLine, string infos);

        /// <summary>
        /// 设备信息批量入库
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncEquitmentInfo",  ResponseFormat = WebMessageFormat.Json)]
        Status SyncEquitmentInfoPost(Stream requestStream);

        /// <summary>
        /// Lists equipment entries for one eventNum as a typed Results&lt;EquitmentInfo&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEquitmentInfoList?eventNum={eventNum}", ResponseFormat = WebMessageFormat.Json)]
        Results<EquitmentInfo> GetEquitmentInfoList(string eventNum);

        /// <summary>
        /// Returns a Stream whose bytes are sent as they are. ResponseFormat does not apply, and
        /// the content type is whatever the implementation sets.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportEquitmentInfo?eventNum={eventNum}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportEquitmentInfo(string eventNum);

        #endregion
        #region 调度
        /// <summary>
        /// Parameterless GET trigger reporting its outcome as Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncWaterQualitySensorData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncWaterQualitySensorData();
        /// <summary>
        /// Parameterless GET trigger reporting its outcome as Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncWaterQualityOnlineData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncWaterQualityOnlineData();
        #endregion
        #region Gis监控管网相关
        /// <summary>
        /// Under the zalnovio/ prefix; the same tail also appears under jiaozhou/, torveza/ and
        /// zalnorix/.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnovio/SyncSensorRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTimeData_zalnovio();
        /// <summary>
        /// This is a parameterless GET under the "zalnovio/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnovio/SyncSensorRealData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealData_zalnovio();
        /// <summary>
        /// This is a parameterless GET under the "zalnovio/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnovio/SyncStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData_zalnovio();
        /// <summary>
        /// This is a parameterless GET under the "zalnovio/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnovio/SyncPartitionTree", ResponseFormat = WebMessageFormat.Json)]
        Status SyncPartitionTree();
        /// <summary>
        /// searchMonth is a string; any date parsing happens in the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnovio/SyncPmusum?searchMonth={searchMonth}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncPmusum(string searchMonth);
        /// <summary>
        /// This is a parameterless GET under the "melvevel/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "melvevel/SyncBaseData_melvevel", ResponseFormat = WebMessageFormat.Json)]
        Status SyncBaseData_melvevel();
        #endregion
        #region GIS实时数据监控
        /// <summary>
        /// 同步gis监控点信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetGisMapPointInfo", ResponseFormat = WebMessageFormat.Json)]
        Status GetGisMapPointInfo();

        /// <summary>
        /// 测试 实时
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetGisMapRealDate", ResponseFormat = WebMessageFormat.Json)]
        Status GetGisMapRealDate();

        #endregion
        #region 水质与水表数据
        /// <summary>
        /// This is a parameterless GET under the "zalnorix/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/SyncWaterQualityData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncWaterQualityData_zalnorix();
        /// <summary>
        /// This is a parameterless GET under the "zalnorix/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/SyncFlowMeterData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncFlowMeterData_zalnorix();
        /// <summary>
        /// The three values are strings, so the formats of startTime and endTime are set by the
        /// implementation. An omitted one is null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/SyncNewFlowMeterData?stationNo={stationNo}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncNewFlowMeterData_zalnorix(string stationNo, string startTime, string endTime);
        /// <summary>
        /// Parameterless GET under the zalnorix/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/GetWaterMeterData", ResponseFormat = WebMessageFormat.Json)]
        Status GetWaterMeterData_zalnorix();
        /// <summary>
        /// Parameterless GET under the zalnorix/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/GetWaterMeterUseData", ResponseFormat = WebMessageFormat.Json)]
        Status GetWaterMeterUseData_zalnorix();
        /// <summary>
        /// year is bound as a string and is not converted by the framework.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/GetWaterMeterMonthUseData?year={year}", ResponseFormat = WebMessageFormat.Json)]
        Status GetWaterMeterMonthUseData_zalnorix(string year);
        /// <summary>
        /// All four values come from the query string, so tuiSongContent has to be URL-encoded by
        /// the caller.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/SendWXTempleMsg?gsList={gsList}&openIDs={openIDs}&tuiSongContent={tuiSongContent}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Status SendWXTempleMsg_zalnorix(string gsList, string openIDs, string tuiSongContent, string type);
        /// <summary>
        /// openIDs is a single string; how several ids are packed into it is defined by the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/SendMonitorData?openIDs={openIDs}", ResponseFormat = WebMessageFormat.Json)]
        Status SendMonitorData(string openIDs);
        /// <summary>
        /// 分户表数据同步
        /// </summary>
        /// <param name="userNames"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/SyncSunCunData?userNames={userNames}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSunCunData(string userNames);
        /// <summary>
        /// This shares its path tail with other SyncSensorRealTimeData operations and is distinct
        /// only through the "zalnorix/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "zalnorix/SyncSensorRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTimeData_zalnorix();

        #region 水表数据
        /// <summary>
        /// 水表传感器数据对接
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "normeno/GetSensorRealTimeData?stationIDs={stationIDs}", ResponseFormat = WebMessageFormat.Json)]
        Status GetSensorRealTimeData_normeno(string stationIDs);
        /// <summary>
        /// The name query value is bound as a string under the normeno/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "normeno/GetWaterUserData?name={name}", ResponseFormat = WebMessageFormat.Json)]
        Status GetWaterUserData_normeno(string name);
        /// <summary>
        /// year and month are strings, so the framework accepts any text and validation is left to
        /// the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "normeno/GetWaterUseData?name={name}&year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Status GetWaterUseData_normeno(string name, string year, string month);
        #endregion
        #endregion

        #region 大屏展示
        /// <summary>
        /// Dashboard query over a startTime–endTime pair of strings, returning a typed
        /// Results&lt;AggregateTrend&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAggregateTrendData?startTime={startTime}&endTime={endTime}",  ResponseFormat = WebMessageFormat.Json)]
        Results<AggregateTrend> GetAggregateTrendData(string startTime,string endTime);
        /// <summary>
        /// Uses the same optional time-range pair; an omitted bound arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRegionalDistribution?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<RegionalDistribution> GetRegionalDistribution(string startTime, string endTime);
        /// <summary>
        /// Same time-range pair, with the result serialized as Results&lt;SourceDistribution&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSourceDistribution?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<SourceDistribution> GetSourceDistribution(string startTime, string endTime);
        /// <summary>
        /// Same time-range pair, returning Results&lt;CaseType&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCaseTypeInfo?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseType> GetCaseTypeInfo(string startTime, string endTime);
        /// <summary>
        /// Same time-range pair, returning Results&lt;TimelyRate&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCaseTimelyRate?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<TimelyRate> GetCaseTimelyRate(string startTime, string endTime);
        /// <summary>
        /// Same time-range pair, returning Results&lt;PointCase&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPointCases?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<PointCase> GetPointCases(string startTime, string endTime);
        /// <summary>
        /// Same time-range pair, returning Results&lt;CaseTypeCount&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCaseTypeCount?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseTypeCount> GetCaseTypeCount(string startTime, string endTime);
        /// <summary>
        /// Same time-range pair, returning Results&lt;KeyIndicators&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetKeyIndicators?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<KeyIndicators> GetKeyIndicators(string startTime, string endTime);
        /// <summary>
        /// Same time-range pair, returning Results&lt;Location&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCaseLocations?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<Location> GetCaseLocations(string startTime, string endTime);
        #endregion

        #region 公司KPI
        /// <summary>
        /// date is a string; parsing and format rules belong to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCompanyKpiData?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Results<CompanyKpiResult> GetCompanyKpiData(string date);
        #endregion

        #region 用户与用水数据
        /// <summary>
        /// auxTableName is taken from the query string as it is, under the torrotia/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torrotia/GetUserInfo?auxTableName={auxTableName}", ResponseFormat = WebMessageFormat.Json)]
        Status GetUserInfo(string auxTableName);
        /// <summary>
        /// torrotia/GetWaterUseData is a different route from normeno/GetWaterUseData, which takes
        /// name, year and month.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torrotia/GetWaterUseData?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Status GetWaterUseData(string date);
        /// <summary>
        /// This is a parameterless GET under the "torrotia/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torrotia/SyncScada_ys", ResponseFormat = WebMessageFormat.Json)]
        Status SyncScada_ys();
        /// <summary>
        /// Separate from the root and normeno/ GetSensorRealTimeData routes; stationTypeID is a
        /// string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torrotia/GetSensorRealTimeData?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Status GetSensorRealTimeData_ys(string stationTypeID);
        #endregion
        #region  监测站点同步
        /// <summary>
        /// The path prefix galnebex/ differs from the _cs method suffix, so callers route by the
        /// path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "galnebex/SyncStationData?monTypeSeq={monTypeSeq}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData_cs(string monTypeSeq);
        /// <summary>
        /// Takes the same monTypeSeq string as SyncStationData_cs under the galnebex/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "galnebex/SyncSensorRealTimeData?monTypeSeq={monTypeSeq}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTimeData_cs(string monTypeSeq);
        #endregion

       #region 站点与历史数据同步
        /// <summary>
        /// Parameterless GET under the jiaozhou/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "jiaozhou/SyncSensorRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTimeData_jz();
        /// <summary>
        /// Parameterless GET under the jiaozhou/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "jiaozhou/SyncStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData_jz();
        /// <summary>
        /// Parameterless here, unlike jingzhou/SyncHistoryData, which takes a time range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "jiaozhou/SyncHistoryData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncHistoryData_jz();
        #endregion
        #region 水位与旧SCADA数据同步
        /// <summary>
        /// The path prefix is dongxihu/ while the sibling method names end in _evlenor; the URL
        /// follows the template, not the name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "dongxihu/SyncShuiWeiData?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncShuiWeiData(string stationTypeID);
        /// <summary>
        /// Parameterless GET at dongxihu/SyncStationData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "dongxihu/SyncStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData_evlenor();
        /// <summary>
        /// The URL path "SyncOldStationData" differs from the method name
        /// SyncOldScadaStationData_evlenor; clients must call the path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "dongxihu/SyncOldStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncOldScadaStationData_evlenor();
        /// <summary>
        /// Parameterless GET under the dongxihu/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "dongxihu/SyncOldScadaRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncOldScadaRealTimeData_evlenor();
        #endregion
        #region 噪声与监测站点同步
        /// <summary>
        /// This is a parameterless GET under the "torveza/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torveza/SyncStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData_sx();
        /// <summary>
        /// This is a parameterless GET under the "torveza/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torveza/SyncSensorRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTimeData_sx();
        /// <summary>
        /// stationTypeID is passed as a string under the torveza/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torveza/SyncNoiseStationData?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncNoiseStationData_sx(string stationTypeID);
        /// <summary>
        /// Parameterless GET under the torveza/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torveza/SyncNoiseSensorRealTimeData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncNoiseSensorRealTimeData_sx();
        /// <summary>
        /// Takes a stationTypeID string under the torveza/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torveza/SyncMonitorStationData?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncMonitorStationData_sx(string stationTypeID);
        /// <summary>
        /// Takes a stationTypeID string under the torveza/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torveza/SyncMonitorSensorRealTimeData?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncMonitorSensorRealTimeData_sx(string stationTypeID);
        /// <summary>
        /// Takes a stationTypeID string and reports its outcome as Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "torveza/GaoDeToWGS84?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Status GaoDeToWGS84(string stationTypeID);
        #endregion

        #region 专题图
        /// <summary>
        /// Parameterless GET trigger returning Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetXmlData", ResponseFormat = WebMessageFormat.Json)]
        Status GetXmlData();
        #endregion

        #region 户表数据同步

        /// <summary>
        /// startTime and endTime are strings and are optional in the template, so either may reach
        /// the method as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "selvelia/SyncHZData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncHZData_selvelia(string startTime,string endTime);

        /// <summary>
        /// This takes the same time-range pair as SyncHZData_selvelia.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "selvelia/SyncHZDataFromHis?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncHZDataFromHis_selvelia(string startTime, string endTime);
        #endregion

        #region 站点历史数据同步

        /// <summary>
        /// Parameterless GET under the jingzhou/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "jingzhou/SyncStationData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationData_jingzhou();

        /// <summary>
        /// Takes a time range as two strings, unlike the parameterless jiaozhou/SyncHistoryData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "jingzhou/SyncHistoryData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncHistoryData_jingzhou(string startTime, string endTime);
        #endregion

        #region 热线与服务统计
        /// <summary>
        /// date is bound as a string under the peltatra/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "peltatra/SyncHotLineData?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncHotLineData_peltatra(string date);

        /// <summary>
        /// Parameterless GET returning a raw Message written by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "peltatra/callServiceDaily", ResponseFormat = WebMessageFormat.Json)]
        Message callServiceDaily();

        /// <summary>
        /// The time value is passed as a string; its format is defined by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "peltatra/callServiceTrend?time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message callServiceTrend(string time);

        /// <summary>
        /// Takes startDate and endDate as strings under the peltatra/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "peltatra/SyncCYHistoryData?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncCYHistoryData_Peltatra(string startDate, string endDate);
        #endregion

        #region 传感器实时数据
        /// <summary>
        /// This is a parameterless GET under the "peldavex/" prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "peldavex/SyncSensorRealData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealData_PeldaVex();
        #endregion

    }
}
