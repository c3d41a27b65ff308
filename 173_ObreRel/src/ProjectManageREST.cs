/*
 * Exposes the project-management service calls as thin adapters. Each method takes the caller's
 * raw query values, with paging numbers arriving as strings. It either creates a fresh operation
 * object (ProjectManageOper, CaseManageOper, EventManageOper, EquipmentMaintenanceOper,
 * WaterQualityOper and others) or calls a static helper, then copies the returned data and the
 * statusCode and errMsg out values into a response envelope. Most methods use Results<T>, putting
 * rows in getMe and status in say; the rest return Status, ResultTableData<T>, a bare list or the
 * callee's own result type unchanged. The class has no fields, so calls share no state and need no
 * ordering. Paging text goes through int.TryParse, which yields 0 for unparsable input, and some
 * queries report paging metadata only when page size, page index and sort field are all usable.
 */
using Robot;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TelnoDex;
using ObreRel.Code.Model;

namespace ObreRel
{
    /// <summary>
    /// 对应 接口（Interface) 名称
    /// </summary>
    public class ProjectManageREST : IProjectManageREST
    {
        /// <summary>
        /// Returns a constant without creating any operation object or reading any input, so a
        /// caller gets "success" whenever the service itself answers, independent of any data
        /// access.
        /// </summary>
        public string test()
        {
            return "success";
        }

        #region 规划计划管理

        /// <summary>
        /// 获取年度项目计划信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo">中文模糊查询</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<YearProjectModel> GetYearProjectWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo)
        {
            // The empty initial values of statusCode, errMsg and totalRcdNum never reach the
            // response. They are passed as out arguments, which C# requires the callee to assign
            // before it returns normally.
            Results<YearProjectModel> results = new Results<YearProjectModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            // int.TryParse leaves 0 when the text is null, blank, non-numeric or outside Int32
            // range, so pageSize "abc" or "3000000000" becomes 0, while "-5" parses to -5. No
            // range check follows; the values go to the operation as they are.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            ProjectManageOper oper = new ProjectManageOper();
            // Apart from the two paging numbers, every filter is forwarded as the raw string
            // received (sortFields, direction, eventInfo, dateFrom, dateTo). This method does no
            // trimming, parsing or checking of them.
            List<YearProjectModel> list = oper.GetYearProjectWithPaging(intPageSize, intPageIndex, sortFields, direction,
                eventInfo, dateFrom, dateTo, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // Paging metadata is copied only when all three conditions hold. Example: pageSize
            // "20", pageIndex "3", sortFields "CreateTime" sets currentPageIndex 3 and totalRcdNum
            // to the operation's count. With a blank sortFields or pageIndex "0", the list is
            // still returned, but both fields keep whatever a new Results<YearProjectModel> holds.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = intPageIndex;
                results.totalRcdNum = totalRcdNum;
            }

            return results;
        }

