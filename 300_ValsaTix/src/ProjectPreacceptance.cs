using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 项目预验收Table1内容
    /// </summary>
    public class ProjectPreacceptance
    {
        /// <summary>
        /// 编号
        /// </summary>
        /// <returns></returns>
        public int ID { get; set; }

        /// <summary>
        /// EAS编号
        /// </summary>
        /// <returns></returns>
        public string EasCode { get; set; }

        /// <summary>
        /// 工程名称
        /// </summary>
        /// <returns></returns>
        public string ProjectName { get; set; }		

        /// <summary>
        /// 项目ID
        /// </summary>
        /// <returns></returns>
        public int ProjectID { get; set; }	
        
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

        /// <summary>
        /// 案卷号
        /// </summary>
        /// <returns></returns>
        public string CaseNO { get; set; }		

        /// <summary>
        /// 情况说明文字描述
        /// </summary>
        /// <returns></returns>
        public string DESCRIPTION { get; set; }		

        /// <summary>
        /// No constructor: strings default to null, ints to 0, and FlowMessages to null.
        /// </summary>
        public string PARTDESCRIPTION { get; set; }		

        public string POSITION_DESCRIPTION { get; set; }		

        /// <summary>
        /// 预验收时间
        /// </summary>
        /// <returns></returns>
        public string PREACCEPTANCE_TIME { get; set; }		

        /// <summary>
        /// 发起单位ID
        /// </summary>
        /// <returns></returns>
        public int LAUNCHUNITID { get; set; }		

        public string Stage { get; set; }		
        public string NextUserID { get; set; }
        /// <summary>
        /// 移动端消息群发
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }

        /// <summary>
        /// Null unless set.
        /// </summary>
        public string CaseStatus { get; set; }
    }
}
