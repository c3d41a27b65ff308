namespace CityServer.PelnoRio
{
    using System.Collections.Generic;

    /// <summary>
    /// One repairer's line of the repair statistics (CaseManageOper.GetMaintainOfDetailSpssInfo fills it):
    /// his department, his cases and how many of them were finished, and within 24 hours.
    /// </summary>
    public class StatisticsModel
    {
        public int 序号 { get; set; }
        public string 维修部门 { get; set; } = "";
        public string 维修人 { get; set; } = "";
        public List<string> caseNos { get; set; } = new List<string>();
        public int 已处理工单数 { get; set; }
        public int 维修工单总数 { get; set; }
        public string 工单处理率 { get; set; } = "";
        public int 二十四小时处理工单数 { get; set; }
        public string 处理及时率 { get; set; } = "";
    }
}
