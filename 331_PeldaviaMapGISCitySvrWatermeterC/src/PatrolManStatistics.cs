using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 巡检人员统计实体类
    /// </summary>
    [DataContract]
    public class PatrolManStatistics
    {
        /// <summary>
        /// 巡检人员编号
        /// </summary>
        [DataMember]
        public string PATROLMANID { get; set; }

        /// <summary>
        /// 巡检人员姓名
        /// </summary>
        [DataMember]
        public string PATROLMANNAME { get; set; }

        /// <summary>
        /// 反馈结果：抄表数
        /// </summary>
        [DataMember]
        public string NORMALPOINTCOUNT { get; set; }


        /// <summary>
        /// 反馈结果：漏抄数
        /// </summary>
        [DataMember]
        public string UNNORMALPOINTCOUNT { get; set; }

        /// <summary>
        /// 报表：电动车及施工事件统计数
        /// </summary>
        [DataMember]
        public string REPORTEVENTCOUNT { get; set; }

        /// <summary>
        /// 电动车及施工事件统计明细
        /// </summary>
        [DataMember]
        public string ERRORCOUNT { get; set; }

        /// <summary>
        /// 轨迹统计
        /// </summary>
        [DataMember]
        public string TRACEDISTANCE { get; set; }


        /// <summary>
        /// 统计设备数
        /// </summary>
        [DataMember]
        public string EQUIPMENTCOUNT { get; set; }
        
    }
}
