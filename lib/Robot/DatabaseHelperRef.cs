/*
 * Extension methods that let code holding a ref error string call DatabaseHelper's out overloads
 * unchanged. Every method follows one pattern: it calls the out form into a local, copies that
 * local into the caller's variable and returns the result untouched. The only logic is which out
 * overload a given parameter list selects.
 */
using System.Collections.Generic;
using System.Data;

namespace Robot
{
    /// <summary>
    /// The forms of DatabaseHelper's calls that take the error message by ref (as 315 and many other
    /// parts call them) beside the out forms that DatabaseHelper holds: C# cannot overload on ref
    /// and out alone, so each hands on to the out form and sets the caller's variable to its message.
    /// </summary>
    public static class DatabaseHelperRef
    {
        /// <summary>
        /// Takes a List of provider DbParameter objects and a CommandType, unlike the DbParam forms
        /// below; both are passed on as given.
        /// </summary>
        public static int ParameterExecuteNoQuery(this DatabaseHelper db, string sql, List<System.Data.Common.DbParameter> parameters, CommandType ct, ref string errMsg)
        {
            string err;
            // The caller's errMsg is always replaced by what the out form left in err, so a
            // message from an earlier call does not carry over; if the out form throws, errMsg
            // keeps its old value because the copy is never reached.
            int result = db.ParameterExecuteNoQuery(sql, parameters, ct, out err);
            errMsg = err;
            return result;
        }

        public static DataTable ExecuteDataTable(this DatabaseHelper db, string sql, ref string errMsg, params DbParam[] dbParams)
        {
            string err;
            // An empty params array, as from a call with no DbParam arguments, goes to the out
            // overload that takes no parameters instead of passing a zero-length array.
            DataTable result = dbParams.Length == 0 ? db.ExecuteDataTable(sql, out err) : db.ExecuteDataTable(sql, out err, dbParams);
            errMsg = err;
            return result;
        }

        public static int ExecuteNonQuery(this DatabaseHelper db, string sql, ref string errMsg, params DbParam[] dbParams)
        {
            string err;
            // Same choice as in ExecuteDataTable: no DbParam arguments select the out overload
            // without parameters.
            int result = dbParams.Length == 0 ? db.ExecuteNonQuery(sql, out err) : db.ExecuteNonQuery(sql, out err, dbParams);
            errMsg = err;
            return result;
        }

        /// <summary>
        /// A List&lt;DbParam&gt; argument binds here rather than to the params array form, and is
        /// handed on as it is, even when empty.
        /// </summary>
        public static int ExecuteNonQuery(this DatabaseHelper db, string sql, ref string errMsg, List<DbParam> dbParams)
        {
            string err;
            int result = db.ExecuteNonQuery(sql, out err, dbParams);
            errMsg = err;
            return result;
        }

        public static object ExecuteScalar(this DatabaseHelper db, string sql, ref string errMsg, params DbParam[] dbParams)
        {
            string err;
            // With no DbParam arguments the ExecuteScalar out form without parameters is used.
            object result = dbParams.Length == 0 ? db.ExecuteScalar(sql, out err) : db.ExecuteScalar(sql, out err, dbParams);
            errMsg = err;
            return result;
        }

        public static object ExecuteScalar(this DatabaseHelper db, string sql, ref string errMsg, List<DbParam> dbParams)
        {
            string err;
            object result = db.ExecuteScalar(sql, out err, dbParams);
            errMsg = err;
            return result;
        }

        public static int GetRecordCount(this DatabaseHelper db, string sql, ref string errMsg, params DbParam[] dbParams)
        {
            string err;
            // Unlike the other params forms, the array is always forwarded, also when it is empty.
            int result = db.GetRecordCount(sql, out err, dbParams);
            errMsg = err;
            return result;
        }

