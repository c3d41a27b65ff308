/*
 * Data contract linking a project number to a contract number with the contract price, serialized
 * in that order.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class ContractRelatedProject
    {
        [DataMemberAttribute(Order = 1)]
        public string projectnum { get; set; }
        [DataMemberAttribute(Order = 2)]
        public string contractnum { get; set; }
        [DataMemberAttribute(Order = 3)]
        public float contractprice { get; set; }
    }    
}
