using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// Delay request shown for approval, carrying case code, type, class and address as well as the
    /// fields in CaseDelayInfo.
    /// </summary>
    public class CaseDelayVerifyInfo
    {
        /// <summary>
        /// Every field is set to empty, so none is null after construction.
        /// </summary>
        public CaseDelayVerifyInfo()
        {
            ID = "";
            CaseID = "";
            CaseCode = "";
            EventType = "";
            EventClass = "";
            Address = "";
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
        /// 编号
        /// </summary>
        public string CaseCode { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// 类别
        /// </summary>
        public string EventClass { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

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
