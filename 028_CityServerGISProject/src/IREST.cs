/*
 * Declares the WCF REST contract for gathered projects: listing and statistics, commit, approval,
 * return and deletion, file export, layer configuration, loading gathered data into a GIS map
 * service, import, media upload, saved query conditions and export records. Each operation's verb
 * and route come from its WebGet or WebInvoke attribute, and the web HTTP runtime binds path and
 * query variables to parameters with the same names. A leftover complex or Stream parameter is
 * read from the request body. Query values stay text, except the bool flags, which the runtime
 * converts and rejects when they are not valid booleans. Most results are Results<T> or Status
 * objects serialized as JSON. The interface holds no state, so all validation and ordering live in
 * the implementing class.
 */
using CityServer.BLL;
using CityServer.Common.Constant;
using CityServer.DataAccess;
using CityServer.GISProject;
using CityServer.Lawer;
using CityServer.Models.GisProject;
using CityServer.Models.GisProject.Shp;
using CityServer.Models.SystemSetting;
using CityServer.Services.Method;
using CityServer.Services.Method.Method;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using TelnoDex;
using Peldavia_MapGISCitySvr_Media;

namespace CityServer.GISProject
{
    #region REST服务配置
    ///<summary>
    ///REST服务配置
    ///</summary>
    [ServiceContract(Namespace = "http://www.gisplatform.example/civ")]
    public interface IREST
    {
        #region 工程管理——新服务
        /// <summary>
        /// Minimal endpoint at CaseManage/test, declared through WebInvoke with an explicit GET
        /// verb, so it routes like a WebGet operation. It takes no input. The returned string goes
        /// through the JSON formatter, so the body arrives as a quoted JSON string rather than bare
        /// text.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

       
        /// <summary>
        /// 获取工程列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="gisGatherMan"></param>
        /// <param name="gisProjectStatus">-2-所有工程 0-此用户单位所有工程 -3-未入库工程 -4-未入库且入库失败（1未入库，4，5入库失败,6GIS转换成功，7GIS转换失败）  -5核查失败的</param>
        /// <param name="gisProjectInfo"></param>
        /// <param name="gisProjectIds"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="isDXB"></param>
        /// <param name="type">区分点线查询条件 LineOrPoint Point</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectList?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&gisProjectIds={gisProjectIds}&gisProjectInfo={gisProjectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&isDXB={isDXB}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectInfo> GetProjectList(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds,
            string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB, string type);

