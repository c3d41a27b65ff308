/*
 * Carries the fields of a project acceptance record: launch unit and person, route and part
 * descriptions, report text and file, workflow stage data and a list of messages. No constructor
 * is declared, so every string property and FlowMessages start as null and every int property
 * starts as 0.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 项目验收表
    /// </summary>
    public class ProjectAcceptance
    {
             /// <summary>
        /// ID
        /// </summary>
        /// <returns></returns>
        public int ID { get; set; }

        /// <summary>
        /// 发起单位
        /// </summary>
        /// <returns></returns>
        public string LAUNCHUNIT { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        /// <returns></returns>
        public string LAUNCHMAN { get; set; }

        /// <summary>
        /// 联系人ID
        /// </summary>
        /// <returns></returns>
        public int LAUNCHMANID { get; set; }

        /// <summary>
        /// 发起时间
        /// </summary>
        /// <returns></returns>
        public string LAUNCHTIME { get; set; }

        public string COMPREHENSIVETIME { get; set; }

        public string ROUTEDESCRIPTION { get; set; }

        public string ISPART { get; set; }

        public string PARTADDRDES { get; set; }

        public string PARTROUTEDESCRIPTION { get; set; }

        public string ACCEPTANCEDESC { get; set; }

        /// <summary>
        /// LAUNCHUNITID is an int while LAUNCHUNIT is text, so an absent unit shows up as 0 rather
        /// than as empty.
        /// </summary>
        public int LAUNCHUNITID { get; set; }

        public string ACCEPTREPORT_DESC { get; set; }
        
        public string ACCEPTREPORT_FILE { get; set; }

        /// <summary>
        /// Stage and NextUserID have no defaults and stay null until set.
        /// </summary>
        public string Stage { get; set; }

        public string NextUserID { get; set; }

        /// <summary>
        /// 移动端消息群发
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }

        /// <summary>
        /// ProjectIDs is a separate string next to the single ProjectID; nothing here keeps the two
        /// consistent or defines how ProjectIDs is split.
        /// </summary>
        public string ProjectIDs { get; set; }

        public string ProjectID { get; set; }

        public string TaskID { get; set; }

        
    }
}
