/*
 * Serves water meter book lookups over WCF REST. A GET request carrying a map server name, a layer
 * id and a meter number reaches VelteFenREST, which lowercases the name and passes the call to the
 * shared VelteFenService base. The base checks the name with SvrTool, asks AssemblyTool for an
 * IVelteFenFactory plugin listed in the Assembly.xml under the config center, and returns whatever
 * that plugin produces. The base also works as a service behavior that adds a fault error handler
 * to the host's channel dispatchers. The result classes are data contracts, so their DataMember
 * names and orders fix the serialized fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Collections.ObjectModel;

using System.ServiceModel.Activation;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.VelteFen
{
    [DataContract]
    public class BookResult
    {
        /// <summary>
        /// Each string starts empty and dot starts as a new point, so a freshly built record
        /// serializes empty values instead of nulls.
        /// </summary>
        public BookResult()
        {
            oid = string.Empty;
            bookNo = string.Empty;
            devCode = string.Empty;
            dot = new MapPoint();
        }
        [DataMember(Order = 1, Name = "oid")]
        public string oid { get; set; }
        /// <summary>
        /// 营业站代码
        /// </summary>
        [DataMember(Order = 2, Name = "devCode")]
        public string devCode { get; set; }
        /// <summary>
        /// 查询的点信息 x为经度坐标 y为纬度坐标 
        /// </summary>
        [DataMember(Order = 3, Name = "dot")]
        public MapPoint dot { get; set; }
        /// <summary>
        /// 抄表卡编号
        /// </summary>
        [DataMember(Order = 4, Name = "bookNo")]
        public string bookNo { get; set; }
    }

    [DataContract]
    public class WaterMeterBookResult
    {
        /// <summary>
        /// result starts as an empty list, so a response with no records serializes an empty array
        /// rather than null; isSuccess keeps its default of false until set.
        /// </summary>
        public WaterMeterBookResult()
        {
            result = new List<BookResult>();
        }
        [DataMember(Order = 1, Name = "isSuccess")]
        public bool isSuccess { get; set; }
        /// <summary>
        /// 查询结果记录
        /// </summary>
        [DataMember(Order = 2, Name = "result")]
        public List<BookResult> result { get; set; }


    }

    [ServiceContract]
    public interface IVelteFenREST
    {
        /// <summary>
        /// The template puts mapServerName in the path and the other two values in the query
        /// string; nLayerID must parse as a long, as in
        /// "{server}/VelteFen/export?nLayerID=3&amp;strWaterMeterNo=A12".
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.RestMutexInter)]
        [WebGet(UriTemplate = "{mapServerName}/VelteFen/export?nLayerID={nLayerID}&strWaterMeterNo={strWaterMeterNo}")]
        WaterMeterBookResult GetWaterMeterBookInfo(string mapServerName, long nLayerID, string strWaterMeterNo);
    }

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class VelteFenREST : VelteFenService, IVelteFenREST
    {
        public WaterMeterBookResult GetWaterMeterBookInfo(string mapServerName, long nLayerID, string strWaterMeterNo)
        {
            // Lowercasing here lets the URL use any case; the lowercased name is used both to pick
            // the plugin and as the argument passed to it.
            return _GetWaterMeterBookInfo(mapServerName.ToLower(), nLayerID, strWaterMeterNo);
        }
    }

    public class VelteFenService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region 公共函数

        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        public string GetServiceDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + dllName;
        }

        /// <summary>
        /// For an assembly X.dll this gives ConfCenterCityInterface + "\Assembly\X\Assembly.xml",
        /// the file InstanceVelteFen reads plugins from.
        /// </summary>
        public string GetAssemblyFilePath()
        {
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        public string GetConfigDic()
        {
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }

        /// <summary>
        /// The name is validated before any plugin lookup, so an invalid name reaches the caller as
        /// a FaultException.
        /// </summary>
        protected IVelteFenFactory InstanceVelteFen(string ServiceName)
        {
            if (!SvrTool.IsSvrValidate(ServiceName))
            {
                throw new FaultException("服务名" + ServiceName + "无效");
            }
            // The plugin is resolved on every call from Assembly.xml, by the "VelteFen" key
            // and the service name.
            return AssemblyTool.IPlugInstance<IVelteFenFactory>(GetAssemblyFilePath(), "VelteFen", ServiceName);
        }
        #endregion
        #region 查询
        /// <summary>
        /// Does not lowercase the name itself, so direct callers must pass it in the case the
        /// plugin configuration expects.
        /// </summary>
        public WaterMeterBookResult _GetWaterMeterBookInfo(string mapServerName, long nLayerID, string strWaterMeterNo)
        {
            return InstanceVelteFen(mapServerName).GetWaterMeterBookInfo(mapServerName, nLayerID, strWaterMeterNo);
        }
        #endregion
        #region IServiceBehavior 成员

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// A single handler instance is created and shared by every channel dispatcher on the host.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler fErrorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcher _fChannelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                _fChannelDispatcher.ErrorHandlers.Add(fErrorHandler);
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
    /// Plugins listed in Assembly.xml implement this; the service calls only GetWaterMeterBookInfo
    /// on the instance it resolves.
    /// </summary>
    public interface IVelteFenFactory : IServiceFactory, ICloneable
    {
        WaterMeterBookResult GetWaterMeterBookInfo(string mapServerName, long nLayerID, string strWaterMeterNo);
    }

}
