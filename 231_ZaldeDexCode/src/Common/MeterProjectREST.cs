/*
 * Exposes the meter-project service contract as a WCF service in which every operation is a thin
 * adapter over a business or data manager. Each call creates a fresh manager (MeterProjectMgr,
 * MeterExploreMgr, MeterMaterialMgr, AttachmentMgr, PayManager, ProjectFinishMgr,
 * ProjectFinancialMgr or WorkFlow) and forwards its arguments. For most calls it then copies the
 * manager's out statusCode and errMsg into either a Status or the say part of a Results<T>, with
 * the data in getMe. Paged queries turn their page-size and page-index strings into integers and
 * echo the page index and total record count back. The class has no fields, so calls share no
 * state and need no particular order; some operations hand back the manager's own Status or
 * Results unchanged.
 */
using System;
using System.Collections.Generic;
using System.Web;

using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using ZaldeDex.Code.Entity;
using RalveNia.DAL.PRINOTO_Model;
using RalveNia.BLL.PRINOTO_MeterProject;
using RalveNia.DAL.PRINOTO_Model.SH3H;
using CityWorkFlow.Entity;
using CityWorkFlow.Common.Flow;
using MelveTec.WorkFlowDotNet.Utility;
using RalveNia.DAL.SoldeNex;
using RalveNia.DAL.PRINOTO_Model.CaseInfo;
using ZaldeDex.Code.Module;
using RalveNia.DAL.PRINOTO_Model.HuBiao.FinancialInfo;
using System.ServiceModel.Activation;
using System.ServiceModel;
using MeterExploreMgr = RalveNia.BLL.PRINOTO_MeterProject.MeterExploreMgr;
using MeterProjectMgr = RalveNia.BLL.PRINOTO_MeterProject.MeterProjectMgr;
using AttachmentInfoMgr = RalveNia.BLL.PRINOTO_MeterProject.AttachmentInfoMgr;

