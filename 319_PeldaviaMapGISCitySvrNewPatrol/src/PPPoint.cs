/*
 * Serializable patrol point linking an equipment type and entity string to a task ID, a feedback
 * time, a state code and a coordinate string.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查点位描述类
    /// </summary>
    [DataContract]
    public class PPPoint
    {
        /// <summary>
        /// 巡查点位描述类
        /// </summary>
        public PPPoint() 
        {
            EquipType = "";
            EquipEntity = "";
            // TaskID is an int here but a string in PPPointStateDetailBase, so joining the two
            // types needs a conversion.
            TaskID = 0;
            FBTime = "";
            // A new point starts at state -1, not 0, so an unfilled point reads as the -1 state
            // documented on PointState. FBPoint uses the same default.
            PointState = -1;
            Points = "";
        }


        /// <summary>
        /// 巡查点位设备类型
        /// </summary>
        [DataMember(Order = 1)]
        public string EquipType { get; set; }

        /// <summary>
        /// 巡查点位设备编号，设备实体图形的FID信息
        /// </summary>
        [DataMember(Order = 2)]
        public string EquipEntity { get; set; }

        /// <summary>
        /// 巡查任务ID
        /// </summary>
        [DataMember(Order = 3)]
        public int TaskID { get; set; }

        /// <summary>
        /// 巡查任务反馈时间
        /// </summary>
        [DataMember(Order = 4)]
        public string FBTime { get; set; }

        /// <summary>
        /// 巡查任务反馈状态，目前已有的，-1：代表未巡视但是超过时间依然未巡视，0 代表未巡视，1代表巡视，2代表漏巡，3代表反馈事件
        /// </summary>
        [DataMember(Order = 5)]
        public int PointState { get; set; }

        /// <summary>
        /// 巡查点位集，对设备而言是X,Y;对架空而言是格式化后的路线X,Y;经过的点位之间用分号分开
        /// </summary>
        [DataMember(Order = 6)]
        public string Points { get; set; }
    }
}
