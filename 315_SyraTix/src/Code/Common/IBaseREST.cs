/*
 * Declares the HTTP surface of a WCF service. Most operations are GET requests that take their
 * arguments from the query string. Uploads take a raw body stream, and a few operations take a
 * posted entity. Clients log in, then call the messaging, position-report, event-report, file and
 * configuration operations. Most operations carry a CityOperationInterceptor attribute that picks
 * an InterceptionType, but a few download and file-check operations carry none. Results come
 * wrapped in ResultData or ResultWithoutData, except where a raw string, Stream or list is
 * returned.
 */
using System.Collections.Generic;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using SyraTix.Entity;

namespace SyraTix.Code.Common
{
    /// <summary>
    /// The contract namespace qualifies the service's message and metadata names. It does not
    /// appear in request URLs, which come from the method names and UriTemplates below.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/mobilebase")]
    internal interface IBaseREST
    {
        /// <summary>
        /// WebGet with no UriTemplate makes this a GET on UserLogin, with one query-string variable
        /// per parameter, named after that parameter. Renaming a parameter therefore changes the
        /// URL that clients must send. The login operations use InterceptionType.GetMethod rather
        /// than Interceptor.
        /// </summary>
        [OperationContract, Description("用户登录")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.GetMethod)]
        ResultData<UserBean> UserLogin(string userName, string password, string deviceid, string serialnumber, string deviceInfo,string token);
        /// <summary>
        /// The phone number and verification code travel in the query string, like every other
        /// WebGet argument.
        /// </summary>
        [OperationContract, Description("用户短信验证码登录")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.GetMethod)]
        ResultData<UserBean> UserSmsLogin(string phoneNumber, string verificationCode, string deviceid, string serialnumber, string deviceInfo);
        /// <summary>
        /// Unlike the other two login operations, this one passes no user name or password, only
        /// the code and the device details.
        /// </summary>
        [OperationContract, Description("用户名密码加短信验证码登录")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.GetMethod)]
        ResultData<UserBean> UserPwdAndSmsLogin(string verificationCode, string deviceid, string serialnumber, string deviceInfo);
        [OperationContract, Description("用户登出")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData UserLogOut(int UserID, string deviceid);
        [OperationContract, Description("设置在线状态")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData SetUserOnline(int UserID);
        [OperationContract, Description("获取短消息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<ShortMessageBean> GetShortMessage(int UserID, int msgState);
        [OperationContract, Description("删除即时消息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData DeleteShortMessageByMsgId(int msgId);
        /// <summary>
        /// WCF contracts cannot overload operation names, so this variant adds a receiver and a
        /// time range as a separate operation with the PC suffix. startTime and endTime arrive as
        /// strings.
        /// </summary>
        [OperationContract, Description("获取短消息5.0")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<ShortMessageBean> GetShortMessagePC(int receiverID, int UserID, int msgState, string startTime, string endTime);
        [OperationContract, Description("获取未读消息计数5.0")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<string> GetUnReadCount(string user);
        /// <summary>
        /// Both id and status are strings here, while GetShortMessage and DeleteShortMessageByMsgId
        /// take integer IDs and states.
        /// </summary>
        [OperationContract, Description("改变短消息状态5.0")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData SetMessageState(string id,string status);
        [OperationContract, Description("获取发送的短消息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<ShortMessageBean> GetSendedShortMessage(int UserID, int msgState);
        [OperationContract, Description("获取发送的短消息5.0")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<ShortMessageBean> GetSendedShortMessagePC(int acceptID, int UserID, int msgState, string startTime, string endTime);
        [OperationContract, Description("发送短消息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData SendMessage(string MsgDetail, string SenderID, string ReceiverID, string Msg_ID, string SESSION_ID);
        /// <summary>
        /// This has the same description as SendMessage, but it takes only Msg_ID and returns
        /// ShortMessageBean results, so the method name is what tells the two apart.
        /// </summary>
        [OperationContract, Description("发送短消息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<ShortMessageBean> GetHistoryMessage(string Msg_ID);
        /// <summary>
        /// x and y bind as doubles through WCF's query-string conversion, so a value that doesn't
        /// parse as a number fails before the method runs. The device metrics (cpu, battery,
        /// memory, speed, accuracy) are passed as plain strings.
        /// </summary>
        [OperationContract, Description("上报坐标")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData ReportPosition(int userId, double x, double y, string reportTime,string cpu,string battery,string memory,string speed,string accuracy);
        [OperationContract, Description("GPS信号异常")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData ReportGPSSignalException(int userId);
        [OperationContract, Description("GPS关闭")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData ReportGPSClose(int userId);
        [OperationContract, Description("获取事件类型")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<EventType> GetEventType(string EventSource);
        /// <summary>
        /// WebInvoke without a Method means POST. A Stream parameter must be the only body content,
        /// so every other argument is bound from the template's query variables. Each variable name
        /// matches a parameter name, so a new parameter must also be added to the template.
        /// </summary>
        [OperationContract, Description("上报事件")]
        [WebInvoke(UriTemplate = "ReportEvent?ESource={ESource}&EType={EType}&Desc={Desc}&Addr={Addr}&UserID={UserID}&CaseNO={CaseNO}&Position={Position}&ETime={ETime}&EquipEntity={EquipEntity}&EquipType={EquipType}")]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData ReportEvent(string ESource, string EType, string Desc, string Addr, string UserID, string CaseNO, string Position, string ETime, string EquipEntity, string EquipType, Stream file);
        /// <summary>
        /// The template has no query variables, so the whole EventInfo is read from the POST body.
        /// The caller gets back an int inside ResultData.
        /// </summary>
        [OperationContract, Description("上报事件v2")]
        [WebInvoke(UriTemplate = "ReportEvent2")]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<int> ReportEvent2(EventInfo oneEvent);
        /// <summary>
        /// The same stream rule as ReportEvent applies: FileName and Flag come from the query
        /// string, and the file bytes are the POST body.
        /// </summary>
        [OperationContract, Description("上传文件")]
        [WebInvoke(UriTemplate = "UploadFile?FileName={FileName}&Flag={Flag}")]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<string> UploadFile(string FileName, string Flag, Stream file);
        /// <summary>
        /// encryption is a string query value sent alongside the file name, and the body stream
        /// carries the file content.
        /// </summary>
        [OperationContract, Description("上传异常文件")]
        [WebInvoke(UriTemplate = "UploadExceptionFile?FileName={FileName}&encryption={encryption}")]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<string> UploadExceptionFile(string FileName, string encryption, Stream file);
        /// <summary>
        /// The explicit template gives the default shape: a path named after the operation, with
        /// its three arguments as query variables.
        /// </summary>
        [OperationContract, Description("获取App文件修改时间")]
        [WebGet(UriTemplate = "AppModifyTime?client={client}&appName={appName}&version={version}")]
        [CityOperationInterceptor(InterceptionType.GetMethod)]
        ResultData<string> AppModifyTime(string client, string appName, string version);
        [OperationContract, Description("获取最新矢量图和瓦片图的修改时间")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.GetMethod)]
        ResultData<string> MapModifyTime(string dynamicName, string tileName);
        [OperationContract, Description("获取最新地图修改时间")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.GetMethod)]
        ResultData<string> GetMapTime(string mapFileName, string type);
        [OperationContract, Description("上报事件关联文件")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<int> InsertEventFileInfo(int fk, string fileName, int fileType);
        /// <summary>
        /// This returns a bare string, and DownloadByteResource returns a bare Stream, so callers
        /// read the content directly rather than from a ResultData envelope.
        /// </summary>
        [OperationContract, Description("下载字符串资源")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.GetMethod)]
        string DownloadStringResource(string path);
        /// <summary>
        /// This carries no CityOperationInterceptor attribute, and neither do DownloadApk,
        /// TestFileExist or ListFiles.
        /// </summary>
        [OperationContract, Description("下载字节流资源")]
        [WebGet]
        Stream DownloadByteResource(string path);
        /// <summary>
        /// path and encryption come from the query string, and the body stream is the content to
        /// store.
        /// </summary>
        [OperationContract, Description("上传字节流资源")]
        [WebInvoke(UriTemplate = "UploadByteResource?path={path}&encryption={encryption}")]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData UploadByteResource(string path, string encryption, Stream content);
        [OperationContract, Description("测试数据库连通性")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData TestDB();
        [OperationContract, Description("获取服务端当前时间")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<string> SystemCurrentTime();
        [OperationContract, Description("获取用户手机号码")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<string> GetPhoneNum(int UserID);
        [OperationContract, Description("获取用户所处直接部门的ID")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<string> GetDepartID(string DepartCode);
        [OperationContract, Description("获取发送即时信息列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MsgUserEntity> GetShortMsgUserList();
        [OperationContract, Description("获取发送即时信息列表5.0")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MsgUserList> GetShortMsgUserListPC();
        [OperationContract, Description("获取手持地图配置信息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MapConfig> GetMapConfig(string mapRole, string client);
        [OperationContract, Description("获取手持配置信息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MobileConfig> GetMobileConfig(string configNames);
        [OperationContract, Description("获取七参数配置信息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MobileTransParams> GetTransParamsConfig(string userID, string isCoarseLocate);
        [OperationContract, Description("获取菜单列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MobileMenu> GetUserMenuList(string UserID);
        [OperationContract, Description("获取菜单列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MobileMenu> GetUserMenuListByLoginName(string loginName);
        /// <summary>
        /// This returns the list directly instead of wrapping it in ResultData.
        /// </summary>
        [OperationContract, Description("获取事件上报类型")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        List<FlowTypeModel> GetUserCanCreateCaseFlow(int userID);
        [OperationContract, Description("下载APK文件")]
        [WebGet]
        Stream DownloadApk(string FileName);
        /// <summary>
        /// This is an explicit POST whose body is deserialized into a UserBean.
        /// </summary>
        [OperationContract, Description("上传图像并更新用户表")]
        [WebInvoke(Method = "POST", UriTemplate = "UploadUserIcoAndUpdate")]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData UploadUserIcoAndUpdate(UserBean ub);
        [OperationContract, Description("测试文件服务器是否存在")]
        [WebGet]
        ResultWithoutData TestFileExist(string path);
        /// <summary>
        /// This is the only operation here that uses InterceptionType.PermissionCheckout.
        /// </summary>
        [OperationContract, Description("用户是否在线")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.PermissionCheckout)]
        ResultData<string> IsOnline(int UserID,string deviceid);
        [OperationContract, Description("修改密码")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData ChangePwd(int userID,string pwd);
        /// <summary>
        /// ChangePwd takes a user ID and password as GET query values, while this variant takes a
        /// ResetPasswordEntity from the POST body.
        /// </summary>
        [OperationContract, Description("修改密码")]
        [WebInvoke(Method = "POST", UriTemplate = "ChangePassword")]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData ChangePassword(ResetPasswordEntity entity);
        [OperationContract, Description("验证单一登录")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultWithoutData CheckSingleLogin(string username,string pwd,string serialnumber);
        /// <summary>
        /// This takes an int interval from the query string and returns a bare string rather than a
        /// wrapped result.
        /// </summary>
        [OperationContract, Description("检查在线状态")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        string CheckLoginState(int onlineStateInterval);
        /// <summary>
        /// The C# default for columns applies only to direct .NET callers. Over HTTP, WCF binds an
        /// omitted query variable to the type's default, which for a string is null rather than "".
        /// tableName and whereClause arrive as free text from the query string.
        /// </summary>
        [OperationContract, Description("执行表查询(单/多)返回查询结果")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<KeyValuePair<string, string>> GetTableSingleRowInfo(string tableName, string whereClause, string columns= "");
        [OperationContract, Description("根据用户ID获取用户地图配置信息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<MapConfig> GetMapConfigByRole(int userID);
        [OperationContract, Description("获取手持所有需要更新的文件信息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<DownloadInfo> GetMobileDownloadInfos(string mapRol);
        [OperationContract, Description("根据地图文件名称获取详细的地图配置信息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Interceptor)]
        ResultData<DownloadInfo> GetMapInfo(string mapRole,string fileName);
        /// <summary>
        /// This is the only operation that sets Method = "GET" through WebInvoke, and it fixes the
        /// response format to JSON, while the others use the endpoint's default. Its path is Files
        /// rather than the operation name.
        /// </summary>
        [OperationContract, Description("获取当前服务实例rootDirectory目录下的所有文件名称")]
        [WebInvoke(Method = "GET", UriTemplate = "Files?rootDirectory={rootDirectory}", ResponseFormat = WebMessageFormat.Json)]
        ResultData<string> ListFiles(string rootDirectory);
    }
}
