/*
 * Forwards event and case queries to a data-access object that a factory creates once and all
 * instances share. Each public method hands its arguments unchanged to the same-named method on
 * that object and returns its result. No arguments are checked or altered here, so paging, sorting
 * and filter values reach the data layer exactly as given.
 */
using System.Collections.Generic;
using RalveNia.DAL.BRITENIX_IDAL;
using RalveNia.DAL.ValdaLia;
using RalveNia.DAL.BRITENIX_DALFactory;
namespace RalveNia.BLL.AltaBex
{
    public class EventManage
    {
        /// <summary>
        /// Static and readonly, so it is set once when the class is initialized, before the first
        /// use of EventManage. If the factory throws, that first use fails with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly IEventManage dal = DataAccess.CreateEventManage();

        public QueryCustomerResult QueryCustomerByNo(string customerNo)
        {
            return dal.QueryCustomerByNo(customerNo);
        }

        /// <summary>
        /// The page size, page index, sort fields and direction are passed through unvalidated, so
        /// the data layer alone decides how zero, negative or unknown values behave.
        /// </summary>
        public QueryHotlineEventResult GetHotlineEvents(string customerNo, int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetHotlineEvents(customerNo, pageSize, pageIndex, sortFields, direction);
        }

        public int GetHotlineEventsTotalNum(string customerNo)
        {
            // Reads the count in a call separate from GetHotlineEvents, so a count and a page
            // fetched back to back are not read together.
            return dal.GetHotlineEventsTotalNum(customerNo);
        }

        public Rnt ChangeHotlineEventStateById(string userid, string hotId, string stateId)
        {
            return dal.ChangeHotlineEventStateById(userid, hotId, stateId);
        }

        /// <summary>
        /// 获取所有督办的案卷列表
        /// </summary>
        public QueryDelayCaseResult GetDelayCaseList(string userId, string customerNo, int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetDelayCaseList(userId, customerNo, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// 获取督办的案卷子信息列表
        /// </summary>
        public List<DelayCase> GetDelayCaseSubList(string userId, string caseId)
        {
            return dal.GetDelayCaseSubList(userId, caseId);
        }

        /// <summary>
        /// 得到派遣列表
        /// </summary>
        public QueryCaseResult GetDispatchCaseList(string userId, string customerNo, int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetDispatchCaseList(userId, customerNo, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// 得到查询列表（案件查询、诉求查询）
        /// </summary>
        public QueryCaseResult GetSearchCaseList(string externalCondition, string configValue, string fixStartTime, string fixEndTime, string fixMan, string CaseNo, string hotReceiver, string sendDpt, string startDate, string endDate, string customerphone, string customeraddr, string userId,
            string eventcategory, string activityname, string customerno, string customername, int pageSize, int pageIndex, string sortFields, string direction)
        {
            // All 21 arguments are forwarded by position in declared order. Because nearly all are
            // strings, swapping two would still compile, so any edit must change both signatures
            // together.
            return dal.GetSearchCaseList(externalCondition, configValue, fixStartTime, fixEndTime, fixMan, CaseNo, hotReceiver, sendDpt, startDate, endDate, customerphone, customeraddr, userId, eventcategory, activityname, customerno, customername, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// 获取办理中的案卷列表
        /// </summary>
        public QueryCaseResult GetDoingCaseList(string CustomerNo, string FlowNo, string transactionManId, string flowId, string activeId, int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Unlike the other case lists, this one takes no userId. It filters on
            // transactionManId, flowId and activeId instead.
            return dal.GetDoingCaseList(CustomerNo, FlowNo, transactionManId, flowId, activeId, pageSize, pageIndex, sortFields, direction);
        }



        /// <summary>
        /// 得到已归档的案卷列表
        /// </summary>
        public QueryCaseResult GetFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, int pageSize, int pageIndex, string sortFields, string direction, string activeId)
        {
            // activeId comes after direction here, not before the paging values as in
            // GetDoingCaseList, and the call keeps that order.
            return dal.GetFinishCaseList(userId, CustomerNo, FlowNo, flowId, pageSize, pageIndex, sortFields, direction, activeId);
        }

        /// <summary>
        /// 得到已归档的督办案卷列表
        /// </summary>
        public QueryCaseResult GetSuperviseFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetSuperviseFinishCaseList(userId, CustomerNo, FlowNo, flowId, pageSize, pageIndex, sortFields, direction);
        }
    }
}
