/*
 * Exposes pipe, material, leak, gate, facility and workflow operations as a service, and most
 * methods follow one pattern: parse paging strings with int.TryParse, create a new operation
 * object, call it with out statusCode and errMsg, then copy the list, count and status into a
 * Results or Status envelope. A smaller group works on the database directly, building SQL text
 * whose quoted values go through ToSqlText and whose table names go through ToSqlName. That group
 * copies facility and gate work orders into the GIS database, hands workflow cases back and over
 * again, moves leak coordinates onto map features and refreshes a snapshot of the flow table. Flow
 * reporting enters at PostFlowNodeData, which splits comma-joined flow names into one report per
 * flow through CreateCaseInfo, CreateFlow and PostFlowNode. The class has no fields, so calls
 * share state only through the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer;
using CityServer.MapServer.supportClasses;
using CityWorkFlow;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using MelveTec.WorkFlowDotNet.Utility;
using TelnoDex.DAL.CaseOptimization;
using TelnoDex.DAL.EventTodo;
using TelnoDex;
using TelnoDex.DAL;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using System.Net.Sockets;
using TelnoDex.DAL.DarkLeakAndGate;
using TelnoDex.DAL.PipelineGDSliteRepair;
using TelnoDex.DAL.WorkScheduling;
using TordaNia.Code.DAL;
using TordaNia.Code.Model;
using VelmeTec.DAL;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet;
using System.Data.SqlClient;


namespace TordaNia
{
    /// <summary>
    /// PerCall gives every request its own instance, and Multiple lets requests run at the same
    /// time; both are harmless here because the class holds no fields. The raised
    /// MaxItemsInObjectGraph lets the long lists from the query and export methods serialize past
    /// the much smaller default limit.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000, InstanceContextMode = InstanceContextMode.PerCall)]
    public class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// Returns a constant and calls no data layer, so its answer depends only on the service
        /// being reachable and the method being dispatched.
        /// </summary>
        public string test()
        {
            return "success";
        }
        #region 管道养护
        /// <summary>
        /// 管道养护
        /// 查询养护台账信息
        /// </summary>
        public Results<MaintenanceAccountInfo> GetPipelineAccountList(string pageSize, string pageIndex, string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
            string dateFrom1, string dateTo1, string department, string subDepart, string maintenanceType, string team,
            string pipeSizeMin, string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG, string eventInfo)
        {

            // Results carries the rows in getMe, the status pair in say, and the paging echo in
            // currentPageIndex and totalRcdNum; all four are filled below.
            Results<MaintenanceAccountInfo> result = new Results<MaintenanceAccountInfo>();
            // Both start empty, but they are passed as out arguments, so the operation always
            // overwrites them before they are read.
            string sCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            // TryParse leaves 0 on a blank or non-numeric string. For example, pageIndex "2" with
            // pageSize "abc" sends page 2 with size 0 to the operation, which then decides what a
            // zero size means.
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PipelineManageOper oper = new PipelineManageOper();
            // The filters go through as unparsed strings. iCount comes back as the total number of
            // matching rows, not the number on this page.
            result.getMe = oper.GetPipelineAccountList(pSize, pIndex, sortFields, direction, year, month, dateFrom, dateTo,
                dateFrom1, dateTo1, department, subDepart, maintenanceType, team, pipeSizeMin, pipeSizeMax, leakageArea, dateFromTD, dateToTD, dateFromPG, dateToPG, eventInfo, out iCount, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            // The parsed index is echoed instead of the raw string, so a bad pageIndex reports
            // page 0 to the caller.
            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;

            return result;

        }

        /// <summary>
        /// 管道养护
        /// 导出养护台账信息
        /// </summary>
        public Results<MaintenanceAccountDetailInfo> ExportPipelineAccountList(string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
            string dateFrom1, string dateTo1, string department, string subDepart, string maintenanceType, string team,
            string pipeSizeMin, string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG, string eventInfo)
        {

            Results<MaintenanceAccountDetailInfo> result = new Results<MaintenanceAccountDetailInfo>();
            // The caller never sees this 0000: ExportPipelineAccountList must assign both out
            // arguments before it returns.
            string sCode = "0000", errMsg = "";
            PipelineManageOper oper = new PipelineManageOper();
            // The export takes the same filters as GetPipelineAccountList minus the paging pair
            // and returns every matching detail row, so currentPageIndex and totalRcdNum keep
            // their defaults.
            result.getMe = oper.ExportPipelineAccountList(sortFields, direction, year, month, dateFrom, dateTo, dateFrom1, dateTo1, department, subDepart,
                                 maintenanceType, team, pipeSizeMin, pipeSizeMax, leakageArea, dateFromTD, dateToTD, dateFromPG, dateToPG, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;

        }
        #endregion

        #region 管道工单
        /// <summary>
        /// 管道工单
        /// 查询工单信息
        /// </summary>
        public Results<PipeMaintenanceCaseOverviewInfo> GetPipeMaintenanceCaseListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo,
            string recoveryDateFrom, string recoveryDateTo, string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus,
            string orderState, string tubeStock, string pipeDiameterMin, string pipeDiameterMax, string department, string maintainType, string reportWay, string leakageArea,
            string leakageReason, string attachmentTeam, string eventInfo)
        {

            Results<PipeMaintenanceCaseOverviewInfo> result = new Results<PipeMaintenanceCaseOverviewInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            // A non-numeric page value becomes 0 here, and that 0 is both passed on and echoed
            // back in currentPageIndex.
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PipelineManageOper oper = new PipelineManageOper();
            // Twenty-three filter strings follow the paging pair in the same order as this
            // method's parameters. The operation's signature is positional, so a new filter must
            // be inserted at the same position in both places.
            result.getMe = oper.GetPipeMaintenanceCaseListWithPaging(pSize, pIndex, sortFields, direction, dispatchDateFrom, dispatchDateTo, feedbackDateFrom, feedbackDateTo, recoveryDateFrom, recoveryDateTo,
                fillDateFrom, fillDateTo, visaDateFrom, visaDateTo, feedbackMan, caseStatus, orderState, tubeStock, pipeDiameterMin, pipeDiameterMax, department, maintainType, reportWay,
                leakageArea, leakageReason, attachmentTeam, eventInfo, out iCount, out sCode, out errMsg);
            // The paging echo is set whatever statusCode says, so a failed query still reports the
            // parsed index and the count the operation returned.
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 管道工单
        /// 导出工单信息
        /// </summary>
        public Results<string> ExportPipeMaintenanceCaseListInfo(string sortFields, string direction, string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo,
                                               string recoveryDateFrom, string recoveryDateTo, string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus,
                                               string orderState, string tubeStock, string pipeDiameterMin, string pipeDiameterMax, string department, string maintainType, string reportWay, string leakageArea,
                                               string leakageReason, string attachmentTeam, string eventInfo)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";
            PipelineManageOper oper = new PipelineManageOper();
            // getMe receives the list of strings the operation builds for the export, unchanged;
            // nothing is paged and no count is reported.
            result.getMe = oper.ExportPipeMaintenanceCaseListInfo(sortFields, direction, dispatchDateFrom, dispatchDateTo, feedbackDateFrom, feedbackDateTo, recoveryDateFrom, recoveryDateTo,
                fillDateFrom, fillDateTo, visaDateFrom, visaDateTo, feedbackMan, caseStatus, orderState, tubeStock, pipeDiameterMin, pipeDiameterMax, department, maintainType, reportWay,
                leakageArea, leakageReason, attachmentTeam, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 管道工单
        /// 导出工单信息
        /// </summary>
        public Results<string> ExportPipeMaintenanceWorkSheetListInfo(string sortFields, string direction, string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo,
                                               string recoveryDateFrom, string recoveryDateTo, string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus,
                                               string orderState, string tubeStock, string pipeDiameterMin, string pipeDiameterMax, string department, string maintainType, string reportWay, string leakageArea,
                                               string leakageReason, string attachmentTeam, string eventInfo)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";
            PipelineManageOper oper = new PipelineManageOper();
            // Takes the same filters and fills the same envelope as
            // ExportPipeMaintenanceCaseListInfo; only the operation method that builds the strings
            // differs.
            result.getMe = oper.ExportPipeMaintenanceWorkSheetListInfo(sortFields, direction, dispatchDateFrom, dispatchDateTo, feedbackDateFrom, feedbackDateTo, recoveryDateFrom, recoveryDateTo,
                fillDateFrom, fillDateTo, visaDateFrom, visaDateTo, feedbackMan, caseStatus, orderState, tubeStock, pipeDiameterMin, pipeDiameterMax, department, maintainType, reportWay,
                leakageArea, leakageReason, attachmentTeam, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion

        #region 管道事件
        /// <summary>
        /// 管道事件
        /// 查询事件已办箱
        /// </summary>
        public Results<CaseItem_JN> GetPipeMaintenanceEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType,
                                                  string eventType, string businessType, string flowName, string flowNodeName, string eventState,
                                                  string eventInfo, string dateFrom, string dateTo, string caseStatus)
        {

            Results<CaseItem_JN> results = new Results<CaseItem_JN>();

            string statusCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            // As elsewhere, a missing or malformed page value turns into 0 rather than an error.
            int.TryParse(pageSize, out pSize);

            PipelineManageOper operWfm = new PipelineManageOper();
            // userID is the first argument and scopes the rows. The other filters follow in
            // parameter order, with the parsed paging ints in place of the two strings.
            results.getMe = operWfm.GetCurrentUserDoneBox(userID, pSize, pIndex, sortFields, direction, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo, caseStatus, out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 管道事件
        /// 导出事件已办箱
        /// </summary>
        public Results<string> ExportDoneBox(string sortFields, string direction, string userID, string sysType,
                                                  string eventType, string businessType, string flowName, string flowNodeName, string eventState,
                                                  string eventInfo, string dateFrom, string dateTo, string caseStatus)
        {

            Results<string> results = new Results<string>();

            string statusCode = "", errMsg = "";

            PipelineManageOper operWfm = new PipelineManageOper();
            // Unlike the list exports, this operation returns one string, so it is kept in a local
            // and wrapped as the only element of getMe.
            string url = operWfm.ExportDoneBox(sortFields, direction, userID, sysType,
                                                  eventType, businessType, flowName, flowNodeName, eventState,
                                                  eventInfo, dateFrom, dateTo, caseStatus, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // Add is called on a getMe that was never assigned here, so this relies on Results
            // creating the list itself. GetHandoverTreeForWeb and PostDarkLeakEventData rely on
            // the same thing.
            results.getMe.Add(url);

            return results;
        }
        #endregion

        #region  管网统计


        #region 养护评价

        /// <summary>
        ///  养护评分
        /// </summary>
        public Results<MaintainAssessModel> GetMaintainAssessMangeInfo(string dateFrom, string dateTo,
                                                                           string dept)
        {

            string statusCode = "", errMsg = "";
            Results<MaintainAssessModel> results = new Results<MaintainAssessModel>();


            StaticManageOper oper = new StaticManageOper();
            // Takes only a date range and a department. The whole list is assigned to getMe, and
            // no paging fields are set because the operation returns every row.
            List<MaintainAssessModel> list = oper.GetMaintainAssessMangeInfo(dateFrom, dateTo, dept, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;

            return results;
        }


        #endregion

        #region 养护评价-考核


        /// <summary>
        /// 养护评分
        /// </summary>
        public Results<MaintainAssessModel> GetMaintainAssessMangeInfoAL(string dateFrom, string dateTo,
                                                                          string dept, string assess, string timeType)
        {

            string statusCode = "", errMsg = "";
            Results<MaintainAssessModel> results = new Results<MaintainAssessModel>();


            StaticManageOper oper = new StaticManageOper();
            // Adds assess and timeType to the filters of GetMaintainAssessMangeInfo and calls the
            // AL variant of the operation. The envelope is filled the same way, with no paging.
            List<MaintainAssessModel> list = oper.GetMaintainAssessMangeInfoAL(dateFrom, dateTo, dept, assess, timeType, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;

            return results;
        }


        /// <summary>
        /// 养护评分
        /// </summary>
        public Results<MaintainAssessModel> GetMaintainAssessMangeInfoJL(string dateFrom, string dateTo,
                                                                          string dept, string assess, string timeType)
        {

            string statusCode = "", errMsg = "";
            Results<MaintainAssessModel> results = new Results<MaintainAssessModel>();


            StaticManageOper oper = new StaticManageOper();
            // Same shape as GetMaintainAssessMangeInfoAL, but it calls the JL variant of the
            // operation with the same five filters.
            List<MaintainAssessModel> list = oper.GetMaintainAssessMangeInfoJL(dateFrom, dateTo, dept, assess, timeType, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;

            return results;
        }


        /// <summary>
        /// 养护评分
        /// </summary>
        public Results<EventModal> GetMaintainAssessEventInfoJL(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo,
                                                                   string sort)
        {

            string statusCode = "", errMsg = "";
            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            // The paging strings are parsed before any operation object is built, so a malformed
            // value reaches StaticManageOper as 0.
            int.TryParse(pageSize, out pSize);

            EventManageOper oper = new EventManageOper();

            Results<EventModal> results = new Results<EventModal>();


            StaticManageOper oper1 = new StaticManageOper();
            // The query runs through StaticManageOper, and iCount receives the full match count
            // used for paging.
            List<EventModal> list = oper1.GetMaintainAssessEventInfoJL(pSize, pIndex, sortFields, direction, dateFrom, dateTo, sort, out iCount, out statusCode, out errMsg);


            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // getMe is assigned last; the list reference comes straight from the operation without
            // copying.
            results.getMe = list;


            return results;
        }



        /// <summary>
        /// Returns the department strings that StaticManageOper selects by flowName and assess,
        /// wrapped with its status; there is no paging.
        /// </summary>
        public Results<string> GetMaintainDept(string flowName, string assess)
        {

            string statusCode = "", errMsg = "";
            Results<string> results = new Results<string>();


            StaticManageOper oper = new StaticManageOper();
            List<string> list = oper.GetMaintainDept(flowName, assess, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;

            return results;
        }
        /// <summary>
        /// 管道
        /// 查询受众用户统计详情列表
        /// </summary>
        public Results<PipeMaintenanceCaseOverviewInfo> GetPipeCaseListInfoWithPaging(string pageSize, string pageIndex,
                       string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string assess, string timely, string timeType)
        {

            Results<PipeMaintenanceCaseOverviewInfo> result = new Results<PipeMaintenanceCaseOverviewInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            StaticManageOper oper = new StaticManageOper();
            // station, sort, flowName, assess, timely and timeType pass through as strings; how
            // each one filters is decided inside StaticManageOper.
            result.getMe = oper.GetPipeCaseListInfoWithPaging(pSize, pIndex, sortFields, direction, dateFrom, dateTo, station, sort, flowName, assess, timely, timeType, out iCount, out sCode, out errMsg);
            // totalRcdNum is the count over all pages, so a client can work out the page count
            // from it and the page size it sent.
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            return result;
        }
        #endregion

        #region 排水统计

        /// <summary>
        ///  排水统计（计算总分）
        /// </summary>
        public Results<MaintainAssessModel> GetGateAssessMangeInfo(string dateFrom, string dateTo,
                                                                           string dept)
        {

            string statusCode = "", errMsg = "";
            Results<MaintainAssessModel> results = new Results<MaintainAssessModel>();


            StaticManageOper oper = new StaticManageOper();
            // The same three-filter shape as the maintenance score query, but routed to the gate
            // score method of StaticManageOper.
            List<MaintainAssessModel> list = oper.GetGateAssessMangeInfo(dateFrom, dateTo, dept, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;

            return results;
        }


        /// <summary>
        /// 统计台账
        /// 查询统计详情列表
        /// </summary>
        public Results<PipeMaintenanceCaseOverviewInfo> GetGateCaseListInfoWithPaging(string pageSize, string pageIndex,
                         string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string eventType, string timely)
        {

            Results<PipeMaintenanceCaseOverviewInfo> result = new Results<PipeMaintenanceCaseOverviewInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            StaticManageOper oper = new StaticManageOper();
            // Same paging wrapper as GetPipeCaseListInfoWithPaging, with eventType in place of
            // assess and no timeType.
            result.getMe = oper.GetGateCaseListInfoWithPaging(pSize, pIndex, sortFields, direction, dateFrom, dateTo, station, sort, flowName, eventType, timely, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            return result;
        }

        /// <summary>
        /// 附属设施统计（计算总分）
        /// </summary>
        public Results<MaintainAssessModel> GetAffiliateFacilitieMangeInfo(string dateFrom, string dateTo,
                                                                           string dept)
        {

            string statusCode = "", errMsg = "";
            Results<MaintainAssessModel> results = new Results<MaintainAssessModel>();


            StaticManageOper oper = new StaticManageOper();
            // Returns the facility score rows for the date range and department with their status,
            // and no paging.
            List<MaintainAssessModel> list = oper.GetAffiliateFacilitieMangeInfo(dateFrom, dateTo, dept, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;

            return results;
        }

        /// <summary>
        /// 附属设施统计
        /// 查询统计详情列表
        /// </summary>
        public Results<PipeMaintenanceCaseOverviewInfo> GetFacilitieListInfoWithPaging(string pageSize, string pageIndex,
                       string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string timely)
        {

            Results<PipeMaintenanceCaseOverviewInfo> result = new Results<PipeMaintenanceCaseOverviewInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            StaticManageOper oper = new StaticManageOper();
            // The filter set is the pipe detail set without eventType or assess: station, sort,
            // flowName and timely only.
            result.getMe = oper.GetFacilitieListInfoWithPaging(pSize, pIndex, sortFields, direction, dateFrom, dateTo, station, sort, flowName, timely, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            return result;
        }
        #endregion
        #region 管道统计
        /// <summary>
        /// 管道统计（计算总分）
        /// </summary>
        public Results<PipeMangeModel> GetPipeTransforMangeInfo(string dateFrom, string dateTo,
                                                                           string dept)
        {

            string statusCode = "", errMsg = "";
            Results<PipeMangeModel> results = new Results<PipeMangeModel>();


            StaticManageOper oper = new StaticManageOper();
            // Same envelope as the other score queries, but the rows are PipeMangeModel instead of
            // MaintainAssessModel.
            List<PipeMangeModel> list = oper.GetPipeTransforMangeInfo(dateFrom, dateTo, dept, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;

            return results;
        }

        /// <summary>
        /// 管道统计
        /// 查询统计详情列表
        /// </summary>
        public Results<PipeMaintenanceCaseOverviewInfo> GetPipeListInfoWithPaging(string pageSize, string pageIndex,
                       string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string timely)
        {

            Results<PipeMaintenanceCaseOverviewInfo> result = new Results<PipeMaintenanceCaseOverviewInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            StaticManageOper oper = new StaticManageOper();
            // Pages the pipe detail list with the same four filters as
            // GetFacilitieListInfoWithPaging, routed to the pipe method.
            result.getMe = oper.GetPipeListInfoWithPaging(pSize, pIndex, sortFields, direction, dateFrom, dateTo, station, sort, flowName, timely, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            return result;
        }
        #endregion

        #endregion

        #region 管道材料
        /// <summary>
        /// 拉取材料信息（领料中材料）
        /// </summary>
        public Results<MaterialInfo> FetchProcessingMaterial(string caseNo, string flowName, string user)
        {

            Results<MaterialInfo> result = new Results<MaterialInfo>();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // user narrows the rows to one person's in-progress materials for the case and flow;
            // only the status and list come back.
            result.getMe = oper.FetchProcessingMaterial(caseNo, flowName, user, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 拉取材料信息（已完成领料）
        /// </summary>
        public Results<MaterialInfo> FetchReceivedMaterial(string caseNo, string flowName)
        {

            Results<MaterialInfo> result = new Results<MaterialInfo>();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // The same as FetchProcessingMaterial without the user filter, calling the method for
            // already received materials.
            result.getMe = oper.FetchReceivedMaterial(caseNo, flowName, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }


        /// <summary>
        /// 确认材料已领
        /// </summary>
        public Status PostConfirmMaterials(string caseNo, List<MaterialInfo> infos, string state = "已领料")
        {

            Status sts = new Status();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // The whole infos list goes to ConfirmMaterials in one call together with state. State
            // has a default value for direct C# callers, and the method returns only the status.
            oper.ConfirmMaterials(caseNo, infos, state, out sCode, out errMsg);

            sts.statusCode = sCode;
            sts.errMsg = errMsg;

            return sts;
        }

        /// <summary>
        /// 拉取材料信息（领料材料库）
        /// </summary>
        public Results<MaterialInfo> FetchMaterialKu()
        {

            Results<MaterialInfo> result = new Results<MaterialInfo>();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // Takes no filters, so the operation returns its complete material list with the
            // status.
            result.getMe = oper.FetchMaterialKu(out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            return result;
        }

        /// <summary>
        /// 拉取材料台账
        /// </summary>
        public Results<MaterialInfo> FetchUsedMaterials(string caseNo, string flowName)
        {

            Results<MaterialInfo> result = new Results<MaterialInfo>();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // Keyed by case and flow like FetchReceivedMaterial, but this returns the
            // used-material rows.
            result.getMe = oper.FetchUsedMaterials(caseNo, flowName, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }


        /// <summary>
        /// 增加材料信息
        /// </summary>
        public Status PostMaterials(string caseNo, MaterialInfo m)
        {

            Status sts = new Status();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // Only the status comes back; the caller learns nothing about the stored row except
            // whether statusCode and errMsg report a problem.
            oper.PostMaterials(caseNo, m, out sCode, out errMsg);

            sts.statusCode = sCode;
            sts.errMsg = errMsg;

            return sts;
        }

        /// <summary>
        /// 获取字典表中字段值
        /// </summary>
        public Results<string> GetFieldValueFromTable(string flowName, string fieldName)
        {
            string sCode = "", errMsg = "";

            Results<string> result = new Results<string>();


            MaterialOper oper = new MaterialOper();
            // The values of fieldName for flowName come back as plain strings, in the order the
            // operation returns them.
            List<string> list = oper.GetFieldValueFromTable(flowName, fieldName, out sCode, out errMsg);


            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            result.getMe = list;

            return result;

        }


        /// <summary>
        /// 管道 附属 材料统计 获取材料台账
        /// </summary>
        public Results<MaterialInfo> FetchUsedMaterialsWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string flowName, string dateFrom, string dateTo, string type,
                                                                  string texture, string spec, string num, string supplyMode, string eventInfo, string leakageArea, string firm, string pipeSizeMin, string pipeSizeMax,
                                                                  string maintenanceType, string team)
        {
            //分页
            Results<MaterialInfo> result = new Results<MaterialInfo>();
            string sCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            MaterialOper oper = new MaterialOper();
            // Nineteen filters follow the paging pair. The count fills totalRcdNum and the parsed
            // index fills currentPageIndex, as in the other paged queries.
            result.getMe = oper.FetchUsedMaterialsWithPaging(pSize, pIndex, sortFields, direction, flowName, dateFrom, dateTo, type, texture, spec, num, supplyMode, eventInfo, leakageArea, firm, pipeSizeMin, pipeSizeMax, maintenanceType, team, out iCount, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;
            return result;


        }


        /// <summary>
        ///材料统计 导出材料台账
        /// </summary>
        public Results<string> ExportUsedMaterialsInfo(string sortFields, string direction, string flowName, string dateFrom, string dateTo, string type,
                                                                  string texture, string spec, string num, string supplyMode, string eventInfo, string leakageArea, string firm, string pipeSizeMin, string pipeSizeMax,
                                                                  string maintenanceType, string flag, string team)
        {
            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // Takes the same filters as FetchUsedMaterialsWithPaging without paging, plus flag,
            // which only the operation interprets.
            result.getMe = oper.ExportUsedMaterialsInfo(sortFields, direction, flowName, dateFrom, dateTo, type, texture, spec, num, supplyMode, eventInfo, leakageArea, firm, pipeSizeMin, pipeSizeMax, maintenanceType, flag, team, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            return result;


        }


        /// <summary>
        /// 领退料事件处理
        /// </summary>
        public Status PostGetOrBackMaterials(string flowName, string eventID, List<MaterialInfo> infos)
        {

            Status sts = new Status();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // Takes the whole list for one event in one call and reports back only the status.
            oper.PostGetOrBackMaterials(flowName, eventID, infos, out sCode, out errMsg);

            sts.statusCode = sCode;
            sts.errMsg = errMsg;

            return sts;
        }

        /// <summary>
        /// 领退料关单
        /// </summary>
        public Status closeMaterialsList(string flowName, string eventID, List<MaterialInfo> infos, string userID)
        {

            Status sts = new Status();
            string sCode = "0000", errMsg = "";

            MaterialOper oper = new MaterialOper();
            // Like PostGetOrBackMaterials, but it also passes userID and calls the close method of
            // the operation.
            oper.closeMaterialsList(flowName, eventID, infos, userID, out sCode, out errMsg);

            sts.statusCode = sCode;
            sts.errMsg = errMsg;

            return sts;
        }
        #endregion

        #region 暗漏
        /// <summary>
        /// 暗漏
        /// 查询暗漏工单台账信息
        /// </summary>
        public Results<leakDetectInfo> GetDarkLeakDetectionAccountList(string pageSize, string pageIndex, string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
          string faultType, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string leakDepartment, string taskInfo)
        {

            Results<leakDetectInfo> result = new Results<leakDetectInfo>();
            string sCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);


            DarkLeakManageOper oper = new DarkLeakManageOper();
            // The list is kept in a local first and assigned to getMe after the status fields are
            // set; the order has no effect on the result.
            List<leakDetectInfo> list = oper.GetDarkLeakDetectionAccountList(pSize, pIndex, sortFields, direction, year, month, dateFrom, dateTo, faultType, pipeSizeMin, pipeSizeMax, maintenanceType, leakDepartment, taskInfo, out iCount, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            result.getMe = list;
            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;
            return result;
        }

        /// <summary>
        /// 暗漏
        /// 导出暗漏工单台账信息
        /// </summary>
        public Results<leakDetectInfo> ExportDarkLeakDetectionAccountList(string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
          string faultType, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string leakDepartment, string taskInfo)
        {

            Results<leakDetectInfo> result = new Results<leakDetectInfo>();
            string sCode = "0000", errMsg = "";
            DarkLeakManageOper oper = new DarkLeakManageOper();
            // Same filters as GetDarkLeakDetectionAccountList minus the paging pair; no count or
            // index is reported.
            result.getMe = oper.ExportDarkLeakDetectionAccountList(sortFields, direction, year, month, dateFrom, dateTo, faultType, pipeSizeMin, pipeSizeMax, maintenanceType, leakDepartment, taskInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            return result;

        }

        /// <summary>
        /// 暗漏
        /// 查询管理统计-暗漏台账信息
        /// </summary>
        public Results<MaintenanceAccountInfo> GetMaintenanceAccountList(string pageSize, string pageIndex, string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
                                                                       string department, string subDepart, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string team,
                                                                       string eventInfo)
        {

            Results<MaintenanceAccountInfo> result = new Results<MaintenanceAccountInfo>();
            string sCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // department and subDepart both pass through; GetSubdepartments below supplies the
            // values a client can offer for subDepart.
            List<MaintenanceAccountInfo> list = oper.GetMaintenanceAccountList(pSize, pIndex, sortFields, direction, year, month, dateFrom, dateTo,
                       department, subDepart, pipeSizeMin, pipeSizeMax, maintenanceType, team, eventInfo, out iCount, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            result.getMe = list;
            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;
            return result;
        }


        /// <summary>
        /// 暗漏
        /// 导出管理统计-暗漏台账信息
        /// </summary>
        public Results<MaintenanceAccountDetailInfo> ExportMaintenanceAccountList(string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
                                                                                  string department, string subDepart, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string team,
                                                                                  string eventInfo)
        {

            Results<MaintenanceAccountDetailInfo> result = new Results<MaintenanceAccountDetailInfo>();
            string sCode = "", errMsg = "";
            DarkLeakManageOper oper = new DarkLeakManageOper();
            // The same filters as GetMaintenanceAccountList, returning every detail row with no
            // paging fields.
            List<MaintenanceAccountDetailInfo> list = oper.ExportMaintenanceAccountList(sortFields, direction, year, month, dateFrom, dateTo, department, subDepart,
                         pipeSizeMin, pipeSizeMax, maintenanceType, team, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 暗漏管理
        /// 查询次级部门列表
        /// </summary>
        public Results<string> GetSubdepartments(string department)
        {
            string sCode = "", errMsg = "";

            Results<string> result = new Results<string>();

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // Returns the sub-department names for one department as plain strings.
            List<string> list = oper.GetSubdepartments(department, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }
        #endregion

        #region 暗漏维修事件

        /// <summary>
        /// 暗漏维修事件
        /// 查询暗漏维修事件台账信息
        /// </summary>
        public Results<WaterLeakCaseOverviewInfo> GetWaterLeakCaseListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string reportDateFrom, string reportDateTo,
                                                                             string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo, string fillDateFrom, string fillDateTo, string caseStatus, string caseState,
                                                                             string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin,
                                                                             string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo, string isWork)
        {

            Results<WaterLeakCaseOverviewInfo> result = new Results<WaterLeakCaseOverviewInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // The filter list ends with isWork, which the matching export methods below do not
            // take.
            result.getMe = oper.GetWaterLeakCaseListWithPaging(pSize, pIndex, sortFields, direction, reportDateFrom, reportDateTo,
                                                                           finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus, caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin,
                                                                    pipeDiameterMax, material, leakageArea, attachmentTeam, eventInfo, isWork, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }



        /// <summary>
        /// 暗漏维修事件
        /// 导出暗漏维修事件台账信息
        /// </summary>
        public Results<string> ExportWaterLeakCaseListInfo(string sortFields, string direction, string reportDateFrom, string reportDateTo, string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo,
                                     string fillDateFrom, string fillDateTo, string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin,
                                     string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";
            DarkLeakManageOper oper = new DarkLeakManageOper();
            // Mirrors GetWaterLeakCaseListWithPaging without the paging pair and without isWork.
            result.getMe = oper.ExportWaterLeakCaseListInfo(sortFields, direction, reportDateFrom, reportDateTo,
                                                                           finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus, caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin,
                                                                    pipeDiameterMax, material, leakageArea, attachmentTeam, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 暗漏维修事件
        /// 导出暗漏维修事件台账信息
        /// </summary>
        public Results<string> ExportWaterLeakWorkSheetListInfo(string sortFields, string direction, string reportDateFrom, string reportDateTo, string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo,
                                     string fillDateFrom, string fillDateTo, string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin,
                                     string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";
            DarkLeakManageOper oper = new DarkLeakManageOper();
            // The same filters and envelope as ExportWaterLeakCaseListInfo; only the operation
            // method differs.
            result.getMe = oper.ExportWaterLeakWorkSheetListInfo(sortFields, direction, reportDateFrom, reportDateTo,
                                                                           finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus, caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin,
                                                                    pipeDiameterMax, material, leakageArea, attachmentTeam, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion


        #region 暗漏数据统计
        /// <summary>
        /// 暗漏数据统计
        /// 查询暗漏数据统计台账信息（意向交办数量统计）
        /// </summary>
        public Results<EventItemState> GetWaterLeakCaseListStateNum(string reportDateFrom, string reportDateTo, string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo,
                                                                      string fillDateFrom, string fillDateTo, string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin,
                                                                    string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo, string isWork)
        {
            Results<EventItemState> result = new Results<EventItemState>();

            string sCode = "", errMsg = "";

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // The same filters as GetWaterLeakCaseListWithPaging, including isWork, but with no
            // sort or paging. The EventItemState rows are returned as the operation builds them.
            List<EventItemState> list = oper.GetWaterLeakCaseListStateNum(reportDateFrom, reportDateTo,
                                                                           finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus, caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin,
                                                                    pipeDiameterMax, material, leakageArea, attachmentTeam, eventInfo, isWork, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.getMe = list;

            return result;
        }

        /// <summary>
        /// 暗漏数据统计
        /// 查询暗漏数据统计台账信息
        /// </summary>
        public Results<EventOrderStatisticSumInfo> GetEventOrderStatisticReport(string dateFrom, string dateTo, string leakageArea, string leakageUnit)
        {
            Results<EventOrderStatisticSumInfo> result = new Results<EventOrderStatisticSumInfo>();

            string sCode = "", errMsg = "";

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // Four filters only, and the summary rows are returned whole.
            List<EventOrderStatisticSumInfo> list = oper.GetEventOrderStatisticReport(dateFrom, dateTo, leakageArea, leakageUnit, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.getMe = list;

            return result;
        }

        /// <summary>
        /// 暗漏数据统计
        /// 导出暗漏数据统计台账信息
        /// </summary>
        public Results<string> GetEventOrderStatisticReportExportUrl(string dateFrom, string dateTo, string leakageArea, string leakageUnit)
        {
            Results<string> result = new Results<string>();

            string sCode = "", errMsg = "";

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // Takes the same four filters as GetEventOrderStatisticReport, and the operation's
            // string list is passed through as getMe.
            result.getMe = oper.GetEventOrderStatisticReportExportUrl(dateFrom, dateTo, leakageArea, leakageUnit, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 暗漏数据统计
        /// 查询暗漏数据统计台账详细信息
        /// </summary>
        public Results<WaterLeakCaseOverviewInfo> GetEventOrderStatisticDatailInfo(string param, string dateFrom, string dateTo, string leakageArea, string leakageUnit)
        {
            Results<WaterLeakCaseOverviewInfo> result = new Results<WaterLeakCaseOverviewInfo>();

            string sCode = "", errMsg = "";

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // param goes first and is interpreted only by the operation. The other four filters
            // match the summary query, so a caller can pass the same values it used for the
            // summary.
            List<WaterLeakCaseOverviewInfo> list = oper.GetEventOrderStatisticDatailInfo(param, dateFrom, dateTo, leakageArea, leakageUnit, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.getMe = list;

            return result;
        }

        /// <summary>
        /// 暗漏数据统计
        /// 导出暗漏数据统计台账详细信息
        /// </summary>
        public Results<string> GetEventOrderStatisticDatailInfoExportUrl(string param, string dateFrom, string dateTo, string leakageArea, string leakageUnit)
        {
            Results<string> result = new Results<string>();

            string sCode = "", errMsg = "";

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // The export counterpart of GetEventOrderStatisticDatailInfo, with the same five
            // arguments.
            result.getMe = oper.GetEventOrderStatisticDatailInfoExportUrl(param, dateFrom, dateTo, leakageArea, leakageUnit, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion


        #region 闸门
        /// <summary>
        /// 闸门
        /// 查询闸门操作台账信息
        /// </summary>
        public Results<GateInfo> GetGateOperationAccountList(string pageSize, string pageIndex, string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
          string dateFrom1, string dateTo1, string dateFrom2, string dateTo2, string infoSource, string operationType, string operationReason, string gateSizeMin, string gateSizeMax,
                                                               string department, string gateType, string faultType, string eventInfo)
        {

            Results<GateInfo> result = new Results<GateInfo>();
            string sCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            GateManageOper oper = new GateManageOper();
            // Three date ranges and the gate filters go through; count and index are echoed as in
            // the other paged queries.
            result.getMe = oper.GetGateOperationAccountList(pSize, pIndex, sortFields, direction, year, month, dateFrom, dateTo,
                dateFrom1, dateTo1, dateFrom2, dateTo2, infoSource, operationType, operationReason, gateSizeMin, gateSizeMax, department, gateType, faultType, eventInfo,
                out iCount, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;
            return result;
        }

        /// <summary>
        /// 闸门
        /// 导出闸门操作台账信息
        /// </summary>
        public Results<GateInfo> ExportGateOperationAccountList(string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
          string dateFrom1, string dateTo1, string dateFrom2, string dateTo2, string infoSource, string operationType, string operationReason, string gateSizeMin, string gateSizeMax,
                                                               string department, string gateType, string faultType, string eventInfo)
        {

            Results<GateInfo> result = new Results<GateInfo>();
            string sCode = "", errMsg = "";

            GateManageOper oper = new GateManageOper();
            // Same filters as GetGateOperationAccountList without paging; the rows are GateInfo,
            // as in the paged query.
            result.getMe = oper.ExportGateOperationAccountList(sortFields, direction, year, month, dateFrom, dateTo,
                dateFrom1, dateTo1, dateFrom2, dateTo2, infoSource, operationType, operationReason, gateSizeMin, gateSizeMax, department, gateType, faultType, eventInfo,
                out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// CodeConvertInfo_DQ and CodeConvertInfo both call CodeConvertInfo2 with the same time
        /// range and differ only in the view name passed as the third argument. The returned string
        /// comes straight from that method, with no status envelope.
        /// </summary>
        public string CodeConvertInfo_DQ(string startTime, string endTime)
        {
            StaticManageOper oper = new StaticManageOper();
            return oper.CodeConvertInfo2(startTime, endTime, "V_WHZD_SZGWGCGD_DQ");
        }

        /// <summary>
        /// Same as CodeConvertInfo_DQ, but it passes the view name without the _DQ suffix.
        /// </summary>
        public string CodeConvertInfo(string startTime, string endTime)
        {
            StaticManageOper oper = new StaticManageOper();
            return oper.CodeConvertInfo2(startTime, endTime, "V_WHZD_SZGWGCGD");
        }

        /// <summary>
        /// Returns the string produced by the gate method of StaticManageOper for the given time
        /// range.
        /// </summary>
        public string GatesCodeConvertInfo(string startTime, string endTime)
        {
            StaticManageOper oper = new StaticManageOper();
            return oper.GatesCodeConvertInfo(startTime, endTime);
        }

        /// <summary>
        /// Takes no arguments and returns whatever string StaticManageOper.deleteLateCase produces;
        /// there is no status envelope.
        /// </summary>
        public string deleteLateCase()
        {
            StaticManageOper oper = new StaticManageOper();
            return oper.deleteLateCase();
        }
        #endregion

        #region 闸门工单
        /// <summary>
        /// 闸门工单
        /// 查询闸门工单台账信息
        /// </summary>
        public Results<GateCaseOverviewInfo> GetGateCaseListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string fillDateFrom, string fillDateTo, string dispatchDateFrom, string dispatchDateTo,
            string checkDateFrom, string checkDateTo, string operateDateFrom, string operateDateTo, string caseStatus, string flowName, string caseState, string responsibleDepart, string faultType, string infoSource, string gateState, string gateType, string operateReason,
            string operateType, string gateDiameterMin, string gateDiameterMax, string eventInfo)
        {

            Results<GateCaseOverviewInfo> result = new Results<GateCaseOverviewInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            GateManageOper oper = new GateManageOper();
            // Four date ranges and the gate filters pass in parameter order; flowName is among
            // them, so one call can cover a single gate flow.
            result.getMe = oper.GetGateCaseListWithPaging(pSize, pIndex, sortFields, direction, fillDateFrom, fillDateTo, dispatchDateFrom, dispatchDateTo,
            checkDateFrom, checkDateTo, operateDateFrom, operateDateTo, caseStatus, flowName, caseState, responsibleDepart, faultType, infoSource, gateState, gateType, operateReason,
            operateType, gateDiameterMin, gateDiameterMax, eventInfo, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 闸门工单
        /// 导出闸门工单台账信息
        /// </summary>
        public Results<string> ExportGateCaseListInfo(string sortFields, string direction, string fillDateFrom, string fillDateTo, string dispatchDateFrom, string dispatchDateTo,
            string checkDateFrom, string checkDateTo, string operateDateFrom, string operateDateTo, string caseStatus, string flowName, string caseState, string responsibleDepart,
            string faultType, string infoSource, string gateState, string gateType, string operateReason,
            string operateType, string gateDiameterMin, string gateDiameterMax, string eventInfo)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";

            GateManageOper oper = new GateManageOper();
            // The same filters as GetGateCaseListWithPaging without paging; getMe holds the
            // strings the export returns.
            result.getMe = oper.ExportGateCaseListInfo(sortFields, direction, fillDateFrom, fillDateTo, dispatchDateFrom, dispatchDateTo,
            checkDateFrom, checkDateTo, operateDateFrom, operateDateTo, caseStatus, flowName, caseState, responsibleDepart, faultType, infoSource, gateState, gateType, operateReason,
            operateType, gateDiameterMin, gateDiameterMax, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 闸门工单
        /// 导出闸门工单台账信息
        /// </summary>
        public Results<string> ExportGateWorkSheetListInfo(string sortFields, string direction, string fillDateFrom, string fillDateTo, string dispatchDateFrom, string dispatchDateTo,
            string checkDateFrom, string checkDateTo, string operateDateFrom, string operateDateTo, string caseStatus, string flowName, string caseState, string responsibleDepart,
            string faultType, string infoSource, string gateState, string gateType, string operateReason,
            string operateType, string gateDiameterMin, string gateDiameterMax, string eventInfo)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";

            GateManageOper oper = new GateManageOper();
            // Same arguments as ExportGateCaseListInfo, routed to the work sheet export of the
            // operation.
            result.getMe = oper.ExportGateWorkSheetListInfo(sortFields, direction, fillDateFrom, fillDateTo, dispatchDateFrom, dispatchDateTo,
            checkDateFrom, checkDateTo, operateDateFrom, operateDateTo, caseStatus, flowName, caseState, responsibleDepart, faultType, infoSource, gateState, gateType, operateReason,
            operateType, gateDiameterMin, gateDiameterMax, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        #endregion


        #region 闸门事件
        /// <summary>
        /// 闸门工单
        /// 查询闸门事件台账信息
        /// </summary>
        public Results<GateOperationRecord> GetGateOperationRecordWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo,
            string gateType, string gateStatus, string gateDiameterMax, string gateDiameterMin, string operateReason, string operateType, string faultType, string eventInfo, string reportDepart, string isSynSuccess)
        {

            Results<GateOperationRecord> result = new Results<GateOperationRecord>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            GateManageOper oper = new GateManageOper();
            // gateDiameterMax comes before gateDiameterMin in both this signature and the call,
            // the reverse of the Min then Max order used by the other queries. Keep that in mind
            // when adding callers.
            result.getMe = oper.GetGateOperationRecordWithPaging(pSize, pIndex, sortFields, direction, dateFrom, dateTo,
                gateType, gateStatus, gateDiameterMax, gateDiameterMin, operateReason, operateType, faultType, eventInfo, reportDepart, isSynSuccess, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 闸门工单
        /// 导出闸门事件台账信息
        /// </summary>
        public Results<string> ExportGateOperationRecord(string dateFrom, string dateTo, string gateType, string gateStatus, string gateDiameterMax, string gateDiameterMin, string operateReason,
                                          string operateType, string faultType, string eventInfo, string reportDepart, string isSynSuccess)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";

            GateManageOper oper = new GateManageOper();
            // Also takes no sortFields or direction, unlike the other exports, so the row order is
            // fixed by the operation.
            result.getMe = oper.ExportGateOperationRecord(dateFrom, dateTo,
                gateType, gateStatus, gateDiameterMax, gateDiameterMin, operateReason, operateType, faultType, eventInfo, reportDepart, isSynSuccess, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion


        #region 附属设施工单
        /// <summary>
        /// 获取工单设施列表
        /// </summary>
        public Results<AttachmentInfo> FetchAttachmentList(string sortFields, string direction, string deviceType, string content, string pipeSize, string department, string dateFrom, string dateTo, string trainSet)
        {

            Results<AttachmentInfo> result = new Results<AttachmentInfo>();
            string sCode = "0000", errMsg = "";

            AttachmentOper oper = new AttachmentOper();
            // No paging: every matching facility row comes back, sorted by sortFields and
            // direction.
            result.getMe = oper.FetchAttachmentList(sortFields, direction, deviceType, content, pipeSize, department, dateFrom, dateTo, trainSet, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 打包挖机
        /// </summary>
        public Status TakePakagewithRecords(AttachmentPakageInfo info)
        {

            Status sts = new Status();
            string sCode = "", errMsg = "";


            AttachmentOper oper = new AttachmentOper();
            // Returns only the status; info is passed whole to the operation.
            oper.TakePakagewithRecords(info, out sCode, out errMsg);

            sts.statusCode = sCode;
            sts.errMsg = errMsg;

            return sts;
        }
        #endregion

        #region 附属设施施工预算台账
        /// <summary>
        /// 附属设施施工预算工单台账
        /// </summary>
        public Results<AttachmentBudgetInfo> GetBudgetAttachmentListInfoWithPage(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseState, string taskInfo)
        {
            string sCode = "", errMsg = "";
            Results<AttachmentBudgetInfo> result = new Results<AttachmentBudgetInfo>();

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            AttachmentOper oper = new AttachmentOper();

            // The paging pair and four filters go through, and count and index are echoed.
            result.getMe = oper.GetBudgetAttachmentListInfoWithPage(pSize, pIndex, sortFields, direction, dateFrom, dateTo, caseState, taskInfo,
                out iCount, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;
            return result;
        }

        #endregion

        #region 附属设施工单
        /// <summary>
        /// 获取附属设施列表
        /// </summary>
        public Results<AttachmentInfo> GetAttachmentListInfo(string caseNo)
        {

            Results<AttachmentInfo> result = new Results<AttachmentInfo>();
            string sCode = "0000", errMsg = "";

            AttachmentOper oper = new AttachmentOper();
            // Keyed by one case number, so there is no paging or sorting.
            result.getMe = oper.GetAttachmentListInfo(caseNo, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 导出封面
        /// </summary>
        public Results<string> ExportCoverInfo(string caseNo)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";

            AttachmentOper oper = new AttachmentOper();
            // Returns the strings the operation builds for one case's cover export.
            result.getMe = oper.ExportCoverInfo(caseNo, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 导出附属设施工单台账
        /// </summary>
        public Results<AttachmentAccountDetail> ExportAttachmentAccountList(string caseNo)
        {

            Results<AttachmentAccountDetail> result = new Results<AttachmentAccountDetail>();
            string sCode = "0000", errMsg = "";

            AttachmentOper oper = new AttachmentOper();
            // One case's detail rows are returned whole, typed AttachmentAccountDetail.
            result.getMe = oper.ExportAttachmentAccountList(caseNo, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 获取打包设施列表
        /// </summary>
        public Results<AttachmentInfo> GetAttachmentPakageListInfo(string caseNo)
        {

            Results<AttachmentInfo> result = new Results<AttachmentInfo>();
            string sCode = "0000", errMsg = "";

            AttachmentOper oper = new AttachmentOper();
            // Same key as GetAttachmentListInfo, routed to the package list method.
            result.getMe = oper.GetAttachmentPakageListInfo(caseNo, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion


        #region 附属设施材料台账
        /// <summary>
        /// 分页--材料统计 获取材料台账
        /// </summary>
        public Results<MaterialInfo> FetchAttachmentUsedMaterials(string pageSize, string pageIndex, string sortFields, string direction, string flowName, string dateFrom,
                                                                   string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string firm,
                                                                   string dealStation, string maintenanceContent, string pipeSizeMin, string pipeSizeMax)
        {
            Results<MaterialInfo> results = new Results<MaterialInfo>();
            string statusCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            AttachmentOper oper = new AttachmentOper();
            // Eighteen filters follow the paging pair. flowName is in the list here, but
            // ExportAttachmentMaterialsInfo below does not take it.
            results.getMe = oper.FetchAttachmentUsedMaterials(pSize, pIndex, sortFields, direction, flowName, dateFrom, dateTo, type, texture, spec, num, supplyMode,
                                                              eventInfo, firm, dealStation, maintenanceContent, pipeSizeMin, pipeSizeMax, out iCount, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pIndex;
            results.totalRcdNum = iCount;
            return results;
        }


        /// <summary>
        /// 附属设施导出材料台账信息
        /// </summary>
        public Results<string> ExportAttachmentMaterialsInfo(string sortFields, string direction, string dateFrom, string dateTo, string type, string texture,
                       string spec, string num, string supplyMode, string eventInfo, string firm, string dealStation, string maintenanceContent, string pipeSizeMin, string pipeSizeMax)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";
            AttachmentOper oper = new AttachmentOper();
            // The export counterpart of FetchAttachmentUsedMaterials, with no flowName and no
            // paging.
            result.getMe = oper.ExportAttachmentMaterialsInfo(sortFields, direction, dateFrom, dateTo, type, texture, spec, num, supplyMode, eventInfo, firm, dealStation, maintenanceContent, pipeSizeMin, pipeSizeMax, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            return result;

        }





        #endregion

        #region 局部修正

        #region 事件

        /// <summary>
        ///局部修正 查询在办箱
        /// </summary>
        public Results<ModificationCaseItem> GetEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string flowName, string flowNodeName,
                                                 string eventInfo, string dateFrom, string dateTo, string modifyReason, string department)
        {

            Results<ModificationCaseItem> results = new Results<ModificationCaseItem>();
            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PartialModificationOper oper = new PartialModificationOper();
            // userID scopes the doing box to one user; the rest of the filters pass in parameter
            // order.
            results.getMe = oper.GetCurrentUserDoingBox(userID, pSize, pIndex, sortFields, direction, sysType, flowName, flowNodeName, eventInfo, dateFrom, dateTo, modifyReason, department,
                                                 out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 管道
        /// 导出在办箱
        /// </summary>
        public Results<string> ExportEventDoingBoxInfo(string userID, string sysType, string flowName, string flowNodeName,
                                               string eventInfo, string dateFrom, string dateTo, string modifyReason, string department)
        {

            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";
            PartialModificationOper oper = new PartialModificationOper();
            // Same filters as GetEventDoingBox without sort or paging, so the operation fixes the
            // row order.
            result.getMe = oper.ExportEventDoingBoxInfo(userID, sysType, flowName, flowNodeName, eventInfo, dateFrom, dateTo, modifyReason, department, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;

        }

        /// <summary>
        /// 局部修正管理
        /// 获取工单台账数据
        /// </summary>
        public Results<ModificationCaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string dateFrom, string dateTo,
                                             string department, string modifyReason, string eventInfo, string flowName, string flowNodeName)
        {

            Results<ModificationCaseItem> results = new Results<ModificationCaseItem>();
            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PartialModificationOper oper = new PartialModificationOper();
            // Not scoped to a user: every case matching the filters is counted in iCount.
            results.getMe = oper.GetCaseOverviewBoxWithPaging(pSize, pIndex, sortFields, direction, sysType, dateFrom, dateTo, department, modifyReason, eventInfo, flowName, flowNodeName, out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 管道
        /// 导出工单台账
        /// </summary>
        public Results<string> ExportCaseOverviewBoxList(string sortFields, string direction, string sysType, string dateFrom, string dateTo, string department,
                                                        string modifyReason, string eventInfo, string flowName, string flowNodeName)
        {
            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";

            PartialModificationOper oper = new PartialModificationOper();
            // The export counterpart of GetCaseOverviewBoxWithPaging, with sort kept and paging
            // dropped.
            result.getMe = oper.ExportCaseOverviewBoxList(sortFields, direction, sysType, dateFrom, dateTo, department, modifyReason, eventInfo, flowName, flowNodeName, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 局部修正 已办箱查询
        /// </summary>
        public Results<ModificationCaseItem> GetProjectBudgetDocumentListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string dateFrom, string dateTo, string department,
                                                      string modifyReason, string eventInfo)
        {
            Results<ModificationCaseItem> results = new Results<ModificationCaseItem>();

            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PartialModificationOper oper = new PartialModificationOper();
            // Calls the budget document method of PartialModificationOper with ten filters and the
            // paging pair.
            results.getMe = oper.GetProjectBudgetDocumentListWithPaging(pSize, pIndex, sortFields, direction, sysType, dateFrom, dateTo, department, modifyReason, eventInfo, out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        ///<summary>
        ///局部修正 查询台账
        ///</summary>
        public Results<PartialModificationAccountInfo> GetPartialModificationAccountList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo,
               string appDepart, string conDepart, string projectType, string eventInfo)
        {

            Results<PartialModificationAccountInfo> results = new Results<PartialModificationAccountInfo>();
            string statusCode = "0000", errMsg = "";

            //分页
            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PartialModificationOper oper = new PartialModificationOper();
            // The list is held in a local and assigned after the status; count and index are
            // echoed last.
            List<PartialModificationAccountInfo> list = oper.GetPartialModificationAccountList(pSize, pIndex, sortFields, direction, dateFrom, dateTo,
                                                  appDepart, conDepart, projectType, eventInfo, out iCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            results.getMe = list;
            results.currentPageIndex = pIndex;
            results.totalRcdNum = iCount;
            return results;
        }

        ///<summary>
        ///局部修正 查询材料信息
        ///</summary>
        public Results<PartialModifyMaterialsInfo> GetPartialModificationMaterialsInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string dateFrom1,
                                                                                      string dateTo1, string type, string eventInfo)
        {

            Results<PartialModifyMaterialsInfo> results = new Results<PartialModifyMaterialsInfo>();
            string statusCode = "", errMsg = "";

            //分页
            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PartialModificationOper oper = new PartialModificationOper();
            // Two date ranges plus type and eventInfo; count and index are echoed.
            results.getMe = oper.GetPartialModificationMaterialsInfo(pSize, pIndex, sortFields, direction, dateFrom, dateTo, dateFrom1, dateTo1, type, eventInfo, out iCount, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pIndex;
            results.totalRcdNum = iCount;
            return results;
        }

        /// <summary>
        /// 统计台账
        /// 查询统计详情列表
        /// </summary>
        public Results<PtialStatisticModel> GetPtialStatisticMangeInfo(string pageSize, string pageIndex,
                        string sortFields, string direction, string dateFrom, string dateTo, string constructName, string department, string modifyReason, string eventInfo)
        {

            Results<PtialStatisticModel> result = new Results<PtialStatisticModel>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            StaticManageOper oper = new StaticManageOper();
            // Uses StaticManageOper, not PartialModificationOper, so a change to this statistic
            // belongs in that class.
            result.getMe = oper.GetPtialStatisticMangeInfo(pSize, pIndex, sortFields, direction, dateFrom, dateTo, constructName, department, modifyReason, eventInfo, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            return result;
        }

        /// <summary>
        /// 统计台账
        /// 导出统计详情列表
        /// </summary>
        public Results<string> GetPtialStatisticMangeExportInfo(string dateFrom, string dateTo, string constructName,
                                                                 string department, string modifyReason, string eventInfo)
        {

            Results<string> results = new Results<string>();
            string statusCode = "", errMsg = "";

            StaticManageOper oper = new StaticManageOper();
            // Takes the filters of GetPtialStatisticMangeInfo without sort or paging.
            results.getMe = oper.GetPtialStatisticMangeExportInfo(dateFrom, dateTo, constructName, department, modifyReason, eventInfo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        #endregion

        #region 站点

        /// <summary>
        /// Returns the gate history rows recorded for one case number, with no paging.
        /// </summary>
        public Results<GatesHistoryModel> FetchGatesHistoryRecord(string caseNo)
        {

            Results<GatesHistoryModel> result = new Results<GatesHistoryModel>();
            string sCode = "0000", errMsg = "";

            StaticManageOper oper = new StaticManageOper();
            result.getMe = oper.FetchGatesHistoryRecord(caseNo, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        /// <summary>
        /// Stores one GatesHistoryModel through StaticManageOper; only the status comes back, so
        /// the caller cannot see a generated key.
        /// </summary>
        public Status AddGatesHistoryRecord(GatesHistoryModel m)
        {

            Status sts = new Status();
            string sCode = "0000", errMsg = "";

            StaticManageOper oper = new StaticManageOper();
            oper.AddGatesHistoryRecord(m, out sCode, out errMsg);

            sts.statusCode = sCode;
            sts.errMsg = errMsg;

            return sts;
        }

        #endregion
        #endregion
        #region 工作流接口
        /// <summary>
        /// 获取流程移交树
        /// </summary>
        /// <param name="caseInfo">案件实体类</param>
        /// <returns>默认流程移交树</returns>
        public Results<TreeNodeSerializable> GetHandoverTreeForWeb(CaseInfo caseInfo)
        {
            // Only errMsg is copied; say.statusCode keeps whatever value Results starts with, so
            // callers must judge success by errMsg.
            Results<TreeNodeSerializable> result = new Results<TreeNodeSerializable>();
            string strErrMsg = "";

            // The tree is added even if it comes back null, so getMe always holds exactly one
            // element.
            TreeNodeSerializable tree = GetHandoverTree(caseInfo, out strErrMsg);
            result.getMe.Add(tree);
            result.say.errMsg = strErrMsg;

            return result;
        }

        /// <summary>
        /// 获取流程移交树
        /// </summary>
        private TreeNodeSerializable GetHandoverTree(CaseInfo caseInfo, out string errMsg)
        {
            // Takes StepID, Direction and Station out of caseInfo and also passes the whole
            // object. A null caseInfo throws here, before the workflow layer is reached.
            return WorkFlowManageOper.GetHandoverTree(caseInfo.StepID, caseInfo.Direction, caseInfo.Station, caseInfo, out errMsg);
        }


        /// <summary>
        /// 施工事件 根据事件工单号  获取分公司 查勘范围中的所属区域移交节点 的4个人
        /// Gets the area person of gd.
        /// </summary>
        /// <param name="caseNo">The case no.</param>
        public Results<string> GetAreaPersonOfGD(string caseNo)
        {
            Results<string> result = new Results<string>();
            string strErrMsg = "";
            // The workflow layer returns the persons as one string, which becomes the single
            // element of getMe; statusCode is not set.
            string strPersons = WorkFlowManageOper.GetAreaPersonOfGD(caseNo, out strErrMsg);
            result.getMe.Add(strPersons);
            result.say.errMsg = strErrMsg;
            return result;
        }

        /// <summary>
        /// 施工事件 根据事件工单号  删除 工单中不用调查分析的工单节点
        /// Deletes the no self anl case.
        /// </summary>
        /// <param name="caseNo">The case no.</param>
        public Results<string> DelNoSelfANLCase(string caseNo)
        {
            Results<string> result = new Results<string>();
            string strErrMsg = "";
            // As in GetAreaPersonOfGD, the result string is the only element of getMe and only
            // errMsg reports the outcome.
            string strResult = WorkFlowManageOper.DelNoSelfANLCase(caseNo, out strErrMsg);
            result.getMe.Add(strResult);
            result.say.errMsg = strErrMsg;
            return result;
        }
        #endregion

        #region 局部修正工单
        /// <summary>
        /// 拉取工艺信息
        /// </summary>
        public Results<PartialModifyProcessInfo> GetProcessListInfo(string caseNo, string id)
        {

            Results<PartialModifyProcessInfo> result = new Results<PartialModifyProcessInfo>();
            string sCode = "0000", errMsg = "";

            PartialModificationOper oper = new PartialModificationOper();
            // caseNo and id together pick the process rows, and the list is returned whole.
            result.getMe = oper.GetProcessListInfo(caseNo, id, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 拉取打压信息
        /// </summary>
        public Results<WaterPressureTestInfo> GetWaterPressureTestListInfo(string caseNo, string id)
        {

            Results<WaterPressureTestInfo> result = new Results<WaterPressureTestInfo>();
            string sCode = "0000", errMsg = "";

            PartialModificationOper oper = new PartialModificationOper();
            // Same keys as GetProcessListInfo, returning the pressure test rows instead.
            result.getMe = oper.GetWaterPressureTestListInfo(caseNo, id, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion



        #region 局部修正打压管理

        /// <summary>
        /// A paged list of pressure tests filtered by date range and status; the parsed index and
        /// the total count are echoed back.
        /// </summary>
        public Results<WaterPressureTestInfo> GetWaterPressureTestCheckList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string status)
        {
            Results<WaterPressureTestInfo> results = new Results<WaterPressureTestInfo>();
            string sCode = "0000", errMsg = "";

            //分页
            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PartialModificationOper oper = new PartialModificationOper();
            List<WaterPressureTestInfo> list = oper.GetWaterPressureTestCheckList(pSize, pIndex, sortFields, direction, dateFrom, dateTo, status, out iCount, out sCode, out errMsg);
            results.say.statusCode = sCode;
            results.say.errMsg = errMsg;

            results.getMe = list;
            results.currentPageIndex = pIndex;
            results.totalRcdNum = iCount;
            return results;
        }
        #endregion

        #region 附属工单查询
        /// <summary>
        /// 查询全部附属设施施工预算工单台账
        /// </summary>
        public Results<AttachmentBudgetInfo> QueryBudgetAttachmentListInfoWithPage(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string deviceType, string content, string caseState, string department, string eventInfo)
        {
            string sCode = "", errMsg = "";
            Results<AttachmentBudgetInfo> result = new Results<AttachmentBudgetInfo>();

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            AttachmentOper oper = new AttachmentOper();

            // Eleven parameters in all, including the paging pair, pass to the operation, and the
            // paging echo follows.
            result.getMe = oper.QueryBudgetAttachmentListInfoWithPage(pSize, pIndex, sortFields, direction, dateFrom, dateTo, deviceType, content, caseState, department, eventInfo,
                out iCount, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;
            return result;
        }
        #endregion

        #region 抢修工单
        ///<summary>
        ///获取抢修工单详细内容（导出工单记录模板）
        ///</summary>
        public Results<string> GetWorkSheetDetailInfo(string caseNo)
        {
            Results<string> result = new Results<string>();
            string sCode = "0000", errMsg = "";

            PipelineManageOper oper = new PipelineManageOper();
            // Returns the strings PipelineManageOper builds for one work sheet.
            result.getMe = oper.GetWorkSheetDetailInfo(caseNo, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        ///<summary>
        ///获取抢修工单详细内容（导出工单记录模板）
        ///</summary>
        public Results<string> GetWaterLeakWorkSheetDetailInfo(string caseNo)
        {
            Results<string> result = new Results<string>();
            string sCode = "0000", errMsg = "";

            DarkLeakManageOper oper = new DarkLeakManageOper();
            // The leak counterpart of GetWorkSheetDetailInfo, routed to DarkLeakManageOper.
            result.getMe = oper.GetWaterLeakWorkSheetDetailInfo(caseNo, out sCode, out errMsg);

            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion


        #region 施工事件
        /// <summary>
        /// 施工事件
        /// 查询在办箱
        /// </summary>
        public Results<PipeCaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState,
                                                 string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isHandback)
        {

            Results<PipeCaseItem> results = new Results<PipeCaseItem>();
            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PipelineManageOper oper = new PipelineManageOper();
            // isReaded and isHandback come last, after the dates, and pass through as strings.
            results.getMe = oper.GetCurrentUserDoingBox(userID, pSize, pIndex, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo,
                 isReaded, isHandback, out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 施工事件
        /// 查询在办箱
        /// </summary>
        public Results<CaseItem_JN> DarkLeakStardEventDoingBoxForJN(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState,
                                                 string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string dateFrom1, string dateTo1, string isReaded, string isHandback,
                                                 string facilityType, string trainSet)
        {

            Results<CaseItem_JN> results = new Results<CaseItem_JN>();
            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            DarkLeakManageOper oper = new DarkLeakManageOper();
            // Adds a second date range, facilityType and trainSet to the filters of
            // GetStardEventDoingBox and routes them to DarkLeakManageOper.
            results.getMe = oper.GetDarkLeakCurrentUserDoingBox(userID, pSize, pIndex, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo, dateFrom1, dateTo1,
                 isReaded, isHandback, facilityType, trainSet, out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }


        /// <summary>
        /// 管道事件
        /// 查询工单台账
        /// </summary>

        public Results<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetailWithPaging(string pageSize, string pageIndex,
            string sortFields, string direction, string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo, string leakageReason, string eventInfo, string GISNo, string GISLayer)
        {

            Results<DarkLeakAndGateDetailInfo> result = new Results<DarkLeakAndGateDetailInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            DarkLeakAndGateStaticManageOper oper = new DarkLeakAndGateStaticManageOper();
            // GISNo and GISLayer narrow the rows to one map feature when given.
            result.getMe = oper.GetDarkLeakAndGateDetailWithPaging(pSize, pIndex, sortFields, direction, fillDateFrom, fillDateTo, finishDateFrom, finishDateTo, leakageReason, eventInfo,
                GISNo, GISLayer, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 暗漏维修大业
        /// 导出分析报告
        /// </summary>
        public Results<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetail(string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo,
            string leakageReason, string eventInfo, string GISNo, string GISLayer)
        {

            Results<DarkLeakAndGateDetailInfo> result = new Results<DarkLeakAndGateDetailInfo>();
            string sCode = "0000", errMsg = "";

            DarkLeakAndGateStaticManageOper oper = new DarkLeakAndGateStaticManageOper();
            // Same filters as GetDarkLeakAndGateDetailWithPaging without sort or paging, returning
            // every detail row.
            result.getMe = oper.GetDarkLeakAndGateDetail(fillDateFrom, fillDateTo, finishDateFrom, finishDateTo, leakageReason, eventInfo,
                 GISNo, GISLayer, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 管道事件
        /// 查询工单台账
        /// </summary>
        public Results<DarkLeakAndGateMaintanceInfo> GetDarkLeakAndGateMaintanceWithPaging(string pageSize, string pageIndex,
            string sortFields, string direction, string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo, string leakageReason, string maintanceTimes, string eventInfo)
        {

            Results<DarkLeakAndGateMaintanceInfo> result = new Results<DarkLeakAndGateMaintanceInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            DarkLeakAndGateStaticManageOper oper = new DarkLeakAndGateStaticManageOper();
            // maintanceTimes passes through as a string; count and index are echoed.
            result.getMe = oper.GetDarkLeakAndGateMaintanceWithPaging(pSize, pIndex, sortFields, direction, fillDateFrom, fillDateTo, finishDateFrom, finishDateTo, leakageReason, maintanceTimes, eventInfo,
                out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        ///<summary>
        ///查询漏失原因列表
        ///</summary>
        public Results<string> GetleakageReasonList()
        {

            Results<string> result = new Results<string>();
            string sCode = "0000", errMsg = "";

            DarkLeakAndGateStaticManageOper oper = new DarkLeakAndGateStaticManageOper();
            // Takes no filters and returns the reason strings whole.
            result.getMe = oper.GetleakageReasonList(out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        #endregion

        #region 工程项目管理

        /// <summary>
        /// 项目总览
        /// </summary>
        public Results<ProjectItem> GetCaseDepositBoxWithPaging(string pageSize, string pageIndex,
                                                 string sortFields, string direction,
            string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo, string fileCode, string meterNo)
        {

            Results<ProjectItem> results = new Results<ProjectItem>();
            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            PipelineManageOper operWfm = new PipelineManageOper();
            // fileCode and meterNo are the last two filters; the paging echo follows the call.
            results.getMe = operWfm.GetCaseDepositBoxWithPaging(pSize, pIndex, sortFields, direction, businessType, station, projectState, depositMan, eventInfo, dateFrom, dateTo, fileCode, meterNo, out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        #endregion

        #region 附属设施统计

        #region 附属统计
        /// <summary>
        /// 地上设施分公司统计
        /// </summary>
        public Results<SubDeviceCaseItem> GetCaseOverviewBoxWithPaging_subDevice(string pageSize, string pageIndex,
                                                 string sortFields, string direction,
               string sysType, string eventType, string businessType, string operType, string station, string eventState,
             string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState,
             string userId, string reportDep, string deviceType, string pgdateFrom, string pgdateTo, string tddateFrom, string tddateTo, string qzdateFrom, string qzdateTo, string hfdateFrom, string hfdateTo, string isfinish, string sskj, string wxlb, string trainSet)
        {

            Results<SubDeviceCaseItem> results = new Results<SubDeviceCaseItem>();
            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            SubDeviceManageOper oper = new SubDeviceManageOper();

            // Twenty-seven filters follow the paging pair in parameter order. Several names are
            // short codes, such as sskj, wxlb, pg, td, qz and hf, so a new filter must be matched
            // to the operation's signature by position.
            results.getMe = oper.GetCaseOverviewBoxWithPaging(pSize, pIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo,
                dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reportDep, deviceType, pgdateFrom, pgdateTo, tddateFrom, tddateTo, qzdateFrom, qzdateTo, hfdateFrom, hfdateTo, isfinish, sskj, wxlb, trainSet,
                                                                                  out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 地上设施分公司统计
        /// 导出安装及养护情况台账
        /// </summary>
        public Results<AttachmentAccountDetail> ExportAttachmentAccountListV2(string reportDep, string sskj, string wxlb, string eventInfo, string pgdateFrom, string pgdateTo, string qzdateFrom, string qzdateTo)
        {

            Results<AttachmentAccountDetail> result = new Results<AttachmentAccountDetail>();
            string sCode = "0000", errMsg = "";
            AttachmentOper oper = new AttachmentOper();
            // A subset of the filters of GetCaseOverviewBoxWithPaging_subDevice, routed to
            // AttachmentOper.
            result.getMe = oper.ExportAttachmentAccountListV2(reportDep, sskj, wxlb, eventInfo, pgdateFrom, pgdateTo, qzdateFrom, qzdateTo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 地上设施分公司统计
        /// 获取所有分公司
        /// </summary>
        public Results<string> GetReportDepList()
        {
            Results<string> result = new Results<string>();
            string sCode = "0000", errMsg = "";

            SubDeviceManageOper oper = new SubDeviceManageOper();
            // Takes no filters; the department list comes back whole.
            result.getMe = oper.GetReportDepList(out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 获取设施类别
        /// </summary>
        public Results<string> GetDeviceTypeList()
        {
            Results<string> result = new Results<string>();
            string sCode = "0000", errMsg = "";

            SubDeviceManageOper oper = new SubDeviceManageOper();
            // Takes no filters, like GetReportDepList, and returns the device type names.
            result.getMe = oper.GetDeviceTypeList(out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        /// <summary>
        /// 地上设施分公司导出
        /// </summary>
        public string ExportCase_subDevice(string sortFields, string direction,
             string sysType, string eventType, string businessType, string operType, string station, string eventState,
           string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState,
           string userId, string reportDep, string deviceType, string pgdateFrom, string pgdateTo, string tddateFrom, string tddateTo, string qzdateFrom, string qzdateTo, string hfdateFrom, string hfdateTo)
        {

            // Returns the operation's string directly, with no status envelope, so a failure shows
            // up only in that string.
            SubDeviceManageOper oper = new SubDeviceManageOper();
            return oper.ExportCase_subDevice(sortFields, direction, sysType, eventType, businessType, operType, station, eventState,
            eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reportDep, deviceType, pgdateFrom, pgdateTo, tddateFrom, tddateTo, qzdateFrom, qzdateTo, hfdateFrom, hfdateTo);
        }

        public string FSSSDATAFIX()
        {

            SubDeviceManageOper oper = new SubDeviceManageOper();
            // Takes no arguments and returns the operation's string with no status envelope.
            return oper.FSSSDATAFIX();
        }
        #endregion



        #endregion

        #region 局部修正

        #region 事件

        /// <summary>
        ///局部修正 查询材料详情
        /// </summary>
        public Results<PartialModifyGetAndReturnInfo> GetPartialModifyMaterialsInfo(string caseNo, string flowName)
        {

            Results<PartialModifyGetAndReturnInfo> results = new Results<PartialModifyGetAndReturnInfo>();
            string statusCode = "0000", errMsg = "";

            PartialModificationOper oper = new PartialModificationOper();
            // Returns the material detail for one case and flow, with no paging.
            results.getMe = oper.GetPartialModifyMaterialsInfo(caseNo, flowName, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        ///局部修正 查询并删除材料
        /// </summary>
        public Results<PartialModifyMaterialDetail> GetDetailMaterialsInfo(string caseNo, string type)
        {

            Results<PartialModifyMaterialDetail> results = new Results<PartialModifyMaterialDetail>();
            string statusCode = "0000", errMsg = "";

            PartialModificationOper oper = new PartialModificationOper();
            // Returns the rows for one case and type; whatever else happens to the rows is decided
            // inside the operation.
            results.getMe = oper.GetDetailMaterialsInfo(caseNo, type, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion
        #endregion

        #region 新工作流

        #region 查询各个箱子状态数量
        /// <summary>
        /// 查询各个箱子状态数量
        /// </summary>
        public Results<EventItemState> GetEventOverviewStateNumJN(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "", errMsg = "";
            WorkFlowManageOper oper = new WorkFlowManageOper();
            // sysType is taken near the end of this method's parameters but passed second to the
            // operation, right after userID. Keep this reordering when either signature changes.
            List<EventItemState> list = oper.GetEventOverviewStateNumJN(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;

            return results;
        }
        #endregion

        #region 查询事件总览
        /// <summary>
        /// 查询事件总览
        /// </summary>
        public Results<EventItem> GetEventOverviewWithPagingJN(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType,
           string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {

            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "", errMsg = "";

            int pIndex = 0;
            int pSize = 0;
            int iCount = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);

            WorkFlowManageOper operWfm = new WorkFlowManageOper();
            // sameStation comes before sysType here, which is the reverse of the order in
            // GetEventOverviewStateNumJN.
            List<EventItem> list = operWfm.GetEventOverviewWithPagingJN(pSize, pIndex, sortFields, direction, userID,
                                                     station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out iCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // The paging echo is set only when a positive size, a positive index and a sort field
            // were all sent. For example, pageSize "20", pageIndex "1" and an empty sortFields
            // leave currentPageIndex and totalRcdNum at their defaults.
            if (pSize > 0 && pIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = iCount;
            }

            return results;
        }



        #endregion


        /// <summary>
        ///获取 案件|流程状态
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="evenTable">事件表名</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="activeName">活动名称</param>
        public Results<GetEventOrCase> GetEventOrCaseInfo(string flowName, string evenTable, string caseNo, string eventCode, string activeName)
        {
            Results<GetEventOrCase> result = new Results<GetEventOrCase>();
            string sCode = "0000", errMsg = "";
            WorkFlowManageOper oper = new WorkFlowManageOper();
            // Five identifiers pass through, and the rows describing the event or case come back
            // whole.
            List<GetEventOrCase> list = oper.GetEventOrCaseInfo(flowName, evenTable, caseNo, eventCode, activeName, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 同步附属设施工单、闸门工单数据
        /// </summary>
        public Status GISDataSynchronization()
        {
            //同步阀门、消防栓、闸门数据
            Status sts = new Status();
            // sCode and errMsg are returned only if all three phases finish. strSql is reused for
            // each query and each generated merge.
            string sCode = "0000", errMsg = string.Empty, strSql = string.Empty;
            // The reads below go through DatabaseHelper, while every merge opens its own
            // connection on this GIS connection string, so data moves from the case database into
            // the GIS database.
            string connStr = ConnectionStringManager.GDBConnectionString;//GIS数据库连接字符串
            try
            {
                // The left join keeps valve events that have no work order row. Their work order
                // columns come back as DBNull and turn into empty strings through ToSqlText.
                strSql = "select t.备注 as 工作内容,t1.* from 附属设施事件表 t left join 附属设施工单表 t1 on t.工单编号 = t1.工单编号 where t.设施类别 = '阀门'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // An empty result is treated like a failure: status 1001 and the query-failed
                // message are returned, and the hydrant and gate phases never run.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        #region 插入GIS数据库阀门表
                        // The merge matches on 工单编号, so running the sync again updates the same
                        // GIS row instead of adding a duplicate. All values are written as quoted
                        // text whatever their source type.
                        strSql = string.Format(@"merge into MA116 l
                            using (select '{0}' 工单编号,'{1}' 派工时间,'{2}' 设施编号,'{3}' 设施类别,
                                          '{4}' 设施口径,'{5}' 处理结果,'{6}' 故障原因,'{7}' 工作内容) r
                            on l.工单编号 = r.工单编号
                            when matched then update set 
	                            派工时间 = r.派工时间,
	                            设施编号 = r.设施编号,
	                            设施类别 = r.设施类别,
	                            设施口径 = r.设施口径,
	                            处理结果 = r.处理结果,
                                故障原因 = r.故障原因,
                                工作内容 = r.工作内容
                            when not matched then insert(工单编号,派工时间,设施编号,设施类别,设施口径,处理结果,故障原因,工作内容)
                                                  values(r.工单编号,r.派工时间,r.设施编号,r.设施类别,r.设施口径,r.处理结果,r.故障原因,r.工作内容);"
                                                                                                          , ToSqlText(dr["工单编号"])
                                                                                                          , ToSqlText(dr["派工时间"])
                                                                                                          , ToSqlText(dr["设施编号"])
                                                                                                          , ToSqlText(dr["设施类别"])
                                                                                                          , ToSqlText(dr["设施口径"])
                                                                                                          , ToSqlText(dr["处理结果"])
                                                                                                          , ToSqlText(dr["故障原因"])
                                                                                                          , ToSqlText(dr["工作内容"])
                                                       );
                        // A new connection is opened for each row, and connection pooling reuses
                        // the physical link. With no transaction, every merge commits on its own,
                        // so rows merged before a failure stay in the GIS table.
                        using (SqlConnection conn = new SqlConnection(connStr))
                        {
                            conn.Open();
                            using (SqlCommand myCommand = new SqlCommand(strSql, conn))
                            {
                                myCommand.ExecuteNonQuery();
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    sts.statusCode = "1001";
                    sts.errMsg = "数据库查询失败";
                    return sts;
                }
            }
            catch (Exception ex)
            {
                // An exception in this phase stops the whole method, and the later phases are
                // skipped.
                sts.statusCode = "1001";
                sts.errMsg = ex.Message;
                return sts;
            }
            try
            {
                // Same as the valve phase, but it selects rows whose 设施类别 is '消防栓' and merges them
                // into a different GIS table.
                strSql = "select t.备注 as 工作内容,t1.* from 附属设施事件表 t left join 附属设施工单表 t1 on t.工单编号 = t1.工单编号 where t.设施类别 = '消防栓'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        #region 插入GIS数据库消防栓表
                        strSql = string.Format(@"merge into MA117 l
                            using (select '{0}' 工单编号,'{1}' 派工时间,'{2}' 设施编号,'{3}' 设施类别,
                                          '{4}' 设施口径,'{5}' 处理结果,'{6}' 故障原因,'{7}' 工作内容) r
                            on l.工单编号 = r.工单编号
                            when matched then update set 
	                            派工时间 = r.派工时间,
	                            设施编号 = r.设施编号,
	                            设施类别 = r.设施类别,
	                            设施口径 = r.设施口径,
	                            处理结果 = r.处理结果,
                                故障原因 = r.故障原因,
                                工作内容 = r.工作内容
                            when not matched then insert(工单编号,派工时间,设施编号,设施类别,设施口径,处理结果,故障原因,工作内容)
                                                  values(r.工单编号,r.派工时间,r.设施编号,r.设施类别,r.设施口径,r.处理结果,r.故障原因,r.工作内容);"
                                                                                                          , ToSqlText(dr["工单编号"])
                                                                                                          , ToSqlText(dr["派工时间"])
                                                                                                          , ToSqlText(dr["设施编号"])
                                                                                                          , ToSqlText(dr["设施类别"])
                                                                                                          , ToSqlText(dr["设施口径"])
                                                                                                          , ToSqlText(dr["处理结果"])
                                                                                                          , ToSqlText(dr["故障原因"])
                                                                                                          , ToSqlText(dr["工作内容"])
                                                       );
                        using (SqlConnection conn = new SqlConnection(connStr))
                        {
                            conn.Open();
                            using (SqlCommand myCommand = new SqlCommand(strSql, conn))
                            {
                                myCommand.ExecuteNonQuery();
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // An empty hydrant result also returns 1001, even though the valve rows have
                    // already been merged.
                    sts.statusCode = "1001";
                    sts.errMsg = "数据库查询失败";
                    return sts;
                }
            }
            catch (Exception ex)
            {
                sts.statusCode = "1001";
                sts.errMsg = ex.Message;
                return sts;
            }
            try
            {
                // The key is read from t under the alias 工单号, so it comes from the gate order
                // table even when the left join finds no content row and t1's 工单编号 is null.
                strSql = "select t1.*,t.操作原因,t.操作人员,t.操作时间,t.工单编号 as 工单号 from 闸门操作工单表 t left join 闸门操作内容表 t1 on t.工单编号 = t1.工单编号";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        #region 插入GIS数据库闸门表
                        // The source column 口径 is written to the target column 闸门口径. Twelve values
                        // are merged on the order number, in the same order as the format
                        // arguments below.
                        strSql = string.Format(@"merge into MA118 l
                            using (select '{0}' 工单编号,'{1}' 操作类别,'{2}' 故障类别,'{3}' 闸门状态,'{4}' 闸门类型,
                                    '{5}' 闸门转数,'{6}' 闸门编号,'{7}' 本次操作转数,
                                    '{8}' 口径,'{9}' 操作原因,'{10}' 操作人员,'{11}' 操作时间) r
                            on l.工单编号 = r.工单编号
                            when matched then update set 
	                            操作类别 = r.操作类别,
	                            故障类别 = r.故障类别,
	                            闸门状态 = r.闸门状态,
	                            闸门类型 = r.闸门类型,
	                            闸门转数 = r.闸门转数,
                                闸门编号 = r.闸门编号,
                                本次操作转数 = r.本次操作转数,
                                闸门口径 = r.口径,
                                操作原因 = r.操作原因,
                                操作人员 = r.操作人员,
                                操作时间 = r.操作时间
                            when not matched then insert(工单编号,操作类别,故障类别,闸门状态,闸门类型,闸门转数,闸门编号,本次操作转数,闸门口径,操作原因,操作人员,操作时间)
                                                  values(r.工单编号,r.操作类别,r.故障类别,r.闸门状态,r.闸门类型,r.闸门转数,r.闸门编号,r.本次操作转数,r.口径,r.操作原因,r.操作人员,r.操作时间);"
                                                                                                          , ToSqlText(dr["工单号"])
                                                                                                          , ToSqlText(dr["操作类别"])
                                                                                                          , ToSqlText(dr["故障类别"])
                                                                                                          , ToSqlText(dr["闸门状态"])
                                                                                                          , ToSqlText(dr["闸门类型"])
                                                                                                          , ToSqlText(dr["闸门转数"])
                                                                                                          , ToSqlText(dr["闸门编号"])
                                                                                                          , ToSqlText(dr["本次操作转数"])
                                                                                                          , ToSqlText(dr["口径"])
                                                                                                          , ToSqlText(dr["操作原因"])
                                                                                                          , ToSqlText(dr["操作人员"])
                                                                                                          , ToSqlText(dr["操作时间"])
                                                       );
                        using (SqlConnection conn = new SqlConnection(connStr))
                        {
                            conn.Open();
                            using (SqlCommand myCommand = new SqlCommand(strSql, conn))
                            {
                                myCommand.ExecuteNonQuery();
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    sts.statusCode = "1001";
                    sts.errMsg = "数据库查询失败";
                    return sts;
                }
            }
            catch (Exception ex)
            {
                sts.statusCode = "1001";
                sts.errMsg = ex.Message;
                return sts;
            }
            // Reached only when all three phases found rows and none threw, so success means every
            // valve, hydrant and gate row was merged.
            sts.statusCode = sCode;
            sts.errMsg = errMsg;
            return sts;
        }

        /// <summary>
        /// 保存暗漏事件
        /// </summary>
        /// <param name="reporterName">上报人姓名</param>
        /// <param name="param">上报参数</param>
        /// <returns>案件编号</returns>
        public Results<string> PostDarkLeakEventData(string reporterName, EventInfoPostParam param)
        {
            DarkLeakManageOper oper = new DarkLeakManageOper();
            string statusCode, errMsg;
            // statusCode and errMsg need no initial value because they are out arguments. The
            // returned case number is wrapped even when the status reports a failure.
            string caseNo = oper.PostDarkLeakEventData(reporterName, param, out statusCode, out errMsg);
            // The nested initializers add to the getMe and say objects that Results already
            // created instead of replacing them, so the envelope holds exactly the one case
            // number.
            return new Results<string>()
            {
                getMe =
                {
                    caseNo
                },
                say =
                {
                    statusCode = statusCode,
                    errMsg = errMsg
                }
            };
        }

        /// <summary>
        /// 修改工单回填日期
        /// </summary>
        public Status deletePipeEventByTime()
        {
            Status sts = new Status();
            string strErrMsg = "";
            string sCode = "0000";
            StaticManageOper oper = new StaticManageOper();
            // The out arguments come in the order error message then status code, the reverse of
            // the other calls in this class.
            oper.deletePipeEventByTime(out strErrMsg, out sCode);
            sts.errMsg = strErrMsg;
            sts.statusCode = sCode;
            return sts;
        }

        /// <summary>
        /// 定时向流程监控表导入数据
        /// </summary>
        public Status ImportCaseInfo(string filePath)
        {
            string sCode = "0000",errMsg = "";
            Status sts = new Status();

            StaticManageOper oper = new StaticManageOper();
            // filePath is passed as is; the import reports back only through the status pair.
            oper.ImportCaseInfo(filePath, out sCode, out errMsg);
            sts.statusCode = sCode;
            sts.errMsg = errMsg;
            return sts;
        }

        /// <summary>
        /// 处理附属设施事件表送审时间
        /// </summary>
        public Status SyncFMInFoToOperTable()
        {
            string sCode = "0000";
            string errMsg = "";
            Status sts = new Status();
            StaticManageOper oper = new StaticManageOper();
            // Takes no arguments; the operation reports back only through the status pair.
            oper.SyncFMInFoToOperTable(out sCode, out errMsg);
            sts.statusCode = sCode;
            sts.errMsg = errMsg;
            return sts;
        }

        /// <summary>
        /// Each affected case is handed back from its 签证审核 step and then handed over again from its
        /// 工单填写 record, with the handover stations chosen from the work order's area. An empty
        /// string means the run finished, and any exception's message is returned in its place.
        /// </summary>
        public string FixMLCaseQZ(string caseNo)
        {
            try
            {
                // Selects open 签证审核 steps taken before the fixed cut-off time written in the
                // query. A non-blank caseNo narrows the run to that one case.
                string strSql = "select * from  [FLOWDOINGCASE] where  [活动名称]='签证审核' and 承办时间<'2021-05-26 15:44' ";
                if (!string.IsNullOrWhiteSpace(caseNo))
                {
                    strSql += " and 案件编号='" + ToSqlText(caseNo) + "' ";
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                //整理获得案件
                List<string> caseNoList = new List<string>();
                // A case can have several open rows, and caseNoList makes sure each case is
                // handled only once, using the first row that comes back.
                foreach (DataRow dr in dt.Rows)
                {
                    string caseNoItem = DBTool.ToString(dr["案件编号"]);
                    if (!caseNoList.Contains(caseNoItem))
                    {
                        caseNoList.Add(caseNoItem);

                        //承办
                        CaseInfo caseInfo = new CaseInfo();
                        caseInfo.CaseNo = caseNoItem;
                        caseInfo.UserID = DBTool.ToInt(dr["承办人ID"]);
                        caseInfo.FlowName = "管道维修流程";
                        caseInfo.NodeName = "签证审核";
                        caseInfo.StepID = DBTool.ToInt(dr["ID0"]);
                        caseInfo.EventMainTable = "管道维修事件表";
                        caseInfo.IsCreate = 1;

                        // CaseHandBack returns an error text, and a blank text means the hand-back
                        // worked. Only then does the case move on to a new handover.
                        string strErrMsg = TelnoDex.WorkFlowManageOper.CaseHandBack(caseInfo);
                        if (string.IsNullOrWhiteSpace(strErrMsg))
                        {
                            //获得工单填写记录ID
                            string strSql1 = @"select ID0 from FLOWDOINGCASE
                                       where 案件编号='" + ToSqlText(caseNoItem) + "' and 活动名称='工单填写'";

                            // Only a positive ID leads to a handover, so a case without a 工单填写
                            // record is left where the hand-back put it.
                            long ID = DBTool.ToInt64(DatabaseHelper.Instance.ExecuteScalar(strSql1));

                            //移交
                            if (ID > 0)
                            {
                                //先获得站点
                                string strSql2 = string.Format("select 漏水区域 from [管道维修工单表] where 工单编号 = '{0}'", ToSqlText(caseInfo.CaseNo));
                                string strArea = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql2));
                                // Starts as the full list of five stations. Each matching if below
                                // replaces it with a single station, and a later match wins over
                                // an earlier one, so an area containing two station substrings
                                // gets the one tested last.
                                string strStation = "站点_管网历下所,站点_管网市中所,站点_管网天桥所,站点_管网西客站,站点_管网槐荫所";
                                if (strArea.Contains("历下所"))
                                {
                                    strStation = "站点_管网历下所";
                                }
                                if (strArea.Contains("市中所"))
                                {
                                    strStation = "站点_管网市中所";
                                }
                                if (strArea.Contains("天桥所"))
                                {
                                    strStation = "站点_管网天桥所";
                                }
                                if (strArea.Contains("西客站"))
                                {
                                    strStation = "站点_管网西客站";
                                }
                                if (strArea.Contains("槐荫所"))
                                {
                                    strStation = "站点_管网槐荫所";
                                }
                                // An exact match on this one area value restores the full list,
                                // whatever the substring checks chose.
                                if (strArea == "西域供水分公司")
                                {
                                    strStation = "站点_管网历下所,站点_管网市中所,站点_管网天桥所,站点_管网西客站,站点_管网槐荫所";
                                }

                                // The handover users come from the chosen stations and are passed
                                // to WFCaseHandOver together with the 工单填写 record ID.
                                string strUserId = TelnoDex.WorkFlowManageOper.GetHandoverMen(ID, 1, strStation, true);

                                CityWorkFlow.Module.WorkFlowSupport.WFCaseHandOver(ID, strUserId, 1, "");
                            }
                        }

                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Works like FixMLCaseQZ on open 工单填写 steps held by one fixed undertaker: each case is
        /// handed back, and its 事件上报 record is handed over again with no station filter. Unlike
        /// FixMLCaseQZ, exceptions are not caught here, so an error stops the run and propagates to
        /// the caller.
        /// </summary>
        public string FixMLCase(string caseNo)
        {
            string strSql = @"select * from  [FLOWDOINGCASE] where  [活动名称]='工单填写'
                           and 承办人 = '王五'";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                strSql += " and 案件编号='" + ToSqlText(caseNo) + "' ";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            //整理获得案件
            List<string> caseNoList = new List<string>();
            // Duplicate rows for one case are skipped, so each case is handed back at most once.
            foreach (DataRow dr in dt.Rows)
            {
                string caseNoItem = DBTool.ToString(dr["案件编号"]);
                if (!caseNoList.Contains(caseNoItem))
                {
                    caseNoList.Add(caseNoItem);

                    //承办
                    CaseInfo caseInfo = new CaseInfo();
                    caseInfo.CaseNo = caseNoItem;
                    caseInfo.UserID = DBTool.ToInt(dr["承办人ID"]);
                    caseInfo.FlowName = "管道维修流程";
                    caseInfo.NodeName = "工单填写";
                    caseInfo.StepID = DBTool.ToInt(dr["ID0"]);
                    caseInfo.EventMainTable = "管道维修事件表";
                    caseInfo.IsCreate = 1;

                    string strErrMsg = TelnoDex.WorkFlowManageOper.CaseHandBack(caseInfo);
                    if (string.IsNullOrWhiteSpace(strErrMsg))
                    {
                        //获得事件上报记录ID
                        string strSql1 = @"select ID0 from FLOWDOINGCASE
                                       where 案件编号='" + ToSqlText(caseNoItem) + "' and 活动名称='事件上报'";

                        long ID = DBTool.ToInt64(DatabaseHelper.Instance.ExecuteScalar(strSql1));

                        //移交
                        if (ID > 0)
                        {
                            // An empty station string leaves the choice of handover users entirely
                            // to GetHandoverMen.
                            string strUserId = TelnoDex.WorkFlowManageOper.GetHandoverMen(ID, 1, "", true);
                            CityWorkFlow.Module.WorkFlowSupport.WFCaseHandOver(ID, strUserId, 1, "");
                        }
                    }

                }
            }
            return "";
        }


        /// <summary>
        /// 管道维修流程事件上报节点修复
        /// </summary>
        public string FixMLCase_SJSB(string caseNo)
        {
            // Selects 事件上报 steps of 管道维修流程 whose 承办时间 compares as at least a fixed year string.
            // Because the comparison is textual, values beginning with that year or any later one
            // match.
            string strSql = @"select * from  [FLOWDOINGCASE] 
                           where  [活动名称]='事件上报' 
                           and 流程名称='管道维修流程' and 承办时间>='2021'";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                strSql += " and 案件编号='" + ToSqlText(caseNo) + "' ";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            //整理获得案件
            List<string> caseNoList = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string caseNoItem = DBTool.ToString(dr["案件编号"]);
                if (!caseNoList.Contains(caseNoItem))
                {
                    caseNoList.Add(caseNoItem);

                    // Unlike the two methods above, there is no hand-back: the first row's ID0 for
                    // each case is handed over directly.
                    long ID = DBTool.ToInt(DBTool.ToInt(dr["ID0"]));

                    //移交
                    string strUserId = TelnoDex.WorkFlowManageOper.GetHandoverMen(ID, 1, "", true);
                    CityWorkFlow.Module.WorkFlowSupport.WFCaseHandOver(ID, strUserId, 1, "");
                }
            }
            return "";
        }

        /// <summary>
        /// 暗漏数据修正 更新暗漏维修事件的GIS图层、GIS编号和坐标位置
        /// </summary>
        public string HistoryDataUpdate(string date, string layerId)
        {
            string strErrMsg = "";
            // Picks leak events reported before date that have a coordinate but no GIS layer or
            // number. Once a row is updated it no longer matches, so a repeated run continues with
            // the rest.
            string strSql = "select * from 暗漏维修事件表 where 上报时间 < '" + ToSqlText(date) + "' and (坐标位置 <> '' and 坐标位置 is not null) and (GIS图层 is NULL or GIS图层 = '') and (GIS编号 is NULL or GIS编号 = '')";
            // The MapServerName setting is used both to build the query client and as the first
            // argument of every query.
            string MapServerIPPort = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
            QueryOperClient cl = new QueryOperClient(MapServerIPPort, ClientInfo.GetClientIP());
            DataTable dtWater = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            // The old coordinate is saved to 旧坐标位置 before it is overwritten, so the column is
            // added as VarChar(500) the first time it is missing.
            if (!DatabaseHelper.Instance.ExistColumn("暗漏维修事件表", "旧坐标位置", ref strErrMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "暗漏维修事件表" },
               new string[] { "旧坐标位置" },
               new string[] { "VarChar(500)" }, ref strErrMsg);
            }
            foreach (DataRow dr in dtWater.Rows)
            {
                string strGps = DBTool.ToString(dr["坐标位置"]);
                // The coordinate is expected as "x,y", and the first two comma-separated parts are
                // read as doubles.
                double x = DBTool.ToDouble(strGps.Split(',')[0]);
                double y = DBTool.ToDouble(strGps.Split(',')[1]);
                // Each pass calls PntQuerOpr with the loop value, counting down from 50 to 1. The
                // first pass that returns a feature and updates the row ends the loop.
                for (int i = 50; i > 0; i--)
                {
                    try
                    {
                        IdentifyResult result = cl.PntQuerOpr(MapServerIPPort, x, y, layerId, i);
                        string strConvert = JsonConvert.SerializeObject(result.geometry);
                        if (result.geometryType == "civGeometryPolyline")
                        {
                            var polyline = JsonConvert.DeserializeObject(strConvert, typeof(CityServer.DataTypes.Polyline)) as CityServer.DataTypes.Polyline;
                            // Only the first two vertices of the first path are used, so the point
                            // is projected onto the straight line through them, not onto later
                            // segments.
                            double x1 = polyline.paths[0][0][0]; double y1 = polyline.paths[0][0][1]; double x2 = polyline.paths[0][1][0]; double y2 = polyline.paths[0][1][1];
                            double k = (y2 - y1) / (x2 - x1);
                            // This is the foot of the perpendicular from (x, y) to the line with
                            // slope k through (x1, y1). For example, with (x1, y1) = (0, 0), (x2,
                            // y2) = (2, 2) and the point (2, 0): k = 1, x0 = (0 + 0 + 2) / 2 = 1
                            // and y0 = 1, giving "1,1".
                            double x0 = (k * k * x1 + k * (y - y1) + x) / (k * k + 1);
                            double y0 = k * (x0 - x1) + y1;
                            strGps = x0 + "," + y0;
                        }
                        else
                        {
                            // Any result that is not a polyline is read as a point, and its
                            // coordinates replace the original.
                            var pt = JsonConvert.DeserializeObject(strConvert, typeof(CityServer.DataTypes.MapPoint)) as CityServer.DataTypes.MapPoint;
                            strGps = pt.x + "," + pt.y;
                        }
                        string strPipeNo = DBTool.ToString(result.attributes["编号"]);
                        string strLayerName = result.layerName;
                        // Writes the layer, the feature's 编号 attribute and the new coordinate, and
                        // keeps the original coordinate in 旧坐标位置.
                        string strFixSql = "update 暗漏维修事件表 set GIS图层 = '" + ToSqlText(strLayerName) + "',GIS编号 = '" + ToSqlText(strPipeNo) + "',坐标位置 = '" + ToSqlText(strGps) + "',旧坐标位置 = '" + ToSqlText(DBTool.ToString(dr["坐标位置"])) + "' where ID = '" + ToSqlText(DBTool.ToString(dr["ID"])) + "' ";
                        if (DatabaseHelper.Instance.ExecuteNonQuery(strFixSql) < 1)
                        {
                            // If the update touches no row, the method returns at once and the
                            // remaining events are left unprocessed.
                            return "ID:" + DBTool.ToString(dr["ID"]) + "更新数据失败！";
                        }
                        break;
                    }
                    catch (GISServerException ex)
                    {
                        // Any GISServerException lets the loop go on to the next, smaller value:
                        // for ErrQueryNoEle by continue, and for other messages by simply leaving
                        // the catch. Other exception types stop the method.
                        if (ex.Message.StartsWith("ErrQueryNoEle"))
                        {
                            continue;
                        }
                    }
                }
            }
            // Only the column check and insert write to strErrMsg, so a run with no column problem
            // returns an empty string.
            return strErrMsg;
        }
        /// <summary>
        /// 同步新的附属设施施工预算事件表工程名称
        /// </summary>
        public string AffiliatedBudgetSync()
        {
            string strErrMsg = "";
            // Skips rows marked deleted and rows with no project name. The remaining names are
            // checked in memory below.
            string strSql = "select 事件编号,工程名称,设施类别,维护内容 from 附属设施施工预算事件表 where (是否删除 is null or 是否删除 <>1) and 工程名称 is not null";
            DataTable dtWater = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            foreach (DataRow dr in dtWater.Rows)
            {
                string strName = DBTool.ToString(dr["工程名称"]);
                // Only the five bare names are rewritten. After the facility type and maintenance
                // content are appended, the name no longer equals any of them, so a second run
                // leaves it unchanged. For example, 阀门维修 with type T and content C becomes 阀门维修TC.
                if (strName == "消防栓维护" || strName == "井室整治" || strName == "阀门维修" || strName == "阀门新装" || strName == "阀门更换")
                {
                    string strProjName = DBTool.ToString(dr["工程名称"]) + DBTool.ToString(dr["设施类别"]) + DBTool.ToString(dr["维护内容"]);
                    string strFixSql = "update 附属设施施工预算事件表 set 工程名称='" + ToSqlText(strProjName) + "' where 事件编号='" + ToSqlText(DBTool.ToString(dr["事件编号"])) + "'";
                    // ExecuteNonQuery reports through the ref argument, so the returned text
                    // reflects whatever the helper has written there by the end of the loop.
                    DatabaseHelper.Instance.ExecuteNonQuery(strFixSql, ref strErrMsg);
                }
            }
            return strErrMsg;
        }

        /// <summary>
        /// 在线存储当前流程表信息
        /// </summary>
        public string RecordCIV_NOW_LANDFLOWGLOB()
        {
            // One timestamp, to the second, marks every row of this snapshot. The format sorts as
            // text in time order, which is what the delete below relies on.
            string updateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // For each 案件编号, Row_Number ordered by ID0 descending with b=1 keeps the newest
            // LANDFLOWGLOB row among those matching the 历史标志 and 已办事件 conditions, and copies it
            // with the snapshot time.
            string strSql = @"insert into [CIV_NOW_LANDFLOWGLOB] ([ID0]
                                ,[案件编号]
                                ,[案件名称]
                                ,[流程ID]
                                ,[活动ID]
                                ,[承办人ID]
                                ,[承办意见]
                                ,[承办时间]
                                ,[备注]
                                ,[历史标志]
                                ,[现状标志]
                                ,[案件状态]
                                ,[已办事件]
                                ,[主承办人]
                                ,[PRESTEP]
                                ,[STATES]
                                ,[移交方向]
                                ,[办结时间]
                                ,更新时间)
                        (SELECT
	                                [ID0]
                                ,[案件编号]
                                ,[案件名称]
                                ,[流程ID]
                                ,[活动ID]
                                ,[承办人ID]
                                ,[承办意见]
                                ,[承办时间]
                                ,[备注]
                                ,[历史标志]
                                ,[现状标志]
                                ,[案件状态]
                                ,[已办事件]
                                ,[主承办人]
                                ,[PRESTEP]
                                ,[STATES]
                                ,[移交方向]
                                ,[办结时间]
                                ,'" + updateTime + @"'
                                    FROM 
                                    (SELECT
		                                *, Row_Number () OVER (
			                                partition BY landEx.案件编号
			                                ORDER BY
				                                landEx.ID0 DESC
		                                ) AS b
	                                FROM  LANDFLOWGLOB landEx 
                                    where
		                                (已办事件 IS NOT NULL and 历史标志 = 1) 
                                            or (已办事件 IS NULL and 历史标志 = 0 )
                                            or (历史标志=16 and 已办事件 is NULL) 
                                            or (历史标志=1 and 已办事件 is NULL)
		                                ) 
		                                t21 where b=1)";
            // Removes every earlier snapshot row and any row with no timestamp. Two runs within
            // the same second share a timestamp, and both sets survive.
            string delSql = @"delete [CIV_NOW_LANDFLOWGLOB] where [更新时间]<'" + updateTime + @"' or [更新时间] is null";
            string strErrMsg = "";
            int rows = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref strErrMsg);
            // The delete runs only when the insert added rows, so a failed or empty insert leaves
            // the previous snapshot in place.
            if (rows > 0)
            {
                DatabaseHelper.Instance.ExecuteNonQuery(delSql, ref strErrMsg);
            }
            return strErrMsg;
        }

        public string UpdateWXPGTime()
        {
            string strErrMsg = "";
            try
            {
                // Picks events with a WS hotline number whose dispatch time is blank in either
                // table or differs between the event and the work order.
                string strSql = @"select A.事件编号,A.热线工单号,B.工单编号 from 管道维修事件表 A join 工单流程状态表 B on A.事件编号 = B.事件编号 
                                join 管道维修工单表 C  on B.工单编号 = C.工单编号 where (A.派工时间 is NULL or A.派工时间 = '' or C.派工时间 is NULL 
                                or C.派工时间 = '' or A.派工时间 <> C.派工时间) and A.热线工单号 <> '' and A.热线工单号 like '%WS%'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);

                if (dt == null || dt.Rows.Count < 1)
                {
                    return strErrMsg;
                }

                foreach (DataRow item in dt.Rows)
                {
                    string workno = DBTool.ToString(item["热线工单号"]);
                    string eventid = DBTool.ToString(item["事件编号"]);
                    string orderid = DBTool.ToString(item["工单编号"]);

                    // Replace removes every WS in the number, not only a leading one, before the
                    // date digits are sliced.
                    workno = workno.Replace("WS", "");

                    string nian = workno.Substring(0, 4);
                    string yue = workno.Substring(4, 2);
                    string ri = workno.Substring(6, 2);
                    // The first eight remaining characters are read as year, month and day. For
                    // example, WS12345678AB becomes 1234-56-78 00:00:00, and the time of day is
                    // always midnight.
                    string time = nian + "-" + yue + "-" + ri + " 00:00:00";

                    string strFixSql = "update 管道维修事件表 set 派工时间 = '" + ToSqlText(time) + "' where 事件编号 = '" + ToSqlText(eventid) + "'";
                    // The event row and the work order row are updated separately. If the second
                    // update fails, the two tables disagree again, and the row is picked up on the
                    // next run.
                    DatabaseHelper.Instance.ExecuteNonQuery(strFixSql);
                    strFixSql = "update 管道维修工单表 set 派工时间 = '" + ToSqlText(time) + "' where 工单编号 = '" + ToSqlText(orderid) + "'";
                    DatabaseHelper.Instance.ExecuteNonQuery(strFixSql);
                }
            }
            catch (Exception ex)
            {
                // A number with fewer than eight characters after WS is removed makes Substring
                // throw. That ends the loop, and rows already updated keep their new value.
                strErrMsg = "程序异常：" + ex.Message;
            }
            return strErrMsg;
        }

        #region 任务创建及处理人员获取
        /// <summary>
        /// 任务创建及处理人员获取
        /// </summary>
        public Results<string> GetTaskCureMan(string userID, string status, string taskTableName, string station)
        {
            Results<string> result = new Results<string>();
            string sCode = "", errMsg = "";

            PipelineManageOper oper = new PipelineManageOper();
            // Passes the four values straight through and returns the user strings the operation
            // builds.
            result.getMe = oper.GetTaskCureMan(userID, status, taskTableName, station, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion

        #region 路损数据对比
        /// <summary>
        /// 上传路损对比数据（国道）Excel
        /// </summary>
        public string uploadDataForGDByExcel(string filePath)
        {
            LsDataOper oper = new LsDataOper();
            // The upload method returns a plain string with no status envelope.
            return oper.uploadDataForGDByExcel(filePath);
        }

        /// <summary>
        /// 更新路损数据统计
        /// </summary>
        public string UpdateLsTjData()
        {
            LsDataOper oper = new LsDataOper();
            // Takes no arguments and returns the operation's string.
            return oper.UpdateLsTjData();
        }

        /// <summary>
        /// 修正单个案件(暗漏/管道)阶段时间、施工费用
        /// </summary>
        public string UpdateCaseTjData(string caseNo)
        {
            LsDataOper oper = new LsDataOper();
            // Recalculates one case chosen by caseNo, and the result text comes straight from
            // LsDataOper.
            return oper.UpdateCaseTjData(caseNo);
        }

        #region 暗漏&换闸
        /// <summary>
        /// 查询未结算暗漏漏失统计信息
        /// </summary>
        public Results<DarkLeakAndGateMaintanceInfo> GetDarkLeakAndGateMaintanceWithPagingOfUnfinish(string pageSize, string pageIndex,
            string sortFields, string direction, string fillDateFrom, string fillDateTo, string leakageReason, string maintanceTimes, string eventInfo)
        {

            Results<DarkLeakAndGateMaintanceInfo> result = new Results<DarkLeakAndGateMaintanceInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            DarkLeakAndGateStaticManageOper oper = new DarkLeakAndGateStaticManageOper();
            // Like GetDarkLeakAndGateMaintanceWithPaging but without the finish-date range, routed
            // to the unfinished variant.
            result.getMe = oper.GetDarkLeakAndGateMaintanceWithPagingOfUnfinish(pSize, pIndex, sortFields, direction, fillDateFrom, fillDateTo,
                                                                     leakageReason, maintanceTimes, eventInfo, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 查询未结算暗漏漏失明细
        /// </summary>
        public Results<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetailWithPagingOfUnfinish(string pageSize, string pageIndex,
            string sortFields, string direction, string fillDateFrom, string fillDateTo, string leakageReason, string eventInfo, string GISNo, string GISLayer)
        {

            Results<DarkLeakAndGateDetailInfo> result = new Results<DarkLeakAndGateDetailInfo>();
            string sCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            DarkLeakAndGateStaticManageOper oper = new DarkLeakAndGateStaticManageOper();
            // The unfinished counterpart of GetDarkLeakAndGateDetailWithPaging, again without the
            // finish-date range.
            result.getMe = oper.GetDarkLeakAndGateDetailWithPagingOfUnfinish(pSize, pIndex, sortFields, direction, fillDateFrom, fillDateTo,
                                                                    leakageReason, eventInfo, GISNo, GISLayer, out iCount, out sCode, out errMsg);
            result.totalRcdNum = iCount;
            result.currentPageIndex = pIndex;
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion
        #endregion

        #region 流程上报接口
        /// <summary>
        /// 流程上报--结点上报
        /// </summary>
        /// <param name="param">流程参数，详见类说明</param>
        /// <param name="reportSingleEvent">是否生成单一事件_只支持批量上报，1:生成，0:不生成</param>
        /// <returns>规范化response,具体参数见FlowInfoPostParam类</returns>
        public Status PostFlowNodeData(FlowInfoPostParam param, string reportSingleEvent = "")
        {
            //正常流程
            string statusCode = string.Empty, errMsg = string.Empty;
            // A comma in FlowName marks a batch. NodeName must then hold the same number of
            // comma-separated nodes and Undertakeman the same number of semicolon-separated
            // entries, because the batch paths index all three arrays by flow position.
            string flowName = param.caseInfo.FlowName;
            //批量上报逻辑
            if (!string.IsNullOrWhiteSpace(flowName) && flowName.Contains(","))
            {
                // reportSingleEvent matters only in batch mode. Any value other than "1",
                // including the empty default, gives each flow its own event.
                if ("1".Equals(reportSingleEvent))
                {
                    BatchPostFlowNodeSingleEvent(param, out statusCode, out errMsg);
                }
                else
                {
                    BatchPostFlowNode(param, out statusCode, out errMsg);
                }
            }
            else
            {
                PostFlowNode(param, out statusCode, out errMsg);
            }
            // On success statusCode carries the new record ID rather than a 0000 code, because
            // PostFlowNode puts the ID there.
            return new Status { statusCode = statusCode, errMsg = errMsg };

        }

        #region 批量上报
        /// <summary>
        /// 批量上报
        /// </summary>
        private void BatchPostFlowNode(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            CaseInfo baseCaseInfo = param.caseInfo;

            // For example, FlowName "A,B", NodeName "n1,n2" and Undertakeman "u1;u2" give two
            // reports: A at n1 by u1 and B at n2 by u2.
            var flowArray = baseCaseInfo.FlowName.Split(',');
            var stepArray = baseCaseInfo.NodeName.Split(',');
            var undertakerArray = baseCaseInfo.Undertakeman.Split(';');

            int length = flowArray.Length;
            List<string> recordIdList = new List<string>(length);
            List<string> messageList = new List<string>(length);
            List<bool> isCreateList = new List<bool>(length);

            for (int i = 0; i < length; i++)
            {
                string currentRecordId, currentMessage;
                // The empty event code keeps each clone's IsCreate as the base has it, so every
                // flow creates its own event.
                CaseInfo caseInfo = CreateCaseInfo(baseCaseInfo, flowArray[i], stepArray[i], undertakerArray[i], "");

                // CreateFlow stores the clone in param.caseInfo, so after the loop param holds the
                // last flow's clone; the base is kept in baseCaseInfo.
                bool isCreate = CreateFlow(param, caseInfo, out currentRecordId, out currentMessage);

                recordIdList.Add(currentRecordId);
                messageList.Add(currentMessage);
                isCreateList.Add(isCreate);
            }
            // Every flow is attempted even after a failure, and there is no rollback, so flows
            // reported before a failure stay reported.
            bool batchResult = !isCreateList.Contains(false);

            // On full success the first flow's record ID becomes statusCode. Otherwise 1005 is
            // returned, and errMsg joins all the messages, successes included, with semicolons.
            // For example, with B failing: "[A]-[id]流程上报成功;[B]流程上报失败:[...]".
            statusCode = batchResult ? recordIdList[0] : "1005";
            errMsg = batchResult ? string.Empty : string.Join(";", messageList);
        }
        #endregion

        #region 批量上报生成单一事件
        /// <summary>
        /// 批量上报
        /// </summary>
        private void BatchPostFlowNodeSingleEvent(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            CaseInfo baseCaseInfo = param.caseInfo;

            var flowArray = baseCaseInfo.FlowName.Split(',');
            var stepArray = baseCaseInfo.NodeName.Split(',');
            var undertakerArray = baseCaseInfo.Undertakeman.Split(';');

            // 初始化集合
            int length = flowArray.Length;
            List<string> recordIdList = new List<string>(length);
            List<string> messageList = new List<string>(length);
            List<bool> isCreateList = new List<bool>(length);

            // recordId and eventCode are filled only by the first flow, and eventCode is passed to
            // every later flow so that they join the same event.
            string recordId = string.Empty;
            string eventCode = string.Empty;
            for (int i = 0; i < length; i++)
            {
                string currentRecordId, currentMessage;
                // For the first flow eventCode is still empty, so it creates the event. Later
                // flows get the code, and CreateCaseInfo sets their IsCreate to 0.
                CaseInfo caseInfo = CreateCaseInfo(baseCaseInfo, flowArray[i], stepArray[i], undertakerArray[i], eventCode);

                bool isCreate = CreateFlow(param, caseInfo, out currentRecordId, out currentMessage);

                recordIdList.Add(currentRecordId);
                messageList.Add(currentMessage);
                isCreateList.Add(isCreate);
                if (i == 0)
                {
                    if (isCreate)
                    {
                        recordId = currentRecordId;
                        // Reads the event code of the record the first flow just created from the
                        // event main table. The table name goes through ToSqlName and the ID
                        // through ToSqlText.
                        eventCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format("SELECT TOP 1 事件编号 FROM {0} WHERE ID = '{1}'", ToSqlName(baseCaseInfo.EventMainTable), ToSqlText(currentRecordId))));
                    }

                    // Without an event code the remaining flows cannot join one event, so the loop
                    // stops after the first flow.
                    if (string.IsNullOrWhiteSpace(eventCode))
                    {
                        //若是不生成一个事件的时候就不需要后续处理
                        break;
                    }
                }
            }

            // The Count check turns an early stop into a failure. For example, with three flows
            // and a failed first flow, the count is 1, which is less than 3, so the result is
            // 1005. With a single flow, a success still counts as success even if no event code
            // was found.
            bool batchResult = isCreateList.Count == length && !isCreateList.Contains(false);
            statusCode = batchResult ? recordId : "1005";
            errMsg = batchResult ? string.Empty : string.Join(";", messageList);
        }
        #endregion

        #region 创建案件对象
        /// <summary>
        /// 创建案件对象
        /// </summary>
        private CaseInfo CreateCaseInfo(CaseInfo baseCaseInfo, string flowName, string nodeName, string undertakeMan, string eventCode)
        {
            // Clone keeps the base unchanged, so each flow starts from the same values plus its
            // own flow, node, undertaker and event code.
            CaseInfo tempCaseInfo = baseCaseInfo.Clone();

            tempCaseInfo.FlowName = flowName;
            tempCaseInfo.NodeName = nodeName;
            tempCaseInfo.Undertakeman = undertakeMan;
            tempCaseInfo.EventCode = eventCode;
            // IsCreate is set to 0 only when an event code is given; otherwise the clone keeps the
            // base's IsCreate.
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                tempCaseInfo.IsCreate = 0;
            }
            return tempCaseInfo;
        }
        #endregion

        #region 创建流程
        /// <summary>
        /// 创建流程
        /// </summary>
        private bool CreateFlow(FlowInfoPostParam param, CaseInfo caseInfo, out string recordId, out string message)
        {
            // Overwrites param.caseInfo in place, because PostFlowNode reads the case from param.
            // Callers that need the original must keep it themselves.
            param.caseInfo = caseInfo;
            string statusCode, errMessage;
            PostFlowNode(param, out statusCode, out errMessage);
            // Success depends only on a blank error message; statusCode is then taken as the new
            // record ID.
            bool isCreate = string.IsNullOrWhiteSpace(errMessage);
            recordId = isCreate ? statusCode : string.Empty;
            // The messages are built in both cases so that the batch methods can join them for a
            // failed batch.
            message = isCreate ? string.Format("[{0}]-[{1}]流程上报成功", caseInfo.FlowName, recordId) : string.Format("[{0}]流程上报失败:[{1}]", caseInfo.FlowName, errMessage);
            return isCreate;
        }
        #endregion

        #region 流程上报
        /// <summary>
        /// 流程上报
        /// </summary>
        private void PostFlowNode(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            //正常流程
            statusCode = string.Empty;
            errMsg = string.Empty;
            // first records whether a flow-specific interface handled the report. When it stays
            // false, the local path below runs.
            bool first = false;
            // A blank interface document for the flow skips the custom path entirely.
            string interfaceDoc = FlowMethod.GetInterfaceDocByFlowName(param.caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                first = TelnoDex.Interface.CustomPostFlowNodeData(interfaceDoc, param, out statusCode, out errMsg);
                if (first)
                {
                    // After a custom report succeeds, the current-flow snapshot for this case is
                    // refreshed. The local path does not do this here.
                    CaseOptimizationOper.UpdateNowLandflowglob(param.caseInfo.CaseNo);
                }
            }
            // When the custom path returned false, whatever it wrote to statusCode and errMsg is
            // replaced by the rejections or the local report below.
            if (!first)
            {
                string tableName = param.caseInfo.EventMainTable;
                // These two event tables are refused with their own codes, NO1001 and NO1002, and
                // the message tells the user to finish the review in the web client.
                if (tableName == "设备养护审核表")
                {
                    errMsg = "当前设备不支持养护审核，请使用web端功能审核!";
                    statusCode = "NO1001";
                }
                else if (tableName == "CIV_PATROL_CHECK")
                {
                    errMsg = "当前设备不支持巡检计划审核，请使用web端功能审核!";
                    statusCode = "NO1002";
                }
                else
                {
                    try
                    {
                        //当不符合条件时使用本地的流程上报方法
                        FlowConfigOperJN oper = new FlowConfigOperJN();
                        oper.PostFlowNodeData(param, out statusCode, out errMsg);
                    }
                    catch (Exception ex)
                    {
                        // Only errMsg is replaced on an exception, so statusCode keeps whatever
                        // value it held when the local report threw.
                        errMsg = "程序异常：" + ex.Message;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 案件统计系列

        /// <summary>
        /// 条件查询案件总览
        /// </summary>
        public Results<CaseItem> GetCaseOverviewBoxWithPagingForDel(string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string eventType, string businessType, string operType, string station,
                                                   string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName,
                                                   string caseState, string userId)
        {

            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "0000", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            CaseManageDelOper oper = new CaseManageDelOper();
            // reporDateFrom and reporDateTo come after userId in the operation call, although they
            // come before flowName in this method's parameters.
            results.getMe = oper.GetCaseOverviewBoxWithPaging(pSize, pIndex, sortFields, direction, sysType, eventType,
                  businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName,
                                                            flowNodeName, caseState, userId, reporDateFrom, reporDateTo,
                                                            out iCount, out statusCode, out errMsg);
            results.totalRcdNum = iCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }


        public Results<CaseItem> GetCaseOverviewBoxWithPagingForDelPost(Stream stream)
        {
            // Encoding.Default decodes the request body with the system's default encoding before
            // the text is parsed as a query string.
            using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.Default))
            {
                NameValueCollection item;
                // ParseQueryString splits key=value pairs and URL-decodes them. A key missing from
                // the body becomes null, which then goes to the GET method like an omitted
                // parameter.
                item = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return GetCaseOverviewBoxWithPagingForDel(item["pageSize"], item["pageIndex"], item["sortFields"], item["direction"],
                                                       item["sysType"], item["eventType"], item["businessType"], item["operType"], item["station"],
                                                       item["eventState"], item["eventInfo"], item["dateFrom"], item["dateTo"], item["reporDateFrom"], item["reporDateTo"], item["flowName"], item["flowNodeName"],
                                                       item["caseState"], item["userId"]
                                                       );
            }
        }
        #endregion

        public List<TableValue> GetXiuZhengInfo(string caseNo, string flowName)
        {
            List<TableValue> list = new List<TableValue>();
            // The table and the node name are chosen by flow: 暗漏维修流程 uses the leak correction
            // table and its 填写工作单 node, and any other flow uses the pipe table and 工单填写.
            string gongDanTableName = flowName == "暗漏维修流程" ? "暗漏维修工单数据修正表" : "管道维修工单数据修正表";
            string stationName = flowName == "暗漏维修流程" ? "填写工作单" : "工单填写";
            string strSql1 = "select 字段集 from [工单流程节点配置表] where 流程名称 = '" + ToSqlText(flowName) + "' and 节点名称 = '" + stationName + "'";
            // The node's 字段集 gives the columns to read. Outer commas are trimmed, and 是否同意修改 is
            // removed only when a comma comes before it. For example, ",A,B,是否同意修改," becomes
            // "A,B".
            var strFieldName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql1)).Trim(',');
            strFieldName = strFieldName.Replace(",是否同意修改", "");
            // The field list is spliced into the SELECT as column names, so the stored 字段集 must
            // name real columns of the correction table.
            string strSql = "select " + strFieldName + " from " + gongDanTableName + " where 工单编号 = '" + ToSqlText(caseNo) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dt == null || dt.Rows.Count < 1)
            {
                return list;
            }
            // Only the first row is read. Fields whose value is blank are left out, and the others
            // keep the order of the field list.
            for (int i = 0; i < strFieldName.Split(',').Length; i++)
            {
                var fieldValue = DBTool.ToString(dt.Rows[0][strFieldName.Split(',')[i]]);
                if (!string.IsNullOrWhiteSpace(fieldValue))
                {
                    TableValue item = new TableValue();
                    item.FieldName = strFieldName.Split(',')[i];
                    item.FieldValue = fieldValue;
                    list.Add(item);
                }
            }
            return list;
        }

        #region 附属设施统计
        /// <summary>
        /// 查询全部附属设施施工台账
        /// </summary>
        public Results<FuShuAccountModal> GetFuShuAccountList(string pageSize, string pageIndex, string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
                                                                       string department, string equipType, string maintenanceType, string team, string pipeSizeMin, string pipeSizeMax,
                                                                       string dateFromTD, string dateToTD, string dateFromQZ, string dateToQZ, string eventInfo)
        {
            Results<FuShuAccountModal> result = new Results<FuShuAccountModal>();
            string sCode = "", errMsg = "";

            int pSize = 0;
            int pIndex = 0;
            int iCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            FuShuManageOper oper = new FuShuManageOper();
            // Three date ranges plus equipment, maintenance and pipe-size filters; count and index
            // are echoed after the status.
            result.getMe = oper.GetFuShuAccountList(pSize, pIndex, sortFields, direction, year, month, dateFrom, dateTo,
                          department, equipType, maintenanceType, team, pipeSizeMin, pipeSizeMax, dateFromTD, dateToTD,
                          dateFromQZ, dateToQZ, eventInfo, out iCount, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;


            result.currentPageIndex = pIndex;
            result.totalRcdNum = iCount;
            return result;
        }

        /// <summary>
        /// 导出附属设施施工台账
        /// </summary>
        public Results<FuShuAccountDetailModal> ExportFuShuAccountList(string sortFields, string direction, string year, string month, string dateFrom, string dateTo,
                                                                       string department, string equipType, string maintenanceType, string team, string pipeSizeMin, string pipeSizeMax,
                                                                       string dateFromTD, string dateToTD, string dateFromQZ, string dateToQZ, string eventInfo)
        {

            Results<FuShuAccountDetailModal> result = new Results<FuShuAccountDetailModal>();
            string sCode = "0000", errMsg = "";
            FuShuManageOper oper = new FuShuManageOper();
            // The same filters as GetFuShuAccountList minus paging; every detail row is returned.
            result.getMe = oper.ExportFuShuAccountList(sortFields, direction, year, month, dateFrom, dateTo, department, equipType, maintenanceType, team,
                                 pipeSizeMin, pipeSizeMax, dateFromTD, dateToTD, dateFromQZ, dateToQZ, eventInfo, out sCode, out errMsg);
            result.say.statusCode = sCode;
            result.say.errMsg = errMsg;

            return result;
        }
        #endregion
        #endregion

        /// <summary>
        /// 转为可拼入SQL单引号字符串的文本
        /// </summary>
        private static string ToSqlText(object value)
        {
            // Doubles each single quote so the text can sit inside a quoted SQL literal; for
            // example, it's becomes it''s. A null or DBNull value becomes an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 转为带方括号的SQL对象名（支持 架构.表名 形式）
        /// </summary>
        private static string ToSqlName(string name)
        {
            // Splits a name such as dbo.表 into parts on each dot, so a dot inside a bracketed part
            // is split as well.
            string[] parts = Convert.ToString(name).Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // An already bracketed part is unwrapped first, with ]] turned back into ], so
                // that it is not bracketed twice.
                if (part.StartsWith("[") && part.EndsWith("]") && part.Length >= 2)
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                // Every part is bracketed again with each ] doubled. For example, dbo.[事件表]
                // becomes [dbo].[事件表], and a]b becomes [a]]b].
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

    }
}
