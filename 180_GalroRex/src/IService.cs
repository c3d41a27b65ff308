/*
 * Declares the REST contract and the Status envelope that its operations return. ICaseManagerREST
 * maps each operation to an HTTP verb and URI template, and every operation carries the
 * CityOperationInterceptor attribute with InterceptionType.SaveQuery. Names in braces in a
 * template bind to method parameters of the same name, either from the query string or from a path
 * segment such as CaseManage/{UserID}/DoingCase. POST operations take their single complex
 * parameter from the request body. Because GET values arrive as strings, numeric parsing happens
 * in CaseManagerREST. Parameter names are bound by this contract, so EditEventState's eventState
 * here is what the URI uses, even though the implementing method calls it eventStatus.
 */
using System;

using System.Collections.Generic;
using CityServer.Lawer;
using CaseItem = MapgisCity_BRITENIX_Product.CaseItem;
using WorkBillProcess = MapgisCity_BRITENIX_Product.WorkBillProcess;
using PatrolEvent = MapgisCity_BRITENIX_Product.PatrolEvent;
using MenuInfoReturns = MapgisCity_BRITENIX_Product.MenuInfoReturns;
using HomePage = MapgisCity_BRITENIX_Product.HomePage;




using Peldavia.MapGISCitySvr.Lawer.Base;

using System.ServiceModel;

using System.ServiceModel.Web;


using Peldavia.MapGISCitySvr.Lawer;

using Peldavia.MapGISCitySvr.Lawer.Map;

using System.ServiceModel.Activation;

using Peldavia.MapGISCitySvr.Map;

using MelveTec.EgovInterface.Domain;

using MelveTec.WorkFlowDotNet.Utility;

namespace GalroRex
{
	#region CaseManagerREST 数据结构，用于REST服务和客户端之间通讯的对象结构
    //状态码
    public class Status
    {
        //返回状态码，0001为成功，0000为失败
        string state;
        //返回信息
        string info;
        
        /// <summary>
        /// A new Status reads as success ("0001") with an empty message. An operation that returns
        /// one without overwriting these values therefore reports success.
        /// </summary>
        public Status()
        { 
            statusCode="0001";
            errMsg="";
        }

        /// <summary>
        /// Wraps the private state field; per the field comment, "0001" means success and "0000"
        /// means failure, and the setter accepts any string.
        /// </summary>
        public string statusCode
        {
            get { return state; }
            set { state = value; }
        }
        /// <summary>
        /// Wraps the private info field; the setter stores whatever message the back end supplies,
        /// including an empty string.
        /// </summary>
        public string errMsg
        {
            get { return info; }
            set { info = value; }
        }
    }
    #endregion
	
	//WCF 服务契约	
	#region CaseManager服务接口定义
	//[ServiceContract] 标识 接口ICaseManagerREST为一个WCF服务契约。
    [ServiceContract(Namespace ="http://www.cityservice.example/civ")]
	
    public interface ICaseManagerREST
    {
        #region 测试

        /// <summary>
        /// GET EventManage/test takes no parameters; like every operation in this contract it goes
        /// through the SaveQuery interceptor, so even this check passes through that interception.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/test")]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        string test();
        #endregion

        #region 案件管理

        /// <summary>
        /// 根据日期、事件分类、状态获取事件列表，获取指定分页的待办事项
        /// </summary>
        /// <param name="pageSize">记录条数, null 或 "0" 时，不分页</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">要排序的字段名</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventState={eventState}&eventType={eventType}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
           string eventState, string eventType, string eventInfo);

        /// <summary>
        /// 修改事件状态（到待办案件列表，处置详情页面）
        /// </summary>
        /// <param name="eventID">事件监督卡号</param>
        /// <param name="eventState">事件状态</param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/EditEventState?eventID={eventID}&eventState={eventState}&opinion={opinion}")]
        Status EditEventState(int eventID, string eventState, string opinion);

        /// <summary>
        /// 由事件ID获取案件详细信息（立案中用于填充表单的信息，包括经度、纬度、坐标系等）
        /// </summary>
        /// <param name="eventID">事件ID</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetCaseInfoByEventID?eventID={eventID}")]
        Results<CaseItem> GetCaseInfoByEventID(int eventID);

