using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// 养护记录/设备育化
    /// 养护点表，用于期限计算，生成养护计划。对应前前置服务中间层备份数据库中的data_equipment_cm表
    /// </summary>
    public class EquipmentSchedule
    {
        /// <summary>
        /// ID is a string that starts as "0", not "". Code that tests for "no ID" has to check for
        /// "0".
        /// </summary>
        public EquipmentSchedule()
        {
            ID = "0";
            EquipmentCode = "";
            EquipmentName = "";
            // Per its doc comment, Cycle is text in forms like "每年1次" or "每天2次", and it has to be
            // parsed before it can be used to compute due dates.
            Cycle = "";
            Operater = "";
            MakePlanTime = "";
            PlanOperateTime = "";
            LastOperateTime = "";
            MapPosition = "";
            BelongArea = "";
            Station = "";
            // WebRow starts as an empty list. BelongArea and Station hold comma-separated lists
            // when they are not empty.
            WebRow = new List<TableColumn>();
        }

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipmentCode { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipmentName { get; set; }
        /// <summary>
        /// 养护周期，格式：每年1次		（1月）			          （1天两次）
        /// 单位分别是： 每年0次;  每月0次; 每周0次;  每天0次
        /// </summary>
        public string Cycle { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operater { get; set; }
        /// <summary>
        /// 制作计划时间
        /// </summary>
        public string MakePlanTime { get; set; }
        /// <summary>
        /// 计划操作时间
        /// </summary>
        public string PlanOperateTime { get; set; }
        /// <summary>
        /// 最近执行时间
        /// </summary>
        public string LastOperateTime { get; set; }
        /// <summary>
        /// 在地图上的位置
        /// </summary>
        public string MapPosition { get; set; }
        /// <summary>
        /// 类：1：地区；不为空时，以,分隔
        /// </summary>
        public string BelongArea { get; set; }
        /// <summary>
        /// 类：2：站点；不为空时，以,分隔
        /// </summary>
        public string Station { get; set; }
        /// <summary>
        /// 类：设备点的属性表
        /// </summary>
        public List<TableColumn> WebRow { get; set; }
    }
}
