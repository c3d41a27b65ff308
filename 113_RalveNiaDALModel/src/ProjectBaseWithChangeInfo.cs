/*
 * Data contract summarizing a project with its changes. It holds the id, number, name, case
 * number, address and employer, then the total change amount and rate and maxChangeId.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class ProjectBaseWithChangeInfo
    {
        [DataMemberAttribute(Order = 1)]
        public int id { get; set; }
        [DataMemberAttribute(Order = 2)]
        public string projectNum { get; set; }
        [DataMemberAttribute(Order = 3)]
        public string projectName { get; set; }
        [DataMemberAttribute(Order = 4)]
        public string caseNum { get; set; }
        [DataMemberAttribute(Order = 5)]
        public string projectAddress { get; set; }
        [DataMemberAttribute(Order = 6)]
        public string employer { get; set; }

        /// <summary>
        /// Amount and rate are floats, so large totals round to about seven significant digits.
        /// </summary>
        [DataMemberAttribute(Order = 7)]
        public float totalChangeAmount { get; set; }
        [DataMemberAttribute(Order = 8)]
        public float totalChangeRate { get; set; }
        [DataMemberAttribute(Order = 9)]
        public int maxChangeId { get; set; }    
    }
}
