/*
 * Hosts the material library as a WCF service. MaterialREST answers each contract operation by
 * passing its arguments, after any string-to-int conversion, to one static business-layer Material
 * object, and returns that object's result unchanged. The base MaterialService derives its
 * configuration and service directories from the executing assembly's file name. As a service
 * behavior, it also attaches a fault error handler to every channel dispatcher when the host
 * applies it. Because the service runs with ConcurrencyMode.Multiple and the Material object is
 * static, concurrent requests from all callers share that one instance.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;
using System.Reflection;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.Collections.ObjectModel;
using RalveNia.BLL.Project;

namespace Peldavia.MapGISCitySvr.CityServer_Material
{
    /// <summary>
    /// Base class for the REST service. Every path helper starts from GetDllFullName, so moving or
    /// renaming the assembly changes every derived path.
    /// </summary>
    public class MaterialService : IServiceLawer, IDisposable, IServiceBehavior
    {
         /// <summary>
        /// 获取DLL名称
        /// </summary>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");

        }
        /// <summary>
        /// 获取服务的根目录
        /// </summary>
        public string GetServiceDic()
        {
            // The extension is dropped, so C:/Svc/X.dll gives X. The name is appended with no
            // separator, so ServicesPath must end with one of its own.
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + dllName;
        }

        /// <summary>
        /// 获取Assembly.xml配置全路径
        /// </summary>
        public string GetAssemblyFilePath()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // For an assembly named X this yields ConfCenterCityInterface followed by
            // \Assembly\X\Assembly.xml.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + dllName + "\\" + "Assembly.xml";
        }
        /// <summary>
        /// 获取服务的配置文件目录
        /// </summary>
        public string GetConfigDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + dllName + "\\";
        }

        /// <summary>
        /// 绑定程序集
        /// </summary>
        protected IMaterialFactory InstanceSmallProjectBox()
        {
            // Creates an IMaterialFactory through AssemblyTool from the Assembly.xml found by
            // GetAssemblyFilePath, passing "Project" and an empty string as the other two
            // arguments.
            return AssemblyTool.IPlugInstance<IMaterialFactory>(GetAssemblyFilePath(), "Project", "");
        }

        #region "接口实现"

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler errorHandler = new FaultErrorHandler();
            // A single handler instance is added to every channel dispatcher of the host, so
            // errors from all endpoints pass through the same FaultErrorHandler.
            foreach (ChannelDispatcher item in serviceHostBase.ChannelDispatchers)
            {
                item.ErrorHandlers.Add(errorHandler);
            }
        }
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
        }

        #endregion

    }

    /// <summary>
    /// 材料库服务类
    /// </summary>
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
    public class MaterialREST : MaterialService, IMaterialREST
    {
        /// <summary>
        /// Created once when the type is initialized and used by every operation below. With
        /// ConcurrencyMode.Multiple, its methods can run on several threads at the same time.
        /// </summary>
        public static readonly RalveNia.BLL.Project.Material dal = new RalveNia.BLL.Project.Material();

        public QueryMaterialResult GetMaterialRecords(string userID,
                                                      string materialType,
                                                      string materialSubType,
                                                      string spec,
                                                      string pageSize,
                                                      string pageIndex,
                                                      string sortFields,
                                                      string direction)
        {
            QueryMaterialResult result = new QueryMaterialResult();
            // Convert.ToInt32 turns a missing query value (null) into 0 and throws FormatException
            // for text such as "abc". A pageSize of "20" and a pageIndex of "3" become 20 and 3.
            int iPageSize = Convert.ToInt32(pageSize);
            int iPageIndex = Convert.ToInt32(pageIndex);
            result.currentPageIndex = iPageIndex;
            result.materialList = dal.GetMaterialRecordsList(userID, materialType, materialSubType, spec, iPageSize, iPageIndex, sortFields, direction);
            // The count takes only the three filters and no paging values, so it is the size of
            // the whole match set. For example, 45 matches at a page size of 20 gives the client
            // three pages.
            result.totalNumber = dal.GetRecordsCount(materialType, materialSubType, spec);

            return result;
        }

        public List<RalveNia.DAL.Model.MaterialItem> GetProjectMaterialLibRecords(string userID,
                                                                                   string projectID,
                                                                                   string materialType,
                                                                                   string materialSubType,
                                                                                   string spec)
        {
            return dal.GetProjectMaterialLibRecords(projectID, materialType, materialSubType, spec);
        }

        #region 工程材料使用

        public List<RalveNia.DAL.Model.ProjectMaterialUseRecord> GetProjectMaterialUseRecord(string projectID)
        {
            return dal.GetProjectMaterialUseRecord(projectID);
        }

        public RalveNia.DAL.Model.Rnt InsertProjectMaterilaUse(RalveNia.DAL.Model.ProjectMaterialUseRecord info)
        {
            return dal.InsertProjectMaterilaUse(info);
        }

        public RalveNia.DAL.Model.Rnt DeleteProjectMaterialUseRecord(string recordID)
        {
            return dal.DeleteProjectMaterialUseRecord(recordID);
        }

        #endregion

        public int SaveNewMaterial(string userID, RalveNia.DAL.Model.MaterialItem materialItem)
        {

            return dal.AddMaterialInfo(userID, materialItem);

        }

        public int UpdateMaterialData(string userID, RalveNia.DAL.Model.MaterialItem materialItem)
        {
            return dal.ModifyMaterialInfo(userID, materialItem);
        }

        public int DeleteMaterialItem(string userID, string Id)
        {
            // The id is converted before the data layer is reached. A non-numeric id throws
            // FormatException, and a missing one becomes 0.
            int iId = Convert.ToInt32(Id);
            return dal.DeleteMaterialInfo(userID, iId);
        }

    }
}
