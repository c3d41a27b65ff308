/*
 * Plain data holders for staff shift schedules and water-user records, with no logic beyond
 * constructors. SchedulInfo keeps every schedule field as text, and SchedulInfoDetail inherits
 * those fields and adds DateTime counterparts. CurrentSchedules, ScheduleShift and
 * ScheduleShiftWithWaterSource form a chain where each type adds one more field to the one before.
 * The constructors set strings to empty, never null, but the list fields are left unset.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CityServer.ZalnoVio
{
    //水厂班次信息
    public class SchedulInfo
    {
        public string userId;     //员工编号
        public string userName;   //员工姓名
        public string company;     //公司
        public string department;  //部门
        public string position;   //人员职位
        public string Shift;      //班次
        public string dateFrom;   //开始时间
        public string dateTo;     //结束时间
        public string workDate;   //当前工作时间点
        /// <summary>
        /// Sets userId to the text "0" and every other field to empty, so no field starts null.
        /// </summary>
        public SchedulInfo()
        {
            userId = "0";
            userName = "";
            company = "";
            department = "";
            position = "";
            Shift = "";
            dateFrom = "";
            dateTo = "";
            workDate = "";
        }
        /// <summary>
        /// Copies each field, and since strings are immutable the copy can be changed without
        /// touching the source. A null argument throws NullReferenceException.
        /// </summary>
        public SchedulInfo(SchedulInfo scheduleInfo)
        {
            userId = scheduleInfo.userId;
            userName = scheduleInfo.userName;
            company = scheduleInfo.company;
            department = scheduleInfo.department;
            position = scheduleInfo.position;
            Shift = scheduleInfo.Shift;
            dateFrom = scheduleInfo.dateFrom;
            dateTo = scheduleInfo.dateTo;
            workDate = scheduleInfo.workDate;
        }
    }

    /// <summary>
    /// With no constructor of its own, the base default runs, so the strings start empty and the
    /// three DateTime fields start at DateTime.MinValue.
    /// </summary>
    public class SchedulInfoDetail : SchedulInfo
    {
        public DateTime fromDate;     //开始时间
        public DateTime toDate;       //结束时间
        public DateTime workingDate;  //当前工作时间点
    }

    //当前上班人员（含在岗与接下来要上班人员）
    public class CurrentSchedules
    {
        public SchedulInfo currentSchedulePerson;                //当前上班人员信息
        /// <summary>
        /// No constructor exists, so this list and nextSchedulePersons in the subclass stay null
        /// until a caller assigns them.
        /// </summary>
        public List<SchedulInfo> currentSchedulePersons;         //当前上班人员类表
    }

    //下一班班次信息
    public class ScheduleShift : CurrentSchedules
    {
        public List<SchedulInfo> nextSchedulePersons;            //下一班值班人员类表
    }

    //附加水源信息的值班信息
    public class ScheduleShiftWithWaterSource : ScheduleShift
    {
        public string waterSource;                             //供水水源信息
    }

    //用户类型或缴费类型信息
    public class UserTypeOrPayTypeInfo
    {
        public string userType;          //用户类型
        public string payType;           //缴费评率
        public UserTypeOrPayTypeInfo()
        {
            userType = "";
            payType = "";
        }
    }

    /// <summary>
    /// 用户的用水基本信息
    /// </summary>
    public class WaterUserInfo
    {
        public int UserID;
        public string UserName;
        public string WaterNature;
        public string UserState;
        public string PayType;
        public string Address;
        public string Contacts;
        public string LastZD;
        public string LastDate;
        public string UnitPrice;
        public string PhoneNumber;
        public string Caliber;
        public string WaterMeterManufacturer;
        public string WaterMeterType;
        public string IsHB;

        /// <summary>
        /// UserID starts at 0, and every text field, including price and phone number, starts
        /// empty.
        /// </summary>
        public WaterUserInfo()
        {
            UserID = 0;
            UserName = "";
            WaterNature = "";
            UserState = "";
            PayType = "";
            Address = "";
            Contacts = "";
            LastZD = "";
            LastDate = "";
            UnitPrice = "";
            PhoneNumber = "";
            Caliber="";
            WaterMeterManufacturer="";
            WaterMeterType="";
            IsHB = "";
        }
    }
}
