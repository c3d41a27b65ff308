/*
 * Describes one material used on a case, namely its name, specification and quantity, linked back
 * to the case through CaseID.
 */
using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;
using MapgisCity_WorkFlowForm.MIRADEX.CaseManageWcf;


namespace MapgisCity_BRITENIX_Product
{
    public class MaintenanceMaterial
    {
        /// <summary>
        /// Count is a string rather than a number, so totals need parsing by the caller. Every
        /// property starts as an empty string rather than null.
        /// </summary>
        public MaintenanceMaterial()
        {
            ID = "";
            CaseID = "";
            MaterialName = "";
            Spec = "";
            Count = "";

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
        /// 材料名称
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 材料规格
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 材料数量
        ///</summary>
        public string Count { get; set; }
    }
}
