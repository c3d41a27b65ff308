/*
 * Gives the service's patrol, case, event, YH report form and API operations a home. The patrol
 * task list, its state counts and the department work report forward to MyPlan, and the
 * layer-based feedback form forwards to TelnoDex.FlowConfigOper. Every other member throws the
 * fault built by Pending.Of. The forwarders keep no state of their own, so callers see exactly the
 * target's result, status and error text. The throwing members share one helper, so every such
 * call ends the same way whatever its return type, out parameters or static or instance form.
 */
using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using TelnoDex;
using CityServer.SOLDAFEN.Model;
using VelroMex.Code.Entity.CallCenter;
using DataDict = CityWorkFlow.Entity.DataDict;

namespace CityServer.SOLDAFEN
{
    /// <summary>
    /// The helpers that 077's service calls and no file of the part holds. The patrol task lists, their state counts and
    /// the department work report are 181's (MyPlan's members of the same names), a layer's feedback form 302's (FlowConfigOper's).
    /// No file shows which tables, columns and rules the others read or write (the pump stations' feedback and reports, the
    /// boosters' areas, a business's feedback form with a case's newest data,
    /// the dictionary's department nodes, the hotline ticket configuration and undone call cases, the event and case boxes
    /// with their inspection number, the hidden danger reports, the customers' stop-water data by area and a customer's
    /// place, the old patrol data's moves to the new tables, the patrollers' positions in the part's own form): each answers 501 Not
    /// Implemented.
    /// </summary>
    internal static class Pending
    {
        /// <summary>
        /// Builds a new fault that carries only the status code and no detail object. It is
        /// returned rather than thrown, so callers can write throw Pending.Of() as the body of an
        /// expression-bodied member of any return type.
        /// </summary>
        internal static WebFaultException Of()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }

    /// <summary>
    /// Static forwarders and throwing members for patrol work. The only instance member is
    /// GetPatrolerPosition, so that one needs an object while the rest are called on the type.
    /// </summary>
    public class PatrolOper
    {
        /// <summary>
        /// Passes all twenty-two arguments to MyPlan.FetchTasklist in the same order and returns
        /// its result unchanged. Because nearly all of them are strings, a swapped pair would still
        /// compile, so any edit to either signature must keep the two lists aligned.
        /// </summary>
        public static Robot.ResultsEx<TaskInfo> FetchTasklist(int pageIndex, int pageSize, string sortFields, string direction, string myUser, string type, string name, string regName,
            string filter, string cycleName, string dateFrom, string dateTo, string station, string description, string creator, string patroler, string checkState, string sqlWhere,
            string sysType, string isSend, string department, string patrolType)
        {
            return MyPlan.FetchTasklist(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter, cycleName, dateFrom, dateTo, station, description,
                creator, patroler, checkState, sqlWhere, sysType, isSend, department, patrolType);
        }

        /// <summary>
        /// Same pass-through for the state counts: the task list's filters minus its four paging
        /// and sorting arguments, eighteen in all, forwarded in order to
        /// MyPlan.GetTaskInfoStateNum.
        /// </summary>
        public static Robot.ResultsEx<TaskItemState> GetTaskInfoStateNum(string myUser, string type, string name, string regName, string filter, string cycleName, string dateFrom,
            string dateTo, string station, string description, string creator, string patroler, string checkState, string sqlWhere, string sysType, string isSend, string department,
            string patrolType)
        {
            return MyPlan.GetTaskInfoStateNum(myUser, type, name, regName, filter, cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState, sqlWhere,
                sysType, isSend, department, patrolType);
        }

