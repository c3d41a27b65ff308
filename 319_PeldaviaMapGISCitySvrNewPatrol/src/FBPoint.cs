using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 反馈点位描述类
    /// </summary>
    [DataContract]
    public class FBPoint
    {
        /// <summary>
        /// 反馈点位描述类
        /// </summary>
        public FBPoint() 
        {
            // Zero is the starting task ID for a feedback point built in code.
            TaskID = 0;
            FBTime = "";
            // A new point starts at -1, matching the PPPoint default, so both classes report the
            // same state until it is set.
            PointState = -1;
            // This member is singular Point, while PPPoint uses Points; the names are part of the
            // wire contract and must not be aligned.
            Point = "";
        }


        /// <summary>
        /// 巡查任务ID
        /// </summary>
        [DataMember(Order = 1)]
        public int TaskID { get; set; }

        /// <summary>
        /// 巡查任务反馈时间
        /// </summary>
        [DataMember(Order = 2)]
        public string FBTime { get; set; }

        /// <summary>
        /// 巡查任务反馈状态
        /// </summary>
        [DataMember(Order = 3)]
        public int PointState { get; set; }

        /// <summary>
        /// 巡查点位集
        /// </summary>
        [DataMember(Order = 4)]
        public string Point { get; set; }
    }
}
