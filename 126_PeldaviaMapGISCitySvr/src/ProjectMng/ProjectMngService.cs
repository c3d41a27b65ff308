/*
 * Serves as the WCF base for project-management operations. Each public _ method reads the
 * connection string from appSettings, loads an IProjectMngFactory implementation through a plug-in
 * manifest, and forwards the call with the connection string as the first argument. The manifest
 * path comes from the executing assembly's CodeBase, so renaming the DLL changes which manifest
 * and which config folder are used. As an IServiceBehavior it also attaches a fault error handler
 * to every channel dispatcher of the host when WCF applies it.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Configuration;

namespace Peldavia.MapGISCitySvr.ProjectMng
{
    /// <summary>
    /// Holds no fields, so an instance keeps no state between calls. ProjectMngREST derives from it
    /// to add the HTTP contract and reuses the _ methods.
    /// </summary>
    public class ProjectMngService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region 实例化
        /// <summary>
        /// 获取@ServicesName.dll的完整路径（xxx/bin/xxx.dll）
        /// </summary>
        /// <returns>调用地址</returns>
        public string GetDllFullName()
        {
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            return codeBase.Replace("file:///", "");

        }
        /// <summary>
        /// 获取@ServicesPath\ServicesName
        /// User\Peldavia\ProjectMng\
        /// </summary>
        /// <returns>返回根地址</returns>
        public string GetServiceDic()
        {
            string ServiceName = Path.GetFileNameWithoutExtension(this.GetDllFullName());
            // This is plain concatenation, so ServicesPath has to end with a separator already.
            // For ProjectMng.dll the result is ServicesPath followed directly by ProjectMng.
            return EnvironmentTool.ServicesPath+ServiceName;
        }

        /// <summary>
        /// 获取清单文件
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // For ProjectMng.dll this yields
            // ConfCenterCityInterface\Assembly\ProjectMng\Assembly.xml. The manifest folder is
            // keyed by the DLL's file name, not by the class name.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + @"\Assembly.xml";
        }

        /// <summary>
        /// 获取配置文件夹
        /// /Conf/ProjectMng
        /// </summary>
        /// <returns>路径</returns>
        public string GetConfigDic()
        {
            // Follows the same naming rule as the manifest path and ends with a separator, so a
            // caller can append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + @"\";
        }
        /// <summary>
        /// 实例化ProjectMng
        /// </summary>
        /// <returns></returns>
        protected IProjectMngFactory InstanceProjectMng()
        {
            string AssemblyPath = this.GetAssemblyFilePath();

            // Asks AssemblyTool for an IProjectMngFactory described by the manifest, passing
            // "ProjectMng" and an empty string. Every _ method calls this once per request instead
            // of keeping the result.
            return AssemblyTool.IPlugInstance<IProjectMngFactory>(AssemblyPath, "ProjectMng",
                "");
        }

        #endregion

        #region  项目管理

        /// <summary>
        /// 添加项目
        /// </summary>
        /// <param name="SendPersonName">报装人</param>
        /// <param name="SendPersonTel">报装人电话</param>
        /// <param name="Datetime">项目报装时间</param>
        /// <param name="ProjectNo">项目编号</param>
        /// <param name="ProjectName">项目名称</param>
        /// <param name="ProjectState">项目状态</param>
        /// <param name="ProjectInfor">项目信息</param>
        /// <param name="ProjectNote">项目备注</param>
        /// <param name="UpLoadFile">上传文件</param>
        /// <param name="AreaRange">项目范围</param>
        /// <param name="EquipType">设备类型</param>
        /// <param name="EquipEntityIDs">设备编号集</param>
        /// <param name="ProjectProperty">项目属性</param>
        /// <param name="PipeMaterial">管段材料</param>
        /// <param name="CoverTime">管段覆土时间</param>
        /// <param name="CoverDeep">覆土深度</param>
        /// <param name="ValveNum">阀门个数</param>
        /// <param name="ValveProperty">阀门属性</param>
        /// <param name="RepairRecord">维修记录</param>
        /// <returns></returns>
        public InsertRnt _AddProject(
            string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord,
        string f)
        {
            // The connection string comes from the host's appSettings key ConnectionString and is
            // forwarded unchanged as ConnMsg. If the key is missing, AppSettings yields null and
            // null is passed on.
            string connString = ConfigurationManager.AppSettings["ConnectionString"];
            string DBType = ConfigurationManager.AppSettings["DataServerType"];
            // All arguments are strings, so they must follow IProjectMngFactory.AddProject's
            // parameter order exactly. A swapped pair would still compile and would store values
            // in the wrong columns.
            return this.InstanceProjectMng().AddProject(connString, SendPersonName,
            SendPersonTel,
            Datetime,
            ProjectNo,
            ProjectName,
            ProjectState,
            ProjectInfor,
            ProjectNote,
            UpLoadFile,
            AreaRange,
            EquipType,
            EquipEntityIDs,
            ProjectProperty,
            PipeMaterial,
            CoverTime,
            CoverDeep,
            ValveNum,
            ValveProperty,
            RepairRecord);


        }


        /// <summary>
        /// 删除项目
        /// </summary>
        /// <param name="IDList">ID数组</param>
        /// <returns></returns>
        public Rnt _DelProject(string IDList)
        {
            string connString = ConfigurationManager.AppSettings["ConnectionString"];
            string DBType = ConfigurationManager.AppSettings["DataServerType"];
            // IDList is forwarded as a single string, and the factory implementation decides how
            // to split it into individual IDs.
            return this.InstanceProjectMng().DelProject(connString,IDList);

        }
        /// <summary>
        /// 修改项目
        /// </summary>
        /// <param name="ID">唯一ID</param>
        /// <param name="SendPersonName">报装人</param>
        /// <param name="SendPersonTel">报装人电话</param>
        /// <param name="Datetime">项目报装时间</param>
        /// <param name="ProjectNo">项目编号</param>
        /// <param name="ProjectName">项目名称</param>
        /// <param name="ProjectState">项目状态</param>
        /// <param name="ProjectInfor">项目信息</param>
        /// <param name="ProjectNote">项目备注</param>
        /// <param name="UpLoadFile">上传文件</param>
        /// <param name="AreaRange">项目范围</param>
        /// <param name="EquipType">设备类型</param>
        /// <param name="EquipEntityIDs">设备编号集</param>
        /// <param name="ProjectProperty">项目属性</param>
        /// <param name="PipeMaterial">管段材料</param>
        /// <param name="CoverTime">管段覆土时间</param>
        /// <param name="CoverDeep">覆土深度</param>
        /// <param name="ValveNum">阀门个数</param>
        /// <param name="ValveProperty">阀门属性</param>
        /// <param name="RepairRecord">维修记录</param>
        /// <returns></returns>
        public Rnt _UpdateProject(    string ID,
            string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord,
        string f)
        {
            string connString = ConfigurationManager.AppSettings["ConnectionString"];
            string DBType = ConfigurationManager.AppSettings["DataServerType"];
            // ID goes second, directly after the connection string, as
            // IProjectMngFactory.UpdateProject expects. The remaining fields follow the AddProject
            // order.
            return this.InstanceProjectMng().UpdateProject(connString,
    ID,
            SendPersonName,
            SendPersonTel,
            Datetime,
            ProjectNo,
            ProjectName,
            ProjectState,
            ProjectInfor,
            ProjectNote,
            UpLoadFile,
            AreaRange,
            EquipType,
            EquipEntityIDs,
            ProjectProperty,
            PipeMaterial,
            CoverTime,
            CoverDeep,
            ValveNum,
            ValveProperty,
            RepairRecord);



        }
        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        public Project _GetProjectList()
        {
            string connString = ConfigurationManager.AppSettings["ConnectionString"];
            string DBType = ConfigurationManager.AppSettings["DataServerType"];
             // Returns the factory's Project object unchanged. Its rntinfo carries the success
             // flag and the message.
             return this.InstanceProjectMng().GetProjectList(connString);
        }
        #endregion

        #region 帮助方法
        /// <summary>
        /// 在自动生成服务的过程中动态的将属性添加到 Behavior 集合中
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">宿主实例</param>
        /// <param name="endpoints">终节点列表</param>
        /// <param name="bindingParameters">绑定参数</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }
        /// <summary>
        /// 服务拦截器  全局错误处理
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">宿主实例</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single FaultErrorHandler instance is shared and added once to each channel
            // dispatcher of the host. The cast assumes every dispatcher is a ChannelDispatcher and
            // throws InvalidCastException otherwise.
            IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)dispatcherBase).ErrorHandlers.Add(errorHandler);
            }
        }
        /// <summary>
        /// 在 System.ServiceModel.Description.ServiceDescription 和 System.ServiceModel.ServiceHostBase
        /// 对象都生成后，验证某个服务是否有效
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">宿主实例</param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }
        public void Dispose()
        {
        }
    }

    #endregion
}
