/*
 * Builds per-area statistics for map display by loading patrol or maintenance areas and event,
 * task or equipment records from the database. Each record's "x,y" coordinate is then tested
 * against each area's polygon with a ray-casting check. All three public methods follow the same
 * pattern. They run every query up front, and any null table or non-empty error string throws.
 * They then loop over the areas, parse a polygon only for rows whose type is 1, and count or sum
 * the records that fall inside it. Finally they emit one ThirdPartyConstructionInfo per area, with
 * the counts stored as strings.
 */
using CityWorkFlow.Module;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SyraTix.Code.Entity;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// Stateless helper: every member is static and the class keeps no fields, so the methods can
    /// be called in any order.
    /// </summary>
    class MapShowOper
    {
        #region 内部私有方法

        /// <summary>
        /// True only when the day-of-month is 1; the time of day is ignored.
        /// </summary>
        private static bool IsStartDayOfMonth(DateTime time)
        {
            if (time.Day == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the last day of time's month by taking the first day of the following month and
        /// stepping back one day. Only the Day values are compared, so the hour set on the
        /// constructed value has no effect on the result.
        /// </summary>
        private static bool IsEndDayOfMonth(DateTime time)
        {
            var month = time.AddMonths(1);
            // AddMonths clamps the day, so a 31st rolls to the end of the next month, but only its
            // year and month are kept here. For example, the 31st of a 31-day month gives the 1st
            // of the next month, then one day back gives the 31st again, and the check returns
            // true.
            month = new DateTime(month.Year, month.Month, 1, 8, 0, 0);
            month = month.AddDays(-1);

            if (month.Day == time.Day)
                return true;

            return false;
        }

        /// <summary>
        /// Converts a whole natural-month range into a 26th-to-26th range. When timeFrom is the 1st
        /// and timeTo is the last day of a month, the outputs become the 26th of the month before
        /// timeFrom's month and the 26th of timeTo's month, both at midnight. Any other range is
        /// returned unchanged. It always returns true, so callers ignore the result.
        /// </summary>
        private static bool TransTime(DateTime timeFrom, DateTime timeTo, out DateTime timeFrom2, out DateTime timeTo2)
        {
            timeFrom2 = timeFrom;
            timeTo2 = timeTo;
            //都是应该是在月初始时间采集
            if (!IsStartDayOfMonth(timeFrom))
            {
                // A range that does not start on the 1st is passed through unchanged.
                return true;
            }

            //月结束时间必须是自然月月尾
            if (!IsEndDayOfMonth(timeTo))
            {
                return true;
            }
            // Both branches compute the same values, so the current date does not change the
            // outcome. For example, a range from the 1st to the last day of month M becomes the
            // 26th of month M-1 to the 26th of month M.
            if (DateTime.Today.Day > 25)
            {
                timeFrom2 = new DateTime(timeFrom2.Year, timeFrom2.Month, 26);
                timeTo2 = new DateTime(timeTo2.Year, timeTo2.Month, 26);
                timeFrom2 = timeFrom2.AddMonths(-1);
            }
            else//当前是下月的一号
            {
                timeFrom2 = new DateTime(timeFrom2.Year, timeFrom2.Month, 26);
                timeTo2 = new DateTime(timeTo2.Year, timeTo2.Month, 26);
                timeFrom2 = timeFrom2.AddMonths(-1);
            }
            return true;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal. For
        /// example, O'Neil becomes O''Neil. A null input stays null, and the IsNullOrWhiteSpace
        /// checks downstream treat null as "no filter".
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region onemap获取第三方施工监管区域相关
        /// <summary>
        /// Counts third-party construction events and feedback records inside each
        /// construction-supervision area. Five point tables are loaded: pending events reported
        /// before dateFrom, non-void events in the range, handled events in the range, and one
        /// patrol-feedback list and one control-feedback list. Each area polygon then counts how
        /// many points of each table it contains. The date filters apply only when both dateFrom
        /// and dateTo are non-blank.
        /// </summary>
        public static ResultsEx<ThirdPartyConstructionInfo> GetThirdPartyConstructInfoList(string station, string dateFrom, string dateTo)
        {
            ResultsEx<ThirdPartyConstructionInfo> result = new ResultsEx<ThirdPartyConstructionInfo>();
            string error = "";
            station = EscapeSqlValue(station);
            dateFrom = EscapeSqlValue(dateFrom);
            string sql = "select ID, ParentID, Name, AreaType, AreaPolygon from CIV_PATROL_AREA where IsExist = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station column holds a comma-wrapped list, so matching on ",value," hits
                // whole entries only. For example, station A matches ",A,B," but not ",AB,".
                sql += " and station like '%," + station + ",%'";
            }
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
            if (dt1 == null || error != "")
                throw new Exception(error);

            //待处理任务数（事件编号存在；事件状态为待处理、待审核或处理中）
            string sql_pending = "select 坐标位置 from 第三方施工事件表 where 坐标位置 != '' and 事件编号 != '' and 事件状态 in ('待处理','待审核','处理中')";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_pending += " and 上报站点 like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Pending events use only the lower bound: they count when they were reported
                // before the range starts, regardless of dateTo.
                sql_pending += " and 上报时间 < '" + dateFrom + "'";
            }
            DataTable dt_pending = DatabaseHelper.Instance.ExecuteDataTable(sql_pending, out error);
            if (dt_pending == null || error != "")
                throw new Exception(error);

            //处理中任务数（事件编号存在；事件状态不为"无效"）
            string sql_unfinish = "select 坐标位置 from 第三方施工事件表 where 坐标位置 != '' and 事件编号 != '' and 事件状态 not in ('无效')";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_unfinish += " and 上报站点 like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The upper bound is the day after dateTo, compared with "<", so every time on the
                // dateTo day is included. The lower bound dateFrom is inclusive.
                DateTime.TryParse(dateTo, out var temp);
                temp = temp.AddDays(1);
                sql_unfinish += " and 上报时间 < '" + temp.ToString() + "' and 上报时间 >= '" + dateFrom + "'";
            }

            DataTable dt_unfinish = DatabaseHelper.Instance.ExecuteDataTable(sql_unfinish, out error);
            if (dt_unfinish == null || error != "")
                throw new Exception(error);

            //已处理任务数（事件编号存在；事件状态为已处理）
            string sql_finish = "select 坐标位置 from 第三方施工事件表 where 坐标位置 != '' and 事件编号 != '' and 事件状态 = '已处理'";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_finish += " and 上报站点 like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime.TryParse(dateTo, out var temp);
                temp = temp.AddDays(1);
                sql_finish += " and 上报时间 < '" + temp.ToString() + "' and 上报时间 >= '" + dateFrom + "'";
            }
            DataTable dt_finish = DatabaseHelper.Instance.ExecuteDataTable(sql_finish, out error);
            if (dt_finish == null || error != "")
                throw new Exception(error);

            //巡视反馈统计（事件有效，工单流程为施工巡视流程，每天每个工单取一条）
            string sql_XSFK = @"select * from (
                                        SELECT rid = row_number () OVER ( partition BY 时间,事件编号,工单编号  ORDER BY [上报时间] DESC ) ,* from (
                                        select CONVERT ( VARCHAR (20), t3.上报时间, 102 ) 时间 , t1.事件编号, t1.坐标位置, t3.工单编号,t3.上报时间 from 第三方施工事件表 t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 
                                        join 第三方施工监管表 t3 on t2.工单编号 = t3.工单编号
                                        where t1.事件状态 not in ('','无效') and t1.坐标位置 != '' and t2.流程名称 = '施工巡视流程' ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_XSFK += " and t1.上报站点 like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime.TryParse(dateTo, out var temp);
                temp = temp.AddDays(1);
                sql_XSFK += " and t3.上报时间 < '" + temp.ToString() + "' and t3.上报时间 >= '" + dateFrom + "'";
            }
            // Closes the two nested subqueries. Row_number restarts for every combination of day
            // (CONVERT style 102 yields yyyy.mm.dd), event number and work order, ordered newest
            // first. Keeping rid = 1 therefore leaves only the latest report per work order per
            // event per day.
            sql_XSFK += " )t ) k where rid =1 ";
            DataTable dt_XSFK = DatabaseHelper.Instance.ExecuteDataTable(sql_XSFK, out error);
            if (dt_XSFK == null || error != "")
                throw new Exception(error);

            //管控反馈统计（事件有效，工单流程为施工管控流程，每天每个工单取一条）
            string sql_GKFK = @"select * from (
                                        SELECT rid = row_number () OVER ( partition BY 时间,事件编号,工单编号  ORDER BY [上报时间] DESC ) ,* from (
                                        select CONVERT ( VARCHAR (20), t3.上报时间, 102 ) 时间 , t1.事件编号, t1.坐标位置, t3.工单编号,t3.上报时间 from 第三方施工事件表 t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 
                                        join 第三方施工监管表 t3 on t2.工单编号 = t3.工单编号
                                        where t1.事件状态 not in ('','无效') and t1.坐标位置 != '' and t2.流程名称 = '施工管控流程' ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_GKFK += " and t1.上报站点 like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime.TryParse(dateTo, out var temp);
                temp = temp.AddDays(1);
                sql_GKFK += " and t3.上报时间 < '" + temp.ToString() + "' and t3.上报时间 >= '" + dateFrom + "'";
            }
            sql_GKFK += " )t ) k where rid =1 ";
            DataTable dt_GKFK = DatabaseHelper.Instance.ExecuteDataTable(sql_GKFK, out error);
            if (dt_GKFK == null || error != "")
                throw new Exception(error);

            // The x and y values are reused for every coordinate parse across all areas and
            // tables.
            double x = 0, y = 0;
            foreach (DataRow dr in dt1.Rows)
            {
                int num = 0, num2 = 0, num3 = 0, num4 = 0, num5 = 0;
                // Only type-1 areas carry a polygon to test. Other types still produce an item,
                // with every count left at zero.
                if ((Convert.ToInt32(dr["AreaType"])) == 1)
                {
                    List<Point> pList = new List<Point>();
                    string areapolygon = dr["AreaPolygon"].ToString();

                    // A type-1 area with no polygon text is skipped entirely and adds no item to
                    // the result.
                    if (string.IsNullOrEmpty(areapolygon))
                    {
                        continue;
                    }
                    // The polygon text is trimmed in three steps: the first 12 characters are
                    // dropped, the text is cut at the first "]]]", and each "],[" becomes "|".
                    // This leaves "x,y|x,y|..." for splitting. Text shorter than 12 characters, or
                    // text without "]]]", throws here.
                    areapolygon = areapolygon.Substring(12);
                    areapolygon = areapolygon.Substring(0, areapolygon.IndexOf("]]]"));
                    areapolygon = areapolygon.Replace("],[", "|");

                    foreach (string a1 in areapolygon.Split('|'))
                    {
                        if (!a1.Contains(","))
                        {
                            continue;
                        }
                        // Pieces without a comma are ignored. Only the first two comma-separated
                        // numbers become a point, and a non-numeric piece throws a
                        // FormatException.
                        pList.Add(new Point(Convert.ToDouble(a1.Split(',')[0]), Convert.ToDouble(a1.Split(',')[1])));
                    }

                    //根据点坐标，判断当前坐标是否在region中
                    foreach (DataRow dr1 in dt_pending.Rows)
                    {
                        string b1 = dr1["坐标位置"].ToString();
                        x = Convert.ToDouble(b1.Split(',')[0]);
                        y = Convert.ToDouble(b1.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num++;
                        }
                    }

                    foreach (DataRow dr2 in dt_finish.Rows)
                    {
                        string b2 = dr2["坐标位置"].ToString();
                        x = Convert.ToDouble(b2.Split(',')[0]);
                        y = Convert.ToDouble(b2.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num2++;
                        }
                    }
                    foreach (DataRow dr3 in dt_unfinish.Rows)
                    {
                        string b3 = dr3["坐标位置"].ToString();
                        x = Convert.ToDouble(b3.Split(',')[0]);
                        y = Convert.ToDouble(b3.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num3++;
                        }
                    }
                    foreach (DataRow dr4 in dt_XSFK.Rows)
                    {
                        string b4 = dr4["坐标位置"].ToString();
                        x = Convert.ToDouble(b4.Split(',')[0]);
                        y = Convert.ToDouble(b4.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num4++;
                        }
                    }
                    foreach (DataRow dr5 in dt_GKFK.Rows)
                    {
                        string b5 = dr5["坐标位置"].ToString();
                        x = Convert.ToDouble(b5.Split(',')[0]);
                        y = Convert.ToDouble(b5.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num5++;
                        }
                    }
                }
                // Area fields are copied as strings straight from the row, and the counts come
                // from the loops above.
                var item = new ThirdPartyConstructionInfo();
                item.AreaID = dr["ID"].ToString();
                item.ParentID = dr["ParentID"].ToString();
                item.AreaName = dr["Name"].ToString();
                item.AreaType = dr["AreaType"].ToString();
                item.AreaPolygon = dr["AreaPolygon"].ToString();

                // TotalNum adds the pending count (reported before the range) to the in-range
                // non-void count.
                item.TotalNum = Convert.ToString(num + num3);
                item.FinishNum = num2.ToString();
                // MonitorNum subtracts the handled count from that total. For example, 2 pending
                // plus 5 in range minus 3 handled gives 4.
                item.MonitorNum = Convert.ToString(num + num3 - num2);
                item.XSFeedbackNum = num4.ToString();
                item.GKFeedbackNum = num5.ToString();
                result.getMe.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Casts a horizontal ray from the point toward +X and counts the polygon edges it crosses;
        /// an odd count means inside. For example, for the square (0,0),(2,0),(2,2),(0,2) and the
        /// point (1,1), only the right edge crosses at x = 2, so the count is 1 and the result is
        /// true. An empty list gives 0 crossings, so the result is false.
        /// </summary>
        public static bool IsPolygonContainPoint(Point point, List<Point> polygon)
        {
            int nCross = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                // The modulo wraps the last vertex back to the first, so the closing edge is
                // tested without repeating the first point in the list.
                Point p2 = polygon[(i + 1) % polygon.Count];
                // 求解 y=p.y 与 p1p2 的交点

                if (p1.Y == p2.Y)  // p1p2 与 y=p0.y平行
                    continue;

                // Together with the next test, this keeps point.Y within [min, max) of the edge. A
                // vertex shared by two edges is therefore counted once, and horizontal edges are
                // already excluded, which also prevents a zero divisor below.
                if (point.Y < Math.Min(p1.Y, p2.Y)) // 交点在p1p2延长线上
                    continue;

                if (point.Y >= Math.Max(p1.Y, p2.Y)) // 交点在p1p2延长线上
                    continue;

                // 求交点的 X 坐标 -------------------------------------------------------------- 
                double x = (double)(point.Y - p1.Y) * (double)(p2.X - p1.X) / (double)(p2.Y - p1.Y) + p1.X;//求交

                // Only crossings strictly to the right count. A point on a left edge therefore
                // counts as inside, and a point on a right edge counts as outside.
                if (x > point.X)
                {
                    nCross++; //只统计单边交点
                }
            }

            // 单边交点为偶数，点在多边形之外 --- 
            return (nCross % 2 == 1);
        }

        #endregion

        #region onemap获取管网巡视区域相关

        /// <summary>
        /// Builds pipe-network patrol statistics per patrol area. Tasks are filtered by station and
        /// by overlap with the converted date range. Equipment point counts and pipeline length
        /// sums are grouped by position, then added to every area polygon that contains that
        /// position. Online staff counts are matched to the area by ID rather than by geometry.
        /// </summary>
        public static ResultsEx<ThirdPartyConstructionInfo> GetPipeNetworkInfoList(string station, string dateFrom, string dateTo)
        {
            ResultsEx<ThirdPartyConstructionInfo> result = new ResultsEx<ThirdPartyConstructionInfo>();
            string error = "";
            station = EscapeSqlValue(station);
            dateFrom = EscapeSqlValue(dateFrom);
            // A failed parse leaves DateTime.MinValue. These parsed values are only used in SQL
            // when both original strings are non-blank.
            DateTime.TryParse(dateFrom, out var dateTime_From);
            DateTime.TryParse(dateTo, out var dateTime_To);

            // The range is always converted here. The equipment-maintenance method does this only
            // when the data dictionary does not request natural months.
            TransTime(dateTime_From, dateTime_To, out dateTime_From, out dateTime_To);

            // T1 lists the areas and T2 counts tasks per area name. The left join leaves TaskNum
            // null for areas that have no matching tasks, and that null is turned into "0" below.
            string sql = "select T1.*,T2.TaskNum from (select ID, ParentID, Name, AreaType, AreaPolygon from CIV_PATROL_AREA where IsExist = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and station like '%," + station + ",%'";
            }
            // Tasks link to areas by AreaID, but T2 is grouped and joined back by Name. Areas that
            // share a name therefore share one count.
            sql += " )T1 left join (select t1.Name,count(*) as TaskNum from CIV_PATROL_TASK  t left join CIV_PATROL_AREA t1 on t.AreaID = t1.ID where t.IsExist = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and t.station like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // StartTime before the range end and EndTime after the range start selects every
                // task whose span overlaps the range, not only tasks that fall fully inside it.
                sql += " and t.StartTime < '" + dateTime_To.ToString() + "' and t.EndTime > '" + dateTime_From.ToString() + "'";
            }
            sql += " group by t1.Name) T2 on T1.Name = T2.Name ";
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
            if (dt1 == null || error != "")
                throw new Exception(error);
            //设备应巡线数
            string sql_EquipmentNeedArrive = " select position,count(*) as Num from CIV_PATROL_TASK t left join CIV_PATROL_TASK_POINT p on t.ID = p.TaskID where t.isExist = 1 and p.type = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_EquipmentNeedArrive += " and t.station like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql_EquipmentNeedArrive += " and t.StartTime < '" + dateTime_To.ToString() + "' and t.EndTime > '" + dateTime_From.ToString() + "'";
            }
            // Grouping by position collapses points at the same coordinate into one row with a
            // count, so each position is tested against a polygon only once.
            sql_EquipmentNeedArrive += " group by position";
            DataTable dt_EquipmentNeedArrive = DatabaseHelper.Instance.ExecuteDataTable(sql_EquipmentNeedArrive, out error);
            if (dt_EquipmentNeedArrive == null || error != "")
                throw new Exception(error);

            //设备巡线数
            string sql_EquipmentArrived = " select position,count(*) as Num from CIV_PATROL_TASK t left join CIV_PATROL_TASK_POINT p on t.ID = p.TaskID where t.isExist = 1 and p.type = 1 and p.IsArrive = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_EquipmentArrived += " and t.station like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql_EquipmentArrived += " and t.StartTime < '" + dateTime_To.ToString() + "' and t.EndTime > '" + dateTime_From.ToString() + "'";
            }
            sql_EquipmentArrived += " group by position";
            DataTable dt_EquipmentArrived = DatabaseHelper.Instance.ExecuteDataTable(sql_EquipmentArrived, out error);
            if (dt_EquipmentArrived == null || error != "")
                throw new Exception(error);
            //设备已反馈数
            string sql_EquipmentFeedbacked = " select position,count(*) as Num from CIV_PATROL_TASK t left join CIV_PATROL_TASK_POINT p on t.ID = p.TaskID where t.isExist = 1 and p.type = 1 and p.IsFeedback = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_EquipmentFeedbacked += " and t.station like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql_EquipmentFeedbacked += " and t.StartTime < '" + dateTime_To.ToString() + "' and t.EndTime > '" + dateTime_From.ToString() + "'";
            }
            sql_EquipmentFeedbacked += " group by position";
            DataTable dt_EquipmentFeedbacked = DatabaseHelper.Instance.ExecuteDataTable(sql_EquipmentFeedbacked, out error);
            if (dt_EquipmentFeedbacked == null || error != "")
                throw new Exception(error);

            //管线应覆盖长度
            string sql_PipelineNeedCover = " select position,sum(Lenth) as SumLenth from CIV_PATROL_TASK t left join CIV_PATROL_TASK_POINT p on t.ID = p.TaskID where t.isExist = 1 and p.type = 2 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_PipelineNeedCover += " and t.station like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql_PipelineNeedCover += " and t.StartTime < '" + dateTime_To.ToString() + "' and t.EndTime > '" + dateTime_From.ToString() + "'";
            }
            sql_PipelineNeedCover += " group by position";
            DataTable dt_PipelineNeedCover = DatabaseHelper.Instance.ExecuteDataTable(sql_PipelineNeedCover, out error);
            if (dt_PipelineNeedCover == null || error != "")
                throw new Exception(error);

            //管线已覆盖长度
            string sql_PipelineCovered = " select position,sum(Lenth) as SumLenth from CIV_PATROL_TASK t left join CIV_PATROL_TASK_POINT p on t.ID = p.TaskID where t.isExist = 1 and p.type = 2 and p.IsArrive = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_PipelineCovered += " and t.station like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql_PipelineCovered += " and t.StartTime < '" + dateTime_To.ToString() + "' and t.EndTime > '" + dateTime_From.ToString() + "'";
            }
            sql_PipelineCovered += " group by position";
            DataTable dt_PipelineCovered = DatabaseHelper.Instance.ExecuteDataTable(sql_PipelineCovered, out error);
            if (dt_PipelineCovered == null || error != "")
                throw new Exception(error);
            //上线人员数
            string sql_OnLineAttendant = @"select T.ID, count(T.用户编号) as 上线人数 from (select a.ID,t.ID as taskID,p.用户编号,count(用户编号) as 上线次数
                                    from CIV_PATROL_AREA a left join CIV_PATROL_TASK t on a.ID = t.AreaID
                                    left join PATROLSTATISTICS p on t.UserIDs like '%,' + cast(p.用户编号 as varchar(50)) + ',%'
                                    where t.IsExist = 1 and t.UserIDs != ''";
            // Online-staff counting uses the same station and date filters as the task queries.
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Both the task and the area must match the station filter.
                sql_OnLineAttendant += " and t.station like '%," + station + ",%' and a.station like '%," + station + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql_OnLineAttendant += " and t.StartTime < '" + dateTime_To.ToString() + "' and t.EndTime > '" + dateTime_From.ToString() + "'";
            }
            // The inner query yields one row per area, task and user; the outer query counts those
            // rows per area. A user on two tasks in the same area is therefore counted twice, and
            // null user numbers from the left join are not counted.
            sql_OnLineAttendant += " group by a.ID,t.ID,p.用户编号) T group by T.ID";
            DataTable dt_OnLineAttendant = DatabaseHelper.Instance.ExecuteDataTable(sql_OnLineAttendant, out error);
            if (dt_OnLineAttendant == null || error != "")
                throw new Exception(error);

            double x, y;
            foreach (DataRow dr in dt1.Rows)
            {
                int num = 0, num2 = 0, num3 = 0, num5 = 0;
                double sum1 = 0, sum2 = 0;
                // The same polygon parsing and skipping rules as in GetThirdPartyConstructInfoList
                // apply here. Every figure, including the online staff count, stays zero for areas
                // whose type is not 1.
                if ((Convert.ToInt32(dr["AreaType"])) == 1)
                {
                    List<Point> pList = new List<Point>();
                    string areapolygon = dr["AreaPolygon"].ToString();

                    if (string.IsNullOrEmpty(areapolygon))
                    {
                        continue;
                    }
                    areapolygon = areapolygon.Substring(12);
                    areapolygon = areapolygon.Substring(0, areapolygon.IndexOf("]]]"));
                    areapolygon = areapolygon.Replace("],[", "|");

                    foreach (string a1 in areapolygon.Split('|'))
                    {
                        if (!a1.Contains(","))
                        {
                            continue;
                        }
                        pList.Add(new Point(Convert.ToDouble(a1.Split(',')[0]), Convert.ToDouble(a1.Split(',')[1])));
                    }

                    //根据点坐标，判断当前坐标是否在region中
                    foreach (DataRow dr1 in dt_EquipmentNeedArrive.Rows)
                    {
                        string b1 = dr1["position"].ToString();
                        x = Convert.ToDouble(b1.Split(',')[0]);
                        y = Convert.ToDouble(b1.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            // Each row carries a grouped count, so the count is added instead of
                            // incrementing by one.
                            num += Convert.ToInt32(dr1["Num"]);
                        }
                    }

                    foreach (DataRow dr2 in dt_EquipmentArrived.Rows)
                    {
                        string b2 = dr2["position"].ToString();
                        x = Convert.ToDouble(b2.Split(',')[0]);
                        y = Convert.ToDouble(b2.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num2 += Convert.ToInt32(dr2["Num"]);
                        }
                    }
                    foreach (DataRow dr3 in dt_EquipmentFeedbacked.Rows)
                    {
                        string b3 = dr3["position"].ToString();
                        x = Convert.ToDouble(b3.Split(',')[0]);
                        y = Convert.ToDouble(b3.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num3 += Convert.ToInt32(dr3["Num"]);
                        }
                    }
                    foreach (DataRow dr4 in dt_PipelineNeedCover.Rows)
                    {
                        string b4 = dr4["position"].ToString();
                        x = Convert.ToDouble(b4.Split(',')[0]);
                        y = Convert.ToDouble(b4.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            // Each grouped length is converted with Convert.ToInt32 before it is
                            // added, which rounds it to the nearest integer (ties to even). For
                            // example, 12.5 adds 12 and 13.5 adds 14.
                            sum1 += Convert.ToInt32(dr4["SumLenth"]);
                        }
                    }
                    foreach (DataRow dr5 in dt_PipelineCovered.Rows)
                    {
                        string b5 = dr5["position"].ToString();
                        x = Convert.ToDouble(b5.Split(',')[0]);
                        y = Convert.ToDouble(b5.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            sum2 += Convert.ToInt32(dr5["SumLenth"]);
                        }
                    }
                    // This matches by area ID, not by polygon. Because the query groups by ID, at
                    // most one row matches.
                    foreach (DataRow dr6 in dt_OnLineAttendant.Rows)
                    {
                        if (Convert.ToInt32(dr["ID"]) == Convert.ToInt32(dr6["ID"]))
                        {
                            num5 = Convert.ToInt32(dr6["上线人数"]);
                        }
                    }
                }
                var item = new ThirdPartyConstructionInfo();
                item.AreaID = dr["ID"].ToString();
                item.ParentID = dr["ParentID"].ToString();
                item.AreaName = dr["Name"].ToString();
                item.AreaType = dr["AreaType"].ToString();
                item.AreaPolygon = dr["AreaPolygon"].ToString();
                // A null TaskNum from the left join is reported as "0".
                item.TaskNum = dr["TaskNum"] == null || dr["TaskNum"] == DBNull.Value ? "0" : dr["TaskNum"].ToString();
                // The "need feedback" figure is set equal to the "need arrive" count of equipment
                // points.
                item.EquipmentNeedArriveNum = item.EquipmentNeedFeedbackNum = Convert.ToString(num);
                item.EquipmentArrivedNum = Convert.ToString(num2);
                item.EquipmentFeedbackedNum = Convert.ToString(num3);
                item.PipelineNeedCoverNum = Convert.ToString(sum1);
                item.PipelineCoveredNum = Convert.ToString(sum2);
                item.OnLineAttendantNum = Convert.ToString(num5);
                result.getMe.Add(item);
            }
            return result;
        }
        #endregion

        #region onemap获取设备养护相关

        /// <summary>
        /// Builds equipment-maintenance statistics per maintenance area for two task kinds. For
        /// each kind, a configuration table lists one or more pairs of ledger and task table names.
        /// Each pair is queried for task completion flags and equipment coordinates, and the
        /// results are merged into one table per kind. Each area polygon then counts the total and
        /// completed tasks of each kind, and unfinished is the difference.
        /// </summary>
        public static ResultsEx<ThirdPartyConstructionInfo> GetEquipmentYHInfoList(string station, string dateFrom, string dateTo)
        {
            ResultsEx<ThirdPartyConstructionInfo> result = new ResultsEx<ThirdPartyConstructionInfo>();
            string error = "";
            station = EscapeSqlValue(station);
            DateTime.TryParse(dateFrom, out var dateTime_From);
            DateTime.TryParse(dateTo, out var dateTime_To);
            // Only the value "1" keeps the natural-month range. Any other value, including an
            // empty one, switches to the 26th-to-26th conversion.
            string flag = WorkFlowSupport.getDataDictValue("统计使用自然月");
            //未强制使用自然月统计时，按每月26日为界转换统计时间
            if (flag != "1")
            {
                TransTime(dateTime_From, dateTime_To, out dateTime_From, out dateTime_To);
            }

            // This query reads the maintenance-area table, whose Chinese column names replace
            // ID/ParentID/Name/AreaType/AreaPolygon in the output mapping below.
            string sql = "select ID,上级区域ID,区域名称,区域类型,区域坐标 from  设备养护区域表  where IsExist = 1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and 站点 like '%," + station + ",%'";
            }
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
            if (dt1 == null || error != "")
                throw new Exception(error);

            //一、区域内调压器养护任务数以及完成和未完成的任务数
            string sql_booster1 = "select distinct 设备台账表,设备任务表 from 设备养护配置表 where 业务名称 = '调压器养护'";
            // With no configured rows, neither branch below runs and dt_booster2 stays an empty
            // table with no rows, so every area reports zero for this kind.
            DataTable dt_booster1 = DatabaseHelper.Instance.ExecuteDataTable(sql_booster1, out error);
            if (dt_booster1 == null || error != "")
                throw new Exception(error);
            string sql_booster2 = "";
            DataTable dt_booster2 = new DataTable();
            //配置表只有一对设备表，那就直接查询返回数据
            if (dt_booster1.Rows.Count == 1)
            {
                // The table names come from the configuration rows and are concatenated directly
                // into the statement. The inner condition on b.坐标位置 also drops tasks whose ledger
                // row is missing.
                sql_booster2 = "select a.是否完成,b.坐标位置 from " + dt_booster1.Rows[0]["设备任务表"] + " a left join " + dt_booster1.Rows[0]["设备台账表"] + " b on a.计划ID = b.ID where b.坐标位置 != ''";
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql_booster2 += " and a.开始时间 < '" + dateTime_To.ToString() + "' and a.结束时间 > '" + dateTime_From.ToString() + "'";
                }
                dt_booster2 = DatabaseHelper.Instance.ExecuteDataTable(sql_booster2, out error);
                if (dt_booster2 == null || error != "")
                    throw new Exception(error);
            }
            //配置表有多对设备表，给其合并
            else if (dt_booster1.Rows.Count > 1)
            {
                // Each configured pair is queried in turn, and its rows are appended to one
                // combined table.
                DataTable dt_booster3 = new DataTable();
                dt_booster2.Rows.Clear();
                for (int i = 0; i < dt_booster1.Rows.Count; i++)
                {
                    sql_booster2 = "select a.是否完成,b.坐标位置 from " + dt_booster1.Rows[i]["设备任务表"] + " a left join " + dt_booster1.Rows[i]["设备台账表"] + " b on a.计划ID = b.ID where b.坐标位置 != ''";
                    if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                    {
                        sql_booster2 += " and a.开始时间 < '" + dateTime_To.ToString() + "' and a.结束时间 > '" + dateTime_From.ToString() + "'";
                    }
                    dt_booster3 = DatabaseHelper.Instance.ExecuteDataTable(sql_booster2, out error);
                    if (dt_booster3 == null || error != "")
                        throw new Exception(error);
                    if (i == 0)
                    {
                        // The schema is taken from the first result only. Later results are copied
                        // in by position, so every pair's query must return the same two columns.
                        dt_booster2 = dt_booster3.Clone();
                    }
                    // One buffer is reused for every row. This is possible because Rows.Add copies
                    // the values into a new row.
                    object[] ItemArray = new Object[dt_booster2.Columns.Count];
                    for (int j = 0; j < dt_booster3.Rows.Count; j++)
                    {
                        dt_booster3.Rows[j].ItemArray.CopyTo(ItemArray, 0);
                        dt_booster2.Rows.Add(ItemArray);
                    }
                }
            }
            //二、区域内阀门养护任务数以及完成和未完成的任务数
            string sql_valve1 = "select distinct 设备台账表,设备任务表 from 设备养护配置表 where 业务名称 = '阀门养护'";
            // The valve branch repeats the booster logic exactly: a single pair is queried
            // directly, and several pairs are merged the same way.
            DataTable dt_valve1 = DatabaseHelper.Instance.ExecuteDataTable(sql_valve1, out error);
            if (dt_valve1 == null || error != "")
                throw new Exception(error);
            string sql_valve2 = "";
            DataTable dt_valve2 = new DataTable();
            //配置表只有一对设备表，那就直接查询返回数据
            if (dt_valve1.Rows.Count == 1)
            {
                sql_valve2 = "select a.是否完成,b.坐标位置 from " + dt_valve1.Rows[0]["设备任务表"] + " a left join " + dt_valve1.Rows[0]["设备台账表"] + " b on a.计划ID = b.ID where b.坐标位置 != ''";
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql_valve2 += " and a.开始时间 < '" + dateTime_To.ToString() + "' and a.结束时间 > '" + dateTime_From.ToString() + "'";
                }
                dt_valve2 = DatabaseHelper.Instance.ExecuteDataTable(sql_valve2, out error);
                if (dt_valve2 == null || error != "")
                    throw new Exception(error);
            }
            //配置表有多对设备表，给其合并
            else if (dt_valve1.Rows.Count > 1)
            {
                DataTable dt_valve3 = new DataTable();
                dt_valve2.Rows.Clear();
                for (int i = 0; i < dt_valve1.Rows.Count; i++)
                {
                    sql_valve2 = "select a.是否完成,b.坐标位置 from " + dt_valve1.Rows[i]["设备任务表"] + " a left join " + dt_valve1.Rows[i]["设备台账表"] + " b on a.计划ID = b.ID where b.坐标位置 != ''";
                    if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                    {
                        sql_valve2 += " and a.开始时间 < '" + dateTime_To.ToString() + "' and a.结束时间 > '" + dateTime_From.ToString() + "'";
                    }
                    dt_valve3 = DatabaseHelper.Instance.ExecuteDataTable(sql_valve2, out error);
                    if (dt_valve3 == null || error != "")
                        throw new Exception(error);
                    if (i == 0)
                    {
                        dt_valve2 = dt_valve3.Clone();
                    }
                    object[] ItemArray = new Object[dt_valve2.Columns.Count];
                    for (int j = 0; j < dt_valve3.Rows.Count; j++)
                    {
                        dt_valve3.Rows[j].ItemArray.CopyTo(ItemArray, 0);
                        dt_valve2.Rows.Add(ItemArray);
                    }
                }
            }
            // The same polygon parsing and skipping rules as in the other two methods apply here,
            // using this table's Chinese column names.
            double x, y;
            foreach (DataRow dr in dt1.Rows)
            {
                int num = 0, num2 = 0, num3 = 0, num5 = 0;
                if ((Convert.ToInt32(dr["区域类型"])) == 1)
                {
                    List<Point> pList = new List<Point>();
                    string areapolygon = dr["区域坐标"].ToString();

                    if (string.IsNullOrEmpty(areapolygon))
                    {
                        continue;
                    }
                    areapolygon = areapolygon.Substring(12);
                    areapolygon = areapolygon.Substring(0, areapolygon.IndexOf("]]]"));
                    areapolygon = areapolygon.Replace("],[", "|");

                    foreach (string a1 in areapolygon.Split('|'))
                    {
                        if (!a1.Contains(","))
                        {
                            continue;
                        }
                        pList.Add(new Point(Convert.ToDouble(a1.Split(',')[0]), Convert.ToDouble(a1.Split(',')[1])));
                    }
                    //根据点坐标，判断当前坐标是否在region中
                    foreach (DataRow dr1 in dt_booster2.Rows)
                    {
                        string b1 = dr1["坐标位置"].ToString();
                        x = Convert.ToDouble(b1.Split(',')[0]);
                        y = Convert.ToDouble(b1.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num++;
                            // A blank completion flag counts as 0, so only a value of 1 marks a
                            // task as completed.
                            if ((dr1["是否完成"].ToString() == "" ? 0 : Convert.ToInt32(dr1["是否完成"]))== 1)
                                num2++;
                        }
                    }

                    foreach (DataRow dr2 in dt_valve2.Rows)
                    {
                        string b2 = dr2["坐标位置"].ToString();
                        x = Convert.ToDouble(b2.Split(',')[0]);
                        y = Convert.ToDouble(b2.Split(',')[1]);
                        if (IsPolygonContainPoint(new Point(x, y), pList))
                        {
                            num3++;
                            if ((dr2["是否完成"].ToString() == "" ? 0 : Convert.ToInt32(dr2["是否完成"]))== 1)
                                num5++;
                        }
                    }
                }
                var item = new ThirdPartyConstructionInfo();
                item.AreaID = dr["ID"].ToString();
                item.ParentID = dr["上级区域ID"].ToString();
                item.AreaName = dr["区域名称"].ToString();
                item.AreaType = dr["区域类型"].ToString();
                item.AreaPolygon = dr["区域坐标"].ToString();
                item.BoosterYHTotalTaskNum = Convert.ToString(num);
                item.BoosterHFFinishTaskNum = Convert.ToString(num2);
                // Unfinished equals total minus completed. For example, 8 tasks with 5 completed
                // gives 3.
                item.BoosterHFUnFinishTaskNum = Convert.ToString(num - num2);
                item.ValveHFTotalTaskNum = Convert.ToString(num3);
                item.ValveHFFinishTaskNum = Convert.ToString(num5);
                item.ValveHFUnFinishTaskNum = Convert.ToString(num3 - num5);

                // Every area not skipped for an empty polygon adds one item, in the order the area
                // query returned them.
                result.getMe.Add(item);
            }
            return result;
        }


        #endregion

    }
}
