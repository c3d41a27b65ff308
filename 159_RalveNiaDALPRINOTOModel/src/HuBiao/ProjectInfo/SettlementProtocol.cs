namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Settlement terms agreed with the builder for one project.
    /// </summary>
    public class SettlementProtocol
    {
        public SettlementProtocol()
        {

            // A projectID of -1 marks terms not yet tied to a project.
            projectID = -1;
            projectName = "";
            caseNo = "";
            buider = "";
            // planWorkDay is a count of days stored as an int. It is not derived from startTime
            // and planEndTime, so the three can disagree.
            planWorkDay = 0;
            // payRate is a float, so small rate values lose precision compared with the double fee
            // fields. For example, 0.1f reads back as 0.100000001 once widened to double.
            payRate = 0.0f;
            startTime = "";
            planEndTime = "";
            dispacthTime = "";
            dispacthUser = "";
            dispacthUserID = 0;
            projectAddress = "";
            // advicePayBuliderFee, adviceDataNum and adviceBuider repeat the fields of ProjectFee
            // and must be copied across by the caller.
            advicePayBuliderFee = 0;
            adviceDataNum = 0;
            adviceBuider = "";
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        public int projectID { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectName { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string caseNo { get; set; }

        /// <summary>
        /// 施工单位名称
        /// </summary>
        public string buider { get; set; }

        /// <summary>
        /// 计划工期
        /// </summary>
        public int planWorkDay { get; set; }

        /// <summary>
        /// 发生率
        /// </summary>
        public float payRate { get; set; }

        /// <summary>
        /// 开工时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 计划完成时间
        /// </summary>
        public string planEndTime { get; set; }

        /// <summary>
        /// 派工时间
        /// </summary>
        public string dispacthTime { get; set; }

        /// <summary>
        /// 派工人
        /// </summary>
        public string dispacthUser { get; set; }
        /// <summary>
        /// 派工人ID
        /// </summary>
        public int dispacthUserID { get; set; }

        /// <summary>
        /// 项目地址
        /// </summary>
        public string projectAddress { get; set; }

        /// <summary>
        /// 建议给水管理费
        /// </summary>
        public double advicePayBuliderFee { get; set; }

        /// <summary>
        /// 建议土方数
        /// </summary>
        public int adviceDataNum { get; set; }

        /// <summary>
        /// 建议施工单位Code
        /// </summary>
        public string adviceBuider { get; set; }

    }
}