        /// <summary>
        /// Unlike the two forwarders above, this one converts MyPlan's Robot.ResultsEx result into
        /// the Results type that this method returns.
        /// </summary>
        public static Results<PersonnelWorkSumInfo> PersonnelWorkReportByDept(string dept, string dateFrom, string dateTo, string sysType, string userID)
        {
            Robot.ResultsEx<PersonnelWorkSumInfo> report = MyPlan.PersonnelWorkReportByDept(dept, dateFrom, dateTo, sysType, userID);
            Results<PersonnelWorkSumInfo> results = new Results<PersonnelWorkSumInfo>();
            // Only the status code, error message and getMe are carried over. A value added to the
            // report must also be copied here to reach the caller.
            results.say.statusCode = report.say.statusCode;
            results.say.errMsg = report.say.errMsg;
            results.getMe = report.getMe;
            return results;
        }

        /// <summary>
        /// From here on each member throws as its first step, so nothing it names is read or
        /// changed and no value is returned.
        /// </summary>
        public static string OldArea2New() => throw Pending.Of();
        public static string OldPatrolData2NewTable() => throw Pending.Of();
        public static string OldPatrolFeedBackData2NewTable(string fbTables) => throw Pending.Of();
        public static string PSPatrolData2NewTable() => throw Pending.Of();
        /// <summary>
        /// A throw expression also works as the body of a void member, so these two need no block.
        /// </summary>
        public static void UpdatePosition() => throw Pending.Of();
        public static void UpdateValveCode() => throw Pending.Of();
        /// <summary>
        /// The return type names CityServer.SOLDAFEN.Model.PatrolerPosition in full, so it keeps
        /// that type even if another imported namespace declares a PatrolerPosition.
        /// </summary>
        public CityServer.SOLDAFEN.Model.PatrolerPosition GetPatrolerPosition(string idList) => throw Pending.Of();
    }

    /// <summary>
    /// Case-management operations. Only the layer-based feedback form does work, by forwarding;
    /// every other member throws.
    /// </summary>
    public class CaseManageOper
    {
        public List<FlowNodeMeta> GetFeedbackTableInfo(string layerName, string flowName, string nodeName, string feedbackID, string defaultParam, out string statusCode, out string errMsg)
        {
            // Creates a fresh FlowConfigOper for each call and hands both out parameters straight
            // to it, so the statusCode and errMsg the caller gets are whatever that call sets.
            return new TelnoDex.FlowConfigOper().GetFeedbackTableInfo(layerName, flowName, nodeName, feedbackID, defaultParam, out statusCode, out errMsg);
        }
        /// <summary>
        /// Overload chosen when a caller gives a business name and case number (two strings plus
        /// two outs) instead of the five strings and two outs above. It throws before assigning its
        /// out parameters, which C# allows because the method never returns normally.
        /// </summary>
        public List<FlowNodeMeta> GetFeedbackTableInfo(string bizName, string caseNo, out string statusCode, out string errMsg) => throw Pending.Of();
        /// <summary>
        /// Here the outs come as errMsg then statusCode, the reverse of the feedback-form
        /// overloads, so a positional caller must follow each signature's own order.
        /// </summary>
        public List<PumpStationFeedbackInfo> GetPumpStationFeedbackInfoList(int pageSize, int pageIndex, string sortFields, string direction, string department, string pumpStationName,
            string person, string dateFrom, string dateTo, out int count, out string errMsg, out string statusCode) => throw Pending.Of();
        public List<PumpStationRunDayTable> GetPumpStationDayTableList(string dateFrom, string dateTo, out string errMsg, out string statusCode) => throw Pending.Of();
        public List<PumpStationTargetDayTable> GetPumpStationTargetDayTableList(string dateFrom, string dateTo, out string errMsg, out string statusCode) => throw Pending.Of();
        public string DeletePumInfo(List<PumpStationFeedbackInfo> items, out string errMsg, out string statusCode) => throw Pending.Of();
        public List<PumpStationMonthTable> GetPumpStationMonthTableList(string dateYear, string dateMonth, string department, out string errMsg, out string statusCode) => throw Pending.Of();
        public string ExportPupmStationDetailInfo(string tableName, string id, out string errMsg, out string statusCode) => throw Pending.Of();
        public List<BoosterInfo> BoosterAreaList(string dateFrom, string dateTo, int pageSize, int pageIndex, string sortFields, string direction, string accountName, string info,
            string sqlWhere, out int count, out string errMsg, out string statusCode) => throw Pending.Of();
        public List<AreaInfo> BoosterArea(string userID, string station, out string errMsg, out string statusCode) => throw Pending.Of();
        /// <summary>
        /// The dictionary node members go back to the statusCode, errMsg out order.
        /// </summary>
        public List<DataDict> GetSecondNodeList(string nodeName, string firstNodeName, out string statusCode, out string errMsg) => throw Pending.Of();
        public List<string> GetDeptName(string firstNode, out string statusCode, out string errMsg) => throw Pending.Of();
        public void saveFirstNode(string parentName, string nodeInfo, out string statusCode, out string errMsg) => throw Pending.Of();
        public List<UserTree> GetDeptUserName(string deptName, string nodeName, out string statusCode, out string errMsg) => throw Pending.Of();
        public void saveSecondNode(string parentName, string nodeName, string nodeValue, out string statusCode, out string errMsg) => throw Pending.Of();
        public void updateSecondNode(out string statusCode, out string errMsg) => throw Pending.Of();
        public Status GetHotlineTicketConfig() => throw Pending.Of();
        /// <summary>
        /// The undone-case members take userID as an int, not as a string like the other members of
        /// this class.
        /// </summary>
        public ResultData<CallTask> GetUndoingCaseTable(int userID, int type) => throw Pending.Of();
        public ResultData<int> GetUndoingCaseNum(int userID) => throw Pending.Of();
    }