namespace ZaldeDex.Code.Common
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF run several requests on one instance at once. That holds
    /// up only because the class keeps no fields and every method builds its own manager, so adding
    /// an instance field would bring shared mutable state across threads. AspNetCompatibility is
    /// allowed but not required, so the service can run with or without the ASP.NET pipeline.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MeterProjectREST: IMeterProjectREST
    {
        #region 接口
        #region 立项接口

        /// <summary>
        /// 立项接口
        /// </summary>
        /// <param name="meterApplyInfo"></param>
        /// <returns></returns>
        public Status InsertMeterApplyInfo(MeterApplyInfo meterApplyInfo)
        {
            // Unlike most operations here, this one decides the status code itself: "0000" when
            // the manager leaves errMsg null or empty, and an empty code with the manager's
            // message otherwise.
            Status s = new Status();
            string errMsg;
            MeterProjectMgr meterprojectmgr = new MeterProjectMgr();
            // errMsg is an out parameter, so the manager must assign it. The check below reads
            // only the message, never a manager status code.
            meterprojectmgr.InsertMeterProjectApplyInfo(meterApplyInfo, out errMsg);
            s.statusCode = string.IsNullOrEmpty(errMsg) ? "0000" : "";
            s.errMsg = errMsg;
            return s;
        }

        /// <summary>
        /// 随机获取3个可以勘查的人员信息
        /// </summary>
        /// <returns></returns>
        public Results<FlowUser> GetExploreMenNames()
        {
            // The manager call returns only a list, so statusCode and errMsg stay empty strings
            // and say is always blank. Even an empty list carries a blank status, so callers can
            // judge the outcome only from getMe.
            Results<FlowUser> result = new Results<FlowUser>();
            string statusCode = "";
            string errMsg = "";
            List<FlowUser> list = new MeterProjectMgr().GetExploreMenNames();
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 3H3W-TEST
        /// </summary>
        /// <returns></returns>
        public Status MeterProjectTest()
        {
            // Builds one AcceptedInfo with fixed literal values and the current time, plus a
            // single MaterialInfo, and hands both to GLInterfaceFor3H.AcceptProject. The returned
            // Status is never filled in, so whatever AcceptProject does, the caller gets the
            // Status exactly as it was constructed.
            Status status = new Status();
            AcceptedInfo accept = new AcceptedInfo();
            accept.ApplyNo = "10000";
            accept.CustomerName = "Name";
            accept.Address = "Address";
            accept.ContactPhone = "ContactPhone";
            accept.IDCard = "IDCard";
            accept.ExplorePerson = "ExplorePerson";
            accept.SuggestType = "06";
            accept.HasLargeDiameter = 1;
            accept.ExploreOrderTime = DateTime.Now;
            accept.ApplyTime = DateTime.Now;
            accept.ST = "1";

            // The single material entry reuses ApplyNo "10000" so it ties to the same application
            // number as the acceptance record built above.
            List<MaterialInfo> materialInfos = new List<MaterialInfo>();

            MaterialInfo materialInfo = new MaterialInfo();
            materialInfo.ApplyNo = "10000";
            materialInfo.FileName = "File";
            materialInfo.URL = "URL";

            materialInfos.Add(materialInfo);
            // The material list and a fresh DateTime.Now go to AcceptProject together with the
            // acceptance record. The call's outcome is not inspected here.
            GLInterfaceFor3H.AcceptProject(accept, materialInfos, DateTime.Now);
            return status;
        }
        #endregion

        #region 勘察接口

        /// <summary>
        /// Returns the acceptance number as the only element of getMe. The number is appended even
        /// when the manager returns null or empty, so callers should read say rather than the
        /// element count to detect failure.
        /// </summary>
        public Results<string> GetAcceptNO(int projectID, string projectType)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            // projectID and projectType together select the record inside the manager; both out
            // values overwrite the empty-string defaults declared above.
            string acceptNO = new MeterExploreMgr().GetAcceptNO(projectID, projectType, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(acceptNO);
            return result;
        }

        /// <summary>
        /// 插入表数计费勘察信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status InsertMeterExploreInfo(MeterExploreInfo info)
        {
            // Follows the pattern repeated through this class. The locals start as empty strings
            // only because out arguments need a variable, the manager overwrites both, and they
            // are copied verbatim into the Status.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().InsertMeterExploreInfo(info, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 修改表数计费勘察信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status UpdateMeterExploreInfo(MeterExploreInfo info, string ID)
        {
            // Builds its Status from the out values of the MeterExploreMgr call, the same way the
            // insert operation does.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().InsertMeterExploreInfo(info, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 查询工程项目的勘察信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<MeterExploreInfo> GetMeterExploreInfo(string projectID)
        {
            // getMe is replaced by the manager's list rather than appended to. If the manager
            // returns null, getMe becomes null even when say reports success.
            Results<MeterExploreInfo> result = new Results<MeterExploreInfo>();
            string statusCode = "";
            string errMsg = "";
            List<MeterExploreInfo> meterExploreInfo = new MeterExploreMgr().GetMeterExploreInfo(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            return result;
        }

        /// <summary>
        /// 删除该工程项目的表数计费勘察信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Status DeleteMeterExploreInfo(string projectID)
        {
            // Removes the survey header record for the project. The per-row survey details have
            // their own delete operations below, and this method does not call them.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().DeleteMeterExploreInfo(projectID, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// 插入表数计费勘察信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="details"></param>
        /// <returns></returns>
        public Status InsertMeterExploreDetail(string projectID, List<MeterExploreDetail> details)
        {
            // The details are sent together with the project key they belong to. An empty or null
            // list is passed through unchecked, so the manager decides what that means.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().InsertMeterExploreDetail(projectID, details, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 删除该工程项目的表数计费勘察信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Status DeleteMeterExploreDetail(string projectID)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().DeleteMeterExploreDetail(projectID, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// ids arrives as one string and is forwarded unparsed. How several identifiers are packed
        /// into it is defined by MeterExploreMgr.DeleteMeterExploreDetailByID, not here.
        /// </summary>
        public Status DeleteMeterExploreDetailByID(string ids)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().DeleteMeterExploreDetailByID(ids, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 查询该工程项目的表数计费勘察详细信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<MeterExploreDetail> GetMeterExploreDetail(string projectID)
        {
            // Same pass-through as GetMeterExploreInfo, but for the detail rows; a null list from
            // the manager likewise replaces getMe.
            Results<MeterExploreDetail> result = new Results<MeterExploreDetail>();
            string statusCode = "";
            string errMsg = "";
            List<MeterExploreDetail> meterExploreInfo = new MeterExploreMgr().GetMeterExploreDetail(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            return result;
        }

        /// <summary>
        /// 将客户工程量信息文件导入相对应项目的数据库中
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="projectID"></param>
        /// <param name="userTrueName"></param>
        /// <returns></returns>
        public Status ImportCustomerInfos(string fileName, string projectID, string userTrueName)
        {
            // The manager reads the named file and writes its rows under projectID, recording
            // userTrueName. This method does no file or argument checks, so any failure comes back
            // only through statusCode and errMsg.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().ImportCustomerInfos(fileName, projectID, userTrueName, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 插入该工程项目的表数计费客户工程量信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="customerInfos"></param>
        /// <returns></returns>
        public Status InsertCustomerInfos(string projectID, List<CustomerInfo> customerInfos)
        {
            // Sends an in-memory customer list rather than a file, unlike ImportCustomerInfos. The
            // manager decides how an empty list or duplicate entries are handled.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().InsertCustomerInfos(projectID, customerInfos, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Deletion goes through CustomerInfoAndProjectFeeLogic rather than MeterExploreMgr, which
        /// the matching update uses. The manager's integer result becomes the single element of
        /// getMe.
        /// </summary>
        public Results<int> DeleteCustomerInfo(CustomerInfo customerInfo)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            int resultCount = new CustomerInfoAndProjectFeeLogic().DeleteOneCustomerInfo(customerInfo, out statusCode, out errMsg);
            result.getMe.Add(resultCount);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// The integer from MeterExploreMgr.UpdateCustomerInfo is appended to getMe, so callers
        /// receive a one-element list plus the copied status.
        /// </summary>
        public Results<int> UpdateCustomerInfo(CustomerInfo customerInfo)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            int resultCount = new MeterExploreMgr().UpdateCustomerInfo(customerInfo, out statusCode, out errMsg);
            result.getMe.Add(resultCount);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 查询客户工程量信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<CustomerInfo> GetCustomerInfo(int projectID)
        {
            // Takes the project key as an int, while the paged variant below takes it as a string
            // and checks it for blanks.
            Results<CustomerInfo> result = new Results<CustomerInfo>();
            string statusCode = "";
            string errMsg = "";
            List<CustomerInfo> meterExploreInfo = new MeterExploreMgr().GetCustomerInfo(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            return result;
        }

        /// <summary>
        /// The only customer query that validates its input before calling the manager. For
        /// example, pageSize "20" with pageIndex "0" gives pageIndexNum 0, so the guard returns
        /// EX3001 with a parameter-error message and the manager is never called. mark, sortFields
        /// and direction are forwarded unchecked.
        /// </summary>
        public Results<CustomerInfo> GetCustomerInfoPage(int mark, string projectID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<CustomerInfo> result = new Results<CustomerInfo>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            int recordCount = 0;
            // Int32.TryParse writes 0 when parsing fails, so null, "", "abc" or a value beyond
            // Int32 range all become 0 and are then rejected by the guard below.
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);
           
            // A blank or whitespace-only projectID, or any page number below 1, ends the call
            // early. In that case getMe, currentPageIndex and totalRcdNum keep whatever Results<T>
            // starts with.
            if (string.IsNullOrWhiteSpace(projectID) || pageSizeNum <= 0 || pageIndexNum <= 0)
            {
                result.say.statusCode = "EX3001";
                result.say.errMsg = "请求参数错误";
                return result;
            }
            // The manager returns one page of rows and reports the unpaged row count through
            // recordCount, which becomes totalRcdNum below.
            List<CustomerInfo> meterExploreInfo = new MeterExploreMgr().GetCustomerInfPages(mark, projectID, pageSizeNum, pageIndexNum, sortFields, direction, out recordCount, out statusCode, out errMsg);

           
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            // Echoes the requested index rather than a value from the manager. A request past the
            // last page therefore still reports that index, with however many rows the manager
            // returned.
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;

            return result;
        }
		
		  /// <summary>
		  /// The manager produces the export and returns a single string, which is added as the
		  /// only getMe element even when it is null or empty after a failure.
		  /// </summary>
		  public Results<string> ExportCustomerInfo(int ProjectID, int mark)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            string singleFile = new MeterExploreMgr().ExportCustomerInfo(ProjectID, mark, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(singleFile);
            return result;
        }

        #region 缴费明细

        /// <summary>
        /// Forwards only the list of fee detail rows to MeterExploreMgr.UpdateProjectFeeDetail and
        /// reports its out status.
        /// </summary>
        public Status UpdateProjectFeeDetail(List<ProjectFeeDetail> feeDetails, string ID)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new MeterExploreMgr().UpdateProjectFeeDetail(feeDetails, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// 查询缴费明细
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<ProjectFeeDetail> GetProjectFeeDetail(int projectID)
        {
            // Unpaged fee-detail query keyed by an int project id. The manager's list, possibly
            // null, replaces getMe.
            Results<ProjectFeeDetail> result = new Results<ProjectFeeDetail>();
            string statusCode = "";
            string errMsg = "";
            List<ProjectFeeDetail> meterExploreInfo = new MeterExploreMgr().GetProjectFeeDetail(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            return result;
        }

        /// <summary>
        /// Applies the same validation as GetCustomerInfoPage: a blank projectID or unparsable or
        /// non-positive page values return EX3001 before any manager is created.
        /// </summary>
        public Results<ProjectFeeDetail> GetProjectFeeDetailPageable(string projectID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectFeeDetail> result = new Results<ProjectFeeDetail>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            int recordCount = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);

            if (string.IsNullOrWhiteSpace(projectID) || pageSizeNum <= 0 || pageIndexNum <= 0)
            {
                result.say.statusCode = "EX3001";
                result.say.errMsg = "请求参数错误";
                return result;
            }

            MeterExploreMgr mgr = new MeterExploreMgr();
            // GetPrjFeeDetailPages fills recordCount with the total number of matching rows, which
            // lets the client compute the page count. For example, 45 rows at pageSize 20 give
            // three pages.
            List<ProjectFeeDetail> meterExploreInfo = mgr.GetPrjFeeDetailPages(projectID, pageSizeNum, pageIndexNum, sortFields, direction, out recordCount, out statusCode, out errMsg);


            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;

            return result;
        }

        /// <summary>
        /// 将缴费信息文件导入相对应项目的数据库中
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="projectID"></param>
        /// <param name="userTrueName"></param>
        /// <returns></returns>
        public Status ImportProjectFeeInfos(string fileName, string projectID, string userTrueName)
        {
            // Uses the SoldeNex MeterExploreMgr by its full name, because the alias at the top
            // would otherwise bind the short name to the BLL class, which the other methods here
            // use.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            new RalveNia.DAL.SoldeNex.MeterExploreMgr().ImportProjectFeeInfos(fileName, projectID, userTrueName, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        public Results<string> ExportProjectFeeInfo(int ProjectID)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            // Export also runs on the SoldeNex manager, matching the import above, and the
            // returned string becomes the single getMe element.
            string singleFile = new RalveNia.DAL.SoldeNex.MeterExploreMgr().ExportProjectFeeInfo(ProjectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(singleFile);
            return result;
        }

        /// <summary>
        /// 插入工程项目的缴费信息
        /// </summary>
        /// <param name="projectFee"></param>
        /// <returns></returns>
        public Status InsertProjectFee(ProjectFee projectFee)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // Only the ProjectFee object is sent; the manager's out values decide the status that
            // is returned.
            new MeterExploreMgr().InsertProjectFee(projectFee, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 修改工程项目的缴费信息
        /// </summary>
        /// <param name="projectFee"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Status UpdateProjectFee(ProjectFee projectFee, string ID)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // Calls MeterExploreMgr.UpdateProjectFee with the fee object alone and copies its out
            // status into the result.
            new MeterExploreMgr().UpdateProjectFee(projectFee, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 查询工程项目的缴费信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<ProjectFee> GetProjectFee(string projectID)
        {
            Results<ProjectFee> result = new Results<ProjectFee>();
            string statusCode = "";
            string errMsg = "";
            // Takes the project key as a string, unlike GetProjectFeeDetail, and forwards it
            // without checking it.
            List<ProjectFee> meterExploreInfo = new MeterExploreMgr().GetProjectFee(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            return result;
        }

        #endregion 缴费明细
        #endregion 勘察接口

        #region 工单流转接口

        /// <summary>
        /// Unlike the customer and fee paged queries, there is no guard here: unparsable page
        /// values reach the manager as 0, and the manager decides what a zero size or index means.
        /// </summary>
        public Results<MeterProjectCaseInfo> GetDoingProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, string pageSize, string pageIndex,
            string sortFields, string direction, string ProjectName, string distractCenter, bool queryActiveOnly)
        {
            Results<MeterProjectCaseInfo> result = new Results<MeterProjectCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);

            // The manager's parameter order differs from this method's. The three out parameters
            // sit between direction and the trailing ProjectName, distractCenter and
            // queryActiveOnly filters, so keep the positions aligned when changing either
            // signature.
            List<MeterProjectCaseInfo> projectCaseInfo = new MeterProjectMgr().GetDoingProjectCaseInfo(UserID, applyNo,
                                                            acceptNo, activeName, pageSizeNum, pageIndexNum, sortFields, direction, out recordCount,
                                                            out statusCode, out errMsg, ProjectName, distractCenter, queryActiveOnly);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            // Paging fields are always set here, even when parsing produced 0, so a client may see
            // currentPageIndex 0.
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;
            return result;
        }

        /// <summary>
        /// Same shape as GetDoingProjectCaseInfo but with no distractCenter filter; queryActiveOnly
        /// is still forwarded last.
        /// </summary>
        public Results<MeterProjectCaseInfo> GetDoneProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, string pageSize, string pageIndex,
                                    string sortFields, string direction, string ProjectName, bool queryActiveOnly)
        {
            Results<MeterProjectCaseInfo> result = new Results<MeterProjectCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);
            List<MeterProjectCaseInfo> projectCaseInfo = new MeterProjectMgr().GetDoneProjectCaseInfo(UserID, applyNo, acceptNo, activeName,
                                                        pageSizeNum, pageIndexNum, sortFields, direction, out recordCount, out statusCode, out errMsg, ProjectName, queryActiveOnly);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;
            return result;
        }

        /// <summary>
        /// Forwards a long filter list in nearly the same order it is received. The exceptions are
        /// the three out parameters, placed right after proAcceptNo, which splits the search
        /// filters around them. The date range arguments stay strings and are interpreted by the
        /// manager.
        /// </summary>
        public Results<MeterProjectCaseInfo> GetHistoryCaseInfoWithPaging(string userid, string pageSize, string pageNum, string sortField,
                                string direction, string proApplyNo, string proAcceptNo, string ProjectName, string activeName, string activeFrom, string activeTo, bool queryActiveOnly,
                                string proState, string proCustom, string applyDateFrom, string applyDateTo, string settleDateFrom, string settleDateTo,
                                string depositDateFrom, string depositDateTo, string contractNo, string distractCenter, string station,
                                string exploreMan, string meterProperty, string meterPrjType, string depositMan, string builder)
        {
            Results<MeterProjectCaseInfo> result = new Results<MeterProjectCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageNum, out pageIndexNum);

            List<MeterProjectCaseInfo> projectCaseInfo = new MeterProjectMgr().GetHistoryCaseInfoWithPaging(userid, pageSizeNum, pageIndexNum, sortField,
                                                            direction, proApplyNo, proAcceptNo, out recordCount, out statusCode, out errMsg, ProjectName, activeName,
                                                            activeFrom, activeTo, queryActiveOnly, proState, proCustom, applyDateFrom, applyDateTo, settleDateFrom, settleDateTo,
                                                            depositDateFrom, depositDateTo, contractNo, distractCenter, station,
                                                            exploreMan, meterProperty, meterPrjType, depositMan, builder);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            // Paging metadata is reported only when paging was actually requested. For example,
            // pageSize "20", pageNum "3" and sortField "APPLYNO" set currentPageIndex 3 and the
            // total count, but an empty sortField leaves both at their Results<T> defaults even
            // though the list is still returned.
            if (pageSizeNum > 0
                && pageIndexNum > 0
                && !string.IsNullOrWhiteSpace(sortField))
            {
                result.currentPageIndex = pageIndexNum;
                result.totalRcdNum = recordCount;
            }
            return result;
        }

        /// <summary>
        /// Returns the manager's list directly, with no Results wrapper and so no status for the
        /// caller to inspect.
        /// </summary>
        public List<string> GetAllDepositManList(string UserID)
        {
            return new MeterProjectMgr().GetDepositManCollections(UserID);
        }

        /// <summary>
        /// Same pattern as the history query, narrowed to deposit cases, with the same rule that
        /// paging metadata appears only for a positive size, a positive index and a non-blank sort
        /// field.
        /// </summary>
        public Results<MeterProjectCaseInfo> GetDepositCaseInfoWithPaging(string userid, string pageSize, string pageNum, string sortField,
                               string direction, string proApplyNo, string proAcceptNo, string ProjectName, string activeName)
        {
            Results<MeterProjectCaseInfo> result = new Results<MeterProjectCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageNum, out pageIndexNum);
            List<MeterProjectCaseInfo> projectCaseInfo = new MeterProjectMgr().GetDepositCaseInfoWithPaging(userid, pageSizeNum, pageIndexNum, sortField,
                                                            direction, proApplyNo, proAcceptNo, out recordCount, out statusCode, out errMsg, ProjectName, activeName);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            // recordCount is discarded whenever this condition fails, even though the manager has
            // already filled it.
            if (pageSizeNum > 0
                && pageIndexNum > 0
                && !string.IsNullOrWhiteSpace(sortField))
            {
                result.currentPageIndex = pageIndexNum;
                result.totalRcdNum = recordCount;
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetDepositCaseInfoWithPaging for cancelled cases. The argument list and the
        /// paging-metadata rule are identical, and only the manager method differs.
        /// </summary>
        public Results<MeterProjectCaseInfo> GetCanceledCaseInfoWithPaging(string userid, string pageSize, string pageNum, string sortField,
                               string direction, string proApplyNo, string proAcceptNo, string ProjectName, string activeName)
        {
            Results<MeterProjectCaseInfo> result = new Results<MeterProjectCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageNum, out pageIndexNum);
            List<MeterProjectCaseInfo> projectCaseInfo = new MeterProjectMgr().GetCanceledCaseInfoWithPaging(userid, pageSizeNum, pageIndexNum, sortField,
                                                            direction, proApplyNo, proAcceptNo, out recordCount, out statusCode, out errMsg, ProjectName, activeName);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            if (pageSizeNum > 0
                && pageIndexNum > 0
                && !string.IsNullOrWhiteSpace(sortField))
            {
                result.currentPageIndex = pageIndexNum;
                result.totalRcdNum = recordCount;
            }
            return result;
        }

        public int GetDoingProjectCaseNum(string UserID)
        {
            // Returns the manager's count as a bare int, so there is no error channel besides
            // whatever value the manager chooses to return.
            return new MeterProjectMgr().GetDoingProjectCaseNum(UserID);
        }


        public Results<int> UpdateMeterProjectInfo(MeterProjectInfo projectInfo)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            // The manager's int flag becomes the single getMe element and its out status is copied
            // into say.
            int flag = new MeterProjectMgr().UpdateMeterProjectInfo(projectInfo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(flag);
            return result;
        }

        public Results<MeterProjectInfo> GetMeterProjectInfo(string projectID)
        {
            Results<MeterProjectInfo> result = new Results<MeterProjectInfo>();
            string statusCode = "";
            string errMsg = "";
            // A null project info adds nothing to getMe, so an empty list together with the copied
            // status tells the caller nothing was found.
            MeterProjectInfo info = new MeterProjectMgr().GetMeterProjectInfo(projectID, out statusCode, out errMsg);
            if (info != null)
                result.getMe.Add(info);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #region 勘察点
        public Results<MeterProjectGeoInfo> GetProjectKanChaInfo(string projectID)
        {
            Results<MeterProjectGeoInfo> result = new Results<MeterProjectGeoInfo>();
            string statusCode = "";
            string errMsg = "";
            // Returns at most one geo record. getMe stays empty when the manager returns null.
            MeterProjectGeoInfo info = new MeterProjectMgr().GetProjectKanChaInfo(projectID, out statusCode, out errMsg);
            if (info != null)
                result.getMe.Add(info);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        public Results<MeterProjectGeoInfo> GetProjectGeoInfos(string States)
        {
            Results<MeterProjectGeoInfo> result = new Results<MeterProjectGeoInfo>();
            string statusCode = "";
            string errMsg = "";
            // States is forwarded as one raw string. The null check means a null result keeps the
            // default getMe instead of replacing it with null, unlike most list queries in this
            // class.
            List<MeterProjectGeoInfo> infos = new MeterProjectMgr().GetProjectGeoInfos(States, out statusCode, out errMsg);
            if (infos != null)
                result.getMe = infos;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        public Results<int> UpdateProjectGeoInfo(MeterProjectGeoInfo info)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            // The update's integer result is appended to getMe, the same way as in
            // UpdateMeterProjectInfo.
            int flag = new MeterProjectMgr().UpdateProjectGeoInfo(info, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(flag);
            return result;
        }
        #endregion
        #region 表具材料库
        /// <summary>
        /// 材料库导入
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Status ImportMaterialLib(string fileName, int type)
        {
            // The material library methods return MeterMaterialMgr's own Status or Results
            // unchanged, so this class adds no status mapping for them.
            MeterMaterialMgr mgr = new MeterMaterialMgr();
            return mgr.ImportMaterialLib(fileName, type);
        }

        /// <summary>
        /// 删除材料库
        /// </summary>
        /// <param name="materialID"></param>
        /// <returns></returns>
        public Status DeleteMaterialLib(int materialID)
        {
            MeterMaterialMgr mgr = new MeterMaterialMgr();
            return mgr.DeleteMaterialLib(materialID);
        }

        /// <summary>
        /// 查询材料库
        /// </summary>
        /// <param name="name"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <param name="type"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortField"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public Results<MaterialDetail> GetMaterialLib(string name, string spec, string priceTime, string type, string pageSize, string pageNum, string sortField, string isDesc)
        {
            MeterMaterialMgr mgr = new MeterMaterialMgr();
            // Unlike the other paged queries, the page values, the sort field and isDesc are
            // passed as raw strings, so parsing and validation happen entirely inside
            // MeterMaterialMgr.
            return mgr.GetMaterialLib(name, spec, priceTime, type, pageSize, pageNum, sortField, isDesc);
        }

        /// <summary>
        /// 更新表数计费明细
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        public Results<int> UpdateMeterMaterialDetail(List<MaterialDetail> details)
        {
            MeterMaterialMgr mgr = new MeterMaterialMgr();
            // The whole detail list goes to the manager in one call, and its Results<int> comes
            // back as is.
            return mgr.UpdateMeterMaterialDetail(details);
        }

        /// <summary>
        /// 删除表数计费明细
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Results<int> DeleteMeterMaterialDetail(string ID)
        {
            MeterMaterialMgr mgr = new MeterMaterialMgr();
            // ID is a string here, while DeleteMaterialLib takes an int, and it is passed on
            // unparsed.
            return mgr.DeleteMeterMaterialDetail(ID);
        }

        /// <summary>
        /// 查询表数计费明细
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Results<MaterialDetail> GetMeterMaterialDetail(int projectID, int type)
        {
            MeterMaterialMgr mgr = new MeterMaterialMgr();
            // type is forwarded with the project id, so the manager returns the detail rows for
            // that project filtered by type.
            return mgr.GetMeterMaterialDetail(projectID, type);
        }
        #endregion

        #region 附件管理
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Status DeleteAttachmentInfo(int ID)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // AttachmentMgr builds the returned Status itself; nothing is wrapped or translated
            // here.
            return mgr.DeleteAttachmentInfo(ID);
        }

        /// <summary>
        /// 根据项目ID获取附件信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetAttachmentInfo(int projectID)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Lookup by int project id, returned exactly as AttachmentMgr builds it.
            return mgr.GetAttachmentInfo(projectID);
        }

        /// <summary>
        /// 根据项目编号获取合并的附件CADDrawing表只有一个记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="type"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetAttachmentInfos(string projectID, string type, string parent)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Convert.ToInt32 turns a null projectID into 0 and throws FormatException on
            // non-numeric text. The exception is not caught here, so it leaves the service
            // operation. type and parent pass straight through to GetAttachmentInfor.
            return mgr.GetAttachmentInfor(Convert.ToInt32(projectID), type, parent);
        }
        #endregion
        public Status SaveAttachmentInfo(List<AttachmentInfo> infos)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Saving maps to AttachmentMgr.UpdateAttachmentInfos, so the manager decides per entry
            // whether a row is inserted or updated.
            return mgr.UpdateAttachmentInfos(infos);
        }

        /// <summary>
        /// 获得附件信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetUploadedFilesForInitPanel(string projectID, string fileType)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Takes projectID as a string and forwards both arguments unchanged to
            // GetAttachmentForUploadPanel.
            return mgr.GetAttachmentForUploadPanel(projectID, fileType);          
        }

        /// <summary>
        /// 带分页查询合同模板信息
        /// </summary>
        /// <returns></returns>
        public Results<AttachmentInfo> GetAttachmentListPaging(string fileName, string uploader, string pageIndex, string pageSize, string sortFields, string direction)
        {
            // Fetches one page and the total count in two separate calls. The say status is never
            // set, so callers get no status code from this operation.
            Results<AttachmentInfo> result = new Results<AttachmentInfo>();
            // Convert.ToInt32 throws FormatException on non-numeric page values; null becomes 0.
            int curPageIndex = Convert.ToInt32(pageIndex);
            int curPageSize = Convert.ToInt32(pageSize);
            // The base filter is used only for the count query below and always limits that count
            // to rows with EXIST=1 of the contract-template file type.
            string where = " EXIST=1 and FILETYPE='合同模板'  ";
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                where += string.Format(" and FILENAME like '%{0}%'", fileName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(uploader))
            {
                where += string.Format(" and UPLOADER like '%{0}%'", uploader.Replace("'", "''"));
            }
            result.currentPageIndex = curPageIndex;
            AttachmentInfoMgr attachInfoMgr = new AttachmentInfoMgr();
            // The page query receives the raw fileName and uploader rather than the where text
            // built above. Its filtering must match that where text, or totalRcdNum will disagree
            // with the rows shown.
            result.getMe = attachInfoMgr.GetAttachmentListPaging(fileName, uploader, curPageIndex, curPageSize, sortFields, direction);
            // The count is taken straight from the table name given here, using the same
            // conditions as the page query.
            result.totalRcdNum = attachInfoMgr.GetRecordsCount("dbo.CIV_GCGL_PROJECT_FILE_INFO", where);
            return result;
        }

        /// <summary>
        /// 作为选择合同模板界面的带分页的查询
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="applyNumber"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<ContractCaseInfo> GetContractProjectList(string projectName, string applyNumber, string pageIndex, string pageSize, string sortFields, string direction)
        {
            Results<ContractCaseInfo> result = new Results<ContractCaseInfo>();
            // As in GetAttachmentListPaging, non-numeric page strings throw here instead of
            // falling back to 0.
            int curPageIndex = Convert.ToInt32(pageIndex);
            int curPageSize = Convert.ToInt32(pageSize);
            // Only EXIST=1 is fixed. Project name and application number filters are appended
            // below with their quotes doubled, for the count query alone.
            string where = " EXIST=1 ";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                where += string.Format(" and PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(applyNumber))
            {
                where += string.Format(" and APPLYNO like '%{0}%'", applyNumber.Replace("'", "''"));
            }
            result.currentPageIndex = curPageIndex;
            MeterProjectMgr meterProjectMgr = new MeterProjectMgr();
            // The list comes from the raw filter values and the total from the where text against
            // the project main table, so both must express the same filter.
            result.getMe = meterProjectMgr.GetContractProjectList(projectName, applyNumber, curPageIndex, curPageSize, sortFields, direction);
            result.totalRcdNum = meterProjectMgr.GetRecordsCount("dbo.CIV_GCGL_PROJECT_MAIN", where);
            return result;
        }

        public Results<ContractCaseInfo> GetContractProjectListWithPaging(string projectName, string applyNumber, string acceptNumber,
                                string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ContractCaseInfo> result = new Results<ContractCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);
            // The TryParse-based variant of the contract list: bad page strings become 0 instead
            // of throwing, and the total comes back through recordCount rather than a separate
            // count query.
            List<ContractCaseInfo> projectCaseInfo = new MeterProjectMgr().GetContractProjectListWithPaging(projectName, applyNumber,
                                                        acceptNumber, pageSizeNum, pageIndexNum, sortFields, direction, out recordCount, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;
            return result;
        }

        public int SaveContractNO(string projectID, string contractNO, string saveMan, string contractType)
        {
            // The manager's int is returned as is. contractType is forwarded alongside the number
            // and the saving user.
            return new MeterProjectMgr().SaveContractNO(projectID, contractNO, saveMan, contractType);
        }

        #region 表数计费下户
        public Results<MeterHookCaseInfo> GetMeterHookProjectList(string userID, string projectName, string applyNumber, string acceptNumber,
                                                                     string pageIndex, string pageSize, string sortFields, string direction)
        {
            // The signature takes pageIndex before pageSize, but the manager receives size before
            // index. The locals below keep the two apart, so swapping arguments on either side
            // would silently exchange them.
            Results<MeterHookCaseInfo> result = new Results<MeterHookCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);
            List<MeterHookCaseInfo> projectCaseInfo = new MeterProjectMgr().GetMeterHookProjectList(userID, projectName,
                                                        applyNumber, acceptNumber, pageSizeNum, pageIndexNum, sortFields, direction, out recordCount, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;
            return result;
        }

        public Results<string> GetMeterHookMenNames(string projectID)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            // The manager returns only names, so say stays blank on every call.
            List<string> list = new MeterProjectMgr().GetMeterHookMenNames(projectID);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        public Results<string> GetPartFinishMenNames(string projectID)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            // Same as GetMeterHookMenNames, with say always blank and only the list meaningful.
            List<string> list = new MeterProjectMgr().GetPartFinishMenNames(projectID);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 发起下户流程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="underTakeMan">承接人姓名</param>
        /// <param name="projectID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public int LaunchMeterHookFlow(string UserID, string underTakeMan, string projectID, string opinion)
        {
            string ErrMsg;
            // UserID must be numeric, because Convert.ToInt32 throws FormatException otherwise.
            // The manager's error text stays in the local ErrMsg, so the caller sees only the int
            // result.
            return new MeterProjectMgr().LaunchMeterHookFlow(Convert.ToInt32(UserID), underTakeMan, projectID, opinion, out ErrMsg);
        }
        public Results<CustomerInfo> GetCustomerDetailInfo(int projectID)
        {
            Results<CustomerInfo> result = new Results<CustomerInfo>();
            string statusCode = "";
            string errMsg = "";
            // Unpaged customer detail query by int project id; the list replaces getMe whether or
            // not it is null.
            List<CustomerInfo> meterExploreInfo = new MeterExploreMgr().GetCustomerDetailInfo(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            return result;
        }

        public Results<CustomerInfo> GetCustomerDetailInfoWithPaging(int projectID, int isHook, string caseNo, string pageIndex, string pageSize, string sortFields, string direction)
        {
            Results<CustomerInfo> result = new Results<CustomerInfo>();
            string statusCode = "";
            string errMsg = "";
            int totalCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);
            // isHook and caseNo narrow the rows inside the manager. Page strings that fail to
            // parse reach it as 0 because this method has no guard.
            List<CustomerInfo> meterExploreInfo = new MeterExploreMgr().GetCustomerDetailInfoWithPaging(projectID, isHook, caseNo, pageSizeNum, pageIndexNum, sortFields, direction, out totalCount, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = meterExploreInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = totalCount;
            return result;
        }

        public Results<MeterHookCaseInfo> GetDoingMeterHookCaseInfo(string UserID, string projectName, string applyNumber, string acceptNumber,
                                                                string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<MeterHookCaseInfo> result = new Results<MeterHookCaseInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);
            // Same pattern as GetMeterHookProjectList, with the same pageSize and pageIndex
            // ordering to keep straight, here listing the hook cases in progress for UserID.
            List<MeterHookCaseInfo> projectCaseInfo = new MeterProjectMgr().GetDoingMeterHookCaseInfo(UserID, projectName, applyNumber, acceptNumber,
                                                        pageSizeNum, pageIndexNum, sortFields, direction, out recordCount, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;
            return result;
        }

        /// <summary>
        /// 更新表具信息
        /// </summary>
        /// <param name="barCode"></param>
        /// <param name="steelSeal"></param>
        /// <param name="meterReading"></param>
        /// <param name="hookMan"></param>
        /// <param name="joinID"></param>
        /// <returns></returns>
        public int UpdateMeterHookBarCode(string barCode, string steelSeal, int meterReading,
                                                                string hookMan, string joinID, string oldBarCode, string oldSteelSeal, int oldMeterReading)
        {
            // The new and the previous bar code, steel seal and reading are forwarded together, so
            // the manager receives both states in one call. Its int result is returned unchanged.
            return new MeterProjectMgr().UpdateMeterHookBarCode(barCode, steelSeal, meterReading, hookMan, joinID, oldBarCode, oldSteelSeal, oldMeterReading);
        }
        public Results<MeterHookProjectInfo> GetMeterHookProjectInfo(string projectID)
        {
            Results<MeterHookProjectInfo> result = new Results<MeterHookProjectInfo>();
            string statusCode = "";
            string errMsg = "";
            // Returns a list, possibly null, without any null check, with status copied from the
            // manager.
            List<MeterHookProjectInfo> list = new MeterProjectMgr().GetMeterHookProjectInfo(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        public Results<MeterCustomerStat> GetMeterCustomerStatInfo(string projectID)
        {
            Results<MeterCustomerStat> result = new Results<MeterCustomerStat>();
            string statusCode = "";
            string errMsg = "";
            // Statistics come back as a list of MeterCustomerStat rows for the project, passed
            // through unchanged.
            List<MeterCustomerStat> list = new MeterProjectMgr().GetMeterCustomerStatInfo(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 更新台账
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public int UpdateBook(string projectID)
        {
            // Returns the manager's int directly; no status or message reaches the caller.
            return new MeterProjectMgr().UpdateBook(projectID);
        }

        /// <summary>
        /// 抄表员确认工程信息无误
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public int ConfirmWaterInfo(string projectID, string userName)
        {
            // userName is forwarded with the project so the manager can record who confirmed. The
            // int result is returned as is.
            return new MeterProjectMgr().ConfirmWaterInfo(projectID, userName);
        }

        public int GetCustomerHookNum(string projectID)
        {
            // Raw count from the manager, with no wrapper and no error channel.
            return new MeterProjectMgr().GetCustomerHookNum(projectID);
        }

        public Status UpdateContructInfo(string projectID, string contructReceiveMan)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // Only the project and the receiving person are sent; the Status is built from the
            // manager's out values.
            new MeterProjectMgr().UpdateContructInfo(projectID, contructReceiveMan, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion

        /// <summary>
        /// 发起表具核查流程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="underTakeMan">承接人姓名</param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public int LaunchMeterCheckFlow(string UserID, string underTakeMan, string projectID)
        {
            string ErrMsg;
            // Works like LaunchMeterHookFlow but without an opinion argument. A non-numeric UserID
            // throws, and the manager's error text is not returned.
            return new MeterProjectMgr().LaunchMeterCheckFlow(Convert.ToInt32(UserID), underTakeMan, projectID, out ErrMsg);
        }

        #region 账单管理

        /// <summary>
        /// 带分页查询账单信息
        /// </summary>
        /// <returns></returns>
        public Results<BillInfo> GetBillInfoWithPaging(string pageSize, string pageNum, string sortFields, string direction,
                                                        string acceptNO, string registerMan, string registerTimeFrom, string registerTimeTo,
                                                        string makeBillTimeFrom, string makeBillTimeTo, string state)
        {
            Results<BillInfo> result = new Results<BillInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageNum, out pageIndexNum);
            // Date range filters stay strings and are interpreted by the manager. The out
            // parameters come after state in the manager's list, which differs from the order
            // received here.
            List<BillInfo> list = new MeterProjectMgr().GetBillInfoWithPaging(pageSizeNum, pageIndexNum, sortFields, direction,
                                                                                acceptNO, registerMan, registerTimeFrom, registerTimeTo, makeBillTimeFrom, makeBillTimeTo,
                                                                                state, out recordCount, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;

            return result;
        }

        public List<string> GetBillInfoQueryCon()
        {
            // Returns the manager's list directly with no status wrapper.
            return new MeterProjectMgr().GetBillInfoQueryCon();
        }
        /// <summary>
        /// 删除账单信息
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public int DeleteBillInfo(int billId)
        {
            // Returns the manager's int directly for the given bill id.
            return new MeterProjectMgr().DeleteBillInfo(billId);
        }

        /// <summary>
        /// 新增或修改账单信息
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        public Status AddOrUpdateBillInfo(BillInfo billInfo)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // The manager decides whether billInfo is inserted or updated; this method only relays
            // the resulting status.
            new MeterProjectMgr().AddOrUpdateBillInfo(billInfo, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 新增或修改水表信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Status AddOrUpdateMeterInfo(WaterMeterStorsge model)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // Same relay as AddOrUpdateBillInfo, for a WaterMeterStorsge model.
            new MeterProjectMgr().AddOrUpdateMeterInfo(model, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion

        #region 表数CAD踏勘图
        public Status UpdateCADDrawingInfo(List<AttachmentInfo> infos)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Each drawing category (CAD, PS, construction, completion) has its own AttachmentMgr
            // update and query pair, and each returns the manager's result unchanged.
            return mgr.UpdateCADDrawingInfo(infos);
        }

        /// <summary>
        /// 根据项目ID获取CAD踏看图
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetCADDrawingInfo(int projectID)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Reads only the CAD category for the project; other attachment kinds come from their
            // own methods.
            return mgr.GetCADDrawingInfo(projectID);
        }

        #endregion

        #region PS图
        public Status UpdatePsDocInfo(List<AttachmentInfo> infos)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Relays AttachmentMgr.UpdatePsDocInfo's Status unchanged.
            return mgr.UpdatePsDocInfo(infos);
        }

        /// <summary>
        /// 根据项目ID获取PS图
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetPsDocInfo(int projectID)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // PS drawings for the project, returned as AttachmentMgr builds them.
            return mgr.GetPsDocInfo(projectID);
        }
        #endregion

        #region 施工完成报告上的图

        /// <summary>
        /// 更新施工图片目录
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        public Status UpdateSGDrawingInfo(List<AttachmentInfo> infos)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Updates the construction-report picture entries through their dedicated
            // AttachmentMgr method.
            return mgr.UpdateSGDrawingInfo(infos);
        }

        /// <summary>
        /// 根据项目ID获取施工图片
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetSGDrawingInfo(int projectID)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Fetches the construction-report pictures by int project id.
            return mgr.GetSGDrawingInfo(projectID);            
        }

        #endregion

        #region 竣工图片
        /// <summary>
        /// 更新竣工图片目录
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        public Status UpdateJGDrawingInfo(List<AttachmentInfo> infos)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Updates the completion picture entries through their dedicated AttachmentMgr method.
            return mgr.UpdateJGDrawingInfo(infos);
        }

        /// <summary>
        /// 根据项目ID获取竣工图片
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetJGDrawingInfo(int projectID)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Fetches the completion pictures by int project id.
            return mgr.GetJGDrawingInfo(projectID);
        }

        #endregion

        #region 结清工程明细
        public Status UpdatePayDetail1(MeterPayDetail detail)
        {
            PayManager mgr = new PayManager();
            // Single-record variant. PayManager has UpdatePayDetail overloads for one detail and
            // for a list, and this method calls the single-record one.
            return mgr.UpdatePayDetail(detail);
        }
        public Status UpdatePayDetail(List<MeterPayDetail> details)
        {
            PayManager mgr = new PayManager();
            // The list overload, so a whole set of pay details is saved in one manager call.
            return mgr.UpdatePayDetail(details);
        }
        public Status DeletePayDetail(string pay_Index)
        {
            PayManager mgr = new PayManager();
            // pay_Index is forwarded as a string; its format is defined by PayManager.
            return mgr.DeletePayDetail(pay_Index);
        }
        public List<MeterPayDetail> GetPayDetail(int projectID)
        {
            PayManager mgr = new PayManager();
            // Returns the raw list without a Results wrapper, so there is no status for the
            // caller.
            return mgr.GetPayDetail(projectID);
        }

        public Results<MeterPayDetail> GetFeeInfo(int projectId)
        {
            PayManager mgr = new PayManager();
            // Unlike GetPayDetail, this returns PayManager's Results wrapper.
            return mgr.GetFeeInfo(projectId);
        }
        #endregion

        #region 工程完工信息
       
        public Results<int> UpdateProjectBoolInfo(CompletionData info)
        {
            ProjectFinishMgr mgr = new ProjectFinishMgr();
            // ProjectFinishMgr builds the Results<int>, and this method adds nothing.
            return mgr.UpdateProjectBoolInfo(info);
        }
        public Results<CompletionData> GetProjectBoolInfo(int projectID)
        {
            ProjectFinishMgr mgr = new ProjectFinishMgr();
            // Completion data for the project, returned as ProjectFinishMgr builds it.
            return mgr.GetProjectBoolInfo(projectID);
        }

        /// <summary>
        /// 根据项目ID查询附件(结算协议和评审表签字扫描件)
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetSettlementProtocol(int projectID)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Reads through AttachmentMgr.GetSettlementProtocolInfo; the structured protocol
            // fields come from GetSettlementProtocolInfo further down instead.
            return mgr.GetSettlementProtocolInfo(projectID);
        }

        public Status SaveSettlementProtocol(SettlementProtocol sePro)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // The manager method is UpdateSettlementProtocolInfo, so this save maps onto an update
            // call. Its out status is copied into the Status.
            new MeterProjectMgr().UpdateSettlementProtocolInfo(sePro, out statusCode, out errMsg);
            status.errMsg = errMsg;
            status.statusCode = statusCode;
            return status;
        }

        public Results<SettlementProtocol> GetSettlementProtocolInfo(string projectID)
        {
            Results<SettlementProtocol> result = new Results<SettlementProtocol>();
            string errMsg = "";
            string statusCode = "";
            // A null result leaves getMe empty; the status is still copied so the caller can tell
            // why.
            SettlementProtocol info = new MeterProjectMgr().GetSettlementFieldsInfo(projectID, out statusCode, out errMsg);
            if (info != null)
                result.getMe.Add(info);
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }

        public Status UpdateSettleProtocolAttachment(List<AttachmentInfo> infos)
        {
            AttachmentMgr mgr = new AttachmentMgr();
            // Saves the settlement-protocol attachments through their own AttachmentMgr method,
            // separate from the protocol fields.
            return mgr.UpdateSettleProtocolAttachment(infos);
        }


        public Results<int> UpdateFinalAcceptance(FinalAcceptance info)
        {
            string statusCode = "";
            string errMsg = "";
            Results<int> result = new Results<int>();
            // The next three operations all take a FinalAcceptance but call different manager
            // methods, so the same object type carries different field sets depending on the
            // operation.
            int flag = new MeterProjectMgr().UpdateFinalAcceptanceInfo(info, out statusCode, out errMsg);
            result.getMe.Add(flag);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        public Results<int> UpdateconstructionTeamSettle(FinalAcceptance info)
        {
            string statusCode = "";
            string errMsg = "";
            Results<int> result = new Results<int>();
            // Routes FinalAcceptance to UpdateConstructionTeamSettle. The int flag becomes the
            // single getMe element.
            int flag = new MeterProjectMgr().UpdateConstructionTeamSettle(info, out statusCode, out errMsg);
            result.getMe.Add(flag);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        public Results<int> UpdateProjectRevnueSituation(FinalAcceptance info)
        {
            string statusCode = "";
            string errMsg = "";
            Results<int> result = new Results<int>();
            // Routes FinalAcceptance to UpdateProjectRevnueSituation, with the same result shape
            // as the other two updates.
            int flag = new MeterProjectMgr().UpdateProjectRevnueSituation(info, out statusCode, out errMsg);
            result.getMe.Add(flag);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        public FinalAcceptance GetFinalAcceptanceInfo(string projectID)
        {
            string statusCode = "";
            string errMsg = "";
            // The manager's status and message are dropped, so a failed lookup reaches the caller
            // only through whatever object, possibly null, the manager returns.
            return new MeterProjectMgr().GetFinalAcceptanceInfo(projectID, out statusCode, out errMsg);
        }

        public Results<int> UpdateFinancialInfo(FinancialSettle info)
        {
            string statusCode = "";
            string errMsg = "";
            Results<int> result = new Results<int>();
            // Same single-flag result shape as the FinalAcceptance updates, using
            // UpdateFinancialInfo.
            int flag = new MeterProjectMgr().UpdateFinancialInfo(info, out statusCode, out errMsg);
            result.getMe.Add(flag);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        public FinancialSettle GetFinancialSettleInfo(string projectID)
        {
            string statusCode = "";
            string errMsg = "";
            // Like GetFinalAcceptanceInfo, this returns the bare object and discards the out
            // status.
            return new MeterProjectMgr().GetFinancialSettleInfo(projectID, out statusCode, out errMsg);
        }
        #endregion

        #region 财务结算
        public Results<FinancialInfo> GetFinancialProject(string UserID, string pageSize, string pageIndex, string sortFields,
            string applyNO, string acceptNO, string projectName)
        {
            Results<FinancialInfo> result = new Results<FinancialInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);

            // GetFinancialProject is called as a static member, while BatchDrawbackProject below
            // creates a ProjectFinancialMgr instance. The out parameters come before the three
            // text filters in the manager's list.
            List<FinancialInfo> projectCaseInfo = ProjectFinancialMgr.GetFinancialProject(UserID, pageSizeNum, pageIndexNum, sortFields, out recordCount,
                                                        out statusCode, out errMsg, applyNO, acceptNO, projectName);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;
            return result;
        }

        public int BatchDrawbackProject(string UserID, string balanceNumber)
        {
            // Only balanceNumber reaches the manager, and its int result is returned directly.
            return new ProjectFinancialMgr().BatchDrawbackProject(balanceNumber);
        }

        /// <summary>
        /// 分页查询结算单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="applyNo"></param>
        /// <param name="acceptNo"></param>
        /// <param name="projectName"></param>
        /// <param name="settleCode"></param>
        /// <returns></returns>
        public Results<FinancialSettle> GetJieSuanDanList(string UserID, string pageSize, string pageIndex, string sortFields,
            string applyNo, string acceptNo, string projectName, string settleCode)
        {
            Results<FinancialSettle> result = new Results<FinancialSettle>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int pageSizeNum = 0;
            int pageIndexNum = 0;
            Int32.TryParse(pageSize, out pageSizeNum);
            Int32.TryParse(pageIndex, out pageIndexNum);

            // Static call again. Here the filters come before the out parameters, unlike
            // GetFinancialProject.
            List<FinancialSettle> projectCaseInfo = ProjectFinancialMgr.GetJieSuanDanList(UserID, pageSizeNum, pageIndexNum, sortFields,
                applyNo, acceptNo, projectName, settleCode, out recordCount, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = projectCaseInfo;
            result.currentPageIndex = pageIndexNum;
            result.totalRcdNum = recordCount;
            return result;
        }

        /// <summary>
        /// 获取当前结算单编号所对应的其他相关信息
        /// </summary>
        /// <param name="settleCode"></param>
        /// <returns></returns>
        public Results<FinancialInfo> GetJiSuanProjectsInSettleCode(string settleCode)
        {
            Results<FinancialInfo> result = new Results<FinancialInfo>();
            string statusCode = "";
            string errMsg = "";
            // Returns every project row under one settlement code, unpaged, with the manager's
            // status copied.
            List<FinancialInfo> list = ProjectFinancialMgr.GetJieSuanDetails(settleCode, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }
        #endregion

        #region 工作流

        /// <summary>
        /// 批量案件移交
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandOver(CaseInfo caseInfo)
        {
            // The workflow operations return WorkFlow's string result directly, so any success or
            // error text is whatever WorkFlow produces.
            return WorkFlow.CaseHandOver(caseInfo);
        }

        /// <summary>
        /// 案件撤回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseDrawBack(CaseInfo caseInfo)
        {
            // Relays WorkFlow.CaseDrawBack for one case.
            return WorkFlow.CaseDrawBack(caseInfo);
        }

        /// <summary>
        /// 案件收回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandBack(CaseInfo caseInfo)
        {
            // Relays WorkFlow.CaseHandBack for one case.
            return WorkFlow.CaseHandBack(caseInfo);
        }

        /// <summary>
        /// 案件结束
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseFinish(CaseInfo caseInfo)
        {
            // Relays WorkFlow.CaseFinish for one case.
            return WorkFlow.CaseFinish(caseInfo);
        }

        /// <summary>
        /// 批量办理
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseFinishMany(List<CaseInfo> caseInfo)
        {
            // Batch completion goes through ProjectFinancialMgr instead of WorkFlow, and returns
            // its string result unchanged.
            return ProjectFinancialMgr.CaseFinishMany(caseInfo);
        }

        /// <summary>
        /// 获取可移交的人员
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo)
        {
            // Reads stepID, direction and nextActiveID from caseInfo, so a null caseInfo throws
            // NullReferenceException before WorkFlow is reached.
            return WorkFlow.GetHandoverTree(caseInfo.stepID, caseInfo.direction, caseInfo.nextActiveID);
        }

        /// <summary>
        /// 掛起
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseDeposit(CaseInfo caseInfo)
        {
            // Relays WorkFlow.CaseDeposit; CaseUnDeposit below calls the matching WorkFlow method.
            return WorkFlow.CaseDeposit(caseInfo);
        }

        /// <summary>
        /// 取消掛起
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseUnDeposit(CaseInfo caseInfo)
        {
            // Relays WorkFlow.CaseUnDeposit for one case.
            return WorkFlow.CaseUnDeposit(caseInfo);
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseCancel(CaseInfo caseInfo)
        {
            // Relays WorkFlow.CaseCancel for one case.
            return WorkFlow.CaseCancel(caseInfo);
        }

        public Results<string> GetAllExploredPerson(string UserID)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> result = new Results<string>();
            MeterProjectMgr mgr = new MeterProjectMgr();
            // The manager's list replaces getMe, and its out status is copied afterwards, the
            // reverse of the order in most methods. Either order gives the same result.
            result.getMe=mgr.GetExploreMansForQuery(UserID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion

        #region 导出文件
        public Results<string> ExportMeterHookInfo(int ProjectID)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            // The string from ExportMeterHookInfos is added as the only getMe element, even when
            // the export fails.
            string singleFile = new MeterExploreMgr().ExportMeterHookInfos(ProjectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(singleFile);
            return result;
        }
        #endregion

        public Results<ConstructionStateModel> GetConstructionState(string projectID)
        {
            string statusCode = "";
            string errMsg = "";
            Results<ConstructionStateModel> result = new Results<ConstructionStateModel>();
            // Returns the list of construction-state rows for the project, with no null check, and
            // copies the out status into say.
            List<ConstructionStateModel> list = new MeterProjectMgr().GetConstructionState(projectID,out statusCode,out errMsg);
            result.getMe = list;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }


        public Results<ConstuctionSurpvisionModel> GetConstructionSupervision(string projectID)
        {
            string statusCode = "";
            string errMsg = "";
            Results<ConstuctionSurpvisionModel> result = new Results<ConstuctionSurpvisionModel>();
            // Same shape as GetConstructionState, calling GetConstructionSupervision; the model
            // type name is used exactly as declared.
            List<ConstuctionSurpvisionModel> list = new MeterProjectMgr().GetConstructionSupervision(projectID, out statusCode, out errMsg);
            result.getMe = list;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #endregion
        #endregion
    }
}
