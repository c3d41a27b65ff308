using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
    /// <summary>
    /// 数据节点信息
    /// </summary>
    [DataContract]
    public class DataNode
    {
        /// <summary>
        /// 数据ID
        /// </summary>
        [DataMember(Order = 1)]
        public string dataID { get; set; }
        /// <summary>
        /// 数据编码（区划代码）
        /// </summary>
        [DataMember(Order = 2)]
        public string dataCode { get; set; }
        /// <summary>
        /// 数据名称
        /// </summary>
        [DataMember(Order = 3)]
        public string dataName { get; set; }
        /// <summary>
        /// 数据层级
        /// </summary>
        [DataMember(Order = 4)]
        public string level { get; set; }
        /// <summary>
        /// 数据企业末尾的编码
        /// </summary>
        [DataMember(Order = 5)]
        public string ecode { get; set; }

        /// <summary>
        /// 市的名称
        /// </summary>
        [DataMember(Order = 6)]
        public string cityName { get; set; }
        
        
        /// <summary>
        /// 数据子节点
        /// </summary>
        [DataMember(Order = 8)]
        public List<DataNode> children { get; set; }

    }
}
