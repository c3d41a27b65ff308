/*
 * Imports patrol plans from an uploaded Excel workbook into the patrol database and writes a JSON
 * summary to the HTTP response. ImprotPlanForELNOTO reads every worksheet and builds one plan name
 * per row. It looks up the row's area ID and calls InsertPlan, which inserts a new PATROL_PLANTBL
 * row, or handles an existing name by returning ID -2 (area updated) or -3 (skipped). Outcome
 * counts and per-row messages become a summary message and a timestamped log file under the upload
 * path. InsertPlanEquips separately adds a Patrol_equips row, and EscapeSql doubles single quotes
 * for the string literals these queries build.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using NetServ.Net.Json;
using System.Text.RegularExpressions;
using System.Web;

using RalveNia.DatabaseDAL;
using MapgisCity.Environment;

namespace CityPatrol.ELNOTO
{
    public class ELNOTOPlanImport
    {
        /// <summary>
        /// Each access builds a fresh object, so callers share no instance state.
        /// </summary>
        public static ELNOTOPlanImport Instance
        {
            get
            {
                return new ELNOTOPlanImport();
            }
        }

        public void ImprotPlanForELNOTO(HttpContext context, int userID, string trueName)
        {
            JsonObject jsonRst = new JsonObject();
            JsonWriter writer = new JsonWriter();

         

            InsertRnt insert = new InsertRnt();
            // The leading "{0}" is replaced by the summary when the log is written, so the log
            // opens with the totals; each "{1}" appended after a detail becomes a line break.
            StringBuilder detailmsgs = new StringBuilder("{0}");
            // Every row raises index 0 and then exactly one of indexes 1 to 4, so the last four
            // add up to the first unless the outer try aborts mid-row.
            int[] result = new int[5];// {计划总数,新计划数,更新区域计划数,跳过计划数,失败计划数}
            try
            {
                string filename = context.Request["filename"];
                filename = filename.Split(',')[1].Split('"')[3].Trim();
                // The root is normalized to end in exactly one separator, so a sibling folder
                // whose name merely begins with the upload folder's name fails the prefix test
                // below.
                string uploadRoot = Path.GetFullPath(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // A rejected path throws into the outer catch, so the response still reports
                // success with zero plans.
                if (!Path.GetFullPath(filename).StartsWith(uploadRoot, StringComparison.OrdinalIgnoreCase)) throw new ArgumentException("文件名无效");
                string id = string.Empty;

                // Each worksheet becomes one DataTable; its name with the '$' characters trimmed
                // supplies the shift segment of the plan name.
                DataSet ds = ExcelUtilties.ReadExcel2DataSet(filename);

                // These fixed values reach InsertPlan by position: UserID fills PipeEntityID,
                // EVENTID fills ISFEEDBACK, and EQUIP_POS fills PATHID.
                string UserID = "1";
                string USERNAME = trueName;
                string EVENTID = "1";
                string EQUIP_ENTITYIDS = null;
                string AREAID = "";
                string PLANCYCLEID = "";
                //确认使用用户及配置
                int PlanMakerID = userID;
                string EQUIP_POS = "";
                // Keeping duplicate names disallowed makes InsertPlan run its name check, which
                // produces the -2 and -3 outcomes counted below.
                bool AllowSameName = false;               
                string ISOPEN = "0";
                // The plan type is resolved once before the loop and reused for every row.
                string PLANTYPEID = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT ID FROM PATROL_PLANTYPE WHERE PLANTYPE='片区巡检' AND PID<>0", ref id));
                string ISTEMP = "1";

                string optTime = "";

                foreach (DataTable dt in ds.Tables)
                {
                    string dir = dt.TableName.Trim('$');
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The total is counted before the row's try, so rows that fail are still
                        // part of it.
                        result[0]++;

                        string PLANNAME = "";//区域-队伍-班次-日期
                        try
                        {
                            // Column 1 is the area, column 2 the team and column 3 the date, with
                            // the sheet name as the shift. Area A, team T on sheet "Night$" with
                            // date X gives "A-T-Night-X". Column 0 only labels the row in the log.
                            PLANNAME = (Convert.ToString(dr[1]) + "-" + Convert.ToString(dr[2]) + "-" + dir + "-" + Convert.ToString(dr[3])).Trim();
                            optTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                            // The area is looked up by name for every row, limited to AREATYPE 1.
                            AREAID = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT ID FROM PATROL_PLANAREA WHERE AREANAME='" + EscapeSql(Convert.ToString(dr[1]).Trim()) + "' AND AREATYPE=1", ref id));

                            insert = InsertPlan("", PLANNAME, PLANTYPEID, AREAID, EQUIP_POS, EQUIP_ENTITYIDS, UserID, EVENTID, USERNAME, PLANCYCLEID, ISOPEN, ISTEMP, AllowSameName, PlanMakerID);
                            // Rethrowing the failure message sends the row to the catch below,
                            // which counts it in index 4 together with the reason.
                            if (!insert.IsSuccess) throw new Exception(insert.Msg);

                            // InsertPlan uses -2 and -3 as markers for existing plans; any other
                            // value is the new plan's ID.
                            switch (Convert.ToInt32(insert.ID))
                            {
                                case -2:
                                    result[2]++;
                                    detailmsgs.Append("[" + dr[0] + "," + PLANNAME + "]:计划已存在，但区域有更新，更新关联执行区域;{1}");
                                    break;
                                case -3:
                                    result[3]++;
                                    detailmsgs.Append("[" + dr[0] + "," + PLANNAME + "]:计划已存在，且区域无更新，跳过此条计划导入;{1}");
                                    break;
                                default:
                                    detailmsgs.Append("[" + dr[0] + "," + PLANNAME + "]:计划不存在，新计划成功导入;{1}");
                                    result[1]++;
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            result[4]++;
                            // PLANNAME is still empty here if the exception arose while the name
                            // was being built.
                            detailmsgs.Append("[" + dr[0] + "," + PLANNAME + "]:此条计划导入失败，可能原因：" +ex.Message+ ";{1}");
                        }
                    }
                }

            }
            catch { }
            //创建计划导入详情日志文件
            string rstMsg = "总导入计划<" + result[0] + ">条，其中：{0}";
            // Only non-zero categories are listed. "{0}" marks line breaks, filled with a newline
            // for the log and with "\n" for the response.
            if (result[1] > 0) rstMsg += "计划不存在，新计划成功导入<" + result[1] + ">条;{0}";
            if (result[2] > 0) rstMsg += "计划已存在，但区域有更新，更新关联执行区域<" + result[2] + ">条;{0}";
            if (result[3] > 0) rstMsg += "计划已存在，且区域无更新，跳过此条计划导入<" + result[3] + ">条;{0}";
            if (result[4] > 0) rstMsg += "计划制定过程出现未知异常<" + result[4] + ">条;{0}";

            // success is set to true whatever the counts, so callers learn the outcome from msg.
            jsonRst.Add("success", true);
            string savePath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath +"ImportPlanForELNOTO\\";
            if (!System.IO.Directory.Exists(savePath))
                System.IO.Directory.CreateDirectory(savePath);
            // The log file is named from the current time down to the second.
            string detailFile="" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".log";
            string path = savePath + detailFile;
            // "{1}" markers become newlines first, and then the single leading "{0}" is replaced
            // by the formatted summary plus a newline.
            System.IO.File.WriteAllText(path, detailmsgs.ToString().Replace("{1}", Environment.NewLine).Replace("{0}", string.Format(rstMsg, Environment.NewLine) + Environment.NewLine));

            jsonRst.Add("msg", string.Format(rstMsg, "\\n") + "(详情参见服务器日志文件：" + detailFile + ")");
            jsonRst.Write(writer);
            // Regex.Unescape turns escape sequences in the serialized JSON text back into
            // characters before the response is written.
            context.Response.Write(Regex.Unescape(writer.ToString()));
        }

        /// <param name="Etypes">模糊匹配</param>
        /// <param name="Eentities">模糊匹配</param>
        public InsertRnt InsertPlanEquips(string ConnMsg, string Etypes, string Eentities, string Earea, string Epos)
        {
            InsertRnt insert = new InsertRnt();
            string sql = "";
            string errmsg = "";
            try
            {
                // Etypes and Eentities are LIKE patterns, so any wildcards come from the caller;
                // Earea is appended unquoted here, so it must be numeric text.
                sql = "select 1 FROM Patrol_equips where EQUIP_TYPE like '" + EscapeSql(Etypes) + "'" +
               "and  EQUIP_ENTITIES like '" + EscapeSql(Eentities) + "' and EquipAREA =" + Earea;
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, ref errmsg);

                int exitCount = dt.Rows.Count;

                sql = "insert into Patrol_equips(EQUIP_TYPE,EQUIP_ENTITIES,EquipAREA,EQUIP_POS) values('"
                 + EscapeSql(Etypes) + "','" + EscapeSql(Eentities) + "','" + EscapeSql(Earea) + "','" + EscapeSql(Epos) + "')";
                // The insert runs whatever the lookup above returned.
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, ref errmsg);

                sql = "select max(ID) FROM Patrol_equips";

                insert.IsSuccess = true;
                // The new row's ID is taken as the table's largest ID after the insert; any
                // exception, including a null scalar, ends in the catch with IsSuccess false.
                insert.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql, ref errmsg).ToString();

            }
            catch (Exception ex)
            {
                insert.IsSuccess = false;
                insert.Msg = ex.Message;
            }
            return insert;
        }

        /// <summary>
        /// 插入计划兼容SQLSERVER,ORACLE
        /// </summary>
        /// <param name="AllowSameName">允许计划名称重复</param>
        /// <param name="PlanMakerID">创建计划用户ID</param>
        public InsertRnt InsertPlan(string ConnMsg, string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIP_ENTITYIDS, string PipeEntityID, string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN, string ISTEMP, bool AllowSameName = false, int PlanMakerID = 0)
        {
            InsertRnt insert = new InsertRnt();
            string sql = "";
            string errmsg = "";

            try
            {
                // The database type is read here but consulted only in Step 2, after the row has
                // already been inserted.
                string dbType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];

                //Step 0.判断计划是否重名，如果重名 ID=-2或-3,不插入
                if (!AllowSameName)
                {
                    // Only rows with ISEXIT = 1 count as existing, and new plans are inserted with
                    // that flag, so each import sees earlier ones.
                    sql = "select ID,AREAID from PATROL_PLANTBL where ISEXIT = 1 and PLANNAME = '" + EscapeSql(PLANNAME) + "'";
                    DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, ref errmsg);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        insert.IsSuccess = true;


                        //如果重名根据计划名称修改区域ID
                        //判断区域ID是否相同，如果相同提示计划已存在
                        if (Convert.ToString(dt.Rows[0][1]) != AREAID)
                        {
                            DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROL_PLANTBL SET AREAID=" + AREAID + " WHERE ID=" + dt.Rows[0][0], ref errmsg);
                            insert.Msg = "已有计划区域更新";
                            insert.ID = "-2";
                        }
                        else
                        {
                            insert.Msg = ("计划存在完全重复");
                            insert.ID = "-3";
                        }
                        return insert;
                    }
                }

                //Step 1. 插入基本信息
                sql = "insert into  PATROL_PLANTBL (" +
                    "PLANNAME,PLANTYPEID,ISFEEDBACK," +
                    "PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID) " +
                    "values('" + EscapeSql(PLANNAME) + "','" + EscapeSql(PLANTYPEID) + "','" + EscapeSql(ISFEEDBACK) + "','" + EscapeSql(PLAN_MAKER)
                    + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + EscapeSql(PLANCYCLEID) + "','" + EscapeSql(ISOPEN)
                    + "','" + EscapeSql(ISTEMP) + "',1," + PlanMakerID + ")";

                int result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, ref errmsg);
                // Any result above -1 counts as success, including zero rows.
                if (result > -1)
                {
                    insert.IsSuccess = true;

                }
                else
                {
                    insert.IsSuccess = false;
                    insert.Msg = "插入计划失败,可能原因：" + errmsg;
                    return insert;
                }
                // The new ID is found by name, newest creation time first, so with same-named
                // plans the latest one is taken.
                if (dbType == "SQLSERVER")
                {
                    sql = "select top 1 ID from PATROL_PLANTBL where PLANNAME = '" + EscapeSql(PLANNAME) + "' order by PLAN_CREATETIME desc";
                }
                else if (dbType == "ORACLE")
                {
                    sql = "select ID from (select ID from PATROL_PLANTBL where PLANNAME = '" + EscapeSql(PLANNAME) + "' order by PLAN_CREATETIME desc) where rownum <= 1";
                }
                else
                {
                    insert.IsSuccess = false;
                    insert.Msg = ("仅支持SQLSERVER和ORACLE数据库");
                    return insert;
                }

                insert.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql, ref errmsg).ToString();

                result = -1;
                // Each optional column is set by its own update only when its value is non-blank.
                // The values are appended unquoted, so they must be numeric text. IsSuccess
                // reflects the last update that runs, while Msg keeps the text of any earlier
                // failure.
                if (!string.IsNullOrWhiteSpace(AREAID))
                {
                    sql = "update PATROL_PLANTBL set AREAID =" + AREAID + " where ID=" + insert.ID;
                    result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, ref errmsg);
                    if (result > -1)
                    {
                        insert.IsSuccess = true;
                    }
                    else
                    {
                        insert.IsSuccess = false;
                        insert.Msg = ("插入计划区域失败");
                    }
                }

                if (!string.IsNullOrWhiteSpace(PATHID))
                {
                    sql = "update PATROL_PLANTBL set PATHID =" + PATHID + " where ID=" + insert.ID;
                    result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, ref errmsg);
                    if (result > -1)
                    {
                        insert.IsSuccess = true;
                    }
                    else
                    {
                        insert.IsSuccess = false;
                        insert.Msg = ("插入计划路径失败");
                    }
                }

                if (!string.IsNullOrWhiteSpace(EQUIP_ENTITYIDS))
                {
                    sql = "update PATROL_PLANTBL set EQUIP_ENTITYIDS=" + EQUIP_ENTITYIDS + " where ID=" + insert.ID;
                    result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, ref errmsg);
                    if (result > -1)
                    {
                        insert.IsSuccess = true;
                    }
                    else
                    {
                        insert.IsSuccess = false;
                        insert.Msg = ("插入设备失败");
                    }
                }

                if (!string.IsNullOrWhiteSpace(PipeEntityID))
                {
                    sql = "update PATROL_PLANTBL set PIPE_ENTITYIDS = "
                                        + PipeEntityID + " where ID = " + insert.ID;

                    result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, ref errmsg);
                    if (result > -1)
                    {
                        insert.IsSuccess = true;
                    }
                    else
                    {
                        insert.IsSuccess = false;
                        insert.Msg = ("插入管线失败");
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception, including ToString on a null scalar result, is returned as a
                // failure carrying its message.
                insert.IsSuccess = false;
                insert.Msg = ex.Message;
            }
            return insert;
        }

        /// <summary>
        /// Doubles single quotes so that a value such as a'b becomes a''b inside a quoted SQL
        /// literal. A null input stays null, which concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
