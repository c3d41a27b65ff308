/*
 * Exposes service operations as a thin layer over operation classes such as CaseManageOper,
 * PatrolOper, AreaManageOper, EventManageOpers, CameraViewOper and YHReportFormOper. Each public
 * method takes request values, mostly as text, hands them to one of those classes, and copies the
 * outcome into a response wrapper (Results, ResultsEx, Status or dfResult). Paged list methods
 * share one pattern: page strings are parsed with int.TryParse, the operation returns rows plus a
 * total count through out parameters, and the page index and total are then set on the Results
 * object. Status code and error text also come back through out parameters into say.statusCode and
 * say.errMsg. A few methods run their own SQL through DataBaseHelper, and the map client field is
 * the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.IO;
using System.ServiceModel.Web;
using System.Web;
using CityServer.Lawer;
using System.Data;
using Newtonsoft.Json.Linq;
using TelnoDex;
using System.ServiceModel.Channels;
using System.Data.SqlClient;
using System.Reflection;
using CityServer.GPServer;
using CityServer.GPServer.supportClasses;
using CityServer.AuxDataServer;
using CityServer.SOLDAFEN.DAL;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.DataTypes;
using CityServer.Lawer.MobileServer;
using Peldavia_MapGISCitySvr_Leak_SX;
using CityServer.CaseCenter;
using MelveTec.WorkFlowDotNet;
using CityServer.SOLDAFEN.Model;
using CityServer.MapServer;
using Plug.Leak_SX.Core.Cfg;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard;
using VelroMex.Code.Entity;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using VelroMex.Code.Entity.CallCenter;
using Robot;
using DataDict = CityWorkFlow.Entity.DataDict;
using TaskInfo = MapGISCitySvr_Patrol_Standard.Entity.TaskInfo;
namespace CityServer.SOLDAFEN
{
    /// <summary>
    /// Implements IREST. Methods either create a fresh operation object per call or call static
    /// operations, so nothing but mapCLient is shared between requests on one instance.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Map client created once per REST instance; within this class only exportwgs uses it.
        /// </summary>
        MapServer.REST mapCLient = new MapServer.REST();

        #region 测试

        /// <summary>
        /// Reads the first 名称 value from FLOW_USERS as a database reachability check. When the
        /// helper reports any message through its out parameter, that message is returned instead
        /// of the value, so a non-empty reply may be either a user name or an error text.
        /// </summary>
        public string test()
        {
            string msg = "";
            string strSql = "select top 1 名称 from FLOW_USERS";
            string result = DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar(strSql, out msg));
            if (msg != "")
                return msg;
            return result;
        }
        #endregion

        #region 界面中进度条控制
        /// <summary>
        /// 获取信息上报表填充信息
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <param name="feedbackID"></param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetFeedbackTableInfo(string layerName, string flowName, string nodeName, string feedbackID, string defaultParam)
        {
            // The operation's two out values are mapped crosswise by name: the first (msg) becomes
            // the status code and the second (result) becomes the error text. If the operation's
            // out order ever changes, this mapping must change with it.
            Results<FlowNodeMeta> resultsEx = new Results<FlowNodeMeta>();
            string msg = "";
            string result = "";
            CaseManageOper caseOper = new CaseManageOper();
            resultsEx.getMe = caseOper.GetFeedbackTableInfo(layerName, flowName, nodeName, feedbackID, defaultParam, out msg, out result);
            resultsEx.say.statusCode = msg;
            resultsEx.say.errMsg = result;
            return resultsEx;
        }
        /// <summary>
        /// 按用户名和名称分页，获取任务信息
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="regName"></param>
        /// <param name="filter"></param>
        /// <param name="cycleName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="description"></param>
        /// <param name="creator"></param>
        /// <param name="patroler"></param>
        /// <param name="checkState"></param>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>
        public ResultsEx<TaskInfo> FetchTasklist(int pageIndex, int pageSize, string sortFields, string direction, string myUser, string type, string name, string regName, string filter, string cycleName,
            string dateFrom, string dateTo, string station, string description, string creator, string patroler, string checkState, string sqlWhere, string sysType, string isSend, string department, string patrolType)
        {
            // All filters and paging values are forwarded unchanged; filtering, sorting, paging
            // and counting all happen in PatrolOper, which builds the ResultsEx wrapper itself.
            return PatrolOper.FetchTasklist(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter, cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState, sqlWhere, sysType, isSend, department, patrolType);
        }


        /// <summary>
        /// 获取任务各个状态数量
        /// </summary>
        /// <param name="myUser">当前登录人姓名</param>
        /// <param name="type">任务类型</param>
        /// <param name="name">名称查询</param>
        /// <param name="regName">规则名称</param>
        /// <param name="filter">筛选:lt本月之前 - tw本月 - nw下月 - nlw下个月后 - 超期任务、进行中任务、我负责的任务、我发起的任务、关联要素的任务、超期未领任务</param>
        /// <param name="cycleName">计划周期(月计划、周计划)</param>
        /// <param name="dateFrom">创建日期从</param>
        /// <param name="dateTo">创建日期至</param>
        /// <param name="description">描述</param>
        /// <param name="creator">创建人</param>
        /// <param name="patroler">巡查员</param>
        /// <param name="checkState">状态(0未完成、1已完成、2已审核)</param>
        /// <param name="sqlWhere">自定义sql查询条件</param>
        /// <param name="sysType">业务类型</param>
        /// <param name="isSend">true为巡查员   false为管理员</param>
        /// <param name="department">巡检员所属机构</param>
        /// <param name="patrolType">任务类型 0一般任务 1应急任务</param>
        /// <returns></returns>
        public ResultsEx<TaskItemState> GetTaskInfoStateNum(string myUser, string type, string name, string regName, string filter, string cycleName,
            string dateFrom, string dateTo, string station, string description, string creator, string patroler, string checkState, string sqlWhere, string sysType, string isSend, string department, string patrolType)
        {
            // Takes the same filters as FetchTasklist without the paging and sort arguments, so a
            // client can send identical filter values to both and get a list plus per-state counts
            // for it.
            return PatrolOper.GetTaskInfoStateNum(myUser, type, name, regName, filter, cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState, sqlWhere, sysType, isSend, department, patrolType);
        }
        #endregion

        #region 创建任务页面
        /// <summary>
        /// 获取巡查范围（在巡检计划和事件管理公用）
        /// </summary>
        /// <param name="areaType">巡检类型 xfstype	socketplatetype	valveboxmanagementtype	lineholingtype	blindpatrolboxtype	刷卡考勤点</param>
        /// <returns></returns>
        public ResultsEx<AreaInfo> FetchAreaListForPlan(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station)
        {
            // Shared by plan creation and event management; userID, areaType, flag, AreaIDs,
            // findNoExist and station are handed to AreaManageOper without any checks here.
            return AreaManageOper.FetchAreaListForPlan(userID, areaType, flag, AreaIDs, findNoExist, station);
        }

        #endregion

        #region CitySever巡检要素管理
        /// <summary>
        /// 获取指定运维用户权限和站内信的巡查范围
        /// </summary>
        /// <param name="areaType"></param>
        /// <returns></returns>
        public ResultsEx<AreaInfo_SX> FetchAreaList(string UserID, string station, string areaType)
        {
            // Arguments are forwarded in the same order they arrive: user, station, then area
            // type.
            return AreaManageOper.FetchAreaList(UserID, station, areaType);
        }

        /// <summary>
        /// 面积设置扩展属性
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Status SetArea2Type(string areaId, bool checkedflag, string type, string uid, string userName)
        {
            // The checked flag travels with the type, and uid and userName are passed along so the
            // operation gets the acting user.
            return AreaManageOper.SetArea2Type(areaId, checkedflag, type, uid, userName);
        }

        /// <summary>
        /// 获取分析范围内范围覆盖哪些区域
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ResultsEx<int> GetAreaHasChild(string id, string type)
        {
            // Returns whatever ResultsEx AreaManageOper builds for the given id and type.
            return AreaManageOper.GetAreaHasChild(id, type);
        }

        /// <summary>
        /// The delete, add and edit calls hand the raw request body stream to AreaManageOper, which
        /// reads and parses it. Nothing here reads the stream, so the body must stay unconsumed
        /// until the call.
        /// </summary>
        public ResultsEx<AreaInfo> DeleteOneArea(Stream stream)
        {
            return AreaManageOper.DeleteOneArea(stream);
        }
        /// <summary>
        /// Same stream hand-off as DeleteOneArea; the parsed body decides what area is created.
        /// </summary>
        public ResultsEx<AreaInfo> AddNewArea(Stream stream)
        {
            return AreaManageOper.AddNewArea(stream);
        }
        /// <summary>
        /// Same stream hand-off; the edited area values come only from the body.
        /// </summary>
        public ResultsEx<AreaInfo> EditAreaInfo(Stream stream)
        {
            return AreaManageOper.EditAreaInfo(stream);
        }

        /// <summary>
        /// 临时解决巡检计划新增巡检点乱填的问题
        /// </summary>
        public void SyncAreaInfo()
        {
            // Takes no input and returns nothing, so an exception from AreaManageOper is the only
            // way a failure reaches the caller.
            AreaManageOper.SyncAreaInfo();
        }

        #endregion

        #region CitySever工作流管理

        /// <summary>
        /// Force-ends a workflow case. It looks up the running instance ID0 in FLOWDOINGCASE by
        /// case number, finishes it with WorkFlowSupport.WFCaseFinish, then sets 是否结束=1 for that
        /// work order. The reply is whatever WFCaseFinish returns, or empty text when no positive
        /// instance ID was found, in which case nothing is changed.
        /// </summary>
        public string CloseErrCase(string caseNo)
        {
            string flag = "";
            // A null case number becomes empty text and each single quote is doubled so the value
            // stays inside the quoted SQL literal; for example O'1 becomes O''1. The same escaped
            // value is reused in the later update.
            string safeCaseNo = (caseNo ?? "").Replace("'", "''");
            string sql = "select ID0 from [FLOWDOINGCASE] where 案件编号='" + safeCaseNo + "'";
            int instanceID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
            // Both steps run only for a positive instance ID. The 工单流程状态表 update comes after the
            // workflow finish, so an exception thrown by WFCaseFinish leaves that table unchanged.
            if (instanceID > 0)
            {
                flag = CityWorkFlow.Module.WorkFlowSupport.WFCaseFinish(DBTool.ToInt(instanceID));
                string updateSql = @"update 工单流程状态表 
                                        set 是否结束=1 where 工单编号='" + safeCaseNo + "'";
                DataBaseHelper.ExecuteNonQuery(updateSql);
            }
            return flag;
        }
        #endregion

        #region 一张图服务

        /// <summary>
        /// 获取泵站反馈信息
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">降序还是升序</param>
        /// <param name="dapartment">管辖部门</param>
        /// <param name="PumpStationName">泵站名称</param>
        /// <param name="person">操作人</param>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">截止日期</param>
        /// <returns></returns>
        public Results<PumpStationFeedbackInfo> GetPumpStationFeedbackInfoList(string pageSize, string pageIndex, string sortFields,
            string direction, string dapartment, string PumpStationName, string person, string dateFrom, string dateTo)
        {
            // Page size and index arrive as text; int.TryParse leaves 0 for null, empty or
            // non-numeric input, so "abc" gives 0 rather than an error.
            string msg = "";
            string statusCode = "";
            Results<PumpStationFeedbackInfo> results = new Results<PumpStationFeedbackInfo>();

            int count = 0;
            int pageS = 0;
            int pageI = 0;
            int.TryParse(pageSize, out pageS);
            int.TryParse(pageIndex, out pageI);
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.GetPumpStationFeedbackInfoList(pageS, pageI, sortFields, direction, dapartment, PumpStationName, person, dateFrom, dateTo, out count, out msg, out statusCode);
            results.say.errMsg = msg;
            results.say.statusCode = statusCode;
            // Paging fields are filled only when both numbers are positive. With pageSize 20 and
            // pageIndex 2 the reply carries index 2 and the total count; with pageSize 0 they keep
            // their defaults and the reply looks unpaged.
            if (pageS > 0 && pageI > 0)
            {
                results.currentPageIndex = pageI;
                results.totalRcdNum = count;
            }
            return results;
        }
        /// <summary>
        /// 泵站机组启停时长日报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<PumpStationRunDayTable> GetPumpStationDayTableList(string dateFrom, string dateTo)
        {
            // The date range is passed through as text with no parsing here; the operation's first
            // out value becomes the error text and the second the status code.
            Results<PumpStationRunDayTable> results = new Results<PumpStationRunDayTable>();
            string msg = "";
            string statusCode = "";
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.GetPumpStationDayTableList(dateFrom, dateTo, out msg, out statusCode);
            results.say.errMsg = msg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 泵站单泵日报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<PumpStationTargetDayTable> GetPumpStationTargetDayTableList(string dateFrom, string dateTo)
        {
            // Same shape as the run-time day table: the date range goes through unchanged and the
            // two out values fill errMsg and statusCode.
            Results<PumpStationTargetDayTable> results = new Results<PumpStationTargetDayTable>();
            string msg = "";
            string statusCode = "";
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.GetPumpStationTargetDayTableList(dateFrom, dateTo, out msg, out statusCode);
            results.say.errMsg = msg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 删除泵站信息
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public Status DeletePumInfo(List<PumpStationFeedbackInfo> items)
        {
            // The items arrive as deserialized objects. The operation's return value goes into
            // status.info, and its out values replace the starting code and message, since an out
            // argument is always assigned by the callee.
            Status status = new Status();
            string statusCode = "0000";
            string msg = "";
            CaseManageOper caseOper = new CaseManageOper();
            status.info = caseOper.DeletePumInfo(items, out msg, out statusCode);
            status.statusCode = statusCode;
            status.errMsg = msg;
            return status;
        }
        /// <summary>
        /// 泵站月报表
        /// </summary>
        /// <param name="dateYear"></param>
        /// <param name="dateMonth"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        public Results<PumpStationMonthTable> GetPumpStationMonthTableList(string dateYear, string dateMonth, string department)
        {
            // Year, month and department pass through as text; any parsing or validation of them
            // happens in CaseManageOper.
            Results<PumpStationMonthTable> results = new Results<PumpStationMonthTable>();
            string statusCode = "0000";
            string msg = "";
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.GetPumpStationMonthTableList(dateYear, dateMonth, department, out msg, out statusCode);
            results.say.errMsg = msg;
            results.say.statusCode = statusCode;
            return results;
        }
        /// <summary>
        /// 导出泵站明细信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Results<string> ExportPupmStationDetailInfo(string tableName, string id)
        {
            // The operation returns one JSON string. The status fields are set first, and the
            // string is then added as the only element of getMe.
            Results<string> results = new Results<string>();
            string msg = "";
            string statusCode = "";
            CaseManageOper caseOper = new CaseManageOper();
            string jsonString = caseOper.ExportPupmStationDetailInfo(tableName, id, out msg, out statusCode);
            results.say.errMsg = msg;
            results.say.statusCode = statusCode;
            results.getMe.Add(jsonString);
            return results;
        }
        #endregion

        /// <summary>
        /// 把旧的面积数据转换到新结构表
        /// </summary>
        /// <returns></returns>
        public string OldArea2New()
        {
            // Unlike the other migration calls, any exception is caught and its message becomes
            // the reply text, so a failure reaches the client as ordinary text rather than a
            // service fault.
            try
            {
                return PatrolOper.OldArea2New();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 把旧的工单数据转移到新的工单表
        /// </summary>
        /// <returns></returns>
        public string OldPatrolData2NewTable()
        {
            // There is no exception handling here, so a migration error surfaces as a service
            // fault instead of reply text.
            return PatrolOper.OldPatrolData2NewTable();
        }

        public string OldPatrolFeedBackData2NewTable(string fbTables)
        {
            // fbTables is forwarded unchanged; the reply is PatrolOper's text as-is.
            return PatrolOper.OldPatrolFeedBackData2NewTable(fbTables);
        }

        /// <summary>
        /// 把旧工单转移到统一反馈表
        /// </summary>
        /// <returns></returns>
        public string PSPatrolData2NewTable()
        {
            // Returns PatrolOper's text unchanged, with no exception handling.
            return PatrolOper.PSPatrolData2NewTable();
        }

        /// <summary>
        /// 复制一张巡检图层更改部分字段，更新任务表位置 临时使用
        /// </summary>
        /// <returns></returns>
        public string UpdateValveCode()
        {
            //更新任务位置
            PatrolOper.UpdatePosition();
            //更新阀门编号
            PatrolOper.UpdateValveCode();
            // The reply is always empty text. The two PatrolOper steps above run in a fixed order,
            // positions first and valve codes second, and neither gives a result back.
            return "";
        }
        /// <summary>
        /// 加压区域汇总分页列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<BoosterInfo> BoosterAreaList(string dateFrom, string dateTo, string pageSize,
            string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere)
        {
            // Same paging pattern as the pump feedback list: unparseable page text becomes 0, and
            // accountName, info and sqlWhere go to the operation as further filters along with the
            // date range.
            Results<BoosterInfo> results = new Results<BoosterInfo>();
            string msg = "";
            string statusCode = "";
            CaseManageOper caseOper = new CaseManageOper();
            int count = 0;
            int pageS = 0;
            int pageI = 0;
            int.TryParse(pageSize, out pageS);
            int.TryParse(pageIndex, out pageI);
            results.getMe = caseOper.BoosterAreaList(dateFrom, dateTo, pageS, pageI, sortFields, direction,
                  accountName, info, sqlWhere, out count, out msg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            // Page index and total are set only for a positive size and index; e.g. pageSize "15"
            // and pageIndex "" leave them unset because the index parses to 0.
            if (pageS > 0 && pageI > 0)
            {
                results.currentPageIndex = pageI;
                results.totalRcdNum = count;
            }
            return results;
        }

        public Results<AreaInfo> BoosterArea(string UserID, string station)
        {
            // Areas are chosen by user and station; the out values fill statusCode first and then
            // errMsg.
            Results<AreaInfo> results = new Results<AreaInfo>();
            string msg = "";
            string statusCode = "";
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.BoosterArea(UserID, station, out msg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }

        /// <summary>
        /// 修复隐患核销
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public string AutoFixYHHandMan(string eventCode)
        {
            YHOper.AutoFixYHHandMan(eventCode);
            return YHOper.AutoFixYHHandMan(eventCode);
        }

        /// <summary>
        /// 三项平台 修复用户表中部门账号表达规则
        /// </summary>
        /// <returns></returns>
        public string UpdateDep2OneLeveDep()
        {
            // Returns DataFixOper's text unchanged; no input is needed.
            return DataFixOper.UpdateDep2OneLeveDep();
        }


        #region 兼容桌面客户端

        public Results<FlowNodeMeta> GetTableInfoWithNewestFeedbackData(string bizName, string caseNo)
        {
            // Uses the two-argument GetFeedbackTableInfo overload keyed by business name and case
            // number. As in the five-argument version, the first out value becomes the status code
            // and the second the error text.
            Results<FlowNodeMeta> resultsEx = new Results<FlowNodeMeta>();
            string msg;
            string result;
            CaseManageOper caseOper = new CaseManageOper();
            resultsEx.getMe = caseOper.GetFeedbackTableInfo(bizName, caseNo, out msg, out result);
            resultsEx.say.statusCode = msg;
            resultsEx.say.errMsg = result;
            return resultsEx;
        }
        #endregion

        public Results<PersonnelWorkSumInfo> PersonnelWorkReportByDept(string dept, string dateFrom, string dateTo, string sysType, string UserID)
        {
            // PatrolOper builds the whole Results object, including any status fields, so nothing
            // is added here.
            return PatrolOper.PersonnelWorkReportByDept(dept, dateFrom, dateTo, sysType, UserID);   
        }

        /// <summary>
        /// 通过box方法，应用图层条件搜索方式获取事件信息（可以分页）
        /// </summary>
        /// <returns>案件信息</returns>
        public Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station,
           string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo,
          string flowName, string flowNodeName, string caseState, string userId, string administrator, string department)
        {
            // Unlike most paged lists here, the total count and page index are set
            // unconditionally, so a request whose page index does not parse reports index 0
            // together with the count.
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "0000";
            string msg = "";
            int pageS = 0;
            int pageInde = 0, count = 0;
            int.TryParse(pageIndex, out pageInde);
            int.TryParse(pageSize, out pageS);
            EventManageOpers eventOper = new EventManageOpers();
            // The argument order differs from this method's own parameter order: userId is passed
            // before the report-date range, and administrator and department follow that range.
            // Keep this order in step with EventManageOpers when adding filters.
            results.getMe = eventOper.GetCaseOverviewBoxWithPaging(pageS, pageInde, sortFields, direction, sysType, eventType, businessType, operType, station,
            eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, administrator, department, out count, out statusCode, out msg);
            results.totalRcdNum = count;
            results.currentPageIndex = pageInde;
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }
        /// <summary>
        /// 事件管理页面中我受理的案件数
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="caseStatus"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isReaded"></param>
        /// <param name="isFav"></param>
        /// <param name="administrator"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        public Results<CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
           string sysType, string businessType, string operType, string eventState, string caseStatus, string flowName,
           string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, string administrator, string department)
        {
            // The current user's box uses GetCurrentUserDoingBox; as in the overview list, count
            // and page index are copied into the reply without a positivity check.
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "0000";
            string msg = "";
            int pageS = 0;
            int pageInde = 0, count = 0;
            int.TryParse(pageIndex, out pageInde);
            int.TryParse(pageSize, out pageS);
            EventManageOpers eventOper = new EventManageOpers();
            // caseStatus is passed last, after the three out arguments, which is where the
            // operation expects it.
            results.getMe = eventOper.GetCurrentUserDoingBox(userID, pageS, pageInde, sortFields, direction,
            sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo, isReaded, isFav, administrator, department, out count, out statusCode, out msg, caseStatus);
            results.totalRcdNum = count;
            results.currentPageIndex = pageInde;
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }
        /// <summary>
        ///  获取第二张表的节点信息
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="firstNodeName"></param>
        /// <returns></returns>
        public Results<DataDict> GetSecondNodeList(string nodeName, string firstNodeName)
        {
            // Here the operation's out order is status code first and message second, the reverse
            // of the pump-station calls earlier in this class.
            string statusCode = "0000";
            string msg = "";
            Results<DataDict> results = new Results<DataDict>();
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.GetSecondNodeList(nodeName, firstNodeName, out statusCode, out msg);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }

        /// <summary>
        /// Same out order as GetSecondNodeList: status code, then message.
        /// </summary>
        public Results<string> GetDeptName(string firstNode)
        {
            string statusCode = "0000";
            string msg = "";
            Results<string> results = new Results<string>();
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.GetDeptName(firstNode, out statusCode, out msg);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }
        /// <summary>
        /// Only the out code and message are carried into the returned Status.
        /// </summary>
        public Status saveFirstNode(string parentName, string nodeInfo)
        {
            string statusCode = "0000";
            string msg = "";
            Status status = new Status();
            CaseManageOper caseOper = new CaseManageOper();
            caseOper.saveFirstNode(parentName, nodeInfo, out statusCode, out msg);
            status.statusCode = statusCode;
            status.errMsg = msg;
            return status;
        }
        /// <summary>
        /// Users are looked up by department and node name; out order is status code, then message.
        /// </summary>
        public Results<UserTree> GetDeptUserName(string deptName, string nodeName)
        {
            string statusCode = "0000";
            string msg = "";
            Results<UserTree> results = new Results<UserTree>();
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.GetDeptUserName(deptName, nodeName, out statusCode, out msg);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }
        /// <summary>
        /// Parent, node name and value go through unchanged; only the out code and message come
        /// back.
        /// </summary>
        public Status saveSecondNode(string parentName, string nodeName, string nodeValue)
        {
            string statusCode = "0000";
            string msg = "";
            Status status = new Status();
            CaseManageOper caseOper = new CaseManageOper();
            caseOper.saveSecondNode(parentName, nodeName, nodeValue, out statusCode, out msg);
            status.statusCode = statusCode;
            status.errMsg = msg;
            return status;
        }
        /// <summary>
        /// Takes no input; the reply carries only the out code and message from updateSecondNode.
        /// </summary>
        public Status updateSecondNode()
        {
            string statusCode = "0000";
            string msg = "";
            Status status = new Status();
            CaseManageOper caseOper = new CaseManageOper();
            caseOper.updateSecondNode(out statusCode, out msg);
            status.statusCode = statusCode;
            status.errMsg = msg;
            return status;
        }

        /// <summary>
        /// 设备检修记录
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="gisKeyValue"></param>
        /// <param name="gisPos"></param>
        /// <returns></returns>
        public Results<DeviceRepairHis> GetDeviceRepairHis(string layerName, string gisKeyValue, string gisPos)
        {
            // DeviceHisOper builds the whole Results object from layer name, GIS key and position.
            return DeviceHisOper.GetDeviceRepairHis(layerName, gisKeyValue, gisPos);
        }

        /// <summary>
        /// 设备维修累计图层
        /// </summary>
        /// <param name="extent"></param>
        /// <returns></returns>
        public Results<LeakPoint> GetDeviceRepairPoints(string extent)
        {
            // The extent is passed as text; DeviceHisOper returns the repair points within it as a
            // complete Results object.
            return DeviceHisOper.GetDeviceRepairPoints(extent);
        }


        /// <summary>
        /// 获取事件相关两个定点时间
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public Results<TimeType> GetEventTypeTime(string geometry)
        {
            // The two event table names are fixed here and passed with the geometry to
            // EventTypeReportTime, which produces the time entries. No status or error text is set
            // on the reply.
            string ls_xfstablename = "绍兴临时事件表";
            string ls_socketreporttname = "绍兴检漏事件表";
            EventTypeReportTime eventTime = new EventTypeReportTime();
            List<TimeType> list = eventTime.getEventTimeByTable(ls_xfstablename, ls_socketreporttname, geometry);
            Results<TimeType> results = new Results<TimeType>();
            results.getMe = list;
            return results;
        }
        /// <summary>
        /// 检修一个阀门巡检属性表不是依次向下增加的错误
        /// </summary>
        /// <returns></returns>
        public string FixxfsPatrolData()
        {
            // Selects task points whose FeedbackID is under 1000 and whose FeedbackTime falls
            // inside a fixed two-day window; these bounds decide the whole scope of a run.
            string sql = @"select * from CIV_PATROL_TASK_POINT where [FeedbackID]<1000 
                          and [FeedbackTime]>'2020-04-14' and  [FeedbackTime]<'2020-04-16'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                // For each task point, the record its FeedbackID points to in 巡检消防栓新记录表 is copied
                // into 巡检消防栓记录表, and the task point is then repointed to the copy.
                int taskID = DBTool.ToInt(dr["ID"]);
                int feedbackID = DBTool.ToInt(dr["FeedbackID"]);
                string sqlinsert = @" insert into [巡检消防栓记录表]([GIS图层]
                                      ,[GIS编号]
                                      ,[备注]
                                      ,[拍照]
                                      ,[GIS坐标]
                                      ,[反馈坐标]
                                      ,[反馈距离]
                                      ,[堆压]
                                      ,[进水阀]
                                      ,[出水情况]
                                      ,[阀门井所处环境]
                                      ,[现场情况])
                                      select 
                                      [GIS图层]
                                      ,[GIS编号]
                                      ,[备注]
                                      ,[拍照]
                                      ,[GIS坐标]
                                      ,[反馈坐标]
                                      ,[反馈距离]
                                      ,[堆压]
                                      ,[进水阀]
                                      ,[出水情况]
                                      ,[阀门井所处环境]
                                      ,[现场情况]
                                      from [巡检消防栓新记录表]
                                      where ID= " + feedbackID;
                // The insert and SELECT @@IDENTITY are sent as one batch, so ExecuteScalar returns
                // the identity value created in that session; @@IDENTITY also counts identities
                // made by triggers on the target table.
                int newID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sqlinsert + ";SELECT @@IDENTITY;"));
                string sqlupdate = string.Format(@"update CIV_PATROL_TASK_POINT set FeedbackID={0}
                                       where ID={1}", newID, taskID);
                // The task point now holds the new ID. For example, FeedbackID 37 copied to new
                // row 1205 becomes 1205, which no longer matches FeedbackID<1000, so a second run
                // skips that row.
                DataBaseHelper.ExecuteNonQuery(sqlupdate);
            }
            // Always returns empty text; the effect is visible only in the two tables.
            return "";
        }

        /// <summary>
        /// 从图层中获取6个定点信息（埋设时间、入库时间在图层中取得，恢复通水、挂牌时间、作废时间、撤销时间
        /// 检漏最后录入时间、消防栓报修时间在时间表中取得）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="oId"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public Results<TimeType> GetEventTime(string mapServerName, string layerId, string oId, string geometry)
        {
            // The list always starts with two entries, 埋设 at index 0 and 入库 at index 1, both with
            // empty time. The layer query below fills only these two slots, and the table-based
            // times are appended after them.
            List<TimeType> list = new List<TimeType> { new TimeType { type = "埋设", time = "" }, new TimeType { type = "入库", time = "" } };
            string ls_xfstablename = "绍兴临时事件表";
            string ls_socketreporttname = "绍兴检漏事件表";
            EventTypeReportTime eventTime = new EventTypeReportTime();
            // The query client is bound to the map service name and the caller's IP taken from
            // ClientInfo.
            QueryOperClient qureryclient = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
            MapServiceInfo mapserviceinfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // int.Parse throws FormatException for a non-numeric layerId, so a bad layer id fails
            // the whole call instead of returning an empty list.
            LayerDetails layerdettails = mapserviceinfo.GetLayerDetails(int.Parse(layerId));
            // GetFieldsByFilter is called with a null filter; the loop then keeps only the fields
            // named 埋设时间 or 录入时间, so the attribute query asks for just those columns.
            List<Field> fldlesft = GISServerK9ClientUtils.GetFieldsByFilter(null, layerdettails.fields);
            List<Field> terftds = new List<Field>();
            string str7 = "埋设时间";
            string str8 = "录入时间";
            foreach (Field field in fldlesft)
            {
                if (field.name == str7 || field.name == str8)
                {
                    terftds.Add(field);
                }
            }
            // When the layer has neither field, the query is skipped and both leading slots stay
            // empty text.
            if (terftds.Count > 0)
            {
                // oId is passed as given together with the kept fields and the layer's geometry
                // type; layerId is parsed a second time here.
                List<Feature> style
                    = qureryclient.QueryDataAttByIDs(mapServerName, int.Parse(layerId), oId, terftds, layerdettails.geometryType);
                // Only the first returned feature is read; an empty result leaves both slots
                // empty.
                if (style.Count > 0)
                {
                    foreach (KeyValuePair<string, object> extAtr in style[0].attributes)
                    {
                        if (extAtr.Key == str7)
                        {
                            // The (string) cast throws InvalidCastException if the attribute value
                            // is not a string; a null value just sets the slot to null.
                            list[0].time = (string)extAtr.Value;
                        }
                        if (extAtr.Key == str8)
                        {
                            list[1].time = (string)extAtr.Value;
                        }
                    }
                }
            }
            // The table-derived entries follow in the order getEventTimeByTable returns them, so
            // the layer times always stay at indexes 0 and 1.
            List<TimeType> listnew = eventTime.getEventTimeByTable(ls_xfstablename, ls_socketreporttname, geometry);
            foreach (TimeType timeType in listnew)
            {
                list.Add(timeType);
            }
            Results<TimeType> results = new Results<TimeType>();
            results.getMe = list;
            return results;
        }

        /// <summary>
        /// 获取隐患上报人员列表（与手机端登录人员列表相同）
        /// </summary>
        /// <returns></returns>
        public List<string> GetYhPeopleList()
        {
            // Joins users to their roles and the roles' organizations and keeps users of the group
            // named 隐患盯防; DISTINCT removes a user who appears through several roles.
            List<string> list = new List<string>();
            string sql = @"select distinct A.名称 from FLOW_USERS A join FLOW_USER_ROLE B on A.用户ID = B.用户ID join FLOW_GROUPS C 
                     on B.机构ID = C.机构ID where  C.名称 = '隐患盯防'";
            DataTable dtYhPeople = DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow dr in dtYhPeople.Rows)
            {
                // Names that convert to empty text are skipped, so the list never contains a blank
                // entry.
                if (DBTool.ToString(dr["名称"]) == "")
                    continue;
                list.Add(DBTool.ToString(dr["名称"]));
            }
            return list;
        }
        /// <summary>
        /// 隐患上报人员巡检点到位状况
        /// </summary>
        /// <returns>巡检点类型（8种） 数量</returns>
        public dfResult YHReportForm_df(string date, string area, int pageIndex, int pageSize, string people)
        {
            // Only data and errMsg are set on the dfResult; the operation's out message is the
            // sole error signal.
            dfResult results = new dfResult();
            string msg = "";
            YHReportFormOper oper = new YHReportFormOper();
            results.data = oper.YHReportForm_df(date, area, pageIndex, pageSize, people, out msg);
            results.errMsg = msg;
            return results;
        }
        /// <summary>
        /// 隐患上报人员落实情况
        /// </summary>
        /// <param name="date"></param>
        /// <param name="area"></param>
        /// <param name="people"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns>审核人员 核查隐患数 完成盯防任务数 盯防隐患数（超期未完成的） </returns>
        public dfResult YHReportForm_fdf(string date, string area, string people, int pageIndex, int pageSize)
        {
            // The parameter order differs from YHReportForm_df: people comes before the paging
            // values, both here and in the operation call.
            dfResult results = new dfResult();
            string msg = "";
            YHReportFormOper oper = new YHReportFormOper();
            results.data = oper.YHReportForm_fdf(date, area, people, pageIndex, pageSize, out msg);
            results.errMsg = msg;
            return results;
        }
        /// <summary>
        /// 隐患上报人员自身工作情况
        /// </summary>
        /// <param name="date"></param>
        /// <param name="people"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="area"></param>
        /// <returns> 上报人名称 上报量 派单量 核实量 盯防量 核实率 派发比 核实任务时长 核实到位率  </returns>
        public dfResult YHReportFormByMan(string date, string people, int pageIndex, int pageSize,string area)
        {
            // Here area comes last, after the paging values, in both this method and the operation
            // call.
            dfResult results = new dfResult();
            string msg = "";
            YHReportFormOper oper = new YHReportFormOper();
            results.data = oper.YHReportFormByMan(date, people, pageIndex, pageSize, area, out msg);
            results.errMsg = msg;
            return results;
        }

        /// <summary>
        /// 更新隐患上报人员巡检点到位状况
        /// </summary>
        /// <returns>成功？</returns>
        public string UpdateYHReportForm_df(string dateFrom, string dateTo)
        {
            // Passes the date range to YHReportFormOper and returns its text as-is; no error
            // fields are set.
            YHReportFormOper oper = new YHReportFormOper();
            return oper.UpdateYHReportForm_df(dateFrom, dateTo);
        }
        /// <summary>
        /// 更新隐患上报人员落实情况
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public string UpdateYHReportForm_fdf(string dateFrom, string dateTo)
        {
            // Same pattern as UpdateYHReportForm_df, with the reply text taken straight from the
            // operation.
            YHReportFormOper oper = new YHReportFormOper();
            return oper.UpdateYHReportForm_fdf(dateFrom, dateTo);
        }
        /// <summary>
        /// 更新隐患上报人员自身工作情况
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public string UpdateYHReportFormByMan(string dateFrom, string dateTo)
        {
            // Same pattern again; the date range is not parsed here.
            YHReportFormOper oper = new YHReportFormOper();
            return oper.UpdateYHReportFormByMan(dateFrom, dateTo);
        }
        public Message GetAttacheData(string mapServerName, string wcpNo)
        {
            InterfaceOper oper = new InterfaceOper();
            // The filter expression 接水点编号='…' is built here. A null wcpNo becomes empty text and
            // single quotes are doubled, so A'7 becomes 接水点编号='A''7'.
            return oper.GetAttacheData(mapServerName, "接水点编号='" + (wcpNo ?? "").Replace("'", "''") + "'");
        }

        /// <summary>
        /// 发送停水消息
        /// </summary>
        /// <param name="userInfos">封闭消息接受人员 </param>
        /// <param name="stopType">停水类型 7种 0-正常 1-限压 2-停水 3-降压 4-爆管 5-故障 6- 其他</param>
        /// <param name="branch">支管名称</param>
        /// <param name="stopPosition">停水位置</param>
        /// <param name="stopReason">停水原因</param>
        /// <param name="stopTime">停水时间</param>
        /// <param name="stopRange">影响范围</param>
        /// <param name="repairTime">修复时间</param>
        /// <param name="sendTime">通知时间</param>
        /// <returns></returns>
        public Status SendMessage(string userInfos, string stopType, string branch,
string stopPosition, string stopReason, string stopTime,
string stopRange, string repairTime, string sendTime)
        {
            // The nine notice fields go unchanged to GisManageOper.SendMessage. Its first out
            // value becomes statusCode and the second errMsg; the starting "0000" is always
            // overwritten because an out argument must be assigned.
            string msg = "0000";
            string result = "";
            Status results = new Status();
            GisManageOper oper = new GisManageOper();
            oper.SendMessage(userInfos, stopType, branch,
stopPosition, stopReason, stopTime, stopRange, repairTime, sendTime, out msg, out result);
            results.statusCode = msg;
            results.errMsg = result;
            return results;
        }

        /// <summary>
        /// Reads the whole request body as form-encoded text, e.g.
        /// userInfos=a&amp;stopType=2&amp;branch=b, and then reuses SendMessage with the decoded
        /// values, so both entry points share one path.
        /// </summary>
        public Status SendMessagePost(Stream requestStream)
        {
            string userInfos = "";//封闭消息接受人员 
            string stopType = "";//停水类型 7种 0-正常 1-限压 2-停水 3-降压 4-爆管 5-故障 6- 其他
            string branch = "";//支管名称
            string stopPosition = "";//停水位置
            string stopReason = "";//停水原因
            string stopTime = "";//停水时间
            string stopRange = "";//影响范围
            string repairTime = "";//修复时间 
            string sendTime = "";//通知时间
            // The body is read with Encoding.Default, which on .NET Framework is the system ANSI
            // code page; ParseQueryString then URL-decodes percent escapes as UTF-8.
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            // A key missing from the body gives null, so the empty defaults above are replaced by
            // null for any field the client leaves out.
            NameValueCollection pars = HttpUtility.ParseQueryString(reader.ReadToEnd());
            userInfos = pars["userInfos"];
            stopType = pars["stopType"];
            branch = pars["branch"];
            stopPosition = pars["stopPosition"];
            stopReason = pars["stopReason"];
            stopTime = pars["stopTime"];
            stopRange = pars["stopRange"];
            repairTime = pars["repairTime"];
            sendTime = pars["sendTime"];
            return SendMessage(userInfos, stopType, branch,
stopPosition, stopReason, stopTime, stopRange, repairTime, sendTime);
        }
        /// <summary>
        /// 漏扫分析
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="mapExtent"></param>
        /// <param name="imageDisplay"></param>
        /// <param name="tolerance"></param>
        /// <param name="sr"></param>
        /// <param name="valveNods"></param>
        /// <param name="isOpenFlg"></param>
        /// <returns></returns>
        public Message SquibAnalysis(string mapServerName,
    string geometryType, string geometry, string mapExtent, string imageDisplay, int tolerance, int sr, string valveNods, int isOpenFlg)
        {
            // tolerance, sr and isOpenFlg arrive as integers and the rest as text; GisManageOper
            // returns a raw Message, so the reply format is decided there.
            GisManageOper oper = new GisManageOper();
            return oper.SquibAnalysis(mapServerName,
    geometryType, geometry, mapExtent, imageDisplay, tolerance, sr, valveNods, isOpenFlg);
        }
        /// <summary>
        /// 更新用户阀门阀栓
        /// </summary>
        public string UpdateUserFSDataByArea(string layerNames)
        {
            // Layer names go through as one text value; the reply is ApiOper's text unchanged.
            ApiOper oper = new ApiOper();
            return oper.UpdateUserFSDataByArea(layerNames);
        }
        /// <summary>
        /// 获取工单管理配置信息
        /// </summary>
        /// <returns></returns>
        public Status GetHotlineTicketConfig()
        {
            // The configuration comes back as a Status built entirely by CaseManageOper.
            CaseManageOper oper = new CaseManageOper();
            return oper.GetHotlineTicketConfig();
        }
        /// <summary>
        /// 获取待办工单列表
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="type">案件类型 0-全部 1-抢修单 2-报修单</param>
        /// <returns></returns>
        public ResultData<CallTask> GetUndoingCaseTable(int userID, int type)
        {
            // userID and type arrive as integers and go straight to the operation, which builds
            // the ResultData.
            CaseManageOper oper = new CaseManageOper();
            return oper.GetUndoingCaseTable(userID, type);
        }
        /// <summary>
        /// 获取待办工单数
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <returns></returns>
        public ResultData<int> GetUndoingCaseNum(int userID)
        {
            // Returns the count wrapper built by CaseManageOper for that user.
            CaseManageOper oper = new CaseManageOper();
            return oper.GetUndoingCaseNum(userID);
        }

        /// <summary>
        /// 获取领水卡坐标
        /// </summary>
        /// <param name="userNo">领卡人账号</param>
        /// <param name="type"></param>
        /// <returns></returns>
        public GisMosal GetGisXYByUserNo(string userNo, string type)
        {
            // Account and type are forwarded unchanged; ApiOper builds the returned GisMosal.
            ApiOper oper = new ApiOper();
            return oper.GetGisXYByUserNo(userNo, type);
        }

        /// <summary>
        /// 视频截图
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="f"></param>
        /// <param name="bbox"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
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
        /// <param name="mapScale"></param>
        /// <param name="annotation"></param>
        /// <param name="disableCache"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public Stream exportwgs(string mapServerName,
    string f, string bbox,            //返回数据格式
    string w, string h,               //view的宽高 
    string size, string dpi, string imageSR, string bboxSR,//size:图片的宽度 和高度  dpi分辨率  transparent透明和颜色
    string format, string layerDefs, string layers,
    string transparent, string time, string layerTimeOptions,
    string dynamicLayers,
    string gdbVersion, string mapScale, string annotation, string disableCache, string token)
        {

            // The call mixes fixed values with a subset of the inputs: "image" as the second
            // argument, w and h joined into one size text (w 800 and h 600 give "800,600"), "96",
            // the same fixed value in both of the next two slots, then f followed by layerDefs
            // through disableCache.
            return mapCLient.ExportWGS84(mapServerName, "image", bbox, w + "," + h, "96", "4526", "4526", f, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache);
        }
        /// <summary>
        /// 同步监控设备信息
        /// </summary>
        /// <returns></returns>
        public string SyncCameraViewData()
        {
            // Returns CameraViewOper's text unchanged.
            CameraViewOper oper=new CameraViewOper();
            return oper.SyncCameraViewData();
        }
        /// <summary>
        /// 获取取水任务
        /// </summary>
        /// <returns></returns>
        public Results<CameraTask> GetCameraTaskList(string taskStatus,string pageIndex,string pageSize,
            string searchInfo,string sTimeF,string sTimeT,string eTimeF,string eTimeT,string cTimeF,string cTimeT,
            string uTimeF,string uTimeT)
        {
            // Unparseable page text becomes 0; count and page index are copied into the reply
            // without a positivity check.
            Results<CameraTask> results = new Results<CameraTask>();
            string statusCode = "0000";
            string msg = "";
            int pageS = 0;
            int pageInde = 0, count = 0;
            int.TryParse(pageIndex, out pageInde);
            int.TryParse(pageSize, out pageS);
            CameraViewOper oper = new CameraViewOper();
            // The operation takes page index before page size, the reverse of most paged calls in
            // this class; keep this order when editing.
            results.getMe = oper.GetCameraTaskList(taskStatus,pageInde, pageS ,searchInfo,sTimeF,sTimeT,
                eTimeF,eTimeT,cTimeF,cTimeT,uTimeF,uTimeT, out count, out statusCode, out msg);
            results.totalRcdNum = count;
            results.currentPageIndex = pageInde;
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }

        public List<CameraTrace> GetCameraTraceList(string taskId)
        {
            CameraViewOper oper = new CameraViewOper();
            // The task id is passed as text; the list is returned without a wrapper.
            return oper.GetCameraTraceList(taskId);
        }

        public List<CameraEvent> GetCameraEventList(string taskId)
        {
            CameraViewOper oper = new CameraViewOper();
            // Same hand-off as GetCameraTraceList, returning camera events for the task.
            return oper.GetCameraEventList(taskId);
        }

        public string ReadCameraEvent()
        {
            CameraViewOper oper = new CameraViewOper();
            // Takes no input and returns the operation's text unchanged.
            return oper.ReadCameraEvent();
        }

        public string SyncRobotPatrolTaskData(string startTime, string endTime)
        {
            RobotPatrolOper oper = new RobotPatrolOper();
            // startTime and endTime pass as text; the operation's reply text is returned
            // unchanged.
            return oper.SyncRobotPatrolTaskData(startTime, endTime);
        }

        public Results<TaskInfoModal2> GetRobotPatrolTask(string pageIndex, string pageSize,string sortField,
    string desc, string sTimeF, string sTimeT, string eTimeF, string eTimeT,
    string taskStatus,string taskInfo)
        {
            RobotPatrolOper oper=new RobotPatrolOper();
            Results<TaskInfoModal2> results = new Results<TaskInfoModal2>();
            string statusCode = "0000";
            string msg = "";
            int pageS = 0;
            int pageInde = 0, count = 0;
            int.TryParse(pageIndex, out pageInde);
            int.TryParse(pageSize, out pageS);
            // The operation reports only a count, so every reply that returns carries statusCode
            // "0000" and empty errMsg; an exception from the operation ends the call instead. Page
            // index comes before page size here.
            results.getMe = oper.GetRobotPatrolTask(pageInde, pageS,sortField,desc,  sTimeF, sTimeT, eTimeF, eTimeT, taskStatus,taskInfo, out count);
            results.totalRcdNum =count;
            results.currentPageIndex = pageInde;
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }

        public PatrolerPosition GetPatrolerPosition(string IDList)
        {
            PatrolOper oper = new PatrolOper();
            // IDList is passed as a single text value; PatrolOper builds the returned
            // PatrolerPosition.
            return oper.GetPatrolerPosition(IDList);
        }

        #region 事件管理分页查询

        /// <summary>
        /// 通过box方法，应用图层条件搜索方式获取事件信息（可以分页）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <param name="sysType"></param>
        /// <param name="timeType"></param>
        /// <param name="inspectNum"></param>
        /// <returns></returns>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station,
           string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, string inspectNum)
        {
            Results<EventItem> results = new Results<EventItem>();
            string msg = "";
            string statusCode = "";
            int pageS = 0;
            int pageInde = 0, count = 0;
            int.TryParse(pageIndex, out pageInde);
            int.TryParse(pageSize, out pageS);
            EventManageOpers eventOper = new EventManageOpers();
            // The filters go to EventManageOpers in this method's own order, followed by the
            // count, status code and message out arguments.
            List<EventItem> eventItems = eventOper.GetEventBoxWithPaging(pageS, pageInde, sortFields, direction, userID, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, inspectNum, out count, out statusCode, out msg);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            results.getMe = eventItems;
            // Paging fields need a positive size, a positive index and a non-blank sortFields.
            // With pageSize 10, pageIndex 1 and empty sortFields the items come back but
            // currentPageIndex and totalRcdNum stay unset.
            if (pageS > 0 && pageInde > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pageInde;
                results.totalRcdNum = count;
            }
            return results;
        }
        /// <summary>
        /// 通过box方法，应用图层条件搜索方式获事件状态及其数量信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns>事件状态及其数量</returns>
        public Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo,string station,
           string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType, string inspectNum)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string msg = "";
            string statusCode = "";
            EventManageOpers eventOper = new EventManageOpers();
            // station and inspectNum go after the out arguments, and area and timeType follow
            // excludeStates, so this call's order differs from the method's own parameter order.
            List<EventItemState> eventItemStates = eventOper.GetEventBoxStateNum(userID, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sysType, excludeStates, area, timeType, out statusCode, out msg, station, inspectNum);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            results.getMe = eventItemStates;
            return results;
        }

        /// <summary>
        /// 导出事件
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <param name="sysType"></param>
        /// <param name="timeType"></param>
        /// <param name="inspectNum"></param>
        /// <returns></returns>
        public Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station,
           string reportDepart, string reporter, string dateFrom, string dateTo,string exludeStates,string area,string timeType,string inspectNum)
        {
            Results<string> results = new Results<string>();
            string msg = "";
            string statusCode = "";
            EventManageOpers eventOper = new EventManageOpers();
            // Uses the same filters as the paged list, plus the excluded states, and no paging;
            // the operation's list of strings becomes getMe directly.
            results.getMe = eventOper.ExportEventBoxInfoByType(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter, dateFrom, dateTo, exludeStates,
                area,timeType,inspectNum, out statusCode, out msg);
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }

        #endregion
    }
}
