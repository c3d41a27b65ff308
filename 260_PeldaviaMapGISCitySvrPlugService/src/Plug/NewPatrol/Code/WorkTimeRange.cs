/*
 * Loads work time periods once from the WORKTIMESET table into one shared, lazily created
 * instance, then answers whether a given moment falls inside any of them. GetInstance creates the
 * instance under a static lock on its first call. The constructor runs init to read every row.
 * IsInWorkTime then compares the moment's hour and minute against the loaded ranges. The ranges
 * are read only once, so later changes to the table are not seen by this instance.
 */
using System;
using System.Collections.Generic;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.Data;

namespace Plug.NewPatrol.Code
{
    /// <summary>
    /// 工作时段判断类
    /// </summary>
    public class WorkTimeRange
    {
        private static WorkTimeRange INSTANCE;
        private static readonly object instanceLock = new object();
        /// <summary>
        /// Each pair holds a start and an end as HHMM integers; for example, "08:30" becomes 830.
        /// </summary>
        private List<KeyValuePair<int, int>> workTimes;

        private WorkTimeRange()
        {
            lock (this)
            {
                if (INSTANCE == null)
                {
                    this.init();
                }
            }
        }

        private void init()
        {
            this.workTimes = new List<KeyValuePair<int, int>>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select TIMESTART, TIMEEND FROM WORKTIMESET");
            if (dt != null && dt.Rows.Count > 0)
            {
                string strStart;
                string strEnd;
                KeyValuePair<int, int> kvp;
                foreach (DataRow row in dt.Rows)
                {
                    // Removing the colons turns a time like "17:45" into "1745", so it can be
                    // compared as a number.
                    strStart = DBTool.ToString(row["TIMESTART"]).Replace(":", "");
                    strEnd = DBTool.ToString(row["TIMEEND"]).Replace(":", "");
                    // A row missing either bound is skipped rather than stored.
                    if (string.IsNullOrWhiteSpace(strStart) || string.IsNullOrWhiteSpace(strEnd))
                    {
                        continue;
                    }
                    kvp = new KeyValuePair<int, int>(DBTool.ToInt(strStart), DBTool.ToInt(strEnd));
                    this.workTimes.Add(kvp);
                }
            }
        }

        /// <summary>
        /// 获取当前实例对象
        /// </summary>
        /// <returns></returns>
        public static WorkTimeRange GetInstance()
        {
            lock (instanceLock)
            {
                if (INSTANCE == null)
                {
                    INSTANCE = new WorkTimeRange();
                }
                return INSTANCE;
            }
        }

        public bool IsInWorkTime(DateTime dateTime)
        {
            // Any date before the year 2000 is treated as outside work time.
            if (dateTime.Year < 2000)
            {
                return false;
            }
            // With no configured ranges, every time counts as work time.
            if (this.workTimes.Count == 0)
            {
                return true;
            }
            // For example, 9:05 gives 905, which matches an 830–1745 range because both bounds are
            // inclusive.
            int nDateTime = dateTime.Hour * 100 + dateTime.Minute;
            foreach (KeyValuePair<int, int> item in this.workTimes)
            {
                if (nDateTime >= item.Key && nDateTime <= item.Value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
