/*
 * Implements the web contract as a class with no fields, so requests share no state. Address
 * search either queries SQL Server tables directly or asks the GIS server, depending on
 * ConnectionStringManager.GDBDbType, and maps the rows to Candidate objects. The locator-line
 * lookup fetches matching rows and runs PreDealFirst, PreDealSecond and PreDealThird to add
 * missing parent rows. The recursive private GetLocline then folds the colon-separated names into
 * a tree. The conversion endpoints chain CoorTrans, WGS84Convert, BaiduConver and CoorTransUtils
 * calls and answer with JSON text through WebOperationContext.Current.CreateTextResponse.
 */
using System;
using CityServer.DataTypes;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using System.ServiceModel;
using System.ServiceModel.Channels;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using System.ServiceModel.Web;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using CityServer.GeocodeServer.supportClasses;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;

namespace CityServer.GeocodeServer
{
    /// <summary>
    /// RESTful风格服务
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Always answers the same fixed JSON, naming LOC_NAME as the single-line address field;
        /// that is the query key FindAddressCandidates binds to SingleLine. mapServerName and f are
        /// not consulted.
        /// </summary>
        public Message GeocodeInfo(string mapServerName, string f)
        {
            string strJsonOption = "{\"singleLineAddressField\":{\"name\":\"LOC_NAME\"}}";
            return WebOperationContext.Current.CreateTextResponse(strJsonOption, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Starts from an empty result with a fixed spatial reference and total 0, so every early
        /// return is still a complete reply. The backend is picked by
        /// ConnectionStringManager.GDBDbType, and any type other than "sqlserver" or "oracle"
        /// returns the empty result.
        /// </summary>
        public GeocodeResult FindAddressCandidates(string mapServerName, string f, string SingleLine, string layerName, string page_size, string page_num)
        {
            GeocodeResult geocodeResult = new GeocodeResult();
            geocodeResult.spatialReference = new SpatialReference { wkid = 4526 };
            geocodeResult.candidates = new List<Candidate>();
            
            // A blank or whitespace-only search returns no candidates without touching any
            // database.
            if (string.IsNullOrWhiteSpace(SingleLine))
            {
                return geocodeResult;
            }
            //gdb bianliang
            string connectinString = ConnectionStringManager.GDBConnectionString;
            if (ConnectionStringManager.GDBDbType == "sqlserver")
            {
                using (SqlConnection connection = new SqlConnection(connectinString))
                {
                    connection.Open();
                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        //database name variable
                        int strDatabase = connectinString.IndexOf("database");
                        // Takes the database name from the connection string, starting 9
                        // characters past "database" to skip "database=" and ending at the next
                        // semicolon. For "server=s;database=gdb;uid=u" the key sits at index 9, so
                        // the name spans 18 to 21 and is "gdb". This relies on a lowercase key
                        // that is followed by a semicolon.
                        string nowString = connectinString.Substring(strDatabase + 9,connectinString.IndexOf(";",strDatabase + 9) - (strDatabase + 9));
                        //trim none useful
                        nowString = nowString.Trim(new char[]{'\''});
                        cmd.CommandText = "select aclsid from " + nowString + ".MPDB_ACLS where Name = @layerName";
                        // A null layerName is sent as an empty string, so the lookup searches for
                        // a layer with an empty name.
                        cmd.Parameters.AddWithValue("@layerName", layerName ?? string.Empty);
                        // If no layer matches, ExecuteScalar returns null and no candidates are returned.
                        object scalar = cmd.ExecuteScalar();
                        // DBNull is checked as well, which covers a matching row whose aclsid is
                        // NULL.
                        if (scalar == null || scalar == DBNull.Value)
                        {
                            return geocodeResult;
                        }
                        int aclsid = int.Parse(scalar.ToString());
                        // The layer id picks the table pair: aclsid 12 queries MA12 joined to
                        // MANN12 on OID = AnnID, returning at most 50 rows whose LOC_NAME contains
                        // the search text anywhere. The command is reused, so @layerName stays in
                        // its parameter list alongside @locName.
                        cmd.CommandText = "select top 50 t1.LOC_NAME, t2.X as LOC_COORD_X, t2.Y as LOC_COORD_Y, t1.LOC_WIDTH, t1.LOC_HEIGHT from MA" 
                        + aclsid + " t1, MANN" + aclsid + " t2 where t1.OID = t2.AnnID and t1.LOC_NAME like '%' + @locName + '%'";
                        // The search text is bound as a parameter and joined to the wildcards
                        // inside SQL, so any % or _ it contains still acts as a LIKE wildcard.
                        cmd.Parameters.AddWithValue("@locName", SingleLine);
                        using (SqlDataReader svdr = cmd.ExecuteReader())
                        {
                            int numCount = 0;
                            while (svdr.Read())
                            {
                                Candidate indiCandidate = new Candidate();
                                indiCandidate.address = svdr["LOC_NAME"].ToString();

                                // Values pass through ToString and double.Parse, so a NULL X or Y
                                // becomes an empty string and throws a FormatException that fails
                                // the whole request.
                                indiCandidate.location = new MapPoint { x = double.Parse(svdr["LOC_COORD_X"].ToString()), y = double.Parse(svdr["LOC_COORD_Y"].ToString()) };
                                indiCandidate.score = 100.00; //匹配度，缺少
                                indiCandidate.attributes = new object();

                                // The extent is centered on the point, with LOC_WIDTH and
                                // LOC_HEIGHT as full sizes. For X 100, Y 200, width 10 and height
                                // 4 this gives xmin 95, xmax 105, ymin 198 and ymax 202.
                                indiCandidate.extent = new Extent { xmin = indiCandidate.location.x - (double.Parse(svdr["LOC_WIDTH"].ToString()) / 2), ymin = indiCandidate.location.y - (double.Parse(svdr["LOC_HEIGHT"].ToString()) / 2), xmax = indiCandidate.location.x + (double.Parse(svdr["LOC_WIDTH"].ToString()) / 2), ymax = indiCandidate.location.y + (double.Parse(svdr["LOC_HEIGHT"].ToString()) / 2) };
                                geocodeResult.candidates.Add(indiCandidate);
                                numCount += 1;
                            }
                            // total counts the rows read, so here it is at most 50.
                            geocodeResult.total = numCount;
                        }
                    }
                }
            }  
            else if (ConnectionStringManager.GDBDbType == "oracle")
            {
                // For the oracle setting, the search goes to a query client built from the named
                // map service's GIS server IP and port plus the caller's IP. The first table of
                // the returned DataSet is then mapped row by row.
                MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                //客户端
                QueryOperClient qoc = new QueryOperClient(mapInfo.GetGISServerIP(), mapInfo.GetGISServerPort(), ClientInfo.GetClientIP());

                DataSet st = qoc.GetFitNameInfo(mapInfo.mapName, SingleLine, "1");//模糊查询
                if (st.Tables.Count > 0)
                {
                    DataTable table = st.Tables[0];
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        Candidate indiCandidate = new Candidate();
                        indiCandidate.address = table.Rows[i]["LocName"].ToString();

                        // Here the point comes from the xmin and ymin columns, and xmax and ymax
                        // serve as full width and height. For xmin 100, ymin 200, xmax 10 and ymax
                        // 4 the extent runs from (95, 198) to (105, 202).
                        indiCandidate.location = new MapPoint { x = double.Parse(table.Rows[i]["xmin"].ToString()), y = double.Parse(table.Rows[i]["ymin"].ToString()) };
                        indiCandidate.score = 100.00; //匹配度，缺少
                        indiCandidate.attributes = new object();

                        indiCandidate.extent = new Extent { xmin = indiCandidate.location.x - (double.Parse(table.Rows[i]["xmax"].ToString()) / 2), ymin = indiCandidate.location.y - (double.Parse(table.Rows[i]["ymax"].ToString()) / 2), xmax = indiCandidate.location.x + (double.Parse(table.Rows[i]["xmax"].ToString()) / 2), ymax = indiCandidate.location.y + (double.Parse(table.Rows[i]["ymax"].ToString()) / 2) };

                        geocodeResult.candidates.Add(indiCandidate);
                    }
                    // If the DataSet has no tables, total stays 0 and the candidate list stays
                    // empty.
                    geocodeResult.total = table.Rows.Count;
                }
            }
            return geocodeResult;
        }

