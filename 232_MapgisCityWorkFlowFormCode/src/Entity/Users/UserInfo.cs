namespace MapgisCity_WorkFlowForm.Code.Entity.Users
{
    /// <summary>
    /// A patrol staff member with their state and last position.
    /// </summary>
    public class UserInfo
    {
        public UserInfo()
        {
            UserID = 0;
            UserName = "";
            // UserState 1 means online. Any other value is shown as offline.
            UserState = 0;
            StateName = "";
            UserImg = ""; 
            UserDeptID = 0;
            UserPosition = "";
        }
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用户状态
        /// </summary>
        public int UserState { get; set; }
        /// <summary>
        /// 用户状态名称
        /// </summary>
        public string StateName { get; set; }
        /// <summary>
        /// 头像相对路径(在原始数据库设置的相对路径)
        /// </summary>
        public string UserImg { get; set; }
        /// <summary>
        /// 用户所在机构Id
        /// </summary>
        public int UserDeptID { get; set; }
        /// <summary>
        /// 位置信息(os)
        /// </summary>
        public string UserPosition { get; set; }
    }
}
