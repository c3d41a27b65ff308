/*
 * Exposes the case, work-bill, patrol, workflow and map-query operations of ICaseManagerREST, with
 * each method adapting one REST call to one back-end call. List and lookup methods parse string
 * query values into integers, create a fresh EventManageOper or CaseManage, and pass everything
 * through. They then copy the returned data and the statusCode/errMsg out parameters into a
 * Results<T> or Status envelope. The class holds no fields, so calls share no state and can come
 * in any order; only the workflow sequence (save the case, then launch the flow) depends on
 * back-end data. MapQueryLayer reads configuration, finds one fixed layer, applies area limits and
 * hands a filter to MapService.
 */
using System;

using System.Collections.Generic;
using CityServer.Lawer;
using CaseItem = MapgisCity_BRITENIX_Product.CaseItem;
using WorkBillProcess = MapgisCity_BRITENIX_Product.WorkBillProcess;
using PatrolEvent = MapgisCity_BRITENIX_Product.PatrolEvent;
using MenuInfoReturns = MapgisCity_BRITENIX_Product.MenuInfoReturns;
using HomePage = MapgisCity_BRITENIX_Product.HomePage;
using CaseManage = MapgisCity_BRITENIX_Product.CaseManage;
using EventManageOper = MapgisCity_ELRINIX.EventManageOper;




using System.ServiceModel;

using System.ServiceModel.Web;




using Peldavia.MapGISCitySvr.Lawer;

using Peldavia.MapGISCitySvr.Lawer.Base;

using Peldavia.MapGISCitySvr.Lawer.Map;



using Peldavia.MapGISCitySvr.Map;

using MelveTec.EgovInterface.Domain;

using CityWorkFlow;

namespace GalroRex

{
    /// <summary>
    /// Every public method here fulfils an operation of ICaseManagerREST; the HTTP verb and URI for
    /// each come from the attributes on the interface, not from this class.
    /// </summary>
    public class CaseManagerREST:ICaseManagerREST
    {
        #region 测试

        /// <summary>
        /// Touches no back end and always returns the same string, so a successful call shows only
        /// that the service host and routing answer.
        /// </summary>
        public string test()
        {
            return "success";
        }

        #endregion

        #region 案件管理

