/*
 * Carries a project's construction-stage view as a data contract of eight strings, serialized in
 * their listed order.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectConsInfo
    {
        [DataMember(Order = 1)]
        public string projectName { get; set; }
        [DataMember(Order = 2)]
        public string projectNum { get; set; }
        [DataMember(Order = 3)]
        public string projectProgress { get; set; }
        [DataMember(Order = 4)]
        public string projectAttach { get; set; }
        /// <summary>
        /// This member and the three after it appear under the same names in ProjectEarlyInfo and
        /// the acceptance classes.
        /// </summary>
        [DataMember(Order = 5)]
        public string underTakeMans { get; set; }
        [DataMember(Order = 6)]
        public string operaMsg { get; set; }
        [DataMember(Order = 7)]
        public string currentTache { get; set; }
        [DataMember(Order = 8)]
        public string caseNum { get; set; }
    }
}
