/*
 * Supplies the plumbing behind DMAREST: it derives its service and configuration paths from the
 * location of its own assembly and resolves a server-specific IDMAFactory for each call. It also
 * installs an error handler on every channel dispatcher. Each underscore method calls InstanceDMA,
 * which lowercases and validates the server name, and then calls the factory method of the same
 * name. Nothing is cached, so the factory is resolved again on every request.
 */
namespace Peldavia.MapGISCitySvr.DMA
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization.Json;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Web;
    using Peldavia.MapGISCitySvr.Lawer.Base;
    using Peldavia.MapgisK9.GisSever.Client;


    public class DMAService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region IServiceLawer 成员
        /// 获取当前程序集的文件名
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        /// 获得服务文件夹名
        public string GetServiceDic()
        {
            // The bare file name, such as "Dma", is appended directly, so any separator has to
            // come from ServicesPath.
            string str = Path.GetFileNameWithoutExtension(this.GetDllFullName());
            return (EnvironmentTool.ServicesPath + str);
        }
        /// 获得程序集文件夹名

        public string GetAssemblyFilePath()
        {
            // For an assembly named Dma this yields ConfCenterCityInterface +
            // "\Assembly\Dma\Assembly.xml", the file InstanceDMA reads plugin entries from.
            return (EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + @"\Assembly.xml");
        }
        /// 获得配置文件夹名

        public string GetConfigDic()
        {
            // The trailing backslash lets callers append a file name directly.
            return (EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + @"\");
        }

        /// <summary>
        /// 实例DMA工厂
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <returns></returns>
        protected IDMAFactory InstanceDMA(string ServerName)
        {
            //转化成小写
            ServerName = ServerName.ToLower();
            //判断服务是否存在
            bool bFlag = SvrTool.IsSvrValidate(ServerName);
            // The name has already been lowercased, so both the check and the plugin lookup see
            // "WaterNet" as "waternet"; a null name fails at ToLower before this check.
            if (!bFlag)
            {
                throw new FaultException("服务名" + ServerName + "无效");
            }

            // The factory is looked up under the key "DMA" for this server name in the
            // Assembly.xml file; a new instance is resolved on every call.
            return AssemblyTool.IPlugInstance<IDMAFactory>(GetAssemblyFilePath(), "DMA", ServerName);
        }
        #endregion

        #region IServiceBehavior 成员

        /// <summary>
        /// Adds no binding parameters.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Because this service class implements IServiceBehavior, WCF applies it to its own host
        /// and this method runs once when the host opens.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by every dispatcher, so it must not hold per-request
            // state.
            IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(errorHandler);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        #endregion


        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {

        }

        public Rnt _BindMeterToArea(string mapServerName, string areaNo, string areaLayerName, string areaLevel, string meterLayerNames, string meterNos)
        {
            // Binding calls pass only area and meter arguments; the server name is used only to
            // pick the factory.
            return InstanceDMA(mapServerName).BindMeterToArea(areaNo, areaLayerName, areaLevel, meterLayerNames, meterNos);
        }

        public GetMDAConfResult _GetMDAConf(string mapServerName)
        {
            return InstanceDMA(mapServerName).GetMDAConf();
        }

        public QuerySingleAreaBindedMetersResult _QueryBindedMeters(string mapServerName, string areaLayerName, string areaNo)
        {
            return InstanceDMA(mapServerName).QueryBindedMeters(areaLayerName, areaNo);
        }

        public UnBindAreaMeterResult _UnBindedMeter(string mapServerName, string areaLayerName, string areaNo, string meterLayerName, string meterNo)
        {
            return InstanceDMA(mapServerName).UnBindedMeter(areaLayerName, areaNo, meterLayerName, meterNo);
        }

        public FilterUnBindedMeterResult _FilterUnBindedMeter(string mapServerName, string meterLayerName, string meterNos)
        {
            return InstanceDMA(mapServerName).FilterUnBindedMeter(meterLayerName, meterNos);
        }

        public DmaSingleAreaAnalisisResult _DmaSingleAreaAnalisis(string mapServerName, string areaLayerFlag, string areaFlag, string geometry, string geometryType, int inSR, bool returnHistoryRsult, string level, string startDate, string endDate, string tempDMA)
        {
            // Also passes mapServerName on as received, not the lowercased form InstanceDMA used
            // for the lookup.
            return InstanceDMA(mapServerName).DmaSingleAreaAnalisis(mapServerName, areaLayerFlag, areaFlag, geometry, geometryType, inSR, returnHistoryRsult, level, startDate, endDate, tempDMA);
        }

        public Rnt _SaveAreaRules(string mapServerName, string areaNo, string areaLayerName, string ruleContent)
        {
            return InstanceDMA(mapServerName).SaveAreaRules(areaNo, areaLayerName, ruleContent);
        }


        public QueryUserResult _QueryUserInfo(string mapServerName, string geometry, string geometryType, int inSR, string where, string layerName)
        {
            return InstanceDMA(mapServerName).QueryUserInfo(mapServerName, geometry, geometryType, inSR, where, layerName);
        }

        public QueryAreasAndTheirRulesResult _QueryAreasAndTheirRules(string mapServerName)
        {
            return InstanceDMA(mapServerName).QueryAreasAndTheirRules(mapServerName);
        }

        public AnalysisLeakageResults _AnalysisLeakage(string mapServerName, string areaInfoList, string handleValueInfo, string ruleType, string startDate, string endDate, bool useHistoryResult)
        {
            return InstanceDMA(mapServerName).AnalysisLeakage(mapServerName, areaInfoList, handleValueInfo, ruleType, startDate, endDate, useHistoryResult);
        }

        public AnalysisLeakageResults _QueryOnelevelDMA(string mapServerName, string startYear, string startMonth, string endYear, string endMonth)
        {
            // QueryOnelevelDMA receives no server name, only the year and month range.
            return InstanceDMA(mapServerName).QueryOnelevelDMA(startYear, startMonth, endYear, endMonth);
        }

        public AnalysisLeakageResults _QueryTwoLevelDMA(string mapServerName, string layerName, string layerID, string geometry, string geometryType, string InSR, string startYear, string startMonth, string endYear, string endMonth)
        {
            return InstanceDMA(mapServerName).QueryTwoLevelDMA(mapServerName, layerName, layerID, geometry, geometryType, InSR, startYear, startMonth, endYear, endMonth);
        }
    }
}
