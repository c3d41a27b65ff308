/*
 * Holds a project's registration details as a data contract of an int id and ten strings. They
 * serialize in order: id, number, name, case number, then detail, address, employer and sponsor
 * data.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectInfo
    {
        [DataMember(Order = 1)]
        public int id { get; set; }
        [DataMember(Order = 2)]
        public string projectNum { get; set; }
        [DataMember(Order = 3)]
        public string projectName { get; set; }
        [DataMember(Order = 4)]
        public string caseNum { get; set; }
        [DataMember(Order = 5)]
        public string projectDetail { get; set; }
        [DataMember(Order = 6)]
        public string projectAddress { get; set; }
        [DataMember(Order = 7)]
        public string employer { get; set; }
        [DataMember(Order = 8)]
        public string sponsorName { get; set; }
        [DataMember(Order = 9)]
        public string sponsorDept { get; set; }
        /// <summary>
        /// sponsorTime is a string, so ordering by date needs parsing by the caller.
        /// </summary>
        [DataMember(Order = 10)]
        public string sponsorTime { get; set; }
        [DataMember(Order = 11)]
        public string registerName { get; set; }
    }
}
