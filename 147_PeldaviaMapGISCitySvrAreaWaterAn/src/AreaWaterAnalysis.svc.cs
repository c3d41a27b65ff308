/*
 * Hosts the area water analysis as a WCF REST service that forwards each request to a plug-in
 * chosen by map server name. AreaWaterAnalysisREST implements the web contract: it lowercases the
 * server name, packs the request values into an input object and hands it to the base class.
 * AreaWaterAnalysisService checks the name with SvrTool, then resolves an
 * IAreaWaterAnalysisFactory through AssemblyTool from the plug-in's Assembly.xml, and calls the
 * matching method on it. The path helpers all derive the plug-in name from the executing DLL's
 * file name. Its IServiceBehavior methods attach a FaultErrorHandler to every channel dispatcher.
 */
using System;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.Reflection;
using System.IO;
using System.Collections.ObjectModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Activation;

namespace Peldavia.MapGISCitySvr.AreaWaterAnalysis
{
	/// <summary>
	/// ConcurrencyMode.Multiple lets one instance serve calls in parallel; the shown methods keep
	/// no instance fields and build a fresh input object per call. ASP.NET compatibility mode is
	/// allowed but not required.
	/// </summary>
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	[ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AreaWaterAnalysisREST : AreaWaterAnalysisService, IAreaWaterAnalysisREST
    {
		/// <summary>
		/// 获得下级图层在分析图层上范围的地图文档
		/// </summary>
		/// <param name="mapServerName">地图文档名</param>
		/// <param name="layers">地图文档下起始分析图层编号</param>
		/// <param name="OIDs">地图文档下起始分析图层内点或线要素OID</param>
		/// <param name="tarLayers">在地图文档下可选的分析目标图层编号</param>
        /// <param name="flowDir">分析方式（算法）</param>
        /// <returns></returns>
        public AWAnalysisSublist_Out Getsublist(string mapServerName, string layers, string OIDs, string tarLayers, int flowDir)
		{
            // The server name is lowercased here, so "CityMap" becomes "citymap", and
            // InstanceAreaWaterAnalysis lowercases it again before validation.
            AWAnalysisSublist_In Sublist_In = new AWAnalysisSublist_In();
            Sublist_In.mapServerName = mapServerName.ToLower();
            Sublist_In.StaLayerIDs = layers;
            Sublist_In.OIDs = OIDs;
            Sublist_In.EndLayerIDs = tarLayers;
            Sublist_In.nFlowDir = flowDir;
            return _Getsublist(Sublist_In);
        }


		/// <summary>
		/// 通过各字段之间算术运算（求和与作差）得到结果
		/// </summary>
		/// <param name="mapServerName">地图文档名</param>
		/// <param name="sumLayerIDs">待汇总字段所在图层编号</param>
		/// <param name="sumOIDs">待汇总字段所在图层OID编号</param>
		/// <param name="sumFlds">待汇总字段名及别名</param>
		/// <param name="subLayerIDs">待被减字段所在图层编号</param>
		/// <param name="subOIDs">待被减字段所在图层OID编号</param>
		/// <param name="subFlds">待被减字段名及别名</param>
        /// <param name="CalcType">数值运算类型。（0：求和； 1：作差）</param>
        /// <param name="f">返回结果格式（仅限json）</param>
        /// <returns></returns>
        public AWAnalysisCalc_Out AWACalculate(string mapServerName, string sumLayerIDs, string sumOIDs, string sumFlds, string subLayerIDs, string subOIDs, string subFlds, string CalcType, string f)
		{
			// Unlike Getsublist, this passes values through the AWAnalysisCalc_In constructor,
			// which turns empty strings into nulls. Only the server name is lowercased; layer, OID
			// and field strings keep their case.
			AWAnalysisCalc_In Calc_In = new AWAnalysisCalc_In(mapServerName.ToLower(), sumLayerIDs, sumOIDs, sumFlds, subLayerIDs, subOIDs, subFlds, CalcType);
			return _AWACalculate(Calc_In);
		}
    }

    /// <summary>
    /// Base class holding the plug-in lookup and path helpers; it has no fields, so every call
    /// recomputes its paths from the assembly location.
    /// </summary>
    public class AreaWaterAnalysisService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 获取插件Dll当前路径
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            //获取Dll文件在服务中所存储的绝对路径
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        /// <summary>
        /// 获取插件Dll的存储路径
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            string pluginName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath+pluginName;
        }

