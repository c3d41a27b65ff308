/*
 * Runs SQL text against a GIS database whose connection string comes from the GisconnectionString
 * app setting. The query builders join table names, column lists and caller conditions into SELECT
 * statements, always adding an exist=1 filter, and pass the result to GetQueryResult.
 * GetQueryResult opens a new connection for each call and fills a DataSet. Paged queries skip
 * earlier pages by finding the largest ID0 among the first (pageIndex - 1) * pageCount matching
 * rows, then reading the rows above it in ID0 order. Failures do not throw: reads return null or
 * 0, and writes return 0.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;




namespace RENRILIN.DatabaseDAL
{
    public class SqlServerGisDBOper
    {
        /// <summary>
        /// Returns an empty string when the setting is missing or empty. Opening a SqlConnection
        /// with an empty string then throws, and GetQueryResult and GetOpeResult turn that into
        /// null and 0.
        /// </summary>
        private string GisconnectStr
        {
            get
            {
                if (ConfigurationManager.AppSettings["GisconnectionString"] != null &&
                    ConfigurationManager.AppSettings["GisconnectionString"].Length > 0)
                {
                    return ConfigurationManager.AppSettings["GisconnectionString"];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Counts rows that have exist=1 and also meet condition. condition is pasted after an AND,
        /// so it must be a complete boolean SQL expression. The method returns 0 both when nothing
        /// matches and when the query fails.
        /// </summary>
        public int GetRltNum(string tableName, string condition)
        {
            try
            {
                string oprstr = "SELECT COUNT(ID) FROM " + tableName + " WHERE exist=1 and " + condition;
                DataSet ds = new DataSet();
                ds = GetQueryResult(oprstr);
                // GetQueryResult returns null on any error, so this check is needed before reading
                // the single COUNT cell.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns one page of pageCount rows with the columns listed in rltEle. Page 1 takes TOP
        /// pageCount with no ORDER BY. Later pages order by ID0. For pageCount 20 and pageIndex 3,
        /// the inner query takes the first 40 matching ID0 values and finds their maximum. The
        /// outer query then takes the next 20 rows whose ID0 is larger. Because it skips by value
        /// rather than by position, ID0 needs to be unique within the matching rows.
        /// </summary>
        public DataSet GetPropertyQueryWT(string tableName, string conditon, string rltEle, int pageCount, int pageIndex)
        {
            string oprsrt = string.Empty;
            if (pageIndex > 1)
            {
                oprsrt = "select top " + pageCount + " " + rltEle + " ";
                oprsrt += "from " + tableName + " WHERE ID0 > (SELECT MAX (ID0) FROM (SELECT TOP " + (pageIndex - 1) * pageCount + " ID0 from " + tableName + " WHERE exist=1 and " + conditon + " ORDER BY ID0) AS T) AND exist=1 and " + conditon + " ORDER BY ID0";
            }
            else
            {
                oprsrt = "select top " + pageCount + " " + rltEle + " FROM " + tableName + " WHERE exist=1 and " + conditon + "";
            }
            
            return GetQueryResult(oprsrt);
        }

        /// <summary>
        /// Uses the same paging as GetPropertyQueryWT, then joins each selected row to its start
        /// node and that node's coordinates. The node table name is netName plus NND, but the NLN
        /// and NLA table names are built from the NetName app setting instead of from netName.
        /// rltEle must include ID, because the outer join matches NLA.ID to TBL.ID.
        /// </summary>
        public DataSet GetPropertyQueryWL(string tableName, string conditon, string rltEle,string netName, int pageCount, int pageIndex)
        {
            // The node columns x and y are renamed with Chinese aliases and placed before every
            // column of the joined result.
            string oprsrt = "SELECT NODE.x AS 横座标,NODE.y AS 纵座标,ALLRLT.* FROM " + netName + "NND NODE ";
            oprsrt += "JOIN (SELECT STNOD,LINE.* FROM  " + ConfigurationManager.AppSettings["NetName"] + "NLN NLN JOIN ";
            oprsrt += "(SELECT NLA.ID0 AS NLAID0,TBL.* FROM " + ConfigurationManager.AppSettings["NetName"] + "NLA NLA JOIN ";
            if (pageIndex > 1)
            {
                oprsrt += "(SELECT TOP " + pageCount + " " + rltEle + "  FROM " + tableName + " WHERE ID0 > (SELECT MAX (ID0) FROM (SELECT TOP " 
                     + (pageIndex - 1) * pageCount + " ID0 from " + tableName + " WHERE exist=1 and " + conditon
                     + " ORDER BY ID0) AS T) AND exist=1 and " + conditon + " ORDER BY ID0)";
            }
            else
            {
                oprsrt += "(SELECT TOP " + pageCount + " " + rltEle + "  FROM " + tableName + " WHERE exist=1 and " + conditon + " )  ";
            }
            // Join chain: the paged rows TBL match NLA on ID. NLA's ID0, carried as NLAID0,
            // matches NLN.ID0, which supplies STNOD. STNOD then matches the node's ID0.
            oprsrt += " TBL ON NLA.ID = TBL.ID) LINE ON NLN.ID0 = LINE.NLAID0) ALLRLT ON NODE.ID0 = ALLRLT.STNOD";
            return GetQueryResult(oprsrt);
        }

        //根据要素类型获取数据类型
        public string GetEleType(string eleType, string netName)
        {
            // Looks up the DBSFNAME registered for the element name eleType in netName's MTTBL and
            // NEX tables. Single quotes in eleType are doubled so the name sits safely inside the
            // string literal.
            string oprsrt = "SELECT DBSFNAME FROM " + netName + "$MTTBL A JOIN "
                    + netName + "NEX B ON A.ID0 = B.USERCLASS WHERE ELE$NAME = '" + (eleType == null ? null : eleType.Replace("'", "''")) + "'";
            DataSet ds = GetQueryResult(oprsrt);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Only the first matching row is used, even if several rows match.
                string tableName = ds.Tables[0].Rows[0][0].ToString();
                try
                {
                    // Keeps the text before the first dot. A stored value A.B yields A, and a
                    // value with no dot is returned whole.
                    return tableName.Split('.')[0];
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Fills the DataSet with every result set that oprstr produces. Any exception, including a
        /// failed Open, returns null instead of throwing, so every caller has to null-check the
        /// result.
        /// </summary>
        public DataSet GetQueryResult(string oprstr)
        {
            DataSet ds = new DataSet();
            using (SqlConnection Con = new SqlConnection(GisconnectStr))
            {
                try
                {
                    Con.Open();
                    SqlCommand myCommand = new SqlCommand(oprstr, Con);
                    SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
                    myDataAdapter.Fill(ds);
                    Con.Close();
                    return ds;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the count reported by ExecuteNonQuery. An exception also returns 0, which looks
        /// the same as a statement that changed no rows.
        /// </summary>
        public int GetOpeResult(string oprstr)
        {
            using (SqlConnection Con = new SqlConnection(GisconnectStr))
            {
                try
                {
                    Con.Open();
                    SqlCommand myCommand = new SqlCommand(oprstr, Con);
                    int ret = myCommand.ExecuteNonQuery();
                    Con.Close();
                    return ret;
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
