/*
 * Exposes service operations for third-party construction day reports, event lookups and paged
 * event queries, and equipment-maintenance scheduling, checking, dispatch, import, export and
 * deletion. Each operation builds a new worker object (LordaZoOper, EventManageOper or
 * EquipmentMaintenance) or calls one of its static members, and forwards its arguments unchanged.
 * It then copies the worker's out status code and message into the say part of a Results envelope,
 * or into a Status, with the returned data placed in getMe. Paged operations turn pageSize and
 * pageIndex text into integers before the call, and two POST operations decode a form body and
 * reuse their GET counterparts. No state is kept between calls, and no method catches exceptions,
 * so anything a worker throws reaches the service host unchanged.
 */
using System.Collections.Generic;
using System.Text;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.HttpSender;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using Peldavia_MapGISCitySvr_Lawer;
using AldeLia;
using MelveTec.WorkFlowDotNet.UserManager;

using System;
using System.IO;
using System.ServiceModel.Web;
using System.Web;
using VelmeTec;


namespace TelnoDex
{
    public partial class CaseManageREST : ICaseManageREST
    {
        #region 第三方施工
        /// <summary>
        /// 第三方施工 GetThirdConsPipeControlDayReport
        /// </summary>
        /// <param name="userID">客户端登录ID</param>
        /// <param name="dateFrom">最晚完成时间</param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="constructCycle"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public Results<ThirdConstructionReport> GetThirdConsPipeControlDayReport(string userID, string dateFrom, string dateTo, string station, string constructCycle, string area)
        {
            // Builds the day report from a new LordaZoOper; the six filters stay strings here, so
            // any parsing or checking of dates, station, construction cycle and area happens in
            // GetThirdConstructionPipeControlDayReportForm, and the rows it returns become getMe.
            Results<ThirdConstructionReport> returnResult = new Results<ThirdConstructionReport>();
            // Both locals start empty only to be definitely assigned; the out call below always
            // overwrites them before they are copied into say.
            string statusCode = "";
            string msg = "";
            LordaZoOper lordaZoOper = new LordaZoOper();
            returnResult.getMe = lordaZoOper.GetThirdConstructionPipeControlDayReportForm(userID, dateFrom, dateTo, station, constructCycle, area,
                out statusCode, out msg);
            // The worker's status and message are copied as they are, so the client sees exactly
            // what GetThirdConstructionPipeControlDayReportForm reported, including on failure.
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }
      
