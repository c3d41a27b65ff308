/*
 * Static helpers for the data layer. One method inserts a message row using SQL built from
 * quote-escaped strings, and two others run queries through DataBaseHelper to return a first row
 * or a paged table. The rest convert DataTable cell values to strings, numbers and formatted
 * dates, convert between DateTime and millisecond timestamps, and compute month and week bounds,
 * weekday counts and month spans. It can also read the caller's IP from the current WCF request
 * and screen a string for SQL keywords and aggregate calls. The methods are independent; the only
 * shared state is the epoch constants and the offset used by the timestamp pair.
 */
using System;
using System.Data;
using CityServer.Lawer;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;

namespace CityServer.Lawer
{
    public partial class DBTool
    {
        /// <summary>
        /// Inserts one PATROLSHORTMESSAGE row with isget 0 and msg_time set to the current local
        /// time. It returns whatever DataBaseHelper.ExecuteNonQuery returns; the error text that
        /// call reports is discarded, so callers see only that value.
        /// </summary>
        public static int sendNewCaseMessage(string sender, string receiver, string content)
        {
            // Each text value goes through EscapeSqlString, so an embedded quote is doubled
            // instead of closing the literal: O'Neil becomes O''Neil. The time is written with
            // DateTime.ToString, so its text follows the current culture.
            string sql = string.Format(@"Insert into PATROLSHORTMESSAGE([senderid]
                                                , [patrolerid], [msg_detail], [msg_time]
                                                , [isget]) values ('{0}','{1}','{2}', '{3}', 0)",
                                                EscapeSqlString(sender), EscapeSqlString(receiver), EscapeSqlString(content), DateTime.Now.ToString());
            string err;
            int result = DataBaseHelper.ExecuteNonQuery(sql, out err);
            return result;
        }

        /// <summary>
        /// Doubles every single quote for use inside a SQL string literal. Null passes through as
        /// null, which string.Format writes as nothing between the quotes.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 把datatable里面的数据转换成时间戳 到秒
        /// </summary>
        /// <param name="dataTableCell"></param>
        /// <returns></returns>
        public static String ToDateString(object dataTableCell)
        {
            string result = "";
            // Formats the cell as yyyy-MM-dd HH:mm:ss. DBNull or non-date text throws inside
            // Convert.ToDateTime and falls back to the 1900 sentinel, which is then returned as an
            // empty string. A null cell converts to DateTime.MinValue and comes back as 0001-01-01
            // 00:00:00.
            try
            {
                result = Convert.ToDateTime(dataTableCell).ToString("yyyy-MM-dd HH:mm:ss");

            }
            catch
            {
                result = "1900-01-01 00:00:00";
            }
            return result == "1900-01-01 00:00:00" ? "" : result;
        }
        /// <summary>
        /// 把datatable里面的数据转换成时间戳 到秒
        /// </summary>
        /// <param name="dataTableCell"></param>
        /// <returns></returns>
        public static String ToDateString(object dataTableCell,string format)
        {
            string result = "";
            // Same conversion with a caller-chosen format, but on failure the cell's own ToString
            // text is returned. Only a result exactly equal to 1900-01-01 00:00:00 is blanked, so
            // with any other format a 1900 date comes back formatted.
            try
            {
                result = Convert.ToDateTime(dataTableCell).ToString(format);

            }
            catch
            {
                result = dataTableCell.ToString();
            }
            return result == "1900-01-01 00:00:00" ? "" : result;
        }
        public static int ToInt(Object dataTableCell)
        {
            // Parses the cell's text form. Null and DBNull become an empty string, so they give 0,
            // as do text like 3.5 and values beyond int range, because TryParse leaves the out
            // value at 0 when it fails.
            int result = 0;
            int.TryParse(Convert.ToString(dataTableCell), out result);
            return result;
        }

        public static float ToFloat(Object dataTableCell)
        {
            // Same rule as ToInt: missing or unparseable values give 0. Parsing uses the current
            // culture, so whether 1.5 is read depends on its decimal separator.
            float result = 0;
            float.TryParse(Convert.ToString(dataTableCell), out result);
            return result;
        }

        public static decimal ToDecimal(Object dataTableCell)
        {
            // Same rule as ToFloat; text outside the decimal range also gives 0.
            decimal result = 0;
            decimal.TryParse(Convert.ToString(dataTableCell), out result);
            return result;
        }
        public static double ToDouble(Object dataTableCell)
        {
            // Same rule as ToFloat: missing or unparseable values give 0, and the current
            // culture's number format applies.
            double result = 0;
            double.TryParse(Convert.ToString(dataTableCell), out result);
            return result;
        }

