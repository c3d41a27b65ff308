/*
 * Reads and writes patrol-plan data: plan types, cycles, plans, plan-flow rows with their tasks,
 * feedback items, completion lists, and department and user lookups, plus an Excel import that
 * turns sheet rows into equipment and plan records. SQL is built as concatenated text and run in
 * one of two ways: through the Enterprise Library Database held in mDB, which the constructor
 * fills from DbOper, or through DatabaseHelper.PatrolDBInstance, which reports failures in an
 * error string that callers compare with "". The appSetting DataServerType picks between SQL
 * Server and Oracle forms of the paging and date SQL, and any other value makes those methods
 * return -1 or null. Plans, cycles and child types are removed by setting ISEXIT, ISEXIST or EXIST
 * to 0, and most readers filter on those flags. InsertPlanFlow calls UpdateTaskState, which uses
 * GetTaskState to compare each task's time span with the patrolman's leave records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Configuration;
using MapgisCity.LogManager;
using System.Data.OleDb;
using RalveNia.DatabaseDAL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using RalveNia.Utility;

namespace RalveNia.PatrolPlan
{
    /// <summary>
    /// Instance methods need mDB, so they work only on an object built through the constructor; the
    /// static methods use only DatabaseHelper.PatrolDBInstance and can be called without an
    /// instance.
    /// </summary>
    public class PatrolPlanDb
    {
        /// <summary>
        /// 数据库
        /// </summary>
        Database mDB = null;
        public PatrolPlanDb()
        {
            // The Database comes from DbOper.MDB. If that value is null, the failure shows up
            // later as a NullReferenceException at the first mDB call, not here.
            DbOper op = new DbOper();
            mDB = op.MDB;
        }

        #region  插入
        /// <summary>
        /// 根据巡检类型获取反馈项数量
        /// </summary>
        /// <param name="TypeID">类型ID</param>
        public int GetFBSetNumByType(string TypeID)
        {
            // A null or empty type ID returns 0 without querying. Any other value is placed
            // between quotes in the WHERE clause, so it is compared as text against PLANTYPEID.
            if ((object)TypeID==null||TypeID=="")
            {
                return 0;
            }
            int rtn = 0;
            string sql = "SELECT count(*) FROM PATROL_FBBASEINFO t1 WHERE t1.PLANTYPEID = '" + TypeID + "'";
            DbCommand dc = mDB.GetSqlStringCommand(sql);
            try
            {
                // COUNT(*) comes back as an object whose numeric type depends on the provider, so
                // Convert.ToInt32 normalises it. The finally block disposes the command whether or
                // not the query throws.
                rtn = Convert.ToInt32(mDB.ExecuteScalar(dc));
            }
            finally
            {
                if (dc != null) dc.Dispose();
            }
            return rtn;
        }

        /// <summary>
        /// 插入巡检计划工作流信息
        /// </summary>
        /// <param name="Plan_ID"></param>
        /// <param name="CASENO"></param>
        /// <param name="PATROLMANID"></param>
        /// <param name="PATROLMANNAME"></param>
        /// <param name="PATROL_AGENCY"></param>
        /// <param name="ASSIGNER"></param>
        /// <param name="begintime"></param>
        /// <param name="endtime"></param>
        /// <param name="ISFEEDBACKED"></param>
        /// <param name="CycleID"></param>
        /// <param name="Weekend"></param>
        /// <param name="AutoUpdateState">是否自动更新任务状态</param>
        /// <returns></returns>
        public int InsertPlanFlow(string Plan_ID, string CASENO, string PATROLMANID, string PATROLMANNAME, string PATROL_AGENCY, string ASSIGNER, string begintime, string endtime, string ISFEEDBACKED, int CycleID, int Weekend, bool AutoUpdateState)
        {
            // Read before the duplicate check but used only to choose the insert dialect, so the
            // duplicate query runs even when the server type is unsupported.
            string DataServerType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            int rtn;
            // The duplicate test compares every inserted column except the assign time and the
            // plan window. Calling twice with the same plan, case, man, agency, assigner and
            // feedback flag returns -1 the second time before any insert. Plan_ID, PATROLMANID and
            // ISFEEDBACKED are written without quotes, so they must be numeric text.
            string sql = "select count(*) from PATROL_PLANFLOW where Plan_ID = " + Plan_ID + " and CASENO='" + CASENO + "' and USERID =" + PATROLMANID
                + " and PATROLMANNAME ='" + PATROLMANNAME + "' and PATROL_AGENCY ='" + PATROL_AGENCY + "' and ASSIGNER ='" + ASSIGNER + "' and ISFEEDBACKED =" + ISFEEDBACKED;

            DbCommand dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                rtn = Convert.ToInt32(mDB.ExecuteScalar(dbc));
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
            // A matching row already exists. Nothing is inserted, and the task-initialisation
            // procedure does not run.
            if (rtn > 0)
            {
                return -1;
            }
            // The SQL Server form stamps ASSIGN_TIME with getdate() and passes the plan times as
            // quoted strings. The Oracle form uses sysdate and to_date with 'yyyy-mm-dd
            // hh24:mi:ss', so begintime and endtime must follow that four-digit-year, 24-hour
            // pattern. Any other DataServerType returns -1 before inserting.
            if (DataServerType == "SQLSERVER")
            {
                sql = @"insert into PATROL_PLANFLOW(Plan_ID,CASENO,USERID, PATROLMANNAME,PATROL_AGENCY,ASSIGN_TIME, ASSIGNER,PLAN_STARTTIME,PLAN_ENDTIME,ISFEEDBACKED) values(" + Plan_ID + ",'" + CASENO + "'," +
                    PATROLMANID + ",'" + PATROLMANNAME + "','" + PATROL_AGENCY + "',getdate(),'" + ASSIGNER + "','" + begintime + "','" + endtime + "',"+ISFEEDBACKED+")";
            }
            else if (DataServerType == "ORACLE")
            {
                sql = @"insert into PATROL_PLANFLOW(Plan_ID,CASENO,USERID, PATROLMANNAME,PATROL_AGENCY,ASSIGN_TIME, ASSIGNER,PLAN_STARTTIME,PLAN_ENDTIME,ISFEEDBACKED) values(" + Plan_ID + ",'" + CASENO + "'," +
                    PATROLMANID + ",'" + PATROLMANNAME + "','" + PATROL_AGENCY + "',sysdate,'" + ASSIGNER + "',to_date('" + begintime + "','yyyy-mm-dd hh24:mi:ss'),to_date('" + endtime + "','yyyy-mm-dd hh24:mi:ss'),"+ISFEEDBACKED+")";
            }
            else return -1;

            dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                // The affected-row count is ignored. A database exception here is not caught and
                // propagates to the caller before the stored procedure runs.
                mDB.ExecuteNonQuery(dbc);
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }

            //初始化具体任务信息
            dbc = mDB.GetStoredProcCommand("InitTaskTBL");
            try
            {
                // InitTaskTBL runs only after the PATROL_PLANFLOW insert has completed. It takes
                // the case number, the patrolman ID as a string, the cycle ID and the weekend
                // value, and reports back through the 4-byte oRtn output parameter.
                mDB.AddInParameter(dbc, "icaseno", DbType.String, CASENO);
                mDB.AddInParameter(dbc, "iuserid", DbType.String, PATROLMANID);
                mDB.AddInParameter(dbc, "cycleid", DbType.Int32, CycleID);
                mDB.AddInParameter(dbc, "vweekend", DbType.Int32, Weekend);
                mDB.AddOutParameter(dbc, "oRtn", DbType.Int32, 4);
                mDB.ExecuteNonQuery(dbc);
                // The procedure's oRtn value becomes this method's return value when no later step
                // fails, replacing the earlier duplicate count held in rtn.
                rtn = Convert.ToInt32(mDB.GetParameterValue(dbc, "oRtn"));

                //判断是否自动更新任务状态
                if (AutoUpdateState)
                {
                    // These initial values are never read; UpdateTaskState assigns both out
                    // parameters on every path.
                    string StatusCode = "0001";
                    string ErrMsg = ""; 
                    bool rs = UpdateTaskState(PATROLMANID, CASENO, out StatusCode, out ErrMsg);
                    if (!rs || StatusCode != "0000" || ErrMsg != "")
                    {
                        return -1;
                    }
                }
                return rtn;

            }
            catch (Exception)
            {
                // Any exception from the procedure call, reading oRtn or the state update is
                // reduced to -1, and its message is dropped.
                return -1;
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
        }

        /// <summary>
        /// 插入巡检周期
        /// </summary>
        /// <param name="PLANCYCLE">计划周期名称</param>
        /// <param name="TIMELEN">计划周期时间长度</param>
        /// <param name="TIMEUNIT">计划周期时间单位</param>
        /// <returns></returns>
        public int InsertPlanCycle(string PLANCYCLE, string TIMELEN, string TIMEUNIT,int Times=1)
        {
            // A cycle counts as a duplicate only when an active row (ISEXIST 1 or null) matches
            // all four of name, length, unit and times. A soft-deleted cycle with the same values
            // does not block a new insert. TIMELEN and Times go in without quotes and must be
            // numeric.
            int num = -1;
            string strError = "";
            string sql = "select count(ID) from PATROL_PLANCYCLE where (ISEXIST = 1 or ISEXIST is null) and PLANCYCLE = '" + PLANCYCLE + "' and TIMELEN = "
                + TIMELEN + " and  TIMEUNIT = '" + TIMEUNIT + "' and TIMES = "+Times;
            object ret = DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql, out strError);
            // A null scalar or a non-empty error string skips both the duplicate test and the
            // insert, and the method ends at the final return -1.
            if (ret != null && strError == "")
            {
                num = Convert.ToInt32(ret);
                //存在重复巡检周期记录
                if (num > 0)
                {
                    return -1;
                }
                //不存在重复巡检周期记录，进行巡检周期插入操作
                sql = "insert into PATROL_PLANCYCLE(PLANCYCLE,TIMELEN,TIMEUNIT,TIMES,ISEXIST) values('" + PLANCYCLE + "'," + TIMELEN + ",'" + TIMEUNIT + "'," +Times+",1)";

                // The new row is written with ISEXIST = 1 so GetPlanCycle lists it. The
                // affected-row count is returned when the helper reports no error; otherwise -1.
                int rtns = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out strError);
                if (rtns >= 0 && strError == "")
                {
                    return rtns;
                }
            }

            return -1;
        }


        /// <summary> 
        /// 添加类型
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="ptype"></param>
        /// <returns></returns>
        public int InsertPlanType(string pid, string ptype)
        {
            //查询是否存在
            int rtn;
            // Type names are unique per parent only: the same PLANTYPE may exist under a different
            // PID. pid is unquoted, so it must be numeric. A PID of 0 makes the row a parent,
            // which is how GetPtype selects roots.
            string sql = "select count(*) from PATROL_PLANTYPE where PID = " + pid + " and PLANTYPE = '" + ptype + "'";
            DbCommand dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                rtn = Convert.ToInt32(mDB.ExecuteScalar(dbc));
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
            if (rtn > 0)
            {
                return -1;
            }
            //插入类型

            sql = "insert into PATROL_PLANTYPE(PID,PLANTYPE) values(" + pid + ",'" + ptype + "')";
            dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                // Returns the affected-row count from the insert; database exceptions propagate.
                return mDB.ExecuteNonQuery(dbc);
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
        }

        #endregion

        #region 查询

        /// <summary>
        /// pageNumber is 1-based: page 1 skips no rows. totalnum is written by the count query
        /// before the page query runs, and set to 0 only when DataServerType is unsupported.
        /// </summary>
        public DataTable GetPatrolPlan(ref int totalnum, int pageNumber, int pageSize)
        {
            string SqlStrServerType = ConfigurationManager.AppSettings["DataServerType"];
            //获取总数
            string sql = " select COUNT(*) from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,(select id, PLANTYPE from Patrol_plantype  where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4 where t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID and t1.ISEXIT = 1";
            DbCommand dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                // The count is taken before the dialect check, so it is stored even when the page
                // query is never built.
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbc));
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }

            sql = "with temp as ( select t1.ID, t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t3.PLANCYCLE, t1.ISOPEN,t2.PLANTYPE,t4.PLANTYPE as PTYPE ,isnull(AREANAME,'') AS AREANAME from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,PATROL_PLANAREA t5,(select id, PLANTYPE from Patrol_plantype  where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4 where t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID and t1.AREAID = t5.ID )"
                + "select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp) ORDER BY PLAN_CREATETIME DESC ";

            // SQL Server pages by taking the first pageSize rows whose ID is not among the first
            // (pageNumber-1)*pageSize IDs by PLAN_CREATETIME descending. For page 3 of size 10,
            // the 20 newest IDs are excluded and the next 10 returned. The area comes from a left
            // join, so plans without an area keep a null AREANAME.
            if (SqlStrServerType == "SQLSERVER")
            {
                sql = "with temp as ( select t6.*,t5.AREANAME from (select distinct t1.ID, t1.AREAID,t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t3.PLANCYCLE, t1.ISOPEN,t2.PLANTYPE,t4.PLANTYPE as PTYPE from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,(select id, PLANTYPE from Patrol_plantype where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4 where t1.ISTEMP = 0 and  t1.ISEXIT = 1 and t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID) t6 left join PATROL_PLANAREA t5 on t6.AREAID = t5.ID )"
                + "select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp ORDER BY PLAN_CREATETIME DESC) ORDER BY PLAN_CREATETIME DESC ";
            }
            else if (SqlStrServerType == "ORACLE")
            {
                // Oracle numbers rows with rownum, keeps those up to pageNumber*pageSize, then
                // drops those at or below (pageNumber-1)*pageSize. For page 3 of size 10, that
                // keeps r from 21 through 30.
                sql = "select * from ( select rownum r,t6.*,t5.AREANAME from (select distinct t1.ID, t1.AREAID,t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t3.PLANCYCLE, t1.ISOPEN,t2.PLANTYPE,t4.PLANTYPE as PTYPE from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,(select id, PLANTYPE from Patrol_plantype where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4 where t1.ISTEMP = 0 and  t1.ISEXIT = 1 and t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID) t6 left join PATROL_PLANAREA t5 on t6.AREAID = t5.ID where rownum <= " + pageNumber * pageSize + " ORDER BY PLAN_CREATETIME DESC) t8 where r > " + (pageNumber - 1) * pageSize + " ORDER BY PLAN_CREATETIME DESC ";
            }
            else
            {
                // An unsupported server type returns null with a total of 0, even though the count
                // query has already run.
                totalnum = 0;
                return null;
            }
            dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                DataSet ds = new DataSet();
                // LoadDataSet fills a table named GetPatrolPlan in a fresh DataSet, so Tables[0]
                // is that table. Exceptions from the load propagate after the finally block
                // disposes the command.
                mDB.LoadDataSet(dbc, ds, "GetPatrolPlan");
                if (ds != null)
                    return ds.Tables[0];
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
            return null;
        }

        /// <summary>
        /// UserID is placed inside IN (...), so it may be a single numeric ID or a comma-separated
        /// list of them. UsersID is just a copy of it.
        /// </summary>
        public DataTable GetPatrolPlanByUser(ref int totalnum, int pageNumber, int pageSize, string UserID)
        {
            string UsersID = UserID;
            string SqlStrServerType = ConfigurationManager.AppSettings["DataServerType"];
            //获取总数
            string sql = " select COUNT(t1.ID) from PATROL_PLANTBL t1 left join (select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1) t7 on t1.PLAN_MAKERID = t7.用户ID,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,(select id, PLANTYPE from Patrol_plantype  where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4  where t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID and t1.ISEXIT = 1 and (t1.PLAN_MAKERID in (" + UsersID + ") or t1.PLAN_MAKERID is null or t1.PLAN_MAKERID=0)";
            DbCommand dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbc));
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }

            sql = "with temp as ( select t1.ID, t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t3.PLANCYCLE, t1.ISOPEN,t2.PLANTYPE,t4.PLANTYPE as PTYPE ,isnull(AREANAME,'') AS AREANAME,t7.名称 from PATROL_PLANTBL t1 left join (select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1) t7 on t1.PLAN_MAKERID = t7.用户ID,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,PATROL_PLANAREA t5,(select id, PLANTYPE from Patrol_plantype  where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4 where t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID and t1.AREAID = t5.ID and (t1.PLAN_MAKERID in (" + UsersID + ") or t1.PLAN_MAKERID is null or t1.PLAN_MAKERID=0) )"
                + "select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp) ORDER BY PLAN_CREATETIME DESC ";

            if (SqlStrServerType == "SQLSERVER")
            {
                // Same paging scheme as GetPatrolPlan, with the maker filter and the group name 名称
                // added to the inner select.
                sql = "with temp as ( select t6.*,t5.AREANAME from (select distinct t1.ID, t1.AREAID,t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t3.PLANCYCLE, t1.ISOPEN,t2.PLANTYPE,t4.PLANTYPE as PTYPE,t7.名称 from PATROL_PLANTBL t1 left join (select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1) t7 on t1.PLAN_MAKERID = t7.用户ID,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,(select id, PLANTYPE from Patrol_plantype where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4 where t1.ISTEMP = 0 and  t1.ISEXIT = 1 and t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID and (t1.PLAN_MAKERID in (" + UsersID + ") or t1.PLAN_MAKERID is null or t1.PLAN_MAKERID=0)) t6 left join PATROL_PLANAREA t5 on t6.AREAID = t5.ID )"
                    + "select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp ORDER BY PLAN_CREATETIME DESC) ORDER BY PLAN_CREATETIME DESC ";
            }
            else if (SqlStrServerType == "ORACLE")
            {
                // Oracle version of the same query, using the rownum window from
                // pageNumber*pageSize down to above (pageNumber-1)*pageSize.
                sql = "select * from ( select rownum r,t6.*,t5.AREANAME from (select distinct t1.ID, t1.AREAID,t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t3.PLANCYCLE, t1.ISOPEN,t2.PLANTYPE,t4.PLANTYPE as PTYPE,t7.名称 from PATROL_PLANTBL t1 left join (select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1) t7 on t1.PLAN_MAKERID = t7.用户ID,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t3,(select id, PLANTYPE from Patrol_plantype where ID in  (select PID from PATROL_PLANTBL t1,PATROL_PLANTYPE t2 where t2.ID = t1.PLANTYPEID )) t4 where t1.ISTEMP = 0 and  t1.ISEXIT = 1 and t2.ID = t1.PLANTYPEID and t1.PLANCYCLEID = t3.ID and t2.pid = t4.ID and (t1.PLAN_MAKERID in (" + UsersID + ") or t1.PLAN_MAKERID is null or t1.PLAN_MAKERID=0)) t6 left join PATROL_PLANAREA t5 on t6.AREAID = t5.ID where rownum <= " + pageNumber * pageSize + " ORDER BY PLAN_CREATETIME DESC) t8 where r > " + (pageNumber - 1) * pageSize + " ORDER BY PLAN_CREATETIME DESC ";
            }
            else
            {
                totalnum = 0;
                return null;
            }

            dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(dbc, ds, "GetPatrolPlan");
                if (ds != null)
                {
                    return ds.Tables[0];
                }
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Each failure path logs the inputs, sets totalnum to 0 and StatusCode, then returns null.
        /// Success returns the page with StatusCode "0000" and ErrMsg "".
        /// </summary>
        public DataTable GetPatrolPlanByTime(string PlanName, string STime, string ETime, int pageNumber, int pageSize, ref int totalnum, ref string StatusCode, ref string ErrMsg)
        {
            string str = "";
            string sql = "select count(t1.ID) ";
            // str holds the shared FROM and WHERE text, so the count query and the page query
            // filter exactly the same rows. t2 is the plan's own type, and t3 is its parent
            // through t2.PID. Only rows with ISEXIT = 1 and ISTEMP = 0 qualify.
            str = @" 
                from PATROL_PLANTBL t1 
                left join PATROL_PLANAREA t8 on t1.AREAID = t8.ID 
                left join (
                select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1
                ) t7 on t1.PLAN_MAKERID = t7.用户ID
                ,PATROL_PLANTYPE t2,PATROL_PLANTYPE t3 
                where t2.ID = t1.PLANTYPEID and t2.PID = t3.ID and t1.ISEXIT = 1 and t1.ISTEMP = 0 ";
            if (!string.IsNullOrWhiteSpace(PlanName))
            {
                // The name filter is a contains match, and single quotes in PlanName are doubled
                // so they stay inside the literal.
                str += " and t1.PLANNAME like '%" + PlanName.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrWhiteSpace(STime))
            {
                // A start time that Convert.ToDateTime cannot parse is silently dropped, so the
                // query runs without a lower bound rather than failing.
                try
                {
                    DateTime st = Convert.ToDateTime(STime);
                    // The date literal text comes from Oper.ConvertToDate, so this method has no
                    // DataServerType branch of its own.
                    str += " and t1.PLAN_CREATETIME >= " + DatabaseHelper.PatrolDBInstance.Oper.ConvertToDate(st);
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrWhiteSpace(ETime))
            {
                try
                {
                    DateTime et = Convert.ToDateTime(ETime);
                    // Same handling as the start time: an unparsable ETime leaves the upper bound
                    // off.
                    str += " and t1.PLAN_CREATETIME <= " + DatabaseHelper.PatrolDBInstance.Oper.ConvertToDate(et);
                }
                catch (Exception)
                {
                }
            }


            // Two failure kinds are told apart. An error string from the helper gives StatusCode
            // "1004", while a thrown exception gives "4001". Both return before the page query is
            // built.
            try
            {
                //获取总数
                totalnum = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql + str, out ErrMsg));
                if (ErrMsg != "")
                {
                    string strParameter = PlanName + "," + STime + "," + ETime + "," + pageNumber + "," + pageSize;
                    MapgisCity.LogManager.LogManager.LogError(null, "GetPatrolPlanByUser2", strParameter, ErrMsg);
                    totalnum = 0;
                    StatusCode = "1004";
                    ErrMsg = "查询计划数量失败";
                    return null;
                }

            }
            catch (Exception exp)
            {
                string strParameter = PlanName + "," + STime + "," + ETime + "," + pageNumber + "," + pageSize;
                MapgisCity.LogManager.LogManager.LogError(exp, "GetPatrolPlanByUser2", strParameter, "");
                totalnum = 0;
                StatusCode = "4001";
                ErrMsg = "查询计划数量时失败";
                return null;
            }


            // AREANAME goes through Oper.IsNull with an empty-string default, so plans without an
            // area show '' rather than null.
            sql = "select t1.ID, t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t2.PLANTYPE,t3.PLANTYPE PTYPE," + DatabaseHelper.PatrolDBInstance.Oper.IsNull("t8.AREANAME", "''") + " AREANAME,t7.名称";
            // The offset is (pageNumber-1)*pageSize; page 4 of size 25 passes 75. The paged SQL is
            // built by Oper.GetPagedQuerySql from the select, the key column ID, the order column
            // PLAN_CREATETIME and that offset.
            string sqlpage = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql(sql + str, "ID", "PLAN_CREATETIME", pageSize, (pageNumber - 1) * pageSize, true);

            // ErrMsg is overwritten by this call, so a leftover message from the count step cannot
            // leak into the result.
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlpage, out ErrMsg);
            if (dt == null || ErrMsg != "")
            {
                string strParameter = PlanName + "," + STime + "," + ETime + "," + pageNumber + "," + pageSize;
                MapgisCity.LogManager.LogManager.LogError(null, "GetPatrolPlanByUser2", strParameter, ErrMsg);
                totalnum = 0;
                StatusCode = "1004";
                ErrMsg = "查询计划失败";
                return null;
            }
            StatusCode = "0000";
            ErrMsg = "";
            return dt;
        }

        /// <summary>
        /// Same flow and status codes as GetPatrolPlanByTime, with extra type and area filters. It
        /// is static because it only uses DatabaseHelper.PatrolDBInstance.
        /// </summary>
        public static DataTable GetPatrolPlanByCon(string PlanName, string STime, string ETime, string parentType, string childType, string patrolArea, int pageNumber, int pageSize, ref int totalnum, ref string StatusCode, ref string ErrMsg)
        {
            string str = "";
            string sql = "select count(t1.ID) ";
            str = @" 
                from PATROL_PLANTBL t1 
                left join PATROL_PLANAREA t8 on t1.AREAID = t8.ID 
                left join (
                select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1
                ) t7 on t1.PLAN_MAKERID = t7.用户ID
                ,PATROL_PLANTYPE t2,PATROL_PLANTYPE t3 
                where t2.ID = t1.PLANTYPEID and t2.PID = t3.ID and t1.ISEXIT = 1 and t1.ISTEMP = 0 ";
            if (!string.IsNullOrWhiteSpace(PlanName))
            {
                str += " and t1.PLANNAME like '%" + PlanName.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrWhiteSpace(STime))
            {
                try
                {
                    DateTime st = Convert.ToDateTime(STime);
                    str += " and t1.PLAN_CREATETIME >= " + DatabaseHelper.PatrolDBInstance.Oper.ConvertToDate(st);
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrWhiteSpace(ETime))
            {
                try
                {
                    DateTime et = Convert.ToDateTime(ETime);
                    str += " and t1.PLAN_CREATETIME <= " + DatabaseHelper.PatrolDBInstance.Oper.ConvertToDate(et);
                }
                catch (Exception)
                {
                }
            }


            // A child type, when given and not "0", wins and matches PLANTYPEID exactly. The
            // parent type is consulted only when no child type is set. Blank or "0" means no
            // filter for all three of these inputs.
            if (!string.IsNullOrWhiteSpace(childType) && childType != "0")
            {
                str += " and t1.PLANTYPEID = " + childType;
            }
            else if (!string.IsNullOrWhiteSpace(parentType) && parentType != "0")
            {
                // A parent filter matches plans whose type is any child of that parent that is not
                // soft-deleted (EXIST 1 or null).
                str += " and t1.PLANTYPEID in ( select ID from PATROL_PLANTYPE where (EXIST = 1 or EXIST is null) and PID = " + parentType + " )";
            }

            if (!string.IsNullOrWhiteSpace(patrolArea) && patrolArea != "0")
            {
                // patrolArea is compared without quotes, so it must be a numeric area ID.
                str += " and t1.AREAID = " + patrolArea;
            }

            try
            {
                //获取总数
                totalnum = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql + str, out ErrMsg));
                if (ErrMsg != "")
                {
                    string strParameter = PlanName + "," + STime + "," + ETime + "," + pageNumber + "," + pageSize;
                    MapgisCity.LogManager.LogManager.LogError(null, "GetPatrolPlanByUser2", strParameter, ErrMsg);
                    totalnum = 0;
                    StatusCode = "1004";
                    ErrMsg = "查询计划数量失败";
                    return null;
                }

            }
            catch (Exception exp)
            {
                string strParameter = PlanName + "," + STime + "," + ETime + "," + pageNumber + "," + pageSize;
                MapgisCity.LogManager.LogManager.LogError(exp, "GetPatrolPlanByUser2", strParameter, "");
                totalnum = 0;
                StatusCode = "4001";
                ErrMsg = "查询计划数量时失败";
                return null;
            }


            sql = "select t1.ID, t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t2.PLANTYPE,t3.PLANTYPE PTYPE," + DatabaseHelper.PatrolDBInstance.Oper.IsNull("t8.AREANAME", "''") + " AREANAME,t7.名称";
            // Same paging call as GetPatrolPlanByTime: key ID, order PLAN_CREATETIME, offset
            // (pageNumber-1)*pageSize.
            string sqlpage = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql(sql + str, "ID", "PLAN_CREATETIME", pageSize, (pageNumber - 1) * pageSize, true);

            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlpage, out ErrMsg);
            if (dt == null || ErrMsg != "")
            {
                string strParameter = PlanName + "," + STime + "," + ETime + "," + pageNumber + "," + pageSize;
                MapgisCity.LogManager.LogManager.LogError(null, "GetPatrolPlanByUser2", strParameter, ErrMsg);
                totalnum = 0;
                StatusCode = "1004";
                ErrMsg = "查询计划失败";
                return null;
            }
            StatusCode = "0000";
            ErrMsg = "";
            return dt;
        }

        /// <summary>
        /// Uses out rather than ref, so the compiler requires totalnum, StatusCode and ErrMsg to be
        /// assigned on every return path, which each branch below does.
        /// </summary>
        public static DataTable GetPatrolPlanByCon_ELNOTO(string PlanName, string Pday, string pLB, string patrolArea, int pageNumber, int pageSize, out int totalnum, out string StatusCode, out string ErrMsg)
        {
            string str = "";
            string sql = "select count(t1.ID) ";
            // PATROL_PLANCYCLE is joined as an inner join, so a plan whose PLANCYCLEID has no
            // cycle row is left out here but can still appear in GetPatrolPlanByCon.
            str = @" 
                from PATROL_PLANTBL t1 
                left join PATROL_PLANAREA t8 on t1.AREAID = t8.ID 
                left join (
                select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1
                ) t7 on t1.PLAN_MAKERID = t7.用户ID
                ,PATROL_PLANTYPE t2,PATROL_PLANTYPE t3,PATROL_PLANCYCLE t4 
                where t1.PLANCYCLEID=t4.ID and t2.ID = t1.PLANTYPEID and t2.PID = t3.ID and t1.ISEXIT = 1 and t1.ISTEMP = 0 ";
            if (!string.IsNullOrWhiteSpace(PlanName))
            {
                str += " and t1.PLANNAME like '%" + PlanName.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrWhiteSpace(Pday))
            {
                // WEEKDAY is matched as a substring: a Pday of "3" selects any plan whose WEEKDAY
                // text contains 3 anywhere.
                str += " and t1.WEEKDAY like '%" + Pday + "%'";
            }
            if (!string.IsNullOrWhiteSpace(pLB))
            {
                // PLANLB is compared without quotes, so pLB must be numeric text.
                str += " and t1.PLANLB = " + pLB;
            }
           

            if (!string.IsNullOrWhiteSpace(patrolArea) && patrolArea != "0")
            {
                str += " and t1.AREAID = " + patrolArea;
            }

            try
            {
                //获取总数
                totalnum = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql + str, out ErrMsg));
                if (ErrMsg != "")
                {
                    // The logged parameter string holds the name, day, page number and page size;
                    // pLB and patrolArea are not part of it.
                    string strParameter = PlanName + "," + Pday + "," + pageNumber + "," + pageSize;
                    MapgisCity.LogManager.LogManager.LogError(null, "GetPatrolPlanByCon_ELNOTO", strParameter, ErrMsg);
                    totalnum = 0;
                    StatusCode = "1004";
                    ErrMsg = "查询计划数量失败";
                    return null;
                }

            }
            catch (Exception exp)
            {
                string strParameter = PlanName + "," + Pday + "," + pageNumber + "," + pageSize;
                MapgisCity.LogManager.LogManager.LogError(exp, "GetPatrolPlanByCon_ELNOTO", strParameter, "");
                totalnum = 0;
                StatusCode = "4001";
                ErrMsg = "查询计划数量时失败";
                return null;
            }


            // Adds the schedule columns PLANLB, PRESSURE, WEEKDAY, WEEKINDEX, BEGINDATE and the
            // cycle name to the columns returned by the other searches.
            sql = "select t1.ID, t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME,t1.PLANLB,t1.PRESSURE,t1.WEEKDAY,t1.WEEKINDEX,t1.BEGINDATE,t4.PLANCYCLE,t2.PLANTYPE,t3.PLANTYPE PTYPE," + DatabaseHelper.PatrolDBInstance.Oper.IsNull("t8.AREANAME", "''") + " AREANAME,t7.名称";
            string sqlpage = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql(sql + str, "ID", "PLAN_CREATETIME", pageSize, (pageNumber - 1) * pageSize, true);

            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlpage, out ErrMsg);
            if (dt == null || ErrMsg != "")
            {
                string strParameter = PlanName + "," + Pday + "," + pageNumber + "," + pageSize;
                MapgisCity.LogManager.LogManager.LogError(null, "GetPatrolPlanByCon_ELNOTO", strParameter, ErrMsg);
                totalnum = 0;
                StatusCode = "1004";
                ErrMsg = "查询计划失败";
                return null;
            }
            StatusCode = "0000";
            ErrMsg = "";
            return dt;
        }

        #endregion

        #region 更新

        /// <summary>
        /// 通过id删除计划
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public int DeletePlanByID(string ids)
        {
            // Returns the number of plans marked deleted. Exceptions propagate.
            int rtn = 0;
            // ids must be a comma-separated list of integers. An empty string splits to one empty
            // item, and int.Parse then throws FormatException before any SQL is built.
            string[] id = ids.Split(',');
            string strid = "";
            for (int i = 0; i < id.Length; i++)
            {
                // Parsing each item as an int means only numbers reach the WHERE clause. "3,5"
                // builds " ID = 3 or  ID = 5 or ".
                strid += " ID = " + int.Parse(id[i]) + " or ";
            }
            // Removing the last three characters cuts the trailing "or ", leaving " ID = 3 or  ID
            // = 5 " with a harmless trailing space.
            strid = strid.Substring(0, strid.Length - 3);
            string sql = "delete from PATROL_PLANTBL where " + strid;
            // Plans are soft-deleted by setting ISEXIT to 0. The list and search queries only
            // return ISEXIT = 1 rows, so the plan disappears from them but its row and flows
            // remain.
            sql = "update PATROL_PLANTBL set ISEXIT = 0 where " + strid;
            DbCommand Dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                rtn = mDB.ExecuteNonQuery(Dbc);
            }
            finally
            {
                if (Dbc != null) Dbc.Dispose();
            }
            return rtn;
        }

        /// <summary>
        /// 修改计划名称
        /// </summary>
        /// <param name="PlanID"></param>
        /// <param name="OldPlanName"></param>
        /// <param name="NewPlanName"></param>
        /// <param name="StatusCode"></param>
        /// <param name="ErrMsg"></param>
        public static void UpdatePlanName(string PlanID, string OldPlanName, string NewPlanName, ref string StatusCode, ref string ErrMsg)
        {
            //查询是否已存在
            string sql = "select ID from PATROL_PLANTBL where ISEXIT = 1 and PLANNAME = '" + NewPlanName.Replace("'", "''") + "'";
            // The check covers every active plan, including the one being renamed, so passing the
            // plan's current name returns "6001" without changing anything.
            int rs = DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out ErrMsg);
            if (rs > 0)
            {
                StatusCode = "6001";
                ErrMsg = "该计划名称已存在，请更换";
                return;
            }

            // PlanID is parsed as an int; a non-numeric value throws here after the name check has
            // run.
            sql = "update PATROL_PLANTBL set PLANNAME = '" + NewPlanName.Replace("'", "''") + "' where ID = " + int.Parse(PlanID);
            rs = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out ErrMsg);
            if (rs < 0 || ErrMsg != "")
            {
                StatusCode = "1003";
                ErrMsg = "修改计划名称失败";
                return;
            }

            // Only the matching text inside each case name is replaced. With old name "P1" and new
            // name "P2", a case named "P1-task" becomes "P2-task". Cases are found through
            // PATROL_PLANFLOW rows for this plan.
            sql = "update FLOWDOINGCASE set 案件名称 = replace(案件名称,'" + OldPlanName.Replace("'", "''") + "','" + NewPlanName.Replace("'", "''") + "') "
                + "where 案件编号 in (select CASENO from PATROL_PLANFLOW where PLAN_ID = " + int.Parse(PlanID) + ")";
            rs = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out ErrMsg);
            // Each of the three case tables is updated in turn. A failure returns "1003" and keeps
            // the updates that already succeeded, including the new plan name.
            if (rs < 0 || ErrMsg != "")
            {
                StatusCode = "1003";
                ErrMsg = "修改任务名称失败";
                return;
            }
            // Same substring replacement as FLOWDOINGCASE, applied to FLOW_CASEINFO.
            sql = "update FLOW_CASEINFO set 案件名称 = replace(案件名称,'" + OldPlanName.Replace("'", "''") + "','" + NewPlanName.Replace("'", "''") + "') where 案件编号 in (select CASENO from PATROL_PLANFLOW where PLAN_ID = " + int.Parse(PlanID) + ")";
            rs = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out ErrMsg);
            if (rs < 0 || ErrMsg != "")
            {
                StatusCode = "1003";
                ErrMsg = "修改任务名称失败";
                return;
            }
            // Same substring replacement, applied to LANDFLOWGLOB, the last of the three case
            // tables.
            sql = "update LANDFLOWGLOB set 案件名称 = replace(案件名称,'" + OldPlanName.Replace("'", "''") + "','" + NewPlanName.Replace("'", "''") + "') where 案件编号 in (select CASENO from PATROL_PLANFLOW where PLAN_ID = " + int.Parse(PlanID) + ")";
            rs = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out ErrMsg);
            if (rs < 0 || ErrMsg != "")
            {
                StatusCode = "1003";
                ErrMsg = "修改任务名称失败";
                return;
            }
            // Reached only when the plan row and all three case-name updates reported no error.
            StatusCode = "0000";
            ErrMsg = "";
        }

        /// <summary>
        /// 根据巡检人请假记录自动更新巡检任务状态
        /// </summary>
        /// <param name="UserID">巡检人ID,多个用逗号拼接</param>
        /// <param name="StatusCode"></param>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        public bool UpdateTaskState(string UserID, string CaseNO, out string StatusCode, out string ErrMsg)
        {
            // Only a blank CaseNO is rejected up front. UserID goes into IN (...) unchecked, so it
            // must be a numeric ID or a comma-separated list of them.
            string sql = "";
            //判断参数有效性
            if (string.IsNullOrWhiteSpace(CaseNO))
            {
                StatusCode = "3001";
                ErrMsg = "案件编号为空";
                return false;
            }

            // 获取该案件的任务信息
            sql = "select t1.TASK_ID,t1.USERID,t1.TASKSTART,t1.TASKEND "
                + "from PATROL_TASKUNIT t1,PATROL_PLANFLOW t2 "
                + "where t1.PLANFLOWID = t2.ID "
                + "and t2.CASENO = '" + CaseNO + "'";
            // Loads every task unit of the case through PATROL_PLANFLOW.ID. The tasks are not
            // limited to UserID, but only the listed users' leave records are loaded, so other
            // users' tasks get state 0.
            DataTable dtCaseInfo = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out ErrMsg);
            if (dtCaseInfo == null || ErrMsg != "")
            {
                StatusCode = "1004";
                ErrMsg = "查询任务信息失败";
                return false;
            }

            // 获取这些巡检人的请假记录
            sql = "select USERID,DATESTART,DATEEND,LEAVETYPEID from USERLEAVELOG where USERID in (" + UserID + ") order by DATESTART";
            // Leave records come sorted by start time. When none exist, the method succeeds at
            // once and writes nothing, so existing task states are left as they were.
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out ErrMsg);
            if (dt == null || ErrMsg != "")
            {
                StatusCode = "1004";
                ErrMsg = "查询请假记录失败";
                return false;
            }
            else if (dt.Rows.Count == 0)
            {
                StatusCode = "0000";
                ErrMsg = "";
                return true;
            }

            //逐条判断每条任务对应的巡检员是否请过假
            sql = "";
            string taskIDs = ",";
            for (int i = 0; i < dtCaseInfo.Rows.Count; i++)
            {
                // For each task, DataTable.Select keeps the leave rows of that task's USERID. The
                // value is written unquoted into the filter expression, so it must be numeric. A
                // user without leave gets an empty array, and GetTaskState then returns 0.
                string TaskID = dtCaseInfo.Rows[i]["TASK_ID"].ToString();
                try
                {
                    //筛选该巡检人的请假记录
                    DataRow[] leaveRec = dt.Select("USERID=" + dtCaseInfo.Rows[i]["USERID"].ToString());

                    //根据请假记录计算该任务的状态
                    int taskState = GetTaskState(dtCaseInfo.Rows[i]["TASKSTART"].ToString(), dtCaseInfo.Rows[i]["TASKEND"].ToString(), leaveRec);
                    // A negative state skips the task. GetTaskState only returns 0 or a
                    // LEAVETYPEID, so this happens only if a leave type ID is itself negative.
                    if (taskState < 0)
                    {
                        continue;
                    }

                    // A state of 0 is written too, so tasks not fully covered by leave are reset
                    // to 0 rather than left unchanged.
                    sql += "update PATROL_TASKUNIT set TASKSTATE = " + taskState + " where TASK_ID = " + TaskID + ";";
                    taskIDs += TaskID + ",";
                }
                catch (Exception)
                {
                    // An exception for one task, such as an empty TASKSTART making GetTaskState
                    // throw or an unparsable date, skips only that task.
                    continue;
                }
            }


            // The statements are joined by ';' and the trailing one is removed, so the whole set
            // runs as one batch through ExecuteNonQueryMul. If no statement was produced, no call
            // is made.
            sql = sql.TrimEnd(';');
            //批量执行更新
            if (!string.IsNullOrWhiteSpace(sql))
            {
                int rs = DatabaseHelper.PatrolDBInstance.ExecuteNonQueryMul(sql, out ErrMsg);
                if (rs < 0 || ErrMsg != "")
                {
                    StatusCode = "1003";
                    ErrMsg = "修改任务状态失败";
                    return false;
                }
            }

            StatusCode = "0000";
            ErrMsg = "";
            return true;
        }

        /// <summary>
        /// 判断某时间段是否属于请假时间范围
        /// </summary>
        /// <param name="TaskStart">任务开始时间</param>
        /// <param name="TaskEnd">任务结束时间</param>
        /// <param name="LeaveRec">请假记录</param>
        /// <returns>0：不在请假范围内 其他数字（对应请假类型）表示其在请假范围内，属于一次完整的假期</returns>
        public int GetTaskState(string TaskStart, string TaskEnd, DataRow[] LeaveRec)
        {
            //传入参数为空时抛出异常
            if (string.IsNullOrWhiteSpace(TaskStart) || string.IsNullOrWhiteSpace(TaskEnd) || LeaveRec == null)
            {
                // Null leave rows or blank task times throw. UpdateTaskState catches this per task
                // and skips the task.
                throw new Exception("参数为空");
            }
            //初始化返回值
            int len = 0;
            // len accumulates whole days of overlap across all matching leave records. leaveType
            // ends as the LEAVETYPEID of the last record that overlapped.
            int leaveType = 0;

            //循环条件判断
            DateTime dtTaskSTime = Convert.ToDateTime(TaskStart);
            // Both task times are parsed with Convert.ToDateTime, so unparsable text throws
            // FormatException to the caller.
            DateTime dtTaskETime = Convert.ToDateTime(TaskEnd);
            for (int i = 0; i < LeaveRec.Length; i++)
            {
                DateTime dtLeaveSTime = Convert.ToDateTime(LeaveRec[i]["DATESTART"].ToString());
                // One second is added to the leave end, so a leave ending at 23:59:59 is treated
                // as ending at the following midnight. Whole-day arithmetic then counts that last
                // day.
                DateTime dtLeaveETime = Convert.ToDateTime(LeaveRec[i]["DATEEND"].ToString()).AddSeconds(1);

                //情况1 假期包含整个任务
                if (dtTaskSTime >= dtLeaveSTime && dtTaskETime <= dtLeaveETime)
                {
                    // The cases are tried in order, and continue stops at the first that fits, so
                    // each leave record adds to len at most once. Here the leave covers the whole
                    // task, and the full task length in days is added.
                    len += (dtTaskETime - dtTaskSTime).Days;
                    leaveType = Convert.ToInt32(LeaveRec[i]["LEAVETYPEID"]);
                    continue;
                }

                //情况2 任务的前部分在假期内
                if (dtTaskSTime >= dtLeaveSTime && dtTaskSTime < dtLeaveETime)
                {
                    // Here the leave starts at or before the task start but ends inside the task.
                    // For a task from day 1 to day 5 and a leave ending at day 3, 2 days are
                    // added.
                    len += (dtLeaveETime - dtTaskSTime).Days;
                    leaveType = Convert.ToInt32(LeaveRec[i]["LEAVETYPEID"]);
                    continue;
                }

                //情况3 假期包含在任务时间段内
                if (dtTaskSTime <= dtLeaveSTime && dtTaskETime >= dtLeaveETime)
                {
                    // Here the leave lies wholly inside the task, and its own length in days is
                    // added.
                    len += (dtLeaveETime - dtLeaveSTime).Days;
                    leaveType = Convert.ToInt32(LeaveRec[i]["LEAVETYPEID"]);
                    continue;
                }

                //情况4 假期的前部分在任务时间段内
                if (dtTaskETime > dtLeaveSTime && dtTaskETime <= dtLeaveETime)
                {
                    // Here the leave starts inside the task and runs past its end, and the days
                    // from leave start to task end are added.
                    len += (dtTaskETime - dtLeaveSTime).Days;
                    leaveType = Convert.ToInt32(LeaveRec[i]["LEAVETYPEID"]);
                    continue;
                }

            }

            // TimeSpan.Days truncates. A task from day 1 to day 4 needs 3 counted days, for
            // example one leave from day 0 through 23:59:59 of day 5, to return that leave's type.
            // A task shorter than a day has 0 whole days, so any overlapping leave returns its
            // type, and no overlap returns 0.
            if (len == (dtTaskETime - dtTaskSTime).Days)
            {
                return leaveType;
            }
            else
            {
                return 0;
            }
        }

        #endregion

        #region 数据导入
        /// <summary>
        /// 导入巡检计划
        /// </summary>
        /// <param name="fileName">文件名</param>
        public string ImportPatrolPlan(string fileName, string planmaker = "")
        {
            // Reads Sheet1 of the workbook. Exceptions from opening or reading the file are not
            // caught here.
            DataSet ds = ExcelToDataSet(fileName);

            // Outer key is the plan name, then a grouping key within the plan, then five lists
            // named Entity, Area, Pos, Type and Cycle that collect one entry per sheet row.
            Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> Plans = new Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>();

            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    //读取数据
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Columns are read by position: 1 and 2 are the position pair, 3 the
                        // entity, 4 the grouping key, 5 the plan name, 6 the area name, 7 the plan
                        // type and 8 the cycle name.
                        string planname = dr[5].ToString().Trim();
                        string entity = dr[4].ToString().Trim();

                        // The first row for a plan creates its inner dictionary along with the
                        // lists for its first grouping key.
                        if (!Plans.ContainsKey(planname))
                        {
                            Dictionary<string, Dictionary<string, List<string>>> dyEntities = new Dictionary<string, Dictionary<string, List<string>>>();
                            Dictionary<string, List<string>> plan = new Dictionary<string, List<string>>();
                            List<string> ents = new List<string>();
                            plan.Add("Entity", ents);
                            List<string> areas = new List<string>();
                            plan.Add("Area", areas);
                            List<string> poss = new List<string>();
                            plan.Add("Pos", poss);
                            List<string> types = new List<string>();
                            plan.Add("Type", types);
                            List<string> cycles = new List<string>();
                            plan.Add("Cycle", cycles);
                            dyEntities.Add(entity, plan);
                            Plans.Add(planname, dyEntities);
                        }
                        else if (Plans.ContainsKey(planname) && !Plans[planname].ContainsKey(entity))
                        {
                            // A known plan with a new grouping key gets its own set of five empty
                            // lists.
                            Dictionary<string, List<string>> plan = new Dictionary<string, List<string>>();
                            List<string> ents = new List<string>();
                            plan.Add("Entity", ents);
                            List<string> areas = new List<string>();
                            plan.Add("Area", areas);
                            List<string> poss = new List<string>();
                            plan.Add("Pos", poss);
                            List<string> types = new List<string>();
                            plan.Add("Type", types);
                            List<string> cycles = new List<string>();
                            plan.Add("Cycle", cycles);
                            Plans[planname].Add(entity, plan);
                        }
                        else
                        {
                        }

                        // Every row, new key or not, appends its values, so a group's lists stay
                        // index-aligned row by row.
                        Plans[planname][entity]["Entity"].Add(dr[3].ToString().Trim());
                        Plans[planname][entity]["Area"].Add(dr[6].ToString().Trim());
                        Plans[planname][entity]["Pos"].Add(dr[1].ToString().Trim() + "," + dr[2].ToString().Trim());
                        Plans[planname][entity]["Type"].Add(dr[7].ToString().Trim());
                        Plans[planname][entity]["Cycle"].Add(dr[8].ToString().Trim());
                    }

                    #region 保存数据
                    // b only ever goes from true to false. Each failed insert returns at once, so
                    // it never carries a false value into a later check.
                    bool b = true;
                    foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, List<string>>>> pair in Plans)
                    {
                        string EQUIP_TYPE = "";//设备ID
                        string EQUIP_ENTITIES = "";//设备实体
                        string AREAID = "";//区域ID
                        string EQUIP_POS = "";//计划类型ID
                        string PLANName = pair.Key;//计划名称
                        string AllEnts = "";//设备实体组合
                        string AllArea = "";//区域组合
                        string AllTypes = "";//设备类型组合
                        string AllPos = "";//设备位置组合
                        string ALLCycles = "";//计划周期组合

                        foreach (KeyValuePair<string, Dictionary<string, List<string>>> kvp in pair.Value)
                        {
                            // PLANName is overwritten for every group, so after this loop it holds
                            // the plan name plus the first type of the last group. Every
                            // PATROL_PLANTBL row inserted below for this plan uses that value.
                            PLANName = pair.Key + "-" + kvp.Value["Type"][0];
                            // Only the first Area, Type and Cycle of each group are kept; later
                            // rows in the group contribute only entities and positions.
                            AllEnts += kvp.Key + ",";
                            AllArea += kvp.Value["Area"][0] + ",";
                            AllTypes += kvp.Value["Type"][0] + ",";
                            for (int i = 0; i < kvp.Value["Entity"].Count; i++)
                            {
                                EQUIP_ENTITIES += kvp.Value["Entity"][i] + ",";
                            }
                            // Groups are separated by '|', entities within a group by ',', and
                            // positions within a group by '*'. Each position is itself
                            // "col1,col2". This works only when no cell value contains the
                            // separator used for its list.
                            EQUIP_ENTITIES = EQUIP_ENTITIES.TrimEnd(',') + "|";
                            for (int i = 0; i < kvp.Value["Pos"].Count; i++)
                            {
                                AllPos += kvp.Value["Pos"][i] + "*";
                            }
                            AllPos = AllPos.TrimEnd('*') + "|";
                            ALLCycles += kvp.Value["Cycle"][0] + ",";
                        }
                        //处理数据格式
                        AllArea = AllArea.TrimEnd(',');
                        AllTypes = AllTypes.TrimEnd(',');
                        AllEnts = AllEnts.TrimEnd(',');
                        EQUIP_ENTITIES = EQUIP_ENTITIES.TrimEnd('|');
                        AllPos = AllPos.TrimEnd('|');
                        ALLCycles = ALLCycles.TrimEnd(',');

                        //数据插入
                        string[] Areas = AllArea.Split(',');
                        // After splitting, index i in Areas, Types, Ents, Entities, Poss and CG
                        // refers to the same group. A comma inside an area, type, cycle or
                        // grouping key would shift these arrays out of step.
                        string[] Types = AllTypes.Split(',');
                        string[] Ents = AllEnts.Split(',');
                        string[] Entities = EQUIP_ENTITIES.Split('|');
                        string[] Poss = AllPos.Split('|');
                        string[] CG = ALLCycles.Split(',');
                        // One equipment row and one plan row are inserted per group. Any failed
                        // lookup or insert returns a message at once, and rows already inserted
                        // stay in the database.
                        for (int i = 0; i < Areas.Length; i++)
                        {
                            #region 获取字段值
                            EQUIP_TYPE = "";
                            EQUIP_ENTITIES = "";
                            AREAID = "";
                            EQUIP_POS = "";

                            // The area must already exist by exact name; the first matching ID is
                            // used.
                            DataTable AreaDT = GetAreaIDByC(Areas[i]);
                            if (AreaDT != null && AreaDT.Rows.Count > 0)
                            {
                                AREAID = AreaDT.Rows[0][0].ToString();
                            }
                            if (AREAID == "")
                            {
                                return "计划区域不存在，请到区域管理页面添加区域后再操作";
                            }
                            #endregion

                            #region 插入设备信息
                            // The grouping key goes into EQUIP_TYPE and the group's comma-joined
                            // entities into EQUIP_ENTITIES. The position list is stored as joined
                            // text.
                            string sql = "insert into PATROL_EQUIPS(EQUIP_TYPE,EQUIP_ENTITIES,EquipAREA,EQUIP_POS) values('" + Ents[i] + "','" + Entities[i] + "'," + AREAID + ",'" + Poss[i] + "')";
                            DbCommand cmd = mDB.GetSqlStringCommand(sql);
                            try
                            {
                                int rtn = mDB.ExecuteNonQuery(cmd);
                                b = b && rtn > 0;
                                if (!b)
                                {
                                    return "导入设备信息失败";
                                }
                            }
                            finally
                            {
                                if (cmd != null) cmd.Dispose();
                            }
                            #endregion

                            #region 获取设备ID
                            // The new equipment ID is taken as the highest ID in PATROL_EQUIPS,
                            // using SQL Server's TOP syntax. From here on, EQUIP_TYPE holds that
                            // ID.
                            sql = "select top 1 ID from PATROL_EQUIPS order by ID desc";
                            cmd = mDB.GetSqlStringCommand(sql);
                            try
                            {
                                DataSet ds1 = new DataSet();
                                mDB.LoadDataSet(cmd, ds1, "EquipID");
                                if (ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                                {
                                    EQUIP_TYPE = ds1.Tables[0].Rows[0][0].ToString();
                                }
                            }
                            finally
                            {
                                if (cmd != null) cmd.Dispose();
                            }
                            if (EQUIP_TYPE == "")
                            {
                                return "导入设备信息失败";
                            }
                            #endregion

                            #region 获取计划周期
                            // The cycle is found by name only, with no ISEXIST filter, and the
                            // first row's ID is used. EQUIP_ENTITIES is reused to hold it.
                            sql = "select ID from PATROL_PLANCYCLE where PLANCYCLE ='" + CG[i] + "'";
                            cmd = mDB.GetSqlStringCommand(sql);
                            try
                            {
                                DataSet ds1 = new DataSet();
                                mDB.LoadDataSet(cmd, ds1, "CycleID");
                                if (ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                                {
                                    EQUIP_ENTITIES = ds1.Tables[0].Rows[0][0].ToString();
                                }
                            }
                            finally
                            {
                                if (cmd != null) cmd.Dispose();
                            }
                            if (EQUIP_ENTITIES == "")
                            {
                                return "读取计划周期失败，可能是该周期不存在，请在巡检周期管理页面添加周期后再操作";
                            }
                            #endregion

                            #region 获取计划类型
                            // The type is found by name across all parents, so with duplicate
                            // names under different parents the first row returned wins. EQUIP_POS
                            // is reused to hold the type ID.
                            sql = "select ID from PATROL_PLANTYPE where PLANTYPE='" + Types[i] + "'";
                            cmd = mDB.GetSqlStringCommand(sql);
                            try
                            {
                                DataSet ds1 = new DataSet();
                                mDB.LoadDataSet(cmd, ds1, "TypeID");
                                if (ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                                {
                                    EQUIP_POS = ds1.Tables[0].Rows[0][0].ToString();
                                }
                            }
                            finally
                            {
                                if (cmd != null) cmd.Dispose();
                            }
                            if (EQUIP_POS == "")
                            {
                                return "读取计划类型失败，可能是该计划类型不存在，请在类型设置页面添加类型后再操作";
                            }
                            #endregion

                            #region 插入计划信息
                            //插入计划信息
                            sql = "insert into PATROL_PLANTBL(PLANNAME,PLANTYPEID,EQUIP_ENTITYIDS,ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT) "
                                + "values('" + PLANName + "'," + EQUIP_POS + "," + EQUIP_TYPE + ",1,'" + planmaker + "',getdate()," + EQUIP_ENTITIES + ",1,0,'1')";
                            Console.WriteLine(sql);
                            // The plan row takes PLANTYPEID from EQUIP_POS, EQUIP_ENTITYIDS from
                            // EQUIP_TYPE and PLANCYCLEID from EQUIP_ENTITIES. It sets ISTEMP 0 and
                            // ISEXIT '1' so the plan lists that filter on those flags show it.
                            // getdate() fixes this insert to SQL Server syntax regardless of
                            // DataServerType.
                            cmd = mDB.GetSqlStringCommand(sql);
                            try
                            {
                                int rtn = mDB.ExecuteNonQuery(cmd);
                                b = b && rtn > 0;
                                if (!b)
                                {
                                    return "导入计划失败";
                                }
                            }
                            finally
                            {
                                if (cmd != null) cmd.Dispose();
                            }
                            #endregion
                        }
                    }
                    #endregion
                }
                else
                {
                    // The sheet loaded but had no data rows.
                    return "读取数据失败，请检查数据源格式";
                }
            }
            else
            {
                // No DataSet or no table came back from the Excel read.
                return "读取数据失败，请检查数据源格式";
            }
            // Returned only after every group of every plan was inserted.
            return "success";
        }
        #endregion

        /// <summary>
        /// 根据巡检区域名称读取巡检区域ID
        /// </summary>
        /// <param name="AreaName"></param>
        /// <returns></returns>
        public DataTable GetAreaIDByC(string AreaName)
        {
            // Matches the area name exactly. Returns the loaded table, which has no rows when the
            // name is unknown; callers must check Rows.Count.
            DataTable Areadt = null;
            string sql = "select ID from PATROL_PLANAREA where AREANAME='" + AreaName + "'";
            using (DbCommand cmd = mDB.GetSqlStringCommand(sql))
            {
                DataSet ds1 = new DataSet();
                mDB.LoadDataSet(cmd, ds1, "AreaID");
                if (ds1 != null && ds1.Tables.Count > 0)
                {
                    Areadt = ds1.Tables[0];
                }
            }
            return Areadt;
        }

        #region 周期
        /// <summary>
        /// 巡检周期
        /// </summary>
        /// <param name="IDlist"></param>
        /// <returns></returns>
        public int DelPlanCycle(string IDlist)
        {
            string sql = "delete from Patrol_plancycle where ID in (" + IDlist + ")";
            // Cycles are soft-deleted by setting ISEXIST to 0. IDlist goes into IN (...) as given,
            // so it must be a comma-separated list of numeric IDs.
            sql = "update PATROL_PLANCYCLE set ISEXIST = 0 where ID in (" + IDlist + ")";

            using (DbCommand dbc = mDB.GetSqlStringCommand(sql))
            {
                // Returns the affected-row count; exceptions propagate after the using block
                // disposes the command.
                return mDB.ExecuteNonQuery(dbc);
            }
        }

        public int UpdatePlanCycle(string ID, string PLANCYCLE, string TIMELEN, string TIMEUNIT, int Times = 1)
        {
            //根据参数查找巡检周期是否存在
            int num = -1;
            string strError = "";
            // On update, uniqueness is checked by name only, against every other row including
            // soft-deleted ones. Insert compares all four fields and active rows only, so a name
            // can pass one check and fail the other.
            string sql = "select count(ID) from PATROL_PLANCYCLE where ID != " + ID + " and PLANCYCLE = '" + PLANCYCLE + "'";
            object ret = DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql, out strError);
            if (ret != null && strError == "")
            {
                num = Convert.ToInt32(ret);
                //存在重复巡检周期记录
                if (num > 0)
                {
                    return -1;
                }
                //不存在重复巡检周期记录，进行巡检周期修改操作
                sql = "update PATROL_PLANCYCLE set PLANCYCLE = '" + PLANCYCLE + "',TIMELEN = " + TIMELEN + ",TIMEUNIT = '" + TIMEUNIT + "',TIMES = "+Times+" where ID = " + ID;
                // Returns the affected-row count, or -1 when the name is taken or the helper
                // reports an error.
                int rtn = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out strError);
                if (rtn >= 0 && strError == "")
                {
                    return rtn;
                }
            }
            return -1;
        }

        public DataTable GetPlanCycle()
        {
            string sql = "select ID, PLANCYCLE,TIMELEN,TIMEUNIT from Patrol_plancycle ";
            // Lists only active cycles (ISEXIST 1 or null), including the TIMES column that
            // InsertPlanCycle and UpdatePlanCycle write.
            sql = "select ID, PLANCYCLE,TIMELEN,TIMEUNIT,TIMES from Patrol_plancycle where ISEXIST = 1 or ISEXIST is null";
            using (DbCommand dbc = mDB.GetSqlStringCommand(sql))
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(dbc, ds, "GetPlanCycle");
                if (ds != null)
                    return ds.Tables[0];
            }
            return null;
        }

        #endregion

        #region 类型 PATROL_PLANTYPE
        /// <summary>
        /// 删除计划类型
        /// </summary>
        /// <param name="IDlist"></param>
        /// <returns></returns>
        public int DelPlanType(string IDlist)
        {
            // A hard delete: rows whose ID is listed, plus rows whose PID is listed, so deleting a
            // parent also removes its direct children.
            string sql = "delete from PATROL_PLANTYPE where ID in (" + IDlist + ") or PID in(" + IDlist + ")";
            DbCommand dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                return mDB.ExecuteNonQuery(dbc);
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
        }

        public int DelPlanType2(string IDList)
        {
            string strError = "";
            //判断该种类型是否被使用
            string sql = "select PLANTYPEID from PATROL_PLANTBL where ISEXIT = 1 and PLANTYPEID in (" + IDList + ")";
            int rs = DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out strError);
            if (rs != 0 || strError != "")
            {
                return -1;
            }

            // The soft-delete path is taken only when PATROL_PLANTYPE has an EXIST column.
            // Otherwise the hard cascading delete in DelPlanType runs.
            if (DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_PLANTYPE", "EXIST", out strError) && strError == "")
            {
                sql = "update PATROL_PLANTYPE set EXIST = 0 where ID in (" + IDList + ") or PID in(" + IDList + ")";//级联删除
                // Only child types (PID > 0) among the listed IDs are flagged; listed parent types
                // and their children keep EXIST unchanged on this path.
                sql = "update PATROL_PLANTYPE set EXIST = 0 where ID in (" + IDList + ") and PID > 0";
                int rtn = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out strError);

                if (rtn < 0 || strError != "")
                {

                }
                // The affected-row count is returned whether or not the helper reported an error,
                // so a negative value is the only failure signal here.
                return rtn;
            }
            else
            {
                return DelPlanType(IDList);
            }
        }

        public int UpdatePlanType(string ID, string PID, string PLANTYPE)
        {
            int rtn;
            // A name clash counts only within the same PID and ignores the row being edited. ID
            // and PID are unquoted numbers.
            string sql = "select count(*) from PATROL_PLANTYPE where ID<> " + ID + " AND (PID = " + PID + " and plantype = '" + PLANTYPE + "')";
            DbCommand dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                rtn = Convert.ToInt32(mDB.ExecuteScalar(dbc));
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
            if (rtn > 0)
            {
                return -1;
            }
            // Only the name is written; the row keeps its existing PID, whatever value was passed
            // for the clash check.
            sql = "update PATROL_PLANTYPE set plantype = '" + PLANTYPE + "' where ID= " + ID;
            dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                return mDB.ExecuteNonQuery(dbc);
            }
            finally
            {
                if (dbc != null) dbc.Dispose();
            }
        }
        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetPlanType()
        {
            // Includes soft-deleted rows. GetPlanType2 calls this when the EXIST column is
            // missing.
            string sql = "select ID, PID,PLANTYPE from PATROL_PLANTYPE";
            using (DbCommand dbc = mDB.GetSqlStringCommand(sql))
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(dbc, ds, "GetPlanType");
                if (ds != null)
                    return ds.Tables[0];
            }
            return null;
        }

        /// <summary>
        /// 获取所有未删除的类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetPlanType2()
        {
            string sql;
            string strError = "";
            // Filters out soft-deleted types when the EXIST column exists. The table is returned
            // even when the helper reports an error, so it can be null.
            if (DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_PLANTYPE", "EXIST", out strError) && strError == "")
            {
                sql = "select ID, PID,PLANTYPE from PATROL_PLANTYPE where EXIST = 1 or EXIST is null";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
                if (dt == null || strError != "")
                {

                }
                return dt;
            }
            else
            {
                return GetPlanType();
            }
        }


        /// <summary>
        /// 获取所有父级类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetPtype()
        {
            // Parent types are the rows with PID = 0, with no EXIST filter.
            string sql = "select ID, PID,PLANTYPE from PATROL_PLANTYPE where PID = 0";
            using (DbCommand dbc = mDB.GetSqlStringCommand(sql))
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(dbc, ds, "GetPtype");
                if (ds != null)
                    return ds.Tables[0];
            }
            return null;
        }

        /// <summary>
        /// 获取所有未删除的父级类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetPtype2()
        {
            string sql;
            string strError = "";
            if (DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_PLANTYPE", "EXIST", out strError) && strError == "")
            {
                // Same as GetPtype but drops soft-deleted parents when EXIST is present, and falls
                // back to GetPtype otherwise.
                sql = "select ID, PID,PLANTYPE from PATROL_PLANTYPE where PID = 0 and ( EXIST = 1 or EXIST is null )";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
                if (dt == null || strError != "")
                {

                }
                return dt;
            }
            else
            {
                return GetPtype();
            }
        }

        /// <summary>
        /// 根据父级类型id读取子类型
        /// </summary>
        /// <param name="parentTypeID"></param>
        /// <returns></returns>
        public static DataTable GetPatrolCTypeByPID(string parentTypeID)
        {
            string strError = "";
            // Unlike GetPlanType2, this query uses EXIST without first checking that the column
            // exists.
            string sql = "select ID, PID,PLANTYPE from PATROL_PLANTYPE where ( EXIST = 1 or EXIST is null ) ";

            // A blank or "0" parent returns every active child type; otherwise only the children
            // of that numeric parent ID.
            if (string.IsNullOrWhiteSpace(parentTypeID) || parentTypeID == "0")
            {
                sql += " and PID <> 0 ";
            }
            else
            {
                sql += " and PID = " + parentTypeID;
            }

            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
            if (dt == null || strError != "")
            {

            }
            return dt;

        }

        #endregion

        #region 完成情况查询
        /// <summary>
        /// 根据案件列表分页获取计划完成情况
        /// </summary>
        /// <param name="AllDone"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageNum"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public System.Data.DataSet GetPlanDone(DataTable AllDone, int PageSize, int PageNum, ref int total)
        {
            // The returned DataSet holds the caller's AllDone table first, then the page loaded as
            // table GetPlanDone.
            string SqlStrServerType = ConfigurationManager.AppSettings["DataServerType"];

            DataSet ds = new DataSet();
            ds.Tables.Add(AllDone);

            string AllCaseNo = "";
            if (AllDone != null && AllDone.Rows.Count > 0)
            {
                for (int i = 0; i < AllDone.Rows.Count; i++)
                {
                    // Case numbers are joined as "A','B','", and the last three characters are cut
                    // to leave "A','B". That text is wrapped in ('...') below to form ('A','B').
                    // With no rows, it becomes (''), which matches only an empty CASENO.
                    AllCaseNo += AllDone.Rows[i]["案件编号"].ToString() + "','";
                }
            }
            if (AllCaseNo.Length >= 3)
            {
                AllCaseNo = AllCaseNo.Substring(0, AllCaseNo.Length - 3);
            }

            //查计划详情分页
            string sql = "select CASENO,PLANNAME,Plan_ID,PLAN_STARTTIME,PLAN_ENDTIME,USERID, PATROLMANNAME,ASSIGN_TIME,ASSIGNER,ISFEEDBACKED from PATROL_PLANTBL t1,PATROL_PLANFLOW t2 where t2.CASENO in ('" + AllCaseNo + "') and t1.ID = plan_id ";


            string sql1 = "with temp as (" + sql + ") select count(*) from temp";
            sql1 = "select count(*) from (" + sql + ") t3";
            // The count wraps the detail query in a derived table aliased t3 so that the same
            // filter is counted on both dialects.
            DbCommand Dbc = mDB.GetSqlStringCommand(sql1);
            try
            {
                DataSet ds1 = new DataSet();
                mDB.LoadDataSet(Dbc, ds1, "GetPlanDoneTotalNum");
                total = Convert.ToInt32(mDB.ExecuteScalar(Dbc));
            }
            finally
            {
                if (Dbc != null) Dbc.Dispose();
            }

            if (SqlStrServerType == "SQLSERVER")
            {
                // SQL Server pages by CASENO: the first PageSize rows whose case number is not
                // among the first (PageNum-1)*PageSize by ASSIGN_TIME descending. For PageNum 2
                // and PageSize 15, the 15 latest are skipped.
                sql = "with temp as (" + sql + ") select top " + PageSize + "* from temp where CASENO not IN ( select top " + (PageNum - 1) * PageSize + "CASENO from temp order by ASSIGN_TIME desc) order by ASSIGN_TIME desc";
            }
            else if (SqlStrServerType == "ORACLE")
            {
                // Oracle keeps rownum up to PageNum*PageSize and then r above
                // (PageNum-1)*PageSize; for PageNum 2 and PageSize 15, that keeps r 16 through 30.
                sql = "select * from (select rownum r,t4.* from (" + sql + ") t4 where rownum <= " + PageNum * PageSize + " order by ASSIGN_TIME desc) where r > " + (PageNum - 1) * PageSize + " order by ASSIGN_TIME desc";
            }
            else
            {
                total = 0;
                return null;
            }

            Dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                // Loads into the same DataSet that holds AllDone, so callers read the page from
                // the GetPlanDone table, not from Tables[0].
                mDB.LoadDataSet(Dbc, ds, "GetPlanDone");
                if (ds != null)
                    return ds;
            }
            finally
            {
                if (Dbc != null) Dbc.Dispose();
            }
            return null;
        }

        /// <summary>
        /// 根据条件读取已办或待办计划
        /// </summary>
        /// <param name="total">获取的记录总数</param>
        /// <param name="ptype"></param>
        /// <param name="pname"></param>
        /// <param name="cname"></param>
        /// <param name="sttime"></param>
        /// <param name="endtime"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageNum"></param>
        /// <param name="PageIndex"></param>
        /// <returns></returns>
        public DataTable GetPlanDoneByC(ref int total, string ptype, string pname, string cname, string sttime, string endtime, int FlowID, int PageSize, int PageNum, string PageIndex, string userID, bool IsAdmin)
        {
            string SqlStrServerType = ConfigurationManager.AppSettings["DataServerType"];
            // Only plan flows with a matching FLOWDOINGCASE row are included. The handler is
            // matched to FLOW_USERS by name through 承办人 = 名称, and t3.* adds all case columns.
            string sql = "select CASENO,PLANNAME,Plan_ID,PLAN_STARTTIME,PLAN_ENDTIME,USERID, PATROLMANNAME,ASSIGN_TIME,ASSIGNER,ISFEEDBACKED, t3.* from   PATROL_PLANTBL t1,PATROL_PLANFLOW t2,FLOWDOINGCASE t3,FLOWCTRLTBL t4, FLOW_USERS t5 where t3.流程ID = t4.流程ID and t3.承办人 = t5.名称 and t1.ID = plan_id and t2.CASENO =t3.案件编号 ";
            if (!string.IsNullOrWhiteSpace(userID) && !IsAdmin)
            {
                // Non-admin callers with a user ID see only cases handled by that user. Admins, or
                // callers with no user ID, see all.
                sql += "and t5.用户ID= " + userID + " ";
            }
            if (!string.IsNullOrWhiteSpace(ptype))
            {
                // ptype is matched as a contains search on the type name, so all types whose name
                // contains it count, at any level.
                sql += "and t1.PLANTYPEID in (select ID from PATROL_PLANTYPE where PLANTYPE like '%" + ptype.Replace("'", "''") + "%') ";
            }
            if (!string.IsNullOrWhiteSpace(pname))
            {
                sql += "and t1.PLANNAME like '%" + pname.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrWhiteSpace(cname))
            {
                sql += "and t3.案件名称 like '%" + cname.Replace("'", "''") + "%'";
            }

            // The assign-time range applies only when both ends are given. The SQL Server form
            // compares quoted text, while the Oracle form needs the 'yyyy-mm-dd hh24:mi:ss'
            // pattern.
            if (!string.IsNullOrWhiteSpace(sttime) && !string.IsNullOrWhiteSpace(endtime))
            {
                if (SqlStrServerType == "SQLSERVER")
                {
                    sql += "and t2.ASSIGN_TIME >='" + sttime.Replace("'", "''") + "' and t2.ASSIGN_TIME <='" + endtime.Replace("'", "''") + "'";
                }
                else if (SqlStrServerType == "ORACLE")
                {
                    sql += "and t2.ASSIGN_TIME >= to_date('" + sttime.Replace("'", "''") + "','yyyy-mm-dd hh24:mi:ss') and t2.ASSIGN_TIME <= to_date('" + endtime.Replace("'", "''") + "','yyyy-mm-dd hh24:mi:ss')";
                }
                else
                {
                    total = 0;
                    return null;
                }
            }

            string sql1 = "with temp as (" + sql + ") select count(*) from temp";
            // Counts through a derived table aliased t7 so the same joins and filters apply as in
            // the page query.
            sql1 = "select count(*) from (" + sql + ") t7";
            DbCommand Dbc = mDB.GetSqlStringCommand(sql1);
            try
            {
                DataSet ds1 = new DataSet();
                mDB.LoadDataSet(Dbc, ds1, "GetAllPlanDone");
                total = Convert.ToInt32(mDB.ExecuteScalar(Dbc));
            }
            finally
            {
                if (Dbc != null) Dbc.Dispose();
            }

            if (SqlStrServerType == "SQLSERVER")
            {
                // Same CASENO-exclusion paging as GetPlanDone, ordered by ASSIGN_TIME descending.
                sql = "with temp as (" + sql + ") select top " + PageSize + "* from temp where CASENO not IN ( select top " + (PageNum - 1) * PageSize + "CASENO from temp order by ASSIGN_TIME desc) order by ASSIGN_TIME desc";
            }
            else if (SqlStrServerType == "ORACLE")
            {
                // Same Oracle rownum window as GetPlanDone, wrapped in the aliases t8 and t9.
                sql = "select * from (select rownum r,t8.* from (" + sql + ") t8 where rownum <= " + PageNum * PageSize + " order by ASSIGN_TIME desc ) t9 where r > " + (PageNum - 1) * PageSize + " order by ASSIGN_TIME desc";
            }
            else
            {
                total = 0;
                return null;
            }

            Dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(Dbc, ds, "GetPlanDoneByC");
                if (ds != null)
                    return ds.Tables[0];
            }
            finally
            {
                if (Dbc != null) Dbc.Dispose();
            }
            return null;
        }

        public DataTable GetPlanDoneDesc(string caseno)
        {
            // Returns every joined row for one case number, including all FLOWDOINGCASE columns;
            // the case is matched as quoted text.
            string sql = "select CASENO,PLANNAME,Plan_ID,PLAN_STARTTIME,PLAN_ENDTIME,USERID, PATROLMANNAME,ASSIGN_TIME,ASSIGNER,ISFEEDBACKED,t3.* from PATROL_PLANTBL t1,PATROL_PLANFLOW t2 ,FLOWDOINGCASE t3 where t2.CASENO = '" + caseno + "' and t1.ID = plan_id and t2.CASENO =t3.案件编号 ";

            using (DbCommand dbc = mDB.GetSqlStringCommand(sql))
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(dbc, ds, "GetPlanDoneDesc");
                if (ds != null)
                    return ds.Tables[0];
            }
            return null;
        }

        public int DelPlanUndone(string casenolist)
        {
            // casenolist goes into IN (...) as given, so each case number must already be quoted,
            // as in 'A','B'. FLOWDOINGCASE rows are removed first, then the plan-flow rows.
            string sql = "delete from FLOWDOINGCASE where 案件编号 in (" + casenolist + ")";
            string sql1 = "delete from PATROL_PLANFLOW where CASENO in (" + casenolist + ")";

            DbCommand Dbc = mDB.GetSqlStringCommand(sql);
            try
            {
                mDB.ExecuteNonQuery(Dbc);
            }
            finally
            {
                if (Dbc != null) Dbc.Dispose();
            }

            Dbc = mDB.GetSqlStringCommand(sql1);
            try
            {
                // Only the second delete's count is returned; the FLOWDOINGCASE count is
                // discarded.
                return mDB.ExecuteNonQuery(Dbc);
            }
            finally
            {
                if (Dbc != null) Dbc.Dispose();
            }
        }
        #endregion

        #region 反馈项 PATROL_FBSETTING
        /// <summary>
        /// 插入表单设置内容
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="datas"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public int InsertFeedbackInfo(string ptypeid, string[] datas, ref string msg)
        {
            string sql = "";
            msg = "";
            try
            {
                // All feedback items of the type are removed before the new set is inserted, so
                // the call replaces the whole set rather than merging.
                sql = "delete from Patrol_FBbaseinfo where PLANTYPEID = " + ptypeid;

                DbCommand Dbc = mDB.GetSqlStringCommand(sql);
                try
                {
                    mDB.ExecuteNonQuery(Dbc);
                }
                finally
                {
                    if (Dbc != null) Dbc.Dispose();
                }

                for (int i = 0; i < datas.Length; i++)
                {
                    // Each entry has its first and last characters removed, so
                    // "(v1,v2,v3,v4,v5,v6)" becomes "v1,v2,v3,v4,v5,v6". The remainder must be six
                    // SQL values for the columns after PLANTYPEID. An entry shorter than two
                    // characters makes Substring throw.
                    sql = "insert into Patrol_FBbaseinfo (PLANTYPEID,FB_GROUP,FB_TYPE,FB_DESC,EVENT_DESC,ISTRIGGER,TRIG_CONDITION) values("
                        + ptypeid + "," + datas[i].Substring(1, datas[i].Length - 2) + ")";
                    DbCommand dbc = mDB.GetSqlStringCommand(sql);
                    try
                    {
                        mDB.ExecuteNonQuery(dbc);
                    }
                    finally
                    {
                        if (dbc != null) dbc.Dispose();
                    }
                }
                // Returns the number of entries written. An exception at any point returns -1 with
                // its message in msg, leaving the delete and any earlier inserts in effect.
                return datas.Length;
            }
            catch (Exception e)
            {
                msg = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// 获取事件类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetFbEvent()
        {
            // Filters event types by a fixed EVENT_SOURCE text.
            string sql = "select EVENT_TYPEID, EVENT_TYPE from EVENTTYPE where EVENT_SOURCE = '巡检上报'";
            using (DbCommand dbc = mDB.GetSqlStringCommand(sql))
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(dbc, ds, "GetFbEvent");
                if (ds != null)
                    return ds.Tables[0];
            }
            return null;
        }
        /// <summary>
        /// 根据巡检类型ID查询巡检反馈项
        /// </summary>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public DataTable GetFBItemByTypeID(string TypeID)
        {
            // TypeID is unquoted, so it must be numeric. Returns null only when no table was
            // loaded; an unknown type gives an empty table.
            string sql = "select * from PATROL_FBBASEINFO where PLANTYPEID=" + TypeID;
            using (DbCommand cmd = mDB.GetSqlStringCommand(sql))
            {
                DataSet ds = new DataSet();
                mDB.LoadDataSet(cmd, ds, "FBItem");
                if (ds != null && ds.Tables.Count > 0)
                {
                    return ds.Tables[0];
                }
            }
            return null;
        }
        #endregion

        #region 查询符合条件的巡检人
        /// <summary>
        /// 获取用户机构编码
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="StatusCode"></param>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        public string GetUserDeptCode(string UserID, ref string StatusCode, ref string ErrMsg)
        {
            string UserDeptCode = "";
            if (string.IsNullOrWhiteSpace(UserID))
            {
                StatusCode = "3001";
                ErrMsg = "传入的用户ID不能为空";
                return "";
            }

            // The user's group code is read from groups with 类型 = 1, and only the first row is
            // used when the user belongs to several.
            string sql = "select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID = " + UserID;
            string err = "";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out err);
            if (dt != null && err == "")
            {
                if (dt.Rows.Count > 0)
                {
                    UserDeptCode = dt.Rows[0][0].ToString();
                    StatusCode = "0000";
                    ErrMsg = "";
                    return UserDeptCode;
                }
            }
            // Any failure, including a user without such a group, gives "1004" and an empty
            // string.
            StatusCode = "1004";
            ErrMsg = "获取用户机构编码失败";
            return "";

        }

        /// <summary>
        /// 读取当前用户下级机构
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="IsAll"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<string> GetDepartment(string UserID, bool IsAll, ref DataTable dt)
        {
            dt = null;
            List<string> Departments = new List<string>();
            // With IsAll set, every group of 类型 = 1 is returned, whatever UserID is.
            if (IsAll)
            {
                try
                {
                    string sql = "select 机构ID,名称 from FLOW_GROUPS where 类型=1";
                    DataSet ds = new DataSet();
                    using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                    {
                        mDB.LoadDataSet(Dbc, ds, "Depts");
                    }
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0, j = dt.Rows.Count; i < j; i++)
                            {
                                Departments.Add(dt.Rows[i]["机构ID"].ToString());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Otherwise, the codes of the user's own type-1 groups are collected. Every group
                // whose code starts with one of them is returned.
                string sql = "select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID=" + UserID;
                try
                {
                    string str = "";
                    DataTable dtcode = null;
                    using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                    {
                        DataSet ds = new DataSet();
                        mDB.LoadDataSet(Dbc, ds, "Depts");
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            dtcode = ds.Tables[0];
                        }
                        
                    }
                    
                    if (dtcode != null && dtcode.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtcode.Rows.Count; i++)
                        {
                            // Codes are joined with a trailing comma, so Split yields one extra
                            // empty item at the end.
                            str += dtcode.Rows[i][0].ToString() + ",";
                        }
                    }
                    string[] code = str.Split(',');
                    sql = "";
                    string where = "";
                    // The loop stops one short of the array length to skip that empty item. A user
                    // with no groups gives a single empty item, so the loop body never runs.
                    for (int i = 0, j = code.Length; i < j - 1; i++)
                    {
                        // A code equal to "1-1000" switches to the unfiltered list of type-1
                        // groups and stops building the prefix filter.
                        if (code[i] == "1-1000")
                        {
                            sql = "select 机构ID,名称 from FLOW_GROUPS where 类型=1";
                            break;
                        }
                        where += "编码 like '" + code[i] + "%' or ";
                    }
                    // Removes the final " or ". Codes "A1" and "B2" give "编码 like 'A1%' or 编码 like
                    // 'B2%'", which this branch applies without a 类型 filter.
                    if (where != "")
                    {
                        where = where.Substring(0, where.Length - 4);
                    }
                    // With no codes, where stays empty and the SQL ends in "where ". The resulting
                    // exception is swallowed, so the method returns an empty list with dt null.
                    if (sql == "")
                    {
                        sql = "select 机构ID,名称 from FLOW_GROUPS where " + where;
                    }

                    DataSet ds1 = new DataSet();
                    using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                    {
                        mDB.LoadDataSet(Dbc, ds1, "Depts");
                    }
                    
                    if (ds1 != null && ds1.Tables.Count > 0)
                    {
                        dt = ds1.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0, j = dt.Rows.Count; i < j; i++)
                            {
                                Departments.Add(dt.Rows[i]["机构ID"].ToString());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Errors in either branch are swallowed, so an empty list can mean either no groups or
            // a failed query.
            return Departments;
        }

        /// <summary>
        /// 读取当前用户下级机构
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="IsAll"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<string> GetDepartment(string UserID, bool IsAll, string saCode, out DataTable dt)
        {
            // Same as the other overload, except that the unfiltered list is chosen when any of
            // the user's codes is in the comma-separated saCode list instead of equal to "1-1000".
            dt = null;
            List<string> Departments = new List<string>();
            if (IsAll)
            {
                try
                {
                    string sql = "select 机构ID,名称 from FLOW_GROUPS where 类型=1";
                    DataSet ds = new DataSet();
                    using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                    {
                        mDB.LoadDataSet(Dbc, ds, "Depts");
                    }
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0, j = dt.Rows.Count; i < j; i++)
                            {
                                Departments.Add(dt.Rows[i]["机构ID"].ToString());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                string sql = "select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID=" + UserID;
                try
                {
                    string str = "";
                    DataTable dtcode = null;
                    using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                    {                     
                        DataSet ds = new DataSet();
                        mDB.LoadDataSet(Dbc, ds, "Depts");
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            dtcode = ds.Tables[0];
                        }
                    }
                    
                    if (dtcode != null && dtcode.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtcode.Rows.Count; i++)
                        {
                            str += dtcode.Rows[i][0].ToString() + ",";
                        }
                    }
                    string[] code = str.Split(',');
                    sql = "";
                    string where = "";
                    for (int i = 0, j = code.Length; i < j - 1; i++)
                    {
                        // Both sides are wrapped in commas, so only whole items match: with saCode
                        // "X,Y", code "Y" matches but code "X1" does not.
                        if (("," + saCode + ",").IndexOf("," + code[i] + ",") >= 0)
                        {
                            sql = "select 机构ID,名称 from FLOW_GROUPS where 类型=1";
                            break;
                        }
                        where += "编码 like '" + code[i] + "%' or ";
                    }
                    if (where != "")
                    {
                        where = where.Substring(0, where.Length - 4);
                    }
                    if (sql == "")
                    {
                        // As in the other overload, no user codes leave an empty filter; the query
                        // fails, the exception is swallowed, and dt stays null.
                        sql = "select 机构ID,名称 from FLOW_GROUPS where " + where;
                    }

                    DataSet ds1 = new DataSet();
                    using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                    {
                        mDB.LoadDataSet(Dbc, ds1, "Depts");
                    }
                    if (ds1 != null && ds1.Tables.Count > 0)
                    {
                        dt = ds1.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0, j = dt.Rows.Count; i < j; i++)
                            {
                                Departments.Add(dt.Rows[i]["机构ID"].ToString());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return Departments;
        }

        /// <summary>
        /// 读取当前机构下巡检员
        /// </summary>
        /// <param name="Departments"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<string> GetPatrolmenByDept(string Departments, ref DataTable dt)
        {
            // Empty Departments means users of every type-1 group. A null value passes the != ""
            // test and throws from Replace, which runs before the try block.
            dt = null;
            List<string> users = new List<string>();
            string sql = "select distinct t1.名称,t1.用户ID,t2.机构ID from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 ";
            if (Departments != "")
            {
                // A list "3,7" becomes ('3','7'), so group IDs are compared as quoted text.
                sql += " and t2.机构ID in ('" + Departments.Replace(",", "','") + "')";
            }
            try
            {
                DataSet ds = new DataSet();
                using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                {
                    mDB.LoadDataSet(Dbc, ds, "users");
                }
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0, j = dt.Rows.Count; i < j; i++)
                        {
                            // The select is distinct over name, user ID and group, so a user in
                            // two listed groups appears twice in the returned list.
                            users.Add(dt.Rows[i]["用户ID"].ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return users;
        }

        /// <summary>
        /// 读取当前机构下的除巡检员外的用户
        /// </summary>
        /// <param name="Departments"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<string> GetUserByDeptExcludePatrolman(string Departments, ref DataTable dt)
        {
            dt = null;
            List<string> users = new List<string>();
            // Users listed in PATROLMAN with EXIST = 1 are excluded. Otherwise, the group filter
            // and return shape match GetPatrolmenByDept.
            string sql = "select distinct t1.名称,t1.用户ID,t2.机构ID from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1  and t1.用户ID not in ( select USERID from PATROLMAN where EXIST = 1)";
            if (Departments != "")
            {
                sql += " and t2.机构ID in ('" + Departments.Replace(",", "','") + "')";
            }
            try
            {
                DataSet ds = new DataSet();
                using (DbCommand Dbc = mDB.GetSqlStringCommand(sql))
                {
                    mDB.LoadDataSet(Dbc, ds, "users");
                }
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0, j = dt.Rows.Count; i < j; i++)
                        {
                            users.Add(dt.Rows[i]["用户ID"].ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return users;
        }
        #endregion

        #region  辅助方法
        /// <summary>
        /// 从Excel中读取数据并返回DataSet
        /// </summary>
        /// <param name="fileName">文件名称，含路径</param>
        /// <returns></returns>
        public DataSet ExcelToDataSet(string fileName)
        {
            DataSet result;
            // Uses the Jet 4.0 OLE DB provider with Excel 8.0 properties, so the file must be an
            // .xls workbook readable by that provider on the running machine.
            string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=Excel 8.0;data source=" + fileName;
            OleDbConnection conn = new OleDbConnection(strConn);

            // Only the sheet named Sheet1 is read. Jet treats its first row as column headers by
            // default, which is why ImportPatrolPlan reads cells by index.
            string strExcel = " SELECT * FROM [Sheet1$]";
            conn.Open();
            OleDbDataAdapter adapter = new OleDbDataAdapter(strExcel, conn);
            result = new DataSet();
            // Fill puts the rows in a single table, which ImportPatrolPlan reads as Tables[0].
            adapter.Fill(result);//填充DataSet
            conn.Close();
            return result;
        }
        #endregion
    




    }
}
