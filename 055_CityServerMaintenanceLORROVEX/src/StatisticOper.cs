/*
 * Builds T-SQL text for a set of water-meter installation reports, runs it through the project's
 * database helpers and turns the rows into report models, JSON pivot tables or Excel exports.
 * Every query method follows the same path: start from fixed SELECT text, append an " and ..."
 * clause for each non-blank filter with the value passed through SqlText, count the matching rows,
 * wrap the text for paging, execute it, then copy columns into model objects. Several reports add
 * a "合计" total row, either as a UNION ALL aggregate in SQL, as a row appended to the last page, or
 * through VerticalSum and HorizontalSumByField on a DataTable. The Export methods call their list
 * methods and reshape the result into a numbered DataTable for export. No state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using CityServer.LORROVEX.WeiXin;
using CitySupport;
using CityServer.Maintenance.LORROVEX.Model.SsslStaticModel;
using System.Web;
//using CityServer.Maintenance.LORROVEX.Model.SGStatisticModel;
using CityServer.Maintenance.LORROVEX.Model.JsstatisticModel;
using Robot;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model.HuBiao;
using RalveNia.DAL.SoldeNex;
using DatabaseDAL;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// Has no fields; every input arrives as a parameter and every result leaves through return
    /// values and out parameters, so methods do not depend on call order.
    /// </summary>
    public class StatisticOper
    {

        /// <summary>
        /// 收费统计
        /// </summary>
        /// <param name="subCenter">分中心</param>
        /// 
        /// <returns></returns>
        public List<PaymentDetailInfo> GetPaymentDetailInfoList(int pageSize, int pageIndex, string sortFields, string direction, string subCenter, string station, string acceptNo, string suggestType, string payIndex, string payStatus, string dateFrom, string dateTo, string dateFrom1, string dateTo1, string operMan, string singerName, string type, out int totalNum, out string statusCode, out string errMsg)
        {

            // Outputs start at success ("0000", empty message, zero count) and change only on the
            // failure path further down.
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;

            List<PaymentDetailInfo> list = new List<PaymentDetailInfo>();

            // Detail columns; their count and order must match HJquery column for column, because
            // the two are joined with UNION ALL.
            string query = @"select 受理号,建议性质,工程名称,工程地址, 付费编号, 项目工程款, 勘查设计费,
                            管道建设工程款, 付费截止日期, 操作人, 通知日期,付费时间, 付费状态, 设计人姓名, 总计 ";
            // An aggregate with no GROUP BY always yields exactly one row, even when nothing
            // matches. "合计" is placed in 受理号 so the mapping loop can recognise it, and blank
            // strings and NULLs fill the other columns to keep the shape equal to the detail
            // query.
            string HJquery = @"select  '合计' 受理号,''建议性质,'' 工程名称,''工程地址,''付费编号,sum(项目工程款) 项目工程款, sum(勘查设计费)勘查设计费,sum(管道建设工程款) 管道建设工程款, 
                            NULL 付费截止日期, '' 操作人,  NULL 通知日期 ,NULL 付费时间 , '' 付费状态, '' 设计人姓名,sum(总计)总计 ";


            // Both work-order tables are stacked so a payment can belong to either kind of work
            // order. The text ends inside the join's ON condition, so each " and ..." appended
            // below extends that condition; for this inner join that filters the same way a WHERE
            // clause would.
            string selectsql = @" from
                            (
                            select 工单编号,分中心,站点,受理号,建议性质,工程名称,工程地址,设计人姓名 from 户表报装工单表 
                            union all
                            select 工单编号,分中心,站点,受理号,建议性质,工程名称,工程地址,设计人姓名 from 户表简易流程工单表 
                            )t
                            join 户表_用户付费信息表 t1 on t.工单编号=t1.工单编号";

            // SqlText doubles any single quote, so the value stays inside the quoted literal it is
            // placed in.
            if (!string.IsNullOrWhiteSpace(subCenter))
            {
                // 当前登录用户分中心
                selectsql += string.Format(" and 分中心='{0}'", SqlText(subCenter));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                selectsql += string.Format(" and 站点='{0}'", SqlText(station));
            }
            ////////////////////////// 查询条件
            if (!string.IsNullOrWhiteSpace(acceptNo))
            {
                // Substring match: "123" finds any 受理号 containing 123 anywhere.
                selectsql += string.Format(" and 受理号 like '%{0}%'", SqlText(acceptNo));
            }

            if (!string.IsNullOrWhiteSpace(suggestType))
            {
                selectsql += string.Format(" and 建议性质='{0}'", SqlText(suggestType));
            }

            if (!string.IsNullOrWhiteSpace(payIndex))
            {
                // Substring match on the payment number, like the acceptance number above.
                selectsql += string.Format(" and 付费编号 like '%{0}%'", SqlText(payIndex));
            }

            if (!string.IsNullOrWhiteSpace(payStatus))
            {
                selectsql += string.Format(" and  付费状态 = '{0}'", SqlText(payStatus));
            }
            if (!string.IsNullOrWhiteSpace(operMan))
            {
                selectsql += string.Format(" and  操作人 = '{0}'", SqlText(operMan));
            }

            // Three cases: a real name filters on that designer, "全部" applies no designer filter,
            // and a blank value keeps only rows whose designer is NULL or empty.
            if (!string.IsNullOrWhiteSpace(singerName))
            {
                if (!singerName.Equals("全部"))
                    selectsql += string.Format(" and  设计人姓名 = '{0}'", SqlText(singerName));
            }
            else
            {
                selectsql += string.Format(" and  (设计人姓名 is null or 设计人姓名='')");
            }

            // Applied only when both ends are given; both bounds are inclusive and are sent as
            // text literals for the database to convert.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                selectsql += string.Format(" and  通知日期 >= '{0}' and 通知日期 <='{1}'", SqlText(dateFrom), SqlText(dateTo));
            }

            if (!string.IsNullOrWhiteSpace(dateFrom1) && !string.IsNullOrWhiteSpace(dateTo1))
            {
                // Second date range, for the payment time, with the same both-or-nothing rule.
                selectsql += string.Format(" and  付费时间 >= '{0}' and 付费时间 <='{1}'", SqlText(dateFrom1), SqlText(dateTo1));
            }
            // Only the value "-1" has an effect, and it keeps payments whose 总计 is negative.
            if (!string.IsNullOrWhiteSpace(type) && type.Equals("-1"))
            {
                selectsql += string.Format(" and  总计 < 0 ");
            }


            // The same filters go into both the detail query and the total query, so the 合计 row
            // always sums exactly the rows that can be listed.
            query += selectsql;
            HJquery += selectsql;

            selectsql = string.Format("{0}  union all  {1}", query, HJquery);
            // The count covers the whole union, so totalNum includes the total row: 7 matching
            // payments give totalNum 8.
            totalNum = CityServer.Lawer.DataBaseHelper.GetRecordCount(selectsql, out errMsg);
            // Paging applies only when both values are positive; otherwise every row is returned
            // in one sorted query.
            if (pageSize > 0 && pageIndex > 0)
            {
                // For pageSize 20 and pageIndex 3: start = 20 × 2 + 1 = 41 and end = 20 × 3 + 1 =
                // 61.
                int start = pageSize * (pageIndex - 1) + 1; //开始序号
                int end = pageSize * pageIndex + 1; //结束序号

                selectsql = DataBaseHelper.GetPagedQuerySql2(selectsql, sortFields, start, end, direction == "desc");
            }
            else
            {
                // SqlOrderFields brackets each sort name. The total row takes part in this sort,
                // so where it lands depends on the chosen fields and direction.
                selectsql = string.Format("select * from ({0})T where 1=1 order by {1} {2}", selectsql, SqlOrderFields(sortFields), direction == "desc" ? "desc" : "asc");
            }

            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(selectsql, out errMsg);
            // A null table or any message from the query replaces the database text with a fixed
            // message and code "1008" and returns an empty list.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return list;
            }

            // Filled only when the "合计" row appears; the aggregate query produces a single such
            // row.
            PaymentDetailInfo GjStatisticModel = new PaymentDetailInfo();

            foreach (DataRow dr in dt.Rows)
            {

                PaymentDetailInfo unit = new PaymentDetailInfo();
                // The total row is recognised only by the literal "合计" in 受理号; any other row is a
                // detail row.
                if (CityServer.Lawer.DBTool.ToString(dr["受理号"]).Equals("合计"))
                {
                    GjStatisticModel.受理号 = CityServer.Lawer.DBTool.ToString(dr["受理号"]);
                    GjStatisticModel.建议性质 = CityServer.Lawer.DBTool.ToString(dr["建议性质"]);
                    // 工程类型 is filled from 建议性质; both it and 建议性质 carry the same value.
                    GjStatisticModel.工程类型 = CityServer.Lawer.DBTool.ToString(dr["建议性质"]);
                    GjStatisticModel.工程名称 = CityServer.Lawer.DBTool.ToString(dr["工程名称"]);
                    GjStatisticModel.工程地址 = CityServer.Lawer.DBTool.ToString(dr["工程地址"]);
                    GjStatisticModel.付费编号 = CityServer.Lawer.DBTool.ToString(dr["付费编号"]);
                    GjStatisticModel.项目工程款 = CityServer.Lawer.DBTool.ToDouble(dr["项目工程款"]);
                    GjStatisticModel.勘查设计费 = CityServer.Lawer.DBTool.ToDouble(dr["勘查设计费"]);
                    // Both spellings of the survey/design fee field are filled from the same
                    // column.
                    GjStatisticModel.勘察设计费 = CityServer.Lawer.DBTool.ToDouble(dr["勘查设计费"]);
                    GjStatisticModel.管道建设工程款 = CityServer.Lawer.DBTool.ToDouble(dr["管道建设工程款"]);
                    // Dates on the total row are kept whole, unlike detail rows, which are cut to
                    // their date part.
                    GjStatisticModel.付费截止日期 = CityServer.Lawer.DBTool.ToDateString(dr["付费截止日期"]);
                    GjStatisticModel.操作人 = CityServer.Lawer.DBTool.ToString(dr["操作人"]);
                    GjStatisticModel.通知日期 = CityServer.Lawer.DBTool.ToDateString(dr["通知日期"]);
                    GjStatisticModel.付费时间 = CityServer.Lawer.DBTool.ToDateString(dr["付费时间"]);

                    GjStatisticModel.付费状态 = CityServer.Lawer.DBTool.ToString(dr["付费状态"]);
                    GjStatisticModel.总计 = CityServer.Lawer.DBTool.ToDouble(dr["总计"]);
                    GjStatisticModel.设计人姓名 = CityServer.Lawer.DBTool.ToString(dr["设计人姓名"]);

                    list.Add(GjStatisticModel);
                }
                else
                {
                    unit.受理号 = CityServer.Lawer.DBTool.ToString(dr["受理号"]);
                    unit.建议性质 = CityServer.Lawer.DBTool.ToString(dr["建议性质"]);
                    unit.工程类型 = CityServer.Lawer.DBTool.ToString(dr["建议性质"]);
                    unit.工程名称 = CityServer.Lawer.DBTool.ToString(dr["工程名称"]);
                    unit.工程地址 = CityServer.Lawer.DBTool.ToString(dr["工程地址"]);
                    unit.付费编号 = CityServer.Lawer.DBTool.ToString(dr["付费编号"]);
                    unit.项目工程款 = CityServer.Lawer.DBTool.ToDouble(dr["项目工程款"]);
                    unit.勘查设计费 = CityServer.Lawer.DBTool.ToDouble(dr["勘查设计费"]);
                    unit.勘察设计费 = CityServer.Lawer.DBTool.ToDouble(dr["勘查设计费"]);
                    unit.管道建设工程款 = CityServer.Lawer.DBTool.ToDouble(dr["管道建设工程款"]);
                    // The text is cut at the first space, so "2020-01-05 10:30:00" keeps only
                    // "2020-01-05"; text with no space is kept whole.
                    unit.付费截止日期 = CityServer.Lawer.DBTool.ToDateString(dr["付费截止日期"]).Split(new Char[] { ' ' })[0];
                    unit.操作人 = CityServer.Lawer.DBTool.ToString(dr["操作人"]);
                    unit.通知日期 = CityServer.Lawer.DBTool.ToDateString(dr["通知日期"]).Split(new Char[] { ' ' })[0];
                    unit.付费时间 = CityServer.Lawer.DBTool.ToDateString(dr["付费时间"]).Split(new Char[] { ' ' })[0];
                    unit.付费状态 = CityServer.Lawer.DBTool.ToString(dr["付费状态"]);
                    unit.设计人姓名 = CityServer.Lawer.DBTool.ToString(dr["设计人姓名"]);
                    unit.总计 = CityServer.Lawer.DBTool.ToDouble(dr["总计"]);
                    list.Add(unit);
                }
   
   
            }

            return list;
        }
        #region--------------勘察设计工程量--------------
        // 勘察设计工程量
        public List<string> KCSJWorksStatistic(
            string area,
            string station,
            string startDate,
            string endDate,
            out string errMsg,
            out string statusCode)
        {
            // Returns a one-element list holding a JSON pivot table: one row per member of the
            // "设计勘察" group, one column per workflow node, a "合计" row at the bottom and a "合计"
            // column at the right.
            errMsg = "";
            statusCode = "0000";
            List<string> resultList = new List<string>();
            string sql = "";
            // Names of every user whose role belongs to the organisation named "设计勘察". It is used
            // twice: as the IN list in the counting query and, run on its own, as the row list of
            // the pivot.
            string groupSql = @"select 名称 from FLOW_USERS users , (select role.用户ID from FLOW_USER_ROLE role left join FLOW_GROUPS groups on role.机构ID = groups.机构ID where groups.名称 = '设计勘察') role1
                           where users.[用户ID] = role1.用户ID";
            // ROW_NUMBER partitions by work order and node and numbers newest ID first, so keeping
            // rn <= 1 counts each work order at most once per node, credited to whoever made its
            // latest forward transfer there.
            sql = string.Format(@"select land0.名称,land0.节点名称,count(land0.节点名称) as 数量
                        from (select * from (
	                        select users.名称,land.操作时间,main.分中心,main.站点,land.节点名称,ROW_NUMBER() over(partition by land.工单编号,land.节点名称 order by land.ID desc) rn  from 
                            工单历史操作记录表 land 
							left join FLOW_USERS users on users.名称 = land.操作人名称
	                        left join 户表报装工单表 main on land.工单编号 = main.工单编号
	                        where 1=1");
            // Area and station are substring matches; they filter on the main work-order row, so
            // history rows without a matching order drop out once a filter is given.
            if (!string.IsNullOrWhiteSpace(area))
            {
                sql += string.Format(" and main.分中心 like '%{0}%'", SqlText(area));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and main.站点 like '%{0}%'", SqlText(station));
            }

            // DateTime.Parse runs outside any try, so an unparseable date throws to the caller.
            // Valid input is normalised to "yyyy-MM-dd HH:mm:ss"; with it, "2021-3-1" becomes
            // "2021-03-01 00:00:00".
            if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate))
            {
                sql += string.Format(" and land.操作时间>='{0}' and land.操作时间<='{1}'", DateTime.Parse(startDate).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Parse(endDate).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // The date and area filters apply before the row numbering, so "latest record" means
            // latest within the chosen range.
            sql += string.Format(@" and land.节点名称 in ('勘察资料','设计院派工','现场勘察','设计图纸')
							and land.移交方向=1	)t where t.rn<=1     
                        ) land0 where 1=1
                        and land0.名称 in ({0})
                        group by land0.名称,land0.节点名称",
                        groupSql
                        );


            // Fixes the pivot's column order; the node list in the SQL above must contain the same
            // four names, because counts are written into columns by node name.
            string[] nodeArr = { "勘察资料", "设计院派工", "现场勘察", "设计图纸" };

            // The counting error takes priority; the group-query error is used only when the
            // counting query reported none.
            DataTable dtTotal = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            string groupErrMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(groupSql, out groupErrMsg);
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = groupErrMsg;
            }

            // On either error the method returns an empty list with code "1008" and the merged
            // message.
            if (errMsg != "")
            {
                errMsg = "勘察设计工作量统计查询错误！" + errMsg;
                statusCode = "1008";
                return resultList;
            }
            // 计算
            DataTable dtTarget = new DataTable();

            // 添加解决方案处理人
            DataColumn dcProject = new DataColumn();
            // Column 0 holds the user name; HorizontalSumByField relies on it being first when it
            // skips the label column.
            dcProject.ColumnName = "处理人";
            dtTarget.Columns.Add(dcProject);

            for (int i = 0; i < nodeArr.Length; i++)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = nodeArr[i].ToString();
                // Every node column defaults to "0", so a user with no records at a node shows 0
                // and the later integer sums never see an empty cell.
                dc.DefaultValue = "0";
                dtTarget.Columns.Add(dc);
            }

            int totalRows = dtTotal.Rows.Count;
            int rows = dt.Rows.Count;
            // One output row per group member, even those with no records. A name listed twice in
            // the group produces two rows carrying the same counts.
            for (int i = 0; i < rows; i++)
            {
                DataRow dr = dtTarget.NewRow();
                string user = dt.Rows[i]["名称"].ToString();
                dr["处理人"] = user;
                for (int j = 0; j < totalRows; j++)
                {
                    string udpateUser = dtTotal.Rows[j]["名称"].ToString();
                    string category = dtTotal.Rows[j]["节点名称"].ToString();
                    string value = dtTotal.Rows[j]["数量"].ToString();
                    // Blank names never match, so records with an empty operator name are never
                    // placed in any user's row.
                    if (user == udpateUser && !string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(udpateUser))
                    {
                        dr[category] = value;//合计数量
                    }
                }
                dtTarget.Rows.Add(dr);
            }
                //求全项目的总和内容
            DataRow drTotal = dtTarget.NewRow();
            // The total row adds up all counted rows per node rather than the user rows above, so
            // it gives the same figures because the SQL already keeps only group members.
            drTotal["处理人"] = "合计";
            for (int i = 0; i < nodeArr.Length; i++)
            {
                string category = nodeArr[i].ToString();
                int total = 0;
                for (int j = 0; j < totalRows; j++)
                {
                    string udpateUser = dtTotal.Rows[j]["节点名称"].ToString();
                    int processValue = 0;
                    // A count that does not parse as an integer contributes 0 instead of throwing.
                    int.TryParse(dtTotal.Rows[j]["数量"].ToString(), out processValue);
                    if (category == udpateUser && !string.IsNullOrWhiteSpace(category))
                    {
                        total += processValue;//合计数量
                    }
                }
                drTotal[category] = total.ToString();
            }
            dtTarget.Rows.Add(drTotal);
            // Runs after the total row is added, so the bottom-right cell holds the grand total
            // across all nodes.
            dtTarget = HorizontalSumByField(dtTarget);

            // The whole table is serialised once and returned as the list's only element.
            resultList.Add(Robot.ConvertToJson.ToJson(dtTarget).ToString());
            return resultList;
        }
        //横向求和
        public DataTable HorizontalSumByField(DataTable dt)
        {
            // Adds a "合计" column and writes into it each row's sum of every column except the
            // first. Modifies and returns the same table.
            int rowCount = dt.Rows.Count;
            DataColumn dc = new DataColumn();
            dc.ColumnName = "合计";
            dc.DefaultValue = "0";
            // The new column defaults to "0", so when each row is summed the new cell contributes
            // 0.
            dt.Columns.Add(dc);
            if (rowCount > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Takes the row's values as strings in column order, including the just-added
                    // "合计" cell.
                    List<string> result = dr.ItemArray.Select(c => Convert.ToString(c)).ToList();
                    // Drops the label column; every remaining cell must hold an integer string.
                    result.RemoveAt(0);
                    // For cells "2","0","1","3","0" the sum is 6. int.Parse throws on empty or
                    // non-integer text, and nothing here catches it.
                    int tSum = result.Sum(it1 => int.Parse(it1.ToString()));
                    dr["合计"] = tSum.ToString();
                }
            }
            return dt;
        }
        #endregion




        #region------------------------施工单位工作量统计------------------------
        // 施工单位工作量统计
        public string SGDWWorksStatistic(
            string userid,
            string type,//"户表数" 或 "用户水表数"
            string area,
            string station,
            string startDate,
            string endDate,
            string builder)
        {
            // 返回结果
            string result = "";
            // 
            string sql = "";

            // The report's row labels: the children of the "户表工程性质" dictionary node, with nodename
            // as the label.
            DataTable dtType = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select nodename as 工程性质,nodevalue as 工程性质ID, * from SYSDATADICTIONARY where parentid = (select nodeid from SYSDATADICTIONARY where nodename = '户表工程性质')");//工程性质
            // The report's columns: the children of the "工程施工单位" dictionary node, one column per
            // construction unit.
            DataTable dtBuilder = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select nodename as 施工单位, * from SYSDATADICTIONARY where parentid = (select nodeid from SYSDATADICTIONARY where nodename = '工程施工单位')");

            DataTable dtTarget = new DataTable();
            //添加列
            DataColumn column = new DataColumn();

            // Column 0 holds the project-nature label; VerticalSum and HorizontalSumByField both
            // rely on it.
            column.ColumnName = "工程性质";
            dtTarget.Columns.Add(column);

            for (int i = 0; i < dtBuilder.Rows.Count; i++)
            {
                DataRow dataRowBuilder = dtBuilder.Rows[i];
                DataColumn dc = new DataColumn();
                dc.ColumnName = dataRowBuilder["施工单位"].ToString();
                // Defaults to "0", so columns skipped because of the builder filter, or never
                // filled, still sum cleanly.
                dc.DefaultValue = "0";
                dtTarget.Columns.Add(dc);
            }

            StringBuilder jsonStr = new StringBuilder();
            try
            {

                // One count query runs per nature × unit cell; 5 natures and 8 units mean 40
                // queries.
                for (int i = 0; i < dtType.Rows.Count; i++)
                {
                    DataRow dataRow = dtTarget.NewRow();
                    string nodename = dtType.Rows[i]["工程性质"].ToString();
                    string nodenameid = dtType.Rows[i]["工程性质ID"].ToString();
                    dataRow["工程性质"] = nodename;
                    for (int j = 0; j < dtBuilder.Rows.Count; j++)
                    {
                        string builderName = dtBuilder.Rows[j]["施工单位"].ToString();
                        // When a specific builder is requested, every other unit's cell is skipped
                        // and keeps its default "0".
                        bool ifAdd = true;
                        //计算中关指定的施工单位，非指定行设置为0
                        if (!string.IsNullOrWhiteSpace(builder) && builder != builderName)
                        {
                            ifAdd = false;
                        }
                        if (!ifAdd)
                            continue;
                        // With type "用户水表数" the outer count runs over 户表_用户信息整合表 rows whose work
                        // order is in the distinct set, counting meter users; otherwise it counts
                        // the distinct work orders themselves through the derived table T. Deleted
                        // orders (是否删除 = '1') are left out.
                        sql = string.Format(@"select count(*) as 数量 from {0} ( 
	                                        SELECT distinct main.工单编号
	                                        from 户表报装工单表 main 
                                            left join LANDFLOWGLOB log on log.案件编号=main.工单编号
	                                        where 1=1 and (main.是否删除 is null or main.是否删除 <> '1')
	                                        and main.施工单位 = '{1}' 
	                                        and main.建议性质 = '{2}'", type == "用户水表数" ? "户表_用户信息整合表 where 工单编号 in " : "", SqlText(builderName), SqlText(nodename))
                                            ;

                        // Filtering on the left-joined log keeps only work orders that have an
                        // activity 326 record completed within the range; DISTINCT above stops
                        // several log rows per order from being counted twice.
                        if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate))
                        {
                            sql += string.Format(" and  log.办结时间>='{0}' and log.办结时间<='{1}' and log.活动ID=326", SqlText(startDate), SqlText(endDate));
                        }
                        // Closes the parenthesis and, for the derived-table form only, adds the
                        // alias T that SQL Server requires.
                        sql += (string.Format(" ){0} ", type == "用户水表数" ? " " : "T"));

                        string totalCount = "0";

                        // Any failure of a single cell's query leaves that cell at "0" and lets
                        // the remaining cells continue.
                        try
                        {
                            totalCount = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql).Rows[0]["数量"].ToString();
                        }
                        catch
                        {

                        }

                        dataRow[builderName] = totalCount;//合计数量
                    }
                    dtTarget.Rows.Add(dataRow);
                }


                // The total row is added before the total column, so the bottom-right cell becomes
                // the grand total.
                dtTarget = VerticalSum("工程性质", dtTarget);
                dtTarget = HorizontalSumByField(dtTarget);

            }
            catch (Exception)
            {

            }
            finally
            {
                // In the finally block the table is always named and serialised, even after an
                // exception, so the caller gets whatever was built so far; a serialisation failure
                // yields an empty string.
                dtTarget.TableName = "SBAZDT";
                try
                {
                    jsonStr.Append(Robot.ConvertToJson.ToJson(dtTarget));
                }
                catch (Exception)
                {
                }
            }
            return jsonStr.ToString();
        }

        public DataTable VerticalSum(string sumFieldName, DataTable dt)
        {
            // Appends one row holding each column's integer total, with "合计" in the label column.
            // An empty table is returned unchanged.
            if (dt.Rows.Count > 0)
            {
                try
                {
                    // Built before any sums; it is added only if every column sums without error.
                    DataRow sumRow = dt.NewRow();
                    foreach (DataColumn col in dt.Columns)
                    {
                        if (col.ColumnName == sumFieldName)
                        {
                            sumRow[sumFieldName] = "合计";
                        }
                        else
                        {
                            string dName = col.ColumnName.ToString();
                            // Each cell is read as a string and converted; a null cell counts as
                            // 0. A non-numeric cell throws, and the catch below swallows it, so
                            // the table comes back with no total row.
                            int sumValue = dt.AsEnumerable().Select(t => new { value = Convert.ToInt32(t.Field<string>(dName)) }).Sum(query => query.value);
                            sumRow[col.ColumnName] = sumValue.ToString();
                        }
                    }
                    dt.Rows.Add(sumRow);
                }
                catch (Exception e)
                {

                }
            }
            return dt;
        }

        #endregion

        #region--------工程合同待审--------


        public List<ContractModel> GetContractToExamineWorkload(
            string taskType,
            string projectStation,
            int pageIndex,
            int pageSize,
            string sortFields,
            string direction,
            string caseInfo,
            out string statusCode,
            out string errMsg,
            out int totalNum
        )
        {
            // Success values are set first; only a failed data query changes them.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<ContractModel> conModelList = new List<ContractModel>();
            // 待审核工作量
            string strSql =
                @"select t.* from (select fxzsh.*,kfsh.客服部审核,kfsh.客服部审核时间,zxsh.中型合同审核,zxsh.中型合同审核时间,dxsh.大型合同审核,dxsh.大型合同审核时间 from
                           (select 申请号,受理号,建议性质,工程名称,工程地址,签订合同工程款,分中心,fzx.操作人名称 as 分中心审核,fzx.操作时间 as 分中心审核时间,fzx.工单编号 from 户表报装工单表 t 
                           join 工单历史操作记录表 fzx on t.工单编号 = fzx.工单编号 where fzx.节点名称 = '分中心项目审核' and fzx.移交方向 = 1 
                           and fzx.操作时间 = (select max(操作时间) from 工单历史操作记录表 where 节点名称 = '分中心项目审核' and 工单编号 = fzx.工单编号 and 移交方向 = 1)) fxzsh 
                           left join 
                           (select kf.操作人名称 as 客服部审核,kf.操作时间 as 客服部审核时间,kf.工单编号 from 工单历史操作记录表 kf where kf.节点名称 = '客服部合同审核' and kf.移交方向 = 1 
                           and kf.操作时间 = (select max(操作时间) from 工单历史操作记录表 where 节点名称 = '客服部合同审核' and 工单编号 = kf.工单编号 and 移交方向 = 1)) kfsh on fxzsh.工单编号 = kfsh.工单编号
                           left join 
                           (select zx.操作人名称 as 中型合同审核,zx.操作时间 as 中型合同审核时间,zx.工单编号 from 工单历史操作记录表 zx where zx.节点名称 = '中型合同审核' and zx.移交方向 = 1 
                           and zx.操作时间 = (select max(操作时间) from 工单历史操作记录表 where 节点名称 = '中型合同审核' and 工单编号 = zx.工单编号 and 移交方向 = 1)) zxsh on fxzsh.工单编号 = zxsh.工单编号
                           left join 
                           (select dx.操作人名称 as 大型合同审核,dx.操作时间 as 大型合同审核时间,dx.工单编号 from 工单历史操作记录表 dx where dx.节点名称 = '大型合同审核' and dx.移交方向 = 1 
                           and dx.操作时间 = (select max(操作时间) from 工单历史操作记录表 where 节点名称 = '大型合同审核' and 工单编号 = dx.工单编号 and 移交方向 = 1)) dxsh on fxzsh.工单编号 = dxsh.工单编号) t where 1=1";

            // The SQL above returns one row per work order that passed "分中心项目审核", with the
            // operator and time of its latest forward transfer (移交方向 = 1) at that node. The three
            // later review stages are left joined, so a stage not yet reached leaves NULL name and
            // time. Filters apply to the outer wrapper t.
            if (!string.IsNullOrEmpty(taskType))
            {
                strSql = strSql + " and t.建议性质 = '" + SqlText(taskType) + "'";
            }
            if (!string.IsNullOrEmpty(projectStation))
            {
                strSql = strSql + " and t.分中心 = '" + SqlText(projectStation) + "'";
            }
            if (!string.IsNullOrEmpty(caseInfo))
            {
                // One search box matches a substring of either the application number or the
                // acceptance number.
                strSql = strSql + " and (t.申请号 like '%" + SqlText(caseInfo) + "%' or t.受理号 like '%" + SqlText(caseInfo) + "%')";
            }

            //开口的sql
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            // Paging needs a positive size and index and a non-blank sort field; otherwise the
            // whole set is returned unsorted.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1; //开始序号
                // For pageSize 10 and pageIndex 2: start 11 and end 21.
                int end = pageSize * pageIndex + 1; //结束序号
                //闭口的sql
                strSql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, start, end, direction == "desc");
            }

            // This call writes its own errMsg, replacing any message left by the count above, so
            // only a data-query error sets "1001".
            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strSql,out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return conModelList; //错误记录信息
            }

            // Times go through ToDateString, and a missing review stage maps to whatever it
            // returns for NULL.
            foreach (DataRow dr in dataTable.Rows)
            {
                ContractModel gcDiModel = new ContractModel();
                gcDiModel.工单编号 = CityServer.Lawer.DBTool.ToString(dr["工单编号"]);
                gcDiModel.申请号 = CityServer.Lawer.DBTool.ToString(dr["申请号"]);
                gcDiModel.受理号 = CityServer.Lawer.DBTool.ToString(dr["受理号"]);
                gcDiModel.工程名称 = CityServer.Lawer.DBTool.ToString(dr["工程名称"]);
                gcDiModel.工程类型 = CityServer.Lawer.DBTool.ToString(dr["建议性质"]);
                gcDiModel.工程地址 = CityServer.Lawer.DBTool.ToString(dr["工程地址"]);
                gcDiModel.签订合同工程款 = CityServer.Lawer.DBTool.ToString(dr["签订合同工程款"]);
                gcDiModel.分中心审核 = CityServer.Lawer.DBTool.ToString(dr["分中心审核"]);
                gcDiModel.分中心审核时间 = CityServer.Lawer.DBTool.ToDateString(dr["分中心审核时间"]);
                gcDiModel.客服部审核 = CityServer.Lawer.DBTool.ToString(dr["客服部审核"]);
                gcDiModel.客服部审核时间 = CityServer.Lawer.DBTool.ToDateString(dr["客服部审核时间"]);
                gcDiModel.中型合同审核 = CityServer.Lawer.DBTool.ToString(dr["中型合同审核"]);
                gcDiModel.中型合同审核时间 = CityServer.Lawer.DBTool.ToDateString(dr["中型合同审核时间"]);
                gcDiModel.大型合同审核 = CityServer.Lawer.DBTool.ToString(dr["大型合同审核"]);
                gcDiModel.大型合同审核时间 = CityServer.Lawer.DBTool.ToDateString(dr["大型合同审核时间"]);
                conModelList.Add(gcDiModel);
            }
            return conModelList;
           
        }
        public string ExportContractToExamineWorkload(
               string taskType,
               string projectStation,
               string pageSize,
               string pageIndex,
               string sortFields,
               string direction,
               string caseInfo,
               out string statusCode,
               out string errMsg
           )
        {
            // Its status and message are passed straight to the query and then to the export, so
            // their final values come from Export2Excel.
            statusCode = "0000";
            errMsg = "";
            int totalNum = 0;
            int pSzie = 0;
            int pIndex = 0;
            // Text that is not a number becomes 0, which turns paging off, so the whole filtered
            // list is exported.
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSzie);
          
            // The count is requested only to satisfy the signature and is not used.
            List<ContractModel> list = GetContractToExamineWorkload(taskType, projectStation, pIndex, pSzie, sortFields, direction, caseInfo, out statusCode, out errMsg, out totalNum);

            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("序号");
            dataTable.Columns.Add("申请号");
            dataTable.Columns.Add("受理号");
            dataTable.Columns.Add("工程类型");
            dataTable.Columns.Add("工程名称");
            dataTable.Columns.Add("工程地址");
            dataTable.Columns.Add("签订合同工程款");
            dataTable.Columns.Add("分中心审核");
            dataTable.Columns.Add("分中心审核时间");
            dataTable.Columns.Add("客服部审核");
            dataTable.Columns.Add("客服部审核时间");
            dataTable.Columns.Add("中型合同审核");
            dataTable.Columns.Add("中型合同审核时间");
            dataTable.Columns.Add("大型合同审核");
            dataTable.Columns.Add("大型合同审核时间");

            for (int i = 0; i < list.Count; i++)
            {
                DataRow drSL = dataTable.NewRow();
                // Sequence numbers restart at 1 for every export, even when a single page is
                // exported.
                drSL["序号"] = (i + 1).ToString();
                drSL["申请号"] = list[i].申请号;
                drSL["受理号"] = list[i].受理号;
                drSL["工程类型"] = list[i].工程类型;
                drSL["工程名称"] = list[i].工程名称;
                drSL["工程地址"] = list[i].工程地址;
                drSL["签订合同工程款"] = list[i].签订合同工程款;
                drSL["分中心审核"] = list[i].分中心审核;
                drSL["分中心审核时间"] = list[i].分中心审核时间;
                drSL["客服部审核"] = list[i].客服部审核;
                drSL["客服部审核时间"] = list[i].客服部审核时间;
                drSL["中型合同审核"] = list[i].中型合同审核;
                drSL["中型合同审核时间"] = list[i].中型合同审核时间;
                drSL["大型合同审核"] = list[i].大型合同审核;
                drSL["大型合同审核时间"] = list[i].大型合同审核时间;
                dataTable.Rows.Add(drSL);
            }
            // The returned string and the final status come from the export helper, with the given
            // report title.
            return CitySupport.ExportOper.Export2Excel(dataTable, "合同审核工作量统计报表", out statusCode, out errMsg);
      
        }
        #endregion


        /// <summary>
        /// 工程预算工作量统计
        /// </summary>
        /// <param name="YsStartDate">开始时间</param>
        /// <param name="YsEndDate">结束时间</param>
        /// <param name="projectTypeID">工程类型</param>
        /// <param name="acceptNo">受理号</param>
        /// <param name="designerID">预算人</param>
        /// <param name="areaID">所属分中心</param>
        /// <returns></returns>
        public List<GCYSStatisticModel> GCYSStatistic(
            string userid,
            string areaID,
            string stationID,
            string builderID,
            string YsStartDate,
            string YsEndDate,
            string projectTypeID,
            string acceptNo,
            string designerID,
            int pageIndex,
            int pageSize,
            string sortFields,
            string direction,
            out int nTotalNum,
            out string strStatusCode,
            out string strErrMsg,
            out string type,
            out string jsonOrSql
        )
        {
            // Only work orders with a non-empty 受理号 are reported. Style 23 renders dates as
            // yyyy-mm-dd, so the date columns arrive without a time part.
            string sql = string.Format(@"select  main.受理号,main.建议性质 as 工程类型,main.工程名称,main.工程地址,main.预算工程款,main.水损总价,main.预算人姓名 as 预算人
                                        ,convert(varchar(10), main.预算时间, 23) as 预算日期,main.合同工程款 as 拟定合同工程款,main.合同款批减,main.签订合同工程款,convert(varchar(10), main.客户签订合同日期, 23) as 客户签订合同日期
                                        ,main.红线外预算,main.设计费,main.监理费 
                                        from 户表报装工单表 main where 1=1 and main.受理号 is not null and main.受理号 <> '' ");

            if (!string.IsNullOrWhiteSpace(areaID))
            {
                sql += string.Format(" and main.分中心='{0}'", SqlText(areaID));
            }
            if (!string.IsNullOrWhiteSpace(stationID))
            {
                sql += string.Format(" and main.站点='{0}'", SqlText(stationID));
            }
            if (!string.IsNullOrWhiteSpace(builderID))
            {
                sql += string.Format(" and main.施工单位='{0}'", SqlText(builderID));
            }
            // Both ends are needed; the bounds are inclusive text literals, so a bare end date
            // such as "2021-03-31" is read by the database as that day's midnight.
            if (!string.IsNullOrWhiteSpace(YsStartDate) && !string.IsNullOrWhiteSpace(YsEndDate))
            {
                sql += string.Format(" and main.预算时间>='{0}' and main.预算时间<='{1}'", SqlText(YsStartDate), SqlText(YsEndDate));
            }
            if (!string.IsNullOrWhiteSpace(projectTypeID))
            {
                sql += string.Format(" and main.建议性质='{0}'", SqlText(projectTypeID));
            }
            if (!string.IsNullOrWhiteSpace(acceptNo))
            {
                sql += string.Format(" and main.受理号='{0}'", SqlText(acceptNo));
            }
            if (!string.IsNullOrWhiteSpace(designerID))
            {
                // Despite its name, designerID is matched against the stored budget person's name.
                sql += string.Format(" and main.预算人姓名='{0}'", SqlText(designerID));
            }


            List<GCYSStatisticModel> RecordList = new List<GCYSStatisticModel>();
            RalveNia.DAL.SoldeNex.Statistic DAL = new RalveNia.DAL.SoldeNex.Statistic();
            // The count runs outside the try, so a failure here reaches the caller instead of
            // setting strStatusCode.
            nTotalNum = DAL.getSumFromSql(sql);
            strStatusCode = "";
            strErrMsg = "";
            // The caller also receives the unpaged filter SQL, marked with type "sql".
            type = "sql";
            jsonOrSql = sql;
            try
            {
                // DAL.paging1 wraps the filter SQL for the requested page, sort fields and
                // direction before it is executed.
                DataTable RecordTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(DAL.paging1(sql, pageIndex, pageSize, sortFields, direction));
                int count = RecordTable.Rows.Count;

                if (RecordTable != null && count > 0)
                {
                    // Computes the number of the last page: 45 rows at 20 per page give 2.25,
                    // rounded up to 3. A pageSize of 0 throws DivideByZeroException here, which
                    // the catch turns into "-1".
                    decimal x = decimal.Parse(nTotalNum.ToString("0.00")) / decimal.Parse(pageSize.ToString("0.00"));
                    int z = (int)Math.Ceiling(x);
                    if (pageIndex == z)
                    {
                        // The sum row is added only on the last page, so it appears once across
                        // the whole paging sequence.
                        DataRow endRecord = DAL.AddSumByTargetFieldsViaSql("新工程预算明细", sql);
                        RecordTable.ImportRow(endRecord);
                    }
                    int RecordCount = RecordTable.Rows.Count;
                    for (int i = 0; i < RecordCount; i++)
                    {
                        DataRow Record = RecordTable.Rows[i];
                        GCYSStatisticModel RecordModel = new GCYSStatisticModel();

                        RecordModel.AcceptNo = Record["受理号"].ToString();
                        RecordModel.ProjectName = Record["工程名称"].ToString();
                        RecordModel.ProjectAddr = Record["工程地址"].ToString();
                        RecordModel.ProjectType = Record["工程类型"].ToString();
                        RecordModel.PrjFeeMinus = Record["合同款批减"].ToString();
                        RecordModel.GotPrjFee = Record["拟定合同工程款"].ToString();
                        RecordModel.WaterLossSum = Record["水损总价"].ToString();
                        RecordModel.PrjFeeForCons = Record["签订合同工程款"].ToString();
                        RecordModel.YsMan = Record["预算人"].ToString();
                        RecordModel.YsDate = Record["预算日期"].ToString();
                        RecordModel.YsPrjFee = Record["预算工程款"].ToString();
                        RecordModel.ContractDate = Record["客户签订合同日期"].ToString();
                        RecordModel.OffRedLineBudget = Record["红线外预算"].ToString();
                        RecordModel.DesignFee = Record["设计费"].ToString();
                        RecordModel.SupervisionFee = Record["监理费"].ToString();

                        RecordList.Add(RecordModel);
                    }
                }
                else
                {
                    // An empty result is reported as "0" with "无数据"; a successful result leaves
                    // the status as an empty string.
                    strStatusCode = "0";
                    strErrMsg = "无数据";
                }
            }
            catch (Exception ex)
            {
                // Any exception during query or mapping returns the rows mapped so far with "-1"
                // and the exception text.
                strStatusCode = "-1";
                strErrMsg = ex.Message.ToString();
            }
            return RecordList;
        }
        #region-----------二次供水安装验收------------

        public List<CheckModel> GetCheckStatisticsInfo(string dateFrom
            , string dateTo
            , string form
            , string manufactor
            , string examinePer
            , string checkPer
            , int pageIndex
            , int pageSize
            , string sortFields
            , string direction
            , string caseInfo
            , out string statusCode
            , out string errMsg
            , out int totalNum
            )
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            // The query below pairs each work order's "二次加压确认" record, as reviewer and review
            // time, with its "二供验收" record, as acceptor and acceptance time, matched on 受理号. Each
            // side uses the record with the latest time at that node in any direction and keeps it
            // only if that record is a forward transfer, so an order whose latest record there is
            // not forward drops out. Orders with no acceptance yet keep NULL acceptor fields.
            List<CheckModel> resultModel = new List<CheckModel>();
            // 存放列表的查询条件
            string strSqlCommon =
                @"select sy.* from (select s.*,y.验收人,y.验收时间 from 
        (select t .受理号,t.工程名称,t.工程地址,t.二次加压形式,t.二供设备厂家,t1.操作人名称 as 审核人,t1.操作时间 as 审核时间 from 户表报装工单表 t 
        left join 工单历史操作记录表 t1 on t.工单编号 = t1.工单编号 where t1.节点名称 = '二次加压确认' and 移交方向 = 1 
        and t1.操作时间 = (select max(操作时间)  from 工单历史操作记录表 t2 where t2.工单编号 = t.工单编号 and t2.节点名称 = '二次加压确认' )) s 
        left join (select t .受理号,t.工程名称,t.工程地址,t.二次加压形式,t.二供设备厂家,t1.操作人名称 as 验收人,t1.操作时间 as 验收时间 from 户表报装工单表 t 
        left join 工单历史操作记录表 t1 on t.工单编号 = t1.工单编号 where t1.节点名称 = '二供验收' and 移交方向 = 1 
        and t1.操作时间 = (select max(操作时间)  from 工单历史操作记录表 t2 where t2.工单编号 = t.工单编号 and t2.节点名称 = '二供验收' )) y on s.受理号 = y.受理号) as sy where 1=1";

            // 1 条件过滤1 
            if (!string.IsNullOrWhiteSpace(form))
            {
                // Filters refer to the outer alias sy, whose columns already merge both stages.
                strSqlCommon += " and 二次加压形式 = '" + SqlText(form) + "'";
            }

            if (!string.IsNullOrWhiteSpace(manufactor))
            {
                strSqlCommon += " and 二供设备厂家 = '" + SqlText(manufactor) + "'";
            }
            //条件二：：审核人
            if (!string.IsNullOrEmpty(examinePer))
            {
                strSqlCommon += " and 审核人='" + SqlText(examinePer) + "'";
            }
            //条件三：验收人
            if (!string.IsNullOrEmpty(checkPer))
            {
                strSqlCommon += " and 验收人='" + SqlText(checkPer) + "'";
            }
            //条件四：查询时间

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Because the date range tests 验收时间, orders not yet accepted, whose time is NULL,
                // drop out whenever a range is given.
                strSqlCommon += " and 验收时间 >= '" + SqlText(dateFrom) + "' and 验收时间 <= '" + SqlText(dateTo) + "'" ;
            }

            //条件五：查询受理号
            if (!string.IsNullOrEmpty(caseInfo))
            {
                // Prefix match only: "AB" finds "AB123" but not "XAB1", unlike the substring
                // search in the contract report.
                strSqlCommon += " and 受理号 like '" + SqlText(caseInfo) + "%'";
            }

            //开口的sql
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(strSqlCommon, ref errMsg);
            // Same paging rule as the contract report: positive size and index plus a sort field,
            // otherwise everything unsorted.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1; //开始序号
                int end = pageSize * pageIndex + 1; //结束序号
                //闭口的sql
                strSqlCommon = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSqlCommon, sortFields, start, end, direction == "desc");
            }

            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strSqlCommon, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return resultModel; //错误记录信息
            }

            foreach (DataRow dr in dataTable.Rows)
            {
                CheckModel gcDiModel = new CheckModel();
                gcDiModel.受理号 = CityServer.Lawer.DBTool.ToString(dr["受理号"]);
                gcDiModel.工程名称 = CityServer.Lawer.DBTool.ToString(dr["工程名称"]);
                gcDiModel.工程地址 = CityServer.Lawer.DBTool.ToString(dr["工程地址"]);
                gcDiModel.核定加压形式 = CityServer.Lawer.DBTool.ToString(dr["二次加压形式"]);
                gcDiModel.设备厂家 = CityServer.Lawer.DBTool.ToString(dr["二供设备厂家"]);
                gcDiModel.审核人 = CityServer.Lawer.DBTool.ToString(dr["审核人"]);
                // Times are copied with plain ToString, so they keep the database's full date-time
                // text.
                gcDiModel.审核通过时间 = CityServer.Lawer.DBTool.ToString(dr["审核时间"]);
                gcDiModel.验收负责人 = CityServer.Lawer.DBTool.ToString(dr["验收人"]);
                gcDiModel.验收通过时间 = CityServer.Lawer.DBTool.ToString(dr["验收时间"]);
                resultModel.Add(gcDiModel);
            }
            return resultModel;
        }
        public string ExporCheckStatistics(string dateFrom
            , string dateTo
            , string form
            , string manufactor
            , string examinePer
            , string checkPer
            , string pageIndex
            , string pageSize
            , string sortFields
            , string direction
            , string caseInfo
            , out string statusCode
            , out string errMsg
            )
        {
            // As in the contract export, the final status comes from the query and then from the
            // export call.
            statusCode = "0000";
            errMsg = "";
            int totalNum = 0;
            int pSzie = 0;
            int pIndex = 0;
            // Unparseable numbers become 0, which disables paging and exports every filtered row.
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSzie);
            List<CheckModel> list = GetCheckStatisticsInfo(dateFrom, dateTo, form, manufactor, examinePer, checkPer,
                pIndex, pSzie, sortFields, direction, caseInfo, out statusCode, out errMsg, out totalNum);

            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("序号");
            dataTable.Columns.Add("受理号");
            dataTable.Columns.Add("项目名称");
            dataTable.Columns.Add("项目地址");
            dataTable.Columns.Add("核定加压形式");
            dataTable.Columns.Add("设备厂家");
            dataTable.Columns.Add("审核通过时间");
            dataTable.Columns.Add("审核人");
            dataTable.Columns.Add("验收通过时间");
            dataTable.Columns.Add("验收负责人");

            for (int i = 0; i < list.Count; i++)
            {
                DataRow drSL = dataTable.NewRow();
                drSL["序号"] = (i + 1).ToString();
                drSL["受理号"] = list[i].受理号;
                drSL["项目名称"] = list[i].工程名称;
                drSL["项目地址"] = list[i].工程地址;
                drSL["核定加压形式"] = list[i].核定加压形式;
                drSL["设备厂家"] = list[i].设备厂家;
                drSL["审核通过时间"] = list[i].审核通过时间;
                drSL["审核人"] = list[i].审核人;
                drSL["验收通过时间"] = list[i].验收通过时间;
                drSL["验收负责人"] = list[i].验收负责人;
                dataTable.Rows.Add(drSL);
            }
            // Numbered rows are renamed to the export's own headings, for example 工程名称 as 项目名称,
            // before export.
            return CitySupport.ExportOper.Export2Excel(dataTable, "二次供水加压形式审核及设备安装验收统计", out statusCode, out errMsg);
        }
        #endregion
        public List<GCQFYHStatisticModel> GCQFYHStatistic(
            string userid,
            string areaID,
            string stationID,
            string projectTypeID,
            string acceptNo,
            string projectStatus,
            string SlstartDate,
            string SlendDate,
            int pageIndex,
            int pageSize,
            string sortFields,
            string direction,
            string workState,
            string sendStartDate,
            string sendEndDate,
            out int nTotalNum,
            out string strStatusCode,
            out string strErrMsg,
            out string type,
            out string jsonOrSql
        )
        {
            // Three nested layers: the innermost joins work order, event, latest flow record, case
            // info, hold remarks and paid totals; the middle adds 是否派工, which is "已派工" when the
            // order's newest activity 327 log record exists; the outermost lets workState filter
            // on that computed column.
            string sql = string.Format(@"select * from (select 受理号,受理日期,工程类型,工程名称,
                                        (case when(select count(*) from[LANDFLOWGLOB] log1 where log1.ID0 = (
                                            SELECT max(log.ID0) FROM LANDFLOWGLOB log WHERE log.活动ID = 327 and log.案件编号 = T.工单编号)) > 0 then '已派工' else '未派工' end) 是否派工,工程地址,客户名称,联系人,签订合同工程款,收费总金额,欠费总金额,状态,挂起备注
                                        from (select main.受理号,convert(varchar(10), even.受理时间, 23) as 受理日期,main.建议性质 as 工程类型,
					                    case when caseinfo.状态标志 = 1 then '已完成' when caseinfo.历史标志 = 1 then '注销' when caseinfo.历史标志 = 16 then '挂起' else '进行中' end as 状态
                                        , isnull(totalFee.TOTALFEE, 0) as 收费总金额
                                        , main.联系人
                                        , main.工程名称 as 客户名称
                                        , main.工程地址 
                                        , main.工单编号
                                        , main.工程名称 
                                        , [FLOW_DEPOIST].[沉淀意见] as 挂起备注
                                        , main.签订合同工程款 
                                        , case when cast(cast((签订合同工程款 - isnull(totalFee.TOTALFEE, 0)) as decimal(38,2)) as float) < 0 then 0 else cast(cast((签订合同工程款 - isnull(totalFee.TOTALFEE, 0)) as decimal(38,2)) as float) end as 欠费总金额
                                        from 户表报装工单表 main
                                        left join 户表报装事件表 even on even.工单编号 = main.工单编号
                                        left join [LANDFLOWGLOB] on main.工单编号 = [LANDFLOWGLOB].[案件编号] and [LANDFLOWGLOB].[ID0] in (select MAX([ID0]) from [LANDFLOWGLOB] where 1=1");
            // When a dispatch range is given, the "latest flow record" join is narrowed to
            // activity 327 records taken on within it. Dates are padded to 00:00:00 and 23:59:59
            // so both end days are fully included.
            if (!string.IsNullOrWhiteSpace(sendStartDate) && !string.IsNullOrWhiteSpace(sendEndDate))
            {
                sql += string.Format(" and 活动ID=327 and 承办时间>='{0}' and 承办时间<='{1}'", SqlText(sendStartDate) + " 00:00:00", SqlText(sendEndDate) + " 23:59:59");
            }
            // The hold remark comes from FLOW_DEPOIST rows with 沉淀状态 = 1 linked to that latest
            // flow record. Only payments marked "已付费" count toward 收费总金额.
            sql += string.Format(@" group by[LANDFLOWGLOB].[案件编号])left join FLOW_CASEINFO caseinfo on caseinfo.案件编号 = main.工单编号
                                        left join[FLOW_DEPOIST] on[FLOW_DEPOIST].[案件记录] = [LANDFLOWGLOB].[ID0] and[FLOW_DEPOIST].[沉淀状态] = 1
                                        left join(select 工单编号, sum(总计) TOTALFEE from 户表_用户付费信息表 where 付费状态 = '已付费' group by 工单编号) totalFee on totalFee.工单编号 = main.工单编号 where 1=1 ");
            if (!string.IsNullOrWhiteSpace(areaID))
            {
                sql += string.Format(" and main.分中心='{0}'", SqlText(areaID));
            }
            if (!string.IsNullOrWhiteSpace(stationID))
            {
                sql += string.Format(" and main.站点='{0}'", SqlText(stationID));
            }

            if (!string.IsNullOrWhiteSpace(projectTypeID))
            {
                sql += string.Format(" and main.建议性质='{0}'", SqlText(projectTypeID));
            }
            if (!string.IsNullOrWhiteSpace(acceptNo))
            {
                sql += string.Format(" and main.受理号='{0}'", SqlText(acceptNo));
            }
            if (!string.IsNullOrWhiteSpace(SlstartDate) && !string.IsNullOrWhiteSpace(SlendDate))
            {
                // Acceptance dates are padded to cover whole days, so "2021-03-01" to "2021-03-31"
                // covers all of March.
                sql += string.Format(" and even.受理时间>='{0}' and even.受理时间<='{1}'", SqlText(SlstartDate) + " 00:00:00", SqlText(SlendDate) + " 23:59:59");
            }
            if (!string.IsNullOrWhiteSpace(sendStartDate) && !string.IsNullOrWhiteSpace(sendEndDate))
            {
                // Turns the left join into a filter: only orders whose latest record lies in the
                // dispatch range remain.
                sql += string.Format(" and [LANDFLOWGLOB].活动ID is not null");
            }
            // Drops deleted orders and those without a signed amount or acceptance number. Arrears
            // = contract − paid, rounded to 2 decimals and floored at 0: contract 10000 and paid
            // 3000 give 7000.00, while paid 12000.5 gives 0.
            sql += string.Format(@" and (main.是否删除 is null or main.是否删除<>1) and 签订合同工程款 is not null and main.受理号 is not null and main.受理号<> '') t
                         where 1 = 1 AND 欠费总金额 >= 0");
            // Status comes from the case flags in order: 状态标志 = 1 is "已完成" before the 历史标志 values
            // 1 "注销" and 16 "挂起" are tested, and anything else is "进行中".
            if (!string.IsNullOrWhiteSpace(projectStatus))
            {
                sql += string.Format(" and 状态='{0}'", SqlText(projectStatus));
            }
            // Closes the middle layer so that workState below can test the 是否派工 column computed
            // there.
            sql += string.Format(" )t where 1=1");
            if (!string.IsNullOrWhiteSpace(workState))
            {
                sql += string.Format(" and 是否派工='{0}'", SqlText(workState));
            }


            List<GCQFYHStatisticModel> RecordList = new List<GCQFYHStatisticModel>();
            RalveNia.DAL.SoldeNex.Statistic DAL = new RalveNia.DAL.SoldeNex.Statistic();
            nTotalNum = DAL.getSumFromSql(sql);
            strStatusCode = "";
            strErrMsg = "";
            type = "sql";
            jsonOrSql = sql;
            try
            {

                // Runs against the business database through DatabaseDAL, unlike the earlier
                // reports that use CityServer.Lawer.
                DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(DAL.paging1(sql, pageIndex, pageSize, sortFields, direction));

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Last-page test: 40 rows at 20 per page give exactly 2, so the sum row goes
                    // on page 2; a pageSize of 0 throws and ends in "-1".
                    decimal x = decimal.Parse(nTotalNum.ToString("0.00")) / decimal.Parse(pageSize.ToString("0.00"));
                    int z = (int)Math.Ceiling(x);
                    if (pageIndex == z)
                    {
                        // The sum row is built from the same filter SQL, so it totals every
                        // matching order, not just this page.
                        DataRow endRecord = DAL.AddSumByTargetFieldsViaSql("新欠款费用明细", sql);
                        dt.ImportRow(endRecord);
                    }
                    int count = dt.Rows.Count;
                    for (int i = 0; i < count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        GCQFYHStatisticModel Record = new GCQFYHStatisticModel();
                        Record.受理号 = dr["受理号"].ToString();
                        Record.工程类型 = dr["工程类型"].ToString();
                        Record.工程名称 = dr["工程名称"].ToString();
                        Record.工程地址 = dr["工程地址"].ToString();
                        Record.客户名称 = dr["客户名称"].ToString();
                        Record.联系人 = dr["联系人"].ToString();
                        // The model's budget total is filled from the signed contract amount.
                        Record.预算总金额 = dr["签订合同工程款"].ToString();
                        Record.收费总金额 = dr["收费总金额"].ToString();
                        Record.欠费总金额 = dr["欠费总金额"].ToString();
                        Record.状态 = dr["状态"].ToString();
                        Record.挂起备注 = dr["挂起备注"].ToString();
                        Record.受理日期 = dr["受理日期"].ToString();
                        Record.是否派工 = dr["是否派工"].ToString();
                        RecordList.Add(Record);
                    }
                }
                else
                {
                    strStatusCode = "0";
                    strErrMsg = "无数据";
                }
            }
            catch (Exception ex)
            {
                strStatusCode = "-1";
                strErrMsg = ex.Message.ToString();
            }

            return RecordList;
        }
        /// <summary>
        ///  水损申请统计
        /// </summary>
        /// <returns></returns>
        public List<SSSLStatisticModel> GCSSSLStatisticList(
            string userid,
            string areaID,
            string stationID,
            string projectTypeID,
            string acceptNo,
            string settlementerID,
            string builder,
            string SlstartDate,
            string SlendDate,
            int pageIndex,
            int pageSize,
            string sortFields,
            string direction,
            out int nTotalNum,
            out string strStatusCode,
            out string strerrMsg,
            out string type,
            out string jsonOrSql
        )
        {
            // Success values are set first, as in the other reports; they change only for an empty
            // result or an exception.
            strerrMsg = "";
            strStatusCode = "0000";
            nTotalNum = 0;
            type = "sql";
            List<SSSLStatisticModel> Recordlist = new List<SSSLStatisticModel>();
            // Comma join with the event table in the WHERE clause, so orders without an event row
            // are never listed.
            string sql1 = @"select t1.受理号,t1.建议性质 as 工程类型,t1.工程名称,t1.工程地址,t1.施工单位,t1.损失水量,t1.水损单价,t1.水损总价,t1.分中心 as 所属分中心,t2.受理时间 as 受理日期 from 户表报装工单表 t1,户表报装事件表 t2 where t1.工单编号=t2.工单编号";
            if (!string.IsNullOrWhiteSpace(areaID))
            {
                sql1 += string.Format(" and t1.分中心='{0}'", SqlText(areaID));
            }
            if (!string.IsNullOrWhiteSpace(stationID))
            {
                sql1 += string.Format(" and t1.站点='{0}'", SqlText(stationID));
            }
            if (!string.IsNullOrWhiteSpace(projectTypeID))
            {
                sql1 += string.Format(" and t1.建议性质='{0}'", SqlText(projectTypeID));
            }
            if (!string.IsNullOrWhiteSpace(acceptNo))
            {
                // Acceptance number and settlement person are substring matches; builder is an
                // exact match.
                sql1 += string.Format(" and t1.受理号 like '%{0}%'", SqlText(acceptNo));
            }
            if (!string.IsNullOrWhiteSpace(settlementerID))
            {
                sql1 += string.Format(" and t1.结算人 like '%{0}%'", SqlText(settlementerID));
            }
            if (!string.IsNullOrWhiteSpace(builder))
            {
                sql1 += string.Format(" and t1.施工单位 = '{0}'", SqlText(builder));
            }
            if (!string.IsNullOrWhiteSpace(SlstartDate) && !string.IsNullOrWhiteSpace(SlendDate))
            {
                // The bounds are used as given, without time padding, so an end date with no time
                // stops at that day's midnight.
                sql1 += string.Format(" and t2.受理时间 >= '{0}' and t2.受理时间 <='{1}'", SqlText(SlstartDate), SqlText(SlendDate));
            }

            // Returns the unpaged filter SQL to the caller alongside type "sql".
            jsonOrSql = sql1;
            RalveNia.DAL.SoldeNex.Statistic DAL = new RalveNia.DAL.SoldeNex.Statistic();
            // Counted outside the try, so a failure here reaches the caller.
            nTotalNum = DAL.getSumFromSql(sql1);
            try
            {
                DataTable RecordTable = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(DAL.paging1(sql1, pageIndex, pageSize, sortFields, direction));

                if (RecordTable != null && RecordTable.Rows.Count > 0)
                {
                    // Same last-page rule as the other reports: 45 rows at 20 per page put the sum
                    // row on page 3 only.
                    decimal x = decimal.Parse(nTotalNum.ToString("0.00")) / decimal.Parse(pageSize.ToString("0.00"));
                    int z = (int)Math.Ceiling(x);
                    if (pageIndex == z)
                    {
                        DataRow endRecord = DAL.AddSumByTargetFieldsViaSql("新损失水量明细", sql1);
                        RecordTable.ImportRow(endRecord);
                    }
                    int RecordCount = RecordTable.Rows.Count;
                    foreach (DataRow dr in RecordTable.Rows)
                    {
                        SSSLStatisticModel RecordModel = new SSSLStatisticModel();
                        RecordModel.受理号 = CityServer.Lawer.DBTool.ToString(dr["受理号"]);
                        // The date is cut at the first space, leaving just the date part.
                        RecordModel.受理日期 = CityServer.Lawer.DBTool.ToDateString(dr["受理日期"]).Split(new Char[] { ' ' })[0];
                        RecordModel.工程类型 = CityServer.Lawer.DBTool.ToString(dr["工程类型"]);
                        RecordModel.工程名称 = CityServer.Lawer.DBTool.ToString(dr["工程名称"]);
                        RecordModel.工程地址 = CityServer.Lawer.DBTool.ToString(dr["工程地址"]);
                        RecordModel.施工单位 = CityServer.Lawer.DBTool.ToString(dr["施工单位"]);
                        RecordModel.损失水量 = CityServer.Lawer.DBTool.ToString(dr["损失水量"]);
                        RecordModel.水损单价 = CityServer.Lawer.DBTool.ToString(dr["水损单价"]);
                        RecordModel.水损总价 = CityServer.Lawer.DBTool.ToString(dr["水损总价"]);
                        RecordModel.所属分中心 = CityServer.Lawer.DBTool.ToString(dr["所属分中心"]);
                        Recordlist.Add(RecordModel);
                    }
                }
                else
                {
                    strStatusCode = "0";
                    strerrMsg = "无数据";
                }
            }
            catch (Exception ex)
            {
                strStatusCode = "-1";
                strerrMsg = ex.Message.ToString();
            }
            return Recordlist;
        }
        /// <summary>
        /// 工程结算统计
        /// </summary>
        /// <param name="JsStartDate"></param>
        /// <param name="JsEndDate"></param>
        /// <param name="projectTypeID"></param>
        /// <param name="acceptNo"></param>
        /// <param name="settlementerID"></param>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public List<JSStatisticModel> GSJSStatisticList(
            string userid,
            string areaID,
            string stationID,
            string JsStartDate,
            string JsEndDate,
            string projectTypeID,
            string acceptNo,
            string settlementerID,
            string builder,
            string jsdCode,
            int pageIndex,
            int pageSize,
            string sortFields,
            string direction,
            out int nTotalNum,
            out string strStatusCode,
            out string strerrMsg,
            out string type,
            out string jsonOrSql
            )
        {
            // Success values are set first and change only for an empty result or an exception.
            strerrMsg = "";
            strStatusCode = "0000";
            nTotalNum = 0;
            type = "sql";
            List<JSStatisticModel> Recordlist = new List<JSStatisticModel>();
            // Reads only 户表报装工单表, with columns renamed to the model's labels, for example 盈亏情况 as
            // 盈亏; the mapping loop reads these aliases, so the two must stay in step.
            string sql = @"select 用户结算金额,受理号,建议性质 as 工程类型,工程名称,工程地址,施工单位,签订合同工程款,拟标协议付款金额 as 拟标协议价,已收总金额 as 实收用户工程总价,最终工程造价,实际工程材料款,水表维护汇总价格 as 实际工程水表款,水损总价,管理费,施工进度款已付总金额 as 已付总金额,其他扣款 as 其它扣款,结算编号 as 结算单编号,最终结算金额 as 结算金额,盈亏情况 as 盈亏,结算人,结算时间 as 结算日期 from 户表报装工单表  where 1=1";
            if (!string.IsNullOrWhiteSpace(areaID))
            {
                sql += string.Format(" and 分中心='{0}'", SqlText(areaID));
            }
            if (!string.IsNullOrWhiteSpace(stationID))
            {
                sql += string.Format(" and 站点='{0}'", SqlText(stationID));
            }
            if (!string.IsNullOrWhiteSpace(projectTypeID))
            {
                sql += string.Format(" and 建议性质='{0}'", SqlText(projectTypeID));
            }
            if (!string.IsNullOrWhiteSpace(acceptNo))
            {
                // Acceptance number, settlement person and settlement number are substring
                // matches; builder is exact.
                sql += string.Format(" and 受理号 like '%{0}%'", SqlText(acceptNo));
            }
            if (!string.IsNullOrWhiteSpace(settlementerID))
            {
                sql += string.Format(" and 结算人 like '%{0}%'", SqlText(settlementerID));
            }
            if (!string.IsNullOrWhiteSpace(builder))
            {
                sql += string.Format(" and 施工单位 = '{0}'", SqlText(builder));
            }
            if (!string.IsNullOrWhiteSpace(jsdCode))
            {
                sql += string.Format(" and 结算编号 like '%{0}%'", SqlText(jsdCode));
            }
            // Inclusive text bounds on 结算时间, applied only when both are present.
            if (!string.IsNullOrWhiteSpace(JsStartDate) && !string.IsNullOrWhiteSpace(JsEndDate))
            {
                sql += string.Format(" and 结算时间 >= '{0}' and 结算时间 <='{1}'", SqlText(JsStartDate), SqlText(JsEndDate));
            }
            RalveNia.DAL.SoldeNex.Statistic DAL = new RalveNia.DAL.SoldeNex.Statistic();
            // Counted outside the try, so a failure here reaches the caller.
            nTotalNum = DAL.getSumFromSql(sql);
            type = "sql";
            jsonOrSql = sql;
            try
            {
                DataTable RecordTable = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(DAL.paging1(sql, pageIndex, pageSize, sortFields, direction));
                if (RecordTable != null && RecordTable.Rows.Count > 0)
                {
                    // Last page = ceiling(total / pageSize); only that page gets the sum row from
                    // AddSumByTargetFieldsViaSql.
                    decimal x = decimal.Parse(nTotalNum.ToString("0.00")) / decimal.Parse(pageSize.ToString("0.00"));
                    int z = (int)Math.Ceiling(x);
                    if (pageIndex == z)
                    {
                        DataRow endRecord = DAL.AddSumByTargetFieldsViaSql("新工程结算明细", sql);
                        RecordTable.ImportRow(endRecord);
                    }
                    int RecordCount = RecordTable.Rows.Count;
                    for (int i = 0; i < RecordCount; i++)
                    {
                        DataRow Record = RecordTable.Rows[i];
                        JSStatisticModel RecordModel = new JSStatisticModel();
                        RecordModel.受理号 = CityServer.Lawer.DBTool.ToString(Record["受理号"]);
                        RecordModel.工程类型 = CityServer.Lawer.DBTool.ToString(Record["工程类型"]);
                        RecordModel.工程名称 = CityServer.Lawer.DBTool.ToString(Record["工程名称"]);
                        RecordModel.工程地址 = CityServer.Lawer.DBTool.ToString(Record["工程地址"]);
                        RecordModel.施工单位 = CityServer.Lawer.DBTool.ToString(Record["施工单位"]);
                        RecordModel.签订合同工程款 = CityServer.Lawer.DBTool.ToString(Record["签订合同工程款"]);
                        RecordModel.拟标协议价 = CityServer.Lawer.DBTool.ToString(Record["拟标协议价"]);
                        RecordModel.用户结算金额 = CityServer.Lawer.DBTool.ToString(Record["用户结算金额"]);
                        RecordModel.实收用户工程总价 = CityServer.Lawer.DBTool.ToString(Record["实收用户工程总价"]);
                        RecordModel.最终工程造价 = CityServer.Lawer.DBTool.ToString(Record["最终工程造价"]);
                        RecordModel.实际工程材料款 = CityServer.Lawer.DBTool.ToString(Record["实际工程材料款"]);
                        RecordModel.实际工程水表款 = CityServer.Lawer.DBTool.ToString(Record["实际工程水表款"]);
                        RecordModel.水损总价 = CityServer.Lawer.DBTool.ToString(Record["水损总价"]);
                        RecordModel.管理费 = CityServer.Lawer.DBTool.ToString(Record["管理费"]);
                        RecordModel.已付总金额 = CityServer.Lawer.DBTool.ToString(Record["已付总金额"]);
                        RecordModel.其它扣款 = CityServer.Lawer.DBTool.ToString(Record["其它扣款"]);
                        RecordModel.结算单编号 = CityServer.Lawer.DBTool.ToString(Record["结算单编号"]);
                        RecordModel.结算金额 = CityServer.Lawer.DBTool.ToString(Record["结算金额"]);
                        RecordModel.盈亏 = CityServer.Lawer.DBTool.ToString(Record["盈亏"]);
                        RecordModel.结算人 = CityServer.Lawer.DBTool.ToString(Record["结算人"]);
                        // Keeps only the text before the first space of the settlement date.
                        RecordModel.结算日期 = CityServer.Lawer.DBTool.ToDateString(Record["结算日期"]).Split(new Char[] { ' ' })[0];
                        Recordlist.Add(RecordModel);
                    }
                }
                else
                {
                    strStatusCode = "0";
                    strerrMsg = "无数据";
                }
            }
            catch (Exception ex)
            {
                strStatusCode = "-1";
                strerrMsg = ex.Message.ToString();
            }
            return Recordlist;
        }

        // 转义SQL字符串中的单引号
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a single-quoted SQL literal:
            // O'Neil becomes O''Neil. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        // 将排序字段逐个作为列名引用
        private static string SqlOrderFields(string fields)
        {
            // Blank or null input comes back unchanged.
            if (string.IsNullOrWhiteSpace(fields))
            {
                return fields;
            }
            // Splits on commas, trims spaces and any existing brackets, doubles an inner "]", then
            // re-brackets each name: "a, [b]" becomes "[a],[b]" and "x]y" becomes "[x]]y]". A
            // direction written inside a field, such as "a desc", would be bracketed as part of
            // the name.
            return string.Join(",", fields.Split(',')
                .Select(f => "[" + f.Trim().Trim('[', ']').Replace("]", "]]") + "]")
                .ToArray());
        }
    }
}
