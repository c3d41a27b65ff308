/*
 * Serializable response wrapper pairing a Status with one EventDetail in GetMe. The constructor
 * builds both, so a response that is never filled still serializes a default Status and an empty
 * EventDetail rather than nulls.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 获取事件详情返回结果
    /// </summary>
    [DataContract]
    public class GetEventDetailResult
    {
        /// <summary>
        /// 获取事件详情返回结果
        /// </summary>
        public GetEventDetailResult()
        {
            Say = new Status();
            GetMe = new EventDetail();
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 事件详情
        /// </summary>
        [DataMember(Order = 2)]
        public EventDetail GetMe { get; set; }
    }
}
