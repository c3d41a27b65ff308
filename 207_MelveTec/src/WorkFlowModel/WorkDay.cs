/*
 * Provides working-time arithmetic over a calendar read from the database. The calendar has two
 * parts: a sorted array of holiday dates, and six time-of-day boundaries that split a working day
 * into three spans. Both are static, loaded lazily by FillData and GetWorkTimePoint, shared by
 * every instance and guarded by one lock object. RefreshHolidayCache clears them after
 * SetDateToHoliday or DeleteDateFromHoliday change the table. Holidays are found by binary search
 * on year*10000+month*100+day integers. GetWorkHours counts working hours between two instants,
 * while AddWorkDaysTo and AddWorkHoursTo move an instant forward, skipping holidays and the gaps
 * between spans.
 */
using System;
using System.Data;
using ZalraVia.QuickDataBase;
using ZalraVia.Commons.Lang;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.Commons;

namespace MelveTec.WorkFlowModel
{
    /// <summary>
    /// 供供工作日历用的辅助类
    /// </summary>
    public class WorkDay : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Holiday dates encoded as year*10000+month*100+day, so numeric order matches calendar
        /// order. The query's ORDER BY leaves the array ascending, which both binary searches
        /// depend on. Null means not yet loaded.
        /// </summary>
        static private int[] g_Holidays = null;
        /// <summary>
        /// Six boundaries in order: start and end of the first span, then the second, then the
        /// third. Null means not loaded, or rejected by the check in GetWorkTimePoint.
        /// </summary>
        static private TimeSpan[] WorkTime = null;
        static private double m_dHoursOneDay;
        static private object m_LockObj = new object();
        private IDataBaseHandler m_handler;


        /// <summary>
        /// Only the handler belongs to the instance. Calendar data loaded through it goes into
        /// static fields and is seen by every instance, including ones created with another
        /// handler.
        /// </summary>
        public WorkDay(IDataBaseHandler handler)
        {
            m_handler = handler;
        }


