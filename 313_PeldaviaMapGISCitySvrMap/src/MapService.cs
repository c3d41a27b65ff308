/*
 * Forwards map requests to a per-service IMapFactory plugin. Each operation reads the map service
 * name, either as a parameter or from a field of its input object, calls InstanceMap with it, and
 * passes the same arguments to the matching plugin method, returning that result unchanged.
 * InstanceMap lowercases and validates the name, then builds the plugin from an Assembly.xml whose
 * folder is named after the running DLL, located through GetDllFullName and GetAssemblyFilePath.
 * The class has no fields, so every request does its own lookup and nothing is shared between
 * calls. As an IServiceBehavior it also installs one FaultErrorHandler on every channel dispatcher
 * of the host.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.Collections.ObjectModel;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.IO;
namespace Peldavia.MapGISCitySvr.Map
{
    /// <summary>
    /// 地图服务
    /// </summary>
    public class MapService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region IServiceLaw 接口的实现


        /// <summary>
        /// 得到当前DLL的路径。
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            string soFilePath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            return soFilePath.Replace("file:///", "");
        }
        /// <summary>
        /// 得到服务控制文件的路径。
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            //当前DLL的名称。
            string dllFileName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            // Plain concatenation: for Map.dll the result is ServicesPath followed directly by
            // Map, so any separator has to come from ServicesPath itself.
            return EnvironmentTool.ServicesPath + dllFileName;
        }
        /// <summary>
        /// 得到程序集文件的路径。
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            //当前DLL的名称。
            string dllFileName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            // For a DLL named Peldavia.MapGISCitySvr.Map.dll the extension is dropped and the path
            // becomes ConfCenterCityInterface\Assembly\Peldavia.MapGISCitySvr.Map\Assembly.xml,
            // which InstanceMap hands to the plugin loader.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + dllFileName + @"\Assembly.xml";
        }

        /// <summary>
        ///得到配置文件文件夹的路径。
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            //当前DLL的名称。
            string dllFileName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            // Unlike GetAssemblyFilePath this returns a folder ending in a backslash, so a file
            // name can be appended directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + dllFileName + @"\";
        }

        /// <summary>
        /// 模板实现
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        protected IMapFactory InstanceMap(string ServerName)
        {
            // Lowercasing makes the lookup case-insensitive: MyMap and mymap resolve to the same
            // plugin. A null name throws NullReferenceException here, before validation. Only this
            // local copy changes, so callers still pass their own spelling on to the plugin.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // FaultException reports the invalid name, in lowercase, to the WCF client as a
                // fault rather than as an unexpected server error.
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // The plugin is chosen by the category Map and the lowercased service name from this
            // DLL's Assembly.xml; the returned object carries out the actual request.
            return AssemblyTool.IPlugInstance<IMapFactory>(GetAssemblyFilePath(), "Map", ServerName);
        }
        #endregion
        #region operate

        /// <summary>
        /// 获取地图信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="userid">请求用户的ID</param>
        /// <returns>地图信息类</returns>
        public MapInfo _GetMapInfo(string mapServerName, string userid = "")
        {

            // InstanceMap sees the lowercased name, but the plugin receives mapServerName exactly
            // as the client sent it.
            return InstanceMap(mapServerName)._GetMapInfo(mapServerName, userid);
        }
        /// <summary>
        /// 图例输出
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        public Stream _MapExport(ExportInputCon exportinputcon, string themeState)
        {

            // The service name comes from exportinputcon.MapServer, so a null exportinputcon
            // throws before any plugin is loaded; themeState is passed through untouched.
            return InstanceMap(exportinputcon.MapServer)._MapExport(exportinputcon, themeState);
        }
        /// <summary>
        /// 图例输出2
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        public Stream _MapExport2(ExportInputCon exportinputcon, string themeState)
        {

            // Routing is identical to _MapExport; any difference in output is decided by the
            // plugin method called.
            return InstanceMap(exportinputcon.MapServer)._MapExport2(exportinputcon, themeState);
        }
        /// <summary>
        /// 图例输出
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        public Stream _MapExportEx(ExportInputCon exportinputcon, string themeState)
        {
            return InstanceMap(exportinputcon.MapServer)._MapExportEx(exportinputcon, themeState);

        }
        /// <summary>
        /// 图例输出
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        public Stream _MapExportEx2(ExportInputCon exportinputcon, string themeState)
        {
            return InstanceMap(exportinputcon.MapServer)._MapExportEx2(exportinputcon, themeState);

        }
        /// <summary>
        /// 图层条件查询
        /// </summary>
        /// <param name="filterCon">查询条件类</param>
        /// <returns></returns>
        public FindResult _MapConAsk(FILTER_CON filterCon)
        {
            // FILTER_CON carries its own ServerName, which selects the plugin; the whole filter
            // object is then handed over unchanged.
            return InstanceMap(filterCon.ServerName)._MapConAsk(filterCon);
        }

        /// <summary>
        /// 定位几何对象
        /// </summary>
        /// <param name="filterCon">定位条件类</param>
        /// <returns></returns>
        public SnapResult _MapIdentify(FILTER_CON filterCon)
        {
            // Same filterCon.ServerName routing as _MapConAsk, returning the plugin's SnapResult.
            return InstanceMap(filterCon.ServerName)._MapIdentify(filterCon);
        }
        /// <summary>
        /// 专题分析输出图
        /// </summary>
        /// <param name="schemeCon">专题分析查询条件类</param>
        /// <returns></returns>
        public SchemeResult[] _MapScheme(SCHEME_CON schmeCon)
        {
            // SCHEME_CON supplies the service name through its ServerName field; the plugin's
            // array is returned as is.
            return InstanceMap(schmeCon.ServerName)._MapScheme(schmeCon);
        }
        /// <summary>
        /// 获取单个图层详细信息
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="type">图例取点（1、图层的正常显示 2、图例的正常显示 3、打开连接信息文件）</param>
        /// <returns>属性表信息或者打开连接文件中的信息</returns>
        public LayerInfo _GetLayerInfo(string mapServerName, int layerID, ExportEnum type)
        {
            // type is forwarded without being inspected here.
            return InstanceMap(mapServerName)._GetLayerInfo(mapServerName, layerID, type);
        }
        /// <summary>
        /// Layer query routed by filterCon.ServerName; the FindResult is the plugin's own.
        /// </summary>
        public FindResult _MapQueryLayer(FILTER_CON filterCon)
        {
            return InstanceMap(filterCon.ServerName)._MapQueryLayer(filterCon);
        }
        /// <summary>
        /// Excel export routed by filterCon.ServerName; producing the file is left to the plugin.
        /// </summary>
        public ExportResult _QueryExportToExcel(FILTER_CON filterCon)
        {
            return InstanceMap(filterCon.ServerName)._QueryExportToExcel(filterCon);
        }
        /// <summary>
        /// 专题出图下载
        /// </summary>
        /// <param name="downloadcon">下载条件类</param>
        /// <returns></returns>
        public Downloadlist _MapDownload(DownloadInputCon downloadcon)
        {
            // Here the name is read from downloadcon.mapServerName, a lowercase-initial field,
            // unlike the ServerName fields of the query inputs.
            return InstanceMap(downloadcon.mapServerName)._MapDownload(downloadcon);
        }
        /// <summary>
        /// 修改属性信息
        /// </summary>
        /// <remarks>
        /// 根据输入条件类，修改属性信息
        /// </remarks>
        /// <param name="info">属性修改条件</param>
        /// <returns></returns>
        public ModifyAttResult _ModifyAtt(ModifyAttInfo info)
        {
            // ModifyAttInfo carries the service name in ServerName; the plugin performs the change
            // and builds ModifyAttResult.
            return InstanceMap(info.ServerName)._ModifyAtt(info);
        }
        /// <summary>
        /// Being protected, this multi-layer query is reachable only from this class or a subclass,
        /// not as a public operation.
        /// </summary>
        protected FindResult[] _MulLayerQuery(FILTER_CON filterCon)
        {
            return InstanceMap(filterCon.ServerName)._MulLayerQuery(filterCon);
        }
        /// <summary>
        /// 隐藏属性信息
        /// </summary>
        /// <param name="mapservername">地图服务名</param>
        /// <param name="layername">图层名或者图层ID</param>
        /// <param name="columns">需要隐藏的字段列表，以‘|’分割</param>
        /// <param name="oper">操作类型:hide|show</param>
        /// <returns>SUCCESS|FALCE</returns>
        public string _HideColumns(string mapServerName, string layerName, string columns, string oper, string f)
        {
            string Result = "";
            // The result is exactly what the plugin returns; if InstanceMap throws, the exception
            // propagates and no string is returned.
            Result = InstanceMap(mapServerName)._HideColumns(mapServerName, layerName, columns, oper, f);
            return Result;
        }
        public FindResult[] _LineQuery(string mapServerName, string strLayerID, string strOID)
        {
            FindResult[] FindResults = null;
            // The public name _LineQuery forwards to the plugin method LineQuery; strLayerID and
            // strOID go through as strings without parsing.
            FindResults = InstanceMap(mapServerName).LineQuery(mapServerName, strLayerID, strOID);
            return FindResults;
        }
        /// <summary>
        /// 设备采集
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="nLayerID">图层ID</param>
        /// <param name="filterCon">查询条件类</param>
        /// <returns></returns>
        public string _EquipmentCollect(string mapServerName, long nLayerID, Filter_Con_Geom filterCon)
        {
            string result = "FALSE";
            // FALSE is always overwritten by the plugin's reply; an invalid service name raises a
            // fault instead of returning FALSE.
            result = InstanceMap(mapServerName).EquipmentCollect(mapServerName, nLayerID, filterCon);
            return result;
        }
        /// <summary>
        /// 多图层查询设备采集
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="LayerIDs">图层ID，以“,”分割</param>
        /// <param name="FilterCon">务条件类</param>
        /// <returns></returns>
		public string	_DesignatedDeviceCollect(string MapServerName, string LayerIDs, Filter_Con_Geom FilterCon)
        {
            string result = "FALSE";
            // LayerIDs stays one string here; splitting it into layers is left to the plugin.
            result = InstanceMap(MapServerName).DesignatedDeviceCollect(MapServerName, LayerIDs, FilterCon);
            return result;
        }
        /// <summary>
        /// 单图层查询设备采集
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="LayerID">图层ID，以“,”分割</param>
        /// <param name="LayerFilter">图层查询条件，用于保存查询后剩余的设备</param>
        /// <param name="FilterCon">空间查询条件</param>
        /// <returns>SUCCESS|FALSE</returns>
        public string	_SingleDeviceCollect(string MapServerName, int LayerID, string LayerFilter, Filter_Con_Geom FilterCon)
        {
            string result = "FALSE";
            // LayerFilter and FilterCon are passed through unchanged; FALSE is replaced by
            // whatever the plugin answers.
            result = InstanceMap(MapServerName).SingleDeviceCollect(MapServerName, LayerID, LayerFilter, FilterCon);
            return result;
        }
        #region IServiceBehavior成员

        /// <summary>
        /// No binding parameters are added, so endpoints keep the binding configured for the host.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is created and shared by all channel dispatchers of the host.
            IErrorHandler handler = new FaultErrorHandler();
            //给该段代码定义自己的异常类型
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                // WCF calls ApplyDispatchBehavior while the host opens, so every dispatcher routes
                // unhandled exceptions from all operations through this handler.
                dispatcher.ErrorHandlers.Add(handler);
            }
        }

        /// <summary>
        /// Any service description and host are accepted; nothing is checked before opening.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        #endregion
        #region IDisposable 成员

        /// <summary>
        /// The class holds no fields or resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion

        public FindResult _MapQueryLayerByOID(string mapServerName, string layerId, string OIDs, bool space, bool record)
        {
            // space and record are forwarded as given; what each flag adds to the FindResult is
            // decided by the plugin.
            return InstanceMap(mapServerName)._MapQueryLayerByOID(mapServerName, layerId, OIDs, space, record);
        }
        public FindResult _MapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys)
        {
            // Same as _MapQueryLayerByOID plus propertys, forwarded as the field list string.
            return InstanceMap(mapServerName)._MapQueryLayerByOIDList(mapServerName, layerId, OIDs, space, record, propertys);
        }
        public ExportExcelResult _ExportMapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys)
        {
            // Same arguments as _MapQueryLayerByOIDList, but the plugin returns an
            // ExportExcelResult instead of a FindResult.
            return InstanceMap(mapServerName)._ExportMapQueryLayerByOIDList(mapServerName, layerId, OIDs, space, record, propertys);
        }

        #region IMapFactory成员

        public FindResult QuryMapLayerFeaturesSpaceInfo(FILTER_CON filterCon, string customfields)
        {
            // The service name comes from filterCon.ServerName; customfields is passed through as
            // a raw string.
            return InstanceMap(filterCon.ServerName).QuryMapLayerFeaturesSpaceInfo(filterCon, customfields);
        }

        /// <summary>
        /// 增加用户资料下用户过滤条件
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="isNet">用户级别</param>
        /// <param name="loginUserName">登录用户名</param>
        /// <param name="whereStr">用户添加过滤条件</param>
        /// <returns>成功：SUCCESS,失败：FALSE</returns>
        public OperateQueryWhereStrResult _InsertQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName, string whereStr)
        {
            // The underscore-prefixed public name maps to the plugin's InsertQueryWhereStr;
            // whereStr reaches the plugin without any checking here.
            return InstanceMap(mapServerName).InsertQueryWhereStr(mapServerName, layerName, isNet, loginUserName, whereStr);
        }

        /// <summary>
        /// 获取某个地图的某个图层的过滤条件
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="isNet">用户级别</param>
        /// <param name="loginUserName">登录用户名</param>
        /// <returns>过滤条件结果：Value</returns>
        public GetQueryWhereStrResult _GetQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName)
        {
            return InstanceMap(mapServerName).GetQueryWhereStr(mapServerName, layerName, isNet, loginUserName);
        }

        /// <summary>
        /// 删除用户资料下级别过滤条件
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="isNet">用户级别</param>
        /// <param name="loginUserName">登录用户名</param>
        /// <returns>成功：SUCCESS,失败：FALSE</returns>
        public OperateQueryWhereStrResult _DeleteQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName)
        {
            // isNet is a string, not a bool, and is forwarded without conversion.
            return InstanceMap(mapServerName).DeleteQueryWhereStr(mapServerName, layerName, isNet, loginUserName);
        }

        /// <summary>
        /// 获取图层标注信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="bbox">当前图幅地图范围</param>
        /// <param name="height">高(为请求图片相应的高度值)</param>
        /// <param name="width">宽(为请求图片相应的宽度值)</param>
        /// <returns></returns>
        public GetDispLabelOperResult _GetDispLabel(string mapServerName, string layerID, string bbox, string height, string width)
        {
            // bbox, height and width stay strings; no parsing or range checking happens before the
            // plugin receives them.
            return InstanceMap(mapServerName)._GetDispLabel(mapServerName, layerID, bbox, height, width);
        }
        /// <summary>
        /// 获取专题列表信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="userid">请求用户的ID</param>
        /// <returns></returns>
        public GetThemeListOperResult _GetThemeList(string mapServerName, string userid)
        {
            // Unlike the interface signature, userid has no default here, so callers of this class
            // must supply it.
            return InstanceMap(mapServerName)._GetThemeList(mapServerName, userid);
        }
        /// <summary>
        /// 获取动态注记专题列表信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="userid">请求用户名</param>
        /// <returns></returns>
        public GetDynamicAnnotationListOperResult _GetDynamicAnnotationList(string mapServerName, string userid)
        {
            return InstanceMap(mapServerName)._GetDynamicAnnotationList(mapServerName, userid);
        }
        public Stream _DynamicAnnotationMapExport(ExportInputCon exportinputcon, string themeState)
        {
            // Routed by exportinputcon.MapServer like the other export methods, with themeState
            // passed along.
            return InstanceMap(exportinputcon.MapServer)._DynamicAnnotationMapExport(exportinputcon,themeState);
        }
        /// <summary>
        /// 等值线图输出
        /// </summary>
        /// <remarks>
        /// Bbox格式：xmin,ymin,xmax,ymax
        /// </remarks>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="bbox">查询范围</param>
        /// <param name="size">图片的高和宽用逗号分割，如：800或者800,600</param>
        /// <param name="layers">等值线图层名称，多个图层名称采用逗号分割，</param>
        /// <param name="fieldNames">等值线值的字段名，多个图层对应的字段名采用逗号分割，</param>
        /// <returns></returns>
        public Stream _IsobarExport(string mapServerName, string bbox, string size, string layers, string fieldNames)
        {
            // size, layers and fieldNames are forwarded without splitting on commas; pairing each
            // layer with its field is left to the plugin.
            return InstanceMap(mapServerName)._IsobarExport(mapServerName, bbox, size, layers, fieldNames);
        }
        #endregion
        #endregion
    }
}
