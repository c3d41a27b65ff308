/*
 * Data contract for a project's design chart record. It holds project and case numbers, the chart,
 * date, designer, owner and department, the verification idea and upload, and the output date and
 * final chart. Flow fields carry the message, undertakers, previous undertaker, undertake time and
 * active node name. Every value except Id is a string.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class DesignChartInfo
    {
        /// <summary>
        /// No member sets Order, so the data contract serializer writes them in alphabetical order
        /// of name, not in the order declared here.
        /// </summary>
        [DataMemberAttribute]
        public int Id { get; set; }
        [DataMemberAttribute]
        public string ProjectName { get; set; }
        [DataMemberAttribute]
        public string ProjectNum { get; set; }
        [DataMemberAttribute]
        public string CaseNum { get; set; }
        [DataMemberAttribute]
        public string Designchart { get; set; }
        [DataMemberAttribute]
        public string DesignDate { get; set; }
        [DataMemberAttribute]
        public string Designer { get; set; }
        [DataMemberAttribute]
        public string Owner { get; set; }
        [DataMemberAttribute]
        public string DesignDept { get; set; }
        [DataMemberAttribute]
        public string VerifyIdea { get; set; }
        [DataMemberAttribute]
        public string VerifyUpload { get; set; }
        [DataMemberAttribute]
        public string OutputChartDate { get; set; }
        [DataMemberAttribute]
        public string FinalDesignChart { get; set; }
        [DataMemberAttribute]
        public string operaMsg { get; set; }
        [DataMemberAttribute]
        public string underTakeMans { get; set; }
        [DataMemberAttribute]
        public string preTakeMan { get; set; }
        [DataMemberAttribute]
        public string undertakeTime { get; set; }
        [DataMemberAttribute]
        public string activeName { get; set; }
         
    }
}
