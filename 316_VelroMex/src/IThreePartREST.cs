/*
 * Declares the REST contract for third-party integrations, with each operation bound to a GET or
 * POST URI template. Most routes sit under a prefix. dd/ covers config, tokens, tickets,
 * signatures, users and doing-case notices. threepart/ covers bound-account lookups, Base64 image
 * upload and coordinate reports. WX/ covers config, user beans, notices, user sync and a JS
 * ticket. FWH/ covers token saving and push tests. WebSocket/ covers the chat message table,
 * history, message records and offline times. Query-string variables in each template bind by name
 * to the method parameters, and every operation carries the NotLoadGlobalVariables interceptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Security.Cryptography;
using Robot;
using CityServer.Lawer;

using VelroMex.Code.Common;
using CityWorkFlow.Entity;
using SyraTix.Entity;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace VelroMex
{
    /// <summary>
    /// Declared without an access modifier, so it is internal. It shares its namespace URI with the
    /// call-center and live contracts.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/mobilebusiness")]
    interface IThreePartREST
    {
        /// <summary>
        /// Returns a plain string rather than a ResultData wrapper, as do the other notification,
        /// sync, push-test and WebSocket operations. Callers of these get no ResultCode.
        /// </summary>
        [OperationContract]
        [Description("钉钉在办箱通知")]
        //钉钉在办箱通知
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/DDDoingCaseNotification?appName={appName}&flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string DDDoingCaseNotification(string appName, string flowName, string nodeName);

        [OperationContract]
        [Description("获取钉钉配置信息")]
        // 获取钉钉配置信息
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/GetDDConfigInfo?appName={appName}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<string> GetDDConfigInfo(string appName);

        [OperationContract]
        [Description("用户列表")]
        // 用户列表
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/GetAllUseInfo")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<SimpleUserInfo> GetAllUseInfo();

        /// <summary>
        /// GetToken and GetTicket take no parameters, so their results depend only on server-side
        /// state.
        /// </summary>
        [OperationContract]
        [Description("token获取")]
        // token获取
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/GetToken")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<string> GetToken();

        [OperationContract]
        [Description("ticket获取")]
        // ticket获取
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/GetTicket")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<string> GetTicket();

        /// <summary>
        /// The url value travels inside the query string, so a caller must URL-encode it. Otherwise
        /// its own ? and &amp; characters would split into separate query values.
        /// </summary>
        [OperationContract]
        [Description("signInfo获取")]
        // signInfo获取
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/GetSignInfo?appName={appName}&url={url}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<DDSignInfo> GetSignInfo(string appName, string url);

        [OperationContract]
        [Description("微应用用户信息获取")]
        // 微应用用户信息获取
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/GetWUserInfo?code={code}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<string> GetWUserInfo(string code);

        /// <summary>
        /// Unlike GetWUserInfo, which returns a string, this returns a UserBean from the code in a
        /// single call.
        /// </summary>
        [OperationContract]
        [Description("一步到位获取微应用用户信息")]
        // 微应用用户信息获取
        [WebInvoke(Method = "GET",
              UriTemplate = "dd/GetWUserUserBean?code={code}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<UserBean> GetWUserUserBean(string code);





        /// <summary>
        /// Both threepart/ lookups have an empty Description and return a UserBean. They differ
        /// only in whether the account is found by trueName or by uid.
        /// </summary>
        [OperationContract]
        [Description("")]
        //获取对应绑定账户的信息(google和facebook)
        [WebInvoke(Method = "GET",
              UriTemplate = "threepart/GetUserInfoByTrueName?trueName={trueName}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<UserBean> GetUserInfoByTrueName(string trueName);

        [OperationContract]
        [Description("")]
        //获取对应绑定账户的信息(google和facebook)
        [WebInvoke(Method = "GET",
              UriTemplate = "threepart/GetUserInfoByUid?uid={uid}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<UserBean> GetUserInfoByUid(string uid);

        

        
        /// <summary>
        /// Returns a bare List&lt;DataDict&gt; with no ResultData wrapper, so no result code
        /// accompanies the data.
        /// </summary>
        [OperationContract]
        [Description("获取微信配置信息")]
        //获取配置信息
        [WebInvoke(Method = "GET",
              UriTemplate = "WX/GetWXConfigInfo")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        List<DataDict> GetWXConfigInfo();

        [OperationContract]
        [Description("一步到位获取微信微应用用户信息")]
        // 微应用用户信息获取
        [WebInvoke(Method = "GET",
              UriTemplate = "WX/GetWXUserUserBean?code={code}&appName={appName}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<UserBean> GetWXUserUserBean(string code,string appName);

        /// <summary>
        /// The V2 route takes an agentId instead of the appName used by GetWXUserUserBean. Both
        /// keep the same code parameter and the UserBean result.
        /// </summary>
        [OperationContract]
        [Description("一步到位获取微信微应用用户信息")]
        // 微应用用户信息获取
        [WebInvoke(Method = "GET",
              UriTemplate = "WX/GetWXUserUserBeanV2?code={code}&agentId={agentId}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<UserBean> GetWXUserUserBeanV2(string code, string agentId);

        [OperationContract]
        [Description("WXDoingCaseNotification")]
        // WXDoingCaseNotification
        [WebInvoke(Method = "GET",
              UriTemplate = "WX/WXDoingCaseNotification?appName={appName}&flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string WXDoingCaseNotification(string appName, string flowName, string nodeName);

        /// <summary>
        /// Takes no parameters, so the route alone triggers the sync, and a plain string comes
        /// back.
        /// </summary>
        [OperationContract]
        [Description("WXUserSync")]
        // WXUserSync
        [WebInvoke(Method = "GET",
              UriTemplate = "WX/WXUserSync")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string WXUserSync();

        /// <summary>
        /// This is the only POST operation. The image list is read from the request body, not the
        /// URI, so it is not bound by query-string length.
        /// </summary>
        [OperationContract]
        [Description("批量上报 Base64编码格式的图片")]
        // 批量上报 Base64编码格式的图片
        [WebInvoke(Method = "POST",
             UriTemplate = "threepart/UploadBase64ImgResource")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<string> UploadBase64ImgResource(List<ImgBase64> imgList);

        /// <summary>
        /// Both coordinates arrive in the single xy string.
        /// </summary>
        [OperationContract]
        [Description("webapp坐标上传测试")]
        // webapp坐标上传
        [WebInvoke(Method = "GET",
             UriTemplate = "threepart/ReportXY?xy={xy}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultWithoutData ReportXY(string xy);

        
        [OperationContract]
        [Description("GetJSTicket")]
        // GetJSTicket
        [WebInvoke(Method = "GET",
              UriTemplate = "WX/GetJSTicket")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<string> GetJSTicket();

        

        

        /// <summary>
        /// msg arrives as a GET query value, so the token text is carried in the URI itself.
        /// </summary>
        [OperationContract]
        [Description("示例服务号保存token")]
        // 服务号保存token
        [WebInvoke(Method = "GET", UriTemplate = "FWH/SaveToken?msg={msg}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string SaveToken(string msg);

        [OperationContract]
        [Description("示例服务号调查问卷消息推送测试")]
        // 服务号调查问卷消息推送测试
        [WebInvoke(Method = "GET", UriTemplate = "FWH/MsgPushTest")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string MsgPushTest();

        [OperationContract]
        [Description("示例服务号工单提醒消息推送测试")]
        // 服务号工单提醒消息推送测试
        [WebInvoke(Method = "GET", UriTemplate = "FWH/MsgPushGDTest")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string MsgPushGDTest();

        /// <summary>
        /// This operation and the other WebSocket/ and root operations below carry no Description
        /// attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WebSocket/CreateMsgTable")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string CreateMsgTable();

        /// <summary>
        /// msgId and pageSize are bound as strings from the query, so any numeric conversion is
        /// left to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WebSocket/GetHistoryRoomChatMsg?key={key}&msgId={msgId}&pageSize={pageSize}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        MsgListEntity GetHistoryRoomChatMsg(string key, string msgId, string pageSize);


        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WebSocket/RecordChatMsg?msg={msg}&sender={sender}&receiver={receiver}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string RecordChatMsg(string msg, string sender, string receiver);

        


        /// <summary>
        /// Sits at the service root rather than under a route prefix like the others.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MsgPushForCheckWXService?msg={msg}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string MsgPushForCheckWXService(string msg);

        /// <summary>
        /// Both the offline time and the user name arrive as text in the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WebSocket/RecordUserOffLineTime?datetime={datetime}&username={username}")]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        string RecordUserOffLineTime(string datetime, string userName);

    }


}
