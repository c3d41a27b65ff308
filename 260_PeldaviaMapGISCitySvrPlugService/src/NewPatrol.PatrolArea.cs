/*
 * Runs the patrol service's equipment, plan-cycle, patrol-area and route operations against the
 * patrol database through DatabaseHelper.PatrolDBInstance, building each SQL statement as
 * concatenated text. Numeric inputs pass through FilterSqlNumbers and text inputs through
 * EscapeSqlText before they are spliced in. Most methods wrap their work in try/catch and report
 * failure through a success flag and the exception message on the returned object. Inserts read
 * the new row back by its own values, and areas are deleted only by clearing ISEXIT, which the
 * list and update queries check. ImportPlanEquips turns an uploaded spreadsheet into delimited ID
 * and coordinate strings for InsertPlanEquips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.NewPatrol;
using DatabaseDAL;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 新巡检接口实现类
    /// </summary>
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 数值或以逗号分隔的数值列表，只保留数字相关字符
        /// </summary>
        private static string FilterSqlNumbers(string value)
        {
            // Keeps only digits, commas, periods and spaces, plus a minus sign when the next
            // character is a digit, and drops everything else; for example "12, -3a;x" becomes
            // "12, -3" and "ab" becomes an empty string. Null comes back as null.
            if (value == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if ((c >= '0' && c <= '9') || c == ',' || c == '.' || c == ' ')
                {
                    sb.Append(c);
                }
                else if (c == '-' && i + 1 < value.Length && value[i + 1] >= '0' && value[i + 1] <= '9')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        #region 巡检设备管理
        /// <summary>
        /// Deletes one equipment row and, when that row is linked to an area of type 2, that area
        /// row as well; ID is a single numeric value.
        /// </summary>
        public Rnt DelPlanEquips(string ConnMsg, string ID)
        {
            Rnt WriGetMe = new Rnt();

            try
            {
                string strSQL = "";
                strSQL = "select 1 from Patrol_equips where ID =" + FilterSqlNumbers(ID);
                // When the equipment row does not exist, the method returns a not-found message
                // and deletes nothing.
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
                if (dt == null || dt.Rows.Count == 0)
                {
                    WriGetMe.IsSuccess = false;
                    WriGetMe.Msg = "此特定区域不存在，请更换！";
                }
                else
                {
                    // The join finds the equipment's own area only when that area has AREATYPE 2,
                    // and the area ID it returns goes straight into the second delete.
                    strSQL = "select isnull(t2.ID,-1) from Patrol_equips t1,PATROL_PLANAREA t2 where t1.EquipAREA =t2.ID and t2.AREATYPE=2 and t1.ID = " + FilterSqlNumbers(ID);
                    string areaID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(strSQL).ToString();
                    // When the lookup yields -1, neither row is deleted, yet the call still
                    // reports success below.
                    if (areaID != "-1")
                    {
                        // The equipment row is deleted before its area, so an exception between
                        // the two deletes leaves the area row in place and the catch reports
                        // failure.
                        strSQL = "delete from Patrol_equips where ID=" + FilterSqlNumbers(ID);
                        DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSQL);
                        strSQL = "delete from PATROL_PLANAREA where ID=" + areaID;
                        DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSQL);
                    }

                    WriGetMe.IsSuccess = true;
                }
            }
            catch (System.Exception ex)
            {
                WriGetMe.IsSuccess = false;
                WriGetMe.Msg = ex.Message;
            }
            return WriGetMe;
        }
        /// <summary>
        /// Returns equipment joined to its area; ID may be one value or a comma list such as "3,8",
        /// and a blank or null ID returns all equipment. Equipment whose EquipAREA matches no area
        /// row is left out by the inner join.
        /// </summary>
        public Patrolequips GetPatrolequips(string ConnMsg, string ID)
        {
            Patrolequips WriGetMe = new Patrolequips();

            string strSQLCommv2 = "";
            try
            {
                if (!string.IsNullOrWhiteSpace(ID))
                {
                    strSQLCommv2 = "select t1.ID, EQUIP_TYPE, EQUIP_ENTITIES ,t2.AREARANGE,t1.EQUIP_POS from Patrol_equips t1,PATROL_PLANAREA t2 where t1.EquipAREA =t2.ID AND t1.ID in( " + FilterSqlNumbers(ID) + ")";
                }
                else
                {
                    strSQLCommv2 = "select t1.ID, EQUIP_TYPE, EQUIP_ENTITIES ,t2.AREARANGE,t1.EQUIP_POS from Patrol_equips t1,PATROL_PLANAREA t2 where t1.EquipAREA =t2.ID";
                }


                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQLCommv2);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Patrolequipsbase patrolplanBasev2 = new Patrolequipsbase();
                        // Every returned item carries its own row ID.
                        patrolplanBasev2.ID = dt.Rows[i]["ID"].ToString();

                        patrolplanBasev2.EQUIP_TYPE = dt.Rows[i]["EQUIP_TYPE"].ToString();
                        patrolplanBasev2.EQUIP_ENTITIES = dt.Rows[i]["EQUIP_ENTITIES"].ToString();
                        // EquipAREA on the result carries the area's AREARANGE text, not the area
                        // ID stored in Patrol_equips.
                        patrolplanBasev2.EquipAREA = dt.Rows[i]["AREARANGE"].ToString();
                        patrolplanBasev2.EQUIP_POS = dt.Rows[i]["EQUIP_POS"].ToString();

                        WriGetMe.Equipsbase.Add(patrolplanBasev2);
                    }
                }
                // Success is set even when no rows match, in which case Equipsbase receives no
                // items.
                WriGetMe.rntinfo.IsSuccess = true;
            }
            catch (System.Exception e)
            {
                WriGetMe.rntinfo.IsSuccess = false;
                WriGetMe.rntinfo.Msg = e.Message;
            }
            return WriGetMe;
        }
        /// <summary>
        /// 导入巡检设备
        /// </summary>
        public InsertRnt ImportPlanEquips(string ConnMsg, string FileName,string LayerName, string EquipArea, string KeyField = "编号", string XField = "横座标", string YField = "纵座标")
        {
            InsertRnt WriGetMev2 = null;
            DataSet ds;
            // The upload folder is two GetParent steps above the application base directory,
            // followed by BufFile\OutFiles\UpLoadFiles\PatrolPlan.
            string UpLoadPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\PatrolPlan\\";
            string UpLoadRoot = Path.GetFullPath(UpLoadPath);
            string UpLoadFile = Path.GetFullPath(UpLoadPath + FileName);
            // FileName is resolved against that folder, and the call is refused when the full path
            // leaves it: "..\a.xls" resolves outside PatrolPlan\, fails the case-insensitive
            // prefix check, and the method returns null.
            if (!UpLoadFile.StartsWith(UpLoadRoot, StringComparison.OrdinalIgnoreCase))
            {
                return WriGetMev2;
            }
            // Each table in the returned DataSet is checked separately below.
            ds = ExcelToDataSet(ConnMsg, "SX_VALVECODE", UpLoadFile, "");
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = null;
                string strIDs = "";
                string strXYs = "";
                string strLayerName = "";

                for (int j = 0; j < ds.Tables.Count; j++)
                {
                    dt = ds.Tables[j];

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Only tables that have the key, X and Y columns plus the 阀门编号 column are
                        // read; any other table adds nothing to the output strings.
                        if (dt.Columns.Contains(KeyField) && dt.Columns.Contains(XField)
                            && dt.Columns.Contains(YField) && dt.Columns.Contains("阀门编号"))//确定是巡检设备的导入文件
                        {
                            // Rows are read in order, and reading a table stops at the first row
                            // whose key, X or Y is blank, so rows after such a gap are ignored.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (!string.IsNullOrWhiteSpace(dt.Rows[i][KeyField].ToString()) 
                                    && !string.IsNullOrWhiteSpace(dt.Rows[i][XField].ToString())
                                    && !string.IsNullOrWhiteSpace(dt.Rows[i][YField].ToString())) 
                                {
                                    // For a table with rows (A1, 10, 20) and (A2, 11, 21), strIDs
                                    // gains "A1,A2," and strXYs gains "10,20*11,21*": each point
                                    // is "x,y" and points are joined by '*'.
                                    strIDs = strIDs + dt.Rows[i][KeyField].ToString() + ",";
                                    strXYs = strXYs + dt.Rows[i][XField].ToString() + "," + dt.Rows[i][YField].ToString() + "*";
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // Each qualifying table closes its group with '|' and adds its
                            // TableName to strLayerName, so the n-th ID group, coordinate group
                            // and layer name belong to the same table, even when the table
                            // contributed no rows.
                            strIDs = strIDs.TrimEnd(',') + "|";
                            strXYs = strXYs.TrimEnd('*') + "|";

                            strLayerName = strLayerName + dt.TableName + ",";
                        }
                    }
                }

                // Trailing separators are trimmed, so two tables T1 and T2 give strings such as
                // "A1,A2|B1", "10,20*11,21|5,6" and "T1,T2".
                strIDs = strIDs.TrimEnd('|');
                strXYs = strXYs.TrimEnd('|');
                strLayerName = strLayerName.TrimEnd(',');

                // When no table qualifies, InsertPlanEquips still runs with empty strings; a null
                // DataSet, or one with no tables, skips this call and the method returns null.
                WriGetMev2 = InsertPlanEquips(ConnMsg, strLayerName, strIDs, EquipArea, strXYs);

            }
            return WriGetMev2;
        }

        #endregion

        #region 巡检计划类型
        /// <summary>
        /// 新建巡检计划类型
        /// </summary>
        public InsertRnt InsertPlanCycle(string ConnMsg, string PLANCYCLE, string TIMELEN, string TIMEUNIT)
        {
            InsertRnt WriGetMe = new InsertRnt();

            string strSQL = "";
            try
            {
                // A cycle is identified by the combination of PLANCYCLE, TIMELEN and TIMEUNIT, and
                // the same triple is used for the duplicate check, the insert and the ID
                // read-back.
                strSQL = "select 1 from Patrol_plancycle where PLANCYCLE = '" + EscapeSqlText(PLANCYCLE) + "' and TIMELEN = " + FilterSqlNumbers(TIMELEN) + " and  TIMEUNIT = '" + EscapeSqlText(TIMEUNIT) + "'";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
                if (dt != null && dt.Rows.Count > 0)
                {
                    WriGetMe.IsSuccess = false;
                    WriGetMe.Msg = "此巡检计划类型已经被存在，请更换！";
                }
                else
                {
                    // TIMELEN goes in unquoted as a number, so a value that filters to nothing
                    // makes the statement fail, and the catch then reports the database error.
                    strSQL = "insert into Patrol_plancycle(PLANCYCLE,TIMELEN,TIMEUNIT) values('" + EscapeSqlText(PLANCYCLE) + "'," + FilterSqlNumbers(TIMELEN) + ",'" + EscapeSqlText(TIMEUNIT) + "')";
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSQL);
                    WriGetMe.IsSuccess = true;

                    // The ID is read back after IsSuccess is already true; if this lookup throws,
                    // the catch turns the result into a failure although the row was inserted.
                    strSQL = "select ID from Patrol_plancycle where PLANCYCLE = '" + EscapeSqlText(PLANCYCLE) + "' and TIMELEN = " + FilterSqlNumbers(TIMELEN) + " and  TIMEUNIT = '" + EscapeSqlText(TIMEUNIT) + "'";
                    WriGetMe.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(strSQL).ToString();
                }
            }
            catch (System.Exception ex)
            {
                WriGetMe.IsSuccess = false;
                WriGetMe.Msg = ex.Message;
            }
            return WriGetMe;
        }
        /// <summary>
        /// 删除巡检计划类型
        /// </summary>
        public Rnt DelPlanCycle(string ConnMsg, string ID)
        {
            Rnt WriGetMe = new Rnt();

            string strSQL = "";
            try
            {
                // ID may be a comma list such as "4,7"; success is reported whether or not any row
                // matched.
                strSQL = "delete from Patrol_plancycle where ID in (" + FilterSqlNumbers(ID) + ")";
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSQL);
                WriGetMe.IsSuccess = true;

            }
            catch (System.Exception ex)
            {
                WriGetMe.IsSuccess = false;
                WriGetMe.Msg = ex.Message;
            }
            return WriGetMe;
        }
        /// <summary>
        /// 修改巡检计划类型
        /// </summary>
        public Rnt UpdatePlanCycle(string ConnMsg, string ID, string PLANCYCLE, string TIMELEN, string TIMEUNIT)
        {
            Rnt WriGetMe = new Rnt();
            string strSQL = "";

            try
            {
                // Only the existence of the ID is checked here, and the new triple is not compared
                // with other rows, so an update can produce a duplicate cycle.
                strSQL = "select 1 from Patrol_plancycle where ID=" + FilterSqlNumbers(ID);
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
                if (dt == null || dt.Rows.Count == 0)
                {
                    WriGetMe.IsSuccess = false;
                    WriGetMe.Msg = "此计划类型不存在，请更换！";
                }
                else
                {
                    strSQL = "update Patrol_plancycle set PLANCYCLE ='" + EscapeSqlText(PLANCYCLE) + "', TIMELEN = " + FilterSqlNumbers(TIMELEN) + ", TIMEUNIT = '" + EscapeSqlText(TIMEUNIT) + "' where ID= " + FilterSqlNumbers(ID);

                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSQL);
                    WriGetMe.IsSuccess = true;
                }
            }
            catch (System.Exception ex)
            {
                WriGetMe.IsSuccess = false;
                WriGetMe.Msg = ex.Message;
            }
            return WriGetMe;
        }
        /// <summary>
        /// A blank or null ID returns all cycles; otherwise ID is one value or a comma list matched
        /// with IN. Success is set even when nothing matches.
        /// </summary>
        public PlanCycle GetPlanCycle(string ConnMsg, string ID)
        {
            PlanCycle WriGetMe = new PlanCycle();

            string strSQLCommv2 = "";
            try
            {
                if (!string.IsNullOrWhiteSpace(ID))
                {
                    strSQLCommv2 = "select ID, PLANCYCLE,TIMELEN,TIMEUNIT from Patrol_plancycle where ID in( " + FilterSqlNumbers(ID) + ")";
                }
                else
                {
                    strSQLCommv2 = "select ID, PLANCYCLE,TIMELEN,TIMEUNIT from Patrol_plancycle ";
                }


                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQLCommv2);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PlanCyclebase patrolplanBasev2 = new PlanCyclebase();
                        patrolplanBasev2.ID = dt.Rows[i]["ID"].ToString();

                        patrolplanBasev2.PLANCYCLE = dt.Rows[i]["PLANCYCLE"].ToString();
                        patrolplanBasev2.TIMELEN = dt.Rows[i]["TIMELEN"].ToString();
                        patrolplanBasev2.TIMEUNIT = dt.Rows[i]["TIMEUNIT"].ToString();

                        WriGetMe.PCycle.Add(patrolplanBasev2);
                    }
                }
                WriGetMe.rntinfo.IsSuccess = true;
            }
            catch (System.Exception e)
            {
                WriGetMe.rntinfo.IsSuccess = false;
                WriGetMe.rntinfo.Msg = e.Message;
            }
            return WriGetMe;
        }
        #endregion

        #region 巡检区域类型

        /// <summary>
        /// 新增巡检区域
        /// </summary>
        public AddPatrolAreaResult AddPatrolArea(string ConnectionString, string AreaName, string AreaRings, string AreaType, string PatrolmanID = "", string ParentID = "")
        {
            AddPatrolAreaResult result = new AddPatrolAreaResult();
            try
            {
                // The name check counts rows whatever their ISEXIT, and it rejects only when
                // ParentID is not empty, so with the default empty ParentID a same-named area is
                // still inserted.
                string sql = "select count(*) from PATROL_PLANAREA where AreaName = '" + EscapeSqlText(AreaName) + "'";
                int count = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql));
                if (count > 0 && ParentID != "")
                {
                    result.Success = false;
                    result.Errmsg = "已存在同名区域,请更换名称再进行保存";
                    result.PatrolAreaInfo = null;
                    return result;
                }

                // New areas start with ISEXIT = 1, the active flag that DeletePatrolArea clears
                // and that the list and update queries require.
                sql = "insert into PATROL_PLANAREA(AreaName, AreaRange,AREATYPE,PATROLMANID,PARENTID,ISEXIT) values('" + EscapeSqlText(AreaName) + "', '" + EscapeSqlText(AreaRings) + "'," + FilterSqlNumbers(AreaType) + ",'" + EscapeSqlText(PatrolmanID) + "','" + EscapeSqlText(ParentID) + "',1)";

                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                // The new row is found again by name with the highest ID first, so when names
                // repeat the newest row is returned.
                sql = "select * from PATROL_PLANAREA where AreaName = '" + EscapeSqlText(AreaName) + "' order by ID desc";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.PatrolAreaInfo = new PatrolAreaInfo(dt.Rows[0]["ID"].ToString(),
                        dt.Rows[0]["AREANAME"].ToString(),
                        dt.Rows[0]["AREARANGE"].ToString(),
                        dt.Rows[0]["PATROLMANID"].ToString(),
                        dt.Rows[0]["PARENTID"].ToString()
                        );
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Errmsg = ex.Message;
                result.PatrolAreaInfo = null;
                return result;
            }
            // Success is also true when the read-back finds no row, and in that case
            // PatrolAreaInfo is not assigned.
            result.Success = true;
            return result;

        }

        /// <summary>
        /// 删除巡检区域
        /// </summary>
        public DeletePatrolAreaResult DeletePatrolArea(string AreaID, string ConnectionString)
        {
            DeletePatrolAreaResult result = new DeletePatrolAreaResult();
            try
            {
                // Deletion is soft: the row stays and only ISEXIT becomes 0, which hides it from
                // GetPatrolAreaList and stops UpdatePatrolArea from changing it. Success is
                // reported even when no row has this ID.
                string sql = "update PATROL_PLANAREA set ISEXIT = 0 where ID = '" + EscapeSqlText(AreaID) + "'";

                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Errmsg = ex.Message;
                return result;
            }
            result.Success = true;
            return result;
        }
        /// <summary>
        /// 修改巡检区域
        /// </summary>
        public UpdatePatrolAreaResult UpdatePatrolArea(string AreaID, string AreaName, string AreaRings, string ConnectionString, string PatrolmanID = "", string ParentID = "")
        {
            UpdatePatrolAreaResult result = new UpdatePatrolAreaResult();
            try
            {

                // The update matches by ID, and only an active area AreaID is overwritten.
                string sql = "update PATROL_PLANAREA set AreaName = '" + EscapeSqlText(AreaName) + "', AreaRange = '" + EscapeSqlText(AreaRings)
                    + "',PATROLMANID = '" + EscapeSqlText(PatrolmanID) + "',PARENTID = '" + EscapeSqlText(ParentID) + "'" + " where ISEXIT = 1 and ID = " + FilterSqlNumbers(AreaID);
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);

                // The result comes from the row with the given ID.
                sql = "select * from PATROL_PLANAREA where ID = '" + EscapeSqlText(AreaID) + "'";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                // The read-back does not check ISEXIT, so for an inactive area the unchanged
                // stored values are returned with Success true.
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.PatrolAreaInfo = new PatrolAreaInfo(dt.Rows[0]["ID"].ToString(),
                        dt.Rows[0]["AREANAME"].ToString(),
                        dt.Rows[0]["AREARANGE"].ToString(),
                        dt.Rows[0]["PATROLMANID"].ToString(),
                        dt.Rows[0]["PARENTID"].ToString()
                        );
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Errmsg = ex.Message;
                return result;
            }
            result.Success = true;
            return result;
        }

        /// <summary>
        /// 新增巡检区域
        /// </summary>
        public AddPatrolAreaResult AddPatrolAreaV2(string ConnectionString, string AreaName, string AreaRings, string AreaType, string PatrolmanID = "", string ParentID = "", string FillColor = "", string FillAlpha = "")
        {
            AddPatrolAreaResult result = new AddPatrolAreaResult();
            try
            {
                // No same-name check is made here; the fill colour and alpha are stored as text in
                // FILLCOLOR and FILLALPHA along with the base fields.
                string sql = "insert into PATROL_PLANAREA(AreaName, AreaRange,AREATYPE,PATROLMANID,PARENTID,FILLCOLOR,FILLALPHA,ISEXIT) values('" + EscapeSqlText(AreaName) + "', '" + EscapeSqlText(AreaRings) + "'," + FilterSqlNumbers(AreaType) + ",'" + EscapeSqlText(PatrolmanID) + "','" + EscapeSqlText(ParentID) + "','" + EscapeSqlText(FillColor) + "','" + EscapeSqlText(FillAlpha) + "',1)";

                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                sql = "select * from PATROL_PLANAREA where AreaName = '" + EscapeSqlText(AreaName) + "' order by ID desc";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.PatrolAreaInfo = new PatrolAreaInfo(dt.Rows[0]["ID"].ToString(),
                        dt.Rows[0]["AREANAME"].ToString(),
                        dt.Rows[0]["AREARANGE"].ToString(),
                        dt.Rows[0]["PATROLMANID"].ToString(),
                        dt.Rows[0]["PARENTID"].ToString()
                        );

                    // FillColor and FillAlpha are copied from the arguments rather than read from
                    // the row, because the constructor call passes only the five base fields.
                    result.PatrolAreaInfo.FillColor = FillColor;
                    result.PatrolAreaInfo.FillAlpha = FillAlpha;
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Errmsg = ex.Message;
                result.PatrolAreaInfo = null;
                return result;
            }
            result.Success = true;
            return result;

        }

        /// <summary>
        /// 修改巡检区域
        /// </summary>
        public UpdatePatrolAreaResult UpdatePatrolAreaV2(string AreaID, string AreaName, string AreaRings, string ConnectionString, string PatrolmanID = "", string ParentID = "",string FillColor="",string FillAlpha="")
        {
            UpdatePatrolAreaResult result = new UpdatePatrolAreaResult();
            try
            {
                // As in UpdatePatrolArea, only the active area with ID AreaID is updated.
                string sql = "update PATROL_PLANAREA set AreaName = '" + EscapeSqlText(AreaName) + "', AreaRange = '" + EscapeSqlText(AreaRings)
                    + "',PATROLMANID = '" + EscapeSqlText(PatrolmanID) + "',PARENTID = '" + EscapeSqlText(ParentID) 
                    + "',FILLCOLOR='" + EscapeSqlText(FillColor) + "',FILLALPHA='" + EscapeSqlText(FillAlpha) + "'"
                    + " where ISEXIT = 1 and ID = " + FilterSqlNumbers(AreaID);
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);

                // As in UpdatePatrolArea, the row is read back by ID without an ISEXIT check, and
                // the fill values on the result again come from the arguments.
                sql = "select * from PATROL_PLANAREA where ID = '" + EscapeSqlText(AreaID) + "'";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.PatrolAreaInfo = new PatrolAreaInfo(dt.Rows[0]["ID"].ToString(),
                        dt.Rows[0]["AREANAME"].ToString(),
                        dt.Rows[0]["AREARANGE"].ToString(),
                        dt.Rows[0]["PATROLMANID"].ToString(),
                        dt.Rows[0]["PARENTID"].ToString()
                        );

                    result.PatrolAreaInfo.FillColor = FillColor;
                    result.PatrolAreaInfo.FillAlpha = FillAlpha;                
                }           
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Errmsg = ex.Message;
                return result;
            }
            result.Success = true;
            return result;
        }


        /// <summary>
        /// 查询巡检区域
        /// </summary>
        public GetPatrolAreaListResult GetPatrolAreaList(string ConnectionString, string AreaType, string ParentID)
        {
            GetPatrolAreaListResult result = new GetPatrolAreaListResult();
            try
            {
                // Only active areas (ISEXIT = 1) are listed, and AreaType and ParentID narrow the
                // list when they are not empty.
                string sql = "select * from PATROL_PLANAREA where ISEXIT = 1";
                if (!string.IsNullOrEmpty(AreaType))
                {
                    // AreaType "-1" selects every type except 2, the type DelPlanEquips treats as
                    // an equipment's own area; any other value is matched exactly, so "3" adds
                    // "and AREATYPE = 3".
                    if (AreaType == "-1")
                    {
                        sql += " and AREATYPE <> 2";
                    }
                    else
                    {
                        sql += " and AREATYPE = " + FilterSqlNumbers(AreaType);
                    }
                }
                if (!string.IsNullOrEmpty(ParentID))
                {
                    // ParentID may be a comma list: "1,5" gives "PARENTID in (1,5)", which matches
                    // areas under either parent.
                    sql += " and PARENTID in (" + FilterSqlNumbers(ParentID) + ")";
                }
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i<dt.Rows.Count;i++ )
                    {
                        string FILLCOLOR = "";
                        string FILLALPHA = "";
                        // If the result has no fill columns, reading them throws, and the area is
                        // still listed with empty FillColor and FillAlpha.
                        try
                        {
                           FILLCOLOR = dt.Rows[i]["FILLCOLOR"].ToString();
                           FILLALPHA = dt.Rows[i]["FILLALPHA"].ToString();
                        }
                        catch (Exception)
                        {
                        }

                        PatrolAreaInfo returninfo = new PatrolAreaInfo(dt.Rows[i]["ID"].ToString(),
                        dt.Rows[i]["AREANAME"].ToString(),
                        dt.Rows[i]["AREARANGE"].ToString(),
                        dt.Rows[i]["PATROLMANID"].ToString(),
                        dt.Rows[i]["PARENTID"].ToString());

                        returninfo.FillColor = FILLCOLOR;
                        returninfo.FillAlpha = FILLALPHA;

                        result.PatrolAreaList.Add(returninfo);
                    }
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Errmsg = ex.Message;
                return result;
            }
            result.Success = true;
            return result;
        }

        /// <summary>
        /// 新增路线
        /// </summary>
        public InsertRnt InsertPlanPath(string ConnMsg, string PATHNAME,string PATHRANGE,string PathPoly)
        {
            InsertRnt WriGetMe = new InsertRnt();
            String sql = "";
            try
            {
                // No duplicate check is made on PATHNAME, and all three values are stored as text.
                sql = "insert into PATROL_PLANPATH(PATHNAME, PATHRANGE,PATHPOLY) values('" + EscapeSqlText(PATHNAME) + "','" + EscapeSqlText(PATHRANGE) + "','" + EscapeSqlText(PathPoly) + "')";
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);


                // IsSuccess is set before the ID lookup, so a failure there turns it back to false
                // in the catch although the row exists.
                WriGetMe.IsSuccess = true;
                // The route ID is looked up by name with the highest ID first, so when names
                // repeat, the newest row is returned.
                sql = "select ID from  PATROL_PLANPATH where PATHNAME = '" + EscapeSqlText(PATHNAME) + "' order by ID desc";
                WriGetMe.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql).ToString();

            }
            catch (Exception ex)
            {

                WriGetMe.IsSuccess = false;
                WriGetMe.Msg = ex.Message;
            }
            return WriGetMe;

        }

        #endregion

        /// <summary>
        /// Lists the routes used by plans: with IsAll, every plan's route is returned; otherwise
        /// only routes of plans whose PLAN_MAKERID is in UserID. Query errors are not caught here
        /// and reach the caller.
        /// </summary>
        public GetPPPathByUserResult GetPPPathByUser(string DBType,string UserID, bool IsAll)
        {
            GetPPPathByUserResult WriGetMe = new GetPPPathByUserResult();

            string strSQL = "";
            
            if (IsAll)
            {
                // A route used by several plans appears once per plan, because the join is neither
                // grouped nor made distinct.
                strSQL = "select t1.PATHID,t2.PATHNAME,t2.PATHRANGE \r\n                        from PATROL_PLANTBL t1,PATROL_PLANPATH t2 \r\n                        where t1.PATHID = t2.ID ";
            }
            else
            {
                #region "获取UserID关联的队伍ID拼接串"
                // The department lookup yields a comma list of DeptIDs that goes to
                // GetPatrolmenByDept, and when that returns no users UserIDs falls back to the
                // caller's UserID.
                List<SimpleDeptInfo> sbList = GetDepartment("", UserID, false);
                string DeptIDs = "";
                for (int i = 0; i < sbList.Count; i++)
                {
                    DeptIDs += sbList[i].DeptID + ",";
                }
                DeptIDs = DeptIDs.TrimEnd(',');
                #endregion

                #region "根据DeptID获取相关userID"
                SimpleInfos pmInfos = GetPatrolmenByDept("", DeptIDs);
                string UserIDs = "";
                for (int i = 0; i < pmInfos.pinfos.Count; i++)
                {
                    UserIDs += pmInfos.pinfos[i].UserID + ",";
                }
                if (!string.IsNullOrWhiteSpace(UserIDs))
                {
                    UserIDs = UserIDs.TrimEnd(',');
                }
                else
                {
                    UserIDs = UserID;
                }
                #endregion

                // The plan filter uses UserID after FilterSqlNumbers, so a value such as "12,15"
                // matches plans made by either user.
                strSQL = "select t1.PATHID,t2.PATHNAME,t2.PATHRANGE \r\n                        from PATROL_PLANTBL t1,PATROL_PLANPATH t2 \r\n                        where t1.PATHID = t2.ID and t1.PLAN_MAKERID in (" + FilterSqlNumbers(UserID) + ")";
            }

            DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each row is converted on its own: a row whose PATHID cannot become an int is
                    // skipped and its error message is kept in Say.Message, with later failures
                    // overwriting earlier ones.
                    try
                    {
                        PPPathBase plan = new PPPathBase();
                        plan.ID = Convert.ToInt32(dt.Rows[i]["PATHID"]);
                        plan.PathName = dt.Rows[i]["PATHNAME"].ToString();
                        plan.PathRange = dt.Rows[i]["PATHRANGE"].ToString();

                        WriGetMe.GetMe.Add(plan);
                    }
                    catch (Exception ex)
                    {
                        WriGetMe.Say.Message = ex.Message;
                    }
                }
            }

            //最后才拼接，组织成相应的返回格式
            WriGetMe.Say.StatusCode = "0000";
            // StatusCode is "0000" even when some rows failed to convert, so skipped rows show
            // only through Say.Message.
            return WriGetMe;
        }
    }
}
