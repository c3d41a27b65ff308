using System.Data;
using MelveTec.DBBase;

namespace MelveTec.WebSysModule
{
    /// <summary>The older data layer's calls on the application's own database kind (ConfigInfo.DATASERVER_TYPE).</summary>
    public class WebDataHelper
    {
        public static DataSet ExecuteQuery(string sql, string connectionString, string tableName)
        {
            return BaseDataHelper.ExecuteQuery(ConfigInfo.DATASERVER_TYPE, sql, connectionString, tableName);
        }

        /// <summary>Deletes the rows whose keyword column holds the value; true when any went.</summary>
        public static bool DeleteBase(string connectionString, string table, string keyword, string value, IDbTransaction tran)
        {
            DataServerType type = ConfigInfo.DATASERVER_TYPE;
            BaseTableClass.TblStru p = new BaseTableClass.TblStru(type);
            p.AddQueryParameterValue("keyvalue", value);
            string sql = "DELETE FROM " + BaseTblStruHelper.GetTableName(type, table, ConfigInfo.ORACLE_DBOWNER) + " WHERE " + keyword + " = " + BaseDataHelper.GetAdaptParameter("keyvalue", type);
            return BaseDataHelper.ExecuteNonQuery(type, sql, connectionString, tran, p.Parameters) > 0;
        }
    }
}
