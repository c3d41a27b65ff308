/*
 * Builds gas-usage, meter-reading and plan-completion reports from the database reached through
 * the "gas" connection string. Each public method turns its optional filters into SQL text, runs
 * the query through Lawer.DataBaseHelper.ExecuteDataTable, and maps each result row to a JObject
 * or CompleteRate added to a fresh Lawer.ProductResults. Outcome is reported through the same
 * fields throughout: statusCode "-1001" when the helper hands back a message (or, in GetGasUse,
 * when a required date is missing), "-1002" when an exception is caught, and "0000" with success
 * true once every row has been mapped. Filter values are written into the SQL as literals, with
 * single quotes doubled in most places. The yearly completion report is the only method that may
 * run three queries and merge their rows by month; the methods share no state between calls.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.IntegratedServer
{
    public static partial class PeltaTra
    {
        /// <summary>
        /// 获取用气量信息
        /// </summary>
        /// <param name="year">年份</param>
        public static object GetGasDataByMonth(string year)
        {
            // Created outside the try so that the error branches and the final success path all
            // fill in and return this same instance.
            Lawer.ProductResults<JObject> productResult = new Lawer.ProductResults<JObject>();
            string strMsg = "";
            try
            {
                string paramArea = "";
                if (!string.IsNullOrEmpty(year))
                {
                    // For year "2023" this keeps readings dated from '2023-01-01' through
                    // '2023-12-31'; doubling each single quote keeps any quote in the argument
                    // inside the string literal. With an empty or null year no date filter is
                    // added, so every year in the table is returned.
                    paramArea += "and real_read_date >= '" + year.Replace("'", "''") + "-01-01' and real_read_date <= '" + year.Replace("'", "''") + "-12-31'";
                }

                // "where 1 = 1" lets paramArea begin with "and" whether or not a filter was built.
                // Grouping by both year and month keeps the same month of different years apart
                // when no year is given, and the order by returns the rows in date order.
                string strSql = @"select
                                          year(real_read_date) year, month(real_read_date) month, sum(this_qty) value
                                          from cbmx
                                          where 1 = 1
                                          " + paramArea + @"
                                          group by year(real_read_date), month(real_read_date)
                                          order by year(real_read_date), month(real_read_date)";

                // A non-empty strMsg is treated as a database failure and returned as -1001 before
                // any rows are read.
                DataTable resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }

                foreach (DataRow dr in resultDt.Rows)
                {
                    JObject jresult = new JObject();
                    var month = dr["month"].ToString();
                    // SQL month() yields 1 to 12, so single-digit months are padded: year 2023
                    // with month 3 becomes "2023-03", giving every date the same yyyy-MM width.
                    month = month.Length == 1 ? ("0" + month) : month;
                    jresult["date"] = dr["year"].ToString() + "-" + month;
                    // The sum goes out as text from ToString, not as a JSON number, so callers
                    // receive strings.
                    jresult["value"] = dr["value"].ToString();
                    productResult.data.Add(jresult);
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the SQL, running it or reading the columns lands
                // here; the message is passed on and the -1002 code separates it from a
                // helper-reported failure.
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            // Reached only after every row has been added, so a partial list is never marked
            // successful.
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }

        /// <summary>
        /// 获取抄表员巡检完成情况
        /// </summary>
        public static object GetReadDataByArea(string startDate, string endDate, string departName)
        {
            // Same result container and error-code scheme as the other report methods.
            Lawer.ProductResults<JObject> productResult = new Lawer.ProductResults<JObject>();
            string strMsg = "";
            try
            {
                string paramArea = "";
                if (!string.IsNullOrEmpty(startDate))
                {
                    // read_period is cut into year (first four characters) and month (characters
                    // five and six) and rebuilt as the first day of that month, e.g. "202305"
                    // becomes "2023-05-01"; the comparison is between strings, so startDate has to
                    // be yyyy-MM-dd text to order correctly.
                    paramArea += " and left(read_period,4) + '-' + substring(read_period,5,2) + '-01' >= '" + startDate.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    // The end bound is inclusive against the first day of each period, so an
                    // endDate of "2023-05-15" still includes May 2023 because "2023-05-01" <=
                    // "2023-05-15".
                    paramArea += " and left(read_period,4) + '-' + substring(read_period,5,2) + '-01' <= '" + endDate.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(departName))
                {
                    // departName is a comma-separated list; each item is quote-escaped and wrapped
                    // in quotes, so "A,B" becomes " and stores_name in ('A','B')".
                    paramArea += $" and stores_name in ({string.Join(",", departName.Split(',').Select(a => "'" + a.Replace("'", "''") + "'"))})";
                }

                // Grouping and ordering on the same yyyy-MM expression gives one row per reading
                // month in ascending order, with yc and sc summed across all matching rows of that
                // month.
                string strSql = $@"SELECT
	                                left(read_period,4) + '-' + substring(read_period,5,2) as rq , -- 日期
	                                sum(real_num) as  yc, -- 应抄
	                                sum(real_num2) as sc -- 实抄
                                FROM
	                                [cbbc] 
	                            where 1=1
                                    {paramArea}
                                GROUP BY
	                                left(read_period,4) + '-' + substring(read_period,5,2)
	                            ORDER BY
	                               left(read_period,4) + '-' + substring(read_period,5,2) asc";

                DataTable resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }

                foreach (DataRow dr in resultDt.Rows)
                {
                    JObject jresult = new JObject();
                    // The date here is yyyy-MM with no day, exactly as produced by the grouping
                    // expression.
                    jresult["date"] = dr["rq"].ToString();
                    jresult["yc"] = dr["yc"].ToString();
                    jresult["sc"] = dr["sc"].ToString();
                    productResult.data.Add(jresult);
                }
            }
            catch (Exception ex)
            {
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }

        /// <summary>
        /// 获取各地区用气量信息
        /// </summary>
        public static object GetGasDataByArea(string startDate, string endDate)
        {
            // The result rows come back sorted by each department's share, highest first.
            Lawer.ProductResults<JObject> productResult = new Lawer.ProductResults<JObject>();
            string strMsg = "";
            try
            {
                string paramArea = "";
                if (!string.IsNullOrEmpty(startDate))
                {
                    // Both bounds compare directly against cbmx.real_read_date, and both are
                    // inclusive.
                    paramArea += "and cbmx.real_read_date >= '" + startDate.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    paramArea += "and cbmx.real_read_date <= '" + endDate.Replace("'", "''") + "'";
                }

                // The derived table total_qty sums this_qty over the same join and the same date
                // filter, so rate is each department's share of the filtered total as a
                // percentage. For example 250 of a total of 1000 gives round(0.25, 4) * 100 = 25.
                // total_qty appears in the group by because it is a plain column of the
                // cross-joined derived table, and rounding before multiplying by 100 leaves at
                // most two meaningful decimals.
                string strSql = @"select dzmx.dept_name area, sum(cbmx.this_qty) gas,
                                          round(sum(cbmx.this_qty) / total_qty, 4) * 100 rate from cbmx, dzmx,
                                                (select sum(this_qty) total_qty from cbmx, dzmx where cbmx.user_no = dzmx.user_no " + paramArea + @") total_qty
                                          where cbmx.user_no = dzmx.user_no
                                          " + paramArea + @"
                                          group by dzmx.dept_name, total_qty
                                          order by rate desc";

                DataTable resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }

                foreach (DataRow dr in resultDt.Rows)
                {
                    JObject jresult = new JObject();
                    jresult["area"] = dr["area"].ToString();
                    jresult["gas"] = dr["gas"].ToString();

                    // The percentage text is cut to two characters after its decimal point and "%"
                    // is appended, e.g. "25.000000" becomes "25.00%".
                    var rate = dr["rate"].ToString();
                    jresult["rate"] = rate.Substring(0, rate.IndexOf(".") + 3) + "%";

                    productResult.data.Add(jresult);
                }
            }
            catch (Exception ex)
            {
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }

        /// <summary>
        /// 获取用气户数
        /// </summary>
        public static object GetUseCount(string departName)
        {
            // Counts active customers per customer type and subtype, optionally limited to
            // matching departments.
            Lawer.ProductResults<JObject> productResult = new Lawer.ProductResults<JObject>();
            string strMsg = "";
            try
            {
                string paramArea = "";

                // Without departName, all departments are counted together.
                if (!string.IsNullOrEmpty(departName))
                {
                    List<string> departNameList = new List<string>();
                    for (int i = 0; departName.Split(',').Length > i; i++)
                    {
                        // Each comma-separated name is reduced by removing 区, 县, 营销 and 市 and by
                        // replacing 湛河 with 湛南, and is then matched as a substring of dept_name;
                        // CHARINDEX returns a 1-based position and 0 when not found, so ">= 1"
                        // means "contains". Quotes are doubled last, after the other replacements.
                        departNameList.Add(" CHARINDEX('" + departName.Split(',')[i].Replace("区", "").Replace("县", "").Replace("营销", "").Replace("市", "").Replace("湛河", "湛南").Replace("'", "''") + "',[dept_name],1) >= 1");
                    }

                    // Wrapping the OR list in parentheses keeps it from binding with the
                    // addr_status condition; any one matching name is enough.
                    paramArea += " and (" + string.Join(" or ", departNameList.ToArray()) + ")";
                }

                // count(0) counts rows, so each output row is the number of dzmx rows with
                // addr_status '1002' for one type and subtype pair; a type appears once per
                // subtype it contains.
                string strSql = @"SELECT count(0) number,cust_type_name,cust_subtype_name
                                FROM [cis].[dbo].[dzmx]
                                where addr_status = '1002' " + paramArea + @"
                                group by cust_type_name,cust_subtype_name";

                DataTable resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }

                foreach (DataRow dr in resultDt.Rows)
                {
                    JObject jresult = new JObject();
                    // Each item pairs the type (pName) with one of its subtypes (name), so callers
                    // can nest subtypes under types.
                    jresult["pName"] = dr["cust_type_name"].ToString();
                    jresult["name"] = dr["cust_subtype_name"].ToString();
                    jresult["count"] = dr["number"].ToString();
                    productResult.data.Add(jresult);
                }
            }
            catch (Exception ex)
            {
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }

        /// <summary>
        /// 获取用气量信息
        /// </summary>
        public static object GetGasUse(string startDate, string endDate, string departName)
        {
            // Returns monthly gas quantities split into three fixed customer categories.
            Lawer.ProductResults<JObject> productResult = new Lawer.ProductResults<JObject>();
            string strMsg = "";
            // Both dates are required because they become the bounds of every branch; a missing
            // one is rejected with -1001 before any SQL is built.
            if (string.IsNullOrEmpty(startDate) || string.IsNullOrEmpty(endDate))
            {
                productResult.success = false;
                productResult.statusCode = "-1001";
                productResult.errMsg = "参数不能为空";
                return productResult;
            }
            // Escaped once here and reused in each of the three branches of the union.
            string safeStartDate = startDate.Replace("'", "''");
            string safeEndDate = endDate.Replace("'", "''");
            try
            {
                string paramArea = "";
                if (!string.IsNullOrEmpty(departName))
                {
                    List<string> departNameList = new List<string>();
                    // Department names are matched by the same suffix-stripping and substring test
                    // as in GetUseCount.
                    for (int i = 0; i < departName.Split(',').Length; i++)
                    {
                        departNameList.Add(" CHARINDEX('" + departName.Split(',')[i].Replace("区", "").Replace("县", "").Replace("营销", "").Replace("市", "").Replace("湛河", "湛南").Replace("'", "''") + "',[dept_name],1) >= 1");
                    }
                    // Assigned rather than appended, which is equivalent here because paramArea is
                    // still empty at this point.
                    paramArea = " and (" + string.Join(" or ", departNameList.ToArray()) + ")";
                }

                // Each UNION ALL branch labels its rows with a fixed category name, selects a
                // different khlxdl_id/khlx_id combination, and sums ql per month. The month is
                // rebuilt from nian and yue as the first day of the month: the start date is
                // inclusive and the end date exclusive, so "2023-01-01" to "2023-04-01" covers
                // January to March. No zero padding is added to the date text, and with no order
                // by the row order is not fixed, so callers have to sort or group it themselves.
                string strSql = $@"SELECT '民用' CUST_SUB_NAME,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue) date,sum(ql) ql
                                FROM [chanzhi] 
                                where convert(datetime,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01') >= convert(datetime,'" + safeStartDate + @"') 
                                and convert(datetime,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01') < convert(datetime,'" + safeEndDate + @"')
                                and khlxdl_id='2'
                                " + paramArea + @"
                                group by CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)
                                union all
                                SELECT '工业' CUST_SUB_NAME,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue) date,sum(ql) ql
                                FROM [chanzhi] 
                                where convert(datetime,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01') >= convert(datetime,'" + safeStartDate + @"') 
                                and convert(datetime,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01') < convert(datetime,'" + safeEndDate + @"')
                                " + paramArea + @"
                                and khlxdl_id='1'
	                            and khlx_id='102'
                                group by CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)
                                union all
                                SELECT '商业、加气站、公福' CUST_SUB_NAME,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue) date,sum(ql) ql
                                FROM [chanzhi] 
                                where convert(datetime,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01') >= convert(datetime,'" + safeStartDate + @"') 
                                and convert(datetime,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01') < convert(datetime,'" + safeEndDate + @"')
                                " + paramArea + @"
                                and khlxdl_id='1'
	                            and khlx_id in ('101','105','104')
                                group by CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)";

                DataTable resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }

                foreach (DataRow dr in resultDt.Rows)
                {
                    JObject jresult = new JObject();
                    // name carries the branch's fixed category label, so one month can appear up
                    // to three times, once per category.
                    jresult["name"] = dr["CUST_SUB_NAME"].ToString();
                    jresult["date"] = dr["date"].ToString();
                    jresult["ql"] = dr["ql"].ToString();
                    productResult.data.Add(jresult);
                }
            }
            catch (Exception ex)
            {
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }

        /// <summary>
        /// 获取安检户信息    此函数作废
        /// </summary>
        public static object GetAlarmUserData(string area, string community)
        {
            Lawer.ProductResults<JObject> productResult = new Lawer.ProductResults<JObject>();
            string strMsg = "";
            try
            {
                // Produces the same name/date/ql row shape as GetGasUse.
                string strSql = $@"SELECT CUST_SUB_NAME,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue) date,sum(ql) ql
                                FROM [chanzhi] 
                                where CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01' >= '' 
                                and CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)+'-01' < ''
                                and CUST_SUB_NAME in('工业','商业','民用')
                                group by CUST_SUB_NAME,CONVERT(varchar,nian)+'-'+CONVERT(varchar,yue)";

                DataTable resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }

                // Rows map one-to-one onto name, date and ql items, as in GetGasUse.
                foreach (DataRow dr in resultDt.Rows)
                {
                    JObject jresult = new JObject();
                    jresult["name"] = dr["CUST_SUB_NAME"].ToString();
                    jresult["date"] = dr["date"].ToString();
                    jresult["ql"] = dr["ql"].ToString();
                    productResult.data.Add(jresult);
                }
            }
            catch (Exception ex)
            {
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }



        /// <summary>
        /// 得到年度气量完成情况
        /// </summary>
        public static object GetGasSupplyRateByYear2(string year, string departName)
        {
            // Returns one row per planned month of the year, comparing planned and actual quantity
            // and value.
            Lawer.ProductResults<JObject> productResult = new Lawer.ProductResults<JObject>();
            string strMsg = "";
            DataTable resultDt = new DataTable();
            string strSql = "";
            DataTable resultDt2 = new DataTable();
            DataTable resultDt3 = new DataTable();
            // Starts true and is cleared by any comma-separated item that is not 叶县, 舞钢 or 宝丰, so
            // it stays true only when every item is one of those three. A null or empty departName
            // splits to a single empty item and clears it.
            bool isGasCuston = true;
            string strSql1 = "";
            string strSql2 = "";
            //判断是否为供气公司
            string[] list = (departName ?? "").Split(',');
            for(int i = 0;i< list.Length; i++)
            {
                if(list[i]!="叶县" && list[i] !="舞钢" && list[i] != "宝丰")
                {
                    isGasCuston = false;
                }
            }
            // The branch filters are added only when a list was given and every name in it passed
            // the check above; with both operands plain bools, & gives the same result as &&.
            if (!string.IsNullOrEmpty(departName) & isGasCuston)
            {
                // "叶县,宝丰" becomes " and f.mc in ('叶县','宝丰')"; quotes are not doubled here, but
                // only the three names accepted by the check reach this line.
                strSql1 = " and f.mc in ('" + departName.Replace(",", "','") + "')";
                strSql2 = " and dept_name in ('" + departName.Replace(",", "','") + "')";
            }
            try
            {
                // A non-numeric year throws a FormatException that ends as -1002; a null year
                // converts to 0.
                int yearNumber = Convert.ToInt32(year);
                // Plan subquery t unions two sources for the year, rows keyed by customer type
                // with no branch and rows keyed by branch with no customer type, and sums monthly
                // planned quantity (jhql) and value (jhcz) per month. t1 sums actual ql and cz
                // from chanzhi excluding KHLX_ID '103', and t2 sums monthUse ql; both are divided
                // by 10000. The left joins keep every planned month, and isnull turns a month
                // without actuals into 0.
                strSql = @"select jh_yue,jhql,jhcz,isnull(t1.ql,0)ql,isnull(cz,0)cz ,isnull(t2.ql,0) gql
                            from(
	                            SELECT 
		                            jh_yue,
		                            SUM ( t.jhdyql ) AS jhql,  -- 计划月销气量
		                            SUM ( t.jhdycz ) AS jhcz   -- 计划月销气产值
	                            FROM(
		                            SELECT
			                            y.jh_yue as jh_yue,
			                            SUM( n.jhqnql ) AS jhqnql,
			                            SUM ( n.jhqncz ) AS jhqncz,
			                            SUM ( y.jhdyql ) AS jhdyql,
			                            SUM ( y.jhdycz ) AS jhdycz 
		                            FROM
			                            [dbo].[jihua_y] y
                                        LEFT JOIN fgs f ON y.fgs_id= f.fgs_id
			                            LEFT JOIN [dbo].[kehulx] k ON y.khlx_id= k.khlx_id 
			                            AND y.khlxdl_id= k.khlxdl_id
			                            LEFT JOIN [dbo].[jihua_n] n ON y.khlx_id= n.khlx_id 
			                            AND y.khlxdl_id= n.khlxdl_id 
			                            AND y.jh_nian= n.jh_nian 
		                            WHERE
			                            y.khlx_id IN ( 1101, 8101, 3101, 2101 ) 
			                            AND y.fgs_id IS NULL 
			                            AND y.qy_id IS NULL 
			                            AND n.khlx_id IS NOT NULL 
			                            AND n.fgs_id IS NULL 
			                            AND n.qy_id IS NULL
			                            AND y.jh_nian= " + yearNumber + @" 
                                        " + strSql1 + @"
		                            GROUP BY
		                            y.jh_nian,
		                            y.jh_yue	
		                            UNION ALL
		                            SELECT 
			                            y.jh_yue as jh_yue,
			                            SUM( n.jhqnql ) AS jhqnql,
			                            SUM ( n.jhqncz ) AS jhqncz,
			                            SUM ( y.jhdyql ) AS jhdyql,
			                            SUM ( y.jhdycz ) AS jhdycz 
		                            FROM
			                            [dbo].[jihua_y] y
			                            LEFT JOIN fgs f ON y.fgs_id= f.fgs_id
			                            LEFT JOIN jihua_n n ON y.fgs_id= n.fgs_id 
			                            AND y.jh_nian= n.jh_nian 
		                            WHERE
			                            y.fgs_id IN ( 107, 108, 110 ) 
			                            AND y.qy_id IS NULL 
			                            AND y.khlx_id IS NULL 
			                            AND y.khlxdl_id IS NULL 
			                            AND n.fgs_id IS NOT NULL 
			                            AND n.qy_id IS NULL 
			                            AND n.khlx_id IS NULL 
			                            AND n.khlxdl_id IS NULL 
			                            AND y.jh_nian= " + yearNumber + @" 
                                        " + strSql1 + @"
			                            GROUP BY
			                            y.jh_nian,
			                            y.jh_yue	
		                            ) t
		                            GROUP BY
		                            t.jh_yue
	
                            ) t left join(
	                            SELECT
		                            SUM (cz)/10000 AS cz,
		                            SUM (ql)/10000 AS ql,yue 
	                            FROM
		                            [dbo].[chanzhi] c 
	                            WHERE
		                            1 = 1 
                                    AND c.KHLX_ID <> '103' 
		                            AND c.nian = '" + yearNumber + @"' 
                                    " + strSql2 + @"
	                            GROUP BY
		                            yue 
                            ) t1 on t.jh_yue = t1.yue
                            left join(
	                            SELECT 
                                    SUM ( ql )/10000  as ql,[month] yue
                                FROM
	                                [dbo].[monthUse] 
                                WHERE
	                                YEAR = '" + yearNumber + @"' 
                                Group by [month]
                            ) t2 on t.jh_yue = t2.yue
                            order by t.jh_yue";

                // This main result drives the output loop: months missing from the plan subquery
                // produce no row at all.
                resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }
                // For a valid branch list, planned quantity and gql are replaced by branch-level
                // figures read in two extra queries. strSql3 sums jihua_y monthly plans for the
                // named branches. strSql4 takes the numbers 1 to 12 from master..spt_values type
                // 'P' as a month list and left-joins monthXianQuUse, so every month gets a row and
                // coalesce turns missing data into 0.
                if (!string.IsNullOrEmpty(departName) & isGasCuston)
                {
                    string strSql3 = "";
                    string strSql4 = "";
                    strSql3 = @"SELECT jh_yue,sum(jhdyql) as jhql FROM [dbo].[jihua_y] y
                                left join fgs f on y.fgs_id=f.fgs_id
                                where y.fgs_id <>'' and khlx_id is null and khlxdl_id is null and jh_nian=" + yearNumber + " and f.mc in (" + string.Join(",", departName.Split(',').Select(a => $"'{a}'")) + ") group by jh_yue";

                    strSql4 = "select m.month,coalesce(sum(ql),0)/10000 gql from (select number month  from master..spt_values where type='P'AND number>=1 and number<=12) m "
                              + @"left join  
                                monthXianQuUse q on q.month=m.month and q.year=" + yearNumber + @" and q.name in (" + string.Join(",", departName.Split(',').Select(a => $"'{a}'")) + ") group by m.month";
                    // Both extra tables are looked up month by month in the loop below rather than
                    // joined in SQL.
                    resultDt2 = Lawer.DataBaseHelper.ExecuteDataTable(strSql3, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                    resultDt3 = Lawer.DataBaseHelper.ExecuteDataTable(strSql4, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                }
                foreach (DataRow dr in resultDt.Rows)
                {

                    JObject jresult = new JObject();
                    // The month number is left-padded, so year "2023" and jh_yue 5 give "2023-05";
                    // the year text is taken from the argument, not from yearNumber.
                    jresult["name"] = year.ToString() + "-" + dr["jh_yue"].ToString().PadLeft(2,'0');
                    // Values are rounded to two decimals with ties away from zero, so 0.125
                    // becomes 0.13 rather than the banker's 0.12.
                    jresult["cz"] = Math.Round(Convert.ToDouble(dr["cz"]), 2, MidpointRounding.AwayFromZero);
                    jresult["jhcz"] = Math.Round(Convert.ToDouble(dr["jhcz"]), 2, MidpointRounding.AwayFromZero);
                    jresult["ql"] = Math.Round(Convert.ToDouble(dr["ql"]), 2, MidpointRounding.AwayFromZero);
                    if (!string.IsNullOrEmpty(departName) & isGasCuston) //如果是燃气公司
                    {
                        // DataTable.Select with " jh_yue=5" picks that month's branch plan; drs[0]
                        // requires every planned month to exist in strSql3's result, or the
                        // indexing throws and the call returns -1002. drs2 always finds a row for
                        // months 1 to 12 because strSql4 generates all of them.
                        DataRow[] drs = resultDt2.Select(" jh_yue=" + dr["jh_yue"].ToString());
                        DataRow[] drs2 = resultDt3.Select(" month=" + dr["jh_yue"].ToString());
                        jresult["jhql"] = Math.Round(Convert.ToDouble(drs[0]["jhql"]), 2, MidpointRounding.AwayFromZero);
                        jresult["gql"] = Math.Round(Convert.ToDouble(drs2[0]["gql"]), 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        jresult["jhql"] = Math.Round(Convert.ToDouble(dr["jhql"]), 2, MidpointRounding.AwayFromZero);
                        jresult["gql"] = Math.Round(Convert.ToDouble(dr["gql"]), 2, MidpointRounding.AwayFromZero);
                    }
                    
                    // Completion rate is actual ql times 100 over the rounded planned quantity,
                    // rounded to two decimals: ql 45 against jhql 60 gives "75%". The zero test
                    // reads the text of the already rounded plan, so a plan of 0.004 rounds to 0
                    // and yields "0%" instead of a division by zero.
                    jresult["rate"] = (jresult["jhql"].ToString() == "0" || string.IsNullOrEmpty(jresult["jhql"].ToString())) ? "0%" : (Math.Round((Convert.ToDouble(dr["ql"]) * 100) / Convert.ToDouble(jresult["jhql"]), 2, MidpointRounding.AwayFromZero).ToString() + "%");
                    productResult.data.Add(jresult);

                }
            }
            catch (Exception ex)
            {
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }

        /// <summary>
        /// 得到月度气量完成情况
        /// </summary>
        public static object GetGasSupplyRateByMonth2(string year, string month, string departName)
        {
            // Items are CompleteRate objects rather than JObjects, with name, ql, ljql, znjhql and
            // tbql filled below.
            Lawer.ProductResults<CompleteRate> productResult = new Lawer.ProductResults<CompleteRate>();
            string strMsg = "";
            string strSql1 = "";
            // Unlike the yearly report, any list of branch names is accepted here; quotes are
            // doubled before commas become "','" separators, so "A,B" gives " and f.mc in
            // ('A','B')".
            if (!string.IsNullOrEmpty(departName))
            {
                strSql1 = " and f.mc in ('" + departName.Replace("'", "''").Replace(",", "','") + "')";
            }
            try
            {
                // A non-numeric year or month throws here and is reported as -1002.
                int yearNumber = Convert.ToInt32(year);
                int monthNumber = Convert.ToInt32(month);
                // Starts from fgs so each branch passing the name filter gets a row even without
                // plan or actual data. t sums the annual plan jhqnql per branch; t1 sums qntqql
                // and qntqljql from jihua_y for the chosen month; c is that month's actual ql and
                // d the cumulative actual from the start of the year through that month, both
                // divided by 10000. c and d join on f.fgs_idx against fgs_id converted to float,
                // while t joins on f.fgs_id. znjhql is ljql * 100 / jhqnql, e.g. 30 of 120 gives
                // 25.00; tbql is (ljql - qntqljql) * 100 / qntqljql, e.g. 33 against 30 gives
                // 10.00.
                string strSql = @"select 
	                                f.mc,f.fgs_idx,isnull(t.jhqnql,0) jhqnql,isnull(t1.qntqljql,0) qntqljql,isnull(c.ql,0) ql,isnull(d.ljql,0) ljql,
									 case t.jhqnql
		                                when 0 then null
		                                when null then null
		                                else convert(decimal(18,2),(d.ljql*100/t.jhqnql)) 
	                                end as znjhql, 
	                                case t1.qntqljql
		                                when 0 then null
		                                when null then null
		                                else convert(decimal(18,2),(d.ljql - t1.qntqljql)*100/t1.qntqljql) 
	                                end as tbql	                               	                               
                                from fgs f 
                                left join (
	                                SELECT sum(n.jhqnql) jhqnql,n.fgs_id
	                                FROM [jihua_n] n
	                                where n.jh_nian = " + yearNumber + @"
	                                group by n.fgs_id
                                )t on f.fgs_id = t.fgs_id 
                                left join(
	                                SELECT 
	                                    sum(y.qntqql) as qntqql,
	                                    sum(y.qntqljql) as qntqljql,y.fgs_id
	                                FROM [jihua_y] y
	                                where y.jh_nian = " + yearNumber + @"
	                                and y.jh_yue = " + monthNumber + @"
                                    and y.khlxdl_id IS NOT NULL 
	                                AND y.fgs_id IS NOT NULL
	                                group by y.fgs_id
                                ) t1 on t.fgs_id = t1.fgs_id
                                left join(
	                                select sum(c.ql)/10000 as ql,convert(float,fgs_id)fgs_id
	                                from chanzhi c
	                                where c.nian = " + yearNumber + @"
	                                and c.yue = " + monthNumber + @"
                                    AND c.KHLX_ID <> '103'
	                                group by fgs_id
                                ) c on f.fgs_idx = c.fgs_id
                                left join(
	                                select sum(c.ql)/10000 as ljql,convert(float,fgs_id)fgs_id
	                                from chanzhi c
	                                where c.nian = " + yearNumber + @"
	                                and convert(int,c.yue) <= " + monthNumber + @"
                                    AND c.KHLX_ID <> '103'
	                                group by fgs_id
                                ) d on f.fgs_idx = d.fgs_id
                                where 1=1 " + strSql1 + @"
                                order by f.id
                            ";

                // Only one query runs here; all figures for every branch come back in a single
                // table ordered by f.id.
                DataTable resultDt = Lawer.DataBaseHelper.ExecuteDataTable(strSql, Lawer.ConnectionStringManager.GetConnString("gas"), out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    productResult.success = false;
                    productResult.statusCode = "-1001";
                    productResult.errMsg = strMsg;
                    return productResult;
                }

                foreach (DataRow dr in resultDt.Rows)
                {
                    CompleteRate jresult = new CompleteRate();
                    jresult.name = dr["mc"].ToString();
                    // Monthly and cumulative quantities get the same two-decimal, away-from-zero
                    // rounding as the yearly report.
                    jresult.ql = Math.Round(Convert.ToDouble(dr["ql"]), 2, MidpointRounding.AwayFromZero);
                    jresult.ljql = Math.Round(Convert.ToDouble(dr["ljql"]), 2, MidpointRounding.AwayFromZero);
                    // Both percentages already come from SQL as decimal(18,2), so only "%" is
                    // appended, e.g. 25.00 becomes "25.00%".
                    jresult.znjhql = dr["znjhql"].ToString() + "%";
                    jresult.tbql = dr["tbql"].ToString() + "%";
                    productResult.data.Add(jresult);
                }
            }
            catch (Exception ex)
            {
                productResult.success = false;
                productResult.statusCode = "-1002";
                productResult.errMsg = ex.Message;
                return productResult;
            }
            // Success is set only after every branch row has been converted.
            productResult.success = true;
            productResult.statusCode = "0000";
            return productResult;
        }
    }
}
