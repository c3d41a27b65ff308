/*
 * Extends the REST service with a form-posted ID query entry, a rolling text log, process-wide
 * bitmap caches, configuration read at startup and offline-task upload, and adds standalone
 * helpers in the same namespace. MapRegionManager limits feature queries by user region:
 * GetUserMapRegion resolves a token to comma-joined region names through a cache and the database,
 * and AppendRegionLayerDef turns those names into per-layer LIKE conditions merged with any caller
 * conditions. CoorTransform converts between geographic and Gauss projected coordinates using
 * series coefficients that an Ellipsoid derives from its semi-major axis and flattening. It also
 * handles spherical Mercator and four-parameter plane transforms, and the remaining small classes
 * only hold data.
 */
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using MongoDB.Bson;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using CityServer.DataTypes;

namespace CityServer.MapServer
{
    public partial class REST : IREST
    {
        #region 以或变长为基础的要素查询(用于矢量瓦片查询，暂时不加入接口)

        /// <summary>
        /// Reads the whole POST body with the system default encoding and parses it as a
        /// URL-encoded form, so the named fields a GET query string would carry are passed to
        /// QueryIdsOnlyHasAux; a field absent from the body arrives as null.
        /// </summary>
        public Message QueryIdsOnlyHasAuxPost(string mapServerName, string layerId, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nameValue = System.Web.HttpUtility.ParseQueryString(sr.ReadToEnd());
                return QueryIdsOnlyHasAux(mapServerName, layerId
               , nameValue["f"], nameValue["text"], nameValue["geometry"], nameValue["geometryType"],
               nameValue["inSR"], nameValue["spatialRel"], nameValue["relationParam"], nameValue["where"]);
            }
        }
        #endregion
        #region 瓦片日志相关

        /// <summary>
        /// Both dictionaries are static, so every request thread in the process shares the same two
        /// maps, and ConcurrentDictionary lets threads add and read entries without extra locking.
        /// </summary>
        public class TileCache {
            public static ConcurrentDictionary<string, Bitmap> downloadTileDic = new ConcurrentDictionary<string, Bitmap>();
            public static ConcurrentDictionary<string, Bitmap> resultTileDic = new ConcurrentDictionary<string, Bitmap>();
        }
        public static class Log
        {
            /// <summary>
            /// Appends one timestamped line to log.txt in a Log folder two directory levels above
            /// the application base directory, creating the folder when needed. Every exception is
            /// swallowed, so logging never disturbs the caller and a failed write just loses the
            /// line.
            /// </summary>
            public static void Write(string content)
            {
                try
                {
                    string dir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\Log";
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    string filePath = dir + "\\log.txt";
                    if (File.Exists(filePath))
                    {
                        try
                        {
                            FileInfo fInfo = new FileInfo(filePath);
                            // Rolls the file over once it exceeds 5 × 1024 × 1024 = 5,242,880
                            // bytes: it is copied to a name carrying the current day and then
                            // deleted, so the append below starts a fresh log.txt. A failure in
                            // this step is ignored and the append still runs.
                            if (fInfo.Length > 1024 * 1024 * 5)
                            {
                                File.Copy(filePath, dir + "\\log[" + DateTime.Now.ToString("yyyy-MM-dd") + "].txt");
                                File.Delete(filePath);
                            }
                        }
                        catch{}
                    }
                    // Each line starts with a timestamp down to ten-thousandths of a second and
                    // ends with CRLF; AppendAllText recreates the file if the rollover just
                    // deleted it.
                    File.AppendAllText(filePath, "[" + DateTime.Now.ToString("yyyyMMdd-HHmmss.ffff") + "] " + content + "\r\n");
                }
                catch(Exception e)
                {
                }
            }
        }
        #endregion
        /// <summary>
        /// Instance field, so the data dictionary value is read again each time a REST instance is
        /// constructed.
        /// </summary>
        public string GisOtherServerNames = CityServer.Lawer.BizCommon.GetDataDictValue(("GisOtherServerNames"));

