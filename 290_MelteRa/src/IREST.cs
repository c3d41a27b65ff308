/*
 * Declares the WCF REST contract for the case/event, patrol, GIS map, coordinate-tool and
 * base-information endpoints. Each operation pairs a UriTemplate and HTTP verb with a method, and
 * braced path or query variables bind by name to parameters of the same name. Template order
 * therefore need not match the signature, as in GetEventList, where type follows eventNameEmpty.
 * Inputs absent from the template, such as the List<T_TableValue> of the POST reports and
 * QueryPost's Stream, are read from the request body. Most operations return Message so the
 * implementation can supply prebuilt text such as ToolOper's JSON, and the map exports return a
 * raw Stream.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Newtonsoft.Json;
using MelteRa.DAL;
using PatrolInterface;
using System.Collections.Generic;
using MelteRa.Method;
using CityServer.Lawer.Methods;
using MelteRa.res;
using Newtonsoft.Json.Linq;

namespace MelteRa
{
    /// <summary>
    /// ServiceContractAttribute（服务契约特性）：声明一个接口用于定义服务操作, 避免发生错误。
    /// </summary>
    [ServiceContract(Namespace = "http://civ.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// A GET on CaseManage/test with no parameters. Its return type is a plain string and
        /// ResponseFormat is Json, so the value goes out as a quoted JSON string, unlike the
        /// Message operations whose bodies the implementation builds. It is the only template under
        /// the CaseManage/ prefix; the case operations below use CaseOper/.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET",
           ResponseFormat = WebMessageFormat.Json)]
        string test();
        #region 案件服务
        /// <summary>
        /// CaseOper(事件接口)-->GetEventList（获取事件列表）
        /// </summary>
        /// <param name="pageSize">一页行数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">根据XXX字段排序</param>
        /// <param name="direction">排序方式，正序:ASC;倒序:DESC</param>
        /// <param name="station">地区</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件关键字</param>
        /// <param name="reportDepart">上报单位</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报时间开始</param>
        /// <param name="dateTo">上报时间结束</param>
        /// <param name="type">事件类型</param>
        /// <param name="eventNameEmpty">是否筛查事件名称为空</param>
        /// <returns>返回数据{result:1,pageSize:10,count:17,columns:[],data:[]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetEventList?pageSize={pageSize}&pageIndex={pageIndex}"
            + "&sortFields={sortFields}&direction={direction}"
            + "&station={station}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}"
            + "&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&eventNameEmpty={eventNameEmpty}&type={type}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetEventList(string pageSize, string pageIndex, string sortFields, string direction,
           string station, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
           string dateFrom, string dateTo, string eventNameEmpty, string type);

        /// <summary>
        /// CaseOper(案件接口)-->GetCaseList（获取案件列表）
        /// </summary>
        /// <param name="pageSize">一页行数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">根据XXX字段排序</param>
        /// <param name="direction">排序方式，正序:ASC;倒序:DESC</param>
        /// <param name="sysType">系统类型:-1~GIS前台;2~手机</param>
        /// <param name="businessType">事件类型</param>
        /// <param name="operType">处理人类型-empty~我来处理;undo~待处理;doing~正在处理;done~已经办理</param>
        /// <param name="station">地区</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件关键字</param>
        /// <param name="reporDateFrom">上报时间开始</param>
        /// <param name="reporDateTo">上报时间结束</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="caseState">案件状态</param>
        /// <param name="userId">用户名</param>
        /// <param name="type">返回数据格式里的元素type:事件/案件</param>
        /// <returns>返回数据{result:1,pageSize:10,count:17,columns:[],data:[]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetCaseList?pageSize={pageSize}&pageIndex={pageIndex}"
             + "&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}"
             + "&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}"
             + "&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}"
             + "&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&type={type}",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetCaseList(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string type);


        /// <summary>
        /// CaseOper(事件接口)-->EventReport（上报事件）
        /// </summary>
        /// <param name="jobNo">工号</param>
        /// <param name="eventName">事件名</param>
        /// <param name="flowName">流程名</param>
        /// <param name="hotlineCode">第三方系统编码</param>
        /// <param name="acceptManNo">指定回复人工号</param>
        /// <param name="acceptRoles">指定回复角色</param>
        /// <param name="data">事件属性</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/EventReport/{jobNo}?eventName={eventName}&flowName={flowName}&hotlineCode={hotlineCode}&acceptManNo={acceptManNo}&acceptRoles={acceptRoles}",
            Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status EventReport(string jobNo, string eventName, string flowName, string hotlineCode, string acceptManNo, string acceptRoles, List<T_TableValue> data);

        /// <summary>
        /// CaseOper(事件接口)-->GetEventInfo（获取事件信息）
        /// </summary>
        /// <param name="eventName">事件名</param>
        /// <param name="eventCode">事件编号</param>
        /// <returns>returns:{status:1,msg:'请求成功',data:Row(ES_GISPARA),fileds:[{'fldname':'CODE','fldtype':'DATE','alias':'ID'},{'fldname':'DNAME','fldtype':'CHAR','alias':'事件类型'}]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetEventInfo?eventName={eventName}&eventCode={eventCode}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetEventInfo(string eventName, string eventCode);

        /// <summary>
        ///  CaseOper(案件接口)-->GetFeedBackInfo（获取事件/案件回查单信息）
        /// </summary>
        /// <param name="bizName">事件名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="projectNo">立案编号</param>
        /// <returns>returns(1):{count:1,data:[{CODE:"11111",STATE:"待处理",PIECENAME:"测试",FIRSTDEPARTNAME:"数字化办公室",POINT:"119.47983205790433,28.603410448016942",
        ///reporter:"管理员",reportTime:"2018-01-03 10:19:54",SOURCE:"接警员输入",REMARK:"11",FEEDBACKDETAIL:"转执法部处理"}]};
        ///returns(2):{"count":1,"przdNo":"2501012","data":{"CASENO":"1201802261217484094001","STATE":"已处理","PIECENAME":"独户井盖丢失","FIRSTDEPARTNAME":"数字化办公室","POINT":"0","reporter":"","reportTime":"",
        ///"SOURCENAME":"数字化办公室","REMARK":"1111","FEEDBACKDETAIL":"已通知值班人员","FEEDBACKTIME":"2018-02-26 12:42:05","FEEDBACKDEPARTMENT":"数字化办公室","PROJECTCODE":"2501012"}}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetFeedBackInfo?bizName={bizName}&eventCode={eventCode}&caseNo={caseNo}&projectNo={projectNo}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetFeedBackInfo(string bizName,string eventCode, string caseNo, string projectNo);

        /// <summary>
        /// CaseOper(案件接口)-->GetCaseInfo（获取案件详细）
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="caseNo">案件编号</param>
        /// <returns>returns:{count:1,data:{CASENO:'',CODE:'',FILEDATETIME:'',OCCURDATETIME:'',PIECENAME:'',POINT:'',STATE:'',cols:[{'name':'CODE','type':'string','title':'ID'},{'name':'PIECENAME',type:'string','title':'协同部门上报'}],value:[{CODE:'1',PIECENAME:'站点测试'}]}}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetCaseInfo?eventCode={eventCode}&caseNo={caseNo}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetCaseInfo(string eventCode, string caseNo);

        /// <summary>
        /// CaseOper(案件接口)-->GetCaseFlowLog（获取案件流转日志）
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetCaseFlowLog?caseNo={caseNo}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetCaseFlowLog(string caseNo);

        /// <summary>
        /// CaseOper(案件接口)-->GetDoingCaseInfoByUserName（根据用户名获取处理中的案件信息）
        /// </summary>
        /// <param name="userNames">用户名,多个用逗号分割最多支持十个</param>
        /// <param name="eventNames">事件类型,多个用逗号分割,不传表示不过滤类型</param>
        /// <returns>returns:{"data":[]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetDoingCaseInfoByUserName?userNames={userNames}&eventNames={eventNames}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetDoingCaseInfoByUserName(string userNames, string eventNames);


        /// <summary>
        /// CaseOper(案件接口)-->GetDoingCaseInfoByUserId（根据用户账号获取处理中的案件信息）
        /// </summary>
        /// <param name="userIds">用户名,多个用逗号分割最多支持十个</param>
        /// <param name="eventNames">事件类型,多个用逗号分割,不传表示不过滤类型</param>
        /// <returns>returns:{"data":[]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetDoingCaseInfoByUserId?userIds={userIds}&eventNames={eventNames}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetDoingCaseInfoByUserId(string userIds, string eventNames);



        /// <summary>
        /// CaseOper(事件接口)-->EventReportForThirdParty(第三方上报事件/案件)
        /// </summary>
        /// <param name="jobNo">工号</param>
        /// <param name="eventName">事件/案件名字</param>
        /// <param name="flowName">流程名字</param>
        /// <param name="thirdPartyCode">第三方系统编码</param>
        /// <param name="acceptManNo">指定回复人工号，多个工号用,分隔</param>
        /// <param name="acceptRoles">指定回复角色，多个工号用,分隔</param>
        /// <param name="data">属性字段信息</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/EventReportForThirdParty?jobNo={jobNo}&eventName={eventName}&flowName={flowName}&thirdPartyCode={thirdPartyCode}&acceptManNo={acceptManNo}&acceptRoles={acceptRoles}",
            Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message EventReportForThirdParty(string jobNo, string eventName, string flowName, string thirdPartyCode, string acceptManNo, string acceptRoles, List<T_TableValue> data);

        /// <summary>
        /// CaseOper->EventReportForThirdPartyToIIS(第三方上报事件/案件(已报中心IIS))
        /// </summary>
        /// <param name="eventName">事件名</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/EventReportForThirdPartyToIIS?eventName={eventName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string EventReportForThirdPartyToIIS(string eventName);


        /// <summary>
        /// CaseOper(事件接口)-->GetGisFlowcodeByThirdPartyCode（根据第三方返回的编号获取GIS返回的编号(废弃)）
        /// </summary>
        /// <param name="eventName">事件名字/案件名</param>
        /// <param name="thirdPartyCode">第三方返回编号</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetGisFlowcodeByThirdPartyCode?eventName={eventName}&thirdPartyCode={thirdPartyCode}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetGisFlowcodeByThirdPartyCode(string eventName, string thirdPartyCode);

        /// <summary>
        /// CaseOper(事件接口)-->WithDrawCaseByThirdPartyCode（根据第三方返回的编号删除GIS案件(废弃)）
        /// </summary>
        /// <param name="eventName">事件名字/案件名</param>
        /// <param name="thirdPartyCode">第三方返回编号</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/WithDrawCaseByThirdPartyCode?eventName={eventName}&thirdPartyCode={thirdPartyCode}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message WithDrawCaseByThirdPartyCode(string eventName, string thirdPartyCode);
        #endregion

        #region 巡检接口

        /// <summary>
        /// Same template shape as GetPatrolerListByUserId below, with a userName query variable in
        /// place of userId. The type, state and userName values all bind by name to string
        /// parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPatrolerListByUserName?type={type}&state={state}&userName={userName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolerListByUserName(string type, string state, string userName);


        /// <summary>
        /// PatrolOper(巡检接口)-->GetPatrolerListByUserId（根据账号获取巡检人员状态位置）
        /// </summary>
        /// <param name="type">巡检人类型,执法人:zf;协管人:xgr,空表示不过滤</param>
        /// <param name="state">巡检状态,上班:took;下班:close,空表示不过滤</param>
        /// <param name="userId">账号集合,支持多个,用逗号分割</param>
        /// <returns>returns:{"status":1,"msg":"[OK]","data":{"type":"FeatureService","features":[]}}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPatrolerListByUserId?type={type}&state={state}&userId={userId}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolerListByUserId(string type, string state, string userId);

        /// <summary>
        /// PatrolOper(巡检接口)-->GetPerHisPosition（获取巡检人员历史轨迹）
        /// </summary>
        /// <param name="ids">用户id,多个用逗号分割</param>
        /// <param name="type">响应类型：idName（姓名ID对应）、metaName（数为属性名）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="onlyWorkTime">只查看工作时间</param>
        /// <param name="optimizeTrace">优化轨迹</param>
        /// <param name="noTimeLimit">不限制时间</param>
        /// <returns>returns:{"status":1,"msg":"[OK]","data":{"type":"FeatureService","features":[]}}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPerHisPosition?ids={ids}&startTime={startTime}&endTime={endTime}&type={type}" +
            "&onlyWorkTime={onlyWorkTime}&optimizeTrace={optimizeTrace}&noTimeLimit={noTimeLimit}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPerHisPosition(string ids, string startTime, string endTime, string type, bool onlyWorkTime, bool optimizeTrace, bool noTimeLimit);

        /// <summary>
        /// PatrolOper(巡检接口)-->GetPatrolAreaList（获取巡检区域）
        /// </summary>
        /// <param name="areaName">巡检区域名称</param>
        /// <param name="type">巡检区域类型 yzq/zd</param>
        /// <param name="station">地区</param>
        /// <returns>returns: {"status":1,"msg":"请求成功","count":263,"data":[]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPatrolAreaList?areaName={areaName}&type={type}&station={station}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolAreaList(string areaName, string type, string station);

        /// <summary>
        /// PatrolOper(巡检接口)-->GetPatrolerWorkInfo（获取指定时间段工作情况）
        /// </summary>
        /// <param name="userNames">用户名列表,多个用逗号分割</param>
        /// <param name="startTime">开始时间,yyyy-MM-dd HH:mm:ss</param>
        /// <param name="endTime">结束时间,yyyy-MM-dd HH:mm:ss</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPatrolerWorkInfo?userNames={userNames}&startTime={startTime}&endTime={endTime}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolerWorkInfo(string userNames, string startTime, string endTime);

        /// <summary>
        /// PatrolOper(巡检接口)-->GetPatrolerPlanList（获取指定时间段内巡检计划）
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="planName">巡检计划名称,为空时表示获取全部</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPatrolerPlanList?startTime={startTime}&endTime={endTime}&planName={planName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolerPlanList(string startTime, string endTime, string planName);

        /// <summary>
        /// PatrolOper(巡检接口)-->GetPatrolerTaskList（获取指定时间段内巡检任务列表）
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="planId">巡检计划ID，结果筛选</param>
        /// <returns>returns: {"status":1,"msg":"请求成功","count":263,"data":[]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPatrolerTaskList?startTime={startTime}&endTime={endTime}&planId={planId}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolerTaskList(string startTime, string endTime, string planId);

        /// <summary>
        /// PatrolOper(巡检接口)-->GetPatrolerTaskEquipList（获取指定任务的设备列表）
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="type">设备类型:control or view</param>
        /// <returns>returns: {"status":1,"msg":"请求成功","count":263,"data":[]}</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolOper/GetPatrolerTaskEquipList?taskId={taskId}&type={type}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolerTaskEquipList(string taskId, string type);
        #endregion

        #region GIS_REST
        /// <summary>
        ///  GisOper(GIS类操作接口)-->GetLocline(获取定位结果(类似ArcGis的GeocodeServer))
        /// </summary>
        /// <param name="mapServerName">要操作的MapServer名称</param>
        /// <param name="type">要搜索的关键字信息,可以这样格式:门牌/单位/商户/道路,门牌/地物,这个使用"/"分割</param>
        /// <param name="keyfield">要搜索的关键字字段，一层一层之间用"/"间隔，比如门牌/PH</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisOper/GetLocline?mapServerName={mapServerName}&type={type}&keyfield={keyfield}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetLocline(string mapServerName, string type, string keyfield="");

        /// <summary>
        ///  GisOper(GIS类操作接口)-->IncidentOperNew(事件出险影响分析)
        /// </summary>
        /// <param name="mapServerName">要操作的MapServer名称</param>
        /// <param name="imageDisplay">格式字符串</param>
        /// <param name="geometry">标记位置1.线;2.面</param>
        /// <param name="mapExtent">地图左下右上角的屏幕坐标字符串串.如果为空,则使用要素的矩形范围</param>
        /// <param name="invalidateValves">是否失效阀门</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisOper/IncidentOper?mapServerName={mapServerName}&imageDisplay={imageDisplay}&geometry={geometry}&mapExtent={mapExtent}&invalidateValves={invalidateValves}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message IncidentOperNew(string mapServerName, string imageDisplay, string geometry, string mapExtent, string invalidateValves);

        /// <summary>
        /// GisOper(GisRestFul类服务接口)-->(按属性查询接口POST)
        /// </summary>
        /// <param name="mapServerName">MapServer名称</param>
        /// <param name="layerId">图层ID或名称</param>
        /// <param name="objectIds">条件参数','分隔</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisOper/{mapServerName}/{layerId}/Query",
            Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryPost(string mapServerName, string layerId, Stream objectIds);

        /// <summary>
        /// GisOper(GisRestFul类服务接口)-->(按属性查询接口GET)
        /// leftJoinTable{tableName:"",keyField:"",otherKeyField:"",fields:"IMEI-标识码;SHEBEILX-设备类型;XIAOQU-小区名;WLJD-网络节点;YFBM-拥有部门;TYRY-通药人员"} 格式为字符串
        /// pageNum:查询的页码.
        /// pageSize:要查询的记录数(如果为0则查询全部)
        /// </summary>
        /// <param name="mapServerName">MapServer名称</param>
        /// <param name="layerId">图层ID或名称</param>
        /// <param name="objectIds">条件参数','分隔</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisOper/{mapServerName}/{layerId}/Query?objectIds={objectIds}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message Query(string mapServerName, string layerId, string objectIds);


        /// <summary>
        /// GisOper(GisRestFul类服务接口)-->GetPipelineInfo(获取邻近管线网基本信息)
        /// </summary>
        /// <param name="mapServerName">MapServer名称</param>
        /// <param name="layerId">图层ID或名称</param>
        /// <param name="position">坐标字符串(x,y)</param>
        /// <param name="radius">半径(m)</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisOper/{mapServerName}/{layerId}/GetPipelineInfo?position={position}&radius={radius}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipelineInfo(string mapServerName, string layerId, string position, double radius);

        /// <summary>
        /// GisOper(GisRestFul类服务接口)-->Export(出图接口)
        /// </summary>
        /// <param name="mapServerName">要操作的MapServer名称</param>
        /// <param name="coordinate">输出类型:img/json,为空时输出图片流</param>
        /// <param name="f">格式</param>
        /// <param name="bbox">地图左下右上角的屏幕坐标字符串串.如果为空,则使用要素的矩形范围</param>
        /// <param name="size">出图区域大小:width,length</param>
        /// <param name="dpi">图片dpi</param>
        /// <param name="imageSR">dynamicLayers的图层集合的坐标系</param>
        /// <param name="bboxSR">图片范围哪个坐标系的</param>
        /// <param name="format">"png","png8","png24","jpg","pdf","bmp","gif","svg","svgz","emf","ps","ai"</param>
        /// <param name="layerDefs">自定义图层要素服务器.{"0":"QSXZ='国'","层ID":"过滤条件",...}</param>
        /// <param name="layers">要输出的图层,要输出的图层.[show:"图层ID",...],"ruleID":ruleID(可选)</param>
        /// <param name="transparent">true:背景透明,false:背景不透明</param>
        /// <param name="time">该时间可以应用于矢量文件,比如arcgis数据库以及GIS Server (instant || startTime,endTime)  ,startTime:2004/03/29, endTime:2006/03/29</param>
        /// <param name="layerTimeOptions">{"0":{"useTime":true,"timeOffset":"","timeOffsetUnits":"esriTimeUnitsYears"},"1":{"useTime":true,"timeOffset":"","timeOffsetUnits":"esriTimeUnitsDecades"},...}</param>
        /// <param name="dynamicLayers">[{"id":0,"source":{"type":"mapLayer","mapLayerId":"图层id"}}]</param>
        /// <param name="gdbVersion">选定版本</param>
        /// <param name="mapScale">比例尺</param>
        /// <param name="annotation">"true":出动态注记,"false":默认不出动态注记</param>
        /// <param name="disableCache">"true":不出缓存图片</param>
        [OperationContract]
        [WebGet(UriTemplate = "GisOper/{mapServerName}/{coordinate}/export?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}")]
        Stream Export(string mapServerName, string coordinate, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache);

        /// <summary>
        /// GisOper(GisRestFul类服务接口)-->GetMapInfo(获取MapServer信息)
        /// </summary>
        /// <param name="mapServerName">要操作的MapServer名称</param>
        /// <param name="coordinate">输出图片流为图片信息</param>
        /// <param name="f">格式为json</param>
        /// <param name="annotation">"true":出动态注记,"false":默认不出动态注记</param>
        [OperationContract]
        [WebGet(UriTemplate = "GisOper/{mapServerName}/{coordinate}?f={f}&annotation={annotation}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapInfo(string mapServerName, string coordinate, string f, string annotation);

        /// <summary>
        /// GisOper(GisRestFul类服务接口)-->ExportDynamicAnnotation(动态注记接口,比Export接口多layers的ID和名称获取)
        /// </summary>
        /// <param name="mapServerName">要操作的MapServer名称</param>
        /// <param name="coordinate">输出图片流为图片信息</param>
        /// <param name="f">格式为json</param>
        /// <param name="bbox">地图左下右上角的屏幕坐标字符串串.如果为空,则使用要素的矩形范围</param>
        /// <param name="size">出图区域大小:width,length</param>
        /// <param name="dpi">图片dpi</param>
        /// <param name="imageSR">dynamicLayers的图层集合的坐标系</param>
        /// <param name="bboxSR">图片范围哪个坐标系的</param>
        /// <param name="format">"png","png8","png32","jpg","pdf","bmp","gif","svg","svgz","emf","ps","ai"</param>
        /// <param name="layerDefs">自定义图层要素服务器.{"0":"QSXZ='国'","层ID":"过滤条件",...}</param>
        /// <param name="transparent">true:背景透明,false:背景不透明</param>
        /// <param name="time">该时间可以应用于矢量文件,比如arcgis数据库以及GIS Server (instant || startTime,endTime) startTime:2004/03/29, endTime:2006/03/29</param>
        /// <param name="layerTimeOptions">{"0":{"useTime":true,"timeOffset":"","timeOffsetUnits":"esriTimeUnitsYears"},"1":{"useTime":true,"timeOffset":"","timeOffsetUnits":"esriTimeUnitsDecades"},...}</param>
        /// <param name="layers">自定义图层要素服务器.{"0":"QSXZ='国'","层ID":"过滤条件",...}</param>
        /// <param name="gdbVersion">选定版本</param>
        /// <param name="mapScale">比例尺</param>
        [OperationContract]
        [WebGet(UriTemplate = "GisOper/{mapServerName}/{coordinate}/exportDynamicAnnotation?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&layers={layers}&gdbVersion={gdbVersion}&mapScale={mapScale}")]
        Stream ExportDynamicAnnotation(string mapServerName, string coordinate, string f, string bbox, string size, int dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale);
        #endregion

        #region Tool_REST

        /// <summary>
        /// ToolOper(工具类接口)-->GaoDeGpsToGisXY(高德GPS转DB2000坐标)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/GaoDeGpsToGisXY?lat={lat}&lon={lon}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GaoDeGpsToGisXY(string lat, string lon,string mapName);


        /// <summary>
        /// ToolOper(工具类接口)-->BaiduGpsToGisXY(百度GPS转DB2000坐标)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/BaiduGpsToGisXY?lat={lat}&lon={lon}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message BaiduGpsToGisXY(string lat, string lon, string mapName);

        /// <summary>
        /// ToolOper(工具类接口)-->WgsGpsToGisXY(正常GPS转DB2000坐标)
        /// </summary>
        /// <param name="mapName">地图服务地址</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/WgsGpsToGisXY?lat={lat}&lon={lon}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message WgsGpsToGisXY(string lat, string lon, string mapName);


        /// <summary>
        /// ToolOper(工具类接口)-->GisXYToGaoDeGps(DB2000坐标转高德GPS)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/GisXYToGaoDeGps?x={x}&y={y}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GisXYToGaoDeGps(string x, string y, string mapName);

        /// <summary>
        /// ToolOper(工具类接口)-->GisXYToBaiduGps(DB2000坐标转百度GPS)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/GisXYToBaiduGps?x={x}&y={y}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GisXYToBaiduGps(string x, string y, string mapName);

        /// <summary>
        /// ToolOper(工具类接口)-->GisXYToWgsGps(DB2000坐标转正常GPS)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/GisXYToWgsGps?x={x}&y={y}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GisXYToWgsGps(string x, string y, string mapName);


        /// <summary>
        /// ToolOper(工具类接口)--> 墨卡托坐标转平面直角坐标
        /// </summary>
        /// <param name="x">纬度值</param>
        /// <param name="y">经度值</param>
        /// <param name="mapName">地图服务名</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/WebMercatorToGisXY?x={x}&y={y}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message WebMercatorToGisXY(string x, string y, string mapName);

        /// <summary>
        /// ToolOper(工具类接口)--> 平面直角坐标转墨卡托坐标
        /// </summary>
        /// <param name="x">纬度值</param>
        /// <param name="y">经度值</param>
        /// <param name="mapName">地图服务名</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "ToolOper/GisXYToWebMercator?x={x}&y={y}&mapName={mapName}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GisXYToWebMercator(string x, string y, string mapName);

        #endregion

        #region BaseInfo_REST

        /// <summary>
        /// BaseInfo(基础信息)-->GetDepartList(获取组织结构列表)
        ///[{"text":"全部单位","value":"-1","nodes":[{"text":"其它部门","value":"1866","nodes":null},{"text":"投资与发改局","value":"1870","nodes":null}]}]
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BaseInfo/GetDepartList",Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetDepartList();

        /// <summary>
        /// BaseInfo（基础信息）-->GetPatrolDepartTree(获取巡检部门树)
        /// </summary>
        /// <param name="roleFilter">角色名称过滤,可选awsModifyRole、caseArchiveAdmin、planDoSelect、TaskNoGuide等</param>
        /// <param name="type">node时添加父节点id为0,其他数据时前面按行政区域部门领导者部门排序结构</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "BaseInfo/GetPatrolDepartTree?roleFilter={roleFilter}&type={type}",Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolDepartTree(string roleFilter,string type);

        /// <summary>
        /// BaseInfo(基础信息)-->GetStationList(获取区域列表)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BaseInfo/GetStationList", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetStationList();
        #endregion
    }
}
