/*
 * Serializable result pairing a Status object with a list of event source names as strings. Both
 * members are created in the constructor, so a fresh instance carries a default Status and an
 * empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 事件来源描述类
    /// </summary>
    [DataContract]
    public class EventSource
    {
        /// <summary>
        /// 事件来源描述类
        /// </summary>
        public EventSource()
        {
            Say = new Status();
            ESource = new List<string>();
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 事件来源种类
        /// </summary>
        [DataMember(Order = 2)]
        public List<string> ESource { get; set; }
    }
}
