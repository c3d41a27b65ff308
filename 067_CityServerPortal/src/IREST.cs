/*
 * Declares the WCF contract for the portal's REST endpoints. Every operation is reached by HTTP
 * GET, and its return value is serialized as JSON. Operations with an explicit UriTemplate are
 * matched on that path and bind its query variables to parameters by name. WebGet operations
 * without one are reached at a path equal to the method name, with each parameter read from the
 * query string entry of the same name. The operations cover tests, WeChat message push jobs,
 * enterprise and group management, verification and account binding, site and server entity
 * management, and a few standalone calls.
 */
using CityServer.Lawer;
using CityServer.OMS;
using System;
using System.IO;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using CityServer.Portal.Model;
using QCloudAPI_SDK.Module;


namespace CityServer.Portal
{
    /// <summary>
    /// 注意: 如果更改此处的接口名称 “REST”，请同时更新 Web.config 和 App.config 中对 “IREST” 的引用。
    /// </summary>
    [ServiceContract(Namespace = "http://www.civ-portal.example/civ")]
    public interface IREST
    {
        #region test

        /// <summary>
        /// Reached at CaseManage/test. It takes no parameters and returns a plain string,
        /// serialized as a JSON string value.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "CaseManage/test")]
        string test();

        /// <summary>
        /// 测试web服务接口转发
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string MyTest();

        #endregion

        #region 微信开放平台类型的公众号消息推送对接

