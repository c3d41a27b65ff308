/*
 * Serializable record for a construction area, carrying an Rnt object, a string-to-string info
 * dictionary and two string lists, TaskIDs and FBDates, emitted in DataMember order 1 to 4. The
 * constructor gives every member an empty instance, so an object built in code serializes empty
 * collections instead of nulls.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    ///  施工区域
    /// </summary>
    [DataContract]
    public class ConsAreaBase
    {
        /// <summary>
        ///  施工区域
        /// </summary>
        public ConsAreaBase() 
        {
            rnt = new Rnt();
            // Keys and values are free text, and nothing here fixes which keys appear.
            AreaInfo = new Dictionary<string, string>();
            TaskIDs = new List<string>();
            FBDates = new List<string>();
        }

        /// <summary>
        /// [bool,string,string] 产权单位访问权限,0：代表非产权单位。1：代表[产权单位，友好单位]。2：代表（3：管线公司。7：井盖单位）;地图数据服务地址;文档服务地址
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }

        /// <summary>
        ///  施工信息字典
        /// </summary>
        [DataMember(Order = 2)]
        public Dictionary<string, string> AreaInfo { get; set; }

        /// <summary>
        /// 存放巡捡任务ID的集合
        /// </summary>
        [DataMember(Order = 3)]
        public List<string> TaskIDs { get; set; }

        /// <summary>
        /// 存放巡检任务反馈日期的集合
        /// </summary>
        [DataMember(Order = 4)]
        public List<string> FBDates { get; set; }
    }
}
