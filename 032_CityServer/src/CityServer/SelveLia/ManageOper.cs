/*
 * Reads the patrol and maintenance tables of a GIS platform over the connection string captured
 * from ProjectOpr, and returns per-district statistics and event points. Each public method builds
 * optional filters on time and on a comma-separated list, runs one query through DataBaseHelper,
 * and maps the rows into a Results object. Free-text values are quote-escaped by EscapeSql, and
 * list parameters become quoted IN lists through singleQuoteFormat. On a database error the status
 * is "1002" with the message, otherwise "0000". Unlike the hotline queries, both ends of every
 * date range are inclusive.
 */
using System;
using System.Collections.Generic;
using CityServer.Lawer;
using System.Data;

namespace CityServer.SelveLia
{
    /// <summary>
    /// GIS综合平台数据获取    
    /// </summary>
    class ManageOper
    {
        /// <summary>
        /// The connection string is read once per instance, when the object is created, and is
        /// passed to every query this class runs.
        /// </summary>
        private string connString = ProjectOpr.connString;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ManageOper()
        {
        }

        /// <summary>
        /// 单引号转义，用于拼接SQL字符串值
        /// </summary>
        private static string EscapeSql(string s)
        {
            // Doubles single quotes so a value cannot end its SQL literal early, so a'b becomes
            // a''b. Null passes through unchanged.
            return s == null ? s : s.Replace("'", "''");
        }

        /// <summary>
        /// 各片区总有效巡检里程
        /// 片区层级定义如下；//AREATYPE 片区类型： 0--市级、1--区级、2—片区
        /// 汇总逻辑：1、片区取自区级；2、该区级片区包括其下属的片区范围；3、巡检里程取其下属片区总和值
        /// </summary>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <returns></returns>
        public Results<MileItem> GetStationValidMile(string startTime, string endTime)
        {
            Results<MileItem> rr = new Results<MileItem>();
            List<MileItem> dataMap = new List<MileItem>();
            string errMsg = "";
            string statusCode = "0000";

            //拼接查询条件
            string fillterSql = "";
            if (!string.IsNullOrEmpty(startTime))
            {
                // This and the end-date filter compare with >= and <=, so records dated exactly on
                // either boundary are included.
                fillterSql += " and t1.在线日期>='" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and t1.在线日期<='" + EscapeSql(endTime) + "'";
            }

            // The t5 subquery maps each active area of type 1 or higher to the name of a type-1
            // area: a type-1 area maps to itself through A.ID = B.ID, and its direct children map
            // through PARENTID. Mileage is then summed per district name. Dividing by 1000*1000
            // and rounding to two decimals turns 2,500,000 into 2.50.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(

            @"SELECT t5.AREANAME
	                            , CONVERT(numeric(18, 2), SUM(t1.有效里程 * 1.0 / (1000 * 1000))) AS 有效里程
                            FROM [PATROLSTATISTICS] t1
	                            JOIN PATROL_TASKUNIT t2 ON t1.用户编号 = t2.userid
	                            JOIN PATROL_PLANFLOW t3 ON t2.PLANFLOWID = t3.ID
	                            JOIN PATROL_PLANTBL t4 ON t3.PLAN_ID = t4.ID
	                            JOIN (
		                            SELECT A.ID, B.AREANAME
		                            FROM [PATROL_PLANAREA] A
			                            JOIN (
				                            SELECT ID, AREANAME
				                            FROM [PATROL_PLANAREA]
				                            WHERE AREATYPE = 1
					                            AND ISEXIT = 1
			                            ) B
			                            ON A.ISEXIT = 1
				                            AND A.AREATYPE >= 1
				                            AND (A.PARENTID = B.ID
					                            OR A.ID = B.ID)
	                            ) t5
	                            ON t4.AREAID = t5.ID
                            WHERE 1 = 1 " + fillterSql + @"
                            GROUP BY t5.AREANAME", connString, out errMsg);

            // On error, the caller gets statusCode "1002", the message, and an empty result list.
            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "1002";
                rr.say.errMsg = errMsg;
                return rr;
            }

            foreach (DataRow dr in dtBase.Rows)
            {
                // One item is built per district row. Districts with no matching patrol statistics
                // produce no row and so are absent from the result.
                dataMap.Add(new MileItem()
                {
                    station = dr["AREANAME"].ToString(),
                    mile = Convert.ToDouble(dr["有效里程"])
                }
                    );
            }

