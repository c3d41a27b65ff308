/*
 * Adds a varchar(50) quyu column to the CIV_TASK_INFO table if it is not there yet. It reads the
 * connection string from the ConnectionString app setting and checks syscolumns before it alters
 * anything.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;

namespace Peldavia.MapGISCitySvr.OfflineTaskEdit
{
    public static class AddColumnQuYu
    {
        public static void add()
        {
            #region 给civtaskinfo表添加quyu列（20170825）
            try
            {
                // The connection uses SqlClient directly, whatever the DataServerType setting that
                // DatabaseHelper reads.
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        //先查一下是否有此列
                        cmd.CommandText = "select COUNT(*) from syscolumns where id = OBJECT_ID('CIV_TASK_INFO') and name = 'quyu'";
                        int count = Convert.ToInt32(cmd.ExecuteScalar().ToString());
                        // The ALTER runs only when the count is 0, so calling add again leaves an
                        // existing column untouched; the same command object is reused with new
                        // CommandText.
                        if (count == 0)
                        {
                            cmd.CommandText = "alter table CIV_TASK_INFO add quyu varchar(50)";
                            cmd.ExecuteNonQuery();
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            #endregion
        }
    }
}
