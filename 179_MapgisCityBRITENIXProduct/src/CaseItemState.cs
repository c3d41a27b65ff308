/*
 * Pairs a case status label with the number of cases in that status. A new instance starts with an
 * empty label and Num set to 0.
 */
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;


namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// 案件状态
    /// </summary>
    public class CaseItemState
    {
        public CaseItemState()
        {
            Status = "";
            Num = 0;
        }
        /// <summary>
        /// 案件状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 状态对应的案件个数
        /// </summary>
        public int Num { get; set; }
    }
}
