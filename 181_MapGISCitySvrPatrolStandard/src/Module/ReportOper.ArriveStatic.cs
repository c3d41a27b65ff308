/*
 * Builds statistics reports on maintenance, work-order groupings and patrol tasks, and exports
 * three of them to Excel. Each report follows one path: a query method assembles SQL text with
 * single quotes doubled, runs it through Robot.DatabaseHelper.Instance, and fills the getMe list
 * of a ResultsEx. A matching method copies that list into a DataTable with fixed headers and
 * passes it to Robot.ExportOper.Export2Excel, whose returned string and out status values become
 * its result. Wrapper methods put that string and its status into a new ResultsEx<string>. The
 * patrol report may first add missing columns to the task tables, and two data dictionary values
 * decide its extra joins and extra export columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Robot;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 碰接日报及月报操作
    /// </summary>
    partial class ReportOper
    {
        /// <summary>
        /// 获取碰接月报
        /// </summary>
        /// <returns></returns>
        public static string GetImpingBusinessReportFromUrl(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Export2Excel at the end assigns both out values again, so the caller receives the
            // export's status, not these presets.
            statusCode = "0000";
            errMsg = "";

            // Everything below reads getMe[0], so the monthly query must return at least one
            // element; indexing an empty list throws ArgumentOutOfRangeException before any table
            // is built.
            ResultsEx<Entity.ImpingBusinessSumInfo> results = GetImpingBusinessMonthReport(dateFrom, dateTo);

            DataTable dt = new DataTable();

            // The columns are added without a type, so each cell holds a string, and every name
            // here must match the key used in the row assignments below.
            dt.Columns.Add("序号");
            dt.Columns.Add("公司");
            dt.Columns.Add("月碰接数");
            dt.Columns.Add("碰接点个数");
            dt.Columns.Add("A类");
            dt.Columns.Add("B类");
            dt.Columns.Add("C类");
            dt.Columns.Add("取消");
            dt.Columns.Add("延迟恢复供气");

            // One detail row per station entry in getMe[0].info, numbered from 1, so index 0 gets
            // 序号 "1".
            for (int i = 0; i < results.getMe[0].info.Count; i++)
            {
                DataRow row = dt.NewRow();

                row["序号"] = (i + 1).ToString();
                row["公司"] = results.getMe[0].info[i].Station;
                row["月碰接数"] = results.getMe[0].info[i].月碰接数;
                row["碰接点个数"] = results.getMe[0].info[i].碰接点个数;
                row["A类"] = results.getMe[0].info[i].A类;
                row["B类"] = results.getMe[0].info[i].B类;
                row["C类"] = results.getMe[0].info[i].C类;
                row["取消"] = results.getMe[0].info[i].取消;
                row["延迟恢复供气"] = results.getMe[0].info[i].延迟恢复供气;

                dt.Rows.Add(row);
            }

            // A closing totals row with an empty 序号 and 合计 as the company. Its values come from
            // the precomputed total fields of getMe[0]; they are not summed from the detail rows.
            DataRow row1 = dt.NewRow();

            row1["序号"] = "";
            row1["公司"] = "合计";
            row1["月碰接数"] = results.getMe[0].月碰接数合计;
            row1["碰接点个数"] = results.getMe[0].碰接点个数合计;
            row1["A类"] = results.getMe[0].A类合计;
            row1["B类"] = results.getMe[0].B类合计;
            row1["C类"] = results.getMe[0].C类合计;
            row1["取消"] = results.getMe[0].取消合计;
            row1["延迟恢复供气"] = results.getMe[0].延迟恢复供气合计;

            dt.Rows.Add(row1);

            return Robot.ExportOper.Export2Excel(dt, "碰接业务月统计报表", out statusCode, out errMsg);
        }

        /// <summary>
        /// 设备养护绩效考核日报
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<Entity.EquipmentMaintanceAppraiseInfo> GetEquipmentMaintanceAppraiseDairyReport(string dateFrom, string dateTo, string station)
        {
            ResultsEx<Entity.EquipmentMaintanceAppraiseInfo> results = new ResultsEx<Entity.EquipmentMaintanceAppraiseInfo>();
            string err = "";

            // sql1 lists distinct station-group and user name pairs from the user, role and group
            // tables, limited to groups.类型 = 2. It is used only as the T1 subquery inside sql3 and
            // sql4.
            string sql1 = @"select distinct groups.名称 as 站点, users.名称 as 人员 from FLOW_USERS users join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                               join FLOW_GROUPS groups on roles.机构ID = groups.机构ID where groups.类型 = 2 ";
            // A given station is matched exactly, with quotes doubled so O'Neil becomes O''Neil.
            // Otherwise, in SQL Server the brackets make the underscore literal, so only group
            // names starting with 站点_ match.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql1 += string.Format(" and groups.名称 = '{0}'", station.Replace("'", "''"));
            }
            else
            {
                sql1 += " and groups.名称 like '站点[_]%'";
            }

            // Looks up the ledger, task and feedback table names configured for 调压器养护. Both sides
            // carry the same constant column, so every A row pairs with every B row, and only the
            // first pair is used below.
            string sql = @"select A.设备台账表,A.设备任务表,B.设备反馈表 from 
                            (select distinct 设备台账表,设备任务表,'调压器养护' as 调压器养护 from 设备养护配置表 where 业务名称 = '调压器养护') A join
                            (select distinct 设备反馈表,'调压器养护' as 调压器养护 from 设备养护反馈配置表  with(nolock) where 业务名称 = '调压器养护') B 
                            on A.调压器养护 = B.调压器养护";

            DataTable dt1 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            string plan = "";
            string replenish = "";
            string feedback = "";

            // A failed configuration query returns at once with statusCode "1003", the database
            // message and an empty getMe. The later queries throw instead.
            if (dt1 == null || err != "")
            {
                results.say.statusCode = "1003";

                results.say.errMsg = err;

                return results;
            }
            else
            {
                if (dt1.Rows.Count > 0)
                {
                    plan = dt1.Rows[0]["设备台账表"].ToString();
                    replenish = dt1.Rows[0]["设备任务表"].ToString();
                    feedback = dt1.Rows[0]["设备反馈表"].ToString();
                }

                // d becomes the day after dateTo and serves as an exclusive upper bound, so a
                // dateTo of day N still keeps completions made late on day N. If parsing fails, d
                // starts from DateTime.MinValue. It is later formatted with its default ToString,
                // which follows the current culture.
                DateTime d = new DateTime();
                DateTime.TryParse(dateTo, out d);
                d = d.AddDays(1);

                string sql2 = "";

                // sql3 and sql4 both embed sql2 as a subquery, so the whole report depends on all
                // three table names being found.
                if (!string.IsNullOrWhiteSpace(plan) && !string.IsNullOrWhiteSpace(replenish) && !string.IsNullOrWhiteSpace(feedback))
                {
                    // For each completed task, joins the ledger row and its feedback and expands
                    // the comma-wrapped 维护执行人 into one row per user whose name appears between
                    // commas. 人数 is the comma count minus 1, so ",a,b," gives 3 − 1 = 2, and each
                    // person gets 绩效分值 / 人数, so a score of 5 gives 2.50 each. The outer grouping
                    // counts those rows and sums the shares per station and name.
                    sql2 = string.Format(@" select 所属站点, 名称, count(*) as 调压器保养次数, sum(平均绩效分值) as 调压器积分 from
                                        (select t3.ID,t3.养护类型,t1.所属站点,t1.绩效分值,t3.维护执行人,(len(维护执行人) - len(replace(维护执行人,',',''))-1) as 人数,  
                                        cast( (t1.绩效分值  / ((len(维护执行人) - len(replace(维护执行人,',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on t3.维护执行人 like '%,' + users.名称 + ',%'
                                        where t2.是否完成 = 1 ", plan, replenish, feedback);
                    // The completion-time filter is applied only when both dates are given, from
                    // dateFrom inclusive up to d exclusive.
                    if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                    {
                        sql2 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 < '{1}'", dateFrom.Replace("'", "''"), d);
                    }
                    // Closes the derived table T and groups by station and person, giving one
                    // count and one point sum per maintainer.
                    sql2 += " ) T group by 所属站点,名称";
                }

                // The WHERE clause keeps only rows where the left join found a T2 match, so
                // stations whose users completed no maintenance in the range are left out.
                string sql3 = string.Format(@"select distinct T1.站点 from ({0}) T1 left join ({1}) T2 on T1.站点 = T2.所属站点 and T1.人员 = T2.名称
                                               where 名称 is not null or 调压器保养次数 is not null or 调压器积分 is not null", sql1, sql2);

                DataTable dt3 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql3, out err);

                if (dt3 == null || err != "")
                {
                    throw new Exception(err);
                }

                // For each station, sql1 and sql2 run again, filtered to that station and under
                // the same match condition. N stations therefore cost N more queries.
                foreach (DataRow pRow in dt3.Rows)
                {
                    Entity.EquipmentMaintanceAppraiseInfo info = new Entity.EquipmentMaintanceAppraiseInfo();

                    double jf = 0;
                    List<Entity.EquipmentMaintanceInfo> emInfo = new List<Entity.EquipmentMaintanceInfo>();

                    string sql4 = string.Format(@"select T1.站点, T2.名称, T2.调压器保养次数, T2.调压器积分 from ({0}) T1 left join ({1}) T2 
                                        on T1.站点 = T2.所属站点 and T1.人员 = T2.名称
                                        where 站点 = '{2}' and (名称 is not null or 调压器保养次数 is not null or 调压器积分 is not null)", sql1, sql2, pRow["站点"].ToString().Replace("'", "''"));

                    DataTable dt4 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql4, out err);

                    if (dt4 == null || err != "")
                    {
                        throw new Exception(err);
                    }

                    foreach (DataRow row in dt4.Rows)
                    {
                        Entity.EquipmentMaintanceInfo em = new Entity.EquipmentMaintanceInfo();

                        em.Station = CityServer.Lawer.DBTool.ToString(row["站点"]);
                        em.维护员 = CityServer.Lawer.DBTool.ToString(row["名称"]);
                        em.完成调压器保养次数 = CityServer.Lawer.DBTool.ToInt(row["调压器保养次数"]);
                        em.激励积分 = CityServer.Lawer.DBTool.ToDouble(row["调压器积分"]);
                        //统计积分
                        jf += em.激励积分;
                        //维护员信息
                        emInfo.Add(em);
                    }

                    info.emInfo = emInfo;
                    info.合计积分 = jf;
                    // The average is the station total divided by its number of maintainers,
                    // rounded to 2 places: 2.5 + 3 + 4 = 9.5 over 3 gives 3.17. Zero rows would
                    // make this 0.0 / 0.0, which is NaN.
                    info.平均积分 = Math.Round(jf / Convert.ToDouble(dt4.Rows.Count), 2);

                    results.getMe.Add(info);
                }
                return results;
            }

        }

        /// <summary>
        /// 获取设备养护绩效考核统计表的导出URL
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetEquipmentMaintanceAppraiseDairyReportExportUrl(string dateFrom, string dateTo, string station)
        {
            ResultsEx<string> results = new ResultsEx<string>();

            string statusCode = "";
            string errMsg = "";

            // The status and message come only from the Excel export. The URL is added to getMe
            // whatever the status is.
            string url = GetEquipmentMaintanceAppraiseDairyReportFromUrl(dateFrom, dateTo, station, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(url);

            return results;
        }

        /// <summary>
        /// 获取设备养护绩效考核统计表的URL
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static string GetEquipmentMaintanceAppraiseDairyReportFromUrl(string dateFrom, string dateTo,
            string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Only getMe is used, so a "1003" result from the report turns into a sheet with
            // headers and no rows. Exceptions thrown by the report propagate to the caller.
            List<Entity.EquipmentMaintanceAppraiseInfo> info = GetEquipmentMaintanceAppraiseDairyReport(dateFrom, dateTo, station).getMe;

            DataTable dt = new DataTable();

            dt.Columns.Add("公司");
            dt.Columns.Add("序号");
            dt.Columns.Add("维护员");
            dt.Columns.Add("完成调压器保养（台）");
            dt.Columns.Add("激励积分");


            foreach (Entity.EquipmentMaintanceAppraiseInfo item in info)
            {
                // 序号 starts again at 1 for each station block.
                for (int i = 0; i < item.emInfo.Count; i++)
                {
                    DataRow row = dt.NewRow();
                    row["公司"] = item.emInfo[i].Station;
                    row["序号"] = (i + 1).ToString();
                    row["维护员"] = item.emInfo[i].维护员;

                    row["完成调压器保养（台）"] = item.emInfo[i].完成调压器保养次数;

                    row["激励积分"] = item.emInfo[i].激励积分;

                    dt.Rows.Add(row);
                }
                // Each station block ends with a summary row. The labels go into the 序号 and
                // 完成调压器保养（台） columns and the values into 维护员 and 激励积分, so the row reads label,
                // total, label, average. This works because every column is an untyped string
                // column.
                DataRow row1 = dt.NewRow();
                row1["公司"] = "";
                row1["序号"] = "合计积分";
                row1["维护员"] = item.合计积分;

                row1["完成调压器保养（台）"] = "平均积分";

                row1["激励积分"] = item.平均积分;

                dt.Rows.Add(row1);
            }

            return Robot.ExportOper.Export2Excel(dt, "碰接业务月统计报表", out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取工单分组分类
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<Entity.CaseType> CaseType()
        {
            string err = "";
            ResultsEx<Entity.CaseType> results = new ResultsEx<Entity.CaseType>();
            // Returns the distinct non-empty 分组类型 values. GetPatrolAndKeyPointArriveStaticReport
            // matches its taskType against this same column.
            string sql = "select distinct 分组类型 from 工单设备反馈配置表 where 分组类型 <> ''";

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out err);

            if (dt == null || err != "")
                throw new Exception(err);

            foreach (DataRow row in dt.Rows)
            {
                Entity.CaseType type = new Entity.CaseType
                {
                    type = CityServer.Lawer.DBTool.ToString(row["分组类型"])
                };

                results.getMe.Add(type);
            }

            return results;
        }

        /// <summary>
        /// 巡线执行与关键点到位统计
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="userName"></param>
        /// <param name="planCreator"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="name"></param>
        /// <param name="isExist"></param>
        /// <param name="showUserStation"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.PatrolAndKeyPointArriveStatic> GetPatrolAndKeyPointArriveStaticReport(string taskType,
            string userID, string station, string userName, string planCreator,
            string dateFrom, string dateTo, string name, string isExist, string showUserStation = "0")
        {
            ResultsEx<Entity.PatrolAndKeyPointArriveStatic> results = new ResultsEx<Entity.PatrolAndKeyPointArriveStatic>();

            string err = "";
            // Adds a nullable IsCheck column when it is missing, because checkSql and
            // checkRectifySql below filter on it.
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "IsCheck", out err))
            {
                string sqlColumns = "alter Table CIV_PATROL_TASK_POINT add IsCheck int null";
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sqlColumns, ref err);
            }

            // Adds a nullable TaskState column when it is missing, because the base select names
            // TaskState and reads it into each result.
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "TaskState", out err))
            {
                string sqlColumns = "alter Table CIV_PATROL_TASK add TaskState varchar(50) null";
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sqlColumns, ref err);
            }

            // Only dispatched tasks form the base set. The filters below are ANDed onto it, and
            // without a validity filter only tasks with IsExist = 1 are kept.
            string sql = @"select ID,Name,Code,StartTime,EndTime,ArriveSum,FeedbackSum,TotalFBSum,TotalSum,PipeLenth,TotalLenth,TaskState,UserNames,Creator,Station from CIV_PATROL_TASK 
                           where CheckState='已派发'  ";

            //任务时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Keeps tasks whose period overlaps the requested range. A task running days 3–10
                // with a range of days 8–15 matches, since 3 ≤ 15 and 10 ≥ 8.
                sql += string.Format(" and StartTime<= '{0}' and EndTime >= '{1}' ", dateTo.Replace("'", "''"), dateFrom.Replace("'", "''"));
            }
            //任务名称
            if (!string.IsNullOrWhiteSpace(name))
            {
                sql += string.Format(" and Name like '%{0}%' ", name.Replace("'", "''"));
            }
            //站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // station is comma-separated, and each item must appear as a whole comma-wrapped
                // entry in Station, with the items ORed. "A,B" gives (Station like '%,A,%' or
                // Station like '%,B,%').
                List<string> stationWhere = new List<string>();
                foreach (string item in station.Split(','))
                {
                    stationWhere.Add(" Station like '%," + item.Replace("'", "''") + ",%'");
                }
                sql += string.Format(" and ({0}) ", string.Join(" or ", stationWhere));
            }
            else if (!string.IsNullOrWhiteSpace(userID))
            {
                ResultsEx<string> userStations = MyPlan.FetchPlanStationList(userID, "");
                List<string> stationWhere = new List<string>();
                foreach (string userstation in userStations.getMe)
                {
                    if (!string.IsNullOrEmpty(userstation))
                    {
                        stationWhere.Add(" Station like '%," + userstation.Replace("'", "''") + ",%' ");
                    }
                }
                if (stationWhere.Count > 0)
                {
                    sql += " and (" + string.Join(" or ", stationWhere) + ") ";
                }
            }
            //巡线员
            if (!string.IsNullOrWhiteSpace(userName))
            {
                // userName must match one whole comma-delimited entry of UserNames, not just part
                // of a name.
                sql += string.Format(" and UserNames like '%,{0},%' ", userName.Replace("'", "''"));
            }
            //计划创建人
            if (!string.IsNullOrWhiteSpace(planCreator))
            {
                sql += string.Format(" and Creator = '{0}' ", planCreator.Replace("'", "''"));
            }
            // "1" also keeps rows whose IsExist is null, and "0" keeps only explicit zeros. Any
            // other value, including blank, falls through to the IsExist = 1 default.
            if (!string.IsNullOrWhiteSpace(isExist) && isExist == "1")
            {
                sql += " and (IsExist = 1 or IsExist is null)";
            }
            else if (!string.IsNullOrWhiteSpace(isExist) && isExist == "0")
            {
                sql += " and IsExist = 0";
            }
            else
            {
                sql += " and IsExist =1 ";
            }
            //计划类型
            if (!string.IsNullOrWhiteSpace(taskType))
            {
                // taskType is mapped to layer names and each becomes FilterName like '%,layer%',
                // ORed together. The pattern has only a leading comma, so a layer also matches
                // entries that start with its name. The opening parenthesis comes with the first
                // row and the closing one after the loop, which is why both sit inside the
                // row-count check. A failed or empty lookup adds no type filter at all.
                string layerSql = "select 图层名称 from 工单设备反馈配置表 where 分组类型 ='" + taskType.Replace("'", "''") + "'";
                DataTable layerDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(layerSql, out err);
                if (layerDt != null && err == "" && layerDt.Rows.Count > 0)
                {
                    for (int i = 0; i < layerDt.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            sql += string.Format(" and (FilterName like '%,{0}%'", layerDt.Rows[i]["图层名称"].ToString().Replace("'", "''"));
                        }
                        else
                        {
                            sql += string.Format(" or FilterName like '%,{0}%'", layerDt.Rows[i]["图层名称"].ToString().Replace("'", "''"));
                        }
                    }
                    sql += ")";
                }
            }

            //不显示防汛任务
            string showFangxun = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("巡检详情显示防汛任务");
            // Tasks of flood-control plans are excluded only when the dictionary value is exactly
            // 否 and the plan table has a fangxunLevel column. Excluded plans are those whose
            // fangxunLevel is neither null nor empty.
            if (showFangxun == "否" && Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "fangxunLevel", out err))
            {
                string fangxunSql = @"select [ID] from [CIV_PATROL_PLAN]
                                    where ([fangxunLevel] is not null and [fangxunLevel] <> '')";
                sql += " and planId not in (" + fangxunSql + ")";
            }

            //整改与抽查数据
            string zhenggaishuju = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("显示设备完好率");
            // The export method reads the same dictionary key to decide whether to add the
            // matching columns, so the two stay aligned.
            if (zhenggaishuju == "1")
            {
                string eventSql = "select 事件主表 from 工单事件配置表 where 事件名称='整改事件'";
                DataTable eventDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(eventSql, out err);
                // With no 整改事件 configuration the query is not wrapped, and the four count columns
                // do not exist. Reading them below then throws inside the try, and its empty catch
                // leaves those counts and rates unset.
                if (eventDt != null && eventDt.Rows.Count > 0)
                {
                    string eventTable = eventDt.Rows[0]["事件主表"].ToString();
                    // Counts non-deleted events with a plan number per 巡检计划编号.
                    string rectifySql = string.Format(@"select 巡检计划编号,count(事件编号) as 整改数 from {0} where (是否删除 is null or 是否删除 <> 1) and 
                                      (巡检计划编号 is not null and 巡检计划编号 <> '') group by 巡检计划编号", eventTable);
                    // Counts the same events whose rectification work order, reached through
                    // 工单流程状态表, is marked 已整改.
                    string rectifiedSql = string.Format(@"select 巡检计划编号, count(整改情况) as 已整改 from {0} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                                            join 绍兴整改工单表 t3 on t2.工单编号 = t3.工单编号
                                            where (t1.是否删除 is null or t1.是否删除 <> 1) and (t1.巡检计划编号 is not null and t1.巡检计划编号 <> '') 
                                            and 整改情况 = '已整改' group by 巡检计划编号", eventTable);
                    // Counts spot-checked points per task.
                    string checkSql = "select taskID,count(*) as 抽查数 from CIV_PATROL_TASK_POINT where IsCheck=1 group by taskID";
                    // Counts, per task, spot-checked points that have a non-invalid, non-deleted
                    // event with the same GIS layer and number. The event's plan number must equal
                    // the code of that same valid task.
                    string checkRectifySql = string.Format(@"select a.taskID,count(*) as 抽查整改数
                                                from {0} b join CIV_PATROL_TASK_POINT a on a.GisLayer = b.GIS图层 and a.FieldValue = b.GIS编号 
                                                join CIV_PATROL_TASK c on b.巡检计划编号 = c.code and a.taskID=c.ID
                                                where b.事件状态 != '无效' and c.IsExist =1 and (b.是否删除 is null or b.是否删除 <> 1) and 
                                                (b.巡检计划编号 is not null and b.巡检计划编号 <> '') and a.IsCheck = 1
                                                group by a.taskID", eventTable);
                    // Wraps the filtered task query as T1. Plan-level counts join on the task code
                    // and point-level counts on the task ID. Left joins keep tasks with no counts,
                    // whose nulls become "0" below.
                    sql = string.Format(@"select T1.*, T2.整改数, T3.已整改, T4.抽查数, T5.抽查整改数 from ({0}) T1 left join ({1}) T2 on T1.code = T2.巡检计划编号
                                      left join ({2}) T3 on T1.code = T3.巡检计划编号 
                                      left join ({3}) T4 on T1.ID = T4.taskID
                                      left join ({4}) T5 on T1.ID = T5.taskID", sql, rectifySql, rectifiedSql, checkSql, checkRectifySql);
                }
            }

            // Appended after any wrapping. It still works because StartTime is exposed by T1.* in
            // the outer select.
            sql += "  order by StartTime desc";

            DataTable normalDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            if (normalDt == null || err != "")
            {
                throw new Exception(err);
            }
            foreach (DataRow row in normalDt.Rows)
            {
                Entity.PatrolAndKeyPointArriveStatic info = new Entity.PatrolAndKeyPointArriveStatic();
                info.TaskID = CityServer.Lawer.DBTool.ToString(row["ID"]);
                info.TaskName = CityServer.Lawer.DBTool.ToString(row["Name"]);
                // The stored lists are comma-wrapped, and trimming turns ",a,b," into "a,b" for
                // display.
                info.UserNames = CityServer.Lawer.DBTool.ToString(row["UserNames"]).Trim(',');
                info.planCreator = CityServer.Lawer.DBTool.ToString(row["Creator"]).Trim(',');
                info.Station = CityServer.Lawer.DBTool.ToString(row["Station"]).Trim(',');
                info.TaskState = CityServer.Lawer.DBTool.ToString(row["TaskState"]);
                //情况记录
                info.ArriveNum = CityServer.Lawer.DBTool.ToString(row["ArriveSum"]);
                info.ArriveTotalNum = CityServer.Lawer.DBTool.ToString(row["TotalSum"]);
                info.FeedbackNum = CityServer.Lawer.DBTool.ToString(row["FeedbackSum"]);
                // When TotalFBSum converts to 0, the feedback total falls back to TotalSum. Every
                // later rate that divides by FeedbackTotalNum uses this fallback value.
                info.FeedbackTotalNum = CityServer.Lawer.DBTool.ToInt(row["TotalFBSum"]) == 0 ? CityServer.Lawer.DBTool.ToString(row["TotalSum"]) : CityServer.Lawer.DBTool.ToString(row["TotalFBSum"]);
                // Lengths are divided by 1000 and rounded to 2 places to fit the 公里 header, so
                // 1234 becomes 1.23.
                info.CoverLineLength = Math.Round((CityServer.Lawer.DBTool.ToDouble(row["PipeLenth"]) / 1000), 2).ToString();
                info.CoverLineTotalLength = Math.Round((CityServer.Lawer.DBTool.ToDouble(row["TotalLenth"]) / 1000), 2).ToString();

                // The zero check compares the string "0". With ArriveSum 3 and TotalSum 8 the rate
                // is 37.5%.
                if (info.ArriveTotalNum == "0")
                {
                    info.ArriveRate = "0%";
                }
                else
                {
                    info.ArriveRate = Convert.ToString(Math.Round((CityServer.Lawer.DBTool.ToDouble(row["ArriveSum"]) / CityServer.Lawer.DBTool.ToDouble(row["TotalSum"])) * 100, 2)) + "%";
                }

                if (info.FeedbackTotalNum == "0")
                {
                    info.FeedbackRate = "0%";
                }
                else
                {
                    info.FeedbackRate = Convert.ToString(Math.Round((CityServer.Lawer.DBTool.ToDouble(row["FeedbackSum"]) / CityServer.Lawer.DBTool.ToDouble(info.FeedbackTotalNum)) * 100, 2)) + "%";
                }

                // The coverage rate is computed from the already rounded kilometre strings: 1234
                // over 2000 gives 1.23 / 2 = 61.5%. A total that rounds to 0 gives "0" and
                // therefore 0%.
                if (info.CoverLineTotalLength == "0")
                {
                    info.CoverLineRate = "0%";
                }
                else
                {
                    info.CoverLineRate = Convert.ToString(Math.Round((CityServer.Lawer.DBTool.ToDouble(info.CoverLineLength) / CityServer.Lawer.DBTool.ToDouble(info.CoverLineTotalLength)) * 100, 2)) + "%";
                }

                info.StartTime = CityServer.Lawer.DBTool.ToDateString(row["StartTime"]);
                info.EndTime = CityServer.Lawer.DBTool.ToDateString(row["EndTime"]);

                if (zhenggaishuju == "1")
                {
                    // Assignments stop at the first exception. Fields after the failing one keep
                    // whatever they held, because the catch is empty.
                    try
                    {
                        // Null or empty counts from the left joins are stored as "0", so the zero
                        // checks below can compare strings.
                        info.QualifyFectificationNum = CityServer.Lawer.DBTool.ToString(row["已整改"]) == "" ? "0" : CityServer.Lawer.DBTool.ToString(row["已整改"]);
                        info.FectificationNum = CityServer.Lawer.DBTool.ToString(row["整改数"]) == "" ? "0" : CityServer.Lawer.DBTool.ToString(row["整改数"]);
                        info.CheckNum = CityServer.Lawer.DBTool.ToString(row["抽查数"]) == "" ? "0" : CityServer.Lawer.DBTool.ToString(row["抽查数"]);
                        info.CheckIntactNum = CityServer.Lawer.DBTool.ToString(row["抽查整改数"]) == "" ? "0" : CityServer.Lawer.DBTool.ToString(row["抽查整改数"]);

                        if (info.FeedbackTotalNum == "0")
                        {
                            info.EquipmentGoodRate = "100%";
                        }
                        else
                        {
                            // The good rate is 100 minus the share of unresolved rectifications.
                            // With 5 rectifications, 3 done and a feedback total of 40, it is 100
                            // − (2 / 40 × 100) = 95%. With no feedback total it is 100%.
                            info.EquipmentGoodRate = Convert.ToString(100 - Math.Round((CityServer.Lawer.DBTool.ToDouble(info.FectificationNum) - CityServer.Lawer.DBTool.ToDouble(info.QualifyFectificationNum)) / CityServer.Lawer.DBTool.ToDouble(info.FeedbackTotalNum) * 100, 2)) + "%";
                        }

                        if (info.CheckNum == "0")
                        {
                            info.CheckIntactRate = "0%";
                        }
                        else
                        {
                            // The spot-check rectification share is 抽查整改数 over 抽查数, so 2 of 8
                            // gives 25%.
                            info.CheckIntactRate = Convert.ToString(Math.Round(CityServer.Lawer.DBTool.ToDouble(info.CheckIntactNum) / CityServer.Lawer.DBTool.ToDouble(info.CheckNum) * 100, 2)) + "%";
                        }

                        if (info.FeedbackTotalNum == "0")
                        {
                            info.CheckRate = "0%";
                        }
                        else
                        {
                            // The check rate and the rectification rate below both divide by the
                            // feedback total; 4 checks over 40 gives 10%.
                            info.CheckRate = Convert.ToString(Math.Round(CityServer.Lawer.DBTool.ToDouble(info.CheckNum) / CityServer.Lawer.DBTool.ToDouble(info.FeedbackTotalNum) * 100, 2)) + "%";
                        }

                        if (info.FeedbackTotalNum == "0")
                        {
                            info.IntactRate = "0%";
                        }
                        else
                        {
                            info.IntactRate = Convert.ToString(Math.Round(CityServer.Lawer.DBTool.ToDouble(info.FectificationNum) / CityServer.Lawer.DBTool.ToDouble(info.FeedbackTotalNum) * 100, 2)) + "%";
                        }
                    }
                    catch
                    {
                    }
                }

                results.getMe.Add(info);

            }

            return results;
        }

        /// <summary>
        /// 获取巡检与关键点到位情况表的URL
        /// </summary>
        /// <param name="taskType">计划类型</param>
        /// <param name="userID">人员ID</param>
        /// <param name="station">工区</param>
        /// <param name="userName">巡线员</param>
        /// <param name="planCreator">计划创建人</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="name">任务名称</param>
        /// <param name="isExist">是否有效</param>
        /// <returns>Url</returns>
        public static string PatrolAndKeyPointArriveStaticReportExportUrl(string taskType, string userID, string station, string userName, string planCreator,
            string dateFrom, string dateTo, string name, string isExist, string showUserStation, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Runs the same query with the same filters. Any exception from it propagates, and
            // Export2Excel is not reached.
            List<Entity.PatrolAndKeyPointArriveStatic> results = GetPatrolAndKeyPointArriveStaticReport(taskType, userID, station, userName, planCreator, dateFrom, dateTo, name, isExist, showUserStation).getMe;

            DataTable dt = new DataTable();

            #region DataTable

            dt.Columns.Add("序号");
            dt.Columns.Add("计划名称");

            // The row writes below use the same condition. Writing to a column that was never
            // added would throw.
            if (showUserStation == "1")
            {
                dt.Columns.Add("巡线员");
                dt.Columns.Add("站点");
            }
            dt.Columns.Add("到位点");
            dt.Columns.Add("反馈点");
            dt.Columns.Add("管线覆盖(公里)");
            // Read again here, independently of the query method, to decide whether the four count
            // columns and the four rate columns exist.
            string zhenggaishuju = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("显示设备完好率");
            if (zhenggaishuju=="1")
            {
                dt.Columns.Add("整改合格数");
                dt.Columns.Add("整改总数");
                dt.Columns.Add("抽查整改数");
                dt.Columns.Add("抽查数");
            }
            dt.Columns.Add("任务开始时间");
            dt.Columns.Add("任务结束时间");
            dt.Columns.Add("到位率");
            dt.Columns.Add("反馈率");
            dt.Columns.Add("管线覆盖率");
            if (zhenggaishuju == "1")
            {
                dt.Columns.Add("设备完好率");
                dt.Columns.Add("抽查整改率");
                dt.Columns.Add("抽查率");
                dt.Columns.Add("整改率");
            }

            #endregion

            for (int i = 0; i < results.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["序号"] = (i + 1).ToString();
                row["计划名称"] = results[i].TaskName;
                if (showUserStation == "1")
                {
                    row["巡线员"] = results[i].UserNames;
                    row["站点"] = results[i].Station;
                }
                // The point and length cells are written as "done/total", for example "3/8".
                row["到位点"] = results[i].ArriveNum + "/" + results[i].ArriveTotalNum;
                row["反馈点"] = results[i].FeedbackNum + "/" + results[i].FeedbackTotalNum;
                row["管线覆盖(公里)"] = results[i].CoverLineLength + "/" + results[i].CoverLineTotalLength;
                if(zhenggaishuju=="1")
                {
                    row["整改合格数"] = results[i].QualifyFectificationNum;
                    row["整改总数"] = results[i].FectificationNum;
                    row["抽查整改数"] = results[i].CheckIntactNum;
                    row["抽查数"] = results[i].CheckNum;
                }
                row["任务开始时间"] = results[i].StartTime;
                row["任务结束时间"] = results[i].EndTime;
                row["到位率"] = results[i].ArriveRate;
                row["反馈率"] = results[i].FeedbackRate;
                row["管线覆盖率"] = results[i].CoverLineRate;
                if (zhenggaishuju=="1")
                {
                    row["设备完好率"] = results[i].EquipmentGoodRate;
                    row["抽查整改率"] = results[i].CheckIntactRate;
                    row["抽查率"] = results[i].CheckRate;
                    row["整改率"] = results[i].IntactRate;
                }
                dt.Rows.Add(row);
            }

            return Robot.ExportOper.Export2Excel(dt, "巡检及关键点到位情况统计表", out statusCode, out errMsg);
        }

        /// <summary>
        /// 导出巡检及关键点到位统计报表
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="userName"></param>
        /// <param name="planCreator"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="name"></param>
        /// <param name="isExist"></param>
        /// <param name="showUserStation"></param>
        /// <returns></returns>
        public static ResultsEx<string> ExportPatrolAndKeyPointArriveStaticReport(string taskType, string userID,
            string station, string userName, string planCreator, string dateFrom, string dateTo,
            string name, string isExist, string showUserStation = "0")
        {

            ResultsEx<string> results = new ResultsEx<string>();

            string statusCode = "";
            string errMsg = "";

            // The URL and the export status go into the result together. getMe receives the URL
            // even when the status reports an error.
            string url = PatrolAndKeyPointArriveStaticReportExportUrl(taskType, userID, station, userName, planCreator,
            dateFrom, dateTo, name, isExist, showUserStation, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(url);

            return results;
        }
    }
}
