/*
 * Declares the two contracts of the security module. ISecurityREST is the WCF REST surface: every
 * operation is an HTTP GET whose arguments are bound from the URL. ISecurityFactory is the
 * pluggable back end that those operations are forwarded to. Each factory method takes the same
 * inputs as its REST twin, plus values the host supplies, such as the caller ip, a connection
 * string and a database type.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.Security
{
    /// <summary>
    /// WCF服务REST接口--安全管理接口声明
    /// </summary>
    [ServiceContract()]
    public interface ISecurityREST
    {
        /// <summary>
        /// Each UriTemplate placeholder, such as {username}, is filled from the query value of that
        /// name and bound to the method parameter with the same placeholder name. Login is marked
        /// with the LoginIn interception kind, as are most operations below.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UserLogin?UserName={username}&Password={password}&SubSystem={subSystem}&DataType={dataType}")]
        //增加登录验证拦截操作
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        UserObject UserLogin(string username, string password, string subSystem, string dataType);
        [OperationContract]
        [WebGet(UriTemplate = "UserLoginByUserId?UserId={userid}&SubSystem={subSystem}&DataType={dataType}")]
        //增加登录验证拦截操作
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        UserObject UserLoginByUserId(string userid, string subSystem, string dataType);
        /// <summary>
        /// Unlike the other templates, this one starts with a path, /Security/User/Find, so Name is
        /// read from the query after that path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/Security/User/Find?Name={Name}")]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        List<UserInfoDf> Find(string Name);
        /// <summary>
        /// This and GetCurrentUserInfo are the only two operations declared with
        /// InterceptionType.None instead of LoginIn.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserOnLineInfoList?SearchKey={SearchKey}")]
        [CityOperationInterceptorAttribute(InterceptionType.None)]
        UserOnLineInfoList GetUserOnLineInfoList(string SearchKey);
        [OperationContract]
        [WebGet(UriTemplate = "GetCurrentUserInfo?LoginName={LoginName}")]
        [CityOperationInterceptorAttribute(InterceptionType.None)]
        CurrentUserInfoResult GetCurrentUserInfo(string LoginName);
        /// <summary>
        /// Both the old and the new password travel as query values. The factory overload adds a
        /// dbType argument before f.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ChangePassword?LoginName={LoginName}&OldPassword={OldPassword}&NewPassword={NewPassword}&f={f}")]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        ChangePasswordOperationResult ChangePassword(string LoginName, string OldPassword, string NewPassword, string f);
        [OperationContract]
        [WebGet(UriTemplate = "GetUserContactInfoListByCode?Code={Code}")]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        UserContactInfoList GetUserContactInfoListByCode(string Code);
        [OperationContract]
        [WebGet(UriTemplate = "AddLinkMan?Name={Name}&Phone={Phone}&Email={Email}&OUCODE={OUCODE}")]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        LinkManOperationResult AddLinkMan(string Name, string Phone, string Email, string OUCODE);
        [OperationContract]
        [WebGet(UriTemplate = "UpdateLinkMan?ID={ID}&Name={Name}&Phone={Phone}&Email={Email}&OUCODE={OUCODE}")]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        LinkManOperationResult UpdateLinkMan(string ID, string Name, string Phone, string Email, string OUCODE);
        /// <summary>
        /// The whole list arrives as one query value and is forwarded as a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLinkManInfoByOUCODEList?OUCODEList={OUCODEList}")]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        LinkManInfoList GetLinkManInfoByOUCODEList(string OUCODEList);
        [OperationContract]
        [WebGet(UriTemplate = "DeleteLinkMan?ID={ID}")]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        LinkManOperationResult DeleteLinkMan(string ID);

        /// <summary>
        /// With no UriTemplate, WCF uses the operation name, GetSystemUsers, as the path, and the
        /// operation takes no query arguments.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.LoginIn)]
        SystemUsersResult GetSystemUsers();
    }

	/// <summary>
	/// 安全管理接口声明
	/// </summary>
	public interface ISecurityFactory : IServiceFactory,ICloneable
	{
        /// <summary>
        /// Receives the REST login inputs plus the caller ip and the host's connection string and
        /// database type.
        /// </summary>
        UserObject UserLogin(string username, string password, string ip, string subSystem, string dataType, string ConnectionString, string dbType);
        UserObject UserLoginByUserId(string userid, string ip, string subSystem, string dataType, string ConnectionString, string dbType);
        /// <summary>
        /// Find takes only a connection string, with no database type.
        /// </summary>
        List<UserInfoDf> Find(string Name, string ConnectionString);
        ChangePasswordOperationResult ChangePassword(string LoginName, string OldPassword, string NewPassword, string dbType, string f);
        UserOnLineInfoList GetUserOnLineInfoList(string SearchKey, string ConnectionString);
        CurrentUserInfoResult GetCurrentUserInfo(string LoginName, string ConnectionString, string dbType);
        /// <summary>
        /// The contact and link-man methods take a connection string but no database type.
        /// </summary>
        UserContactInfoList GetUserContactInfoListByCode(string Code, string ConnectionString);
        LinkManOperationResult AddLinkMan(string Name, string Phone, string Email, string OUCODE, string ConnectionString);
        LinkManOperationResult UpdateLinkMan(string ID, string Name, string Phone, string Email, string OUCODE, string ConnectionString);
        LinkManInfoList GetLinkManInfoByOUCODEList(string OUCODEList, string ConnectionString);
        LinkManOperationResult DeleteLinkMan(string ID, string ConnectionString);
        /// <summary>
        /// Backs the REST GetSystemUsers operation under an underscore-prefixed name.
        /// </summary>
        SystemUsersResult _GetSystemUsers(string ConnectionString, string dbType);
    }
}
