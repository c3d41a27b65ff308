/*
 * Recursive data contract for a menu tree: id, name, icon, url and indexOrder strings, with
 * children holding nested menus. The gaps in the Order values do not change the sequence.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class MenuNode 
    {
        [DataMemberAttribute(Order = 1)]
        public string menuID{ get; set; }
        [DataMemberAttribute(Order = 2)]
        public string menuName{ get; set; }
        [DataMemberAttribute(Order = 4)]
        public string icon{ get; set; }
        [DataMemberAttribute(Order = 9)]
        public string url { get; set; }
        [DataMemberAttribute(Order = 13)]
        public string indexOrder { get; set; }
        [DataMemberAttribute(Order = 14)]
        public List<MenuNode> children { get; set; }
    }
}
