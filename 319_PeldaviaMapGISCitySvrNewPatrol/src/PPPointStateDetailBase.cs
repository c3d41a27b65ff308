/*
 * Serializable per-cycle record for one point. It holds a task ID, the cycle's start and end
 * times, the patroller's ID and name, and arrival and feedback counts for the point and for the
 * whole cycle. PPPointStateDetail collects these records in PointDetails and repeats the same four
 * counters at task level.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    ///  巡查任务状态详情描述类
    /// </summary>
    [DataContract]
    public class PPPointStateDetailBase
    {
        /// <summary>
        ///  巡查任务状态详情描述类
        /// </summary>
        public PPPointStateDetailBase() 
        {
            // TaskID is a string here but an int in PPPoint and FBPoint, so matching records
            // across those types needs a conversion.
            TaskID = "";
            StartTime = "";
            EndTime = "";
            UserID = "";
            UserName = "";
            // The counters start at zero, and nothing here checks that ArriveNum stays at or below
            // ArriveSum or FeedbackNum at or below FeedbackSum.
            ArriveNum = 0;
            ArriveSum = 0;
            FeedbackNum = 0;
            FeedbackSum = 0;
        }


        /// <summary>
        /// 任务ID
        /// </summary>
        [DataMember(Order = 1)]
        public string TaskID { get; set; }

        /// <summary>
        ///  周期开始时间
        /// </summary>
        [DataMember(Order = 2)]
        public string StartTime { get; set; }

        /// <summary>
        /// 周期结束时间
        /// </summary>
        [DataMember(Order = 3)]
        public string EndTime { get; set; }

        /// <summary>
        /// 巡查人员对应的ID，一个点可能对应多个巡查人员
        /// </summary>
        [DataMember(Order = 4)]
        public string UserID { get; set; }

        /// <summary>
        /// 巡查用户名，与巡查人员ID对应
        /// </summary>
        [DataMember(Order = 5)]
        public string UserName { get; set; }

        /// <summary>
        /// 一个点在周期中的巡视次数
        /// </summary>
        [DataMember(Order = 6)]
        public int ArriveNum { get; set; }

        /// <summary>
        /// 对应周期中的巡视总次数
        /// </summary>
        [DataMember(Order = 7)]
        public int ArriveSum { get; set; }

        /// <summary>
        /// 一个点在周期中的反馈次数
        /// </summary>
        [DataMember(Order = 8)]
        public int FeedbackNum { get; set; }

        /// <summary>
        /// 对应周期中的反馈总次数
        /// </summary>
        [DataMember(Order = 9)]
        public int FeedbackSum { get; set; }
    }
}
