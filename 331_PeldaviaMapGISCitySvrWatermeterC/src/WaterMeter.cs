using System;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 抄表计划实体类
    /// </summary>
    public class WaterMeter
    {
        ///<summary>
        ///ID
        ///</summary>
        public double ID { get; set; }

        ///<summary>
        ///计划ID
        ///</summary>
        public int PlanID { get; set; }

        ///<summary>
        ///X坐标
        ///</summary>
        public double XPos { get; set; }

        ///<summary>
        ///Y坐标
        ///</summary>
        public double YPos { get; set; }

        ///<summary>
        ///对方编号
        ///</summary>
        public string WaterSurpportNo { get; set; }

        ///<summary>
        ///用水类型
        ///</summary>
        public double? WaterWeight { get; set; }

        ///<summary>
        ///定额
        ///</summary>
        public double? StopNumber { get; set; }

        ///<summary>
        ///不抄表原因
        ///</summary>
        public string ExcpExplain { get; set; }

        ///<summary>
        ///原编号
        ///</summary>
        public string OriginalNo { get; set; }

        ///<summary>
        ///口径
        ///</summary>
        public string SerialNO { get; set; }

        ///<summary>
        ///位置
        ///</summary>
        public string WhereItis { get; set; }

        ///<summary>
        ///口径
        ///</summary>
        public double WMPipeRound { get; set; }

        ///<summary>
        ///水户名称
        ///</summary>
        public string WaterUsername { get; set; }

        ///<summary>
        ///表具编号
        ///</summary>
        public string WaterMeterMarker { get; set; }

        ///<summary>
        ///单价
        ///</summary>
        public double? Price { get; set; }

        /// <summary>
        /// 是否是迟到表
        /// </summary>
        public bool MeterIsDelayRead { get; set; }

        /// <summary>
        /// 迟到时间
        /// </summary>
        public DateTime? DelayTime { get; set; }

        /// <summary>
        /// 是否爆顶单户
        /// </summary>
        public bool? IsNoBill { get; set; }

        ///<summary>
        ///巡检员编号
        ///</summary>
        public int PatrolManID { get; set; }

        ///<summary>
        ///巡检员编码
        ///</summary>
        public string PatrolManCode { get; set; }

        ///<summary>
        ///巡检员姓名
        ///</summary>
        public string PatrolManName { get; set; }

        ///<summary>
        ///执行时间
        ///</summary>
        public DateTime? ExecuteTime { get; set; }

        ///<summary>
        ///抄表时间
        ///</summary>
        public DateTime? WaterMeterReadTime { get; set; }
    }
}