    /// <summary>
    /// Event and case box queries, each taking a long run of positional string filters.
    /// </summary>
    public class EventManageOpers
    {
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType,
            string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
            string reportDateFrom, string reportDateTo, string administrator, string department, out int count, out string statusCode, out string errMsg) => throw Pending.Of();
        /// <summary>
        /// The trailing caseStatus comes after the three out parameters, so a positional call must
        /// place it last.
        /// </summary>
        public List<CaseItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType, string operType,
            string eventState, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, string administrator, string department,
            out int count, out string statusCode, out string errMsg, string caseStatus) => throw Pending.Of();
        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName,
            string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, string inspectNum,
            out int count, out string statusCode, out string errMsg) => throw Pending.Of();
        /// <summary>
        /// station and inspectNum likewise follow the out parameters. station also sits in a
        /// different place here than in GetEventBoxWithPaging.
        /// </summary>
        public List<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType, out string statusCode, out string errMsg, string station, string inspectNum) => throw Pending.Of();
        public List<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName,
            string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string excludeStates, string area, string timeType, string inspectNum,
            out string statusCode, out string errMsg) => throw Pending.Of();
    }

    /// <summary>
    /// Three readers and three updaters, and the readers order people, area and the paging pair
    /// differently.
    /// </summary>
    public class YHReportFormOper
    {
        /// <summary>
        /// _df takes area, pageIndex, pageSize and then people. _fdf puts people before the paging
        /// pair, and ByMan puts people first and area last. Positional callers must match each one.
        /// </summary>
        public List<YHReportFormModal> YHReportForm_df(string date, string area, int pageIndex, int pageSize, string people, out string errMsg) => throw Pending.Of();
        public List<YHReportFormModal> YHReportForm_fdf(string date, string area, string people, int pageIndex, int pageSize, out string errMsg) => throw Pending.Of();
        public List<YHReportFormModal> YHReportFormByMan(string date, string people, int pageIndex, int pageSize, string area, out string errMsg) => throw Pending.Of();
        public string UpdateYHReportForm_df(string dateFrom, string dateTo) => throw Pending.Of();
        public string UpdateYHReportForm_fdf(string dateFrom, string dateTo) => throw Pending.Of();
        public string UpdateYHReportFormByMan(string dateFrom, string dateTo) => throw Pending.Of();
    }

    public class ApiOper
    {
        public string UpdateUserFSDataByArea(string layerNames) => throw Pending.Of();
        public GisMosal GetGisXYByUserNo(string userNo, string type) => throw Pending.Of();
    }
}
