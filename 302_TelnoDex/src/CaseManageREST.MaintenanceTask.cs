/*
 * Serves the maintenance part of the CaseManageREST service by adapting requests to three
 * backends: EquipmentMaintenance for schedule tasks, account tables and feedback, ReportCenterOper
 * for custom reports, and GisGatherOper for gathered GIS data. Most methods build a new response
 * envelope and a new backend object on each call, forward their arguments, and copy the backend's
 * statusCode and errMsg out parameters into the envelope. These methods keep nothing between
 * calls. Paged queries first turn the pageIndex and pageSize text into integers, using 0 when the
 * text does not parse, and echo the parsed index back to the client. The report methods and the
 * later GIS methods return the backend's own result object, stream or Message unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using MelveTec.WorkFlowDotNet;
using System.IO;
using System.Web;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Robot;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data;
using System.Web.Configuration;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using System.ServiceModel.Channels;
using RalveNia.DAL.Common_Model;
using CityWorkFlow.Model;
using CityDbOper.ObjectItem;
using Robot;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data;
using CityWorkFlow.Result;
using System.Web.Configuration;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using System.ServiceModel.Channels;
using MelveTec.WorkFlowModel;
using DataExportServer;

namespace TelnoDex
{
    /// <summary>
    /// 结案服务类
    /// </summary>
    public partial class CaseManageREST : ICaseManageREST
    {
        #region 维修部门

        /// <summary>
        /// 查询维修计划的历史记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="gisCode"></param>
        /// <param name="gisLayer"></param>
        /// <returns></returns>
        public Results<ScheduleTask> GetHistoryMaintenanceScheduleTasks(string userID, string bizName, string gisCode, string gisLayer)
        {
            // The history lookup takes no paging arguments, so only getMe, statusCode and errMsg
            // are filled here. totalRcdNum and currentPageIndex keep whatever the envelope's
            // constructor gave them.
            Results <ScheduleTask> results = new Results<ScheduleTask>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            // This wrapper and the others below create a new EquipmentMaintenance for every
            // request, so nothing from one call carries into the next through this class.
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // The backend must assign both out strings before it returns, so the empty starting
            // values above are always replaced whenever it returns normally. If it throws, the
            // exception leaves this method and no envelope is built.
            results.getMe = equipmentMaintenance.GetHistoryMaintenanceScheduleTasks(userID, bizName, gisCode, gisLayer, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Returns string results plus a record count. notStartTime already arrives as an int, and
        /// id falls back to an empty string when a caller leaves it out, so no parsing is needed
        /// here.
        /// </summary>
        public CityServer.Lawer.Results<string> GetEquipmentMaintenanceScheduleTasksID(string userID, string cureMan, string taskInfo, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id = "")
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // id comes just before the three out parameters. totalRcdNum is the only count filled,
            // and no page index is echoed because this query takes no paging arguments.
            results.getMe = equipmentMaintenance.GetEquipmentMaintenanceScheduleTasksID(userID, cureMan, taskInfo
                , bizName, dateFrom, dateTo, endDateFrom, endDateTo
                , checkState, station, area, gisCode, deviceID, feedBackState, notStartTime
                , id, out totalRcdNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.totalRcdNum = totalRcdNum;

            return results;
        }
        /// <summary>
        /// ids is passed on as one string. EquipmentMaintenance.MultiDeleteTasks decides how it is
        /// split into individual task keys.
        /// </summary>
        public CityServer.Lawer.Status MultiDeleteTasks(string userID, string bizName, string ids)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // The integer from the backend is held in updateNum, but the returned Status carries
            // only the code and the message. The caller judges the outcome from statusCode, not
            // from a row count.
            int updateNum = equipmentMaintenance.MultiDeleteTasks(userID, bizName, ids, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// Deletes by filter rather than by a list of ids. It takes the same search, paging and
        /// sort parameters as the list and export queries and forwards them all, so the backend
        /// decides which tasks match. The four trailing optional strings default to empty when
        /// omitted.
        /// </summary>
        public CityServer.Lawer.Status MultiDeleteAllTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id = "",string typeValve="",string pageType="",string taskField="")
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            // int.TryParse sets its out value to 0 when the text is null, empty or not a whole
            // number. For example, pageIndex "2" gives 2, while "abc" or an absent value gives 0,
            // and no error is raised here.
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // The backend fills totalRcdNum, but neither it nor updateNum is placed in the Status
            // returned below.
            int updateNum = equipmentMaintenance.MultiDeleteAllTasks(userID,planType, cureMan, taskInfo, pageSize2, pageIndex2, sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo
                , checkState, station, area, gisCode, deviceID, feedBackState, notStartTime, id,typeValve,pageType,taskField, out totalRcdNum, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// Returns an export rather than a page of rows. getMe receives what
        /// GetEquipScheduleTasksExportUrl returns, using the list query's filters but without
        /// deviceID, feedBackState or notStartTime.
        /// </summary>
        public CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string pageType, string taskField)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetEquipScheduleTasksExportUrl(userID, planType, cureMan, taskInfo, pageSize2, pageIndex2, sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo
                , checkState, station, area, gisCode, pageType, taskField, out totalRcdNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // currentPageIndex echoes the parsed index. A request with pageIndex "5" reports 5,
            // and one that cannot be parsed reports 0.
            results.currentPageIndex = pageIndex2;
            results.totalRcdNum = totalRcdNum;
            return results;
        }
        /// <summary>
        /// Runs the same export as EquipmentMaintenanceScheduleTasksExport. Here only userID is a
        /// separate argument, and every filter is read from a form-encoded request body.
        /// </summary>
        public CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExportPost(string userID,Stream data)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

 
            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            // The body is decoded with Encoding.Default, the process's default code page, so
            // non-ASCII filter values must be sent in that encoding to arrive intact. Disposing
            // the reader at the end of the using block also disposes the request stream.
            using (System.IO.StreamReader sr = new StreamReader(data, System.Text.Encoding.Default))
            {
                // ParseQueryString splits the text on & and =, URL-decodes keys and values, and
                // returns a NameValueCollection. For example, the body "pageIndex=2&pageSize=20"
                // yields "2" and "20".
                var dataBodyReader = HttpUtility.ParseQueryString(sr.ReadToEnd());

                #region 输入的参数
                // If a key is absent from the body, the indexer returns null, so an omitted filter
                // reaches the backend as null, not as an empty string. If a key is sent twice, its
                // values come back joined by a comma.
                string planType = dataBodyReader["planType"];
                string cureMan = dataBodyReader["cureMan"];
                string taskInfo = dataBodyReader["taskInfo"];
                string pageSize = dataBodyReader["pageSize"];
                string pageIndex = dataBodyReader["pageIndex"];
                string sortFields = dataBodyReader["sortFields"];
                string direction = dataBodyReader["direction"];
                string bizName = dataBodyReader["bizName"];
                string dateFrom = dataBodyReader["dateFrom"];
                string dateTo = dataBodyReader["dateTo"];
                string endDateFrom = dataBodyReader["endDateFrom"];
                string endDateTo = dataBodyReader["endDateTo"];
                string checkState = dataBodyReader["checkState"];
                string station = dataBodyReader["station"];
                string area = dataBodyReader["area"];
                string gisCode = dataBodyReader["gisCode"];
                string pageType = dataBodyReader["pageType"];
                string taskField = dataBodyReader["taskField"];
                #endregion
                // TryParse on a null pageIndex or pageSize gives 0, just as it does for text that
                // cannot be parsed.
                int.TryParse(pageIndex, out pageIndex2);
                int.TryParse(pageSize, out pageSize2);
                EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
                results.getMe = equipmentMaintenance.GetEquipScheduleTasksExportUrl(userID, planType, cureMan, taskInfo, pageSize2, pageIndex2, sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo
                    , checkState, station, area, gisCode, pageType, taskField, out totalRcdNum, out statusCode, out errMsg);

                // The envelope is filled inside the using block, but results is declared outside
                // it, so it stays usable after the reader and stream are disposed.
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;
                results.currentPageIndex = pageIndex2;
                results.totalRcdNum = totalRcdNum;


            }
            return results;

        }
        //加载待检验反馈任务个数
        public CityServer.Lawer.Results<EventItemState> FbkTaskNumTip(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string station, string checkState, string area, string gisCode, string deviceID, string feedBackState)
        {
            // Returns EventItemState entries instead of tasks. Both this signature and the backend
            // call put station before checkState, which is the reverse of the other device
            // queries, so callers that pass values by position must keep that order.
            CityServer.Lawer.Results<EventItemState> results = new CityServer.Lawer.Results<EventItemState>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // The parsed page size and index are passed on even though the result is a set of
            // state entries. What paging means for them is decided by the backend.
            results.getMe = equipmentMaintenance.FbkTaskNumTip(userID, cureMan, taskInfo, pageSize2, pageIndex2, sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, station, checkState, area, gisCode, deviceID, feedBackState, out totalRcdNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndex2;
            results.totalRcdNum = totalRcdNum;

            return results;
        }

        //场站巡检
        public CityServer.Lawer.Results<ScheduleTask> GetStationMaintenanceScheduleTasks(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName,string periodTypes)
        {
            // Filters by station, equipment type, part type, deviceID, one date range, stationName
            // and periodTypes, instead of the cure-man, area and GIS-code filters that the device
            // queries use.
            CityServer.Lawer.Results<ScheduleTask> results = new CityServer.Lawer.Results<ScheduleTask>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // Every filter is a string, so this argument order must follow the parameter list of
            // GetStationScheduleTasks exactly. Swapping two of them would still compile but would
            // filter on the wrong value.
            results.getMe = equipmentMaintenance.GetStationScheduleTasks(userID, cureMan, taskInfo, pageSize2, pageIndex2,
                sortFields, direction, bizName, stationType, equipmentType, partType, deviceID, dateFrom, dateTo,
                station, checkState, feedBackState, stationName, periodTypes,out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndex2;
            results.totalRcdNum = totalRcdNum;

            return results;
        }
        /// <summary>
        /// Takes exactly the same arguments as GetStationMaintenanceScheduleTasks, so a client can
        /// export the rows it is viewing by reusing the same query. Only the backend method
        /// differs.
        /// </summary>
        public CityServer.Lawer.Results<string> stationMaintenanceScheduleTasksExport(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // The paging and count values are echoed just as in the list query, though getMe here
            // holds what GetStationScheduleTasksExportUrl returns.
            results.getMe = equipmentMaintenance.GetStationScheduleTasksExportUrl(userID, cureMan, taskInfo, pageSize2, pageIndex2,
                sortFields, direction, bizName, stationType, equipmentType, partType, deviceID, dateFrom, dateTo,
                station, checkState, feedBackState, stationName, periodTypes, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndex2;
            results.totalRcdNum = totalRcdNum;

            return results;

        }

        //加载场站待检验反馈任务个数
        public CityServer.Lawer.Results<EventItemState> GetStationFbkTasksNumTips(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes)
        {
            // Reuses the station query's parameter list and paging echo, forwarding them to
            // GetStationScheduleTasksNumTips and returning EventItemState entries.
            CityServer.Lawer.Results<EventItemState> results = new CityServer.Lawer.Results<EventItemState>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetStationScheduleTasksNumTips(userID, cureMan, taskInfo, pageSize2, pageIndex2,
                sortFields, direction, bizName, stationType, equipmentType, partType, deviceID, dateFrom, dateTo,
                station, checkState, feedBackState, stationName, periodTypes, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndex2;
            results.totalRcdNum = totalRcdNum;

            return results;
        }

        //修改采集信息
        public CityServer.Lawer.Status EditTaskInfo(string userID, EditTaskInfo infos)
        {
            // Only the infos object reaches the backend, and the client gets back nothing but the
            // code and the message.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.EditTaskInfo(infos, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        #endregion

        #region 指定时间完工检验

        /// <summary>
        /// 指定时间完工检验
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<ScheduleTask> GetEquipmentNeedVerifyTasks(string userID, string pageSize, string pageIndex, string sortFields, string direction, string caseNo)
        {
            // Queries by a single case number with the usual paging. For example, pageSize "10"
            // and pageIndex "1" reach GetComplicateVerifyTasksViaCaseNo as 10 and 1.
            CityServer.Lawer.Results<ScheduleTask> results = new CityServer.Lawer.Results<ScheduleTask>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetComplicateVerifyTasksViaCaseNo(userID, pageSize2, pageIndex2, sortFields, direction, caseNo, out totalRcdNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndex2;
            results.totalRcdNum = totalRcdNum;

            return results;
        }

        /// <summary>
        /// 指定时间完工检验通过一个任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNo"></param>
        /// <param name="eventCode"></param>
        /// <param name="flowName"></param>
        /// <param name="eventTable"></param>
        /// <param name="stepID"></param>
        /// <param name="isPass"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> EquipmentVerifyTasksResult(string userID, string caseNo, string eventCode, string flowName, string eventTable, string stepID, string isPass, string opinion)
        {
            // isPass stays a string and is forwarded unchanged together with opinion, stepID and
            // the flow identifiers. getMe receives whatever list EquipTasksVerifyResult returns.
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.EquipTasksVerifyResult(userID, caseNo, eventCode, flowName, eventTable, stepID, isPass, opinion, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取移动端的设备维护任务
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
        /// <param name="orderTime"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<ScheduleTask> GetEquipmentMaintenanceTasksToMobile(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string orderTime, string position)
        {
            // orderTime and position are forwarded as text. GetEquipMaintenanceTasksToMobile
            // decides how they order or locate the tasks, and the paging works as in the other
            // list queries.
            CityServer.Lawer.Results<ScheduleTask> results = new CityServer.Lawer.Results<ScheduleTask>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            int totalRcdNum = 0;

            int pageIndex2 = 0;
            int pageSize2 = 0;
            int.TryParse(pageIndex, out pageIndex2);
            int.TryParse(pageSize, out pageSize2);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetEquipMaintenanceTasksToMobile(userID, pageSize2, pageIndex2, sortFields, direction, bizName, dateFrom, dateTo, station, orderTime, position, out totalRcdNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndex2;
            results.totalRcdNum = totalRcdNum;

            return results;
        }
        #endregion 指定时间完工检验

        #region 台帐定义部分
        /// <summary>
        /// Returns FlowTableInfo for one record id within a business. GetAccountTableInfo2 below is
        /// the variant that takes no id.
        /// </summary>
        public CityServer.Lawer.Results<FlowTableInfo> GetAccountTableInfo(string userID, string bizName, string id)
        {
            CityServer.Lawer.Results<FlowTableInfo> results = new CityServer.Lawer.Results<FlowTableInfo>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetAccountTableUIInfo(userID, bizName, id, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Looks up the account details by gisCode and gisLayer instead of by record id.
        /// </summary>
        public CityServer.Lawer.Results<FlowTableInfo> GetAccountTableDetailInfo(string userID, string bizName, string gisCode, string gisLayer)
        {
            CityServer.Lawer.Results<FlowTableInfo> results = new CityServer.Lawer.Results<FlowTableInfo>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetAccountTableDetailInfo(userID, bizName, gisCode, gisLayer, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Only userID and bizName are available here, and only bizName and userID reach
        /// GetAccountTableUIInfo2. Assigning errMsg before statusCode changes nothing, since both
        /// are plain copies.
        /// </summary>
        public CityServer.Lawer.Results<FlowTableInfo> GetAccountTableInfo2(string userID, string bizName)
        {
            CityServer.Lawer.Results<FlowTableInfo> results = new CityServer.Lawer.Results<FlowTableInfo>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetAccountTableUIInfo2(userID, bizName, out statusCode, out errMsg);

            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        /// <summary>
        /// gisCode and id are both forwarded unchanged. This wrapper does not check whether either
        /// one is empty.
        /// </summary>
        public CityServer.Lawer.Status DeleteAccountTableInfo(string userID, string bizName, string gisCode, string id)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.DeleteAccountTableInfo(userID, bizName, gisCode, id, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// The client names the task table directly and identifies the row by taskCode, whereas the
        /// account delete uses gisCode and id.
        /// </summary>
        public CityServer.Lawer.Status DeleteTaskTableInfo(string userID,string taskTableName ,string bizName, string taskCode)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.DeleteTaskTableInfo(userID,taskTableName,bizName, taskCode, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        public CityServer.Lawer.Status UpdateStatus(string userID, string bizName, string gisCode, string taskCode, string deviceID)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            // This start value never reaches the client. statusCode is passed as an out argument,
            // so UpdateStatus must overwrite it before returning.
            string statusCode = "0000";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.UpdateStatus(userID, bizName, gisCode, taskCode, deviceID, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
       
        /// <summary>
        /// Works like GetAccountTableInfo for task tables, keyed by taskCode instead of a record
        /// id.
        /// </summary>
        public CityServer.Lawer.Results<FlowTableInfo> GetTaskTableInfo(string userID, string bizName, string taskCode)
        {
            CityServer.Lawer.Results<FlowTableInfo> results = new CityServer.Lawer.Results<FlowTableInfo>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetTaskTableUIInfo(userID, bizName, taskCode, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// station defaults to an empty string, so a caller that omits it still passes a non-null
        /// value to GetAreaNamesRelationToBizName.
        /// </summary>
        public CityServer.Lawer.Results<string> GetAreaNameRelateToBiz(string userID, string bizName,string station="")
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetAreaNamesRelationToBizName(userID, bizName, station, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// The lookup depends on bizName alone. The table name comes back as a string inside getMe.
        /// </summary>
        public CityServer.Lawer.Results<string> BizTableName(string userID, string bizName)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.BizTableName(bizName, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// The answer depends only on bizName and is returned as strings in getMe, in whatever form
        /// the backend produces.
        /// </summary>
        public CityServer.Lawer.Results<string> IsShowDrawbackButt(string userID, string bizName)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.IsShowDrawbackButt(bizName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// The backend call takes no input of its own, so the returned list does not depend on the
        /// userID or bizName given here.
        /// </summary>
        public CityServer.Lawer.Results<string> GetStopTaskType(string userID, string bizName)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetStopTaskType(out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Sends the ScheduleTaskSaveInfo to EditAccountTaskRecordInfo. AddAccountInfo below takes
        /// the same type but sends it to a different backend method, so the client's choice of
        /// endpoint decides which one runs.
        /// </summary>
        public CityServer.Lawer.Status SaveAccountInfo(string userID, ScheduleTaskSaveInfo sto)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.EditAccountTaskRecordInfo(sto, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        public CityServer.Lawer.Status AddAccountInfo(string userID, ScheduleTaskSaveInfo sto)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.AddAccountInfo(sto, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// Passes the whole list of TentativeScheduleTask to the backend in one call. An empty list
        /// is passed on as it is, and one Status covers all of its items.
        /// </summary>
        public CityServer.Lawer.Status TentativeInfoSave(string userID, List<TentativeScheduleTask> infos)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.TentativeInfoSave(infos, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// Takes a single TentativeScheduleTask, unlike the list in TentativeInfoSave, and sends it
        /// to MultiTentativeInfoSave.
        /// </summary>
        public CityServer.Lawer.Status MultiTentativeInfoSave(string userID,TentativeScheduleTask info)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.MultiTentativeInfoSave(info,out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        //新加了批量暂定修改
        public CityServer.Lawer.Status MultiTentativeInfoSaveInfo(string userID, ScheduleAndParamsInfo info)
        {
            // Uses ScheduleAndParamsInfo, the same payload type as MultiCreateTaskAndVerifyInfo
            // below, but calls a different backend method.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.MultiTentativeInfoSaveInfo(info, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        //批量创建和检验
        public CityServer.Lawer.Status MultiCreateTaskAndVerifyInfo(string userID, ScheduleAndParamsInfo info)
        {
            // Creation and verification both happen inside one backend call, so the single
            // returned status covers the whole batch.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.MultiCreateTaskAndVerifyInfo(info, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion 台帐定义部分

        #region 运行维护部分-创建设备巡检维护计划

        /// <summary>
        /// userID is not the first parameter here. fbID and deviceID come first, then bizType,
        /// userID and userName, and they are forwarded in that same order.
        /// </summary>
        public CityServer.Lawer.Status CreateMaintenanceTask(string fbID, string deviceID, string bizType, string userID, string userName)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.CreateMaintenanceTask(fbID, deviceID, bizType, userID, userName, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 根据业务名称获取巡检周期类型下拉框数据
        /// </summary>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetMaintenancePlanCureType(string bizName)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // The strings are returned exactly as GetMaintenancePlanCureType produces them.
            // Nothing here sorts them or removes duplicates.
            results.getMe = equipmentMaintenance.GetMaintenancePlanCureType(bizName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        // 根据业务名称获取反馈配置信息
        public CityServer.Lawer.Results<MaintenanceFeedBack> GetMaintenanceFBConfigList(string bizName)
        {
            // Returns typed MaintenanceFeedBack records, so the client receives objects instead of
            // the string lists that many wrappers here return.
            CityServer.Lawer.Results<MaintenanceFeedBack> results = new CityServer.Lawer.Results<MaintenanceFeedBack>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetMaintenanceFBConfigList(bizName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        /// <summary>
        /// Forwards taskNO, fbID and the care person's id and name to UpdateYHDeviceFBID within
        /// bizName. No userID is taken.
        /// </summary>
        public CityServer.Lawer.Status UpdateYHDeviceFBID(string bizName, string taskNO, string fbID, string carePersonID, string carePersonName)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            equipmentMaintenance.UpdateYHDeviceFBID(bizName, taskNO, fbID, carePersonID, carePersonName, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        #endregion 运行维护部分-创建设备巡检维护计划

        #region 反馈单详细数据
        /// <summary>
        /// 取得巡检反馈信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizTaskTable"></param>
        /// <param name="bizFeedBackTable"></param>
        /// <param name="taskCode"></param>
        /// <param name="bizName"></param>
        /// <param name="feedBackType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowTableInfo> GetMaintenanceFeedBackInformation(
            string userID, string bizTaskTable,
            string bizFeedBackTable,
            string taskCode,
            string bizName,
            string feedBackType
           )
        {

            // The client supplies both table names, and they go straight to
            // GetFeedBackInfoRelateTaskCode together with taskCode, bizName and feedBackType.
            CityServer.Lawer.Results<FlowTableInfo> results = new CityServer.Lawer.Results<FlowTableInfo>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetFeedBackInfoRelateTaskCode(
                userID,
                bizTaskTable,
                bizFeedBackTable,
                taskCode,
                bizName,
                feedBackType,
                out statusCode,
                out errMsg
               );
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;

        }
        #endregion 反馈单详细数据


        #region 反馈单物料支持
        /// <summary>
        /// （巡检、检修）反馈信息获取
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="feedBackType"></param>
        /// <param name="bizFeedBackTable"></param>
        /// <param name="taskCode"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetMaintenanceFeedBackInfoList(
            string userID,
            string bizName,
            string feedBackType,
            string bizFeedBackTable,
            string taskCode, 
            string sysType
            )
        {
            // Takes only the feedback table plus sysType, not the task table, and returns strings
            // instead of the FlowTableInfo that GetMaintenanceFeedBackInformation returns.
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetMaintenanceFeedBackInfoList(
                userID,
                bizName,
                feedBackType,
                bizFeedBackTable,
                taskCode,
                sysType,
                out statusCode,
                out errMsg
               );
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion 反馈单物料支持


        #region 物料支持模块二期需求

        /// <summary>
        /// 运行维护和成本管理选择用户的东西
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="taskCode"></param>
        /// <returns></returns>
        public Results<string> GetMaintenanceMaterialUserList(
            string userID,
            string bizName,
            string taskCode
            )
        {
            // The client receives the string list that GetMaintenanceMaterialUserList builds for
            // the task named by taskCode.
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetMaintenanceMaterialUserList(userID, bizName, taskCode, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion 物料支持模块二期需求
        #region 获取绿色列
        public CityServer.Lawer.Results<UserInfo> GetRoleInfo(string role)
        {
            // Takes a role and no userID. The UserInfo entries come from
            // EquipmentMaintenance.GetRoleInfo.
            CityServer.Lawer.Results<UserInfo> results = new CityServer.Lawer.Results<UserInfo>();
            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetRoleInfo(role, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion

        #region 巡检历史信息

        public CityServer.Lawer.Results<CommeicalStatisticalReport> GetCommeicalStatisticalReport(string dateFrom, string dateTo, string region, string cycle)
        {
            // dateFrom, dateTo, region and cycle stay as strings, and no date is parsed or checked
            // here. Any range check is up to the backend.
            CityServer.Lawer.Results<CommeicalStatisticalReport> results = new CityServer.Lawer.Results<CommeicalStatisticalReport>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetCommeicalStatisticalReport(dateFrom, dateTo, region, cycle, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Takes no input and returns the region strings from GetRegionList.
        /// </summary>
        public CityServer.Lawer.Results<string> GetRegionList()
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.GetRegionList(out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        public CityServer.Lawer.Results<string> ExportCommeicalStatisticalReport(string dateFrom, string dateTo, string region, string cycle)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // The backend returns one URL string rather than a list, so it is appended to getMe.
            // This happens whatever statusCode says.
            string url = equipmentMaintenance.ExportCommeicalStatisticalReport(dateFrom, dateTo, region, cycle, out statusCode, out errMsg);

            results.getMe.Add(url);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Returns the CommeicalRecord entries that the backend finds for the given id.
        /// </summary>
        public CityServer.Lawer.Results<CommeicalRecord> CommeicalStatisticalReportDetailInfo(string id)
        {
            CityServer.Lawer.Results<CommeicalRecord> results = new CityServer.Lawer.Results<CommeicalRecord>();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            results.getMe = equipmentMaintenance.CommeicalStatisticalReportDetailInfo(id, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// The digit value is passed as text, and the count returned by EditDigitInfo stays inside
        /// this method.
        /// </summary>
        public CityServer.Lawer.Status EditDigitInfo(string id,string digit)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            int updateNum = equipmentMaintenance.EditDigitInfo(id, digit, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion





        #region 任务自定义报表
        /// <summary>
        /// 返回指定schemaName的报表的每个查询条件
        /// （时间、区间） 的枚举集合
        /// </summary>
        /// <param name="schemaName"></param>
        /// <returns></returns>
        public Results<ReportConfig> GetQueryCondition(string schemaName)
        {
            // Calls ReportCenterOper instead of EquipmentMaintenance, but keeps the same pattern
            // of one new object per call and status passed back through out parameters.
            Results<ReportConfig> results = new Results<ReportConfig>();

            string statusCode = "";
            string errMsg = "";
            ReportCenterOper operation = new ReportCenterOper();
            results.getMe = operation.GetQueryCondition(schemaName, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 返回指定schemaName报表
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="userid"></param>
        /// <param name="orderWhere">排序条件</param>
        /// <returns></returns>
        public Message QueryReportResult(string schemaName,string userid,string orderWhere,Stream stream)
        {
            // The WCF Message built by ReportCenterOper is returned directly, so the backend, not
            // this class, shapes the response body. No Results envelope is used.
            ReportCenterOper operation = new ReportCenterOper();
            Message result = operation.QueryReportResult(schemaName,userid,orderWhere,stream);

            return result;
        }

        public Stream DownloadWordOrExcel(string schemeName, string userid, Stream stream)
        {
            // The request stream is passed over unread, and the stream the backend returns becomes
            // the response.
            ReportCenterOper operation = new ReportCenterOper();
                Stream result = operation.DownLoadQueryResultFile(schemeName,userid, stream);
                return result;
        }



        public Stream ReportCenterExportExcel(string schemeName, string fileName, Stream stream)
        {
            ReportCenterOper operation = new ReportCenterOper();
            // subUrlPath exists only to receive the out value that ReportCenterExportExcel
            // requires. The caller gets the stream alone.
            string subUrlPath = string.Empty;
            Stream result = operation.ReportCenterExportExcel(schemeName, fileName, stream,out subUrlPath);
            return result;
        }
        #endregion










        // 稽查采集数据
        /// <summary>
        /// 采集数据
        /// </summary>
        /// <param name="eventLinkDevice"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status PostEventDeviceData(EventLinkDeviceItem eventLinkDevice)
        {
            // Handled by EventLinkDeviceOper rather than EquipmentMaintenance, with the posted
            // EventLinkDeviceItem passed over whole.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";
            string errMsg = "";
            EventLinkDeviceOper eventLinkDeviceOper = new EventLinkDeviceOper();
            eventLinkDeviceOper.PostEventDeviceData(eventLinkDevice, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }








        #region 稽查 采集项目
        /// <summary>
        /// 按事件ID获取当前用户的在办案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNode"></param>
        /// <param name="eventID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CaseItem> GetStardEventDoingBoxByEventID(
            string userID,
            string flowName,
            string flowNode,
            string eventID)
        {
            CityServer.Lawer.Results<CaseItem> results = new CityServer.Lawer.Results<CaseItem>();

            // As in UpdateStatus, this start value is replaced by the out assignment. The lookup
            // is a static GisGatherOper call, so no instance is created.
            string statusCode = "0000";
            string errMsg = "";
            results.getMe = GisGatherOper.GetCurrentUserDoingBoxByEventID(userID, flowName, flowNode, eventID, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }


        /// <summary>
        /// 采集GIS数据
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="GisData">GisData</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<GisData> PostSingleGISData(string projectID, GisData GisData)
        {
            // The single GisData returned by PostSingleGISData is appended to getMe. This call
            // goes through a new GisGatherOper instance, unlike the static calls later in the
            // file.
            CityServer.Lawer.Results<GisData> results = new Results<GisData>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            GisGatherOper gisGatherOper = new GisGatherOper();
            results.getMe.Add(gisGatherOper.PostSingleGISData(projectID, GisData, out statusCode, out errMsg));

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 批量采集GIS数据
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="GisData"></param>
        /// <returns></returns>
        public Status PostGISDatas(string projectID, List<GisData> GisData)
        {
            // The whole list is posted in one call, and a single Status reports the outcome for
            // all of it. No result is returned per item.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            GisGatherOper gisGatherOper = new GisGatherOper();
            gisGatherOper.PostGISDatas(projectID, GisData, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// mapUpdateTime is passed as text, and the single string result is appended to getMe.
        /// </summary>
        public CityServer.Lawer.Results<string> GetNativeNoExistGISData(string mapUpdateTime)
        {
            CityServer.Lawer.Results<string> results = new CityServer.Lawer.Results<string>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            GisGatherOper gisGatherOper = new GisGatherOper();
            results.getMe .Add(gisGatherOper.GetNativeNoExistGISData(mapUpdateTime,out statusCode,out errMsg));
            
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 稽查专属事件ID返回工程信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<GisProjectWithGisData> GetGisProject(string caseNo)
        {
            // Static call. The one GisProjectWithGisData it returns is appended to getMe.
            CityServer.Lawer.Results<GisProjectWithGisData> results = new CityServer.Lawer.Results<GisProjectWithGisData>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            results.getMe.Add(GisGatherOper.GetGisProjectWithGisData(caseNo,out statusCode,out errMsg));

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Same as GetGisProject, but the project is found by eventCode instead of the case number.
        /// </summary>
        public CityServer.Lawer.Results<GisProjectWithGisData> GetGisProjectByEventCode(string eventCode)
        {
            CityServer.Lawer.Results<GisProjectWithGisData> results = new CityServer.Lawer.Results<GisProjectWithGisData>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            results.getMe.Add(GisGatherOper.GetGisProjectWithGisDataByEventCode(eventCode, out statusCode, out errMsg));

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取非竣工的GIS管线和站点
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="reporter"></param>
        /// <returns></returns>
        public Results<GisProject> GetUnfinishedGisProjectWithPaging(string pageSize,
                                                                    string pageIndex,
                                                                    string reporter)
        {
            // pageSize and pageIndex are forwarded as unparsed strings, unlike in the
            // EquipmentMaintenance queries. currentPageIndex and totalRcdNum are not set here.
            Results<GisProject> results = new Results<GisProject>();

            string statusCode = "";//返回代码
            string errMsg = "";//返回的错误信息
            GisGatherOper gisGatherOper = new GisGatherOper();
            results.getMe = gisGatherOper.GetGisProjectWithoutGisData(pageSize, pageIndex, reporter, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 稽查竣工工程
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="BoundRect">竣工范围参考</param>
        /// <returns></returns>
        public ResultWithoutData SetPoj2Finished(string ID, string BoundRect)
        {
            // Returns GisGatherOper's ResultWithoutData directly. This method and the GIS methods
            // after it add no envelope of their own.
            return GisGatherOper.SetPoj2Finished(ID, BoundRect);
        }
        
        /// <summary>
        /// 更新GisData
        /// </summary>
        /// <param name="gisData">gisData新对象</param>
        /// <returns></returns>
        public ResultWithoutData UpdateGISData(GisData gisData)
        {
            // The whole new gisData object is passed on, and the backend's result is returned
            // unchanged.
            return GisGatherOper.UpdateGISData(gisData);
        }

        /// <summary>
        /// 改变管线流动方向
        /// </summary>
        /// <param name="recordId">图上管线id</param>
        /// <returns></returns>
        public Results<GisData> ChangePipeLineDirection(string recordId)
        {
            // The backend builds the complete Results<GisData> itself, including its status
            // fields.
            return GisGatherOper.ChangePipeLineDirection(recordId);
        }

        /// <summary>
        /// 删除单个GisData数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ResultWithoutData DeleteGISData(string ID)
        {
            // Passes ID to the static DeleteGISData and returns its result as is.
            return GisGatherOper.DeleteGISData(ID);
        }

        /// <summary>
        /// [caseno]:案件编号 , [pojID]:工程ID ,[from]为管线或站点（Pipeline ，Stataion）
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="pojID"></param>
        /// <param name="from"></param>
        /// <returns></returns>
        public ResultWithoutData DeleteGisPoj(string caseno, string pojID, string from)
        {
            // caseno, pojID and from are passed to the static DeleteGisPoj in this same order.
            // They are all strings, so changing the order would still compile.
            return GisGatherOper.DeleteGisPoj(caseno, pojID, from);
        }

        /// <summary>
        /// 路线导出月报成功，收尾处理
        /// </summary>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public ResultWithoutData SetGisPojHasExported(string caseno)
        {
            // Passes only the case number to SetGisPojHasExported and returns its result
            // unchanged.
            return GisGatherOper.SetGisPojHasExported(caseno);
        }

        /// <summary>
        /// 删除工程所有gisdata
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="pojID"></param>
        /// <returns></returns>
        public ResultWithoutData DelPojAllGisData(string caseno, string pojID)
        {
            // Both caseno and pojID go to DelPojAllGisData, and its ResultWithoutData is returned
            // directly.
            return GisGatherOper.DelPojAllGisData(caseno, pojID);
        }

        /// <summary>
        /// 导出点线结构化的csv
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="dotTemplate"></param>
        /// <param name="lineTemplate"></param>
        /// <returns></returns>
        public ResultData<string> ExportCSV(string caseno, string dotFileName, string lineFileName, string dotTemplate, string lineTemplate)
        {
            // The two file names and two templates are passed in pairs, dot before line, and the
            // backend's ResultData<string> is returned as is.
            return GisGatherOper.ExportCSV(caseno, dotFileName, lineFileName, dotTemplate, lineTemplate);
        }
        #endregion
    }


}
