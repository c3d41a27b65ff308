/*
 * Reads and writes the patrol staff register by building SQL text and running it through DBTool
 * and DatabaseHelper. The paged queries fill PatrolMan objects and report status "0000" on success
 * or "1004" on failure. A patrol man is stored in three places: a PATROL_PHONE row for the
 * handset, a PATROLMAN row linking a user to that phone, and the PHONE column of FLOW_USERS. The
 * add and update methods keep these in step. Deletion only clears PATROLMAN.EXIST, and the main
 * list query hides those rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CitySupport;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace MapgisCity_BRITENIX_Patrol
{
    public class PatrolManOper
    {
        /// <summary>
        /// Static, so one lock is shared by every PatrolManOper instance in the process. It pairs
        /// each phone insert in AddPatrolMan with the max-ID read that follows it.
        /// </summary>
        private static readonly object phoneInsertLock = new object();

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 列出巡查人员
        /// </summary>
        /// <param name="station">站点工作单元</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageNum">当前页数</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="totalNum">out总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>巡查人员列表</returns>
        public List<PatrolMan> GetPatrolListWithPaging(string station, int pageSize, int pageNum, string sortField, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same as the full overload with an empty search string, so no search clause is added.
            return this.GetPatrolListWithPaging(station, pageSize, pageNum, sortField, direction, "", out totalNum, out statusCode, out errMsg);
        }

        public List<PatrolMan> GetPatrolListWithPaging(string station, int pageSize, int pageNum, string sortField, string direction, string searchInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Set up front so totalNum holds a value before the paging call overwrites it.
            totalNum = 0;
            // Base query: joins each patrol man to their phone, user record and the type-1 group
            // that supplies the department name. EXIST=1 drops rows soft-deleted by
            // deletePatrolMan.
            string sql = @"select t1.USERID,t1.PHONE_ID, t3.名称,t5.名称 partment,t3.PHONE
                              from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5 
                              where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.EXIST=1 ";
            // Escaped once and reused in every LIKE clause below.
            string search = EscapeSql(searchInfo);
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station names come as a comma list, e.g. "站点_A,站点_B" becomes '站点_A','站点_B'. Only
                // type-2 groups whose names start with 站点_ count; [_] makes the underscore literal
                // in the LIKE pattern.
                string sql2 = string.Format(@" select distinct u.名称 from FLOW_USERS u
                      join FLOW_USER_ROLE r on u.用户ID=r.用户ID
                      join FLOW_GROUPS g on r.机构ID = g.机构ID
                      where g.类型=2 and g.名称 like '站点[_]%'
                      and g.名称 in ({0})", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
                // Wraps the base query as T and joins it on user name to the station users, so
                // only patrol men in the given stations remain.
                sql = string.Format("select T.* from({0})T join ({1})T1  on T.名称 =T1.名称", sql, sql2);
                if (!string.IsNullOrWhiteSpace(searchInfo))
                {
                    // Starts with "where" because the wrapped outer query has no WHERE clause yet.
                    // The columns are referenced through T's aliases.
                    sql += " where (T.PHONE like '%" + search + "%' or T.名称 like '%" + search + "%' or T.partment like '%" + search + "%')";
                }
            }
            else if (!string.IsNullOrWhiteSpace(searchInfo))
            {
               // Without a station filter the search extends the base WHERE with "and", using the
               // raw table aliases.
               sql +=" and (t3.名称 like '%" + search + "%' or t5.名称 like '%" + search + "%' or t3.PHONE like '%" + search + "%')";

            }
            // Paging, sorting and the total count are done by DBTool on the finished SQL text.
            // totalNum and errMsg come back through out parameters.
            DataTable dataTable = DBTool.GetPagedDatatable(sql, pageNum, pageSize, sortField, direction, out totalNum, out errMsg);
            // Both a null table and a non-empty error message count as failure. The caller gets
            // null plus code 1004.
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<PatrolMan> ownUnitEventList = new List<PatrolMan>();
            // Each row becomes one PatrolMan; every column is converted with ToString.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                PatrolMan patrolMan = new PatrolMan();

                patrolMan.UserID = dataTable.Rows[i]["USERID"].ToString();
                patrolMan.Phone_ID= dataTable.Rows[i]["PHONE_ID"].ToString();
                patrolMan.P_NAME = dataTable.Rows[i]["名称"].ToString();
                patrolMan.D_NAME = dataTable.Rows[i]["partment"].ToString();
                patrolMan.PhoneNumber = dataTable.Rows[i]["PHONE"].ToString();
                ownUnitEventList.Add(patrolMan);
            }
            statusCode = "0000";
            errMsg = "";
            return ownUnitEventList;
        }


       
        /// <summary>
        /// 查询所有的巡查部门
        /// 返回机构ID和机构名称
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageNum">当前页数</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="totalNum">out总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>巡查部门列表</returns>
        public List<PatrolMan> GetAllPartment(int pageSize, int pageNum, string sortField, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists every type-1 group, the same group type the patrol list uses for the
            // department name. Results go into Partment_ID and D_NAME.
            string sql = @"select FLOW_GROUPS.机构ID,FLOW_GROUPS.名称
                            from FLOW_GROUPS
                            where FLOW_GROUPS.类型=1 ";
            DataTable dataTable = DBTool.GetPagedDatatable(sql, pageNum, pageSize, sortField, direction, out totalNum, out errMsg);
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<PatrolMan> ownUnitEventList = new List<PatrolMan>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                PatrolMan patrolMan = new PatrolMan();

                patrolMan.Partment_ID = dataTable.Rows[i]["机构ID"].ToString();
                patrolMan.D_NAME = dataTable.Rows[i]["名称"].ToString();
                ownUnitEventList.Add(patrolMan);
            }
            statusCode = "0000";
            errMsg = "";
            return ownUnitEventList;
        }


        /// <summary>
        /// 查询部门下的所有用户
        /// 返回用户名称和用户ID
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageNum">当前页数</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="totalNum">out总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>部门用户列表</returns>
        public List<PatrolMan> GetAllPartmentUsers(string Partment_ID, int pageSize, int pageNum, string sortField, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Finds users whose role row points at the given group ID. The WHERE on
            // FLOW_USER_ROLE.机构ID drops users without a matching role. distinct removes repeated
            // name/ID pairs produced by the joins.
            string sql = string.Format(@"select distinct FLOW_USERS.名称 ,FLOW_USERS.用户ID
                            from FLOW_USERS left join FLOW_USER_ROLE on  FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                            left join FLOW_GROUPS on FLOW_USERS.用户ID = FLOW_GROUPS.机构ID
                            where FLOW_USER_ROLE.机构ID= '{0}'",EscapeSql(Partment_ID));
            DataTable dataTable = DBTool.GetPagedDatatable(sql, pageNum, pageSize, sortField, direction, out totalNum, out errMsg);
            if (dataTable == null || errMsg==" ")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<PatrolMan> ownUnitEventList = new List<PatrolMan>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                PatrolMan patrolMan = new PatrolMan();
                patrolMan.D_NAME = dataTable.Rows[i]["名称"].ToString();
                patrolMan.UserID = dataTable.Rows[i]["用户ID"].ToString();
                ownUnitEventList.Add(patrolMan);
            }
            statusCode = "0000";
            errMsg = "";
            return ownUnitEventList;
        }

        /// 显示电话号码
        public List<PatrolMan> GetAllPhoneNumber(string P_NAME, int pageSize, int pageNum, string sortField, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Matches users by exact name, so every patrol man sharing that name is returned.
            // EXIST is not filtered here.
            string sql = string.Format(@" select 名称,PHONE,PHONE_NUMBER
                                        from PATROL_PHONE,FLOW_USERS,PATROLMAN
                                        where FLOW_USERS.用户ID=PATROLMAN.USERID
                                        and PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID 
                                        and 名称 = '{0}'",EscapeSql(P_NAME));
            DataTable dataTable = DBTool.GetPagedDatatable(sql, pageNum, pageSize, sortField, direction, out totalNum, out errMsg);
            if (dataTable == null || errMsg == " ")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<PatrolMan> ownUnitEventList = new List<PatrolMan>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                PatrolMan patrolMan = new PatrolMan();
                patrolMan.P_NAME = dataTable.Rows[i]["名称"].ToString();
                patrolMan.PhoneNumber = dataTable.Rows[i]["PHONE"].ToString();
                ownUnitEventList.Add(patrolMan);
            }
            statusCode = "0000";
            errMsg = "";
            return ownUnitEventList;
        }

        /// <summary>
        /// 删除巡查人员
        /// </summary>
        /// <returns>受影响的行数</returns>
        public int deletePatrolMan(string Phone_ID)
        {
            // IDs below 1 return 0 without touching the database. A non-numeric string makes
            // Convert.ToInt32 throw.
            if (Convert.ToInt32(Phone_ID) < 1)
            {
                return 0;
            }
            // Soft delete: the row stays but drops out of GetPatrolListWithPaging, which requires
            // EXIST=1. The return value is the number of PATROLMAN rows changed.
            string sql = "update PATROLMAN set EXIST=0 where PHONE_ID = " + Phone_ID;
            int num = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            return num;
        }

        public int AddPatrolMan(string UserID, PatrolMan patrolMan)
        {
            //保存手机
            string sqlP = string.Format(@"insert into PATROL_PHONE (PHONE_NUMBER,PHONE_FACTORY,PHONE_MODEL) values ('{0}','{1}','{2}')", EscapeSql(patrolMan.PhoneNumber), EscapeSql(patrolMan.PHONE_FACTORY), EscapeSql(patrolMan.PHONE_MODEL));
            int num;
            int maxID;
            // The insert and the max(PHONE_ID) read run under one lock. Another caller in this
            // process therefore cannot insert between them and hand this call the wrong ID.
            lock (phoneInsertLock)
            {
                num = DatabaseHelper.Instance.ExecuteNonQuery(sqlP);
                //获取最大id
                string sqlMax = string.Format(@"select max(PHONE_ID) as MID from PATROL_PHONE");
                // Takes the highest PHONE_ID as the ID of the phone just inserted.
                maxID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlMax));
            }
            //添加关联关系
            string sqlP2 = string.Format(@"insert into PATROLMAN (USERID,PHONE_ID) values ('{0}','{1}')", EscapeSql(UserID), maxID);
            DatabaseHelper.Instance.ExecuteNonQuery(sqlP2);
            // Copies the number into FLOW_USERS.PHONE, which is the column the list query reads
            // and searches.
            string sqlP3 = string.Format(@"update FLOW_USERS set PHONE = '{0}' where 用户ID = '{1}'", EscapeSql(patrolMan.PhoneNumber), EscapeSql(UserID));
            DatabaseHelper.Instance.ExecuteNonQuery(sqlP3);
            // Reports only the phone insert's row count; the link insert and user update results
            // are not returned.
            return num;
        }

        public int UpdatePatrolMan(PatrolMan patrolMan)
        {

            // Both updates are sent as one command text separated by a space. The second is
            // appended only when a user ID is present.
            string sql = string.Format(@"update PATROL_PHONE set PHONE_NUMBER = '{0}' where PHONE_ID = '{1}'", EscapeSql(patrolMan.PhoneNumber), EscapeSql(patrolMan.Phone_ID));
            if (!string.IsNullOrEmpty(patrolMan.UserID))
            {
                sql += string.Format(@" update FLOW_USERS set phone = '{0}' where 用户ID = '{1}'", EscapeSql(patrolMan.PhoneNumber), EscapeSql(patrolMan.UserID));
            }
            int num = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            // Any positive affected count is reduced to 1, so callers see 1 for success whether
            // one or both statements changed rows.
            if (num > 0)
            {
                return 1;
            }
            return num;
        }
    }
}