        /// <summary>
        /// Serializes the tree with Json.NET: an empty list becomes [] and a null tree becomes
        /// null.
        /// </summary>
        public Message GetLocline(string mapServerName, string keyfield)
        {
            string strJson = JsonConvert.SerializeObject(GetLoclineStr(mapServerName, keyfield));
            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");

        }
        
        /// <summary>
        /// Returns the locator-line tree for names matching keyfield. The map service is resolved
        /// by name, keyfield is URL-decoded, and the name search runs through QueryOperClient or
        /// WebGisPlusClient. The result is an empty list when the search gives no DataSet.
        /// Otherwise it is whatever the private GetLocline builds, which is null when no level-1
        /// row exists.
        /// </summary>
        public List<LoclineInfo> GetLoclineStr(string mapServerName, string keyfield)
        {
            List<LoclineInfo> loclineLst = new List<LoclineInfo>();

            MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            //解码
            keyfield = System.Web.HttpUtility.UrlDecode(keyfield);
            DataSet st = null;
            // The layer is looked up by its fixed name, and whether it is found decides which
            // client runs the name search.
            LayerDetails temps = mapInfo.GetLayerDetails("定位线");//由于服务反映过来的信息不准确，此处使用规范图层名更准确。

            if (temps != null)
            {
                //GDB
                QueryOperClient qoc = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
                st = qoc.GetFitNameInfo(mapInfo.mapName, keyfield);
            }
            else
            {
                //FDB
                WebGisPlusClient wgpc = new WebGisPlusClient(mapServerName, ClientInfo.GetClientIP());
                st = wgpc.GetFitNameInfo(mapInfo.mapName, keyfield);
            }

            // Only the first table is read. The three fill-in passes run first so that each nested
            // name has a row for every ancestor up to three segments deep, which GetLocline needs
            // in order to attach it.
            if (st != null)
            {
                DataTable table = PreDealThird(PreDealSecond(PreDealFirst(st.Tables[0])));
                loclineLst = GetLocline(table, 1, "");
                return loclineLst;
            }
            else return loclineLst;
            
        }
        /// <summary>
        /// 坐标转换
        /// </summary>
        /// <param name="B"></param>
        /// <param name="L"></param>
        /// <returns></returns>
        public Message CoordinateTrans(double B, double L)
        {
            double x, y;
            // B and L go in, and x and y come back through out parameters. The reply is hand-built
            // JSON text of the form {"x":…,"y":…}, using the default ToString of each double.
            CoorTrans.CoorTransForward(B, L, out x, out y);

            string strJson = "{\"x\":" + x.ToString() + ",\"y\":" + y.ToString() + "}";
            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }

