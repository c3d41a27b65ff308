using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

using Newtonsoft.Json;

using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Security;
using Peldavia.MapGISCitySvr.CaseManage;
using TelnoDex;
using PeldaviaCitySys_Result;
using CityServer.Lawer;
using CityServer.Workflow;
using Peldavia_MapGISCitySvr_Lawer;
using Peldavia_MapGISCitySvr_NewPatrol;
using CityServer.CalneRo.Model;


using MapGISCitySvr_Patrol_Standard.Module;
namespace CityServer.CalneRo
{
    /// <summary>
    /// 接口入口类
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        #region Test
        /// <summary>
        /// 测试
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();
        #endregion

        #region 在线巡检员Start
        /// <summary>
        /// 获取在线巡检员数量
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetOnlineUser", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetOnlineUser();
        #endregion

        #region 一张图所分公司的历史事件统计S
        /// <summary>
        /// 历史事件统计
        /// </summary>
        /// <param name="type">级别/事件类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetYHEventSumByType?type={type}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetEventYHSumByType(string type, string startTime, string endTime);

        /// <summary>
        /// 历史事件统计
        /// </summary>
        /// <param name="type">级别/事件类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="station">所属公司/维修站</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetYHEventSum?type={type}&startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<YHEventList> GetYHEventSum(string type, string startTime, string endTime, string station);
        #endregion

        #region 准点、反馈完成率S
        /// <summary>
        /// get-准点、反馈完成率统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="station">所属公司/维修站</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetArriveSum?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ArriveModal GetArriveSum(string startTime, string endTime, string station);

        //获取现场系统的token,传入当前登录人的id和公司
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetToken?userName={userName}&company={company}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetToken(string userName, string company);

        /// <summary>
        /// get-准点、反馈完成率统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetArriveSumAll?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetArriveSumAll(string startTime, string endTime);
        #endregion
        #region 事件管理
        /// <summary>
        /// 获取所有事件模板
        /// </summary>
        /// <param name="eventType">事件大类， eventType取值有符号巡检，燃气巡检，燃气应急，隐患排查，热力巡检，自定义巡检和安全员巡检</param>
        /// <returns>Results为List类型的EventDefItem模板</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventDef?eventType={eventType}")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Results<string> GetEventDef(string eventType);

        /// <summary>
        /// 获取多个事件-GET
        /// </summary>
        /// <param name="pageSize">分页数量</param>
        /// <param name="pageIndex">当前页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序类型</param>
        /// <param name="userID">创建人</param>
        /// <param name="station">属于维修站</param>
        /// <param name="businessType">事件所属类型/StringItemArray</param>
        /// <param name="eventState">事件状态/StringItemArray</param>
        /// <param name="eventName">事件标题</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="eventDef">事件类型/StringItemArray</param>
        /// <param name="reportDepart">事件部件</param>
        /// <param name="reporter">上报人用户名（巡线员）</param>
        /// <param name="dateFrom">开始时间（选填）</param>
        /// <param name="dateTo">结束时间（选填）</param>
        /// <param name="sameStation">判断是否是同站(true/false是；空/null不区分);/param>
        /// <param name="sysType">1--表示是现场系统;2--城市综管系统</param>
        /// <returns>Results类型的EventItem</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&eventDef={eventDef}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string eventDef, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);
        /// <summary>
        /// 获取多个事件POST
        /// </summary>
        /// <param name="requestStream">pageSize:分页数量;
        /// pageIndex:当前页面索引;
        /// sortFields:排序字段;
        /// direction:排序类型;
        /// userID:事件创建人;
        /// station:部门;
        /// businessType:事件归类;
        /// eventState:事件状态;
        /// eventName:事件标题;
        /// eventAddress:事件地址;
        /// reportDepart:事件所属部门;
        /// reporter:事件上报人;
        /// dateFrom:开始时间;
        /// dateTo:截止时间;
        /// sameStation:是否只查本站;
        /// sysType:区分现场系统和综管系统</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventOverviewWithPaging")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Results<EventItem> GetEventOverviewWithPagingPost(System.IO.Stream requestStream);
        /// <summary>
        /// 事件状态分类件数统计
        /// </summary>
        /// <param name="userID">创建人</param>
        /// <param name="station">属于维修站</param>
        /// <param name="businessType">事件所属类型/StringItemArray</param>
        /// <param name="eventState">事件状态/StringItemArray</param>
        /// <param name="eventName">事件标题</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="eventDef">事件类型/StringItemArray</param>
        /// <param name="reportDepart">事件部件</param>
        /// <param name="reporter">上报人用户名（巡线员）</param>
        /// <param name="dateFrom">开始时间（选填）</param>
        /// <param name="dateTo">结束时间（选填）</param>
        /// <param name="sysType">1--表示是现场系统;2--城市综管系统</param>
        /// <param name="sameStation">是否是同站(true、false、空)/SingleItem</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&eventDef={eventDef}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string eventDef, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation);

