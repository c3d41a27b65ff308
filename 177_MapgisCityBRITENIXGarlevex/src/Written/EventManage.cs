using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using MapgisCity_BRITENIX_Product;

namespace MapgisCity_BRITENIX_Garlevex
{
    /// <summary>
    /// The case jobs 177's service hands each call to (EventManage, which no file holds). They are 179's jobs of
    /// the same names and values on its patrol events and maintenance work orders: the second form's event box,
    /// its counts and checks (EventManageOperV2, CaseManageV2.EventVerifyPass: 501 there, README.md 179's row),
    /// the orders' lists, export and details (CaseManageV2), the event's report and the flow's moves (CaseManage),
    /// the order's save and dispatch (176's CaseManageSelveLia, as 179's EventManageOperV2 hands them on).
    /// </summary>
    public static class EventManage
    {
        public static int ReportPatrolEvent(PatrolEvent pEvent, out string statusCode, out string errMsg)
        {
            return new CaseManageV2().ReportPatrolEvent(pEvent, out statusCode, out errMsg);
        }

        /// <summary>
        /// A user's information by a code: no file names what the code is (a customer's number, a meter's, a
        /// login's) nor what the user's information holds, so it answers 501 (README.md, 177's row).
        /// </summary>
        public static List<UserInfo> UserInfoQuery(string infoCode, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public static List<TelnoDex.EventItemV2> GetEventBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventState,
            string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return new EventManageOperV2().GetEventBoxWithPaging(pageSize, pageIndex, sortFields, direction, dateFrom, dateTo, eventState, eventType, eventClass, eventInfo,
                eventDepart, eventReporter, out totalRcdNum, out statusCode, out errMsg);
        }

        public static List<TelnoDex.EventItemV2> GetVerifyEventBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo,
            string eventType, string eventClass, string eventInfo, string eventDepart, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return new EventManageOperV2().GetVerifyEventBoxWithPaging(pageSize, pageIndex, sortFields, direction, dateFrom, dateTo, eventType, eventClass, eventInfo, eventDepart,
                out totalRcdNum, out statusCode, out errMsg);
        }

        public static List<TelnoDex.EventItemState> GetEventStateNum(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart,
            string eventReporter, out string statusCode, out string errMsg)
        {
            return new EventManageOperV2().GetEventStateNum(dateFrom, dateTo, eventState, eventType, eventClass, eventInfo, eventDepart, eventReporter, out statusCode, out errMsg);
        }

        public static string EventVerifyPass(string eventID, string userID, string opinion)
        {
            return CaseManageV2.EventVerifyPass(eventID, userID, opinion);
        }

        public static List<CaseItemV2> GetGongDanBaseInfoV2(string caseID, out string statusCode, out string errMsg)
        {
            return new CaseManageV2().GetGongDanBaseInfoV2(caseID, out statusCode, out errMsg);
        }

        /// <summary>The work orders made from an event (179's GetCaseInfoByEventID), each with its dispatch and handling as GetGongDanBaseInfoV2 reads it.</summary>
        public static List<CaseItemV2> GetCaseDispatchInfo(string eventID, out string statusCode, out string errMsg)
        {
            int id;
            if (!int.TryParse(eventID, out id))
            {
                statusCode = "1001";
                errMsg = "事件ID无效";
                return null;
            }
            List<CaseItem> orders = new EventManageOper().GetCaseInfoByEventID(id, out statusCode, out errMsg);
            if (orders == null)
                return null;
            List<CaseItemV2> items = new List<CaseItemV2>();
            foreach (CaseItem order in orders)
            {
                List<CaseItemV2> one = GetGongDanBaseInfoV2(order.CaseID, out statusCode, out errMsg);
                if (one == null)
                    return null;
                items.AddRange(one);
            }
            return items;
        }

        /// <summary>An order saved from its event: its CASEID, -1 when none was saved.</summary>
        public static int SaveCaseInfo(CaseItemV2 item, out string statusCode, out string errMsg)
        {
            List<CaseItemV2> saved = new EventManageOperV2().SaveCaseInfo(item, out statusCode, out errMsg);
            return saved == null || saved.Count == 0 ? -1 : DBTool.ToInt(saved[0].CaseID);
        }

        /// <summary>
        /// The order dispatched into the flow (176's LaunchWXFlow); its handling level (处理级别, in hours, as 176 reckons
        /// it from the hotline's dispatch and deadline) sets when it is due (预计完成时间), else it is due at once as
        /// 179's dispatch without a level.
        /// </summary>
        public static int LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion, string level,
            out string statusCode, out string errMsg)
        {
            double hours;
            string due = double.TryParse(level, out hours) ? DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss") : "";
            return MapgisCity_BRITENIX_GL.CaseManageSelveLia.LaunchWXFlow(dispatchMan, dispatchManID, flowName, underTakeMan, caseID, eventID, opinion, "", due, out statusCode, out errMsg);
        }

        public static string CaseHandOver(GalroRex.CaseInfo caseInfo) => CaseManageV2.CaseHandOver(caseInfo);
        public static string CaseHandBack(GalroRex.CaseInfo caseInfo) => CaseManageV2.CaseHandBack(caseInfo);
        public static string CaseDrawBack(GalroRex.CaseInfo caseInfo) => CaseManageV2.CaseDrawBack(caseInfo);

        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandOverTree(int stepID, int direction, string nextActiveName)
        {
            return CaseManage.GetHandoverTree(stepID, direction, nextActiveName);
        }

        public static List<CaseItemV2> SelectDoingCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType,
            string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state,
            out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return new CaseManageV2().GetMaintenanceDoingCaseList(userID, pageIndex, pageSize, sortFields, direction, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo,
                dispatchDateFrom, dispatchDateTo, dispatchMan, isRead, state, out totalRcdNum, out statusCode, out errMsg);
        }

        public static List<CaseItemV2> SelectDoneCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType,
            string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state,
            out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return new CaseManageV2().GetMaintenanceDoneCaseList(userID, pageIndex, pageSize, sortFields, direction, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo,
                dispatchDateFrom, dispatchDateTo, dispatchMan, isRead, state, out totalRcdNum, out statusCode, out errMsg);
        }

        public static List<CaseItemV2> SelectCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType,
            string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead,
            string state, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return new CaseManageV2().GetAllWorkBillInfo(userID, pageIndex, pageSize, sortFields, direction, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo,
                dispatchDateFrom, dispatchDateTo, dispatchMan, depart, isRead, state, out totalRcdNum, out statusCode, out errMsg);
        }

        public static string ExportCaseList(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo,
            string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state, out string statusCode, out string errMsg)
        {
            return new CaseManageV2().ExportWorkBillInfo(userID, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan,
                depart, isRead, state, out statusCode, out errMsg);
        }
    }

    /// <summary>A user's information (UserInfoQuery's answer): named by 177's service alone and held empty, as no file shows what it holds.</summary>
    public class UserInfo
    {
    }
}
