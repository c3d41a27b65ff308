#region using
using System;

using System.ServiceModel;
using System.ServiceModel.Web;

using Peldavia.MapGISCitySvr.Lawer.Base;
using Robot;
using CityServer.Lawer;

#endregion
using MapgisCity_BRITENIX_GL_Mobile;
using CaseItem = MapgisCity_BRITENIX_GL_Mobile.CaseItem;
using EventType = MapgisCity_BRITENIX_GL_Mobile.EventType;
using MsgCountItem = MapgisCity_BRITENIX_GL_Mobile.MsgCountItem;
using ReportItem = MapgisCity_ELRINIX_Mobile.ReportItem;
using EventItem = MapgisCity_ELRINIX_Mobile.EventItem;

namespace GalroRex_Mobile {
    /// <summary>
    /// 案件管理接口
    /// </summary>
    // 注意: 如果更改此处的接口名称“ICaseManagerREST”，也必须更新 web.config 中对 ICaseManagerREST 的引用。
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface ICaseManagerREST {

        // FLOWDOINGCASE 当前活动表视图
        //-------------------  待办页面  ---------------------
        /// <summary>
        /// 获取用户的维修待办数量
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogRunInfo)]
        [WebInvoke(Method = "GET", UriTemplate = "GetNewMsgCount?UserID={UserID}")]
        ResultData<TipMessage> GetNewMsgCount(string UserID);

        /// <summary>
        /// 获取案件类型
        /// 为了能通用事件案件处理，接口都是通用接口，因此类型也需要查询下
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogRunInfo)]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventType")]
        Result<EventType> GetEventType();
        /// <summary>
        /// 上报案件/事件(与我的案件公用接口)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [WebInvoke(Method = "POST", UriTemplate = "ReportEvent")]
        Result<string> ReportEvent(EventItem item);

        /// <summary>
        /// 坐班员上报
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [WebInvoke(Method = "POST", UriTemplate = "ReportSelfCase?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}")]
        Result<string> ReportSelfCase(string dispatchMan, string dispatchManID, EventItem item);

        /// <summary>
        /// 获取用户的维修案件
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogRunInfo)]
        [WebInvoke(Method = "GET", UriTemplate = "GetWXCaseList?UserID={UserID}")]
        Result<CaseItem> GetWXCaseList(string UserID);
        /// <summary>
        /// 点击阅单，修改状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReadGD")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Result<string> ReadGD(ReportItem item);

        /// <summary>
        /// 点击接单，修改状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [WebInvoke(Method = "POST", UriTemplate = "Accept")]
        Result<string> Accept(ReportItem item);

        /// <summary>
        /// 案件回退
        /// </summary>
        /// <param name="CaseID"></param>
        /// <param name="ID0"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHandBack?CaseID={CaseID}&ID0={ID0}&option={option}")]
        Result<string> CaseHandBack(int CaseID, long ID0, string option);

        /// <summary>
        /// 点击到场，修改状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [WebInvoke(Method = "POST", UriTemplate = "ReportArrive")]
        Result<string> ReportArrive(ReportItem item);

        /// <summary>
        /// 点击处理，插入上报信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [WebInvoke(Method = "POST", UriTemplate = "ReportProcess")]
        Result<string> ReportProcess(ReportItem item);

        /// <summary>
        /// 案件移交，移交
        /// </summary>
        /// <param name="ID0"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHandOver?ID0={ID0}")]
        Result<string> CaseHandOver(long ID0, ReportItem item);
    }
}