        /// <summary>
        /// LALTOWEBmMAP
        /// </summary>
        /// <param name="B"></param>
        /// <param name="L"></param>
        /// <returns></returns>
        public Message WGS84ToGCJ02Mercator(double B, double L)
        {             
             double lon=L;
             double lat=B;
             // Longitude goes first: ToGCJ02 takes (L, B) and writes lon and lat, overwriting
             // their starting values. Lonlat2Mercator then returns [x, y].
             WGS84Convert.ToGCJ02(L,B,out lon, out lat);
             double[] result = WGS84Convert.Lonlat2Mercator(lon, lat);
             string strJson = "{\"x\":" + result[0].ToString() + ",\"y\":" + result[1].ToString() + "}";

             return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }
        /// <summary>
        /// LALTOGCJ
        /// </summary>
        /// <param name="B"></param>
        /// <param name="L"></param>
        /// <returns></returns>
        public Message WGS84ToGCJ02(double B, double L)
        {
            double lon = L;
            double lat = B;
            // Performs the same shift as WGS84ToGCJ02Mercator without the Mercator step, and the
            // reply keys are L and B rather than x and y.
            WGS84Convert.ToGCJ02(L, B, out lon, out lat);
            string strJson = "{\"L\":" + lon + ",\"B\":" + lat + "}";

            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }
        //墨卡托转经纬度
        
