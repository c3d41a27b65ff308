/*
 * Declares the HTTP surface of a WCF REST service. WebGet or WebInvoke binds each operation to a
 * verb and a URI template. WCF dispatches a request to the implementing method by matching path
 * and verb, then binds query-string values to parameters by name, so a query key missing from the
 * request arrives as null for a string parameter. Operations returning Message build their own
 * response body, while those returning string, int or lists are serialized to JSON by WCF. The
 * token-issuing routes hand back a token that most later routes take as their token parameter.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;


namespace CityServer.Services
{
    #region IREST
    /// <summary>
    /// The contract Namespace shapes the service's metadata and message naming, not the URL, so
    /// changing it leaves every route below unchanged. Query parameters named in a UriTemplate are
    /// optional for matching: a request to a path still matches when some keys are absent. A GET
    /// and a POST may share one path because dispatch also keys on the HTTP verb.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {

        /// <summary>
        /// With no UriTemplate, WCF uses the operation name as the path, so this answers a plain
        /// GET on "Test" with no arguments. Because the return type is Message, the Json response
        /// format does not shape the body. The implementation decides the content and content type
        /// written to the client.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message Test();

        /// <summary>
        /// The returned string is serialized by WCF's JSON serializer, so a client receives it as a
        /// quoted JSON string literal, not as raw text. If the key query value is omitted, the
        /// route still matches and key arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "test/connect?key={key}", ResponseFormat = WebMessageFormat.Json)]
        string TestConnect(string key);

        /// <summary>
        /// Reached by a GET on the default path "TestEmpty", derived from the method name. Like
        /// Test it takes no input, and its Message return leaves the full response body to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message TestEmpty();

        #region 配置管理

        /// <summary>
        /// 重新加载配置文件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message ReLoadAllConfig();

        #endregion

        #region 登录验证
        /// <summary>
        /// 登录验证
        /// </summary>
        /// <param name="username">登录用户名（必填）</param>
        /// <param name="password">登录密码（必填）</param>
        /// <param name="client">系统名称（必填）</param>
        /// <param name="referer">来源地址（可选）</param>
        /// <param name="ip">客户端IP（可选）</param>
        /// <param name="expiration">token过期时间，单位为分钟（可选）</param>
        /// <param name="callback">jsonp回调函数（可选）</param>
        /// <param name="skipMenuTest">跳过对资源权限的检查（可选）</param>
        /// <returns>json格式String，内容如下： { "success": true, "token": "2514c3e4c301407bbd0742403b16d009" } success属性（bool）： 验证是否成功（true、false）； token（string）： 验证成功时此项有效，为登录后的token（身份识别码）； NeedTryTime（int类型）：验证失败中此项有效，统计用户登陆不成功次数，在次次数后系统出现滑动验证，使计算机识别;</returns>
        [OperationContract]
        [WebGet(UriTemplate = "generateToken?username={username}&password={password}&client={client}&referer={referer}&ip={ip}&expiration={expiration}&callback={callback}&skipMenuTest={skipMenuTest}", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateToken(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest);

        /// <summary>
        /// Shares the "generateToken" path with the GET operation above and is chosen only when the
        /// verb is POST. The Stream parameter receives the raw request body unparsed, so reading it
        /// and extracting the login fields is entirely up to the implementation, which also keeps
        /// credentials out of the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "generateToken", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateTokenPost(Stream requestStream);

        /// <summary> 
        /// 根据用户名获取token
        /// </summary>
        /// <param name="userName">用户名称</param>
        /// <param name="dbConnectionName">连接字符串标识</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GeneratSubToken_GL?userName={userName}&dbConnectionName={dbConnectionName}", ResponseFormat = WebMessageFormat.Json)]
        Message GeneratSubToken_GL(string userName, string dbConnectionName);


        /// <summary>
        /// （修订：2016-02-27）登陆验证
        /// </summary>
        /// <param name="username">用户帐号</param>
        /// <param name="password">用户密码</param>
        /// <param name="client">系统名称</param>
        /// <param name="referer">locahost</param>
        /// <param name="ip">客户端IP（可选）</param>
        /// <param name="expiration">token过期时间，单位为分钟（可选）</param>
        /// <param name="callback">jsonp回调函数（可选）</param>
        /// <param name="skipMenuTest">跳过对资源权限的检查（可选）</param>
        /// <param name="key">跳转方式,"key"(可选)</param>
        /// <returns>json格式String，内容如下： { "success": true, "token": "2514c3e4c301407bbd0742403b16d009" } success属性（bool）： 验证是否成功（true、false）； token（string）： 验证成功时此项有效，为登录后的token（身份识别码）； NeedTryTime（int类型）：验证失败中此项有效，统计用户登陆不成功次数，在次次数后系统出现滑动验证，使计算机识别;</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GenerateToken_XD?username={username}&password={password}&client={client}&referer={referer}&ip={ip}&expiration={expiration}&callback={callback}&skipMenuTest={skipMenuTest}&key={key}", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateToken_XD(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest, string key);
        #endregion

        #region 用户信息
        /// <summary>
        /// 获取当前用户信息
        /// </summary>
        /// <param name="token">系统分配的身份识别码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getUserInfo?token={token}", ResponseFormat = WebMessageFormat.Json)]
        Message GetUserInfo(string token);

        /// <summary>
        /// 获取当前登录用户的当前登录信息
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserLoginInfo?token={token}", ResponseFormat = WebMessageFormat.Json)]
        Message GetUserLoginInfo(string token);

        /// <summary>
        /// POST twin of the getUserInfo GET route: same path, selected by verb. The body comes in
        /// as an unparsed Stream, so whatever field carries the token has to be read from it by the
        /// implementation, not bound by WCF.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getUserInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetUserInfoPost(Stream requestStream);

        /// <summary>
        /// 获取用户角色
        /// </summary>
        /// <param name="token">登录后获取到的token</param>
        /// <param name="userNo">工号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserRole?token={token}&userNo={userNo}", ResponseFormat = WebMessageFormat.Json)]
        List<DepartRole> GetUserRole(string token, string userNo);

        /// <summary>
        /// 修改用户密码（修改密码）
        /// </summary>
        /// <param name="token">系统分配的身份识别码</param>
        /// <param name="password">原密码</param>
        /// <param name="newPassword">新密码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "changePassword?token={token}&password={password}&newPassword={newPassword}", ResponseFormat = WebMessageFormat.Json)]
        Message ChangePassword(string token, string password, string newPassword);

        /// <summary>
        /// POST form of changePassword. Because the parameter is a Stream, WCF performs no binding,
        /// and the implementation must read the token and both passwords from the body itself.
        /// Unlike the GET form, the passwords do not appear in the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "changePassword", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ChangePasswordPost(Stream requestStream);

        /// <summary>
        /// 公钥加密修改密码
        /// </summary>
        /// <param name="token"></param>
        /// <param name="password"></param>
        /// <param name="newPassword"></param>
        /// <param name="keyID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "changePasswordRSA?token={token}&password={password}&newPassword={newPassword}&keyID={keyID}", ResponseFormat = WebMessageFormat.Json)]
        Message ChangePasswordRSA(string token, string password, string newPassword, string keyID);

        /// <summary>
        /// 修改密码强度
        /// </summary>
        /// <param name="token">登录后获取到的token</param>
        /// <param name="safety">密码强度值，0-9</param>
        /// <returns>{"status":"success"}</returns>
        [OperationContract]
        [WebGet(UriTemplate = "SetPwdSafety?token={token}&safety={safety}", ResponseFormat = WebMessageFormat.Json)]
        Message SetPwdSafety(string token, string safety);

        /// <summary>
        /// 获取部组下的用户信息
        /// </summary>
        /// <param name="groupName">部组名称</param>
        /// <param name="station">岗位</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getUserInfoByGroupName?groupName={groupName}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        List<UserInfo> GetUserInfoByGroupName(string groupName, string station);

        /// <summary>
        /// Unlike the GET twin, which binds groupName and station from the query, this receives the
        /// raw body as a Stream. The List&lt;UserInfo&gt; result is serialized by WCF into a JSON
        /// array, and an empty list is written as [].
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getUserInfoByGroupName", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<UserInfo> GetUserInfoByGroupNamePost(Stream requestStream);

        /// <summary>
        /// 获取登录用户集成的系统列表
        /// </summary>
        /// <param name="loginName">登录名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserSystemList?loginName={loginName}&callback={callback}", ResponseFormat = WebMessageFormat.Json)]
        Message GetUserSystemList(string loginName, string callback);

        /// <summary>
        /// POST counterpart of GetUserSystemList on the same path. The GET form binds both
        /// loginName and callback from the query string, but here both, if used, must be parsed
        /// from the Stream body by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUserSystemList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetUserSystemListPost(Stream requestStream);
        #endregion

        #region 身份验证

        /// <summary>
        /// 获取网站的配置信息（有token的情况下菜单列表有权限控制）
        /// </summary>
        /// <param name="client">系统名称</param>
        /// <param name="token">登录后获取到的token</param>
        /// <param name="isShowAllMenu">是否显示所有菜单（是：true，否：false）</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetWebSiteConfig?client={client}&token={token}&isShowAllMenu={isShowAllMenu}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWebSiteConfig(string client, string token, string isShowAllMenu);

        /// <summary>
        /// A GET on "GetConfig" whose only input is the client query value. If that key is absent,
        /// client is null rather than the request being rejected, because query parts of a
        /// UriTemplate do not have to be present to match.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetConfig?client={client}", ResponseFormat = WebMessageFormat.Json)]
        Message GetConfig(string client);

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns>登录验证码的文件名</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetCaptcha", ResponseFormat = WebMessageFormat.Json)]
        string GetCaptcha();

        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="target">目标的URL</param>
        /// <param name="pwd">密码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetCode?source={source}&target={target}&pwd={pwd}", ResponseFormat = WebMessageFormat.Json)]
        Message GetCode(string source, string target, string pwd);

        /// <summary>
        /// 更换新验证码
        /// </summary>
        /// <returns>登录验证码的文件名</returns>
        [OperationContract]
        [WebGet(UriTemplate = "RefreshCode", ResponseFormat = WebMessageFormat.Json)]
        Message RefreshCode();

        /// <summary>
        /// 移动app token验证
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetToken?code={code}", ResponseFormat = WebMessageFormat.Json)]
        Message GetToken(string code);

        /// <summary>
        /// 快速生成token
        /// </summary>
        /// <param name="loginName">用户名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GenerateTokenQuick?loginName={loginName}", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateTokenQuick(string loginName);

        /// <summary>
        /// POST twin of GenerateTokenQuick. The loginName, bound from the query string in the GET
        /// form, is left inside the unparsed request Stream for the implementation to read.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GenerateTokenQuick", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateTokenQuickPost(Stream requestStream);

        /// <summary>
        /// 生成公钥加密的key
        /// </summary>
        /// <returns>成功则返回公钥加密的key，失败则返回错误的操作消息的json字符串</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GenerateRSAKey", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateRSAKey();


        /// <summary>
        /// （修订：2016-02-23）加密登录验证
        /// </summary>
        /// <param name="username">登录用户名（必填）</param>
        /// <param name="password">登录密码（必填）</param>
        /// <param name="client">系统名称（必填）</param>
        /// <param name="referer">来源地址（可选）</param>
        /// <param name="ip">客户端IP（可选）</param>
        /// <param name="expiration">token过期时间，单位为分钟（可选）</param>
        /// <param name="callback">jsonp回调函数（可选）</param>
        /// <returns>json格式String，内容如下： { "success": true, "token": "2514c3e4c301407bbd0742403b16d009" } success属性（bool）： 验证是否成功（true、false）； token（string）： 验证成功时此项有效，为登录后的token（身份识别码）； NeedTryTime（int类型）：验证失败中此项有效，统计用户登陆不成功次数，在次次数后系统出现滑动验证，使计算机识别;</returns>
        //6.1.1.1生成token
        //生成Token的 URL 格式 : http://host:port/GisServer/REST.svc/generateToken?username=siteUser&password=siteMonitor&client=Sites&expiration=60&callback=myCallbackfunction
        //参数说明： 登录用户名（必填）；登录密码（必填）；系统名称（必填）；expiration：token过期时间，单位为分钟；callback：jsonp回调函数	可选
        [OperationContract]
        [WebGet(UriTemplate = "GenerateTokenRSA?username={username}&password={password}&client={client}&referer={referer}&ip={ip}&expiration={expiration}&callback={callback}&skipMenuTest={skipMenuTest}&keyID={keyID}&rsaUser={rsaUser}", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateTokenRSA(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest, string keyID, string rsaUser);

        /// <summary>
        /// 新的登陆接口。使用 POST 方式，接受的 JSON 包含：
        /// code， 一次性验证码（必填）
        /// time， 密码计算的时间，（必填）
        /// name, 账号名（必填）
        /// loginType 登陆类型（无外网限制为 3）
        /// client 终端（web， H5， IOS， Android）
        /// expiration token有效时间
        /// skipMenuTest 是否跳过菜单权限检查
        /// logoutClient 退出系统提示终端
        /// extendData 追加传入的数据
        /// </summary>
        /// <param name="userInfo">包含 JSON 的请求体</param>
        /// <returns>json格式String，内容如下： { "success": true, "token": "2514c3e4c301407bbd0742403b16d009" } success属性（bool）： 验证是否成功（true、false）； token（string）： 验证成功时此项有效，为登录后的token（身份识别码）； NeedTryTime（int类型）：验证失败中此项有效，统计用户登陆不成功次数，在次次数后系统出现滑动验证，使计算机识别;</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GenerateTokenRSAEncrypt", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateTokenRSAEncrypt(CityServer.Services.supportClasses.LoginUserInfo userInfo);

        /// <summary>
        /// 清理 RSA 加密密钥。
        /// 由于一个外网请求对应一个加密密钥，为了防止外网产生多个请求导致服务器泛滥，允许清理指定数目的密钥，让后面需要的请求重新申请，保留之前发出申请的密钥不会被删除。
        /// 注意：之前发出的没有使用的公钥会全部失效，无法成功登陆。
        /// </summary>
        /// <param name="max">要保留的密钥最大数目</param>
        /// <returns>删除的密钥数目</returns>
        [OperationContract]
        [WebGet(UriTemplate = "ClearRSAKeys?max={max}", ResponseFormat = WebMessageFormat.Json)]
        int ClearRSAKeys(int max);

        /// <summary>
        /// 一码通生成token
        /// </summary>
        /// <param name="username">一码通里面传过来的username</param>
        /// <param name="client">系统名称</param>
        /// <param name="referer">locahost</param>
        /// <param name="ip">客户端ip</param>
        /// <param name="expiration">token过期时间，单位为分钟</param>
        /// <param name="callback">jsonp回调函数（可选）</param>
        /// <param name="skipMenuTest">跳过对资源权限的检查（可选）</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GenerateToken_HGY?username={username}&client={client}&referer={referer}&ip={ip}&expiration={expiration}&callback={callback}&skipMenuTest={skipMenuTest}", ResponseFormat = WebMessageFormat.Json)]
        Message GenerateToken_HGY(string username, string client, string referer, string ip, string expiration, string callback, string skipMenuTest);

        #endregion

        #region 后台配置

        /// <summary>
        /// 根据系统标识获取系统配置
        /// </summary>
        /// <param name="client">系统标识</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SystemConfig?client={client}", ResponseFormat = WebMessageFormat.Json)]
        SystemConfig SystemConfig(string client);

        /// <summary>
        /// 获取所有系统配置数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SystemConfigs", ResponseFormat = WebMessageFormat.Json)]
        List<SystemConfig> SystemConfigs();

        /// <summary>
        /// 新增系统配置
        /// </summary>
        /// <param name="stream">系统配置实体的JSON</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SystemConfig/add", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddSystemConfig(Stream stream);

        /// <summary>
        /// 修改系统配置
        /// </summary>
        /// <param name="stream">系统配置实体的JSON</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SystemConfig/modify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ModifySystemConfig(Stream stream);

        /// <summary>
        /// 删除系统配置
        /// </summary>
        /// <param name="id">系统配置编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SystemConfig/delete?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteSystemConfig(string id);

        /// <summary>
        /// Both id and userID are optional query values, so a bare "mapsolution" GET matches with
        /// both arguments null. The returned list is serialized by WCF as a JSON array of
        /// MapSolution objects.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "mapsolution?id={id}&userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        List<MapSolution> FetchMapSolutions(string id, string userID);

        /// <summary>
        /// Adds a map solution from a POST body that WCF passes through unparsed as a Stream. The
        /// implementation must deserialize it, and the Message it returns carries the outcome
        /// verbatim to the client.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "mapsolution/add", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapSolutionPost(Stream stream);

        /// <summary>
        /// Same shape as the add route but on "mapsolution/modify": the raw POST body arrives as a
        /// Stream, and the result is whatever Message the implementation builds.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "mapsolution/modify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ModifyMapSolutionPost(Stream stream);

        /// <summary>
        /// Deletion is exposed through GET with the id taken from the query string. A request
        /// without id still matches this template, so id can arrive as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "mapsolution/delete?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Message DelMapSolution(string id);


        #endregion

        /// <summary>
        /// Takes client and token from the query string and returns a List&lt;MenuInfo&gt; that WCF
        /// serializes to a JSON array. Omitting either key binds it as null rather than failing the
        /// match.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "menuinfo?client={client}&token={token}", ResponseFormat = WebMessageFormat.Json)]
        List<MenuInfo> GetMenuInfo(string client, string token);

        /// <summary>
        /// 获取全部配置地图使用的工具菜单的内容
        /// </summary>
        /// <param name="client">系统名称</param>
        /// <param name="token">登录后获取到的token</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "MapComponentinfo?client={client}&token={token}", ResponseFormat = WebMessageFormat.Json)]
        List<MapComponent> GetMapComponentInfo(string client, string token);

        /// <summary>
        /// 获取菜单的配置信息
        /// </summary>
        /// <param name="client">系统名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "menuconfig?client={client}&url={url}&id={id}", ResponseFormat = WebMessageFormat.Json)]
        string GetMenuConfig(string client, string url, string id);

        /// <summary>
        /// 地图配置方案的导入
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "mapConfigExport", ResponseFormat = WebMessageFormat.Json)]
        string MapConfigImport(Stream requestStream);

        /// <summary>
        /// A GET on "Login" with a single account query value. Its Message return means the body
        /// and status written to the client are decided entirely by the implementation, not by
        /// WCF's JSON serializer.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "Login?account={account}", ResponseFormat = WebMessageFormat.Json)]
        Message Login(string account);

        /// <summary>
        /// 快速生成token供关联系统使用
        /// </summary>
        /// <param name="userName">用户名称</param>
        /// <param name="dbConnectionName">连接字符串标识</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GeneratSubToken?userName={userName}&dbConnectionName={dbConnectionName}", ResponseFormat = WebMessageFormat.Json)]
        Message GeneratSubToken(string userName, string dbConnectionName);

        /// <summary>
        /// Takes only a userName from the query string; no token is part of this template. The
        /// Message return leaves the response body to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAuthorityCodeForThirdParty?userName={userName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAuthorityCodeForThirdParty(string userName);
    }
    #endregion




}
