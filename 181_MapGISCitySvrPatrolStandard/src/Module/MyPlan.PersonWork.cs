/*
 * Builds patrol-staff work statistics from the database. PersonWork composes about ten aggregate
 * sub-queries (staff list, cycle counts, reported events, arrivals, feedback, qualified feedback,
 * online totals), left-joins them onto the staff list and returns one row per patrol person.
 * PersonCompregensiveWork calls PersonWork, turns each row into a record with rates and per-day
 * averages, and inserts a "合计" subtotal after each station's people. That interleaving depends on
 * PersonWork ordering rows by 站点 and then 巡线员. DevicePatrolStatic maps the rows returned by
 * DevicePatrolStaticDT into numbered device records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using Robot;
using System.Security.Policy;
using System.ServiceModel.Security;
using NPOI.SS.Formula.Functions;
using MapGISCitySvr_Patrol_Standard;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Data.SqlClient;
using System.Web;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {

        /*
         * 人员工作统计
        */
        public static DataTable PersonWork(string station, string dateFrom, string dateTo, string sysType = "")
        {
            // errMsg receives the error text of each query run. sqlStr is a scratch buffer that is
            // reused: first for the event-table list, then for the reported-event union, then for
            // the feedback-table union.
            string errMsg = "";
            string sqlStr = "";

            //转义单引号，防止SQL注入
            station = station == null ? null : station.Replace("'", "''");
            // A null value stays null, and the IsNullOrWhiteSpace and IsNullOrEmpty checks below
            // treat it the same as an absent filter.
            dateFrom = dateFrom == null ? null : dateFrom.Replace("'", "''");
            dateTo = dateTo == null ? null : dateTo.Replace("'", "''");
            sysType = sysType == null ? null : sysType.Replace("'", "''");

            //查询巡线员信息 2016-08-24
            string patrolSql = @"select distinct users1.站点, users1.用户ID, users1.名称 as 巡线员 from 
                                (select groups.名称 as 站点,users.* from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                                 where groups.类型 = 2";
            // The inner query keeps users who hold a role in a 类型 = 2 group, which is taken as the
            // station. With no station given, any group whose name starts with "站点_" matches; the
            // [_] brackets make the underscore literal, because a bare _ is a single-character
            // wildcard in LIKE. The outer join then also requires a role in a group whose name
            // contains 巡线, 管保 or 巡检.
            if (!string.IsNullOrWhiteSpace(station))
            {
                patrolSql += string.Format(" and groups.名称 = '{0}'", station);
            }
            else
            {
                patrolSql += " and groups.名称 like '站点[_]%'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                patrolSql = patrolSql + " and groups.VISIBLE = '" + sysType + "'";
            }
            // DISTINCT in the outer select keeps a user from repeating when they belong to several
            // matching station or patrol groups.
            patrolSql += @") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')";

            //计算巡线任务周期次数，
            string planTaskSql = @"select task.UserNames,task.CycleName,count(*)周期数量 from CIV_PATROL_TASK task where 1=1 and task.UserNames != '' and task.IsExist =1
                                   and TaskState = '已查看'";
            // The date filter selects tasks whose span overlaps the range (StartTime <= dateTo and
            // EndTime >= dateFrom). For example, a task from the 28th of one month to the 3rd of
            // the next overlaps a range covering only the next month. If only one of the two dates
            // is given, no date filter is applied.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                planTaskSql += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", dateTo, dateFrom);
            }
            // This query counts only tasks with TaskState '已查看', giving one count per UserNames
            // and CycleName pair. The parallel totalPlanTaskSql below counts all tasks.
            planTaskSql += " group by task.UserNames,task.CycleName";
            // Commas are removed from UserNames so the value can be compared with 巡线员 in the final
            // join; "A," becomes "A". A value listing several names becomes one joined string.
            string planTaskSql2 = string.Format(@"select  replace(UserNames,',','')UserNames, CycleName, 周期数量 from ({0})T where 1=1 ", planTaskSql);
            // Pivots the per-cycle counts into one row per user, with one column per cycle type.
            // After the grouping there is at most one row per user and cycle, so MAX simply picks
            // that count, and a cycle the user has no tasks for yields 0. Note the renames, e.g.
            // '一月一次' → 每月一次 and '一日一次' → 每天一次; PersonCompregensiveWork reads these exact column
            // names.
            string planTaskCyclebyTypeSql = string.Format(@"select c.UserNames cycleUser,
                       MAX(case CycleName when '每三周一次' then 周期数量 ELSE 0 END) 每三周一次,
                       MAX(case CycleName when '两天一次' then 周期数量 ELSE 0 END) 两天一次,
                       MAX(case CycleName when '十四天一次' then 周期数量 ELSE 0 END) 十四天一次,
                       MAX(case CycleName when '三天一次' then 周期数量 ELSE 0 END) 三天一次,
                       MAX(case CycleName when '一月一次'   then 周期数量 ELSE 0 END) 每月一次,
                       MAX(case CycleName when '一周一次' then 周期数量 ELSE 0 END) 每周一次,
                       MAX(case CycleName when '一日一次' then 周期数量 ELSE 0 END) 每天一次
                       from
                       ({0})c
                       GROUP BY c.UserNames", planTaskSql2);
            //计算巡线任务周期总次数，
            string totalPlanTaskSql = @"select task.UserNames,task.CycleName,count(*)周期数量 from CIV_PATROL_TASK task where 1=1 and task.UserNames != '' and task.IsExist =1 ";
            // Same overlap filter as above, but without the TaskState condition, so these counts
            // are the denominators of the cycle ratios.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                totalPlanTaskSql += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", dateTo, dateFrom);
            }

            totalPlanTaskSql += " group by task.UserNames,task.CycleName";
            string totalPlanTaskSql2 = string.Format(@"select  replace(UserNames,',','')UserNames, CycleName, 周期数量 from ({0})T where 1=1 ", totalPlanTaskSql);

            // Output columns end in "1" so they stay distinct from the t2 columns when the final
            // select expands t2.* and t3.* side by side.
            string totalPlanTaskCyclebyTypeSql = string.Format(@"select c.UserNames cycleUser1,
                       MAX(case CycleName when '每三周一次' then 周期数量 ELSE 0 END) 每三周一次1,
                       MAX(case CycleName when '两天一次' then 周期数量 ELSE 0 END) 两天一次1,
                       MAX(case CycleName when '十四天一次' then 周期数量 ELSE 0 END) 十四天一次1,
                       MAX(case CycleName when '三天一次' then 周期数量 ELSE 0 END) 三天一次1,
                       MAX(case CycleName when '一月一次'   then 周期数量 ELSE 0 END) 每月一次1,
                       MAX(case CycleName when '一周一次' then 周期数量 ELSE 0 END) 每周一次1,
                       MAX(case CycleName when '一日一次' then 周期数量 ELSE 0 END) 每天一次1
                       from
                       ({0})c
                       GROUP BY c.UserNames", totalPlanTaskSql2);

            //巡线上报情况统计
            string reportedEventSql = @"select 上报人名称,count(*) as 上报事件数 from (";

            // Reads the event configuration: each row gives a main table and event name for events
            // with 是否上报 = 1 and 是否发起 equal to 0 or 2.
            sqlStr = @"select 事件主表,事件名称 
                      from 工单事件配置表
                        where (是否发起 = 0 or 是否发起 = 2) and 是否上报 = 1";

            // A failure here throws with the database message, while a failure of the final query
            // returns null instead.
            DataTable workTable = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
            if (null == workTable || !string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);//详细内容交给调用函数处理
            
            // The loop builds a UNION ALL across every configured event table. Each pass appends "
            // from <table> where …" to the pending select head, then adds the next head unless it
            // is the last row. With tables X and Y the result is "select 事件名称,上报人名称,上报时间 from X
            // where 1=1 … union all select 事件名称,上报人名称,上报时间 from Y where 1=1 …".
            sqlStr = "select 事件名称,上报人名称,上报时间";
            for (int i = 0; i < workTable.Rows.Count; i++)
            {
                DataRow dataRow = workTable.Rows[i];

                sqlStr += " from " + dataRow["事件主表"].ToString() + " where 1=1 ";

                // When IsMultEventCommonTable() is true, each branch is also filtered by its own
                // 事件名称. This way a table shared by several events contributes only that event's
                // rows to that branch.
                if (TelnoDex.EventMethod.IsMultEventCommonTable())
                {
                    sqlStr = sqlStr + " and 事件名称 = '" + dataRow["事件名称"].ToString().Replace("'", "''") + "'";
                }
                
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    // Unlike the task queries, the reported-event filter is a plain inclusive
                    // range on 上报时间.
                    sqlStr += string.Format("  and 上报时间 >= '{0}' and 上报时间<= '{1}' ", dateFrom, dateTo);
                }
                if (i + 1 >= workTable.Rows.Count)
                    break;

                sqlStr += " union all select 事件名称,上报人名称,上报时间";
            }
            // The union is wrapped as T inside A and grouped by reporter, giving one 上报事件数 per
            // 上报人名称. The final join matches it to 巡线员 by name.
            reportedEventSql += string.Format(@"select T.*  
                                              from ({0}) T )A ", sqlStr);
            reportedEventSql += " group by A.上报人名称";
            //到位情况统计
            string arriveSql = @"select p.ArriveMan, SUM(p.IsArrive) as 到位点数 from CIV_PATROL_TASK task
                                       left join  CIV_PATROL_TASK_POINT p on task.ID=P.TASKID 
                                       where 1=1 and task.UserNames != '' and task.IsExist =1  ";
            // Arrivals use the same task-overlap date filter as the cycle queries.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                arriveSql += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", dateTo, dateFrom);
            }
            // Only points with Type = 1 and IsArrive = 1 are kept, so SUM(IsArrive) equals the
            // number of arrived points. They are grouped by ArriveMan, which the final join
            // matches to 用户ID.
            arriveSql += " and p.Type=1 and p.IsArrive=1 group by p.ArriveMan";

            // Total inspection points per task UserNames. COUNT(P.ID) skips the nulls from the
            // left join, so a task without points adds 0. No Type filter is applied here, unlike
            // the arrival count.
            string totalArriveSql = @"select task.UserNames,count(P.ID) as 巡检总点数 from CIV_PATROL_TASK task
                                        left join  CIV_PATROL_TASK_POINT p on task.ID=P.TASKID 
                                        where 1=1 and task.UserNames != '' and task.IsExist =1 ";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                totalArriveSql += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", dateTo, dateFrom);
            }
            totalArriveSql += " group by task.UserNames";
            // Commas are removed for the same name match with 巡线员 as the cycle queries use.
            string totalArriveSql2 = string.Format(@"select  replace(UserNames,',','')UserNames, 巡检总点数 from ({0})T where 1=1 ", totalArriveSql);

            // The feedback denominator counts only points with p.Class = 1, grouped by task
            // UserNames.
            string totalFeedbackSql = @"select task.UserNames,count(P.ID) as 反馈总点数 from CIV_PATROL_TASK task
                                        left join  CIV_PATROL_TASK_POINT p on task.ID=P.TASKID 
                                        where 1=1 and task.UserNames != '' and task.IsExist =1 and p.Class = 1";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                totalFeedbackSql += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", dateTo, dateFrom);
            }
            totalFeedbackSql += " group by task.UserNames";
            string totalFeedbackSql2 = string.Format(@"select  replace(UserNames,',','')UserNames, 反馈总点数 from ({0})T where 1=1 ", totalFeedbackSql);

            //反馈情况统计
            string feedbackSql = @"select p.FeedbackMan,SUM(p.IsFeedback) as 反馈点数 from CIV_PATROL_TASK task
                                       left join  CIV_PATROL_TASK_POINT p on task.ID=P.TASKID 
                                       where 1=1 and task.UserNames != '' and task.IsExist =1 ";
            // Same task-overlap date filter as above.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                feedbackSql += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", dateTo, dateFrom);
            }
            // Feedback done is counted per FeedbackMan (matched to 用户ID). Only points with type =
            // 1 and IsFeedback = 1 are counted, so the SUM is a count of fed-back points.
            feedbackSql += " and p.type=1 and p.IsFeedback=1 group by p.FeedbackMan";

           
           
            //合格反馈情况统计
            string feedbackTableSql = @"select distinct 反馈表名 from 工单设备反馈配置表 ";
            // Lists every feedback table named in the device-feedback configuration.
            DataTable feedbackList0 = DatabaseHelper.Instance.ExecuteDataTable(feedbackTableSql, out errMsg);
            if (null == feedbackList0 || !string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            sqlStr = "";
            for (int i = 0; i < feedbackList0.Rows.Count; i++)
            {
                DataRow dataRow = feedbackList0.Rows[i];
                // The field schema of each feedback table is read so that only tables with a 反馈距离
                // column join the union below.
                List<TelnoDex.FieldSchema> fieldSchemaList =
                     TelnoDex.ToolMethod.GetFieldSchemaByTableName(dataRow["反馈表名"].ToString(), "");
                List<string> fieldsList = new List<string>();
                foreach (TelnoDex.FieldSchema fs in fieldSchemaList)
                {
                    fieldsList.Add(fs.FieldName);
                }

                if (fieldsList.Contains("反馈距离"))
                {
                    if (sqlStr != "")
                        sqlStr += " union all ";
                    sqlStr += "select ID fbId,GIS图层,GIS编号 from " + dataRow["反馈表名"].ToString();
                    // A feedback record qualifies when 反馈距离, cast to float, is at most 30.0. Each
                    // branch exposes ID as fbId together with GIS图层 and GIS编号 for the join in
                    // feedbackSql2.
                    sqlStr += " where 1=1 and cast(反馈距离 as float)<=30.0 ";
                }
            }
            // If no table has 反馈距离, a placeholder with the same three columns and no rows keeps
            // feedbackSql2 valid; every person then gets no 合格反馈点数 value.
            if (sqlStr == "")
                sqlStr = "select 0 fbId,'' GIS图层,'' GIS编号 where 1=0";

            // A fed-back point counts as qualified only when its FeedbackID, GisLayer and
            // FieldValue all match a qualifying row (fbId, GIS图层, GIS编号) of the union.
            string feedbackSql2 = string.Format(@"select p.FeedbackMan,SUM(p.IsFeedback) as 合格反馈点数 from CIV_PATROL_TASK task  
                                       left join  CIV_PATROL_TASK_POINT p on task.ID=P.TASKID 
                                       join ({0})f on p.FeedbackID = f.fbId and p.GisLayer = f.GIS图层 and p.FieldValue = f.GIS编号
                                       where 1=1 and task.UserNames != '' and task.IsExist =1 ", sqlStr);
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                feedbackSql2 += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", dateTo, dateFrom);
            }
            feedbackSql2 += " and p.type=1 and p.IsFeedback=1 group by p.FeedbackMan";

            //在线时长统计
            string onlineSql = @"select 用户编号,SUM(cast(在线时长 as bigint)) as 累计在线时长,SUM(cast(有效时长 as bigint)) as 累计在线时长2,
                                                SUM(cast(在线里程 as bigint)) as 累计在线里程,SUM(cast(有效里程 as bigint)) as 累计在线里程2 from PATROLSTATISTICS online";
            // Online totals are filtered on an inclusive 在线日期 range. The "2" columns hold the
            // summed 有效 values, and those are the ones PersonCompregensiveWork reads.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                onlineSql += string.Format(" where online.在线日期 >= '{0}' and online.在线日期 <= '{1}'", dateFrom, dateTo);
            }
            onlineSql += " group by 用户编号";

            // This empty table is replaced by the query result below.
            DataTable dataTable = new DataTable();
            // Every staff row of t1 is kept. The name-keyed joins (t2, t3, t4, t6, t10) match on
            // 巡线员, and the ID-keyed joins (t5, t7, t8, t9) match on 用户ID. Where no row matches,
            // the value is DBNull, whose ToString() is "", and PersonCompregensiveWork treats ""
            // as 0. The ORDER BY on 站点, 巡线员 groups each station's rows together, which the
            // subtotal logic relies on.
            string sqlStrTemp = string.Format(@"select t1.*,t2.*,t3.*,
                                                      t4.上报事件数,t5.到位点数,t6.巡检总点数,t7.反馈点数,
                                                       t8.合格反馈点数,t9.累计在线时长,t9.累计在线时长2,t9.累计在线里程,t9.累计在线里程2,t10.反馈总点数 from
                                                       ({0}) t1 left join ({1}) t2 on t1.巡线员 = t2.cycleUser
                                                       left join ({2}) t3 on t1.巡线员 = t3.cycleUser1
                                                       left join ({3}) t4 on t1.巡线员 = t4.上报人名称
                                                       left join ({4}) t5 on t1.用户ID = t5.ArriveMan
                                                       left join ({5}) t6 on t1.巡线员 = t6.UserNames
                                                       left join ({6}) t7 on t1.用户ID = t7.FeedbackMan
                                                       left join ({7}) t8 on t1.用户ID = t8.FeedbackMan 
                                                       left join ({8}) t9 on t1.用户ID = t9.用户编号
                                                       left join ({9}) t10 on  t1.巡线员 = t10.UserNames
                                                       where 1=1
                                                       order by t1.站点,t1.巡线员", patrolSql, planTaskCyclebyTypeSql, totalPlanTaskCyclebyTypeSql, reportedEventSql, arriveSql, totalArriveSql2, feedbackSql, feedbackSql2, onlineSql, totalFeedbackSql2);
            dataTable = DatabaseHelper.Instance.ExecuteDataTable(sqlStrTemp, out errMsg);
            // On a failed final query the method returns null, and the caller reports that as an
            // empty result.
            if (dataTable == null || errMsg != "")
            {
                errMsg = "EX1004:获取'PersonnelWork'数据失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            return dataTable;
        }

        /*
         * 人员综合工作统计
        */
        public static ResultsEx<PersonCompregensiveWorkInfo> PersonCompregensiveWork(string station, string dateFrom, string dateTo, string sysType = "")
        {
            // say.say carries the status code and message, and say.getMe carries the list of
            // records returned to the caller.
            ResultsEx<PersonCompregensiveWorkInfo> say = new ResultsEx<PersonCompregensiveWorkInfo>();

            DataTable dataTable = PersonWork(station, dateFrom, dateTo,sysType);
            // A null table (query failure) and a table with no rows both end here with status
            // "1006".
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                say.say.statusCode = "1006";
                say.say.errMsg += "导出反馈记录为空";
                return say;
            }

            List<PersonCompregensiveWorkInfo> results = new List<PersonCompregensiveWorkInfo>();
            List<PersonCompregensiveWorkInfo> results2 = new List<PersonCompregensiveWorkInfo>();

            // First pass: builds one subtotal per station. ii marks the first row of the current
            // station block, and a block ends when the next row's 站点 differs or at the last row.
            // With stations A, A, B: at i = 1 the rows 0..1 are summed for A and ii becomes 2; at
            // i = 2 row 2 is summed for B.
            for (int i = 0, ii = 0; i < dataTable.Rows.Count; i++)
            {
                string stationName = Convert.ToString(dataTable.Rows[i]["站点"]);
                if ((i + 1 < dataTable.Rows.Count && !stationName.Equals(Convert.ToString(dataTable.Rows[i + 1]["站点"]))) || i + 1 == dataTable.Rows.Count)
                {
                    PersonCompregensiveWorkInfo results3 = new PersonCompregensiveWorkInfo();
                    TmpCondition tempInfo = new TmpCondition();
                    tempInfo.tmpstationName = stationName;
                    //计算到位情况和反馈情况统计
                    for (int ij = ii; ij <= i; ij++)
                    {
                        DataRow Newrows = dataTable.Rows[ij];
                        // An empty string means the left join found nothing, so it counts as 0.
                        tempInfo.tmparriveNum += Newrows["到位点数"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["到位点数"]);
                        tempInfo.tmptotalarriveNum += Newrows["巡检总点数"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["巡检总点数"]);

                        tempInfo.tmptotalfeedbackNum += Newrows["反馈总点数"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["反馈总点数"]);
                        tempInfo.tmpfeedbackNum += Newrows["反馈点数"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["反馈点数"]);
                        tempInfo.tmpgoodfeedbackNum += Newrows["合格反馈点数"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["合格反馈点数"]);

                        // The subtotal sums the 有效 columns (累计在线时长2, 累计在线里程2), not the raw online
                        // totals.
                        tempInfo.tmponLineTimeSum += Newrows["累计在线时长2"].ToString() == "" ? 0 : DBTool.ToDouble(Newrows["累计在线时长2"]);
                        tempInfo.tmponLineRoadSum += Newrows["累计在线里程2"].ToString() == "" ? 0 : DBTool.ToDouble(Newrows["累计在线里程2"]);

                        tempInfo.tmpreporteventNum += Newrows["上报事件数"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["上报事件数"]);

                        tempInfo.tmpcycle1 += Newrows["每三周一次"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每三周一次"]);
                        tempInfo.tmpcycle2 += Newrows["两天一次"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["两天一次"]);
                        tempInfo.tmpcycle3 += Newrows["十四天一次"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["十四天一次"]);
                        tempInfo.tmpcycle4 += Newrows["三天一次"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["三天一次"]);
                        tempInfo.tmpcycle5 += Newrows["每月一次"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每月一次"]);
                        tempInfo.tmpcycle6 += Newrows["每周一次"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每周一次"]);
                        tempInfo.tmpcycle7 += Newrows["每天一次"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每天一次"]);
                        tempInfo.totaltmpcycle1 += Newrows["每三周一次1"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每三周一次1"]);
                        tempInfo.totaltmpcycle2 += Newrows["两天一次1"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["两天一次1"]);
                        tempInfo.totaltmpcycle3 += Newrows["十四天一次1"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["十四天一次1"]);
                        tempInfo.totaltmpcycle4 += Newrows["三天一次1"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["三天一次1"]);
                        tempInfo.totaltmpcycle5 += Newrows["每月一次1"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每月一次1"]);
                        tempInfo.totaltmpcycle6 += Newrows["每周一次1"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每周一次1"]);
                        tempInfo.totaltmpcycle7 += Newrows["每天一次1"].ToString() == "" ? 0 : DBTool.ToInt(Newrows["每天一次1"]);
                    }
                    results3.stationName = tempInfo.tmpstationName;
                    // The subtotal row is marked by the user name "合计".
                    results3.userName = "合计";

                    results3.arriveNum = tempInfo.tmparriveNum;
                    results3.totalarriveNum = tempInfo.tmptotalarriveNum;
                    // Unreached points are the total minus the arrived points. The subtotal uses
                    // the raw sums, without the per-person cap applied in the second pass.
                    results3.NarriveNum = results3.totalarriveNum - results3.arriveNum;
                    if (results3.totalarriveNum == 0)
                    {
                        results3.arriveRate = "—";
                    }//当总点数为0时，设置到位率为—
                    if (results3.totalarriveNum != 0)
                    {
                        // The rate is a percentage rounded to two decimals with "%" appended. For
                        // example, 45 of 60 gives "75%", and 1 of 3 gives "33.33%".
                        results3.arriveRate = Convert.ToString(Math.Round(Convert.ToDouble(results3.arriveNum) / Convert.ToDouble(results3.totalarriveNum) * 100, 2)) + "%";
                    }
                    results3.feedbackNum = tempInfo.tmpfeedbackNum;
                    results3.totalfeedbackNum = tempInfo.tmptotalfeedbackNum;
                    results3.NfeedbackNum = results3.totalfeedbackNum - results3.feedbackNum;
                    if (results3.totalfeedbackNum == 0)
                    {
                        results3.feedbackRate = "—";
                    }//当总点数为0时，设置反馈率为—
                    if (results3.totalfeedbackNum != 0)
                    {
                        results3.feedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(results3.feedbackNum) / Convert.ToDouble(results3.totalfeedbackNum) * 100, 2)) + "%";
                    }
                    results3.goodfeedbackNum = tempInfo.tmpgoodfeedbackNum;
                    if (results3.feedbackNum == 0)
                    {
                        results3.goodfeedbackRate = "—";
                    }//当反馈点数为0时，设置合格率为—
                    if (results3.feedbackNum != 0)
                    {
                        // The qualified rate uses feedback done as its denominator, not total
                        // feedback points. For example, 8 qualified of 10 fed back gives "80%".
                        results3.goodfeedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(results3.goodfeedbackNum) / Convert.ToDouble(results3.feedbackNum) * 100, 2)) + "%";
                    }
                    // Divides by 3,600,000 and rounds to two decimals, so 7,200,000 becomes 2. The
                    // road sum below is divided by 1,000,000, so 2,500,000 becomes 2.5.
                    results3.onLineTimeSum = Math.Round(tempInfo.tmponLineTimeSum / (1000 * 3600), 2);
                    results3.onLineRoadSum = Math.Round(tempInfo.tmponLineRoadSum / 1000000.0, 2);
                    results3.reporteventNum = tempInfo.tmpreporteventNum;
                    // Each cycle value is "viewed/total"; for example, 3 viewed tasks of 5 weekly
                    // tasks gives "3/5".
                    results3.cycle1 = tempInfo.tmpcycle1.ToString() + "/" + tempInfo.totaltmpcycle1.ToString();
                    results3.cycle2 = tempInfo.tmpcycle2.ToString() + "/" + tempInfo.totaltmpcycle2.ToString();
                    results3.cycle3 = tempInfo.tmpcycle3.ToString() + "/" + tempInfo.totaltmpcycle3.ToString();
                    results3.cycle4 = tempInfo.tmpcycle4.ToString() + "/" + tempInfo.totaltmpcycle4.ToString();
                    results3.cycle5 = tempInfo.tmpcycle5.ToString() + "/" + tempInfo.totaltmpcycle5.ToString();
                    results3.cycle6 = tempInfo.tmpcycle6.ToString() + "/" + tempInfo.totaltmpcycle6.ToString();
                    results3.cycle7 = tempInfo.tmpcycle7.ToString() + "/" + tempInfo.totaltmpcycle7.ToString();
                    // The next station block starts on the row after this one.
                    ii = i + 1;
                    results2.Add(results3);
                }
            }
            // Second pass: builds one record per person. When the station changes from the
            // previous row, that previous station's subtotal is appended first, so each "合计" row
            // follows its station's people.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                PersonCompregensiveWorkInfo personInfo = new PersonCompregensiveWorkInfo();
                personInfo.stationName = Convert.ToString(dataTable.Rows[i]["站点"]);
                if (i != 0 && !personInfo.stationName.Equals(Convert.ToString(dataTable.Rows[i - 1]["站点"])))
                {
                    // The subtotal is found by station name, and the first match in results2 is
                    // used.
                    for (int iii = 0; iii < results2.Count; iii++)
                    {
                        string name = results2[iii].stationName;
                        if (dataTable.Rows[i - 1]["站点"].ToString().Equals(name))
                        {
                            results.Add(results2[iii]);
                            break;
                        }
                    }
                }

                personInfo.userName = Convert.ToString(row["巡线员"]);
                personInfo.reporteventNum = (row["上报事件数"].ToString() == "") ? 0 : Convert.ToInt32(row["上报事件数"]);
                personInfo.arriveNum = (row["到位点数"].ToString() == "") ? 0 : Convert.ToInt32(row["到位点数"]);
                personInfo.totalarriveNum = (row["巡检总点数"].ToString() == "") ? 0 : DBTool.ToInt(row["巡检总点数"]);
                // Arrived points are capped at the total, e.g. 12 arrived against 10 total becomes
                // 10, giving 0 unreached and "100%". The two counts come from differently keyed
                // joins (用户ID for arrivals, name for totals), so they can disagree.
                if (personInfo.arriveNum > personInfo.totalarriveNum)
                {
                    personInfo.arriveNum = personInfo.totalarriveNum;
                }
                personInfo.NarriveNum = personInfo.totalarriveNum - personInfo.arriveNum;
                if (personInfo.totalarriveNum == 0)
                {
                    personInfo.arriveRate = "—";
                }//当总点数为0时，设置到位率为—
                if (personInfo.totalarriveNum != 0)
                {
                    personInfo.arriveRate = Convert.ToString(Math.Round(Convert.ToDouble(personInfo.arriveNum) / Convert.ToDouble(personInfo.totalarriveNum) * 100, 2)) + "%";
                }
                personInfo.feedbackNum = (dataTable.Rows[i]["反馈点数"].ToString() == "") ? 0 : DBTool.ToInt(dataTable.Rows[i]["反馈点数"]);
                personInfo.totalfeedbackNum = (dataTable.Rows[i]["反馈总点数"].ToString() == "") ? 0 : DBTool.ToInt(dataTable.Rows[i]["反馈总点数"]);
                // Feedback done is capped at the feedback total in the same way.
                if (personInfo.feedbackNum > personInfo.totalfeedbackNum)
                {
                    personInfo.feedbackNum = personInfo.totalfeedbackNum;
                }
                personInfo.NfeedbackNum = personInfo.totalfeedbackNum - personInfo.feedbackNum;
                if (personInfo.totalfeedbackNum == 0)
                {
                    personInfo.feedbackRate = "—";
                }//当总点数为0时，设置反馈率为—
                if (personInfo.totalfeedbackNum != 0)
                {
                    personInfo.feedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(personInfo.feedbackNum) / Convert.ToDouble(personInfo.totalfeedbackNum) * 100, 2)) + "%";
                }
                personInfo.goodfeedbackNum = (dataTable.Rows[i]["合格反馈点数"].ToString() == "") ? 0 : DBTool.ToInt(dataTable.Rows[i]["合格反馈点数"]);
                if (personInfo.feedbackNum == 0)
                {
                    personInfo.goodfeedbackRate = "—";
                }//当反馈点数为0时，设置合格率为—
                if (personInfo.feedbackNum != 0)
                {
                    personInfo.goodfeedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(personInfo.goodfeedbackNum) / Convert.ToDouble(personInfo.feedbackNum) * 100, 2)) + "%";
                }

                // A missing side is shown as "0", so a person with no viewed tasks but 4 total
                // shows "0/4".
                personInfo.cycle1 = (dataTable.Rows[i]["每三周一次"].ToString() == "" ? "0" : dataTable.Rows[i]["每三周一次"].ToString()) + "/" + (dataTable.Rows[i]["每三周一次1"].ToString() == "" ? "0" : dataTable.Rows[i]["每三周一次1"].ToString());
                personInfo.cycle2 = (dataTable.Rows[i]["两天一次"].ToString() == "" ? "0" : dataTable.Rows[i]["两天一次"].ToString()) + "/" + (dataTable.Rows[i]["两天一次1"].ToString() == "" ? "0" : dataTable.Rows[i]["两天一次1"].ToString());
                personInfo.cycle3 = (dataTable.Rows[i]["十四天一次"].ToString() == "" ? "0" : dataTable.Rows[i]["十四天一次"].ToString()) + "/" + (dataTable.Rows[i]["十四天一次1"].ToString() == "" ? "0" : dataTable.Rows[i]["十四天一次1"].ToString());
                personInfo.cycle4 = (dataTable.Rows[i]["三天一次"].ToString() == "" ? "0" : dataTable.Rows[i]["三天一次"].ToString()) + "/" + (dataTable.Rows[i]["三天一次1"].ToString() == "" ? "0" : dataTable.Rows[i]["三天一次1"].ToString());
                personInfo.cycle5 = (dataTable.Rows[i]["每月一次"].ToString() == "" ? "0" : dataTable.Rows[i]["每月一次"].ToString()) + "/" + (dataTable.Rows[i]["每月一次1"].ToString() == "" ? "0" : dataTable.Rows[i]["每月一次1"].ToString());
                personInfo.cycle6 = (dataTable.Rows[i]["每周一次"].ToString() == "" ? "0" : dataTable.Rows[i]["每周一次"].ToString()) + "/" + (dataTable.Rows[i]["每周一次1"].ToString() == "" ? "0" : dataTable.Rows[i]["每周一次1"].ToString());
                personInfo.cycle7 = (dataTable.Rows[i]["每天一次"].ToString() == "" ? "0" : dataTable.Rows[i]["每天一次"].ToString()) + "/" + (dataTable.Rows[i]["每天一次1"].ToString() == "" ? "0" : dataTable.Rows[i]["每天一次1"].ToString());
                // Same scaling as the subtotal: divide by 3,600,000 (or 1,000,000 for road) and
                // round to two decimals.
                personInfo.onLineTimeSum = (dataTable.Rows[i]["累计在线时长2"].ToString() == "") ? 0 : Math.Round(Convert.ToDouble(row["累计在线时长2"]) / (1000 * 3600), 2);
                personInfo.onLineRoadSum = (dataTable.Rows[i]["累计在线里程2"].ToString() == "") ? 0 : Math.Round(Convert.ToDouble(row["累计在线里程2"]) / 1000000.0, 2);
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime beginTime = new DateTime();
                    DateTime endTime = new DateTime();
                    // TryParse results are not checked. A string that fails to parse leaves
                    // DateTime.MinValue.
                    DateTime.TryParse(dateFrom, out beginTime);
                    DateTime.TryParse(dateTo, out endTime);
                    // Adding one day makes the range inclusive: a range from the 1st to the 10th
                    // spans 10 days, so 10 online hours averages 1 per day.
                    endTime = endTime.AddDays(1);
                    personInfo.onLineTimeDaySum = Math.Round(personInfo.onLineTimeSum / ((endTime - beginTime).Days), 2);
                    personInfo.onLineRoadDaySum = Math.Round(personInfo.onLineRoadSum / ((endTime - beginTime).Days), 2);
                }
                else
                {
                    // Without a date range there is no day count, so the daily figures equal the
                    // totals.
                    personInfo.onLineTimeDaySum = personInfo.onLineTimeSum;
                    personInfo.onLineRoadDaySum = personInfo.onLineRoadSum;
                }
                results.Add(personInfo);
                // The last station has no following row to trigger the append above, so its
                // subtotal is added after its last person.
                if (i == dataTable.Rows.Count - 1)
                {
                    for (int iii = 0; iii < results2.Count; iii++)
                    {
                        string name = results2[iii].stationName;
                        if (dataTable.Rows[i]["站点"].ToString().Equals(name))
                        {
                            results.Add(results2[iii]);
                            break;
                        }
                    }
                }
            }

            // NO is 1-based and runs across the people and the "合计" rows in their final order.
            for (int i = 0; i < results.Count; i++)
            {
                results[i].NO = i + 1;
            }

            say.getMe = results;
            return say;
        }
        
        /*
         * 设备巡检情况统计
         * 其中DataRow的列取值，应该取自目标表的列名称，而不应该是sql语句中的别名 2016-08-24
        */
        public static ResultsEx<DevicePatrolStaticInfo> DevicePatrolStatic(string station, string dateFrom, string dateTo, string userName, string userID,string sysType = "")
        {
            // Follows the same result contract as PersonCompregensiveWork: status "1006" on an
            // empty or null table, otherwise the filled getMe list.
            ResultsEx<DevicePatrolStaticInfo> say = new ResultsEx<DevicePatrolStaticInfo>();
            //获取数据
            DataTable dataTable = DevicePatrolStaticDT(station, dateFrom, dateTo, userName, userID,sysType);
            //由于每一可能会出现无法查询数据-----所以需要判断
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                say.say.statusCode = "1006";
                say.say.errMsg += "查询记录为空";
                return say;
            }

            // No numbers the records from 1 in row order.
            int No = 0;
            foreach (DataRow row in dataTable.Rows)
            {


                DevicePatrolStaticInfo da = new DevicePatrolStaticInfo();

                da.No = ++No;
                da.stationName = row["站点"].ToString();
                da.userName = row["巡线员"].ToString();
                da.deviceType = row["设备类型"].ToString();
                da.deviceNo = row["设备编号"].ToString();
                da.arriveNum = DBTool.ToInt(row["到位数量"].ToString());
                da.taskNum = DBTool.ToInt(row["任务数量"].ToString());
                // arriveRate is the fraction text "arrived/tasks", not a percentage; 3 arrivals
                // out of 4 tasks gives "3/4".
                da.arriveRate = da.arriveNum.ToString() + "/" + da.taskNum.ToString();
                da.feedbackNum = DBTool.ToInt(row["反馈数量"].ToString());
                da.NfeedbackNum = DBTool.ToInt(row["需反馈数量"].ToString());
                // feedbackRate is likewise "反馈数量/需反馈数量", e.g. "2/5".
                da.feedbackRate = da.feedbackNum.ToString() + "/" + da.NfeedbackNum.ToString();
                
                say.getMe.Add(da);
            }

            return say;
        }
    }
}
