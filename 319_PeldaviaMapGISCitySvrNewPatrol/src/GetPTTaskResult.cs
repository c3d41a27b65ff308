/*
 * Serializable response wrapper pairing a Status with a GetPTTaskData payload in GetMe. Both are
 * built in the constructor, so an unfilled response serializes a default Status and four empty
 * lists.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 根据时间获取历史方案返回结果集
    /// </summary>
    [DataContract]
    public class GetPTTaskResult
    {
        /// <summary>
        /// 根据时间获取历史方案返回结果集
        /// </summary>
        public GetPTTaskResult()
        {
            Say = new Status();
            GetMe = new GetPTTaskData();
        }


        /// <summary>
        /// 状态对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 数据结果集
        /// </summary>
        [DataMember(Order = 2)]
        public GetPTTaskData GetMe { get; set; }
    }
}
