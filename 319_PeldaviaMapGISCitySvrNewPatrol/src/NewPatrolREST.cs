/*
 * Serves the patrol REST operations, mostly by handing each call to the underscore-prefixed method
 * of the same name in the NewPatrolService base. POST variants read the request body once as UTF-8
 * form text through Form and take each field by name with Value, or as a boolean with Flag.
 * UpdatePlanEntryPost3 and UpdateTaskPostEntry instead deserialize a JSON body. A few operations
 * query the patrol database directly: the zone list, zone assignment, patrol event types and a
 * date-range recalculation. They use DatabaseDAL.DatabaseHelper.PatrolDBInstance, and the Op
 * property supplies their parameters. The class keeps no per-call state, and its service behaviour
 * lets calls run concurrently.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡检服务: each operation of INewPatrolREST through the service's plug-in (NewPatrolService); a POST form takes
    /// the fields of its GET form from its body (form text), UpdatePlan3 and UpdateTask2 their parameters' JSON.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class NewPatrolREST : NewPatrolService, INewPatrolREST
    {
        /// <summary>
        /// Reads the whole body to its end and parses it with Tools.FillFromString. A stream read
        /// this way cannot be read again, so each POST method calls Form at most once and takes all
        /// its fields from the one collection.
        /// </summary>
        private static NameValueCollection Form(Stream stream)
        {
            return Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
        }

        private static string Value(NameValueCollection pars, string name)
        {
            // A missing field becomes "" rather than null, so the base methods get empty text from
            // POST callers. A present value is percent-decoded: "a%20b" becomes "a b".
            // Uri.UnescapeDataString leaves '+' as it is, so "a+b" stays "a+b".
            return pars[name] != null ? Uri.UnescapeDataString(pars[name]) : "";
        }

        private static bool Flag(NameValueCollection pars, string name, bool value)
        {
            // bool.TryParse accepts only "true" or "false", in any letter case, after the same
            // decoding that Value applies.
            bool.TryParse(Value(pars, name), out value);
            return value;
        }

        private static T Json<T>(Stream stream)
        {
            // Deserializes the entire body as T with DataContractJsonSerializer, so JSON member
            // names must match T's data contract. Malformed JSON throws from ReadObject instead of
            // returning a result.
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }

        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        #region 巡检计划
        public InsertRnt InsertPlan(string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIPENTITYIDS, string PipeEntityID, string ISFEEDBACK, string PLANMAKER, string PLANCYCLEID, string ISOPEN, string ISTEMP, bool AllowSameName, int PlanMakerID)
        {
            return _InsertPlan(PLANNAME, PLANTYPEID, AREAID, PATHID, EQUIPENTITYIDS, PipeEntityID, ISFEEDBACK, PLANMAKER, PLANCYCLEID, ISOPEN, ISTEMP, AllowSameName, PlanMakerID);
        }

        public Rnt DelPlan(string IDList)
        {
            return _DelPlan(IDList);
        }

        public Rnt UpdatePlan(string ID, string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIP_ENTITYIDS, string PipeEntityID, string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN)
        {
            return _UpdatePlan(ID, PLANNAME, PLANTYPEID, AREAID, PATHID, EQUIP_ENTITYIDS, PipeEntityID, ISFEEDBACK, PLAN_MAKER, PLANCYCLEID, ISOPEN);
        }

        public PatrolPlan GetPlan(string IDListORName, string flag)
        {
            return _GetPlan(IDListORName, flag);
        }

        public InsertRnt InsertPlanType(string Pid, string PlanType)
        {
            int pid;
            // A Pid that does not parse leaves pid at 0, because TryParse writes 0 on failure; the
            // base method then receives 0.
            int.TryParse(Pid, out pid);
            return _InsertPlanType(pid, PlanType);
        }

        public Rnt DelPlanPlanType(string IDList)
        {
            return _DelPlanPlanType(IDList);
        }

        public Rnt UpdatePlanType(string ID, string PlanType, string LayerFilter)
        {
            return _UpdatePlanType(ID, PlanType, LayerFilter);
        }

        public Plantype GetPlanType()
        {
            return _GetPlanType();
        }

        public InsertRnt InsertPlanEquips(string Etypes, string Eentities, string Earea, string Epos)
        {
            return _InsertPlanEquips(Etypes, Eentities, Earea, Epos);
        }

        public Rnt UpdatePlanEquips(string ID, string EQUIP_TYPE, string EQUIP_ENTITIES, string EquipAREA)
        {
            return _UpdatePlanEquips(ID, EQUIP_TYPE, EQUIP_ENTITIES, EquipAREA);
        }

        public Rnt DelPlanEquips(string ID)
        {
            return _DelPlanEquips(ID);
        }

        public Patrolequips GetPatrolequips(string ID)
        {
            return _GetPatrolequips(ID);
        }

        public InsertRnt ImportPlanEquips(string FileName, string LayerName, string EquipArea, string KeyField = "编号", string XField = "横座标", string YField = "纵座标")
        {
            // The last three arguments name the key and coordinate columns of the imported file;
            // their defaults apply when the caller omits them.
            return _ImportPlanEquips(FileName, LayerName, EquipArea, KeyField, XField, YField);
        }

        public InsertRnt InsertPlanCycle(string PLANCYCLE, string TIMELEN, string TIMEUNIT)
        {
            return _InsertPlanCycle(PLANCYCLE, TIMELEN, TIMEUNIT);
        }

        public Rnt DelPlanCycle(string ID)
        {
            return _DelPlanCycle(ID);
        }

        public Rnt UpdatePlanCycle(string ID, string PLANCYCLE, string TIMELEN, string TIMEUNIT)
        {
            return _UpdatePlanCycle(ID, PLANCYCLE, TIMELEN, TIMEUNIT);
        }

        public PlanCycle GetPlanCycle(string ID)
        {
            return _GetPlanCycle(ID);
        }

        public InsertRnt InsertPlanPath(string PATHNAME, string PATHRANGE, string PATHPOLY)
        {
            return _InsertPlanPath(PATHNAME, PATHRANGE, PATHPOLY);
        }

        public GetPPPathByUserResult GetPPPathByUser(string UserID, bool IsAll)
        {
            return _GetPPPathByUser(UserID, IsAll);
        }
        #endregion

        #region 巡检区域
        public AddPatrolAreaResult AddPatrolArea(string AreaName, string AreaRings, string AreaType, string PatrolmanID, string ParentID, string f)
        {
            return _AddPatrolArea(AreaName, AreaRings, AreaType, PatrolmanID, ParentID, f);
        }

        public DeletePatrolAreaResult DeletePatrolArea(string AreaID, string f)
        {
            return _DeletePatrolArea(AreaID, f);
        }

        public UpdatePatrolAreaResult UpdatePatrolArea(string AreaID, string AreaName, string AreaRings, string PatrolmanID, string ParentID, string f)
        {
            return _UpdatePatrolArea(AreaID, AreaName, AreaRings, PatrolmanID, ParentID, f);
        }

        public GetPatrolAreaListResult GetPatrolAreaList(string AreaType, string ParentID, string f)
        {
            return _GetPatrolAreaList(AreaType, ParentID, f);
        }

        /// <summary>
        /// 读取区域列表及其ID：名称含 AreaName、类型为 AreaType 的巡检区域（两者为空不限）
        /// </summary>
        public GetPatrolAreaListResult GetPatrolZXAreaList(string AreaName, string AreaType)
        {
            GetPatrolAreaListResult result = new GetPatrolAreaListResult();
            DatabaseDAL.DatabaseHelper db = DatabaseDAL.DatabaseHelper.PatrolDBInstance;
            List<DbParameter> pars = new List<DbParameter>();
            // Only rows with ISEXIT = 1 are listed, and each filter below is appended only when
            // its argument is non-empty.
            string sql = "select ID, AREANAME, AREARANGE, PATROLMANID, PARENTID, FILLCOLOR, FILLALPHA from PATROL_PLANAREA where ISEXIT = 1";
            if (!string.IsNullOrEmpty(AreaName))
            {
                // The placeholder text comes from db.Oper, so its prefix matches the patrol
                // database's provider. The parameter object comes from Op, which is the same Oper.
                // The value is wrapped in % on both sides: AreaName "Park" matches any name
                // containing "Park". A % or _ inside AreaName also acts as a wildcard.
                sql += " and AREANAME like " + db.Oper.GetDbParameter("name");
                pars.Add(Op.GetDbParameter("name", "%" + AreaName + "%"));
            }
            if (!string.IsNullOrEmpty(AreaType))
            {
                int type;
                // A non-numeric AreaType ends the call before any query, with Success still false
                // and only Errmsg set.
                if (!int.TryParse(AreaType, out type))
                {
                    result.Errmsg = "区域类型不正确";
                    return result;
                }
                sql += " and AREATYPE = " + db.Oper.GetDbParameter("type");
                pars.Add(Op.GetDbParameter("type", type));
            }
            string error;
            // Ordering by ID gives the same list order on every call. A null DataSet, a DataSet
            // with no table, or any error text counts as failure, and the error is copied to
            // Errmsg.
            DataSet ds = db.ParameterExecuteDataSet(sql + " order by ID", pars.ToArray(), out error);
            if (ds == null || ds.Tables.Count == 0 || error != "")
            {
                result.Errmsg = error;
                return result;
            }
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Every column is read with ToString, so a NULL column becomes "" in the returned
                // area.
                PatrolAreaInfo area = new PatrolAreaInfo(row["ID"].ToString(), row["AREANAME"].ToString(), row["AREARANGE"].ToString(), row["PATROLMANID"].ToString(), row["PARENTID"].ToString());
                area.FillColor = row["FILLCOLOR"].ToString();
                area.FillAlpha = row["FILLALPHA"].ToString();
                result.PatrolAreaList.Add(area);
            }
            result.Success = true;
            return result;
        }

        /// <summary>
        /// 指定巡检人对应片区：区域 AreaID 的巡检人为 PatrolIds（逗号分隔的人员ID）
        /// </summary>
        public Rnt PatrolHookZXArea(string PatrolIds, string AreaID)
        {
            Rnt rnt = new Rnt();
            int area;
            // AreaID must parse as an integer; otherwise nothing is updated and IsSuccess stays
            // false.
            if (!int.TryParse(AreaID, out area))
            {
                rnt.Msg = "区域ID不正确";
                return rnt;
            }
            DatabaseDAL.DatabaseHelper db = DatabaseDAL.DatabaseHelper.PatrolDBInstance;
            string error;
            // PatrolIds is stored as given, without checking the listed IDs. A null PatrolIds is
            // stored as "", which empties the area's patrolman list. Only areas with ISEXIT = 1
            // can be changed.
            int rows = db.ParameterExecuteNoQuery("update PATROL_PLANAREA set PATROLMANID = " + db.Oper.GetDbParameter("ids") + " where ISEXIT = 1 and ID = " + db.Oper.GetDbParameter("id"),
                new List<DbParameter> { Op.GetDbParameter("ids", PatrolIds ?? ""), Op.GetDbParameter("id", area) }, CommandType.Text, out error);
            rnt.IsSuccess = rows > 0;
            // Msg is empty on success. With no rows changed, it is the database error if there was
            // one; otherwise "区域不存在", meaning no live area has that ID.
            rnt.Msg = rows > 0 ? "" : error != "" ? error : "区域不存在";
            return rnt;
        }

        /// <summary>巡检库的语法（参数名与参数）</summary>
        private static CityServer.Lawer.Database.IDefaultOperation Op
        {
            // Casts the patrol database's Oper to IDefaultOperation to get GetDbParameter(name,
            // value). Both the placeholder names and the parameter objects therefore follow the
            // same database. If Oper is not that type, the cast throws.
            get { return (CityServer.Lawer.Database.IDefaultOperation)DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper; }
        }
        #endregion

        #region 巡检人
        public PatrolerInfos GetPatrolerInfo(string IDList)
        {
            return _GetPatrolerInfo(IDList);
        }

        public PatrolerPosition GetPatrolerPosition(string IDList, string stations)
        {
            return _GetPatrolerPosition(IDList);
        }

        public PatrolerPosition GetPatrolerPositionV2(string IDList)
        {
            return _GetPatrolerPositionV2(IDList);
        }

        public pEventlist GetpEventlist(string ID, string TIME, string unit)
        {
            return _GetpEventlist(ID, TIME, unit);
        }

        /// <summary>
        /// The day text goes to the base method unchanged; CalcOnlineTimeV2 sends it as
        /// "yyyy-MM-dd".
        /// </summary>
        public bool CalcOnlineTime(string today)
        {
            return _CalcOnlineTime(today);
        }

        /// <summary>
        /// 重算一段日期内每一天的在线时长（CalcOnlineTime 逐日），有一天重算了即为 true
        /// </summary>
        public bool CalcOnlineTimeV2(string start, string end)
        {
            // Convert.ToDateTime throws on text that is not a date. .Date drops the time of day,
            // so both ends count as whole days and the loop includes the end day.
            DateTime day = Convert.ToDateTime(start).Date;
            DateTime last = Convert.ToDateTime(end).Date;
            bool done = false;
            // Example: an end day three days after the start day gives four calls, one per day. An
            // end before the start gives no call and returns false.
            for (; day <= last; day = day.AddDays(1))
            {
                // The non-short-circuit |= keeps recalculating every remaining day after one
                // succeeds. The day is formatted as "yyyy-MM-dd" for _CalcOnlineTime.
                done |= _CalcOnlineTime(day.ToString("yyyy-MM-dd"));
            }
            return done;
        }
        #endregion

        #region 巡检轨迹
        public PatrolerHisPosition GetPerHisPosition(string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true, bool NoPoint = false)
        {
            return _GetPerHisPosition(IDList, STTime, ENDTime, xmin, xmax, ymin, ymax, OnlyWorkTime, OptimizeTrace, NoPoint);
        }

        public string GetPerHisPositionDays(string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true, bool NoPoint = false)
        {
            return _GetPerHisPositionDays(IDList, STTime, ENDTime, xmin, xmax, ymin, ymax, OnlyWorkTime, OptimizeTrace, NoPoint);
        }

        public PatrolerHisPosition PostPerHisPosition(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // The body fields carry the same names as GetPerHisPosition's query parameters, and
            // absent text fields reach _GetPerHisPosition as "".
            return _GetPerHisPosition(Value(pars, "IDList"), Value(pars, "STTime"), Value(pars, "ENDTime"), Value(pars, "xmin"), Value(pars, "xmax"), Value(pars, "ymin"), Value(pars, "ymax"),
                Flag(pars, "OnlyWorkTime", false), Flag(pars, "OptimizeTrace", true), Flag(pars, "NoPoint", false));
        }

        public Dictionary<string, string> GetTraceSettings(string UserID)
        {
            return _GetTraceSettings(UserID);
        }

        public int UpdateTraceSettingsPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // The base method takes the settings text before the user ID; the field names here say
            // which body value is which.
            return _UpdateTraceSettings(Value(pars, "Settings"), Value(pars, "UserID"));
        }

        public StringResult GetUserTraceSettings(string userID)
        {
            return _GetUserTraceSettings(userID);
        }

        public Status UpdateUserTraceSettingsPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // Here the user ID comes first and the settings text second, the reverse of
            // UpdateTraceSettingsPost.
            return _UpdateUserTraceSettings(Value(pars, "userID"), Value(pars, "traceSettings"));
        }
        #endregion

        #region 巡检部门
        public List<SimpleDeptInfo> GetDepartment(string UserID, bool IsAll)
        {
            return _GetDepartment(UserID, IsAll);
        }

        public SimpleInfos GetPatrolmenByDept(string Departments)
        {
            return _GetPatrolmenByDept(Departments);
        }

        public string GetDepartmentByID(string UserID)
        {
            return _GetDepartmentByID(UserID);
        }
        #endregion

        #region 巡检事件、信息、统计、任务
        public EventDesc GetEventDesc(string EventID, string EventSource = "巡检上报", string TableName = "", string DisplayFields = "", string DisplayName = "")
        {
            // A query without them brings null, not the contract's defaults: those stand then.
            return _GetEventDesc(EventID, string.IsNullOrEmpty(EventSource) ? "巡检上报" : EventSource, TableName ?? "", DisplayFields ?? "", DisplayName ?? "");
        }

        public Rnt SendMessage(string IDList, string MsgDetail, string SenderID = "")
        {
            // A SenderID that arrives as null is turned into "" before it reaches _SendMessage.
            return _SendMessage(IDList, MsgDetail, SenderID ?? "");
        }

        public PatrolerTotal GetPatrolerTotalInfo(string UserID, string Dtime, string etime = "")
        {
            // A missing etime comes in as null and is passed on as "".
            return _GetPatrolerTotalInfo(UserID, Dtime, etime ?? "");
        }

        public TaskInfo GetTaskInfoByTid(string TaskID)
        {
            return _GetTaskInfoByTid(TaskID);
        }

        public WorkTime GetWorkTime()
        {
            return _GetWorkTime();
        }

        public ConstructionAreaBase GetConstruAreaInfo(string MainValue, string TableName, string CaseNOKey, string MainKey, string PlanIDKey)
        {
            return _GetConstruAreaInfo(MainValue, TableName, CaseNOKey, MainKey, PlanIDKey);
        }

        public SimpleInfo GetPipeState(string STime, string ETime, string EType, string FBItem)
        {
            return _GetPipeState(STime, ETime, EType, FBItem);
        }

        public GetPlanByTimeResult GetPlanByTime(string Time, string PlanCycleID)
        {
            return _GetPlanByTime(Time, PlanCycleID);
        }

        public GetPatrolPlanResult GetPatrolPlanByID(string PlanID)
        {
            return _GetPatrolPlanByID(PlanID);
        }

        public GetPlanTraceResult GetPlanTrace(string PlanID, string Time, bool OnlyWorkTime, bool OptimizeTrace)
        {
            return _GetPlanTrace(PlanID, Time, OnlyWorkTime, OptimizeTrace);
        }

        public GetPatrolPlanResult GetPatrolPlan(string TaskID)
        {
            return _GetPatrolPlan(TaskID);
        }

        public GetFeedBackResult GetOneFeedBack(string TaskID, string FBTime)
        {
            return _GetOneFeedBack(TaskID, FBTime);
        }

        public GetPatrolPlanByMakerResult GetPatrolPlanByMaker(string UserID)
        {
            return _GetPatrolPlanByMaker(UserID);
        }

        public string GetPTTask(string userIDs, string startTime, string endTime, string planTypeID, string planPTypeID)
        {
            // Returns the base result as Json.NET text, a string, instead of a result object, so
            // the base result's shape is set by Json.NET's rules.
            return JsonConvert.SerializeObject(_GetPTTask(userIDs, startTime, endTime, planTypeID, planPTypeID));
        }

        /// <summary>
        /// 巡检上报事件的类型（编号：名称），GetPatrolEventList 的 eventTypeID 即其编号
        /// </summary>
        public Dictionary<string, string> GetPatroEventType()
        {
            Dictionary<string, string> types = new Dictionary<string, string>();
            // The query has a fixed filter on EVENT_SOURCE and takes no parameters. A null table
            // leaves the dictionary empty, so a failed query looks the same to the caller as
            // having no types.
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable("select EVENT_TYPEID, EVENT_TYPE from EVENTTYPE where EVENT_SOURCE = '巡检上报' order by EVENT_TYPEID");
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // The indexer assignment means a repeated EVENT_TYPEID keeps the name from the
                    // later row instead of throwing.
                    types[row["EVENT_TYPEID"].ToString()] = row["EVENT_TYPE"].ToString();
                }
            }
            return types;
        }

        public GetEventListResult GetPatrolEventList(string stime, string etime, string reporterID, string eventTypeID)
        {
            return _GetPatrolEventList(stime, etime, reporterID, eventTypeID);
        }

        public ExportResult ExportPatrolEvent2XLS(string stime, string etime, string reporterID, string eventTypeID)
        {
            return _ExportPatrolEvent2XLS(stime, etime, reporterID, eventTypeID);
        }

        public EventSource GetEventSource()
        {
            return _GetEventSource();
        }

        public GetEventListResult GetEventList(string EventSource, string STime, string ETime, string ReporterID)
        {
            return _GetEventList(EventSource, STime, ETime, ReporterID);
        }

        public GetEventDetailResult GetEventDetail(string EventID, string EventSource)
        {
            return _GetEventDetail(EventID, EventSource);
        }

        public ExportResult ExportEvent2XLS(string EventSource, string STime, string ETime, string ReporterID)
        {
            return _ExportEvent2XLS(EventSource, STime, ETime, ReporterID);
        }
        #endregion

        #region 巡检管理工具（POST）
        public InsertRnt InsertPlanEquipsPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // Missing form fields reach _InsertPlanEquips as "", never null.
            return _InsertPlanEquips(Value(pars, "Etypes"), Value(pars, "Eentities"), Value(pars, "Earea"), Value(pars, "Epos"));
        }

        public Rnt UpdatePlanEquipsPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            return _UpdatePlanEquips(Value(pars, "ID"), Value(pars, "EQUIP_TYPE"), Value(pars, "EQUIP_ENTITIES"), Value(pars, "EquipAREA"));
        }

        public Rnt DelPlanEquipsPost(string f, Stream stream)
        {
            // Only the ID field of the body is used; other fields in the form are ignored.
            return _DelPlanEquips(Value(Form(stream), "ID"));
        }

        public Patrolequips GetPatrolequipsPost(string f, Stream stream)
        {
            return _GetPatrolequips(Value(Form(stream), "ID"));
        }

        public InsertRnt InsertPlanPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            int planMakerID;
            // A PlanMakerID that is missing or not an integer becomes 0, because TryParse writes 0
            // on failure.
            int.TryParse(Value(pars, "PlanMakerID"), out planMakerID);
            return _InsertPlan(Value(pars, "PLANNAME"), Value(pars, "PLANTYPEID"), Value(pars, "AREAID"), Value(pars, "PATHID"), Value(pars, "EQUIPENTITYIDS"), Value(pars, "PipeEntityID"),
                Value(pars, "ISFEEDBACK"), Value(pars, "PLANMAKER"), Value(pars, "PLANCYCLEID"), Value(pars, "ISOPEN"), Value(pars, "ISTEMP"), Flag(pars, "AllowSameName", false), planMakerID);
        }

        public PatrolPlan GetPlanPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // The GET form's IDListORName and flag are read from the body under the same names.
            return _GetPlan(Value(pars, "IDListORName"), Value(pars, "flag"));
        }

        public Rnt DelPlanPost(string f, Stream stream)
        {
            return _DelPlan(Value(Form(stream), "IDList"));
        }

        public Rnt UpdatePlanPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            return _UpdatePlan(Value(pars, "ID"), Value(pars, "PLANNAME"), Value(pars, "PLANTYPEID"), Value(pars, "AREAID"), Value(pars, "PATHID"), Value(pars, "EQUIP_ENTITYIDS"),
                Value(pars, "PipeEntityID"), Value(pars, "ISFEEDBACK"), Value(pars, "PLAN_MAKER"), Value(pars, "PLANCYCLEID"), Value(pars, "ISOPEN"));
        }

        public UpdatePlanResult UpdatePlanEntryPost(Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // The body's field names are the base method's parameter names. IsOnlyPlan is the one
            // boolean, read with Flag; every other field is passed as text.
            return _UpdatePlanEntry(Value(pars, "PlanID"), Value(pars, "PatrolArea"), Value(pars, "PatrolPath"), Value(pars, "PatrolPathPoly"), Value(pars, "EquipArea"), Value(pars, "EquipEntities"),
                Value(pars, "EquipType"), Value(pars, "EquipPos"), Value(pars, "PipeArea"), Value(pars, "PipeEntities"), Value(pars, "PipeType"), Value(pars, "PipePos"),
                Flag(pars, "IsOnlyPlan", true), Value(pars, "PlanType"), Value(pars, "Version"));
        }

        public UpdatePlanResult UpdatePlanEntryPost3(Stream stream)
        {
            // The whole body is JSON for UpdatePlanParams, and it goes to the _UpdatePlanEntry
            // overload that takes that object.
            return _UpdatePlanEntry(Json<UpdatePlanParams>(stream));
        }

        public AddPatrolAreaResult AddPatrolAreaPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // f comes from the request URL and passes through unchanged; all the other arguments
            // come from the body.
            return _AddPatrolArea(Value(pars, "AreaName"), Value(pars, "AreaRings"), Value(pars, "AreaType"), Value(pars, "PatrolmanID"), Value(pars, "ParentID"), f);
        }

        public UpdatePatrolAreaResult UpdatePatrolAreaPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            return _UpdatePatrolArea(Value(pars, "AreaID"), Value(pars, "AreaName"), Value(pars, "AreaRings"), Value(pars, "PatrolmanID"), Value(pars, "ParentID"), f);
        }

        public AddPatrolAreaResult AddPatrolAreaV2Post(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // The V2 form adds FillColor and FillAlpha to the fields of AddPatrolAreaPost, and
            // these are the columns GetPatrolZXAreaList reads back.
            return _AddPatrolAreaV2(Value(pars, "AreaName"), Value(pars, "AreaRings"), Value(pars, "AreaType"), Value(pars, "PatrolmanID"), Value(pars, "ParentID"),
                Value(pars, "FillColor"), Value(pars, "FillAlpha"), f);
        }

        public UpdatePatrolAreaResult UpdatePatrolAreaV2Post(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            return _UpdatePatrolAreaV2(Value(pars, "AreaID"), Value(pars, "AreaName"), Value(pars, "AreaRings"), Value(pars, "PatrolmanID"), Value(pars, "ParentID"),
                Value(pars, "FillColor"), Value(pars, "FillAlpha"), f);
        }

        public string MakeTracePost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // Passes the body's PatrolID and TraceString to MakeTrace and returns its text result
            // unchanged.
            return MakeTrace(Value(pars, "PatrolID"), Value(pars, "TraceString"));
        }

        public InsertRnt InsertPlanPathPost(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            return _InsertPlanPath(Value(pars, "PATHNAME"), Value(pars, "PATHRANGE"), Value(pars, "PATHPOLY"));
        }

        public Rnt UpdateTask(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // IsOnlyOneTask and IsEquip are read with Flag. The other ten fields go to _UpdateTask
            // as text, in the order its parameters take them.
            return _UpdateTask(Value(pars, "PlanID"), Value(pars, "TaskID"), Value(pars, "PlanFlowID"), Value(pars, "PatrolArea"), Value(pars, "PatrolPath"), Value(pars, "PatrolPathPoly"),
                Value(pars, "EquipArea"), Value(pars, "EquipEntities"), Value(pars, "EquipType"), Value(pars, "EquipPos"), Flag(pars, "IsOnlyOneTask", false), Flag(pars, "IsEquip", false));
        }

        public UpdatePlanResult UpdateTaskPostEntry(Stream stream)
        {
            // The body is JSON for UpdateTaskParams. The result uses the same UpdatePlanResult
            // type as the plan entry updates.
            return _UpdateTaskEntry(Json<UpdateTaskParams>(stream));
        }

        public string UpdateTrace(string f, Stream stream)
        {
            NameValueCollection pars = Form(stream);
            // Same body fields as MakeTracePost, but they go to _UpdateTrace.
            return _UpdateTrace(Value(pars, "PatrolID"), Value(pars, "TraceString"));
        }
        #endregion

        #region 实时监控统计: no file of the part holds their work
        public List<SpaceInfoResult> QuerySpaceInfoByOID(string info) => throw Pending();

        public List<AttInfoResult> QueryAttInfoByOID(string info) => throw Pending();

        public Stream DrawPatrolCoverLinSpaceInfo(long regID, double xmin, double ymin, double xmax, double ymax, int width, int height) => throw Pending();

        public RtnPipeCoverRate QueryCurrentPatrolCoverRate() => throw Pending();

        public RtnPipeArrivelSum QueryCurrentPatrolArrivelSum() => throw Pending();
        #endregion

        #region 巡检车辆: the vehicle GPS platform's jobs as 026 holds them (the same result types, names and parameters)
        /// <summary>
        /// A new CarPatrolOper is created for every call and nothing is kept between calls; the
        /// result is returned as that class builds it.
        /// </summary>
        public CarInfoResult GetAllPatrolCarInfo() => new CityServer.GeneralPorject.DAL.诸暨.CarPatrolOper().GetAllPatrolCarInfo();

        /// <summary>
        /// The car code and time range are passed through as text, so their format is whatever
        /// CarPatrolOper accepts.
        /// </summary>
        public CarHistoryResult GetSingleCarTrace(string carCode, string startTime, string endTime) => new CityServer.GeneralPorject.DAL.诸暨.CarPatrolOper().GetSingleCarTrace(carCode, startTime, endTime);

        // No file holds the emergency requisition's platform call: it stays pending.
        public Rnt EmergencyRequisition(string type, string tripId, string xy) => throw Pending();
        #endregion
    }
}
