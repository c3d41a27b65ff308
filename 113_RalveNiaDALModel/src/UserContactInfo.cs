/*
 * Describes one contact in a department list: int UserID, display and login names, and an online
 * flag held as the text "0" or "1".
 */
namespace RalveNia.DAL.Model
{
    public class UserContactInfo
    {
        /// <summary>
        /// UserID -1 marks an unset contact apart from the int default 0; names start empty and
        /// IsOnline at "0", offline by its comment.
        /// </summary>
        public UserContactInfo()
        {
            this.UserID = -1;
            this.UserName = "";
            this.LoginName = "";
            this.IsOnline = "0";
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// 是否在线0-不在1-在线
        /// </summary>
        public string IsOnline { get; set; }
    }
}
