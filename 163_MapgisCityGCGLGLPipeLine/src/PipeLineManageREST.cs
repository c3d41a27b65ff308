/*
 * Turns each operation of the pipeline-project service contract into one call on a business
 * manager (CaseManage, BidSectionManage, ProjectManage, MaterialManage, QueryStatistic or
 * ProjectFeeManage) and packs what comes back into a reply object. Most operations follow one
 * shape: create a manager, call it with out parameters for statusCode and errMsg, and copy those
 * into the reply's say member. Single-value results are added to getMe, and list results replace
 * it. Paged queries parse page size and index from strings before the call. The class keeps no
 * state between calls.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.PeerResolvers;
using System.ServiceModel.Security.Tokens;
using System.ServiceModel.Web;

using Robot;
using CityServer.Lawer;

using MelveTec.WorkFlowDotNet.Framework;
using MelveTec.WorkFlowDotNet.Framework.Core;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// Implements IPipeLineManageREST with no fields of its own. Any call can run on its own, with
    /// no required order, and every piece of state lives in the managers or whatever they reach. An
    /// exception thrown by a manager is not caught anywhere in this class, so it leaves the
    /// operation unhandled and no reply object is returned.
    /// </summary>
    public class PipeLineManageREST : IPipeLineManageREST
    {
        #region 新建项目管理项目
        /// <summary>
        /// Creates the project approval record for a user and returns the manager's integer result
        /// as the only item in getMe. The userID is passed after the approval object, which is the
        /// order the manager call takes here.
        /// </summary>
        public Results<int> createCaseAndProjectApproval(string userID, ProjectApproval ppa)
        {
            Results<int> rsInt = new Results<int>();
            string statusCode, errMsg;
            // These empty strings are overwritten: C# requires the callee to assign every out
            // parameter before it returns normally, so the reply always carries the manager's own
            // statusCode and errMsg.
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            int resInt = cMan.InsertPipeProjectApprovalInfo(ppa, userID, out statusCode, out errMsg);
            // Add is called on a freshly constructed Results, so this line relies on the Results
            // constructor already providing a list in getMe. A single integer reply therefore
            // arrives as a one-item list.
            rsInt.getMe.Add(resInt);
            rsInt.say.statusCode = statusCode;
            rsInt.say.errMsg = errMsg;
            return rsInt;
        }

        /// <summary>
        /// Same shape as the create call, but no user ID is passed along; only the approval object
        /// goes to UpdatePipeProjectApprovalInfos.
        /// </summary>
        public Results<int> ModifyPipeLineProjectApprovalInfos(ProjectApproval ppa)
        {
            Results<int> rsInt = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            int resInt = cMan.UpdatePipeProjectApprovalInfos(ppa, out statusCode, out errMsg);
            rsInt.getMe.Add(resInt);
            rsInt.say.statusCode = statusCode;
            rsInt.say.errMsg = errMsg;
            return rsInt;
        }

        /// <summary>
        /// Looks up the approval data of one project. The list the manager returns replaces getMe
        /// outright, so a null from the manager would reach the client as a null getMe. The
        /// payment, wash, stop-water and permit lookups further down guard against that case.
        /// </summary>
        public Results<ProjectApproval> GetPipeLineApprovalInfo(string projectID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<ProjectApproval> rsSurvey = new Results<ProjectApproval>();
            CaseManage cMan = new CaseManage();
            rsSurvey.getMe = cMan.GetPipeLineApprovalInfo(projectID, out statusCode, out errMsg);
            rsSurvey.say.statusCode = statusCode;
            rsSurvey.say.errMsg = errMsg;
            return rsSurvey;
        }

        /// <summary>
        /// Asks the manager for a new project number built from projectType and returns it as a
        /// one-item string list in getMe.
        /// </summary>
        public Results<string> GainProjectNoDynamic(string userID, string projectType)//获取工程的编号
        {
            Results<string> rsStrNO = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            string resNO = cMan.CreatePipeLineProjectNumber(projectType, out statusCode, out errMsg);
            rsStrNO.getMe.Add(resNO);
            rsStrNO.say.statusCode = statusCode;
            rsStrNO.say.errMsg = errMsg;
            return rsStrNO;
        }
        #endregion

        #region 获取各个节点工程流程的相关信息
        //新建项目中已创建工程完善中的项目
        public Results<ProjectCaseInfo> GetDoingPipeLineCaseInfo(string userID, string projectName, string projectNo, string pageSize, string pageIndex, string sortFields, 
            string direction, string activeName)
        {
            // First of a group of paged case queries that share one body and differ only in the
            // CaseManage or BidSectionManage method they call. Paging values arrive as strings and
            // are parsed here before the call.
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            // int.TryParse writes 0 to its out argument when parsing fails, so "20" and "3" become
            // 20 and 3, while an empty, null or non-numeric value such as "abc" becomes 0. The
            // call never throws on bad input, and what a page size or index of 0 means is left to
            // the manager.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            CaseManage cMan = new CaseManage();
            // The manager receives the parsed integers plus the raw sort fields, direction and
            // node name. It reports the total row count through totalRcdNum, which the client
            // needs in order to work out the page count.
            retrnResultDB.getMe = cMan.GetDoingPipeLineCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex,
                sortFields, direction, activeName, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.totalRcdNum = totalRcdNum;
            // currentPageIndex is echoed from the parsed input, not from anything the manager
            // returns. A request with pageIndex "abc" therefore gets 0 back even if the manager
            // chose a page of its own.
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }
        //新建项目中的已完善工程中的项目
        public Results<ProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName, string projectNo, string pageSize, string pageIndex, string sortFields, 
            string direction, string activeName)
        {
            // Same parsing and packing as the doing-case query; only the manager method differs
            // (GetDonePipeLineCaseInfo).
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            CaseManage cMan = new CaseManage();
            // Every filter string is forwarded unchanged, so empty or null filters reach the
            // manager as given.
            retrnResultDB.getMe = cMan.GetDonePipeLineCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex,
                sortFields, direction, activeName, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }
        //获取所有未办结工程的工程流程信息
        public Results<ProjectCaseInfo> GetAllPipeLineCaseInfo(string userID, string projectName, string projectNo, string pageSize, string pageIndex, string sortFields,
            string direction, string activeName)
        {
            // Same paged pattern, calling GetAllPipeLineCaseInfo. The order in which totalRcdNum
            // and currentPageIndex are set below has no effect on the result.
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            CaseManage cMan = new CaseManage();
            retrnResultDB.getMe = cMan.GetAllPipeLineCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex,
                sortFields, direction, activeName, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }
        //获取工程归档相关信息 包含
        public Results<ProjectCaseInfo> GetDepositPipeLineCaseInfo(string userID, string projectName, string projectNo, string pageSize, string pageIndex, 
            string sortFields, string direction, string activeName)
        {
            // Same paged pattern, but the data comes from CaseManage.GetDepositOrCancelCaseInfo
            // rather than a method named after this operation.
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            CaseManage cMan = new CaseManage();
            retrnResultDB.getMe = cMan.GetDepositOrCancelCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex,
                sortFields, direction, activeName, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }
        /// <summary>
        /// Same paged pattern, backed by CaseManage.GetJustMainFlowProejct. That is the manager's
        /// spelling and must be kept when calling it.
        /// </summary>
        public Results<ProjectCaseInfo> GetJustMainProjectCaseInfo(string userID, string projectName, string projectNo, string pageSize, string pageIndex,
            string sortFields, string direction, string activeName)
        {
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            CaseManage cMan = new CaseManage();
            retrnResultDB.getMe = cMan.GetJustMainFlowProejct(userID, projectName, projectNo, intPageSize, currentPageIndex,
                sortFields, direction, activeName, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }

        /// <summary>
        /// A broader paged case search. Besides the paging fields it filters by abstract text,
        /// status, type and a start and end time. The times travel as strings and are not parsed or
        /// checked here.
        /// </summary>
        public Results<ProjectCaseInfo> GetPipeLineCaseInfo(string userID, string projectAbstract, string projectStatus, string projectType, string pageSize, 
            string pageIndex, string sortFields, string direction, string activeName, string startTime, string endTime)
        {
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            CaseManage cMan = new CaseManage();
            // Argument order matters: the filters come first, then the parsed page size and index,
            // sorting, node name and the two time strings, and finally the out values for total
            // count, status code and message.
            retrnResultDB.getMe = cMan.GetPipeLineCaseInfo(userID, projectAbstract, projectStatus, projectType, intPageSize, currentPageIndex,
                sortFields, direction, activeName, startTime, endTime, out totalRcdNum, out statusCode, out errMsg);
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }
        #endregion

        #region 工程流程任务业务处理
        //获取某一步程的转交任务 
        public TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo)
        {
            // Reads stepID, direction and nextActiveID from caseInfo. A null caseInfo therefore
            // throws a NullReferenceException here, before the manager is reached. The tree is
            // returned as built, with no status wrapper.
            return CaseManage.GetHandoverTree(caseInfo.stepID, caseInfo.direction, caseInfo.nextActiveID);
        }

        /// <summary>
        /// 工程流程转交的方法
        /// </summary>
        public string CaseHandOver(CaseInfo caseInfo)
        {
            // Hand-over and the other workflow actions below call static manager methods and pass
            // the manager's string reply straight back. No Status or Results object is built, so
            // whatever format that string has is the whole reply.
            return CaseManage.CaseHandOver(caseInfo);
        }
        public string CaseFinish(CaseInfo caseInfo)
        {
            // Passes the case straight to the static CaseFinish and returns its string as is.
            return CaseManage.CaseFinish(caseInfo);
        }
        public string CaseHandBack(CaseInfo caseInfo)
        {
            // Hand-back is also delegated whole to a static CaseManage method.
            return CaseManage.CaseHandBack(caseInfo);
        }
        public string CaseDeposit(CaseInfo caseInfo)
        {
            // Deposit, cancel and undeposit are handled by static BidSectionManage methods, not by
            // CaseManage like the other workflow actions in this region.
            return BidSectionManage.CaseDeposit(caseInfo);
        }
        public string CaseCancel(CaseInfo caseInfo)
        {
            // Same pass-through to BidSectionManage.CaseCancel.
            return BidSectionManage.CaseCancel(caseInfo);
        }
        public string CaseUnDeposit(CaseInfo caseInfo)
        {
            // Reverses a deposit through BidSectionManage.CaseUnDeposit and returns its string.
            return BidSectionManage.CaseUnDeposit(caseInfo);
        }
        //获取项目流程步骤
        public ResultDataTable FetchCaseProcedure(string caseNo)
        {
            // Returns the manager's ResultDataTable for the case number without wrapping it, so
            // any status reporting comes from that object itself.
            return CaseManage.FetchCaseProcedure(caseNo);
        }

        //工程完结的申请整合
        public string ApplyCaseFinish(CaseInfo caseinfo)
        {
            // The contract name ApplyCaseFinish maps to CaseManage.FinishProjectApply, which is
            // distinct from the CaseFinish action above.
            return CaseManage.FinishProjectApply(caseinfo);
        }
        #endregion

        #region 标段管理工程相关方法调用

        /// <summary>
        /// Returns a list of strings from GetDoneBoxUnderTakeMans for one project and bid section
        /// as viewed by the given user. The list replaces getMe.
        /// </summary>
        public Results<string> GetNodesLoginManDone(string userID, string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<string> rsMen = new Results<string>();
            BidSectionManage bMgr = new BidSectionManage();
            rsMen.getMe = bMgr.GetDoneBoxUnderTakeMans(userID, projectID, bidID, out statusCode, out errMsg);
            rsMen.say.statusCode = statusCode;
            rsMen.say.errMsg = errMsg;
            return rsMen;
        }
        #endregion

        #region 工程流程节点相关数据信息获取
        /// <summary>
        /// Despite its name, rsStr carries CaseInfo items. The query goes through
        /// GetCurrentUserActiveNames with the user ID and the whereType filter.
        /// </summary>
        public Results<CaseInfo> GetActiveNamesByWhereType(string UserID, string whereType)
        {
            Results<CaseInfo> rsStr = new Results<CaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            rsStr.getMe = cMan.GetCurrentUserActiveNames(UserID, whereType, out statusCode, out errMsg);
            rsStr.say.statusCode = statusCode;
            rsStr.say.errMsg = errMsg;
            return rsStr;
        }
        #endregion

        #region 电子附件模块
        /// <summary>
        /// 保存附件 
        /// </summary>
        public Results<int> SaveAttachmentInfo(List<AttachmentInfo> infos)
        {
            // The whole attachment list goes to the manager in one call, which answers with a
            // single integer rather than one result per attachment.
            Results<int> rsAtts = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            int resInt = cMan.UpdateAttachmentsInfo(infos, out statusCode, out errMsg);
            rsAtts.getMe.Add(resInt);
            rsAtts.say.statusCode = statusCode;
            rsAtts.say.errMsg = errMsg;
            return rsAtts;
        }
        //获取电子附件信息
        public Results<AttachmentInfo> GetAttachmentInfos(string projectID, string bidID, string fileType)
        {
            // Attachment lookup is narrowed by project, bid section and file type, all passed as
            // strings.
            Results<AttachmentInfo> rsAtts = new Results<AttachmentInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            rsAtts.getMe = cMan.GetAttachmentsList(projectID, bidID, fileType, out statusCode, out errMsg);
            rsAtts.say.statusCode = statusCode;
            rsAtts.say.errMsg = errMsg;
            return rsAtts;
        }
        //删除电子附件信息
        public Results<int> DeleteAttachmentInfo(string ID)
        {
            // Deletes one attachment by its string ID; the manager's integer result becomes the
            // only item in getMe.
            Results<int> rsIntAtt = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            int resInt = cMan.DeleteAttachmentInfo(ID, out statusCode, out errMsg);
            rsIntAtt.getMe.Add(resInt);
            rsIntAtt.say.statusCode = statusCode;
            rsIntAtt.say.errMsg = errMsg;
            return rsIntAtt;
        }
        #endregion

        #region 资料审查 关联客户端附件模块

        //《《《《这些附件信息的获取包含  工程、各标段下的所有附件。流程、非流程》》》
        /// <summary>
        /// 资料审查（客户端）保存附件 
        /// </summary>
        public Results<int> InsertCustomerAttachmentInfo(List<CustomerAttachment> infos)
        {
            // Client-side attachments are stored through BidSectionManage even though the local
            // variable is named cMan, as in the other customer-attachment operations.
            Results<int> rsAtts = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            int resInt = cMan.InsertCustomerAttachmentsInfo(infos, out statusCode, out errMsg);
            rsAtts.getMe.Add(resInt);
            rsAtts.say.statusCode = statusCode;
            rsAtts.say.errMsg = errMsg;
            return rsAtts;
        }

        //《获取 客户端电子附件信息》
        public Results<CustomerAttachment> GetCustomerAttachmentInfos(string projectID, string bidID, string fileType,string activeName ,string customerLabelID)
        {
            // Five string filters go to the manager in the order project, bid section, file type,
            // node name, customer label.
            Results<CustomerAttachment> rsAtts = new Results<CustomerAttachment>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            rsAtts.getMe = cMan.GetCustomerAttachmentsInfos(projectID, bidID, fileType,activeName, customerLabelID, out statusCode, out errMsg);
            rsAtts.say.statusCode = statusCode;
            rsAtts.say.errMsg = errMsg;
            return rsAtts;
        }

        //《除图层 删除客户端电子附件信息》
        public Results<int> DeleteCustomerAttachmentInfo(string ID)
        {
            // Deletes one client-side attachment by ID through BidSectionManage.
            Results<int> rsIntAtt = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            int resInt = cMan.DeleteCustomerAttachmentInfo(ID, out statusCode, out errMsg);
            rsIntAtt.getMe.Add(resInt);
            rsIntAtt.say.statusCode = statusCode;
            rsIntAtt.say.errMsg = errMsg;
            return rsIntAtt;
        }
        //根据环节名称获取客户端电子附件项 如  表现类型的 附件类型，电子签名（隐藏）节点办结时，顺便更新该值，作为审批意见
        public Results<CustomerAttachment> GetCustomerAttachmentCheckType(string projectID, string bidID, string activeName)
        {
            // Fetches client-side attachment entries for one node (activeName) of a project and
            // bid section.
            Results<CustomerAttachment> rsAtts = new Results<CustomerAttachment>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            rsAtts.getMe = cMan.GetCustomerAttachmentsByActiveName(projectID, bidID, activeName, out statusCode, out errMsg);
            rsAtts.say.statusCode = statusCode;
            rsAtts.say.errMsg = errMsg;
            return rsAtts;
        }

        //《更新 客户端电子附件项》
        public Results<int> UpdateAttachmentCodes(List<CustomerAttachment> infos)
        {
            // Updates a whole list of client-side attachments in one call and returns a single
            // integer.
            Results<int> rsAtts = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            int resInt = cMan.UpdateAttachmentCodes(infos, out statusCode, out errMsg);
            rsAtts.getMe.Add(resInt);
            rsAtts.say.statusCode = statusCode;
            rsAtts.say.errMsg = errMsg;
            return rsAtts;
        }
        #endregion

        #region 设计规划
        //更新设计环节的招投标信息
        public Results<int> UpdateDesignBiddingInfo(DesignBidding dbg)
        {
            // Each bidding section below comes as a pair: an update that returns one integer and a
            // read that returns a list. Design bidding is keyed by project only.
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsDBD = new Results<int>();
            CaseManage cMan = new CaseManage();
            int resInt = cMan.UpdateDesignBiddingInfo(dbg, out statusCode, out errMsg);
            rsDBD.getMe.Add(resInt);
            rsDBD.say.statusCode = statusCode;
            rsDBD.say.errMsg = errMsg;
            return rsDBD;
        }
        //获取设计环节的招投标信息
        public Results<DesignBidding> GetDesignBiddingInfos(string projectID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<DesignBidding> rsDBD = new Results<DesignBidding>();
            CaseManage cMan = new CaseManage();
            // The read replaces getMe with the manager's list for the project.
            rsDBD.getMe = cMan.GetDesignBiddingInfos(projectID, out statusCode, out errMsg);
            rsDBD.say.statusCode = statusCode;
            rsDBD.say.errMsg = errMsg;
            return rsDBD;
        }
        #endregion

        #region 施工程序

        /// <summary>
        /// 施工招投标信息
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public Results<int> UpdateConstructionBiddingInfo(ConstructionBidding con)
        {
            // The construction-bidding pair is keyed by project and bid section, unlike design
            // bidding.
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsConB = new Results<int>();
            CaseManage cMan = new CaseManage();
            int resInt = cMan.UpdateConstructionBiddingInfo(con, out statusCode, out errMsg);
            rsConB.getMe.Add(resInt);
            rsConB.say.statusCode = statusCode;
            rsConB.say.errMsg = errMsg;
            return rsConB;
        }

        //获取 施工招投标信息
        public Results<ConstructionBidding> GetConstructionBiddingInfos(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<ConstructionBidding> rsConB = new Results<ConstructionBidding>();
            CaseManage cMan = new CaseManage();
            // Both IDs are forwarded as strings without checks.
            rsConB.getMe = cMan.GetConstructionBiddingInfos(projectID, bidID, out statusCode, out errMsg);
            rsConB.say.statusCode = statusCode;
            rsConB.say.errMsg = errMsg;
            return rsConB;
        }
        #endregion

        #region 材料招投标信息
        //更新材料招投标信息
        public Results<int> UpdateMaterialBiddingInfo(MaterialBidding mbg)
        {
            // Updates material bidding through CaseManage.UpdateMaterialBiddingInfo.
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsMatB = new Results<int>();
            CaseManage cMan = new CaseManage();
            int resInt = cMan.UpdateMaterialBiddingInfo(mbg, out statusCode, out errMsg);
            rsMatB.getMe.Add(resInt);
            rsMatB.say.statusCode = statusCode;
            rsMatB.say.errMsg = errMsg;
            return rsMatB;
        }
        //获取材料招投标信息
        public Results<MaterialBidding> GetMaterialBiddingInfos(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<MaterialBidding> rsMatB = new Results<MaterialBidding>();
            CaseManage cMan = new CaseManage();
            // Reads material bidding by project and bid section.
            rsMatB.getMe = cMan.GetMaterialBiddingInfos(projectID, bidID, out statusCode, out errMsg);
            rsMatB.say.statusCode = statusCode;
            rsMatB.say.errMsg = errMsg;
            return rsMatB;
        }
        #endregion

        #region 监理招投标信息
        //更新监理招投标信息
        public Results<int> UpdateSupervisionBiddingInfo(SupervisionBidding sbg)
        {
            // Updates supervision bidding and returns the manager's integer in getMe.
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsSupB = new Results<int>();
            CaseManage cMan = new CaseManage();
            int resInt = cMan.UpdateSupervisionBiddingInfo(sbg, out statusCode, out errMsg);
            rsSupB.getMe.Add(resInt);
            rsSupB.say.statusCode = statusCode;
            rsSupB.say.errMsg = errMsg;
            return rsSupB;
        }
        //获取监理招投标信息
        public Results<SupervisionBidding> GetSupervisionBiddingInfos(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<SupervisionBidding> rsSupB = new Results<SupervisionBidding>();
            CaseManage cMan = new CaseManage();
            // Reads supervision bidding for one project and bid section.
            rsSupB.getMe = cMan.GetSupervisionBiddingInfos(projectID, bidID, out statusCode, out errMsg);
            rsSupB.say.statusCode = statusCode;
            rsSupB.say.errMsg = errMsg;
            return rsSupB;
        }
        #endregion

        #region 四图一表审批
        //更新四图一表审批信息
        public Results<int> UpdateConstructionAuditInfo(ConstructionChartAudit cat)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsConA = new Results<int>();
            CaseManage cMan = new CaseManage();
            // The contract method UpdateConstructionAuditInfo calls
            // UpdateConstructionChartAuditInfo, whose name differs from it.
            int resInt = cMan.UpdateConstructionChartAuditInfo(cat, out statusCode, out errMsg);
            rsConA.getMe.Add(resInt);
            rsConA.say.statusCode = statusCode;
            rsConA.say.errMsg = errMsg;
            return rsConA;
        }

        //获取四图一表审批信息
        public Results<ConstructionChartAudit> GetConstructionChartAuditInfos(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<ConstructionChartAudit> rsConA = new Results<ConstructionChartAudit>();
            CaseManage cMan = new CaseManage();
            // Reads audit records by project and bid section.
            rsConA.getMe = cMan.GetConstructionChartAuditInfos(projectID, bidID, out statusCode, out errMsg);
            rsConA.say.statusCode = statusCode;
            rsConA.say.errMsg = errMsg;
            return rsConA;
        }
        #endregion

        #region 施工准备
        //保留
        public Results<int> UpdateConstructionPrepare(FinishCheck fck)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsFck = new Results<int>();
            CaseManage cMan = new CaseManage();
            // Takes a FinishCheck, the same type used by the finish-check and hand-over updates,
            // and passes it to updateConstructionsPrepareInfos.
            int resInt = cMan.updateConstructionsPrepareInfos(fck, out statusCode, out errMsg);
            rsFck.getMe.Add(resInt);
            rsFck.say.statusCode = statusCode;
            rsFck.say.errMsg = errMsg;
            return rsFck;
        }
        #endregion

        #region 竣工资料检查
        //更新竣工资料检查信息
        public Results<int> UpdateJGDataCheckInfo(JGDataCheck jdc)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsJdc = new Results<int>();
            CaseManage cMan = new CaseManage();
            // The completion-data check update forwards the JGDataCheck object whole.
            int resInt = cMan.UpdateJGDataCheckInfo(jdc, out statusCode, out errMsg);
            rsJdc.getMe.Add(resInt);
            rsJdc.say.statusCode = statusCode;
            rsJdc.say.errMsg = errMsg;
            return rsJdc;
        }
        //获取竣工资料检查信息
        public Results<JGDataCheck> GetJGDataCheckInfos(string projectID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<JGDataCheck> rsJdc = new Results<JGDataCheck>();
            CaseManage cMan = new CaseManage();
            // This read is keyed by project only, without a bid section.
            rsJdc.getMe = cMan.GetJGDataCheckInfo(projectID, out statusCode, out errMsg);
            rsJdc.say.statusCode = statusCode;
            rsJdc.say.errMsg = errMsg;
            return rsJdc;
        }
        #endregion

        #region 自检报告
        //获取自检报告
        public Results<ConstructionReport> GetConstructionReports(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<ConstructionReport> cptsResult = new Results<ConstructionReport>();
            CaseManage cMan = new CaseManage();
            // Reads self-check reports for one project and bid section.
            cptsResult.getMe = cMan.GetConstructionReportInfos(projectID, bidID, out statusCode, out errMsg);
            cptsResult.say.statusCode = statusCode;
            cptsResult.say.errMsg = errMsg;
            return cptsResult;
        }

        //删除单个的自检报告
        public Results<int> DelConstructionReports(ConstructionReport cpt)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> delCptsResult = new Results<int>();
            CaseManage cMan = new CaseManage();
            int resInt = cMan.DelConstructionReportInfos(cpt, out statusCode, out errMsg);
            // Here status and message are set before the integer is added to getMe; the order has
            // no effect on the reply.
            delCptsResult.say.statusCode = statusCode;
            delCptsResult.say.errMsg = errMsg;
            delCptsResult.getMe.Add(resInt);
            return delCptsResult;
        }
        #endregion

        #region 各标段名称查询
        /// <summary>
        /// 获取移动应用下的各种事件类型 及 业务记录条数  ---------该功能  未启用
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="bidID"></param>
        /// <returns></returns>
        public Results<MobileEvents> GetProjectMobileEventsInfo(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<MobileEvents> metsResult = new Results<MobileEvents>();
            BidSectionManage cMan = new BidSectionManage();
            // Reads mobile event details through BidSectionManage for one project and bid section.
            metsResult.getMe = cMan.GetMobileEventsDetail(projectID, bidID, out statusCode, out errMsg);
            metsResult.say.statusCode = statusCode;
            metsResult.say.errMsg = errMsg;
            return metsResult;
        }

        //除图层 根据事件种类删除记录
        public Results<int> DelProjectMobileEvents(MobileEvents mes)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> delMetsResult = new Results<int>();
            BidSectionManage cMan = new BidSectionManage();
            // Deletes the events described by the MobileEvents object and returns the manager's
            // integer.
            int resInt = cMan.DeleteMobileEvents(mes, out statusCode, out errMsg);
            delMetsResult.say.statusCode = statusCode;
            delMetsResult.say.errMsg = errMsg;
            delMetsResult.getMe.Add(resInt);
            return delMetsResult;
        }
        #endregion

        #region 工程完成检查
        //更新工程完成检查信息
        public Results<int> UpdateFinishCheckInfo(FinishCheck fck)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsFck = new Results<int>();
            CaseManage cMan = new CaseManage();
            // Shares the FinishCheck type with the construction-preparation and hand-over updates;
            // only the manager method differs.
            int resInt = cMan.UpdateFinishCheckInfo(fck, out statusCode, out errMsg);
            rsFck.getMe.Add(resInt);
            rsFck.say.statusCode = statusCode;
            rsFck.say.errMsg = errMsg;
            return rsFck;
        }
        //获取工程完成检查信息
        public Results<FinishCheck> GetFinishCheckInfos(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<FinishCheck> rsFck = new Results<FinishCheck>();
            CaseManage cMan = new CaseManage();
            // Reads finish-check records by project and bid section.
            rsFck.getMe = cMan.GetFinishCheckInfos(projectID, bidID, out statusCode, out errMsg);
            rsFck.say.statusCode = statusCode;
            rsFck.say.errMsg = errMsg;
            return rsFck;
        }
        #endregion

        #region 管道工程 竣工结算
        //更新管道工程竣工结算信息
        public Results<int> UpdatePLineSettleGDInfo(PipeLineSettleInfo psi)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsPSI = new Results<int>();
            CaseManage cMan = new CaseManage();
            // The settlement update goes to UpdateFinishPLineInfo, and the read and delete below
            // go to GetFinishPLineInfos and DeletePLineInfo.
            int resInt = cMan.UpdateFinishPLineInfo(psi, out statusCode, out errMsg);
            rsPSI.getMe.Add(resInt);
            rsPSI.say.statusCode = statusCode;
            rsPSI.say.errMsg = errMsg;
            return rsPSI;
        }

        //获取管道工程竣工结算
        public Results<PipeLineSettleInfo> GetPLineSettleInfos(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<PipeLineSettleInfo> rsPSI = new Results<PipeLineSettleInfo>();
            CaseManage cMan = new CaseManage();
            // Reads settlement records for one project and bid section.
            rsPSI.getMe = cMan.GetFinishPLineInfos(projectID, bidID, out statusCode, out errMsg);
            rsPSI.say.statusCode = statusCode;
            rsPSI.say.errMsg = errMsg;
            return rsPSI;
        }

        //【除图层】删除管道工程竣工结算信息
        public Results<int> DelPLineSettleGDInfo(PipeLineSettleInfo psi)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsPSI = new Results<int>();
            CaseManage cMan = new CaseManage();
            // Deletion takes the whole settlement object rather than an ID.
            int resInt = cMan.DeletePLineInfo(psi, out statusCode, out errMsg);
            rsPSI.getMe.Add(resInt);
            rsPSI.say.statusCode = statusCode;
            rsPSI.say.errMsg = errMsg;
            return rsPSI;
        }
        #endregion

        #region 施工结算 8jiegou
        /// <summary>
        /// 施工结算
        /// </summary>
        /// <param name="cob"></param>
        /// <returns></returns>
        public Results<int> UpdateConstructionSettleMentInfo(ConstructionBidding cob)
        {
            Results<int> rsCob = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            // Construction settlement reuses the ConstructionBidding type from the bidding update
            // but calls a separate manager method, UpdateConstructionSettleMent.
            int resInt = cMan.UpdateConstructionSettleMent(cob, out statusCode, out errMsg);
            rsCob.getMe.Add(resInt);
            rsCob.say.statusCode = statusCode;
            rsCob.say.errMsg = errMsg;
            return rsCob;
        }

        /// <summary>
        /// 材料结算
        /// </summary>
        /// <param name="mbd"></param>
        /// <returns></returns>
        public Results<int> UpdateMaterialSettleMentInfo(MaterialBidding mbd)
        {
            Results<int> rsMbd = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            // Material settlement likewise reuses MaterialBidding and calls
            // UpdateMaterialSettleMent.
            int resInt = cMan.UpdateMaterialSettleMent(mbd, out statusCode, out errMsg);
            rsMbd.getMe.Add(resInt);
            rsMbd.say.statusCode = statusCode;
            rsMbd.say.errMsg = errMsg;
            return rsMbd;
        }

        /// <summary>
        /// 监理结算
        /// </summary>
        /// <param name="sbd"></param>
        /// <returns></returns>
        public Results<int> UpdateSupervisionSettleMentInfo(SupervisionBidding sbd)
        {
            Results<int> rsSbd = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CaseManage cMan = new CaseManage();
            // Supervision settlement reuses SupervisionBidding and calls
            // UpdateSupervisionSettleMent.
            int resInt = cMan.UpdateSupervisionSettleMent(sbd, out statusCode, out errMsg);
            rsSbd.getMe.Add(resInt);
            rsSbd.say.statusCode = statusCode;
            rsSbd.say.errMsg = errMsg;
            return rsSbd;
        }
        #endregion

        #region 工程预算
        //工程预算  管理登记
        public Results<int> UpdateProjectBudgetInfo(ProjectBudget pbd)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsPbg = new Results<int>();
            CaseManage cMan = new CaseManage();
            // Records the project budget through UpdateProjectBudgetInfos.
            int resInt = cMan.UpdateProjectBudgetInfos(pbd, out statusCode, out errMsg);
            rsPbg.getMe.Add(resInt);
            rsPbg.say.statusCode = statusCode;
            rsPbg.say.errMsg = errMsg;
            return rsPbg;
        }
        //获取  工程预算  管理登记
        public Results<ProjectBudget> GetProjectBudgetInfos(string projectID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<ProjectBudget> rsPbg = new Results<ProjectBudget>();
            CaseManage cMan = new CaseManage();
            // Reads the budget for one project, with no bid section filter.
            rsPbg.getMe = cMan.GetProjectBudgetInfos(projectID, out statusCode, out errMsg);
            rsPbg.say.statusCode = statusCode;
            rsPbg.say.errMsg = errMsg;
            return rsPbg;
        }
        #endregion

        #region 更新工程移交书Project_HandOver_Table表
        public Results<int> UpdateProjectHandOverInfo(FinishCheck pho)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsHov = new Results<int>();
            CaseManage cMan = new CaseManage();
            // The hand-over document is written from a FinishCheck object through
            // UpdateProjectHandOverInfo.
            int resInt = cMan.UpdateProjectHandOverInfo(pho, out statusCode, out errMsg);
            rsHov.getMe.Add(resInt);
            rsHov.say.statusCode = statusCode;
            rsHov.say.errMsg = errMsg;
            return rsHov;
        }
        #endregion

        #region 停水单（业务申请）

        //是否能获取到工程编号
        /// <summary>
        /// 申请停水
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status ApplyStopTable(ApplyStopInfo info)
        {
            // The apply operations build their own status codes instead of taking them from the
            // manager. The reply starts as success with "0000" and switches to "0001" only when
            // the manager reports a message.
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            ProjectManage.ApplyStopTable(info, out errMsg);
            // Success is decided only by errMsg: null and empty both count as success. For
            // example, errMsg "x" gives statusCode "0001" with errMsg "x", and an empty errMsg
            // gives "0000" with errMsg left as Status initialises it.
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }

        }

        //是否能获取到工程编号
        /// <summary>
        /// 申请冲洗
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status ApplyWashTable(ApplyWashInfo info)
        {
            // Same success and failure mapping as ApplyStopTable, for the wash request.
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            ProjectManage.ApplyWashTable(info, out errMsg);
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }

        }

        //是否能获取到工程编号
        /// <summary>
        /// 申请付款
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status ApplyPayment(ApplyPayMent info)
        {
            // Same mapping for the payment request; nothing the manager returns other than errMsg
            // affects the reply.
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            ProjectManage.ApplyPayment(info, out errMsg);
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }

        }

        //是否能获取到工程编号
        /// <summary>
        /// 施工许可申请
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status ApplyProject(ApplyProjectInfo info)
        {
            // Same mapping for the construction permit request.
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            ProjectManage.ApplyProject(info, out errMsg);
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }

        }

        //获取信息（关联工程获取关联工程上的统一流水号）  查看时选择这个
        public Results<ApplyPayMent> GetApplyPayment(string projectID, string caseNum, string type)
        {
            Results<ApplyPayMent> outInfos = new Results<ApplyPayMent>();
            string status, errMsg;
            // status and errMsg are not initialised here because the manager must assign both as
            // out parameters.
            List<ApplyPayMent> resInfos = ProjectManage.GetApplyPayment(projectID, caseNum, type, out status, out errMsg);
            // When the manager returns null, getMe keeps whatever list Results was constructed
            // with, so the client does not receive a null list from this operation.
            if (resInfos != null)
                outInfos.getMe = resInfos;
            outInfos.say.statusCode = status;
            outInfos.say.errMsg = errMsg;
            return outInfos;
        }

        //获取信息（关联工程获取关联工程上的统一流水号）  查看时选择这个
        public Results<ApplyWashInfo> GetApplyWash(string projectID, string caseNum)
        {
            Results<ApplyWashInfo> outInfos = new Results<ApplyWashInfo>();
            string status, errMsg;

            // Same null guard as the payment lookup, without a type filter.
            List<ApplyWashInfo> resInfos = ProjectManage.GetApplyWash(projectID, caseNum, out status, out errMsg);
            if (resInfos != null)
                outInfos.getMe = resInfos;
            outInfos.say.statusCode = status;
            outInfos.say.errMsg = errMsg;
            return outInfos;
        }

        //获取信息（关联工程获取关联工程上的统一流水号）  查看时选择这个
        public Results<ApplyStopInfo> GetApplyStopWater(string projectID, string caseNum)
        {
            Results<ApplyStopInfo> outInfos = new Results<ApplyStopInfo>();
            string status, errMsg;

            // Stop-water records are looked up by project and case number, with the same null
            // guard.
            List<ApplyStopInfo> resInfos = ProjectManage.GetApplyStopWater(projectID, caseNum, out status, out errMsg);
            if (resInfos != null)
                outInfos.getMe = resInfos;
            outInfos.say.statusCode = status;
            outInfos.say.errMsg = errMsg;
            return outInfos;
        }

        //获取信息（关联工程获取关联工程上的统一流水号）  查看时选择这个
        public Results<ApplyProjectInfo> GetApplyProjectInfo(string projectID, string caseNum)
        {
            Results<ApplyProjectInfo> outInfos = new Results<ApplyProjectInfo>();
            string status, errMsg;
            // Permit records use the same lookup and null guard.
            List<ApplyProjectInfo> resInfos = ProjectManage.GetApplyProjectInfo(projectID, caseNum, out status, out errMsg);
            if (resInfos != null)
                outInfos.getMe = resInfos;
            outInfos.say.statusCode = status;
            outInfos.say.errMsg = errMsg;
            return outInfos;
        }

        //点击获取工程名称、统一流水号（工程没有创建时默认工程名称必须为必填项！）
        public Status UpdateApplyWashInfo(string ID, float price, float num, float sum)
        {
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            // Price, quantity and sum are forwarded exactly as supplied. This method does not work
            // out sum from price and num, so a caller sending price 2.5 and num 4 must send sum
            // itself.
            ProjectManage.UpdateApplyWashInfo(ID, price, num, sum, out errMsg);
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }
        }

        //点击获取工程名称、统一流水号（工程没有创建时默认工程名称必须为必填项！）
        public Status UpdateApplyStopWaterInfo(string ID, float price, float num, float sum)
        {
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            // Same float-based update and "0000"/"0001" mapping as the wash update.
            ProjectManage.UpdateApplyStopWaterInfo(ID, price, num, sum, out errMsg);
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }

        }

        /// <summary>
        /// 施工进度款
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="money"></param>
        /// <returns></returns>
        public Status UpdateApplyPaymentInfo(string ID, string money)
        {
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            // The amount travels as a string and is not parsed here.
            ProjectManage.UpdateApplyPaymentInfo(ID, money, out errMsg);
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }
        }

        public Status UpdateProjectPaymentInfo(string ID, string money, string moneyUpper)
        {
            Status rsed = new Status();
            rsed.statusCode = "0000";
            string errMsg;
            // Forwards both the amount and moneyUpper as strings and applies the usual
            // errMsg-based status mapping.
            ProjectManage.UpdateProjectPaymentInfo(ID, money, moneyUpper, out errMsg);
            if (string.IsNullOrEmpty(errMsg))
                return rsed;
            else
            {
                rsed.statusCode = "0001";
                rsed.errMsg = errMsg;
                return rsed;
            }

        }
        #endregion

        #region 材料统计相关
        //申请或监管材料查看
        public Results<AppliedMaterial> GetAppliedOrSupervisedMaterial(string UserID, string queryType, string materialType, string materialName, string materialMan, string projectName, string projectID, string printStatus,
            string applyStatus, int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Unlike the case queries, the material queries take pageSize and pageIndex as
            // integers, so no TryParse step is needed and currentPageIndex echoes the caller's
            // value.
            Results<AppliedMaterial> rs = new Results<AppliedMaterial>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            MaterialManage cMan = new MaterialManage();
            // queryType is passed ahead of UserID here, the reverse of this method's own parameter
            // order, so care is needed if either signature changes.
            rs.getMe = cMan.GetAppliedOrSupervisedMaterial(queryType, UserID, materialType, materialName, materialMan, projectName, projectID, printStatus, applyStatus,
                pageSize, pageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
            rs.totalRcdNum = totalRcdNum;
            rs.currentPageIndex = pageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }

        //工程材料出入库信息
        public Results<AppliedMaterial> GetMaterialStorage(string UserID, string queryType, string materialType, string materialName, string materialSpec, string extralProjectType,
            int pageSize, int pageIndex, string sortFields, string direction)
        {
            Results<AppliedMaterial> rs = new Results<AppliedMaterial>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            MaterialManage cMan = new MaterialManage();
            // Same swapped queryType and UserID order as the applied-material query; the remaining
            // filters keep their order.
            rs.getMe = cMan.GetMaterialStorage(queryType, UserID, materialType, materialName, materialSpec, extralProjectType,
                pageSize, pageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
            rs.totalRcdNum = totalRcdNum;
            rs.currentPageIndex = pageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;

        }

        //保存材料类型信息
        public string GenerateNewMaterialType(string userId, string typeName)
        {
            MaterialManage cMan = new MaterialManage();
            // Returns the manager's string directly, with no status wrapper.
            return cMan.GenerateNewMaterialType(userId, typeName);
        }

        //根据材料类型名称  进行入库  出库 异常报损操作
        public MiscObj MaterialMiscOp(MiscObj obj)
        {
            MaterialManage cMan = new MaterialManage();
            // The MiscObj goes in and a MiscObj comes back from the manager unchanged by this
            // layer.
            return cMan.MaterialMiscOp(obj);
        }

        //材料编辑
        public Results<int> EditMaterial(string userId, AppliedMaterial ml)
        {
            Results<int> rs = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            MaterialManage cMan = new MaterialManage();
            // Only the material object reaches the manager; the userId parameter is not forwarded.
            int resInt = cMan.EditMaterial(ml, out statusCode, out errMsg);
            rs.getMe.Add(resInt);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }

        //材料编制  材料审核 旁站监管查询
        public Results<AppliedMaterial> GetAppliedOrSupervisedMaterialApply(string planName, string UserID, string queryType, string materialType, string materialName, string materialMan, string projectName, string projectID, string printStatus,
            string applyStatus, int pageSize, int pageIndex, string sortFields, string direction)
        {
            Results<AppliedMaterial> rs = new Results<AppliedMaterial>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            MaterialManage cMan = new MaterialManage();
            // planName leads, then queryType and UserID in that swapped order, then the same
            // filters as the plain applied-material query.
            rs.getMe = cMan.GetAppliedOrSupervisedMaterialApply(planName, queryType, UserID, materialType, materialName, materialMan, projectName, projectID, printStatus, applyStatus,
                pageSize, pageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
            rs.totalRcdNum = totalRcdNum;
            rs.currentPageIndex = pageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }
        //材料打印  筛选的
        public Results<AppliedMaterial> GetAppliedOrSupervisedMaterialPrint(string userId, string printStatus, string prjName, string applyDate1, string applyDate2,
                                                                             int pageSize, int pageIndex, string sortFields, string direction)
        {
            Results<AppliedMaterial> rs = new Results<AppliedMaterial>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            MaterialManage cMan = new MaterialManage();
            // The two apply dates are forwarded as raw strings with no parsing or range check
            // here.
            rs.getMe = cMan.GetAppliedOrSupervisedMaterialPrint(userId, printStatus, prjName, applyDate1, applyDate2,
                                                                pageSize, pageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
            rs.totalRcdNum = totalRcdNum;
            rs.currentPageIndex = pageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }
        #endregion

        #region 项目信息统计相关

        //按条件统计工程进度款支付情况
        public Results<ProjectProgressPayment> GetProjectProgressPaymentList(string projectName, string projectNo, string applyStartDate, string applyEndDate, string type,
            string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectProgressPayment> retrnResultDB = new Results<ProjectProgressPayment>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            // Statistics queries parse string paging with TryParse, as the case queries do, but go
            // through QueryStatistic.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            QueryStatistic queryMan = new QueryStatistic();
            retrnResultDB.getMe = queryMan.GetProjectProgressPaymentList(projectName, projectNo, applyStartDate, applyEndDate, type, intPageSize, currentPageIndex,
                sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }

        //按条件统计工程用量情况
        public StatisticResults<ProjectWaterUsage> GetProjectWaterUsageList(string projectName, string projectNo, string applyType, string applyYear, string applyMonth,
            string pageSize, string pageIndex, string sortFields, string direction)
        {
            StatisticResults<ProjectWaterUsage> retrnResultDB = new StatisticResults<ProjectWaterUsage>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);
            QueryStatistic queryMan = new QueryStatistic();

            // The manager fills two aggregate figures through out parameters alongside the page of
            // rows. They are copied into statisticNum1 and statisticNum2 of the StatisticResults
            // reply.
            float statisticNum1 = 0, statisticNum2 = 0;
            retrnResultDB.getMe = queryMan.GetProjectWaterUsageList(projectName, projectNo, applyType, applyYear, applyMonth, intPageSize, currentPageIndex,
                sortFields, direction, out statisticNum1, out statisticNum2, out totalRcdNum, out statusCode, out errMsg);
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;

            // Copying the statistics last does not change them; they come from the same manager
            // call as the rows.
            retrnResultDB.statisticNum1 = statisticNum1;
            retrnResultDB.statisticNum2 = statisticNum2;
            return retrnResultDB;
        }


        //按条件统计工程申请单情况--VFA(Verified_Form_Apply) Ticket
        public Results<ProjectVerifiedForm> GetVerifiedFormList(string userID, string formApprovalType, string projectName, string projectNo,
            string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectVerifiedForm> retrnResultDB = new Results<ProjectVerifiedForm>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            QueryStatistic queryMan = new QueryStatistic();
            // The verified-form query filters by user, approval type, project name and number
            // before paging.
            retrnResultDB.getMe = queryMan.GetVerifiedFormList(userID, formApprovalType, projectName, projectNo, intPageSize, currentPageIndex,
                sortFields, direction, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }

        #endregion

        #region 标段管理表信息相关方法接口包含获取  创建标  合并标 分解标 工程施工流程信息

        #region 获取所有可进入工程标段流程的项目信息
        public Results<ProjectCaseInfo>
            GetBidSectionProject(string userID, string projectName, string projectNo, string pageSize, string pageIndex,
                string sortFields, string direction, string activeName)
        {
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            BidSectionManage bmg = new BidSectionManage();
            // Bid-section candidates are fetched through
            // BidSectionManage.GetNeedBidSectionCaseInfos using the same parsed paging values as
            // the case queries.
            retrnResultDB.getMe = bmg.GetNeedBidSectionCaseInfos(userID, projectName, projectNo, intPageSize, currentPageIndex, sortFields,
                direction, activeName, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }
        #endregion

        #region 任务转交中标段处理
        /// <summary>
        /// 获取项目的所有的标段信息
        /// </summary>
        public Results<BidSectionCaseInfo> GetProjectAllBidSectionInfo(string userID, string projectID)
        {
            // Unlike most operations, these locals are initialised in their declarations; the
            // manager still overwrites them as out parameters.
            string statusCode = "", errMsg = "";
            BidSectionManage projMan = new BidSectionManage();
            // Initializer order matters. getMe is assigned first, which runs the manager call and
            // fills statusCode and errMsg; the nested say initializer then reads them. Listing say
            // first would copy the values from before the call. The nested form also sets
            // properties on the existing say object rather than creating a new one.
            return new Results<BidSectionCaseInfo>()
            {
                getMe = projMan.GetProjectBidSectionInfos(userID, projectID, out statusCode, out errMsg),
                say = { statusCode = statusCode, errMsg = errMsg }
            };
        }

        /// <summary>
        /// 保存项目的新的标段
        /// </summary>
        public Results<int> InsertNewBidSectionForProject(BidSectionCaseInfo bci)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsBci = new Results<int>();
            BidSectionManage bMgr = new BidSectionManage();
            // Adds a bid section to a project and returns the manager's integer.
            int resInt = bMgr.ProjectAddNewBidSection(bci, out statusCode, out errMsg);
            rsBci.getMe.Add(resInt);
            rsBci.say.statusCode = statusCode;
            rsBci.say.errMsg = errMsg;
            return rsBci;
        }

        /// <summary>
        /// ----------------已合并的标除标段
        /// </summary>
        public Results<int> DeleteProjectBidSection(BidSectionCaseInfo bci)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> rsBci = new Results<int>();
            BidSectionManage bMgr = new BidSectionManage();
            // Removes a bid section described by the BidSectionCaseInfo object.
            int resInt = bMgr.DeleteProjectBidSection(bci, out statusCode, out errMsg);
            rsBci.getMe.Add(resInt);
            rsBci.say.statusCode = statusCode;
            rsBci.say.errMsg = errMsg;
            return rsBci;
        }
        #endregion

        #region 获取可合并工程列表
        //可合并工程列表获取  踏勘阶段节点  且合并标复选框选中“是”
        public Results<ProjectCaseInfo> GetBidMergedProjects(string userID, string projectName, string projectNo, string pageSize, string pageIndex,
                string sortFields, string direction, string activeName)
        {
            Results<ProjectCaseInfo> retrnResultDB = new Results<ProjectCaseInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);

            BidSectionManage bmg = new BidSectionManage();
            // The mergeable-project list comes from GetProjectListCanHandOver with the usual
            // parsed paging.
            retrnResultDB.getMe = bmg.GetProjectListCanHandOver(userID, projectName, projectNo, intPageSize, currentPageIndex, sortFields,
                direction, activeName, out totalRcdNum, out statusCode, out errMsg);

            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            return retrnResultDB;
        }
        #endregion

        #region 施工进度表
        //（登记中标）
        public Results<int> EditConstructionProgress(ConstructionProgress cpr)
        {
            Results<int> rsCpr = new Results<int>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            // Construction progress records are edited through
            // BidSectionManage.EditConstructionProgressRecords.
            int resInt = cMan.EditConstructionProgressRecords(cpr, out statusCode, out errMsg);
            rsCpr.getMe.Add(resInt);
            rsCpr.say.statusCode = statusCode;
            rsCpr.say.errMsg = errMsg;
            return rsCpr;
        }

        /// <summary>
        /// 除图层 --删除某条类型的施工进度表信息
        /// </summary>
        public Results<int> DelConstructionProgress(ConstructionProgress cpr)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> outInt = new Results<int>();
            BidSectionManage bMgr = new BidSectionManage();
            // Deletes progress records matching the given object and returns the manager's
            // integer.
            int resInt = bMgr.DelConstructionProgress(cpr, out statusCode, out errMsg);
            outInt.say.statusCode = statusCode;
            outInt.say.errMsg = errMsg;
            outInt.getMe.Add(resInt);
            return outInt;
        }

        /// <summary>
        /// 获取该标段的施工记录表
        /// </summary>
        public Results<ConstructionProgress> GetConstructionProgressInfos(string projectID, string bidID)
        {
            Results<ConstructionProgress> rsConPro = new Results<ConstructionProgress>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            // Reads progress records for one project and bid section.
            rsConPro.getMe = cMan.GetConstructionProgressRecords(projectID, bidID, out statusCode, out errMsg);
            rsConPro.say.statusCode = statusCode;
            rsConPro.say.errMsg = errMsg;
            return rsConPro;
        }

        /// <summary>
        /// 获取该标段的施工已使用的材料表
        /// </summary>
        public Results<MaterialUsed> GetConstructionMaterialLists(string projectID, string bidID)
        {
            Results<MaterialUsed> rsMaterialUsed = new Results<MaterialUsed>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            BidSectionManage cMan = new BidSectionManage();
            // Reads materials used by one project and bid section through GetProjectUsedMaterial.
            rsMaterialUsed.getMe = cMan.GetProjectUsedMaterial(projectID, bidID, out statusCode, out errMsg);
            rsMaterialUsed.say.statusCode = statusCode;
            rsMaterialUsed.say.errMsg = errMsg;
            return rsMaterialUsed;
        }
        #endregion

        /// <summary>
        /// 工程费用支出 管理
        /// </summary>
        /// <param name="projectID">项目编号ID（可为空）</param>
        /// <param name="payoutType">支出分类</param>
        /// <param name="receiveDepartment">支出部门</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public StatisticResults<PayoutFeeInfo> GetPayoutFeeList(string projectID, string payoutType, string receiveDepartment, 
            string pageSize, string pageIndex, string sortFields, string direction)
        {
            StatisticResults<PayoutFeeInfo> retrnResultDB = new StatisticResults<PayoutFeeInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;

            // Invalid or empty paging strings become 0, as in the other string-paged queries.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);
            float statisticNum = 0;
            ProjectFeeManage feeMan = new ProjectFeeManage();
            // The manager reports one total through statisticNum. It is placed in statisticNum1,
            // and statisticNum2 is not set by this method.
            retrnResultDB.getMe = feeMan.GetPayoutFeeList(projectID, payoutType, receiveDepartment, intPageSize, currentPageIndex,
                sortFields, direction,out statisticNum, out totalRcdNum, out statusCode, out errMsg);
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;

            retrnResultDB.statisticNum1 = statisticNum;
            return retrnResultDB;
        }

        /// <summary>
        /// 工程费用支出 添加或更新
        /// </summary>
        /// <param name="feeInfo">财务支出信息</param>
        /// <returns></returns>
        public Status AddOrUpdateProjectPayoutFee(PayoutFeeInfo feeInfo)
        {
            Status rsed = new Status();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            ProjectFeeManage feeMan = new ProjectFeeManage();
            // Status code and message come straight from the manager here, unlike the apply
            // operations, which build "0000" or "0001" themselves.
            feeMan.AddOrUpdateProjectPayoutFee(feeInfo, out statusCode, out errMsg);
            rsed.statusCode = statusCode;
            rsed.errMsg = errMsg;
            return rsed;
        }



        /// <summary>
        /// 工程费用支出 删除
        /// </summary>
        /// <param name="feeId">支出ID号</param>
        /// <returns></returns>
        public int DeleteProjectPayoutFee(int feeId)
        {
            ProjectFeeManage feeMan = new ProjectFeeManage();
            // Returns the manager's integer as is, with no status or message wrapper.
            return feeMan.DeleteProjectPayoutFee(feeId);
        }

        /// <summary>
        /// 工程费用收入 管理
        /// </summary>
        /// <param name="projectID">项目编号ID（可为空）</param>
        /// <param name="incomeType">收入分类</param>
        /// <param name="payoutDepartment">打款单位</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public StatisticResults<IncomeFeeInfo> GetIncomeFeeList(string projectID, string incomeType, string payoutDepartment, 
            string pageSize, string pageIndex, string sortFields, string direction)
        {
            StatisticResults<IncomeFeeInfo> retrnResultDB = new StatisticResults<IncomeFeeInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int currentPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out currentPageIndex);
            float statisticNum = 0;
            ProjectFeeManage feeMan = new ProjectFeeManage();
            // Mirrors the payout query: one total goes into statisticNum1 and statisticNum2 is not
            // set here.
            retrnResultDB.getMe = feeMan.GetIncomeFeeList(projectID, incomeType, payoutDepartment, intPageSize, currentPageIndex,
                sortFields, direction, out statisticNum, out totalRcdNum, out statusCode, out errMsg);
            retrnResultDB.totalRcdNum = totalRcdNum;
            retrnResultDB.currentPageIndex = currentPageIndex;
            retrnResultDB.say.statusCode = statusCode;
            retrnResultDB.say.errMsg = errMsg;
            retrnResultDB.statisticNum1 = statisticNum;
            return retrnResultDB;
        }


        /// <summary>
        /// 工程费用收入 添加或更新
        /// </summary>
        /// <param name="feeInfo">财务收入信息</param>
        /// <returns></returns>
        public Status AddOrUpdateProjectIncomeFee(IncomeFeeInfo feeInfo)
        {
            Status rsed = new Status();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            ProjectFeeManage feeMan = new ProjectFeeManage();
            // As with payouts, the manager's status code and message are copied unchanged.
            feeMan.AddOrUpdateProjectIncomeFee(feeInfo, out statusCode, out errMsg);
            rsed.statusCode = statusCode;
            rsed.errMsg = errMsg;
            return rsed;
        }

        /// <summary>
        /// 工程费用收入 删除
        /// </summary>
        /// <param name="feeId">收入ID号</param>
        /// <returns></returns>
        public int DeleteProjectIncomeFee(int feeId)
        {
            ProjectFeeManage feeMan = new ProjectFeeManage();
            // Deletes an income record by numeric ID and returns the manager's integer directly.
            return feeMan.DeleteProjectIncomeFee(feeId);
        }

        public Results<WorkReport> GetProjectWorkReport(string projectName, string projectCode, string operateMan, string startTime, string endTime,
            string pageSize, string pageIndex, string sortFields, string direction)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int totalRcdNum = 0;
            int currentPageIndex = 0;
            // Only pageIndex is parsed, and only so it can be echoed back; the manager receives
            // both paging values as the original strings.
            int.TryParse(pageIndex, out currentPageIndex);
            Results<WorkReport> outInfos = new Results<WorkReport>();
            BidSectionManage cMan = new BidSectionManage();
            // The raw strings go in as pageIndex then pageSize, and the out parameters come back
            // as statusCode, errMsg and then totalRcdNum. That order differs from the other paged
            // calls in this class.
            outInfos.getMe = cMan.GetWorkReportTheMonth(projectName, projectCode, operateMan, startTime, endTime,
                                     pageIndex, pageSize, sortFields, direction, out statusCode, out errMsg, out totalRcdNum);
            outInfos.say.statusCode = statusCode;
            outInfos.say.errMsg = errMsg;
            outInfos.currentPageIndex = currentPageIndex;
            outInfos.totalRcdNum = totalRcdNum;
            return outInfos;
        }

        public Results<int> UpdateProjectWorkReport(WorkReport wpt)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> outInfo = new Results<int>();
            BidSectionManage cMan = new BidSectionManage();
            // Updates one work report record and returns the manager's integer.
            int resInt = cMan.UpdateWorkReportRecords(wpt, out statusCode, out errMsg);
            outInfo.say.statusCode = statusCode;
            outInfo.say.errMsg = errMsg;
            outInfo.getMe.Add(resInt);
            return outInfo;
        }

        public Results<string> GetProgressAndWashOfProject(string projectID, string bidID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<string> outInfo = new Results<string>();
            BidSectionManage cMan = new BidSectionManage();
            // Returns a list of strings for one project and bid section from
            // GetProejctProgressAndWash, which is the manager's spelling.
            outInfo.getMe = cMan.GetProejctProgressAndWash(projectID,bidID, out statusCode, out errMsg);
            outInfo.say.statusCode = statusCode;
            outInfo.say.errMsg = errMsg;
            return outInfo;
        }

        public Results<string> ExportWorkReportToXls(string projectName, string projectCode, string operateMan, string date)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<string> outInfo = new Results<string>();
            BidSectionManage cMan = new BidSectionManage();
            // The export yields one string, which is added to getMe; the date is passed unparsed.
            string resInt = cMan.ExportWorkReportByMonth(projectName, projectCode, operateMan, date, out statusCode, out errMsg);
            outInfo.say.statusCode = statusCode;
            outInfo.say.errMsg = errMsg;
            outInfo.getMe.Add(resInt);
            return outInfo;
        }

        public Results<string> GainWorkReportMen()
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<string> outInfo = new Results<string>();
            BidSectionManage cMan = new BidSectionManage();
            // Takes no input and returns the manager's list of strings.
            outInfo.getMe = cMan.GetWorkReportMan(out statusCode, out errMsg);
            outInfo.say.statusCode = statusCode;
            outInfo.say.errMsg = errMsg;
            return outInfo;
        }

        public Results<int> DeleteWorkReports(string ID)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<int> outInfo = new Results<int>();
            BidSectionManage cMan = new BidSectionManage();
            // Removes work reports identified by the ID string through RemoveSomeWorkReport.
            int resInt = cMan.RemoveSomeWorkReport(ID, out statusCode, out errMsg);
            outInfo.getMe.Add(resInt);
            outInfo.say.statusCode = statusCode;
            outInfo.say.errMsg = errMsg;
            return outInfo;
        }

        #endregion

        #region 统计某年某月的用户上传附件信息汇总
        public Results<string> GetUserPhotoUploadData(string fromDate, string toDate, string departName, string userName, string isExport, string xlsName,
           string isQueryAll)
        {
            string statusCode, errMsg;
            statusCode = errMsg = "";
            Results<string> rsInt = new Results<string>();
            QueryStatistic qMan = new QueryStatistic();
            // A fixed empty string is passed as the first manager argument ahead of the caller's
            // filters. The export switch and query-all switch travel as strings, and the single
            // string result becomes the only item in getMe.
            string resInt = qMan.GetUserPhotoUploadData("", fromDate, toDate, departName, userName, isExport, xlsName, isQueryAll,out statusCode, out errMsg);
            rsInt.say.statusCode = statusCode;
            rsInt.say.errMsg = errMsg;
            rsInt.getMe.Add(resInt);
            return rsInt;
        }
        #endregion
    }
}
