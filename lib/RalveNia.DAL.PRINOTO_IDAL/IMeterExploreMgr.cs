/*
 * Declares meter survey records for a project: the survey info and its detail rows, the customer
 * list with import and export, and the project fees. Each member returns statusCode and errMsg
 * through out parameters besides its result, and C# requires every return path of an
 * implementation to set them. Project ids are int in some members and string in others, so callers
 * convert to whichever type the member takes.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's MeterExploreMgr (made by 224's DataAccess from 158's RalveNia.DAL.SoldeNex.MeterExploreMgr).
    /// </summary>
    public interface IMeterExploreMgr
    {
        string GetAcceptNO(int projectID, string projectType, out string statusCode, out string errMsg);
        int InsertMeterExploreInfo(MeterExploreInfo info, out string statusCode, out string errMsg);
        List<MeterExploreInfo> GetMeterExploreInfo(string projectID, out string statusCode, out string errMsg);
        int DeleteMeterExploreInfo(string projectID, out string statusCode, out string errMsg);
        /// <summary>
        /// The project id is passed apart from the list, so one call writes many detail rows for
        /// one project; InsertCustomerInfos works the same way.
        /// </summary>
        int InsertMeterExploreDetail(string projectID, List<MeterExploreDetail> details, out string statusCode, out string errMsg);
        int DeleteMeterExploreDetail(string projectID, out string statusCode, out string errMsg);
        /// <summary>
        /// Ids come packed in one string here, unlike DeleteMeterExploreDetail, which takes the
        /// whole project.
        /// </summary>
        int DeleteMeterExploreDetailByID(string ids, out string statusCode, out string errMsg);
        List<MeterExploreDetail> GetMeterExploreDetail(string projectID, out string statusCode, out string errMsg);
        int ImportCustomerInfos(string fileName, string projectID, string userTrueName, out string statusCode, out string errMsg);
        int InsertCustomerInfos(string projectID, List<CustomerInfo> customerInfos, out string statusCode, out string errMsg);
        int DeleteCustomerInfo(string customerID, string projectID, out string statusCode, out string errMsg);
        int UpdateCustomerInfo(CustomerInfo customerInfo, out string statusCode, out string errMsg);
        List<CustomerInfo> GetCustomerInfo(int ProjectID, out string statusCode, out string errMsg);
        /// <summary>
        /// The paging out value here is named pageNum, as in GetPrjFeeDetailWithPage, not totalNum
        /// as in GetCustomerDetailInfoWithPaging.
        /// </summary>
        List<CustomerInfo> GetCustomerInfosPage(int mark, string ProjectID, int pageSize, int pageIndex, string sortFields, string direction, out int pageNum, out string statusCode, out string errMsg);
        List<CustomerInfo> GetCustomerDetailInfo(int ProjectID, out string statusCode, out string errMsg);
        List<CustomerInfo> GetCustomerDetailInfoWithPaging(int ProjectID, int isHook, string caseNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg);
        string ExportCustomerInfo(int ProjectID, int mark, out string statusCode, out string errMsg);
        int UpdateProjectFeeDetail(List<ProjectFeeDetail> feeDetails, out string statusCode, out string errMsg);
        List<ProjectFeeDetail> GetProjectFeeDetail(int projectID, out string statusCode, out string errMsg);
        List<ProjectFeeDetail> GetPrjFeeDetailWithPage(string ProjectID, int pageSize, int pageIndex, string sortFields, string direction, out int pageNum, out string statusCode, out string errMsg);
        int InsertProjectFee(ProjectFee projectFee, out string statusCode, out string errMsg);
        int UpdateProjectFee(ProjectFee projectFee, out string statusCode, out string errMsg);
        List<ProjectFee> GetProjectFee(string projectID, out string statusCode, out string errMsg);
        string ExportHookInfoToxls(int ProjectID, out string statusCode, out string errMsg);
    }
}