        public static String ToString(Object dataTableCell)
        {
            // A null cell gives an empty string. Anything else uses its own ToString, so
            // DBNull.Value also yields an empty string.
            if (dataTableCell == null)
            {
                return "";
            }
            else
            {
                return dataTableCell.ToString();
            }
        }

        public static DataRow CheckRecordsExistOrNot(string sqlString, out string errMsg)
        {
            // Returns the first row of the result, or null in three cases: the SQL is blank, the
            // helper returns no table or any error text, or no rows come back. errMsg is set first
            // so the early blank-SQL return still assigns it.
            errMsg = "";

            if (string.IsNullOrWhiteSpace(sqlString))
            {
                return null;
            }

            DataTable pagedDt = DataBaseHelper.ExecuteDataTable(sqlString, out errMsg);
            // Any non-empty error text counts as failure, even when a table was also returned.
            if (pagedDt == null || errMsg != "")
            {
                return null;
            }
            return pagedDt.Rows.Count > 0 ? pagedDt.Rows[0] : null;
        }

        public static DataTable GetPagedDatatable(string sqlString, int pageIndex, int pageSize, string sortFields, string direction, out int totalNum, out string errMsg)
        {
            errMsg = "";

            // The count runs on the unpaged SQL, so totalNum is the full match count whatever page
            // is asked for. Its errMsg is overwritten by the ExecuteDataTable call below, so only
            // that second call's error reaches the caller.
            totalNum = DataBaseHelper.GetRecordCount(sqlString, out errMsg);

            // Paging applies only when both numbers are positive and a sort field is given;
            // otherwise the whole unpaged result is returned.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Bounds are 1-based: page 3 with size 10 gives indexFrom 21 and indexTo 31. Only
                // the exact lowercase text desc selects descending order.
                int indexFrom = pageSize * (pageIndex - 1) + 1;
                int indexTo = pageSize * pageIndex + 1;

                sqlString = DataBaseHelper.GetPagedQuerySql2(sqlString, sortFields, indexFrom, indexTo, direction == "desc");
            }

