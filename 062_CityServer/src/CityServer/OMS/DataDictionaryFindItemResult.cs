/*
 * Result of a data dictionary item search: a count plus a list of items, each giving a node's id,
 * name, value and parent id, extending BaseResult.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// DataDictionaryFindItemResult 的摘要说明
    /// </summary>
    public class DataDictionaryFindItemResult:BaseResult
    {
        /// <summary>
        /// 个数
        /// </summary>
        public int totalProperty;
        /// <summary>
        /// 返回值集合
        /// </summary>
        public List<DataDictionaryFindItemItem> root;

        /// <summary>
        /// root starts empty, so it is never null; totalProperty is set separately and need not
        /// equal root.Count.
        /// </summary>
        public DataDictionaryFindItemResult()
        {
            this.root = new List<DataDictionaryFindItemItem>();
        }

    }

    /// <summary>
    /// 返回值
    /// </summary>
    public class DataDictionaryFindItemItem
    {
        /// <summary>
        /// 主键值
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
        /// 父ID值
        /// </summary>
        public string parentID;
    }
}
