using System;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 抄表反馈表
    /// </summary>
    public class WMFeedBack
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
        /// 站点号
        /// </summary>
        public string WaterSurpportNo { get; set; }

        /// <summary>
        /// 水表读数
        /// </summary>
        public double WMValue { get; set; }

        /// <summary>
        /// 抄表时间
        /// </summary>
        public DateTime? ReadTime { get; set; }

        /// <summary>
        /// 估读表
        /// </summary>
        public double? ApproximateValue { get; set; }

        /// <summary>
        /// 用水量
        /// </summary>
        public double? WaterWeight { get; set; }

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