        /// <summary>
        /// 获取工程列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="gisGatherMan"></param>
        /// <param name="gisProjectStatus">-2-所有工程 0-此用户单位所有工程 -3-未入库工程 -4-未入库且入库失败（1未入库，4，5入库失败,6GIS转换成功，7GIS转换失败）  -5核查失败的</param>
        /// <param name="gisProjectInfo"></param>
        /// <param name="gisProjectIds"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectListCon?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&gisProjectIds={gisProjectIds}&gisProjectInfo={gisProjectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectInfo> GetProjectListCon(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds,
            string dateFrom, string dateTo, string pageIndex, string pageSize);
        /// <summary>
        /// 获取工程列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="gisGatherMan"></param>
        /// <param name="gisProjectStatus">-2-所有工程 0-此用户单位所有工程 -3-未入库工程 -4-未入库且入库失败（1未入库，4，5入库失败,6GIS转换成功，7GIS转换失败）  -5核查失败的</param>
        /// <param name="gisProjectInfo"></param>
        /// <param name="gisProjectIds"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectListHandUp?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&gisProjectIds={gisProjectIds}&gisProjectInfo={gisProjectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectInfo> GetProjectListHandUp(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds,
             string dateFrom, string dateTo, string pageIndex, string pageSize);

        /// <summary>
        /// 获取工程采集属性信息
        /// </summary>
        /// <param name="pojNo"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectGatherData?pojNo={pojNo}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<GatherData> GetProjectGatherData(string pojNo, string userId);

        /// <summary>
        /// 工程提交
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        /// <param name="auditDept">接收的部门，先传编码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/{userId}/CommitProject?pojNo={pojNo}&auditDept={auditDept}", ResponseFormat = WebMessageFormat.Json)]
        Status CommitProject(string userId, string pojNo, string auditDept);

        /// <summary>
        /// 工程  人员或单位  统计
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="gisGatherMan"></param>
        /// <param name="gisProjectStatus">-2-所有工程 0-此用户单位所有工程</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/ProjecStatis?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjecStatis> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo);

        /// <summary>
        /// 展示工程
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="gisProjectStatus"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorjectDisplay/GetProjectDisplay?userId={userId}&station={station}&gisProjectStatus={gisProjectStatus}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectInfoDisplay> GetProjectDisplay(string userId, string station, string gisProjectStatus, string dateFrom, string dateTo);


        /// <summary>
        /// 获取工程点
        /// </summary>
        /// <param name="pojNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectGisData?pojNo={pojNo}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<MapGisData> GetProjectGisData(string pojNo, string userId);

        /// <summary>
        /// Unlike GetProjectGisData, this route takes no userId, only pojNo and gisType, both
        /// passed as raw query-string text; any parsing or checking of these values is left to the
        /// implementation. Because the whole request sits in the URL, long pojNo values are bounded
        /// by URL length limits. The POST variant below shares that bound because it uses the same
        /// query template.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectsGisData?pojNo={pojNo}&gisType={gisType}", ResponseFormat = WebMessageFormat.Json)]
        Results<MapGisData> GetProjectsGisData(string pojNo, string gisType);

        /// <summary>
        /// Same query template and parameters as GetProjectsGisData, but accepted only with POST.
        /// No body parameter is declared, so pojNo and gisType still come solely from the query
        /// string, and a request body is not bound to either of them. Clients that switch to this
        /// verb must therefore keep both values in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisPorject/GetProjectsGisDataPost?pojNo={pojNo}&gisType={gisType}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Results<MapGisData> GetProjectsGisDataPost(string pojNo, string gisType);

        /// <summary>
        /// 工程通过
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/{userId}/ProjectOk?pojNo={pojNo}&checkInfo={checkInfo}", ResponseFormat = WebMessageFormat.Json)]
        Status ProjectOk(string userId, string pojNo, string checkInfo);
        /// <summary>
        /// 工程退回
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/{userId}/ProjectRemove?pojNo={pojNo}&oPinion={oPinion}", ResponseFormat = WebMessageFormat.Json)]
        Status ProjectRemove(string userId, string pojNo, string oPinion);

        /// <summary>
        /// 工程入库退回
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/{userId}/ProjectRemoveWareHousing?pojNo={pojNo}&oPinion={oPinion}", ResponseFormat = WebMessageFormat.Json)]
        Status ProjectRemoveWareHousing(string userId, string pojNo, string oPinion);


        /// <summary>
        /// 下载工程shp
        /// </summary>
        /// <param name="pojNo">工程编号</param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectExport/{userId}/DownShp?pojNo={pojNo}&exportParams={exportParams}")]
        Stream DownShp(string userId, string pojNo, string exportParams, Stream stream);

        /// <summary>
        /// 下载工程Dwg
        /// </summary>
        /// <param name="pojNo">工程编号</param>
        /// <param name="stream">json格式的附加参数</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectExport/{userId}/DownDwg?pojNo={pojNo}&exportParams={exportParams}")]
        Stream DownDwg(string userId, string pojNo, string exportParams, Stream stream);
        /// <summary>
        /// 下载工程Dxf
        /// </summary>
        /// <param name="pojNo">工程编号</param>
        /// <param name="stream">json格式的附加参数</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectExport/{userId}/DownDxf?pojNo={pojNo}&exportParams={exportParams}")]
        Stream DownDxf(string userId, string pojNo, string exportParams, Stream stream);
        /// <summary>
        /// 下载工程Excel
        /// </summary>
        /// <param name="pojNo">工程编号</param>
        /// <param name="stream">json格式的附加参数</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectExport/{userId}/DownExcel?pojNo={pojNo}&exportParams={exportParams}&noFile={noFile}")]
        Stream DownExcel(string userId, string pojNo, string exportParams, bool noFile, Stream stream);

        /// <summary>
        /// 获取要导出的四参数列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "PorjectExport/{userId}/GetFourParamsList", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetFourParamsList(string userId);
        /// <summary>
        /// 带空白选项获取要导出的四参数列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "PorjectExport/{userId}/GetFourParamsListV2", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetFourParamsListV2(string userId);
        /// <summary>
        /// 分页获取四参数列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFourParamsPageList?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}" +
                  "&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<AccountModel> GetFourParamsPageList(string dateFrom, string dateTo, string pageSize,
           string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId);

        /// <summary>
        /// 删除工程
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/{userId}/ProjectDelete?pojNo={pojNo}", ResponseFormat = WebMessageFormat.Json)]
        Status ProjectDelete(string userId, string pojNo);

        /// <summary>
        /// Start of the layer-configuration operations, which share the PorjectSetting route
        /// prefix. GetLayerConfigs reads userId from the query string; when that variable is
        /// omitted the runtime passes null, so the implementation decides how a missing user is
        /// handled.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PorjectSetting/GetLayerConfigs?userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<LayerConfig> GetLayerConfigs(string userId);
        /// <summary>
        /// Takes no parameters, so as far as this contract goes every caller gets the same request;
        /// any per-user difference in the legends would have to come from server-side state.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PorjectSetting/GetLayerLegends", ResponseFormat = WebMessageFormat.Json)]
        Results<LayerLegend> GetLayerLegends();
        /// <summary>
        /// WebInvoke without a Method defaults to POST. Since config is the only parameter not
        /// named in the template, it is deserialized from the request body as a bare LayerConfig. A
        /// GET to this route is refused by the runtime before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectSetting/AddLayerConfig", ResponseFormat = WebMessageFormat.Json)]
        Status AddLayerConfig(LayerConfig config);
        /// <summary>
        /// Uses the same POST-with-body binding as AddLayerConfig. The contract carries no separate
        /// key argument, so whatever identifies the row to update must travel inside the posted
        /// LayerConfig.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectSetting/UpdateLayerConfig", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateLayerConfig(LayerConfig config);
        /// <summary>
        /// Deletion is exposed as GET with the identifier in the Id query variable. Although the
        /// name is plural, the operation receives one string, so the implementation decides how
        /// that string is interpreted. An omitted Id arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PorjectSetting/DelLayerConfigs?Id={Id}", ResponseFormat = WebMessageFormat.Json)]
        Status DelLayerConfigs(string Id);
        /// <summary>
        /// Posted as a body-bound List&lt;LayerOrder&gt; (POST by WebInvoke default), so a client
        /// sends the ordering entries together in one request rather than one call per layer. The
        /// contract sets no limit or check on how many entries the list holds.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectSetting/UpdateLayerConfigOrder", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateLayerConfigOrder(List<LayerOrder> orders);

        /// <summary>
        /// 将审核合适的工程信息加载到GIS库
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="mapServerName">配置的服务名</param>
        /// <param name="pojNo">工程编号</param>
        /// <param name="ip">本机IP</param>
        /// <param name="port">端口</param>
        /// <param name="targetServerName">目标服务名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "Porject2GIS/{userId}/{mapServerName}/GatherData2GIS?pojNo={pojNo}&serverIp={ip}&serverPort={port}&targetServerName={targetServerName}", ResponseFormat = WebMessageFormat.Json)]
        Status GatherData2GIS(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port);

        /// <summary>
        /// Second route for loading gathered data into GIS, with the same parameters as
        /// GatherData2GIS, but targetServerName is a path segment instead of a query variable. The
        /// extra segment gives the two templates different shapes, so the runtime can tell them
        /// apart. In both routes the serverIp and serverPort query keys feed the ip and port
        /// parameters, because binding follows the template variable names, not the query keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "Porject2GIS/{userId}/{mapServerName}/{targetServerName}/GatherData2GIS?pojNo={pojNo}&serverIp={ip}&serverPort={port}", ResponseFormat = WebMessageFormat.Json)]
        Status GatherData2ToGIS(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port);

        /// <summary>
        /// POST variant that receives the data in the request body as a GatherData2GIS_Open object
        /// and names the project by pojName instead of pojNo. Every other parameter appears in the
        /// template, which leaves gisDatas as the single body parameter that the default bare body
        /// style allows. Adding a second non-template parameter would require a wrapped body style.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Porject2GIS/{userId}/{mapServerName}/GatherData2GISOpen?pojName={pojName}&targetServerName={targetServerName}&serverIp={ip}&serverPort={port}", ResponseFormat = WebMessageFormat.Json)]
        Status GatherData2GIS_Open(string userId, string mapServerName, string pojName, string targetServerName, string ip, string port, GatherData2GIS_Open gisDatas);

        /// <summary>
        /// 导入采集工程包
        /// </summary>
        /// <param name="userID">导入操作人</param>
        /// <param name="filePath">导入路径</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectImport/{userID}/ImportGatherPoj?filePath={filePath}", ResponseFormat = WebMessageFormat.Json)]
        Status ImportGatherPoj(string userID, string filePath);

        /// <summary>
        /// 下载导入模版
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectImport/DownImportTpl?userId={userId}")]
        Stream DownImportTpl(string userId);

        /// <summary>
        /// Posts one GisData object in the body, while projectID, reportr, reportrDept and
        /// reportTime ride in the query string as text. reportTime is not parsed by the contract,
        /// so its accepted format is whatever the implementation converts. The result returns
        /// GisData items inside a Results wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostUnionLineData?projectID={projectID}&reportr={reportr}&reportrDept={reportrDept}&reportTime={reportTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<GisData> PostUnionLineData(string projectID, string reportr, string reportrDept, string reportTime, GisData GisData);

        /// <summary>
        /// 转换审核通过工程点图层状态
        /// </summary>
        /// <param name="projectId">工程id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePointCode?projectId={projectId}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdatePointCode(string projectId);

        /// <summary>
        /// 重新加载缓存
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ReToGIS?mapServerName={mapServerName}", ResponseFormat = WebMessageFormat.Json)]
        Status ReToGIS(string mapServerName);

        /// <summary>
        /// 照片上传
        /// </summary>
        /// <param name="needNum">多媒体需求</param>
        /// <param name="layerName">图层</param>
        /// <param name="stream">文件流</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OutUpLoadMediaFile?needNum={needNum}&lastNeedNum={lastNeedNum}&layerName={layerName}&path={path}&uploader={uploader}&mapServerName={mapServerName}",
                  Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status OutUpLoadMediaFile(string needNum, string lastNeedNum, string layerName, string path, string uploader, string mapServerName, Stream stream);

        /// <summary>
        /// 接头记录配置数据导到Gis函数
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="eventCode">事件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ConnectHandle?username={username}&eventCode={eventCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status ConnectHandle(string username, string eventCode);

        /// <summary>
        /// 接头申请导回gis库函数
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="eventCode">事件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HandUpHandle?username={username}&eventCode={eventCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status HandUpHandle(string username, string eventCode);

        /// <summary>
        /// Declared with WebInvoke and an explicit GET, which behaves like a WebGet route. pojNo is
        /// the only input, and the answer comes back as strings inside Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectSelectIsAll?pojNo={pojNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ProjectSelectIsAll(string pojNo);

        /// <summary>
        /// 导入点和线数据
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="pointPath">点图层（.dwg）文件路径</param>
        /// <param name="linePath">线图层（.shp）文件路径（使用压缩文件）</param>
        /// <param name="client">调用端（PC或者pad）</param>
        /// <param name="netWork">是否有网（有网/无网）</param> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectImport/{userID}/ImportPointAndLine?pointPath={pointPath}&linePath={linePath}&client={client}&netWork={netWork}", ResponseFormat = WebMessageFormat.Json)]
        Status ImportPointAndLine(string userID, string pointPath, string linePath, string client, string netWork);

        /// <summary>
        /// 根据用户单位信息获取采集人列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetSameStationCollectPeople?userId={userId}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetSameStationCollectPeople(string userId, string station);

        /// <summary>
        /// 保存查询条件数据
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="queryLabel"></param>
        /// <param name="queryRule"></param>
        /// <param name="saveUser"></param>
        /// <param name="saveTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "AddQueryRecord?layerName={layerName}&queryLabel={queryLabel}&queryRule={queryRule}&saveUser={saveUser}&saveTime={saveTime}",
        ResponseFormat = WebMessageFormat.Json)]
        Status AddQueryRecord(string layerName, string queryLabel, string queryRule, string saveUser, string saveTime);

        /// <summary>
        /// 获取查询条件数据
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetQueryRecord?layerName={layerName}"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<RecordData> GetQueryRecord(string layerName);

        /// <summary>
        /// 删除查询条件
        /// </summary>
        /// <param name="recordID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DelQueryRecord?recordID={recordID}"
            , ResponseFormat = WebMessageFormat.Json)]
        Status DelQueryRecord(string recordID);

        /// <summary>
        /// 分页获取要素查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="returnIdsOnly">false返回完整数据，不指定时默认改值,true返回layerName,oids,outFields，此时outFields为用户须要的</param>
        /// <param name="geometryType"></param>
        /// <param name="outFields"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/queryHydrant?geometryType={geometryType}&geometry={geometry}&outFields={outFields}&returnIdsOnly={returnIdsOnly}"
           , ResponseFormat = WebMessageFormat.Json)]
        Message QueryHydrant(string mapServerName, string geometryType, string geometry, string outFields, string returnIdsOnly);

        /// <summary>
        /// POST twin of QueryHydrant. Its parameters are not bound from the URL; instead the raw
        /// requestStream is passed through unparsed, so the implementation must decode the body
        /// itself. Returning Message lets the implementation build the whole response, so the JSON
        /// ResponseFormat does not shape this reply. The stream belongs to the incoming request, so
        /// it has to be read before the method returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/queryHydrant", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryHydrantPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 批量导出
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PorjectExport/{userId}/DownFile", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        string DownFile(string userId, DownFileModal data);

        /// <summary>
        /// Takes the user id, user name, system name and widget name as plain query text. No time
        /// value is part of the request, so if the stored record carries one, it has to be set on
        /// the server side.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SaveExportRecord?userID={userID}&userName={userName}&systemName={systemName}&widgetName={widgetName}"
      , ResponseFormat = WebMessageFormat.Json)]
        Status SaveExportRecord(string userID, string userName, string systemName, string widgetName);

        /// <summary>
        /// Paged listing of export records. exportTime, pageIndex, pageSize, sortFields and
        /// direction all arrive as strings, so numeric and date conversion and the allowed sort
        /// fields and directions are decided by the implementation. An omitted variable binds as
        /// null, not as a default page or order.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetExportRecordList?exportTime={exportTime}&operateWidget={operateWidget}&exportUser={exportUser}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}"
     , ResponseFormat = WebMessageFormat.Json)]
        Results<ExportRecord> GetExportRecordList(string exportTime, string operateWidget, string exportUser, string info, string pageIndex, string pageSize, string sortFields, string direction);
        #endregion



        /// <summary>
        /// 获取表格某两列的值
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetTableFieldsValue?tableName={tableName}&fields={fields}"
    , ResponseFormat = WebMessageFormat.Json)]
        string GetTableFieldsValue(string tableName, string fields);

        /// <summary>
        /// 立项预核查前，查询图层中是否有孤立节点
        /// </summary>
        /// <param name="pojNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/CheckIsolatedPoint?pojNo={pojNo}", ResponseFormat = WebMessageFormat.Json)]
        Status CheckIsolatedPoint(string pojNo);

        /// <summary>
        /// Takes only pojNo, like CheckIsolatedPoint above, and returns features in the same
        /// MapGisData shape as GetProjectGisData. A client can therefore handle its result with the
        /// same code it uses for the other project GIS data routes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectIsolatedGisData?pojNo={pojNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<MapGisData> GetProjectIsolatedGisData(string pojNo);

        /// <summary>
        /// 更新newfields字段的值到shp文件
        /// </summary>
        /// <param name="fieldName">shp字段名称</param>
        /// <param name="gisFieldName">newfields字段</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/UpdateValueToGis?fieldName={fieldName}&gisFieldName={gisFieldName}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateValueToGis(string fieldName, string gisFieldName);
    }
    #endregion
}
