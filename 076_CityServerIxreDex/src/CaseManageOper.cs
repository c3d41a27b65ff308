/*
 * Runs server-side work-order, ledger, labour-wage, camera and patrol-report operations against
 * SQL Server. Every operation builds T-SQL text and runs it through either the static
 * DataBaseHelper or the DatabaseHelper singleton. A configuration row loaded by
 * GetAccountConfigInfo drives the generic ledger listing, the attendance listing and the Excel
 * export. Wages are derived from per-day attendance using a half-day/full-day rule.
 * SyncPatrolWorkReport turns one day of patrol records and position tracks into per-person rows in
 * PatrolWorkReportHIS, which PersonPatrolWorkReport then sums and ExportPersonnelPatrolWorkReport
 * writes to Excel. The only shared state is the two connection strings read when the type
 * initializes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text.RegularExpressions;

using CityServer.Lawer;
using TelnoDex;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using DatabaseHelper = Robot.DatabaseHelper;
using ExportOper = Robot.ExportOper;
using DBTool = CityServer.Lawer.DBTool;
using Status = CityServer.Lawer.Status;
using Point = SyraTix.Code.Entity.Point;

namespace CityServer.IxreDex
{
    /// <summary>
    /// Instances hold no fields of their own, so any instance can serve any call; each method opens
    /// its own queries and returns its outcome through a Status, a Results wrapper or out
    /// parameters such as statusCode and errMsg.
    /// </summary>
    public class CaseManageOper
    {
        /// <summary>
        /// Resolved once when the type initializes. SyncProjectInfo passes it so that the source
        /// project view is read from this connection, while the inserts still go through the
        /// helper's default connection.
        /// </summary>
        public static string project = ConnectionStringManager.GetConnString("project");
        /// <summary>
        /// Resolved once at type initialization under its own configuration key, in the same way as
        /// project.
        /// </summary>
        public static string SxgcProjectDB = ConnectionStringManager.GetConnString("SxgcProjectDB");

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal in the built SQL,
        /// for example a'b becomes a''b. A null input returns null, and string concatenation then
        /// renders it as nothing, so a null filter becomes an empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 同步项目台账
        /// </summary>
        /// <returns></returns>
        public Status SyncProjectInfo()
        {
            // Copies projects from the view into 工程台账表, skipping any 工程编码 already present. It runs
            // in three steps: read the existing codes, read the source view through the project
            // connection, then send one batched multi-row insert. Any query error ends the call
            // with statusCode -0001 and that query's message, and nothing is inserted.
            Status status = new Status();
            string errMsg="";
            // Holds every code already stored, so rows from the source view can be compared
            // against it before they are added to the insert text.
            List<string> existProjectNos = new List<string>();
            string sqlGetProjectNos = "select 工程编码 from 工程台账表";
            // This lookup runs on the helper's default connection. If it fails, the method returns
            // before the source view is read.
            System.Data.DataTable dtProjectNos = DataBaseHelper.ExecuteDataTable(sqlGetProjectNos, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "-0001";
                return status;
            }
            foreach (DataRow item in dtProjectNos.Rows)
            {
                existProjectNos.Add(DBTool.ToString(item["工程编码"]));
            }

            string sqlGetProjectInfo = "select * from v_project_info_yl where 1=1";
            // The source view lives behind the project connection string, unlike the target table,
            // which is why this overload takes the connection explicitly.
            System.Data.DataTable dtProject = DataBaseHelper.ExecuteDataTable(sqlGetProjectInfo, project, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "-0001";
                return status;
            }
            // Kept as an exact prefix so the later comparison can tell whether any row was
            // appended at all.
            string sql = " insert into 工程台账表 (工程编码,工程名称,工程类型,工程状态,管理组织,建设单位,工程地址,工程级别,录入时间) values";
            for (int i = 0; i < dtProject.Rows.Count; i++)
            {
                DataRow dr = dtProject.Rows[i];
                // Matches on the exact string from DBTool.ToString, so a code that differs only by
                // spacing or letter case counts as new.
                if (existProjectNos.FindIndex(t => t == DBTool.ToString(dr["项目编码"])) == -1)
                {
                    // Maps the view's 项目编码/项目名称/项目类型/管理组织/建设单位/项目地址 onto the ledger columns, fixes
                    // 工程状态 to '未开工' and 工程级别 to '一般', and stamps 录入时间 with the local time
                    // formatted as yyyy-MM-dd HH:mm:ss.
                    sql += "('" + DBTool.ToString(dr["项目编码"]) + "','" + DBTool.ToString(dr["项目名称"]) + "','" + DBTool.ToString(dr["项目类型"]) + "','未开工',\r\n                                    '" + DBTool.ToString(dr["管理组织"]) + "','" + DBTool.ToString(dr["建设单位"]) + "','" + DBTool.ToString(dr["项目地址"]) + "','一般','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'),";
                    //单次插入900条数据
                    if (i % 900 == 0 && i != 0)
                    {
                        // The split is keyed on the source row index i, not on how many rows were
                        // appended. When every row is new, the first statement holds rows 0 to 900
                        // (901 rows) and later ones 900 rows each, which keeps every VALUES list
                        // under the 1000-row limit of a single T-SQL insert.
                        sql = sql.TrimEnd(',');
                        sql += "; insert into 工程台账表 (工程编码,工程名称,工程类型,工程状态,管理组织,建设单位,工程地址,工程级别,录入时间) values";
                    }
                }
            }


            // The text equals the bare prefix only when no source row was new. In that case
            // nothing is executed and the default Status is returned.
            if (sql != " insert into 工程台账表 (工程编码,工程名称,工程类型,工程状态,管理组织,建设单位,工程地址,工程级别,录入时间) values")
            {
                sql = sql.TrimEnd(',');
                sql += ";";
                // All batches go to the server in one call, separated by semicolons. Only errMsg
                // is inspected; the affected-row count is not used.
                int executeRcd = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                }
            }

            return status;

        }

        /// <summary>
        /// 获取工程类型
        /// </summary>
        public Results<string> GetProjectType()
        {
            // Returns each distinct non-blank 工程类型 among live ledger rows. A row counts as live
            // when 是否删除 is null or anything other than 1, the soft-delete rule used by almost
            // every query in this class.
            Results<string> ret = new Results<string>();
            string sql = "select distinct 工程类型 from 工程台账表 where 是否删除 is null or 是否删除 <> 1";
            string errMsg = "";
            System.Data.DataTable dtUser;
            dtUser = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                ret.say.errMsg = errMsg;
                ret.say.statusCode = "-0001";
                return ret;
            }
            // The SQL already applies distinct, so the only filtering left is dropping blank
            // values. Values that differ only by whitespace still appear separately.
            foreach (DataRow dr in dtUser.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["工程类型"])))
                {
                    ret.getMe.Add(DBTool.ToString(dr["工程类型"]));
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取台账业务配置信息
        /// </summary>
        /// <param name="accountName">台账名称</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AccountConfig> GetAccountConfigInfo(string accountName, out string statusCode, out string errMsg)
        {
            // Loads the single configuration row named accountName and maps it onto an
            // AccountConfig. It also resolves the display aliases of its search fields. The list
            // it returns always holds exactly one element, and GetAccountPageList,
            // GetAttendancePageList and ExportAccountList all rely on that by reading configs[0].
            statusCode = "0000";
            errMsg = "";

            string sql="";
            List<AccountConfig> ret = new List<AccountConfig>();

            // There is no order by, so if several rows share a 台账名称, SQL Server decides which
            // single row comes back.
            sql = string.Format("select top 1 * from 工单台账模型配置表 where 台账名称 = '{0}'", SqlText(accountName));
            var table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // An empty or failed lookup returns null with statusCode 4001 and replaces any
            // database error text with the fixed message. Callers test for null rather than for
            // the status.
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：未查询到台账配置信息";
                return null;
            }
            var model = new AccountConfig();

            var row = table.Rows[0];

            model.ID = DBTool.ToInt(row["ID"]);
            model.BizName = DBTool.ToString(row["业务类型"]);
            model.AccountName = DBTool.ToString(row["台账名称"]);
            model.TableName = DBTool.ToString(row["台账表名"]);
            model.FieldGroup = DBTool.ToString(row["台账字段集"]);
            model.AddFieldGroup = DBTool.ToString(row["台账添加字段集"]);
            model.EditFieldGroup = DBTool.ToString(row["台账编辑字段集"]);
            model.SearchFieldGroup = DBTool.ToString(row["检索字段集"]);
            model.WebShowFieldGroup = DBTool.ToString(row["前端显示字段集"]);
            model.MobileShowFieldGroup = DBTool.ToString(row["手持显示字段集"]);
            model.InterfaceName = DBTool.ToString(row["接口配置"]);
            model.Order = DBTool.ToInt(row["顺序"]);
            // The 数据源 column is read only when the configuration table actually has it. A table
            // without that column still loads, with DataSource left empty, instead of failing on
            // row["数据源"].
            if (DatabaseHelper.Instance.ExistColumn("工单台账模型配置表", "数据源", out errMsg))
            {
                model.DataSource = DBTool.ToString(row["数据源"]);
            }
            else
            {
                model.DataSource = "";
            }


            // Translates the configured search field names into their aliases by looking them up
            // in 工单表字段配置表 for the same table name.
            sql = string.Format("select 别名 from 工单表字段配置表 where 表名 = '{0}' ", model.TableName);
            // Outer commas are trimmed before splitting. For example ",名称,编码," becomes the two
            // names 名称 and 编码 and yields the clause 字段名 in ('名称','编码').
            var searchFields = model.SearchFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' });
            // Split always returns at least one element, so this branch always runs. An empty
            // SearchFieldGroup produces in ('') and simply finds no alias.
            if (searchFields.Length > 0)
            {
                sql = sql + " and 字段名 in (";
                for (var i = 0; i < searchFields.Length; i++)
                {
                    sql = sql + string.Format("'{0}',", searchFields[i]);
                }
                sql = sql.Trim(',');
                sql += ")";

                var table1=DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (table1 != null)
                {
                    foreach (DataRow dr in table1.Rows)
                    {
                        // The aliases are joined in the order the query returns them, which need
                        // not match the order of SearchFieldGroup.
                        model.SearchFieldGroupBM += DBTool.ToString(dr["别名"]) + ",";
                    }
                    // Removes the trailing comma left by the loop, for example "甲,乙," becomes
                    // "甲,乙".
                    model.SearchFieldGroupBM = model.SearchFieldGroupBM.Trim(new char[]{','});
                }
            }


            // A single model is wrapped in a list so callers can index it as configs[0].
            ret.Add(model);
            return ret;

        }

        /// <summary>
        /// 获取工单台账列表信息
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
        /// <param name="sqlWhere"></param>
        /// <param name="userId"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField, int pageSize,
            int pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Builds the filtered, optionally paged list for one configured ledger. The steps are:
            // load the config, make sure the 录入时间 and 所属站点 columns exist, add date, keyword,
            // caller-supplied and station filters, count, page, query, then project each row onto
            // the configured web display fields with date and coordinate formatting.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AccountModel> ret = new List<AccountModel>();
            // On a missing config the empty list is returned, and statusCode/errMsg carry the
            // values GetAccountConfigInfo set, such as 4001.
            var configs = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return ret;
            }
            var config = configs[0];

            // Joins each record to its project through 工程ID = 台账ID. The join exposes the project's
            // 工程编码 as 台账编码 and its 坐标 as 工程坐标, so the records' own columns keep their names. A
            // record whose 工程ID matches no project is dropped by the inner join.
            var sql = string.Format(@"select * from {0} inner join ( select [ID] as 台账ID, [工程编码]as 台账编码, 坐标 as 工程坐标 from  工程台账表) as b on  工程ID=台账ID  where (是否删除 <>1 or 是否删除 is null) ", config.TableName);
            // The filters below reference 录入时间 and 所属站点, so both columns must exist before the
            // query runs. Missing ones are added to the table itself, and any exception from that
            // is swallowed so listing continues.
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "录入时间", out errMsg))
            {
                string[] tableName = { config.TableName };
                string[] insertFields = { "录入时间" };
                string[] insertTypes = { "datetime" };
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tableName, insertFields, insertTypes, out errMsg);
                }
                catch (Exception ex)
                { }
            }

            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "所属站点", out errMsg))
            {
                string[] tableName = { config.TableName };
                string[] insertFields = { "所属站点" };
                string[] insertTypes = { "varchar(1000)" };
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tableName, insertFields, insertTypes, out errMsg);
                }
                catch (Exception ex)
                { }
            }

            // The date filter applies only when both ends are given. An empty dateField falls back
            // to 录入时间.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                if (string.IsNullOrWhiteSpace(dateField))
                {
                    dateField = "录入时间";
                }

                // The range is half-open: from <= value < to. The field name is bracket-quoted
                // with any ] doubled, so a field named a]b becomes [a]]b].
                sql += string.Format(@" and {0} >= '{1}' and {0} < '{2}'", "[" + dateField.Replace("]", "]]") + "]", SqlText(dateFrom), SqlText(dateTo));
            }

            // Every configured search field is ORed in one parenthesised group with like '%info%'.
            // When info is empty the pattern is '%%', which matches any non-null value, so only
            // rows whose search fields are all NULL drop out.
            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup))
            {
                var searches = config.SearchFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' });
                if (searches.Length > 0)
                {
                    sql += " and (";
                    for (var i = 0; i < searches.Length; i++)
                    {
                        sql += string.Format(@"{0} like '%{1}%'", searches[i], SqlText(info));

                        if (i == searches.Length - 1)
                            sql += ")";
                        else
                            sql += " or ";
                    }
                }
            }

            // Leading spaces are trimmed so a caller's fragment that already starts with
            // lower-case "and" is appended as is. Any other fragment gets " and " prepended.
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                if (sqlWhere.StartsWith("and"))
                {
                    sql += string.Format(@" {0} ", sqlWhere);
                }
                else
                {
                    sql += string.Format(@" and {0} ", sqlWhere);
                }
            }

            // Restricts rows to the stations returned for userId. A row always passes when its
            // 所属站点 is null or empty. A null station list leaves the query unfiltered.
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var strs = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                if (strs != null)
                {
                    List<string> calSql = new List<string>();
                    calSql.Add(" (所属站点 is null or 所属站点='') ");
                    foreach (string str in strs)
                    {
                        // Handles both comma-wrapped lists and single values. With station B, the
                        // value ",A,B," matches through like '%,B,%' and the value "B" matches by
                        // equality.
                        calSql.Add(" (所属站点 like '%," + str + ",%' or 所属站点='" + str + "') ");
                    }

                    if (calSql.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", calSql) + ")";
                    }
                }
            }


            // Counts the fully filtered set before paging, so totalNum is the total across all
            // pages, not the size of the returned page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging happens only when pageSize, pageIndex and sortFields are all given. For
                // pageSize 20 and pageIndex 3, the bounds passed are startId 41 and endId 61; how
                // GetPagedQuerySql2 treats the bounds is up to that helper.
                int startId = pageSize * (pageIndex - 1) + 1;
                int endId = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startId, endId, direction == "desc");
            }
            // This replaces errMsg, so messages left by ExistColumn, InsertColumn or
            // GetRecordCount are not reported unless this query also fails.
            var table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (table == null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = errMsg + errMsg;
                return ret;
            }

            // Fetches name, alias and 形态 for only the web display fields. 形态 decides below how
            // each value is formatted.
            var fieldSchemaSql = string.Format(@"select 字段名,别名,形态 from 工单表字段配置表 where 表名 = '{0}'", config.TableName);
            if (config.WebShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' }).Length > 0)
            {
                fieldSchemaSql += string.Format(" and 字段名 in ({0})",
                    string.Join(",",
                    config.WebShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' }).Select(a => string.Format(@"'{0}'", a))));
            }

            // The field schema is always read through the default DatabaseHelper instance.
            var fieldSchemaTable = DatabaseHelper.Instance.ExecuteDataTable(fieldSchemaSql);
            foreach (DataRow row in table.Rows)
            {
               
                AccountModel model = new AccountModel();
                // The result must include an ID column, which becomes the model's key.
                model.ID = DBTool.ToInt((row["ID"]));

                
                // 工程坐标 comes from the joined project, while 坐标 must be a column of the configured
                // table itself. row["坐标"] throws if the table lacks it.
                string geometry = DBTool.ToString(row["工程坐标"]);;//工程台账表坐标
                string geometry_row = DBTool.ToString(row["坐标"]);;


                // Columns are emitted in WebShowFieldGroup order, one TableColumn per configured
                // field for every row.
                for (int i = 0; i < config.WebShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' }).Length; i++)
                {
                    var fieldName = config.WebShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' })[i];
                    var fieldSchemaRows = fieldSchemaTable.Select(string.Format(@"字段名='{0}'", fieldName));
                    // Each display field must have a row in 工单表字段配置表 for this table. Otherwise the
                    // array is empty and [0] throws, which aborts the whole listing.
                    var fieldSchemaRow = fieldSchemaRows[0];
                    var column = new TableColumn();
                    column.FieldName = fieldSchemaRow["字段名"].ToString();


                    // When 形态 mentions 时间 or 日期 the value is formatted as yyyy-MM-dd HH:mm:ss. A
                    // value that cannot be converted, such as DBNull, falls back to its raw text.
                    if (fieldSchemaRow["形态"].ToString().Contains("时间") || fieldSchemaRow["形态"].ToString().Contains("日期"))
                    {
                        string vale = "";
                        try
                        {
                            vale = Convert.ToDateTime(row[fieldName]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch
                        {
                            vale = DBTool.ToString(row[fieldName]);
                        }
                        // The 1900-01-01 00:00:00 check must come before the midnight stripping.
                        // Otherwise that value would already have become "1900-01-01 " and would
                        // no longer match. A midnight timestamp ends up as the date followed by a
                        // trailing space.
                        vale = vale == "1900-01-01 00:00:00" ? "" : vale;
                        vale = vale.Contains("00:00:00") ? vale.Replace("00:00:00", "") : vale;
                        column.FieldValue = vale;
                    }
                    else
                    {
                        column.FieldValue = DBTool.ToString(row[fieldName]);
                    }

                    // For a coordinate-control field, the record's value and the project's
                    // geometry are joined with "&", but only when both the record's 坐标 and the
                    // project's 工程坐标 are non-blank.
                    if (fieldSchemaRow["形态"].ToString().Contains("坐标控件") && !string.IsNullOrWhiteSpace(geometry)&& !string.IsNullOrWhiteSpace(geometry_row))
                    {
                        column.FieldValue = DBTool.ToString(row[fieldName])+"&"+geometry;                        
                    }
                    model.WebRow.Add(column);
                }

                ret.Add(model);
            }

            return ret;
        }


        /// <summary>
        /// 人员工作量统计（定时同步历史表）
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<Model.PatrolFeedBackWorkloadModal> PersonPatrolWorkReport(string department, string dateFrom, string dateTo)
        {
            // Reads per-day workload rows from PatrolWorkReportHIS and merges them into one entry
            // per person plus grand totals. The result is returned as the single element of getMe.
            // Any exception, including an unparsable date, returns statusCode -0002 and an empty
            // getMe.
            Results<Model.PatrolFeedBackWorkloadModal> ret = new Results<Model.PatrolFeedBackWorkloadModal>();
            try
            {
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // When the range ends today, today's history row is recomputed first, so the
                    // report includes today's partial figures. Repeated calls overwrite that row
                    // rather than duplicating it.
                    if (DateTime.Parse(dateTo).ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        SyncPatrolWorkReport(DateTime.Now.ToString("yyyy-MM-dd"));
                    }
                }
                Model.PatrolFeedBackWorkloadModal res = new Model.PatrolFeedBackWorkloadModal();
                string sql = "select * from PatrolWorkReportHIS where 1=1";
                if (!string.IsNullOrWhiteSpace(department))
                {
                    sql = sql + " and Department='" + SqlText(department) + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // Both ends are inclusive and compared as text against the date column.
                    sql = sql + " and date>='" + SqlText(dateFrom) + "' and date<='" + SqlText(dateTo) + "'";
                }


                string errMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);



                List<string> names = new List<string>();

                // Rows are grouped by Name alone. The first row seen for a name collects every row
                // with that name and takes its department, so one name across two departments
                // becomes one entry.
                foreach (DataRow item in dt.Rows)
                {
                    if (names.IndexOf(DBTool.ToString(item["Name"])) == -1)
                    {
                        names.Add(DBTool.ToString(item["Name"]));
                        Model.PatrolFeedBackWorkload workLoad = new Model.PatrolFeedBackWorkload();
                        // Selects all of that person's rows across the date range, so each
                        // duration and count below is a sum over days.
                        DataRow[] dataRows = dt.Select("Name='" + DBTool.ToString(item["Name"]) + "'");
                        workLoad.Name = DBTool.ToString(item["Name"]);
                        workLoad.Department = DBTool.ToString(item["Department"]);
                        foreach (DataRow dr in dataRows)
                        {
                            // Durations are stored in seconds, as SyncPatrolWorkReport accumulates
                            // them, and stay in seconds here.
                            workLoad.DriveDuration += DBTool.ToDouble(dr["DriveDuration"]);
                            workLoad.PatrolAreaNum += DBTool.ToInt(dr["PatrolAreaNum"]);
                            workLoad.PatrolFeedBackTotal += DBTool.ToInt(dr["PatrolFeedBackTotal"]);
                            workLoad.StopDuration += DBTool.ToDouble(dr["StopDuration"]);
                            workLoad.TotalDuration += DBTool.ToDouble(dr["TotalDuration"]);
                        }


                        // Grand totals add each person's already-summed values, so each history
                        // row is counted exactly once.
                        res.PatrolFeedBackTotal += workLoad.PatrolFeedBackTotal;
                        res.StopDurationTotal += workLoad.StopDuration;
                        res.TotalDurationTotal += workLoad.TotalDuration;
                        res.DriveDurationTotal += workLoad.DriveDuration;
                        res.PatrolAreaTotal += workLoad.PatrolAreaNum;

                        res.List.Add(workLoad);
                    }
                }
                // Ranks people by feedback count, highest first.
                res.List.Sort((x, y) => y.PatrolFeedBackTotal.CompareTo(x.PatrolFeedBackTotal));
                ret.getMe.Add(res);

            }
            catch (Exception ex)
            {
                ret.say.errMsg = ex.Message;
                ret.say.statusCode = "-0002";
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Plain Euclidean distance in the points' own units; for example, (0,0) to (3,4) gives 5.
        /// </summary>
        public static Double GetPointToPointlength(Point p1, Point p2)
        {
            double length = 0;
            length = Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
            return length;
        }

        /// <summary>
        /// Distance from point to the segment p1–p2, not to the infinite line. The side lengths of
        /// the triangle decide whether the nearest spot is an endpoint or the foot of the
        /// perpendicular.
        /// </summary>
        public static Double GetPointToLinelength(Point point, Point p1, Point p2)
        {
            double Determinant = 0;
            double DisP1 = GetPointToPointlength(point, p1);
            double DisP2 = GetPointToPointlength(point, p2);
            double DisP1P2 = GetPointToPointlength(p1, p2);
            // A point within 0.00001 of either endpoint is treated as lying on the segment.
            if (DisP1 <= 0.00001 || DisP2 <= 0.00001)
            {
                Determinant = 0;
                return Determinant;
            }
            // A zero-length segment is just the point p1.
            if (DisP1P2 <= 0.00001)
            {
                Determinant = DisP1;
                return Determinant;
            }
            // If the angle at p2 is right or obtuse (law of cosines), the perpendicular foot falls
            // beyond p2, so p2 is the nearest point.
            if (DisP1 * DisP1 >= DisP1P2 * DisP1P2 + DisP2 * DisP2)
            {
                Determinant = DisP2;
                return Determinant;
            }
            // The mirror case: an angle at p1 of 90° or more makes p1 the nearest point.
            if (DisP2 * DisP2 >= DisP1P2 * DisP1P2 + DisP1 * DisP1)
            {
                Determinant = DisP1;
                return Determinant;
            }
            // Otherwise the height of the triangle over base p1p2 is computed through Heron's
            // area. For point (0,1) and segment (-1,0)–(1,0), both sides are √2 and the base is 2,
            // so p ≈ 2.414, S = 1 and the distance is 2·1/2 = 1.
            double p = (DisP1P2 + DisP1 + DisP2) / 2;
            double S = Math.Sqrt(p * (p - DisP2) * (p - DisP1) * (p - DisP1P2));
            Determinant = 2 * S / DisP1P2;
            return Determinant;
        }

        /// <summary>
        /// Even-odd ray test: counts edges that a ray going right from the point crosses, and an
        /// odd count means inside. For the square (0,0),(2,0),(2,2),(0,2) and point (1,1), only the
        /// edge at x=2 lies to the right, so the count is 1 and the result is inside. An empty
        /// polygon returns false.
        /// </summary>
        public static bool IsPolygonContainPoint(Point point, List<Point> polygon, int diff)
        {
            int count = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                // The modulo closes the ring, pairing the last vertex with the first, so the
                // polygon does not need to repeat its first point.
                Point p2 = polygon[(i + 1) % polygon.Count];
                // Horizontal edges cannot be crossed by a horizontal ray and would divide by zero
                // below.
                if (p1.Y == p2.Y)
                    continue;
                // The Y range is half-open (min <= y < max), so a vertex shared by two edges is
                // counted once, not twice.
                if (point.Y < Math.Min(p1.Y, p2.Y))
                    continue;
                if (point.Y >= Math.Max(p1.Y, p2.Y))
                    continue;
                // The X where the edge reaches the point's Y, by linear interpolation. Only
                // crossings strictly to the right count.
                double x = (point.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;
                if (x > point.X)
                    count++;
            }
            if (count % 2 == 1)
            {
                return true;
            }
            // A point outside by the ray test still counts as inside when it lies closer than diff
            // to some edge. Since distances are never negative, a diff of 0, as every caller here
            // passes, leaves the ray test as the only decider.
            for (int j = 0; j < polygon.Count; j++)
            {
                Point p1 = polygon[j];
                Point p2 = polygon[(j + 1) % polygon.Count];
                double length = GetPointToLinelength(point, p1, p2);
                if (length < diff)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取所有专业组机构名
        /// </summary>
        /// <returns></returns>
        public Results<string> GetGroupNameList()
        {
            // Lists the 名称 of every FLOW_GROUPS row whose 类型 is 1, the same group type
            // SyncPatrolWorkReport uses to pick the people it reports on.
            Results<string> res = new Results<string>();
            string sql = "select * from FLOW_GROUPS where 类型=1";
            string errMsg = "";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "-0001";
                return res;
            }
            foreach (DataRow dr in dt.Rows)
            {
                res.getMe.Add(DBTool.ToString(dr["名称"]));
            }
            return res;
        }

        /// <summary>
        /// Turns the merged workload report into a spreadsheet: one numbered row per person, then a
        /// 合计 row of grand totals. The path from Export2Excel is returned.
        /// </summary>
        public string ExportPersonnelPatrolWorkReport(string department, string dateFrom, string dateTo)
        {
            string statusCode = "0000";
            string errMsg = "";
            var model = PersonPatrolWorkReport(department, dateFrom, dateTo);
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("姓名");
            dt.Columns.Add("部门");
            dt.Columns.Add("巡检反馈次数");
            dt.Columns.Add("巡检工地数");
            dt.Columns.Add("开车时长（h）");
            dt.Columns.Add("停留时长（h）");
            dt.Columns.Add("总时长（h）");
            // This indexes getMe[0], which exists only when PersonPatrolWorkReport succeeded. On
            // its error path getMe is empty and this line throws.
            for (var i = 0; i < model.getMe[0].List.Count; i++)
            {
                DataRow dr = dt.NewRow();
                dr["序号"] = (i + 1).ToString();
                dr["姓名"] = model.getMe[0].List[i].Name;
                dr["部门"] = model.getMe[0].List[i].Department;
                dr["巡检反馈次数"] = model.getMe[0].List[i].PatrolFeedBackTotal;
                dr["巡检工地数"] = model.getMe[0].List[i].PatrolAreaNum;
                // Stored durations are seconds. Dividing by 3600 and rounding to two places gives
                // hours, for example 5400 s becomes 1.5.
                dr["开车时长（h）"] = Math.Round(model.getMe[0].List[i].DriveDuration / 3600, 2);
                dr["停留时长（h）"] = Math.Round(model.getMe[0].List[i].StopDuration / 3600, 2);
                dr["总时长（h）"] = Math.Round(model.getMe[0].List[i].TotalDuration / 3600, 2);

                dt.Rows.Add(dr);
            }
            //添加合计数据
            DataRow rowTotal = dt.NewRow();
            // The total row leaves 序号 and 部门 blank so it reads as a summary line, not a person.
            rowTotal["序号"] = "";
            rowTotal["姓名"] = "合计";
            rowTotal["部门"] = "";
            rowTotal["巡检反馈次数"] = model.getMe[0].PatrolFeedBackTotal;
            rowTotal["巡检工地数"] = model.getMe[0].PatrolAreaTotal;
            rowTotal["开车时长（h）"] = Math.Round(model.getMe[0].DriveDurationTotal / 3600, 2);
            rowTotal["停留时长（h）"] = Math.Round(model.getMe[0].StopDurationTotal / 3600, 2);
            rowTotal["总时长（h）"] = Math.Round(model.getMe[0].TotalDurationTotal / 3600, 2);
            dt.Rows.Add(rowTotal);
            // The status and message from the export are kept only in locals; the caller gets the
            // returned path alone.
            return ExportOper.Export2Excel(dt, "人员工作量报表", out statusCode, out errMsg);
        }

        //获取劳务人员工资
        public List<CityServer.IxreDex.Model.LaborPersonList> LaborPersonData(string choseId, string dateFrom, string dateTo, string direction, int pageSize, int pageIndex, string sortFields, string searchInfo,  out int totalNum, out string statusCode, out string errMsg)
        {
            // Computes wages for each distinct worker found in attendance. For each worker, in the
            // range, it works out attended days × unit price, a breakdown per project, and an
            // actual wage summed per calendar month from recorded wages, falling back to
            // attendance where none is recorded. Every worker costs several further queries, one
            // set per project and per month.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //读取数据库配置
            List<DataDict> db = WorkFlowSupport.getDataDict("绍兴工程数据库配置");
            // The data dictionary entries whose NODENAME contains 数据库1 or 数据库2 supply prefixes
            // that are pasted directly before table names. Each value must therefore already form
            // a valid qualifier, and a missing entry makes Find return null and this line throw.
            string db2 = db.Find(item => item.NODENAME.Contains("数据库2")).NODEVALUE;
            string db1 = db.Find(item => item.NODENAME.Contains("数据库1")).NODEVALUE;
            List<CityServer.IxreDex.Model.LaborPersonList> ret = new List<CityServer.IxreDex.Model.LaborPersonList>();
            string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
            // The base query yields one row per distinct worker ID and name. The ledger join is
            // there only so that the 劳务责任人 search can apply.
            string sql = @"select distinct 用户ID, 姓名 from " + db1 + @"人员考勤记录表 as a 
                            left join " + db2 + @"工程台账表 as c on a.工程编码 = c.工程编码 
                            where 1=1 ";

            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                sql = @"select distinct 用户ID, 姓名 from " + db1 + @"人员考勤记录表 as a 
                            left join " + db2 + @"工程台账表 as c on a.工程编码 = c.工程编码 
                            where 1=1 " + @"and ( 劳务责任人 like  '%" + SqlText(searchInfo) + "%' or 姓名 like '%" + SqlText(searchInfo) + "%') ";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Inclusive on both ends, compared against 考勤日期.
                sql = sql + " and 考勤日期 >= '"+SqlText(dateFrom)+"' and 考勤日期 <= '"+SqlText(dateTo)+"' ";
            }

            if (!string.IsNullOrWhiteSpace(choseId))
            {
                choseId = choseId.Trim();        
                List<string> choseStr = new List<string>();
                // Empty items are dropped before quoting. For example " 1,2,,3" is trimmed and
                // becomes in ('1','2','3').
                choseStr = choseId.Split(',').Where(a => !string.IsNullOrEmpty(a)).ToList();
                choseId = string.Join("','", choseStr.Select(SqlText));
                sql = sql + " and 用户ID in  ('" + choseId+ "') ";
            }
            //分页
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            // Paging here always sorts descending and passes sortFields without checking it.
            // startId and endId follow the same pageSize × (pageIndex − 1) + 1 formula as the
            // other listings.
            if (pageIndex > 0 && pageSize > 0)
            {
                int startId = pageSize * (pageIndex - 1) + 1;
                int endId = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startId, endId, true);
            }

            //取该用户所有工程考勤

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Everything below is per worker. The daily total, the per-project breakdown and the
            // monthly actual wage all come from separate queries keyed on the worker's ID.
            foreach (DataRow dr in dt.Rows)
            {
                Model.LaborPersonList person = new Model.LaborPersonList();
                List<string> responsibleNames = new List<string>();
                person.name = DBTool.ToString(dr["姓名"]);
                person.ID = DBTool.ToString(dr["用户ID"]);
                string ID = person.ID;


                // Collapses attendance to one row per 考勤日期 by taking max() of each column.
                // Duplicate rows produced by the contract and ledger joins therefore count once
                // per day. Only contracts not yet expired (失效时间 >= today or null) and not
                // soft-deleted join in.
                string sql1 = @"  select max(签到时间)as 签到时间, max(签退时间)as 签退时间, max(a.用户ID)as 用户ID, max(a.姓名)as 姓名 , 考勤日期, max(人工单价)as 人工单价, max(劳务责任人)as 劳务责任人, max(工程名称)as 工程名称, max(a.工程编码)as 工程编码  from " + db1 + @"人员考勤记录表 as a
                    left join " + db2 + @"合同信息表 as b  on a.姓名 = b.用户名称  and (失效时间 >= '" + nowDate + "' or 失效时间 is null) and (b.是否删除 is null or b.是否删除 <> 1) " +
                    @"left join " + db2 + @"工程台账表 as c on a.工程编码 = c.工程编码
                    where a.用户ID = '" + SqlText(ID) + "' and 签到时间 is not null  ";
                if(!string.IsNullOrWhiteSpace(searchInfo))
                {
                    sql1 = sql1 + @"and (劳务责任人 like  '%" + SqlText(searchInfo) + "%' or a.姓名 like '%" + SqlText(searchInfo) + "%') ";
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql1 = sql1 + @"and 考勤日期 >= '" + SqlText(dateFrom) + "' and 考勤日期 <= '" + SqlText(dateTo) + "' ";
                }
                var sql2 = sql1 + " group by 考勤日期";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql2, out errMsg);

                //计算出勤工资
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow dr1 = dt1.Rows[i];

                    string kqTime = DBTool.ToString(dr1["考勤日期"]);//记录考勤时间
                    string responsibleName = DBTool.ToString(dr1["劳务责任人"]);
                    if (!string.IsNullOrWhiteSpace(responsibleName))
                    {
                        responsibleNames.Add(responsibleName);
                    }
                    // Responsible persons are collected across all days, de-duplicated and shown
                    // as one comma-joined string.
                    responsibleNames = responsibleNames.Distinct().ToList();
                    person.ResponsibleName = string.Join(",", responsibleNames);
                    //根据签到签退计算出勤
                    if (DateTime.Parse(DBTool.ToString(dr1["签到时间"])).Hour <= 12 && !string.IsNullOrWhiteSpace(DBTool.ToString(dr1["签退时间"])) && DateTime.Parse(DBTool.ToString(dr1["签退时间"])).Hour >= 12)
                    {
                        // A day counts as full when sign-in falls in hour 12 or earlier and a
                        // sign-out exists in hour 12 or later; every other day counts as half. For
                        // example 08:30–17:10 gives 1, 13:00–18:00 gives 0.5, and 09:00 with no
                        // sign-out gives 0.5.
                        person.kqday += 1;
                    }
                    else
                    {
                        person.kqday += 0.5;
                    }
                    // The price is overwritten on every day, so the last row's 人工单价 applies to all
                    // days.
                    person.price = DBTool.ToInt(dr1["人工单价"]);
                   
                }
                // Worked number: three full days and one half day at price 300 give 3.5 × 300 =
                // 1050.
                person.wages = person.price * person.kqday;

                //取工程信息
                string sql3 = @"  select distinct a.用户ID, a.姓名,
										人工单价, 劳务责任人, 工程名称, a.工程编码 from " + db1 + @"人员考勤记录表 as a
                    left join " + db2 + @"合同信息表 as b  on a.姓名 = b.用户名称 and (失效时间 >= '" + nowDate + "' or 失效时间 is null) and (b.是否删除 is null or b.是否删除 <> 1) " +
                    @"left join " + db2 + @"工程台账表 as c on a.工程编码 = c.工程编码
                    where a.用户ID = '" + SqlText(ID) + "' and  a.工程编码 is not null ";

                if (!string.IsNullOrWhiteSpace(searchInfo))
                {
                    sql3 = sql3 + @"and (劳务责任人 like  '%" + SqlText(searchInfo) + "%' or a.姓名 like '%" + SqlText(searchInfo) + "%') ";
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql3 = sql3 + @"and 考勤日期 >= '" + SqlText(dateFrom) + "' and 考勤日期 <= '" + SqlText(dateTo) + "' ";
                }
                // Lists the worker's projects within the same filters. Each row gets a breakdown
                // entry whose days are recounted just for that project.
                DataTable dt3 = DataBaseHelper.ExecuteDataTable(sql3, out errMsg);
                double allgcwages = 0;
                for (int i = 0; i < dt3.Rows.Count; i++)
                {
                    Model.detial all = new Model.detial();
                    DataRow dr3 = dt3.Rows[i];
                    all.gcnum = DBTool.ToString(dr3["工程编码"]);
                    if(!string.IsNullOrWhiteSpace(all.gcnum))
                    {
                        // Reuses the per-day query with an extra project filter, so each project's
                        // days follow the same full/half rule as the overall count.
                        string sql4 = sql1 + @"and a.工程编码 = '" + SqlText(all.gcnum) + "' group by 考勤日期";
                        DataTable dt4 = DataBaseHelper.ExecuteDataTable(sql4, out errMsg);
                        double gckqday = 0;
                        //计算每个工程的工资
                        for (int j = 0; j < dt4.Rows.Count; j++)
                        {
                            DataRow dr4 = dt4.Rows[j];
                            //根据签到签退计算出勤
                            if (DateTime.Parse(DBTool.ToString(dr4["签到时间"])).Hour <= 12 && !string.IsNullOrWhiteSpace(DBTool.ToString(dr4["签退时间"])) && DateTime.Parse(DBTool.ToString(dr4["签退时间"])).Hour >= 12)
                            {
                                gckqday += 1;
                            }
                            else
                            {
                                gckqday += 0.5;
                            }
                        }
                        all.gckqday = gckqday;
                        all.gcname = DBTool.ToString(dr3["工程名称"]);
                        all.gcprice = DBTool.ToDouble(dr3["人工单价"]);
                        all.resPerson = DBTool.ToString(dr3["劳务责任人"]);   
                        // This project's wage uses its own row's price, so allgcwages can differ
                        // from wages when prices vary between projects.
                        all.gcwages = all.gcprice * all.gckqday;
                        allgcwages += all.gcwages;
                        person.List.Add(all);
                    }
                }
                person.allgcwages = allgcwages;
                //取劳务人员实际工资：按起止日期之间的每个月累加，当月没有实际工资时按出勤计算
                //获取2个指定日期相差月数 
                bool hasDates = !string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo);
                // The month span counts every calendar month the range touches. From mid-March to
                // early May of the same year it is 0×12 + (5−3) = 2, and the loop below then runs
                // for March, April and May. Without both dates the span is -1 and the loop does
                // not run.
                int monthsToAcdd = hasDates ? DateTime.Parse(dateTo).Month - DateTime.Parse(dateFrom).Month : 0;
                int acddMonth = hasDates ? ((DateTime.Parse(DBTool.ToString(dateTo)).Year - DateTime.Parse(dateFrom).Year) * 12) + monthsToAcdd : -1;
                int startMonth = hasDates ? DateTime.Parse(dateFrom).Month : 1;
                int startYear = hasDates ? DateTime.Parse(dateFrom).Year : 1;
                
                for (int i = 0; i <= acddMonth; i++)
                {
                    // Month i counts forward from the first day of the start month, so AddMonths
                    // carries the year over correctly from December to January.
                    DateTime monthStart = new DateTime(startYear, startMonth, 1).AddMonths(i);
                    var eday = DateTime.DaysInMonth(monthStart.Year, monthStart.Month);//返回参数月中的天数
                    string date_start = monthStart.Year + "-" + monthStart.Month + "-01";
                    // The month window is built without zero padding, for example year-3-01 to
                    // year-3-31, and compared as text in the SQL.
                    string date_end = monthStart.Year + "-" + monthStart.Month + "-" + eday;

                    // One row per responsible person of this worker. The actual wage joins only
                    // when a row in 劳务人员实际工资记录表 has the same user, a 记录人 equal to the 劳务责任人, and a
                    // 记录日期 inside this month. LaborPersonRealwages always writes that date as the
                    // first of a month.
                    string sqlSanu = @"  select  distinct a.用户ID, a.姓名, 记录人 ,  劳务责任人,实际工资 from " + db1 + @"人员考勤记录表 as a
                        left join " + db2 + @"工程台账表 as c on a.工程编码 = c.工程编码
					    left join " + db2 + @"劳务人员实际工资记录表 as d  on a.用户ID = d.用户ID and 劳务责任人 = 记录人 and 记录日期>='" + date_start + "' and 记录日期 <= '" + date_end
                            + @"' where a.用户ID = '" + SqlText(ID) + @"'  and 劳务责任人 is not null ";

                    // The attendance fallback query, restricted below to this month and to one
                    // responsible person, then grouped per day.
                    string sqlSanu1 = @" select max(签到时间) as 签到时间, max(签退时间) as 签退时间, max(a.用户ID) as 用户ID, max(a.姓名) as 姓名 , 考勤日期, max(人工单价) as 人工单价, max(劳务责任人) as 劳务责任人, max(工程名称) as 工程名称 from " + db1 + @"人员考勤记录表 as a
                        left join " + db2 + @"合同信息表 as b  on a.姓名 = b.用户名称 and (失效时间 >= '" + nowDate + "' or 失效时间 is null) and (b.是否删除 is null or b.是否删除 <> 1) " +
                        @"left join " + db2 + @"工程台账表 as c on a.工程编码 = c.工程编码
					    left join " + db2 + @"劳务人员实际工资记录表 as d  on a.用户ID = d.用户ID and 劳务责任人 = 记录人
                        where a.用户ID = '" + SqlText(ID) + @"'  and 签到时间 is not null  ";

                    if (!string.IsNullOrWhiteSpace(searchInfo))
                    {
                        sqlSanu = sqlSanu + @"  and  (记录人 ='" + SqlText(searchInfo) + "' or a.姓名 like '%" + SqlText(searchInfo) + "%' or 劳务责任人 like '%" + SqlText(searchInfo) + "%' ) ";
                    }

                    DataTable dtSanu = DataBaseHelper.ExecuteDataTable(sqlSanu, out errMsg);

                    foreach (DataRow drSanu in dtSanu.Rows)
                    {
                        //实际工资
                        double realWagesMonth = 0;
                        realWagesMonth = DBTool.ToDouble(drSanu["实际工资"]);
                        string li3 = DBTool.ToString(drSanu["劳务责任人"]);//劳务责任人
                        // A missing wage and a recorded wage of exactly 0 are treated alike: both
                        // fall back to attendance for that month and that responsible person.
                        if (realWagesMonth == 0)//没有实际工资 计算当月应该领的工资
                        {
                            string sqlSanu1Sanu = "";
                            sqlSanu1Sanu = sqlSanu1 + " and 考勤日期 >= '"+date_start+"' and 考勤日期 <= '"+date_end+"' ";
                            if (!string.IsNullOrWhiteSpace(li3))
                            {
                                sqlSanu1Sanu = sqlSanu1Sanu + "and  劳务责任人 ='" + SqlText(li3) + "'";//劳务责任人
                            }
                            sqlSanu1Sanu += " group by 考勤日期 ";
                            double numSanu = 0;//出勤天数
                            double priceSanu = 0;
                            DataTable dtSanu1 = DataBaseHelper.ExecuteDataTable(sqlSanu1Sanu, out errMsg);

                            //计算每个工程的工资
                            for (int i1 = 0; i1 < dtSanu1.Rows.Count; i1++)
                            {
                                DataRow drSanu1 = dtSanu1.Rows[i1];
                                //根据签到签退计算出勤
                                if (DateTime.Parse(DBTool.ToString(drSanu1["签到时间"])).Hour <= 12 && !string.IsNullOrWhiteSpace(DBTool.ToString(drSanu1["签退时间"])) && DateTime.Parse(DBTool.ToString(drSanu1["签退时间"])).Hour >= 12)
                                {
                                    numSanu += 1;
                                }
                                else
                                {
                                    numSanu += 0.5;
                                }
                                priceSanu = DBTool.ToDouble(drSanu1["人工单价"]);
                            }
                            // The fallback uses the last day's price × the month's attended days,
                            // for example 20.5 days × 300 = 6150.
                            realWagesMonth = priceSanu * numSanu;
                        }
                        // realWages sums, across months and responsible persons, either the
                        // recorded wage or the attendance-based fallback.
                        person.realWages += realWagesMonth;
                    }
                }
                ret.Add(person);
            }
            return ret;
        }

        public Status LaborPersonRealwages(string ID,string name ,string realwages,string username)
        {
            // Upserts a worker's actual wage for the previous calendar month, keyed by user ID,
            // record date and recorder. The record date is always the first of that month, which
            // lies inside the month window that LaborPersonData queries.
            Status status = new Status();
            string errMsg = "";
            int day = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            // January steps back into December of the previous year: the month is set to 13 and
            // then reduced to 12 while the year drops by one. In any other month, the month simply
            // decreases by one.
            if(month == 1)
            { day = day - 1; month = 13; }
            month = month - 1;
            string dateday = day + "-" + month + "-01";

            //判断表中是否存在相应数据
            int num = DataBaseHelper.GetRecordCount("select * from 劳务人员实际工资记录表 where 用户ID = '" + SqlText(ID) + "' and 记录日期='" + dateday + "' and 记录人='" + SqlText(username) + "'", out errMsg);
            // An existing row for the same user, month and recorder is updated instead of
            // duplicated, so re-entering a wage replaces the earlier value.
            if (num < 1)
            {
                string sql = @"insert into 劳务人员实际工资记录表(用户ID,姓名,实际工资,记录日期,记录人)
                                 values('" + SqlText(ID) + @"','" + SqlText(name) + @"','" + SqlText(realwages) + @"','" + dateday + @"','" + SqlText(username) + @"')";
                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            }
            else
            {
                string sql = @"update 劳务人员实际工资记录表 set 实际工资 = '" + SqlText(realwages) + @"' where 用户ID = '" + SqlText(ID) + @"' and 记录日期='" + dateday + @"' and 记录人='" + SqlText(username) + @"' ";
                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            }


            // Only the message from the final insert or update is reported; an error from the
            // existence check is overwritten by it.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "-0001";
                return status;
            }
            return status;
        }

        //获取劳务工程师工资
        public List<CityServer.IxreDex.Model.LaborEngineerList> LaborEngineer(string ID, string dateFrom, string dateTo, string searchInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists, for one ledger row ID, each attendee with their attended days, unit price and
            // wage on that project. totalNum is not a count here: it accumulates each attendee's
            // wage, truncated by DBTool.ToInt.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //读取数据库配置
            List<DataDict> db = WorkFlowSupport.getDataDict("绍兴工程数据库配置");
            string db2 = db.Find(item => item.NODENAME.Contains("数据库2")).NODEVALUE;
            string db1 = db.Find(item => item.NODENAME.Contains("数据库1")).NODEVALUE;
            List<CityServer.IxreDex.Model.LaborEngineerList> ret = new List<CityServer.IxreDex.Model.LaborEngineerList>();
            string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
            // The left join yields one row per distinct attendee name on the project, and a single
            // row with a blank name when nobody attended.
            string sql = @"select distinct  a.ID, a.工程编码,工程名称,劳务责任人, c.姓名 from " + db2 + @"[工程台账表] as a
                    left join " + db1 + @"人员考勤记录表 as c on a.工程编码 = c.工程编码
					where (a.是否删除 is null or a.是否删除 <> 1) and a.ID = '" + SqlText(ID) +"'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                Model.LaborEngineerList gcEngineer = new Model.LaborEngineerList();
                gcEngineer.xingming = DBTool.ToString(dr["姓名"]);//劳务工程师名字
                // Rows with a blank name, which come from a project with no attendance, are
                // skipped, so such a project contributes nothing.
                if(!string.IsNullOrWhiteSpace(gcEngineer.xingming))
                {
                double rgday = 0;
                // One row per 考勤日期 for this attendee on this project, with the same
                // contract-validity join as the worker report.
                string sql2 = @" select max(a.ID)as ID, max(a.工程编码) as 工程编码,max(工程名称) as 工程名称,max(劳务责任人) as 劳务责任人, max(c.姓名) as 姓名, 考勤日期, max(人工单价) as 人工单价,max(签到时间) as 签到时间, max(签退时间) as 签退时间 from " + db2 + @"工程台账表 as a
                        left join " + db1 + @"人员考勤记录表 as c on a.工程编码 = c.工程编码 
                        left join " + db2 + @"合同信息表 as b  on c.姓名 = b.用户名称 and (失效时间 >= '" + nowDate + "' or 失效时间 is null) and (b.是否删除 is null or b.是否删除 <> 1) " +
                      @"where (a.是否删除 is null or a.是否删除 <> 1) and a.ID = '" + SqlText(ID) + @"' and c.姓名 = '" + SqlText(gcEngineer.xingming) + "'  and 签到时间 is not null  ";

                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql2 = sql2 + @"and 考勤日期 >= '" + SqlText(dateFrom) + "' and 考勤日期 <= '" + SqlText(dateTo) + "' ";
                }
                sql2 = sql2 + " group by 考勤日期";
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2, out errMsg);               
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    DataRow dr2 = dt2.Rows[i];

                    //根据签到签退计算出勤
                    if (DateTime.Parse(DBTool.ToString(dr2["签到时间"])).Hour <= 12 && !string.IsNullOrWhiteSpace(DBTool.ToString(dr2["签退时间"])) && DateTime.Parse(DBTool.ToString(dr2["签退时间"])).Hour >= 12)
                    {
                        rgday += 1;
                    }
                    else
                    {
                        rgday += 0.5;
                    }
                    // As elsewhere, the price from the last day's row applies to all days.
                    gcEngineer.rgprice = DBTool.ToDouble(dr2["人工单价"]);
                }
                gcEngineer.rgwages = gcEngineer.rgprice * rgday;
                gcEngineer.rgkqday = rgday;
                gcEngineer.gcnum = DBTool.ToString(dr["工程编码"]);
                gcEngineer.gcname = DBTool.ToString(dr["工程名称"]);
                gcEngineer.ResponsibleName = DBTool.ToString(dr["劳务责任人"]);
                totalNum = totalNum + DBTool.ToInt(gcEngineer.rgwages);
                ret.Add(gcEngineer);
                }
            }
            return ret;
        }

        /// <summary>
        /// 更新劳务工程师工资
        /// </summary>
        /// <param name="isAll">是否更新所有收录过工程编码的工程师的工资</param>
        /// <returns></returns>
        public Status LaborConst(bool isAll = false)
        {
            //读取数据库配置
            List<DataDict> db = WorkFlowSupport.getDataDict("绍兴工程数据库配置");
            // Recomputes or increments 人工成本 for every live ledger row that has a code, from
            // attendance times unit price. With isAll true the stored cost is replaced by the
            // total over all dates. With isAll false only today's attendance is added to the
            // stored cost, so each call on the same day adds today's amount again.
            string db2 = db.Find(item => item.NODENAME.Contains("数据库2")).NODEVALUE;
            string db1 = db.Find(item => item.NODENAME.Contains("数据库1")).NODEVALUE;
            Status status = new Status();
            string errMsg = "";
            string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
            // Each live project with a non-empty 工程编码 is processed independently, and a failure on
            // one does not stop the others.
            string sql2 = "select distinct ID, 工程编码,工程名称,劳务责任人 from " + db2 + "工程台账表 where (是否删除 is null or 是否删除 <> 1) and 工程编码 <> '' ";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2, out errMsg);

            foreach (DataRow dr2 in dt2.Rows)
            {
                string ID = DBTool.ToString(dr2["ID"]);
                double rgwagesAll1 = 0;
                double rgwagesAll2 = 0;
                // One row per distinct attendee name, or one blank-name row when the project has
                // no attendance at all.
                string sql = @" select distinct  a.ID, a.工程编码,工程名称,劳务责任人, c.姓名 from " + db2 + @"[工程台账表] as a
                    left join " + db1 + @"人员考勤记录表 as c on a.工程编码 = c.工程编码
					where (a.是否删除 is null or a.是否删除 <> 1) 
					    and a.ID = '" + ID + "' ";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

                foreach (DataRow dr in dt.Rows)
                {
                    double rgday = 0;
                    double rgwages = 0;
                    string xingming1 = DBTool.ToString(dr["姓名"]);//劳务工程师名字
                    // Each named attendee's wage is their day count × last price, added to the
                    // project's running sum.
                    if (!string.IsNullOrWhiteSpace(xingming1)) //计算本月人工工资
                    {
                        string sql2s = @" select  max(a.ID)as ID, max(a.工程编码) as 工程编码,max(工程名称) as 工程名称,max(劳务责任人) as 劳务责任人, max(c.姓名) as 姓名, 考勤日期, max(人工单价) as 人工单价,max(签到时间) as 签到时间, max(签退时间) as 签退时间 from " + db2 + @"工程台账表 as a
                        left join " + db1 + @"人员考勤记录表 as c on a.工程编码 = c.工程编码 
                        left join " + db2 + @"合同信息表 as b  on c.姓名 = b.用户名称 and (失效时间 >= '" + nowDate + "' or 失效时间 is null) and (b.是否删除 is null or b.是否删除 <> 1) " +
                            @"where (a.是否删除 is null or a.是否删除 <> 1) 
					    and a.ID = '" + ID + "' and c.姓名 = '" + xingming1 + @"'  and 签到时间 is not null  ";

                        // In incremental mode only today's 考勤日期 is counted.
                        if (!isAll)//单个劳务工程师更新工资（实时增加工资使用）
                        {
                            sql2s = sql2s + @"and 考勤日期 = '" + nowDate + "' ";
                        }
                        sql2s = sql2s + " group by 考勤日期 ";
                        DataTable dt2s = DataBaseHelper.ExecuteDataTable(sql2s, out errMsg);               
                        for (int i = 0; i < dt2s.Rows.Count; i++)
                        {
                            DataRow dr2s = dt2s.Rows[i];

                            //根据签到签退计算出勤
                            if (DateTime.Parse(DBTool.ToString(dr2s["签到时间"])).Hour <= 12 && !string.IsNullOrWhiteSpace(DBTool.ToString(dr2s["签退时间"])) && DateTime.Parse(DBTool.ToString(dr2s["签退时间"])).Hour >= 12)
                            {
                                rgday += 1;
                            }
                            else
                            {
                                rgday += 0.5;
                            }
                            rgwages = DBTool.ToDouble(dr2s["人工单价"]);
                        }
                        double price_All = rgwages * rgday;
                        rgwagesAll1 += price_All;
                    }
                    else//不存在劳务工程师
                    {
                        // A blank-name row sets the project's running sum to zero.
                        rgwagesAll1 = 0;
                    }
                }
                if (isAll)//更新所有劳务工程师的工资
                {
                    rgwagesAll2 = rgwagesAll1;
                }
                else//新增劳务工程师工资
                {
                    // Incremental mode reads the stored 人工成本 and adds today's computed amount to
                    // it.
                    string sqlall = "select 人工成本 from " + db2 + "[工程台账表] where ID = '" + ID + "' ";
                    double rgwagesAll = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sqlall, out errMsg));
                    rgwagesAll2 = (rgwagesAll1 + rgwagesAll);
                }
                // The new cost is written as a quoted literal, so the column receives the number's
                // default text form.
                string sqlUpdate = string.Format(@"update {0}[工程台账表] set 人工成本 = '{1}' where ID = '{2}' ", db2, rgwagesAll2, ID);
                DataBaseHelper.ExecuteNonQuery(sqlUpdate, out errMsg);

                // The status keeps the message of the most recent failing update; later successful
                // projects do not clear it.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                }
            }
            return status;
        }


        /// <summary>
        /// 导出工程台账列表信息
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="IDArrs"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere, out string statusCode, out string errMsg)
        {
            // Exports a configured ledger to Excel. The select list aliases each web display field
            // with its configured alias, and filters on soft-delete, keyword, inclusive 录入时间
            // bounds, explicit IDs and a caller fragment. On success the list holds one file path;
            // on failure it is empty.
            statusCode = "0000";
            errMsg = "";
            List<string> fileUrl = new List<string>();
            var configs = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return fileUrl;
            }
            var config = configs[0];
            // Display fields in configured order. The columns are emitted in this order and only
            // when the schema from ToolMethod knows the field.
            string[] showFileds = config.WebShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' });

            var mStr = "";
            var filedsShema = ToolMethod.GetFieldSchemaByTableName(config.TableName);
            // For each display field found in the schema, "field as alias" is added. For example,
            // field 名称 with alias 项目名称 becomes "名称 as 项目名称", so the spreadsheet headers show
            // aliases.
            for (int i = 0; i < showFileds.Length; i++)
            {
                for (int j = 0; j < filedsShema.Count; j++)
                {
                    if (showFileds[i] == filedsShema[j].FieldName)
                    {
                        mStr += "," + showFileds[i] + " as " + filedsShema[j].Alias;
                    }
                }
            }
            mStr = mStr.Trim(',');
            // A blank WebShowFieldGroup exports every column with *.
            string sql = string.Format(@"select {0} from {1} t1 where (是否删除 <>1 or 是否删除 is null) ", string.IsNullOrWhiteSpace(config.WebShowFieldGroup) ? "*" : mStr, config.TableName);

            // Same OR-of-likes keyword group as the listings, built only when a search field
            // remains after trimming commas.
            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup.Trim(new char[] { ',' })))
            {
                var searches = config.SearchFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' });
                sql += " and (";
                for (var i = 0; i < searches.Length; i++)
                {
                    sql += string.Format(@"{0} like '%{1}%'", searches[i], SqlText(info));

                    if (i == searches.Length - 1)
                        sql += ")";
                    else
                        sql += " or ";
                }
            }

            // Each bound applies on its own and is inclusive, so one-sided ranges are allowed
            // here, unlike the paged listings.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql = sql + @"and 录入时间 >= '" + SqlText(dateFrom) + "'";
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + @"and 录入时间 <= '" + SqlText(dateTo) + "'";
            }
            if (!string.IsNullOrWhiteSpace(IDArrs))
            {
                // Explicit IDs are trimmed and quoted, for example "3, 5" gives ID in('3','5').
                sql = sql + @" and ID in('" + string.Join("','", IDArrs.Split(',').Select(a => SqlText(a.Trim()))) + "')";
            }
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                // The fragment is appended verbatim with no separator or "and" added, so the
                // caller must start it with its own " and ...".
                sql += string.Format(@"{0}", sqlWhere);
            }

            var table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Any error reported by the export query gives statusCode 1004 and an empty list.
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                return fileUrl;
            }

            string savePath = Robot.ExportOper.Export2Excel(table, "项目人工成本统计表", out statusCode, out errMsg);
            fileUrl.Add(savePath);
            return fileUrl;
        }

        /// <summary>
        /// 获取工单台账列表信息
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
        /// <param name="sqlWhere"></param>
        /// <param name="userId"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AccountModel> GetAttendancePageList(string dateFrom, string dateTo, string dateField, int pageSize,
            int pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, string device,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Works like GetAccountPageList with four differences: there is no project join, the
            // query may run on the config's own data source, the date range includes both ends,
            // and mobile clients get MobileShowFieldGroup. Coordinate values are not merged with
            // project geometry here.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AccountModel> ret = new List<AccountModel>();
            var configs = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return ret;
            }
            var config = configs[0];
            DatabaseHelper dh = DatabaseHelper.Instance;
            // A non-empty DataSource gives a separate DatabaseHelper for the table queries. Schema
            // checks, column creation, counting and data reads all go through dh.
            if (!string.IsNullOrWhiteSpace(config.DataSource))
            {
                dh = new DatabaseHelper(config.DataSource, true);
            }
            var sql = string.Format(@"select * from {0} where (是否删除 <>1 or 是否删除 is null) ", config.TableName);
            if (!dh.ExistColumn(config.TableName, "录入时间", out errMsg))
            {
                string[] tableName = { config.TableName };
                string[] insertFields = { "录入时间" };
                string[] insertTypes = { "datetime" };
                try
                {
                    dh.InsertColumn(tableName, insertFields, insertTypes, out errMsg);
                }
                catch (Exception ex)
                { }
            }

            if (!dh.ExistColumn(config.TableName, "所属站点", out errMsg))
            {
                string[] tableName = { config.TableName };
                string[] insertFields = { "所属站点" };
                string[] insertTypes = { "varchar(1000)" };
                try
                {
                    dh.InsertColumn(tableName, insertFields, insertTypes, out errMsg);
                }
                catch (Exception ex)
                { }
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                if (string.IsNullOrWhiteSpace(dateField))
                {
                    dateField = "录入时间";
                }

                // Unlike GetAccountPageList, the upper bound is inclusive (<=).
                sql += string.Format(@" and {0} >= '{1}' and {0} <= '{2}'", "[" + dateField.Replace("]", "]]") + "]", SqlText(dateFrom), SqlText(dateTo));
            }

            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup))
            {
                var searches = config.SearchFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' });
                if (searches.Length > 0)
                {
                    sql += " and (";
                    for (var i = 0; i < searches.Length; i++)
                    {
                        sql += string.Format(@"{0} like '%{1}%'", searches[i], SqlText(info));

                        if (i == searches.Length - 1)
                            sql += ")";
                        else
                            sql += " or ";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                if (sqlWhere.StartsWith("and"))
                {
                    sql += string.Format(@" {0} ", sqlWhere);
                }
                else
                {
                    sql += string.Format(@" and {0} ", sqlWhere);
                }
            }

            if (!string.IsNullOrWhiteSpace(userId))
            {
                var strs = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                if (strs != null)
                {
                    List<string> calSql = new List<string>();
                    calSql.Add(" (所属站点 is null or 所属站点='') ");
                    foreach (string str in strs)
                    {
                        calSql.Add(" (所属站点 like '%," + str + ",%' or 所属站点='" + str + "') ");
                    }

                    if (calSql.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", calSql) + ")";
                    }
                }
            }

            totalNum = dh.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startId = pageSize * (pageIndex - 1) + 1;
                int endId = pageSize * pageIndex + 1;
                // The paging SQL text is produced by the default instance's Oper but executed on
                // dh, so both databases must accept the same paging syntax.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startId, endId, direction == "desc");
            }
            var table = dh.ExecuteDataTable(sql, out errMsg);

            if (table == null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = errMsg + errMsg;
                return ret;
            }

            var fieldSchemaSql = string.Format(@"select 字段名,别名,形态 from 工单表字段配置表 where 表名 = '{0}'", config.TableName);
            string webShowFieldGroup = config.WebShowFieldGroup;
            // Only the exact value "mobile" switches to the handheld field set.
            if (!string.IsNullOrWhiteSpace(device) && device == "mobile")
            {
                webShowFieldGroup = config.MobileShowFieldGroup;
            }


            if (webShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' }).Length > 0)
            {
                fieldSchemaSql += string.Format(" and 字段名 in ({0})",
                    string.Join(",",
                    webShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' }).Select(a => string.Format(@"'{0}'", a))));
            }

            // Field definitions always come from the default database, even when the data itself
            // comes from a configured source.
            var fieldSchemaTable = DatabaseHelper.Instance.ExecuteDataTable(fieldSchemaSql);
            foreach (DataRow row in table.Rows)
            {
                AccountModel model = new AccountModel();
                model.ID = DBTool.ToInt((row["ID"]));
                for (int i = 0; i < webShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' }).Length; i++)
                {
                    var fieldName = webShowFieldGroup.Trim(new char[] { ',' }).Split(new char[] { ',' })[i];
                    var fieldSchemaRows = fieldSchemaTable.Select(string.Format(@"字段名='{0}'", fieldName));
                    var fieldSchemaRow = fieldSchemaRows[0];

                    var column = new TableColumn();
                    column.FieldName = fieldSchemaRow["字段名"].ToString();

                    if (fieldSchemaRow["形态"].ToString().Contains("时间") || fieldSchemaRow["形态"].ToString().Contains("日期"))
                    {
                        string vale = "";
                        try
                        {
                            vale = Convert.ToDateTime(row[fieldName]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch
                        {
                            vale = DBTool.ToString(row[fieldName]);
                        }
                        vale = vale == "1900-01-01 00:00:00" ? "" : vale;
                        vale = vale.Contains("00:00:00") ? vale.Replace("00:00:00", "") : vale;
                        column.FieldValue = vale;
                    }
                    else
                    {
                        column.FieldValue = DBTool.ToString(row[fieldName]);
                    }
                    model.WebRow.Add(column);
                }
                ret.Add(model);
            }
            return ret;
        }


        /// <summary>
        /// 获取工程项目列表-视频监控-修改/绑定
        /// </summary>
        /// <returns></returns>
        public Results<Model.ProjectInfo> GetProjectInfoListOfVideo(string info, int pageSize, int pageIndex)
        {
            // Lists live projects for binding cameras, optionally filtered by a partial match on
            // name or code, with the total count and an optional page ordered by ID.
            Results<Model.ProjectInfo> ret = new Results<Model.ProjectInfo>();
            string sql = "select * from 工程台账表 where (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql = sql + " and (工程名称 like '%" + SqlText(info) + "%' or 工程编码 like '%" + SqlText(info) + "%')";
            }
            string errMsg = "";
            ret.totalRcdNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                ret.say.errMsg = errMsg;
                ret.say.statusCode = "0001";
                return ret;
            }
            if (pageSize > 0 && pageIndex > 0)
            {
                int startId = pageSize * (pageIndex - 1) + 1;
                int endId = pageSize * pageIndex + 1;
                // This overload receives no direction, so the ID order is whatever the helper
                // applies by default.
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ID", startId, endId);
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                ret.say.errMsg = errMsg;
                ret.say.statusCode = "0001";
                return ret;
            }
            foreach (DataRow dr in dt.Rows)
            {
                Model.ProjectInfo pro = new Model.ProjectInfo();
                pro.projectNo = DBTool.ToString(dr["工程编码"]);
                pro.projectName = DBTool.ToString(dr["工程名称"]);
                pro.geometry = DBTool.ToString(dr["坐标"]);
                ret.getMe.Add(pro);
            }

            return ret;
        }

        /// <summary>
        /// 监控绑定项目
        /// </summary>
        /// <returns></returns>
        public Status BindProjectOfCamera(string cameras, string projectNo, string point)
        {
            // Binds each camera in the comma-separated list to one project and one x,y point.
            // Unknown cameras are inserted, already known ones are updated and revived. Inserts
            // run before updates, and the first failing statement returns 0001.
            Status ret = new Status();
            string[] cameraIDArr = cameras.Split(',');
            string sql = "insert into Camera_Project(cameraID,projectID,projectName,x,y) values ";
            string sqlupdate = "select * from 工程台账表 where (是否删除 is null or 是否删除 <> 1) and 工程编码='" + SqlText(projectNo) + "'";
            string sqlupdate1 = "";
            string errMsg = "";
            DataTable dt;
            dt = DataBaseHelper.ExecuteDataTable(sqlupdate, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                ret.errMsg = errMsg;
                ret.statusCode = "0001";
                return ret;
            }
            // The project must exist and be live; if the lookup returns no rows, Rows[0] throws
            // and the exception leaves the method.
            string projectName = DBTool.ToString(dt.Rows[0]["工程名称"]);
            // point must be "x,y"; a value without a comma makes [1] throw.
            string x = point.Split(',')[0];
            string y = point.Split(',')[1];

            //获取已经绑定的项目
            sqlupdate = "select * from Camera_Project where cameraID in ('" + string.Join("','", cameraIDArr.Select(SqlText)) + "')";
            dt = DataBaseHelper.ExecuteDataTable(sqlupdate, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                ret.errMsg = errMsg;
                ret.statusCode = "0001";
                return ret;
            }
            List<string> strs = new List<string>();
            foreach (DataRow item in dt.Rows)
            {
                strs.Add(DBTool.ToString(item["cameraID"]));
            }
            foreach (string cameraID in cameraIDArr)
            {
                // Camera IDs are compared exactly as split, with no trimming, so "a, b" looks for
                // " b" with its leading space.
                if (strs.IndexOf(cameraID) == -1)
                {
                    sql = sql + "('" + SqlText(cameraID) + "','" + SqlText(projectNo) + "','" + SqlText(projectName) + "','" + SqlText(x) + "','" + SqlText(y) + "'),";
                }
                else
                {
                    // Updating an existing row also resets isDel to 0, so a camera unbound earlier
                    // becomes active again.
                    sqlupdate1 = sqlupdate1 + "update Camera_Project set projectID='" + SqlText(projectNo) + "',projectName='" + SqlText(projectName) + "',x='" + SqlText(x) + "',y='" + SqlText(y) + "',isDel='0' where cameraID='"+SqlText(cameraID)+"';";
                }
            }
            // Comparing with the bare prefix detects whether any camera needs inserting.
            if (sql != "insert into Camera_Project(cameraID,projectID,projectName,x,y) values ")
            {
                sql = sql.TrimEnd(',') + ";";
                int executeRcd = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    ret.errMsg = errMsg;
                    ret.statusCode = "0001";
                    return ret;
                }
            }
            if (!string.IsNullOrWhiteSpace(sqlupdate1))
            {
                int executeRcd = DataBaseHelper.ExecuteNonQuery(sqlupdate1, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    ret.errMsg = errMsg;
                    ret.statusCode = "0001";
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// 取消监控项目绑定
        /// </summary>
        /// <param name="cameras"></param>
        /// <returns></returns>
        public Status UnBindProjectOfCamera(string cameras)
        {
            // Unbinding only sets isDel to 1 and keeps the row, so a later BindProjectOfCamera
            // updates that row instead of inserting a new one.
            Status ret = new Status();
            string[] cameraIDArr = cameras.Split(',');
            string sql = "update Camera_Project set isDel=1 where cameraID in('" + string.Join("','", cameraIDArr.Select(SqlText)) + "')";
            string errMsg = "";
            int executeRcd = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                ret.errMsg = errMsg;
                ret.statusCode = "0001";
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// 获取视频监控绑定信息
        /// </summary>
        /// <returns></returns>
        public Results<Model.CameraBindInfo> GetCameraBindInfo()
        {
            // Returns every binding that is not soft-deleted, as raw text fields including the
            // stored x and y.
            Results<Model.CameraBindInfo> ret = new Results<Model.CameraBindInfo>();
            string sql = "select * from Camera_Project where isDel <>1 or isDel is null";
            string errMsg = "";
            DataTable dtUser;
            dtUser = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                ret.say.errMsg = errMsg;
                ret.say.statusCode = "0001";
                return ret;
            }
            foreach (DataRow dr in dtUser.Rows)
            {
                Model.CameraBindInfo info = new Model.CameraBindInfo();
                info.cameraID = DBTool.ToString(dr["cameraID"]);
                info.projectID = DBTool.ToString(dr["projectID"]);
                info.projectName = DBTool.ToString(dr["projectName"]);
                info.x = DBTool.ToString(dr["x"]);
                info.y = DBTool.ToString(dr["y"]);
                ret.getMe.Add(info);
            }
            return ret;
        }

        /// <summary>
        /// 同步项目坐标
        /// role:范围  0.0000001---0.0003 :10m----5000m
        /// </summary>
        /// <returns></returns>
        public Status SyncProjectGeometry(int role)
        {
           // Gives each live project without coordinates a square ring around the location of its
           // earliest patrol record that has coordinates. All projects are written in one UPDATE
           // with a CASE expression. Projects with no such record keep their value through the
           // else branch.
           Status status = new Status();
           string errMsg = "";
           string sql = "select * from 工程台账表 where (坐标 is null or 坐标='') and (是否删除<>1 or 是否删除 is null)";
           System.Data.DataTable dt;
           dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            // ROW_NUMBER partitioned by 工程编码 and ordered by 巡检时间 keeps only r = 1, the earliest
            // located patrol record per project.
            string sql2 = @" select * from (select *,len(坐标) as ss,ROW_NUMBER()over(partition by 工程编码 order by 巡检时间) as r from 日常巡检记录表
                            where (坐标 is not null and 坐标<>'') and (是否删除<>1 or 是否删除 is null) and (工程编码<>'' or 工程编码 is null))t where t.r=1";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            string case_when = "case 工程编码 ";
            foreach (DataRow dr in dt.Rows)
            {
                string projectNo = DBTool.ToString(dr["工程编码"]);
                // A project with no located patrol record gets no WHEN branch and is left as it
                // is.
                DataRow[] drs =  dt2.Select("工程编码='" + projectNo + "'");
                if (drs.Length>0)
                {
                    string str = DBTool.ToString(drs[0]["坐标"]);
                    double x = DBTool.ToDouble(str.Split(',')[0]);
                    double y = DBTool.ToDouble(str.Split(',')[1]);
                    // The patrol 坐标 must be "x,y". With x=100, y=200 and role=5 the ring is
                    // [[105,205],[105,195],[95,195],[95,205]]: four corners that are not closed
                    // back to the first.
                    string geometry = string.Format(@"{{""rings"":[[[{0},{1}],[{2},{3}],[{4},{5}],[{6},{7}]]]}}", x + role, y + role, x + role, y - role, x - role, y - role, x - role, y + role);
                    case_when = case_when + @" when '" + projectNo + "' then '" + geometry + "'";
                }
            }
            // The else branch keeps every row not listed in the CASE unchanged, so the single
            // statement touches only the intended values.
            string sqlUpdate = @"update 工程台账表 set 坐标="+case_when+" else 坐标 end";
            int num = DataBaseHelper.ExecuteNonQuery(sqlUpdate, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            return status;
        }

        /// <summary>
        /// 将坐标为正方形的工程坐标置空
        /// </summary>
        /// <returns></returns>
        public Status UpdateProjectGeometryToNull()
        {
            // Clears 坐标 on live projects whose geometry is exactly the four-corner square that
            // SyncProjectGeometry writes. Projects synced that way can then be synced again.
            Status status = new Status();
            string errMsg = "";
            string sql = "select * from 工程台账表 where (是否删除 is null or 是否删除 <> 1)";
            DataTable dt;
            dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            List<string> projectNos = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string geometry = DBTool.ToString(dr["坐标"]);
                // Each match is an "a,b" pair of numbers, so a generated ring produces exactly
                // four matches.
                Regex regexNum = new Regex("[0-9]+.?[0-9]+,[0-9]+.?[0-9]+");
                MatchCollection numMatches = regexNum.Matches(geometry);
                //判断坐标是不是正方形
                if (numMatches.Count==4)
                {
                    bool isqua = true;
                    string[] po1 = numMatches[0].ToString().Split(',');
                    string[] po2 = numMatches[1].ToString().Split(',');
                    string[] po3 = numMatches[2].ToString().Split(',');
                    string[] po4 = numMatches[3].ToString().Split(',');
                    // The corner order must match SyncProjectGeometry: corners 1 and 2 share x, 1
                    // and 4 share y, 2 and 3 share y, 3 and 4 share x. The pieces are compared as
                    // exact text.
                    if (po1[0] != po2[0] || po1[1] != po4[1] || po2[1] != po3[1] || po3[0] != po4[0])
                    {
                        isqua = false;
                    }
                    // Width must equal height. For the ring
                    // [[105,205],[105,195],[95,195],[95,205]], 105−95 = 10 and 205−195 = 10, so it
                    // qualifies and is cleared.
                    if (DBTool.ToDouble(po1[0]) - DBTool.ToDouble(po3[0]) != DBTool.ToDouble(po1[1]) - DBTool.ToDouble(po2[1]))
                    {
                        isqua = false;
                    }
                    if (isqua)
                    {
                        projectNos.Add(DBTool.ToString(dr["工程编码"]));
                    }
                }
            }
            // All qualifying projects are cleared in one statement through an in-list of their
            // codes.
            string sqlUpdate = "update 工程台账表 set 坐标=null where 工程编码 in ('" + string.Join("','", projectNos) + "')";
            int num = DataBaseHelper.ExecuteNonQuery(sqlUpdate, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            return status;
        }

        public Status UpdateDesignfile(string filename, string eventCode)
        {
            // Sets 变更附件 to filename on every design-drawing record with the given 事件编号; matching
            // no row is not an error.
            Status res = new Status();
            string sql = "update 设计出图记录表 set [变更附件]='" + SqlText(filename) + "' where 事件编号 = '" + SqlText(eventCode) + "'  ";
            string errMsg = "";
            int executeRcd = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.errMsg = errMsg;
                res.statusCode = "0001";
                return res;
            }
            return res;
        }

        public Status SyncPatrolWorkReportHIS(string startTime,string endTime)
        {
            // Rebuilds history rows for every day from startTime to endTime inclusive, or for
            // yesterday when either is blank. Each day's Status replaces the previous one, so only
            // the last day's outcome is returned.
            Status res = new Status();

            try
            {
                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    // Days are stepped by date, so both ends are included regardless of the time
                    // of day in the inputs.
                    for (DateTime start = DateTime.Parse(startTime); start.Date <= DateTime.Parse(endTime).Date; start = start.AddDays(1))
                    {
                        res = SyncPatrolWorkReport(start.ToString("yyyy-MM-dd"));
                    }
                }
                else
                {
                    DateTime date = DateTime.Now;
                    date = date.AddDays(-1);
                    res = SyncPatrolWorkReport(date.ToString("yyyy-MM-dd"));
                }
                return res;
            }
            catch (Exception ex)
            {
                res.errMsg = ex.Message;
                res.statusCode = "0001";
                return res;
            }
        }

        public Status SyncPatrolWorkReport(string day)
        {
            // Computes one day's workload per person and upserts it into PatrolWorkReportHIS.
            // Patrol records decide feedback counts and which days to track. Position tracks from
            // the patrol REST client decide durations and how many sites were visited. People are
            // processed in turn as the ordered rows change 名称, so all per-person state is flushed
            // at each change and once more after the loop.
            Status res = new Status();
            try
            {
                if (string.IsNullOrWhiteSpace(day))
                {
                    DateTime date = DateTime.Now;
                    date = date.AddDays(-1);
                    day = date.ToString("yyyy-MM-dd");
                }
                // The window covers the whole day, with both ends inclusive as text.
                string startTime = day + " 00:00:00";
                string endTime = day + " 23:59:59";


                Model.PatrolFeedBackWorkloadModal res1 = new Model.PatrolFeedBackWorkloadModal();

                Peldavia.MapGISCitySvr.NewPatrol.NewPatrolREST npr = new Peldavia.MapGISCitySvr.NewPatrol.NewPatrolREST();

                // Track points inside this fixed four-point polygon are left out of every duration
                // below.
                List<Point> points = new List<Point>() { new Point(497272.107,322300.27),
                            new Point(497436.923,322183.493),
                            new Point(497441.92,322064.239),
                            new Point(497191.101,322132.428)
                };

                // The right join keeps every user of a type-1 group whose name ends in 项目部, even
                // with no records that day. Such users get rows with null record columns and end
                // up with zero counts and durations.
                string sql = @"select table1.*,userTable.用户ID,userTable.名称,userTable.部门名称 from (select * from 日常巡检记录表 {0}) table1 right join (select t.名称,t.用户ID,t2.名称 as 部门名称  from FLOW_USERS t join FlOW_USER_ROLE t1 on t.用户ID=t1.用户ID join FLOW_GROUPS t2 on t1.机构ID=t2.机构ID where t2.类型=1 and t2.名称 like '%项目部') userTable on table1.巡检人=userTable.名称 where 1=1";
                string where = "where 1=1";
                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    where = where + " and 巡检时间>='" + SqlText(startTime) + "' and 巡检时间<='" + SqlText(endTime) + "'";
                }
                sql = string.Format(sql, where);
                // The per-person loop depends on this order: each person's rows must be
                // contiguous, and within a person they are sorted by project and time, so project
                // changes and time-of-day halves can be detected from the previous row.
                sql = sql + " order by 巡检人,工程ID,巡检时间";
                string errMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.errMsg = errMsg;
                    res.statusCode = "-0001";
                    return res;
                }

                // With no rows at all, nothing is computed or written and the default Status is
                // returned.
                if (dt.Rows.Count > 0)
                {

                    // stopTimes[i] is the dwell time, in seconds, in polygons[i]; both lists are
                    // filled in step, one entry per project that has coordinates.
                    List<double> stopTimes = new List<double>();
                    List<List<Point>> polygons = new List<List<Point>>();
                    //查工程区域
                    string sqlPro = "select * from 工程台账表 where 坐标 is not null and 坐标<>''";
                    DataTable dtPro = DataBaseHelper.ExecuteDataTable(sqlPro, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        res.errMsg = errMsg;
                        res.statusCode = "-0001";
                        return res;
                    }
                    foreach (DataRow dr in dtPro.Rows)
                    {
                        string geometry = DBTool.ToString(dr["坐标"]);
                        // Takes the text after the first ':' up to the first '}'. For
                        // {"rings":[[[105,205],[105,195]]]} that gives [[[105,205],[105,195]]],
                        // which is deserialized as nested lists of doubles.
                        string s = geometry.Split(':')[1].Split('}')[0];
                        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(s));
                        List<List<List<double>>> ppositionData = (List<List<List<double>>>)new DataContractJsonSerializer(typeof(List<List<List<double>>>)).ReadObject(stream);
                        // Only the first ring is used as the project polygon.
                        List<List<double>> temps = ppositionData[0];
                        List<Point> polygon = new List<Point>();
                        for (int i = 0; i < temps.Count; i++)
                        {
                            Point p = new Point(temps[i][0], temps[i][1]);
                            polygon.Add(p);
                        }
                        stopTimes.Add(0);
                        polygons.Add(polygon);
                    }



                    // The first person's state is set up before the loop, so the first row matches
                    // on name and the loop does not flush an empty person.
                    string name = DBTool.ToString(dt.Rows[0]["名称"]);
                    string userId = DBTool.ToString(dt.Rows[0]["用户ID"]);

                    Model.PatrolFeedBackWorkload workLoad = new Model.PatrolFeedBackWorkload();
                    workLoad.Name = name;
                    workLoad.Department = DBTool.ToString(dt.Rows[0]["部门名称"]);
                    // times lists the days on which this person has project-bound records; only
                    // those days' tracks are fetched later.
                    string lastProjectId = DBTool.ToString(dt.Rows[0]["工程ID"]);
                    List<string> times = new List<string>();
                    if (!string.IsNullOrWhiteSpace(lastProjectId))
                    {
                        times.Add(DateTime.Parse(DBTool.ToString(dt.Rows[0]["巡检时间"])).ToString("yyyy-MM-dd"));
                    }
                    DateTime lastTime = new DateTime();
                    if (!string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["巡检时间"])))
                    {
                        lastTime = DateTime.Parse(DBTool.ToString(dt.Rows[0]["巡检时间"]));
                    }
                    // isPM marks that a morning feedback has already been counted for the current
                    // project, and isAM the afternoon one, matching the comments beside them.
                    bool isPM = false;//标识是否上AM算一次巡检反馈
                    bool isAM = false;//标识是否上PM算一次巡检反馈
                    foreach (DataRow dr in dt.Rows)
                    {
                        // A change of 名称 means the previous person's rows are finished: their
                        // tracks are processed, their totals added, and then all state is reset
                        // from the current row.
                        if (DBTool.ToString(dr["名称"]) != name)//某一个巡检人巡检数据结束
                        {
                            //处理剩余的工程反馈次数
                            foreach (string time in times)
                            {
                                string startTimeOneDay = DateTime.Parse(time).ToString("yyyy-MM-dd") + " 00:00:00";
                                string endTimeOneDay = DateTime.Parse(time).ToString("yyyy-MM-dd") + " 23:59:59";
                                // Fetches the person's whole-day track for each listed day; the
                                // code expects Ppoint[0] to be present.
                                Peldavia.MapGISCitySvr.NewPatrol.PatrolerHisPosition ppositionData = npr.GetPerHisPosition(userId, startTimeOneDay, endTimeOneDay, "", "", "", "", false, true, false);

                                // The track is '|'-separated records, each comma-separated: field
                                // 0 is a timestamp with '/' separators, fields 1 and 2 are
                                // coordinates, and field 6 is speed.
                                string[] eachLines = ppositionData.Ppoint[0].Ppoint.Trim(new char[] { '|' }).Split(new char[] { '|' });
                                List<int> areaSigns = new List<int>();
                                for (int i = 1; i < eachLines.Length; i++)
                                {
                                    var nowPoints = eachLines[i].Split(new char[] { ',' });
                                    var oldPoints = eachLines[i - 1].Split(new char[] { ',' });
                                    Point point = new Point(DBTool.ToDouble(nowPoints[1]), DBTool.ToDouble(nowPoints[2]));//纬度，经度
                                    // Each interval is judged by its later point; intervals ending
                                    // inside the fixed polygon add to no duration.
                                    if (IsPolygonContainPoint(point, points, 0) == false)
                                    {
                                        // Seconds between consecutive records; slashes become
                                        // dashes before parsing.
                                        double seconds = (DateTime.Parse(nowPoints[0].Replace('/', '-')) - DateTime.Parse(oldPoints[0].Replace('/', '-'))).TotalSeconds;

                                        workLoad.TotalDuration += seconds;
                                        if (DBTool.ToDouble(nowPoints[6]) > 10)//开车时速大于10
                                        {
                                            // Above speed 10 the interval is driving, and every
                                            // dwell timer restarts, so a stop must be continuous
                                            // to count.
                                            workLoad.DriveDuration += seconds;

                                            //开车时停留时间置为0
                                            for (int i1 = 0; i1 < stopTimes.Count; i1++)
                                            {
                                                stopTimes[i1] = 0;
                                            }
                                        }
                                        else
                                        {
                                            // At low speed, the interval's seconds are added to
                                            // the dwell timer of every project polygon containing
                                            // the point, and all other timers restart.
                                            bool iss = false;
                                            for (int i2 = 0; i2 < polygons.Count; i2++)
                                            {
                                                List<Point> polygon = polygons[i2];
                                                if (IsPolygonContainPoint(point, polygon, 0))//在工区
                                                {
                                                    iss = true;
                                                    stopTimes[i2] += seconds;
                                                    // Once a timer passes 900 s the site counts once for
                                                    // that day. For example, points 60 s apart at rest
                                                    // inside one site reach 960 s after 16 intervals and
                                                    // add one to PatrolAreaNum.
                                                    if (stopTimes[i2] > 15 * 60)//15分钟
                                                    {
                                                        if (!areaSigns.Contains(i2))
                                                        {
                                                            areaSigns.Add(i2);
                                                            workLoad.PatrolAreaNum += 1;//巡检工地数加一
                                                        }
                                                    }
                                                }
                                                else//不在该工区
                                                {
                                                    stopTimes[i2] = 0;
                                                }
                                            }
                                            // StopDuration grows once per interval even when the
                                            // point lies inside several overlapping site polygons.
                                            if (iss == true)
                                            {
                                                workLoad.StopDuration += seconds;
                                            }

                                        }
                                    }

                                }

                            }

                            // The finished person's figures are added to the day's totals before
                            // the state is replaced.
                            res1.PatrolFeedBackTotal += workLoad.PatrolFeedBackTotal;
                            res1.StopDurationTotal += workLoad.StopDuration;
                            res1.TotalDurationTotal += workLoad.TotalDuration;
                            res1.DriveDurationTotal += workLoad.DriveDuration;
                            res1.PatrolAreaTotal += workLoad.PatrolAreaNum;

                            res1.List.Add(workLoad);

                            // The new person starts fresh, their first row sets the current
                            // project, and the dwell timers are zeroed. The rest of the loop body
                            // then counts this row under the new person.
                            workLoad = new Model.PatrolFeedBackWorkload();
                            times = new List<string>();
                            name = DBTool.ToString(dr["名称"]);
                            userId = DBTool.ToString(dr["用户ID"]);
                            workLoad.Name = name;
                            workLoad.Department = DBTool.ToString(dr["部门名称"]);
                            lastProjectId = DBTool.ToString(dr["工程ID"]);
                            if (!string.IsNullOrWhiteSpace(lastProjectId))
                            {
                                times.Add(DateTime.Parse(DBTool.ToString(dr["巡检时间"])).ToString("yyyy-MM-dd"));
                            }
                            isPM = false;
                            isAM = false;
                            for (int i = 0; i < stopTimes.Count; i++)
                            {
                                stopTimes[i] = 0;
                            }
                        }
                        // A record on the same project as before counts at most once per morning
                        // (hour below 12) and once per afternoon (hour above 12); hour 12 counts
                        // for neither. For project A at 09:00, 10:30 and 14:00, the feedback count
                        // is 2.
                        if (DBTool.ToString(dr["工程ID"]) == lastProjectId && (!string.IsNullOrWhiteSpace(lastProjectId)))//与上一个巡检记录工程Id相同且不是空值
                        {
                            DateTime patrolTime = DateTime.Parse(DBTool.ToString(dr["巡检时间"]));
                            if (patrolTime.Hour < 12 && isPM == false && patrolTime.ToString("yyyy-MM-dd") == lastTime.ToString("yyyy-MM-dd"))//上午
                            {
                                workLoad.PatrolFeedBackTotal += 1;
                                isPM = true;
                            }
                            if (patrolTime.Hour > 12 && isAM == false && patrolTime.ToString("yyyy-MM-dd") == lastTime.ToString("yyyy-MM-dd"))//下午
                            {
                                workLoad.PatrolFeedBackTotal += 1;
                                isAM = true;
                            }
                            //前后两条工程巡检记录跨天了
                            if (patrolTime.ToString("yyyy-MM-dd") != lastTime.ToString("yyyy-MM-dd"))
                            {
                                if (times.IndexOf(DateTime.Parse(DBTool.ToString(dr["巡检时间"])).ToString("yyyy-MM-dd")) == -1)
                                {
                                    times.Add(DateTime.Parse(DBTool.ToString(dr["巡检时间"])).ToString("yyyy-MM-dd"));
                                }
                                // A record on the same project but a different day than the
                                // previous record always counts, adds its day to times, and sets
                                // the flag of the half it falls in.
                                workLoad.PatrolFeedBackTotal += 1;
                                if (patrolTime.Hour < 12)
                                {
                                    isAM = false;
                                    isPM = true;
                                }
                                if (patrolTime.Hour > 12)
                                {
                                    isAM = true;
                                    isPM = false;
                                }

                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(lastProjectId))//与上一条巡检记录工程ID不相同
                        {
                            // Switching project resets both halves and counts the record once.
                            // Continuing the A example, project B at 15:00 makes the total 3.
                            DateTime patrolTime = DateTime.Parse(DBTool.ToString(dr["巡检时间"]));
                            if (times.IndexOf(DateTime.Parse(DBTool.ToString(dr["巡检时间"])).ToString("yyyy-MM-dd")) == -1)
                            {
                                times.Add(DateTime.Parse(DBTool.ToString(dr["巡检时间"])).ToString("yyyy-MM-dd"));
                            }
                            lastProjectId = DBTool.ToString(dr["工程ID"]);
                            isPM = false;
                            isAM = false;
                            if (patrolTime.Hour < 12 && isPM == false)
                            {
                                workLoad.PatrolFeedBackTotal += 1;
                                isPM = true;
                            }
                            if (patrolTime.Hour > 12 && isAM == false)
                            {
                                workLoad.PatrolFeedBackTotal += 1;
                                isAM = true;
                            }
                        }
                        // lastTime follows every row that has a time, so day changes are measured
                        // against the immediately preceding record.
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["巡检时间"])))
                        {
                            lastTime = DateTime.Parse(DBTool.ToString(dr["巡检时间"]));
                        }

                    }
                    //处理剩余的工程反馈次数
                    foreach (string time in times)
                    {
                        // The last person is never followed by a name change, so their tracks are
                        // processed here with the same rules as inside the loop.
                        string startTimeOneDay = DateTime.Parse(time).ToString("yyyy-MM-dd") + " 00:00:00";
                        string endTimeOneDay = DateTime.Parse(time).ToString("yyyy-MM-dd") + " 23:59:59";
                        Peldavia.MapGISCitySvr.NewPatrol.PatrolerHisPosition ppositionData = npr.GetPerHisPosition(userId, startTimeOneDay, endTimeOneDay, "", "", "", "", false, true, false);

                        string[] eachLines = ppositionData.Ppoint[0].Ppoint.Trim(new char[] { '|' }).Split(new char[] { '|' });
                        List<int> areaSigns = new List<int>();
                        for (int i = 1; i < eachLines.Length; i++)
                        {
                            var nowPoints = eachLines[i].Split(new char[] { ',' });
                            var oldPoints = eachLines[i - 1].Split(new char[] { ',' });
                            Point point = new Point(DBTool.ToDouble(nowPoints[1]), DBTool.ToDouble(nowPoints[2]));//纬度，经度
                            if (IsPolygonContainPoint(point, points, 0) == false)
                            {
                                double seconds = (DateTime.Parse(nowPoints[0].Replace('/', '-')) - DateTime.Parse(oldPoints[0].Replace('/', '-'))).TotalSeconds;

                                workLoad.TotalDuration += seconds;
                                if (DBTool.ToDouble(nowPoints[6]) > 10)//开车时速大于10
                                {
                                    workLoad.DriveDuration += seconds;

                                    //开车时停留时间置为0
                                    for (int i1 = 0; i1 < stopTimes.Count; i1++)
                                    {
                                        stopTimes[i1] = 0;
                                    }
                                }
                                else
                                {
                                    bool iss = false;
                                    for (int i2 = 0; i2 < polygons.Count; i2++)
                                    {
                                        List<Point> polygon = polygons[i2];
                                        if (IsPolygonContainPoint(point, polygon, 0))//在工区
                                        {
                                            iss = true;
                                            stopTimes[i2] += seconds;
                                            if (stopTimes[i2] > 15 * 60)//15分钟
                                            {
                                                if (!areaSigns.Contains(i2))
                                                {
                                                    areaSigns.Add(i2);
                                                    workLoad.PatrolAreaNum += 1;//巡检工地数加一
                                                }
                                            }
                                        }
                                        else//不在该工区
                                        {
                                            stopTimes[i2] = 0;
                                        }
                                    }
                                    if (iss == true)
                                    {
                                        workLoad.StopDuration += seconds;
                                    }


                                }
                            }
                        }
                    }

                    // Adds the final person to the day's totals and list.
                    res1.PatrolFeedBackTotal += workLoad.PatrolFeedBackTotal;
                    res1.StopDurationTotal += workLoad.StopDuration;
                    res1.TotalDurationTotal += workLoad.TotalDuration;
                    res1.DriveDurationTotal += workLoad.DriveDuration;
                    res1.PatrolAreaTotal += workLoad.PatrolAreaNum;

                    res1.List.Add(workLoad);

                    // Ranks people by feedback count, highest first, before the rows are written.
                    res1.List.Sort((x, y) => y.PatrolFeedBackTotal.CompareTo(x.PatrolFeedBackTotal));
                    // Existing rows for this day let a rerun update figures instead of inserting
                    // duplicates.
                    string sql1 = "select * from PatrolWorkReportHIS where date='" + SqlText(day) + "'";
                    DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        res.errMsg = errMsg;
                        res.statusCode = "0001";
                        return res;
                    }

                    //按姓名和部门判断当天记录是否已存在，存在则更新，否则插入
                    string sqlUpdate = "";//记录该数据存在的
                    // New people are batched into one multi-row insert, and existing ones get one
                    // update each by ID.
                    string sqlInsert = "insert into PatrolWorkReportHIS(Name,Department,DriveDuration,PatrolAreaNum,PatrolFeedBackTotal,StopDuration,TotalDuration,date)values";
                    int recordIndex = 1;
                    foreach (var item in res1.List)
                    {
                        // A person is matched on both Name and Department within the day.
                        DataRow[] drs = dt1.Select("Name='" + item.Name + @"' and Department ='"+item.Department+"'");
                        if (drs.Length==0)
                        {
                            sqlInsert += string.Format(@"('{0}','{1}','{2}','{3}','{4}','{5}',
                            '{6}','{7}'),", item.Name, item.Department, item.DriveDuration, item.PatrolAreaNum, item.PatrolFeedBackTotal, item.StopDuration, item.TotalDuration, SqlText(day));

                        }
                        else
                        {
                            sqlUpdate += string.Format(@"update PatrolWorkReportHIS set DriveDuration='{0}',PatrolAreaNum='{1}',PatrolFeedBackTotal='{2}',
                                StopDuration='{3}',TotalDuration='{4}' where ID='{5}';", item.DriveDuration, item.PatrolAreaNum, item.PatrolFeedBackTotal, item.StopDuration, item.TotalDuration, DBTool.ToString(drs[0]["ID"]));
                        }
                        //单次插入900条数据
                        if (recordIndex % 900 == 0)
                        {
                            // Every 900 list items, the inserts gathered so far are sent and the
                            // insert text restarts, so no VALUES list exceeds 900 rows.
                            int num = DataBaseHelper.ExecuteNonQuery(sqlInsert.TrimEnd(','), out errMsg);
                            if (!string.IsNullOrWhiteSpace(errMsg))
                            {
                                res.errMsg = errMsg;
                                res.statusCode = "0001";
                                return res;
                            }
                            sqlInsert = "insert into PatrolWorkReportHIS(Name,Department,DriveDuration,PatrolAreaNum,PatrolFeedBackTotal,StopDuration,TotalDuration,date)values";
                        }

                        recordIndex++;
                    }

                    // Sends any inserts left after the last batch; the bare prefix means none
                    // remain.
                    if (sqlInsert != "insert into PatrolWorkReportHIS(Name,Department,DriveDuration,PatrolAreaNum,PatrolFeedBackTotal,StopDuration,TotalDuration,date)values")
                    {
                        int executeRcd = DataBaseHelper.ExecuteNonQuery(sqlInsert.TrimEnd(','), out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            res.errMsg = errMsg;
                            res.statusCode = "0001";
                            return res;
                        }
                    }
                    // Updates run after all inserts, and the first failing statement returns 0001.
                    if (!string.IsNullOrWhiteSpace(sqlUpdate))
                    {
                        int executeRcd = DataBaseHelper.ExecuteNonQuery(sqlUpdate, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            res.errMsg = errMsg;
                            res.statusCode = "0001";
                            return res;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a malformed track, date or geometry, ends the day with
                // statusCode 0002 and its message, and nothing further is written.
                res.errMsg = ex.Message;
                res.statusCode = "0002";
                return res;
            }
            return res;

        }
    }



}
