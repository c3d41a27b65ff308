/*
 * Wraps a remote GIS web service for spatial work. Each public method builds a request object and
 * XML-serializes it to the service through m_http. It then XML-deserializes the reply into a local
 * result type. Analyse either takes the first reply as final or polls once per second, then either
 * downloads the result layer as a zip through GetZipFile and GetCommonFile or records the layer
 * names in instance fields. The overlay methods depend on that order: GetSpatialOverFeaResult
 * reads those stored names, pages through the result layer and converts each geometry with
 * ConvertNewGeom.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Mapgis.WebService.BasLib;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Data.OracleClient;
using System.Data.SqlClient;
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    internal class SpaceAnalyse
    {
        /// <summary>
        /// When true, Analyse downloads the result layer as a zip. When false it only records the
        /// result names in the spacialAnalyse fields for a later query.
        /// </summary>
        public bool m_bGetfile = true;

        /// <summary>
        /// Transport for every remote call in this class, so it must be set before any method runs;
        /// GetCommonFile also writes its MapImageFile.
        /// </summary>
        public WebServerHttp m_http;

        /// <summary>
        /// Layer type sent when GetSpatialOverFeaResult queries the result layer; nothing in this
        /// class assigns it, so it stays None unless a caller sets it.
        /// </summary>
        public LayerTypeEnum lastAnalyseLayerType = LayerTypeEnum.None;

        /// <summary>
        /// Set by GetCommonFile to the zip name it assigned, and cleared by Analyse when no
        /// download is made.
        /// </summary>
        public string zipFileName;
        /// <summary>
        /// Result database and feature class names, written by Analyse when m_bGetfile is false and
        /// read back by GetSpatialOverFeaResult.
        /// </summary>
        public string spacialAnalyseRltHDFName;
        public string spacialAnalyseRltFeaName;
        /// <summary>
        /// Connection string used by both CheckSpatialAnlyComplete methods to reach the result
        /// table.
        /// </summary>
        public string m_spatialOpRltDbConn = "";
        /// <summary>
        /// Bounds the polling loop in Analyse: it makes m_spatialOpWaitTime + 1 attempts with a
        /// one-second sleep after each empty reply, so the default 1800 waits about half an hour;
        /// zero means a single attempt.
        /// </summary>
        public int m_spatialOpWaitTime = 1800;
        /// <summary>
        /// True means the reply to the first call is the final answer; false means Analyse polls
        /// GetAnalyseResult until a file name arrives.
        /// </summary>
        public bool m_spatialOpBySequence = true;
        public SpatialRltDbTypeEnum m_dbtype;

        /// <summary>
        /// Created on first use and kept for reuse; each check opens the connection if needed and
        /// closes it before returning.
        /// </summary>
        private SqlConnection conn_sql;
        private OracleConnection conn_oracle;

        /// <summary>
        /// Sends analyseObj to the service operation funName and returns the result layer names,
        /// with the database name always the fixed literal used below. In polling mode the feature
        /// class name comes from the service. In sequence mode it is fclsName exactly as the caller
        /// passed it, even an empty string.
        /// </summary>
        public OpCSpatialOperResult Analyse(object analyseObj, string funName, string fclsName)
        {
            CommonOper _op = new CommonOper();
            // A null reply means the send produced nothing, so there is nothing to poll or parse
            // and the method stops with an exception.
            string response = _op.SendObject(m_http, analyseObj, funName);
            OpCSpatialOperResult retStru = new OpCSpatialOperResult();
            if (response == null)
            {
                throw new System.ApplicationException("分析操作失败");
            }
            if (!m_spatialOpBySequence)
            {
                string fileName = "";

                for (int i = 0; i <= m_spatialOpWaitTime; i++)
                {
                    // The reply of the first call is sent back unchanged as the body of every
                    // poll, so it must be kept intact for the whole loop.
                    string responseResult = m_http.LaunchRemoteCall(response, "GetAnalyseResult");
                    // An empty string means the result is not ready yet. Any other value ends the
                    // loop, including the failure marker checked below.
                    fileName = (string)DeserializeToObj(typeof(string), responseResult);
                    if (fileName != "")
                        break;
                    // Sleeping after each empty reply spaces the polls one second apart; with a
                    // wait time of 2 there are three polls and up to three seconds of sleep.
                    System.Threading.Thread.Sleep(1000);//线程中断1秒，无法获得后面继续
                }
                if (fileName != "")
                {
                    // A returned name containing the marker "*#*" is treated as a failed analysis
                    // rather than a layer name.
                    if (fileName.IndexOf("*#*") >= 0)
                    {
                        throw new Exception("分析失败");
                    }
                    // Download path: the zip is fetched from the fixed local server name, and
                    // zipFileName is set as a side effect of GetCommonFile.
                    if (m_bGetfile)
                    {
                        OpCGetZipFile zip = new OpCGetZipFile();
                        zip.HDFName = "IMSWebGISGDB";
                        zip.FclsName = fileName;
                        zip.NetServiceName = "MapGisLocal";
                        GetZipFile(zip);
                        retStru.RltHDFName = "IMSWebGISGDB";
                        retStru.RltFeatrueName = fileName;
                    }
                    else
                    {
                        // No download here, so the zip name is cleared and the names are stored
                        // for GetSpatialOverFeaResult to query later.
                        zipFileName = "";
                        spacialAnalyseRltFeaName = fileName;
                        spacialAnalyseRltHDFName = "IMSWebGISGDB";
                    }
                    // Both branches end with the same names in the result, so callers see them
                    // whether or not a zip was fetched.
                    retStru.RltFeatrueName = fileName;
                    retStru.RltHDFName = "IMSWebGISGDB";
                }
                else
                {
                    // With a wait time of zero the single empty poll is not an error; the caller
                    // gets a result whose names were never assigned.
                    if(m_spatialOpWaitTime==0)
                        return new OpCSpatialOperResult();

                    throw new Exception("空间分析操作失败!");
                }
            }
            else
            {
                // Sequence mode: the first reply is the only reply, and the layer name is the
                // caller's fclsName.
                COperResult duplicateRlt = null;
                if (m_bGetfile)
                {
                    OpCGetZipFile zip = new OpCGetZipFile();
                    zip.HDFName = "IMSWebGISGDB";
                    zip.FclsName = fclsName;
                    zip.NetServiceName = "MapGisLocal";
                    GetZipFile(zip);
                    retStru.RltHDFName = "IMSWebGISGDB";
                    retStru.RltFeatrueName = fclsName;
                }
                else
                {
                    // Only the no-download path inspects the reply; it must parse as COperResult,
                    // and a false OperResult flag raises an exception. The download path does not
                    // look at the reply at all.
                    duplicateRlt = (COperResult)DeserializeToObj(typeof(COperResult), response);
                    if (duplicateRlt.OperResult)
                    {
                        zipFileName = "";

                        spacialAnalyseRltHDFName = "IMSWebGISGDB";
                        spacialAnalyseRltFeaName = fclsName;
                    }
                    else
                    {
                        throw new Exception("分析失败!");
                    }
                }
                // The names are assigned after either branch, so the download and record-only
                // paths return the same shape.
                retStru.RltFeatrueName = fclsName;
                retStru.RltHDFName = "IMSWebGISGDB";
            }
            return retStru;
        }

        /// <summary>
        /// Looks up the row for key in the result table and, if one exists, returns its second
        /// column as the feature class name. It then deletes that row, so each stored result can be
        /// read only once. The return value is true when any row matched. A null key is searched as
        /// an empty string, and any failure is rethrown with the original exception as the inner
        /// one.
        /// </summary>
        private bool CheckSpatialAnlyCompleteForSql(string key, out string fclsname)
        {
            try
            {
                fclsname = "";
                if (conn_sql == null)
                {
                    conn_sql = new SqlConnection(m_spatialOpRltDbConn);
                }
                if (conn_sql.State != ConnectionState.Open)
                    conn_sql.Open();

                // The key is passed as a parameter rather than concatenated into the statement
                // text.
                string sqlstmt = "select * from spatialrlttbl where imsuddi=@key";
                SqlDataAdapter da = new SqlDataAdapter(sqlstmt, conn_sql);
                da.SelectCommand.Parameters.AddWithValue("@key", key ?? "");
                DataTable dt = new DataTable();
                da.Fill(dt);
                // Column index 1 is positional, so this depends on the table's column order. A
                // database null in that column is not a C# null and yields an empty name.
                if (dt.Rows != null && dt.Rows.Count > 0 && dt.Rows[0][1] != null)
                {
                    fclsname = dt.Rows[0][1].ToString();
                    //删除
                    sqlstmt = "delete from spatialrlttbl where imsuddi=@key";
                    SqlCommand sqlcmd = new SqlCommand(sqlstmt, conn_sql);
                    sqlcmd.Parameters.AddWithValue("@key", key ?? "");
                    sqlcmd.ExecuteNonQuery();
                }
                // The connection object is kept in the field and reopened by the next call.
                conn_sql.Close();
                return dt.Rows.Count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("空间分析结果数据库操作失败", ex);
            }
        }

        /// <summary>
        /// Same lookup-and-delete as the SQL Server version, for Oracle. The name goes into
        /// fclsname, the matched row is removed, and true is returned when any row matched.
        /// </summary>
        private bool CheckSpatialAnlyCompleteForOracle(string key, out string fclsname)
        {
            try
            {
                fclsname = ""; ;
                if (conn_oracle == null)
                {
                    conn_oracle = new OracleConnection(m_spatialOpRltDbConn);
                }
                if (conn_oracle.State != ConnectionState.Open)
                    conn_oracle.Open();

                // Oracle binds use the colon prefix in the statement, while the parameter itself
                // is added under the bare name "key".
                string sqlstmt = "select * from spatialrlttbl where imsuddi=:key";
                OracleDataAdapter da = new OracleDataAdapter(sqlstmt, conn_oracle);
                da.SelectCommand.Parameters.AddWithValue("key", key ?? "");
                DataTable dt = new DataTable();
                da.Fill(dt);
                if (dt.Rows != null && dt.Rows.Count > 0 && dt.Rows[0][1] != null)
                {
                    fclsname = dt.Rows[0][1].ToString();
                    //删除
                    sqlstmt = "delete from spatialrlttbl where imsuddi=:key";
                    OracleCommand sqlcmd = new OracleCommand(sqlstmt, conn_oracle);
                    sqlcmd.Parameters.AddWithValue("key", key ?? "");
                    sqlcmd.ExecuteNonQuery();
                }
                conn_oracle.Close();
                return dt.Rows.Count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("空间分析结果数据库操作失败", ex);
            }

        }

        /// <summary>
        /// Despite its name, this computes the topological relation between two geometries rather
        /// than a difference. It chooses region-region, point-region or line-region analysis from
        /// which counts are positive and returns the service's WebTopoType as an int in Flag. The
        /// region-region test runs first, so two geometries that both hold polygons always take
        /// that path.
        /// </summary>
        public OpCUniformResult Differ(OpCSpatialDiffer analyseObj)
        {
            OpCUniformResult retStru = new OpCUniformResult();

            if (analyseObj.FeatureGeometry1.PolygonNumber > 0 && analyseObj.FeatureGeometry2.PolygonNumber > 0)
            {
                CRegionRelationAnalyse rra = new CRegionRelationAnalyse();
                GRegion reg = new GRegion();
                // Each polygon becomes one ring holding a single arc, with all of the polygon's
                // lines concatenated in order. A polygon whose lines hold 5 and 4 points becomes
                // one ring of 9 dots.
                AnyLine[] rings = new AnyLine[analyseObj.FeatureGeometry1.PolygonNumber];

                for (int i = 0; i < rings.Length; i++)
                {
                    rings[i] = new AnyLine();
                    int lnum = analyseObj.FeatureGeometry1.Polygons[i].LineNumber;
                    int arcRegnum = 0;

                    // The first pass sums the point counts so the dot array is sized exactly. Each
                    // line's PointNumber must not exceed the length of its ThePoints.
                    for (int g = 0; g < lnum; g++)
                        arcRegnum += analyseObj.FeatureGeometry1.Polygons[i].TheLines[g].PointNumber;

                    Dot_2D[] dot = new Dot_2D[arcRegnum];
                    int countN = 0;
                    for (int j = 0; j < lnum; j++)
                    {
                        for (int k = 0; k < analyseObj.FeatureGeometry1.Polygons[i].TheLines[j].PointNumber; k++)
                        {
                            OpCPoint2D op = analyseObj.FeatureGeometry1.Polygons[i].TheLines[j].ThePoints[k];

                            dot[countN] = new Dot_2D(op.X, op.Y);

                            countN++;
                        }
                    }

                    // Every ring gets exactly one arc, so line boundaries inside a polygon are not
                    // kept separate in the request.
                    rings[i].Arcs = new Arc[1];
                    rings[i].Arcs[0] = new Arc();
                    rings[i].Arcs[0].Dots = dot;
                }

                reg.Rings = rings;
                rra.Reg0 = reg;

                // A fresh region object is needed here; reusing the first one would overwrite
                // Reg0, which still refers to it.
                reg = new GRegion();
                rings = new AnyLine[analyseObj.FeatureGeometry2.PolygonNumber];

                for (int i = 0; i < rings.Length; i++)
                {
                    rings[i] = new AnyLine();
                    int lnum = analyseObj.FeatureGeometry2.Polygons[i].LineNumber;
                    int arcRegnum = 0;

                    for (int g = 0; g < lnum; g++)
                        arcRegnum += analyseObj.FeatureGeometry2.Polygons[i].TheLines[g].PointNumber;

                    Dot_2D[] dot = new Dot_2D[arcRegnum];
                    int countN = 0;
                    for (int j = 0; j < lnum; j++)
                    {
                        for (int k = 0; k < analyseObj.FeatureGeometry2.Polygons[i].TheLines[j].PointNumber; k++)
                        {
                            OpCPoint2D op = analyseObj.FeatureGeometry2.Polygons[i].TheLines[j].ThePoints[k];

                            dot[countN] = new Dot_2D(op.X, op.Y);

                            countN++;
                        }
                    }

                    rings[i].Arcs = new Arc[1];
                    rings[i].Arcs[0] = new Arc();
                    rings[i].Arcs[0].Dots = dot;
                }

                reg.Rings = rings;
                rra.Reg1 = reg;

                CommonOper _op = new CommonOper();
                string query = string.Empty;
                query = _op.SendObject(m_http, rra, "RegionRelationAnalyse");

                // The initial TOPO_ERROR is replaced by the parsed reply, which decides the
                // returned flag.
                WebTopoType relationMode = WebTopoType.TOPO_ERROR;
                relationMode = (WebTopoType)DeserializeToObj(typeof(WebTopoType), query);

                retStru.Flag = (int)relationMode;
            }
            else if ((analyseObj.FeatureGeometry1.PolygonNumber > 0 && analyseObj.FeatureGeometry2.PointNumber > 0) ||
                     (analyseObj.FeatureGeometry1.PointNumber > 0 && analyseObj.FeatureGeometry2.PolygonNumber > 0))
            {
                // For this pair the region is whichever geometry has polygons, and the other
                // geometry supplies the point.
                CPntRegRelationAnalyse rra = new CPntRegRelationAnalyse();
                OpCFeatureGeometry regFtGeo = null;
                OpCFeatureGeometry pntFtGeo = null;

                // If FeatureGeometry1 has polygons it is the region; otherwise the test above
                // guarantees FeatureGeometry2 has them.
                if (analyseObj.FeatureGeometry1.PolygonNumber > 0)
                {
                    regFtGeo = analyseObj.FeatureGeometry1;
                    pntFtGeo = analyseObj.FeatureGeometry2;
                }
                else
                {
                    regFtGeo = analyseObj.FeatureGeometry2;
                    pntFtGeo = analyseObj.FeatureGeometry1;
                }

                GRegion reg = new GRegion();
                AnyLine[] rings = new AnyLine[regFtGeo.PolygonNumber];

                for (int i = 0; i < rings.Length; i++)
                {
                    rings[i] = new AnyLine();
                    int lnum = regFtGeo.Polygons[i].LineNumber;
                    int arcRegnum = 0;

                    for (int g = 0; g < lnum; g++)
                        arcRegnum += regFtGeo.Polygons[i].TheLines[g].PointNumber;

                    Dot_2D[] dot = new Dot_2D[arcRegnum];
                    int countN = 0;
                    for (int j = 0; j < lnum; j++)
                    {
                        for (int k = 0; k < regFtGeo.Polygons[i].TheLines[j].PointNumber; k++)
                        {
                            OpCPoint2D op = regFtGeo.Polygons[i].TheLines[j].ThePoints[k];

                            dot[countN] = new Dot_2D(op.X, op.Y);

                            countN++;
                        }
                    }

                    rings[i].Arcs = new Arc[1];
                    rings[i].Arcs[0] = new Arc();
                    rings[i].Arcs[0].Dots = dot;
                }
                reg.Rings = rings;
                rra.Reg = reg;

                // Only the first point of the point geometry is used; any further points are
                // ignored.
                Dot_2D p = new Dot_2D(pntFtGeo.Points[0].X, pntFtGeo.Points[0].Y);
                rra.Pnt = new GPoint(p);

                CommonOper _op = new CommonOper();
                string query = string.Empty;
                query = _op.SendObject(m_http, rra, "PntRegRelationAnalyse");

                WebTopoType relationMode = WebTopoType.TOPO_ERROR;
                relationMode = (WebTopoType)DeserializeToObj(typeof(WebTopoType), query);

                retStru.Flag = (int)relationMode;
            }
            else if ((analyseObj.FeatureGeometry1.PolygonNumber > 0 && analyseObj.FeatureGeometry2.ArcNumber > 0) ||
                     (analyseObj.FeatureGeometry1.ArcNumber > 0 && analyseObj.FeatureGeometry2.PolygonNumber > 0))
            {
                // Same region conversion as above, paired with a polyline built from the other
                // geometry.
                CLinRegRelationAnalyse rra = new CLinRegRelationAnalyse();
                OpCFeatureGeometry regFtGeo = null;
                OpCFeatureGeometry linFtGeo = null;

                if (analyseObj.FeatureGeometry1.PolygonNumber > 0)
                {
                    regFtGeo = analyseObj.FeatureGeometry1;
                    linFtGeo = analyseObj.FeatureGeometry2;
                }
                else
                {
                    regFtGeo = analyseObj.FeatureGeometry2;
                    linFtGeo = analyseObj.FeatureGeometry1;
                }

                GRegion reg = new GRegion();
                AnyLine[] rings = new AnyLine[regFtGeo.PolygonNumber];

                for (int i = 0; i < rings.Length; i++)
                {
                    rings[i] = new AnyLine();
                    int lnum = regFtGeo.Polygons[i].LineNumber;
                    int arcRegnum = 0;

                    for (int g = 0; g < lnum; g++)
                        arcRegnum += regFtGeo.Polygons[i].TheLines[g].PointNumber;

                    Dot_2D[] dot = new Dot_2D[arcRegnum];
                    int countN = 0;
                    for (int j = 0; j < lnum; j++)
                    {
                        for (int k = 0; k < regFtGeo.Polygons[i].TheLines[j].PointNumber; k++)
                        {
                            OpCPoint2D op = regFtGeo.Polygons[i].TheLines[j].ThePoints[k];

                            dot[countN] = new Dot_2D(op.X, op.Y);

                            countN++;
                        }
                    }

                    rings[i].Arcs = new Arc[1];
                    rings[i].Arcs[0] = new Arc();
                    rings[i].Arcs[0].Dots = dot;
                }
                reg.Rings = rings;
                rra.Reg = reg;

                GLine g0 = new GLine();

                int pCount = 0;

                // Every line of every multiline is flattened into one polyline. Multilines holding
                // 3 and 2 points give a single arc of 5 dots.
                for (int i = 0; i < linFtGeo.ArcLines.Length; i++)
                {
                    for (int j = 0; j < linFtGeo.ArcLines[i].LineNumber; j++)
                    {
                        pCount += linFtGeo.ArcLines[i].TheLines[j].PointNumber;
                    }
                }

                // Sized by the counting pass above, so the fill loop below writes exactly pCount
                // dots.
                Dot_2D[] m_dot = new Dot_2D[pCount];
                int cntN = 0;

                for (int i = 0; i < linFtGeo.ArcLines.Length; i++)
                {
                    for (int j = 0; j < linFtGeo.ArcLines[i].LineNumber; j++)
                    {
                        for (int k = 0; k < linFtGeo.ArcLines[i].TheLines[j].PointNumber; k++)
                        {
                            OpCPoint2D op = linFtGeo.ArcLines[i].TheLines[j].ThePoints[k];

                            m_dot[cntN] = new Dot_2D(op.X, op.Y);

                            cntN++;
                        }
                    }
                }

                AnyLine lin = new AnyLine();
                lin.Arcs = new Arc[1];
                lin.Arcs[0] = new Arc();
                lin.Arcs[0].Dots = m_dot;
                g0.Line = lin;

                rra.Lin = g0;

                CommonOper _op = new CommonOper();
                string query = string.Empty;
                query = _op.SendObject(m_http, rra, "LinRegRelationAnalyse");

                WebTopoType relationMode = WebTopoType.TOPO_ERROR;
                relationMode = (WebTopoType)DeserializeToObj(typeof(WebTopoType), query);

                retStru.Flag = (int)relationMode;
            }
            else
            {
                // Any other combination, such as point-point, line-line or point-line, is rejected
                // with an exception.
                throw new Exception("暂不支持此类型的拓扑判断!");
            }

            if (retStru == null)
            {
                throw new System.ApplicationException("拓扑判断失败");
            }
            return retStru;
        }

        #region 压缩处理
        /// <summary>
        /// Downloads as a zip the layer named in result, using the fixed local server name and
        /// empty credentials, as a simple feature class. The transfer goes through m_http, and
        /// zipFileName receives the generated name.
        /// </summary>
        public void GetSpatialAnalysisFile(OpCSpatialOperResult result, WebServerHttp webHttp)
        {
            GetCommonFile("MapgisLocal", "", "", result.RltHDFName,
                    result.RltFeatrueName, LayerTypeEnum.SimpleFeatureClass);
        }
        #endregion

        #region 网络分析
        /// <summary>
        /// Sends a network path request and maps only the first returned path into the client
        /// result. layerSelectResults[0] holds node attributes and [1] holds edge attributes. The
        /// code expects one more node than edges: with 3 edges it copies nodes 0 to 2 inside the
        /// loop and node 3 after it.
        /// </summary>
        public OpCNetAnalysisResult NetAnalyse(CNetAnalyse net)
        {
            OpCNetAnalysisResult retStru = new OpCNetAnalysisResult();

            CPathAnalyzeResult result = null;
            CommonOper _op = new CommonOper();
            string response = string.Empty;

            try
            {
                // A send or parse failure passes the raw reply and a message to
                // ErrorDealClass.DealErrors.
                response = _op.SendObject(m_http, net, "NetAnalyse");
                result = (CPathAnalyzeResult)DeserializeToObj(typeof(CPathAnalyzeResult), response);//反序列化
            }
            catch
            {
                ErrorDealClass.DealErrors(response, "路径分析失败");
            }

            // Two attribute result slots are created up front: index 0 for nodes and index 1 for
            // edges.
            retStru.layerSelectResults = new OpCLayerSelectResult[2];
            retStru.layerSelectResults[0] = new OpCLayerSelectResult();
            retStru.layerSelectResults[1] = new OpCLayerSelectResult();

            if (result.Paths != null)
            {
                try
                {
                    // Convert.ToInt16 and ToUInt16 throw OverflowException for counts outside
                    // their ranges, for example more than 32767 edges.
                    int EdgeCount = result.Paths[0].Edges.Length;
                    int NodeCount = result.Paths[0].Nodes.Length;
                    retStru.PathNumber = Convert.ToInt16(EdgeCount);
                    retStru.Paths = new OpCLine[EdgeCount];
                    retStru.layerSelectResults[1].Count = Convert.ToUInt16(EdgeCount);
                    retStru.layerSelectResults[1].FieldNumber = result.edgeFieldNameArray.Length;
                    retStru.layerSelectResults[1].FieldNames = result.edgeFieldNameArray;
                    retStru.layerSelectResults[1].PropertyValues = new ArrayList[EdgeCount];

                    retStru.InnerNodeNumber = Convert.ToInt16(NodeCount);
                    retStru.InnerNodes = new OpCPoint2D[NodeCount];
                    CNetInputDot[] Dots = result.inputDots;
                    // Start and End come from the first and last input dots of the request echo,
                    // not from the path geometry.
                    retStru.Start = new OpCPoint2D(Dots[0].pDot.x, Dots[0].pDot.y);
                    retStru.End = new OpCPoint2D(Dots[Dots.Length - 1].pDot.x, Dots[Dots.Length - 1].pDot.y);
                    retStru.layerSelectResults[0].Count = Convert.ToUInt16(NodeCount);
                    retStru.layerSelectResults[0].FieldNames = result.nodeFieldNameArray;
                    retStru.layerSelectResults[0].FieldNumber = result.nodeFieldNameArray.Length;
                    retStru.layerSelectResults[0].PropertyValues = new ArrayList[NodeCount];
                    int i = 0;
                    CNetNode node;
                    // Each pass copies one edge's vertices and attribute values, plus the node at
                    // the same index.
                    for (; i < result.Paths[0].Edges.Length; i++)
                    {
                        retStru.Paths[i] = new OpCLine();
                        retStru.Paths[i].PointNumber = result.Paths[0].Edges[i].Dots.Length;
                        retStru.Paths[i].ThePoints = new OpCPoint2D[retStru.Paths[i].PointNumber];

                        retStru.layerSelectResults[1].PropertyValues[i] = new ArrayList();
                        retStru.layerSelectResults[1].PropertyValues[i].AddRange(result.Paths[0].Edges[i].FieldValus);

                        for (int j = 0; j < retStru.Paths[i].PointNumber; j++)
                        {
                            Dot_2D D2 = result.Paths[0].Edges[i].Dots[j];
                            retStru.Paths[i].ThePoints[j] = new OpCPoint2D(D2.x, D2.y);
                        }

                        node = result.Paths[0].Nodes[i];
                        retStru.InnerNodes[i] = new OpCPoint2D(node.Node.x, node.Node.y);
                        retStru.layerSelectResults[0].PropertyValues[i] = new ArrayList();
                        retStru.layerSelectResults[0].PropertyValues[i].AddRange(result.Paths[0].Nodes[i].FieldValus);
                    }
                    // The loop leaves i equal to the edge count, so this copies the closing node
                    // that has no matching edge.
                    node = result.Paths[0].Nodes[i];
                    retStru.InnerNodes[i] = new OpCPoint2D(node.Node.x, node.Node.y);
                    retStru.layerSelectResults[0].PropertyValues[i] = new ArrayList();
                    retStru.layerSelectResults[0].PropertyValues[i].AddRange(result.Paths[0].Nodes[i].FieldValus);
                }
                catch (Exception xp)
                {
                    // Any mapping error is rethrown as a new exception carrying only the original
                    // message.
                    throw new Exception(xp.Message);
                }
            }
            else
            {
                // A reply without paths is treated as a failed analysis.
                throw new Exception();
            }
            if (retStru == null)
            {
                throw new System.Exception("网络分析失败！");
            }
            return retStru;
        }
        #endregion

        #region 要素叠加
        /// <summary>
        /// Runs the overlay by feature IDs and discards Analyse's return value.
        /// GetSpatialOverFeaResult reads the names Analyse stored in the spacialAnalyse fields,
        /// which happens only when m_bGetfile is false.
        /// </summary>
        public OpCOverlayByIDPntSeq FeatureOverlayByID(object featureIDs, string resultFclsName)
        {
            Analyse(featureIDs, "OverlayByFID", "");

            return GetSpatialOverFeaResult();
        }

        /// <summary>
        /// Same flow as FeatureOverlayByID, using the geometry overlay operation.
        /// </summary>
        public OpCOverlayByIDPntSeq FeatureOverlayByGeo(COverlayByGeometry featureGeo)
        {
            Analyse(featureGeo, "OverlayByGeometry", "");

            return GetSpatialOverFeaResult();
        }

        /// <summary>
        /// 获取要素叠加处理后的结果
        /// </summary>
        /// <returns></returns>
        private OpCOverlayByIDPntSeq GetSpatialOverFeaResult()
        {
            //先获取词条总数
            CSelectAndGetRlt stru = new CSelectAndGetRlt();

            // The first request asks for page index 0; later pages reuse the same request object
            // with only PageCount changed.
            stru.PageCount = 0;
            stru.LayerAccessInfo = new CLayerAccessInfo();
            stru.LayerAccessInfo.GdbInfo = new CGdbInfo();
            stru.LayerAccessInfo.GdbInfo.GDBSvrName = "MapgisLocal";
            stru.LayerAccessInfo.GdbInfo.GDBName = spacialAnalyseRltHDFName;
            stru.LayerAccessInfo.GdbInfo.User = "";
            stru.LayerAccessInfo.GdbInfo.Password = "";
            stru.LayerAccessInfo.LayerInfoList = new CLayerInfo[1];
            stru.LayerAccessInfo.LayerInfoList[0] = new CLayerInfo();
            stru.LayerAccessInfo.LayerInfoList[0].LayerDataName = spacialAnalyseRltFeaName;
            stru.LayerAccessInfo.LayerInfoList[0].LayerType = lastAnalyseLayerType;
            stru.SelectParm = new CWebSelectParam();
            stru.SelectParm.SelectionType = SelectionType.EWSPSSelectAll;
            stru.SelectParm.WhereClause = "";
            // A freshly built request has no page size here, so 20 is used, and that value drives
            // all the page arithmetic below.
            if (stru.PageSize == 0)
            {
                stru.PageSize = 20;
            }

            string response = string.Empty;
            CommonOper _op = new CommonOper();
            CGetGeomSet rlt = null;
            try
            {
                // Any failure while fetching or parsing the first page is replaced by a generic
                // query exception, and the original error is not kept.
                response = _op.SendObject(m_http, stru, "SelectAndGetGeom");
                rlt = (CGetGeomSet)DeserializeToObj(typeof(CGetGeomSet), response);//反序列化
            }
            catch (Exception)
            {
                throw new Exception("单图层查询出现异常");
            }

            // Count[0] is the total number of geometries in the single queried layer and sizes the
            // output array.
            int geomCnt = rlt.Count[0];

            if (rlt.SfGeomSet == null)
            {
                throw new System.Exception("获取单图层空间信息失败!");
            }
            OpCOverlayByIDPntSeq retStru = new OpCOverlayByIDPntSeq();
            retStru.iFeatureNum = geomCnt;
            retStru.pInfo = new OpCFeatureGeometry[geomCnt];

            // The page count is the ceiling of geomCnt / pageSize. With 45 geometries and size 20
            // it is 3: page 0 fills items 0 to 19, page 1 fills 20 to 39, and the last page fills
            // 40 to 44.
            int pageSize = stru.PageSize;
            int pageCwt = 0;
            if (geomCnt % pageSize == 0)
            {
                pageCwt = geomCnt / pageSize;
            }
            else
            {
                pageCwt = geomCnt / pageSize + 1;
            }
            // The first page is copied by the length of its own reply rather than by pageSize.
            for (int i = 0; i < rlt.SfGeomSet[0].SFGeometrySet.Length; i++)
            {
                retStru.pInfo[i] = ConvertNewGeom(rlt.SfGeomSet[0].SFGeometrySet[i]);
            }

            // Pages after the first are fetched one at a time. Each reply is indexed from zero, so
            // output slot j reads item j - i * pageSize.
            for (int i = 1; i < pageCwt; i++)
            {
                stru.PageCount = i;
                response = _op.SendObject(m_http, stru, "SelectAndGetGeom");
                rlt = (CGetGeomSet)DeserializeToObj(typeof(CGetGeomSet), response);//反序列化
                //矢量化接口分页机制不成熟,此处需人工切割页数
                if (i != pageCwt - 1)//判断是否为最后一页
                {
                    // Inner pages are assumed to hold exactly pageSize items; with page 1 of size
                    // 20, slots 20 to 39 read reply items 0 to 19.
                    for (int j = i * pageSize; j < (i + 1) * pageSize; j++)
                    {
                        retStru.pInfo[j] = ConvertNewGeom(rlt.SfGeomSet[0].SFGeometrySet[j - i * pageSize]);
                    }
                }
                else
                {
                    // The last page stops at geomCnt, so a short final page is read only as far as
                    // it goes.
                    for (int k = i * pageSize; k < geomCnt; k++)
                    {
                        retStru.pInfo[k] = ConvertNewGeom(rlt.SfGeomSet[0].SFGeometrySet[k - i * pageSize]);
                    }
                }
            }
            if (retStru == null)
            {
                throw new System.ApplicationException("操作失败！");
            }
            return retStru;
        }
        #endregion

        #region 投影转换
        /// <summary>
        /// Builds a point projection request and sends it to the service operation funName. With
        /// ConverseFlag false the source is typed ARC and the destination PLANE; with it true the
        /// roles swap. Plane-side parameters come from prj, and the arc side takes only the angle
        /// unit and spheroid. The converted points are returned in order.
        /// </summary>
        public OpCPrjTranRlt ProjectTransform(OpCPrjTran prj, string funName)
        {
            CProjectDots dot = new CProjectDots();

            dot.SrcProjParam = new ProjectParam();
            dot.DesProjParm = new ProjectParam();

            // Forward direction: every plane projection parameter goes on the destination side.
            if (!prj.ConverseFlag)
            {
                dot.SrcProjParam.ProjType = EnumType.ENUM_PROJECT_TYPE_ARC;
                dot.SrcProjParam.ProjAngleUnit = prj.DAngUnit;
                dot.SrcProjParam.SphereID = (EnumSphereType)(Int32)prj.ISpheroid;

                dot.DesProjParm.ProjType = EnumType.ENUM_PROJECT_TYPE_PLANE;
                dot.DesProjParm.ProjTypeID = (EnumProjType)(Int32)prj.IProjTypeId;
                // The three latitudes are sent only for the conic projection type and are left
                // unset otherwise.
                if (dot.DesProjParm.ProjTypeID == EnumProjType.ENUM_PRJ_CONIC)
                {
                    dot.DesProjParm.ProjLat = prj.Latitude;
                    dot.DesProjParm.ProjLat1 = prj.Latitude1;
                    dot.DesProjParm.ProjLat2 = prj.Latitude2;
                }
                dot.DesProjParm.ProjLon = prj.DLon;
                dot.DesProjParm.ProjUnit = (EnumProjUnit)(Int32)prj.Unit;
                dot.DesProjParm.ProjAngleUnit = prj.DAngUnit;
                dot.DesProjParm.ProjZoneNO = prj.IZone;
                dot.DesProjParm.ProjZoneType = prj.BZoneType;
                dot.DesProjParm.ProjRate = (double)prj.ScaleDenominator;
                dot.DesProjParm.SphereID = (EnumSphereType)(Int32)prj.ISpheroid;
            }
            else
            {
                // Reverse direction: the same plane parameters move to the source side, and the
                // destination carries only the arc settings.
                dot.SrcProjParam.ProjType = EnumType.ENUM_PROJECT_TYPE_PLANE;
                dot.SrcProjParam.ProjTypeID = (EnumProjType)(Int32)prj.IProjTypeId;
                dot.SrcProjParam.ProjAngleUnit = prj.DAngUnit;
                if (dot.SrcProjParam.ProjTypeID == EnumProjType.ENUM_PRJ_CONIC)
                {
                    dot.SrcProjParam.ProjLat = prj.Latitude;
                    dot.SrcProjParam.ProjLat1 = prj.Latitude1;
                    dot.SrcProjParam.ProjLat2 = prj.Latitude2;
                }
                dot.SrcProjParam.ProjLon = prj.DLon;
                dot.SrcProjParam.ProjUnit = (EnumProjUnit)(Int32)prj.Unit;
                dot.SrcProjParam.ProjZoneNO = prj.IZone;
                dot.SrcProjParam.ProjZoneType = prj.BZoneType;
                dot.SrcProjParam.ProjRate = (double)prj.ScaleDenominator;
                dot.SrcProjParam.SphereID = (EnumSphereType)(Int32)prj.ISpheroid;
                dot.DesProjParm.ProjType = EnumType.ENUM_PROJECT_TYPE_ARC;
                dot.DesProjParm.ProjAngleUnit = prj.DAngUnit;
                dot.DesProjParm.SphereID = (EnumSphereType)(Int32)prj.ISpheroid;
            }
            // IPointNum drives the copy, so it must not exceed the length of ThePoint.
            dot.InputDots = new Dot_2D[prj.IPointNum];
            for (int i = 0; i < prj.IPointNum; i++)
            {
                dot.InputDots[i] = new Dot_2D(prj.ThePoint[i].X, prj.ThePoint[i].Y);
            }

            CommonOper _op = new CommonOper();
            CGetProjectDots rlt = null;
            string response = string.Empty;
            try
            {
                // A send or parse failure passes the raw reply and a message to
                // ErrorDealClass.DealErrors.
                response = _op.SendObject(m_http, dot, funName);
                rlt = (CGetProjectDots)DeserializeToObj(typeof(CGetProjectDots), response);//反序列化
            }
            catch
            {
                ErrorDealClass.DealErrors(response, "投影转化失败");
            }

            OpCPrjTranRlt retStru = new OpCPrjTranRlt();
            // The output count comes from the reply, not the request, and Convert.ToInt16 throws
            // OverflowException above 32767 points.
            retStru.PrjPointNum = Convert.ToInt16(rlt.DesDots.Length);
            retStru.PrjRltPoint = new OpCPoint2D[retStru.PrjPointNum];

            for (int i = 0; i < rlt.DesDots.Length; i++)
            {
                retStru.PrjRltPoint[i] = new OpCPoint2D(rlt.DesDots[i].x, rlt.DesDots[i].y);
            }

            if (retStru == null)
            {
                throw new System.ApplicationException("投影转换失败");
            }
            return retStru;
        }
        #endregion

        /// <summary>
        /// 压缩矢量化图层处理
        /// </summary>
        /// <param name="zip"></param>
        public void GetZipFile(OpCGetZipFile zip)
        {
            // Forwards every field of the request unchanged; any field the caller did not set
            // keeps its default in the request.
            GetCommonFile(zip.NetServiceName, zip.UserName, zip.Password, zip.HDFName, zip.FclsName, zip.LayerType);
        }

        /// <summary>
        /// Builds access info for a single layer, serializes it to XML and asks the service to zip
        /// the layer through LaunchRemoteCallExt. The local file name is chosen here, and
        /// zipFileName is updated from m_http afterwards.
        /// </summary>
        public void GetCommonFile(string GDBServer, string user, string pass,
            string GDBName, string LayerName, LayerTypeEnum layerType)
        {
            CLayerAccessInfo layerAccessInfo = new CLayerAccessInfo();
            layerAccessInfo.GdbInfo = new CGdbInfo();
            layerAccessInfo.GdbInfo.GDBSvrName = GDBServer;
            layerAccessInfo.GdbInfo.User = user;
            layerAccessInfo.GdbInfo.Password = pass;
            layerAccessInfo.GdbInfo.GDBName = GDBName;
            layerAccessInfo.LayerInfoList = new CLayerInfo[1];
            layerAccessInfo.LayerInfoList[0] = new CLayerInfo();
            layerAccessInfo.LayerInfoList[0].LayerDataName = LayerName;
            layerAccessInfo.LayerInfoList[0].LayerType = layerType;

            CommonOper _op = new CommonOper();
            string response = string.Empty;
            try
            {
                string strDocPart = SerilizeClassToString(layerAccessInfo);
                // Appending a new GUID gives each download its own file name, even when the same
                // layer is fetched twice.
                m_http.MapImageFile = LayerName + Guid.NewGuid().ToString() + ".zip";
                m_http.LaunchRemoteCallExt(strDocPart, "ZipAndGetRlt");
            }
            catch
            {
                ErrorDealClass.DealErrors(response, "获取压缩文件失败");
            }

            // The name is read back from m_http after the call rather than kept in a local
            // variable.
            zipFileName = m_http.MapImageFile;
        }

        #region 字符串解析
        /// <summary>
        /// 反序列化到对象
        /// </summary>
        /// <param name="tt"></param>
        /// <param name="classStr"></param>
        /// <returns></returns>
        public object DeserializeToObj(Type tt, string classStr)
        {
            object obj = null;
            // A new XmlSerializer is built for the requested type on each call. XML that does not
            // match that type makes Deserialize throw InvalidOperationException, and a null string
            // makes StringReader throw ArgumentNullException.
            XmlSerializer xmlser = new XmlSerializer(tt);
            StringReader sr = new StringReader(classStr);
            obj = xmlser.Deserialize(sr);

            return obj;
        }

        /// <summary>
        /// 序列化对象为字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string SerilizeClassToString(object obj)
        {
            // The serializer uses the runtime type of obj, so a derived object is written with its
            // own members; a null obj fails at GetType.
            XmlSerializer xmlser = new XmlSerializer(obj.GetType());

            StringWriter sw = new StringWriter();
            xmlser.Serialize(sw, obj);

            return sw.ToString();
        }
        #endregion

        /// <summary>
        /// 新旧类型转换
        /// </summary>
        /// <param name="sfGeo"></param>
        /// <returns></returns>
        public OpCFeatureGeometry ConvertNewGeom(SFeatureGeometry sfGeo)
        {
            // Copies a service feature geometry into the client type, section by section. A
            // section that is null or empty gets a count of zero and leaves its array unassigned.
            // All line geometries go into one multiline as separate lines: line geometries with 4
            // and 3 dots in their first arcs give ArcNumber 2, one multiline and lines of 4 and 3
            // points.
            OpCFeatureGeometry fg = new OpCFeatureGeometry();

            int cnt = 0;
            int i = 0;

            // Each point geometry contributes one point taken from its Dot.
            if (sfGeo.PntGeom != null && sfGeo.PntGeom.Length > 0)
            {
                cnt = sfGeo.PntGeom.Length;

                fg.PointNumber = cnt;
                fg.Points = new OpCPoint2D[cnt];

                for (i = 0; i < cnt; i++)
                {
                    fg.Points[i] = new OpCPoint2D(sfGeo.PntGeom[i].Dot.x, sfGeo.PntGeom[i].Dot.y);
                }
            }
            else
            {
                fg.PointNumber = 0;
            }

            if (sfGeo.LinGeom != null && sfGeo.LinGeom.Length > 0)
            {
                cnt = sfGeo.LinGeom.Length;
                fg.ArcNumber = cnt;
                fg.ArcLines = new OpCMultiLine[1];//现阶段webgis只能要素独立要素
                fg.ArcLines[0] = new OpCMultiLine();

                // The casts to ushort wrap values above 65535, so the line and ring counts are
                // only exact below that.
                fg.ArcLines[0].LineNumber = (ushort)cnt;
                fg.ArcLines[0].TheLines = new OpCLine[cnt];

                for (i = 0; i < cnt; i++)
                {
                    fg.ArcLines[0].TheLines[i] = new OpCLine();

                    int vtxSize = sfGeo.LinGeom[i].Line.Arcs[0].Dots.Length; //现阶段只取第一个圆弧的坐标
                    fg.ArcLines[0].TheLines[i].PointNumber = vtxSize;
                    fg.ArcLines[0].TheLines[i].ThePoints = new OpCPoint2D[vtxSize];
                    for (int j = 0; j < vtxSize; j++)
                    {
                        fg.ArcLines[0].TheLines[i].ThePoints[j] = new OpCPoint2D(sfGeo.LinGeom[i].Line.Arcs[0].Dots[j].x,
                            sfGeo.LinGeom[i].Line.Arcs[0].Dots[j].y);
                    }
                }
            }
            else
            {
                fg.ArcNumber = 0;
            }

            // Each region becomes one polygon, and each of its rings becomes one line of that
            // polygon.
            if (sfGeo.RegGeom != null && sfGeo.RegGeom.Length > 0)
            {
                cnt = sfGeo.RegGeom.Length;
                fg.PolygonNumber = cnt;
                fg.Polygons = new OpCRegion[cnt];
                for (int j1 = 0; j1 < cnt; j1++)
                {
                    fg.Polygons[j1] = new OpCRegion();
                    fg.Polygons[j1].AnnulusNum = cnt;

                    // Rings come from the region's own array, so polygons may have different ring
                    // counts.
                    int ringsCnt = sfGeo.RegGeom[j1].Rings.Length;
                    fg.Polygons[j1].LineNumber = (ushort)ringsCnt;
                    fg.Polygons[j1].TheLines = new OpCLine[ringsCnt];

                    for (i = 0; i < ringsCnt; i++)
                    {
                        fg.Polygons[j1].TheLines[i] = new OpCLine();

                        int vtxSize = sfGeo.RegGeom[j1].Rings[i].Arcs[0].Dots.Length; //现阶段只取第一个圆弧的坐标
                        fg.Polygons[j1].TheLines[i].PointNumber = vtxSize;
                        fg.Polygons[j1].TheLines[i].ThePoints = new OpCPoint2D[vtxSize];
                        for (int j = 0; j < vtxSize; j++)
                        {
                            fg.Polygons[j1].TheLines[i].ThePoints[j] = new OpCPoint2D(sfGeo.RegGeom[j1].Rings[i].Arcs[0].Dots[j].x,
                                sfGeo.RegGeom[j1].Rings[i].Arcs[0].Dots[j].y);
                        }
                    }
                }
            }
            else
            {
                fg.PolygonNumber = 0;
            }
            return fg;
        }
    }
}
