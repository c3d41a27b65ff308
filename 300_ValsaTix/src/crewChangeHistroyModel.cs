namespace ValsaTix
{
    /// <summary>
    /// One crew change entry: which user and unit were replaced, by whom, and when.
    /// </summary>
    public class crewChangeHistroyModel
    {
        /// <summary>
        /// PROJECT表的ID
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 变更操作者ID
        /// </summary>
        public string ChangeOperatorID { get; set; }
        /// <summary>
        /// 变更操作者姓名
        /// </summary>
        public string ChangeOperatorName { get; set; }
        /// <summary>
        /// 变更时间
        /// </summary>
        public string ChangeTime { get; set; }
        /// <summary>
        /// 被改变的用户ID
        /// </summary>
        public string ChangedUserID { get; set; }
        /// <summary>
        /// 被改变的用户所属单位id
        /// </summary>
        public string ChangedDeptID { get; set; }
        /// <summary>
        /// 改变为的用户ID
        /// </summary>
        public string ChangeUserID { get; set; }
        //改变后角色名称
        public string ChangeRoleName { get; set; }
        /// <summary>
        /// 改变为的用户所属单位ID
        /// </summary>
        public string ChangeDeptID { get; set; }
        /// <summary>
        /// 改变的单位的名称
        /// </summary>
        public string ChangeDeptName { get; set; }
        /// <summary>
        /// 被改变的用户所属单位name
        /// </summary>
        public string ChangedDeptName { get; set; }
        /// <summary>
        /// 被改变的用户名称
        /// </summary>
        public string ChangedUserName { get; set; }
        /// <summary>
        /// 变化为的用户名称
        /// </summary>
        public string ChangeUserName { get; set; }
    }
}
