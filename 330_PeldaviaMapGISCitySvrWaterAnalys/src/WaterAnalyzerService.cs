/*
 * Resolves an IWaterAnalysisFactory plugin on every request, from a lowercase map server name, and
 * forwards each operation to it. It serves as the base that WaterAnalysisREST calls into. The
 * plugin descriptor path is built from the config-center root and this DLL's own file name, so
 * renaming the DLL changes where plugins are looked up. The meter-project methods put a connection
 * string read from app settings first in the plugin's arguments. As an IServiceBehavior, the class
 * also attaches a FaultErrorHandler to every channel dispatcher of its host.
 */
namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using Peldavia.MapGISCitySvr.Lawer.Base;


    /// <summary>
    /// Has no fields. Every method gets what it needs from its arguments, app settings or the
    /// executing assembly.
    /// </summary>
    public class WaterAnalyzerService : IServiceLawer, IDisposable, IServiceBehavior
    {
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        public string GetServiceDic()
        {
            // Only the file name without its extension is used, so "C:/svc/X.dll" gives "X".
            // ServicesPath is concatenated directly, so it must already end with a separator.
            string serverDicName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return (EnvironmentTool.ServicesPath + serverDicName);
        }
        public string GetAssemblyFilePath()
        {
            // For DLL X this yields ConfCenterCityInterface + "\Assembly\X\Assembly.xml", the
            // descriptor that InstanceWaterAnalysis passes to the plugin loader. The root needs no
            // trailing backslash because one is added here.
            return (EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml");
        }

        public string GetConfigDic()
        {
            // Builds the same root and DLL name under Conf, ending with a backslash so file names
            // can be appended directly.
            return (EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\");
        }
        /// <summary>
        /// Every underscore method calls this first. Each request therefore validates the server
        /// name again and asks AssemblyTool for the factory anew.
        /// </summary>
        protected IWaterAnalysisFactory InstanceWaterAnalysis(string ServerName)
        {
            // Lowercases only this local copy. Callers that also pass mapServerName to the plugin
            // send the form they received.
            ServerName = ServerName.ToLower();
            // An unknown name throws a FaultException whose message includes the service name,
            // before any plugin is loaded. The REST methods that catch exceptions turn this into
            // an empty string.
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // The plugin is looked up by descriptor file, the fixed key "WaterAnalysis" and the
            // lowercase server name, and is returned typed as IWaterAnalysisFactory.
            return AssemblyTool.IPlugInstance<IWaterAnalysisFactory>(this.GetAssemblyFilePath(), "WaterAnalysis", ServerName);
        }

        public string _GetRealtimeDataByStationName(string mapServerName, string stationName,string tag)
        {
            // The original mapServerName, not the lowercased local copy, goes to the plugin
            // method. The REST caller lowercases it beforehand.
            return this.InstanceWaterAnalysis(mapServerName).GetRealtimeDataByStationName(mapServerName, stationName,tag);
        }

        public string _GetHistoryByNameAndTimespan(string mapServerName, string stationName, string start, string end, string tag)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetHistoryByNameAndTimespan(mapServerName, stationName, start, end, tag);
        }

        public string _GetYYHistoryByNameAndTimespan(string mapServerName, string stationName, string start, string end)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetYYHistoryByNameAndTimespan(mapServerName, stationName, start, end);
        }
        /// <summary>
        /// Returns the plugin's DataSet as is. Column trimming and JSON conversion are done by the
        /// REST caller.
        /// </summary>
        public DataSet _GetRealtimeDataAll(string mapServerName, string fields,string xy,string tag)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetRealtimeDataAll(mapServerName, fields, xy, tag);
        }
        public DataSet _GetHistoryTop(string mapServerName, string field, string top,string sortfield, string stationfield, string station, string tag)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetHistoryTop(mapServerName, field, top, sortfield, stationfield, station, tag);
        }

        public SingleUserWaterUseHistory _GetUserWaterUseHistory(string mapServerName, string UserNo, string StartDate, string EndDate)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetUserWaterUseHistory(mapServerName, UserNo, StartDate, EndDate);
        }

        /// <summary>
        /// (Restful方法)增加水司绑定关系，
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <param name="LayerName"></param>
        /// <param name="EquipID"></param>
        /// <param name="operatorID"></param>
        /// <param name="operatorName"></param>
        /// <returns></returns>
        public Rnt _BindUserToEquip(string mapServerName, string UserIDs, string LayerName, string EquipID, string operatorID, string operatorName)
        {
            // The server name is used only to select the plugin. BindUserToEquip itself does not
            // receive it.
            return this.InstanceWaterAnalysis(mapServerName).BindUserToEquip(UserIDs, LayerName, EquipID, operatorID, operatorName);
        }

        /// <summary>
        /// (Restful方法)解绑水司绑定关系，
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <param name="operatorID"></param>
        /// <param name="operatorName"></param>
        /// <returns></returns>
        public Rnt _UnbindUserToEquip(string mapServerName, string UserIDs, string operatorID, string operatorName)
        {
            return this.InstanceWaterAnalysis(mapServerName).UnbindUserToEquip(UserIDs, operatorID, operatorName);
        }

        /// <summary>
        /// (Restful方法)查询绑定操作日志
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public BindLogResult _QueryBindLog(string mapServerName, string startDate, string endDate)
        {
            // Like most forwards below, this one drops the server name and passes only the
            // request-specific arguments.
            return this.InstanceWaterAnalysis(mapServerName).QueryBindLog(startDate, endDate);
        }

        /// <summary>
        /// (Restful方法)查询用户信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="IsBinded"></param>
        /// <param name="Paging"></param>
        /// <param name="MeterBook"></param>
        /// <param name="Address"></param>
        /// <param name="UserName"></param>
        /// <param name="UserID"></param>
        /// <param name="WhereStr"></param>
        /// <param name="OrderBy"></param>
        /// <param name="SortType"></param>
        /// <returns></returns>
        public QueryUserResult _QueryUserInfo(string mapServerName, string IsBinded, string Paging, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string WhereStr, string OrderBy, string SortType)
        {
            return this.InstanceWaterAnalysis(mapServerName).QueryUserInfo(IsBinded, Paging, MeterBook, Address, UserName, UserID, MeterNum, WhereStr, OrderBy, SortType);
        }

        /// <summary>
        ///  (Restful方法)查询多个用户ID
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="IsBinded"></param>
        /// <param name="MeterBook"></param>
        /// <param name="Address"></param>
        /// <param name="UserName"></param>
        /// <param name="UserID"></param>
        /// <param name="MeterNum"></param>
        /// <param name="Geometry"></param>
        /// <param name="GeometryType"></param>
        /// <param name="InSR"></param>
        /// <param name="Where"></param>
        /// <param name="LayerNames"></param>
        /// <param name="GisFields"></param>
        /// <param name="MeterLocation"></param>
        /// <returns></returns>
        public QueryUserIDResult _QueryUserIDs(string mapServerName, string IsBinded, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string Geometry, string GeometryType, string InSR, string Where, string LayerNames, string GisFields, string MeterLocation)
        {
            // One of the few forwards that also hands the server name to the plugin method itself.
            return this.InstanceWaterAnalysis(mapServerName).QueryUserIDs(mapServerName, IsBinded, MeterBook, Address, UserName, UserID, MeterNum,
                Geometry, GeometryType, InSR, Where, LayerNames, GisFields, MeterLocation);
        }

        /// <summary>
        ///  (Restful方法)根据用户ID 查询污水户信息
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <returns></returns>
        public QueryUserResult _QueryUserInfoByUserIDs(string MapServerName, string UserIDs)
        {
            return this.InstanceWaterAnalysis(MapServerName).QueryUserInfoByUserIDs(UserIDs);
        }
        /// <summary>
        /// (Restful方法)导出用户信息
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <returns></returns>
        public QueryUserResult _ExportUserInfoByUserIDs(string MapServerName, string UserIDs)
        {
            return this.InstanceWaterAnalysis(MapServerName).ExportUserInfoByUserIDs(UserIDs);
        }

        /// <summary>
        /// (Restful方法)根据库名获取字段信息
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public GetTableFieldInfoResult _GetTableFieldInfo(string mapServerName, string TableName)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetTableFieldInfo(TableName);
        }

        /// <summary>
        /// (Restful方法)根据输入值，获取对应字段匹配项
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="FieldName"></param>
        /// <param name="InputValue"></param>
        /// <param name="TopNum"></param>
        /// <returns></returns>
        public GetMatchingResult _GetMatching(string mapServerName, string TableName, string FieldName, string InputValue, string TopNum)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetMatching(TableName, FieldName, InputValue, TopNum);
        }
        /// <summary>
        /// (Restful方法)查询用户用水情况
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public QueryWaterUseResult _QueryWaterUseInfo(string mapServerName, string startTime, string endTime, string userId)
        {
            return this.InstanceWaterAnalysis(mapServerName).QueryWaterUseInfo(startTime, endTime, userId);
        }

        /// <summary>
        /// (Restful方法)查询同一类型多总表的总用水量
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public QueryMetersTotalWaterUseResult _QueryMetersTotalWaterUse(string mapServerName, string startTime, string endTime, string userIds)
        {
            return this.InstanceWaterAnalysis(mapServerName).QueryMetersTotalWaterUse(startTime, endTime, userIds);
        }
        /// <summary>
        /// 查询权限泵站实时数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="siteIds"></param>
        /// <param name="layerNames"></param>
        /// <param name="policeIsAllShow"></param>
        /// <returns></returns>
        public QueryScadaRealDataResult _QueryScadaRealtimeData(string mapServerName, string siteIds, string layerNames, string policeIsAllShow)
        {
            return this.InstanceWaterAnalysis(mapServerName).QueryScadaRealtimeData(siteIds, layerNames, policeIsAllShow);
        }
        /// <summary>
        /// 查询单泵站历史数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="siteId">泵站ID</param>
        /// <param name="sName">表名称</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public QueryScadaHistorySingleDataResult _QueryScadaHistorySingleData(string mapServerName, string siteId, string sName, string startTime, string endTime)
        {
            return this.InstanceWaterAnalysis(mapServerName).QueryScadaHistorySingleData(siteId, sName, startTime, endTime);
        }
        /// <summary>
        /// 根据月份统水方量
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="userIds"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public StatisticsTotalWaterUseByMonthResult _StatisticsTotalWaterUseByMonth(string mapServerName, string userIds, string startDate, string endDate)
        {
            return this.InstanceWaterAnalysis(mapServerName).StatisticsTotalWaterUseByMonth(userIds, startDate, endDate);
        }
        /// <summary>
        /// 查询泵站
        /// </summary>
        /// <returns></returns>
        public GetScadaInfoResult _GetScadaInfo(string mapServerName)
        {
            return this.InstanceWaterAnalysis(mapServerName).GetScadaInfo();
        }

        /// <summary>
        /// 项目负荷查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="UserNum"></param>
        /// <param name="BoxNum"></param>
        /// <param name="Paging"></param>
        /// <returns></returns>
        public QueryMeterProjectResult _QueryMeterProject(string mapServerName,string Name, string Type, string UserNum, string BoxNum, string Paging)
        {

            // Read from app settings on every call. A missing ConnectionString key yields null,
            // which is passed on unchanged as the plugin's first argument.
            string cString = ConfigurationManager.AppSettings["ConnectionString"];
            string DataServerType = ConfigurationManager.AppSettings["DataServerType"];

            return this.InstanceWaterAnalysis(mapServerName).QueryMeterProject(cString,Name,Type,UserNum,BoxNum,Paging);
        }
        /// <summary>
        /// 项目负荷添加
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="UserNum"></param>
        /// <param name="BoxNum"></param>
        /// <param name="Area"></param>
        /// <param name="Schedule"></param>
        /// <returns></returns>
        public Rnt _AddMeterProject(string mapServerName, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            // Uses the same connection-string lookup as _QueryMeterProject, placed ahead of the
            // request arguments.
            string cString = ConfigurationManager.AppSettings["ConnectionString"];
            string DataServerType = ConfigurationManager.AppSettings["DataServerType"];
            return this.InstanceWaterAnalysis(mapServerName).AddMeterProject(cString, Name, Type, UserNum, BoxNum, Area, Schedule);
        }
        /// <summary>
        /// 项目负荷修改
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="ID"></param>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="UserNum"></param>
        /// <param name="BoxNum"></param>
        /// <param name="Area"></param>
        /// <param name="Schedule"></param>
        /// <returns></returns>
        public Rnt _EditMeterProject(string mapServerName, string ID, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            string cString = ConfigurationManager.AppSettings["ConnectionString"];
            string DataServerType = ConfigurationManager.AppSettings["DataServerType"];
            // The connection string comes first, then ID, then the fields in the same order as
            // _AddMeterProject.
            return this.InstanceWaterAnalysis(mapServerName).EditMeterProject(cString, ID, Name, Type, UserNum, BoxNum, Area, Schedule);
        }

        /// <summary>
        ///  (Restful方法)项目负荷删除
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="IDs">项目ID用逗号分隔</param>
        /// <returns></returns>
        public Rnt _DeleteMeterProjects(string mapServerName, string IDs)
        {
            string cString = ConfigurationManager.AppSettings["ConnectionString"];
            string DataServerType = ConfigurationManager.AppSettings["DataServerType"];
            // IDs is passed as one comma-separated string right after the connection string.
            return this.InstanceWaterAnalysis(mapServerName).DeleteMeterProjects(cString, IDs);
        }
        #region 实现 IServiceBehavior
        /// <summary>
        /// Leaves the binding parameters untouched.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// One FaultErrorHandler instance is shared by every dispatcher, so it serves concurrent
        /// requests from all endpoints of the host.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler faultHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase base2 in serviceHostBase.ChannelDispatchers)
            {
                // The cast assumes each dispatcher of the host is a ChannelDispatcher. Any other
                // ChannelDispatcherBase would throw InvalidCastException here and stop the
                // remaining handlers from being attached.
                ChannelDispatcher dispatcher = (ChannelDispatcher)base2;
                dispatcher.ErrorHandlers.Add(faultHandler);
            }
        }

        /// <summary>
        /// Makes no checks, so this behavior never rejects a service description.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
        #endregion
        /// <summary>
        /// Nothing to release, because the class holds no resources.
        /// </summary>
        public void Dispose()
        {
        }


        /// <summary>
        /// (Restful方法)按条件查询表状态（粗略查询）
        /// </summary>
        /// <param name="MapServerName">网络地图名称</param>
        /// <param name="Geometry">空间范围字符串，为空则为全局范围</param>
        /// <param name="GeometryType">几何类型(点point,线polyline,面polygon)</param>
        /// <param name="InSR">空间投影系数</param>
        /// <returns></returns>
        public MeterInfoListResult _QueryMeterState(string mapServerName, string Geometry, string GeometryType, string LayerName, string InSR)
        {
            string cString = ConfigurationManager.AppSettings["ConnectionString"];
            string dataServerType = ConfigurationManager.AppSettings["DataServerType"];
            // The plugin receives the server name along with the spatial arguments, in the same
            // order as the REST signature.
            return this.InstanceWaterAnalysis(mapServerName).QueryMeterState(mapServerName, Geometry, GeometryType, LayerName, InSR);
        }
        /// <summary>
        /// (Restful方法)按ID获取表和用户状态信息
        /// </summary>
        /// <param name="MapServerName">网络地图名称</param>
        /// <param name="MeterId">表设备ID</param>
        /// <returns></returns>
        public UserStateInforesult _QueryUserStateInfo(string mapServerName, string LayerName, string MeterId)
        {
            string cString = ConfigurationManager.AppSettings["ConnectionString"];
            string dataServerType = ConfigurationManager.AppSettings["DataServerType"];
            // Only LayerName and MeterId reach the plugin, after the server name has selected it.
            return this.InstanceWaterAnalysis(mapServerName).QueryUserStateInfo(LayerName, MeterId);
        }

        /// <summary>
        /// (Restful方法)根据用户ID修改用户和表的状态
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="UserId">用户ID</param>
        /// <param name="Oper">操作类型 true 关闭 ，false 开启</param>
        /// <returns></returns>
        public Rnt _ModifyUserState(string mapServerName, string UserId, string Oper)
        {
            string cString = ConfigurationManager.AppSettings["ConnectionString"];
            string dataServerType = ConfigurationManager.AppSettings["DataServerType"];
            // UserId and Oper are forwarded as strings. Interpreting Oper as open or close is left
            // to the plugin.
            return this.InstanceWaterAnalysis(mapServerName).ModifyUserState(UserId, Oper);
        }
        /// <summary>
        /// 开关表状态验证
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerName"></param>
        /// <param name="equipIDs"></param>
        /// <returns></returns>
        public ValidEquipResult _ValidEquip(string mapServerName,string layerName,string equipIDs)
        {
            // equipIDs carries the decoded equipEntity value from the REST body unchanged.
            return this.InstanceWaterAnalysis(mapServerName).ValidEquip(layerName, equipIDs);
        }

    }
}
