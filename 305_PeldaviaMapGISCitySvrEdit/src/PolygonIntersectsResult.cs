using System.Runtime.Serialization;


namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// 输入面存在拓扑问题的面检查
    /// </summary>
    [DataContract]
    public class PolygonIntersectsResult
    {
        /// <summary>
        /// 检查是否成功， 成功为true, 失败为false
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;
        /// <summary>
        /// 成功或失败的message信息
        /// </summary>
        [DataMember(Order = 2)]
        public string msg;
        /// <summary>
        /// 输入面是否拓扑关系
        /// </summary>
        [DataMember(Order = 3)]
        public string isIntersect;
    }
}
