/*
 * Serializable working-time schedule pairing an Rnt object with time, a list of WorkTimeBase
 * entries. Each entry holds an ID, start and end strings and a remark. Both members are created in
 * the constructor, so a fresh schedule has no entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 工作时间描述类
    /// </summary>
    [DataContract]
    public class WorkTime
    {
        /// <summary>
        /// 工作时间描述类
        /// </summary>
        public WorkTime()
        {
            rnt = new Rnt();
            time = new List<WorkTimeBase>();
        }


        /// <summary>
        /// [bool,string,string] 产权单位访问权限,0：代表非产权单位。1：代表[产权单位，友好单位]。2：代表（3：管线公司。7：井盖单位）;地图数据服务地址;文档服务地址
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }

        /// <summary>
        /// 工作时间列表
        /// </summary>
        [DataMember(Order = 2)]
        public List<WorkTimeBase> time { get; set; }
    }
}
