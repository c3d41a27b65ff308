/*
 * Reads and writes rows of the SCADA Station table: listing stations by station type or by
 * division, looking up a name, checking for duplicates, inserting, and updating. Each method
 * builds a SQL string and its parameters, then passes them to the class's ExecuteScalar,
 * ExecuteNonQuery or ExecuteDataTable helpers with the SCADA connection string. Before querying,
 * both listing methods add the gisNum, gisLayer, OID and 是否停用 columns to Station if they are
 * missing, so their selects can name those columns. The two edit methods branch on a type
 * argument: empty for a field update, "modify" for location and identity, "setUp" for grouped
 * settings. A non-empty trans argument makes "modify" convert the coordinates before storing them.
 */
using CityServer.Lawer.CivCoorTrans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace CityServer.OMS
{
    public partial class DbOper
    {
        #region 方法

        #region SCADA

        #region 站点

        /// <summary>
        /// 获取站点列表
        /// </summary>
        /// <param name="stationTypeID">站点类型ID</param>
        /// <returns>Table</returns>
        public static DataTable ScadaGetStation(string stationTypeID)
        {
            string errMsg = "";

            // Each of gisNum, gisLayer and OID is checked and, if absent, added as a nullable
            // varchar(max). The select below names all three, so it can run on an older schema.
            // The check runs on every call, not once.
            bool bReturn = CityServer.Lawer.DataBaseHelper.ExistColumn("Station", "gisNum", CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!bReturn)
            {
                // sql is not declared in this method. It is the DbOper class's own static member,
                // so this assignment replaces whatever statement text it held before.
                sql = "alter Table Station add gisNum varchar(max) null";
                CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            bool bReturn2 = CityServer.Lawer.DataBaseHelper.ExistColumn("Station", "gisLayer", CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!bReturn2)
            {
                sql = "alter Table Station add gisLayer varchar(max) null";
                CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            bool bReturn3 = CityServer.Lawer.DataBaseHelper.ExistColumn("Station", "OID", CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!bReturn3)
            {
                sql = "alter Table Station add OID varchar(max) null";
                CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            // The parameter is always supplied, even when the filter below doesn't reference
            // @stationTypeID (the "-1" or empty cases). SQL Server ignores a supplied parameter
            // that the statement doesn't use.
            SqlParameter[] sqlParam =  
            {
                new SqlParameter("@stationTypeID",stationTypeID),
            };

            // 是否停用 is checked through sys.columns, not ExistColumn. A count of 0 means the column
            // is absent, and it is added as a nullable int, so existing rows get NULL there.
            // Int32.Parse expects the scalar to be the numeric count.
            sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[Station]') and name='是否停用'";
            object obj3 = ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString);
            if (Int32.Parse(obj3.ToString()) == 0)
            {
                sql = "alter table [Station] add [是否停用] int";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString);
            }

            // The left join to Sensor keeps stations that have no sensors. count(t2.ID) skips the
            // NULL IDs those rows produce, so such a station reports count 0 rather than 1.
            // StationType is joined only for its name, exposed as staTypeName, and 是否停用 is exposed
            // as tipVisible. "where 1=1" lets each filter below start with " and".
            sql = @"select 
                        t1.ID,t1.Name,t1.AliasName,t1.AreaName,t1.StationNO,t1.OID,t1.gisLayer,t1.gisNum,
                        t1.StationTypeID,t1.X,t1.Y,t1.MinScale,t1.MaxScale,t1.Address,count(t2.ID) count,t1.[是否停用] tipVisible,t3.Name staTypeName 
                    from Station t1 left join Sensor t2
                    on t1.ID = t2.StationID left join StationType t3 on t1.StationTypeID=t3.ID  where 1=1 ";
            // "-1" means the station type with the smallest ID; with types 3, 5 and 8, only type-3
            // stations are returned. Any other non-empty value must equal StationTypeID through
            // @stationTypeID. Null or empty adds no filter, so every station is listed.
            if (stationTypeID == "-1")
                sql += " and StationTypeID = (select top 1 ID from StationType order by ID)";
            else if (!string.IsNullOrEmpty(stationTypeID))
                sql += string.Format(" and StationTypeID = @stationTypeID ", stationTypeID);
            // Every selected non-aggregate column, t3.Name included, is in the group by, so there
            // is one row per station carrying its sensor count. Rows come back in ascending
            // station ID.
            sql += " group by t1.ID,t1.Name,t1.AliasName,t1.AreaName,t1.StationNO,t1.OID,t1.gisLayer,t1.gisNum,t1.X,t1.Y,t1.MinScale,t1.MaxScale,t1.Address,t1.StationTypeID,t1.[是否停用],t3.Name  ORDER BY t1.ID ASC";

            return ExecuteDataTable(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
        }

        /// <summary>
        /// 获取片区列表
        /// </summary>
        /// <param name="AreaTypeID">区域ID</param>
        /// <returns>Table</returns>
        public static DataTable ScadaGetArea(string AreaTypeID)
        {
            string errMsg = "";

            // Same schema preparation as ScadaGetStation: gisNum, gisLayer and OID are added if
            // absent before the select below uses them.
            bool bReturn = CityServer.Lawer.DataBaseHelper.ExistColumn("Station", "gisNum", CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!bReturn)
            {
                sql = "alter Table Station add gisNum varchar(max) null";
                CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            bool bReturn2 = CityServer.Lawer.DataBaseHelper.ExistColumn("Station", "gisLayer", CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!bReturn2)
            {
                sql = "alter Table Station add gisLayer varchar(max) null";
                CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            bool bReturn3 = CityServer.Lawer.DataBaseHelper.ExistColumn("Station", "OID", CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!bReturn3)
            {
                sql = "alter Table Station add OID varchar(max) null";
                CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            // @DivisionID carries the AreaTypeID argument. It is referenced only when the last
            // filter branch below is taken.
            SqlParameter[] sqlParam =  
            {
                new SqlParameter("@DivisionID",AreaTypeID),
            };

            // As in ScadaGetStation, a missing 是否停用 column is added as a nullable int before the
            // select reads it as tipVisible.
            sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[Station]') and name='是否停用'";
            object obj3 = ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString);
            if (Int32.Parse(obj3.ToString()) == 0)
            {
                sql = "alter table [Station] add [是否停用] int";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString);
            }

            // Unlike ScadaGetStation, StationType is not joined, so there is no staTypeName, and
            // DivisionID is returned. The sensor count works the same way, giving 0 for stations
            // without sensors.
            sql = @"select 
                        t1.ID,t1.Name,t1.AreaName,t1.StationNO,t1.OID,t1.gisLayer,t1.gisNum,
                        t1.StationTypeID,t1.DivisionID,t1.X,t1.Y,t1.MinScale,t1.MaxScale,t1.Address,count(t2.ID) count,t1.[是否停用] tipVisible 
                    from Station t1 left join Sensor t2
                    on t1.ID = t2.StationID where 1=1 ";
            // "-1" picks the StationDivision with the smallest ID. "0" returns stations whose
            // DivisionID is NULL, which is what ScadaEditArea stores for an empty DivisionID. Any
            // other non-empty value must match exactly, and null or empty adds no filter. Example:
            // AreaTypeID "0" lists only stations never given a division.
            if (AreaTypeID == "-1")
                sql += " and DivisionID = (select top 1 ID from StationDivision order by ID)";
            else if (AreaTypeID == "0")//由于房区类型这个值为-1，所以重新定义了DivisionID是否为null标记为不所属任何房区
                sql += string.Format(" and DivisionID is null ");
            else if (!string.IsNullOrEmpty(AreaTypeID))
                sql += string.Format(" and DivisionID = @DivisionID ", AreaTypeID);
            // There is no ORDER BY here, so row order is left to SQL Server, unlike
            // ScadaGetStation.
            sql += " group by t1.ID,t1.Name,t1.AreaName,t1.StationNO,t1.OID,t1.gisLayer,t1.gisNum,t1.X,t1.Y,t1.MinScale,t1.MaxScale,t1.Address,t1.StationTypeID,t1.DivisionID,t1.[是否停用]";
            return ExecuteDataTable(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
        }

        /// <summary>
        /// 获取站点名称
        /// </summary>
        /// <param name="id">站点ID</param>
        /// <returns>站点名称</returns>
        public static string ScadaGetStationName(string id)
        {
            SqlParameter[] sqlParam =  
            {
                new SqlParameter("@id",id),
            };
            // The station ID is passed as @id, and the Name of the matching row is returned
            // through the parameterised ExecuteScalar overload, which yields a string.
            sql = "select Name from station where id = @id";
            return ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
        }

        /// <summary>
        /// 检查站点重名
        /// </summary>
        /// <param name="id">站点ID（排除本身）</param>
        /// <param name="name">站点名称</param>
        /// <returns>true：重名，false：没重名</returns>
        public static bool ScadaCheckExistStation(string id, string name, string stationNo)
        {
            SqlParameter[] sqlParam =  
            {
                new SqlParameter("@id",id),
                new SqlParameter("@name",name),
                new SqlParameter("@stationNo",stationNo),
            };
            // A duplicate needs the same name and the same stationNo on a station whose 是否停用 is 0.
            // A row with 1 or NULL there never matches, so a disabled station's name and number
            // can be reused. Example: with active "P1"/"001" stored, "P1"/"002" gives false and
            // "P1"/"001" gives true.
            sql = "select count(*) from Station where name = @name and stationNo=@stationNo and 是否停用 = 0";
            // When editing, the station's own row is excluded so it isn't reported as a duplicate
            // of itself. With a null or empty id (a new station), every matching row counts.
            if (!string.IsNullOrEmpty(id))
                sql += " and id != @id";

            // Convert.ToInt32 turns the scalar count into an int, and any count above zero is
            // reported as a duplicate.
            return Convert.ToInt32(ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam)) > 0;
        }

        /// <summary>
        /// 检查传感器类型重名
        /// </summary>
        /// <param name="name">类型名称</param>
        /// <returns>true：重名，false：没重名</returns>
        public static bool ScadaCheckExistSensorType(string name)
        {
            SqlParameter[] sqlParam =  
            {
                new SqlParameter("@name",name),
            };
            // Matches on name alone across every sensor type, with no row excluded and no status
            // flag checked.
            sql = "select count(*) from SensorType where name = @name";

            return Convert.ToInt32(ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam)) > 0;
        }

        /// <summary>
        /// 添加站点
        /// </summary>
        /// <param name="name">站点名称</param>
        /// <param name="stationTypeID">站点分类ID</param>
        /// <param name="areaName">站点片区</param>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="address">地址</param>
        public static string ScadaAddStation(string name, string areaName, string stationTypeID, string stationNo, string x, string y, string minScale, string maxScale, string address, int tipVisible)
        {
            // Optional text arguments that are null or empty become DBNull, so those columns store
            // NULL rather than an empty string. name, stationTypeID and stationNo are passed as
            // given.
            SqlParameter[] sqlParam =  
            {
                new SqlParameter("@tipVisible",SqlDbType.BigInt),
                new SqlParameter("@name",name),
                new SqlParameter("@areaName",string.IsNullOrEmpty(areaName) ? (object)DBNull.Value : (object)areaName),
                new SqlParameter("@x",string.IsNullOrEmpty(x) ? (object)DBNull.Value : (object)x),
                new SqlParameter("@y",string.IsNullOrEmpty(y) ? (object)DBNull.Value : (object)y),
                new SqlParameter("@minScale",string.IsNullOrEmpty(minScale) ? (object)DBNull.Value : (object)minScale),
                new SqlParameter("@maxScale",string.IsNullOrEmpty(maxScale) ? (object)DBNull.Value : (object)maxScale),
                new SqlParameter("@address",string.IsNullOrEmpty(address) ? (object)DBNull.Value : (object)address),
                new SqlParameter("@stationTypeID",stationTypeID),
                new SqlParameter("@stationNo",stationNo)
            };
            // New stations are inserted with 是否停用 = 0, so ScadaCheckExistStation counts them.
            // SCOPE_IDENTITY() runs in the same batch and returns the identity generated by this
            // insert, and the method returns that new ID.
            sql = "insert into Station(Name,AreaName,X,Y,MinScale,MaxScale,Address,是否停用,stationTypeID,stationNo) values(@name,@areaName,@x,@y,@minScale,@maxScale,@address,0,@stationTypeID,@stationNo);select SCOPE_IDENTITY()";
            return ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
        }

        /// <summary>
        /// 添加御水站点
        /// </summary>
        /// <param name="name">站点名称</param>
        /// <param name="stationTypeID">站点分类ID</param>
        /// <param name="DivisionID">站点房区ID</param>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="address">地址</param>
        public static string ScadaAddArea(string name, string areaName, string stationTypeID, string DivisionID, string stationNo, string x, string y, string minScale, string maxScale, string address, int tipVisible)
        {
            // Same parameter handling as ScadaAddStation plus @DivisionID. DivisionID is passed as
            // given, without the empty-to-DBNull conversion the optional text fields get.
            SqlParameter[] sqlParam =  
            {
                new SqlParameter("@tipVisible",SqlDbType.BigInt),
                new SqlParameter("@name",name),
                new SqlParameter("@areaName",string.IsNullOrEmpty(areaName) ? (object)DBNull.Value : (object)areaName),
                new SqlParameter("@x",string.IsNullOrEmpty(x) ? (object)DBNull.Value : (object)x),
                new SqlParameter("@y",string.IsNullOrEmpty(y) ? (object)DBNull.Value : (object)y),
                new SqlParameter("@minScale",string.IsNullOrEmpty(minScale) ? (object)DBNull.Value : (object)minScale),
                new SqlParameter("@maxScale",string.IsNullOrEmpty(maxScale) ? (object)DBNull.Value : (object)maxScale),
                new SqlParameter("@address",string.IsNullOrEmpty(address) ? (object)DBNull.Value : (object)address),
                new SqlParameter("@stationTypeID",stationTypeID),
                new SqlParameter("@stationNo",stationNo),
                new SqlParameter("@DivisionID",DivisionID),
            };
            // Same insert as ScadaAddStation, also storing DivisionID, and it returns the new
            // station ID from SCOPE_IDENTITY().
            sql = "insert into Station(Name,AreaName,X,Y,MinScale,MaxScale,Address,是否停用,stationTypeID,DivisionID, stationNo) values(@name,@areaName,@x,@y,@minScale,@maxScale,@address,0,@stationTypeID,@DivisionID,@stationNo);select SCOPE_IDENTITY()";
            return ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
        }

        /// <summary>
        /// 编辑站点
        /// </summary>
        /// <param name="id">站点ID</param>
        /// <param name="type">修改类型</param>
        /// <param name="trans">是否转换</param>
        /// <param name="name">站点名称</param>
        /// <param name="stationTypeID">分类ID</param>
        /// <param name="areaName">片区</param>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="address">地址</param>
        public static void ScadaEditStation(string id, string type, string trans, string name, string stationNo, string siteImg, string areaName, string stationTypeID, string x, string y, string minScale, string maxScale, string address, string tipVisible, string aliasName)
        {
            // This local sql hides the class-level member of the same name, so the statement built
            // here stays within this call.
            string sql = "";
            string errMsg = "";
            // AliasName is added as varchar(200) if missing, before any branch runs, because the
            // field-update and "modify" branches may write it.
            bool bReturn = CityServer.Lawer.DataBaseHelper.ExistColumn("Station", "AliasName", CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!bReturn)
            {
                string sql1 = "alter table Station add AliasName varchar(200)";
                CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql1, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            // type selects the update. Null or empty writes only the columns whose arguments are
            // non-null; "modify" writes location and identity; "setUp" writes grouped settings.
            // string.Compare is case-sensitive, so any other value, "Modify" included, updates
            // nothing.
            if (string.IsNullOrEmpty(type))//修改站点基本信息
            {
                SqlParameter[] sqlParam =  
                {
                    new SqlParameter("@id",id),
                    new SqlParameter("@name",name),
                    new SqlParameter("@areaName",string.IsNullOrEmpty(areaName) ? (object)DBNull.Value : (object)areaName),
                    new SqlParameter("@minScale",string.IsNullOrEmpty(minScale) ? (object)DBNull.Value : (object)minScale),
                    new SqlParameter("@maxScale",string.IsNullOrEmpty(maxScale) ? (object)DBNull.Value : (object)maxScale),
                    new SqlParameter("@tipVisible",tipVisible == "0" ? 1 : 0),
                    new SqlParameter("@x",string.IsNullOrEmpty(x) ? (object)DBNull.Value : (object)x),
                    new SqlParameter("@y",string.IsNullOrEmpty(y) ? (object)DBNull.Value : (object)y),
                    new SqlParameter("@address",string.IsNullOrEmpty(address) ? (object)DBNull.Value : (object)address),
                    new SqlParameter("@stationNo",stationNo),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@aliasName",aliasName),

                };

                // Each non-null argument appends "column = @param," to the SET list. A null
                // argument leaves its column unchanged, while an empty string in a DBNull-wrapped
                // field sets it to NULL. Example: name "North", x "", everything else null gives
                // "update Station set  name = @name,X =@x,".
                sql = "update Station set ";
                if (name != null)
                {
                    sql += " name = @name,";
                }
                if (aliasName != null)
                {
                    sql += "AliasName = @aliasName,";
                }
                if (areaName != null)
                {
                    sql += "AreaName = @areaName,";
                }
                if (minScale != null)
                {
                    sql += "MinScale = @minScale,";
                }
                if (maxScale != null)
                {
                    sql += "MaxScale = @maxScale,";
                }
                if (tipVisible != null)
                {
                    sql += "是否停用 = @tipVisible,";
                }
                if (x != null)
                {
                    sql += "X =@x,";
                }
                if (y != null)
                {
                    sql += "Y =@y,";
                }
                if (address != null)
                {
                    sql += "Address =@address,";
                }
                if (stationTypeID != null)
                {
                    sql += "StationTypeID =@stationTypeID,";
                }
                if (stationNo != null)
                {
                    sql += "stationNo =@stationNo,";
                }
                // Removes the last trailing comma, so the example becomes "... name = @name,X =@x
                // where ID = @id". At least one column argument must be non-null. With none, no
                // comma exists, LastIndexOf returns -1 and Remove throws
                // ArgumentOutOfRangeException.
                sql = sql.Remove(sql.LastIndexOf(","), 1);
                sql += " where ID = @id";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
            }
            else if (!string.IsNullOrEmpty(type) && string.Compare(type, "modify") == 0) //修改站点位置
            {
                SqlParameter[] sqlParam =  
                {
                    new SqlParameter("@id",id),
                    new SqlParameter("@name",name),
                    new SqlParameter("@x",string.IsNullOrEmpty(x) ? (object)DBNull.Value : (object)x),
                    new SqlParameter("@y",string.IsNullOrEmpty(y) ? (object)DBNull.Value : (object)y),
                    new SqlParameter("@address",string.IsNullOrEmpty(address) ? (object)DBNull.Value : (object)address),
                    new SqlParameter("@siteImg",string.IsNullOrEmpty(siteImg) ? (object)DBNull.Value : (object)siteImg),
                    new SqlParameter("@stationNo",stationNo),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@aliasName",aliasName),
                };
                // With trans set, x and y must be numeric text for double.Parse. CoorTransForward
                // receives y first, then x, and its two outputs become the new X and Y. Only X and
                // Y are updated; the values are written into the statement text by string.Format
                // rather than passed as parameters.
                if (!string.IsNullOrEmpty(trans)) //如果需要坐标转换
                {
                    double x1 = 0, y1 = 0;
                    //原坐标转换
                    CoorTrans.CoorTransForward(double.Parse(y.ToString()), double.Parse(x.ToString()), out x1, out y1);//墨卡托转换到54
                    sql = string.Format("update Station set X = {0},Y = {1}", x1, y1);
                }
                else
                {
                    // An empty stationNo leaves the stored station number unchanged; otherwise it
                    // is overwritten. The other listed columns are always written, so an empty x,
                    // y, address or siteImg becomes NULL.
                    if (string.IsNullOrEmpty(stationNo))
                    {
                        sql = "update Station set Name = @name,X = @x,Y = @y,Address = @address,SiteImg = @siteImg, stationTypeID = @stationTypeID,AliasName = @aliasName";
                    }
                    else
                    {
                        sql = "update Station set Name = @name,X = @x,Y = @y,Address = @address,SiteImg = @siteImg, stationNo = @stationNo, stationTypeID = @stationTypeID,AliasName = @aliasName";
                    }
                }
                // Both statement forms end with the ID filter, so only the one station changes.
                sql = sql + " where ID = @id";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
            }
            else if (!string.IsNullOrEmpty(type) && string.Compare(type, "setUp") == 0) //批量修改General
            {
                SqlParameter[] sqlParam =  
                {
                    new SqlParameter("@id",id),
                    new SqlParameter("@areaName",string.IsNullOrEmpty(areaName) ? (object)DBNull.Value : (object)areaName),
                    new SqlParameter("@minScale",string.IsNullOrEmpty(minScale) ? (object)DBNull.Value : (object)minScale),
                    new SqlParameter("@maxScale",string.IsNullOrEmpty(maxScale) ? (object)DBNull.Value : (object)maxScale),
                    new SqlParameter("@tipVisible",tipVisible == "0" ? 1 : 0),
                    new SqlParameter("@stationTypeID",stationTypeID),
                };
                // Every one of these settings is written for the single station @id, unlike the
                // field branch. An empty areaName, minScale or maxScale therefore becomes NULL,
                // and tipVisible is inverted as above.
                sql = @"update Station set 
                            AreaName = @areaName,
                            MinScale = @minScale,
                            MaxScale = @maxScale,
                            是否停用 = @tipVisible,
                            stationTypeID = @stationTypeID
                        where ID = @id";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
            }
        }

        /// <summary>
        /// 编辑御水站点
        /// </summary>
        /// <param name="id">站点ID</param>
        /// <param name="type">修改类型</param>
        /// <param name="trans">是否转换</param>
        /// <param name="name">站点名称</param>
        /// <param name="stationTypeID">分类ID</param>
        /// <param name="DivisionID">房区ID</param>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="address">地址</param>
        public static void ScadaEditArea(string id, string type, string trans, string name, string stationNo, string siteImg, string areaName, string stationTypeID, string DivisionID, string x, string y, string minScale, string maxScale, string address, string tipVisible)
        {
            // A local sql again hides the class-level member. Unlike ScadaEditStation, this method
            // doesn't check for or write AliasName.
            string sql = "";
            // Unlike ScadaEditStation, this field update writes every listed column
            // unconditionally. Callers must pass current values for fields meant to stay
            // unchanged. An empty optional field, DivisionID included, becomes NULL, and
            // ScadaGetArea("0") then lists that station.
            if (string.IsNullOrEmpty(type))//修改站点基本信息
            {
                SqlParameter[] sqlParam =  
                {
                    new SqlParameter("@id",id),
                    new SqlParameter("@name",name),
                    new SqlParameter("@areaName",string.IsNullOrEmpty(areaName) ? (object)DBNull.Value : (object)areaName),
                    new SqlParameter("@minScale",string.IsNullOrEmpty(minScale) ? (object)DBNull.Value : (object)minScale),
                    new SqlParameter("@maxScale",string.IsNullOrEmpty(maxScale) ? (object)DBNull.Value : (object)maxScale),
                    new SqlParameter("@tipVisible",tipVisible == "0" ? 1 : 0),
                    new SqlParameter("@x",string.IsNullOrEmpty(x) ? (object)DBNull.Value : (object)x),
                    new SqlParameter("@y",string.IsNullOrEmpty(y) ? (object)DBNull.Value : (object)y),
                    new SqlParameter("@address",string.IsNullOrEmpty(address) ? (object)DBNull.Value : (object)address),
                    new SqlParameter("@stationNo",stationNo),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@DivisionID",string.IsNullOrEmpty(DivisionID) ? (object)DBNull.Value : (object)DivisionID),

                };

                sql = @"update Station set 
                            name = @name, 
                            AreaName = @areaName,
                            MinScale = @minScale,
                            MaxScale = @maxScale,
                            是否停用 = @tipVisible,
                            X = @x,
                            Y = @y,
                            Address = @address,
                            StationTypeID = @stationTypeID,
                            DivisionID = @DivisionID,
                            stationNo=@stationNo
                        where ID = @id";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);

            }
            else if (!string.IsNullOrEmpty(type) && string.Compare(type, "modify") == 0) //修改站点位置
            {
                SqlParameter[] sqlParam =  
                {
                    new SqlParameter("@id",id),
                    new SqlParameter("@name",name),
                    new SqlParameter("@x",string.IsNullOrEmpty(x) ? (object)DBNull.Value : (object)x),
                    new SqlParameter("@y",string.IsNullOrEmpty(y) ? (object)DBNull.Value : (object)y),
                    new SqlParameter("@address",string.IsNullOrEmpty(address) ? (object)DBNull.Value : (object)address),
                    new SqlParameter("@siteImg",string.IsNullOrEmpty(siteImg) ? (object)DBNull.Value : (object)siteImg),
                    new SqlParameter("@areaName",string.IsNullOrEmpty(areaName) ? (object)DBNull.Value : (object)areaName),
                    new SqlParameter("@stationNo",stationNo),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@DivisionID",DivisionID),
                };
                // Same conversion as ScadaEditStation: y is passed before x to CoorTransForward,
                // and only X and Y are updated, with the converted numbers written into the
                // statement text.
                if (!string.IsNullOrEmpty(trans)) //如果需要坐标转换
                {
                    double x1 = 0, y1 = 0;
                    //原坐标转换
                    CoorTrans.CoorTransForward(double.Parse(y.ToString()), double.Parse(x.ToString()), out x1, out y1);//墨卡托转换到54
                    sql = string.Format("update Station set X = {0},Y = {1}", x1, y1);
                }

                else
                {
                    // Without trans, AreaName and DivisionID are written too. stationNo is always
                    // written here, even when empty, unlike ScadaEditStation, which keeps it in
                    // that case.
                    sql = "update Station set Name = @name,X = @x,Y = @y,Address = @address,SiteImg = @siteImg, AreaName = @areaName, stationNo = @stationNo, stationTypeID = @stationTypeID, DivisionID = @DivisionID";
                }
                // The ID filter limits either statement to the station identified by @id.
                sql = sql + " where ID = @id";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
            }
            else if (!string.IsNullOrEmpty(type) && string.Compare(type, "setUp") == 0) //批量修改General
            {
                SqlParameter[] sqlParam =  
                {
                    new SqlParameter("@id",id),
                    new SqlParameter("@areaName",string.IsNullOrEmpty(areaName) ? (object)DBNull.Value : (object)areaName),
                    new SqlParameter("@minScale",string.IsNullOrEmpty(minScale) ? (object)DBNull.Value : (object)minScale),
                    new SqlParameter("@maxScale",string.IsNullOrEmpty(maxScale) ? (object)DBNull.Value : (object)maxScale),
                    new SqlParameter("@tipVisible",tipVisible == "0" ? 1 : 0),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@DivisionID",DivisionID),
                };
                // Same grouped settings as ScadaEditStation's "setUp" branch plus DivisionID,
                // which is stored exactly as passed.
                sql = @"update Station set 
                            AreaName = @areaName,
                            MinScale = @minScale,
                            MaxScale = @maxScale,
                            是否停用 = @tipVisible,
                            stationTypeID = @stationTypeID,
                            DivisionID = @DivisionID
                        where ID = @id";
                ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sqlParam);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