        /// <summary>
        /// 根据日期、事件分类、状态获取事件列表，获取指定分页的待办事项
        /// </summary>
        /// <param name="pageSize">记录条数, null 或 "0" 时，不分页</param>
        /// <param name="pageIndex">页码</param>
        /// <returns></returns>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string eventState, string eventType, string eventInfo)
        {
            // The code writes results.say right after construction, so it relies on Results<T>
            // creating its say member itself.
            Results<EventItem> results = new Results<EventItem>();

            string statusCode = "";
            string errMsg = "";
            int rcdCount = 0;
            int iPageSize = 0;
            int iPageIndex = 0;

            // TryParse leaves 0 when the text is null, empty or not a number; for example pageSize
            // "abc" becomes 0, which the doc comment treats as no paging.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            EventManageOper opt = new EventManageOper();
            // Besides the items, the call fills rcdCount with the total matching records and
            // supplies the status code and message that are copied into results.say below.
            List<EventItem> items = opt.GetEventBoxWithPaging(iPageSize, iPageIndex, sortFields, direction, eventState, eventType, eventInfo, out rcdCount, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            // Paging fields are filled only when size and index are both positive and a sort field
            // is given. For example pageSize "10", pageIndex "2", sortFields "" returns the items,
            // but currentPageIndex and totalRcdNum keep their Results defaults even though
            // rcdCount was filled.
            if ((iPageSize > 0 && iPageIndex > 0) && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = iPageIndex;
                results.totalRcdNum = rcdCount;
            }

            return results;
        }

        /// <summary>
        /// 修改事件状态（到待办案件列表，处置详情页面）
        /// </summary>
        /// <param name="eventID">事件监督卡号</param>
        /// <param name="eventStatus">事件状态</param>
        /// <returns></returns>
        public Status EditEventState(int eventID, string eventStatus, string opinion)
        {
            // The constructor presets "0001" and an empty message, but both are replaced below by
            // whatever EditEventState writes to its out parameters.
            Status status = new Status();

            string statusCode = "";
            string errMsg = "";

            EventManageOper opt = new EventManageOper();
            // The client learns the outcome only through the status code and message copied next;
            // the integer return does not reach the response.
            int rc = opt.EditEventState(eventID, eventStatus, opinion, out statusCode, out errMsg);


            status.statusCode = statusCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 由事件ID获取案件详细信息（立案中用于填充表单的信息，包括经度、纬度、坐标系等）
        /// </summary>
        /// <param name="eventID">事件ID</param>
        /// <returns></returns>
        public Results<CaseItem> GetCaseInfoByEventID(int eventID)
        {
            // Whatever the lookup returns is assigned to getMe as is, so a failed lookup is
            // visible to the client only through statusCode and errMsg.
            Results<CaseItem> results = new Results<CaseItem>();

            string statusCode = "";
            string errMsg = "";

            EventManageOper opt = new EventManageOper();
            results.getMe = opt.GetCaseInfoByEventID(eventID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 保存案件信息，立案中用到
        /// </summary>
        /// <param name="eventID">案件对应的eventID</param>
        /// <returns></returns>
        public Results<CaseItem> SaveCaseInfo(CaseItem item)
        {
            // Returns the saved case, as the back end hands it back, together with the status
            // pair, so the client can read values set during saving.
            Results<CaseItem> results = new Results<CaseItem>();

            string statusCode = "";
            string errMsg = "";

            EventManageOper opt = new EventManageOper();
            // The item arrives as the POST body and goes to SaveCaseInfo unchanged; no field is
            // checked or filled here.
            results.getMe = opt.SaveCaseInfo(item, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 立案之后修改案件信息中除坐标信息外的，其他信息
        /// </summary>
        /// <param name="eventID">案件对应的eventID</param>
        /// <returns></returns>
        public Status EditCaseInfo(CaseItem item)
        {
            // Like EditEventState, the response carries only the status code and message, with no
            // case data.
            Status status = new Status();

            string statusCode = "";
            string errMsg = "";

            EventManageOper opt = new EventManageOper();
            // The item from the POST body is passed through unchanged; which fields get updated is
            // decided inside EditCaseInfo.
            int rc = opt.EditCaseInfo(item, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 起草网格化运维工作流（立案并且发送派单之后，调用用于启动流程）
        /// </summary>
        /// <param name="dispatchMan">派单人</param>
        /// <param name="dispatchManID">派单人id</param>
        /// <param name="flowName">要启动的工作流名称</param>
        /// <param name="underTakeMan">工作流第一步承办人id、name信息，用户名之间用逗号分隔</param>
        /// <param name="caseID">案件编号</param>
        /// <param name="eventID">事件编号</param>
        /// <param name="opinion">开始节点处理意见</param>
        /// <returns></returns>
        public Status LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion)
        {
            // Starts the workflow for a case that has already been saved, so SaveCaseInfo must
            // have run for the same case before this call.
            Status status = new Status();

            string statusCode = "";
            string errMsg = "";

            EventManageOper opt = new EventManageOper();
            // All seven values go through as strings, including caseID and eventID, which are not
            // parsed here as they are in the paging methods.
            int rc = opt.LaunchWXFlow(dispatchMan, dispatchManID, flowName, underTakeMan, caseID, eventID, opinion, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;

            return status;
        }
        #endregion

        #region 任务我办
        /// <summary>
        /// 获取一定条件下的所有进行中案件列表，获取指定分页的待办事项，若参数中指定 userID，则获取userID承办的案件列表
        /// </summary>
        /// <param name="UserID">要获取的我办的用户ID</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页数量，若为-1,则不分页</param>
        /// <param name="sortFields">要排序的字段</param>
        /// <param name="direction">排序方向，asencend和descend</param>
        /// <param name="activeName">节点名称</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="reportInfo">事件内容</param>
        /// <param name="dispatchMan">派单人名称</param>
        /// <param name="isRead">是否已读：null表示全部</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        public Results<CaseItem> GetMaintenanceDoingCase(string UserID, string pageIndex, string pageSize, string sortFields,
    string direction, string activeName, string eventType, string reportInfo, string dispatchMan,
    string isRead, string dateFrom, string dateTo)
        {
            // Unlike GetEventBoxWithPaging, this method always sets currentPageIndex and
            // totalRcdNum, whatever the page size or sort field.
            Results<CaseItem> results = new Results<CaseItem>();
            //返回的数据条数
            int count;
            //当前页数
            int currentPageIndex;
            // A missing or non-numeric pageIndex yields 0, and that 0 is both sent to the back end
            // and echoed back in currentPageIndex.
            int.TryParse(pageIndex, out currentPageIndex);

            int iPageSize;
            int.TryParse(pageSize, out iPageSize);

            int iUserID = 0;
            // UserID comes from the {UserID} path segment; text that is not a number becomes 0
            // before it reaches GetMaintenanceDoingCaseList.
            int.TryParse(UserID, out iUserID);
            string statusCode = "";
            string errMsg = "";

            CaseManage caseMg = new CaseManage();
            // All filter strings pass through untouched, including isRead and the two dates; count
            // receives the total record number used for totalRcdNum.
            results.getMe = caseMg.GetMaintenanceDoingCaseList(iUserID, currentPageIndex, iPageSize, sortFields, direction,
                activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo, out count, out statusCode, out errMsg);

            results.currentPageIndex = currentPageIndex;
            results.totalRcdNum = count;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Results<CaseItem> GetMaintenanceDoneCase(string UserID, string pageIndex, string pageSize, string sortFields,
    string direction, string activeName, string eventType, string reportInfo, string dispatchMan,
    string isRead, string dateFrom, string dateTo)
        {
            // Same parsing and envelope as GetMaintenanceDoingCase, differing only in calling
            // GetMaintenanceDoneCaseList, so a change to one usually belongs in both.
            Results<CaseItem> results = new Results<CaseItem>();
            //返回的数据条数
            int count;
            //当前页数
            int currentPageIndex;
            // For example pageIndex "3" and pageSize "15" become 3 and 15, and a missing pageSize
            // becomes 0.
            int.TryParse(pageIndex, out currentPageIndex);

            int iPageSize;
            int.TryParse(pageSize, out iPageSize);

            int iUserID = 0;
            int.TryParse(UserID, out iUserID);
            string statusCode = "";
            string errMsg = "";

            CaseManage caseMg = new CaseManage();
            // The string filters are passed by position in the same order as the Doing variant; as
            // they are all strings, a swapped pair would still compile.
            results.getMe = caseMg.GetMaintenanceDoneCaseList(iUserID, currentPageIndex, iPageSize, sortFields, direction,
                activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo, out count, out statusCode, out errMsg);

            results.currentPageIndex = currentPageIndex;
            results.totalRcdNum = count;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion

        #region 工单页面，包括工单详情页

        /// <summary>
        /// 根据工单编号获取详细信息和工单对应的工作流信息，用于工作流界面的填充
        /// </summary>
        /// <param name="CaseID">工单对应的工单编号</param>
        /// <returns></returns>
        public Results<CaseItem> GetGongDanBasicInfo(string CaseID)
        {
            // Only the case identifier is sent; it stays a string and is not parsed.
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "";
            string errMsg = "";

            CaseManage caseMg = new CaseManage();
            // The result is assigned to getMe directly, in the same way as in the event lookups
            // above.
            results.getMe = caseMg.GetGongDanBaseInfo(CaseID, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 获取可操作的所有工单列表，用于根据工单编号以及 所属抄表中心查询的工单列表
        /// </summary>
        /// <param name="UserID">要获取的用户ID</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页数量，若为-1,则不分页</param>
        /// <param name="sortFields">要排序的字段</param>
        /// <param name="direction">排序方向，asencend和descend</param>
        /// <param name="activeName">节点名称</param>
        /// <param name="subCenter">所属抄表中心:包括各个抄表中心、机关部</param>
        /// <param name="workBillCode">工单编号</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="dispatchMan">派单人名称</param>
        /// <param name="isRead">是否已读：null表示全部</param>
        /// <returns></returns>
        public Results<CaseItem> GetAllWorkBill(string UserID, string pageIndex, string pageSize, string sortFields,
    string direction, string activeName, string subCenter, string workBillCode, string dateFrom, string dateTo,
    string dispatchMan, string isRead)
        {
            // This list takes subCenter and workBillCode instead of eventType and reportInfo, and
            // places dispatchMan and isRead after the dates.
            Results<CaseItem> results = new Results<CaseItem>();
            //返回的数据条数
            int count;
            //当前页数
            int currentPageIndex;
            int.TryParse(pageIndex, out currentPageIndex);

            int iPageSize;
            int.TryParse(pageSize, out iPageSize);

            int iUserID = 0;
            int.TryParse(UserID, out iUserID);
            string statusCode = "";
            string errMsg = "";

            CaseManage caseMg = new CaseManage();
            // The argument order must match GetAllWorkBillInfo exactly: subCenter, workBillCode,
            // dateFrom, dateTo, dispatchMan, isRead. All are strings, so the compiler cannot catch
            // a mismatch.
            results.getMe = caseMg.GetAllWorkBillInfo(iUserID, currentPageIndex, iPageSize, sortFields, direction,
                activeName, subCenter, workBillCode, dateFrom, dateTo, dispatchMan, isRead, out count,
                out statusCode, out errMsg);

            results.currentPageIndex = currentPageIndex;
            results.totalRcdNum = count;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion

        #region 巡检模块
        public Results<int> ReportPatrolEvent(PatrolEvent pEvent)
        {
            // The new event's ID is returned as the only element of getMe rather than through a
            // separate field.
            Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";

            CaseManage opt = new CaseManage();
            // ReportPatrolEvent returns the ID of the created event and reports success or failure
            // through statusCode and errMsg.
            int eventID = opt.ReportPatrolEvent(pEvent, out statusCode, out errMsg);

            // Add appends to the list that Results<int> already holds, so getMe must be non-null
            // after construction. The ID is added whatever statusCode says, so a client must check
            // say.statusCode before trusting it.
            results.getMe.Add(eventID);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion 

        #region 工作流转办

        /// <summary>
        /// The workflow operations call static CaseManage methods and return their string as is,
        /// with no Status envelope and no instance created.
        /// </summary>
        public string CaseHandOver(CaseInfo caseInfo)
        {
            return CaseManage.CaseHandOver(caseInfo);
        }

        /// <summary>
        /// Takes the same CaseInfo body as CaseHandOver and returns the workflow's string
        /// unchanged.
        /// </summary>
        public string CaseHandBack(CaseInfo caseInfo)
        {
            return CaseManage.CaseHandBack(caseInfo);
        }

        /// <summary>
        /// Like the other transfer calls, it passes the whole CaseInfo body to the static method.
        /// </summary>
        public string CaseFinish(CaseInfo caseInfo)
        {
            return CaseManage.CaseFinish(caseInfo);
        }

        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo)
        {
            // Reads stepID, direction and nextActiveName from the body, so a request without a
            // body throws a NullReferenceException here before CaseManage is reached.
            return CaseManage.GetHandoverTree(caseInfo.stepID, caseInfo.direction, caseInfo.nextActiveName);
        }
        #endregion

        #region 可视化界面

        /// <summary>
        /// 根据工单编号获取工单办理情况信息(上报、派单、接单与处置内容),包括坐标，用于工作流界面的填充
        /// </summary>
        /// <param name="CaseID">工单对应的工单编号</param>
        /// <returns></returns>
        public Results<WorkBillProcess> GetWorkBillStateInfo(string CaseID)
        {
            // Returns the report, dispatch, acceptance and handling records of one work bill;
            // CaseID is passed unparsed.
            Results<WorkBillProcess> results = new Results<WorkBillProcess>();
            string statusCode = "";
            string errMsg = "";

            CaseManage caseMg = new CaseManage();
            // The result is assigned to getMe directly, with the status pair copied from the out
            // parameters.
            results.getMe = caseMg.GetWorkBillState(CaseID, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion

        /// <summary>
        /// 获取当前用户根据用户权限和查询条件可看到的处置环节
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="whereType"></param>
        /// <returns></returns>
        public Results<CaseItem> GetActiveNamesByWhereType(string UserID, string whereType)
        {
            // Unlike the list methods, UserID is passed to GetCurrentUserActiveNames as the raw
            // string, not parsed to an int.
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "";
            string errMsg = "";

            CaseManage caseMg = new CaseManage();
            // whereType is passed unchanged; which steps match it is decided inside
            // GetCurrentUserActiveNames.
            results.getMe = caseMg.GetCurrentUserActiveNames(UserID, whereType, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 获取首页上各类待办任务数量
        /// </summary>
        /// <param name="menuInfos">菜单信息</param>
        /// <returns></returns>
        public List<MenuInfoReturns> GetHomePageCountInfo(List<HomePage> menuInfos)
        {
            // This operation returns a plain list with no Results envelope, so the status code and
            // message filled by the call do not reach the client.
            string statusCode = "";
            string errMsg = "";
            CaseManage caseMg = new CaseManage();
            List<MenuInfoReturns> results = caseMg.GetHomePageCountInfos(menuInfos, out statusCode, out errMsg);
            return results;
        }


        /// <summary>
        /// 获取当前用户调度人列表
        /// </summary>
        /// <param name="UserID">当前用户ID</param>
        /// <returns></returns>
        public Results<string> GetDispatchManExisted(string UserID)
        {
            // UserID is forwarded as a string, matching GetActiveNamesByWhereType rather than the
            // list methods.
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            CaseManage caseMg = new CaseManage();
            // The dispatcher names come back as a list of strings and are assigned to getMe.
            results.getMe = caseMg.GetDisPatchManList(UserID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }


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
        public Peldavia.MapGISCitySvr.Lawer.Map.FindResult MapQueryLayer(string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string sortType, string f, string limitPolygon, string limitType, int limitSR, short ExportFlag)
        {
            // The map service name comes from the MapServerName app setting; if the key is absent,
            // the indexer returns null and ToString throws a NullReferenceException.
            string mapName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"].ToString();
            // A null MapInfo means no map service of that name exists, and the client receives a
            // FaultException instead of a FindResult.
            MapInfo mapInfo = SvrTool.GetMapInfo(mapName);
            if (mapInfo == null)
                throw new System.ServiceModel.FaultException("地图服务不存在");
            // -1 marks "not found", because any real layer ID converted below is expected to be
            // zero or more.
            int layerIndex= -1;
            // Scans the layers in order and keeps the ID of the first one whose FeatureName equals
            // the fixed name; break stops at that first match.
            foreach (FeatureLayer layer in mapInfo.Layers)
            {
                if (layer.FeatureName == "水表")
                {
                    layerIndex = Convert.ToInt32(layer.ID);
                    break;
                }
            }
            // A map that lacks the named layer also ends in a FaultException, so the query always
            // targets that one layer.
            if (layerIndex < 0)
                throw new System.ServiceModel.FaultException("水表图层名称不存在");
            //处理各类限制 且geometry中包含指定的图层信息
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            string newgeometryType = geometryType;
            string newgeometry = geometry;
            // For "Condition" queries the geometry is blanked so the filter carries no spatial
            // part. According to the interface documentation, orderby and sortType then hold the
            // start offset and page size.
            if (geometryType == "Condition")
            {
                newgeometryType = "";
                newgeometry = "";
            }
            // Arguments are positional and mostly strings, so their order must match the
            // FILTER_CON constructor; the layer index is passed as text.
            FILTER_CON filter = new FILTER_CON(mapName,
                                                        layerIndex.ToString(),
                                                        newgeometryType,
                                                        newgeometry,
                                                        inSR,
                                                        bufdistance,
                                                        text,
                                                        where,
                                                        spatialRel,
                                                        returnGeometry,
                                                        outSR,
                                                        outFields,
                                                        paging,
                                                        orderby,
                                                        sortType,
                                                        f);
            // The export flag and the condition flag are not constructor arguments and must be set
            // on the filter after it is built.
            filter.bExport = ExportFlag;
            // This tests the rewritten geometryType from AreaLimitToGeo, the same value checked
            // above, so both branches stay consistent.
            if (geometryType == "Condition")
                filter.bCondition = 1;
            // A new MapService is created per request, and its FindResult is returned to the
            // client unchanged.
            MapService mapServer = new MapService();
            return mapServer._MapQueryLayer(filter);
        }
    }
}
