/*
 * Runs an attribute and spatial feature query against one layer of a named map service and turns
 * the reply into a FindResult. The constructor resolves the layer name to an id, normalises the
 * input geometry and stores a filter condition. queryEquip then checks that the layer exists and
 * can be queried, builds a PwQueryOpr whose shape fields follow the geometry type, and sends it
 * through GisSeverClient. It parses the '#'-separated reply into a DataSet and one Feature per
 * row. When export is requested and the data source is not an address of this host, the
 * spreadsheet bytes are cut from the reply and written to the download folder by CreateFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.Data;
using System.IO;
using System.Net;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    /// <summary>
    /// 基本要素查询工具类
    /// </summary>
    public class QueryGisFeatureTool
    {
        /// <summary>
        /// Built once by the constructor and read by every step of queryEquip. queryEquip also
        /// stores it in Tools.QueryList under the result's GUID.
        /// </summary>
        private FILTER_CON filterCon;
        private string mapServerName;

        #region 系统字段
        /// <summary>
        /// Passed to Tools.DataTable2Dictionary together with the layer's field list for every
        /// returned row.
        /// </summary>
        private string[] systemFields = { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="geometry">地理实体JSON</param>
        /// <param name="geometryType">地理实体的数据类型</param>
        /// <param name="inSR">输入坐标系（一般是GCS或者MCT）</param>
        /// <param name="where">属性查询条件</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="returnGeometry">是否返回地理数据</param>
        public QueryGisFeatureTool(string mapServerName, string geometry, string geometryType, int inSR, string where, string layerName, bool returnGeometry = true)
        {
            this.mapServerName = mapServerName;
            // getLayerIdByLayerName returns an empty string when no layer has this name, and that
            // empty id is passed into the filter condition as it stands.
            string layerId = getLayerIdByLayerName(mapServerName, layerName);
            // AreaLimitToGeo writes geometryType and geometry back through its out parameters, so
            // the filter below is built from its output, not from the caller's original values.
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, "", "", -1, out geometryType, out geometry);
            //返回图层属性
            filterCon = new FILTER_CON(mapServerName, layerId, geometryType, geometry, inSR, 0, "", "", "", returnGeometry, inSR, "", "", "", "json");
        }
        /// <summary>
        /// 设备查询
        /// </summary>
        /// <param name="customfields">自定义字段，用逗号分隔</param>
        /// <returns>查询结果</returns>
        public FindResult queryEquip(string customfields = "")
        {

            // Only a layer-query filter is accepted; any other condition type is rejected before a
            // server client is created.
            if (filterCon == null || filterCon.ConType != FILTER_CON.FilterConEnum.LAYERQUERY.ToString())
            {
                throw new FaultException("查询条件非法");
            }
            MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient severClt = new GisSeverClient();
            // Connects using the data source's DSN and its Aux1 value parsed as an integer. A
            // non-numeric Aux1 makes int.Parse throw at this point.
            severClt.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwQueryLayer qLayer = new PwQueryLayer();
            //自定义字段
            if (!string.IsNullOrWhiteSpace(customfields))
            {
                qLayer.customfields = customfields;
            }
            //检查一下图层是否可以查询
            bool resulta = false;
            // An empty layer list yields a FindResult carrying a message instead of an exception.
            if (filterCon.LayerCon.LayerLst != null && filterCon.LayerCon.LayerLst.Count < 1)
            {
                //如果没有输入查询图层  直接返回 
                return new FindResult("图层ID设置非法");
            }
            // Only the first entry of the layer list is queried. It must appear among the map's
            // layer ids, and its feature layer's Aux1 must equal the string "true".
            for (int i = 0; i < mapInfo.LayersInfo.AllIDs().Length; i++)
            {
                if (mapInfo.LayersInfo.AllIDs()[i] == filterCon.LayerCon.LayerLst[0] && mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).Aux1 == "true")
                {
                    resulta = true;
                    break;
                }
            }
            if (!resulta)
            {
                return new FindResult("该图层不存在或者是不可查询图层");
            }
            // dataType 3 and subLayer -1 are sent as they stand.
            qLayer.layerid = filterCon.LayerCon.LayerLst[0];
            qLayer.dataType = 3;
            qLayer.subLayer = -1;
            // bRtnAll = 1 asks for every matching record; later the row count is taken from the
            // reply's total instead of from nRcdNum.
            qLayer.bRtnAll = 1;
            if (filterCon.FieldCon != null)
            {
                // With no field condition, strCondition stays null.
                qLayer.strCondition = filterCon.FieldCon.StandardFieldCon;
            }
            //封装成PwQueryOpr类
            PwQueryOpr qryOpt = new PwQueryOpr();
            // The map name comes from the data source's Aux2, and opName selects the server-side
            // operation.
            qryOpt.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            qryOpt.opName = "GVP_QueryOper.AttQuery";
            // Replaces the constructor's placeholder layer with the real one, and nCount stays 1
            // to match the array length.
            qryOpt.DataLst = new PwQueryLayer[1];
            qryOpt.DataLst[0] = qLayer;
            qryOpt.nCount = 1;
            qryOpt.bMediaFlg = 0;
            qryOpt.bAuxFlg = 0;
            qryOpt.bIsExport = filterCon.bExport;
            qryOpt.url = "";
            // url is set to the download path only when the DSN equals one of this machine's IP
            // address strings. An empty url is what later sends the export branch down the path
            // that cuts the file out of the reply and writes it here.
            IPHostEntry serverIPHost = Dns.GetHostEntry(Dns.GetHostName());
            for (int j = 0; j < serverIPHost.AddressList.Length; j++)
            {
                if (mapInfo.LayersInfo.MapDataSource.DSN == serverIPHost.AddressList[j].ToString())
                {
                    qryOpt.url = EnvironmentTool.OutFilesDownloadPath;
                }
            }
            string geomType = filterCon.GeomCon.GeometryType;
            switch (geomType)
            {
                // A positive buffer distance turns the click into a circle query; otherwise it
                // becomes a point query. Either way, the center and radius come from
                // GetQueryPoint, and a false return throws.
                case "Point":
                    //如果缓冲距离大于0  则进行空间范围的查询 
                    if (filterCon.GeomCon.Bufdistance > 0)
                    {
                        qryOpt.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_CIRCLE);
                    }
                    else//否则 按点空间查询
                    {
                        qryOpt.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                    }
                    D_Dot center = new D_Dot();
                    MapPoint point = new MapPoint(); double bufDistance = 0;
                    if (!filterCon.GeomCon.GetQueryPoint(out point, out bufDistance))
                    {
                        throw new FaultException("点击查询参数非法");
                    }
                    center.x = point.X;
                    center.y = point.Y;
                    qryOpt.center = center;
                    qryOpt.dRad = bufDistance;  
                    break;
                // Uses the same center and radius extraction as Point, but is always sent as a
                // circle.
                case "Circle":

                    qryOpt.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_CIRCLE);
                    D_Dot center2 = new D_Dot();
                    MapPoint point2 = new MapPoint(); double bufDistance2 = 0;
                    if (!filterCon.GeomCon.GetQueryPoint(out point2, out bufDistance2))
                    {
                        throw new FaultException("点击查询参数非法");
                    }
                    center2.x = point2.X;
                    center2.y = point2.Y;
                    qryOpt.center = center2;
                    qryOpt.dRad = bufDistance2;
                    break;
                // Polylines are sent as polygons. Only the first ring, Pts(0), is copied, and
                // nPolyLen is set to its point count so it stays equal to pPolyXY.Length.
                case "Polyline":
                case "Polygon":
                    qryOpt.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                    List<D_Dot> ptLst = new List<D_Dot>();
                    MapPoint[] rings = filterCon.GeomCon.GetQueryPolygon().Pts(0);
                    for (int i = 0; i < rings.Length; i++)
                    {
                        D_Dot d = new D_Dot();
                        d.x = rings[i].X;
                        d.y = rings[i].Y;
                        ptLst.Add(d);
                    }
                    qryOpt.pPolyXY = ptLst.ToArray();
                    qryOpt.nPolyLen = ptLst.Count;
                    break;
                // GetQueryEnvelope is called once for each of the four bounds.
                case "Envelope":
                    qryOpt.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                    D_Rect rect = new D_Rect();
                    rect.xmin = filterCon.GeomCon.GetQueryEnvelope().XMin;
                    rect.ymin = filterCon.GeomCon.GetQueryEnvelope().YMin;
                    rect.xmax = filterCon.GeomCon.GetQueryEnvelope().XMax;
                    rect.ymax = filterCon.GeomCon.GetQueryEnvelope().YMax;
                    qryOpt.rect = rect;
                    break;
                // Any other type, including an empty one, queries without a spatial limit.
                default:
                    qryOpt.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                    break;
            }
            // Every call is a first query; no continuation state is kept between calls.
            qryOpt.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);
            if (filterCon.ResultCon.ReturnGeometry)
            {
                qryOpt.bSpaceFlg = 1;
            }
            else
            {
                qryOpt.bSpaceFlg = 0;
            }
            string sRetV = "";
            DataSet retDS = new DataSet();
            BaseResultInfo res = new BaseResultInfo();
            try
            {
                // If the send throws, the method returns null, the same outcome as a reply whose
                // ErrFlag is not 1.
                res = severClt.SendRequest(qryOpt);
            }
            catch(Exception ex)
            {
                return null;
            }
            //导出属性为excel文件
            if (res.ErrFlag == 1 && qryOpt.bIsExport == 1 && qryOpt.url.Length < 1)
            {
                // The export reply reads count#xml#length#, then the file bytes and one final
                // byte. The text is decoded with the platform default encoding, but the file is
                // copied from the raw byte array. For a 100-byte reply with length 20, fileStart
                // is 100 - 20 - 1 = 79, so bytes 79 to 98 are copied.
                string exportData = Encoding.Default.GetString(res.rtnData, 0, res.rtnData.Length);
                int countIndex = exportData.IndexOf("#");
                sRetV = exportData.Substring(0, countIndex);
                string restData = exportData.Substring(countIndex + 1);
                int xmlIndex = restData.IndexOf("#");
                Tools.GetDSFromXML(restData.Substring(0, xmlIndex), out retDS);
                string fileInfo = restData.Substring(xmlIndex + 1);
                int lengthIndex = fileInfo.IndexOf("#");
                int fileLength = Convert.ToInt32(fileInfo.Substring(0, lengthIndex));
                byte[] fileData = new byte[fileLength];
                int fileStart = res.rtnData.Length - fileLength - 1;
                Array.Copy(res.rtnData, fileStart, fileData, 0, fileLength);
                // A new GUID gives each exported .xls its own name in the download folder.
                string fileGuid = Guid.NewGuid().ToString();
                string fileName = EnvironmentTool.OutFilesDownloadPath + fileGuid + ".xls";
                CreateFile(fileName, fileData);
            }
            if (res.ErrFlag == 1)
            {
                // For an export reply, only the text before the second '#' (count and XML) is
                // kept. For 'N#X#L#bytes' this gives 'N#X', which the normal parse below then
                // splits.
                if (qryOpt.url.Length < 1 && qryOpt.bIsExport == 1)
                {
                    string data = Encoding.Default.GetString(res.rtnData, 0, res.rtnData.Length);
                    int index = data.IndexOf("#");
                    int index2 = data.IndexOf("#", index + 1);
                    res.ResultStr = "";
                    string dat = data.Substring(0, index2);
                    res.ResultStr = dat;
                }
                else
                {
                    res.ResultStr = Encoding.Default.GetString(res.rtnData, 0, res.rtnData.Length);
                }
                // The text before the first '#' is the total record count, and the rest is XML in
                // which '&' is turned into ','. When no '#' appears after position 0, sRetV keeps
                // the value it already has and retDS stays empty.
                int index1 = res.ResultStr.IndexOf("#");
                if (index1 > 0)
                {
                    sRetV = res.ResultStr.Substring(0, index1);    //返回的记录数
                    res.ResultStr = res.ResultStr.Substring(index1 + 1);
                    res.ResultStr = res.ResultStr.Replace("&", ",");  //转换为xml格式的查询字符
                    Tools.GetDSFromXML(res.ResultStr, out retDS);   //返回查询到的dataset
                }
                FindResult reslut = new FindResult();
                reslut.totalRcdNum = long.Parse(sRetV);
                reslut.layerId = filterCon.LayerCon.LayerLst[0];
                reslut.displayFieldName = mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).DisplayField;
                reslut.geometryType = mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).GeometryType;
                reslut.spatialRef = mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).Spatialreference;
                int rNum = 0;
                // bRtnAll is 1 here, as set above, so the row count is the server's total.
                // Otherwise it would be capped by nRcdNum; for example, a total of 250 with
                // nRcdNum 100 gives 100 rows.
                if (qLayer.bRtnAll == 1)
                {
                    rNum = int.Parse(sRetV);
                }
                else
                {
                    rNum = (int)Math.Min(qLayer.nRcdNum, reslut.totalRcdNum);
                }
                List<Feature> feats = new List<Feature>();
                for (int i = 0; i < rNum; i++)
                {
                    // Each row is copied into a one-row clone of the table so it can be turned
                    // into its own attribute dictionary.
                    DataTable dt = retDS.Tables[0].Clone();
                    Feature f = new Feature();

                    dt.ImportRow(retDS.Tables[0].Rows[i]);
                    f.Attributes.Atts = Tools.DataTable2Dictionary(dt.Copy(), mapInfo.GetFeatureLayerByID((int)qLayer.layerid).Fields, systemFields);
                    //点击查询，返回的数据中包含，数据类型和坐标串
                    if (dt.Columns.Contains("GeomType"))
                    {
                        // Rows with a GeomType column reset the result's geometry type from the
                        // point, line and polygon labels; other labels leave it unchanged. The
                        // value is overwritten for each row, so each row's label steers how its
                        // own coordinates are parsed below, and the last row's label stays in the
                        // result.
                        geomType = retDS.Tables[0].Rows[i]["GeomType"].ToString();
                        switch (geomType)
                        {
                            case "点":
                                reslut.geometryType = GeometryTypeEnum.Point.ToString();
                                break;
                            case "线":
                                reslut.geometryType = GeometryTypeEnum.Polyline.ToString();
                                break;
                            case "面":
                                reslut.geometryType = GeometryTypeEnum.Polygon.ToString();
                                break;
                        }
                    }
                    if (filterCon.ResultCon.ReturnGeometry && dt.Columns.Contains("xyPoints"))
                    {
                        // Semicolons become commas before StringToGeom builds the geometry in the
                        // output spatial reference. An empty string leaves GeomTry unset for that
                        // feature.
                        string Pts = retDS.Tables[0].Rows[i]["xyPoints"].ToString();
                        Pts = Pts.Replace(";", ",");
                        if (!string.IsNullOrEmpty(Pts))
                        {
                            f.GeomTry = Filter_Con_Geom.StringToGeom(reslut.geometryType, Pts, filterCon.ResultCon.OutSR);
                        }
                    }
                    else
                    {
                        f.GeomTry = null;
                    }
                    feats.Add(f);

                }
                // Registers this query's filter in the shared Tools.QueryList, keyed by the new
                // result's GUID.
                Tools.QueryList.Add(reslut.GUID, filterCon);
                reslut.Features = feats.ToArray();
                if (feats.Count > 0)
                {
                    // displayFieldList joins the first feature's attribute keys with commas; for
                    // example, keys A and B give "A,B". With no features it is left unset.
                    string dispFieldStr = "";
                    foreach (string item in feats[0].Attributes.Atts.Keys)
                    {
                        dispFieldStr = dispFieldStr + item + ",";
                    }
                    reslut.displayFieldList = dispFieldStr.TrimEnd(',');
                }
                return reslut;
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="fname"></param>
        /// <param name="recdData"></param>
        private void CreateFile(string fname, byte[] recdData)
        {
            try
            {
                // FileMode.Create replaces any existing file of that name. Any exception from
                // opening or writing is caught here and not passed to the caller.
                FileStream fs = new FileStream(fname, FileMode.Create, FileAccess.Write,FileShare.ReadWrite); ;
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(recdData, 0, recdData.Length); //将字节数组全部写入到文件中
                w.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
              
            }
        }
        /// <summary>
        /// 根据图层名称获取图层ID
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerName">图层名称</param>
        /// <returns>图层ID</returns>
        public string getLayerIdByLayerName(string mapServerName, string layerName)
        {
            // Returns the ID of the first layer whose FeatureName matches exactly, or an empty
            // string when none does. The map info is fetched again on every call.
            string layerId = "";
            foreach (FeatureLayer featureLayer in SvrTool.GetMapInfo(mapServerName).Layers)
            {
                if (featureLayer.FeatureName == layerName)
                {
                    return featureLayer.ID;
                }
            }
            return layerId;
        }

        /// <summary>
        /// 根据图层ID获取图层名称
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerId">图层ID</param>
        /// <returns>图层名称</returns>
        public string getLayerNameByLayerId(string mapServerName, string layerId)
        {
            // Mirrors the name lookup: returns the FeatureName of the first layer whose ID matches
            // exactly, or an empty string.
            string layerName = "";
            foreach (FeatureLayer featureLayer in SvrTool.GetMapInfo(mapServerName).Layers)
            {
                if (featureLayer.ID == layerId)
                {
                    return featureLayer.FeatureName;
                }
            }
            return layerName;
        }
    }
}
