/*
 * Builds equipment maintenance reports and task listings from database tables. Each method
 * concatenates SQL text, runs it through DataBaseHelper, and folds the returned rows into model
 * objects. Every public method starts by setting statusCode to "0000" and errMsg to empty. When a
 * checked query fails it sets a nonzero code and a message, and usually returns whatever it has
 * built so far. Caller text goes through SqlEscape before it is placed inside quoted SQL literals.
 * GetTaskList and GetStatusNum build their task filters in nearly the same way, while the report
 * methods aggregate counts per department, device type, month or plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CityServer.Lawer;
using TelnoDex;
using System.Data;
using CityServer.Maintenance;
using CityServer.Maintenance.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using CityWorkFlow;
using MapGISCitySvr_Patrol_Standard.Module;
using Robot;
using DbPara = CityServer.Lawer.DbPara;

using CityServer.SelveLia.Device.Model;



namespace CityServer.SelveLia.Device.DAL
{
    /// <summary>
    /// Has no fields, so calls share no state. Each method runs its own queries and reports the
    /// outcome through its statusCode and errMsg out parameters.
    /// </summary>
    public class ReportForm
    {
        /// <summary>
        /// Doubles every single quote so the value stays inside the surrounding '...' literal: a'b
        /// becomes a''b. A null input returns null, which string concatenation then adds as
        /// nothing.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public List<ZDHReportModal> GetZDHReport(string dateFrom, string dateTo, out string statusCode,out string errMsg)
        {
            // "0000" means success; the failure paths below use "1000", "1002", "1004" or "1008",
            // each paired with a message in errMsg.
            statusCode = "0000";
            errMsg = "";
            List<ZDHReportModal> results = new List<ZDHReportModal>();

            // Both bounds are required, because they are spliced into the overlap test on task
            // times and the enable-time test below.
            if(string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo))
            {
                statusCode = "1000";
                errMsg = "传入的日期不能为空";
                return results;
            }
            dateFrom = SqlEscape(dateFrom);
            dateTo = SqlEscape(dateTo);

            string SQLStr = @"select A.所属部门,B.设备类别,B.ID,B.设备业务名称 from 设备管理_设备台账表_设备 A join 设备管理_养护任务设备点表 B 
                            on A.ID = B.设备ID join 设备管理_养护任务表 D on B.任务ID = D.ID  where B.设备业务名称 in 
                            ('台式机','云桌面','工控机','手提电脑','打印机') and 
                            (B.是否删除 is null or B.是否删除 <> 1) and D.任务开始时间 < '" + dateTo + @"' and D.任务结束时间 > '" + dateFrom + @"' 
                            and A.启用时间 < '" + dateTo + @"' and (A.状态 = '启用' or A.状态 = '报废留用')";
            // Uses the same joins and filters as SQLStr but keeps only distinct departments, so
            // results gets exactly one entry per department that has at least one counted device
            // point.
            DataTable departmentsTable = DataBaseHelper.ExecuteDataTable( @"select distinct A.所属部门 from 设备管理_设备台账表_设备 A join 设备管理_养护任务设备点表 B 
                            on A.ID = B.设备ID join 设备管理_养护任务表 D on B.任务ID = D.ID where B.设备业务名称 in 
                            ('台式机','云桌面','工控机','手提电脑','打印机') and (B.是否删除 is null or B.是否删除 <> 1) and 
                             D.任务开始时间 < '" + dateTo + @"' and D.任务结束时间 > '" + dateFrom + @"' 
                            and A.启用时间 < '" + dateTo + @"' and (A.状态 = '启用' or A.状态 = '报废留用')", new DbPara[0]);
            foreach(DataRow departmentsRow in departmentsTable.Rows)
            {
                // Every counter starts at zero so the increments below are plain additions. The
                // suffix 1 is for computer-type devices and the suffix 2 is for printers.
                ZDHReportModal item = new ZDHReportModal();
                item.department = departmentsRow["所属部门"].ToString();
                item.sum1 = 0;
                item.sum2 = 0;
                item.lh1 = 0;
                item.lh2 = 0;
                item.yb1 = 0;
                item.yb2 = 0;
                item.cha1 = 0;
                item.cha2 = 0;
                item.remark1 = "";
                item.remark2 = "";
                results.Add(item);
            }

            
            // Left-joins the inspection feedback rows so a point with no feedback still appears,
            // carrying a null 设备综合评价.
            SQLStr = @"select A.*,B.设备综合评价 from (" + SQLStr + @") A left join 设备管理_设备巡检反馈表_设备 B on A.ID = B.任务设备点ID";
            DataTable dtResults = DataBaseHelper.ExecuteDataTable( SQLStr,out errMsg);
            // A non-empty errMsg counts as failure even when a table came back. The department
            // rows already built are returned with all counts at zero.
            if(dtResults == null || errMsg != "")
            {
                statusCode = "1000";
                errMsg = "获取数据失败，请联系系统管理员";
                return results;
            }
            // Adds each joined row to the one department entry whose name matches. Departments
            // come from a distinct query, so at most one entry matches.
            foreach (DataRow dr in dtResults.Rows)
            {
                for(int i = 0; i < results.Count; i++)
                {
                    if(results[i].department == dr["所属部门"].ToString())
                    {
                        // Printers fill the 2 columns. Every other device kind in the five-name
                        // list fills the 1 columns.
                        if(dr["设备业务名称"].ToString() == "打印机")
                        {
                            results[i].sum2 ++;
                            if(DBTool.ToString(dr["设备综合评价"]) == "良好")
                            {
                                results[i].lh2 += 1;
                            }
                            else if(DBTool.ToString(dr["设备综合评价"]) == "一般")
                            {
                                results[i].yb2 ++;
                            }
                            else if (DBTool.ToString(dr["设备综合评价"]) == "差")
                            {
                                results[i].cha2++;
                            }
                            else
                            {
                                // A rating that is empty or other than 良好, 一般 or 差 is counted as
                                // 良好, so lh2 + yb2 + cha2 always equals sum2.
                                results[i].lh2 += 1;
                            }
                        }
                        else
                        {
                            results[i].sum1 ++;
                            if (DBTool.ToString(dr["设备综合评价"]) == "良好")
                            {
                                results[i].lh1 += 1;
                            }
                            else if (DBTool.ToString(dr["设备综合评价"]) == "一般")
                            {
                                results[i].yb1 ++;
                            }
                            else if (DBTool.ToString(dr["设备综合评价"]) == "差")
                            {
                                results[i].cha1++;
                            }
                            else
                            {
                                // Same rule as for printers: an unrated or unrecognised rating
                                // counts as 良好.
                                results[i].lh1 += 1;
                            }
                        }
                    }
                }
            }

            // Numbers the rows from 1 in department order and formats each good-rate.
            for(int i = 0; i < results.Count; i++)
            {
                
                results[i].xuhao = i + 1;
                // "{0:F}" gives two decimals under the usual number format, so lh1 3 of sum1 4
                // yields "75.00%". With no devices in a group the rate is shown as "100.00%".
                results[i].lhl1 = ((results[i].sum1 == 0) ? "100.00%" : string.Format("{0:F}", (results[i].lh1 * 100f / results[i].sum1)) + "%");
                results[i].lhl2 = ((results[i].sum2 == 0) ? "100.00%" : string.Format("{0:F}", (results[i].lh2 * 100f / results[i].sum2)) + "%");
            }

            return results;
        }

        /// <summary>
        /// Builds a single summary row. It holds ledger counts per device kind, fault counts for
        /// the month starting at time, good and repair rates, and a per-month fault series for the
        /// current year.
        /// </summary>
        public List<ZDHSumReportModal> GetZDHSumReport( string time, out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The window runs from the parsed time to the same moment one month later. A time on
            // the 15th covers up to the 15th of the next month. Convert.ToDateTime throws if time
            // cannot be parsed.
            DateTime dateTime = Convert.ToDateTime(time);
            string dateFrom = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            dateTime = Convert.ToDateTime(time);
            dateTime = dateTime.AddMonths(1);
            string dateTo = dateTime.ToString("yyyy-MM-dd HH:mm:ss");

            List<ZDHSumReportModal> results = new List<ZDHSumReportModal>();
            ZDHSumReportModal taiZhangItem = new ZDHSumReportModal();
            // Counts enabled or 报废留用 ledger devices, grouped by 业务名称, whose non-empty 启用时间 is
            // before the window end. Only the end bound applies, so this is the stock in service,
            // not the month's additions.
            DataTable taiZhangTable = DataBaseHelper.ExecuteDataTable( @"select count(ID) as sum,业务名称 from 设备管理_设备台账表_设备 where 启用时间 != '' 
                and 启用时间 < '" + dateTo + @"'  and (是否删除 <> 1 or 是否删除 is NULL) 
                and (状态 = '启用' or 状态 = '报废留用') group by 业务名称",out errMsg);

            if (errMsg != "")
            {

                statusCode = "1000";
                errMsg = "获取设备类型相关的设备失败" + errMsg;
                return results;
            }
            // 设备总计 adds every group, including kinds with no field of their own. Each listed kind
            // is assigned once, because group by returns one row per name.
            foreach (DataRow taiZhangRow in taiZhangTable.Rows)
            {
                taiZhangItem.设备总计 += Convert.ToInt32(taiZhangRow["sum"]);
                if (taiZhangRow["业务名称"].ToString() == "台式机")
                {
                    taiZhangItem.台式机 = Convert.ToInt32(taiZhangRow["sum"]);
                }
                if (taiZhangRow["业务名称"].ToString() == "云桌面")
                {
                    taiZhangItem.云桌面 = Convert.ToInt32(taiZhangRow["sum"]);
                }
                if (taiZhangRow["业务名称"].ToString() == "打印机")
                {
                    taiZhangItem.打印机 = Convert.ToInt32(taiZhangRow["sum"]);
                }
                if (taiZhangRow["业务名称"].ToString() == "手提电脑")
                {
                    taiZhangItem.手提 = Convert.ToInt32(taiZhangRow["sum"]);
                }
                if (taiZhangRow["业务名称"].ToString() == "工控机")
                {
                    taiZhangItem.工控机 = Convert.ToInt32(taiZhangRow["sum"]);
                }
                if (taiZhangRow["业务名称"].ToString() == "监控摄像头")
                {
                    taiZhangItem.监控摄像头 = Convert.ToInt32(taiZhangRow["sum"]);
                }
                
            }
            // The computer-terminal total is desktops plus cloud desktops plus laptops plus
            // industrial PCs; printers are left out.
            taiZhangItem.计算机终端 = taiZhangItem.台式机 + taiZhangItem.云桌面 + taiZhangItem.手提 + taiZhangItem.工控机;

            // Machine-room equipment comes from a separate ledger table and is limited to the five
            // named kinds, all of which also add to 设备总计.
            DataTable jiFangTable = DataBaseHelper.ExecuteDataTable(@"select count(ID) as sum,业务名称 from 设备管理_设备台账表_机房 where 启用时间 != '' 
                and 启用时间 < '" + dateTo + @"'  and (是否删除 <> 1 or 是否删除 is NULL) 
                and 业务名称 in ('UPS','服务器','路由器','交换机','硬盘录像机') and (状态 = '启用' or 状态 = '报废留用') group by 业务名称", out errMsg);
            if (errMsg != "")
            {

                statusCode = "1000";
                errMsg = "获取机房类型相关的设备失败" + errMsg;
                return results;
            }
            foreach (DataRow jiFangRow in jiFangTable.Rows)
            {
                taiZhangItem.设备总计 += Convert.ToInt32(jiFangRow["sum"]);
                if (jiFangRow["业务名称"].ToString() == "UPS")
                {
                    taiZhangItem.UPS = Convert.ToInt32(jiFangRow["sum"]);
                }
                if (jiFangRow["业务名称"].ToString() == "服务器")
                {
                    taiZhangItem.服务器 = Convert.ToInt32(jiFangRow["sum"]);
                }
                if (jiFangRow["业务名称"].ToString() == "路由器")
                {
                    taiZhangItem.路由器 = Convert.ToInt32(jiFangRow["sum"]);
                }
                if (jiFangRow["业务名称"].ToString() == "交换机")
                {
                    taiZhangItem.交换机 = Convert.ToInt32(jiFangRow["sum"]);
                }
                if (jiFangRow["业务名称"].ToString() == "硬盘录像机")
                {
                    taiZhangItem.硬盘录像机 = Convert.ToInt32(jiFangRow["sum"]);
                }
            }
            // Network equipment is servers plus switches plus routers. UPS and DVR counts stay
            // separate, although they are part of 设备总计.
            taiZhangItem.网络设备 = taiZhangItem.服务器 + taiZhangItem.交换机 + taiZhangItem.路由器;


            // IT-class ledger, limited to document cameras and projectors, whose counts also add
            // to 设备总计.
            DataTable ITTable = DataBaseHelper.ExecuteDataTable(@"select count(ID) as sum,业务名称 from 设备管理_设备台账表_IT类 where 启用时间 != '' 
                and 启用时间 < '" + dateTo + @"'  and (是否删除 <> 1 or 是否删除 is NULL) 
                and 业务名称 in ('高拍仪','投影仪') and (状态 = '启用' or 状态 = '报废留用') group by 业务名称", out errMsg);
            if (errMsg != "")
            {

                statusCode = "1000";
                errMsg = "获取IT类型相关的设备失败" + errMsg;
                return results;
            }
            foreach (DataRow ITRow in ITTable.Rows)
            {
                taiZhangItem.设备总计 += Convert.ToInt32(ITRow["sum"]);
                if (ITRow["业务名称"].ToString() == "高拍仪")
                {
                    taiZhangItem.高拍仪 = Convert.ToInt32(ITRow["sum"]);
                }
                if (ITRow["业务名称"].ToString() == "投影仪")
                {
                    taiZhangItem.投影仪 = Convert.ToInt32(ITRow["sum"]);
                }
            }
            // The security total combines DVRs, 红外 and cameras. DVRs come from the machine-room
            // ledger and cameras from the device ledger.
            taiZhangItem.安防监控 = taiZhangItem.硬盘录像机 + taiZhangItem.红外 +taiZhangItem.监控摄像头;

            // Counts non-deleted repair records reported strictly inside the window, grouped by
            // 业务名称.
            DataTable weiXiuTable = DataBaseHelper.ExecuteDataTable(@"select count(ID) as sum ,业务名称 from 设备管理_维修记录表  where 上报时间  > '" + dateFrom +
                                @"' and 上报时间 < '" + dateTo + @"'
                               and (是否删除 is NULL or 是否删除 <> '1') group by 业务名称", out errMsg);
            if (errMsg != "")
            {

                statusCode = "1000";
                errMsg = "获取IT设备故障信息失败" + errMsg;
                return results;
            }
            foreach (DataRow weiXiuRow in weiXiuTable.Rows)
            {
                // 故障总计 includes every repair group, whatever its kind. The category fields use +=
                // where several names fold into one field and = where one name maps to one field.
                taiZhangItem.故障总计 += Convert.ToInt32(weiXiuRow["sum"]);
                string flag = weiXiuRow["业务名称"].ToString();
                if ("台式机,手提电脑,工控机,云桌面".Split(',').Contains(flag))
                {
                    taiZhangItem.计算机故障 += Convert.ToInt32(weiXiuRow["sum"]);
                }
                if ("服务器,路由器,交换机".Split(',').Contains(flag))
                {
                    taiZhangItem.网络设备故障 += Convert.ToInt32(weiXiuRow["sum"]);
                }
                if (flag == "打印机")
                {
                    taiZhangItem.打印机故障 = Convert.ToInt32(weiXiuRow["sum"]);
                }
                if (flag == "高拍仪")
                {
                    taiZhangItem.高拍仪故障 = Convert.ToInt32(weiXiuRow["sum"]);
                }
                if (flag == "UPS")
                {
                    taiZhangItem.UPS故障 = Convert.ToInt32(weiXiuRow["sum"]);
                }
                if (flag == "投影仪")
                {
                    taiZhangItem.投影仪故障 = Convert.ToInt32(weiXiuRow["sum"]);
                }
                if ("监控摄像头,红外,硬盘录像机".Split(',').Contains(flag))
                {
                    taiZhangItem.安防监控故障 += Convert.ToInt32(weiXiuRow["sum"]);
                }
            }
            // Repaired faults are the same window's non-deleted repair records whose 事件状态 is 已处理.
            string xiuFuSql = @"select count(ID) as sum from 设备管理_维修记录表  where 上报时间  > '" + dateFrom +
                                @"' and 上报时间 < '" + dateTo + @"'
                               and (是否删除 is NULL or 是否删除 <> '1') and 事件状态 = '已处理'";
            taiZhangItem.故障修复总计 = Convert.ToInt32(DataBaseHelper.ExecuteScalar(xiuFuSql));

            // Rates are percentages of the totals. For example, 200 devices with 10 faults give
            // (190 × 100) / 200 = 95.00%, and 8 repaired of 10 give 80.00%. Float division does
            // not throw on a zero divisor.
            float wanHaoLv = ((taiZhangItem.设备总计 - taiZhangItem.故障总计) * 100.0f) / taiZhangItem.设备总计;
            float xiuFuLv = (taiZhangItem.故障修复总计 * 100.0f) / taiZhangItem.故障总计;

            // When there are no faults in the window, both rates are shown as "100%" instead of
            // the computed value.
            taiZhangItem.完好率 = taiZhangItem.故障总计 == 0 ? "100%" : string.Format("{0:F}", wanHaoLv) + "%";
            taiZhangItem.修复率 = taiZhangItem.故障总计 == 0 ? "100%" : string.Format("{0:F}", xiuFuLv) + "%";

            // The yearly series uses the current clock's year, not the year of the time argument.
            dateTime = DateTime.Now;
            string year = dateTime.ToString("yyyy");

            for (int i = 1; i <= 12; i++)
            {
                // Builds an unpadded month start such as year + "-3-01 00:00:00". Adding one month
                // and subtracting one second gives the last second of that month as the upper
                // bound.
                string beginTimeMonth = year + "-" + i + "-01 00:00:00";
                dateTime = Convert.ToDateTime(beginTimeMonth);
                dateTime = dateTime.AddMonths(1);
                dateTime = dateTime.AddSeconds(-1);
                string addMonth = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                string SQLStr = @"select count(ID) as sum  from 设备管理_维修记录表 where 上报时间 > '" + beginTimeMonth + "' and 上报时间 < '" + addMonth + @"'
                               and (是否删除 is NULL or 是否删除 <> '1') ";
                // Appends each month's count with a trailing "-" except December. This yields
                // twelve counts separated by eleven dashes, such as "3-0-5-…-2", added to whatever
                // 故障年度统计 held before.
                if (i == 12)
                {
                    taiZhangItem.故障年度统计 += Convert.ToString(DataBaseHelper.ExecuteScalar(SQLStr));
                }
                else
                {
                    taiZhangItem.故障年度统计 = taiZhangItem.故障年度统计 + Convert.ToString(DataBaseHelper.ExecuteScalar(SQLStr)) + "-";
                }


            }
            results.Add(taiZhangItem);
            return results;
        }

        /// <summary>
        /// Lists the device points of one task that belong to the 系统 or 机房 categories. Each entry
        /// carries arrival and feedback state, lookups from the matching ledger, the executor's
        /// department, and the feedback form data or, failing that, the form's empty field layout.
        /// </summary>
        public List<YHTaskDetailXT> GetTaskDetailXT(string taskId,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<YHTaskDetailXT> taskDetails = new List<YHTaskDetailXT>();
            // The feedback configuration is matched only where both 反馈类型 and 业务名称 equal the
            // point's 设备业务名称. A point with no match gets null 设备反馈表 and 包含字段集.
            DataTable dtTask = DataBaseHelper.ExecuteDataTable(@"select a.*,b.设备反馈表,b.包含字段集 from [设备管理_养护任务设备点表] a left join [设备养护反馈配置表] b 
                    on a.设备业务名称 = b.反馈类型 and a.设备业务名称 = b.业务名称 where 任务ID = '" + SqlEscape(taskId) + "'",out errMsg);
         
            if (dtTask == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取任务详情是失败"+ errMsg;
                return taskDetails;
            }
            foreach (DataRow dr in dtTask.Rows)
            {
                // Points of any other category are skipped and produce no entry.
                if (dr["设备类别"].ToString().Equals("系统") || dr["设备类别"].ToString().Equals("机房"))
                {
                    YHTaskDetailXT taskRecord = new YHTaskDetailXT();
                    taskRecord.ID = DBTool.ToInt(dr["ID"]);
                    taskRecord.业务名称 = dr["设备业务名称"].ToString();
                    taskRecord.设备类型 = dr["设备类别"].ToString();
                    taskRecord.设备名称 = dr["设备名称"].ToString();
                    taskRecord.设备编号 = dr["设备编号"].ToString();
                    taskRecord.是否到位 = DBTool.ToInt(dr["是否到位"]);
                    taskRecord.到位人 = dr["到位人"].ToString();
                    taskRecord.到位时间 = DBTool.ToDateString(dr["到位时间"], "yyyy-MM-dd HH:mm:ss");
                    taskRecord.是否反馈 = DBTool.ToInt(dr["是否反馈"]);
                    taskRecord.反馈人 = dr["反馈人"].ToString();
                    taskRecord.反馈时间 = DBTool.ToDateString(dr["反馈时间"], "yyyy-MM-dd HH:mm:ss");
                    taskRecord.反馈手机型号 = dr["反馈手机型号"].ToString();
                    taskRecord.是否扫码 = dr["需要扫码"].ToString();
                    taskRecord.设备ID = dr["设备ID"].ToString();
                    taskRecord.IP = "";
                    taskRecord.机房名称 = "";

                    if (dr["设备类别"].ToString().Equals("系统"))
                    {
                        // For 系统 points, the IP field is filled from the system ledger's 设备名称
                        // column, looked up by the point's 设备ID.
                        taskRecord.IP = DBTool.ToString( DataBaseHelper.ExecuteScalar("select 设备名称 from 设备管理_设备台账表_系统 where ID = '" + dr["设备ID"].ToString() + "'"));
                    }
                    if (dr["设备类别"].ToString().Equals("机房"))
                    {
                        taskRecord.机房名称 = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 机房名称 from 设备管理_设备台账表_机房 where ID = '" + dr["设备ID"].ToString() + "'"));
                    }

                    // The ledger table name comes from the point row's own 设备记录表 column, so each
                    // point can read 所属部门 from a different table.
                    string sqlStr = "select 所属部门 from " + dr["设备记录表"].ToString() + " where ID = '" + dr["设备ID"].ToString() + "'";
                    taskRecord.所属部门 = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlStr));
                    // 执行人Id is a comma-separated id list, and only the first id is used. For
                    // example, ",12,15," becomes "12,15," after TrimStart and then "12".
                    // Convert.ToInt32 throws if that piece is not a number.
                    int excuterId = Convert.ToInt32(DataBaseHelper.ExecuteScalar("select 执行人Id from 设备管理_养护任务表 where ID = '" + SqlEscape(taskId) + "'").ToString().TrimStart(',').Split(',')[0]);
                    // Picks one group name of type 1 among the groups linked to that user through
                    // FLOW_USER_ROLE.
                    string getDepartmentSql = string.Format(@"select top 1 B.名称  from [FLOW_USERS] A join [FLOW_USER_ROLE] C
	                      on A.用户ID = C.用户ID join [FLOW_GROUPS] B on B.机构ID = C.机构ID where
	                    A.用户ID ={0} and B.类型 = 1 ", excuterId);
                    taskRecord.巡检人部门 = DataBaseHelper.ExecuteScalar(getDepartmentSql).ToString();
                    FlowConfigOper flowConfigOper = new FlowConfigOper();
                    // Reads the feedback table's row keyed by 任务设备点ID, restricted to the
                    // configured field set. These calls overwrite statusCode and errMsg, so what
                    // the caller receives reflects the last point processed.
                    taskRecord.设备详情 = flowConfigOper.GetTableDataInfo(dr["设备反馈表"].ToString(),
                        "任务设备点ID", dr["ID"].ToString(),
                        dr["包含字段集"].ToString().Trim(','),
                        "", out statusCode, out errMsg, "");
                    // With no feedback data yet, the field-group metadata is returned instead, so
                    // the client still receives the form layout.
                    if (taskRecord.设备详情 == null)
                    {
                        taskRecord.设备详情 = flowConfigOper.GetTableGroupMetaByFieldGroup(dr["设备反馈表"].ToString(),
                                dr["包含字段集"].ToString().Trim(','), "", out statusCode, out errMsg);
                    }
                    taskDetails.Add(taskRecord);
                }
               
            }
            return taskDetails;
        }

        /// <summary>
        /// Returns one page of maintenance tasks matching the optional filters, plus the total
        /// count before paging. Each task is then given its point counts for feedback and arrival.
        /// </summary>
        public List<YHTaskList> GetTaskList(string uid, string dateFrom, string dateTo, int nPageIndex, int nPageSize, string searchInfo, string station, string createMan, string department, string executor, string cycle, string status, string taskType, string planId, string orderField, string isDesc,string equipType, out int nTotalNum, out string statusCode, out string errMsg)
        {
            nTotalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<YHTaskList> taskLists = new List<YHTaskList>();
            // The base query keeps tasks not marked deleted. Every later filter appends "and T.…"
            // to it, which works both on the plain query and on the department-wrapped one.
            string SQLStr = @"select * from [dbo].[设备管理_养护任务表] T where  (T.是否删除!=1 or T.是否删除 is NULL) ";
            if (!string.IsNullOrWhiteSpace(department))
            {
                // Maps each user to the names of their type-1 groups as 部门.
                string departSql = @"select distinct groups.名称 as 部门,users.用户ID from FLOW_USERS users
                      left join  FLOW_USER_ROLE roles on users.用户ID=roles.用户ID   
                      left join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                      where groups.类型='1'";
                // Joins tasks to users whose id appears in 执行人id as ",id,", so the stored list
                // must be wrapped in commas on both sides. For example, ",12,15," matches user 12
                // and user 15.
                SQLStr = string.Format(@"select * from ({0}) T left join ({1}) T1 on  T.执行人id like concat('%',',',T1.用户ID,',','%') where 部门='{2}'", SQLStr, departSql, SqlEscape(department));
            }

            if (!string.IsNullOrEmpty(equipType))
            {
                // Keeps tasks that have at least one point whose 设备类别 equals equipType.
                string equipIdSql = "select distinct  A.ID from [dbo].[设备管理_养护任务表] A left join 设备管理_养护任务设备点表 B " + 
                    " on  A.ID = B.任务ID where B.设备类别 = '" + SqlEscape(equipType) + "'";
                SQLStr = SQLStr + " and ID in (" + equipIdSql + ")";
            }

            if (!string.IsNullOrEmpty(planId))
            {
                SQLStr += string.Format(@" and (T.计划ID = '{0}')", SqlEscape(planId));
            }
            if (!string.IsNullOrEmpty(searchInfo))
            {
                // The search text is matched as a substring of the task name, the task number or
                // the remark.
                SQLStr += string.Format(@" and (T.任务名称 like '%{0}%' or T.任务编号 like '%{0}%' or T.备注 like '%{0}%')", SqlEscape(searchInfo.Trim()));
            }
            if (!string.IsNullOrEmpty(station))
            {
                SQLStr += string.Format(@" and T.所属站点 like '%{0}%'", SqlEscape(station.Trim()));
            }
            else
            {
                // Without an explicit station, the query is limited to the stations returned for
                // uid. The "1=0" seed means a non-empty list whose entries are all empty matches
                // no task. A null or empty list adds no station limit.
                ResultsEx<string> resultsEx = MyPlan.FetchPlanStationList(uid, "");
                if (resultsEx != null && resultsEx.getMe.Count > 0)
                {
                    SQLStr += " and (1=0";
                    foreach (string s in resultsEx.getMe)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {
                            SQLStr = SQLStr + " or T.所属站点 like '%" + SqlEscape(s) + "%'";
                        }
                    }
                    SQLStr += ")";
                }
            }
            if (!string.IsNullOrEmpty(createMan))
            {
                SQLStr += string.Format(@" and T.创建人 like '%{0}%'", SqlEscape(createMan.Trim()));
            }
            if (!string.IsNullOrEmpty(executor))
            {
                SQLStr += string.Format(@" and T.执行人 like '%{0}%'", SqlEscape(executor.Trim()));
            }
            if (!string.IsNullOrEmpty(cycle))
            {
                SQLStr += string.Format(@" and T.执行周期 like '%{0}%'", SqlEscape(cycle));
            }
            if (!string.IsNullOrEmpty(taskType))
            {
                SQLStr += string.Format(@" and T.任务类型 like '%{0}%'", SqlEscape(taskType));
            }
            // The start-time range applies only when both bounds are given, and both ends are
            // inclusive.
            if (!string.IsNullOrEmpty(dateFrom) & !string.IsNullOrEmpty(dateTo))
            {
                SQLStr += string.Format(@" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            if (!string.IsNullOrEmpty(status))
            {
                // These three statuses are not stored values. Each is derived from 已分派 and the
                // current time: 未处理 has not started yet, 进行中 is between start and end, and 已超期 has
                // passed its end.
                if (status == "未处理")
                {
                    SQLStr += string.Format(@" and T.任务状态 like '已分派' and 任务开始时间 > getdate()", status);
                }
                else if (status == "进行中")
                {
                    SQLStr += string.Format(@" and T.任务状态 like '已分派' and 任务结束时间 > getdate() and 任务开始时间 < getdate()", status);
                }
                else if (status == "已超期")
                {
                    SQLStr += string.Format(@" and T.任务状态 like '已分派' and 任务结束时间 < getdate()", status);
                }
                else
                {
                    // Any other status is matched as a substring of the stored 任务状态.
                    SQLStr += string.Format(@" and T.任务状态 like '%{0}%'", SqlEscape(status));
                }
            }
            // The total counts the filtered query before paging is applied.
            nTotalNum = DataBaseHelper.GetRecordCount(SQLStr, out errMsg);
            if (nPageIndex > 0 && nPageSize > 0)  //nPageIndex页数、nPageSize每页记录数
            {
                // Passes 1-based row bounds. Page 3 with size 10 gives startIndex 21 and endIndex
                // 31.
                int startIndex = nPageSize * (nPageIndex - 1) + 1;
                int endIndex = nPageSize * nPageIndex + 1;
                // A sort field is accepted only if it consists of word characters, spaces, commas,
                // dots and square brackets; anything else sorts by ID. Only isDesc equal to "1"
                // sorts descending.
                string orderFieldNames = !string.IsNullOrWhiteSpace(orderField) && Regex.IsMatch(orderField, @"^[\w\s,\.\[\]]+$") ? orderField.Trim() : "ID";
                bool isDescOrder = string.Equals("1", isDesc);
                SQLStr = DataBaseHelper.GetPagedQuerySql2(SQLStr, orderFieldNames, startIndex, endIndex,  isDescOrder);
            }
            DataTable dtTasks = DataBaseHelper.ExecuteDataTable(SQLStr , out errMsg);
            if (dtTasks == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取计划列表失败，请联系DBA"+ errMsg;
                return taskLists;
            }
            foreach (DataRow taskDr in dtTasks.Rows)
            {
                YHTaskList task = new YHTaskList();
                task.ID = DBTool.ToInt(taskDr["ID"]);
                task.planId = DBTool.ToInt(taskDr["计划ID"]);
                task.taskNo = taskDr["任务编号"].ToString();
                task.taskType = taskDr["任务类型"].ToString();
                task.taskName = taskDr["任务名称"].ToString();
                task.executors = taskDr["执行人"].ToString();
                // 执行人 is stored with surrounding commas, and these are trimmed for display.
                task.executors = task.executors.Trim(',');
                task.taskCycle = taskDr["执行周期"].ToString();
                task.creator = taskDr["创建人"].ToString();
                task.taskStatus = taskDr["任务状态"].ToString();
                task.startTime = DateTime.Parse(DBTool.ToDateString(taskDr["任务开始时间"]));
                task.endTime = DateTime.Parse(DBTool.ToDateString(taskDr["任务结束时间"]));
                task.createTime = DateTime.Parse(DBTool.ToDateString(taskDr["创建时间"]));
                task.sTime = DBTool.ToDateString(taskDr["任务开始时间"], "yyyy-MM-dd HH:mm:ss");
                task.eTime = DBTool.ToDateString(taskDr["任务结束时间"], "yyyy-MM-dd HH:mm:ss");
                task.cTime = DBTool.ToDateString(taskDr["创建时间"], "yyyy-MM-dd HH:mm:ss");
                task.remarks = taskDr["备注"].ToString();
                taskLists.Add(task);
            }
            // With no tasks on this page there is nothing to count, and the empty list is
            // returned.
            if (taskLists.Count < 1)
            {
                return taskLists; 
            }
            List<long> taskIds = new List<long>(taskLists.Count);
            taskLists.ForEach(task => { taskIds.Add(task.ID); });
            // Groups each task's non-deleted points by the four flags, so a task can return
            // several rows whose counts are added up below.
            DataTable dtTaskProject = DataBaseHelper.ExecuteDataTable(
                string.Format(@"SELECT 任务ID,需要反馈,需要扫码,是否反馈,是否到位,COUNT(*) AS count FROM 设备管理_养护任务设备点表 WHERE 任务ID IN ({0}) 
                    AND (是否删除 IS NULL OR 是否删除 = 0) GROUP BY 任务ID, 需要反馈,需要扫码, 是否反馈, 是否到位 ORDER BY 任务ID", string.Join(",", taskIds)), out errMsg);
            // Unlike the other failure paths, this one returns null rather than a list.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                 return null;
            }
            Dictionary<long, Five<int, int,int,int,int,int>> nums = new Dictionary<long, Five<int,int,int,int,int,int>>();
            foreach (DataRow dataRow in dtTaskProject.Rows)
            {
                int taskId = DBTool.ToInt(dataRow["任务ID"]);
                int needFeedBack =  DBTool.ToInt(dataRow["需要反馈"]);
                int needArrive = DBTool.ToInt(dataRow["需要扫码"]);
                int alreadyFeedBack = DBTool.ToInt(dataRow["是否反馈"]);
                int alreadyArrive = DBTool.ToInt(dataRow["是否到位"]);
                int count = DBTool.ToInt(dataRow["count"]);
                Five<int,int,int,int,int,int> existData;
                if (nums.ContainsKey(taskId))
                {
                    existData = nums[taskId];
                }
                else
                {
                    existData = new Five<int, int,int,int,int,int>();
                    nums.Add(taskId, existData);
                }
                // Feedback state: a point that does not need feedback counts as not needed;
                // otherwise it counts as done if 是否反馈 is 1, and as pending if not. Rows
                // (needFeedBack 1, done 1, count 3) and (1, 0, count 2) give FeedBackNum 3 and
                // NeedFeedBackNum 2.
                if (needFeedBack == 0)
                {
                    existData.NotNeedFeedBackNum += count;
                }
                else if (alreadyFeedBack == 1)
                {
                    existData.FeedBackNum += count;
                }
                else
                {
                    existData.NeedFeedBackNum += count;
                }
                // Arrival follows the same three-way split, with 需要扫码 as the requirement and 是否到位
                // as the done flag.
                if (needArrive == 0)
                {
                    existData.NotNeedArriveNum += count;
                }
                else if (alreadyArrive == 1)
                {
                    existData.ArriveNum += count;
                }
                else
                {
                    existData.NeedArriveNum += count;
                }
            }
            // Tasks with no points are not in nums and keep the model's default counts.
            foreach (YHTaskList task in taskLists)
            {
                if (nums.ContainsKey(task.ID))
                {
                    Five<int, int, int, int, int, int> num = nums[task.ID];
                    task.needFeedBackNum = num.NeedFeedBackNum;
                    task.notNeedFeedBackNum = num.NotNeedFeedBackNum;
                    task.arriveNum = num.ArriveNum;
                    task.needArriveNum = num.NeedArriveNum;
                    task.feedBackNum = num.FeedBackNum;
                    task.notNeedArriveNum = num.NotNeedArriveNum;
                    // isFeedBack is set when at least one required arrival is still pending.
                    if (num.NeedArriveNum> 0)
                    {
                        task.isFeedBack = true;
                    }
                }
            }
            return taskLists;
        }


        /// <summary>
        /// Counts tasks per status for the same kind of filters GetTaskList takes. It returns six
        /// entries in a fixed order: 全部, 待分派, 未处理, 进行中, 已完成 and 已超期.
        /// </summary>
        public List<TaskItemState> GetStatusNum(string uid, string dateFrom, string dateTo, int nPageIndex, int nPageSize, string searchInfo, string station, string createMan, string department, string executor, string cycle, string taskType, string equipType, out int nTotalNum, out string statusCode, out string errMsg)
        {
            nTotalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<TaskItemState> results = new List<TaskItemState>();
            // Three queries are built side by side. SQLStr covers all tasks, noDoStr covers 已分派
            // tasks past their end time, and doStr covers 已分派 tasks currently running. Every
            // filter below is appended to all three so the counts share one set of conditions.
            string SQLStr = @"select * from [dbo].[设备管理_养护任务表] T where 1=1 and (T.是否删除!=1 or T.是否删除 is NULL) ";
            string noDoStr = "select * from 设备管理_养护任务表 T where T.任务结束时间 < getdate() and (T.是否删除 != 1 or T.是否删除 is NULL) and T.任务状态 = '已分派'";
            string doStr = "select * from 设备管理_养护任务表 T where T.任务结束时间 > getdate() and T.任务开始时间 < getdate() and (T.是否删除 != 1 or T.是否删除 is NULL) and T.任务状态 = '已分派'";




            if (!string.IsNullOrWhiteSpace(department))
            {
                string departSql = @"select distinct groups.名称 as 部门,users.用户ID from FLOW_USERS users
                      left join  FLOW_USER_ROLE roles on users.用户ID=roles.用户ID   
                      left join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                      where groups.类型='1'";
                SQLStr = string.Format(@"select * from ({0}) T left join ({1}) T1 on  T.执行人id like concat('%',',',T1.用户ID,',','%') where 部门='{2}'", SQLStr, departSql, SqlEscape(department));
                // In the department case, the two time-based queries become count queries right
                // away; later filters are appended to their outer where clause.
                noDoStr = string.Format(@"select count(ID) from ({0}) T left join ({1}) T1 on  T.执行人id like concat('%',',',T1.用户ID,',','%') where 部门='{2}'", noDoStr, departSql, SqlEscape(department));
                doStr = string.Format(@"select count(ID) from ({0}) T left join ({1}) T1 on  T.执行人id like concat('%',',',T1.用户ID,',','%') where 部门='{2}'", doStr, departSql, SqlEscape(department));
            }

            if (!string.IsNullOrEmpty(searchInfo))
            {
                // Here the search covers only the task name and the remark, not the task number as
                // in GetTaskList.
                SQLStr += string.Format(@" and (T.任务名称 like '%{0}%' or T.备注 like '%{0}%')", SqlEscape(searchInfo.Trim()));
                noDoStr += string.Format(@" and (T.任务名称 like '%{0}%' or T.备注 like '%{0}%')", SqlEscape(searchInfo.Trim()));
                doStr += string.Format(@" and (T.任务名称 like '%{0}%' or T.备注 like '%{0}%')", SqlEscape(searchInfo.Trim()));
            }

            if (!string.IsNullOrEmpty(equipType))
            {
                string equipIdSql = "select distinct  A.ID from [dbo].[设备管理_养护任务表] A left join 设备管理_养护任务设备点表 B " +
                    " on  A.ID = B.任务ID where B.设备类别 = '" + SqlEscape(equipType) + "'";
                SQLStr = SQLStr + " and T.ID in (" + equipIdSql + ")";
                noDoStr = noDoStr + " and T.ID in (" + equipIdSql + ")";
                doStr = doStr + " and T.ID in (" + equipIdSql + ")";
            }


            if (!string.IsNullOrEmpty(station))
            {
                SQLStr += string.Format(@" and T.所属站点 like '%{0}%'", SqlEscape(station.Trim()));
                noDoStr += string.Format(@" and T.所属站点 like '%{0}%'", SqlEscape(station.Trim()));
                doStr += string.Format(@" and T.所属站点 like '%{0}%'", SqlEscape(station.Trim()));
            }
            else
            {
                // Uses the same station rule as GetTaskList: with no explicit station, tasks are
                // limited to uid's plan stations, seeded with "1=0".
                ResultsEx<string> resultsEx = MyPlan.FetchPlanStationList(uid, "");
                if (resultsEx != null && resultsEx.getMe.Count > 0)
                {
                    SQLStr += " and (1=0";
                    noDoStr += " and (1=0";
                    doStr += " and (1=0";
                    foreach (string s in resultsEx.getMe)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {
                            SQLStr = SQLStr + " or T.所属站点 like '%" + SqlEscape(s) + "%'";
                            noDoStr = noDoStr + " or T.所属站点 like '%" + SqlEscape(s) + "%'";
                            doStr = doStr + " or T.所属站点 like '%" + SqlEscape(s) + "%'";
                        }
                    }
                    SQLStr += ")";
                    noDoStr += ")";
                    doStr += ")";
                }
            }
            if (!string.IsNullOrEmpty(createMan))
            {
                SQLStr += string.Format(@" and T.创建人 like '%{0}%'", SqlEscape(createMan.Trim()));
                noDoStr += string.Format(@" and T.创建人 like '%{0}%'", SqlEscape(createMan.Trim()));
                doStr += string.Format(@" and T.创建人 like '%{0}%'", SqlEscape(createMan.Trim()));
            }
            if (!string.IsNullOrEmpty(executor))
            {
                SQLStr += string.Format(@" and T.执行人 like '%{0}%'", SqlEscape(executor.Trim()));
                noDoStr += string.Format(@" and T.执行人 like '%{0}%'", SqlEscape(executor.Trim()));
                doStr += string.Format(@" and T.执行人 like '%{0}%'", SqlEscape(executor.Trim()));
            }
            if (!string.IsNullOrEmpty(cycle))
            {
                SQLStr += string.Format(@" and T.执行周期 like '%{0}%'", SqlEscape(cycle));
                noDoStr += string.Format(@" and T.执行周期 like '%{0}%'", SqlEscape(cycle));
                doStr += string.Format(@" and T.执行周期 like '%{0}%'", SqlEscape(cycle));
            }
            if (!string.IsNullOrEmpty(taskType))
            {
                SQLStr += string.Format(@" and T.任务类型 like '%{0}%'", SqlEscape(taskType));
                noDoStr += string.Format(@" and T.任务类型 like '%{0}%'", SqlEscape(taskType));
                doStr += string.Format(@" and T.任务类型 like '%{0}%'", SqlEscape(taskType));
            }
            if (!string.IsNullOrEmpty(dateFrom) & !string.IsNullOrEmpty(dateTo))
            {
                SQLStr += string.Format(@" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
                noDoStr += string.Format(@" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
                doStr += string.Format(@" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            
            // Counts the filtered tasks per stored 任务状态.
            DataTable dtStatusCount = DataBaseHelper.ExecuteDataTable("select 任务状态, COUNT(*) as NUM from (" + SQLStr + ") baseTable group by 任务状态", out errMsg);
            
            // The list indexes below depend on this order: 0 全部, 1 待分派, 2 未处理, 3 进行中, 4 已完成, 5
            // 已超期.
            string[] statusArray = new string[] { "全部", "待分派", "未处理", "进行中", "已完成", "已超期" };

            for (int i = 0; i < 6; i++)
            {
                
                TaskItemState t = new TaskItemState();
                t.Status = statusArray[i];
                t.Num = 0;
                results.Add(t);
            }
            int fenPai = 0;

            foreach (DataRow dr in dtStatusCount.Rows)
            {
                // Copies the count of any stored status whose name matches entries 1 to 5.
                for(int j = 1; j < 6; j++)
                {
                    if(dr["任务状态"].ToString() == results[j].Status)
                    {
                        results[j].Num = DBTool.ToInt(dr["NUM"]);
                        break;
                    }
                }
                // 已分派 has no entry of its own and is kept aside to be split by time.
                if (dr["任务状态"].ToString() == "已分派")
                {
                    fenPai = DBTool.ToInt(dr["NUM"]);
                }
                
            }
            // 全部 adds only 待分派, 已分派 and 已完成. Tasks stored under any other status are not part of
            // it.
            results[0].Num = results[1].Num + fenPai + results[4].Num;

            // Without a department the two queries still select the tasks: count them, as the department's form does.
            if (string.IsNullOrWhiteSpace(department))
            {
                noDoStr = "select count(ID) from (" + noDoStr + ") T";
                doStr = "select count(ID) from (" + doStr + ") T";
            }
            // These two scalar results overwrite errMsg without being checked, and a missing
            // result is passed to DBTool.ToInt.
            int yiChaoQi = DBTool.ToInt(DataBaseHelper.ExecuteScalar(noDoStr, out errMsg));
            int jinXingZhong = DBTool.ToInt(DataBaseHelper.ExecuteScalar(doStr, out errMsg));
    
            results[5].Num = yiChaoQi;
            results[3].Num = jinXingZhong;
            // Assigned tasks neither running nor overdue are the ones not yet started. For
            // example, 20 assigned with 8 running and 5 overdue gives 7.
            results[2].Num = fenPai - results[3].Num - results[5].Num;


            return results;
        }


        /// <summary>
        /// Builds one summary row per run of consecutive tasks that share plan, cycle and executor
        /// ids. It covers weekly or monthly tasks of one device category that end within the chosen
        /// quarter of a year.
        /// </summary>
        public List<PatrolTaskModal> PatrolTaskForm(string year, string type, int quarter, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<PatrolTaskModal> results = new List<PatrolTaskModal>();

            // type is the device category and is spliced into the task query, so it must not be
            // blank.
            if (string.IsNullOrWhiteSpace(type))
            {
                statusCode = "1000";
                errMsg = "季度参数不能为空！";
                return results;
            }
            string beginTimeOfQuarter;
            if (!string.IsNullOrWhiteSpace(year))
            {
                beginTimeOfQuarter = year + "-01-01 00:00:00";
            }
            else
            {
                DateTime dateTime1 = DateTime.Now;
                beginTimeOfQuarter = dateTime1.ToString("yyyy") + "-01-01 00:00:00";
            }
            // quarter is a 0-based offset in quarters from January. 0 gives January to March, and
            // 2 gives July to September, ending one second before the next quarter starts.
            DateTime dateTime = Convert.ToDateTime(beginTimeOfQuarter);
            dateTime = dateTime.AddMonths(3 * quarter);
            beginTimeOfQuarter = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            dateTime = Convert.ToDateTime(beginTimeOfQuarter);
            dateTime = dateTime.AddMonths(3);
            dateTime = dateTime.AddSeconds(-1);
            //截止时间
            string endTimeOfQuarter = dateTime.ToString("yyyy-MM-dd HH:mm:ss");

            // Selects tasks that have a non-deleted point of the category, a cycle of 一周一次 or
            // 一月一次, and an end time inside the quarter. They are ordered by 计划ID, so grouping
            // below only merges adjacent rows.
            DataTable taskTable = DataBaseHelper.ExecuteDataTable(@" select * from 设备管理_养护任务表 where ID in (select distinct A.ID  from 设备管理_养护任务表 A left join 
                        设备管理_养护任务设备点表 B on A.ID = B.任务ID  where B.设备类别  = '" + SqlEscape(type) + @"' and (A.执行周期 = '一周一次' or 执行周期 = '一月一次') 
                        and 任务结束时间 >= '" + beginTimeOfQuarter + @"' and 任务结束时间 <='" + endTimeOfQuarter + @"' and (B.是否删除 is NULL or B.是否删除 <> '1') and (A.是否删除 is NULL or A.是否删除 <> '1')) order by 计划ID", out errMsg);
            if( taskTable == null || errMsg != "")
            {
                statusCode = "1000";
                errMsg +="获取信息失败，请联系系统管理员";
                return results;

            }
            if(taskTable.Rows.Count == 0)
            {
                return results;
            }
			
			
            // The first row seeds the group key and date span, so the loop's first row always
            // falls into the matching branch.
            string needPlanId = taskTable.Rows[0]["计划ID"].ToString();
            string needPeriod = taskTable.Rows[0]["执行周期"].ToString();
            string needExcutor = taskTable.Rows[0]["执行人Id"].ToString();
            dateTime = Convert.ToDateTime(taskTable.Rows[0]["任务开始时间"].ToString());
            string tempStartTime = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
            dateTime = Convert.ToDateTime(taskTable.Rows[0]["任务结束时间"].ToString());
            string tempEndTime = dateTime.ToString("yyyy/MM/dd HH:mm:ss");

            int patrolNum = 0;
            int disPatrolNum = 0;
            int notDealNum = 0;
            PatrolTaskModal modal = new PatrolTaskModal();
            int num = 0;
            string description = "";
            foreach (DataRow taskRow in taskTable.Rows)
            {
                num++;
                // A row with the same plan, cycle and executor ids extends the current group. Its
                // counts add up, while descriptive fields such as department and equipment count
                // are overwritten by each row.
                if (taskRow["计划ID"].ToString() == needPlanId && taskRow["执行周期"].ToString() == needPeriod && taskRow["执行人Id"].ToString() == needExcutor)
                {
                    patrolNum++;
                    string needSql = "select count(ID) from 设备管理_养护任务设备点表 where (是否删除 is NULL or 是否删除 <> '1') and 任务ID = '" + taskRow["ID"].ToString() + "' ";
                    string excutors = taskRow["执行人"].ToString().Trim(',');
                    string excutorIds = taskRow["执行人Id"].ToString().Trim(',');
                    DataTable taskPlanTable = DataBaseHelper.ExecuteDataTable(@"select A.名称,C.名称 as 部门 from Flow_users A join  flow_user_role B on A.用户ID = B.用户ID join flow_groups
                    C on B.机构ID = C.机构ID  where A.用户ID in (" + excutorIds + ") and C.类型 = 1", new DbPara[] { });
                    modal.department = "";
                    
                    foreach(DataRow taskPlanRow in taskPlanTable.Rows)
                    {
                        modal.department += DBTool.ToString(taskPlanRow["部门"]) + ",";
                    }
                    modal.department = modal.department.Trim(',');
                    modal.equipNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar(needSql));
                    modal.zhouqi = DBTool.ToString( taskRow["执行周期"]);
                    modal.type = type + "巡检";
                    modal.patrolMan = excutors;
                    modal.address = "";
                    // A task counts as completed only when every non-deleted point has 是否反馈 = 1.
                    int doNum = DataBaseHelper.GetRecordCount(@"select ID from 设备管理_养护任务设备点表 
                    where (是否删除 is NULL or 是否删除 <> '1') and 任务ID = '" + taskRow["ID"].ToString() + "' and 是否反馈 = '1'", out errMsg);
                    if(modal.equipNum == doNum)
                    {
                        disPatrolNum++;
                    }
                    // Widens the group's span to the earliest start and the latest end among its
                    // tasks.
                    if (Convert.ToDateTime(tempStartTime) > Convert.ToDateTime(taskRow["任务开始时间"].ToString()))
                    {
                        dateTime = Convert.ToDateTime(taskRow["任务开始时间"].ToString());
                        tempStartTime = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                    }
                    if (Convert.ToDateTime(tempEndTime) <= Convert.ToDateTime(taskRow["任务结束时间"].ToString()))
                    {
                        dateTime = Convert.ToDateTime(taskRow["任务结束时间"].ToString());
                        tempEndTime = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                    }
                    // A task that is incomplete and has not ended yet counts as in progress.
                    if (DateTime.Now < Convert.ToDateTime(taskRow["任务结束时间"].ToString()) && modal.equipNum != doNum)
                    {
                        notDealNum++;
                    }
                }
                else
                {
                    
                    // Closes the previous group before starting one for this row. Overdue equals
                    // total − completed − in progress, so 4 tasks with 2 completed and 1 running
                    // read "完成2次，逾期1次,1次进行中".
                    if(patrolNum == disPatrolNum)
                    {
                        modal.qingkuang = "完成" + patrolNum + "次";
                    }
                    else
                    {
                        modal.qingkuang = "完成" + disPatrolNum +"次，逾期" + (patrolNum - disPatrolNum - notDealNum) + "次";
                    }
                    if(notDealNum > 0)
                    {
                        modal.qingkuang += "," + notDealNum + "次进行中";
                    }
                    // Keeps only the date parts, in yyyy/MM/dd form, joined by "-".
                    modal.patrolTime = tempStartTime.Split(' ')[0] + "-" + tempEndTime.Split(' ')[0];
                    description = @"select 计划名称 from 设备管理_养护计划模板表 where ID = " + needPlanId;
                    modal.planName = DBTool.ToString(DataBaseHelper.ExecuteScalar(description));
                    results.Add(modal);
                    modal = new PatrolTaskModal();
                    // The new group starts with this row already counted, and the code that
                    // follows repeats the per-row work of the matching branch for it.
                    patrolNum = 1;
                    disPatrolNum = 0;
                    notDealNum = 0;
                    needPlanId = taskRow["计划ID"].ToString();
                    needPeriod = taskRow["执行周期"].ToString();
                    needExcutor = taskRow["执行人Id"].ToString();
                    dateTime = Convert.ToDateTime(taskRow["任务开始时间"].ToString());
                    tempStartTime = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                    dateTime = Convert.ToDateTime(taskRow["任务结束时间"].ToString());
                    tempEndTime = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                    
                    string needSql = "select count(ID) from 设备管理_养护任务设备点表 where (是否删除 is NULL or 是否删除 <> '1') and 任务ID = '" + taskRow["ID"].ToString() + "' ";
                    string excutors = taskRow["执行人"].ToString().Trim(',');
                    string excutorIds = taskRow["执行人Id"].ToString().Trim(',');
                    DataTable taskPlanTable = DataBaseHelper.ExecuteDataTable(@"select A.名称,C.名称 as 部门 from Flow_users A join  flow_user_role B on A.用户ID = B.用户ID join flow_groups
                    C on B.机构ID = C.机构ID  where A.用户ID in (" + excutorIds + ") and C.类型 = 1", new DbPara[] { });

                    foreach (DataRow taskPlanRow in taskPlanTable.Rows)
                    {
                        modal.department += DBTool.ToString(taskPlanRow["部门"]) + ",";
                    }
                    modal.department = modal.department.Trim(',');
                    modal.equipNum = DBTool.ToInt( DataBaseHelper.ExecuteScalar(needSql));
                    modal.zhouqi = DBTool.ToString (taskRow["执行周期"]);
                    modal.type = type + "巡检";
                    modal.patrolMan = excutors;
                    modal.address = "";
                    int doNum = DataBaseHelper.GetRecordCount(@"select ID from 设备管理_养护任务设备点表 
                    where (是否删除 is NULL or 是否删除 <> '1') and 任务ID = '" + taskRow["ID"].ToString() + "' and 是否反馈 = '1'", out errMsg);
                    if (modal.equipNum == doNum)
                    {
                        disPatrolNum++;
                    }
                    if (DateTime.Now < Convert.ToDateTime(taskRow["任务结束时间"].ToString()) && modal.equipNum != doNum)
                    {
                        notDealNum++;
                    }
                }


               // After the last row the open group is closed the same way, because no later key
               // change would close it.
               if(num == taskTable.Rows.Count)
                {
                    
                    if (patrolNum == disPatrolNum)
                    {
                        modal.qingkuang = "完成" + patrolNum + "次";
                    }
                    else
                    {
                        modal.qingkuang = "完成" + disPatrolNum + "次，逾期" + (patrolNum - disPatrolNum - notDealNum) + "次";
                    }
                    if(notDealNum > 0)
                    {
                        modal.qingkuang += "," + notDealNum + "次进行中";
                    }
                    modal.patrolTime = tempStartTime.Split(' ')[0] + "-" + tempEndTime.Split(' ')[0];
                    description = @"select 计划名称 from 设备管理_养护计划模板表 where ID = " + needPlanId;
                    modal.planName = DBTool.ToString(DataBaseHelper.ExecuteScalar(description));
                    results.Add(modal);
                }
            }
            return results;
        }

        /// <summary>
        /// Repoints lifecycle records at the current ledger entry. For each distinct device id and
        /// type logged after a fixed cutoff, it finds the non-deleted ledger row sharing the old
        /// row's 设备编号 and moves the records to that ID.
        /// </summary>
        public static void RepairDataEdtit( out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            DataTable lifetable = DataBaseHelper.ExecuteDataTable(@"select distinct 设备ID, 业务类型 from  [设备管理_设备生命周期记录表] where 操作时间 >='2021-01-01 00:00:00'", new DbPara[0]);


            foreach (DataRow liferow in lifetable.Rows)
            {
                string deviceId = DBTool.ToString(liferow["设备ID"]);
                string desType = DBTool.ToString(liferow["业务类型"]);
                // The ledger table is looked up by 业务类型 in 设备养护配置表. Types with no configured table
                // are skipped.
                string tableName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 设备台账表 from 设备养护配置表 where 业务名称='"+ desType + "'"));
                if(!string.IsNullOrWhiteSpace (tableName))
                {
                    // Takes the first non-deleted row in the same ledger whose 设备编号 equals that of
                    // the row the record points to now. That can be the same row, in which case
                    // the update rewrites the same ID.
                    string Id = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from " + tableName+  @"  where 1=1 and (是否删除 = 0 or 是否删除 is null)
                                 and 设备编号 = (select 设备编号 from "+ tableName + " where ID ="+ deviceId + ")"));
                    if(!string.IsNullOrWhiteSpace(Id))
                    {
                        // Stops at the first update that changes no row, returning status "1008"
                        // with the device id. Updates already made before that point stay in
                        // place.
                        if (DataBaseHelper.ExecuteNonQuery("update [设备管理_设备生命周期记录表] set 设备ID="+ Id + " where 设备ID="+ deviceId + " and 业务类型='"+ desType + "'", out errMsg) < 1)
                        {

                            errMsg = "ID:" + deviceId + ";更新失败！"+ errMsg;
                            statusCode = "1008";
                            return;

                        }

                    }
                }

            }
        }
    }
}
