/*
 * Exposes the small-project-box service operations: it reads settings from XML files under the
 * configuration centre, queries map layer features through GisSeverClient, and joins those
 * features with SQL Server tables. QueryBiotope resolves a layer by name, narrows the geometry
 * with LimitTool, runs queryEquip, and keeps the first feature per book code. It then looks up the
 * biotope names and building codes for each book code and sorts the buildings with
 * compareBiotopeInfo. GetUserInfo and GetWaterInfo return raw rows as column-to-string
 * dictionaries. GetMeterChangeHistory builds a filtered join, checks the order text with
 * TryBuildOrderBy and the paging text with GetPaging, and maps the chosen rows with GetRecord. The
 * public methods re-read their XML configuration on every call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.SmallProjectBox;
using Peldavia.MapGISCitySvr.SmallProjectBox.Base;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapGISCitySvr.Lawer.Map.Symbol;
using System.Data;

using Tools = Peldavia.MapGISCitySvr.Lawer.Base.Tools;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Holds no per-request state; the systemFields array is its only field and is never changed,
    /// so each call stands alone.
    /// </summary>
    public class SmallProjectBox : ISmallProjectBoxFactory
    {
        #region ICloneable 成员

        public object Clone()
        {
            // Cloning is refused outright, so any caller that goes through ICloneable gets
            // NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Passed as the third argument to Tools.DataTable2Dictionary for every row that queryEquip
        /// turns into a feature.
        /// </summary>
        private string[] systemFields = new string[] { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };

        /// <summary>
        /// Loads ConfCenterCityInterface\conf\{folder}\{configName} and returns the text of the
        /// first child of the root element named key, or an empty string when there is none. An
        /// empty configName or key returns an empty string without touching the disk, but folder is
        /// not checked. Load or parse errors propagate to the caller. For example, key "connString"
        /// reads the value of a root-level connString element.
        /// </summary>
        public string GetInfoItem(string configName, string folder, string key)
        {
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            var xDoc =
                XDocument.Load(EnvironmentTool.ConfCenterCityInterface + "\\conf\\" + folder + "\\" + configName);

            var value = "";
            // The break takes the first match, so any later element with the same name is ignored.
            foreach (var element in xDoc.Root.Elements(key))
            {
                if (element.Name.LocalName != key)
                    continue;
                value = element.Value;
                break;
            }
            return value;

        }
        #region Tools

        /// <summary>
        /// Returns the WaterAnalysis configuration folder with a trailing backslash, so a file name
        /// can be appended directly.
        /// </summary>
        private string GetWaterAnalysisConfDir()
        {
            return

             EnvironmentTool.ConfCenterCityInterface + "\\conf\\" + "Peldavia_MapGISCitySvr_WaterAnalysis\\";

        }

        /// <summary>
        /// Same pattern as GetWaterAnalysisConfDir, for the AuxData configuration folder.
        /// </summary>
        private string GetAuxDataConfDir()
        {
            return
                    EnvironmentTool.ConfCenterCityInterface + "\\conf\\" + "Peldavia_MapGISCitySvr_AuxData\\";


        }

        /// <summary>
        /// Same pattern, for the DMA configuration folder.
        /// </summary>
        private string GetDMAConfDir()
        {
            return

              EnvironmentTool.ConfCenterCityInterface + "\\conf\\" + "Peldavia_MapGISCitySvr_DMA\\";
        }

        /// <summary>
        /// Round-trips the geometry through JSON (Tools.ToJsJson, then GeometryJson) to reach its
        /// rings. It flattens every ring, point and coordinate into one comma-separated list of
        /// numbers and returns the spatial reference wkid in ins. For example, rings
        /// [[[1,2],[3,4]]] give "1,2,3,4". The JSON must carry both rings and spatialReference.
        /// </summary>
        private void getGeometryStr(Lawer.Base.Geometry geo, out string geoStr, out int ins)
        {
            var strGeoJson = "";
            strGeoJson = Tools.ToJsJson(geo);
            var jSon = new JavaScriptSerializer();
            var jsonGeom = jSon.Deserialize<GeometryJson>(strGeoJson);

            strGeoJson = "";
            for (var i = 0; i < jsonGeom.rings.Count; i++)
            {
                for (var j = 0; j < jsonGeom.rings[i].Count; j++)
                {
                    for (var k = 0; k < jsonGeom.rings[i][j].Count; k++)
                    {
                        // A comma is added only before the second and later values, so the result
                        // has no leading or trailing separator.
                        if (strGeoJson != "")
                        {
                            strGeoJson += ",";
                        }
                        strGeoJson += jsonGeom.rings[i][j][k].ToString();
                    }
                }
            }
            geoStr = strGeoJson;
            ins = jsonGeom.spatialReference.wkid;
        }
        /// <summary>
        /// Scans the map service's layers in order and returns the ID of the first layer whose
        /// FeatureName matches exactly. Returns an empty string when none matches, and that empty
        /// ID is then passed on into FILTER_CON.
        /// </summary>
        private string getLayerIdByLayerName(string mapServerName, string layerName)
        {
            string layerId = "";
            foreach (FeatureLayer layer in Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName).Layers)
            {
                if (layer.FeatureName == layerName)
                {
                    return layer.ID;
                }

            }
            return layerId;
        }
        /// <summary>
        /// Runs one attribute/spatial query against the first layer in the filter and builds a
        /// FindResult from the reply. It returns a FindResult that carries only a message when the
        /// layer list is empty, or when the layer is missing or not queryable. It returns null when
        /// the request throws or ErrFlag is not 1. It throws FaultException for a bad filter, an
        /// unknown service or bad point parameters.
        /// </summary>
        private FindResult queryEquip(string mapServerName, FILTER_CON filterCon)
        {
            // Only LAYERQUERY conditions are accepted; a null filter is reported the same way.
            if ((null == filterCon) || (filterCon.ConType != FILTER_CON.FilterConEnum.LAYERQUERY.ToString()))
            {
                throw new FaultException("查询条件非法");
            }
            var mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (null == mapInfo)
            {
                throw new FaultException("服务不存在");
            }
            var seriClient = new GisSeverClient();
            // The client endpoint comes from the map data source; Aux1 must be an integer string
            // or int.Parse throws here.
            seriClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            var layerData = new PwQueryLayer();
            var bExist = false;
            // An explicitly empty layer list is rejected; from here on only the first element of
            // LayerLst is used.
            if ((filterCon.LayerCon.LayerLst != null) && (filterCon.LayerCon.LayerLst.Count < 1))
            {
                return new FindResult("图层ID设置非法");
            }
            // The layer counts as found only if its ID matches and its Aux1 is exactly "true"; a
            // matching ID with any other Aux1 keeps the loop going and leaves bExist false.
            for (var i = 0; i < mapInfo.LayersInfo.AllIDs().Length; i++)
            {
                if (mapInfo.LayersInfo.AllIDs()[i] != filterCon.LayerCon.LayerLst[0])
                    continue;
                var temp = mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]);
                if (temp.Aux1 != "true")
                {
                    continue;
                }
                bExist = true;
                break;
            }

            if (!bExist)
            {
                return new FindResult("该图层不存在或者是不可查询图层");
            }

            layerData.layerid = filterCon.LayerCon.LayerLst[0];
            layerData.dataType = 3;
            layerData.subLayer = -1;

            if (filterCon.FieldCon != null)
            {
                layerData.strCondition = filterCon.FieldCon.StandardFieldCon;
            }
            layerData.nIndex = 0;
            // A valid paging window asks the server for iCount records starting at the 1-based
            // index startRcd + 1. For example, start 0, end 9, count 10 gives nSIndex 1 and
            // nRcdNum 10. Paging "all" caps the reply at 1000 records, and anything else, or no
            // paging object, caps it at 200.
            if (filterCon.ResultCon.Paging != null)
            {
                long startRcd;
                long endRcd;
                var iCount = filterCon.ResultCon.Paging.GetPagingInfo(out startRcd, out endRcd);
                if ((iCount > 0) && (startRcd > -1) && (endRcd > 0) && (endRcd >= startRcd))
                {
                    layerData.bRtnAll = 0;
                    layerData.nRcdNum = (short)iCount;
                    layerData.nSIndex = startRcd + 1;
                }
                else if (filterCon.ResultCon.Paging.Paging == "all")
                {
                    layerData.bRtnAll = 0;
                    layerData.nRcdNum = 1000;
                    layerData.nSIndex = 1;
                }
                else
                {
                    layerData.bRtnAll = 0;
                    layerData.nRcdNum = 200;
                    layerData.nSIndex = 1;
                }
            }
            else
            {
                layerData.bRtnAll = 0;
                layerData.nRcdNum = 200;
                layerData.nSIndex = 1;
            }
            var queryOpr = new PwQueryOpr();
            queryOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            queryOpr.opName = "GVP_QueryOper.AttQuery";
            queryOpr.DataLst = new[] { layerData };
            queryOpr.nCount = 1;
            queryOpr.bMediaFlg = 1;
            queryOpr.bAuxFlg = 1;
            queryOpr.bIsExport = filterCon.bExport;
            queryOpr.url = "";
            // queryOpr.url is set only when the data source DSN equals one of this host's IP
            // address strings. An empty url is what later selects the local export-file branch.
            var ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());
            for (var i = 0; i < ipHostInfo.AddressList.Length; i++)
            {
                if (mapInfo.LayersInfo.MapDataSource.DSN == ipHostInfo.AddressList[i].ToString())
                {
                    queryOpr.url = EnvironmentTool.OutFilesDownloadPath;
                    break;
                }
            }
            // Point becomes a circle query when a buffer distance is set, and Circle always does.
            // Polyline and Polygon both become polygon queries. Envelope becomes a rectangle
            // query. Any other value, including null, queries everything.
            var filterType = filterCon.GeomCon.GeometryType;
            switch (filterType)
            {
                case "Point":
                case "Circle":
                    if ((filterType == "Circle") || (filterCon.GeomCon.Bufdistance > 0))
                        queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_CIRCLE);
                    else
                        queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                    var queryCenter = new D_Dot();
                    var queryPoint = new MapPoint();
                    double radios = 0;
                    // GetQueryPoint supplies the centre and radius; if it reports failure, the
                    // request is aborted before anything is sent.
                    if (!filterCon.GeomCon.GetQueryPoint(out queryPoint, out radios))
                    {
                        throw new FaultException("点击查询参数非法");
                    }
                    queryCenter.x = queryPoint.X;
                    queryCenter.y = queryPoint.Y;
                    queryOpr.center = queryCenter;
                    queryOpr.dRad = radios;
                    break;
                case "Polyline":
                case "Polygon":
                    queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                    var points = new List<D_Dot>();
                    // Only the first part, Pts(0), of the query geometry is sent as the polygon
                    // outline.
                    var coords = filterCon.GeomCon.GetQueryPolygon().Pts(0);
                    for (var i = 0; i < coords.Length; i++)
                    {
                        var pt = new D_Dot();
                        pt.x = coords[i].X;
                        pt.y = coords[i].Y;
                        points.Add(pt);
                    }
                    queryOpr.pPolyXY = points.ToArray();
                    queryOpr.nPolyLen = points.Count;
                    break;
                case "Envelope":
                    queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                    var bounds = new D_Rect();
                    bounds.xmin = filterCon.GeomCon.GetQueryEnvelope().XMin;
                    bounds.ymin = filterCon.GeomCon.GetQueryEnvelope().YMin;
                    bounds.xmax = filterCon.GeomCon.GetQueryEnvelope().XMax;
                    bounds.ymax = filterCon.GeomCon.GetQueryEnvelope().YMax;
                    queryOpr.rect = bounds;
                    break;
                default:
                    queryOpr.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                    break;
            }

            // bSpaceFlg asks the server for coordinates only when the caller wants geometry back.
            queryOpr.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);
            if (filterCon.ResultCon.ReturnGeometry)
            {
                queryOpr.bSpaceFlg = 1;
            }
            else
                queryOpr.bSpaceFlg = 0;

            var resultCount = "";
            var ds = new DataSet();
            BaseResultInfo result;
            // Any exception from SendRequest is swallowed and turned into a null result, which
            // QueryBiotope reports as zero results.
            try
            {
                result = seriClient.SendRequest(queryOpr);
            }
            catch
            {
                return null;
            }
            // For an export with no url, the reply is read as count#XML#fileLength#…, with the
            // file bytes at the end of rtnData. The copy starts at Length - filesLen - 1, so the
            // final byte is excluded. For example, Length 100 and filesLen 20 copy bytes 79 to 98
            // into a new GUID-named .xls file.
            if ((result.ErrFlag == 1) && (queryOpr.bIsExport == 1) && (queryOpr.url.Length < 1))
            {
                var resultStr = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                var idx1 = resultStr.IndexOf("#");
                resultCount = resultStr.Substring(0, idx1);

                var restLen = resultStr.Substring(idx1 + 1);
                var idx2 = restLen.IndexOf("#");
                Tools.GetDSFromXML(restLen.Substring(0, idx2), out ds);
                var sec2 = restLen.Substring(idx2 + 1);
                var idx3 = sec2.IndexOf("#");
                var filesLen = Convert.ToInt32(sec2.Substring(0, idx3));
                var filedatas = new byte[filesLen];
                var secIndex = result.rtnData.Length - filesLen - 1;
                Array.Copy(result.rtnData, secIndex, filedatas, 0, filesLen);
                var getName = Guid.NewGuid().ToString();
                var strPath = EnvironmentTool.OutFilesDownloadPath + getName + ".xls";
                CreateFile(strPath, filedatas);
            }
            // In the export-without-url case only the text up to the second '#' (count#XML) is
            // kept; otherwise the whole reply is decoded with the system default encoding.
            if (result.ErrFlag == 1)
            {
                if ((queryOpr.url.Length < 1) && (queryOpr.bIsExport == 1))
                {
                    var resultStr = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                    var idx1 = resultStr.IndexOf("#");
                    var idx2 = resultStr.IndexOf("#", idx1 + 1);
                    result.ResultStr = "";
                    var tmpStr = resultStr.Substring(0, idx2);
                    result.ResultStr = tmpStr;
                }
                else
                    result.ResultStr = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                // The count is the text before the first '#'. The XML after it has '&' replaced by
                // ',' before it becomes the DataSet. long.Parse below needs resultCount to have
                // been filled by this step or by the export branch.
                var idx = result.ResultStr.IndexOf("#");
                if (idx > 0)
                {
                    resultCount = result.ResultStr.Substring(0, idx);
                    result.ResultStr = result.ResultStr.Substring(idx + 1);
                    result.ResultStr = result.ResultStr.Replace("&", ",");
                    Tools.GetDSFromXML(result.ResultStr, out ds);
                }


                var resultFindResult = new FindResult();
                resultFindResult.totalRcdNum = long.Parse(resultCount);
                resultFindResult.layerId = filterCon.LayerCon.LayerLst[0];
                resultFindResult.displayFieldName = mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).DisplayField;
                resultFindResult.geometryType = mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).GeometryType;
                resultFindResult.spatialRef = mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).Spatialreference;
                // The number of rows turned into features is min(nRcdNum, total), since this
                // method always sets bRtnAll to 0. For example, nRcdNum 200 and total 57 give 57
                // rows, and nRcdNum 10 and total 1000 give 10.
                var lRcdNum = 0;
                if (layerData.bRtnAll == 1)
                {
                    lRcdNum = int.Parse(resultCount);
                }
                else
                {
                    lRcdNum = (int)Math.Min(layerData.nRcdNum, resultFindResult.totalRcdNum);
                }
                var features = new List<Feature>();
                for (var k = 0; k < lRcdNum; k++)
                {
                    // Each row is copied into its own one-row clone of the table, so
                    // DataTable2Dictionary converts exactly that row using the layer's field list.
                    var dtTmp = ds.Tables[0].Clone();
                    var feature = new Feature();
                    dtTmp.ImportRow(ds.Tables[0].Rows[k]);
                    feature.Attributes.Atts = Tools.DataTable2Dictionary(dtTmp.Copy(),
                        mapInfo.GetFeatureLayerByID((int)layerData.layerid).Fields, systemFields);
                    // 兼容线状符号 文本符号需要面矢量才能显示
                    if (dtTmp.Columns.Contains("GeomType"))
                    {
                        // A recognised GeomType label overwrites the shared result geometryType
                        // with Point, Polyline or Polygon. An unrecognised label leaves the
                        // previous value. Each row's geometry is parsed with whatever value is
                        // current at that point.
                        filterType = ds.Tables[0].Rows[k]["GeomType"].ToString();
                        switch (filterType)
                        {
                            case "点":
                                resultFindResult.geometryType = GeometryTypeEnum.Point.ToString();
                                break;
                            case "线":
                                resultFindResult.geometryType = GeometryTypeEnum.Polyline.ToString();
                                break;
                            case "面":
                                resultFindResult.geometryType = GeometryTypeEnum.Polygon.ToString();
                                break;
                        }


                    }

                    if (filterCon.ResultCon.ReturnGeometry && dtTmp.Columns.Contains("xyPoints"))
                    {
                        var xyPoints = ds.Tables[0].Rows[k]["xyPoints"].ToString();
                        // 兼容Web服务数据

                        xyPoints = xyPoints.Replace(";", ",");

                        if (!string.IsNullOrEmpty(xyPoints))
                        {
                            feature.GeomTry = Filter_Con_Geom.StringToGeom(resultFindResult.geometryType, xyPoints,
                                filterCon.ResultCon.OutSR);

                        }

                    }
                    else
                        feature.GeomTry = null;
                    features.Add(feature);
                }
                // The filter is recorded in the shared Tools.QueryList under the result's GUID for
                // every successful reply, including ones with no features.
                Tools.QueryList.Add(resultFindResult.GUID, filterCon);
                resultFindResult.Features = features.ToArray();
                // displayFieldList is the first feature's attribute keys joined with commas. For
                // example, keys A and B give "A,B". With no features it stays unset.
                if (features.Count > 0)
                {
                    var listFieldName = "";
                    using (var theEnumerator = features[0].Attributes.Atts.Keys.GetEnumerator())
                    {
                        while (theEnumerator.MoveNext())
                        {
                            listFieldName = listFieldName + theEnumerator.Current + ",";
                        }
                    }
                    resultFindResult.displayFieldList = listFieldName.TrimEnd(',');
                  
                }

                return resultFindResult;

            }
            return null;
        }

        /// <summary>
        /// Creates or overwrites fname with the given bytes. Any exception is caught and discarded,
        /// so the caller gets no signal when the write fails.
        /// </summary>
        private void CreateFile(string fname, byte[] recdData)
        {
            try
            {
                var fs = new System.IO.FileStream(fname, System.IO.FileMode.Create, System.IO.FileAccess.Write,
                    System.IO.FileShare.ReadWrite);

                var m_streamWriter = new System.IO.BinaryWriter(fs);

                m_streamWriter.Write(recdData, 0, recdData.Length);

                m_streamWriter.Close();
                fs.Close();
            }
            catch (Exception)
            {

            }
        }
        #endregion Tools

        /// <summary>
        /// Reads every table and field name from SelbeTiaConfig.xml. A missing key becomes an empty
        /// string, which leaves the SQL built from it incomplete.
        /// </summary>
        public SelbeTiaConfInfo GetSelbeTiaConfInfo()
        {
            // Each property makes its own GetInfoItem call, so SelbeTiaConfig.xml is loaded ten
            // times per call, and every public method below calls this again.
            var result = new SelbeTiaConfInfo
            {
                ConnStr = GetInfoItem("SelbeTiaConfig.xml","Peldavia_MapGISCitySvr_SmallProjectBox","connString"),
                BiotopeInfoTable = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "小区信息"),
                BuildingInfoTable = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "小区楼栋信息"),
                UserInfoTable = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "用户基本信息"),
                WaterUseTable = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "用户用水情况"),
                UserCodeField = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "用户号字段"),
                BookCodeField = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "表本号字段"),
                BuildingCodeField = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "楼栋号字段"),
                BookCodeFieldInGis = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "表本号字段GIS"),
                BiotopeNameField = GetInfoItem("SelbeTiaConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "小区名称字段")
            };
            return result;
        }

        /// <summary>
        /// Finds meter features in a layer by geometry and where-clause, then lists the biotopes
        /// and buildings for each distinct book code. Errors from parsing inSR, from LimitTool or
        /// from queryEquip happen before the try block and propagate to the caller.
        /// </summary>
        public QueryBiotopeResult QueryBiotope(string mapServerName, string geometry, string geometryType, string inSR,
            string where, string layerName)
        {
            var RComponentResult = new QueryBiotopeResult();
            var scpConfInfo = GetSelbeTiaConfInfo();
            var layerId = getLayerIdByLayerName(mapServerName, layerName);
            // LimitTool.AreaLimitToGeo overwrites both geometryType and geometry before they go
            // into the filter.
            LimitTool.AreaLimitToGeo(geometryType, geometry, Convert.ToInt32(inSR), "", "", -1, out geometryType,
                out geometry);
            var filter = new FILTER_CON(mapServerName, layerId, geometryType, geometry, Convert.ToInt32(inSR),
                0, "", where, "", true, Convert.ToInt32(inSR), "", "", "", ReturnType.json.ToString());
            var result = queryEquip(mapServerName, filter);


            var bookCodes = new List<string>();
            var dicTemp = new Dictionary<string, Feature>();
            // A null result (request failure or ErrFlag other than 1) and a zero total both come
            // back as failure with the same message.
            if ((null == result) || (result.totalRcdNum == 0))
            {
                RComponentResult.IsSuccess = false;
                RComponentResult.Msg = "查询结果为0";
                return RComponentResult;
            }
            // Only the first feature for each book code is kept. The indexer throws if the
            // configured GIS book-code field is missing from the attributes, and that throw is
            // outside the try block.
            foreach (var feature in result.Features)
            {
                var bookCode = feature.Attributes.Atts[scpConfInfo.BookCodeFieldInGis];
                if (bookCodes.Contains(bookCode))
                {
                    continue;
                }
                bookCodes.Add(bookCode);
                dicTemp.Add(bookCode, feature);
            }

            try
            {
                // One connection serves every lookup. Table and field names come from the
                // configuration and are spliced into the SQL text; only the book code is passed as
                // a parameter.
                using (var conn = new SqlConnection(scpConfInfo.ConnStr))
                {
                    conn.Open();

                    foreach (var s in bookCodes)
                    {
                        var command =
                            new SqlCommand(
                                string.Format("select distinct {0} from {1} where {2}=@bookCode", scpConfInfo.BiotopeNameField,
                                    scpConfInfo.BiotopeInfoTable, scpConfInfo.BookCodeField), conn);
                        command.Parameters.AddWithValue("@bookCode", s);
                        var dataReader = command.ExecuteReader();
                        // Each distinct biotope name for the book code becomes a BiotopeInfo that
                        // points at that code's feature, so one code can yield several biotopes.
                        while (dataReader.Read())
                        {
                            var biotopeInfo = new BiotopeInfo();
                            biotopeInfo.Name = dataReader[0].ToString();
                            biotopeInfo.MeterFeatureInfo = dicTemp[s];
                            RComponentResult.results.Add(biotopeInfo);
                        }
                        dataReader.Dispose();
                        command.Dispose();
                        // Matching on the feature reference selects exactly the biotopes just
                        // added for this book code. Each one gets the same building list, because
                        // the building query filters only by book code.
                        foreach (var biotopeInfo in RComponentResult.results.Where(b => b.MeterFeatureInfo == dicTemp[s]))
                        {
                            command =
                                new SqlCommand(
                                    string.Format("select distinct {0} from {1} where {2}=@bookCode order by {3}",
                                        scpConfInfo.BuildingCodeField, scpConfInfo.BuildingInfoTable,
                                        scpConfInfo.BookCodeField, scpConfInfo.BuildingCodeField), conn);
                            command.Parameters.AddWithValue("@bookCode", s);
                            dataReader = command.ExecuteReader();
                            while (dataReader.Read())
                            {
                                var buildingInfo = new BuildingInfo();
                                buildingInfo.Name = dataReader[0].ToString();
                                buildingInfo.BookCode = s;
                                biotopeInfo.BuildingInfos.Add(buildingInfo);
                            }
                            dataReader.Dispose();
                            command.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A SQL failure returns IsSuccess false with the exception message; any biotopes
                // already added remain in results.
                RComponentResult.IsSuccess = false;
                RComponentResult.Msg = ex.Message;
                return RComponentResult;
            }
            RComponentResult.IsSuccess = true;
            foreach (var bioInfo in RComponentResult.results)
            {
                // Buildings are ordered numerically by name. A non-numeric name throws from the
                // comparer, outside the try block.
                bioInfo.BuildingInfos.Sort(new compareBiotopeInfo());
            }
            return RComponentResult;
        }
        /// <summary>
        /// Returns every column of the user rows matching both book code and building code, one
        /// dictionary per row with values as strings. Null codes are sent as empty strings. No
        /// matching rows still counts as success with an empty list.
        /// </summary>
        public GetUserInfoResult GetUserInfo(string mapServerName, string bookCode, string buildingCode)
        {
            var result = new GetUserInfoResult();
            var scpConfInfo = GetSelbeTiaConfInfo();
            var sql = string.Format("select * from {0} where {1}=@bookCode and {2}=@buildingCode",
                scpConfInfo.UserInfoTable, scpConfInfo.BookCodeField, scpConfInfo.BuildingCodeField);
            try
            {
                using (var conn = new SqlConnection(scpConfInfo.ConnStr))
                {
                    conn.Open();
                    var common = new SqlCommand(sql, conn);
                    common.Parameters.AddWithValue("@bookCode", bookCode ?? string.Empty);
                    common.Parameters.AddWithValue("@buildingCode", buildingCode ?? string.Empty);
                    DataSet ds = new DataSet();
                    SqlDataAdapter sda = new SqlDataAdapter(common);
                    sda.Fill(ds);
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            Dictionary<string, string> dicResult = new Dictionary<string, string>();
                            for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                            {
                                dicResult.Add(ds.Tables[0].Columns[j].ToString(), ds.Tables[0].Rows[i][j].ToString());
                            }
                            result.Results.Add(dicResult);
                        }
                    }
                    common.Dispose();
                    sda.Dispose();

                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }
            result.IsSuccess = true;
            return result;
        }
        /// <summary>
        /// 获取用户的用水情况
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="userCode"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public GetUserInfoResult GetWaterInfo(string mapServerName, string userCode, string startDate, string endDate)
        {
            var result = new GetUserInfoResult();
            var scpConfInfo = GetSelbeTiaConfInfo();
            // Both date bounds are required; the query compares the water-fee period column
            // against them inclusively at each end.
            if (string.IsNullOrWhiteSpace(startDate) || string.IsNullOrWhiteSpace(endDate))
            {
                result.IsSuccess = false;
                result.Msg = "时间不能为空";
                return result;
            }
            // The user table and user-code field come from the configuration, while the period
            // column name is fixed in the SQL text.
            var sql = string.Format("select * from {0} where {1}=@userCode and 水费年月>=@startDate and 水费年月<=@endDate",
                scpConfInfo.WaterUseTable, scpConfInfo.UserCodeField);
            try
            {
                using (var conn = new SqlConnection(scpConfInfo.ConnStr))
                {
                    conn.Open();
                    var common = new SqlCommand(sql, conn);
                    common.Parameters.AddWithValue("@userCode", userCode ?? string.Empty);
                    common.Parameters.AddWithValue("@startDate", startDate);
                    common.Parameters.AddWithValue("@endDate", endDate);
                    SqlDataAdapter sda = new SqlDataAdapter(common);
                    DataSet ds = new DataSet();
                    sda.Fill(ds);
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            Dictionary<string, string> dicResult = new Dictionary<string, string>();
                            for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                            {
                                dicResult.Add(ds.Tables[0].Columns[j].ToString(), ds.Tables[0].Rows[i][j].ToString());
                            }
                            result.Results.Add(dicResult);
                        }
                    }
                    // These disposals run only on the success path; on an exception, the using
                    // block still closes the connection.
                    common.Dispose();
                    sda.Dispose();
                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 获取水表历史记录
        /// </summary>
        /// <param name="Paging">分页参数：示例：'mid:[起始位置],[结束位置]'或'top:[记录数]'，默认返回全部记录</param>
        /// <param name="userId">客户编号</param>
        /// <param name="waterId">表码</param>
        /// <param name="changeDate">换表日期</param>
        /// <param name="changeReason">换表原因</param>
        /// <param name="order">排序,比如:"objectid desc" 或  "objectid desc,换表日期 asc , 表码 "</param>
        /// <returns></returns>
        public MeterChangeHistoryInfoResult GetMeterChangeHistory(string Paging, string userId, string waterId, string changeDate, string changeReason, string order)
        {
            var result = new MeterChangeHistoryInfoResult();

            try
            {
                //where 条件
                string strWhere = "where t2.用户号=t1.客户编号 and ";
                // Every optional filter appends "condition and " plus a matching parameter. User
                // and meter codes are wrapped in % for substring matches, while date and reason
                // must match exactly.
                var parameters = new List<SqlParameter>();
                if(userId != null && userId != "")
                {
                    strWhere += "客户编号 like @userId and ";
                    parameters.Add(new SqlParameter("@userId", "%" + userId + "%"));
                }
                
                if(waterId != null && waterId != "")
                {
                    strWhere += "表码 like @waterId and ";
                    parameters.Add(new SqlParameter("@waterId", "%" + waterId + "%"));
                }

                if(changeDate != null && changeDate != "")
                {
                    strWhere += "换表日期=@changeDate and ";
                    parameters.Add(new SqlParameter("@changeDate", changeDate));
                }

                if(changeReason != null && changeReason != "")
                {
                    strWhere += "换表原因 = @changeReason and ";
                    parameters.Add(new SqlParameter("@changeReason", changeReason));
                }

                // Strips the final " and ". With no filters, only the join condition remains; with
                // just waterId "12", the clause becomes "...=t1.客户编号 and 表码 like @waterId".
                strWhere = strWhere.Remove(strWhere.LastIndexOf(" and "));

                //分页
                int startRcd = 0, endRcd = 0;
                // Values from GetPaging are 0-based inclusive row indexes, and its return value
                // selects the branch below: 0 means all rows, 1 means invalid, 2 means a range.
                int queryType = GetPaging(Paging, out startRcd, out endRcd);
                
                DataSet dataSet = new DataSet();
                string sql = string.Format("select t1.*,图层名,设备编号 from MeterChangeHistory t1,WATERUSERINFO t2 {0} ", strWhere);
                
                if(order != null && order != "")
                {
                    string orderBy;
                    // The order text is spliced straight into the SQL, so only the normalised form
                    // produced by TryBuildOrderBy is used. Anything it rejects returns a format
                    // message.
                    if (!TryBuildOrderBy(order, out orderBy))
                    {
                        result.IsSuccess = false;
                        result.Msg = "排序参数不正确，正确的格式为：'字段名 [asc|desc],字段名 [asc|desc]'";
                        return result;
                    }
                    sql += string.Format(" order by {0}", orderBy);
                }
                
                // Invalid paging is checked after the order text, so a bad order string is
                // reported first when both are wrong.
                if (queryType == 1)
                {
                    result.IsSuccess = false;
                    result.Msg = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";
                    return result;
                }

                // This connection string comes from WelteTorConfig.xml, not from the
                // SelbeTiaConfig.xml used by GetSelbeTiaConfInfo.
                using (var conn = new SqlConnection(GetInfoItem("WelteTorConfig.xml", "Peldavia_MapGISCitySvr_SmallProjectBox", "connString")))
                {
                    conn.Open();
                    
                    var command = new SqlCommand(sql, conn);
                    command.Parameters.AddRange(parameters.ToArray());
                    SqlDataAdapter sda = new SqlDataAdapter(command);

                    sda.Fill(dataSet);
                }

                // An empty result is reported as failure whatever paging was asked for.
                if (dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    result.IsSuccess = false;
                    result.Msg = "未查询到结果,请检查参数是否正确";
                    return result;
                }
                else if (queryType == 0)
                {
                    result.IsSuccess = true;
                    result.RcdNum = dataSet.Tables[0].Rows.Count;
                    result.resultes = GetRecord(0, dataSet.Tables[0].Rows.Count - 1, dataSet);
                    return result;
                    
                }
                else if (queryType == 2)
                {
                    result.IsSuccess = true;
                    result.RcdNum = dataSet.Tables[0].Rows.Count;
                    // The end index is clamped to the last row. For example, "top:10" against 4
                    // rows gives endRcd 9, which becomes 3, so rows 0 to 3 are returned; "mid:3,5"
                    // gives rows 2 to 4.
                    endRcd = ((endRcd + 1) > result.RcdNum) ? result.RcdNum - 1 : endRcd;
                    result.resultes = GetRecord(startRcd, endRcd, dataSet);
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            // Reached only if queryType is not 0, 1 or 2; GetPaging returns no other value, so
            // this is the default result.
            return result;
        }

        /// <summary>
        /// Splits on commas, and each part must be a name with at most one dot, optionally followed
        /// by asc or desc in any case. \w also matches non-Latin letters, so Chinese column names
        /// pass. Parts are rebuilt with single spaces, so "objectid desc, 换表日期 asc" becomes
        /// "objectid desc,换表日期 asc". Any failing part, including an empty one from a trailing
        /// comma, returns false with orderBy null.
        /// </summary>
        private static bool TryBuildOrderBy(string order, out string orderBy)
        {
            orderBy = null;
            var items = new List<string>();
            foreach (var part in order.Split(','))
            {
                var m = Regex.Match(part, @"^\s*(\w+(?:\.\w+)?)(?:\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase);
                if (!m.Success)
                {
                    return false;
                }
                items.Add(m.Groups[2].Success ? m.Groups[1].Value + " " + m.Groups[2].Value : m.Groups[1].Value);
            }
            orderBy = string.Join(",", items.ToArray());
            return true;
        }

        /// <summary>
        /// Returns 0 for blank input, 1 for a bad format and 2 for a range. "top:N" gives 0 to N-1,
        /// and "mid:a,b" turns the 1-based a and b into a-1 and b-1. The prefix check ignores case.
        /// Non-numeric numbers make int.Parse throw, which GetMeterChangeHistory catches as a
        /// general error.
        /// </summary>
        public int GetPaging(string paging, out int startRcd, out int endRcd) 
        {

            startRcd = 0;
            endRcd = 0;
            if (string.IsNullOrWhiteSpace(paging))
            {
                return 0;
            }
           
            var sec = paging.Split(':');

            if (sec.Length < 2)
            {
                return 1;
            }

            //取前若干条
            if ((sec[0].ToLower() == "top") && (!string.IsNullOrEmpty(sec[1])))
            {
                startRcd = 0;
                endRcd = int.Parse(sec[1])-1;
                return 2;
            }

            //取指定范围
            if ((sec[0].ToLower() == "mid") && (!string.IsNullOrEmpty(sec[1])))
            {
                var rang = sec[1].Split(',');
                if(rang.Length < 2)
                {
                    return 1;
                }
                startRcd = int.Parse(rang[0])-1;
                endRcd = int.Parse(rang[1])-1;
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Maps rows startRcd to endRcd inclusive into MeterChangeHistoryInfo. Every listed column,
        /// including 图层名 and 设备编号 from the join, must be present. The change date is parsed and
        /// written as a short date in the current culture.
        /// </summary>
        private List<MeterChangeHistoryInfo> GetRecord(int startRcd, int endRcd, DataSet dataSet)
        {
            var results = new List<MeterChangeHistoryInfo>();
            if (dataSet.Tables.Count > 0)
            {
                var dt = dataSet.Tables[0];

                if (endRcd + 1 > dt.Rows.Count)
                {
                    endRcd = dt.Rows.Count;
                }

                for (var i = startRcd; i <= endRcd; i++)
                {
                    var temp = new MeterChangeHistoryInfo();
                    var row = dt.Rows[i];
                    temp.userId = row["客户编号"].ToString();
                    temp.changeReason = row["换表原因"].ToString();
                    temp.changeDate = Convert.ToDateTime(row["换表日期"].ToString()).ToShortDateString();
                    temp.waterDegree = row["水表底度"].ToString();
                    temp.waterCaliber = row["水表口径"].ToString();
                    temp.waterManufacturers = row["水表厂家"].ToString();
                    temp.waterState = row["水表状态"].ToString();
                    temp.newWaterType = row["装表类型"].ToString();
                    temp.waterModelNumber = row["水表型号"].ToString();
                    temp.waterId = row["表码"].ToString();
                    temp.changeStaff = row["换表人员"].ToString();
                    temp.tag1 = row["tag1"].ToString();
                    temp.tag2 = row["tag2"].ToString();
                    temp.tag3 = row["tag3"].ToString();
                    temp.layerName = row["图层名"].ToString();
                    temp.EquipId = row["设备编号"].ToString();
                    results.Add(temp);
                }
            }
            return results;
        }

        #region  排序用的类
        /// <summary>
        /// Orders buildings by Name read as an integer, so "9" sorts before "10". A null name
        /// converts to 0, and any other non-numeric name throws FormatException during the sort.
        /// </summary>
        public class compareBiotopeInfo : IComparer<BuildingInfo>
        {
            public int Compare(BuildingInfo x, BuildingInfo y)
            {
                int temp1 = Convert.ToInt32(x.Name);
                int temp2 = Convert.ToInt32(y.Name);
                if (temp1 > temp2)
                {
                    return 1;
                }
                else if (temp1 == temp2)
                {
                    return 0;
                }
                return -1;
            }
        }
        #endregion
    }
}
