/*
 * Runs SQL text against a database whose connection string and server type are read through
 * WatermeterCopyoutTool.GetInfoItem on every property access. Both public methods open a fresh
 * connection per call and act only when the configured type parses to ORACLE. They report any
 * failure or other type as -1 or null instead of throwing.
 */
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// gisdb数据库操作类
    /// </summary>
    public class GisDBOpr
    {
        /// <summary>
        /// 获取数据库连接字符串 
        /// </summary>
        public static string ConStr
        {
            get
            {
                return WatermeterCopyoutTool.GetInfoItem("DataSource", "WatermeterCopyoutConnectionString");
            }
        }

        /// <summary>
        /// 获取数据库类别
        /// </summary>
        static DBType DataType
        {
            get
            {
                try
                {
                    // Parsed on each read, and \"oracle\" becomes ORACLE after ToUpper. An empty
                    // or unrecognised setting, or a configuration read error, throws inside the
                    // try and yields DBType.UnKnown.
                    return (DBType)System.Enum.Parse(typeof(DBType), (WatermeterCopyoutTool.GetInfoItem("DataSource", "WatermeterCopyoutDataServerType") as string).ToUpper());
                }
                catch
                {
                    return DBType.UnKnown;
                }
            }
        }

        #region 对应不同数据库类别，公开的增删改查方法

        /// <summary>
        /// 执行增删改操作
        /// </summary>
        /// <param name="condition">SQL语句</param>
        /// <returns>失败返回-1</returns>
        public static int GetOpeResult(string condition)
        {
            if (DataType == DBType.ORACLE)
            {
                using (OracleConnection con = new OracleConnection(ConStr))
                {
                    try
                    {
                        con.Open();
                        // Returns the affected-row count. Any exception while opening or executing
                        // is swallowed and reported as -1, the same value a non-Oracle type gets.
                        int val = new OracleCommand(condition, con).ExecuteNonQuery();
                        con.Close();
                        return val;
                    }
                    catch (System.Exception)
                    {
                        return -1;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="condition">SQL语句</param>
        /// <returns>失败返回Null</returns>
        public static DataSet GetQueryResult(string condition)
        {
            DataSet val = new DataSet();
            if (DataType == DBType.ORACLE)
            {
                using (OracleConnection con = new OracleConnection(ConStr))
                {
                    try
                    {
                        con.Open();
                        // Fill loads the results into the DataSet created above. On any exception
                        // that set is discarded and null is returned, so callers must check for
                        // null.
                        new OracleDataAdapter(new OracleCommand(condition, con)).Fill(val);
                        con.Close();
                        return val;
                    }
                    catch (System.Exception)
                    {
                        return null;
                    }
                }
            }
            return null;
        }


        #endregion

    }

}
