/*
 * Computes dashboard statistics for third-party construction supervision and pipeline patrol. It
 * builds SQL text over the event, workflow, supervision, grading and side-station tables and runs
 * it through DataBaseHelper. It also pulls patrol task statistics from MyPlan and queries a GIS
 * statistics service for network pipe totals. Every public method takes a start date, an end date
 * and an optional station. Most of them turn the bare dates into whole-day bounds by appending
 * 00:00:00 and 23:59:59, and the SQL paths narrow by station with a LIKE substring match. Results
 * go back as key/value string pairs; the class keeps no state, and GetDayJGInfo and
 * GetJGRateByWeek reuse GetThreeSum for their denominators.
 */
using CityServer.MELREDEX.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using CityServer.Lawer;
using TelnoDex;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using MapGISCitySvr_Patrol_Standard.Module;
using System.Configuration;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9;
using CityServer.MapServer.supportClasses;
namespace CityServer.MELREDEX.DAL
{
    public class OnePictureOper
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. Null is passed through, and concatenating a null string adds
        /// nothing to the SQL.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Counts third-party construction events that are still open (处理中 or 待处理) and whose
        /// deletion flag is null or not 1. The result comes from a single scalar query converted
        /// with DBTool.ToInt.
        /// </summary>
        public int GetThreeSum(string startTime, string endTime, string station)
        {
            string sql = "select count(ID) from 第三方施工事件表 where (事件状态 = '处理中' or 事件状态 = '待处理') and  (是否删除 is null\r\n                            or 是否删除 <> 1) ";
            // The report-time window is applied only when both dates are present. With only one
            // date, or none, the count covers all time.
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                // A bare date such as 2023-05-01 becomes 2023-05-01 00:00:00 to 2023-05-01
                // 23:59:59. Both comparisons are strict, so rows stamped exactly at either bound
                // are excluded.
                startTime += " 00:00:00";
                endTime += " 23:59:59";
                sql = sql + "and 上报时间 > '" + SqlText(startTime) + "' and 上报时间 < '" + SqlText(endTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The clause has no leading space, but the base SQL and the date clause both end
                // in a space or a quote that the parser accepts. The LIKE with % on both sides
                // matches any station name that contains the given text.
                sql = sql + "and 处理站点 like '%" + SqlText(station) + "%'";
            }
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
        }
        /// <summary>
        /// 获取巡查完成率
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public ResultModal GetPatrolFilish(string startTime, string endTime, string station)
        {
            // The list is assigned here rather than appended to, so this method replaces whatever
            // the ResultModal started with.
            ResultModal result = new ResultModal();
            startTime += " 00:00:00";
            endTime += " 23:59:59";
            // Only once-a-day plans (一日一次) are taken from the task statistics for the whole range.
            DataTable dt = MyPlan.TaskStatistical("", "", station, startTime, endTime, "", "一日一次", "", "", "");
            int totalCount = 0;
            int finishCount = 0;
            int arriveCnt = 0;
            int in1Cnt = 0;
            int taskFeedTotalCnt = 0;
            int taskFeedCnt = 0;
            // TaskStatistical can return more than one row per task ID, and only the first row
            // seen for each ID is counted. The Contains lookup is a linear scan over the IDs
            // already seen.
            List<string> allListCheck = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string PipeLenth = dr["TotalLenth"].ToString();//若管线长度为0,则视为未完成巡线;
                if (!allListCheck.Contains(dr["ID"].ToString()))
                {
                    allListCheck.Add(dr["ID"].ToString());
                    // ArriveSum uses "-" or empty for no data, and both are read as 0. A task
                    // whose arrival count is 0 adds nothing to any of the totals.
                    int dd = dr["ArriveSum"].ToString() == "-" || dr["ArriveSum"].ToString() == "" ? 0 : DBTool.ToInt(dr["ArriveSum"]);
                    if (dd > 0)
                    {
                        // in1Cnt and taskFeedTotalCnt get the same TotalSum, so the arrival rate
                        // and the feedback rate share one denominator. Only tasks with at least
                        // one arrival contribute to it.
                        in1Cnt = in1Cnt + DBTool.ToInt(dr["TotalSum"]);
                        taskFeedTotalCnt = taskFeedTotalCnt + DBTool.ToInt(dr["TotalSum"]);
                        arriveCnt = arriveCnt + dd;
                        taskFeedCnt = taskFeedCnt + (dr["FeedbackSum"].ToString() == "-" || dr["FeedbackSum"].ToString() == "" ? 0 : DBTool.ToInt(dr["FeedbackSum"]));
                        // totalCount, the denominator of the completion rate, counts only tasks
                        // that have an arrival and a nonzero planned length in TotalLenth.
                        if (PipeLenth != "0" && !string.IsNullOrWhiteSpace(PipeLenth))
                        {
                            totalCount++;
                            string Lenth = Math.Round(Convert.ToDouble(PipeLenth) / 1000, 2).ToString();
                            // Both lengths are scaled by 1/1000 and rounded to two decimals before
                            // they are divided, and an empty PipeLenth counts as 0. The task is
                            // finished when patrolled over planned is at least 75 percent.
                            // Example: TotalLenth 4000 gives 4, PipeLenth 3100 gives 3.1, and 3.1
                            // / 4 * 100 = 77.5, so the task counts as finished.
                            if (Math.Round(Convert.ToDouble(dr["PipeLenth"].ToString() == "" ? "0" : Math.Round(Convert.ToDouble(dr["PipeLenth"]) / 1000, 2).ToString()) / Convert.ToDouble(Lenth) * 100, 2) >= 75)
                            {
                                finishCount++;
                            }
                        }
                    }
                }
            }
            List<KeyValue> list = new List<KeyValue>();
            // All three rates are percentages rounded to two decimals. With a zero denominator,
            // double division gives NaN or Infinity, and that value is what gets formatted.
            KeyValue k1 = new KeyValue("完成率", Math.Round(Convert.ToDouble(finishCount) / Convert.ToDouble(totalCount) * 100, 2).ToString());
            KeyValue k2 = new KeyValue("到位率", Math.Round(Convert.ToDouble(arriveCnt) / Convert.ToDouble(in1Cnt) * 100, 2).ToString());
            KeyValue k3 = new KeyValue("反馈率", Math.Round(Convert.ToDouble(taskFeedCnt) / Convert.ToDouble(taskFeedTotalCnt) * 100, 2).ToString());
            KeyValue k4 = new KeyValue("到位数", arriveCnt.ToString());
            KeyValue k5 = new KeyValue("反馈数", taskFeedCnt.ToString());
            list.Add(k1);
            list.Add(k2);
            list.Add(k3);
            list.Add(k4);
            list.Add(k5);
            result.list = list;
            return result;
        }
        /// <summary>
        /// 获取巡线管道（中压和低压长度）
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        public ResultModal GetPatrolPip(string startTime, string endTime, string station)
        {
            // The result holds six entries: patrolled medium and low pressure length, their
            // coverage rates and the two total lengths. All lengths are scaled by 1/1000.
            ResultModal result = new ResultModal();
            startTime += " 00:00:00";
            endTime += " 23:59:59";
            // Two statistics runs are made over the same range: every plan type for the
            // low-pressure figures, and only once-a-day plans for the medium figure.
            DataTable dt = MyPlan.TaskStatistical("", "", station, startTime, endTime, "", "", "", "", "");
            DataTable firstDt = MyPlan.TaskStatistical("", "", station, startTime, endTime, "", "一日一次", "", "", "");
            double medium = 0.0;
            double low = 0.0;
            double mediumAll = 0.0;
            double lowAll = 0.0;
            List<string> allListCheck = new List<string>();
            // medium adds PipeLenth once per distinct task ID from the once-a-day rows, whatever
            // each row's FilterName. Values of "-", empty or not above zero are skipped.
            foreach (DataRow dr in firstDt.Rows)
            {
                if (!allListCheck.Contains(dr["ID"].ToString()))
                {
                    allListCheck.Add(dr["ID"].ToString());
                    double dd = dr["PipeLenth"].ToString() == "-" || dr["PipeLenth"].ToString() == "" ? 0 : DBTool.ToDouble(dr["PipeLenth"]);
                    if (dd > 0)
                    {
                        medium += dd;
                    }
                }
            }
            // The low-pressure sums use every row of the all-plans table whose FilterName contains
            // 低压, with no de-duplication by ID. lowAll sums the planned TotalLenth and low sums
            // the patrolled PipeLenth.
            foreach (DataRow dr in dt.Rows)
            {
                string filterName = dr["FilterName"].ToString();
                if (filterName.Contains("低压"))
                {
                    lowAll += DBTool.ToDouble(dr["TotalLenth"]);
                    low += dr["PipeLenth"].ToString() == "-" || dr["PipeLenth"].ToString() == "" ? 0 : DBTool.ToDouble(dr["PipeLenth"]);
                }
            }
            //改为全网管道中压总长度
            //以压力级别 = '中压A' or 压力级别 = '中压B'进行查询
            string mapServerName = "";
            int layerId = 0;
            StatOperClient Oper = null;
            try
            {
                // The medium-pressure total comes from the GIS map service named in the
                // MapServerName app setting, read from its 管段 layer. The server IP and port come
                // from that service's DataSource, and the client IP is passed with the request.
                mapServerName = ConfigurationManager.AppSettings["MapServerName"];
                layerId = ((DataSource)GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName)).GetLayerDetails("管段").id;
                MapServiceInfo serverInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                 Oper = new StatOperClient(((DataSource)serverInfo).GetGISServerIP(), 
                    ((DataSource)serverInfo).GetGISServerPort(),ClientInfo.GetClientIP());
                // The sum of 管长 is taken over segments whose 压力级别 is 中压A or 中压B, grouped by 管径.
                // Each returned feature is one diameter group, and the loop adds the 管长_求和
                // attributes to get the network total.
                var feet= Oper.TotalStat(mapServerName, layerId, null, "", "压力级别 = '中压A' or 压力级别 = '中压B'", "[{\"statisticType\":\"sum\",\"onStatisticField\":\"管长\",\"outStatisticFieldName\":\"管长\"}]", "管径", null);
                if (feet != null)
                {
                    for (int i = 0; i < feet.features.Count; i++)
                    {
                        double lenth = DBTool.ToDouble(feet.features[i].attributes["管长_求和"]);
                        mediumAll += lenth;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in the GIS call sets the total to 1, so the coverage division still
                // has a nonzero denominator. 中压总 then shows Math.Round(1 / 1000, 2), which is 0.
                mediumAll = 1;
            }

            KeyValue k1 = new KeyValue("中压", Math.Round(medium / 1000, 2).ToString());
            KeyValue k2 = new KeyValue("低压", Math.Round(low / 1000, 2).ToString());
            // Coverage is patrolled length over total length times 100, rounded to two decimals.
            // Example: medium 3000 against mediumAll 12000 gives 25.
            KeyValue k3 = new KeyValue("中压覆盖率", Math.Round(medium / mediumAll * 100, 2).ToString());
            KeyValue k4 = new KeyValue("低压覆盖率", Math.Round(low / lowAll * 100, 2).ToString());
            KeyValue k5 = new KeyValue("中压总", Math.Round(mediumAll / 1000, 2).ToString());
            KeyValue k6 = new KeyValue("低压总", Math.Round(lowAll / 1000, 2).ToString());
            result.list.Add(k1);
            result.list.Add(k2);
            result.list.Add(k3);
            result.list.Add(k4);
            result.list.Add(k5);
            result.list.Add(k6);
            return result;
        }
        /// <summary>
        /// Returns the first summary entry's onLineRoadSumTotal with 公里 appended. The summary comes
        /// from the station's personnel work table for the range.
        /// </summary>
        public string GetAllUserPatrolLine(string startTime, string endTime, string station)
        {
            startTime += " 00:00:00";
            endTime += " 23:59:59";
            DataTable dt = MyPlan.PersonnelWorkByStation(station, startTime, endTime, "", "", "", "", "", "", "");
            Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.PersonnelWorkSumInfo> result = MyPlan.PersonnelWorkReport(dt, startTime, endTime);
            return result.getMe[0].onLineRoadSumTotal + "公里";
        }
        /// <summary>
        /// New events are those reported inside the range and not deleted, in any state. Closed
        /// events are those now in state 已处理 whose workflow end time falls inside the range.
        /// </summary>
        public ResultModal GetNewEventAndCloseEvent(string startTime, string endTime, string station)
        {
            ResultModal result = new ResultModal();
            startTime += " 00:00:00";
            endTime += " 23:59:59";
            string sql1 = "select count(ID) from 第三方施工事件表 where 上报时间 < '" + SqlText(endTime) + "' and 上报时间 > '" + SqlText(startTime) + "' \r\n                            and (是否删除 is NULL or 是否删除 <> '1')";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql1 = sql1 + " and 处理站点 like '%" + SqlText(station) + "%'";
            }
            int newEvent = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql1));
            // count(A.ID) counts joined rows. An event with several workflow rows ending in the
            // range is counted once per row.
            string sql = "select count(A.ID) from 第三方施工事件表 A join 工单流程状态表 B on A.事件编号 = B.事件编号 where B.结束时间 < '" + SqlText(endTime) + "'\r\n                             and B.结束时间 > '" + SqlText(startTime) + "' and A.事件状态 = '已处理' and (A.是否删除 is NULL or A.是否删除 <> '1')";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql = sql + " and A.处理站点 like '%" + SqlText(station) + "%'";
            }
            int closeEvent = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
            KeyValue k1 = new KeyValue("新增", newEvent.ToString());
            KeyValue k2 = new KeyValue("关闭", closeEvent.ToString());
            result.list.Add(k1);
            result.list.Add(k2);
            return result;
        }
        /// <summary>
        /// The date arguments are not used here. Every figure covers the events that are open now,
        /// filtered only by station.
        /// </summary>
        public ResultModal GetThreeEventFJ(string startTime, string endTime, string station)
        {
            ResultModal result = new ResultModal();
            // These are column names of the event table, and each one is placed directly into the
            // SQL as an identifier. An event is counted for a document when that column is neither
            // null nor empty.
            string[] strArr = { "专项监护方案", "安全交底告知书", "安全警示标识", "安全监护联系卡", "安全保护协议书" };
            for (int i = 0; i < strArr.Length; i++)
            {
                KeyValue k = new KeyValue();
                string sql = "select count(ID) from 第三方施工事件表 where (是否删除 is NULL or 是否删除 <> '1') and (" + strArr[i] + " is NOT NULL\r\n                        and " + strArr[i] + " <> '') and (事件状态 = '待处理' or 事件状态 = '处理中')";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    sql = sql + " and 处理站点 like '%" + SqlText(station) + "%'";
                }
                int cnt = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
                k.key = strArr[i];
                k.value = cnt.ToString();
                result.list.Add(k);
            }
            string[] strArr2 = { "电子安全监管档案" };
            // The 电子安全监管档案 entry has no column condition. Its value is the plain count of open,
            // undeleted events, and the same number is given to every name in strArr2.
            string sql6 = "select count(ID) from 第三方施工事件表 where (是否删除 is NULL or 是否删除 <> '1')  and (事件状态 = '待处理' or 事件状态 = '处理中')";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql6 = sql6 + " and 处理站点 like '%" + SqlText(station) + "%'";
            }
            int cntt = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql6));
            for (int j = 0; j < strArr2.Length; j++)
            {
                KeyValue k = new KeyValue();
                k.key = strArr2[j];
                k.value = cntt.ToString();
                result.list.Add(k);
            }
            return result;
        }
        public ResultModal GetDayJGInfo(string startTime, string endTime, string station)
        {
            ResultModal result = new ResultModal();
            // The denominator is every open event for the station across all time, because
            // GetThreeSum is called without dates.
            string allCnt = GetThreeSum("", "", station).ToString();
            startTime += " 00:00:00";
            endTime += " 23:59:59";
            string todayStart = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
            string todayEnd = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
            // Arrived events are the union of three sources: events with supervision reports
            // inside the range, events whose workflow passed the 持续跟踪 node with 移交方向 = '1', and
            // events reported today. Because the union keeps duplicates, the outer count(distinct)
            // counts each event only once. The third source ignores the deletion and state
            // filters. Each source keeps only the station's events when a station is given.
            string station1 = string.IsNullOrWhiteSpace(station) ? "" : " and A.处理站点 like '%" + SqlText(station) + "%'";
            // The third union branch uses todayStart and todayEnd from the server clock, not the
            // requested range. Those strings are built here, so they do not pass through SqlText.
            string arriveSql2 = "select count(distinct 事件编号) from (select distinct A.事件编号 from " +
                            " 第三方施工事件表  A join 工单流程状态表 B on A.事件编号 = B.事件编号\r\n                       join 第三方施工监管表 C " +
                            " on B.工单编号 = C.工单编号 where C.上报时间 > '" + SqlText(startTime) + "' and C.上报时间 < '" + SqlText(endTime) + "'\r\n            " +
                            "           and (A.是否删除 is NULL or A.是否删除 <> 1) and " +
                            " (A.事件状态 = '待处理'or A.事件状态 = '处理中')" + station1 + " union all " +
                            " select distinct A.事件编号 \r\n                        from " +
                            " 第三方施工事件表  A join 工单流程状态表 B on A.事件编号 = B.事件编号 where B.工单编号 in (select distinct 工单编号 from 工单历史操作记录表 where\r\n                       " +
                            " 流程名称 = '第三方施工流程' and 节点名称 = '持续跟踪' and 移交方向 = '1')\r\n                " +
                            "            and(A.是否删除 is NULL or A.是否删除 <> 1) and(A.事件状态 = '待处理'  or A.事件状态 = '处理中')" + station1 + "\r\n " +
                            "                       union all select 事件编号 from 第三方施工事件表 A where 上报时间 >= '" + todayStart + "' and  上报时间 <= '" + todayEnd + "'" + station1 + "\r\n                        ) T";
            string arriveCnt = DBTool.ToInt(DataBaseHelper.ExecuteScalar(arriveSql2)).ToString();
            // Unlike the other rates in this class, this is a plain ratio rounded to two decimals
            // and not multiplied by 100. Example: 30 arrived of 120 open gives 0.25.
            string per = Math.Round(DBTool.ToDouble(arriveCnt) / DBTool.ToDouble(allCnt), 2).ToString();
            // The affected pipe length is summed over every open, undeleted event, with no station
            // or date filter, then scaled by 1/1000 and rounded to two decimals.
            string sql = "select * from 第三方施工事件表  where (是否删除 is NULL or 是否删除 <> 1) and  (事件状态 = '待处理'\r\n                                       or 事件状态 = '处理中')";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            double cd = 0.0;
            foreach (DataRow dr in dt.Rows)
            {
                cd += DBTool.ToDouble(dr["影响管段长度"]);
            }
            cd = Math.Round(cd / 1000, 2);
            KeyValue k1 = new KeyValue("到位数", arriveCnt == null ? "" : arriveCnt);
            KeyValue k2 = new KeyValue("总", allCnt == null ? "" : allCnt);
            KeyValue k3 = new KeyValue("到位率", per == null ? "" : per);
            KeyValue k4 = new KeyValue("影响管段长度", cd.ToString());
            result.list.Add(k1);
            result.list.Add(k2);
            result.list.Add(k3);
            result.list.Add(k4);
            return result;
        }
        /// <summary>
        /// 按不同类型事件量
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ResultModal GetEventNumByType(string startTime, string endTime, string station, string type)
        {
            ResultModal result = new ResultModal();
            string sql = "";
            // type picks the grouping dimension. Each branch returns one key/value pair per group,
            // and an unknown type leaves the list as it was and sets an error message.
            if (type == "分级管理")
            {
                string station1 = "";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    station1 = station1 + " and 处理站点 like '%" + SqlText(station) + "%' ";
                }
                // Each open event is joined to its work orders and to each order's latest grading
                // record, meaning the rows whose 上报时间 equals that order's maximum. Events with no
                // such match are added back through union all with an empty 重要程度, so every open
                // event lands in some group. Because count(事件编号) is not distinct, an event with
                // several matching work orders counts once per match.
                sql = " select count(事件编号) as sum,重要程度 from (select event.事件编号 ,C.重要程度 from" +
                    "( select 事件编号 from 第三方施工事件表\r\n                        where (是否删除 is NULL or 是否删除 <> '1') " +
                    "and (事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + ") event join 工单流程状态表 B\r\n" +
                    "\t\t\t            on B.事件编号 = event.事件编号  join (select a.工单编号,a.重要程度 from [第三方施工分级管理] \r\n" +
                    "\t\t\t            a where 上报时间 = (select max(上报时间) from [第三方施工分级管理] where 工单编号 = a.工单编号)) C \r\n" +
                    "\t\t\t            on C.工单编号 = B.工单编号\r\n" +
                    "                        union all select 事件编号,'' as 重要程度 from 第三方施工事件表 where (是否删除 is NULL or 是否删除 <> '1') and " +
                    "                        (事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + " and 事件编号 not in (select event.事件编号 from " +
                    "                        (select 事件编号 from 第三方施工事件表\r\n " +
                    "                       where (是否删除 is NULL or 是否删除 <> '1') and " +
                    "                       (事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + ") event join 工单流程状态表 B\r\n" +
                    "\t\t\t            on B.事件编号 = event.事件编号  join (select a.工单编号,a.重要程度 from [第三方施工分级管理] \r\n" +
                    "\t\t\t            a where 上报时间 = (select max(上报时间) from [第三方施工分级管理] where 工单编号 = a.工单编号)) C \r\n" +
                    "\t\t\t            on C.工单编号 = B.工单编号)) T group by T.重要程度";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    String serviceRobotType = DBTool.ToString(dr["重要程度"]);
                    int num = DBTool.ToInt(dr["sum"]);
                    // Groups whose keys become the same string after DBTool.ToString are merged by
                    // adding their counts. Example: groups returned as 5 and 3 under equal keys
                    // become one entry of 8.
                    int index = result.list.FindIndex(item => item.key == serviceRobotType);
                    if (index > -1)
                    {
                        result.list[index].value = (num + DBTool.ToInt(result.list[index].value)) + "";
                    }
                    else
                    {
                        result.list.Add(new KeyValue(serviceRobotType, num + ""));
                    }
                }
            }
            else if (type == "管段压力")
            {
                // A direct group-by on 压力级别. Each database group becomes its own entry, with no
                // merging of keys.
                sql = "select count(ID) as sum,压力级别 from 第三方施工事件表 where (是否删除 is NULL or 是否删除 <> 1) and \r\n                         (事件状态 = '待处理' or 事件状态 = '处理中')";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    sql = sql + " and 处理站点 like '%" + SqlText(station) + "%'";
                }
                sql += " group by 压力级别";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    result.list.Add(new KeyValue(DBTool.ToString(dr["压力级别"]), DBTool.ToString(dr["sum"])));
                }
            }
            else if (type == "埋设方式")
            {
                sql = "select count(ID) as sum,埋设方式 from 第三方施工事件表 where (是否删除 is NULL or 是否删除 <> 1) and \r\n                         (事件状态 = '待处理' or 事件状态 = '处理中')";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    sql = sql + " and 处理站点 like '%" + SqlText(station) + "%'";
                }
                sql += " group by 埋设方式";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    String serviceRobotType = DBTool.ToString(dr["埋设方式"]);
                    int num = DBTool.ToInt(dr["sum"]);
                    // Same merge as for 分级管理: counts are added when converted keys collide.
                    int index = result.list.FindIndex(item => item.key == serviceRobotType);
                    if (index > -1)
                    {
                        result.list[index].value = (num + DBTool.ToInt(result.list[index].value)) + "";
                    }
                    else
                    {
                        result.list.Add(new KeyValue(serviceRobotType, num + ""));
                    }
                }
            }
            else if (type == "是否有旁站")
            {
                string station1 = "";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    station1 = station1 + " and 处理站点 like '%" + SqlText(station) + "%' ";
                }
                // The left joins keep events that have no workflow or no side-station record, and
                // these fall into the group where 是否旁站 is null. Within a group each event counts
                // once, but an event whose work orders carry different latest values appears in
                // each of those groups.
                sql = "select count(distinct event.事件编号) as sum,C.是否旁站  from  (select 事件编号 from 第三方施工事件表 where\r\n" +
                        "                        (是否删除 is NULL or 是否删除 <> '1') and \r\n                        " +
                        "(事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + ") event\r\n                        left join 工单流程状态表 B on event.事件编号 = B.事件编号 left join \r\n                  " +
                        "      (select a.工单编号,a.是否旁站 from 第三方施工旁站人员表 a where 上报时间 = (select max(上报时间)\r\n                  " +
                        "      from 第三方施工旁站人员表 where 工单编号 = a.工单编号)) C on C.工单编号 = B.工单编号 group by C.是否旁站";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    String serviceRobotType = DBTool.ToString(dr["是否旁站"]);
                    int num = DBTool.ToInt(dr["sum"]);
                    int index = result.list.FindIndex(item => item.key == serviceRobotType);
                    if (index > -1)
                    {
                        result.list[index].value = (num + DBTool.ToInt(result.list[index].value)) + "";
                    }
                    else
                    {
                        result.list.Add(new KeyValue(serviceRobotType, num + ""));
                    }
                }
            }
            else if (type == "施工点发现类型")
            {
                // Same grouping and merge pattern, keyed by how the construction point was found.
                sql = "select count(ID) as sum,施工点发现类型 from 第三方施工事件表 where (是否删除 is NULL or 是否删除 <> 1) and \r\n                         (事件状态 = '待处理' or 事件状态 = '处理中')";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    sql = sql + " and 处理站点 like '%" + SqlText(station) + "%'";
                }
                sql += " group by 施工点发现类型";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    String serviceRobotType = DBTool.ToString(dr["施工点发现类型"]);
                    int num = DBTool.ToInt(dr["sum"]);
                    int index = result.list.FindIndex(item => item.key == serviceRobotType);
                    if (index > -1)
                    {
                        result.list[index].value = (num + DBTool.ToInt(result.list[index].value)) + "";
                    }
                    else
                    {
                        result.list.Add(new KeyValue(serviceRobotType, num + ""));
                    }
                }
            }
            else if (type == "施工类型")
            {
                // A direct group-by on 施工类型 without merging, like the 管段压力 branch.
                sql = "select count(ID) as sum,施工类型 from 第三方施工事件表 where (是否删除 is NULL or 是否删除 <> 1) and \r\n                         (事件状态 = '待处理' or 事件状态 = '处理中')";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    sql = sql + " and 处理站点 like '%" + SqlText(station) + "%'";
                }
                sql += " group by 施工类型";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    result.list.Add(new KeyValue(DBTool.ToString(dr["施工类型"]), DBTool.ToString(dr["sum"])));
                }
            }
            else if (type == "施工情况")
            {
                string station1 = "";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    station1 = station1 + " and 处理站点 like '%" + SqlText(station) + "%' ";
                }
                // Pairs each open event with the 施工进度 of its work orders' latest supervision
                // reports, using distinct pairs. Events that have no supervision report are added
                // back with an empty progress value.
                sql = "select COUNT(事件编号) as sum,施工进度 from (select distinct event.事件编号,C.施工进度 from (\r\n" +
                            "                            select 事件编号 from 第三方施工事件表 where\r\n" +
                            "                        (是否删除 is NULL or 是否删除 <> '1') and (事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + "\r\n" +
                            "                         )event join 工单流程状态表 B on event.事件编号 = B.事件编号  join " +
                            " (select a.工单编号,a.施工进度,a.上报时间 from 第三方施工监管表 a where 上报时间 =" +
                            "         (select max(上报时间) " +
                            " from 第三方施工监管表 where 工单编号 = a.工单编号)) C on C.工单编号 = B.工单编号\r\n                        " +
                            "union all select 事件编号,'' as 施工进度 from 第三方施工事件表 where " +
                            "\r\n                        (是否删除 is NULL or 是否删除 <> '1') and (事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + "\r\n" +
                            "                        and 事件编号 not in (\r\n                        select distinct event.事件编号 from " +
                            " (select 事件编号 from 第三方施工事件表 where" +
                            "\r\n                        (是否删除 is NULL or 是否删除 <> '1') and (事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + "\r\n" +
                            "                         )event join 工单流程状态表 B on event.事件编号 = B.事件编号  join " +
                            "                        (select a.工单编号,a.施工进度,a.上报时间 from 第三方施工监管表 a where 上报时间 =" +
                            "                         (select max(上报时间) " +
                            " from 第三方施工监管表 where 工单编号 = a.工单编号)) C on C.工单编号 = B.工单编号\r\n                       )) T group by T.施工进度";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                int startCnt = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    String serviceRobotType = DBTool.ToString(dr["施工进度"]);
                    int num = DBTool.ToInt(dr["sum"]);
                    // The 施工开始 count is held back and later folded into 正常施工 rather than reported
                    // on its own.
                    if (serviceRobotType == "施工开始")
                    {
                        startCnt = num;
                        continue;
                    }
                    int index = result.list.FindIndex(item => item.key == serviceRobotType);
                    if (index > -1)
                    {
                        result.list[index].value = (num + DBTool.ToInt(result.list[index].value)) + "";
                    }
                    else
                    {
                        result.list.Add(new KeyValue(serviceRobotType, num + ""));
                    }
                }
                // Example: 正常施工 5 and 施工开始 2 give 正常施工 7. With only 施工开始 2, a new 正常施工 entry of 2
                // is appended at the end. With startCnt 0 and no 正常施工 group, nothing is added.
                int index1 = result.list.FindIndex(item => item.key == "正常施工");
                if (index1 > -1)
                {
                    result.list[index1].value = (DBTool.ToInt(result.list[index1].value) + startCnt) + "";
                }
                else if (startCnt > 0)
                {
                    result.list.Add(new KeyValue("正常施工", startCnt + ""));
                }
            }
            else if (type == "监管天数")
            {
                string[] strArr = { "100天内", "100天-1年", "1年-2年内", "2年以上" };
                string station1 = "";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    station1 = station1 + " and 处理站点 like '%" + SqlText(station) + "%'";
                }
                // For each open event, time is the number of days between its earliest and latest
                // supervision report. Because of the left joins, events with no report get a null
                // time.
                sql = "  select event.事件编号, DATEDIFF(DAY,MIN(C.上报时间),MAX(C.上报时间))as time\r\n" +
                        "                          from (select 事件编号 from 第三方施工事件表 where " +
                        "\r\n                        (是否删除 is NULL or 是否删除 <> '1') and (事件状态 = '处理中' or 事件状态 = '待处理')" + station1 + ") event" +
                        "\r\n                        left join 工单流程状态表 B on B.事件编号 = event.事件编号 left join 第三方施工监管表 C on " +
                        " \r\n                        C.工单编号 = B.工单编号";
                sql += " group by event.事件编号";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                // DataTable.Select converts the quoted literals to the column's type, so the
                // comparisons are numeric. The buckets are under 100 days or null, 100 to 364, 365
                // to 730 inclusive, and over 730. Example: 730 falls in the third bucket and 731
                // in the fourth.
                result.list.Add(new KeyValue(strArr[0], dt.Select("time < '100' or time is NULL").Length + ""));
                result.list.Add(new KeyValue(strArr[1], dt.Select("time >= '100' and time < '365'").Length + ""));
                result.list.Add(new KeyValue(strArr[2], dt.Select("time >= '365' and time <= '730'").Length + ""));
                result.list.Add(new KeyValue(strArr[3], dt.Select("time > '730'").Length + ""));

            }
            else
            {
                result.message = "传入的类型不正确，请检查！";
            }
            return result;
        }
        public Results<EventItem> GetThreeCaseList(string startTime, string endTime, string station,
            string key, string value, string isAll, string eventState, string eventInfo)
        {
            // Delegates the listing to CaseManageOper for the 第三方施工记录 event type, sorted by ID
            // descending. It copies back the record count, status code and error message.
            Results<EventItem> result = new Results<EventItem>();
            CaseManageOper coper = new CaseManageOper();
            int totalRcdNum;
            string statusCode = "";
            string errMsg = "";
            if (key == "新增")
            {
                // Listing new events (key 新增) needs both dates. Without them, the method returns
                // status code 1000 and an error message and does not query.
                if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
                {
                    result.say.errMsg = "获取新增施工点列表时，请传入日期";
                    result.say.statusCode = "1000";
                    return result;
                }
            }
            // Dates are widened to whole-day bounds only when both are present. Otherwise they are
            // passed on unchanged.
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                startTime += " 00:00:00";
                endTime += " 23:59:59";
            }
            if (string.IsNullOrWhiteSpace(isAll))
            {
                // A blank isAll defaults to "0" before it is passed on.
                isAll = "0";
            }
            List<EventItem> getMe = coper.GetEventOverviewWithPagingNew(key, value, 0, 0, "ID", "desc", "", station, "", eventState, "第三方施工记录", eventInfo, "", "", startTime, endTime, "", "", "", isAll, out totalRcdNum, out statusCode, out errMsg);
            result.totalRcdNum = totalRcdNum;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = getMe;
            return result;
        }
        public ResultModal GetJGRateByWeek(string startTime, string endTime, string station)
        {
            ResultModal result = new ResultModal();
            // The two dates must be the same string. That day is the last of seven days reported
            // oldest first, because i counts down from 6 to 0.
            if (startTime != endTime)
            {
                result.message = "起止时间应该为同一天";
                return result;
            }
            string newStartTime = "";
            string newEndTime = "";
            for (int i = 6; i >= 0; i--)
            {
                newStartTime = Convert.ToDateTime(startTime).AddDays(-i).ToString("yyyy-MM-dd") + " 00:00:00";
                newEndTime = Convert.ToDateTime(startTime).AddDays(-i).ToString("yyyy-MM-dd") + " 23:59:59";
                // For each day, the denominator is open events reported from 2000-01-01 through
                // the end of that day. Since GetThreeSum filters on the current state, past days
                // are measured against events open now.
                string allCnt = GetThreeSum("2000-01-01", Convert.ToDateTime(newStartTime).ToString("yyyy-MM-dd"), station).ToString();
                // The numerator is the number of distinct open events that have a supervision
                // report on that day, given as a percentage rounded to two decimals. Example: 12
                // of 80 gives 15. A day with no open events gives NaN.
                string arriveCnt = Math.Round(DBTool.ToDouble(DataBaseHelper.ExecuteScalar("select count(distinct A.ID) from " +
                        " 第三方施工事件表  A join 工单流程状态表 B on A.事件编号 = B.事件编号\r\n                       join 第三方施工监管表 C " +
                        " on B.工单编号 = C.工单编号 where  C.上报时间 < '" + newEndTime + "'\r\n                       " +
                        "and C.上报时间 > '" + newStartTime + "' and  (A.是否删除 is NULL or A.是否删除 <> 1) and " +
                        " (A.事件状态 = '待处理'\r\n                                       or A.事件状态 = '处理中')" +
                        (string.IsNullOrWhiteSpace(station) ? "" : " and A.处理站点 like '%" + SqlText(station) + "%'")).ToString()) / DBTool.ToDouble(allCnt) * 100, 2).ToString();
                // Each entry is keyed by its day in yyyy-MM-dd.
                result.list.Add(new KeyValue(Convert.ToDateTime(startTime).AddDays(-i).ToString("yyyy-MM-dd"), arriveCnt));
            }
            return result;
        }
        public ResultPatrol GetPatrolRateByWeek(string startTime, string endTime, string station)
        {
            ResultPatrol result = new ResultPatrol();
            // Uses the same single-day check and the same seven-day window, oldest first, as
            // GetJGRateByWeek. It returns raw daily counts instead of rates.
            if (startTime != endTime)
            {
                result.message = "起止时间应该为同一天";
                return result;
            }
            result.list = new List<PatrolModal>();
            string newStartTime = "";
            string newEndTime = "";
            for (int i = 6; i >= 0; i--)
            {
                newStartTime = Convert.ToDateTime(startTime).AddDays(-i).ToString("yyyy-MM-dd") + " 00:00:00";
                newEndTime = Convert.ToDateTime(startTime).AddDays(-i).ToString("yyyy-MM-dd") + " 23:59:59";
                // The seen-ID list is created inside the loop, so de-duplication is done per day.
                List<string> allListCheck = new List<string>();

                DataTable dt = MyPlan.TaskStatistical("", "", station, newStartTime, newEndTime, "", "一日一次", "", "", "");

                int arriveCnt = 0;
                int arriveSum = 0;
                int feedback = 0;
                int feedbackSum = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    if (!allListCheck.Contains(dr["ID"].ToString()))
                    {
                        allListCheck.Add(dr["ID"].ToString());
                        int dd = dr["ArriveSum"].ToString() == "-" || dr["ArriveSum"].ToString() == "" ? 0 : DBTool.ToInt(dr["ArriveSum"]);
                        // arriveSum and feedbackSum both add TotalSum, and only for tasks with at
                        // least one arrival. arriveCnt and feedback add values from every distinct
                        // task.
                        if (dd > 0)
                        {
                            arriveSum += dr["TotalSum"].ToString() == "-" ? 0 : DBTool.ToInt(dr["TotalSum"]);
                            feedbackSum += dr["TotalSum"].ToString() == "-" ? 0 : DBTool.ToInt(dr["TotalSum"]);
                        }
                        arriveCnt += dd;
                        feedback += dr["FeedbackSum"].ToString() == "-" ? 0 : DBTool.ToInt(dr["FeedbackSum"]);
                    }
                }
                PatrolModal pt = new PatrolModal();
                pt.arrive = arriveCnt;
                pt.arriveSum = arriveSum;
                pt.feedback = feedback;
                pt.feedbackSum = feedbackSum;
                pt.time = Convert.ToDateTime(startTime).AddDays(-i).ToString("yyyy-MM-dd");
                result.list.Add(pt);
            }
            return result;
        }
    }
}
