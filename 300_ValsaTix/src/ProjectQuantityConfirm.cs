using System.Collections.Generic;
using Peldavia_MapgisCity_WorkFlow;
using TelnoDex;
using MelveTec.WorkFlowDotNet;
using System.Web;
using NetServ.Net.Json;
using MelveTec.WorkFlowModel;
using Newtonsoft.Json;
namespace ValsaTix
{
     public class ProjectQuantityConfirm
    {
        #region P_V_PROJECTCONSIGNMENT表数据
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 受理单令号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public int ProjectID { get; set; }
        /// <summary>
        /// 发起单位名称
        /// </summary>
        public string LAUNCHUNIT { get; set; }
        /// <summary>
        ///发起单位ID
        /// </summary>
        public int LAUNCHUNITID { get; set; }
        /// <summary>
        /// 发起人姓名
        /// </summary>
        public string LAUNCHMAN { get; set; }
        /// <summary>
        /// 发起人ID
        /// </summary>
        public int LAUNCHMANID { get; set; }
        /// <summary>
        /// 发起时间
        /// </summary>
        public string LAUNCHTIME { get; set; }
        /// <summary>
        /// 信息描述
        /// </summary>
        public string CONS_CONTENT { get; set; }
        /// <summary>
        /// 监理信息描述
        /// </summary>
        public string SUPER_CONTENT { get; set; }
        /// <summary>
        /// 监理同意
        /// </summary>
        public string SUPER_AGREE { get; set; }
        /// <summary>
        /// 跟据集团智慧工地监理端提供的判断值，需要在网站应用端做中文转换
        /// </summary>
        public string MOBILE_SUPER_AGREE { get; set; }
        /// <summary>
        /// 建设单位描述
        /// </summary>
        public  string BUILD_CONTENT { get; set; }
        /// <summary>
        /// 建设单位意见
        /// </summary>
        public  string BUILD_OPINION { get; set; }
        /// <summary>
        /// 建设单位名称
        /// </summary>
        public string BUILD_UNIT { get; set; }
        /// <summary>
        /// 建设单位Id
        /// </summary>
        public int BUILD_UNITID { get; set; }
        /// <summary>
        /// 建设人姓名
        /// </summary>
        public string BUILD_MAN { get; set; }
        /// <summary>
        /// 建设人时间
        /// </summary>
        public string BUILD_TIME { get; set; }
        /// <summary>
        /// 建设人员ID
        /// </summary>
        public int BUILD_MANID { get; set; }
        /// <summary>
        /// 签证类型
        /// </summary>
        public string VISA_TYPE { get; set; }
        /// <summary>
        /// 部位
        /// </summary>
        public string POSITION_DESC { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        public string ATTACHMENT { get; set; }
        /// <summary>
        /// 工作开始时间
        /// </summary>
        public string PLANSTARTTIME { get; set; }
        /// <summary>
        /// 工作结束时间
        /// </summary>
        public string PLANENDTIME { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string TYPE { get; set; }
        /// <summary>
        /// 是否合格
        /// </summary>
        public  string ISQUALIFIED { get; set; }
        /// <summary>
        /// 意见
        /// </summary>
        public string OPINION { get; set; }
        /// <summary>
        /// 是否废除
        /// </summary>
        public string ISINVALID { get; set; }
        /// <summary>
        /// 领导单位
        /// </summary>
        public string LEADER_UNIT { get; set; }
        /// <summary>
        /// 领导单位Id
        /// </summary>
        public string LEADER_UNITID { get; set; }
        /// <summary>
        /// 领导人
        /// </summary>
        public string LEADER_MAN { get; set; }
        /// <summary>
        /// 领导人Id
        /// </summary>
        public string LEADER_MANID { get; set; }
        /// <summary>
        /// 领导人时间
        /// </summary>
        public string LEADER_TIME { get; set; }
        /// <summary>
        /// 监理意见
        /// </summary>
        public string SUPER_OPINION { get; set; }
        /// <summary>
        /// 监理人姓名
        /// </summary>
        public string SUPER_MAN { get; set; }
        /// <summary>
        /// 监理单位
        /// </summary>
        public string SUPER_UNIT { get; set; }
        /// <summary>
        /// 监理时间
        /// </summary>
        public string SUPER_TIME { get; set; }
        /// <summary>
        /// 联系单编号
        /// </summary>
        public string CONTACT_CaseNO { get; set; }
        /// <summary>
        /// 是否已签证 0未签证 1已签证
        /// </summary>
        public int IS_VISA { get; set; }
        /// <summary>
        /// 施工组施工后图片
        /// </summary>
        public string BUILD_IMAGE { get; set; }
        /// <summary>
        /// 施工组施工后单据金额
        /// </summary>
        public int CONS_VISA_MONEY { get; set; }
        /// <summary>
        /// 监理施工后单据金额
        /// </summary>
        public int SUPER_VISA_MONEY { get; set; }
        /// <summary>
        /// 建设施工后单据金额
        /// </summary>
        public int BUILD_VISA_MONEY { get; set; }
        /// <summary>
        /// 集团领导单位名称
        /// </summary>
        public string GROUP_LEADER_UNIT { get; set; }
        /// <summary>
        /// 集团领导单位ID
        /// </summary>
        public int GROUP_LEADER_UNITID { get; set; }
        /// <summary>
        /// 集团领导人姓名
        /// </summary>
        public string GROUP_LEADER_MAN { get; set; }
        /// <summary>
        /// 集团领导人ID
        /// </summary>
        public int GROUP_LEADER_MANID { get; set; }
        /// <summary>
        /// 集团领导人签字时间
        /// </summary>
        public string GROUP_LEADER_TIME { get; set; }
        /// <summary>
        /// 集团领导意见
        /// </summary>
        public string GROUP_LEADER_OPINION { get; set; }
        /// <summary>
        /// 集团领导签证内容
        /// </summary>
        public string GROUP_LEADER_CONTENT { get; set; }
        #endregion
        #region P_V_PROJECTBASE表数据
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 项目地址
        /// </summary>
        public string ProjectAddr { get; set; }
        /// <summary>
        /// EAS系统返回的合同号
        /// </summary>
        public string EasCode { get; set; }
        /// <summary>
        /// 当前令产状态
        /// </summary>
        public string CaseStatus { get; set; }
        /// <summary>
        /// 签证业务状态
        /// </summary>
        public string VisaStatus { get; set; }
        /// <summary>
        ///  阶段阶数
        /// </summary>
        public string Stage { get; set; }
        /// <summary>
        /// 下一步审核人编码
        /// </summary>
        public string NextUserID { get; set; }
        #endregion

        /// <summary>
        /// 工作流留言消息
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }
        
    }
}
