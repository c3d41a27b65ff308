/*
 * Exposes the patrol and repair REST endpoints. Each endpoint turns the caller's string arguments
 * into a call on a newly created operation object (PatrolRepairOper, EventManageOper, SpssOper or
 * a hotline billService proxy) and packs the outcome into a Results<T> or Status envelope. List
 * data goes into getMe, and the status code and error text go into say. Paged queries also fill
 * currentPageIndex and totalRcdNum. No state is kept between calls, so the methods can be called
 * in any order. Only TestHotlineLink catches exceptions; in every other method an exception from
 * the operation object propagates out unchanged.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCityWS.EventManage.Bsinss;
using Peldavia.MapGISCitySvr.Lawer;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer.Lawer;

namespace MapgisCity_PatrolRepair_EVLENOR
{
    /// <summary>
    /// 巡视维修的服务功能
    /// </summary>
    public class PatrolRepairREST : IPatrolRepairREST
    {
        public string test()
        {
            // The proxy is created and then discarded, so the method returns the fixed text
            // "success" whenever construction does not throw, without contacting the hotline.
            MapgisCity_PatrolRepair_EVLENOR.evlenorInterface.billService service = new evlenorInterface.billService();
            return "success" ;
        }
        /// <summary>
        /// 巡查案卷显示代码转换（Robot.Results中已经包括传入的业务信息和状态信息）
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：无
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/CodeConvertInfo";
        /// </remarks>
        public string CodeConvertInfo()
        {
            // A new PatrolRepairOper is built on every request, and its string result is returned
            // untouched, with no Results envelope and no status code.
            PatrolRepairOper boundary = new PatrolRepairOper();
            return boundary.CodeConvertInfo();
        }

        /// <summary>
        /// 检查和热线的链接是否通畅
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：无
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/TestHotlineLink";
        /// </remarks>
        public Status TestHotlineLink()
        {
            //定义状态码
            CityServer.Lawer.Status st = new CityServer.Lawer.Status();
            // "0000" marks success and stays unless the probe below fails; both failure paths use
            // "4001".
            st.statusCode = "0000";

            // Building the proxy and calling it are both inside the try, so a construction failure
            // and a failed remote call both end up as a 4001 status instead of an exception to the
            // caller.
            try
            {
                evlenorInterface.billService s = new evlenorInterface.billService();
                // Only a null result from queryWorkFormList counts as a broken link; any non-null
                // result, whatever it holds, is taken as success and the default "0000" is
                // returned.
                if (s.queryWorkFormList() == null)
                {
                    st.statusCode = "4001";
                    st.errMsg = "热线接口无法转调单子，请及时通知系统管理员。";
                    return st;
                }
                else
                {
                    return st;
                }


            }
            catch (System.Exception ex)
            {
                // On an exception, the exception's message replaces the fixed Chinese text used
                // for the null case, so callers see the underlying cause.
                st.statusCode = "4001";
                st.errMsg = ex.Message;
            }


            // Both branches inside the try return directly, so this line runs only after the catch
            // block has set the 4001 status.
            return st;

        }

        /// <summary>
        /// 巡查案卷显示
        /// </summary>
        /// <param name="pageSize">每页巡视维修信息条数</param>
        /// <param name="pageIndex">当前为第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="sysType">来源系统类型</param>
        /// <param name="businessType">取件类型</param>
        /// <param name="operType">操作类型（显示自己操作/显示本区上报）</param>
        /// <param name="station">用户站名</param>
        /// <param name="eventName">案件标题</param>
        /// <param name="eventState">案件状态</param>
        /// <param name="eventInfo">案卷简述</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="flowName">操作类型</param>
        /// <param name="dealDept">处理单位</param>
        /// <param name="caseState">数据筛选</param>
        /// <returns></returns>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：pageSize:每页巡视维修信息条数;pageIndex:当前为第几页;orderFiled:排序字段;caseState:案卷状态
        /// $pageSize = "12";$pageIndex = "1";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/GetCaseOverviewBoxWithPaging";
        /// </remarks>
        public Results<EVLENOR_CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType,
            string station, string eventName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string dealDept, string caseState)
        {
            // 输出
            CityServer.Lawer.Results<EVLENOR_CaseItem> changer = new CityServer.Lawer.Results<EVLENOR_CaseItem>();
            // Because these are passed as out arguments, the callee must assign them, so "0000"
            // and "" are always overwritten when the call returns normally.
            string eventStatus = "0000";
            string ErrMessage = "";
            int pageSizePerPage = 0;
            int pageNum = 0;
            int rcdNum = 0;


            // TryParse writes 0 when the text is null, empty or non-numeric; for example,
            // pageIndex "abc" with pageSize "12" passes page 0 and size 12 on to EventManageOper,
            // and any such value is accepted here without a check.
            int.TryParse(pageIndex, out pageNum);
            int.TryParse(pageSize, out pageSizePerPage);
            // All filter strings are forwarded as received, in the same order as this method's
            // parameters, and rcdNum receives the total number of matching records.
            EventManageOper box = new EventManageOper();
            changer.getMe = box.GetCaseOverviewBoxWithPaging(pageSizePerPage, pageNum, sortFields, direction, sysType, businessType, operType,
                station, eventName, eventState, eventInfo, dateFrom, dateTo, flowName, dealDept, caseState, out rcdNum, out eventStatus, out ErrMessage);
            // Unlike the other paged endpoints below, these two fields are set without checking
            // size, page or sortFields, so a page of 0 from a failed parse is reported back as
            // currentPageIndex 0.
            changer.totalRcdNum = rcdNum;
            changer.currentPageIndex = pageNum;
            changer.say.statusCode = eventStatus;
            changer.say.errMsg = ErrMessage;
            return changer;

        }

        /// <summary>
        /// 巡查案卷导出
        /// </summary>
        /// <param name="pageSize">每页巡视维修信息条数</param>
        /// <param name="pageIndex">当前为第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="sysType">来源系统类型</param>
        /// <param name="businessType">取件类型</param>
        /// <param name="operType">操作类型（显示自己操作/显示本区上报）</param>
        /// <param name="station">用户站名</param>
        /// <param name="eventName">案件标题</param>
        /// <param name="eventState">案件状态</param>
        /// <param name="eventInfo">案卷简述</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="flowName">操作类型</param>
        /// <param name="dealDept">处理单位</param>
        /// <param name="caseState">数据筛选</param>
        /// <returns></returns>
        public Results<string> ExportCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType,
            string station, string eventName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string dealDept, string caseState)
        {
            // 输出
            CityServer.Lawer.Results<string> changer = new CityServer.Lawer.Results<string>();
            // These values are overwritten by the out arguments of the export call; their starting
            // values never reach the caller when the call returns normally.
            string eventStatus = "0000";
            string ErrMessage = "";
            int pageSizePerPage = 0;
            int pageNum = 0;


            // The same TryParse rule applies: unparsable text becomes 0 and is passed on
            // unchanged.
            int.TryParse(pageIndex, out pageNum);
            int.TryParse(pageSize, out pageSizePerPage);
            EventManageOper box = new EventManageOper();
            // The export takes the same filters as the overview query but no record-count out
            // argument, which is why totalRcdNum is never set on this envelope.
            changer.getMe = box.ExportCaseOverviewBoxWithPaging(pageSizePerPage, pageNum, sortFields, direction, sysType, businessType, operType,
                station, eventName, eventState, eventInfo, dateFrom, dateTo, flowName, dealDept, caseState, out eventStatus, out ErrMessage);
            // Only the parsed page number is echoed back; the page size is not returned.
            changer.currentPageIndex = pageNum;
            changer.say.statusCode = eventStatus;
            changer.say.errMsg = ErrMessage;
            return changer;
        }
        /// <summary>
        /// 查询某单位维修事件的统计数量
        /// </summary>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：
        /// @dateFrom:受理时间
        /// @dateTo:
        /// @dept:单位
        /// $dateFrom = "2010-12-10 8:51:01";$dateTo = "2010-12-10 8:51:01";$dept = "橙子公司";
        /// $url = "http://localhost:8090/MapViewREST.svc/GetMaintainOfDetailSpssInfo";
        /// </remarks>
        /// <returns></returns>
        public Results<MaintainOfDetailSpssModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string dept)
        {
            // Both strings are out arguments of the SpssOper call and are always replaced by it.
            string ErrInfo = "";
            string eventStatus = "";
            Results<MaintainOfDetailSpssModel> result = new Results<MaintainOfDetailSpssModel>();
            SpssOper service = new SpssOper();
            // The date range and dept go straight to SpssOper as text; no parsing or range check
            // is done here, so the format in the remarks is whatever SpssOper expects.
            List<MaintainOfDetailSpssModel> maintainListInService = service.GetMaintainOfDetailSpssInfo(dateFrom, dateTo, dept, out eventStatus, out ErrInfo);
            result.say.statusCode = eventStatus;
            result.say.errMsg = ErrInfo;
            result.getMe = maintainListInService;
            return result;
        }
        /// <summary>
        /// 单位维修统计详单
        /// </summary>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：
        /// @dateFrom:受理时间
        /// @dateTo:
        /// @dept:单位
        /// @caseState:案卷状态
        /// $dateFrom = "2010-12-10 8:51:01";$dateTo = "2010-12-10 8:51:01";$dept = "橙子公司";$caseState = "已处理";
        /// $url = "http://localhost:8090/MapViewREST.svc/GetOneMaintainOfDetailSpssInfo";
        /// </remarks>
        /// <returns></returns>
        public Results<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(string pageSize, string pageIndex, string sortFields, string direction, string user, string dept, string dateFrom, string dateTo, string caseSate)
        {
            string ErrInfo = "";
            string eventStatus = "";
            int rcdNum = 0;
            int size, pageNo;
            // size and pageNo stay 0 when the text is not an integer, which also makes the paging
            // check below false.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out pageNo);
            Results<MaintainOfDetailSpssDetailModel> result = new Results<MaintainOfDetailSpssDetailModel>();
            SpssOper service = new SpssOper();
            // The out argument rcdNum sits between direction and user in this call's argument
            // order, so any reordering of the SpssOper signature must be matched here.
            var list = service.GetOneMaintainOfDetailSpssInfo(size, pageNo, sortFields, direction, out rcdNum, user, dept, dateFrom, dateTo, caseSate, out eventStatus, out ErrInfo);
            result.say.statusCode = eventStatus;
            result.say.errMsg = ErrInfo;
            result.getMe = list;
            // Paging metadata is filled only for a real paged request. For example, pageSize "12",
            // pageIndex "1", sortFields "CREATETIME" sets currentPageIndex 1 and totalRcdNum to
            // rcdNum. The same request with sortFields "" or pageIndex "0" leaves both fields as
            // the new Results object holds them, even though the list is still returned.
            if (size > 0 && pageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pageNo;
                result.totalRcdNum = rcdNum;
            }
            return result;
        }
        /// <summary>
        /// 维修部门统计
        /// </summary>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：无
        /// $url = "http://localhost:8090/MapViewREST.svc/GetMaintainDept";
        /// </remarks>
        /// <returns></returns>
        public Results<string> GetMaintainDept()
        {
            string ErrInfo = "";
            string eventStatus = "";
            Results<string> result = new Results<string>();
            SpssOper service = new SpssOper();
            // This takes no filters, only the two out values, and the returned list is placed in
            // getMe as is.
            var list = service.GetMaintainDept(out eventStatus, out ErrInfo);
            result.say.statusCode = eventStatus;
            result.say.errMsg = ErrInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 调度信息
        /// </summary>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：
        /// @dateFrom:受理时间
        /// @dateTo:
        /// @dept:单位
        /// $pageSize = "12";$pageIndex = "1";$orderFiled = "小区名";$direction = "1";$dateFrom = "2010-12-10 8:51:01";$dateTo = "2010-12-10 8:51:01";$dept = "橙子公司";
        /// $url = "http://localhost:8090/MapViewREST.svc/GetDispatchInfo";
        /// </remarks>
        /// <returns></returns>
        public Results<string> GetDispatchInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string dept)
        {
            string ErrInfo = "";
            string eventStatus = "";
            int rcdNum = 0;
            int size, pageNo;
            // Parsing follows the same rule as the other paged endpoints: failed parses give 0,
            // and 0 disables the paging metadata below.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out pageNo);
            Results<string> result = new Results<string>();
            SpssOper service = new SpssOper();
            // Here rcdNum comes after dept, just before the status and error outputs, which
            // differs from the position it has in GetOneMaintainOfDetailSpssInfo.
            var list = service.GetDispatchInfo(size, pageNo, sortFields, direction, dateFrom, dateTo, dept, out rcdNum, out eventStatus, out ErrInfo);
            result.say.statusCode = eventStatus;
            result.say.errMsg = ErrInfo;
            result.getMe = list;
            // Same three-part test as the other paged queries: positive size, positive page and a
            // non-blank sort field are all required before the page number and record total are
            // reported.
            if (size > 0 && pageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pageNo;
                result.totalRcdNum = rcdNum;
            }

            return result;
        }
        /// <summary>
        /// 导出调度信息
        /// </summary>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：dateFrom:受理时间;dateTo:;dept:处理单位
        /// </remarks>
        public Results<string> ExportDispatchInfo(string dateFrom, string dateTo, string dept)
        {
            string errInfo = "";
            string eventStatus = "";
            Results<string> result = new Results<string>();
            SpssOper service = new SpssOper();
            // The export takes only the date range and department and returns a string list that
            // goes straight into getMe, with no paging fields set.
            var list = service.ExportDispatchInfo(dateFrom, dateTo, dept, out eventStatus, out errInfo);
            result.say.statusCode = eventStatus;
            result.say.errMsg = errInfo;
            result.getMe = list;
            return result;
        }


        //-------------------------------------------案件管理-------------------------------------

        /// <summary>
        /// 案件箱获取邻近该区的箱子
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：userID:用户Id
        /// $userID = "1";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/GetEventBoxType";
        /// </remarks>
        /// <returns></returns>
        public Results<string> GetEventBoxType(string userID)
        {
            string ErrInfo = "";
            string eventStatus = "";
            Results<string> result = new Results<string>();
            EventManageOper box = new EventManageOper();
            // userID is passed as text, and the list of box types returned for that user becomes
            // getMe directly.
            List<string> areaListInBoundary = box.GetEventBoxType(userID, out eventStatus, out ErrInfo);
            result.say.statusCode = eventStatus;
            result.say.errMsg = ErrInfo;
            result.getMe = areaListInBoundary;
            return result;
        }
        /// <summary>
        /// 案件箱显示
        /// </summary>
        /// <param name="pageSize">每页巡视维修信息条数</param>
        /// <param name="pageIndex">当前为第几页</param>
        /// <param name="sortFields">排序字段以空格方式分开</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件的状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">简要信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">收件日期起始时间</param>
        /// <param name="dateTo">收件日期结束时间</param>
        /// <param name="area">区范围</param>
        /// <param name="sysType">来源系统类型</param>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：pageSize:每页巡视维修信息条数;pageIndex:当前为第几页;sortFileds:排序字段以空格方式分开;eventName:事件名称;area:当前为哪个地区
        /// $pageSize = "12";$pageIndex = "1";$sortFileds = "小区名";$eventName= "路灯坏";$area = "玉林市";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/GetEventBoxWithPaging_EVLENOR";
        /// </remarks>
        /// <returns></returns>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID,
             string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
             string reporter, string dateFrom, string dateTo, string area, string sysType)
        {
            //输出
            string ErrInfo = "";
            string eventStatus = "";
            int rcdNum = 0;
            //初始化变量
            Results<EventItem> resultInBoundary = new Results<EventItem>();
            int size, pageNo;
            // A failed parse gives 0 for either value, which then also suppresses the paging
            // metadata below.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out pageNo);
            EventManageOper box = new EventManageOper();
            // Fifteen filter values are forwarded in the same order as this method's parameters,
            // followed by the three out values for record count, status and error text.
            List<EventItem> eventListInBoundary = box.GetEventBoxWithPaging(size, pageNo, sortFields, direction, userID, businessType, eventState, eventName, eventInfo,
                 reportDepart, reporter, dateFrom, dateTo, area, sysType, out rcdNum, out eventStatus, out ErrInfo);
            resultInBoundary.say.statusCode = eventStatus;
            resultInBoundary.say.errMsg = ErrInfo;
            resultInBoundary.getMe = eventListInBoundary;
            // If any of the three conditions fails, the envelope still carries the returned list
            // and status, but currentPageIndex and totalRcdNum keep their constructed values. For
            // example, pageSize "12", pageIndex "2", sortFields " " counts as blank, so no page
            // data is reported.
            if (size > 0 && pageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                resultInBoundary.currentPageIndex = pageNo;
                resultInBoundary.totalRcdNum = rcdNum;
            }
            return resultInBoundary;
        }
        /// <summary>
        /// 案件箱各状态的数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">简要信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">收件日期起始时间</param>
        /// <param name="dateTo">收件日期结束时间</param>
        /// <param name="sysType">操作类型</param>
        /// <param name="timeType">数据分段</param>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：operID:用户ID;dateFrom:收件日期起始时间;dateTo:收件日期结束时间;caseOperType:操作类型
        /// $caseOperType = "显示自己操作"; $dateFrom = "2012-08-12"; $dateTo = "2012-09-02"; $operID= "010100011002";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/GetEventBoxStateNum_EVLENOR";
        /// </remarks>
        /// <returns></returns>
        public Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo,
                     string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string timeType)
        {
            //组装案件箱过程
            Results<EventItemState> changer = new Results<EventItemState>();
            // The status and message are assigned by the out arguments of GetEventBoxStateNum
            // before they are copied into say.
            string eventStatus = "";
            string ErrMessage = "";
            EventManageOper box = new EventManageOper();
            // timeType is the only argument not shared with the event-box listing, and it is
            // passed last before the outputs; the per-state counts come back as a list of
            // EventItemState.
            List<EventItemState> infoInBoundary = box.GetEventBoxStateNum(userID, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sysType, timeType, out eventStatus, out ErrMessage);
            changer.say.statusCode = eventStatus;
            changer.say.errMsg = ErrMessage;
            changer.getMe = infoInBoundary;
            return changer;
        }

        /// <summary>
        /// 案件箱导出
        /// </summary>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数： @sortFields：排序字段 @direction：排序方向 @userID：用户ID @businessType：事件类型 @eventState：事件当前状态 @eventName：事件标题
        /// @eventInfo：简要信息 @reportDepart：上报部门 @reporter：上报人 @dateFrom：开始日期 @dateTo：结束日期
        /// 返回值：成功返回类似以下的答复：{"backState":"导出完毕，请下载"}	失败返回类似以下的答复：{"backState":"导出失败"}
        /// $sortFields = "UPDATETIME";$direction = "1";$userID="010100011002";$eventState = "123A";$active1 = "";$active2 = "";
        /// $businessType = "";$dateFrom = "2012-08-01";$dateTo = "2012-08-29";$sysType = "3";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/ExportEventBoxInfo_EVLENOR";
        /// </remarks>
        /// <returns></returns>
        public Results<string> ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo)
        {
            Results<string> changer = new Results<string>();
            string ErrorMegger = "";
            string ErrorStatus = "";
            EventManageOper box = new EventManageOper();
            // The export returns a single string, and the out arguments here are status first and
            // message second, matching how they are copied into say below.
            string temp = box.ExportEventBoxInfo(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, out ErrorStatus, out ErrorMegger);
            changer.say.statusCode = ErrorStatus;
            changer.say.errMsg = ErrorMegger;
            // The string is appended to the list already held by getMe instead of replacing it, so
            // a freshly built Results<string> must already hold a list there, and the caller
            // receives a one-element list.
            changer.getMe.Add(temp);
            return changer;
        }

        /// <summary>
        /// 案件查件显示
        /// </summary>
        /// <param name="pageSize">每页巡视维修信息条数</param>
        /// <param name="pageIndex">当前为第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户的ID</param>
        /// <param name="station">用户所属的站</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件的状态</param>
        /// <param name="eventName">事件名称(案件标题)</param>
        /// <param name="eventInfo">简要信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">收件日期起始时间</param>
        /// <param name="dateTo">收件日期结束时间</param>
        /// <param name="sameStation">同站</param>
        /// <param name="sysType">来源系统类型</param>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：userID:用户ID;station:用户所在站;caseName:案件标题;caseInfo:案卷简述;direction:排序方向;pageSize:每页案卷数;pageIndex:当前页;sortFields:排序字段;asSameStation:查看同站点案卷;caseState:案卷状态;caseType:案卷类型;dateFrom:开始时间;dateTo:结束时间;reportDept:上报部门;reporter:上报人
        /// $pageSize = "1000";$pageIndex = "1";$sortFields = "CREATETIME";$direction = "1";$pyhID = "010100010005";$station = "环卫";$asSameStation = "1";$caseType = "";$caseState = "";$dateFrom = "2012-08-01 00:00:00";$dateTo = "2012-09-03 23:59:59";$caseName= "";$caseInfo = "";$reportDept = "";$reporter = "";
        /// $url = "http://localhost:8080/PatrolRepairREST.svc/GetEventOverviewWithPaging_EVLENOR";
        /// </remarks>
        /// <returns></returns>
        public Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {

            //输出
            string ErrInfo = "";
            string eventStatus = "";
            int rcdNum = 0;
            //初始化变量
            Results<EventItem> resultInBoundary = new Results<EventItem>();
            int size, pageNo;
            // As with the event box, unparsable page text becomes 0 and is still sent to
            // EventManageOper.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out pageNo);
            EventManageOper box = new EventManageOper();
            // station and sameStation are passed in addition to the event-box filters, in the same
            // order as this method's parameters, so the overview query can be widened to the
            // user's station.
            List<EventItem> eventListInBoundary = box.GetEventOverviewWithPaging(size, pageNo, sortFields, direction, userID, station,
                businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out rcdNum, out eventStatus, out ErrInfo);
            resultInBoundary.say.statusCode = eventStatus;
            resultInBoundary.say.errMsg = ErrInfo;
            resultInBoundary.getMe = eventListInBoundary;
            // The page number and record total are reported only when size and page are both
            // positive and sortFields is not blank; otherwise only the list, status and message
            // are filled.
            if (size > 0 && pageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                resultInBoundary.currentPageIndex = pageNo;
                resultInBoundary.totalRcdNum = rcdNum;
            }
            return resultInBoundary;
        }

        /// <summary>
        /// 案件查件各状态的数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="station">操作站</param>
        /// <param name="dateFrom">收件日期起始时间</param>
        /// <param name="dateTo">收件日期结束时间</param>
        /// <param name="sysType">来源系统类型</param>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：operID:用户ID;station:案件所处位置;caseOperType:操作类型;dateFrom:收件日期起始时间;dateTo:收件日期结束时间
        /// $caseOperType = "显示自己操作";$station = "环卫"; $pyhID = "010100011002";$dateFrom = "2012-08-01";$dateTo = "2012-09-02";$businessType = "巡视案件";$eventState = "全部案件";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/GetEventOverviewStateNum_EVLENOR";
        /// </remarks>
        /// <returns></returns>
        public Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType)
        {
            Results<EventItemState> changer = new Results<EventItemState>();
            string eventStatus = "";
            string ErrMessage = "";
            EventManageOper box = new EventManageOper();
            // sysType is passed second, right after userID, although it is this method's last
            // parameter; the callee's order is userID, sysType, station and then the remaining
            // filters.
            List<EventItemState> infoInBoundary = box.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, out eventStatus, out ErrMessage);
            changer.say.statusCode = eventStatus;
            changer.say.errMsg = ErrMessage;
            changer.getMe = infoInBoundary;
            return changer;
        }

        /// <summary>
        /// 案件查件导出
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户ID</param>
        /// <param name="station">用户所属站</param>
        /// <param name="businessType">事件类型</param>
        /// <param name="eventState">事件当前状态</param>
        /// <param name="eventName">事件标题</param>
        /// <param name="eventInfo">简要信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数：sortFields:排序字段 direction:排序方向 userID:用户ID station:用户所属站 businessType:事件类型 eventState:事件当前状态 eventName:事件标题
        /// eventInfo:简要信息 reportDepart:上报部门 reporter:上报人 dateFrom:开始日期 dateTo:结束日期 
        /// $sortFields = "";$direction = "1";$pyhID="010100011002";$station = "环卫";$eventState = "全部案件";$eventState = "";$eventName = "";$eventInfo = "";$businessType = "巡视案件";$dateFrom = "2012-08-01";$dateTo = "2012-08-30";$reportDepart="";$reporter="";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/ExportEventOverviewInfo_EVLENOR";
        /// </remarks>
        /// <returns></returns>
        public Results<string> ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo)
        {
            //输出
            Results<string> changer = new Results<string>();
            string ErrorMegger = "";
            string ErrorStatus = "";
            EventManageOper box = new EventManageOper();
            // sysType and station keep this method's own parameter order here, and the single
            // returned string is appended to getMe in the same way as ExportEventBoxInfo.
            string temp = box.ExportEventOverviewInfo(sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, out ErrorStatus, out ErrorMegger);
            changer.say.statusCode = ErrorStatus;
            changer.say.errMsg = ErrorMegger;
            changer.getMe.Add(temp);
            return changer;
        }

        /// <summary>
        /// 案件箱导出(类似统计报表的导出EXECL)
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">来源系统类型</param>
        /// <param name="businessType">事件类型</param>
        /// <param name="eventState">事件当前状态</param>
        /// <param name="eventName">事件标题(案件标题)</param>
        /// <param name="eventInfo">简要信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">收件日期起始时间</param>
        /// <param name="dateTo">收件日期结束时间</param>
        /// <remarks>
        /// 调用示意（PHP）：
        /// 参数： @sortFields：排序字段 @direction：排序方向 @userID：用户ID @businessType：事件类型 @eventState：事件当前状态 @eventName：事件标题
        /// @eventInfo：简要信息 @reportDepart：上报部门 @reporter：上报人 @dateFrom：开始日期 @dateTo：结束日期
        /// 返回值：成功返回类似以下的答复：{"backState":"导出完毕，请下载"}	失败返回类似以下的答复：{"backState":"导出失败"}
        /// $sortFields = "UPDATETIME";$direction = "1";$userID="010100011002";$eventState = "123A";$active1 = "";$active2 = "";
        /// $businessType = "";$dateFrom = "2012-08-01";$dateTo = "2012-08-29";$sysType = "3";
        /// $url = "http://localhost:8090/PatrolRepairREST.svc/ExportEventBoxInfoByType_EVLENOR";
        /// </remarks>
        /// <returns></returns>
        public Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo)
        {
            Results<string> changer = new Results<string>();
            string ErrorMegger = "";
            string ErrorStatus = "";
            EventManageOper box = new EventManageOper();
            // Unlike ExportEventBoxInfo, the by-type export returns a list that replaces getMe
            // entirely, so the caller may receive any number of strings rather than exactly one.
            changer.getMe = box.ExportEventBoxInfoByType(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, out ErrorStatus, out ErrorMegger);
            changer.say.statusCode = ErrorStatus;
            changer.say.errMsg = ErrorMegger;
            return changer;
        }

    }


}
