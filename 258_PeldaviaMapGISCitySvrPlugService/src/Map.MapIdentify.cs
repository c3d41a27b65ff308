/*
 * Runs identify (click) queries, layer lookups and a scheme query against a map service by filling
 * request objects for a GIS server client and turning its replies into result objects.
 * _MapIdentify checks the filter and passes point geometries to _MapIdentifyPoint; otherwise it
 * builds an attribute query whose per-layer filters come from CreateLayerFilter. Both identify
 * paths send one request, drop the reply text up to the first '#', parse the remaining XML into a
 * DataSet, and map its rows to SnapResultItem entries using layer metadata from the map info. Each
 * request method builds its own client from the map's data source settings and returns null if
 * sending throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class Map : Peldavia.MapGISCitySvr.Map.IMapFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 点击查询，提供根据查询条件获取查询结果的能力。
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        public SnapResult _MapIdentify(FILTER_CON filterCon)
        {
            //查询条件合法性判断
            if (null == filterCon || filterCon.ConType != FILTER_CON.FilterConEnum.IDENTIFY.ToString())
            {
                // The filter must exist and be an IDENTIFY condition; anything else ends the call
                // with a fault before any map lookup.
                throw new FaultException("查询条件非法");
            }
            //如果点击查询传入点参数，调用 _MapIdentifyPoint 函数
            if (null != filterCon.GeomCon && filterCon.GeomCon.GeometryType == "Point")
            {
                // Point geometries take the separate point-query path, so the switch below only
                // handles the remaining geometry types that arrive here.
                return _MapIdentifyPoint(filterCon);
            }
            //获取点击查询的地图并检验地图合法性（是否存在）
            var mapInfo = _GetMapInfo(filterCon.ServerName, "");
            if (null == mapInfo)
            {
                throw new FaultException("服务不存在");
            }
            var svrClient = new GisSeverClient();
            // The client connects using the data source DSN and Aux1, which is parsed as an
            // integer; a non-numeric Aux1 makes int.Parse throw here.
            svrClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            // Aux2 of the data source is the map name sent to the server, and the attribute-query
            // operation carries one PwQueryLayer entry per queryable layer.
            var pwQueryOpr = new PwQueryOpr
            {
                mapName = mapInfo.LayersInfo.MapDataSource.Aux2,
                opName = "GVP_QueryOper.AttQuery",
                DataLst = CreateLayerFilter(mapInfo, filterCon.LayerCon)
            };
            if (null == pwQueryOpr.DataLst)
            {
                // Null comes back when the map info or layer condition is missing or the condition
                // yields no layer IDs.
                throw new FaultException("图层设置非法");
            }
            // nCount must match the length of DataLst, because the reply's tables are later paired
            // with DataLst by index.
            pwQueryOpr.nCount = pwQueryOpr.DataLst.Length;
            //设置查询参数
            switch (filterCon.GeomCon.GeometryType)
            {
                case "Point":
                    pwQueryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                    var p = new D_Dot();
                    var point = new MapPoint();
                    var dJl = 0.0;
                    if (!filterCon.GeomCon.GetQueryPoint(out point, out dJl))
                    {
                        throw new FaultException("点击查询参数非法");
                    }
                    p.x = point.X;
                    p.y = point.Y;
                    pwQueryOpr.center = p;
                    pwQueryOpr.dRad = dJl;
                    break;
                case "Polyline":
                case "Polygon":
                    // Polylines are sent as polygon queries; only the first point ring, Pts(0), is
                    // copied, and nPolyLen is set to its point count.
                    pwQueryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                    var dots = new List<D_Dot>();
                    var queryPoints = filterCon.GeomCon.GetQueryPolygon().Pts(0);
                    foreach (var porint in queryPoints)
                    {
                        var dot = new D_Dot
                        {
                            x = porint.X,
                            y = porint.Y
                        };
                        dots.Add(dot);
                    }
                    pwQueryOpr.pPolyXY = dots.ToArray();
                    pwQueryOpr.nPolyLen = dots.Count;
                    break;
                case "Envelope":
                    // The envelope is read four times, once for each bound, and sent as a
                    // rectangle query.
                    pwQueryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                    var rect = new D_Rect
                    {
                        xmin = filterCon.GeomCon.GetQueryEnvelope().XMin,
                        ymin = filterCon.GeomCon.GetQueryEnvelope().YMin,
                        xmax = filterCon.GeomCon.GetQueryEnvelope().XMax,
                        ymax = filterCon.GeomCon.GetQueryEnvelope().YMax
                    };
                    pwQueryOpr.rect = rect;
                    break;
            }
            //获取要素结果集是否携带空间信息
            if (filterCon.ResultCon.ReturnGeometry)
            {
                // bSpaceFlg asks the server to include geometry in the result rows only when the
                // caller requested geometry.
                pwQueryOpr.bSpaceFlg = 1;
            }
            else
            {
                pwQueryOpr.bSpaceFlg = 0;
            }
            pwQueryOpr.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);
            var ds = new DataSet();
            BaseResultInfo result;
            try
            {
                result = svrClient.SendRequest(pwQueryOpr);
            }
            catch
            {
                // Any exception from sending the request is swallowed and reported to the caller
                // as a null result.
                return null;
            }
            if (result.ErrFlag == 1)
            {
                // The raw reply bytes are decoded with Encoding.Default; only the part after the
                // first '#' is XML. If '#' is missing or at index 0, ds stays empty and the method
                // returns a SnapResult with no items.
                result.ResultStr = Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                var n = result.ResultStr.IndexOf("#");
                if (n > 0)
                {
                    result.ResultStr = result.ResultStr.Substring(n + 1);
                    Tools.GetDSFromXML(result.ResultStr, out ds);
                }
                var list = new List<SnapResultItem>();
                for (var i = 0; i < ds.Tables.Count; i++)
                {
                    var itemList = new SnapResultItem();
                    // Table i is taken to belong to DataLst[i]. Example: DataLst layer IDs [5, 9]
                    // give table 0 the metadata of layer 5 and table 1 the metadata of layer 9.
                    var layer = mapInfo.GetFeatureLayerByID(Convert.ToInt32(pwQueryOpr.DataLst[i].layerid));
                    itemList.layerId = layer.ID;
                    itemList.layerName = layer.FeatureName;
                    itemList.displayFieldName = layer.DisplayField;
                    itemList.geometryType = layer.GeometryType;
                    for (var j = 0; j < ds.Tables[i].Rows.Count; j++)
                    {
                        // Each row becomes its own item copied from the per-layer template, so
                        // every row carries the layer ID, name, display field and geometry type.
                        SnapResultItem item = new SnapResultItem(itemList);
                        // Cloning the schema and importing one row yields a single-row table, so
                        // DataTable2Dictionary and Rows[0] below read only the current row.
                        DataTable dataTable = ds.Tables[i].Clone();
                        dataTable.ImportRow(ds.Tables[i].Rows[j]);
                        item.attributes.Atts = Tools.DataTable2Dictionary(dataTable.Copy(), layer.Fields, systemFields);
                        item.value = dataTable.Rows[0][item.displayFieldName].ToString();
                        if (filterCon.ResultCon.ReturnGeometry && dataTable.Columns.Contains("xyPoints"))
                        {
                            var xyPoints = ds.Tables[i].Rows[j]["xyPoints"].ToString();
                            // Semicolon separators in the coordinate string become commas before
                            // parsing, and the geometry uses the spatial reference ID of the
                            // request geometry.
                            xyPoints = xyPoints.Replace(";", ",");
                            if (!string.IsNullOrEmpty(xyPoints))
                            { item.GeomTry = Filter_Con_Geom.StringToGeom(item.geometryType, xyPoints, filterCon.GeomCon.Geom.SpatialReference.ReferenceID); }
                        }
                        list.Add(item);
                    }
                }
                var result2 = new SnapResult { results = list.ToArray() };
                return result2;
            }
            return null;
        }
        /// <summary>
        /// 基于地图服务的点击查询操作
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        protected SnapResult _MapIdentifyPoint(FILTER_CON filterCon)
        {
            // 合法性检验
            if (null == filterCon || filterCon.ConType != FILTER_CON.FilterConEnum.IDENTIFY.ToString())
            {
                // This check repeats the one in _MapIdentify because this protected method can
                // also be called directly.
                throw new FaultException("查询条件非法");
            }
            if (filterCon.GeomCon.GeometryType != "Point")
            {
                throw new FaultException("点击查询传入参数非法");
            }
            //获取数据
            var mapInfo = SvrTool.GetMapInfo(filterCon.ServerName);
            //校验服务
            if (null == mapInfo)
            {
                throw new FaultException("服务不存在");
            }
            var svrClient = new GisSeverClient();
            svrClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            var pwQueryOpr = new PwPntQueryOpr
            {
                mapName = mapInfo.LayersInfo.MapDataSource.Aux2,
                opName = "GVP_QueryOper.PntQuerOpr"
            };
            //设置查询参数
            var dot = new D_Dot();
            // The point-query operation sends the click point plus a scale and a search box
            // instead of per-layer filters.
            var point = filterCon.GeomCon.Geom as MapPoint;
            dot.x = point.X;
            dot.y = point.Y;
            pwQueryOpr.pntDot = dot;
            var oldEnve = new Envelope();
            oldEnve = filterCon.GeomCon.MapExtent;
            var imageDis = new Screen();
            imageDis = filterCon.GeomCon.ImageDisplay;
            // The map units per screen pixel are the larger of the horizontal and vertical ratios.
            // Example: an extent 1000 units wide on a 500-pixel image and 800 units high on 400
            // pixels gives ratio 2 and dScale 0.5.
            var ratio = Math.Max((oldEnve.XMax - oldEnve.XMin) / imageDis.Width, (oldEnve.YMax - oldEnve.YMin) / imageDis.Height);
            pwQueryOpr.dScale = 1 / ratio;
            var rect = new D_Rect();
            // The search box extends the tolerance, given in pixels, into map units on each side
            // of the point. Example: ratio 2 and tolerance 5 give a box 10 units either side of
            // the click point.
            rect.xmin = point.X - double.Parse((ratio * filterCon.GeomCon.Tolerance).ToString());
            rect.xmax = point.X + double.Parse((ratio * filterCon.GeomCon.Tolerance).ToString());
            rect.ymin = point.Y - double.Parse((ratio * filterCon.GeomCon.Tolerance).ToString());
            rect.ymax = point.Y + double.Parse((ratio * filterCon.GeomCon.Tolerance).ToString());
            pwQueryOpr.box = rect;
            // The map info is fetched again here to resolve the layer condition into concrete
            // layer IDs.
            var layerList = new List<int>(filterCon.LayerCon.GetLayerIDs(SvrTool.GetMapInfo(filterCon.ServerName).LayersInfo));
            for (var i = 0; i < layerList.Count; i++)
            {
                // IDs are joined with commas and the trailing comma is then removed. Example:
                // layers [3, 7] give "3,7," and then "3,7".
                pwQueryOpr.LayerIDs += layerList[i];
                pwQueryOpr.LayerIDs += ",";
            }
            if (pwQueryOpr.LayerIDs.Length > 0)
            {
                pwQueryOpr.LayerIDs = pwQueryOpr.LayerIDs.Substring(0, pwQueryOpr.LayerIDs.Length - 1);
            }
            var ds = new DataSet();
            BaseResultInfo result;
            try
            {
                result = svrClient.SendRequest(pwQueryOpr);
            }
            catch
            {
                return null;
            }
            var layerInfo = "";
            if (result.ErrFlag == 1)
            {
                result.ResultStr = Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                var n = result.ResultStr.IndexOf("#");
                if (n > 0)
                {
                    // Here the text before '#' describes the hit layer and the text after it is
                    // the XML attribute data.
                    layerInfo = result.ResultStr.Substring(0, n);
                    result.ResultStr = result.ResultStr.Substring(n + 1);
                    Tools.GetDSFromXML(result.ResultStr, out ds);
                }
                var list = new List<SnapResultItem>();
                var layerStr = layerInfo.Split(new char[] { ',' });
                // The layer prefix must split into exactly three comma-separated parts, and the
                // second is used as the layer ID. A reply without '#' leaves layerInfo empty,
                // which splits into one part and raises this fault.
                if (3 != layerStr.Length)
                {
                    throw new FaultException("点击查询返回格式非法");
                }
                var item = new SnapResultItem();
                var layer = mapInfo.GetFeatureLayerByID(Convert.ToInt32(layerStr[1]));
                item.layerId = layerStr[1];
                item.layerName = layer.FeatureName;
                item.displayFieldName = layer.DisplayField;
                item.geometryType = layer.GeometryType;
                // Only the first table is used, and only its first row supplies the display value
                // and geometry, so a point query returns at most one item.
                DataTable dt = ds.Tables[0].Copy();
                item.attributes.Atts = Tools.DataTable2Dictionary(dt.Copy(), layer.Fields, systemFields);
                // The display field is looked up under a name with '$', '&' and '!' replaced by
                // placeholder strings. The value read is mapped back by swapping the placeholders
                // for the original characters.
                if (dt.Columns.Contains(item.displayFieldName.Replace("$", "华丽的美元符号替换符").Replace("&", "华丽的邮件符号替换符").Replace("!", "华丽的惊叹号替换符")))
                {
                    string temp = item.displayFieldName.Replace("$", "华丽的美元符号替换符");
                    temp = temp.Replace("&", "华丽的邮件符号替换符");
                    temp = temp.Replace("!", "华丽的惊叹号替换符");
                    item.value = dt.Rows[0][temp].ToString().Replace("华丽的美元符号替换符", "$");
                    item.value = item.value.Replace("华丽的邮件符号替换符", "&");
                    item.value = item.value.Replace("华丽的惊叹号替换符", "!");
                }
                // Unlike _MapIdentify, geometry is parsed whenever an xyPoints column exists,
                // whatever ReturnGeometry says.
                if (dt.Columns.Contains("xyPoints"))
                {
                    string xyPoints = dt.Rows[0]["xyPoints"].ToString();
                    xyPoints = xyPoints.Replace(";", ",");
                    if (!string.IsNullOrEmpty(xyPoints))
                    { item.GeomTry = Filter_Con_Geom.StringToGeom(item.geometryType, xyPoints, filterCon.GeomCon.Geom.SpatialReference.ReferenceID); }
                }
                var result2 = new SnapResult();
                list.Add(item);
                result2.results = list.ToArray();
                return result2;
            }
            return null;
        }
        //构造图层过滤器
        private PwQueryLayer[] CreateLayerFilter(MapInfo mInf, ExportFilterLayers layersCon)
        {
            // Null means no usable layers, and _MapIdentify turns that into a fault.
            if (null == mInf || null == layersCon) return null;
            if (layersCon.GetLayerIDs(mInf.LayersInfo) == null || layersCon.GetLayerIDs(mInf.LayersInfo).Length < 1)
            {
                return null;
            }
            short index = 0;
            var exportLayerList = new List<int>(layersCon.GetLayerIDs(mInf.LayersInfo));
            var filterConList = new List<PwQueryLayer>();
            for (var i = 0; i < exportLayerList.Count; i++)
            {
                FeatureLayer tmpLyr = mInf.GetFeatureLayerByID(exportLayerList[i]);
                // Only layers whose Aux1 is the string "true" are queried. If none match, the
                // method returns an empty array, not null.
                if (tmpLyr.Aux1 == "true")
                {
                    // nIndex counts only the included layers. Example: IDs [2, 5, 9] with only 5
                    // and 9 flagged give entries with nIndex 0 and 1. Each entry sets nRcdNum to
                    // 10 and bRtnAll to 0.
                    var layerFilter = new PwQueryLayer
                    {
                        dataType = 3,
                        layerid = exportLayerList[i],
                        bRtnAll = 0,
                        nRcdNum = 10,
                        nIndex = index++,
                        subLayer = -1
                    };
                    filterConList.Add(layerFilter);
                }
            }
            return filterConList.ToArray();
        }

        /// <summary>
        /// 分页方法
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        public string _PagingCache(FILTER_CON filterCon)
        {
            return null;
        }
        /// <summary>
        /// 获取图层信息
        /// </summary>
        /// <param name="mapServerName">服务地址</param>
        /// <param name="layerID">所要获取图层ID</param>
        /// <param name="type">类别</param>
        /// <returns></returns>
        public LayerInfo _GetLayerInfo(string mapServerName, int layerID, ExportEnum type)
        {
            //1.获取地图服务
            var mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                // A missing map service or a missing layer raises a fault that names the server or
                // layer ID.
                throw new FaultException("无法找到服务名为" + mapServerName + "的元数据信息");
            }

            //2.判断图层
            FeatureLayer pFeatureLayerInfo = mapInfo.GetFeatureLayerByID(layerID);
            if (null == pFeatureLayerInfo)
            {
                throw new FaultException("没有找到ID号为" + layerID + "的要素层");
            }
            //3.获取父图层
            FeatureLayer parentMapLayerInfo = mapInfo.GetFeatureLayerByID(pFeatureLayerInfo.ParentLayerID);
            //4.获取子图层
            var ids = new List<int>();
            ids = pFeatureLayerInfo.SubLayerIDs;
            // An empty sub-layer list is passed to LayerInfo as null rather than as an empty
            // array.
            if (ids.Count < 1)
            {
                return new LayerInfo(pFeatureLayerInfo, parentMapLayerInfo, null);
            }
            return new LayerInfo(pFeatureLayerInfo, parentMapLayerInfo, ids.ToArray());
        }
        /// <summary>
        /// 方案查询
        /// </summary>
        /// <param name="schmeCon">方案查询条件</param>
        /// <returns>方案查询结果</returns>
        public SchemeResult[] _MapScheme(SCHEME_CON schmeCon)
        {
            //校验服务
            var mapInfo = SvrTool.GetMapInfo(schmeCon.ServerName);
            if (null == mapInfo)
            {
                throw new FaultException("服务不存在");
            }
            var svrClient = new GisSeverClient();
            svrClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            // One operation object is reused: it first requests the layer list and then, after
            // opName is changed, the map range.
            var pwQueryOpr = new BaseSerialOper
            {
                mapName = mapInfo.LayersInfo.MapDataSource.Aux2,
                opName = "GVP_MapServer.GetMapLayerLst"
            };
            var ds = new DataSet();
            BaseResultInfo result;
            try
            {
                result = svrClient.SendRequest(pwQueryOpr);
            }
            catch
            {
                return null;
            }
            if (result.ErrFlag == 1)
            {
                // These replies are parsed from ResultStr directly, and each parse writes into the
                // same ds variable.
                var n = result.ResultStr.IndexOf("#");
                if (n > 0)
                {
                    result.ResultStr = result.ResultStr.Substring(n + 1);
                    Tools.GetDSFromXML(result.ResultStr, out ds);
                }
            }
            // Changing only opName sends the same map name with the next operation.
            pwQueryOpr.opName = "GVP_MapServer.GetMapRange";
            try
            {
                result = svrClient.SendRequest(pwQueryOpr);
            }
            catch
            {
                return null;
            }
            if (result.ErrFlag == 1)
            {
                var n = result.ResultStr.IndexOf("#");
                if (n > 0)
                {
                    result.ResultStr = result.ResultStr.Substring(n + 1);
                    Tools.GetDSFromXML(result.ResultStr, out ds);
                }
            }

            return null;
        }
    }
}
