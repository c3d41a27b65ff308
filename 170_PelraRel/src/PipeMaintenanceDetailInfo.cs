/*
 * Holds one pipe repair record: station, event and order numbers, event details, repairer and
 * arrival time as strings, then the replaced material, diameters, pipe length and fitting counts.
 */
using System;

namespace PelraRel
{
    public class PipeMaintenanceDetailInfo
    {
        public string 处理站点;
        public string 事件编号;
        public string 工单编号;
        public string 事件类型;
        public string 事件内容;
        public string 事件地址;
        public string 事件来源;
        public string 维修人部门;
        public string 维修人员;
        public string 到场时间;
        public string 换管材料;
        public Int32 换管口径;
        public double 换管长度;
        public Int32 换哈夫节口径;
        public Int32 换哈夫节个数;
        public Int32 换快速接头口径;
        public Int32 换快速接头个数;
    }
}