        /// <summary>
        /// 使用数据库填充节假日信息
        /// </summary>
        private void FillData()
        {
            // The check outside the lock lets calls after loading return without locking. Threads
            // that both see null each run the query. The array is filled in a local and assigned
            // last, so other readers never see it half filled.
            if (g_Holidays != null)
                return;
            lock (m_LockObj)
            {

                string strSql = "select  Daydate from FLOW_HOLIDAY where daytype='3' order by DayDate";
                DataSet ds = m_handler.ExecuteQuery(strSql);

                // Fewer than 100 type-3 rows is treated as an uninitialised table and throws.
                // IsHoliday repeats the same threshold.
                if (ds == null || ds.Tables[0].Rows.Count < 100)
                {
                    throw new ApplicationException("请初始化节假日表");
                }
                int[] holidays = new int[ds.Tables[0].Rows.Count];
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // The cast needs a non-null DateTime value. The encoding drops the time of
                    // day.
                    DateTime dt = (DateTime)ds.Tables[0].Rows[i][0];
                    int n = dt.Year * 10000 + dt.Month * 100 + dt.Day;
                    holidays[i] = n;
                }
                g_Holidays = holidays;
            }
        }
        /// <summary>
        /// Clears both caches under the lock, then reloads holidays at once. The work times reload
        /// on their next use.
        /// </summary>
        public void RefreshHolidayCache()
        {
            lock (m_LockObj)
            {
                WorkTime = null;
                g_Holidays = null;
            }
            FillData();
        }
        /// <summary>
        /// Sums the three spans in hours and recomputes the total on each call. Example: boundaries
        /// 8:00, 12:00, 13:00, 17:00, 0:00, 0:00 give 4 + 4 + 0 = 8.
        /// </summary>
        public double GetDefaultWorkHoursOneDay()
        {
            GetWorkTimePoint();
            m_dHoursOneDay =
                ((WorkTime[5] - WorkTime[4]).TotalSeconds
                + (WorkTime[3] - WorkTime[2]).TotalSeconds
                + (WorkTime[1] - WorkTime[0]).TotalSeconds) / 3600;

            return m_dHoursOneDay;
        }

        /// <summary>
        /// 从数据库取得工作时间点
        /// </summary>
        private void GetWorkTimePoint()
        {
            //读数据库
            if (WorkTime == null)
            {
                lock (m_LockObj)
                {
                    // Only the first row with ISDEFAULTTIME = '1' is read. Each column is cast to
                    // DateTime and only its time of day is kept.
                    string sql = "SELECT WORKTIME_MOR_FROM, WORKTIME_MOR_TO, WORKTIME_AFT_FROM, WORKTIME_AFT_TO, WORKTIME_EVE_FROM, WORKTIME_EVE_TO FROM FLOW_HOLIDAY WHERE (ISDEFAULTTIME = '1')";
                    DataSet ds = m_handler.ExecuteQuery(sql);
                    WorkTime = new TimeSpan[6] 
                    {
                        ((DateTime)ds.Tables[0].Rows[0][0]).TimeOfDay,
                        ((DateTime)ds.Tables[0].Rows[0][1]).TimeOfDay,
                        ((DateTime)ds.Tables[0].Rows[0][2]).TimeOfDay,
                        ((DateTime)ds.Tables[0].Rows[0][3]).TimeOfDay,
                        ((DateTime)ds.Tables[0].Rows[0][4]).TimeOfDay,
                        ((DateTime)ds.Tables[0].Rows[0][5]).TimeOfDay 
                    };

                    // The boundaries are accepted only if they never decrease from first to sixth.
                    // The exception is that the third span may be 0:00 to 0:00, which counts as
                    // empty. On rejection the array is reset to null, so the next call reads the
                    // table again.
                    if (!(WorkTime[5] >= WorkTime[4] && WorkTime[4] >= WorkTime[3] || (WorkTime[5] == new TimeSpan() && WorkTime[4] == new TimeSpan())) || !(WorkTime[3] >= WorkTime[2] && WorkTime[2] >= WorkTime[1]) || !(WorkTime[1] >= WorkTime[0]))
                    {
                        WorkTime = null;
                        throw new ApplicationException("默认工作时间设置不正确");
                    }
                }
            }
        }


        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="dt">yyyy-mm-dd hh:mm:ss</param>
        /// <returns></returns>
        public string DataTimeFormat2(DateTime dt)
        {
            // Parts are written without zero padding, so values below 10 take one digit.
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// 转换工作小时数为以天为单位
        /// </summary>
        /// <param name="dHours"> 工作小时数</param>
        /// <returns>转换为以天为单位</returns>
        public double WorkHoursToWorkDays(double dHours)
        {
            // Divides by the daily total; 12 hours with an 8-hour day gives 1.5.
            return dHours / GetDefaultWorkHoursOneDay();
        }

        /// <summary>
        /// 转换以工作天表示的工作日转换为工长小时数
        /// </summary>
        /// <param name="dDays"></param>
        /// <returns></returns>
        public double WorkdaysToWorkHours(double dDays)
        {
            return dDays * GetDefaultWorkHoursOneDay();
        }

        /// <summary>
        /// 查找位置
        /// </summary>
        /// <param name="dt">时间相对的日期</param>
        /// <returns>返回大于等于日期的假日表位置</returns>
        private int FindPosInHoliday(DateTime dt)
        {
            FillData();
            // The result is the index of the first holiday later than dt's date, which equals the
            // number of holidays on or before that date. GetWorkHours subtracts two such counts.
            int n = dt.Year * 10000 + dt.Month * 100 + dt.Day;
            return this.FindPosInArray(0, g_Holidays.Length - 1, n);
        }
        /// <summary>
        /// 再nb , ne 中查找nVal位置
        /// nb 与ne越来越近，最多需要 array.length/2 就定位
        /// </summary>
        /// <param name="nb"></param>
        /// <param name="nE"></param>
        /// <param name="nVal"></param>
        /// <returns></returns>
        private int FindPosInArray(int nb, int nE, int nVal)
        {
            // Traced with [10,20,30,40] and nVal 25: neither end decides, mid 1 holds 20, so
            // search (1,3); mid 2 holds 30, so search (1,2); the slots are adjacent, so return 2.
            // That is the count of entries not above 25. With at least 100 entries loaded, each
            // recursive call keeps nb below nE, so this throw is not reached from
            // FindPosInHoliday.
            if (nb > nE)
            {
                throw new ApplicationException("数组不对");
            }
            if (g_Holidays[nb] > nVal)
                return nb;
            else if (g_Holidays[nE] <= nVal)
                return nE + 1;

            int mid;
            mid = (nb + nE) / 2;
            if (g_Holidays[mid] == nVal)
                return mid + 1;

            if (nb + 1 == nE)
                return nE;
            if (g_Holidays[mid] > nVal)
                return FindPosInArray(nb, mid, nVal);
            else
                return FindPosInArray(mid, nE, nVal);
        }
        /// <summary>
        /// 判断dt是否在节假日中
        /// </summary>
        /// <param name="dt">要判断的时间</param>
        /// <returns></returns>
        public bool IsHoliday(DateTime dt)
        {
            FillData();
            int n = dt.Year * 10000 + dt.Month * 100 + dt.Day;
            int nCout = g_Holidays.Length;
            if (nCout < 100)
            {
                throw new ApplicationException("节假日表没有初始化");
            }
            return this.FindInHolidays(0, nCout - 1, n);
        }
        /// <summary>
        /// 在hols中从nb到ne 范围， 查找nVal如果有则返回true
        /// </summary>
        /// <param name="nb"></param>
        /// <param name="nE"></param>
        /// <param name="nVal"></param>
        /// <returns></returns>
        private bool FindInHolidays(int nb, int nE, int nVal)
        {
            // Uses the same halving as FindPosInArray but tests for equality at both inclusive
            // ends. Once the range shrinks to two adjacent slots and neither matches, the value is
            // absent.
            if (nb > nE)  /// 数据错
            {
                throw new ApplicationException("数组不对");
            }
            if (g_Holidays[nb] == nVal)
                return true;
            else if (g_Holidays[nE] == nVal)
                return true;

            int mid;
            mid = (nb + nE) / 2;

            if (nb + 1 == nE)
                return false;
            /// 找中间
            if (g_Holidays[mid] > nVal)
                return FindInHolidays(nb, mid, nVal);
            else
                return FindInHolidays(mid, nE, nVal);
        }
        /// <summary>
        /// 取得时点的时间在当天过去的时间
        /// </summary>
        /// <param name="dt1">时点</param>
        /// <returns>过去小时数</returns>
        public double GetPastWorkHoursInDay(DateTime dt1)
        {
            // Returns working hours from the start of the day up to dt1's time of day; a time
            // inside a gap counts as the end of the span before it. Example with spans 8:00–12:00
            // and 13:00–17:00 and no third span: 7:00 gives 0, 12:30 gives 4, 15:00 gives 6 and
            // 18:00 gives 8.
            TimeSpan t = dt1.TimeOfDay;
            GetWorkTimePoint();
            double tmp = 0;
            if (t < WorkTime[0])
                return 0;

            if (t < WorkTime[1])
            {
                tmp = (t - WorkTime[0]).TotalSeconds;
                return tmp / 3600;
            }
            else if (t < WorkTime[2])
            {
                tmp = (WorkTime[1] - WorkTime[0]).TotalSeconds;
                return tmp / 3600;
            }
            else
            {
                tmp = (WorkTime[1] - WorkTime[0]).TotalSeconds;
                if (t < WorkTime[3])
                {
                    tmp += (t - WorkTime[2]).TotalSeconds;
                    return tmp / 3600;
                }
                else
                {
                    tmp += (WorkTime[3] - WorkTime[2]).TotalSeconds;
                    // When the third span is 0:00 to 0:00, both branches add zero.
                    if (t > WorkTime[4] && t < WorkTime[5])
                    {
                        tmp += (t - WorkTime[4]).TotalSeconds;
                    }
                    else if (t >= WorkTime[5])
                    {
                        tmp += (WorkTime[5] - WorkTime[4]).TotalSeconds;
                    }
                    return tmp / 3600;
                }
            }
        }
        /// <summary>
        /// 向前推移一定工作小时
        /// </summary>
        /// <param name="dsStart">时点</param>
        /// <param name="dHours">工作小时数
        /// 结果没有判断 DateTime.MinVatule ，DateTime.MaxValue</param>
        /// <returns>移动后的时间</returns>
        public DateTime AddWorkHoursTo(DateTime dsStart, double dHours)
        {
            // Whole working days are split off first. Example: 20 hours with an 8-hour day gives
            // nDays 2 and 4 hours remaining, and AddWorkDaysTo moves ahead by those 2 days.
            DateTime dt_tmp = new DateTime(dsStart.Year, dsStart.Month, dsStart.Day, 23, 59, 59, 999);
            double dLeftHours = GetWorkHours(dsStart, dt_tmp);
            int nDays = (int)(dHours / GetDefaultWorkHoursOneDay());
            dHours = dHours - nDays * GetDefaultWorkHoursOneDay();
            DateTime dt = AddWorkDaysTo(dsStart, nDays);
            dt_tmp = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59, 999);
            dLeftHours = GetWorkHours(dt, dt_tmp);
            // If fewer working hours remain in that day than are still needed, the move goes to
            // midnight of the next working day. The hours the current day could still give are
            // subtracted from the remainder.
            if (dLeftHours < dHours)
            {
                dt = AddWorkDaysTo(dt, 1);
                dt = new DateTime(dt.Year, dt.Month, dt.Day);
                dHours -= dLeftHours;
            }

            // A time before the first span moves to the first span's start, and a time in the
            // first gap moves to the second span's start. This way the AddHours below begins
            // inside a span.
            if (dt.TimeOfDay <= WorkTime[0])
            {
                dt = new DateTime(dt.Year, dt.Month, dt.Day);
                dt = dt + WorkTime[0];
            }
            else if (dt.TimeOfDay >= WorkTime[1] && dt.TimeOfDay < WorkTime[2])
            {
                dt = new DateTime(dt.Year, dt.Month, dt.Day) + WorkTime[2];
            }

            DateTime dt1 = dt.AddHours(dHours);

            // AddHours counts wall-clock time, so each time the result passes a span's end, the
            // length of the following gap is added. Example: 11:00 plus 3 hours gives 14:00, which
            // is past 12:00, so the one-hour gap is added and the result is 15:00.
            if (dt.TimeOfDay < WorkTime[1])
            {
                if (dt1.TimeOfDay > WorkTime[1])
                    dt1 += WorkTime[2] - WorkTime[1];
                if (dt1.TimeOfDay > WorkTime[3])
                    dt1 += WorkTime[4] - WorkTime[3];                       
            }
            else if (dt.TimeOfDay < WorkTime[3])
            {
                if (dt1.TimeOfDay > WorkTime[3])
                    dt1 += WorkTime[4] - WorkTime[3];
            }
            return dt1;
        }
        /// <summary>
        /// 向前推移一定工作日期数
        /// </summary>
        /// <param name="dtStart">时点</param>
        /// <param name="nLimitDay">工作日数</param>
        /// <returns></returns>
        public DateTime AddWorkDaysTo(DateTime dtStart, int nLimitDay)
        {
            // A negative count returns the start unchanged. A count of zero only moves a holiday
            // start forward to the next working day.
            if (nLimitDay < 0)
                return dtStart;

            GetWorkTimePoint();
            DateTime dt1;
            dt1 = dtStart;
            // A start on a holiday moves ahead one day at a time, set to the first boundary's
            // time, until it lands on a working day.
            while (true)
            {
                if (IsHoliday(dt1))
                {
                    dt1 = dt1.AddDays(1);
                    dt1 = new DateTime(dt1.Year, dt1.Month, dt1.Day, WorkTime[0].Hours, WorkTime[0].Minutes, WorkTime[0].Seconds);
                }
                else
                    break;
            }
            int nLeft = nLimitDay;
            // Each step adds one calendar day and counts it only when that day is not a holiday.
            // The time of day is kept.
            while (nLeft > 0)
            {
                dt1 = dt1.AddDays(1);
                if (!IsHoliday(dt1))
                    nLeft--;
            }
            return dt1;
        }
        /// <summary>
        /// Converts fractional days to hours and delegates. Example: 1.5 days with an 8-hour day
        /// moves by 12 working hours.
        /// </summary>
        public DateTime AddWorkDaysTo(DateTime dtStart, double dLimitDay)
        {
            return AddWorkHoursTo(dtStart, dLimitDay * GetDefaultWorkHoursOneDay());
        }
        /// <summary>
        /// 把日设置成假日
        /// </summary>
        /// <param name="time">设置为假日的时间</param>
        public void SetDateToHoliday(DateTime time)
        {
            // Looks up an existing row for the date first. A new row is saved only when none
            // exists, and it uses DAYTYPE 3, the value FillData filters on. The cache is refreshed
            // in either case.
            FLOW_HOLIDAY holi = new FLOW_HOLIDAY();
            holi.DAYDATE = DateTimeHelper.GetDate(time);
            DAO4FLOW_HOLIDAY dao1 = new DAO4FLOW_HOLIDAY(holi, m_handler);
            holi = dao1.GetOne();
            if (holi == null)
            {
                holi = new FLOW_HOLIDAY();
                holi.DAYDATE = DateTimeHelper.GetDate(time);
                holi.DAYNAME = "自定义假日";
                holi.DAYTYPE = 3;  /// 自定义假日

                dao1.SetEntity(holi);
                dao1.Save();
            }

            RefreshHolidayCache();
        }

        /// <summary>
        /// 把已经设置成假日的日设置为非假日
        /// </summary>
        /// <param name="time">要设置为非假日的时间</param>
        public void DeleteDateFromHoliday(DateTime time)
        {
            // Removes every row with that date, whatever its type, through a parameterised
            // statement built by the adapter, then reloads the cache.
            string strSql = "Delete from FLOW_HOLIDAY  where DAYDATE = ?";
            ParameterizedSQL sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSql, DateTimeHelper.GetDate(time));
            m_handler.ExecuteNonQuery(sql.SQL, sql.Parameters);
            RefreshHolidayCache();
        }

        /// <summary>
        /// 取得两个时间点中间的工作 时间 
        /// 如果 dtE 比dtS 小，那么都看做当天
        /// </summary>
        /// <param name="dtS">开始时间点</param>
        /// <param name="dtE">终止时间点</param>
        /// <returns>两个时间点中间的工作 时间, （开始时间点 与终止时间点） 小于 0的情况返回值的正负没有意义．</returns>
        public double GetWorkHours(DateTime dtS, DateTime dtE)
        {
            // Each count is the number of holidays on or before that date. A holiday start is
            // moved to the end of its day so none of its hours count. A holiday end is moved to
            // the start of its day, and its own entry is taken out of the count.
            int nSStep = this.FindPosInHoliday(dtS);
            int nEStep = this.FindPosInHoliday(dtE);

            DateTime dtTmpS = dtS;
            DateTime dtTmpE = dtE;
            if (this.IsHoliday(dtS))
            {
                dtTmpS = new DateTime(dtS.Year, dtS.Month, dtS.Day, 23, 59, 59, 999);
            }
            if (this.IsHoliday(dtE))
            {
                dtTmpE = new DateTime(dtE.Year, dtE.Month, dtE.Day);
                nEStep--;
            }

            double dHours = 0;

            // Example with an 8-hour day and no holidays between: from day D 10:00 to D+2 15:00,
            // the truncated 2 days give 16 hours, and the past-hours difference adds 6 - 2 = 4,
            // for 20. If the end's time of day is earlier than the start's, truncation drops a
            // day, so 8 is added back. Example: D 15:00 to D+1 10:00 gives 0 + (2 - 6) + 8 = 4.
            dHours += ((int)(dtTmpE - dtTmpS).TotalDays - (nEStep - nSStep)) * GetDefaultWorkHoursOneDay();
            dHours += this.GetPastWorkHoursInDay(dtTmpE) - this.GetPastWorkHoursInDay(dtTmpS);
            // 时间小于0的情况下会浪费掉部分时间
            if ((dtTmpE.TimeOfDay - dtTmpS.TimeOfDay).TotalSeconds < 0)
                dHours += GetDefaultWorkHoursOneDay();

            return dHours;
        }
        public double GetWorkDays(DateTime dtS, DateTime dtE)
        {
            // Example: 20 hours with an 8-hour day gives 2.5.
            return GetWorkHours(dtS, dtE) / GetDefaultWorkHoursOneDay();
        }
        public string GetHolidayName(DateTime dt)
        {
            FLOW_HOLIDAY holi = new FLOW_HOLIDAY();
            holi.DAYDATE = DateTimeHelper.GetDate(dt);
            DAO4FLOW_HOLIDAY dao1 = new DAO4FLOW_HOLIDAY(holi, m_handler);
            // A null result, DBNull or empty text all give an empty string.
            object objName = dao1.GetOneField("DayName");
            if (objName == null || objName == DBNull.Value || objName.ToString().Length == 0)
                return "";

            return objName.ToString();
        }

        /// <summary>
        /// 工作小时数转换为几天小时分钟秒数
        /// </summary>
        /// <param name="dHour"></param>
        /// <returns></returns>
        public string WorkHours2DayHHMMSS(double dHour, double nHoursPerDay)
        {
            // Splits the hours into whole days of nHoursPerDay, then whole hours, minutes and
            // seconds, truncating each part. Example: 10.75 with 8 per day gives 1 day, 2 hours,
            // 45 minutes, 0 seconds. Each remainder is clamped at zero in case floating-point
            // subtraction dips below it.
            int nDay = (int)(dHour / nHoursPerDay);
            dHour -= nDay * nHoursPerDay;
            if (dHour < 0)
                dHour = 0;
            int nHour;
            nHour = (int)dHour;
            dHour -= nHour;
            if (dHour < 0)
                dHour = 0;
            int nMin = (int)(dHour * 60);
            dHour -= nMin / 60.0;
            if (dHour < 0)
                dHour = 0;
            int nSec = (int)(dHour * 60 * 60);
            return string.Format("{0}天{1}小时{2}分{3}秒", nDay, nHour, nMin, nSec);
        }

        #region IDisposable 成员

        /// <summary>
        /// Does nothing. The static caches outlive the instance and stay shared with other
        /// instances.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }
}
