/*
 * Rebuilds the SYSPURVIEW permission rows from the role codes stored on each SYSMENUTREE node. All
 * existing rows are deleted first. Then, for each node, the semicolon-separated owner roles each
 * get a row with PURVIEW 0. When ISCANMANAGE is "1", owner roles that also appear among the edit
 * roles get a second row with PURVIEW 1. Row IDs come from BaseMySequence through the routine that
 * matches the database type. Errors after the delete propagate to the caller.
 */
using System;
using System.Collections;
using System.Data;
using MelveTec.DBBase;

namespace MelveTec.DbConfig.Special
{
    /// <summary>
    /// 该类为特殊阶段应用类
    /// 将菜单树编辑时的角色代码，权限信息更新到系统权限表中
    /// </summary>
    class UpdateMenuTree
    {
        /// <summary>
        /// 将菜单树编辑时的角色代码，权限信息更新到系统权限表中
        /// </summary>
        /// <param name="DB">更新数据库连接</param>
        /// <param name="type">DB参数的数据库类型</param>
        public static bool UpdateDataToSYSPurview(DbBaseSimple DB, DataServerType type)
        {
            string strSql;
            try
            {
                // A failed delete is swallowed, and the rebuild carries on with inserts.
                strSql = " DELETE FROM SYSPURVIEW ";
                DB.ExeSQL(strSql);
            }
            catch
            {
            }
            strSql = " SELECT * FROM SYSMENUTREE ";
            DataTable dt = DB.GetDataTable(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string[] GroupCodes = null;
                    string[] EditGroupCodes = null;
                    string strid = Convert.ToString(dr["NODEID"]);
                    string strOwerGroup = Convert.ToString(dr["OWNERGROUPCODE"]);
                    string strEditGroup = Convert.ToString(dr["EDITGROUPCODE"]);
                    string ManageFlag = Convert.ToString(dr["ISCANMANAGE"]);
                    if (!string.IsNullOrEmpty(strOwerGroup))
                    {
                        // Empty entries are dropped, so "A;B;;C" gives A, B and C.
                        GroupCodes = strOwerGroup.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Edit roles count only when the node's manage flag is exactly "1".
                    if (!string.IsNullOrEmpty(ManageFlag) && ManageFlag == "1" && !string.IsNullOrEmpty(strEditGroup))
                    {
                        EditGroupCodes = strEditGroup.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    if ((GroupCodes != null && GroupCodes.Length > 0) || (EditGroupCodes != null && EditGroupCodes.Length > 0))
                    {
                        Hashtable hsTable = new Hashtable();
                        if (GroupCodes != null && GroupCodes.Length > 0)
                        {
                            foreach (string strRoleCode in GroupCodes)
                            {
                                // A repeated role code in the owner list is kept only once.
                                hsTable[strRoleCode] = 0;
                            }
                        }
                        if (EditGroupCodes != null && EditGroupCodes.Length > 0)
                        {
                            foreach (string strRoleCode in EditGroupCodes)
                            {
                                // An edit role that is not also an owner role is skipped. For
                                // owners "A;B" and editors "B;C", the table holds A=0 and B=1, and
                                // C is dropped.
                                if (hsTable[strRoleCode] != null)
                                    hsTable[strRoleCode] = 1;
                            }
                        }
                        // RESTYPE and ROLETYPE are fixed at 1. The node ID is inserted without
                        // quotes, as a numeric literal.
                        string strPurView = " INSERT INTO SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW)values({0},{1},1,'{2}',1,{3})";
                        foreach (string strRoleCode in hsTable.Keys)
                        {
                            // For any type other than SQL Server or Oracle, the ID stays 0.
                            long MnID = 0;
                            if (type == DataServerType.DataServerSQLServer)//SQLSERVER
                            {
                                MnID = BaseMySequence.GetMySequenceSql("SYSPURVIEW", "ID0", DB.GetDbConnectionString(), null);
                            }
                            else if (type == DataServerType.DataServerOracle)//ORACLE
                            {
                                MnID = BaseMySequence.GetMySequenceOra("SYSPURVIEW", "ID0", "", DB.GetDbConnectionString(), null);
                            }
                            string Auth = "0";
                            // Quotes in the role code are doubled so they stay inside the SQL
                            // literal.
                            string strSqlRoleCode = strRoleCode.Replace("'", "''");
                            string strSql1 = string.Format(strPurView, MnID.ToString(), strid, strSqlRoleCode, Auth);
                            DB.ExeSQL(strSql1);
                            // Roles marked 1 get a second row with a fresh ID. For role B on node
                            // 7, this gives rows (id1, 7, 1, 'B', 1, 0) and (id2, 7, 1, 'B', 1,
                            // 1).
                            int authTemp=Convert.ToInt32(hsTable[strRoleCode]);
                            if (authTemp != 0)
                            {
                                MnID = 0;
                                if (type == DataServerType.DataServerSQLServer)//SQLSERVER
                                {
                                    MnID = BaseMySequence.GetMySequenceSql("SYSPURVIEW", "ID0", DB.GetDbConnectionString(), null);
                                }
                                else if (type == DataServerType.DataServerOracle)//ORACLE
                                {
                                    MnID = BaseMySequence.GetMySequenceOra("SYSPURVIEW", "ID0", "", DB.GetDbConnectionString(), null);
                                }
                                Auth = authTemp.ToString();
                                strSql1 = string.Format(strPurView, MnID.ToString(), strid, strSqlRoleCode, Auth);
                                DB.ExeSQL(strSql1);
                            }
                        }
                    }
                }
            }
            // Reached only when every insert ran; otherwise an exception has already left the
            // method.
            return true;
        }
    }
}
