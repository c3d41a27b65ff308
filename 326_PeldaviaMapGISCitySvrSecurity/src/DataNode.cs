using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Security
{
    /// <summary>
    /// 数据节点实体
    /// </summary>
    [DataContract]
    public class DataNode
    {
        /// <summary>
        /// 数据id
        /// </summary>
        [DataMember(Order = 1)]
        public string dataID { get; set; }
        
        /// <summary>
        /// 数据编码
        /// </summary>
        [DataMember(Order = 2)]
        public string dataCode { get; set; }
        
        /// <summary>
        /// 数据名称
        /// </summary>
        [DataMember(Order = 3)]
        public string dataName { get; set; }
        
        /// <summary>
        /// 级别
        /// </summary>
        [DataMember(Order = 4)]
        public string level { get; set; }
        
        /// <summary>
        /// 20位ecode编码
        /// </summary>
        [DataMember(Order = 5)]
        public string ecode { get; set; }
        
        /// <summary>
        /// 城市名称
        /// </summary>
        [DataMember(Order = 6)]
        public string cityName { get; set; }

        /// <summary>
        /// 地图图斑信息
        /// </summary>
        [DataMember(Order = 7)]
        public MapInfo mapInfo{get;set;}

        /// <summary>
        /// 节点集合
        /// </summary>
        [DataMember(Order = 8)]
        public List<DataNode> children{ get;set; }
    }
}
