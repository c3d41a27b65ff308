/*
 * Runs two kinds of query against a remote GIS service through GisSeverClient: a single-device
 * collection that returns one DataTable, and a multi-layer attribute query that turns each reply
 * table into a FindResult of features. Both look up the named service's MapInfo and point the
 * client at its data source. They then fill an operation object with a map name, an operation name
 * and a geometry filter, send it, and parse the decoded reply bytes as XML with
 * Tools.GetDSFromXML. A failed send or an ErrFlag other than 1 gives null, while a missing service
 * or a bad point filter throws a FaultException.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data;


using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class Map : Peldavia.MapGISCitySvr.Map.IMapFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 采集服务主入口函数，返回DataTable数据
        /// </summary>
        /// <param name="MapServerName">服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="layerFilter">属性过滤条件</param>
        /// <param name="FilterCon">空间过滤条件</param>
        /// <returns>系统自定义表结构的表，返回采集后的数据集</returns>
        public DataTable SingleDeviceCollect2Table(string MapServerName, int layerID, string layerFilter, Filter_Con_Geom FilterCon)
        {
            // The empty second argument is passed as is; a null MapInfo is reported to the caller
            // as a fault.
            MapInfo minfo = _GetMapInfo(MapServerName, "");
            if (minfo == null)
                throw new FaultException("服务不存在");
            GisSeverClient gisSvr = new GisSeverClient();
            // The client is set up from the service's data source, with Aux1 parsed as an integer,
            // so a non-numeric Aux1 throws FormatException before any request is built.
            gisSvr.InitWebSvr(minfo.LayersInfo.MapDataSource.DSN, int.Parse(minfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwSingleDevCollectOpr SDCO = new PwSingleDevCollectOpr();
            // The map name sent to the server comes from Aux2 of the data source, not from
            // MapServerName.
            SDCO.mapName = minfo.LayersInfo.MapDataSource.Aux2;
            SDCO.opName = "GVP_QueryOper.SingleDevCollect";
            SDCO.nLayerID = layerID;
            SDCO.strCon = layerFilter;
            #region 采集条件
            // The geometry type picks the spatial mode: Point sends a centre and radius, Polyline
            // and Polygon both send a vertex list, Envelope sends a rectangle, and any other
            // string queries with no spatial limit.
            switch (FilterCon.GeometryType)
            {
                case "Point":
                    SDCO.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                    D_Dot center = new D_Dot();
                    MapPoint pt = new MapPoint();
                    double dTol = 0;
                    // GetQueryPoint supplies both the point and the tolerance; the tolerance
                    // becomes the search radius dRad, and a false return aborts with a fault.
                    if (!FilterCon.GetQueryPoint(out pt, out dTol))
                        throw new FaultException("点击查询参数非法");
                    center.x = pt.X;
                    center.y = pt.Y;
                    SDCO.center = center;
                    SDCO.dRad = dTol;
                    break;
                case "Polyline":
                case "Polygon":
                    SDCO.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                    List<D_Dot> plst = new List<D_Dot>();
                    // Only the point set returned by Pts(0) is sent, and a polyline goes out with
                    // the same polygon query type as a polygon.
                    MapPoint[] qql = FilterCon.GetQueryPolygon().Pts(0);
                    for (int i = 0; i < qql.Length; i++)
                    {
                        D_Dot d_dot = new D_Dot();
                        d_dot.x = qql[i].X;
                        d_dot.y = qql[i].Y;
                        plst.Add(d_dot);
                    }
                    SDCO.pPolyXY = plst.ToArray();
                    // The vertex count travels beside the array; for a four-vertex ring both
                    // pPolyXY.Length and nPolyLen are 4.
                    SDCO.nPolyLen = plst.Count;
                    break;
                case "Envelope":
                    SDCO.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                    D_Rect rect = new D_Rect();
                    rect.xmin = FilterCon.GetQueryEnvelope().XMin;
                    rect.ymin = FilterCon.GetQueryEnvelope().YMin;
                    rect.xmax = FilterCon.GetQueryEnvelope().XMax;
                    rect.ymax = FilterCon.GetQueryEnvelope().YMax;
                    SDCO.rect = rect;
                    break;
                default:
                    SDCO.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                    break;
            }
            #endregion
            BaseResultInfo pRes;
            try
            {
                // Any exception from the send, and any reply whose ErrFlag is not 1, becomes a
                // null return, so callers cannot tell a transport failure from a server-side
                // error.
                pRes = gisSvr.SendRequest(SDCO);
            }
            catch
            {
                return null;
            }
            if (pRes.ErrFlag != 1)
                return null;

            DataSet dsResult = new DataSet();
            // The reply bytes are decoded with the platform default encoding, so non-ASCII field
            // values read correctly only if the server used that same code page.
            string strResult = System.Text.Encoding.Default.GetString(pRes.rtnData, 0, pRes.rtnData.Length);
            Tools.GetDSFromXML(strResult, out dsResult);
            // Only the first table is returned; XML that parses to no tables gives an empty
            // DataTable rather than null.
            if (dsResult.Tables.Count > 0)
                return dsResult.Tables[0];
            else
                return new DataTable();
        }



         
        /// <summary>
        /// MulLayerQuery:Map
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        public FindResult[] _MulLayerQuery(FILTER_CON filterCon)
        {
            // Only a FILTER_CON whose ConType equals the LAYERQUERY name is accepted; a null
            // filter or any other type is rejected with a fault.
            if (filterCon == null || filterCon.ConType != FILTER_CON.FilterConEnum.LAYERQUERY.ToString())
                throw new FaultException("查询条件非法");
            MapInfo minfo = _GetMapInfo(filterCon.ServerName, "");
            if (minfo == null)
                throw new FaultException("服务不存在");
            GisSeverClient gisSvr = new GisSeverClient();
            gisSvr.InitWebSvr(minfo.LayersInfo.MapDataSource.DSN, int.Parse(minfo.LayersInfo.MapDataSource.Aux1), "", false);
            List<PwQueryLayer> layers = new List<PwQueryLayer>();
            // Each requested layer ID becomes one PwQueryLayer, unless the service has no feature
            // layer with that ID or the layer's Aux1 is not exactly "true"; such IDs are skipped
            // without error.
            foreach (int layerId in filterCon.LayerCon.LayerLst)
            {
                if (minfo.GetFeatureLayerByID(layerId) == null || minfo.GetFeatureLayerByID(layerId).Aux1 != "true")
                    continue;
                PwQueryLayer layer = new PwQueryLayer();
                layer.layerid = layerId;
                // dataType 3, subLayer -1 and nIndex 0 are sent unchanged for every layer.
                layer.dataType = 3;
                layer.subLayer = -1;
                if (filterCon.FieldCon != null)
                    layer.strCondition = filterCon.FieldCon.StandardFieldCon;
                layer.nIndex = 0;
                if (filterCon.ResultCon.Paging != null)
                {
                    long startIndex = 0;
                    long endIndex = 0;
                    // GetPagingInfo returns the page size and fills the start and end indexes; the
                    // range is used only when count is positive, start is zero or more, and end is
                    // positive and not below start.
                    long count = filterCon.ResultCon.Paging.GetPagingInfo(out startIndex, out endIndex);
                    if (count > 0 && startIndex > -1 && endIndex > 0 && endIndex >= startIndex)
                    {
                        layer.bRtnAll = 0;
                        layer.nRcdNum = (short)count;
                        // The start is sent one-based: a zero-based start of 20 with count 10
                        // becomes nSIndex 21 and nRcdNum 10, the count being cast to short.
                        layer.nSIndex = startIndex + 1;
                    }
                    else
                    {
                        // When the paging range is unusable, the value "all" asks for the first
                        // 1000 records and anything else for the first 200; bRtnAll stays 0 on
                        // every branch, so nRcdNum always caps the result.
                        if (filterCon.ResultCon.Paging.Paging == "all")
                        {
                            //系统设计，支持最大的结果集为1000
                            layer.bRtnAll = 0;
                            layer.nRcdNum = 1000;
                            layer.nSIndex = 1;
                        }
                        else
                        {
                            layer.bRtnAll = 0;
                            layer.nRcdNum = 200;
                            layer.nSIndex = 1;
                        }
                    }  
                }
                else
                {
                    // With no paging object, the same first-200 default applies.
                    layer.bRtnAll = 0;
                    layer.nRcdNum = 200;
                    layer.nSIndex = 1;
                }
                layers.Add(layer);
            }
            // If every requested layer was skipped, no request is sent and null is returned.
            if (layers.Count < 1)
                return null;
            PwQueryOpr queryOpr = new PwQueryOpr();
            queryOpr.mapName = minfo.LayersInfo.MapDataSource.Aux2;
            queryOpr.opName = "GVP_QueryOper.AttQuery";
            queryOpr.DataLst = layers.ToArray();
            queryOpr.nCount = queryOpr.DataLst.Length;
            // bMediaFlg and bAuxFlg are both set to 1 for every attribute query.
            queryOpr.bMediaFlg = 1;
            queryOpr.bAuxFlg = 1;
            //解析几何查询条件
            #region 几何条件
            switch (filterCon.GeomCon.GeometryType)//判断几何类型
            {
                case "Point":
                    // The geometry filter is translated the same way as in
                    // SingleDeviceCollect2Table, here from filterCon.GeomCon.
                    queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                    D_Dot center = new D_Dot();
                    MapPoint pt = new MapPoint();
                    double dTol = 0;
                    if (!filterCon.GeomCon.GetQueryPoint(out pt, out dTol))
                        throw new FaultException("点击查询参数非法");
                    center.x = pt.X;
                    center.y = pt.Y;
                    queryOpr.center = center;
                    queryOpr.dRad = dTol;
                    break;
                case "Polyline":
                case "Polygon":
                    queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                    List<D_Dot> plst = new List<D_Dot>();
                    MapPoint[] qql = filterCon.GeomCon.GetQueryPolygon().Pts(0);
                    for (int i = 0; i < qql.Length; i++)
                    {
                        D_Dot d_dot = new D_Dot();
                        d_dot.x = qql[i].X;
                        d_dot.y = qql[i].Y;
                        plst.Add(d_dot);
                    }
                    queryOpr.pPolyXY = plst.ToArray();
                    queryOpr.nPolyLen = plst.Count;
                    break;
                case "Envelope":
                    queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                    D_Rect rect = new D_Rect();
                    rect.xmin = filterCon.GeomCon.GetQueryEnvelope().XMin;
                    rect.ymin = filterCon.GeomCon.GetQueryEnvelope().YMin;
                    rect.xmax = filterCon.GeomCon.GetQueryEnvelope().XMax;
                    rect.ymax = filterCon.GeomCon.GetQueryEnvelope().YMax;
                    queryOpr.rect = rect;
                    break;
                default:
                    queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                    break;
            }
            #endregion
            // The query type is always QUERY_FIRST; bSpaceFlg then follows ReturnGeometry.
            queryOpr.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);
            //查要素则bSpace为1，查图层则为0
            if (filterCon.ResultCon.ReturnGeometry)
                queryOpr.bSpaceFlg = 1;
            else
                queryOpr.bSpaceFlg = 0;
            BaseResultInfo pRes = null;
            try
            {
                pRes = gisSvr.SendRequest(queryOpr);
            }
            catch
            {
                return null;
            }
            if (pRes.ErrFlag != 1)
                return null;
            DataSet dsResult = new DataSet();
            string strTotals = "";
            // The decoded reply is read as a totals prefix, a '#', then XML. For "12,0#<xml…>",
            // strTotals is "12,0" and every '&' in the XML part becomes a comma before parsing.
            pRes.ResultStr = System.Text.Encoding.Default.GetString(pRes.rtnData, 0, pRes.rtnData.Length);
            int pos = pRes.ResultStr.IndexOf("#");
            // When '#' is missing or is the first character, nothing is parsed, the DataSet stays
            // empty and null is returned.
            if (pos > 0)
            {
                strTotals = pRes.ResultStr.Substring(0, pos);
                pRes.ResultStr = pRes.ResultStr.Substring(pos + 1);
                pRes.ResultStr = pRes.ResultStr.Replace("&", ",");
                Tools.GetDSFromXML(pRes.ResultStr, out dsResult);
            }
            if (dsResult.Tables.Count < 1)
                return null;
            // Totals are matched to tables by position: the n-th comma-separated value is the
            // total record count for the n-th table.
            string[] lstTotals = strTotals.Split(',');
            if(lstTotals.Length < 1)
            {
                List<string> lstTmpT = new List<string>();
                lstTmpT.Add(strTotals);
                lstTotals = lstTmpT.ToArray();
            }
            // iIndex advances on every path through the loop, skips included, so the position in
            // lstTotals stays in step with the table position.
            int iIndex = 0;
            List<FindResult> results = new List<FindResult>();
            foreach(DataTable dt in dsResult.Tables)
            {
                if (dt.Rows.Count < 1)
                {
                    iIndex++;
                    continue;
                }
                // A table with no matching total entry is skipped.
                if (lstTotals.Length < 1 || iIndex >= lstTotals.Length)
                {
                    iIndex++;
                    continue;
                }
                // The layer ID comes from the first row's LayerID column; a negative ID skips the
                // table, and a non-numeric value throws.
                int layerid = Convert.ToInt32(dt.Rows[0]["LayerID"].ToString());
                if (layerid < 0)
                {
                    iIndex++;
                    continue;
                }
                FindResult result = new FindResult();
                // long.Parse throws if the matching total is empty or not numeric.
                result.totalRcdNum = long.Parse(lstTotals[iIndex]);
                // Display field, geometry type and spatial reference come from the service's own
                // layer definition, looked up by the ID found in the reply.
                result.displayFieldName = minfo.GetFeatureLayerByID(layerid).DisplayField;
                result.geometryType = minfo.GetFeatureLayerByID(layerid).GeometryType;
                result.spatialRef = minfo.GetFeatureLayerByID(layerid).Spatialreference;
                result.layerId = layerid;
                if (dt.Columns.Contains("GeomType"))
                {
                    //当为要素查询时，返回单个要素时按自身的类型标识，避免标注要素属性时报错，业务不考虑标注要素属性时不影响
                    switch (dt.Rows[0]["GeomType"].ToString())
                    {
                        // A GeomType of "点", "线" or "面" in the first row replaces the layer's
                        // geometry type with Point, Polyline or Polygon; any other value keeps the
                        // layer's type.
                        case "点":
                            result.geometryType = GeometryTypeEnum.Point.ToString();
                            break;
                        case "线":
                            result.geometryType = GeometryTypeEnum.Polyline.ToString();
                            break;
                        case "面":
                            result.geometryType = GeometryTypeEnum.Polygon.ToString();
                            break;
                        default:
                            break;
                    }
                }
                List<Feature> fs = new List<Feature>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row is imported into a one-row clone of the table, so
                    // DataTable2Dictionary builds attributes for that single feature from the
                    // layer's field list and systemFields.
                    DataTable dtOneFeat = dt.Clone();
                    Feature fea = new Feature();
                    dtOneFeat.ImportRow(dr);
                    //解析属性
                    fea.Attributes.Atts = Tools.DataTable2Dictionary(dtOneFeat.Copy(), minfo.GetFeatureLayerByID(layerid).Fields, systemFields);
                    //解析几何，用户定义需要几何信息时为真
                    if (filterCon.ResultCon.ReturnGeometry && dtOneFeat.Columns.Contains("xyPoints"))
                    {
                        // Geometry is parsed only when ReturnGeometry is set and an xyPoints
                        // column exists, using the result's geometry type and OutSR; an empty
                        // string leaves GeomTry unset.
                        string t = dr["xyPoints"].ToString();
                        t = t.Replace(";", ",");//这边系统返回的几何和输入的可能不一样
                        if (!string.IsNullOrEmpty(t))
                            fea.GeomTry = Filter_Con_Geom.StringToGeom(result.geometryType, t, filterCon.ResultCon.OutSR);
                    }
                    else//属性查询时无几何
                        fea.GeomTry = null;
                    fs.Add(fea);
                }
                if (fs.Count < 1)
                {
                    iIndex++;
                    continue;
                }

                // Each returned result's filter is stored in Tools.QueryList under the result's
                // GUID.
                Tools.QueryList.Add(result.GUID, filterCon);
                result.Features = fs.ToArray();
                if(fs.Count>0)
                {
                    // displayFieldList joins the first feature's attribute keys with commas; keys
                    // ID and NAME give "ID,NAME".
                    string keyfileds = "";
                    foreach(string each in fs[0].Attributes.Atts.Keys)
                        keyfileds+=each+",";
                    result.displayFieldList = keyfileds.TrimEnd(',');
                }
                results.Add(result);
                iIndex++;
            }
            // When every table is skipped, the method returns null rather than an empty array.
            if (results.Count < 1)
                return null;
            return results.ToArray();
        }

    }
}
