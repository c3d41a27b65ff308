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
        /// <summary>
        /// The case's flow map (GetFlowMapDataForCaseNo's) with the branch each node done or at hand
        /// came from: its step's previous step (LANDFLOWGLOB.PRESTEP) gives preNodeID and preFlowNode,
        /// and the routes join each such node to the node it came from.
        /// </summary>
        public List<FlowMapData> GetFlowMapDataForCaseNoWithBranch(string caseNo, string userId, string isAll, out string statusCode, out string errMsg)
        {
            List<FlowMapData> maps = GetFlowMapDataForCaseNo(caseNo, userId, isAll, out statusCode, out errMsg);
            if (maps == null || maps.Count == 0)
            {
                return maps;
            }
            DataTable steps = DatabaseHelper.Instance.ExecuteDataTable(@"select n.节点ID, p.节点ID as 前节点ID, p.节点名称 as 前节点名称 from LANDFLOWGLOB l
                join FLOWNODE n on n.活动ID = l.活动ID join LANDFLOWGLOB pl on pl.ID0 = l.PRESTEP join FLOWNODE p on p.活动ID = pl.活动ID
                where l.案件编号 = @CaseNo order by l.ID0 desc", out errMsg, DbParam.New("CaseNo", caseNo ?? ""));
            if (steps == null || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：无法查询到流程的办理数据" + errMsg;
                return null;
            }
            // The map's routes join each node to the one before it in the list (routes[i - 1] ends
            // at nodes[i]); a node that came from another step starts its route there.
            FlowMapData map = maps[0];
            for (int i = 0; i < map.nodes.Count; i++)
            {
                Node node = map.nodes[i];
                DataRow from = node.nodeState == "WILLDO" ? null : steps.Rows.Cast<DataRow>().FirstOrDefault(r => DBTool.ToInt(r["节点ID"]) == node.nodeID);
                if (from == null)
                {
                    continue;
                }
                node.preNodeID = DBTool.ToInt(from["前节点ID"]);
                node.preFlowNode = DBTool.ToString(from["前节点名称"]);
                Node pre = map.nodes.Take(i).LastOrDefault(n => n.nodeID == node.preNodeID);
                if (i > 0 && i - 1 < map.routes.Count && pre != null)
                {
                    map.routes[i - 1].start = pre.nodeID;
                    map.routes[i - 1].remark = pre.remark;
                }
            }
            return maps;
        }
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
        /// <summary>
        /// The events the user reported (上报人名称 the user's name), of every reported event type that
        /// 工单事件配置表 configures or of the type named, in the time given, the latest first.
        /// </summary>
        public List<EventItem> GetEventHistoryByUserID(string type, string userID, string dateFrom, string dateTo, out string statusCode, out string msg)
        {
            statusCode = "0000";
            msg = "";
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            if (userName == "")
            {
                statusCode = "1001";
                msg = "EX1001：上报人不存在";
                return null;
            }
            string configSql = "select * from 工单事件配置表 where 是否上报 = 1";
            List<DbParam> paras = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(type))
            {
                configSql += " and 事件名称 = @EventName";
                paras.Add(DbParam.New("EventName", type));
            }
            DataTable config = DatabaseHelper.Instance.ExecuteDataTable(configSql, out msg, paras);
            if (config == null || msg != "")
            {
                statusCode = "1004";
                msg = "EX1004：" + msg;
                return null;
            }
            List<EventItem> events = new List<EventItem>();
            foreach (DataRow eventType in config.Rows)
            {
                string sql = "select * from " + DBTool.ToString(eventType["事件主表"]) + " where 事件名称 = @EventName and 上报人名称 = @Reporter and (是否删除 is null or 是否删除 <> 1)";
                List<DbParam> values = new List<DbParam> { DbParam.New("EventName", DBTool.ToString(eventType["事件名称"])), DbParam.New("Reporter", userName) };
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    sql += " and 上报时间 >= @DateFrom";
                    values.Add(DbParam.New("DateFrom", dateFrom));
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    sql += " and 上报时间 <= @DateTo";
                    values.Add(DbParam.New("DateTo", dateTo));
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg, values);
                if (dt == null || msg != "")
                {
                    statusCode = "1004";
                    msg = "EX1004：事件主表的配置不正确：" + DBTool.ToString(eventType["事件主表"]) + " " + msg;
                    return null;
                }
                foreach (DataRow row in dt.Rows)
                {
                    Func<string, string> value = name => dt.Columns.Contains(name) ? DBTool.ToString(row[name]) : "";
                    events.Add(new EventItem
                    {
                        ID = DBTool.ToInt(row["ID"]),
                        EventName = value("事件名称"),
                        EventCode = value("事件编号"),
                        EventState = value("事件状态"),
                        ReporterName = value("上报人名称"),
                        ReporterDepart = value("上报人部门"),
                        ReportTime = dt.Columns.Contains("上报时间") ? DBTool.ToDateString(row["上报时间"], "yyyy-MM-dd HH:mm:ss") : "",
                        ReportStation = value("上报站点"),
                        DealStation = value("处理站点"),
                        XY = value("坐标位置"),
                        BusinessType = DBTool.ToString(eventType["业务类型"]),
                        BizCode = DBTool.ToString(eventType["业务编码"]),
                        EventMainTable = DBTool.ToString(eventType["事件主表"]),
                        FieldGroup = DBTool.ToString(eventType["字段集"]),
                        SummaryField = DBTool.ToString(eventType["摘要字段"])
                    });
                }
            }
            return events.OrderByDescending(e => e.ReportTime).ToList();
        }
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
        /// <summary>
        /// The departments of the patrol persons (GetPatrolPersonWithPaging's, which it filters by them):
        /// each department (GetDepartmentByUserID3) of a user of the role named (a FLOW_GROUPS of type 2),
        /// or of any role, once.
        /// </summary>
        public List<string> GetPatrolPersonDepartmentList(string roleName, out string statusCode, out string msg)
        {
            statusCode = "0000";
            string sql = "select distinct r.用户ID from FLOW_USER_ROLE r join FLOW_GROUPS g on g.机构ID = r.机构ID where g.类型 = 2";
            List<DbParam> paras = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(roleName))
            {
                sql += " and g.名称 = @RoleName";
                paras.Add(DbParam.New("RoleName", roleName));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg, paras);
            if (dt == null || msg != "")
            {
                statusCode = "1004";
                msg = "EX1004：获取巡检人员部门失败" + msg;
                return null;
            }
            return dt.Rows.Cast<DataRow>().Select(r => CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(r["用户ID"])))
                .Where(d => d != "").Distinct().OrderBy(d => d).ToList();
        }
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
