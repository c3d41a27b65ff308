/*
 * Links a participating unit and person to a task through integer IDs plus names. It has no
 * constructor, so the names start as null and the IDs as 0.
 */
namespace ValsaTix
{
    /// <summary>
    /// 项目竣工推送
    /// </summary>
    public class ProjectAcceptanceUnitInfo
    {
        public int ID { get; set; }
        public int TASKID { get; set; }
        public string PARTICIPATINGUNIT { get; set; }
        public int PARTICIPATINGUNITID { get; set; }
        public string PARTICIPATINGMAN { get; set; }
        public int PARTICIPATINGMANID { get; set; }
    }
}
