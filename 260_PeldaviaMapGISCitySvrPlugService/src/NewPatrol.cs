/*
 * Manages patrol plans in PATROL_PLANTBL through DatabaseHelper.PatrolDBInstance by building SQL
 * text and handing it to the patrol database. Text values pass through EscapeSqlText and numeric
 * values through SqlNumber or SqlNumberList before they are spliced in, so a malformed number
 * throws and ends in the calling method's catch block as a failed result. InsertPlan adds a plan
 * row and then fills its optional links one update at a time, while DelPlan and the first
 * UpdatePlan change rows in place. The second UpdatePlan versions a plan instead: it creates new
 * area, path and entity rows, copies the plan row, points the copy at the new rows, retires the
 * original with ISEXIT = 0 and moves plan flows and task units to the copy. A static constructor
 * creates the CIV_TRACE_HISTORY table the first time the class is used.
 */
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using Peldavia.MapGISCitySvr.NewPatrol;
using DatabaseDAL;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : INewPatrolFactory, Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, ICloneable
    {
        /// <summary>
        /// Runs once per process, before the first instance or static member of the class is used.
        /// The errorInfo from either call is not inspected, so a failed check or create does not
        /// stop the type from loading.
        /// </summary>
        static NewPatrol()
        {
            // SQL Server DDL (bracketed identifiers, IDENTITY, CLUSTERED primary key), run only
            // when the existence check reports the table as missing. ID is an auto-incrementing
            // bigint key, and every other column allows null.
            string sql = @"CREATE TABLE [dbo].[CIV_TRACE_HISTORY](
                            [ID][bigint] IDENTITY(1, 1) NOT NULL,
                            [UserID] [int] NULL,
	                        [ReportTime] [datetime] NULL,
	                        [X] [float] NULL,
	                        [Y] [float] NULL,
	                        [Longitude] [float] NULL,
	                        [Latitude] [float] NULL,
	                        [Provider] [varchar] (50) NULL,
	                        [Accuracy] [float] NULL,
	                        [Speed] [float] NULL,
	                        [CPU] [varchar] (50) NULL,
	                        [Memory] [varchar] (50) NULL,
	                        [Battery] [varchar] (50) NULL,
                            CONSTRAINT[PK_CIV_TRACE_HISTORY] PRIMARY KEY CLUSTERED
                        (
                            [ID] ASC
                        )WITH(PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON[PRIMARY]
                        ) ON[PRIMARY]";
            string errorInfo = "";
            if (!DatabaseHelper.PatrolDBInstance.ExistTable("CIV_TRACE_HISTORY", out errorInfo))
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errorInfo);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in a SQL literal, e.g.
        /// it's becomes it''s. Null is returned as null, and concatenating null into the SQL text
        /// yields an empty literal ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only an optionally signed whole number that fits in a long. Surrounding
        /// whitespace is trimmed first because AllowLeadingSign alone would reject it. The result
        /// is re-rendered with the invariant culture, e.g. " -12 " gives "-12" and "+7" gives "7".
        /// Decimals, thousands separators, empty strings and other text throw FormatException,
        /// out-of-range values throw OverflowException, and null throws on Trim. Callers rely on
        /// these exceptions reaching their catch blocks; they do not inspect a return value.
        /// </summary>
        private static string SqlNumber(string value)
        {
            return long.Parse(value.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Validates a comma-separated ID list one element at a time with SqlNumber and rejoins it
        /// without spaces, e.g. "3, 4,5" becomes "3,4,5". An empty element, as in "3,,4" or a
        /// trailing comma, fails the whole list. An empty string fails too, because Split yields
        /// one empty element.
        /// </summary>
        private static string SqlNumberList(string values)
        {
            return string.Join(",", Array.ConvertAll(values.Split(','), SqlNumber));
        }

        /// <summary>
        /// Creates a plan row and returns its new ID in InsertRnt.ID. It first rejects a name
        /// already used by a live plan unless AllowSameName is true, then inserts the row and reads
        /// its ID back by name. After that it writes AREAID, PATHID, EQUIP_ENTITYIDS and
        /// PIPE_ENTITYIDS in separate updates, each only when its argument is not blank. Blank link
        /// arguments leave those columns as the insert left them.
        /// </summary>
        public InsertRnt InsertPlan(string ConnMsg, string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIP_ENTITYIDS, string PipeEntityID, string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN, string ISTEMP,bool  AllowSameName = false,int PlanMakerID = 0)
        {
            InsertRnt t = new InsertRnt();
            string szSql = "";
            try
            {
                // The DataServerType app setting picks the dialect for the ID read-back below;
                // only the exact values SQLSERVER and ORACLE produce a query there.
                string typename = ConfigurationManager.AppSettings["DataServerType"];

                // Only live plans (ISEXIT = 1) count, so the name of a plan removed by DelPlan can
                // be reused. Only existence matters, hence selecting the constant 1.
                szSql = "select 1 from PATROL_PLANTBL where ISEXIT = 1 and PLANNAME = '" + EscapeSqlText(PLANNAME) + "'";
                DataTable dtRet = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(szSql);
                if (dtRet != null && dtRet.Rows.Count > 0 && !AllowSameName)
                {
                    t.IsSuccess = false;
                    t.Msg = "此特定计划名称已经被存在，请更换名称！";
                }
                else
                {
                    // PLANTYPEID, ISFEEDBACK, PLANCYCLEID, ISOPEN and ISTEMP go in as quoted text,
                    // while the GetDbSystemDate result is spliced in as returned, without added
                    // quotes. The new row is marked live with ISEXIT = 1.
                    szSql = "insert into  PATROL_PLANTBL (PLANNAME,PLANTYPEID,ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID) values(" +
                        "'" + EscapeSqlText(PLANNAME) + "','" + EscapeSqlText(PLANTYPEID) + "','" + EscapeSqlText(ISFEEDBACK) + "','" + EscapeSqlText(PLAN_MAKER) + "'," +
                        "" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + EscapeSqlText(PLANCYCLEID) + "','" + EscapeSqlText(ISOPEN) + "','" + EscapeSqlText(ISTEMP) + "',1," + PlanMakerID + ")";
                    int iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql);
                    // Any non-negative count from ExecuteNonQuery counts as success here,
                    // including 0. Only a negative return is treated as a failed insert and ends
                    // the method early.
                    if (iSucceed > -1)
                    {
                        t.IsSuccess = true;
                    }
                    else
                    {
                        t.IsSuccess = false;
                        t.Msg = "插入计划失败";
                        return t;
                    }

                    // The new ID is looked up by name, taking the row with the latest
                    // PLAN_CREATETIME. When AllowSameName lets several plans share a name, this
                    // ordering selects the most recently created one.
                    if (typename == "SQLSERVER")
                    {
                        szSql = "select top 1 ID from PATROL_PLANTBL where PLANNAME = '" + EscapeSqlText(PLANNAME) + "' order by PLAN_CREATETIME desc";
                    }
                    else if (typename == "ORACLE")
                    {
                        szSql = "select ID from (select ID from PATROL_PLANTBL where PLANNAME = '" + EscapeSqlText(PLANNAME) + "' order by PLAN_CREATETIME desc) where rownum <= 1";
                    }
                    else
                    {
                        t.IsSuccess = false;
                        t.Msg = "仅支持SQLSERVER和ORACLE数据库";
                    }
                    // The scalar result is turned into text with ToString and reused unquoted as
                    // the key of every update below. A null result would throw here and end in the
                    // catch block.
                    t.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(szSql).ToString();
                    // Resets the status before the optional updates. Each of the four blocks below
                    // sets IsSuccess again, so the final flag reflects the last update that ran,
                    // while a Msg set by an earlier failing block is kept.
                    iSucceed = -1;


                    if (!string.IsNullOrWhiteSpace(AREAID))
                    {
                        // SqlNumber requires a single integer here; the path, equipment and pipe
                        // blocks below follow the same pattern.
                        szSql = "update PATROL_PLANTBL set AREAID =" + SqlNumber(AREAID) + " where ID=" + t.ID;
                        iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql);
                        if (iSucceed > -1)
                        {
                            t.IsSuccess = true;
                        }
                        else
                        {
                            t.IsSuccess = false;
                            t.Msg = "插入计划区域失败";
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(PATHID))
                    {
                        szSql = "update PATROL_PLANTBL set PATHID =" + SqlNumber(PATHID) + " where ID=" + t.ID;
                        iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql);
                        if (iSucceed > -1)
                        {
                            t.IsSuccess = true;
                        }
                        else
                        {
                            t.IsSuccess = false;
                            t.Msg = "插入计划路径失败";
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(EQUIP_ENTITYIDS))
                    {
                        // EQUIP_ENTITYIDS holds the ID of one PATROL_EQUIPS row, as the joins in
                        // the second UpdatePlan show. So "12" passes, while "12,13" throws and the
                        // method returns the FormatException message.
                        szSql = "update PATROL_PLANTBL set EQUIP_ENTITYIDS=" + SqlNumber(EQUIP_ENTITYIDS) + " where ID=" + t.ID;
                        iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql);
                        if (iSucceed > -1)
                        {
                            t.IsSuccess = true;
                        }
                        else
                        {
                            t.IsSuccess = false;
                            t.Msg = "插入设备失败";
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(PipeEntityID))
                    {
                        // PIPE_ENTITYIDS likewise points at a single PATROL_EQUIPS row, as the
                        // pipe joins below show.
                        szSql = "update PATROL_PLANTBL set PIPE_ENTITYIDS = " + SqlNumber(PipeEntityID) + " where ID = " + t.ID;
                        iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql);
                        if (iSucceed > -1)
                        {
                            t.IsSuccess = true;
                        }
                        else
                        {
                            t.IsSuccess = false;
                            t.Msg = "插入管线失败";
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                // Parsing and database exceptions end here. Statements that already ran are not
                // undone, so the plan row can exist even when IsSuccess is false.
                t.IsSuccess = false;
                t.Msg = ex.Message;
            }

            return t;
        }

        /// <summary>
        /// Sets ISEXIT = 0 on the listed plans, keeping the rows but taking them out of
        /// InsertPlan's duplicate-name check. IDList is validated before any statement runs, so one
        /// malformed entry throws and nothing changes. The affected-row count is not checked, so
        /// IDs that match no row still give IsSuccess true.
        /// </summary>
        public Rnt DelPlan(string ConnMsg, string IDList)
        {
            Rnt t = new Rnt();
            string szSql = "";
            try
            {
                szSql = "update PATROL_PLANTBL set ISEXIT = 0 where ID in (" + SqlNumberList(IDList) + ")";
                //修改为标记删除，以提高系统健壮性
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql);
                t.IsSuccess = true;
            }
            catch (Exception ex)
            {
                t.IsSuccess = false;
                t.Msg = ex.Message;
            }

            return t;
        }

        /// <summary>
        /// Overwrites a plan row in place. Unlike InsertPlan, every numeric argument goes through
        /// SqlNumber, so PLANTYPEID, AREAID, PATHID, EQUIP_ENTITYIDS, PipeEntityID, ISFEEDBACK,
        /// PLANCYCLEID and ISOPEN must all be present integers. A blank one throws, and the
        /// exception message is returned. ISTEMP and ISEXIT are left untouched.
        /// </summary>
        public Rnt UpdatePlan(string ConnMsg, string ID, string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIP_ENTITYIDS, string PipeEntityID, string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN)
        {
            Rnt t = new Rnt();
            string szSql = "";
            try
            {
                // The name check excludes only the plan being updated and has no ISEXIT filter. So
                // unlike in InsertPlan, the name of a retired plan also blocks the rename.
                szSql = "select 1 from PATROL_PLANTBL where  (ID <>" + SqlNumber(ID) + " and PLANNAME = '" + EscapeSqlText(PLANNAME) + "')";

                DataTable dtRet = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(szSql);
                if (dtRet != null && dtRet.Rows.Count > 0)
                {
                    t.IsSuccess = false;
                    t.Msg = "此计划不存在或者此计划名已被占用，请更换！";
                }
                else
                {
                    szSql = "update PATROL_PLANTBL set PLANNAME ='" + EscapeSqlText(PLANNAME) + "',PLANTYPEID =" + SqlNumber(PLANTYPEID) + ",AREAID=" + SqlNumber(AREAID) + "," +
                        "PATHID=" + SqlNumber(PATHID) + "," +
                      "EQUIP_ENTITYIDS =" + SqlNumber(EQUIP_ENTITYIDS) + ",PIPE_ENTITYIDS = " + SqlNumber(PipeEntityID) + ",ISFEEDBACK=" + SqlNumber(ISFEEDBACK) + ",PLAN_MAKER ='" + EscapeSqlText(PLAN_MAKER) + "',PLANCYCLEID=" + SqlNumber(PLANCYCLEID) +
                      ",ISOPEN=" + SqlNumber(ISOPEN) + " where ID= " + SqlNumber(ID);
                    int iSucceed = -1;
                    iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql);
                    // Success only requires a non-negative count from ExecuteNonQuery; a count of
                    // zero is accepted.
                    if (iSucceed > -1)
                    {
                        t.IsSuccess = true;
                    }
                    else
                    {
                        t.IsSuccess = false;
                        t.Msg = "更新计划失败";
                    }
                }

            }
            catch (Exception ex)
            {

                t.IsSuccess = false;
                t.Msg = ex.Message;
            }
            return t;
        }

        /// <summary>
        /// Versions a plan rather than editing it. New geometry and entity rows are created, the
        /// plan row is copied, the copy is pointed at the new rows and the original is retired with
        /// ISEXIT = 0. Unless IsOnlyPlan is true, plan flows and their task units then move to the
        /// copy. An argument equal to "NoChange" means keep the current value. Say.StatusCode is
        /// "0000" on success, "1004" when a lookup fails, "1001" when the copy insert fails and
        /// "1003" for other failed writes or exceptions. GetMe carries the new plan ID on success
        /// and the original PlanID otherwise.
        /// </summary>
        public UpdatePlanResult UpdatePlan(string ConnMsg, string PlanID, string PatrolArea, string PatrolPath, string PatrolPathPoly, string EquipArea, string EquipEntities, string EquipType, string EquipPos, string PipeArea, string PipeEntities, string PipeType, string PipePos, bool IsOnlyPlan, string PlanType)
        {
            UpdatePlanResult t = new UpdatePlanResult();
            // The early exit checks the patrol, equipment and pipe arguments. Pipe-only edits still
            // go through the copy path.
            if (PatrolArea == "NoChange" && PatrolPath == "NoChange" && PatrolPathPoly == "NoChange" && EquipArea == "NoChange" && EquipEntities == "NoChange" && PipeArea == "NoChange" && PipeEntities == "NoChange")
            {
                // Nothing is written: the original PlanID is returned with the success code.
                t.Say.StatusCode = "0000";
                t.Say.Message = "计划无改动";
                t.GetMe = PlanID;
                return t;
            }

            // "-1" is the sentinel for keeping the value copied from the original row. Only IDs
            // changed below are written into the copy's update.
            string patrolAreaID = "-1";
            string patrolPathID = "-1";
            string equipAreaID = "-1";
            string equipPointListID = "-1";
            string pipeAreaID = "-1";
            string pipeLineListID = "-1";
            string newPlanID = "-1";
            string szSql = "";
            DataTable dtResult = null;
            string errorInfo = "";

            try
            {
                int iSucceed;
                //判断是否更新巡检区域
                if (PatrolArea == "NoChange")
                {
                    patrolAreaID = "-1";
                }
                else
                {
                    string areaName = "";
                    // Reads the current area name through the plan's AREAID join. If the plan has
                    // no linked area, the join returns no row and the method stops with 1004, so a
                    // plan without an area cannot gain one here.
                    szSql = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2 where t1.ID=t2.AREAID and t2.ID=" + SqlNumber(PlanID);
                    dtResult = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(szSql, out errorInfo);
                    if (dtResult != null && dtResult.Rows.Count > 0 && errorInfo == "")
                    {
                        areaName = dtResult.Rows[0]["AREANAME"].ToString();
                    }
                    else
                    {
                        t.Say.StatusCode = "1004";
                        t.Say.Message = "获取计划区域失败";
                        t.GetMe = PlanID;
                        return t;
                    }
                    // A new area row is created under the old name with PatrolArea as its geometry
                    // instead of editing the old one. The retired original therefore keeps
                    // pointing at its unchanged area.
                    AddPatrolAreaResult areaResult = this.AddPatrolArea(ConnMsg, areaName, PatrolArea, "2", "", "");
                    if (areaResult.Success)
                    {
                        patrolAreaID = areaResult.PatrolAreaInfo.AreaID;
                    }
                    else
                    {
                        patrolAreaID = "-1";
                        t.Say.StatusCode = "1003";
                        t.Say.Message = "插入计划区域失败";
                        t.GetMe = PlanID;
                        return t;
                    }
                }

                //判断是否更新巡检路径
                if (PatrolPath == "NoChange" || PatrolPathPoly == "NoChange")
                {
                    patrolPathID = "-1";
                }
                else
                {
                    string pathName = "";
                    szSql = "select t1.PATHNAME from PATROL_PLANPATH t1,PATROL_PLANTBL t2 where t1.ID=t2.PATHID and t2.ID=" + SqlNumber(PlanID);
                    dtResult = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(szSql, out errorInfo);
                    if (dtResult != null && dtResult.Rows.Count > 0 && errorInfo == "")
                    {
                        pathName = dtResult.Rows[0]["PATHNAME"].ToString();
                        // The name read above is replaced by a fresh GUID string, so the new path
                        // row gets its own unique name. The lookup still matters, because a plan
                        // without a linked path stops with 1004.
                        pathName = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        t.Say.StatusCode = "1004";
                        t.Say.Message = "获取计划路径失败";
                        t.GetMe = PlanID;
                        return t;
                    }
                    InsertRnt pathResult = this.InsertPlanPath(ConnMsg, pathName, PatrolPath, PatrolPathPoly);
                    if (pathResult.IsSuccess)
                    {
                        patrolPathID = pathResult.ID;
                    }
                    else
                    {
                        patrolPathID = "-1";
                        t.Say.StatusCode = "1003";
                        t.Say.Message = "插入计划路径失败";
                        t.GetMe = PlanID;
                        return t;
                    }
                }

                // Only the equipment and pipe plan types, matched by their exact literal values,
                // can create new entity lists. Any other PlanType, including the path type, leaves
                // both entity IDs at "-1".
                if (PlanType == "设备巡检")
                {
                    //获取设备计划对应的区域ID
                    szSql = "select t1.EQUIPAREA from PATROL_EQUIPS t1,PATROL_PLANTBL t2 where t1.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + SqlNumber(PlanID);
                    // Reads the current equipment area from the PATROL_EQUIPS row the plan points
                    // to. Unlike in the pipe branch, a missing row is not an error here, and
                    // equipAreaID stays "-1".
                    dtResult = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(szSql);
                    if (dtResult != null && dtResult.Rows.Count > 0)
                    {
                        equipAreaID = dtResult.Rows[0]["EQUIPAREA"].ToString();
                    }

                    //判断是否更新设备区域
                    if (EquipArea == "NoChange")
                    {
                    }
                    else
                    {
                        string areaName = "";
                        // The area name is found through two joins, from the plan to PATROL_EQUIPS
                        // to PATROL_PLANAREA, and is reused as the name of the new area row.
                        szSql = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2,PATROL_EQUIPS t3 where t1.ID=t3.EQUIPAREA and t3.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + SqlNumber(PlanID);
                        dtResult = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(szSql, out errorInfo);
                        if (dtResult != null && dtResult.Rows.Count > 0 && errorInfo == "")
                        {
                            areaName = dtResult.Rows[0]["AREANAME"].ToString();
                        }
                        else
                        {
                            t.Say.StatusCode = "1004";
                            t.Say.Message = "获取设备区域失败";
                            t.GetMe = PlanID;
                            return t;
                        }

                        AddPatrolAreaResult areaResult = this.AddPatrolArea(ConnMsg, areaName, EquipArea, "2", "", "");
                        if (areaResult.Success)
                        {
                            equipAreaID = areaResult.PatrolAreaInfo.AreaID;
                        }
                        else
                        {
                            t.Say.StatusCode = "1003";
                            t.Say.Message = "插入计划区域失败";
                            t.GetMe = PlanID;
                            return t;
                        }
                    }

                    //判断是否更新设备点或某类型的值
                    if (EquipEntities == "NoChange" && EquipArea == "NoChange")
                    {
                        equipPointListID = "-1";
                    }
                    else
                    {
                        // Reached when either the entities or the area changed. The list row
                        // records its area in EQUIPAREA, so a new area needs a new list even for
                        // the same entities. equipAreaID is the area just created when EquipArea
                        // changed, otherwise the one read above.
                        InsertRnt insertResult = this.InsertPlanEquips(ConnMsg, EquipType, EquipEntities, equipAreaID, EquipPos);
                        if (insertResult.IsSuccess)
                        {
                            equipPointListID = insertResult.ID;
                        }
                        else
                        {
                            equipPointListID = "-1";
                            t.Say.StatusCode = "1003";
                            t.Say.Message = "插入设备失败";
                            t.GetMe = PlanID;
                            return t;
                        }
                    }
                }
                else if (PlanType == "管线巡检")
                {
                    //获取管线计划对应的区域ID
                    szSql = "select t1.EQUIPAREA from PATROL_EQUIPS t1,PATROL_PLANTBL t2 where t1.ID=t2.PIPE_ENTITYIDS and t2.ID=" + SqlNumber(PlanID);
                    // Unlike the equipment branch, a pipe plan must already point at a
                    // PATROL_EQUIPS row with an area; otherwise the method stops with 1004 before
                    // anything is written.
                    dtResult = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(szSql, out errorInfo);
                    if (dtResult != null && dtResult.Rows.Count > 0 && errorInfo == "")
                    {
                        pipeAreaID = dtResult.Rows[0]["EQUIPAREA"].ToString();
                    }
                    else
                    {
                        t.Say.StatusCode = "1004";
                        t.Say.Message = "获取管线区域失败";
                        t.GetMe = PlanID;
                        return t;
                    }

                    //判断是否更新管线区域
                    if (PipeArea == "NoChange")
                    {
                    }
                    else
                    {
                        string areaName = "";
                        // Same two-join lookup as in the equipment branch, but following
                        // PIPE_ENTITYIDS instead of EQUIP_ENTITYIDS.
                        szSql = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2,PATROL_EQUIPS t3 where t1.ID=t3.EQUIPAREA and t3.ID=t2.PIPE_ENTITYIDS and t2.ID=" + SqlNumber(PlanID);
                        dtResult = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(szSql, out errorInfo);
                        if (dtResult != null && dtResult.Rows.Count > 0 && errorInfo == "")
                        {
                            areaName = dtResult.Rows[0]["AREANAME"].ToString();
                        }
                        else
                        {
                            t.Say.StatusCode = "1004";
                            t.Say.Message = "获取管线区域失败";
                            t.GetMe = PlanID;
                            return t;
                        }

                        AddPatrolAreaResult areaResult = this.AddPatrolArea(ConnMsg, areaName, PipeArea, "2", "", "");
                        if (areaResult.Success)
                        {
                            pipeAreaID = areaResult.PatrolAreaInfo.AreaID;
                        }
                        else
                        {
                            t.Say.StatusCode = "1003";
                            t.Say.Message = "插入计划区域失败";
                            t.GetMe = PlanID;
                            return t;
                        }
                    }

                    //判断是否更新管线点或某类型的值
                    if (PipeEntities == "NoChange" && PipeArea == "NoChange")
                    {
                        pipeLineListID = "-1";
                    }
                    else
                    {
                        // Pipe lists are stored through InsertPlanEquips too, in PATROL_EQUIPS,
                        // using the pipe area read or created above.
                        InsertRnt insertResult = this.InsertPlanEquips(ConnMsg, PipeType, PipeEntities, pipeAreaID, PipePos);
                        if (insertResult.IsSuccess)
                        {
                            pipeLineListID = insertResult.ID;
                        }
                        else
                        {
                            pipeLineListID = "-1";
                            t.Say.StatusCode = "1003";
                            t.Say.Message = "插入管线失败";
                            t.GetMe = PlanID;
                            return t;
                        }
                    }
                }
                else
                {
                    // Plans of other types keep the entity links copied from the original.
                    equipPointListID = "-1";
                    pipeLineListID = "-1";
                }

                //复制一份计划表
                szSql = "insert PATROL_PLANTBL select PLANNAME,PLANTYPEID,AREAID,PATHID,EQUIP_ENTITYIDS,PIPE_ENTITYIDS,ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID from PATROL_PLANTBL where ID=" + SqlNumber(PlanID);
                // The insert-select copies every column except ID, so the copy starts with the
                // original's name, creation time, ISTEMP and ISEXIT. At least one affected row is
                // required, so a PlanID that matches no plan stops here with 1001.
                iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql, out errorInfo);
                if (iSucceed <= 0 || errorInfo != "")
                {
                    t.Say.StatusCode = "1001";
                    t.Say.Message = "插入计划失败";
                    t.GetMe = PlanID;
                    return t;
                }

                //获取新计划的ID
                szSql = "select ID from PATROL_PLANTBL order by ID desc";
                dtResult = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(szSql, out errorInfo);
                if (dtResult != null && dtResult.Rows.Count > 0 && errorInfo == "")
                {
                    newPlanID = dtResult.Rows[0]["ID"].ToString();
                }
                else
                {
                    t.Say.StatusCode = "1004";
                    t.Say.Message = "获取新计划失败";
                    t.GetMe = PlanID;
                    return t;
                }

                //更改计划表信息
                szSql = "update PATROL_PLANTBL set ISTEMP=0,";
                // ISTEMP=0 is always in the SET list, so the statement stays valid even when no ID
                // changed. Each changed ID adds a trailing comma that TrimEnd removes below.
                if (patrolAreaID != "-1")
                {
                    szSql = szSql + " AREAID=" + patrolAreaID + ",";
                }
                if (patrolPathID != "-1")
                {
                    szSql = szSql + " PATHID=" + patrolPathID + ",";
                }
                if (equipPointListID != "-1")
                {
                    szSql = szSql + " EQUIP_ENTITYIDS=" + equipPointListID + ",";
                }
                if (pipeLineListID != "-1")
                {
                    szSql = szSql + " PIPE_ENTITYIDS=" + pipeLineListID + ",";
                }
                // Example: if only the path changed, to 57, the text here becomes "update
                // PATROL_PLANTBL set ISTEMP=0, PATHID=57", and the where clause targeting
                // newPlanID is appended next.
                szSql = szSql.TrimEnd(',');
                szSql = szSql + " where ID=" + newPlanID;
                iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql, out errorInfo);
                if (iSucceed <= 0 || errorInfo != "")
                {
                    t.Say.StatusCode = "1003";
                    t.Say.Message = "修改计划失败";
                    t.GetMe = PlanID;
                    return t;
                }

                //将原计划废除
                szSql = "update PATROL_PLANTBL set ISEXIT = 0 where ID=" + SqlNumber(PlanID);
                // Only the original is retired. The copy keeps the ISEXIT value it was copied
                // with.
                iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql, out errorInfo);
                if (iSucceed <= 0 || errorInfo != "")
                {
                    t.Say.StatusCode = "1003";
                    t.Say.Message = "删除计划失败";
                    t.GetMe = PlanID;
                    return t;
                }

                // When IsOnlyPlan is true, plan flows and task units stay attached to the retired
                // original.
                if (!IsOnlyPlan)
                {
                    //更改任务集信息
                    szSql = "update PATROL_PLANFLOW set PLAN_ID = " + newPlanID + " where PLAN_ID = " + SqlNumber(PlanID);
                    iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql, out errorInfo);
                    // Here a count of zero passes (< 0 rather than <= 0), so a plan without any
                    // flows still succeeds.
                    if (iSucceed < 0 || errorInfo != "")
                    {
                        t.Say.StatusCode = "1003";
                        t.Say.Message = "修改任务集失败";
                        t.GetMe = PlanID;
                        return t;
                    }

                    //更改任务信息
                    if (PlanType == "设备巡检" && EquipEntities != "NoChange")
                    {
                        // Counts entities across both separators, e.g. "11,12|13" becomes
                        // "11,12,13" and gives 3. The loop then builds "0,0,0", one zero per
                        // entity, resetting arrival and feedback for every task unit of the moved
                        // flows.
                        int iEntityCount = EquipEntities.Replace('|', ',').Split(',').Length;
                        string newEntitiesState = "";
                        for (int i = 1; i < iEntityCount; i++)
                        {
                            newEntitiesState += "0,";
                        }
                        newEntitiesState += "0";
                        szSql = "update PATROL_TASKUNIT set ISARRIVE = '" + newEntitiesState + "',ISFEEDBACK = '" + newEntitiesState +
                            "' where PLANFLOWID in (select ID from PATROL_PLANFLOW where PLAN_ID = " + newPlanID + ")";
                        iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql, out errorInfo);
                        if (iSucceed < 0 || errorInfo != "")
                        {
                            t.Say.StatusCode = "1003";
                            t.Say.Message = "修改任务失败";
                            t.GetMe = PlanID;
                            return t;
                        }
                    }
                    else if (PlanType == "路径巡检" && PatrolPath != "NoChange")
                    {
                        // Counts path points by the "],[" boundaries between bracketed pairs. For
                        // example, "[1,2],[3,4],[5,6]" becomes "[1,2|3,4|5,6]" and splits into 3,
                        // giving "0,0,0". Path plans reset only ISARRIVE, and pipe plans get no
                        // task reset at all.
                        int iEntityCount = PatrolPath.Replace("],[", "|").Split('|').Length;
                        string newEntitiesState = "";
                        for (int i = 1; i < iEntityCount; i++)
                        {
                            newEntitiesState += "0,";
                        }
                        newEntitiesState += "0";
                        szSql = "update PATROL_TASKUNIT set ISARRIVE = '" + newEntitiesState +
                            "' where PLANFLOWID in (select ID from PATROL_PLANFLOW where PLAN_ID = " + newPlanID + ")";
                        iSucceed = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(szSql, out errorInfo);
                        if (iSucceed < 0 || errorInfo != "")
                        {
                            t.Say.StatusCode = "1003";
                            t.Say.Message = "修改任务失败";
                            t.GetMe = PlanID;
                            return t;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including a FormatException from SqlNumber, maps to 1003.
                // Statements already executed are not undone, so new area, path or list rows, or a
                // copied plan, can remain.
                t.Say.StatusCode = "1003";
                t.Say.Message = "修改计划失败";
                t.GetMe = PlanID;
                return t;
            }
            // Reached only when every step passed. GetMe then carries the copy's ID, which is the
            // live plan from now on because the original is retired.
            t.Say.StatusCode = "0000";
            t.Say.Message = "";
            t.GetMe = newPlanID;

            return t;
        }
    }
}
