/*
 * Wraps the service's statistics, case-box, patrol, work-time and file-preview operations behind
 * thin REST methods. Most methods follow the same steps: build a Results or Status envelope,
 * create a new helper for that request (GroupCompanyOper, EnterpriseCompanyOper, EventManageOper,
 * StatisticManage, PatrolStatisticOper, WorkTimeManageOper and others), pass the request strings
 * through, and copy the helper's out status code and message into say. Paged methods parse page
 * size and index with int.TryParse and send the parsed index and the total count back. The three
 * preview methods map wildcard URL segments onto the buffer folder, keep both the source and
 * target paths inside it with IsUnderFolder, and ask a local named-pipe agent to build the preview
 * only when no cached file exists yet.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using Robot;
using CityServer.Lawer;
using MelveTec.EgovInterface;
using Plug.Map.GISServerK9;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;
using MelveTec.Security;



using RalveNia.DAL.Common_Model;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace TelnoDex
{
    public partial class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// 导出集团事件上报统计，包括各个公司和各种类型的统计（不分页），按照业态类别排序
        /// </summary>
        public CityServer.Lawer.Results<string> ExportGroupEventReportList(string dateFrom, string dateTo)
        {
            // Each call creates its own GroupCompanyOper, so no helper state is shared between
            // requests. Whatever the helper returns goes into getMe unchanged, and its status code
            // and message go into say.
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            // The empty start values never reach the caller. Out arguments must be assigned by the
            // callee before it returns normally, so on any normal return say holds the helper's
            // values.
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            GroupCompanyOper myOper = new GroupCompanyOper();
            // The fixed "0" third argument is passed by all four group report wrappers in this
            // file. Callers of this endpoint cannot change it.
            result.getMe = myOper.ExportGroupEventReportList(dateFrom, dateTo, "0", out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 导出集团案件上报统计，包括各个公司和各种类型的统计（不分页），按照业态类别排序
        /// </summary>
        public CityServer.Lawer.Results<string> ExportGroupCaseReportList(string dateFrom, string dateTo)
        {
            // Same shape as the group event export above, but for case counts. Only the helper
            // method called is different.
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            GroupCompanyOper myOper = new GroupCompanyOper();
            result.getMe = myOper.ExportGroupCaseReportList(dateFrom, dateTo, "0", out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 获取集团巡视巡检统计，包括各个公司的统计，按照业态类别排序
        /// </summary>
        public CityServer.Lawer.Results<PatrolStaticModel> GetPatrolStaticList(string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<PatrolStaticModel> result = new CityServer.Lawer.Results<PatrolStaticModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            GroupCompanyOper myOper = new GroupCompanyOper();
            // Unlike the two exports, this returns the statistics rows themselves as
            // PatrolStaticModel items rather than a single string.
            result.getMe = myOper.GetPatrolStaticList(dateFrom, dateTo, "0", out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 导出集团巡视巡检统计，包括各个公司的统计，按照业态类别排序
        /// [备注]可参考接口 GetPatrolStaticList 
        /// </summary>
        /// <param name="dateFrom">时间范围起点</param>
        /// <param name="dateTo">时间范围终点</param>
        /// <returns></returns>
        public Results<string> ExportPatrolStaticList(string dateFrom, string dateTo)
        {
            Results<string> result = new Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            GroupCompanyOper myOper = new GroupCompanyOper();
            // Export counterpart of GetPatrolStaticList. It takes the same date range and passes
            // the same fixed "0", and the returned string goes straight into getMe.
            result.getMe = myOper.ExportPatrolStaticList(dateFrom, dateTo, "0", out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 企业首页：获取路灯清零变更信息：当前管理员所在公司下所有管理员的道路维护事件,包括业务数据ID、上报时间、发生地点、事件类型；可指定站点、时间包含标识及名称搜索
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param> 
        /// <returns>Results<GroupCompanyModel>。GroupCompanyModel属性：ID,EventID,EventName,ReportTime,StationName,EventPlace,CaseState</returns>
        public CityServer.Lawer.Results<GroupCompanyModel> EnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID)
        {
            // Enterprise queries use EnterpriseCompanyOper instead. userID is forwarded untouched
            // together with station and eventName, and this wrapper does no filtering or
            // validation of its own.
            CityServer.Lawer.Results<GroupCompanyModel> result = new CityServer.Lawer.Results<GroupCompanyModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EnterpriseCompanyOper myOper = new EnterpriseCompanyOper();
            result.getMe = myOper.EnterpriseRepairRemoveChangeinfo(dateFrom, dateTo, station, eventName, userID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 导出企业首页中路灯清零变更信息
        /// </summary>
        public CityServer.Lawer.Results<string> ExportEnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EnterpriseCompanyOper myOper = new EnterpriseCompanyOper();
            // Takes exactly the same five filters as EnterpriseRepairRemoveChangeinfo, in the same
            // order, so an export can use the filters the list query used.
            result.getMe = myOper.ExportEnterpriseRepairRemoveChangeinfo(dateFrom, dateTo, station, eventName, userID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #region -----------企业版统计报表------------

        /// <summary>
        /// 获取企业版案件事件单位统计，按照案件事件上报日期统计，件数；可指定部门名搜索，包括上报统计，各种分类统计（案件事件都有），分页
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <param name="station">单位名称，默认空便是包括所有单位</param>
        /// <returns>返回数据集 Results<StaticEventReportModel>。StaticEventReportModel属性：DepartName,EventCounts,Supervision,Patrol,LawFor,Public,ConTravention,CeaseIllegal,SupervisionRate,SpareCounts,PatrolRate,LawForRate,PublicRate,ConTraventionRate,CeaseIllegalRate
        /// </returns>
        public CityServer.Lawer.Results<StaticEventReportModel> GetEnterpriseEventReportList(string dateFrom, string dateTo, string station)
        {
            // No page size or index is taken or sent back here, whatever the summary says.
            // totalRcdNum and currentPageIndex keep the values the constructor gives them.
            CityServer.Lawer.Results<StaticEventReportModel> result = new CityServer.Lawer.Results<StaticEventReportModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EnterpriseCompanyOper myOper = new EnterpriseCompanyOper();
            result.getMe = myOper.GetEnterpriseEventReportList(dateFrom, dateTo, station, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// Exports the enterprise event-report statistics for the same dateFrom, dateTo and station
        /// filters that GetEnterpriseEventReportList accepts, and returns the helper's string in
        /// getMe.
        /// </summary>
        public CityServer.Lawer.Results<string> ExportEnterpriseEventReportList(string dateFrom, string dateTo, string station)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EnterpriseCompanyOper myOper = new EnterpriseCompanyOper();
            result.getMe = myOper.ExportEnterpriseEventReportList(dateFrom, dateTo, station, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 获取企业版案件事件单位统计，返回的数据集按照案件事件上报日期统计；可指定公司、部门名搜索，包括上报统计，各种分类统计（案件事件都有），分页
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <param name="station">单位名称，默认空便是包括所有单位</param>
        /// <returns>返回数据集 Results<StaticCaseReportModel>。StaticCaseReportModel属性：DepartName,CaseCounts,Supervision,Patrol,LawFor,Public,ConTravention,CeaseIllegal,SupervisionRate,SpareCounts,PatrolRate,LawForRate,PublicRate,ConTraventionRate,CeaseIllegalRate
        /// </returns>
        public Results<StaticCaseReportModel> GetEnterpriseCaseReportList(string dateFrom, string dateTo, string station)
        {
            // Case version of the enterprise report. Like the event version, no paging values are
            // passed to or returned from the helper.
            Results<StaticCaseReportModel> result = new Results<StaticCaseReportModel>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EnterpriseCompanyOper myOper = new EnterpriseCompanyOper();
            result.getMe = myOper.GetEnterpriseCaseReportList(dateFrom, dateTo, station, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// Exports the enterprise case-report statistics with the same three filters as
        /// GetEnterpriseCaseReportList, in the same order.
        /// </summary>
        public CityServer.Lawer.Results<string> ExportEnterpriseCaseReportList(string dateFrom, string dateTo, string station)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            EnterpriseCompanyOper myOper = new EnterpriseCompanyOper();
            result.getMe = myOper.ExportEnterpriseCaseReportList(dateFrom, dateTo, station, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion
        /// <summary>
        /// Passes the caller's path unchanged to EquipmentMaintenance.GetFileByPath and wraps the
        /// string results it returns, together with its code and message.
        /// </summary>
        public CityServer.Lawer.Results<string> GetFileByPath(string path)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string errCode = "0000";
            string errMsg = "";
            EquipmentMaintenance Model = new EquipmentMaintenance();
            result.getMe = Model.GetFileByPath(path, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 获取部件管理页面我的案件
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="sortFields">排序的物理字段</param>
        /// <param name="direction">降序还是升序</param>
        /// <param name="businessType">业务类别</param>
        /// <param name="operType">类型</param>
        /// <param name="station">单位名称(上报单位)、单位类型、建设单位</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件编号/业务人员登录ID/案件标题</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="flowNodeName">办案人</param>
        /// <param name="flowName">流程名</param>
        /// <returns>返回事件列表和状态码</returns>
        public Results<ProjectItem> GetCaseOverviewBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields, string direction, string businessType, string operType, string station, string eventState, string eventInfo, 
            string dateFrom, string dateTo, string flowNodeName, string flowName)
        {
            // Paged wrapper. The page strings are parsed, the helper fills one page and a total
            // count, and both the parsed index and the total go back in the envelope.
            Results<ProjectItem> result = new Results<ProjectItem>();
            string errCode = "0000";
            string errMsg = "";
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int totalCount = 0;
            // TryParse leaves 0 when the text is not a valid int. pageIndex "3" gives 3, while ""
            // or "abc" gives 0, and that 0 is both passed down and echoed as currentPageIndex.
            int.TryParse(pageIndex, out CurrentPageIndex);
            int.TryParse(pageSize, out PageSize);
            EventManageOper myOper = new EventManageOper();
            // Arguments are positional strings. Adding or moving a filter means changing this
            // signature and the helper call in step, because a swapped pair would still compile.
            result.getMe = myOper.GetCaseOverviewBoxWithPagingForBH(PageSize, CurrentPageIndex, sortFields, direction, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowNodeName, flowName,
                out totalCount, out errCode, out errMsg);
            // totalRcdNum takes the helper's totalCount out value. currentPageIndex echoes the
            // parsed request value, not anything the helper returns.
            result.totalRcdNum = totalCount;
            result.currentPageIndex = CurrentPageIndex;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }


        /// <summary>
        /// 获取单位办理案件
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="sortFields">排序的物理字段</param>
        /// <param name="direction">降序还是升序</param>
        /// <param name="businessType">业务类别</param>
        /// <param name="operType">类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名</param>
        /// <param name="eventInfo">案件编号/案件标题</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="isReaded">是否已读未读</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="fileCode">文件代字</param>
        /// <param name="isFav">是否是重点督办0正常，1重点督办</param>
        /// <param name="isComplete">事件是否办理完成</param>
        /// <returns>返回案件列表和状态码</returns>
        public CityServer.Lawer.Results<ProjectItem> StardEventDoingBoxForBHHB(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom,
            string dateTo, string isReaded, string flowNodeName, string fileCode, string isFav, string isComplete, string isOverTime)
        {
            // Doing box for a single user, with userID forwarded first. The flags isReaded, isFav,
            // isComplete and isOverTime are passed through as unparsed strings, and this wrapper
            // does not interpret them.
            CityServer.Lawer.Results<ProjectItem> result = new Results<ProjectItem>();
            string errCode = "0000";
            string errMsg = "";
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out CurrentPageIndex);
            int.TryParse(pageSize, out PageSize);
            EventManageOper myOper = new EventManageOper();
            // Only the two page strings are replaced by their parsed ints. Every other argument
            // keeps the position it has in this method's parameter list.
            result.getMe = myOper.GetCurrentUserDoingBoxForBHHB(userID, PageSize, CurrentPageIndex, sortFields, direction,
                businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isReaded, flowNodeName, fileCode, isFav, isComplete, isOverTime, out totalCount, out errCode, out errMsg);
            result.totalRcdNum = totalCount;
            result.currentPageIndex = CurrentPageIndex;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #region ---------------------------使用Bpmn_Text相关的函数-------------------------

        /// <summary>
        /// 获取部件管理中，当前登录用户的办理事件列表（在办箱）
        /// </summary>
        /// <param name="userID">物理ID</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="sortFields">排序的物理字段</param>
        /// <param name="direction">降序还是升序</param>
        /// <param name="businessType">业务类别</param>
        /// <param name="operType">类型</param>
        /// <param name="eventState">事件状态(已结案，未结案)</param>
        /// <param name="flowName">流程类别</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="eventInfo">事件编号/发生地点</param>
        /// <param name="dateFrom">上报起始时间</param>
        /// <param name="dateTo">上报结束时间</param>
        /// <param name="isReaded">是否已读未读</param>
        /// <param name="isFav">是否重点督办</param>
        /// <returns>返回事件列表和状态码</returns>
        public Results<ProjectItem> GetStardEventDoingBoxForBHGD(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo,
            string dateFrom, string dateTo,string isReaded,string isFav)
        {
            // Same paging pattern as the other boxes. sysType comes before businessType, and
            // flowNodeName comes before eventInfo, both in this signature and in the helper call.
            Results<ProjectItem> result = new Results<ProjectItem>();
            string errCode = "0000";
            string errMsg = "";
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out CurrentPageIndex);
            int.TryParse(pageSize, out PageSize);
            EventManageOper myOper = new EventManageOper();
            result.getMe = myOper.GetCurrentUserDoingBoxForBHGD(userID, PageSize, CurrentPageIndex, sortFields, direction,
                sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo,isReaded, isFav, out totalCount, out errCode, out errMsg);
            result.totalRcdNum = totalCount;
            result.currentPageIndex = CurrentPageIndex;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取单位办理案件
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="sortFields">排序的物理字段</param>
        /// <param name="direction">降序还是升序</param>
        /// <param name="businessType">业务类别</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名</param>
        /// <param name="eventInfo">案件编号/案件标题</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <returns>返回案件列表和状态码</returns>
        public CityServer.Lawer.Results<CaseItem> GetStardEventDoneBoxForBHHB(string userID,string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string businessType, string flowName,string flowNodeName, string eventState, string fileCode, string eventInfo, string dateFrom, string dateTo)
        {
            // The done box returns CaseItem rows rather than ProjectItem. errCode starts empty
            // here, which makes no difference because the helper's out value replaces it.
            CityServer.Lawer.Results<CaseItem> result = new Results<CaseItem>();
            string errCode = "";
            string errMsg = "";
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out CurrentPageIndex);
            int.TryParse(pageSize, out PageSize);
            EventManageOper myOper = new EventManageOper();
            // fileCode sits between eventState and eventInfo, matching the parameter order.
            // Swapping these positional strings would compile but filter on the wrong field.
            result.getMe = myOper.GetCurrentUserDoneBoxForBHHB(userID, PageSize, CurrentPageIndex, sortFields, direction, sysType,
                businessType,flowName,flowNodeName, eventState, fileCode, eventInfo, dateFrom, dateTo, out totalCount, out errCode, out errMsg);
            result.totalRcdNum = totalCount; 
            result.currentPageIndex = CurrentPageIndex;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion
        #region ---------------------------得到一些公共的列表用于前台绑定数据---------------------

        

        /// <summary>
        /// 得到案件结案箱的数据
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="sortFields">排序的物理字段</param>
        /// <param name="direction">降序还是升序</param>
        /// <param name="businessType">业务类别</param>
        /// <param name="station">单位</param>
        /// <param name="projectState">事件状态（已结案，未结案）</param>
        /// <param name="depositMan">立案（或存储）人姓名</param>
        /// <param name="eventInfo">案件编号/案件标题</param>
        /// <param name="dateFrom">上报开始日期</param>
        /// <param name="dateTo">上报终止日期</param>
        /// <param name="eventName">事件类型</param>
        /// <param name="dateFromReport">总表上报开始日期</param>
        /// <param name="dateToReport">总表上报终止日期</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<ProjectItem> GetCaseDepositBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo,
            string eventName = "", string dateFromReport = "", string dateToReport = "", string sysType = "")
        {
            // The four trailing parameters are optional and default to empty strings. A caller
            // that omits eventName, the report-date range or sysType sends "" for each of them.
            CityServer.Lawer.Results<ProjectItem> result = new Results<ProjectItem>();
            string errCode = "0000";
            string errMsg = "";
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out CurrentPageIndex);
            int.TryParse(pageSize, out PageSize);
            EventManageOper myOper = new EventManageOper();
            // After the two parsed ints, thirteen filter strings are passed positionally ahead of
            // the three out parameters, ending with the four optional ones.
            result.getMe = myOper.GetCaseDepositBoxWithPaging(PageSize, CurrentPageIndex, sortFields,
                direction, businessType, station, projectState, depositMan, eventInfo, dateFrom, dateTo,
                eventName, dateFromReport, dateToReport, sysType, out totalCount, out errCode, out errMsg);
            result.totalRcdNum = totalCount;
            result.currentPageIndex = CurrentPageIndex;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion
        
        /// <summary>
        /// 获取案件事件单位统计（包括所有单位，不分页）
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <param name="depart">部门名</param>
        public CityServer.Lawer.Results<EventTypeStaticModel> GetEventTypeStaticListEVLENOR(string dateFrom, string dateTo, string depart)
        {
            // Unpaged statistics for all units over a date range, optionally narrowed by depart.
            // The rows come back as EventTypeStaticModel.
            CityServer.Lawer.Results<EventTypeStaticModel> result = new CityServer.Lawer.Results<EventTypeStaticModel>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();
            result.getMe = myOper.GetEventTypeStaticListEVLENOR(dateFrom, dateTo, depart, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 查询一个工作人员的详细案件信息
        /// 统计自己部门的巡查部门
        /// </summary>
        /// <param name="userName">维护人员姓名</param>
        /// <param name="department">部门名称</param>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：ID，EventCODE，EventName，EventTime，OriEventName，OriEventType，Station，Department，OriEventPosition</returns>
        public CityServer.Lawer.Results<EventTypeStaticModel> QueryOneTypeDetailInfoEVLENOR(string userName, string department, string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<EventTypeStaticModel> result = new CityServer.Lawer.Results<EventTypeStaticModel>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();
            // userName and department are forwarded in that order, before the date range. No
            // defaults are applied here for empty values.
            result.getMe = myOper.QueryOneTypeDetailInfoEVLENOR(userName, department, dateFrom, dateTo, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 查询一个部门的详细案件信息日报表
        /// </summary>
        /// <param name="depart">部门名称，若想移除该过滤条件则设为""或null</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：ID，EventCODE，EventName，EventTime，OriEventName，OriEventType，Station，Department，OriEventPosition</returns>
        public CityServer.Lawer.Results<EventTypeStaticModel> QueryOneTypeDayReportInfoEVLENOR(string depart)
        {
            CityServer.Lawer.Results<EventTypeStaticModel> result = new CityServer.Lawer.Results<EventTypeStaticModel>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();
            // Only the department filter is taken. The summary says "" or null removes it, and
            // this wrapper passes either value through unchanged.
            result.getMe = myOper.QueryOneTypeDayReportInfoEVLENOR(depart, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 导出案件事件单位统计（不分页），后台提示成功后前端自动用FileDownload访问
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <param name="depart">部门名</param>
        public CityServer.Lawer.Results<string> ExportEventStaticEVLENOR(string dateFrom, string dateTo, string depart, int bExportAllHead)
        {
            // bExportAllHead is an int that is forwarded as is; nothing in this method reads or
            // checks it.
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();

            // The helper's single string result is kept in pathNLength and then appended to getMe
            // with Add. getMe is therefore not replaced by a list here; it ends up holding this
            // one entry.
            string pathNLength = myOper.ExportEventStaticEVLENOR(dateFrom, dateTo, depart, bExportAllHead, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(pathNLength);
            return result;
        }
        

        /// <summary>
        /// 获取部门列表（不分页）
        /// </summary>
        /// <returns>返回数据集 Results<string>，result.getMe为部门名称的集合</returns>
        public CityServer.Lawer.Results<string> GetEventDepartmentListEVLENOR()
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();
            // Returns department names as EventManageOper yields them, so their order and any
            // duplicates are set there.
            result.getMe = myOper.GetEventDepartmentListEVLENOR(out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 运维主管首页中各种事件统计，包括各个单位和各种类型的统计（不分页）
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <param name="depart">部门名</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：Station，EventCount，RepairCount，RemoveChange，AffirmCount，ExamineCount，Sanitation，C5，C8，C17</returns>
        public CityServer.Lawer.Results<EventTypeStaticModel> GetEventTypeStList(string dateFrom, string dateTo, string depart)
        {
            CityServer.Lawer.Results<EventTypeStaticModel> result = new CityServer.Lawer.Results<EventTypeStaticModel>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();
            // Takes the same inputs as GetEventTypeStaticListEVLENOR but calls GetEventTypeStList
            // on the helper. Both return the same model type.
            result.getMe = myOper.GetEventTypeStList(dateFrom, dateTo, depart, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 查询一个部门的详细案件信息
        /// 统计自己部门的某类型的核实 报修 删除 变更等信息 可以为某个日期
        /// </summary>
        /// <param name="depart">部门名称，若想移除该过滤条件则设为""或null</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：ID，EventCODE，EventName，EventTime，OriEventName，OriEventType，Station，Department，OriEventPosition</returns>
        public CityServer.Lawer.Results<EventTypeStaticModel> QueryDepartDayReportEventInfoEVLENOR(string depart)
        {
            CityServer.Lawer.Results<EventTypeStaticModel> result = new CityServer.Lawer.Results<EventTypeStaticModel>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();
            // Day-report lookup by department only. There is no date parameter, so this endpoint
            // gives the caller no control over dates.
            result.getMe = myOper.QueryDepartDayReportEventInfoEVLENOR(depart, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 查询一个人早远的详细信息
        /// </summary>
        /// <param name="userName">维护人员姓名，若想移除该过滤条件则设为""或null</param>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：ID，EventCODE，EventName，EventTime，OriEventName，OriEventType，Station，Department，OriEventPosition</returns>
        public CityServer.Lawer.Results<EventTypeStaticModel> QueryOneManDetailEventInfo(string userName, string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<EventTypeStaticModel> result = new CityServer.Lawer.Results<EventTypeStaticModel>();
            string errCode = "";
            string errMsg = "";
            EventManageOper myOper = new EventManageOper();
            // Per-person lookup by userName and a date range, with no department filter.
            result.getMe = myOper.QueryOneManDetailEventInfo(userName, dateFrom, dateTo, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 行业事件统计，统计各种类型的统计
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <param name="depart">部门名</param>
        /// <param name="station">单位名称</param>
        /// <param name="eventName">事件名称</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：Station，EventCount，RepairCount，RemoveChange，AffirmCount，ExamineCount，Sanitation，C5，C8，C17</returns>
        public CityServer.Lawer.Results<EventTypeStatModel> GetEventTypeStatisList(string dateFrom, string dateTo, string depart, string station, string eventName)
        {
            // From here on the statistics use StatisticManage and EventTypeStatModel. This is a
            // different model type from the EventTypeStaticModel used above, so the two result
            // shapes should not be mixed by clients.
            CityServer.Lawer.Results<EventTypeStatModel> result = new CityServer.Lawer.Results<EventTypeStatModel>();
            string errCode = "";
            string errMsg = "";
            StatisticManage myOper = new StatisticManage();
            result.getMe = myOper.GetEventTypeStatisList(dateFrom, dateTo, depart, station, eventName, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 查询一个工作人员的详细案件信息
        /// 统计某个人的某种类型事件
        /// </summary>
        /// <param name="userName">维护人员姓名，若想移除该过滤条件则设为""或null</param>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：ID，EventCODE，EventName，EventTime，OriEventName，OriEventType，Station，Department，OriEventPosition</returns>
        public CityServer.Lawer.Results<EventTypeStatModel> QueryOnePersonDetailEventInfo(string userName, string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<EventTypeStatModel> result = new CityServer.Lawer.Results<EventTypeStatModel>();
            string errCode = "";
            string errMsg = "";
            StatisticManage myOper = new StatisticManage();
            // Counterpart of QueryOneManDetailEventInfo on StatisticManage. It takes the same
            // three filters but uses a different helper and returns a different model.
            result.getMe = myOper.QueryOnePersonDetailEventInfo(userName, dateFrom, dateTo, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 获取所有的部门名
        /// </summary>
        /// <returns>返回数据集 Results<string>，result.getMe为部门名称的集合</returns>
        public CityServer.Lawer.Results<string> GetDepartList()
        {
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            StatisticManage myOper = new StatisticManage();
            // Department names from StatisticManage. GetDepartName further down reads department
            // names through PatrolStatisticOper instead.
            result.getMe = myOper.GetDepartList(out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 查询一个部门的详细案件信息日报表一段日期内的数据
        /// 某主部门与某巡查单位的具体案卷数目
        /// </summary>
        /// <param name="depart">部门名称，若想移除该过滤条件则设为""或null</param>
        /// <param name="station">单位名称，若想移除该过滤条件则设为""或null</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：ID，EventCODE，EventName，EventTime，OriEventName，OriEventType，Station，Department，OriEventPosition</returns>
        public CityServer.Lawer.Results<EventTypeStatModel> QueryDepartDayReportEventInfo(string depart, string station)
        {
            CityServer.Lawer.Results<EventTypeStatModel> result = new CityServer.Lawer.Results<EventTypeStatModel>();
            string errCode = "";
            string errMsg = "";
            StatisticManage myOper = new StatisticManage();
            // Both depart and station are forwarded. Per the summary either may be blank to drop
            // that filter, and the wrapper does not change them.
            result.getMe = myOper.QueryDepartDayReportEventInfo(depart, station, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 行业事件统计 统计行业数据（政务统计）
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：Station（38），EventCount，RepairCount，RemoveChange，AffirmCount，ExamineCount，Sanitation，C5，C8，C17</returns>
        public CityServer.Lawer.Results<EventTypeStatModel> GetIndustryEventStatisticList(string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<EventTypeStatModel> result = new CityServer.Lawer.Results<EventTypeStatModel>();
            string errCode = "";
            string errMsg = "";
            StatisticManage myOper = new StatisticManage();
            // Only a date range is taken; the helper does all grouping of the industry figures.
            result.getMe = myOper.GetIndustryEventStatisticList(dateFrom, dateTo, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 查询上个月的详细案件信息 月报中使用
        /// 某主部门的月报日志
        /// </summary>
        /// <returns>返回数据集 Results<EventTypeStatModel>。EventTypeStatModel属性：ID，EventCODE，EventName，EventTime，OriEventName，OriEventType，Station，Department，OriEventPosition</returns>
        public CityServer.Lawer.Results<EventTypeStatModel> QueryThisYearReportEventInfo()
        {
            CityServer.Lawer.Results<EventTypeStatModel> result = new CityServer.Lawer.Results<EventTypeStatModel>();
            string errCode = "";
            string errMsg = "";
            StatisticManage myOper = new StatisticManage();
            // Takes no parameters at all. The period covered is chosen entirely inside
            // StatisticManage.QueryThisYearReportEventInfo.
            result.getMe = myOper.QueryThisYearReportEventInfo(out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 责任部门（公司）案件业务办理情况统计
        /// 某个主部门的责任部门、主任的详细情况
        /// </summary>
        /// <param name="dateFrom">时间范围起点，例如 "2016-6-28"</param>
        /// <param name="dateTo">时间范围终点，例如 "2016-6-28"</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CaseDealByManModel> GetCaseDealByManListEVLENOR(string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<CaseDealByManModel> result = new CityServer.Lawer.Results<CaseDealByManModel>();
            string errCode = "";
            string errMsg = "";
            StatisticManage myOper = new StatisticManage();
            // Returns CaseDealByManModel rows for the date range. Nothing is filtered by
            // department or person at this level.
            result.getMe = myOper.GetCaseDealByManListEVLENOR(dateFrom, dateTo, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 委托swf转换服务，直接返回文件
        /// </summary>
        public System.IO.Stream previewWithSWF()
        {
            // WildcardPathSegments holds the URL segments matched by the template's wildcard,
            // already split. ToArray makes a new array, so the last segment can be changed below
            // without touching the match data.
            string[] pathSegments = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.WildcardPathSegments.ToArray();
            // Source files live directly under the buffer folder. Their previews live under its
            // preview subfolder at the same relative path.
            string workSpace = EnvironmentTool.BufFilePath;
            string filePath = workSpace;
            string previewPath = Path.Combine(workSpace, "preview");
            // Path.Combine joins each segment onto the buffer folder. A ".." segment stays as text
            // here and is only resolved by GetFullPath inside IsUnderFolder, while a rooted
            // segment would replace everything before it.
            foreach (var item in pathSegments)
            {
                filePath = Path.Combine(filePath, item);
            }
            // Appending the extension to the last segment turns docs/a.doc into docs/a.doc.swf, so
            // the preview keeps the full source name. With no segments the index becomes -1 and
            // this line throws.
            pathSegments[pathSegments.Length - 1] += ".swf";
            foreach (var item in pathSegments)
            {
                previewPath = Path.Combine(previewPath, item);
            }
            // Both paths must stay inside their roots after normalisation: the source under the
            // buffer folder and the preview under buffer/preview. A request for ../x.doc resolves
            // outside the buffer and is refused before any conversion or file access.
            if (!IsUnderFolder(workSpace, filePath) || !IsUnderFolder(Path.Combine(workSpace, "preview"), previewPath))
            {
                throw new Exception("文件路径无效，无法生成在线预览文件");
            }
            // Only the final name of the preview path, for example a.doc.swf, is URL-encoded as
            // UTF-8 for the header below. No folder part reaches the client.
            string fileName = HttpUtility.UrlEncode(Path.GetFileName(previewPath), Encoding.UTF8);
            // An existing preview is reused as is, and conversion runs only when the target file
            // is missing. A changed source therefore keeps its old preview until that file is
            // removed.
            if (!File.Exists(previewPath))
            {
                // A new named-pipe channel to the local CityInterfaceAgent endpoint is opened for
                // each conversion, with pipe security mode None. The factory and the proxy are not
                // kept between requests.
                NetNamedPipeBinding serviceBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                EndpointAddress svcEndPointAddr = new EndpointAddress("net.pipe://localhost/CityInterfaceAgent/FilePreview");
                ChannelFactory<IFilePreview> factory = new ChannelFactory<IFilePreview>(serviceBinding, svcEndPointAddr);
                IFilePreview TempProxy = factory.CreateChannel();
                string result;
                try
                {
                    // GetPreview receives the source path, the target path and 60000 as its third
                    // argument, and returns a path string.
                    result = TempProxy.GetPreview(filePath, previewPath, 60000);
                }
                finally
                {
                    ((IClientChannel)TempProxy).Abort();
                    // Aborting the proxy and then the factory inside finally tears both down
                    // whether GetPreview returned or threw. Abort drops the channel at once
                    // instead of waiting for a graceful close.
                    factory.Abort();
                }
                // Success is judged only by whether a file exists at the returned path. The file
                // opened below is previewPath, not result.
                if (!File.Exists(result))
                {
                    throw new Exception("CityInterfaceAgent返回错误，无法生成在线预览文件");
                }
            }
            // filename* with the UTF-8'' prefix carries the percent-encoded name, so non-ASCII
            // names survive the download. attachment asks the browser to save the file rather than
            // show it inline.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
            // The file is opened read-only with FileShare.Read, so concurrent requests for the
            // same preview can read it together. The open stream is returned as the response body.
            var stream = File.Open(previewPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/x-shockwave-flash";
            return stream;
        }

        /// <summary>
        /// 委托pdf转换服务，返回服务器文件地址
        /// </summary>
        public string previewWithPDF()
        {
            // Same path mapping and checks as previewWithSWF but with a .pdf target; only the
            // return value and the content type differ.
            string[] pathSegments = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.WildcardPathSegments.ToArray();
            string workSpace = EnvironmentTool.BufFilePath;
            string filePath = workSpace;
            string previewPath = Path.Combine(workSpace, "preview");
            foreach (var item in pathSegments)
            {
                filePath = Path.Combine(filePath, item);
            }
            // docs/a.doc maps to preview/docs/a.doc.pdf, and a PDF already at that path skips the
            // agent call.
            pathSegments[pathSegments.Length - 1] += ".pdf";
            foreach (var item in pathSegments)
            {
                previewPath = Path.Combine(previewPath, item);
            }
            if (!IsUnderFolder(workSpace, filePath) || !IsUnderFolder(Path.Combine(workSpace, "preview"), previewPath))
            {
                throw new Exception("文件路径无效，无法生成在线预览文件");
            }
            string fileName = HttpUtility.UrlEncode(Path.GetFileName(previewPath), Encoding.UTF8);
            if (!File.Exists(previewPath))
            {
                // The agent is reached over the same local pipe address as in the SWF variant,
                // with a channel created and aborted around this single call.
                NetNamedPipeBinding serviceBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                EndpointAddress svcEndPointAddr = new EndpointAddress("net.pipe://localhost/CityInterfaceAgent/FilePreview");
                ChannelFactory<IFilePreview> factory = new ChannelFactory<IFilePreview>(serviceBinding, svcEndPointAddr);
                IFilePreview TempProxy = factory.CreateChannel();
                string result;
                try
                {
                    result = TempProxy.GetPreview(filePath, previewPath, 60000);
                }
                finally
                {
                    ((IClientChannel)TempProxy).Abort();
                    factory.Abort();
                }
                if (!File.Exists(result))
                {
                    throw new Exception("CityInterfaceAgent返回错误，无法生成在线预览文件");
                }
            }
            // Unlike the SWF variant, no stream is opened here. The method returns the server-side
            // previewPath string, while the headers still label the response as a PDF attachment.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/pdf";
            return previewPath;
        }

        /// <summary>
        /// 委托html转换服务，返回服务器文件地址
        /// </summary>
        public string previewWithHTML()
        {
            // HTML variant of the same flow. The source and preview roots and the IsUnderFolder
            // checks are identical.
            string[] pathSegments = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.WildcardPathSegments.ToArray();
            string workSpace = EnvironmentTool.BufFilePath;
            string filePath = workSpace;
            string previewPath = Path.Combine(workSpace, "preview");
            foreach (var item in pathSegments)
            {
                filePath = Path.Combine(filePath, item);
            }
            // The target becomes a.doc.html, next to a.doc.swf and a.doc.pdf for the same source,
            // so the three formats never overwrite one another.
            pathSegments[pathSegments.Length - 1] += ".html";
            foreach (var item in pathSegments)
            {
                previewPath = Path.Combine(previewPath, item);
            }
            if (!IsUnderFolder(workSpace, filePath) || !IsUnderFolder(Path.Combine(workSpace, "preview"), previewPath))
            {
                throw new Exception("文件路径无效，无法生成在线预览文件");
            }
            string fileName = HttpUtility.UrlEncode(Path.GetFileName(previewPath), Encoding.UTF8);
            if (!File.Exists(previewPath))
            {
                NetNamedPipeBinding serviceBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                EndpointAddress svcEndPointAddr = new EndpointAddress("net.pipe://localhost/CityInterfaceAgent/FilePreview");
                ChannelFactory<IFilePreview> factory = new ChannelFactory<IFilePreview>(serviceBinding, svcEndPointAddr);
                IFilePreview TempProxy = factory.CreateChannel();
                string result;
                try
                {
                    result = TempProxy.GetPreview(filePath, previewPath, 60000);
                }
                finally
                {
                    ((IClientChannel)TempProxy).Abort();
                    factory.Abort();
                }
                // As in the other variants, a missing file at the agent's returned path aborts the
                // request with an exception, and no headers are set.
                if (!File.Exists(result))
                {
                    throw new Exception("CityInterfaceAgent返回错误，无法生成在线预览文件");
                }
            }
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            // Returns the server path of the HTML file as a string, the same way previewWithPDF
            // does.
            return previewPath;
        }

        /// <summary>
        /// Tests containment by comparing fully resolved paths as strings. Both inputs go through
        /// GetFullPath, which resolves . and .. and makes relative paths absolute against the
        /// process's current directory.
        /// </summary>
        private static bool IsUnderFolder(string baseFolder, string path)
        {
            // A null or empty base becomes ".", the current directory, instead of being handed to
            // GetFullPath, which rejects empty input.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops sibling folders with a shared prefix from matching.
            // Base C:\buf becomes C:\buf\, so C:\buffer\a.doc fails while C:\buf\a.doc passes.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            // An empty path likewise becomes the current directory. That passes only if the
            // current directory lies below the base.
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
            // The comparison ignores case, in line with Windows file-name rules. The base folder
            // itself does not pass, because C:\buf lacks the separator added to C:\buf\.
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取所有的部门名
        /// </summary>
        /// <returns>返回List<string></returns>
        public CityServer.Lawer.Results<string> GetDepartName()
        {
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            // Reads department names through PatrolStatisticOper and returns the list exactly as
            // the helper gives it.
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            var list = myOper.GetDepartName(out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }
        /// <summary>
        /// 根据部门获取人员的名称
        /// </summary>
        /// <param name="pDept">部门名</param>
        /// <returns>返回List<string></returns>
        public CityServer.Lawer.Results<string> GetPersonName(string pDept)
        {
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            // pDept chooses whose people are listed, and it is passed through even when empty.
            var list = myOper.GetPersonName(pDept, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }
        /// <summary>
        /// 获取数据，提供所有的条件查询
        /// </summary>
        /// <param name="pageSize">每页个数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="sortFields">排序的字段</param>
        /// <param name="direction">ACS</param>
        /// <param name="patrolType">主任类型，为”“包括所有，目前这个参数没有用</param>
        /// <param name="station">单位的名称</param>
        /// <param name="pMan">巡检员的名称</param>
        /// <param name="isFb">1没反馈，2反馈过</param>
        /// <param name="position">关键字匹配</param>
        /// <param name="dateFrom">时间1</param>
        /// <param name="dateTo">时间2</param>
        /// <returns>返回PatrolDeviceDetailModel列表</returns>
        public CityServer.Lawer.Results<PatrolDeviceDetailModel> GetPatorlDeviceInfo(string pageSize, string pageIndex, string sortFields, string direction, string patrolType, string station, string pMan, string isFb, string position, string dateFrom, string dateTo)
        {
            // Patrol device query. Unlike the case boxes, it sends paging data back only under the
            // condition below.
            Results<PatrolDeviceDetailModel> result = new Results<PatrolDeviceDetailModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int.TryParse(pageSize, out PageSize);
            int.TryParse(pageIndex, out CurrentPageIndex);

            PatrolStatisticOper myOper = new PatrolStatisticOper();
            var list = myOper.GetPatorlDeviceInfo(PageSize, CurrentPageIndex, sortFields, direction, patrolType, station, pMan, isFb, position, dateFrom, dateTo, out totalCount,
                out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            // currentPageIndex and totalRcdNum are set only when PageSize and CurrentPageIndex are
            // both above 0 and sortFields is not blank. pageSize "20", pageIndex "1", sortFields
            // "ID" sets both values; pageIndex "0" or sortFields " " leaves them at the
            // constructor's values, though getMe is filled either way.
            if (PageSize > 0 && CurrentPageIndex > 0 && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                result.currentPageIndex = CurrentPageIndex;
                result.totalRcdNum = totalCount;
            }
            return result;
        }
        /// <summary>
        /// 导出数据，提供所有的条件查询，头部不导出
        /// </summary>
        /// <param name="patrolType">主任类型，为”“包括所有，目前这个参数没有用</param>
        /// <param name="station">单位的名称</param>
        /// <param name="pMan">巡检员的名称</param>
        /// <param name="isFb">1没反馈，2反馈过</param>
        /// <param name="position">关键字匹配</param>
        /// <param name="dateFrom">时间1</param>
        /// <param name="dateTo">时间2</param>
        /// <returns>pathNLength</returns>
        public CityServer.Lawer.Results<string> ExportPatorlDeviceInfo(string patrolType, string station, string pMan, string isFb, string position, string dateFrom, string dateTo)
        {
            // Export form of the device query. It has no paging or sorting inputs, and the
            // helper's one string is appended to getMe.
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            // patrolType is still forwarded in first position even though the summary calls it
            // unused, so the positional order matches the helper.
            string pathNLength = myOper.ExportPatorlDeviceInfo(patrolType, station, pMan, isFb, position, dateFrom, dateTo,
                out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(pathNLength);
            return result;
        }
        /// <summary>
        /// 获取单位名称列表，供导出查询条件选择
        /// </summary>
        public CityServer.Lawer.Results<string> GetStationList()
        {
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            // Station names for the export filter choices, straight from PatrolStatisticOper.
            var list = myOper.GetStationList(out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }
        /// <summary>
        /// 获取人员名称列表，供导出查询条件选择
        /// </summary>
        public CityServer.Lawer.Results<string> GetPersonList(string station)
        {
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            // People are listed for the given station, which is passed through unchanged.
            var list = myOper.GetPersonList(station, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }
        /// <summary>
        /// 获取数据，只要反馈过的
        /// </summary>
        /// <param name="pageSize">每页个数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="sortFields">排序的字段</param>
        /// <param name="direction">ACS</param>
        /// <param name="patrolType">主任类型，为”“包括所有，目前这个参数没有用</param>
        /// <param name="station">部门的名称</param>
        /// <param name="pMan">巡检员的名称</param>
        /// <param name="position">关键字匹配</param>
        /// <param name="dateFrom">时间1</param>
        /// <param name="dateTo">时间2</param>
        public CityServer.Lawer.Results<PatrolDeviceDetailModel> GetPatorlFBInfo(string pageSize, string pageIndex, string sortFields, string direction, string patrolType, string station, string pMan, string position, string dateFrom, string dateTo)
        {
            // Feedback-only variant of GetPatorlDeviceInfo. It has no isFb parameter, and the same
            // paging condition decides whether currentPageIndex and totalRcdNum are set.
            Results<PatrolDeviceDetailModel> result = new Results<PatrolDeviceDetailModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int.TryParse(pageSize, out PageSize);
            int.TryParse(pageIndex, out CurrentPageIndex);
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            var list = myOper.GetPatorlFBInfo(PageSize, CurrentPageIndex, sortFields, direction, patrolType, station, pMan,
                 position, dateFrom, dateTo, out totalCount, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            // For example, pageSize "10", pageIndex "2", sortFields "" leaves the paging fields
            // unset, even though the helper was asked for page 2.
            if (PageSize > 0 && CurrentPageIndex > 0 && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                result.currentPageIndex = CurrentPageIndex;
                result.totalRcdNum = totalCount;
            }
            return result;
        }
        /// <summary>
        /// 导出数据，只要反馈过的
        /// </summary>
        /// <param name="patrolType">主任类型，为”“包括所有，目前这个参数没有用</param>
        /// <param name="pDept">部门的名称</param>
        /// <param name="pMan">巡检员的名称</param>
        /// <param name="position">关键字匹配</param>
        /// <param name="dateFrom">时间1</param>
        /// <param name="dateTo">时间2</param>
        /// <returns>pathNLength</returns>
        public CityServer.Lawer.Results<string> ExportPatorlFBInfo(string patrolType, string pDept, string pMan, string position, string dateFrom, string dateTo, string chosenItems)
        {
            // chosenItems is passed through as one string; this wrapper neither splits nor checks
            // it.
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            // The second filter is called pDept here, while GetPatorlFBInfo calls it station. In
            // both calls it comes right after patrolType.
            string pathNLength = myOper.ExportPatorlFBInfo(patrolType, pDept, pMan, position, dateFrom, dateTo,chosenItems,
                out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(pathNLength);
            return result;
        }

        /// <summary>
        /// 导出数据，只要反馈过的详细 头部不导出
        /// </summary>
        /// <param name="patrolType">主任类型，为”“包括所有，目前这个参数没有用</param>
        /// <param name="pDept">部门的名称</param>
        /// <param name="pMan">巡检员的名称</param>
        /// <param name="position">关键字匹配</param>
        /// <param name="dateFrom">时间1</param>
        /// <param name="dateTo">时间2</param>
        /// <returns>pathNLength</returns>
        public CityServer.Lawer.Results<string> ExportPatorlFBdetailInfo(string patrolType, string pDept, string pMan, string position, string dateFrom, string dateTo, string chosenItems)
        {
            // Detailed form of ExportPatorlFBInfo with the same seven inputs in the same order;
            // only the helper method differs.
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            PatrolStatisticOper myOper = new PatrolStatisticOper();
            string pathNLength = myOper.ExportPatorlFBdetailInfo(patrolType, pDept, pMan, position, dateFrom, dateTo, chosenItems, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(pathNLength);
            return result;
        }

        /// <summary>
        /// 设置事件字段C4为主键，没有则直接生成一个
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> AlterPrimaryKey()
        {
            // Calls the static EventManageOper.AlterPrimaryKey. Its out code and message are not
            // copied into result, so the envelope returned carries no status from the call.
            Results<string> result = new Results<string>();
            string errCode = "";
            string errMsg = "";
            EventManageOper.AlterPrimaryKey(out errCode, out errMsg);
            return result;
        }
        /// <summary>
        /// 获取所有的回退案件
        /// </summary>
        /// <returns></returns>
        public Results<CaseItem> GetFlowNodePojBox(string flowName, string nodeName, string userID)
        {
            // Static helper call with a fixed sort of "ID0" descending. userID goes first to the
            // helper, although it is the last parameter of this method.
            Results<CaseItem> result = new Results<CaseItem>();
            string errorMsg = "";
            string code = "";
            // The helper's out parameters come message first, then code, which is the reverse of
            // the other calls in this file. They are mapped to errMsg and statusCode to match.
            result.getMe = FlowNodeFeedBackOper.GetFlowNodePojBox(userID, flowName, nodeName, "ID0", "desc",
                 out errorMsg, out code);
            result.say.errMsg = errorMsg;
            result.say.statusCode = code;
            return result;
        }
        /// <summary>
        /// 根据组名得到系统健壮性所需的相关信息
        /// </summary>
        public CityServer.Lawer.Results<FuncContainerIntegrateModel> GetParamsByGroupName(string groupName)
        {
            Results<FuncContainerIntegrateModel> result = new Results<FuncContainerIntegrateModel>();
            string errCode = "";
            string errMsg = "";

            // Returns the FuncContainerIntegrateModel entries that FuncContainerIntegrateOper
            // finds for one group name.
            FuncContainerIntegrateOper myOper = new FuncContainerIntegrateOper();
            var list = myOper.GetParamsByGroupName(groupName, out errCode, out errMsg);

            result.getMe = list;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
                        //工作时间设置
        /// <summary>
        ///  返回工作时间设置列表
        /// </summary>
        /// <param name="pageSize">每页显示数据数量</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        public Results<WorkTimeModel> GetWorkTimeList(string pageSize, string pageIndex, string sortFields, string direction)
        {
            // Work-time list. Unlike the patrol queries, currentPageIndex and totalRcdNum are
            // always set, from the parsed index and the helper's count.
            Results<WorkTimeModel> result = new Results<WorkTimeModel>();
            string errCode = "";
            string errMsg = "";
            int PageSize = 0;
            int CurrentPageIndex = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out CurrentPageIndex);
            int.TryParse(pageSize, out PageSize);
            WorkTimeManageOper myOper = new WorkTimeManageOper();
            result.getMe = myOper.GetWorkTimeList(PageSize, CurrentPageIndex, sortFields, direction, out totalCount, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            result.currentPageIndex = CurrentPageIndex;
            result.totalRcdNum = totalCount;
            return result;
        }

        /// <summary>
        /// 删除工作时间设置列表中的某一条信息（根据该条信息的物理ID）
        /// </summary>
        /// <param name="ID">表中此信息的物理ID</param>
        public int DelWorkTimeInfo(int ID)
        {
            // Returns the helper's int result directly instead of a Status. strError and errMsg
            // are filled by the helper but are not sent back to the caller.
            int errCode = 0;
            string errMsg = "";
            string strError = "";
            WorkTimeManageOper myOper = new WorkTimeManageOper();
            errCode = myOper.DeleteTaskTableInfo(ID, out strError, out errMsg);

            return errCode;
        }

        /// <summary>
        /// 向工作时间设置列表中增加信息
        /// </summary>
        public CityServer.Lawer.Status AddWorkTimeInfo(WorkTimeModel Info)
        {
            // The helper's int return value is not part of the response; only its out code and
            // message reach the caller.
            Status result = new Status();
            string errCode = "0000";
            string errormsg = "";

            WorkTimeManageOper myOper = new WorkTimeManageOper();
            int number = myOper.AddWorkTimeInfo(Info, out errCode, out errormsg);

            result.statusCode = errCode;
            result.errMsg = errormsg;
            return result;
        }

        /// <summary>
        /// 编辑工作时间设置列表中的信息
        /// </summary>
        public CityServer.Lawer.Status EditWorkTimeInfo(WorkTimeModel Info)
        {
            // Mirrors AddWorkTimeInfo. The same WorkTimeModel goes to EditWorkTimeInfo, and only
            // its out code and message are returned.
            Status result = new Status();
            string errCode = "0000";
            string errormsg = "";

            WorkTimeManageOper myOper = new WorkTimeManageOper();
            int number = myOper.EditWorkTimeInfo(Info, out errCode, out errormsg);

            result.statusCode = errCode;
            result.errMsg = errormsg;
            return result;
        }
    }
}
