/*
 * Returns a list of table entries, each a text and a value string, inside a BaseResult; root is
 * created empty in the constructor, so it is never null.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// GetTableInfoListResult 的摘要说明
    /// </summary>
    public class GetTableInfoListResult:BaseResult
    {
        /// <summary>
        /// 表名集合
        /// </summary>
        public List<GetTableInfoItem> root;

        public GetTableInfoListResult()
        {
            this.root = new List<GetTableInfoItem>();
        }
    }

    /// <summary>
    /// GetTableInfoListResult 的摘要说明
    /// </summary>
    public class GetTableInfoItem
    {
        /// <summary>
        ///表名
        /// </summary>
        public string text;
        
        /// <summary>
        /// 表名
        /// </summary>
        public string value;
    }
}
