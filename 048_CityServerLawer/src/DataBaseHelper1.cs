/*
 * Wraps one SQL Server connection and runs statements built by string formatting from table names,
 * column lists and caller-supplied clause text. The constructor builds a SQL-login connection
 * string and the connection object, Open must succeed before any query method is called, and Close
 * ends the session. Table and column names pass through CheckNames, which throws on anything but
 * word characters, dots and brackets. WHERE, SET and VALUES text is inserted verbatim. Most query
 * methods set err and then rethrow, while ExcuteExist, Open and InsertColumn return null or false
 * instead.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace CityServer.Lawer
{
    public   class  DataBaseHelper1
    {
        /// <summary>
        /// These settings are static, so every instance shares them and each construction
        /// overwrites the previous values; only con belongs to a single instance.
        /// </summary>
        public static string _IP;
        public static string _Account=null;
        public static string _PassWord =null;
        public static string _DBName;
        /// <summary>
        /// Holds the string of the most recently constructed instance, in the form
        /// "server=HOST;database=DB;User id=U;password=P;Integrated Security=false".
        /// </summary>
        public static string _ConncetString;
        private SqlConnection con;
        //数据库类构造函数
        //参数说明:1.服务器IP地址;2.数据库用户名;3.数据库密码;4.数据库名称
        public DataBaseHelper1(string ip, string account,string password, string dbname)
        {
            _IP = ip;_Account = account; _PassWord = password; _DBName = dbname;
            // Integrated Security=false makes SQL Server check the given user id and password
            // instead of Windows authentication.
            _ConncetString = string.Format("server={0};database={1};User id={2};password={3};Integrated Security=false", _IP, _DBName, _Account, _PassWord);
            
           
            // The connection is only created here, not opened; every command below fails until
            // Open has run.
            con = new SqlConnection(_ConncetString);
            
        }

        //数据库连接函数
        //返回类型:bool
        #region 连接数据库 public bool Open()
        /// <summary>
        /// 连接数据库
        /// </summary>
        /// <returns>bool</returns>
        public bool Open()
        {
            // Any failure, such as an unreachable server or a rejected login, is caught and
            // reported only as false, so the cause does not reach the caller.
            try
            {
                con.Open();
                
                return true;
            }
            catch (Exception )
            {
                return false;
                
            }
           

        }
        #endregion

        //断开数据库连接函数
        //参数:1.错误提示信息

        #region 断开数据库连接
        /// <summary>
        /// 断开数据库连接
        /// </summary>
        /// <param name="err">返回错误消息</param>
        public void Close(out string err)
        {
            err = "";
            try
            {
                con.Close();


            }
            catch (Exception ex)
            {
                err = ex.Message;

            }
            err = "断开成功";

        }
        #endregion
        //创建DataTable结构
        //参数:1.表名

        #region 创建DataTable结构
        /// <summary>
        /// 创建DataTable结构
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <returns>DataTable</returns>
        public DataTable ExcuteSql(string TableName, string sql,out string err)
        {
            err = "";
            // Only the table name is checked; sql is appended unchanged and must be a complete
            // condition.
            CheckNames(TableName, false);
            string com = "";
            // A null sql selects every row; TableName "dbo.Users" with sql "Id=1" gives "select *
            // From dbo.Users WHERE Id=1".
            if (sql == null)
            {
                com = string.Format("select * From {0}", TableName);
            }
            else
            {
                com = string.Format("select * From {0} WHERE {1}", TableName, sql);
            }
            
            DataTable dt = new DataTable();
            try
            {
                using (SqlCommand cmd = new SqlCommand(com, con))
                {
                    using (SqlDataAdapter ada = new SqlDataAdapter(cmd))
                    {

                        
                        // Fill takes the columns from the result set, so the returned table has
                        // its structure even when no row matches.
                        ada.Fill(dt);

                        return dt;
                    }
                }
            }
            catch (Exception ex)
            {
                // The new Exception carries only the message, not the original exception type or
                // stack trace.
                err = ex.Message;
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Runs the statement text without any name check and returns the affected-row count.
        /// </summary>
        public int ExecuteNonQuery(string sql, out string err)
        {
            err = "";
            try
            {
                using (SqlCommand cmd = new SqlCommand(sql, con))
                {


                    return cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                throw new Exception(ex.Message);
            }
        }
        #endregion

        //判断表或行是否存在
        //参数:1.所要执行的Sql语句

        #region 判断表或行是否存在
        /// <summary>
        /// 判断表或行是否存在
        /// </summary>
        /// <param name="sql">所要执行的Sql语句</param>
        /// <returns>object</returns>
        public object ExcuteExist(string sql,out string err)
        {

            DataTable dt = new DataTable();
            err = "";
            try
            {
                using (SqlCommand cmd = new SqlCommand(sql, con))
                {
                    // ExecuteScalar yields the first column of the first row, or null when there
                    // is no row; since an error also returns null, callers tell the two apart by
                    // whether err is empty.
                    return cmd.ExecuteScalar();
                    
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }
        }
        #endregion
        #region 表间列表的操作

        #region 向{已经存在的表}添加列 public bool InsertColumn(string[] TableNames, string[] ColumnNames, string[] ColumnTypes,out string err)
        /// <summary>
        /// 向{已经存在的表}添加列
        /// </summary>
        /// <param name="TableNames">表名,字段名,字段描述</param>
        /// <param name="ColumnNames">字段名,字段描述，字段类型</param>
        /// <param name="ColumnTypes">字段名,字段描述，字段类型</param>
        /// <param name="err">错误消息</param>
        /// <returns>bool类型</returns>
        public bool InsertColumn(string[] TableNames, string[] ColumnNames, string[] ColumnTypes,out string err)
        {
            err = "";
          
            // Both checks run before any statement, so mismatched arrays leave every table
            // untouched.
            if (TableNames.Length < 1) {  err = "表名不能为空"; return false;}
            if (ColumnNames.Length != ColumnTypes.Length || ColumnNames.Length < 1) { err = "字段与类型不匹配"; return false; }
            // Each table gets one ALTER TABLE holding all columns; TableNames {"A"}, ColumnNames
            // {"x","y"}, ColumnTypes {"int","nvarchar(10)"} give "alter table A add   x int , y
            // nvarchar(10)".
            for (int i = 0; i < TableNames.Length; i++)
            {
                string com =string.Format( "alter table {0} add  ",TableNames[i]);
                for (int j = 0; j < ColumnNames.Length; j++)
                {
                    if (j == 0)
                    {
                        com += string.Format(" {0} {1}", ColumnNames[j], ColumnTypes[j]);
                    }
                    else
                    {
                        com += string.Format(" , {0} {1}", ColumnNames[j], ColumnTypes[j]);
                    }


                }
                try
                {
                    using (SqlCommand cmd = new SqlCommand(com, con))
                    {

                        cmd.ExecuteNonQuery();

                    }
                }
                catch (Exception ex)
                {
                    // Returning at the first failure leaves tables earlier in the array with their
                    // added columns, as the statements share no transaction.
                    err = ex.Message;
                    return false;
                }

            }
            return true;
        }
        #endregion
     
        #region 向已经存在的表添加新行 public bool InsertRows(string TableNames, string ColumnNames, string RowValues,out string err)
        /// <summary>
        /// 向已经存在的表添加新行,新行只有数据没有结构
        /// </summary>
        /// <param name="TableNames">表名,字段名,字段描述</param>
        /// <param name="ColumnNames">数据行可以用, (逗号) 分割</param>
        /// <param name="RowValues">数据行可以用, (逗号) 分割</param>
        /// <param name="err">错误消息</param>
        /// <returns>bool类型</returns>
        public bool InsertRows(string TableNames, string ColumnNames, string RowValues,out string err)
        {

            err = "";
            CheckNames(TableNames, false);
            CheckNames(ColumnNames, true);
            // RowValues follows VALUES verbatim, so it must carry its parentheses, e.g. "('a',1)"
            // or "('a',1),('b',2)" for two rows.
            string com = string.Format("Insert Into {0}({1}) Values {2} ",TableNames, ColumnNames, RowValues);
            try
            {
                using (SqlCommand cmd = new SqlCommand(com, con))
                {

                    // Convert.ToBoolean turns the affected-row count into true for any nonzero
                    // value and false for zero.
                    return Convert.ToBoolean(cmd.ExecuteNonQuery());

                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                throw new Exception(ex.Message);


            }
        }

        #endregion
        #region 执行删除 public int ExecuteDeleteSql(string TableNames, string sql,out string err)
        public int ExecuteDeleteSql(string TableNames, string sql,out string err)
        {
            err = "";
            CheckNames(TableNames, false);
            // Every row matching the condition is deleted, and the count of removed rows is
            // returned.
            string com = string.Format("delete from {0} where {1}", TableNames, sql);
            try
            {
                using (SqlCommand cmd = new SqlCommand(com, con))
                {
                    return cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                throw new Exception(ex.Message);
            }
        }
        #endregion
        public int UpdataDeleteSql(string TableNames, string SetValue,string sql, out string err)
        {
            err = "";
            CheckNames(TableNames, false);
            // This runs an UPDATE, not a delete: SetValue is the raw assignment list such as
            // "Age=30, Name='b'", and sql is the WHERE condition.
            string com = string.Format("Update {0} Set {1} where {2}", TableNames, SetValue,sql);
            try
            {
                using (SqlCommand cmd = new SqlCommand(com, con))
                {
                    return cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                throw new Exception(ex.Message);
            }
        }
        #endregion

        //表名只能是一个名称（可带架构名、方括号），字段名可以是逗号分隔的名称
        private static void CheckNames(string names, bool list)
        {
            // One name is optional whitespace around word characters, dots or square brackets, so
            // "dbo.[Users]" passes but "Users x" or "Users;" does not.
            string name = @"\s*[\w\.\[\]]+\s*";
            // With list true, further comma-separated names are allowed, e.g. "Id, Name"; with
            // list false any comma fails, and null is rejected before matching.
            if (names == null || !Regex.IsMatch(names, "^" + name + (list ? "(," + name + ")*" : "") + "$"))
            {
                throw new Exception("名称无效：" + names);
            }
        }
    }
}
