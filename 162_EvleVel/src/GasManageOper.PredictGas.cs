/*
 * Reads and writes daily gas-volume records and notices through DatabaseHelper.Instance. Every
 * statement is built as text, with string values passed through EscapeSqlLiteral. The list readers
 * fetch the rows for a department and a date span, then walk the span day by day. For each day
 * they emit exactly one GasInfoModel: from the row whose 指定时间 falls on that day, or a zero-filled
 * entry when there is none. The writers merge or update one row per model and stop at the first
 * statement that does not affect exactly one row. Results go out through statusCode and errMsg,
 * with "0000" on the success paths.
 */
using CityWorkFlow.Module;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    public partial class GasManageOper
    {

        /// <summary>
        ///  获取下周预测气量列表
        /// </summary>
        /// <param name="period">周期,下周为week,下月为month</param>
        /// <param name="userName">用户名</param>
        /// <param name="department">用户部门</param>
        /// <param name="statusCode">错误码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<GasInfoModel> GetWeekOrMonthPredictGasInfoNoPaging(string period, string userName, string department, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Both bounds stay at default(DateTime) when period is neither "week" nor "month". The
            // query and the loop below then cover only that one day.
            DateTime selectFrom = new DateTime();           //查询起始时间
            DateTime selectTo = new DateTime();             //查询结束时间
            //按周查询，设置查询起始时间为下周一到下周日
            if (period == "week")
            {
                //*****修改上报时间*****
                switch (DateTime.Now.DayOfWeek.ToString())
                {
                    case "Monday":
                        // DayOfWeek counts Sunday as 0, so the weekday six days ahead equals
                        // yesterday's weekday: 0 on a Monday, 1 on a Tuesday and 2 on a Wednesday.
                        // Adding 7 and subtracting that number always lands on the coming Monday.
                        // For example, Tuesday + 7 - 1 is Tuesday + 6, the next Monday. selectTo
                        // is the Sunday six days after it.
                        selectFrom = DateTime.Now.Date.AddDays(7).AddDays(-Convert.ToInt32(DateTime.Now.AddDays(6).DayOfWeek));
                        selectTo = selectFrom.AddDays(6);
                        break;
                    case "Tuesday":
                        selectFrom = DateTime.Now.Date.AddDays(7).AddDays(-Convert.ToInt32(DateTime.Now.AddDays(6).DayOfWeek));
                        selectTo = selectFrom.AddDays(6);
                        break;
                    case "Wednesday":
                        selectFrom = DateTime.Now.Date.AddDays(7).AddDays(-Convert.ToInt32(DateTime.Now.AddDays(6).DayOfWeek));
                        selectTo = selectFrom.AddDays(6);
                        break;
                    case "Thursday":
                    case "Friday":
                    case "Saturday":
                    case "Sunday":
                        // From Thursday to Sunday the base is 14 days, which skips the coming
                        // week. Thursday gives 14 - 3 = 11 days ahead and Sunday gives 14 - 6 = 8
                        // days ahead; both land on the Monday after next.
                        selectFrom = DateTime.Now.Date.AddDays(14).AddDays(-Convert.ToInt32(DateTime.Now.AddDays(6).DayOfWeek));
                        selectTo = selectFrom.AddDays(6);
                        break;
                    default:
                        break;
                }

            }
            //按月查询,设置查询起始时间为下个月1日到_日
            else if (period == "month")
            {
                // Before the 16th the span is the next month; from the 16th on it is the month
                // after that. Example: on the 10th, AddMonths(1) gives the 10th of next month, and
                // AddDays(1 - 10) moves back 9 days to its 1st. One month later minus one day is
                // that month's last day. If AddMonths clips a late day to a shorter month, only
                // the month matters, so the 1st is still reached.
                if (DateTime.Now.Day < 16)
                {
                    DateTime nextMonth1 = DateTime.Now.Date.AddMonths(1);
                    selectFrom = nextMonth1.AddDays(1 - nextMonth1.Day);
                    selectTo = nextMonth1.AddDays(1 - nextMonth1.Day).AddMonths(1).AddDays(-1);
                }

                else
                {
                    DateTime nextMonth1 = DateTime.Now.Date.AddMonths(2);
                    selectFrom = nextMonth1.AddDays(1 - nextMonth1.Day);
                    selectTo = nextMonth1.AddDays(1 - nextMonth1.Day).AddMonths(1).AddDays(-1);
                }
            }

            // The dates are built in code as yyyy-MM-dd text and the department is escaped. Both
            // ends of the span are inclusive, and rows come back ordered by 指定时间.
            string sql = String.Format(@"select * from [dbo].[气量管理信息表] 
                                        where 上报部门 = '{0}' and 指定时间 >= '{1}' and 指定时间 <= '{2}' order by 指定时间", EscapeSqlLiteral(department), selectFrom.ToString("yyyy-MM-dd"), selectTo.ToString("yyyy-MM-dd"));

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // A null table gives status 1004 and a null list rather than an empty list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                List<GasInfoModel> gasInfos = new List<GasInfoModel>();
                // Produces one entry per calendar day of the span, however many rows exist. A week
                // therefore always yields 7 entries and a month 28 to 31.
                for (DateTime dTime = selectFrom; dTime <= selectTo; dTime = dTime.AddDays(1))
                {
                    GasInfoModel gasInfo = new GasInfoModel();
                    int flag = 0;
                    // With no rows at all, every day becomes a placeholder: ID 0, the requested
                    // department and every volume 0.
                    if (dt.Rows.Count == 0)
                    {
                        gasInfo.ID = 0;
                        gasInfo.SetTime = dTime.ToString("yyyy-MM-dd");
                        //修改上报气量时间
                        DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                        // The window runs from 8:00:00 on the day to 8:00:00 on the next day, so
                        // day D gives "D 8:00:00" to "D+1 8:00:00". The hour has no leading zero.
                        gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfo.ReportDeparment = department;

                        gasInfo.ReportGas = 0;
                        gasInfo.ReportVerifyGas = 0;
                        gasInfo.UseGas = 0;
                        gasInfo.WeekPredictGas = 0;
                        gasInfo.WeekPredictVerifyGas = 0;

                        gasInfo.MonthPredictGas = 0;
                        gasInfo.MonthPredictVerifyGas = 0;
                    }
                    else
                    {
                        //判断该天是否在预测表中
                        int i;
                        // Uses the first row whose 指定时间 formats to the same yyyy-MM-dd text. The
                        // break means later rows for the same day are ignored.
                        for (i = 0; i < dt.Rows.Count; i++)
                        {
                            if (DBTool.ToDateString(dt.Rows[i]["指定时间"], "yyyy-MM-dd") == dTime.ToString("yyyy-MM-dd"))
                            {
                                flag = 1;
                                gasInfo.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                                gasInfo.ReportDeparment = DBTool.ToString(dt.Rows[i]["上报部门"]);

                                gasInfo.SetTime = DBTool.ToDateString(dt.Rows[i]["指定时间"], "yyyy-MM-dd");
                                //修改上报气量时间
                                DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                                gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                                gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                                // A column whose DBTool.ToString text is empty is read as 0; any
                                // other value goes through DBTool.ToFloat.
                                gasInfo.ReportGas = (DBTool.ToString(dt.Rows[i]["上报气量"]) == "" ? 0 : DBTool.ToFloat(dt.Rows[i]["上报气量"]));
                                gasInfo.ReportVerifyGas = (DBTool.ToString(dt.Rows[i]["上报审批气量"]) == "" ? 0 : DBTool.ToFloat(dt.Rows[i]["上报审批气量"]));
                                gasInfo.UseGas = (DBTool.ToString(dt.Rows[i]["实际用气量"]) == "" ? 0 : DBTool.ToFloat(dt.Rows[i]["实际用气量"]));
                                gasInfo.WeekPredictGas = (DBTool.ToString(dt.Rows[i]["周预测气量"]) == " " ? 0 : DBTool.ToFloat(dt.Rows[i]["周预测气量"]));
                                gasInfo.WeekPredictVerifyGas = (DBTool.ToString(dt.Rows[i]["周预测审批气量"]) == "" ? 0 : DBTool.ToFloat(dt.Rows[i]["周预测审批气量"]));

                                gasInfo.MonthPredictGas = (DBTool.ToString(dt.Rows[i]["月预测气量"]) == "" ? 0 : DBTool.ToFloat(dt.Rows[i]["月预测气量"]));
                                gasInfo.MonthPredictVerifyGas = (DBTool.ToString(dt.Rows[i]["月预测审批气量"]) == "" ? 0 : DBTool.ToFloat(dt.Rows[i]["月预测审批气量"]));
                                break;
                            }
                        }

                        // After a break, i is below the row count and flag is 1. Only a full scan
                        // without a match gets here, and it fills the same placeholder as an empty
                        // table.
                        if (i == dt.Rows.Count && flag == 0)
                        {
                            gasInfo.ID = 0;
                            gasInfo.SetTime = dTime.ToString("yyyy-MM-dd");

                            //修改上报气量时间
                            DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                            gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfo.ReportDeparment = department;

                            gasInfo.ReportGas = 0;
                            gasInfo.ReportVerifyGas = 0;
                            gasInfo.UseGas = 0;
                            gasInfo.WeekPredictGas = 0;
                            gasInfo.WeekPredictVerifyGas = 0;

                            gasInfo.MonthPredictGas = 0;
                            gasInfo.MonthPredictVerifyGas = 0;
                        }
                    }

                    // Entries are added in day order, so their positions line up with the dates of
                    // the span.
                    gasInfos.Add(gasInfo);
                }

                statusCode = "0000";
                errMsg = "";
                return gasInfos;
            }
        }


        /// <summary>
        ///  上报下周预测气量
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int WeekPredictGasInfo(List<GasInfoModel> infos, out string statusCode, out string errMsg)
        {
            // statusCode starts at "0000", so an empty list returns 1 as a success without
            // touching the database.
            statusCode = "0000";
            errMsg = "";

            // Every row of one call shares this timestamp as its 预测时间.
            string predictTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


            foreach (GasInfoModel info in infos)
            {
                // The MERGE is keyed on 指定时间 and 上报部门. Reporting the same day and department again
                // therefore overwrites 预测人, 预测审批状态, 周预测气量 and 预测时间 instead of adding a row. Other
                // columns, such as 月预测气量, keep their values. The volume goes in unquoted as a
                // number; the texts are escaped.
                String insertOrUpdateSql = String.Format(@"merge into dbo.气量管理信息表 t
                        using 
                        (
                            select '{0}' 指定时间,'{1}' 上报部门,'{2}' 预测人,'{3}' 预测审批状态,{4} 周预测气量
                        ) s on t.指定时间 = s.指定时间 and t.上报部门 = s.上报部门
                        when matched then
                            update set t.指定时间 = s.指定时间,t.上报部门 = s.上报部门,t.预测人 = s.预测人,t.预测审批状态 = s.预测审批状态,t.周预测气量 = s.周预测气量,t.预测时间 = '{5}'
                        when not matched then
                            insert (指定时间,上报部门,预测人,预测审批状态,周预测气量,预测时间) values (s.指定时间,s.上报部门,s.预测人,s.预测审批状态,s.周预测气量,'{5}');"

                                               , EscapeSqlLiteral(info.SetTime)
                                               , EscapeSqlLiteral(info.ReportDeparment)
                                               , EscapeSqlLiteral(info.PredictMan)
                                               , EscapeSqlLiteral(info.PredictVerifyState)
                                               , info.WeekPredictGas
                                               , predictTime);

                // The loop stops at the first statement that does not affect exactly one row or
                // that sets errMsg. Rows merged earlier in the call are not undone here, and later
                // models are not attempted.
                int effectRows = DatabaseHelper.Instance.ExecuteNonQuery(insertOrUpdateSql, out errMsg);
                if (effectRows != 1 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：上报预测气量失败";
                    return 0;
                }
            }

            return 1;
        }


        /// <summary>
        ///  上报下月预测气量
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int MonthPredictGasInfo(List<GasInfoModel> infos, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string predictTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


            foreach (GasInfoModel info in infos)
            {
                // Same key as the weekly merge, but this one writes 月预测气量 and leaves 周预测气量 alone.
                // Weekly and monthly reports for the same day and department therefore end up in
                // one row.
                String insertOrUpdateSql = String.Format(@"merge into dbo.气量管理信息表 t
                        using 
                        (
                            select '{0}' 指定时间,'{1}' 上报部门,'{2}' 预测人,'{3}' 预测审批状态,{4} 月预测气量
                        ) s on t.指定时间 = s.指定时间 and t.上报部门 = s.上报部门
                        when matched then
                            update set t.指定时间 = s.指定时间,t.上报部门 = s.上报部门,t.预测人 = s.预测人,t.预测审批状态 = s.预测审批状态,t.月预测气量 = s.月预测气量,t.预测时间 = '{5}'
                        when not matched then
                            insert (指定时间,上报部门,预测人,预测审批状态,月预测气量,预测时间) values (s.指定时间,s.上报部门,s.预测人,s.预测审批状态,s.月预测气量,'{5}');"

                                               , EscapeSqlLiteral(info.SetTime)
                                               , EscapeSqlLiteral(info.ReportDeparment)
                                               , EscapeSqlLiteral(info.PredictMan)
                                               , EscapeSqlLiteral(info.PredictVerifyState)
                                               , info.MonthPredictGas
                                               , predictTime);

                int effectRows = DatabaseHelper.Instance.ExecuteNonQuery(insertOrUpdateSql, out errMsg);
                // As in the weekly report, the first failure ends the call with 1001, and earlier
                // merges stay in place.
                if (effectRows != 1 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：上报预测气量失败";
                    return 0;
                }
            }

            return 1;
        }


        /// <summary>
        ///  获取时间段内的预测气量
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GasInfoModel> GetPredictGasInfoByDateSpan(string department, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            // Blank dates return null before any query runs, and statusCode is left empty.
            if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                return null;
            }
            // The caller's date text goes into the filter escaped but not reformatted. The loop
            // below parses the same text with Convert.ToDateTime, which throws FormatException on
            // unparsable input.
            string sql = String.Format(@"select * from [dbo].[气量管理信息表] 
                                        where 上报部门 = '{0}' and 指定时间 >= '{1}' and 指定时间 <= '{2}' order by 指定时间"

                                                     , EscapeSqlLiteral(department)
                                                     , EscapeSqlLiteral(dateFrom)
                                                     , EscapeSqlLiteral(dateTo));

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);


            List<GasInfoModel> infoListNoPaging = new List<GasInfoModel>();

            DateTime setTime = new DateTime();
            DateTime setTimeFrom = Convert.ToDateTime(dateFrom);
            DateTime setTimeTo = Convert.ToDateTime(dateTo);


            // Every day of the inclusive span gets an entry; days without a row carry only
            // SetTime.
            for (setTime = setTimeFrom; setTime <= setTimeTo; setTime = setTime.AddDays(1))
            {
                GasInfoModel info = new GasInfoModel();
                info.SetTime = setTime.ToString("yyyy-MM-dd");

                // Every row is checked without a break, so when two rows fall on one day the later
                // one in 指定时间 order wins. Values go straight to DBTool.ToFloat, without the
                // empty-text check the weekly reader uses.
                foreach (DataRow dr in dt.Rows)
                {

                    if (DBTool.ToDateString(dr["指定时间"], "yyyy-MM-dd") == setTime.ToString("yyyy-MM-dd"))
                    {
                        info.ID = DBTool.ToInt(dr["ID"]);

                        info.SetTime = DBTool.ToDateString(dr["指定时间"], "yyyy-MM-dd");
                        info.ReportDeparment = DBTool.ToString(dr["上报部门"]);

                        info.WeekPredictGas = DBTool.ToFloat(dr["周预测气量"]);
                        info.WeekPredictVerifyGas = DBTool.ToFloat(dr["周预测审批气量"]);

                        info.MonthPredictGas = DBTool.ToFloat(dr["月预测气量"]);
                        info.MonthPredictVerifyGas = DBTool.ToFloat(dr["月预测审批气量"]);
                    }
                }

                infoListNoPaging.Add(info);
            }

            return infoListNoPaging;
        }


        /// <summary>
        ///  审批月预测气量
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int VerifyPredictGasInfo(List<GasInfoModel> infos, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string verifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


            foreach (GasInfoModel info in infos)
            {
                // Only 月预测审批气量 is written, and the row is located by ID alone. An ID that matches
                // no row affects 0 rows and ends the call with 1001. The placeholder entries from
                // the list readers carry ID 0, so they fail this way unless a row has ID 0.
                String insertOrUpdateSql = String.Format(@"update dbo.气量管理信息表 set 月预测审批气量 = {0}
                                            where ID = {1}"

                                               , info.MonthPredictVerifyGas
                                               , info.ID);

                int effectRows = DatabaseHelper.Instance.ExecuteNonQuery(insertOrUpdateSql, out errMsg);
                // As in the report methods, updates applied before the failing one stay in place.
                if (effectRows != 1 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：审批预测气量失败";
                    return 0;
                }
            }

            return 1;
        }


        /// <summary>
        /// 总厂获取对上报气量进行查询操作
        /// </summary>
        /// <param name="department">部门</param>
        /// <param name="dateFrom">起始指定时间</param>
        /// <param name="dateTo">截止指定时间</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GasInfoModel> GetGasQueryListNoPaging(string department, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<GasInfoModel> infoListNoPaging = new List<GasInfoModel>();

            // where 1=1 lets each optional filter be appended with " and ...".
            string sql = "select * from dbo.气量管理信息表 where 1=1";


            // A blank department drops this filter, so rows of every department come back. Each
            // day then takes the first of them that the loop meets.
            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and 上报部门 = '{0}'", EscapeSqlLiteral(department));
            }

            //和起始截至时间相关的筛选条件
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);

                sql += string.Format(" and 指定时间 >= '{0}' and 指定时间 <= '{1}'", dtFrom.ToString("yyyy-MM-dd"), dtTo.ToString("yyyy-MM-dd"));
            }



            sql += " order by 指定时间";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // The data dictionary value 气量查看时间 is read as an hour; text that does not parse leaves
            // 0.
            string quaryTime = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("气量查看时间");
            int quaryTimeInt = 0;
            int.TryParse(quaryTime, out quaryTimeInt);

            // Today at midnight, used to recognize yesterday's row. currentHour is taken from the
            // same moment.
            DateTime timeCurrentN = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
            int currentHour = DateTime.Now.Hour;
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                // endDate is moved one day past dateTo, so the loop includes dateTo itself. If
                // both dates fail to parse, both are default and one day is produced. If only
                // dateTo fails, endDate falls before beginDate and the list is empty.
                DateTime beginDate = new DateTime();
                DateTime.TryParse(dateFrom, out beginDate);
                DateTime endDate = new DateTime();
                DateTime.TryParse(dateTo, out endDate);
                endDate = endDate.AddDays(1);

                while (beginDate < endDate)
                {
                    string currentngTime = beginDate.ToString("yyyy-MM-dd");

                    int countTimes = 0;
                    GasInfoModel gasInfo = new GasInfoModel();
                    if (dt.Rows.Count == 0)
                    {
                        gasInfo.ID = 0;
                        gasInfo.SetTime = beginDate.ToString("yyyy-MM-dd");

                        //修改上报气量时间
                        DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                        gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfo.ReportDeparment = department;

                        gasInfo.ReportGas = 0;
                        gasInfo.ReportVerifyGas = 0;
                        gasInfo.UseGas = 0;
                        gasInfo.WeekPredictGas = 0;
                        gasInfo.WeekPredictVerifyGas = 0;

                        gasInfo.MonthPredictGas = 0;
                        gasInfo.MonthPredictVerifyGas = 0;
                    }
                    else
                    {
                        //判断该天是否在预测表中
                        int j;
                        for (j = 0; j < dt.Rows.Count; j++)
                        {
                            string gasTableTimeString = DBTool.ToDateString(dt.Rows[j]["指定时间"], "yyyy-MM-dd");
                            if (currentngTime.Equals(gasTableTimeString))
                            {
                                countTimes = 1;
                                gasInfo.ID = DBTool.ToInt(dt.Rows[j]["ID"]);

                                gasInfo.SetTime = DBTool.ToDateString(dt.Rows[j]["指定时间"], "yyyy-MM-dd");

                                //修改上报气量时间
                                DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                                gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                                gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";

                                // The department comes from the parameter, not the row. With a
                                // blank filter, every entry therefore shows the blank department.
                                gasInfo.ReportDeparment = department;
                                gasInfo.ReportGas = DBTool.ToFloat(dt.Rows[j]["上报气量"]);

                                gasInfo.ReportVerifyGas = DBTool.ToFloat(dt.Rows[j]["上报审批气量"]);
                                // Yesterday's actual volume shows as -1 until the configured hour.
                                // Example: with 气量查看时间 set to 9, at 7:30 the row for yesterday
                                // shows -1, and from 9:00 it shows the stored value. With 0 or an
                                // unparsable setting, currentHour < 0 never holds, so the value
                                // always shows. Only days that have a row are affected.
                                if (quaryTimeInt <= 24 && currentHour < quaryTimeInt && setTime == timeCurrentN.AddDays(-1))
                                    gasInfo.UseGas = -1;
                                else
                                    gasInfo.UseGas = DBTool.ToFloat(dt.Rows[j]["实际用气量"]);
                                gasInfo.WeekPredictGas = DBTool.ToFloat(dt.Rows[j]["周预测气量"]);
                                gasInfo.WeekPredictVerifyGas = DBTool.ToFloat(dt.Rows[j]["周预测审批气量"]);

                                gasInfo.MonthPredictGas = DBTool.ToFloat(dt.Rows[j]["月预测气量"]);
                                gasInfo.MonthPredictVerifyGas = DBTool.ToFloat(dt.Rows[j]["月预测审批气量"]);
                                gasInfo.ReportRemark = DBTool.ToString(dt.Rows[j]["上报气量备注"]);
                                break;
                            }
                        }

                        // Same placeholder as the empty-table case, used for days that no row
                        // matches.
                        if (j == dt.Rows.Count && countTimes == 0)
                        {
                            gasInfo.ID = 0;
                            gasInfo.SetTime = beginDate.ToString("yyyy-MM-dd");

                            //修改上报气量时间
                            DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                            gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";

                            gasInfo.ReportDeparment = department;

                            gasInfo.ReportGas = 0;
                            gasInfo.ReportVerifyGas = 0;
                            gasInfo.UseGas = 0;
                            gasInfo.WeekPredictGas = 0;
                            gasInfo.WeekPredictVerifyGas = 0;

                            gasInfo.MonthPredictGas = 0;
                            gasInfo.MonthPredictVerifyGas = 0;
                        }
                    }

                    beginDate = beginDate.AddDays(1);
                    infoListNoPaging.Add(gasInfo);
                }
            }
            return infoListNoPaging;
        }

        /// <summary>
        /// 天燃气养护查询
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom">起始指定时间</param>
        /// <param name="dateTo">截止指定时间</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GasInfoModel> GetTTGasQueryListNoPaging(string department, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<GasInfoModel> infoListNoPaging = new List<GasInfoModel>();

            // These six fixed department names are queried when no department is given.
            string[] departList = new string[] { "燃气公司", "柯桥公司", "昆仑公司", "永盛公司", "鸿大公司", "旗滨公司" };
            DateTime beginDate = new DateTime();
            DateTime.TryParse(dateFrom, out beginDate);
            DateTime endDate = new DateTime();
            DateTime.TryParse(dateTo, out endDate);
            endDate = endDate.AddDays(1);

            //默认没有选择部门的情况
            if (string.IsNullOrWhiteSpace(department))
            {
                // Without a department, the lists for all six names are joined in array order. A
                // 3-day span therefore gives 18 entries, grouped by department.
                for (int k = 0; k < departList.Length; k++)
                {
                    List<GasInfoModel> departValue = defaultQuaryValue(departList[k], dateFrom, dateTo);

                    for (int j = 0; j < departValue.Count; j++)
                        infoListNoPaging.Add(departValue[j]);

                }
            }
            else
            {
                // With a department, the list from defaultQuaryValue is returned as it is,
                // including a null when its query fails.
                List<GasInfoModel> departValue = defaultQuaryValue(department, dateFrom, dateTo);

                infoListNoPaging = departValue;
            }

            statusCode = "0000";
            errMsg = "";

            return infoListNoPaging;
        }


        /// <summary>
        ///  编辑/修改气量信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="remark"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditRemark(string id, string remark, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int resultes = 0;

            // id is compared as quoted text. The method returns the affected row count, which is 0
            // when no row has that id, and statusCode stays "0000" either way.
            String insertOrUpdateSql = String.Format(@"update 气量管理信息表 set 上游单位备注 = '{0}' where id = '{1}'"

                                               , EscapeSqlLiteral(remark), EscapeSqlLiteral(id));
            resultes = DatabaseHelper.Instance.ExecuteNonQuery(insertOrUpdateSql);

            return resultes;
        }

        /// <summary>
        /// 天然气养护查询调用
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public List<GasInfoModel> defaultQuaryValue(string department, string dateFrom, string dateTo)
        {
            string sql = "select * from dbo.气量管理信息表 where 1=1";


            // The department filter is always added, and Convert.ToString turns null into empty
            // text. A null or empty department therefore matches only rows whose 上报部门 is empty,
            // not all rows.
            sql += string.Format(" and 上报部门 = '{0}'", EscapeSqlLiteral(department));

            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and 上报部门 = '{0}'", EscapeSqlLiteral(department));
            }

            //和起始截至时间相关的筛选条件
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);

                sql += string.Format(" and 指定时间 >= '{0}' and 指定时间 <= '{1}'", dtFrom.ToString("yyyy-MM-dd"), dtTo.ToString("yyyy-MM-dd"));
            }



            sql += " order by 指定时间";

            // No error text is collected here; a null table makes the method return null.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dt == null)
            {
                return null;
            }
            else
            {
                List<GasInfoModel> infoListNoPaging = new List<GasInfoModel>();


                DateTime beginDate = new DateTime();
                DateTime.TryParse(dateFrom, out beginDate);
                DateTime endDate = new DateTime();
                DateTime.TryParse(dateTo, out endDate);
                endDate = endDate.AddDays(1);

                while (beginDate < endDate)
                {
                    string currentngTime = beginDate.ToString("yyyy-MM-dd");

                    int countTimes = 0;
                    GasInfoModel gasInfo = new GasInfoModel();
                    // With no rows, every day is zero-filled, and ID is never assigned.
                    if (dt.Rows.Count == 0)
                    {
                        gasInfo.SetTime = beginDate.ToString("yyyy-MM-dd");

                        //修改上报气量时间
                        DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                        gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";

                        gasInfo.ReportDeparment = department;

                        gasInfo.ReportGas = 0;
                        gasInfo.ReportChangeGas = 0;
                        gasInfo.ReportVerifyGas = 0;
                        gasInfo.UseGas = 0;
                        gasInfo.WeekPredictGas = 0;
                        gasInfo.WeekPredictVerifyGas = 0;

                        gasInfo.MonthPredictGas = 0;
                        gasInfo.MonthPredictVerifyGas = 0;
                    }
                    else
                    {
                        //判断该天是否在预测表中
                        int j;
                        for (j = 0; j < dt.Rows.Count; j++)
                        {
                            string gasTableTimeString = DBTool.ToDateString(dt.Rows[j]["指定时间"], "yyyy-MM-dd");
                            if (currentngTime.Equals(gasTableTimeString))
                            {
                                countTimes = 1;
                                gasInfo.ID = DBTool.ToInt(dt.Rows[j]["ID"]);

                                gasInfo.SetTime = DBTool.ToDateString(dt.Rows[j]["指定时间"], "yyyy-MM-dd");

                                //修改上报气量时间
                                DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                                gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                                gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";

                                gasInfo.ReportDeparment = department;
                                // Besides the columns the other readers fill, this reader also
                                // takes 上报变更气量 and 上游单位备注.
                                gasInfo.ReportGas = dt.Rows[j]["上报气量"] == null ? 0 : DBTool.ToFloat(dt.Rows[j]["上报气量"]);
                                gasInfo.ReportChangeGas = dt.Rows[j]["上报变更气量"] == null ? 0 : DBTool.ToFloat(dt.Rows[j]["上报变更气量"]);

                                gasInfo.ReportVerifyGas = DBTool.ToFloat(dt.Rows[j]["上报审批气量"]);
                                gasInfo.UseGas = DBTool.ToFloat(dt.Rows[j]["实际用气量"]);

                                gasInfo.WeekPredictGas = DBTool.ToFloat(dt.Rows[j]["周预测气量"]);
                                gasInfo.WeekPredictVerifyGas = DBTool.ToFloat(dt.Rows[j]["周预测审批气量"]);

                                gasInfo.MonthPredictGas = DBTool.ToFloat(dt.Rows[j]["月预测气量"]);
                                gasInfo.MonthPredictVerifyGas = DBTool.ToFloat(dt.Rows[j]["月预测审批气量"]);
                                gasInfo.ReportRemark = DBTool.ToString(dt.Rows[j]["上报气量备注"]);
                                gasInfo.UpDepartRemark = DBTool.ToString(dt.Rows[j]["上游单位备注"]);
                                break;
                            }
                        }

                        // Unmatched days get the zero-filled placeholder, and ID is again left
                        // unassigned.
                        if (j == dt.Rows.Count && countTimes == 0)
                        {
                            gasInfo.SetTime = beginDate.ToString("yyyy-MM-dd");

                            //修改上报气量时间
                            DateTime setTime = Convert.ToDateTime(gasInfo.SetTime);
                            gasInfo.SetStartTime = setTime.ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfo.SetEndTime = setTime.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";

                            gasInfo.ReportDeparment = department;

                            gasInfo.ReportGas = 0;
                            gasInfo.ReportVerifyGas = 0;
                            gasInfo.UseGas = 0;
                            gasInfo.WeekPredictGas = 0;
                            gasInfo.WeekPredictVerifyGas = 0;

                            gasInfo.MonthPredictGas = 0;
                            gasInfo.MonthPredictVerifyGas = 0;
                        }
                    }

                    beginDate = beginDate.AddDays(1);
                    infoListNoPaging.Add(gasInfo);
                }
                return infoListNoPaging;
            }
        }

        /// <summary>
        /// 获取公告信息，支持分页查询，used by web page
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageNum">第几页（<=0时返回全部）</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向(asc/desc)</param>
        /// <param name="department">报事部门</param>
        /// <param name="reporter">项目id</param>
        /// <param name="info">关键字</param>
        /// <param name="dateFrom">上报时间</param>
        /// <param name="dateTo">上报时间</param>
        /// <param name="totalNum">returned-总记录数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PublicMessageInfoModel> GetPublicMessageListWithPaging(int pageSize, int pageNum, string sortFields, string direction, string department, string reporter, string info, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<PublicMessageInfoModel> infos = new List<PublicMessageInfoModel>();

            // where 1=1 lets the optional filters be appended. 排序 is selected a second time under
            // the alias sort.
            string sql = "select *,排序 sort from dbo.公告管理信息表 where 1=1 ";


            if (!string.IsNullOrWhiteSpace(department))
            {
                // This is a substring match, so any 接收部门 text that contains the department
                // matches.
                sql += string.Format(" and 接收部门 like '%{0}%'", EscapeSqlLiteral(department));
            }


            if (!string.IsNullOrWhiteSpace(reporter))
            {
                // reporter is used as a 机构ID. The filter keeps notices whose 发起人 is the 名称 of a
                // user who holds a role in that organization.
                sql += string.Format(" and 发起人 in (select 名称 from dbo.FLOW_USERS where 用户ID in (select 用户ID from dbo.FLOW_USER_ROLE where 机构ID = '{0}'))", EscapeSqlLiteral(reporter));
            }


            if (!string.IsNullOrWhiteSpace(info))
            {
                // The same keyword is searched in both 标题 and 公告内容.
                sql += string.Format(" and (标题 like '%{0}%' or 公告内容 like '%{0}%')", EscapeSqlLiteral(info));
            }


            //和起始截至时间相关的筛选条件
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);

                // dtTo is moved one day later and the lower bound is strict. With both dates on
                // day D, the filter becomes 发起时间 > D 00:00 and <= D+1 00:00. Both bounds use
                // DateTime.ToString(), which follows the current culture's format.
                dtTo = dtTo.AddDays(1);

                sql += string.Format(" and 发起时间 > '{0}' and 发起时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }


            // The total counts every filtered row before paging is applied.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            // Paging needs a positive pageSize, a positive pageNum and sort fields; otherwise
            // every filtered row is returned. Example: pageSize 10 and pageNum 2 give row1 11 and
            // row2 21. Only the exact text "desc" selects descending order.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int row1 = pageSize * (pageNum - 1) + 1;
                int row2 = pageSize * (pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, row1, row2, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取公告信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    PublicMessageInfoModel item = new PublicMessageInfoModel();
                    item.ID = DBTool.ToString(dr["ID"]);
                    item.Title = DBTool.ToString(dr["标题"]);
                    item.Reporter = DBTool.ToString(dr["发起人"]);
                    item.ToDepartment = DBTool.ToString(dr["接收部门"]);
                    item.Sort = DBTool.ToInt(dr["排序"]);
                    item.Content = DBTool.ToString(dr["公告内容"]);
                    // Only the date part of 发起时间 is returned, as yyyy-MM-dd.
                    item.ReportTime = DBTool.ToDateString(dr["发起时间"], "yyyy-MM-dd");
                    item.File = DBTool.ToString(dr["附件"]);
                    infos.Add(item);
                }
                statusCode = "0000";
                errMsg = "";
                return infos;
            }
        }


        /// <summary>
        /// 公告信息上报
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int ReportPublicMessage(PublicMessageInfoModel info, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string reportTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // 发起时间 is set to the current time on the server. 排序 goes in unquoted as a number.
            string insertOrUpdateSql = String.Format(@"insert into dbo.公告管理信息表 (标题,发起人,接收部门,排序,公告内容,发起时间,附件) 
                                        values ('{0}','{1}','{2}',{3},'{4}','{5}','{6}')"

                                               , EscapeSqlLiteral(info.Title)
                                               , EscapeSqlLiteral(info.Reporter)
                                               , EscapeSqlLiteral(info.ToDepartment)
                                               , info.Sort
                                               , EscapeSqlLiteral(info.Content)
                                               , reportTime
                                               , EscapeSqlLiteral(info.File));

            int effectRows = DatabaseHelper.Instance.ExecuteNonQuery(insertOrUpdateSql);
            // Success means exactly one inserted row; any other count returns 0 with status 1001.
            if (effectRows != 1)
            {
                statusCode = "1001";
                errMsg = "EX1001：上报公告信息失败，请联系管理员";
                return 0;
            }
            else
                return 1;

        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            // Doubles every single quote so the text stays inside a '...' literal; for example,
            // it's becomes it''s. Null becomes empty text through Convert.ToString(object).
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
