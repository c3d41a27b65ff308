/*
 * Computes the begin and end of one patrol task period from a plan's cycle type and settings, and
 * decides whether a computed period should become a task. CalTaskTime_Manual takes the current
 * start point and fills taskBeginTime and taskEndTime through its out parameters. It returns the
 * start point for computing the following period, so feeding that value back walks forward period
 * by period. GetStartEndWeekDay and GetDayOfWeek supply the Monday=1 to Sunday=7 weekday numbers
 * that the week and month cycles rely on. IsValidTask then checks a TaskInfoEx against the plan's
 * date range, the current time, the weekend setting and, when switched on, holidays.
 */
using Robot;
using System;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using Peldavia.MapGISCitySvr.Edit;
using CityServer.LogManager;
using CityServer.DataTypes;
using MapGISCitySvr_Patrol_Standard.Module;
using System.Collections.Concurrent;
using CityServer;
using Peldavia.MapGISCitySvr.CaseManage;
namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// Every member is static and no fields are shared, so the helpers can be called independently
    /// and in any order.
    /// </summary>
    public class PatrolOperTools
    {
        /// <summary>
        /// 手动计算任务开始时间和结束时间
        /// </summary>
        /// <param name="nextTaskStartTime"></param>
        /// <param name="cycleEnum"></param>
        /// <param name="planCycleInfo"></param>
        /// <param name="tmpInfo"></param>
        /// <param name="taskBeginTime"></param>
        /// <param name="taskEndTime"></param>
        /// <returns></returns>
        public static DateTime CalTaskTime_Manual(DateTime nextTaskStartTime, PlanCycleEnum cycleEnum, PlanCycleInfo planCycleInfo, PlanInfoEx tmpInfo, out DateTime taskBeginTime, out DateTime taskEndTime)
        {
            // Both outputs start as the current time so they are assigned on every path; a cycle
            // type that matches no branch leaves them at this value and returns nextTaskStartTime
            // unchanged.
            taskBeginTime=DateTime.Now;
            taskEndTime=DateTime.Now;
            try
            {
                if (cycleEnum == PlanCycleEnum.DayTimes)
                {
                    DateTime startTime = nextTaskStartTime;
                    //每天两次的周期
                    if (string.IsNullOrWhiteSpace(tmpInfo.TimeSapnForTwoOnDay))
                    {
                        // Without a configured span the day splits into 05:00–12:00 and
                        // 13:00–20:00. A start of 10:00 gives 05:00–12:00 and a next start of
                        // 13:00. A start of 13:00 gives 13:00–20:00 and a next start of 00:00 the
                        // following day, which then lands in the morning window. Any time from
                        // 20:00 jumps to 05:00–12:00 of the next day.
                        DateTime taskBeginTime1 = new DateTime(startTime.Year, startTime.Month, startTime.Day, 12, 0, 0);
                        DateTime taskBeginTime2 = new DateTime(startTime.Year, startTime.Month, startTime.Day, 20, 0, 0);
                        if (startTime < taskBeginTime1)
                        {
                            taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 5, 0, 0);
                            taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 12, 0, 0);
                            nextTaskStartTime = taskEndTime.AddHours(1);
                        }
                        else if (startTime < taskBeginTime2)
                        {
                            taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 13, 0, 0);
                            taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 20, 0, 0);
                            nextTaskStartTime = taskEndTime.AddHours(4);
                        }
                        else
                        {
                            taskBeginTime = startTime.AddDays(1);
                            taskBeginTime = new DateTime(taskBeginTime.Year, taskBeginTime.Month, taskBeginTime.Day, 5, 0, 0);
                            taskEndTime = new DateTime(taskBeginTime.Year, taskBeginTime.Month, taskBeginTime.Day, 12, 0, 0);
                            nextTaskStartTime = taskEndTime.AddHours(1);
                        }
                    }
                    else
                    {
                        // The span is expected as two comma-separated HH:mm pairs joined by an
                        // underscore, such as "08:00,12:00_14:00,18:00". Too few parts throw
                        // IndexOutOfRangeException and non-numeric parts throw FormatException;
                        // the catch below handles both.
                        string 第一个时间段开始时间 = tmpInfo.TimeSapnForTwoOnDay.Split('_')[0].Split(',')[0];
                        string 第一个时间段结束时间 = tmpInfo.TimeSapnForTwoOnDay.Split('_')[0].Split(',')[1];
                        string 第二个时间段开始时间= tmpInfo.TimeSapnForTwoOnDay.Split('_')[1].Split(',')[0];
                        string 第二个时间段结束时间= tmpInfo.TimeSapnForTwoOnDay.Split('_')[1].Split(',')[1];
                        //第一次生成以方案开始时间为准
                        if (nextTaskStartTime == tmpInfo.StartTime)
                        {
                            taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                              Convert.ToInt32(第一个时间段开始时间.Split(':')[0]), Convert.ToInt32(第一个时间段开始时间.Split(':')[1]), 0);
                            taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                                Convert.ToInt32(第一个时间段结束时间.Split(':')[0]), Convert.ToInt32(第一个时间段结束时间.Split(':')[1]), 0);
                        }
                        else
                        {
                            // Later calls tell which window is due from the time of day of the
                            // previous result. A start whose HH:mm equals the second window's end
                            // means the second window was just issued, so the first window of that
                            // day follows; any other time selects the second window. The
                            // comparison is on text, so the configured end must read exactly as
                            // HH:mm formats it, e.g. "18:00".
                            if (nextTaskStartTime.ToString("HH:mm") == 第二个时间段结束时间)
                            {
                                taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                                Convert.ToInt32(第一个时间段开始时间.Split(':')[0]), Convert.ToInt32(第一个时间段开始时间.Split(':')[1]), 0);
                                taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                                    Convert.ToInt32(第一个时间段结束时间.Split(':')[0]), Convert.ToInt32(第一个时间段结束时间.Split(':')[1]), 0);
                            }
                            else
                            {
                                taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                                 Convert.ToInt32(第二个时间段开始时间.Split(':')[0]), Convert.ToInt32(第二个时间段开始时间.Split(':')[1]), 0);
                                taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                                    Convert.ToInt32(第二个时间段结束时间.Split(':')[0]), Convert.ToInt32(第二个时间段结束时间.Split(':')[1]), 0);
                            }
                        }
                        
                        // Trace with "08:00,12:00_14:00,18:00": the first call yields 08:00–12:00
                        // and returns 12:00 the same day. That start yields 14:00–18:00 and,
                        // because 18:00 is the second end, returns 18:00 the next day. That start
                        // in turn yields the next day's 08:00–12:00.
                        nextTaskStartTime = taskEndTime.ToString("HH:mm") == 第二个时间段结束时间 ? taskEndTime.AddDays(1) : taskEndTime;
                    }
                }
                else if (cycleEnum == PlanCycleEnum.DayTime)
                {
                    //每日周期
                    DateTime startTime = nextTaskStartTime;
                    if (string.IsNullOrWhiteSpace(tmpInfo.TimeSapnForTwoOnDay))
                    {
                        taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 23, 59, 59);
                    }
                    else
                    {
                        // A single window is expected as "HH:mm,HH:mm". The end gets 59 seconds so
                        // its whole last minute is included, e.g. "08:00,17:30" gives
                        // 08:00:00–17:30:59.
                        string 时间段开始时间 = tmpInfo.TimeSapnForTwoOnDay.Split(',')[0];
                        string 时间段结束时间 = tmpInfo.TimeSapnForTwoOnDay.Split(',')[1];
                        taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                         Convert.ToInt32(时间段开始时间.Split(':')[0]), Convert.ToInt32(时间段开始时间.Split(':')[1]), 0);
                        taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                            Convert.ToInt32(时间段结束时间.Split(':')[0]), Convert.ToInt32(时间段结束时间.Split(':')[1]), 59);
                    }
                    // Stepping from the begin time keeps the next start on the following calendar
                    // day at the window's opening time.
                    nextTaskStartTime = taskBeginTime.AddDays(1);
                }
                else if (cycleEnum == PlanCycleEnum.WeekTime)
                {
                    //星期周期
                    DateTime startTime = nextTaskStartTime;
                    int beginWeekDay = 1;
                    int endWeekDay = 7;
                    // Weekdays come from StartWeekday, numbered Monday=1 to Sunday=7. A reversed
                    // range such as "5,1" is rejected, and the catch below logs the exception.
                    GetStartEndWeekDay(tmpInfo, out beginWeekDay, out endWeekDay);
                    if (endWeekDay < beginWeekDay)
                    {
                        throw new Exception("指定周期天数异常");
                    } 
                    //生成本周的时间
                    long nowWeekDay = Convert.ToInt32(startTime.DayOfWeek);
                    // DayOfWeek gives Sunday as 0; remapping it to 7 keeps Sunday at the end of a
                    // Monday-based week.
                    if (nowWeekDay == 0)
                    {
                        nowWeekDay = 7;
                    }
                    // Both ends are offsets from startTime within its Monday-to-Sunday week. With
                    // StartWeekday "1,5" and a Wednesday start (3), the period runs from Monday
                    // 00:00:00 to Friday 23:59:59 of that week. The next start is five days later:
                    // the following Monday at the same time of day.
                    taskBeginTime = startTime.AddDays(beginWeekDay - nowWeekDay);
                    taskBeginTime = new DateTime(taskBeginTime.Year, taskBeginTime.Month, taskBeginTime.Day, 0, 0, 0);
                    taskEndTime = startTime.AddDays(endWeekDay - nowWeekDay);
                    taskEndTime = new DateTime(taskEndTime.Year, taskEndTime.Month, taskEndTime.Day, 23, 59, 59);
                    nextTaskStartTime = startTime.AddDays(7 - nowWeekDay + 1);
                }
                else if (cycleEnum == PlanCycleEnum.MonthTime)
                {
                    //月周期
                    DateTime startTime = nextTaskStartTime;
                    if (!string.IsNullOrWhiteSpace(tmpInfo.StartWeek))
                    {
                        //指定开始明细在第几个星期的周期情况
                        int beginWeekNum = 1;
                        int endWeekNum = 4;
                        // StartWeek lists one week number or a "first,last" pair; any other count
                        // keeps the 1 to 4 default, which is taken as the whole month.
                        string[] weekNumArr = tmpInfo.StartWeek.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (weekNumArr.Length == 1)
                        {
                            beginWeekNum = Convert.ToInt32(weekNumArr[0]);
                            endWeekNum = beginWeekNum;
                        }
                        if (weekNumArr.Length == 2)
                        {
                            beginWeekNum = Convert.ToInt32(weekNumArr[0]);
                            endWeekNum = Convert.ToInt32(weekNumArr[1]);
                        }
                        int maxDay = 0;
                        if (beginWeekNum == 1 && endWeekNum == 4)
                        {
                            // Stepping to the first of the next month and back one day yields the
                            // month's last day, e.g. 29 in a leap-year February.
                            DateTime nextMonthFirstDay = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                            nextMonthFirstDay = nextMonthFirstDay.AddMonths(1);
                            nextMonthFirstDay = nextMonthFirstDay.AddDays(-1);
                            maxDay = nextMonthFirstDay.Day;
                            taskBeginTime = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                            taskEndTime = new DateTime(startTime.Year, startTime.Month, maxDay, 23, 59, 59);
                        }
                        else
                        {
                            //获取最小开始天数和最大结束天数
                            int beginWeekDay = 1;
                            int endWeekDay = 7;
                            GetStartEndWeekDay(tmpInfo, out beginWeekDay, out endWeekDay);
                            if (endWeekDay < beginWeekDay)
                            {
                                throw new Exception("指定周期天数异常");
                            }
                            //某月1号
                            DateTime starMonthFirstDay = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                            // Each week number is found by adding whole weeks to the first of the
                            // month, then shifted to the wanted weekday of that calendar week.
                            // With StartWeek "2,3", StartWeekday "1,5" and a month starting on a
                            // Wednesday, the 8th moves back to Monday the 6th and the 15th moves
                            // forward to Friday the 17th. With week number 1 the shift can land in
                            // the previous month.
                            taskBeginTime = starMonthFirstDay.AddDays((beginWeekNum - 1) * 7);
                            long nowWeekDay = Convert.ToInt32(taskBeginTime.DayOfWeek);
                            if (nowWeekDay == 0)
                            {
                                nowWeekDay = 7;
                            }
                            taskBeginTime = taskBeginTime.AddDays(beginWeekDay - nowWeekDay);
                            // The end is built from a 23:59:59 base, so the weekday shift keeps
                            // the end-of-day time.
                            starMonthFirstDay = new DateTime(startTime.Year, startTime.Month, 1, 23, 59, 59);
                            DateTime endTime = starMonthFirstDay.AddDays((endWeekNum - 1) * 7);
                            long nowWeekDay2 = Convert.ToInt32(endTime.DayOfWeek);
                            if (nowWeekDay2 == 0)
                            {
                                nowWeekDay2 = 7;
                            }
                            taskEndTime = endTime.AddDays(endWeekDay - nowWeekDay2);
                        }
                    }
                    else
                    {
                        //如果没有指定开始在第几个星期
                        //获取这个月的天数  taskEndTime
                        DateTime nextMonthFirstDay = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                        nextMonthFirstDay = nextMonthFirstDay.AddMonths(1);
                        nextMonthFirstDay = nextMonthFirstDay.AddDays(-1);
                        int maxDay = nextMonthFirstDay.Day;
                        taskBeginTime = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, startTime.Month, maxDay, 23, 59, 59);
                        // Time1 and Time2 only contribute their day of month; values at MinValue
                        // or in years up to 2000 count as unset and leave the whole month.
                        if (tmpInfo.Time1 != DateTime.MinValue && tmpInfo.Time2 != DateTime.MinValue && tmpInfo.Time1.Year > 2000 && tmpInfo.Time2.Year > 2000)
                        {
                            //每月几号
                            int d1 = tmpInfo.Time1.Day;
                            int d2 = tmpInfo.Time2.Day;
                            // Each day is applied only if it fits within this month. The end check
                            // uses the already narrowed begin, so Time1 day 5 and Time2 day 20
                            // give the 5th 00:00:00 to the 20th 23:59:59. A Time2 day earlier than
                            // the begin leaves the end at the month's last day.
                            if (d1 >= taskBeginTime.Day && d1 <= taskEndTime.Day)
                            {
                                taskBeginTime = new DateTime(startTime.Year, startTime.Month, d1, 0, 0, 0);
                            }
                            if (d2 <= taskEndTime.Day && d2 >= taskBeginTime.Day)
                            {
                                taskEndTime = new DateTime(startTime.Year, startTime.Month, d2, 23, 59, 59);
                            }
                        }

                    }
                    // Both month variants continue from the first of the following month, whatever
                    // days this period used.
                    nextTaskStartTime = nextTaskStartTime.AddMonths(1);
                    nextTaskStartTime = new DateTime(nextTaskStartTime.Year, nextTaskStartTime.Month, 1, 0, 0, 0);
                }
                else if (cycleEnum == PlanCycleEnum.HalfMonthTime)
                {
                    //半月周期
                    DateTime startTime = nextTaskStartTime;
                    // From day 16 on, the period is the second half ending on the month's last
                    // day, and the next start is the 1st of the next month. Days 1 to 15 form the
                    // first half, and the next start is the 16th.
                    if (startTime.Day > 15)
                    {
                        DateTime nextMonthFirstDay = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                        nextMonthFirstDay = nextMonthFirstDay.AddMonths(1);
                        nextMonthFirstDay = nextMonthFirstDay.AddDays(-1);
                        int maxDay = nextMonthFirstDay.Day;
                        taskBeginTime = new DateTime(startTime.Year, startTime.Month, 16, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, startTime.Month, maxDay, 23, 59, 59);
                        DateTime end = taskEndTime.AddDays(1);
                        nextTaskStartTime = new DateTime(end.Year, end.Month, 1, 0, 0, 0);
                    }
                    else
                    {
                        taskBeginTime = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, startTime.Month, 15, 23, 59, 59);
                        nextTaskStartTime = new DateTime(startTime.Year, startTime.Month, 16, 0, 0, 0);
                    }
                }
                else if (cycleEnum == PlanCycleEnum.QuarterTime)
                {
                    //季周期
                    DateTime startTime = nextTaskStartTime;
                    if (startTime.Month <= 3)
                    {
                        taskBeginTime = new DateTime(startTime.Year, 1, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, 3, 31, 23, 59, 59);
                    }
                    else if (startTime.Month <= 6)
                    {
                        taskBeginTime = new DateTime(startTime.Year, 4, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, 6, 30, 23, 59, 59);
                    }
                    else if (startTime.Month <= 9)
                    {
                        taskBeginTime = new DateTime(startTime.Year, 7, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, 9, 30, 23, 59, 59);
                    }
                    else
                    {
                        taskBeginTime = new DateTime(startTime.Year, 10, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, 12, 31, 23, 59, 59);
                    }
                    // Adding three months to the quarter's first day rolls October 1 over to
                    // January 1 of the next year.
                    nextTaskStartTime = taskBeginTime.AddMonths(3);
                }
                else if (cycleEnum == PlanCycleEnum.YearTime)
                {
                    //年周期
                    DateTime startTime = nextTaskStartTime;
                    taskBeginTime = new DateTime(startTime.Year, 1, 1, 0, 0, 0);
                    taskEndTime = new DateTime(startTime.Year, 12, 31, 23, 59, 59);
                    nextTaskStartTime = taskBeginTime.AddYears(1);
                }else if (cycleEnum == PlanCycleEnum.HalfYearTime) {
                    DateTime startTime = nextTaskStartTime;
                    if(startTime.Month > 6)
                    {
                        taskBeginTime = new DateTime(startTime.Year, 7, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, 12, 31, 23, 59, 59);
                    } else
                    {
                        taskBeginTime = new DateTime(startTime.Year, 1, 1, 0, 0, 0);
                        taskEndTime = new DateTime(startTime.Year, 6, 30, 23, 59, 59);
                    }
                    // Six months after January 1 is July 1, and six months after July 1 is January
                    // 1 of the next year.
                    nextTaskStartTime = taskBeginTime.AddMonths(6);
                }
                else if (cycleEnum == PlanCycleEnum.WeekTimes)
                {
                    //每周指定日
                    DateTime startTime = nextTaskStartTime;
                    //指定每周的哪天
                    string[] BeginWeekList = tmpInfo.StartWeekday.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    taskBeginTime = startTime;
                    // The search starts at startTime itself and moves one day at a time to the
                    // first listed weekday; list "2,4" and a Friday start reach the following
                    // Tuesday. Entries are compared as text, so they must be bare digits such as
                    // "2", and at least one must be between 1 and 7 for the search to stop.
                    while (!BeginWeekList.Contains(GetDayOfWeek(taskBeginTime).ToString()))
                    {
                        taskBeginTime = taskBeginTime.AddDays(1);
                    }
                    taskBeginTime = new DateTime(taskBeginTime.Year, taskBeginTime.Month, taskBeginTime.Day, 0, 0, 0);
                    taskEndTime = new DateTime(taskBeginTime.Year, taskBeginTime.Month, taskBeginTime.Day, 23, 59, 59);
                    nextTaskStartTime = taskBeginTime.AddDays(1);
                }
                else if (cycleEnum == PlanCycleEnum.SpaceDayTime)
                {
                    //每隔n天
                    DateTime startTime = nextTaskStartTime;
                    taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
                    taskEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 23, 59, 59);
                    // This is a one-day task, and the next start is CycleLen days after its begin;
                    // CycleLen 3 starting on the 10th gives tasks on the 10th, 13th, 16th and so
                    // on.
                    nextTaskStartTime = taskBeginTime.AddDays(planCycleInfo.CycleLen);
                }
                else if (cycleEnum == PlanCycleEnum.MultiDayTimes)
                {
                    //多天周期
                    DateTime startTime = nextTaskStartTime;
                    taskBeginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
                    // The task spans CycleLen consecutive days including the start day. CycleLen 3
                    // from the 10th covers the 10th 00:00:00 to the 12th 23:59:59, and the next
                    // start is the 13th at startTime's time of day.
                    DateTime endtime = startTime.AddDays(planCycleInfo.CycleLen - 1);
                    taskEndTime = new DateTime(endtime.Year, endtime.Month, endtime.Day, 23, 59, 59);
                    nextTaskStartTime = endtime.AddDays(1);
                }
                else if (cycleEnum == PlanCycleEnum.MonthTimeNew)
                {
                    int beginDay = 1;
                    if (!string.IsNullOrEmpty(tmpInfo.StartMonth))
                    {
                        // StartMonth holds a day of month, and the task is that single day in
                        // startTime's month. A day the month lacks, such as 31 in April, makes the
                        // DateTime constructor throw into the catch below.
                        beginDay = Convert.ToInt32(tmpInfo.StartMonth);
                    }
                    DateTime startTime = nextTaskStartTime;
                    taskBeginTime = new DateTime(startTime.Year, startTime.Month, beginDay, 0, 0, 0);
                    DateTime endTime = startTime;
                    taskEndTime = new DateTime(endTime.Year, endTime.Month, beginDay, 23, 59, 59);
                    nextTaskStartTime = endTime.AddMonths(1);
                }
                else if (cycleEnum == PlanCycleEnum.TwoYearTime)
                {
                    //两年周期
                    DateTime startTime = nextTaskStartTime;
                    taskBeginTime = new DateTime(startTime.Year, 1, 1, 0, 0, 0);
                    // The period covers startTime's year and the whole next year, and the next
                    // start is January 1 two years later.
                    taskEndTime = new DateTime(startTime.Year + 1, 12, 31, 23, 59, 59);
                    nextTaskStartTime = taskBeginTime.AddYears(2);
                }
                else if (cycleEnum == PlanCycleEnum.MonthTimeStartDay)
                {
                    int beginDay = 1;
                    if (!string.IsNullOrEmpty(tmpInfo.StartMonth))
                    {
                        beginDay = Convert.ToInt32(tmpInfo.StartMonth);
                    }
                    DateTime startTime = nextTaskStartTime;
                    taskBeginTime = new DateTime(startTime.Year, startTime.Month, beginDay, 0, 0, 0);
                    DateTime endTime = startTime;
                    DateTime date = Convert.ToDateTime(taskBeginTime);
                    date = date.AddMonths(1);

                    // The period runs from the configured day to one second before the same day a
                    // month later; StartMonth "10" gives the 10th 00:00:00 through the 9th of the
                    // next month 23:59:59.
                    taskEndTime = date.AddSeconds(-1);
                    nextTaskStartTime = endTime.AddMonths(1);
                }
                else if (cycleEnum == PlanCycleEnum.TwoMonthTimes)
                {
                    DateTime startTime = nextTaskStartTime;
                    DateTime nextMonthFirstDay = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                    nextMonthFirstDay = nextMonthFirstDay.AddMonths(2);
                    nextMonthFirstDay = nextMonthFirstDay.AddDays(-1);
                    int maxDay = nextMonthFirstDay.Day;
                    taskBeginTime = new DateTime(startTime.Year, startTime.Month, 1, 0, 0, 0);
                    DateTime date = taskBeginTime.AddMonths(2);
                    // The period covers two calendar months: from the first of startTime's month
                    // to one second before the first of the month two later, e.g. March 1 00:00:00
                    // to April 30 23:59:59.
                    taskEndTime = date.AddSeconds(-1);
                    DateTime endTime = startTime;
                    nextTaskStartTime = endTime.AddMonths(2);
                }
            }
            catch (Exception ex)
            {
                // Any parse or date failure is logged with the cycle type and the raw span text,
                // and DateTime.MaxValue is returned as the marker. The out values then hold
                // whatever was assigned before the failure.
                Logger.Append(DateTime.Now, "任务生成", "MapGISCitySvr_Patrol_Standard", 1, "err", "计算任务时间异常[" + cycleEnum.ToString() + "][TimeSapnForTwoOnDay:" + tmpInfo.TimeSapnForTwoOnDay + "]：" + ex.Message, "");
                return DateTime.MaxValue;
            }
            return nextTaskStartTime;
        }

        /// <summary>
        /// 获取任务开始天和结束天
        /// </summary>
        /// <param name="tmpInfo"></param>
        /// <param name="beginWeekDay"></param>
        /// <param name="endWeekDay"></param>
        public static void GetStartEndWeekDay(PlanInfoEx tmpInfo, out int beginWeekDay, out int endWeekDay)
        {
            // The defaults cover the full week from Monday to Sunday; they stay when StartWeekday
            // has no entry or more than two.
            beginWeekDay = 1;
            endWeekDay = 7;
            // A null StartWeekday throws here, and a non-numeric entry throws in Convert.ToInt32;
            // this method catches neither. One entry such as "3" makes a single-day range, and two
            // entries such as "1,5" give the begin and end.
            string[] weekDayArr = tmpInfo.StartWeekday.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (weekDayArr.Length == 1)
            {
                beginWeekDay = Convert.ToInt32(weekDayArr[0]);
                endWeekDay = Convert.ToInt32(weekDayArr[0]);
            }
            if (weekDayArr.Length == 2)
            {
                beginWeekDay = Convert.ToInt32(weekDayArr[0]);
                endWeekDay = Convert.ToInt32(weekDayArr[1]);
            }
        }

        /// <summary>
        /// Maps Sunday=0 from DayOfWeek to Monday=1 through Sunday=7, the scale the weekday
        /// settings use.
        /// </summary>
        public static int GetDayOfWeek(DateTime datetime)
        {
            int one = (int)datetime.DayOfWeek;
            if (one == 0)
            {
                one = 7;
            }
            return one;
        }

        /// <summary>
        /// 是否周末
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool IsWeekEndDay(DateTime dt)
        {
            // The result is true for numbers 1 and 7 on GetDayOfWeek's scale, that is Monday and
            // Sunday.
            int day = GetDayOfWeek(dt);
            if (day == 1 || day == 7)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 是否周末的最后一天
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool IsWeekLastDay(DateTime dt)
        {
            int day = GetDayOfWeek(dt);
            // Only Sunday, numbered 7, counts as the last day.
            return day == 7;
        }
        /// <summary>
        /// 是否为有效任务
        /// </summary>
        /// <param name="tmpInfo"></param>
        /// <param name="cycleEnum"></param>
        /// <param name="rtn"></param>
        /// <returns></returns>
        public static bool IsValidTask(PlanInfoEx tmpInfo, PlanCycleEnum cycleEnum, TaskInfoEx rtn)
        {
            DateTime beginTime = rtn.StartTime;
            DateTime endTime = rtn.EndTime;
            // A task is rejected when its range is empty or reversed, lies wholly outside the
            // plan's StartTime–EndTime, or has already ended by now.
            if (beginTime >= endTime)
            {
                return false;
            }
            if (endTime < tmpInfo.StartTime)
            {
                return false;
            }
            if (beginTime > tmpInfo.EndTime)
            {
                return false;
            }
            if (rtn.EndTime <= DateTime.Now)
            {
                return false;
            }

            // With WeekEndTask 0 the result is decided in this block, and the holiday check below
            // is never reached.
            if (tmpInfo.WeekEndTask == 0)
            {
                DateTime tmpDt = beginTime;
                //不生成周末任务时，时间段内需包含非周末的日期
                for (; tmpDt <= endTime;)
                {
                    // The date is advanced before each test, so the first date checked is one day
                    // after beginTime and the last can lie just past endTime. A Saturday
                    // 00:00:00–23:59:59 task tests only Sunday (7), finds it a weekend day and
                    // returns false. A Tuesday task tests Wednesday and returns true.
                    tmpDt = tmpDt.AddDays(1);
                    if (!IsWeekEndDay(tmpDt))
                    {
                        return true;
                    }
                }
                return false;
            }

            
            // Holiday screening is on only when the data-dictionary entry reads "是". A task whose
            // whole range falls on holidays according to Robot.AppUtil.IsAllHoliday is then
            // dropped.
            if ("是".Equals(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("节假日控制巡线任务生成")))
            {
                if (Robot.AppUtil.IsAllHoliday(beginTime, endTime))
                {
                    return false;//全部为节假日
                }
            }
            return true;
        }
    }
}
