using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 绿色通道中设计变更
    /// 用于实现绿色通道中设计变更的实体类
    /// </summary>
    public class ProjectDesignChange
    {
        /// <summary>
        /// Gathers every party's opinion on one design change: the market development unit, the
        /// design unit, the construction management department and the final review. It also holds
        /// the flow's messages.
        /// </summary>
        public ProjectDesignChange()
        {
            // ID and Exist start at 0. The other strings start empty.
            ID = 0;
            ProjectID = "";
            ProjectName = "";
            ProjectAddr = "";
            LaunchUnit = "";
            LaunchMan = "";
            LaunchManID = "";
            LaunchTime = "";
            CaseNO = "";
            AmountConfirm = "";
            Images = "";
            Attachment = "";
            MarketDevelopment = "";
            MarketDevelopmentID = "";
            MarketIsQualified = "";
            MarketOpinion = "";
            DesignUnit = "";
            DesignUnitID = "";
            DesignQualified = "";
            DesignOpinion = "";
            FinalOpinion = "";
            MarketPrivelige = "";
            MarketPriveligeID = "";
            DesignPrivelige = "";
            DesignPriveligeID = "";
            // Exist is an int here, while the same idea is a string in EventAndLog.
            Exist = 0;
            FinishFlag = "";
            ActiveName = "";
            SupervisionOpinion = "";
            ConsManageOpinion = "";
            EasCode = "";
            TaskType = "";
            // The list starts empty. NextUsers, SupervisionConfirm and ConsManageSure are not set,
            // so they stay null while the other strings are empty. A caller that tests for ""
            // alone will miss these three.
            Messages = new List<ProjectMessageInfo>();
        }
        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 工程项目编号
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 工程项目名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 工程项目地址
        /// </summary>
        public string ProjectAddr { get; set; }
        /// <summary>
        /// 申请单位
        /// </summary>
        public string LaunchUnit { get; set; }
        /// <summary>
        /// 申请人
        /// </summary>
        public string LaunchMan { get; set; }
        /// <summary>
        /// 申请人编号
        /// </summary>
        public string LaunchManID { get; set; }
        /// <summary>
        /// 申请时间
        /// </summary>
        public string LaunchTime { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// 金额确认
        /// </summary>
        public string AmountConfirm { get; set; }
        /// <summary>
        /// 施工情况照片
        /// </summary>
        public string Images { get; set; }
        /// <summary>
        /// 附件资料
        /// </summary>
        public string Attachment { get; set; }
        /// <summary>
        /// 市场发展单位
        /// </summary>
        public string MarketDevelopment { get; set; }
        /// <summary>
        /// 市场发展单位编号
        /// </summary>
        public string MarketDevelopmentID { get; set; }
        /// <summary>
        /// 市场发展单位确认资料合格情况
        /// </summary>
        public string MarketIsQualified { get; set; }
        /// <summary>
        /// 市场发展单位意见
        /// </summary>
        public string MarketOpinion { get; set; }
        /// <summary>
        /// 设计单位
        /// </summary>
        public string DesignUnit { get; set; }
        /// <summary>
        /// 设计单位编号
        /// </summary>
        public string DesignUnitID { get; set; }
        /// <summary>
        /// 设计单位确认资料合格情况
        /// </summary>
        public string DesignQualified { get; set; }
        /// <summary>
        /// 设计单位意见
        /// </summary>
        public string DesignOpinion { get; set; }
        /// <summary>
        /// 存在
        /// </summary>
        public int Exist { get; set; }
        /// <summary>
        /// 下一步用户
        /// </summary>
        public string NextUsers { get; set; }
        /// <summary>
        /// 项目经理最终审核意见
        /// </summary>
        public string FinalOpinion { get; set; }
        /// <summary>
        /// 确定市场发展单位意见人
        /// </summary>
        public string MarketPrivelige { get; set; }
        /// <summary>
        /// 确定市场发展单位意见人编号
        /// </summary>
        public string MarketPriveligeID { get; set; }
        /// <summary>
        /// 确定设计单位意见人
        /// </summary>
        public string DesignPrivelige { get; set; }
        /// <summary>
        /// 确定设计单位意见人编号
        /// </summary>
        public string DesignPriveligeID { get; set; }
        /// <summary>
        /// 活动名
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 完成标记
        /// </summary>
        public string FinishFlag { get; set; }
        /// <summary>
        /// This list is the one created in the constructor. Assigning null here brings back the
        /// null case for anyone who loops over it.
        /// </summary>
        public List<ProjectMessageInfo> Messages { get; set; }
        /// <summary>
        /// 建设管理部是否属实
        /// </summary>
        public string SupervisionConfirm { get; set; }
        /// <summary>
        /// 建设管理部意见
        /// </summary>
        public string SupervisionOpinion { get; set; }
        /// <summary>
        /// 建设管理部经理意见
        /// </summary>
        public string ConsManageOpinion { get; set; }
        /// <summary>
        /// 建设管理部经理是否属实
        /// </summary>
        public string ConsManageSure { get; set; }
        /// <summary>
        /// EAS发起流程编号
        /// </summary>
        public string EasCode { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType { get; set; }
    }
}
