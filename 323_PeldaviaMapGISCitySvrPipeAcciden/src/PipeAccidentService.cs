/*
 * Exposes pipe-burst and gas-burst analysis, accident reporting, publishing and querying, and
 * water-user lookups as service operations that do no work themselves. Each operation lowercases
 * and validates a map server name, loads an IPipeAccidentFactory plugin described by an
 * Assembly.xml found from this DLL's own file name, and forwards its arguments. Path helpers
 * derive the service, assembly-config and config folders from the executing assembly. As a WCF
 * service behavior it attaches a fault error handler to each channel dispatcher of the host.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.Collections.ObjectModel;
using System.ServiceModel.Channels;
using Peldavia.MapGISCitySvr.Lawer;
using System.Reflection;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.HH;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    /// <summary>
    /// Holds no fields, so every operation resolves its factory afresh from the map server name it
    /// receives.
    /// </summary>
    public class PipeAccidentService : IServiceLawer, IDisposable,IServiceBehavior
    {

        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.ToString().Replace("file:///", "");
        }

        /// <summary>
        /// 服务函数的路径
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            // For Acc.dll this yields Acc, which is appended to ServicesPath with no separator
            // added here.
            string sDllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + sDllName;
        }
        /// <summary>
        /// 配置文件所在路劲
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // Locates the plugin description that InstanceAccident hands to AssemblyTool; for
            // Acc.dll it is ConfCenterCityInterface\Assembly\Acc\Assembly.xml.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }
        /// <summary>
        /// 默认配置文件夹
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // Ends with a backslash so a caller can append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }

        /// <summary>
        /// 根据地图服务名获取当前服务的应用程序集接口类型实例
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        protected IPipeAccidentFactory InstanceAccident(string ServerName)
        {
            // Lowercasing first means validation and plugin lookup see the same case; a null name
            // throws NullReferenceException here rather than a fault. Only the local copy changes,
            // so the delegating methods still forward the caller's original casing.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // An unknown name becomes a FaultException, which WCF returns to the client as a
                // fault, and no plugin load is attempted.
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // The lookup uses the key PipeAccident and the lowercased server name; AssemblyTool is
            // called on every request and nothing is cached here.
            IPipeAccidentFactory dataFactory = AssemblyTool.IPlugInstance<IPipeAccidentFactory>(GetAssemblyFilePath(), "PipeAccident", ServerName);
            return dataFactory;

        }
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public AccidentResult _AccidentSearch(PipeAccientInfo info)
        {
            // Every analysis operation follows this pattern: the factory is chosen by the map
            // server name inside the request, so a null info throws before any plugin is loaded.
            return InstanceAccident(info.mapServerName)._AccidentSearch(info);
        }

        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public AccidentResultNew _AccidentSearchNew(PipeAccientInfo info)
        {
            return InstanceAccident(info.mapServerName)._AccidentSearchNew(info);
        }

        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="info"></param>
        /// <param name="openValves"></param>
        /// <param name="closeValves"></param>
        /// <param name="IsOpenFlg"></param>
        /// <param name="barrier"></param>
        /// <returns></returns>
        public AccidentResultNew _AccidentSearchSX(PipeAccientInfo info, string openValves, string closeValves, int IsOpenFlg, string barrier)
        {
            // The valve lists, the open flag and the barrier are passed through as given; their
            // format is decided by the plugin.
            return InstanceAccident(info.mapServerName)._AccidentSearchSX(info, openValves, closeValves, IsOpenFlg, barrier);
        }

        /// <summary>
        /// 提供与爆管算法一样的算法的燃气爆管接口  
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public AccidentForGasResultHF _AccidentSearchForGas(PipeGasAccInfo info)
        {
            return InstanceAccident(info.mapServerName)._AccidentSearchForGas(info);
        }

        /// <summary>
        /// 燃气爆管算法
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public AccidentForGasResult _AccidentSearchForGas2(PipeGasAccInfo info)
        {
            return InstanceAccident(info.mapServerName)._AccidentSearchForGas2(info);
        }

        #region 爆管处置上报
        /// <summary>
        /// 爆管处置上报
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="guid">唯一标识</param>
        /// <param name="datetime">上报时间</param>
        /// <param name="userid">用户ID</param>
        /// <param name="point">点位</param>
        /// <param name="addiinfo">附加属性</param>
        /// <param name="type">类型事故/爆管</param>
        /// <param name="f">导出下拉列表参数</param>
        /// <returns></returns>
        public AccReportResult _AccReport(string mapServerName, string guid, string datetime, string userid, string point,string addiinfo, string type, Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum f)
        {
            // Here the server name is a separate argument, used both to pick the factory and as
            // the first forwarded argument.
            return InstanceAccident(mapServerName)._AccReport(mapServerName,guid,datetime,userid,point,addiinfo,type,f);
        }
        #endregion


        #region 发布事故
        /// <summary>
        /// 发布事故
        /// </summary>
        /// <param name="mapServerName">各市局地图服务名</param>
        /// <param name="sendStr">存储新建事故信息字符串</param>
        /// <returns></returns>
        public Rnt _SendAccidentResult(string mapServerName, string sendStr, string sendText)
        {
            return InstanceAccident(mapServerName)._SendAccidentResult(mapServerName, sendStr, sendText);
        }
        #endregion


        #region 查询事故
        /// <summary>
        /// 查询已发布事故
        /// </summary>
        /// <param name="mapServerName">各市局地图服务名</param>
        /// <param name="startTime">查询最小时间</param>
        /// <param name="endTime">查询最大时间</param>
        /// <returns></returns>
        public QueryAccResult _queryAccidentResult(string mapServerName, string startTime, string endTime)
        {
            return InstanceAccident(mapServerName)._queryAccidentResult(mapServerName, startTime, endTime);
        }
        #endregion

        #region 录入户表生成用水户测试爆管
        public SXUserIdsResult _QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID, string IDs)
        {
            return InstanceAccident(MapServerName)._QueryUserIdsByDevIds(MapServerName, AuxTableName, LayerID, IDs);
        }

        public SXUserInfosResult _QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID, string IDs, string Fields, int ExportFlag)
        {
            return InstanceAccident(MapServerName)._QueryUserInfoByUserIds(MapServerName, AuxTableName, LayerID, IDs, Fields, ExportFlag);
        }
        #endregion

        #region IServiceBehavior 成员

        /// <summary>
        /// Adds no binding parameters for any endpoint.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all channel dispatchers of the host.
            IErrorHandler hander = new FaultErrorHandler();
            foreach (ChannelDispatcherBase dispatch in serviceHostBase.ChannelDispatchers)
            {
                // The direct cast requires each dispatcher to be a ChannelDispatcher; any other
                // type throws InvalidCastException while the host applies its behaviors.
                ChannelDispatcher channelDispatch = (ChannelDispatcher)dispatch;
                channelDispatch.ErrorHandlers.Add(hander);
            }
        }

        /// <summary>
        /// Performs no checks, so this behavior never rejects a service description.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// No resources are held, so disposing does nothing.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
