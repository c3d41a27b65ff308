/*
 * Declares the hotline event queries and the one state change the event layer relies on. The list
 * methods take a page size, a page index, sort fields and a direction, and they return result
 * objects rather than bare lists. GetHotlineEventsTotalNum takes only the customer number, so it
 * counts without paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.ValdaLia;

namespace RalveNia.DAL.BRITENIX_IDAL
{
    /// <summary>
    /// The data access of the hotline event BLL's calls (made by DataAccess from IxroVex.EventManage).
    /// </summary>
    public interface IEventManage
    {
        /// <summary>
        /// The user, event and new state all travel as strings, and the outcome comes back as an
        /// Rnt rather than a row count.
        /// </summary>
        Rnt ChangeHotlineEventStateById(string userId,string hotId, string stateId);
        QueryDelayCaseResult GetDelayCaseList(string userId, string customerNo, Int32 pageSize, Int32 pageIndex, string sortFields, string direction);
        List<DelayCase> GetDelayCaseSubList(string userId, string caseId);
        QueryCaseResult GetDispatchCaseList(string userId, string customerNo, Int32 pageSize, Int32 pageIndex, string sortFields, string direction);
        QueryCaseResult GetDoingCaseList(string CustomerNo, string FlowNo, string transactionManId,string flowId,string activeId, Int32 pageSize, Int32 pageIndex, string sortFields, string direction);
        QueryCaseResult GetFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, Int32 pageSize, Int32 pageIndex, string sortFields, string direction,string activeId);
        QueryHotlineEventResult GetHotlineEvents(string customerNo, Int32 pageSize, Int32 pageIndex, string sortFields, string direction);
        int GetHotlineEventsTotalNum(string customerNo);
        /// <summary>
        /// Every filter here is a separate string, followed by the same paging and sort arguments
        /// as the other list methods; since most of them share one type, swapped arguments still
        /// compile.
        /// </summary>
        QueryCaseResult GetSearchCaseList(string externalCondition, string configValue, string fixStartTime, string fixEndTime, string fixMan, string CaseNo, string hotReceiver, string sendDpt, string startDate, string endDate, string customerphone, string customeraddr, string userId, string eventcategory, string activityname, string customerno, string customername, Int32 pageSize, Int32 pageIndex, string sortFields, string direction);
        QueryCaseResult GetSuperviseFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, Int32 pageSize, Int32 pageIndex, string sortFields, string direction);
        QueryCustomerResult QueryCustomerByNo(string customerNo);
    }
}
