using System;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
namespace Peldavia.MapGISCitySvr.Map
{
    /// <summary>
    /// 数据内容服务接口
    ///一般为每个服务对应一个WebService。
    ///故每个服务的实例只针对一个服务。
    /// </summary>
    public interface IMapFactory : IServiceFactory, ICloneable
	{
        /// <summary>
        /// 获取要素信息
        /// </summary>
        /// <param name="filterCon">查询条件类</param>
        /// <param name="customfields">自定义字段</param>
        /// <returns></returns>
        FindResult QuryMapLayerFeaturesSpaceInfo(FILTER_CON filterCon, string customfields);
        #region 接口实现
        /// <summary>
        /// 获取地图信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="userid">请求用户的ID</param>
        /// <returns>地图信息类</returns>
		MapInfo _GetMapInfo(string mapServerName, string userid = "");
        /// <summary>
        /// 获取单个图层详细信息
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="type">图例取点（1、图层的正常显示 2、图例的正常显示 3、打开连接信息文件）</param>
        /// <returns>属性表信息或者打开连接文件中的信息</returns>
        LayerInfo _GetLayerInfo(string mapServerName, int layerID, ExportEnum type);
        /// <summary>
        /// 图例输出
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        Stream _MapExport(ExportInputCon exportinputcon, string themeState);
        /// <summary>
        /// 图例输出2
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        Stream _MapExport2(ExportInputCon exportinputcon, string themeState);
        /// <summary>
        /// 图例输出
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        Stream _MapExportEx(ExportInputCon exportinputcon, string themeState);
        /// <summary>
        /// 图例输出2
        /// </summary>
        /// <param name="inputcon">输入参数类</param>
        /// <returns></returns>
        Stream _MapExportEx2(ExportInputCon exportinputcon, string themeState);
        /// <summary>
        /// 图层条件查询
        /// </summary>
        /// <param name="filterCon">查询条件类</param>
        /// <returns></returns>
        FindResult _MapConAsk(FILTER_CON filterCon);
        /// <summary>
        /// 定位几何对象
        /// </summary>
        /// <param name="filterCon">定位条件类</param>
        /// <returns></returns>
        SnapResult _MapIdentify(FILTER_CON filterCon);
        /// <summary>
        /// 专题分析输出图
        /// </summary>
        /// <param name="schemeCon">专题分析查询条件类</param>
        /// <returns></returns>
        SchemeResult[] _MapScheme(SCHEME_CON schmeCon);
        /// <summary>
        /// 图层查询
        /// </summary>
        /// <param name="filterCon">查询条件类</param>
        /// <returns></returns>
        FindResult _MapQueryLayer(FILTER_CON filterCon);

        /// <summary>
        /// 专题出图下载
        /// </summary>
        /// <param name="downloadcon">下载条件类</param>
        /// <returns></returns>
        Downloadlist _MapDownload(DownloadInputCon printcon);
        /// <summary>
        /// 修改属性信息
        /// </summary>
        /// <remarks>
        /// 根据输入条件类，修改属性信息
        /// </remarks>
        /// <param name="info">属性修改条件</param>
        /// <returns></returns>
        ModifyAttResult _ModifyAtt(ModifyAttInfo info);
        /// <summary>
        /// 多条件查询
        /// </summary>
        /// <param name="filterCon">查询条件类</param>
        /// <returns></returns>
        FindResult[] _MulLayerQuery(FILTER_CON filterCon);
        /// <summary>
        /// 导出选择的属性数据到excel表中
        /// </summary>
        /// <param name="filterCon">查询条件类</param>
        /// <returns></returns>
        ExportResult _QueryExportToExcel(FILTER_CON filterCon);
        #endregion
        #region 扩展

