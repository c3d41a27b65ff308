/*
 * Serves the project-management screens with paged lists, counts and Excel exports of yearly
 * plans, finance plan tables, project events, work-order overviews and maintenance tasks, and with
 * an Excel import that posts plan rows as workflow events. Every query is assembled as SQL text:
 * string values pass through SqlSafe, and comma lists are split into IN lists. The paged readers
 * all follow one order: build the filtered statement, count it with GetRecordCount, wrap it with
 * GetPagedQuerySql2 only when page size, page number and sort fields are all given, then map the
 * rows to models. The event and overview lists are driven by configuration tables such as 工单事件配置表,
 * which name each event's main table and summary fields, so their SQL builders run a configuration
 * query first and then union one branch per configured table. Results come back as the return
 * value plus the statusCode and errMsg out parameters, where "0000" is the success value set at
 * the start of every method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Globalization;
using System.Threading;

using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using System.Xml.Linq;
using Robot;
using TelnoDex;
using Newtonsoft.Json;
using CityWorkFlow.Module;
using System.Xml.XPath;
using CitySupport;
using System.Xml.Serialization;

namespace ObreRel
{
    /// <summary>
    /// Holds no fields; each method builds its own SQL and goes through the DatabaseHelper.Instance
    /// singleton, so one instance can serve any number of calls.
    /// </summary>
    public class ProjectManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string SqlSafe(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal, e.g. O'K
            // becomes O''K. Null passes through as null, which string.Format then renders as empty
            // text.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 年度计划

        /// <summary>
        /// 分页获取工程年度计划信息
        /// </summary>
        /// <param name="pageSize">页面记录数</param>
        /// <param name="pageNum">当前第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="eventInfo">查询事件信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<YearProjectModel> GetYearProjectWithPaging(int pageSize, int pageNum,
            string sortFields, string direction, string eventInfo, string dateFrom, string dateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // The out values are set before any work so that every return path, including the
            // early failure returns, leaves them defined.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<YearProjectModel> modelList = new List<YearProjectModel>();         

            // where 1=1 lets each optional filter below be appended in the same " and ..." form,
            // whichever filters are present.
            string sql = @"SELECT ID,工程编号,建设单位,项目名称,责任单位,项目分类,项目性质,用地面积,项目位置,资金来源,总投资,计划开工时间,计划竣工时间,事件编号,建设内容
                            FROM 工程计划事件表 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // One keyword is matched as a substring against five columns at once, and a hit in
                // any of them keeps the row; the keyword is trimmed first, so surrounding spaces
                // do not take part in the match.
                sql += string.Format(" and (工程编号 like '%{0}%' or 项目名称 like '%{0}%' or 项目性质 like '%{0}%' or 项目分类 like '%{0}%' or 项目位置 like '%{0}%')", SqlSafe(eventInfo.Trim()));
            }
            // The date filter applies only when both bounds are given; a single bound is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                // DateTime.TryParse replaces the DateTime.Now start value even when it fails,
                // leaving DateTime.MinValue for unparsable text.
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                // Adding one day and comparing with < makes the end day inclusive: for an end date
                // D, a start at 17:30 on D is still before midnight of D+1 and matches.
                dtTo = dtTo.AddDays(1);

                // DateTime.ToString() follows the current thread culture, so the text of both
                // literals, and whether the server reads them as intended, depends on that
                // culture.
                sql += string.Format(" and 计划开工时间 >= '{0}' and 计划开工时间 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // The count above runs on the unpaged statement, so totalNum covers all matches;
            // paging is applied only when page size, page number and sort fields are all present,
            // and otherwise every matching row is read.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds of the requested page: pageSize 20 and pageNum 3 give startNum 41 and
                // endNum 61, one past row 60, the last row of that page.
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;

                // Only the exact text "desc" asks for descending order; "DESC", null or anything
                // else is passed as ascending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null table or any error text ends the call with "1004", a null list and a fixed
            // message that replaces the database's own error text.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                YearProjectModel newModel = new YearProjectModel();
                // Convert.ToInt64 throws on a DBNull ID, while every other column goes through
                // ToString, where DBNull becomes empty text.
                newModel.ID = Convert.ToInt64(dt.Rows[i]["ID"]);
                newModel.ProjectName = dt.Rows[i]["项目名称"].ToString();
                newModel.ProjectCode = dt.Rows[i]["工程编号"].ToString();
                newModel.ProjectStation = dt.Rows[i]["项目位置"].ToString();
                newModel.AllInvest = dt.Rows[i]["总投资"].ToString();
                newModel.ProjectClass = dt.Rows[i]["项目分类"].ToString();
                newModel.ProjectProperty = dt.Rows[i]["项目性质"].ToString();
                newModel.BulidUnit = dt.Rows[i]["建设单位"].ToString();
                newModel.BlameUnit= dt.Rows[i]["责任单位"].ToString();
                newModel.InvestSource = dt.Rows[i]["资金来源"].ToString();
                newModel.UseArea = dt.Rows[i]["用地面积"].ToString();
                newModel.EventCode = dt.Rows[i]["事件编号"].ToString();
                newModel.ProjectContent = dt.Rows[i]["建设内容"].ToString();
                // The plan dates reach the model as the column's ToString text, so their format
                // follows the current culture rather than a fixed pattern.
                newModel.PlanStartTime = dt.Rows[i]["计划开工时间"].ToString();
                newModel.PlanEndTime = dt.Rows[i]["计划竣工时间"].ToString();

                modelList.Add(newModel);
            }

            statusCode = "0000";
            errMsg = "";
            return modelList;
        }

        /// <summary>
        /// 导出工程年度计划比对表
        /// </summary>
        /// <param name="eventState">月度计划状态</param>
        /// <param name="eventInfo">项目名称、项目编号、项目负责人</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="choseData">选择的数据</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<string> ExportYearProjectInfo(
            string eventState, string eventInfo, string dateFrom, string dateTo, string choseData,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<string> itemInfos = new List<string>();
            // The selected columns are exactly what ends up in checkedTable, which is handed whole
            // to Export2Excel, so adding or renaming a column here changes the exported sheet.
            string sql = @"SELECT 工程编号,建设单位,项目名称,责任单位,项目分类,计划状态,项目性质,建筑面积,用地面积,计划开始时间,计划竣工时间,项目位置,用地类型,建设内容,资金来源,总投资,
                            去年投资,本年投资,明年投资,更多投资,一季度投资,二季度投资,三季度投资,四季度投资,出让开竣工时间,督办部门,督办人,落实单位,负责人,电话,招商,土地转让,项目核准备案时间,
                            勘查设计招标,修详规,用地规证,建设方案,建设规证,投资计划,施工招标,施工证办理,施工进度,规划验收,竣工验收,竣工验收备案,档案验收,本月完成投资,本年累计完成投资,土地费调剂,自开工累计完成
                            FROM 工程年度计划 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // Plan state is an exact match, unlike the substring keyword filter that follows.
                sql += string.Format(" and 计划状态 = '{0}'", SqlSafe(eventState));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql += string.Format(" and (工程编号 like '%{0}%' or 项目名称 like '%{0}%' or 项目性质 like '%{0}%' or 项目分类 like '%{0}%' or 项目位置 like '%{0}%')", SqlSafe(eventInfo.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and 计划开始时间 >= '{0}' and 计划开始时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            // When rows were chosen, the export is limited to those project codes and only then
            // sorted by 计划开始时间; without a selection no order by is added.
            if (!string.IsNullOrWhiteSpace(choseData))
            {
                // Each entry is trimmed of spaces and then of single quotes before being
                // re-quoted, so " a,'b' " becomes in ('a','b'); an empty entry left by a stray
                // comma becomes ''.
                string[] checkData = choseData.Split(',');

                sql += string.Format(" and 工程编号 in ({0}) order by 计划开始时间",
                    string.Join(",", checkData.Select(a => string.Format("'{0}'", SqlSafe(a.Trim().Trim('\''))))));
            }
            DataTable checkedTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // On a query failure the database's error text stays in errMsg and an empty list comes
            // back with "1004".
            if (checkedTable == null || errMsg != "")
            {
                statusCode = "1004";
                return itemInfos;
            }

            // Export2Excel writes statusCode and errMsg itself, and its returned path becomes the
            // only entry of the list.
            string filePath = Robot.ExportOper.Export2Excel(checkedTable, "年度计划表信息", out statusCode, out errMsg);
            itemInfos.Add(filePath);

            return itemInfos;
        }

        /// <summary>
        /// 删除工程年度计划
        /// </summary>
        /// <param name="ID">被删除年度计划的ID</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<string> DeleteYearProjectInfo(
            int ID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<string> itemInfos = new List<string>();
            // The integer ID is formatted into the statement as a number, so it needs no quoting.
            string sql = string.Format(@"delete from dbo.工程年度计划 where ID = {0}", ID);
            int effectNum = DatabaseHelper.Instance.ExecuteNonQuery(sql);

            return itemInfos;
        }


        #endregion


        #region 财务监管

        /// <summary>
        /// 分页获取资金收入计划数据
        /// </summary>
        /// <param name="pageSize">页面记录数</param>
        /// <param name="pageNum">当前第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">查询编号、项目名称、合同名称等信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<MoneyIncomeModel> GetMoneyIncomeWithPaging(int pageSize, int pageNum,
            string sortFields, string direction, string info, string dateFrom, string dateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<MoneyIncomeModel> modelList = new List<MoneyIncomeModel>();

            // SELECT * ties the mapping below to the table layout: a column named there but absent
            // from 资金收入计划明细表 makes the DataRow indexer throw an ArgumentException.
            string sql = @"SELECT * FROM dbo.资金收入计划明细表 where 1=1 ";
                         
            if (!string.IsNullOrWhiteSpace(info))
            {
                // The keyword is searched as a substring in 编号, 项目名称, 合同名称 and 合同编号; any hit keeps
                // the row.
                sql += string.Format(" and (编号 like '%{0}%' or 项目名称 like '%{0}%' or 合同名称 like '%{0}%' or 合同编号 like '%{0}%')", SqlSafe(info.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                // 日期 is filtered with the same rule as the yearly plan list: both bounds are
                // needed and the end day is inclusive through the added day.
                sql += string.Format(" and 日期 >= '{0}' and 日期 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;

                // The statement is wrapped for paging only after it has been counted, so totalNum
                // still reports all matches.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                MoneyIncomeModel newModel = new MoneyIncomeModel();

                // Every column passes through DBTool.ToString, so the model gets text even for
                // numeric amounts and rates.
                newModel.ID = DBTool.ToString(dr["ID"]);
                newModel.编号 = DBTool.ToString(dr["编号"]);
                newModel.项目名称 = DBTool.ToString(dr["项目名称"]);
                newModel.合同名称 = DBTool.ToString(dr["合同名称"]);
                newModel.合同编号 = DBTool.ToString(dr["合同编号"]);
                newModel.对方单位 = DBTool.ToString(dr["对方单位"]);
                newModel.合同金额 = DBTool.ToString(dr["合同金额"]);
                newModel.本月计划收入 = DBTool.ToString(dr["本月计划收入"]);
                newModel.上月实际收入 = DBTool.ToString(dr["上月实际收入"]);
                newModel.上月计划收入 = DBTool.ToString(dr["上月计划收入"]);
                newModel.上月偏差率 = DBTool.ToString(dr["上月偏差率"]);
                // 日期 alone is rendered with the fixed yyyy-MM-dd pattern, so only the date part
                // reaches the client, whatever the stored time.
                newModel.日期 = DBTool.ToDateString(dr["日期"], "yyyy-MM-dd");
                newModel.备注 = DBTool.ToString(dr["备注"]);

                modelList.Add(newModel);
            }
            statusCode = "0000";
            errMsg = "";
            return modelList;
        }

        /// <summary>
        /// 分页获取资金支出计划数据
        /// </summary>
        /// <param name="pageSize">页面记录数</param>
        /// <param name="pageNum">当前第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">查询编号、项目名称、合同名称等信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<MoneyPayModel> GetMoneyPayWithPaging(int pageSize, int pageNum,
            string sortFields, string direction, string info, string dateFrom, string dateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<MoneyPayModel> modelList = new List<MoneyPayModel>();

            // Same flow as the income list, but reading 资金支出计划明细表, whose rows additionally carry
            // 合同结算金额 and 项目负责人.
            string sql = @"SELECT * FROM dbo.资金支出计划明细表 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(info))
            {
                // The keyword columns are the same four as for income plans, so one search box can
                // serve both lists.
                sql += string.Format(" and (编号 like '%{0}%' or 项目名称 like '%{0}%' or 合同名称 like '%{0}%' or 合同编号 like '%{0}%')", SqlSafe(info.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and 日期 >= '{0}' and 日期 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                MoneyPayModel newModel = new MoneyPayModel();

                newModel.ID = DBTool.ToString(dr["ID"]);
                newModel.编号 = DBTool.ToString(dr["编号"]);
                newModel.项目名称 = DBTool.ToString(dr["项目名称"]);
                newModel.合同名称 = DBTool.ToString(dr["合同名称"]);
                newModel.合同编号 = DBTool.ToString(dr["合同编号"]);
                newModel.对方单位 = DBTool.ToString(dr["对方单位"]);
                newModel.合同金额 = DBTool.ToString(dr["合同金额"]);
                // 合同结算金额 exists only on the payment side; the income model has no matching field.
                newModel.合同结算金额 = DBTool.ToString(dr["合同结算金额"]);
                newModel.本月计划付款 = DBTool.ToString(dr["本月计划付款"]);
                newModel.上月实际付款 = DBTool.ToString(dr["上月实际付款"]);
                newModel.上月计划付款 = DBTool.ToString(dr["上月计划付款"]);
                newModel.上月偏差率 = DBTool.ToString(dr["上月偏差率"]);
                newModel.项目负责人 = DBTool.ToString(dr["项目负责人"]);
                newModel.日期 = DBTool.ToDateString(dr["日期"], "yyyy-MM-dd");
                newModel.备注 = DBTool.ToString(dr["备注"]);

                modelList.Add(newModel);
            }
            statusCode = "0000";
            errMsg = "";
            return modelList;
        }

        /// <summary>
        /// 分页获取科研经费计划数据
        /// </summary>
        /// <param name="pageSize">页面记录数</param>
        /// <param name="pageNum">当前第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">查询编号、项目名称、经费类型等信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ResearchFundModel> GetResearchFundWithPaging(int pageSize, int pageNum,
            string sortFields, string direction, string info, string dateFrom, string dateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<ResearchFundModel> modelList = new List<ResearchFundModel>();

            // Reads 科研经费明细表; the keyword additionally covers 经费类型 instead of contract columns.
            string sql = @"SELECT * FROM dbo.科研经费明细表 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(info))
            {
                // Matches 编号, 项目名称 or 经费类型 as substrings.
                sql += string.Format(" and (编号 like '%{0}%' or 项目名称 like '%{0}%' or 经费类型 like '%{0}%')", SqlSafe(info.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and 日期 >= '{0}' and 日期 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                ResearchFundModel newModel = new ResearchFundModel();

                newModel.ID = DBTool.ToString(dr["ID"]);
                newModel.编号 = DBTool.ToString(dr["编号"]);
                newModel.项目名称 = DBTool.ToString(dr["项目名称"]);
                newModel.项目类别 = DBTool.ToString(dr["项目类别"]);
                // 项目类别 and 经费类型 replace the contract columns of the income and payment lists.
                newModel.经费类型 = DBTool.ToString(dr["经费类型"]);
                newModel.本月计划额 = DBTool.ToString(dr["本月计划额"]);
                newModel.上月发生额 = DBTool.ToString(dr["上月发生额"]);
                newModel.上月计划额 = DBTool.ToString(dr["上月计划额"]);
                newModel.上月偏差率 = DBTool.ToString(dr["上月偏差率"]);
                newModel.项目负责人 = DBTool.ToString(dr["项目负责人"]);
                newModel.日期 = DBTool.ToDateString(dr["日期"], "yyyy-MM-dd");
                newModel.备注 = DBTool.ToString(dr["备注"]);

                modelList.Add(newModel);
            }
            statusCode = "0000";
            errMsg = "";
            return modelList;
        }

        /// <summary>
        /// 分页获取固定无形资产计划数据
        /// </summary>
        /// <param name="pageSize">页面记录数</param>
        /// <param name="pageNum">当前第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">查询资产大类、类别，资产名称等信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<FixedAssetsModel> GetFixedAssetsWithPaging(int pageSize, int pageNum,
            string sortFields, string direction, string info, string dateFrom, string dateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<FixedAssetsModel> modelList = new List<FixedAssetsModel>();

            // Reads 固定无形资产资金计划明细表; its rows have no contract or project columns, only asset
            // classification and the using department.
            string sql = @"SELECT * FROM dbo.固定无形资产资金计划明细表 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(info))
            {
                // The keyword searches the three asset classification columns, 资产大类, 资产类别 and
                // 资产名称.
                sql += string.Format(" and (资产大类 like '%{0}%' or 资产类别 like '%{0}%' or 资产名称 like '%{0}%')", SqlSafe(info.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and 日期 >= '{0}' and 日期 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                FixedAssetsModel newModel = new FixedAssetsModel();

                newModel.ID = DBTool.ToString(dr["ID"]);
                // The three asset columns read here are the same three that the keyword filter
                // searches.
                newModel.资产大类 = DBTool.ToString(dr["资产大类"]);
                newModel.资产类别 = DBTool.ToString(dr["资产类别"]);
                newModel.资产名称 = DBTool.ToString(dr["资产名称"]);
                newModel.使用部门 = DBTool.ToString(dr["使用部门"]);
                newModel.本月计划额 = DBTool.ToString(dr["本月计划额"]);
                newModel.上月发生额 = DBTool.ToString(dr["上月发生额"]);
                newModel.上月计划额 = DBTool.ToString(dr["上月计划额"]);
                newModel.上月偏差率 = DBTool.ToString(dr["上月偏差率"]);
                newModel.日期 = DBTool.ToDateString(dr["日期"], "yyyy-MM-dd");
                newModel.备注 = DBTool.ToString(dr["备注"]);

                modelList.Add(newModel);
            }
            statusCode = "0000";
            errMsg = "";
            return modelList;
        }
        #endregion

        #region 导入工程计划
        /// <summary>
        /// 导入计划管理
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userName"></param>
        /// <param name="filePath"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ImportPlanProjectInfoList(string userID, string userName, string filePath, out string statusCode, out string errMsg)
        {
            // statusCode and errMsg are overwritten by several calls below; their final values
            // come from whichever step ran last.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List<string> dataModelStrList = new List<string>();
            try
            {
                //获取预览上传文件放在服务器绝对目录
                string curDirectory = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                // Uploads are resolved under BufFile\OutFiles\UpLoadFiles below the directory
                // reached by applying Directory.GetParent twice to the application base directory.
                String outfileRoot = "\\BufFile\\OutFiles\\UpLoadFiles\\";

                string outFileAbsolute = curDirectory + outfileRoot;
                // filePath arrives relative to the upload folder and is made absolute by plain
                // concatenation.
                filePath = outFileAbsolute + filePath;//此处需要找本地绝对文件名
                // Path.GetFullPath collapses segments such as ..\, so a name that climbs out of
                // the upload folder, e.g. ..\x.xlsx, no longer starts with the folder's full path
                // and is rejected with "1007" before anything is read.
                if (!Path.GetFullPath(filePath).StartsWith(Path.GetFullPath(outFileAbsolute), StringComparison.OrdinalIgnoreCase))
                {
                    statusCode = "1007";
                    errMsg = "文件路径不合法";
                    return dataModelStrList;
                }
                //加载Excel数据中的内容到DataTable表中
                DataTable dataTable = ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
                // A null table or any error text from the Excel reader stops the import; the
                // reader's message is kept and a suffix is appended.
                if (dataTable == null || errMsg != "")
                {
                    statusCode = "1007";
                    errMsg = errMsg + ",获取excel数据失败";
                    return dataModelStrList;
                }

                //增加“创建人，创建时间”以便表中数据渲染
                if (!dataTable.Columns.Contains("创建人"))
                {
                    // The four bookkeeping columns are added when the sheet lacks them, so the
                    // per-row code can read and fill them without caring about the sheet layout.
                    dataTable.Columns.Add("创建人");
                }
                if (!dataTable.Columns.Contains("创建时间"))
                {
                    dataTable.Columns.Add("创建时间");
                }
                if (!dataTable.Columns.Contains("计划录入时间"))
                {
                    dataTable.Columns.Add("计划录入时间");
                }
                if (!dataTable.Columns.Contains("处理站点"))
                {
                    dataTable.Columns.Add("处理站点");
                }

                //提取工程计划事情相关信息
                TelnoDex.EventManageOper eventManage = new TelnoDex.EventManageOper();
                // The flow-center entries visible to this user are fetched; only the one for
                // "工程计划事件" is used, and it supplies the target table, flow, node and business code
                // for every posted row.
                List<FlowCenterData> flowResults = eventManage.GetFlowCenterData(userID, "", "", out statusCode, out errMsg);
                // If no entry matches, analyValue stays this newly constructed FlowCenterData, and
                // its properties are used as they are.
                FlowCenterData analyValue = new FlowCenterData();
                foreach (FlowCenterData result in flowResults)
                {
                    if (result.EventName == "工程计划事件")
                    {
                        analyValue = result;
                        break;
                    }
                }
                // GetBizMetaData yields the FlowNodeMeta list for the matched event; each entry
                // carries the field values to post (Values) and the field schema with types and
                // presets (Groups).
                FlowConfigOper caseSlef = new FlowConfigOper();
                //业务信息
                List<FlowNodeMeta> bizMetaData = caseSlef.GetBizMetaData(analyValue, out statusCode, out errMsg);
                List<string> data = new List<string>(); //事件对应的四要素参数
                List<string> bizDataModelStrings = new List<string>();

                // totalCount is the sheet's row count, while afectCount grows once per successful
                // post, for each row within each metadata step.
                int totalCount = dataTable.Rows.Count;
                int afectCount = 0;
                foreach (FlowNodeMeta bizMetaDataVlaue in bizMetaData)
                {
                    //向服务端加载每个step下的所有新案件数据
                    List<TableValue> newValues = bizMetaDataVlaue.Values;
                    // Every sheet row is checked and posted separately for each metadata step, so
                    // a sheet of N rows costs N duplicate lookups per step.
                    foreach (DataRow row in dataTable.Rows)
                    {
                        #region 规则：判别是否重复，重复不导入
                        // The duplicate test relies on a 项目编号 column in the sheet; without it the
                        // row indexer throws and the catch below reports the whole import as
                        // failed.
                        string projectid = row["项目编号"].ToString();
                        // The target table comes from the matched flow-center entry and is
                        // inserted as an identifier; only the project code is quoted.
                        sql = string.Format(@"select count(*) as 是否存在 from {0} where 项目编号 = '{1}'", analyValue.TableName, SqlSafe(projectid));
                        // A failed lookup is raised as an exception, so one database error ends
                        // the whole import rather than skipping the row.
                        DataTable retFlag = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (retFlag == null || errMsg != "")
                            throw new Exception(errMsg);
                        #endregion
                        // Only a count of exactly "1" counts as an existing record; a count of 0
                        // imports the row, and so would a count of 2 or more.
                        if (retFlag.Rows[0]["是否存在"].ToString() != "1")
                        {
                            if (dataTable.Columns.Contains("创建人"))
                            {
                                string createMan = DBTool.ToString(row["创建人"]);

                                // A blank creator cell is filled with the importing user's name; a
                                // value already present in the sheet is kept.
                                if (string.IsNullOrEmpty(createMan))
                                {
                                    row["创建人"] = userName;
                                }
                            }

                            if (dataTable.Columns.Contains("创建时间"))
                            {
                                string createDate = DBTool.ToString(row["创建时间"]);

                                if (string.IsNullOrEmpty(createDate))
                                {
                                    // Missing times get the server's local current time as
                                    // yyyy-MM-dd HH:mm:ss; 计划录入时间 below is filled the same way.
                                    row["创建时间"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                            if (dataTable.Columns.Contains("计划录入时间"))
                            {
                                string plantime = DBTool.ToString(row["计划录入时间"]);

                                if (string.IsNullOrEmpty(plantime))
                                {
                                    row["计划录入时间"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }

                            // The step's TableValue objects are shared by all rows: each row
                            // overwrites their FieldValue and is posted at once, so the post must
                            // stay inside this loop body, before the next row rewrites them. A
                            // field the sheet lacks is skipped and keeps whatever value it already
                            // held.
                            foreach (TableValue item in newValues)
                            {
                                if (!row.Table.Columns.Contains(item.FieldName))
                                {
                                    continue;
                                }

                                // The field's type and preset come from the step schema, found by
                                // scanning every group for a matching FieldName.
                                foreach (SchemaGroup schemaGroup in bizMetaDataVlaue.Groups)
                                {
                                    foreach (FieldSchema schemaItem in schemaGroup.Schema)
                                    {
                                        if (schemaItem.FieldName == item.FieldName)
                                        {
                                            // Time, date and time-only fields are normalized
                                            // through DBTool.ToDateString; every other type is
                                            // copied as the cell's text.
                                            if (schemaItem.Type == "时间" || schemaItem.Type == "日期" || schemaItem.Type == "仅时间")
                                            {
                                                item.FieldValue = DBTool.ToDateString(row[item.FieldName]);
                                            }
                                            else
                                            {
                                                item.FieldValue = row[item.FieldName].ToString();
                                            }
                                            // An empty or whitespace-only result falls back to the
                                            // schema's PresetValue.
                                            if (String.IsNullOrWhiteSpace(item.FieldValue))
                                            {
                                                item.FieldValue = schemaItem.PresetValue;
                                            }
                                        }
                                    }
                                }
                            }

                            // The flow-level part of the post names the matched flow, node,
                            // business code and main table, so every row is posted as a new case
                            // of the same plan event.
                            FlowInfoPostParam eventParams1 = new FlowInfoPostParam();
                            eventParams1.flowNodeMeta = bizMetaDataVlaue;
                            eventParams1.caseInfo.FlowName = analyValue.FlowName;
                            eventParams1.caseInfo.NodeName = analyValue.NodeName;
                            // Convert.ToInt32 throws on a non-numeric userID, which the outer
                            // catch turns into an import failure.
                            eventParams1.caseInfo.UserID = Convert.ToInt32(userID);
                            eventParams1.caseInfo.BizCode = analyValue.BizCode;
                            eventParams1.caseInfo.EventName = analyValue.EventName;
                            eventParams1.caseInfo.EventMainTable = analyValue.TableName;

                            EventInfoPostParam eventParams = new EventInfoPostParam();
                            eventParams.BizCode = analyValue.BizCode;
                            eventParams.TableName = analyValue.TableName;
                            eventParams.EventName = analyValue.EventName;
                            eventParams.DataParam = eventParams1;
                            FlowConfigOper eventManage1 = new FlowConfigOper();
                            string postStatus, postErr;
                            // A post failure is recorded in statusCode and errMsg and the row is
                            // skipped without being counted; a later success does not clear them,
                            // so the caller sees the last failure.
                            eventManage1.PostEventData(eventParams, out postStatus, out postErr);
                            if (!string.IsNullOrEmpty(postErr))
                            {
                                statusCode = postStatus;
                                errMsg = postErr;
                                continue;
                            }

                            afectCount += 1;
                        }//end if数据存在
                        else
                        {
                            continue;
                        }
                    }
                }
                // The summary text is the only list entry and is added only after every row has
                // been handled; an exception leaves the list empty.
                dataModelStrList.Add("计划总数为" + totalCount + "个，排除重复数据，成功导入" + afectCount + "个！");
            }
            catch (Exception)
            {
                // Every exception, including a failed duplicate lookup or a bad user ID, is
                // reported as "1007" with the same suffix used for an unreadable sheet.
                statusCode = "1007";
                errMsg = errMsg + ",获取excel数据失败";
                return dataModelStrList;
            }

            return dataModelStrList;
        }

        #endregion

        #region 工程中心tj
        /// <summary>
        /// 分页获取工程编报事件信息
        /// </summary>
        /// <param name="pageSize">页面记录数</param>
        /// <param name="pageNum">当前第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户编号</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">查询事件的任意信息</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始查询时间</param>
        /// <param name="dateTo">结束查询时间</param>
        /// <param name="area">所属区域</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">返回状态</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<EventItemInfo> GetEventBoxWithPagingForTJ(int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo,
            string area, string sysType,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            // The list is returned empty, not null, when the user has no reportable event
            // configurations.
            List<EventItemInfo> itemIfosList = new List<EventItemInfo>();
            //第一步：查询事件列表（主表部分）
            string sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo,
             reportDepart, reporter, dateFrom, dateTo, "", area);
            // GetEventBoxSql returns empty text when the user has no reportable event
            // configuration, which here yields an empty list with "0000" and totalNum 0.
            if (string.IsNullOrEmpty(sql))
            {
                return itemIfosList;
            }
            // The count comes from EventMethod.GetEventBoxSqlMain with the same filters, while the
            // rows come from GetEventBoxSql, so totalNum and the listed rows stem from two
            // separately built statements.
            string sqlMain = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo,
               reportDepart, reporter, dateFrom, dateTo, "", area, "");
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlMain, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;

                // Pinned rows come first: isnull(是否置顶,0) desc is prepended to the caller's sort,
                // e.g. "更新时间" becomes "isnull(是否置顶,0) desc,更新时间", and a null 是否置顶 sorts as 0.
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                // Unlike the plan lists, the database's own error text is kept here behind the
                // EX1004 prefix.
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            //第二步：相关字段的拼接
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemInfo eventInfoItem = new EventItemInfo();

                // The columns read below are the fixed select list of GetEventBoxSql plus its
                // configuration columns and 承办人信息; renaming any of them there breaks this mapping.
                eventInfoItem.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                eventInfoItem.EventName = dt.Rows[i]["事件名称"].ToString();
                eventInfoItem.EventCode = dt.Rows[i]["事件编号"].ToString();
                eventInfoItem.EventState = dt.Rows[i]["事件状态"].ToString();
                eventInfoItem.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                eventInfoItem.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                eventInfoItem.ReportStation = dt.Rows[i]["上报站点"].ToString();
                eventInfoItem.DealStation = dt.Rows[i]["处理站点"].ToString();
                eventInfoItem.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                eventInfoItem.BizCode = dt.Rows[i]["业务编码"].ToString();
                eventInfoItem.BusinessType = dt.Rows[i]["业务类型"].ToString();
                eventInfoItem.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                eventInfoItem.FieldGroup = dt.Rows[i]["字段集"].ToString();
                eventInfoItem.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                eventInfoItem.IsCreate = dt.Rows[i]["是否发起"].ToString();
                eventInfoItem.IsReport = dt.Rows[i]["是否上报"].ToString();
                // Stray leading or trailing commas are trimmed from the update-state list, e.g.
                // ",a,b," becomes "a,b".
                eventInfoItem.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                eventInfoItem.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                eventInfoItem.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                eventInfoItem.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                eventInfoItem.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                eventInfoItem.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // Coordinates are kept only when they split into exactly two comma parts, such as
                // "x,y"; any other text becomes empty.
                if (eventInfoItem.XY.Split(',').Length != 2)
                    eventInfoItem.XY = "";

                #region 事件摘要修改

                //根据事件名称获取摘要填充名称（业务类型，事名名称,自定义字段配置（一般不传）
                List<string> summaryFields = EventMethod.GetSummaryFieldName(eventInfoItem.BusinessType, eventInfoItem.EventName, "");
                // Only the first entry of GetSummaryFieldName is used, a comma-separated list of
                // display names whose positions line up with the 摘要0, 摘要1, ... columns built by
                // GetEventBoxSql.
                string[] fields = summaryFields[0].Split(',');

                // Example: names "X,Y" with 摘要0 "a" and 摘要1 "b" give Summary "a,b," and
                // SummaryDetail "X：a&emsp;Y：b&emsp;" before trimming. The loop relies on the list
                // holding no more names than the query has 摘要 columns.
                for (int j = 0; j < fields.Length; j++)
                {
                    // Summary starts unset, and += on a null string concatenates it as empty text,
                    // so the first value needs no special case.
                    eventInfoItem.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    eventInfoItem.SummaryDetail += fields[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // Trimming commas removes the separator left after the last value and also the
                // separators of trailing empty values, e.g. "a,," becomes "a".
                eventInfoItem.Summary = eventInfoItem.Summary.Trim(',');

                // The trailing "&emsp;" is six characters long, so when the text after the last
                // '&' is exactly six characters it is cut off: "X：a&emsp;Y：b&emsp;" becomes
                // "X：a&emsp;Y：b".
                int end = eventInfoItem.SummaryDetail.Trim().LastIndexOf('&');
                if (end >= 0)
                {
                    if (eventInfoItem.SummaryDetail.Trim().Substring(end).Length == 6)
                    {
                        eventInfoItem.SummaryDetail = eventInfoItem.SummaryDetail.Remove(end).Trim();
                    }
                }

                #endregion

                #region 处理关联信息

                // Relation columns are the empty placeholders from GetEventBoxSql unless the
                // configuration table has 关联事件.
                eventInfoItem.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                eventInfoItem.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                eventInfoItem.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);
                // GetParentEvent returns how many relation rows name this event as a child; the
                // count is stored as text, so "0" means the event is no one's child.
                eventInfoItem.RelateParentEvent =
                    DBTool.ToString(GetParentEvent(eventInfoItem.EventCode, eventInfoItem.EventName));
                // These project columns come from the event's main table; GetEventBoxSql leaves
                // out any table that lacks them, so they always exist here.
                eventInfoItem.项目名称 = dt.Rows[i]["项目名称"].ToString();
                eventInfoItem.负责人 = dt.Rows[i]["负责人"].ToString();
                eventInfoItem.计划开工时间 = DBTool.ToDateString(dt.Rows[i]["计划开工时间"]);
                eventInfoItem.计划竣工时间 = DBTool.ToDateString(dt.Rows[i]["计划竣工时间"]);
                eventInfoItem.总投资 = dt.Rows[i]["总投资"].ToString();
                eventInfoItem.资金来源 = dt.Rows[i]["资金来源"].ToString();

                #endregion

                itemIfosList.Add(eventInfoItem);
            }
            statusCode = "0000";
            errMsg = "";
            return itemIfosList;
        }

        /// <summary>
        /// 获取工程编报事件列表的查询语句
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">查询事件的任意信息</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始查询时间</param>
        /// <param name="dateTo">结束查询时间</param>
        /// <param name="excludeStates">排除的事件状态</param>
        /// <param name="area">所属区域</param>
        /// <returns></returns>
        public static string GetEventBoxSql(string userID, string sysType = "业务系统", string businessType = "", string eventState = "",
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "")
        {
            // isDelStr only collects error text from ExistColumn and InsertColumn; it is never
            // read for decisions.
            string isDelStr = "";
            // The first query finds the distinct event configurations (t3) this user may report:
            // through the user's roles to their purview on type-1 nodes of active flows (流程状态 =
            // 1), then to events with 是否上报 = 1 and 是否发起 0 or 2. The user ID is formatted as a
            // number through DBTool.ToInt.
            string sql = string.Format(
                @"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID={0}
                                            ", DBTool.ToInt(userID));
            //当传入业务类型时，
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // businessType is a comma list turned into an IN list, e.g. "A,B" becomes in
                // ('A','B').
                sql += string.Format(" and t3.业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" keeps events whose 事件权限 lacks ",工程管理", "工程管理" keeps those that contain
                // it, and any other sysType adds no filter.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }

            // The configuration is read immediately because it decides the shape of the union
            // built below; no rows means empty text, which callers treat as an empty result.
            DataTable configTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (configTable.Rows.Count < 1)
                return "";

            //1、计算摘要字段个数
            int maxFieldNum = 0;
            // maxFieldNum is the longest summary-field list among the configurations; every union
            // branch must expose that many 摘要 columns for UNION ALL to line up, e.g. lists of 3
            // and 1 fields give 3 columns per branch.
            foreach (DataRow dr in configTable.Rows)
            {
                int fieldsNum = dr["摘要字段"].ToString().Split(',').Length;
                maxFieldNum = Math.Max(fieldsNum, maxFieldNum);
            }
            //2、拼接语句
            sql = "select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,项目名称,负责人,计划开工时间,计划竣工时间,总投资,资金来源";
            // delCol collects main tables that lack 是否删除 so the column can be added once, after
            // all branches are built.
            List<string> delCol = new List<string>();
            for (int i = 0; i < configTable.Rows.Count; i++)
            {
                DataRow dr = configTable.Rows[i];
                string[] fieldName = dr["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxFieldNum; j++)
                {
                    // A missing or empty position becomes '' as 摘要j; in the 3-and-1 example the
                    // short branch gets cast(its field) as 摘要0 followed by two '' columns.
                    if (fieldName.Length <= j || fieldName[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Each summary field is cast to varchar(500) so branches whose fields have
                        // different types can share one 摘要j column.
                        sql += ", cast(" + fieldName[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                string geoErr = "";
                // 路径位置 and 区域位置 are read from the table when it has them and otherwise filled with
                // '', keeping every branch's column list identical.
                foreach (string geoColumn in new string[] { "路径位置", "区域位置" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), geoColumn, ref geoErr))
                        sql += "," + geoColumn;
                    else
                        sql += ",'' as " + geoColumn;
                }
                // mainTable names the table that this branch reads and that the column checks
                // below inspect.
                string mainTable = dr["事件主表"].ToString();
                if (!DatabaseHelper.Instance.ExistColumn(mainTable, "是否删除", ref isDelStr))
                {
                    delCol.Add(mainTable);
                }
                //事件主表缺少工程字段时跳过
                if (!(DatabaseHelper.Instance.ExistColumn(mainTable, "项目名称", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "负责人", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "计划开工时间", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "计划竣工时间", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "总投资", ref isDelStr))
                    || !DatabaseHelper.Instance.ExistColumn(mainTable, "资金来源", ref isDelStr))
                {
                    // A branch whose table lacks any of the six project columns is dropped: the
                    // text is cut back to where this branch's select began, the last " union all
                    // select " or the very start for the first branch, and if more configurations
                    // follow, a fresh select header is written for the next one. Example: skipping
                    // the first of three branches leaves only the header; skipping a middle one
                    // removes it and re-adds " union all select ...".
                    int segStart = Math.Max(sql.LastIndexOf(" union all select "), 0);
                    sql = sql.Substring(0, segStart);
                    if (i + 1 < configTable.Rows.Count)
                        sql += segStart == 0
                            ? "select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,项目名称,负责人,计划开工时间,计划竣工时间,总投资,资金来源"
                            : " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,项目名称,负责人,计划开工时间,计划竣工时间,总投资,资金来源";
                    continue;
                }
                // Each branch reads only the rows of its own event name from the configured main
                // table.
                sql += " from " + mainTable + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // The area filter applies only to branches whose summary fields include 所属区域; the
                // value "空" selects rows where 所属区域 is null or empty.
                if (!string.IsNullOrEmpty(area) && fieldName.Contains("所属区域"))
                {
                    if (area == "空")
                        sql += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    else
                        sql += " AND 所属区域='" + SqlSafe(area) + "'";
                }
                // The last branch ends without a union suffix, so no dangling " union all select"
                // is left at the end.
                if (!(i + 1 < configTable.Rows.Count))
                {
                    break;
                }
                sql += " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,项目名称,负责人,计划开工时间,计划竣工时间,总投资,资金来源";
            }
            // Missing 是否删除 columns are added as int before the statement is returned, because the
            // final filter on T.是否删除 needs that column in every branch; building the query
            // therefore changes the schema as a side effect.
            if (delCol.Count > 0)
            {
                bool flag = DatabaseHelper.Instance.InsertColumn(delCol.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref isDelStr);
            }

            // The user's station string is matched as '{station}' like '%,'+处理站点+',%', so a row
            // passes only when its 处理站点 appears between commas in it, e.g. ",S1,S2," admits S1 but
            // not S.
            string station = FlowMethod.GetUserStationByUserID(userID);
            string relateColumns = "'' as 关联事件,'' as 关联字段集";
            // The relation columns are taken from the configuration table only when it has 关联事件;
            // otherwise empty placeholders keep the column set the same.
            if (configTable.Columns.Contains("关联事件"))
            {
                relateColumns = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The union becomes subquery T and gains the configuration columns and 承办人信息, a text
            // built with for xml path(''): for each event, one "流程名称： handlers； " segment per
            // unfinished flow (是否结束 != 1), each handler followed by a space before rtrim. Example:
            // flow F with handlers h1 and h2 yields "F： h1 h2； ".
            sql = string.Format(
                @"select T.*
                ,tableNew.承办人信息
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 and '{2}' like '%,'+T.处理站点+',%'",
                relateColumns, sql, station);
            // States become an IN list on T.事件状态, e.g. "a,b" gives in ('a','b').
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and T.事件状态 in ({0}) ",
                    string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The keyword is matched against project name, reporter, responsible person and
                // every 摘要 column, which is why maxFieldNum is needed again here.
                string liAnd = @" and (T.项目名称 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.负责人 like '%{0}%'";
                for (int j = 0; j < maxFieldNum; j++)
                    liAnd = liAnd + " or 摘要" + j + " like '%{0}%'";
                liAnd += ")";
                sql += string.Format(liAnd, SqlSafe(eventInfo));
            }
            // Event names are an IN list, so several event types can be requested at once.
            if (!string.IsNullOrEmpty(eventName))
                sql += string.Format(" and T.事件名称 in ({0}) ",
                    string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            if (!string.IsNullOrEmpty(reportDepart))
                sql += string.Format(" and T.上报人部门 = '{0}'", SqlSafe(reportDepart));
            if (!string.IsNullOrEmpty(reporter))
                sql += string.Format(" and T.上报人名称 = '{0}'", SqlSafe(reporter));
            // Each non-empty state in excludeStates adds its own <> condition, so all of them are
            // excluded together.
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                foreach (string state in excludeStates.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!string.IsNullOrWhiteSpace(state))
                        sql += string.Format(" and T.事件状态 <> '{0}'", SqlSafe(state));
                }
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // The bounds start as default(DateTime) here, and both comparisons on 更新时间 are
                // strict, so a row stamped exactly at the start instant is excluded.
                DateTime dtFrom = default(DateTime);
                DateTime dtTo = default(DateTime);
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            // Rows with 是否删除 = 1 are always left out; null counts as not deleted.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 获取工程编报事件列表的查询语句（不含承办人信息）
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">查询事件的任意信息</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始查询时间</param>
        /// <param name="dateTo">结束查询时间</param>
        /// <param name="excludeStates">排除的事件状态</param>
        /// <param name="area">所属区域</param>
        /// <returns></returns>
        public static string GetEventBoxSql2(string userID, string sysType = "业务系统", string businessType = "", string eventState = "",
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "")
        {
            // Builds the same configuration-driven union as GetEventBoxSql, but wraps it without
            // the configuration join or 承办人信息, does not add missing 是否删除 columns, and passes over
            // a branch with missing project columns using continue.
            string isDelStr = "";
            string sql = string.Format(
                @"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID={0}
                                            ", DBTool.ToInt(userID));
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and t3.业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }

            // No configuration rows again means empty text.
            DataTable configTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (configTable.Rows.Count < 1)
                return "";

            //1、计算摘要字段个数
            int maxFieldNum = 0;
            foreach (DataRow dr in configTable.Rows)
            {
                int fieldsNum = dr["摘要字段"].ToString().Split(',').Length;
                maxFieldNum = Math.Max(fieldsNum, maxFieldNum);
            }
            //2、拼接语句
            sql = "select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,项目名称,负责人,计划开工时间,计划竣工时间,总投资,资金来源";
            List<string> delCol = new List<string>();
            for (int i = 0; i < configTable.Rows.Count; i++)
            {
                DataRow dr = configTable.Rows[i];
                string[] fieldName = dr["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxFieldNum; j++)
                {
                    if (fieldName.Length <= j || fieldName[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql += ", cast(" + fieldName[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                string geoErr = "";
                foreach (string geoColumn in new string[] { "路径位置", "区域位置" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), geoColumn, ref geoErr))
                        sql += "," + geoColumn;
                    else
                        sql += ",'' as " + geoColumn;
                }
                string mainTable = dr["事件主表"].ToString();
                if (!DatabaseHelper.Instance.ExistColumn(mainTable, "是否删除", ref isDelStr))
                {
                    delCol.Add(mainTable);
                }
                //事件主表缺少工程字段时跳过
                if (!(DatabaseHelper.Instance.ExistColumn(mainTable, "项目名称", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "负责人", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "计划开工时间", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "计划竣工时间", ref isDelStr)
                    && DatabaseHelper.Instance.ExistColumn(mainTable, "总投资", ref isDelStr))
                    || !DatabaseHelper.Instance.ExistColumn(mainTable, "总投资", ref isDelStr))
                {
                    // continue moves on to the next configuration; no from clause is appended for
                    // this one.
                    continue;
                }
                sql += " from " + mainTable + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                if (!string.IsNullOrEmpty(area) && fieldName.Contains("所属区域"))
                {
                    if (area == "空")
                        sql += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    else
                        sql += " AND 所属区域='" + SqlSafe(area) + "'";
                }
                if (!(i + 1 < configTable.Rows.Count))
                {
                    break;
                }
                sql += " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,项目名称,负责人,计划开工时间,计划竣工时间,总投资,资金来源";
            }

            // The station string is matched with the same comma-pattern rule as in GetEventBoxSql.
            string station = FlowMethod.GetUserStationByUserID(userID);
            string relateColumns = "'' as 关联事件,'' as 关联字段集";
            // relateColumns fills {0}, which this template does not reference, so only the union
            // and the station string shape the wrapper.
            sql = string.Format(
                @"select T.*
                from ({1}) T 
                where 1=1 and '{2}' like '%,'+T.处理站点+',%'",
                relateColumns, sql, station);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and T.事件状态 in ({0}) ",
                    string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrEmpty(eventName))
                sql += string.Format(" and T.事件名称 in ({0}) ",
                    string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            if (!string.IsNullOrEmpty(reportDepart))
                sql += string.Format(" and T.上报人部门 = '{0}'", SqlSafe(reportDepart));
            if (!string.IsNullOrEmpty(reporter))
                sql += string.Format(" and T.上报人名称 = '{0}'", SqlSafe(reporter));
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                foreach (string state in excludeStates.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!string.IsNullOrWhiteSpace(state))
                        sql += string.Format(" and T.事件状态 <> '{0}'", SqlSafe(state));
                }
            }
            // The keyword covers project name, reporter, responsible person and the 摘要 columns;
            // the order of these appended conditions does not change the result.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string liAnd = @" and (T.项目名称 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.负责人 like '%{0}%'";
                for (int j = 0; j < maxFieldNum; j++)
                    liAnd = liAnd + " or 摘要" + j + " like '%{0}%'";
                liAnd += ")";
                sql += string.Format(liAnd, SqlSafe(eventInfo));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = default(DateTime);
                DateTime dtTo = default(DateTime);
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 通过编号和名称获得该事件是否在事件关联表中为子事件
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public int GetParentEvent(string eventCode, string eventName)
        {
            // Counts rows in 工单事件关联表 that name this event as a child, by both name and code.
            string sql = String.Format(@"select count(*) num from dbo.工单事件关联表 where 子事件名称 = '{0}' and 子事件编号 = '{1}'", SqlSafe(eventName), SqlSafe(eventCode));
            object countN = DatabaseHelper.Instance.ExecuteScalar(sql);
            int number = 0;
            // The scalar is parsed as text; a value that does not parse leaves 0.
            int.TryParse(countN.ToString(), out number);
            return number;
        }

        /// <summary>
        /// 导出工程编报事件信息
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户编号</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">查询事件的任意信息</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始查询时间</param>
        /// <param name="dateTo">结束查询时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public string ExportEventBoxInfoForTJ(string sortFields, string direction, string userID, string sysType, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo,
            out string statusCode, out string errMsg)
        {
            // Builds the event query inline rather than through GetEventBoxSql, because the export
            // needs renamed columns and no paging.
            statusCode = "0000";
            errMsg = "";

            //第一步：查询事件列表（主表部分）

            string sql = "";

            //获取基本的sql语句，sql格式如下：
            sql = string.Format(
                @"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID={0}
                                            ", DBTool.ToInt(userID));
            //当传入业务类型时，
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and t3.业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            }
            //业务系统区别于工程中心的关键
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }

            // The configuration query decides the union's shape; no rows means an empty path
            // string is returned.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dt.Rows.Count < 1)
                return "";

            //1、计算摘要字段个数
            int maxFieldNum = 0;
            // maxFieldNum follows the same rule as in GetEventBoxSql, so every branch carries the
            // same 摘要 columns.
            foreach (DataRow dr in dt.Rows)
            {
                int fieldsNum = dr["摘要字段"].ToString().Split(',').Length;
                maxFieldNum = Math.Max(fieldsNum, maxFieldNum);
            }
            //2、拼接语句
            sql = @"select 事件名称 as 事件类型,事件编号,是否删除,项目名称,负责人 as 项目负责人,事件状态,上报人名称 as 上报人,计划开工时间,计划竣工时间,总投资,资金来源,更新时间,上报站点,处理站点,更新状态 as 办理情况";
            List<string> delCol = new List<string>();
            // Every configured table gets a branch here, and columns are renamed for the sheet
            // (事件名称 as 事件类型, 负责人 as 项目负责人, 上报人名称 as 上报人, 更新状态 as 办理情况); the filters below must use
            // these aliases.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string[] fieldName = dr["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxFieldNum; j++)
                {
                    if (fieldName.Length <= j || fieldName[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql += ", cast(" + fieldName[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                // Each branch reads only its own event name from its configured main table.
                sql +=
                    string.Format(
                        @" from {0} where 事件名称 = '{1}'", dr["事件主表"].ToString(), dr["事件名称"].ToString());
                if (!(i + 1 < dt.Rows.Count))
                {
                    break;
                }
                sql += @" union all select 事件名称 as 事件类型,事件编号,是否删除,项目名称,负责人 as 项目负责人,事件状态,上报人名称 as 上报人,计划开工时间,计划竣工时间,总投资,资金来源,更新时间,上报站点,处理站点,更新状态 as 办理情况";
            }

            // The station string is matched with the comma-pattern rule, so only events at the
            // user's stations are exported.
            string station = FlowMethod.GetUserStationByUserID(userID);
            // The same handler text is joined in and exposed as 处理人信息, together with 业务类型, which
            // the summary lookup needs for each row.
            sql = string.Format(
                @"select 
                T.*,tableNew.承办人信息 as 处理人信息,工单事件配置表.业务类型 
                from ({1}) T join 工单事件配置表 on T.事件类型=工单事件配置表.事件名称
                 left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 and '{2}' like '%,'+T.处理站点+',%'",
                "", sql, station);
            //当传入事件状态时，按状态筛选查询信息
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // The states are quoted one by one and joined, e.g. "a,b" becomes in ('a','b');
                // the trailing comma is dropped inside the Format call.
                string[] eventStateList = eventState.Split(',');
                string strEventState = "";
                foreach (string stateItem in eventStateList)
                    strEventState += string.Format("'{0}',", SqlSafe(stateItem));
                strEventState.TrimEnd(',');
                sql += string.Format(" and T.事件状态 in ({0})", strEventState.TrimEnd(','));
            }
            //当传入项目名称或者项目负责人时，按项目名称、上报人或者项目负责人筛选查询信息
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The reporter and responsible person must equal the keyword exactly, while the
                // project name and the summaries match as substrings.
                string liAnd = " and (T.项目名称 like '%{0}%' or T.上报人 = '{0}' or T.项目负责人 = '{0}'";
                for (int j = 0; j < maxFieldNum; j++)
                    liAnd = liAnd + " or 摘要" + j + " like '%{0}%'";
                liAnd += ")";
                sql += string.Format(liAnd, SqlSafe(eventInfo));
            }
            //当传入事件名称时，按事件名称筛选查询信息
            if (!string.IsNullOrEmpty(eventName))
                sql += string.Format(" and T.事件类型 in ({0}) ",
                    string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SqlSafe(a)))));
            //当传入上报人部门时，按上报人部门筛选查询信息
            if (!string.IsNullOrEmpty(reportDepart))
                sql += string.Format(" and T.上报人部门 = '{0}'", SqlSafe(reportDepart));
            //当传入上报人时，按上报人筛选查询信息
            if (!string.IsNullOrEmpty(reporter))
                sql += string.Format(" and T.上报人 = '{0}'", SqlSafe(reporter));
            // Rows with 是否删除 = 1 are left out of the export.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            // direction is normalized to "asc" unless it is exactly "desc", so only one of the two
            // keywords can reach the statement.
            if (direction != "desc")
            {
                direction = "asc";
            }
            // sortFields is appended only when it holds letters, digits, '_', ',', ' ', '.', '['
            // or ']'; CJK column names pass because they count as letters. Other sort text is
            // dropped and the export is left unordered.
            if (!string.IsNullOrWhiteSpace(sortFields)
                && sortFields.All(c => char.IsLetterOrDigit(c) || c == '_' || c == ',' || c == ' ' || c == '.' || c == '[' || c == ']'))
            {
                sql += " order by " + sortFields + " " + direction;
            }
            // The export is not paged: every matching row is read into checkedTable.
            DataTable checkedTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // 事件摘要 starts as DBNull, which the += below concatenates as empty text, e.g. values a
            // and b give "a,b," and then "a,b" after the trim.
            checkedTable.Columns.Add("事件摘要", typeof(string));

            foreach (DataRow dr in checkedTable.Rows)
            {
                // The summary names are looked up once per exported row, with no cache.
                List<string> summaryFields = EventMethod.GetSummaryFieldName(dr["业务类型"].ToString(), dr["事件类型"].ToString(), "");
                string[] fields = summaryFields[0].Split(',');

                for (int j = 0; j < fields.Length; j++)
                {
                    dr["事件摘要"] += dr["摘要" + j].ToString() + ",";
                }
                dr["事件摘要"] = dr["事件摘要"].ToString().Trim(',');
            }

            // The raw 摘要 columns are removed once 事件摘要 has been built, so the sheet shows only the
            // combined summary.
            for (int i = 0; i < maxFieldNum; i++)
            {
                checkedTable.Columns.Remove("摘要" + i);
            }
            // The lookup-only columns are dropped last because the summary loop above still reads
            // 业务类型 and 事件类型.
            checkedTable.Columns.Remove("处理站点");
            checkedTable.Columns.Remove("业务类型");
            checkedTable.Columns.Remove("事件类型");
            checkedTable.Columns.Remove("事件编号");
            checkedTable.Columns.Remove("是否删除");

            string filePath = Robot.ExportOper.Export2Excel(checkedTable, "工程中心列表", out statusCode, out errMsg);
            return filePath;
        }
        #endregion

        #region 【工程编报基础】计算每个事件状态的事件数量 tj

        /// <summary>
        /// 计算每个事件状态的事件数量
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">查询事件的任意信息</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始查询时间</param>
        /// <param name="dateTo">结束查询时间</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventBoxStateNumForTJ(string userID, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sysType,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Reuses the event list query with the same filters; counting per state is left to
            // EventMethod.GetStateNumBySql, which also receives eventState.
            string sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo,
                 reportDepart, reporter, dateFrom, dateTo);
            List<EventItemState> stateAndNumList = EventMethod.GetStateNumBySql(sql, eventState);
            // An empty or null result is reported as "1004" with a null list, so the caller cannot
            // tell "no events" from a failed count.
            if (stateAndNumList == null || stateAndNumList.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return stateAndNumList;
        }

        /// <summary>
        /// 工程编报通用方法：通过工单编号获取该工单的表名和ID
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="tableName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TableAndIDModel> GetTableRecordAndID(string caseNo, string tableName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<TableAndIDModel> listCopy = new List<TableAndIDModel>();
            // Both arguments are required; tableName may list several tables, e.g. "A,B", and one
            // entry per table comes back in that order.
            if (string.IsNullOrWhiteSpace(caseNo) || string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "1001";
                errMsg = "请正确传入编号和表名";
                return null;
            }
            string[] tableNames = tableName.Split(',');
            string sql = "";
            for (int i = 0; i < tableNames.Length; i++)
            {
                TableAndIDModel model = new TableAndIDModel();
                // Table names are limited to letters, digits, '_' and '.' because they go into the
                // statement as identifiers; one bad name rejects the whole call with "1001" and
                // null.
                if (!tableNames[i].All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.'))
                {
                    statusCode = "1001";
                    errMsg = "表名不合法";
                    return null;
                }
                // Each table is searched by 工单编号, so every listed table must have that column.
                sql = String.Format(@"select * from {0} where 工单编号='{1}'", tableNames[i], SqlSafe(caseNo));
                DataTable dtRecord = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                // Only the first matching row's ID is reported; isExsist is set to 1 on a match
                // and otherwise left at its default.
                if (dtRecord.Rows.Count > 0)
                {
                    model.isExsist = 1;
                    model.ID = dtRecord.Rows[0]["ID"].ToString();
                    model.tableName = tableNames[i];
                }
                else
                {
                    model.tableName = tableNames[i];
                }
                listCopy.Add(model);
            }

            return listCopy;
        }

        /// <summary>
        /// 获取工程各流程节点的办理进度
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectProcessModel> GetProjectProcessList(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // An empty case number is rejected with "2001" before any query runs.
            if (String.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "2001";
                errMsg = "EX2001：工程编号不能为空";
                return null;
            }

            List<ProjectProcessModel> modelList = new List<ProjectProcessModel>();
            // Lists every node of the case's flow in 序号 order; the case's flow is found by its
            // name in 工单流程状态表.
            string sql = String.Format(@"select t3.序号,t1.工单编号,t2.流程名称,t3.节点名称 from dbo.工单流程状态表 t1,dbo.FLOWCTRLTBL t2,dbo.FLOWNODE t3
                                  where t1.流程名称 = t2.流程名称 and t2.流程ID = t3.流程ID 
                                  and t1.工单编号 = '{0}' order by t3.序号 asc", SqlSafe(caseNo));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该工程未配置合理的流程，请联系系统管理员";
                return null;
            }
            // flag holds the case's 是否结束 value; 1 means the case is finished.
            sql = String.Format(@"select 是否结束 from dbo.工单流程状态表 where 工单编号 = '{0}'", SqlSafe(caseNo));
            int flag = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            // While the case is open, the 序号 of the node matching the case's current FLOWDOINGCASE
            // activity marks where it stands.
            sql = String.Format(
                @"select 序号 from 
                              (select t3.序号,t1.工单编号,t2.流程名称,t3.节点名称 from dbo.工单流程状态表 t1,dbo.FLOWCTRLTBL t2,dbo.FLOWNODE t3
                              where t1.流程名称 = t2.流程名称 and t2.流程ID = t3.流程ID 
                              and t1.工单编号 = '{0}') T, FLOWDOINGCASE doing
                              where T.节点名称 = doing.活动名称 and doing.案件编号 = '{0}'", SqlSafe(caseNo));
            // 100 is the value kept when the case is finished; otherwise the scalar result
            // replaces it.
            int nodeOrder = 100;
            if (flag != 1)
                nodeOrder = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectProcessModel model = new ProjectProcessModel();
                DataRow dr = dt.Rows[i];

                model.OrderNum = DBTool.ToInt(dr["序号"]);
                model.FlowName = DBTool.ToString(dr["流程名称"]);
                model.NodeName = DBTool.ToString(dr["节点名称"]);

                // GetProjectNodeInfo returns the node's latest forward hand-over (移交方向 = 1) or
                // null; without one the node's handler fields stay unset.
                DataTable nodeOperInfo = GetProjectNodeInfo(caseNo, model.FlowName, model.NodeName);
                if (nodeOperInfo != null && nodeOperInfo.Rows.Count == 1)
                {
                    DataRow rowInfo = nodeOperInfo.Rows[0];
                    model.DealDepartment = DBTool.ToString(rowInfo["操作人部门"]);
                    model.Undertaker = DBTool.ToString(rowInfo["操作人名称"]);
                    model.DoneTime = DBTool.ToDateString(rowInfo["操作时间"]);
                    model.Opinion = DBTool.ToString(rowInfo["描述"]);

                    // SpendHours is the gap from the previous list entry's hand-over time to this
                    // one, in hours rounded to three decimals: 09:00 then 11:30 gives 2.5. A
                    // missing time on either side gives 0, and the node with 序号 1 gets no value.
                    if (model.OrderNum > 1)
                    {
                        if (modelList[i - 1].DoneTime == "" || rowInfo["操作时间"].ToString() == "")
                            model.SpendHours = 0;
                        else
                        {
                            DateTime lastDoTime = Convert.ToDateTime(DBTool.ToDateString(modelList[i - 1].DoneTime));
                            DateTime doTime = Convert.ToDateTime(DBTool.ToDateString(rowInfo["操作时间"]));
                            TimeSpan ts = doTime - lastDoTime;
                            model.SpendHours = Math.Round(ts.TotalHours, 3);
                        }
                    }
                }

                // State rule: a finished case or a current-node order of 0 marks every node 已办;
                // otherwise, with nodeOrder 3, nodes 1 and 2 are 已办, node 3 is 在办 and later nodes
                // are 待办.
                if (flag == 1 || nodeOrder == 0)
                {
                    model.NodeState = "已办";
                }
                else
                {
                    if (model.OrderNum < nodeOrder)
                    {
                        model.NodeState = "已办";
                    }
                    else if (model.OrderNum == nodeOrder)
                    {
                        model.NodeState = "在办";
                    }
                    else
                    {
                        model.NodeState = "待办";
                    }
                }


                modelList.Add(model);
            }

            return modelList;
        }

        /// <summary>
        /// 获取具体节点上的最近一次移交操作记录
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public DataTable GetProjectNodeInfo(string caseNo, string flowName, string nodeName)
        {
            // top 1 with order by 操作时间 desc picks the most recent forward hand-over for that case,
            // flow and node.
            string sql = String.Format(@"select top 1 * from dbo.工单历史操作记录表 where 工单编号 = '{0}'
                                  and 流程名称 = '{1}' and 节点名称 = '{2}' and 移交方向 = 1
                                  order by 操作时间 desc", SqlSafe(caseNo), SqlSafe(flowName), SqlSafe(nodeName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // Returns null rather than an empty table, which callers test before reading Rows[0].
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }

            return dt;
        }
        #endregion

        #region 工程编报新增一个工程总览的接口

        /// <summary>
        /// 获取工程
        /// </summary>
        /// <param name="pageSize">页面记录数</param>
        /// <param name="pageIndex">当前第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="sysType">系统类型，业务系统、工程中心</param>
        /// <param name="eventType">事件名称，可传递多个事件</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">查询事件的任意信息</param>
        /// <param name="dateFrom">开始查询时间</param>
        /// <param name="dateTo">结束查询时间</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<ProjectItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType,
              string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
              string dateFrom, string dateTo, string flowName, string flowNodeName,
             out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<ProjectItem> tableNewItemsList = new List<ProjectItem>();
            // summaryDic caches GetSummaryFieldName results by event name, so each event type is
            // looked up only once per call.
            Dictionary<string, List<string>> summaryDic = new Dictionary<string, List<string>>();  //避免重复查询摘要的名称
            // GetCaseOverviewBoxSqlV2 returns empty text when no configuration matches, which
            // yields an empty list and totalNum 0.
            string sql = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName);
            if (string.IsNullOrEmpty(sql))
            {
                return tableNewItemsList;
            }
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging wraps the statement only after it has been counted, and only when size, index
            // and sort fields are all given.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectItem item = new ProjectItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.项目名称 = DBTool.ToString(row["项目名称"]);
                item.负责人 = DBTool.ToString(row["负责人"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                // NextNodeID is always "0" in this list.
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);

                //摘要拼接
                List<string> summaryFields = new List<string>();
                // The first row of each event type fills the cache; later rows of that type reuse
                // it.
                if (!summaryDic.ContainsKey(item.EventName))
                {
                    summaryFields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    summaryDic.Add(item.EventName, summaryFields);
                }
                else
                {
                    summaryFields = summaryDic[item.EventName];
                }

                // As in the event list, position j of the name list belongs to column 摘要j.
                string[] fields = summaryFields[0].Split(',');

                for (int j = 0; j < fields.Length; j++)
                {
                    // Empty summary values are skipped, so both texts list only filled fields,
                    // while the names stay aligned with 摘要j through j.
                    string fieldValue = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(fieldValue))
                        continue;
                    // Summary separates values with " — ", e.g. "a — b — " before the trailing
                    // separator is removed.
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                    item.SummaryDetail += fields[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                //移除字段值最后的分隔符
                int end = item.SummaryDetail.Trim().LastIndexOf('&');
                // The same six-character "&emsp;" tail cut as in the event list.
                if (end >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(end).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(end).Trim();
                    }
                }

                //移除字段值最后的分隔符
                end = item.Summary.Trim().LastIndexOf('—');
                // The trailing dash is cut the same way: "a — b — " trims to "a — b —", whose last
                // '—' is the final character, and removing from there leaves "a — b".
                if (end >= 0)
                {
                    if (item.Summary.Trim().Substring(end).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(end).Trim();
                    }
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // OverTimeQuery returns a pair: element 0 goes to IsOverTime and element 1 to
                // OverTimeInfo.
                List<string> overTime = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overTime[0];
                item.OverTimeInfo = overTime[1];
                // The read time is looked up for the current node without a user filter.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);

                tableNewItemsList.Add(item);
            }

            return tableNewItemsList;
        }

        /// <summary>
        /// Builds the work-order overview statement: a union of the configured events' main tables
        /// joined to each case's latest flow step, wrapped as mainTable so that the filters can
        /// name its columns directly. businessType, eventType and sysType choose which
        /// configurations, and so which tables, take part; the remaining arguments filter the final
        /// rows.
        /// </summary>
        public static string GetCaseOverviewBoxSqlV2(
            string sysType = "业务系统", string eventType = "", string businessType = "",
            string operType = "", string station = "", string eventState = "", string eventInfo = "",
            string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "")
        {
            // isDelStr only collects error text from ExistColumn and InsertColumn.
            string isDelStr = "";
            string baseSql = @"";

            //获取笼统的事件类型，取出单个事件对应的摘要字段和事件主表字段集
            string configureSql = @"select * from 工单事件配置表 where 1=1";
            // Configuration filters work on 工单事件配置表 directly, so they decide which main tables
            // appear in the union.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                configureSql += String.Format(" and 业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                configureSql += String.Format(" and 事件名称 in ({0}) ",
                    string.Join(",", eventType.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            // Same sysType rule as GetEventBoxSql; any other value adds no filter.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        configureSql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        configureSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            // The configuration is read now because it shapes the statement being built.
            DataTable configureTable = DatabaseHelper.Instance.ExecuteDataTable(configureSql);

            // No configuration rows means empty text, which the caller turns into an empty list.
            if (configureTable == null || configureTable.Rows.Count == 0)
            {
                return "";
            }

            #region 摘要字段处理
            //1、计算摘要字段个数
            int maxFieldNum = 0;
            // maxFieldNum is the longest summary list, so every branch carries the same number of
            // 摘要 columns.
            foreach (DataRow dr in configureTable.Rows)
            {
                int fieldsNum = dr["摘要字段"].ToString().Split(',').Length;
                maxFieldNum = Math.Max(fieldsNum, maxFieldNum);
            }

            //2、拼接语句
            baseSql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,项目名称,负责人 ";

            List<string> delCol = new List<string>();

            // Each configuration adds one branch with the same 摘要 padding as GetEventBoxSql, but
            // here no branch is skipped and no location columns are added.
            for (int i = 0; i < configureTable.Rows.Count; i++)
            {
                DataRow dr = configureTable.Rows[i];
                string[] fieldName = dr["摘要字段"].ToString().Split(',');

                for (int j = 0; j < maxFieldNum; j++)
                {
                    if (fieldName.Length <= j || fieldName[j] == "")
                    {
                        baseSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        baseSql += ", cast(" + fieldName[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                // Tables without 是否删除 are collected so the column can be added before the final
                // filter uses it.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref isDelStr))
                {
                    delCol.Add(dr["事件主表"].ToString());
                }

                // Each branch reads only the rows of its own event name.
                baseSql +=
                    String.Format(
                        @" from {0} where 事件名称 = '{1}'", dr["事件主表"].ToString(), dr["事件名称"].ToString());
                if (!(i + 1 < configureTable.Rows.Count))
                {
                    break;
                }
                baseSql +=
                    @" union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,项目名称,负责人";
            }

            // The missing 是否删除 columns are added as int, changing the schema as a side effect of
            // building the query.
            if (delCol.Count > 0)
            {
                bool flag = DatabaseHelper.Instance.InsertColumn(delCol.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref isDelStr);
            }
            #endregion

            #region 工单查询sql
            //查询工单部分：当前节点信息，当前任务人，开始和结束时间
            baseSql =
                string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
		                *, Row_Number () OVER (
			                partition BY landEx.案件编号
			                ORDER BY
				                landEx.ID0 DESC
		                ) AS b
	                FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
	                ) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", baseSql);

            // In the statement above, landNow keeps one LANDFLOWGLOB row per 案件编号: rows with 已办事件
            // set and 历史标志 = 1, or 已办事件 null and 历史标志 = 0, are numbered by ID0 descending, and
            // only number 1, the highest ID0, survives. Each case then joins its flow, node,
            // handler (a left join, so an unknown user leaves 承办人 null) and the node and flow
            // configuration.
            baseSql =
                String.Format(@"select mainTable.* from ({0}) mainTable ", baseSql);
            #endregion

            #region 条件部分
            // The outer select makes the joined result mainTable, so unqualified names such as
            // 处理站点 and 节点名称 in these conditions refer to its output columns.
            baseSql += " where 1=1 ";
            // station here is an exact IN list, unlike the comma-pattern match against the user's
            // station string used by GetEventBoxSql.
            if (!string.IsNullOrWhiteSpace(station))
            {
                baseSql += String.Format(" and 处理站点 in ({0}) ",
                    string.Join(",", station.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                baseSql += string.Format(" and 事件状态 in ({0}) ",
                 string.Join(",", eventState.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            // The keyword is matched against project name, responsible person and every 摘要 column,
            // all inside one parenthesized OR group.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                baseSql += string.Format(
                    " and (项目名称 like '%{0}%' or 负责人 like '%{0}%'",
                    SqlSafe(eventInfo));
                string temCondition = "";
                for (int j = 0; j < maxFieldNum; j++)
                    temCondition += String.Format(
                        " or 摘要" + j + " like '%{0}%'", SqlSafe(eventInfo));
                temCondition += ")";
                baseSql += temCondition;
            }
            // 承办时间 must lie after the start instant and no later than midnight after the end day;
            // the upper bound is inclusive here.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                baseSql += String.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'",
                    dtFrom.ToString(), dtTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                baseSql += String.Format(" and 操作类型='{0}'", SqlSafe(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                baseSql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                baseSql += string.Format(" and 节点名称='{0}'", SqlSafe(flowNodeName));
            }
            // Rows with 是否删除 = 1 are left out; null counts as not deleted.
            baseSql += " and (是否删除 is null or 是否删除 <> 1)";
            #endregion

            return baseSql;
        }

        /// <summary>
        /// 通过工单编号和节点名称获取与已阅时间
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="userID">用户名称</param>
        /// <returns>已阅时间，没有就不显示</returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            string userName = "";
            // A given userID is turned into a name because the history rows are filtered by 操作人名称.
            if (!string.IsNullOrWhiteSpace(userID))
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            // The time comes from a single history row with 移交方向 = 0 for this case and node.
            string sql = String.Format(@"select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", SqlSafe(caseNo), SqlSafe(nodeName));
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += String.Format(@" and 操作人名称 = '{0}'", SqlSafe(userName));
            }
            object time = DatabaseHelper.Instance.ExecuteScalar(sql);
            // No matching row gives empty text, which the lists show as no read time.
            if (time == null)
                return "";
            return DBTool.ToDateString(time);
        }

        /// <summary>
        /// 获取流程总览列表各流程的数量
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetFlowOverviewFlowNum(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Counts cases per flow name, joining flows to FLOW_CASEINFO by name and flow ID; the
            // where condition on config.业务类型 drops flows that have no matching configuration row
            // despite the left join. Both date bounds are strict and are inserted as given,
            // without parsing.
            string sql = @"select t.流程名称,count(t.流程名称) as 数量 from FLOWCTRLTBL t
                               join FLOW_CASEINFO t1 on t.流程名称=t1.案件名称
                               left join 工单事件流程配置表  config on config.流程名称=t.流程名称 
                               where t.流程ID = t1.流程ID 
                               and config.业务类型 in ('正式配套业务','客户服务')
                               and t1.开始时间 > '" + SqlSafe(dateFrom) + "' and t1.开始时间 < '" + SqlSafe(dateTo) + "'  GROUP BY t.流程名称 ";

            List<EventItemState> flowAndNumList = new List<EventItemState>();
            
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // No rows is reported as "1004" with a null list.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到流程的数量...";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                EventItemState model = new EventItemState();
                // EventItemState is reused: Status holds the flow name and Num its case count.
                model.Status = DBTool.ToString(dr["流程名称"]);
                model.Num = DBTool.ToInt(dr["数量"]);

                flowAndNumList.Add(model);
            }
            return flowAndNumList;
        }
        #endregion

        #region 养护任务统计信息

        /// <summary>
        /// 获取场站养护任务列表信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationType"></param>
        /// <param name="equipmentName"></param>
        /// <param name="equipmentType"></param>
        /// <param name="taskCode"></param>
        /// <param name="isFeedback"></param>
        /// <param name="feedbackUserId"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bizName"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<StationTaskInfo> GetStationYHTasks(string userID, int pageSize, int pageIndex, string sortFields, string direction, string stationType, string equipmentName, string equipmentType,
                                                        string taskCode, string isFeedback, string feedbackUserId, string dateFrom, string dateTo, string bizName, out int totalNum,
                                                        out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            totalNum = 0;
            List<StationTaskInfo> list = new List<StationTaskInfo>();
            // Both the user and the business name are required; without them an empty list comes
            // back with "1001".
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001"; errMsg = "用户未登录或已退出或业务名称不能为空"; return list;
            }
            // 设备养护配置表 names the task table of the business; it is used below as an identifier in
            // the join.
            string sql = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", SqlSafe(bizName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1002"; errMsg += "或未配置该业务类型"; return list;
            }
            string bizTaskTable = dt.Rows[0]["设备任务表"].ToString();
            // 设备关系配置表 supplies the ledger tables of level 1 and level 2 for the same business.
            sql = string.Format("select * from 设备关系配置表 where 业务类型='{0}'", SqlSafe(bizName));
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1003"; errMsg += "或未配置该业务类型的数据"; return list;
            }
            string table1 = "", table2 = "";
            // DataTable.Select filters the loaded configuration in memory by 级别; only the first
            // row of each level is used.
            DataRow[] Rows1 = dt.Select(string.Format("级别='{0}'", 1));
            DataRow[] Rows2 = dt.Select(string.Format("级别='{0}'", 2));

            // Both levels must be configured, because the join needs a parent and a child ledger.
            if (Rows1.Length == 0 || Rows2.Length == 0)
            {
                statusCode = "1004"; errMsg = "设备父子级关系配置不完整"; return list;
            }
            table1 = Rows1[0]["设备台账表"].ToString();
            table2 = Rows2[0]["设备台账表"].ToString();

            string feedbackMan = "";
            if (!string.IsNullOrWhiteSpace(feedbackUserId))
            {
                // The feedback user ID is turned into a name because 反馈人 stores names; an unknown
                // ID stops the call with "1001".
                Object objUserName = DatabaseHelper.Instance.ExecuteScalar(string.Format("SELECT 名称 FROM FLOW_USERS WHERE 用户ID = {0}", DBTool.ToInt(feedbackUserId)), ref errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg) || objUserName == null || string.IsNullOrWhiteSpace(objUserName.ToString()))
                {
                    statusCode = "1001"; errMsg = "反馈用户ID有误"; return list;
                }
                feedbackMan = objUserName.ToString();
            }
            // z is the level-1 ledger, e the level-2 ledger and t the task table; e.PID links a
            // child to its parent, and its 父设备类型 must equal the parent's 设备类型.
            sql = @"SELECT t.*, z.[名称] 场站名称, z.[设备类型] 一级设备类型, e.[名称] 设备名称, e.[设备类型] 二级设备类型 
                          FROM {0} t, {1} z, {2} e WHERE t.[设备ID] = e.ID AND e.PID = z.ID AND e.[父设备类型] = z.[设备类型]";
            sql = string.Format(sql, bizTaskTable, table1, table2);
            if (!string.IsNullOrWhiteSpace(stationType))
            {
                sql += string.Format(" and z.设备类型 ='{0}'", SqlSafe(stationType));
            }
            if (!string.IsNullOrWhiteSpace(equipmentName))
            {
                sql += string.Format(" and z.名称='{0}'", SqlSafe(equipmentName));
            }
            if (!string.IsNullOrWhiteSpace(equipmentType))
            {
                sql += string.Format(" and e.设备类型='{0}'", SqlSafe(equipmentType));
            }
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                sql += string.Format(" and t.任务编号='{0}'", SqlSafe(taskCode));
            }
            if (!string.IsNullOrWhiteSpace(isFeedback))
            {
                // isFeedback is compared as a number via DBTool.ToInt; the feedback person is
                // added only for "1" and only when a feedback user was given.
                sql += string.Format(" and t.是否反馈={0}", DBTool.ToInt(isFeedback));
                if (string.Equals("1", isFeedback) && !string.IsNullOrWhiteSpace(feedbackMan))
                {
                    sql += string.Format(" and t.反馈人='{0}'", SqlSafe(feedbackMan));
                }
            }
            // Together with the next condition this keeps tasks whose span overlaps the window: a
            // task from S to E passes when S <= dateTo and E >= dateFrom, and either bound may be
            // given alone.
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and t.开始时间<='{0}'", SqlSafe(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and t.结束时间>='{0}'", SqlSafe(dateFrom));
            }
            // The count runs before paging, so totalNum covers every matching task.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            DataTable taskTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (taskTable == null || errMsg != "")
            {
                statusCode = "1002"; return list;
            }
            // The feedback configuration is loaded once and handed to getFeedBack for every row,
            // instead of being queried per task.
            sql = "select * from 设备养护反馈配置表";
            DataTable feedBaskTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (feedBaskTable == null || errMsg != "")
            {
                statusCode = "1003"; return list;
            }
            // The try covers only the mapping loop; errors before it are reported through the
            // status codes above.
            try
            {
                foreach (DataRow row in taskTable.Rows)
                {
                    StationTaskInfo taskInfo = new StationTaskInfo
                    {
                        StationName = DBTool.ToString(row["场站名称"]),
                        StationType = DBTool.ToString(row["一级设备类型"]),
                        EquipmentName = DBTool.ToString(row["设备名称"]),
                        EquipmentType = DBTool.ToString(row["二级设备类型"]),
                        TaskCode = DBTool.ToString(row["任务编号"]),
                        BeginTime = DBTool.ToDateString(row["开始时间"], "yyyy-MM-dd HH:mm:ss"),
                        EndTime = DBTool.ToDateString(row["结束时间"], "yyyy-MM-dd HH:mm:ss"),
                        FinishTime = DBTool.ToDateString(row["完成时间"], "yyyy-MM-dd HH:mm:ss"),
                        ExcuteHuman = DBTool.ToString(row["任务养护人"]),
                        Remark = DBTool.ToString(row["备注"]),
                        FeedBack = DBTool.ToString(row["是否反馈"]),
                        FeedbackMan = DBTool.ToString(row["反馈人"]),
                    };
                    // Feedback details are looked up only for rows with 是否反馈 = "1"; an error there
                    // abandons the list and returns null with "1001".
                    if (taskInfo.FeedBack == "1")
                    {
                        taskInfo.FeedBaskState = getFeedBack(bizName, row, taskInfo, feedBaskTable, out errMsg);
                        if (errMsg != "")
                        {
                            statusCode = "1001"; return null;
                        }
                    }
                    list.Add(taskInfo);
                }
            }
            catch (Exception ex)
            {
                // An exception keeps the rows mapped so far and returns them with "1003" and the
                // exception text appended to errMsg.
                statusCode = "1003"; errMsg += ex.Message;
            }
            return list;
        }

        /// <summary>
        /// 查询反馈信息
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="row"></param>
        /// <param name="tn"></param>
        /// <param name="feedBaskTable"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string getFeedBack(string bizName, DataRow row, StationTaskInfo tn, DataTable feedBaskTable, out string errMsg)
        {
            errMsg = "";
            string sql = "";
            string feedbackInfo = "";
            DataRow[] Rows = null;
            // DataTable.Select takes a filter expression built from the names; if it throws, for
            // instance on a quote inside a name, the exception is swallowed and the result is
            // empty text.
            try { Rows = feedBaskTable.Select("业务名称='" + bizName + "' and 反馈类型='" + tn.EquipmentName + "'"); }
            catch { }
            // Without a matching configuration row the result is empty text and errMsg stays
            // empty.
            if (Rows != null && Rows.Length != 0)
            {
                // SYSCOLUMNS with OBJECT_ID lists the column names of the configured feedback
                // table.
                sql = "SELECT NAME FROM SYSCOLUMNS WHERE ID=OBJECT_ID('" + DBTool.ToString(Rows[0]["设备反馈表"]) + "')";
                DataTable columnTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (errMsg != "") return null;
                string columnStr = "";
                List<string> columnStrList = new List<string>();
                foreach (DataRow rowChild in columnTable.Rows)
                {
                    // IndexOf == 0 keeps only the columns whose name begins with 是否正常.
                    if (DBTool.ToString(rowChild["NAME"]).IndexOf("是否正常") == 0)
                    {
                        columnStr += DBTool.ToString(rowChild["NAME"]) + ",";
                        columnStrList.Add(DBTool.ToString(rowChild["NAME"]));
                    }
                }
                // The comma list of those columns becomes the select list, e.g. "是否正常A,是否正常B".
                columnStr = columnStr.Trim(',');
                // The chosen columns are read for the task's 反馈ID, e.g. select 是否正常A,是否正常B from
                // the feedback table where ID = 7.
                sql = string.Format(@"select {0} from {1} where ID = {2}",
                                columnStr, DBTool.ToString(Rows[0]["设备反馈表"]), DBTool.ToInt(row["反馈ID"]));
                DataTable feedTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (errMsg != "") return null;
                // Each non-empty value overwrites the previous one, so the last non-empty column
                // wins: with 是否正常A = "x" and 是否正常B = "", the result is "x".
                for (int i = 0; i < columnStrList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(DBTool.ToString(feedTable.Rows[0][columnStrList[i]])))
                    {
                        feedbackInfo = DBTool.ToString(feedTable.Rows[0][columnStrList[i]]);
                    }
                }
            }
            return feedbackInfo;
        }

        /// <summary>
        /// 场站反馈人员统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> StationFeedBackManTotal(string dateFrom, string dateTo, string type, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> result = new List<string>();
            string sql = "";
            // The default base query joins the station maintenance tasks to their station and
            // inspection-point ledgers and keeps only rows with a non-empty 反馈人.
            sql = @"SELECT t.*, z.[名称] 场站名称, z.[设备类型] 一级设备类型, e.[名称] 设备名称, e.[设备类型] 二级设备类型 
                          FROM 场站设备养护任务表 t, 设备养护场站台帐表 z, 设备养护巡检点台帐表 e WHERE t.[设备ID] = e.ID AND e.PID = z.ID AND e.[父设备类型] = z.[设备类型] and 反馈人 is not null and 反馈人!=''";
            // type "楼宇巡检" replaces the base query with the building tasks joined to their ledger
            // by 计划ID, limited to rows with 是否存在 = 1.
            if (type == "楼宇巡检")
            {
                sql = @" select 反馈人,t.任务编号,t.计划类型,t.业务名称,t.开始时间,t.结束时间,t.所属站点,t.反馈ID,楼宇水暖井台账表.GIS编号 from 楼宇水暖井任务表 t
                          join 楼宇水暖井台账表 on t.计划ID=楼宇水暖井台账表.ID where 1=1 and t.是否存在=1  
                          and 反馈人 is not null and 反馈人!=''";
            }
            // Both bounds are whole days: dateFrom gets " 00:00:00" and dateTo " 23:59:59"
            // appended and both comparisons are strict, so the arguments must be plain day
            // strings.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and t.开始时间>'" + SqlSafe(dateFrom) + " 00:00:00' and t.开始时间<'" + SqlSafe(dateTo) + " 23:59:59'";
            }
            // The base query is wrapped and grouped by 反馈人, giving one row per person with 反馈量 as
            // the count and 人员名称 as the name.
            sql = "select count(t.反馈人) 反馈量,t.反馈人 人员名称 from(" + sql + ")t group by t.反馈人";
            DataTable mainTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (errMsg != "")
            {
                errMsg = "反馈人统计失败！" + errMsg;
                statusCode = "1007";
            }
            // The table is serialized to JSON; a result equal to "]" is treated as no data and
            // leaves the list empty, otherwise the JSON is its single entry.
            string Str = ConvertToJson.ToJson(mainTable);
            if (Str == "]") Str = "";
            else result.Add(Str);
            return result;
        }
        #endregion

        #region 工程编报--年度计划总览接口

        /// <summary>
        /// 年度计划总览接口（工程中心）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="projectState"></param>
        /// <param name="isReport"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AnnualPlan> GetAnnualPlanBoxWithPaging(int pageSize,int pageIndex,
            string sortFields, string direction,string sysType,
            string eventType, string businessType,string operType, string station,string eventState, string eventInfo,
            string dateFrom, string dateTo, string flowName, string flowNodeName,string caseState,string userId,
            string projectState,string isReport,
            out int totalNum,
            out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            // Each AnnualPlan carries the plan's own columns, its work-order data in caseinfo and,
            // when found, its event record in eventinfo.
            List<AnnualPlan> aPlanList = new List<AnnualPlan>();
            
            //查询完整的表未进行分页
            string wfSql = GetAnnualPlanBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,caseState,userId,projectState,isReport); 
            // Empty SQL means no configuration matched, which yields an empty list.
            if (string.IsNullOrEmpty(wfSql))
            {
                return aPlanList;
            }
            //获取总记录数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(wfSql, out errMsg);
            // The statement is wrapped for paging only after counting, so totalNum reports all
            // plans.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;

                wfSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(wfSql, sortFields, startNum, endNum, direction == "desc");
            }

            // wfTable holds one row per plan of the requested page, with the workflow columns null
            // for plans without a work order.
            DataTable wfTable = DatabaseHelper.Instance.ExecuteDataTable(wfSql, ref errMsg);
            if (wfTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            //获取完整的事件摘要信息
            string sql1 = GetEventBoxSql(userId, sysType,"", "", "工程计划事件", "",
              "", "", "", "", "","");

            // The 工程计划事件 event list is built as well, so each plan row can carry its event record;
            // GetEventBoxSqlMain is built alongside it with the same arguments.
            string sqlMain = EventMethod.GetEventBoxSqlMain(userId,sysType, "", "", "工程计划事件", "",
              "", "", "", "", "","", "");
            // With paging, the pinned-first sort is prepended and wfSql is wrapped again; without
            // paging, sql1 is replaced by EventMethod.GetEventOverviewSql, so the whole event list
            // is read.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                wfSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(wfSql, sortFields, startNum, endNum, direction == "desc");
            }
            else
            {
                //当条件项不完整时，查询所有结果，前期显示所有，避免分页前端的报错
                sql1 = EventMethod.GetEventOverviewSql(userId, sysType,  "", "", "", "",
                    "", "", "", "", "", "", "", 0, 0, "");
            }
            // eventNewItems is the lookup source for each plan's eventinfo below.
            DataTable eventNewItems = DatabaseHelper.Instance.ExecuteDataTable(sql1, ref errMsg);
            if (wfTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }


            // The work-order numbers of the page are collected so ApplyDelayQuery runs once for
            // all of them; plans without a work order add null entries.
            List<string> caseNoList = wfTable.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            List<DelayInfo> delayInfos = EventMethod.ApplyDelayQuery(caseNoList);

            // Caches the summary names per event name, as in the case overview.
            Dictionary<string,List<string>> summaryDic = new Dictionary<string, List<string>>();  //避免重复查询摘要的名称

            for (int i = 0; i < wfTable.Rows.Count; i++)
            {
                DataRow row = wfTable.Rows[i];
                AnnualPlan item = new AnnualPlan();

                item.caseinfo.CaseNo = DBTool.ToString(row["工单编号"]);
                item.caseinfo.EventCode = DBTool.ToString(row["事件编号"]);
                item.caseinfo.EventName = DBTool.ToString(row["事件名称"]);
                item.caseinfo.IsOver = DBTool.ToString(row["是否结束"]);
                item.caseinfo.EventState = DBTool.ToString(row["事件状态"]);
                item.caseinfo.Station = DBTool.ToString(row["处理站点"]);
                item.caseinfo.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.caseinfo.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.caseinfo.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.caseinfo.XY = DBTool.ToString(row["坐标位置"]);
                item.caseinfo.StepID = DBTool.ToString(row["ID0"]);
                item.caseinfo.FlowName = DBTool.ToString(row["流程名称"]);
                item.caseinfo.FlowID = DBTool.ToString(row["流程ID"]);
                item.caseinfo.ActiveID = DBTool.ToString(row["活动ID"]);
                item.项目名称 = DBTool.ToString(row["项目名称"]);
                item.项目位置 = DBTool.ToString(row["项目位置"]);
                item.总投资 = DBTool.ToString(row["总投资"]);
                item.项目分类 = DBTool.ToString(row["项目分类"]);
                item.项目性质 = DBTool.ToString(row["项目性质"]);
                item.建设单位 = DBTool.ToString(row["建设单位"]);
                item.责任单位 = DBTool.ToString(row["责任单位"]);
                item.二级目录 = DBTool.ToString(row["二级目录"]);
                item.编号 = DBTool.ToString(row["编号"]);
                item.项目编号 = DBTool.ToString(row["项目编号"]);
                item.处理环节 = DBTool.ToString(row["节点名称"]);
                item.资金来源 = DBTool.ToString(row["资金来源"]);
                item.是否是重点项目 = DBTool.ToString(row["是否重点项目"]);
                item.计划开工时间 = DBTool.ToString(row["计划开工时间"]);
                item.计划竣工时间 = DBTool.ToString(row["计划竣工时间"]);
                item.年度投资 = DBTool.ToString(row["年度投资"]);
                item.已完成投资 = DBTool.ToString(row["已完成投资"]);
                item.建设内容 = DBTool.ToString(row["建设内容"]);
                item.负责人 = DBTool.ToString(row["负责人"]);
                item.项目负责人电话 = DBTool.ToString(row["项目负责人电话"]);
                // 是否结束 on the model comes from 状态, the case state joined from 工单流程状态表 on the plan
                // side.
                item.是否结束 = DBTool.ToString(row["状态"]);
                // 关注 exists only when GetAnnualPlanBoxSqlV2 received a userId, so it is read only
                // in that case.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.caseinfo.IsFav = DBTool.ToInt(row["关注"]);
                }
                // NextNodeID is always "0", as in the case overview.
                item.caseinfo.NextNodeID = "0";

                item.caseinfo.ActiveName = DBTool.ToString(row["节点名称"]);
                item.caseinfo.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.caseinfo.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.caseinfo.Direction = DBTool.ToString(row["移交方向"]);
                item.caseinfo.Opinion = DBTool.ToString(row["承办意见"]);
                item.caseinfo.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseinfo.caseState = DBTool.ToString(row["工单当前状态"]);

                //摘要拼接
                List<string> summaryFields = new List<string>();
                // The first row of each event type fills the cache; later rows reuse it.
                if (!summaryDic.ContainsKey(item.caseinfo.EventName))
                {
                    summaryFields = EventMethod.GetSummaryFieldName(item.caseinfo.BusinessType, item.caseinfo.EventName, "");
                    summaryDic.Add(item.caseinfo.EventName, summaryFields);
                }
                else
                {
                    summaryFields = summaryDic[item.caseinfo.EventName];
                }

                string[] fields = summaryFields[0].Split(',');

                for (int j = 0; j < fields.Length; j++)
                {
                    // Empty summary values are skipped, so both texts list only filled fields.
                    string fieldValue = wfTable.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(fieldValue))
                        continue;

                    item.caseinfo.Summary += wfTable.Rows[i]["摘要" + j].ToString() + " — ";
                    item.caseinfo.SummaryDetail += fields[j] + "：" + wfTable.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                //移除字段值最后的分隔符
                int end = item.caseinfo.SummaryDetail.Trim().LastIndexOf('&');
                // Cuts the six-character "&emsp;" tail, then the trailing " — " separator below,
                // as in the case overview.
                if (end >= 0)
                {
                    if (item.caseinfo.SummaryDetail.Trim().Substring(end).Length == 6)
                    {
                        item.caseinfo.SummaryDetail = item.caseinfo.SummaryDetail.Remove(end).Trim();
                    }
                }

                //移除字段值最后的分隔符
                end = item.caseinfo.Summary.Trim().LastIndexOf('—');
                if (end >= 0)
                {
                    if (item.caseinfo.Summary.Trim().Substring(end).Length == 1)
                    {
                        item.caseinfo.Summary = item.caseinfo.Summary.Remove(end).Trim();
                    }
                }

                item.caseinfo.DoingPage = DBTool.ToString(row["办理页面"]);
                item.caseinfo.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.caseinfo.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.caseinfo.OperType = DBTool.ToString(row["操作类型"]);
                List<string> overTime = EventMethod.OverTimeQuery(item.caseinfo.CaseNo, item.caseinfo.ActiveName);
                item.caseinfo.IsOverTime = overTime[0];
                item.caseinfo.OverTimeInfo = overTime[1];
                // Delay records are matched to the case in memory; IsApplyDelay is "1" when at
                // least one exists and "0" otherwise.
                item.caseinfo.delayInfo = delayInfos.Where(d => d.caseNo == item.caseinfo.CaseNo).ToList();
                item.caseinfo.IsApplyDelay = item.caseinfo.delayInfo.Count > 0 ? "1" : "0";
                item.caseinfo.ReadCaseTime = GetReadCaseTime(item.caseinfo.CaseNo, item.caseinfo.ActiveName, "");
                item.caseinfo.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.caseinfo.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.caseinfo.FieldGroup = DBTool.ToString(row["字段集"]);
                item.caseinfo.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.caseinfo.EventPurview = DBTool.ToString(row["事件权限"]);
                item.caseinfo.IsCreate = DBTool.ToString(row["是否发起"]);
                item.caseinfo.IsReport = DBTool.ToString(row["是否上报"]);

                DataRow[] eventNewRow = null;
                // The plan's event code (编号) selects its row in eventNewItems; a failing filter
                // expression is swallowed and the plan keeps an empty eventinfo.
                try { eventNewRow = eventNewItems.Select(" 事件编号 = '" + item.编号 + "'"); }
                catch { }
                // Only the first matching event row is used.
                if (eventNewRow != null && eventNewRow.Length != 0)
                {
                    item.eventinfo.ID = DBTool.ToInt(eventNewRow[0]["ID"]);
                    item.eventinfo.EventName = eventNewRow[0]["事件名称"].ToString();
                    item.eventinfo.EventCode = eventNewRow[0]["事件编号"].ToString();
                    item.eventinfo.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.eventinfo.EventCode);
                    item.eventinfo.EventState = eventNewRow[0]["事件状态"].ToString();
                    item.eventinfo.ReporterName = eventNewRow[0]["上报人名称"].ToString();
                    item.eventinfo.ReporterDepart = eventNewRow[0]["上报人部门"].ToString();
                    item.eventinfo.ReportStation = eventNewRow[0]["上报站点"].ToString().Trim(',');
                    item.eventinfo.DealStation = eventNewRow[0]["处理站点"].ToString();
                    item.eventinfo.DealInfo = eventNewRow[0]["承办人信息"].ToString();
                    item.eventinfo.BizCode = eventNewRow[0]["业务编码"].ToString();
                    item.eventinfo.BusinessType = eventNewRow[0]["业务类型"].ToString();
                    item.eventinfo.EventMainTable = eventNewRow[0]["事件主表"].ToString();
                    item.eventinfo.FieldGroup = eventNewRow[0]["字段集"].ToString();
                    item.eventinfo.SummaryField = eventNewRow[0]["摘要字段"].ToString();
                    item.eventinfo.IsCreate = eventNewRow[0]["是否发起"].ToString();
                    item.eventinfo.IsReport = eventNewRow[0]["是否上报"].ToString();
                    item.eventinfo.UpdateState = eventNewRow[0]["更新状态"].ToString().Trim(',');
                    item.eventinfo.XY = eventNewRow[0]["坐标位置"].ToString().Trim(',');
                    // Coordinates stay when they contain "rings" or split into exactly two parts;
                    // any other text is cleared.
                    if (item.eventinfo.XY.Contains("rings") == false && item.eventinfo.XY.Split(',').Length != 2)
                        item.eventinfo.XY = "";
                    item.eventinfo.UpdateTime = DBTool.ToDateString(eventNewRow[0]["更新时间"]);
                    item.eventinfo.ReportTime = DBTool.ToDateString(eventNewRow[0]["上报时间"]);
                    item.eventinfo.RelateEvents = DBTool.ToString(eventNewRow[0]["关联事件"]);
                    item.eventinfo.RelateFields = DBTool.ToString(eventNewRow[0]["关联字段集"]);

                    // The event record's summary uses "," separators and is not cached, so each
                    // plan with an event makes its own name lookup.
                    List<string> summaryFields1 = EventMethod.GetSummaryFieldName(item.eventinfo.BusinessType, item.eventinfo.EventName, "");
                    string[] fields1 = summaryFields1[0].Split(',');

                    for (int j = 0; j < fields1.Length; j++)
                    {
                        item.eventinfo.Summary += eventNewRow[0]["摘要" + j].ToString() + ",";
                        item.eventinfo.SummaryDetail += fields1[j] + "：" + eventNewRow[0]["摘要" + j].ToString() + "&emsp;";
                    }
                    item.eventinfo.Summary = item.eventinfo.Summary.Trim(',');
                    int end1 = item.eventinfo.SummaryDetail.Trim().LastIndexOf('&');
                    if (end1 >= 0)
                    {
                        if (item.eventinfo.SummaryDetail.Trim().Substring(end1).Length == 6)
                        {
                            item.eventinfo.SummaryDetail = item.eventinfo.SummaryDetail.Remove(end1).Trim();
                        }
                    }

                }
                aPlanList.Add(item);
            }

            return aPlanList;
        }

        /// <summary>
        /// 获取年度计划总览的查询语句
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="projectState"></param>
        /// <param name="isReport"></param>
        /// <returns></returns>
        public static string GetAnnualPlanBoxSqlV2(
            string sysType = "业务系统",
            string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "",
            string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "",string caseState="",string userId="",
            string projectState="",string isReport="")
        {
            // isDelStr only collects error text from ExistColumn and InsertColumn.
            string isDelStr = "";
            string baseSql = @"";

            //获取笼统的事件类型，取出单个事件对应的摘要字段和事件主表字段集
            string configureSql = @"select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                configureSql += String.Format(" and 业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                configureSql += String.Format(" and 事件名称 in ({0}) ",
                    string.Join(",", eventType.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            // sysType selects configurations by 事件权限, as in the other builders.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        configureSql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        configureSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    // Unlike the other builders, any other sysType is also applied, as a 事件权限
                    // substring test for "," followed by the value.
                    default:
                        configureSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlSafe(sysType));
                        break;
                }
            }
            DataTable configureTable = DatabaseHelper.Instance.ExecuteDataTable(configureSql);

            if (configureTable == null || configureTable.Rows.Count == 0)
            {
                return "";
            }

            #region 摘要字段处理
            //1、计算摘要字段个数
            int maxFieldNum = 0;
            // maxFieldNum is the longest summary list, so every branch carries that many 摘要
            // columns.
            foreach (DataRow dr in configureTable.Rows)
            {
                int fieldsNum = dr["摘要字段"].ToString().Split(',').Length;
                maxFieldNum = Math.Max(fieldsNum, maxFieldNum);
            }

            //2、拼接语句
            baseSql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            List<string> delCol = new List<string>();

            for (int i = 0; i < configureTable.Rows.Count; i++)
            {
                DataRow dr = configureTable.Rows[i];
                string[] fieldName = dr["摘要字段"].ToString().Split(',');

                #region
                // The configured summary fields of this main table are looked up in 工单表字段配置表
                // joined to information_schema.columns, which supplies each field's DATA_TYPE.
                string tableSql = String.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (fieldName.Length != 0)
                {
                    tableSql += String.Format(" and 字段名 in ({0})", string.Join(",", fieldName.Select(a => String.Format("'{0}'", a))));
                }
                DataTable columnTable = DatabaseHelper.Instance.ExecuteDataTable(tableSql);
                #endregion

                // Each summary position becomes a converted field or an empty placeholder,
                // depending on the column lookup.
                for (int j = 0; j < maxFieldNum; j++)
                {
                    bool isMatch = false;
                    if (fieldName.Length <= j || fieldName[j] == "")
                    {
                        baseSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        #region
                        for (int k = 0; k < columnTable.Rows.Count; k++)
                        {
                            if (columnTable.Rows[k]["字段名"].ToString().Equals(fieldName[j]))
                            {
                                // datetime and date fields use convert style 20, yyyy-mm-dd
                                // hh:mi:ss, so summaries and keyword matches see one fixed format;
                                // other types convert with the default style.
                                if (columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                    columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    baseSql += ", convert(varchar(500)," + fieldName[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    baseSql += ", convert(varchar(500)," + fieldName[j] + ") as 摘要" + j;
                                }
                                isMatch = true;
                                break;
                            }
                        }
                        // A summary field that is not both configured and present in the table
                        // becomes '', so an outdated configuration still yields a valid column.
                        if (!isMatch)
                        {
                            baseSql += ",'' as 摘要" + j;
                        }
                        #endregion
                    }
                }
                
                // Tables without 是否删除 are collected for the column to be added before the final
                // filter uses it.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref isDelStr))
                {
                    delCol.Add(dr["事件主表"].ToString());
                }

                baseSql +=
                    String.Format(
                        @" from {0} where 事件名称 = '{1}'", dr["事件主表"].ToString(), dr["事件名称"].ToString());
                if (!(i + 1 < configureTable.Rows.Count))
                {
                    break;
                }
                baseSql +=
                    @" union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            // The missing 是否删除 columns are added as int, a schema change made while the query is
            // being built.
            if (delCol.Count > 0)
            {
                bool flag = DatabaseHelper.Instance.InsertColumn(delCol.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref isDelStr);
            }
            #endregion

            #region 工单查询sql
            //查询工单部分：当前节点信息，当前任务人，开始和结束时间
            baseSql =
                string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
		                *, Row_Number () OVER (
			                partition BY landEx.案件编号
			                ORDER BY
				                landEx.ID0 DESC
		                ) AS b
	                FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
             or (历史标志=16 and 已办事件 is NULL) 
             --or (历史标志=1 and 已办事件 is NULL)
	                ) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", baseSql);
            // Without a userId the result is simply wrapped as mainTable; with one, 工单用户关注表 is
            // left-joined to add 关注, 1 when the user follows the case and 0 otherwise. The
            // LANDFLOWGLOB selection above also admits rows with 历史标志 = 16 and 已办事件 null.
            if (string.IsNullOrWhiteSpace(userId))
            {
                baseSql =
                    String.Format(@"select mainTable.* from ({0}) mainTable ", baseSql);
            }
            else
            {
                baseSql =
                   String.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", baseSql, SqlSafe(userId));
            }
            #endregion

            #region 条件部分
            // Conditions are appended after the wrapper, so they name the output columns of
            // mainTable.
            baseSql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                baseSql += String.Format(" and 处理站点 in ({0}) ",
                    string.Join(",", station.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                baseSql += string.Format(" and 事件状态 in ({0}) ",
                    string.Join(",", eventState.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The keyword searches event code, work-order number, reporter, department, flow
                // and node names, plus every 摘要 column in the same OR group.
                baseSql += string.Format(
                  " and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", SqlSafe(eventInfo));
                string temCondition = "";
                for (int j = 0; j < maxFieldNum; j++)
                    temCondition += String.Format(
                        " or 摘要" + j + " like '%{0}%'", SqlSafe(eventInfo));
                temCondition += ")";
                baseSql += temCondition;
            }
            // The date filter needs both bounds.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);

                // The zh-CN culture is set on the current thread before the bounds are formatted,
                // so both literals use that culture's format; dateFrom was already parsed under
                // the previous culture, and the new setting stays on the thread afterwards.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                // ToolMethod.GetRightDateTo supplies the upper bound; both comparisons are
                // inclusive here.
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                baseSql += String.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'",
                    dtFrom.ToString(), dtTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                baseSql += String.Format(" and 操作类型='{0}'", SqlSafe(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                baseSql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => String.Format("'{0}'", SqlSafe(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                baseSql += string.Format(" and 节点名称='{0}'", SqlSafe(flowNodeName));
            }

            //工单状态
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // caseState values are converted with DBTool.ToInt, so "1,3" becomes in (1,3) and
                // no raw text reaches the SQL.
                baseSql += String.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(s => DBTool.ToInt(s))));
            }
            // Rows with 是否删除 = 1 are left out of the workflow side.
            baseSql += " and (是否删除 is null or 是否删除 <> 1)";
            #endregion

            #region 工程sql语句：从项目计划表开始查
            // The plan side starts from 工程计划事件表; the keyword here searches its 项目编号, 项目名称 and
            // 项目性质.
            string eventSql = "select * from 工程计划事件表 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                eventSql += string.Format(" and (项目编号 like '%{0}%' or 项目名称 like '%{0}%' or 项目性质 like '%{0}%')", SqlSafe(eventInfo));
            }
            #endregion

            #region 合并两张表
            // Plans drive the result: the workflow query is left-joined on 事件编号, so plans without
            // a workflow, or whose workflow rows the filters above removed, still appear with null
            // workflow columns. t2 adds the case state, exposed as 状态, and t1.事件编号 is exposed as
            // 编号.
            baseSql = "select t.*,t1.项目名称,t1.项目位置,t1.总投资,t1.项目分类,t1.项目性质,t1.建设单位,t1.责任单位,t1.二级目录,t1.资金来源,\r\n                            t1.是否重点项目,t1.计划开工时间,t1.计划竣工时间,t1.年度投资,t1.已完成投资,t1.建设内容,t1.负责人,t1.项目负责人电话,\r\n                            t1.事件编号 as 编号,t1.项目编号,t2.是否结束 as 状态 from (" + eventSql + ") t1 \r\n                           left join (" + baseSql + ") t on t1.事件编号 = t.事件编号 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 where 1=1 ";

            //按工程所处阶段筛选
            if (!string.IsNullOrEmpty(projectState))
            {
                // 未启动 keeps plans with no current node, 办理前期 those at one of the listed
                // preparation nodes, 施工阶段 those at 建设阶段, while 完工 and 暂停 test t2.是否结束 for 1 and 3.
                if (projectState == "未启动")
                    baseSql += " and 节点名称 is null";
                if (projectState == "办理前期")
                    baseSql += " and 节点名称 in ('目建议书审批','编制监理招标文件','监理招标','用水计划招标','实施方案审批','征询人防消防意见','施工图编制','建设工程设计方案编制','建设工程规划许可证','施工图审查','编制施工招标文件','施工招标','市政公共服务报装','施工许可证','选址意见书','用地预审','项目核准','建设用地规划许可证','编制核定用地图','征询意见','方案及报告编制','环评能评审批','水土保持方案审批','项目建议书审批','征求意见','编制可研报告','可研报告评审','可研报告审批','编制项目初步设计文件','初步设计文件评审','工程设计及放线报告编制','初步设计文件审批','固定资产投资计划','施工图审查一','施工图审查二')";
                if (projectState == "施工阶段")
                    baseSql += " and 节点名称 = '建设阶段'";
                if (projectState == "完工")
                    baseSql += " and t2.是否结束  = 1";
                if (projectState == "暂停")
                    baseSql += " and t2.是否结束  = 3";
            }
            //如果上报标识不为空，需要对待办进行特殊处理
            if (!string.IsNullOrWhiteSpace(isReport))
            {
                // The three work-order tables are left-joined by 工单编号, so a plan linked to any one
                // of them can match the report filters below.
                baseSql = "select t.* from (" + baseSql + ")t \r\n                        left join 一般社会投资项目基础设施工程工单表 work1 on work1.工单编号=t.工单编号\r\n\t\t\t            left join 财政投融资类城市基础设施项目工单表 work2 on work2.工单编号=t.工单编号\r\n\t\t\t            left join 小型财政投融资项目工单表 work3 on work3.工单编号=t.工单编号 ";
                // 施工上报 keeps rows whose 施工队人员 comma list in any of the three tables contains the
                // user's name, e.g. ",N1,N2," like '%,N2,%' matches; 监理上报 below does the same with
                // 监理姓名. Any other non-empty isReport adds the joins without a filter.
                if (isReport.Equals("施工上报"))
                {
                    baseSql += string.Format(" where 1=1 and  (','+work1.施工队人员+',' like '%,'+(select 名称 from FLOW_USERS where 用户ID={0})+',%' \r\n\t\t\t                  or  ','+work2.施工队人员+',' like '%,'+(select 名称 from FLOW_USERS where 用户ID={0})+',%'\r\n\t\t\t                  or ','+work3.施工队人员+',' like '%,'+(select 名称 from FLOW_USERS where 用户ID={0})+',%')", DBTool.ToInt(userId));
                }
                if (isReport.Equals("监理上报"))
                {
                    baseSql += string.Format(" where 1=1 and  (','+work1.监理姓名+',' like '%,'+(select 名称 from FLOW_USERS where 用户ID={0})+',%' \r\n\t\t\t                  or  ','+work2.监理姓名+',' like '%,'+(select 名称 from FLOW_USERS where 用户ID={0})+',%'\r\n\t\t\t                  or ','+work3.监理姓名+',' like '%,'+(select 名称 from FLOW_USERS where 用户ID={0})+',%')", DBTool.ToInt(userId));
                }

            }
            #endregion
            return baseSql;
        }

        #endregion

        #region 设备养护总览接口：场站设备养护此刻监控反馈
        /// <summary>
        /// 设备养护：场站设备此刻监控反馈
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void AddFeedBackToConfigure(out string statusCode, out string errMsg)
        {
            // Rebuilds the feedback configuration for station maintenance of type 一级A: one row per
            // inspection point, naming its feedback table and the fields it covers.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            //1、状态判断：若已经配置，先删除再重新配置
            if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from 设备养护反馈配置表 where 业务名称 = '场站养护' and 设备名称 = '一级A巡检点'")) > 0)
            {
                // Existing rows for 场站养护 / 一级A巡检点 are deleted first so the configuration is
                // rebuilt from scratch on every run; a delete that affects no rows stops the
                // method with "EX1001".
                sql = @"delete from 设备养护反馈配置表 where 业务名称 = '场站养护' and 设备名称 = '一级A巡检点'";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql) <= 0)
                {
                    statusCode = "EX1001";
                    errMsg = "反馈配置删除失败！";
                    return;
                }
            }

            //2、先获取场站设备的信息，其次获取巡检点的信息，再写入反馈配置
            sql = @"select ID,名称,编号,'一级A' 设备名称 from 设备养护场站台帐表 where (是否删除 !=1 or 是否删除 is null) and 设备类型 = '一级A'";
            // Only stations of 设备类型 一级A with 是否删除 not equal to 1 are processed.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A failed station query leaves errMsg as the database text and sets "EX1001" without
            // processing anything.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
            }
            else
            {
                foreach (DataRow dr2 in dt.Rows) //dr2 = 具体的场站设备
                {
                    string factorTableName = "";
                    // The feedback table is chosen by the station's 名称; a station with none of
                    // these four names keeps an empty table name, and if it has inspection points
                    // the field lookup below finds nothing and stops the method.
                    if (DBTool.ToString(dr2["名称"]) == "提升泵房")
                    {
                        factorTableName = "提升泵房设备反馈表";
                    }
                    if (DBTool.ToString(dr2["名称"]) == "气浮滤池")
                    {
                        factorTableName = "气浮滤池设备巡检反馈表";
                    }
                    if (DBTool.ToString(dr2["名称"]) == "反洗系统")
                    {
                        factorTableName = "反洗系统巡检设备反馈表";
                    }
                    if (DBTool.ToString(dr2["名称"]) == "紫外线消毒池")
                    {
                        factorTableName = "紫外线消毒池设备巡检反馈表";
                    }

                    // The inspection points are the children of this station: PID equals the
                    // station's ID and 父设备类型 is 一级A, excluding rows marked deleted.
                    sql = String.Format(@"select ID,名称,编号,上次养护时间,任务养护人,'一级A巡检点' 设备名称,'场站养护' 业务类型,'设备养护巡检点台帐表' 台账表, 设备类型  from 设备养护巡检点台帐表 where (是否删除 !=1 or 是否删除 is null) and PID={0} and 父设备类型='一级A'", DBTool.ToInt(dr2["ID"]));
                    DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        errMsg = "获取 " + DBTool.ToString(dr2["名称"]) + "下设备失败：" + errMsg;
                        statusCode = "EX1001";
                        return;
                    }
                    foreach (DataRow dr3 in dt2.Rows)
                    {
                        //3、循环获取字段集
                        sql = "select stuff((select ','+字段名+'' from 工单表字段配置表 where 表名 = '" + factorTableName + "' and 界面分组 = '" + DBTool.ToString(dr3["名称"]) + "' for xml path('')),1,1,'')";
                        // stuff(...,1,1,'') removes the leading comma that for xml path('')
                        // leaves, so fields a and b come back as "a,b"; an empty result stops the
                        // method with "EX1001".
                        string strFactor = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
                        if (!string.IsNullOrWhiteSpace(errMsg) || string.IsNullOrWhiteSpace(strFactor))
                        {
                            statusCode = "EX1001";
                            errMsg = "获取 " + DBTool.ToString(dr3["名称"]) + "包含字段失败：" + errMsg;
                            return;
                        }
                        // Wrapping gives ",a,b,", so any single field can be tested with a
                        // ",name," substring match.
                        strFactor = "," + strFactor + ",";
                        //4、执行插入操作
                        sql = "insert into 设备养护反馈配置表(业务名称,设备反馈表,设备名称,反馈类型,包含字段集) values('场站养护','" + factorTableName + "','一级A巡检点','" + DBTool.ToString(dr3["名称"]) + "','" + strFactor + "')";
                        // Each insert runs on its own; if one fails the method returns, leaving
                        // the rows already inserted, which the delete step removes at the start of
                        // the next run.
                        int iflag = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg) || iflag <= 0)
                        {
                            statusCode = "EX1001";
                            errMsg = DBTool.ToString(dr3["名称"]) + " 反馈配置添加失败：" + errMsg;
                            return;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
