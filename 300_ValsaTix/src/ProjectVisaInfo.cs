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
    /// 签证——单项签证
    /// </summary>
     public class ProjectVisaInfo
    {
        #region P_V_VISA表数据
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// EAS系统返回的合同号
        /// </summary>
        public string EasCode { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 签证单号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// P_V_PROJECTBASE的ID
        /// </summary>
        public int ProjectID { get; set; }
        /// <summary>
        /// 发起单位名称
        /// </summary>
        public string LAUNCHUNIT { get; set; }
        /// <summary>
        /// 发起单位Id
        /// </summary>
        public int LAUNCHUNITID { get; set; }
        /// <summary>
        /// 发起人姓名
        /// </summary>
        public string LAUNCHMAN { get; set; }
        /// <summary>
        /// 发起人Id
        /// </summary>
        public int LAUNCHMANID { get; set; }
        /// <summary>
        /// 发起时间
        /// </summary>
        public string LAUNCHTIME { get; set; }
        /// <summary>
        /// 签证合同
        /// </summary>
        public string VISACONTENT { get; set; }
        /// <summary>
        /// 监理意见
        /// </summary>
        public string SUPERVISOROPINION { get; set; }
        /// <summary>
        /// 建设单位验收意见
        /// </summary>
        public string CONSTRUCTIONOPINION { get; set; }
        /// <summary>
        /// 领导审核意见
        /// </summary>
        public string CUSTOMEROPINION { get; set; }
        #endregion
    }
}
