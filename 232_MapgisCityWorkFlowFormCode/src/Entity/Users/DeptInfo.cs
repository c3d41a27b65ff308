/*
 * Department record that UserCaseManager.GetDept fills from the FLOW_GROUPS ID, name and code
 * columns; the constructor sets 0 and empty strings so skipped fields stay non-null.
 */
namespace MapgisCity_WorkFlowForm.Code.Entity.Users
{
    public class DeptInfo
    {
        public DeptInfo()
        {
            DeptID = 0;
            DeptName = "";
            DeptCode = "";
        }
        /// <summary>
        /// 机构ID
        /// </summary>
        public int DeptID { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string DeptName { get; set; }
        /// <summary>
        /// 机构编码
        /// </summary>
        public string DeptCode { get; set; }
    }
}
