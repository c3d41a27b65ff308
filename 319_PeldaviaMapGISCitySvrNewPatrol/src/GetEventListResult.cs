/*
 * Serializable response wrapper pairing a Status with an EventList in GetMe. Both are created up
 * front, so an unfilled response serializes an empty table with no headers, widths or rows.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    ///  获取事件列表返回结果描述类
    /// </summary>
    [DataContract]
    public class GetEventListResult
    {
        /// <summary>
        ///  获取事件列表返回结果描述类
        /// </summary>
        public GetEventListResult() 
        {
            Say = new Status();
            GetMe = new EventList();
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 事件列表
        /// </summary>
        [DataMember(Order = 2)]
        public EventList GetMe { get; set; }
    }
}
