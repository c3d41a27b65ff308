/*
 * Defines the serializable result boxes returned by the paged REST queries, together with the
 * ProjectService base class that the REST service inherits. Each box carries a total count, the
 * current page index and one page of projects, always in that serialized order. ProjectService
 * builds its configuration paths from the file name of the executing assembly, so the service
 * directory, Assembly.xml and the config directory all follow that name. It also serves as a WCF
 * service behavior that attaches a FaultErrorHandler to the host's channel dispatchers.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectConstruction
{
    #region 将SOAP接口修改为REST风格

    /// <summary>
    /// The Order values fix the serialized sequence: total count first, then page index, then the
    /// list.
    /// </summary>
    [DataContract]
    public class LoggedProjectBox
    {
        [DataMember(Order = 1)]
        public int LoggedProjectBoxTotalNum { get; set; }

        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [DataMember(Order = 3)]
        public List<RalveNia.DAL.Model.LoggedProject> LoggedProjects { get; set; }

        public LoggedProjectBox()
        {
            // A new box holds an empty list, so a box whose list is never assigned serializes with
            // an empty array instead of null.
            LoggedProjects = new List<RalveNia.DAL.Model.LoggedProject>();
        }

    }

    [DataContract]
    public class PatrolledProjectBox
    {
        [DataMember(Order = 1)]
        public int PatrolledProjectBoxTotalNum { get; set; }

        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [DataMember(Order = 3)]
        public List<RalveNia.DAL.Model.PatrolledProject> PatrolledProjects { get; set; }

        public PatrolledProjectBox()
        {
            // Same empty-list default as the other boxes.
            PatrolledProjects = new List<RalveNia.DAL.Model.PatrolledProject>();
        }

    }

    [DataContract]
    public class SupervisedProjectBox
    {
        [DataMember(Order = 1)]
        public int SupervisedProjectBoxTotalNum { get; set; }

        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [DataMember(Order = 3)]
        public List<RalveNia.DAL.Model.SupervisedProject> SupervisedProjects { get; set; }

        public SupervisedProjectBox()
        {
            SupervisedProjects = new List<RalveNia.DAL.Model.SupervisedProject>();
        }

    }

    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            // The defaults describe a failed result with an empty message until a caller sets
            // them.
            success = false;
            msg = "";
        }

        [DataMember(Order = 1)]
        public bool success { get; set; }

        [DataMember(Order = 2)]
        public string msg { get; set; }
    }
    #endregion

    /// <summary>
    /// 2.0类，Mis服务的供外部使用的服务信息提取类，此类型需要继承自IServiceLawer。
    /// </summary>
    public class ProjectService : IServiceLawer, System.IDisposable, System.ServiceModel.Description.IServiceBehavior
    {

        /// <summary>
        /// 获取本程序集绝对地址，包含文件名
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        /// <summary>
        /// 获取Rest服务接口目录,如果是Soap服务接口则返回svc文件目录
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            // For Name.dll the name is Name, which is appended directly to ServicesPath with no
            // separator added here.
            string file = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + file;
        }

        /// <summary>
        /// 获取Assembly.xml全路径
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // For Name.dll this yields ConfCenterCityInterface followed by
            // \Assembly\Name\Assembly.xml.
            return EnvironmentTool.ConfCenterCityInterface + "\\" + "Assembly" + "\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        /// <summary>
        /// 获取配置文件目录
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // Builds the same name-based folder under Conf and ends it with a backslash, so file
            // names can be appended directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\" + "Conf" + "\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }

        /// <summary>
        /// 动态实例化Assembly.xml中的业务处理插件对象
        /// </summary>
        /// <returns></returns>
        protected IProjectFactory InstanceSmallProjectBox()
        {
            // Loads the IProjectFactory plugin described in this service's Assembly.xml, passing
            // the key "Project" and an empty string to AssemblyTool.
            return AssemblyTool.IPlugInstance<IProjectFactory>(GetAssemblyFilePath(), "Project", "");
        }




        #region IServiceBehavior 成员

        public void AddBindingParameters(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {

        }

        public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            // One handler instance is created and added to every channel dispatcher of the host,
            // so faults from any endpoint pass through the same FaultErrorHandler.
            System.ServiceModel.Dispatcher.IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (System.ServiceModel.Dispatcher.ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                System.ServiceModel.Dispatcher.ChannelDispatcher channelDispatcher = channelDispatcherBase as System.ServiceModel.Dispatcher.ChannelDispatcher;
                channelDispatcher.ErrorHandlers.Add(errorHandler);
            }
        }

        public void Validate(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {

        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {

        }

        #endregion
    }

}
