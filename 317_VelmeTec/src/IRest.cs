/*
 * Declares the WCF contract for the HTTP service: a JSON test call, a call that records which
 * device registration ID belongs to a user, and a call that sends a push message to users chosen
 * by ID, user name or login name.
 */
using System;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Robot;
using System.ComponentModel;
 
namespace VelmeTec
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码、svc 和配置文件中的接口名“IRest”。
    [ServiceContract]
    public interface IRest
    {
        [OperationContract]
        [WebGet(UriTemplate = "test", ResponseFormat = WebMessageFormat.Json)]
        string DoWork();

        [OperationContract]
        [Description("更新用户和通知设备ID")]
        [WebGet]
        [ CityOperationInterceptor(InterceptionType.WebPost)]
        ResultWithoutData updateInfo(string userId,string loginName,string userName,string registrationId);

        /// <summary>
        /// Each query value may hold several comma-separated IDs or names.
        /// </summary>
        [OperationContract]
        [Description("通过手机发送通知")]
        [WebGet(UriTemplate = "pushMsg?userIds={userIds}&userNames={userNames}&loginNames={loginNames}&title={title}&msg={msg}" , ResponseFormat = WebMessageFormat.Json)]
         ResultWithoutData pushMsg(string userIds, string userNames,string loginNames,string title, string msg);
    }
}
