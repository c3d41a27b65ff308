/*
 * Declares the two contracts through which the patrol service's data access is reached: IComOpr
 * covers patrolmen, phones, locations, plans, feedback, areas, abnormities and events, and ILogin
 * covers sign-in. Most IComOpr writes return an int or bool, and reads return lists or
 * dictionaries. Many members take a table name, so one member serves whichever plan table the
 * caller names. An implementing class must supply every member with these exact signatures,
 * including both GetPatrolMen overloads.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL
{
    /// <summary>
    /// The patrol service's data access as its BLL (293) calls it; DataAccess makes the class of the DAL that the
    /// DBDAL setting names (297's SqlServerDAL, 296's OracleDAL).
    /// </summary>
    public interface IComOpr
    {
        /// <summary>
        /// The position travels as a single string here, and comes back out of GetCurLoction and
        /// GetHisLoction the same way, so no coordinate type checks its form at this boundary.
        /// </summary>
        int ReportPosition(int userID, string position);
        int UpdatePhoneState(int userID);
        List<MessageMod> GetShortMsg(int userID);
        int AddPatrolMen(PatrolMenMod pmen);
        int DelPatrolMen(int nPTMen_ID);
        /// <summary>
        /// GetPatrolMen is overloaded: with no argument it yields the whole list, and with an id it
        /// yields one PatrolMenMod.
        /// </summary>
        List<PatrolMenMod> GetPatrolMen();
        PatrolMenMod GetPatrolMen(int nPTMen_ID);
        int AddPhone(PhoneMod phone);
        int DelPhone(int nPhoneId);
        List<PhoneMod> GetPhone();
        int SetPatrolPhone(int nPTMen_ID, int nPhoneId);
        List<CurLocationMod> GetAllCurLocation();
        string GetCurLoction(int nPTMen_ID);
        /// <summary>
        /// History is keyed by DateTime, so the dictionary holds at most one location string per
        /// distinct timestamp, and its enumeration order is not a guaranteed time order.
        /// </summary>
        Dictionary<DateTime, string> GetHisLoction(int nPTMen_ID, DateTime startTime, DateTime endTime, int type);
        int AddPatrolPlanType(PatrolPlanTypeMod patrolPlanTypeMod);
        List<PatrolPlanTypeMod> GetPatrolPlanType();
        int AddPatrolPlanClass(int PatrolPlanTypeID, string PatrolPlanClassName, string FatherIDs, int Extendable);
        List<PatrolPlanClassMod> GetPatrolPlanClass();
        int SetPatrolPlan(string PlanTableName, int PlanClassID, int PatrolManID, string PlanCreator, DateTime PlanStartTime, DateTime PlanEndTime);
        int SetPatrolFeedBack(string PlanTableName, int PlanClassID, string PatrolFeedBackName, string FatherIDs, int Extendable, string ValueType, string DefaultValue);
        List<PatrolPlanMod> GetPatrolPlan(string PPCName);
        int SendPatrolMessage(PatrolMessage message);
        List<PatrolManStatistics> GetPatrolManStatistics(DateTime start, DateTime end);
        int EditPhone(PhoneMod phone);
        bool EditPatrolMen(PatrolMenMod pmen);
        bool GetPatrolState(int pid);
        /// <summary>
        /// This is also keyed by DateTime, so each start time maps to exactly one other time and
        /// repeated start times collapse to one entry.
        /// </summary>
        Dictionary<DateTime, DateTime> GetHisError(int PTManID, DateTime startTime, DateTime endTime);
        /// <summary>
        /// GetOpeResult and GetXmlDataSet both take one operation string and differ only in
        /// returning an int or a string.
        /// </summary>
        int GetOpeResult(string oprstr);
        string GetXmlDataSet(string oprstr);
        List<K9PatrolMetaType> GetPatrolMetaTypes();
        List<TableColumn> GetTableColumns(string tableName);
        List<PatrolPieceModel> GetPlanListFromTable(string tableName);
        string GetPlanListItemFromTableByID(string tableName, int id);
        List<PTMTTBL> GetMetaTypePlans();
        List<TableColumn> GetRowPlanDetail(string tableName, int id);
        List<FeedBackRow> GetRowPlanFeedBack(string tableName, int id);
        List<FeedBackRow> GetPlanFeedBack(string tableName, int id);
        int ImportRowPlanToTable(string tableName, string receivedPlans);
        /// <summary>
        /// The rows to delete come as a list of ints, while AreaType travels as a separate string
        /// alongside the table name.
        /// </summary>
        int DeleteRowPlanFromTable(string tableName, List<int> rowPlanIDs, string AreaType);
        int AssignPointRowPlan(string tableName, AssignPointPlan pointPlan);
        int InsertLinePlanRow(LinePlanRow linePlan, List<LinePoint> LinePoints);
        List<LinePoint> GetLinePoints(string tableName, int lineID);
        List<EventLink> GetCaseLinks(string tableName, int planItemID);
        List<EventLinkWord> GetAllEventLinkWords(string tableName);
        string GetPointPlanEventLinkInfos(string tableName, int planItemID);
        bool DropPlanTypeByName(string tableName, bool conjunct);
        int ModifyFlowDescription(FlowNameCode flowNameCode, string operCode);
        int CreateAreaPlan(PatrolArea area);
        List<PatrolArea> GetAreaPlanList();
        int AssignAreaPlan(List<PatrolArea> areas);
        int UpdateAreaPlan(PatrolArea area);
        int DeleteAreaPlan(List<int> areaIDs);
        List<PatrolAbnormity> GetAbnormities(string abType, DateTime endTime);
        int DeleteAbnormity(int abID);
        int ManageAbnormity(PatrolAbnormity abnormity);
        bool addEvent(string CASENO, string username, string roadname, string content, int userID, string position, string pipeID0, string tableName);
        /// <summary>
        /// The pictures arrive as one byte array, so the caller holds the whole content in memory
        /// for the call.
        /// </summary>
        bool updateEventMedia(string caseNo, byte[] FirstPics);
        /// <summary>
        /// A new type is described in one call: its name, base type, layer, flags, link words,
        /// feedback rows and columns all arrive together as arguments.
        /// </summary>
        int ExecuteCreateProcess(string newTypeName, string baseTypeName, string areaType, string equipName, int layerId, bool hasChildren, bool isFeedBack, List<EventLinkWord> linkWords, List<FeedBackRow> feedBacks, List<TableColumn> tableColumns);
        bool CommitTraceDelete(int patrolerID, List<TracePoint> points);
        List<PatrolPieceModel> GetPlanListFromTableByPatrolManID(string tableName, string patrolmanid);
        int UploadPatrolManPhoto(string userlogname, string userguid);
        string DownloadPatrolManPhoto(string userlogname);
    }

    /// <summary>
    /// The patrol administrators' sign-in as 293's Login calls it.
    /// </summary>
    public interface ILogin
    {
        /// <summary>
        /// UserLogin returns a string and hands out a Guid through its out parameter, while
        /// UserLogOut takes a string named guid, so a Guid kept from sign-in has to be turned into
        /// text before it is passed.
        /// </summary>
        string UserLogin(string userName, string password, out Guid guid);
        bool UserLogOut(string guid);
    }
}
