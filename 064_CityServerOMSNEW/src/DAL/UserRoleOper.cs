/*
 * Copies user, group and user-role data from one SQL Server database into another, and swaps the
 * display order of two users. UserRoleDataMigrate reads each argument as comma-separated host,
 * login, password and database name, and registers two linked servers under fixed names. It then
 * empties SYSPURVIEW and the three user tables in the target and copies the three tables from the
 * source. Next it moves the target's sequence counters for groups and users up to the copied
 * maximum ids. Both linked servers are dropped in finally whatever happened, and the method
 * returns "" on success or an error message.
 */
using System;
using System.Linq;
using System.Web;
using CityServer.OMSNew.Model;
using CityServer.OMSNew.DAL;
using CityServer.OMS;
using System.Data.SqlClient;
using CityServer.Lawer;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using CityWorkFlow.CITY;
using CityServer.OMS.CaseManager;



namespace CityServer.OMSNew.DAL
{
    public class UserRoleOper
    {
        public string UserRoleDataMigrate(string oldDb, string newDb)
        {
            string error = "";
            // If either argument is blank, a message is returned before any database call.
            if (string.IsNullOrWhiteSpace(oldDb) || string.IsNullOrWhiteSpace(newDb))
            {
                return "数据库信息必传！";
            }
            // The fields are read by position, so each argument needs at least four
            // comma-separated parts. The fourth part becomes the catalog in the four-part names
            // below.
            string dbHost = oldDb.Split(',')[0]; string name = oldDb.Split(',')[1];
            string pwd = oldDb.Split(',')[2]; string instanceName = oldDb.Split(',')[3];

            string newDbHost = newDb.Split(',')[0]; string newName = newDb.Split(',')[1];
            string newPwd = newDb.Split(',')[2]; string newInstanceName = newDb.Split(',')[3];
            try
            {
                //源数据库地址
                DataBaseHelper.ExecuteNonQuery("exec sp_addlinkedserver 'oldUserRoleData', ' ', 'SQLOLEDB', '" + SqlText(dbHost) + @"';
                             exec sp_addlinkedsrvlogin 'oldUserRoleData', 'false ',null, '" + SqlText(name) + @"', '" + SqlText(pwd) + @"'; ");
                // Linked server names are fixed, so both are dropped in the finally block.
                DataBaseHelper.ExecuteNonQuery("exec sp_addlinkedserver 'newUserRoleData', ' ', 'SQLOLEDB', '" + SqlText(newDbHost) + @"';
                             exec sp_addlinkedsrvlogin 'newUserRoleData', 'false ',null, '" + SqlText(newName) + @"', '" + SqlText(newPwd) + @"'; ");

                // This gives a prefix such as "[newUserRoleData].[CityDb].[dbo].", with any ']' in
                // the name doubled.
                string newDboName = ("[newUserRoleData].[" + SqlName(newInstanceName) + "].[dbo].");
                string oldDboName = ("[oldUserRoleData].[" + SqlName(instanceName) + "].[dbo].");

                // 角色类型 先不拷贝 因为用户中的角色Id跟目标库不一致
                DataBaseHelper.ExecuteNonQuery("delete " + newDboName + "[SYSPURVIEW]");
                // 要迁移的维表
                string[] tables = { "Flow_Users", "Flow_Groups", "Flow_User_Role" };

                // All target tables are emptied before any insert runs.
                for (int i = 0; i < tables.Length; i++)
                {
                    DataBaseHelper.ExecuteNonQuery("delete " + newDboName + "[" + tables[i] + "]");
                }

                for (int i = 0; i < tables.Length; i++)
                {
                    // select * copies columns by position, so the source and target tables need
                    // matching column counts and order.
                    DataBaseHelper.ExecuteNonQuery(@"insert into " + newDboName + "[" + tables[i] + "] select * from " + oldDboName + "[" + tables[i] + "]");
                }

                // 处理序列表
                DataBaseHelper.ExecuteNonQuery(@"update " + newDboName + @"[SYSSEQUENCETBL] set CURRENTVALUE = (select max(机构ID) from " + newDboName + @"[Flow_Groups])
                                where TBLNAME = 'Flow_Groups' and FIELDNAME = '机构ID'"
                            );

                // The counter is set to the largest copied id. For example, if the highest 用户ID
                // copied is 250, CURRENTVALUE for Flow_Users becomes 250.
                DataBaseHelper.ExecuteNonQuery(@"update " + newDboName + @"[SYSSEQUENCETBL] set CURRENTVALUE = (select max(用户ID) from " + newDboName + @"[Flow_Users])
                                where TBLNAME = 'Flow_Users' and FIELDNAME = '用户ID'"
                            );

            }
            catch (Exception ex)
            {
                // Statements that ran before the failure stay applied. Only the message is
                // returned, prefixed with "迁移数据失败！".
                error = "迁移数据失败！" + ex.Message;
            }
            finally
            {
                // Both drops run even when registration failed part way, because DropLinkedServer
                // first checks that the server exists.
                DropLinkedServer("newUserRoleData");
                DropLinkedServer("oldUserRoleData");
            }
            return error;
        }

        private static void DropLinkedServer(string server)
        {
            try
            {
                // 'droplogins' also removes the login mapping. Errors are swallowed, so a failed
                // drop does not stop the second drop or replace the returned result.
                DataBaseHelper.ExecuteNonQuery("if exists (select 1 from sys.servers where name = '" + server + "') exec sp_dropserver '" + server + "','droplogins'");
            }
            catch (Exception)
            {
            }
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes for use inside a SQL string literal. A null value is returned
            // unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        private static string SqlName(string value)
        {
            // Doubles ']' for use inside a bracketed identifier. A null value is returned
            // unchanged.
            return value == null ? value : value.Replace("]", "]]");
        }

        /// <summary>
        /// 修改用户的顺序
        /// </summary>
        /// <param name="dragIndex"></param>
        /// <param name="hoverIndex"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void UpdateDragUser(int dragIndex, int hoverIndex, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Both parameters are used as 用户ID values. Each user's current INDEXORDER is read
            // before anything is written.
            int dragIndexOrder = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(" select INDEXORDER from flow_users where 用户ID={0}", dragIndex)));
            int hoverIndexOrder = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(" select INDEXORDER from flow_users where 用户ID={0}", hoverIndex)));

            // Both updates run in one batch and swap the two orders. For example, user 5 with
            // order 3 and user 8 with order 7 become 7 and 3. errMsg receives the output of
            // ExecuteNonQuery, and statusCode keeps "0000".
            DataBaseHelper.ExecuteNonQuery(string.Format(" update flow_users set INDEXORDER = {0}  where 用户ID={1};update flow_users set INDEXORDER = {2}  where 用户ID={3}",
                dragIndexOrder, hoverIndex, hoverIndexOrder, dragIndex), out errMsg);
        }
    }
}
