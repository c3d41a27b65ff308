using System;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 抄表异常表
    /// </summary>
    public class WaterMeterException
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 抄表计划ID
        /// </summary>
        public int ExecuteID { get; set; }


        /// <summary>
        /// 水表编号
        /// </summary>
        public string SupportNo { get; set; }

        /// <summary>
        /// 检查时间
        /// </summary>
        public DateTime? ReportTime { get; set; }

        /// <summary>
        /// 异常描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public byte[] Images { get; set; }

        /// <summary>
        /// 图片路径集合
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
