using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// What the gas project's written modules (Visa, ReceiveGas, SendGas, StartManage, DesignChange, MapingTask...)
    /// share, as the modules beside them (StopManageOper, DelayManageOper, RecoverManageOper) do it: a record of a
    /// module's table read into its model and written from it by the columns its properties name, a project list
    /// of CIV_RENTELIN_PROJECT_MAIN with the latest record of a module and its flow state, a page of a query, and a
    /// module's flow case started (CityWorkFlow's WFCreateNewCase, its number written back, the flow's row in
    /// CIV_RENTELIN_PROJECT_CASEFLOW, its messages sent). Values go in as parameters.
    /// </summary>
    internal static class ProjectTables
    {
        private static readonly Dictionary<string, HashSet<string>> columns = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The columns of a table.</summary>
        public static HashSet<string> Columns(string table)
        {
            lock (columns)
            {
                HashSet<string> names;
                if (!columns.TryGetValue(table, out names))
                {
                    string err;
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from " + table + " where 1=0", out err);
                    names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    if (dt != null)
                        foreach (DataColumn c in dt.Columns)
                            names.Add(c.ColumnName);
                    if (names.Count > 0)
                        columns[table] = names;
                }
                return names;
            }
        }

        /// <summary>The column of a property: its name, the mapping tasks' "Maping" spelt "Mapping" as their table has it.</summary>
        public static string Column(string property)
        {
            return property.Replace("Maping", "Mapping");
        }

        private static IEnumerable<PropertyInfo> Simple(Type type)
        {
            return type.GetProperties().Where(p => p.CanRead && p.CanWrite && (p.PropertyType.IsValueType || p.PropertyType == typeof(string)));
        }

        /// <summary>A row read into a new model: each property from the column of its name (dates as yyyy-MM-dd HH:mm:ss).</summary>
        public static T Row<T>(DataRow row) where T : new()
        {
            T model = new T();
            foreach (PropertyInfo p in Simple(typeof(T)))
            {
                string name = row.Table.Columns.Contains(p.Name) ? p.Name : Column(p.Name);
                if (!row.Table.Columns.Contains(name) || row[name] == DBNull.Value)
                    continue;
                object value = row[name];
                try
                {
                    if (p.PropertyType == typeof(string))
                        p.SetValue(model, value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString(), null);
                    else if (p.PropertyType == typeof(bool))
                        p.SetValue(model, Convert.ToString(value) == "1" || Convert.ToString(value).ToLower() == "true", null);
                    else
                        p.SetValue(model, Convert.ChangeType(value, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType), null);
                }
                catch (FormatException)
                {
                }
            }
            return model;
        }

        public static List<T> Rows<T>(DataTable dt) where T : new()
        {
            return dt == null ? new List<T>() : dt.Rows.Cast<DataRow>().Select(Row<T>).ToList();
        }

        private static object Value(PropertyInfo p, object model)
        {
            object value = p.GetValue(model, null);
            return value == null || (value is string && (string)value == "") ? (object)DBNull.Value : value;
        }

        /// <summary>
        /// The model written as a new row of the table (its properties that are columns, but ID); the new row's ID,
        /// 0 when it is not written.
        /// </summary>
        public static int Insert(string table, object model, out string errMsg)
        {
            HashSet<string> names = Columns(table);
            List<PropertyInfo> props = Simple(model.GetType()).Where(p => names.Contains(Column(p.Name)) && !p.Name.Equals("ID", StringComparison.OrdinalIgnoreCase)).ToList();
            string sql = "insert into " + table + " (" + string.Join(",", props.Select(p => "[" + Column(p.Name) + "]")) + ") values (" + string.Join(",", props.Select(p => "@" + p.Name)) + ")";
            if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg, props.Select(p => new DbParam(p.Name, Value(p, model))).ToArray()) < 1 || !string.IsNullOrEmpty(errMsg))
                return 0;
            return DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select max(ID) from " + table, out errMsg));
        }

        /// <summary>
        /// The fields named (properties of the model that are columns of the table) written to the rows whose column
        /// key holds the value; the rows written, -1 on an error.
        /// </summary>
        public static int Update(string table, object model, string key, object keyValue, out string errMsg, params string[] fields)
        {
            errMsg = "";
            HashSet<string> names = Columns(table);
            List<PropertyInfo> props = Simple(model.GetType()).Where(p => names.Contains(Column(p.Name)) && fields.Contains(p.Name, StringComparer.OrdinalIgnoreCase)).ToList();
            if (props.Count == 0)
                return 0;
            string sql = "update " + table + " set " + string.Join(",", props.Select(p => "[" + Column(p.Name) + "] = @" + p.Name)) + " where [" + key + "] = @key__";
            List<DbParam> ps = props.Select(p => new DbParam(p.Name, Value(p, model))).ToList();
            ps.Add(new DbParam("key__", keyValue ?? ""));
            int n = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg, ps);
            return string.IsNullOrEmpty(errMsg) ? n : -1;
        }

        /// <summary>
        /// What a step of a module's flow fills in (the model's properties that are columns, given, not null or empty; its
        /// ID, case number and project stay) written to its record: by its ID, else by its case number. The rows
        /// written, -1 on an error, 0 when neither names a record.
        /// </summary>
        public static int UpdateGiven(string table, object model, int id, string caseNo, out string errMsg)
        {
            errMsg = "";
            string[] keep = { "ID", "CASENO", "PROJECTID" };
            string[] fields = Simple(model.GetType()).Where(p => !keep.Contains(p.Name, StringComparer.OrdinalIgnoreCase) && p.GetValue(model, null) != null && !"".Equals(p.GetValue(model, null))
                && !(p.PropertyType.IsValueType && p.GetValue(model, null).Equals(Activator.CreateInstance(p.PropertyType)))).Select(p => p.Name).ToArray();
            if (id > 0)
                return Update(table, model, "ID", id, out errMsg, fields);
            if (!string.IsNullOrWhiteSpace(caseNo))
                return Update(table, model, "CASENO", caseNo, out errMsg, fields);
            return 0;
        }

        public static bool ValidSortFields(string sortFields)
        {
            return Regex.IsMatch(sortFields ?? "", @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The query's count and, with a page size, index and sort fields, its page (the rows of that page in the
        /// sort's order); null with the status EX310002 when the sort fields are no column list or the query fails.
        /// </summary>
        public static DataTable Page(string sql, List<DbParam> ps, int pageSize, int pageIndex, string sortFields, string direction, out int total, out string statusCode, out string errMsg)
        {
            total = 0;
            statusCode = "";
            errMsg = "";
            if (!string.IsNullOrWhiteSpace(sortFields) && !ValidSortFields(sortFields))
            {
                statusCode = "EX310002";
                errMsg = "排序字段无效";
                return null;
            }
            total = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg, ps);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, direction == "desc");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, ps);
            if (dt == null || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return null;
            }
            return dt;
        }

        /// <summary>
        /// The projects (CIV_RENTELIN_PROJECT_MAIN, in use) with the latest record of the module's table (its
        /// CASENO as MODULE_CASENO) and the state of that record's flow (FLOWSTATUS: 未发起, 办理中, 办理完成),
        /// filtered by the list's values; crewCondition (with @userID and the extra values' names) is the user's part in the project, states
        /// the project states taken (none: all); a module without flows (table null) gives no record.
        /// </summary>
        public static DataTable ModuleProjects(string table, string crewCondition, string[] states, string userID, string projectName, string easCode, string useGasType, string approvalMan, string dateFrom, string dateTo,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, params DbParam[] extra)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return null;
            }
            List<DbParam> ps = new List<DbParam> { new DbParam("userID", userID) };
            ps.AddRange(extra);
            string sql = table == null
                ? "select MAIN.ID AS ID0, '' AS MODULE_CASENO, null AS FINISHFLAG, '未发起' AS FLOWSTATUS, MAIN.* from CIV_RENTELIN_PROJECT_MAIN MAIN where MAIN.EXIST = 1"
                : @"select MAIN.ID AS ID0, MODULE.CASENO AS MODULE_CASENO, FLOW.FINISHFLAG,
                CASE WHEN FLOW.FINISHFLAG IS NULL THEN '未发起' WHEN FLOW.FINISHFLAG = 0 THEN '办理中' ELSE '办理完成' END AS FLOWSTATUS, MAIN.*
                from CIV_RENTELIN_PROJECT_MAIN MAIN
                left join (select * from " + table + " where ID in (select max(ID) from " + table + @" group by PROJECTID)) MODULE on MAIN.ID = MODULE.PROJECTID
                left join CIV_RENTELIN_PROJECT_CASEFLOW FLOW on FLOW.CASENO = MODULE.CASENO
                where MAIN.EXIST = 1";
            if (states != null && states.Length > 0)
            {
                sql += " and MAIN.PROJECTSTATE in (" + string.Join(",", states.Select((s, i) => "@state" + i)) + ")";
                ps.AddRange(states.Select((s, i) => new DbParam("state" + i, s)));
            }
            if (!string.IsNullOrWhiteSpace(crewCondition))
                sql += " and " + crewCondition;
            if (!string.IsNullOrWhiteSpace(projectName)) { sql += " and MAIN.PROJECTNAME like @projectName"; ps.Add(new DbParam("projectName", "%" + projectName + "%")); }
            if (!string.IsNullOrWhiteSpace(easCode)) { sql += " and MAIN.EASCODE = @easCode"; ps.Add(new DbParam("easCode", easCode)); }
            if (!string.IsNullOrWhiteSpace(useGasType)) { sql += " and MAIN.PROJECTTYPE = @useGasType"; ps.Add(new DbParam("useGasType", useGasType)); }
            if (!string.IsNullOrWhiteSpace(approvalMan)) { sql += " and MAIN.CREATEUSER = @approvalMan"; ps.Add(new DbParam("approvalMan", approvalMan)); }
            if (!string.IsNullOrWhiteSpace(dateFrom)) { sql += " and MAIN.CREATETIME >= @dateFrom"; ps.Add(new DbParam("dateFrom", dateFrom)); }
            if (!string.IsNullOrWhiteSpace(dateTo)) { sql += " and MAIN.CREATETIME <= @dateTo"; ps.Add(new DbParam("dateTo", dateTo)); }
            return Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The user's part in the project in a crew TYPE like the one given (CIV_RENTELIN_PROJECT_CREW).</summary>
        public static string Crew(string typeLike)
        {
            return "MAIN.ID in (select PROJECTID from CIV_RENTELIN_PROJECT_CREW where USERID = @userID and TYPE like '%" + typeLike + "%')";
        }

        public static StartProjectInfo StartProject(DataRow row)
        {
            StartProjectInfo info = new StartProjectInfo();
            info.ProjectID = DBTool.ToString(row["ID"]);
            info.ProjectName = DBTool.ToString(row["PROJECTNAME"]);
            info.EasCode = DBTool.ToString(row["EASCODE"]);
            info.ProjectPlace = DBTool.ToString(row["PROJECTADDR"]);
            info.ProjectState = DBTool.ToString(row["PROJECTSTATE"]);
            info.ProjectNO = DBTool.ToString(row["PROJECTCODE"]);
            info.UseGasType = DBTool.ToString(row["PROJECTTYPE"]);
            info.ApprovalMan = DBTool.ToString(row["CREATEUSER"]);
            info.ApprovalTime = DBTool.ToDateString(row["CREATETIME"]);
            info.CaseNO = DBTool.ToString(row["MODULE_CASENO"]);
            info.FlowStatus = DBTool.ToString(row["FLOWSTATUS"]);
            return info;
        }

        public static ProjectCaseInfo CaseProject(DataRow row)
        {
            ProjectCaseInfo info = new ProjectCaseInfo();
            info.ProjectID = DBTool.ToString(row["ID"]);
            info.ProjectName = DBTool.ToString(row["PROJECTNAME"]);
            info.EasCode = DBTool.ToString(row["EASCODE"]);
            info.ProjectPlace = DBTool.ToString(row["PROJECTADDR"]);
            info.ProjectState = DBTool.ToString(row["PROJECTSTATE"]);
            info.ProjectNO = DBTool.ToString(row["PROJECTCODE"]);
            info.ProjectType = DBTool.ToString(row["PROJECTTYPE"]);
            info.UseGasType = info.ProjectType;
            info.ApprovalMan = DBTool.ToString(row["CREATEUSER"]);
            info.ApprovalTime = DBTool.ToDateString(row["CREATETIME"]);
            info.CaseNO = DBTool.ToString(row["MODULE_CASENO"]);
            info.IsOver = DBTool.ToString(row["FINISHFLAG"]);
            return info;
        }

        /// <summary>
        /// A module's flow case started for the record (its table's row ID): a case of the flow named, created by
        /// the user and handed on to nextUserID (CityWorkFlow's WFCreateNewCase), its number written to the record,
        /// the case's row of the project (CIV_RENTELIN_PROJECT_CASEFLOW, not finished) and the flow's messages sent.
        /// The case number, "" when it is not made.
        /// </summary>
        public static string StartFlow(string flowName, string option, string userID, string nextUserID, string table, int id, int projectID, List<ProjectMessageInfo> messages, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            int uid;
            if (!int.TryParse(userID, out uid))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return "";
            }
            if (CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(flowName) < 1)
            {
                statusCode = "EX21002";
                errMsg = "错误的流程ID";
                return "";
            }
            string caseNo = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, uid, nextUserID ?? "", flowName, option);
            if (string.IsNullOrEmpty(caseNo))
            {
                statusCode = "EX21002";
                errMsg = "创建" + flowName + "工作流案卷失败";
                return "";
            }
            if (DatabaseHelper.Instance.ExecuteNonQuery("update " + table + " set CASENO = @caseNo where ID = @id", out errMsg, new DbParam("caseNo", caseNo), new DbParam("id", id)) < 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX21000";
                errMsg = "业务信息写入失败," + errMsg;
                return "";
            }
            if (DatabaseHelper.Instance.ExecuteNonQuery("insert into CIV_RENTELIN_PROJECT_CASEFLOW (PROJECTID, CASENO, CREATETIME, FINISHFLAG, EXIST) values (@projectID, @caseNo, @now, 0, 1)", out errMsg,
                new DbParam("projectID", projectID), new DbParam("caseNo", caseNo), new DbParam("now", DateTime.Now)) < 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX21006";
                errMsg = "插入工作流辅助表失败" + errMsg;
                return "";
            }
            if (messages != null && messages.Count > 0)
            {
                foreach (ProjectMessageInfo message in messages)
                    message.CASENO = caseNo;
                new ProjectMessageOper().SendMultiMessage(messages, out statusCode, out errMsg);
            }
            return caseNo;
        }

        /// <summary>
        /// The cases of the project's flows named (the module's records of the tables, by their launcher's columns)
        /// with their latest step: its node, undertaker, finish time, flow (the details lists of a project's modules,
        /// as PreAcceptanceManageOper.GetProjectAcceptDetails reads its own). changeType: flow names, comma separated
        /// (全部: all). A table is named alone (its launcher in LAUNCHMAN, LAUNCHTIME) or as TABLE|man column|time column.
        /// </summary>
        public static List<ReportQueryModel> CaseDetails(string[] tables, string projectID, string changeType, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<ReportQueryModel> list = new List<ReportQueryModel>();
            List<DbParam> ps = new List<DbParam>();
            string records = string.Join(" union all ", tables.Select(t => t.Split('|')).Select(t => "select PROJECTID, CASENO, " + (t.Length > 1 ? t[1] : "LAUNCHMAN") + " as LAUNCHMAN, "
                + (t.Length > 2 ? t[2] : "LAUNCHTIME") + " as LAUNCHTIME from " + t[0] + " where CASENO is not null and CASENO <> ''"));
            string sql = @"select r.PROJECTID, main.PROJECTSTATE, r.LAUNCHMAN, r.LAUNCHTIME, r.CASENO, ctl.流程名称, node.节点名称 as 当前节点, land.办结时间
                from (" + records + @") r left join CIV_RENTELIN_PROJECT_MAIN main on main.ID = r.PROJECTID
                left join LANDFLOWGLOB land on land.ID0 = (select max(ID0) from LANDFLOWGLOB where 案件编号 = r.CASENO)
                left join FLOWCTRLTBL ctl on ctl.流程ID = land.流程ID left join FLOWNODE node on node.活动ID = land.活动ID where 1=1";
            if (!string.IsNullOrEmpty(projectID))
            {
                sql += " and r.PROJECTID = @projectID";
                ps.Add(new DbParam("projectID", projectID));
            }
            if (!string.IsNullOrEmpty(changeType) && !changeType.Contains("全部"))
            {
                string[] names = changeType.Split(',');
                sql += " and ctl.流程名称 in (" + string.Join(",", names.Select((n, i) => "@flow" + i)) + ")";
                ps.AddRange(names.Select((n, i) => new DbParam("flow" + i, n.Trim())));
            }
            sql += " order by r.LAUNCHTIME desc";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, ps);
            if (dt == null || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX21002";
                errMsg = "查询数据库错误" + errMsg;
                return list;
            }
            foreach (DataRow item in dt.Rows)
            {
                ReportQueryModel pb = new ReportQueryModel();
                pb.LaunchMan = DBTool.ToString(item["LAUNCHMAN"]);
                pb.LaunchTime = DBTool.ToDateString(item["LAUNCHTIME"], "yyyy-MM-dd HH:mm:ss");
                pb.CaseNO = DBTool.ToString(item["CASENO"]);
                pb.DoingMan = StartFlowManage.GetDoingCaseUsers(pb.CaseNO);
                pb.ActiveName = DBTool.ToString(item["当前节点"]);
                pb.EndFinishTime = DBTool.ToDateString(item["办结时间"], "yyyy-MM-dd HH:mm:ss");
                pb.QueryType = DBTool.ToString(item["流程名称"]);
                pb.ProjectID = DBTool.ToString(item["PROJECTID"]);
                pb.ProjectState = DBTool.ToString(item["PROJECTSTATE"]);
                list.Add(pb);
            }
            return list;
        }

        /// <summary>
        /// A module's records with their project (name, address, EAS code) and their flow's state (CaseStatus: 办理中,
        /// 办理完成): of a case, or of a project, with a plan start (or the date column given) in the dates, in the state asked.
        /// </summary>
        public static DataTable Records(string table, string dateColumn, string projectID, string caseNo, string planStartDateFrom, string planStartDateTo, string caseStatus, string extra, List<DbParam> ps,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            string sql = @"select R.*, MAIN.PROJECTNAME as ProjectName, MAIN.PROJECTADDR as ProjectAddr, MAIN.EASCODE as EasCode,
                CASE WHEN FLOW.FINISHFLAG = 1 THEN '办理完成' WHEN FLOW.FINISHFLAG = 0 THEN '办理中' ELSE '未发起' END as CaseStatus
                from " + table + @" R left join CIV_RENTELIN_PROJECT_MAIN MAIN on MAIN.ID = R.PROJECTID left join CIV_RENTELIN_PROJECT_CASEFLOW FLOW on FLOW.CASENO = R.CASENO where 1=1" + (extra ?? "");
            if (!string.IsNullOrWhiteSpace(projectID)) { sql += " and R.PROJECTID = @projectID"; ps.Add(new DbParam("projectID", projectID)); }
            if (!string.IsNullOrWhiteSpace(caseNo)) { sql += " and R.CASENO = @caseNo"; ps.Add(new DbParam("caseNo", caseNo)); }
            if (!string.IsNullOrWhiteSpace(planStartDateFrom)) { sql += " and R." + dateColumn + " >= @planFrom"; ps.Add(new DbParam("planFrom", planStartDateFrom)); }
            if (!string.IsNullOrWhiteSpace(planStartDateTo)) { sql += " and R." + dateColumn + " <= @planTo"; ps.Add(new DbParam("planTo", planStartDateTo)); }
            if (caseStatus == "办理完成") sql += " and FLOW.FINISHFLAG = 1";
            else if (caseStatus == "办理中") sql += " and FLOW.FINISHFLAG = 0";
            return ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>A module's record written from its model by a user: its new ID, 0 with the reason when not.</summary>
        public static int InsertRecord(string table, string userID, object pb, out string statusCode, out string errMsg)
        {
            statusCode = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return 0;
            }
            int id = ProjectTables.Insert(table, pb, out errMsg);
            if (id < 1)
            {
                statusCode = "EX21000";
                errMsg = "业务信息写入失败," + errMsg;
            }
            return id;
        }

        /// <summary>What a step fills in written to the module's record (UpdateGiven): 1, or -1 with the reason.</summary>
        public static int UpdateRecord(string table, object pb, int id, string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            int n = ProjectTables.UpdateGiven(table, pb, id, caseNo, out errMsg);
            if (n < 1)
            {
                statusCode = "EX21000";
                errMsg = "业务信息写入失败," + (n == 0 ? "没有这条记录" : errMsg);
                return -1;
            }
            return 1;
        }

    }
}