            rr.getMe = dataMap;
            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 指定分类事件统计
        /// 事件分类:管网事件、应急抢险、重点巡检事项
        /// </summary>
        /// <param name="eventTypes">事件类型，以,分隔</param>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <returns></returns>
        public Results<StatisticItem> GetEventReport(string eventTypes, string startTime, string endTime)
        {
            Results<StatisticItem> rr = new Results<StatisticItem>();
            List<StatisticItem> dataMap = new List<StatisticItem>();
            string errMsg = "";
            string statusCode = "0000";

            //拼接查询条件
            string fillterSql = "";
            if (!string.IsNullOrEmpty(eventTypes))
            {
                // A comma-separated list such as "A,B" becomes 'A','B' for the IN clause.
                string eventStr = singleQuoteFormat(eventTypes);

                fillterSql += " and EVENTTYPE in (" + eventStr + ")";
            }

            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and REPORTTIME>='" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and REPORTTIME<='" + EscapeSql(endTime) + "'";
            }

            // Only rows whose EXIST flag is 1 or null are counted, and one count is returned per
            // event type present in the range.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(
              @"SELECT EVENTTYPE, COUNT(1) AS count
                            FROM [CIV_GD_PATROLEVENT]
                            WHERE (EXIST = 1
		                            OR EXIST IS NULL) 
                                " + fillterSql + @"	                             
                            GROUP BY EVENTTYPE", connString, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "1002";
                rr.say.errMsg = errMsg;
                return rr;
            }

            foreach (DataRow dr in dtBase.Rows)
            {
                dataMap.Add(new StatisticItem()
                {
                    statName = dr["EVENTTYPE"].ToString(),
                    count = Convert.ToInt32(dr["count"])
                }
                    );
            }

            rr.getMe = dataMap;
            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 事件坐标点集合
        /// 
        /// 由于类型不同，这里的事件类型可为指定管网事件、应急抢险、重点巡检事项
        /// </summary>
        /// <param name="eventTypes">事件类型，以,分隔</param>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <returns></returns>
        public Results<string> GetEventPoints(string eventTypes, string startTime, string endTime)
        {
            Results<string> rr = new Results<string>();
            List<string> dataMap = new List<string>();
            string errMsg = "";
            string statusCode = "0000";

            //拼接查询条件
            string fillterSql = "";
            if (!string.IsNullOrEmpty(eventTypes))
            {
                string eventStr = singleQuoteFormat(eventTypes);

                fillterSql += " and EVENTTYPE in (" + eventStr + ")";
            }

            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and REPORTTIME>='" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and REPORTTIME<='" + EscapeSql(endTime) + "'";
            }

