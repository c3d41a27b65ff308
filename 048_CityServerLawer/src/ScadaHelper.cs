/*
 * Reads and shapes data from the monitoring database for a web service: station and sensor lists,
 * realtime sensor values, current and historical alarms, and the stations each user follows. It
 * also brings that database's schema up to what its queries expect. ReLoad comes first: through
 * init it stores the connection string in _connStr, then Load adds missing columns, tables and the
 * func_checkValue function, and the later queries pass _connStr. Alarm state travels as flag codes
 * 0 to 4, computed in SQL and turned into labels by GetAlarmState. When the FLOW_SENSOR_ROLE table
 * exists, the request's token_5 cookie selects a user whose permitted sensor IDs, cached in
 * tokenSensorIdDict, filter stations, alarms and realtime data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel.Web;
using System.Net;
using CityServer.DataTypes;

namespace CityServer.Lawer
{
    /// <summary>
    /// All members are static, so _connStr, _initialization and tokenSensorIdDict are shared by
    /// every request handled in the process.
    /// </summary>
    public class ScadaHelper
    {
        /// <summary>
        /// Set by Load only after every schema step has run without an exception; while it stays
        /// false, each ReLoad call runs Load again.
        /// </summary>
        private static bool _initialization = false;
        /// <summary>
        /// Name of the table that links group IDs to sensor IDs; whether it exists, as reported by
        /// existsGroupTable, turns per-user sensor filtering on across the class.
        /// </summary>
        public static readonly string FLOW_SENSOR_ROLE = "FLOW_SENSOR_ROLE";
        /// <summary>
        /// Connection string for the monitoring database, stored by LoadScadaConStr; ReLoad treats
        /// an empty value as not yet initialised.
        /// </summary>
        private static string _connStr = "";

        public static Dictionary<string, List<string>> userIdSensorIdDict;
        /// <summary>
        /// Holds permitted sensor IDs keyed by the user ID looked up from the token cookie, not by
        /// the token itself; LoadLinkSensorIds writes entries and GetSensorIdsByToken reads them,
        /// and no code here removes one.
        /// </summary>
        public static Dictionary<string, List<string>> tokenSensorIdDict = new Dictionary<string,List<string>>();
        /// <summary>
        /// Static field initializers run in text order, so _connStr still holds the empty string
        /// assigned above when this runs, and LoadTableNames returns null at this point.
        /// </summary>
        public static List<string> tableNames = LoadTableNames();
        /// <summary>
        /// 是否已启用分组表
        /// </summary>
        public static bool existsGroupTable
        {
            get
            {
                // Uses the one-argument ExistTable overload, which takes no _connStr; nothing is
                // cached, so every read of this property calls DataBaseHelper again, including the
                // per-row checks in GetAlarm and GetRealTimeScada.
                return DataBaseHelper.ExistTable(FLOW_SENSOR_ROLE);
            }
        }
         //get the ids of sensors which are authorized to use with the current user logined
         public static List<string> linkSensorIds
        {
            get
            {
                // Not cached: every read reparses the request cookie and runs the user lookup in
                // GetSensorIdsByToken, so a membership test inside a row loop repeats that work
                // for each row.
                return GetSensorIdsByToken();
            }
        }
         //the following fields is referenced while executing the sql which is related to the station table
          public static List<string> stationFields
        {
            get
            {
                // Re-queried from syscolumns on every read; LoadStationDatas and LoadFollowing
                // paste the list directly into their select clause.
                return LoadStationFields();
            }
        }
          //the following fields is referenced while executing the sql which is related to the sensor table
          public static List<string> sensorFields
        {
            get
            {
                 // Re-queried on every read; ExistField uses it for membership tests on the Sensor
                 // table.
                 return LoadSensorFields();
            }
        }
          //the following fields is referenced while executing the sql which is related to the sensorRealTime table
          public static List<string> sensorRealTimeFields
          {
              get
              {
                  // Same per-read column query, for the SensorRealTime table.
                  return LoadSensorRealTimeFields();
              }
          }
         //the type datas of station
          public static List<TypeItem> stationTypes
          {
              get
              {
                  // Runs the stationType query on every read; if that query fails, the items read
                  // so far come back instead of an exception.
                  return LoadStationTypes();
              }
          }
         //the type datas of sensor
          public static List<TypeItem> sensorTypes
          {
              get
              {
                  // Same per-read query for SensorType, with the same partial-list behaviour on
                  // failure.
                  return LoadSensorTypes();
              }
          }

        /// <summary>
        /// 获取监测数据库跟连接字符串
        /// </summary>
        public static void LoadScadaConStr()
        {
            // If reading the configured connection string throws, the empty string is kept, so
            // ReLoad sees no connection string and calls init again on its next call.
            string err = "";
            try
            {
                err = ConnectionStringManager.SCADAConnectionString;
            }
            catch (Exception)
            {
                err = "";
            }
            _connStr = err;
        }
        /// <summary>
        /// 获取站点基本数据
        /// </summary>
         /// <param name="stationTypeID">the id of stationType</param> 
        /// <returns>the datas of stations is returned</returns>
        public static List<Station> GetStationDatas(string stationTypeID = "")
        {
            // Passes an optional comma list of station type IDs; an empty string means every type,
            // as handled in LoadStationDatas.
            return LoadStationDatas(stationTypeID);
        }

        /// <summary>
        /// 获取用户关注站点
        /// </summary>
        /// <param name="userID">the id of user</param>
        /// <returns>the datas concerned by user is returned</returns>
        public static List<Station> GetFollowing(string userID)
        {
            // A blank userID returns the follows of every user, in newest-first order, as built in
            // LoadFollowing.
            return LoadFollowing(userID);
        }
        /// <summary>
        /// 用户添加关注站点
        /// </summary>
        /// <param name="userID">the id of user</param>
        /// <param name="stationID">the id of station</param>
        /// <returns>the result after performing operation</returns>
        public static Status Follow(string userID, string stationID)
        {
            // Re-following a station already followed is not an error; it refreshes that follow's
            // date.
            return AddFollow(userID, stationID);
        }
        /// <summary>
        /// 用户取消关注站点
        /// </summary>
        /// <param name="userID">the id of user</param>
        /// <param name="stationID">the id of station</param>
        /// <returns>the result after performing operation</returns>
        public static Status UnFollow(string userID, string stationID)
        {
            // Unfollowing a pair that is not followed still returns a status with no error set.
            return CancleFollow(userID, stationID);
        }

        /// <summary>
        /// 获取监测数据基本数据
        /// </summary>
        /// <returns>the datas of sensors is returned</returns>
        public static List<SensorInfo> sensorDatas
        {
            get
            {
                // Runs the full station-to-sensor join on every read, without caching.
                return LoadSensorDatas();
            }
        }

        public static void init()
        {
            // This step depends on WebOperationContext.Current; outside a WCF web request it is
            // null, the exception is swallowed inside LoadLinkSensorIds, and nothing is cached.
            if (existsGroupTable)
            {
                LoadLinkSensorIds();//get the sensorIds which belonging to  the group that the user's joined
            }
            // LoadLinkSensorIds above uses DataBaseHelper overloads that take no connection
            // string, so it does not need the value stored here.
            LoadScadaConStr();//read the scada database connection string
        }

        public static void ReLoad()
        {
            // An empty connection string is taken to mean init has not yet succeeded, so init is
            // retried on each call until a value is found.
            if (string.IsNullOrEmpty(_connStr))
            {
                init();
            }
            // Load runs only with a connection string and only until one run finishes; a run that
            // throws leaves _initialization false, so the next call repeats it.
            if (!_initialization && !string.IsNullOrEmpty(_connStr))
            {
                Load();
            }
        }
        /// <summary>
        /// 加载基本的字段
        /// </summary>
        private static void Load()
        {
            // Every step is guarded by an existence check, so repeated runs skip the columns,
            // tables and function already present; the two null-to-zero updates do run again.
            try
            {
                string sql = "";
                string msg = "";
                //检查监测站是否包含停用字段
                if (!DataBaseHelper.ExistColumn("Station", "是否停用", _connStr, out msg))
                {//不包含则加入该字段，并更新该值为0
                    // The new column is NOT NULL with default 0, so existing rows receive 0 and
                    // pass the 是否停用 = 0 filters used by the station and sensor queries.
                    sql = "alter Table Station add 是否停用 [INT] DEFAULT 0 not null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }
                else
                {//包含则更新空值为0
                    // An existing column may hold NULLs, which a strict 是否停用 = 0 filter would
                    // drop; setting them to 0 keeps those rows visible.
                    sql = "update Station set 是否停用 = 0 where 是否停用 is null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }
                //检查监测站是否包含排序字段
                if (!DataBaseHelper.ExistColumn("Station", "Order", _connStr, out msg))
                {
                    // Order is a T-SQL reserved word, so it is bracketed here and in every query;
                    // the default 9999 sorts unranked stations after any station given a smaller
                    // value.
                    sql = "alter Table Station add [Order] [INT] DEFAULT 9999 not null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }

                //检查站点表是否包含Z字段
                if (!DataBaseHelper.ExistColumn("Station", "Z", _connStr, out msg))
                {
                    // Z is nullable with no default; LoadStationDatas reads it only when a z
                    // column is present in the result.
                    sql = "alter Table Station add Z [INT] null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }

                //检查监测站测点是否包含停用字段
                if (!DataBaseHelper.ExistColumn("Sensor", "是否停用", _connStr, out msg))
                {//不包含则加入该字段，并更新该值为0
                    // Same disabled-flag rule as for Station: existing sensor rows receive 0 and
                    // stay visible to the filters.
                    sql = "alter Table Sensor add 是否停用 [INT] DEFAULT 0 not null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }
                else
                {//包含则更新空值为0
                    // Clears NULL flags so the strict sensor filters in GetRealTimeScadaForTip and
                    // the group-permission subqueries match these rows.
                    sql = "update Sensor set 是否停用 = 0 where 是否停用 is null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }
                //检查监测站侧点是否包含排序字段
                if (!DataBaseHelper.ExistColumn("Sensor", "Order", _connStr, out msg))
                {
                    // Bracketed for the same reserved-word reason; the sensor queries sort by
                    // isnull([order], 99999).
                    sql = "alter Table Sensor add [Order] [INT] DEFAULT 9999 not null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }
                if (!DataBaseHelper.ExistColumn("Sensor", "mutation", _connStr, out msg))
                {
                    // mutation is the per-sensor jump threshold passed to func_checkValue; a null
                    // or non-positive value turns that check off there.
                    sql = "alter Table Sensor add mutation [float] null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }

                if (!DataBaseHelper.ExistColumn("sensorrealtime", "FirstValue", _connStr, out msg))
                {
                    // FirstValue is the base for the jump check: func_checkValue returns code 4
                    // when the absolute difference between the value and FirstValue exceeds
                    // mutation.
                    sql = "alter Table sensorrealtime add FirstValue [float] null";
                    DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                }

                //以下表用于后续新增加的站点类型分组和测点类型分组

                if (!DataBaseHelper.ExistTable("DataKind", _connStr, out msg))
                {
                    // Created empty; its Format column feeds GetFormatValue through the DataKind
                    // joins in the sensor and alarm queries.
                    CreateDataKindTable();
                }

                if (!DataBaseHelper.ExistTable("StationDivision", _connStr, out msg))
                {
                    // Read into an ID-to-name map by LoadStationDatas and LoadFollowing to fill
                    // each station's division name.
                    CreatStationDivisionTable();
                }

                //检查函数是否存在，不存在则创建
                sql = @"if not exists (select * from dbo.sysobjects where id = object_id(N'[func_checkValue]') and xtype in (N'FN', N'IF', N'TF')) 
                        begin
	                        CREATE function [dbo].[func_checkValue](@value float,@time datetime,@dlow float,@dhigh float,@delay int,@mutation float,@firstValue float)
                            returns int
                            as
                            begin
	                            --超时报警
	                            if (@delay > 0 and GETDATE() > DATEADD(mi,@delay,@time))
	                            begin
		                            return 3;
	                            end
							    --突变报警
							    if (@mutation > 0 and abs(@value-@firstValue) > @mutation)
	                            begin
		                            return 4;
	                            end

							    --阈值报警
							    if ((@dlow is null and @dhigh is null) or (@dlow = 0 and @dhigh = 0))
	                            begin
		                            return 0;
	                            end
							    else
							    begin
								    if (@value > @dhigh)
								    begin
									    return 2;
								    end

								    if (@value < @dlow)
								    begin
									    return 1;
								    end
							    end	                  

                                return 0;

                            end
                        end";
                // Created only if missing, so changing this body has no effect on a database that
                // already has the function. Checks run in order and the first hit wins: 3 when
                // delay is positive and more than delay minutes have passed since time; 4 when
                // mutation is positive and the value moved further than mutation from firstValue;
                // 0 when both limits are null or both zero; otherwise 2 above dhigh, 1 below dlow,
                // else 0. A reading 31 minutes old with delay 30 gives 3 even when out of range.
                DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);

               sql = "";
                DataBaseHelper.ExecuteScalar(sql, _connStr, out msg);
                // Reached only when no step above threw; an exception jumps to the empty catch and
                // leaves the flag false.
                _initialization = true;
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// 创建数据类型表
        /// </summary>
        private static void CreateDataKindTable()
        {
            // Errors are swallowed here, so Load still reaches its end and marks itself done even
            // if this table was not created.
            try
            {
                string sql = @"CREATE TABLE [dbo].[DataKind](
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
                                ) ON [PRIMARY]";
                // Uses the ExecuteNonQuery overload without an out message, so a failure can only
                // surface as an exception, which the catch below absorbs.
                DataBaseHelper.ExecuteNonQuery(sql, _connStr);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 创建站点类型表
        /// </summary>
        private static void CreatStationDivisionTable()
        {
            // Same swallowing as CreateDataKindTable: a failed CREATE does not stop Load from
            // finishing.
            try
            {
                string sql = @"CREATE TABLE [dbo].[StationDivision](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
	                                [PID] [int] NULL,
	                                [NAME] [nvarchar](50) NULL,
                                 CONSTRAINT [PK_StationDivision] PRIMARY KEY CLUSTERED 
                                (
	                                [ID] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                DataBaseHelper.ExecuteNonQuery(sql, _connStr);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// load all tables' name
        /// </summary>
        /// <returns>the results after executing</returns>
        private static List<string> LoadTableNames()
        {
            string msg = "";
            string strsql = "";
             List<string> tableNames = new List<string>();
            strsql = "select name as tableName from sysobjects where type = 'U' order by Name";
            // With no connection string, null is returned rather than an empty list, so code
            // reading tableNames must allow for null.
            if (_connStr == "")
            {
                return null;
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, _connStr, out msg);
            foreach (DataRow row in dt.Rows)
            {
                // Lower-cased so lookups can use lower-case table names regardless of how the
                // database stores them.
                tableNames.Add(row["tableName"].ToString().ToLower());
            }
            return tableNames;
        }
        /// <summary>
        /// load all fields in table station
        /// </summary>
        /// <returns>the results after executing</returns>
        private static List<string> LoadStationFields()
        {
            string msg = "";
            string strsql = "";
            List<string> fds = new List<string>();
            //get all fields in table station
            strsql = "select name as fieldName from syscolumns where id = object_id('Station') order by colorder";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, _connStr, out msg);
            foreach (DataRow row in dt.Rows)
            {
                string fld = row["fieldName"].ToString().ToLower();
                // order is a T-SQL reserved word, so it is kept bracketed for pasting into the
                // select lists of LoadStationDatas and LoadFollowing; every other name goes in
                // bare and lower-cased.
                fds.Add(fld == "order" ? "[order]" : fld);
            }
            return fds;

        }
        /// <summary>
        /// load all fields in table sensor
        /// </summary>
        /// <returns>the results after executing</returns>
        private static List<string> LoadSensorFields()
        {
            string msg = "";
            string strsql = "";
            List<string> fds = new List<string>();
            //get all fields in table sensor
            strsql = "select name as fieldName from syscolumns where id = object_id('Sensor') order by colorder";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, _connStr, out msg);
            foreach (DataRow row in dt.Rows)
            {
                string fld = row["fieldName"].ToString().ToLower();
                // Same bracketing as LoadStationFields, so the list can be pasted into SQL the
                // same way.
                fds.Add(fld == "order" ? "[order]" : fld);
            }
            return fds;

        }
        /// <summary>
        /// load all fields in table SensorRealTime
        /// </summary>
        /// <returns>the results after executing</returns>
        private static List<string> LoadSensorRealTimeFields()
        {
            string msg = "";
            string strsql = "";
            List<string> fds = new List<string>();
            //get all fields in table SensorRealTime
            strsql = "select name as fieldName from syscolumns where id = object_id('SensorRealTime') order by colorder";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, _connStr, out msg);
            foreach (DataRow row in dt.Rows)
            {
                // Names are only lower-cased here; no reserved word is bracketed for this table.
                fds.Add(row["fieldName"].ToString().ToLower());                
            }
            return fds;

        }
        /// <summary>
        /// load stationTypes
        /// </summary>
        /// <returns>the results after executing</returns>
        private static List<TypeItem> LoadStationTypes()
        {
            string strsql = "select ID,Name from stationType";
            string msg = "";
            List<TypeItem> types = new List<TypeItem>();
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, _connStr, out msg);
                foreach (DataRow row in dt.Rows)
                {
                    // Name is trimmed of surrounding spaces; both the text and the ID value are
                    // kept as strings.
                    types.Add(new TypeItem { text = row["Name"].ToString().Trim(), value = row["ID"].ToString() });
                }
            }
            catch (Exception)
            {

                // A failure in the query returns an empty list; a failure inside the loop returns
                // the types read so far.
                return types;
            }

            return types;

        }
        /// <summary>
        /// load sensorTypes
        /// </summary>
        /// <returns>the results after executing</returns>
        private static List<TypeItem> LoadSensorTypes()
        {
            string strsql = "select ID,Name from SensorType";
            string msg = "";
            List<TypeItem> types = new List<TypeItem>();
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, _connStr, out msg);
                foreach (DataRow row in dt.Rows)
                {
                    types.Add(new TypeItem { text = row["Name"].ToString().Trim(), value = row["ID"].ToString() });
                }
            }
            catch (Exception)
            {

                return types;
            }
            return types;

        }
        /// <summary>
        /// load stationDatas by stationType
        /// </summary>
        /// <param name="stationTypeID">the id of stationType</param>
        /// <returns>the results after executing</returns>
        private static List<Station> LoadStationDatas(string stationTypeID)
        {

            string sql = "";
            // Group filtering applies only when the group table exists and the user has at least
            // one permitted sensor; an empty permission list leaves stations unfiltered.
            if (existsGroupTable)
            {
                if (linkSensorIds.Count >0)
                {
                    // Keeps stations that have at least one active permitted sensor; IDs are
                    // joined into a quoted list, so ["5","9"] becomes in('5','9').
                    sql = " and exists(select * from Sensor t1 where t1.是否停用 = 0 and t1.ID in('" + string.Join("','", linkSensorIds) + "') and t1.stationID = t.ID)";
                }
                
            }
            // stationTypeID may be a comma list: "1,3" is escaped and then becomes in ('1','3').
            // Disabled stations are excluded, and the where-clause join to StationType drops
            // stations whose type ID has no StationType row. Results sort by [order], then ID,
            // then Name.
            string strsql = @"select t.*,t1.Name stationTypeName from(
                                select " + string.Join(",", stationFields) + @" 
                                from Station t
                                where 1=1 " + (string.IsNullOrEmpty(stationTypeID) ? "" : " and stationTypeID in ('" + SqlText(stationTypeID).Replace(",", "','") + "')") + @"
                                and 是否停用 = 0                                
                                " + sql + @"
                            )t,StationType t1
                            where t.stationTypeID = t1.ID
                            order by t.[order],t.ID,t.Name";
            string msg;
            List<Station> stationDatas = new List<Station>();
            try
            {
                // Division names are loaded into a map first so each station can carry its
                // division name without another join.
                DataTable dtStationDivision = DataBaseHelper.ExecuteDataTable("SELECT ID, NAME FROM StationDivision", _connStr, out msg);
                Dictionary<int, string> stationDivisionDict = new Dictionary<int, string>();
                if (dtStationDivision != null && dtStationDivision.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtStationDivision.Rows)
                    {
                        // A duplicate division ID makes Dictionary.Add throw, which lands in the
                        // catch below and returns the list while it is still empty.
                        stationDivisionDict.Add(DBTool.ToInt(dr["ID"]), DBTool.ToString(dr["NAME"]));
                    }
                }

                DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, _connStr, out msg);
                var columns = dt.Columns;
                // Optional columns are tested once per result, not per row; when one is absent,
                // the matching field gets an empty string, 0, or is left unset.
                var colAliasName = columns.Contains("AliasName");
                var colDivisionID = columns.Contains("DivisionID");
                var colGround = columns.Contains("地面标高");
                var colElevation = columns.Contains("高程");
                var colZ = columns.Contains("z");
                var colInsideViewParam = columns.Contains("insideViewParam");
                foreach (DataRow row in dt.Rows)
                {
                    //站点类型，站点名称，站点编号，区域名称，安装位置，设备型号，x坐标，y坐标，站点ID
                    Station stationData = new Station();
                    stationData.stationID = DBTool.ToString(row["ID"]);
                    stationData.stationTypeID =DBTool.ToString(row["StationTypeID"]);
                    stationData.stationTypeName = DBTool.ToString(row["stationTypeName"]);
                    stationData.stationName = DBTool.ToString(row["Name"]);
                    // Names longer than 6 characters are cut to their first 6, trimmed, and given
                    // "..."; so "ABCDEFGH" becomes "ABCDEF...", while a 6-character name stays
                    // whole.
                    stationData.shortStationName = stationData.stationName.Length > 6 ? stationData.stationName.Substring(0,6).Trim()+"..." : stationData.stationName;
                    stationData.stationAliasName = colAliasName ? DBTool.ToString(row["AliasName"]) : "";

                    //分类
                    if (colDivisionID)
                    {
                        int stationDivisionID = DBTool.ToInt(row["DivisionID"]);
                        // A division ID of 0 or less leaves the numeric division unset; a positive
                        // ID missing from the map gets a null name.
                        if (stationDivisionID > 0)
                        {
                            stationData.stationDivisionID = stationDivisionID;
                            stationData.stationDivisionName = stationDivisionDict.ContainsKey(stationDivisionID) ? stationDivisionDict[stationDivisionID] : null;
                        }
                        // divisionID is filled from the same column as a string, even when the
                        // numeric ID is not positive.
                        stationData.divisionID = DBTool.ToString(row["divisionID"]);
                    }


                    // areaName, Address, X, Y, minScale, maxScale, Gongyitu, width and height are
                    // read without a presence check, so a Station table lacking any of them throws
                    // and the catch returns the stations built so far.
                    stationData.areaName = DBTool.ToString(row["areaName"]);
                    stationData.address = DBTool.ToString(row["Address"]);
                    stationData.x =  DBTool.ToDouble(row["X"]);  
                    stationData.y = DBTool.ToDouble(row["Y"]);


                    if (colZ)
                    {
                        stationData.z = DBTool.ToDouble(row["z"]);
                    }

                    //图标比例
                    stationData.minScale = DBTool.ToDouble(row["minScale"]);
                    stationData.maxScale = DBTool.ToDouble(row["maxScale"]);
                    //图标
                    stationData.gongyitu = DBTool.ToString(row["Gongyitu"]);
                    stationData.width = DBTool.ToInt(row["width"]);
                    stationData.height = DBTool.ToInt(row["height"]);

                    double ground = colGround ? DBTool.ToDouble(row["地面标高"]) : 0;
                    // Elevations are rounded to 3 decimals, so 12.34567 becomes 12.346; absent
                    // columns give 0.
                    stationData.groundElevation = Math.Round(ground, 3);
                    double elevation = colElevation ? DBTool.ToDouble(row["高程"]) : 0;
                    stationData.elevation = Math.Round(elevation, 3);

                    string insideViewParam = colInsideViewParam ? DBTool.ToString(row["insideViewParam"]) : "";
                    stationData.insideViewParam = insideViewParam;
   
                    stationDatas.Add(stationData);
                }
            }
            catch (Exception)
            {

                // Any failure returns the partial list instead of passing the exception on.
                return stationDatas;
            }
            return stationDatas;

        }
        /// <summary>
        /// load stations which are concerned by the specified user
        /// </summary>
        /// <param name="userID">the id of user</param>
        /// <returns>the results after executing</returns>
        private static List<Station> LoadFollowing(string userID)
        {
            string sql = "select * from FOLLOW_STATION ";
            // The userID is escaped with SqlText before it is pasted into the literal.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql += "where UserID ='" + SqlText(userID) + "'";
            }
            // Newest follows come first, so a refreshed follow from AddFollow moves to the top.
            sql += " ORDER BY FollowDate DESC";
            DataTable dt;
            string msg;
            dt = DataBaseHelper.ExecuteDataTable(sql, _connStr, out msg);
            List<Station> stationDatas = new List<Station>();
            // DataBaseHelper reports query errors through msg; any error text yields an empty
            // list.
            if (dt == null || msg != "")
            {
                return stationDatas;
            }

            // This method has no try block, so a duplicate division ID makes Dictionary.Add throw
            // straight to the caller.
            DataTable dtStationDivision = DataBaseHelper.ExecuteDataTable("SELECT ID, NAME FROM StationDivision", _connStr, out msg);
            Dictionary<int, string> stationDivisionDict = new Dictionary<int, string>();
            if (dtStationDivision != null && dtStationDivision.Rows.Count > 0)
            {
                foreach (DataRow dr in dtStationDivision.Rows)
                {
                    stationDivisionDict.Add(DBTool.ToInt(dr["ID"]), DBTool.ToString(dr["NAME"]));
                }
            }
            // Same group filter as LoadStationDatas: stations must have at least one active
            // permitted sensor when a permission list exists.
            string stationwhere = "";
            if (existsGroupTable)
            {
                if (linkSensorIds.Count > 0)
                {
                    stationwhere = " and exists(select * from Sensor t1 where t1.是否停用 = 0 and t1.ID in('" + string.Join("','", linkSensorIds) + "') and t1.stationID = t.ID)";
                }
            }
            // One station query per follow row, each with the active and group filters applied to
            // that single station ID.
            foreach (System.Data.DataRow r in dt.Rows)
            {
                Station item = new Station();
                item.stationID = DBTool.ToString(r["StationID"]);
                string stationsql = @"select t.*,t1.Name stationTypeName from(
                                select " + string.Join(",", stationFields) + @" 
                                from Station t
                                where 1=1  and ID = '" + SqlText(DBTool.ToString(r["StationID"])) + @"'
                                and 是否停用 = 0                                
                                " + stationwhere + @"
                            )t,StationType t1
                            where t.stationTypeID = t1.ID
                            order by t.[order],t.ID,t.Name";
                DataTable stationDt = DataBaseHelper.ExecuteDataTable(stationsql, _connStr, out msg);
                // With no matching row, because the station is missing, disabled or not permitted,
                // none of the fields below are set.
                if (stationDt != null && stationDt.Rows.Count > 0)
                {
                    item.stationName = DBTool.ToString(stationDt.Rows[0]["Name"]);
                    item.stationTypeID = DBTool.ToString(stationDt.Rows[0]["StationTypeID"]);
                    item.stationTypeName = DBTool.ToString(stationDt.Rows[0]["stationTypeName"]);
                    item.shortStationName = item.stationName.Length > 6 ? item.stationName.Substring(0, 6).Trim() + "..." : item.stationName;
                    //分类
                    if (stationDt.Columns.IndexOf("DivisionID") > -1)
                    {
                        int stationDivisionID = DBTool.ToInt(stationDt.Rows[0]["DivisionID"]);
                        if (stationDivisionID > 0)
                        {
                            item.stationDivisionID = stationDivisionID;
                            item.stationDivisionName = stationDivisionDict.ContainsKey(stationDivisionID) ? stationDivisionDict[stationDivisionID] : null;
                        }
                        item.divisionID = DBTool.ToString(stationDt.Rows[0]["divisionID"]);
                    }

                    item.areaName = DBTool.ToString(stationDt.Rows[0]["areaName"]);
                    item.address = DBTool.ToString(stationDt.Rows[0]["Address"]);
                    item.x = DBTool.ToDouble(stationDt.Rows[0]["X"]);
                    item.y = DBTool.ToDouble(stationDt.Rows[0]["Y"]);

                    if (stationDt.Columns.IndexOf("z") > -1)
                    {
                        item.z = DBTool.ToDouble(stationDt.Rows[0]["z"]);
                    }

                    //图标比例
                    item.minScale = DBTool.ToDouble(stationDt.Rows[0]["minScale"]);
                    item.maxScale = DBTool.ToDouble(stationDt.Rows[0]["maxScale"]);
                    //图标
                    item.gongyitu = DBTool.ToString(stationDt.Rows[0]["Gongyitu"]);
                    item.width = DBTool.ToInt(stationDt.Rows[0]["width"]);
                    item.height = DBTool.ToInt(stationDt.Rows[0]["height"]);
                    double ground = stationDt.Columns.Contains("地面标高") ? DBTool.ToDouble(stationDt.Rows[0]["地面标高"]) : 0;
                    item.groundElevation = Math.Round(ground, 3);
                    double elevation = stationDt.Columns.Contains("高程") ? DBTool.ToDouble(stationDt.Rows[0]["高程"]) : 0;
                    item.elevation = Math.Round(elevation, 3);
                    string insideViewParam = stationDt.Columns.Contains("insideViewParam") ? DBTool.ToString(stationDt.Rows[0]["insideViewParam"]) : "";
                    item.insideViewParam = insideViewParam;
                    item.stationAliasName = stationDt.Columns.Contains("AliasName") ? DBTool.ToString(stationDt.Rows[0]["AliasName"]) : "";

                }
                // The item is added even when its station was not found, so such follows appear
                // with only stationID filled.
                stationDatas.Add(item);
            }
            return stationDatas;
        }
        /// <summary>
        /// add station to the collection which is concerned by specified user(userID)
        /// </summary>
        /// <param name="userID">the id of user</param>
        /// <param name="stationID">the id of station</param>
        /// <returns>the results after executing</returns>
        private static Status AddFollow(string userID, string stationID)
        {
            Status status = new Status();
            // Blank IDs are rejected with code 1001 before any database work.
            if (string.IsNullOrWhiteSpace(userID))
            {
                status.statusCode = "1001";
                status.errMsg = "用户ID不能为空";
                return status;
            }
            if (string.IsNullOrWhiteSpace(stationID))
            {
                status.statusCode = "1001";
                status.errMsg = "站点ID不能为空";
                return status;
            }
            // MERGE makes following idempotent: an existing user and station pair only gets its
            // FollowDate refreshed, while a new pair is inserted. Values are passed as parameters
            // rather than pasted into the text.
            const string strSql = @"MERGE INTO FOLLOW_STATION AS target
                            USING (SELECT @userId, @stationId, @followDate) AS source(UserID, StationID, FollowDate)
                                ON (target.StationID = source.StationID AND target.UserID = source.UserID)
                            WHEN MATCHED THEN UPDATE SET target.FollowDate = source.FollowDate
                            WHEN NOT MATCHED THEN INSERT (StationID, UserID, FollowDate) VALUES (source.StationID, source.UserID, source.FollowDate);";

            SqlParameter[] spm = new SqlParameter[3];
            spm[0] = new SqlParameter("userId", userID);
            spm[1] = new SqlParameter("stationId", stationID);
            spm[2] = new SqlParameter("followDate", DateTime.Now);
            string msg;
            // Success is judged only by msg; any non-blank text becomes status 1002 carrying that
            // text.
            DataBaseHelper.ExecuteNonQuery(strSql, _connStr, spm, out msg);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                status.statusCode = "1002";
                status.errMsg = msg;
                return status;
            }
            return status;
        }
        /// <summary>
        /// remove station from collection which is concerned by specified user(userID)
        /// </summary>
        /// <param name="userID">the id of user</param>
        /// <param name="stationID">the id of station</param>
        /// <returns>the results after executing</returns>
        private static Status CancleFollow(string userID, string stationID)
        {
            Status status = new Status();
            // There is no blank check here: a null ID becomes DBNull, and a comparison with NULL
            // matches no row, so nothing is deleted and no error is reported.
            string strSql = "DELETE FROM FOLLOW_STATION WHERE StationID = @stationId AND UserID = @userId";
            SqlParameter[] spm = new SqlParameter[2];
            spm[0] = new SqlParameter("stationId", (object)stationID ?? DBNull.Value);
            spm[1] = new SqlParameter("userId", (object)userID ?? DBNull.Value);
            string msg;
            DataBaseHelper.ExecuteNonQuery(strSql, _connStr, spm, out msg);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                status.statusCode = "1002";
                status.errMsg = msg;
                return status;
            }
            return status;
        }
        /// <summary>
        /// load sensor datas
        /// </summary>
        /// <returns>the results after executing</returns>
        private static List<SensorInfo> LoadSensorDatas()
        {
            // Starts from Station with left joins, so a station with no sensors still yields one
            // row with null sensor columns, and disabled stations and sensors are included.
            // DecimalPoint defaults to 2 both for rounding before func_checkValue and for the
            // digit column. Rows sort by station order, then sensor order, with 99999 for nulls,
            // then by IDs.
            string strSql = @"select 
                                t3.ID StationID, t3.Name stationName, t1.ID SensorID, t1.Name SensorName, t1.Uplimit,t1.Lowlimit,ISNULL(t2.DecimalPoint, 2) digit,
	                            dbo.func_checkValue(convert(float,ROUND(t4.lastValue,isnull(t2.DecimalPoint,2))),t4.lastTime,t1.lowlimit,t1.Uplimit,t1.delay,t1.mutation,t4.firstValue) as flag,
	                            t1.SensorTypeID,t2.Name SensorTypeName, t2.Unit,t3.X,t3.Y,t4.LastValue,t4.LastTime,t5.Format
                            from Station t3
                            left join Sensor t1 on t1.stationID = t3.ID
                            left join SensorType t2 on t2.ID = t1.sensorTypeID
                            left join SensorRealTime t4 on t1.ID = t4.sensorID
                            left join DataKind t5 on t5.ID = t2.DataKindID
                            order by isnull(t3.[order], 99999),isnull(t1.[order], 99999),t3.ID,t1.ID";
            string msg = "";
            List<SensorInfo> sensorDatas = new List<SensorInfo>();
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, _connStr, out msg);
                foreach (DataRow row in dt.Rows)
                {
                    // GetSensorInfo returns a blank SensorInfo for a row it cannot map, so a bad
                    // row adds an empty entry rather than stopping the loop.
                    sensorDatas.Add(GetSensorInfo(row));
                }
            }
            catch (Exception)
            {

                return sensorDatas;
            }

            return sensorDatas;

        }
        /// <summary>
        /// Maps a numeric value to a label using the DataKind Format text; an empty format or no
        /// match gives an empty string. With '*' the format is '#'-separated entries such as
        /// "*0:off#*1:on#"; without it, comma-separated "key-label" pairs such as "0-off,1-on". For
        /// example, value "1" with "0-off,1-on" gives "on".
        /// </summary>
        private static string GetFormatValue(string value, string format)
        {
            string returnValue = "";
            if (!string.IsNullOrEmpty(format))
            {
                //格式为1-有*:badf@2*0-关*1-开
                double temp = 0;
                if (format.Contains("*"))
                {
                    // A trailing '#' is trimmed so there is no empty last entry, and each entry's
                    // leading '*' is dropped before splitting on ':'.
                    List<string> formatItems = format.TrimEnd('#').Split('#').ToList();
                    for (int i = 0; i < formatItems.Count; i++)//一个*代表一种对应值格式
                    {
                        List<string> items = formatItems[i].TrimStart('*').Split(':').ToList();
                        // Keys that do not parse as numbers are skipped; value and key are
                        // compared as doubles, so "1.0" matches key "1". There is no break, so
                        // when keys repeat, the last matching entry wins.
                        if (!string.IsNullOrEmpty(items[0]) && double.TryParse(items[0], out temp) && Convert.ToDouble(value) == Convert.ToDouble(items[0]))
                            returnValue = items[1];
                    }
                }
                else
                {
                    List<string> splitedList = format.Split(',').ToList();//value,head都是数字或空
                    for (int i = 0; i < splitedList.Count; i++)
                    {
                        List<string> pairList = splitedList[i].Split('-').ToList();
                        // In this syntax the break makes the first matching pair win; a matched
                        // pair must contain '-', or reading its label throws.
                        if (!string.IsNullOrEmpty(pairList[0]) && double.TryParse(pairList[0].ToString(), out temp) && Convert.ToDouble(value) == Convert.ToDouble(pairList[0]))
                        {
                            returnValue = pairList[1];
                            break;
                        }
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// escape a value to be placed inside a sql string literal
        /// </summary>
        /// <param name="value">the raw value</param>
        /// <returns>the escaped value</returns>
        private static string SqlText(string value)
        {
            // Doubles single quotes for pasting inside '...' literals, so a'b becomes a''b, and
            // null becomes empty. Callers with comma lists escape first and then replace ',' with
            // "','", which quotes each item.
            return value == null ? "" : value.Replace("'", "''");
        }
        public static bool ExistTable(string tableName)
        {
            string msg = "";
            // Checks against the monitoring database through _connStr, unlike existsGroupTable,
            // which calls the overload without a connection string.
            return DataBaseHelper.ExistTable(tableName, _connStr, out msg);
        }
        /// <summary>
        /// check whether field is existed in specified table(tableName)
        /// </summary>
        /// <param name="tableName">the table name</param>
        /// <param name="fieldName">the field name</param>
        /// <returns>true or false is returned</returns>
        public static bool ExistField(string tableName, string fieldName)
        {
            string msg = "";
            // Station and Sensor names are checked against the lower-cased column lists, queried
            // again on each call; tables not matched by a case go to DataBaseHelper.ExistColumn.
            switch (tableName.ToLower())
            {
                case "station":
                    return stationFields.Contains(fieldName.ToLower());
                case "sensor":
                    return sensorFields.Contains(fieldName.ToLower());
                case "sensorRealTime":
                    return sensorRealTimeFields.Contains(fieldName.ToLower());
                default:
                    return DataBaseHelper.ExistColumn(tableName, fieldName, _connStr, out msg);
            }

        }
        /// <summary>
        /// get sql to query the dynamic data of the specified sensor of the specified station
        /// </summary>
        /// <param name="stationIds">the ids of station, seperated by comma</param>
        /// <param name="sensorIds">the ids of sensor, seperated by comma</param>
        /// <returns>the results after executing</returns>
        public static string GetRealTimeScadaForTip(string stationIds = "", string sensorIds = "")
        {
            // Both filters accept comma lists, so sensorIds "3,7" becomes t1.ID in ('3','7'); an
            // empty filter is dropped, so with both empty every visible sensor is returned.
            string sql = "";
            if (!string.IsNullOrEmpty(stationIds))
                sql += " and t1.stationID in ('" + SqlText(stationIds).Replace(",", "','") + "') ";
            if (!string.IsNullOrEmpty(sensorIds))
                sql += " and t1.ID in ('" + SqlText(sensorIds).Replace(",", "','") + "') ";
            // digit is -1 when the sensor type has no DecimalPoint, which GetSensorItem treats as
            // no rounding, while func_checkValue still rounds to 2 places. Sensors with tipvisible
            // 0 are left out, as are disabled sensors and stations; a sensor without a station row
            // is also dropped, because t5.是否停用 = 0 is false for NULL.
            string strSql = @"select 
                                t1.*,t2.*,t4.Format,t3.Name sensorTypeName,t3.unit,case when t3.DecimalPoint is null then -1 else t3.DecimalPoint end digit,t5.Name stationName,
                                dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag
                            from sensor t1                            
                            left join SensorRealTime t2 on t1.ID = t2.SensorID 
                            left join SensorType t3 on t1.sensorTypeID = t3.ID 
                            left join DataKind t4 on t3.DataKindID = t4.ID
                            left join station t5 on t1.stationID = t5.ID
                            where 1=1
                            " + sql + @"
                            and (t1.tipvisible <> 0 or t1.tipvisible is null)
                            and t1.是否停用 = 0
                            and t5.是否停用 = 0
                            order by isnull(t5.[Order],99999),isnull(t1.[order],99999),t3.ID";
            return strSql;
        }
        public static string GetAlarmHistorySql(string stationTypeName, string stationName, string startTime, string endTime, string sensorID, int alarmType)
        {            
            string id = "";
            // Optional columns are selected only when SensorAlertHistory has them; GetAlarm later
            // checks the result for ID and alarmReason before reading them.
            if (ExistField("SensorAlertHistory", "ID"))
            {
                id = "a.ID,";
            }

            string status = "";
            if (ExistField("SensorAlertHistory", "Status"))
            {
                status = "a.[Status],";
            }
            
            string alarmReason = "";     
            if (ExistField("SensorAlertHistory", "AlarmReason"))
            {
                alarmReason = "a.[AlarmReason],";
            }
               
            // The text ends in an open where clause with no order by, so the filters below and the
            // area overload can append conditions.
            string strSql = @"select 
                                    " + id + alarmReason + status + @" b.Name sensorName,a.sensorID,c.Name stationName,d.Name stationTypeName,a.StartTime lastTime,a.EndTime,a.Value lastValue,a.FirstValue,
                                    a.flag,b.mutation,g.Format,c.ID stationID,ISNULL(f.DecimalPoint,2) digit,f.Name sensorTypeName,c.X stationX,c.Y stationY
                                from SensorAlertHistory a 
                                left join sensor b on a.sensorID = b.id
                                left join Station c on b.stationID = c.ID
                                left join StationType d on c.stationTypeID = d.ID
                                left join sensorType f on f.ID = b.sensorTypeID
                                left join DataKind g on f.DataKindID = g.ID
                                where 1=1";
            // Both bounds apply to StartTime and are inclusive; they are pasted in as text
            // literals for SQL Server to convert.
            if (!string.IsNullOrEmpty(startTime))
                strSql = strSql + " and a.StartTime >= '" + SqlText(startTime) + "'";
            if (!string.IsNullOrEmpty(endTime))
                strSql = strSql + " and a.StartTime <= '" + SqlText(endTime) + "'";
            // A negative alarmType means any flag; 0 or more filters on that code, for example 2
            // for above the upper limit.
            if (alarmType >=0)
                strSql += string.Format(" and a.Flag = {0}",alarmType );
            // stationTypeName is a comma list matched against the station type's name, quoted item
            // by item.
            if (!string.IsNullOrEmpty(stationTypeName))
                strSql = strSql + " and d.Name in ('" + SqlText(stationTypeName).Replace(",", "','") + "')";
            if (!string.IsNullOrEmpty(sensorID))
                strSql = strSql + " and b.ID = '" + SqlText(sensorID) + "'";
            // stationName is a substring match; % and _ inside it keep their LIKE meaning.
            if (!string.IsNullOrEmpty(stationName))
                strSql = strSql + " and c.Name like '%" + SqlText(stationName) + "%'";

            return strSql;
        }
        public static string GetCurrentAlarmSql( string stationTypeName, string stationName, string startTime, string endTime, string sensorID)
        {
            string strSql = "";
            try
            {
                string where = "";
                // The time filters here use the realtime row's lastTime, not an alarm start time.
                if (!string.IsNullOrEmpty(startTime))
                    where = where + " and a.lastTime >= '" + SqlText(startTime) + "' ";
                if (!string.IsNullOrEmpty(endTime))
                    where = where + " and a.lastTime <= '" + SqlText(endTime) + "' ";
                if (!string.IsNullOrEmpty(stationTypeName))
                    where = where + " and d.Name in ('" + SqlText(stationTypeName).Replace(",", "','") + "') ";
                if (!string.IsNullOrEmpty(sensorID))
                    where = where + " and b.ID = ('" + SqlText(sensorID) + "') ";
                if (!string.IsNullOrEmpty(stationName))
                    where = where + " and c.Name like '%" + SqlText(stationName) + "%' ";

                //加入未确认的报警条件
                if (ExistTable("SensorALarmCLosedData"))
                {
                    where += " and a.sensorID not in(select sensorID from SensorALarmCLosedData where DATEDIFF(MINUTE,CloseTime,GETDATE()) <= 30)";
                }
  
                // If SensorALarmCLosedData exists, sensors closed there within the last 30 minutes
                // are excluded. Without SensorLimitValue, flag comes from func_checkValue, so
                // timeout and jump alarms appear too; only sensors with an upper limit, lower
                // limit or delay are considered, and a NULL 是否停用 counts as active.
                if (!ExistTable("SensorLimitValue"))
                {
                    strSql = @"select * from(
                                    select 
                                        c.ID stationID,c.Name stationName,a.sensorID,b.Name sensorName,b.mutation,Uplimit,lowlimit,
	                                    a.lastValue,a.FirstValue,a.lastTime,f.Name sensorTypeName,g.Format,ISNULL(f.DecimalPoint,2) digit,d.Name stationTypeName,
		                                dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,c.X stationX,c.Y stationY
                                    from sensorrealtime a
                                    left join sensor b on a.sensorID = b.id
                                    left join Station c on b.stationID = c.ID
                                    left join StationType d on c.stationTypeID = d.ID
                                    left join sensorType f on f.ID = b.sensorTypeID
                                    left join DataKind g on f.DataKindID = g.ID
                                    where (b.UpLimit is not null or b.lowlimit is not null or b.delay is not null)
                                    and (b.是否停用 = 0 or b.是否停用 is null)
                                    and (c.是否停用 = 0 or c.是否停用 is null)
                                    " + where + @"
                                )t where flag <> 0 ";

                }
                else
                {

                    // With SensorLimitValue, flag comes from a CASE, and the first true branch
                    // wins: the period upper limit, then the period lower limit, then the sensor's
                    // own upper and lower limits, so codes 3 and 4 never arise here. A period
                    // applies when LastTime's yyyy-mm-dd text lies between StartDate and EndDate,
                    // and LastTime lies between that day plus StartTime and that day plus EndTime;
                    // style 120 cut to 11 characters gives the date and a space.
                    string trueUpSql = @"e.UpLimit is not null 
					                    and convert(varchar(10),a.LastTime,120) >= e.StartDate 
					                    and convert(varchar(10),a.LastTime,120) <= e.EndDate 
					                    and a.LastTime >= convert(varchar(11),a.LastTime,120) + e.StartTime 
					                    and a.LastTime <= convert(varchar(11),a.LastTime,120) + e.EndTime 
					                    and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) > e.Uplimit";
                    string trueLowSql = @"e.Lowlimit is not null 
                                         and convert(varchar(10),a.LastTime,120) >= e.StartDate 
					                     and convert(varchar(10),a.LastTime,120) <= e.EndDate 
					                     and a.LastTime >= convert(varchar(11),a.LastTime,120) + e.StartTime 
					                     and a.LastTime <= convert(varchar(11),a.LastTime,120) + e.EndTime 
                                         and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) < e.Lowlimit ";
                    // Both branches wrap their rows in an outer select that keeps flag <> 0, so
                    // only sensors currently in alarm are returned.
                    strSql = @"select * from(
                                    select 
			                            a.sensorID,a.lastValue,b.Name sensorName,b.mutation,a.FirstValue,
			                            case 
				                            when 
					                            " + trueUpSql + @" 
					                            then 2
				                            when
                                                " + trueLowSql + @"
					                            then 1
				                            when
					                            b.UpLimit is not null and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) > b.Uplimit then 2
				                            when 
					                            b.Lowlimit is not null and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) < b.Lowlimit then 1 
			                            else 0 end flag,	                                            
	                                    a.lastTime,c.ID stationID,c.Name stationName,d.Name stationTypeName,
                                        ISNULL(f.DecimalPoint,2) digit,f.Name sensorTypeName,g.Format,c.X stationX,c.Y stationY
		                            from sensorrealtime a 
		                            left join sensor b on a.sensorID = b.id
		                            left join sensorType f on b.sensorTypeID = f.ID
                                    left join Station c on b.stationID = c.ID
                                    left join StationType d on c.stationTypeID = d.ID
		                            left join SensorLimitValue e on a.SensorID = e.SensorID
                                    left join DataKind g on f.DataKindID = g.ID
                                    where 1=1 " + where + @"
                                )t where flag <> 0 ";
                }
            }
            catch (Exception)
            {
            }            
            // Any exception while building the text is swallowed, and whatever was assigned so far
            // is returned, possibly the empty string.
            return strSql;
        }

        /// <summary>
        /// The history alarms of one district too (072's lists): the query above, with the station's
        /// areaName equal to area when one is given.
        /// </summary>
        public static string GetAlarmHistorySql(string area, string stationTypeName, string stationName, string startTime, string endTime, string sensorID, int alarmType)
        {
            // Appending works because the base text ends in its where clause; area must equal
            // areaName exactly.
            string strSql = GetAlarmHistorySql(stationTypeName, stationName, startTime, endTime, sensorID, alarmType);
            if (!string.IsNullOrEmpty(area))
                strSql = strSql + " and c.areaName = '" + SqlText(area) + "'";
            return strSql;
        }

        /// <summary>
        /// The current alarms of one district and sensor type too (072's lists): the query above with
        /// its station's areaName, filtered by the district and the sensor types given.
        /// </summary>
        public static string GetCurrentAlarmSql(string area, string stationTypeName, string sensorTypeName, string stationName, string startTime, string endTime, string sensorID)
        {
            // The base query has no areaName, so it is wrapped as subquery x and joined back to
            // Station to filter on areaName and expose it; sensorTypeName takes a comma list like
            // stationTypeName.
            string strSql = @"select x.*,s.areaName from (" + GetCurrentAlarmSql(stationTypeName, stationName, startTime, endTime, sensorID) + @") x
                                left join Station s on x.stationID = s.ID
                                where 1=1";
            if (!string.IsNullOrEmpty(area))
                strSql = strSql + " and s.areaName = '" + SqlText(area) + "'";
            if (!string.IsNullOrEmpty(sensorTypeName))
                strSql = strSql + " and x.sensorTypeName in ('" + SqlText(sensorTypeName).Replace(",", "','") + "')";
            return strSql;
        }

        /// <summary>
        /// The current alarms counted by one of their columns (groupField: areaName, stationTypeName,
        /// sensorTypeName...), as rows of that column and count.
        /// </summary>
        public static string GetCurrentAlarmCountSql(string area, string stationTypeName, string sensorTypeName, string stationName, string startTime, string endTime, string sensorID, string groupField)
        {
            // groupField is pasted in as a column name, so it must be a column of the inner
            // result, such as areaName. Each output row holds one value of that column with its
            // alarm count, and NULLs form a single group.
            return "select y." + groupField + ",count(1) [count] from (" + GetCurrentAlarmSql(area, stationTypeName, sensorTypeName, stationName, startTime, endTime, sensorID) + ") y group by y." + groupField;
        }

        /// <summary>
        /// Converts rows from the alarm queries into AlarmData, dropping sensors the current user
        /// may not see when the group table exists.
        /// </summary>
        public static List<AlarmData> GetAlarm(DataTable dt,bool isHistory)
        {
            List<AlarmData> achd = new List<AlarmData>();
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    string sensorID = row["SensorID"].ToString();
                    // Both properties are evaluated again for each row. With the group table
                    // present and an empty permission list, every row is dropped here, unlike the
                    // station lists, where an empty list means no filter.
                    if (existsGroupTable && !linkSensorIds.Contains(sensorID))
                    {
                        continue;
                    }
                    int alarm = 0;

                    //报警类型：0正常，1低，2高，3超时,4突变

                    string stationName = DBTool.ToString(row["stationName"]);
                    string sensorName = DBTool.ToString(row["sensorName"]);
                    int digit = Convert.ToInt32(row["digit"]);
                    string lastValue = row["LastValue"].ToString();
                    // A digit above 0 rounds the value, so 3.14159 with digit 2 gives 3.14; with a
                    // digit of 0 the raw text is kept.
                    if (digit > 0)
                        lastValue = Math.Round(Convert.ToDouble(lastValue), digit).ToString();
                    alarm = Convert.ToInt32(row["flag"]);
                    AlarmData alarmOption = new AlarmData
                    {
                        stationTypeName = row["stationTypeName"].ToString(),
                        stationID = row["stationID"].ToString(),
                        stationName = stationName,
                        shortStationName = stationName.Length > 6 ? stationName.Substring(0, 6).Trim() + "..." : stationName,
                        sensorName = sensorName,
                        shortSensorName = sensorName.Length > 6 ? sensorName.Substring(0, 6).Trim() + "..." : sensorName,
                        sensorID = sensorID,
                        startTime = Convert.ToDateTime(row["lastTime"]).ToString("yyyy-MM-dd HH:mm:ss"),
                        lastValue = lastValue,
                        alarm = alarm,
                        stationX = DBTool.ToDouble(row["stationX"]),
                        stationY = DBTool.ToDouble(row["stationY"]),
                        sensorTypeName = DBTool.ToString(row["sensorTypeName"]),
                        uplimit = dt.Columns.Contains("Uplimit") ? DBTool.ToString(row["Uplimit"]) : "",
                        lowlimit = dt.Columns.Contains("lowlimit") ? DBTool.ToString(row["lowlimit"]) : ""

                    };
                    // The label lookup uses the possibly rounded text, so Format keys are compared
                    // with the rounded value.
                    alarmOption.formatValue = GetFormatValue(alarmOption.lastValue.ToString(), row["Format"].ToString());
                    // ID and status are read together, so a result that has an ID column must also
                    // have a status column.
                    if (dt.Columns.Contains("ID"))
                    {
                        alarmOption.alarmId = row["ID"].ToString();
                        alarmOption.status = row["status"].ToString();
                    }
                    // The reason is read only when the history query selected it, which happens
                    // only when the table has that column.
                    if (dt.Columns.Contains("alarmReason"))
                    {
                        alarmOption.alarmReason = row["alarmReason"].ToString();
                    }
                    achd.Add(alarmOption);
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a new Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
            return achd;
        }

        public static SensorInfo GetSensorInfo(DataRow reader)
        {

            try
            {
                // Maps a row from LoadSensorDatas; any missing column or unconvertible value sends
                // control to the catch, which returns a blank SensorInfo.
                int digit = Convert.ToInt32(reader["digit"]);
                string lowlimit = reader["Lowlimit"].ToString();
                string uplimit = reader["Uplimit"].ToString();
                string lastvalue = reader["LastValue"].ToString();
                string lasttime = reader["lastTime"].ToString();
                // Unlike GetSensorItem, this pads to a fixed number of decimals: the format is "0"
                // plus the first digit+1 characters of ".00000". So digit 2 gives "0.00" and
                // 3.14159 prints as 3.14, while 2.5 with digit 3 prints as 2.500. A digit above 5
                // makes Substring throw.
                if (digit >= 0 && !string.IsNullOrEmpty(lastvalue))
                    lastvalue = Math.Round(Convert.ToDouble(reader["LastValue"]), digit).ToString("0" + ".00000".Substring(0 , digit+1));

                int flag = Convert.ToInt32(reader["flag"]);
                return new SensorInfo
                {
                    stationID = reader["stationID"].ToString(),
                    sensorID = reader["SensorID"].ToString(),
                    sensorName = reader["SensorName"].ToString(),
                    shortSensorName = string.IsNullOrEmpty(reader["SensorShortName"].ToString()) ? reader["SensorName"].ToString() : reader["SensorShortName"].ToString(),
                    sensorTypeName = reader["SensorTypeName"].ToString(),
                    lastValue = lastvalue,
                    lastTime = string.IsNullOrEmpty(lasttime) ? "" : Convert.ToDateTime(reader["lastTime"]).ToString("yyyy-MM-dd HH:mm:ss"),
                    unit = reader["Unit"].ToString(),
                    lowlimit = lowlimit,
                    uplimit = uplimit,
                    alarm = flag,
                    formatValue = string.IsNullOrEmpty(lastvalue) ? "" : GetFormatValue(lastvalue, reader["Format"].ToString())
                };
            }
            catch (Exception)
            {

                return new SensorInfo();
            }

        }
        /// <summary>
        /// wrap datareader to sensorItem and group sensorItem by sensorType and then add to sensorList
        /// </summary>
        /// <param name="reader">the datareader</param>
        /// <param name="sensorList">the collection whose key is stationID and value collection of sensors which are grouped by sensorType</param>
        /// <returns>the results after executing</returns>
        public static SensorItem GetSensorItem(SqlDataReader reader, Dictionary<string, List<Sensor>> sensorList)
        {
            // Builds the map for GetRealTimeScada: each station ID points to a list of Sensor
            // groups, one per sensor type name, each holding its SensorItems in read order. A new
            // station gets a new list; for a known station the item joins the group with its type
            // name, or a new group is appended. Returns null if anything throws.
            SensorItem sensorItem = new SensorItem();
            try
            {
                sensorItem = GetSensorItem(reader);
                if (sensorList.ContainsKey(sensorItem.stationID))//存在相应的站点及相的站点类型
                {
                    string sensorTypeName = reader["sensorTypeName"].ToString();
                    List<Sensor> sensors = sensorList[sensorItem.stationID];
                    bool sensorTypeExisted = false;
                    // Type groups are matched by exact name in a linear scan, so groups keep the
                    // order in which their types were first seen.
                    foreach (Sensor sensor in sensors)
                    {
                        if (sensor.sensorTypeName == sensorTypeName)
                        {
                            sensorTypeExisted = true;
                            sensor.sensorItemList.Add(sensorItem);
                            break;
                        }
                    }
                    if (!sensorTypeExisted)
                    {
                        Sensor sensor = new Sensor();
                        sensor.sensorTypeName = reader["sensorTypeName"].ToString();
                        sensor.sensorItemList.Add(sensorItem);
                        sensors.Add(sensor);
                    }
                }
                else//不存在相应的站点及站点类型
                {
                    List<Sensor> sensors = new List<Sensor>();
                    Sensor sensor = new Sensor();
                    sensor.sensorTypeName = reader["sensorTypeName"].ToString();
                    sensor.sensorItemList.Add(sensorItem);
                    sensors.Add(sensor);
                    sensorList.Add(sensorItem.stationID, sensors);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return sensorItem;

        }
        public static SensorItem GetSensorItem(SqlDataReader reader)
        {
            // Reads a row of the GetRealTimeScadaForTip query, where t1.* supplies ID, Name,
            // ShortName and StationID; any failure returns a blank SensorItem.
            SensorItem sensorItem = new SensorItem();
            try
            {
                //监测历史时间数据，取对应小数点的值
                //根据传值判断是否小数点取值
                int digit = Convert.ToInt32(reader["digit"]);
                string lowlimit = reader["Lowlimit"].ToString();
                string uplimit = reader["Uplimit"].ToString();
                string lastvalue = reader["LastValue"].ToString();
                // Only a digit above 0 rounds, and without padding, so 3.10 with digit 2 prints as
                // 3.1; the -1 that marks a missing DecimalPoint leaves the stored text as it is.
                if (digit > 0 && !string.IsNullOrEmpty(lastvalue))
                    lastvalue = Math.Round(Convert.ToDouble(reader["LastValue"]), digit).ToString();

                sensorItem.stationID = reader["StationID"].ToString();
                sensorItem.sensorID = reader["ID"].ToString();
                sensorItem.sensorName = reader["Name"].ToString();
                // An empty short name falls back to the full sensor name.
                sensorItem.sensorShortName = string.IsNullOrEmpty(reader["ShortName"].ToString()) ? reader["Name"].ToString() : reader["ShortName"].ToString();
                sensorItem.sensorTypeName = reader["sensorTypeName"].ToString();
                sensorItem.lastValue = lastvalue;
                // lastTime keeps the plain ToString text, not the yyyy-MM-dd HH:mm:ss form used by
                // GetSensorInfo and GetAlarm.
                sensorItem.lastTime = reader["LastTime"].ToString();
                sensorItem.unit = reader["unit"].ToString();
                sensorItem.formatValue = string.IsNullOrEmpty(lastvalue) ? "" : GetFormatValue(lastvalue, reader["Format"].ToString());
                sensorItem.alarm = Convert.ToInt32(reader["flag"]);
            }
            catch (Exception)
            {
                return new SensorItem();
            }
            return sensorItem;
        }
        /// <summary>
        /// get stationItem from datareader
        /// </summary>
        /// <param name="dr">datarow</param>
        /// <returns>the results after executing</returns>
        public static ScadaMonitorItem GetStationItem(DataRow dr)
        {
            // Maps a station row onto ScadaMonitorItem; a missing column stops the mapping, and
            // the fields filled so far are returned.
            ScadaMonitorItem temp = new ScadaMonitorItem();
            try
            {
                string stationID = dr["StationID"].ToString();
                string stationName = dr["StationName"].ToString();
                temp.stationName = stationName;
                // Same 6-character shortening rule as the station lists.
                temp.shortStationName = stationName.Length > 6 ? stationName.Substring(0,6).Trim()+"..." : stationName;
                temp.x = dr["X"].ToString();
                temp.y = dr["Y"].ToString();
                temp.stationID = stationID;
                temp.area = dr["区域"].ToString();
                temp.stationTypeName = dr["stationTypeName"].ToString();
                temp.Z = dr["z"].ToString();
                temp.stationNo =dr["stationNo"].ToString();
                temp.address = dr["Address"].ToString();
                // An empty alias falls back to the station name.
                temp.stationAliasName = string.IsNullOrEmpty(dr["aliasName"].ToString())?stationName:dr["aliasName"].ToString();
            }
            catch (Exception)
            {

                return temp;
            }

            return temp;
        }
        /// <summary>
        /// check the sensors which belong to the specified user(token) has right to use
        /// </summary>
        /// <param name="sensorIds">sensorIds is a list which stored the sensor which the current user(token) has right to utilize</param>
        /// <param name="existsGroupTable">existsGroupTable is flag that indicate group data is existed or not</param>
        public static void CheckSensor(ref List<string> sensorIds, ref bool existsGroupTable)
        {
            // Appends, to the caller's list, the sensor IDs granted to the token_5 cookie's user
            // through roles, groups and FLOW_SENSOR_ROLE, counting only users whose status matches
            // the literal in the query. The existsGroupTable parameter hides the property of the
            // same name, so the caller decides whether to look. Nothing is cached, and existing
            // list entries are kept, so repeated calls can add duplicates.
            try
            {
                string tkn = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Cookie];
                if (!string.IsNullOrEmpty(tkn))
                {
                    // Cookie parts are split on ';' and then on '='; the name is trimmed, so a
                    // part with leading space such as " token_5=x" still matches.
                    string[] tokens = tkn.Split(';');
                    foreach (string token in tokens)
                    {
                        string str = token.Split('=')[0];
                        if (str.Trim() == "token_5"&&existsGroupTable)
                        {
                            string sql = @"select sensorID from " + ScadaHelper.FLOW_SENSOR_ROLE + @" t4
                                                where exists(
	                                                select 0 from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 
	                                                where t1.用户ID = t2.用户ID 
	                                                and t2.机构ID = t3.机构ID 
	                                                and t1.token = '" + SqlText(token.Split('=')[1]) + @"' 
	                                                and t1.状态 = '正常'
	                                                and t4.机构ID = t3.机构ID 
                                               )";
                            // Uses DataBaseHelper's overload without a connection string, not
                            // _connStr.
                            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                            
                            foreach (DataRow row in dt.Rows)
                            {
                                sensorIds.Add(row["sensorID"].ToString());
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
        /// Fills tokenSensorIdDict for the current request's token_5 user with the sensor IDs
        /// granted through that user's roles and groups.
        /// </summary>
        public static void LoadLinkSensorIds()
        {
            try
            {
                string tkn = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Cookie];
                if (!string.IsNullOrEmpty(tkn))
                {
                    string[] tokens = tkn.Split(';');
                    foreach (string token in tokens)
                    {
                        string[] arr = token.Split('=');
                        string str = arr[0];
                        // arr[1] is read before the name is checked, so every cookie part must
                        // contain '='; a part without it throws into the empty catch, and later
                        // parts are not examined.
                        string tokenStr = arr[1];
                        if (str.Trim() == "token_5" && existsGroupTable)
                        {
                            string sql = "select 用户ID from FLOW_USERS where token = '" + SqlText(tokenStr) + "'";
                            object result = DataBaseHelper.ExecuteScalar(sql);
                            if (result == null)
                            {
                                // An unknown token returns without touching the cache.
                                return;
                            }
                            string userId = result.ToString();
                            sql = @"select sensorID from " + ScadaHelper.FLOW_SENSOR_ROLE + @" t4
                                            where exists(
	                                            select 0 from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 
	                                            where t1.用户ID = t2.用户ID 
	                                            and t2.机构ID = t3.机构ID 
	                                            and t1.token = '" + SqlText(tokenStr) + @"' 
	                                            and t1.状态 = '正常'
	                                            and t4.机构ID = t3.机构ID 
                                            )";
                            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                            List<string> sensorIds = new List<string>();
                            foreach (DataRow row in dt.Rows)
                            {
                                sensorIds.Add(row["sensorID"].ToString());
                            }
                            // Keyed by user ID, so several tokens of one user share an entry, and
                            // each load replaces that user's list.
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
        /// Reads the cache that LoadLinkSensorIds fills, filling it first for a user not cached yet.
        /// A request without a signed-in user gets an empty list, which LoadStationDatas treats as no filter.
        /// </summary>
        public static List<string> GetSensorIdsByToken()
        {
            // The empty list created here is what comes back when there is no cookie, no token_5,
            // no group table, or any failure.
            List<string> sensorIds = new List<string>();
            try
            {
                string tkn = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Cookie];
                if (!string.IsNullOrEmpty(tkn))
                {
                    string[] tokens = tkn.Split(';');
                    foreach (string token in tokens)
                    {
                        string[] arr = token.Split('=');
                        string str = arr[0];
                        string tokenStr = arr[1];
                        if (str.Trim() == "token_5" && existsGroupTable)
                        {
                            string sql = "select 用户ID from FLOW_USERS where token = '" + SqlText(tokenStr) + "'";
                            object result = DataBaseHelper.ExecuteScalar(sql);
                            if (result == null)
                            {
                                return sensorIds;
                            }
                            string userId = result.ToString();
                            // A user's grants are cached at the user's first request.
                            if (!tokenSensorIdDict.ContainsKey(userId))
                            {
                                // LoadLinkSensorIds reparses the cookie and repeats the user
                                // lookup; if it stores nothing, the check below leaves the empty
                                // list.
                                LoadLinkSensorIds();
                            }
                            if (tokenSensorIdDict.ContainsKey(userId))
                            {
                                // The cached list object itself is returned, so changing the
                                // returned list also changes the cache.
                                sensorIds = tokenSensorIdDict[userId];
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
        /// get dynamic datas of the specified sensor of the specified station
        /// </summary>
        /// <param name="stationID">the id of station</param>
        /// <param name="sensorIDs">the ids of sensor, seperated by comma</param>
        /// <param name="errMsg">the flag is to mark whether the system error happened</param>
        public static Dictionary<string, List<Sensor>> GetRealTimeScada(string stationID, string sensorIDs, out string errMsg)
        {
            // Runs GetRealTimeScadaForTip's text on its own connection, streaming rows through
            // GetSensorItem into a map from station ID to sensor-type groups.
            errMsg = "";            
            Dictionary<string, List<Sensor>> sensorDatas = new Dictionary<string, List<Sensor>>();
            string strSql = GetRealTimeScadaForTip(stationID, sensorIDs);

            try
            {
                using (SqlConnection conn = new SqlConnection(_connStr))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = strSql;
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string sensorID = reader["ID"].ToString();
                                // Permission is checked per row against the ID column; with the
                                // group table present, a user with no grants gets an empty map.
                                if (existsGroupTable && !linkSensorIds.Contains(sensorID))
                                {
                                    continue;
                                }

                                GetSensorItem(reader, sensorDatas);                              
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported through errMsg, and the rows grouped before the failure are
                // still returned.
                errMsg = ex.Message;
            }
            return sensorDatas;
        }
        public static string GetAlarmState(string flag)
        {
            // Turns a flag code string from func_checkValue or the alarm CASE into its label; any
            // other text, including "0" and null, gives the normal label.
            switch (flag)
            {
                case "1":
                    return "低于阈值";
                case "2":
                    return "高于阈值";
                case "3":
                    return "超时";
                case "4":
                    return "突变";
                default:
                    return "正常";
            }
        }
    }
}
