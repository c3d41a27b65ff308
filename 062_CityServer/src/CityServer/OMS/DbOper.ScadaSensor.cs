/*
 * Static data-access methods on the partial DbOper class that run SQL Server commands against the
 * SCADA connection, the workflow connection, the default connection or a connection string passed
 * in by the caller. They cover station and sensor create, update and delete, fuzzy lookups, paged
 * history and real-time queries with matching count methods, schema listing, and the LDAP setting
 * kept in SYSDATADICTIONARY. Most methods write the class's shared static sql member and then pass
 * it to ExecuteNonQuery, ExecuteDataTable or ExecuteScalar, so each statement must be fully built
 * before that call. Several methods first check for a column with ExistColumn and add it with
 * ALTER TABLE if it is missing, because the statement that follows refers to it.
 */
using CityServer.Common;
using CityServer.DataEngineOP.CKH;
using CityServer.DataTypes;
using CityServer.DataTypes.Configuration;
using CityServer.DataTypes.VirtualCollaboration;
using CityServer.Lawer;
using CityServer.Util;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.DirectoryServices;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.Web;
using System.Windows.Forms;
using System.Xml.Linq;
using Peldavia.Common;

namespace CityServer.OMS
{
    public partial class DbOper
    {
        #region scada图形化接口
        /// <summary>
        /// Stores a map position and GIS identifiers on one Station row. The three column checks
        /// run first so that the UPDATE below never refers to a column the table lacks; each
        /// missing column is added as nullable varchar(max). Nothing changes when no row has the
        /// given id.
        /// </summary>
        public static void ScadaHookUpStation(string id,string x,string y,string gisNum,string gisLayer,string oid)
        {
            //新增gisNum,gisLayer
            string error;
            bool exist = DataBaseHelper.ExistColumn("Station", "gisNum", ConnectionStringManager.SCADAConnectionString, out error);
            if (!exist)
            {
                sql = "alter Table Station add gisNum varchar(max) null";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out error);
            }

            bool exist1 = DataBaseHelper.ExistColumn("Station", "gisLayer", ConnectionStringManager.SCADAConnectionString, out error);
            if (!exist1)
            {
                sql = "alter Table Station add gisLayer varchar(max) null";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out error);
            }

