/*
 * Copies user accounts from each enterprise database's FLOW_USERS table into a single CIV_SAP_USER
 * table in the main database, and looks users up through LDAP. SyncUserData reads the main
 * connection string, stores a DatabaseHelper in mainDB, creates CIV_SAP_USER when it is absent,
 * fetches the enterprise list and passes it to updateUserTable. updateUserTable runs one MERGE per
 * enterprise through that same mainDB field, so it only works after SyncUserData has set mainDB.
 * getUserNetinfo and autoCreateUser hand their work to LDAPHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using System.Configuration;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using TelnoDex;
using System.DirectoryServices;
using MapgisCity_PatrolRepair_Lordazo.Code.Module;
namespace MapgisCity_PatrolRepair_Lordazo
{
    public class SyncUserDataOper
    {
        /// <summary>
        /// Set by SyncUserData and read by updateUserTable. It stays null until SyncUserData gets
        /// past the connection-string check.
        /// </summary>
        DatabaseHelper mainDB;
        /// <summary>
        /// 执行的数据库(fire_main)同步企业数据库(flow_main)及FLOW_USERS表信息
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string SyncUserData(out string statusCode, out string errMsg)
        {
            // statusCode starts as "0000" and no catch below changes it. Failure is reported only
            // through errMsg and through an empty return string.
            statusCode = "0000";
            errMsg = "";
            string returnjson = string.Empty;
            try
            {
                // The key read here is CalnobexMainConnectionString, although the error text names
                // a different key.
                string mainConn = System.Configuration.ConfigurationManager.AppSettings["CalnobexMainConnectionString"];
                if (string.IsNullOrWhiteSpace(mainConn))
                {
                    throw new Exception("没有配置主数据库连接EnnMainConnectionString");
                }
                //连接企业数据库
                mainDB = new DatabaseHelper(mainConn);
                // The table is checked before it is created because CREATE TABLE fails when the
                // table already exists.
                if (!IsExistTable(mainDB))
                {
                    //创建表
                    this.createUserTable(mainDB);
                }
                // This call overwrites both out values, so any statusCode and errMsg it returns
                // replace the defaults set above.
                List<EnterpriseConfig> items = new LordaZoOper().GetEnterpriseConfigInfo("", "", out statusCode, out errMsg);
                // A failed lookup is detected by a non-empty errMsg, not by statusCode. The thrown
                // message then replaces that errMsg in the catch below.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception("获取CIV_SAP_企业数据库配置表信息失败,请检查数据库");
                }
                returnjson = this.updateUserTable(items);
            }
            catch (Exception ex)
            {
                // On any failure the method returns the empty returnjson and errMsg carries only
                // the exception text.
                errMsg = ex.Message;
            }
            return returnjson;
        }

        //判断是否存在CIV_SAP_USER表
        public bool IsExistTable(DatabaseHelper db)
        {
            //判断是否存在CIV_SAP_USER表
            string pipeLineSql = string.Format(" select * from dbo.sysobjects where id = object_id(N'[dbo].[CIV_SAP_USER]') and OBJECTPROPERTY(id, N'IsUserTable') = 1");
            DataTable pipeLineTable = db.ExecuteDataTable(pipeLineSql);
            // A null result or zero rows from the sysobjects query both count as the table being
            // absent.
            if (pipeLineTable == null || pipeLineTable.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }
        //创建表
        public void createUserTable(DatabaseHelper db)
        {
            try
            {
                // ID is an identity key. DATEBASENAME and GROUPCODE record which enterprise
                // database and which enterprise code each copied row came from.
                string sql = string.Format(@"CREATE TABLE CIV_SAP_USER(
                                           ID   INT     identity(1,1)     primary key     NOT NULL,
                                           用户ID int      NOT NULL,
                                           名称  VARCHAR (50)      NOT NULL,
                                           工号  VARCHAR (50),
                                           备注   VARCHAR (50),
                                           PASSWORD   VARCHAR (128),
                                           INDEXORDER   INT ,
                                           USERIMGE   VARCHAR (256),
                                           COORDINATE   VARCHAR (50),
                                           PHONE   VARCHAR (50),
                                           EMAIL   VARCHAR (50),
                                           DATEBASENAME   VARCHAR (50),
                                           GROUPCODE   VARCHAR (50) )");
                db.ExecuteNonQuery(sql);
            }
            catch(Exception ex)
            {
                // Whatever the database reports, the caller receives only this generic message.
                throw new Exception("创建表失败,请检查主数据库");
            }
        }

        /// <summary>
        /// 根据企业数据库表更新CIV_SAP_USER表的信息
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public string updateUserTable(List<EnterpriseConfig> items)
        {
            string sql = string.Empty;
            string enames = string.Empty;
            int pcount = 0;
            // items must not be null, because Count is read outside the per-item try. An empty
            // list skips the loop and ends in the failure text.
            for (int i = 0, count = items.Count; i < count; i++)
            {
                try {
                    string databaseName = items[i].DatabaseName ?? "";
                    // Doubling single quotes lets the enterprise code sit inside a SQL string
                    // literal. Null codes and null database names become empty strings.
                    string enterpriseCode = (items[i].EnterpriseCode ?? "").Replace("'", "''");
                    // A target row matches when its name is equal, its job number (工号) is equal or
                    // both are null, and its groupcode equals this enterprise's code. The same
                    // person in two enterprises therefore gets two separate rows. Matched rows are
                    // updated and new ones are inserted; target rows that have no source row are
                    // left untouched. The database name has ']' doubled for the bracketed
                    // identifier and single quotes doubled for the literal.
                    sql = string.Format(@"merge into CIV_SAP_USER t
                using [{0}].[dbo].[FLOW_USERS] s on s.名称 = t.名称 and (s.工号 = t.工号 or (s.工号 is null and t.工号 is null)) and t.groupcode='{1}'
                when matched then
                update set t.用户ID=s.用户ID,t.名称=s.名称,t.工号=s.工号,t.备注=s.备注,t.PASSWORD=s.PASSWORD,
                t.INDEXORDER=s.INDEXORDER,t.USERIMGE=s.USERIMGE,t.COORDINATE=s.COORDINATE,
                t.PHONE=s.PHONE,t.EMAIL=s.EMAIL,t.DATEBASENAME='{2}',t.GROUPCODE='{1}'
                 when not matched then
                 insert (用户ID,名称,工号,备注,PASSWORD,INDEXORDER,USERIMGE,COORDINATE,PHONE,EMAIL,DATEBASENAME,GROUPCODE)
                values (s.用户ID,s.名称,s.工号,s.备注,s.PASSWORD,s.INDEXORDER,s.USERIMGE,s.COORDINATE,s.PHONE,s.EMAIL,'{2}','{1}');",
                                   databaseName.Replace("]", "]]"), enterpriseCode, databaseName.Replace("'", "''"));
                    // Only enterprises whose MERGE reports more than zero affected rows are
                    // counted and named. An enterprise with an empty FLOW_USERS table is not
                    // counted.
                    if (mainDB.ExecuteNonQuery(sql) > 0) {
                        pcount++;
                        enames = enames + items[i].EnterpriseName + "。\n";
                    }
                }
                catch(Exception ex)
                {
                    // An error for one enterprise is swallowed and the loop moves on to the next
                    // enterprise.
                    continue;
                }
            }
            if (pcount <= 0)
            {
                return "同步失败";
            }
            // For example, when enterprises A and B both merge rows, the result is
            // "同步成功2家企业用户表,分别为:\nA。\nB。\n".
            return "同步成功" + pcount + "家企业用户表,分别为:\n" + enames;
        }

        /// <summary>
        /// 根据用户名和密码查询用户所属企业及服务地址
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="systemType"></param>
        /// <param name="isSafe"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<UserInfoModel> getUserNetinfo(string userName, string password, string systemType, string isSafe, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<UserInfoModel> items = new List<UserInfoModel>();
            LDAPHelper lDAPHelper = new LDAPHelper();
            // Init runs before searchUser. searchUser writes its own errMsg, and that value is
            // kept only when a row is found.
            lDAPHelper.Init();
            DataRow dr =  lDAPHelper.searchUser(userName,password,out errMsg);
            // No matching row replaces errMsg with a fixed wrong-credentials message and returns
            // an empty list, while statusCode stays "0000".
            if (dr == null)
            {
                errMsg = "用户名或者密码错误";
                return items;
            }
            UserInfoModel infoModel = new UserInfoModel();
            // The returned list holds at most one entry, built from the row's 企业名称 and PC服务地址
            // columns.
            infoModel.企业名称 = dr["企业名称"].ToString();
            infoModel.PC服务地址 = dr["PC服务地址"].ToString();
            items.Add(infoModel);
            return items;
        }

        /// <summary>
        /// 根据账号查询不到企业数据库,自动创建用户
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public string autoCreateUser(string userName)
        {
            string returnInfo = string.Empty;
            LDAPHelper lDAPHelper = new LDAPHelper();
            // Creating the user is left entirely to LDAPHelper.AutoAddUserFunction, and the string
            // this method returns stays empty whatever that call does.
            lDAPHelper.AutoAddUserFunction(userName);
            return returnInfo;
        }
    }
}
