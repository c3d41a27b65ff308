/*
 * Both public methods find a layer's feature class by name, read rows from that class's attribute
 * table over the "igs" connection, and return each row as a JObject inside a result wrapper. Each
 * query runs in the same order: find which schema holds MPDB_FCLS, read the layer's FCLSID there,
 * then query the table MA plus that id. The return type is object because its shape varies. It is
 * null when either lookup reports an error, a wrapper with status "-1001" when the table query
 * fails, the exception message as a string when something throws, and a wrapper with status "0000"
 * otherwise.
 */
using System;
using System.Data;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;

namespace CityServer.IntegratedServer
{
    public class ZallaTo
    {
        public static object GetFeatures(string layerName, string floorNo, string name, string featrueId, string buildNo)
        {
            ProductResults<JObject> resultDTO = new ProductResults<JObject>();
            string sql = "";
            string strErr = "";
            try
            {
                // The schema is read from the SQL Server catalog each call, so MPDB_FCLS is found
                // whichever schema holds it.
                sql = @"select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
                string schemaName = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("igs"), out strErr).ToString();
                if (!String.IsNullOrEmpty(strErr))
                {
                    return null;
                }

                // EscapeSql doubles quotes, so a layer named O'Neil is sent as 'O''Neil'.
                sql = @"select FCLSID from [" + schemaName + "].[MPDB_FCLS] where Name = '" + EscapeSql(layerName) + "'";
                object fclsid = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("igs"), out strErr);
                if (!String.IsNullOrEmpty(strErr))
                {
                    return null;
                }

                // The feature class id names the table, so FCLSID 12 queries MA12; "where 1=1"
                // lets every optional filter below be appended with " and" whichever ones are
                // present.
                sql = string.Format(@"select t.OID,t.FeaName,t.编号,t.名称,t.楼栋编号 from MA{0} t where 1=1",fclsid);
                if (!String.IsNullOrEmpty(floorNo))
                {
                    sql += " and 楼层编号 = '"+ EscapeSql(floorNo) +"'";
                }
                if (!String.IsNullOrEmpty(name))
                {
                    // The name argument is a comma-separated list. "A,B" becomes in ('A','B').
                    // Escaping runs before the comma replacement, so the quotes it adds are not
                    // doubled.
                    sql += " and 名称 in ('" + EscapeSql(name).Replace(",","','") + "')";
                }
                if (!String.IsNullOrEmpty(featrueId))
                {
                    sql += " and 编号 = '" + EscapeSql(featrueId) + "'";
                }
                if (!String.IsNullOrEmpty(buildNo))
                {
                    sql += " and 楼栋编号 = '" + EscapeSql(buildNo) + "'";
                }
                DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("igs"), out strErr);
                if (!String.IsNullOrEmpty(strErr))
                {
                    resultDTO.errMsg = strErr;
                    resultDTO.statusCode = "-1001";
                    resultDTO.success = false;
                    return resultDTO;
                }

                // Every column is converted with ToString, so all values in the JSON are strings.
                foreach (DataRow row in dataTable.Rows)
                {
                    JObject jo = new JObject();
                    jo["OID"] = row["OID"].ToString();
                    jo["FeaName"] = row["FeaName"].ToString();
                    jo["编号"] = row["编号"].ToString();
                    jo["楼栋编号"] = row["楼栋编号"].ToString();
                    jo["名称"] = row["名称"].ToString();
                    resultDTO.data.Add(jo);
                }
            }
            catch (Exception e)
            {
                // This path returns the bare message string rather than the wrapper.
                strErr = e.Message;
                return strErr;
            }
            // An empty table still reaches here and reports success with no rows added.
            resultDTO.statusCode = "0000";
            resultDTO.success = true;
            return resultDTO;
        }

        public static object GetPipePressure(string layerName)
        {
            ProductResults<JObject> resultDTO = new ProductResults<JObject>();
            string sql = "";
            string strErr = "";
            try
            {
                sql = @"select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
                string schemaName = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("igs"), out strErr).ToString();
                if (!String.IsNullOrEmpty(strErr))
                {
                    return null;
                }

                sql = @"select FCLSID from [" + schemaName + "].[MPDB_FCLS] where Name = '" + EscapeSql(layerName) + "'";
                object fclsid = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("igs"), out strErr);
                if (!String.IsNullOrEmpty(strErr))
                {
                    return null;
                }

                // The same lookup chain as GetFeatures, with no optional filters. Only rows whose
                // 水管水压 is non-empty are returned, and NULL values fail the <>'' test as well.
                sql = string.Format(@"select t.OID,t.FeaName,t.编号,t.名称,t.楼栋编号,t.水管水压 from MA{0} t where 水管水压<>''", fclsid);

                DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("igs"), out strErr);
                if (!String.IsNullOrEmpty(strErr))
                {
                    resultDTO.errMsg = strErr;
                    resultDTO.statusCode = "-1001";
                    resultDTO.success = false;
                    return resultDTO;
                }

                foreach (DataRow row in dataTable.Rows)
                {
                    JObject jo = new JObject();
                    jo["OID"] = row["OID"].ToString();
                    jo["FeaName"] = row["FeaName"].ToString();
                    jo["编号"] = row["编号"].ToString();
                    jo["楼栋编号"] = row["楼栋编号"].ToString();
                    jo["名称"] = row["名称"].ToString();
                    jo["水管水压"] = row["水管水压"].ToString();
                    resultDTO.data.Add(jo);
                }
            }
            catch (Exception e)
            {
                strErr = e.Message;
                return strErr;
            }
            resultDTO.statusCode = "0000";
            resultDTO.success = true;
            return resultDTO;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; a null value
        /// comes back unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''");
        }
    }
}
