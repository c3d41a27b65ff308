/*
 * Serves as the base class of the REST endpoint. It resolves an IInfoExchangeFactory plugin by
 * server name from an assembly registry file in the configuration center and forwards each request
 * to it. For the drawing calls it also adds the database settings read from appSettings. As a WCF
 * service behavior, it installs a FaultErrorHandler on every channel dispatcher. The folder and
 * file helpers all derive their names from this assembly's file name without its extension.
 */
using System;
using System.Collections.ObjectModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Configuration;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    public class InfoExchangeService : IServiceLawer, IDisposable, IServiceBehavior
    {

        /// <summary>
        /// 获得当前DLL的全文件名
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            string dllFullName = Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
            return dllFullName;
        }

        /// <summary>
        /// 获得服务文件夹
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            string dllShortName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + dllShortName;
        }

        /// <summary>
        /// 获得程序集配置文件的路径
        /// </summary>
        /// <returns>没有后斜杠</returns>
        public string GetAssemblyFilePath()
        {
            // For X.dll this gives <conf center>\Assembly\X\Assembly.xml, the registry file passed
            // to AssemblyTool.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        /// <summary>
        /// 获得配置文件的路径
        /// </summary>
        /// <returns>有结尾的工作文件夹</returns>
        public string GetConfigDic()
        {
            // Uses the same naming for the configuration folder and ends with a backslash, so file
            // names can be appended directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }

        /// <summary>
        /// 实例化信息交换服务
        /// </summary>
        /// <param name="ServerName">指定的服务名称</param>
        /// <returns>信息交换服务接口</returns>
        protected IInfoExchangeFactory Instanceinfoexchange(string ServerName)
        {
            // Lowercasing here keeps lookups case-insensitive even for callers that did not
            // lowercase. An unknown name becomes a FaultException before the plugin is requested.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // Nothing is cached here; the plugin is requested again on every call.
            return AssemblyTool.IPlugInstance<IInfoExchangeFactory>(GetAssemblyFilePath(), "InfoExchange", ServerName);
        }
        /// <summary>
        /// 实例化信息交换服务
        /// </summary>
        /// <returns>信息交换服务接口</returns>
        protected IInfoExchangeFactory Instanceinfoexchange2()
        {
            // Requests the plugin with an empty server name and performs no name validation.
            return AssemblyTool.IPlugInstance<IInfoExchangeFactory>(GetAssemblyFilePath(), "InfoExchange", ""); 

        }

        public InfoExchangeResult _Infoexchange(InfoExchangeinfo info)
        {

            return Instanceinfoexchange(info.ServerName).Infoexchange(info);
        }

        public ProjectManagerResult _ProjectManager(ProjectManagerInfo info)
        {
            return Instanceinfoexchange(info.serverName).ProjectManager(info);
        }

        public InsertDynamicDrawPainting _InsertDynamicPainting(string ServerName, string name, string graphics, string userID)
        {
            // Both settings are read on every call. A missing key yields null, which is handed to
            // the plugin unchanged.
            string ConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = ConfigurationManager.AppSettings["DataServerType"];
            return Instanceinfoexchange(ServerName.ToLower()).InsertDynamicPainting(ConnectionString, dbType, name, graphics, userID);
        }

        public GetDynamicDrawPaintings _GetDynamicPaintings(string ServerName, string userID)
        {
            string ConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = ConfigurationManager.AppSettings["DataServerType"];
            return Instanceinfoexchange(ServerName.ToLower()).GetDynamicPaintings(ConnectionString, dbType, userID);
        }

        public DeleteDynamicDrawPainting _DeleteDynamicPainting(string ServerName, string ids)
        {
            string ConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string dbType = ConfigurationManager.AppSettings["DataServerType"];
            return Instanceinfoexchange(ServerName.ToLower()).DeleteDynamicPainting(ConnectionString, dbType, ids);
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// 设定自定义错误处理方法
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by all channel dispatchers of the host.
            IErrorHandler iMy = new FaultErrorHandler();
            foreach (ChannelDispatcher cd in serviceHostBase.ChannelDispatchers)
            {
                cd.ErrorHandlers.Add(iMy);
            }
        }

        /// <summary>
        /// 验证服务器端WCF服务要求的配置是否正确
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// The class holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
