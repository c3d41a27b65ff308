/*
 * Describes a logged-in user as returned by the login endpoints, using plain read-write properties
 * with no DataContract attributes. The parameterless constructor leaves every property at its
 * default (0, false or null, including the regions list), while the UserInfo constructor copies a
 * subset of fields.
 */
using System.Collections.Generic;



using MelveTec.WebSysModule;



namespace SyraTix.Entity
{
    public class UserBean
    {
        public UserBean()
        {
        }
        /// <summary>
        /// 用户标识
        /// </summary>
        public int UserID { set; get; }
        /// <summary>
        /// 巡查计划ID
        /// </summary>
        public int PatrolPlanID { set; get; }
        /// <summary>
        /// 用户角色
        /// </summary>
        public string Role { set; get; }
        /// <summary>
        /// 用户角色完整路径
        /// </summary>
        public string FullRole { set; get; }
        /// <summary>
        /// 科室
        /// </summary>
        public string Department { set; get; }
        /// <summary>
        /// 级别
        /// </summary>
        public int GroupCode { set; get; }
        /// <summary>
        /// 是否为管理员
        /// </summary>
        public bool IsAdmin { set; get; }
        /// <summary>
        /// 是否联机
        /// </summary>
        public bool IsOnline { set; get; }
        /// <summary>
        /// 登录次数
        /// </summary>
        public int LoginCount { set; get; }
        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { set; get; }
        /// <summary>
        /// 登录时间
        /// </summary>
        public string LoginTime { set; get; }
        /// <summary>
        /// 登录设备MAC地址
        /// </summary>
        public string MAC_Address { set; get; }
        /// <summary>
        /// 真实姓名
        /// </summary>
        public string TrueName { set; get; }
        /// <summary>
        /// 用户头像
        /// </summary>
        public string Icon { set; get; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string TelPhone { set; get; }
        /// <summary>
        /// 修改过密码的最近一次时间
        /// </summary>
        public string LastPwdModifyTime { set; get; }

        /// <summary>
        /// Neither constructor sets Token, so it stays null until assigned.
        /// </summary>
        public string Token { set; get; }

        /// <summary>
        /// 用户在登录时获取的权限信息
        /// </summary>
        public List<RegionPower> regions { set; get; }

        /// <summary>
        /// Copies only eight fields from UserInfo; UserID, PatrolPlanID, Role, FullRole,
        /// Department, Icon, TelPhone, LastPwdModifyTime, Token and regions keep their defaults, so
        /// callers must fill those separately. A null user throws NullReferenceException at the
        /// first read.
        /// </summary>
        public UserBean(UserInfo user)
        {
            GroupCode = user.GroupCode;
            IsAdmin = user.IsAdmin;
            IsOnline = user.IsOnline;
            LoginCount = user.LoginCount;
            LoginName = user.LoginName;
            // The pattern fixes the text form regardless of culture, and HH is a 24-hour clock, so
            // a time of 9:05:07 pm is written as 21:05:07 after the date part.
            LoginTime = user.LoginTime.ToString("yyyy-MM-dd HH:mm:ss");
            MAC_Address = user.MAC_Address;
            TrueName = user.TrueName;
        }
    }
}
