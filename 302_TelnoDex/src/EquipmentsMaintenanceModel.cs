/*
 * One row of a maintenance statistics table per enterprise, station, area and equipment type, with
 * counts as ints and the completion rate as text.
 */
namespace TelnoDex
{
    /// <summary>
    /// 设备养护记录统计
    /// </summary>
    public class EquipmentsMaintenanceModel
    {
        public string 企业 { get; set; }
        public string 站点 { get; set; }
        public string 片区 { get; set; }
        public string 设备类型 { get; set; }
        public int 任务总数 { get; set; }
        public int 已完成 { get; set; }
        public int 未完成 { get; set; }
        public string 完成率 { get; set; }
    }
}
