/*
 * Sends query and statistics requests to a remote GIS server and turns its replies into FindResult
 * objects, export file names or hand-built JSON text. Each public method resolves the map by name
 * with _GetMapInfo, initialises a GisSeverClient from the map's data-source DSN and an integer
 * parsed from Aux1, and fills a request whose map name is Aux2. A send that throws yields null,
 * and a reply is parsed only when ErrFlag is 1. The attribute and line queries decode the reply
 * bytes into XML, load it into a DataSet with Tools.GetDSFromXML, and turn each row into a Feature
 * with geometry built by Filter_Con_Geom.StringToGeom. The export query hands its reply to
 * GetExportFindResult, and the collect methods serialise statistics columns from the first table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel.Web;
using Peldavia.MapgisK9.GisSever.Client;
using System.Data;
using System.Net;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer;
using ICSharpCode.SharpZipLib.Zip;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class Map : IMapFactory
    {
        /// <summary>
        /// 2.3	根据传入的mapServerName，layerId和列表传来的OIDList（格式如："10,20,100"）查询
        /// </summary>
        /// <param name="mapServerName">mapServerName  (路径上MapName)</param>
        /// <param name="layerId">要素类LayerId</param>
        /// <param name="OIDs">OID列表，格式如："10,20,100"</param>
        /// <param name="space">是否需要空间信息</param>
        /// <param name="record">是否需要属性信息</param>
        /// <param name="propertys">返回的属性，如"ID,SmUSERID";如果返回的结果是全部，则填* 如"*"</param>
        /// <returns>根据图层Id和OidList查询到的要素信息</returns>
        public FindResult _MapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space,
            bool record, string propertys)
        {
            // A blank map name, layer id or OID list is rejected before any lookup or network
            // call, and the FaultException message goes back to the WCF caller.
            if (string.IsNullOrWhiteSpace(mapServerName) || string.IsNullOrWhiteSpace(layerId) ||
                string.IsNullOrWhiteSpace(OIDs))
            {
                throw new FaultException("查询条件非法");
            }
            // The empty second argument asks _GetMapInfo for the map by name only. A null result
            // is turned into a fault rather than a null return.
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapinfo = _GetMapInfo(mapServerName, "");
            if (mapinfo == null)
                throw new System.ServiceModel.FaultException("服务不存在");
            GisSeverClient client = new GisSeverClient();
            // DSN is also compared with this machine's IP strings below, so it holds the server
            // address. Aux1 must parse as an int, or int.Parse throws before any request is sent.
            client.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwQueryLayer qryobj = new PwQueryLayer();
            // layerId must be numeric, or Convert.ToInt64 throws a FormatException that is not
            // caught here.
            qryobj.layerid = Convert.ToInt64(layerId);
            qryobj.dataType = 3;
            qryobj.subLayer = -1L;
            qryobj.strFeatureIDs = OIDs;
            // The requested field list is sent only when attributes are wanted. Otherwise
            // customfields keeps its default, and propertys is ignored.
            if (record)//返回属性
            {
                qryobj.customfields = propertys;
            }
            // Because bRtnAll is 1, the loop below takes its row count from the count prefix of
            // the reply rather than from nRcdNum.
            qryobj.bRtnAll = 1;
            PwQueryOpr PwQuery = new PwQueryOpr();
            PwQuery.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            PwQuery.opName = "GVP_QueryOper.AttQuery";
            // The request carries exactly one layer, and nCount is kept equal to the length of
            // DataLst.
            PwQuery.DataLst = new PwQueryLayer[1];
            PwQuery.DataLst[0] = qryobj;
            PwQuery.nCount = 1;
            // The ternary maps true to 1 and false to 0, which is the short flag form the request
            // fields hold.
            PwQuery.bSpaceFlg = Convert.ToInt16(space ? 1 : 0); //是否需要空间信息 
            PwQuery.bRcdFlg = Convert.ToInt16(record ? 1 : 0); //是否要属性信息

            // The host entry for this machine's own name gives every local address that the DSN is
            // checked against.
            String strHostName = Dns.GetHostName();    //得到本机的主机名
            IPHostEntry ipEntry = Dns.GetHostEntry(strHostName); //取得本机IP
            for (int i = 0; i < ipEntry.AddressList.Length; i++)
            {
                if (mapinfo.LayersInfo.MapDataSource.DSN == ipEntry.AddressList[i].ToString())
                    PwQuery.url = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath;
            }
            // The count prefix of the reply is stored here. It later sets both totalRcdNum and the
            // number of rows read.
            string wTotalCount = "";
            DataSet dataSet = new DataSet();

            BaseResultInfo result;
            // Any exception from SendRequest becomes a null return, so callers get the same null
            // for a transport failure as for a reply whose ErrFlag is not 1.
            try
            {
                result = client.SendRequest(PwQuery);
            }
            catch
            {
                return null;
            }
            // ErrFlag 1 is the only value treated as success. Every other value returns null
            // without reading rtnData.
            if (result.ErrFlag == 1)
            {

                #region 解析返回结果

                // The reply bytes are decoded with the system default code page into text of the
                // form "<count>#<xml>".
                result.ResultStr = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);

                // The check needs at least one character before the first '#'. For "3#<...>",
                // wTotalCount becomes "3" and the XML after the '#' is parsed. If '#' is missing
                // or comes first, dataSet stays empty.
                int i = result.ResultStr.IndexOf("#");
                if (i > 0)
                {
                    wTotalCount = result.ResultStr.Substring(0, i);
                    result.ResultStr = result.ResultStr.Substring(i + 1);
                    // Every '&' in the XML text becomes ',' before it is loaded into the DataSet.
                    result.ResultStr = result.ResultStr.Replace("&", ",");
                    Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(result.ResultStr, out dataSet);
                }


                FindResult findResult = new FindResult();
                // totalRcdNum comes straight from the reply prefix, not from counting the rows in
                // the DataSet.
                findResult.totalRcdNum = long.Parse(wTotalCount);
                findResult.layerId = Convert.ToInt32(layerId);
                // The layer is looked up three times through Convert.ToInt16, so layerId must fit
                // in Int16. A value above 32767 throws an OverflowException.
                findResult.displayFieldName = mapinfo.GetFeatureLayerByID(Convert.ToInt16(layerId)).DisplayField;
                findResult.geometryType = mapinfo.GetFeatureLayerByID(Convert.ToInt16(layerId)).GeometryType;
                findResult.spatialRef = mapinfo.GetFeatureLayerByID(Convert.ToInt16(layerId)).Spatialreference;

                int nCurRecNum = 0;
                // With bRtnAll set to 1 above, the row count here is the reply prefix. A prefix of
                // "3" reads rows 0 to 2 of Tables[0], so the table must have at least that many
                // rows.
                if (qryobj.bRtnAll == 1)
                {
                    nCurRecNum = (int)int.Parse(wTotalCount); //返回全部
                }
                else
                {
                    nCurRecNum = (int)Math.Min(qryobj.nRcdNum, findResult.totalRcdNum);//返回指定个数
                }

                List<Feature> featurelist = new List<Feature>();
                for (int i1 = 0; i1 < nCurRecNum; i1++)
                {
                    // Clone copies only the schema. Importing the single row i1 gives
                    // DataTable2Dictionary a one-row table, so each Feature gets just its own
                    // attributes.
                    DataTable dtFields = dataSet.Tables[0].Clone();

                    Feature queryFeature = new Feature();

                    //解析数据表
                    dtFields.ImportRow(dataSet.Tables[0].Rows[i1]);
                    // The field list for this conversion is looked up through the long layer id
                    // stored on the request. It is passed with systemFields to choose and name the
                    // attribute keys.
                    queryFeature.Attributes.Atts = Peldavia.MapGISCitySvr.Lawer.Base.Tools.DataTable2Dictionary(dtFields.Copy(),
                        mapinfo.GetFeatureLayerByID((int)qryobj.layerid).Fields, systemFields);
                    //自动适应几何属性
                    if (dtFields.Columns.Contains("GeomType"))
                    {
                        //Geo返回的几何属性：1.面2.线3.点
                        //Geo的几何属性枚举：1.点2.线3.弧段4.面5.区6.复合
                        string geoString = dataSet.Tables[0].Rows[i1]["GeomType"].ToString();
                        switch (geoString)
                        {
                            case "点":
                                findResult.geometryType = GeometryTypeEnum.MultiPoint.ToString();
                                break;
                            case "线":
                                findResult.geometryType = GeometryTypeEnum.Polyline.ToString();
                                break;
                            case "面":
                                findResult.geometryType = GeometryTypeEnum.Polygon.ToString();
                                break;
                        }
                    }
                    // Geometry is parsed only when the caller asked for space and the reply has an
                    // xyPoints column. An empty xyPoints leaves GeomTry at its default, while the
                    // else branch sets it to null explicitly.
                    if (space && dtFields.Columns.Contains("xyPoints"))   //仅在需要空间信息，且查出Result数据中有xyPoints列时解析空间信息
                    {
                        string xyPoints = dataSet.Tables[0].Rows[i1]["xyPoints"].ToString();
                        // Semicolons become commas, so "1,2;3,4" becomes the flat list "1,2,3,4"
                        // before it is handed to StringToGeom.
                        xyPoints = xyPoints.Replace(";", ",");
                        if (!string.IsNullOrEmpty(xyPoints))
                        {
                            // The geometry is built with whatever geometryType findResult holds at
                            // this row, as possibly just changed by the GeomType switch.
                            queryFeature.GeomTry = Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom.StringToGeom(findResult.geometryType, xyPoints, 0);
                        }
                    }
                    else
                    {
                        queryFeature.GeomTry = null;
                    }

                    featurelist.Add(queryFeature);
                }

                // Features keeps the reply's row order.
                findResult.Features = featurelist.ToArray();
                // Only the first feature's attribute keys set the list. Keys ID and NAME give
                // "ID,NAME" after TrimEnd removes the trailing comma.
                if (featurelist.Count > 0)
                {
                    string displayFieldList = "";
                    foreach (string fieldName in featurelist[0].Attributes.Atts.Keys)
                    {
                        displayFieldList += fieldName + ",";
                    }
                    findResult.displayFieldList = displayFieldList.TrimEnd(',');
                }
                #endregion

                return findResult;
            }
            else return null;
        }

        /// <summary>
        /// 2.4	根据传入的mapServerName，layerId和列表传来的OIDList（格式如："10,20,100"）导出EXCEL
        /// </summary>
        /// <param name="mapServerName">mapServerName  (路径上MapName)</param>
        /// <param name="layerId">要素类LayerId</param>
        /// <param name="OIDs">OID列表，格式如："10,20,100"</param>
        /// <param name="space">是否需要空间信息</param>
        /// <param name="record">是否需要属性信息</param>
        /// <param name="propertys">返回的属性，如"ID,SmUSERID";如果返回的结果是全部，则填* 如"*"</param>
        /// <returns>根据图层Id和OidList查询到的要素信息导出EXCEL</returns>
        public ExportExcelResult _ExportMapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs,
            bool space,
            bool record, string propertys)
        {
            // This request is built the same way as in _MapQueryLayerByOIDList, with the same
            // validation and map lookup. The difference is that bIsExport is set and the reply is
            // passed to GetExportFindResult instead of being parsed into features.
            if (string.IsNullOrWhiteSpace(mapServerName) || string.IsNullOrWhiteSpace(layerId) ||
                string.IsNullOrWhiteSpace(OIDs))
            {
                throw new FaultException("查询条件非法");
            }
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapinfo = _GetMapInfo(mapServerName, "");
            if (mapinfo == null)
                throw new System.ServiceModel.FaultException("服务不存在");
            GisSeverClient client = new GisSeverClient();
            // As in the query method, Aux1 must parse as an int, or the call throws before
            // anything is sent.
            client.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwQueryLayer qryobj = new PwQueryLayer();
            qryobj.layerid = Convert.ToInt64(layerId);
            qryobj.dataType = 3;
            qryobj.subLayer = -1L;
            qryobj.strFeatureIDs = OIDs;
            if (record)
            {
                qryobj.customfields = propertys;
            }
            qryobj.bRtnAll = 1;
            PwQueryOpr PwQuery = new PwQueryOpr();
            PwQuery.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            PwQuery.opName = "GVP_QueryOper.AttQuery";
            PwQuery.DataLst = new PwQueryLayer[1];
            PwQuery.DataLst[0] = qryobj;
            PwQuery.nCount = 1;
            PwQuery.bSpaceFlg = Convert.ToInt16(space ? 1 : 0); //是否需要空间信息
            PwQuery.bRcdFlg = Convert.ToInt16(record ? 1 : 0); //是否要属性信息

            // bIsExport = 1 marks the request as an export, so the reply carries file data or a
            // file name instead of feature XML.
            PwQuery.bIsExport = 1;  //是否是导出EXCEL 文件
            String strHostName = Dns.GetHostName();    //得到本机的主机名
            IPHostEntry ipEntry = Dns.GetHostEntry(strHostName); //取得本机IP
            // A non-empty url, set when the DSN equals a local address, sends GetExportFindResult
            // into its second branch, which reads only a file name from the reply. When url stays
            // unset, the first branch pulls the file bytes out of the reply and writes them
            // itself.
            for (int i = 0; i < ipEntry.AddressList.Length; i++)
            {
                if (mapinfo.LayersInfo.MapDataSource.DSN == ipEntry.AddressList[i].ToString())
                    PwQuery.url = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath;
            }

            DataSet dataSet = new DataSet();

            BaseResultInfo result;
            // As in the query method, a send that throws returns null rather than an
            // ExportExcelResult with Success false.
            try
            {
                result = client.SendRequest(PwQuery);
            }
            catch
            {
                return null;
            }
            if (result.ErrFlag == 1)
            {
                // The url is passed along, since it alone decides how the reply is read.
                return GetExportFindResult(PwQuery.url, result);
            }
            else return null;


        }

        /// <summary>
        /// 导出Excel 查询要素信息
        /// </summary>
        /// <param name="result">高斯接口返回结果</param>
        /// <returns>导出的文件名</returns>
        private ExportExcelResult GetExportFindResult(string wSearchInfoUrl, BaseResultInfo result)
        {
            // Success stays false unless one of the two reply-handling branches runs.
            ExportExcelResult wExportResult = new ExportExcelResult();
            //文件名
            string wFileName = "Result_";
            // An unset or empty url selects the branch that writes the file here. ErrFlag is
            // checked again, so any other flag falls through to a result with Success false.
            if (result.ErrFlag == 1 && (wSearchInfoUrl == null || wSearchInfoUrl.Length < 1))
            {
                #region 同一台高斯服务器导出文件

                // The text is decoded only to find the '#'-separated header fields. The file bytes
                // themselves are copied from rtnData further down.
                string wResult = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);

                int wRowIndex = wResult.IndexOf("#");
                string wResultLeft = wResult.Substring(wRowIndex + 1);
                int wColumnIndex = wResultLeft.IndexOf("#");
                // The second header field is read into wResultInt, and the third is skipped over
                // by the next IndexOf.
                string wResultInt = wResultLeft.Substring(0, wColumnIndex);
                wResultLeft = wResultLeft.Substring(wColumnIndex + 1);
                int wResultTestLength = wResultLeft.IndexOf("#");
                // The name uses unpadded local-time parts, so minute 5 appears as "-5", not "-05".
                wFileName = wFileName + DateTime.Now.Year + "-" + DateTime.Now.Month +
                                "-" + DateTime.Now.Day + "-" + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" +
                                DateTime.Now.Second;
                wResultLeft = wResultLeft.Substring(wResultTestLength + 1);
                int wResultDataIndex = wResultLeft.IndexOf("#");
                string wResultDataLength = wResultLeft.Substring(0, wResultDataIndex);
                // The fourth header field is the decimal byte length of the file. For a reply
                // "a#b#c#5#HELLO", this yields 5.
                int wDataLength = Convert.ToInt32(wResultDataLength);

                byte[] tempBytes = new byte[wDataLength];
                // The file is taken as the last wDataLength bytes of rtnData. The offset is
                // counted from the end of the raw bytes, so it does not depend on how the default
                // code page decoded any binary content. In the example above, the bytes of "HELLO"
                // are copied.
                int wResultDataStart = result.rtnData.Length - wDataLength;
                Array.Copy(result.rtnData, wResultDataStart, tempBytes, 0, wDataLength);

                string wWebUrl = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath;
                // The download path is joined by plain string concatenation, so
                // OutFilesDownloadPath must already end with a path separator.
                string wFilePath = wWebUrl + wFileName + ".xls";

                // CreateFile receives the full local path and the extracted bytes.
                CreateFile(wFilePath, tempBytes);
                // The caller gets a fixed relative download path plus the generated name, not the
                // local folder used for writing.
                wExportResult.fileName = "BufFile//OutFiles//DownLoadFiles//" + wFileName + ".xls";
                #endregion

                wExportResult.Success = true;
                return wExportResult;
            }
            else if (result.ErrFlag == 1 && wSearchInfoUrl.Length > 0)
            {
                #region 不同高斯服务器导出文件
                // In this branch, everything after the second '#' becomes the file name. For
                // "x#1#abc", the result is "abc", and nothing is written locally.
                string wResult = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);

                int wRowIndex = wResult.IndexOf("#");
                string wResultLeft = wResult.Substring(wRowIndex + 1);
                int wColumnIndex = wResultLeft.IndexOf("#");
                string wResultInt = wResultLeft.Substring(0, wColumnIndex);
                wFileName = wResultLeft.Substring(wColumnIndex + 1);
                // This branch joins the relative path with backslashes.
                wExportResult.fileName = "BufFile\\OutFiles\\DownLoadFiles\\" + wFileName + ".xls";

                #endregion

                wExportResult.Success = true;
                return wExportResult;
            }
            else
            {
                // A reply without ErrFlag 1 gives a result object with Success false rather than
                // null.
                wExportResult.Success = false;
                return wExportResult;
            }
        }

        #region   LineQuery

        /// <summary>
        /// （3.1.1）契约查询接口
        /// 功能描述：根据传入的MapName，LayerId和OID进行查询
        /// </summary>
        /// <param name="MapServerName">MapServerName</param>
        /// <param name="strLayerID">图层LayerId</param>
        /// <param name="strOID">要素OID</param>
        /// <returns>查询结果信息</returns>
        public Peldavia.MapGISCitySvr.Lawer.Map.FindResult[] LineQuery(string mapServerName, string strLayerID,
                                                                          string strOID)
        {           
            // The map lookup works as in the other methods: an unknown name becomes a
            // FaultException.
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapinfo = _GetMapInfo(mapServerName, "");
            if (mapinfo == null)
                throw new System.ServiceModel.FaultException("服务不存在");


            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            // The layer and OID strings go to the server unparsed, and the server does the line
            // query.
            PwLineQueryOpr request = new PwLineQueryOpr();
            request.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            request.opName = "GVP_QueryOper.LineQuery";
            request.strLayerID = strLayerID;
            request.strOID = strOID;

            BaseResultInfo result;
            try
            {
                result = client.SendRequest(request);
            }
            catch
            {
                return null;
            }
            if (result.ErrFlag == 1)
            {
                #region

                DataSet dataset = new DataSet();

                string wTotalCount = "";
                string[] wLayerResult = new string[] { "" };
                // The reply text has the form "<counts>#<layer xml>#<layer xml>...". For
                // "2,5#<A/>#<B/>", wTotalCount is "2,5" and there are two fragments. With no
                // usable '#', wLayerResult stays a single empty fragment.
                string wSearchInfoInt = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                int i = wSearchInfoInt.IndexOf("#");
                if (i > 0)
                {
                    wTotalCount = wSearchInfoInt.Substring(0, i);
                    string wSearchInfoString = wSearchInfoInt.Substring(i + 1);
                    wLayerResult = wSearchInfoString.Split('#');
                    if(wLayerResult.Length<1) return null;
                }

                string wSearchInfo = "";
                List<Peldavia.MapGISCitySvr.Lawer.Map.FindResult> wFindResults = new List<FindResult>();

                for (int k = 0; k < wLayerResult.Length; k++)
                {
                    // Each fragment is wrapped in an XML declaration and an xmlDocument root, so
                    // GetDSFromXML always receives a complete document.
                    wSearchInfo = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + wLayerResult[k] +
                                 "</xmlDocument>";
                    Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(wSearchInfo, out dataset);
                    // One fragment that yields no tables makes the whole call return null,
                    // discarding the results already built from earlier fragments.
                    if (dataset.Tables.Count < 1)
                    {
                        return null;
                    }
                    string[] wTotalCounts ={ "" };
                    // The comma-separated counts are split again on every pass. When there was no
                    // prefix, wTotalCounts keeps its single empty entry.
                    if (wTotalCount != "")
                    {
                        wTotalCounts = wTotalCount.Split(',');
                    }

                    if (wTotalCounts.Length < 1)
                    {
                        List<string> wTotalCount2 = new List<string>();
                        wTotalCount2.Add(wTotalCount);
                        wTotalCounts = wTotalCount2.ToArray();
                    }
                    // Every non-empty table in fragment k becomes its own FindResult, and each one
                    // takes its total from wTotalCounts[k].
                    foreach (DataTable wDataTabe in dataset.Tables)
                    {
                        if (wDataTabe.Rows.Count < 1)
                        {
                            continue;
                        }
                        if (wTotalCounts.Length < 1)
                        {
                            continue;
                        }
                        // The layer comes from the LayerID column of the table's first row. Values
                        // below 1 skip the table, and a non-numeric value throws.
                        int wLayerId = Convert.ToInt32(wDataTabe.Rows[0]["LayerID"].ToString());
                        if (wLayerId < 1)
                        {
                            continue;
                        }

                        Peldavia.MapGISCitySvr.Lawer.Map.FindResult wFindResult = new FindResult();
                        wFindResult.layerId = wLayerId;
                        // A missing count for fragment k, an unparsable count, or a layer lookup
                        // that throws or returns null is caught here. Any of these makes the whole
                        // call return null.
                        try
                        {
                            wFindResult.totalRcdNum = Int64.Parse(wTotalCounts[k]);
                            wFindResult.displayFieldName = mapinfo.GetFeatureLayerByID(wLayerId).DisplayField;
                            wFindResult.geometryType = mapinfo.GetFeatureLayerByID(wLayerId).GeometryType;
                            wFindResult.spatialRef = mapinfo.GetFeatureLayerByID(wLayerId).Spatialreference;
                        }
                        catch
                        {
                            return null;
                        }
                       
                        //自动适应几何属性
                        if (wDataTabe.Columns.Contains("GeomType"))
                        {
                            //Geo返回的几何属性：1.面2.线3.点
                            //Geo的几何属性枚举：1.点2.线3.弧段4.面5.区6.复合
                            string geoString = wDataTabe.Rows[0]["GeomType"].ToString();
                            switch (geoString)
                            {
                                case "点":
                                    wFindResult.geometryType = GeometryTypeEnum.MultiPoint.ToString();
                                    break;
                                case "线":
                                    wFindResult.geometryType = GeometryTypeEnum.Polyline.ToString();
                                    break;
                                case "面":
                                    wFindResult.geometryType = GeometryTypeEnum.Polygon.ToString();
                                    break;
                            }
                        }
                        List<Peldavia.MapGISCitySvr.Lawer.Base.Feature> wFeatureList = new List<Feature>();
                        // Each row is copied into its own one-row clone, so DataTable2Dictionary
                        // turns one row into one attribute dictionary.
                        foreach (DataRow wDataRow in wDataTabe.Rows)
                        {
                            DataTable wNewDataTable = wDataTabe.Clone();
                            Peldavia.MapGISCitySvr.Lawer.Base.Feature wFeature = new Feature();

                            wNewDataTable.ImportRow(wDataRow);
                            // The field list is looked up through Convert.ToInt16, so layer ids
                            // above 32767 throw here.
                            wFeature.Attributes.Atts = Peldavia.MapGISCitySvr.Lawer.Base.Tools.DataTable2Dictionary(wNewDataTable.Copy(),
                            mapinfo.GetFeatureLayerByID(Convert.ToInt16(wLayerId)).Fields, systemFields);

                            // Geometry is parsed whenever the xyPoints column exists, because this
                            // method takes no flag for spatial output. Semicolons become commas as
                            // in the OID query.
                            if (wNewDataTable.Columns.Contains("xyPoints"))
                            {
                                string xyPoints = wDataRow["xyPoints"].ToString();
                                xyPoints = xyPoints.Replace(";", ",");
                                if (!string.IsNullOrEmpty(xyPoints))
                                {
                                    wFeature.GeomTry = Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom.StringToGeom(wFindResult.geometryType, xyPoints, 0);
                                }
                            }
                            else
                            {
                                wFeature.GeomTry =  null;
                            }

                            wFeatureList.Add(wFeature);
                        }
                        // The field list comes from the first feature's attribute keys only,
                        // joined with commas.
                        if (wFeatureList.Count > 0)
                        {
                            string displayFieldList = "";
                            foreach (string fieldName in wFeatureList[0].Attributes.Atts.Keys)
                            {
                                displayFieldList += fieldName + ",";
                            }
                            wFindResult.displayFieldList = displayFieldList.TrimEnd(',');
                        }
                        wFindResult.Features = wFeatureList.ToArray();

                        wFindResults.Add(wFindResult);
                    }


                }
                // null is returned when no table produced a result, for example when every table
                // was empty or had LayerID below 1.
                if (wFindResults.Count < 1)
                {
                    return null;
                }

                return wFindResults.ToArray();
                #endregion
            }
            else return null;
        }
        #endregion

        #region EquipmentCollect
        /// <summary>
        /// 接口描述：全设备汇总
        /// </summary>
        /// <param name="MapServerName">服务路径名</param>
        /// <param name="nLayerID">GeoID</param>
        /// <param name="filterCon">过滤几何参数</param>
        /// <returns></returns>
        public string EquipmentCollect(string mapServerName, Int64 nLayerID, Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom filterCon)
        {
            // Unknown map names become a fault, exactly as in the query methods.
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapinfo = _GetMapInfo(mapServerName, "");
            if (mapinfo == null)
                throw new System.ServiceModel.FaultException("服务不存在");

            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            // The EquipmentCollect operation takes one layer id plus an optional spatial filter,
            // which is encoded by the switch below.
            PwEquipmentCollectOpr request = new PwEquipmentCollectOpr();
            request.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            request.opName = "GVP_QueryOper.EquipmentCollect";
            request.nLayerID = nLayerID;
            // The match on GeometryType is exact and case-sensitive. Any other string, including
            // null, sends a QUERY_ALL request with no geometry. A null filterCon itself throws
            // before the switch.
            switch (filterCon.GeometryType)
            {
                case "Point":
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_POINT;
                    D_Dot center = new D_Dot();
                    MapPoint queryPoint = new MapPoint();
                    double wRadius = 0.0;
                    // GetQueryPoint must succeed, or the request is refused with a fault. The
                    // centre and radius it returns become the center and dRad of the point query.
                    if (!filterCon.GetQueryPoint(out queryPoint, out wRadius))
                    {
                        throw new System.ServiceModel.FaultException("点击查询参数非法");
                    }
                    center.x = queryPoint.X;
                    center.y = queryPoint.Y;
                    request.center = center;
                    request.dRad = wRadius;
                    break;
                case "Polyline":
                case "Polygon":
                    // A polyline and a polygon are both sent as a polygon query built from the
                    // points of part 0 only. nPolyLen is set to the number of points copied.
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_POLYGON;
                    List<D_Dot> Plist = new List<D_Dot>();
                    Peldavia.MapGISCitySvr.Lawer.Base.MapPoint[] queryMapPoints = filterCon.GetQueryPolygon().Pts(0);
                    D_Dot tempDot;
                    for (int i = 0; i < queryMapPoints.Length; i++)
                    {
                        tempDot = new D_Dot();
                        tempDot.x = queryMapPoints[i].X;
                        tempDot.y = queryMapPoints[i].Y;
                        Plist.Add(tempDot);
                    }
                    request.pPolyXY = Plist.ToArray();
                    request.nPolyLen = Plist.Count;
                    break;
                case "Envelope":
                    // The envelope corners are copied field by field into the rectangle the
                    // request expects.
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_RECT;
                    D_Rect queryrect = new D_Rect();
                    queryrect.xmin = filterCon.GetQueryEnvelope().XMin;
                    queryrect.ymin = filterCon.GetQueryEnvelope().YMin;
                    queryrect.xmax = filterCon.GetQueryEnvelope().XMax;
                    queryrect.ymax = filterCon.GetQueryEnvelope().YMax;
                    request.rect = queryrect;
                    break;
                default:
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_ALL;
                    break;
            }
            BaseResultInfo result;
            try
            {
                result = client.SendRequest(request);
            }
            catch
            {
                return null;
            }
            // The reply here has no count prefix. The decoded text is loaded straight into the
            // DataSet, and Tables[0] must exist for the loop below.
            if (result.ErrFlag == 1)
            {
                DataSet dataset = new DataSet();
                string wSearchInfo = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);

                Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(wSearchInfo, out dataset);


                FindResult findResult = new FindResult();

                // The text is built by hand as {"全设备汇总":[{"统计内容":"…","统计结果":"…"},…]}, and values
                // are inserted without escaping.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();//返回JSON格式的字符串
                sb.Append("{\"");
                sb.Append("全设备汇总");
                sb.Append("\":[");
                for (int p = 0; p < dataset.Tables[0].Rows.Count; p++)
                {
                    sb.Append("{");

                    for (int j = 0; j < dataset.Tables[0].Columns.Count; j++)
                    {

                        // Only the two statistics columns are written. Every other column of the
                        // reply table is skipped.
                        if (dataset.Tables[0].Columns[j].ColumnName != "统计内容" && dataset.Tables[0].Columns[j].ColumnName != "统计结果")
                        {
                            continue;
                        }
                        sb.Append("\"");

                        sb.Append(dataset.Tables[0].Columns[j].ColumnName);

                        sb.Append("\"" + ":" + "\"");

                        sb.Append(dataset.Tables[0].Rows[p][j].ToString());

                        sb.Append("\"" + ",");
                    }
                    // This removes the comma after the last pair of the row before the object is
                    // closed.
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append("},");

                }
                // This removes the comma after the last row object before the array and outer
                // object are closed.
                sb.Remove(sb.Length - 1, 1);
                sb.Append("]");
                sb.Append("}");
                string result1 = sb.ToString();
                return result1;

            }
            else return null;
        }

        /// <summary>
        /// 接口描述：指定设备汇总
        /// </summary>
        /// <param name="MapServerName">访问路径</param>
        /// <param name="LayerIDs">GeoId（格式为1,2,3（id顺序对应的图层名称为：用电企业，商业地产，住宅小区）</param>
        /// <param name="FilterCon">过滤几何参数</param>
        /// <returns>返回的统计结果</returns>
        public string DesignatedDeviceCollect(string MapServerName, string LayerIDs, Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom FilterCon)
        {
            // This mirrors EquipmentCollect but calls DevCollect. The layers are sent as one
            // comma-separated string, and no single layer id is set.
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapinfo = _GetMapInfo(MapServerName, "");
            if (mapinfo == null)
                throw new System.ServiceModel.FaultException("服务不存在");

            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwEquipmentCollectOpr request = new PwEquipmentCollectOpr();
            request.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            request.opName = "GVP_QueryOper.DevCollect";
            // LayerIDs is passed through unparsed, so its format and order are checked only by the
            // server.
            request.strCollectLayers = LayerIDs;
            // The spatial filter is encoded exactly as in EquipmentCollect, and unrecognised or
            // null geometry types fall back to QUERY_ALL.
            switch (FilterCon.GeometryType)
            {
                case "Point":
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_POINT;
                    D_Dot center = new D_Dot();
                    MapPoint queryPoint = new MapPoint();
                    double wFilterRadius = 0.0;
                    // An invalid point filter is rejected with a fault before anything is sent.
                    if (!FilterCon.GetQueryPoint(out queryPoint, out wFilterRadius))
                    {
                        throw new System.ServiceModel.FaultException("点击查询参数非法");
                    }
                    center.x = queryPoint.X;
                    center.y = queryPoint.Y;
                    request.center = center;
                    request.dRad = wFilterRadius;
                    break;
                case "Polyline":
                case "Polygon":
                    // As in EquipmentCollect, only the points of part 0 are sent, for both
                    // polylines and polygons.
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_POLYGON;
                    List<D_Dot> Plist = new List<D_Dot>();
                    Peldavia.MapGISCitySvr.Lawer.Base.MapPoint[] queryMapPoints = FilterCon.GetQueryPolygon().Pts(0);
                    D_Dot tempDot;
                    for (int i = 0; i < queryMapPoints.Length; i++)
                    {
                        tempDot = new D_Dot();
                        tempDot.x = queryMapPoints[i].X;
                        tempDot.y = queryMapPoints[i].Y;
                        Plist.Add(tempDot);
                    }
                    request.pPolyXY = Plist.ToArray();
                    request.nPolyLen = Plist.Count;
                    break;
                case "Envelope":
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_RECT;
                    D_Rect queryrect = new D_Rect();
                    queryrect.xmin = FilterCon.GetQueryEnvelope().XMin;
                    queryrect.ymin = FilterCon.GetQueryEnvelope().YMin;
                    queryrect.xmax = FilterCon.GetQueryEnvelope().XMax;
                    queryrect.ymax = FilterCon.GetQueryEnvelope().YMax;
                    request.rect = queryrect;
                    break;
                default:
                    request.nGeomType = (short)QUERY_RTYPE.QUERY_ALL;
                    break;
            }
            BaseResultInfo result;
            try
            {
                result = client.SendRequest(request);
            }
            catch
            {
                return null;
            }
            // Any ErrFlag other than 1 yields null. On success, the plain XML reply is loaded
            // directly, and Tables[0] must exist.
            if (result.ErrFlag == 1)
            {
                DataSet dataset = new DataSet();
                string wSearchInfo = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);

                Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(wSearchInfo, out dataset);


                FindResult findResult = new FindResult();

                // The output has the same shape as in EquipmentCollect, but its single outer key
                // is "指定设备汇总".
                System.Text.StringBuilder sb = new System.Text.StringBuilder();//返回JSON格式的字符串
                sb.Append("{\"");
                sb.Append("指定设备汇总");
                sb.Append("\":[");
                for (int p = 0; p < dataset.Tables[0].Rows.Count; p++)
                {
                    sb.Append("{");

                    for (int j = 0; j < dataset.Tables[0].Columns.Count; j++)
                    {

                        // Only the two statistics columns are copied into each row object.
                        if (dataset.Tables[0].Columns[j].ColumnName != "统计内容" && dataset.Tables[0].Columns[j].ColumnName != "统计结果")
                        {
                            continue;
                        }
                        sb.Append("\"");

                        sb.Append(dataset.Tables[0].Columns[j].ColumnName);

                        sb.Append("\"" + ":" + "\"");

                        sb.Append(dataset.Tables[0].Rows[p][j].ToString());

                        sb.Append("\"" + ",");
                    }
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append("},");

                }
                // This drops the comma after the last row object.
                sb.Remove(sb.Length - 1, 1);
                sb.Append("]");
                sb.Append("}");
                string result1 = sb.ToString();

                return result1;

            }
            else return null;
        }

        /// <summary>
        /// 接口描述：针对单个图层
        /// </summary>
        /// <param name="MapServerName">访问路径</param>
        /// <param name="layerID">GeoId</param>
        /// <param name="layerFilter">图层过滤条件</param>
        /// <param name="FilterCon">过滤几何参数</param>
        /// <returns></returns>
        public string SingleDeviceCollect(string MapServerName, int layerID, string layerFilter, Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom FilterCon)
        {
            // The query itself is done by SingleDeviceCollect2Table. A null or empty table returns
            // an empty string rather than null.
            DataTable dt = this.SingleDeviceCollect2Table(MapServerName, layerID, layerFilter, FilterCon);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            // Only the first row is used, with column 0 as the key and column 1 as the value, so a
            // row ("total", "12") becomes {"total":"12"}.
            StringBuilder sb = new StringBuilder();
            sb.Append("{\"");
            sb.Append(dt.Rows[0][0].ToString());
            sb.Append("\":\"");
            sb.Append(dt.Rows[0][1].ToString());
            string wResult = sb.ToString();
            sb.Append("\"}");
            return sb.ToString();
        }
        #endregion
    }
}
