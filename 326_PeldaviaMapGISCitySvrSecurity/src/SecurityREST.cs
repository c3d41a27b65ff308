/*
 * Exposes the security operations as a WCF REST service, and each method hands its arguments
 * straight to the matching underscore method inherited from SecurityService. The two login methods
 * first read the caller's address from the current operation context and pass it along.
 * ConcurrencyMode.Multiple lets one service instance handle several calls at the same time, so any
 * state the base class keeps is shared between concurrent requests.
 * AspNetCompatibilityRequirements Allowed means the service runs whether or not ASP.NET
 * compatibility mode is turned on.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Security;
using Peldavia.MapGISCitySvr.Lawer.Base.Data;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer.Service.Common;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
namespace Peldavia.MapGISCitySvr.Security
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SecurityREST : SecurityService, ISecurityREST
    {
        public UserObject UserLogin(string username, string password,string subSystem,string dataType)
        {
            // RemoteEndpointMessageProperty reports the client address as seen by this endpoint;
            // behind a proxy, that is the proxy's address.
            RemoteEndpointMessageProperty property = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            // The password is passed along unchanged, with the client address placed between the
            // credentials and subSystem.
            return _UserLogin(username, password,property.Address,subSystem,dataType);
        }


        public List<UserInfoDf> Find(string Name)
        {
            return _Find(Name);
        }

        /// <summary>
        /// Logs in by user id alone, with no password, using the same address lookup as UserLogin.
        /// </summary>
        public UserObject UserLoginByUserId(string userid, string subSystem, string dataType)
        {
            RemoteEndpointMessageProperty property = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            return _UserLoginByUserId(userid, property.Address, subSystem, dataType);
        }

        public UserContactInfoList GetUserContactInfoListByCode(string Code)
        {
            return _GetUserContactInfoListByCode(Code);
        }

        public UserOnLineInfoList GetUserOnLineInfoList(string SearchKey)
        {
            return _GetUserOnLineInfoList(SearchKey);
        }

        public CurrentUserInfoResult GetCurrentUserInfo(string LoginName)
        {
            return _GetCurrentUserInfo(LoginName);
        }

        public LinkManOperationResult AddLinkMan(string Name, string Phone, string Email, string OUCODE)
        {
            return _AddLinkMan(Name, Phone, Email, OUCODE);
        }

        public LinkManOperationResult UpdateLinkMan(string ID, string Name, string Phone, string Email, string OUCODE)
        {
            return _UpdateLinkMan(ID, Name, Phone, Email, OUCODE);
        }

        /// <summary>
        /// OUCODEList arrives as one string, and any splitting into codes is left to the base
        /// method.
        /// </summary>
        public LinkManInfoList GetLinkManInfoByOUCODEList(string OUCODEList)
        {
            return _GetLinkManInfoByOUCODEList(OUCODEList);
        }

        public LinkManOperationResult DeleteLinkMan(string ID)
        {
            return _DeleteLinkMan(ID);
        }

        /// <summary>
        /// All four arguments, including f, are passed through unchanged.
        /// </summary>
        public ChangePasswordOperationResult ChangePassword(string LoginName, string OldPassword, string NewPassword, string f)
        {
            return _ChangePassword(LoginName, OldPassword, NewPassword, f);
        }

        /// <summary>
        /// Takes no arguments and returns whatever the base method builds.
        /// </summary>
        public SystemUsersResult GetSystemUsers()
        {
            return _GetSystemUsers();
        }
    }
}
