/*
 * Serves report and statistics requests for a map service: it computes per-field extreme values
 * for one layer, runs grouped statistics on a GIS server, manages stored report definitions and
 * reads precomputed pipe statistics from SQL Server. The GIS-backed methods share one path. They
 * resolve a MapInfo by server name through SvrTool and initialise a GisSeverClient from the map's
 * data source. They then fill a request object with layer, field and spatial conditions, send it,
 * and on ErrFlag 1 decode rtnData and parse its XML into a DataSet with Tools.GetDSFromXML.
 * Conditions referenced by a guid are looked up in Tools.QueryList, so that guid must already be
 * registered there before these calls. Stored report definitions go through CityOperateReport, and
 * the preinstall figures come only from the rows with the latest insertdate in two tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Xml.Linq;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.Report;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Implements IReportFactory with no instance fields, so every call works only from its
    /// arguments and the shared lookups (SvrTool, Tools.QueryList, CityOperateReport, the
    /// configuration file).
    /// </summary>
    public class Report : IReportFactory
    {
        #region 标准接口
        /// <summary>
        /// 标识加载插件
        /// </summary>
        /// <returns></returns>
        public string _GetLoadCode()
        {
            // Fixed identifier string returned by the standard interface; it does not depend on
            // any state or argument.
            return "MapGISServerK9";
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy; because the class declares no fields, the copy
            // shares no per-instance state with the original.
            return this.MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// 获取要素属性极值
        /// </summary>
        /// <param name="reportFieldLimit"></param>
        /// <returns></returns>
        public FieldLimitResult _GetFieldLimit(ReportFieldLimit reportFieldLimit)
        {
            // Failures reported through the result carry Success "false" and a message, and
            // success sets Success "true". Several other paths return null instead: an empty layer
            // list, a layer that is not found or not enabled, and an exception while sending.
            // Callers must handle both forms.
            FieldLimitResult backResult = new FieldLimitResult();
            FILTER_CON filtercon = new FILTER_CON();
            // When a guid is supplied, the FILTER_CON registered under it is used and the
            // request's ServerName, LayerID and geometry fields are ignored; without a guid a
            // layer condition is built from those fields.
            if (!string.IsNullOrEmpty(reportFieldLimit.Guid))
            {
                if (Tools.QueryList.Contains(reportFieldLimit.Guid))
                {
                    // The "as" cast yields null when the stored object is not a FILTER_CON; the
                    // null test below then rejects it with "查询条件非法".
                    filtercon = Tools.QueryList[reportFieldLimit.Guid] as FILTER_CON;
                }
                else
                {
                    backResult.Success = "false";
                    backResult.Message = "查询条件无效";
                    return backResult;
                }
            }
            else
            {
                filtercon.ServerName = reportFieldLimit.ServerName;
                filtercon.ConType = FILTER_CON.FilterConEnum.LAYERQUERY.ToString();
                filtercon.LayerCon = new ExportFilterLayers();
                // int.Parse throws FormatException for a non-numeric LayerID; nothing here catches
                // it, so it reaches the caller instead of becoming a failure result.
                filtercon.LayerCon.LayerLst.Add(int.Parse(reportFieldLimit.LayerID));
                filtercon.GeomCon = new Filter_Con_Geom(reportFieldLimit.geometryType, reportFieldLimit.geometry, reportFieldLimit.InSR, 0);
            }
            // Also applies to guid-based conditions: a stored condition of any type other than
            // LAYERQUERY is refused.
            if ((filtercon == null) || !(filtercon.ConType == FILTER_CON.FilterConEnum.LAYERQUERY.ToString()))
            {
                backResult.Success = "false";
                backResult.Message = "查询条件非法";
                return backResult;
            }
            MapInfo mapInfo = SvrTool.GetMapInfo(filtercon.ServerName);
            if (mapInfo == null)
            {
                backResult.Success = "false";
                backResult.Message = "地图服务不存在";
                return backResult;
            }
            //初始化网络客户端
            GisSeverClient gisClient = new GisSeverClient();
            // Aux1 of the data source is parsed as an integer for the client's second argument, so
            // a non-numeric value throws here before any request is built.
            gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1));
            //发送服务请求--数据录入
            PwQueryLayer pLayer = new PwQueryLayer();
            bool tempFlag = false;
            // An empty layer list makes the method return null rather than a FieldLimitResult with
            // Success "false".
            if (filtercon.LayerCon.LayerLst != null && filtercon.LayerCon.LayerLst.Count < 1) return null;
            // Only the first layer of the list is used. It must be one of the map's layer IDs, and
            // its feature layer must have Aux1 equal to "true"; otherwise the search leaves
            // tempFlag false and the method returns null.
            for (int i = 0; i < mapInfo.LayersInfo.AllIDs().Length; i++)
            {
                if (mapInfo.LayersInfo.AllIDs()[i] == filtercon.LayerCon.LayerLst[0] && mapInfo.GetFeatureLayerByID(filtercon.LayerCon.LayerLst[0]).Aux1 == "true")
                {
                    tempFlag = true;
                    break;
                }
            }
            if (!tempFlag) return null;
            // dataType 3 and subLayer -1 are the same fixed values StatReport and DirectStatistics
            // put into their requests.
            pLayer.layerid = filtercon.LayerCon.LayerLst[0];
            pLayer.dataType = 3;
            pLayer.subLayer = -1;
            // The attribute condition is optional; without a FieldCon the layer is queried with no
            // attribute filter and strCondition keeps its default.
            if (filtercon.FieldCon != null)
            {
                pLayer.strCondition = filtercon.FieldCon.StandardFieldCon;
            }
            pLayer.bRtnAll = 1;
            //判断随机取出数量，不存在时给其设为默认值10000
            pLayer.nRcdNum = 10000;
            pLayer.nSIndex = 1;
            //构造统计专题图操作

            PwQueryOpr pReq = new PwQueryOpr();
            // The server-side map name comes from Aux2 of the data source, while opName selects
            // the field-information statistic operation on the server.
            pReq.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            pReq.opName = "GVP_StatOper.GetStatFieldInfo";

            pReq.DataLst = new PwQueryLayer[1];
            pReq.DataLst[0] = pLayer;
            pReq.nCount = 1;
            pReq.bMediaFlg = 0;
            pReq.bAuxFlg = 0;
            pReq.nExtPara = 3;

            // A condition with no geometry queries the whole layer; otherwise the geometry type
            // string picks the spatial filter, and any unlisted type also falls back to querying
            // everything.
            if (filtercon.GeomCon.Geom == null)
            {
                pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
            }
            else
            {
                switch (filtercon.GeomCon.GeometryType)
                {
                    case "Point":
                        pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);//单点（半径）
                        D_Dot center = new D_Dot();
                        MapPoint mpt = new MapPoint();
                        double Rad = 0;
                        // GetQueryPoint supplies both centre and radius; when it reports false,
                        // the method returns a failure result instead of sending a request.
                        if (!filtercon.GeomCon.GetQueryPoint(out mpt, out Rad))
                        {
                            backResult.Success = "false";
                            backResult.Message = "点击查询参数非法";
                            return backResult;
                        }
                        center.x = mpt.X;
                        center.y = mpt.Y;//Center
                        pReq.center = center;
                        pReq.dRad = Rad;//r
                        break;
                    // Polylines are sent as polygons: the points of part 0 become the polygon
                    // vertices, e.g. a three-point line gives three D_Dot entries and nPolyLen 3.
                    case "Polyline":
                    case "Polygon":
                        pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);//多边形
                        List<D_Dot> ptList = new List<D_Dot>();
                        MapPoint[] pPoints = filtercon.GeomCon.GetQueryPolygon().Pts(0);
                        for (int i = 0; i < pPoints.Length; i++)
                        {
                            D_Dot PT = new D_Dot();
                            PT.x = pPoints[i].X;//X
                            PT.y = pPoints[i].Y;//Y
                            ptList.Add(PT);
                        }
                        pReq.pPolyXY = ptList.ToArray();//Ptr
                        pReq.nPolyLen = ptList.Count;//Count
                        break;
                    case "Envelope":
                        // Each of the four bounds calls GetQueryEnvelope again; all four values
                        // are copied unchanged into the D_Rect.
                        pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);//矩形
                        D_Rect Rect = new D_Rect();
                        Rect.xmin = filtercon.GeomCon.GetQueryEnvelope().XMin;//Xmin
                        Rect.ymin = filtercon.GeomCon.GetQueryEnvelope().YMin;//Ymin
                        Rect.xmax = filtercon.GeomCon.GetQueryEnvelope().XMax;//Xmax
                        Rect.ymax = filtercon.GeomCon.GetQueryEnvelope().YMax;//Ymax

                        pReq.rect = Rect;
                        break;
                    default: pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);//全部
                        break;
                }
            }
            pReq.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);//get the fisrt record
            pReq.bSpaceFlg = 0;  //查询是否是按空间查询的区域内
            // The caller's field list is passed to the server untouched; each row of the returned
            // table becomes one FieldLimit, in row order.
            pReq.strExtPara = reportFieldLimit.Fields;//查询字段指定
            DataSet dtReturn = new DataSet();
            BaseResultInfo eBack;
            //发送服务请求
            try
            {
                // Any exception while sending, such as a connection failure, is swallowed and the
                // method returns null, so a transport failure looks the same to callers as an
                // ineligible layer.
                eBack = gisClient.SendRequest(pReq);
            }
            catch
            {
                return null;
            }
            // If the reply parses to no tables, this one-slot array keeps its unset (null) slot,
            // and that slot is what gets added to data below.
            FieldLimit[] feildlimitStr = new FieldLimit[1];
            // Only ErrFlag 1 is read as success; any other value produces a failure result whose
            // message ends with the server's RtnCode.
            if (eBack.ErrFlag == 1)
            {
                // The reply bytes are decoded with Encoding.Default, the platform's default code
                // page, so non-ASCII text in the reply must be in that encoding to parse
                // correctly.
                eBack.ResultStr = System.Text.Encoding.Default.GetString(eBack.rtnData, 0, eBack.rtnData.Length);
                //解析成果数据
                Tools.GetDSFromXML(eBack.ResultStr, out dtReturn);
                if (dtReturn.Tables.Count > 0)
                {
                    feildlimitStr = new FieldLimit[dtReturn.Tables[0].Rows.Count];
                    for (int i = 0; i < dtReturn.Tables[0].Rows.Count; i++)
                    {
                        feildlimitStr[i] = new FieldLimit();
                        // The first table must have MAX, MIN, AVG, SUM and SINGLE columns,
                        // otherwise the DataRow indexer throws. Each value is passed through
                        // CutZero, so "12.500" is stored as "12.5".
                        feildlimitStr[i].MaxValule = CutZero(dtReturn.Tables[0].Rows[i]["MAX"].ToString());
                        feildlimitStr[i].MinValue = CutZero(dtReturn.Tables[0].Rows[i]["MIN"].ToString());
                        feildlimitStr[i].AverageValue = CutZero(dtReturn.Tables[0].Rows[i]["AVG"].ToString());
                        feildlimitStr[i].SumValue = CutZero(dtReturn.Tables[0].Rows[i]["SUM"].ToString());
                        // SINGLE holds the distinct values joined by '|'. CutZero runs on the
                        // whole string and then on each piece: "1.50|2.00|abc" stays whole, splits
                        // into three parts, and ends as "1.5", "2" and "abc".
                        string[] separate = CutZero(dtReturn.Tables[0].Rows[i]["SINGLE"].ToString()).Split('|');
                        for (int j = 0; j < separate.Length; j++)
                        {
                            feildlimitStr[i].ExistingValues.Add(CutZero(separate[j]));
                        }
                    }
                }
            }
            else
            {
                backResult.Success = "false";
                backResult.Message = "获取极值失败，错误码：" + eBack.RtnCode;
                return backResult;
            }
            backResult.Success = "true";
            // Every FieldLimit is copied into data in table-row order; Success is set only on this
            // path.
            for (int i = 0; i < feildlimitStr.Length; i++)
            {
                backResult.data.Add(feildlimitStr[i]);
            }
            return backResult;
        }

        /// <summary>
        /// Strips trailing zeros and then a trailing dot, but only when the text contains a dot, so
        /// integers keep their zeros. Traces: "12.500" becomes "12.5", "3.000" becomes "3." and
        /// then "3", and "100" is returned unchanged.
        /// </summary>
        private string CutZero(string str)
        {
            if (str.Contains('.'))
                return str.TrimEnd('0').TrimEnd('.');
            return str;
        }
        /// <summary>
        /// 获取要素属性极值
        /// </summary>
        /// <param name="filtercon"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public FieldLimit[] _GetFieldLimit(FILTER_CON filtercon, string fields)
        {
            // Only layer conditions (LAYERQUERY) are accepted; any other condition type is
            // rejected.
            if ((filtercon == null) || !(filtercon.ConType == FILTER_CON.FilterConEnum.LAYERQUERY.ToString()))
            {
                // Unlike the request-based overload, invalid input here throws FaultException
                // instead of returning a failure object. An empty layer list, an ineligible layer
                // and a send exception still return null.
                throw new FaultException("查询条件非法");
            }
            // An unknown server name is reported with a FaultException "服务不存在".
            MapInfo mapInfo = SvrTool.GetMapInfo(filtercon.ServerName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }
            //初始化网络客户端
            GisSeverClient gisClient = new GisSeverClient();
            gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1));
            //发送服务请求--数据录入
            PwQueryLayer pLayer = new PwQueryLayer();
            bool tempFlag = false;
            // Same eligibility rule as the other overload: only the first listed layer is used,
            // and it must exist in the map with feature-layer Aux1 equal to "true".
            if (filtercon.LayerCon.LayerLst != null && filtercon.LayerCon.LayerLst.Count < 1) return null;
            for (int i = 0; i < mapInfo.LayersInfo.AllIDs().Length; i++)
            {
                if (mapInfo.LayersInfo.AllIDs()[i] == filtercon.LayerCon.LayerLst[0] && mapInfo.GetFeatureLayerByID(filtercon.LayerCon.LayerLst[0]).Aux1 == "true")
                {
                    tempFlag = true;
                    break;
                }
            }
            if (!tempFlag) return null;
            pLayer.layerid = filtercon.LayerCon.LayerLst[0];
            pLayer.dataType = 3;
            pLayer.subLayer = -1;
            if (filtercon.FieldCon != null)
            {
                pLayer.strCondition = filtercon.FieldCon.StandardFieldCon;
            }
            pLayer.bRtnAll = 1;
            //判断随机取出数量，不存在时给其设为默认值10000
            pLayer.nRcdNum = 10000;
            pLayer.nSIndex = 1;
            //构造统计专题图操作

            PwQueryOpr pReq = new PwQueryOpr();
            pReq.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            pReq.opName = "GVP_StatOper.GetStatFieldInfo";

            pReq.DataLst = new PwQueryLayer[1];
            pReq.DataLst[0] = pLayer;
            pReq.nCount = 1;
            pReq.bMediaFlg = 0;
            pReq.bAuxFlg = 0;
            pReq.nExtPara = 3;

            // The geometry type alone picks the spatial filter here, without first testing Geom
            // for null; Polyline is again sent as a polygon built from part 0.
            switch (filtercon.GeomCon.GeometryType)
            {
                case "Point":
                    pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);//单点（半径）
                    D_Dot center = new D_Dot();
                    MapPoint mpt = new MapPoint();
                    double Rad = 0;
                    if (!filtercon.GeomCon.GetQueryPoint(out mpt, out Rad))
                    {
                        // Invalid point parameters raise a FaultException here, where the other
                        // overload returns a failure result.
                        throw new FaultException("点击查询参数非法");
                    }
                    center.x = mpt.X;
                    center.y = mpt.Y;//Center
                    pReq.center = center;
                    pReq.dRad = Rad;//r
                    break;
                case "Polyline":
                case "Polygon":
                    pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);//多边形
                    List<D_Dot> ptList = new List<D_Dot>();
                    MapPoint[] pPoints = filtercon.GeomCon.GetQueryPolygon().Pts(0);
                    for (int i = 0; i < pPoints.Length; i++)
                    {
                        D_Dot PT = new D_Dot();
                        PT.x = pPoints[i].X;//X
                        PT.y = pPoints[i].Y;//Y
                        ptList.Add(PT);
                    }
                    pReq.pPolyXY = ptList.ToArray();//Ptr
                    pReq.nPolyLen = ptList.Count;//Count
                    break;
                case "Envelope":
                    pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);//矩形
                    D_Rect Rect = new D_Rect();
                    Rect.xmin = filtercon.GeomCon.GetQueryEnvelope().XMin;//Xmin
                    Rect.ymin = filtercon.GeomCon.GetQueryEnvelope().YMin;//Ymin
                    Rect.xmax = filtercon.GeomCon.GetQueryEnvelope().XMax;//Xmax
                    Rect.ymax = filtercon.GeomCon.GetQueryEnvelope().YMax;//Ymax

                    pReq.rect = Rect;
                    break;
                default: pReq.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);//全部
                    break;
            }

            pReq.nQueryType = Convert.ToInt16(QUERY_FLG.QUERY_FIRST);//get the fisrt record
            pReq.bSpaceFlg = 0;  //查询是否是按空间查询的区域内
            // The fields string goes to the server exactly as the caller passed it.
            pReq.strExtPara = fields;//查询字段指定
            DataSet dtReturn = new DataSet();
            BaseResultInfo eBack;
            //发送服务请求
            try
            {
                eBack = gisClient.SendRequest(pReq);
            }
            catch
            {
                return null;
            }
            // A reply with ErrFlag other than 1 is not raised as an error here; the method returns
            // this one-element array with its slot unset.
            FieldLimit[] feildlimitStr = new FieldLimit[1];
            if (eBack.ErrFlag == 1)
            {
                eBack.ResultStr = System.Text.Encoding.Default.GetString(eBack.rtnData, 0, eBack.rtnData.Length);
                //解析成果数据
                Tools.GetDSFromXML(eBack.ResultStr, out dtReturn);
                if (dtReturn.Tables.Count > 0)
                {
                    feildlimitStr = new FieldLimit[dtReturn.Tables[0].Rows.Count];
                    for (int i = 0; i < dtReturn.Tables[0].Rows.Count; i++)
                    {
                        // This overload fills MAX, MIN, AVG and the SINGLE values; SumValue is not
                        // assigned.
                        feildlimitStr[i] = new FieldLimit();
                        feildlimitStr[i].MaxValule = CutZero(dtReturn.Tables[0].Rows[i]["MAX"].ToString());
                        feildlimitStr[i].MinValue = CutZero(dtReturn.Tables[0].Rows[i]["MIN"].ToString());
                        feildlimitStr[i].AverageValue = CutZero(dtReturn.Tables[0].Rows[i]["AVG"].ToString());
                        string[] separate = CutZero(dtReturn.Tables[0].Rows[i]["SINGLE"].ToString()).Split('|');
                        for (int j = 0; j < separate.Length; j++)
                        {
                            feildlimitStr[i].ExistingValues.Add(CutZero(separate[j]));
                        }
                    }
                }
            }

            return feildlimitStr;
        }

        #region 统计操作

        /// <summary>
        /// 统计操作服务接口
        /// </summary>
        /// <param name="reportItem"></param>
        /// <returns></returns>
        public LayerReport _OperationLayerReport(LayerReport reportItem)
        {
            // A null item, or one missing ServerName or ReportName, is refused with a
            // FaultException before any storage call.
            if ((reportItem == null) || (string.IsNullOrEmpty(reportItem.ServerName)) || (string.IsNullOrEmpty(reportItem.ReportName)))
            {
                throw new FaultException("无效条件");
            }
            // Operation is compared with the OperationEnum member names. Add, delete and update
            // echo the same item on success and return null when CityOperateReport reports
            // failure.
            if (reportItem.Operation == Lawer.Base.OperationEnum.O_ADD.ToString())
            {
                if (CityOperateReport.Add(reportItem))
                {
                    return reportItem;
                }
                else
                {
                    return null;
                }
            }

            if (reportItem.Operation == Lawer.Base.OperationEnum.O_DELETE.ToString())
            {
                if (CityOperateReport.Del(reportItem))
                {
                    return reportItem;
                }
                else
                {
                    return null;
                }
            }

            if (reportItem.Operation == Lawer.Base.OperationEnum.O_UPDATE.ToString())
            {
                if (CityOperateReport.Update(reportItem))
                {
                    return reportItem;
                }
                else
                {
                    return null;
                }
            }

            // A query returns the stored report matched by server name, layer ID and report name;
            // any Operation string not matched above makes the method return null.
            if (reportItem.Operation == Lawer.Base.OperationEnum.O_QUERY.ToString())
            {
                return CityOperateReport.GetByName(reportItem.ServerName, reportItem.LayerID, reportItem.ReportName);
            }

            return null;
        }

        /// <summary>
        /// 查询统计操作列表
        /// </summary>
        /// <param name="mapServerName">图层名</param>
        /// <param name="layers">筛选图层</param>
        /// <param name="f">可选,返回的数据格式,json或者xml</param>
        /// <returns></returns>
        public LayerReport[] _QueryLayerReport(string mapServerName, string layers, string f)
        {
            // Passes all three arguments straight to CityOperateReport.Query and returns its array
            // as is.
            return CityOperateReport.Query(mapServerName, layers, f);
        }

        /// <summary>
        /// 根据mapServerName与guid按照设定的统计方案进行查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layers"></param>
        /// <param name="reportName"></param>
        /// <returns></returns>
        public string _QueryEntrustReport(string mapServerName, string layers, string reportName, string f)
        {
            // Returns null for every input; no report is queried.
            return null;
        }

        /// <summary>
        /// 根据mapServerName与guid按照设定的统计方案进行查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="guid"></param>
        /// <param name="reportName"></param>
        /// <returns></returns>
        public ReportResult _QueryEntrustResult(string mapServerName, string guid, string reportName, string f)
        {
            // Runs the stored report named reportName against the condition registered under guid
            // (see StatOper.GetResultFromEntrust).
            return StatOper.GetResultFromEntrust(mapServerName, guid, reportName, f);
        }

        /// <summary>
        /// 根据mapServerName、guid与统计标准查询数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="guid"></param>
        /// <param name="xFields"></param>
        /// <param name="yFields"></param>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public ReportResult _StatReport(string mapServerName, string guid, string xFields, string yFields, string reportType, string f)
        {
            // Runs statistics with caller-supplied fields and statistic types against the
            // condition registered under guid.
            return StatOper.StatReport(mapServerName, guid, xFields, yFields, reportType, f);
        }

        /// <summary>
        /// 直接根据mapName、filtercon与标准查询数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="filtercon"></param>
        /// <param name="xFields"></param>
        /// <param name="yFields"></param>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public ReportResult _DirectStatistics(string mapServerName, FILTER_CON filtercon, string xFields, string yFields, string reportType, string f)
        {
            // Same statistics as _StatReport, but the FILTER_CON is passed in directly instead of
            // being looked up by guid.
            return StatOper.DirectStatistics(mapServerName, filtercon, xFields, yFields, reportType, f);
        }

        /// <summary>
        /// 多图层统计（不分页）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="where"></param>
        /// <param name="xFields"></param>
        /// <param name="yFields"></param>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public ReportResult _MulLayerDirectStatistics(string mapServerName, string layerId, string geometryType,
            string geometry, string where, string xFields, string yFields, string reportType)
        {
            // Multi-layer statistics with plain string parameters; geometry and fields use the
            // formats parsed in MulLayerDirectStatistics.
            return StatOper.MulLayerDirectStatistics(mapServerName, layerId, geometryType, geometry, where, xFields, yFields, reportType);
        }

        /// <summary>
        /// 动态加载插件统计操作，reportParm参数通过在Response的类型（ReportResult）中lngStRltNum属性进行指定（见DLLLoadCode的实现示例：Report.ExtendReport）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="loadCode"></param>
        /// <param name="reportParm"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public string _ExtendReport(string mapServerName, string loadCode, string reportParm, string f)
        {
            // Returns null for every input; no plugin is loaded.
            return null;
        }

        /// <summary>
        /// 统计分析预装数据
        /// 按照fclsname对管线种数、管线长度进行统计
        /// 按照分类字段对管线属性数据进行统计
        /// </summary>
        /// <returns></returns>
        public PreinstallStatisticsResult _GetPreinstallStatisticsResult()
        {
            // The result counts as successful when at least one of the two lists is non-null; only
            // when both readers find no rows is IsSuccess false.
            PreinstallStatisticsResult result = new PreinstallStatisticsResult();
            //数据库链接字符串
            string connString = GetInfoItem(EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_Report\PreinstallStatistics.xml", "connString");
            // connString is read from the connString element of PreinstallStatistics.xml under the
            // configured interface directory; both readers open their own connection with it.
            result.PipeNetResult = GetPipeNetResult(connString);
            result.ThemeMapResults = GetThemeMapResults(connString);
            if (result.ThemeMapResults == null && result.PipeNetResult == null)
            {
                result.IsSuccess = false;
                result.Msg = "统计结果为空";
                return result;
            }
            result.IsSuccess = true;
            return result;
        }
        /// <summary>
        /// Reads only the PipeSum_SurveyInfo rows with the latest insertdate, ordered by cnt
        /// descending. Each row becomes a SingleResult holding fclsname, cnt and pipelen, and an
        /// empty result set yields null rather than an empty list.
        /// </summary>
        private List<SingleResult> GetPipeNetResult(string connString)
        {
            List<SingleResult> pipeResult = new List<SingleResult>();
            SqlConnection conn = new SqlConnection(connString);
            string selectString = "select * from PipeSum_SurveyInfo where insertdate = (select max(insertdate) from PipeSum_SurveyInfo) order by cnt desc";
            DataSet dt = new DataSet();
            // SqlDataAdapter.Fill opens a closed connection itself and closes it again afterwards,
            // so no explicit Open is needed.
            new SqlDataAdapter(selectString, conn).Fill(dt);
            if (dt.Tables.Count == 0 || dt.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            foreach (DataRow subsurfaceResult in dt.Tables[0].Rows)
            {
                SingleResult ss = new SingleResult();
                ss.key = subsurfaceResult["fclsname"].ToString();
                ss.count = Convert.ToInt32(subsurfaceResult["cnt"]);
                ss.length = Convert.ToDouble(subsurfaceResult["pipelen"]);
                pipeResult.Add(ss);
            }
            return pipeResult;
        }
        /// <summary>
        /// Reads the latest-insertdate rows of PipeSum_SubjectTbl into one ThemeMapResult per row.
        /// Each result is named "fclsname-fieldname", gets its type from STATISTICSTYPE, and gets
        /// one SingleResult per ';'-separated entry of classifyval. No rows yields null.
        /// </summary>
        private List<ThemeMapResult> GetThemeMapResults(string connString)
        {
            List<ThemeMapResult> themeResults = new List<ThemeMapResult>();
            SqlConnection conn = new SqlConnection(connString);
            string selectString = "select * from PipeSum_SubjectTbl where insertdate = (select max(insertdate) from PipeSum_SubjectTbl)";
            DataSet dt = new DataSet();
            new SqlDataAdapter(selectString, conn).Fill(dt);
            if (dt.Tables.Count == 0 || dt.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            //专题图统计格式：331精度管线-cad代码*2633-100m以下:1,100-200m:0*总长度:0.000055,平均值:0.000055,最大值:0.000055,最小值:0.000055*110m以下:0,120-200m:1
            foreach (DataRow item in dt.Tables[0].Rows)
            {
                ThemeMapResult themeResult = new ThemeMapResult();
                themeResult.ThemeName = item["fclsname"] + "-" + item["fieldname"];
                themeResult.type = Convert.ToInt32(item["STATISTICSTYPE"]);
                // Each entry is parsed as key(label:count,label:length). For example,
                // "DN100(n:3,len:12.5)" gives key "DN100", count 3 and length 12.5, while
                // "DN200(n:4)" gives count 4 and length 0. An entry without '(' and ')', including
                // an empty one left by a trailing ';', throws.
                foreach (var temp in item["classifyval"].ToString().Split(';'))
                {
                    SingleResult ss = new SingleResult();
                    ss.key = temp.Substring(0, temp.IndexOf('('));
                    string[] details = temp.Substring(temp.IndexOf('(') + 1, temp.IndexOf(')') - temp.IndexOf('(') - 1).Split(',');
                    ss.count = Convert.ToInt32(details[0].Split(':')[1]);
                    ss.length = details.Count() > 1 ? Convert.ToDouble(details[1].Split(':')[1]) : 0;
                    themeResult.ClassifyResult.Add(ss);
                }
                themeResults.Add(themeResult);
            }
            return themeResults;
        }
        /// <summary>
        /// Returns "" when either argument is empty. Otherwise it loads the XML file, where
        /// XDocument.Load throws if the file cannot be read, and returns the text of the first
        /// direct child of the root whose name equals key, or "" if there is none.
        /// </summary>
        public string GetInfoItem(string configPath, string key)
        {
            if (string.IsNullOrEmpty(configPath) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            XDocument doc = XDocument.Load(configPath);
            string value = "";
            foreach (var ele in doc.Root.Elements(key))
            {
                if (ele.Name.LocalName == key)
                {
                    value = ele.Value;
                    break;
                }
            }
            return value;
        }
        #endregion
        /// <summary>
        /// 范围结构体转换
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        static public D_Rect Envelope2DRect(Envelope item)
        {
            // Copies the four bounds unchanged; the static Envelope2DRect is used by StatOper when
            // a filter's geometry is an Envelope.
            D_Rect rect = new D_Rect();
            rect.xmin = item.XMin;
            rect.xmax = item.XMax;
            rect.ymin = item.YMin;
            rect.ymax = item.YMax;
            return rect;
        }

        /// <summary>
        /// 辅助开挖数据结构转换
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        static public D_Dot[] Polygon2DDots(Polygon line)
        {
            // Only the first ring is converted, so inner rings and any further rings are left out,
            // and the vertices keep their order.
            List<D_Dot> dots = new List<D_Dot>();

            foreach (MapPoint item in line.Rings[0])
            {
                D_Dot dot = new D_Dot();
                dot.x = item.X; dot.y = item.Y;
                dots.Add(dot);
            }

            return dots.ToArray();
        }

        #region 统计操作服务类

        /// <summary>
        /// GIS Server K9统计操作
        /// </summary>
        public class StatOper
        {
            /// <summary>
            /// 根据guid获取统计结果，依赖于预先设定的统计值（可为空）
            /// 将进一步分析guid变量为FilterCon结构类型或1（代表全体查询）
            /// </summary>
            /// <param name="mapServerName"></param>
            /// <param name="guid"></param>
            /// <param name="reportName"></param>
            /// <param name="f"></param>
            /// <returns></returns>
            public static ReportResult GetResultFromEntrust(string mapServerName, string guid, string reportName, string f)
            {
                //确定是有效的GIS Server服务
                MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);

                // GetResultFromEntrust throws FaultException for an unknown server and plain
                // Exceptions for an unregistered guid, a failed report lookup or a missing report.
                // It builds a TotalStat request from the stored LayerReport's xFields, yFields,
                // statType, LayerID, dataType and subLayer, and returns null on send failure or an
                // unreadable reply.
                if (mapInfo == null)
                {
                    throw new FaultException("服务不存在");
                }

                //初始化网络客户端
                GisSeverClient gisClient = new GisSeverClient();

                gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1));

                FILTER_CON filtercon = new FILTER_CON();
                if (Tools.QueryList.Contains(guid))
                {
                    filtercon = Tools.QueryList[guid] as FILTER_CON;
                }
                else
                {
                    throw new Exception("查询条件无效");
                }

                LayerReport layerReport = new LayerReport();
                try
                {
                    // The stored report is found by server name, the first layer of the registered
                    // condition and reportName; any exception from the lookup is replaced by
                    // "统计条件获取失败".
                    layerReport = CityOperateReport.GetByName(mapServerName, filtercon.LayerCon.LayerLst[0], reportName);
                }
                catch
                {
                    throw new Exception("统计条件获取失败");
                }

                if (layerReport == null)
                {
                    throw new Exception("预设统计名无效");
                }
                //构造统计专题图操作
                PwTotStatOpr pPara = new PwTotStatOpr();
                pPara.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                pPara.opName = "GVP_StatOper.TotalStat";
                // xFields is a comma-separated list whose entries have the form
                // clsStyle*fieldID*fldType*sectData, and all four parts are required here. For
                // example, "1*LEN*3*0;100;200;" gives clsStyle 1, fldID "LEN", fldType 3 and
                // sectData "0,100,200", because the last character is dropped and ';' becomes ','.
                string[] xFields = layerReport.xFields.Split(',');
                string yFields = layerReport.yFields;
                pPara.clsFldNum = (short)xFields.Length;
                string reportType = layerReport.statType;
                pPara.layerid = layerReport.LayerID;
                PwStatClsFldPara[] pClsFlds = new PwStatClsFldPara[xFields.Length];
                for (int i = 0; i < xFields.Length; i++)
                {
                    string[] xField = xFields[i].Split('*');
                    PwStatClsFldPara clsPara = new PwStatClsFldPara();
                    clsPara.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                    clsPara.opName = "GVP_StatOper.GetStatFieldInfo";
                    clsPara.clsStyle = Int16.Parse(xField[0]);
                    clsPara.fldID = xField[1];
                    clsPara.fldType = Int16.Parse(xField[2]);
                    if (!string.IsNullOrEmpty(xField[3]))
                    {
                        clsPara.sectData = xField[3].Substring(0, xField[3].Length - 1).Replace(';', ',');
                    }
                    else
                    {
                        clsPara.sectData = "";
                    }
                    pClsFlds[i] = clsPara;
                }

                pPara.pClsFlds = pClsFlds;

                //选择统计字段与统计方式
                string[] yFieldList = yFields.Split(',');
                string[] statType = reportType.Split(',');

                string statTypeString = "";
                string yFieldString = "";
                // The loop pairs each statistic field with the statistic type at the same
                // position, so statType needs at least as many entries as yFields, and extra types
                // are ignored. For example, yFields "a,b" with statType "t1,t2,t3" gives stFlds
                // "a,b", stStyle "t1,t2" and stFldNum 2.
                for (int i = 0; i < yFieldList.Length; i++)
                {
                    statTypeString += statType[i] + ",";
                    yFieldString += yFieldList[i] + ",";
                }

                //去掉末尾的逗号
                if (!string.IsNullOrEmpty(statTypeString) && !string.IsNullOrEmpty(yFieldString))
                {
                    statTypeString = statTypeString.Substring(0, statTypeString.Length - 1);
                    yFieldString = yFieldString.Substring(0, yFieldString.Length - 1);
                }


                yFieldList = yFieldString.Split(',');
                pPara.stFldNum = Convert.ToInt16(yFieldList.Length);
                pPara.stFlds = yFieldString;
                pPara.stStyle = statTypeString;
                pPara.dataType = layerReport.dataType;
                pPara.subLayer = layerReport.subLayer;
                // FieldCon is dereferenced without a null test, so the registered condition must
                // carry an attribute condition.
                pPara.qCon = filtercon.FieldCon.StandardFieldCon;

                // Only Point, Polygon and Envelope get their own rType; every other type, Polyline
                // included, queries everything.
                switch (filtercon.GeomCon.GeometryType)
                {
                    case "Point": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);//single point
                        break;
                    case "Polygon": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);//polygon
                        break;
                    case "Envelope": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);//rectangle
                        break;
                    default: pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                        break;
                }

                // An Envelope filter is sent as a rectangle. Otherwise the stored report's
                // geometry type, not the filter's, decides whether the filter geometry is cast to
                // Polygon and its first ring sent as vertices.
                if (filtercon.GeomCon.GeometryType == GeometryTypeEnum.Envelope.ToString())
                {
                    pPara.rect = Envelope2DRect((Envelope)filtercon.GeomCon.Geom);
                }
                else
                {
                    if (Convert.ToInt16(layerReport.GeomCon.GeometryType) == Convert.ToInt16(GeometryTypeEnum.Polygon))
                    {
                        pPara.lenPoly = Polygon2DDots((Polygon)filtercon.GeomCon.Geom).Length;
                        pPara.pPolyXy = Polygon2DDots((Polygon)filtercon.GeomCon.Geom);
                    }
                }

                DataSet ds = new DataSet();

                BaseResultInfo eBack;
                try
                {
                    // Any exception while sending makes the method return null.
                    eBack = gisClient.SendRequest(pPara);
                }
                catch
                {
                    return null;
                }

                if (eBack.ErrFlag == 1)
                {
                    // The reply text is expected in the form count#count#xml. For example,
                    // "12#3#<xml…>" gives lngStNum 12, lngStRltNum 3 and parses the text after the
                    // second '#' as the DataSet.
                    eBack.ResultStr = System.Text.Encoding.Default.GetString(eBack.rtnData, 0, eBack.rtnData.Length);

                    int index = eBack.ResultStr.IndexOf("#");
                    // index 0 (an empty first number) or -1 (no '#') makes the reply unreadable
                    // and the method returns null; a non-numeric first part throws FormatException
                    // in Convert.ToInt32.
                    if (index <= 0)
                    {
                        return null;
                    }
                    long lngStatNum = Convert.ToInt32(eBack.ResultStr.Substring(0, index));

                    int indexEnd = eBack.ResultStr.IndexOf("#", index + 1);
                    // The second '#' is searched only after the first, so indexEnd can be at most
                    // index only when it is -1, meaning the separator is missing.
                    if (indexEnd <= index)
                    {
                        return null;
                    }
                    long lngStatResultNum = Convert.ToInt32(eBack.ResultStr.Substring(index + 1, indexEnd - index - 1));

                    //解析成果数据
                    eBack.ResultStr = eBack.ResultStr.Substring(indexEnd + 1);
                    Tools.GetDSFromXML(eBack.ResultStr, out ds);

                    ReportResult result = new ReportResult();
                    result.lngStNum = lngStatNum;
                    result.lngStRltNum = lngStatResultNum;
                    result.resultString = new List<Dictionary<string, string>>();
                    // Each row of the first table becomes a dictionary from column name to the
                    // value's text, with DBNull turning into ""; the parsed DataSet must contain
                    // at least one table.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        Dictionary<string, string> test = new Dictionary<string, string>();
                        for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                        {
                            test.Add(ds.Tables[0].Columns[j].ColumnName, ds.Tables[0].Rows[i][j].ToString());
                        }
                        result.resultString.Add(test);
                    }
                    return result;
                }
                // A reply whose ErrFlag is not 1 yields null, not an exception.
                return null;
            }

            /// <summary>
            /// 依据统计条件，如果预先设定的统计标准存在，则使用标准中的统计条或不变。将进一步解析guid为FilterCon结构类型，或1
            /// </summary>
            /// <param name="mapServerName"></param>
            /// <param name="guid"></param>
            /// <param name="xFields"></param>
            ///	/// <param name="yFields"></param>
            /// <param name="reportType"></param>
            /// <param name="f"></param>
            /// <returns></returns>
            public static ReportResult StatReport(string mapServerName, string guid, string xFields, string yFields, string reportType, string f)
            {
                //确定是有效的GIS Server服务
                MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);

                // StatReport follows the same steps as GetResultFromEntrust, but the
                // classification fields, statistic fields and types come from the arguments. The
                // layer is the registered condition's first layer, and dataType and subLayer are
                // fixed at 3 and -1.
                if (mapInfo == null)
                {
                    throw new FaultException("服务不存在");
                }

                //初始化网络客户端
                GisSeverClient gisClient = new GisSeverClient();

                gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1));

                FILTER_CON filtercon = new FILTER_CON();
                if (Tools.QueryList.Contains(guid))
                {
                    filtercon = Tools.QueryList[guid] as FILTER_CON;
                }
                else
                {
                    throw new Exception("查询条件无效");
                }

                PwTotStatOpr pPara = new PwTotStatOpr();
                pPara.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                pPara.opName = "GVP_StatOper.TotalStat";
                // xFields uses the same clsStyle*fieldID*fldType*sectData format as a stored
                // report, and the fourth part is required here too.
                string[] xFieldList = xFields.Split(',');
                string yFieldList = yFields;
                pPara.clsFldNum = (short)xFieldList.Length;
                string reportTypeList = reportType;
                pPara.layerid = filtercon.LayerCon.LayerLst[0];
                PwStatClsFldPara[] pClsFlds = new PwStatClsFldPara[xFieldList.Length];
                for (int i = 0; i < xFieldList.Length; i++)
                {
                    string[] xField = xFieldList[i].Split('*');
                    PwStatClsFldPara clsPara = new PwStatClsFldPara();
                    clsPara.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                    clsPara.opName = "GVP_StatOper.GetStatFieldInfo";
                    clsPara.clsStyle = Int16.Parse(xField[0]);
                    clsPara.fldID = xField[1];
                    clsPara.fldType = Int16.Parse(xField[2]);
                    if (!string.IsNullOrEmpty(xField[3]))
                    {
                        clsPara.sectData = xField[3].Substring(0, xField[3].Length - 1).Replace(';', ',');
                    }
                    else
                    {
                        clsPara.sectData = "";
                    }
                    pClsFlds[i] = clsPara;
                }

                pPara.pClsFlds = pClsFlds;

                //选择统计字段与统计方式
                string[] yFields1 = yFieldList.Split(',');
                string[] statTypeList = reportTypeList.Split(',');

                string statType = "";
                string yFields2 = "";
                // Same positional pairing as the stored-report path: reportType needs at least as
                // many comma-separated entries as yFields.
                for (int i = 0; i < yFields1.Length; i++)
                {
                    statType += statTypeList[i] + ",";
                    yFields2 += yFields1[i] + ",";
                }

                //去掉末尾的逗号
                if (!string.IsNullOrEmpty(statType) && !string.IsNullOrEmpty(yFields2))
                {
                    statType = statType.Substring(0, statType.Length - 1);
                    yFields2 = yFields2.Substring(0, yFields2.Length - 1);
                }


                yFields1 = yFields2.Split(',');
                pPara.stFldNum = Convert.ToInt16(yFields1.Length);
                pPara.stFlds = yFields2;
                pPara.stStyle = statType;
                pPara.dataType = 3;
                pPara.subLayer = -1;
                // The registered condition must include a FieldCon, since its StandardFieldCon is
                // read without a null test.
                pPara.qCon = filtercon.FieldCon.StandardFieldCon;

                switch (filtercon.GeomCon.GeometryType)
                {
                    case "Point": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);//single point
                        break;
                    case "Polygon": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);//polygon
                        break;
                    case "Envelope": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);//rectangle
                        break;
                    default: pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                        break;
                }

                if (filtercon.GeomCon.GeometryType == GeometryTypeEnum.Envelope.ToString())
                {
                    pPara.rect = Envelope2DRect((Envelope)filtercon.GeomCon.Geom);
                }
                else
                {
                    // Here the filter's own geometry type decides: only a "Polygon" filter sends
                    // its first ring as vertices, and Point or other types send no shape data.
                    if (filtercon.GeomCon.GeometryType == GeometryTypeEnum.Polygon.ToString())
                    {
                        pPara.lenPoly = Polygon2DDots((Polygon)filtercon.GeomCon.Geom).Length;
                        pPara.pPolyXy = Polygon2DDots((Polygon)filtercon.GeomCon.Geom);
                    }
                }

                DataSet ds = new DataSet();

                BaseResultInfo eBack;
                try
                {
                    eBack = gisClient.SendRequest(pPara);
                }
                catch
                {
                    return null;
                }
                if (eBack.ErrFlag == 1)
                {
                    eBack.ResultStr = System.Text.Encoding.Default.GetString(eBack.rtnData, 0, eBack.rtnData.Length);
                    // The reply is parsed exactly as in GetResultFromEntrust: two '#'-terminated
                    // numbers, then the XML table.
                    int index = eBack.ResultStr.IndexOf("#");
                    if (index <= 0)
                    {
                        return null;
                    }
                    long lngStatNum = Convert.ToInt32(eBack.ResultStr.Substring(0, index));

                    int indexEnd = eBack.ResultStr.IndexOf("#", index + 1);
                    if (indexEnd <= index)
                    {
                        return null;
                    }
                    long lngStatResultNum = Convert.ToInt32(eBack.ResultStr.Substring(index + 1, indexEnd - index - 1));

                    //解析成果数据
                    eBack.ResultStr = eBack.ResultStr.Substring(indexEnd + 1);
                    Tools.GetDSFromXML(eBack.ResultStr, out ds);

                    ReportResult result = new ReportResult();
                    result.lngStNum = lngStatNum;
                    result.lngStRltNum = lngStatResultNum;
                    result.resultString = new List<Dictionary<string, string>>();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        Dictionary<string, string> test = new Dictionary<string, string>();
                        for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                        {
                            string temp = ds.Tables[0].Rows[i][j].ToString();
                            test.Add(ds.Tables[0].Columns[j].ColumnName, temp);
                        }
                        result.resultString.Add(test);
                    }
                    return result;
                }
                return null;
            }

            /// <summary>
            /// 统计操作具体服务 - 直接根据FILTER_CON结构类型为统计提供条件。
            /// </summary>
            /// <param name="mapServerName"></param>
            /// <param name="filtercon"></param>
            /// <param name="xFields"></param>
            ///	/// <param name="yFields"></param>
            /// <param name="reportType"></param>
            /// <param name="f"></param>
            /// <returns></returns>
            public static ReportResult DirectStatistics(string mapServerName, FILTER_CON filtercon, string xFields, string yFields, string reportType, string f)
            {
                //确定是有效的GIS Server服务
                MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);

                // DirectStatistics takes the FILTER_CON as an argument rather than from
                // Tools.QueryList. It also sets precision 3, allows classification entries without
                // a fourth part, and trims trailing zeros from every result value.
                if (mapInfo == null)
                {
                    throw new FaultException("服务不存在");
                }

                //初始化网络客户端
                GisSeverClient gisClient = new GisSeverClient();

                gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1));

                PwTotStatOpr pPara = new PwTotStatOpr();
                pPara.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                pPara.opName = "GVP_StatOper.TotalStat";
                string[] xFieldList = xFields.Split(',');
                string yFieldList = yFields;
                pPara.clsFldNum = (short)xFieldList.Length;
                string reportTypeList = reportType;
                // precision is set only in this method; the other TotalStat requests leave it at
                // its default.
                pPara.precision = 3;
                pPara.layerid = filtercon.LayerCon.LayerLst[0];
                PwStatClsFldPara[] pClsFlds = new PwStatClsFldPara[xFieldList.Length];
                for (int i = 0; i < xFieldList.Length; i++)
                {
                    string[] xField = xFieldList[i].Split('*');
                    PwStatClsFldPara clsPara = new PwStatClsFldPara();
                    clsPara.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                    clsPara.opName = "GVP_StatOper.GetStatFieldInfo";
                    clsPara.clsStyle = Int16.Parse(xField[0]);
                    clsPara.fldID = xField[1];
                    clsPara.fldType = Int16.Parse(xField[2]);
                    // An entry with only three parts, such as "1*LEN*3", is accepted and gets an
                    // empty sectData; fewer than three parts still throws when indexing.
                    if ((xField.Length > 3) && (!string.IsNullOrEmpty(xField[3])))
                    {
                        clsPara.sectData = xField[3].Substring(0, xField[3].Length - 1).Replace(';', ',');
                    }
                    else
                    {
                        clsPara.sectData = "";
                    }
                    pClsFlds[i] = clsPara;
                }

                pPara.pClsFlds = pClsFlds;

                //选择统计字段与统计方式
                string[] yFields1 = yFieldList.Split(',');
                string[] statTypeList = reportTypeList.Split(',');

                string statType = "";
                string yFields2 = "";
                for (int i = 0; i < yFields1.Length; i++)
                {
                    statType += statTypeList[i] + ",";
                    yFields2 += yFields1[i] + ",";
                }

                //去掉末尾的逗号
                if (!string.IsNullOrEmpty(statType) && !string.IsNullOrEmpty(yFields2))
                {
                    statType = statType.Substring(0, statType.Length - 1);
                    yFields2 = yFields2.Substring(0, yFields2.Length - 1);
                }


                yFields1 = yFields2.Split(',');
                pPara.stFldNum = Convert.ToInt16(yFields1.Length);
                pPara.stFlds = yFields2;
                pPara.stStyle = statType;
                pPara.dataType = 3;
                pPara.subLayer = -1;
                // As in the guid-based paths, FieldCon must be present on the passed condition.
                pPara.qCon = filtercon.FieldCon.StandardFieldCon;

                switch (filtercon.GeomCon.GeometryType)
                {
                    case "Point": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_POINT);//single point
                        break;
                    case "Polygon": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);//polygon
                        break;
                    case "Envelope": pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);//rectangle
                        break;
                    default: pPara.rType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                        break;
                }

                if (filtercon.GeomCon.GeometryType == GeometryTypeEnum.Envelope.ToString())
                {
                    pPara.rect = Envelope2DRect((Envelope)filtercon.GeomCon.Geom);
                }
                else
                {
                    // Only a "Polygon" filter geometry is cast and sent as vertex data; an
                    // Envelope is sent as a rectangle above.
                    if (filtercon.GeomCon.GeometryType == GeometryTypeEnum.Polygon.ToString())
                    {
                        pPara.lenPoly = Polygon2DDots((Polygon)filtercon.GeomCon.Geom).Length;
                        pPara.pPolyXy = Polygon2DDots((Polygon)filtercon.GeomCon.Geom);
                    }
                }

                DataSet ds = new DataSet();

                BaseResultInfo eBack;
                try
                {
                    eBack = gisClient.SendRequest(pPara);
                }
                catch
                {
                    return null;
                }
                if (eBack.ErrFlag == 1)
                {
                    eBack.ResultStr = System.Text.Encoding.Default.GetString(eBack.rtnData, 0, eBack.rtnData.Length);
                    int index = eBack.ResultStr.IndexOf("#");
                    if (index <= 0)
                    {
                        return null;
                    }
                    long lngStatNum = Convert.ToInt32(eBack.ResultStr.Substring(0, index));

                    int indexEnd = eBack.ResultStr.IndexOf("#", index + 1);
                    if (indexEnd <= index)
                    {
                        return null;
                    }
                    long lngStatResultNum = Convert.ToInt32(eBack.ResultStr.Substring(index + 1, indexEnd - index - 1));

                    //解析成果数据
                    eBack.ResultStr = eBack.ResultStr.Substring(indexEnd + 1);
                    Tools.GetDSFromXML(eBack.ResultStr, out ds);

                    ReportResult result = new ReportResult();
                    result.lngStNum = lngStatNum;
                    result.lngStRltNum = lngStatResultNum;
                    result.resultString = new List<Dictionary<string, string>>();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        Dictionary<string, string> test = new Dictionary<string, string>();
                        for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                        {
                            // Same trimming rule as CutZero, applied inline to each cell:
                            // "12.3400" becomes "12.34", "5.0" becomes "5", and "300" stays "300"
                            // because it has no dot.
                            string temp = ds.Tables[0].Rows[i][j].ToString().Contains('.') ?
                            ds.Tables[0].Rows[i][j].ToString().TrimEnd('0').TrimEnd('.') : ds.Tables[0].Rows[i][j].ToString();
                            test.Add(ds.Tables[0].Columns[j].ColumnName, temp);
                        }
                        result.resultString.Add(test);
                    }
                    return result;
                }
                return null;
            }

            /// <summary>
            /// Sends a StatAnly request over the given layer ID string and condition with no '#'
            /// header in the reply. Each result row with a non-zero numeric third column becomes a
            /// one-entry dictionary keyed "col0-col1". lngStNum and lngStRltNum are not set.
            /// </summary>
            public static ReportResult MulLayerDirectStatistics(string mapServerName, string layerId, string geometryType,
                string geometry, string where, string xFields, string yFields, string reportType)
            {
                //确定是有效的GIS Server服务
                MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);

                if (mapInfo == null)
                {
                    throw new FaultException("服务不存在");
                }

                //初始化网络客户端
                GisSeverClient gisClient = new GisSeverClient();

                gisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1));

                PwStatLayerInfoOpr pPara = new PwStatLayerInfoOpr();
                pPara.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                pPara.opName = "GVP_SelveZaGasOper.StatAnly";
                pPara.strLayerIDs = layerId;
                pPara.strCon = where;
                // int.Parse throws FormatException for a non-numeric reportType before anything is
                // sent.
                pPara.nStatType = int.Parse(reportType);//统计类型（求和、求平均值、最大值或最小值）
                // xFields must contain at least one '*'; the text between the first and second '*'
                // becomes the classification field, e.g. "1*TYPE*3" gives "TYPE".
                string[] xFields1 = xFields.Split('*');
                pPara.strAssortFld = xFields1[1];
                pPara.strStatFld = yFields;

                switch (geometryType)
                {
                    case "Polygon": pPara.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);//polygon
                        List<D_Dot> ptList = new List<D_Dot>();
                        // geometry is a flat list "x1,y1,x2,y2,…". For example, "0,0,10,0,10,10"
                        // gives three vertices, (0,0), (10,0) and (10,10), and nPolyLen 3. An odd
                        // count throws when reading the last y.
                        string[] points = geometry.Split(',');

                        for (int i = 0; i < points.Length; i += 2)
                        {
                            D_Dot PT = new D_Dot();
                            PT.x = double.Parse(points[i]);//X
                            PT.y = double.Parse(points[i + 1]);//Y
                            ptList.Add(PT);
                        }
                        pPara.pPolyXY = ptList.ToArray();//Ptr
                        pPara.nPolyLen = ptList.Count;//Count
                        break;
                    case "Envelope": pPara.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);//rectangle
                        D_Rect Rect = new D_Rect();
                        // An envelope is given as "xmin,ymin,xmax,ymax"; double.Parse uses the
                        // current culture, so the decimal separator must match it.
                        string[] rect = geometry.Split(',');
                        Rect.xmin = double.Parse(rect[0]);//Xmin
                        Rect.ymin = double.Parse(rect[1]);//Ymin
                        Rect.xmax = double.Parse(rect[2]);//Xmax
                        Rect.ymax = double.Parse(rect[3]);//Ymax

                        pPara.rect = Rect;
                        break;
                    // Types other than Polygon and Envelope, Point included, query everything and
                    // ignore the geometry string.
                    default: pPara.nGeomType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                        break;
                }

                DataSet ds = new DataSet();

                BaseResultInfo eBack;
                try
                {
                    eBack = gisClient.SendRequest(pPara);
                }
                catch
                {
                    return null;
                }
                if (eBack.ErrFlag == 1)
                {
                    eBack.ResultStr = System.Text.Encoding.Default.GetString(eBack.rtnData, 0, eBack.rtnData.Length);
                    //解析成果数据
                    Tools.GetDSFromXML(eBack.ResultStr, out ds);

                    ReportResult result = new ReportResult();
                    result.resultString = new List<Dictionary<string, string>>();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow subRow = ds.Tables[0].Rows[i];
                        double temp = 0;
                        // Rows whose third column is not a number, or is exactly zero, are
                        // skipped. For example, a row ("Pipe", "DN100", "12.50") becomes
                        // {"Pipe-DN100": "12.5"}, because the value is re-formatted from the
                        // parsed double.
                        if (double.TryParse(subRow[2].ToString(), out temp) && temp != 0)
                        {
                            Dictionary<string, string> subKeyValue = new Dictionary<string, string>();
                            subKeyValue.Add(subRow[0].ToString() + "-" + subRow[1].ToString(), temp.ToString());
                            result.resultString.Add(subKeyValue);
                        }
                    }
                    return result;
                }
                // A reply whose ErrFlag is not 1 yields null.
                return null;
            }
        }
        #endregion
    }
}
