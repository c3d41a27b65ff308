/*
 * Exposes a WCF REST locator service for addresses, patrol areas, hot areas, point markers and
 * special places. Most public methods only reshape their input and delegate to underscore-prefixed
 * methods inherited from LocatorService. Reshaping means lowercasing the server name, packing
 * arguments into a request object, or decoding a URL-encoded POST body. The point-marker and
 * special-place methods instead query SQL Server directly, reading appSettings and opening a fresh
 * connection on every call. They report outcomes through result objects carrying isSuccess and a
 * message, and the class declares no fields of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Configuration;
using System.Collections.Specialized;
using System.ServiceModel.Web;
using System.Web.Script.Serialization;
using System.ServiceModel.Activation;
using System.Web.Configuration;
using System.Text.RegularExpressions;
using CitySupport;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Locator;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
namespace Peldavia.MapGISCitySvr.Locator
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF run calls on one instance at the same time, so per-request
    /// data here lives in locals. AspNetCompatibility Allowed lets the service run with or without
    /// the ASP.NET pipeline.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehaviorAttribute(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class LocatorREST:LocatorService,ILocatorREST
    {
       /// <summary>
       /// gis同城服务,openlayersmin中定位接口，外部地址数据
       /// </summary>
        #region
        public ListAddress Locator_address(string ServerName, string keyfield, string outfield, ExportEnum type)
        {

            // The server name is lowercased before delegation so that lookups ignore case. A null
            // ServerName throws NullReferenceException here, before the base method runs.
            return _Locator_address(ServerName.ToLower(), keyfield, outfield,type);  
        }
        #endregion
        /// <summary>
        /// gis同城服务,openlayersmin中定位接口，mapgis数据
        /// </summary>
        #region
        public ListCandidate Locator_mapgis(string ServerName, string keyfield, string outfield, string userid,string type, ExportEnum f,string paging)
        {
            // paging is forwarded as raw text; parsing it is left to _Locator_mapgis.
            return _Locator_mapgis(ServerName.ToLower(), keyfield, outfield, userid, type, f,paging);
        }
        #endregion
        /// <summary>
        /// gis同城服务,openlayersmin中定位接口：输出匹配记录数
        /// </summary>
      #region
        public TipCandidate Locator_tip(string ServerName, string keyfield, string locationfield, string userid, string type, ExportEnum f)
        {
        
            // locationfield takes the position that outfield has in the other locator calls.
            return _Locator_tip(ServerName.ToLower(), keyfield, locationfield, userid, type, f);
        }
      #endregion
        /// <summary>
        ///gis同城服务,openlayersmin中定位接口：查找与掩码匹配提示及完全匹配项
        /// </summary>
      #region 
      public ListAddress Locator_findtip(string ServerName, string keyfield, string outfield, string userid, ExportEnum f)
            {
               
                return _Locator_findtip(ServerName.ToLower(), keyfield, outfield, userid, f);
            }
             #endregion
      /// <summary>
      /// gis同城服务,openlayersmin中定位接口：输出全部记录
      /// </summary>
        #region
         public ListAddress Locator_tipall(string ServerName)
            {
               
                // Takes only the server name and returns every record the base method produces for
                // it.
                return _Locator_tipall(ServerName.ToLower());
            }
         #endregion
        /// <summary>
        ///存储操作记录
        /// </summary>
        ///  /// <param name="mapServerName">mapgis地址库服务名称，如：武汉，不需要输入后缀名(不区分大小写)</param>
        /// <param name="operation">操作名称（启动：START，完成：END，终止：ABORT）</param>
        /// <param name="geomtry">操作区域geometry对象的json结构，可以由同城gis平台地图中的geometry的toJson得来：（如：{"rings":[[[252525.8192945924,155122.816358046],[266209.0011497809,155122.816358046],[266209.0011497809,145521.73253244396],[252525.8192945924,145521.73253244396],[252525.8192945924,155122.816358046]]],"spatialReference":{"wkid":1000,"latestWkid":2436}}）</param>
        /// <param name="geomtrytype">操作geometry类型（面：Polygon 线：Polyline）</param>
        /// <param name="hotName">操作人（一般为中队名称：江北中队）</param>
        /// <param name="hotExt">操作说明</param>
        /// <param name="inSR">操作区域xy的投影坐标系，如：2436（湖北武汉）</param>
        /// <param name="outSR">操作区域存储到mapgis中xy的投影坐标系，如：2436（湖北武汉）</param>
        /// <param name="ftype">操作类型（闭道：222，封道：333，出行：5555,巡线：7777）</param>     
        #region
        public HotArea HotArea(string mapServerName, string operation, string geomtry, string geomtrytype, string hotName, string hotExt, int inSR, int outSR, string ftype)
        { 
             // Arguments are bundled into a HotArea with the server name lowercased; the object
             // returned is whatever _HotArea produces from it.
             HotArea hotArea = new HotArea(mapServerName.ToLower(), operation, geomtry, geomtrytype, hotName, hotExt, inSR, outSR, ftype);
             return _HotArea(hotArea);
        }
        #endregion

         /// <summary>
        ///查询所有记录
        /// </summary>
        /// <param name="mapServerName">mapgis地址库服务名称，如：武汉，不需要输入后缀名(不区分大小写)</param>
        #region
        public HotArea[] AllHotArea(string mapServerName)
        {
           
            // Lowercasing here matches HotArea, so records stored under one casing are read back
            // under the same key.
            return _AllHotArea(mapServerName.ToLower());
        }      
        #endregion
        /// <summary>
        ///gis同城服务,openlayersmin中定位接口：查找文件完全匹配项
        /// </summary>    
        #region 
        public FindCandidateByFile Locator_mapgisByFile(string ServerName, string keyfield, string outfield, string userid, string type, ExportEnum f)
        {
            // Only ServerName is lowercased while packing the request; the key, output field,
            // user, type and format pass through unchanged.
            FindCandidateInfor findCandidateInfor = new FindCandidateInfor(ServerName.ToLower(), keyfield, outfield, userid, type, f);
            return _Locator_mapgisByFile(findCandidateInfor);
        }      
        #endregion

        #region
        /// <summary>   
        /// 获取巡逻区信息文件_由同城警务平台调用该方法获取模拟数据文件
        /// </summary> 
        /// <param name="mapServerName">mapgis地址库服务名称，如：武汉，不需要输入后缀名(不区分大小写)</param>
        ///<param name="locLinKey">定位线地址匹配主键</param>
        /// <returns>
        /// "OID":"", "TYPE":"", "BJZS":""
        /// </returns>
        public ListCandidate QueryLocLin(string mapServerName, string locLinKey)
        {
            // Unlike the Locator_* methods, mapServerName is forwarded without lowercasing, so any
            // case folding is up to _QueryLocLin.
            return _QueryLocLin(mapServerName, locLinKey);
        }
        #endregion

        #region
        /// <summary>   
        /// 经巡逻、驻守地、等级保存到file文件中
        /// </summary> 
        /// <param name="mapServerName">mapgis地址库服务名称，如：武汉，不需要输入后缀名(不区分大小写)</param>
        /// <param name="locName">巡逻区名称，查询该巡逻区是否存在，存在的则返回false,不存在则向file文件中添加新的巡逻区</param>
        /// <param name="geometry">geometry形状,如：polyline:{wookid:4555,...,}</param>
        /// <returns></returns>  
        public OperResult AddLocLinOper(string mapServerName, string locName, string geometry)
        {
            // GET form of the add: locName and geometry come from the query string and reach the
            // same _AddLocLinOper as AddLocLinOperPost.
            return _AddLocLinOper(mapServerName, locName, geometry);
        }
        /// <summary>
        /// 添加巡逻区
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public OperResult AddLocLinOperPost(string mapServerName, Stream stream)
        {
            // The whole body is read as UTF-8 and split into name/value pairs by
            // Tools.FillFromString. Each value is then percent-decoded with
            // Uri.UnescapeDataString, which turns "a%20b" into "a b" but leaves "+" as a plus
            // sign.
            NameValueCollection pars = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            // A missing key yields an empty string rather than null, so _AddLocLinOper never
            // receives null for these two values.
            string locName = pars["locName"] != null ? Uri.UnescapeDataString(pars["locName"].ToString()) : "";
            string geometry = pars["geometry"] != null ? Uri.UnescapeDataString(pars["geometry"].ToString()) : "";
            return _AddLocLinOper(mapServerName, locName, geometry);
        }

        #endregion

        #region
        /// <summary>
        /// 方法：将巡逻区图层数据保存到文件方式           
        /// 输入：服务名：mapServerName  
        /// </summary>
        public OperResult PatrolAreaToLocLinOper(string mapServerName)
        {
            return _PatrolAreaToLocLinOper(mapServerName);
        }
        #endregion

        #region
        /// <summary>
        /// 点标绘操作，oper为操作类型“add”、“edit”、“delete”
        /// </summary>
        public PointTipsResult PointTipsOper(Stream stream)
        {
            // The body fields are parsed the same way as in AddLocLinOperPost. oper then chooses
            // an insert, a full update, or a soft delete on the PointTips table.
            PointTipsResult result = new PointTipsResult();
            NameValueCollection pars = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            string id = pars["ID"] != null ? Uri.UnescapeDataString(pars["ID"].ToString()) : "";
            string code = pars["code"] != null ? Uri.UnescapeDataString(pars["code"].ToString()) : "";
            string type = pars["type"] != null ? Uri.UnescapeDataString(pars["type"].ToString()) : "";
            string address = pars["address"] != null ? Uri.UnescapeDataString(pars["address"].ToString()) : "";
            string location = pars["location"] != null ? Uri.UnescapeDataString(pars["location"].ToString()) : "";
            string desc = pars["description"] != null ? Uri.UnescapeDataString(pars["description"].ToString()) : "";
            string media = pars["media"] != null ? Uri.UnescapeDataString(pars["media"].ToString()) : "";
            string reporter = pars["reporter"] != null ? Uri.UnescapeDataString(pars["reporter"].ToString()) : "";
            string oper = pars["oper"] != null ? Uri.UnescapeDataString(pars["oper"].ToString()) : "";
            // The connection string is read from appSettings on every call, so a config change
            // takes effect on the next request.
            string connStr = ConfigurationManager.AppSettings["ConnectionString"];
            string sql = "";
            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // n holds the affected-row count of the last statement run; only a
                        // positive count sets isSuccess to true.
                        int n = 0;
                        switch (oper)
                        {
                            case "add":
                                {
                                    // The INSERT and "select @@IDENTITY" run as one batch on one
                                    // connection, so ExecuteScalar returns the identity of the row
                                    // just inserted. On add, the type and code sent by the client
                                    // are ignored.
                                    sql = "insert into PointTips(ADDRESS,x,y,DESCRIPTION,MEDIA,REPORTER,TIME,EXIST) values(@address,@x,@y,@desc,@media,@reporter,getdate(),1)select @@IDENTITY";
                                    cmd.CommandText = sql;
                                    cmd.Parameters.AddWithValue("@address", address);
                                    // location is expected as "x,y". Without a comma, Split yields
                                    // one element and index 1 throws IndexOutOfRangeException,
                                    // which the catch below turns into errMsg. Both coordinates
                                    // are sent as strings for SQL Server to convert.
                                    cmd.Parameters.AddWithValue("@x", location.Split(',')[0]);
                                    cmd.Parameters.AddWithValue("@y", location.Split(',')[1]);
                                    cmd.Parameters.AddWithValue("@desc", desc);
                                    cmd.Parameters.AddWithValue("@media", media);
                                    cmd.Parameters.AddWithValue("@reporter", reporter);
                                    // @@IDENTITY comes back as a numeric value, so ToString gives
                                    // plain digits such as "42". The code built from it is written
                                    // to the row afterwards.
                                    id = cmd.ExecuteScalar().ToString();
                                    code = "TIP";
                                    // Pads the id to five digits after "TIP": id "42" has length 2
                                    // and gives "TIP00042". An id of six or more digits matches no
                                    // case, and the code stays plain "TIP".
                                    switch (id.Length)
                                    {
                                        case 1: code = code + "0000" + id; break;
                                        case 2: code = code + "000" + id; break;
                                        case 3: code = code + "00" + id; break;
                                        case 4: code = code + "0" + id; break;
                                        case 5: code = code + id; break;
                                    }
                                    sql = "update PointTips set CODE=@code where ID=@id";
                                    cmd.CommandText = sql;
                                    // The command object is reused, so the insert's parameters are
                                    // cleared and only @code and @id accompany the update.
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddWithValue("@code", code);
                                    cmd.Parameters.AddWithValue("@id", id);
                                    // For add, success rests on this second statement, the CODE
                                    // update, touching the new row.
                                    n = cmd.ExecuteNonQuery();
                                    break;
                                }
                            case "edit":
                                {
                                    // Edit rewrites every column and resets TIME. Fields missing
                                    // from the body arrive as empty strings and overwrite stored
                                    // values rather than leaving them unchanged.
                                    sql = "update PointTips set CODE=@code,TYPE=@type,ADDRESS=@address,x=@x,y=@y,DESCRIPTION=@desc,MEDIA=@media,REPORTER=@reporter,TIME=getdate() where ID=@id";
                                    cmd.CommandText = sql;
                                    cmd.Parameters.AddWithValue("@id", id);
                                    cmd.Parameters.AddWithValue("@code", code);
                                    cmd.Parameters.AddWithValue("@type", type);
                                    cmd.Parameters.AddWithValue("@address", address);
                                    cmd.Parameters.AddWithValue("@x", location.Split(',')[0]);
                                    cmd.Parameters.AddWithValue("@y", location.Split(',')[1]);
                                    cmd.Parameters.AddWithValue("@desc", desc);
                                    cmd.Parameters.AddWithValue("@media", media);
                                    cmd.Parameters.AddWithValue("@reporter", reporter);
                                    n = cmd.ExecuteNonQuery();
                                    break;
                                }
                            case "delete":
                                {
                                    // Delete is soft: EXIST is set to 0. GetPointTips only returns
                                    // EXIST=1 rows, so the row vanishes from queries but stays in
                                    // the table.
                                    sql = "update PointTips set EXIST=0 where ID=@id";
                                    cmd.CommandText = sql;
                                    cmd.Parameters.AddWithValue("@id", id);
                                    n = cmd.ExecuteNonQuery();
                                    break;
                                }
                            // An unknown or missing oper returns before any SQL runs, and the
                            // using blocks still dispose the open connection.
                            default:
                                result.isSuccess = false;
                                result.errMsg = "操作类型错误，请检查";
                                return result;
                        }
                        if (n > 0)
                        {
                            result.isSuccess = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure becomes the message, including a bad location, a connection error or
                // SQL errors; the connection is disposed by the using blocks.
                result.isSuccess = false;
                result.errMsg = e.Message;
            }
            return result;
        }
        #endregion

        #region
        /// <summary>
        /// 查询点标绘表的数据
        /// </summary>
        /// <param name="address"></param>
        /// <param name="description"></param>
        /// <param name="reporter"></param>
        /// <param name="extent"></param>
        /// <param name="showAll"></param>
        /// <returns></returns>
        public PointTipsResult GetPointTips(string address, string description, string reporter, string extent, string showAll,string stations)
        {
            // Returns non-deleted point markers inside a map extent, nearest to its centre first.
            // Unlike the write methods, parse or database failures here are not caught and
            // propagate to WCF.
            PointTipsResult result = new PointTipsResult();
            string conn = ConfigurationManager.AppSettings["ConnectionString"];
            // extent must be "xmin,ymin,xmax,ymax". Fewer than four parts throw
            // IndexOutOfRangeException, and non-numbers throw FormatException, parsed under the
            // current culture.
            string[] extents = extent.Split(',');
            // The centre is the midpoint of the extent. For "0,0,10,20" it is (5,10), and DISTANCE
            // is measured from that point.
            double[] ce = new double[] { (double.Parse(extents[0]) + double.Parse(extents[2])) / 2, (double.Parse(extents[1]) + double.Parse(extents[3])) / 2 };
            // Each non-empty filter adds a LIKE clause that matches the text anywhere in the
            // column. The value stays a parameter, so quotes or % typed by a user only take part
            // in the pattern.
            string sqlWhere = "";
            if (!string.IsNullOrEmpty(address))
            {
                sqlWhere += " and ADDRESS like '%'+@address+'%'";
            }
            if (!string.IsNullOrEmpty(description))
            {
                sqlWhere += " and DESCRIPTION like '%'+@description+'%'";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sqlWhere += " and REPORTER like '%'+@reporter+'%'";
            }
            // By default the query keeps the 100 rows nearest the centre. The bounds are strict,
            // so points exactly on the extent's edge are excluded.
            string sql = string.Format("select top 100 *,SQRT(SQUARE(x-@cx)+SQUARE(y-@cy)) as DISTANCE from PointTips where EXIST=1 and x>@xmin and y>@ymin and x<@xmax and y<@ymax {0} order by DISTANCE",
                sqlWhere);
            // Only the exact lowercase string "true" switches to the unlimited query ordered by
            // ID; DISTANCE is still computed but is not used for ordering.
            if (showAll == "true")
            {
                sql = string.Format("select *,SQRT(SQUARE(x-@cx)+SQUARE(y-@cy)) as DISTANCE from PointTips where EXIST=1 and x>@xmin and y>@ymin and x<@xmax and y<@ymax {0} order by ID",
                sqlWhere);
            }

            DataSet ds = new DataSet();
            using (SqlConnection con = new SqlConnection(conn))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@cx", ce[0]);
                cmd.Parameters.AddWithValue("@cy", ce[1]);
                cmd.Parameters.AddWithValue("@xmin", double.Parse(extents[0]));
                cmd.Parameters.AddWithValue("@ymin", double.Parse(extents[1]));
                cmd.Parameters.AddWithValue("@xmax", double.Parse(extents[2]));
                cmd.Parameters.AddWithValue("@ymax", double.Parse(extents[3]));
                // All three filter parameters are always added, even when sqlWhere does not
                // reference them; null values are sent as empty strings.
                cmd.Parameters.AddWithValue("@address", address ?? "");
                cmd.Parameters.AddWithValue("@description", description ?? "");
                cmd.Parameters.AddWithValue("@reporter", reporter ?? "");
                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                adapter.Fill(ds);
                con.Close();
            }
            if (ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    bool flag = true;
                    DataRow dr = ds.Tables[0].Rows[i];
                    if (!string.IsNullOrEmpty(stations))
                    {
                         // The station filter runs after the SQL limit of 100, so a filtered
                         // result can hold fewer rows even when more matches exist. It costs one
                         // extra query per returned row.
                         flag = StationIsExistU(dr["REPORTER"].ToString(), stations);
                    }
                    if (flag) {
                        PointTip model = new PointTip();
                        model.ID = dr["ID"].ToString();
                        model.CODE = dr["CODE"].ToString();
                        model.ADDRESS = dr["ADDRESS"].ToString();
                        model.x = dr["x"].ToString();
                        model.y = dr["y"].ToString();
                        model.MEDIA = dr["MEDIA"].ToString();
                        model.DESCRIPTION = dr["DESCRIPTION"].ToString();
                        model.REPORTER = dr["REPORTER"].ToString();
                        model.TIME = dr["TIME"].ToString();
                        result.list.Add(model);
                    }
                }
                // isSuccess is set whenever a table came back, including one with zero rows.
                result.isSuccess = true; 
            }
            return result;
        }

        /// <summary>
        /// 验证人员是否在规定中队
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="stations"></param>
        /// <returns></returns>
        public bool StationIsExistU(string userName, string stations)
        {
            // Returns true when some user whose 名称 equals userName holds a role in a group of 类型 2
            // whose 名称 is in the comma-separated stations list.
            bool flag = false;        
            // A null userName stays null, and string concatenation turns it into an empty literal,
            // so the query then looks for a user with an empty name.
            string safeUser = userName == null ? null : userName.Replace("'", "''");
            // Single quotes are doubled so a name containing an apostrophe stays inside its SQL
            // literal. A null stations throws NullReferenceException; GetPointTips only calls this
            // when stations is non-empty.
            string safeStations = stations.Replace("'", "''");
            // Commas become quote-comma-quote, so stations "A,B" yields in ('A','B'). Spaces are
            // kept, so "A, B" yields ' B', which matches no group named "B".
            string sql = "select * from FLOW_USERS t left join FLOW_USER_ROLE t1 on t.用户ID = t1.用户ID \r\n                            left join FLOW_GROUPS t2 on t1.机构ID = t2.机构ID where t2.类型 = 2 and t.名称 = '" + safeUser +"' and t2.名称 in ('"+ safeStations.Replace(",","','") + "')";
          // This query goes through Robot.DatabaseHelper.Instance rather than the
          // ConnectionString-based SqlConnection used by the other methods in this class.
          if (Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows.Count > 0)
            {flag = true; }
            return flag;
        }

        /// <summary>
        /// 校验表名或字段名
        /// </summary>
        private static bool IsSafeName(string name)
        {
            // Accepts only non-empty strings made of word characters and dots. "dbo.PointTips"
            // passes; "Point Tips" and "a;b" fail. In .NET, \w also matches Unicode letters, so
            // Chinese column names such as 录入时间 pass too.
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[\w\.]+$");
        }

        /// <summary>
        /// 更新点标绘
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public PointTipsResult PointTipsOper2(Stream stream)
        {
            // Works like PointTipsOper, but the target table comes from the tableName field and
            // defaults to PointTips when that field is absent.
            PointTipsResult result = new PointTipsResult();
            NameValueCollection pars = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            string id = pars["ID"] != null ? Uri.UnescapeDataString(pars["ID"].ToString()) : "";
            string code = pars["code"] != null ? Uri.UnescapeDataString(pars["code"].ToString()) : "";
            string type = pars["type"] != null ? Uri.UnescapeDataString(pars["type"].ToString()) : "";
            string address = pars["address"] != null ? Uri.UnescapeDataString(pars["address"].ToString()) : "";
            string location = pars["location"] != null ? Uri.UnescapeDataString(pars["location"].ToString()) : "";
            string desc = pars["description"] != null ? Uri.UnescapeDataString(pars["description"].ToString()) : "";
            string media = pars["media"] != null ? Uri.UnescapeDataString(pars["media"].ToString()) : "";
            string reporter = pars["reporter"] != null ? Uri.UnescapeDataString(pars["reporter"].ToString()) : "";
            string oper = pars["oper"] != null ? Uri.UnescapeDataString(pars["oper"].ToString()) : "";
            string tableName = pars["tableName"] != null ? Uri.UnescapeDataString(pars["tableName"].ToString()) : "PointTips";
            // Table names cannot be SQL parameters and are formatted into the statement text, so
            // the name is checked before any connection is opened.
            if (!IsSafeName(tableName))
            {
                result.isSuccess = false;
                result.errMsg = "表名错误，请检查";
                return result;
            }
            string connStr = ConfigurationManager.AppSettings["ConnectionString"];
            string sql = "";
            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        int n = 0;
                        switch (oper)
                        {
                            case "add":
                                {
                                    // Same insert-then-identity batch as PointTipsOper, with the
                                    // validated table name placed into the statement.
                                    sql = string.Format("insert into {0}(ADDRESS,x,y,DESCRIPTION,MEDIA,REPORTER,TIME,EXIST) values(@address,@x,@y,@desc,@media,@reporter,getdate(),1)select @@IDENTITY"
                                     , tableName);
                                    cmd.CommandText = sql;
                                    cmd.Parameters.AddWithValue("@address", address);
                                    cmd.Parameters.AddWithValue("@x", location.Split(',')[0]);
                                    cmd.Parameters.AddWithValue("@y", location.Split(',')[1]);
                                    cmd.Parameters.AddWithValue("@desc", desc);
                                    cmd.Parameters.AddWithValue("@media", media);
                                    cmd.Parameters.AddWithValue("@reporter", reporter);
                                    id = cmd.ExecuteScalar().ToString();
                                    code = "TIP";
                                    // Same five-digit padding as PointTipsOper: id "7" gives
                                    // "TIP00007", and ids longer than five digits leave the code
                                    // as plain "TIP".
                                    switch (id.Length)
                                    {
                                        case 1: code = code + "0000" + id; break;
                                        case 2: code = code + "000" + id; break;
                                        case 3: code = code + "00" + id; break;
                                        case 4: code = code + "0" + id; break;
                                        case 5: code = code + id; break;
                                    }
                                    // The identity just returned is used to stamp CODE on the new
                                    // row in the same table.
                                    sql = string.Format("update {0} set CODE=@code where ID=@id", tableName);
                                    cmd.CommandText = sql;
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddWithValue("@code", code);
                                    cmd.Parameters.AddWithValue("@id", id);
                                    n = cmd.ExecuteNonQuery();
                                    break;
                                }
                            case "edit":
                                {
                                    sql = string.Format("update {0} set CODE=@code,TYPE=@type,ADDRESS=@address,x=@x,y=@y,DESCRIPTION=@desc,MEDIA=@media,REPORTER=@reporter,TIME=getdate() where ID=@id"
                               , tableName);
                                    cmd.CommandText = sql;
                                    cmd.Parameters.AddWithValue("@id", id);
                                    cmd.Parameters.AddWithValue("@code", code);
                                    cmd.Parameters.AddWithValue("@type", type);
                                    cmd.Parameters.AddWithValue("@address", address);
                                    cmd.Parameters.AddWithValue("@x", location.Split(',')[0]);
                                    cmd.Parameters.AddWithValue("@y", location.Split(',')[1]);
                                    cmd.Parameters.AddWithValue("@desc", desc);
                                    cmd.Parameters.AddWithValue("@media", media);
                                    cmd.Parameters.AddWithValue("@reporter", reporter);
                                    n = cmd.ExecuteNonQuery();
                                    break;
                                }
                            case "delete":
                                {
                                    // Soft delete again: the row stays in the table with EXIST=0
                                    // and drops out of GetPointTips2 results.
                                    sql = string.Format("update {0} set EXIST=0 where ID=@id", tableName);
                                    cmd.CommandText = sql;
                                    cmd.Parameters.AddWithValue("@id", id);
                                    n = cmd.ExecuteNonQuery();
                                    break;
                                }
                            default:
                                result.isSuccess = false;
                                result.errMsg = "操作类型错误，请检查";
                                return result;
                        }
                        if (n > 0)
                        {
                            result.isSuccess = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result.isSuccess = false;
                result.errMsg = e.Message;
            }
            return result;
        }
        /// <summary>
        /// 带参数的查询点标绘接口
        /// </summary>
        /// <param name="address"></param>
        /// <param name="description"></param>
        /// <param name="reporter"></param>
        /// <param name="extent"></param>
        /// <param name="showAll"></param>
        /// <returns></returns>
        public PointTipsResult GetPointTips2(string address, string description, string reporter, string extent, string showAll,string tableName)
        {
            // Works like GetPointTips but reads from a chosen table, defaulting to PointTips, and
            // has no station filter.
            PointTipsResult result = new PointTipsResult();
            string tableStr = string.IsNullOrEmpty(tableName) ? "PointTips" : tableName;
            // A rejected table name returns an empty result with no message and isSuccess never
            // set to true.
            if (!IsSafeName(tableStr))
            {
                return result;
            }
            string conn = ConfigurationManager.AppSettings["ConnectionString"];
            string[] extents = extent.Split(',');
            double[] ce = new double[] { (double.Parse(extents[0]) + double.Parse(extents[2])) / 2, (double.Parse(extents[1]) + double.Parse(extents[3])) / 2 };
            string sqlWhere = "";
            if (!string.IsNullOrEmpty(address))
            {
                sqlWhere += " and ADDRESS like '%'+@address+'%'";
            }
            if (!string.IsNullOrEmpty(description))
            {
                sqlWhere += " and DESCRIPTION like '%'+@description+'%'";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sqlWhere += " and REPORTER like '%'+@reporter+'%'";
            }

            // {0} receives the optional LIKE filters and {1} the validated table name. The top-100
            // nearest-first and the showAll ordering behave as in GetPointTips.
            string sql = string.Format("select top 100 *,SQRT(SQUARE(x-@cx)+SQUARE(y-@cy)) as DISTANCE from {1} where EXIST=1 and x>@xmin and y>@ymin and x<@xmax and y<@ymax {0} order by DISTANCE",
                sqlWhere, tableStr);
            if (showAll == "true")
            {
                sql = string.Format("select *,SQRT(SQUARE(x-@cx)+SQUARE(y-@cy)) as DISTANCE from {1} where EXIST=1 and x>@xmin and y>@ymin and x<@xmax and y<@ymax {0} order by ID",
                sqlWhere, tableStr);
            }

            DataSet ds = new DataSet();
            using (SqlConnection con = new SqlConnection(conn))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@cx", ce[0]);
                cmd.Parameters.AddWithValue("@cy", ce[1]);
                cmd.Parameters.AddWithValue("@xmin", double.Parse(extents[0]));
                cmd.Parameters.AddWithValue("@ymin", double.Parse(extents[1]));
                cmd.Parameters.AddWithValue("@xmax", double.Parse(extents[2]));
                cmd.Parameters.AddWithValue("@ymax", double.Parse(extents[3]));
                cmd.Parameters.AddWithValue("@address", address ?? "");
                cmd.Parameters.AddWithValue("@description", description ?? "");
                cmd.Parameters.AddWithValue("@reporter", reporter ?? "");
                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                adapter.Fill(ds);
                con.Close();
            }
            if (ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];                    
                    PointTip model = new PointTip();
                    model.ID = dr["ID"].ToString();
                    model.CODE = dr["CODE"].ToString();
                    model.ADDRESS = dr["ADDRESS"].ToString();
                    model.x = dr["x"].ToString();
                    model.y = dr["y"].ToString();
                    model.MEDIA = dr["MEDIA"].ToString();
                    model.DESCRIPTION = dr["DESCRIPTION"].ToString();
                    model.REPORTER = dr["REPORTER"].ToString();
                    model.TIME = dr["TIME"].ToString();
                    result.list.Add(model);
                }
                // As in GetPointTips, success is reported even when the extent holds no rows.
                result.isSuccess = true;
            }
            return result;
          }
          #endregion

        #region
        /// <summary>
        /// 方法：删除巡逻区          
        /// 输入：服务名，mapServerName  
        ///       OIDList为空字符（OIDList都为空，则表示删除操作的范围设置为当前地图窗口范围）
        /// </summary>
        public OperResult DelLocLinOper(string mapServerName, string OIDList)
        {
            return _DelLocLinOper(mapServerName, OIDList); 
        }
        #endregion

        #region
        /// <summary>
        /// 方法：更换驻守地和巡逻区          
        /// 输入：服务名，mapServerName  
        ///       OID
        /// </summary>
        public OperResult EditLocLinAttOper(string mapServerName, string OID, string level, string firstLoc, string secondLoc, string thirdLoc, string fourthLoc)
        {
            // The four location arguments and level are forwarded unchanged; how they are stored
            // is decided by _EditLocLinAttOper.
            return _EditLocLinAttOper(mapServerName, OID, level, firstLoc, secondLoc, thirdLoc, fourthLoc);
        }
        #endregion

        #region
        /// <summary>
        /// 方法：修改巡逻区外形        
        /// 输入：服务名，mapServerName  
        ///       OID，geometry
        /// </summary>
        public OperResult EditLocLinGeoOper(string mapServerName, string OID, string geometry)
        {
            return _EditLocLinGeoOper(mapServerName, OID, geometry);
        }
        /// <summary>
        /// 批量修改巡逻区的外形
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public OperResult EditLocLinGeoOperPost(string mapServerName, Stream stream)
        {
            // Reads one OID and one geometry from the URL-encoded body, so geometry text too long
            // for a query string can still be sent.
            NameValueCollection pars = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            string OID = pars["OID"] != null ? Uri.UnescapeDataString(pars["OID"].ToString()) : "";
            string geometry = pars["geometry"] != null ? Uri.UnescapeDataString(pars["geometry"].ToString()) : "";
            return _EditLocLinGeoOper(mapServerName, OID, geometry);
        }
        #endregion
  
        #region
        /// <summary>
        /// 方法：移动巡逻区        
        /// 输入：服务名，mapServerName  
        ///       OIDList，dx，dy
        /// </summary>
        public OperResult MoveLocLinOper(string mapServerName, string OIDList,double dx,double dy)
        {
            // dx and dy are offsets forwarded as doubles together with the OID list, with no
            // conversion here.
            return _MoveLocLinOper(mapServerName, OIDList, dx, dy);
        }
        #endregion

        #region
        /// <summary>   
        /// 方法：获取模拟定位地址信息_由同城警务GIS调用该方法获取模拟数据文件
        /// </summary>
        /// <param name="mapServerName">mapgis地址库服务名称，如：武汉，不需要输入后缀名(不区分大小写)</param>
        /// <param name="keyfield">地址文本</param>
        /// <returns>点、TipCandidate.类型</returns>
        public ListCandidate Locator_LordaZo(string mapServerName, string keyfield, string paging)
        {
            // mapServerName is forwarded without lowercasing, and paging is passed on as text.
            return _Locator_LordaZo(mapServerName, keyfield, paging);
        }
        #endregion
        #region
        /// <summary>
        /// 谷歌地名搜索
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="location"></param>
        /// <param name="name"></param>
        /// <param name="radius"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public GoogleLocResult Locator_Google(string mapServerName, string location, string name, double radius, string method)
        {
            return _Locator_Google(mapServerName, location, name, radius, method);
        }
        #endregion
        #region
        /// <summary>
        /// 百度地名搜索(V2.0)
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="keyWord"></param>
        /// <param name="region"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        public BaiduPlaceLocResult Locator_BaiduV2(string mapServerName, string keyWord, string region, int pageSize, int pageNum,string v)
        {
            return _Locator_BaiduV2(keyWord, region, pageSize, pageNum); 
        }
        #endregion

        #region
        /// <summary>
        /// mapgis及百度地图街道地址匹配的两街道匹配服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="firstRoadName"></param>
        /// <param name="secondRoadName"></param>
        /// <returns></returns>
        public RoadCrossPos GetRoadCrossPos(string mapServerName, string firstRoadName, string secondRoadName)
        {
            return _GetRoadCrossPos(mapServerName, firstRoadName, secondRoadName);
        }
        #endregion

        #region//重点部位Begin
        /// <summary>
        /// 查询重点场所表字段
        /// </summary>
        /// <returns></returns>
        public SpecialPlaceResult QuerySpecialPlaceTableInfo(string mapServerName)
        {
            // Returns the column names of the SpecialPlace table as one comma-separated string.
            SpecialPlaceResult ret = new SpecialPlaceResult();
            string connStr = ConfigurationManager.AppSettings["ConnectionString"];
            DbConnection connection;
            DbCommand command;
            // DataServerType is compared case-insensitively. A missing setting makes ToUpper throw
            // before the try block, so the exception reaches WCF.
            string serverType = ConfigurationManager.AppSettings["DataServerType"].ToUpper();
            if (serverType == "SQLSERVER")
            {
                // FOR XML PATH('') concatenates ",name" for each column into one string. STUFF
                // then removes the first character, so columns A, B, C give "A,B,C". max(id) picks
                // a single table when several user tables share the name.
                string sql = @"select STUFF((SELECT ','+name FROM syscolumns WHERE id=(select max(id) from sysobjects where xtype='u' and name='SpecialPlace') FOR XML PATH('')), 1, 1, '')";
                connection = new SqlConnection(connStr);
                command = new System.Data.SqlClient.SqlCommand(sql, connection as SqlConnection);

            }
            else
            {
                ret.msg = "错误的数据库类型，请检查服务器web.config配置是否正确";
                return ret;

            }
            try
            {
                connection.Open();
                // If no SpecialPlace table exists, the subquery yields NULL, ExecuteScalar returns
                // DBNull, and fields becomes an empty string with isSuccess still set to true.
                ret.fields = command.ExecuteScalar().ToString();
                connection.Close();

                ret.isSuccess = true;


            }
            catch (Exception e)
            {
                ret.msg = e.Message;
            }
            return ret;
        }
        /// <summary>
        /// 操作重点场所表
        /// </summary>
        /// <returns></returns>
        public SpecialPlaceResult SpecialPlaceOper(string mapServerName, string fields,string values,string operType)
        {
            // operType picks add, modify or delete. Column names are checked with IsSafeName
            // because they go into the SQL text, while every value goes in as a parameter.
            SpecialPlaceResult ret = new SpecialPlaceResult();
            string connStr = ConfigurationManager.AppSettings["ConnectionString"];
            string serverType = ConfigurationManager.AppSettings["DataServerType"];
            string sql = "";
            List<SqlParameter> parameters = new List<SqlParameter>();
            switch (operType)
            {
                case "add":
                    //执行添加操作
                    foreach (string field in (fields ?? "").Split(','))
                    {
                        if (!IsSafeName(field.Trim())) { ret.msg = "错误的字段名，请重试"; return ret; }
                    }
                    //将values变为参数的形式
                    string[] _values = values.Split(':');
                    for (int k = 0; k < _values.Length; k++)
                    {
                        // Each value becomes parameter @v{k}, and its slot is replaced by the
                        // placeholder name, so string.Join emits "@v0,@v1".
                        parameters.Add(new SqlParameter("@v" + k, _values[k]));
                        _values[k] = "@v" + k;
                    }
                    // For fields "名称,地址" and values "a:b", this builds insert into
                    // SpecialPlace(名称,地址,录入时间) values(@v0,@v1,'…'). The time literal is the
                    // server's local time as yyyy-MM-dd HH:mm:ss, and a count mismatch surfaces as
                    // a SQL error from the try below.
                    sql = string.Format("insert into SpecialPlace({0},录入时间) values({1},'{2}')", fields, string.Join(",", _values), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    break;
                case "modify":
                    //根据fields，values组织sql语句
                    string[] _fields = fields.Split(':');//字段名字
                    string[] _values0 = values.Split(':');//字段值
                    foreach (string field in _fields)
                    {
                        if (!IsSafeName(field)) { ret.msg = "错误的字段名，请重试"; return ret; }
                    }
                    // For fields "ID:名称" and values "7:x", this gives update SpecialPlace set
                    // 名称=@v1 where ID=@w. With only one field, the SET list is empty and the
                    // statement fails in SQL.
                    string whereStr = _fields[0] + "=@w";
                    parameters.Add(new SqlParameter("@w", _values0[0]));
                    string updateStr = "";
                    for (int i = 1; i < _fields.Length; i++)
                    {
                        // A comma precedes every assignment after the first, so the list has no
                        // leading or trailing separator.
                        if (i != 1) { updateStr += ","; }
                        updateStr += _fields[i] + "=@v" + i;
                        // Fewer values than fields make _values0[i] throw IndexOutOfRangeException
                        // before the try block.
                        parameters.Add(new SqlParameter("@v" + i, _values0[i]));
                    }
                    sql = string.Format("update SpecialPlace set {0} where {1}", updateStr, whereStr);
                    break;
                case "delete":
                    // In delete, fields is one column name and values the value to match.
                    if (!IsSafeName(fields)) { ret.msg = "错误的字段名，请重试"; return ret; }
                    string _where = fields + "=@w";
                    // A null value is sent as DBNull. "=NULL" matches no row in SQL, so nothing is
                    // deleted and isSuccess stays unset.
                    parameters.Add(new SqlParameter("@w", (object)values ?? DBNull.Value));
                    sql = string.Format("delete from SpecialPlace where {0}", _where);
                    break;
                default:
                    ret.msg = "错误的操作类型，请重试";
                    return ret;
            }

            DbConnection connection;
            DbCommand command;
            // The server type is checked only after the SQL is built, so a malformed request is
            // reported as such even when DataServerType is wrong.
            string serverType0 = serverType.ToUpper();
            if (serverType0 == "SQLSERVER")
            {

                connection = new SqlConnection(connStr);
                command = new System.Data.SqlClient.SqlCommand(sql, connection as SqlConnection);
                command.Parameters.AddRange(parameters.ToArray());
            }
            else
            {
                ret.msg = "错误的数据库类型，请检查服务器web.config配置是否正确";
                return ret;

            }
            try
            {
                connection.Open();
                int res = command.ExecuteNonQuery();
                connection.Close();
                // Success means at least one row was inserted, updated or deleted.
                if (res > 0) { ret.isSuccess = true; }
            }
            catch (Exception e)
            {
                ret.msg = e.Message;
            }
            return ret;
        }
        /// <summary>
        /// 查询重点场所表
        /// </summary>
        /// <returns></returns>
        public SpecialPlaceResult QuerySpecialPlace(string mapServerName, string key)
        {
            // Returns every SpecialPlace row whose 名称 contains key, each row as a string array in
            // column order. Column names are not included; QuerySpecialPlaceTableInfo is the
            // method here that returns them.
            SpecialPlaceResult ret = new SpecialPlaceResult();
            string connStr = ConfigurationManager.AppSettings["ConnectionString"];
            string serverType = ConfigurationManager.AppSettings["DataServerType"];
            string sql = @"select * from SpecialPlace where 名称 like '%'+@key+'%'";
            DbConnection connection;
            DbDataAdapter adapter;
            string serverType0 = serverType.ToUpper();
            if (serverType0 == "SQLSERVER")
            {
                connection = new SqlConnection(connStr);
                SqlCommand command = new System.Data.SqlClient.SqlCommand(sql, connection as SqlConnection);
                // A null key becomes an empty pattern, which matches every row with a non-null 名称.
                command.Parameters.AddWithValue("@key", key ?? "");
                adapter = new SqlDataAdapter(command);
            }
            else
            {
                ret.msg = "错误的数据库类型，请检查服务器web.config配置是否正确";
                return ret;

            }
            try
            {
                DataSet dataSet = new DataSet();
                // Fill opens the closed connection itself and closes it afterwards, which is why
                // no Open or Close call appears here.
                adapter.Fill(dataSet);
                // No rows is reported through msg with isSuccess left unset, not as an empty
                // successful list.
                if (dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    ret.msg = "没有查询到相应结果";
                    return ret;
                }
                DataTable dataTable = dataSet.Tables[0];
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];
                    List<String> item = new List<string>();
                    for (int j = 0; j < dataTable.Columns.Count; j++)
                    {
                        // DBNull values become empty strings through ToString, so a NULL column
                        // and an empty text look the same to the caller.
                        item.Add(row[j].ToString());
                    }
                    ret.list.Add(item.ToArray());

                }
                ret.isSuccess = true;


            }
            catch (Exception e)
            {
                ret.msg = e.Message;
            }
            return ret;
        }
        #endregion
    }
}
