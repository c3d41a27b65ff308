/*
 * Declares the data access behind the meter project workflow: applying; the doing, done, history,
 * deposit and canceled case lists; project, geometry and attachment records; contracts; the meter
 * hook and check flows; bills; meter store entries; and the settlement, acceptance and financial
 * steps. Most members report through out statusCode and errMsg, and the paged lists also give out
 * totalNum; a few return only an int. The paged lists filter by many positional string parameters,
 * so a call that swaps two of them still compiles.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using CityWorkFlow.Entity;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's MeterProjectMgr (made by 224's DataAccess from RalveNia.DAL.SoldeNex.MeterProjectMgr).
    /// </summary>
    public interface IMeterProjectMgr
    {
        /// <summary>
        /// GLInterfaceFor3H.AcceptProject calls this on MeterProjectMgr and uses the result as the
        /// new project's ID for its attachment rows. It treats zero or less as failure and passes
        /// errMsg on.
        /// </summary>
        int InsertMeterProjectApplyInfo(MeterApplyInfo info, out string errMsg);
        List<FlowUser> GetExploreMenNames();
        /// <summary>
        /// pageSize comes before pageIndex here, and ProjectName, distractCenter and
        /// queryActiveOnly follow the out parameters; GetDoneProjectCaseInfo has the same shape
        /// without distractCenter.
        /// </summary>
        List<MeterProjectCaseInfo> GetDoingProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string distractCenter, bool queryActiveOnly);
        List<MeterProjectCaseInfo> GetDoneProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string ProjectName, bool queryActiveOnly);
        /// <summary>
        /// Every filter after the out parameters is a string, with the dates given as From and To
        /// pairs, so arguments must follow this order exactly.
        /// </summary>
        List<MeterProjectCaseInfo> GetHistoryCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName, string activeFrom, string activeTo, bool queryActiveOnly, string projectState, string projectCustom, string applyDateFrom, string applyDateTo, string settleDateFrom, string settleDateTo, string depositDateFrom, string depositDateTo, string contractNo, string distractCenter, string station, string exploreMan, string meterProperty, string meterPrjType, string depositMan, string builder);
        List<string> GetProjectDepositManCollection(string userID);
        List<MeterProjectCaseInfo> GetDepositCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName);
        List<MeterProjectCaseInfo> GetCanceledCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName);
        int UpdateMeterProjectInfo(MeterProjectInfo projectInfo, out string statusCode, out string errMsg);
        MeterProjectInfo GetMeterProjectInfo(string projectID, out string statusCode, out string errMsg);
        MeterProjectGeoInfo GetKanChaProjectInfo(string projectID, out string statusCode, out string errMsg);
        List<MeterProjectGeoInfo> GetProjectGeoInfos(string state, out string statusCode, out string errMsg);
        int UpdateProjectGeoInfo(MeterProjectGeoInfo info, out string statusCode, out string errMsg);
        int DeleteAttachment(int ID, out string statusCode, out string errMsg);
        /// <summary>
        /// projectID is an int here but a string in GetAttachmentForInitUploadPanel.
        /// </summary>
        List<AttachmentInfo> GetAttachment(int projectID, string fileType, out string statusCode, out string errMsg);
        int UpdateAttachment(List<AttachmentInfo> infos, out string statusCode, out string errMsg);
        List<AttachmentInfo> GetAttachmentForInitUploadPanel(string projectID, string fileType, out string statusCode, out string errMsg);
        /// <summary>
        /// Takes pageIndex before pageSize and returns no total, while
        /// GetContractProjectListWithPaging takes pageSize first and returns totalNum with a
        /// status.
        /// </summary>
        List<ContractCaseInfo> GetContractProjectList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction);
        List<ContractCaseInfo> GetContractProjectListWithPaging(string projectName, string applyNumber, string acceptNumber, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg);
        int SaveContractNO(string projectID, string contractNO, string saveMan, string contractType);
        List<MeterHookCaseInfo> GetMeterHookProjectList(string userID, string projectName, string applyNumber, string acceptNumber, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg);
        List<string> GetMeterHookMenNames(string projectID);
        List<string> GetPartFinishMenNames(string projectID);
        /// <summary>
        /// UserID is an int here and in LaunchMeterCheckFlow, while the case lists take it as a
        /// string; errMsg is the only status out.
        /// </summary>
        int LaunchMeterHookFlow(int UserID, string underTakeMan, string projectID, string opinion, out string errMsg);
        List<MeterHookCaseInfo> GetDoingMeterHookCaseInfo(string UserID, string projectName, string applyNo, string acceptNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg);
        /// <summary>
        /// The new barcode, steel seal and reading come first and the old three come last in the
        /// same order, with hookMan and joinID between them.
        /// </summary>
        int UpdateMeterHookBarCode(string barCode, string steelSeal, int meterReading, string hookMan, string joinID, string oldBarCode, string oldSteelSeal, int oldMeterReading);
        List<MeterHookProjectInfo> GetMeterHookProjectInfo(string projectID, out string statusCode, out string errMsg);
        List<MeterCustomerStat> GetMeterCustomerStatInfo(string projectID, out string statusCode, out string errMsg);
        /// <summary>
        /// UpdateBook, ConfirmWaterInfo, GetCustomerHookNum and GetDoingProjectCaseNum return only
        /// an int, with no status outs.
        /// </summary>
        int UpdateBook(string projectID);
        int ConfirmWaterInfo(string projectID, string userName);
        int GetCustomerHookNum(string projectID);
        int GetDoingProjectCaseNum(string userID);
        int UpdateContructInfo(string projectID, string contructReceiveMan, out string statusCode, out string errMsg);
        int LaunchMeterCheckFlow(int UserID, string underTakeMan, string projectID, out string errMsg);
        /// <summary>
        /// Ten filters precede the three out parameters; all are strings, and the times come as
        /// From and To pairs.
        /// </summary>
        List<BillInfo> GetBillInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string acceptNO, string registerMan, string registerTimeFrom, string registerTimeTo, string makeBillTimeFrom, string makeBillTimeTo, string state, out int totalNum, out string statusCode, out string errMsg);
        List<string> GetBillInfoQueryCondition();
        int DeleteBillInfo(int billId);
        int AddOrUpdateBillInfo(BillInfo billInfo, out string statusCode, out string errMsg);
        /// <summary>
        /// Takes the same WaterMeterStorsge model that MeterListMaintenance.GetMeterStorageList
        /// fills from the meter store.
        /// </summary>
        int AddOrUpdateMeterInfo(WaterMeterStorsge model, out string statusCode, out string errMsg);
        int UpdateSettlementProtocol(SettlementProtocol sePro, out string statusCode, out string errMsg);
        SettlementProtocol GetSettlementFields(string projectID, out string statusCode, out string errMsg);
        /// <summary>
        /// UpdateFinalAcceptanceInfo, UpdateConstructionTeamSettle and UpdateProjectRevnueSituation
        /// all take a FinalAcceptance, which GetFinalAcceptanceInfo reads back for a project.
        /// </summary>
        int UpdateFinalAcceptanceInfo(FinalAcceptance fac, out string statusCode, out string errMsg);
        int UpdateConstructionTeamSettle(FinalAcceptance fac, out string statusCode, out string errMsg);
        int UpdateProjectRevnueSituation(FinalAcceptance fac, out string statusCode, out string errMsg);
        FinalAcceptance GetFinalAcceptanceInfo(string projectID, out string statusCode, out string errMsg);
        int UpdateFinancialSettle(FinancialSettle fse, out string statusCode, out string errMsg);
        FinancialSettle GetFinancialSettleInfo(string projectID, out string statusCode, out string errMsg);
        /// <summary>
        /// Same signature as IMeterListMaintenance.GetRecordCounts: a bare int with no status outs.
        /// </summary>
        int GetRecordCounts(string tableName, string where);
        List<string> GetAllExporeManToList(string UserID, out string statusCode, out string errMsg);
        List<ConstructionStateModel> GetConstructionState(string projectID, out string statusCode, out string errMsg);
        List<ConstuctionSurpvisionModel> GetConstructionSupervision(string projectID, out string statusCode, out string errMsg);
    }
}
