using System.Data;

namespace RalveNia.DatabaseDAL
{
    /// <summary>
    /// The forms of DatabaseHelper's calls that take the error message by ref (as 001's handlers call them) beside the
    /// out forms that DatabaseHelper holds: each hands on to the out form and sets the caller's variable to its message.
    /// </summary>
    public static class DatabaseHelperRef
    {
        public static DataTable ExecuteDataTable(this DatabaseHelper db, string sql, ref string errMsg)
        {
            string err;
            DataTable result = db.ExecuteDataTable(sql, out err);
            errMsg = err;
            return result;
        }

        public static int ExecuteNonQuery(this DatabaseHelper db, string sql, ref string errMsg)
        {
            string err;
            int result = db.ExecuteNonQuery(sql, out err);
            errMsg = err;
            return result;
        }

        public static object ExecuteScalar(this DatabaseHelper db, string sql, ref string errMsg)
        {
            string err;
            object result = db.ExecuteScalar(sql, out err);
            errMsg = err;
            return result;
        }
    }
}
