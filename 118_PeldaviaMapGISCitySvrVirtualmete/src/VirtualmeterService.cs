/*
 * Resolves the plug-in that handles virtual meter operations and forwards calls to it. File paths
 * are built from the executing assembly's file name, and a lower-cased service name is validated
 * before the "Virtualmeter" entry in that name's Assembly.xml is loaded as an
 * IVirtualmeterFactory, which receives the operation's arguments unchanged. As a WCF service
 * behavior, the class also attaches a FaultErrorHandler to the host's channel dispatchers when the
 * host opens.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Peldavia.MapGISCitySvr;
using System.ServiceModel.Channels;
using System.Collections.ObjectModel;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Virtualmeter
{
    /// <summary>
    /// 虚拟流量表基本操作
    /// </summary>
    public class VirtualmeterService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 得到当前Dll的路径
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        /// <summary>
        /// 得到当前配置文件所在的绝对路径
        /// </summary>
        /// <returns>配置文件所在的绝对路径</returns>
        public string GetServiceDic()
        {
            // For C:/svc/bin/Virtualmeter.dll this gives "Virtualmeter", the same folder name used
            // by GetAssemblyFilePath and GetConfigDic.
            string strDicName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            // Plain concatenation adds no separator, so ServicesPath itself must end with one.
            return EnvironmentTool.ServicesPath + strDicName;
        }
        /// <summary>
        /// Assembly.xml文件的绝对路径
        /// </summary>
        /// <returns>返回绝对路径</returns>
        public string GetAssemblyFilePath()
        {
            // The assembly name sits between the fixed \Assembly\ folder and the Assembly.xml file
            // name.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }
        /// <summary>
        /// 公共设置文件的绝对路径
        /// </summary>
        /// <returns>返回程序集文件所在的文件夹绝对路径</returns>
        public string GetConfigDic()
        {
            // The trailing backslash lets callers append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }

        /// <summary>
        ///  在Assembly.xml配置文件中，查找Virtualmeter的配置项，  
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <returns>服务操作接口</returns>
        protected IVirtualmeterFactory InstanceVirtualmeter(string ServerName)
        {
            // Only this local copy is lower-cased, so validation and plug-in lookup see the same
            // casing however the caller wrote the name.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // The plug-in is not loaded for an invalid name, and the caller receives this
                // message as a fault.
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // The plug-in is resolved again on every call; nothing here caches the instance.
            return AssemblyTool.IPlugInstance<IVirtualmeterFactory>(GetAssemblyFilePath(), "Virtualmeter", ServerName);
        }

        #region 虚拟流量表
        /// <summary>
        /// 对测绘的数据进行操作 
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="type">编辑增删改类型</param>
        /// <param name="geometryType">Geometry的类型</param>
        /// <param name="geometry">要素定位串</param>
        /// <param name="oid">要素ID</param>
        /// <param name="region">用于一个填充点的查询区域内的水表虚拟表</param> 
        /// <param name="inRS">geometry对象的空间参考系信息</param>
        /// <param name="no">编号</param>
        /// <param name="position">水表位置</param>
        /// <param name="user">使用用户单位</param>
        /// <param name="total">总数</param>
        /// <param name="lose">漏损量</param>
        /// <param name="loserate">漏损率</param>
        /// <param name="remark">备注</param>
        /// <param name="watermeters">面点查询的水表虚拟表</param>
        /// <param name="imageDisplay">分号分隔,s-小图标 b-大图标 t-小图标半透明 f-大图标半透明 n-不使用图标。\n
        /// 控制地图的显示方式。默认一对象一图标，若是面状态为不影响服务器的事务性数据库(结果库)</param>
        /// <param name="mapExtent">控制地图显示范围.此属性值会影响地图的大小，从而影响返回结果的时间。空值，完全显示，不能太大不能太小，否则报错！</param>
        /// <param name="tolerance">点的容限值</param>
        /// <returns>包含地图服务操作结果的对象</returns>
        public VirtualmeterResult _VirtualmeterOperator(string mapServerName, string type, string geometryType, string geometry, string oid, string region, int inRS, string no,
                                                        string position, string user, string total, string lose, string loserate, string remark, string watermeters,
                                                        string imageDisplay, string mapExtent, int tolerance)
        {
            // mapServerName is passed on as received, because the lower-casing inside
            // InstanceVirtualmeter does not change this variable; the REST entry point lower-cases
            // it before calling.
            return InstanceVirtualmeter(mapServerName).VirtualmeterOperator(mapServerName, type, geometryType, geometry, oid, region, inRS, no,
                                                                            position, user, total, lose, loserate, remark, watermeters,
                                                                            imageDisplay, mapExtent, tolerance);
        }
        #endregion

        #region VirtualmeterService成员

        /// <summary>
        /// No binding parameters are added.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }


        /// <summary>
        /// WCF calls this while the host opens, before any request is dispatched.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            ////加载服务主机的异常处理
            IErrorHandler handler = new FaultErrorHandler();
            // A single handler instance is shared by every channel dispatcher of the host.
            foreach (ChannelDispatcherBase cdBase in serviceHostBase.ChannelDispatchers)
            {
                ChannelDispatcher cd = cdBase as ChannelDispatcher;
                cd.ErrorHandlers.Add(handler);
            }
        }

        /// <summary>
        /// No checks are made on the service description.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }

        #endregion


        #region IDisposable 成员

        /// <summary>
        /// The class holds nothing to release, so Dispose does nothing.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }


}
