/*
 * Data contract for one dictionary node: a numeric NODEID, a name and a value, and a string
 * PARENTID referring to another node.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class DataDict
    {
        [DataMemberAttribute(Order = 1)]
        public int NODEID { get; set; }
        [DataMemberAttribute(Order = 2)]
        public string NODENAME { get; set; }
        [DataMemberAttribute(Order = 3)]
        public string NODEVALUE { get; set; }  
        [DataMemberAttribute(Order = 4)]
        public string PARENTID { get; set; }
    }    
}
