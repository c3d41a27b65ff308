/*
 * Recursive data contract for a tree of codes. Each node has an id, code, name, level, ecode and
 * city name as strings, and children holds the nested nodes.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class DataNode 
    {
        [DataMemberAttribute(Order = 1)]
        public string dataID{ get; set; }
        [DataMemberAttribute(Order = 2)]
        public string dataCode{ get; set; }
        [DataMemberAttribute(Order = 3)]
        public string dataName{ get; set; }
        [DataMemberAttribute(Order = 4)]
        public string level{ get; set; }
        [DataMemberAttribute(Order = 5)]
        public string ecode{ get; set; }
        [DataMemberAttribute(Order = 6)]
        public string cityName { get; set; }
        /// <summary>
        /// Order 8 still follows Order 6 despite the gap; children stays null unless a caller
        /// assigns a list.
        /// </summary>
        [DataMemberAttribute(Order = 8)]
        public List<DataNode> children{ get; set; }
    }
}
