using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;

namespace MapgisCity.PatrolStatistic
{
    /// <summary>
    /// The patrol men's statistics between two times (001's statistics handler), written from its calls: each a table of
    /// USERID, NAME and DATA (ARRIVE/ARRIVESUM, FEEDBACK/FEEDBACKSUM) for the users given (comma-separated), from their daily
    /// distances and times online (315's PATROLSTATISTICS: metres, seconds), their trace (PATROLHISTORY: ISOVER when out
    /// of their area), their events (EVENTINFO) and their tasks (PATROL_TASKUNIT: points arrived at, feedback given).
    /// </summary>
    public class PatrolStatisticDb
    {
        private static DataSet Sum(string select, string userIDs, string start, string end, ref string code, ref string message)
        {
            List<DbPara> paras = new List<DbPara> { DbPara.New("start", start ?? ""), DbPara.New("end", end ?? "") };
            string[] users = (userIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (users.Length == 0)
            {
                code = "3001";
                message = "用户ID不能为空";
                return null;
            }
            paras.AddRange(users.Select((u, i) => DbPara.New("u" + i, u.Trim())));
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(select, string.Join(",", users.Select((u, i) => "@u" + i))), paras.ToArray());
            if (dt == null)
            {
                code = "1004";
                message = "查询统计数据失败";
                return null;
            }
            // Each row's user by name too (NAME), as the chart labels its values.
            DataTable names = DataBaseHelper.ExecuteDataTable(string.Format("select 用户ID, 名称 from FLOW_USERS where 用户ID in ({0})", string.Join(",", users.Select((u, i) => "@u" + i))), paras.ToArray());
            dt.Columns.Add("NAME", typeof(string));
            foreach (DataRow row in dt.Rows)
            {
                DataRow user = names == null ? null : names.AsEnumerable().FirstOrDefault(n => Convert.ToString(n["用户ID"]) == Convert.ToString(row["USERID"]));
                row["NAME"] = user == null ? "" : Convert.ToString(user["名称"]);
            }
            code = "0000";
            message = "";
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        private const string Daily = "select 用户编号 as USERID, sum({1}) as DATA from PATROLSTATISTICS where 用户编号 in ({0}) and 在线日期 >= substring(@start, 1, 10) and 在线日期 <= substring(@end, 1, 10) group by 用户编号";

        private static DataSet Daily1(string column, string userIDs, string start, string end, ref string code, ref string message)
        {
            return Sum(Daily.Replace("{1}", column), userIDs, start, end, ref code, ref message);
        }

        public DataSet GetRealMilData(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Daily1("有效里程", userIDs, start, end, ref code, ref message);
        }

        public DataSet GetMilData(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Daily1("在线里程", userIDs, start, end, ref code, ref message);
        }

        public DataSet GetRealTimeLenData(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Daily1("有效时长", userIDs, start, end, ref code, ref message);
        }

        public DataSet GetTimeLenData(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Daily1("在线时长", userIDs, start, end, ref code, ref message);
        }

        /// <summary>How often each went out of his area (the trace's points marked ISOVER).</summary>
        public DataSet GetRangeOutTimes(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Sum("select PATROLERID as USERID, count(*) as DATA from PATROLHISTORY where PATROLERID in ({0}) and ISOVER = 1 and PATROLTIME >= @start and PATROLTIME <= @end group by PATROLERID",
                userIDs, start, end, ref code, ref message);
        }

        public DataSet GetEventNumData(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Sum("select REPORTERID as USERID, count(*) as DATA from EVENTINFO where REPORTERID in ({0}) and REPORT_Time >= @start and REPORT_Time <= @end group by REPORTERID",
                userIDs, start, end, ref code, ref message);
        }

        /// <summary>The points of their tasks in the times arrived at, of all.</summary>
        public DataSet GetArriveData(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Sum("select USERID, sum(ARRIVENUM) as ARRIVE, sum(POINTNUM) as ARRIVESUM from PATROL_TASKUNIT where USERID in ({0}) and TASKSTART >= @start and TASKEND <= @end group by USERID",
                userIDs, start, end, ref code, ref message);
        }

        /// <summary>The feedback of their tasks in the times given, of all asked for.</summary>
        public DataSet GetFeedbackData(string userIDs, string start, string end, ref string code, ref string message)
        {
            return Sum("select USERID, sum(FEEDBACKNUM) as FEEDBACK, sum(FEEDBACKSUM) as FEEDBACKSUM from PATROL_TASKUNIT where USERID in ({0}) and TASKSTART >= @start and TASKEND <= @end group by USERID",
                userIDs, start, end, ref code, ref message);
        }

        /// <summary>The table as a workbook among the files to download: its URL path.</summary>
        public string Export2Excel(DataTable table, string name)
        {
            string code, error;
            return Robot.ExportOper.Export2Excel(table, name, out code, out error);
        }
    }
}
