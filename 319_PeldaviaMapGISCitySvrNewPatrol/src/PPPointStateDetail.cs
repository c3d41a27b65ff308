/*
 * Serializable summary of one point across a patrol task. It holds a list of per-cycle
 * PPPointStateDetailBase records, arrival and feedback counts with their totals, the point's X and
 * Y as strings, and its equipment type and entity. The class only stores these values and does not
 * compute the totals from PointDetails, so whoever fills it must keep them consistent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查任务下点状态详情
    /// </summary>
    [DataContract]
    public class PPPointStateDetail
    {
        /// <summary>
        /// 巡查任务下点状态详情
        /// </summary>
        public PPPointStateDetail()
        {
            PointDetails = new List<PPPointStateDetailBase>();
            // All four counters start at zero, so a point that is never filled reports no arrivals
            // and no feedback.
            ArriveNum = 0;
            ArriveSum = 0;
            FeedbackNum = 0;
            FeedbackSum = 0;
            // The coordinates are strings, so callers must parse them before any numeric use.
            XPos = "";
            YPos = "";
            EType = "";
            EEntity = "";
        }


        /// <summary>
        /// 完成周期列表
        /// </summary>
        [DataMember(Order = 1)]
        public List<PPPointStateDetailBase> PointDetails { get; set; }

        /// <summary>
        /// 整个巡查任务下一个点的巡视次数
        /// </summary>
        [DataMember(Order = 2)]
        public int ArriveNum { get; set; }

        /// <summary>
        /// 所有周期中的巡视总次数
        /// </summary>
        [DataMember(Order = 3)]
        public int ArriveSum { get; set; }

        /// <summary>
        /// 整个巡查任务下一个点的反馈次数
        /// </summary>
        [DataMember(Order = 4)]
        public int FeedbackNum { get; set; }

        /// <summary>
        /// 所有周期中的反馈总次数
        /// </summary>
        [DataMember(Order = 5)]
        public int FeedbackSum { get; set; }

        /// <summary>
        /// 点位X坐标
        /// </summary>
        [DataMember(Order = 6)]
        public string XPos { get; set; }

        /// <summary>
        /// 点位Y坐标
        /// </summary>
        [DataMember(Order = 7)]
        public string YPos { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        [DataMember(Order = 8)]
        public string EType { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        [DataMember(Order = 9)]
        public string EEntity { get; set; }
    }
}
