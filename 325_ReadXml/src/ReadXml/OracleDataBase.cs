/*
 * Runs one Oracle connection's recordsets: "exp" recordsets as inline SQL through a data adapter,
 * and all others as stored procedures whose first parameter is an output cursor. Exec rebuilds the
 * per-thread connection string from its own properties before the static Query and RunProcedure
 * read it. Those helpers therefore use the database prepared most recently on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;


namespace ReadXml
{
    public class OracleDataBase : DataBase
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, and the initializer runs only once, so on
        /// other threads the field starts null until a constructor or Exec assigns it.
        /// </summary>
        [ThreadStatic]
        static string connectionString = "";
        
        public OracleDataBase()
        {
            ListTable = new List<Recordset>();
            // The properties are still null at this point, so the string has empty values until
            // Exec rebuilds it.
            connectionString = "Data Source=" + DataBaseName+";User Id=" + UserId + ";Password=" + PassWord;
        }
        public OracleDataBase(string type,string DataBaseName,string UserId,string PassWord)
        {
            this.DataBaseName = DataBaseName;
            this.Type = type;
            this.UserId = UserId;
            this.PassWord = PassWord;
            ListTable = new List<Recordset>();
            connectionString = "Data Source=" + this.DataBaseName + ";User Id=" + this.UserId + ";Password=" + this.PassWord;
        }

        public override void Exec()
        {
            // Rebuilt here because connectionString is shared by all instances on the thread;
            // otherwise an instance constructed after this one would redirect these queries.
            connectionString = "Data Source=" + DataBaseName + ";User Id=" + UserId + ";Password=" + PassWord;
            foreach (Recordset rs in ListTable)
            {
                // Type is compared case-insensitively; a null Type throws NullReferenceException.
                if (rs.Type.ToLower() == "exp")
                {
                    rs.Ds=Query(rs.Query(), rs.Name);
                }
                else
                {
                    // Sentence is the procedure name; GetOraDataSet supplies the o_result cursor
                    // followed by the input parameters.
                    rs.Ds = RunProcedure(rs.Sentence, rs.GetOraDataSet(), rs.Name);
                }
               
            }
        }
        public void test()
        {
            OracleParameter para = new OracleParameter("o_result", OracleType.Cursor);
            para.Direction = ParameterDirection.Output;
            
            IDataParameter[] para1 = new OracleParameter[1] { para };
            RunProcedure("wy_temp", para1, "zzz");
        }
        /// <summary>
        /// Fills a new DataSet with the result as a table called name. An OracleException is
        /// rethrown as a plain Exception that carries only the message.
        /// </summary>
        public static DataSet Query(string SQLString, string name)
        {
            using (OracleConnection cn = new OracleConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    cn.Open();
                    OracleDataAdapter ada = new OracleDataAdapter(SQLString, cn);
                    ada.Fill(ds, name);
                }
                catch (OracleException ex)
                {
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
            // The adapter fills a table called tableName from the cursor the procedure returns.
            // The using block disposes the connection even when Fill throws, and exceptions
            // propagate unchanged, unlike in Query.
            using (OracleConnection connection = new OracleConnection(connectionString))
            {
                DataSet dataSet = new DataSet();
                connection.Open();
                OracleDataAdapter sqlDA = new OracleDataAdapter();
                sqlDA.SelectCommand = BuildQueryCommand(connection, storedProcName, parameters);
                sqlDA.Fill(dataSet, tableName);
                connection.Close();
                return dataSet;
            }
        }
        //创建 OracleCommand 对象(用来返回一个结果集，而不是一个整数值)
        private static OracleCommand BuildQueryCommand(OracleConnection connection, string storedProcName, IDataParameter[] parameters)
        {
            OracleCommand command = new OracleCommand(storedProcName, connection); 
            command.CommandType = CommandType.StoredProcedure;
            // The foreach cast requires every element to be an OracleParameter; any other
            // IDataParameter throws InvalidCastException.
            foreach (OracleParameter parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}
