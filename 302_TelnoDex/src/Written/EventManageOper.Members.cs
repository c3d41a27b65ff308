using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;


namespace TelnoDex
{
    public partial class EventManageOper
    {
        public List<CaseItem> GetUnCheckCaseList(string userId, string flowName, string flowNodeName, string searchKeywords, string dateFrom, string dateTo, int nPageSize, int nPageIndex, string sortFields, string direction, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.GetUnCheckCaseList");
        public FlowCheckConfig GetCaseCheckConfig(string flowName, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.GetCaseCheckConfig");
        public List<FlowMapData> GetFlowMapDataForCaseNoWithBranch(string caseNo, string userId, string isAll, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.GetFlowMapDataForCaseNoWithBranch");
        public List<Node> GetCaseFlowMap(string caseNo, string userId, out string statusCode, out string errMsg)
        {
            // The nodes of the case's flow map (GetFlowMapDataForCaseNo's, the steps done and at hand).
            List<FlowMapData> maps = GetFlowMapDataForCaseNo(caseNo, userId, "", out statusCode, out errMsg);
            return maps == null ? null : maps[0].nodes;
        }
        public List<EventItem> GetAllEventInfoList(string bizType, string eventName, out string statusCode, out string msg)
        {
            // The event types that 工单事件配置表 configures, of a business type and of a name when given.
            statusCode = "0000";
            string sql = "select * from 工单事件配置表 where 1=1";
            List<DbParam> paras = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                sql += " and 业务类型 = @BizType";
                paras.Add(DbParam.New("BizType", bizType));
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += " and 事件名称 = @EventName";
                paras.Add(DbParam.New("EventName", eventName));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by 显示顺序, ID", out msg, paras);
            if (dt == null || msg != "")
            {
                statusCode = "1004";
                msg = "EX1004：" + msg;
                return null;
            }
            return dt.Rows.Cast<DataRow>().Select(r => new EventItem
            {
                ID = DBTool.ToInt(r["ID"]),
                EventName = DBTool.ToString(r["事件名称"]),
                BusinessType = DBTool.ToString(r["业务类型"]),
                BizCode = DBTool.ToString(r["业务编码"]),
                EventMainTable = DBTool.ToString(r["事件主表"]),
                FieldGroup = DBTool.ToString(r["字段集"]),
                SummaryField = DBTool.ToString(r["摘要字段"]),
                IsCreate = DBTool.ToString(r["是否发起"]),
                IsReport = DBTool.ToString(r["是否上报"])
            }).ToList();
        }
        public List<FlowNodeMeta> GetEventDetailInfo(string tableName, string eventName, string eventCode, string fieldGroup, out string statusCode, out string msg)
        {
            // EventMethod's detail of an event: its table's fields (the event type's 显示字段集) and values.
            statusCode = "0000";
            msg = "";
            FlowNodeMeta meta = EventMethod.GetEventDetailInfo(tableName, eventName, eventCode, fieldGroup);
            if (meta == null)
            {
                statusCode = "1004";
                msg = "EX1004：事件表名或事件名称的配置不正确";
                return null;
            }
            return new List<FlowNodeMeta> { meta };
        }
        public List<EventItem> GetEventHistoryByUserID(string type, string userID, string dateFrom, string dateTo, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetEventHistoryByUserID");
        public List<FlowNodeMeta> GetEventDetailInfoFromCase(string caseNo, out string statusCode, out string msg)
        {
            // The detail of the event whose work order the case is (工单流程状态表), from its type's main table.
            statusCode = "0000";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select top 1 s.事件编号, s.事件名称, c.事件主表 from 工单流程状态表 s
                join 工单事件配置表 c on c.事件名称 = s.事件名称 where s.工单编号 = @CaseNo", out msg, DbParam.New("CaseNo", caseNo ?? ""));
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                msg = "EX1004：未找到工单对应的事件" + msg;
                return null;
            }
            DataRow row = dt.Rows[0];
            return GetEventDetailInfo(DBTool.ToString(row["事件主表"]), DBTool.ToString(row["事件名称"]), DBTool.ToString(row["事件编号"]), "", out statusCode, out msg);
        }
        public List<string> GetPatrolPersonDepartmentList(string roleName, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetPatrolPersonDepartmentList");
        public List<string> GetLeakEventTypeList(string tableName, string typeField, out string statusCode, out string msg)
        {
            // GetPatrolEventTypeList's distinct values of a field, on the leak repair events (检漏维修事件表,
            // GetDealStationList's table of 检漏维修) unless a table is given.
            return GetPatrolEventTypeList(string.IsNullOrEmpty(tableName) ? "检漏维修事件表" : tableName, typeField, out statusCode, out msg);
        }
        /// <summary>
        /// The event box's rows (GetEventBoxSql's, as ExportEventBoxInfo exports them), one sheet for
        /// each event type with its summary fields: the workbook's download path.
        /// </summary>
        public List<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, out string statusCode, out string errMsg)
        {
            string sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, timeType, dateFrom, dateTo, exludeStates, area, "", 0, 0, "", station);
            return ExportEventBoxSheetsByType(sql, sortFields, direction, out statusCode, out errMsg);
        }
        /// <summary>
        /// The same of the events that start no flow (GetEventBoxSqlNoFlow's rows, whose undertakers'
        /// column stays empty).
        /// </summary>
        public List<string> ExportEventBoxInfoByTypeNoFlow(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, out string statusCode, out string errMsg)
        {
            string sql = EventMethod.GetEventBoxSqlNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, timeType, dateFrom, dateTo, exludeStates, area, "", 0, 0, "", station);
            return ExportEventBoxSheetsByType("select noFlow.*, '' as 处理人信息 from (" + sql + ") noFlow", sortFields, direction, out statusCode, out errMsg);
        }
        /// <summary>The event types of the box's rows, each once.</summary>
        public List<string> EventBoxEventType(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r["事件类型"].ToString()).Distinct().ToList();
        }
        /// <summary>The summary fields of an event type (from its first row in the box).</summary>
        public List<string> EventBoxSummaryField(DataTable dt, string eventTypeName)
        {
            DataRow row = dt.Rows.Cast<DataRow>().FirstOrDefault(r => r["事件类型"].ToString() == eventTypeName);
            return (row == null ? "" : row["摘要字段"].ToString()).Split(',').ToList();
        }
        /// <summary>The box's rows of an event type.</summary>
        public DataTable EventBoxTableByType(DataTable dt, string eventTypeName)
        {
            DataTable rows = dt.Clone();
            foreach (DataRow row in dt.Rows)
            {
                if (row["事件类型"].ToString() == eventTypeName)
                {
                    rows.Rows.Add(row.ItemArray);
                }
            }
            return rows;
        }
    }
}
