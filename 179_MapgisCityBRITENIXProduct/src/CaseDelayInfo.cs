using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;
using MapgisCity_WorkFlowForm.MIRADEX.CaseManageWcf;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// One request to extend a case deadline and its approval details.
    /// </summary>
    public class CaseDelayInfo
    {
        /// <summary>
        /// All fields start empty; State holds approval status as text.
        /// </summary>
        public CaseDelayInfo()
        {
            ID = "";
            CaseID = "";
            ApplyMan = "";
            ApplyGroup = "";
            ApplyTime = "";
            ApplyFinishTime = "";
            VerifyMan = "";
            VerifyGroup = "";
            VerifyTime = "";
            State = "";
            Reason = "";

        }
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 案件ID
        /// </summary>
        public string CaseID { get; set; }

        /// <summary>
        /// 申报人
        /// </summary>
        public string ApplyMan { get; set; }

        /// <summary>
        /// 申报组织
        /// </summary>
        public string ApplyGroup { get; set; }

        /// <summary>
        /// 申报时间
        /// </summary>
        public string ApplyTime { get; set; }

        /// <summary>
        /// 预计完成时间
        /// </summary>
        public string ApplyFinishTime { get; set; }

        /// <summary>
        /// 核准人
        /// </summary>
        public string VerifyMan { get; set; }

        /// <summary>
        /// 核准人部门
        /// </summary>
        public string VerifyGroup { get; set; }

        /// <summary>
        /// 核准时间
        /// </summary>
        public string VerifyTime { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 理由
        /// </summary>
        public string Reason { get; set; }

    }
}