        /// <summary>
        /// 隐藏属性信息
        /// </summary>
        /// <param name="mapservername">地图服务名</param>
        /// <param name="layername">图层名或者图层ID</param>
        /// <param name="columns">需要隐藏的字段列表，以‘|’分割</param>
        /// <param name="oper">操作类型:hide|show</param>
        /// <returns>SUCCESS|FALCE</returns>
        string _HideColumns(string mapServerName, string layerName, string columns, string oper, string f);
        /// <summary>
        /// 选线查询功能
        /// </summary>
        /// <param name="mapservername"></param>
        /// <param name="layerid"></param>
        /// <param name="oidlists"></param>
        /// <returns></returns>
        FindResult[] LineQuery(string mapServerName, string strLayerID, string strOID);
        /// <summary>
        /// 通过OID查询
        /// </summary>
        /// <remarks>
        /// 通过OID查询
        /// </remarks>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerId">图层id</param>
        /// <param name="OIDs">OID</param>
        /// <returns></returns>
        FindResult _MapQueryLayerByOID(string mapServerName, string layerId, string OIDs, bool space, bool record);
        /// <summary>
        /// 通过OID查询
        /// </summary>
        /// <remarks>
        /// 通过OID查询
        /// </remarks>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerId">图层id</param>
        /// <param name="OIDs">OID</param>
        /// <param name="queryFields">采用","分割的字段列表，"*"代表全部字段</param>
        /// <returns></returns>
        FindResult _MapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys);

        /// <summary>
        /// This takes the same arguments as _MapQueryLayerByOIDList, and MapService forwards both
        /// unchanged. Implementations should accept the same OIDs and field-list forms for the
        /// export as for the query.
        /// </summary>
        ExportExcelResult _ExportMapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys);

        /// <summary>
        /// 设备采集
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="nLayerID">图层ID</param>
        /// <param name="filterCon">查询条件类</param>
        /// <returns></returns>
        string EquipmentCollect(string mapServerName, long nLayerID, Filter_Con_Geom filterCon);
        /// <summary>
        /// 多图层查询设备采集
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="LayerIDs">图层ID，以“,”分割</param>
        /// <param name="FilterCon">务条件类</param>
        /// <returns></returns>
        string DesignatedDeviceCollect(string MapServerName, string LayerIDs, Filter_Con_Geom FilterCon);
        /// <summary>
        /// 单图层查询设备采集
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="LayerID">图层ID，以“,”分割</param>
        /// <param name="LayerFilter">图层查询条件，用于保存查询后剩余的设备</param>
        /// <param name="FilterCon">空间查询条件</param>
        /// <returns>SUCCESS|FALSE</returns>
        string SingleDeviceCollect(string MapServerName, int LayerID, string LayerFilter, Filter_Con_Geom FilterCon);
        /// <summary>
        /// 增加用户资料下用户过滤条件
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="isNet">用户级别</param>
        /// <param name="loginUserName">登录用户名</param>
        /// <param name="whereStr">用户添加过滤条件</param>
        /// <returns>成功：SUCCESS,失败：FALSE</returns>
        OperateQueryWhereStrResult InsertQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName, string whereStr);

        /// <summary>
        /// 获取某个地图的某个图层的过滤条件
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="isNet">用户级别</param>
        /// <param name="loginUserName">登录用户名</param>
        /// <returns>过滤条件结果：Value</returns>
        GetQueryWhereStrResult GetQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName);

        /// <summary>
        /// 删除用户资料下级别过滤条件
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="isNet">用户级别</param>
        /// <param name="loginUserName">登录用户名</param>
        /// <returns>成功：SUCCESS,失败：FALSE</returns>
        OperateQueryWhereStrResult DeleteQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName);
        /// <summary>
        /// 获取图层标注信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="bbox">当前图幅地图范围</param>
        /// <param name="height">高(为请求图片相应的高度值)</param>
        /// <param name="width">宽(为请求图片相应的宽度值)</param>
        /// <returns></returns>
        GetDispLabelOperResult _GetDispLabel(string mapServerName, string layerID, string bbox, string height, string width);
        /// <summary>
        /// 获取专题列表信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="userid">请求用户的ID</param>
        /// <returns></returns>
        GetThemeListOperResult _GetThemeList(string mapServerName, string userid = "");
        /// <summary>
        /// 获取动态注记专题列表信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="userid">请求用户名</param>
        /// <returns></returns>
        GetDynamicAnnotationListOperResult _GetDynamicAnnotationList(string mapServerName, string userid = "");
        /// <summary>
        /// 动态注记出图
        /// </summary>
        /// <param name="exportinputcon"></param>
        /// <param name="themeState"></param>
        /// <returns></returns>
        Stream _DynamicAnnotationMapExport(ExportInputCon exportinputcon, string themeState);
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
        Stream _IsobarExport(string mapServerName, string bbox, string size, string layers, string fieldNames);
        #endregion
	}
}
