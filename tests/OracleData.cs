using System;
using System.Data.OracleClient;

namespace CityInterface.Tests
{
    /// <summary>
    /// Rows the tests put into the Oracle database the Oracle-only jobs read (331's and 326's settings name it: the
    /// stand-in's run/oracle/CITYORA.db), where no job of the program writes them.
    /// </summary>
    public static class OracleData
    {
        public const string ConnectionString = "Data Source=127.0.0.1:1521/CITYORA;User Id=city;Password=city";

        public static void Execute(string sql, params object[] values)
        {
            using (var conn = new OracleConnection(ConnectionString))
            {
                conn.Open();
                using (var cmd = new OracleCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.Add(new OracleParameter("p" + i, values[i] ?? DBNull.Value));
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
