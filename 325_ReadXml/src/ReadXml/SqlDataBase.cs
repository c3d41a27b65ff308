/*
 * Runs one SQL Server connection's recordsets: "exp" recordsets as SQL text through a data
 * adapter, and all others as stored procedures with named @ parameters. Exec writes the per-thread
 * static connection string from Ip, DataBaseName, UserId and PassWord, and only then calls the
 * static Query and RunProcedure, which read it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ReadXml
{
    public class SqlDataBase : DataBase
    {
        /// <summary>
        /// Per-thread copy: the initializer runs only once, so on other threads the field stays
        /// null until a constructor or Exec sets it.
        /// </summary>
        [ThreadStatic]
        static string connectionString = "";
        //ip
        public string Ip { get; set; }

        public SqlDataBase(string type,string DataBaseName,string UserId,string PassWord,string ip)
        {
            this.Type = type;
            this.DataBaseName = DataBaseName;
            this.UserId = UserId;
            this.PassWord = PassWord;
            this.Ip = ip;
            ListTable = new List<Recordset>();
            // Ip is the server and DataBaseName the initial catalog.
            connectionString = "Data Source=" + Ip + ";Initial Catalog=" + this.DataBaseName + ";User Id=" + this.UserId + "; Pwd=" + this.PassWord;
        }
        public SqlDataBase()
        {
            ListTable = new List<Recordset>();
            connectionString = "Data Source=" + Ip + ";Initial Catalog=" + DataBaseName + ";User Id=" + UserId + "; Pwd=" + PassWord;
        }

        public override void Exec()
        {
            // Rebuilt because every instance on the thread shares the field; a later constructor
            // call would otherwise point these queries at another database.
            connectionString = "Data Source=" + Ip + ";Initial Catalog=" + DataBaseName + ";User Id=" + UserId + "; Pwd=" + PassWord;
            foreach (Recordset rs in ListTable)
            {
                if (rs.Type.ToLower() == "exp")
                {
                    rs.Ds = Query(rs.Query(), rs.Name);
                }
                else
                {
                    // No output cursor is added here; the procedure's own result sets become the
                    // tables.
                    rs.Ds = RunProcedure(rs.Sentence, rs.GetSqlDataSet(), rs.Name);
                }
            }
        }

        public static DataSet Query(string SQLString, string name)
        {
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    cn.Open();
                    SqlDataAdapter ada = new SqlDataAdapter(SQLString, cn);
                    ada.Fill(ds, name);
                }
                catch (SqlException ex)
                {
                    // A SqlException is rethrown as a plain Exception that carries only its
                    // message.
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }
        /// <summary>
        /// 描述：执行一个存储过程，返回结果集
        /// </summary>
        /// <param name="storedProcName">存储过程的名字</param>
        /// <param name="parameters">存储过程的参数</param>
        /// <param name="tableName">返回表的名称，对于DataSet中的每一个表，TableMappings通常是 "Table","Table1","Table2"</param>
        /// <returns></returns>
        public static DataSet RunProcedure(string storedProcName, IDataParameter[] parameters, string tableName)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet dataSet = new DataSet();
                connection.Open();
                SqlDataAdapter sqlDA = new SqlDataAdapter();
                sqlDA.SelectCommand = BuildQueryCommand(connection, storedProcName, parameters);
                // A second or third result set lands in tables named tableName1, tableName2 and so
                // on.
                sqlDA.Fill(dataSet, tableName);
                connection.Close();
                return dataSet;
            }
        }
        //创建 SqlCommand 对象(用来返回一个结果集，而不是一个整数值)
        private static SqlCommand BuildQueryCommand(SqlConnection connection, string storedProcName, IDataParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(storedProcName, connection);
            command.CommandType = CommandType.StoredProcedure;
            // The foreach cast requires SqlParameter elements; any other IDataParameter throws
            // InvalidCastException.
            foreach (SqlParameter parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}
