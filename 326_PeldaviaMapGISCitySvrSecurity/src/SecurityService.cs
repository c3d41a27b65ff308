/*
 * Hosts the security module's operations. Each underscore-prefixed public method resolves
 * connection settings, asks AssemblyTool.IPlugInstance for an ISecurityFactory using the module's
 * Assembly.xml, and forwards its arguments to the matching factory call. Most methods read
 * ConnectionString and DataServerType from appSettings, while the contact and link-man methods
 * read ConnectionString from DataSource.xml in the module's Conf folder through GetInfoItem. Both
 * file paths are built from the running assembly's file name, so renaming the DLL changes which
 * folders are read. A new factory is requested on every call, and as an IServiceBehavior the class
 * also attaches FaultErrorHandler to every channel dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.Collections.ObjectModel;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.Security
{

    public class SecurityService : IServiceLawer, IDisposable, IServiceBehavior
    {
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        public string GetServiceDic()
        {
            // For C:/svc/Sec.dll this gives Sec, which names the module's folder under
            // ServicesPath.
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + dllName;
        }
        public string GetAssemblyFilePath()
        {
            // Yields ConfCenterCityInterface followed by Assembly\Sec\Assembly.xml, the catalog
            // path that both InstanceSecurity overloads pass to IPlugInstance.
            return EnvironmentTool.ConfCenterCityInterface + @"Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\" + @"Assembly.xml";
        }
        public string GetConfigDic()
        {
            // GetInfoItem appends a file name directly to this folder, so the trailing backslash
            // is required.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }
        protected ISecurityFactory InstanceSecurity()
        {
            // Requests the Security entry with an empty server name. Every operation uses this
            // default except the PELRAVO branch of _UserLogin.
            return AssemblyTool.IPlugInstance<ISecurityFactory>(GetAssemblyFilePath(), "Security", "");
        }

        protected ISecurityFactory InstanceSecurity(string AssemblyObj, string ServerName)
        {
            // Lets the caller pick a different entry and server name from the same Assembly.xml.
            return AssemblyTool.IPlugInstance<ISecurityFactory>(GetAssemblyFilePath(), AssemblyObj, ServerName);
        }

        #region IServiceBehavior Members

        /// <summary>
        /// 服务运行时参数绑定
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        /// <param name="endpoints"></param>
        /// <param name="bindingParameters"></param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }
        /// <summary>
        /// 添加错误处理方法
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all dispatchers.
            IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase cdb in serviceHostBase.ChannelDispatchers)
            {
                // The cast throws InvalidCastException if the host holds a dispatcher of some
                // other ChannelDispatcherBase type.
                ChannelDispatcher cd = (ChannelDispatcher)cdb;
                cd.ErrorHandlers.Add(errorHandler);
            }

        }
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void Dispose()
        {

        }
        #endregion
        /// <summary>
        /// 用户登陆
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public UserObject _UserLogin(string username, string password, string ip, string subSystem, string dataType)
        {
            // A missing appSettings key yields null, which is passed on to the factory unchanged.
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            // The default factory is created first so that it stays in use if the project lookup
            // below fails.
            ISecurityFactory sf = InstanceSecurity();
            //标识程序，如果是指定项目就启用该项目自定义的安全类实现
            try
            {
                // Any exception thrown while reading this setting or creating the project factory
                // is swallowed by the empty catch, leaving sf as the default factory.
                string sCurrentProject = System.Configuration.ConfigurationManager.AppSettings["CurrentProject"];
                // This is an exact, case-sensitive match; any other value, or a missing key, keeps
                // the default factory.
                if (sCurrentProject == "PELRAVO")
                {
                    sf = InstanceSecurity("Security", "pelravo");
                }
            }
            catch
            {
            }
            // ip, subSystem and dataType come from the caller, while the connection details come
            // from appSettings.
            return sf.UserLogin(username, password, ip, subSystem, dataType, connectionString, dbType);
        }

        /// <summary>
        /// 按用户ID登陆
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public UserObject _UserLoginByUserId(string userid, string ip, string subSystem, string dataType)
        {
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            // Unlike _UserLogin, this path has no project-specific branch and always uses the
            // default Security entry.
            return InstanceSecurity().UserLoginByUserId(userid, ip, subSystem, dataType, connectionString, dbType);
        }
        /// <summary>
        /// 查询单位/用户
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public List<UserInfoDf> _Find(string Name)
        {
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];

            // Only the connection string is passed on; DataServerType is not read here.
            return InstanceSecurity().Find(Name, connectionString);
        }

        /// <summary>
        /// 获取用户通讯录列表（根据部门编码Code）
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public UserContactInfoList _GetUserContactInfoListByCode(string Code)
        {
            // The connection string comes from DataSource.xml rather than appSettings, as it does
            // in the link-man methods below. It is read before the factory is created, so a
            // missing file throws before any plug-in is loaded.
            string connectionString = this.GetInfoItem("DataSource.xml", "ConnectionString");

            return InstanceSecurity().GetUserContactInfoListByCode(Code, connectionString);
        }

        /// <summary>
        /// 获取用户在线信息列表
        /// </summary>
        /// <param name="SearchKey"></param>
        /// <returns></returns>
        public UserOnLineInfoList _GetUserOnLineInfoList(string SearchKey)
        {
            ISecurityFactory sf = InstanceSecurity();
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];

            return sf.GetUserOnLineInfoList(SearchKey, connectionString);
        }

        /// <summary>
        /// 获得用户信息
        /// </summary>
        /// <param name="LoginName">登录名称</param>
        /// <returns></returns>
        public CurrentUserInfoResult _GetCurrentUserInfo(string LoginName)
        {
            ISecurityFactory sf = InstanceSecurity();
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];

            // Both the connection string and the database type are forwarded.
            return sf.GetCurrentUserInfo(LoginName, connectionString, dbType);
        }

        /// <summary>
        /// 添加联系人
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Phone"></param>
        /// <param name="Email"></param>
        /// <param name="OUCODE"></param>
        /// <returns></returns>
        public LinkManOperationResult _AddLinkMan(string Name, string Phone, string Email, string OUCODE)
        {
            string connectionString = this.GetInfoItem("DataSource.xml", "ConnectionString");
            
            // Add, update and delete each re-read DataSource.xml and create a fresh factory on
            // every call.
            return InstanceSecurity().AddLinkMan(Name, Phone, Email, OUCODE, connectionString);
        }

        /// <summary>
        /// 编辑联系人
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Name"></param>
        /// <param name="Phone"></param>
        /// <param name="Email"></param>
        /// <param name="OUCODE"></param>
        /// <returns></returns>
        public LinkManOperationResult _UpdateLinkMan(string ID, string Name, string Phone, string Email, string OUCODE)
        {
            string connectionString = this.GetInfoItem("DataSource.xml", "ConnectionString");

            return InstanceSecurity().UpdateLinkMan(ID, Name, Phone, Email, OUCODE, connectionString);
        }

        /// <summary>
        /// 根据部门编码列表，获取该部门编码下的所有联系人
        /// </summary>
        /// <param name="OUCODEList"></param>
        /// <returns></returns>
        public LinkManInfoList _GetLinkManInfoByOUCODEList(string OUCODEList)
        {
            string connectionString = this.GetInfoItem("DataSource.xml", "ConnectionString");

            // The list is forwarded unsplit.
            return InstanceSecurity().GetLinkManInfoByOUCODEList(OUCODEList, connectionString);
        }

        /// <summary>
        /// 删除联系人
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public LinkManOperationResult _DeleteLinkMan(string ID)
        {
            string connectionString = this.GetInfoItem("DataSource.xml", "ConnectionString");
            
            return InstanceSecurity().DeleteLinkMan(ID, connectionString);
        }

        /// <summary>
        /// 用户修改密码
        /// </summary>
        /// <param name="LoginName"></param>
        /// <param name="OldPassword"></param>
        /// <param name="NewPassword"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public ChangePasswordOperationResult _ChangePassword(string LoginName, string OldPassword, string NewPassword, string f)
        {
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];

            return InstanceSecurity().ChangePassword(LoginName, OldPassword, NewPassword, connectionString, dbType);
        }

        /// <summary>
        /// 获取所有系统用户登录名称列表
        /// </summary>
        /// <returns></returns>
        public SystemUsersResult _GetSystemUsers()
        {
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];

            // Forwards to the factory's underscore-named _GetSystemUsers.
            return InstanceSecurity()._GetSystemUsers(connectionString, dbType);
        }

        /// <summary>
        /// Returns the text of the element named key inside DataSource.xml-style file configName in
        /// GetConfigDic. A null or empty argument returns an empty string without touching the
        /// disk.
        /// </summary>
        public string GetInfoItem(string configName, string key)
        {
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
                return string.Empty;

            // Load throws if the file is missing or is not well-formed XML, and nothing here
            // catches it.
            XDocument docu = XDocument.Load(GetConfigDic() + configName);
            string value = "";
            // Only the first DataSource child of the root is examined, because the outer break
            // leaves after one pass. Within it, the first child whose name equals key wins: for
            // <DataSource><ConnectionString>a</ConnectionString></DataSource> with key
            // ConnectionString, the result is a.
            foreach (XElement item1 in docu.Root.Elements("DataSource"))
            {
                foreach (XElement item2 in item1.Elements())
                {
                    // Comparing LocalName ignores any XML namespace and is case-sensitive.
                    if (item2.Name.LocalName == key)
                    {
                        value = item2.Value;
                        break;
                    }
                }
                break;
            }
            // Returns an empty string when there is no DataSource element, when no child matches,
            // or when the matching element has no text.
            return value;
        }
    }
}
