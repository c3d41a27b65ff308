/*
 * Result shape for UserCaseManager: the count query returns one instance per handler with a single
 * number in CaseCount, while the list queries return one instance whose CaseList holds each
 * database row as a column-name-to-text dictionary. The constructor creates every list empty, so
 * code can add to them without null checks.
 */
using System.Collections.Generic;

namespace MapgisCity_WorkFlowForm.Code.Entity.Users
{
    public class UserCaseInfo
    {
        public UserCaseInfo()
        {
            UserID = 0;
            // A list, although GetUserDoingCaseCount adds only one count per user.
            CaseCount = new List<int>();
            TabLabel = "";
            DisplayFields = new List<string>();
            Fields = new List<string>();
            ImgFields = new List<string>();
            ColWidth = new List<string>();
            CaseList = new List<Dictionary<string, string>>();
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 案件数量集合
        /// </summary>
        public List<int> CaseCount { get; set; }
        /// <summary>
        /// tab控件选项标签集合
        /// </summary>
        public string TabLabel { get; set; }
        /// <summary>
        /// 案件类型标签集合
        /// </summary>
        public List<string> DisplayFields { get; set; }
        /// <summary>
        /// 案件属性名称集合
        /// </summary>
        public List<string> Fields { get; set; }
        /// <summary>
        /// 需显示图片的属性名称集合
        /// </summary>
        public List<string> ImgFields { get; set; }
        /// <summary>
        /// 显示列宽集合
        /// </summary>
        public List<string> ColWidth { get; set; }
        /// <summary>
        /// 案件列表
        /// </summary>
        public List<Dictionary<string, string>> CaseList { get; set; }
    }
}
