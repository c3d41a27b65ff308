/*
 * Exposes project-control operations as a WCF REST service. IProjectComptrollerREST binds each
 * operation to a POST or GET URI template. ProjectComptrollerREST forwards every call, unchanged,
 * to ProjectComptroller in the business layer. Its base, ProjectService, derives service,
 * configuration and plugin paths from the location of the running assembly. It also acts as a WCF
 * service behavior: when its ApplyDispatchBehavior runs, it registers a fault error handler on
 * every channel dispatcher of the host. No state is shared between the operations, so they can run
 * concurrently under ConcurrencyMode.Multiple.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.IO;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using RalveNia.DAL.Model;
using RalveNia.BLL.ProjectComptroller;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectComptroller
{
    /// <summary>
    /// 项目管控-开通城市信息
    /// </summary>
    [DataContract]
    public class doneProject
    {
        /// <summary>
        /// 城市ID
        /// </summary>
        [DataMember(Order = 1)]
        public int id { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        [DataMember(Order = 2)]
        public string username { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        [DataMember(Order = 3)]
        public string password { get; set; }
        /// <summary>
        /// e-mail
        /// </summary>
        [DataMember(Order = 4)]
        public string email { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        [DataMember(Order = 5)]
        public string phone { get; set; }

    }


    /// <summary>
    /// 定义项目管理-项目管控接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IProjectComptrollerREST
    {
        /// <summary>
        /// 创建或者更新项目管控信息(同时添加日志)
        /// </summary>
        /// <param name="pcbi">要创建或更新的项目管控信息</param>
        /// <returns>创建成功返回成功，否则返回失败</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateOrUpdateProjectComptroller")]
        [CityOperationInterceptor(InterceptionType.LowercaseFormat)]
        Rnt CreateOrUpdateProjectComptroller(ProjectComptrollerBaseInfo pcbi);

        /// <summary>
        /// 根据项目ID和合同ID查询项目管控信息
        /// </summary>
        /// <param name="pcp">(项目ID，合同ID)可查询的项目ID和合同ID</param>
        /// <returns>返回查询到的项目管控信息，如果没有则返回null</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "QueryProjectComptroller")]
        [CityOperationInterceptor(InterceptionType.LowercaseFormat)]
        ProjectComptrollerBaseInfo QueryProjectComptroller(ProjectComptrollerParameter pcp);

        /// <summary>
        /// 根据项目ID查询项目管控日志列表
        /// </summary>
        /// <param name="id">项目实例ID</param>
        /// <returns>返回查询到的项目管控日志列表，如果没有则返回null</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectComptrollerLogList?id={id}")]
        [CityOperationInterceptor(InterceptionType.LowercaseFormat)]
        List<ProjectComptrollerLog> GetProjectComptrollerLogList(string id);

        /// <summary>
        /// 根据合同ID或者查询项目状态列表
        /// </summary>
        /// <param name="contractID">合同ID</param>
        /// <returns>返回项目状态列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectStateList?contractID={contractID}")]
        [CityOperationInterceptor(InterceptionType.LowercaseFormat)]
        List<ProjectRelatedState> GetProjectStateList(string contractID);

        /// <summary>
        /// 根据合同ID或者查询合同进行中的项目数量
        /// </summary>
        /// <param name="contractID">合同ID</param>
        /// <returns>返回项目数量</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetContractUndoneProjectNum?contractID={contractID}")]
        [CityOperationInterceptor(InterceptionType.LowercaseFormat)]
        int GetContractUndoneProjectNum(string contractID);
    }



    /// <summary>
    /// 定义服务接口类，提供项目管控的方法
    /// </summary>
    /// <remarks>提供项目管控的方法</remarks>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectComptrollerREST : ProjectService, IProjectComptrollerREST
    {
        /// <summary>
        /// 创建或者更新项目管控信息(通知日志)
        /// </summary>
        /// <param name="pcbi">要创建或更新的项目管控信息</param>
        /// <returns>创建成功返回成功，否则返回失败</returns>
        public Rnt CreateOrUpdateProjectComptroller(ProjectComptrollerBaseInfo pcbi)
        {
            // The posted body goes on exactly as received. This layer adds no checks, so the Rnt
            // result comes straight from the business layer.
            return ProjectComptroller.CreateOrUpdateProjectComptroller(pcbi);
        }
        /// <summary>
        /// 根据项目ID和合同ID查询项目管控信息
        /// </summary>
        /// <param name="pcp">(项目ID，合同ID)可查询的项目ID和合同ID</param>
        /// <returns>返回查询到的项目管控信息，如果没有则返回null</returns>
        public ProjectComptrollerBaseInfo QueryProjectComptroller(ProjectComptrollerParameter pcp)
        {
            // The two keys are unpacked from the posted parameter object before the business call.
            // If the request has no body and pcp is null, this member access throws before the
            // query is reached.
            return ProjectComptroller.QueryProjectComptroller(pcp.ITEMID, pcp.CONTRACTID);
        }

        /// <summary>
        /// 根据项目ID查询项目管控日志列表
        /// </summary>
        /// <param name="id">项目实例ID</param>
        /// <returns>返回查询到的项目管控日志列表，如果没有则返回null</returns>
        public List<ProjectComptrollerLog> GetProjectComptrollerLogList(string id)
        {
            // The id arrives from the query string as text and is passed on without parsing. An
            // absent id reaches the business layer as null or empty rather than being rejected
            // here.
            return ProjectComptroller.GetProjectComptrollerLogList(id);
        }

        /// <summary>
        /// 根据合同ID或者查询项目状态列表
        /// </summary>
        /// <param name="contractID">合同ID</param>
        /// <returns>返回项目状态列表</returns>
        public List<ProjectRelatedState> GetProjectStateList(string contractID)
        {
            // The contract ID from the query string is forwarded as a string. Whatever list, or
            // null, the business layer returns is serialized back unchanged.
            return ProjectComptroller.GetProjectStateList(contractID);
        }

        /// <summary>
        /// 根据合同ID或者查询合同进行中的项目数量
        /// </summary>
        /// <param name="contractID">合同ID</param>
        /// <returns>返回项目数量</returns>
        public int GetContractUndoneProjectNum(string contractID)
        {
            // The count is returned as a bare int in the response body. This layer does not
            // translate a missing or unknown contract into an error.
            return ProjectComptroller.GetContractUndoneProjectNum(contractID);
        }
    }


    /// <summary>
    ///  服务接口类，作为测试和program启用服务时调用所需接口；
    ///  实现IServiceBehavior，定义服务行为，如把自定义错误添加到各个通道中
    /// </summary>
    /// <remarks>
    ///  作为测试和program启用服务时调用所需接口
    ///  实现IServiceBehavior，定义服务行为，如把自定义错误添加到各个通道中
    /// </remarks>
    public class ProjectService : IServiceLawer, IDisposable, IServiceBehavior
    {

        #region IServiceLawer 成员

        #region 获取路径信息

        /// <summary>
        /// 获取本dll全名（全路径+dll名称）
        /// </summary>
        /// <returns>本dll全名（全路径+dll名称）</returns>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        /// <summary>
        /// 获取本dll文件名对应的服务目录
        /// </summary>
        /// <returns>本dll文件名对应的服务目录</returns>
        public string GetServiceDic()
        {
            // Only the file name without extension is used as the key for the per-DLL folders, for
            // example "X" from "C:/svc/X.dll".
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Plain concatenation with no separator added, so the result is only a proper child
            // folder when ServicesPath already ends with a directory separator.
            return EnvironmentTool.ServicesPath + dllName;
        }
        /// <summary>
        /// 获取插件配置文件路径
        /// </summary>
        /// <returns>插件配置文件Assembly.xml的全路径</returns>
        public string GetAssemblyFilePath()
        {
            // With the key "X" this yields the conf-center path followed by
            // "\Assembly\X\Assembly.xml". InstanceSmallProjectBox reads its plugin definition from
            // this path.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" +
                Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        /// <summary>
        /// 获取配置文件夹
        /// </summary>
        /// <returns>配置文件夹路径</returns>
        public string GetConfigDic()
        {
            // Same key as above, but under "\Conf\". The trailing backslash lets callers append a
            // file name directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" +
                Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }
        #endregion

        #region 插件服务

        /// <summary>
        /// 初始化小项目插件
        /// </summary>
        /// <returns>小项目插件</returns>
        protected IProjectFactory InstanceSmallProjectBox()
        {
            // Creates the plugin from the Assembly.xml found via GetAssemblyFilePath, selected by
            // the name "ProjectComptroller". The explicit cast means a returned object that is not
            // an IProjectFactory throws InvalidCastException.
            return (IProjectFactory)AssemblyTool.IPlugInstance<IProjectFactory>(GetAssemblyFilePath(), "ProjectComptroller", "");
        }
        #endregion

        #endregion

        /// <summary>
        /// 添加绑定参数
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">服务宿主</param>
        /// <param name="endpoints">服务终节点集合</param>
        /// <param name="bindingParameters">绑定参数集合</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
                                         Collection<ServiceEndpoint> endpoints,
                                         BindingParameterCollection bindingParameters)
        {

        }

        /// <summary>
        /// 将错误添加到各个对应通道中
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">服务宿主</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is created and shared by all dispatchers, so it serves
            // faults from every endpoint of the host.
            IErrorHandler eh = new FaultErrorHandler();
            // Every dispatcher is cast to ChannelDispatcher. A dispatcher of any other type in the
            // collection would throw InvalidCastException while the host is being configured.
            foreach (ChannelDispatcherBase cdb in serviceHostBase.ChannelDispatchers)
                ((ChannelDispatcher)cdb).ErrorHandlers.Add(eh);
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">服务宿主</param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }

        /// <summary>
        /// Disposal has nothing to release, because the class holds no fields or other resources.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
