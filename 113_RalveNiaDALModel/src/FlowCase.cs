/*
 * Data contract summarizing a case in a flow. It holds ids and names for the case, flow and
 * project, and the current active node with its undertake time and undertaker. It also carries the
 * previous and next undertakers and nodes, completion, and the done node. The Order values 1 to 16
 * are unique, so they fix the serialized sequence.
 */
using System.Runtime.Serialization;

using RalveNia.DAL.Model;

namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class FlowCase
    {
        [DataMemberAttribute(Order = 1)]
        public int id { get; set; }
        [DataMemberAttribute(Order = 2)]
        public string caseNum { get; set; }
        [DataMemberAttribute(Order = 3)]
        public string caseName { get; set; }
        [DataMemberAttribute(Order = 4)]
        public string flowName { get; set; }
        [DataMemberAttribute(Order = 5)]
        public int flowId { get; set; }
        [DataMemberAttribute(Order = 6)]
        public string activeName { get; set; }
        [DataMemberAttribute(Order = 7)]
        public string undertakeTime { get; set; }
        [DataMemberAttribute(Order = 8)]
        public string preTakeMan { get; set; }
        [DataMemberAttribute(Order = 9)]
        public string completion { get; set; }
        [DataMemberAttribute(Order = 10)]
        public string projectNum { get; set; }
        [DataMemberAttribute(Order = 11)]
        public string projectName { get; set; }
        [DataMemberAttribute(Order = 12)]
        public string nextTakeMan { get; set; }
        [DataMemberAttribute(Order = 13)]
        public string preActiveName { get; set; }
        [DataMemberAttribute(Order = 14)]
        public string nextActiveName { get; set; }
        [DataMemberAttribute(Order = 15)]
        public string doneNode { get; set; }
        /// <summary>
        /// New members should take Order 17 or higher so that the existing element sequence stays
        /// unchanged.
        /// </summary>
        [DataMemberAttribute(Order = 16)]
        public string undertakeMan { get; set; }
    }
}