        /// <summary>
        /// 事件状态分类件数统计POST
        /// </summary>
        /// <param name="requestStream">事件条件查询/EventFilter--sameStation为上边参数；userID：创建人；
        /// station：属于维修站；businessType：事件所属类型/StringItemArray；eventState：事件状态/StringItemArray；
        /// eventName：事件标题；eventInfo：事件描述；eventDef：事件类型/StringItemArray；reportDepart：事件部件；
        /// reporter：上报人用户名（巡线员）；dateFrom：开始时间（选填）；dateTo：结束时间（选填）；sysType：1--表示是现场系统;2--城市综管系统 </param>
        /// <returns>EventItemState状态数量统计</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventOverviewStateNum")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Results<EventItemState> GetEventOverviewStateNumPost(System.IO.Stream requestStream);

        /// <summary>
        /// 按分类导出EXELS文档
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序类型</param>
        /// <param name="userID">创建人</param>
        /// <param name="sysType">1--表示是现场系统;2--城市综管系统</param>
        /// <param name="businessType">事件所属类型/StringItemArray</param>
        /// <param name="eventState">事件状态/StringItemArray</param>
        /// <param name="eventName">事件标题</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="eventDef">事件类型/StringItemArray</param>
        /// <param name="station">事件查询时所属的维修站</param>
        /// <param name="reportDepart">事件部件</param>
        /// <param name="reporter">上报人用户名（巡线员）</param>
        /// <param name="dateFrom">开始时间（选填）</param>
        /// <param name="dateTo">结束时间（选填）</param>
        /// <param name="exludeStates">排除不显示的状态/StringItemArray；已有的状态有：待处理、已通知、已设计、已办理、已登记、已归档</param>
        /// <param name="area">事件所属区域/StringItemArray</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportEventBoxInfoByType?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&eventDef={eventDef}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string eventDef, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType);

        /// <summary>
        /// 数据连接
        /// </summary>
        /// <param name="isEncryption">0--新增事件信息,1--第一次数据同步自动进行加密,之后不需要做其他的操作不会重新去加密,因为加密采用的是MD5的不可逆的加密方式</param>
        /// <param name="dateFrom">开始时间-null或者为空时表示按照records的值来查询</param>
        /// <param name="dateTo">结束时间-null或者为空时表示按照records的值来查询</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DataConnectionOfPatrol?isEncryption={isEncryption}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Status DataConnectionOfPatrol(string isEncryption, string dateFrom, string dateTo);

        /// <summary>
        /// 任务结束后将缓存表中的数据进行统一的转换至历史数据！
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "InsertCacheDataToHistroyData?tableName={tableName}")]
        [CityOperationInterceptorAttribute(InterceptionType.After)]
        Status InsertCacheDataToHistroyData(string tableName);
        #endregion
    }
}
