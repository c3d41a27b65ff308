/*
 * Carries one map feature for mobile clients: an int id, type, geometry and extent strings, and
 * the owning project's name and number.
 */
using System.Runtime.Serialization;
using System.Dynamic;

namespace RalveNia.DAL.Model
{
    /// <summary>
    /// 提供给移动端底图获取底图要素图形
    /// </summary>
    [DataContract]
    public class MobileProjectGeometry
    {
        /// <summary>
        /// id is an int, so it reads 0 when unset, while the five string members stay null unless
        /// assigned.
        /// </summary>
        [DataMember(Order = 1)]
        public int id { get; set; }
        [DataMember(Order = 2)]
        public string type { get; set; }
        [DataMember(Order = 3)]
        public string geometry { get; set; }
        [DataMember(Order = 4)]
        public string extent { get; set; }
        [DataMember(Order = 5)]
        public string projectName { get; set; }
        [DataMember(Order = 6)]
        public string projectNum { get; set; }
    }
}
