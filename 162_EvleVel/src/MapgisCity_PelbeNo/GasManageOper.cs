/*
 * Holds the database operations behind gas management: approving monthly gas predictions, and
 * creating, listing, querying, editing, confirming and deleting company weekly gas reports. Each
 * method builds SQL text, runs it through DatabaseHelper.Instance, and reports the outcome through
 * the statusCode and errMsg out parameters, returning 0 or null on failure. A weekly report is one
 * header row in 公司周报表记录 plus detail rows in 公司周报表详情 linked by 报表ID. Because of that link, creation
 * inserts the header first to obtain its identity, and deletion removes the details before the
 * header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using CityWorkFlow.Module;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    /// <summary>
    /// 调用燃气管理模块的类
    /// </summary> 
    public partial class GasManageOper
    {
        /// <summary>
        /// 只保留表中实际存在的排序字段
        /// </summary>
        private static string FilterSortFields(string sortFields, DataTable schema)
        {
            // Splits the comma list, strips surrounding brackets and spaces from each name, and
            // keeps only names the schema has. For example " [统计时间], foo ,ID" becomes "统计时间,ID"
            // when foo is not a column. The result is an empty string when nothing matches.
            List<string> fields = new List<string>();
            foreach (string f in sortFields.Split(','))
            {
                string name = f.Trim().TrimStart('[').TrimEnd(']').Trim();
                // DataColumnCollection.Contains ignores case, so reading ColumnName back yields
                // the table's own spelling; the brackets are not put back.
                if (name.Length > 0 && schema.Columns.Contains(name)) { fields.Add(schema.Columns[name].ColumnName); }
            }
            return string.Join(",", fields.ToArray());
        }

        /// <summary>
        /// 审批预测
        /// </summary>
        /// <param name="infos">预测信息列表</param>
        /// <param name="statusCode">返回状态码：0000成功，1001更新数据出错</param>
        /// <param name="errMsg">错误信息，成功为空串</param>
        /// <returns>成功返回影响行数，失败返回0</returns>
        public int MonthPredictGasExamInfo(List<GasInfoModel> infos, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int code = 0;
            // Each model runs as its own statement and the loop stops at the first failure, so
            // rows merged before it stay written. An empty list returns 0 with status "0000".
            foreach (GasInfoModel m in infos)
            {
                // The merge is keyed on 指定时间 and 上报部门. A matched row only gets its approval state
                // and approved amount, while a new row gets every field. Placeholder {6} fills
                // both the source column and the inserted prediction time.
                string sql = string.Format(@"merge into dbo.气量管理信息表 t
                        using 
                        (
                            select '{0}' 指定时间,'{1}' 上报部门,'{2}' 预测人,'{3}' 预测审批状态,'{4}' 月预测气量,'{6}' 预测时间
                        ) s on t.指定时间 = s.指定时间 and t.上报部门 = s.上报部门
                        when matched then
                            update set t.预测审批状态 = '{3}',t.月预测审批气量 = '{5}'
                        when not matched then
                            insert (指定时间,上报部门,预测人,预测审批状态,月预测气量,预测时间,月预测审批气量) values (s.指定时间,s.上报部门,s.预测人,'{3}',s.月预测气量,'{6}','{5}');",
                    EscapeSqlLiteral(m.SetTime), EscapeSqlLiteral(m.ReportDeparment), EscapeSqlLiteral(m.PredictMan), EscapeSqlLiteral(m.PredictVerifyState), EscapeSqlLiteral(m.MonthPredictGas), EscapeSqlLiteral(m.MonthPredictVerifyGas), EscapeSqlLiteral(m.PredictTime));
                code = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                // Anything other than exactly one affected row counts as failure, and the helper's
                // message is replaced by a fixed one.
                if (code != 1 || errMsg != "") { statusCode = "1001"; errMsg = "EX1001：审批预测气量失败"; return 0; }
            }
            // On success this is the last statement's count, which the check above forces to 1.
            return code;
        }

        /// <summary>
        /// 获取各公司周气量报表列表
        /// 包含分页功能
        /// </summary>
        public List<WeekGasReportModel> GetWeekGasReportListWithPaging(int pageSize, int pageNum, string sortFields, string direction, string department,string dateFrom, string dateTo,string state, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<WeekGasReportModel> dataList = new List<WeekGasReportModel>();
            // The "1=1" condition lets every optional filter below be appended with a leading "
            // and".
            string sql = @"select * from dbo.公司周报表记录 where 1=1";
            if (!String.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and 公司名称 = '{0}'", EscapeSqlLiteral(department));
            }
            if (!String.IsNullOrWhiteSpace(state))
            {
                sql += string.Format(" and 状态 = '{0}'", EscapeSqlLiteral(state));
            }
            // The time filter applies only when both dates are given. A string that fails to parse
            // becomes DateTime.MinValue, because TryParse sets that on failure.
            if (!String.IsNullOrEmpty(dateFrom)&&!String.IsNullOrEmpty(dateTo))
            {
                DateTime dateTimeFrom = new DateTime();
                DateTime dateTimeTo = new DateTime();
                DateTime.TryParse(dateFrom, out dateTimeFrom);
                DateTime.TryParse(dateTo, out dateTimeTo);
                // The end bound is pushed to midnight of the following day, so the strict "<"
                // still includes the whole end day. An end date of day D yields "< D+1 00:00:00".
                dateTimeTo = dateTimeTo.AddDays(1);
                // DateTime.ToString() without a format writes the dates in the current culture's
                // format.
                sql += string.Format(" and 统计时间 > '{0}' and 统计时间 < '{1}'", dateTimeFrom.ToString(), dateTimeTo.ToString());
            }
            // The total is counted on the filtered but unpaged query, so it covers all matches and
            // not just one page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // The requested sort fields are checked against a zero-row read of the table's
            // columns. If that read fails, sorting is cleared, which also turns off paging below.
            if (pageSize > 0 && pageNum > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                string schemaErr;
                DataTable schema = DatabaseHelper.Instance.ExecuteDataTable("select top 0 * from dbo.公司周报表记录", out schemaErr);
                sortFields = schema == null ? "" : FilterSortFields(sortFields, schema);
            }
            // Paging needs a positive page size and number and at least one remaining sort field;
            // otherwise every matching row is returned. With pageSize 20 and pageNum 3, minid is
            // 41 and maxid is 61.
            if (pageSize > 0 && pageNum > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int minid = pageSize * (pageNum - 1) + 1;
                int maxid = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minid, maxid, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure the method returns null rather than an empty list, and totalNum keeps the
            // count already read.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004"; errMsg = "EX1004：获取周报表记录列表失败，可能需要更新数据库，请联系DBA"; return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                WeekGasReportModel model = new WeekGasReportModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.公司名称 = DBTool.ToString(row["公司名称"]);
                model.统计人名称 = DBTool.ToString(row["统计人名称"]);
                model.统计时间 = DBTool.ToDateString(row["统计时间"]);
                model.状态 = DBTool.ToString(row["状态"]);
                model.起始日期 = DBTool.ToDateString(row["起始日期"],"yyyy-MM-dd HH:mm:ss");
                model.结束日期 = DBTool.ToDateString(row["结束日期"], "yyyy-MM-dd HH:mm:ss");
                model.确认人名称 = DBTool.ToString(row["确认人名称"]);
                model.确认时间 = DBTool.ToDateString(row["确认时间"]);

                dataList.Add(model);
            }
            return dataList;
        }

        /// <summary>
        /// 删除公司周报表
        /// </summary>
        public int DeleteWeekGasReport(string id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int code = 0;
            // Detail rows are deleted before the header they reference. If the second delete
            // fails, the details are already gone.
            string sql = string.Format(@"delete from dbo.公司周报表详情 where 报表ID = '{0}'", EscapeSqlLiteral(id));
            code = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002"; errMsg = "EX1002：删除公司周报表记录失败"; return 0;
            }
            sql = string.Format(@"delete from dbo.公司周报表记录 where ID = '{0}'", EscapeSqlLiteral(id));
            code = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001"; errMsg = "EX1001：删除公司周报表记录失败"; return 0;
            }
            // This is the header delete count, so an id that matches no row returns 0 with status
            // "0000".
            return code;
        }

        /// <summary>
        /// 添加公司周气量录入数据
        /// </summary>
        public int ReportWeekGasData(string department,string dateFrom, string dateTo, string userId, List<WeekGasReportDataModel> items, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int code = 0;
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The user id string is converted to int before the name lookup, and the name is
            // stored as text in the header.
            string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId));

            // The header is created with state "待确认". The trailing select @@IDENTITY returns the
            // new ID, which code then holds and which the detail rows use as 报表ID.
            string sql = String.Format(@"insert into dbo.公司周报表记录 (公司名称, 统计人名称, 统计时间, 状态, 起始日期, 结束日期) values ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}'); select @@IDENTITY;",
                EscapeSqlLiteral(department), EscapeSqlLiteral(userName), nowTime, "待确认", EscapeSqlLiteral(DBTool.ToDateString(dateFrom, "yyyy-MM-dd HH:mm:ss")), EscapeSqlLiteral(DBTool.ToDateString(dateTo, "yyyy-MM-dd HH:mm:ss")));
            code = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql,ref errMsg));
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001"; errMsg = "EX1001：添加公司周报表记录失败"; return 0;
            }
            // All detail inserts are joined into one batch. If that batch fails, the header row
            // inserted above remains.
            sql = "";
            foreach (WeekGasReportDataModel m in items)
            {
                sql += String.Format(@"insert into dbo.公司周报表详情 (报表ID, 传感器, 本期PV, 上期PV,本期新表PV,上期新表PV,总计,备注) values ('{0}', '{1}', '{2}', '{3}','{4}','{5}','{6}','{7}');",
                    code, EscapeSqlLiteral(m.传感器), EscapeSqlLiteral(m.本期PV), EscapeSqlLiteral(m.上期PV), EscapeSqlLiteral(m.本期新表PV), EscapeSqlLiteral(m.上期新表PV), EscapeSqlLiteral(m.总计), EscapeSqlLiteral(m.备注));
            }
            code = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001"; errMsg = "EX1001：添加公司周报表详细记录失败"; return 0;
            }
            // Returns the count the helper reports for the detail batch, not the new report ID.
            return code;
        }
        /// <summary>
        /// 修改公司周气量录入数据
        /// 因为在查询的时候会放入ID，所以可以通过修改将ID放入
        /// </summary>
        public int EditWeekGasData(List<WeekGasReportDataModel> items, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int code = 0;
            string updateSql = "";
            // Rows are matched by the detail ID that QueryWeekGasData hands out. The ID goes
            // through DBTool.ToInt and is placed unquoted, while the edited values are quoted.
            foreach (WeekGasReportDataModel m in items)
            {
                updateSql += String.Format(@"update 公司周报表详情 set 本期PV = '{0}',上期PV = '{1}',本期新表PV='{2}',上期新表PV='{3}',总计='{4}',备注='{5}' where ID = {6};",
                    EscapeSqlLiteral(m.本期PV), EscapeSqlLiteral(m.上期PV), EscapeSqlLiteral(m.本期新表PV), EscapeSqlLiteral(m.上期新表PV), EscapeSqlLiteral(m.总计), EscapeSqlLiteral(m.备注), DBTool.ToInt(m.ID));
            }
            // All updates run as one batch, and the returned count is whatever the helper reports
            // for the whole batch.
            code = DatabaseHelper.Instance.ExecuteNonQuery(updateSql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            { 
                statusCode = "4001"; errMsg = "EX4001：修改公司周报表记录失败"; return 0; 
            }
            return code;
        }

        /// <summary>
        /// 查询公司周气量报表详情
        /// </summary>
        public WeekGasReportDetailModel QueryWeekGasData(string id,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // The id is converted to int and embedded as a number, not a quoted string.
            string sql = String.Format(@"select * from dbo.公司周报表记录 t where t.ID = {0}", DBTool.ToInt(id));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // Exactly one header row is required; zero or several rows give 3001.
            if (dt == null || dt.Rows.Count != 1) 
            {
                statusCode = "3001"; errMsg = "EX3001：查询周报表信息失败"; return null; 
            }
            WeekGasReportDetailModel model = new WeekGasReportDetailModel();
            WeekGasReportModel infoModel = new WeekGasReportModel();
            infoModel.ID = DBTool.ToString(dt.Rows[0]["ID"]);
            infoModel.公司名称 = DBTool.ToString(dt.Rows[0]["公司名称"]);
            infoModel.统计人名称 = DBTool.ToString(dt.Rows[0]["统计人名称"]);
            infoModel.统计时间 = DBTool.ToDateString(dt.Rows[0]["统计时间"]);
            infoModel.状态 = DBTool.ToString(dt.Rows[0]["状态"]);
            infoModel.起始日期 = DBTool.ToDateString(dt.Rows[0]["起始日期"],"yyyy-MM-dd HH:mm:ss");
            infoModel.结束日期 = DBTool.ToDateString(dt.Rows[0]["结束日期"], "yyyy-MM-dd HH:mm:ss");
            infoModel.确认人名称 = DBTool.ToString(dt.Rows[0]["确认人名称"]);
            infoModel.确认时间 = DBTool.ToDateString(dt.Rows[0]["确认时间"]);
            model.reportInfo = infoModel;

            // The left join adds 站点名称 from the station table, so a detail row whose sensor has no
            // station still appears, with that field converted from null by DBTool.ToString.
            sql = string.Format(@"select t.*,t2.站点名称 from dbo.公司周报表详情 t
                                left join dbo.燃气站点对应表 t2 on t.传感器 = t2.传感器
                                where t.报表ID = {0}", DBTool.ToInt(id));
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A header with no detail rows also fails with 3001, and the header already read is
            // discarded.
            if (dt == null || dt.Rows.Count < 1) 
            {
                statusCode = "3001"; errMsg = "EX3001：查询周报表详细数据失败"; return null; 
            }
            foreach (DataRow row in dt.Rows)
            {
                WeekGasReportDataModel dataModel = new WeekGasReportDataModel();
                dataModel.ID = DBTool.ToString(row["ID"]);
                dataModel.报表ID = DBTool.ToString(row["报表ID"]);
                dataModel.本期PV = DBTool.ToString(row["本期PV"]);
                dataModel.上期PV = DBTool.ToString(row["上期PV"]);
                dataModel.本期新表PV = DBTool.ToString(row["本期新表PV"]);
                dataModel.上期新表PV = DBTool.ToString(row["上期新表PV"]);
                dataModel.站点名称 = DBTool.ToString(row["站点名称"]);
                dataModel.传感器 = DBTool.ToString(row["传感器"]);
                dataModel.总计 = DBTool.ToString(row["总计"]);
                dataModel.备注 = DBTool.ToString(row["备注"]);
                model.dataList.Add(dataModel);
            }
            return model;
        }

        /// <summary>
        /// A state of "1" confirms the report; any other value, null included, is stored as "不同意".
        /// The confirmer name and the current time are written as well, and the call fails when no
        /// row has that ID.
        /// </summary>
        public int EditWeekGasState(string id, string state, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int code = 0;
            string sql = "";
            string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            string nowTime = DBTool.GetNowTime();
            if (state == "1") { state = "已确认"; }
            else { state = "不同意"; }
            sql = String.Format(@"update 公司周报表记录 set 状态 = '{0}', 确认人名称 = '{1}', 确认时间 = '{2}' where ID = {3}", state, EscapeSqlLiteral(userName), nowTime, DBTool.ToInt(id));
            code = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (code < 1 || errMsg != "") 
            {
                statusCode = "4001"; errMsg = "EX4001：更新周报表状态失败";return 0;
            }
            return code;
        }
    }
}
