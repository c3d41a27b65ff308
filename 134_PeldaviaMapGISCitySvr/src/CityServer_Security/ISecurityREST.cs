/*
 * Declares the WCF REST contract for login, password change, the user contact list, messaging
 * between users and a menu figure query, and binds each operation to an HTTP verb and URI
 * template. Every operation carries a CityOperationInterceptor attribute: login and password
 * change use the Logining interception type, and all other operations use Validation. In the GET
 * templates, the query-string placeholders bind by name to the int arguments. The POST operations
 * take their single argument from the request body, since it does not appear in the template.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using RalveNia.DAL.Model;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_Security
{
    /// <summary>
    /// The namespace URI sets the XML namespace of the contract, so changing it changes the names
    /// of the messages on the wire.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface ISecurityREST
    {

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="ul">用户输入</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UserLogin")]
        [CityOperationInterceptor(InterceptionType.Logining)]
        UserObject UserLogin(UserLogin ul);

        /// <summary>
        /// 用户修改密码
        /// </summary>
        /// <param name="ul">用户参数</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UserChangePassword")]
        [CityOperationInterceptor(InterceptionType.Logining)]
        Rnt UserChangePassword(UserPasswd ul);

        /// <summary>
        /// 得到所有用户的联系方式
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UserContactList")]
        [CityOperationInterceptor(InterceptionType.Validation)]
        UserContactListResult UserContactList();

        /// <summary>
        /// 获得用户历史聊天记录
        /// </summary>
        /// <param name="userID1">用户1编号</param>
        /// <param name="userID2">用户2编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UsersHistoryMsg?userID1={userID1}&userID2={userID2}")]
        [CityOperationInterceptor(InterceptionType.Validation)]
        List<UserMessage> UsersHistoryMsg(int userID1, int userID2);

        /// <summary>
        /// 用户发送信息
        /// </summary>
        /// <param name="msg">用户信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UserSendMsg")]
        [CityOperationInterceptor(InterceptionType.Validation)]
        Rnt UserSendMsg(UserMessage msg);

        /// <summary>
        /// 获得所有未提示消息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UsersUnReadMsg?userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Validation)]
        List<UserMessage> UsersUnReadMsg(int userID);

        /// <summary>
        /// 签订所有未提示消息(已提示)
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SignUnReadMsg")]
        [CityOperationInterceptor(InterceptionType.Validation)]
        Rnt SignUnReadMsg(UserMessage msg);

        /// <summary>
        /// POST is used here, so the MenuCountParameter arrives in the request body rather than in
        /// the URI, and the operation goes through the Validation interceptor like the other
        /// non-login calls.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MenuFigureList")]
        [CityOperationInterceptor(InterceptionType.Validation)]
        List<MenuFigure> MenuFigureList(MenuCountParameter data);
    }
}
