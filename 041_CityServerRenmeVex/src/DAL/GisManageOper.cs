/*
 * Reads map region polygons from two databases and groups them into three tiers. It also maps
 * auxiliary field type codes to SQL type names, and upserts a list of user records into a map
 * layer's auxiliary table. The import resolves the map service, then reads the layer's auxiliary
 * configuration to learn the storage kind and target database. Next it collects the target table's
 * column names and types, either from catalog views or from the GIS server's structure query.
 * Those columns shape an in-memory DataTable, filled from UserInfo properties by reflection, plus
 * a matching table type; one MERGE keyed on a user number column then applies the rows. Both data
 * methods report outcome through statusCode and errMsg, with "0000" for success and "EX1001" for
 * every failure.
 */
using CityServer.DataTypes;
//using CityServer.RenmeVex.Base.Common;
//using CityServer.RenmeVex.DALFactory;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Web;
//using static GisManageModel;
using RegionModel = CityServer.RenmeVex.RegionModel;

namespace CityServer.RenmeVex.DAL
{
    /// <summary>
    /// Holds no fields, so each call builds its own query client and connections and nothing is
    /// shared between calls.
    /// </summary>
    public class GisManageOper
    {

        /// <summary>
        /// 获取区域数据
        /// </summary>
        /// <returns></returns>
        public List<RegionModel> GetRegionData(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            // Only the third query uses this connection; the first two call the helper overload
            // that takes no connection string.
            string patrolConn = ConnectionStringManager.GetConnString("DB_JNWater");

            //1.获取一级分区
            List<RegionModel> regionDatas = new List<RegionModel>();
            // Marks are picked by exact markName, so a renamed mark silently drops out of the
            // tier; row order is whatever the database returns.
            sql = @"select * from WebMapMarkTBL where markName in ('一级分区_市中','一级分区_西区','一级分区_东区')";
            DataTable regionDt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // The helper reports failure through errMsg rather than by throwing, so a non-blank
            // errMsg ends the method with null and callers must check statusCode before using the
            // result.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取一级分区失败：" + errMsg;
                statusCode = "EX1001";
                return null;
            }
            RegionModel firstRegion = new RegionModel();
            firstRegion.name = "一级分区";
            foreach (DataRow row in regionDt.Rows)
            {
                    // The color is a fixed string per tier, so every mark in this tier shares it;
                    // geometry comes from JSON text, and the as-cast leaves it null when the
                    // parsed shape is not a Polygon.
                    MapMark markData = new MapMark
                    {
                        id = row["id"].ToString(),
                        name = row["markName"].ToString(),
                        color = "153,50,204",
                        geometry = Geometry.fromJSON(row["geometry"].ToString()) as Polygon,
                        geometryType = row["geometryType"].ToString()

                };
                firstRegion.regionData.Add(markData);

            }
            regionDatas.Add(firstRegion);

            //2.获取二级分区
            sql = @"select * from WebMapMarkTBL where markName in ('二级分区—第一分区','二级分区—第二分区','二级分区—第三分区','二级分区—第四分区','二级分区—第五分区')";
            DataTable regionDt2 = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取二级分区失败：" + errMsg;
                statusCode = "EX1001";
                return null;
            }
            RegionModel secondRegion = new RegionModel();
            secondRegion.name = "二级分区";
            foreach (DataRow row in regionDt2.Rows)
            {
                MapMark markData = new MapMark
                {
                    id = row["id"].ToString(),
                    name = row["markName"].ToString(),
                    color = "255,193,37",
                    geometry = Geometry.fromJSON(row["geometry"].ToString()) as Polygon,
                    geometryType = row["geometryType"].ToString(),
                };
                secondRegion.regionData.Add(markData);

            }
            regionDatas.Add(secondRegion);

