/*
 * Locates this assembly's configuration files from its own DLL name and obtains the IConfFactory
 * that answers configuration requests. The path helpers all start from GetDllFullName, cut the
 * file name down to its base name and join it onto EnvironmentTool roots. InstanceConf then hands
 * the Assembly.xml path to AssemblyTool.IPlugInstance, either with a validated lowercase server
 * name or with an empty one. The underscore methods are the entry points ConfREST calls. As an
 * IServiceBehavior it attaches a FaultErrorHandler to every channel dispatcher of the host.
 */
using System;

using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.IO;
using System.Reflection;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Collections.ObjectModel;

using Peldavia.MapGISCitySvr;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Conf
{
    /// <summary>
    /// 服务类，中间件通过此类获取程序集信息，此类为服务进程加载类
    /// </summary>
    public class ConfService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 获取当前执行的DLL全名
        /// </summary>
        /// <returns>字符串</returns>
        public string GetDllFullName()
        {
            string path = Assembly.GetExecutingAssembly().CodeBase;
            return path.Replace("file:///", "");
        }
        /// <summary>
        /// 获取当前执行的DLL所在目录的上一级目录全名
        /// </summary>
        /// <returns>字符串</returns>
        public string GetServiceDic()
        {
            // Only the last extension is removed: Peldavia.MapGISCitySvr.Conf.dll becomes
            // Peldavia.MapGISCitySvr.Conf.
            string dllName = Path.GetFileNameWithoutExtension(this.GetDllFullName());
            // No separator is inserted, so ServicesPath must already end with one for the result
            // to name a subfolder.
            return EnvironmentTool.ServicesPath + dllName;
        }
        /// <summary>
        /// 获取当前配置文件的位置
        /// </summary>
        /// <returns>字符串</returns>
        public string GetAssemblyFilePath()
        {
            string dllName = Path.GetFileNameWithoutExtension(this.GetDllFullName());
            // For the DLL above this yields ConfCenterCityInterface followed by
            // \Assembly\Peldavia.MapGISCitySvr.Conf\Assembly.xml, the file both InstanceConf
            // overloads pass on.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + dllName + @"\Assembly.xml";
        }
        /// <summary>
        /// 获取此DLL的配置文件的文件夹位置
        /// </summary>
        /// <returns>字符串</returns>
        public string GetConfigDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(this.GetDllFullName());
            // The result ends with a backslash, so a file name can be appended directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf" + @"\" + dllName + @"\";
        }
        
        /// <summary>
        /// 按服务名实例化配置工厂
        /// </summary>
        /// <returns>配置工厂</returns>
        protected IConfFactory InstanceConf(string ServerName)
        {
            //保存小写ServerName
            ServerName = ServerName.ToLower();
            //判断服务名是否有效
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // An unknown name reaches the client as a FaultException carrying the lowered
                // name. A null name never gets this far because ToLower throws first.
                throw new FaultException("服务名" + ServerName + "无效");
            }

            // A factory is requested on every call; nothing is cached in this class.
            return AssemblyTool.IPlugInstance<IConfFactory>(GetAssemblyFilePath(), "Conf", ServerName);
        }
        /// <summary>
        /// 实例化配置工厂
        /// </summary>
        /// <returns>配置工厂</returns>
        protected IConfFactory InstanceConf()
        {
            // Used by the ID-based lookups: the empty key stands in place of a server name, and
            // the SvrTool check is skipped.
            return AssemblyTool.IPlugInstance<IConfFactory>(GetAssemblyFilePath(), "Conf", "");
        }
        /// <summary>
        /// 调用文件配置的方式获得标准搜索界面应该构建的结果
        /// </summary>
        /// <param name="infor">ConfInfor缓冲区</param>
        /// <returns>返回搜索配置类</returns>
        public ReturnConfOfWaterOrTip _ConfOfWaterOrTip(ConfInforOfWaterOrTip infor)
        {
            // InstanceConf lowers and validates infor.ServerName. If the ConfInforOfWaterOrTip
            // constructor left it null because the input was empty, ToLower throws before any
            // factory is requested.
            return InstanceConf(infor.ServerName).ConfOfWaterOrTip(infor);
        }

        //获取专题图层配置文件年份、季度、天数真实日期值
        public Conf_MapLayer _GetMapLayer(string ID)
        {
            // There is no try/catch here, so exceptions from the factory pass to the WCF
            // dispatcher and its registered error handlers.
            return InstanceConf().GetMapLayer(ID);
        }
        //获取转换矢量的参数配置
        public Conf_Transparams _GetTransparams(string ID)
        {
            return InstanceConf().GetTransparams(ID);
        }


        #region IServiceBehavior 成员
        /// <summary>
        /// 服务描述
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">ServiceHost</param>
        /// <param name="endpoints">服务终结点集合</param>
        /// <param name="bindingParameters">传递给绑定元素的自定义对象集合</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
            //nothing
        }
        /// <summary>
        /// 行为修改描述
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">ServiceHost</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            //错误捕获
            IErrorHandler handler = new FaultErrorHandler();
            // A single handler instance is added to every dispatcher, so any state it kept would
            // be shared across all of them.
            foreach (ChannelDispatcherBase item in serviceHostBase.ChannelDispatchers)
            {
                // The cast expects each entry to be a ChannelDispatcher; any other
                // ChannelDispatcherBase subtype would throw InvalidCastException.
                ChannelDispatcher cd = (ChannelDispatcher)item;
                cd.ErrorHandlers.Add(handler);
            }
        }

        /// <summary>
        /// 服务验证
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">ServiceHost</param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            //nothing
        }

        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 释放资源方法
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        
    }
}
