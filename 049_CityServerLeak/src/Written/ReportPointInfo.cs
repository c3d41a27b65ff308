namespace CityServer.Leak.Model
{
    /// <summary>
    /// A leak reported on a leak detection task (a row of CIV_LEAK_REPORT), as CaseManageOper.reportPoint fills it.
    /// Written from its caller.
    /// </summary>
    public class ReportPointInfo
    {
        public int ID { get; set; }
        public string 检漏任务编号 { get; set; }
        public string 上报站点 { get; set; }
        public string 上报人名称 { get; set; }
        public string 上报人部门 { get; set; }
        public string 上报时间 { get; set; }
        public string 现场图片 { get; set; }
        public string 现场录音 { get; set; }
        public string 单位 { get; set; }
        public string 检漏单位 { get; set; }
        public string 漏水地址 { get; set; }
        public string 漏水区域 { get; set; }
        public string 报漏形式 { get; set; }
        public string 定点编号 { get; set; }
        public string 定点图 { get; set; }
        public string 故障类别 { get; set; }
        public string 现场情况说明 { get; set; }
        public string Position { get; set; }
    }
}
