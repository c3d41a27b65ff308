/*
 * Reads and writes patrol records in SQL Server: plan classes, plans and plan feedback go through
 * stored procedures, while patrol points, line points and fire plugs are inserted, updated and
 * deleted with text commands. Every method opens its own connection through SqlHelper with
 * ConnectionStringLocalTransaction, so calls share no state and may run in any order. Exceptions
 * raised inside the try blocks are caught: write methods return their count or id, which stays 0
 * when the call throws, and list methods return null instead of a partial list. Readers map result
 * columns by ordinal position, so each procedure's column order must match the reads here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    public partial class ComOpr : IComOpr
    {
        /// <summary>
        /// Adds a plan class under a plan type through PT_P_ADDPTPLCLASS and returns the
        /// procedure's scalar result converted to int. Any exception, including a failed
        /// conversion, leaves id at 0 and returns it, so 0 is the failure value.
        /// </summary>
        public int AddPatrolPlanClass(int PatrolPlanTypeID, string PatrolPlanClassName, string FatherIDs, int Extendable)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    // Values are assigned below by array index, not by name, so this declaration
                    // order and the index assignments must change together.
                    SqlParameter[] prams = { 
                                    new SqlParameter("@PPC_PPT_ID",SqlDbType.Int),
                                    new SqlParameter("@PPC_Name",SqlDbType.VarChar,50),       
                                    new SqlParameter("@PPC_FatherIds",SqlDbType.VarChar,100),
                                    new SqlParameter("@PPC_Extendable",SqlDbType.Int)
                                };

                    prams[0].Value = PatrolPlanTypeID;
                    prams[1].Value = PatrolPlanClassName;
                    prams[2].Value = FatherIDs;
                    prams[3].Value = Extendable;

                    // The connection is created here and passed to SqlHelper; the using block
                    // disposes it whether the call returns or throws.
                    id = Convert.ToInt32(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_ADDPTPLCLASS", prams));                    
                    return id;
                }
            }
            catch
            {
                return id;
            }
        }

        /// <summary>
        /// Lists every plan class returned by PT_P_GETPTPLTYPE, building each model from nine
        /// columns read by ordinal. None of the reads check for DBNull, so a null in any column, or
        /// a column whose type differs from its getter, throws and the method returns null rather
        /// than the rows read so far.
        /// </summary>
        public List<PatrolPlanClassMod> GetPatrolPlanClass()
        {
            List<PatrolPlanClassMod> list = new List<PatrolPlanClassMod>();
            try
            {
                using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETPTPLTYPE", null))
                {
                    while (reader.Read())
                    {
                        // Ordinals 0, 1 and 4 are read as int, 5 as a date and 2, 3, 6, 7 and 8 as
                        // strings; the constructor arguments follow that ordinal order.
                        PatrolPlanClassMod mod = new PatrolPlanClassMod(reader.GetInt32(0),reader.GetInt32(1),reader.GetString(2),reader.GetString(3),reader.GetInt32(4),reader.GetDateTime(5),reader.GetString(6),reader.GetString(7),reader.GetString(8));

                        list.Add(mod);
                    }
                }
                return list;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a patrol plan for one patrol man and plan class through PT_P_SETPTPL, sending
        /// the start and end times as DateTime, and returns the procedure's scalar as int, or 0 on
        /// any failure.
        /// </summary>
        public int SetPatrolPlan(string PlanTableName, int PlanClassID, int PatrolManID, string PlanCreator, DateTime PlanStartTime, DateTime PlanEndTime)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter[] prams = { 
                                    new SqlParameter("@TAB",SqlDbType.VarChar,50),
                                    new SqlParameter("@PPC_ID",SqlDbType.Int),
                                    new SqlParameter("@PPl_PTMen_ID",SqlDbType.Int),   
                                    new SqlParameter("@PPl_Creator",SqlDbType.VarChar,50),
                                    new SqlParameter("@PPl_StartTime",SqlDbType.DateTime),
                                    new SqlParameter("@PPl_EndTime",SqlDbType.DateTime)
                                };

                    prams[0].Value = PlanTableName;
                    prams[1].Value = PlanClassID;
                    prams[2].Value = PatrolManID;
                    prams[3].Value = PlanCreator;
                    prams[4].Value = PlanStartTime;
                    prams[5].Value = PlanEndTime;

                    // Convert.ToInt32 turns a null scalar into 0, so a procedure that returns no
                    // value looks the same as a failure.
                    id = Convert.ToInt32(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_SETPTPL", prams));
                    return id;
                }
            }
            catch
            {
                return id;
            }
        }

        /// <summary>
        /// Adds a feedback item for a plan class through PT_P_SETPTPLFDBK and returns the
        /// procedure's scalar as int, or 0 when anything throws. The value type is declared as
        /// VarChar(20) and the name, father ids and default value as VarChar(50).
        /// </summary>
        public int SetPatrolFeedBack(string PlanTableName, int PlanClassID,string PatrolFeedBackName, string FatherIDs, int Extendable, string ValueType,string DefaultValue)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter[] prams = { 
                                    new SqlParameter("@TAB",SqlDbType.VarChar,50),
                                    new SqlParameter("@PPC_ID",SqlDbType.Int),
                                    new SqlParameter("@PFF_Name",SqlDbType.VarChar,50),   
                                    new SqlParameter("@PPl_Creator",SqlDbType.VarChar,50),
                                    new SqlParameter("@PFF_FatherIds",SqlDbType.VarChar,50),
                                    new SqlParameter("@PFF_Extendable",SqlDbType.Int),
                                    new SqlParameter("@PFF_ValueType",SqlDbType.VarChar,20),
                                    new SqlParameter("@PFF_DefaultValue",SqlDbType.VarChar,50)
                                };

                    // Index 3 is the creator slot, so FatherIDs goes to index 4 and every later
                    // argument sits one position past its place in the method signature.
                    prams[0].Value = PlanTableName;
                    prams[1].Value = PlanClassID;
                    prams[2].Value = PatrolFeedBackName;
                    // The method takes no creator argument, so @PPl_Creator is always sent as SQL
                    // NULL.
                    prams[3].Value = DBNull.Value;
                    prams[4].Value = FatherIDs;
                    prams[5].Value = Extendable;
                    prams[6].Value = ValueType;
                    prams[7].Value = DefaultValue;

                    id = Convert.ToInt32(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_SETPTPLFDBK", prams));
                    return id;
                }
            }
            catch
            {
                return id;
            }
        }


        public List<PatrolPlanMod> GetPatrolPlan(string PPCName)
        {
            List<PatrolPlanMod> list = new List<PatrolPlanMod>();
            try
            {
                SqlParameter[] prams = { 
                                    new SqlParameter("@TAB",SqlDbType.VarChar,50)
                                };
                prams[0].Value = PPCName;
                using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETPTPL", prams))
                {
                    while (reader.Read())
                    {
                        PatrolPlanMod mod = new PatrolPlanMod(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetString(3), reader.GetInt32(4), reader.GetInt32(5), reader.GetDateTime(6), reader.GetDateTime(7), reader.GetDateTime(8),reader.GetDateTime(9));

                        list.Add(mod);
                    }
                }
                return list;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Lists valve patrol points from P67_GETPATROLVALVELIST with patrol man, position, pipe
        /// data and postback state. Guarded columns map a null to null for numbers and dates and to
        /// an empty string for text, while ordinals 2, 11, 12, 17, 18 and 19 are read without a
        /// check and throw on null, which returns null for the whole list.
        /// </summary>
        public List<PatrolValvesMod> GetPatrolValvesList()
        {
            List<PatrolValvesMod> list = new List<PatrolValvesMod>();
            try
            {
                using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETPATROLVALVELIST", null))
                {
                    while (reader.Read())
                    {
                        PatrolValvesMod mod = new PatrolValvesMod();
                        
                            mod.NCheckUserId = reader.IsDBNull(0) ? (int?)null : reader.GetInt32(0);
                            mod.StrPatrolManName = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            mod.NPatrolPointId = reader.GetInt32(2);
                            mod.StrPointNO = reader.IsDBNull(3) ? "" : reader.GetString(3);
                            mod.StrPatrolPointPosition = reader.IsDBNull(4) ? "" : reader.GetString(4);
                            mod.StrPointDeep = reader.IsDBNull(5) ? "" : reader.GetString(5);
                            // Pipe size and coordinates stay null when the column is null, so
                            // callers can tell a missing value from a stored 0.
                            mod.DbPipeRound = reader.IsDBNull(6) ? (decimal?)null : reader.GetDecimal(6);
                            mod.DbPatrolPositonX = reader.IsDBNull(7) ? (decimal?)null : reader.GetDecimal(7);
                            mod.DbPatrolPositonY = reader.IsDBNull(8) ? (decimal?)null : reader.GetDecimal(8);
                            mod.StrPointPipeType = reader.IsDBNull(9) ? "" : reader.GetString(9);
                            mod.StrPatrolDept = reader.IsDBNull(10) ? "" : reader.GetString(10);
                            mod.DtmAddTime = reader.GetDateTime(11);
                            // Flag columns are read with GetInt16, so they must arrive as 16-bit
                            // integers; 0 gives false and any other value, e.g. 1 or 2, gives
                            // true.
                            mod.BIsPostback = reader.GetInt16(12) == 0 ? false : true ;
                            mod.DtmPostbackTime = reader.IsDBNull(13) ? (DateTime?)null : reader.GetDateTime(13);
                            mod.StrRemark = reader.IsDBNull(14) ? "" : reader.GetString(14);
                            mod.DtmPlantimeEnd = reader.IsDBNull(15) ? (DateTime?)null : reader.GetDateTime(15);
                            // Unlike column 12, column 16 may be null and then counts as false.
                            mod.BIsGet = reader.IsDBNull(16) ? false : (reader.GetInt16(16) == 0 ? false : true);
                            mod.StrAddby = reader.GetString(17);
                            mod.BIsAssign = reader.GetInt16(18) == 0 ? false : true;
                            mod.DtmServerTime =reader.GetDateTime(19);
                        
                        list.Add(mod);
                    }
                }
                return list;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Inserts one patrol point into the named table and returns the rows the batch affected,
        /// or 0 when the command throws. A normalized copy is built first so missing text becomes
        /// an empty string, missing numbers become 0 and a missing PipeDeep becomes "0"; the
        /// caller's object is not modified. The copy is built outside the try block, so a null
        /// point throws to the caller instead of returning 0.
        /// </summary>
        public int AddPatrolPoint(PatrolPointInfo point,string tableName)
        {
            PatrolPointInfo temp = new PatrolPointInfo()
            {
                Address = !string.IsNullOrEmpty(point.Address) ? point.Address : "",
                PositionX = point.PositionX.HasValue ? point.PositionX : 0,
                PositionY = point.PositionY.HasValue ? point.PositionY : 0,
                PointNo = !string.IsNullOrEmpty(point.PointNo) ? point.PointNo : "",
                PipeRcd = point.PipeRcd.HasValue ? point.PipeRcd : 0,
                PipeType = point.PipeType != null ? point.PipeType : "",
                PipeDeep = !string.IsNullOrEmpty(point.PipeDeep) ? point.PipeDeep : "0",
                PatrolDept = !string.IsNullOrEmpty(point.PatrolDept) ? point.PatrolDept : "",
                Remarks = !string.IsNullOrEmpty(point.Remarks) ? point.Remarks : "",
                Addby = !string.IsNullOrEmpty(point.Addby) ? point.Addby : "",
                PatrolType = point.PatrolType.HasValue ? point.PatrolType : 0,
                RoadName = !string.IsNullOrEmpty(point.RoadName) ? point.RoadName : ""
            };

            int num = 0;
            string s;
            try
            {

                // The table name is bracket-quoted by QuoteTableName, every value travels as a
                // parameter, and ADDTIME is filled by the server's GETDATE().
                s = "INSERT INTO "+QuoteTableName(tableName)+"(" +
                    "[PATROLPOSITONX],[PATROLPOSITONY],[PATROLTYPEID],[PATROLPOINTPOSITION],[PATROLDEPT],[ADDBY],[ADDTIME],[REMARK],[POINTNO],[PIPEROUND],[POINTPIPETYPE],[POINTDEEP]" +
                    ") VALUES ";

                s += "(@PositionX,@PositionY,@PatrolType,@Address,@PatrolDept,@Addby,GETDATE(),@Remarks,@PointNo,@PipeRcd,@PipeType,@PipeDeep);";

                // Only the exact, case-sensitive name PATROLPOINTSLINE appends a second statement,
                // which stores the new point's id in PATROLPOINTSTIME through @@IDENTITY, the last
                // identity value the session generated. The returned count then covers both
                // inserts, e.g. 2 when each adds one row.
                if (tableName == "PATROLPOINTSLINE")
                s += "INSERT INTO PATROLPOINTSTIME (POINTID) VALUES (" + "@@IDENTITY)";

                // SqlParameter infers each SQL type from the runtime value; since temp has already
                // replaced nulls, the fallbacks here only take effect if the normalization above
                // changes.
                SqlParameter[] prams = {
                                    new SqlParameter("@PositionX", (object)temp.PositionX ?? DBNull.Value),
                                    new SqlParameter("@PositionY", (object)temp.PositionY ?? DBNull.Value),
                                    new SqlParameter("@PatrolType", (object)temp.PatrolType ?? DBNull.Value),
                                    new SqlParameter("@Address", (object)temp.Address ?? ""),
                                    new SqlParameter("@PatrolDept", (object)temp.PatrolDept ?? ""),
                                    new SqlParameter("@Addby", (object)temp.Addby ?? ""),
                                    new SqlParameter("@Remarks", (object)temp.Remarks ?? ""),
                                    new SqlParameter("@PointNo", (object)temp.PointNo ?? ""),
                                    new SqlParameter("@PipeRcd", (object)temp.PipeRcd ?? DBNull.Value),
                                    new SqlParameter("@PipeType", (object)temp.PipeType ?? ""),
                                    new SqlParameter("@PipeDeep", (object)temp.PipeDeep ?? "0")
                                };

                num = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, s, prams);
                return num;
            }
            catch
            {
                return num;
            }

        }

        /// <summary>
        /// Deletes the row whose key equals pointid and returns the rows removed, 0 when nothing
        /// matched or the command threw. The key column depends on the table name:
        /// DelPatrolPoint(7, "FIREPLUGPOINTS") runs DELETE FROM [FIREPLUGPOINTS] WHERE
        /// FIREPLUGID=7, while any other name uses PATROLPOINTID.
        /// </summary>
        public int DelPatrolPoint(int pointid, string tableName)
        {
            int id = 0;
            try
            {
                string s = "DELETE FROM " + QuoteTableName(tableName) + " WHERE " + ((tableName == "FIREPLUGPOINTS")?"FIREPLUGID":"PATROLPOINTID") + "=" + pointid;
                    id = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, s, null);
                    return id;
            }
            catch
            {
                return id;
            }
        }

        /// <summary>
        /// Bracket-quotes a possibly schema-qualified table name for placement into SQL text. Each
        /// dot-separated part is wrapped in brackets with any closing bracket doubled, e.g.
        /// dbo.PATROLPOINTS becomes [dbo].[PATROLPOINTS] and a]b becomes [a]]b]. Any dot splits the
        /// name, and a null name throws, which the callers' catch blocks turn into a 0 result.
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            string[] parts = tableName.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = "[" + parts[i].Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Updates position, address, remark, number and pipe fields of one row in PATROLPOINTS,
        /// found by PatrolPointID, and returns the rows changed, 0 when no id matches or anything
        /// throws, including a null point. PatrolType, PatrolDept and Addby keep their stored
        /// values, and an empty or null PipeDeep is written as "0" as AddPatrolPoint does.
        /// </summary>
        public int UpdatePatrolValvePoint(PatrolPointInfo point)
        {
            int id = 0;
            try
            {
                string s ="UPDATE PATROLPOINTS SET " +
                                    "[PATROLPOSITONX]=@PositionX" +
                                    ",[PATROLPOSITONY]=@PositionY" +
                                    ",[PATROLPOINTPOSITION]=@Address" +
                                    ",[REMARK]=@Remarks" +
                                    ",[POINTNO]=@PointNo" +
                                    ",[PIPEROUND]=@PipeRcd" +
                                    ",[POINTPIPETYPE]=@PipeType" +
                                    ",[POINTDEEP]=@PipeDeep" +
                                  " WHERE PATROLPOINTID=@PatrolPointID";

                SqlParameter[] prams = {
                                    new SqlParameter("@PositionX", (object)point.PositionX ?? DBNull.Value),
                                    new SqlParameter("@PositionY", (object)point.PositionY ?? DBNull.Value),
                                    new SqlParameter("@Address", (object)point.Address ?? ""),
                                    new SqlParameter("@Remarks", (object)point.Remarks ?? ""),
                                    new SqlParameter("@PointNo", (object)point.PointNo ?? ""),
                                    new SqlParameter("@PipeRcd", (object)point.PipeRcd ?? DBNull.Value),
                                    new SqlParameter("@PipeType", (object)point.PipeType ?? ""),
                                    new SqlParameter("@PipeDeep", string.IsNullOrEmpty(point.PipeDeep) ? "0" : point.PipeDeep),
                                    new SqlParameter("@PatrolPointID", (object)point.PatrolPointID ?? DBNull.Value)
                                };

                id = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, s, prams);
                return id;
            }
            catch
            {
                return id;
            }
        }

        /// <summary>
        /// Lists patrol line points from P67_GETPATROLLINELIST, mapping thirteen ordinals with
        /// nulls turned into null numbers, empty strings or false flags. Ordinals 2 and 10 are read
        /// without a null check, so a null there makes the method return null.
        /// </summary>
        public List<PatrolLineMod> GetPatrolLineList()
        {
            List<PatrolLineMod> list = new List<PatrolLineMod>();
            try
            {
                using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETPATROLLINELIST", null))
                {
                    while (reader.Read())
                    {
                        PatrolLineMod mod = new PatrolLineMod();
                        
                            mod.NCheckUserId = reader.IsDBNull(0) ? (int?)null : reader.GetInt32(0);
                            mod.StrPatrolManName = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            mod.NPatrolPointId = reader.GetInt32(2);
                            mod.StrPatrolPointPosition = reader.IsDBNull(3) ? "" : reader.GetString(3);
                            mod.DbPatrolPositonX = reader.IsDBNull(4) ? (decimal?)null : reader.GetDecimal(4);
                            mod.DbPatrolPositonY = reader.IsDBNull(5) ? (decimal?)null : reader.GetDecimal(5);
                            mod.StrPatrolTypeName = reader.IsDBNull(6) ? "" : reader.GetString(6);
                            mod.StrRoadName = reader.IsDBNull(7) ? "" : reader.GetString(7);
                            mod.StrPatrolDept = reader.IsDBNull(8) ? "" : reader.GetString(8);
                            mod.StrRemark = reader.IsDBNull(9) ? "" : reader.GetString(9);
                            mod.DtmAddtime = reader.GetDateTime(10);
                            // Both flags are read as 16-bit integers: null or 0 gives false and
                            // any other value true.
                            mod.BIsUsed = reader.IsDBNull(11) ? false : (reader.GetInt16(11) == 0 ? false : true);
                            mod.BIsNormalPoint = reader.IsDBNull(12) ? false : (reader.GetInt16(12) == 0 ? false : true);
                        
                        list.Add(mod);
                    }
                }
                return list;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Updates position, coordinates, remark and road name of one row in PATROLPOINTSLINE,
        /// matching PATROLPOINTID against line.PatrolLineID, and returns the rows changed or 0 on
        /// failure. Empty text is written as an empty string and null coordinates as SQL NULL.
        /// </summary>
        public int UpdatePatrolLinePoint(PatrolLineInfo line)
        {
            // The copy is built outside the try block, so a null line throws to the caller instead
            // of returning 0.
            PatrolLineInfo temp = new PatrolLineInfo()
            {
                PatrolLineID = line.PatrolLineID,
                StrPatrolPointPosition = !string.IsNullOrEmpty(line.StrPatrolPointPosition) ? line.StrPatrolPointPosition : "",
                DbPatrolPositonX = line.DbPatrolPositonX,
                DbPatrolPositonY = line.DbPatrolPositonY,
                StrRoadName = !string.IsNullOrEmpty(line.StrRoadName) ? line.StrRoadName : "",
                StrRemark = !string.IsNullOrEmpty(line.StrRemark) ? line.StrRemark : "",
                BIsUsed = line.BIsUsed,
                BIsNormalPoint = line.BIsNormalPoint
            };


            int num = 0;
            string s;
            try
            {
                s = "UPDATE PATROLPOINTSLINE SET "+
                    " PATROLPOINTPOSITION=@Position,"+
                    "PATROLPOSITONX =@PositionX,"+
                    "PATROLPOSITONY =@PositionY,"+
                    "REMARK =@Remark,"+
                    "ROADNAME=@RoadName "+
                    "WHERE PATROLPOINTID=@PatrolLineID";

                SqlParameter[] prams = {
                                    new SqlParameter("@Position", (object)temp.StrPatrolPointPosition ?? ""),
                                    new SqlParameter("@PositionX", (object)temp.DbPatrolPositonX ?? DBNull.Value),
                                    new SqlParameter("@PositionY", (object)temp.DbPatrolPositonY ?? DBNull.Value),
                                    new SqlParameter("@Remark", (object)temp.StrRemark ?? ""),
                                    new SqlParameter("@RoadName", (object)temp.StrRoadName ?? ""),
                                    new SqlParameter("@PatrolLineID", (object)temp.PatrolLineID ?? DBNull.Value)
                                };

                    num = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, s, prams);
                    return num;
            }
            catch
            {
                return num;
            }
        }

        /// <summary>
        /// Inserts one fire plug into FIREPLUGPOINTS with ADDTIME from the server clock and returns
        /// the rows inserted, normally 1, or 0 when the command throws. Null coordinates and type
        /// id go as SQL NULL and null text as an empty string; coordinates land in POINTX and
        /// POINTY rather than the PATROLPOSITON columns of the other point tables. DelPatrolPoint
        /// removes these rows when given the FIREPLUGPOINTS name.
        /// </summary>
        public int AddFirePlugPoint(PatrolFirePlugInfo firePlug)
        {
            int num = 0;
            try
            {

                string s = "INSERT INTO FIREPLUGPOINTS(" +
                    "POINTX,POINTY,PATROLTYPEID,PATROLPOINTPOSITION,PATROLDEPT,ADDBY,REMARK,MAPNO,USERNO,POINTNO,PIPEROUND,PROPERTYRIGHTDEPT,SETTINGADDR,WATERTYPE,METERNO,ADDTIME"+
                    ") VALUES (";

                s += "@PointX,@PointY,@PatrolTypeId,@Position,@PatrolDept,@Addby,@Remark,@MapNO,@UserNO,@PointNO,@PipeRound,@PropertyRightDept,@SettingAddr,@WaterType,@MeterNO,GETDATE())";

                SqlParameter[] prams = {
                                    new SqlParameter("@PointX", (object)firePlug.DbPointx ?? DBNull.Value),
                                    new SqlParameter("@PointY", (object)firePlug.DbPointy ?? DBNull.Value),
                                    new SqlParameter("@PatrolTypeId", (object)firePlug.SPatrolTypeid ?? DBNull.Value),
                                    new SqlParameter("@Position", (object)firePlug.StrPatrolPointPosition ?? ""),
                                    new SqlParameter("@PatrolDept", (object)firePlug.StrPatrolDept ?? ""),
                                    new SqlParameter("@Addby", (object)firePlug.StrAddby ?? ""),
                                    new SqlParameter("@Remark", (object)firePlug.StrRemark ?? ""),
                                    new SqlParameter("@MapNO", (object)firePlug.StrMapNO ?? ""),
                                    new SqlParameter("@UserNO", (object)firePlug.StrUserNO ?? ""),
                                    new SqlParameter("@PointNO", (object)firePlug.StrPointNO ?? ""),
                                    new SqlParameter("@PipeRound", (object)firePlug.StrPipeRound ?? ""),
                                    new SqlParameter("@PropertyRightDept", (object)firePlug.StrPropertyRightDept ?? ""),
                                    new SqlParameter("@SettingAddr", (object)firePlug.StrSettingAddr ?? ""),
                                    new SqlParameter("@WaterType", (object)firePlug.StrWaterType ?? ""),
                                    new SqlParameter("@MeterNO", (object)firePlug.StrMeterNO ?? "")
                                };

                num = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, s, prams);
                return num;
            }
            catch
            {
                return num;
            }
        }

        /// <summary>
        /// Lists fire plugs from P67_GETPATROLFIREPLUGLIST, reading twenty-four ordinals. Ordinals
        /// 2, 3 and 4, the id and coordinates, are read without a null check and must be present;
        /// other nulls become empty strings, null dates, false flags or a type id of 0.
        /// </summary>
        public List<PatrolFirePlugMod> GetFirePlugList()
        {
            List<PatrolFirePlugMod> list = new List<PatrolFirePlugMod>();
            try
            {
                using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETPATROLFIREPLUGLIST", null))
                {
                    while (reader.Read())
                    {
                        PatrolFirePlugMod mod = new PatrolFirePlugMod();
                        
                            mod.NCheckUserId = reader.IsDBNull(0) ? (int?)null : reader.GetInt32(0);
                            mod.StrPatrolManName = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            mod.NFirePlugId = reader.GetInt32(2);
                            mod.DbPointX = reader.GetDecimal(3);
                            mod.DbPointY = reader.GetDecimal(4);
                            mod.StrPatrolPointPosition = reader.IsDBNull(5) ? "" : reader.GetString(5);
                            mod.StrMapNO = reader.IsDBNull(6) ? "" : reader.GetString(6);
                            mod.StrUserNO = reader.IsDBNull(7) ? "" : reader.GetString(7);
                            mod.StrPointNO = reader.IsDBNull(8) ? "" : reader.GetString(8);
                            mod.StrPipeRound = reader.IsDBNull(9) ? "" : reader.GetString(9);
                            mod.StrPropertyRightDept = reader.IsDBNull(10) ? "" : reader.GetString(10);
                            mod.StrSettingAddr = reader.IsDBNull(11) ? "" : reader.GetString(11);
                            mod.StrWaterType = reader.IsDBNull(12) ? "" : reader.GetString(12);
                            mod.StrMeterNO = reader.IsDBNull(13) ? "" : reader.GetString(13);
                            mod.StrPatrolDept = reader.IsDBNull(14) ? "" : reader.GetString(14);
                            mod.DtmAddtime = reader.IsDBNull(15) ? (DateTime?)null : reader.GetDateTime(15);
                            mod.BIsPostback = reader.IsDBNull(16) ? false : (reader.GetInt16(16) == 0 ? false : true);
                            mod.DtmPostbackTime = reader.IsDBNull(17) ? (DateTime?)null : reader.GetDateTime(17);
                            mod.StrRemark = reader.IsDBNull(18) ? "" : reader.GetString(18);
                            mod.DtmPlantimeEnd = reader.IsDBNull(19) ? (DateTime?)null : reader.GetDateTime(19);
                            mod.BIsGet = reader.IsDBNull(20) ? false : (reader.GetInt16(20) == 0 ? false : true);
                            mod.StrAddby = reader.IsDBNull(21) ? "" : reader.GetString(21);
                            // Column 22 is read as a 16-bit value, and a null maps to 0 rather
                            // than to a null property.
                            mod.SPatroltypeId = reader.IsDBNull(22) ? (short)0 : reader.GetInt16(22);
                            mod.StrAssignType = reader.IsDBNull(23) ? "" : reader.GetString(23);
                        
                        list.Add(mod);
                    }
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
    }
}
