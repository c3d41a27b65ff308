/*
 * The current position of one patroller: ID, name, comma-joined coordinates and time of the fix.
 */
using System.Runtime.Serialization;

namespace PatrolInterface.Model
{
    [DataContract]
    public class RealtimeLocation
    {
        /// <summary>
        /// The attribute is placed above the comment but still applies to patrolId.
        /// </summary>
        [DataMember]
        //巡视员
        public string patrolId { get; set; }

        //姓名
        [DataMember]
        public string name { get; set; }

        //坐标
        [DataMember]
        public string pos { get; set; }

        //时间
        [DataMember]
        public string time { get; set; }

    }
}
