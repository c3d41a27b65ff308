/*
 * Gathers the business calls for a project's survey stage. These cover its accept number, survey
 * header and detail records, customer records (import, insert, update, delete, paging and export),
 * and the project's fee and meter-hook data. Every method forwards to one static data-access
 * object and returns that object's result unchanged. statusCode and errMsg are filled by the data
 * layer. No other state is kept here, and this class imposes no order on the calls.
 */
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.BLL.PRINOTO_MeterProject
{
    public class MeterExploreMgr
    {
        /// <summary>
        /// Created by the DataAccess factory before first use and shared by every instance of the
        /// class.
        /// </summary>
        private static readonly IMeterExploreMgr dal = DataAccess.CreateMeterExploreMgr();
        public string GetAcceptNO(int projectID, string projectType, out string statusCode, out string errMsg)
        {
            // Nothing is cached here, so each call goes back to the data layer for the project ID
            // and project type given.
            return dal.GetAcceptNO(projectID, projectType, out statusCode, out errMsg);
        }
        //勘探信息
        public int InsertMeterExploreInfo(MeterExploreInfo info, out string statusCode, out string errMsg)
        {
            // The whole MeterExploreInfo object is handed over as is; any required fields are
            // checked, if at all, by the data layer.
            return dal.InsertMeterExploreInfo(info, out statusCode, out errMsg);
        }
        /// <summary>
        /// Project ID is a string in the survey methods but an int in GetAcceptNO and several
        /// customer methods, so callers convert where needed.
        /// </summary>
        public List<MeterExploreInfo> GetMeterExploreInfo(string projectID, out string statusCode, out string errMsg)
        {
            return dal.GetMeterExploreInfo(projectID, out statusCode, out errMsg);
        }
        public int DeleteMeterExploreInfo(string projectID, out string statusCode, out string errMsg)
        {
            return dal.DeleteMeterExploreInfo(projectID, out statusCode, out errMsg);
        }

        //勘探分类信息
        public int InsertMeterExploreDetail(string projectID,List<MeterExploreDetail> details, out string statusCode, out string errMsg)
        {
            // The details list goes through untouched, so a null or empty list reaches the data
            // layer, which decides how to treat it.
            return dal.InsertMeterExploreDetail(projectID, details, out statusCode, out errMsg);
        }

        public int DeleteMeterExploreDetail(string projectID, out string statusCode, out string errMsg)
        {
            // Removes details by project, while DeleteMeterExploreDetailByID below removes them by
            // an ids string.
            return dal.DeleteMeterExploreDetail(projectID, out statusCode, out errMsg);

        }

        public int DeleteMeterExploreDetailByID(string ids, out string statusCode, out string errMsg)
        {
            // The ids arrive as one string; splitting or parsing it is left to the data layer.
            return dal.DeleteMeterExploreDetailByID( ids, out statusCode, out errMsg);

        }

        public List<MeterExploreDetail> GetMeterExploreDetail(string projectID, out string statusCode, out string errMsg)
        {
            return dal.GetMeterExploreDetail( projectID, out statusCode, out errMsg);
        }


        //客户信息
        public int ImportCustomerInfos(string fileName, string projectID, string userTrueName, out string statusCode, out string errMsg)
        {
            // The file named by fileName is read by the data layer; projectID and userTrueName are
            // passed along with it unchanged.
            return dal.ImportCustomerInfos(fileName,projectID, userTrueName, out statusCode, out errMsg);
        }

        public int InsertCustomerInfos(string projectID, List<CustomerInfo> customerInfos, out string statusCode, out string errMsg)
        {
            return dal.InsertCustomerInfos(projectID, customerInfos, out statusCode, out errMsg);
        }

        /// <summary>
        /// Both the customer ID and the project ID are forwarded, so the data layer receives both.
        /// </summary>
        public int DeleteCustomerInfo(string customerID, string projectID, out string statusCode, out string errMsg)
        {
            return dal.DeleteCustomerInfo(customerID, projectID, out statusCode, out errMsg);
        }

        public int UpdateCustomerInfo(CustomerInfo customerInfo, out string statusCode, out string errMsg)
        {
            return dal.UpdateCustomerInfo( customerInfo, out statusCode, out errMsg);
        }

        public List<CustomerInfo> GetCustomerInfo(int ProjectID, out string statusCode, out string errMsg)
        {
            return dal.GetCustomerInfo(ProjectID, out statusCode, out errMsg);
        }

        //可批量挂表的分页
        public List<CustomerInfo> GetCustomerInfPages(int mark, string ProjectID, int pageSize, int pageIndex, string sortFields, string direction,
              out int pageNum, out string statusCode, out string errMsg)
        {
            // Forwards to GetCustomerInfosPage; mark selects the listing and pageNum receives
            // whatever the data layer writes. Note pageSize comes before pageIndex here.
            return dal.GetCustomerInfosPage(mark, ProjectID, pageSize, pageIndex, sortFields, direction, out pageNum, out statusCode, out errMsg);

        }

        public List<CustomerInfo> GetCustomerDetailInfo(int ProjectID, out string statusCode, out string errMsg)
        {
            // Same signature as GetCustomerInfo but forwards to GetCustomerDetailInfo.
            return dal.GetCustomerDetailInfo(ProjectID, out statusCode, out errMsg);
        }

        //可批量挂表明细的分页
        public List<CustomerInfo> GetCustomerDetailInfoWithPaging(int ProjectID, int isHook, string caseNo, int pageSize, int pageIndex, string sortFields, string direction,
              out int totalNum, out string statusCode, out string errMsg)
        {
            // isHook and caseNo narrow the detail rows; totalNum is reported by the data layer,
            // not counted from the returned list.
            return dal.GetCustomerDetailInfoWithPaging(ProjectID, isHook, caseNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        public List<CustomerInfo> GetCustomerInfoWithPaging(int ProjectID, out string statusCode, out string errMsg)
        {
            return dal.GetCustomerInfo(ProjectID, out statusCode, out errMsg);
        }

        /// <summary>
        /// 导出客户信息
        /// </summary>
        public string ExportCustomerInfo(int ProjectID, int mark, out string statusCode, out string errMsg)
        {
            // Returns the string produced by the data layer for the project and mark; this method
            // adds nothing to it.
            return dal.ExportCustomerInfo(ProjectID, mark, out statusCode, out errMsg);
        }
        //工程挂表情况
        public int UpdateProjectFeeDetail( List<ProjectFeeDetail> feeDetails, out string statusCode, out string errMsg)
        {
            // The whole list of fee details is forwarded in one call, with the int result returned
            // as the data layer gives it.
            return dal.UpdateProjectFeeDetail(feeDetails, out statusCode, out errMsg);
        }

        public List<ProjectFeeDetail> GetProjectFeeDetail(int projectID, out string statusCode, out string errMsg)
        {
            return dal.GetProjectFeeDetail(projectID, out statusCode, out errMsg);
        }

        //工程挂表明细的分页
        public List<ProjectFeeDetail> GetPrjFeeDetailPages(string ProjectID, int pageSize, int pageIndex, string sortFields, string direction,
              out int pageNum, out string statusCode, out string errMsg)
        {
            // Forwards to GetPrjFeeDetailWithPage with the project ID as a string; pageNum is
            // filled by the data layer.
            return dal.GetPrjFeeDetailWithPage(ProjectID, pageSize, pageIndex, sortFields, direction, out pageNum, out statusCode, out errMsg);

        }

        /// <summary>
        /// InsertProjectFee and UpdateProjectFee both take a full ProjectFee object; this class
        /// does not decide between insert and update.
        /// </summary>
        public int InsertProjectFee( ProjectFee projectFee, out string statusCode, out string errMsg)
        {
            return dal.InsertProjectFee(projectFee, out statusCode, out errMsg);
        }

        public int UpdateProjectFee(ProjectFee projectFee, out string statusCode, out string errMsg)
        {
            return dal.UpdateProjectFee(projectFee, out statusCode, out errMsg);
        }

        /// <summary>
        /// Takes the project ID as a string, unlike GetProjectFeeDetail's int.
        /// </summary>
        public List<ProjectFee> GetProjectFee(string projectID, out string statusCode, out string errMsg)
        {
            return dal.GetProjectFee(projectID, out statusCode, out errMsg);
        }
        /// <summary>
        /// 导出已挂表信息
        /// </summary>
        public string ExportMeterHookInfos(int ProjectID,out string statusCode, out string errMsg)
        {
             // Forwards to ExportHookInfoToxls and returns its string unchanged.
             return dal.ExportHookInfoToxls(ProjectID,out statusCode, out errMsg);
        }
    }
}
