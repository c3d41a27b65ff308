/*
 * Holds a patrolled project's registration data with the same thirteen fields as LoggedProject,
 * declared in a different order. Only ID is numeric, and no serialization order is declared.
 */
namespace RalveNia.DAL.Model
{
    public class PatrolledProject
     {
        public int ID { get; set; }
        public string PROJECTNAME { get; set; }
        public string PROJECTNUM { get; set; }
        public string PROJECTADDRESS { get; set; }
        public string EMPLOYER { get; set; }
        public string SPONSORNAME { get; set; }
        public string SPONSORTIME { get; set; }
        public string REGISTERTIME { get; set; }
        public string WORKSTARTDATE { get; set; }
        public string CONSUNIT { get; set; }
        public string SPONSORDEPT { get; set; }
        public string PROJECTSTATE { get; set; }
        public string TYPEID { get; set; }
    }
}
