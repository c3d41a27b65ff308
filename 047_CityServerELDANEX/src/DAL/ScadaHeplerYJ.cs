/*
 * Provides the data layer for the SCADA database. It reads the SCADA connection string and
 * upgrades the schema once per process: it adds columns and tables and creates the func_checkValue
 * alarm function. It then builds or runs queries over stations, sensors, real-time values and
 * alarm history. Visibility is narrowed per request: the token_5 cookie is mapped to a user ID,
 * whose group-linked sensor IDs LoadLinkSensorIds caches in the static tokenSensorIdDict and
 * GetSensorIdsByToken reads back. ReLoad ties these steps together, and the SQL from
 * GetRealTimeScadaForTip depends on the func_checkValue that Load creates. CreateEmergencyEvent
 * turns unprocessed RecordRisk alarms into emergency-repair work orders and marks each one it
 * posts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel.Web;
using CityServer.ELDANEX.Model;
using CityServer.Lawer;
using Robot;

namespace CityServer.ELDANEX.DAL
{
    public class ScadaHeplerYJ
    {
        /// <summary>
        /// Set by Load only after every schema step has run without throwing. Once it is true,
        /// ReLoad never calls Load again for the life of the process, because the flag is static.
        /// </summary>
        private static bool _initialization = false;

        /// <summary>
        /// Names the sensor-to-group link table. Whether this table exists (see existsGroupTable)
        /// decides if per-user sensor filtering is applied at all.
        /// </summary>
        public readonly static String FLOW_SENSOR_ROLE = "FLOW_SENSOR_ROLE";//组机构关联表

        //数据库连接字符
        static string _connStr = "";

        /// <summary>
        /// Despite its name, this is keyed by the FLOW_USERS user ID rather than the token, and
        /// each value lists sensor IDs. It is static, so all requests share it. LoadLinkSensorIds
        /// replaces a user's whole list rather than merging into it.
        /// </summary>
        public static Dictionary<string,List<string>> tokenSensorIdDict = new Dictionary<string, List<string>>();

        public static Dictionary<string, List<string>> userIdSensorIdDict;

        /// <summary>
        /// ReLoad runs first so that the connection string, the current user's linked sensor IDs
        /// and the schema upgrades are all in place before the station query is built.
        /// </summary>
        public List<Station> GetStationList(string stationTypeID,double fx,double fy,double range)
        {
            ReLoad();
            return GetStationListYJ(stationTypeID, fx, fy, range);
        }

        //判断是否存在组授权表
        public static bool existsGroupTable
        {
            get
            {
                // Every read of this property runs a fresh existence check. It uses the
                // single-argument ExistTable overload rather than _connStr.
                return DataBaseHelper.ExistTable(FLOW_SENSOR_ROLE);
            }
        }

        public static List<String> linkSensorIds
        {
            // Every read re-parses the Cookie header and queries FLOW_USERS. It returns only what
            // LoadLinkSensorIds has already cached for that user.
            get { return GetSensorIdsByToken(); }
        }

        /// <summary>
        /// Static initializers run in textual order, and _connStr is still empty when this one
        /// runs. LoadTableNames therefore returns null here, and this field is not refreshed
        /// anywhere below.
        /// </summary>
        public static List<string> tableNames = LoadTableNames();

        public static List<string> stationFields
        {
            // Not cached: each read queries syscolumns again. Names come back lower-cased, with
            // "order" wrapped as "[order]".
            get { return LoadStationFields(); }
        }

        public static List<string> sensorFields
        {
            // Not cached: each read queries syscolumns for Sensor again, using the same
            // lower-casing and "[order]" wrapping as stationFields.
            get { return LoadSensorFields(); }
        }

        public static List<string> sensorRealTimeFields
        {
            // Not cached: each read queries syscolumns for SensorRealTime. No bracket wrapping is
            // applied here.
            get { return LoadSensorRealTimeFields(); }
        }

        /// <summary>
        /// 获取SCADA数据库连接字符
        /// </summary>
        public static void LoadScadaConStr()
        {
            // Starts empty so that a failure below leaves _connStr empty rather than stale.
            string constr = "";
            try
            {
                constr = CityServer.Lawer.ConnectionStringManager.SCADAConnectionString;
            }
            catch (Exception)
            {
                // Any failure to read the connection string is swallowed. With _connStr left
                // empty, the next ReLoad goes through init again and retries.
                constr = "";
            }
            _connStr = constr;
        }

        /// <summary>
        /// 初始化设施授权和连接字符
        /// </summary>
        public static void init()
        {
            // Link sensor IDs are loaded before the connection string. They are read through
            // DataBaseHelper calls that do not take _connStr.
            if (existsGroupTable)
            {
                LoadLinkSensorIds();
            }
            LoadScadaConStr();
        }

        /// <summary>
        /// 重新加载字符连接
        /// </summary>
        public static void ReLoad()
        {
            // First call, or a call after a failed connection-string read: init loads both pieces.
            // On later calls only the per-request link sensor IDs are refreshed, because they
            // depend on the current request's cookie.
            if (string.IsNullOrEmpty(_connStr))
            {
                init();
            }
            else if (existsGroupTable)
            {
                LoadLinkSensorIds();
            }
            // Schema upgrades need a connection string, and they run at most once per process
            // thanks to _initialization.
            if (!_initialization && !string.IsNullOrEmpty(_connStr))
                Load();
        }

        /// <summary>
        /// Idempotent schema upgrade. Each column or table is added only when the existence check
        /// says it is missing. Any exception leaves _initialization false, so the whole sequence is
        /// retried on the next ReLoad.
        /// </summary>
        private static void Load()
        {
            try
            {
                //站点是否停用
                string errMsg = "";
                // When the column already exists, nulls are backfilled with 0 instead. The station
                // queries below filter on 是否停用 = 0, which would skip rows holding null.
                if (!DataBaseHelper.ExistColumn("Station", "是否停用", _connStr, out errMsg))
                {
                    DataBaseHelper.ExecuteScalar("alter Table Station add 是否停用 [INT] DEFAULT 0 not null", _connStr, out errMsg);
                }
                else
                {
                    DataBaseHelper.ExecuteScalar("update Station set 是否停用 = 0 where 是否停用 is null", _connStr, out errMsg);
                }

                //站点排序
                if (!DataBaseHelper.ExistColumn("Station", "Order", _connStr, out errMsg))
                {
                    // The default of 9999 makes stations with no explicit order sort after ordered
                    // ones in "order by t.[order]".
                    DataBaseHelper.ExecuteScalar("alter Table Station add [Order] [INT] DEFAULT 9999 not null", _connStr, out errMsg);
                }

                //站点加入高程属性
                if (!DataBaseHelper.ExistColumn("Station", "Z", _connStr, out errMsg))
                {
                    // Z is nullable. GetStationListYJ reads it only when the result set has a "z"
                    // column.
                    DataBaseHelper.ExecuteScalar("alter Table Station add Z [INT] null", _connStr, out errMsg);
                }

                //设施是否停用
                if (!DataBaseHelper.ExistColumn("Sensor", "是否停用", _connStr, out errMsg))
                {
                    // This mirrors the Station handling: the column is added with default 0 when
                    // missing, and null values are backfilled when it exists, so that "t1.是否停用 =
                    // 0" filters match.
                    DataBaseHelper.ExecuteScalar("alter Table Sensor add 是否停用 [INT] DEFAULT 0 not null", _connStr, out errMsg);
                }
                else
                {
                    DataBaseHelper.ExecuteScalar("update Sensor set 是否停用 = 0 where 是否停用 is null", _connStr, out errMsg);
                }

                //设施排序
                if (!DataBaseHelper.ExistColumn("Sensor", "Order", _connStr, out errMsg))
                {
                    DataBaseHelper.ExecuteScalar("alter Table Sensor add [Order] [INT] DEFAULT 9999 not null", _connStr, out errMsg);
                }

                //设施突变值
                if (!DataBaseHelper.ExistColumn("Sensor", "mutation", _connStr, out errMsg))
                {
                    // mutation and FirstValue (added next) feed the sudden-change check inside
                    // func_checkValue.
                    DataBaseHelper.ExecuteScalar("alter Table Sensor add mutation [float] null", _connStr, out errMsg);
                }

                //加入初始值
                if (!DataBaseHelper.ExistColumn("sensorrealtime", "FirstValue", _connStr, out errMsg))
                {
                    DataBaseHelper.ExecuteScalar("alter Table sensorrealtime add FirstValue [float] null", _connStr, out errMsg);
                }

                //数据类作业表
                if (!DataBaseHelper.ExistTable("DataKind", _connStr, out errMsg))
                {
                    // DataKind holds the Format strings joined in by GetRealTimeScadaForTip and
                    // GetAlarmHistorySql.
                    CreateDataKindTable();
                }

                //站点区域字典表
                if (!DataBaseHelper.ExistTable("StationDivision", _connStr, out errMsg))
                {
                    // StationDivision is joined by DivisionID in the station lookup inside
                    // CreateEmergencyEvent.
                    CreatStationDivisionTable();
                }

                //获取阈值报警颜色方法
                DataBaseHelper.ExecuteScalar("if not exists (select * from dbo.sysobjects where id = object_id(N'[func_checkValue]') and xtype in (N'FN', N'IF', N'TF')) \r\n                        begin\r\n\t                        CREATE function [dbo].[func_checkValue](@value float,@time datetime,@dlow float,@dhigh float,@delay int,@mutation float,@firstValue float)\r\n                            returns int\r\n                            as\r\n                            begin\r\n\t                            --超时报警\r\n\t                            if (@delay > 0 and GETDATE() > DATEADD(mi,@delay,@time))\r\n\t                            begin\r\n\t\t                            return 3;\r\n\t                            end\r\n\t\t\t\t\t\t\t    --突变报警\r\n\t\t\t\t\t\t\t    if (@mutation > 0 and abs(@value-@firstValue) > @mutation)\r\n\t                            begin\r\n\t\t                            return 4;\r\n\t                            end\r\n\r\n\t\t\t\t\t\t\t    --阈值报警\r\n\t\t\t\t\t\t\t    if ((@dlow is null and @dhigh is null) or (@dlow = 0 and @dhigh = 0))\r\n\t                            begin\r\n\t\t                            return 0;\r\n\t                            end\r\n\t\t\t\t\t\t\t    else\r\n\t\t\t\t\t\t\t    begin\r\n\t\t\t\t\t\t\t\t    if (@value > @dhigh)\r\n\t\t\t\t\t\t\t\t    begin\r\n\t\t\t\t\t\t\t\t\t    return 2;\r\n\t\t\t\t\t\t\t\t    end\r\n\r\n\t\t\t\t\t\t\t\t    if (@value < @dlow)\r\n\t\t\t\t\t\t\t\t    begin\r\n\t\t\t\t\t\t\t\t\t    return 1;\r\n\t\t\t\t\t\t\t\t    end\r\n\t\t\t\t\t\t\t    end\t                  \r\n\r\n                                return 0;\r\n\r\n                            end\r\n                        end"
                                               , _connStr, out errMsg);
                //获取阈值报警消息方法
                DataBaseHelper.ExecuteScalar("", _connStr, out errMsg);

                // The func_checkValue created above is created only if it does not already exist,
                // so a changed body takes effect only after the old function is dropped. It checks
                // in this order. It returns 3 when delay > 0 and more than delay minutes have
                // passed since @time. Otherwise it returns 4 when mutation > 0 and |value -
                // firstValue| > mutation. Otherwise it returns 0 when both limits are null or both
                // are 0, 2 when value is above dhigh, 1 when value is below dlow, and 0 in all
                // other cases. Worked example: value 12, dlow 2, dhigh 10, delay 0, mutation 0
                // gives 2.
                _initialization = true;
            }
            catch (Exception)
            {
            }
        }

        private static void CreateDataKindTable()
        {
            try
            {
                // This runs only when ExistTable reported DataKind as missing. Any error from
                // CREATE TABLE is swallowed by the catch below.
                DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE [dbo].[DataKind](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
	                                [Name] [varchar](50) NOT NULL,
	                                [DataType] [int] NULL,
	                                [DataKindCode] [varchar](50) NULL,
	                                [ExName] [varchar](50) NULL,
	                                [ShortName] [varchar](50) NULL,
	                                [FirstClassIndexOrder] [int] NULL,
	                                [SecondClassIndexOrder] [int] NULL,
	                                [Style] [varchar](100) NULL,
	                                [Format] [varchar](100) NULL,
                                 CONSTRAINT [PK_DataKind] PRIMARY KEY CLUSTERED 
                                (
	                                [ID] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]",
                                               _connStr);
            }
            catch (Exception)
            {
            }
        }

        private static void CreatStationDivisionTable()
        {
            try
            {
                // As with DataKind, this is created only when missing, and errors are swallowed.
                // PID is a plain nullable int with no foreign key declared.
                DataBaseHelper.ExecuteNonQuery(
                    @"CREATE TABLE [dbo].[StationDivision](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
	                                [PID] [int] NULL,
	                                [NAME] [nvarchar](50) NULL,
                                 CONSTRAINT [PK_StationDivision] PRIMARY KEY CLUSTERED 
                                (
	                                [ID] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]"
                    ,
                    _connStr);
            }
            catch (Exception)
            {
            }
        }

        //获取现有的表名
        private static List<string> LoadTableNames()
        {
            string errMsg = "";
            string strSQL = "";
            List<string> tableNames = new List<string>();
            // sysobjects type 'U' selects user tables only.
            strSQL = "select name as tableName from sysobjects where type = 'U' order by Name";
            // Returns null, not an empty list, when no connection string is set yet.
            if (_connStr == "") return null;

            DataTable dt = DataBaseHelper.ExecuteDataTable(strSQL, _connStr, out errMsg);

            foreach (DataRow dr in dt.Rows)
            {
                // Names are lower-cased, so callers must compare against lower-case names.
                tableNames.Add(dr["tableName"].ToString().ToLower());
            }
            return tableNames;
        }

        //获取Station字段
        private static List<string> LoadStationFields()
        {
            string errMsg = "";
            List<string> fields = new List<string>();

            // colorder keeps the table's column order, which becomes the select-list order in
            // GetStationListYJ.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select name as fieldName from syscolumns where id = object_id('Station') order by colorder", _connStr, out errMsg);

            foreach (DataRow dr in dt.Rows)
            {
                string fieldName = dr["fieldName"].ToString().ToLower();
                // order is a reserved word in SQL, so it is bracketed. This lets the list be
                // joined straight into a select clause.
                fields.Add(fieldName == "order" ? "[order]" : fieldName);
            }
            return fields;
        }

        //获取Sensor字段
        private static List<string> LoadSensorFields()
        {
            string errMsg = "";
            List<string> fields = new List<string>();

            DataTable dt = DataBaseHelper.ExecuteDataTable("select name as fieldName from syscolumns where id = object_id('Sensor') order by colorder", _connStr, out errMsg);

            foreach (DataRow dr in dt.Rows)
            {
                string fieldName = dr["fieldName"].ToString().ToLower();
                // This uses the same bracketing as LoadStationFields, so Contains checks against
                // this list must use "[order]" rather than "order".
                fields.Add(fieldName == "order" ? "[order]" : fieldName);
            }
            return fields;
        }

        //获取SensorRealTime字段
        private static List<string> LoadSensorRealTimeFields()
        {
            string errMsg = "";
            List<string> fields = new List<string>();

            DataTable dt = DataBaseHelper.ExecuteDataTable("select name as fieldName from syscolumns where id = object_id('SensorRealTime') order by colorder", _connStr, out errMsg);

            foreach (DataRow dr in dt.Rows)
            {
                // No bracketing is applied here, unlike the Station and Sensor lists.
                fields.Add(dr["fieldName"].ToString().ToLower());
            }
            return fields;
        }

       
        //获取市政站点
        private static List<Station> GetStationListYJ(string stationTypeID,double fx,double fy,double range)
        {
            string errMsg = "";
            //判断是否存在组授权表
            string groupSql = "";
            // The group restriction is applied only when the link table exists and the current
            // user has at least one linked sensor. Otherwise every enabled station within range is
            // returned.
            if (existsGroupTable && linkSensorIds.Count > 0)
            {
                // A station is kept only if at least one of its enabled sensors is in the linked
                // ID list.
                groupSql = " and exists(select * from Sensor t1 where t1.是否停用 = 0 and t1.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + "') and t1.stationID = t.ID)";
            }
            // {1}-{4} compute the plain Euclidean distance from (fx, fy) to each station, and only
            // stations with dis strictly below {7} (range) are kept. For example, fx = 3 and fy =
            // 4 against a station at (0, 0) gives dis = sqrt(9 + 16) = 5, so a range of 5 excludes
            // it and 5.1 keeps it. {5} becomes the stationTypeID filter, so "1, 2" turns into "
            // and stationTypeID in ('1','2')".
            string strSQL = string.Format(@"select t.*,t1.Name stationTypeName from(
                                select {0} ,
                                sqrt(({1}-x)*({2}-x)+({3}-y)*({4}-y)) AS dis 
                                from Station t
                                where 1=1 {5}
                                and 是否停用 = 0                                
                                {6}
                            )t,StationType t1
                            where t.stationTypeID = t1.ID and t.dis < {7}
                            order by t.[order],t.ID,t.Name", string.Join(",", stationFields), fx, fx, fy, fy,
                string.IsNullOrEmpty(stationTypeID) ? "" : " and stationTypeID in ('" + string.Join("','", stationTypeID.Split(',').Select(s => s.Trim().Replace("'", "''"))) + "')",
                groupSql,range);

            DataTable dt;
            List<Station> stationList = new List<Station>();
            try
            {
                // Any query or mapping error is swallowed, and the stations mapped so far
                // (possibly none) are returned.
                dt = DataBaseHelper.ExecuteDataTable(strSQL, _connStr, out errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    Station model = new Station();
                    model.stationID = DBTool.ToString(dr["ID"]);
                    model.stationTypeID = DBTool.ToString(dr["StationTypeID"]);
                    model.stationTypeName = DBTool.ToString(dr["stationTypeName"]);
                    model.stationName = DBTool.ToString(dr["Name"]);
                    // Names longer than six characters are cut to six, trimmed, and given an
                    // ellipsis, so "ABCDEFGH" becomes "ABCDEF...". Shorter names are kept as they
                    // are.
                    model.shortStationName = model.stationName.Length > 6 ? model.stationName.Substring(0, 6).Trim() + "..." : model.stationName;
                    model.areaName = DBTool.ToString(dr["areaName"]);
                    model.address = DBTool.ToString(dr["Address"]);
                    model.x = DBTool.ToDouble(dr["X"]);
                    model.y = DBTool.ToDouble(dr["Y"]);
                    // Z is read only when the result set has the column. Otherwise model.z keeps
                    // its default.
                    if (dt.Columns.IndexOf("z") >= 0)
                    {
                        model.z = DBTool.ToDouble(dr["z"]);
                    }
                    model.minScale = DBTool.ToDouble(dr["minScale"]);
                    model.maxScale = DBTool.ToDouble(dr["maxScale"]);
                    model.gongyitu = DBTool.ToString(dr["Gongyitu"]);
                    model.width = DBTool.ToInt(dr["width"]);
                    model.height = DBTool.ToInt(dr["height"]);
                    // stationFields is re-queried on each read. Optional elevation columns fall
                    // back to 0.0 when absent, and values are rounded to three decimals.
                    double groundElevation = stationFields.Contains("地面标高") ? DBTool.ToDouble(dr["地面标高"]) : 0.0;
                    model.groundElevation = Math.Round(groundElevation, 3);

                    double elevation = stationFields.Contains("高程") ? DBTool.ToDouble(dr["高程"]) : 0.0;
                    model.elevation = Math.Round(elevation, 3);
                    // The column check here uses the DataTable itself rather than stationFields.
                    string insideViewParam = dt.Columns.Contains("insideViewParam") ? dr["insideViewParam"].ToString() : "";
                    model.insideViewParam = insideViewParam;
                    stationList.Add(model);
                }
            }
            catch (Exception)
            {
            }
            // On error this returns the partial list rather than null.
            return stationList;
        }

        /// <summary>
        /// Maps a raw numeric value to its label using a DataKind Format string. An empty format,
        /// or no matching entry, yields "".
        /// </summary>
        private static string GetFormatValue(string value, string format)
        {
            string sensorValue = "";
            if (!string.IsNullOrEmpty(format))
            {
                double val = 0;
                // Star style: for "*0:off#*1:on#", TrimEnd and Split('#') give "*0:off" and
                // "*1:on", and each is stripped of '*' and split on ':'. A value of "1" then
                // yields "on".
                if (format.Contains("*"))//%类只获取在*开始的%格式
                {
                    List<string> arr = format.TrimEnd('#').Split('#').ToList();
                    for (int i = 0; i < arr.Count; i++)
                    {
                        // An entry with no ':' gives arr1 a single element, and arr1[1] would then
                        // throw when it matches.
                        List<string> arr1 = arr[i].TrimStart('*').Split(':').ToList();//{1: 开启}

                        if (!string.IsNullOrEmpty(arr1[0]) && double.TryParse(arr1[0],out val))
                        {
                            if (Convert.ToDouble(value) == Convert.ToDouble(arr1[0]))
                            {
                                sensorValue = arr1[1];
                            }
                        }
                    }
                }
                else
                {
                    // Dash style: "0-closed,1-open" splits on ',' and then on '-', so "1" yields
                    // "open".
                    List<string> arr = format.Split(',').ToList();
                    for (int i = 0; i < arr.Count; i++)
                    {
                        List<string> arr1 = arr[i].Split('-').ToList();

                        if (!string.IsNullOrEmpty(arr1[0]) && double.TryParse(arr1[0], out val))
                        {
                            if (Convert.ToDouble(value) == Convert.ToDouble(arr1[0]))
                            {
                                sensorValue = arr1[1];
                                // Unlike the star branch, the first match wins here.
                                break;
                            }
                        }
                    }
                }
            }
            return sensorValue;
        }

        /// <summary>
        /// 判断是否存在表名
        /// </summary>
        /// <param name="tableName">表名</param>
        public static bool ExistTable(string tableName)
        {
            string errMsg = "";
            // This checks the SCADA database through _connStr, unlike existsGroupTable.
            return DataBaseHelper.ExistTable(tableName, _connStr, out errMsg);
        }

        /// <summary>
        /// 判断字段是否存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldName">字段名</param>
        public static bool ExistField(string tableName, string fieldName)
        {
            string errMsg = "";
            // Matching is case-insensitive on both the table name and the field name. For station
            // and sensor the lists hold "[order]", so asking for "Order" returns false there.
            switch (tableName.ToLower())
            {
                case "station":
                    return stationFields.Contains(fieldName.ToLower());
                case "sensor":
                    return sensorFields.Contains(fieldName.ToLower());
                case "sensorRealTime":
                    return sensorRealTimeFields.Contains(fieldName.ToLower());
                default:
                    // Any other table name goes to a live column check against the SCADA database.
                    return DataBaseHelper.ExistColumn(tableName, fieldName, _connStr, out errMsg);
            }

        }

        /// <summary>
        /// 获取设备实时数据
        /// </summary>
        /// <param name="stationIds">站点IDs</param>
        /// <param name="sensorIds">设施IDs</param>
        public static string GetRealTimeScadaForTip(string stationIds = "", string sensorIds = "")
        {
            string whereSql = "";
            if (!string.IsNullOrEmpty(stationIds))
            {
                // Each ID is trimmed of spaces and quotes, then has any remaining quotes doubled,
                // so "1, '2'" becomes " and t1.stationID in ('1','2') ".
                whereSql = whereSql + " and t1.stationID in ('" + string.Join("','", stationIds.Split(',').Select(s => s.Trim().Trim('\'').Replace("'", "''"))) + "') ";
            }
            if (!string.IsNullOrEmpty(sensorIds))
            {
                // Sensor IDs are not trimmed, so spaces around commas stay part of each ID.
                whereSql = whereSql + " and t1.ID in ('" + sensorIds.Replace("'", "''").Replace(",", "','") + "') ";
            }
            // The SQL is only built here; the caller runs it. flag comes from func_checkValue on
            // lastValue rounded to DecimalPoint, or to 2 places when DecimalPoint is null. digit
            // is -1 when DecimalPoint is null. isnull(..., 99999) sorts stations and sensors with
            // no order last. Sensors on disabled stations, and sensors whose station row is
            // missing, are dropped by the t5 filter.
            string strSql = @"select 
                                t1.*,t2.*,t4.Format,t3.Name sensorTypeName,t3.unit,case when t3.DecimalPoint is null then -1 else t3.DecimalPoint end digit,t5.Name stationName,
                                dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag
                            from sensor t1                            
                            left join SensorRealTime t2 on t1.ID = t2.SensorID 
                            left join SensorType t3 on t1.sensorTypeID = t3.ID 
                            left join DataKind t4 on t3.DataKindID = t4.ID
                            left join station t5 on t1.stationID = t5.ID
                            where 1=1
                            " + whereSql + @"
                            and (t1.tipvisible <> 0 or t1.tipvisible is null)
                            and t1.是否停用 = 0
                            and t5.是否停用 = 0
                            order by isnull(t5.[Order],99999),isnull(t1.[order],99999),t3.ID";

            // The returned SQL calls dbo.func_checkValue, which exists only after Load has run
            // against this database.
            return strSql;
        }

        /// <summary>
        /// 获取报警历史sql
        /// </summary>
        public static string GetAlarmHistorySql(string stationTypeName, string stationName, string startTime, string endTime, string sensorID,int alarmType)
        {
            string column = "";
            // Optional columns are added only when present, and each piece ends with a comma so
            // that it joins in front of b.Name.
            if (ExistField("SensorAlertHistory", "ID")) //老版本
            {
                column = "a.ID,";
            }

            if (ExistField("SensorAlertHistory", "Status")) //市政建议增加报警记录的状态，1启动，2关闭，null开启
            {
                column += "a.[Status],";
            }

            if (ExistField("SensorAlertHistory", "AlarmReason")) //市政建议增加报警的原因
            {
                column += "a.[AlarmReason],";
            }

            // All joins are left joins, so alarms whose sensor or station rows are gone still
            // appear, with null names.
            string strSql = @"select 
                                    " + column + @" b.Name sensorName,a.sensorID,c.Name stationName,d.Name stationTypeName,a.StartTime lastTime,a.EndTime,a.Value lastValue,a.FirstValue,
                                    a.flag,b.mutation,g.Format,c.ID stationID,ISNULL(f.DecimalPoint,2) digit,f.Name sensorTypeName,c.X stationX,c.Y stationY
                                from SensorAlertHistory a 
                                left join sensor b on a.sensorID = b.id
                                left join Station c on b.stationID = c.ID
                                left join StationType d on c.stationTypeID = d.ID
                                left join sensorType f on f.ID = b.sensorTypeID
                                left join DataKind g on f.DataKindID = g.ID
                                where 1=1";
            // Both time bounds are inclusive and both test a.StartTime, so an alarm is kept by
            // when it started.
            if (!string.IsNullOrEmpty(startTime))
            {
                strSql = strSql + @" and a.StartTime >= '" + startTime.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endTime))
            {
                strSql = strSql + @" and a.StartTime <= '" + endTime.Replace("'", "''") + "'";
            }
            // A negative alarmType means no filter on flag. 0 and above matches the
            // func_checkValue codes exactly.
            if (alarmType >= 0)
            {
                strSql += string.Format(@" and a.Flag = {0}", alarmType);
            }
            if (!string.IsNullOrEmpty(stationTypeName))
            {
                // Comma-separated station type names become an IN list, for example "A,B" becomes
                // ('A','B').
                strSql = strSql + @" and d.Name in ('" + stationTypeName.Replace("'", "''").Replace(",", "','") + "')";
            }
            if (!string.IsNullOrEmpty(sensorID))
            {
                strSql = strSql + @" and b.ID = '" + sensorID.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(stationName))
            {
                // The station name is matched as a substring, with no trimming.
                strSql = strSql + @" and c.Name like '%" + stationName.Replace("'", "''") + "%'";

            }

            return strSql;
        }

        /// <summary>
        /// 获取安监的关联的设施ID
        /// </summary>
        public static void LoadLinkSensorIds()
        {
            try
            {
                // WebOperationContext.Current is null outside a WCF web request. The resulting
                // exception is swallowed by the catch below, leaving the dictionary unchanged.
                string cookiesStr = WebOperationContext.Current.IncomingRequest.Headers[System.Net.HttpRequestHeader.Cookie];
                if (!string.IsNullOrEmpty(cookiesStr))
                {
                    foreach (var cookie in cookiesStr.Split(';'))
                    {
                        // Only the text between the first and second '=' is taken as the value. A
                        // segment with no '=' throws at arr[1], which ends the whole scan through
                        // the catch.
                        var arr = cookie.Split('=');
                        string cookieKey = arr[0];
                        string cookieValue = arr[1];
                        if (cookieKey.Trim() == "token_5")
                        {
                            // The key is trimmed because cookies after the first are preceded by a
                            // space.
                            if (!existsGroupTable) continue;
                            // The token is resolved to a user ID first, because the dictionary is
                            // keyed by user ID.
                            var userIdObj = DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where token = '" + cookieValue.Replace("'", "''") + "'");
                            if (userIdObj == null)
                            {
                                // An unknown token ends the method, leaving any earlier cached
                                // list for other users untouched.
                                return;
                            }
                            var userId = userIdObj.ToString();
                            //token对应设施字典
                            DataTable dt = DataBaseHelper.ExecuteDataTable(
                                "select sensorID from " + FLOW_SENSOR_ROLE + @" t4
                                            where exists(
	                                            select 0 from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 
	                                            where t1.用户ID = t2.用户ID 
	                                            and t2.机构ID = t3.机构ID 
	                                            and t1.token = '" + cookieValue.Replace("'", "''") + @"' 
	                                            and t1.状态 = '正常'
	                                            and t4.机构ID = t3.机构ID 
                                            )");

                            // Sensor IDs come from FLOW_SENSOR_ROLE rows for every group the
                            // token's user belongs to, and only while the user's 状态 is '正常'. A
                            // sensor shared by two groups appears twice.
                            List<string> sensorIds = new List<string>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                sensorIds.Add(dr["sensorID"].ToString());
                            }
                            // The user's previous list is replaced as a whole, so the cache always
                            // matches the latest query for that user.
                            if (tokenSensorIdDict.ContainsKey(userId))
                            {
                                tokenSensorIdDict[userId] = sensorIds;
                            }
                            else
                            {
                                tokenSensorIdDict.Add(userId, sensorIds);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Returns only what is already cached for the caller's user. It returns an empty list when
        /// there is no cookie, no token_5, no link table, an unknown token, no cache entry yet, or
        /// any exception.
        /// </summary>
        public static List<string> GetSensorIdsByToken()
        {
            List<string> sensorIds = new List<string>();
            try
            {
                // This uses the same cookie parsing as LoadLinkSensorIds, so the same "=" and
                // missing-context behaviour applies here.
                string cookiesStr = WebOperationContext.Current.IncomingRequest.Headers[System.Net.HttpRequestHeader.Cookie];
                if (!string.IsNullOrEmpty(cookiesStr))
                {
                    foreach (var cookie in cookiesStr.Split(';'))
                    {
                        var arr = cookie.Split('=');
                        string cookieKey = arr[0];
                        string cookieValue = arr[1];
                        if (cookieKey.Trim() == "token_5")
                        {
                            // Without the link table no filtering applies, and the empty list
                            // makes GetStationListYJ skip groupSql.
                            if (!existsGroupTable) continue;
                            //token对应设施字典
                            var userIdObj = DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where token = '" + cookieValue.Replace("'", "''") + "'");
                            if (userIdObj == null)
                            {
                                return sensorIds;
                            }
                            var userId = userIdObj.ToString();

                            // The dictionary's own list instance is returned, not a copy.
                            if (tokenSensorIdDict.ContainsKey(userId))
                            {
                                sensorIds=tokenSensorIdDict[userId];
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                return sensorIds;
            }
            return sensorIds;
        }

        /// <summary>
        /// Turns unprocessed RecordRisk alarms into emergency-repair work orders. Status "0000"
        /// means every step succeeded. The codes "0001" to "0006" stop at the first failed query,
        /// "0007" marks a rejected post while the loop carries on, and "0009" reports any
        /// exception, which replaces earlier codes.
        /// </summary>
        public Status CreateEmergencyEvent()
        {
            var status = new Status();
            status.statusCode = "0000";
            string msg = "";
            try
            {
                // Flow configuration comes from the DataBaseHelper calls without a connection
                // string. Alarm data below is read from the SCADA connection string. Rows[0]
                // throws when no node row matches, which surfaces as "0009".
                DataTable tableNode = DataBaseHelper.ExecuteDataTable("select * from 工单流程节点配置表 where 流程名称='应急抢修流程' and 操作类型='上报'", out msg);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    status.statusCode = "0001";
                    status.errMsg = msg;
                    return status;
                }
                // 关联事件 may carry leading or trailing commas, which are trimmed so the name matches
                // 事件名称 exactly.
                string eventName = DBTool.ToString(tableNode.Rows[0]["关联事件"]).Trim(',');
                DataTable tableEvent = DataBaseHelper.ExecuteDataTable("select * from 工单事件配置表 where 事件名称='" + eventName + "'",out msg);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    status.statusCode = "0002";
                    status.errMsg = msg;
                    return status;
                }
                // Only alarms never turned into a case are loaded, meaning hasCreateCase is null
                // or anything other than '1'.
                DataTable tableAlarmInfo = DataBaseHelper.ExecuteDataTable("select * from RecordRisk where hasCreateCase is NULL or hasCreateCase <> '1'", ConnectionStringManager.SCADAConnectionString, out msg);
                // This keeps the newest non-deleted event per 报警设备ID (r = 1 after ordering by 事故时间
                // desc). It is loaded once, before the loop, and used to skip alarms already
                // reported.
                DataTable tableEvents = DataBaseHelper.ExecuteDataTable("select * from (select *,ROW_NUMBER()over(partition by 报警设备ID order by 事故时间 desc )r from 应急抢修事件表 where 报警设备ID is not null and (是否删除<>1 or 是否删除 is null))t where r=1", out msg);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    status.statusCode = "0006";
                    status.errMsg = msg;
                    return status;
                }
                foreach (DataRow dr in tableAlarmInfo.Rows)
                {
                    // Each alarm is processed independently. Rows whose sensor, real-time value or
                    // station is not found are silently skipped.
                    string sensorId = DBTool.ToString(dr["sensorID"]);
                    string alarmTime = DBTool.ToString(dr["alarmTime"]);

                    string sensorName = "";
                    string format = "";
                    string deviceValue="";
                    string stationId = "";
                    string incidentProcess = "";
                    string incidentSituation="";
                    string lon = "";
                    string lat = "";
                    string deviceNo = "";
                    string userId = "";
                    string userName = "";
                    string userAddress = "";
                    string userPhone = "";
                    string districtTel = "";

                    // Only enabled sensors are matched. Format comes from DataKind through
                    // SensorType, for decoding the reading below.
                    DataTable tableSensor = DataBaseHelper.ExecuteDataTable(@"select A.StationID,A.ID SensorID,A.Name SensorName,A.SensorTypeID,A.Uplimit,A.Lowlimit,A.mutation,B.Name SensorTypeName, 
                                    B.Unit,C.Format from Sensor A join SensorType B on A.sensorTypeID = B.ID  
                                    left join DataKind C on B.DataKindID = C.ID 
                                    where A.ID= '" + sensorId + @"' and A.是否停用 = '0'", ConnectionStringManager.SCADAConnectionString, out msg);
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        status.statusCode = "0003";
                        status.errMsg = "获取sensor失败" + msg;
                        return status;
                    }
                    if (tableSensor.Rows.Count >= 1)
                    {
                        DataRow drSensor = tableSensor.Rows[0];
                        sensorName = DBTool.ToString(drSensor["SensorName"]);
                        format = DBTool.ToString(drSensor["Format"]);
                        stationId = DBTool.ToString(drSensor["StationID"]);
                        // 报警设备ID holds the station ID. An alarm is skipped when the newest event
                        // for that station already has this exact 事故时间, so the string forms of the
                        // times must match.
                        if (tableEvents.Select("报警设备ID='" + stationId + "' and 事故时间='" + alarmTime + "'").Length == 0)
                        {
                            DataTable tableRealTime = DataBaseHelper.ExecuteDataTable(
                            "select LastValue,LastTime from SensorRealTime where sensorID = '" + sensorId + "'", ConnectionStringManager.SCADAConnectionString, out msg);
                            if (!string.IsNullOrWhiteSpace(msg))
                            {
                                status.statusCode = "0004";
                                status.errMsg = "获取报警数值失败" + msg;
                                return status;
                            }
                            // Without a SensorRealTime row the alarm stays unprocessed and is
                            // retried on the next call.
                            if (tableRealTime.Rows.Count >= 1)
                            {
                                deviceValue = DBTool.ToString(tableRealTime.Rows[0]["LastValue"]);
                                // Stations must be enabled and of one of the three listed station
                                // type names. Any other station type is skipped without posting.
                                DataTable tableStationInfo = DataBaseHelper.ExecuteDataTable(
                                   @"select t.ID stationID,t.stationName,X,Y,Z,Address,num,stationTypeID,t.DivisionID,[Order],区域,stationTypeName,stationNo 
	                               from (
		                                select 
                                            row_number()over(order by t1.ID) num,t1.ID,t1.Name stationName,t1.X,t1.Y,t1.Z,t1.Address,t2.name 区域,
                                            t1.DivisionID,t1.stationTypeID,t1.[Order],t3.Name stationTypeName,t1.stationNo 
		                                from Station t1
                                        left join StationDivision t2 on t1.DivisionID = t2.ID
                                        left join StationType t3 on t3.ID = t1.stationTypeID
		                                where t1.是否停用 = 0 and t1.ID = '" + stationId + @"'                                                                                                     
                                         and t3.name in ('民用报警','商用报警','阀井泄露监测') 
	                               )t", ConnectionStringManager.SCADAConnectionString, out msg);
                                if (!string.IsNullOrWhiteSpace(msg))
                                {
                                    status.statusCode = "0005";
                                    status.errMsg = "获取station失败" + msg;
                                    return status;
                                }
                                if (tableStationInfo.Rows.Count >= 1)
                                {
                                    DataRow drStationInfo = tableStationInfo.Rows[0];
                                    // Only sensors named "报警" get a decoded situation, customer
                                    // details and device readings. Others post with those fields
                                    // empty.
                                    if (sensorName == "报警")
                                    {
                                        // The regex takes each run of text between '*', '#' and
                                        // '$'. For format "*0:normal#*1:leak#" with deviceValue
                                        // "1", the pieces are "0:normal" and "1:leak", and the
                                        // situation becomes "leak". The comparison is a plain
                                        // string match, so "1.0" would not match "1".
                                        System.Text.RegularExpressions.Regex regFormat = new System.Text.RegularExpressions.Regex("[^\\*#$]+");
                                        foreach (var m in regFormat.Matches(format))
                                        {
                                            var objFormat = ((System.Text.RegularExpressions.Match)m).Value.Split(':');
                                            if (objFormat[0] == deviceValue)
                                            {
                                                incidentSituation = objFormat[1];
                                            }
                                        }
                                        // Location, device and customer fields come from the
                                        // RecordRisk row itself, not from SCADA tables.
                                        lon = DBTool.ToString(dr["lon"]);
                                        lat = DBTool.ToString(dr["lat"]);
                                        deviceNo = DBTool.ToString(dr["deviceid"]);
                                        userId = DBTool.ToString(dr["userid"]);
                                        userName = DBTool.ToString(dr["username"]);
                                        userAddress = DBTool.ToString(dr["location"]);
                                        districtTel = DBTool.ToString(dr["areacontact"]);
                                        userPhone = DBTool.ToString(dr["phone"]);
                                        // This reads the newest sensorinfo row for the device
                                        // through a linked-server openquery, so deviceNo is
                                        // embedded inside that inner quoted string.
                                        var tableAlarmSensorValue = DataBaseHelper.ExecuteDataTable("select top 1 * from  openquery(REVENUE,'select A.* from sensorinfo A join device B on A.IMEI = B.IMEI where B.deviceid = ''" + deviceNo + "'' order by createdate desc') ");
                                        if (tableAlarmSensorValue != null && tableAlarmSensorValue.Rows.Count > 0)
                                        {
                                            incidentProcess = "温度:" + DBTool.ToString(tableAlarmSensorValue.Rows[0]["NOWTEMPERATURE"])
                                                + "，压力:" + DBTool.ToString(tableAlarmSensorValue.Rows[0]["NOWPRESSURE"])
                                                + "，二氧化碳浓度:" + DBTool.ToString(tableAlarmSensorValue.Rows[0]["LEL"])
                                                + "，当前水位:" + DBTool.ToString(tableAlarmSensorValue.Rows[0]["WL"])
                                                + "，倾角;" + DBTool.ToString(tableAlarmSensorValue.Rows[0]["TA"]);
                                        }
                                    }
                                    // The case header comes from the flow node and event
                                    // configuration rows loaded before the loop. The fixed values
                                    // are posted as they stand.
                                    TelnoDex.FlowInfoPostParam param = new TelnoDex.FlowInfoPostParam();
                                    param.caseInfo.BizCode = DBTool.ToString(tableEvent.Rows[0]["业务编码"]);
                                    param.caseInfo.EventMainTable = DBTool.ToString(tableEvent.Rows[0]["事件主表"]);
                                    param.caseInfo.EventName = DBTool.ToString(tableEvent.Rows[0]["事件名称"]);
                                    param.caseInfo.FlowName = DBTool.ToString(tableNode.Rows[0]["流程名称"]);
                                    param.caseInfo.IsCreate = 2;
                                    param.caseInfo.NodeName = DBTool.ToString(tableNode.Rows[0]["节点名称"]);
                                    param.caseInfo.Undertakeman = "90/1";
                                    param.caseInfo.UserID = 1;

                                    // Each form field is added as a separate TableValue, with
                                    // FieldName matching a column of the event's main table.
                                    TelnoDex.TableValue tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "事故经过";
                                    tableValue.FieldValue = incidentProcess;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "性质";
                                    tableValue.FieldValue = "泄露报警设备," + DBTool.ToString(drStationInfo["stationName"]);
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "事故现场情况";
                                    tableValue.FieldValue = incidentSituation;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "事故地点";
                                    tableValue.FieldValue = DBTool.ToString(drStationInfo["Address"]);
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "报警设备ID";
                                    tableValue.FieldValue = stationId;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "事故时间";
                                    tableValue.FieldValue = alarmTime;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "上报人名称";
                                    tableValue.FieldValue = "admin";
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "上报人部门";
                                    tableValue.FieldValue = "平台管理员";
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "上报时间";
                                    tableValue.FieldValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "设备编号";
                                    tableValue.FieldValue = deviceNo;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "用户编号";
                                    tableValue.FieldValue = userId;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "用户姓名";
                                    tableValue.FieldValue = userName;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "用户地址";
                                    tableValue.FieldValue = userAddress;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "区域联系人电话";
                                    tableValue.FieldValue = districtTel;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    tableValue = new TelnoDex.TableValue();
                                    tableValue.FieldName = "用户电话";
                                    tableValue.FieldValue = userPhone;
                                    param.flowNodeMeta.Values.Add(tableValue);

                                    // The full parameter set is logged before posting, so failed
                                    // posts can be traced.
                                    CityServer.LogManager.Logger.Append(DateTime.Now, "报警信息生成应急事件", "CreateEmergencyEvent", 1, "记录", "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(param), DBTool.GetClientIP());

                                    // Coordinates are added only when both are present.
                                    // double.Parse throws on non-numeric text, which ends the
                                    // whole run with "0009".
                                    if (!string.IsNullOrWhiteSpace(lon) && !string.IsNullOrWhiteSpace(lat))
                                    {
                                        double destX, destY;
                                        // The converted pair is stored as "destY,destX", with Y
                                        // first.
                                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(double.Parse(lat), double.Parse(lon), out destX, out destY);
                                        tableValue = new TelnoDex.TableValue();
                                        tableValue.FieldName = "坐标位置";
                                        tableValue.FieldValue = destY + "," + destX;
                                        param.flowNodeMeta.Values.Add(tableValue);
                                    }
                                    // An alarm without a time is never posted, and it is not
                                    // marked either, so it stays unprocessed.
                                    if (!string.IsNullOrWhiteSpace(alarmTime))
                                    {
                                        string caseID;
                                        // Success requires a positive return and an empty message.
                                        if (new TelnoDex.FlowConfigOper().PostFlowNodeData(param, out caseID, out msg) > 0 && string.IsNullOrWhiteSpace(msg))
                                        {
                                            // The alarm is marked by sensor ID and alarm time so
                                            // that the next call's RecordRisk query no longer
                                            // returns it.
                                            DataBaseHelper.ExecuteNonQuery("update RecordRisk set hasCreateCase=1 where sensorID='" + sensorId + "' and alarmTime='" + alarmTime + "'", ConnectionStringManager.SCADAConnectionString, out msg);
                                        }
                                        else
                                        {
                                            // The status records the failure but the loop
                                            // continues, so later alarms can still post. A later
                                            // success does not reset this code.
                                            status.statusCode = "0007";
                                            status.errMsg = "上报事件失败，参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(param);
                                        }
                                    }
                                }
                            }

                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining alarms. Alarms already posted and marked stay
                // marked.
                status.statusCode = "0009";
                status.errMsg = "异常，" + ex.Message;
            }
            return status;
        }
    }
}
