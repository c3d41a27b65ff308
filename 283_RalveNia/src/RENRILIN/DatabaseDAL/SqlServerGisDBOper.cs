/*
 * Runs SQL against the database named by the "GisconnectionString" app setting, opening a new
 * SqlConnection for every call. The counting, paging and join helpers build SQL text by joining
 * their arguments as strings, always add an "exist=1" filter, and pass the text to GetQueryResult,
 * which fills a DataSet. Errors are caught and swallowed: queries give null, and counts or
 * affected-row results give 0. Because of this, callers cannot tell a failure apart from an empty
 * result.
 */
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace RENRILIN.DatabaseDAL
{
    public class SqlServerGisDBOper
    {
        /// <summary>
        /// The setting is read again on every access. A missing or empty value becomes string.Empty
        /// and is passed unchanged to the SqlConnection constructor, so any failure that follows
        /// lands in the callers' catch blocks.
        /// </summary>
        private string GisconnectStr
        {
            get
            {
                if (ConfigurationManager.AppSettings["GisconnectionString"] != null && ConfigurationManager.AppSettings["GisconnectionString"].Length > 0)
                {
                    return ConfigurationManager.AppSettings["GisconnectionString"];
                }
                else return string.Empty;
            }
        }
		
		/// <summary>
        /// 获取查询结果的记录条数.
        /// </summary>
        /// <param name="tableName">表名.</param>
        /// <param name="condition">查询条件.</param>
        /// <returns>记录条数.</returns>
        public int GetRltNum(string tableName, string condition)
        {
            try
            {
                // condition is appended after "and" as raw SQL text, so it must be a complete,
                // non-empty predicate. Only rows with exist=1 are counted.
                string oprstr = "SELECT COUNT(ID) FROM " + tableName + " WHERE exist=1 and " + condition;
                System.Data.DataSet rlt = new System.Data.DataSet();
                rlt = GetQueryResult(oprstr);
                // GetQueryResult returns null on any failure, and the catch below turns conversion
                // errors into 0 as well, so a result of 0 may mean either no rows or an error.
                if (rlt != null && rlt.Tables.Count > 0 && rlt.Tables[0].Rows.Count > 0)
                {
                    return System.Convert.ToInt32(rlt.Tables[0].Rows[0][0]);
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 无线查询根据页码分页.
        /// </summary>
        /// <param name="tableName">数据库表名.</param>
        /// <param name="conditon">查询条件.</param>
        /// <param name="rltEle">查询元素.</param>
        /// <param name="pageCount">每页记录条数.</param>
        /// <param name="pageIndex">页面.</param>
        /// <returns>查询结果集.</returns>
        public System.Data.DataSet GetPropertyQueryWT(string tableName, string conditon, string rltEle, int pageCount, int pageIndex)
        {
            string oprstr = string.Empty;

            // Page numbers start at 1. Any pageIndex of 1 or less takes the plain TOP branch,
            // which skips no rows.
            if (pageIndex > 1)
            {
                oprstr = "select top " + pageCount.ToString() + " " + rltEle + " ";
                // This is keyset paging on ID0. For example, with pageCount 20 and pageIndex 3,
                // the inner query takes the first 40 matching ID0 values in ascending order, and
                // the outer query returns the next 20 matching rows whose ID0 is greater than the
                // largest of those.
                oprstr = oprstr + "from " + tableName + " WHERE ID0 > (SELECT MAX (ID0) FROM (SELECT TOP " + ((pageIndex - 1) * pageCount).ToString() + " ID0 from " + tableName + " WHERE exist=1 and " + conditon + " ORDER BY ID0) AS T) AND exist=1 and " + conditon + " ORDER BY ID0";
            }
            else
            {
                oprstr = "select top " + pageCount.ToString() + " " + rltEle + " FROM " + tableName + " WHERE exist=1 and " + conditon;
            }
            return GetQueryResult(oprstr);
        }

        /// <summary>
        /// 连接查询--无线里点.
        /// </summary>
        /// <param name="tableName">数据库表名.</param>
        /// <param name="conditon">查询表达式.</param>
        /// <param name="rltEle">查询需要的元素.</param>
        /// <param name="netName">无线网uptwl或者yjywl.</param>
        /// <param name="pageCount">每页记录条数.</param>
        /// <param name="pageIndex">页面.</param>
        /// <returns>查询结果集.</returns>
        public System.Data.DataSet GetPropertyQueryWL(string tableName, string conditon, string rltEle, string netName, int pageCount, int pageIndex)
        {
            // Adds node coordinates (x and y, under the aliases 横座标 and 纵座标) to a page of rows.
            // The node table prefix comes from netName, while the NLN and NLA table prefixes come
            // from the "NetName" app setting, so the two prefixes can differ.
            string oprstr = "SELECT NODE.x AS 横座标,NODE.y AS 纵座标,ALLRLT.* FROM " + netName + "NND NODE ";
            oprstr = oprstr + "JOIN (SELECT STNOD,LINE.* FROM  " + ConfigurationManager.AppSettings["NetName"] + "NLN NLN JOIN ";
            oprstr = oprstr + "(SELECT NLA.ID0 AS NLAID0,TBL.* FROM " + ConfigurationManager.AppSettings["NetName"] + "NLA NLA JOIN ";
            if (pageIndex > 1)
            {
                // Uses the same ID0 keyset paging as GetPropertyQueryWT, wrapped as the TBL
                // subquery.
                oprstr = oprstr + "(SELECT TOP " + pageCount.ToString() + " " + rltEle + "  FROM " + tableName + " WHERE ID0 > (SELECT MAX (ID0) FROM (SELECT TOP " + ((pageIndex - 1) * pageCount).ToString() + " ID0 from " + tableName + " WHERE exist=1 and " + conditon + " ORDER BY ID0) AS T) AND exist=1 and " + conditon + " ORDER BY ID0)";
            }
            else
            {
                oprstr = oprstr + "(SELECT TOP " + pageCount.ToString() + " " + rltEle + "  FROM " + tableName + " WHERE exist=1 and " + conditon + " )  ";
            }
            // Closes the nesting in order: TBL joins NLA on ID, the result LINE joins NLN on ID0
            // to get STNOD, and ALLRLT joins the node table on STNOD.
            oprstr += " TBL ON NLA.ID = TBL.ID) LINE ON NLN.ID0 = LINE.NLAID0) ALLRLT ON NODE.ID0 = ALLRLT.STNOD";
            return GetQueryResult(oprstr);
        }

        /// <summary>
        /// 根据要素代码获取表名.
        /// </summary>
        /// <param name="eleType">要素代码.</param>
        /// <param name="netName">无线文件名.</param>
        /// <returns>要素代码对应的表名.</returns>
        public string GetEleType(string eleType, string netName)
        {
            // Only eleType is bound as a parameter; netName is inserted directly into both table
            // names.
            string strSql = "SELECT DBSFNAME FROM " + netName + "$MTTBL A JOIN " + netName + "NEX B ON A.ID0 = B.USERCLASS WHERE ELE$NAME = @eleType";
            // A null eleType is sent as an empty string rather than as a database null.
            DataSet ds = GetQueryResult(strSql, new SqlParameter("@eleType", (object)eleType ?? string.Empty));
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Only the first matching row is used. If the stored name contains dots, only the
                // text before the first dot is returned; for example, "ROADS.X" gives "ROADS".
                string tableNameFull = ds.Tables[0].Rows[0][0].ToString();
                try
                {
                    return tableNameFull.Split(new char[] { '.' })[0];
                }
                catch
                {
                    return string.Empty;
                }
            }
            else return string.Empty;
        }
		
        /// <summary>
        /// 执行查询操作并返回执行的结果.
        /// </summary>
        /// <param name="oprstr">SQL查询语句.</param>
        /// <returns>DataSet.</returns>
        public DataSet GetQueryResult(string oprstr)
        {
            // Calls the parameterised overload with an empty array, so both overloads share one
            // connection and error path.
            return GetQueryResult(oprstr, new SqlParameter[0]);
        }

        /// <summary>
        /// 执行带参数的查询操作并返回执行的结果.
        /// </summary>
        /// <param name="oprstr">SQL查询语句.</param>
        /// <param name="parameters">查询参数.</param>
        /// <returns>DataSet.</returns>
        private DataSet GetQueryResult(string oprstr, params SqlParameter[] parameters)
        {
            DataSet rlt = new DataSet();
            using (SqlConnection conn = new SqlConnection(GisconnectStr))
            {

                try
                {
                    conn.Open();
                    SqlCommand command = new SqlCommand(oprstr, conn);
                    command.Parameters.AddRange(parameters);
                    SqlDataAdapter adpt = new SqlDataAdapter(command);
                    adpt.Fill(rlt);
                    conn.Close();
                    return rlt;
                }
                catch
                {
                    // Any exception, whether from opening the connection, running the command or
                    // filling the DataSet, gives null instead of being rethrown. The using block
                    // still disposes the connection.
                    return null;
                }
            }
        }

        /// <summary>
        /// 执行insert,update,delete操作.
        /// </summary>
        /// <param name="oprstr">SQL语句.</param>
        /// <returns>受影响的行数，失败时为0.</returns>
        public int GetOpeResult(string oprstr)
        {
            using (SqlConnection conn = new SqlConnection(GisconnectStr))
            {
                try
                {
                    conn.Open();
                    SqlCommand command = new SqlCommand(oprstr, conn);
                    // The row count comes from ExecuteNonQuery, which reports -1 for statements
                    // other than insert, update or delete. A caught error returns 0, the same
                    // value as a statement that affected no rows.
                    int hover = command.ExecuteNonQuery();
                    conn.Close();
                    return hover;
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
