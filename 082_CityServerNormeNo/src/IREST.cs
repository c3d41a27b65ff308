using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;

namespace CityServer.NormeNo
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可同时更改代码和配置文件中的接口名“IREST”。
	[ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 测试
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "CaseManage/test")]
        String test();

        /// <summary>
        /// 子系统发送站内消息（Get）
        /// </summary>
        /// <param name="userInfos">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <param name="content">内容
        ///返回 0000:成功，0001:无人员ID参数， 0002:无内容参数， 0005 失 败
        /// </param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "GisManage/SendMessage?userInfos={userInfos}&content={content}")]
        Status SendMessage(string userInfos, string content);

        /// <summary>
        /// 子系统发送站内消息（post）
        /// </summary>
        /// <param name="requestStream">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "GisManage/SendMessage")]
        Status SendMessagePost(Stream requestStream);

        /// <summary>
        /// 转发式发送站内消息（Get）
        /// </summary>
        /// <param name="userInfos">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <param name="content">内容
        ///返回 0000:成功，0001:无人员ID参数， 0002:无内容参数， 0005 失 败
        /// </param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "GisManage/SendMessageForward?userInfos={userInfos}&content={content}")]
        Status SendMessageForward(string userInfos, string content);

        /// <summary>
        /// 转发式发送站内消息（post）
        /// </summary>
        /// <param name="requestStream">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "GisManage/SendMessageForward")]
        Status SendMessageForwardPost(Stream requestStream);

        /// <summary>
        /// 子系统发送站内消息,直接获取人员手机，发送短信（仅针对案件模块）（Get）
        /// </summary>
        /// <param name="userIds">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <param name="content">内容
        ///返回 0000:成功，0001:无人员ID参数， 0002:无内容参数， 0005 失 败
        /// </param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "CaseManage/SendMessage?userIds={userIds}&content={content}")]
        Status SendMessageForCase(string userIds, string content);

        /// <summary>
        /// 热线巡检工单刷新至最后办结环节的已阅读状态
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "UpdateDealStation")]
        string UpdateDealStation();
    }


}
