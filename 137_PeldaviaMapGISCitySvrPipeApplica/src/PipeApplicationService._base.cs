/*
 * Sits behind the REST service: it turns each request into a call on an IPipeApplicationFactory
 * loaded from configuration, and it attaches an error handler to the WCF host. File paths are
 * derived from the name of the executing assembly. GetDllFullName strips the file-URI prefix, and
 * the name without its extension locates an Assembly.xml, which InstancePipeApplication hands to
 * AssemblyTool with the key "PipeApplication". Each underscore method reads the ConnectionString
 * app setting, obtains the factory and forwards that connection string followed by its own
 * arguments. No state is kept between calls.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Configuration;
namespace Peldavia.MapGISCitySvr.PipeApplication
{
    /// <summary>
    /// The service type derives from this class, which implements IServiceBehavior, so WCF includes
    /// it in the service description and calls ApplyDispatchBehavior while opening the host. The
    /// IDisposable contract is met by an empty Dispose.
    /// </summary>
    public class PipeApplicationService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region 基础方法
        /// <summary>
        /// 从反射里获取动态链接库全路径文件名
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            var dllFullPath = Assembly.GetExecutingAssembly().CodeBase;//返回已经执行的程序集的路径。
            // Removing the prefix turns the example into "C:/svc/Foo.dll", which still uses
            // forward slashes.
            return dllFullPath.Replace("file:///", "");//将file:///去掉
        }
        /// <summary>
        /// 获取服务目录
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            // GetFileNameWithoutExtension also accepts forward slashes, so "C:/svc/Foo.dll" yields
            // "Foo".
            var serviceName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // This is plain concatenation, so any separator between ServicesPath and the service
            // name must already end ServicesPath.
            return EnvironmentTool.ServicesPath + serviceName;
        }
        /// <summary>
        /// 获取Assembly.xml文件路径
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            var serviceName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // For service name Foo the result is ConfCenterCityInterface followed by
            // "Assembly\Foo\Assembly.xml". This file is what InstancePipeApplication passes to
            // AssemblyTool.
            return EnvironmentTool.ConfCenterCityInterface + @"Assembly\" + serviceName + @"\Assembly.xml";
        }
        /// <summary>
        /// 获取配置文件目录
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            var serviceName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // The result ends in a backslash, e.g. "...\Conf\Foo\", so a file name can be appended
            // directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + serviceName + @"\";
        }
        /// <summary>
        /// 使用聚合工厂根据Assembly的配置信息，得到接口实现类实例
        /// </summary>
        /// <returns></returns>
        protected IPipeApplicationFactory InstancePipeApplication()
        {
            // Every underscore method except none calls this afresh, so the factory is looked up
            // again on each request rather than stored in a field.
            return AssemblyTool.IPlugInstance<IPipeApplicationFactory>(GetAssemblyFilePath(), "PipeApplication", "");
        }
        #endregion
        #region 类实现
        /// <summary>
        /// No binding parameters are added.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One FaultErrorHandler instance is shared by every channel dispatcher and serves
            // concurrent requests on all endpoints.
            IErrorHandler faultErrorHandler = new FaultErrorHandler();

            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                // It is added to each dispatcher's handler list. Exceptions thrown by the
                // operations therefore reach it, for example a missing form field in the POST
                // methods.
                channelDispatcher.ErrorHandlers.Add(faultErrorHandler);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void Dispose()
        {
        }
        /// <summary>
        /// 查询查询水情信息
        /// </summary>
        /// <param name="IDList">水情ID</param>
        /// <param name="StartSTime">创建开始时间</param>
        /// <param name="StartETime">创建结束时间</param>
        /// <param name="EndSTime">结束开始时间</param>
        /// <param name="EndETime">结束结束时间</param>
        /// <param name="IsOnlyCur">是否仅返回当前正在进行中的</param>
        /// <returns></returns>
        public GetWaterInfoResult _GetWaterInfo(string IDList, string StartSTime, string StartETime, string EndSTime, string EndETime, Boolean IsOnlyCur) {
            //参数1、参数2用于获取连接字符串
            string sServerConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string sDataServerType = ConfigurationManager.AppSettings["DataServerType"];
            // The connection string is read from appSettings on every call. A missing key gives
            // null, which is passed to the factory as is.
            var instance = InstancePipeApplication();
            // The connection string goes first, and the six query arguments follow unchanged.
            return instance.GetWaterInfo(sServerConnectionString, IDList, StartSTime, StartETime, EndSTime, EndETime, IsOnlyCur);
        }
        /// <summary>
        /// 上报水情
        /// </summary>
        /// <param name="SubmiterID">上报人ID</param>
        /// <param name="PlanSTime">计划开始时间</param>
        /// <param name="EndTime">计划结束时间</param>
        /// <param name="Comments">备注</param>
        /// <param name="Maintainer">权力人</param>
        /// <param name="AreaName">区域名称</param>
        /// <param name="AreaRange">区域范围</param>
        /// <param name="AreaType">区域类型</param>
        /// <returns></returns>
        public InsertWaterInfoResult _InsertWaterInfo(string SubmiterID, string PlanSTime, string EndTime, string Comments, string Maintainer, string AreaName, string AreaRange, string AreaType) {
            //参数1、参数2用于获取连接字符串
            string sServerConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string sDataServerType = ConfigurationManager.AppSettings["DataServerType"];
            var instance = InstancePipeApplication();
            // Maintainer fills the factory parameter named Maintainerer, and EndTime fills
            // EndTime.
            return instance.InsertWaterInfo(sServerConnectionString, SubmiterID, PlanSTime, EndTime, Comments, Maintainer, AreaName,AreaRange,AreaType);
        }
        /// <summary>
        /// 修改水情信息
        /// </summary>
        /// <param name="SubmiterID"></param>
        /// <param name="PlanSTime"></param>
        /// <param name="PlanETime"></param>
        /// <param name="Comments"></param>
        /// <param name="Maintainer"></param>
        /// <param name="AreaName"></param>
        /// <param name="AreaRange"></param>
        /// <param name="AreaType"></param>
        /// <param name="SubmitTime"></param>
        /// <param name="STime"></param>
        /// <param name="ETime"></param>
        /// <param name="ID"></param>
        /// <param name="AreaID"></param>
        /// <returns></returns>
        public UpdateWaterInfoResult _UpdateWaterInfo(string SubmiterID, string PlanSTime, string PlanETime, string Comments, string Maintainer, string AreaName, string AreaRange, string AreaType,string SubmitTime,string STime,string ETime,string ID,string AreaID) {
            //参数1、参数2用于获取连接字符串
            string sServerConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string sDataServerType = ConfigurationManager.AppSettings["DataServerType"];
            var instance = InstancePipeApplication();
            // Positions line up with IPipeApplicationFactory.UpdateWaterInfo, where the value
            // passed as STime fills the parameter named TimeLength.
            return instance.UpdateWaterInfo(sServerConnectionString, SubmiterID, PlanSTime, PlanETime, Comments, Maintainer, AreaName, AreaRange, AreaType,SubmitTime,STime,ETime,ID,AreaID);
        }
        /// <summary>
        /// 删除水情信息
        /// </summary>
        /// <param name="IDList"></param>
        /// <returns></returns>
        public Rnt _DeleteWaterInfo(string IDList) {
            //参数1、参数2用于获取连接字符串
            string sServerConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string sDataServerType = ConfigurationManager.AppSettings["DataServerType"];
            var instance = InstancePipeApplication();
            // IDList goes through as a single string, together with the connection string.
            return instance.DeleteWaterInfo(sServerConnectionString, IDList);
        }
        /// <summary>
        /// 查询用户信息
        /// </summary>
        /// <param name="IDList"></param>
        /// <param name="LoginName"></param>
        /// <returns></returns>
        public GetUsersResult _GetUsersInfo(string IDList, string LoginName = "") {
            //参数1、参数2用于获取连接字符串
            string sServerConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string sDataServerType = ConfigurationManager.AppSettings["DataServerType"];
            var instance = InstancePipeApplication();
            // LoginName reaches the factory as "" only for direct callers, and from the REST path
            // it may be null.
            return instance.GetUsersInfo(sServerConnectionString, IDList, LoginName);
        }
        /// <summary>
        /// 测试导出表单数据格式
        /// </summary>
        /// <param name="id">序列化里用不到的随便一个字符串</param>
        /// <returns></returns>
        public DataTable _GetExportForm(string id)
        {
            // Unlike the other methods, this reads no connection string and forwards only id.
            var instance = InstancePipeApplication();
            return instance.GetExportForm(id);
        }
        /// <summary>
        /// 导出水情信息
        /// </summary>
        /// <param name="STime"></param>
        /// <param name="ETime"></param>
        /// <param name="IsOnlyCur"></param>
        /// <returns></returns>
        public string _ExportWaterInfo(string STime, string ETime, Boolean IsOnlyCur) {
            //参数1、参数2用于获取连接字符串
            string sServerConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string sDataServerType = ConfigurationManager.AppSettings["DataServerType"];
            var instance = InstancePipeApplication();
            // STime, ETime and IsOnlyCur follow the connection string in the factory's order.
            return instance.ExportWaterInfo(sServerConnectionString,STime,ETime,IsOnlyCur);
        }
        #endregion
    }
}
