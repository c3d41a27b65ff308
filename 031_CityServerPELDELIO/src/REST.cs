using CityServer.PELDELIO.Model;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.PELDELIO
{
    // REST 服务终结点。请注意: 如果更改此处的类名“REST”，则还必须更新 Web.config 中对“REST”的引用。
    public class REST : IREST
    {
        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        public string test()
        {
            return "测试成功";
        }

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
        public CityServer.Lawer.Results<CaseModel> GetCaseOverviewBoxWithPaging(string pageSize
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


            , string reporDateFrom
            , string reporDateTo

            , string flowName
            , string flowNodeName
            , string caseState
            , string userId)
        {
            Results<CaseModel> result = new Results<CaseModel>();
            string statusCode = "0000";
            string errMsg = "";
            int _pageSize = 0;
            int _pageIndex = 0;
            int totalNum = 0;

            // Unparseable paging values become 0, which turns off paging and returns all rows.
            int.TryParse(pageIndex, out _pageIndex);
            int.TryParse(pageSize, out _pageSize);

            EventManageOper eventOper = new EventManageOper();

            // 加载主表字段及摘要
            result.getMe = eventOper.GetCaseOverviewBoxWithPaging(_pageSize, _pageIndex, sortFields, direction,
              sysType,//业务系统类型
              eventType,//事件类型
              businessType,//业务类型
              operType,//操作类型
              station,//处理站点
              eventState,//事件状态
              eventInfo,//事件信息

              dateFrom,//开始时间
              dateTo,//结束时间

              flowName,// 流程名称
              flowNodeName,// 流程节点名称
              caseState,// 工单当前状态
              userId,// 用户id

              reporDateFrom,
              reporDateTo,

              out totalNum,
              out statusCode,
              out errMsg);


            // 填充response
            result.totalRcdNum = totalNum;
            // Echoes the parsed index, so a bad value is reported back as 0.
            result.currentPageIndex = _pageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
    }




}