        /// <summary>
        /// 获取插件Assembly.xml存储路径
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // With plugin name "Plugin" this yields ConfCenterCityInterface +
            // \Assembly\Plugin\Assembly.xml, the file InstanceAreaWaterAnalysis resolves the
            // factory from.
            string pluginName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + pluginName + "\\Assembly.xml";
        }

        /// <summary>
        /// 获取插件的配置文件目录
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // The result ends in a backslash (ConfCenterCityInterface + \Conf\Plugin\), so a file
            // name can be appended directly.
            string pluginName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + pluginName + "\\";
        }

        /// <summary>
        /// 根据GIS服务名可根据程序集文件完成完成该类对象的实现
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <returns></returns>
        protected IAreaWaterAnalysisFactory InstanceAreaWaterAnalysis(string ServerName)
        {
            // Lowercasing before validation makes names that differ only in case resolve to the
            // same plug-in entry.
            ServerName = ServerName.ToLower();
            ////验证服务名是否合法
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // Unknown names are rejected with a FaultException whose reason includes the name,
                // before any assembly lookup happens.
                throw new FaultException(new FaultReason("服务名" + ServerName + "无效"));
            }
            // The factory is looked up under the "AreaWaterAnalysis" key and the lowercased server
            // name in the plug-in's Assembly.xml. This runs on every request, not once per host.
            return AssemblyTool.IPlugInstance<IAreaWaterAnalysisFactory>(GetAssemblyFilePath(), "AreaWaterAnalysis", ServerName);
        }

        /// <summary>
        /// 获得分析子列表信息，REST方式
        /// </summary>
        /// <param name="Sublist_In">输入参数</param>
        /// <returns></returns>
        public AWAnalysisSublist_Out _Getsublist(AWAnalysisSublist_In Sublist_In)
        {
            // Resolves the factory for the requested server and delegates to it; a fault from
            // validation or from the plug-in propagates out of this call.
            return InstanceAreaWaterAnalysis(Sublist_In.mapServerName)._Getsublist(Sublist_In);
        }

        /// <summary>
        /// 获取累计结果，REST方式
        /// </summary>
        /// <param name="data">输入参数</param>
        /// <returns></returns>
        public AWAnalysisCalc_Out _AWACalculate(AWAnalysisCalc_In data)
        {
            // Same flow as _Getsublist, keyed by the ServerName that the AWAnalysisCalc_In
            // constructor stored.
            return InstanceAreaWaterAnalysis(data.ServerName)._AWACalculate(data);
        }

        /// <summary>
        /// 服务绑定过程中完成一些特定操作
        /// </summary>
        /// <param name="serviceDescription">服务的说明</param>
        /// <param name="serviceHostBase">服务的类</param>
        /// <param name="endpoints">服务的点</param>
        /// <param name="bindingParameters">服务的参数</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }

        /// <summary>
        /// 服务类应用消息调度行为
        /// </summary>
        /// <param name="serviceDescription">服务的说明</param>
        /// <param name="serviceHostBase">服务的类</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            //设置错误解析消息
            IErrorHandler EH = new FaultErrorHandler();
            // A single FaultErrorHandler instance is shared by all channel dispatchers; each
            // dispatcher is cast to ChannelDispatcher to reach its ErrorHandlers list.
            foreach (ChannelDispatcherBase CD in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)CD).ErrorHandlers.Add(EH);
            }
        }

        /// <summary>
        /// 验证IServiceBehavior
        /// </summary>
        /// <param name="serviceDescription">服务的说明</param>
        /// <param name="serviceHostBase">服务的类</param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
        }
    }
}