            // Rows with a null, empty or "0.0,0.0" position are excluded, so only events with a
            // usable location are returned.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(
              @"SELECT ID,POSITION
                            FROM [CIV_GD_PATROLEVENT]
                            WHERE (EXIST = 1
		                            OR EXIST IS NULL) AND POSITION IS NOT NULL AND POSITION <> '' AND POSITION <> '0.0,0.0' 
                                " + fillterSql, connString, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "1002";
                rr.say.errMsg = errMsg;
                return rr;
            }

            foreach (DataRow dr in dtBase.Rows)
            {
                //通过|来分隔id和坐标点值
                dataMap.Add(string.Format("{0}|{1}", dr["ID"].ToString(), dr["POSITION"]));
            }

            rr.getMe = dataMap;
            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 案件统计
        /// 途中各站和各站的案件数量
        /// </summary>
        /// <param name="stations">维修部门，以,分隔</param>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <returns></returns>
        public Results<StatisticItem> GetCaseStatistic(string stations, string startTime, string endTime)
        {
            Results<StatisticItem> rr = new Results<StatisticItem>();
            List<StatisticItem> dataMap = new List<StatisticItem>();
            string errMsg = "";
            string statusCode = "0000";

            //拼接查询条件
            string fillterSql = "";
            if (!string.IsNullOrEmpty(stations))
            {
                string eventStr = singleQuoteFormat(stations);

                fillterSql += " and 维修部门 in (" + eventStr + ")";
            }

            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and 分派时间>='" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and 分派时间<='" + EscapeSql(endTime) + "'";
            }

            // The condition len(维修部门) >= 0 is true for any non-null department, so rows with a
            // null department are left out. It also gives the " and" filters a clause to follow.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(
              @"SELECT 维修部门, COUNT(1) AS count
                            FROM [CIV_GD_WX_FEEDBACK]
                            WHERE len(维修部门) >= 0 " + fillterSql + @"
                            GROUP BY 维修部门", connString, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "1002";
                rr.say.errMsg = errMsg;
                return rr;
            }

            foreach (DataRow dr in dtBase.Rows)
            {
                dataMap.Add(new StatisticItem()
                {
                    statName = dr["维修部门"].ToString(),
                    count = Convert.ToInt32(dr["count"])
                }
                    );
            }

            rr.getMe = dataMap;
            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 巡检任务完成入户数量信息
        /// </summary>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <returns></returns>
        public Results<TaskItem> GetArriveFeedback(string startTime, string endTime)
        {
            Results<TaskItem> rr = new Results<TaskItem>();
            List<TaskItem> dataMap = new List<TaskItem>();
            string errMsg = "";
            string statusCode = "0000";

            //拼接查询条件
            string fillterSql = "";
            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and TASKSTART>='" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and TASKSTART<='" + EscapeSql(endTime) + "'";
            }

            // Uses the same district mapping as GetStationValidMile. The rates are summed
            // numerators over summed denominators per district, so ARRIVE totals of 45 over
            // ARRIVESUM 60 give 0.75. A zero denominator yields 0 instead of a division error.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(
            @"SELECT t4.AREANAME
	                        , CASE 
		                        WHEN SUM(ARRIVESUM) > 0 THEN CONVERT(numeric(10, 2), SUM(t1.ARRIVE) * 1.0 / SUM(t1.ARRIVESUM))
		                        ELSE 0
	                        END AS 到位率
	                        , CASE 
		                        WHEN SUM(FEEDBACKSUM) > 0 THEN CONVERT(numeric(10, 2), SUM(t1.FEEDBACK) * 1.0 / SUM(t1.FEEDBACKSUM))
		                        ELSE 0
	                        END AS 反馈率
                        FROM [PATROL_TASKUNIT] t1
	                        JOIN PATROL_PLANFLOW t2 ON t1.PLANFLOWID = t2.ID
	                        JOIN PATROL_PLANTBL t3 ON t2.PLAN_ID = t3.ID
	                        JOIN (
		                        SELECT A.ID, B.AREANAME
		                        FROM [PATROL_PLANAREA] A
			                        JOIN (
				                        SELECT ID, AREANAME
				                        FROM [PATROL_PLANAREA]
				                        WHERE AREATYPE = 1
					                        AND ISEXIT = 1
			                        ) B
			                        ON A.ISEXIT = 1
				                        AND A.AREATYPE >= 1
				                        AND (A.PARENTID = B.ID
					                        OR A.ID = B.ID)
	                        ) t4
	                        ON t3.AREAID = t4.ID 
                        WHERE 1 = 1 " + fillterSql + @"
                        GROUP BY t4.AREANAME", connString, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "1002";
                rr.say.errMsg = errMsg;
                return rr;
            }

            foreach (DataRow dr in dtBase.Rows)
            {
                // Both rates come from the query already rounded to two decimals, so no further
                // scaling is applied here.
                dataMap.Add(new TaskItem()
                {
                    station = dr["AREANAME"].ToString(),
                    到位率 = Convert.ToDouble(dr["到位率"]),
                    反馈率 = Convert.ToDouble(dr["反馈率"])
                }
                    );
            }

            rr.getMe = dataMap;
            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 字符串数组转sql格式（字符串加单引号）
        /// **该方法主要用于分析字符串数组的参数，目前适用ID/KEY等值，其他字符串类型一律当作数值处理**
        /// </summary>
        /// <param name="s">字符串数组以,分隔</param>
        /// <returns>由单引号组成的SQL格式语句</returns>
        private string singleQuoteFormat(string s)
        {
            // An empty or null input returns an empty string. Callers in this class only call this
            // method after checking that the list is non-empty, so an empty IN () is never
            // produced.
            if (string.IsNullOrEmpty(s)) return "";
            // Escaping happens before the commas are expanded, so "a,b'c" becomes 'a','b''c' and
            // each element stays a separate literal.
            string str = EscapeSql(s).Replace(",", "','");
            return string.Format("'{0}'", str);
        }
    }
}
