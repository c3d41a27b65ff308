/*
 * Holds one construction log entry for a project, like ConstructLog, but it adds an id, keeps
 * CONSPROGRESS as a string instead of a float, and has no REMARK, GISNUM or FEEDBACK.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectLog
    {
        public int id { get; set; }
        public string PROJECTNAME { get; set; }
        public string PROJECTNUM { get; set; }
        public string CONSDATE { get; set; }
        public string CONSDETAIL { get; set; }
        public string CONSPROGRESS { get; set; }
        public string CONSPROBLEM { get; set; }
        public string SCENEPHOTOS { get; set; }
        public string WEATHER { get; set; }
        public string COOR { get; set; }
        public string TOPLAN { get; set; }
        public string PIPEDIAMETER { get; set; }
        public string PIPELENGTH { get; set; }
        public string CHANGECONTENT { get; set; }
    }
}
