/*
 * Each public method here is a thin REST endpoint of the partial class CaseManageREST that turns
 * string request values into typed arguments and hands them to a business object. Most endpoints
 * create a new EventManageOper or FlowConfigOper for each call and read back a list plus out
 * statusCode and errMsg. They then copy those into a Results, Status or ResultData envelope: getMe
 * holds the data, say holds the status, and totalRcdNum and currentPageIndex are set for paged
 * lists. This part of the class declares no fields, so calls share no state and need no order. The
 * exceptions are GetTableList, which builds and runs its own SQL through DatabaseHelper, and
 * DeleteTableData, which checks a column before choosing a delete. FeedbackCaseData decodes its
 * table argument, and GetStationListByUserID and EditGISAttrs return a static helper's result
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using TelnoDex.Model.Parameter;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow;
using TelnoDex.Model.WorkFlow.FlowMark;
using TelnoDex.Common.WorkFlow;
using TelnoDex.Common;
using MelveTec.WorkFlowEngine;
using MelveTec.WorkFlowModel;
using Robot;
using CityServer.Lawer;
using System.Collections.Specialized;
using System.IO;
using TelnoDex.Common.EventManage;
using System.Data;
using Newtonsoft.Json;

namespace TelnoDex
{
    ///<summary>
    ///案件接口具体实现类
    ///</summary>
    public partial class CaseManageREST : ICaseManageREST
    {
        #region 工作台查询
        /// <summary>
        /// 工作台传POST参数 ，以修改案件不能打开的问题
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CaseItem> GetCaseOverviewBoxWithPagingPost(Stream stream)
        {
            // The POST body is read as text in the platform's default encoding, and the using
            // block disposes the reader, which also closes the request stream it wraps. Any
            // non-ASCII bytes sent raw are decoded by that encoding, while percent-escaped text is
            // left for ParseQueryString to decode.
            using (StreamReader reader = new StreamReader(stream, Encoding.Default))
            {
                // The body is parsed as a form or query string such as
                // "pageSize=20&pageIndex=1&userId=5". Values come back URL-decoded, and a key that
                // is absent reads as null.
                NameValueCollection queryNames = HttpUtility.ParseQueryString(reader.ReadToEnd());
                // This forwards every field to the GET-style GetCaseOverviewBoxWithPaging in the
                // same parameter order, so the two entry points return the same result. The keys
                // must match the client's spelling exactly, including "reporDateFrom" and
                // "reporDateTo". With the sample body above, every value except pageSize,
                // pageIndex and userId arrives as null.
                return GetCaseOverviewBoxWithPaging(queryNames["pageSize"], queryNames["pageIndex"], queryNames["sortFields"], queryNames["direction"], queryNames["sysType"],
                    queryNames["eventType"], queryNames["businessType"], queryNames["operType"], queryNames["station"], queryNames["eventState"], queryNames["eventInfo"],
                    queryNames["dateFrom"], queryNames["dateTo"], queryNames["reporDateFrom"], queryNames["reporDateTo"], queryNames["flowName"], queryNames["flowNodeName"],
                    queryNames["caseState"], queryNames["userId"]);
            }
        }
        /// <summary>
        /// 科室传递的参数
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
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CopyGiveInfo> GetCopyGiveOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
            string flowName, string flowNodeName, string caseState, string userId)
        {
            // This is the copy-give (抄送) list. It follows the same pattern as the other paged
            // boxes: parse the paging strings, query EventManageOper, then fill the envelope with
            // the rows, the total and the page index.
            Results<CopyGiveInfo> results = new Results<CopyGiveInfo>();

            // The "0000" default is never returned as is, because an out argument must be assigned
            // by the called method before it returns.
            string statusCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            // int.TryParse leaves 0 when the text is null, empty or not a whole number. For
            // example, pageIndex "2" becomes 2, while "2a" or a missing value becomes 0 and is
            // passed on as 0.
            int.TryParse(pageIndex, out n_pageIndex);
            int.TryParse(pageSize, out n_pageSize);
            EventManageOper eventInfoObj = new EventManageOper();
            // The string filters pass through untouched, so their blank and format handling is
            // decided entirely by EventManageOper.GetCopyGiveOverviewBoxWithPaging.
            results.getMe = eventInfoObj.GetCopyGiveOverviewBoxWithPaging(n_pageSize, n_pageIndex, sortFields, direction, sysType,
                eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo,
                flowName, flowNodeName, caseState, userId, out recordCount, out statusCode, out errMsg);
            // recordCount is the total over all pages, which the client needs to draw paging.
            // currentPageIndex echoes the parsed index, so an unparsable index is reported back as
            // 0.
            results.totalRcdNum = recordCount;
            results.currentPageIndex = n_pageIndex;
            // Status and message are copied even when rows came back, so a client must check
            // say.statusCode rather than whether getMe is empty.
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取逾期案件分页列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="stationName"></param>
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
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CaseItem> GetCaseOverdueBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string stationName,
            string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
            string flowName, string flowNodeName, string caseState, string userId)
        {
            // This is the overdue (逾期) list. It differs from the overview box only in the extra
            // stationName filter, which it passes straight through after sysType.
            Results<CaseItem> results = new Results<CaseItem>();

            string statusCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            // As in the other boxes, non-numeric paging text turns into 0 instead of failing the
            // request.
            int.TryParse(pageIndex, out n_pageIndex);
            int.TryParse(pageSize, out n_pageSize);
            EventManageOper eventInfoObj = new EventManageOper();

            // The overdue rule and the stationName filter are applied inside
            // EventManageOper.GetCaseOverdueBoxWithPaging; this method adds no filtering of its
            // own.
            results.getMe = eventInfoObj.GetCaseOverdueBoxWithPaging(n_pageSize, n_pageIndex, sortFields, direction, sysType, stationName,
                eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo,
                flowName, flowNodeName, caseState, userId, out recordCount, out statusCode, out errMsg);
            // The total and the echoed page index are set the same way as for the other paged
            // boxes.
            results.totalRcdNum = recordCount;
            results.currentPageIndex = n_pageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取工作台案件分页列表(收藏)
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
        public CityServer.Lawer.Results<CaseItem> GetCaseOverviewBoxWithPagingForFav(string pageSize, string pageIndex, string sortFields, string direction, string sysType,
           string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
           string flowName, string flowNodeName, string caseState, string userID, string isFav)
        {
            // This is the favourites (收藏) list. It takes the same filters as the overview box plus
            // caseState, userID and isFav.
            Results<CaseItem> results = new Results<CaseItem>();

            string statusCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            // A pageIndex or pageSize that fails to parse becomes 0 here.
            int.TryParse(pageIndex, out n_pageIndex);
            int.TryParse(pageSize, out n_pageSize);
            EventManageOper eventInfoObj = new EventManageOper();
            // userID and isFav are the last two filter arguments before the out parameters. How
            // isFav selects favourites is decided by EventManageOper, not here.
            results.getMe = eventInfoObj.GetCaseOverviewBoxWithPagingForFav(n_pageSize, n_pageIndex, sortFields, direction, sysType,
                eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo,
                flowName, flowNodeName, caseState, userID, isFav, out recordCount, out statusCode, out errMsg);
            // The envelope is filled exactly as in the other paged box endpoints.
            results.totalRcdNum = recordCount;
            results.currentPageIndex = n_pageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }


        #endregion


        #region 接件箱
        /// <summary>
        /// 获取接件箱案件分页列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventName"></param>
        /// <param name="userId"></param>
        /// <param name="receivedState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CaseItem> GetCaseReceivedBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string eventName, string userId, string receivedState, string eventInfo, string dateFrom, string dateTo)
        {
            // This is the receiving box (接件箱). It has a smaller filter set: eventName, userId,
            // receivedState, eventInfo and a date range.
            Results<CaseItem> results = new Results<CaseItem>();

            string statusCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            // Unparsable paging text becomes 0.
            int.TryParse(pageIndex, out n_pageIndex);
            int.TryParse(pageSize, out n_pageSize);
            EventManageOper eventInfoObj = new EventManageOper();
            // The filter order here must match EventManageOper.GetCaseReceivedBoxWithPaging. The
            // same filters are reused by ExportCaseReceivedBox and GetCaseReceivedBoxStateNum, so
            // the list, the export and the state counts describe the same set of cases.
            results.getMe = eventInfoObj.GetCaseReceivedBoxWithPaging(n_pageSize, n_pageIndex, sortFields, direction, sysType, eventName,
                userId, receivedState, eventInfo, dateFrom, dateTo, out recordCount, out statusCode, out errMsg);
            // The total and the page index are returned for client paging.
            results.totalRcdNum = recordCount;
            results.currentPageIndex = n_pageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 批量/单个导出接件箱数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventName"></param>
        /// <param name="userId"></param>
        /// <param name="receivedState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportCaseReceivedBox(string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string eventName, string userId, string receivedState, string eventInfo, string dateFrom, string dateTo)
        {
            // The export takes the same arguments as the receiving-box list. Its statusCode starts
            // empty rather than "0000", but the out call overwrites it either way.
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            int.TryParse(pageIndex, out n_pageIndex);
            int.TryParse(pageSize, out n_pageSize);
            EventManageOper eventInfoObj = new EventManageOper();
            // EventManageOper produces the export as one string and also reports a record count
            // through recordCount.
            string result = eventInfoObj.ExportCaseReceivedBox(n_pageSize, n_pageIndex, sortFields, direction, sysType, eventName,
                userId, receivedState, eventInfo, dateFrom, dateTo, out recordCount, out statusCode, out errMsg);
            // Unlike the list endpoints, this one sets no total or page index. The caller gets
            // only the status and the export string.
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The single export string becomes the one item placed in getMe.
            results.getMe.Add(result);
            return results;
        }
        /// <summary>
        /// 获取接件箱事件名称列表
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetCaseReceivedEventName()
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // The event-name list used to fill the receiving box's name filter is returned as it
            // comes, with its status.
            List<string> result = eventInfoObj.GetCaseReceivedEventName(out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 获取接件箱不同状态的案件数量
        /// </summary>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="userId">用户id</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<EventItemState> GetCaseReceivedBoxStateNum(string sysType, string eventName, string userId, string receivedState, string eventInfo, string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // The counts per received state are computed by EventManageOper from the same filters
            // the receiving-box list takes. Each EventItemState is one state with its number.
            List<EventItemState> result = eventInfoObj.GetCaseReceivedBoxStateNum(sysType, eventName, userId, receivedState, eventInfo, dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        #endregion

        #region 城市数字化案件管理

        /// <summary>
        /// 获取案件中心所属科室
        /// </summary>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetCaseOverviewStationName(string sysType)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // sysType is passed after the out arguments because that is how
            // EventManageOper.GetCaseOverviewStationName orders its parameters.
            List<string> result = eventInfoObj.GetCaseOverviewStationName(out statusCode, out errMsg, sysType);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        #endregion

        #region 工结查询

        /// <summary>
        /// 通过案件编号获取可修正的表和字段
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventCode"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowTableInfo> GetAllowCorrectInfoByCaseNo(string userID, string eventCode, string caseNo, string flowName)
        {
            CityServer.Lawer.Results<FlowTableInfo> results = new Results<FlowTableInfo>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // The tables and fields of a case that may still be corrected are looked up by userID,
            // eventCode, caseNo and flowName together. The list is returned as it comes.
            results.getMe = eventInfoObj.GetAllowCorrectInfoByCaseNo(userID, eventCode, caseNo, flowName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 批量/单个导出已办箱数据
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string businessType,
            string eventState, string eventInfo, string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            // Unparsable paging text becomes 0 before the done-box export is built.
            int.TryParse(pageIndex, out n_pageIndex);
            int.TryParse(pageSize, out n_pageSize);
            EventManageOper eventInfoObj = new EventManageOper();
            // The export string is built from the user's done-box filters, and recordCount is
            // filled but not placed in the envelope.
            string result = eventInfoObj.ExportDoneBox(userID, n_pageSize, n_pageIndex, sortFields, direction, businessType, eventState,
                eventInfo, dateFrom, dateTo, out recordCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // As with the receiving-box export, the one export string is the only item in getMe.
            results.getMe.Add(result);
            return results;
        }
        #endregion

        #region 通用案件NEW
        /// <summary>
        /// 获取事件状态的数目
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="boxType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<EventItemState> GetEventStateNum(string userID, string businessType, string eventState, string eventInfo,
            string dateFrom, string dateTo, string boxType)
        {
            CityServer.Lawer.Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // boxType tells EventManageOper which box the state counts are for. The other
            // arguments are the same filters that box's list uses.
            List<EventItemState> result = eventInfoObj.GetEventStateNum(userID, businessType, eventState, eventInfo,
             dateFrom, dateTo, boxType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 获取事件状态的数目(已收案 未收案 收藏案件 已办结)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo,
            string station, string reportDepart, string reporter,
           string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType)
        {
            CityServer.Lawer.Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // station comes after the out arguments because that is the parameter order of
            // EventManageOper.GetEventBoxStateNum. Keep it there when adding filters, because the
            // positional call would otherwise shift every value after it.
            List<EventItemState> result = eventInfoObj.GetEventBoxStateNum(userID, businessType, eventState, eventName, eventInfo,
             reportDepart, reporter, dateFrom, dateTo, sysType, excludeStates, area, timeType, out statusCode, out errMsg, station);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 获取事件状态的数目(无工作流的案件类型调用此接口)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<EventItemState> GetEventBoxStateNumNoFlow(string userID, string businessType, string eventState, string eventName, string eventInfo,
            string station, string reportDepart, string reporter,
           string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType)
        {
            CityServer.Lawer.Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // This is the variant for case types without a workflow. It takes the same arguments
            // in the same order as GetEventBoxStateNum and calls
            // EventManageOper.GetEventBoxStateNumNoFlow.
            List<EventItemState> result = eventInfoObj.GetEventBoxStateNumNoFlow(userID, businessType, eventState, eventName, eventInfo,
             reportDepart, reporter, dateFrom, dateTo, sysType, excludeStates, area, timeType, out statusCode, out errMsg, station);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 批量提交建设项目
        /// </summary>
        /// <param name="models"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> bulkCloseProject(List<CaseItem> models, string userID)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // The whole models list and userID go to EventManageOper.bulkCloseProject in one call,
            // which reports back a single string.
            string resutl = eventInfoObj.bulkCloseProject(models, userID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // That one string is returned as the only item of getMe, alongside the status.
            results.getMe.Add(resutl);
            return results;

        }
        #endregion
        #region 案件检查修改
        /// <summary>
        /// 获取待修正的案件列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CaseItem> GetUnCheckCaseList(string userId, string flowName, string flowNodeName, string searchKeywords, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction)
        {
            CityServer.Lawer.Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "";
            string errMsg = "";
            // Both paging values are parsed the same way, with 0 when parsing fails.
            int nPageSize;
            int.TryParse(pageSize, out nPageSize);
            int nPageIndex;
            int.TryParse(pageIndex, out nPageIndex);
            // This list is paged by EventManageOper, but its total is not reported back, so the
            // envelope carries no totalRcdNum or currentPageIndex.
            List<CaseItem> result = new EventManageOper().GetUnCheckCaseList(userId, flowName, flowNodeName, searchKeywords, dateFrom, dateTo, nPageSize, nPageIndex, sortFields, direction, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 获取流程节点的检查配置
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<Model.EventManage.FlowCheckConfig> GetCaseCheckConfig(string flowName)
        {
            CityServer.Lawer.Results<Model.EventManage.FlowCheckConfig> results = new Results<Model.EventManage.FlowCheckConfig>();
            string statusCode = "";
            string errMsg = "";


            // The check configuration of the flow named is read as a single object.
            Model.EventManage.FlowCheckConfig result = new EventManageOper().GetCaseCheckConfig(flowName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // When no configuration is found, getMe stays with no item instead of holding a null,
            // so clients can test for an empty list.
            if (result != null)
            {
                results.getMe.Add(result);
            }
            return results;
        }
        #endregion
        #region 生产运营事件中心

        /// <summary>
        /// 获取生产运营事件中心的流程节点及各节点数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowCenterData> GetFlowCenterData(string userID, string type, string sysType, int isAll = 0)
        {
            CityServer.Lawer.Results<FlowCenterData> results = new Results<FlowCenterData>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // isAll defaults to 0 and is passed on unchanged. Its meaning, and the node counts per
            // flow step, come from EventManageOper.GetFlowCenterData.
            List<FlowCenterData> result = eventInfoObj.GetFlowCenterData(userID, type, sysType, out statusCode, out errMsg, isAll);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 刷新中心缓存
        /// </summary>
        /// <param name="userIds"></param>
        /// <param name="type"></param>
        /// <param name="systemType"></param>
        /// <param name="isAll">是否包含上级部门此科室的数据，主要是用于先划转科室后划转上级部门以及大屏需要统计所有科室的情况</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> RefreshFlowCenterDataCache(string userIds, string type, string systemType, int isAll = 0)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();

            // A refresh needs at least one of type or systemType. When both are blank, the method
            // returns at once with status "1001" and "参数不能为空", without touching any cache.
            if (string.IsNullOrWhiteSpace(type) && string.IsNullOrWhiteSpace(systemType))
            {
                results.say.statusCode = "1001";
                results.say.errMsg = "参数不能为空";
                return results;
            }
            EventManageOper eventInfoObj = new EventManageOper();
            // userIds is passed after type and systemType, which differs from this method's own
            // parameter order. isAll is passed as given, with 0 as its default.
            var result = eventInfoObj.RefreshFlowCenterDataCache(type, systemType, userIds, isAll);
            // Whatever strings the refresh reports are appended to getMe. Status is set only in
            // the blank-argument case above.
            results.getMe.AddRange(result);
            return results;
        }
        /// <summary>
        /// 获取生产运营事件中心的流程节点及各节点数量    ,用于关联事项发送到指定节点
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <param name="systemType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowCenterData> GetFlowCenterDataForRelateEvent(string userID, string type, string systemType)
        {
            CityServer.Lawer.Results<FlowCenterData> results = new Results<FlowCenterData>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // This returns the flow nodes and their counts for relating an event to a chosen node,
            // using userID, type and systemType as they come.
            List<FlowCenterData> result = eventInfoObj.GetFlowCenterDataForRelateEvent(userID, type, systemType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 获取生产运营事件中心的流程节点及各节点数量    ,用于巡检发送到指定节点
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowCenterData> GetFlowCenterDataAppointEventName(string eventName, string eventType)
        {
            CityServer.Lawer.Results<FlowCenterData> results = new Results<FlowCenterData>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // The node list for inspection dispatch is chosen by eventName and eventType alone,
            // with no user filter.
            List<FlowCenterData> result = eventInfoObj.GetFlowCenterDataAppointEventName(eventName, eventType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 根据案件号获取案件的流程图
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowMapData> GetFlowMapDataForCaseNo(string caseNo, string userId, string isAll)
        {
            CityServer.Lawer.Results<FlowMapData> results = new Results<FlowMapData>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // isAll stays a string here and goes to EventManageOper as is, together with caseNo
            // and userId, to build the case's flow map.
            List<FlowMapData> result = eventInfoObj.GetFlowMapDataForCaseNo(caseNo, userId, isAll, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }

        /// <summary>
        /// 根据案件号获取案件的流程图,含节点分支ID
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowMapData> GetFlowMapDataForCaseNoWithBranch(string caseNo, string userId, string isAll)
        {
            CityServer.Lawer.Results<FlowMapData> results = new Results<FlowMapData>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // This is the same lookup as GetFlowMapDataForCaseNo, but
            // EventManageOper.GetFlowMapDataForCaseNoWithBranch also returns each node's branch
            // ID.
            List<FlowMapData> result = eventInfoObj.GetFlowMapDataForCaseNoWithBranch(caseNo, userId, isAll, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 根据案件编号获取该案件的流程图
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<Node> GetCaseFlowMap(string caseNo, string userId)
        {
            CityServer.Lawer.Results<Node> results = new Results<Node>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // Here the flow map is returned as workflow Node items rather than FlowMapData.
            List<Node> result = eventInfoObj.GetCaseFlowMap(caseNo, userId, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = result;
            return results;
        }
        /// <summary>
        /// 获取案件的日志
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CaseLogItem> EventLogQuery(string caseNo)
        {
            CityServer.Lawer.Results<CaseLogItem> results = new Results<CaseLogItem>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventInfoObj = new EventManageOper();
            // The case log is fetched by case number only. getMe is set before the status, which
            // makes no difference to the reply.
            List<CaseLogItem> result = eventInfoObj.EventLogQuery(caseNo, out statusCode, out errMsg);
            results.getMe = result;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion
        #region 工作台的几个下拉列表相关的接口

        /// <summary>
        /// 获取权限科室
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="isAll">判断取得列表的范围，为空时取 1</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetStationListByUserID(string userID, string sysType, string isAll)
        {
            // A blank isAll is replaced by "1" before the lookup, so an empty value and "1" give
            // the same list.
            isAll = string.IsNullOrWhiteSpace(isAll) ? "1" : isAll;
            // The Results built by WorkFlowManageOper.GetStation, status included, is returned
            // without being wrapped again.
            return WorkFlowManageOper.GetStation(userID, isAll, sysType);
        }
        #endregion

        #region 专用扩展接口,根据查询条件返回表中的记录及字段
        /// <summary>
        /// 自服务模块专用接口
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.ResultData<string> GetTableList(string tableName, string queryCondition, string orderField, string orderMode)
        {
            // This endpoint uses ResultData instead of Results. The JSON of the rows goes into
            // DataList, and Success or Exception records the outcome.
            CityServer.Lawer.ResultData<string> results = new CityServer.Lawer.ResultData<string>();
            try
            {
                // The checks run in order: table name given, table name accepted by
                // IsSafeTableName, then condition given. The first that fails throws, and its
                // message becomes the reply through the catch below.
                if (String.IsNullOrWhiteSpace(tableName))
                { throw new Exception("查询表名未赋值"); }
                if (!IsSafeTableName(tableName))
                { throw new Exception("查询表名无效"); }
                if (String.IsNullOrWhiteSpace(queryCondition))
                { throw new Exception("查询条件未赋值"); }
                // Ordering is added only when both orderField and orderMode are given. If only one
                // of them is given, the query simply has no ordering.
                string orderBy = "";
                if (!String.IsNullOrWhiteSpace(orderField) && !String.IsNullOrWhiteSpace(orderMode))
                {
                    // The sort field must pass the same IsSafeTableName check as the table name.
                    // The mode is compared in lower case, so "DESC", "Desc" and "desc" are all
                    // accepted, while any other word throws.
                    if (!IsSafeTableName(orderField) || (orderMode.ToLower() != "asc" && orderMode.ToLower() != "desc"))
                    { throw new Exception("排序字段或排序方式无效"); }
                    // With orderField "ID" and orderMode "DESC", orderBy is " order by ID DESC",
                    // keeping the mode's original case.
                    orderBy = string.Format(" order by {0} {1}", orderField, orderMode);
                }
                string sql = "select * from {0} where {1} {2}";
                // For tableName "T", queryCondition "1=1" and the ordering above, the text becomes
                // "select * from T where 1=1  order by ID DESC". Without ordering, it ends in a
                // single trailing space.
                sql = string.Format(sql, tableName, queryCondition, orderBy);
                string strRetSg = "";
                // On failure the helper returns null and puts its error text in strRetSg, which is
                // turned into an exception just below.
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strRetSg);
                if (dt == null)
                {
                    throw new Exception(strRetSg);
                }

                // Json.NET writes a DataTable as an array of objects keyed by column name, and
                // that whole array is sent as one string in DataList.
                results.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                results.Success();

                return results;
            }
            catch (Exception e)
            {

                // Every failure, including the argument checks above and the database error, ends
                // here. The exception is recorded in the envelope instead of being rethrown to the
                // service host.
                results.Exception(e);
                return results;
            }


        }
        #endregion
        #region 新增流程表单接口
        /// <summary>
        /// 获取表字段信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="includeFields"></param>
        /// <param name="excludeFields"></param>
        /// <param name="allowNoValue"></param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetTableDataInfo(string tableName, string id, string key, string value, string includeFields, string excludeFields,
            string allowNoValue)
        {
            CityServer.Lawer.Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // With no id, the record is found by the key/value pair, shaped by includeFields and
            // excludeFields, and allowNoValue is passed along. When an id is given, that lookup by
            // id alone is used, and key, value and the field lists are ignored.
            if (string.IsNullOrWhiteSpace(id))
                results.getMe = flowOperObj.GetTableDataInfo(tableName, key, value, includeFields, excludeFields, out statusCode, out errMsg, allowNoValue);
            else
                results.getMe = flowOperObj.GetTableDataInfo(tableName, id, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 按照分组获取表的字段信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="includeFields"></param>
        /// <param name="excludeFields"></param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetTableGroupMetaByFields(string tableName, string includeFields,
         string excludeFields)
        {
            CityServer.Lawer.Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // This returns the table's field metadata grouped by field group, limited by
            // includeFields and excludeFields.
            results.getMe = flowOperObj.GetTableGroupMetaByFieldGroup(tableName, includeFields, excludeFields, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 保存表数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="userId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<int> SaveTableDataInfo(string tableName, string userId, FlowNodeMeta data)
        {
            CityServer.Lawer.Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // userId is passed after the out arguments. The int that FlowConfigOper reports is
            // returned as the only item of getMe.
            int result = flowOperObj.SaveTableDataInfo(tableName, data, out statusCode, out errMsg, userId);
            results.getMe.Add(result);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 保存表数据并同步到事件表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="eventCode"></param>
        /// <param name="eventTableName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<int> SaveTableDataAndSyncInfo(string tableName, string eventCode, string eventTableName, FlowNodeMeta data)
        {
            CityServer.Lawer.Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The save and the sync into eventTableName for eventCode are both done by one
            // FlowConfigOper call, and its single int result is returned.
            int result = flowOperObj.SaveTableDataAndSyncInfo(tableName, eventCode, eventTableName, data, out statusCode, out errMsg);
            results.getMe.Add(result);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        public Results<int> EditTableDataInfo(string tableName, string key, string value, string id, string userId, FlowNodeMeta data)
        {
            CityServer.Lawer.Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // An id stands in for a missing key. For example, key "" and id "7" become key "ID"
            // and value "7". When a key is given, the id is ignored and the key/value pair picks
            // the row.
            if (!string.IsNullOrWhiteSpace(id) && string.IsNullOrWhiteSpace(key))
            {
                key = "ID";
                value = id;
            }
            // The edit count or code from FlowConfigOper is returned as the single item of getMe,
            // with userId passed last.
            int result = flowOperObj.EditTableDataInfo(tableName, key, value, data, out statusCode, out errMsg, userId);
            results.getMe.Add(result);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }
        public Results<int> DeleteTableData(string tableName, string id, string userId)
        {
            CityServer.Lawer.Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            int result = 0;
            // The presence of a 是否删除 column decides the kind of delete. The errMsg from this check
            // is overwritten by the delete call below.
            bool isLogicDelete = DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", out errMsg);
            // A table with that column gets a logical delete that records userId. Any other table
            // gets a delete by id through FlowConfigOper.DeleteTableData.
            if (isLogicDelete)
            {
                result = flowOperObj.LogicalDeleteTableData(tableName, id, userId, out statusCode, out errMsg);
            }
            else
            {
                result = flowOperObj.DeleteTableData(tableName, id, out statusCode, out errMsg);
            }
            results.getMe.Add(result);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }


        public Status LogicalDeleteTableData(string tableName, string id, string userId)
        {
            CityServer.Lawer.Status results = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // This always takes the logical path without checking the column. Only the status
            // reaches the caller, and the int that FlowConfigOper returns is not part of the
            // reply.
            int result = flowOperObj.LogicalDeleteTableData(tableName, id, userId, out statusCode, out errMsg);
            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;

        }

        #endregion


        #region 出门证专用接口



        public Results<AccountConfig> GetAccountConfigInfo(string accountName)
        {
            CityServer.Lawer.Results<AccountConfig> results = new Results<AccountConfig>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The configuration of the account (登记簿) named is returned as the list FlowConfigOper
            // builds.
            results.getMe = flowOperObj.GetAccountConfigInfo(accountName, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取登记簿的分页列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateField"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="accountName"></param>
        /// <param name="info"></param>        
        /// <returns></returns>
        public Results<AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, string device)
        {
            CityServer.Lawer.Results<AccountModel> results = new Results<AccountModel>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            // Unparsable paging text becomes 0 here, as in the case boxes.
            int.TryParse(pageIndex, out n_pageIndex);
            int.TryParse(pageSize, out n_pageSize);
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The date range applies to the column named by dateField. sqlWhere, userId and device
            // are passed through to FlowConfigOper, which builds the page and fills recordCount.
            results.getMe = flowOperObj.GetAccountPageList(dateFrom, dateTo, dateField, n_pageSize, n_pageIndex, sortFields, direction, accountName, info, sqlWhere, userId, device, out recordCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The page index and total are set after the status, the reverse of the case boxes,
            // which makes no difference to the reply.
            results.currentPageIndex = n_pageIndex;
            results.totalRcdNum = recordCount;
            return results;
        }
        /// <summary>
        /// 导出登记簿的列表
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="IDArrs"></param>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>
        public Results<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The export takes a filter like the page list's, plus IDArrs, whose format is defined
            // by FlowConfigOper.ExportAccountList. It returns the strings FlowConfigOper produces.
            results.getMe = flowOperObj.ExportAccountList(accountName, info, dateFrom, dateTo, IDArrs, sqlWhere, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        #endregion


        #region 反馈接口
        public Results<string> GetJsonDataFromTable(string tableName, string caseNo)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The rows of tableName for caseNo come back as strings built by
            // FlowConfigOper.GetJsonDataFromTable.
            results.getMe = flowOperObj.GetJsonDataFromTable(tableName, caseNo, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 根据案件号,分组获取无需回传的 反馈表列表
        /// </summary>
        /// <param name="bizName">系统标识</param>
        /// <param name="caseNo">案件号</param>
        /// <param name="projectNo">巡检编号</param>
        /// <param name="type">方案标识</param>
        /// <param name="eventCode">事件编码</param>
        /// <returns></returns>
        public Results<string> GetFeedbackTableList(string bizName, string caseNo, string projectNo, string type, string eventCode)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The arguments are reordered to FlowConfigOper's signature, with eventCode before
            // type, while this method receives type before eventCode. Keep the two orders matched
            // by name when editing.
            results.getMe = flowOperObj.GetFeedbackTableList(bizName, caseNo, projectNo, eventCode, type, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 根据案件号,直接获取需要弹框反馈的表即：回传列表
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="caseNo"></param>
        /// <param name="projectNo"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetFeedbackTableListDetail(string bizName, string caseNo, string projectNo, string eventCode)
        {
            CityServer.Lawer.Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // This returns the tables that need a feedback pop-up (回传) for the case, chosen by
            // bizName, caseNo, projectNo and eventCode.
            results.getMe = flowOperObj.GetFeedbackTableListDetail(bizName, caseNo, projectNo, eventCode, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取所有反馈表
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="projectNo"></param>
        /// <param name="eventCode"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Results<string> GetEventFeedbackTableList(string bizName, string eventCode, string projectNo, string type)
        {
            CityServer.Lawer.Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // caseNo is always sent as "" because this endpoint lists tables per event or plan
            // rather than per case. When eventCode and projectNo are both blank, the extra true
            // argument asks FlowConfigOper for its unfiltered form.
            if (string.IsNullOrWhiteSpace(eventCode) && string.IsNullOrWhiteSpace(projectNo))
            {
                results.getMe = flowOperObj.GetFeedbackTableList(bizName, "", projectNo, eventCode, type, out statusCode, out errMsg, true);
            }
            else
            {
                // When either eventCode or projectNo is given, the plain overload filters by them,
                // in FlowConfigOper's argument order.
                results.getMe = flowOperObj.GetFeedbackTableList(bizName, "", projectNo, eventCode, type, out statusCode, out errMsg);
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }
        /// <summary>
        /// 自服务模块专用接口
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Results<CaseFeedbackData> GetFeedbackTableListFromEvent(string eventName, string eventCode, string type)
        {
            CityServer.Lawer.Results<CaseFeedbackData> results = new Results<CaseFeedbackData>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The feedback tables of an event name and code are returned as CaseFeedbackData
            // items, chosen by type.
            results.getMe = flowOperObj.GetFeedbackTableListFromEvent(eventName, eventCode, type, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }
        /// <summary>
        /// 获取反馈表详细字段
        /// </summary>
        /// <param name="layerName">反馈表名</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="feedbackID">反馈表的id</param>
        /// <param name="defaultParam">默认的参数</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetFeedbackTableInfo(string layerName, string flowName, string nodeName, string feedbackID, string defaultParam)
        {
            CityServer.Lawer.Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // defaultParam is passed through as is for FlowConfigOper to apply to the fields of
            // the feedback table it reads.
            results.getMe = flowOperObj.GetFeedbackTableInfo(layerName, flowName, nodeName, feedbackID, defaultParam, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 更新反馈表信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<int> UpdateFeedbackData(string ID, FeedbackData data)
        {
            CityServer.Lawer.Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The record is picked by the ID passed separately from data. The int from
            // FlowConfigOper is returned as the one item of getMe.
            int result = flowOperObj.UpdateFeedbackData(ID, data, out statusCode, out errMsg);
            results.getMe.Add(result);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }
        /// <summary>
        /// 保存反馈表信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<int> SaveFeedbackData(FeedbackData data)
        {
            CityServer.Lawer.Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // A new feedback record is saved from data alone, and the int reported by
            // FlowConfigOper becomes the one item of getMe.
            int result = flowOperObj.SaveFeedbackData(data, out statusCode, out errMsg);
            results.getMe.Add(result);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }
        #endregion
        #region 外部回调接口
        /// <summary>
        /// 获取反馈信息列表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="caseNo"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetFeedbackInfoList(string tableName, string caseNo, string eventCode)
        {
            CityServer.Lawer.Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The feedback rows of tableName for the case and event are returned as FlowNodeMeta
            // items.
            results.getMe = flowOperObj.GetFeedbackInfoList(tableName, caseNo, eventCode, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }
        public CityServer.Lawer.Status FeedbackEventData(FlowInfoPostParam data)
        {
            CityServer.Lawer.Status results = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // Only status and message reach the caller. The int that FlowConfigOper reports is not
            // returned.
            int result = flowOperObj.FeedbackEventData(data, out statusCode, out errMsg);
            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 外业采集反馈给案件中心调用
        /// </summary>
        /// <param name="data"></param>
        /// <param name="table"></param>
        /// <param name="group"></param>
        /// <param name="baseEncrypt"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status FeedbackCaseData(FlowInfoPostParam data, string table, string group,string baseEncrypt)
        {
            CityServer.Lawer.Status results = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // Decoding happens only when baseEncrypt is non-blank and a table value is present.
            // Otherwise the table value is used exactly as received.
            if (!string.IsNullOrWhiteSpace(baseEncrypt) && !string.IsNullOrWhiteSpace(table))
            {
                // Convert.FromBase64String throws on text that is not valid Base64. There is no
                // catch here, so that error leaves the method.
                byte[] bytes=Convert.FromBase64String(table);
                // The bytes are read in the platform's default encoding, so the sender must have
                // encoded in the same one.
                table = System.Text.Encoding.Default.GetString(bytes);
                // URL-decoding runs after the Base64 step, which reverses a sender that
                // URL-encoded the name first and then Base64-encoded it.
                table = HttpUtility.UrlDecode(table);
            }
            // The possibly decoded table name, together with the group and data, goes to
            // FlowConfigOper.FeedbackCaseData, and only its status is returned.
            int result = flowOperObj.FeedbackCaseData(data, table, group, out statusCode, out errMsg);
            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 通过案件编码获取建设施工信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Results<ConstructSupervision> GetConstructSupervisionData(string caseNo)
        {
            Results<ConstructSupervision> results = new Results<ConstructSupervision>();
            string statusCode = "0000";
            string errMsg = "";
            var flowOperObj = new FlowConfigOper();
            // The construction records of the case are returned as FlowConfigOper builds them. The
            // "0000" default is replaced by the out call.
            results.getMe = flowOperObj.GetConstructSupervisionData(caseNo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 通过事件编码获取建设施工信息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<ConstructSupervision> GetSupervisionDataByEventCode(string eventCode)
        {
            Results<ConstructSupervision> results = new Results<ConstructSupervision>();
            string statusCode = "0000";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
           // This is the same lookup keyed by event code instead of case number.
           results.getMe=flowOperObj.GetSupervisionDataByEventCode(eventCode, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 通过隐患排查计划生成的编号,获取随机生成案件的列表
        /// </summary>
        /// <param name="taskCode"></param>
        /// <param name="accountID"></param>
        /// <param name="bizType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<HiddenDangerEventModel> GetHiddenEventListByTaskCode(string taskCode, string accountID, string bizType)
        {
            Results<HiddenDangerEventModel> results = new Results<HiddenDangerEventModel>();
            string statusCode = "0000";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // The cases generated from a hidden-danger plan's task code are filtered by accountID
            // and bizType in FlowConfigOper.
            results.getMe = flowOperObj.GetHiddenEventListByTaskCode(taskCode, accountID, bizType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 根据上报人的id获取案件和施工信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<ConstructSupervision> GetSupervisionDataByUserID(string pageSize, string pageIndex, string sortFields, string direction, string userID)
        {
            Results<ConstructSupervision> results = new Results<ConstructSupervision>();
            string statusCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int n_pageIndex = 0;
            int n_pageSize = 0;
            int.TryParse(pageIndex, out n_pageIndex);
            // Unparsable paging text becomes 0 before the reporter's records are paged.
            int.TryParse(pageSize, out n_pageSize);
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // userID is treated as the reporter's ID by
            // FlowConfigOper.GetSupervisionDataByReporterID, which also fills the total.
            results.getMe = flowOperObj.GetSupervisionDataByReporterID(n_pageSize, n_pageIndex, sortFields, direction, userID, out recordCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = n_pageIndex;
            results.totalRcdNum = recordCount;
            return results;
        }
        #endregion
        #region 外部反馈数据


        /// <summary>
        /// 获取外部反馈数据
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Results<GisProperty> GetGisPropertyUpdateData(string caseNo)
        {
            Results<GisProperty> results = new Results<GisProperty>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOperObj = new FlowConfigOper();
            // A single GisProperty is read for the case and becomes the only item of getMe.
            var result = flowOperObj.GetGisPropertyUpdateData(caseNo, out statusCode, out errMsg);
            results.getMe.Add(result);
            results.say.statusCode =statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion

        #region GIS空间数据编辑
        public ResultWithoutData EditGISAttrs(string caseNO,string xy,TableValue[] attrs)
        {
            // The GIS attribute edit is delegated to the static GisGatherOper.EditGISAttrs, which
            // takes the case number, the coordinate text and the attributes, and its result is
            // returned unchanged.
            return GisGatherOper.EditGISAttrs(caseNO, xy, attrs);

        }
        #endregion
    }
}
