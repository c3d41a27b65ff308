using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System.Data.SqlClient;
using RalveNia.DAL.DBUtility;


namespace Peldavia.MapGISCitySvr.CityServer_ProjectReport.Code.DAL
{
    /// <summary>
    /// 统计模块操作类
    /// </summary>
    public class StatisticOpr
    {
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string EscapeSqlValue(string value)
        {
            // Doubling each single quote lets the value sit inside a '...' SQL literal, e.g. a'b
            // becomes a''b. A null input is returned unchanged, and string.Format renders it as
            // nothing inside the quotes.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 取逗号分隔字符串中的某一段，不存在时返回空串
        /// </summary>
        private string SplitPart(string value, int index)
        {
            // An empty input splits into a single empty part, so index 0 of "" yields "" and index
            // 1 yields "" through the bounds check below.
            string[] parts = value.Split(',');
            // Callers use this where a helper may have failed and returned "" instead of
            // "amount,length", so a missing second part becomes "" rather than an
            // IndexOutOfRangeException.
            return index < parts.Length ? parts[index] : "";
        }

        /// <summary>
        /// 数值转为以万为单位
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public string ConvertToWan(string t)
        {
            // Starts at 0 so that input that does not parse, such as "" or null, still produces
            // "0.00".
            float data = 0;
            try
            {
                // TryParse writes 0 into data when parsing fails, so the division below then gives
                // 0.
                float.TryParse(t, out data);
                // Scales to units of ten thousand, e.g. "123456" parses to 123456, becomes 12.3456
                // and is formatted as "12.35".
                data = data / 10000;
            }
            catch (Exception e) { };
            // "#0.00" keeps at least one integer digit and exactly two decimals, so 0.5 is shown
            // as "0.50".
            return data.ToString("#0.00");

        }

        /// <summary>
        /// 工程状态查询 sql辅助方法
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public string getStatusSqlHelper(string status)
        {
            // Returns an SQL fragment that callers append after their own WHERE conditions. It
            // refers to the aliases project, audit and bag, so any query using it must define
            // those aliases. An unrecognised status returns "" and adds no filter.
            string result = "";
            switch (status)
            {
                case "全部":
                    // A no-op condition, so "全部" leaves the query unfiltered while still returning
                    // a well-formed fragment.
                    result = " and 1=1 ";
                    break;
                case "在建":
                    // Each fragment's first line begins with "--", which turns only that line into
                    // an SQL comment; the conditions on the following lines stay active, so the
                    // line breaks inside these verbatim strings must be kept. In-progress means
                    // that neither approval amount is set on the joined audit row and the project
                    // state differs from the dictionary value named '竣工'.
                    result = @" -- and lastaccept.workfinishdate is null 
                             and audit.outapprovalmoney is null and audit.innerapprovalmoney is null
                             and project.PROJECTSTATE != (select top 1 NODEVALUE from SYSDATADICTIONARY where NODENAME='竣工') ";
                    break;
                case "竣工未审计":
                    // Completed but unaudited: the package has no audit record whose outer and
                    // inner approval money add up to more than zero, and the project state equals
                    // the completed dictionary value.
                    result = @" -- and lastaccept.workfinishdate is not null                             
                             and bag.id not in ( select itemid from renrilinbagaudit audit where 1=1 and (isnull(audit.outapprovalmoney, 0) + isnull(audit.innerapprovalmoney, 0)) > 0 )
                             and project.PROJECTSTATE = (select top 1 NODEVALUE from SYSDATADICTIONARY where NODENAME='竣工') ";
                    break;
                case "竣工已审计":
                    // Completed and audited: an audit row joined, and the package has at least one
                    // audit record with positive combined approval money.
                    result = @" -- and lastaccept.workfinishdate is not null                             
                            and audit.itemid is not null
                            and bag.id in ( select itemid from renrilinbagaudit audit where 1=1 and (isnull(audit.outapprovalmoney, 0) + isnull(audit.innerapprovalmoney, 0)) > 0 )
                            and project.PROJECTSTATE = (select top 1 NODEVALUE from SYSDATADICTIONARY where NODENAME='竣工') ";
                    break;
                default:
                    break;
            }
            return result;
        }

        // common
        /// <summary>
        /// 拼接 合并去重后的集合 作为 输出 DataTable的值
        /// </summary>
        /// <param name="mylist"></param>
        /// <returns></returns>
        public string ListDistinctJoinHelper(List<string> mylist)
        {
            // Joins the non-empty values of one column from several merged rows into a single
            // cell. For example, ["A", "", "A", "B"] becomes "A/B"; an empty list gives "".
            string result = "";
            if (mylist.Count >= 1)
            {
                // Empty strings are dropped before duplicates are removed, so blank cells add no
                // extra separators.
                string[] mydistinct = mylist.Where(p => !string.IsNullOrEmpty(p.ToString())).Distinct().ToArray();
                result = string.Join("/", mydistinct);
            }
            return result;
        }

        // common
        /// <summary>
        /// 相同工程编号，不相同工程名称合并为一行 辅助方法
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable MergeMoneyTableHelper(DataTable dt, out string errorString)
        {
            // Cleared up front so that callers see "" when the merge succeeds.
            errorString = "";
            // Clone copies the columns only, so the merged rows are built into an empty table with
            // the same schema.
            DataTable newTable = dt.Clone();
            if (dt.Rows.Count > 0)
            {
                try
                {
                    // 按照编号，进行分组
                    var result = dt.AsEnumerable().
                    Where(t =>
                    {
                        // Field<int> requires 项目编号1 to be a non-null int column; a DBNull or a
                        // different type throws here and lands in the catch below.
                        return t.Field<int>("项目编号1").ToString().Trim().Length > 0;
                    })
                    .GroupBy(t => new { t1 = t.Field<int>("项目编号1") }).Select(g => new { bagNo = g.Key.t1, count = g.Count() })
                    .ToList();
                    // 编号相同的合并
                    foreach (var currentGroup in result)
                    {
                        string currentNo = currentGroup.bagNo.ToString();
                        int count = currentGroup.count;
                        // 添加初始化行
                        DataRow newDr = newTable.NewRow();
                        // Only the id and the five text columns are set on the merged row; every
                        // other column stays DBNull for the caller to fill, including 序号.
                        newDr["项目编号1"] = currentNo;
                        List<string> mylist1 = new List<string>(); // 工程名称
                        List<string> mylist2 = new List<string>(); // 批复文号
                        List<string> mylist3 = new List<string>(); // 施工企业
                        List<string> mylist4 = new List<string>(); // 项目法人
                        List<string> mylist5 = new List<string>(); // 监理单位及现场
                        // 合并编号相同的 工程名称
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Compares text forms because currentNo was converted to a string;
                            // rows whose id text matches belong to the current group.
                            string sameNo = dr["项目编号1"].ToString();
                            // For a group with several rows, every matching row in the table is
                            // collected so their values can be joined.
                            if (currentNo == sameNo && count > 1)
                            {
                                mylist1.Add(dr["工程名称"].ToString());
                                mylist2.Add(dr["批复文号"].ToString());
                                mylist3.Add(dr["施工企业名称"].ToString());
                                mylist4.Add(dr["项目法人现场负责人"].ToString());
                                mylist5.Add(dr["监理单位及现场负责人"].ToString());
                            }
                            // For a single-row group the values are taken from the one matching
                            // row, and the scan stops there because no other row can match.
                            if (currentNo == sameNo && count < 2)
                            {
                                mylist1.Add(dr["工程名称"].ToString());
                                mylist2.Add(dr["批复文号"].ToString());
                                mylist3.Add(dr["施工企业名称"].ToString());
                                mylist4.Add(dr["项目法人现场负责人"].ToString());
                                mylist5.Add(dr["监理单位及现场负责人"].ToString());
                                break;
                            }
                        }
                        // Two source rows named "X" and "Y" under the same package id give "X/Y"
                        // here; identical names collapse to one entry.
                        newDr["工程名称"] = ListDistinctJoinHelper(mylist1);
                        newDr["批复文号"] = ListDistinctJoinHelper(mylist2);
                        newDr["施工企业名称"] = ListDistinctJoinHelper(mylist3);
                        newDr["项目法人现场负责人"] = ListDistinctJoinHelper(mylist4);
                        newDr["监理单位及现场负责人"] = ListDistinctJoinHelper(mylist5);

                        newTable.Rows.Add(newDr);
                    }
                }
                catch (Exception e)
                {
                    // Rows added before the exception stay in the returned table, so a failure can
                    // yield a partial merge alongside a non-empty errorString.
                    errorString = "合并工程出错: " + e.Message.ToString();
                }
            }
            return newTable;
        }

