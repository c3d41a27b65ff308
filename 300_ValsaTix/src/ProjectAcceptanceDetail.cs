/*
 * Holds one acceptance detail row. It has no constructor, so its strings start as null and its
 * ints as 0.
 */
namespace ValsaTix
{
    /// <summary>
    /// 项目验收实体
    /// </summary>
    public class ProjectAcceptanceDetail
    {
        /// <summary>
        /// ID
        /// </summary>
        /// <returns></returns>
        public int ID { get; set; }

        /// <summary>
        /// ProjectID is an int here while TASKID and CaseNO are strings, so a missing project reads
        /// as 0.
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// CaseNO
        /// </summary>
        /// <returns></returns>
        public string CaseNO { get; set; }
        
        public string TASKID { get; set; }

        public string ISQUALIFIED { get; set; }

        public string ACCEPTREPORT_DESC { get; set; }
        
        public string ACCEPTREPORT_FILE { get; set; }
        
    }
}
