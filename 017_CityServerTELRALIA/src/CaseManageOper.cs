/*
 * Builds leak-event statistics for report screens and imports historical leak events from Excel.
 * Several statistics methods choose the hidden-leak or visible-leak event table from the flow
 * name. They query processed, non-deleted rows through DataBaseHelper, then either count and sum
 * them in memory with DataTable.Select or return SQL aggregates serialized as JSON. Results go
 * back through statusCode and errMsg out parameters, set to "0000" and empty at the start and
 * changed to a code such as "1001" when a query fails. The import path resolves a file inside the
 * upload folder and reads its sheets into one DataTable. It checks each header against the field
 * configuration table, then hands the rows one by one to GoToFlow.
 */
using CityServer.TELRALIA.Model;
using CityServer.Lawer;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Robot;
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.TELRALIA
{
    public partial class CaseManageOper
    {
        /// <summary>
        /// Doubles single quotes so that a value can sit inside a SQL string literal. For example,
        /// O'Neil becomes O''Neil. Null is returned unchanged, and the concatenation then adds
        /// nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only word characters, square brackets and dots, so the result can be spliced in as
        /// a column name. For example, "a b;--" becomes "ab". Null is returned as null.
        /// </summary>
        private static string SqlName(string value)
        {
            return value == null ? null : Regex.Replace(value, @"[^\w\[\]\.]", "");
        }

        /// <summary>
        /// Joins the name onto baseDir by plain concatenation, so baseDir must end with a
        /// separator. The path is normalized, and the result is accepted only when it still starts
        /// with the normalized base directory. Input such as "..\\x" that climbs out of the folder
        /// yields null, and so does any path that makes GetFullPath throw.
        /// </summary>
        private static string ResolveUploadPath(string baseDir, string name)
        {
            try
            {
                string full = Path.GetFullPath(baseDir + name);
                return full.StartsWith(Path.GetFullPath(baseDir), StringComparison.OrdinalIgnoreCase) ? full : null;
            }
            catch
            {
                return null;
            }
        }

        #region 暗漏事件统计
        /// <summary>
        /// Builds one row per excavation month, plus a final totals row. Each row splits into
        /// diameters up to 400 and over 400, and each of those into the four part types, counting
        /// events and summing reduced leakage. The SQL takes the month as characters 6–7 of the
        /// style-120 date, so 2023-05-14 gives "05". It takes the diameter as the integer after the
        /// first two characters, so a value like "XX300" gives 300.
        /// </summary>
        public List<ALMLModal> ALFormList(string company, string year, string flowName,out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<ALMLModal> list = new List<ALMLModal>();
            // The hidden-leak flow name selects the hidden-leak table; any other flow name,
            // including an unknown one, selects the visible-leak table.
            string flag = flowName.Equals("检漏核量暗漏流程") ? "检漏_暗漏事件表" : "检漏_明漏事件表";
            string sql = "select SUBSTRING(convert(char(7), 开挖时间, 120), 6, 2) as 月份," +
                        "convert(int, SUBSTRING(管径, 3,LEN(管径))) 管径," +
                        "部位,convert(varchar, 降低漏失量,128) 降低漏失量 from " + flag +
                        " where (是否删除 = 0 or 是否删除 is null) and 事件状态 = '已处理'";
            if (!string.IsNullOrWhiteSpace(company))
            {
                sql += " and 分公司 = '" + SqlText(company) + "'";
            }
            if (!string.IsNullOrWhiteSpace(year))
            {
                // Compares the first four characters of the style-120 date, that is the year,
                // against the given year.
                sql += " and convert(char(4), 开挖时间, 120) = '" + SqlText(year) + "'";
            }
            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                errMsg = "报表统计查询失败！" + errMsg;
                return list;
            }
            // Months appear in the order they first occur in the result, not sorted. With no rows,
            // only the totals row is built, and all its counts are zero.
            List<string> monthList = dataTable.AsEnumerable().Select(c => c.Field<string>("月份")).Distinct().ToList();
            monthList.Add("合计");
            foreach (string month in monthList)
            {
                ALMLModal modal = new ALMLModal();
                // Only the label gets the month suffix. The filter on the next lines uses the bare
                // month value, because that is what the 月份 column holds.
                modal.month = month.Equals("合计") ? month : month + "月";
                string[] gjList = { "<=400", ">400" };
                foreach (string gj in gjList)
                {
                    // The totals row drops the month condition, so it aggregates the whole year
                    // for each diameter band.
                    string where = modal.month.Equals("合计") ? " 管径" + gj : " 月份='" + month + "' and 管径" + gj;
                    // The four GetALMLModal calls write their counts and sums into the band object
                    // chosen here. The band totals are then the sum of the four parts.
                    CityServer.TELRALIA.Model.Four modal4 = gj == ">400" ? modal.ThanFour : modal.LessFour;
                    GetALMLModal(dataTable, where, "管体", out modal4.gtlsSum, out modal4.gtSum);
                    GetALMLModal(dataTable, where, "管件", out modal4.gjlsSum, out modal4.gjSum);
                    GetALMLModal(dataTable, where, "连接处", out modal4.ljclsSum, out modal4.ljcSum);
                    GetALMLModal(dataTable, where, "附属设施", out modal4.fslsSum, out modal4.fsSum);
                    // Rows whose part is none of the four listed types are left out of these
                    // totals.
                    modal4.sum = modal4.gtSum + modal4.gjSum + modal4.ljcSum + modal4.fsSum;
                    modal4.lsSum = modal4.gtlsSum + modal4.gjlsSum + modal4.ljclsSum + modal4.fslsSum;
                }
                modal.sum = modal.LessFour.sum + modal.ThanFour.sum;
                modal.lsSum = modal.LessFour.lsSum + modal.ThanFour.lsSum;
                list.Add(modal);
            }
            return list;
        }
        /// <summary>
        /// Appends the part condition to the given filter and counts the matching rows. It sums
        /// their reduced-leakage strings through DBTool.ToFloat, for example "1.5" and "2" give
        /// 3.5. The filter runs twice, once for the count and once for the sum.
        /// </summary>
        public void GetALMLModal(DataTable dt,string where,string bw,out float lsSum,out int sum)
        {
            float ls = 0;
            where = where + " and 部位='" + bw + "'";
            sum = dt.Select(where).Count();
            dt.Select(where).AsEnumerable().Select(c => c.Field<string>("降低漏失量")).ToList().ForEach(l => { ls += DBTool.ToFloat(l); });
            lsSum = ls;
        }

        /// <summary>
        /// Groups visible-leak events by branch company, with a final grand-total row. Each row is
        /// split into diameters up to 450, over 450, and all diameters together. The date filter
        /// applies only when both dates are given; otherwise every processed row is used.
        /// </summary>
        public List<MLMonthModal> MLCompanyByMonth(string startDate,string endDate, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<MLMonthModal> list = new List<MLMonthModal>();
            string sql = "select 分公司,convert(int, SUBSTRING(管径, 3,LEN(管径))) 管径," +
                        "convert(varchar, 降低漏失量,128) 降低漏失量 from 检漏_明漏事件表" +
                        " where (是否删除 = 0 or 是否删除 is null) and 事件状态 = '已处理'";
            if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate))
            {
                // Both bounds are inclusive string comparisons against the excavation time column.
                sql += " and 开挖时间>='" + SqlText(startDate) + "' and 开挖时间<='" + SqlText(endDate) + "'";
            }
            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return list;
            }
            // A null company value would be kept as a distinct entry here.
            List<string> companyList = dataTable.AsEnumerable().Select(c => c.Field<string>("分公司")).Distinct().ToList();
            companyList.Add("总累计");
            foreach (string company in companyList)
            {
                MLMonthModal modal = new MLMonthModal();
                modal.company = company;
                //450mm及以下
                string[] gjList = { "<=450", ">450", "" };
                foreach (string gj in gjList)
                {
                    // The empty diameter string selects the total band, and GetMLMonthModal then
                    // applies no diameter condition.
                    CityServer.TELRALIA.Model.Five modal5 = gj.Equals("<=450") ? modal.LessFive : (gj.Equals(">450") ? modal.ThanFive : modal.total);
                    // The grand-total row passes an empty company filter, so only the diameter
                    // condition, if any, applies.
                    GetMLMonthModal(dataTable, company == "总累计" ? "" : " 分公司='" + company + "'", gj, out modal5.lsSum, out modal5.sum);
                }
                list.Add(modal);
            }
            return list;
        }
        /// <summary>
        /// Joins the company filter and the diameter condition with "and" only when both are
        /// present. For example, " 分公司='X'" with "&lt;=450" gives " 分公司='X' and 管径&lt;=450". If
        /// both are empty, the filter is empty and Select returns every row.
        /// </summary>
        public void GetMLMonthModal(DataTable dt,string where,string gj,out float lsSum,out int sum)
        {
            float ls = 0;
            if (!string.IsNullOrWhiteSpace(where) && !string.IsNullOrWhiteSpace(gj))
            {
                where = where + " and";
            }
            if (!string.IsNullOrWhiteSpace(gj))
            {
                where = where + " 管径" + gj;
            }
            sum = dt.Select(where).Count();
            dt.Select(where).AsEnumerable().Select(c => c.Field<string>("降低漏失量")).ToList().ForEach(l => { ls += DBTool.ToFloat(l); });
            lsSum = ls;
        }
        /// <summary>
        /// Compares hidden-leak results per detection company between two date ranges. It returns
        /// each year's count and derived leakage values, plus their difference. A range that is
        /// missing either date is not filtered, so that side covers all processed rows.
        /// </summary>
        public List<ALYearModal> ALLeakByYear(string startDate,string endDate,string lastStartDate,string lastEndDate, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<ALYearModal> list = new List<ALYearModal>();
            string sql = "select 检漏公司,convert(varchar, 降低漏失量,128) 降低漏失量 from 检漏_暗漏事件表" +
                        " where (是否删除 = 0 or 是否删除 is null) and 事件状态 = '已处理'";
            string whereThisYear = sql;
            string whereLastYear = sql;
            if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate))
            {
                whereThisYear = sql + " and 开挖时间>='" + SqlText(startDate) + "' and 开挖时间<='" + SqlText(endDate) + "'";

            }
            if (!string.IsNullOrWhiteSpace(lastStartDate) && !string.IsNullOrWhiteSpace(lastEndDate))
            {
                whereLastYear = sql + " and 开挖时间>='" + SqlText(lastStartDate) + "' and 开挖时间<='" + SqlText(lastEndDate) + "'";
            }
            // Each query holds the rows for its own date range, or all rows when that range is not
            // given. The grouping below runs on both tables the same way.
            DataTable thisYearTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(whereThisYear, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return list;
            }
            DataTable lastYearTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(whereLastYear, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return list;
            }
            List<string> companyList = new List<string>();
            // Only outside detection companies are listed by name here. Names containing the
            // branch-company marker are left out, as are nulls. Those rows are covered by the
            // summary rows added below.
            lastYearTable.AsEnumerable().Select(c => c.Field<string>("检漏公司")).Distinct().ToList().ForEach(l => { if(l != null && l.IndexOf("分公司") < 0) { companyList.Add(l); } });
            thisYearTable.AsEnumerable().Select(c => c.Field<string>("检漏公司")).Distinct().ToList().ForEach(l => { if(l != null && l.IndexOf("分公司") < 0) { companyList.Add(l); } });
            // Companies seen in either year are merged, so a company present in only one year
            // still gets a row, with zeros for the other year.
            companyList = companyList.Distinct().ToList();
            // The three summary rows must be added after Distinct. Their exact names are matched
            // in GetALYearModal to choose the filter.
            companyList.Add("各外协检漏公司合计");
            companyList.Add("各分公司自检合计");
            companyList.Add("总计");
            foreach (string company in companyList)
            {
                ALYearModal modal = new ALYearModal();
                modal.company = company;
                GetALYearModal(out modal.lastYearSum, lastYearTable, company);
                GetALYearModal(out modal.thisYearSum, thisYearTable, company);
                // Each gap is this year minus last year, so a decline shows as a negative value.
                modal.gapSum.sum = modal.thisYearSum.sum - modal.lastYearSum.sum;
                modal.gapSum.lsSum = modal.thisYearSum.lsSum - modal.lastYearSum.lsSum;
                modal.gapSum.nineLsSum = modal.thisYearSum.nineLsSum - modal.lastYearSum.nineLsSum;
                list.Add(modal);
            }
            return list;
        }

        /// <summary>
        /// Chooses the filter from the company label. The outside-companies total uses names not
        /// containing the branch marker, and the self-check total uses names containing it. The
        /// grand total uses an empty filter, meaning all rows, and any other label matches the
        /// company exactly. lsSum is the raw sum divided by 24 and nineLsSum is the raw sum times
        /// 90, each rounded to two places; a raw sum of 48 gives 2 and 4320.
        /// </summary>
        public void GetALYearModal(out CityServer.TELRALIA.Model.YearSum modal,DataTable dt,string company)
        {
            modal = new CityServer.TELRALIA.Model.YearSum();
            string where = "";
            float lsSum = 0;
            if (company.Equals("各外协检漏公司合计"))
            {
                where = " 检漏公司 not like '%分公司%'";
            }
            else if (company.Equals("各分公司自检合计"))
            {
                where = " 检漏公司 like '%分公司%'";
            }
            else if (!company.Equals("总计"))
            {
                where = " 检漏公司 = '" + company + "'";
            }
            modal.sum = dt.Select(where).Count();
            dt.Select(where).AsEnumerable().Select(c => c.Field<string>("降低漏失量")).ToList().ForEach(l => { lsSum += DBTool.ToFloat(l); });
            modal.lsSum = DBTool.ToFloat(Math.Round((lsSum / 24), 2));
            modal.nineLsSum = DBTool.ToFloat(Math.Round((lsSum * 90), 2));
        }

        /// <summary>
        /// Groups one year of events by the column named in field and returns a JSON array. Each
        /// element maps a company to a JSON string holding the reduced-leakage sum and the event
        /// count. The inner object is serialized first, so the values are strings holding JSON, not
        /// nested objects. On query failure the result is an empty array, "[]".
        /// </summary>
        public string GetLeakageByCompany(string year,string flowName,string field,out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<JObject> comLsList = new List<JObject>();
            string flag = flowName.Equals("检漏核量暗漏流程") ? "检漏_暗漏事件表" : "检漏_明漏事件表";
            // The same cleaned name serves both as the selected column and as the group-by column,
            // so the two always agree.
            string safeField = SqlName(field);
            string sql = "select " + safeField + " 公司,sum (CONVERT( float,降低漏失量)) 降低漏失量,count(*) 数量 from " + flag + " where (是否删除 = 0 or 是否删除 is null) and 事件状态 = '已处理' " +
                        " and 开挖时间>='" + SqlText(year) + "-01-01' and 开挖时间<='" + SqlText(year) + "-12-31' group by " + safeField;
            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return JsonConvert.SerializeObject(comLsList);
            }
            foreach(DataRow row in dataTable.Rows)
            {
                JObject comJb = new JObject();
                JObject data = new JObject();
                data["降低漏失量"] = DBTool.ToString((row["降低漏失量"]));
                data["数量"] = DBTool.ToString((row["数量"]));
                comJb[DBTool.ToString((row["公司"]))] = JsonConvert.SerializeObject(data);
                comLsList.Add(comJb);
            }

            return JsonConvert.SerializeObject(comLsList);
        }

        /// <summary>
        /// Returns a JSON array of property breakdowns for one year. For the hidden-leak table it
        /// first adds event counts and leakage sums in five diameter bands. Then, for either table,
        /// it adds sums grouped by handling method, cause and part. Each breakdown is stored as a
        /// serialized string under its label. On failure it returns an empty string, with code
        /// "1001" for the diameter query and "1002" for a property query.
        /// </summary>
        public string GetLeakageByProps(string year,string flowName,out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            string flag = flowName.Equals("检漏核量暗漏流程") ? "检漏_暗漏事件表" : "检漏_明漏事件表";
            string[] propertys = { "处理方式", "分析原因", "部位" };
            List<JObject> result = new List<JObject>();
            if (flag.Equals("检漏_暗漏事件表"))
            {
                JObject gjData = new JObject();
                JObject lsData = new JObject();
                // The bands do not overlap: 100 falls in the first band and 300 in the second. A
                // row with a non-null diameter therefore lands in exactly one band.
                string[] gjWheres = { "管径<= 100", "管径>100 and 管径<=300", "管径>300 and 管径<=500", "管径>500 and 管径<=800", "管径>800" };
                DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select convert(int, SUBSTRING(管径, 3,LEN(管径))) 管径,"+
                    " convert(varchar, 降低漏失量,128) 降低漏失量 from " + flag + " where (是否删除 = 0 or 是否删除 is null) and 事件状态 = '已处理' and 开挖时间>='" + SqlText(year) + "-01-01' and 开挖时间<='" + SqlText(year) + "-12-31'", out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1001";
                    return "";
                }
                List<JObject> gjList = new List<JObject>(), lsList = new List<JObject>();
                foreach (string gjWhere in gjWheres)
                {
                    float ls = 0;
                    JObject gjObject = new JObject(), lsObject = new JObject();
                    // The band expression itself is used as the JSON key, so clients see the
                    // condition text as the label.
                    gjObject[gjWhere] = dataTable.Select(" " + gjWhere).Count();
                    dataTable.Select(" " + gjWhere).AsEnumerable().Select(c => c.Field<string>("降低漏失量")).ToList().ForEach(l =>
                    {
                        ls += DBTool.ToFloat(l);
                    });
                    lsObject[gjWhere] = ls;
                    gjList.Add(gjObject);
                    lsList.Add(lsObject);
                }
                gjData["管径漏点数"] = JsonConvert.SerializeObject(gjList);
                lsData["管径漏损量"] = JsonConvert.SerializeObject(lsList);
                result.Add(gjData);
                result.Add(lsData);
            }            
            foreach (string property in propertys)
            {
                JObject data = new JObject();
                // The property name comes from the fixed array, so the grouped column is always
                // one of the three listed.
                DataTable table = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select " + property + " 属性结果,sum (CONVERT(FLOAT,降低漏失量)) 降低漏失量 from " + flag + " where (是否删除 = 0 or 是否删除 is null) and 事件状态 = '已处理' and 开挖时间>='" + SqlText(year) + "-01-01' and 开挖时间<='" + SqlText(year) + "-12-31' group by " + property, out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1002";
                    return "";
                }
                List<JObject> list = new List<JObject>();
                foreach(DataRow row in table.Rows)
                {
                    JObject jb = new JObject();
                    jb[DBTool.ToString(row["属性结果"])] = DBTool.ToString(row["降低漏失量"]);
                    list.Add(jb);
                }
                data[property] = JsonConvert.SerializeObject(list);
                result.Add(data);
            }
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// Returns a single summary for one year. It counts rows whose handling method is the
        /// hand-repair value and the false-point value, counts all processed rows, and sums reduced
        /// leakage. The list always holds one element on success and is empty on query failure.
        /// </summary>
        public List<LeakData> GetAllLeakage(string flowName,string year,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string flag = flowName.Equals("检漏核量暗漏流程") ? "检漏_暗漏事件表" : "检漏_明漏事件表";
            List<LeakData> result = new List<LeakData>();
            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select convert(varchar, 降低漏失量,128) 降低漏失量,处理方式 from " + flag + " where 开挖时间>='" + SqlText(year) + "-01-01' and 开挖时间<='" + SqlText(year) + "-12-31' and 事件状态='已处理' and (是否删除 = 0 or 是否删除 is null)", out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return result;
            }
            LeakData data = new LeakData();
            data.sx = dataTable.Select("处理方式 = '手修'").Count();
            data.wd = dataTable.Select("处理方式 = '误点'").Count();
            data.sum = dataTable.Rows.Count;
            float ls = 0;
            dataTable.AsEnumerable().Select(c => c.Field<string>("降低漏失量")).ToList().ForEach(l => { ls += DBTool.ToFloat(l); });
            data.lsSum = ls;
            result.Add(data);
            return result;
        }

        /// <summary>
        /// Produces five cumulative snapshots, each from January 1 up to an end date, with the
        /// dates 14 days apart going backwards. The result is a JSON object keyed by each end date
        /// in yyyy-MM-dd form.
        /// </summary>
        public string GetLeakageBydate(string year,string flowName,out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            string flag = flowName.Equals("检漏核量暗漏流程") ? "检漏_暗漏事件表" : "检漏_明漏事件表";
            DateTime dateTime = DateTime.Now;
            DateTime max;
            // For a past or future year the latest snapshot ends on December 31. For the current
            // year it is pinned to a point derived from the day of the year.
            if (dateTime.Year.ToString() != year)
            {
                max = Convert.ToDateTime(year + "-12-31");
                
            }
            else
            {
                // For the current year, the end date is today minus (day of year mod 15) plus 1.
                // On day 40 that is 40 % 15 = 10, so the end date is 9 days back; on day 45 the
                // remainder is 0, so it is tomorrow.
                int day = dateTime.DayOfYear % 15;
                max = dateTime.AddDays(-day + 1);
            }
            JObject dataAll = new JObject();
            for (int i = 0; i < 5; i++)
            {
                // Snapshot i ends 14·i days before max. If max is early in the year, some end
                // dates fall in the previous year, and their ranges contain no rows.
                string date = max.AddDays(-14*i).ToString("yyyy-MM-dd");
                DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select sum (CONVERT(FLOAT,降低漏失量)) 降低漏失量,count(*) 数量 from " + flag + " where (是否删除 = 0 or 是否删除 is null) and 事件状态 = '已处理' " +
                    " and 开挖时间>='" + SqlText(year) + "-01-01' and 开挖时间<='" + date + "'", out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1001";
                    return "";
                }
                // An aggregate without group by always returns one row, so Rows[0] is present when
                // the query succeeds.
                DataRow row = dataTable.Rows[0];
                JObject data = new JObject();
                data["降低漏失量"] = DBTool.ToString(DBTool.ToFloat(row["降低漏失量"]));
                data["数量"] = DBTool.ToString(row["数量"]);
                dataAll[date] = data;
            }
            return JsonConvert.SerializeObject(dataAll);
        }
        #endregion

        /// <summary>
        /// Imports history rows from an uploaded workbook. It resolves the file, requires two fixed
        /// users to exist, and reads the sheets into one DataTable whose columns are the header
        /// cells. Every header is validated against the field configuration for the hidden or
        /// visible table, and each data row is passed to GoToFlow. The first failure stops the
        /// import; rows already handed to GoToFlow are not undone here.
        /// </summary>
        public CityServer.Lawer.Status ImportHistoryDataByExcel(string filePath,string type)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            // The upload folder sits two directory levels above the application base directory.
            // The trailing separator is what ResolveUploadPath needs to join the name correctly.
            string uploadDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\";
            filePath = ResolveUploadPath(uploadDir, filePath);
            if(filePath == null || !File.Exists(filePath))
            {
                status.statusCode = "1000";
                status.errMsg = "文件不存在";
                return status;
            }
            // Both lookups must return a positive ID. A missing user converts to a value below 1,
            // and the import stops before the file is opened.
            int handlerId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 名称 = '张三'"));
            int faqiId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 名称 = '李四'"));
            if (handlerId < 1 || faqiId < 1)
            {
                status.statusCode = "1000";
                status.errMsg = "获取张三，李四的用户ID失败！";
                return status;
            }
            DataTable dataTable = new DataTable();
            List<string> list = new List<string>();
            try
            {
                #region 导入数据到dataTable
                string ext = Path.GetExtension(filePath);
                // Only the .xls extension uses the HSSF reader. Every other extension, .xlsx
                // included, goes to the XSSF reader.
                if (ext.ToLower() == ".xls")
                {
                    HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                    // The stream is closed after the workbook has been loaded into memory, so the
                    // sheets are read without holding the file open.
                    using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        hssfworkbook = new HSSFWorkbook(stream);
                    }

                    for (int j = 0; j < hssfworkbook.NumberOfSheets; j++)
                    {
                        ISheet sheets = hssfworkbook.GetSheetAt(j);
                        string sheetName = sheets.SheetName;
                        System.Collections.IEnumerator rows = sheets.GetRowEnumerator();
                        HSSFRow headerRow;
                        try
                        {
                            // The first row the enumerator yields is taken as the header. If
                            // reading it throws, the sheet is skipped without adding any columns.
                            rows.MoveNext();
                            headerRow = (HSSFRow)rows.Current;
                        }
                        catch { continue; }
                        // The column count comes from the sheet's first physical row and bounds
                        // both header reading and data reading for this sheet.
                        int cellCount = sheets.GetRow(0).LastCellNum;
                        for (int j2 = 0; j2 < cellCount; j2++)
                        {
                            string trimCel = headerRow.GetCell(j2).ToString().Trim(' ');
                            // Columns from all sheets collect in one DataTable. A header that
                            // repeats within a sheet, or in a later sheet, aborts the import as a
                            // duplicate.
                            if (!dataTable.Columns.Contains(trimCel))
                            {
                                dataTable.Columns.Add(trimCel);
                                list.Add(trimCel);
                                string errMsg2 = CheckCloumn(trimCel, type);
                                if (!string.IsNullOrWhiteSpace(errMsg2))
                                {
                                    status.statusCode = "1000";
                                    status.errMsg = errMsg2;
                                    return status;
                                }
                            }
                            else
                            {
                                status.statusCode = "1000";
                                status.errMsg = "存在重名的列头，请检查！";
                                return status;
                            }
                        }
                        while (rows.MoveNext())
                        {
                            HSSFRow row = (HSSFRow)rows.Current;
                            DataRow dataRow = dataTable.NewRow();
                            // Each sheet's values fill the columns just added for that sheet. For
                            // example, if sheet one added 3 columns and sheet two adds 2,
                            // Columns.Count is 5 and writing starts at index 3.
                            int k = dataTable.Columns.Count - cellCount;
                            int nullNum = 0;
                            for (int r = 0; r < cellCount; r++)
                            {
                                NPOI.SS.UserModel.ICell cell = row.GetCell(r);
                                dataRow[k] = DBTool.ToString(cell);
                                k++;
                                if (string.IsNullOrEmpty(DBTool.ToString(cell)))
                                {
                                    nullNum += 1;
                                }
                            }
                            // A row is kept unless every cell in range is empty, so trailing blank
                            // rows do not turn into flows.
                            if (nullNum != cellCount)
                            {
                                dataTable.Rows.Add(dataRow);
                            }
                        }
                    }                                   
                }
                else
                {
                    XSSFWorkbook hssfworkbook = new XSSFWorkbook();
                    using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        hssfworkbook = new XSSFWorkbook(stream);
                    }
                    for (int j = 0; j < hssfworkbook.NumberOfSheets; j++)
                    {
                        ISheet sheets = hssfworkbook.GetSheetAt(j);
                        string sheetName = sheets.SheetName;
                        //获取excel的第一行标题
                        System.Collections.IEnumerator rows = sheets.GetRowEnumerator();
                        XSSFRow headerRow;
                        try
                        {
                            rows.MoveNext();
                            headerRow = (XSSFRow)rows.Current;
                        }
                        catch { continue; }
                        int cellCount = 0;
                        cellCount = sheets.GetRow(0).LastCellNum;
                        //循环第一行，将excel的列头作为datatable的列头保存到datatable
                        for (int j2 = 0; j2 < cellCount; j2++)
                        {
                            string trimCel = headerRow.GetCell(j2).ToString().Trim(' ');
                            // Unlike the .xls branch, the header is recorded before the duplicate
                            // check. Because a duplicate aborts the import anyway, both branches
                            // pass the same list to GoToFlow.
                            list.Add(trimCel);
                            if (!dataTable.Columns.Contains(trimCel))
                            {
                                dataTable.Columns.Add(trimCel);
                                string errMsg2 = CheckCloumn(trimCel, type);
                                if (!string.IsNullOrWhiteSpace(errMsg2))
                                {
                                    status.statusCode = "1000";
                                    status.errMsg = errMsg2;
                                    return status;
                                }
                            }
                            else
                            {
                                status.statusCode = "1000";
                                status.errMsg = "存在重名的列头，请检查！";
                                return status;
                            }
                        }
                        while (rows.MoveNext())
                        {
                            XSSFRow row = (XSSFRow)rows.Current;
                            DataRow dataRow = dataTable.NewRow();
                            int k = dataTable.Columns.Count - cellCount;
                            int nullNum = 0;
                            for (int r = 0; r < cellCount; r++)
                            {
                                NPOI.SS.UserModel.ICell cell = row.GetCell(r);
                                dataRow[k] = DBTool.ToString(cell);
                                k++;
                                if (string.IsNullOrEmpty(DBTool.ToString(cell)))
                                {
                                    nullNum += 1;
                                }
                            }
                            if (nullNum != cellCount)
                            {
                                dataTable.Rows.Add(dataRow);
                            }
                        }
                    }
                } 

                // A workbook with headers but no non-blank data rows also ends here.
                if(dataTable == null || dataTable.Rows.Count < 1)
                {
                    status.statusCode = "1000";
                    status.errMsg = "获取数据失败！";
                    return status;
                }
                foreach (DataRow row in dataTable.Rows)
                {
                    // The header list is passed along with each row, in sheet and column order, so
                    // GoToFlow sees the imported field names.
                    string error = GoToFlow(row, list, type);
                    if(!string.IsNullOrWhiteSpace(error))
                    {
                        status.statusCode = "1000";
                        status.errMsg = "创建流程失败，错误信息为:" + error;
                        return status;
                    }
                }
                #endregion
            }
            catch(Exception ex)
            {
                status.statusCode = "1000";
                status.errMsg = "程序异常：" + ex.Message;
            }           
            return status;
        }

        /// <summary>
        /// Picks the visible-leak table only for the type "明漏", and the hidden-leak table for any
        /// other type. It then counts rows in the field configuration table for that table and
        /// column name. No match returns a message naming the field and the table; a match returns
        /// an empty string.
        /// </summary>
        public string CheckCloumn(string name,string type)
        {
            string errMsg = "";
            string flag = "检漏_暗漏事件表";
            if (type == "明漏")
            {
                flag = "检漏_明漏事件表";
            }
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from 工单表字段配置表 where 表名 = '"+ flag + "' and  字段名 = '" + SqlText(name) + "'")) < 1)
            {
                errMsg = "【" + name + "】字段不属于【"+flag+"】请修改后重新导入！";
            }
            return errMsg;
        }
    }
}
