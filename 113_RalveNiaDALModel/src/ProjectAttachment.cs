/*
 * Describes a stored attachment: numeric ID, file name, float size, creation time, user id and
 * path.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectAttachment
    {
        public int ID { get; set; }
        public string fileName { get; set; }
        public float fileSize { get; set; }
        public string createTime { get; set; }
        public string userid { get; set; }
        public string path{ get; set; }
    }
}
