/*
 * Holds a start-work form as thirteen string properties, dates included. It matches doneProject
 * member for member, except that doneProject adds an int id.
 */
namespace RalveNia.DAL.Model
{
    public class StartForm
    {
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
