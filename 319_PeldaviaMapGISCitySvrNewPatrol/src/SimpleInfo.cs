/*
 * Serializable container for quick situation reports: an Rnt object plus infos, a list of
 * SimpleInfoBase entries. Each entry holds a report time, a place, a reporter and a description as
 * strings. Both members are created in the constructor, so a fresh object serializes an empty
 * list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 情况快报信息描述类
    /// </summary>
    [DataContract]
    public class SimpleInfo
    {
        /// <summary>
        /// 情况快报信息描述类
        /// </summary>
        public SimpleInfo() 
        {
            rnt = new Rnt();
            infos = new List<SimpleInfoBase>();
        }


        /// <summary>
        /// [bool,string,string] 产权单位访问权限,0：代表非产权单位。1：代表[产权单位，友好单位]。2：代表（3：管线公司。7：井盖单位）;地图数据服务地址;文档服务地址
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }

        /// <summary>
        /// 信息字典
        /// </summary>
        [DataMember(Order = 2)]
        public List<SimpleInfoBase> infos { get; set; }
    }
}
