/*
 * Holds one construction log entry for a project, identified by PROJECTNAME and PROJECTNUM. It
 * carries the date, progress, problems, details, photos, weather, coordinates, plan, remark,
 * feedback and pipe data, with dates and pipe sizes kept as strings.
 */
namespace RalveNia.DAL.Model
{
    public class ConstructLog
    {
        public string PROJECTNAME { get; set; }
        public string PROJECTNUM { get; set; }
        public string CONSDATE { get; set; }
        /// <summary>
        /// Progress is a float, unlike every other field here.
        /// </summary>
        public float CONSPROGRESS { get; set; }
        public string CONSPROBLEM { get; set; }
        public string CONSDETAIL { get; set; }
        public string SCENEPHOTOS { get; set; }
        public string WEATHER { get; set; }
        public string COOR { get; set; }
        public string TOPLAN { get; set; }
        public string REMARK { get; set; }
        public string GISNUM { get; set; }
        public string FEEDBACK { get; set; }
        public string PIPEDIAMETER { get; set; }
        public string PIPELENGTH { get; set; }
        public string CHANGECONTENT { get; set; }
    }
}