        /// <summary>
        /// [微信公众消息对接]案件受理消息创建
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "WHGZH/TestMsgCreate")]
        string TestMsgCreate();

        /// <summary>
        /// [微信公众消息推送]微信公众消息推送
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "WHGZH/MsgPush")]
        string MsgPush();

        /// <summary>
        /// [微信公众消息推送]每日执行，检测未过半年未认证的账号，生成消息推送记录
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "WHGZH/ProbationEndTipMsg")]
        string ProbationEndTipMsg();

        /// <summary>
        /// [微信公众消息推送]对半年未认证或被整治的账号执行，生成消息推送记录
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "WHGZH/PortReleaseTipMsg")]
        string PortReleaseTipMsg();

        #endregion


        /// <summary>
        /// All seven arguments are query variables of the template, so they arrive as text. A
        /// variable left out of the request URL reaches the implementation as null. Values such as
        /// type or city are not parsed or validated by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "AuthorityManage/AddEnterpriseInfo?userID={userID}&userName={userName}&enterpriseName={enterpriseName}&type={type}&inviter={inviter}&site={site}&city={city}")]
        Status AddEnterpriseInfo(string userID, string userName, string enterpriseName, string type, string inviter, string site, string city);

        /// <summary>
        /// Lists enterprise entries for one site code as a Results of EnterpriseInfoModel.
        /// queryEnterpriseInfo returns the same model type, so changing that model changes both
        /// JSON responses.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AuthorityManage/GetGroupsInfo?site={site}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EnterpriseInfoModel> GetGroupsInfo(string site);

        /// <summary>
        /// The path is fixed by the UriTemplate, so renaming this lower-case method would not
        /// change the URL clients call. Both the user ID and the site code are taken as text.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AuthorityManage/queryEnterpriseInfo?userID={userID}&siteCode={siteCode}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EnterpriseInfoModel> queryEnterpriseInfo(string userID, string siteCode);

        /// <summary>
        /// Moves a user to another group using two text IDs from the query string. Only a Status
        /// comes back; no group data is returned.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "AuthorityManage/ChangeGroup?groupID={groupID}&userID={userID}")]
        Status ChangeGroup(string groupID, string userID);

        /// <summary>
        /// Takes a station number as text. It answers with a Status, the same result type this
        /// group uses for its write operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "AuthorityManage/GetOUNameBystationNo?stationNo={stationNo}")]
        Status GetOUNameBystationNo(string stationNo);


        /// <summary>
        /// Unlike its neighbours, id is an int, so the query value is converted before dispatch. A
        /// value of 12 binds as 12; text such as abc cannot be converted, and the request fails
        /// before reaching the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "AuthorityManage/GetstationNoByID?id={id}")]
        Status GetstationNoByID(int id);

        #region 认证相关接口

        /// <summary>
        /// 给输入的手机号码发送验证短信
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        QCloudAPI_SDK.Module.SmsSingleSenderResult SendVerificationCode(string phoneNumber);

        /// <summary>
        /// 显示微信登陆代码
        /// </summary>
        /// <param name="code"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string ShowWxCode(string code, string state);

        /// <summary>
        /// 换取用户信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        WXUserInfo GetWXUserInfo(string code, string state);

        /// <summary>
        /// 根据code换取微信用户登陆名
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultData<string> GetLoginName(string code);

        /// <summary>
        /// state 换取用户信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        WXUserInfo GetWXUserBaseInfo(string state);

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="ouID"></param>
        /// <param name="ouName"></param>
        /// <param name="ouRemark"></param>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="email"></param>
        /// <param name="ddid"></param>
        /// <param name="wxid"></param>
        /// <param name="inviterID"></param>
        /// <param name="registerType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        AddUserResult AddUser(string ouID, string ouName, string ouRemark, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string inviterID, string registerType);

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="wxid"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        AddUserResult AddUserV2(string loginName, string password, string userName, string phone, string wxid, string site);

        /// <summary>
        /// 普通注册
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="wxid"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        AddUserResult AddUserSimple(string loginName, string password, string userName, string phone, string wxid, string role);

        /// <summary>
        /// 修改部门
        /// </summary>
        /// <param name="ouNewName"></param>
        /// <param name="oldOUID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData UpdateOU(string ouNewName, string oldOUID, string userID);

        /// <summary>
        /// 获取已存在的DMA分组
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultData<string> FetchExistDMAGroups(string name);

        /// <summary>
        /// 微信公众平台转发过来的消息
        /// </summary>
        /// <param name="signature"></param>
        /// <param name="timestamp"></param>
        /// <param name="nonce"></param>
        /// <param name="echostr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Stream CheckWXRequest(string signature, string timestamp, string nonce, string echostr, string ToUserName, string FromUserName, string CreateTime, string MsgType, string Event);

        /// <summary>
        /// 根据code换取用户信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultData<string> GetWXid(string code);

        /// <summary>
        /// 检测同一个微信号是否存在多个相同站点的账号
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData QueryUserBindState(string site, string wxid);

        /// <summary>
        /// 邀请新成员，新增
        /// </summary>
        /// <param name="ouID"></param>
        /// <param name="ouName"></param>
        /// <param name="ouRemark"></param>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="email"></param>
        /// <param name="ddid"></param>
        /// <param name="wxid"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData InviteNewUser(string ouID,string ouName, string ouRemark, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string site);

        /// <summary>
        /// 邀请已注册用户
        /// </summary>
        /// <param name="wxid"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData InviteExistUser(string wxid, string site);

        /// <summary>
        /// 添加匿名用户，单机版
        /// </summary>
        /// <param name="ouID"></param>
        /// <param name="ouName"></param>
        /// <param name="ouRemark"></param>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="email"></param>
        /// <param name="ddid"></param>
        /// <param name="wxid"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        AddUserResult AddUser_Single(string ouID, string ouName, string ouRemark, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string site);

        /// <summary>
        /// Reached at UpdateOUID with userID, id and ouName in the query string. userID and id are
        /// ints converted from text, so a non-numeric value fails conversion. ouName stays text.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData UpdateOUID(int userID, int id, string ouName);

        /// <summary>
        /// 更新用户的基础信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="name"></param>
        /// <param name="tel"></param>
        /// <param name="password"></param>
        /// <param name="wxid"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData UpdateUserBaseInfo(string userID, string name, string tel, string password, string wxid, string site);

        /// <summary>
        /// 更新用户基础信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="tel"></param>
        /// <param name="password"></param>
        /// <param name="wxid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData UpdateSonUserBaseInfo(string name, string tel, string password, string wxid);

        /// <summary>
        /// 解绑微信
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "AuthorityManage/UnBindWeChat?id={id}")]
        Status UnBindWeChat(string id);

        /// <summary>
        /// 通过微信邀请成员加入企业
        /// </summary>
        /// <param name="site"></param>
        /// <param name="userID"></param>
        /// <param name="inviter"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "AuthorityManage/InvitedJoinGroup?site={site}&userID={userID}&inviter={inviter}&userName={userName}")]
        Status InvitedJoinGroup(string site, string userID, string inviter, string userName);

        /// <summary>
        /// 绑定微信id到账号
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData BindWX(string uid, string code);

        /// <summary>
        /// 绑定微信id到账号
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="wxid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData BindWXV2(string uid, string wxid);

        /// <summary>
        /// 该微信已经绑定了该站点下的其他账号
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="wxid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData UnBindAndBindWX(string uid,string wxid);

        /// <summary>
        /// 绑定微信Id
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="wxid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData UpdateUserWXId(string loginName, string wxid);

        #endregion

        #region 认证和站点管理

        /// <summary>
        /// Returns GroupsInfoModel items for one user. The userID is kept as a string, so any
        /// numeric check is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AuthorityManage/GetAllGroupsInfoForUser?userID={userID}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<GroupsInfoModel> GetAllGroupsInfoForUser(string userID);

        /// <summary>
        /// Returns a bare int rather than a result wrapper. The JSON body is therefore just a
        /// number, with no separate success flag or message.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "AuthorityManage/GetCheckUserApplyState?applyerId={applyerId}")]
        int GetCheckUserApplyState(string applyerId);

        /// <summary>
        /// Fetches applicant details as a Results of ApplyUserModel. It is keyed by the same
        /// applyerId variable that GetCheckUserApplyState uses.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AuthorityManage/GetUserModel?applyerId={applyerId}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ApplyUserModel> GetUserModel(string applyerId);

        #endregion

        #region

        /// <summary>
        /// A parameterless route returning a string. It shares the WX path prefix with
        /// SimulationWXLogin and CheckUserJoinApply.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "WX/CheckWxService")]
        string CheckWxService();

        /// <summary>
        /// Binds wxid and state from the query string and returns a string. These are the same
        /// parameter names used by the binding operations and by GetWXUserInfo and
        /// GetWXUserBaseInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "WX/SimulationWXLogin?wxid={wxid}&state={state}")]
        string SimulationWXLogin(string wxid, string state);

        /// <summary>
        /// A parameterless route under WX returning a string; no request data is bound to it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "WX/CheckUserJoinApply")]
        string CheckUserJoinApply();
        #endregion


        #region OneMap服务器的实体数据管理
        /// <summary>
        /// inUse is declared as a string rather than a bool. Unlike getSource in GetServers, any
        /// text is therefore accepted, and its meaning is decided by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/GetStationEntites?userID={userID}&serverID={serverID}&serverIP={serverIP}&queryKey={queryKey}&inUse={inUse}")]
        Results<StationEntityOverView> GetStationEntites(string userID, string serverID, string serverIP, string queryKey, string inUse);

        /// <summary>
        /// getSource is a Boolean converted from the query string, so it must be a form the
        /// converter accepts, such as true or false. Other text fails conversion before the
        /// implementation runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/GetServers?userID={userID}&serverID={serverID}&serverIP={serverIP}&queryKey={queryKey}&getSource={getSource}")]
        Results<ServerInfo> GetServers(string userID, string serverID, string serverIP, string queryKey, Boolean getSource);

        /// <summary>
        /// sortby, sort and getMemberList all arrive as free text alongside queryKey. Any ordering
        /// or flag parsing happens in the implementation, not in the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/GetEntitesMembers?userID={userID}&sortby={sortby}&sort={sort}&queryKey={queryKey}&getMemberList={getMemberList}")]
        Results<StationEntityMembers> GetEntitesMembers(string userID, string sortby, string sort, string queryKey, string getMemberList);

        /// <summary>
        /// Lists the users of one enterprise, scoped by the calling userID and narrowed by
        /// queryKey. All three values are strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/GetUserListByEnterpriseID?userID={userID}&enterpriseID={enterpriseID}&queryKey={queryKey}")]
        Results<EnterpriseUserItem> GetUserListByEnterpriseID(string userID, string enterpriseID, string queryKey);

        /// <summary>
        /// Creates a site from a user ID and a server value. DestroySite reads the server from the
        /// same query variable name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/CreateSite?userID={userID}&server={server}")]
        Status CreateSite(string userID, string server);

        /// <summary>
        /// Removes the site named by entityName on the given server. Like every operation in this
        /// contract, it is mapped to GET even though it changes state.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/DestroySite?userID={userID}&entityName={entityName}&server={server}")]
        Status DestroySite(string userID, string entityName, string server);

        /// <summary>
        /// timeFrom and timeTo are raw strings, so the contract enforces no date format. keys is
        /// also a single text value; any splitting of it is done by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/GetServerSourceHistory?userID={userID}&hostID={hostID}&timeFrom={timeFrom}&timeTo={timeTo}&keys={keys}")]
        Results<ServerSourceHistory> GetServerSourceHistory(string userID, string hostID, string timeFrom, string timeTo, string keys);

        /// <summary>
        /// Takes no arguments and returns per-group statistics as a Results of GroupStatisticsItem.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "OMManage/GetGroupMembersStatistics")]
        Results<GroupStatisticsItem> GetGroupMembersStatistics();

        /// <summary>
        /// Reached at DismissTeam with a siteCode query value. The site code alone identifies the
        /// team, and the reply is a ResultWithoutData with no payload.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData DismissTeam(string siteCode);

        /// <summary>
        /// Takes the old and new user IDs and an ouID. Unlike DismissTeam, the reply is a
        /// ResultData of string, so one text value comes back with the outcome.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultData<string> TransferTeam(string oldUserID, string newUserID, string ouID);

        #endregion

        #region 其它的调用方法

        /// <summary>
        /// Receives a single response value from the query string and returns a string.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string CheckWXCallBack(string response);


        /// <summary>
        /// Has the same signature and result type as SiteManager.InitChildSite, which rewrites the
        /// 站点代码 entry under the common configuration node to the given code.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData InitChildSite(string siteCode);

        /// <summary>
        /// Parameterless; returns its value as a plain JSON string.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string GetWXTokenFromDB();

        /// <summary>
        /// A parameterless route at WXDoingPush returning a string. It is separate from the
        /// WHGZH/MsgPush route above.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string WXDoingPush();
        #endregion

    }
}
