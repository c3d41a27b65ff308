/*
 * Describes one monthly report file: int id, year and month, with file name, ps, date and file
 * code as strings.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class SupervisorMonthReportInfo
    {
        [DataMember(Order = 1)]
        public int id { get; set; }
        /// <summary>
        /// year and month are ints, so March serializes as 3, not 03, and no month range of 1 to 12
        /// is enforced.
        /// </summary>
        [DataMember(Order = 2)]
        public int year { get; set; }
        [DataMember(Order = 3)]
        public int month { get; set; }
        [DataMember(Order = 4)]
        public string fileName{ get; set; }
        [DataMember(Order = 5)]
        public string ps { get; set; }
        [DataMember(Order = 6)]
        public string date { get; set; }
        [DataMember(Order = 7)]
        public string fileCode { get; set; }
    }
}
