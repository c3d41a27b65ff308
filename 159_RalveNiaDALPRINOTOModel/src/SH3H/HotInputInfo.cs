/*
 * Input record for entering a work order: who reported it, where, contact phone, type and content,
 * plus the leak and dispatch times.
 */
using System;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 热力工单录入对象
    /// </summary>
    public class HotInputInfo
    {
        public HotInputInfo()
        {
            Customserviceid = "";
            Reportpeople = "";
            Happenaddr = "";
            Tel = "";
            Reporttype = "";
            Reportcontent = "";
            // LeakTime and Sendtime both default to the creation time, so an unset time reads as
            // the moment the object was built, not DateTime.MinValue.
            LeakTime = DateTime.Now;
            Sendpeople = "";
            Sendtime = DateTime.Now;
        }

        //报修编号
        public string Customserviceid { get; set; }
        //报修人姓名
        public string Reportpeople { get; set; }
        //报修地点
        public string Happenaddr { get; set; }
        //联系电话
        public string Tel { get; set; }
        //报修类型
        public string Reporttype { get; set; }
        //报修内容
        public string Reportcontent { get; set; }
        //泄漏时间
        public DateTime LeakTime { get; set; }
        //派单人
        public string Sendpeople { get; set; }
        //派单时间
        public DateTime Sendtime { get; set; }
    }
}
