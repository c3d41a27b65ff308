/*
 * Builds a per-patroller summary for one day, covering task areas, reached facilities and reported
 * events, and exports it as a workbook. FetchPatrollist reads the tasks that overlap the day and
 * pairs their UserIDs and UserNames lists into one PatrolInfo per name, appending each task's area
 * counts. For each person it then queries the reached points by layer word and the event tables by
 * reporter name. ExportPatrollistReportV1 calls FetchPatrollist and lays its items out in column
 * order for ExportOper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// The patrollers' day list (巡查员清单), written from PatrolInfo's members and the tables the patrol keeps them in: per
    /// patroller of the station (none: all) who had tasks that day, his tasks' areas reached and fed back (CIV_PATROL_TASK),
    /// the valves and pressure regulators he reached (his points of those layers), the hidden dangers and third-party
    /// works he reported and his reports' counts by kind (the event tables 事件隐患上报表, 第三方施工事件表, 事件故障上报表,
    /// 事件险情上报表, 其他事件上报表). No table holds protection schemes: they stay empty.
    /// </summary>
    public partial class MyPlan
    {
        public static ResultsEx<PatrolInfo> FetchPatrollist(string station, string userName, string dateFrom)
        {
            ResultsEx<PatrolInfo> result = new ResultsEx<PatrolInfo>();
            DateTime day;
            if (!DateTime.TryParse(dateFrom, out day))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "日期格式有误";
                return result;
            }
            // The time of day is dropped, so every window below runs from this midnight to the
            // next.
            day = day.Date;
            string err;
            // A task counts when its span overlaps the day: it starts before the next midnight and
            // ends at or after this one. A task whose IsExist is null counts as existing.
            string sql = @"select t.ID, t.UserIDs, t.UserNames, t.ArriveSum, t.FeedbackSum, t.TotalSum, t.TotalFBSum, t.Station, a.Name as AreaName from CIV_PATROL_TASK t
                           left join CIV_PATROL_AREA a on t.AreaID = a.ID where (t.IsExist = 1 or t.IsExist is null) and t.StartTime < @next and t.EndTime >= @day";
            List<DbParam> pars = new List<DbParam> { DbParam.New("day", day), DbParam.New("next", day.AddDays(1)) };
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station is matched as a substring of t.Station.
                sql += " and t.Station like @station";
                pars.Add(DbParam.New("station", "%" + station + "%"));
            }
            DataTable tasks = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by t.ID", out err, pars);
            if (tasks == null)
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "查询失败:" + err;
                return result;
            }
            // Entries are keyed by user name, so a patroller in several tasks becomes one entry.
            // His ID is the one paired with his name in the first such task by task ID.
            Dictionary<string, PatrolInfo> people = new Dictionary<string, PatrolInfo>();
            foreach (DataRow task in tasks.Rows)
            {
                // UserIDs and UserNames are parallel comma lists. Edge commas are trimmed and
                // pairing runs to the shorter list, e.g. ",1,2," with ",A,B," gives 1–A and 2–B.
                string[] ids = DBTool.ToString(task["UserIDs"]).Trim(',').Split(',');
                string[] names = DBTool.ToString(task["UserNames"]).Trim(',').Split(',');
                for (int i = 0; i < ids.Length && i < names.Length; i++)
                {
                    // Blank names are skipped, and a given userName keeps only exact matches.
                    if (string.IsNullOrWhiteSpace(names[i]) || !string.IsNullOrWhiteSpace(userName) && names[i] != userName)
                        continue;
                    PatrolInfo info;
                    if (!people.TryGetValue(names[i], out info))
                    {
                        info = new PatrolInfo { ID = ids[i], UserName = names[i], PatrolDate = day.ToString("yyyy-MM-dd") };
                        people[names[i]] = info;
                    }
                    info.WorkID = Join(info.WorkID, DBTool.ToString(task["ID"]));
                    // Each task adds "area(arrived/total)": a task in area A with ArriveSum 3 and
                    // TotalSum 5 adds "A(3/5)". The feedback list does the same with FeedbackSum
                    // and TotalFBSum.
                    info.ArriveRegionList = Join(info.ArriveRegionList, DBTool.ToString(task["AreaName"]) + "(" + DBTool.ToInt(task["ArriveSum"]) + "/" + DBTool.ToInt(task["TotalSum"]) + ")");
                    info.FeedbackRegionList = Join(info.FeedbackRegionList, DBTool.ToString(task["AreaName"]) + "(" + DBTool.ToInt(task["FeedbackSum"]) + "/" + DBTool.ToInt(task["TotalFBSum"]) + ")");
                }
            }
            foreach (PatrolInfo info in people.Values)
            {
                // Valves and pressure regulators are found by the layer words 阀门 and 调压 among the
                // points this patroller's ID arrived at that day.
                info.ValveList = ReachedPoints(info.ID, day, "阀门");
                info.EquipmentList = ReachedPoints(info.ID, day, "调压");
                // The event codes are joined with commas, and each count is the length of the list
                // from the same table's query.
                info.HiddenDangerDetail = string.Join(",", Reported("事件隐患上报表", info.UserName, day));
                info.ArriveConstructionDetail = string.Join(",", Reported("第三方施工事件表", info.UserName, day));
                info.ThirdPartyReportNum = Reported("第三方施工事件表", info.UserName, day).Count.ToString();
                info.HiddenDangerReportNum = Reported("事件隐患上报表", info.UserName, day).Count.ToString();
                info.FaultReportNum = Reported("事件故障上报表", info.UserName, day).Count.ToString();
                info.DangerousReportNum = Reported("事件险情上报表", info.UserName, day).Count.ToString();
                info.OtherNum = Reported("其他事件上报表", info.UserName, day).Count.ToString();
                info.ProtectionSchemeNum = "0";
                result.getMe.Add(info);
            }
            result.totalRcdNum = result.getMe.Count;
            return result;
        }

        static string Join(string list, string item)
        {
            // Appends with a comma, writing the first item without one; a null or empty list
            // starts fresh.
            return string.IsNullOrEmpty(list) ? item : list + "," + item;
        }

        /// <summary>The GIS codes of the points of that layer (its name holding the word) the patroller reached that day.</summary>
        static string ReachedPoints(string userID, DateTime day, string layerWord)
        {
            string err;
            // ArriveMan is compared with the ID as an integer, and the layer word may match either
            // LayerName or GisLayer. A failed query yields an empty text.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select distinct FieldValue from CIV_PATROL_TASK_POINT where ArriveMan = @user and ArriveTime >= @day and ArriveTime < @next and (LayerName like @layer or GisLayer like @layer)", out err,
                DbParam.New("user", DBTool.ToInt(userID)), DbParam.New("day", day), DbParam.New("next", day.AddDays(1)), DbParam.New("layer", "%" + layerWord + "%"));
            return dt == null ? "" : string.Join(",", dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["FieldValue"])));
        }

        /// <summary>The event codes the patroller reported that day in an event table.</summary>
        static List<string> Reported(string table, string userName, DateTime day)
        {
            string err;
            // The table name is concatenated into the SQL and comes from the fixed names in
            // FetchPatrollist. Reporters are matched by name, not by ID.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 事件编号 from " + table + " where 上报人名称 = @name and 上报时间 >= @day and 上报时间 < @next order by 上报时间", out err,
                DbParam.New("name", userName), DbParam.New("day", day), DbParam.New("next", day.AddDays(1)));
            return dt == null ? new List<string>() : dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["事件编号"])).ToList();
        }

        /// <summary>The day list in a workbook: answers its address.</summary>
        public static ResultsEx<string> ExportPatrollistReportV1(string station, string userName, string dateFrom)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            ResultsEx<PatrolInfo> list = FetchPatrollist(station, userName, dateFrom);
            // Any status other than "0000" is passed through unchanged, and nothing is exported.
            if (list.say.statusCode != "0000")
            {
                result.say = list.say;
                return result;
            }
            DataTable table = new DataTable();
            // The headings and the row values below are in the same order, with 防护方案数
            // (ProtectionSchemeNum) before 其他数量 (OtherNum) in both.
            foreach (string column in new[] { "巡检日期", "巡查员", "任务", "到位情况", "反馈情况", "阀门情况", "工业调压装置", "隐患情况", "第三方施工", "第三方报告数", "隐患报告数", "故障数", "险情数", "防护方案数", "其他数量" })
                table.Columns.Add(column);
            foreach (PatrolInfo p in list.getMe)
                table.Rows.Add(p.PatrolDate, p.UserName, p.WorkID, p.ArriveRegionList, p.FeedbackRegionList, p.ValveList, p.EquipmentList, p.HiddenDangerDetail, p.ArriveConstructionDetail,
                    p.ThirdPartyReportNum, p.HiddenDangerReportNum, p.FaultReportNum, p.DangerousReportNum, p.ProtectionSchemeNum, p.OtherNum);
            string statusCode, errMsg;
            // The status and message come from Export2Excel; the address is added only when it is
            // not empty.
            string url = ExportOper.Export2Excel(table, "巡查员清单", out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            if (!string.IsNullOrEmpty(url))
                result.getMe.Add(url);
            return result;
        }
    }
}
