using System.Collections.Generic;
namespace ValsaTix
{
    /// <summary>
    /// 接气任务工单实体类
    /// </summary>
    public class ProjectReceiveGasTask
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 海纳批件编码
        /// </summary>
        public string EasCode { get; set; }
        /// <summary>
        /// 工程ID
        /// </summary>
        public int ProjectID { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string USERNAME { get; set; }
        /// <summary>
        /// 用户手机号码
        /// </summary>
        public string MOBILEPHONE { get; set; }
        /// <summary>
        /// 用户单位
        /// </summary>
        public string UNIT { get; set; }
        /// <summary>
        /// 登记单位名称
        /// </summary>
        public string LAUNCHUNIT { get; set; }
        /// <summary>
        /// 登记单位ID
        /// </summary>
        public int LAUNCHUNITID { get; set; }
        /// <summary>
        /// 登记人
        /// </summary>
        public string LAUNCHMAN { get; set; }
        /// <summary>
        /// 登记人ID
        /// </summary>
        public int LAUNCHMANID { get; set; }
        /// <summary>
        /// 登记时间
        /// </summary>
        public string LAUNCHTIME { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TASKTYPE { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TASKNAME { get; set; }
        /// <summary>
        /// 用户地址
        /// </summary>
        public string POSITION { get; set; }
        /// <summary>
        /// 任务属性
        /// </summary>
        public string TASKPROPERTY { get; set; }
        /// <summary>
        /// 工程编码
        /// </summary>
        public string TASKCODE { get; set; }
        /// <summary>
        /// 提交信息员
        /// </summary>
        public string REPORT { get; set; }
        /// <summary>
        /// 登记备注
        /// </summary>
        public string LAUNCH_REMARK { get; set; }
        /// <summary>
        /// 管线运维单位名称
        /// </summary>
        public string PIPE_OPRATE_UNIT { get; set; }
        /// <summary>
        /// 管线运维单位ID
        /// </summary>
        public int PIPE_OPRATE_UNITID { get; set; }
        /// <summary>
        /// 生产经营技术科名称
        /// </summary>
        public string PRODUCE_TECH_UNIT { get; set; }
        /// <summary>
        /// 生产经营技术科ID
        /// </summary>
        public int PRODUCE_TECH_UNITID { get; set; }
        /// <summary>
        /// 可燃气体检测报告
        /// </summary>
        public string BUILD_OPINION { get; set; }
        /// <summary>
        /// 编制人
        /// </summary>
        public string BUILD_MAN { get; set; }
        /// <summary>
        /// 编制人ID
        /// </summary>
        public int BUILD_MANID { get; set; }
        /// <summary>
        /// 编制部门名称
        /// </summary>
        public string BUILD_DEPART { get; set; }
        /// <summary>
        /// 编制部门ID
        /// </summary>
        public int BUILD_DEPARTID { get; set; }
        /// <summary>
        /// 起工备注
        /// </summary>
        public string BUILD_REMARK { get; set; }
        /// <summary>
        /// 编制时间
        /// </summary>
        public string BUILD_TIME { get; set; }
        /// <summary>
        /// 管线运维技术科名称
        /// </summary>
        public string PIPE_OPRATE_MAN { get; set; }
        /// <summary>
        /// 管线运维技术科ID
        /// </summary>
        public int PIPE_OPRATE_MANID { get; set; }
        /// <summary>
        /// 供气管道迁改支持意见
        /// </summary>
        public string PIPE_OPRATE_OPINION { get; set; }
        /// <summary>
        /// 管线运维备注
        /// </summary>
        public string PIPE_OPRATE_REMARK { get; set; }
        /// <summary>
        /// 生产经营技术科名称
        /// </summary>
        public string PRODUCE_TECH_MAN { get; set; }
        /// <summary>
        /// 生产经营技术科ID
        /// </summary>
        public int PRODUCE_TECH_MANID { get; set; }
        /// <summary>
        /// 派发图单支持意见
        /// </summary>
        public string PRODUCE_TECH_OPINION { get; set; }
        /// <summary>
        /// 生产经营备注
        /// </summary>
        public string PRODUCE_TECH_REMARK { get; set; }
        /// <summary>
        /// 派发图单工单号
        /// </summary>
        public string SENTMAPTASK { get; set; }
        /// <summary>
        /// 附属设施是否迁改
        /// </summary>
        public string IS_NEED_BUILD { get; set; }
        /// <summary>
        /// 接气位置阐述
        /// </summary>
        public string RECEIVEGAS_POSITION_DES { get; set; }
        /// <summary>
        /// 信息部意见
        /// </summary>
        public string InfoDeptOpinion { get; set; }
        /// <summary>
        /// 审核人意见
        /// </summary>
        public string SUPER_OPINION { get; set; }
        /// <summary>
        /// 审核人
        /// </summary>
        public string SUPER_MAN { get; set; }
        /// <summary>
        /// 审核人ID
        /// </summary>
        public string SUPER_MANID { get; set; }
        /// <summary>
        /// 审核部门名称
        /// </summary>
        public string SUPER_DEPART { get; set; }
        /// <summary>
        /// 审核部门ID
        /// </summary>
        public string SUPER_DEPARTID { get; set; }
        /// <summary>
        /// 审核备注
        /// </summary>
        public string SUPER_REMARK { get; set; }
        /// <summary>
        /// 审核时间
        /// </summary>
        public string SUPER_TIME { get; set; }
        /// <summary>
        /// 信息计划部名称
        /// </summary>
        public string INFO_PLAN_UNIT { get; set; }
        /// <summary>
        /// 信息计划部ID
        /// </summary>
        public string INFO_PLAN_UNITID { get; set; }
        /// <summary>
        /// 信息管理人员
        /// </summary>
        public string INFO_PLAN_MAN { get; set; }
        /// <summary>
        /// 信息管理人员ID
        /// </summary>
        public string INFO_PLAN_MANID { get; set; }
        /// <summary>
        /// 核实人备注
        /// </summary>
        public string INFO_PLAN_REMARK { get; set; }
        /// <summary>
        /// 接气时间
        /// </summary>
        public string RECEIVEGAS_TIME { get; set; }
        /// <summary>
        /// 现场核实情况
        /// </summary>
        public string SUPER_SPOT_OPINION { get; set; }
        /// <summary>
        /// 当前阶段
        /// </summary>
        public string Stage { get; set; }
        /// <summary>
        /// 接下来阶段审核人
        /// </summary>
        public string NextUserID { get; set; }
        /// <summary>
        /// 短信列表
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }
        /// <summary>
        /// 任务状态(0,未办理，1，已办理,2,已回退）
        /// </summary>
        public string CaseStatus { get; set; }
    }
}
