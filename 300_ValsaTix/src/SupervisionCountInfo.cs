/*
 * Holds a per-user count row with user, case and project identifiers. All six properties start as
 * empty strings. ProjectCount is text, so an empty value means unset rather than zero, and it must
 * be parsed before any sum.
 */
namespace ValsaTix
{
    /// <summary>
    /// 监督派发数量统计信息类
    /// </summary>
    public class SupervisionCountInfo
    {
        /// <summary>
        /// 初始化方法
        /// </summary>
        public SupervisionCountInfo()
        {
            userID = "";
            CaseNO = "";
            ProjectID = "";
            UserName = "";
            userRole = "";
            ProjectCount = "";
        }
        public string userID { get; set; }
        public string CaseNO { get; set; }
        public string ProjectID { get; set; }
        public string UserName { get; set; }
        public string userRole { get; set; }
        public string ProjectCount { get; set; }
    }
}
