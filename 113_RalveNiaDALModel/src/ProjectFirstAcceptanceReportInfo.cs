/*
 * Holds a project's first-acceptance report as a data contract. It starts with an unordered id and
 * nine report fields, then the project number and shared workflow fields. Project name, address,
 * spec, length, construction unit details and dates follow.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectFirstAcceptanceReportInfo
    {
        /// <summary>
        /// As in ProjectFirstAcceptanceInfo, id has no Order and is written ahead of every ordered
        /// member.
        /// </summary>
        [DataMember]
        public int id { get; set; }
        [DataMember(Order = 1)]
        public string workOverDate { get; set; }
        [DataMember(Order = 2)]
        public string fmqbzt { get; set; }
        [DataMember(Order = 3)]
        public string jszl { get; set; }
        [DataMember(Order = 4)]
        public string wlgdff { get; set; }
        [DataMember(Order = 5)]
        public string xhszl { get; set; }
        [DataMember(Order = 6)]
        public string tqfazzl { get; set; }
        [DataMember(Order = 7)]
        public string lsgsfatsg { get; set; }
        [DataMember(Order = 8)]
        public string sgzlssx { get; set; }
        [DataMember(Order = 9)]
        public string qtsx { get; set; }
        [DataMember(Order = 10)]
        public string projectNum { get; set; }
        [DataMember(Order = 11)]
        public string underTakeMans { get; set; }
        [DataMember(Order = 12)]
        public string operaMsg { get; set; }
        [DataMember(Order = 13)]
        public string currentTache { get; set; }
        [DataMember(Order = 14)]
        public string caseNum { get; set; }
        /// <summary>
        /// projectName, projectAddress and planWorkDate are separate copies held on this report,
        /// not links to ProjectInfo or StartForm.
        /// </summary>
        [DataMember(Order = 15)]
        public string projectName { get; set; }
        [DataMember(Order = 16)]
        public string projectAddress { get; set; }
        [DataMember(Order = 17)]
        public string spec { get; set; }
        /// <summary>
        /// length and finishLength are strings, so any arithmetic between them, such as a remaining
        /// length, needs parsing first.
        /// </summary>
        [DataMember(Order = 18)]
        public string length { get; set; }
        [DataMember(Order = 19)]
        public string consUnit { get; set; }
        [DataMember(Order = 20)]
        public string consUnitMan { get; set; }
        [DataMember(Order = 21)]
        public string planWorkDate { get; set; }
        [DataMember(Order = 22)]
        public string finishLength { get; set; }
    }
}
