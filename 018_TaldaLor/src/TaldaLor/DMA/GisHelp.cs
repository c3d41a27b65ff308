/*
 * Two static lookups for map data: one turns a layer name into a table name by reading a
 * feature-class row from the GDB database, the other asks a map query URL for the object ids that
 * match a where clause or a geometry. Neither keeps state between calls. Each opens its own
 * connection or web request and passes any failure back to the caller.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;

namespace CityServer.DMA
{
    public class GisHelp
    {
        /// <summary>
        /// Returns "MA" followed by the FCLSID of the first MPDB_FCLS row whose Name equals
        /// layerName, or an empty string when no row matches; e.g. a matching row with FCLSID 12
        /// gives "MA12". A null layer name is sent as an empty string.
        /// </summary>
        public static string GetMATableName(string layerName)
        {
            string miTableName = "";
            try
            {
                DataTable dt = new DataTable();
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GDBConnectionString))
                {
                    conn.Open();
                    // The table name is qualified with the database of the opened connection, so
                    // the lookup reads from whatever database the GDB connection string names.
                    using (SqlCommand cmd = new SqlCommand("select * from "+conn.Database+".MPDB_FCLS where Name=@name", conn))
                    {
                        cmd.Parameters.AddWithValue("@name", layerName ?? "");
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            da.Fill(dt);
                        }
                    }
                }
                if (dt.Rows.Count > 0)
                {
                    miTableName = "MA" + DBTool.ToString(dt.Rows[0]["FCLSID"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return miTableName;
        }

        /// <summary>
        /// MapQuery:In method calling, ignore the ‘top?’ in http
        /// </summary>
        /// <param name="where">id='xxx'</param>
        /// <param name="geometry">x=1.0&y=2.0</param>
        public static List<string> MapQueryIds(string gisUrl,string geometry="",string where="")
        {
            List<string> gisIdArr = new List<string>();
            try
            {
                // where and geometry are appended to the query string exactly as given, so callers
                // must pass them already in query-string form. returnIdsOnly=true asks the service
                // for ids only.
                HttpWebRequest req = WebRequest.Create(gisUrl+ "?where=" + where + "&geometry=" + geometry + "&returnIdsOnly=true") as HttpWebRequest;
                req.Method = "GET";
                StreamReader reader = new StreamReader(req.GetResponse().GetResponseStream(), System.Text.Encoding.UTF8);
                string retString = reader.ReadToEnd();
                reader.Close();
                // The body is read as UTF-8 JSON into a dictionary. A null objectIds value leaves
                // the list empty. A response with no objectIds key at all throws
                // KeyNotFoundException from the indexer.
                Dictionary<string, object> gis = JsonConvert.DeserializeObject<Dictionary<string, object>>(retString);
                //if success
                if (gis["objectIds"] != null)
                {
                    gisIdArr = JsonConvert.DeserializeObject<List<string>>(gis["objectIds"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return gisIdArr;
        }
    }
}
