/*
 * Defines a serializable layer description that carries a name, a type and a list of Field
 * entries, written in that member order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// 创建图层后返回结果的实体对象
    /// </summary>
    [DataContract]
    public class Layer
    {
        /// <summary>
        /// 图层名称
        /// </summary>
        [DataMember(Order = 1)]
        public string layerName;
        /// <summary>
        /// 图层类型
        /// </summary>
        [DataMember(Order = 2)]
        public string layerType;
        /// <summary>
        /// 图层的字段列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<Field> fieldList;
        public Layer()
        {
            // Starts the field list empty so a newly built layer can take Field entries at once;
            // DataContractSerializer does not run this constructor when it deserializes.
            fieldList = new List<Field>();
        }
    }
}
