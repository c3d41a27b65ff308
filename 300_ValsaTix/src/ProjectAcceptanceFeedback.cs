namespace ValsaTix
{
    /// <summary>
    /// 项目竣工验收实体
    /// </summary>
    public class ProjectAcceptanceFeedback
    {
        /// <summary>
        /// ID
        /// </summary>
        /// <returns></returns>
        public int ID { get; set; }

        /// <summary>
        /// ProjectID
        /// </summary>
        /// <returns></returns>
        public int ProjectID { get; set; }

        /// <summary>
        /// CaseNO
        /// </summary>
        /// <returns></returns>
        public string CaseNO { get; set; }

        /// <summary>
        /// 参加验收单位
        /// </summary>
        /// <returns></returns>
        public string PARTICIPATINGUNIT { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        /// <returns></returns>
        public int PARTICIPATINGUNITID { get; set; }

        /// <summary>
        /// 参加人员
        /// </summary>
        /// <returns></returns>
        public string PARTICIPATINGMAN { get; set; }
        
        /// <summary>
        /// 参加人员ID
        /// </summary>
        /// <returns></returns>
        public int PARTICIPATINGMANID { get; set; }

        /// <summary>
        /// 回填时间
        /// </summary>
        /// <returns></returns>
        public string FEEDBACK_TIME { get; set; }
          
        /// <summary>
        /// 参加验收意见
        /// </summary>
        /// <returns></returns>
        public string PARTICIPATINGOPINION { get; set; }
        
        /// <summary>
        /// 竣工验收描述
        /// </summary>
        /// <returns></returns>
        public string ACCEPTANCEDESC { get; set; }

        /// <summary>
        /// 是否存在地下管线
        /// </summary>
        /// <returns></returns>
        public string ISEXIST { get; set; }

        /// <summary>
        /// 竣工项目描述
        /// </summary>
        /// <returns></returns>
        public string ACCEPTANCE_ITEM { get; set; }

        /// <summary>
        /// No constructor here: string properties default to null and int properties to 0.
        /// </summary>
        public string SUPERMAN { get; set; }

        public int SUPERMANID { get; set; }

        public string SUPERMAN_FEEDBACK { get; set; }

        public string SUPERMAN_PIC { get; set; }

        public string SUPERMAN_POSITION { get; set; }

        public string SUPERMAN_OPINION { get; set; }

        /// <summary>
        /// An int, so an unset value reads as 0.
        /// </summary>
        public int PICI { get; set; }
        
        public string SUPERMAN_FEEDBACK_TIME { get; set; }
        
        /// <summary>
        /// Held as an int rather than a string, so an unset value reads as 0.
        /// </summary>
        public int ISFEEDBACKINFIELD { get; set; }
    }
}
