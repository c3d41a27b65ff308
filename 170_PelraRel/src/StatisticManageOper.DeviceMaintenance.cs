/*
 * Builds two maintenance reports from the inspection tables over a common date window. One gives
 * per-device-type counts of maintenance feedback, optionally limited to one feedback person; the
 * other lists the people who gave feedback. Both methods turn flag and swTime, or explicit dates,
 * into an inclusive window with identical rules: flag 1 uses explicit days, 0 a year and 2 a
 * month, each starting on the configured start day. They then double single quotes in the values,
 * build one SQL string and map its rows. Any other flag sets statusCode 1004 and returns null
 * before a query runs.
 */
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using Robot;
using CityServer.Lawer;

namespace PelraRel
{
    public partial class StatisticManageOper
    {
        /// <summary>
        /// 统计养护的设备类型月、年详情
        /// </summary>
        /// <param name="swTime"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flag"></param>
        /// <param name="userName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DeviceMaintenanceDetailModel> GetDeviceMaintenanceDetail(string swTime, string dateFrom, string dateTo, string flag, string userName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<DeviceMaintenanceDetailModel> infoList = new List<DeviceMaintenanceDetailModel>();
            #region 根据月年参数生成开始时间和结束时间
            //查询统计起始日配置：
            string SDate = DBTool.ToString(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            //如果配置获取异常，则默认22日
            if (string.IsNullOrWhiteSpace(SDate))
            {
                // Kept as a string because it is pasted directly into date text below. It is
                // converted with DBTool.ToInt only for the greater-than-15 test.
                SDate = "22";
            }
            if (flag == "1")
            {
                // For flag "1" the caller's dates are whole days, padded to midnight and 23:59:59
                // so that both ends are included. Both must be non-null, because Trim is called on
                // them.
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")
            {
                // For flag "0", swTime is a year. Start day 22 with swTime 2018 starts on
                // 2017-12-22. A start day of 15 or less builds swTime-01-day, e.g. 2018-01-5 for
                // day 5.
                dateFrom = DBTool.ToInt(SDate) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + 12 + "-" + SDate).AddYears(-1), "yyy-MM-dd") : swTime + "-" + "01" + "-" + SDate;
                // Runs one year on, minus one day, to the last second: 2017-12-22 ends at
                // 2018-12-21 23:59:59, so the next year's window begins right after.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1).AddDays(-1), "yyy-MM-dd") + " 23:59:59";
            }
            else if (flag == "2")
            {
                // For flag "2", swTime is year-month. "2018-08" with day 22 starts on 2018-07-22;
                // with day 1 the string 2018-08-1 is used as is.
                dateFrom = DBTool.ToInt(SDate) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + SDate).AddMonths(-1), "yyy-MM-dd") : swTime + "-" + SDate;
                // Ends the day before the next window starts: 2018-08-21 23:59:59 in the first
                // example, 2018-08-31 23:59:59 for day 1.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1).AddDays(-1), "yyy-MM-dd") + " 23:59:59";
            }
            else
            {
                // Any other flag value, null included, ends here.
                statusCode = "1004";
                errMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            #endregion

            // Quotes are doubled in every value that is pasted into the SQL.
            dateFrom = dateFrom.Replace("'", "''");
            dateTo = dateTo.Replace("'", "''");
            // userName may be null. A null or blank name means no person filter is added below.
            if (userName != null)
            {
                userName = userName.Replace("'", "''");
            }

            #region 根据条件查询统计列表

            // Each device block cross-joins single-row subqueries: count(*) without group by
            // returns one row, so each block yields exactly one row even when nothing matched.
            // Columns a device does not record are filled with an empty string.
            string sqlString = string.Format(@"select t1.设备名,t1.数目 as '设备完好',t2.数目 as '设备不完好',t3.数目 as '转动',t4.数目 as '加油', '' as 换螺丝, '' as 加填料, '' as 更换配件,'a' as 顺序 from
                                         (select '蝶阀' as 设备名,count(*) as 数目 from 巡检蝶阀养护记录表 where GIS图层='供水管网_蝶阀' and 是否完好='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            // Every subquery repeats the 反馈人 filter. A subquery added without it would mix one
            // person's counts with everyone's.
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            // Each fragment first closes and aliases the previous subquery (t1, t2, …), then opens
            // the next one. The person filter therefore has to be appended between fragments,
            // exactly where these if blocks sit.
            sqlString += string.Format(@") t1,(select '蝶阀' as 设备名,count(*) as 数目 from 巡检蝶阀养护记录表 where GIS图层='供水管网_蝶阀' and 是否完好='否' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t2,(select '蝶阀' as 设备名,count(*) as 数目 from 巡检蝶阀养护记录表 where GIS图层='供水管网_蝶阀' and 是否转动保养='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t3,(select '蝶阀' as 设备名,count(*) as 数目 from 巡检蝶阀养护记录表 where GIS图层='供水管网_蝶阀' and 是否加油='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            // The 闸阀 block drops 加油 and fills 换螺丝 and 加填料 instead. Because each block carries a
            // different 顺序 letter (a to e), union never merges two device rows, and the letters
            // fix the sort order.
            sqlString += string.Format(@") t4 union select t1.设备名,t1.数目 as '设备完好',t2.数目 as '设备不完好',t3.数目 as '转动','' as '加油', t4.数目 as 换螺丝, t5.数目 as 加填料, '' as 更换配件,'b' as 顺序 from
                                   (select '闸阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_闸阀' and 是否完好='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t1,(select '闸阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_闸阀' and 是否完好='否' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t2,(select '闸阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_闸阀' and 是否转动保养='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t3,(select '闸阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_闸阀' and 是否换螺丝='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t4,(select '闸阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_闸阀' and 是否加填料='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            // 排气阀 and 排泥阀 are counted from the same 巡检闸阀养护记录表 and are told apart only by the GIS图层
            // value.
            sqlString += string.Format(@" ) t5 union select t1.设备名,t1.数目 as '设备完好',t2.数目 as '设备不完好',t3.数目 as '转动','' as '加油', t4.数目 as 换螺丝, t5.数目 as 加填料, '' as 更换配件,'c' as 顺序 from
                                  (select '排气阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排气阀' and 是否完好='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t1,(select '排气阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排气阀' and 是否完好='否' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t2,(select '排气阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排气阀' and 是否转动保养='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t3,(select '排气阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排气阀' and 是否换螺丝='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t4,(select '排气阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排气阀' and 是否加填料='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t5 union select t1.设备名,t1.数目 as '设备完好',t2.数目 as '设备不完好',t3.数目 as '转动','' as '加油', t4.数目 as 换螺丝, t5.数目 as 加填料, '' as 更换配件,'d' as 顺序 from
                                (select '排泥阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排泥阀' and 是否完好='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t1, (select '排泥阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排泥阀' and 是否完好='否' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t2, (select '排泥阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排泥阀' and 是否转动保养='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t3, (select '排泥阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排泥阀' and 是否换螺丝='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t4,(select '排泥阀' as 设备名,count(*) as 数目 from 巡检闸阀养护记录表 where GIS图层='供水管网_排泥阀' and 是否加填料='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t5 union select t1.设备名,t1.数目 as '设备完好',t2.数目 as '设备不完好',t3.数目 as '转动','' as '加油', '' as 换螺丝, '' as 加填料, t4.数目 as 更换配件,'e' as 顺序 from
                                 (select '消防栓' as 设备名,count(*) as 数目 from 巡检消防栓记录表 where GIS图层='供水管网_消防栓' and 是否完好='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            sqlString += string.Format(@") t1, (select '消防栓' as 设备名,count(*) as 数目 from 巡检消防栓记录表 where GIS图层='供水管网_消防栓' and 是否完好='否' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            // For 消防栓 the 转动 count includes only records that are also marked 是否完好='否'.
            sqlString += string.Format(@") t2, (select '消防栓' as 设备名,count(*) as 数目 from 巡检消防栓记录表 where GIS图层='供水管网_消防栓' and 是否转动保养='是' and 是否完好='否' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            // 消防栓 fills 更换配件 instead of 换螺丝 and 加填料.
            sqlString += string.Format(@") t3, (select '消防栓' as 设备名,count(*) as 数目 from 巡检消防栓记录表 where GIS图层='供水管网_消防栓' and 是否更换配件='是' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlString = sqlString + " and 反馈人 = '" + userName + "'";
            }
            // The final row order is 蝶阀, 闸阀, 排气阀, 排泥阀, 消防栓.
            sqlString += @") t4 order by 顺序";

            DataTable queryDataTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlString, out errMsg);
            // A query failure returns an empty list with 1001, whereas a bad flag returns null.
            // Callers have to check statusCode, not only null.
            if (queryDataTable == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "设备养护详情失败:" + errMsg;
                return infoList;
            }
            // One model is built per row, five on success, in the 顺序 order. The empty-string
            // placeholder columns are read through DBTool.ToInt, the same as the counts.
            for (int i = 0; i < queryDataTable.Rows.Count; i++)
            {
                DeviceMaintenanceDetailModel dataInfo = new DeviceMaintenanceDetailModel();
                dataInfo.设备名 = queryDataTable.Rows[i]["设备名"].ToString();
                dataInfo.设备完好 = DBTool.ToInt(queryDataTable.Rows[i]["设备完好"]);
                dataInfo.设备不完好 = DBTool.ToInt(queryDataTable.Rows[i]["设备不完好"]);
                dataInfo.转动 = DBTool.ToInt(queryDataTable.Rows[i]["转动"]);
                dataInfo.加油 = DBTool.ToInt(queryDataTable.Rows[i]["加油"]);
                dataInfo.换螺丝 = DBTool.ToInt(queryDataTable.Rows[i]["换螺丝"]);
                dataInfo.加填料 = DBTool.ToInt(queryDataTable.Rows[i]["加填料"]);
                dataInfo.更换配件 = DBTool.ToInt(queryDataTable.Rows[i]["更换配件"]);
                infoList.Add(dataInfo);
            }
            #endregion
            return infoList;
        }

        /// <summary>
        /// 报表待选人员列表
        /// </summary>
        /// <param name="swTime"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flag"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetMaintenancePersonList(string swTime, string dateFrom, string dateTo, string flag, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> infoList = new List<string>();
            #region 根据月年参数生成开始时间和结束时间
            //查询统计起始日配置：
            string SDate = DBTool.ToString(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            //如果配置获取异常，则默认22日
            if (string.IsNullOrWhiteSpace(SDate))
            {
                SDate = "22";
            }
            // Window rules are identical to those in GetDeviceMaintenanceDetail, so the same flag
            // and swTime give the same window in both reports.
            if (flag == "1")
            {
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")
            {
                dateFrom = DBTool.ToInt(SDate) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + 12 + "-" + SDate).AddYears(-1), "yyy-MM-dd") : swTime + "-" + "01" + "-" + SDate;
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1).AddDays(-1), "yyy-MM-dd") + " 23:59:59";
            }
            else if (flag == "2")
            {
                dateFrom = DBTool.ToInt(SDate) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + SDate).AddMonths(-1), "yyy-MM-dd") : swTime + "-" + SDate;
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1).AddDays(-1), "yyy-MM-dd") + " 23:59:59";
            }
            else
            {
                statusCode = "1004";
                errMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            #endregion

            dateFrom = dateFrom.Replace("'", "''");
            dateTo = dateTo.Replace("'", "''");

            #region 获取养护人员
            // Six tables are combined, and union removes names repeated across them, so each
            // person appears once. Null and empty 反馈人 values are excluded, so every entry is
            // non-blank. The 阀门井 and 排气阀巡查 tables are not counted by the detail report, so a
            // listed person can still get all-zero detail rows.
            string sqlString = string.Format(@"select distinct 反馈人 from 巡检蝶阀养护记录表 where 反馈人 is not null and 反馈人 != '' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'
                                        union select distinct 反馈人 from 巡检阀门井清理记录表 where 反馈人 is not null and 反馈人 != '' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'
                                        union select distinct 反馈人 from 巡检阀门井巡查记录表 where 反馈人 is not null and 反馈人 != '' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'
                                        union select distinct 反馈人 from 巡检排气阀巡查记录表 where 反馈人 is not null and 反馈人 != '' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'
                                        union select distinct 反馈人 from 巡检消防栓记录表 where 反馈人 is not null and 反馈人 != '' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'
                                        union select distinct 反馈人 from 巡检闸阀养护记录表 where 反馈人 is not null and 反馈人 != '' and 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            DataTable queryDataTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlString, out errMsg);
            // On failure the database message is replaced by a fixed text and null is returned.
            if (queryDataTable == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001: 获取养护人员失败";
                return null;
            }

            foreach (DataRow dataRow in queryDataTable.Rows)
            {
                // Names come in whatever order the union returns them, because no order by is
                // applied.
                String name = dataRow["反馈人"].ToString();
                infoList.Add(name);
            }
            #endregion
            return infoList;
        }
    }
}