            //3.获取检漏区域
            sql = @"select * from CIV_PATROL_AREA where ParentID in (select ID from CIV_PATROL_AREA where Name in ('第一分区','第二分区','第三分区','第四分区','第五片区')) and IsExist = 1 order by Name asc";
            // Selects live (IsExist = 1) child areas of the named parent areas, sorted by Name,
            // from the separate patrol database.
            DataTable patrolDt = DataBaseHelper.ExecuteDataTable(sql, patrolConn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取检漏区域失败:" + errMsg;
                statusCode = "EX1001";
                return null;
            }
            RegionModel threeRegion = new RegionModel();
            threeRegion.name = "三级分区";
            foreach (DataRow row in patrolDt.Rows)
            {

                // The id gets a "leak_" prefix so these ids stay distinct from WebMapMarkTBL ids
                // in the combined result, e.g. row id 12 becomes "leak_12"; the polygon text is
                // read from AreaPolygon instead of geometry.
                MapMark markData = new MapMark
                {
                    id = "leak_" + row["id"].ToString(),
                    name = row["Name"].ToString(),
                    color = "139,69,19",
                    geometry = Geometry.fromJSON(row["AreaPolygon"].ToString()) as Polygon,
                    geometryType = "civGeometryPolygon",
                };
                threeRegion.regionData.Add(markData);

            }
            regionDatas.Add(threeRegion);
            // On success the list holds exactly three RegionModel entries, in first, second, third
            // tier order, even when a tier matched no rows.
            return regionDatas;

        }

        /// <summary>
        ///  返回类型
        /// </summary>
        /// <param name="fldType"></param>
        /// <returns></returns>
        public string ReturnFieldType(string fldType, string dataConnType)
        {
            // Codes arrive as strings: "0" to "2" give varchar, "3" smallint, "4" and "5" int, "6"
            // to "8" float, "9" to "11" datetime, and any other value, null included, falls to
            // varchar. The result is used both as a column type in BulkUdt and to pick the
            // DataTable column type.
            string type = "varchar";
            switch (fldType)
            {
                case "0":
                case "1":
                case "2":
                    type = "varchar";
                    break;
                case "3":
                    type = "smallint";
                    break;
                case "4":
                case "5":
                    type = "int";
                    break;
                case "6":
                case "7":
                case "8":
                    type = "float";
                    break;
                case "9":
                case "10":
                case "11":
                    type = "datetime";
                    if (dataConnType == "DB_ORA") type = "datetime";    //oracle 数据库
                    break;
                default:
                    type = "varchar";
                    break;
            }

            return type;

        }

        /// <summary>
        /// 用户信息导入（附属数据）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="auxTable"></param>
        /// <param name="data"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void UserInfoImport(string mapServerName, string layerId, string auxTable, List<UserInfo> data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //查询地图服务信息
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapService == null)
            {
                statusCode = "EX1001";
                errMsg = "地图服务名" + mapServerName + "不存在";
                return;
            }

            //查询附件信息
            QueryOperClient getQueryClient = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            // int.Parse throws on a non-numeric layerId, and nothing here catches it, so the
            // exception reaches the caller.
            DataSet dataSet = getQueryClient.QueryLayerAuxInfo(mapService.mapName, int.Parse(layerId));
            if (dataSet.Tables.Count == 0)
            {
                statusCode = "EX1001";
                errMsg = "未查询到附属数据配置";
                return;
            }
            int AuxTblType = 0;
            string connStr = "";
            string AuxDataDbOwer = "";

            //遍历tables
            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                // Matching is exact on AuxTblName; if several rows match, the last one wins
                // because each match overwrites the earlier values.
                if (DBTool.ToString(row["AuxTblName"]) == auxTable)
                {
                    AuxTblType = DBTool.ToInt(row["AuxTblType"]);
                    AuxDataDbOwer = DBTool.ToString(row["AuxDataDbOwer"]);
                    // The connection string is built from the row's data source, database, user
                    // and password columns; AuxDataDbOwer serves as the database name here and
                    // again as the database qualifier of the final table name.
                    connStr = string.Format("server={0};database={1};User id={2};password={3};Integrated Security=false",
                                    DBTool.ToString(row["AuxDataSource"]), DBTool.ToString(row["AuxDataDbOwer"]), DBTool.ToString(row["AuxDataDbUser"]), DBTool.ToString(row["AuxDataDbPSW"]));
                }
            }

            // connStr stays empty only when no configuration row matched auxTable.
            if (connStr == "")
            {
                statusCode = "EX1001";
                errMsg = "未查询到用户附属数据配置";
                return;
            }

            string table = auxTable;
            var columns = new List<string>();//列
            var columnsTypes = new List<string>();//列类型

            // Type 4 means the auxiliary table lives in the GDB database under a generated name;
            // every other type is treated as an external table named directly by auxTable.
            if (AuxTblType == 4)
            {

                //以服务附属数据表存在GDB数据库中 
                string workSpaceConnString = ConnectionStringManager.GDBConnectionString;
                if (string.IsNullOrWhiteSpace(workSpaceConnString))
                {
                    statusCode = "EX1001";
                    errMsg = "gdb数据库连接未配置";
                    return;
                }

                // Finds which schema owns MPDB_OCLS in the GDB database, since the next query must
                // qualify the table with that schema.
                string sql = " select schema_name(schema_id) from sys.tables where name = 'MPDB_OCLS'";
                object mpdbschemaName = DataBaseHelper.ExecuteScalar(sql, workSpaceConnString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "获取GIS MPDB_OCLS 表配置失败:" + errMsg;
                    return;
                }

                // Single quotes in auxTable are doubled so the name can sit inside the SQL
                // literal.
                sql = $"SELECT OCLSID FROM [{mpdbschemaName}].[MPDB_OCLS] WHERE Name = '{auxTable.Replace("'", "''")}'";
                int oclsid = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, workSpaceConnString, out errMsg));
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "获取GIS配置失败:" + errMsg;
                    return;
                }

                // The physical table is "MA" plus the class id, e.g. OCLSID 37 gives MA37.
                table = "MA" + oclsid;
                sql = " select schema_name(schema_id) from sys.tables where name = '" + table + "'";
                object schemaNameOBj = DataBaseHelper.ExecuteScalar(sql, workSpaceConnString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "获取GIS MPDB_OCLS 表配置失败:" + errMsg;
                    return;
                }

                //查询附属表的列
                string sql1 = "SELECT name AS column_name , TYPE_NAME(system_type_id) + CASE WHEN TYPE_NAME(system_type_id) IN ('varchar','char','varbinary','binary') THEN '(' + CASE WHEN max_length = -1 THEN 'max' ELSE CAST(max_length AS varchar(10)) END + ')' WHEN TYPE_NAME(system_type_id) IN ('nvarchar','nchar') THEN '(' + CASE WHEN max_length = -1 THEN 'max' ELSE CAST(max_length / 2 AS varchar(10)) END + ')' WHEN TYPE_NAME(system_type_id) IN ('decimal','numeric') THEN '(' + CAST(precision AS varchar(10)) + ',' + CAST(scale AS varchar(10)) + ')' ELSE '' END AS column_type  FROM sys.columns WHERE object_id = OBJECT_ID(N'" + table + "')";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, connStr, out errMsg);
                foreach (DataRow row in dt1.Rows)
                {
                    columns.Add(DBTool.ToString(row["column_name"]));
                    columnsTypes.Add(DBTool.ToString(row["column_type"]));
                }

                //重组表名
                table = "[" + AuxDataDbOwer + "]" + ".[" + schemaNameOBj + "]" + ".[MA" + oclsid + "]";

            }
            else
            {
                //以外部表方式存储
                string workflowConn = ConnectionStringManager.WorkflowConnectionString;
                string sql = "select schema_name(schema_id) from sys.tables where name = '" + table.Replace("'", "''") + "'";
                object schemaNameObj = DataBaseHelper.ExecuteScalar(sql, workflowConn, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "获取GIS MPDB_OCLS 表配置失败:" + errMsg;
                    return;
                }

                //重组表名
                table = "[" + AuxDataDbOwer + "]" + ".[dbo]" + ".[" + auxTable + "]";

                //查询表结构
                DataSet structDataSet = getQueryClient.GetAuxTblStructOpr(mapService.mapName, layerId, auxTable);
                if (structDataSet.Tables.Count == 0)
                {
                    statusCode = "EX1001";
                    errMsg = "未查询到附属数据的属性字段";
                    return;
                }
                DataTable auxDt = structDataSet.Tables[0];
                for (int i = 0; i < auxDt.Rows.Count; i++)
                {
                    columns.Add(auxDt.Rows[i]["fldName"].ToString());
                    columnsTypes.Add(ReturnFieldType(auxDt.Rows[i]["fldType"].ToString(), mapService.GetLayerDetails(Convert.ToInt32(layerId)).dataConnType));
                }

            }

            // With no columns neither the DataTable nor the table type could be built, so the
            // import stops here.
            if (columns.Count == 0)
            {
                statusCode = "EX1001";
                errMsg = "获取表字段配置失败！";
                return;
            }
            //构造DataTable
            DataTable nameList = new DataTable();
            // OID is skipped. smallint, bigint and int become int columns, float becomes float,
            // "date" and "dateTime" become DateTime. Any other name, including sized names such as
            // "nvarchar(50)", becomes a string column.
            for (int i = 0; i < columns.Count; i++)
            {
                //过滤掉OID
                if (columns[i] != "OID")
                {
                    switch (columnsTypes[i])
                    {
                        case "smallint":
                        case "bigint":
                        case "int":
                            nameList.Columns.Add(columns[i], typeof(int));
                            break;
                        case "float":
                            nameList.Columns.Add(columns[i], typeof(float));
                            break;
                        case "date":
                        case "dateTime":
                            nameList.Columns.Add(columns[i], typeof(DateTime));
                            break;
                        default:
                            nameList.Columns.Add(columns[i], typeof(string));
                            break;
                    }
                }

            }

            // The merge key is 用户号 when the table has that column, otherwise 给水号; the key column
            // is assumed to exist on both UserInfo and the table.
            string filterColumn = "";
            if (columns.IndexOf("用户号") > -1)
            {
                filterColumn = "用户号";
            }
            else
            {
                filterColumn = "给水号";
            }
            //转为DataTable
            foreach (UserInfo user in data)
            {
                // Users without a value for the key property are skipped without notice, so the
                // row count can be smaller than data.Count.
                if (user.GetType().GetProperty(filterColumn) != null && user.GetType().GetProperty(filterColumn).GetValue(user, null) != null)
                {
                    DataRow r = nameList.NewRow();
                    foreach (string colName in columns)
                    {
                        // Every table column except OID is read from a UserInfo property of the
                        // same name, and null values are stored as DBNull.
                        PropertyInfo array = user.GetType().GetProperty(colName);
                        if (array.Name != "OID")
                        {
                            object value = array.GetValue(user, null);
                            r[colName] = value ?? DBNull.Value;
                        }
                    }
                    nameList.Rows.Add(r);
                }
            }


            //导入数据库
            if (nameList.Rows.Count == 0)
            {
                statusCode = "EX1001";
                errMsg = "导入数据异常，" + filterColumn + " 字段不能为空";
            }
            else
            {
                string sql = "";
                try
                {
                    // The type creation and the merge both run on the workflow connection,
                    // whatever database the auxiliary configuration names; the table name carries
                    // the database qualifier.
                    using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        connection.Open();
                        using (var command = connection.CreateCommand())
                        {
                            //创建自定义类型(用户信息导入) 如果存在则删除
                            command.CommandText = @"if exists(select * from sys.types where name = 'BulkUdt') drop Type BulkUdt
                                           CREATE TYPE BulkUdt AS TABLE (";
                            for (int i = 0; i < columns.Count; i++)
                            {
                                if (columns[i] != "OID")
                                {
                                    // Bare varchar gets (500); every other type name is used as
                                    // given, e.g. columns A varchar and B float give "[A]
                                    // varchar(500) NULL, [B] float NULL".
                                    command.CommandText += $" [{columns[i]}] {columnsTypes[i]}";
                                    if (columnsTypes[i] == "varchar")
                                    {
                                        command.CommandText = command.CommandText + "(500)";
                                    }
                                    command.CommandText = command.CommandText + " NULL,";
                                }
                            }

                            // Removes the trailing comma left by the last column before closing
                            // the column list.
                            command.CommandText = command.CommandText.Trim(',') + ")";
                            command.ExecuteNonQuery();

                            //拼接sql
                            command.CommandText = @"merge into " + table + @" local
                                                     using @NewBulkTestTvp r";
                            command.CommandText += $" on local.{filterColumn} = r.{filterColumn}";
                            //update
                            command.CommandText += $" when matched  then update set ";

                            string columnsSql = "";
                            string rColumnsSql = "";

                            for (int i = 0; i < columns.Count; i++)
                            {
                                // The key column and OID are left out of the SET list
                                // and the insert list. The key is added separately to the insert.
                                if (columns[i] != "OID" && columns[i] != filterColumn)
                                {
                                    command.CommandText += $" local.{columns[i]} = r.{columns[i]},";
                                    columnsSql += $"{columns[i]},";
                                    rColumnsSql += $"r.{columns[i]},";
                                }

                            }
                            // Drops the comma after the last SET assignment.
                            command.CommandText = command.CommandText.Trim(',');


                            //insert
                            command.CommandText += $"  when not matched then insert({filterColumn},{columnsSql.Trim(',')})";
                            command.CommandText += $"values(r.{filterColumn},{rColumnsSql.Trim(',')});";

                            // The finished MERGE text is saved so the catch block can return it.
                            sql = command.CommandText;

                            //设置超时
                            command.CommandTimeout = 600;
                            //添加参数
                            SqlParameter parameter = command.Parameters.AddWithValue("@NewBulkTestTvp", nameList);
                            // Structured type plus TypeName are what make ADO.NET send the
                            // DataTable as a table-valued parameter of type dbo.BulkUdt.
                            parameter.SqlDbType = SqlDbType.Structured;
                            parameter.TypeName = "dbo.BulkUdt";
                            command.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception)
                {

                    // Any exception in type creation or merge ends here. errMsg gets the generated
                    // MERGE text (still empty if the failure came before it was built), not the
                    // exception message.
                    statusCode = "EX1001";
                    errMsg = sql;
                    return;

                }


            }



        }

    }
}
