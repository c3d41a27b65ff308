/*
 * Declares the WCF REST contract for the patrol service. It covers patrol men and their phones,
 * departments, current and past locations, patrol plan tables and flows, area plans, abnormities,
 * statistics and traces. Every operation carries the same interceptor attribute with the Log and
 * PowerCheck flags combined, and uses Wrapped body style. Every GET operation takes only strings,
 * numbers, booleans or DateTime values from the query string, and every operation that takes a
 * model or a list is a POST. Most operations return an ErrorMsg and pass their data back through
 * out parameters.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// 巡查服务的REST接口
    /// </summary>
    [ServiceContract]
    public interface IPatrolRest
    {
        /// <summary>
        /// With a wrapped POST, the body must hold one member per parameter, named pmen,
        /// ploginname, ppwd and deptid, so renaming a parameter here changes what clients must
        /// send.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg AddPatrolMen(PatrolMenMod pmen, string ploginname, string ppwd, int deptid);

        /// <summary>
        /// Only two string values from the query string reach this operation; the contract itself
        /// carries no photo bytes.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg UploadPatrolManPhoto(string userlogname, string userguid);

        /// <summary>
        /// The out path is returned inside the wrapped response next to the ErrorMsg result, which
        /// WCF names after the operation with a Result suffix.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg DownloadPatrolManPhoto(string userlogname, out string path);


        /// <summary>
        /// The whole PatrolMenMod is sent in the POST body; a separate id parameter is not taken,
        /// so any record key must travel inside the model.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg EditPatrolMen(PatrolMenMod pmen);

        /// <summary>
        /// The integer id arrives as a query-string value named nPTMen_ID and is converted by the
        /// WCF query-string converter, so a non-numeric value fails before the service method runs.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg DelPatrolMen(int nPTMen_ID);

        /// <summary>
        /// Takes no input and returns the patrol men list only through the out parameter, so a
        /// client reads both the ErrorMsg result and the patrolmens member from the wrapped
        /// response.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPatrolMen(out List<PatrolMenMod> patrolmens);

        /// <summary>
        /// Pairs a lookup key from the query string with a single out model, so a caller should
        /// check the ErrorMsg before trusting the patrolmen member.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPatrolMen_BY_ID(int nPTMen_ID, out PatrolMenMod patrolmen);

        /// <summary>
        /// Phone operations mirror the patrol-man ones: the model-carrying add and edit are POSTs,
        /// while delete and list use GET.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg AddPhone(PhoneMod phone);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg EditPhone(PhoneMod phone);

        /// <summary>
        /// Deleting takes only the phone id, so the query string must name it nPhoneId exactly as
        /// the parameter does.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg DelPhone(int nPhoneId);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPhone(out List<PhoneMod> phones);

        /// <summary>
        /// Both ids are plain integers in the query string, which is why this linking call can be a
        /// GET rather than a POST.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg SetPatrolPhone(int nPTMen_ID, int nPhoneId);

        /// <summary>
        /// The userID from the query string selects the departments, which come back as DeptMod
        /// objects through the out list.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetCurrentUserDept(int userID, out List<DeptMod> depts);

        /// <summary>
        /// Unlike the user-specific lookup, this one returns department values as plain strings
        /// rather than DeptMod objects.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetAllPatrolDept(out List<string> depts);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetUsedPatrolMen(int userID, out List<PatrolMenMod> patrolmen);

        /// <summary>
        /// Returns every current location at once as CurLocationMod items, whereas the per-man
        /// lookup below returns a single string.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetAllCurLocation(out List<CurLocationMod> curLocations);

        /// <summary>
        /// Returns a plain string rather than ErrorMsg, so this operation has no ErrorMsg channel
        /// for reporting failure to the caller.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        string GetCurLoction(int PTManID);


        /// <summary>
        /// The DateTime bounds are parsed from the query string by the WCF converter, and because
        /// the result is keyed by DateTime, two location entries sharing one timestamp cannot both
        /// be returned.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        Dictionary<DateTime, string> GetHisLoction(int PTManID, DateTime startTime, DateTime endTime, int type);

        /// <summary>
        /// The PatrolMessage model travels in the POST body, which is why this is not a GET like
        /// the lookups around it.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg SendPatrolMessage(PatrolMessage message);

        /// <summary>
        /// Keys and values are both DateTime, and Dictionary keys must be unique, so each start
        /// time can appear at most once in the result.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        Dictionary<DateTime, DateTime> GetHisError(int PTManID, DateTime startTime, DateTime endTime);

        /// <summary>
        /// The database type name comes back as a string through the out parameter, not as the
        /// operation result.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetDataBaseType(out string DataBaseType);

        //巡检反馈设置

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetOpeResult(string oprstr, out int OpeResult);

        /// <summary>
        /// The oprstr text is passed whole in the query string, and the XML result comes back as a
        /// single string through the out parameter.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetXmlDataSet(string oprstr, out string XmlDataSet);


        //table巡检IDO

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg ExecuteCreateProcess(string newTypeName, string baseTypeName, string areaType, string equipName, int layerId, bool hasChildren,
            bool isFeedBack, List<EventLinkWord> linkWords, List<FeedBackRow> feedBacks, List<TableColumn> tableColumns);

        /// <summary>
        /// Returns the meta types as a list through the out parameter; no filter input is accepted.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPatrolMetaTypes(out List<K9PatrolMetaType> K9MetaTypes);

        /// <summary>
        /// The table name arrives as a query-string value and the column descriptions come back as
        /// TableColumn items.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetTableColumns(string tableName, out List<TableColumn> Columns);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPlanListFromTable(string tableName, out List<PatrolPieceModel> pieces);

        /// <summary>
        /// The patrolmanid is taken as a string here, not as an int as in the patrol-man operations
        /// above.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPlanListFromTableByPatrolManID(string tableName, string patrolmanid, out List<PatrolPieceModel> pieces);

        /// <summary>
        /// The detail of one row, chosen by table name and integer id, is returned as a single
        /// string rather than a model.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPlanListItemFromTableByID(string tableName, int id, out string ItemDetail);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetMetaTypePlans(out List<PTMTTBL> metaTypePlans);

        /// <summary>
        /// Returns the same row as TableColumn items, so a caller gets column-shaped data where the
        /// item lookup gives a string.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetRowPlanDetail(string tableName, int id, out List<TableColumn> rowPlanDetail);

        /// <summary>
        /// The row-level feedback lookup and the plan-level one below share the same inputs and
        /// output type, so a caller must pick the one it means by name.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetRowPlanFeedBack(string tableName, int id, out List<FeedBackRow> feedBackDetail);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPlanFeedBack(string tableName, int id, out List<FeedBackRow> feedBackDetail);

        /// <summary>
        /// The whole receivedPlans text travels in the request URL as a GET parameter, so its size
        /// is bounded by the URL length the host accepts.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg ImportRowPlanToTable(string tableName, string receivedPlans);

        /// <summary>
        /// A POST because List&lt;int&gt; cannot be bound from a query string; the ids and AreaType
        /// are named members of the wrapped body.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg DeleteRowPlanFromTable(string tableName, List<int> rowPlanIDs, string AreaType);

        /// <summary>
        /// The out changedRowCount lets a caller see how many rows the assignment touched alongside
        /// the ErrorMsg.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg AssignPointRowPlan(string tableName, AssignPointPlan pointPlan, out int changedRowCount);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetFlowNameCodeList(int userID, out List<FlowNameCode> flows);

        /// <summary>
        /// The line plan and its points arrive together in one POST body, and pointCount is
        /// reported back through the out parameter.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg InsertLinePlanRow(LinePlanRow linePlan, List<LinePoint> LinePoints, out int pointCount);

        /// <summary>
        /// Points for one line are chosen by table name plus the integer lineID.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetLinePoints(string tableName, int lineID, out List<LinePoint> linePoints);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetAllEventLinkWords(string tableName, out List<EventLinkWord> linkWords);

        /// <summary>
        /// Case links for one plan item come back as EventLink models, while the lookup below
        /// returns the link data as a single string.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetCaseLinks(string tableName, int planItemID, out List<EventLink> eventLinks);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPointPlanEventLinkInfos(string tableName, int planItemID, out string linkInfos);

        /// <summary>
        /// Reports success twice, through the ErrorMsg result and the out IsDroped flag, so a
        /// caller should read both; conjunct is a query-string boolean.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg DropPlanTypeByName(string tableName, bool conjunct, out bool IsDroped);

        /// <summary>
        /// Takes a FlowNameCode model, so it must stay a POST; operCode travels next to it in the
        /// wrapped body.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg ModifyFlowDescription(FlowNameCode flowNameCode, string operCode);

        //巡查区块方案接口 有关方法

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg CreateAreaPlan(PatrolArea area);

        /// <summary>
        /// Lists area plans with no input, returning them only through the out list.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetAreaPlanList(out List<PatrolArea> areas);

        /// <summary>
        /// Assignment takes a whole list of areas in one POST body, while update below takes a
        /// single area.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg AssignAreaPlan(List<PatrolArea> areas);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg UpdateAreaPlan(PatrolArea area);

        /// <summary>
        /// Area deletion takes a list of ids, so unlike the single-id deletes it has to be a POST.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg DeleteAreaPlan(List<int> areaIDs);

        //以下为巡查异常相关函数

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetAbnormities(out List<PatrolAbnormity> abnormities, string abType, DateTime endTime);

        /// <summary>
        /// Removes one abnormity by its integer id taken from the query string.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg DeleteAbnormity(int abID);

        /// <summary>
        /// The full PatrolAbnormity model is posted, so the service receives the whole record
        /// rather than only an id.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg ManageAbnormity(PatrolAbnormity abnormity);

        /// <summary>
        /// Both range bounds are DateTime query-string values parsed by the WCF converter, and the
        /// statistics are returned through the out list.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        ErrorMsg GetPatrolManStatistics(DateTime start, DateTime end, out List<PatrolManStatistics> statistics);

        /// <summary>
        /// The patroler id and the TracePoint list are named members of the wrapped POST body; the
        /// list is what forces POST here.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Log | InterceptionType.PowerCheck)]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.Wrapped, Method = "POST")]
        ErrorMsg CommitTraceDelete(int patrolerID, List<TracePoint> points);
    }
}
