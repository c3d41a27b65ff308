/*
 * Serializable construction area description that pairs an Rnt object and a string info dictionary
 * with a list of TotalTaskBase task entries, in DataMember order 1 to 3. ConsAreaBase keeps task
 * IDs and feedback dates as plain strings, while this type nests whole task objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 施工区域描述类
    /// </summary>
    [DataContract]
    public class ConstructionAreaBase
    {
        /// <summary>
        /// [bool,string,string] 产权单位访问权限,0：代表非产权单位。1：代表[产权单位，友好单位]。2：代表（3：管线公司。7：井盖单位）;地图数据服务地址;文档服务地址
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }

        /// <summary>
        /// 施工信息字典
        /// </summary>
        [DataMember(Order = 2)]
        public Dictionary<string, string> AreaInfo { get; set; }

        /// <summary>
        /// 任务信息
        /// </summary>
        [DataMember(Order = 3)]
        public List<TotalTaskBase> TaskInfo { get; set; }

        /// <summary>
        /// 施工区域描述类
        /// </summary>
        public ConstructionAreaBase() 
        {
            rnt = new Rnt();
            AreaInfo = new Dictionary<string, string>();
            TaskInfo = new List<TotalTaskBase>();
        }

    }
}
