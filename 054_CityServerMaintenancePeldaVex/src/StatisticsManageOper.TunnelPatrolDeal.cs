/*
 * Builds statistics queries for the maintenance system as SQL text, runs them through
 * DataBaseHelper and maps the returned DataTable rows into report models using DBTool conversions.
 * Each public method first passes its string filters through EscapeSqlValue, then adds WHERE
 * clauses to the query text. Results come back through out parameters: statusCode starts at "0000"
 * and is replaced by a method-specific code when a query yields a null table or non-blank error
 * text, and the list built so far is then returned. The two paged list methods count rows on the
 * unpaged SQL before wrapping it for paging or ordering it by 事件编号 descending. The rain evaluation
 * method runs eight aggregate queries in a fixed sequence and fills one shared model from all of
 * them.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 获取设施专项任务列表
        /// </summary>
        public List<FacilitySpecialTasksInfo> GetFacilitySpecialTasksList(int pageSize, int pageIndex, string dateFrom, string dateTo, string taskSource, string eventInfo, string station, out int totalNum, out string statusCode, out string errMsg)
        {
            // Out values must be assigned before any return; "0000" is the success code that the
            // failure branches below overwrite.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            // Every filter goes through EscapeSqlValue before it is formatted into the SQL text
            // below, because the query is assembled by string concatenation rather than
            // parameters.
            dateFrom = EscapeSqlValue(dateFrom);
            dateTo = EscapeSqlValue(dateTo);
            taskSource = EscapeSqlValue(taskSource);
            eventInfo = EscapeSqlValue(eventInfo);
            station = EscapeSqlValue(station);
            List<FacilitySpecialTasksInfo> dataList = new List<FacilitySpecialTasksInfo>();

            // Joins each project record to its dispatch review by 工单编号, so projects without a
            // review row are left out. The aliases such as 合同编号 and 开工时间 are the column names the
            // mapping loop reads, and the 1=1 lets every later filter start with "and".
            string sql = string.Format(" select t.事件编号,t.事件状态,t.任务来源,t.立项编号 合同编号,t.立项申请项目名称 合同名称,t.项目描述 工程概况,t.计划开始时间 开工时间,t.计划结束时间 竣工时间,t.立项申请估算金额 工程预算,t1.施工单位 实施单位,t1.项目负责人" +
             "                                   from 专项维修立项信息表 t" +
             "                                   join  专项维修调度审核表 t1 on t.工单编号=t1.工单编号" +
             "                                   where 1=1 and (是否删除 !=1 or 是否删除 is null) ");
            // The date range is applied only when both ends are given, and then both bounds are
            // inclusive; a single bound on its own is ignored rather than used as an open range.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format("  and t.立项时间>='{0}' and t.立项时间<='{1}'", dateFrom, dateTo);
            }
            if (!string.IsNullOrWhiteSpace(taskSource))
            {
                sql += string.Format("  and t.任务来源 = '{0}'", taskSource);
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed and matched as a substring against description, number
                // and name; a match on any one of the three keeps the row.
                sql += string.Format("  and (t.项目描述 like '%{0}%' or t.立项编号 like '%{0}%' or t.立项申请项目名称 like '%{0}%')", eventInfo.Trim());
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format("  and  t.处理站点 like '%{0}%'", station);
            }
            // The total is counted on the filtered but unpaged SQL, so it reflects all matches
            // rather than one page. Its error text is replaced by the data query's below, so only
            // that query sets the error status.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // For pageSize 20 and pageIndex 3 this gives pageStart 41 and pageEnd 61, which
                // GetPagedQuerySql2 receives together with 事件编号 as the sort key.
                int pageStart = pageSize * (pageIndex - 1) + 1;
                int pageEnd = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "事件编号", pageStart, pageEnd, true);
            }
            else
            {
                // When either paging value is zero or negative, all matching rows come back,
                // newest 事件编号 first.
                sql += " order by 事件编号 desc";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text maps to 1008 with a fixed message, and the
            // still-empty list is returned.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return dataList;
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    FacilitySpecialTasksInfo model = new FacilitySpecialTasksInfo();
                    // 序号 is the position within the returned rows, so it restarts at 1 on every
                    // page; the first row of page 3 is also numbered 1.
                    model.序号 = i + 1;
                    model.任务来源 = DBTool.ToString(row["任务来源"]);
                    model.合同编号 = DBTool.ToString(row["合同编号"]);
                    model.合同名称 = DBTool.ToString(row["合同名称"]);
                    model.工程概况 = DBTool.ToString(row["工程概况"]);
                    // Paged results use DBTool's default date format, while the unpaged result
                    // includes the time of day as yyyy/MM/dd HH:mm:ss.
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        model.开工时间 = DBTool.ToDateString(row["开工时间"]);
                        model.竣工时间 = DBTool.ToDateString(row["竣工时间"]);
                    }
                    else
                    {
                        model.开工时间 = DBTool.ToDateString(row["开工时间"], "yyyy/MM/dd HH:mm:ss");
                        model.竣工时间 = DBTool.ToDateString(row["竣工时间"], "yyyy/MM/dd HH:mm:ss");
                    }

                    model.工程预算 = DBTool.ToString(row["工程预算"]);
                    // 任务进度 is filled from 事件状态, the event status column, not from a separate
                    // progress value.
                    model.任务进度 = DBTool.ToString(row["事件状态"]);
                    model.实施单位 = DBTool.ToString(row["实施单位"]);
                    model.项目负责人 = DBTool.ToString(row["项目负责人"]);
                    dataList.Add(model);
                }
            }
            return dataList;
        }

        /// <summary>
        /// 获取雨后评估
        /// </summary>
        public List<AfterRainEvaluateInfo> GetAfterRainEvaluateInfo(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Unlike the list methods, this method always appends the date filters without
            // checking for blanks, so both bounds are expected to be set.
            dateFrom = EscapeSqlValue(dateFrom);
            dateTo = EscapeSqlValue(dateTo);
            List<AfterRainEvaluateInfo> dataList = new List<AfterRainEvaluateInfo>();

            // One model collects the results of all eight queries. It is added to the list only
            // after the last query succeeds, so any failure returns an empty list and discards the
            // values gathered so far.
            AfterRainEvaluateInfo model = new AfterRainEvaluateInfo();

            // Buckets response time as minutes from 上报时间 to the repair order's 到场时间: under 30, 30
            // to 59, and 60 or more. A report at 10:00 with arrival at 10:45 gives 45 and counts
            // in 中间时间. An alert with no linked order or no arrival time yields a NULL difference,
            // matches no case and is counted in none of the three.
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(
            "select " +
            "SUM(case when DATEDIFF(minute,t1.上报时间,t3.到场时间)<30 then 1 else 0 end) as  小于三十分钟," +
            "SUM(case when DATEDIFF(minute, t1.上报时间, t3.到场时间) < 60 and DATEDIFF(minute, t1.上报时间, t3.到场时间) >= 30 then 1 else 0 end) as 中间时间," +
            "SUM(case when DATEDIFF(minute, t1.上报时间, t3.到场时间) >= 60 then 1 else 0 end) as 大于六十分钟" +
            " FROM 警情信息表 t1 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 left join 抢险工单信息表 t3 on t2.工单编号=t3.工单编号"+
            string.Format("  where t1.上报时间>='{0}' and t1.上报时间<='{1}'", dateFrom, dateTo), out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                errMsg = "响应评估查询错误！";
                return dataList;
            }
            // An aggregate without GROUP BY always yields exactly one row, which is why Rows[0] is
            // read here and after the next three queries without a row count check.
            model.responseTimeF = DBTool.ToString(dataTable.Rows[0]["小于三十分钟"]);
            model.responseTimeS = DBTool.ToString(dataTable.Rows[0]["中间时间"]);
            model.responseTimeT = DBTool.ToString(dataTable.Rows[0]["大于六十分钟"]);

            // Counts valid, non-deleted alerts by status; rows with any other status add to 全部 but
            // to none of the three status columns.
            dataTable = DataBaseHelper.ExecuteDataTable(
            "select " +
            " COUNT(*) as 全部," +
            "SUM(case when 事件状态='已处理' then 1 else 0 end) as 已处理," +
            "SUM(case when 事件状态='待处理' then 1 else 0 end) as 未处理,"+
            "SUM(case when 事件状态='处理中' then 1 else 0 end) as 处理中 "+
            " FROM 警情信息表 where 事件状态<>'无效' and 是否删除 is null" +
            string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom, dateTo), out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "处理评估查询错误！";
                return dataList;
            }
            model.dealTotal = DBTool.ToString(dataTable.Rows[0]["全部"]);
            model.dealCompleted = DBTool.ToString(dataTable.Rows[0]["已处理"]);
            model.dealUncompleted = DBTool.ToString(dataTable.Rows[0]["未处理"]);
            model.dealing = DBTool.ToString(dataTable.Rows[0]["处理中"]);

            // Totals vehicles, staff and cost from repair orders filtered on 总结时间 rather than
            // 上报时间, so an order is included according to when it was summarized, not when its
            // alert was reported.
            dataTable = DataBaseHelper.ExecuteDataTable(
            "select " +
            "SUM(出动车次) as 车次, " +
            "SUM(出动人员) as 人次,"+
            "SUM(费用) as 费用"+
            " FROM 抢险工单信息表 where 总结时间<='" + dateTo + "' and 总结时间>='" + dateFrom + "'", out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                errMsg = "物资评估查询错误！";
                return dataList;
            }
            model.arriveTrain = DBTool.ToString(dataTable.Rows[0]["车次"]);
            model.arrivePerson = DBTool.ToString(dataTable.Rows[0]["人次"]);
            model.arriveCost = DBTool.ToString(dataTable.Rows[0]["费用"]);

            // Counts orders whose problem field in each category is anything other than '正常'; one
            // order can count in several categories, and a NULL field fails the <> test and is not
            // counted.
            dataTable = DataBaseHelper.ExecuteDataTable(
            "select " +
            "SUM(case when 功能性问题内容 <> '正常' then 1 else 0 end) as 功能," +
            "SUM(case when 电源问题内容 <> '正常' then 1 else 0 end) as 电源," +
            "SUM(case when 结构性问题内容 <> '正常' then 1 else 0 end) as 结构," +
            "SUM(case when 其他问题内容 <> '正常' then 1 else 0 end) as 其他"+
            " FROM 抢险工单信息表 where 总结时间<='" + dateTo + "' and 总结时间 >='" + dateFrom + "'", out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "积水原因查询错误！";
                return dataList;
            }
            model.structuralProblems = DBTool.ToString(dataTable.Rows[0]["结构"]);
            model.functionalProblems = DBTool.ToString(dataTable.Rows[0]["功能"]);
            model.powerProblems = DBTool.ToString(dataTable.Rows[0]["电源"]);
            model.otherProblems = DBTool.ToString(dataTable.Rows[0]["其他"]);

            // Returns the count and the summed area, depth and duration of valid alerts reported
            // in the range.
            dataTable = DataBaseHelper.ExecuteDataTable(
            " select " +
            "count(*) as 个数,"+
            "sum(积水面积) as 积水总面积,"+
            "sum(积水深度) as 积水总深度,"+
            "sum(积水时长) as 积水总时长 FROM 警情信息表 where 事件状态<>'无效' and 是否删除 is null" +
            string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom, dateTo), out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "积水情况查询错误！";
                return dataList;
            }
            model.Total = DBTool.ToString(dataTable.Rows[0]["个数"]);
            model.TotalArea = DBTool.ToString(dataTable.Rows[0]["积水总面积"]);
            model.TotalTime = DBTool.ToString(dataTable.Rows[0]["积水总时长"]);
            model.TotalDepth = DBTool.ToString(dataTable.Rows[0]["积水总深度"]);

            // top 1 ordered descending gives the deepest alert and its address. With no alerts in
            // range the table is empty, hence the row check below.
            dataTable = DataBaseHelper.ExecuteDataTable(
            "SELECT top 1 " +
            "积水深度 as 积水最大深度 ,事发地址" +
            " FROM  警情信息表 where 事件状态<>'无效' and 是否删除 is null and 上报时间<='" + dateTo + "' and 上报时间>='" + dateFrom + "' order by 积水深度 desc", out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1005";
                errMsg = "积水最大深度查询错误！";
                return dataList;
            }
            if (dataTable.Rows.Count != 0)
            {
                model.depthest = DBTool.ToString(dataTable.Rows[0]["积水最大深度"]);
                model.bigestAreaAddress = DBTool.ToString(dataTable.Rows[0]["事发地址"]);
            }
            else
            {
                model.bigestAreaAddress = "";
                model.depthest = "";
            }

            // Same pattern for the largest area. When no row comes back, the two fields are not
            // assigned here, unlike the depth case above.
            dataTable = DataBaseHelper.ExecuteDataTable(
            "SELECT top 1 " +
            "积水面积 as 积水最大面积 ,事发地址" +
            " FROM 警情信息表 where 事件状态<>'无效' and 是否删除 is null and 上报时间<='" + dateTo + "' and 上报时间>='" + dateFrom + "' order by 积水面积 desc", out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1005";
                errMsg = "积水最大面积查询错误！";
                return dataList;
            }
            if (dataTable.Rows.Count != 0)
            {
                model.areaest = DBTool.ToString(dataTable.Rows[0]["积水最大面积"]);
                model.depthestWaterAddress = DBTool.ToString(dataTable.Rows[0]["事发地址"]);
            }
            // Same pattern for the longest duration, again leaving the fields unassigned when no
            // row is returned.
            dataTable = DataBaseHelper.ExecuteDataTable(
            "SELECT top 1 " +
            "积水时长 as 积水最大时长,事发地址" +
            " FROM 警情信息表 where 事件状态<>'无效' and 是否删除 is null and 上报时间<='" + dateTo + "' and 上报时间>='" + dateFrom + "' order by 积水时长 desc", out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1005";
                errMsg = "积水最大时长错误！";
                return dataList;
            }
            if (dataTable.Rows.Count != 0)
            {
                model.Timeest = DBTool.ToString(dataTable.Rows[0]["积水最大时长"]);
                model.timeestAddress = DBTool.ToString(dataTable.Rows[0]["事发地址"]);
            }
            // Reaching this point means every query succeeded, and the list holds exactly this one
            // model.
            dataList.Add(model);
            return dataList;
        }
        /// <summary>
        /// Lists valid, non-deleted alerts, limited to an inclusive 上报时间 range only when both dates
        /// are given, and keeps just ID, 积水面积 and 积水深度 for each row.
        /// </summary>
        public List<PolicePointInfo> GetPoliceEventInfo(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            dateFrom = EscapeSqlValue(dateFrom);
            dateTo = EscapeSqlValue(dateTo);
            List<PolicePointInfo> list = new List<PolicePointInfo>();
            string sql = "select * from 警情信息表 where  1=1 and 事件状态!='无效' and  (是否删除 !=1 or 是否删除 is null)";

            if(!string.IsNullOrWhiteSpace(dateFrom)&& !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and 上报时间 >='{0}' and 上报时间 <= '{1}' ",dateFrom,dateTo);
            }
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Only the error text is checked here. On failure statusCode becomes 1008 and errMsg
            // keeps the helper's own message instead of a fixed one.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return list;
            }
            // No rows returns the empty list with status 0000.
            if (dataTable.Rows.Count == 0)
            {
                return list;
            }
            foreach (DataRow row in dataTable.Rows)
            {
                PolicePointInfo model = new PolicePointInfo();
                model.ID = DBTool.ToInt(row["ID"]);
                model.积水面积 = DBTool.ToString(row["积水面积"]);
                model.积水深度 = DBTool.ToString(row["积水深度"]);
                 list.Add(model);
            }
            return list;
        }
        /// <summary>
        /// 隧道巡查及维修事件统计
        /// </summary>
        public List<TunnelPatrolAndDealInfo> GetTunnelPatrolAndDealList(int pageSize, int pageIndex, string dateFrom, string dateTo,
            string eventType, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            dateFrom = EscapeSqlValue(dateFrom);
            dateTo = EscapeSqlValue(dateTo);
            eventType = EscapeSqlValue(eventType);
            eventInfo = EscapeSqlValue(eventInfo);
            string sql = "";
            List<TunnelPatrolAndDealInfo> dataList = new List<TunnelPatrolAndDealInfo>();

            // For the '设备问题管理' business type, the configuration table lists each event name and
            // the table holding its events. eventType narrows this to one event name, which
            // decides which tables are queried.
            string sql1 = "select 事件名称,事件主表  from 工单事件配置表 where 业务类型='设备问题管理'";
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql1 += string.Format("  and 事件名称='{0}'", eventType);
            }
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql1, out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "业务类型错误！";
                return dataList;
            }
            // With no matching configuration there is nothing to query, so the empty list returns
            // with status 0000 and totalNum 0.
            if (dataTable.Rows.Count == 0)
            {
                return dataList;
            }
            // The select list is written once here and repeated after each union all, so every
            // branch returns the same nine columns in the same order, as UNION ALL needs.
            string sql2 = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,故障设施类型,事件类型,事件描述 ";
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                // Each configured table name becomes the FROM target, and the status, deletion,
                // date and keyword filters are repeated for each branch. With two rows naming
                // tables A and B, the text reads: select … from A where … union all select … from
                // B where ….
                sql2 += string.Format(" from {0} where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)", row["事件主表"].ToString());

                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql2 += string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom, dateTo);
                }
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    sql2 += string.Format("  and (故障设施类型 like '%{0}%' or 事件类型  like '%{0}%')",eventInfo);
                }
                // The union all and the next select list are appended only between branches, never
                // after the last row.
                if (i + 1 < dataTable.Rows.Count)
                {
                    sql2 += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,故障设施类型,事件类型,事件描述";
                }
            }

            // Wraps the union as derived table t and left joins through 工单流程状态表 to the tunnel
            // repair process and verification tables on 工单编号. Events without an order still appear
            // with empty repair columns, and an event linked to several process rows appears once
            // per match.
            sql = string.Format(" select t.*,t2.工单编号,t2.维修前照片,t2.维修中照片,t2.维修后照片,t2.处理人员,t2.维修时间,t3.现场核实人,t3.现场核实时间 " +
                     "                     from ({0})t " +
                     "                     left join 工单流程状态表 t1 on t.事件编号=t1.事件编号" +
                     "                     left join 隧道设备维修过程表 t2 on t1.工单编号=t2.工单编号" +
                     "                     left join 设备维修过程表 t3 on t1.工单编号=t3.工单编号", sql2);
            // The count runs on the full joined SQL before paging, and its error text is replaced
            // by the data query's.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // Same page bounds as the project list; for example, pageSize 10 and pageIndex 1
                // give 1 and 11.
                int pageStart = pageSize * (pageIndex - 1) + 1;
                int pageEnd = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "事件编号", pageStart, pageEnd, true);
            }
            else
            {
                sql += " order by 事件编号 desc";
            }
            dataTable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return dataList;
            }
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    TunnelPatrolAndDealInfo model = new TunnelPatrolAndDealInfo();
                    model.事件编号 = DBTool.ToString(row["事件编号"]);
                    // The model's 事件类型 holds the configured event name, while the raw 事件类型 column
                    // goes to 问题类型.
                    model.事件类型 = DBTool.ToString(row["事件名称"]);
                    model.事件状态 = DBTool.ToString(row["事件状态"]);
                    model.上报人名称 = DBTool.ToString(row["上报人名称"]);
                    model.上报人部门 = DBTool.ToString(row["上报人部门"]);
                    model.上报时间 = DBTool.ToDateString(row["上报时间"]);
                    // Combined display fields join the name and the formatted time with one space,
                    // so when both are empty the result is a single space.
                    model.上报人员及时间 = model.上报人名称 + " " + model.上报时间;
                    model.设施类型 = DBTool.ToString(row["故障设施类型"]);
                    model.问题类型 = DBTool.ToString(row["事件类型"]);
                    model.问题描述 = DBTool.ToString(row["事件描述"]);
                    model.处置前照片 = DBTool.ToString(row["维修前照片"]);
                    model.处置中照片 = DBTool.ToString(row["维修中照片"]);
                    model.处置后照片 = DBTool.ToString(row["维修后照片"]);
                    model.处置人员 = DBTool.ToString(row["处理人员"]);
                    model.处置时间 = DBTool.ToDateString(row["维修时间"]);
                    model.处置人员及时间 = model.处置人员 + " " + model.处置时间;
                    model.核实人员 = DBTool.ToString(row["现场核实人"]);
                    model.核实时间 = DBTool.ToDateString(row["现场核实时间"]);
                    model.核实人员及时间 = model.核实人员 + " " + model.核实时间;
                    dataList.Add(model);
                }
            }
            return dataList;
        }
        /// <summary>
        /// 隧道巡查及维修事件统计(无分页）
        /// </summary>
        public List<TunnelPatrolAndDealInfo> GetTunnelPatrolAndDealListWithNoPaging(string dateFrom, string dateTo,
            string eventType, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            dateFrom = EscapeSqlValue(dateFrom);
            dateTo = EscapeSqlValue(dateTo);
            eventType = EscapeSqlValue(eventType);
            eventInfo = EscapeSqlValue(eventInfo);
            string sql = "";
            List<TunnelPatrolAndDealInfo> dataList = new List<TunnelPatrolAndDealInfo>();

            // Unlike the paged method, the three source tables are fixed here instead of read from
            // 工单事件配置表. Each branch also exposes a display name as 名称: the tunnel name for the
            // first two tables and 截污堰名称 for the last.
            string mainSql = "select 隧道名称 名称, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,故障设施类型,事件类型,事件描述 from 隧道问题事件表 where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                mainSql += string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom, dateTo);
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                mainSql += string.Format("  and (故障设施类型 like '%{0}%' or 事件类型  like '%{0}%')", eventInfo);
            }
           // The filters are repeated for every branch because each union all member needs its own
           // where clause.
           mainSql += " union all select 隧道名称 名称,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,故障设施类型,事件类型,事件描述 from 泵站设备问题事件表 where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                mainSql += string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom, dateTo);
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                mainSql += string.Format("  and (故障设施类型 like '%{0}%' or 事件类型  like '%{0}%')", eventInfo);
            }
            mainSql += " union all select 截污堰名称 名称,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,故障设施类型,事件类型,事件描述 from 截污堰问题事件表 where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                mainSql += string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom, dateTo);
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                mainSql += string.Format("  and (故障设施类型 like '%{0}%' or 事件类型  like '%{0}%')", eventInfo);
            }

            sql = string.Format(" select t.*,t2.工单编号,t2.维修前照片,t2.维修中照片,t2.维修后照片,t2.处理人员,t2.维修时间,t3.现场核实人,t3.现场核实时间 " +
                     "                     from ({0})t " +
                     "                     left join 工单流程状态表 t1 on t.事件编号=t1.事件编号" +
                     "                     left join 隧道设备维修过程表 t2 on t1.工单编号=t2.工单编号" +
                     "                     left join 设备维修过程表 t3 on t1.工单编号=t3.工单编号 where 1=1", mainSql);
            // eventType filters the combined result by 事件名称 after the joins, whereas the paged
            // method uses it to choose configured tables.
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format("  and t.事件名称='{0}'", eventType);
            }

            // No count and no order by are applied, so row order is whatever the database returns.
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return dataList;
            }
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    TunnelPatrolAndDealInfo model = new TunnelPatrolAndDealInfo();
                    model.名称 = DBTool.ToString(row ["名称"]);
                    model.事件编号 = DBTool.ToString(row["事件编号"]);
                    model.事件类型 = DBTool.ToString(row["事件名称"]);
                    model.事件状态 = DBTool.ToString(row["事件状态"]);
                    model.上报人名称 = DBTool.ToString(row["上报人名称"]);
                    model.上报人部门 = DBTool.ToString(row["上报人部门"]);
                    model.上报时间 = DBTool.ToDateString(row["上报时间"]);
                    // The combined fields use the full yyyy/MM/dd HH:mm:ss format, while the
                    // standalone time fields keep DBTool's default format.
                    model.上报人员及时间 = model.上报人名称 + " " + DBTool.ToDateString(row["上报时间"], "yyyy/MM/dd HH:mm:ss");
                    model.设施类型 = DBTool.ToString(row["故障设施类型"]);
                    model.问题类型 = DBTool.ToString(row["事件类型"]);
                    model.问题描述 = DBTool.ToString(row["事件描述"]);
                    model.处置前照片 = DBTool.ToString(row["维修前照片"]);
                    model.处置中照片 = DBTool.ToString(row["维修中照片"]);
                    model.处置后照片 = DBTool.ToString(row["维修后照片"]);
                    model.处置人员 = DBTool.ToString(row["处理人员"]);
                    model.处置时间 = DBTool.ToDateString(row["维修时间"]);
                    model.处置人员及时间 = model.处置人员 + " " + DBTool.ToDateString(row["维修时间"],"yyyy/MM/dd HH:mm:ss");
                    model.核实人员 = DBTool.ToString(row["现场核实人"]);
                    model.核实时间 = DBTool.ToDateString(row["现场核实时间"]);
                    model.核实人员及时间 = model.核实人员 + " " + DBTool.ToDateString(row["现场核实时间"],"yyyy/MM/dd HH:mm:ss");
                    dataList.Add(model);
                }
            }
            return dataList;
        }
    }
}
