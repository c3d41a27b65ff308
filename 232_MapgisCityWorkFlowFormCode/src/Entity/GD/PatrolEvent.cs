using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    /// <summary>
    /// A patrol event reported from the field, with location, images and reporter.
    /// </summary>
    public class PatrolEvent
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 案件状态
        /// </summary>
        public String EventState { get; set; }
        /// <summary>
        /// 案件类型
        /// </summary>
        public String EventType { get; set; }
        /// <summary>
        /// 案件子类型
        /// </summary>
        public String EventClass { get; set; }
        /// <summary>
        /// 案件坐标
        /// </summary>
        public String Position { get; set; }
        /// <summary>
        /// 案件地址
        /// </summary>
        public String Address { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public String Description { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public String Images { get; set; }
        /// <summary>
        /// 上报人
        /// </summary>
        public int ReporterID { get; set; }
        /// <summary>
        /// 上报人姓名
        /// </summary>
        public String ReporterName { get; set; }
        /// <summary>
        /// 上报时间
        /// </summary>
        public String ReportTime { get; set; }
        /// <summary>
        /// 图层名称
        /// </summary>
        public String LayerName { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public String DeviceNo { get; set; }
    }
}