            bool exist2 = DataBaseHelper.ExistColumn("Station", "OID", ConnectionStringManager.SCADAConnectionString, out error);
            if (!exist2)
            {
                sql = "alter Table Station add OID varchar(max) null";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out error);
            }

            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[6];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@id", id);
            // Each of the five value arguments follows the same rule: null or "" is bound as
            // DBNull, so passing an empty string sets the column to NULL rather than storing "".
            if (!string.IsNullOrEmpty(x))
            {
                paramSet[1] = new System.Data.SqlClient.SqlParameter("@x", x);
            }
            else paramSet[1] = new System.Data.SqlClient.SqlParameter("@x", DBNull.Value);

            if (!string.IsNullOrEmpty(y))
            {
                paramSet[2] = new System.Data.SqlClient.SqlParameter("@y", y);
            }
            else paramSet[2] = new System.Data.SqlClient.SqlParameter("@y", DBNull.Value);

            if (!string.IsNullOrEmpty(gisNum))
            {
                paramSet[3] = new System.Data.SqlClient.SqlParameter("@gisNum", gisNum);
            }
            else paramSet[3] = new System.Data.SqlClient.SqlParameter("@gisNum", DBNull.Value);

            if (!string.IsNullOrEmpty(gisLayer))
            {
                paramSet[4] = new System.Data.SqlClient.SqlParameter("@gisLayer", gisLayer);
            }
            else paramSet[4] = new System.Data.SqlClient.SqlParameter("@gisLayer", DBNull.Value);

            if (!string.IsNullOrEmpty(oid))
            {
                paramSet[5] = new System.Data.SqlClient.SqlParameter("@oid", oid);
            }
            else paramSet[5] = new System.Data.SqlClient.SqlParameter("@oid", DBNull.Value);

            // All five columns are written together, so any argument the caller leaves empty sets
            // its column to NULL. There is no partial update.
            sql = "update Station set X = @x,Y = @y,gisNum = @gisNum,gisLayer = @gisLayer,OID = @oid";
            sql += " where ID = @id";

            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// Issues a single delete against Station by ID. Sensor rows whose stationID points at this
        /// station are not touched by this method.
        /// </summary>
        public static void ScadaDeleteStation(string id)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@id", id);

            sql = " delete from Station  where ID = @id";

            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// 模糊查询站点
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static System.Data.DataTable ScadaFindStation(string key)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            // The wildcards are added to the parameter value, not to the SQL text. For example,
            // key "ab" becomes "%ab%" and matches any station name containing "ab". A null key
            // gives "%%", which matches every non-null name.
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@key", "%" + key + "%");

            // The comma join keeps only stations whose StationTypeID matches a StationType row.
            // parentID and parentName here are the station's type.
            sql = "select t1.ID,t1.Name,t2.ID parentID,t2.Name parentName from Station t1,StationType t2 where t1.StationTypeID = t2.ID and t1.name like @key";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        public static System.Data.DataTable ScadaGetSensorType()
        {
            // The left join keeps sensor types that have no sensors. count(t2.ID) ignores the
            // NULLs from unmatched rows, so such a type reports a count of 0.
            sql = "select t1.ID,t1.Name,t1.Unit,t1.DecimalPoint,count(t2.ID) count from SensorType t1 left join Sensor t2 on t1.ID = t2.sensorTypeID group by t1.ID,t1.Name,t1.Unit,t1.DecimalPoint order by ID";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString);
        }

        /// <summary>
        /// 查找传感器
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable ScadaGetSensor(string stationID,string sensorTypeID)
        {
            //新增alarmState列
            string error;
            // The select below lists alarmState, so the column is added first on databases that do
            // not have it yet.
            bool exist = DataBaseHelper.ExistColumn("Sensor", "alarmState", ConnectionStringManager.SCADAConnectionString, out error);
            if (!exist)
            {
                string ntCommand = "alter Table Sensor add alarmState varchar(max) null";
                DataBaseHelper.ExecuteScalar(ntCommand, ConnectionStringManager.SCADAConnectionString, out error);
            }

            // Both parameters are always attached, even when the SQL built below does not
            // reference them.
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[2];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@stationID", stationID);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@sensorTypeID", sensorTypeID);

            sql = "select ID,Name,ShortName,Uplimit,Lowlimit,stationID,sensorTypeID,是否停用 TipVisible,alarmState from Sensor where 1=1 ";
            // "-1" is a special value. It limits the result to the station with the smallest ID,
            // and in that case sensorTypeID is ignored.
            if (stationID == "-1") sql += " and stationID = (select top 1 ID from Station order by ID)";
            else
            {
                // The format string has no placeholder, so the text is appended unchanged and the
                // value is supplied through @stationID. The same applies to @sensorTypeID on the
                // next line.
                if (!string.IsNullOrEmpty(stationID)) sql += string.Format("and stationID = @stationID ", stationID);
                if (!string.IsNullOrEmpty(sensorTypeID)) sql += string.Format("and sensorTypeID = @sensorTypeID ", sensorTypeID);
            }
            // "where 1=1 " lets every optional filter start with "and". The trailing spaces on
            // each fragment keep "order by" separated from the text before it.
            sql += "order by ID";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        public static System.Data.DataTable ScadaGetSensorGroups()
        {
            // The comma join drops sensors whose stationID matches no station. Ordering by
            // StationID places the sensors of each station next to each other.
            sql = "select t1.stationID,t2.Name StationName,t1.ID,t1.Name,t1.ShortName,t1.Uplimit,t1.Lowlimit,t1.sensorTypeID,t1.是否停用 TipVisible from Sensor t1,Station t2 where 1=1 and t1.stationID = t2.ID order by StationID";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString);
        }

        public static System.Data.DataTable GetSensorInfo(string id)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@id", id);

            // select * returns every column, including ones added at run time such as alarmState.
            sql = "select * from Sensor where ID = @id";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// 模糊查找传感器监测点
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static System.Data.DataTable ScadaFindSensor(string key)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@key", "%" + key + "%");

            // Matches on either the sensor name or the sensor ID. Unlike ScadaFindStation,
            // parentID and parentName here are the owning station, not a type.
            sql = "select t2.ID,t2.Name,t1.ID parentID,t1.Name parentName from Station t1,Sensor t2 where t1.ID = t2.StationID and (t2.name like @key or t2.ID like @key)";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        public static void ScadaAddSensor(string id,string name,string shortName,string uplimit,string lowlimit,string tipVisible,string stationID,string sensorTypeID)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;

            paramSet = new System.Data.SqlClient.SqlParameter[8];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@id", id);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@name", name);
            paramSet[2] = new System.Data.SqlClient.SqlParameter("@shortName", shortName);
            paramSet[3] = new System.Data.SqlClient.SqlParameter("@uplimit", uplimit);
            paramSet[4] = new System.Data.SqlClient.SqlParameter("@lowlimit", lowlimit);
            // The flag is inverted when stored: tipVisible "0" writes 1 into 是否停用, and any other
            // value, including null, writes 0.
            paramSet[5] = new System.Data.SqlClient.SqlParameter("@tipVisible", tipVisible == "0" ? 1 : 0);
            paramSet[6] = new System.Data.SqlClient.SqlParameter("@stationID", stationID);
            paramSet[7] = new System.Data.SqlClient.SqlParameter("@sensorTypeID", sensorTypeID);

            // alarmState and ConName are not part of this insert, so a new sensor starts without
            // them.
            sql = @"insert into Sensor(ID,Name,ShortName,uplimit,lowlimit,是否停用,stationID,sensorTypeID) 
                    values(@id,@name,@shortName,@uplimit,@lowlimit,@tipVisible,@stationID,@sensorTypeID)";

            ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// Updates the sensor found by oldID. alarmState is added first if missing, because the
        /// update assigns it.
        /// </summary>
        public static void ScadaEditSensor(string oldID, string id, string name, string shortName, string uplimit, string lowlimit, string tipVisible, string stationID, string sensorTypeID,string conName,string alarmState)
        {
            //新增alarmState列
            string error;
            bool exist = DataBaseHelper.ExistColumn("Sensor", "alarmState", ConnectionStringManager.SCADAConnectionString, out error);
            if (!exist)
            {
                sql = "alter Table Sensor add alarmState varchar(max) null";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out error);
            }

            System.Data.SqlClient.SqlParameter[] paramSet;

            paramSet = new System.Data.SqlClient.SqlParameter[11];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@oldID", oldID);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@id", id);
            paramSet[2] = new System.Data.SqlClient.SqlParameter("@name", name);
            paramSet[3] = new System.Data.SqlClient.SqlParameter("@shortName", shortName);
            paramSet[4] = new System.Data.SqlClient.SqlParameter("@tipVisible", tipVisible == "0" ? 1 : 0);
            paramSet[5] = new System.Data.SqlClient.SqlParameter("@stationID", stationID);
            paramSet[6] = new System.Data.SqlClient.SqlParameter("@sensorTypeID", sensorTypeID);
            paramSet[7] = new System.Data.SqlClient.SqlParameter("@conName", conName);
            paramSet[8] = new System.Data.SqlClient.SqlParameter("@uplimit", string.IsNullOrEmpty(uplimit) ? null : uplimit);
            paramSet[9] = new System.Data.SqlClient.SqlParameter("@lowlimit", string.IsNullOrEmpty(lowlimit) ? null : lowlimit);
            paramSet[10] = new System.Data.SqlClient.SqlParameter("@alarmState", alarmState == "0" ? 0 : 1);

            //判断连接未知数据库是否存在ConName字段
            bool exist1 = ExistField("Sensor", "ConName", ConnectionStringManager.SCADAConnectionString);
            // The conName assignment is added only when ExistField reports a ConName column on
            // Sensor. This lets the same statement run on databases with or without that column.
            sql = @"update Sensor set
                        Name = @name,
                        shortName = @shortName,
                        uplimit = @uplimit,
                        lowlimit = @lowlimit,
                        sensorTypeID = @sensorTypeID,
                        是否停用 = @tipVisible,
                        alarmState = @alarmState,
                        stationID=@stationID
                        " + (exist1 ? ",conName = @conName" : "") + @"
                    where ID = @oldID";

            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// Renames a sensor type. Its ID is unchanged.
        /// </summary>
        public static void ScadaEditSensorType(string id, string name)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;

            paramSet = new System.Data.SqlClient.SqlParameter[2];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@id", id);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@name", name);

            sql = @"update SensorType set 
                        Name = @name
                     where ID = @id";
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// Deletes the sensor type row only. Sensors that reference it are left as they are.
        /// </summary>
        public static void ScadaDeleteSensorType(string id)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@id", id);

            sql = "delete from SensorType where ID = @id";
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// Removes one sensor by ID.
        /// </summary>
        public static void ScadaDeleteSensor(string id)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@id", id);

            sql = "delete from Sensor where ID = @id";
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// 查历史数据
        /// </summary>
        /// <param name="stationTypeName"></param>
        /// <param name="stationName"></param>
        /// <param name="sensorTypeName"></param>
        /// <param name="sensorName"></param>
        /// <param name="tableName"></param>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        /// <param name="start"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public static System.Data.DataTable ScadaGetSensorHistoryData(string stationTypeName, string stationName, string sensorTypeName,
            string sensorName, string tableName, string stime, string etime, string start, string limit)
        {
            // Rejects a table name that still contains a space after trimming, because the name is
            // placed inside brackets in the SQL text. Leading and trailing spaces pass this check.
            if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" ")) throw new Exception("表名：" + tableName + "不合法");

            // Both times must parse. A null stime or etime throws before any query runs, as does
            // "" or text that cannot be parsed, so the later IsNullOrEmpty checks on the times
            // always find them set.
            DateTime sdt = DateTime.Parse(stime);
            DateTime edt = DateTime.Parse(etime);
            // Builds a day key from year, zero-padded month and zero-padded day. For example,
            // month 3 and day 7 become "03" and "07" after the year. Equal keys mean both times
            // fall on the same calendar day.
            string sCompareTime = sdt.Year.ToString() + sdt.Month.ToString().PadLeft(2, '0') + sdt.Day.ToString().PadLeft(2, '0');
            string eCompareTime = edt.Year.ToString() + edt.Month.ToString().PadLeft(2, '0') + edt.Day.ToString().PadLeft(2, '0');

            string strHisTableName = "";
            if (sCompareTime != eCompareTime)//时间区间不在同一天
            {
                //只有1月1日20点30分到1月2日20点30分的情况，要查两个时间段表
                strHisTableName = "(select * from (select * from [dbo].[" + tableName + "]";
                // Only the date parts are compared, so the time of day has no effect on how many
                // day tables are added.
                while (DateTime.Compare(sdt.Date, edt.Date) < 0)
                {
                    sdt = sdt.AddDays(1);
                    string his = "HIS" + sdt.Year.ToString() + sdt.Month.ToString().PadLeft(2, '0') + sdt.Day.ToString().PadLeft(2, '0');

                    if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" "))
                    {
                        throw new Exception("表名：" + tableName + "不合法");
                    }

                    strHisTableName += " union all select * from [dbo].[" + his + "]";
                }
                // Wraps the union in a derived table aliased sqlTable and then in parentheses, so
                // the whole expression can stand where a table name appears in the join below.
                strHisTableName += ")sqlTable)";
            }
            else
            {
                strHisTableName = "[dbo].[" + tableName + "]";
            }

            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[9];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@stationTypeName", stationTypeName);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@stationName", stationName);
            paramSet[2] = new System.Data.SqlClient.SqlParameter("@sensorTypeName", sensorTypeName);
            paramSet[3] = new System.Data.SqlClient.SqlParameter("@sensorName", sensorName);
            // @tableName carries the bracketed name in the form OBJECT_ID expects for the
            // existence check.
            paramSet[4] = new System.Data.SqlClient.SqlParameter("@tableName", "[dbo].[" + tableName + "]");
            paramSet[5] = new System.Data.SqlClient.SqlParameter("@stime", stime);
            paramSet[6] = new System.Data.SqlClient.SqlParameter("@etime", etime);
            paramSet[7] = new System.Data.SqlClient.SqlParameter("@start", start);
            paramSet[8] = new System.Data.SqlClient.SqlParameter("@limit", limit);


            // The check covers tableName only. If it is not a user table (type 'U'), an empty
            // DataTable with no columns is returned instead of running the query.
            sql = "SELECT count(*) FROM sys.objects WHERE object_id = OBJECT_ID(@tableName) AND type in (N'U')";
            if (Convert.ToInt32(ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramSet)) <= 0)
            {
                return new System.Data.DataTable();
            }

            sql = @"select 
                        ROW_NUMBER()over(order by t1.ID,t2.ID,t3.ID,t5.PT)num,
                        t1.ID stationTypeID, t1.Name stationTypeName,
                        t2.ID stationID, t2.Name stationName,
                        t3.ID sensorID, t3.Name sensorName,
                        t4.Name sensorTypeName,
                        t5.PT,t5.PV
                    from StationType t1
                    left join Station t2
                    on t1.ID = t2.StationTypeID
                    left join Sensor t3
                    on t2.ID = t3.StationID
                    left join SensorType t4
                    on t3.SensorTypeID = t4.ID
                    left join " + strHisTableName + @" t5
                    on t3.ID = t5.SensorID
                    where 1=1";

            try
            {
                Convert.ToInt32(limit);
            }
            catch (Exception)
            {
                throw new Exception("limit不是数值类型！");
            }

            if (!string.IsNullOrEmpty(stationTypeName)) sql += " and t1.Name = @stationTypeName";
            if (!string.IsNullOrEmpty(stationName)) sql += " and t2.Name = @stationName";
            if (!string.IsNullOrEmpty(sensorTypeName)) sql += " and t4.Name = @sensorTypeName";
            if (!string.IsNullOrEmpty(sensorName)) sql += " and t3.Name = @sensorName";
            // Because the time filters test t5.PT in the WHERE clause, rows without a matching
            // history row are dropped. Both times are always set here, so this always applies.
            if (!string.IsNullOrEmpty(stime)) sql += " and t5.PT >= @stime";
            if (!string.IsNullOrEmpty(etime)) sql += " and t5.PT <= @etime";
            // The filters sit inside the inner query, so num is counted after filtering. For
            // example, start "40" and limit "20" return rows 41 to 60.
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(limit)) sql = "select top " + limit + " * from(" + sql + ")t where t.num > @start";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// The count that goes with ScadaGetSensorHistoryData. It uses the same table-name check,
        /// day union, joins and filters, so the total matches the rows being paged.
        /// </summary>
        public static int ScadaGetSensorHistoryCount(string stationTypeName, string stationName, string sensorTypeName, 
            string sensorName, string tableName, string stime, string etime)
        {
            if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" ")) throw new Exception("表名：" + tableName + "不合法");

            // The same parsing rules as the data method apply: both times must parse, or this
            // throws before any count runs.
            DateTime sdt = DateTime.Parse(stime);
            DateTime edt = DateTime.Parse(etime);
            string sCompareTime = sdt.Year.ToString() + sdt.Month.ToString().PadLeft(2, '0') + sdt.Day.ToString().PadLeft(2, '0');
            string eCompareTime = edt.Year.ToString() + edt.Month.ToString().PadLeft(2, '0') + edt.Day.ToString().PadLeft(2, '0');

            string strHisTableName = "";
            if (sCompareTime != eCompareTime)//时间区间不在同一天
            {
                //只有1月1日20点30分到1月2日20点30分的情况，要查两个时间段表
                strHisTableName = "(select * from (select * from [dbo].[" + tableName + "]";
                while (DateTime.Compare(sdt.Date, edt.Date) < 0)
                {
                    sdt = sdt.AddDays(1);
                    string his = "HIS" + sdt.Year.ToString() + sdt.Month.ToString().PadLeft(2, '0') + sdt.Day.ToString().PadLeft(2, '0');

                    if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" "))
                    {
                        throw new Exception("表名：" + tableName + "不合法");
                    }

                    strHisTableName += " union all select * from [dbo].[" + his + "]";
                }
                strHisTableName += ")sqlTable)";
            }
            else
            {
                strHisTableName = "[dbo].[" + tableName + "]";
            }

            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[7];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@stationTypeName", stationTypeName);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@stationName", stationName);
            paramSet[2] = new System.Data.SqlClient.SqlParameter("@sensorTypeName", sensorTypeName);
            paramSet[3] = new System.Data.SqlClient.SqlParameter("@sensorName", sensorName);
            paramSet[4] = new System.Data.SqlClient.SqlParameter("@stime", stime);
            paramSet[5] = new System.Data.SqlClient.SqlParameter("@etime", etime);
            paramSet[6] = new System.Data.SqlClient.SqlParameter("@tableName", "[dbo].[" + tableName + "]");

            // Returns 0, rather than an error, when tableName is not an existing user table.
            sql = "SELECT count(*) FROM sys.objects WHERE object_id = OBJECT_ID(@tableName) AND type in (N'U')";
            if (Convert.ToInt32(ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramSet)) <= 0)
            {
                return 0;
            }

            // count(t1.ID) counts the joined rows that the data query would number, with no paging
            // applied.
            sql = @"select 
                        count(t1.ID)
                    from StationType t1
                    left join Station t2
                    on t1.ID = t2.StationTypeID
                    left join Sensor t3
                    on t2.ID = t3.StationID
                    left join SensorType t4
                    on t3.SensorTypeID = t4.ID
                    left join " + strHisTableName + @" t5
                    on t3.ID = t5.SensorID
                    where 1=1";

            if (!string.IsNullOrEmpty(stationTypeName)) sql += " and t1.Name = @stationTypeName";
            if (!string.IsNullOrEmpty(stationName)) sql += " and t2.Name = @stationName";
            if (!string.IsNullOrEmpty(sensorTypeName)) sql += " and t4.Name = @sensorTypeName";
            if (!string.IsNullOrEmpty(sensorName)) sql += " and t3.Name = @sensorName";
            if (!string.IsNullOrEmpty(stime)) sql += " and t5.PT >= @stime";
            if (!string.IsNullOrEmpty(etime)) sql += " and t5.PT <= @etime";

            // The scalar result is converted with Convert.ToInt32, so the returned value is the
            // row count as an int.
            return Convert.ToInt32(ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramSet));
        }

        //设备实时数据
        public static System.Data.DataTable ScadaGetSensorRealTime(string stationName, string stationTypeName, string sensorName,
            string sensorTypeName, string start,string limit)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[5];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@stationTypeName", stationTypeName);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@stationName", stationName);
            paramSet[2] = new System.Data.SqlClient.SqlParameter("@sensorTypeName", sensorTypeName);
            paramSet[3] = new System.Data.SqlClient.SqlParameter("@sensorName", sensorName);
            paramSet[4] = new System.Data.SqlClient.SqlParameter("@start", start);

            sql = @"select ROW_NUMBER()over(order by zdsx.ID,zd.ID,cgq.ID,ssz.lasttime)num, zd.name stationName,zdsx.name stationtypeName,cgq.id sensorId,cgq.name sensorName,
                        cgqsx.name sensortypeName,ssz.lastvalue,ssz.lasttime,zd.id stationID from Station zd 
				        left join StationType zdsx on zd.StationTypeID = zdsx.id
				        left join Sensor cgq on zd.id = cgq.StationID
				        left join SensorType cgqsx on cgq.SensorTypeID = cgqsx.id
				        left join  SensorRealTime ssz on cgq.id = ssz.SensorID where 1=1";

            if (!string.IsNullOrEmpty(stationName)) sql += " and zd.name = @stationName";
            if (!string.IsNullOrEmpty(stationTypeName)) sql += " and zdsx.name = @stationTypeName";
            if (!string.IsNullOrEmpty(sensorName)) sql += " and cgq.name = @sensorName";
            if (!string.IsNullOrEmpty(sensorTypeName)) sql += " and cgqsx.name = @sensorTypeName";
            // The paging text is built before limit is validated. This has no effect on the
            // outcome, because the validation below throws before anything runs. For example,
            // start "0" and limit "10" return rows 1 to 10.
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(limit)) sql = "select top " + limit + " * from(" + sql + ")t where t.num > @start";
            try
            {
                // As in the history query, "" or non-numeric text throws, while a null limit
                // passes and leaves the result unpaged.
                Convert.ToInt32(limit);
            }
            catch (Exception)
            {
                throw new Exception("limit不是数值类型！");
            }

            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramSet);
        }

        /// <summary>
        /// The count that goes with ScadaGetSensorRealTime. It uses the same joins and name filters
        /// with no paging and counts zd.ID.
        /// </summary>
        public static int ScadaGetSensorRealTimeCount(string stationName, string stationTypeName, string sensorName,
            string sensorTypeName)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[4];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@stationTypeName", stationTypeName);
            paramSet[1] = new System.Data.SqlClient.SqlParameter("@stationName", stationName);
            paramSet[2] = new System.Data.SqlClient.SqlParameter("@sensorTypeName", sensorTypeName);
            paramSet[3] = new System.Data.SqlClient.SqlParameter("@sensorName", sensorName);


            sql = @"select count(zd.ID) from Station zd 
				        left join StationType zdsx on zd.StationTypeID = zdsx.id
				        left join Sensor cgq on zd.id = cgq.StationID
				        left join SensorType cgqsx on cgq.SensorTypeID = cgqsx.id
				        left join SensorRealTime ssz on cgq.id = ssz.SensorID where 1=1";

            if (!string.IsNullOrEmpty(stationName)) sql += " and zd.name = @stationName";
            if (!string.IsNullOrEmpty(stationTypeName)) sql += " and zdsx.name = @stationTypeName";
            if (!string.IsNullOrEmpty(sensorName)) sql += " and cgq.name = @sensorName";
            if (!string.IsNullOrEmpty(sensorTypeName)) sql += " and cgqsx.name = @sensorTypeName";

            return Convert.ToInt32(ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramSet));
        }

        /// <summary>
        /// con is a complete connection string, not a database name. The method returns the
        /// database names that connection can see in dbo.sysdatabases.
        /// </summary>
        public static System.Data.DataTable ScadaGetDataBaseList(string con)
        {
            sql = "select name from dbo.sysdatabases order by name";
            return ExecuteDataTable(sql, con);
        }

        public static System.Data.DataTable ScadaGetTableList(string con)
        {
            // Lists the tables of whichever database con connects to, ordered by name.
            sql = "select * from sys.tables order by name";
            return ExecuteDataTable(sql, con);
        }

        public static System.Data.DataTable ScadaGetTableFields(string con, string tableName)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@tableName", tableName);

            // Returns each column's name, nullability, precision, scale and type name, plus every
            // sys.types column through t.*. object_id resolves an unqualified name in the
            // connection's default schema.
            sql = @"select c.name as [col_name],c.is_nullable as 允许空,
                    COLUMNPROPERTY(c.object_id, c.name, 'PRECISION') as 长度,
                    ISNULL(COLUMNPROPERTY(c.object_id, c.name, 'Scale'), 0) as 小数位数,
                    t.name as [type_name],t.* from sys.columns as c
                    inner join sys.types as t on c.user_type_id = t.user_type_id
                    where c.[object_id] = object_id(@tableName)";
            return ExecuteDataTable(sql, con, paramSet);
        }

        public static System.Data.DataTable ScadaGetTableColumnInfo(string con, string tableName)
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@tableName", tableName);

            // Uses the older catalog views and keeps only user tables other than dtproperties. It
            // matches on the bare table name, so tables with the same name in different schemas
            // all appear.
            sql = @"   SELECT 
                            表名 = d.name,             
                            字段名 = a.name ,
                            标识 =  COLUMNPROPERTY(a.id, a.name, 'IsIdentity'),
                            类型 = b.name ,
                            占用字节数 = a.length ,
                            长度 = COLUMNPROPERTY(a.id, a.name, 'PRECISION') ,
                            小数位数 = ISNULL(COLUMNPROPERTY(a.id, a.name, 'Scale'), 0) ,
                            允许空 = a.isnullable                         
                        FROM syscolumns a
                        LEFT JOIN systypes b ON a.xusertype = b.xusertype
                        INNER JOIN sysobjects d ON a.id = d.id AND d.xtype = 'U' AND d.name <> 'dtproperties'      
                        WHERE d.name = @tableName
                        ORDER BY a.id";
            return ExecuteDataTable(sql, con, paramSet);
        }
        #endregion

        public static System.Data.DataTable ScadaGetStationNameOrPartitionName(string tableName,string condition)   //条件都是大类的id
        {
            // A null tableName passes this check but throws on Replace on the next line, so
            // callers must supply a name.
            if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" "))
            {
                throw new Exception("表名不合法");
            }

            // Brackets quote the name, and any "]" inside it is doubled. condition is appended
            // verbatim after "where", so callers pass a complete SQL predicate.
            sql = "select ID,Name from [" + tableName.Replace("]", "]]") + "]";
            if (!string.IsNullOrEmpty(condition)) sql += " where " + condition;

            // Only "Station", matched exactly, is read through the SCADA connection. Every other
            // table name is read through the workflow connection.
            if (tableName == "Station") return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString);
            else return ExecuteDataTable(sql, ConnectionStringManager.WorkflowConnectionString);
        }
        
        /// <summary>
        /// Drops the UNIQUE_FLOW_GROUPS_NAME_TYPE constraint from FLOW_GROUPS only when sysobjects
        /// lists it as a unique constraint (xtype UQ). A second call finds no row and does nothing.
        /// It runs on the default connection.
        /// </summary>
        public static void DeleteUnique()
        {
            //删除唯一性除去默认组唯一性
            sql = "select count(*) from sysobjects where xtype = 'UQ' and name = 'UNIQUE_FLOW_GROUPS_NAME_TYPE'"; 
            if (int.Parse(ExecuteScalar(sql)) > 0)
            {
                ExecuteNonQuery("ALTER TABLE [dbo].[FLOW_GROUPS] drop constraint [UNIQUE_FLOW_GROUPS_NAME_TYPE]");
            }
        }

        /// <summary>
        /// Reads the 服务器地址 column for the row whose 站点代码 equals site, using the default connection.
        /// </summary>
        public static string GetGisIP(string site)//根据站点代码（默认）直接访问数据库获取gisIP
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@site", site);

            sql = "select 服务器地址 from CIV_门户_站点资源表 where 站点代码 = @site";
            return ExecuteScalar(sql, paramSet);
        }

        /// <summary>
        /// Same lookup as GetGisIP, but returns the 服务器端口号 column.
        /// </summary>
        public static string GetGisPort(string site)//根据站点代码（默认）直接访问数据库获取gis端口
        {
            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@site", site);

            sql = "select 服务器端口号 from CIV_门户_站点资源表 where 站点代码 = @site";
            return ExecuteScalar(sql, paramSet);
        }
        
        /// <summary>
        /// Finds the parent node with DataDictionaryGetTopOne. Any 'LDAP验证' node under it whose
        /// value is '隐藏' is first changed to '是', so reading the setting can also change the stored
        /// value. The method then returns that node's RESERVE1.
        /// </summary>
        public static string GetLDAPInfo()
        {
            string nodeValueID = DataDictionaryGetTopOne();

            sql = @"select count(*) from SYSDATADICTIONARY where parentid = '" + nodeValueID + @"' and NODENAME = 'LDAP验证' and nodevalue = '隐藏'";
            if (Convert.ToInt32(ExecuteScalar(sql)) > 0)
            {
                sql = "UPDATE SYSDATADICTIONARY SET nodevalue = '是' where parentid = '" + nodeValueID + @"' and NODENAME = 'LDAP验证' and nodevalue = '隐藏'";
                ExecuteNonQuery(sql);
            }

            sql = @"select RESERVE1 from SYSDATADICTIONARY where parentid = '" + nodeValueID + @"' and NODENAME = 'LDAP验证' ";
            object desObj = ExecuteScalar(sql);
            // A missing row gives null, and a NULL column gives DBNull, whose ToString is "". Both
            // cases return "".
            if (desObj == null || string.IsNullOrEmpty(desObj.ToString())) return "";
            else return desObj.ToString();
        }

        /// <summary>
        /// Inserts a new 'LDAP验证' node with value '是' under the top parent. ID0 and nodeID are
        /// taken as current maximum plus one, read before the insert. Each call adds another row;
        /// EditLDAPInfo updates the existing one instead.
        /// </summary>
        public static void AddLDAPInfo(string json)
        {
            int iNODEID0 = GetMaxPlusOne("SYSDATADICTIONARY", "ID0");
            int iNODEID = GetMaxPlusOne("SYSDATADICTIONARY", "nodeID");
            string nodeValueID = DataDictionaryGetTopOne();

            // Widens RESERVE1 to varchar(500) on every call before the JSON is written into it.
            sql = "alter table [dbo].[SYSDATADICTIONARY] alter column RESERVE1 varchar(500)";
            ExecuteNonQuery(sql);

            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            // A null json is stored as DBNull.
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@json", (object)json ?? DBNull.Value);

            sql = string.Format(@"insert into SYSDATADICTIONARY(ID0,NODEID,parentid,NODENAME,NODEVALUE,RESERVE1) values({0},{1},'{2}','LDAP验证','是',@json)"
                , iNODEID0, iNODEID, nodeValueID);
            ExecuteScalar(sql, paramSet);
        }

        /// <summary>
        /// Sets RESERVE1 on every 'LDAP验证' node under the top parent. If there is no such node,
        /// nothing is inserted.
        /// </summary>
        public static void EditLDAPInfo(string json)
        {
            string nodeValueID = DataDictionaryGetTopOne();

            System.Data.SqlClient.SqlParameter[] paramSet;
            paramSet = new System.Data.SqlClient.SqlParameter[1];
            paramSet[0] = new System.Data.SqlClient.SqlParameter("@json", (object)json ?? DBNull.Value);

            sql = string.Format(@"UPDATE SYSDATADICTIONARY SET RESERVE1=@json where parentid = '{0}' and NODENAME = 'LDAP验证'", nodeValueID);
            ExecuteScalar(sql, paramSet);
        }
        
        #region modbus接口相关

        public static DataTable GetDbTanleName(string connStr)
        {
            // A local sql variable hides the shared member, so this method leaves the class's sql
            // text unchanged. It lists user tables (xtype 'u') in the database connStr points to.
            string sql = "select name from sysobjects where xtype='u'";
          var dt= ExecuteDataTable(sql, connStr);
          return dt;
        }
        public static DataTable GetDbProcessName(string connStr)
        {
            // Lists stored procedures (xtype 'p') in the database connStr points to. Like
            // GetDbTanleName, it uses a local sql and does not touch the shared member.
            string sql = "select name from sysobjects where xtype='p'";
            var dt= ExecuteDataTable(sql, connStr);
            return dt;
        }

        #endregion
    }
}
