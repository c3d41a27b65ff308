/*
 * Builds a per-month rollup of ql readings per community and uses it to raise alarms when a
 * community's ql jumps or drops sharply. Statistics_chanzhimx_xiaoqu sums chanzhi_mx rows joined
 * to bjmx into the chanzhi_mx_xiaoqu table, one row per community and month. CalQlAlarm_xiaoqu
 * then reads one month of that table and compares each row with two history windows from the same
 * table. It hands the row and both max/min results to sheng and then jiang, which write a row
 * through RecordAlarmXiaoQu only when both comparisons agree. GetWarnList_xiaoqu reads those alarm
 * rows back, filtered and paged, joined to the community info table; the rollup must exist before
 * alarms can be computed.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace CityServer.IntegratedServer
{
    // The PeltaTra data shapes and the district alarms, within PeltaTra (the service's gas class of that name).
    public static partial class PeltaTra
    {
    /// <summary>
    /// All members are static and share the connection string and table names set once by the
    /// static constructor, so every method works against the same "cis" database.
    /// </summary>
    public class XiaoQuAlarmOper
    {
        /// <summary>
        /// Connection string looked up under the "cis" key; every query in this class runs against
        /// it.
        /// </summary>
        private static string cisdb;
        /// <summary>
        /// Community info table joined by GetWarnList_xiaoqu to add street, area and dept_name to
        /// each alarm.
        /// </summary>
        private static string xiaoquInfo;
        /// <summary>
        /// Monthly rollup table, written by Statistics_chanzhimx_xiaoqu and read both as the month
        /// being checked and as the history windows in CalQlAlarm_xiaoqu.
        /// </summary>
        private static string chanzhi_mx_xiaoqu;
        /// <summary>
        /// Alarm table written by RecordAlarmXiaoQu, cleared per month by CalQlAlarm_xiaoqu and
        /// read by GetWarnList_xiaoqu.
        /// </summary>
        private static string alarm_xiaoqu;

        static XiaoQuAlarmOper()
        {
            XiaoQuAlarmOper.cisdb = ConnectionStringManager.GetConnString("cis");
            XiaoQuAlarmOper.xiaoquInfo = "jmxqmx";
            XiaoQuAlarmOper.chanzhi_mx_xiaoqu = "chanzhi_mx_xiaoqu";
            XiaoQuAlarmOper.alarm_xiaoqu = "xiaoqu_alarmList";
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal without
        /// ending it, e.g. O'Neil becomes O''Neil; null passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only a letter or underscore followed by letters, digits or underscores, so a
        /// caller's sort field is spliced into ORDER BY only when it has that shape.
        /// </summary>
        private static bool IsColumnName(string value)
        {
            return Regex.IsMatch(value, @"^[A-Za-z_][A-Za-z0-9_]*$");
        }

        /// <summary>
        /// Rebuilds the whole rollup: truncates it, then regenerates every month from a fixed start
        /// month up to the current month, one call per month.
        /// </summary>
        public static void Statistics_chanzhimx_xiaoqu_init()
        {
            string sql = "truncate table " + chanzhi_mx_xiaoqu;
            string msg;
            int reNum = DataBaseHelper.ExecuteNonQuery(sql, cisdb, out msg);
            for (DateTime myDate = new DateTime(2021, 1, 1); DateTime.Now > myDate; myDate = myDate.AddMonths(1))
            {
                Statistics_chanzhimx_xiaoqu(myDate);
            }
        }

        /// <summary>
        /// Recomputes one month of the rollup, creating the table first if it is missing, and
        /// returns the message from the insert.
        /// </summary>
        public static string Statistics_chanzhimx_xiaoqu(DateTime date)
        {
            string msg = "";
            string msg2 = "";

            string sql;

            string msssg;
            if (!DataBaseHelper.ExistTable(chanzhi_mx_xiaoqu, cisdb, out msssg))
            {
                string sql1 = @"CREATE TABLE [dbo].[" + chanzhi_mx_xiaoqu + @"](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
                                    [community] [varchar](50) NULL,
	                                nian [varchar](50) NULL,
	                                yue [varchar](50) NULL,
                                    [staff_name] varchar(MAX) NULL,
                                    [mr_staff_id] varchar(MAX) NULL,
                                    real_read_date datetime NULL,
                                    jlql float NULL,
                                    tjql float NULL,
                                    jfql float NULL,
                                    ql float NULL
	                                )";
                DataBaseHelper.ExecuteNonQuery(sql1, cisdb, out msssg);
            }

            // Year and month are numbers from the DateTime, so they go into the SQL unquoted.
            string nian = date.Year.ToString();
            string yue = date.Month.ToString();

            // Sums the four ql columns per community for household rows only (cust_type_name
            // '民用'), keeping the latest real_read_date; the join to bjmx drops readings whose user
            // and dept have no bjmx row.
            string sql2 = $@"
                           SELECT 
                          [chanzhi_mx].[community]
                          ,[chanzhi_mx].[nian]
                          ,[chanzhi_mx].[yue]
                          ,max(chanzhi_mx.real_read_date) real_read_date
                          ,sum([jlql]) [jlql]
                          ,sum([tjql]) [tjql]
                          ,sum([jfql]) [jfql]
                          ,sum([ql]) [ql]
                          FROM [dbo].[chanzhi_mx] join [bjmx] on [chanzhi_mx].[yhh]=[bjmx].[user_no] and [chanzhi_mx].[fgs]=[bjmx].[dept_name]
                          where [chanzhi_mx].[cust_type_name]='民用'
                          and [chanzhi_mx].nian={nian} and [chanzhi_mx].yue={yue}
                          group by [chanzhi_mx].[community],[chanzhi_mx].[nian],[chanzhi_mx].[yue]";

            // Adds the community's staff names and ids from bjmx; FOR XML PATH('') joins each
            // distinct value followed by a comma, and the leading ',' gives e.g. ",a,b,", so every
            // name is wrapped in commas for the LIKE search in GetWarnList_xiaoqu.
            sql = $@"select community,nian,yue,staff_name=','+
                         (select distinct  staff_name+','

                            from dbo.bjmx b

                           where a.community = b.community

                             for xml path(''))
						 ,mr_staff_id=','+
                         (select distinct  mr_staff_id+','

                            from dbo.bjmx b

                           where a.community = b.community

                             for xml path(''))
						 ,real_read_date,jlql,tjql,jfql,ql from (" + sql2 + $@") a  order by a.[nian] desc,a.[yue] desc";

            // Deleting the month before inserting makes a rerun replace that month's rows instead
            // of adding a second copy.
            string delsql = $@"delete {chanzhi_mx_xiaoqu} where nian={date.Year} and yue={date.Month}";
            int reCodel = DataBaseHelper.ExecuteNonQuery(delsql, cisdb, out msg);

            string inssql = "insert into " + chanzhi_mx_xiaoqu + " (community,nian,[yue],staff_name,mr_staff_id,real_read_date,jlql,tjql,jfql,ql) " + sql;

            int reCode = DataBaseHelper.ExecuteNonQuery(inssql, cisdb, out msg2);
            return msg2;
        }

        /// <summary>
        /// Rebuilds every alarm: truncates the alarm table and recomputes each month from the same
        /// fixed start month, passing empty strings so the default rates apply and all communities
        /// are checked.
        /// </summary>
        public static void CalQlAlarm_xiaoqu_init()
        {
            string sql = "truncate table " + alarm_xiaoqu;
            string msg;
            int reNum = DataBaseHelper.ExecuteNonQuery(sql, cisdb, out msg);
            for (DateTime myDate = new DateTime(2021, 1, 1); DateTime.Now > myDate; myDate = myDate.AddMonths(1))
            {
                CalQlAlarm_xiaoqu(myDate.Year.ToString(), myDate.Month.ToString(), string.Empty, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Checks one month's rollup rows; blank nian or yue default to the current year or month,
        /// blank s_rate to 1.0 and blank j_rate to 0.9, and a non-blank xqm limits the check to
        /// that community.
        /// </summary>
        public static void CalQlAlarm_xiaoqu(string nian, string yue, string s_rate, string j_rate, string xqm)
        {
            int nums = 0;
            DateTime runTime = DateTime.Now;

            string msg;

            string sql;
            if (!DataBaseHelper.ExistTable(alarm_xiaoqu, cisdb, out msg))
            {
                string sql1 = @"CREATE TABLE [dbo].[" + alarm_xiaoqu + @"](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
                                    [community] [varchar](50) NULL,
                                    [staff_name] [varchar](max) NULL,
                                    [mr_staff_id] [varchar](max) NULL,
                                    ql float NULL,
                                    alarmDate date NULL,
                                    real_read_date datetime NULL,
                                    isRise varchar(50) NULL,
                                    rate float NULL,
                                    tb_rate float NULL,
                                    hb_rate float NULL,
                                    ave_rate float NULL
	                                )";
                DataBaseHelper.ExecuteNonQuery(sql1, cisdb, out msg);
            }

            if (string.IsNullOrWhiteSpace(nian))
            {
                nian = DateTime.Now.Year.ToString();
            }

            if (string.IsNullOrWhiteSpace(yue))
            {
                yue = DateTime.Now.Month.ToString();
            }

            if (string.IsNullOrWhiteSpace(s_rate))
            {
                s_rate = "1.0";
            }

            if (string.IsNullOrWhiteSpace(j_rate))
            {
                j_rate = "0.9";
            }

            if (nums == 0)
            {
                //删除这个月的报警记录
                DateTime bgbgbg = Convert.ToDateTime(nian + "-" + yue + "-01");
                // The month's start and the next month's start form a half-open range, so every
                // alarmDate in the month is matched and none from the next.
                string bg = bgbgbg.ToString("yyyy-MM-dd") + " 00:00:00";
                string ed = bgbgbg.AddMonths(1).ToString("yyyy-MM-dd") + " 00:00:00";
                string delsql = $@"delete from {alarm_xiaoqu} where alarmDate >= '{bg}' and alarmDate < '{ed}'";

                // With a community given, only that community's alarms are cleared, so alarms for
                // other communities in the same month survive a targeted rerun.
                if (!string.IsNullOrWhiteSpace(xqm))
                {
                    delsql += " and [community]='" + SqlText(xqm) + "'";
                }
                string msg_del = "";
                DataBaseHelper.ExecuteNonQuery(delsql, cisdb, out msg_del);
            }

            // nian and yue go in as quoted text here, while the delete in
            // Statistics_chanzhimx_xiaoqu compares them as numbers; both forms rely on SQL Server
            // converting the varchar columns.
            sql = @"select * from " + chanzhi_mx_xiaoqu + " where nian='" + SqlText(nian) + "' and yue ='" + SqlText(yue) + "'";
            if (!string.IsNullOrWhiteSpace(xqm))
            {
                sql += " and [community]='" + SqlText(xqm) + "'";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, out msg);

            List<string> checkkeys = new List<string>();

            foreach (DataRow curdr in dt.Rows)
            {
                float curql = DBTool.ToFloat(curdr["ql"]);
                string xqm1 = DBTool.ToString(curdr["community"]);
                string staff_name = DBTool.ToString(curdr["staff_name"]);
                string real_read_date = DBTool.ToString(curdr["real_read_date"]);
                DateTime real_read_date_dt = DateTime.MinValue;
                // A value that fails to parse leaves DateTime.MinValue, whose Day is 1, so such
                // rows pass the day check below and are still checked.
                DateTime.TryParse(real_read_date, out real_read_date_dt);
                // Rows whose latest read date falls after the 11th of its month are skipped and
                // never alarm.
                if (real_read_date_dt.Day > 11)
                {
                    continue;
                }
                // The key is community plus the joined staff string, so a second row with the same
                // pair in this result is ignored and only the first one is checked.
                if(checkkeys.Contains(xqm1+"-"+staff_name))
                {
                    continue;
                }
                checkkeys.Add(xqm1 + "-" + staff_name);

                int nian2 = DBTool.ToInt(curdr["nian"]);
                int yue2 = DBTool.ToInt(curdr["yue"]);
                

                //同比：前3年同月前后各2个月
                List<string> tbWhereS = new List<string>();
                // For month yue2 of year Y, each i gives the five months from two before to two
                // after that month in year Y-i, so three years give 15 (nian, yue) clauses; for
                // month 1 the i=1 window runs from month 11 of Y-2 to month 3 of Y-1, because
                // AddMonths carries across year ends.
                for (int i = 1; i <= 3; i++)
                {
                    int cur_nian = nian2 - i;
                    DateTime cur_dt = new DateTime(cur_nian,yue2,1);
                    DateTime cur_dt_pre = cur_dt.AddMonths(-2);
                    DateTime cur_dt_after= cur_dt.AddMonths(2);
                    for (DateTime curDt_dt= cur_dt_pre;curDt_dt<= cur_dt_after;curDt_dt=curDt_dt.AddMonths(1))
                    {
                        tbWhereS.Add(string.Format("(nian={0} and yue={1})",curDt_dt.Year, curDt_dt.Month));
                    }
                }
                string tbWhere = string.Join(" or ", tbWhereS);

                // The history is limited to the same community and the same staff string, so a
                // change in the staff list gives a group with no earlier rows.
                sql = "select max(ql) maxql,min(ql) minql  from " + chanzhi_mx_xiaoqu +
                    " \r\n                where (" + tbWhere + ") and community='" + SqlText(xqm1) + "' and  [staff_name]='" + SqlText(staff_name) + "'";

                DataTable tb_nian_dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, out msg);

                //环比：前4个月
                List<string> hbWhereS = new List<string>();
                // Stepping back one month at a time gives the four months before yue2; for month 2
                // of year Y that is month 1 of Y and months 12, 11 and 10 of Y-1.
                DateTime hb_yue_dt_curdt = new DateTime(nian2, yue2, 1);
                for (int i = 1; i <= 4; i++)
                {
                    hb_yue_dt_curdt = hb_yue_dt_curdt.AddMonths(-1);
                    int cur_nian = hb_yue_dt_curdt.Year;
                    int cur_yue = hb_yue_dt_curdt.Month;
                    hbWhereS.Add(string.Format("(nian='{0}' and  yue='{1}' )", cur_nian, cur_yue));
                }
                string hbWhere = string.Join(" or ", hbWhereS);
                sql = "select max(ql) maxql,min(ql) minql  from " + chanzhi_mx_xiaoqu + @"
                         where community='" + SqlText(xqm1) + "' and  [staff_name]='" + SqlText(staff_name) + "' and (" + hbWhere + @") ";

                DataTable hb_yue_dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, out msg);

                // s_rate and j_rate are parsed for each row, so a non-numeric rate throws here on
                // the first row that reaches this point; jiang runs only when sheng returns false.
                if (sheng(curdr, tb_nian_dt, hb_yue_dt, float.Parse(s_rate), out msg))
                {
                    //同时满足同比和环比则报警
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        nums++;
                    }
                    continue;
                }
                else if (jiang(curdr, tb_nian_dt, hb_yue_dt, float.Parse(j_rate), out msg))
                {
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        nums++;
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// One alarm row as written by RecordAlarmXiaoQu; alarmType goes to the isRise column and
        /// alarmDate holds "nian-yue-01" text.
        /// </summary>
        public class AlarmXiaoQu
        {
            public string xqm;
            public string staff_name;
            public string mr_staff_id;
            public float curql;
            public string alarmDate;
            public string real_read_date;

            public string alarmType;
            public float rate;
            public float tb_rate;
            public float hb_rate;
            public float ave_rate;
        }

        /// <summary>
        /// Writes one alarm row and returns true only when the insert reports at least one affected
        /// row; a null argument returns false without touching the database.
        /// </summary>
        public static bool RecordAlarmXiaoQu(AlarmXiaoQu alarmXiaoQu)
        {
            if (alarmXiaoQu == null)
            {
                return false;
            }
            // Text fields are quoted and escaped through SqlText, while the float fields are
            // formatted straight into the statement unquoted.
            string sql = string.Format(@"insert into {0} ([community]
                                              ,[staff_name]
                                              ,mr_staff_id
                                              ,[ql]
                                              ,[alarmDate]
                                              ,[real_read_date]
                                              ,[isRise]
                                              ,[rate]
                                              ,[tb_rate]
                                              ,[hb_rate]
                                              ,[ave_rate])
                                              values ('{1}','{2}','{3}',{4}
                        ,'{5}','{6}','{7}',{8},{9},{10},{11})", alarm_xiaoqu, SqlText(alarmXiaoQu.xqm), SqlText(alarmXiaoQu.staff_name), SqlText(alarmXiaoQu.mr_staff_id), alarmXiaoQu.curql, SqlText(alarmXiaoQu.alarmDate), SqlText(alarmXiaoQu.real_read_date) , SqlText(alarmXiaoQu.alarmType), alarmXiaoQu.rate, alarmXiaoQu.tb_rate, alarmXiaoQu.hb_rate, alarmXiaoQu.ave_rate);

            string msg;
            return DataBaseHelper.ExecuteNonQuery(sql, cisdb, out msg) > 0;
        }

        /// <summary>
        /// Records a '骤升' alarm when ql is at least 300 and above (1 + rate) times both the 同比
        /// maximum and the 环比 maximum; err is always returned empty.
        /// </summary>
        public static bool sheng(DataRow curdr, DataTable tb_nian_dt, DataTable hb_yue_dt, float rate, out string err)
        {
            err = "";
            // An empty or missing result table means no history to compare with, so no alarm.
            if (tb_nian_dt == null || tb_nian_dt.Rows.Count == 0)
            {
                return false;
            }
            if (hb_yue_dt == null || hb_yue_dt.Rows.Count == 0)
            {
                return false;
            }

            float curql = DBTool.ToFloat(curdr["ql"]);

            if (curql < 300)
            {
                return false;
            }

            string alarmType = "";

            float tb_ql = 0f;
            float hb_ql = 0f;
            float ave_rate = 0f;

            bool dl_tb = false;
            float m_tb_nian_maxql = DBTool.ToFloat(tb_nian_dt.Rows[0]["maxql"]);
            // A maximum of zero or less, which includes a window with no rows if DBTool.ToFloat
            // maps the NULL from max() to zero, stops the check, so a group with no usable history
            // never alarms.
            if (m_tb_nian_maxql <= 0)
            {
                return false;
            }
            // With rate 1.0 and a historical maximum of 400 the threshold is 800; ql 900 exceeds
            // it and tb_ql = (900 - 400) / 400 = 1.25.
            float max_tb_nian_compQl = m_tb_nian_maxql * (1 + rate);
            float s_tb = curql - max_tb_nian_compQl;
            if (s_tb > 0)
            {
                dl_tb = true;
                alarmType += "同比";
                // Formatting with F3 and parsing back rounds the ratio to three decimals before it
                // is stored.
                tb_ql = float.Parse(((curql - m_tb_nian_maxql) / m_tb_nian_maxql).ToString("F3"));
            }

            //环比---------------

            bool dl_hb = false;

            float m_hb_yue_maxql = DBTool.ToFloat(hb_yue_dt.Rows[0]["maxql"]);
            if (m_hb_yue_maxql <= 0)
            {
                return false;
            }
            // The 环比 check uses the same rate against the four-month maximum; with a maximum of
            // 500 and ql 900, hb_ql = 0.8.
            float max_hb_yue_compQl = m_hb_yue_maxql * (1 + rate);
            float s_hb = curql - max_hb_yue_compQl;
            if (s_hb > 0)
            {
                dl_hb = true;
                alarmType += "环比";
                hb_ql = float.Parse(((curql - m_hb_yue_maxql) / m_hb_yue_maxql).ToString("F3"));
            }

            //写结果并记录
            if (dl_tb && dl_hb)
            {
                // alarmDate is built from the row's own nian and yue, e.g. nian 5 and yue 3 give
                // "5-3-01", which the delete in CalQlAlarm_xiaoqu later matches by month.
                string cyear = curdr["nian"]?.ToString() + "-" + curdr["yue"]?.ToString() + "-01";

                string xqm = DBTool.ToString(curdr["community"]);
                string staff_name = DBTool.ToString(curdr["staff_name"]);
                string mr_staff_id = DBTool.ToString(curdr["mr_staff_id"]);
                string real_read_date = DBTool.ToString(curdr["real_read_date"]);

                ave_rate = float.Parse(((tb_ql + hb_ql) / 2).ToString("F3"));

                AlarmXiaoQu alarmXiaoQu = new AlarmXiaoQu();
                alarmXiaoQu.xqm = xqm;
                alarmXiaoQu.staff_name = staff_name;
                alarmXiaoQu.mr_staff_id = mr_staff_id;
                alarmXiaoQu.curql = curql;
                alarmXiaoQu.alarmDate = cyear;
                alarmXiaoQu.real_read_date = real_read_date;
                alarmXiaoQu.alarmType = "骤升";
                alarmXiaoQu.rate = rate;
                alarmXiaoQu.tb_rate = tb_ql;
                alarmXiaoQu.hb_rate = hb_ql;
                alarmXiaoQu.ave_rate = ave_rate;
                return RecordAlarmXiaoQu(alarmXiaoQu);
            }
            return false;
        }

        /// <summary>
        /// Records a '骤降' alarm when ql is below (1 - rate) times both the 同比 minimum and the 环比
        /// minimum; unlike sheng there is no lower bound on the current ql.
        /// </summary>
        public static bool jiang(DataRow curdr, DataTable tb_nian_dt, DataTable hb_yue_dt, float rate, out string err)
        {
            err = "";
            if (tb_nian_dt == null || tb_nian_dt.Rows.Count == 0)
            {
                return false;
            }
            if (hb_yue_dt == null || hb_yue_dt.Rows.Count == 0)
            {
                return false;
            }

            float curql = DBTool.ToFloat(curdr["ql"]);

            string alarmType = "";

            float tb_ql = 0f;
            float hb_ql = 0f;
            float ave_rate = 0f;

            bool dl_tb = false;
            float m_tb_nian_minql = DBTool.ToFloat(tb_nian_dt.Rows[0]["minql"]);
            // A minimum of zero or less stops the check, so a window that held a zero reading
            // cannot produce a drop alarm.
            if (m_tb_nian_minql <= 0)
            {
                return false;
            }
            // A current ql of zero against a minimum under 30 is treated as no real drop and ends
            // the check.
            if (curql == 0 && Math.Abs(m_tb_nian_minql - curql) < 30)
            {
                return false;
            }
            // With rate 0.9 and a minimum of 500 the threshold is 50; ql 40 is below it and tb_ql
            // = |(40 - 500) / 500| = 0.92.
            float min_tb_nian_compQl = m_tb_nian_minql * (1 - rate);
            float s_tb = curql - min_tb_nian_compQl;
            if (s_tb < 0)
            {
                dl_tb = true;
                alarmType += "同比";
                // Math.Abs stores the drop as a positive ratio, so ave_rate sorts the same way for
                // rises and drops.
                tb_ql = Math.Abs(float.Parse(((curql - m_tb_nian_minql) / m_tb_nian_minql).ToString("F3")));
            }
            //环比---------------
            bool dl_hb = false;
            float m_hb_yue_minql = DBTool.ToFloat(hb_yue_dt.Rows[0]["minql"]);
            if (m_hb_yue_minql <= 0)
            {
                return false;
            }
            if (curql == 0 && Math.Abs(m_hb_yue_minql - curql) < 30)
            {
                return false;
            }
            // The 环比 window uses the same rate and the same zero checks as the 同比 window above.
            float min_hb_yue_compQl = m_hb_yue_minql * (1 - rate);
            float s_hb = curql - min_hb_yue_compQl;
            if (s_hb < 0)
            {
                dl_hb = true;
                alarmType += "环比";
                hb_ql = Math.Abs(float.Parse(((curql - m_hb_yue_minql) / m_hb_yue_minql).ToString("F3")));
            }

            //写结果并记录
            if (dl_tb && dl_hb)
            {
                string cyear = curdr["nian"]?.ToString() + "-" + curdr["yue"]?.ToString() + "-01";

                string xqm = DBTool.ToString(curdr["community"]);
                string staff_name = DBTool.ToString(curdr["staff_name"]);
                string mr_staff_id = DBTool.ToString(curdr["mr_staff_id"]);
                string real_read_date = DBTool.ToString(curdr["real_read_date"]);

                ave_rate = float.Parse(((tb_ql + hb_ql) / 2).ToString("F3"));

                AlarmXiaoQu alarmXiaoQu = new AlarmXiaoQu();
                alarmXiaoQu.xqm = xqm;
                alarmXiaoQu.staff_name = staff_name;
                alarmXiaoQu.mr_staff_id = mr_staff_id;
                alarmXiaoQu.curql = curql;
                alarmXiaoQu.alarmDate = cyear;
                alarmXiaoQu.real_read_date = real_read_date;
                alarmXiaoQu.alarmType = "骤降";
                alarmXiaoQu.rate = rate;
                alarmXiaoQu.tb_rate = tb_ql;
                alarmXiaoQu.hb_rate = hb_ql;
                alarmXiaoQu.ave_rate = ave_rate;

                return RecordAlarmXiaoQu(alarmXiaoQu);
            }
            return false;
        }

        /// <summary>
        /// Returns one page of community alarms with the total count; fgsName may hold several dept
        /// names separated by commas, and year, month, riseType and staff_name filters apply only
        /// when given.
        /// </summary>
        internal static Results<PeltaTraData.WarnData_xiaoqu> GetWarnList_xiaoqu(string fgsName, string year, string month, string staff_name, string sortField, string direction, int pageSize, int pageIndex,string riseType)
        {
            string reCode = "0000";
            string msg = "";
            Results<PeltaTraData.WarnData_xiaoqu> reResult = new Results<PeltaTraData.WarnData_xiaoqu>();

            // DISTINCT guards against an alarm showing twice when the info table holds more than
            // one row for the same community.
            string sql = @"select distinct alarmT.ID, alarmT.[community]
                          , alarmT.[staff_name]
                          , alarmT.[mr_staff_id] as staff_no
                          , alarmT.[ql]
                          , alarmT.[alarmDate]
                          , alarmT.[real_read_date]
                          , alarmT.[isRise]
                          , alarmT.[rate]
                          , alarmT.[tb_rate]
                          , alarmT.[hb_rate]
                          , alarmT.[ave_rate]
                          , xqInfoT.street,xqInfoT.area as rings from " + alarm_xiaoqu + @" alarmT join " + xiaoquInfo + @" xqInfoT 
                            on alarmT.community=xqInfoT.community where 1=1 ";

            if (!string.IsNullOrEmpty(fgsName))
            {
                // Blank entries, such as the one from a trailing comma, are skipped; if every
                // entry is blank no dept filter is added.
                string[] fgsNames = fgsName.Split(',');
                List<string> fgsl = new List<string>();
                foreach (string fgsn in fgsNames)
                {
                    if (string.IsNullOrWhiteSpace(fgsn))
                    {
                        continue;
                    }
                    fgsl.Add(" xqInfoT.[dept_name]='" + SqlText(fgsn) + "' ");
                }
                if (fgsl.Count > 0)
                {
                    sql += " and (" + string.Join(@" or ", fgsl) + ")";
                }

            }
            if (!string.IsNullOrEmpty(year))
            {
                string starttime = SqlText(year) + "-01-01 00:00:00";
                string endtime = SqlText(year) + "-12-31 23:59:59";

                // A month narrows the range to that month's first and last day; for month 4 the
                // end day is 30. int.Parse throws when year or month is not a number.
                if (!string.IsNullOrWhiteSpace(month))
                {
                    DateTime dateTime = new DateTime(int.Parse(year), int.Parse(month), 1);
                    starttime = SqlText(year) + "-" + SqlText(month) + "-01 00:00:00";
                    endtime = SqlText(year) + "-" + SqlText(month) + "-" + dateTime.AddMonths(1).AddDays(-1).Day + " 23:59:59";
                }

                sql += string.Format(" and alarmT.[alarmDate] between '{0}' and '{1}'", starttime, endtime);
            }

            if (!string.IsNullOrWhiteSpace(riseType))
            {
                sql += @" and alarmT.isRise='"+SqlText(riseType)+"'";
            }

            if (!string.IsNullOrWhiteSpace(staff_name))
            {
                // Searching for ",name," against the comma-wrapped staff string matches whole
                // names only, so a name that merely contains the search text does not match.
                sql += @" and alarmT.staff_name like '%," + SqlText(staff_name) + @",%'";
            }

            // The total is counted on the filtered query before paging, so it reflects every
            // matching row, not just the returned page.
            reResult.totalRcdNum = DataBaseHelper.GetRecordCount(sql, cisdb, out msg);

            if (pageSize > 0 && pageIndex > 0)
            {
                // For pageSize 20 and pageIndex 3 the bounds are 41 and 61; a zero or negative
                // size or index returns every matching row.
                int pageMinIndex = pageSize * (pageIndex - 1) + 1;
                int pageMaxIndex = pageSize * pageIndex + 1;
                // A blank sort field or one failing IsColumnName falls back to ave_rate with the
                // flag set to true, which the caller branch equates with direction "desc".
                if (string.IsNullOrWhiteSpace(sortField) || !IsColumnName(sortField))
                {
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "ave_rate", pageMinIndex, pageMaxIndex, true);
                }
                else
                {
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, sortField, pageMinIndex, pageMaxIndex, direction == "desc");
                }
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, cisdb, out msg);
            reResult.getMe = Utils.TableToEntity<PeltaTraData.WarnData_xiaoqu>(dt);

            foreach(PeltaTraData.WarnData_xiaoqu warnData in reResult.getMe)
            {
                // Removes the leading and trailing commas that the rollup query wraps around the
                // staff lists, so ",a,b," is shown as "a,b".
                warnData.staff_name = warnData.staff_name.Trim(',');
                warnData.staff_no = warnData.staff_no.Trim(',');
            }

            // The status code is always "0000"; any database error only shows up in the message,
            // which carries the result of the last query run.
            reResult.say.statusCode = reCode;
            reResult.say.message = msg;
            return reResult;
        }
    }
}
}
