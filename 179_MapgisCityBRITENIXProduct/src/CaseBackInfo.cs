/*
 * Holds one send-back record for a case as seven string properties. The constructor sets every
 * property to an empty string, so a newly built instance contains no nulls.
 */
using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;
using MapgisCity_WorkFlowForm.MIRADEX.CaseManageWcf;

namespace MapgisCity_BRITENIX_Product
{
    public class CaseBackInfo
    {
        /// <summary>
        /// Every property is a string, including BackTime, so callers format and parse timestamps
        /// themselves, and an empty string stands for a value that has not been set.
        /// </summary>
        public CaseBackInfo()
        {
            ID = "";
            CaseID = "";
            ActiveName = "";
            BackMan = "";
            BackManDepart = "";
            BackTime = "";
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
        /// 退回人
        /// </summary>
        public string ActiveName { get; set; }

        /// <summary>
        /// 退回人ID
        /// </summary>
        public string BackMan { get; set; }

        /// <summary>
        /// 退回人部门
        /// </summary>
        public string BackManDepart { get; set; }

        /// <summary>
        /// 退回时间
        /// </summary>
        public string BackTime { get; set; }

        /// <summary>
        /// 理由
        /// </summary>
        public string Reason { get; set; }

    }
}