        /// <summary>
        /// 第三方施工功能 GetThirdConsDayReportExportUrl
        /// </summary>
        /// <param name="userID">客户端登录ID</param>
        /// <param name="dateFrom">最晚完成时间</param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="constructCycle"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public Results<string> GetThirdConsDayReportExportUrl(string userID, string dateFrom, string dateTo, string station, string constructCycle, string area)
        {
            // Takes the same six filters in the same order as GetThirdConsPipeControlDayReport;
            // the only difference is the Url form of the worker call, which yields a string for
            // getMe instead of report rows.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            LordaZoOper lordaZoOper = new LordaZoOper();
            returnResult.getMe = lordaZoOper.GetThirdConstructionPipeControlDayReportFormUrl(userID, dateFrom, dateTo, station, constructCycle, area,
                out statusCode, out msg);
            // Status and message are passed through unchanged, as in the day report above, so a
            // failed export is reported the same way.
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 根据事件名称取得区域列表 GetAreaListByEventName
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <returns></returns>
        public Results<string> GetAreaListByEventName(string eventName)
        {
            // The envelope made here is replaced on the next step, because the static
            // FetchAreaListByEventName returns a complete Results of its own.
            var returnResult = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string msg = "";
            returnResult = LordaZoOper.FetchAreaListByEventName(eventName);
            // Only fills gaps: a null statusCode or errMsg from the worker becomes the empty
            // string declared above, while any value the worker set, such as an error text, is
            // kept. This reads returnResult.say, so it relies on the worker returning an envelope
            // whose say is set.
            returnResult.say.statusCode = returnResult.say.statusCode ?? statusCode;
            returnResult.say.errMsg = returnResult.say.errMsg ?? msg;
            return returnResult;
        }

        /// <summary>
        /// 根据事件名称取得分公司列表 GetStationListByEventName
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <returns></returns>
        public Results<string> GetStationListByEventName(string eventName)
        {
            // Same shape as GetAreaListByEventName, but lists branch stations; the whole envelope
            // again comes from a static LordaZoOper member, and this method only adds defaults.
            CityServer.Lawer.Results<string> returnResult = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string msg = "";
            returnResult = LordaZoOper.GetStationListByEventName(eventName);
            // A null status or message becomes an empty string; non-null values from the worker
            // are left alone.
            returnResult.say.statusCode = returnResult.say.statusCode ?? statusCode;
            returnResult.say.errMsg = returnResult.say.errMsg ?? msg;
            return returnResult;
        }
        #endregion

        #region 事件管理 8
        /// <summary>
        /// 10. 事件管理——获取数据库系统配置中的事件列表信息 GetAllEventInfoList
        /// </summary>
        /// <param name="bizType">业务类型（办件模块配置）</param>
        /// <param name="eventName">事件名称</param>
        /// <returns></returns>
        public Results<EventItem> GetAllEventInfoList(string bizType, string eventName)
        {
            // Returns the configured event list filtered by business type and event name;
            // EventManageOper does the lookup and this wrapper only moves its list and out values
            // into the envelope.
            Results<EventItem> returnResult = new Results<EventItem>();

            string statusCode = "";
            string msg = "";
            EventManageOper eventManage = new EventManageOper();
            // The list and both out values come from one call, so status, message and data in the
            // reply always describe the same lookup.
            List<EventItem> eventInfoList = eventManage.GetAllEventInfoList(bizType, eventName, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            returnResult.getMe = eventInfoList;
            return returnResult;
        }

        /// <summary>
        /// 原88 11. 事件管理——获取指定的某项事件的详细信息 GetEventDetailInfo
        /// </summary>
        /// <param name="tableName">事件对应值表名</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="fieldGroup">字段组</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetEventDetailInfo(string tableName, string eventName, string eventCode, string fieldGroup)
        {
            // Forwards the value-table name, event name, event code and field group in that order
            // to EventManageOper.GetEventDetailInfo and returns its FlowNodeMeta items as getMe.
            Results<FlowNodeMeta> returnResult = new Results<FlowNodeMeta>();
            string statusCode = "";
            string msg = "";
            EventManageOper eventManage = new EventManageOper();
            returnResult.getMe = eventManage.GetEventDetailInfo(tableName, eventName, eventCode, fieldGroup, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 原96 13. 事件管理——我上报的事件接口查询 GetEventHistoryByUserID
        /// </summary>
        /// <param name="type">事件类型</param>
        /// <param name="userID">事件上报人Id</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns>该上报人名下的所有类型事件列表</returns>
        public Results<EventItem> GetEventHistoryByUserID(string type, string userID, string dateFrom, string dateTo)
        {
            // Lists events reported by one user, optionally narrowed by type and a date range; the
            // date strings pass through unparsed, so their format is checked by the worker if at
            // all.
            Results<EventItem> returnResult = new Results<EventItem>();

            string statusCode = "";
            string msg = "";
            EventManageOper eventManage = new EventManageOper();
            List<EventItem> eventInfoList = eventManage.GetEventHistoryByUserID(type, userID, dateFrom, dateTo, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg    = msg;
            returnResult.getMe         = eventInfoList;

            return returnResult;

        }

        /// <summary>
        /// 根据案件编号取得事件详细信息 GetEventDetailInfoFromCase
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetEventDetailInfoFromCase(string caseNo)
        {
            // statusCode and msg are left unassigned here, which C# allows because an out argument
            // must be assigned by the callee before it returns.
            var returnResult = new Results<FlowNodeMeta>();
            string statusCode;
            string msg;
            EventManageOper eventManage = new EventManageOper();
            // The case number is the only key; the worker resolves it to the event's detail
            // fields.
            returnResult.getMe = eventManage.GetEventDetailInfoFromCase(caseNo, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 107 巡检人列表搜索人员部门的角色列表 GetPatrolPersonDepartmentList
        /// </summary>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public Results<string> GetPatrolPersonDepartmentList(string roleName)
        {
            // Returns department names for the given role as plain strings from
            // EventManageOper.GetPatrolPersonDepartmentList.
            Results<string> returnResult = new Results<string>();
            string statusCode;
            string msg;
            EventManageOper eventManage = new EventManageOper();
            returnResult.getMe = eventManage.GetPatrolPersonDepartmentList(roleName, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 108 GetPatrolPersonWithPaging 中压管网巡检人列表分页查询 （有登录）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="roleName"></param>
        /// <param name="state">状态</param>
        /// <param name="department">部门</param>
        /// <param name="dateFrom">最后一次上班(开始)时间</param>
        /// <param name="dateTo">最后一次上班(结束)时间</param>
        /// <returns></returns>
        public Results<PatrolPersonInfo> GetPatrolPersonWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string roleName, string state, string department, string dateFrom, string dateTo)
        {
            // Paged patrol-person query: the page texts are parsed here, the worker does the query
            // and reports the total match count through resNum.
            Results<PatrolPersonInfo> returnResult = new Results<PatrolPersonInfo>();
            string statusCode;
            string msg;
            // resNum always receives the worker's total, but it is only copied to the reply when
            // the paging condition below holds.
            int resNum = 0;

            int pagesize = 0;
            // int.TryParse sets the target to 0 when the text is null, empty or not an integer,
            // e.g. "abc" or "2.5" both give 0; "-1" parses to -1 and is passed on as is.
            int.TryParse(pageSize, out pagesize);
            int currentPageNo = 0;
            int.TryParse(pageIndex, out currentPageNo);
            EventManageOper eventManage = new EventManageOper();
            // The worker gets the parsed integers, so a page size or index of 0 reaches it
            // whenever the text could not be parsed.
            List<PatrolPersonInfo> resPointList = eventManage.GetPatrolPersonWithPaging(pagesize, currentPageNo, 
                sortFields, direction, roleName, state, department, dateFrom, dateTo, out resNum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            returnResult.getMe = resPointList;
            // Paging metadata is set only with a positive size, a positive page and a non-blank
            // sort field. Example: pageSize "20", pageIndex "3", sortFields "NAME" sets
            // currentPageIndex 3 and totalRcdNum to resNum; with sortFields "" the rows still come
            // back, but both fields keep the envelope's own values.
            if (pagesize > 0 && currentPageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                returnResult.currentPageIndex = currentPageNo;
                returnResult.totalRcdNum = resNum;
            }
            return returnResult;
        }
        #endregion

        #region 107 019事件管理
        /// <summary>
        /// 107 跳转到地图的泄漏事件 GetLeakEventWithPaging
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="leakType"></param>
        /// <param name="dealStation"></param>
        /// <param name="verifyDN"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="tableName"></param>
        /// <param name="typeField"></param>
        /// <param name="DNField"></param>
        /// <returns></returns>
        public Results<LeakEventInfo> GetLeakEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string leakType, string dealStation, string verifyDN, string dateFrom, string dateTo, string tableName, string typeField, string DNField)
        {
            // Same paging flow as GetPatrolPersonWithPaging for leak events; tableName, typeField
            // and DNField name the table and columns to read and are passed to the worker
            // unchanged, together with the leak type, station and verified-diameter filters.
            Results<LeakEventInfo> returnResult = new Results<LeakEventInfo>();
            string statusCode;
            string msg;
            int resNum = 0;

            int pagesize = 0;
            int.TryParse(pageSize, out pagesize);
            int currentPageNo = 0;
            int.TryParse(pageIndex, out currentPageNo);
            EventManageOper eventManage = new EventManageOper();
            // Arguments go in signature order, with the three out values last; the worker fills
            // resNum with the total matches.
            List<LeakEventInfo> resPointList = eventManage.GetLeakEventWithPaging(pagesize, currentPageNo, 
                sortFields, direction, leakType, dealStation, verifyDN, dateFrom, dateTo, tableName, typeField, DNField, out resNum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            returnResult.getMe = resPointList;
            // Same rule as for patrol persons: page index and total are returned only when size
            // and page are positive and a sort field is given.
            if (pagesize > 0 && currentPageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                returnResult.currentPageIndex = currentPageNo;
                returnResult.totalRcdNum = resNum;
            }
            return returnResult;
        }

        /// <summary>
        /// 109 GetPipeDNList 管道口径去重列表查询
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="DNField"></param>
        /// <returns></returns>
        public Results<string> GetPipeDNList(string tableName, string DNField)
        {
            // The summary describes a de-duplicated diameter list; any de-duplication is done
            // inside EventManageOper.GetPipeDNList, since this wrapper only forwards the table and
            // column names.
            Results<string> returnResult = new Results<string>();
            string statusCode;
            string msg;
            EventManageOper eventManage = new EventManageOper();
            returnResult.getMe = eventManage.GetPipeDNList(tableName, DNField, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 108 GetPatrolEventWithPaging 中压巡检事件列表查询 (+登录)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="leakType"></param>
        /// <param name="dealStation"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="tableName"></param>
        /// <param name="typeField"></param>
        /// <returns></returns>
        public Results<PatrolEventInfo> GetPatrolEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string leakType, string dealStation, string dateFrom, string dateTo, string tableName, string typeField)
        {
            // Paged patrol-event query; it matches GetLeakEventWithPaging except that there is no
            // verified-diameter filter and no diameter column argument.
            Results<PatrolEventInfo> returnResult = new Results<PatrolEventInfo>();
            string statusCode;
            string msg;
            int resNum = 0;

            int pagesize = 0;
            int.TryParse(pageSize, out pagesize);
            int currentPageNo = 0;
            int.TryParse(pageIndex, out currentPageNo);
            EventManageOper eventManage = new EventManageOper();
            // leakType and dealStation are forwarded as the type and station filters; tableName
            // and typeField pick the table and the type column.
            List<PatrolEventInfo> resPointList = eventManage.GetPatrolEventWithPaging(pagesize, currentPageNo, 
                sortFields, direction, leakType, dealStation, dateFrom, dateTo, tableName, typeField, out resNum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            returnResult.getMe = resPointList;
            // Page index and total are filled in only for positive size and page and a non-blank
            // sort field; otherwise only the rows are returned.
            if (pagesize > 0 && currentPageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                returnResult.currentPageIndex = currentPageNo;
                returnResult.totalRcdNum = resNum;
            }
            return returnResult;

        }

        /// <summary>
        /// 109 GetPatrolEventTypeList 获取某个巡检事件属性值的去重列表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="typeField"></param>
        /// <returns></returns>
        public Results<string> GetPatrolEventTypeList(string tableName, string typeField)
        {
            // Returns the values of typeField in tableName as strings; any de-duplication named in
            // the summary happens in the worker.
            Results<string> returnResult = new Results<string>();
            string statusCode;
            string msg;
            EventManageOper eventManage = new EventManageOper();
            returnResult.getMe = eventManage.GetPatrolEventTypeList(tableName, typeField, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 109 GetLeakEventTypeList 获取某个泄漏事件属性值的去重列表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="typeField"></param>
        /// <returns></returns>
        public Results<string> GetLeakEventTypeList(string tableName, string typeField)
        {
            // Same as GetPatrolEventTypeList but calls the leak-event variant of the worker, so
            // the two lists can come from different tables or rules.
            Results<string> returnResult = new Results<string>();
            string statusCode;
            string msg;
            EventManageOper eventManage = new EventManageOper();
            returnResult.getMe = eventManage.GetLeakEventTypeList(tableName, typeField, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// Returns the list of handling stations for an event type and table name; both strings go
        /// straight to EventManageOper.GetDealStationList and its out status and message are copied
        /// into the envelope.
        /// </summary>
        public Results<string> GetDealStationList(string eventType, string tbName)
        {
            Results<string> returnResult = new Results<string>();
            string statusCode;
            string msg;
            EventManageOper eventManager = new EventManageOper();
            returnResult.getMe = eventManager.GetDealStationList(eventType, tbName, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 105 依据角色名称，读取办理该角色业务的人员信息列表 GetPatrolerPositionByRole
        /// （读取办理中压巡检角色业务的人员信息列表）
        /// </summary>
        /// <param name="role">角色</param>
        /// <returns></returns>
        public Results<PatrolPersonInfo> GetPatrolerPositionByRole(string role)
        {
            // Returns the people handling the given role together with the position data carried
            // by PatrolPersonInfo, as produced by EventManageOper.GetPatrolerPositionByRole.
            var returnResult = new Results<PatrolPersonInfo>();
            string statusCode;
            string msg;
            EventManageOper eventManage = new EventManageOper();
            returnResult.getMe = eventManage.GetPatrolerPositionByRole(role, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 25. 事件列表查询分页 GetEventListWithPaging
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="reporterIDs"></param>
        /// <param name="fieldNames"></param>
        /// <returns></returns>
        public Results<EventInfoList> GetEventListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventName, string eventCode, string dateFrom, string dateTo, string reporterIDs, string fieldNames)
        {
            // Paged event query where the worker returns one EventInfoList object rather than a
            // list; reporterIDs and fieldNames are passed through unparsed.
            var returnResult = new Results<EventInfoList>();
            string statusCode;
            string msg;
            int resNum = 0;

            int pagesize = 0;
            int.TryParse(pageSize, out pagesize);
            int currentPageNo = 0;
            int.TryParse(pageIndex, out currentPageNo);
            EventManageOper eventManage = new EventManageOper();
            // All filters go in signature order; resNum receives the total match count.
            EventInfoList resPointList = eventManage.GetEventListWithPaging(pagesize, currentPageNo, sortFields, direction, eventName, eventCode, dateFrom, dateTo, reporterIDs, fieldNames, out resNum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            // The single EventInfoList is appended rather than assigned, so getMe ends with
            // exactly one element. Add is called directly on getMe, so this step depends on a new
            // Results already holding a list; a null result from the worker would be added as a
            // null element.
            returnResult.getMe.Add(resPointList);
            // Same paging rule as the other event queries: page index and total are set only with
            // positive size and page and a non-blank sort field.
            if (pagesize > 0 && currentPageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                returnResult.currentPageIndex = currentPageNo;
                returnResult.totalRcdNum = resNum;     
            }
            return returnResult;
        }

        #endregion

        #region 018巡检考核

        /// <summary>
        /// 31. 事件管理——通过设备关联事件 GetDeviceRelateEvent
        /// </summary>
        /// <param name="userID">事件上报人Id</param>
        /// <param name="events">事件列表Result字段返回','分隔的secid</param>
        /// <param name="gisCode">设备GisCode</param>
        /// <param name="deviceCode">设备编码</param>
        /// <returns></returns>
        public Results<EventItem> GetDeviceRelateEvent(string userID, string events,
            string gisCode, string deviceCode)
        {
            // userID is accepted but not forwarded; only the comma-separated event ids, the GIS
            // code and the device code go to EquipmentMaintenance.GetDeviceRelateEvent.
            EquipmentMaintenance em = new EquipmentMaintenance();
            Results<EventItem> returnResult = new Results<EventItem>();
            string statusCode = "";
            string msg = "";
            returnResult.getMe = em.GetDeviceRelateEvent(events, gisCode, deviceCode, out statusCode, out msg);
            // Message and status are copied in the reverse order from other methods, which makes
            // no difference because nothing reads them in between.
            returnResult.say.errMsg = msg;
            returnResult.say.statusCode = statusCode;

            return returnResult;
        }
        /// <summary>
        /// 36.3. 获取调压箱
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Results<RegulatorModel> GetRegulatorList(string id)
        {
            // Fetches regulator records for the given id from EquipmentMaintenance and returns
            // them as RegulatorModel items.
            EquipmentMaintenance em = new EquipmentMaintenance();
            Results<RegulatorModel> returnResult = new Results<RegulatorModel>();
            string statusCode = "";
            string msg = "";
            returnResult.getMe = em.GetRegulatorList(id, out statusCode, out msg);
            returnResult.say.errMsg = msg;
            returnResult.say.statusCode = statusCode;

            return returnResult;
        }
        /// <summary>
        /// 37.获取楼栋表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Results<MeterModel> GetMeterList(string id)
        {
            // Fetches building meter records for the given id and returns them as MeterModel
            // items, with the worker's status copied through.
            EquipmentMaintenance em = new EquipmentMaintenance();
            Results<MeterModel> returnResult = new Results<MeterModel>();
            string statusCode = "";
            string msg = "";
            returnResult.getMe = em.GetMeterList(id, out statusCode, out msg);
            returnResult.say.errMsg = msg;
            returnResult.say.statusCode = statusCode;

            return returnResult;
        }
        /// <summary>
        /// 获取台账列表配置 GetMaintenceConfig
        /// </summary>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Results<MaintanceConfig> GetMaintenceConfig(string bizName)
        {
            // Returns the ledger list configuration for a business name; the worker decides which
            // MaintanceConfig entries apply.
            EquipmentMaintenance em = new EquipmentMaintenance();
            Results<MaintanceConfig> returnResult = new Results<MaintanceConfig>();
            string statusCode = "";
            string msg = "";
            returnResult.getMe = em.GetMaintenceConfig(bizName, out statusCode, out msg);
            returnResult.say.errMsg = msg;
            returnResult.say.statusCode = statusCode;

            return returnResult;
        }
        /// <summary>
        /// 获取台账查询配置 GetMaintenceQueryConfig
        /// </summary>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetMaintenceQueryConfig(string bizName)
        {
            // Returns the query-form configuration for a business name as FlowNodeMeta items,
            // which the query-config list and export methods below take as their filter source.
            EquipmentMaintenance em = new EquipmentMaintenance();
            Results<FlowNodeMeta> returnResult = new Results<FlowNodeMeta>();
            string statusCode = "";
            string msg = "";
            returnResult.getMe = em.GetMaintenceQueryConfig(bizName, out statusCode, out msg);
            returnResult.say.errMsg = msg;
            returnResult.say.statusCode = statusCode;

            return returnResult;
        }

        /// <summary>
        /// 根据客户端ID取分公司列表 GetMaintenceStationList 过滤了重复分局
        /// </summary>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Results<string> GetMaintenceStationList(string bizName, string userID, string sysType)
        {
            // The summary says duplicate branches are filtered out; that filtering happens in
            // EquipmentMaintenance.GetMaintenceStationList, which receives business name, user and
            // system type.
            EquipmentMaintenance em = new EquipmentMaintenance();
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            returnResult.getMe = em.GetMaintenceStationList(bizName, userID, sysType, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }
       

        /// <summary>
        /// 34.2. 任务发送界面获取部门树  GetDepartTree
        /// </summary>
        /// <param name="bizName">表名</param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<UserInfo> GetDepartTree(string bizName, string userID)
        {
            // Returns the department tree for task sending as UserInfo items, built by the worker
            // from the business name and user.
            EquipmentMaintenance em = new EquipmentMaintenance();
            Results<UserInfo> returnResult = new Results<UserInfo>();
            string statusCode = "";
            string msg = "";
            returnResult.getMe = em.GetDepartTree(bizName, userID, out statusCode, out msg);
            returnResult.say.errMsg = msg;
            returnResult.say.statusCode = statusCode;

            return returnResult;
        }

        /// <summary>
        /// 构建部门岗位树型结构  GetUserDepartTree
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="departID">部门ID</param>
        /// <param name="userRole">用户角色</param>
        /// <returns></returns>
        public TreeNodeSerializable GetUserDepartTree(string bizName, string userID, string departID, string userRole)
        {
            // Returns the worker's tree object directly with no Results envelope, so there is no
            // status or message for this call; failures show up only as exceptions.
            EquipmentMaintenance em = new EquipmentMaintenance();
            return em.GetUserDepartTree(bizName, userID, departID, userRole);
        }

        /// <summary>
        /// 35.3.2.1. 打回  DrawBackCheckInfo 根据传入的数据id,任务表名称，修改状态，清除审核意见内容
        /// </summary>
        /// <param name="id"></param>
        /// <param name="taskTableName">表名</param>
        /// <returns>返回检查结果Status</returns>
        public CityServer.Lawer.Status DrawBackCheckInfo(string userID, string id, string taskTableName)
        {
            // userID is not forwarded; only the record id and task table name reach
            // DrawBackCheckInfo, and its Status is returned as is.
            var equipFetch = new EquipmentMaintenance();
            return equipFetch.DrawBackCheckInfo(id, taskTableName);
        }
      
        /// <summary>
        /// 取得调度列表 GetEquipmentMaintenanceScheduleList
        /// </summary>
        /// <param name="userID">客户端登录ID</param>
        /// <param name="pageSize">当前查询页面大小</param>
        /// <param name="pageIndex">当前查询页码</param>
        /// <param name="sortFields"></param>
        /// <param name="direction">排序方向ASC|DSEC，默认是ASC</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station">所属分公司</param>
        /// <param name="area">所属区域</param>
        /// <param name="planStatus">调度状态</param>
        /// <param name="useStatus">是否已经被使用</param>
        /// <param name="taskInfo">周期巡检结果</param>
        /// <param name="typeValve">阀门类型</param>
        /// <param name="filter">查看范围【全部中压阀门、中压巡检阀门、调压箱阀门、管段动态维护阀门、露点阀门、已删除阀门/无效阀门、未定性阀门】</param>
        /// <returns></returns>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus,
            string useStatus, string taskInfo, string typeValve, string filter)
        {
            // Paged schedule list: page texts are parsed here, and the worker does the query and
            // returns the total count through totalnum.
            Results<ScheduleTask> returnResult = new Results<ScheduleTask>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            // Unparsable or missing text gives 0, as with the other TryParse calls, and that 0 is
            // passed to the worker.
            int.TryParse(pageIndex, out currentPageNo);
            int.TryParse(pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // Arguments follow this method's signature order: user, size, page, sort, direction,
            // then the eleven filters ending with typeValve and filter.
            returnResult.getMe = equipFetch.GetEquipmentMaintenancePlanList(userID, pagesize, currentPageNo, sortFields,
                direction, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, typeValve, filter, out totalnum,
                out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            // Unlike the event queries, page index and total are always set here, even when
            // pageIndex was unparsable and became 0.
            returnResult.currentPageIndex = currentPageNo;
            returnResult.totalRcdNum = totalnum;
            return returnResult;
        }

        /// <summary>
        /// 查询条件查询可设置 GetEquipmentMaintenanceQueryConfigScheduleList
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public Results<ScheduleTask> GetEquipmentMaintenanceQueryConfigScheduleList(string userID, MaintenanceParam param)
        {
            // Query-config variant of the schedule list; all filters come from MaintenanceParam,
            // whose first use below reads its members, so param must not be null.
            Results<ScheduleTask> returnResult = new Results<ScheduleTask>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            // pageIndex and pageSize are text fields of param and follow the same TryParse rule:
            // anything non-numeric becomes 0.
            int.TryParse(param.pageIndex, out currentPageNo);
            int.TryParse(param.pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // param.status goes first and the filter list param.filerList last; no sort field or
            // direction is passed on this path.
            returnResult.getMe = equipFetch.GetEquipmentMaintenanceQueryConfigScheduleList(param.status, userID, pagesize, currentPageNo,
                param.bizName, param.dateFrom, param.dateTo, param.station, param.taskInfo, param.filerList, out totalnum,
                out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            // Page index and total count are always echoed back, as in
            // GetEquipmentMaintenanceScheduleList.
            returnResult.currentPageIndex = currentPageNo;
            returnResult.totalRcdNum = totalnum;
            return returnResult;
        }

        /// <summary>
        /// 34.删除——作废 DeleteRecords
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="idArray"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Status DeleteRecords(string userID, string idArray, string bizName)
        {
            // Returns a bare Status; only the worker's out code and message are used, and any
            // return value of DeleteRecords is not read.
            var returnVal = new Status();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // idArray is passed as a single string, so splitting it into ids is done by the
            // worker.
            equipFetch.DeleteRecords(userID, idArray, bizName, out statusCode, out msg);
            returnVal.statusCode = statusCode;
            returnVal.errMsg = msg;
            return returnVal;
        }

        /// <summary>
        /// 34. [作废] 删除台账 DeleteRecordList
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="planStatus"></param>
        /// <param name="useStatus"></param>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public Status DeleteRecordList(string userID, string bizName, string dateFrom, string dateTo,
            string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter)
        {
            // Deletes every ledger matching the filters, with the same filter set as the schedule
            // list, and reports the number removed.
            var returnVal = new Status();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // The worker returns how many records it deleted, which feeds the success message
            // below.
            int totalnum =  equipFetch.DeleteRecordList(userID, bizName, dateFrom, dateTo,
                 station, area, planStatus, useStatus, taskInfo, typeValve, filter,out statusCode, out msg);
            returnVal.statusCode = statusCode;
            returnVal.errMsg = msg;
            // The count message is used only when the code is "0000" and the message is empty;
            // e.g. totalnum 12 gives "此次共删除 12 条台账！". Any other code or a non-empty message is
            // returned unchanged.
            if (statusCode == "0000" && msg == "")
            {
                returnVal.errMsg = "此次共删除 " + totalnum + " 条台账！";
            }
            return returnVal;
        }

        /// <summary>
        /// 34. [作废] 按条件删除台账 DeleteRecordsOfCondition
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="planStatus"></param>
        /// <param name="useStatus"></param>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public Status DeleteRecordsOfCondition(string userID, string bizName, string dateFrom, string dateTo,
            string station, string area, string planStatus, string useStatus, string taskInfo)
        {
            // Condition-based delete like DeleteRecordList but without typeValve and filter, and
            // it returns the worker's code and message without a count message.
            var returnVal = new Status();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            equipFetch.DeleteRecordsOfCondition(userID, bizName, dateFrom, dateTo,
                station, area, planStatus, useStatus, taskInfo, out statusCode, out msg);
            returnVal.statusCode = statusCode;
            returnVal.errMsg = msg;
            return returnVal;
        }

        /// <summary>
        /// 取得巡检考核列表 FetchCheckInfoList
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Results<CureTaskCheckInfo> FetchCheckInfoList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string myUser, string bizName)
        {
            // The page texts are parsed here, but the worker builds and returns the whole
            // envelope, so the locals declared beside them are not copied into the reply.
            Results<CureTaskCheckInfo> returnResult = new Results<CureTaskCheckInfo>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            int.TryParse(pageIndex, out currentPageNo);
            int.TryParse(pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // The parsed size and page go to FetchCheckInfoList together with sort, direction,
            // myUser and bizName; its Results is returned as is.
            return equipFetch.FetchCheckInfoList(userID, pagesize, currentPageNo, sortFields, direction, myUser, bizName);
        }

        /// <summary>
        /// 取不定期任务查看页面中指定记录的审核信息 FetchPlanCheckInfo
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventCode"></param>
        /// <param name="caseNo"></param>
        /// <param name="tableName">任务表名(CHECKEVENT_PS)</param>
        /// <returns></returns>
        public Results<CureTaskCheckInfo> FetchPlanCheckInfo(string userID, string eventCode, string caseNo, string tableName)
        {
            // Calls the worker's FetchPlanSendVerifyInfo, a different name from this operation,
            // with user, event code, case number and task table name.
            Results<CureTaskCheckInfo> returnResult = new Results<CureTaskCheckInfo>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.FetchPlanSendVerifyInfo(userID, eventCode, caseNo, tableName, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 取得带气接气列表 FetchStopGasTaskList
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bizType"></param>
        /// <returns></returns>
        public Results<StopGasTask> FetchStopGasTaskList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction,string dateFrom, string dateTo, string bizType, string taskCode)
        {
            // Same shape as FetchCheckInfoList: page texts are parsed here and the worker returns
            // the complete envelope, with taskCode as the last filter.
            Results<StopGasTask> returnResult = new Results<StopGasTask>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            int.TryParse(pageIndex, out currentPageNo);
            int.TryParse(pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // The Results returned by FetchStopGasTaskList goes back to the client unchanged; this
            // method adds no status handling of its own.
            return equipFetch.FetchStopGasTaskList(userID, pagesize, currentPageNo, sortFields, direction,dateFrom, dateTo, bizType, taskCode);
        }

        /// <summary>
        /// 导出台账 ExportStopGasTaskList
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="dateFrom">日期范围</param>
        /// <param name="dateTo"></param>
        /// <param name="bizType"></param>
        /// <returns></returns>
        public Results<string> ExportStopGasTaskList(string userID,  string dateFrom, string dateTo, string bizType)
        {
            // Export has no paging and no task code; user, date range and business type go to the
            // worker, and the string it returns is placed in getMe.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.ExportStopGasTaskList(userID, dateFrom, dateTo, bizType, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 取得调度列表 ExportEquipmentMaintenanceScheduleList
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="planStatus"></param>
        /// <param name="useStatus"></param>
        /// <param name="taskInfo"></param>
        /// <param name="typeValve"></param>
        /// <returns></returns>
        public Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, 
            string typeValve, string filter, string planStatus, string useStatus)
        {
            // Export of the schedule list; page texts are parsed as in the list query and the
            // worker's string result becomes getMe.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            // Non-numeric page texts become 0, and that value is passed on to the export.
            int.TryParse(pageIndex, out currentPageNo);
            int.TryParse(pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // The filter order here differs from GetEquipmentMaintenanceScheduleList: taskInfo,
            // typeValve and filter come before planStatus and useStatus, matching this method's
            // own signature.
            returnResult.getMe = equipFetch.ExportEquipmentMaintenancePlanList(userID, pagesize, currentPageNo, sortFields,
                direction, bizName, dateFrom, dateTo, station, area, taskInfo, typeValve, filter, planStatus, useStatus, out totalnum,
                out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            // Page index and total are always set, just as on the list query.
            returnResult.currentPageIndex = currentPageNo;
            returnResult.totalRcdNum = totalnum;
            return returnResult;
        }

        /// <summary>
        /// Excel导出查询条件查询列表 ExportEquipmentByQueryConfig
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public Results<string> ExportEquipmentByQueryConfig(string userID, MaintenanceParam param)
        {
            // Export counterpart of GetEquipmentMaintenanceQueryConfigScheduleList; it reads the
            // same MaintenanceParam fields in the same order, so param must not be null.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            int.TryParse(param.pageIndex, out currentPageNo);
            int.TryParse(param.pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // param.status first and param.filerList last, the same order used by the query-config
            // list.
            returnResult.getMe = equipFetch.ExportEquipmentByQueryConfig(param.status, userID, pagesize, currentPageNo,
                param.bizName, param.dateFrom, param.dateTo, param.station, param.taskInfo, param.filerList, 
                out totalnum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            returnResult.currentPageIndex = currentPageNo;
            returnResult.totalRcdNum = totalnum;
            return returnResult;
        }

        /// <summary>
        /// 导入调度列表 ImportEquipmentMaintenanceScheduleList
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="filePath">Post服务器导入文件路径</param>
        /// <returns></returns>
        public Results<string> ImportEquipmentMaintenanceScheduleList(string userID, string bizName, string dateFrom, string dateTo, 
            string station, string area,string filePath)
        {
            // Imports a schedule list from a file already posted to the server; filePath names
            // that server-side file and the worker reads and applies it for the given business,
            // dates, station and area.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.ImportEquipmentMainTenancePlanList(userID, bizName, dateFrom, dateTo,
                station, area, filePath, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            return returnResult;
        }

        /// <summary>
        /// 获取分局所属区域 GetStationAreaList
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        public Results<string> GetStationAreaList(string userID,string station)
        {
            // Calls the worker's GetAreaRelationToStation to list the areas of a station for this
            // user.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.GetAreaRelationToStation(userID, station, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 获取任务对应的维护人员 GetTaskCureMan
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="status">任务进行到这个状态的上一个节点：如全部被指派，那么返回的就是已经完成的人员列表</param>
        /// <param name="taskTableName">表名</param>
        /// <returns></returns>
        public Results<string> GetTaskCureMan(string userID, string status, string taskTableName)
        {
            // Per the parameter note, status names the stage a task has reached, and the worker
            // returns the maintenance staff from the step before it.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.GetTaskCureMan(userID, status, taskTableName, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 获取任务对应的维护人员和和对应的维修队
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="status"></param>
        /// <param name="taskTableName"></param>
        /// <returns></returns>
        public Results<ManTree> GetTaskCureManAndDepart(string userID, string status, string taskTableName)
        {
            // Like GetTaskCureMan but returns ManTree items that pair staff with their repair
            // team.
            Results<ManTree> returnResult = new Results<ManTree>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.GetTaskCureManAndDepart(userID, status, taskTableName, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 调度阀门核查  ScheduleTasksVerify
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskCodes"></param>
        /// <param name="bizName"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="content"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="taskInfo"></param>
        /// <param name="cureMan"></param>
        /// <param name="checkState"></param>
        /// <returns></returns>
        public Results<string> ScheduleTasksVerify(string userID, string taskCodes, string bizName, string station, string area,
            string content, string dateFrom, string dateTo,string endDateFrom, string endDateTo,
            string taskInfo, string cureMan, string checkState)
        {
            // Verification step for scheduled valve tasks; all thirteen arguments go to the worker
            // in signature order, with checkState last.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // Argument order matters because every filter is a string: station, area and content
            // come before the four dates, and taskInfo, cureMan and checkState close the list.
            returnResult.getMe = equipFetch.ScheduleTasksVerify(userID, taskCodes, bizName, station,area, content,
               dateFrom,dateTo, endDateFrom, endDateTo,taskInfo,  cureMan, checkState, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }
        /// <summary>
        /// 车载核查 CarUseTasksVerify
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskCodes"></param>
        /// <param name="bizName"></param>
        /// <param name="stationName"></param>
        /// <param name="equipmentType"></param>
        /// <param name="partType"></param>
        /// <param name="content"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public Results<string> CarUseTasksVerify(string userID, string taskCodes, string bizName,
            string stationName, string equipmentType, string partType, string content, string dateFrom, string dateTo,
            string taskInfo)
        {
            // Vehicle-check variant that calls CarUseTasksVerifyInfo; it filters by stationName,
            // equipmentType and partType instead of station, area and end dates.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.CarUseTasksVerifyInfo(userID, taskCodes, bizName,
                stationName, equipmentType,  partType, content, dateFrom, dateTo,
                taskInfo, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 调度阀门核查确认 ScheduleTasksConfirm
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="checkState"></param>
        /// <param name="taskCodes"></param>
        /// <param name="bizName"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="content"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="taskInfo"></param>
        /// <param name="cureMan"></param>
        /// <returns></returns>
        public Results<string> ScheduleTasksConfirm(string userID, string checkState, string taskCodes, string bizName, string station, string area,
          string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo,
          string taskInfo, string cureMan)
        {
            // Confirmation step; checkState is the second argument here, not the last as in
            // ScheduleTasksVerify, so callers must not reuse that order.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // The worker receives checkState right after userID, matching this signature.
            returnResult.getMe = equipFetch.ScheduleTasksConfirm(userID, checkState, taskCodes, bizName, station,area, content,
               dateFrom, dateTo, endDateFrom, endDateTo, taskInfo, cureMan, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 调度阀门核查调度 ScheduleTasksDispatch
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="checkState"></param>
        /// <param name="taskCodes"></param>
        /// <param name="bizName"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="content"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="taskInfo"></param>
        /// <param name="cureMan"></param>
        /// <returns></returns>
        public Results<string> ScheduleTasksDispatch(string userID, string checkState, string taskCodes, string bizName, string station, string area,
        string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo,
        string taskInfo, string cureMan)
        {
            // Dispatch step with the same parameter order as ScheduleTasksConfirm, checkState
            // second.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.ScheduleTasksDispatch(userID, checkState, taskCodes, bizName,station, area, content,
               dateFrom, dateTo, endDateFrom, endDateTo, taskInfo, cureMan, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }
        /// <summary>
        /// 调度阀门核查调度 ScheduleTasksDispatchPOST
        /// </summary>
        /// <param name="request"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<string> ScheduleTasksDispatchPOST(Stream request, string userID)
        {
            // Reads the whole request body with Encoding.Default; disposing the reader at the end
            // of the using block also disposes the request stream.
            using (StreamReader receiveStream = new StreamReader(request, Encoding.Default))
            {
                // The body is parsed as form-encoded text, so values are URL-decoded. A key that
                // is missing gives null, and a repeated key gives its values joined by commas,
                // e.g. taskCodes=a&taskCodes=b gives "a,b".
                var nvc = HttpUtility.ParseQueryString(receiveStream.ReadToEnd());
                // Form values go to ScheduleTasksDispatch in its parameter order, with userID
                // taken from the route rather than the body.
                return ScheduleTasksDispatch(userID, nvc["checkState"], nvc["taskCodes"], nvc["bizName"],
                    nvc["station"], nvc["area"], nvc["content"], nvc["dateFrom"], nvc["dateTo"],
                    nvc["endDateFrom"], nvc["endDateTo"],
                    nvc["taskInfo"], nvc["cureMan"]);
            }
        }

        /// <summary>
        /// 车载核查调度列表 CarUseTasksDispatch
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskCodes"></param>
        /// <param name="bizName"></param>
        /// <param name="stationName"></param>
        /// <param name="equipmentType"></param>
        /// <param name="partType"></param>
        /// <param name="content"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public Results<string> CarUseTasksDispatch(string userID, string taskCodes, string bizName,
            string stationName, string equipmentType, string partType, string content, string dateFrom, string dateTo,
            string taskInfo)
        {
            // Vehicle-check dispatch that calls CarUseTaskInfoDispatch with the same filters as
            // CarUseTasksVerify.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.CarUseTaskInfoDispatch(userID, taskCodes, bizName, 
                 stationName, equipmentType, partType, content, dateFrom, dateTo,
                taskInfo, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }
        /// <summary>
        /// 未核查车载核查调度列表 NoVerifyCarUseTasksDispatch
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskCodes"></param>
        /// <param name="bizName"></param>
        /// <param name="stationName"></param>
        /// <param name="equipmentType"></param>
        /// <param name="partType"></param>
        /// <param name="content"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public Results<string> NoVerifyCarUseTasksDispatch(string userID, string taskCodes, string bizName,
            string stationName, string equipmentType, string partType, string content, string dateFrom, string dateTo,
            string taskInfo)
        {
            // Same inputs as CarUseTasksDispatch but calls NoVerifyCarUseTaskInfoDispatch, which
            // covers vehicle tasks that were not checked.
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string msg = "";
            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            returnResult.getMe = equipFetch.NoVerifyCarUseTaskInfoDispatch(userID, taskCodes, bizName,
                 stationName, equipmentType, partType, content, dateFrom, dateTo,
                taskInfo, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;

            return returnResult;
        }

        /// <summary>
        /// 通过不同的审检流程统计任务记录各状态的数目 GetTaskBoxStateNum
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType">任务类型0未指派；1已指派；2已完成(司机和核查人);3 巡检业务已完成(核查员)</param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="notStartTime">过滤时间</param>
        /// <returns></returns>
        public Results<EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station,
            string area, string gisCode, int notStartTime, string typeValve, string pageType, string taskField)
        {
            // Counts task records per state for the task box; notStartTime is already an integer,
            // while the page texts are parsed here.
            Results<EventItemState> returnResult = new Results<EventItemState>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            int.TryParse(pageIndex, out currentPageNo);
            int.TryParse(pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // All filters go to the worker in signature order, followed by the parsed size and
            // page in their slots; totalnum receives the total.
            returnResult.getMe = equipFetch.GetTaskBoxStateNum(userID, planType, cureMan, taskInfo, pagesize, currentPageNo, sortFields,
              direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState, station,
              area, gisCode, notStartTime, typeValve, pageType, taskField, out totalnum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            // Page index and total are always set, even when parsing gave 0.
            returnResult.currentPageIndex = currentPageNo;
            returnResult.totalRcdNum = totalnum;
            return returnResult;
        }

        /// <summary>
        /// 通过不同的审检流程统计任务记录各状态的数目 GetStationTaskBoxStateNum
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="stationType"></param>
        /// <param name="equipmentType"></param>
        /// <param name="partType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="checkState"></param>
        /// <param name="stationName"></param>
        /// <param name="periodTypes"></param>
        /// <returns></returns>
        public Results<EventItemState> GetStationTaskBoxStateNum(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string stationType, string equipmentType, string partType, string dateFrom, string dateTo,
            string station, string checkState, string stationName, string periodTypes)
        {
            // Station task-box counts; the page texts are parsed here but only used for the reply.
            Results<EventItemState> returnResult = new Results<EventItemState>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            int.TryParse(pageIndex, out currentPageNo);
            int.TryParse(pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // The worker receives the raw pageSize and pageIndex strings, not the parsed integers,
            // so the parsed page number only appears in currentPageIndex of the reply.
            returnResult.getMe = equipFetch.GetStationTaskBoxStateNum(userID, cureMan, taskInfo, pageSize, pageIndex, sortFields,
                direction, bizName, stationType, equipmentType, partType, dateFrom, dateTo,
                station, checkState, stationName, periodTypes, out totalnum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            returnResult.currentPageIndex = currentPageNo;
            returnResult.totalRcdNum = totalnum;
            return returnResult;
        }

        /// <summary>
        /// 不同状态列表查询 GetEquipmentMaintenanceScheduleTasks
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType">任务类型0未指派；1已指派；2已完成(司机和核查人);3(巡检业务完成)</param>
        /// <param name="cureMan">维护人</param>
        /// <param name="taskInfo">任务完成情况</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom">维护日期</param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom">结束日期</param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState">发起人指派0未指派；1已指派；2审核已通过（归档）</param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="deviceID"></param>
        /// <param name="feedBackState"></param>
        /// <param name="notStartTime"></param>
        /// <param name="id">id 列表查看某个具体数据，所以加了个id,如果存在就按这上面查询，否则按上面的条件查询，且可以为空</param>
        /// <param name="typeValve">阀门类型（中压阀门编码配置）</param>
        /// <param name="pageType">页面类型：mysubmit,myself,verify,carusetask,all,cure,none,nostarttime,checkednofinish</param>
        /// <param name="taskField">当前登录人状态查询字段</param>
        /// <returns></returns>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan, string taskInfo,
            string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo,
            string endDateFrom, string endDateTo, string checkState,string station, string area, string gisCode, string deviceID, string feedBackState, 
            int notStartTime, string id = "", string typeValve = "", string pageType = "",string taskField = "")
        {
            // Main task list query by state; id, typeValve, pageType and taskField default to
            // empty strings, and when id is given, the worker looks up that record instead of
            // applying the other filters.
            Results<ScheduleTask> returnResult = new Results<ScheduleTask>();
            string statusCode = "";
            string msg = "";
            int pagesize = 0;
            int currentPageNo = 0;
            int totalnum = 0;
            int.TryParse(pageIndex, out currentPageNo);
            int.TryParse(pageSize, out pagesize);

            EquipmentMaintenance equipFetch = new EquipmentMaintenance();
            // Twenty-four inputs go in signature order, parsed size and page in place of their
            // texts, with totalnum and the status pair as outs.
            returnResult.getMe = equipFetch.GetEquipScheduleTasks(userID, planType, cureMan, taskInfo, pagesize, currentPageNo, sortFields,
                 direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState,
                station, area, gisCode, deviceID, feedBackState, notStartTime, id, typeValve, pageType,taskField, out totalnum, out statusCode, out msg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = msg;
            // Page index and total are always echoed back, as in the other schedule queries.
            returnResult.currentPageIndex = currentPageNo;
            returnResult.totalRcdNum = totalnum;
            return returnResult;
        }

        /// <summary>
        /// 不同状态列表查询 GetEquipmentMaintenanceScheduleTasksPOST
        /// </summary>
        /// <param name="request"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasksPOST(Stream request, string userID)
        {
            // POST form of GetEquipmentMaintenanceScheduleTasks; the body is read and decoded as
            // in ScheduleTasksDispatchPOST.
            using (StreamReader receiveStream = new StreamReader(request, Encoding.Default))
            {
                var nvc = HttpUtility.ParseQueryString(receiveStream.ReadToEnd());
                // Convert.ToInt32 gives 0 for a missing notStartTime, but throws a FormatException
                // for non-numeric text, which then reaches the caller since nothing here catches
                // it. Form keys that are absent are passed as null, not as the empty defaults.
                return GetEquipmentMaintenanceScheduleTasks(userID, nvc["planType"], nvc["cureMan"], nvc["taskInfo"], nvc["pageSize"],
                    nvc["pageIndex"], nvc["sortFields"], nvc["direction"], nvc["bizName"], nvc["dateFrom"], nvc["dateTo"], nvc["endDateFrom"],
                    nvc["endDateTo"],nvc["checkState"],nvc["station"],
                    nvc["area"], nvc["gisCode"], nvc["deviceID"], nvc["feedBackState"], Convert.ToInt32(nvc["notStartTime"]), nvc["id"], nvc["typeValve"],
                    nvc["pageType"],nvc["taskField"]);
            }
        }

        #endregion
    }
}
