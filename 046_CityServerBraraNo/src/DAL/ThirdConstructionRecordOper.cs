/*
 * Builds and runs SQL for the third-party construction supervision ledger. One method returns a
 * filtered, optionally paged list of records; the other exports the same kind of filtered rows
 * through ExportOper.Export2Excel. Both start from the supervision table, left-joined to the
 * work-order flow-status table and the construction event table, then append filter clauses.
 * String values in those clauses pass through EscapeSql, and any sort field is first reduced by
 * SafeColumnName. The list query is then wrapped, joined to the event configuration table,
 * counted, paged and mapped row by row into ThirdConstructionRecordNew objects.
 */
using CityServer.BraraNo.Model;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.BraraNo.DAL
{
    public class ThirdConstructionRecordOper
    {
        #region 获取第三方施工监管记录台账
        /// <summary>
        /// totalNum comes from the filtered but unpaged query, so it counts every match rather than
        /// the rows of one page. On success statusCode is "0000" and errMsg is empty. When the main
        /// query fails, the method returns null with statusCode "1004".
        /// </summary>
        public List<ThirdConstructionRecordNew> GetThirdConsRecordWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string userId, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo, string station, out int totalNum,
            out string statusCode, out string errMsg)
        {
            totalNum = 0;
            string sql = @"select t1.*,t3.事件编号,t3.施工点名称,t3.施工地点,t2.流程名称,t2.事件名称,t3.事件状态,t3.上报站点 from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 where 1=1 ";

            // Station is a substring match, unlike flow name and reporter, which must match
            // exactly.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and t3.上报站点 like '%" + EscapeSql(station) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and t2.流程名称 = '{0}'", EscapeSql(flowName));
            }
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                sql += string.Format(" and t1.上报人 = '{0}'", EscapeSql(reporter)); ;
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo is one search term, matched as a substring against the event number,
                // the construction point name or the construction address. The three tests are
                // parenthesised so the ORs stay inside the surrounding ANDs.
                sql += string.Format(" and (t3.事件编号 like '%{0}%' or t3.施工点名称 like '%{0}%' or t3.施工地点 like '%{0}%')", EscapeSql(eventInfo));
            }
            // The date range applies only when both ends are given; one end alone is ignored.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime();
                DateTime to = new DateTime();
                // A string that TryParse cannot read leaves DateTime.MinValue, so a bad bound
                // widens the range instead of raising an error.
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                // Adding a day makes dateTo inclusive: a dateTo of day D becomes midnight at the
                // start of day D+1, so with the <= test every record from day D passes. The lower
                // bound uses >, so a record stamped exactly at the parsed dateFrom is left out.
                to = to.AddDays(1);
                // The bounds are written with ToString() in the server's current culture, so the
                // database must be able to parse that format.
                sql += string.Format(" and t1.上报时间 > '{0}' and t1.上报时间 <= '{1}'", from.ToString(), to.ToString());
            }


			// When the configuration table lacks the 关联事件 column, empty literals stand in under
			// the same names. The row mapping below can then read 关联事件 and 关联字段集 either way.
			string extTableColumns = "'' as 关联事件,'' as 关联字段集";
			if (Robot.DatabaseHelper.Instance.ExistColumn("工单事件配置表", "关联事件", out errMsg))
			{
				extTableColumns = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
			}
			// The filtered query becomes derived table T and is inner-joined to the configuration
			// table on event name. Records whose event name has no configuration row are dropped
			// from both the count and the list, including those whose left joins gave a null name.
			sql = string.Format(@"select T .*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1", extTableColumns, sql);


			totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            string orderField = SafeColumnName(sortFields);
            // Paging needs a positive page size, a positive page number and a usable sort field;
            // otherwise the whole result is returned unpaged.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(orderField))
            {
                // Example: pageSize 20 and pageNum 3 give beginNum 41 and endNum 61, which
                // GetPagedQuerySql2 receives along with the sort field. Only the exact string
                // "desc" selects descending order.
                int beginNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, orderField, beginNum, endNum, direction == "desc");
            }
            // The failure test sees only the errMsg set by this call, because it overwrites
            // whatever ExistColumn or GetRecordCount reported.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取第三方施工监管记录列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<ThirdConstructionRecordNew> lstResult = new List<ThirdConstructionRecordNew>();
            foreach (DataRow dr in dt.Rows)
            {
                ThirdConstructionRecordNew thirdConsRec = new ThirdConstructionRecordNew();
                thirdConsRec.ID = DBTool.ToInt(dr["ID"]);
                thirdConsRec.EventCode = DBTool.ToString(dr["事件编号"]);
                thirdConsRec.FlowName = DBTool.ToString(dr["流程名称"]);
                thirdConsRec.ConstructionPlace = DBTool.ToString(dr["施工点名称"]);
                thirdConsRec.ConstructionAddr = DBTool.ToString(dr["施工地点"]);
                thirdConsRec.Progress = DBTool.ToString(dr["施工进度"]);
                thirdConsRec.Distance = DBTool.ToString(dr["施工点与管道距离"]);
                thirdConsRec.Trend = DBTool.ToString(dr["施工动态"]);
                thirdConsRec.Reporter = DBTool.ToString(dr["上报人"]);
                thirdConsRec.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                // The configuration columns are read with ToString() directly rather than through
                // DBTool, so a DBNull becomes an empty string through DBNull.ToString().
                thirdConsRec.BizCode = dr["业务编码"].ToString();
                thirdConsRec.EventName = DBTool.ToString(dr["事件名称"]);
                thirdConsRec.EventState = DBTool.ToString(dr["事件状态"]);

                thirdConsRec.BusinessType = dr["业务类型"].ToString();
                thirdConsRec.EventMainTable = dr["事件主表"].ToString();
                thirdConsRec.FieldGroup = dr["字段集"].ToString();
                thirdConsRec.SummaryField = dr["摘要字段"].ToString();
                thirdConsRec.IsCreate = dr["是否发起"].ToString();
                thirdConsRec.IsReport = dr["是否上报"].ToString();

				thirdConsRec.RelateEvents = DBTool.ToString(dr["关联事件"]);
				thirdConsRec.RelateFields = DBTool.ToString(dr["关联字段集"]);
				thirdConsRec.Picture = DBTool.ToString(dr["现场照片"]);
				thirdConsRec.station = DBTool.ToString(dr["上报站点"]);
                // Trim removes only leading and trailing commas; for example ",A,B," becomes
                // "A,B", and inner commas stay.
                thirdConsRec.station = thirdConsRec.station.Trim(',');
                lstResult.Add(thirdConsRec);
            }
            statusCode = "0000";
            errMsg = "";
            return lstResult;
        }
        #endregion

        #region 导出第三方施工监管记录
        /// <summary>
        /// Returns whatever Export2Excel returns for the built table, titled 第三方施工监管记录台账, with
        /// statusCode and errMsg taken from that call. Unlike the list method, it does not join
        /// rows to the configuration table and neither counts nor pages them.
        /// </summary>
        public string ExportThirdConsRecord(string sortFields, string direction, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo,string station, out string statusCode,
            out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string sql = @"select t3.事件编号,t2.流程名称,t3.上报站点 as 站点,t3.施工点名称,t3.施工地点,t1.施工进度,t1.施工点与管道距离,t1.施工动态,t1.上报人,t1.上报时间 from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and t2.流程名称 = '{0}'", EscapeSql(flowName));
            }
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                sql += string.Format(" and t1.上报人 = '{0}'", EscapeSql(reporter)); ;
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql += string.Format(" and (t3.事件编号 like '%{0}%' or t3.施工点名称 like '%{0}%' or t3.施工地点 like '%{0}%')", EscapeSql(eventInfo));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and t3.上报站点 like '%" + EscapeSql(station) + "%'";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime();
                DateTime to = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and t1.上报时间 > '{0}' and t1.上报时间 <= '{1}'", from.ToString(), to.ToString());
            }

            // Here direction "1" means descending and any other value, null included, means
            // ascending, unlike the list method, which looks for "desc".
            direction = direction == "1" ? "desc" : "asc";
            // A column of the supervision table (such as ID or 上报时间, which the joined tables
            // also hold) is qualified with t1, any other with t3 (the event table).
            // With no sort field the rows are left unordered.
            string orderField = SafeColumnName(sortFields);
            if (!string.IsNullOrWhiteSpace(orderField))
            {
                string alias = DatabaseHelper.Instance.ExistColumn("第三方施工监管表", orderField, out errMsg) ? "t1." : "t3.";
                sql += " order by " + alias + orderField + " " + direction;
            }
            // ExecuteDataTable runs first and sets errMsg, which Export2Excel's own out parameter
            // then replaces.
            return ExportOper.Export2Excel(DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg), "第三方施工监管记录台账", out statusCode, out errMsg, null);
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted literal it is placed in;
        /// for example a'b becomes a''b. Null comes back as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only letters, digits and underscores, so a sort field can name a single identifier
        /// only. char.IsLetterOrDigit accepts CJK characters, so 上报时间 passes unchanged, while "ID
        /// desc" becomes "IDdesc". Null or empty input is returned as is, and both callers treat
        /// that as no sort.
        /// </summary>
        private static string SafeColumnName(string column)
        {
            if (string.IsNullOrEmpty(column))
            {
                return column;
            }
            return new string(column.Where(ch => char.IsLetterOrDigit(ch) || ch == '_').ToArray());
        }
    }
}