        /// <summary>
        /// 多条SQL语句的方法
        /// </summary>
        /// <param name="isThisYear"></param>
        /// <param name="bagId"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public string getSumMoneyHelper(string isThisYear, string bagId, string year)
        {
            // Dispatches on isThisYear to one query per figure and returns the value as text.
            // Multi-part results are joined with commas in a fixed order that the report methods
            // split by index. bagId is placed into the SQL without quotes, so it must be the
            // numeric package id text. Any exception not handled inside a case leaves result as it
            // was, usually "".
            string result = "";
            string sql = "";
            // 完成量查值语句
            string sql_Complete_Union = string.Format(@"
					select 
					'0' as 完成金额总计,
					1 as 行序,
 					sum(cast(month1.mthcompletelength as float)) as 完成长度总计
					from projectamfinimonth month1
					left join PROJECTBASEINFO main on month1.projectnum = main.PROJECTNUM
					left join PROJECTRELATEBAG relate on relate.PROJECTNUM = main.id
					where relate.itemname = {0}  Condition
				union 
          			select 					
					sum(cast(isnull(month1.CURRENCY, 0) as real)) as 完成金额总计,
					2 as 行序,
					'0' as 完成长度总计
					from PROJECTBASEINFO main 
					left join PROJECTAMFINIMONTH month1
					on main.PROJECTNUM = month1.PROJECTNUM
					left join PROJECTRELATEBAG bag on main.id = bag.PROJECTNUM
					where  
					bag.ITEMNAME = {1} Condition
					and month1.ID IN ( SELECT MAX (id) FROM PROJECTAMFINIMONTH GROUP BY PROJECTNUM, year, month) 			
					order by 行序
                ", bagId, bagId);

            // Template slots: {0} and {2} take the package id, while {1} and {3} take the period
            // filters for direct package payments and contract payments respectively. UNION ALL
            // keeps equal amounts from both sources, and isnull turns an empty sum into 0.
            string sql_1 = @"
		            SELECT
			            isnull(SUM(CAST(paynow AS FLOAT)), 0) AS 付款金额
		            FROM
                   (
                    select pay1.paynow from PROJECTPAYRECORD pay1 where bagid = {0} {1}
                union all 
			        select pay.paynow from contractbascinfo base
		            LEFT JOIN PROJECTPAYRECORD pay ON base.CONTRACTNUM = pay.CONTRACTNUM
		            WHERE base.ITEMID = {2} {3}
                   ) fund";
            try
            {
                switch (isThisYear)
                {
                    case "startDate": // 开工日期
                        // Earliest planned start date of any project in the package, formatted by
                        // style 120 and cut to varchar(10), giving the yyyy-mm-dd part.
                        sql = string.Format(@"
								select 
								min(convert(varchar(10) ,start.planworkdate , 120)) as 开工日期 
								from projectstart start
								left join PROJECTBASEINFO main on start.projectnum = main.PROJECTNUM
								left join PROJECTRELATEBAG relate on relate.PROJECTNUM = main.id
								where relate.itemname = {0} and start.planworkdate is not null", bagId);
                        DataTable startTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                        // MIN over no matching rows still returns one row holding NULL, which
                        // ToString turns into "".
                        if (startTable.Rows.Count > 0)
                        {
                            result = startTable.Rows[0]["开工日期"].ToString();
                        }
                        break;
                    case "finishDate":  // 竣工日期
                        // Latest work-finish date among the package's final acceptance records, in
                        // the same yyyy-mm-dd text form.
                        sql = string.Format(@"
								select 
								max(convert(varchar(10) , accept.workfinishdate , 120)) as 竣工日期 
								from PROJECTLASTACCEPT accept
								left join PROJECTBASEINFO main on accept.projectnum = main.PROJECTNUM
								left join PROJECTRELATEBAG relate on relate.PROJECTNUM = main.id
								where relate.itemname = {0} ", bagId);
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0]["竣工日期"].ToString();
                        break;
                    case "contractPrice":
                        // The result has the form "contract price,budget total". The first part is
                        // the sum of 施工 and 材料 contract prices, and the second is the package's
                        // total from projectamountbudget, e.g. "1200000,1500000". Both sums are
                        // wrapped in isnull, so an empty package gives "0,0".
                        sql = string.Format(@"
								select isnull(sum(cast(contractprice as float)), 0) as 项目施工合同价,
                                       isnull(sum(cast(CONTRACTBUDGET as float)), 0) as 项目施工合同预算价
								from contractbascinfo
								where contracttype in ('施工', '材料')
								and itemid = {0} ", bagId);
                        string sql2 = string.Format(@"
                                select isnull(sum(cast(budget.totalbudget as float)), 0) as 项目预算总价 from projectamountbudget budget 
                                LEFT JOIN PROJECTBASEINFO main on main.PROJECTNUM = budget.PROJECTNUM
                                left join projectrelatebag bag on  main.id = bag.projectnum
                                where bag.itemname = {0}", bagId);
                        DataRow contractPriceRow = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0];
                        DataRow budgetRow = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql2).Rows[0];
                        result = contractPriceRow["项目施工合同价"].ToString();
                        string yusuanzongjia = budgetRow["项目预算总价"].ToString();
                        // Callers read part 0 as the contract price and part 1 as the budget
                        // total, so this order must not change.
                        result = result + "," + yusuanzongjia;
                        break;
                    case "工期":
                        // Sum of planned durations across the package's start records; isnull
                        // makes it 0 when there are none.
                        sql = string.Format(@"
	                            select isnull(sum(cast(start.PLANDURATION as float)), 0) as 项目工期 from PROJECTSTART start 
                                left join PROJECTBASEINFO main on start.projectnum = main.projectnum
                                left join projectrelatebag bag on main.id = bag.projectnum
                                where bag.ITEMNAME = {0}", bagId);
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0]["项目工期"].ToString();
                        break;
                    case "变更金额":
                        // Sum of change amounts across the package's projects, 0 when none exist.
                        sql = string.Format(@"
                              select 
							  isnull(sum(cast(CHANGEAMOUNT as float)),0) as 变更金额
								from PROJECTCHANGEINFORMATION  change
								left join PROJECTBASEINFO main on change.projectnum = main.PROJECTNUM
								left join PROJECTRELATEBAG relate on relate.PROJECTNUM = main.id
								where relate.itemname = {0} ", bagId);
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0]["变更金额"].ToString();
                        break;
                    case "thisMonth":
                        // Here year carries "year,month"; a value without a comma throws
                        // IndexOutOfRangeException, which the outer catch turns into a "" result.
                        string thisMonthYear = year.Split(',')[0];
                        string thisMonthMonth = year.Split(',')[1];
                        // Year and month are compared as quoted text against the monthly record's
                        // year and month columns.
                        sql = sql_Complete_Union.Replace("Condition", string.Format(@"  and month1.year = '{0}'  and month1.month = '{1}' ", EscapeSqlValue(thisMonthYear), EscapeSqlValue(thisMonthMonth)));
                        DataRow thisMonthRow = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0];
                        // Rows[1] is the amount row and Rows[0] the length row because of the 行序
                        // ordering. The result is "amount,length", e.g. "35000,120.5".
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[1]["完成金额总计"].ToString();
                        result = result + "," + thisMonthRow["完成长度总计"].ToString();
                        break;
                    case "thisYear":
                        // Same union as thisMonth but filtered by year only; here year holds just
                        // the year text.
                        sql = sql_Complete_Union.Replace("Condition", string.Format(" and month1.year = '{0}' ", EscapeSqlValue(year)));
                        DataRow thisYearRow = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0];
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[1]["完成金额总计"].ToString();
                        result = result + "," + thisYearRow["完成长度总计"].ToString();
                        break;
                    case "allYear":
                        // Removing the token leaves both halves unfiltered by period, giving
                        // totals since the start of the work.
                        sql = sql_Complete_Union.Replace("Condition", "");
                        DataRow allYearRow = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0];
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[1]["完成金额总计"].ToString();
                        result = result + "," + allYearRow["完成长度总计"].ToString();
                        break;
                    case "audit":
                        // Reads the first audit record of the package and combines it with the
                        // materials total from sql3.
                        sql = string.Format("select isnull(OUTAPPROVALMONEY , 0) as 送审金额 , AUDIMONEY as 审定金额 from RENRILINBAGAUDIT where itemid = {0}", bagId);
                        string sql3 = string.Format(@"
										select 
										isnull(sum(cast(record.sumprice as real)) , 0) as 使用材料总价
										from PROJECTMATERIALSUSEDRECORD record
										left join projectbaseinfo main on record.projectid = main.id
										left join projectrelatebag relate on relate.projectnum = main.id
										where relate.itemname = {0} ", bagId);
                        // Default for when the inner try fails, so callers still find two parts.
                        result = "0,0";
                        try
                        {
                            DataTable auditTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                            DataTable sql3Table = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql3);

                            float outapprovalmoney = 0;
                            float audimoney = 0;
                            if (auditTable.Rows.Count > 0)
                            {
                                float.TryParse(auditTable.Rows[0]["送审金额"].ToString(), out outapprovalmoney); // 送审
                                float.TryParse(auditTable.Rows[0]["审定金额"].ToString(), out audimoney);    // 审定
                            }
                            if (sql3Table.Rows.Count > 0)
                            {
                                float sql3Money = 0;
                                float.TryParse(sql3Table.Rows[0]["使用材料总价"].ToString(), out sql3Money);
                                // The materials total is added to both the submitted and the
                                // approved amount. For example, submitted 100000, approved 90000
                                // and materials 5000 give "105000,95000".
                                outapprovalmoney += sql3Money;
                                audimoney += sql3Money;
                            }
                            result = string.Format("{0},{1}", outapprovalmoney.ToString(), audimoney.ToString());
                        }
                        catch (Exception e)
                        {
                            // 表为空时
                        }
                        break;
                    case "本月付款金额":
                        string fukuanYear = year.Split(',')[0];
                        string fukuanMonth = year.Split(',')[1];
                        string condition_1 = string.Format(" and year(pay1.RECORDTIME) = '{0}' and month(pay1.RECORDTIME) = '{1}' ", EscapeSqlValue(fukuanYear), EscapeSqlValue(fukuanMonth));
                        string condition_2 = string.Format(" and year(pay.RECORDTIME) = '{0}' and month(pay.RECORDTIME) = '{1}' ", EscapeSqlValue(fukuanYear), EscapeSqlValue(fukuanMonth));
                        // sql is still "" at this point, so the += yields just the formatted
                        // payment query. Part of year before the comma is the year, the part after
                        // it the month.
                        sql += string.Format(sql_1, bagId, condition_1, bagId, condition_2);
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0]["付款金额"].ToString();
                        break;
                    case "累计付款金额":
                        // sql_1 is overwritten with the formatted text; since each call takes one
                        // case, the template is not needed again.
                        sql_1 = string.Format(sql_1, bagId, "", bagId, "");
                        result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql_1).Rows[0]["付款金额"].ToString();
                        break;
                    case "审计状态_送审日期":
                        // 优先去拿外审状态的送审日期和金额
                        string sql_out = string.Format(@"
                                select distinct itemid, isnull(OUTAPPROVALMONEY, 0) as 送审金额, isnull(AUDIMONEY, 0) as 审定金额,  OUTAUDISTAGE as 审计状态, OUTAPPROVALDATE as 送审日期 from RENRILINBAGAUDIT 
                                where ISHAVEOUTAUDI = '是' 
                                and itemid = {0}
                                and id = (
                                select min(id) from RENRILINBAGAUDIT 
                                where ITEMID = {1}
                                group by ITEMID
                                )", bagId, bagId);
                        // 再去拿内审状态的审计日期和金额
                        string sql_inner = string.Format(@"
                                select DISTINCT id,itemid, isnull(APPROVALMONEYBYCONSTRUCTION,0) as 送审金额, isnull(APPROVALMONEY,0) as 审定金额, INNERAUDISTAGE as 审计状态, APPROVALTIME as 送审日期 from RENRILINBAGAUDIT
                                    where ISHAVEINNERAUDI = '是' and ISHAVEOUTAUDI = '否' 
                                    and itemid = {0}
                                    and id = (
                                    select min(id) from RENRILINBAGAUDIT 
                                    where ITEMID = {1}
                                    group by ITEMID
                                    )", bagId, bagId);
                        // Both queries examine the package's lowest-id audit record and require
                        // opposite ISHAVEOUTAUDI values, so for that record at most one of them
                        // returns a row. The outer-audit query reads outer amounts and the outer
                        // approval date, and the inner-audit query reads internal amounts and
                        // APPROVALTIME.
                        DataTable sql_out_Table = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql_out);
                        DataTable sql_inner_Table = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql_inner);

