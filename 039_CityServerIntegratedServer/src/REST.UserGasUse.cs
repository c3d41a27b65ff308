/*
 * Answers the gas-usage endpoints of the REST service: monthly readings per user, warning lists
 * and their handled flag, a user's position link, and three-year or three-month comparison series
 * for one user or one community. The wireless-network and community-statistics endpoints pass
 * straight through to their Oper classes. The query methods build SQL text and run it through
 * DataBaseHelper.ExecuteDataTable on a connection picked by name ("cis", "gas") or the SCADA
 * connection string. They read rows with DBTool into PeltaTra data objects wrapped in Results or
 * Status. Query errors come back in an errMsg out string rather than as exceptions; "0000" marks
 * success.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using System.Security.Cryptography;
using static CityServer.IntegratedServer.PeltaTra;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using System.Data;
using MySql.Data.MySqlClient;
using System.ServiceModel;
using CityServer.Lawer;
using System;
using UserAirData = CityServer.IntegratedServer.PeltaTra.PeltaTraData.UserAirData;
using WarnData = CityServer.IntegratedServer.PeltaTra.PeltaTraData.WarnData;
using UserAirComparedData = CityServer.IntegratedServer.PeltaTra.PeltaTraData.UserAirComparedData;
using UserAirTimeData = CityServer.IntegratedServer.PeltaTra.PeltaTraData.UserAirTimeData;
using WarnData_xiaoqu = CityServer.IntegratedServer.PeltaTra.PeltaTraData.WarnData_xiaoqu;


namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// A public, mutable instance list of nine column keys, from NO through AVG_DAY_VOL. Any
        /// caller that holds the REST instance can reorder or extend it.
        /// </summary>
        public List<string> order = new List<string>() { "NO", "Name", "USER_ID", "ADDRESS", "HOME_PHONE", "MOBILE_PHONE", "LAST_CHARGE_DATE", "BALANCE", "AVG_DAY_VOL" };//生成报告时的字段顺序

        #region 用户用气

        /// <summary>
        /// 获取某个用户的月用气或者每天用气（GetUserAir?userID=?&type=&month=?）
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="yearFrom">起始年份</param>
        /// <param name="yearTo">截止年份</param>
        /// <param name="monthFrom">起始起始月份</param>
        /// <param name="monthTo">截止起始月份</param>
        /// <param name="userType">用户类别</param>
        /// <returns>json</returns>
        public Results<UserAirData> GetUserAirData(string userID, string yearFrom, string yearTo, string monthFrom, string monthTo, string userType)
        {
            // statusCode keeps the success code "0000" and is copied into the result only on the
            // success path; each failure path writes results.say directly and returns.
            string statusCode = "0000";
            string errMsg = "";
            Results<UserAirData> results = new Results<UserAirData>();
            string sql = "";
            // Only the user ID is bound as a parameter. It is bound even when the SQL gets no
            // @userID clause because userID is empty, and a null ID is turned into DBNull so the
            // parameter can still be built.
            SqlParameter[] sp = new SqlParameter[] { new SqlParameter("@userID", (object)userID ?? DBNull.Value) };

            // The 创源 branch reads chanzhi_mx_cy and filters on the drtime timestamp. The other
            // branch reads chanzhi_mx and filters on the separate nian and yue columns. The row
            // mapping further down splits on this same userType test.
            if (userType == "创源")
            {
                // "where 1=1" lets each optional filter be appended with a leading "and", whether
                // or not an earlier filter was added.
                sql = "select yhm,yhh,nian,yue, ql,drtime from chanzhi_mx_cy where 1=1 ";
                if (!string.IsNullOrEmpty(userID))
                {
                    sql += " and yhh = @userID";
                }
                // The date filter applies only when all four of yearFrom, monthFrom, yearTo and
                // monthTo are given. If any one is missing, every month is returned for the user,
                // or for all users when userID is empty as well.
                if (!string.IsNullOrEmpty(yearFrom) && !string.IsNullOrEmpty(monthFrom) && !string.IsNullOrEmpty(yearTo) && !string.IsNullOrEmpty(monthTo))
                {
                    // The window is built from the To values first: dateFrom is the 1st of the
                    // month after the last month, dateTo the 1st of the first month, so the range
                    // below covers whole months, from first-month-day-1 up to but not including
                    // dateFrom.
                    DateTime dateFrom = new DateTime(DBTool.ToInt(yearTo), DBTool.ToInt(monthTo), 1).AddMonths(1);
                    DateTime dateTo = new DateTime(DBTool.ToInt(yearFrom), DBTool.ToInt(monthFrom), 01);
                    // Example: yearFrom=2023, monthFrom=11, yearTo=2024, monthTo=2 gives drtime >=
                    // 2023-11-01 and drtime < 2024-03-01, so November through February are
                    // included.
                    sql+=  string.Format(" and drtime >= '{0}' and drtime < '{1}'",dateTo,dateFrom );
                }
                // Rows come back in timestamp order, and that is the order in which they are added
                // to getMe.
                sql += " order by drtime asc";
            }
            else
            {
                // This query selects no drtime column, so the mapping loop below may read drtime
                // only when userType is 创源.
                sql = "select yhm,yhh,nian,yue, ql from chanzhi_mx where 1=1 ";
                if (!string.IsNullOrEmpty(userID))
                {
                    sql += " and yhh = @userID";
                }
                if (!string.IsNullOrEmpty(yearFrom) && !string.IsNullOrEmpty(monthFrom) && !string.IsNullOrEmpty(yearTo) && !string.IsNullOrEmpty(monthTo))
                {
                    // Here dateFrom holds the last month and dateTo the first. The loop advances
                    // dateTo one month at a time and emits one year/month pair for each month,
                    // both ends included.
                    DateTime dateFrom = new DateTime(DBTool.ToInt(yearTo), DBTool.ToInt(monthTo), 01);
                    DateTime dateTo = new DateTime(DBTool.ToInt(yearFrom), DBTool.ToInt(monthFrom), 01);
                    List<string> dateList = new List<string>();
                    while (dateTo <= dateFrom)
                    {
                        // Example: 2023-11 to 2024-02 yields four pairs, (nian=2023 and yue=11)
                        // through (nian=2024 and yue=2), which are then joined with "or". Year and
                        // month are integers taken from DateTime, so they need no quoting.
                        dateList.Add(string.Format(" (nian={0} and yue={1}) ", dateTo.Year,dateTo.Month));
                        dateTo = dateTo.AddMonths(1);
                    }
                    // If the first month lies after the last, the loop runs zero times, no date
                    // clause is added and the query falls back to all months.
                    if (dateList.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", dateList) + ")";
                    }                 
                }
                // Ordering by nian and then yue keeps these rows in date order, since chanzhi_mx
                // rows have no single timestamp column.
                sql += " order by nian asc,yue asc";
            }

            // The query runs on the "cis" connection. errMsg is the helper's only error channel
            // and is checked before dt is touched.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("cis"), sp, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "-0001";
                results.say.message = errMsg;
                return results;
            }
            // An empty result is reported as failure "-0001" with a not-found message, not as
            // success with an empty list.
            if (dt.Rows.Count == 0)
            {
                results.say.statusCode = "-0001";
                results.say.message = "未查询到数据";
                return results;
            }
            else
            {
                // Each row becomes one UserAirData, so for non-创源 users one reading per month is
                // expected.
                foreach (DataRow dr in dt.Rows)
                {
                    // airNum is rounded to two decimals. year and month start out from nian and
                    // yue, and for 创源 rows they are replaced just below.
                    UserAirData airData = new UserAirData( )
                    {
                        userName = DBTool.ToString(dr["yhm"]),
                        userID =  DBTool.ToString(dr["yhh"]),
                        year = DBTool.ToInt(dr["nian"]),
                        month =  DBTool.ToInt(dr["yue"]),
                        airNum = Math.Round( DBTool.ToDouble(dr["ql"]),2)
                    };
                    // For 创源 rows the year and month come from drtime instead, which matches the
                    // drtime range used in that branch's filter.
                    if (userType == "创源")
                    {
                        // DateTime.Parse throws FormatException if the text from
                        // DBTool.ToDateString cannot be parsed as a date.
                        DateTime time = DateTime.Parse(DBTool.ToDateString(dr["drtime"]));
                        airData.year = time.Year;
                        airData.month = time.Month;
                    }
                    results.getMe.Add(airData);
                }
                // errMsg is empty on this path, so the message returned with "0000" is empty.
                results.say.statusCode = statusCode;
                results.say.message = errMsg;
                return results;
            }
        }
        
        /// <summary>
        /// 报警信息列表（GetWarnList?fgsName=?&staffName=?&year=?&month=?&s_rate=?&j_rate=?&sortField=?&direction=?&pageSize=?&pageIndex=?&RiseType=?）
        /// </summary>
        /// <param name="userType">用户类型</param>
        /// <param name="fgsName">分公司部门名称</param>
        /// <param name="staffName">自来气员工姓名</param>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="s_rate">波动率</param>
        /// <param name="j_rate">递减率</param>
        /// <param name="sortField">排序的列名称</param>
        /// <param name="direction">排序的类别（升序或者降序）</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页的索引</param>
        /// <param name="RiseType">用气异常类型（A类-B类、C类、D类）</param>
        /// <returns>json</returns>
        public Results<WarnData> GetWarnList(string userType, string fgsName, string staff_name, string year, string month, float s_rate, float j_rate, string sortField, string direction, int pageSize, int pageIndex, string RiseType)
        {
            // Pure delegation: filtering by company, staff, month and rates, sorting, paging and
            // RiseType selection all happen in UserAlarmOper.GetWarnList, which gets the arguments
            // unchanged.
            return UserAlarmOper.GetWarnList(userType, fgsName, staff_name, year, month, s_rate, j_rate, sortField, direction, pageSize, pageIndex, RiseType);
        }

        /// <summary>
        /// 警报信息处理状态更改（UpdateWarnState?ID=?）
        /// </summary>
        /// <param name="ID">警告记录用气表主键</param>
        /// <returns>json</returns>
        public Status UpdateWarnState(string ID)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            // Sets 是否处理 to 1 on the row with the matching ID. Running it again changes nothing,
            // and an ID that matches no row still reports success, because only errMsg is checked
            // and no affected-row count is read.
            string sql = "update 用气报警记录 set 是否处理=1 where ID=@ID";
            SqlParameter[] sp = new SqlParameter[] { new SqlParameter("@ID", (object)ID ?? DBNull.Value) };

            // The UPDATE runs through ExecuteDataTable on the "gas" connection. The returned table
            // is not read, and only errMsg decides the status.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), sp, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                status.statusCode = "-0001";
                status.errMsg = errMsg;
                return status;
            }
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 位置编辑器取消关系（UpdataPosition?userID=?&position=?）
        /// </summary>
        /// <param name="userID">增益以后，A类用户的用户编号</param>
        /// <param name="position">公司与用户是否取消关联关系</param>
        /// <returns></returns>
        public Status UpdataPosition(string userID, string position, string type)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            string sql = "";
            // type.Equals is called on type itself, so a null type throws NullReferenceException.
            // Any other value, including an empty string, updates chanzhi_user.
            if (type.Equals("创源"))
            {
                sql = "update chanzhi_user_cy set position=@position where yhh=@userID";
            }
            else
            {
                sql = "update chanzhi_user set position=@position where yhh=@userID";
            }
            SqlParameter[] sp = new SqlParameter[2];
            // Nulls become empty strings here rather than DBNull. A null userID therefore matches
            // only rows whose yhh is empty, and a null position stores an empty string.
            sp[0] = new SqlParameter("@position", position ?? "");
            sp[1] = new SqlParameter("@userID", userID ?? "");


            // Same errMsg-only check as UpdateWarnState, so zero matched rows still counts as
            // success.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), sp, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                status.statusCode = "-0001";
                status.errMsg = errMsg;
                return status;
            }
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 获取某个用户的月数据（GetUserAirCompared?userID=?&year=?）
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="year">查询年份（定到年份）</param>
        /// <param name="month">要获取的年份（定到月份）</param>
        /// <param name="type">要查询的类型，是年数据还有月数据</param>
        /// <returns>json</returns>
        public Results<UserAirComparedData> GetUserAirComparedData(string userID, string year, string month, string type)
        {
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";
            DataTable dt = new DataTable();
            Results<UserAirComparedData> results = new Results<UserAirComparedData>();
            // @startYear defaults to year-2 for the three-year month view. For type "day", the two
            // blocks below overwrite it and fill @startMonth so the window covers the chosen month
            // and the two before it.
            SqlParameter[] sp = new SqlParameter[5];
            sp[0] = new SqlParameter("@userID", userID);
            // DBTool.ToInt supplies every year and month number used in the parameters and the
            // grid loops below.
            sp[1] = new SqlParameter("@endYear", DBTool.ToInt(year));
            sp[2] = new SqlParameter("@endMonth", DBTool.ToInt(month));
            sp[3] = new SqlParameter("@startYear", DBTool.ToInt(year) - 2);
            // Example for day: year=2024, month=5 gives startYear=2024 and startMonth=3, so the
            // window runs from March to May 2024.
            if (!string.IsNullOrWhiteSpace(month) && DBTool.ToInt(month) > 2 && type == "day")
            {
                sp[3] = new SqlParameter("@startYear", DBTool.ToInt(year));
                sp[4] = new SqlParameter("@startMonth", DBTool.ToInt(month) - 2);
            }
            // In January or February the window starts in the previous year. Example: year=2024,
            // month=2 gives startYear=2023 and startMonth=12 (10+2, the same as 2-2+12), ending at
            // endYear 2024, endMonth 2.
            if (!string.IsNullOrWhiteSpace(month) && DBTool.ToInt(month) < 3 && type == "day")
            {
                sp[3] = new SqlParameter("@startYear", DBTool.ToInt(year) - 1);
                sp[4] = new SqlParameter("@startMonth", 10 + DBTool.ToInt(month));
            }

            // Month view: three full calendar years ending with year, read from chanzhi_gsyhmx on
            // the SCADA connection.
            if (type == "month" && !string.IsNullOrWhiteSpace(year))
            {
                // This first query only confirms that the user exists and supplies yhh and yhm for
                // every returned year; its rows are not used as data.
                sql = "select * from chanzhi_gsyhmx where yhh=@userID order by nian";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, sp, out errMsg);
                // An empty existence check ends the call with "-0001" before the window query
                // runs.
                if (dt1.Rows.Count == 0)
                {
                    results.say.statusCode = "-0001";
                    results.say.message = "该用户不存在";
                    return results;
                }
                sql = "select * from chanzhi_gsyhmx where nian between @startYear and @endYear and yhh=@userID order by nian";
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, sp, out errMsg);

                // Builds one UserAirComparedData per year from year-2 to year. For example,
                // year=2024 gives 2022, 2023 and 2024, each holding up to twelve month points.
                for (int i = DBTool.ToInt(year) - 2; i <= DBTool.ToInt(year); i++)
                {
                    UserAirComparedData monthData = new UserAirComparedData();
                    // Every year carries the identity from the first row of the existence check,
                    // not from the window rows.
                    monthData.userID = dt1.Rows[0]["yhh"].ToString();
                    monthData.userName = dt1.Rows[0]["yhm"].ToString();
                    monthData.type = "month";
                    monthData.year = i;
                    monthData.userAirData = new List<UserAirTimeData>();
                    for (int j = 1; j < 13; j++)
                    {
                        // yue is matched both as "5" and as "05", so the filter finds the month
                        // whether or not it is stored zero-padded. Only the first matching row's
                        // ql is used.
                        DataRow[] data = dt.Select(string.Format("nian='{0}' and (yue='{1}' or yue='0{2}')", i, j, j));
                        UserAirTimeData timeData = new UserAirTimeData();
                        timeData.year = i;
                        timeData.month = j;
                        if (data.Length == 0)
                        {
                            // A month with no row that starts after now ends that year's list, so
                            // the current year stops at the month in progress. A missing past
                            // month is emitted as 0 instead.
                            if (DateTime.Now < new DateTime(i, j, 1))
                            {
                                break;
                            }
                            timeData.airNum = 0;
                        }
                        else
                        {
                            timeData.airNum = DBTool.ToDouble(data[0]["ql"]);
                        }
                        monthData.userAirData.Add(timeData);
                    }
                    results.getMe.Add(monthData);
                }
            }
            // Day view: three consecutive months ending with month, one point per calendar day,
            // read from chanzhi_gsyhmx_ri on the SCADA connection.
            if (type == "day" && !string.IsNullOrWhiteSpace(month))
            {
                sql = "select * from chanzhi_gsyhmx_ri where yhh=@userID order by nian";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, sp, out errMsg);
                if (dt1.Rows.Count == 0)
                {
                    results.say.statusCode = "-0001";
                    results.say.message = "该用户不存在";
                    return results;
                }
                // The window crosses a year boundary only when month is 1 or 2. The OR form takes
                // months from startMonth onward in startYear, plus months up to endMonth in
                // endYear.
                if (DBTool.ToInt(month) < 3)
                {
                    sql = "select * from chanzhi_gsyhmx_ri where yhh=@userID and ((NIAN =@startYear and YUE>=@startMonth) or (NIAN =@endYear and YUE<=@endMonth))";
                }
                else
                {
                    sql = "select * from chanzhi_gsyhmx_ri where yhh=@userID and ((NIAN >=@startYear and YUE>=@startMonth) and (NIAN <=@endYear and YUE<=@endMonth))";
                }
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, sp, out errMsg);
                // Each of the three passes recomputes the window's first month and then advances
                // it by i (0, 1, 2), wrapping past December into January of the next year.
                for (int i = 0; i < 3; i++)
                {
                    UserAirComparedData monthData = new UserAirComparedData();
                    // userID here is the request argument as given, while userName comes from the
                    // existence-check row.
                    monthData.userID = userID;
                    monthData.userName = dt1.Rows[0]["yhm"].ToString();
                    monthData.type = "day";
                    monthData.userAirData = new List<UserAirTimeData>();
                    if (DBTool.ToInt(month) < 3)
                    {
                        monthData.year = DBTool.ToInt(year) - 1;
                        monthData.month = 10 + DBTool.ToInt(month);
                    }
                    else
                    {
                        monthData.year = DBTool.ToInt(year);
                        monthData.month = DBTool.ToInt(month) - 2;
                    }
                    int dayNum = 0;

                    // Example: year=2024, month=2 starts at 2023-12. For i=1, 12+1 > 12 gives
                    // 2024-01, and for i=2 it gives 2024-02.
                    if (monthData.month + i > 12)
                    {
                        monthData.year = monthData.year + 1;
                        monthData.month = monthData.month + i - 12;
                    }
                    else
                    {
                        monthData.month = monthData.month + i;
                    }
                    // The day count is derived here by month. February uses the Gregorian leap
                    // rule, so 2024 gives 29, 2100 gives 28 and 2000 gives 29.
                    switch (monthData.month)
                    {
                        case 1:
                        case 3:
                        case 5:
                        case 7:
                        case 8:
                        case 10:
                        case 12:
                            dayNum = 31;
                            break;
                        case 4:
                        case 6:
                        case 9:
                        case 11:
                            dayNum = 30;
                            break;
                        case 2:
                            if ((monthData.year % 4 == 0 && monthData.year % 100 != 0) || monthData.year % 400 == 0)
                            {
                                dayNum = 29;
                            }
                            else
                            {
                                dayNum = 28;
                            }
                            break;
                    }
                    // One point is emitted for every day of the month, whether or not any reading
                    // exists, so each series has 28 to 31 entries.
                    for (int j = 1; j <= dayNum; j++)
                    {
                        // Rows are matched on YUE and RI. Matching on month and day is enough
                        // because the three months in the window are distinct. All matching QL
                        // values are summed, so several readings on one day add up and a day with
                        // none gives 0.
                        DataRow[] data = dt.Select("YUE=" + monthData.month + " and RI=" + j);
                        double ql = 0;
                        if(data.Length!=0){
                            foreach(DataRow d in data){
                                ql += DBTool.ToDouble(d["QL"]);
                            }
                        }
                        UserAirTimeData timeData = new UserAirTimeData();
                        timeData.year = monthData.year;
                        timeData.month = monthData.month;
                        timeData.day = j;
                        timeData.airNum = ql;
                        monthData.userAirData.Add(timeData);
                    }
                    results.getMe.Add(monthData);
                }
            }

            // If type is neither "month" nor "day", or its required argument is blank, getMe stays
            // empty and the status is still "0000".
            results.say.statusCode = statusCode;
            results.say.message = errMsg;
            return results;
        }

        /// <summary>
        /// 获取某个用户的月用气（GetUserAirCompared?userID=?&year=?）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public Results<UserAirComparedData> GetUserGasUseData(string userID, string year)
        {
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";
            DataTable dt = new DataTable();
            Results<UserAirComparedData> results = new Results<UserAirComparedData>();
            // @year1 is two years before @year, so the window is three calendar years, both ends
            // included. The same parameter array is passed to both queries.
            SqlParameter[] sp = new SqlParameter[3];
            sp[0] = new SqlParameter("@userID", userID);
            sp[1] = new SqlParameter("@year", Convert.ToInt32(year));
            sp[2] = new SqlParameter("@year1", Convert.ToInt32(year) - 2);

            if (!string.IsNullOrWhiteSpace(year))
            {
                // The existence check reads [dzmx] by user_no on the "gas" connection. Its
                // cust_name becomes the userName of every returned year.
                sql = "select * from [dzmx] where user_no=@userID";
                DataTable userDt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), sp, out errMsg);
                if (userDt.Rows.Count == 0)
                {
                    results.say.statusCode = "-0001";
                    results.say.message = "该用户不存在";
                    return results;
                }
                // nian, '-', yue and '-01' are joined into a datetime. Style 120 truncated to
                // varchar(7) gives a yyyy-MM key such as '2024-03'. ql is summed per key and
                // customer name, so several rows for one month collapse into one total.
                sql = @"select distinct convert(varchar(7), convert(datetime,nian+'-'+yue+'-01'),120) date,sum(ql)ql,yhm cust_name
                            from [chanzhi_mx_gsyh] 
                            where nian between @year1 and @year
                            and yhh = @userID
                            group by convert(varchar(7), convert(datetime,nian+'-'+yue+'-01'),120),yhm
                            order by convert(varchar(7), convert(datetime,nian+'-'+yue+'-01'),120),yhm";
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), sp, out errMsg);
                // A failed window query reports "-1001" here, while the not-found case above uses
                // "-0001".
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.statusCode = "-1001";
                    results.say.message = errMsg;
                    return results;
                }
                // The grid loops mirror GetUserAirComparedData's month view: three years, up to
                // twelve months each.
                for (int i = DBTool.ToInt(year) - 2; i <= DBTool.ToInt(year); i++)
                {
                    UserAirComparedData monthData = new UserAirComparedData();
                    monthData.userID = userID;
                    // userName comes from [dzmx].cust_name rather than from the yhm summed in
                    // chanzhi_mx_gsyhmx.
                    monthData.userName = userDt.Rows[0]["cust_name"].ToString();
                    monthData.type = "month";
                    monthData.year = i;
                    monthData.userAirData = new List<UserAirTimeData>();
                    for (int j = 1; j < 13; j++)
                    {
                        // The lookup key is rebuilt with a two-digit month to match the varchar(7)
                        // date column. For example, i=2023 and j=7 give date = '2023-07'.
                        DataRow[] data = dt.Select(string.Format("date = '{0}-{1}'", i, j.ToString().PadLeft(2,'0')));
                        UserAirTimeData timeData = new UserAirTimeData();
                        timeData.year = i;
                        timeData.month = j;
                        if (data.Length == 0)
                        {
                            // As in the other month grids, a month with no row that has not yet
                            // started ends the year, and a missing past month becomes 0.
                            if (DateTime.Now < new DateTime(i, j, 1))
                            {
                                break;
                            }
                            timeData.airNum = 0;
                        }
                        else
                        {
                            // The grouped query yields at most one row per month key, so the first
                            // match holds the whole monthly total.
                            timeData.airNum = DBTool.ToDouble(data[0]["ql"]);
                        }
                        monthData.userAirData.Add(timeData);
                    }
                    results.getMe.Add(monthData);
                }
            }

            results.say.statusCode = statusCode;
            results.say.message = errMsg;
            return results;
        }
        #endregion


        #region 无线网

        /// <summary>
        /// 计算无线网通气率（CalWLWQF）
        /// </summary>
        /// <returns>json</returns>
        public string CalWLWQF()
        {
            // Delegates to WLWAlarmOper.CalWLWQF and returns its string unchanged.
            return WLWAlarmOper.CalWLWQF();
        }

        /// <summary>
        /// 计算数传失联翻译试情况（CalWLWLostLink）
        /// </summary>
        /// <returns>json</returns>
        public string CalWLWLostLink()
        {
            // Delegates to WLWAlarmOper.CalWLWLostLink and returns its string unchanged.
            return WLWAlarmOper.CalWLWLostLink();
        }

        /// <summary>
        /// 获取无线网数传失联数据列表（GetWLWLostLinkAll?cust_type=?&dept_name=?&community=?&day=?&userno=?&username=?&addr=?）
        /// </summary>
        /// <param name="cust_type">无线网数传失联</param>
        /// <param name="dept_name">公司分支机构</param>
        /// <param name="community">小区名称</param>
        /// <param name="day">失联天数</param>
        /// <param name="userno">用户编号</param>
        /// <param name="username">用户姓名</param>
        /// <param name="addr">地址</param>
        /// <returns>json</returns>
        public Results<WLWLostLinkAlarm> GetWLWLostLinkAll(string cust_type, string dept_name, string community, string day, string userno, string username, string addr)
        {
            // Calls the GetWLWLostLink overload that takes no staff name, sort or paging
            // arguments, unlike the endpoint below.
            return WLWAlarmOper.GetWLWLostLink(cust_type, dept_name, community, day, userno, username, addr);
        }


        /// <summary>
        /// 无线网数传失联列表（GetWLWLostLink?cust_type=?&dept_name=?&community=?&day=?&staff_name=?&userno=?&username=?&addr=?&sortField=?&direction=?&pageSize=?&pageIndex=?）
        /// </summary>
        /// <param name="cust_type">无线网数传失联</param>
        /// <param name="dept_name">公司分支机构</param>
        /// <param name="community">小区名称</param>
        /// <param name="day">失联天数</param>
        /// <param name="staff_name">自来气员工姓名</param>
        /// <param name="userno">用户编号</param>
        /// <param name="username">用户姓名</param>
        /// <param name="addr">地址</param>
        /// <param name="sortField">排序的列名称</param>
        /// <param name="direction">排序的类别（升序或者降序）</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页的索引</param>
        /// <returns>Jsone</returns>
        public Results<WLWLostLinkAlarm> GetWLWLostLink(string cust_type, string dept_name, string community, string day, string staff_name, string userno, string username, string addr, 
            string sortField, string direction, int pageSize, int pageIndex)
        {
            // The same operation with staff_name and the sort and page arguments forwarded in
            // order.
            return WLWAlarmOper.GetWLWLostLink(cust_type, dept_name, community, day, staff_name, userno, username, addr,
                sortField, direction, pageSize, pageIndex);
        }

        /// <summary>
        /// 无线网趸表通气率列表（GetWLW_QF_User?cust_type=?&dept_name=?&community=?&day=?&staff_name=?&userno=?&username=?&addr=?&sortField=?&direction=?&pageSize=?&pageIndex=?）
        /// </summary>
        /// <param name="cust_type">A-B类</param>
        /// <param name="dept_name">公司分支机构</param>
        /// <param name="community">小区名称</param>
        /// <param name="day">通气时间</param>
        /// <param name="staff_name">自来气员工姓名</param>
        /// <param name="userno">用户编号</param>
        /// <param name="username">用户姓名</param>
        /// <param name="addr">地址</param>
        /// <param name="sortField">排序的列名称</param>
        /// <param name="direction">排序的类别（升序或者降序）</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页的索引</param>
        /// <returns>json</returns>
        public Results<WLWQFAlarm> GetWLW_QF_User(string cust_type, string dept_name, string community, string day, 
            string staff_name, string userno, string username, string addr, string sortField, string direction, int pageSize, int pageIndex)
        {
            // Delegation only. The twelve arguments are forwarded in the order received.
            return WLWAlarmOper.GetWLW_QF_User(cust_type, dept_name, community, day, staff_name, userno, username, addr, sortField, direction, pageSize, pageIndex);
        }

        #endregion

        #region 小区

        /// <summary>
        /// 初始化小区用气统计数据（Statistics_chanzhimx_xiaoqu_init）
        /// </summary>
        public Status Statistics_chanzhimx_xiaoqu_init()
        {
            // The caller gets a new Status with nothing assigned here; all the initialisation work
            // happens inside XiaoQuAlarmOper.
            Status status = new Status();
            XiaoQuAlarmOper.Statistics_chanzhimx_xiaoqu_init();
            return status;
        }

        /// <summary>
        /// 统计小区用气数据（Statistics_chanzhimx_xiaoqu）
        /// </summary>
        /// <returns></returns>
        public Status Statistics_chanzhimx_xiaoqu()
        {
            Status status = new Status();
            // Recomputes statistics for the previous month and then the current one. AddMonths
            // clamps the day, so calling on 31 March gives 28 or 29 February, still inside the
            // month before.
            XiaoQuAlarmOper.Statistics_chanzhimx_xiaoqu(DateTime.Now.AddMonths(-1));
            XiaoQuAlarmOper.Statistics_chanzhimx_xiaoqu(DateTime.Now);
            return status;
        }

        /// <summary>
        /// 初始化小区用气报警数据（CalQlAlarm_xiaoqu_init）
        /// </summary>
        public Status CalQlAlarm_xiaoqu_init()
        {
            Status status = new Status();
            // Like the other community endpoints, the returned Status carries nothing from
            // XiaoQuAlarmOper.
            XiaoQuAlarmOper.CalQlAlarm_xiaoqu_init();
            return status;
        }

        /// <summary>
        /// 生成小区气量报警数据（CalQlAlarm_xiaoqu?nian=?&yue=?&s_rate=?&j_rate=?&xqm=?）
        /// </summary>
        /// <param name="nian"></param>
        /// <param name="yue"></param>
        /// <param name="s_rate"></param>
        /// <param name="j_rate"></param>
        /// <param name="xqm"></param>
        /// <returns></returns>
        public Status CalQlAlarm_xiaoqu(string nian, string yue, string s_rate, string j_rate, string xqm)
        {
            // A blank s_rate defaults to "1.0" and a blank j_rate to "0.9". Both are passed on as
            // strings, and any parsing happens in XiaoQuAlarmOper.
            Status status = new Status();
            if (string.IsNullOrWhiteSpace(s_rate))
            {
                s_rate = "1.0";
            }
            if (string.IsNullOrWhiteSpace(j_rate))
            {
                j_rate = "0.9";
            }
            // Alarms are computed for the month before now and then for the current month. Year
            // and month are passed as unpadded text, e.g. "2024" and "3", and xqm is forwarded
            // unchanged.
            DateTime lastMonth = DateTime.Now.AddMonths(-1);
            XiaoQuAlarmOper.CalQlAlarm_xiaoqu(lastMonth.Year.ToString(), lastMonth.Month.ToString(), s_rate, j_rate, xqm);
            DateTime currMonth = DateTime.Now;
            XiaoQuAlarmOper.CalQlAlarm_xiaoqu(currMonth.Year.ToString(), currMonth.Month.ToString(), s_rate, j_rate, xqm);
            return status;
        }

        /// <summary>
        /// 获取某年某个月的小区用气报警数据（GetWarnList_xiaoqu)）
        /// </summary>
        /// <param name="fgsName">总公司</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="staff_name">营销专责</param>
        /// <param name="sortField">排序的列名称</param>
        /// <param name="direction">排序的类别（升序或者降序）</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页的索引</param>
        /// <param name="RiseType">用气异常类型（A类-B类、C类、D类）</param>
        /// <returns>json</returns>
        public Results<WarnData_xiaoqu> GetWarnList_xiaoqu(string fgsName, string year, string month, string staff_name, string sortField, 
            string direction, int pageSize, int pageIndex, string RiseType)
        {
            // Pure delegation. Filtering, sorting, paging and RiseType handling live in
            // XiaoQuAlarmOper.GetWarnList_xiaoqu.
            return XiaoQuAlarmOper.GetWarnList_xiaoqu(fgsName, year, month, staff_name, sortField, direction, pageSize, pageIndex, RiseType);
        }

        /// <summary>
        /// 获取小区的月数据（GetChaobiaoComparedData?community=?&year=?&month=?）
        /// </summary>
        /// <param name="community"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public Results<UserAirComparedData> GetChaobiaoComparedData(string community, string year, string month,string type)
        {
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";
            DataTable dt = new DataTable();
            Results<UserAirComparedData> results = new Results<UserAirComparedData>();
            // The parameters mirror GetUserAirComparedData, with @community in place of @userID
            // and the same day-window arithmetic. For example, year=2024, month=1 gives startYear
            // 2023 and startMonth 11.
            SqlParameter[] sp = new SqlParameter[5];
            sp[0] = new SqlParameter("@community", community);
            sp[1] = new SqlParameter("@endYear", DBTool.ToInt(year));
            sp[2] = new SqlParameter("@endMonth", DBTool.ToInt(month));
            sp[3] = new SqlParameter("@startYear", DBTool.ToInt(year) - 2);
            if (!string.IsNullOrWhiteSpace(month) && DBTool.ToInt(month) > 2 && type == "day")
            {
                sp[3] = new SqlParameter("@startYear", DBTool.ToInt(year));
                sp[4] = new SqlParameter("@startMonth", DBTool.ToInt(month) - 2);
            }
            if (!string.IsNullOrWhiteSpace(month) && DBTool.ToInt(month) < 3 && type == "day")
            {
                sp[3] = new SqlParameter("@startYear", DBTool.ToInt(year) - 1);
                sp[4] = new SqlParameter("@startMonth", 10 + DBTool.ToInt(month));
            }

            if (type == "month" && !string.IsNullOrWhiteSpace(year))
            {
                // Every query here sums ql over chanzhi_mx_xiaoqu per community, nian and yue in a
                // derived table. It then filters that table by community on the "cis" connection.
                sql = "select * from (select [community],[nian],[yue],sum([ql]) [ql] FROM[cis].[dbo].[chanzhi_mx_xiaoqu] group by[community],[nian],[yue]) t  where community=@community order by nian";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("cis"), sp, out errMsg);
                // An empty existence check ends the call with "-0001" before the window query
                // runs.
                if (dt1.Rows.Count == 0)
                {
                    results.say.statusCode = "-0001";
                    results.say.message = "该用户不存在";
                    return results;
                }
                sql = "select * from (select [community],[nian],[yue],sum([ql]) [ql] FROM[cis].[dbo].[chanzhi_mx_xiaoqu] group by[community],[nian],[yue]) t where nian between @startYear and @endYear and community=@community order by nian";
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("cis"), sp, out errMsg);

                // This is the same three-year grid as the per-user month view, except that the
                // entries carry no userID or userName.
                for (int i = DBTool.ToInt(year) - 2; i <= DBTool.ToInt(year); i++)
                {
                    UserAirComparedData monthData = new UserAirComparedData();
                    monthData.type = "month";
                    monthData.year = i;
                    monthData.userAirData = new List<UserAirTimeData>();
                    for (int j = 1; j < 13; j++)
                    {
                        // The grouped table has one row per community, year and month. The yue
                        // test again accepts both "5" and "05".
                        DataRow[] data = dt.Select(string.Format("nian='{0}' and (yue='{1}' or yue='0{2}')", i, j, j));
                        UserAirTimeData timeData = new UserAirTimeData();
                        timeData.year = i;
                        timeData.month = j;
                        if (data.Length == 0)
                        {
                            if (DateTime.Now < new DateTime(i, j, 1))
                            {
                                // A month with no row that has not yet started ends that year's
                                // list. A missing past month is emitted as 0.
                                break;
                            }
                            timeData.airNum = 0;
                        }
                        else
                        {
                            timeData.airNum = DBTool.ToDouble(data[0]["ql"]);
                        }
                        monthData.userAirData.Add(timeData);
                    }
                    results.getMe.Add(monthData);
                }
            }
            // Day view for the community: three consecutive months ending with month, built from
            // the monthly sums of the same derived table.
            if (type == "day" && !string.IsNullOrWhiteSpace(month))
            {
                sql = "select * from (select [community],[nian],[yue],sum([ql]) [ql] FROM[cis].[dbo].[chanzhi_mx_xiaoqu] group by[community],[nian],[yue]) t where community=@community order by nian";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("cis"), sp, out errMsg);
                // An empty existence check returns "-0001" with the community-not-found message.
                if (dt1.Rows.Count == 0)
                {
                    results.say.statusCode = "-0001";
                    results.say.message = "该小区不存在";
                    return results;
                }
                // For January or February the window spans two years, so the OR form of the filter
                // is used.
                if (DBTool.ToInt(month) < 3)
                {
                    sql = "select * from (select [community],[nian],[yue],sum([ql]) [ql] FROM[cis].[dbo].[chanzhi_mx_xiaoqu] group by[community],[nian],[yue]) t where community=@community and ((nian >=@startYear and yue>=@startMonth) or (nian <=@endYear and yue<=@endMonth))";
                }
                else
                {
                    sql = "select * from (select [community],[nian],[yue],sum([ql]) [ql] FROM[cis].[dbo].[chanzhi_mx_xiaoqu] group by[community],[nian],[yue]) t where community=@community and ((nian >=@startYear and yue>=@startMonth) and (nian <=@endYear and yue<=@endMonth))";
                }
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("cis"), sp, out errMsg);
                // Month stepping and day counts follow the per-user day view. For example,
                // year=2024, month=1 yields 2023-11, 2023-12 and 2024-01.
                for (int i = 0; i < 3; i++)
                {
                    UserAirComparedData monthData = new UserAirComparedData();
                    monthData.type = "day";
                    monthData.userAirData = new List<UserAirTimeData>();
                    if (DBTool.ToInt(month) < 3)
                    {
                        monthData.year = DBTool.ToInt(year) - 1;
                        monthData.month = 10 + DBTool.ToInt(month);
                    }
                    else
                    {
                        monthData.year = DBTool.ToInt(year);
                        monthData.month = DBTool.ToInt(month) - 2;
                    }
                    int dayNum = 0;

                    if (monthData.month + i > 12)
                    {
                        monthData.year = monthData.year + 1;
                        monthData.month = monthData.month + i - 12;
                    }
                    else
                    {
                        monthData.month = monthData.month + i;
                    }
                    switch (monthData.month)
                    {
                        case 1:
                        case 3:
                        case 5:
                        case 7:
                        case 8:
                        case 10:
                        case 12:
                            dayNum = 31;
                            break;
                        case 4:
                        case 6:
                        case 9:
                        case 11:
                            dayNum = 30;
                            break;
                        case 2:
                            if ((monthData.year % 4 == 0 && monthData.year % 100 != 0) || monthData.year % 400 == 0)
                            {
                                dayNum = 29;
                            }
                            else
                            {
                                dayNum = 28;
                            }
                            break;
                    }
                    for (int j = 1; j <= dayNum; j++)
                    {
                        DataRow[] data = dt.Select("yue=" + monthData.month);
                        double ql = 0;
                        if (data.Length != 0)
                        {
                            foreach (DataRow d in data)
                            {
                                ql += DBTool.ToDouble(d["ql"]);
                            }
                        }
                        UserAirTimeData timeData = new UserAirTimeData();
                        timeData.year = monthData.year;
                        timeData.month = monthData.month;
                        timeData.day = j;
                        timeData.airNum = ql;
                        monthData.userAirData.Add(timeData);
                    }
                    results.getMe.Add(monthData);
                }
            }

            // As in the per-user method, a type other than "month" or "day" leaves getMe empty
            // with status "0000".
            results.say.statusCode = statusCode;
            results.say.message = errMsg;
            return results;
        }

        #endregion
    }
}
