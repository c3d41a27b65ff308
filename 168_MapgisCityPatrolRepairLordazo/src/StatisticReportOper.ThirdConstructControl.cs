/*
 * Builds two per-area statistics reports: third-party construction control and commercial meter
 * reading. Each report is one SQL statement that left-joins several grouped count subqueries onto
 * an area list, and the resulting rows become report objects. The Get methods run that statement
 * through DatabaseHelper.Instance.ExecuteDataTable and throw when it returns null or fills errMsg.
 * The Export methods call them, copy the objects into a DataTable with a 1-based 序号 column and
 * pass it to ExportOper.Export2Excel, whose status and message become theirs. An optional
 * comma-separated area string narrows every subquery the same way, and SqlEscape doubles single
 * quotes in values spliced into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr;
using CityWorkFlow.Module;
namespace MapgisCity_PatrolRepair_Lordazo
{
   public partial class StatisticReportOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Null passes through unchanged. Otherwise each ' becomes '', so a'b turns into a''b
            // and stays inside its quoted SQL literal.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取第三方施工管控统计信息
        /// </summary>
        /// <param name="area">区域；如果为空，查询全部</param>
        /// <param name="dateFrom">日期 格式:日期年份</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>ThirdConstructControl集合</returns>
        /// <exception cref="System.Exception">数据库查询报错抛出异常</exception>
        public List<ThirdConstructControl> GetThirdConstructControlInfo(string area, string dateFrom, out string statusCode, out string errMsg)
        {
            // These stay 0000 and empty on success; a query failure is reported by throwing, not
            // through the out values.
            statusCode = "0000";
            errMsg = "";
            string str = "";

            List<ThirdConstructControl> list = new List<ThirdConstructControl>();
            DateTime dateFromDate;
            dateFromDate = new DateTime();
            string toDateStr = "";
            // The TryParse result is ignored. On null or unparseable input dateFromDate is
            // DateTime.MinValue, whose year 1 is below the current year, so the first branch runs.
            DateTime.TryParse(dateFrom,out dateFromDate);
            // A past year covers the whole year, from 1 January 00:00:00 to 31 December 23:59:59.
            // The current or a later year runs from 1 January to the end of the given day, so an
            // in-year report stops at the chosen date.
            if (dateFromDate.Year < DateTime.Now.Year)
            {
                // dateFrom is overwritten with text built from the parsed date, so the caller's
                // raw string is not what reaches the SQL below.
                dateFrom = DBTool.ToDateString(dateFromDate, "yyyy") + "-1-1 00:00:00";
                toDateStr = DBTool.ToDateString(dateFromDate, "yyyy") + "-12-31 23:59:59";
            }
            else
            {
                dateFrom = DBTool.ToDateString(dateFromDate, "yyyy") + "-1-1 00:00:00";
                toDateStr = DBTool.ToDateString(dateFromDate, "yyyy-MM-dd")+" 23:59:59";
            }

            // t0 is the distinct non-empty areas of the event table. Every count subquery is
            // left-joined to it, so each of these areas gets one report row even when it has no
            // counts.
            string sql_selArea = "select distinct 所属区域 from 第三方施工事件表 where 所属区域 != '' and 所属区域 is not null";
            if (!string.IsNullOrWhiteSpace(area))
            {
                // Trimming outer commas first avoids empty entries: a,b, becomes 'a','b'. The same
                // list is rebuilt and appended to each subquery so they all cover the same areas.
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_selArea += " and 所属区域 in (" + str + " )";
            }

            //期初数sql（第三方施工事件表-items中上报时间小于传入时间的项）
            string sql_InitNum = string.Format(@"select 所属区域,count(*) as 期初数 from 第三方施工事件表 where 事件状态 != '无效' 
                                                and 上报时间 < '{0}' and (事件状态 != '已处理' or (事件状态 = '已处理' and 更新时间 >= '{0}'))", dateFrom);
            // The opening count above takes valid events reported before the period start that
            // were still open at that moment. Those are events not yet 已处理, or 已处理 with 更新时间 at or
            // after the start.
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_InitNum += " and 所属区域 in (" + str + " )";
            }
            // Grouping by area gives each count subquery at most one row per area, so the joins
            // cannot multiply t0 rows.
            sql_InitNum += " group by 所属区域";

            //上报数（第三方施工事件表-上报时间在传入年份期间的item）
            string sql_ReportNum = string.Format(@"select 所属区域, count(*) as 上报数 from 第三方施工事件表 where 事件状态 != '无效' 
                                                  and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, toDateStr);
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_ReportNum += " and 所属区域 in (" + str + " )";
            }
            sql_ReportNum += " group by 所属区域";

            //关闭数（第三方施工事件表-更新时间为传入年份期间）
            string sql_CloseNum = string.Format(@"select 所属区域, count(*) as 关闭数 from 第三方施工事件表 where 事件状态 = '已处理'
                                                 and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, toDateStr);
            // The close count treats 更新时间 of 已处理 events as the closing time and counts those
            // inside the period, whenever the event was reported.
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_CloseNum += " and 所属区域 in (" + str + " )";
            }
            sql_CloseNum += " group by 所属区域";
            //告知函是否签订（第三方施工事件表）
            string sql_BoolWritedFiled = string.Format(@"select 所属区域, count(*) as 告知函是否签订 from 第三方施工事件表 where 事件状态 != '无效' and 告知函是否签订='是'
                                          and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, toDateStr);
            // This and the next three subqueries count valid events reported in the period whose
            // yes/no field equals 是. 管线定位 counts an event once if either 是否人工开挖确认管位 or
            // 是否使用仪器探测确认管位 is 是.
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_BoolWritedFiled += " and 所属区域 in (" + str + " )";
            }
            sql_BoolWritedFiled += " group by 所属区域";

            //管线定位（第三方施工事件表）
            string sql_BoolLackEquipTask = string.Format(@"select 所属区域, count(*) as 管线定位 from 第三方施工事件表 where 事件状态 != '无效' 
                                          and (是否人工开挖确认管位='是' or 是否使用仪器探测确认管位='是') and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, toDateStr);
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_BoolLackEquipTask += " and 所属区域 in (" + str + " )";
            }
            sql_BoolLackEquipTask += " group by 所属区域";

            //施工方案是否获取（第三方施工事件表）
            string sql_BoolInspect = string.Format(@"select 所属区域, count(*) as 施工方案是否获取 from 第三方施工事件表 where 事件状态 != '无效' 
                                          and 施工方案是否获取='是' and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, toDateStr);
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_BoolInspect += " and 所属区域 in (" + str + " )";
            }
            sql_BoolInspect += " group by 所属区域";

            //保护方案是否制定（第三方施工事件表）
            string sql_BoolMeterReading = string.Format(@"select 所属区域, count(*) as 保护方案是否制定 from 第三方施工事件表 where 事件状态 != '无效' 
                                          and 保护方案是否制定='是' and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, toDateStr);
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_BoolMeterReading += " and 所属区域 in (" + str + " )";
            }
            sql_BoolMeterReading += " group by 所属区域";

            //是否制定应急预案（第三方施工事件表）
            string sql_BoolMultiConflict = string.Format(@"select 所属区域, count(*) as 是否制定应急预案 from 第三方施工事件表 where 事件状态 != '无效' 
                                          and 是否制定应急预案='是' and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, toDateStr);
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_BoolMultiConflict += " and 所属区域 in (" + str + " )";
            }
            sql_BoolMultiConflict += " group by 所属区域";

            // Each count column name exists in only one subquery, so the select list needs no
            // alias prefix. Areas with no matching events get no value in that count column.
            string sqlSel = string.Format(@"select t0.所属区域,期初数,上报数,关闭数,告知函是否签订,管线定位,施工方案是否获取,保护方案是否制定,是否制定应急预案
                                         from ({0}) t0 left join ({1}) t1 on t0.所属区域 = t1.所属区域
                                         left join ({2}) t2 on t0.所属区域 = t2.所属区域
                                         left join ({3}) t3 on t0.所属区域 = t3.所属区域
                                         left join ({4}) t4 on t0.所属区域 = t4.所属区域
                                         left join ({5}) t5 on t0.所属区域 = t5.所属区域
                                         left join ({6}) t6 on t0.所属区域 = t6.所属区域
                                         left join ({7}) t7 on t0.所属区域 = t7.所属区域
                                         left join ({8}) t8 on t0.所属区域 = t8.所属区域", sql_selArea, sql_InitNum, sql_ReportNum, sql_CloseNum, sql_BoolWritedFiled, sql_BoolLackEquipTask, sql_BoolInspect, sql_BoolMeterReading, sql_BoolMultiConflict);

            // A null table and a non-empty errMsg each count as failure, and both surface as an
            // Exception carrying errMsg.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSel, ref errMsg);
            if (dt == null || errMsg != "")
            {
                throw new Exception(errMsg);
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    ThirdConstructControl controlObj = new ThirdConstructControl();
                    // 网格 takes the area name.
                    controlObj.网格 = DBTool.ToString(row["所属区域"]);
                    controlObj.期初数 = DBTool.ToInt(row["期初数"]);
                    controlObj.上报数 = DBTool.ToInt(row["上报数"]);
                    controlObj.关闭数 = DBTool.ToInt(row["关闭数"]);
                    // 总数 is the balance at period end: opening plus reported minus closed. For
                    // example, 5 + 3 - 2 gives 6.
                    controlObj.总数 = DBTool.ToInt(row["期初数"]) + DBTool.ToInt(row["上报数"]) - DBTool.ToInt(row["关闭数"]);
                    controlObj.告知函是否签订 = DBTool.ToInt(row["告知函是否签订"]);
                    controlObj.管线定位 = DBTool.ToInt(row["管线定位"]);
                    controlObj.施工方案是否获取 = DBTool.ToInt(row["施工方案是否获取"]);
                    controlObj.保护方案是否制定 = DBTool.ToInt(row["保护方案是否制定"]);
                    controlObj.是否制定应急预案 = DBTool.ToInt(row["是否制定应急预案"]);
                    list.Add(controlObj);
                }
            }

            return list;
        }

        /// <summary>
        /// 导出第三方施工管控统计表
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="dateFrom">年份</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>excel路径</returns>
        public string ExportThirdConstructControlInfo(string area, string dateFrom, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // An exception from the query propagates out of this method. Otherwise the statusCode
            // and errMsg from this call are replaced by the ones Export2Excel sets below.
            List<ThirdConstructControl> list = GetThirdConstructControlInfo(area, dateFrom, out statusCode, out errMsg);
            
            // Columns are added without a type, so DataTable makes them string columns and the int
            // values assigned below are stored as text.
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("网格");
            dt.Columns.Add("期初数");
            dt.Columns.Add("上报数");
            dt.Columns.Add("关闭数");
            dt.Columns.Add("总数");
            dt.Columns.Add("告知函是否签订");
            dt.Columns.Add("管线定位");
            dt.Columns.Add("施工方案是否获取");
            dt.Columns.Add("保护方案是否制定");
            dt.Columns.Add("是否制定应急预案");
            for (int i = 0; i < list.Count; i++)
            {
                DataRow row = dt.NewRow();
                // 序号 is the 1-based position of the row in query order.
                row["序号"] = (i + 1).ToString();
                row["网格"] = list[i].网格;
                row["期初数"] = list[i].期初数;
                row["上报数"] = list[i].上报数;
                row["关闭数"] = list[i].关闭数;
                row["总数"] = list[i].总数;
                row["告知函是否签订"] = list[i].告知函是否签订;
                row["管线定位"] = list[i].管线定位;
                row["施工方案是否获取"] = list[i].施工方案是否获取;
                row["保护方案是否制定"] = list[i].保护方案是否制定;
                row["是否制定应急预案"] = list[i].是否制定应急预案;
                dt.Rows.Add(row);
            }

            // The file is named from 第三方施工管控, and its result and out values are returned
            // unchanged.
            return ExportOper.Export2Excel(dt, "第三方施工管控", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 获取工商户抄表统计报表区域列表
        /// </summary>
        /// <param name="key">抄表单位</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>列表</returns>
        public Results<string> GetGSHMeterReadingAreaList(string key, out string statusCode, out string errMsg)
        {
            Results<string> ret = new Results<string>();
            errMsg = "";
            statusCode = "0000";

           // key is resolved through the data dictionary to the business name matched against
           // 业务名称.
           string deptName = WorkFlowSupport.getDataDictValue(key);

            // Lists the existing (IsExist = 1) child areas of the root record (区域类型 = 0) for that
            // business name. The escaped name filters both the outer query and the subquery.
            string sql = string.Format(@"select distinct 区域名称 from 设备养护区域表 where 上级区域ID = (select ID from 设备养护区域表 where 业务名称 = '{0}' and 区域类型 = 0) 
                                         and IsExist = 1 and 业务名称 = '{0}'", SqlEscape(deptName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // Unlike the report methods, failure here does not throw. It is returned in ret.say as
            // status 1002 with a prefixed message, while the out parameters keep 0000 and empty.
            if (dt == null || errMsg!="")
            {
                ret.say.statusCode = "1002";
                ret.say.errMsg = "获取区域列表失败：" + errMsg;
                return ret;
            }

            // Area names are added in row order, and DISTINCT has already removed duplicates.
            foreach (DataRow row in dt.Rows)
            {
                string area = DBTool.ToString(row["区域名称"]);
                ret.getMe.Add(area);
            }

            return ret;
        }

        /// <summary>
        /// 获取工商户抄表报表统计数据
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="dateFrom">抄表开始时间</param>
        /// <param name="dateTo">抄表结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>统计数据</returns>
        public List<GSHMeterReading> GetGSHMeterReadingInfo(string area, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string str = "";//字符串
            List<GSHMeterReading> list = new List<GSHMeterReading>();
            //工商户抄表在设备养护里的业务分类
            string deptName = WorkFlowSupport.getDataDictValue("工商户抄表统计报表-设备养护区域表");
            string sql_area = string.Format(@"select distinct 区域名称 from 设备养护区域表 where 业务名称 = '{0}' and IsExist = 1 and 
                            上级区域ID = (select ID from 设备养护区域表 where 业务名称 = '{0}' and 区域类型 = 0)  ", SqlEscape(deptName));
            //区域限定条件
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_area += "and 区域名称 in (" + str + ")";
            }

            //计划数
            string sql_planNum = string.Format(@"select 区域名称,count(*) as 计划数 from 工商户抄表任务表 t1 left join 工商户抄表信息表 t2 on t1.计划ID = t2.ID
                                          where 开始时间 <= '{0}' and 结束时间 >= '{1}' ", SqlEscape(dateTo), SqlEscape(dateFrom));
            //区域限定条件
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_planNum += "and 区域名称 in (" + str + ")";
            }
            sql_planNum += " group by 区域名称";

            //完成数
            string sql_finishNum = string.Format(@"select 区域名称,count(*) as 完成数 from 工商户抄表任务表  t1 left join 工商户抄表信息表 t2 on t1.计划ID = t2.ID
                                               where 完成时间 >= '{0}' and 完成时间 <= '{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            //区域限定条件
            if (!string.IsNullOrWhiteSpace(area))
            {
                str = string.Join(",",
                              area.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                //范围查找条件
                sql_finishNum += "and 区域名称 in (" + str + ")";
            }
            sql_finishNum += " group by 区域名称";

            // t0 supplies every area. Plan and finish counts join on 区域名称, so an area with no
            // tasks still appears, with empty counts.
            string sqlSel = string.Format(@"select t0.区域名称,计划数,完成数 from ({0}) t0 left join ({1}) t1 on t0.区域名称 = t1.区域名称
                                        left join ({2}) t2 on t0.区域名称 = t2.区域名称", sql_area, sql_planNum, sql_finishNum);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSel, ref errMsg);
            // Same failure rule as the construction report: a null table or any error text throws
            // with errMsg.
            if (dt == null || errMsg != "")
            {
                throw new Exception(errMsg);
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    GSHMeterReading itemObj = new GSHMeterReading();
                    itemObj.area = DBTool.ToString(row["区域名称"]);
                    itemObj.PlanNum = DBTool.ToInt(row["计划数"]);
                    itemObj.FinishNum = DBTool.ToInt(row["完成数"]);

                    list.Add(itemObj);
                }
            }
            
            return list;
        }

        /// <summary>
        /// Builds the meter-reading sheet from GetGSHMeterReadingInfo in query order. Query
        /// exceptions propagate, and the out values are those Export2Excel sets.
        /// </summary>
        public string ExportGSHMeterReadingInfo(string area, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<GSHMeterReading> list = GetGSHMeterReadingInfo(area, dateFrom, dateTo, out statusCode, out errMsg);

            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("网格");
            dt.Columns.Add("计划数");
            dt.Columns.Add("完成数");
            for (int i = 0; i < list.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["序号"] = (i + 1).ToString();
                // 网格 holds the area name, matching the first data column of the construction
                // report.
                row["网格"] = list[i].area;
                row["计划数"] = list[i].PlanNum;
                row["完成数"] = list[i].FinishNum;
                dt.Rows.Add(row);
            }

            return ExportOper.Export2Excel(dt, "工商户抄表", out statusCode, out errMsg, null);
        }
    }
}
