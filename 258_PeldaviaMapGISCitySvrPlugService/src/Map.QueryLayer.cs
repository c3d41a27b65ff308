/*
 * Runs three layer-query service calls against a GIS server: a paged attribute and spatial query,
 * an export-to-Excel query, and a lookup of features by object ID. Each call resolves the map
 * configuration by service name and starts a GisSeverClient on the map data source's DSN and Aux1.
 * It then builds a serializable request, sends it, and decodes the reply bytes with
 * Encoding.Default. Replies are '#'-separated text: a record count, then attribute XML loaded into
 * a DataSet through Tools.GetDSFromXML, and for exports a length-prefixed file body at the end.
 * Each row of the DataSet becomes a Feature, and its geometry is rebuilt from an xyPoints column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapGISCitySvr.Map;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.ServiceModel;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Lawer;
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class Map : IMapFactory, Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, System.ICloneable
    {
        /// <summary>
        /// 图层查询
        /// </summary>
        /// <param name="filterCon">条件</param>
        /// <returns>查询结果</returns>
        public FindResult _MapQueryLayer(FILTER_CON filterCon) {
            //判断当前查询条件
            if (filterCon == null || filterCon.ConType != FILTER_CON.FilterConEnum.LAYERQUERY.ToString()) {
                // Only LAYERQUERY conditions are accepted. A null filter or any other condition
                // type ends the call with a FaultException that goes back to the service client.
                throw new FaultException("查询条件非法");
            }
            //根据服务名称、地图版本号取得地图配置对象
            MapInfo mapInfo = this._GetMapInfo(filterCon.ServerName, "");
            // _GetMapInfo is called with an empty version string, and a null result means no
            // service has that name.
            if (mapInfo == null) {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gisClient = new GisSeverClient();
            // Aux1 of the data source is parsed as an integer and passed with the DSN. A
            // non-numeric Aux1 throws FormatException here, before any request is built.
            gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            PwQueryLayer queryLayer = new PwQueryLayer();
            bool bExist = false;
            // An explicitly empty layer list returns a FindResult that carries the message instead
            // of throwing. Only the first entry of the list is used from here on.
            if (filterCon.LayerCon.LayerLst != null && filterCon.LayerCon.LayerLst.Count < 1)
            {
                return new FindResult("图层ID设置非法");
            }
            // The requested layer must be one of the map's layer IDs, and its layer entry must
            // have Aux1 equal to the exact string "true". Otherwise bExist stays false and the
            // query is refused with a message result.
            for (int i = 0; i < mapInfo.LayersInfo.AllIDs().Length; i++ )
            {
                if (mapInfo.LayersInfo.AllIDs()[i] == (int)filterCon.LayerCon.LayerLst[0] &&
                    mapInfo.GetFeatureLayerByID((int)filterCon.LayerCon.LayerLst[0]).Aux1 == "true")
                {
                    bExist = true;
                    break;
                }
            }
            if (!bExist)
            {
                return new FindResult("该图层不存在或者是不可查询图层");
            }

            queryLayer.strSort = filterCon.ResultCon.Orderby;
            // SortType must be non-null because ToUpper is called on it. Any value other than DESC
            // in any letter case, for example "asc" or "", gives 1.
            queryLayer.bSortType = (short)(filterCon.ResultCon.SortType.ToUpper() == "DESC" ? 0 : 1);//bSortType排序类型（1:升序 0:降序）
            queryLayer.layerid = (short)filterCon.LayerCon.LayerLst[0];
            queryLayer.dataType = 3;//查询空间数据
            queryLayer.subLayer = -1;
            if (filterCon.FieldCon != null) {
                queryLayer.strCondition = filterCon.FieldCon.StandardFieldCon;
            }
            queryLayer.nIndex = 0;
            // GetPagingInfo returns a count and fills a start and an end index. A usable window
            // needs a positive count, a start of 0 or more, and an end of at least 1 that is not
            // below the start. nSIndex is one-based, so with count 20 and start 20 the server gets
            // nRcdNum 20 and nSIndex 21.
            if (filterCon.ResultCon.Paging != null)
            {
                Int64 nStartIndex = 0, nEndIndex = 0;
                Int64 count = filterCon.ResultCon.Paging.GetPagingInfo(out nStartIndex, out nEndIndex);
                if ((count > 0) && (nStartIndex > -1) && (nEndIndex > 0) && (nEndIndex >= nStartIndex))
                {
                    // bRtnAll is 0 on every path in this method, so the number of rows converted
                    // later always comes from the Min branch.
                    queryLayer.bRtnAll = 0;
                    queryLayer.nRcdNum = (short)count;
                    queryLayer.nSIndex = nStartIndex + 1;
                }
                else
                {
                    // Without a usable window, Paging "all" still caps the request at the first
                    // 1000 records. Any other value falls back to the first 200.
                    if (filterCon.ResultCon.Paging.Paging == "all")//返回所有结果集记录
                    {
                        queryLayer.bRtnAll = 0;
                        queryLayer.nRcdNum = 1000;
                        queryLayer.nSIndex = 1;
                    }
                    else//返回前200条结果集记录
                    {
                        queryLayer.bRtnAll = 0;
                        queryLayer.nRcdNum = 200;
                        queryLayer.nSIndex = 1;
                    }
                }
            }
            else
            {
                // No paging object at all behaves like the default case: the first 200 records,
                // starting at index 1.
                queryLayer.bRtnAll = 0;
                queryLayer.nRcdNum = 200;
                queryLayer.nSIndex = 1;
            }
            PwQueryOpr query = new PwQueryOpr();
            query.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            query.opName = "GVP_QueryOper.AttQuery";
            query.DataLst = new PwQueryLayer[] { queryLayer };
            query.nCount = 1;
            query.bMediaFlg = 0;
            query.bAuxFlg = 0;//辅助信息
            query.bIsExport = filterCon.bExport;
            query.url = "";
            // query.url gets the local download path only when the DSN string equals one of this
            // host's resolved IP addresses, so a DSN written as a host name never matches. An
            // empty url sends export replies through the payload-splitting branches below.
            string hostName = Dns.GetHostName();
            System.Net.IPHostEntry ipEntry = Dns.GetHostEntry(hostName);
            for (int i = 0; i < ipEntry.AddressList.Length; i++) {

                if (mapInfo.LayersInfo.MapDataSource.DSN == ipEntry.AddressList[i].ToString())
                {
                    query.url = EnvironmentTool.OutFilesDownloadPath;
                   
                }
            }
            
            //查询类型
            try
            {
                // A Point with a positive Bufdistance is sent as a circle query, while a zero or
                // negative buffer stays a point query. Both take their centre and radius from
                // GetQueryPoint.
                switch (filterCon.GeomCon.GeometryType) {
                    case "Point":
                        if (filterCon.GeomCon.Bufdistance > 0)
                        {
                            query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_CIRCLE);
                        }
                        else
                        {
                            query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                        }
                        D_Dot dot = new D_Dot();
                        MapPoint mp = new MapPoint();
                        double radius = 0;
                        // Any exception while the geometry condition is read, for example from a
                        // null GeomCon, is caught below. The request then falls back to a plain
                        // condition query.
                        if (filterCon.GeomCon.GetQueryPoint(out mp, out radius) == false)
                        {
                            throw new FaultException("点击查询参数非法");
                        }
                        dot.x = mp.X;
                        dot.y = mp.Y;
                        query.center = dot;
                        query.dRad = radius;
                        break;
                    case "Circle":
                        query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_CIRCLE);
                        D_Dot dot1 = new D_Dot();
                        MapPoint mp1 = new MapPoint();
                        double radius1 = 0;
                        if (filterCon.GeomCon.GetQueryPoint(out mp1, out radius1) == false)
                        {
                            throw new FaultException("点击查询参数非法");
                        }
                        dot1.x = mp1.X;
                        dot1.y = mp1.Y;
                        query.center = dot1;
                        query.dRad = radius1;
                        break;
                    // Polylines are sent as polygon queries. Only the points of the first part
                    // (Pts(0)) are copied into pPolyXY, and nPolyLen holds their count.
                    case "Polyline":
                    case "Polygon":
                        query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                        List<D_Dot> pts = new List<D_Dot>();
                        MapPoint[] points = filterCon.GeomCon.GetQueryPolygon().Pts(0);
                        for (int i = 0; i < points.Length; i++) {
                            D_Dot d_dot = new D_Dot();
                            d_dot.x = points[i].X;
                            d_dot.y = points[i].Y;
                            pts.Add(d_dot);
                        }
                        query.pPolyXY = pts.ToArray();
                        query.nPolyLen = pts.Count;
                        break;
                    case "Envelope":
                        
                        // An Envelope becomes a rectangle query. GetQueryEnvelope is called once
                        // for each of the four bounds.
                        query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                        D_Rect d_rect = new D_Rect();
                        d_rect.xmin = filterCon.GeomCon.GetQueryEnvelope().XMin;
                        d_rect.ymin = filterCon.GeomCon.GetQueryEnvelope().YMin;
                        d_rect.xmax = filterCon.GeomCon.GetQueryEnvelope().XMax;
                        d_rect.ymax = filterCon.GeomCon.GetQueryEnvelope().YMax;
                        query.rect = d_rect;
                        break;
                    // Any other geometry type, including a null GeometryType, queries the whole
                    // layer with QUERY_ALL.
                    default:
                        query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                        break;
                }

            }
            catch (Exception ex) {
                // The geometry parts already set on query, such as center or pPolyXY, stay as they
                // were, and only the query type is switched.
                query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_CONTION);
            }
            // bCondition 1 overrides whatever geometry type was chosen above. It forces a
            // condition-only query and sets the media and auxiliary flags to 0 again.
            if (filterCon.bCondition == 1) {
                query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_CONTION);
                query.bMediaFlg = 0;
                query.bAuxFlg = 0;
            }
            query.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);
            // bSpaceFlg follows ReturnGeometry, and later rows are converted to geometry only when
            // ReturnGeometry is true.
            if (filterCon.ResultCon.ReturnGeometry)
            {
                query.bSpaceFlg = 1;
            }
            else
            {
                query.bSpaceFlg = 0;
            }
            string strNum = "";//XML当前解析要素个数.
            DataSet dsAtt = new DataSet();//XML当前解析属性集合.
            BaseResultInfo reuslt;
            try
            {
                // Any error while sending reaches the caller as a FaultException that keeps the
                // original message.
                reuslt = gisClient.SendRequest(query);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
            // For an export reply with no local url, the decoded text starts
            // 'count#attributeXml#length#'. The file body is the sLength bytes that end one byte
            // before the end of rtnData. For example, 1000 bytes with length 300 gives temp 699,
            // and bytes 699 to 998 are copied.
            if (reuslt.ErrFlag == 1 && query.bIsExport == 1 && query.url.Length < 1)
            {
                string ee = Encoding.Default.GetString(reuslt.rtnData, 0, reuslt.rtnData.Length);
                int th = ee.IndexOf("#");
                strNum = ee.Substring(0, th);
                string gg = ee.Substring(th + 1);
                int rrr = gg.IndexOf("#");
                string attxml = gg.Substring(0, rrr);
                Tools.GetDSFromXML(attxml, out dsAtt);

                gg = gg.Substring(rrr + 1);
                int hh = gg.IndexOf("#");
                string Length = gg.Substring(0, hh);
                int sLength = Convert.ToInt32(Length);
                byte[] tb = new byte[sLength];

                int temp = reuslt.rtnData.Length - sLength - 1;
                System.Array.Copy(reuslt.rtnData, temp, tb, 0, sLength);
                // The file is written under OutFilesDownloadPath with a new GUID as its name and
                // an .xls extension.
                string fileName = System.Guid.NewGuid().ToString();
                string downloadUrl = EnvironmentTool.OutFilesDownloadPath;
                string TemppathFileName = downloadUrl + fileName + ".xls";
                CreateFile(TemppathFileName, tb);
            }
            // ErrFlag 1 is the success path. For exports without a local url, only the text up to
            // the second '#' (the count and the attribute XML) is kept, so the file section is
            // left out of ResultStr.
            if (reuslt.ErrFlag == 1)
            {
                if (query.url.Length < 1 && query.bIsExport == 1)
                {
                    string ee = Encoding.Default.GetString(reuslt.rtnData, 0, reuslt.rtnData.Length);
                    int d = ee.IndexOf("#");
                    int e = ee.IndexOf("#", d+1);
                    reuslt.ResultStr = "";
                    string ff = ee.Substring(0, e);
                    reuslt.ResultStr = ff;

                }
                else {
                    reuslt.ResultStr = Encoding.Default.GetString(reuslt.rtnData, 0, reuslt.rtnData.Length);
                }
               
                // ResultStr starts with 'count#'. The count is split off, every '&' in the rest
                // becomes ',', and the XML is loaded into dsAtt. If '#' is missing or sits at
                // index 0, strNum stays empty and long.Parse below throws FormatException.
                int result = reuslt.ResultStr.IndexOf("#");
                if (result > 0)
                {
                    strNum = reuslt.ResultStr.Substring(0, result);
                    reuslt.ResultStr = reuslt.ResultStr.Substring(result + 1);
                    reuslt.ResultStr = reuslt.ResultStr.Replace("&", ",");
                    Tools.GetDSFromXML(reuslt.ResultStr, out dsAtt);
                }
                FindResult findResult = new FindResult();
                findResult.totalRcdNum = long.Parse(strNum);
                findResult.layerId = (int)filterCon.LayerCon.LayerLst[0];
                findResult.displayFieldName = mapInfo.GetFeatureLayerByID((int)filterCon.LayerCon.LayerLst[0]).DisplayField;
                findResult.geometryType = mapInfo.GetFeatureLayerByID((int)filterCon.LayerCon.LayerLst[0]).GeometryType;
                findResult.spatialRef = mapInfo.GetFeatureLayerByID((int)filterCon.LayerCon.LayerLst[0]).Spatialreference;
                // num is the number of rows turned into features: the smaller of the page size and
                // the records left from nSIndex. For example, a total of 45 with nSIndex 41 and
                // nRcdNum 20 gives Min(20, 5) = 5.
                int num = 0;
                if (queryLayer.bRtnAll == 1)
                {
                    num = int.Parse(strNum);
                }
                else
                {
                    num = (int)Math.Min(queryLayer.nRcdNum, findResult.totalRcdNum - queryLayer.nSIndex + 1);
                }
                List<Feature> sfs = new List<Feature>();
                for (int l = 0; l < num; l++)
                {
                    // Each row is imported into an empty clone of the table, so
                    // DataTable2Dictionary gets a one-row table with the full schema. The call is
                    // given the layer's Fields and systemFields.
                    DataTable temp = dsAtt.Tables[0].Clone();
                    Feature sf = new Feature();
                    temp.ImportRow(dsAtt.Tables[0].Rows[l]);
                    sf.Attributes.Atts = Tools.DataTable2Dictionary(temp.Copy(), mapInfo.GetFeatureLayerByID((int)queryLayer.layerid).Fields, systemFields);
                    // A GeomType of 点, 线 or 面 sets findResult.geometryType for each row, so the
                    // last recognised row decides the value on the result. That value is also the
                    // type StringToGeom uses for the current row.
                    if (temp.Columns.Contains("GeomType"))
                    {
                        switch (dsAtt.Tables[0].Rows[l]["GeomType"].ToString())
                        {
                            case "点":
                                findResult.geometryType = GeometryTypeEnum.Point.ToString();
                                break;
                            case "线":
                                findResult.geometryType = GeometryTypeEnum.Polyline.ToString();
                                break;
                            case "面":
                                findResult.geometryType = GeometryTypeEnum.Polygon.ToString();
                                break;
                            default :
                                break;
                        }
                    }
                    // Geometry is rebuilt only when it was requested and an xyPoints column
                    // exists. Each ';' becomes ',' before StringToGeom, which gets OutSR. A row
                    // with an empty xyPoints leaves GeomTry unset.
                    if (filterCon.ResultCon.ReturnGeometry && temp.Columns.Contains("xyPoints"))
                    {
                        string geomStr = dsAtt.Tables[0].Rows[l]["xyPoints"].ToString();
                        geomStr = geomStr.Replace(";", ",");
                        if (!string.IsNullOrEmpty(geomStr))
                        {
                            sf.GeomTry = Filter_Con_Geom.StringToGeom(findResult.geometryType, geomStr, filterCon.ResultCon.OutSR);
                        }
                    }
                    else
                    sf.GeomTry = null;
                    sfs.Add(sf);
                }
                // Each successful query adds its filter to the shared Tools.QueryList under
                // findResult.GUID.
                Peldavia.MapGISCitySvr.Lawer.Base.Tools.QueryList.Add(findResult.GUID, filterCon);
                findResult.Features = sfs.ToArray();
                // displayFieldList is the first feature's attribute keys joined with commas, for
                // example "OID,NAME". With no features it stays unset.
                if (sfs.Count > 0)
                {
                    string strTemp = "";
                    foreach (string key in sfs[0].Attributes.Atts.Keys)
                    {
                        strTemp += key + ",";
                    }
                    findResult.displayFieldList = strTemp.TrimEnd(',');
                }
                return findResult;
            }
            else
            {
                // Any ErrFlag other than 1 is logged along with the serialized result, and the
                // method returns null.
                LogOpr.WriteLog("plugMapK9_log.txt", "info:" + Peldavia.MapGISCitySvr.Lawer.Base.Tools.ToJsJson(reuslt) + ",err:" + reuslt.ErrDisc );
                //只条文件生成文本日志
                return null;
            }
        }
        /// <summary>
        /// 不分页查询，用于导出excel
        /// </summary>
        public ExportResult _QueryExportToExcel(FILTER_CON filterCon)
        {
            //判断当前查询条件
            if (filterCon == null || filterCon.ConType != FILTER_CON.FilterConEnum.LAYERQUERY.ToString())
            {
                throw new FaultException("查询条件非法");
            }
            //根据服务名称、地图版本号取得地图配置对象
            MapInfo mapInfo = this._GetMapInfo(filterCon.ServerName, "");
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gisClient = new GisSeverClient();
            gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);


            //图层查询
            PwQueryLayer queryLayer = new PwQueryLayer();
            // Unlike the paged query, the layer is not checked against the map's layer IDs or its
            // Aux1 flag. The caller's OutFields go into customfields.
            queryLayer.layerid = (short)filterCon.LayerCon.LayerLst[0];
            queryLayer.dataType = 3;//查询空间数据
            queryLayer.subLayer = -1;
            queryLayer.customfields = filterCon.ResultCon.OutFields;
            //查询结果
            if (filterCon.FieldCon != null)
            {
                queryLayer.strCondition = filterCon.FieldCon.StandardFieldCon;
            }
            queryLayer.nIndex = 0;
            // Only one record is requested, from index 1. What this method returns is the export
            // file name, not rows.
            queryLayer.bRtnAll = 0;
            queryLayer.nRcdNum = 1;
            queryLayer.nSIndex = 1;
            //查询操作（集）
            PwQueryOpr query = new PwQueryOpr();
            query.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            query.opName = "GVP_QueryOper.AttQuery";
            query.DataLst = new PwQueryLayer[] { queryLayer };
            query.nCount = 1;
            query.bMediaFlg = 0;
            query.bAuxFlg = 0;
            // bSpaceFlg is fixed at 0, so no geometry is requested whatever ReturnGeometry says.
            query.bSpaceFlg = 0;
            query.bIsExport = filterCon.bExport;
            query.url = "";
            // Uses the same local-host test as the paged query, but the loop stops at the first
            // matching address.
            string hostName = Dns.GetHostName();
            System.Net.IPHostEntry ipEntry = Dns.GetHostEntry(hostName);
            for (int i = 0; i < ipEntry.AddressList.Length; i++)
            {

                if (mapInfo.LayersInfo.MapDataSource.DSN == ipEntry.AddressList[i].ToString())
                {
                    query.url = EnvironmentTool.OutFilesDownloadPath;
                    break;
                }
            }
            //条件查询
            switch (filterCon.GeomCon.GeometryType)
            {
                case "Point":
                    query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);
                    D_Dot dot = new D_Dot();
                    MapPoint mp = new MapPoint();
                    double radius = 0;
                    if (filterCon.GeomCon.GetQueryPoint(out mp, out radius) == false)
                    {
                        throw new FaultException("点击查询参数非法");
                    }
                    dot.x = mp.X;
                    dot.y = mp.Y;
                    query.center = dot;
                    query.dRad = radius;
                    break;
                case "Polyline":
                case "Polygon":
                    query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                    List<D_Dot> pts = new List<D_Dot>();
                    MapPoint[] points = filterCon.GeomCon.GetQueryPolygon().Pts(0);
                    for (int i = 0; i < points.Length; i++)
                    {
                        D_Dot d_dot = new D_Dot();
                        d_dot.x = points[i].X;
                        d_dot.y = points[i].Y;
                        pts.Add(d_dot);
                    }
                    query.pPolyXY = pts.ToArray();
                    query.nPolyLen = pts.Count;
                    break;
                case "Envelope":

                    query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                    D_Rect d_rect = new D_Rect();
                    d_rect.xmin = filterCon.GeomCon.GetQueryEnvelope().XMin;
                    d_rect.ymin = filterCon.GeomCon.GetQueryEnvelope().YMin;
                    d_rect.xmax = filterCon.GeomCon.GetQueryEnvelope().XMax;
                    d_rect.ymax = filterCon.GeomCon.GetQueryEnvelope().YMax;
                    query.rect = d_rect;
                    break;
                default:
                    query.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                    break;

            }
            query.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);
            string strNum = "";//XML当前解析要素个数.
            DataSet dsAtt = new DataSet();//XML当前解析属性集合.
            BaseResultInfo reuslt;
            try
            {
                reuslt = gisClient.SendRequest(query);
            }
            catch
            {
                // Any error while sending returns null instead of throwing.
                return null;
            }
            // The file name starts with this prefix, trailing space included. In the branch
            // without a local url it also gets a stamp built from the DateTime.Now parts joined by
            // '-', without zero padding.
            string tempFileName = "输出 ";

            // Here the reply reads 'count#xml#x#length#...': the third field is skipped and the
            // fourth gives sLength. The file body is the last sLength bytes of rtnData. For
            // example, 1000 bytes with length 300 copies bytes 700 to 999.
            if (reuslt.ErrFlag == 1 && query.bIsExport == 1 && query.url.Length < 1)
            {
                string ee = Encoding.Default.GetString(reuslt.rtnData, 0, reuslt.rtnData.Length);
                int th = ee.IndexOf("#");
                strNum = ee.Substring(0, th);
                string gg = ee.Substring(th + 1);
                int rrr = gg.IndexOf("#");
                string attxml = gg.Substring(0, rrr);
                Tools.GetDSFromXML(attxml, out dsAtt);

                gg = gg.Substring(rrr + 1);
                int hh = gg.IndexOf("#");
                tempFileName += DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "-" + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" + DateTime.Now.Second;
                gg = gg.Substring(hh + 1);
                int kkk = gg.IndexOf("#");
                string Length = gg.Substring(0, kkk);
                int sLength = Convert.ToInt32(Length);
                byte[] tb = new byte[sLength];

                int temp = reuslt.rtnData.Length - sLength ;
                System.Array.Copy(reuslt.rtnData, temp, tb, 0, sLength);
                string downloadUrl = EnvironmentTool.OutFilesDownloadPath;
                string TemppathFileName = downloadUrl + tempFileName + ".xls";
                CreateFile(TemppathFileName, tb);
                ExportResult findResult = new ExportResult();
                findResult.fileName = tempFileName + ".xls";
                return findResult;
            }
            else if (reuslt.ErrFlag == 1 && query.bIsExport == 1 && query.url.Length > 0)
            {
                string ee = Encoding.Default.GetString(reuslt.rtnData, 0, reuslt.rtnData.Length);
                int th = ee.IndexOf("#");
                strNum = ee.Substring(0, th);
                string gg = ee.Substring(th + 1);
                int rrr = gg.IndexOf("#");
                string attxml = gg.Substring(0, rrr);
                Tools.GetDSFromXML(attxml, out dsAtt);
                tempFileName = gg.Substring(rrr + 1);
                ExportResult findResult = new ExportResult();
                findResult.fileName = tempFileName + ".xls";
                return findResult;
            }
            else
                return null;
        }

        /// <summary>
        /// Fetches features by a list of object IDs through GVP_QueryOper.GetFeatureAtt, with space
        /// and record setting bSpaceFlg and bRcdFlg. Unlike the two methods above, it resolves the
        /// map through SvrTool.GetMapInfo. It reports most failures in ErrorMsg instead of throwing
        /// and converts every returned row instead of a page.
        /// </summary>
        public FindResult _MapQueryLayerByOID(string mapServerName, string layerId, string OIDs, bool space, bool record)
        {
            FindResult findResult = new FindResult();
            MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                // ErrorMsg is set on a local result that is never returned, so the caller sees
                // only the FaultException.
                findResult.ErrorMsg = "服务不存在";
                throw new FaultException("服务不存在");
            }
            GisSeverClient gisClient = new GisSeverClient();
            gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            //查询操作（集）
            PwSFeatureOpr getFeatureAtt = new PwSFeatureOpr();
            getFeatureAtt.opName = "GVP_QueryOper.GetFeatureAtt";
            getFeatureAtt.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            getFeatureAtt.opName = "GVP_QueryOper.GetFeatureAtt";
            getFeatureAtt.bRcdFlg = (short)(record ? 1 : 0);
            getFeatureAtt.bSpaceFlg = (short)(space ? 1 : 0);
            getFeatureAtt.strOIDs = OIDs;
            // A non-numeric or out-of-range layerId throws in Convert.ToInt16 before any request
            // is sent.
            getFeatureAtt.nLayerID = Convert.ToInt16(layerId);
            BaseResultInfo reuslt;
            try
            {
                reuslt = gisClient.SendRequest(getFeatureAtt);
            }
            catch (Exception ee)
            {
                findResult.ErrorMsg = "获取GisServer信息错误";
                return findResult;
            }


            // An empty reply gives a result with only ErrorMsg set and no features.
            if (reuslt.rtnData.Length < 1)
            {
                findResult.ErrorMsg = "返回结果为空";
                return findResult;
            }

            string strNum = "";//XML当前解析要素个数.
            DataSet dsAtt = new DataSet();//XML当前解析属性集合.
            reuslt.ResultStr = Encoding.Default.GetString(reuslt.rtnData, 0, reuslt.rtnData.Length);
            // Parsed in the same 'count#xml' form as the paged query. If no '#' is found, strNum
            // stays empty and long.Parse below throws, and nothing here catches it.
            int result = reuslt.ResultStr.IndexOf("#");
            if (result > 0)
            {
                strNum = reuslt.ResultStr.Substring(0, result);
                reuslt.ResultStr = reuslt.ResultStr.Substring(result + 1);
                reuslt.ResultStr = reuslt.ResultStr.Replace("&", ",");
                Tools.GetDSFromXML(reuslt.ResultStr, out dsAtt);
            }
            findResult.totalRcdNum = long.Parse(strNum);
            findResult.displayFieldName = mapInfo.GetFeatureLayerByID(Convert.ToInt16(layerId)).DisplayField;
            int num = 0;
            // Every counted row is converted. The count comes straight from the reply, so it must
            // not exceed the rows in dsAtt.Tables[0].
            num = int.Parse(strNum);
            List<Feature> sfs = new List<Feature>();
            for (int l = 0; l < num; l++)
            {
                DataTable temp = dsAtt.Tables[0].Clone();
                Feature sf = new Feature();
                temp.ImportRow(dsAtt.Tables[0].Rows[l]);
                sf.Attributes.Atts = Tools.DataTable2Dictionary(temp.Copy(),
                    mapInfo.GetFeatureLayerByID(Convert.ToInt16(layerId)).Fields, systemFields);
                // Here a polygon is recognised by 区 instead of 面 as in the paged query. The last
                // recognised row again sets findResult.geometryType.
                if (temp.Columns.Contains("GeomType"))
                {
                    switch (dsAtt.Tables[0].Rows[l]["GeomType"].ToString())
                    {
                        case "点":
                            findResult.geometryType = GeometryTypeEnum.Point.ToString();
                            break;
                        case "线":
                            findResult.geometryType = GeometryTypeEnum.Polyline.ToString();
                            break;
                        case "区":
                            findResult.geometryType = GeometryTypeEnum.Polygon.ToString();
                            break;
                        default:
                            break;
                    }
                }
                // Geometry is rebuilt whenever an xyPoints column exists, whatever the space flag
                // is, and 0 is passed as the output reference.
                if (temp.Columns.Contains("xyPoints"))
                {
                    string geomStr = dsAtt.Tables[0].Rows[l]["xyPoints"].ToString();
                    
                    geomStr = geomStr.Replace(";", ",");
                    if (!string.IsNullOrEmpty(geomStr))
                    {
                        sf.GeomTry = Filter_Con_Geom.StringToGeom(findResult.geometryType, geomStr,0);
                    }
                }
                else
                {
                    sf.GeomTry = null; 
                }
                 
                sfs.Add(sf);
            }
            findResult.Features = sfs.ToArray();

            // No rows leaves an empty Features array and sets ErrorMsg. The display-field list is
            // built only when there is at least one feature.
            if (sfs.Count < 1)
                findResult.ErrorMsg = "没有要素记录";

            if (sfs.Count > 0)
            {
                string strTemp = "";
                foreach (string key in sfs[0].Attributes.Atts.Keys)
                {
                    strTemp += key + ",";
                }
                findResult.displayFieldList = strTemp.TrimEnd(',');
            }

            return findResult;
        }
    }
}
