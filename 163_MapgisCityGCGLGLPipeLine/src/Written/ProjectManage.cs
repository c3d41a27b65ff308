/*
 * Offers static calls for a project's applications (stopping water, washing, payments and the
 * project itself), with lookups by project ID and case number and updates of price, quantity, sum
 * or money by row ID. Each call throws the WebFaultException that CaseManage.Pending builds, so
 * the caller receives HTTP 501 and none of the out values is set.
 */
using System.Collections.Generic;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// The applications of a project (stopping water, washing, payments) the service calls, which no
    /// file holds. Answer 501 (README.md, 163's row).
    /// </summary>
    public static class ProjectManage
    {
        public static void ApplyStopTable(ApplyStopInfo info, out string errMsg) => throw CaseManage.Pending();
        public static void ApplyWashTable(ApplyWashInfo info, out string errMsg) => throw CaseManage.Pending();
        public static void ApplyPayment(ApplyPayMent info, out string errMsg) => throw CaseManage.Pending();
        public static void ApplyProject(ApplyProjectInfo info, out string errMsg) => throw CaseManage.Pending();
        public static List<ApplyPayMent> GetApplyPayment(string projectID, string caseNum, string type, out string status, out string errMsg) => throw CaseManage.Pending();
        public static List<ApplyWashInfo> GetApplyWash(string projectID, string caseNum, out string status, out string errMsg) => throw CaseManage.Pending();
        public static List<ApplyStopInfo> GetApplyStopWater(string projectID, string caseNum, out string status, out string errMsg) => throw CaseManage.Pending();
        public static List<ApplyProjectInfo> GetApplyProjectInfo(string projectID, string caseNum, out string status, out string errMsg) => throw CaseManage.Pending();
        /// <summary>
        /// price, num and sum are taken as three separate arguments; nothing here derives the sum
        /// from the other two.
        /// </summary>
        public static void UpdateApplyWashInfo(string ID, float price, float num, float sum, out string errMsg) => throw CaseManage.Pending();
        public static void UpdateApplyStopWaterInfo(string ID, float price, float num, float sum, out string errMsg) => throw CaseManage.Pending();
        public static void UpdateApplyPaymentInfo(string ID, string money, out string errMsg) => throw CaseManage.Pending();
        public static void UpdateProjectPaymentInfo(string ID, string money, string moneyUpper, out string errMsg) => throw CaseManage.Pending();
    }
}
