/*
 * Response contract for the search-configuration call. It carries a success flag, a message, the
 * matched layer ID and a list of ConfQueryInfo entries, written in that order because of the
 * DataMember Order values.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Conf
{
    /// <summary>
    /// 调用标准搜索界面的配置文件返回的类型类
    /// </summary>
    [DataContract]
    public class ReturnConfOfWaterOrTip
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReturnConfOfWaterOrTip()
        {
            // The list starts empty, so a new response serializes an empty array. Success stays
            // false, and Message and LayerId stay null, until they are assigned.
            this.QueryList = new List<ConfQueryInfo>();
        }
        /// <summary>
        /// 定位是否成功
        /// </summary>
        [DataMember(Order = 0)]
        public bool Success
        {
            get;
            set;
        }
        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 1)]
        public string Message
        {
            get;
            set;
        }
        /// <summary>
        /// 匹配的图层ID
        /// </summary>
        [DataMember(Order = 2)]
        public string LayerId
        {
            get;
            set;
        }
        /// <summary>
        /// Query搜索参数设置
        /// </summary>
        [DataMember(Order = 3)]
        public List<ConfQueryInfo> QueryList
        {
            get;
            set;
        }
    }
}
