/*
 * Records a project's first acceptance as a data contract with one int id and thirty-one strings
 * at Order 1 to 31. The list ends with the project number and the four shared workflow fields.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectFirstAcceptanceInfo
    {
        /// <summary>
        /// id has no Order, so DataContractSerializer writes it before every ordered member. Giving
        /// it an Order would move it within the element sequence.
        /// </summary>
        [DataMember]
        public int id { get; set; }
        /// <summary>
        /// Order fixes the element sequence, and DataContractSerializer reads elements in that
        /// sequence. Renumbering or inserting members therefore breaks exchange with payloads
        /// already written.
        /// </summary>
        [DataMember(Order = 1)]
        public string ggfx { get; set; }
        [DataMember(Order = 2)]
        public string gdms { get; set; }
        [DataMember(Order = 3)]
        public string wgpz { get; set; }
        [DataMember(Order = 4)]
        public string gzk { get; set; }
        [DataMember(Order = 5)]
        public string wgkd { get; set; }
        [DataMember(Order = 6)]
        public string pgzl { get; set; }
        [DataMember(Order = 7)]
        public string pgpz { get; set; }
        [DataMember(Order = 8)]
        public string jkzl { get; set; }
        [DataMember(Order = 9)]
        public string cktz { get; set; }
        [DataMember(Order = 10)]
        public string pggd { get; set; }
        [DataMember(Order = 11)]
        public string yhqk { get; set; }
        [DataMember(Order = 12)]
        public string gdwg { get; set; }
        [DataMember(Order = 13)]
        public string wg { get; set; }
        [DataMember(Order = 14)]
        public string gdjz { get; set; }
        [DataMember(Order = 15)]
        public string pjaz { get; set; }
        [DataMember(Order = 16)]
        public string htqk { get; set; }
        [DataMember(Order = 17)]
        public string zm { get; set; }
        [DataMember(Order = 18)]
        public string st { get; set; }
        [DataMember(Order = 19)]
        public string xflt { get; set; }
        [DataMember(Order = 20)]
        public string xdqx { get; set; }
        [DataMember(Order = 21)]
        public string jgt { get; set; }
        [DataMember(Order = 22)]
        public string zlpj { get; set; }
        [DataMember(Order = 23)]
        public string sy1rq { get; set; }
        [DataMember(Order = 24)]
        public string sy1zlqk { get; set; }
        /// <summary>
        /// recordDate is kept as a string, so date comparisons need parsing by the caller.
        /// </summary>
        [DataMember(Order = 25)]
        public string recordDate { get; set; }
        [DataMember(Order = 26)]
        public string ps { get; set; }
        /// <summary>
        /// projectNum sits at Order 27, so it follows every member above it in serialized output.
        /// </summary>
        [DataMember(Order = 27)]
        public string projectNum { get; set; }
        [DataMember(Order = 28)]
        public string underTakeMans { get; set; }
        [DataMember(Order = 29)]
        public string operaMsg { get; set; }
        [DataMember(Order = 30)]
        public string currentTache { get; set; }
        [DataMember(Order = 31)]
        public string caseNum { get; set; }
    }
}
