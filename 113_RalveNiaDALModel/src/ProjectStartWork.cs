/*
 * Defines two plain records keyed by an int id. undoneProject carries the ProjectProgress fields
 * except PROJECTPROGRESS; doneProject carries start-work details.
 */
namespace RalveNia.DAL.Model {
    public class undoneProject {
        public int id { get; set; }
        public string PROJECTNUM { get; set; }
        public string PROJECTNAME { get; set; }
        public string PROJECTADDRESS { get; set; }
        public string EMPLOYER { get; set; }
        public string SPONSORNAME { get; set; }
        public string SPONSORTIME { get; set; }
        public string REGISTERTIME { get; set; }
        public string WORKSTARTDATE { get; set; }
    }
    /// <summary>
    /// doneProject has the same thirteen string members as StartForm plus id, so the two can be
    /// copied by matching member names.
    /// </summary>
    public class doneProject {
        public int id { get; set; }
        public string PROJECTNUM { get; set; }
        public string PROJECTNAME { get; set; }
        public string PLANWORKDATE { get; set; }
        public string CONSUNIT { get; set; }
        public string CONSUNITMAN { get; set; }
        public string CONSUNITNUM { get; set; }
        public string SUPUNIT { get; set; }
        public string SUPMAN { get; set; }
        public string SUPNUM { get; set; }
        public string DEPUTY { get; set; }
        public string DEPUTYNUM { get; set; }
        public string WORKORDERMAN { get; set; }
        public string WORKORDERTIME { get; set; }
    }
}
