/*
 * Builds and serves alarm lists for IoT water meters in the "cis" database, using SQL Server
 * syntax throughout. CalWLWLostLink and CalWLWQF truncate snapshot tables and refill them from the
 * newest payment row per meter in wlw_zxjf and wlw_bdjf. Those rebuilds must run before the query
 * methods can return current data. The query methods build a WHERE clause by string concatenation
 * from optional filters and join the snapshot to bjmx for customer and reading-plan details. They
 * then take a total count, optionally wrap the SQL for paging, and map the rows into
 * WLWLostLinkAlarm or WLWQFAlarm.
 */
using CityServer.Lawer;
using MySql.Data.MySqlClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// Row shape returned by GetWLW_QF_User. qf holds the balance that fell below -10, taken from
    /// meter_balance_amt or AFTER_BALANCE in the snapshot tables. street is overwritten with
    /// addr_des after mapping, so callers see the full address in both properties.
    /// </summary>
    public class WLWQFAlarm
    {
        /// <summary>
        /// 水表编号
        /// </summary>
        public string meter_no { get; set; }

        /*新增*/
        /// <summary>
        /// 营业所ID
        /// </summary>
        public string dept_id { get; set; }
        /// <summary>
        /// 营业所编码
        /// </summary>
        public string dept_out_code { get; set; }

        /// <summary>
        /// 营业所名称
        /// </summary>
        public string dept_name { get; set; }
        //营业所名称
        /// <summary>
        /// 抄表员ID
        /// </summary>
        public string mr_staff_id { get; set; }
        //抄表员id
        /// <summary>
        /// 姓名
        /// </summary>
        public string staff_name { get; set; }
        //员工名称

        /// <summary>
        /// 客户编号
        /// </summary>
        public string user_no { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string cust_name { get; set; }
        //客户名称
        /// <summary>
        /// 客户类型ID
        /// </summary>
        public string cust_type { get; set; }
        //客户类型
        /// <summary>
        /// 客户类型
        /// </summary>
        public string cust_type_name { get; set; }
        //客户类型名称
        /// <summary>
        /// 客户子类型ID
        /// </summary>
        public string cust_subtype { get; set; }
        /// <summary>
        /// 客户子类型名称
        /// </summary>
        public string cust_subtype_name { get; set; }
        //客户类型名称
        /// <summary>
        /// 街道
        /// </summary>
        public string street { get; set; }
        /// <summary>
        /// 小区
        /// </summary>
        public string community { get; set; }
        /// <summary>
        /// 楼宇
        /// </summary>
        public string building { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string addr_des { get; set; }

        /// <summary>
        /// 物联网表充值时间
        /// </summary>
        public string create_time { get; set; }
        //物联网表统一支付时间

        /// <summary>
        /// CIS写卡时间
        /// </summary>
        public string cis_createDate { get; set; }
        //cis表卡表统一支付时间

        /// <summary>
        /// 欠费金额
        /// </summary>
        public float qf { get; set; }
        /// <summary>
        /// 抄表计划编号
        /// </summary>
        public string mr_plan_no { get; set; }
        //抄表计划编号
        /// <summary>
        /// 抄表计划名称
        /// </summary>
        public string mr_plan_name { get; set; }
        /// <summary>
        /// 抄表次序
        /// </summary>
        public int read_order { get; set; }
        //抄表次序
        /// <summary>
        /// 客户手机号
        /// </summary>
        public string cust_mobile { get; set; }
        //客户关键联系途径
    }

    /// <summary>
    /// Row shape of the wlw_lostlink snapshot, plus the mr_plan_no, mr_plan_name, read_order and
    /// cust_mobile columns that the paged query adds from bjmx. diffday is the day count from
    /// create_time to cis_createDate, computed by CalWLWLostLink when the snapshot is rebuilt.
    /// </summary>
    public class WLWLostLinkAlarm
    {
        /// <summary>
        /// 自然主键
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 水表编号
        /// </summary>
        public string meter_no { get; set; }

        /*新增*/
        /// <summary>
        /// 营业所ID
        /// </summary>
        public string dept_id { get; set; }
        /// <summary>
        /// 营业所编码
        /// </summary>
        public string dept_out_code { get; set; }

        /// <summary>
        /// 营业所名称
        /// </summary>
        public string dept_name { get; set; }//营业所名称
        /// <summary>
        /// 抄表员ID
        /// </summary>
        public string mr_staff_id { get; set; }//抄表员id
        /// <summary>
        /// 姓名
        /// </summary>
        public string staff_name { get; set; }//员工名称

        /// <summary>
        /// 客户编号
        /// </summary>
        public string user_no { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string cust_name { get; set; }//客户名称
        /// <summary>
        /// 客户类型ID
        /// </summary>
        public string cust_type { get; set; }//客户类型
        /// <summary>
        /// 客户类型
        /// </summary>
        public string cust_type_name { get; set; }//客户类型名称
        /// <summary>
        /// 客户子类型ID
        /// </summary>
        public string cust_subtype { get; set; }
        /// <summary>
        /// 客户子类型名称
        /// </summary>
        public string cust_subtype_name { get; set; }//客户类型名称
        /// <summary>
        /// 街道
        /// </summary>
        public string street { get; set; }
        /// <summary>
        /// 小区
        /// </summary>
        public string community { get; set; }
        /// <summary>
        /// 楼宇
        /// </summary>
        public string building { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string addr_des { get; set; }

        /// <summary>
        /// 物联网表充值时间
        /// </summary>
        public string create_time { get; set; }//物联网表统一支付时间
        /// <summary>
        /// CIS写卡时间
        /// </summary>
        public string cis_createDate { get; set; }//cis表卡表统一支付时间
        /// <summary>
        /// 物联网表写卡T天的CIS在线状态（>4）
        /// </summary>
        public int diffday { get; set; }

        /// <summary>
        /// 抄表计划编号
        /// </summary>
        public string mr_plan_no { get; set; }//抄表计划编号
        /// <summary>
        /// 抄表计划名称
        /// </summary>
        public string mr_plan_name { get; set; }
        /// <summary>
        /// 抄表次序
        /// </summary>
        public int read_order { get; set; }//抄表次序
        /// <summary>
        /// 客户手机号
        /// </summary>
        public string cust_mobile { get; set; }//客户关键联系途径



    }

    public class WLWAlarmOper
    {
        /// <summary>
        /// Resolved once, when the class is first used, from the "cis" entry of
        /// ConnectionStringManager. Every query and rebuild in this class runs against it.
        /// </summary>
        static string cisdb = ConnectionStringManager.GetConnString("cis");
        /// <summary>
        /// Snapshot table written by CalWLWLostLink and read by both GetWLWLostLink overloads. It
        /// is spliced into SQL text unquoted.
        /// </summary>
        static string wlw_lostlink_table = "wlw_lostlink";//链路中断报警表

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal; for example
        /// O'Brien becomes O''Brien. Null comes back as null, which renders as nothing inside an
        /// interpolated string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts a sort field only if it is non-blank and every character is a letter, digit,
        /// underscore or dot. So "t1.diffday" passes, while "ID desc" or "diffday;" fail and the
        /// caller falls back to its default sort. char.IsLetterOrDigit also accepts non-Latin
        /// letters.
        /// </summary>
        private static bool IsSafeField(string field)
        {
            return !string.IsNullOrWhiteSpace(field) && field.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.');
        }

        /// <summary>
        /// 水表持续T(天)连接不上网关
        /// </summary>
        public static string CalWLWLostLink()
        {
            // Rebuilds wlw_lostlink, creating the table on first use, then emptying it and
            // inserting every meter whose newest payment row shows more than five days between
            // create_time and cis_createDate. The returned Chinese message is chosen only by the
            // boolean from ExecuteTransation.
            string delerr = "";
            string inserterr = "";
            string err;
            // The table is created only when ExistTable reports it missing.
            if (!DataBaseHelper.ExistTable(wlw_lostlink_table, cisdb, out err))
            {
                //若果不存在表，先建表
                string sqlcreate = $@"CREATE TABLE [dbo].[{wlw_lostlink_table}](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
	                                [meter_no] [varchar](50) NULL,
	                                [dept_id] [varchar](50) NULL,
                                    [dept_out_code] [varchar](50) NULL,
	                                [dept_name] [varchar](50) NULL,
                                    [mr_staff_id] [varchar](50) NULL,
	                                [staff_name] [varchar](50) NULL,
                                    [user_no] [varchar](50) NULL,
	                                [cust_name] [varchar](50) NULL,
                                    [cust_type] [varchar](50) NULL,
	                                [cust_type_name] [varchar](50) NULL,
                                    [cust_subtype] [varchar](50) NULL,
	                                [cust_subtype_name] [varchar](50) NULL,
                                    [street] [varchar](50) NULL,
	                                [community] [varchar](50) NULL,
                                    [building] [varchar](50) NULL,
                                    [addr_des] [varchar](500) NULL,
	                                [create_time] [varchar](50) NULL,
	                                [cis_createDate] [varchar](50) NULL,
	                                [diffday] [int] NULL)";
                // ID is an identity column and the only one the later insert does not fill. The
                // other 19 columns must stay in the same order as the select list in sql_savecalc.
                DataBaseHelper.ExecuteNonQuery(sqlcreate, cisdb, out err);
            }

            // Threshold in days. The filter below is strict, so a meter needs a gap of 6 or more
            // days to be stored.
            int day = 5;
            // Each half joins bjmx to the newest row per meter_no from one payment source:
            // wlw_zxjf in the first half, wlw_bdjf in the second. Row_Number restarts per meter
            // and numbers the latest create_time as 1. UNION drops only rows identical in every
            // column, so a meter present in both sources with different timestamps yields two
            // rows. diffday counts day boundaries crossed, so a recharge created on the 3rd and
            // written to CIS on the 10th gives 7. The inner joins leave out meters absent from
            // bjmx or from both sources.
            string sql_savecalc = @"select * from (
                        SELECT
                            [bjmx].[meter_no],
	                        [bjmx].dept_id,
	                        [bjmx].dept_out_code,
	                        [bjmx].dept_name,
	                        [bjmx].mr_staff_id,
	                        [bjmx].staff_name,
	                        [bjmx].user_no,
	                        [bjmx].cust_name,
	                        [bjmx].cust_type,
	                        [bjmx].cust_type_name,
	                        [bjmx].cust_subtype,
	                        [bjmx].cust_subtype_name,
	                        [bjmx].street,
	                        [bjmx].community,
	                        [bjmx].building,
                            [bjmx].addr_des,
	                        t1.create_time ,
	                        t1.[cis_createDate],
	                        datediff(day,t1.create_time,t1.[cis_createDate]) as diffday
                        FROM
	                        [bjmx]
	                        JOIN (
	                        SELECT
		                        * 
	                        FROM
		                        (
		                        SELECT
			                        *,
			                        Row_Number ( ) OVER ( partition BY meter_no ORDER BY create_time DESC ) AS b 
		                        FROM
			                        wlw_zxjf 
		                        ) t 
	                        WHERE
		                        b = 1 
	                        ) t1 ON [bjmx].[meter_no] = t1.meter_no 
	
	                        UNION
                        SELECT
                            [bjmx].[meter_no],
	                        [bjmx].dept_id,
	                        [bjmx].dept_out_code,
	                        [bjmx].dept_name,
	                        [bjmx].mr_staff_id,
	                        [bjmx].staff_name,
	                        [bjmx].user_no,
	                        [bjmx].cust_name,
	                        [bjmx].cust_type,
	                        [bjmx].cust_type_name,
	                        [bjmx].cust_subtype,
	                        [bjmx].cust_subtype_name,
	                        [bjmx].street,
	                        [bjmx].community,
	                        [bjmx].building,
                            [bjmx].addr_des,
	                        t1.create_time ,
	                        t1.[cis_createDate],
	                        datediff(day,t1.create_time,t1.[cis_createDate]) as diffday
                        FROM
	                        [bjmx]
	                        JOIN (
	                        SELECT
		                        * 
	                        FROM
		                        (
		                        SELECT
			                        *,
			                        Row_Number ( ) OVER ( partition BY meter_no ORDER BY create_time DESC ) AS b 
		                        FROM
			                        wlw_bdjf 
		                        ) t 
	                        WHERE
	                        b = 1 
	                        ) t1 ON [bjmx].[meter_no] = t1.meter_no
	                        ) t ";


            // Wrapping the union in the outer select t lets the diffday alias be used in WHERE.
            // With day = 5 the clause reads "where diffday>5".
            string sqlfilter = sql_savecalc + $" where  diffday>{day}";

            // Truncate comes first in the list, so each run replaces the snapshot instead of
            // appending to it.
            string sqldel = $@"truncate table {wlw_lostlink_table}";
            // No target column list is given, so SQL Server fills the non-identity columns in
            // table order from the select and generates ID. This is why the select order above
            // must match the CREATE TABLE.
            string sql = @"insert into " + wlw_lostlink_table + " " + sqlfilter;
            ArrayList list = new ArrayList();
            list.Add(sqldel);
            list.Add(sql);
            // The truncate and the insert are passed together, in that order. The single boolean
            // result picks the return message.
            var b = DataBaseHelper.ExecuteTransation(list, cisdb);
            if (b)
                return "更新物联网表通信报警记录成功";
            else
                return $@"更新物联网表通信报警记录失败：【delerr：{delerr}】【inserterr：{inserterr}】";
        }

        /// <summary>
        /// Unpaged list from wlw_lostlink, with bands chosen by day. "5" gives diffday 5–9, "10"
        /// gives 10–19, and any other integer of 5 or more gives that value and above with no upper
        /// bound; "7" therefore returns 7, 12 and 25 alike. CalWLWLostLink stores only gaps above
        /// 5, so the "5" band in practice yields 6–9. The remaining filters are ANDed in and
        /// skipped when blank.
        /// </summary>
        public static Results<WLWLostLinkAlarm> GetWLWLostLink(string cust_type, string dept_name, string community, string day, string userno, string username, string addr)
        {
            Results<WLWLostLinkAlarm> rslt = new Results<WLWLostLinkAlarm>();
            rslt.say.statusCode = "0000";
            string err = "";

            int d = 0;
            // A day that does not parse, or is below 5, returns status 0001 with an empty result,
            // and no query runs.
            if (!int.TryParse(day, out d) || d < 5)
            {
                rslt.say.statusCode = "0001";
                rslt.say.errMsg = "day必须传大于4的整数";
                return rslt;
            }
            // The raw day string is appended here, after it has parsed as an int, so it is a plain
            // number apart from an optional sign or surrounding spaces.
            string sql = "select * from " + wlw_lostlink_table + " where diffday>=" + day;
            if (d == 5)
            {
                sql += " and diffday<10";
            }
            else if (d == 10)
            {
                sql += " and diffday<20";
            }
            if (!string.IsNullOrWhiteSpace(cust_type))
            {
                sql += $@" and cust_type='{SqlText(cust_type)}'";
            }

            if (!string.IsNullOrWhiteSpace(dept_name))
            {
                // A comma list becomes an OR group; "A,B" gives and ( dept_name='A'  or
                // dept_name='B' ). Parts are not trimmed, so "A, B" compares against ' B' with its
                // leading space.
                string[] deptnamearr = dept_name.Split(',');
                List<string> list = new List<string>();
                foreach (var i in deptnamearr)
                {
                    list.Add($@" dept_name='{SqlText(i)}' ");
                }
                sql = sql + $@" and ({string.Join(" or ", list)})";
            }
            if (!string.IsNullOrWhiteSpace(community))
            {
                sql += $@" and community='{SqlText(community)}'";
            }
            if (!string.IsNullOrWhiteSpace(userno))
            {
                sql += $@" and user_no='{SqlText(userno)}'";
            }
            if (!string.IsNullOrWhiteSpace(username))
            {
                sql += $@" and cust_name='{SqlText(username)}'";
            }
            if (!string.IsNullOrWhiteSpace(addr))
            {
                string a = SqlText(addr);
                // One text is matched as a substring of street, community or addr_des. Quotes are
                // escaped, but % and _ in the input still act as LIKE wildcards.
                sql += $@" and (street like '%{a}%' or community like '%{a}%' or addr_des like '%{a}%' )";
            }

            // ID is the identity column, and the rebuild truncates before inserting, so this gives
            // reverse insert order within the current snapshot.
            sql += " order by ID desc";
            var dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, out err);
            rslt.getMe = Utils.TableToEntity<WLWLostLinkAlarm>(dt);
            foreach (var item in rslt.getMe)
            {
                // street is replaced by the full address on every row, so the stored street value
                // never reaches callers.
                item.street = item.addr_des;
            }
            return rslt;
        }
        /// <summary>
        /// Paged variant with the same day bands and filters as the overload above, plus
        /// staff_name. Columns are qualified with t1 because the snapshot is joined to bjmx t2 on
        /// both user_no and dept_name to add plan and mobile columns. A lost-link row with no bjmx
        /// match on both keys is dropped, and one matching several bjmx rows appears once per
        /// match.
        /// </summary>
        public static Results<WLWLostLinkAlarm> GetWLWLostLink(string cust_type, string dept_name, string community, string day, string staff_name,string userno, string username, string addr, string sortField, string direction, int pageSize, int pageIndex)
        {
            Results<WLWLostLinkAlarm> rslt = new Results<WLWLostLinkAlarm>();
            rslt.say.statusCode = "0000";
            string err = "";
            int d = 0;
            if (!int.TryParse(day, out d) || d < 5)
            {
                rslt.say.statusCode = "0001";
                rslt.say.errMsg = "day必须传大于4的整数";
                return rslt;
            }
            string sql = $@"select t1.*,t2.mr_plan_no,t2.mr_plan_name,t2.read_order,t2.cust_mobile from " + wlw_lostlink_table + @" t1
                            join [bjmx] t2 on t1.user_no=t2.[user_no] and t1.dept_name=t2.[dept_name] 
                            where t1.diffday>=" + day;
            if (d == 5)
            {
                sql += " and t1.diffday<10";
            }
            else if (d == 10)
            {
                sql += " and t1.diffday<20";
            }
            if (!string.IsNullOrWhiteSpace(staff_name))
            {
                sql += $@" and t1.staff_name='{SqlText(staff_name)}'";
            }
            if (!string.IsNullOrWhiteSpace(cust_type))
            {
                sql += $@" and t1.cust_type='{SqlText(cust_type)}'";
            }

            if (!string.IsNullOrWhiteSpace(dept_name))
            {
                string[] deptnamearr = dept_name.Split(',');
                List<string> list = new List<string>();
                foreach (var i in deptnamearr)
                {
                    list.Add($@" t1.dept_name='{SqlText(i)}' ");
                }
                sql = sql + $@" and ({string.Join(" or ", list)})";
            }
            if (!string.IsNullOrWhiteSpace(community))
            {
                sql += $@" and t1.community='{SqlText(community)}'";
            }
            if (!string.IsNullOrWhiteSpace(userno))
            {
                sql += $@" and t1.user_no='{SqlText(userno)}'";
            }
            if (!string.IsNullOrWhiteSpace(username))
            {
                sql += $@" and t1.cust_name='{SqlText(username)}'";
            }
            if (!string.IsNullOrWhiteSpace(addr))
            {
                string a = SqlText(addr);
                sql += $@" and (t1.street like '%{a}%' or t1.community like '%{a}%' or t1.addr_des like '%{a}%' )";
            }
            // The count is taken on the filtered SQL before any paging wrapper, so totalRcdNum is
            // the full match count whatever page is requested.
            rslt.totalRcdNum = DataBaseHelper.GetRecordCount(sql, cisdb, out err);

            // Paging applies only when pageSize and pageIndex are both positive; otherwise every
            // matching row is returned.
            if (pageSize > 0 && pageIndex > 0)
            {
                //--需要限制条数
                //--计算begin和end并分页
                int begin = pageSize * (pageIndex - 1) + 1;
                // begin and end are one-based row positions handed to GetPagedQuerySql2. For
                // example, pageSize 20 and pageIndex 3 give begin 41 and end 61.
                int end = pageSize * pageIndex + 1;
                // A null, blank or rejected sortField falls back to ID with the descending flag
                // set.
                if (!IsSafeField(sortField))//还是默认安同步时间排
                {
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "ID", begin, end, true);
                }
                else//按照指定字段排序分页
                {
                    // The flag is true only for the exact lowercase "desc". "DESC", "asc", null or
                    // anything else passes false.
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, sortField, begin, end, direction == "desc");
                }
            }
            // err from the query is overwritten here, and the mapping and street copy below follow
            // the unpaged overload.
            var dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, out err);
            rslt.getMe = Utils.TableToEntity<WLWLostLinkAlarm>(dt);
            foreach (var item in rslt.getMe)
            {
                item.street = item.addr_des;
            }
            return rslt;
        }


        /// <summary>
        /// Lists customers whose latest balance in the wlw_bdjf_qf or wlw_zxjf_qf snapshot is below
        /// -10, joined to bjmx by meter_no for customer, staff and plan columns. The snapshots are
        /// built by CalWLWQF. Results are filtered, counted and optionally paged like the lost-link
        /// query, but there is no day band, and every filter applies to t2 columns.
        /// </summary>
        internal static Results<WLWQFAlarm> GetWLW_QF_User(string cust_type, string dept_name, string community, string day, string staff_name,string userno, string username, string addr, string sortField, string direction, int pageSize, int pageIndex)
        {
            Results<WLWQFAlarm> rslt = new Results<WLWQFAlarm>();
            rslt.say.statusCode = "0000";
            string err = "";
            // The comparison is strictly below -10, so a balance of -10 is left out and -10.5 is
            // included. Both balance columns are renamed qf. UNION ALL keeps a meter present in
            // both snapshots as two rows.
            string sql0 = @"SELECT create_time,cis_createDate,meter_balance_amt as qf,meter_no FROM wlw_bdjf_qf WHERE meter_balance_amt < -10
                           union all
                           SELECT create_time,cis_createDate,AFTER_BALANCE as qf,meter_no FROM wlw_zxjf_qf WHERE AFTER_BALANCE < -10";


            // where 1=1 lets every optional filter below start with " and" whatever was appended
            // before it.
            string sql = $@"select t1.create_time,t1.cis_createDate,t1.qf, t2.* 
                     from ({sql0}) t1
                     join [bjmx] t2 on t1.meter_no=t2.meter_no where 1=1";

            if (string.IsNullOrWhiteSpace(sql))
            {
                return rslt;
            }
            if (!string.IsNullOrWhiteSpace(staff_name))
            {
                sql += $@" and t2.staff_name='{SqlText(staff_name)}'";
            }
            if (!string.IsNullOrWhiteSpace(cust_type))
            {
                sql += $@" and t2.cust_type='{SqlText(cust_type)}'";
            }
            if (!string.IsNullOrWhiteSpace(dept_name))
            {
                string[] deptnamearr = dept_name.Split(',');
                List<string> list = new List<string>();
                foreach (var i in deptnamearr)
                {
                    list.Add($@" t2.dept_name='{SqlText(i)}' ");
                }
                sql = sql + $@" and ({string.Join(" or ", list)})";
            }
            if (!string.IsNullOrWhiteSpace(community))
            {
                sql += $@" and t2.community='{SqlText(community)}'";
            }
            if (!string.IsNullOrWhiteSpace(userno))
            {
                sql += $@" and t2.user_no='{SqlText(userno)}'";
            }
            if (!string.IsNullOrWhiteSpace(username))
            {
                sql += $@" and t2.cust_name='{SqlText(username)}'";
            }
            if (!string.IsNullOrWhiteSpace(addr))
            {
                string a = SqlText(addr);
                sql += $@" and (t2.street like '%{a}%' or t2.community like '%{a}%' or t2.addr_des like '%{a}%' )";
            }

            // Counted before the paging wrapper, so totalRcdNum covers all matches.
            rslt.totalRcdNum = DataBaseHelper.GetRecordCount(sql, cisdb, out err);
            //--需要限制条数
            //--计算begin和end并分页
            if (pageSize > 0 && pageIndex > 0)
            {
                // Same window arithmetic as the lost-link query; pageSize 10 and pageIndex 1 give
                // begin 1 and end 11.
                int begin = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                // Without an acceptable sortField, rows are ordered by create_time with the
                // descending flag set.
                if (!IsSafeField(sortField))//默认按欠费创建时间排序，最新的在前
                {
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "create_time", begin, end, true);
                }
                else//按照指定字段排序分页
                {
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, sortField, begin, end, direction == "desc");
                }
            }
            var dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, out err);
            rslt.getMe = Utils.TableToEntity<WLWQFAlarm>(dt);

            // qf is re-read with DBTool.ToFloat from the DataTable row at the same position as
            // each mapped item. This relies on getMe listing rows in dt order, one item per row.
            int index = 0;
            foreach (var item in rslt.getMe)
            {
                item.street = item.addr_des;
                item.qf = DBTool.ToFloat(dt.Rows[index]["qf"]);
                index++;
            }
            return rslt;
        }



        /// <summary>
        /// 欠费用户记录，水表读数下表,需要定时重新计算
        /// </summary>
        internal static string CalWLWQF()
        {
            // Rebuilds the two balance snapshots that GetWLW_QF_User reads, wlw_zxjf_qf from
            // wlw_zxjf and wlw_bdjf_qf from wlw_bdjf, keeping the newest row per meter_no by
            // create_time. The second rebuild runs whatever the first returned. The message lists
            // only the successes, so it is empty when both fail.
            string msg = "";
            //居民用户：每块表最新一条费用记录
            string sqlzx = @"insert into wlw_zxjf_qf SELECT
                                   [DD_ID]
                                  ,[METER_ID]
                                  ,[METER_NO]
                                  ,[MT_ID]
                                  ,[USER_NO]
                                  ,[CREATE_TIME]
                                  ,[USE_DATE]
                                  ,[LAST_METER_NUM]
                                  ,[CUR_METER_NUM]
                                  ,[CREDIT_QTY]
                                  ,[CREDIT_AMT]
                                  ,[PRICE]
                                  ,[QUANTITY]
                                  ,[LADDER_NUM]
                                  ,[LADDER_REMAIN]
                                  ,[AFTER_BALANCE]
                                  ,[ORG_ID]
                                  ,[cis_createDate]
                                  ,[drtime]

                                FROM
                                    (
                                    SELECT
                                        *,
                                        Row_Number() OVER(partition BY meter_no ORDER BY create_time DESC) AS b

                                    FROM

                                        wlw_zxjf
                                    ) t
                                WHERE

                                    b = 1 ";
            // Truncate is listed before the insert, so the snapshot holds only this run's rows.
            // The insert has no target column list, so its 19 selected columns, which leave out
            // the Row_Number helper b, must follow wlw_zxjf_qf's column order.
            string sqldelzx = "truncate table wlw_zxjf_qf";
            ArrayList listzx = new ArrayList();
            listzx.Add(sqldelzx);
            listzx.Add(sqlzx);
            bool b = DataBaseHelper.ExecuteTransation(listzx, cisdb);
            if (b)
                msg += "更新物联网表通居民用户最新的费用信息成功；";

            //工商用户：每块表最新一条费用记录
            string sqlbd = @"  
                              insert into wlw_bdjf_qf SELECT
	                              [record_id]
                                  ,[meter_id]
                                  ,[meter_no]
                                  ,[meter_debit_amt]
                                  ,[meter_balance_amt]
                                  ,[meter_cumulate_amt]
                                  ,[meter_cumulate_qty]
                                  ,[device_time]
                                  ,[create_time]
                                  ,[tenant_id]
                                  ,[org_id]
                                  ,[channel_id]
                                  ,[price]
                                  ,[cumulate_amt]
                                  ,[cumulate_qty]
                                  ,[cis_createDate]
                                  ,[drtime]
	                            FROM
		                            (
		                            SELECT
			                            *,
			                            Row_Number ( ) OVER ( partition BY meter_no ORDER BY create_time DESC ) AS b 
		                            FROM
			                            wlw_bdjf 
		                            ) t 
	                            WHERE
		                            b = 1 ";
            // Same pattern for wlw_bdjf_qf. The 17 selected columns, again without b, must follow
            // that table's column order.
            string sqldelbd = "truncate table wlw_bdjf_qf";
            ArrayList listbd = new ArrayList();
            listbd.Add(sqldelbd);
            listbd.Add(sqlbd);
            // b is reused and now holds only the second rebuild's result.
            b = DataBaseHelper.ExecuteTransation(listbd, cisdb);
            if (b)
                msg += "更新物联网表通工商用户最新的费用信息成功；";
            return msg;
        }
    }
}
