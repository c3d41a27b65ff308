/*
 * Serializable response listing feedback options: a Status plus FBInfo, a list of FeedBackBase
 * items with description, value and type strings. A new instance holds a default Status and an
 * empty option list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 获取可选的反馈结果集
    /// </summary>
    [DataContract]
    public class GetFeedBackResult
    {
        /// <summary>
        /// 获取可选的反馈结果集
        /// </summary>
        public GetFeedBackResult() 
        {
            Say = new Status();
            FBInfo = new List<FeedBackBase>();
        }


        /// <summary>
        /// 状态描述
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 反馈选项
        /// </summary>
        [DataMember(Order = 2)]
        public List<FeedBackBase> FBInfo { get; set; }
    }
}
