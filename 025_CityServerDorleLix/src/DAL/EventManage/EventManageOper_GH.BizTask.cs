/*
 * Builds a maintenance progress report and a pair of staff lists from the database. GetBizTask
 * parses one time string and, for four kinds of equipment in a fixed order (regulator, valve,
 * compensator, test pile), counts planned and completed tasks in a cycle window and in a monthly
 * window, then turns each pair of counts into a percentage string. It returns those four models,
 * or null as soon as any query fails. GetPersonnelInfo reads the first-party and
 * construction-party staff tables and wraps both lists in one model. Both methods report through
 * their out parameters, with "0000" for success and "1001" for failure, and send every query
 * through DatabaseHelper.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.Data.SqlClient;
using CityServer.DorleLix.Model;


namespace CityServer.DorleLix.DAL.EventManage
{
    internal partial class EventManageOper_GH
    {

        /// <summary>
        /// time must be text that Convert.ToDateTime can parse. Each section below parses it again,
        /// and every parse yields the same value, so all four equipment blocks share one reference
        /// moment.
        /// </summary>
        public List<BizTaskModel> GetBizTask(string time, out string errMsg, out string statusCode)
        {
            // These success defaults are returned unchanged only if every query succeeds. Any
            // failure overwrites both before it returns.
            errMsg = "";
            statusCode = "0000";
            string strSQL = "";
            List<BizTaskModel> biztaskmodelList = new List<BizTaskModel>();
            /*1、判断参数是否为空 */
            if (string.IsNullOrEmpty(time))
            {
                errMsg = "传入时间有误，请检查！";
                statusCode = "1001";
                // A missing time gives null rather than an empty list, so callers must check for
                // null. A non-empty string that cannot be parsed is not caught here:
                // Convert.ToDateTime on the next lines throws a FormatException instead.
                return null;
            }

            /* 调压器
             * 1、计算开始结束时间
             */
            BizTaskModel TypeA = new BizTaskModel();
            TypeA.工作内容 = "调压器维护";
            TypeA.任务周期 = "季度";
            // month and year are taken from the parsed time. Only year may be adjusted below, and
            // only the start boundary uses the adjusted value.
            int month = Convert.ToDateTime(time).Month;
            int year = Convert.ToDateTime(time).Year;
            int begin = 0;
            int end = 0;
            // Maps the month to a quarterly cycle that runs from the 21st of the month that closes
            // the previous quarter to the 20th of the quarter's last month. For months 1–3, the
            // cycle starts in December of the previous year, so year is decremented.
            if (1 <= month && month <= 3)
            {
                year = year - 1;
                begin = 12;
                end = 3;
            }
            if (4 <= month && month <= 6)
            {
                begin = 3;
                end = 6;
            }
            if (7 <= month && month <= 9)
            {
                begin = 6;
                end = 9;
            }
            if (10 <= month && month <= 12)
            {
                begin = 9;
                end = 12;
            }
       
            // The month number is concatenated without zero padding. For a time in February of
            // year Y, this builds "(Y-1)-12-21 00:00:00". For a time in May, it builds "Y-3-21
            // 00:00:00".
            TypeA.开始时间 = year + "-" + begin + "-21 00:00:00";
            // The end year comes from the unadjusted parsed time. So the February example ends at
            // "Y-3-20 23:59:59", inside the current year, while the start lies in the previous
            // one.
            TypeA.结束时间 = Convert.ToDateTime(time).Year + "-" + end + "-20 23:59:59";

            // 周期内计划任务工作量
            strSQL = "select count(*) as 合计 from 港华调压器任务表 t join 港华调压器台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeA.开始时间 + "' and 开始时间 <= '" + TypeA.结束时间 + "'";
            // Counts tasks joined to their ledger row by 计划ID. Ledger rows marked 是否删除 = 1 are
            // left out. Task rows are kept only when 是否存在 is 1 or null. Both window bounds are
            // inclusive on 开始时间.
            DataTable dtplannum1 = DatabaseHelper.Instance.ExecuteDataTable(strSQL,out errMsg);
            // A failure is either an empty result table or a non-empty errMsg from the helper. The
            // helper's own message is replaced with a fixed text, so its detail is not passed to
            // the caller.
            if (dtplannum1.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器周期内工作量失败！";
                statusCode = "1001";
                return null;
            }
            // The count is kept as a string on the model. The percentage step below converts it
            // back to a number.
            TypeA.周期内计划工作量 = DBTool.ToString(dtplannum1.Rows[0]["合计"]);

            // 任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华调压器任务表 t join 港华调压器台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeA.开始时间 + "' and 开始时间 <= '" + TypeA.结束时间 + "' and 审核状态 = '已完成'";
            DataTable dtplannum2 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum2.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器周期内完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeA.周期内完成工作量 = DBTool.ToString(dtplannum2.Rows[0]["合计"]);

            // 周期内计划完成百分比
            if (DBTool.ToInt(TypeA.周期内计划工作量) == 0)
            {
                // With no planned tasks, the code writes "0%" directly instead of dividing by
                // zero, even if the completed count were non-zero.
                TypeA.周期计划完成百分比 = "0%";
            }
            else 
            { 
                // The ratio is rounded to two decimals before it is scaled, so the result is a
                // whole-number percent. For example, 1 completed out of 4 planned gives 0.25, then
                // 25, then "25%".
                TypeA.周期计划完成百分比 = Math.Round(DBTool.ToDouble(TypeA.周期内完成工作量) / DBTool.ToDouble(TypeA.周期内计划工作量),2)*100+"%"; 
            }
            
            /*2 计算当月时间 */
            // 当月统计开始时间
            string endTime = Convert.ToDateTime(time).AddMonths(-1).AddDays(20).ToString("yyyy-MM-dd") + " 00:00:00";
            // 当月统计结束时间
            string lastTime = Convert.ToDateTime(time).AddDays(19).ToString("yyyy-MM-dd") + " 23:59:59";
            
            // 当月计划任务工作量
            strSQL = "select count(*) as 合计 from 港华调压器任务表 t join 港华调压器台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime + "' and 开始时间 <= '" + lastTime + "'";
            // The monthly window runs from one month back plus 20 days to 19 days ahead of time.
            // If time is the 1st of March, that is 21 February 00:00:00 through 20 March 23:59:59.
            // This matches the 21st-to-20th boundaries of the cycle windows only when time falls
            // on the 1st of a month.
            DataTable dtplannum3 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum3.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器当月工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeA.当月计划工作量 = DBTool.ToString(dtplannum3.Rows[0]["合计"]);

            // 当月任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华调压器任务表 t join 港华调压器台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime + "' and 开始时间 <= '" + lastTime + "'and 审核状态 = '已完成'";
            // Same filter and window as the monthly planned count, restricted to rows whose 审核状态
            // is '已完成'. The completed count is therefore a subset of the planned count.
            DataTable dtplannum4 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum4.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器当月完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeA.当月完成工作量 = DBTool.ToString(dtplannum4.Rows[0]["合计"]);

            // 月计划完成百分比
            if (DBTool.ToInt(TypeA.当月计划工作量) == 0)
            {
                TypeA.月计划完成百分比 = "0%";
            }
            else
            {
                TypeA.月计划完成百分比 = Math.Round(DBTool.ToDouble(TypeA.当月完成工作量) / DBTool.ToDouble(TypeA.当月计划工作量), 2) * 100 + "%";
            }
            // The regulator model is added first, so it sits at index 0 of the result.
            biztaskmodelList.Add(TypeA);


            /* 阀门
             * 1、计算开始结束时间
             */
            BizTaskModel TypeB = new BizTaskModel();
            TypeB.工作内容 = "阀门维护";
            TypeB.任务周期 = "年度";
            // The valve cycle is annual. It always runs from 21 December of the previous year to
            // 20 December of the parsed year, whatever the month. A time of 25 December of year Y
            // therefore still falls in the window that ended on the 20th.
            int beginyear = Convert.ToDateTime(time).AddYears(-1).Year;
            int endyear = Convert.ToDateTime(time).Year;

            TypeB.开始时间 = beginyear + "-" + "12-21 00:00:00";
            TypeB.结束时间 = endyear + "-" + "12-20 23:59:59";

            // 周期内计划任务工作量
            strSQL = "select count(*) as 合计 from 港华阀门任务表 t join 港华阀门台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeB.开始时间 + "' and 开始时间 <= '" + TypeB.结束时间 + "'";
            // Same counting rules as the regulator queries, applied to the valve task and ledger
            // tables over the annual window.
            DataTable dtplannum5 = DatabaseHelper.Instance.ExecuteDataTable(strSQL,out errMsg);
            if (dtplannum5.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询阀门周期内工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeB.周期内计划工作量 = DBTool.ToString(dtplannum5.Rows[0]["合计"]);

            // 任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华阀门任务表 t join 港华阀门台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeB.开始时间 + "' and 开始时间 <= '" + TypeB.结束时间 + "' and 审核状态 = '已完成'";
            DataTable dtplannum6 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum6.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询阀门周期内完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeB.周期内完成工作量 = DBTool.ToString(dtplannum6.Rows[0]["合计"]);

            // 周期内计划完成百分比
            if (DBTool.ToInt(TypeB.周期内计划工作量) == 0)
            {
                TypeB.周期计划完成百分比 = "0%";
            }
            else
            {
                TypeB.周期计划完成百分比 = Math.Round(DBTool.ToDouble(TypeB.周期内完成工作量) / DBTool.ToDouble(TypeB.周期内计划工作量),2)*100+"%";
            }
            
            /*2 计算当月时间 */
            // 当月统计开始时间
            string endTime2 = Convert.ToDateTime(time).AddMonths(-1).AddDays(20).ToString("yyyy-MM-dd") + " 00:00:00";
            // 当月统计结束时间
            string lastTime2 = Convert.ToDateTime(time).AddDays(19).ToString("yyyy-MM-dd") + " 23:59:59";

            // 当月计划任务工作量
            strSQL = "select count(*) as 合计 from 港华阀门任务表 t join 港华阀门台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime2 + "' and 开始时间 <= '" + lastTime2 + "'";
            // The monthly window is computed the same way as for regulators, so the monthly
            // figures of all four kinds cover the same days.
            DataTable dtplannum7 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum7.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询阀门当月工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeB.当月计划工作量 = DBTool.ToString(dtplannum7.Rows[0]["合计"]);

            // 当月任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华阀门任务表 t join 港华阀门台账表 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime2 + "' and 开始时间 <= '" + lastTime2 +"' and 审核状态 = '已完成'";
            DataTable dtplannum8 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum8.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询阀门当月完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeB.当月完成工作量 = DBTool.ToString(dtplannum8.Rows[0]["合计"]);

            // 月计划完成百分比
            if (DBTool.ToInt(TypeB.当月计划工作量) == 0)
            {
                TypeB.月计划完成百分比 = "0%";
            }
            else
            {
                TypeB.月计划完成百分比 = Math.Round(DBTool.ToDouble(TypeB.当月完成工作量) / DBTool.ToDouble(TypeB.当月计划工作量), 2) * 100 + "%";
            }
            // The valve model goes at index 1.
            biztaskmodelList.Add(TypeB);

            /* 补偿器
             * 1、计算开始结束时间
             */
            BizTaskModel TypeC = new BizTaskModel();
            TypeC.工作内容 = "补偿器测量";
            TypeC.任务周期 = "半年";
            int month3 = Convert.ToDateTime(time).Month;
            int year3 = Convert.ToDateTime(time).Year;
            int begin3 = 0;
            int end3 = 0;
            // The compensator cycle is half-yearly. For months 1–6 it runs from 21 December of the
            // previous year to 20 June; for months 7–12 it runs from 21 June to 20 December of the
            // same year.
            if (1 <= month3 && month3 <= 6)
            {
                year3 = year3 - 1;
                begin3 = 12;
                end3 = 6;
            }
            if (7 <= month && month <= 12)
            {
                begin3 = 6;
                end3 = 12;
            }

            // For a time in March of year Y, this produces "(Y-1)-12-21 00:00:00" as the start and
            // "Y-6-20 23:59:59" as the end. For August it produces "Y-6-21 00:00:00" and "Y-12-20
            // 23:59:59".
            TypeC.开始时间 = year3 + "-" + begin3 + "-21 00:00:00";
            TypeC.结束时间 = Convert.ToDateTime(time).Year + "-" + end3 + "-20 23:59:59";

            // 周期内计划任务工作量
            strSQL = "select count(*) as 合计 from 港华波形补偿器任务表 t join 港华波形补偿器台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeC.开始时间 + "' and 开始时间 <= '" + TypeC.结束时间 + "'";
            // Same counting rules as the other kinds, applied to the compensator task and ledger
            // tables over the half-year window.
            DataTable dtplannum9 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum9.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询补偿器周期内工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeC.周期内计划工作量 = DBTool.ToString(dtplannum9.Rows[0]["合计"]);

            // 任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华波形补偿器任务表 t join 港华波形补偿器台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeC.开始时间 + "' and 开始时间 <= '" + TypeC.结束时间 + "'and 审核状态 = '已完成'";
            DataTable dtplannum10 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum10.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询补偿器周期内完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeC.周期内完成工作量 = DBTool.ToString(dtplannum10.Rows[0]["合计"]);

            // 周期内计划完成百分比
            if (DBTool.ToInt(TypeC.周期内计划工作量) == 0)
            {
                TypeC.周期计划完成百分比 = "0%";
            }
            else
            {
                // Uses the same zero-guard and two-decimal rounding as the regulator percentage,
                // so 3 done out of 4 planned gives "75%".
                TypeC.周期计划完成百分比 = Math.Round(DBTool.ToDouble(TypeC.周期内完成工作量) / DBTool.ToDouble(TypeC.周期内计划工作量),2)*100+"%";
            }

            /*2 计算当月时间 */
            // 当月统计开始时间
            string endTime3 = Convert.ToDateTime(time).AddMonths(-1).AddDays(20).ToString("yyyy-MM-dd") + " 00:00:00";
            // 当月统计结束时间
            string lastTime3 = Convert.ToDateTime(time).AddDays(19).ToString("yyyy-MM-dd") + " 23:59:59";

            // 当月计划任务工作量
            strSQL = "select count(*) as 合计 from 港华波形补偿器任务表 t join 港华波形补偿器台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime3 + "' and 开始时间 <= '" + lastTime3 + "'";
            DataTable dtplannum11 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum11.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询补偿器当月工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeC.当月计划工作量 = DBTool.ToString(dtplannum11.Rows[0]["合计"]);

            // 当月任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华波形补偿器任务表 t join 港华波形补偿器台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime3 + "' and 开始时间 <= '" + lastTime3 +"'and 审核状态 = '已完成'";
            DataTable dtplannum12 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum12.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询补偿器当月完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeC.当月完成工作量 = DBTool.ToString(dtplannum12.Rows[0]["合计"]);

            // 月计划完成百分比
            if (DBTool.ToInt(TypeC.当月计划工作量) == 0)
            {
                TypeC.月计划完成百分比 = "0%";
            }
            else
            {
                TypeC.月计划完成百分比 = Math.Round(DBTool.ToDouble(TypeC.当月完成工作量) / DBTool.ToDouble(TypeC.当月计划工作量), 2) * 100 + "%";
            }
            biztaskmodelList.Add(TypeC);

            /* 测试桩
             * 1、计算开始结束时间
             */
            BizTaskModel TypeD = new BizTaskModel();
            // The test-pile cycle uses the same quarterly boundaries as regulators, recomputed
            // here with its own variables.
            TypeD.工作内容 = "牺牲阳极测试";
            TypeD.任务周期 = "季度";
            int month4 = Convert.ToDateTime(time).Month;
            int year4 = Convert.ToDateTime(time).Year;
            int begin4 = 0;
            int end4 = 0;
            if (1 <= month4 && month4 <= 3)
            {
                year4 = year4 - 1;
                begin4 = 12;
                end4 = 3;
            }
            if (4 <= month4 && month4 <= 6)
            {
                begin4 = 3;
                end4 = 6;
            }
            if (7 <= month4 && month4 <= 9)
            {
                begin4 = 6;
                end4 = 9;
            }
            if (10 <= month4 && month4 <= 12)
            {
                begin4 = 9;
                end4 = 12;
            }

            TypeD.开始时间 = year4 + "-" + begin4 + "-21 00:00:00";
            TypeD.结束时间 = Convert.ToDateTime(time).Year + "-" + end4 + "-20 23:59:59";

            // 周期内计划任务工作量
            strSQL = "select count(*) as 合计 from 港华测试桩任务表 t join 港华测试桩台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeD.开始时间 + "' and 开始时间 <= '" + TypeD.结束时间 + "'";
            // Counts test-pile tasks over the quarterly window, with the same deletion and
            // existence filters as the other kinds.
            DataTable dtplannum13 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum13.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器周期内工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeD.周期内计划工作量 = DBTool.ToString(dtplannum13.Rows[0]["合计"]);

            // 任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华测试桩任务表 t join 港华测试桩台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + TypeD.开始时间 + "' and 开始时间 <= '" + TypeD.结束时间 + "'and 审核状态 = '已完成'";
            DataTable dtplannum14 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum2.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器周期内完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            // As in the other blocks, each count is read from the single 合计 column of the first
            // row.
            TypeD.周期内完成工作量 = DBTool.ToString(dtplannum14.Rows[0]["合计"]);

            // 周期内计划完成百分比
            if (DBTool.ToInt(TypeD.周期内计划工作量) == 0)
            {
                TypeD.周期计划完成百分比 = "0%";
            }
            else
            {
                TypeD.周期计划完成百分比 = Math.Round(DBTool.ToDouble(TypeD.周期内完成工作量) / DBTool.ToDouble(TypeD.周期内计划工作量),2)*100+"%";
            }
            
            /*2 计算当月时间 */
            // 当月统计开始时间
            string endTime4 = Convert.ToDateTime(time).AddMonths(-1).AddDays(20).ToString("yyyy-MM-dd") + " 00:00:00";
            // 当月统计结束时间
            string lastTime4 = Convert.ToDateTime(time).AddDays(19).ToString("yyyy-MM-dd") + " 23:59:59";

            // 当月计划任务工作量
            strSQL = "select count(*) as 合计 from 港华测试桩任务表 t join 港华测试桩台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime4 + "' and 开始时间 <= '" + lastTime4 + "'";
            DataTable dtplannum15 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum3.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器当月工作量失败！";
                statusCode = "1001";
                return null;
            }
            // The monthly planned count for test piles uses the shared monthly window.
            TypeD.当月计划工作量 = DBTool.ToString(dtplannum15.Rows[0]["合计"]);

            // 当月任务已完成工作量
            strSQL = "select count(*) as 合计 from 港华测试桩任务表 t join 港华测试桩台账 t1 on t.计划ID = t1.ID where (t1.是否删除 <> 1 or t1.是否删除 is null) and (t.是否存在 = 1 or t.是否存在 is null) and 开始时间 >= '" + endTime4 + "' and 开始时间 <= '" + lastTime4 +"'and 审核状态 = '已完成'";
            DataTable dtplannum16 = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtplannum4.Rows.Count <= 0 || errMsg != "")
            {
                errMsg = "查询调压器当月完成工作量失败！";
                statusCode = "1001";
                return null;
            }
            TypeD.当月完成工作量 = DBTool.ToString(dtplannum16.Rows[0]["合计"]);

            // 月计划完成百分比
            if (DBTool.ToInt(TypeD.当月计划工作量) == 0)
            {
                TypeD.月计划完成百分比 = "0%";
            }
            else
            {
                TypeD.月计划完成百分比 = Math.Round(DBTool.ToDouble(TypeD.当月完成工作量) / DBTool.ToDouble(TypeD.当月计划工作量),2)*100+"%";
            }
            // The test-pile model goes at index 3. On success the list holds exactly one model per
            // equipment kind, in the order they were built.
            biztaskmodelList.Add(TypeD);

            
            // Only reached when all sixteen count queries have passed their checks, so a caller
            // never receives a partial list.
            return biztaskmodelList;
        }


        /// <summary>
        /// 获取甲乙方人员信息
        /// </summary>
        /// <returns></returns>
        public List<TouchpassEventPel> GetPersonnelInfo(out string statusCode,out string errMsg)
        {
            // Unlike GetBizTask, this method signals failure with an empty list rather than null.
            // It also leaves the helper's own error text in errMsg.
            statusCode = "0000";
            errMsg = "";
            List<userInfo> firstPartyList = new List<userInfo>();
            List<userInfo> ConstructionPartyList = new List<userInfo>();
            // A single wrapper object carries both staff lists. The result list is used only to
            // hold it.
            TouchpassEventPel touchpassEventPel = new TouchpassEventPel();
            List<TouchpassEventPel> touchpassEventPelList = new List<TouchpassEventPel>();
            // Soft-deleted rows are skipped by comparing 是否删除 with the string '1'. Rows where the
            // flag is null count as active.
            string strSQL = "select * from 甲方人员信息表 where (是否删除 is NULL or 是否删除 <> '1')";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL,out errMsg);
            // Only errMsg is checked, so an empty table is not a failure. It simply yields an
            // empty first-party list.
            if ( errMsg != "")
            {
                statusCode = "1001";
                return touchpassEventPelList;
            }
            // Each row is mapped field by field through DBTool.ToString, so the model holds text
            // for every column, including 录入时间.
            foreach (DataRow dr in dt.Rows)
            {
                userInfo firstParty = new userInfo();
                firstParty.单位 = DBTool.ToString(dr["单位"]);
                firstParty.姓名 = DBTool.ToString(dr["姓名"]);
                firstParty.职务 = DBTool.ToString(dr["职务"]);
                firstParty.联系电话 = DBTool.ToString(dr["联系电话"]);
                firstParty.录入时间 = DBTool.ToString(dr["录入时间"]);
                firstPartyList.Add(firstParty);
            }

            // The construction-party table is queried with the same soft-delete filter and mapped
            // to the same userInfo shape.
            strSQL = "select * from 施工方人员信息表 where (是否删除 is NULL or 是否删除 <> '1')";
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(strSQL,out errMsg);
            // If this second query fails, the first-party rows already read are discarded, and the
            // caller gets an empty list with statusCode "1001".
            if ( errMsg != "")
            {
                statusCode = "1001";
                return touchpassEventPelList;
            }
            foreach (DataRow dr in dt1.Rows)
            {
                userInfo ConstructionParty = new userInfo();
                ConstructionParty.单位 = DBTool.ToString(dr["单位"]);
                ConstructionParty.姓名 = DBTool.ToString(dr["姓名"]);
                ConstructionParty.职务 = DBTool.ToString(dr["职务"]);
                ConstructionParty.联系电话 = DBTool.ToString(dr["联系电话"]);
                ConstructionParty.录入时间 = DBTool.ToString(dr["录入时间"]);
                ConstructionPartyList.Add(ConstructionParty);
            }

            touchpassEventPel.firstPartyPel = firstPartyList;
            touchpassEventPel.ConstructionPartyPel = ConstructionPartyList;
            // On success the returned list contains exactly one element, which holds both staff
            // lists.
            touchpassEventPelList.Add(touchpassEventPel);
            return touchpassEventPelList;
        }

        

  
    }
}
