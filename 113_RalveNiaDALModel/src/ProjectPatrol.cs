/*
 * Holds one patrol check of a project: date, scene detail, coordinates, weather, photos and
 * remark. It adds the checker's numeric id with name, department and role, a notify flag and the
 * project principal. Only id and CHECKID are ints.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectPatrol
    {
        public int id { get; set; }
        public string PROJECTNAME { get; set; }
        public string PROJECTNUM { get; set; }
        public string CHECKDATE { get; set; }
        public string SCENEDETAIL { get; set; }
        public string COOR { get; set; }
        public string WEATHER { get; set; }
        public string SCENEPHOTOS { get; set; }
        public string REMARK { get; set; }
        public int CHECKID { get; set; }
        public string CHECKNAME { get; set; }
        public string CHECKDEPT { get; set; }
        public string CHECKROLE { get; set; }
        public string ISNOTIFY { get; set; }
        public string PROJECTPRINCIPAL { get; set; }
    }
}
