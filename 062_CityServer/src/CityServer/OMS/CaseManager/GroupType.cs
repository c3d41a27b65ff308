namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// 组织架构类型
    /// </summary>
    public enum GroupType
    {
        /// <summary>
        /// 任意类型
        /// </summary>
        Any = 0,
        /// <summary>
        /// 根节点
        /// </summary>
        Root = 4,
        /// <summary>
        /// 部门
        /// </summary>
        Department = 1,
        /// <summary>
        /// 角色
        /// </summary>
        Role = 2
    }
}