        /// <summary>
        /// 导出年度计划项目信息
        /// </summary>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="choseData">选中的数据,用逗号分隔</param>
        /// <returns></returns>
        public Results<string> ExportYearProjectInfo(string eventState, string eventInfo, string dateFrom,
            string dateTo,string choseData)
        {
            Results<string> results = new Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            ProjectManageOper oper = new ProjectManageOper();
            // choseData is forwarded as one string. This method does not split or inspect it, and
            // getMe takes whatever the export operation returns.
            results.getMe = oper.ExportYearProjectInfo(eventState, eventInfo, dateFrom, dateTo,choseData,
                out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 删除年度计划项目
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Results<string> DeleteYearProjectInfo(int ID)
        {
            Results<string> results = new Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            ProjectManageOper oper = new ProjectManageOper();
            // ID arrives already typed as int, so there is no TryParse step and no fallback to 0.
            // getMe takes the operation's returned value directly, and the two status outputs
            // describe the outcome.
            results.getMe = oper.DeleteYearProjectInfo(ID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取财务收入记录信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="info">中文模糊查询</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<MoneyIncomeModel> GetMoneyIncomeWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo)
        {
            // Follows the same flow as the yearly project query: parse, query, copy status, then
            // conditionally copy paging data. The five paging queries in this region each repeat
            // this block instead of sharing a helper, so a change to the paging rule has to be
            // made in every copy.
            Results<MoneyIncomeModel> results = new Results<MoneyIncomeModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            // An empty pageIndex parses to 0. The query still runs with index 0, but the later
            // paging check then fails, so currentPageIndex and totalRcdNum are not set in the
            // response.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            ProjectManageOper oper = new ProjectManageOper();
            List<MoneyIncomeModel> list = oper.GetMoneyIncomeWithPaging(intPageSize, intPageIndex, sortFields, direction,
                info, dateFrom, dateTo, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // totalRcdNum is reported only together with currentPageIndex. A client therefore
            // cannot obtain the total record count without also supplying a positive page size, a
            // positive page index and a non-blank sort field.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = intPageIndex;
                results.totalRcdNum = totalRcdNum;
            }

            return results;
        }

        /// <summary>
        /// 获取资金支付信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<MoneyPayModel> GetMoneyPayWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo)
        {
            // Parses and forwards exactly like the income query; only the operation method and the
            // element type MoneyPayModel differ.
            Results<MoneyPayModel> results = new Results<MoneyPayModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            ProjectManageOper oper = new ProjectManageOper();
            // info is the free-text filter and reaches the operation untouched. dateFrom and
            // dateTo stay strings, so their accepted format is whatever GetMoneyPayWithPaging
            // handles.
            List<MoneyPayModel> list = oper.GetMoneyPayWithPaging(intPageSize, intPageIndex, sortFields, direction,
                info, dateFrom, dateTo, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = intPageIndex;
                results.totalRcdNum = totalRcdNum;
            }

            return results;
        }

        /// <summary>
        /// 获取科研经费信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ResearchFundModel> GetResearchFundWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo)
        {
            // Same flow for ResearchFundModel rows. Nothing here substitutes an empty list, so if
            // the operation returns null, getMe carries null in the response.
            Results<ResearchFundModel> results = new Results<ResearchFundModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            ProjectManageOper oper = new ProjectManageOper();
            List<ResearchFundModel> list = oper.GetResearchFundWithPaging(intPageSize, intPageIndex, sortFields, direction,
                info, dateFrom, dateTo, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // IsNullOrWhiteSpace also rejects spaces only. With pageSize "10", pageIndex "1" and
            // sortFields " ", the rows are returned but the paging fields are skipped.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = intPageIndex;
                results.totalRcdNum = totalRcdNum;
            }

            return results;
        }

        /// <summary>
        /// 获取固定资产信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<FixedAssetsModel> GetFixedAssetsWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo)
        {
            Results<FixedAssetsModel> results = new Results<FixedAssetsModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            ProjectManageOper oper = new ProjectManageOper();
            // The operation receives the already parsed ints, so a client sending pageSize "ten"
            // is queried with size 0. What size 0 means is decided inside
            // GetFixedAssetsWithPaging, not here.
            List<FixedAssetsModel> list = oper.GetFixedAssetsWithPaging(intPageSize, intPageIndex, sortFields, direction,
                info, dateFrom, dateTo, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = intPageIndex;
                results.totalRcdNum = totalRcdNum;
            }

            return results;
        }

        /// <summary>
        /// 导入项目规划计划信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<string> ImportPlanProjectInfoList(string userID, string userName, string filePath)
        {
            // userID and userName travel alongside the file path. This method neither opens the
            // file nor checks the path; the whole import outcome comes back through getMe and the
            // two status outputs.
            Results<string> results = new Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            ProjectManageOper oper = new ProjectManageOper();
            results.getMe = oper.ImportPlanProjectInfoList(userID, userName, filePath, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        
        #endregion 规划计划管理

        #region 原办件
        
        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<EventItemInfo> GetEventBoxWithPagingForTJ(string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string area,string sysType)
        {
            // Of the fifteen string inputs, only pageSize and pageIndex are converted. All the
            // rest, including userID, area and sysType, reach the operation in the same order as
            // declared, after the parsed paging ints.
            Results<EventItemInfo> results = new Results<EventItemInfo>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            ProjectManageOper oper = new ProjectManageOper();
            // Because every filter is a string, swapping two arguments here would still compile.
            // The argument order must match the operation's parameter order exactly, or filters
            // silently land in the wrong columns of the query.
            List<EventItemInfo> list = oper.GetEventBoxWithPagingForTJ(intPageSize, intPageIndex, sortFields, direction, userID, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, area, sysType, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // The paging fields follow the same three-part rule as the planning queries. For
            // example, pageSize "15", pageIndex "2" with a blank sortFields returns rows without a
            // page index or total.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = intPageIndex;
                results.totalRcdNum = totalRcdNum;
            }

            return results;
        }

        /// <summary>
        /// 导出原办件信息
        /// </summary>
        public Results<string> ExportEventBoxInfoForTJ(string sortFields, string direction, string userID,
            string sysType,string businessType,string eventState,string eventName,string eventInfo,string reportDepart,string reporter,string dateFrom,string dateTo)
        {
            // Unlike the other exports, the operation's url is appended with getMe.Add rather than
            // assigned, so the response list holds it as a single element. This depends on getMe
            // already being a list once the Results object is constructed.
            Results<string> results = new Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            ProjectManageOper oper = new ProjectManageOper();
            // The export takes no paging inputs. It forwards the box query's filters minus area,
            // with sysType moved to directly after userID, so its argument order differs from the
            // box query's.
            string url = oper.ExportEventBoxInfoForTJ(sortFields, direction, userID,sysType, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(url);
            return results;
        }

        /// <summary>
        /// 获取原办件工作箱中的各状态数量
        /// </summary>
        public Results<EventItemState> GetEventBoxStateNumForTJ(string userID, string businessType, string eventState,string eventName,
           string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType)
        {
            // Uses the box query's filters minus area and has no paging or sorting inputs. The
            // EventItemState list goes into getMe, and neither totalRcdNum nor currentPageIndex is
            // filled.
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            ProjectManageOper oper = new ProjectManageOper();
            List<EventItemState> list = oper.GetEventBoxStateNumForTJ(userID, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sysType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }
        
        #endregion 原办件

        #region 管网改造计划

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ProjectItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
            string flowName, string flowNodeName)
        {
            // statusCode starts as "0000" but is an out argument, so the operation's value
            // replaces it and the initial text never reaches the response.
            Results<ProjectItem> results = new Results<ProjectItem>();
            string statusCode = "0000";
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            ProjectManageOper oper = new ProjectManageOper();
            results.getMe = oper.GetCaseOverviewBoxWithPaging(intPageSize, intPageIndex, sortFields, direction, sysType, eventType, businessType,
                operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,
                out totalRcdNum, out statusCode, out errMsg);
            // Unlike the earlier paging queries, both paging fields are set unconditionally here.
            // pageIndex "abc" yields currentPageIndex 0, and totalRcdNum is whatever the operation
            // assigned.
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = intPageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        
        #endregion
        
        #region 气巡查统计

        /// <summary>
        /// 气巡视统计-到达率
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public PatrolArriveStatResult GetPatrolArriveStat(string startTime, string endTime)
        {
            // The operation's result object is returned unchanged, with no Results envelope,
            // status copy or parsing. startTime and endTime reach it as raw strings.
            PatrolStatisticsOper oper = new PatrolStatisticsOper();
            return oper.GetPatrolArriveStat(startTime, endTime);
        }

        /// <summary>
        /// 气巡视统计-超标里程
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public PatrolDistanceStatResult GetPatrolDistanceStat(string startTime, string endTime)
        {
            // Same passthrough for the mileage statistic, using a separate PatrolStatisticsOper
            // instance created for this call.
            PatrolStatisticsOper oper = new PatrolStatisticsOper();
            return oper.GetPatrolDistanceStat(startTime, endTime);
        }

        #endregion

        #region 市级事件信息模块 

        /// <summary>
        /// 获取事件信息列表
        /// </summary>
        /// <param name="reporterID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        public Results<EventItem> GetEventInfoList(string reporterID, string dateFrom, string dateTo,
            string eventType, string eventClass, string eventInfo)
        {
            // No paging inputs: the full list the operation returns for the reporter and filters
            // goes into getMe, and no count or page index is set.
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EventManageOper oper = new EventManageOper();
            results.getMe = oper.GetEventInfoList(reporterID, dateFrom, dateTo, eventType, eventClass, eventInfo,
                out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取光电表最新HX的WebService链接
        /// </summary>
        /// <returns></returns>
        public Status GetGDByHXWebService()
        {
            // Takes no input and adds no envelope; the Status built by HXWebserviceOper is
            // returned as is.
            HXWebserviceOper oper = new HXWebserviceOper();
            return oper.GetGDByHXWebService();
        }

        /// <summary>
        /// 根据案卷编号获取指定业务表的一条记录
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="tableName">业务表名称</param>
        /// <returns></returns>
        public Results<TableAndIDModel> GetTableRecordAndID(string caseNo, string tableName)
        {
            Results<TableAndIDModel> results = new Results<TableAndIDModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            ProjectManageOper oper = new ProjectManageOper();
            // caseNo and tableName are forwarded verbatim to ProjectManageOper, and getMe holds
            // the TableAndIDModel list it returns.
            results.getMe = oper.GetTableRecordAndID(caseNo, tableName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取流程节点名称List
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public Results<string> GetFlowNodeNameList(string flowName)
        {
            // Declaring statusCode and errMsg without values compiles because they are used only
            // as out arguments and are read only after the call has assigned them.
            string statusCode, errMsg;
            Results<string> results = new Results<string>();
            CaseManageOper caseManage = new CaseManageOper();
            // This query goes through CaseManageOper rather than ProjectManageOper. The node-name
            // list for flowName is placed in getMe unchanged.
            List<string> nodeNameList = caseManage.GetFlowNodeNameList(flowName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = nodeNameList;
            return results;
        }

        #region
        /// <summary>
        /// 获取快服工单类型
        /// </summary>
        /// <returns></returns>
        public List<string> GetKFEventTypes()
        {
            var op = new KFEventMonitorOper();
            // Returns a bare List<string> with no status envelope, so this endpoint has no field
            // through which a failure inside the operation could be signalled to the caller.
            return op.GetKFEventTypes();
        }

        /// <summary>
        /// 获取快服工单列表
        /// </summary>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        /// <param name="type">工单类型</param>
        /// <param name="state">工单状态</param>
        /// <param name="start">开始序号</param>
        /// <param name="end">结束序号</param>
        /// <returns></returns>
        public Results<KFEventInfo> GetPageKFEvents(string from, string to, string type, string state, string start, string end,string keyWord)
        {
            // start and end are forwarded as strings without TryParse, unlike the other paged
            // methods. Only totalRcdNum is copied back; currentPageIndex is never set by this
            // method.
            Results<KFEventInfo> results = new Results<KFEventInfo>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            var op = new KFEventMonitorOper();
            // keyWord is the last filter before the outputs. The operation assigns totalRcdNum,
            // and its value is copied whatever start and end were.
            results.getMe = op.GetPageKFEvents(from, to, type, state, start, end,keyWord, out totalRcdNum, out statusCode, out errMsg);
            results.totalRcdNum = totalRcdNum;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取快服工单分类统计数
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<KFEventCountInfo> GetKFEventCount(string dateFrom, string dateTo)
        {
            Results<KFEventCountInfo> results = new Results<KFEventCountInfo>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            KFEventMonitorOper op = new KFEventMonitorOper();
            // Only the date range filters the classification counts; the resulting list and the
            // two status values are copied with no paging data.
            results.getMe = op.GetKFEventCount(dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion

        /// <summary>
        /// 获取项目进度情况信息
        /// </summary>
        /// <returns></returns>
        public Results<ProjectProcessModel> GetProjectProcessList(string caseNo)
        {
            Results<ProjectProcessModel> results = new Results<ProjectProcessModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            ProjectManageOper oper = new ProjectManageOper();
            // The lookup uses caseNo alone, and the returned list goes into getMe without any
            // paging or count data.
            List<ProjectProcessModel> modelList = oper.GetProjectProcessList(caseNo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = modelList;
            return results;
        }
        #endregion

        #region 督办模块
        /// <summary>
        /// 获取业务过程中数据的统计
        /// </summary>
        public Results<EventItemState> GetFlowOverviewNum(string dateFrom, string dateTo)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            ProjectManageOper oper = new ProjectManageOper();
            // Delegates to GetFlowOverviewFlowNum, whose name differs from this endpoint's, with
            // the date range as the only filter.
            List<EventItemState> list = oper.GetFlowOverviewFlowNum(dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }
        #endregion


        #region 站点运维

        /// <summary>
        /// 维修需求下发
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationType"></param>
        /// <param name="equipmentName"></param>
        /// <param name="equipmentType"></param>
        /// <param name="taskCode"></param>
        /// <param name="isFeedback"></param>
        /// <param name="feedbackUserId"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Results<StationTaskInfo> GetStationCureTasksList(string userID, string pageSize, string pageIndex, string sortFields, string direction,string stationType, string equipmentName,
            string equipmentType, string taskCode, string isFeedback, string feedbackUserId, string dateFrom, string dateTo, string bizName)
        {
            // The operation GetStationYHTasks also takes userID first, followed by the parsed
            // paging ints. The other twelve inputs, including isFeedback and feedbackUserId, stay
            // strings.
            Results<StationTaskInfo> results = new Results<StationTaskInfo>();
            string statusCode = "0000";
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);

            ProjectManageOper oper = new ProjectManageOper();
            results.getMe = oper.GetStationYHTasks(userID, intPageSize, intPageIndex, sortFields, direction,
                stationType, equipmentName, equipmentType, taskCode, isFeedback, feedbackUserId, dateFrom, dateTo, bizName,
                out totalRcdNum, out statusCode, out errMsg);
            // Paging fields are copied without conditions, so pageSize "x" and pageIndex "y" yield
            // currentPageIndex 0 and the operation's own total.
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = intPageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 维修人员反馈总计 
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Results<string> StationFeedBackManTotal(string dateFrom, string dateTo, string type)
        {
            string mes = "";
            string status = "0000";
            ProjectManageOper op = new ProjectManageOper();
            Results<string> results = new Results<string>();
            // mes and status are this method's local names for errMsg and statusCode. The
            // operation assigns both through out, so the "0000" start value is replaced before it
            // is copied into say.
            results.getMe = op.StationFeedBackManTotal(dateFrom, dateTo, type, out status, out mes);
            results.say.statusCode = status;
            results.say.errMsg = mes;
            return results;
            
        }
        #endregion


        #region 市级待办

        #region 年度计划项目
        /// <summary>
        /// 年度计划项目数据统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <returns></returns>
        public Results<AnnualPlan> GetAnnualPlanBoxWithPaging(string pageSize, string pageIndex, string sortFields, 
            string direction, string sysType, string eventType, string businessType, string operType, string station, 
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName,string caseState,
            string userId,string projectState,string isReport)
        {
            // Extends the case overview's parameter list with caseState, userId, projectState and
            // isReport. These are passed to the operation directly after flowNodeName, in the same
            // order as declared.
            Results<AnnualPlan> results = new Results<AnnualPlan>();
            string statusCode = "0000";
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            ProjectManageOper oper = new ProjectManageOper();
            results.getMe = oper.GetAnnualPlanBoxWithPaging(intPageSize, intPageIndex, sortFields, direction, sysType, eventType, businessType,
                operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,caseState,userId, projectState, isReport,
                out totalRcdNum, out statusCode, out errMsg);
            // As in the case overview, totalRcdNum and currentPageIndex are set whether or not
            // paging input was valid.
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = intPageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion
        #endregion


        #region 设施运维

        /// <summary>
        /// 设施运维：生成站点任务
        /// </summary>
        public Status AutoCreateStationTask()
        {
           // Static call with no instance and no envelope; the Status from StationTaskManage is
           // returned as is.
           return StationTaskManage.AutoCreateStationTask();
        }

        /// <summary>
        /// 根据用户ID，获取设备维护与检查任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <returns></returns>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan,
            string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName,
            string dateFrom, string dateTo,string endDateFrom,string endDateTo, string checkState, string station, string area,
            string gisCode, string deviceID, string feedBackState, int notStartTime,string id="",string typeValve="",string normal="",string filter="")
        {
            // The last four parameters default to "", so callers may stop at notStartTime and the
            // omitted ones reach the operation as empty strings. notStartTime is already an int
            // and is forwarded without parsing.
            Results<ScheduleTask> results = new Results<ScheduleTask>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            

            CaseManageOper oper = new CaseManageOper();
            // The argument order mirrors the declaration, except that pageSize and pageIndex are
            // replaced in place, right after taskInfo, by the parsed ints.
            results.getMe = oper.GetEquipScheduleTasks(userID, planType, cureMan, taskInfo, intPageSize, intPageIndex,
                sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState, station, area, gisCode,deviceID,
                feedBackState, notStartTime,id,typeValve,normal,filter, out totalRcdNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // Paging fields are echoed unconditionally. pageIndex "2" returns currentPageIndex 2
            // even if sortFields is empty.
            results.currentPageIndex = intPageIndex;
            results.totalRcdNum = totalRcdNum;
            return results;
        }


        /// <summary>
        /// 设备养护-工单数
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <returns></returns>
        public Results<EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan,
           string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName,
           string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area,
           string gisCode, int notStartTime, string typeValve, string normal, string filter)
        {
            // Uses most of the schedule-task filter set, but without deviceID, feedBackState and
            // id, and returns EventItemState counts. typeValve, normal and filter are required
            // here rather than optional, and the parsed paging values are still forwarded and
            // echoed back.
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);


            CaseManageOper oper = new CaseManageOper();
            List<EventItemState> list=oper.GetTaskBoxStateNum(userID, planType, cureMan, taskInfo, intPageSize, intPageIndex,
                sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState, station, area, gisCode,
                notStartTime, typeValve, normal, filter,out totalRcdNum, out statusCode, out errMsg);
            results.getMe = list;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = intPageIndex;
            results.totalRcdNum = totalRcdNum;
            return results;
        }


        /// <summary>
        /// 导出设备维护与检查任务清单
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <returns></returns>
        public Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan,
            string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName,
            string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area,
            string gisCode,string normal,string filter)
        {
            Results<string> results = new Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);


            CaseManageOper oper = new CaseManageOper();
            // The export receives the parsed page size and index just like the list query, and it
            // lacks deviceID, feedBackState, notStartTime, id and typeValve. Its result is
            // assigned to getMe rather than appended.
            results.getMe = oper.GetEquipScheduleTasksExportUrl(userID, planType, cureMan, taskInfo, intPageSize, intPageIndex,
                sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState, station, area, gisCode,
                 normal,filter, out totalRcdNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = intPageIndex;
            results.totalRcdNum = totalRcdNum;
            return results;
        }

        /// <summary>
        /// 站检情况统计-全市站点
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public Results<ProjectStatisticsModel> GetWaterQualityList(string pageSize, string pageIndex, string sortFields, 
            string direction, string dateFrom, string dateTo, string station)
        {
            string statusCode = "0000";
            string errMsg = string.Empty;
            int totalRcdNum = 0;
            Results<ProjectStatisticsModel> results = new Results<ProjectStatisticsModel>();
            WaterQualityOper oper = new WaterQualityOper();
            // pageSize and pageIndex go to the operation as raw strings without TryParse. The out
            // arguments follow the order statusCode, errMsg, totalRcdNum, which differs from the
            // export method below, so each call must match its own operation's signature.
            results.getMe = oper.GetWaterQualityList(pageSize, pageIndex, sortFields, direction, dateFrom, dateTo, station, out  statusCode, out errMsg, out  totalRcdNum);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // currentPageIndex comes from DBTool.ToInt applied to the same raw pageIndex text that
            // was passed to the operation.
            results.currentPageIndex = DBTool.ToInt(pageIndex);
            results.totalRcdNum = totalRcdNum;
            return results;
        }

        /// <summary>
        /// 导出站检情况统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public Results<string> ExportWaterQualityList(string pageSize, string pageIndex, string sortFields,
            string direction, string dateFrom, string dateTo, string station)
        {
            Results<string> results = new Results<string>();
           
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            // totalRcdNum has no initializer, which C# allows because its first use is as an out
            // argument that the operation must assign.
            int totalRcdNum;

            WaterQualityOper oper = new WaterQualityOper();
            // In this call totalRcdNum comes before statusCode and errMsg, the reverse of the list
            // query above; reordering these out arguments would not compile against the
            // operation's signature.
            results.getMe = oper.ExportWaterQualityList(pageSize, pageIndex, sortFields, direction, dateFrom, dateTo, station,
                out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = DBTool.ToInt(pageIndex);
            results.totalRcdNum = totalRcdNum;
            return results;
        }

        /// <summary>
        /// 反馈设备需要修复的任务的设施信息
        /// </summary>
        public Status AddFeedBackToConfigure()
        {
            string statusCode = "0000";
            string errMsg = "";
            Status results = new Status();
            ProjectManageOper oper = new ProjectManageOper();
            // Takes no inputs; only the operation's two out values are copied into a plain Status,
            // not a Results envelope.
            oper.AddFeedBackToConfigure(out statusCode, out errMsg);
            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 设备维修：多临时测点反馈信息保存
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status MultiTentativeInfoSaveInfo(string userID,ScheduleAndParamsInfo_TJ info)
        {
            Status results = new Status();
            string statusCode = string.Empty;
            string errMsg = string.Empty;

            EquipmentMaintenanceOper oper = new EquipmentMaintenanceOper();
            // info is passed as a single ScheduleAndParamsInfo_TJ object, and the response is a
            // plain Status built from the two out values.
            oper.MultiTentativeInfoSaveInfo(info,out statusCode, out errMsg);
            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取用户单位下所有井的维护计划
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<WaterWellMainTaskModel> GetWaterWellMainTasksList(string userID)
        {
            Results<WaterWellMainTaskModel> results = new Results<WaterWellMainTaskModel>();
            string statusCode = "0000";
            string errMsg = string.Empty;

            EquipmentMaintenanceOper op = new EquipmentMaintenanceOper();
            // Lists maintenance tasks for the given userID; the list and both status values are
            // copied into the envelope, with no paging.
            List<WaterWellMainTaskModel> list= op.GetWaterWellMainTasks(userID, out statusCode, out errMsg);
            results.getMe = list;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取指定井的维护任务明细列表（用户只能查看其下属单位的所有巡查计划）
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="bizName">业务名称(巡查-XC,摄像-SC)</param>
        /// <param name="subTaskIDs">子插件编号</param>
        /// <param name="position">位置</param>
        /// <param name="condition">查询条件</param>
        /// <param name="taskType">任务类型(常规-1 临时-2)</param>
        /// <param name="sort">排序</param>
        /// <returns></returns>
        public ResultTableData<ScheduleTask> GetWaterWellTasksList(string userID, string bizName,string subTaskIDs, string position, string condition, string taskType,
            string sort)
        {
            ResultTableData<ScheduleTask> results = new ResultTableData<ScheduleTask>();
            int code = 200;
            string msg = string.Empty;

            EquipmentMaintenanceOper op = new EquipmentMaintenanceOper();
            // Uses the ResultTableData envelope with an int code instead of a string statusCode.
            // code starts at 200 but, as an out argument, it is replaced by the operation's value
            // on every normal return.
            List<ScheduleTask> list= op.GetWaterWellTasksList(userID, bizName, subTaskIDs, position, condition, taskType,
                sort, out code, out msg);
            // ResultCode, ResultMessage and DataList are this envelope's slots for the status, the
            // message and the rows.
            results.ResultCode = code;
            results.ResultMessage = msg;
            results.DataList = list;
            return results;
        }

        /// <summary>
        /// 根据水表编号获取维护任务信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="waterMeterNo"></param>
        /// <param name="subTaskIDs"></param>
        /// <param name="position"></param>
        /// <param name="condition"></param>
        /// <param name="taskType"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public ResultTableData<ScheduleTask> GetWaterWellTaskByWaterMeterNo(string userID, string bizName, string waterMeterNo, string subTaskIDs, string position, string condition, string taskType,
            string sort)
        {
            ResultTableData<ScheduleTask> results = new ResultTableData<ScheduleTask>();
            int code = 200;
            string msg = string.Empty;

            EquipmentMaintenanceOper op = new EquipmentMaintenanceOper();
            // Same envelope and flow as the well task list, with waterMeterNo inserted after
            // bizName both in the signature and in the operation call.
            List<ScheduleTask> list = op.GetWaterWellTaskByWaterMeterNo(userID, bizName, waterMeterNo, subTaskIDs, position, condition, taskType,
                sort, out code, out msg);
            results.ResultCode = code;
            results.ResultMessage = msg;
            results.DataList = list;
            return results;
        }

        /// <summary>
        /// 导入设备需检查的巡查计划，并自动生成并下发站检任务
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<string> ImportEquipmentMaintenanceScheduleList(string userID,string bizName,string dateFrom,string dateTo,string station,string area,string filePath)
        {
            Results<string> results = new Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EquipmentMaintenanceOper checkPlan = new EquipmentMaintenanceOper();
            // The date range, station and area accompany the file path, and
            // ImportEquipmentMainTenancePlanList receives them in the order declared here.
            results.getMe = checkPlan.ImportEquipmentMainTenancePlanList(userID,bizName,dateFrom,dateTo,station,area,filePath, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 将用户数据从城管一张图复制一份到GIS同步
        /// </summary>
        /// <returns></returns>
        public  string User2GisMA29()
        {
            // Static call whose string result is returned directly, with no status envelope.
            return UserOper.User2GisMA29();
        }
        #endregion

        #region 督办
        /// <summary>
        /// 获取已办督办信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetStardEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string eventType, string businessType, string flowName, string flowNodeName,
            string eventState, string eventInfo, string dateFrom, string dateTo, string caseState)
        {
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            int totalRcdNum = 0;

            int intPageSize = 0, intPageIndex = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);

            EventManageOper oper = new EventManageOper();
            // Calls EventManageOper.GetCurrentUserDoneBox with userID first and the parsed paging
            // ints next; caseState is the last filter before the outputs.
            results.getMe = oper.GetCurrentUserDoneBox(userID, intPageSize, intPageIndex, sortFields, direction,
                sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo, caseState,
                out totalRcdNum, out statusCode, out errMsg);
            // Paging metadata is set unconditionally, matching the other later queries rather than
            // the conditional rule used by the planning queries.
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = intPageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        #endregion

        /// <summary>
        /// 同步织水水表的历史数据到案卷
        /// </summary>
        /// <returns></returns>
        public Status SyncZSWaterHisData()
        {
            CaseManageOper oper = new CaseManageOper();
            // Accepts no parameters and returns the Status produced by
            // CaseManageOper.SyncZSWaterHisData unchanged.
            return oper.SyncZSWaterHisData();
        }

    }


}
