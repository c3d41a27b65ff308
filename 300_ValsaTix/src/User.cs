namespace ValsaTix
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class User
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string UserNO { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DeptName { get; set; }
        /// <summary>
        /// 部门编号
        /// </summary>
        public string DeptID { get; set; }
        /// <summary>
        /// 一级部门名称
        /// </summary>
        public string FirstDeptName { get; set; }
        /// <summary>
        /// 二级部门名称
        /// </summary>
        public string SecondDeptName { get; set; }
        /// <summary>
        /// 角色名称
        /// </summary>
        public string UserRoleName { get; set; }
    }
}
