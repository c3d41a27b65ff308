/*
 * Exposes the report operations as WCF REST endpoints and turns each request into a call on the
 * inherited ReportService methods, which look up the plug-in for the map server and forward the
 * call. The GET handlers mostly lowercase the server name and pass their arguments on, sometimes
 * packing them into a LayerReport, ReportFieldLimit or FILTER_CON first. The three POST handlers
 * read a form-style body from the stream, unescape each field, fill missing fields with defaults
 * and then reuse a GET handler or call ReportService directly. ConcurrencyMode.Multiple lets WCF
 * run several calls at once on one instance; this class holds no instance fields, and the only
 * shared state it touches is the static Tools.QueryList.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// 服务类
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ReportREST : ReportService, IReportREST
    {

        /// <summary>
        /// 保单字段限制查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerid">查询图层</param>
        /// <param name="geometry">空间范围</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <param name="InSR">几何图形投影类型(0,84,1,地图2000)--几何图形必需属性</param>
        /// <param name="guid">保单guid</param>
        /// <param name="fields">字段串，逗号隔开，用于查询保单图层的相应字段</param>
        /// <param name="f">格式(支持xml,json)</param>
        public FieldLimitResult GetFieldLimit(string mapServerName, string layerid, string geometry, string geometryType,string InSR, string guid,string fields,string f)
        {
            // No ToLower is applied here, so the ReportFieldLimit receives the name as the client
            // sent it; InstanceMap lowercases only its own copy for the lookup. InSR stays a
            // string in this operation, unlike the int inSR of the other operations.
            ReportFieldLimit param = new ReportFieldLimit(mapServerName, layerid, geometryType, geometry, InSR, guid, fields, f);
            // ReportService._GetFieldLimit picks the plug-in from the ServerName carried inside
            // param, so no separate server argument is needed.
            return this._GetFieldLimit(param);
        }

        /// <summary>
        /// 图层新建保单查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerId">图层名</param>
        /// <param name="operation">操作类型（0.保险 1.退保 2.理赔 3.再保险 4.保全(预约) 5保全(取消预约) 6保全(处理) 7保全(取消处理)）</param>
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
        public LayerReport OperationLayerReport(string mapServerName, string layerId, string operation, string reportName, string xFields, string yFields, string reportType, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, bool entrust, string entrustStTime, string entrustRate, string f, string limitPolygon, string limitType, int limitSR)
        {
            // The server name is lowercased before it goes into the LayerReport, so the plug-in
            // sees the lowercase form. A null mapServerName throws NullReferenceException at
            // ToLower before any plug-in is reached.
            LayerReport layerreport = new LayerReport(mapServerName.ToLower(), layerId, operation, reportName, xFields, yFields, reportType, geometryType, geometry, inSR, text, where, spatialRel, entrust, entrustStTime, entrustRate, f);
            // _OperationLayerReport reads the server name back from the report's ServerName to
            // choose the plug-in and returns whatever LayerReport the plug-in produces.
            return this._OperationLayerReport(layerreport);
        }


        /// <summary>
        /// 图层保单查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层名组</param>
        /// <param name="f">格式(支持xml,json)</param>
        public LayerReport[] QueryLayerReport(string mapServerName, string layers, string f)
        {
            // InstanceMap lowercases only its local copy for the lookup, so this ToLower is what
            // makes the plug-in method itself receive the lowercase name, e.g. CityMap arrives as
            // citymap.
            return this._QueryLayerReport(mapServerName.ToLower(), layers, f);
        }


        /// <summary>
        /// 获取委托保单
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层名组</param>
        /// <param name="reportName">保单名</param>
        /// <param name="f">格式(支持xml,json)</param>
        public string QueryEntrustReport(string mapServerName, string layers, string reportName, string f)
        {
            // The same pattern applies here: the name is lowercased, and the other arguments are
            // forwarded unchanged.
            return this._QueryEntrustReport(mapServerName.ToLower(), layers, reportName, f);
        }

        /// <summary>
        /// 自定义保单(通过字典保单信息生成保单)
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="loadCode">字典表对应的加载编码（用于读取字段，生成保单）</param>
        /// <param name="reportParm">包含主体编码，保单名称，保单生属主体类型键值对(多个键值对，分号隔开) 例如 MCode=1;MType=1;RName=1 表示对象编码为1保单名称为1类型为1的保单同时查询保单）</param>
        /// <param name="f">格式(支持xml,json)</param>
        public string ExtendReport(string mapServerName, string loadCode,string reportParm, string f)
        {
            return this._ExtendReport(mapServerName.ToLower(), loadCode, reportParm, f);
        }

        /// <summary>
        /// 获取委托保单
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="guid">委托guid</param>
        /// <param name="reportName">保单名</param>
        /// <param name="f">格式(支持xml,json)</param>
        public ReportResult QueryEntrustResult(string mapServerName, string guid, string reportName, string f)
        {
            // This is the path QueryEntrustResultByFilter reuses, but here the client supplies the
            // guid itself.
            return this._QueryEntrustResult(mapServerName.ToLower(), guid, reportName, f);
        }

        /// <summary>
        /// 保单查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="guid">保单guid(多条件通过guid串查询)</param>
        /// <param name="xFields">X分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="yFields">Y分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="reportType">xfield 与 yField如何组合发布</param>
        /// <param name="f">格式(支持xml,json)</param>
        public ReportResult StatReport(string mapServerName, string guid, string xFields, string yFields, string reportType, string f)
        {
            return this._StatReport(mapServerName.ToLower(), guid, xFields, yFields, reportType, f);
        }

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
        public ReportResult DirectStatistics(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, string xFields, string yFields, string reportType, string f)
        {
            // Wraps the query inputs in a FILTER_CON and fills its remaining slots with fixed
            // values (0, false, 0 and three empty strings). The lowercased server name goes both
            // into the filter and, separately, to _DirectStatistics.
            FILTER_CON filtercon = new FILTER_CON(mapServerName.ToLower(), layerId, geometryType, geometry, inSR, 0, text, where, spatialRel, false, 0, "","","",f);
            return this._DirectStatistics(mapServerName.ToLower(), filtercon, xFields, yFields, reportType, f);

        }

        /// <summary>
        /// 查询条件以POST方式传入
        /// </summary>
        public ReportResult DirectStatisticsPost(string mapServerName, Stream stream)
        {
            // Reads the whole body as UTF-8 and hands it to Tools.FillFromString, which returns
            // the name/value pairs that are looked up by key below.
            System.Collections.Specialized.NameValueCollection nvcParam = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            // Each present value is passed through Uri.UnescapeDataString, which turns %XX
            // sequences back into characters, e.g. a%3D1 becomes a=1. An absent key yields an
            // empty string.
            string geometryType = nvcParam["geometryType"] != null ? Uri.UnescapeDataString(nvcParam["geometryType"].ToString()) : "";
            string geometry = nvcParam["geometry"] != null ? Uri.UnescapeDataString(nvcParam["geometry"].ToString()) : "";
            // A missing inSR becomes -1. A present value must parse as an integer after
            // unescaping; otherwise int.Parse throws FormatException, or OverflowException beyond
            // the Int32 range, and the request fails before any plug-in is reached.
            int inSR = nvcParam["inSR"] != null ? int.Parse(Uri.UnescapeDataString(nvcParam["inSR"].ToString())) : -1;
            string layerId = nvcParam["layerId"] != null ? Uri.UnescapeDataString(nvcParam["layerId"].ToString()) : "";
            string text = nvcParam["text"] != null ? Uri.UnescapeDataString(nvcParam["text"].ToString()) : "";
            string where = nvcParam["where"] != null ? Uri.UnescapeDataString(nvcParam["where"].ToString()) : "";
            string spatialRel = nvcParam["spatialRel"] != null ? Uri.UnescapeDataString(nvcParam["spatialRel"].ToString()) : "";
            string xFields = nvcParam["xFields"] != null ? Uri.UnescapeDataString(nvcParam["xFields"].ToString()) : "";
            string yFields = nvcParam["yFields"] != null ? Uri.UnescapeDataString(nvcParam["yFields"].ToString()) : "";
            string reportType = nvcParam["reportType"] != null ? Uri.UnescapeDataString(nvcParam["reportType"].ToString()) : "";
            string f = nvcParam["f"] != null ? Uri.UnescapeDataString(nvcParam["f"].ToString()) : "";
            // Delegates to the GET handler, so the same FILTER_CON construction and lowercasing
            // apply. mapServerName comes from the URI path, not from the body.
            return DirectStatistics(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, xFields, yFields, reportType, f);
        }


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
        public ReportResult DirectStatistics_SX(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, string xFields, string yFields, string reportType, string f)
        {
            // Builds the same FILTER_CON as DirectStatistics; the only difference is which
            // ReportService method receives it.
            FILTER_CON filtercon = new FILTER_CON(mapServerName.ToLower(), layerId, geometryType, geometry, inSR, 0, text, where, spatialRel, false, 0,"","","",f);
            // _DirectStatistics_SX runs the normal statistics and then drops each row whose last
            // value is empty or not above zero.
            return this._DirectStatistics_SX(mapServerName.ToLower(), filtercon, xFields, yFields, reportType, f);

        }

        /// <summary>
        /// 查询条件以POST方式传入(特设，部分统计结果为0时，直接当做无类型号，屏蔽不显示)
        /// </summary>
        public ReportResult DirectStatistics_SXPost(string mapServerName, Stream stream)
        {
            // Body parsing mirrors DirectStatisticsPost field for field, including the -1 default
            // when inSR is missing.
            System.Collections.Specialized.NameValueCollection nvcParam = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            string geometryType = nvcParam["geometryType"] != null ? Uri.UnescapeDataString(nvcParam["geometryType"].ToString()) : "";
            string geometry = nvcParam["geometry"] != null ? Uri.UnescapeDataString(nvcParam["geometry"].ToString()) : "";
            int inSR = nvcParam["inSR"] != null ? int.Parse(Uri.UnescapeDataString(nvcParam["inSR"].ToString())) : -1;
            string layerId = nvcParam["layerId"] != null ? Uri.UnescapeDataString(nvcParam["layerId"].ToString()) : "";
            string text = nvcParam["text"] != null ? Uri.UnescapeDataString(nvcParam["text"].ToString()) : "";
            string where = nvcParam["where"] != null ? Uri.UnescapeDataString(nvcParam["where"].ToString()) : "";
            string spatialRel = nvcParam["spatialRel"] != null ? Uri.UnescapeDataString(nvcParam["spatialRel"].ToString()) : "";
            string xFields = nvcParam["xFields"] != null ? Uri.UnescapeDataString(nvcParam["xFields"].ToString()) : "";
            string yFields = nvcParam["yFields"] != null ? Uri.UnescapeDataString(nvcParam["yFields"].ToString()) : "";
            string reportType = nvcParam["reportType"] != null ? Uri.UnescapeDataString(nvcParam["reportType"].ToString()) : "";
            string f = nvcParam["f"] != null ? Uri.UnescapeDataString(nvcParam["f"].ToString()) : "";
            // Reuses the GET handler, so the zero-row filtering is done in one place only.
            return DirectStatistics_SX(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, xFields, yFields, reportType, f);
        }

        /// <summary>
        /// 直接从多个图层统计（多个图层统计条件一样）
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        public ReportResult MulLayerDirectStatistics(string mapServerName, Stream stream)
        {
            // Only seven keys are read from this body. inSR, text, spatialRel and f are not taken,
            // because _MulLayerDirectStatistics has no parameters for them.
            System.Collections.Specialized.NameValueCollection nvcParam = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            string geometryType = nvcParam["geometryType"] != null ? Uri.UnescapeDataString(nvcParam["geometryType"].ToString()) : "";
            string geometry = nvcParam["geometry"] != null ? Uri.UnescapeDataString(nvcParam["geometry"].ToString()) : "";
            string layerId = nvcParam["layerId"] != null ? Uri.UnescapeDataString(nvcParam["layerId"].ToString()) : "";
            string where = nvcParam["where"] != null ? Uri.UnescapeDataString(nvcParam["where"].ToString()) : "";
            string xFields = nvcParam["xFields"] != null ? Uri.UnescapeDataString(nvcParam["xFields"].ToString()) : "";
            string yFields = nvcParam["yFields"] != null ? Uri.UnescapeDataString(nvcParam["yFields"].ToString()) : "";
            string reportType = nvcParam["reportType"] != null ? Uri.UnescapeDataString(nvcParam["reportType"].ToString()) : "";
            // Calls ReportService directly without building a FILTER_CON; the lowercased name
            // reaches both InstanceMap and the plug-in method.
            return this._MulLayerDirectStatistics(mapServerName.ToLower(), layerId, geometryType, geometry, where, xFields, yFields, reportType);

        }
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
        public ReportResult QueryEntrustResultByFilter(string mapServerName,string layerId,string geometryType,string geometry,int inSR,string where,string spatialRel,string reportName,string f)
        {
            // The text slot is given an empty string, so only geometry, where and spatialRel can
            // narrow this query.
            FILTER_CON filtercon = new FILTER_CON(mapServerName.ToLower(), layerId, geometryType, geometry, inSR, 0, "", where, spatialRel, false, 0, "","","",f);
            // A fresh GUID per request keeps keys distinct, so concurrent requests do not collide
            // on the same key when adding to the shared list.
            string guid = System.Guid.NewGuid().ToString();
            // The filter is stored under the GUID before the query runs; that GUID is the only
            // link the later _QueryEntrustResult call receives to reach it.
            Tools.QueryList.Add(guid, filtercon);
            // Takes the same entrusted-result path as QueryEntrustResult, but uses the GUID just
            // registered instead of one supplied by the client.
            return this._QueryEntrustResult(mapServerName.ToLower(), guid, reportName, f);
        }


        /// <summary>
        /// 返回"获取核载信息"统计结果（默认统计web.xml中配置的图层）
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        public PreinstallStatisticsResult GetPreinstallStatisticsResult(string mapServerName)
        {
            // The name is passed without ToLower. InstanceMap lowercases its own copy for the
            // lookup, and the plug-in method takes no name at all.
            return this._GetPreinstallStatisticsResult(mapServerName);
        }

    }
}
