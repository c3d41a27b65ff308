using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 绿色通道施工监察
    /// 用于施工监察的实体类
    /// </summary>
    public class ConstructInspectInfo
    {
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
        /// EAS发起流程编号
        /// </summary>
        public string EasCode { get; set; }
        /// <summary>
        /// 申请单位
        /// </summary>
        public string LaunchUnit { get; set; }
        /// <summary>
        /// 申请单位编号
        /// </summary>
        public string LaunchUnitID { get; set; }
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
        public string CaseNo { get; set; }
        /// <summary>
        /// 发起来来源
        /// </summary>
        public string LaunchSource { get; set; }
        /// <summary>
        /// 工程施工项目
        /// </summary>
        public string Process { get; set; }
        /// <summary>
        /// 验收级别描述
        /// </summary>
        public string InspectLevel { get; set; }
        /// <summary>
        /// 工程内容情况说明
        /// </summary>
        public string ContentInfo { get; set; }
        /// <summary>
        /// 计划验收时间
        /// </summary>
        public string PlanAcceptanceTime { get; set; }
        /// <summary>
        /// 实际验收时间
        /// </summary>
        public string RealAcceptanceTime { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        public string Attachment { get; set; }
        /// <summary>
        /// 监理是否出席验收
        /// </summary>
        public string IsSupervisorArrive { get; set; }
        /// <summary>
        /// 施工方是否出席验收
        /// </summary>
        public string IsWorkArrive { get; set; }
        /// <summary>
        /// 领导是否出席验收
        /// </summary>
        public string IsLeaderArrive { get; set; }
        /// <summary>
        /// 验收情况是否合格
        /// </summary>
        public string IsQualified { get; set; }
        /// <summary>
        /// 工程项目地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 阶段
        /// </summary>
        public string Stage { get; set; }
        /// <summary>
        /// 下一步办理人
        /// </summary>
        public string NextUserID { get; set; }
        /// <summary>
        /// 等于1同意，等于2退回
        /// </summary>
        public string Option { get; set; }

        /// <summary>
        /// There is no constructor, so this list is null until it is assigned. Looping over it
        /// before that throws a NullReferenceException. ID starts at 0 and every string starts
        /// null. Option is the string "1" or "2", so compare it as text and not as a number.
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }
    }
}
