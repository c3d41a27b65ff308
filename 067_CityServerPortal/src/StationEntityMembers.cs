using System.Collections.Generic;

namespace CityServer.Portal
{
    /// <summary>
    /// A site with its member list. Strings start empty and members starts as an empty list rather
    /// than null.
    /// </summary>
    public class StationEntityMembers
    {
        public StationEntityMembers()
        {
            entityID = 0;
            entityName = "";
            enterpriseID = "";
            enterpriseName = "";
            enterpriseCode = "";
            managerID = "";
            manager = "";
            createTime = "";
            membersCount = 0;
            // membersCount is a separate field and is not kept in step with members.Count.
            members = new List<EnterpriseUserItem>();
        }
        /// <summary>
        /// 实体ID
        /// </summary>
        public int entityID { get; set; }
        /// <summary>
        /// 实体名称
        /// </summary>
        public string entityName { get; set; }
        /// <summary>
        /// 所属企业名称
        /// </summary>
        public string enterpriseName { get; set; }
        /// <summary>
        /// 所属企业编号
        /// </summary>
        public string enterpriseCode { get; set; }
        /// <summary>
        /// 所属企业ID
        /// </summary>
        public string enterpriseID { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 成员数量
        /// </summary>
        public int membersCount { get; set; }

        /// <summary>
        /// 管理员
        /// </summary>
        public string manager { get; set; }
        /// <summary>
        /// 管理员ID
        /// </summary>
        public string managerID { get; set; }
        /// <summary>
        /// 在线员工列表
        /// </summary>
        public List<EnterpriseUserItem> members;
    }
}
