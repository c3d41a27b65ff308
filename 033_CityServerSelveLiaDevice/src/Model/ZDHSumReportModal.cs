namespace CityServer.SelveLia.Device.Model
{
    /// <summary>
    /// Totals for a summary report. There are integer counts per device kind, from desktops and
    /// servers to cameras and recorders, and separate fault counts for the main groups. Then come
    /// overall device, fault and repaired-fault totals. 完好率 and 修复率 are strings, so the rates are
    /// formatted before they are stored here. 故障年度统计 is also plain text rather than a structured
    /// value.
    /// </summary>
    public class ZDHSumReportModal
    {
        public int 其他 { get; set; }
        public int 台式机 { get; set; }
        public int 手提 { get; set; }
        public int 工控机 { get; set; }
        public int 云桌面 { get; set; }
        public int 服务器 { get; set; }
        public int 交换机 { get; set; }
        public int 路由器 { get; set; }
        public int 打印机 { get; set; }
        public int 高拍仪 { get; set; }
        public int UPS { get; set; }
        public int 投影仪 { get; set; }
        public int 红外 { get; set; }
        public int 计算机终端 { get; set; }
        public int 网络设备 { get; set; }
        public int 安防监控 { get; set; }
        public int 监控摄像头 { get; set; }
        public int 硬盘录像机 { get; set; }
        public int 计算机故障 { get; set; }
        public int 网络设备故障 { get; set; }
        public int 打印机故障 { get; set; }
        public int 高拍仪故障 { get; set; }
        public int UPS故障 { get; set; }
        public int 投影仪故障 { get; set; }
        public int 安防监控故障 { get; set; }
        public int 设备总计 { get; set; }
        public int 故障总计 { get; set; }
        public int 故障修复总计 { get; set; }
        public string 完好率 { get; set; }
        public string 修复率 { get; set; }
        public string 故障年度统计 { get; set; }
    }
}
