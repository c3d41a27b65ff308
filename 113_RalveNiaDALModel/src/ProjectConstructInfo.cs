/*
 * Holds one construction project's base record: an int id plus fifteen strings for numbers,
 * detail, address, parties, approval details, staff, and the map geometry and extent.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    /// <summary>
    /// 建设类项目基本信息
    /// </summary>
     [DataContract]
    public class ProjectConstructInfo
    {
        /// <summary>
        /// Orders run 1 to 16 without gaps and set the element sequence in serialized output, so
        /// renumbering members changes what existing payloads look like.
        /// </summary>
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
        /// sponsorTime is a string, so any date text passes through unparsed and unvalidated.
        /// </summary>
        [DataMember(Order = 10)]
        public string sponsorTime { get; set; }
        [DataMember(Order = 11)]
        public string registerName { get; set; }
        [DataMember(Order = 12)]
        public string consUnitMan { get; set; }
        [DataMember(Order = 13)]
        public string supMan { get; set; }
        [DataMember(Order = 14)]
        public string deputy { get; set; }
        /// <summary>
        /// geometry and extent are strings here, as in MobileProjectGeometry and ProjectAndEAInfo,
        /// so the same text can be copied across without conversion.
        /// </summary>
        [DataMember(Order = 15)]
        public string geometry { get; set; }
        [DataMember(Order = 16)]
        public string extent { get; set; }
    }
}
