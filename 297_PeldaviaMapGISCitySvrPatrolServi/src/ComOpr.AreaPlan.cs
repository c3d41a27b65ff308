/*
 * Implements the ComOpr data-access operations against SQL Server: reading, inserting, updating
 * and deleting area patrol plan rows in one table, building per-patrolman statistics, listing,
 * deleting and handling patrol abnormalities, recording reported events and their media, position
 * and phone-state reports, short messages, and patrol plan types. Each method runs its own
 * commands through SqlHelper or through a SqlConnection it creates, so the class keeps no state
 * between calls and needs no call order. Every public method catches all exceptions and signals
 * failure by its return value: null for lists, -1 or 0 for counts, and false for booleans.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;
using System.Data.SqlClient;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    /// <summary>
    /// 杂项操作
    /// </summary>
    public partial class ComOpr : IComOpr
    {
        #region 区域巡检计划管理

        /// <summary>
        /// 查询区域巡检计划
        /// </summary>
        /// <returns>区域巡检计划集合</returns>
        public List<PatrolArea> GetAreaPlanList()
        {
            // The list is returned empty, not null, when the query yields no rows; null is kept
            // for the failure path below.
            List<PatrolArea> areas = new List<PatrolArea>();

            try
            {
                string strOprCmd = @"SELECT ID,区域名称,区域边界,原始区域,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,是否已获取,获取时间,是否已到位,到位时间,计划录入人,计划录入时间 FROM 区域巡检";

                // Passes null as the parameter array because the select has no placeholders; the
                // guard below treats a missing DataSet, a missing table and an empty table alike.
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strOprCmd, null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        PatrolArea area = new PatrolArea();
                        // Each column is mapped with a DBNull check: numbers default to 0, strings
                        // to "", booleans to false and dates to a null DateTime?, so callers never
                        // receive DBNull.
                        area.ID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        area.AreaName = row["区域名称"] is DBNull ? "" : Convert.ToString(row["区域名称"]);
                        area.OriginalArea = row["原始区域"] is DBNull ? "" : Convert.ToString(row["原始区域"]);
                        area.AreaBoundary = row["区域边界"] is DBNull ? "" : Convert.ToString(row["区域边界"]);
                        area.PatrolManID = row["巡检员编号"] is DBNull ? 0 : Convert.ToInt32(row["巡检员编号"]);
                        area.PatrolManName = row["巡检员名称"] is DBNull ? "" : Convert.ToString(row["巡检员名称"]);
                        area.PatrolDept = row["巡检单位"] is DBNull ? "" : Convert.ToString(row["巡检单位"]);
                        area.NPlanID = row["计划编号"] is DBNull ? 0 : Convert.ToInt32(row["计划编号"]);
                        // The cast to Nullable<DateTime> gives both branches of the conditional a
                        // common type; null and DateTime could not otherwise share one expression.
                        area.PlanStartTime = row["计划开始时间"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["计划开始时间"]);
                        area.PlanEndTime = row["计划结束时间"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["计划结束时间"]);
                        area.Remark = row["备注"] is DBNull ? "" : Convert.ToString(row["备注"]);
                        area.BIsAssigned = row["是否已分配"] is DBNull ? false : Convert.ToBoolean(row["是否已分配"]);
                        area.DtmAssignTime = row["分配时间"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["分配时间"]);
                        area.StrAssignMan = row["分配人"] is DBNull ? "" : Convert.ToString(row["分配人"]);
                        area.StrAssignType = row["分配类型"] is DBNull ? "" : Convert.ToString(row["分配类型"]);
                        area.BIsGeted = row["是否已获取"] is DBNull ? false : Convert.ToBoolean(row["是否已获取"]);
                        area.DtmGetTime = row["获取时间"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["获取时间"]);
                        area.BIsArrived = row["是否已到位"] is DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        area.DtmArriveTime = row["到位时间"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["到位时间"]);
                        area.StrAddMan = row["计划录入人"] is DBNull ? "" : Convert.ToString(row["计划录入人"]);
                        area.DtmAddTime = row["计划录入时间"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["计划录入时间"]);

                        areas.Add(area);
                    }
                }
                return areas;

            }
            catch
            {
                // Any exception, including a conversion failure on a single row, discards every
                // row already mapped and yields null.
                return null;
            }
        }

        /// <summary>
        /// 下达区域巡检计划
        /// </summary>
        /// <param name="areas">区域巡检计划集合</param>
        /// <returns></returns>
        public int AssignAreaPlan(List<PatrolArea> areas)
        {
            // Sums the affected-row counts of all inserts; three areas that each insert one row
            // return 3.
            int nResult = 0;

            try
            {
                #region 拼装SQL语句

                // ID is supplied from the object rather than generated. The insert and
                // GetAreaPlanList cover different column sets: the rectangle, grid and processing
                // columns are written here but not read there, while dept, plan number and assign
                // type are read there but not written here.
                string oprstr = @"INSERT INTO 区域巡检(ID,巡检员名称,原始区域,区域名称,区域边界,外接矩形,区域格网,巡检员编号,是否已到位,备注,分配人,分配时间,是否已分配,获取时间,是否已获取,计划录入人,计划录入时间,计划开始时间,计划结束时间,是否已处理,处理时间)VALUES(@ID,@PatrolManName,@OriginalArea,@AreaName,@AreaBoundary,@CircumRectangle,@AreaGrid,@PatrolManID,@BIsArrived,@Remark,@StrAssignMan,@DtmAssignTime,@BIsAssigned,@DtmGetTime,@BIsGeted,@StrAddMan,@DtmAddTime,@PlanStartTime,@PlanEndTime,@BIsProcess,@DtmProcessTime)";
                #endregion

                // Each area is its own ExecuteNonQuery call; if one throws, the catch returns -1
                // and the running count is dropped. A null list also ends in -1.
                foreach (PatrolArea area in areas)
                {
                    // The grid is bound with an explicit Image type so that a null byte array
                    // becomes DBNull and any other value is sent as binary, rather than letting
                    // CreateParameter infer the type.
                    SqlParameter pGrid = new SqlParameter("@AreaGrid", SqlDbType.Image);
                    pGrid.Value = (object)area.AreaGrid ?? DBNull.Value;

                    // String fields are prefixed with "" so null becomes an empty string instead
                    // of DBNull. Nullable dates go through CreateParameter, which maps null to
                    // DBNull, and booleans are sent as 1 or 0.
                    SqlParameter[] ps = new SqlParameter[]
                    {
                        CreateParameter("@ID", area.ID),
                        CreateParameter("@PatrolManName", "" + area.PatrolManName),
                        CreateParameter("@OriginalArea", "" + area.OriginalArea),
                        CreateParameter("@AreaName", "" + area.AreaName),
                        CreateParameter("@AreaBoundary", "" + area.AreaBoundary),
                        CreateParameter("@CircumRectangle", "" + area.CircumRectangle),
                        pGrid,
                        CreateParameter("@PatrolManID", area.PatrolManID),
                        CreateParameter("@BIsArrived", area.BIsArrived ? 1 : 0),
                        CreateParameter("@Remark", "" + area.Remark),
                        CreateParameter("@StrAssignMan", "" + area.StrAssignMan),
                        CreateParameter("@DtmAssignTime", area.DtmAssignTime),
                        CreateParameter("@BIsAssigned", area.BIsAssigned ? 1 : 0),
                        CreateParameter("@DtmGetTime", area.DtmGetTime),
                        CreateParameter("@BIsGeted", area.BIsGeted == true ? 1 : 0),
                        CreateParameter("@StrAddMan", "" + area.StrAddMan),
                        CreateParameter("@DtmAddTime", area.DtmAddTime),
                        CreateParameter("@PlanStartTime", area.PlanStartTime),
                        CreateParameter("@PlanEndTime", area.PlanEndTime),
                        CreateParameter("@BIsProcess", area.BIsProcess ? 1 : 0),
                        CreateParameter("@DtmProcessTime", area.DtmProcessTime)
                    };

                    nResult += SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr, ps);
                }

                return nResult;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Substitutes DBNull for null because ADO.NET treats a parameter whose Value is null as
        /// not supplied at all.
        /// </summary>
        private static SqlParameter CreateParameter(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// 修改区域巡检计划
        /// </summary>
        /// <param name="area">区域巡检计划</param>
        /// <returns></returns>
        public int UpdateAreaPlan(PatrolArea area)
        {
            int nResult = 0;

            try
            {
                // Only the name, original area, rectangle, grid and boundary columns change. The
                // row is chosen by appending area.ID to the command text, so ID 7 gives a clause
                // ending in WHERE ID=7.
                string strOprCmd = @"UPDATE 区域巡检 SET 区域名称=@AreaName,原始区域=@OriginalArea,外接矩形=@CircumRectangle,区域格网=@AreaGrid,区域边界=@AreaBoundary WHERE ID=" + area.ID;
                
                SqlParameter p = new SqlParameter("@AreaGrid", SqlDbType.Image);
                // A null grid is mapped to DBNull, as the insert does.
                p.Value = (object)area.AreaGrid ?? DBNull.Value;

                SqlParameter[] ps = new SqlParameter[]
                {
                    new SqlParameter("@AreaName", "" + area.AreaName),
                    new SqlParameter("@OriginalArea", "" + area.OriginalArea),
                    new SqlParameter("@CircumRectangle", "" + area.CircumRectangle),
                    new SqlParameter("@AreaBoundary", "" + area.AreaBoundary),
                    p
                };

                // Returns the affected-row count, which is 0 when no row has that ID.
                nResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strOprCmd, ps);

                return nResult;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 删除区域巡检计划
        /// </summary>
        /// <param name="areaIDs">区域巡检计划ID集合</param>
        /// <returns></returns>
        public int DeleteAreaPlan(List<int> areaIDs)
        {
            int nResult = 0;
            try
            {
                // Issues one delete per ID and sums the affected rows. An empty list returns 0,
                // and a null list throws into the catch and returns -1. Repeated IDs count once:
                // [5,5] returns 1 when row 5 exists, because the second delete affects nothing.
                areaIDs.ForEach(id => { nResult += SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, "DELETE FROM 区域巡检 WHERE ID=" + id+""); });

                return nResult;
            }
            catch
            {
                return -1;
            }
        }
        #endregion

        #region 统计
        /// <summary>
        /// 获取巡检员统计
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <returns></returns>
        public List<PatrolManStatistics> GetPatrolManStatistics(DateTime start, DateTime end)
        {
            try
            {
                // Only patrolmen with EXIST=1 are reported. If none match, the method falls
                // through to the final return null, the same value a failure gives.
                DataSet ds = SqlHelper.ExecuteDataSet("SELECT PATROLMANID,PATROLMANNAME FROM PATROLMEN WHERE EXIST=1");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataSet ResultSet = new DataSet();
                    // DefaultView.ToTable builds a new table, since a DataTable that already
                    // belongs to ds cannot be added to a second DataSet; the result columns are
                    // then added to the copy.
                    ResultSet.Tables.Add(ds.Tables[0].DefaultView.ToTable());
                    
                    // Columns added by name alone are string-typed, which matches the formatted
                    // text written into them below.
                    ResultSet.Tables[0].Columns.Add("NORMALPOINTCOUNT");
                    ResultSet.Tables[0].Columns.Add("UNNORMALPOINTCOUNT");
                    ResultSet.Tables[0].Columns.Add("REPORTEVENTCOUNT");
                    ResultSet.Tables[0].Columns.Add("ERRORCOUNT");
                    ResultSet.Tables[0].Columns.Add("TRACEDISTANCE");
                    ResultSet.Tables[0].Columns.Add("EQUIPMENTCOUNT");
                    ResultSet.Tables[0].Columns.Add("PATROLMANWORKTIME");

                    // One PatrolStat is built for the period, with the bounds passed as
                    // DateTime.ToString text in the current culture. It is reused for every
                    // patrolman by assigning Userid before its properties are read.
                    PatrolStat ps = new PatrolStat(start.ToString(), end.ToString());
                    for (int i = 0; i < ResultSet.Tables[0].Rows.Count; i++)
                    {
                       
                        // Column 0 is PATROLMANID from the select above.
                        ps.Userid = ResultSet.Tables[0].Rows[i][0].ToString();
                        //巡检点统计，常规点，异常点统计按sql结果拼接
                        //常规点统计 ：
                        if (ps.NormalPointStat!= null&&ps.NormalPointStat.Rows.Count > 0)
                        {
                            // Adds the three counts over all rows and writes them as
                            // arrived/total/route. For rows with 2,5,1 and 3,4,0 the result is
                            // "5/9/1"; a DBNull cell counts as 0.
                            int arrivedCount = 0;
                            int totalCount = 0;
                            int roadCount = 0;
                            foreach (DataRow dr in ps.NormalPointStat.Rows)
                            {
                                arrivedCount += Convert.ToInt32(dr["到位数"] is DBNull ? "0" : dr["到位数"].ToString());
                                totalCount += Convert.ToInt32(dr["总到位点数"] is DBNull ? "0" : dr["总到位点数"].ToString());
                                roadCount += Convert.ToInt32(dr["路径数"] is DBNull ? "0" : dr["路径数"].ToString());
                            }
                            ResultSet.Tables[0].Rows[i]["NORMALPOINTCOUNT"] = arrivedCount + "/" + totalCount + "/" + roadCount;
                        }
                        else
                        {
                            // A null or empty table is shown as "0/0/0", the same form as real
                            // counts.
                            ResultSet.Tables[0].Rows[i]["NORMALPOINTCOUNT"] = "0/0/0";
                        }

                        // Applies the same aggregation and format to the abnormal-point table.
                        if (ps.UnNormalPointStat!= null&&ps.UnNormalPointStat.Rows.Count > 0)
                        {
                            int arrivedCount = 0;
                            int totalCount = 0;
                            int roadCount = 0;
                            foreach (DataRow dr in ps.UnNormalPointStat.Rows)
                            {
                                arrivedCount += Convert.ToInt32(dr["到位数"] is DBNull ? "0" : dr["到位数"].ToString());
                                totalCount += Convert.ToInt32(dr["总到位点数"] is DBNull ? "0" : dr["总到位点数"].ToString());
                                roadCount += Convert.ToInt32(dr["路径数"] is DBNull ? "0" : dr["路径数"].ToString());
                            }
                            ResultSet.Tables[0].Rows[i]["UNNORMALPOINTCOUNT"] = arrivedCount + "/" + totalCount + "/" + roadCount;
                        }
                        else
                        {
                            ResultSet.Tables[0].Rows[i]["UNNORMALPOINTCOUNT"] = "0/0/0";
                        }

                        //上报事件统计
                        string reportEvent = ps.ReportEvent;
                        ResultSet.Tables[0].Rows[i]["REPORTEVENTCOUNT"] = reportEvent;
                        

                        //异常统计显示
                        string errorCount = ps.ErrDetail;
                        ResultSet.Tables[0].Rows[i]["ERRORCOUNT"] = errorCount;

                        //巡检距离显示
                        string tracedistance = ps.TraceDistance;
                        ResultSet.Tables[0].Rows[i]["TRACEDISTANCE"] = tracedistance;

                       
                        // Writes the number of rows in the equipment record table, or "0" when the
                        // table is null.
                        string equipCount = ps.EquipmentPatrolRecordStat == null ? "0" : ps.EquipmentPatrolRecordStat.Rows.Count.ToString();
                        ResultSet.Tables[0].Rows[i]["EQUIPMENTCOUNT"] = equipCount;

                        //巡检员工作时间
                        ResultSet.Tables[0].Rows[i]["PATROLMANWORKTIME"] = ps.GetPatrolMenWorkTime;
                    }

                    // Copies each result row into a PatrolManStatistics, converting every cell
                    // with ToString.
                    List<PatrolManStatistics> pStatics = new List<PatrolManStatistics>();
                    foreach (DataRow dr in ResultSet.Tables[0].Rows)
                    {
                        PatrolManStatistics p = new PatrolManStatistics();
                        p.PATROLMANID = dr["PATROLMANID"].ToString();
                        p.PATROLMANNAME = dr["PATROLMANNAME"].ToString();
                        p.NORMALPOINTCOUNT = dr["NORMALPOINTCOUNT"].ToString();
                        p.UNNORMALPOINTCOUNT = dr["UNNORMALPOINTCOUNT"].ToString();
                        p.REPORTEVENTCOUNT = dr["REPORTEVENTCOUNT"].ToString();
                        p.ERRORCOUNT = dr["ERRORCOUNT"].ToString();
                        p.TRACEDISTANCE = dr["TRACEDISTANCE"].ToString();
                        p.EQUIPMENTCOUNT = dr["EQUIPMENTCOUNT"].ToString();
                        p.PATROLMANWORKTIME = dr["PATROLMANWORKTIME"].ToString();
                        pStatics.Add(p);
                    }
                    return pStatics;
                }
            }
            catch { }
            // Reached when no active patrolmen exist or any step throws.
            return null;
        }

        #endregion

        #region 巡检异常

        /// <summary>
        /// 查询巡检异常
        /// </summary>
        /// <param name="abType">异常类型：0-存档，1-待办，2-不处理</param>
        /// <param name="endTime">查询结束时间</param>
        /// <returns></returns>
        public List<PatrolAbnormity> GetAbnormities(string abType, DateTime endTime)
        {
            List<PatrolAbnormity> abnormities = new List<PatrolAbnormity>();
            try
            {
                // The stored procedure is called without parameters; filtering by end time and by
                // type happens in memory below.
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetPatrolAbnormities");

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        PatrolAbnormity abnormity = new PatrolAbnormity();
                        abnormity.ID = row["patrolerrid"] is DBNull ? 0 : Convert.ToInt32(row["patrolerrid"]);
                        abnormity.PatrolManName = row["patrolmanname"] is DBNull ? "" : Convert.ToString(row["patrolmanname"]);
                        abnormity.PatrolDept = row["department"] is DBNull ? "" : Convert.ToString(row["department"]);
                        abnormity.ErrStartTime = row["errtimestart"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["errtimestart"]);
                        abnormity.ErrEndTime = row["errtimeend"] is DBNull ? (Nullable<DateTime>)null : Convert.ToDateTime(row["errtimeend"]);
                        // Rows with no end time, or with an end time after endTime, are skipped
                        // before the remaining fields are read.
                        if (abnormity.ErrEndTime == null || abnormity.ErrEndTime > endTime) continue;

                        abnormity.ErrDetail = row["checkerr_detail"] is DBNull ? "" : Convert.ToString(row["checkerr_detail"]);
                        abnormity.ErrReason = row["reason"] is DBNull ? "" : Convert.ToString(row["reason"]);
                        abnormity.IsExist = row["isexist"] is DBNull ? false : Convert.ToBoolean(row["isexist"]);
                        //存档
                        if (abType == "0" && (row["isexist"] is DBNull ? 0 : Convert.ToInt16(row["isexist"])) == Convert.ToInt16(0))
                        {
                            abnormities.Add(abnormity);
                        }
                        //待办
                        if (abType == "1" && (row["isexist"] is DBNull ? 0 : Convert.ToInt16(row["isexist"])) == Convert.ToInt16(1))
                        {
                            abnormities.Add(abnormity);
                        }
                        //不处理
                        if (abType == "2")
                        {
                            abnormities.Add(abnormity);
                        }
                    }
                }

                return abnormities;
            }
            catch
            {
                // One bad row, such as an unconvertible date, makes the whole call return null.
                return null;
            }

        }

        /// <summary>
        /// 删除异常
        /// </summary>
        /// <param name="abID">异常ID</param>
        /// <returns></returns>
        public int DeleteAbnormity(int abID)
        {
            int nResult = 0;
            try
            {
                SqlParameter p = new SqlParameter("@patrolerrid", SqlDbType.Int);
                p.Value = abID;

                // Returns the count reported by ExecuteNonQuery for the procedure, or -1 on
                // exception.
                nResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_DeleteAbnormity", p);

                return nResult;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 处理异常
        /// </summary>
        /// <param name="abnormity">异常</param>
        /// <returns></returns>
        public int ManageAbnormity(PatrolAbnormity abnormity)
        {
            int nResult = 0;
            try
            {
                SqlParameter[] ps = new SqlParameter[]
                {
                    new SqlParameter("@patrolerrid",SqlDbType.Int),
                    new SqlParameter("@reason",SqlDbType.VarChar,100)
                };
                // Binds the abnormality ID and reason as typed procedure parameters; the result is
                // the reported count, or -1 on exception.
                ps[0].Value = abnormity.ID;
                ps[1].Value = abnormity.ErrReason;

                nResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_ManageAbnormity", ps);

                return nResult;
            }
            catch
            {
                return -1;
            }
        }

        #endregion

        #region 事件提报
        /// <summary>
        /// 添加巡检案卷
        /// </summary>
        public bool addEvent(string CASENO, string username, string roadname, string content, int userID, string position, string pipeID0, string tableName)
        {
            try
            {
                // Builds the command directly on a connection it opens, giving every parameter an
                // explicit type and size; the using block closes the connection even on an
                // exception.
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    conn.Open();
                    SqlCommand comm = new SqlCommand("PATROL_ADDEVENT", conn);
                    comm.CommandType = CommandType.StoredProcedure;
                    SqlParameter param0 = new SqlParameter("@CASENO", SqlDbType.VarChar, 50);
                    param0.Value = CASENO;
                    comm.Parameters.Add(param0);
                    SqlParameter param1 = new SqlParameter("@USERNAME", SqlDbType.VarChar, 20);
                    param1.Value = username;
                    comm.Parameters.Add(param1);
                    SqlParameter param2 = new SqlParameter("@ROADNAME", SqlDbType.VarChar, 50);
                    // Road name, content, pipe ID and table name map null to DBNull; case number,
                    // user name and position are bound exactly as passed in.
                    if (roadname != null)
                        param2.Value = roadname;
                    else
                        param2.Value = DBNull.Value;
                    comm.Parameters.Add(param2);
                    SqlParameter param3 = new SqlParameter("@CONTENT", SqlDbType.VarChar, 250);
                    if (content != null)
                        param3.Value = content;
                    else
                        param3.Value = DBNull.Value;
                    comm.Parameters.Add(param3);
                    SqlParameter param4 = new SqlParameter("@USERID", SqlDbType.Int);
                    param4.Value = userID;
                    comm.Parameters.Add(param4);
                    SqlParameter param5 = new SqlParameter("@POSITION", SqlDbType.VarChar, 50);
                    param5.Value = position;
                    comm.Parameters.Add(param5);
                    SqlParameter param7 = new SqlParameter("@PIPEID0", SqlDbType.VarChar, 50);
                    if (pipeID0 != null)
                        param7.Value = pipeID0;
                    else
                        param7.Value = DBNull.Value;
                    comm.Parameters.Add(param7);
                    SqlParameter param8 = new SqlParameter("@TABLENAME", SqlDbType.VarChar, 50);
                    if (tableName != null)
                        param8.Value = tableName;
                    else
                        param8.Value = DBNull.Value;
                    comm.Parameters.Add(param8);
                    int result = 0;
                    result = comm.ExecuteNonQuery();
                    conn.Close();
                    // True only when the procedure reports at least one affected row; zero rows or
                    // any exception give false.
                    if (result > 0) return true;
                    else return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新巡检案卷媒体
        /// </summary>
        public bool updateEventMedia(string caseNo, byte[] FirstPics)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    conn.Open();
                    SqlCommand comm = new SqlCommand("PATROL_UPDATEEVENTMEDIA", conn);
                    comm.CommandType = CommandType.StoredProcedure;
                    SqlParameter param0 = new SqlParameter("@CASENO", SqlDbType.VarChar, 50);
                    param0.Value = caseNo;
                    comm.Parameters.Add(param0);
                    // The picture bytes are bound as Image and are attached to the case identified
                    // by caseNo.
                    SqlParameter param1 = new SqlParameter("@FIRSTPICS", SqlDbType.Image);
                    param1.Value = FirstPics;
                    comm.Parameters.Add(param1);
                    int result = 0;
                    result = comm.ExecuteNonQuery();
                    conn.Close();
                    // As with addEvent, success means at least one affected row, and any exception
                    // gives false.
                    if (result > 0) return true;
                    else return false;
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 短信、短消息服务

        /// <summary>
        /// 巡检员上报坐标
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public int ReportPosition(int userID, string position)
        {
            int returnValue = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter[] parms =  new SqlParameter[] {
                        new SqlParameter("@USERID", System.Data.SqlDbType.Int),
                        new SqlParameter("@POSITION", System.Data.SqlDbType.VarChar, 50) };
                    parms[0].Value = userID;
                    parms[1].Value = position;
                    // The ExecuteNonQuery count is converted to int and returned; any exception
                    // gives -1.
                    object ret = SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "PT_P_REPORTPOSITION", parms);
                    returnValue = Convert.ToInt32(ret);

                    return returnValue;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 终端两分钟定时上传
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int UpdatePhoneState(int userID)
        {
            int returnValue = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter parm = new SqlParameter("@USERID", System.Data.SqlDbType.Int);
                    parm.Value = userID;
                    // Uses the same pattern as ReportPosition with only the user ID: the reported
                    // count, or -1 on exception.
                    object ret = SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "PT_P_UPDATEPHONESTATE", parm);
                    returnValue = Convert.ToInt32(ret);

                    return returnValue;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 查询短消息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<MessageMod> GetShortMsg(int userID)
        {
            List<MessageMod> msgs = new List<MessageMod>();
            try
            {
                SqlParameter parm = new SqlParameter("@USERID", System.Data.SqlDbType.Int);
                parm.Value = userID;
                using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETSHORTMSG", parm))
                {
                    while (dr.Read())
                    {
                        // Reads six columns by ordinal as int, DateTime, DateTime, int, string and
                        // int. A NULL in any of them makes the typed getter throw, so the whole
                        // list comes back as null.
                        MessageMod message = new MessageMod(dr.GetInt32(0), dr.GetDateTime(1), dr.GetDateTime(2), dr.GetInt32(3), dr.GetString(4), dr.GetInt32(5));
                        msgs.Add(message);
                    }
                }
                return msgs;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region 巡检计划类型

        /// <summary>
        /// 添加巡检计划类别
        /// </summary>
        /// <param name="patrolPlanTypeMod">巡检计划类别</param>
        /// <returns></returns>
        public int AddPatrolPlanType(PatrolPlanTypeMod patrolPlanTypeMod)
        {
            var returnValue = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter[] parms = new SqlParameter[] {
                        new SqlParameter("@PPT_Name", System.Data.SqlDbType.VarChar, 50),
                        new SqlParameter("@PPT_HasFdBkField",System.Data.SqlDbType.Int)  };
                    parms[0].Value = patrolPlanTypeMod.PatrolPlanTypeName;
                    parms[1].Value = patrolPlanTypeMod.HasFdBkField;
                    // ExecuteScalar yields the first column of the first returned row.
                    // Convert.ToInt32 turns a null result into 0 and throws on DBNull.
                    object ret = SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_ADDPTPLTYPE", parms);
                    returnValue = Convert.ToInt32(ret);
                    return returnValue;
                }

            }
            catch
            {
                // A failure also returns 0, the same value a null scalar produces.
                return returnValue;
            }
        }

        /// <summary>
        /// 获取巡检计划类别
        /// </summary>
        /// <returns></returns>
        public List<PatrolPlanTypeMod> GetPatrolPlanType()
        {
            List<PatrolPlanTypeMod> pts = new List<PatrolPlanTypeMod>();
            try
            {
                using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETPTPLTYPE"))
                {
                    while (dr.Read())
                    {
                        // Reads three columns by ordinal as int, string and int; a NULL in any of
                        // them throws and the method returns null.
                        PatrolPlanTypeMod pt = new PatrolPlanTypeMod(dr.GetInt32(0), dr.GetString(1), dr.GetInt32(2));
                        pts.Add(pt);
                    }
                }
                return pts;
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