            DataTable pagedDt = DataBaseHelper.ExecuteDataTable(sqlString, out errMsg);
            return pagedDt;
        }
        public static string DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            string dateDiff = null;

            // Duration makes the argument order irrelevant. A gap of 1 day, 2 hours, 3 minutes and
            // 4 seconds gives 1天2小时3分钟4秒, with milliseconds dropped and no zero padding.
            TimeSpan ts = DateTime1.Subtract(DateTime2).Duration();
            dateDiff = ts.Days.ToString() + "天"
                  + ts.Hours.ToString() + "小时"
                  + ts.Minutes.ToString() + "分钟"
                  + ts.Seconds.ToString() + "秒";
            return dateDiff;
        }

        /// <summary>
        /// The Unix epoch in UTC; its tick count converts between DateTime ticks and epoch
        /// milliseconds at 10000 ticks per millisecond.
        /// </summary>
        static readonly DateTime UTC_BASE = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        static readonly long UTC_BASE_TICKS = UTC_BASE.Ticks;
        /// <summary>
        /// 北京时间偏移
        /// 因为js的getTime()的值是跟本地时区有关的值
        /// </summary>
        static readonly long TIMEZONE_BEIJING = 28800000;
        /// <summary>
        /// Reads timeStamp as milliseconds since the epoch and adds 28800000 ms (8 hours) before
        /// converting to ticks. The result has Kind Unspecified and holds UTC+8 wall time, so 0
        /// becomes 1970-01-01 08:00:00. Non-numeric text throws from Convert.ToInt64.
        /// </summary>
        public static DateTime ConvertIntDateTime(string timeStamp)
        {
            long t = Convert.ToInt64(timeStamp);
            return new DateTime((t + TIMEZONE_BEIJING) * 10000 + UTC_BASE_TICKS);
        }

        /// <summary>
        /// Converts to UTC using the host's local zone rather than the fixed offset above, then
        /// returns whole milliseconds since the epoch. Values of Unspecified kind are treated as
        /// local.
        /// </summary>
        public static long ConvertDateTimeInt(DateTime time)
        {
            return (time.ToUniversalTime().Ticks - UTC_BASE_TICKS) / 10000;
        }

        /// <summary>
        /// Current local time in the same layout that ToDateString produces.
        /// </summary>
        public static string GetNowTime()
        {
            string NowTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return NowTime;
        }

        /// <summary>
        ///   获取客户端Ip地址
        /// </summary>
        /// <returns>客户端Ip地址</returns>
        public static string GetClientIP()
        {
            string ip = "";
            try
            {
                // The X-Forwarded-For header is returned verbatim, so a header listing several
                // comma-separated addresses comes back whole. The IPv6 loopback text is skipped in
                // favour of the transport address.
                ip  = System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.Headers.Get("X-Forwarded-For");
                if (!string.IsNullOrEmpty(ip) && ip != "0:0:0:0:0:0:0:1") return ip;

                // Falls back to the remote endpoint of the current WCF message. Any exception,
                // such as having no current context, is swallowed, and whatever was gathered so
                // far is returned, possibly an empty string.
                var endpoint = OperationContext.Current;
                var requestProperty = endpoint.IncomingMessageProperties;
                var remoteEndpoint = requestProperty[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                ip = remoteEndpoint.Address;
            }
            catch
            {
            }
            return ip;
        }
        /// <summary>
        /// 工作天知计算
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static int CalcWorkDays(string dateFrom, string dateTo)
        {
            //开始时间
            DateTime datFrom = Convert.ToDateTime(dateFrom);//获取传入的第一个时间参数
            //结束时间
            DateTime datTo = Convert.ToDateTime(dateTo);//获取传入的第二个时间参数
            //时间差
            TimeSpan ts = datTo - datFrom;
            //相隔天数
            int days = Convert.ToInt32(ts.TotalDays) + 1;
            //求余数
            int remainder = days % 7;
            //商
            int result = days / 7;
            //实际天数
            int workDayCount = 0;
            // Both dates count, so Monday to the following Sunday gives days 7. Each whole week
            // holds exactly two weekend days, so result * 2 is removed, e.g. 7 - 2 = 5. Only
            // Saturdays and Sundays are excluded, and text that is not a date throws from
            // Convert.ToDateTime.
            if (remainder == 0)
            {
                workDayCount = days - result * 2;
            }
            //求余数后，余数不为0
            else
            {
                // Maps the start day to 1 for Monday through 7 for Sunday, because DayOfWeek
                // numbers Sunday as 0.
                int firstDayOfWeek = 0;
                int lastDayOfWeek = 0;
                switch (datFrom.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        firstDayOfWeek = 1;
                        break;
                    case DayOfWeek.Tuesday:
                        firstDayOfWeek = 2;
                        break;
                    case DayOfWeek.Wednesday:
                        firstDayOfWeek = 3;
                        break;
                    case DayOfWeek.Thursday:
                        firstDayOfWeek = 4;
                        break;
                    case DayOfWeek.Friday:
                        firstDayOfWeek = 5;
                        break;
                    case DayOfWeek.Saturday:
                        firstDayOfWeek = 6;
                        break;
                    case DayOfWeek.Sunday:
                        firstDayOfWeek = 7;
                        break;
                }

                //求周末天数
                if ((firstDayOfWeek == 6 && remainder >= 2) || (firstDayOfWeek == 5 && remainder >= 3)
                    || (firstDayOfWeek == 4 && remainder >= 4) || (firstDayOfWeek == 3 && remainder >= 5) || (firstDayOfWeek == 2 && remainder >= 6)
                    || (firstDayOfWeek == 1 && remainder >= 7))
                {
                    // Reached when the leftover days, counted from the start weekday, cover both
                    // Saturday and Sunday. A Friday start with remainder 3 covers Fri, Sat and
                    // Sun.
                    lastDayOfWeek = 2;
                }
                if ((firstDayOfWeek == 6 && remainder == 1) || (firstDayOfWeek == 7 && remainder >= 1) || (firstDayOfWeek == 5 && remainder == 2)
                    || (firstDayOfWeek == 4 && remainder == 3) || (firstDayOfWeek == 3 && remainder == 4) || (firstDayOfWeek == 2 && remainder == 5)
                    || (firstDayOfWeek == 1 && remainder == 6))
                {
                    // Reached when the leftovers hold exactly one weekend day: they end on a
                    // Saturday, e.g. a Wednesday start with remainder 4, or they start on a
                    // Sunday. The conditions here never overlap those of the block above.
                    lastDayOfWeek = 1;
                }

                //实际工作天数等于   天数-周末天数；
                workDayCount = days - result * 2 - lastDayOfWeek;
            }

            // A Wednesday start spanning 10 days gives result 1 and remainder 3 (Wed to Fri, no
            // weekend), so 10 - 2 - 0 = 8.
            return workDayCount;
        }

        public static DateTime GetFirstDayOfMonth(DateTime dt)
        {
            // Steps back Day - 1 days to the 1st (the 17th moves back 16 days), then drops the
            // time of day; the constructor resets Kind to Unspecified.
            DateTime s = dt.AddDays(1 - dt.Day);
            return new DateTime(s.Year, s.Month, s.Day, 0, 0, 0);
        }


        public static DateTime GetLastDayOfMonth(DateTime dt)
        {
            // The 1st of the next month minus one day handles every month length, leap Februaries
            // included; the time is then set to 23:59:59.
            DateTime s = GetFirstDayOfMonth(dt).AddMonths(1).AddDays(-1);
            return new DateTime(s.Year, s.Month, s.Day, 23, 59, 59);
        }

        public static DateTime GetFirstDayOfWeek(DateTime dt)
        {
            // Weeks start on Monday. Sunday counts as 7 and other days use their DayOfWeek number,
            // so a Wednesday (3) moves back 2 days and a Sunday moves back 6.
            DateTime s = dt.AddDays(1 - (dt.DayOfWeek == DayOfWeek.Sunday ? 7 : Convert.ToInt32(dt.DayOfWeek.ToString("d"))));
            return new DateTime(s.Year, s.Month, s.Day, 0, 0, 0);
        }


        public static DateTime GetLastDayOfWeek(DateTime dt)
        {
            // Monday at 00:00:00 plus six days gives that week's Sunday, stamped 23:59:59.
            DateTime s = GetFirstDayOfWeek(dt);
            DateTime e = s.AddDays(6);
            return new DateTime(e.Year, e.Month, e.Day, 23, 59, 59);
        }
        public static int GetMonthSpan(DateTime st, DateTime et)
        {
            int yearSpan = et.Year - st.Year;

            // Counts calendar-month boundaries and ignores the day of month; Abs makes the order
            // irrelevant. The last day of one month to the first of the next gives 1, and two days
            // in the same month give 0.
            int monthCount = Math.Abs(yearSpan * 12 + et.Month - st.Month);

            return monthCount;
        }
        public static int GetMonthSpan(string st, string et)
        {
            // Both strings are parsed with the current culture; text that is not a date throws
            // FormatException.
            DateTime startTime = DateTime.Parse(st);
            DateTime endTime = DateTime.Parse(et);

            return GetMonthSpan(startTime, endTime);
        }
        /// <summary>
        /// 检查sql字符串是否安全（不含危险关键字及聚合函数）
        /// </summary>
        /// <param name="Str"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static bool ProcessSqlStr(string Str, string pattern="")
        {
            if (string.IsNullOrWhiteSpace(Str))
            {
                // Blank input is accepted.
                return true;
            }
            if (string.IsNullOrWhiteSpace(pattern))
            {
                // Without a caller pattern, this default matches comment openers and a fixed list
                // of whole-word SQL keywords.
                pattern = @"(?:--)|(?:(/\*))|(\b(select|update|delete|insert|trancate|into|exec|into|drop|execute|ascii|left|load_file|union|sleep|substring)\b)";
            }

            string processedStr = Str.ToLower();

            // A match is detected by comparing the text before and after deleting matches. A
            // caller pattern replaces the keyword list, but the aggregate check below still
            // applies.
            string newStr = Regex.Replace(processedStr, pattern, "", RegexOptions.IgnoreCase);
            if (processedStr != newStr)
            {
                return false;
            }
            // Lower-casing first makes these literal checks case-insensitive, so SUM( is rejected
            // as well.
            if (processedStr.IndexOf("sum(") > -1
                || processedStr.IndexOf("count(") > -1
                || processedStr.IndexOf("avg(") > -1
                || processedStr.IndexOf("max(") > -1
                || processedStr.IndexOf("min(") > -1
                || processedStr.IndexOf("len(") > -1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool IsEmpty(DataTable dataTable)
        {
            // True for a null table or for one with no rows.
            return (dataTable == null || dataTable.Rows == null || dataTable.Rows.Count == 0) ? true : false;
        }
    }
}
