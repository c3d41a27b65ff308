/*
 * Runs map requests against an external GIS server: a layer feature query, per-user trimming of a
 * map's layer list, and four map image export variants. Each request method loads the map's
 * configuration through SvrTool.GetMapInfo and builds its own GisSeverClient from the map data
 * source (DSN, Aux1, Aux2). It then fills an operation object, sends it, and parses the raw byte
 * reply, where the first '#' separates a header from the payload. The feature query reports every
 * failure inside its try block through ErrorMsg. The exports throw FaultException only when the
 * service is missing and return null for any other failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Data.Common;
using System.Configuration;
using System.Xml.Linq;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.Runtime.Remoting;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Peldavia.MapGISCitySvr.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using PwMapDispOpr = Peldavia.MapGISCitySvr.OGC.PwMapDispOpr;
using Maps = Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class Map : IMapFactory, IServiceFactory, ICloneable
    {
        #region  >>公开方法
        /// <summary>
        ///  要素查询
        /// </summary>

        public Maps.FindResult QuryMapLayerFeaturesSpaceInfo(Maps.FILTER_CON filterCon, string customfields)
        {
            // Created before the try so the catch at the end can still put the exception message
            // into ErrorMsg and return it.
            Maps.FindResult reFeaturesResult = new Maps.FindResult();
            try
            {
                // Only LAYERQUERY filters are accepted. This FaultException, like every other
                // exception inside this try, is caught below and ends up in ErrorMsg rather than
                // reaching the caller.
                if (filterCon == null || filterCon.ConType != Maps.FILTER_CON.FilterConEnum.LAYERQUERY.ToString())
                {
                    throw new FaultException("查询条件非法");
                }

                // The map configuration is looked up by the service name carried in the filter.
                // Its data source supplies the server connection and the server-side map name.
                Maps.MapInfo mapinfo = SvrTool.GetMapInfo(filterCon.ServerName);
                if (mapinfo == null)
                {
                    throw new FaultException("服务不存在");
                }
                #region 处理外部数据服务
                GisSeverClient gaserver = new GisSeverClient();
                // Aux1 is parsed with int.Parse, so a non-numeric value throws here and surfaces
                // as ErrorMsg.
                gaserver.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
                #endregion
                #region 处理查询参数
                PwQueryLayer queryLayer = new PwQueryLayer();
                // Custom fields are set on the layer request only when the caller passes non-blank
                // text.
                if (!string.IsNullOrWhiteSpace(customfields))
                {
                    queryLayer.customfields = customfields;
                }
                // An empty layer list returns a result holding just this message. When the list
                // has entries, only the first layer ID is queried.
                if (filterCon.LayerCon.LayerLst != null && filterCon.LayerCon.LayerLst.Count < 1)
                {
                    return new Maps.FindResult("图层ID设置非法");
                }
                queryLayer.layerid = filterCon.LayerCon.LayerLst[0];
                queryLayer.dataType = 3;
                queryLayer.subLayer = -1;
                if (filterCon.FieldCon != null)
                {
                    // StandardFieldCon is passed through unchanged as the server's condition
                    // string.
                    queryLayer.strCondition = filterCon.FieldCon.StandardFieldCon;
                }

                queryLayer.nIndex = 0;//默认图层索引号
                //分页设置
                if (filterCon.ResultCon.Paging != null)
                {
                    long startcount = 0, endcount = 0;
                    // GetPagingInfo yields the requested start and end records. The range is used
                    // only if the returned count is positive and 0 <= start <= end with end > 0.
                    long scendcount = filterCon.ResultCon.Paging.GetPagingInfo(out startcount, out endcount);
                    if (scendcount > 0 && startcount > -1 && endcount > 0 && endcount >= startcount)
                    {
                        queryLayer.bRtnAll = 0;
                        queryLayer.nRcdNum = 6000;
                        // The server index is 1-based while startcount is 0-based. For example,
                        // start 0 becomes nSIndex 1 and start 20 becomes 21. The record count
                        // stays at 6000 whatever the page size is.
                        queryLayer.nSIndex = startcount + 1;
                    }
                    else
                    {
                        // When the range is invalid, paging "all" still sets bRtnAll to 0 and
                        // starts at record 1. Any other paging value sets bRtnAll to 1.
                        if (filterCon.ResultCon.Paging.Paging == "all")
                        {
                            queryLayer.bRtnAll = 0;
                            queryLayer.nRcdNum = 6000;
                            queryLayer.nSIndex = 1;
                        }
                        else
                        {
                            queryLayer.bRtnAll = 1;
                            queryLayer.nRcdNum = 6000;
                            queryLayer.nSIndex = 1;
                        }
                    }
                }
                else
                {
                    // With no paging object, the request uses the same settings as the non-"all"
                    // fallback: bRtnAll 1, 6000 records, starting at record 1.
                    queryLayer.bRtnAll = 1;
                    queryLayer.nRcdNum = 6000;
                    queryLayer.nSIndex = 1;
                }
                PwQueryOpr queryOpr = new PwQueryOpr();
                // Aux2 holds the map name on the GIS server. Aux1 was already used when the client
                // was initialized.
                queryOpr.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
                queryOpr.opName = "GVP_QueryOper.AttQuery";
                // Exactly one layer request is sent, and nCount must match the DataLst length.
                queryOpr.DataLst = new PwQueryLayer[1];
                queryOpr.DataLst[0] = queryLayer;
                queryOpr.nCount = 1;
                queryOpr.bSpaceFlg = 1;

                // bRcdFlg is copied from the filter as is.
                queryOpr.bRcdFlg = filterCon.bRcdFlg;
                //几何参数
                switch (filterCon.GeomCon.GeometryType)
                {
                    case "Point":
                        queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                        Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot dot = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
                        Peldavia.MapGISCitySvr.Lawer.Base.MapPoint mpoint = new Peldavia.MapGISCitySvr.Lawer.Base.MapPoint();
                        double length = 0;
                        // A point query needs both a point and a search length. If GetQueryPoint
                        // fails, a FaultException is thrown, which the outer catch turns into
                        // ErrorMsg.
                        if (!filterCon.GeomCon.GetQueryPoint(out mpoint, out length))
                        {
                            throw new FaultException("点击查询参数非法");
                        }
                        dot.x = mpoint.X;
                        dot.y = mpoint.Y;
                        queryOpr.center = dot;
                        // The length returned with the point is sent as the search radius around
                        // the center.
                        queryOpr.dRad = length;
                        break;
                    case "Polyline":
                    // Polylines and polygons are both sent as polygon queries. Only the first
                    // part, Pts(0), is converted, so any other rings or parts are ignored.
                    case "Polygon":
                        queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                        List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot> dotlst = new List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot>();
                        Peldavia.MapGISCitySvr.Lawer.Base.MapPoint[] opoints = filterCon.GeomCon.GetQueryPolygon().Pts(0);
                        for (int i = 0; i < opoints.Length; i++)
                        {
                            Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot dotP = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
                            dotP.x = opoints[i].X;
                            dotP.y = opoints[i].Y;
                            dotlst.Add(dotP);
                        }
                        queryOpr.pPolyXY = dotlst.ToArray();
                        // nPolyLen must equal the number of points in pPolyXY. Both come from
                        // dotlst.
                        queryOpr.nPolyLen = dotlst.Count;
                        break;
                    case "Envelope":
                        queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                        Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect rect = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect();
                        // GetQueryEnvelope is called once for each of the four bounds, and the
                        // returned values are copied into the server's rect.
                        rect.xmin = filterCon.GeomCon.GetQueryEnvelope().XMin;
                        rect.ymin = filterCon.GeomCon.GetQueryEnvelope().YMin;
                        rect.xmax = filterCon.GeomCon.GetQueryEnvelope().XMax;
                        rect.ymax = filterCon.GeomCon.GetQueryEnvelope().YMax;
                        queryOpr.rect = rect;
                        break;
                    default:
                        // Any other geometry type falls back to a query over the whole layer, with
                        // no spatial constraint.
                        queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL); //非法则全查询
                        break;
                }
                queryOpr.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);
                #endregion

                string strTotalRcdNumberList = "";
                DataSet reDs = new DataSet();
                Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo br;
                try
                {
                    // Transport errors are rethrown as FaultException with the same message, and
                    // the outer catch then turns that into ErrorMsg.
                    br = gaserver.SendRequest(queryOpr);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
                // layerId is set before ErrFlag is checked, so an error result still reports which
                // layer was queried.
                reFeaturesResult.layerId = (int)queryLayer.layerid;
                // ErrFlag 1 is the only success path. Any other value falls through to the generic
                // server error message below.
                if (br.ErrFlag == 1)
                {
                    // The reply bytes are decoded with Encoding.Default, the system code page. The
                    // text before the first '#' is the total record count, and the rest is the XML
                    // record set.
                    br.ResultStr = System.Text.Encoding.Default.GetString(br.rtnData, 0, br.rtnData.Length);
                    int nIndex = br.ResultStr.IndexOf("#");
                    // The check is nIndex > 0, so a '#' at position 0 is not treated as the
                    // separator. In that case the XML is not parsed and the count string stays
                    // empty.
                    if (nIndex > 0)
                    {
                        strTotalRcdNumberList = br.ResultStr.Substring(0, nIndex);
                        br.ResultStr = br.ResultStr.Substring(nIndex + 1);
                        // Every '&' in the XML text is replaced by ',' before Tools.GetDSFromXML
                        // builds the DataSet.
                        br.ResultStr = br.ResultStr.Replace("&", ",");
                        Tools.GetDSFromXML(br.ResultStr, out reDs);

                    }
                    // The count comes from the header text. If parsing fails, the outer catch
                    // reports the exception message.
                    reFeaturesResult.totalRcdNum = long.Parse(strTotalRcdNumberList); //查询到的记录总数
                    // The layer's configured geometry type and spatial reference are the defaults.
                    // The first row's GeomType column may override the type below.
                    reFeaturesResult.geometryType = mapinfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).GeometryType; //设置结果集的几何类型
                    reFeaturesResult.spatialRef = mapinfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).Spatialreference; //设置结果集的空间坐标系
                    // firTable is a schema-only copy, used just to test which columns the reply
                    // contains.
                    DataTable firTable = reDs.Tables[0].Clone();
                    if (firTable.Columns.Contains("GeomType") && reDs.Tables[0].Rows.Count > 0)
                    {
                        // The Chinese labels for point, line and area are mapped to the enum
                        // names. Any other label keeps the layer's configured type.
                        switch (reDs.Tables[0].Rows[0]["GeomType"].ToString())
                        {
                            case "点":
                                reFeaturesResult.geometryType = Peldavia.MapGISCitySvr.Lawer.Base.GeometryTypeEnum.Point.ToString();
                                break;
                            case "线":
                                reFeaturesResult.geometryType = Peldavia.MapGISCitySvr.Lawer.Base.GeometryTypeEnum.Polyline.ToString();
                                break;
                            case "面":
                                reFeaturesResult.geometryType = Peldavia.MapGISCitySvr.Lawer.Base.GeometryTypeEnum.Polygon.ToString();
                                break;
                        }
                    }
                    int num = 0;
                    // When the server was asked for everything, the loop limit is the total record
                    // count. Otherwise it is the smaller of 6000 and the total: a total of 12000
                    // gives 6000 and a total of 250 gives 250. The loop is also bounded by the
                    // rows actually returned.
                    if (queryLayer.bRtnAll == 1)
                    {
                        num = int.Parse(strTotalRcdNumberList);
                    }
                    else
                    {
                        num = (int)Math.Min((long)queryLayer.nRcdNum, reFeaturesResult.totalRcdNum);
                    }
                    List<Peldavia.MapGISCitySvr.Lawer.Base.Feature> reFeatures = new List<Peldavia.MapGISCitySvr.Lawer.Base.Feature>();
                    for (int i = 0; i < num && i < reDs.Tables[0].Rows.Count; i++)
                    {
                        Peldavia.MapGISCitySvr.Lawer.Base.Feature ft = new Peldavia.MapGISCitySvr.Lawer.Base.Feature();
                        // Each feature gets a one-row table with the full schema.
                        // Tools.DataTable2Dictionary then turns that row into an attribute
                        // dictionary, using the layer's field definitions together with
                        // systemFields.
                        DataTable att = reDs.Tables[0].Clone();
                        att.ImportRow(reDs.Tables[0].Rows[i]);
                        ft.Attributes.Atts = Tools.DataTable2Dictionary(att.Copy(), mapinfo.GetFeatureLayerByID((int)queryLayer.layerid).Fields,systemFields);
                        // Geometry is built only when the caller asked for it and the reply has an
                        // xyPoints column. Semicolons become commas before
                        // Filter_Con_Geom.StringToGeom converts the text, using the result's
                        // geometry type and the requested output spatial reference.
                        if (filterCon.ResultCon.ReturnGeometry && firTable.Columns.Contains("xyPoints"))
                        {
                            string geomstr = reDs.Tables[0].Rows[i]["xyPoints"].ToString();
                            geomstr = geomstr.Replace(";", ",");
                            // An empty xyPoints value leaves GeomTry at whatever the new Feature
                            // holds by default. The else branch sets it to null explicitly.
                            if (!String.IsNullOrEmpty(geomstr))
                                ft.GeomTry = Maps.Filter_Con_Geom.StringToGeom(reFeaturesResult.geometryType, geomstr, filterCon.ResultCon.OutSR);
                        }
                        else
                        {
                            ft.GeomTry = null;
                        }
                        reFeatures.Add(ft);
                    }
                    reFeaturesResult.Features = reFeatures.ToArray();
                    // The display field list is taken from the first feature's attribute keys. For
                    // example, keys ID and NAME give "ID,NAME,", which becomes "ID,NAME" after
                    // TrimEnd.
                    if (reFeatures.Count > 0)
                    {
                        string displayFieldList = "";
                        foreach (string item in reFeatures[0].Attributes.Atts.Keys)
                        {
                            displayFieldList = displayFieldList + item + ",";
                        }
                        reFeaturesResult.displayFieldList = displayFieldList.TrimEnd(',');
                    }

                    return reFeaturesResult;
                }
                // Reached only when ErrFlag is not 1. The result then carries this message and the
                // layerId set above.
                reFeaturesResult.ErrorMsg = "GIS Server 返回错误";

            }
            catch (Exception ex)
            {
                // Any exception inside the try ends up here, and its message becomes ErrorMsg
                // instead of propagating to the caller.
                reFeaturesResult.ErrorMsg = ex.Message;
            }

            return reFeaturesResult;
        }

        /// <summary>
        /// Returns a fixed loader code string with no dependence on instance state.
        /// </summary>
        public string _GetLoadCode()
        {
            return "MapGISServerK9";
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy: reference fields of the copy point to the same
        /// objects as the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// With no user ID, this returns the configuration from SvrTool.GetMapInfo as it is. With a
        /// user ID, it returns a clone that keeps only the layers whose names the userlayerpurview
        /// table lists for that user and map.
        /// </summary>
        public Maps.MapInfo _GetMapInfo(string mapServerName, string userid = "")
        {
            Maps.MapInfo ret = SvrTool.GetMapInfo(mapServerName);
            if (userid == null || userid == "")
                return ret;
            else
            {
                Maps.MapInfo mapinfo = new Maps.MapInfo();
                mapinfo = ret.Clone();
                // Both the connection string and the database type are read from appSettings. If
                // DataServerType is missing, dbtype.ToUpper throws, and the catch then returns the
                // unfiltered map.
                string ConnectionString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
                string dbtype = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
                List<string> layerslist = new List<string>();
                List<Maps.FeatureLayer> listdoc = new List<Maps.FeatureLayer>();
                // listdoc comes from a second Clone() call and serves as the working list of
                // layers to drop from mapinfo.
                listdoc = mapinfo.Clone().Layers;
                try
                {
                    // The Oracle client is chosen when DataServerType equals ORACLE in any letter
                    // case, and SQL Server is used otherwise. Both branches run the same
                    // parameterized query and differ only in parameter prefix, ':' or '@'.
                    if (dbtype.ToUpper() == "ORACLE")
                    {
                        OracleConnection con = new OracleConnection(ConnectionString);// 创建连接对象　
                        string sql = "select 图层名称 from userlayerpurview where 用户ID=:userid and 地图名称 = :mapname";
                        OracleCommand cmd = new OracleCommand(sql, con);
                        cmd.Parameters.AddWithValue("userid", userid);
                        cmd.Parameters.AddWithValue("mapname", mapServerName ?? "");
                        con.Open();
                        OracleDataReader sqlResult = cmd.ExecuteReader();
                        while (sqlResult.Read())
                        {
                            layerslist.Add(sqlResult[0].ToString());
                        }
                        sqlResult.Close();
                        con.Close();
                    }
                    else
                    {
                        SqlConnection con = new SqlConnection(ConnectionString);// 创建连接对象　
                        string sql = "select 图层名称 from userlayerpurview where 用户ID=@userid and 地图名称 = @mapname";
                        SqlCommand cmd = new SqlCommand(sql, con);
                        cmd.Parameters.AddWithValue("@userid", userid);
                        cmd.Parameters.AddWithValue("@mapname", mapServerName ?? "");
                        con.Open();
                        SqlDataReader sqlResult = cmd.ExecuteReader();
                        while (sqlResult.Read())
                        {
                            layerslist.Add(sqlResult[0].ToString());
                        }
                        sqlResult.Close();
                        con.Close();
                    }
                    // If the user has no permission rows, no filtering happens and the full cloned
                    // map is returned.
                    if (layerslist.Count > 0)
                    {
                        // Each permitted name removes one matching layer from listdoc, so listdoc
                        // ends up holding the layers the user may not see. For example, layers A,
                        // B, C with permission {B} leave listdoc as {A, C}.
                        foreach (string item in layerslist)
                        {
                            for (int i = listdoc.Count - 1; i >= 0; i--)
                            {
                                if (listdoc[i].FeatureName == item)
                                {
                                    listdoc.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                        // Each layer left in listdoc is then removed by name from mapinfo.Layers.
                        // In the example above, mapinfo keeps only B. Each pass removes at most
                        // one layer per name.
                        foreach (Maps.FeatureLayer item in listdoc)
                        {
                            for (int i = mapinfo.Layers.Count - 1; i >= 0; i--)
                            {
                                if (mapinfo.Layers[i].FeatureName == item.FeatureName)
                                {
                                    mapinfo.Layers.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                    return mapinfo;
                }
                catch
                {
                    // Any failure in reading the configuration, connecting or querying returns the
                    // map from SvrTool.GetMapInfo without filtering.
                    return ret;
                }
            }
        }

        /// <summary>
        /// Asks the GIS server to render the map for the given bounding box, image size, theme
        /// state and visible layers, and returns the image stream. It returns null if the send
        /// fails, the server reports an error, or the reply holds too little image data.
        /// </summary>
        public Stream _MapExport(Maps.ExportInputCon exportinputcon, string themeState)
        {
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo svr = SvrTool.GetMapInfo(exportinputcon.MapServer);
            if (svr == null)
            {
                // Thrown outside any try, so a missing service reaches the caller as a
                // FaultException.
                throw new FaultException("服务不存在");
            }
            #region 处理外部数据服务
            GisSeverClient gaserver = new GisSeverClient();
            gaserver.InitWebSvr(svr.LayersInfo.MapDataSource.DSN, int.Parse(svr.LayersInfo.MapDataSource.Aux1), "", false);
            #endregion
            #region 处理查询请求
            PwMapDispOpr layerOpr = new PwMapDispOpr();
            layerOpr.mapName = svr.LayersInfo.MapDataSource.Aux2; //要输出的图叫名称
            layerOpr.opName = "GVP_MapServer.GetMap"; //地图输出接口C函数名
            layerOpr.rcBox.xmin = exportinputcon.Bbox.XMin;
            layerOpr.rcBox.ymin = exportinputcon.Bbox.YMin;
            layerOpr.rcBox.xmax = exportinputcon.Bbox.XMax;
            layerOpr.rcBox.ymax = exportinputcon.Bbox.YMax;
            layerOpr.nHeight = exportinputcon.ImageFormat.Height;
            // The image width is taken from the ImageFormat.Weight property.
            layerOpr.nWidth = exportinputcon.ImageFormat.Weight;
            layerOpr.strThemeState = themeState;
            //单独配置图层状态

            List<int> layerlist = new List<int>(exportinputcon.Layers.GetLayerIDs(svr.LayersInfo));
            int layerIndex = 0;
            // Builds one flag per layer, "1," for visible and "0,", keeping the trailing comma.
            // For example, 4 layers with IDs [0, 2] give "1,0,1,0,". An ID that is out of order or
            // not a valid index leaves the rest of the list unmatched.
            for (int i = 0; i < svr.Layers.Count; i++)
            {
                if (layerIndex < layerlist.Count)
                {
                    if (layerlist[layerIndex] == i)
                    {
                        layerIndex++;
                        layerOpr.strLayerState = layerOpr.strLayerState + "1,";
                    }
                    else
                    {
                        layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                    }
                }
                else
                {
                    layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                }
            }
            layerOpr.strImgType = exportinputcon.ImageFormat.Format.ToUpper().ToString(); //图片格式
            #endregion

            Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo br;
            try
            {
                // Any exception from the server call returns null, so the caller gets no message
                // explaining the failure.
                br = gaserver.SendRequest(layerOpr);
            }
            catch
            {
                return null;
            }
            if (br.ErrFlag == 1)
            {
                int len = br.rtnData.Length;
                int headindex = 0;
                // The image bytes follow the first '#' byte in the reply. If there is no '#',
                // headindex ends at len and then becomes len + 1, so the length check below fails
                // and the method returns null.
                while (headindex < len)
                {
                    if (br.rtnData[headindex] == '#')
                    {
                        break;
                    }
                    headindex++;
                }
                headindex = headindex + 1;
                // At least three bytes must follow the '#'. For example, a 100-byte reply with '#'
                // at index 5 gives headindex 6 and copies 94 image bytes.
                if (len > headindex + 2)
                {
                    int segmentlen = len - headindex;
                    byte[] bRes = new byte[segmentlen];
                    Array.Copy(br.rtnData, headindex, bRes, 0, segmentlen);
                    // The response content type follows the requested format, case-insensitively:
                    // gif, jpg or jpeg. Any other format is labeled image/png. This uses
                    // WebOperationContext.Current, so it needs a WCF web operation in progress.
                    if (exportinputcon.ImageFormat.Format.ToLower() == "gif")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                    else if (exportinputcon.ImageFormat.Format.ToLower() == "jpg" || exportinputcon.ImageFormat.Format.ToLower() == "jpeg")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    else
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    // The copied image bytes are wrapped in a MemoryStream and passed to
                    // Tools.FileToStream along with the image format.
                    return Tools.FileToStream(exportinputcon.ImageFormat, new MemoryStream(bRes));
                }
            }
            return null;
        }

        /// <summary>
        /// Works like _MapExport, with the same layer-state string and reply parsing, but also sets
        /// the label options that _MapExport leaves unset.
        /// </summary>
        public Stream _MapExport2(Maps.ExportInputCon exportinputcon, string themeState)
        {
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo svr = SvrTool.GetMapInfo(exportinputcon.MapServer);
            if (svr == null)
            {
                throw new FaultException("服务不存在");
            }
            #region 处理外部数据服务
            GisSeverClient gaserver = new GisSeverClient();
            gaserver.InitWebSvr(svr.LayersInfo.MapDataSource.DSN, int.Parse(svr.LayersInfo.MapDataSource.Aux1), "", false);
            #endregion
            #region 处理查询请求
            PwMapDispOpr layerOpr = new PwMapDispOpr();
            layerOpr.mapName = svr.LayersInfo.MapDataSource.Aux2; //要输出的图叫名称
            layerOpr.opName = "GVP_MapServer.GetMap"; //地图输出接口C函数名
            layerOpr.rcBox.xmin = exportinputcon.Bbox.XMin;
            layerOpr.rcBox.ymin = exportinputcon.Bbox.YMin;
            layerOpr.rcBox.xmax = exportinputcon.Bbox.XMax;
            layerOpr.rcBox.ymax = exportinputcon.Bbox.YMax;
            layerOpr.nHeight = exportinputcon.ImageFormat.Height;
            layerOpr.nWidth = exportinputcon.ImageFormat.Weight;
            layerOpr.strThemeState = themeState;
            // Dynamic labels are off only when dynamicAnnotationLayers is exactly the empty
            // string. A null value turns them on.
            layerOpr.bDynDispLabel = (exportinputcon.dynamicAnnotationLayers == "" ? 0 : 1);
            // The annotation setting is always "all". The names in dynamicAnnotationLayers are not
            // passed on, so the field only switches labels on or off.
            layerOpr.strAnnotation = "all";
            //单独配置图层状态
            List<int> layerlist = new List<int>(exportinputcon.Layers.GetLayerIDs(svr.LayersInfo));
            int layerIndex = 0;
            for (int i = 0; i < svr.Layers.Count; i++)
            {
                if (layerIndex < layerlist.Count)
                {
                    if (layerlist[layerIndex] == i)
                    {
                        layerIndex++;
                        layerOpr.strLayerState = layerOpr.strLayerState + "1,";
                    }
                    else
                    {
                        layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                    }
                }
                else
                {
                    layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                }
            }
            layerOpr.strImgType = exportinputcon.ImageFormat.Format.ToUpper().ToString(); //图片格式
            #endregion

            Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo br;
            try
            {
                br = gaserver.SendRequest(layerOpr);
            }
            catch
            {
                // A failed send returns null, as in _MapExport.
                return null;
            }
            if (br.ErrFlag == 1)
            {
                int len = br.rtnData.Length;
                int headindex = 0;
                while (headindex < len)
                {
                    if (br.rtnData[headindex] == '#')
                    {
                        break;
                    }
                    headindex++;
                }
                headindex = headindex + 1;
                // Same reply layout as _MapExport: the image starts after the first '#' and must
                // be at least three bytes long.
                if (len > headindex + 2)
                {
                    int segmentlen = len - headindex;
                    byte[] bRes = new byte[segmentlen];
                    Array.Copy(br.rtnData, headindex, bRes, 0, segmentlen);
                    if (exportinputcon.ImageFormat.Format.ToLower() == "gif")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                    else if (exportinputcon.ImageFormat.Format.ToLower() == "jpg" || exportinputcon.ImageFormat.Format.ToLower() == "jpeg")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    else
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    return Tools.FileToStream(exportinputcon.ImageFormat, new MemoryStream(bRes));
                }
            }
            return null;
        }

        /// <summary>
        /// 地图输出(扩展)
        /// </summary>
        /// <param name="exportinputcon">输出参数</param>
        /// <param name="themeState">专题状态描述字符串</param>
        /// <returns>图片流</returns>
        public Stream _MapExportEx(Maps.ExportInputCon exportinputcon, string themeState)
        {
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo svr = SvrTool.GetMapInfo(exportinputcon.MapServer);
            if (svr == null)
            {
                throw new FaultException("服务不存在");
            }
            #region 处理外部数据服务
            GisSeverClient gaserver = new GisSeverClient();
            gaserver.InitWebSvr(svr.LayersInfo.MapDataSource.DSN, int.Parse(svr.LayersInfo.MapDataSource.Aux1), "", false);
            #endregion
            #region 处理查询请求
            PwMapDispOpr layerOpr = new PwMapDispOpr();
            layerOpr.mapName = svr.LayersInfo.MapDataSource.Aux2; //要输出的图叫名称
            // GetMapEx replaces GetMap. Everything else in the request is built the same way as in
            // _MapExport.
            layerOpr.opName = "GVP_MapServer.GetMapEx"; //地图输出接口C函数名
            layerOpr.rcBox.xmin = exportinputcon.Bbox.XMin;
            layerOpr.rcBox.ymin = exportinputcon.Bbox.YMin;
            layerOpr.rcBox.xmax = exportinputcon.Bbox.XMax;
            layerOpr.rcBox.ymax = exportinputcon.Bbox.YMax;
            layerOpr.nHeight = exportinputcon.ImageFormat.Height;
            layerOpr.nWidth = exportinputcon.ImageFormat.Weight;
            layerOpr.strThemeState = themeState;
            layerOpr.strImgType = exportinputcon.ImageFormat.Format.ToUpper().ToString(); //图片格式

            //单独配置图层状态
            List<int> layerlist = new List<int>(exportinputcon.Layers.GetLayerIDs(svr.LayersInfo));
            int layerIndex = 0;
            for (int i = 0; i < svr.Layers.Count; i++)
            {
                if (layerIndex < layerlist.Count)
                {
                    if (layerlist[layerIndex] == i)
                    {
                        layerIndex++;
                        layerOpr.strLayerState = layerOpr.strLayerState + "1,";
                    }
                    else
                    {
                        layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                    }
                }
                else
                {
                    layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                }
            }
            #endregion

            Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo br;
            try
            {
                br = gaserver.SendRequest(layerOpr);
            }
            catch
            {
                return null;
            }
            // The reply is parsed exactly as in _MapExport. A missing '#', ErrFlag other than 1,
            // or too short a payload gives null.
            if (br.ErrFlag == 1)
            {
                int len = br.rtnData.Length;
                int headindex = 0;
                while (headindex < len)
                {
                    if (br.rtnData[headindex] == '#')
                    {
                        break;
                    }
                    headindex++;
                }
                headindex = headindex + 1;
                if (len > headindex + 2)
                {
                    int segmentlen = len - headindex;
                    byte[] bRes = new byte[segmentlen];
                    Array.Copy(br.rtnData, headindex, bRes, 0, segmentlen);
                    if (exportinputcon.ImageFormat.Format.ToLower() == "gif")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                    else if (exportinputcon.ImageFormat.Format.ToLower() == "jpg" || exportinputcon.ImageFormat.Format.ToLower() == "jpeg")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    else
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    return Tools.FileToStream(exportinputcon.ImageFormat, new MemoryStream(bRes));
                }
            }
            return null;
        }

        /// <summary>
        /// Same as _MapExportEx, except that dynamic labels are always turned on.
        /// </summary>
        public Stream _MapExportEx2(Maps.ExportInputCon exportinputcon, string themeState)
        {
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo svr = SvrTool.GetMapInfo(exportinputcon.MapServer);
            if (svr == null)
            {
                throw new FaultException("服务不存在");
            }
            #region 处理外部数据服务
            GisSeverClient gaserver = new GisSeverClient();
            gaserver.InitWebSvr(svr.LayersInfo.MapDataSource.DSN, int.Parse(svr.LayersInfo.MapDataSource.Aux1), "", false);
            #endregion
            #region 处理查询请求
            PwMapDispOpr layerOpr = new PwMapDispOpr();
            layerOpr.mapName = svr.LayersInfo.MapDataSource.Aux2; //要输出的图叫名称
            layerOpr.opName = "GVP_MapServer.GetMapEx"; //地图输出接口C函数名
            layerOpr.rcBox.xmin = exportinputcon.Bbox.XMin;
            layerOpr.rcBox.ymin = exportinputcon.Bbox.YMin;
            layerOpr.rcBox.xmax = exportinputcon.Bbox.XMax;
            layerOpr.rcBox.ymax = exportinputcon.Bbox.YMax;
            layerOpr.nHeight = exportinputcon.ImageFormat.Height;
            layerOpr.nWidth = exportinputcon.ImageFormat.Weight;
            layerOpr.strThemeState = themeState;
            // Unlike _MapExport2, labels are switched on unconditionally and annotation is set to
            // "true" rather than "all". The request's dynamicAnnotationLayers value is not
            // consulted.
            layerOpr.bDynDispLabel = 1;
            layerOpr.strAnnotation = "true";
            layerOpr.strImgType = exportinputcon.ImageFormat.Format.ToUpper().ToString(); //图片格式

            //单独配置图层状态
            List<int> layerlist = new List<int>(exportinputcon.Layers.GetLayerIDs(svr.LayersInfo));
            int layerIndex = 0;
            for (int i = 0; i < svr.Layers.Count; i++)
            {
                if (layerIndex < layerlist.Count)
                {
                    if (layerlist[layerIndex] == i)
                    {
                        layerIndex++;
                        layerOpr.strLayerState = layerOpr.strLayerState + "1,";
                    }
                    else
                    {
                        layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                    }
                }
                else
                {
                    layerOpr.strLayerState = layerOpr.strLayerState + "0,";
                }
            }
            #endregion

            Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo br;
            try
            {
                br = gaserver.SendRequest(layerOpr);
            }
            catch
            {
                return null;
            }
            // The image follows the first '#' and must be at least three bytes, as in the other
            // export methods.
            if (br.ErrFlag == 1)
            {
                int len = br.rtnData.Length;
                int headindex = 0;
                while (headindex < len)
                {
                    if (br.rtnData[headindex] == '#')
                    {
                        break;
                    }
                    headindex++;
                }
                headindex = headindex + 1;
                if (len > headindex + 2)
                {
                    int segmentlen = len - headindex;
                    byte[] bRes = new byte[segmentlen];
                    Array.Copy(br.rtnData, headindex, bRes, 0, segmentlen);
                    if (exportinputcon.ImageFormat.Format.ToLower() == "gif")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                    else if (exportinputcon.ImageFormat.Format.ToLower() == "jpg" || exportinputcon.ImageFormat.Format.ToLower() == "jpeg")
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    else
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    return Tools.FileToStream(exportinputcon.ImageFormat, new MemoryStream(bRes));
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for every filter, so callers get no result from this entry point.
        /// </summary>
        public Maps.FindResult _MapConAsk(Maps.FILTER_CON filterCon)
        {
            return null;
        }
        #endregion

    }
}
