namespace CityServer.Portal
{
    /// <summary>
    /// Department ID and name with a member count; it has no constructor defaults.
    /// </summary>
    public class GroupStatisticsItem
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        public int groupID{ get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string groupName{ get; set; }
        /// <summary>
        /// 部门成员数量
        /// </summary>
        public int memberCount { get; set; }
    }
}
