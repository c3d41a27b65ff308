/*
 * Defines the HTTP contract for the notification service. WCF maps each URI template to a method
 * of REST and serializes every response as JSON. Query-string values such as uid, isOnline,
 * onlySelf and noticeIds arrive as strings, so parsing and range checks happen in the
 * implementation rather than in the binding. Recording a notification is the only POST, and its
 * request body deserializes into SysNotification. The read and update operations are plain GETs,
 * including UpdateNoticeState, which marks notifications as read.
 */
using CityServer.Lawer;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.WebSocket
{
    /// <summary>
    /// Templates under the WebSocket/ prefix cover the test call, recording, user online state and
    /// the push switch, while the notice queries sit at the root. A client builds its URL from
    /// these templates, so renaming a placeholder here changes the query key the client must send.
    /// </summary>
    [ServiceContract(Namespace = "http://www.services.example/civ")]
    public interface IREST
    {
        #region WebSocket长连接相关WCF接口

        /// <summary>
        /// 测试
        /// </summary>
        /// <returns></returns>
        [WebInvoke(Method = "GET",UriTemplate = "WebSocket/test",ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string test();

        /// <summary>
        /// 记录系统消息
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        [WebInvoke(Method = "POST", UriTemplate = "WebSocket/RecordSysNofication", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Status RecordSysNofication(SysNotification notification);

        /// <summary>
        /// 更新用户状态
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="isOnline"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "WebSocket/UpdateUserState?uid={uid}&isOnline={isOnline}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Status UpdateUserState(string uid, string isOnline);
        /// <summary>
        /// 判断是否允许推送
        /// </summary>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "WebSocket/IsAbleNewMessageTip", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        bool IsAbleNewMessageTip();
        #endregion

        #region 系统通知消息

        /// <summary>
        /// 获取全部通知
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        [WebGet(UriTemplate = "GetAllNotice?uid={uid}&onlySelf={onlySelf}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<SysNotification> GetAllNotice(string uid,string onlySelf);

        /// <summary>
        /// 获取未读通知
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        [WebGet(UriTemplate = "GetUnreadNotice?uid={uid}&onlySelf={onlySelf}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<SysNotification> GetUnreadNotice(string uid, string onlySelf);

        /// <summary>
        /// 修改通知状态
        /// </summary>
        /// <param name="uid">用户id</param>
        /// <param name="noticeIds">通知ID以,分割</param>
        /// <returns></returns>
        [WebGet(UriTemplate = "UpdateNoticeState?uid={uid}&noticeIds={noticeIds}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Status UpdateNoticeState(string uid, string noticeIds);
        #endregion
    }
}
