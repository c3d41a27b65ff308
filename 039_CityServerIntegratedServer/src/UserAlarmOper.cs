/*
 * Builds, stores and lists gas-use alarms in the cis database. Statistics_chanzhimx fills the
 * monthly table chanzhi_mx for one settlement month from meter-reading, IoT terminal and IoT
 * center billing data, and Statistics_chanzhimx_init rebuilds that table month by month.
 * CalQlAlarm_Item reads one month from chanzhi_mx (or chanzhi_mx_cy for 创源). It compares each
 * customer with last year's window (GetTBDt), the four preceding months (GetHBDt), zero-use runs
 * (CalZeroQlAlarm) and price bands (danjia). Alarms go through InsertAlarmRecord into 用气报警记录, so
 * the monthly table must be filled before alarms are calculated. GetWarnList pages the unhandled
 * alarms, and RecordLimitVal and GetGasLimit store and read per-month rise and drop ratios.
 */
using CityServer.IntegratedServer.GarteRel.supportClasses;
namespace CityServer.IntegratedServer
{
    using static global::CityServer.IntegratedServer.PeltaTra.PeltaTraData;
    using global::CityServer.Lawer;
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Text.RegularExpressions;
    /// <summary>
    /// Holds no per-call state: every method builds SQL text and runs it through DataBaseHelper
    /// against cisdb, so methods share data only through the database tables.
    /// </summary>
    public class UserAlarmOper
    {
        /// <summary>
        /// Read once, when the class is first used; every query and statement in this class runs on
        /// this connection string.
        /// </summary>
        static string cisdb = ConnectionStringManager.GetConnString("cis");
        /// <summary>
        /// Monthly per-customer usage table. It gets one row per customer, settlement month and
        /// source batch, is written by Statistics_chanzhimx, and is read by the alarm checks and by
        /// GetWarnList.
        /// </summary>
        static string chanzhi_mx = "chanzhi_mx";
        /// <summary>
        /// Used instead of chanzhi_mx whenever cust_type_name is 创源. Queries on it pick a month by
        /// a range on its drtime column rather than by nian and yue.
        /// </summary>
        static string chanzhi_mx_cy = "chanzhi_mx_cy";
        static string userInfo_gs = "chanzhi_user";
        static string userInfo_jm = "chanzhi_user_jm";
        /// <summary>
        /// Customer table joined in GetWarnList to supply branch, address, community and position
        /// for each alarm.
        /// </summary>
        static string userInfo_all = "chanzhi_user_all";

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote, so a value placed between quotes in the SQL text stays
            // one literal: O'Neil becomes O''Neil. Null stays null, and string concatenation turns
            // it into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 报警信息
        /// <summary>
        /// 获取报警列表
        /// </summary>
        /// <param name="sortField"></param>
        /// <param name="direction"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public static Results<PeltaTra.PeltaTraData.WarnData> GetWarnList(string custtype, string fgsName, string staff_name, string year, string month, float s_rate, float j_rate, string sortField, string direction, int pageSize, int pageIndex,string RiseType)
        {
            // The status code is never changed below. A database problem shows only in message,
            // which keeps the text from the last helper call made with it.
            string statusCode = "0000";
            string message = "";
            Results<PeltaTra.PeltaTraData.WarnData> rst = new Results<PeltaTra.PeltaTraData.WarnData>();
            // Gives one row per distinct customer, branch, address, community and position
            // combination. A customer listed with two branches can therefore appear twice before
            // the join below.
            string user_sql = "select distinct yhh,fgs, yhdz ,community,position from " + userInfo_all;
            // Only alarms with 是否处理 equal to 0 or null are listed. Each alarm must match the
            // customer table by number, bjmx by number and branch, and chanzhi_mx by number and
            // name, so an alarm missing from any of the three is left out.
            string sql = @"select distinct t.ID, t.[用户号]
                            ,t.[用户名]
                            ,t.[报警时间]
                            ,t.[用气量]
                            ,t.[是否处理]
                            ,t.[isRise]
                            ,t.[rate]
                            ,t.[changeType]
                            ,t.[tb_rate]
                            ,t.[hb_rate]
                            ,t.[ave_rate]
                            ,t.[CZ]
                            ,t.[DJ]
                            ,t.[DJLimt]
                            ,t.[QLType]
                            ,t.[cust_type_name]
                            ,t.[real_read_date]
                            ,t.[staff_name]
                            ,t.[mr_staff_id]
                            ,t1.position,t1.yhdz,t1.community,t1.fgs
                            ,t2.mr_plan_no,t2.mr_plan_name,t2.read_order,t2.cust_mobile,t2.cust_subtype_name
                            ,t3.read_period
                            ,t3.meter_type
                            ,t3.pro_name
                            ,t3.jlql
                            ,t3.jfql
                            ,t3.tjql
                            ,t3.read_way
                            from 用气报警记录 t 
                            join (" + user_sql + ") t1 on t.用户号=t1.yhh " +
                            "join [bjmx] t2 on t1.yhh=t2.[user_no] and t1.fgs=t2.[dept_name]" +
                            "join " + chanzhi_mx + @" t3 on t3.yhh=t2.user_no and t3.yhm=t2.cust_name
                            where (t.是否处理=0 or t.是否处理 is null) ";
            // Filters are compared for exact equality. Blank or whitespace-only arguments add no
            // condition.
            if (!string.IsNullOrWhiteSpace(custtype)) sql += " and t.[cust_type_name]='" + EscapeSql(custtype) + "'";
            if (!string.IsNullOrWhiteSpace(staff_name)) sql += " and t.[staff_name]='" + EscapeSql(staff_name) + "'";
            // No branch filter is applied for 创源. fgsName is a comma-separated list whose
            // non-blank parts are ORed, so "A,,B" gives two conditions, and a list of only commas
            // adds nothing.
            if (!string.IsNullOrEmpty(fgsName) && custtype != "创源")
            {
                string[] fgsName_array = fgsName.Split(',');
                List<string> whereList = new List<string>();
                foreach (string fgsstr in fgsName_array)
                {
                    if (string.IsNullOrWhiteSpace(fgsstr)) continue;
                    whereList.Add(" t1.fgs='" + EscapeSql(fgsstr) + "' ");
                }
                if (whereList.Count > 0)
                {
                    sql += " and (" + string.Join(" or ", whereList) + ")";
                }
            }

            // Without a month the window is the whole year, for example 2024-01-01 00:00:00 to
            // 2024-12-31 23:59:59. A month is ignored unless a year is also given.
            if (!string.IsNullOrEmpty(year))
            {
                string begindate = year + "-01-01" + " 00:00:00";
                string enddate = year + "-12-31" + " 23:59:59";
                if (!string.IsNullOrWhiteSpace(month))
                {
                    // int.Parse throws when year or month is not a number. This DateTime is used
                    // only to find the month's last day.
                    DateTime curdate = new DateTime(int.Parse(year), int.Parse(month), 1);
                    begindate = year + "-" + month + "-01 00:00:00";
                    // The month text is used as given, so year 2024 and month 2 give 2024-2-01
                    // 00:00:00 to 2024-2-29 23:59:59. The day 29 comes from adding one month to
                    // Feb 1 and stepping back one day.
                    enddate = year + "-" + month + "-" + curdate.AddMonths(1).AddDays(-1).Day.ToString() + " 23:59:59";
                }
                // SQL between includes both ends, so an alarm stamped exactly at 23:59:59 on the
                // last day is still inside the window.
                sql += string.Format(" and t.报警时间 between '{0}' and '{1}'", EscapeSql(begindate), EscapeSql(enddate));
                // t3 is also limited to the same year and month. With no month given, the
                // alarm's own month is applied here.
                sql += string.Format($" and t3.nian={DBTool.ToInt(year)} ");
                if (!string.IsNullOrWhiteSpace(month)) sql += $" and t3.yue={DBTool.ToInt(month)} ";
                else sql += " and t3.yue=month(t.报警时间) ";
            }

            if (!string.IsNullOrWhiteSpace(RiseType))
            {
                sql += " and t.isRise='" + EscapeSql(RiseType) + "'";
            }
            // The total is counted on the filtered but unpaged query, so it reports every matching
            // alarm, not just the current page.
            rst.totalRcdNum = DataBaseHelper.GetRecordCount(sql, cisdb, out message);
            // With pageSize 20 and pageIndex 3, beginIndex is 41 and endIndex is 61. Paging is
            // skipped entirely when either value is zero or negative, and all matching rows are
            // then returned.
            if (pageSize > 0 && pageIndex > 0)
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * (pageIndex) + 1;
                // Only letters, digits, underscores, dots and square brackets are accepted as a
                // sort field. Anything else, or a blank field, falls back to ave_rate with the
                // same flag that direction "desc" sets.
                if (string.IsNullOrWhiteSpace(sortField) || !Regex.IsMatch(sortField, @"^[\w\.\[\]]+$"))
                {
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "ave_rate", beginIndex, endIndex, true);
                }
                else
                {
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, sortField, beginIndex, endIndex, direction == "desc");
                }
            }
            // On the unpaged path this is the full filtered query. On the paged path it is the
            // text returned by GetPagedQuerySql2.
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, cisdb, out message);
            //绑定数据到集合
            foreach (DataRow dr in dt1.Rows)
            {
                WarnData t = new WarnData();
                t.ID = dr["ID"].ToString();
                t.userID = dr["用户号"].ToString();
                t.userName = dr["用户名"].ToString();
                t.userAddr = DBTool.ToString(dr["yhdz"]);
                // Keeps the text between the first and second '/' of the date part of the alarm
                // time's string form. For example, 2024/3/1 0:00:00 gives 3. The result depends on
                // the date format the current culture produces.
                t.time = dr["报警时间"].ToString().Split(' ')[0].Split('/')[1];
                t.airNum = dr["用气量"].ToString();
                t.isDeal = dr["是否处理"].ToString();
                t.position = dr["position"].ToString();
                t.isRise = DBTool.ToString(dr["isRise"]);
                t.tb_rate = DBTool.ToDouble(dr["tb_rate"]);
                t.hb_rate = DBTool.ToDouble(dr["hb_rate"]);
                t.ave_rate = DBTool.ToDouble(dr["ave_rate"]);
                t.cz = DBTool.ToDouble(dr["cz"]);
                t.dj = DBTool.ToDouble(dr["dj"]);
                t.DJLimt = DBTool.ToString(dr["DJLimt"]);
                t.QLType = DBTool.ToString(dr["QLType"]);
                t.changeType = DBTool.ToString(dr["changeType"]);
                t.community = DBTool.ToString(dr["community"]);
                t.real_read_date = DBTool.ToString(dr["real_read_date"]);
                t.staff_name = DBTool.ToString(dr["staff_name"]);
                t.staff_no = DBTool.ToString(dr["mr_staff_id"]);
                t.dept_name = DBTool.ToString(dr["fgs"]);
                t.mr_plan_no = DBTool.ToString(dr["mr_plan_no"]);
                t.mr_plan_name = DBTool.ToString(dr["mr_plan_name"]);
                t.read_order = DBTool.ToString(dr["read_order"]);
                t.cust_type_name = DBTool.ToString(dr["cust_type_name"]);
                t.cust_subtype_name = DBTool.ToString(dr["cust_subtype_name"]);
                t.cust_mobile = DBTool.ToString(dr["cust_mobile"]);
                t.read_period = DBTool.ToString(dr["read_period"]);
                t.meter_type = DBTool.ToString(dr["meter_type"]);
                t.pro_name = DBTool.ToString(dr["pro_name"]);
                t.jlql = DBTool.ToFloat(dr["jlql"]);
                t.jsql = DBTool.ToFloat(dr["jfql"]);
                t.tjql = DBTool.ToFloat(dr["tjql"]);                
                // The stored numeric read_way code is turned into its label here. An unknown code
                // becomes an empty string.
                t.read_way = GetRead_way(DBTool.ToInt(dr["read_way"]));
                rst.getMe.Add(t);
            }
            rst.say.statusCode = statusCode;
            rst.say.message = message;
            return rst;
        }
        /// <summary>
        /// Maps reading-way codes 1 to 4 and 31 to 33 to labels. Any other value, including 0,
        /// returns an empty string.
        /// </summary>
        public static string GetRead_way(int read_way)
        {
            string ret = "";
            switch (read_way)
            {
                case 1: ret = "手工"; break;
                case 2: ret = "移动"; break;
                case 3: ret = "补抄"; break;
                case 4: ret = "远传"; break;
                case 31: ret = "换表抄表"; break;
                case 32: ret = "拆表抄表"; break;
                case 33: ret = "停表抄表"; break;
            }
            return ret;
        }
        /// <summary>
        /// Creates chanzhi_mx when it is missing, then recomputes every month from January 2021 up
        /// to the current one.
        /// </summary>
        public static void Statistics_chanzhimx_init()
        {
            string message = "";
            if (!DataBaseHelper.ExistTable(chanzhi_mx, cisdb, out message))
            {
                //创建统计计算城市天然气有限公司月统计
                string sqlstr_createtable = @"CREATE TABLE [dbo].[" + chanzhi_mx + @"](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
                                    fgs [varchar](50) NULL,
	                                nian [varchar](50) NULL,
	                                yue [varchar](50) NULL,
                                    jlql float NULL,
                                    tjql float NULL,
                                    jfql float NULL,
                                    ql float NULL,
	                                cz float NULL,
                                    [yhh] [varchar](50) NULL,
	                                [yhm] [varchar](50) NULL,
	                                [cust_type_name] [varchar](50) NULL,
	                                [cust_subtype_name] [varchar](50) NULL,
                                    meter_type varchar(50) NULL,
                                    community varchar(50) NULL,
                                    real_read_date datetime NULL,
                                    [staff_name] varchar(50) NULL,
                                    [mr_staff_id] varchar(50) NULL,
                                    [minPrice] float NULL,
                                    [maxPrice] float NULL,
                                    read_period varchar(50) NULL,
                                    pro_name varchar(50) NULL,
                                    read_way varchar(50) NULL)";
                DataBaseHelper.ExecuteNonQuery(sqlstr_createtable, cisdb, out message);
            }
            //先清空预计算表
            string sqlstr_delete = "truncate table " + chanzhi_mx;
            // Truncating first empties the table, so the monthly loop below rebuilds every row
            // instead of adding to old ones.
            int result_delete = DataBaseHelper.ExecuteNonQuery(sqlstr_delete, cisdb, out message);
            //从2021年开始预计算
            var startDate = new DateTime(2021, 1, 1);
            // The first day of the current month is earlier than now, so the current month is
            // included. Run in mid-March 2024, the loop covers 2021-01 through 2024-03.
            for (; DateTime.Now > startDate; startDate = startDate.AddMonths(1))
            {
                Statistics_chanzhimx(startDate);
            }
        }
        /// <summary>
        /// Recomputes one settlement month of chanzhi_mx. The month runs from the 28th of the
        /// previous month to the 28th of the given month. The work is done in three
        /// delete-then-insert batches: regular readings from cbmx, IoT terminal billing from
        /// wlw_bdjf, and IoT center billing from wlw_zxjf.
        /// </summary>
        public static string Statistics_chanzhimx(DateTime date)
        {
            string message = "";
            string message2 = "";
            // For a date in January, AddMonths(-1) also moves the year back. For 2024-01 the
            // window is therefore 2023-12-28 to before 2024-1-28.
            DateTime datebefore = date.AddMonths(-1);
            // Only readings marked 正常 are summed per customer number and name. ql uses the metered
            // quantity jlql for 卡表 meters and the billed quantity jfql for all others. maxPrice is
            // the larger of the unit_price2 and unit_price3 maxima, and each row is kept only if
            // the customer matches bjmx by number and name.
            string sqlstr2 = string.Format(@"
                           select distinct bjmx.dept_name fgs, {0} [nian],{1} [yue],jlql,tjql,jfql,(case when meter_type='卡表' then jlql else jfql end) as ql, cz,yhh,yhm,cust_type_name,cust_subtype_name,bjmx.meter_type,bjmx.[community]
                          ,t.real_read_date,t.staff_name,t.mr_staff_id,minPrice,(case when maxPrice1>maxPrice2 then maxPrice1 else maxPrice2 end) as maxPrice
                          ,t.read_period,t.pro_name,t.read_way
                            from(

                            SELECT
                               distinct
                               user_no yhh,

                               cust_name yhm,

                               max(real_read_date) real_read_date,

                               max(staff_name) staff_name,
                               max(mr_staff_id) mr_staff_id,

                               SUM (this_qty) as jlql, --本次计量量

                               sum(adjust_qty) as tjql,--调价用气量

                               SUM(billing_qty) as jfql, --本次计费量  一般IC卡是不计费的所有，ic卡表具这个量会是0
                               SUM(payable_amt) as cz, --应交金额
                               max(unit_price1) minPrice,
							   max(unit_price2) maxPrice1,
							   max(unit_price3) maxPrice2,

                                max(read_period) read_period,
                                max(pro_name) pro_name,
                                max(read_way) read_way

                               FROM [cbmx]
                                WHERE [this_read_condition]='正常'
                                --cust_type = 1 -- 1为工商业用户，2是民用用户

                                and real_read_date >= '{2}-{3}-28'  -- 一般的结算周期是 上月28号到本月27日

                                and real_read_date< '{4}-{5}-28' 
                            GROUP BY
                                user_no,
                                cust_name

                                ) t join bjmx on t.yhh=bjmx.user_no and t.yhm=bjmx.cust_name ",date.Year,date.Month,datebefore.Year,datebefore.Month,date.Year,date.Month);
            //先清空预计算表
            string sqlstr_delete = string.Format($"delete {chanzhi_mx} where nian={date.Year} and yue={date.Month} and (meter_type='卡表' or meter_type='普表' or meter_type='远传表')");
            // Only the rows of the three regular meter types for this year and month are removed.
            // The IoT batches below, and other months, are left untouched.
            int result_delete = DataBaseHelper.ExecuteNonQuery(sqlstr_delete, cisdb, out message);
            
            // The insert names read_period, pro_name and read_way, which the CREATE TABLE above
            // defines, so these columns must exist on the table.
            string sqlstr_insert = "insert into "+chanzhi_mx+" (fgs,nian,[yue],jlql,tjql,jfql,ql,cz,yhh,yhm,cust_type_name,cust_subtype_name,meter_type,community,real_read_date,staff_name,mr_staff_id,minPrice,maxPrice,read_period,pro_name,read_way) " + sqlstr2;
            // message2 is overwritten by each insert, so only the last insert's message reaches
            // the caller.
            int result_executenonquery = DataBaseHelper.ExecuteNonQuery(sqlstr_insert, cisdb, out message2);
            //物联网-表端用气量
            string sqlstr5 = string.Format(@"
            select t1.dept_name as fgs,'{0}' as nian,'{1}' as yue ,0 as jlql,0 as tjql,0 as jfql,t.ql,t.cz, t1.user_no yhh, t1.cust_name yhm, t1.[cust_type_name],t1.[cust_subtype_name]
              ,'物联网表表端' as [meter_type],t1.[community] ,t.[real_read_date],t1.staff_name,t1.mr_staff_id,t.minPrice,t.maxPrice
             from(
                 select meter_no, sum(cumulate_amt) cz, sum(cumulate_qty) ql, min(price) minPrice,max(price) maxPrice, max([create_time]) as [real_read_date]  from [wlw_bdjf] where [create_time]>='{2}-{3}-28' and [create_time]<='{4}-{5}-28' group by meter_no
             ) t join bjmx t1 on t.meter_no=t1.meter_no", date.Year, date.Month, datebefore.Year, datebefore.Month, date.Year, date.Month);
            //先清空预计算表
            string sqlstr_delete5 = string.Format($"delete {chanzhi_mx} where nian={date.Year} and yue={date.Month} and meter_type='物联网表表端'");
            int result_delete5 = DataBaseHelper.ExecuteNonQuery(sqlstr_delete5, cisdb, out message);

            // IoT terminal rows set jlql, tjql and jfql to 0 and take ql and cz from the
            // cumulative sums per meter. Their window includes the 28th of the given month itself,
            // and the meter is linked to a customer through bjmx.meter_no.
            string sqlstr_insert5 = "insert into " + chanzhi_mx + " (fgs,nian,[yue],jlql,tjql,jfql,ql,cz,yhh,yhm,cust_type_name,cust_subtype_name,meter_type,community,real_read_date,staff_name,mr_staff_id,minPrice,maxPrice) " + sqlstr5;
            int result_executenonquery5 = DataBaseHelper.ExecuteNonQuery(sqlstr_insert5, cisdb, out message2);

            //物联网-中心用气量
            string sqlstr6 = string.Format(@"
            select t1.dept_name as fgs,'{0}' as nian,'{1}' as yue ,0 as jlql,0 as tjql,0 as jfql,t.ql,t.cz, t1.user_no yhh, t1.cust_name yhm, t1.[cust_type_name],t1.[cust_subtype_name]
              ,'物联网表中心' as [meter_type],t1.[community] ,t.[real_read_date],t1.staff_name,t1.mr_staff_id,t.minPrice,t.maxPrice
             from(
                 select meter_no, sum(CREDIT_AMT) cz, sum(CREDIT_QTY) ql, min(price) minPrice,max(price) maxPrice, max([create_time]) as [real_read_date]  from [wlw_zxjf] where [create_time]>='{2}-{3}-28' and [create_time]<='{4}-{5}-28' group by meter_no
             ) t join bjmx t1 on t.meter_no=t1.meter_no", date.Year, date.Month, datebefore.Year, datebefore.Month, date.Year, date.Month);
            //先清空预计算表
            string sqlstr_delete6 = string.Format($"delete {chanzhi_mx} where nian={date.Year} and yue={date.Month} and meter_type='物联网表中心'");
            int result_delete6 = DataBaseHelper.ExecuteNonQuery(sqlstr_delete6, cisdb, out message);

            // Same layout as the terminal batch, but summing credited quantity and amount from
            // wlw_zxjf under meter type 物联网表中心.
            string sqlstr_insert6 = "insert into " + chanzhi_mx + " (fgs,nian,[yue],jlql,tjql,jfql,ql,cz,yhh,yhm,cust_type_name,cust_subtype_name,meter_type,community,real_read_date,staff_name,mr_staff_id,minPrice,maxPrice) " + sqlstr6;
            int result_executenonquery6 = DataBaseHelper.ExecuteNonQuery(sqlstr_insert6, cisdb, out message2);
            // Returns the message of the IoT center insert only. Messages from the deletes and the
            // earlier inserts are not returned.
            return message2;
        }

        /// <summary>
        /// 创建用气报警记录表
        /// </summary>
        public static string CalQlAlarmPre()
        {
            string message1 = "";
            string table_pre = "用气报警记录";
            // The alarm table is created only when absent, so calling this repeatedly is harmless
            // to existing data. The returned text is whichever helper message was set last.
            if (!DataBaseHelper.ExistTable(table_pre, cisdb, out message1))
            {
                string sqlstr_createtable = @"CREATE TABLE [dbo].[用气报警记录](
	                                    [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                    [用户号] [varchar](50) NULL,
	                                    [用户名] [varchar](50) NULL,
	                                    [报警时间] [datetime] NULL,
	                                    [用气量] [float] NULL,
	                                    [是否处理] [int] NULL,
	                                    [isRise] [varchar](50) NULL,
	                                    [rate] [float] NULL,
	                                    [changeType] [varchar](50) NULL,
	                                    [tb_rate] [float] NULL,
	                                    [hb_rate] [float] NULL,
	                                    [ave_rate] [float] NULL,
	                                    [CZ] [float] NULL,
	                                    [DJ] [float] NULL,
	                                    [DJLimt] [varchar](50) NULL,
	                                    [QLType] [varchar](50) NULL,
	                                    [cust_type_name] [varchar](50) NULL,
                                        real_read_date datetime NULL,
                                        [staff_name] varchar(50) NULL,
                                        mr_staff_id varchar(50) NULL
                                      )";
                // Columns read elsewhere, such as 是否处理 and isRise, are defined here. 是否处理 has no
                // default, so rows added by InsertAlarmRecord set it to 0 explicitly.
                DataBaseHelper.ExecuteNonQuery(sqlstr_createtable, cisdb, out message1);
            }
            return message1;
        }



        //其中1条半年没用气，但是有抄表信息的
        public static List<string> CalZeroQlAlarm(int curNian, int curYue, string yhh, string cust_type_name)
        {
            string message = "";

            // monthNum is the number of zero-use months required: 3 by default and 6 for 民用. A
            // customer is reported only when at least that many zero-use rows fall inside the
            // month window.
            int monthNum = 3;
            if (cust_type_name == "民用")
            {
                monthNum = 6;
            }

            #region 创源 
            // For 创源 the window is monthNum whole calendar months on drtime, ending with the
            // current month. No check against last year is made, and the list is returned
            // directly.
            if (cust_type_name == "创源")
            {
                List<string> whereList = new List<string>();
                DateTime startDate = new DateTime(curNian, curYue, 1);
                DateTime endDate = startDate.AddMonths(1).AddSeconds(-1);
                whereList.Add($" ([drtime] between '{startDate}' and '{endDate}') ");
                // For 2024-03 and monthNum 3 this adds February and January, each running from the
                // 1st at 00:00:00 to the last day at 23:59:59. The dates are written in the
                // current culture's default DateTime text form.
                for (int i = 1; i <= monthNum - 1; i++)
                {
                    startDate = startDate.AddMonths(-1);
                    endDate = startDate.AddMonths(1).AddSeconds(-1);
                    whereList.Add($" ([drtime] between '{startDate}' and '{endDate}') ");
                }
                string WhereStr = $"({string.Join(" or ", whereList)})";
                if (!string.IsNullOrWhiteSpace(yhh))
                {
                    WhereStr += $" and yhh='{EscapeSql(yhh)}'";
                }
                // Counts zero-use rows per customer inside the window and keeps those with at
                // least monthNum of them.
                string sqlstr6 = $@"  select * from 
                               (select yhh, count(yhh) yhhCount  from {chanzhi_mx_cy} where ql=0  and {WhereStr} group by yhh ) t
                                where yhhCount>={monthNum}";
                DataTable dt_nouse = DataBaseHelper.ExecuteDataTable(sqlstr6, cisdb, out message);
                List<string> alarmArry_cy = new List<string>();
                foreach (DataRow dr in dt_nouse.Rows)
                {
                    yhh = DBTool.ToString(dr["yhh"]);
                    alarmArry_cy.Add(yhh);
                }

                return alarmArry_cy;
            }
            #endregion

            DateTime dt = new DateTime(curNian, curYue, 1);
            List<string> whereList1 = new List<string>();
            // This month list is used only for rows whose branch name ends in 营销. The current
            // month is always its first entry.
            whereList1.Add($"(nian='{curNian}' and  yue='{curYue}' )");

            for (int i = 1; i <= monthNum - 1; i++)
            {
                dt = dt.AddMonths(-2);
                int nian = dt.Year;
                int yue = dt.Month;
                whereList1.Add($"(nian='{nian}' and  yue='{yue}' )");
            }
            string WhereStr1 = string.Join(" or ", whereList1);

            //营销用户
            string sqlstr1 = $@"select * from 
                               (select yhh, count(yhh) yhhCount  from {chanzhi_mx} where ({WhereStr1}) and fgs like '%营销' and ql=0 and cust_type_name='{EscapeSql(cust_type_name)}' group by yhh ) t
                                where yhhCount>={monthNum}";

            DateTime dt2 = new DateTime(curNian, curYue, 1);
            List<string> whereList2 = new List<string>();
            // For rows whose branch does not end in 营销, the window is monthNum consecutive months
            // back from the current one. For 2024-03 and monthNum 3 these are 2024-3, 2024-2 and
            // 2024-1.
            whereList2.Add($"(nian='{curNian}' and  yue='{curYue}' )");
            for (int i = 1; i <= monthNum - 1; i++)
            {
                dt2 = dt2.AddMonths(-1);
                int nian = dt2.Year;
                int yue = dt2.Month;
                whereList2.Add($"(nian='{nian}' and  yue='{yue}' )");
            }
            string WhereStr2 = string.Join(" or ", whereList2);

            //非营销
            string sqlstr2 = $@"select * from 
                               (select yhh, count(yhh) yhhCount  from {chanzhi_mx} where ({WhereStr2}) and fgs not like '%营销' and ql=0 and cust_type_name='{EscapeSql(cust_type_name)}' group by yhh ) t
                                where yhhCount>={monthNum}";


                // The union merges the 营销 and non-营销 results. A customer found in both appears
                // twice only if their counts differ.
                string sqlstr3 = "select * from (" + sqlstr2 + " union " + sqlstr1 + ") t where 1=1  ";
                if (!string.IsNullOrWhiteSpace(yhh))
                {
                    sqlstr3 += " and yhh='" + EscapeSql(yhh) + "'";
                }
                DataTable dt3 = DataBaseHelper.ExecuteDataTable(sqlstr3, cisdb, out message);


                //还要排查是不是去年的这个月也是0
                string sqlstr4 = $"select * from {chanzhi_mx} where nian='{curNian-1}' and yue ='{curYue}' and ql=0 and cust_type_name='{EscapeSql(cust_type_name)}'";
                if (!string.IsNullOrWhiteSpace(yhh))
                {
                    sqlstr4 += " and yhh='" + EscapeSql(yhh) + "'";
                }
                // A customer who also had zero use in the same month last year is dropped from the
                // list. This leaves only customers whose zero run does not repeat last year's
                // pattern.
                DataTable dt4 = DataBaseHelper.ExecuteDataTable(sqlstr4, cisdb, out message);
                List<string> alarmArry = new List<string>();
                // Each candidate is kept only when no row of dt4 has its customer number. The
                // returned list holds customer numbers, possibly including repeats from the union.
                foreach (DataRow dr in dt3.Rows)
                {
                    yhh = DBTool.ToString(dr["yhh"]);
                    DataRow[] dtarry = dt4.Select("yhh='" + yhh + "'");
                    if (dtarry.Length == 0)
                    {
                        alarmArry.Add(yhh);
                    }
                }
                return alarmArry;
        }

        /// <summary>
        /// 插入用气报警记录
        /// </summary>
        /// <param name="alarmdt"></param>
        /// <param name="alarmRecord"></param>
        /// <returns></returns>
        public static int InsertAlarmRecord(DataTable alarmdt, AlarmRecord alarmRecord)
        {
            //同一个月份、同一个用户 同样的类型，只插入一次
            if (alarmdt != null && alarmdt.Select("[用户号]='" + alarmRecord.yhh + "' and [报警时间]='" + alarmRecord.time + "' and isRise='" + alarmRecord.alarmType + "'").Length > 0)
            {
                // Returning 0 here, without touching the database, tells callers the same
                // customer, month and alarm type was already among the alarms loaded into alarmdt.
                return 0;
            }
            if (alarmRecord != null)
            {
                // MERGE matches on customer, alarm time and type. A repeated alarm of the same
                // type for the same month just updates 用户名, so at most one alarm per customer
                // per month and type is stored.
                string sqlstr = $@" merge into 用气报警记录 t1
                                        using (select '{EscapeSql(alarmRecord.yhh)}' yhh,'{EscapeSql(alarmRecord.yhm)}' yhm,'{EscapeSql(alarmRecord.time)}' alarmtime,'{EscapeSql(alarmRecord.alarmType)}' alarmtype) t2  on t1.用户号=t2.yhh and t1.报警时间=t2.alarmtime and t1.isRise=t2.alarmtype 
                                        when matched then update set t1.用户名=t2.yhm
                                        when not matched then insert(用户号,用户名,报警时间,用气量,是否处理
                            ,isRise,rate,changeType,cz,[DJ],[DJLimt],tb_rate,hb_rate,ave_rate,cust_type_name,real_read_date,staff_name,mr_staff_id)
                          values ('{EscapeSql(alarmRecord.yhh)}','{EscapeSql(alarmRecord.yhm)}','{EscapeSql(alarmRecord.time)}',{alarmRecord.ql},0
                          ,'{EscapeSql(alarmRecord.alarmType)}',{alarmRecord.rate},'{EscapeSql(alarmRecord.changeType)}',{alarmRecord.cz},{alarmRecord.dj},'{EscapeSql(alarmRecord.djLimit)}',{alarmRecord.tb_rate},{alarmRecord.hb_rate},{alarmRecord.ave_rate}
                       ,'{EscapeSql(alarmRecord.cust_type_name)}','{EscapeSql(alarmRecord.real_read_date)}','{EscapeSql(alarmRecord.staff_name)}','{EscapeSql(alarmRecord.mr_staff_id)}');";
                string msg = "";
                // The result is whatever ExecuteNonQuery reports for the MERGE. Numeric fields are
                // written into the SQL with their default string form.
                int result_executenonquery = DataBaseHelper.ExecuteNonQuery(sqlstr, cisdb, out msg);
                return result_executenonquery;
            }
            // -1 marks a call made without an alarm record.
            return -1;
        }

        //用气量计算报警
        public static string CalQlAlarm_Item(string cust_type_name, string curNianStr, string curYueStr, float s_rate, float j_rate, string yhh,bool calWLW=false)
        {
            //常规驾驶舱报警             
            int result_executenonquery = 0;
            // message3 is reused by every query below, so the value returned at the end is the
            // message from the last call that set it.
            string message3 = "";
            DateTime now = DateTime.Now;
            // Year and month fall back to 0 when the strings are not numbers.
            int curNian = QuickConvert.ToInt32(curNianStr, 0);
            int curYue = QuickConvert.ToInt32(curYueStr, 0);

            //当月用气情况
            DataTable dt_curmonth = GetCurMonthQl(curNian, curYue, yhh, cust_type_name);
            //查询不生成报警的用户
            string begin = curNian.ToString() + "-" + curYue.ToString() + "-01 00:00:00";
            // Loads every alarm stamped from the first of the month onward, narrowed by customer
            // type and customer number when given. InsertAlarmRecord uses this table to skip
            // alarms that already exist.
            string sqlstr5 = $"select * from [用气报警记录] where  [报警时间]>='{begin}'";
            if (!string.IsNullOrWhiteSpace(cust_type_name))
            {
                sqlstr5 += " and cust_type_name='" + EscapeSql(cust_type_name) + "'";
            }
            if (!string.IsNullOrWhiteSpace(yhh))
            {
                sqlstr5 += " and [用户号]='" + EscapeSql(yhh) + "'";
            }
            DataTable dt_donotAlarm = DataBaseHelper.ExecuteDataTable(sqlstr5, cisdb, out message3);
            // result_executenonquery counts failures. Any nonzero count at the end stops the final
            // delete of this month's unhandled alarms.
            if (!string.IsNullOrWhiteSpace(message3))
            {
                result_executenonquery++;
            }
            //报警的工商用户检查单价是否不正常
            danjia(dt_curmonth, dt_donotAlarm);
            //去年同月用气情况
            string sqlstr4 = $"select * from {chanzhi_mx} where nian='{curNian - 1}' and yue ='{curYue}' and ql>0 and cust_type_name='{EscapeSql(cust_type_name)}'";
            // Only customers with positive use in the same month last year are kept here. The drop
            // check below runs only for customers found in this table.
            if (!string.IsNullOrWhiteSpace(yhh))
            {
                sqlstr4 += " and yhh='" + EscapeSql(yhh) + "'";
            }
            DataTable dt_lastmonth = DataBaseHelper.ExecuteDataTable(sqlstr4, cisdb, out message3);
            if (!string.IsNullOrWhiteSpace(message3))
            {
                result_executenonquery++;
            }
            //连续n月不用气的用户列表
            List<string> zeroArry = CalZeroQlAlarm(curNian, curYue, yhh, cust_type_name);
            //同比情况
            DataTable dt_TB = GetTBDt(curNian, curYue, yhh, cust_type_name);
            //环比情况
            DataTable dt_HB = GetHBDt(curNian, curYue, yhh, cust_type_name);

            //已经计算过的客户，就不必在计算计算了
            List<string> caledYhh = new List<string>();


            // The order of checks per row is: negative use first, then rise, then drop, and zero
            // use last. The first one that produces an alarm ends the chain for that customer.
            foreach (DataRow dr in dt_curmonth.Rows)
            {
                float ql = DBTool.ToFloat(dr["ql"]);
                float cz = DBTool.ToFloat(dr["cz"]);
                // A row with zero quantity but a positive amount is skipped entirely, so none of
                // the checks below run for it.
                if (ql == 0 && cz > 0)
                {
                    continue; //结算量为0，充值为正。给物联网表充值为0。应该不算负数异常。可考虑零值报警
                }
                yhh = DBTool.ToString(dr["yhh"]);
                // A customer can have several rows in a month, one per source batch. Only the
                // first row met for each customer number is checked.
                if (caledYhh.Contains(yhh))
                {
                    continue; //去掉重复客户
                }
                caledYhh.Add(yhh);
                int nian = DBTool.ToInt(dr["nian"]);
                int yue = DBTool.ToInt(dr["yue"]);
                // 创源 rows carry their month in drtime, so year and month come from it instead of
                // the nian and yue columns.
                if (cust_type_name == "创源")
                {
                    DateTime time1 = DateTime.Parse(DBTool.ToDateString(dr["drtime"]));
                    nian = time1.Year;
                    yue = time1.Month;
                }
                string real_read_date = DBTool.ToDateString(dr["real_read_date"]);
                string staff_name = DBTool.ToString(dr["staff_name"]);
                string mr_staff_id = DBTool.ToString(dr["mr_staff_id"]);
                // Any negative quantity produces a 负数 alarm stamped on the first day of the row's
                // month, for example 2024-3-01 00:00:00.
                if (ql < 0)
                {
                    string yhm = DBTool.ToString(dr["yhm"]);
                    string time = nian.ToString() + "-" + yue.ToString() + "-01 00:00:00";
                    AlarmRecord alarmRecord = new AlarmRecord();
                    alarmRecord.yhh = yhh;
                    alarmRecord.yhm = yhm;
                    alarmRecord.time = time;
                    alarmRecord.ql = ql;
                    alarmRecord.alarmType = "负数";
                    alarmRecord.cust_type_name = cust_type_name;
                    alarmRecord.real_read_date = real_read_date;
                    alarmRecord.staff_name = staff_name;
                    alarmRecord.mr_staff_id = mr_staff_id;
                    alarmRecord.cz = cz;
                    int count = InsertAlarmRecord(dt_donotAlarm, alarmRecord);
                    if (count <= 0)
                    {
                        result_executenonquery++;
                    }
                }
                else
                {
                    // The same-month-last-year window and the four-month history are looked up by
                    // customer number. Each lookup returns at most one grouped row.
                    DataRow[] tbarry = dt_TB.Select("yhh='" + yhh + "'");
                    DataRow[] hbarry = dt_HB.Select("yhh='" + yhh + "'");
                    // A rise alarm is tried first. A drop alarm is tried only when the rise check
                    // returns false and the customer had positive use in the same month last year.
                    // A zero alarm needs zero use this month and membership in the
                    // consecutive-zero list.
                    if (sheng(dr, tbarry, hbarry, s_rate, dt_donotAlarm, cust_type_name, out message3))
                    {
                        if (!string.IsNullOrWhiteSpace(message3))
                        {
                            result_executenonquery++;
                        }
                    }
                    else if (dt_lastmonth.Select("yhh='" + yhh + "'").Length>0 && jiang(calWLW,dr, tbarry, hbarry, j_rate, dt_donotAlarm, cust_type_name, out message3))
                    {
                        if (!string.IsNullOrWhiteSpace(message3))
                        {
                            result_executenonquery++;
                        }
                    }
                    else if (ql == 0 && zeroArry.Contains(yhh))
                    {
                        //连续x月用气量为0.算零值报警
                        string yhm = DBTool.ToString(dr["yhm"]);
                        string time = nian.ToString() + "-" + yue.ToString() + "-01 00:00:00";
                        // A zero alarm is skipped when any alarm of any type already exists for
                        // this customer and month.
                        if (dt_donotAlarm.Select("[用户号]='" + yhh + "' and [报警时间]='" + time + "'").Length != 0)
                        {
                            continue;
                        }
                        AlarmRecord alarmRecord = new AlarmRecord();
                        alarmRecord.yhh = yhh;
                        alarmRecord.yhm = yhm;
                        alarmRecord.time = time;
                        alarmRecord.ql = ql;
                        alarmRecord.alarmType = "零值";
                        alarmRecord.cust_type_name = cust_type_name;
                        alarmRecord.real_read_date = real_read_date;
                        alarmRecord.staff_name = staff_name;
                        alarmRecord.mr_staff_id = mr_staff_id;
                        alarmRecord.cz = cz;
                        int count = InsertAlarmRecord(dt_donotAlarm, alarmRecord);
                        if (!string.IsNullOrWhiteSpace(message3))
                        {
                            result_executenonquery++;
                        }
                    }
                }
            }
            //如果没有出错，则删掉本月未处理的报警信息
            if (result_executenonquery == 0)
            {
                // For 2024 and 3 the delete window is 2024-03-01 00:00:00 inclusive to 2024-04-01
                // 00:00:00 exclusive. Only unhandled alarms (是否处理=0) are removed.
                DateTime dt = Convert.ToDateTime(curNianStr + "-" + curYueStr + "-01");
                string olddate = dt.ToString("yyyy-MM-dd") + " 00:00:00";
                string enddate = dt.AddMonths(1).ToString("yyyy-MM-dd") + " 00:00:00";
                // now was captured when the method started, so the drtime condition compares
                // against the start of this run.
                string sqlstr3 = $"delete from 用气报警记录 where 报警时间 >= '{olddate}' and 报警时间 < '{enddate}' and 是否处理=0 and (drtime<'{now}' or drtime is null)";
                if (!string.IsNullOrWhiteSpace(cust_type_name))
                {
                    sqlstr3 += " and cust_type_name='" + EscapeSql(cust_type_name) + "'";
                }
                if (!string.IsNullOrWhiteSpace(yhh))
                {
                    sqlstr3 += " and [用户号]='" + EscapeSql(yhh) + "'";
                }
                string message4 = "";
                DataBaseHelper.ExecuteNonQuery(sqlstr3, cisdb, out message4);
            }
            // Returns the last message stored in message3, not a count of failures.
            return message3;
        }

        /// <summary>
        /// 获取用气量数据
        /// </summary>
        /// <param name="curNian"></param>
        /// <param name="curYue"></param>
        /// <param name="yhh"></param>
        /// <param name="cust_type_name"></param>
        /// <returns></returns>
        public static DataTable GetCurMonthQl(int curNian, int curYue, string yhh, string cust_type_name)
        {
            string message;
            string sqlstr1 = "";
            // 创源 reads the whole calendar month on drtime in chanzhi_mx_cy, and customer type is
            // not filtered there. All other types read chanzhi_mx by nian, yue and customer type.
            if (cust_type_name == "创源")
            {
                DateTime startDate = new DateTime(curNian, curYue, 1);
                DateTime endDate = startDate.AddMonths(1).AddSeconds(-1);
                sqlstr1 += $"select * from {chanzhi_mx_cy} where [drtime] between '{startDate}' and '{endDate}'";
            }
            else
            {
                sqlstr1 += $"select * from {chanzhi_mx} where nian='{curNian}' and yue ='{curYue}' and cust_type_name='{EscapeSql(cust_type_name)}'";
            }
            if (!string.IsNullOrWhiteSpace(yhh))
            {
                sqlstr1 += " and [yhh]='" + EscapeSql(yhh) + "'";
            }
            DataTable dt_curmonth = DataBaseHelper.ExecuteDataTable(sqlstr1, cisdb, out message);
            return dt_curmonth;
        }


        /// <summary>
        /// 同比用气量
        /// </summary>
        /// <param name="curNian"></param>
        /// <param name="curYue"></param>
        /// <param name="yhh"></param>
        /// <param name="cust_type_name"></param>
        /// <returns></returns>
        public static DataTable GetTBDt(int curNian, int curYue, string yhh, string cust_type_name)
        {
            // 创源 reads chanzhi_mx_cy with drtime ranges. All other customer types read chanzhi_mx
            // by nian and yue.
            string tableName = chanzhi_mx;
            if (cust_type_name == "创源")
            {
                tableName = chanzhi_mx_cy;
            }
            List<string> whereList = new List<string>();
            int nian = curNian;
            // The loop runs exactly once. It covers last year's same month plus two months on each
            // side: for 2024-03 that is 2023-01 through 2023-05, five months in all.
            for (int i = 1; i <= 1; i++)
            {
                nian = curNian - 1;
                DateTime dt = new DateTime(nian, curYue, 1);
                DateTime fromDate = dt.AddMonths(-2);
                DateTime toDate = dt.AddMonths(2);
                while (fromDate <= toDate)
                {
                    if (cust_type_name == "创源")
                    {
                        DateTime date1 = new DateTime(fromDate.Year, fromDate.Month, 1);
                        DateTime date2 = date1.AddMonths(1).AddSeconds(-1);
                        whereList.Add($"([drtime] between '{date1}' and '{date2}')");
                    }
                    else
                    {
                        whereList.Add(string.Format($"(nian={fromDate.Year} and yue={fromDate.Month})"));
                    }
                    fromDate = fromDate.AddMonths(1);
                }
            }
            string WhereStr = string.Join(" or ", whereList);
            string message;
            // Returns the largest and smallest monthly quantity per customer over those five
            // months. sheng uses maxql and jiang uses minql.
            string sqlstr2 = "select max(ql) maxql,min(ql) minql ,yhh from " + tableName + " " +
                "where (" + WhereStr + ") ";
            if (!string.IsNullOrWhiteSpace(yhh))
            {
                sqlstr2 += " and yhh = '" + EscapeSql(yhh) + "'";
            }
            sqlstr2 += " group by yhh ";
            DataTable dt_TB = DataBaseHelper.ExecuteDataTable(sqlstr2, cisdb, out message);
            return dt_TB;
        }

        /// <summary>
        /// 环比用气量
        /// </summary>
        /// <param name="curNian"></param>
        /// <param name="curYue"></param>
        /// <param name="yhh"></param>
        /// <param name="cust_type_name"></param>
        /// <returns></returns>
        public static DataTable GetHBDt(int curNian, int curYue, string yhh, string cust_type_name)
        {
            // Like GetTBDt, this picks chanzhi_mx_cy for 创源 and chanzhi_mx otherwise.
            string tableName = chanzhi_mx;
            if (cust_type_name == "创源")
            {
                tableName = chanzhi_mx_cy;
            }
            List<string> whereList = new List<string>();
            DateTime dt = new DateTime(curNian, curYue, 1);
            // Takes the four months before the current one, not including it. For 2024-02 these
            // are 2024-01, 2023-12, 2023-11 and 2023-10.
            for (int i = 1; i <= 4; i++)
            {
                dt = dt.AddMonths(-1);
                int nian = dt.Year;
                int yue = dt.Month;
                if (cust_type_name == "创源")
                {
                    DateTime date1 = new DateTime(nian, yue, 1);
                    DateTime date2 = date1.AddMonths(1).AddSeconds(-1);
                    whereList.Add($"([drtime] between '{date1}' and '{date2}')");
                }
                else
                {
                    whereList.Add($"(nian='{nian}' and  yue='{yue}' )");
                }
            }
            string WhereStr = string.Join(" or ", whereList);

            string message;
            string sqlstr3 = "select max(ql) maxql,min(ql) minql,yhh  from " + tableName + " where (" + WhereStr + ") ";
            if (!string.IsNullOrWhiteSpace(yhh))
            {
                sqlstr3 += " and yhh = '" + EscapeSql(yhh) + "'";
            }
            sqlstr3 += " group by yhh ";
            DataTable dt_HB = DataBaseHelper.ExecuteDataTable(sqlstr3, cisdb, out message);
            return dt_HB;
        }

        /// <summary>
        /// Raises a 单价 alarm for each row whose unit price, cz divided by ql, falls outside the
        /// row's price range. The insert result is not checked.
        /// </summary>
        public static void danjia(DataTable dt, DataTable alarmdt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                string yhh = DBTool.ToString(dr["yhh"]);
                string yhm = DBTool.ToString(dr["yhm"]);
                float ql = DBTool.ToFloat(dr["QL"]);
                float cz = DBTool.ToFloat(dr["CZ"]);
                // Rows with zero or negative quantity are skipped, which also avoids dividing by
                // zero below.
                if (ql <= 0) continue;
                float minprice = DBTool.ToFloat(dr["minPrice"]);
                float maxprice = DBTool.ToFloat(dr["maxPrice"]);
                // When maxPrice is below minPrice, the range collapses to minPrice on both ends.
                maxprice = Math.Max(minprice, maxprice);
                // With cz 350 and ql 100, dj is 3.5. Against a range of 2.5 to 3.0, which becomes
                // 2.4 to 3.1 after the tolerance, this raises an alarm.
                float dj = cz / ql;
                string djLimit = string.Format($"{minprice}~{maxprice}");
                if (ISDJAlart2(dj, minprice, maxprice))
                {
                    string time = dr["nian"]?.ToString() + "-" + dr["yue"]?.ToString() + "-01 00:00:00";
                    string cust_type_name = DBTool.ToString(dr["cust_type_name"]);
                    string staff_name = DBTool.ToString(dr["staff_name"]);
                    string mr_staff_id = DBTool.ToString(dr["mr_staff_id"]);
                    string real_read_date = DBTool.ToString(dr["real_read_date"]);
                    AlarmRecord alarmRecord = new AlarmRecord();
                    alarmRecord.yhh = yhh;
                    alarmRecord.yhm = yhm;
                    alarmRecord.time = time;
                    alarmRecord.ql = ql;
                    alarmRecord.alarmType = "单价";
                    alarmRecord.cust_type_name = cust_type_name;
                    alarmRecord.real_read_date = real_read_date;
                    alarmRecord.staff_name = staff_name;
                    alarmRecord.mr_staff_id = mr_staff_id;
                    alarmRecord.djLimit = djLimit;
                    alarmRecord.dj = dj ;
                    alarmRecord.cz = cz;
                    InsertAlarmRecord(alarmdt, alarmRecord);
                }
            }
        }
        /// <summary>
        /// 判断是否导致单价异常
        /// </summary>
        /// <param name="dj"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool ISDJAlart2(float dj, float min, float max)
        {
            // The band is widened by 0.1 on each side before comparing. A price exactly on a
            // widened edge is not an alarm.
            min = min - 0.1f;
            max = max + 0.1f;
            if (dj < min || dj > max)
            {
                return true;
            }
            return false;
        }
        //骤升返回真
        public static bool sheng(
            DataRow curdr,//当月量
            DataRow[] tb_nian_dt,//同比量
            DataRow[] hb_yue_dt,//环比量
            float rate,
            DataTable alarmdt,
            string cust_type_name,
            out string err
            )
        {
            err = "";
            // Both a last-year window row and a four-month history row are required. Without
            // either one, no rise is reported.
            if (tb_nian_dt == null || tb_nian_dt.Length == 0)
            {
                return false;
            }
            if (hb_yue_dt == null || hb_yue_dt.Length == 0)
            {
                return false;
            }
            float curV = DBTool.ToFloat(curdr["ql"]);
            // Months with less than 30 units are never reported as rises.
            if (curV < 30)
            {
                return false; //异常用户该月用量小于30，不报警
            }
            string yhh = DBTool.ToString(curdr["yhh"]);
            string yhm = DBTool.ToString(curdr["yhm"]);

            string status = "";
            float tb_rate = 0;
            float hb_rate = 0;
            float totalRate = 0;
            bool tb_isSheng = false;
            //同比数据不为空
            float tb_nian_v = DBTool.ToFloat(tb_nian_dt[0]["maxql"]);
            // The check stops when last year's maximum is zero or negative. This keeps the rate
            // below from dividing by zero.
            if (tb_nian_v <= 0)
            {
                return false;
            }
            // With rate 0.5 and last year's maximum 100, the threshold is 150. A current value of
            // 200 exceeds it, and tb_rate is (200-100)/100 = 1.000.
            float tb_calV = tb_nian_v * (1 + rate);
            float tb_yushuiV = curV - tb_calV;
            if (tb_yushuiV > 0)
            {
                tb_isSheng = true;
                status += "同比";
                tb_rate = float.Parse(((curV - tb_nian_v) / tb_nian_v).ToString("F3"));
            }
            bool hb_isSheng = false;
            //环比数据不为空
            float hb_yue_v = DBTool.ToFloat(hb_yue_dt[0]["maxql"]);
            if (hb_yue_v <= 0)
            {
                return false;
            }
            float hb_calV = hb_yue_v * (1 + rate);
            float hb_yushuiV = curV - hb_calV;
            if (hb_yushuiV > 0)
            {
                hb_isSheng = true;
                status += "环比";
                hb_rate = float.Parse(((curV - hb_yue_v) / hb_yue_v).ToString("F3"));
            }

            // A rise needs both comparisons. Continuing the example, a four-month maximum of 125
            // gives a threshold of 187.5, 200 exceeds it, hb_rate is 75/125 = 0.600, and ave_rate
            // is (1.000+0.600)/2 = 0.800.
            if (tb_isSheng && hb_isSheng)
            {
                int nian = DBTool.ToInt(curdr["nian"]);
                int yue = DBTool.ToInt(curdr["yue"]);
                if (cust_type_name == "创源")
                {
                    DateTime time1 = DateTime.Parse(DBTool.ToDateString(curdr["drtime"]));
                    nian = time1.Year;
                    yue = time1.Month;
                }
                string time = nian.ToString() + "-" + yue.ToString() + "-01 00:00:00";
                // Each rate is rounded to three decimals through its string form before being
                // stored.
                totalRate = float.Parse(((tb_rate + hb_rate) / 2).ToString("F3"));
                string real_read_date = DBTool.ToDateString(curdr["real_read_date"]);
                string staff_name = DBTool.ToString(curdr["staff_name"]);
                string mr_staff_id = DBTool.ToString(curdr["mr_staff_id"]);
                AlarmRecord alarmRecord = new AlarmRecord();
                alarmRecord.yhh = yhh;
                alarmRecord.yhm = yhm;
                alarmRecord.time = time;
                alarmRecord.ql = curV;
                alarmRecord.alarmType = "骤升";
                alarmRecord.cust_type_name = cust_type_name;
                alarmRecord.real_read_date = real_read_date;
                alarmRecord.staff_name = staff_name;
                alarmRecord.mr_staff_id = mr_staff_id;
                alarmRecord.rate = rate;
                alarmRecord.changeType = status;
                alarmRecord.tb_rate = tb_rate;
                alarmRecord.hb_rate = hb_rate;
                alarmRecord.ave_rate = totalRate;
                alarmRecord.cz = DBTool.ToFloat(curdr["cz"]);
                int count = InsertAlarmRecord(alarmdt, alarmRecord);
                // Returns false when the alarm already existed in alarmdt, so the caller then goes
                // on to try the drop check.
                return count > 0;
            }
            return false;
        }
        //骤降返回真
        public static bool jiang(
            bool calwlw,//是否物联网表
            DataRow curdr,//当月量
            DataRow[] tb_nian_dt,//同比量
            DataRow[] hb_yue_dt,//环比量
            float rate,
            DataTable alarmdt,
            string cust_type_name,
            out string err
            )
        {
            err = "";
            string meter_type = DBTool.ToString(curdr["meter_type"]);
            // IoT terminal and IoT center rows are excluded from drop checks unless calwlw is
            // true.
            if(!calwlw && (meter_type=="物联网表表端"||meter_type=="物联网表中心"))
            {
                return false;
            }
            int mindif = 30;
            // mindif is the smallest gap that counts when current use is zero: 30 by default and
            // 100 for 工商.
            if (cust_type_name == "工商") mindif = 100;
            //同比数据与环比数据是否有空
            if (tb_nian_dt == null || tb_nian_dt.Length == 0)
            {
                return false;
            }
            if (hb_yue_dt == null || hb_yue_dt.Length == 0)
            {
                return false;
            }
            float curV = DBTool.ToFloat(curdr["ql"]);
            string yhh = DBTool.ToString(curdr["yhh"]);
            string yhm = DBTool.ToString(curdr["yhm"]);
            string status = "";
            float tb_rate = 0;
            float hb_rate = 0;
            float totalRate = 0;
            bool tb_isJiang = false;

            // Drops are measured against the smallest monthly quantity in each window. A zero or
            // negative minimum stops the check.
            float tb_nian_v = DBTool.ToFloat(tb_nian_dt[0]["minql"]);    
            if (tb_nian_v <= 0)
            {
                return false;
            }
            // With 工商, current use 0 and last year's minimum 80, the gap of 80 is below 100, so no
            // drop is reported.
            if (curV == 0 && Math.Abs(tb_nian_v - curV) < mindif)
            {
                return false;//违约用户，大工商还是小工商同比小于100可以忽略
            }
            // With rate 0.5 and last year's minimum 200, the threshold is 100. A current value of
            // 60 is below it, and tb_rate is |(60-200)/200| = 0.700.
            float tb_calV = tb_nian_v * (1 - rate);
            float tb_yushuiV = curV - tb_calV;
            if (tb_yushuiV < 0)
            {
                tb_isJiang = true;
                status += "同比";
                tb_rate = Math.Abs(float.Parse(((curV - tb_nian_v) / tb_nian_v).ToString("F3")));
            }
            //环比数据是否参与骤降计算
            bool hb_isJiang = false;
            float hb_yue_v = DBTool.ToFloat(hb_yue_dt[0]["minql"]);
            if (hb_yue_v <= 0)
            {
                return false;
            }
            if (curV == 0 && Math.Abs(hb_yue_v - curV) < mindif)
            {
                return false;//违约用户，大工商还是小工商同比小于100可以忽略
            }
            float hb_calV = hb_yue_v * (1 - rate);
            float hb_yushuiV = curV - hb_calV;
            if (hb_yushuiV < 0)
            {
                hb_isJiang = true;
                status += "环比";
                hb_rate = Math.Abs(float.Parse(((curV - hb_yue_v) / hb_yue_v).ToString("F3")));
            }

            // Both comparisons must show a drop. Continuing the example, a four-month minimum of
            // 150 gives a threshold of 75, 60 is below it, hb_rate is 0.600, and ave_rate is
            // 0.650.
            if (tb_isJiang && hb_isJiang)
            {
                int nian = DBTool.ToInt(curdr["nian"]);
                int yue = DBTool.ToInt(curdr["yue"]);
                if (cust_type_name == "创源")
                {
                    DateTime time1 = DateTime.Parse(DBTool.ToDateString(curdr["drtime"]));
                    nian = time1.Year;
                    yue = time1.Month;
                }
                string time = nian.ToString() + "-" + yue.ToString() + "-01 00:00:00";
                totalRate = float.Parse(((tb_rate + hb_rate) / 2).ToString("F3"));
                string real_read_date = DBTool.ToDateString(curdr["real_read_date"]);
                string staff_name = DBTool.ToString(curdr["staff_name"]);
                string mr_staff_id = DBTool.ToString(curdr["mr_staff_id"]);
                AlarmRecord alarmRecord = new AlarmRecord();
                alarmRecord.yhh = yhh;
                alarmRecord.yhm = yhm;
                alarmRecord.time = time;
                alarmRecord.ql = curV;
                alarmRecord.alarmType = "骤降";
                alarmRecord.cust_type_name = cust_type_name;
                alarmRecord.real_read_date = real_read_date;
                alarmRecord.staff_name = staff_name;
                alarmRecord.mr_staff_id = mr_staff_id;
                alarmRecord.rate = rate;
                alarmRecord.changeType = status;
                alarmRecord.tb_rate = tb_rate;
                alarmRecord.hb_rate = hb_rate;
                alarmRecord.ave_rate = totalRate;
                alarmRecord.cz = DBTool.ToFloat(curdr["cz"]);
                int count = InsertAlarmRecord(alarmdt, alarmRecord);
                // Returns true only when the insert statement ran and reported affected rows.
                return count > 0;
            }
            return false;
        }

        /// <summary>
        /// Carries one alarm to InsertAlarmRecord. Fields left unset go in as 0 or as empty quoted
        /// text.
        /// </summary>
        public class AlarmRecord
        {
            public string yhh;
            public string yhm;
            /// <summary>
            /// Alarm month written as year-month-01 00:00:00 without zero padding, for example
            /// 2024-3-01 00:00:00. It is matched against 报警时间 when checking for existing alarms.
            /// </summary>
            public string time;
            public float ql;
            /// <summary>
            /// Stored in the isRise column. The values used in this class are 负数, 骤升, 骤降, 零值 and
            /// 单价.
            /// </summary>
            public string alarmType;
            public string cust_type_name;
            public string real_read_date;
            public string staff_name;
            public string mr_staff_id;
            public float rate;
            public string changeType;
            public float tb_rate;
            public float hb_rate;
            public float ave_rate;
            public string djLimit;
            public float dj;
            public float cz;
        }


        #endregion
        #region 报警阈值设置
        /// <summary>
        /// 报警比例
        /// </summary>
        /// <param name="nian">年份</param>
        /// <param name="yue">月份</param>
        /// <param name="s_rate">骤升</param>
        /// <param name="j_rate">骤降</param>
        /// <returns></returns>
        public static string RecordLimitVal(string nian, string yue, string s_rate, string j_rate)
        {
            // Year and month are converted to numbers before they become parameters, so the key is
            // stored as integers.
            int year = DBTool.ToInt(nian);
            int month = DBTool.ToInt(yue);
            //更新或者插入用气报警阈值
            string sqlstr1 = @"merge into [AlertLimitSetting] t1 using(select @nian nian,@yue yue,@addLimit addLimit,@misLimit misLimit) as t2 on (t1.nian=t2.nian and t1.yue=t2.yue)
                            when matched then update set t1.addLimit=t2.addLimit,t1.misLimit=t2.misLimit
                            when not matched then insert (nian,yue,addLimit,misLimit) values(t2.nian,t2.yue,t2.addLimit,t2.misLimit);";
            // Unlike the rest of the class, this MERGE passes its values as SqlParameters. An
            // existing row for the same year and month has both limits replaced.
            SqlParameter[] values1 = new SqlParameter[4];
            values1[0] = new SqlParameter("@nian", year);
            values1[1] = new SqlParameter("@yue", month);
            values1[2] = new SqlParameter("@addLimit", s_rate);
            values1[3] = new SqlParameter("@misLimit", j_rate);
            string msg;
            DataBaseHelper.ExecuteNonQuery(sqlstr1, cisdb, values1, out msg);
            return msg;
        }
        /// <summary>
        /// 获取骤变限制值
        /// </summary>
        /// <param name="nian"></param>
        /// <param name="yue"></param>
        /// <returns></returns>
        public static Results<string> GetGasLimit(string nian,string yue)
        {
            // The status code stays 0000 on every path, including when the query fails.
            Results<string> rst = new Results<string>();
            rst.say.statusCode = "0000";
            int year = DBTool.ToInt(nian);
            int month = DBTool.ToInt(yue);
            string sql = @"select * from [AlertLimitSetting] where nian=@year and yue=@yue";
            SqlParameter[] values = new SqlParameter[2];
            values[0] = new SqlParameter("@year", year);
            values[1] = new SqlParameter("@yue", month);
            DataTable dt;
            string msg;
            dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, values, out msg);
            // When no row exists for the month, the defaults are returned in a fixed order: the
            // rise limit 1.2 first, then the drop limit 0.8.
            if (dt == null || dt.Rows.Count == 0)
            {
                //指定年月不存在则使用默认值
                rst.getMe.Add("1.2");
                rst.getMe.Add("0.8");
                return rst;
            }
            else
            {
                DataRow dr = dt.Rows[0];
                string s_rate = DBTool.ToString(dr["addLimit"]);
                string j_rate = DBTool.ToString(dr["misLimit"]);

                // Each stored limit falls back to its default on its own, so a row with only
                // addLimit set still returns 0.8 for the drop limit.
                if (string.IsNullOrWhiteSpace(s_rate))
                {
                    s_rate = "1.2";
                }
                if (string.IsNullOrWhiteSpace(j_rate))
                {
                    j_rate = "0.8";
                }
                rst.getMe.Add(s_rate);
                rst.getMe.Add(j_rate);
                return rst;
            }
        }
        #endregion
    }
}
