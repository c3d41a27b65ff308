/*
 * Holds a handheld device's result for a work order: the order and mission numbers, five stage
 * timestamps and an end remark.
 */
using System;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// PDA工单处理结果信息
    /// </summary>
    public class PDAResultInfo
    {
        public PDAResultInfo()
        {
            Customserviceid = "";
            Missionbh = "";
            // The five times default to DateTime.Now, each read separately, so they are close but
            // not necessarily equal, and no ordering between them is enforced.
            SubSendTime = DateTime.Now;
            PDAAcceptTime = System.DateTime.Now;
            ArrivedTime = System.DateTime.Now;
            FinishedTime = System.DateTime.Now;
            EndTime = System.DateTime.Now;
            EndRemark = "";
        }
        public string Customserviceid { get; set; }
        public string Missionbh { get; set; }
        public DateTime SubSendTime { get; set; }
        public DateTime PDAAcceptTime { get; set; }
        public DateTime ArrivedTime { get; set; }
        public DateTime FinishedTime { get; set; }
        public DateTime EndTime { get; set; }
        public string EndRemark { get; set; }
    }
}
