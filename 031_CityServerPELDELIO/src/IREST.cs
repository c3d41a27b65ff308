using CityServer.PELDELIO.Model;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.PELDELIO
{
    // 注意: 如果更改此处的接口名称“IREST”，则还必须更新 Web.config 中对“IREST”的引用。
    [ServiceContract(Namespace = "http://service.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 工单总览查询带分页
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向,取值：asc，desc</param>
        /// <param name="sysType">子系统类型</param>
        /// <param name="eventType">事件名称</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="reporDateFrom">上报开始日期</param>
        /// <param name="reporDateTo">上报结束日期</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="caseState">工单状态</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(
            InterceptionType.WriteLog)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?" +
            "pageSize={pageSize}" +
            "&pageIndex={pageIndex}" +
            "&sortFields={sortFields}" +
            "&direction={direction}" +
            "&sysType={sysType}" +
            "&eventType={eventType}" +
            "&businessType={businessType}" +
            "&operType={operType}" +
            "&station={station}" +
            "&eventState={eventState}" +
            "&eventInfo={eventInfo}" +
            "&dateFrom={dateFrom}" +
            "&dateTo={dateTo}" +
             "&reporDateFrom={reporDateFrom}" +
            "&reporDateTo={reporDateTo}" +
            "&flowName={flowName}" +
            "&flowNodeName={flowNodeName}" +
            "&caseState={caseState}" +
            "&userId={userId}"
            )]
        Results<CaseModel> GetCaseOverviewBoxWithPaging(
             string pageSize
            , string pageIndex
            , string sortFields
            , string direction
            , string sysType
            , string eventType
            , string businessType
            , string operType
            , string station
            , string eventState
            , string eventInfo
            , string dateFrom
            , string dateTo

            //上报时间
             , string reporDateFrom
            , string reporDateTo

            , string flowName
            , string flowNodeName

            , string caseState
            , string userId
            );
    }
    
}