        /// <summary>
        /// 保存案件信息，立案中用到
        /// </summary>
        /// <param name="eventID">案件对应的eventID</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/SaveCaseInfo")]
        Results<CaseItem> SaveCaseInfo(CaseItem item);

        /// <summary>
        /// 立案之后修改案件信息中除坐标信息外的，其他信息
        /// </summary>
        /// <param name="eventID">案件对应的eventID</param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/EditCaseInfo")]
        Status EditCaseInfo(CaseItem item);

        /// <summary>
        /// 起草网格化运维工作流（立案并且发送派单之后，调用用于启动流程）
        ///  <param name="dispatchMan">派单人</param>
        ///<param name="dispatchManID">派单人id</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/LaunchWXFlow?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}&flowName={flowName}&underTakeMan={underTakeMan}&caseID={caseID}&eventID={eventID}&opinion={opinion}")]
        Status LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID,
            string eventID, string opinion);
        #endregion

        #region 任务我办

        //获取我办的案件列表
        /// <summary>
        /// 获取一定条件下的所有进行中案件列表，获取指定分页的待办事项，若参数中指定 userID，则获取userID承办的案件列表
        /// </summary>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DoingCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&reportInfo={reportInfo}&dispatchMan={dispatchMan}&isRead={isRead}&dateFrom={dateFrom}&dateTo={dateTo}")]
        Results<CaseItem> GetMaintenanceDoingCase(string UserID, string pageIndex, string pageSize, string sortFields,
    string direction, string activeName, string eventType, string reportInfo, string dispatchMan,
    string isRead, string dateFrom, string dateTo);

        /// <summary>
        /// 获取一定条件下所有已完成案件列表，获取指定分页的待办事项，若参数中指定 userID，则获取userID承办的案件列表
        /// </summary>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DoneCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&reportInfo={reportInfo}&dispatchMan={dispatchMan}&isRead={isRead}&dateFrom={dateFrom}&dateTo={dateTo}")]
        Results<CaseItem> GetMaintenanceDoneCase(string UserID, string pageIndex, string pageSize, string sortFields,
    string direction, string activeName, string eventType, string reportInfo, string dispatchMan,
    string isRead, string dateFrom, string dateTo);
        #endregion

        #region 工单页面
        /// <summary>
        /// 获取可操作的所有工单列表，若参数中指定 userID，则获取userID相关的工单列表
        /// </summary>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/AllWorkBill?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&subCenter={subCenter}&workBillCode={workBillCode}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchMan={dispatchMan}&isRead={isRead}")]
        Results<CaseItem> GetAllWorkBill(string UserID, string pageIndex, string pageSize, string sortFields,
   string direction, string activeName, string subCenter, string workBillCode, string dateFrom, string dateTo,
    string dispatchMan, string isRead);
        #endregion

        #region 巡检模块
        /// <summary>
        /// 根据事件信息上报一个事件（巡检任务中上报事件用这个）
        /// </summary>
        /// <param name="pEvent">事件类型</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/PatrolEvent")]
        Results<int> ReportPatrolEvent(PatrolEvent pEvent);
        #endregion 

        #region 工作流转办

        /// <summary>
        /// POST WorkFlow/CaseHandOver expects a CaseInfo object in the request body and returns a
        /// plain string instead of a Status envelope.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver")]
        string CaseHandOver(CaseInfo caseInfo);

        /// <summary>
        /// POST WorkFlow/CaseHandBack takes the same CaseInfo body as CaseHandOver and likewise
        /// returns a bare string.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack")]
        string CaseHandBack(CaseInfo caseInfo);

        /// <summary>
        /// POST WorkFlow/CaseFinish follows the same body and return shape as the other transfer
        /// operations.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish")]
        string CaseFinish(CaseInfo caseInfo);

        /// <summary>
        /// Clients call this as WorkFlow/GetHandoverTree, because the URI template rather than the
        /// method name sets the path. The CaseInfo body must carry stepID, direction and
        /// nextActiveName, and the result is a TreeNodeSerializable tree.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo);
        #endregion

        #region 可视化界面
        /// <summary>
        /// 根据工单编号获取详细信息和工单对应的工作流信息，用于工作流界面的填充
        /// </summary>
        /// <param name="CaseID">工单对应的工单编号</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GongDanInfo?CaseID={CaseID}")]
        Results<CaseItem> GetGongDanBasicInfo(string CaseID);

        /// <summary>
        /// 根据工单编号获取工单办理情况信息(上报、派单、接单与处置内容),包括坐标，用于工作流界面的填充
        /// </summary>
        /// <param name="CaseID">工单对应的工单编号</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/WorkBillState?CaseID={CaseID}")]
        Results<WorkBillProcess> GetWorkBillStateInfo(string CaseID);
        #endregion

        /// <summary>
        /// 获取当前用户根据用户权限和查询条件可看到的处置环节
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="whereType"></param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/ActiveNames?whereType={whereType}")]
        [OperationContract]
        Results<CaseItem> GetActiveNamesByWhereType(string UserID, string whereType);

        /// <summary>
        /// 获取首页上各类待办任务数量
        /// </summary>
        /// <param name="menuInfos"></param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HomePage")]
        List<MenuInfoReturns> GetHomePageCountInfo(List<HomePage> menuInfos);

        /// <summary>
        /// 获取当前用户调度人列表
        /// </summary>
        /// <param name="UserID">当前用户ID</param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.SaveQuery)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DispatchMans")]
        Results<string> GetDispatchManExisted(string UserID);

        /// <summary>
        /// 查询服务-只查询指定图层中的数据
        /// </summary>
        /// <param name="geometryType">参与查询的几何图形的类型</param>
        /// <param name="geometry">json几何对象</param>
        /// <param name="inSR">几何图形的空间参考</param>
        /// <param name="bufdistance">查询缓冲区（单位 米）</param>
        /// <param name="text">输入的值，是图层中某字段值的全部或部分</param>
        /// <param name="where">where表达式，是用用来过滤数据的 SQL where 子句</param>
        /// <param name="spatialRel">过滤时候使用的空间关系</param>
        /// <param name="returnGeometry">查询结果集是否包含几何对象,true表示包含，false表示不包含</param>
        /// <param name="outSR">返回的结果集中包含的几何对象的空间参照。该参数可选，缺省为输入的几何图形的空间参照</param>
        /// <param name="outFields">结果集中要包含的字段名，为 * 表示包含全部字段</param>
        /// <param name="paging">是否分页：共两个值,false、true</param> 
        /// <param name="orderby">排序字段 当是Condition此字段为0，则从从0开始记录；若为0则不存储起始位置信息</param>
        /// <param name="sortType">排序类型 当是Condition此字段为每页显示记录数量；若为0则不存存储每页记录数量</param>
        /// <param name="f">返回数据类型 "pjson":输出标准json数据  Cond:根据条件查询修改，原有字段有变，新增字段无变label-mark，bstyle未改变，其他原理不变（原来的数据结构） "GeoJson"这时osgb存储的是geojson数据文本，与pjson不同，只是为geojson特殊做出适应 image：输出图片未完成 </param>
        /// <param name="limitPolygon">绘制多边形 limitType不为None时必须要有此参数</param>
        /// <param name="limitType">限制类型 包括：intersection，消除，none，mapPoint，mapShape，mapAttri</param>
        /// <param name="limitSR">多边形参考坐标系未知取0 limitType不为None时必须要有此参数</param>
        /// <param name="ExportFlag">是否导出数据表 没有分页且指定导出（diJSON=1000）图层且limitType为None：进行 数据导出 此时导出层数和字段名不能为null 和all值，只能ID表示的数字和实际字段名 注意：bExort指定为0xff根据输出格式自适应 0：输出json格式 1：传入输出csv格式 2：输出指定dbchar输出dbf格式 3：输出shpae输出shp格式 4：输出mid输出mid格式 5：输出kml输出kml格式 6：输出excvel输出excvel格式 7：输出xml格式 0xff： </param>
        /// <returns>图件数据-FindResult</returns>
        [WebGet(UriTemplate = "MapServer/query?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&bufdistance={bufdistance}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&sortType={sortType}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&ExportFlag={ExportFlag}")]
        [OperationContract]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.SaveQuery)]
        Peldavia.MapGISCitySvr.Lawer.Map.FindResult MapQueryLayer(string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string sortType, string f, string limitPolygon, string limitType, int limitSR, short ExportFlag);
    }
    #endregion 
}