        public static bool ExecuteTransation(this DatabaseHelper db, List<KeyValuePair<string, List<DbParam>>> paramSqlList, ref string errMsg)
        {
            string err;
            // The list of pairs is passed on whole in one call; nothing is split or run here.
            bool result = db.ExecuteTransation(paramSqlList, out err);
            errMsg = err;
            return result;
        }

        public static bool ExistTable(this DatabaseHelper db, string tableName, ref string errMsg)
        {
            string err;
            bool result = db.ExistTable(tableName, out err);
            errMsg = err;
            return result;
        }

        // 302's and 318's calls in the ref form (the DbPara arrays are not params, so that a call with
        // no parameters keeps its one DbParam form).
        public static object ExecuteScalar(this DatabaseHelper db, string sql, ref string errMsg, DbPara[] paras)
        {
            string err;
            // The array is passed on as it is, null included; only the out form decides what an
            // empty or null array means.
            object result = db.ExecuteScalar(sql, out err, paras);
            errMsg = err;
            return result;
        }

        public static int ExecuteNonQuery(this DatabaseHelper db, string sql, ref string errMsg, DbPara[] paras)
        {
            string err;
            int result = db.ExecuteNonQuery(sql, out err, paras);
            errMsg = err;
            return result;
        }

        /// <summary>
        /// A provider DbParameter[] argument lands here rather than on the DbParam forms, so those
        /// parameters reach the out form directly.
        /// </summary>
        public static int ExecuteNonQuery(this DatabaseHelper db, string sql, ref string errMsg, System.Data.Common.DbParameter[] sqlParameters)
        {
            string err;
            int result = db.ExecuteNonQuery(sql, out err, sqlParameters);
            errMsg = err;
            return result;
        }

        public static int GetRecordCount(this DatabaseHelper db, string sql, ref string errMsg, List<DbParam> dbParams)
        {
            string err;
            int result = db.GetRecordCount(sql, out err, dbParams);
            errMsg = err;
            return result;
        }

        public static bool InsertColumn(this DatabaseHelper db, string[] tableNames, string[] columnNames, string[] columnTypes, ref string errMsg)
        {
            string err;
            bool result = db.InsertColumn(tableNames, columnNames, columnTypes, out err);
            errMsg = err;
            return result;
        }

        public static int ExecuteNonQueryMul(this DatabaseHelper db, string sql, ref string errMsg)
        {
            string err;
            int result = db.ExecuteNonQueryMul(sql, out err);
            errMsg = err;
            return result;
        }

        public static bool ExecuteTransation(this DatabaseHelper db, System.Collections.ArrayList sqlArrayList, ref string errMsg, List<DbParam> dbParams)
        {
            string err;
            // The ArrayList and the DbParam list are both forwarded as given, in one call.
            bool result = db.ExecuteTransation(sqlArrayList, out err, dbParams);
            errMsg = err;
            return result;
        }

        public static int ColExistAndInsert(this DatabaseHelper db, string tableName, string colName, string colType, ref string errMsg)
        {
            string err;
            // The int result is returned unchanged; its meaning is set by the out form.
            int result = db.ColExistAndInsert(tableName, colName, colType, out err);
            errMsg = err;
            return result;
        }

        public static DataSet ExecuteDataSet(this DatabaseHelper db, string sql, ref string errMsg)
        {
            string err;
            DataSet result = db.ExecuteDataSet(sql, out err);
            errMsg = err;
            return result;
        }

        public static DataSet ParameterExecuteDataSet(this DatabaseHelper db, string sql, System.Data.Common.DbParameter[] parameters, CommandType ct, ref string errMsg)
        {
            string err;
            // The parameter array and CommandType go through unchanged, in the out form's argument
            // order.
            DataSet result = db.ParameterExecuteDataSet(sql, parameters, ct, out err);
            errMsg = err;
            return result;
        }

        public static bool ExistColumn(this DatabaseHelper db, string tableName, string columnName, ref string errMsg)
        {
            string err;
            bool result = db.ExistColumn(tableName, columnName, out err);
            errMsg = err;
            return result;
        }
    }
}
