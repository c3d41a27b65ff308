/*
 * One data dictionary row held as plain strings: level, node id, name, value, parent id and order,
 * with numbers kept as text too.
 */
namespace CityServer.OMS
{
    /// <summary>
    /// DataDictionaryGetListIItem 的摘要说明
    /// </summary>
    public class DataDictionaryGetListItem
    {
        /// <summary>
        /// ID0 shares its name with the ID0 column read from SYSDATADICTIONARY.
        /// </summary>
        public string ID0;
        /// <summary>
        /// 等级
        /// </summary>
        public string nodeLevel;
        /// <summary>
        /// 节点ID
        /// </summary>
        public string nodeID;
        /// <summary>
        /// 节点名称
        /// </summary>
        public string nodeName;
        /// <summary>
        /// 节点值
        /// </summary>
        public string nodeValue;
        /// <summary>
        /// 父节点ID
        /// </summary>
        public string parentID;
        /// <summary>
        /// 序号
        /// </summary>
        public string orderID;
    }
}
