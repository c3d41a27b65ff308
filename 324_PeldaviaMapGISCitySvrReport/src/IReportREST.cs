using System;
using System.ServiceModel;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// IReportREST 的摘要说明
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IReportREST
    {
        /// <summary>
        /// 保单字段限制查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerid">查询图层</param>
        /// <param name="geometry">空间范围</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <param name="inSR">几何图形投影类型(0,84,1,地图2000)--几何图形必需属性</param>
        /// <param name="guid">保单guid</param>
        /// <param name="fields">字段串，逗号隔开，用于查询保单图层的相应字段</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/fieldlimit?layerid={layerid}&guid={guid}&fields={fields}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        FieldLimitResult GetFieldLimit(string mapServerName, string layerid, string geometry, string geometryType, string inSR, string guid, string fields, string f);

        /// <summary>
        /// 图层新建保单查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerId">图层名</param>
        /// <param name="operation">操作类型（0.保费（查询收集情况） 1.查勘 2.照会 3.补充材料 4.理赔核查 5.查询理算 6.理算复议 7.复议调查 8.理算分值 9.审批 10.审批修改 11.案件审核 12.通知打款 13.归档 14.案件查询 15.作废 16.处理 17.取消处理 18.投诉处理 19.取消投诉处理 20.已预约 21.预约过期 22.取消预约 23.非正常案件）</param>
        /// <param name="reportName">保单名</param>
        /// <param name="xFields">X权值字段</param>
        /// <param name="yFields">Y权值字段</param>
        /// <param name="reportType">属性信息（xfield 与 yField如何组合发布）</param>
        /// <param name="geometryType">空间范围（几何类型）（四选一）</param>
        /// <param name="geometry">空间范围（几何图形）（四选一）</param>
        /// <param name="inSR">空间范围投影（几何图形的坐标系）--几何图形必需属性</param>
        /// <param name="text">关键字（四选一）</param>
        /// <param name="where">where条件（四选一）</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="entrust">是否委托</param>
        /// <param name="entrustStTime">委托起始时间</param>
        /// <param name="entrustRate">委托刷新频率（单位分钟）</param>
        /// <param name="f">格式(支持xml,json)</param>
        /// <param name="limitPolygon">约束多边形几何图形</param>
        /// <param name="limitType">约束几何图形类型（Bound / ResultsBound...）</param>
        /// <param name="limitSR">约束几何图形投影类型</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/layerReport?operation={operation}&layerId={layerId}&reportName={reportName}&xFields={xFields}&yFields={yFields}&reportType={reportType}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&entrust={entrust}&entrustStTime={entrustStTime}&entrustRate={entrustRate}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        LayerReport OperationLayerReport(string mapServerName, string layerId, string operation, string reportName, string xFields, string yFields, string reportType, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, bool entrust, string entrustStTime, string entrustRate, string f, string limitPolygon, string limitType, int limitSR);


        /// <summary>
        /// 保单查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="guid">保单guid(多条件通过guid串查询)</param>
        /// <param name="xFields">X分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="yFields">Y分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="reportType">xfield 与 yField如何组合发布</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/StatReport?guid={guid}&xFields={xFields}&yFields={yFields}&reportType={reportType}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult StatReport(string mapServerName, string guid, string xFields, string yFields, string reportType, string f);

        /// <summary>
        /// 直接从图层统计
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="geometryType">空间范围（几何类型）（四选一）</param>
        /// <param name="geometry">空间范围（几何图形）（四选一）</param>
        /// <param name="inSR">空间范围投影（几何图形的坐标系）--几何图形必需属性</param>
        /// <param name="text">关键字（四选一）</param>
        /// <param name="where">where条件（四选一）</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="xFields">X分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="yFields">Y分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="reportType">xfield 与 yField如何组合发布</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/DirectStatistics?layerId={layerId}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&xFields={xFields}&yFields={yFields}&reportType={reportType}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult DirectStatistics(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, string xFields, string yFields, string reportType, string f);

        /// <summary>
        /// 查询条件以POST方式传入
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/ReportServer/DirectStatistics")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult DirectStatisticsPost(string mapServerName, Stream stream);

        /// <summary>
        /// 直接从图层统计(特设，部分统计结果为0时，直接当做无类型号，屏蔽不显示)
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="geometryType">空间范围（几何类型）（四选一）</param>
        /// <param name="geometry">空间范围（几何图形）（四选一）</param>
        /// <param name="inSR">空间范围投影（几何图形的坐标系）--几何图形必需属性</param>
        /// <param name="text">关键字（四选一）</param>
        /// <param name="where">where条件（四选一）</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="xFields">X分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="yFields">Y分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="reportType">xfield 与 yField如何组合发布</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/DirectStatistics_SX?layerId={layerId}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&xFields={xFields}&yFields={yFields}&reportType={reportType}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult DirectStatistics_SX(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, string xFields, string yFields, string reportType, string f);

        /// <summary>
        /// 查询条件以POST方式传入(因为有统计结果为0的记录要屏蔽掉）
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/ReportServer/DirectStatistics_SX")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult DirectStatistics_SXPost(string mapServerName, Stream stream);

        /// <summary>
        ///直接从多个图层统计（多个图层统计条件一样）
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="stream">查询条件（layerId、geometryType、geometry、where、xFields、yFields、reportType）</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/ReportServer/MulLayerDirectStatistics")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult MulLayerDirectStatistics(string mapServerName, Stream stream);

        /// <summary>
        /// 图层保单查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层名组</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/layerReports?layerId={layers}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        LayerReport[] QueryLayerReport(string mapServerName, string layers, string f);


        /// <summary>
        /// 获取委托保单
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="guid">委托guid</param>
        /// <param name="reportName">保单名</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/GetEntrustResult?guid={guid}&reportName={reportName}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult QueryEntrustResult(string mapServerName, string guid, string reportName, string f);

        /// <summary>
        /// 获取委托保单
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层名组</param>
        /// <param name="reportName">保单名</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/entrustLayerReport?layers={layers}&reportName={reportName}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        string QueryEntrustReport(string mapServerName, string layers, string reportName, string f);


        /// <summary>
        /// 自定义保单(通过字典保单信息生成保单)
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="loadCode">字典表对应的加载编码（用于读取字段，生成保单）</param>
        /// <param name="reportParm">包含主体编码，保单名称，保单生属主体类型键值对(多个键值对，分号隔开) 例如 MCode=1;MType=1;RName=1 表示对象编码为1保单名称为1类型为1的保单同时查询保单）</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/extendReport?loadCode={loadCode}&reportParm={reportParm}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        string ExtendReport(string mapServerName, string loadCode, string reportParm, string f);


        /// <summary>
        /// 获取委托保单（同过过滤条件设置）
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerId">图层名</param>
        /// <param name="geometryType">空间范围（几何类型）（四选一）</param>
        /// <param name="geometry">空间范围（几何图形）（四选一）</param>
        /// <param name="inSR">空间范围投影（几何图形的坐标系）--几何图形必需属性</param>
        /// <param name="where">where条件（四选一）</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="reportName">保单名</param>
        /// <param name="f">格式(支持xml,json)</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/GetEntrustResultByFilter?layerId={layerId}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}&where={where}&spatialRel={spatialRel}&reportName={reportName}&f={f}")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        ReportResult QueryEntrustResultByFilter(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string where, string spatialRel, string reportName, string f);

        /// <summary>
        /// 返回"获取核载信息"统计结果（默认统计web.xml中配置的图层）
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReportServer/GetPreinstallStatisticsResult")]
        [CityOperationInterceptor(InterceptionType.宏图接口层)]
        PreinstallStatisticsResult GetPreinstallStatisticsResult(string mapServerName);

    }


}
