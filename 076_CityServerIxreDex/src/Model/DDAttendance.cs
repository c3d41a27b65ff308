/*
 * Declares two attendance records: AttendanceModal for single clock entries and MonthAttendance
 * for one person's month. Every value is a string except workDay, which is a double, and the two
 * lists, which have no initializer and stay null until set.
 */
using System.Collections.Generic;

namespace CityServer.IxreDex.Model
{
    public class AttendanceModal
    {
        public string ID;
        //人员userid
        public string userId;
        //人员姓名
        public string userName;
        //人员分组
        public string groupName;
        //考勤日期
        public string kqdate;
        //考勤时间
        public string kqTime;
        //打卡时间
        public string ClockTime;
        //考勤结果
        public string kqResult;
        //打卡地点
        public string kqAddress;
        //打卡设备
        public string ClockEquipment;
        //项目名称
        public string ProjectName;
        public string jobTitle;
        //上班打卡时间
        public string checkInTime;
        //下班打卡时间
        public string checkOutTime;

    }

    public class MonthAttendance
    {
        public string userName;
        public string ProjectName;
        public string jobTitle;
        public string kqAddress;
        public string AttendanceDay;
        public List<string> ClockTime;
        public List<string> ClockDay;
        /// <summary>
        /// A double, so a fractional day count such as 0.5 can be held, unlike the string
        /// AttendanceDay.
        /// </summary>
        public double workDay;
    }
}