        public Message GCJ02MercatorToWGS84(double x,double y)
        {
            double lon=0;
            double lat = 0;
            double lon2=0;
            double lat2 = 0;
            // The order matters: the Mercator x and y are first unprojected to lon and lat, and
            // only then shifted by FromGCJ02.
            WGS84Convert.FromMercator(x, y, out lon, out lat);            
            WGS84Convert.FromGCJ02(lon, lat, out lon2, out lat2);
            string strJson = "{\"L\":" + lon2 + ",\"B\":" + lat2 + "}";
            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Mercator转经纬度
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Message BD09MercatorToGCjWGS(double x,double y)
        {
            // Mercator2BD09 returns a two-element array, and both arrays are indexed crosswise.
            // Element 1 goes into Bd2gcj first and element 0 second, and on output element 1
            // becomes L and element 0 becomes B. Keep both swaps in step if either method's
            // element order changes.
            double[] lonlat= BaiduConver.Mercator2BD09(x,y);
            double[] gcj = WGS84Convert.Bd2gcj(lonlat[1],lonlat[0]);
            string strJson = "{\"L\":" + gcj[1] + ",\"B\":" + gcj[0] + "}";
            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }
        //CoordinateTrans_App
        public Message CoordinateTrans_App(double B, double L)
        {
            double x, y;
            // Gives the same reply shape as CoordinateTrans, but the conversion is done by
            // CoorTrans.CoordinateTrans_App.
            CoorTrans.CoordinateTrans_App( B,  L, out x, out y);

            string strJson = "{\"x\":" + x.ToString() + ",\"y\":" + y.ToString() + "}";
            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }
        public Message CoordinateTransReverse_APP(double x, double y)
        {
            double B, L;
            // Runs the inverse direction through the _APP variant, and the reply keys come out as
            // B, then L.
            CoorTrans.CoorTransBackward_APP(x, y, out B, out L);

            string strJson = "{\"B\":" + B.ToString() + ",\"L\":" + L.ToString() + "}";
            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }

        public Message CoordinateTransReverse(double x, double y)
        {
            double B, L;
            // Here the request's x is the first argument, whereas both extent endpoints put their
            // y value in that position.
            CoorTrans.CoorTransBackward(x, y, out B, out L);

            string strJson = "{\"B\":" + B.ToString() + ",\"L\":" + L.ToString() + "}";
            return WebOperationContext.Current.CreateTextResponse(strJson, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 将请求的范围转换为google系的范围
        /// </summary>
        /// <param name="pipenetExtentJson"></param>
        /// <returns></returns>
        public Message ToGoogleExtent(string pipenetExtentJson)
        {
            // Each corner goes through the same three steps: CoorTransBackward to B and L, ToGCJ02
            // to lon and lat, and Lonlat2Mercator to x and y. The two corners are converted
            // independently of each other.
            Extent googleExtent = new Extent();

            // Only xmin, ymin, xmax and ymax of the parsed extent are read.
            Extent extentPipenet = Extent.fromJSON(pipenetExtentJson);

            double tempB, tempL;
            // The y value is passed as the first argument and x as the second, here and for the
            // max corner.
            CoorTrans.CoorTransBackward(extentPipenet.ymin, extentPipenet.xmin, out tempB, out tempL);
            double lon, lat;
            WGS84Convert.ToGCJ02(tempL, tempB, out lon, out lat);
            double[] xy = WGS84Convert.Lonlat2Mercator(lon, lat);
            googleExtent.xmin = xy[0];
            googleExtent.ymin = xy[1];

            CoorTrans.CoorTransBackward(extentPipenet.ymax, extentPipenet.xmax, out tempB, out tempL);
            WGS84Convert.ToGCJ02(tempL, tempB, out lon, out lat);
            xy = WGS84Convert.Lonlat2Mercator(lon, lat);
            googleExtent.xmax = xy[0];
            googleExtent.ymax = xy[1];
            
            // The reply is serialized with Json.NET rather than built as hand-written text.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(googleExtent), "application/json; charset=utf-8");
        }

        public Message ToGooglebboxExtent(string bbox)
        {
            Extent googleExtent = new Extent();

            // bbox "500,300,600,400" gives a first corner of x 500, y 300 and a second of x 600, y
            // 400. Fewer than four items throw an IndexOutOfRangeException, and items past the
            // fourth are ignored.
            string[] para = bbox.Split(',');
            string syCrdny = para[1];
            string syCrdnx = para[0];
            string xyCrdny = para[3];
            string xyCrdnx = para[2];
            

            double tempB, tempL;
            // The parsed values follow the same y-first order as in ToGoogleExtent.
            CoorTrans.CoorTransBackward(double.Parse(syCrdny), double.Parse(syCrdnx), out tempB, out tempL);
            double lon, lat;
            WGS84Convert.ToGCJ02(tempL, tempB, out lon, out lat);
            double[] xy = WGS84Convert.Lonlat2Mercator(lon, lat);
            googleExtent.xmin = xy[0];
            googleExtent.ymin = xy[1];

            CoorTrans.CoorTransBackward(double.Parse(xyCrdny), double.Parse(xyCrdnx), out tempB, out tempL);
            WGS84Convert.ToGCJ02(tempL, tempB, out lon, out lat);
            xy = WGS84Convert.Lonlat2Mercator(lon, lat);
            googleExtent.xmax = xy[0];
            googleExtent.ymax = xy[1];

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(googleExtent), "application/json; charset=utf-8");
        }

        public Message GaussProjectForward(string ellipsoidType, string middleLine, string lonlat,string callback)
        {
            // Reads the values two at a time: ss[i] is read as latitude, ++i advances to read
            // longitude, and the loop's own i++ moves on to the next pair. For "30,120,31,121" it
            // projects (30, 120) and (31, 121). The i < Length - 1 bound skips an odd trailing
            // value, and an empty string yields an empty reply.
            string[] ss = lonlat.Split(',');
            double Northing;double Easting;
            List<double> xy = new List<double>();
            for (int i = 0; i < ss.Length - 1; i++)
            {
                double lat = CoorTransUtils.degree2rad(double.Parse(ss[i + 0]));
                double lon = CoorTransUtils.degree2rad(double.Parse(ss[++i]));
                // For every pair, the ellipsoid is looked up by name and middleLine is converted
                // from degrees to radians. Results are stored easting first, then northing.
                CoorTransUtils.GaussProjectForward(Ellipsoid.GetEllipsoid(ellipsoidType), lon, lat, CoorTransUtils.degree2rad(double.Parse(middleLine)), out Northing, out Easting);
                xy.Add(Easting);
                xy.Add(Northing);
            }
            // Without a callback, the reply is the bare comma list, such as "E1,N1,E2,N2", labeled
            // as JSON.
            if (string.IsNullOrEmpty(callback))
            {
                return WebOperationContext.Current.CreateTextResponse(string.Join(",", xy.ToArray()), "application/json; charset=utf-8");
            }
            else
            {
                // The callback is checked before it is echoed into the reply, and a name that
                // fails IsCallbackName ends the request with HTTP 400.
                if (!IsCallbackName(callback))
                {
                    throw new WebFaultException(HttpStatusCode.BadRequest);
                }
                // With callback cb the reply is cb("E1,N1"), which passes the whole list as one
                // quoted string.
                return WebOperationContext.Current.CreateTextResponse(callback + "(\"" + string.Join(",", xy.ToArray()) + "\")", "application/json; charset=utf-8");
            }
        }

        public Message GaussProjectBackward(string ellipsoidType, string middleLine, string xy, string callback)
        {
            // Walks the values in pairs as GaussProjectForward does, but reads each pair as
            // northing then easting, so "3300000,500000" is one point. A trailing unpaired value
            // is skipped.
            string[] ss = xy.Split(',');
            double lat; double lon;
            List<double> lstBL = new List<double>();
            for (int i = 0; i < ss.Length - 1; i++)
            {
                double Northing = double.Parse(ss[i + 0]);
                double Easting = double.Parse(ss[++i]);
                // The arguments are reordered for the library call, with easting before northing,
                // and the results come back as lon then lat in radians.
                CoorTransUtils.GaussProjectBackward(Ellipsoid.GetEllipsoid(ellipsoidType), Easting, Northing, CoorTransUtils.degree2rad(double.Parse(middleLine)), out lon, out lat);
                // Output pairs are latitude then longitude converted back to degrees, matching the
                // input order of GaussProjectForward.
                lstBL.Add(CoorTransUtils.rad2degree(lat));
                lstBL.Add(CoorTransUtils.rad2degree(lon));
            }
            if (string.IsNullOrEmpty(callback))
            {
                return WebOperationContext.Current.CreateTextResponse(string.Join(",", lstBL.ToArray()), "application/json; charset=utf-8");
            }
            else
            {
                if (!IsCallbackName(callback))
                {
                    throw new WebFaultException(HttpStatusCode.BadRequest);
                }
                return WebOperationContext.Current.CreateTextResponse(callback + "(\"" + string.Join(",", lstBL.ToArray()) + "\")", "application/json; charset=utf-8");
            }
        }

        #region "privage method"
        /// <summary>
        /// 获得定位线的信息
        /// </summary>
        /// <param name="table"></param>
        /// <param name="level">层级</param>
        /// <param name="parentLoclineName">父层名称</param>
        /// <returns></returns>
        private List<LoclineInfo> GetLocline(DataTable table,int level, string parentLoclineName) 
        {
            // Builds the tree recursively, where level is the number of segments after the first
            // colon. Level 1 takes names with two parts, such as ":A". Level 2 takes names with
            // three parts, such as ":A:B", that start with the parent's full name plus a colon.
            // Every call scans all rows of the table.
            List<LoclineInfo> loclineLst = new List<LoclineInfo>();

            foreach (DataRow dr in table.Rows)
            { 
                string name = dr["LocName"].ToString();
                string[] ss = name.Split(':');
                
                // The colon added to the prefix keeps ":A" from claiming ":AB:C" as a child.
                if (ss.Length == level + 1 && (string.IsNullOrEmpty(parentLoclineName) || name.StartsWith(parentLoclineName + ":")))
                {
                    LoclineInfo loclineInfo = new LoclineInfo();
                    // Only the last segment is kept as the node name, while the full name is
                    // passed down as the prefix for children.
                    loclineInfo.name = ss[ss.Length - 1];
                    // Every node is built as a polygon from its xyPoints text, and placeholder
                    // rows carry an empty xyPoints.
                    loclineInfo.geometryType = "civGeometryPolygon";
                    loclineInfo.geometry = GISServerK9ClientUtils.XYPoints2Geometry(dr["xyPoints"].ToString(), loclineInfo.geometryType);
                    loclineInfo.children = GetLocline(table, level + 1, name);

                    loclineLst.Add(loclineInfo);
                }
            }
            // An empty level returns null rather than an empty list, so leaf nodes end with
            // children set to null.
            if (loclineLst.Count < 1)
            {
                return null;
            }
            else
                return loclineLst;
        }

        //预处理不同层级结构缺失问题
        //FillIn 1-3 three data rows
        private DataTable PreDealFirst(DataTable table)
        {
            // Makes sure every first segment has its own level-1 row. Each LocName must contain at
            // least one colon, because segment [1] is read unconditionally.
            List<string> strList1 = new List<string>();
            List<string> strListFirst = new List<string>();
            List<string> strListFirstAdd = new List<string>();

            foreach (DataRow dr in table.Rows)
            {
                string sss = dr["LocName"].ToString().Split(':')[1];


                // Only names with exactly two parts count as existing level-1 rows; deeper names
                // just record their first segment.
                if (dr["LocName"].ToString().Split(':').Length == 2)
                {
                    if (!strListFirst.Contains(sss))
                        strListFirst.Add(sss);
                }

                if (!strList1.Contains(sss))
                    strList1.Add(sss);
            }

            // The missing segments are those seen anywhere minus those with their own row. Rows
            // ":A:B" and ":A:C" with no ":A" row make A missing.
            for (int i = 0; i < strList1.Count; i++)
            {
                if (!strListFirst.Contains(strList1[i]))
                {
                    strListFirstAdd.Add(strList1[i]);
                }
            }

            // Rows are appended only after the foreach ends, because adding to Rows during that
            // enumeration would throw.
            for (int j = 0; j < strListFirstAdd.Count; j++)
            {
                DataRow rowplus = table.NewRow();
                rowplus["LayerID"] = "";
                rowplus["OID"] = "";
                rowplus["ElemID"] = "";
                rowplus["GeomType"] = "";
                rowplus["opFlg"] = "";
                rowplus["objID"] = "";

                // Placeholders get an empty first segment and empty strings in every other named
                // column, so the table must have all of these columns.
                rowplus["LocName"] = ":" + strListFirstAdd[j];
                rowplus["xmin"] = "";
                rowplus["ymin"] = "";
                rowplus["xmax"] = "";
                rowplus["ymax"] = "";
                rowplus["xyPoints"] = "";
                rowplus["mediaFlag"] = "";
                rowplus["AuxFlag"] = "";

                table.Rows.Add(rowplus);
            }
            return table;
        }

        private DataTable PreDealSecond(DataTable table)
        {
            // Applies the same fill-in one level deeper, keyed by segments 1 and 2. A row ":A:B:C"
            // with no ":A:B" row adds a ":A:B" placeholder, and names with two or fewer parts are
            // skipped.
            List<string> strList = new List<string>();
            List<string> strListSecond = new List<string>();

            List<string> strListSecondAdd = new List<string>();

            foreach (DataRow dr in table.Rows)
            {
                if (dr["LocName"].ToString().Split(':').Length > 2)
                {
                    string sss = dr["LocName"].ToString().Split(':')[1] + ":" + dr["LocName"].ToString().Split(':')[2];

                    if (dr["LocName"].ToString().Split(':').Length == 3)
                    {
                        if (!strListSecond.Contains(sss))
                            strListSecond.Add(sss);
                    }

                    if (!strList.Contains(sss))
                        strList.Add(sss);
                }

            }

            for (int i = 0; i < strList.Count; i++)
            {
                if (!strListSecond.Contains(strList[i]))
                {
                    strListSecondAdd.Add(strList[i]);

                }

            }

            for (int j = 0; j < strListSecondAdd.Count; j++)
            {
                DataRow rowplus = table.NewRow();
                rowplus["LayerID"] = "";
                rowplus["OID"] = "";
                rowplus["ElemID"] = "";
                rowplus["GeomType"] = "";
                rowplus["opFlg"] = "";
                rowplus["objID"] = "";

                rowplus["LocName"] = ":" + strListSecondAdd[j];
                rowplus["xmin"] = "";
                rowplus["ymin"] = "";
                rowplus["xmax"] = "";
                rowplus["ymax"] = "";
                rowplus["xyPoints"] = "";
                rowplus["mediaFlag"] = "";
                rowplus["AuxFlag"] = "";

                table.Rows.Add(rowplus);
            }

            return table;
        }

        private DataTable PreDealThird(DataTable table)
        {
            // Applies the third level of the fill-in, keyed by segments 1 to 3. A row ":A:B:C:D"
            // with no ":A:B:C" row adds ":A:B:C", and no deeper placeholders are ever made.
            List<string> strList = new List<string>();
            List<string> strListThird = new List<string>();

            List<string> strListThirdAdd = new List<string>();

            foreach (DataRow dr in table.Rows)
            {
                if (dr["LocName"].ToString().Split(':').Length > 3)
                {
                    string sss = dr["LocName"].ToString().Split(':')[1] + ":" + dr["LocName"].ToString().Split(':')[2] + ":" + dr["LocName"].ToString().Split(':')[3];

                    if (dr["LocName"].ToString().Split(':').Length == 4)
                    {
                        if (!strListThird.Contains(sss))
                            strListThird.Add(sss);
                    }

                    if (!strList.Contains(sss))
                        strList.Add(sss);
                }

            }

            for (int i = 0; i < strList.Count; i++)
            {
                if (!strListThird.Contains(strList[i]))
                {
                    strListThirdAdd.Add(strList[i]);

                }
            }

            for (int j = 0; j < strListThirdAdd.Count; j++)
            {
                DataRow rowplus = table.NewRow();
                rowplus["LayerID"] = "";
                rowplus["OID"] = "";
                rowplus["ElemID"] = "";
                rowplus["GeomType"] = "";
                rowplus["opFlg"] = "";
                rowplus["objID"] = "";

                rowplus["LocName"] = ":" + strListThirdAdd[j];
                rowplus["xmin"] = "";
                rowplus["ymin"] = "";
                rowplus["xmax"] = "";
                rowplus["ymax"] = "";
                rowplus["xyPoints"] = "";
                rowplus["mediaFlag"] = "";
                rowplus["AuxFlag"] = "";

                table.Rows.Add(rowplus);
            }

            return table;
        }

        private static bool IsCallbackName(string callback)
        {
            // Accepts one or more dot-separated identifiers made of letters, digits, _ and $, none
            // starting with a digit. "cb", "app.handle_1" and "$jq" pass, while "1cb", "a..b" and
            // "cb(1)" fail, so only such a name is written before the opening parenthesis.
            return Regex.IsMatch(callback, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$");
        }

        private int CountChar(string s, char c)
        {
            // Counts occurrences of c, so (":A:B", ':') returns 2 and an empty string returns 0.
            int result = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == c)
                {
                    result++;
                }
            }

            return result;
        }

        #endregion
    }
}