                        // Four empty parts ("sent,approved,state,date"), so callers can index
                        // parts 0 to 3 even when neither query matched.
                        result = ",,,";
                        if (sql_out_Table.Rows.Count > 0)
                        {
                            DataRow r = sql_out_Table.Rows[0];
                            result = string.Format("{0},{1},{2},{3}", r["送审金额"].ToString(), r["审定金额"].ToString(), r["审计状态"].ToString(), r["送审日期"].ToString());
                        }
                        // Because the inner query is checked last, its row would take precedence
                        // if both returned one.
                        if (sql_inner_Table.Rows.Count > 0)
                        {
                            DataRow r2 = sql_inner_Table.Rows[0];
                            result = string.Format("{0},{1},{2},{3}", r2["送审金额"].ToString(), r2["审定金额"].ToString(), r2["审计状态"].ToString(), r2["送审日期"].ToString());
                        }
                        break;
                    default:

                        break;
                }
            }
            catch (Exception e)
            {
            }
            // Result is "" for an unknown key or a failed query, apart from the cases that preset
            // a default value.
            return result;
        }

        /// <summary>
        /// Builds the money-usage report for one project type. The base query lists packages with
        /// placeholder columns, MergeMoneyTableHelper collapses them to one row per package, and
        /// each merged row is filled through repeated getSumMoneyHelper calls. moneyType "old" or
        /// "new" then chooses which columns are totalled and which are dropped. year and month
        /// drive the monthly and yearly figures.
        /// </summary>
        public DataTable SZMoneyUsage(string year, string month, string type, string status, out string exportSql, string moneyType)
        {
            exportSql = "";
            string statusSql = "";
            // For this type, status holds a start year instead of a completion state and filters
            // on the year of the planned work date.
            if (type == "老新村改造")
            {
                statusSql = string.Format(" and year(start.planworkdate) = '{0}' ", EscapeSqlValue(status));
            }
            else
            {
                // For other types, status is one of the names handled by getStatusSqlHelper; an
                // unknown name applies no state filter.
                statusSql = getStatusSqlHelper(status); // 抽出来的getStatusSql辅助方法
            }

            // The empty-string columns, and the ones holding their own names as text, are
            // placeholders that are overwritten per row below. Their names must match the names
            // used when filling, totalling and removing columns. The LEFT JOINs can repeat a
            // package row many times.
            string sql = string.Format(@"
								select                                				
                                ROW_NUMBER() over(order by bag.id) as 序号,								
                                bag.id as 项目编号1,
								bag.ITEMNAME as 工程名称,
								early.APPROVALNUM as 批复文号,		
								'' as 合同预算价,	
                    '' as 合同价,	
                    '' as 变更金额,	
								groups.名称 as 施工企业名称,
                    '合同工期' as 合同工期,
								'' as 开工日期,
								'' as 本月完成金额,
								'' as 本年累计完成金额,
								'' as 开工至今累计金额,
								'' as 下月计划完成金额,
                    '' as 本月完成长度,
                    '' as 本年完成长度,
                    '' as 累计完成长度,
                    '' as 本月付款金额,
                    '' as 累计付款金额,
								'' as 竣工日期,
								'' as 送审金额,
								'' as 审定金额,
                    '审计状态' as 审计状态,
                    '送审日期' as 送审日期,                                                                
                                '' as 验收情况,	
                                users.名称 as 项目法人现场负责人,
                                users1.名称 as 监理单位及现场负责人,
                                '' as 质监部门及现场负责人
       
							from PROJECTBAGBASCINFO bag
							left join PROJECTRELATEBAG relate on bag.id = relate.ITEMNAME
							left join PROJECTBASEINFO project on project.id = relate.PROJECTNUM
							left join SYSDATADICTIONARY dict on project.typeid = dict.nodeid
							left join RENRILINEARLY early on project.PROJECTNUM = early.PROJECTNUM
							left join projectstart start on project.projectnum = start.projectnum
							left join flow_groups groups on groups.编码 = start.CONSUNIT
							left join flow_users users1 ON start.supman = users1.用户ID
							left join flow_users users ON start.deputy = users.用户ID
							left join projectaccept accept1 ON project.projectnum = accept1.projectnum
							left join contractbascinfo contract ON contract.itemid = relate.itemname
							left join renrilinbagaudit audit ON contract.id = audit.contractid and audit.itemid = bag.id 
							left join projectlastaccept lastaccept on lastaccept.projectnum = project.projectnum                                                               
                    where dict.nodename = '{0}' {1} ", EscapeSqlValue(type), statusSql);
            // Grouping collapses the join fan-out. Because project name and number are grouped
            // too, a package with several projects still yields several rows, which
            // MergeMoneyTableHelper then joins.
            sql += @" group by bag.id,bag.itemname,project.PROJECTNAME,project.PROJECTNUM,early.APPROVALNUM,groups.名称,dict.nodename,users.名称,users1.名称 ";

            DataTable newTable = new DataTable();
            try
            {
                newTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql); // oldtable
                string error = "";
                // Replaces the raw result with one row per package; the merge error text is not
                // used afterwards.
                newTable = MergeMoneyTableHelper(newTable, out error);
                // Set only after the query and merge succeed, so a failed query leaves exportSql
                // as "".
                exportSql = sql;
                newTable.TableName = "money";

                if (newTable.Rows.Count > 0)
                {
                    int ii = 1;
                    foreach (DataRow dr in newTable.Rows)
                    {
                        // Renumbers from 1 because the merged rows have an empty 序号 and the base
                        // ROW_NUMBER no longer matches.
                        dr["序号"] = (ii++).ToString();

                        // Holds bag.id, the package id, which every getSumMoneyHelper call below
                        // uses as its bagId.
                        string projectNum = dr["项目编号1"].ToString();

                        // 开工日期
                        dr["开工日期"] = getSumMoneyHelper("startDate", projectNum, "").ToString();
                        // 竣工日期
                        dr["竣工日期"] = getSumMoneyHelper("finishDate", projectNum, "").ToString();
                        // 合同工期
                        dr["合同工期"] = getSumMoneyHelper("工期", projectNum, "").ToString();
                        // Returns "contract price,budget total"; the two parts feed 合同预算价 (part 1)
                        // and 合同价 (part 0).
                        string hetongExtraGet = getSumMoneyHelper("contractPrice", projectNum, "").ToString(); // 合同金额合同预算金额
                        // 合同预算价
                        dr["合同预算价"] = ConvertToWan(SplitPart(hetongExtraGet, 1)); // convert
                        // 合同价
                        dr["合同价"] = ConvertToWan(hetongExtraGet.Split(',')[0]); // convert
                        // 变更金额
                        dr["变更金额"] = ConvertToWan(getSumMoneyHelper("变更金额", projectNum, "").ToString()); // convert


                        // this month                     
                        string thisMonthMoneyLength = getSumMoneyHelper("thisMonth", projectNum, year + "," + month).ToString();
                        // Part 0 of "amount,length" is the money and goes through ConvertToWan; a
                        // failed helper gives "", which shows as "0.00".
                        dr["本月完成金额"] = ConvertToWan(thisMonthMoneyLength.Split(',')[0]);
                        // If the period query failed and returned "", the length is left empty.
                        dr["本月完成长度"] = SplitPart(thisMonthMoneyLength, 1);
                        // 本年     
                        string thisYearMoneyLength = getSumMoneyHelper("thisYear", projectNum, year).ToString();

                        // Year figures use only the year, with the same "amount,length" layout as
                        // the monthly one.
                        dr["本年累计完成金额"] = ConvertToWan(thisYearMoneyLength.Split(',')[0]);
                        dr["本年完成长度"] = SplitPart(thisYearMoneyLength, 1);


                        // 开工至今累计金额
                        string allYearMoneyLength = getSumMoneyHelper("allYear", projectNum, "").ToString();

                        // Totals since the start of work; lengths are copied as returned, without
                        // unit conversion.
                        dr["开工至今累计金额"] = ConvertToWan(allYearMoneyLength.Split(',')[0]);
                        dr["累计完成长度"] = SplitPart(allYearMoneyLength, 1);
                        // 本月付款金额
                        dr["本月付款金额"] = ConvertToWan(getSumMoneyHelper("本月付款金额", projectNum, year + "," + month).ToString());
                        // 累计付款金额
                        dr["累计付款金额"] = ConvertToWan(getSumMoneyHelper("累计付款金额", projectNum, "").ToString());

                        // 审计状态
                        string auditType_Extra = getSumMoneyHelper("审计状态_送审日期", projectNum, "").ToString();
                        // Parts in order: submitted amount, approved amount, audit state,
                        // submission date; the two amounts are converted to wan, the state and
                        // date copied as text.
                        string[] sjType_Extra = auditType_Extra.Split(',');
                        // 送审金额
                        dr["送审金额"] = ConvertToWan(sjType_Extra[0]);

                        // 审定金额
                        dr["审定金额"] = ConvertToWan(sjType_Extra[1]);
                        // 审计状态
                        dr["审计状态"] = sjType_Extra[2].ToString();
                        // 送审日期
                        dr["送审日期"] = sjType_Extra[3].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here ends the filling loop; rows already processed keep their
                // values, and later rows keep their placeholders.
                e.Message.ToString();
            }
            try
            {
                // Drops the internal package id before totalling so it does not appear in the
                // output. On a table without this column, Remove throws and the catch below skips
                // the column trimming.
                newTable.Columns.Remove("项目编号1");

                // 垂直求和
                switch (moneyType)
                {
                    case "old":
                        // Summed columns already hold wan values as text, so the totals are also
                        // in wan, e.g. "12.35" and "0.50" sum to 12.85.
                        newTable = VerticalSum("项目名称", "本月完成金额,本年累计完成金额,开工至今累计金额,送审金额,审定金额", newTable);
                        //  SJ暂时 废弃的列
                        newTable.Columns.Remove("合同价");   // SJ的数据没有这几个项目
                        // These removals run after the totals row is added, so only the remaining
                        // columns are left in the report.
                        newTable.Columns.Remove("变更金额");   // SJ的数据没有这几个项目
                        newTable.Columns.Remove("合同工期");    // SJ的数据没有这几个项目
                        newTable.Columns.Remove("本月完成长度");    // SJ的数据没有这几个项目
                        newTable.Columns.Remove("本年完成长度");    // SJ的数据没有这几个项目
                        newTable.Columns.Remove("累计完成长度");   // SJ的数据没有这几个项目
                        newTable.Columns.Remove("本月付款金额");    // SJ的数据没有这几个项目
                        newTable.Columns.Remove("累计付款金额");   // SJ的数据没有这几个项目
                        newTable.Columns.Remove("审计状态");   // SJ的数据没有这几个项目
                        newTable.Columns.Remove("送审日期");    // SJ的数据没有这几个项目
                        newTable.Columns.Remove("业主代表");   // SJ的数据没有这几个项目
                        break;
                    case "new":
                        // The "new" layout also totals the length and payment columns, then drops
                        // the acceptance and supervision contact columns.
                        newTable = VerticalSum("项目名称", "本月完成金额,本年累计完成金额,开工至今累计金额,送审金额,审定金额,本月完成长度,本年完成长度,累计完成长度,本月付款金额,累计付款金额", newTable);
                        newTable.Columns.Remove("验收情况");   // SJ的数据没有这几个项目
                        newTable.Columns.Remove("监理单位及现场负责人");   // SJ的数据没有这几个项目
                        newTable.Columns.Remove("质监部门及现场负责人");    // SJ的数据没有这几个项目
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                string eee = e.Message.ToString();
            }

            return newTable;
        }

        /// <summary>
        /// 辅助GetProjectRecordBagSql方法
        /// </summary>
        /// <param name="isThisYear"></param>
        /// <param name="year"></param>
        /// <param name="projectnum"></param>
        /// <param name="pipediameter"></param>
        /// <param name="bagId"></param>
        public float[] getSumProjectHelper(string isThisYear, string year, string projectnum, string pipediameter, string bagId)
        {
            // Returns {length, currency}, both 0 when the query fails or finds nothing. The length
            // cases filter by project number and by pipe diameter text, while the *_Currency cases
            // use sql2 and filter by package, project and period. year is either a year or
            // "year,month", depending on the key.
            float[] result = new float[2];
            // PIPEDIAMETER is built as material name plus diameter, in the same way SZProjectUsage
            // builds 设计口径, so the text that caller passes in can match these rows.
            string sql = @"
                        select sum( cast(MTHCOMPLETELENGTH as real) ) as 本年长度,sum(cast(CURRENCY as real)) as 本年货币量                         
                        from (
                            select 
                            main.PROJECTNUM,
                            dict1.NODENAME+month1.PIPEDIAMETER as PIPEDIAMETER,
                            month1.MTHCOMPLETELENGTH,
                            month1.CURRENCY,
                            month1.year,
                            month1.month
                             from PROJECTBASEINFO main 
                            left join PROJECTAMFINIMONTH month1
                            on main.PROJECTNUM = month1.PROJECTNUM
							left join SYSDATADICTIONARY dict1 on month1.MATERIAL = dict1.NODEID
                            ) t ";
            // Currency comes only from the highest-id record per project, year and month, and
            // length is fixed at '0'; {0} is filled with the package id in the currency cases.
            string sql2 = @"
                         select 
                            '0' as 本年长度,										
                            sum(cast(isnull(month1.CURRENCY, 0) as real)) as 本年货币量
                             from PROJECTBASEINFO main 
                            left join PROJECTAMFINIMONTH month1
                            on main.PROJECTNUM = month1.PROJECTNUM
							left join PROJECTRELATEBAG bag on main.id = bag.PROJECTNUM
							where month1.ID IN ( SELECT MAX (id) FROM PROJECTAMFINIMONTH GROUP BY PROJECTNUM, year, month ) and bag.ITEMNAME = {0}";
            switch (isThisYear)
            {
                case "thisMonth":     //本月完成	
                    // "year,month" is expected here; a value without a comma throws before the try
                    // block and propagates to the caller.
                    string currentYear = year.Split(',')[0];
                    string currentMonth = year.Split(',')[1];
                    sql += string.Format(@" where
			                t.year = '{0}'
			                and t.month = '{1}'
			                and t.projectnum = '{2}'
		                    and t.PIPEDIAMETER = '{3}' ", EscapeSqlValue(currentYear), EscapeSqlValue(currentMonth), EscapeSqlValue(projectnum), EscapeSqlValue(pipediameter));
                    break;
                case "thisMonth_Currency":
                    string currentYear_2 = year.Split(',')[0];
                    string currentMonth__2 = year.Split(',')[1];
                    // Fills the package id slot before the period and project filters are appended
                    // after the existing WHERE.
                    sql2 = string.Format(sql2, bagId);
                    sql2 += string.Format(@" 
							and month1.year = '{0}'
							and month1.month = '{1}'
                            and month1.projectnum = '{2}'", EscapeSqlValue(currentYear_2), EscapeSqlValue(currentMonth__2), EscapeSqlValue(projectnum));

                    // The currency query replaces the length query entirely for this key.
                    sql = sql2;
                    break;
                case "thisYear":    //本年累计
                    sql += string.Format(@" where
			                t.year = '{0}'
			                and t.projectnum = '{1}'
		                    and t.PIPEDIAMETER = '{2}' ", EscapeSqlValue(year), EscapeSqlValue(projectnum), EscapeSqlValue(pipediameter));
                    break;
                case "thisYear_Currency":
                    // Callers pass "year,month" for this key too; only the year part filters the
                    // records.
                    string currentYear__2 = year.Split(',')[0];
                    string thisMonth_2 = year.Split(',')[1];
                    sql2 = string.Format(sql2, bagId);
                    sql2 += string.Format(@" 
							and month1.year = '{0}' and month1.projectnum = '{1}'", EscapeSqlValue(currentYear__2), EscapeSqlValue(projectnum));

                    sql = sql2;
                    break;
                case "allYear":       //累计
                    sql += string.Format(@" where                
			                t.projectnum = '{0}'
		                    and t.PIPEDIAMETER = '{1}' ", EscapeSqlValue(projectnum), EscapeSqlValue(pipediameter));
                    break;
                default:
                    // An unknown key leaves the derived-table query without a WHERE, so the sums
                    // cover every monthly record.
                    break;
            }
            try
            {
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

                // An aggregate without GROUP BY returns one row; SUM over no rows is NULL, which
                // becomes "" and then fails to parse, leaving 0.
                float.TryParse(dt.Rows[0]["本年长度"].ToString(), out result[0]);
                float.TryParse(dt.Rows[0]["本年货币量"].ToString(), out result[1]);

            }
            catch (Exception e)
            {
            }
            return result;
        }

        /// <summary>
        /// 备注
        /// </summary>
        /// <param name="projectNum"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public string GetProjectRemarkSum(string projectNum, string year, string month)
        {
            // Collects the non-empty remarks of a project's monthly records up to the given year
            // and month as one "/"-separated string; it returns "" on failure.
            string result = "";
            // FOR XML PATH('') concatenates each REMARK followed by '/' into a single text value.
            // Because the result is XML text, characters such as & come back entity-encoded. The
            // year-month bound is built as text and compared as text.
            string sql = string.Format(@"
                        SELECT '' + REMARK + '/'
                        FROM 
                        (
                        SELECT PROJECTNUM,
			                         REMARK,
			                         YEAR,
                               MONTH
                        FROM PROJECTAMFINIMONTH WHERE PROJECTNUM = '{0}'
                        AND CAST(YEAR AS VARCHAR) + '-' + CAST(MONTH AS VARCHAR) + '-01' <= '{1}-{2}-01'
                        AND LEN(REMARK) > 0
                        ) T
                        FOR XML PATH('')"
                       , EscapeSqlValue(projectNum), EscapeSqlValue(year), EscapeSqlValue(month));
            try
            {
                object obj = DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql);
                if (obj != null)
                {
                    result = obj.ToString();
                    // Splitting and rejoining drops the trailing and doubled separators, e.g.
                    // "a/b/" becomes "a/b".
                    result = string.Join("/", result.Split('/').Where(t => !string.IsNullOrEmpty(t)).ToList());
                }
            }
            catch (Exception e)
            {
                string eee = string.Concat(e.Message.ToString(), sql);
            }

            return result;
        }

        /// <summary>
        /// 项目进度信息表
        /// </summary>
        public DataTable SZProjectUsage(string year, string month, string type, string status, out string exportSql)
        {
            exportSql = "";

            // The 设计口径 column is material name plus diameter text, the key that
            // getSumProjectHelper matches for lengths. The 赔偿 and 规费 columns stay at '0'.
            string sql = string.Format(@"
							select
							    ROW_NUMBER() over(order by bag.id) as 序号,
							    bag.id as 项目编号1,
									project.projectnum as 工程编号,
							    project.PROJECTNAME as 工程名称,
									dict1.NODENAME+amount.pipediameter as 设计口径,
									amount.pipelength as 设计长度,	
									amount.PIPECHANGELENGTH as 变更长度,
                                    budget.totalbudget as 设计预算,
									'' as 合同价,
									'' as 本月长度,
									'' as 本月货币量,
									'' as 本年长度,
									'' as 本年货币量,
									'' as 累计长度,
									'' as 累计货币量,
									'0' as 赔偿本月,
									'0' as  赔偿累计,
									'0' as 规费本月,
									'0' as 规费累计,
									'' as 备注			     
							from PROJECTBAGBASCINFO bag
							left join PROJECTRELATEBAG relate on bag.id = relate.ITEMNAME
							left join PROJECTBASEINFO project on project.id = relate.PROJECTNUM
							left join SYSDATADICTIONARY dict on project.typeid = dict.nodeid
							left join RENRILINEARLY early on project.PROJECTNUM = early.PROJECTNUM
							left join projectstart start on project.projectnum = start.projectnum
							left join flow_groups groups on groups.编码 = start.CONSUNIT
							left join flow_users users1 ON start.supman = users1.用户ID
							left join flow_users users ON start.deputy = users.用户ID
							left join projectaccept accept1 ON project.projectnum = accept1.projectnum
							left join contractbascinfo contract ON contract.itemid = relate.itemname
							left join renrilinbagaudit audit ON contract.id = audit.contractid
							left join projectamount amount on amount.projectnum = project.projectnum  
                        left join SYSDATADICTIONARY dict1 on amount.MATERIAL = dict1.NODEID
							left join projectamountbudget budget on budget.projectnum = project.projectnum
							left join projectlastaccept lastaccept on lastaccept.projectnum = project.projectnum				
                            where 
 		                      dict.nodename = '{0}' {1} ", EscapeSqlValue(type), getStatusSqlHelper(status));
            // Keeps only rows with a designed pipe diameter; grouping collapses the join fan-out
            // while keeping one row per diameter and length combination.
            sql += @" and amount.pipediameter is not null 
                      group by bag.id,bag.itemname,project.PROJECTNAME,project.PROJECTNUm,dict.nodename,
					  amount.PIPEDIAMETER,amount.PIPELENGTH,amount.PIPECHANGELENGTH,budget.totalbudget,dict1.NODENAME  ";

            DataTable newTable = new DataTable();
            try
            {
                newTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                exportSql = sql;
                newTable.TableName = "project";
                if (newTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in newTable.Rows)
                    {
                        string projectNum = dr["工程编号"].ToString();
                        string pipeDiameter = dr["设计口径"].ToString();

                        string bagId = dr["项目编号1"].ToString();

                        // getSumProjectHelper expects "year,month" for the monthly and currency
                        // keys and a bare year for "thisYear".
                        string yearMonth = string.Format("{0},{1}", year, month);
                        // 设计预算总价(没有)
                        dr["设计预算"] = ConvertToWan(dr["设计预算"].ToString());
                        // 合同价格
                        dr["合同价"] = ConvertToWan(getSumMoneyHelper("contractPrice", bagId, "").ToString().Split(',')[0]);

                        // 本月
                        float[] currentMonthPipeLength = getSumProjectHelper("thisMonth", yearMonth, projectNum, pipeDiameter, "");
                        // Lengths are stored as returned, in the same units as the source records,
                        // while money columns below are converted to wan.
                        dr["本月长度"] = currentMonthPipeLength[0];
                        // 本年
                        float[] currentYearPipeLength = getSumProjectHelper("thisYear", year, projectNum, pipeDiameter, "");
                        dr["本年长度"] = currentYearPipeLength[0];
                        // 累计
                        float[] totalPipeLength = getSumProjectHelper("allYear", year, projectNum, pipeDiameter, "");
                        dr["累计长度"] = totalPipeLength[0];
                        // Total currency comes from the allYear query of the same pipe diameter,
                        // unlike the monthly and yearly currency, which use the package-level
                        // query.
                        dr["累计货币量"] = ConvertToWan(totalPipeLength[1].ToString());

                        // 本月 本年货币量
                        float[] thisMonthCurrency = getSumProjectHelper("thisMonth_Currency", yearMonth, projectNum, pipeDiameter, bagId);
                        // The currency queries filter by package and project but not by pipe
                        // diameter, so rows of the same project with different diameters receive
                        // equal figures.
                        float[] thisYearCurrency = getSumProjectHelper("thisYear_Currency", yearMonth, projectNum, pipeDiameter, bagId);
                        dr["本月货币量"] = ConvertToWan(thisMonthCurrency[1].ToString());
                        dr["本年货币量"] = ConvertToWan(thisYearCurrency[1].ToString());
                        
                        // 备注
                        dr["备注"] = GetProjectRemarkSum(projectNum, year, month);
                    }
                    // This removal happens only when rows exist, so an empty result keeps the
                    // 项目编号1 column.
                    newTable.Columns.Remove("项目编号1");
                    // 垂直求和
                    newTable = VerticalSum("工程编号", "本月长度,本年长度,累计长度", newTable);
                }
            }
            catch (Exception e)
            {
            }
            return newTable;
        }

        /// <summary>
        /// 审计情况报表
        /// </summary>
        /// <param name="auditType">审计类型</param>
        /// <param name="auditDeliveringStartDate">整理外审的开始时间</param>
        /// <param name="auditDeliveringEndDate">整理外审的结束时间</param>
        /// <param name="auditDeliveredStartDate">外报决算的开始时间</param>
        /// <param name="auditDeliveredEndDate">外报决算的结束时间</param>
        /// <returns></returns>
        public DataTable SZAuditReport(string auditType, string auditDeliveringStartDate, string auditDeliveringEndDate, string auditDeliveredStartDate, string auditDeliveredEndDate, out string exportSql)
        {
            // Returns audit figures for construction contracts whose audit type contains the
            // chosen label, optionally filtered by a date range. The SQL is returned through
            // exportSql even when execution fails.
            exportSql = "";
            string whereSql = "";
            // Codes "0" to "2" map to type labels; any other value is used as the label text
            // itself in the LIKE match.
            switch (auditType)
            {
                case "0": auditType = "整理外审工程项目"; break;
                case "1": auditType = "已审结工程项目"; break;
                case "2": auditType = "外报决算工程项目"; break;
                default: break;
            }

            if (!string.IsNullOrEmpty(auditDeliveringStartDate) && !string.IsNullOrEmpty(auditDeliveringEndDate))
            {
                // Both dates are required for a range; one alone applies no filter. Dates are
                // compared as quoted text by BETWEEN, so both ends are inclusive.
                whereSql = string.Format(" and t2.APPROVALTIME between '{0}' and '{1}' ", EscapeSqlValue(auditDeliveringStartDate), EscapeSqlValue(auditDeliveringEndDate));
            }

            if (!string.IsNullOrEmpty(auditDeliveredStartDate) && !string.IsNullOrEmpty(auditDeliveredEndDate))
            {
                // whereSql is reassigned, not appended, so when both ranges are given only the
                // external-approval date range applies.
                whereSql = string.Format(" and t2.OUTAPPROVALDATE between '{0}' and '{1}' ", EscapeSqlValue(auditDeliveredStartDate), EscapeSqlValue(auditDeliveredEndDate));
            }

            // Joins the contract's audit records to the projects linked through
            // projectcontractrelation; a contract linked to several projects appears once per
            // project.
            string sql = string.Format(@"
                            select 
	                            ROW_NUMBER() over(order by a.contractnum) as 序号,
	                            a.contractnum as 合同编号,
	                            b.projectnum as 工程编号,
	                            b.projectname as 工程名称,
	                            a.approvalmoneybyconstruction as 内审送审金额,
	                            a.approvalmoney as 内审审定金额,
	                            a.outapprovalmoney as 外审送审金额,
	                            a.outapprovaldate as 外审送审日期,
	                            a.audimoney as 外审审定金额,
	                            a.auditime as 外审审定日期 
                            from 
                            (
	                            select 
	                            t1.id,t1.contractnum,t2.approvalmoneybyconstruction,t2.approvalmoney,t2.outapprovalmoney,
	                            t2.outapprovaldate,t2.audimoney,t2.auditime 
	                            from contractbascinfo t1  inner join renrilinbagaudit t2
	                            on t1.id = t2.contractid 
	                            where contracttype = '施工'
	                            and t2.audittype like '%{0}%' {1}	
                            ) a,
                            projectbaseinfo b,projectcontractrelation c 
                            where a.id = c.contractid and c.projectid = b.id",
                                        EscapeSqlValue(auditType), whereSql);

            DataTable newTable = new DataTable();
            // Assigned before execution, unlike the other reports, so callers receive the SQL even
            // if the query fails.
            exportSql = sql;
            try
            {
                newTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            }
            catch (Exception e)
            { }
            return newTable;
        }

        /// <summary>
        /// 项目收付款信息表
        /// </summary>
        /// <returns></returns>
        public DataTable SZProjectFund(
            string year
            , string month, out string exportSql)
        {
            exportSql = "";
            // Combines payments and receipts. Each side is split into records tied directly to a
            // package (bagid set) and records tied through a contract (bagid null, with the
            // package found via the contract). UNION removes duplicate rows; including id keeps
            // separate records with equal values apart.
            string newSql = string.Format(@"
                          select * from 
                            (SELECT
	                            *
                            FROM
	                            (
		                            SELECT DISTINCT
			                            pay.id,
			                            baginfo.ITEMNAME AS 项目名称,
			                            '' AS 工程名称,
			                            '' AS 工程类别,
			                            '' AS 资金来源,
			                            catedict.nodename AS 资金类别,
			                            '' AS 合同名称,
			                            '' AS 合同编号,
			                            '' AS 合同类型,
			                            '付款' AS 类型,
			                            pay.PAYNOW AS 收付款金额,
			                            pay.RECORDTIME AS 收付款时间,
			                            pay.RECORDNAME AS 收付款人员
		                            FROM
			                            projectpayrecord pay,
			                            PROJECTBAGBASCINFO baginfo,
			                            SYSDATADICTIONARY catedict
		                            WHERE
			                            1 = 1
		                            AND pay.bagid IS NOT NULL
		                            AND baginfo.ID = pay.bagid
		                            AND baginfo.ITEMNAME = pay.bagname
		                            AND baginfo.itemtype = catedict.nodeid
		                            UNION
			                            SELECT DISTINCT
				                            pay.id,
				                            baginfo.ITEMNAME AS 项目名称,
				                            main.projectname AS 工程名称,
				                            typedict.nodename AS 工程类别,
				                            main.FINANCIALSOURCE AS 资金来源,
				                            catedict.nodename AS 资金类别,
				                            contract.CONTRACTNAME AS 合同名称,
				                            pay.CONTRACTNUM AS 合同编号,
				                            contract.CONTRACTTYPE AS 合同类型,
				                            '付款' AS 类型,
				                            pay.PAYNOW AS 收付款金额,
				                            pay.RECORDTIME AS 收付款时间,
				                            pay.RECORDNAME AS 收付款人员
			                            FROM
				                            (
					                            SELECT
						                            *
					                            FROM
						                            projectpayrecord
					                            WHERE
						                            bagid IS NULL
				                            ) pay,
				                            projectbaseinfo main,
				                            projectrelatebag relate,
				                            PROJECTBAGBASCINFO baginfo,
				                            contractbascinfo contract,
				                            SYSDATADICTIONARY typedict,
				                            SYSDATADICTIONARY catedict
			                            WHERE
				                            1 = 1
			                            AND pay.projectnum = main.projectnum
			                            AND pay.contractname = contract.contractname
			                            AND pay.contractnum = contract.contractnum
			                            AND baginfo.ID = relate.itemname
			                            AND contract.itemid = relate.itemname
			                            AND main.typeid = typedict.NODEID
			                            AND baginfo.itemtype = catedict.nodeid
	                            ) T1
                            UNION
	                            SELECT
		                            *
	                            FROM
		                            (
			                            SELECT DISTINCT
				                            receive.id,
				                            baginfo.ITEMNAME AS 项目名称,
				                            '' AS 工程名称,
				                            '' AS 工程类别,
				                            '' AS 资金来源,
				                            catedict.nodename AS 资金类别,
				                            '' AS 合同名称,
				                            '' AS 合同编号,
				                            '' AS 合同类型,
				                            '收款' AS 类型,
				                            receive.RECEIVED AS 收付款金额,
				                            receive.receiveddate AS 收付款时间,
				                            receive.RECORDNAME AS 收付款人员
			                            FROM
				                            projectreceiptrecord receive,
				                            PROJECTBAGBASCINFO baginfo,
				                            SYSDATADICTIONARY catedict
			                            WHERE
				                            1 = 1
			                            AND receive.bagid IS NOT NULL
			                            AND baginfo.ID = receive.bagid
			                            AND baginfo.ITEMNAME = receive.bagname
			                            AND baginfo.itemtype = catedict.nodeid
			                            UNION
				                            SELECT DISTINCT
					                            receive.id,
					                            baginfo.ITEMNAME AS 项目名称,
					                            main.projectname AS 工程名称,
					                            typedict.nodename AS 工程类别,
					                            main.FINANCIALSOURCE AS 资金来源,
					                            catedict.nodename AS 资金类别,
					                            contract.CONTRACTNAME AS 合同名称,
					                            contract.CONTRACTNUM AS 合同编号,
					                            contract.CONTRACTTYPE AS 合同类型,
					                            '收款' AS 类型,
					                            receive.RECEIVED AS 收付款金额,
					                            receive.receiveddate AS 收付款时间,
					                            receive.RECORDNAME AS 收付款人员
				                            FROM
					                            (
						                            SELECT
							                            *
						                            FROM
							                            projectreceiptrecord
						                            WHERE
							                            bagid IS NULL
					                            ) receive,
					                            projectbaseinfo main,
					                            projectrelatebag relate,
					                            PROJECTBAGBASCINFO baginfo,
					                            contractbascinfo contract,
					                            SYSDATADICTIONARY typedict,
					                            SYSDATADICTIONARY catedict
				                            WHERE
					                            1 = 1
				                            AND receive.projectnum = main.projectnum
				                            AND receive.contractname = contract.contractname
				                            AND receive.contractnum = contract.contractnum
				                            AND baginfo.ID = relate.itemname
				                            AND contract.itemid = relate.itemname
				                            AND main.typeid = typedict.NODEID
				                            AND baginfo.itemtype = catedict.nodeid
		                            ) T2
                            ) T
                            where 1=1 ");
            // The optional year and month filters are applied to the outer derived table through
            // the 收付款时间 alias, so they cover all four branches.
            if (!string.IsNullOrEmpty(year))
            {
                newSql += string.Format(" and year(收付款时间) = '{0}' ", EscapeSqlValue(year));
            }
            if (!string.IsNullOrEmpty(month))
            {
                newSql += string.Format(" and month(收付款时间) = '{0}' ", EscapeSqlValue(month));
            }
            DataTable newTable = new DataTable();

            try
            {
                newTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(newSql);
                // id is needed only to keep the UNION from merging distinct records, so it is
                // dropped before output and totals.
                newTable.Columns.Remove("id");
                exportSql = newSql;
                newTable.TableName = "project";
                // 垂直求和
                newTable = VerticalSum("项目名称", "收付款金额", newTable);
            }
            catch (Exception e)
            { }
            // Money here is left in its source units; the totals row sums the raw 收付款金额 values.
            return newTable;
        }

        /// <summary>
        /// 垂直求和
        /// </summary>
        /// <param name="sumFieldName">求和的行名称</param>
        /// <param name="fieldNames">多个列名</param>
        /// <param name="dt">数据来源表</param>
        /// <returns></returns>
        public DataTable VerticalSum(string sumFieldName, string fieldNames, DataTable dt)
        {
            // Appends one totals row to dt itself and returns the same table. The sumFieldName
            // column is labelled "合计" and each listed column gets its sum, while all other columns
            // stay DBNull. Names that match no column are ignored. An empty table is returned
            // without a totals row.
            List<string> fieldNameList = fieldNames.Split(',').ToList<string>();//列名
            if (dt.Rows.Count > 0)
            {
                try
                {
                    // NewRow only creates a row with the table's schema; it is not part of dt
                    // until the Add below, so SumField does not count it.
                    DataRow newRow = dt.NewRow();
                    foreach (DataColumn colName in dt.Columns)
                    {
                        if (colName.ColumnName == sumFieldName)
                        {
                            newRow[sumFieldName] = "合计";
                        }
                        else if (fieldNameList.Contains((colName.ColumnName)))
                        {
                            string columnName = colName.ColumnName.ToString();
                            // For example, the values "10", "20.5" and "" sum to 30.5, which is
                            // stored as the text "30.5".
                            float result = SumField(columnName, dt);
                            newRow[colName.ColumnName] = result.ToString();
                        }
                    }

                    // If anything above throws, the row is never added, and dt is returned without
                    // totals.
                    dt.Rows.Add(newRow);
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
            }
            return dt;
        }
        /// <summary>
        /// 求和某一列
        /// </summary>
        /// <param name="columnName">泪名</param>
        /// <param name="dt">数据来源表</param>
        /// <returns></returns>
        public float SumField(string columnName, DataTable dt)
        {
            // Adds up one column across all rows; values that do not parse, including "" and
            // DBNull, count as 0. A missing column throws inside the try and returns the sum so
            // far, which is 0.
            float result = 0;
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string x = dr[columnName].ToString();
                    float totalValue = 0;
                    // TryParse writes 0 on failure, so non-numeric cells such as "合计" do not
                    // change the total.
                    float.TryParse(x, out totalValue);
                    result += totalValue;
                }
            }
            catch (Exception e)
            { }
            return result;
        }
    }
}
