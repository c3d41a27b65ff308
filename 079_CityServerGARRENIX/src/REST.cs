/*
 * Service implementation of IREST for the dispatch event work box. Each method parses its string
 * arguments, creates an EventManageOper, and copies the status code, message and data into a
 * Results wrapper. The listing passes no state exclusions, while the count call forwards
 * excludeStates; test returns a fixed string.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using CityServer.Lawer.CaseManage;
using CityServer.Lawer;
using CityServer.Lawer.Inspection;
using TelnoDex;
using CityServer.GARRENIX.DAL;

namespace CityServer.GARRENIX
{
    /// <summary>
    /// Holds no state; every call creates its own EventManageOper.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// 调度事件工作栏中获取分页的数据
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="sortFields">排序的字段</param>
        /// <param name="direction">排序的方向</param>
        /// <param name="userID">用户登录ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件相关信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="area">所属区域</param>
        /// <param name="sysType">所在的系统</param>
        /// <param name="timeType">时间类型</param>
        /// <returns></returns>
        public Results<EventModel> GetSpecialEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
                                                                string userID, string businessType, string eventState,
                                                                string eventName, string eventInfo, string reportDepart,
                                                                string reporter, string dateFrom, string dateTo, string area,
                                                                string sysType, string timeType)
        {
            Results<EventModel> results = new Results<EventModel>();
            string statusCode = "";
            string errMsg = "";
            int totalCount = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            // Non-numeric page arguments parse as 0, which turns paging off and returns every
            // matching event.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);
            EventManageOper objOper = new EventManageOper();
            List<EventModel> eventList = objOper.GetEventBoxWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                                                          userID, businessType, eventState, eventName, eventInfo, reportDepart,
                                                          reporter, dateFrom, dateTo, area, sysType, timeType,
                                                          out totalCount, out statusCode, out errMsg);

            // Status and message are copied even on failure. getMe is then null, except in the
            // empty-event-name case, which gives an empty list.
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = eventList;
            // Page index and total are set only under the same three conditions the DAL uses to
            // page the query; otherwise they are left unset.
            if (pageSizeInt > 0 && pageIndexInt > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pageIndexInt;
                results.totalRcdNum = totalCount;
            }
            return results;
        }
        /// <summary>
        /// 调度事件工作栏中获取按状态分类的事件数量
        /// </summary>
        /// <param name="userID">用户登录ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件相关信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报或更新起始时间</param>
        /// <param name="dateTo">上报或更新结束时间</param>
        /// <param name="sysType">所在的系统</param>
        /// <param name="excludeStates">排除的状态</param>
        /// <param name="area">所属区域</param>
        /// <param name="timeType">时间类型</param>
        /// <returns></returns>
        public Results<EventItemState> GetSpecialEventBoxStateNum(string userID, string businessType, string eventState,
                                                          string eventName, string eventInfo, string reportDepart,
                                                          string reporter, string dateFrom, string dateTo,
                                                          string sysType, string excludeStates, string area,
                                                          string timeType)
        {
            Results<EventItemState> results = new Results<EventItemState>();

            string statusCode = "";
            string errMsg = "";
            EventManageOper objOper = new EventManageOper();
            // excludeStates is passed through here while the paged listing always passes an empty
            // exclusion list, so counts can leave out states that the listing shows.
            List<EventItemState> eventList = objOper.GetSpecialEventBoxStateNum(userID, businessType, eventState, eventName, eventInfo, reportDepart,
                                                                        reporter, dateFrom, dateTo, sysType, excludeStates, area, timeType,
                                                                        out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // A failed count leaves getMe null with status 1004.
            results.getMe = eventList;
            return results;
        }

        /// <summary>
        /// 验证方法
        /// </summary>
        /// <returns></returns>
        public string test()
        {
            // Fixed reply with no database access.
            return "测试成功";
        }

    }
}
