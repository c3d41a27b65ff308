/*
 * Holds one check record as a plain property bag. ISNOTIFY is the only int; photos and coordinates
 * each arrive as a single string.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectPatrolByMobile
    {
        public string PROJECTNAME { get; set; }
        public string PROJECTNUM { get; set; }
        public string CHECKDATE { get; set; }
        public string SCENEDETAIL { get; set; }
        public string WEATHER { get; set; }
        public string SCENEPHOTOS { get; set; }
        public string CONTROLMAN { get; set; }
        public string PROJECTPRINCIPAL { get; set; }
        public string CHECKID { get; set; }
        public string CHECKNAME { get; set; }
        public string REMARK { get; set; }
        public int ISNOTIFY { get; set; }
        public string COOR { get; set; }
    }

}
