namespace MapGISCitySvr_Patrol_Standard
{
    /// <summary>
    /// 调压器反馈信息
    /// </summary>
    public class RegulatorFeedbackInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int 序号 { get; set; }
        /// <summary>
        /// 巡线员
        /// </summary>
        public string 巡线员{ get; set; }
        /// <summary>
        /// GIS图层
        /// </summary>
        public string GIS图层 { get; set; }
        /// <summary>
        /// GIS编号
        /// </summary>
        public string GIS编号 { get; set; }
        /// <summary>
        /// 是否到位
        /// </summary>
        public string 是否到位 { get; set; }
        /// <summary>
        /// GIS坐标
        /// </summary>
        public string GIS坐标 { get; set; } 
        /// <summary>
        /// 反馈类型
        /// </summary>
        public string 反馈类型 { get; set; }
        /// <summary>
        /// 箱体是否完好
        /// </summary>
        public string 箱体是否完好 { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string 状态 { get; set; }
        /// <summary>
        /// 反馈距离
        /// </summary>
        public string 反馈距离 { get; set; }
        /// <summary>
        /// 反馈坐标
        /// </summary>
        public string 反馈坐标 { get; set; } 
        /// <summary>
        /// 调压器类型
        /// </summary>
        public string 调压器类型{ get; set; }
        /// <summary>
        /// 供气类型
        /// </summary>
        public string 供气类型{ get; set; }
        /// <summary>
        /// 调压器设备是否锈蚀
        /// </summary>
        public string 调压器设备是否锈蚀{ get; set; }
        /// <summary>
        /// 进口压力
        /// </summary>
        public string 进口压力 { get; set; }
        /// <summary>
        /// 过滤器压力表
        /// </summary>
        public string 过滤器压力表{ get; set; } 
        /// <summary>
        /// 过滤器排污时间
        /// </summary>
        public string 过滤器排污时间 { get; set; }
        /// <summary>
        /// 出口压力
        /// </summary>
        public string 出口压力{ get; set; } 
        /// <summary>
        /// 主辅路切换时间
        /// </summary>
        public string 主辅路切换时间{ get; set; } 
        /// <summary>
        /// 大修时间
        /// </summary>
        public string 大修时间{ get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string 备注 { get; set; }
    }
}
