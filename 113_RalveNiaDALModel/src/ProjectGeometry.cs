/*
 * Describes a project's map shape as a data contract, with type, geometry and extent all as
 * strings. ProjectGeometryEx extends it with project, sponsor, schedule, cost and funding details
 * for the same shape.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectGeometry
    {
        [DataMember(Order = 1)]
        public int id { get; set; }
        [DataMember(Order = 2)]
        public string type { get; set; }
        [DataMember(Order = 3)]
        public string geometry { get; set; }
        [DataMember(Order = 4)]
        public string extent { get; set; }
    }

    /// <summary>
    /// The base members serialize first at Order 1 to 4, so this subclass continues at 5. Its
    /// output lists the shape before the project fields.
    /// </summary>
    [DataContract]
    public class ProjectGeometryEx : ProjectGeometry
    {
        [DataMember(Order = 5)]
        public string ProjectID { get; set; }

        [DataMember(Order = 6)]
        public string ProjectName { get; set; }
        [DataMember(Order = 7)]
        public string SPONSORNAME { get; set; }
        [DataMember(Order = 8)]
        public string SPONSORDEPT { get; set; }
        [DataMember(Order = 9)]
        public string SPONSORTIME { get; set; }
        [DataMember(Order = 10)]
        public string PLANWORKDATE { get; set; }
        [DataMember(Order = 11)]
        public string WORKFINISHDATE { get; set; }
        [DataMember(Order = 12)]
        public string CONTRACTCOST { get; set; }
        [DataMember(Order = 13)]
        public string FINANCIALSOURCE { get; set; }
    }
}
