namespace ValsaTix
{
    /// <summary>
    /// 项目预验收onetomany表
    /// </summary>
    public class ProjectPreacceptanceRecord
    {
        /// <summary>
        /// 编号
        /// </summary>
        /// <returns></returns>
        public int ID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        /// <returns></returns>
        public int ProjectID { get; set; }

        /// <summary>
        /// 案卷号
        /// </summary>
        /// <returns></returns>
        public string CaseNO { get; set; }		

        /// <summary>
        /// 发送单位名称
        /// </summary>
        /// <returns></returns>
        public string LAUNCHUNIT { get; set; }		

        /// <summary>
        /// 发送人姓名
        /// </summary>
        /// <returns></returns>
        public string LAUNCHMAN { get; set; }		

        /// <summary>
        /// 发送人ID
        /// </summary>
        /// <returns></returns>
        public int LAUNCHMANID { get; set; }		

        /// <summary>
        /// 发送时间
        /// </summary>
        /// <returns></returns>
        public string LAUNCHTIME { get; set; }		

        /// <summary>
        /// 预验收时间
        /// </summary>
        /// <returns></returns>
        public string PREACCEPTANCE_TIME { get; set; }		

        /// <summary>
        /// 预验收列表
        /// </summary>
        /// <returns></returns>
        public string PREACCEPTANCE_CONTENT { get; set; }		

        /// <summary>
        /// 预验收描述
        /// </summary>
        /// <returns></returns>
        public string PREACCEPTANCE_DESCRIPTION { get; set; }		

        /// <summary>
        /// 预验收照片
        /// </summary>
        /// <returns></returns>
        public string PREACCEPTANCE_PICS { get; set; }		

        /// <summary>
        /// 预验收人
        /// </summary>
        /// <returns></returns>
        public string PREACCEPTANCE_MAN { get; set; }		

        /// <summary>
        /// 预验收人ID
        /// </summary>
        /// <returns></returns>
        public int PREACCEPTANCE_MANID { get; set; }		

        /// <summary>
        /// 预验收回复时间
        /// </summary>
        /// <returns></returns>
        public string PREACCEPTANCE_FILL_TIME { get; set; }		

        /// <summary>
        /// 验收是否合格
        /// </summary>
        /// <returns></returns>
        public string ISQUALIFIED { get; set; }		

        /// <summary>
        /// 现场是否有监督人员
        /// </summary>
        /// <returns></returns>
        public string ISSUPERVISIONINFIELD { get; set; }		

        /// <summary>
        /// 预验收不合格原因
        /// </summary>
        /// <returns></returns>
        public string ISNOTQUALIFIED_REASON { get; set; }		
    }
}
