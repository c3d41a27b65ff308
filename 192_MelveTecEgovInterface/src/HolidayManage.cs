/*
 * Static working-calendar helpers that delegate to SysObjects.workDay. One tests whether a date is
 * a holiday; the other finds a working-day distance by measuring work hours between two dates and
 * converting them to work days.
 */
using System;
using MelveTec.WorkFlowDotNet.Entity;
namespace MelveTec.EgovInterface
{
    /// <summary>
    /// HolidayManage 的摘要说明
    /// </summary>
    public class HolidayManage
    {
        /// <summary>
        /// 是否是假日
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static bool IsHoliday(DateTime time)
        {
            return SysObjects.workDay.IsHoliday(time);
        }
        /// <summary>
        /// 两天间的工作日间距
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static int GetDaysOfTwoDate(DateTime start, DateTime end)
        {

            double returnHours = SysObjects.workDay.GetWorkHours(start, end);
            // The cast drops the fractional part, so 1.75 work days becomes 1.
            return (int)SysObjects.workDay.WorkHoursToWorkDays(returnHours);
        }
    }
}
