/*
 * Exposes the patrol-maintenance operations of IPatrolMaintainREST by handing each call to the
 * matching underscore-prefixed method of the PatrolMaintainService base. Typed results go back
 * unchanged for the service to serialize. The three queries that yield a DataTable are turned into
 * JSON text by Json, with an empty string standing for no table. The two Post operations read
 * their argument from the request body through Text and then take the same path as their
 * query-string forms.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.PatrolMaintain
{
    /// <summary>
    /// 巡检维护服务: each operation of IPatrolMaintainREST through the service's plug-in (PatrolMaintainService); the
    /// queries that give a table answer it as JSON text (Tools.DataTable2Json), "" when there is none.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PatrolMaintainREST : PatrolMaintainService, IPatrolMaintainREST
    {
        /// <summary>
        /// Null becomes "" so the client gets an empty body rather than a failure; any table, even
        /// one with no rows, goes through Tools.DataTable2Json.
        /// </summary>
        private static string Json(DataTable dt)
        {
            return dt == null ? "" : Tools.DataTable2Json(dt);
        }

        /// <summary>
        /// Reads the whole body as text with StreamReader's default UTF-8 decoding, which a
        /// byte-order mark can switch; disposing the reader also closes the body stream, so the
        /// stream is spent after this call.
        /// </summary>
        private static string Text(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The base's InsertRnt is returned as is; its ID starts as "" and stays so unless the base
        /// sets it.
        /// </summary>
        public InsertRnt InsertEspecialArea(string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
            string CHECKER_ID, string CHECKER_NAME)
        {
            return _InsertEspecialArea(EVENT_ID, AreaType, AreaWorkType, EArea_name, EArea_DESC, EAreaRange, GEOMType, CHECKER_ID, CHECKER_NAME);
        }

        public Rnt UpdateEspecialArea(string EAreaID, string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
            string CHECKER_ID)
        {
            return _UpdateEspecialArea(EAreaID, EVENT_ID, AreaType, AreaWorkType, EArea_name, EArea_DESC, EAreaRange, GEOMType, CHECKER_ID);
        }

        public Rnt DelEspecialArea(string EAreaID)
        {
            return _DelEspecialArea(EAreaID);
        }

        public EspecialArea GetEspecialArea(string EAreaID, string EAreaNAME, string AreaType, string StartTime, string EndTime)
        {
            return _GetEspecialArea(EAreaID, EAreaNAME, AreaType, StartTime, EndTime);
        }

        public pEventlist GetpEventlist(string ID, string TIME, string unit)
        {
            return _GetpEventlist(ID, TIME, unit);
        }

        public EventSource GetEventSource()
        {
            return _GetEventSource();
        }

        public EventType GetETypeBySource(string ESource)
        {
            return _GetETypeBySource(ESource);
        }

        public EventDescList GetEDescBySource(string ESource, string Sidlist, string STTime, string ENDTime, string ReporterID, string TableName = "", string DisplayFields = "", string DisplayName = "")
        {
            return _GetEDescBySource(ESource, Sidlist, STTime, ENDTime, ReporterID, TableName, DisplayFields, DisplayName);
        }

        public InsertRnt InsertValvetemp(string text)
        {
            return _InsertValvetemp(text);
        }

        public string GetValveInfoByEventID(string EventID)
        {
            return _GetValveInfoByEventID(EventID);
        }

        /// <summary>
        /// SelectInfo is passed through untouched, and GetMaintainEventPost sends the body text
        /// down the same call, so both forms answer alike for the same text.
        /// </summary>
        public string GetMaintainEvent(string SelectInfo)
        {
            return Json(_GetMaintainEvent(SelectInfo));
        }

        public string GetTemFmByID(string EVENTID)
        {
            return Json(_GetTemFmByID(EVENTID));
        }

        public string GetMaintainHistory(string EquipID)
        {
            return Json(_GetMaintainHistory(EquipID));
        }

        public List<Dictionary<string, string>> GetLouDianEvent(string stime, string etime)
        {
            return _GetLouDianEvent(stime, etime);
        }

        public int InsertHotline(string KeyValue, string Position, string TableName = "SZ_EVENTEXPAND", string KeyField = "信息编号")
        {
            // A query without them brings null, not the contract's defaults: those stand then.
            return _InsertHotline(KeyValue, Position, string.IsNullOrEmpty(TableName) ? "SZ_EVENTEXPAND" : TableName, string.IsNullOrEmpty(KeyField) ? "信息编号" : KeyField);
        }

        public ValveOperateResult GetValveOperateRecords(string operateIDs)
        {
            return _GetValveOperateRecords(operateIDs);
        }

        public InsertRnt InsertValvetempPost(string f, Stream stream)
        {
            // The body text takes the place of the query value, so a body holding the text
            // InsertValvetemp would take gives the same insert.
            return _InsertValvetemp(Text(stream));
        }

        public string GetMaintainEventPost(string f, Stream stream)
        {
            return Json(_GetMaintainEvent(Text(stream)));
        }

        public GetFlowInfoResult GetFlowInfo(string FlowCode)
        {
            return _GetFlowInfo(FlowCode);
        }

        public GetDeptInfoResult GetDeptInfo(string DeptID)
        {
            return _GetDeptInfo(DeptID);
        }

        public GetUserCaseInfoResult GetUserCseInfo(string FlowID)
        {
            return _GetUserCseInfo(FlowID);
        }

        /// <summary>
        /// This overload adds the activity and a time range; a call with FlowID alone is served by
        /// the other overload, so callers choose by how many values they send.
        /// </summary>
        public GetUserCaseInfoResult GetUserCseInfo(string FlowID, string ActivityID, string STime, string ETime)
        {
            return _GetUserCseInfo(FlowID, ActivityID, STime, ETime);
        }
    }
}
