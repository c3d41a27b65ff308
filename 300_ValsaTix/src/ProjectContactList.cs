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
     /// <summary>
     /// Plain data carrier for a change-contact request. It holds no logic, so every rule about
     /// which fields are filled, and when, lives in the workflow code that reads and writes it. The
     /// first region maps the P_V_CONTACTREQUEST columns, which is why those property names keep
     /// their upper-case column spelling. The P_V_PROJECTBASE region holds project details joined
     /// in beside them. Renaming a property changes the key it is written under when
     /// Newtonsoft.Json serializes it by default. It also breaks any mapping that matches
     /// properties to column names by name. Times, flags and opinions are all strings, so their
     /// format is whatever the writer stored, and no date or boolean parsing happens here. Unit and
     /// person IDs mix int and string (MODIFYUNITID is a string, BUILD_UNITID an int). An int ID
     /// left unset reads as 0, not as missing, while an unset string reads as null. FlowMessages is
     /// null until something assigns a list, so readers must check it before iterating.
     /// </summary>
     public class ProjectContactList
    {
        #region P_V_CONTACTREQUEST
        /// <summary>
        /// 受理单位ID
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
        /// 发起单位ID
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
        /// 变更要求
        /// </summary>
        public  string CONTENT { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        public string ATTACHMENT { get; set; }
        /// <summary>
        /// 施工开始时间
        /// </summary>
        public string PLANSTARTTIME { get; set; }
        /// <summary>
        /// 施工结束时间
        /// </summary>
        public string PLANENDTIME { get; set; }
        /// <summary>
        /// 最终施工开始时间
        /// </summary>
        public string FINALPLANSTARTTIME { get; set; }
        /// <summary>
        /// 最终施工结束时间
        /// </summary>
        public string FINALALPLANENDTIME { get; set; }
        /// <summary>
        /// 修改单位ID
        /// </summary>
        public string MODIFYUNITID { get; set; }
        /// <summary>
        /// 修改单位
        /// </summary>
        public string MODIFYUNIT { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string MODIFYMAN { get; set; }
        /// <summary>
        /// 修改人Id
        /// </summary>
        public int MODIFYMANID { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string MODIFYTIME { get; set; }
        /// <summary>
        /// 是否废除
        /// </summary>
        public string ISINVALID { get; set; }
        /// <summary>
        /// 到场监理是否签字确认
        /// </summary>
        public string ISSUPERVISORARRIVE { get; set; }
        /// <summary>
        /// 到场监理签字确认附件
        /// </summary>
        public string SUPER_CONFIRM_PICS { get; set; }
        /// <summary>
        /// 到场监理确认结果（意见)
        /// </summary>
        public string SUPER_AGREE { get; set; }
        /// <summary>
        /// 跟据集团智慧工地监理端提供的判断值，需要在网站应用端做中文转换
        /// </summary>
        public string MOBILE_SUPER_AGREE { get; set; }
        /// <summary>
        /// 到场监理确认文字描述(检查描述)
        /// </summary>
        public string SUPER_OPINION { get; set; }
        /// <summary>
        /// 建设单位意见
        /// </summary>
        public  string BUILD_OPINION { get; set; }
        /// <summary>
        /// 建设单位确认结果
        /// </summary>
        public  string BUILD_AGREE { get; set; }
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
        /// 建设单位操作时间
        /// </summary>
        public string BUILD_TIME { get; set; }
        /// <summary>
        /// 建设人员ID
        /// </summary>
        public int BUILD_MANID { get; set; }
        /// <summary>
        /// 签证类型：现场联系单对应的类型，独立联系单对应为空
        /// </summary>
        public string VISA_TYPE { get; set; }
        /// <summary>
        /// 部位
        /// </summary>
        public string POSITION_DESC { get; set; }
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
        ///  阶段阶数
        /// </summary>
        public string Stage { get; set; }
        /// <summary>
        /// 下一步审核人编码
        /// </summary>
        public string NextUserID { get; set; }
        /// <summary>
        /// 当前令产状态
        /// </summary>
        public string CaseStatus { get; set; }
        #endregion
        /// <summary>
        /// 工作流留言消息
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }
        
    }
}