        /// <summary>
        /// Selects the NoDynamicAnnotation node whose parent is the node named 通用配置. It must stay
        /// declared above NoDynamicAnnotation, because static initializers in one file run in
        /// textual order and the query below reads this string.
        /// </summary>
        private static string sql = @"SELECT [NODEVALUE] from [SYSDATADICTIONARY] where [NODENAME]='NoDynamicAnnotation'
                              and PARENTID = (select nodeID FROM [SYSDATADICTIONARY]
                              where nodename = '通用配置')";
        /// <summary>
        /// Runs once, when the type is first initialized, and goes through DBTool.ToInt; later
        /// changes in the database do not reach this field.
        /// </summary>
        private static int NoDynamicAnnotation = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

        /// <summary>
        /// Resolves the named map service to its GIS server address and port, asks that server
        /// through OfflineTaskClient to upload the task under the service's map name with the
        /// caller's IP attached, and returns the result serialized by Json.NET as UTF-8 JSON.
        /// </summary>
        public Message UploadOfflineTask(string mapServerName,string taskName)
        {

            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            OfflineTaskClient offlineTaskClient = new OfflineTaskClient(msi.GetGISServerIP(), msi.GetGISServerPort(), CityServer.MapServer.supportClasses.ClientInfo.GetClientIP());
            OfflineTaskResult offlineTaskResult = offlineTaskClient.UploadOfflineTask(msi.mapName, taskName);
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(offlineTaskResult),
                                  "application/json; charset=utf-8");
        }

        private static string mapgis10MutPath = "";
        private static string mapgis10MuvtPath = "";
    }

    #region 分区实现

    public class MapRegionManager
    {
        public static readonly bool IsMapRegionEnable;

        static MapRegionManager()
        {
            // Read once in the static constructor; the feature is on only when the configured
            // value is exactly the string 1, so null or any other value leaves it off.
            IsMapRegionEnable = "1".Equals(DataBaseUtil.GetCommonDataDictValue("启动地图分区"));
        }

        /// <summary>
        /// A cache hit on user:map_region:{service}:{token} returns the stored names; a miss, or an
        /// unavailable cache, falls back to GetUserMapRegionFromDB and, when the cache is usable,
        /// stores the result for one day. An empty result is cached too, so region changes in the
        /// database show up only after the entry expires.
        /// </summary>
        public static string GetUserMapRegion(string token, string mapServiceName)
        {
            // 从缓存中取用户的地图分区
            bool useCache = CityServer.Lawer.Redis.Cache.IsCacheAvailable();
            string cacheKey = "user:map_region:" + mapServiceName + ":" + token;
            if (useCache && CityServer.Lawer.Redis.Cache.ContainsKey(cacheKey))
            {
                return Lawer.Redis.Cache.GetT<string>(cacheKey);
            }
            // 从数据取用户的地图分区
            string regionName = GetUserMapRegionFromDB(token, mapServiceName);
            // 存入缓存
            if (useCache)
            {
                Lawer.Redis.Cache.InsertT<string>(cacheKey, regionName, DateTime.Now.AddDays(1));
            }
            return regionName;
        }

        public static string GetUserMapRegionFromDB(string token, string mapServerName)
        {
            // The WHERE filter on M.mapName drops rows for which the left joins found no plan, so
            // only users linked to a plan for this map yield rows, ordered by plan creation time.
            string query = @"SELECT M.regionName 
                            FROM FLOW_USERS U
                            LEFT JOIN REGION_USER_CONTACT C ON U.用户ID = C.userID
                            LEFT JOIN MAP_REGION_PLAN M ON C.planID = M.ID
                            WHERE U.token = @token AND M.mapName = @mapName ORDER BY M.createTime";

            SqlParameter[] sqlParameterArr = new SqlParameter[]
                {
                    new SqlParameter("@token", token),
                    new SqlParameter("@mapName", mapServerName)
                };

            string errorInfo;
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(query, sqlParameterArr, out errorInfo);

            // No rows and a reported query error both give an empty string, which callers cannot
            // tell apart.
            if (dataTable.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errorInfo))
            {
                return string.Empty;
            }

            List<string> regions = new List<string>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                regions.Add(DBTool.ToString(dataRow["regionName"]));
            }
            // Names are joined with commas in query order and repeats are kept; rows A, B, A give
            // A,B,A, and the LIKE-building methods later drop the repeated condition.
            return DBTool.ToString(string.Join(",", regions));
        }

        /// <summary>
        /// Builds a layerDefs string of id:condition entries separated by semicolons, one for each
        /// layer id listed after the first colon of layers, so show:0,2 gives ids 0 and 2; a layers
        /// value without a colon makes the indexing throw. Conditions given for ids not listed in
        /// layers are dropped.
        /// </summary>
        public static string AppendRegionLayerDef(string mapServerName, string regionName, string layerDefs, string layers)
        {

            // 分组查询形成layerId和layerDef的映射关系
            Dictionary<string, List<string>> defDict;
            string[] ids = layers.Split(':')[1].Split(',');
            // Without caller conditions each listed id gets only the OR-ed region clauses: region
            // A,B gives every id the text BELONGAREA like '%!_A!_%' escape '!' or BELONGAREA like
            // '%!_B!_%' escape '!'.
            if (string.IsNullOrWhiteSpace(layerDefs))
            {
                string[] regionNameArr = regionName.Split(',');
                List<string> areaWhere = new List<string>();
                foreach (string regionSinger in regionNameArr)
                {
                    string areaWhereTemp = RegionLikeClause(regionSinger);
                    
                    if (areaWhere.Contains(areaWhereTemp))
                    {
                        continue;
                    }
                    areaWhere.Add(areaWhereTemp);
                }

                return string.Join(";", ids.Select(layerId =>
                    string.Format("{0}:{1}", layerId, string.Join(" or ", areaWhere))));
            }

            // Groups caller conditions by layer id in first-seen order, skipping exact repeats:
            // 0:X>1;0:Y<2;0:X>1;5:Z becomes 0 → [X>1, Y<2] and 5 → [Z]. Only the text between the
            // first and second colon of an entry is kept, and an entry without a colon makes the
            // indexing throw.
            string[] layerDef = layerDefs.Split(';');
            defDict = new Dictionary<string, List<string>>();
            List<string> defList = null;
            foreach (string layerObj in layerDef)
            {
                string[] oLayerDef = layerObj.Split(':');
                string id = oLayerDef[0];
                string def = oLayerDef[1];
                if (!defDict.TryGetValue(id, out defList))
                {
                    defList = new List<string>();
                    defDict.Add(id, defList);
                }
                if (!defList.Contains(def))
                {
                    defList.Add(def);
                }
            }
            return string.Join(";", ids.Select(layerId => CombineLayerQueryCondition(layerId, regionName,
                defDict.ContainsKey(layerId) ? defDict[layerId] : null)));
        }
        /// <summary>
        /// With existing conditions the result is those conditions joined by AND, then AND the
        /// bracketed region OR list, e.g. 0:X&gt;1 AND Y&lt;2 AND (… or …); with none, the OR list
        /// is returned without brackets.
        /// </summary>
        private static string CombineLayerQueryCondition(string layerId, string regionName, List<string> existedConditions)
        {
            List<string> areaWhere = new List<string>();
            foreach (string regionSinger in regionName.Split(','))
            {
                string areaWhereTemp = RegionLikeClause(regionSinger);

                if (areaWhere.Contains(areaWhereTemp))
                {
                    continue;
                }
                areaWhere.Add(areaWhereTemp);
            }

            string newCondition = string.Join(" or ", areaWhere);
            
            if (existedConditions != null && existedConditions.Count > 0)
            {
                newCondition = string.Join(" AND ", existedConditions) + " AND (" + newCondition + ")";
            }
            return string.Format("{0}:{1}", layerId, newCondition);
        }

        /// <summary>
        /// Builds a clause matching BELONGAREA values that contain the region name wrapped in
        /// underscores, with ! as escape character. ! is doubled first, because escaping _ and %
        /// first would have their added ! doubled again; single quotes are doubled for the SQL
        /// literal. Example: A_1 gives BELONGAREA like '%!_A!_1!_%' escape '!'.
        /// </summary>
        private static string RegionLikeClause(string regionSinger)
        {
            string escaped = regionSinger.Replace("!", "!!").Replace("_", "!_").Replace("%", "!%").Replace("'", "''");
            return string.Format("BELONGAREA like '%!_{0}!_%' escape '!'", escaped);
        }
    }

    #endregion 分区实现

    public class ContourInfo
    {
        public List<double> isovalues;
        public List<string> colors;
    }

    public class ArcTokenResult
    {
        public string token;
        public int expires;
    }

    #region 偏移转换函数
    /// <summary>
    /// Angles enter and leave these static methods in degrees and are turned into radians
    /// internally.
    /// </summary>
    public class CoorTransform
    {
        /// <summary>
        /// 一临时坐标作为中间坐标，公式计算的结果的X是纬度，Y是经度，由上层转置一下
        /// </summary>
        /// <param name="ellipsoid"></param>
        /// <param name="lon"></param>
        /// <param name="lat"></param>
        /// <param name="L0"></param>
        /// <param name="gaussx"></param>
        /// <param name="gaussy"></param>
        public static void GaussProjectForward(Ellipsoid ellipsoid, double lon, double lat, double L0, out double gaussx, out double gaussy)
        {
            // Bf holds the input longitude and L the input latitude, both in radians; l below is
            // the longitude difference from the central meridian L0.
            double Bf = deg2rad(lon);
            double L = deg2rad(lat);
            L0 = deg2rad(L0);

            double l, N, X, n, t, m, e, a;
            double m0 = ellipsoid.n0;
            double m2 = ellipsoid.n2;
            double m4 = ellipsoid.n4;
            double m6 = ellipsoid.n6;
            double m8 = ellipsoid.n8;
            double e1 = ellipsoid.e1;
            double e22 = ellipsoid.e2;
            double a1 = ellipsoid.a;

            // Meridian arc length from the equator to L: the series n0·B − n2/2·sin2B + n4/4·sin4B
            // − n6/6·sin6B rewritten as a polynomial in sin L and cos L, with the n8 term left
            // out.
            X = m0 * L - Math.Sin(L) * Math.Cos(L) * (m2 - m4 + m6 + (2 * m4 - 16 * m6 / 3) * Math.Sin(L) * Math.Sin(L) + 16 * m6 * Math.Pow(Math.Sin(L), 4) / 3);
            l = Bf - L0;
            n = e22 * Math.Cos(L);
            t = Math.Sin(L);
            m = Math.Cos(L);
            e = Math.Tan(L);
            // N is W = sqrt(1 − e1²·sin²L), so a = a1/N is the prime-vertical radius of curvature;
            // n is the second eccentricity times cos L, t is sin L, m is cos L and e is tan L.
            N = Math.Sqrt(1 - e1 * e1 * t * t);
            a = a1 / N;
            // Gauss–Krüger forward series: gaussx is the northing expanded to l⁶ and gaussy the
            // easting from the central meridian expanded to l⁵, both in the ellipsoid's length
            // unit.
            gaussx = X + a * t * m * l * l / 2 + a * t * m * m * m * (5 - e * e + 9 * n * n + 4 * n * n * n * n) * l * l * l * l / 24 + a * t * m * m * m * m * m * (61 - 58 * e * e + e * e * e * e) * l * l * l * l * l * l / 720;
            gaussy = a * m * l + a * m * m * m * (1 - e * e + n * n) * l * l * l / 6 + a * m * m * m * m * m * (5 - 18 * e * e + e * e * e * e + 14 * n * n - 58 * n * n * e * e) * l * l * l * l * l / 120;
            // Adds a 500,000 false easting so points west of the central meridian stay positive;
            // GaussProjectBackward subtracts the same amount.
            gaussy = gaussy + 500000;//XY版

            //交换后得到一临时坐标
            double tmptemp = gaussx;
            // Swaps the pair, so callers receive easting in gaussx and northing in gaussy;
            // GaussProjectBackward swaps back before inverting.
            gaussx = gaussy;
            gaussy = tmptemp;
        }

        /// <summary>
        /// Finds the footpoint latitude in radians whose meridian arc equals x, by fixed-point
        /// iteration on the series used for X in GaussProjectForward; the locals m0 to m6 hold the
        /// ellipsoid's n0 to n6. It starts from x/n0 and stops once two estimates differ by at most
        /// π·10⁻⁸/648 rad, that is 10⁻⁵ arcseconds, the same iteration as Ellipsoid.getBf.
        /// </summary>
        private static double getBf(Ellipsoid ellipsoid, double x)
        {
            double m0 = ellipsoid.n0;
            double m2 = ellipsoid.n2;
            double m4 = ellipsoid.n4;
            double m6 = ellipsoid.n6;
            double PI = Math.PI;
            double Bf1 = x / m0;
            double Bf2 = 0;
            double gf = 0;
            int flag = 0;
            do
            {
                flag = 0;
                gf = (0 - m2) * Math.Sin(2 * Bf1) / 2 + m4 * Math.Sin(4 * Bf1) / 4 - m6 * Math.Sin(6 * Bf1) / 6;
                Bf2 = (x - gf) / m0;
                if (Math.Abs(Bf2 - Bf1) > PI * Math.Pow(10, -8) / 648)
                {
                    flag = 1;
                    Bf1 = Bf2;
                }
            } while (flag == 1);
            return Bf2;
        }

        /// <summary>
        /// 输入为一临时坐标，计算结果为经纬度
        /// </summary>
        /// <param name="gaussx"></param>
        /// <param name="gaussy"></param>
        /// <param name="lon"></param>
        /// <param name="lat"></param>
        public static void GaussProjectBackward(Ellipsoid ellipsoid, double gaussx, double gaussy, double L0, out double lon, out double lat)
        {
            // Expects gaussx as easting and gaussy as northing, as GaussProjectForward returns
            // them; after the swap gaussx is the northing passed to getBf and gaussy the easting.
            L0 = deg2rad(L0);
            //计算前先交换得到计算需要的临时坐标
            double tmptemp = gaussx;
            gaussx = gaussy;
            gaussy = tmptemp;
            double m0 = ellipsoid.n0;
            double m2 = ellipsoid.n2;
            double m4 = ellipsoid.n4;
            double m6 = ellipsoid.n6;
            double m8 = ellipsoid.n8;
            double a1 = ellipsoid.a;
            double c = ellipsoid.b;
            double a = ellipsoid.c;
            double e1 = ellipsoid.e1;
            double e22 = ellipsoid.e2;

            // Removes the false easting added by the forward projection, leaving the signed
            // distance from the central meridian.
            gaussy -= 500000;//西安80

            double Bf = getBf(ellipsoid, gaussx);
            double H, nf, n1, N, t;
            t = Math.Tan(Bf);
            // d is W at the footpoint latitude, N the prime-vertical radius, n1 the meridian
            // radius a(1 − e²)/W³ and H the second eccentricity times cos Bf; the two series then
            // correct Bf to the latitude and give the longitude offset l, both in radians.
            double d = Math.Sqrt(1 - e1 * e1 * Math.Sin(Bf) * Math.Sin(Bf));
            N = a1 / d;
            n1 = a1 * (1 - e1 * e1) / (d * d * d);
            H = e22 * Math.Cos(Bf);
            lat = Bf - t * gaussy * gaussy / (2 * n1 * N) + t * (5 + 3 * t * t + H * H - 9 * H * H * t * t) * Math.Pow(gaussy, 4) / (24 * n1 * Math.Pow(N, 3)) - t * (61 + 90 * t * t + 45 * Math.Pow(t, 4)) * Math.Pow(gaussy, 6) / (720 * n1 * Math.Pow(N, 5));
            double l = gaussy / (N * Math.Cos(Bf)) - (1 + 2 * t * t + H * H) * Math.Pow(gaussy, 3) / (6 * Math.Pow(N, 3) * Math.Cos(Bf)) + (5 + 28 * t * t + 24 * Math.Pow(t, 4) + 6 * H * H + 8 * H * H * t * t) * Math.Pow(gaussy, 5) / (120 * Math.Pow(N, 5) * Math.Cos(Bf));
            lon = l + L0;
            lon = rad2deg(lon);
            lat = rad2deg(lat);
        }

        /// <summary>
        /// Spherical Mercator on a sphere of radius 6,378,137: x = r·λ and y = r/2·ln((1 + sin
        /// φ)/(1 − sin φ)), in metres. Longitude 180 gives x = π·6378137 ≈ 20,037,508.34 and
        /// latitude 0 gives y = 0; latitude 90 makes the divisor zero and y infinite.
        /// </summary>
        public static void lonlat2xy(double lon, double lat, out double mercatorx, out double mercatory)
        {
            double PI = Math.PI;
            double r = 6378137;

            mercatorx = 0;
            mercatory = 0;

            lon = lon * PI / 180;
            mercatorx = r * lon;

            lat = lat * PI / 180;
            double sin = Math.Sin(lat);
            mercatory = r / 2 * Math.Log((1 + sin) / (1 - sin));
        }

        /// <summary>
        /// Inverse of lonlat2xy: π·r maps to 180 degrees of longitude, and latitude is
        /// 2·atan(e^(y/r)) − π/2 converted to degrees. x = 20,037,508.34 gives longitude 180 and y
        /// = 0 gives latitude 0.
        /// </summary>
        public static void xy2lonlat(double mercatorx, double mercatory, out double lon, out double lat)
        {
            double PI = Math.PI;
            double r = 6378137;
            lon = 0;
            lat = 0;

            lon = mercatorx / (PI * r) * 180;

            lat = mercatory / (PI * r) * 180;
            lat = 180 / PI * (2 * Math.Atan(Math.Exp(lat * PI / 180)) - PI / 2);
        }

        private static double deg2rad(double deg)
        {
            return deg * Math.PI / 180;
        }

        private static double rad2deg(double rad)
        {
            return rad * 180 / Math.PI;
        }

        /// <summary>
        /// 四参数转换
        /// </summary>
        /// <see cref="http://desktop.arcgis.com/zh-cn/desktop/latest/manage-data/geodatabases/fundamentals-for-defining-transformation-parameters-in-a-geographic-coordinat.htm"/>
        /// <param name="scale">尺度参数</param>
        /// <param name="angleD">角度参数，角度制</param>
        public static void FourParamsConvert(double xoffset, double yoffset, double scale, double angleD, double x, double y, out double xout, out double yout)
        {
            // Rotates (x, y) counter-clockwise by angleD about the origin, then scales, then adds
            // the offsets, which are neither rotated nor scaled. Example: (1, 0) with angle 90,
            // scale 2 and offsets (10, 20) rotates to about (0, 1), scales to (0, 2) and ends at
            // (10, 22).
            double angleA = deg2rad(angleD);
            xout = x * Math.Cos(angleA) - y * Math.Sin(angleA);
            yout = x * Math.Sin(angleA) + y * Math.Cos(angleA);

            xout = xout * scale;
            yout = yout * scale;

            xout = xout + xoffset;
            yout = yout + yoffset;
        }
    }

    /// <summary>
    /// Defined only by semi-major axis a and flattening f; every other property is recomputed from
    /// these two on each read.
    /// </summary>
    public class Ellipsoid
    {
        public const string ELLIPSOID_CGCS2000 = "CGCS2000";
        public const string ELLIPSOID_BEIJIN54 = "BeiJin54";
        public const string ELLIPSOID_XIAN80 = "XiAn80";
        public const string ELLIPSOID_WGS84 = "WGS84";

        /// <summary>
        /// Shared static instances with public setters on a and f, so changing one of them changes
        /// it for every caller that received it from GetEllipsoid.
        /// </summary>
        public static readonly Ellipsoid CGCS2000 = new Ellipsoid(6378137.000, 0.003352810681182319);
        public static readonly Ellipsoid WGS84 = new Ellipsoid(6378137.000, 0.0033528106643315515);
        public static readonly Ellipsoid BeiJin54 = new Ellipsoid(6378245.000, 1.0 / 298.3);
        public static readonly Ellipsoid XiAn80 = new Ellipsoid(6378140.000, 0.0033528131778969143);
        public double a { get; set; }
        public double f { get; set; }
        public Ellipsoid()
        {

        }
        public Ellipsoid(double a, double f)
        {
            this.a = a;
            this.f = f;
        }
        /// <summary>
        /// 半短轴
        /// </summary>
        public double b
        {
            get { return this.a * (1 - this.f); }
        }

        /// <summary>
        /// e1 is the first eccentricity sqrt(a² − b²)/a, e2 the second eccentricity sqrt(a² −
        /// b²)/b, and c = a²/b the polar radius of curvature.
        /// </summary>
        public double e1
        {
            get { return Math.Sqrt(this.a * this.a - this.b * this.b) / a; }
        }

        public double e2
        {
            get { return Math.Sqrt(this.a * this.a - this.b * this.b) / b; }
        }

        public double c
        {
            get { return a * a / b; }
        }

        /// <summary>
        /// m0 to m8 follow the recurrence m0 = a(1 − e1²) and m(k) = (k+1)/k · e1² · m(k−2), the
        /// meridian-arc coefficients in powers of sin²B.
        /// </summary>
        public double m0
        {
            get { return a * (1 - e1 * e1); }
        }

        public double m2
        {
            get { return 3 * (e1 * e1 * m0) / 2; }
        }

        public double m4
        {
            get { return 5 * (e1 * e1 * m2) / 4; }
        }
        public double m6
        {
            get { return 7 * (e1 * e1 * m4) / 6; }
        }
        public double m8
        {
            get { return 9 * (e1 * e1 * m6) / 8; }
        }

        /// <summary>
        /// n0 to n8 regroup the m coefficients into the multipliers of B, sin2B, sin4B, sin6B and
        /// sin8B in the arc-length series used by CoorTransform and getBf.
        /// </summary>
        public double n0
        {
            get { return m0 + (m2 / 2) + (3 * m4 / 8) + (5 * m6 / 16) + (35 * m8 / 128); }
        }

        public double n2
        {
            get { return m2 / 2 + m4 / 2 + 15 * m6 / 32 + 7 * m8 / 16; }
        }

        public double n4
        {
            get { return m4 / 8 + 3 * m6 / 16 + 7 * m8 / 32; }
        }

        public double n6
        {
            get { return m6 / 32 + m8 / 16; }
        }

        public double n8
        {
            get { return m8 / 128; }
        }

        /// <summary>
        /// Footpoint-latitude iteration on this instance's own n coefficients; x is a meridian arc
        /// length and the result is in radians.
        /// </summary>
        public double getBf(double x)
        {
            double Bf1 = x / n0;
            double Bf2 = 0;
            double gf = 0;
            int flag = 0;
            do
            {
                flag = 0;
                gf = (0 - n2) * Math.Sin(2 * Bf1) / 2 + n4 * Math.Sin(4 * Bf1) / 4 - n6 * Math.Sin(6 * Bf1) / 6;
                Bf2 = (x - gf) / n0;
                if (Math.Abs(Bf2 - Bf1) > Math.PI * Math.Pow(10, -8) / 648)
                {
                    flag = 1;
                    Bf1 = Bf2;
                }
            } while (flag == 1);
            return Bf2;
        }

        /// <summary>
        /// Compares the name exactly and case-sensitively with the four constants; any other value,
        /// null included, throws.
        /// </summary>
        public static Ellipsoid GetEllipsoid(string ellipsoidtype)
        {
            if (ellipsoidtype == Ellipsoid.ELLIPSOID_CGCS2000)
            {
                return Ellipsoid.CGCS2000;
            }
            else if (ellipsoidtype == Ellipsoid.ELLIPSOID_WGS84)
            {
                return Ellipsoid.WGS84;
            }
            else if (ellipsoidtype == Ellipsoid.ELLIPSOID_BEIJIN54)
            {
                return Ellipsoid.BeiJin54;
            }
            else if (ellipsoidtype == Ellipsoid.ELLIPSOID_XIAN80)
            {
                return Ellipsoid.XiAn80;
            }
            else
            {
                throw new System.Exception("未知的椭球类型" + ellipsoidtype);
            }
        }
    }

    #endregion 偏移转换函数

    /// <summary>
    /// With default BSON mapping the field names match the stored document fields, _id taking the
    /// document's ObjectId; tile holds the raw image bytes for that level, row and col.
    /// </summary>
    public class MongoTile
    {
        public ObjectId _id;
        public Int32 level;
        public Int32 row;
        public Int32 col;
        public byte[] tile;
    }
}
