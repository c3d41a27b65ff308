/*
 * Returns dictionary entries as text/value pairs with a count, extending BaseResult.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// DataDictionaryGetOrderResult 的摘要说明
    /// </summary>
    public class DataDictionaryGetOrderResult:BaseResult
    {
        /// <summary>
        /// 数据字典中项的个数
        /// </summary>
        public int totalProperty;
        /// <summary>
        /// root starts as an empty list, so callers can add items without a null check;
        /// totalProperty is set independently of it.
        /// </summary>
        public List<DataDictionaryGetOrderResultItem> root = new List<DataDictionaryGetOrderResultItem>();

        public DataDictionaryGetOrderResult()
        {
            this.root = new List<DataDictionaryGetOrderResultItem>();
        }

    }

    /// <summary>
    /// 数据字典的具体项
    /// </summary>
    public class DataDictionaryGetOrderResultItem
    {
        /// <summary>
        /// 项的显示标识
        /// </summary>
        public string text;

        /// <summary>
        /// 项的值
        /// </summary>
        public string value;
    }
}
