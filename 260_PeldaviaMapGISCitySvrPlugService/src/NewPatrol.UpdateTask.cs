/*
 * Implements patrol-plan operations that read and write the patrol database through
 * DatabaseHelper.PatrolDBInstance: re-planning a task, recording and trimming patrol traces,
 * reading work times, importing Excel sheets and assembling construction-area records. UpdateTask
 * is the longest path. It validates IDs, stores any changed area, path, equipment or pipe
 * selection as new rows, and clones the plan row and its plan-flow row so the changes apply to a
 * copy. It then repoints PATROL_TASKUNIT rows at the cloned flow. The two ExcelToDataSet overloads
 * read .xls sheets over Jet OLE DB and use GetSheetNames2, which reads the same file with NPOI, to
 * list the sheets. Most failures are reported through the return value; only input handled before
 * a try block can throw to the caller.
 */
using DatabaseDAL;
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.Data;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 更改作业任务
        /// </summary>
        /// <param name="UTParams">参数实体</param>
        public UpdatePlanResult UpdateTask(UpdateTaskParams UTParams)
        {
            // UPResult is returned on every path with GetMe set to the caller's task_id.
            // Say.StatusCode is 0000 for success or no change, 1001 when a row could not be
            // inserted, 1003 for unparsable IDs, a failed update or any exception, and 1004 when a
            // lookup returned no row.
            UpdatePlanResult UPResult = new UpdatePlanResult();
            string ConnMsg = "";
            string planid = UTParams.PlanID;//任务的计划ID
            string Patrol_Area = UTParams.PatrolArea;//区域实体
            string Patrol_Path = UTParams.PatrolPath;//路径路径点
            string Patrol_PathPoly = UTParams.PatrolPathPoly;//路径路线
            string Equipment_Area = UTParams.EquipArea;//区域实体
            string Equipment_Entities = UTParams.EquipEntities;//设备备选项
            string Equipment_Type = UTParams.EquipType;//设备类型
            string Equipment_Pos = UTParams.EquipPos;//设备选项
            string Pipe_Area = UTParams.PipeArea;//区域实体
            string Pipe_Entities = UTParams.PipeEntities;//管网备选项
            string Pipe_Type = UTParams.PipeType;//管网类型
            string Pipe_Pos = UTParams.PipePos;//管网选项
            bool OnlyTask = UTParams.IsOnlyTask;//是否仅修改任务
            string PlanType = UTParams.PlanType;//作业类型（设备巡检，管线巡检，路径巡检）
            string task_id = UTParams.TaskID;//任务ID
            string planflow_id = UTParams.PlanFlowID;//计划流程ID

            // The literal NoChange marks an unchanged value. The call returns success without
            // touching the database only when all seven area, path and entity values carry it.
            // EquipType, EquipPos, PipeType, PipePos and PlanType take no part in this test.
            if (Patrol_Area == "NoChange" && Patrol_Path == "NoChange" && Patrol_PathPoly == "NoChange"
                && Equipment_Area == "NoChange" & Equipment_Entities == "NoChange"
                && Pipe_Area == "NoChange" & Pipe_Entities == "NoChange")
            {
                UPResult.Say.StatusCode = "0000";
                UPResult.Say.Message = "任务无改动";
                UPResult.GetMe = task_id;
                return UPResult;
            }
            // planid and planflow_id are later concatenated into SQL without quotes, so both must
            // parse as long. task_id must also parse when OnlyTask is set, because it is then used
            // in the task-unit WHERE clause. idCheck receives the parsed value and is not read.
            long idCheck;
            if (!long.TryParse(planid, out idCheck) || !long.TryParse(planflow_id, out idCheck)
                || (OnlyTask && !long.TryParse(task_id, out idCheck)))
            {
                UPResult.Say.StatusCode = "1003";
                UPResult.Say.Message = "修改任务失败";
                UPResult.GetMe = task_id;
                return UPResult;
            }
            // An id of -1 means keep the value copied from the original plan. The SET clause built
            // after the clone includes only the columns whose id is not -1.
            string PatrolArea_id = "-1";
            string PatrolPath_id = "-1";
            string EquipArea_id = "-1";
            string EquipEntities_id = "-1";
            string PipeArea_id = "-1";
            string PipeEntities_id = "-1";

            string newPlanid = "-1";
            string newPlanFlow_id = "-1";
            string isarriveChange = "";
            string isfeedbackChange = "";
            string querystr = "";
            DataTable dt = null;
            string error = "";
            try
            {
                int rnt;
                // A changed plan area is stored as a new PATROL_PLANAREA row through
                // AddPatrolArea, reusing the current area's name. The row for planid itself is
                // never updated here, so the original plan keeps its old AREAID.
                if (Patrol_Area == "NoChange")
                {
                    PatrolArea_id = "-1";
                }
                else
                {
                    string areaname = "";
                    // Looks up the name of the area currently attached to the plan. A plan with no
                    // matching area row ends with 1004 before anything is written.
                    querystr = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2 where t1.ID=t2.AREAID and t2.ID=" + planid;
                    dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querystr, out error);
                    if (dt != null && dt.Rows.Count > 0 && error == "")
                    {
                        areaname = dt.Rows[0]["AREANAME"].ToString();
                    }
                    else
                    {
                        UPResult.Say.StatusCode = "1004";
                        UPResult.Say.Message = "获取计划区域失败";
                        UPResult.GetMe = task_id;
                        return UPResult;
                    }
                    // On success only the new AreaID is kept. It replaces AREAID on the cloned
                    // plan, not on the plan identified by planid.
                    AddPatrolAreaResult ret = AddPatrolArea(ConnMsg, areaname, Patrol_Area, "2", "", "");
                    if (ret.Success)
                    {
                        PatrolArea_id = ret.PatrolAreaInfo.AreaID;
                    }
                    else
                    {
                        UPResult.Say.StatusCode = "1001";
                        UPResult.Say.Message = "插入计划区域失败";
                        UPResult.GetMe = task_id;
                        return UPResult;
                    }
                }
                // A new path row is written only when both Patrol_Path and Patrol_PathPoly differ
                // from NoChange. If either one is NoChange, the clone keeps the original PATHID
                // even though the other value changed.
                if (Patrol_Path == "NoChange" || Patrol_PathPoly == "NoChange")
                {
                    PatrolPath_id = "-1";
                }
                else
                {
                    string pathname = "";
                    // The query confirms that the plan has a path; otherwise the call ends with
                    // 1004. The name it returns is then replaced by a new GUID string, so each
                    // inserted path gets a unique name instead of the old one.
                    querystr = "select t1.PATHNAME from PATROL_PLANPATH t1,PATROL_PLANTBL t2 where t1.ID=t2.PATHID and t2.ID=" + planid;
                    dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querystr, out error);
                    if (dt != null && dt.Rows.Count > 0 && error == "")
                    {
                        pathname = dt.Rows[0]["PATHNAME"].ToString();
                        pathname = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        UPResult.Say.StatusCode = "1004";
                        UPResult.Say.Message = "获取计划路径失败";
                        UPResult.GetMe = task_id;
                        return UPResult;
                    }
                    // InsertPlanPath receives both the point list and the polyline, and its
                    // returned ID becomes PATHID on the clone.
                    InsertRnt ret = InsertPlanPath(ConnMsg, pathname, Patrol_Path, Patrol_PathPoly);
                    if (ret.IsSuccess)
                    {
                        PatrolPath_id = ret.ID;
                    }
                    else
                    {
                        UPResult.Say.StatusCode = "1001";
                        UPResult.Say.Message = "插入计划路径失败";
                        UPResult.GetMe = task_id;
                        return UPResult;
                    }
                }

                // Equipment and pipe selections are processed only for the matching plan type:
                // 设备巡检 for equipment, 管线巡检 for pipes. For any other type, both entity ids stay -1
                // and the clone keeps the original EQUIP_ENTITYIDS and PIPE_ENTITYIDS.
                if (PlanType == "设备巡检")
                {
                    // Starts from the area id stored on the plan's current equipment row, so an
                    // unchanged area is carried into a new equipment row. This lookup ignores the
                    // error text, and a missing row is not treated as failure: EquipArea_id then
                    // stays -1 and is passed on as that value.
                    querystr = "select t1.EQUIPAREA from PATROL_EQUIPS t1,PATROL_PLANTBL t2 where t1.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + planid;
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(querystr);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        EquipArea_id = dt.Rows[0]["EQUIPAREA"].ToString();
                    }
                    // With an unchanged area, EquipArea_id keeps the value read just above.
                    if (Equipment_Area == "NoChange")
                    {

                    }
                    else
                    {
                        string areaname = "";
                        // Joins through PATROL_EQUIPS to find the name of the equipment row's
                        // current area, so the replacement area can reuse that name.
                        querystr = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2,PATROL_EQUIPS t3 where t1.ID=t3.EQUIPAREA and t3.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + planid;
                        dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querystr, out error);
                        if (dt != null && dt.Rows.Count > 0 && error == "")
                        {
                            areaname = dt.Rows[0]["AREANAME"].ToString();
                        }
                        else
                        {
                            UPResult.Say.StatusCode = "1004";
                            UPResult.Say.Message = "获取设备区域失败";
                            UPResult.GetMe = task_id;
                            return UPResult;
                        }
                        AddPatrolAreaResult ret = AddPatrolArea(ConnMsg, areaname, Equipment_Area, "2", "", "");
                        if (ret.Success)
                        {
                            EquipArea_id = ret.PatrolAreaInfo.AreaID;
                        }
                        else
                        {
                            UPResult.Say.StatusCode = "1001";
                            UPResult.Say.Message = "插入计划区域失败";
                            UPResult.GetMe = task_id;
                            return UPResult;
                        }
                    }
                    // A new equipment row is inserted when either the entity list or its area
                    // changed, because the area id is stored on that PATROL_EQUIPS row. For
                    // example, a new area with unchanged entities still inserts a row.
                    if (Equipment_Entities == "NoChange" && Equipment_Area == "NoChange")
                    {
                        EquipEntities_id = "-1";
                    }
                    else
                    {
                        // The new row stores the equipment type, the entity list, the area id
                        // resolved above and the position selection. Its ID becomes
                        // EQUIP_ENTITYIDS on the clone.
                        InsertRnt ret = InsertPlanEquips(ConnMsg, Equipment_Type, Equipment_Entities, EquipArea_id, Equipment_Pos);
                        if (ret.IsSuccess)
                        {
                            EquipEntities_id = ret.ID;
                        }
                        else
                        {
                            UPResult.Say.StatusCode = "1001";
                            UPResult.Say.Message = "插入设备失败";
                            UPResult.GetMe = task_id;
                            return UPResult;
                        }
                    }
                }
                else if (PlanType == "管线巡检")
                {
                    // Pipe selections are also PATROL_EQUIPS rows, reached through PIPE_ENTITYIDS.
                    // Unlike the equipment branch, a plan without a pipe row fails here with 1004.
                    querystr = "select t1.EQUIPAREA from PATROL_EQUIPS t1,PATROL_PLANTBL t2 where t1.ID=t2.PIPE_ENTITYIDS and t2.ID=" + planid;
                    dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querystr, out error);
                    if (dt != null && dt.Rows.Count > 0 && error == "")
                    {
                        PipeArea_id = dt.Rows[0]["EQUIPAREA"].ToString();
                    }
                    else
                    {
                        UPResult.Say.StatusCode = "1004";
                        UPResult.Say.Message = "获取管线区域失败";
                        UPResult.GetMe = task_id;
                        return UPResult;
                    }
                    if (Pipe_Area == "NoChange")
                    {

                    }
                    else
                    {
                        string areaname = "";
                        querystr = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2,PATROL_EQUIPS t3 where t1.ID=t3.EQUIPAREA and t3.ID=t2.PIPE_ENTITYIDS and t2.ID=" + planid;
                        dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querystr, out error);
                        if (dt != null && dt.Rows.Count > 0 && error == "")
                        {
                            areaname = dt.Rows[0]["AREANAME"].ToString();
                        }
                        else
                        {
                            UPResult.Say.StatusCode = "1004";
                            UPResult.Say.Message = "获取管线区域失败";
                            UPResult.GetMe = task_id;
                            return UPResult;
                        }
                        AddPatrolAreaResult ret = AddPatrolArea(ConnMsg, areaname, Pipe_Area, "2", "", "");
                        if (ret.Success)
                        {
                            PipeArea_id = ret.PatrolAreaInfo.AreaID;
                        }
                        else
                        {
                            UPResult.Say.StatusCode = "1001";
                            UPResult.Say.Message = "插入计划区域失败";
                            UPResult.GetMe = task_id;
                            return UPResult;
                        }
                    }
                    // The rule matches the equipment branch: a changed pipe area or pipe list
                    // produces a new PATROL_EQUIPS row, and that row's ID goes into PIPE_ENTITYIDS
                    // on the clone.
                    if (Pipe_Entities == "NoChange" && Pipe_Area == "NoChange")
                    {
                        PipeEntities_id = "-1";
                    }
                    else
                    {
                        InsertRnt ret = InsertPlanEquips(ConnMsg, Pipe_Type, Pipe_Entities, PipeArea_id, Pipe_Pos);
                        if (ret.IsSuccess)
                        {
                            PipeEntities_id = ret.ID;
                        }
                        else
                        {
                            UPResult.Say.StatusCode = "1001";
                            UPResult.Say.Message = "插入管线失败";
                            UPResult.GetMe = task_id;
                            return UPResult;
                        }
                    }

                }
                else
                {
                    EquipEntities_id = "-1";
                    PipeEntities_id = "-1";
                }


                // The new plan and flow IDs are read back as the highest ID in their tables. The
                // inserts and those read-backs therefore must not interleave with another clone,
                // and holding planCopyLock keeps out other callers that take the same lock.
                lock (planCopyLock)
                {
                // Copies every listed column of the original plan into a new row. The edited plan
                // thus starts as an exact copy, and the original stays unchanged for tasks that
                // are not moved. An rnt of 0 or less means the source row was not found.
                querystr = "insert into PATROL_PLANTBL(PLANNAME,PLANTYPEID,AREAID,PATHID,EQUIP_ENTITYIDS,PIPE_ENTITYIDS,ISFEEDBACK\r\n                    ,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID) \r\n                    select PLANNAME,PLANTYPEID,AREAID,PATHID,EQUIP_ENTITYIDS,PIPE_ENTITYIDS,ISFEEDBACK\r\n                    ,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID from PATROL_PLANTBL where ID = " + planid;
                rnt = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(querystr, out error);
                if (rnt <= 0 || error != "")
                {
                    UPResult.Say.StatusCode = "1001";
                    UPResult.Say.Message = "插入计划失败";
                    UPResult.GetMe = task_id;
                    return UPResult;
                }
                // The newest plan is taken as the row with the largest ID, which relies on IDs
                // increasing with each insert.
                querystr = "select ID from PATROL_PLANTBL order by ID desc";
                dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querystr, out error);
                if (dt != null && dt.Rows.Count > 0 && error == "")
                {
                    newPlanid = dt.Rows[0]["ID"].ToString();
                }
                else
                {
                    UPResult.Say.StatusCode = "1004";
                    UPResult.Say.Message = "获取新计划失败";
                    UPResult.GetMe = task_id;
                    return UPResult;
                }
                // ISTEMP = 1 is always set, so the SET list is never empty and the trailing comma
                // can simply be trimmed. Example: with PatrolArea_id 57 and EquipEntities_id 12
                // and a new plan 905, the statement becomes update PATROL_PLANTBL set ISTEMP = 1,
                // AREAID=57, EQUIP_ENTITYIDS=12 where ID=905.
                querystr = "update PATROL_PLANTBL set ISTEMP = 1,";
                if (PatrolArea_id != "-1")
                {
                    querystr += " AREAID=" + PatrolArea_id + ",";
                }
                if (PatrolPath_id != "-1")
                {
                    querystr += " PATHID=" + PatrolPath_id + ",";
                }
                if (EquipEntities_id != "-1")
                {
                    querystr += " EQUIP_ENTITYIDS=" + EquipEntities_id + ",";
                }
                if (PipeEntities_id != "-1")
                {
                    querystr += " PIPE_ENTITYIDS=" + PipeEntities_id + ",";
                }
                querystr = querystr.TrimEnd(',');
                querystr += " where ID=" + newPlanid;
                
                rnt = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(querystr, out error);
                if (rnt <= 0 || error != "")
                {
                    UPResult.Say.StatusCode = "1003";
                    UPResult.Say.Message = "修改任务失败";
                    UPResult.GetMe = task_id;
                    return UPResult;
                }
                // Clones the original plan-flow row, including its case number, start and end
                // times and assignee columns, but sets its PLAN_ID to the new plan. This insert
                // and the following ID read check only the row count and whether a row came back,
                // not an error string.
                querystr = "insert into PATROL_PLANFLOW (PLAN_ID,CASENO,PLAN_STARTTIME,PLAN_ENDTIME,USERID,PATROLMANNAME\r\n                    ,PATROL_AGENCY,ASSIGN_TIME,ASSIGNER,ISFEEDBACKED) select " + newPlanid + ",CASENO,PLAN_STARTTIME,PLAN_ENDTIME,USERID,PATROLMANNAME\r\n                    ,PATROL_AGENCY,ASSIGN_TIME,ASSIGNER,ISFEEDBACKED from PATROL_PLANFLOW where ID = " + planflow_id;
                rnt = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(querystr);
                if (rnt <= 0)
                {
                    UPResult.Say.StatusCode = "1001";
                    UPResult.Say.Message = "修改计划失败";
                    UPResult.GetMe = task_id;
                    return UPResult;
                }
                // As with the plan, the newest flow is the highest ID. It is read while the lock
                // is still held.
                querystr = "select ID from PATROL_PLANFLOW order by ID desc";
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(querystr);
                if (dt != null && dt.Rows.Count > 0)
                {
                    newPlanFlow_id = dt.Rows[0]["ID"].ToString();
                }
                else
                {
                    UPResult.Say.StatusCode = "1004";
                    UPResult.Say.Message = "修改计划失败";
                    UPResult.GetMe = task_id;
                    return UPResult;
                }
                }
                // When the equipment selection changed, the per-point flags on the moved tasks are
                // reset to a comma-separated string of zeros, one per entity. Example: a|b,c
                // becomes a,b,c, splits into 3 parts, and arr is 0,0,0; both ISARRIVE and
                // ISFEEDBACK are reset.
                if (PlanType == "设备巡检" && Equipment_Entities != "NoChange")
                {
                    int EquipCount = Equipment_Entities.Replace('|', ',').Split(',').Length;
                    string arr = "";
                    for (int i = 1; i < EquipCount; i++)
                    {
                        arr += "0,";
                    }
                    arr += "0";
                    isarriveChange = ",ISARRIVE = '" + arr + "'";
                    isfeedbackChange = ",ISFEEDBACK = '" + arr + "'";
                }
                else if (PlanType == "路径巡检" && Patrol_Path != "NoChange")
                {
                    // A path is a run of [x,y] groups, and replacing each ],[ boundary with |
                    // counts the points. Example: [1,2],[3,4],[5,6] gives 3 parts and
                    // ISARRIVE='0,0,0'. Path plans reset only ISARRIVE, and pipe plans reset no
                    // flags.
                    int PathCount = Patrol_Path.Replace("],[", "|").Split('|').Length;
                    string arr = "";
                    for (int i = 1; i < PathCount; i++)
                    {
                        arr += "0,";
                    }
                    arr += "0";
                    isarriveChange = ",ISARRIVE='" + arr + "'";
                    isfeedbackChange = "";
                }
                // OnlyTask moves just the one task unit. Otherwise, every task of the old plan
                // flow whose TASKSTART is not before the expression GetDbSystemDate returns is
                // moved, and earlier tasks stay on the original flow and plan.
                if (OnlyTask)
                {
                    querystr = "update PATROL_TASKUNIT set PLANFLOWID=" + newPlanFlow_id + isarriveChange + isfeedbackChange + " where TASK_ID=" + task_id;
                }
                else
                {
                    querystr = "update PATROL_TASKUNIT set PLANFLOWID=" + newPlanFlow_id + isarriveChange + isfeedbackChange + " where PLANFLOWID=" + planflow_id + " and TASKSTART >= " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate();
                }
                rnt = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(querystr);
                // Finding no matching task unit counts as failure (1003). The plan, flow, area,
                // path and entity rows written above are not removed.
                if (rnt <= 0)
                {
                    UPResult.Say.StatusCode = "1003";
                    UPResult.Say.Message = "修改任务失败";
                    UPResult.GetMe = task_id;
                    return UPResult;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from AddPatrolArea or the insert helpers, maps to
                // 1003. Rows already written stay in the database.
                UPResult.Say.StatusCode = "1003";
                UPResult.Say.Message = "修改任务失败";
                UPResult.GetMe = task_id;
                return UPResult;
            }
            UPResult.Say.StatusCode = "0000";
            UPResult.Say.Message = "";
            UPResult.GetMe = task_id;
            return UPResult;
        }


        /// <summary>
        /// 增加历史轨迹
        /// </summary>
        /// <param name="PatrolID">巡检人员ID</param>
        /// <param name="TraceString">轨迹字符串集合</param>
        public string MakeTrace(string ConnMsg, string PatrolID, string TraceString)
        {
            // The initial fail is always replaced: the method returns success, or the message of
            // the exception that stopped it.
            string strRet = "fail";
            DataTable dt = null;
            try
            {
                // The fields of each |-separated point are read in order as PatrolTime, Lon and
                // Lat, and the string ends with a trailing |, so the last point is the
                // second-to-last element. Example: t1,1,2|t2,3,4| splits into three parts, and
                // index 1 gives t2. Fewer than two parts throws, and the exception message is
                // returned.
                string[] strArray = TraceString.Split('|');
                int CountRows = strArray.Length;
                string strLast = strArray[CountRows - 2];
                string PatrolTime = strLast.Split(',')[0].Replace("'", "''");
                string Lon = strLast.Split(',')[1].Replace("'", "''");
                string Lat = strLast.Split(',')[2].Replace("'", "''");
                // int.Parse makes a non-numeric PatrolID throw before anything is written. The
                // insert follows PATROLHISTORY's column order, storing the whole trace, the last
                // point's time and coordinates, and the fixed values 0, 1 and 0.
                string SQLStr = "insert into PATROLHISTORY values (" + int.Parse(PatrolID) + "," 
                    + "'" + PatrolTime + "','" + TraceString.Replace("'", "''") + "',0,'" + Lon + "','" + Lat + "',1,0)";
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                // Keeps one current-position row per patroller: the row is updated if present and
                // inserted otherwise, with the position stored as a single lon,lat string.
                SQLStr = "select * from PATROLPOSITON where PATROLERID=" + PatrolID;
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (dt != null && dt.Rows.Count > 0)
                {
                    SQLStr = "update PATROLPOSITON set PATROLTIME='" + PatrolTime + "',PATROLPOSITION='" + Lon + "," + Lat + "' where PATROLERID=" + PatrolID;
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                }
                else
                {
                    SQLStr = "insert into PATROLPOSITON values (" + PatrolID + ",'" + PatrolTime + "','" + Lon + "," + Lat + "')";
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                }
                // Every recorded trace sets the patroller's STATE to 1, whether the position row
                // was updated or inserted.
                SQLStr = "update PATROLMAN set STATE=1 where PATROLMANID=" + PatrolID;
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                strRet = "success";
            }
            catch (Exception ex)
            {
                strRet = ex.Message;
            }
            return strRet;
        }
        /// <summary>
        /// 修改历史轨迹
        /// </summary>
        public string UpdateTrace(string ConnMsg, string PatrolID, string TraceString)
        {
            // Returns fail for an empty trace, a negative PatrolID, or when no stored history
            // falls within the trace's time span. It returns success once the matching rows have
            // been rewritten.
            string strRet = "fail";
            // The guard and the parsing below run outside the try, so a non-numeric PatrolID, or a
            // trace with fewer than two |-separated parts, throws to the caller instead of being
            // reported.
            if (string.IsNullOrWhiteSpace(TraceString) || Convert.ToInt32(PatrolID) < 0)
            {
                return strRet;
            }

            
            string[] strArray = TraceString.Split('|');
            string StartTime = strArray[0].Split(',')[0].Replace("'", "''");
            // As in MakeTrace, the trace ends with |, so the last point is at Length - 2.
            // StartTime and EndTime bound which history rows are rewritten.
            string EndTime = strArray[strArray.Length - 2].Split(',')[0].Replace("'", "''");
            try
            {
                // SQL between includes both StartTime and EndTime, so rows stamped exactly at
                // either end are selected.
                string SQLStr = "select * from PATROLHISTORY where PATROLERID = "
                    + PatrolID + " and PATROLTIME between '" + StartTime + "' and '" + EndTime + "'";
                DataSet ds = new DataSet();
                ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet(SQLStr);
                if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Each stored history row is rebuilt from the incoming trace. A point is
                        // kept only if its time text occurs somewhere in the row's existing
                        // TRACESTR and it has more than two comma fields. Example: stored text
                        // containing t1 and t3, with incoming t1,a,b|t2,c,d|t3,e,f|, gives
                        // t1,a,b|t3,e,f|.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string NewTraceStr = "";
                            string Patroltime = "";
                            for (int j = 0; j < strArray.Length - 1; j++)
                            {
                                // Patroltime is reassigned on every pass, whether the point is
                                // kept or skipped. After the loop it therefore holds the time of
                                // the last incoming point, the same time as EndTime, and that
                                // becomes the row's new PATROLTIME.
                                Patroltime = strArray[j].Split(',')[0];
                                if (dt.Rows[i]["TRACESTR"].ToString().IndexOf(Patroltime) >= 0 && strArray[j].Split(',').Length > 2)
                                {
                                    NewTraceStr += strArray[j] + "|";
                                    Patroltime = strArray[j].Split(',')[0];
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // Writing into dt changes only the local table. The database is
                            // changed by the UPDATE, which finds the row by its old PATROLTIME.
                            dt.Rows[i]["TRACESTR"] = NewTraceStr;
                            SQLStr = "update PATROLHISTORY set TRACESTR = '" + NewTraceStr.Replace("'", "''") + "',PATROLTIME ='" + Patroltime.Replace("'", "''") + "' "
                                + " where PATROLERID=" + PatrolID + " and PATROLTIME='" + dt.Rows[i]["PATROLTIME"].ToString().Replace("'", "''") + "'";
                            DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                        }
                        strRet = "success";
                    }
                }
            }
            catch (Exception ex)
            {
                strRet = ex.Message;
            }
            return strRet;
            
        }

        /// <summary>
        /// 获取系统默认工作时间
        /// </summary>
        public WorkTime GetWorkTime(string ConnMsg)
        {
            // Returns every WORKTIMESET row as a WorkTimeBase in res.time. An empty table still
            // reports IsSuccess true. A conversion error, such as a null TIMEID, stops the loop
            // and reports the message with IsSuccess false, keeping the rows added before it.
            WorkTime res = new WorkTime();
            try
            {
                string strSQL = "select * from WORKTIMESET";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        WorkTimeBase info = new WorkTimeBase();
                        info.TimeID = Convert.ToInt32(dt.Rows[i]["TIMEID"]);
                        info.StartTime = dt.Rows[i]["TIMESTART"].ToString();
                        info.EndTime = dt.Rows[i]["TIMEEND"].ToString();
                        info.Remark = dt.Rows[i]["REMARK"].ToString();
                        res.time.Add(info);
                    }
                }
                res.rnt.IsSuccess = true;
            }
            catch (Exception ex)
            {
                res.rnt.IsSuccess = false;
                res.rnt.Msg = ex.Message;
            }
            return res;
        }


        /// <summary>
        /// Reads an .xls workbook into a DataSet. A named sheet becomes a single table; with no
        /// name, every sheet GetSheetNames2 reports is loaded into a table named after that sheet.
        /// Returns null on any exception, and also when no sheet names could be read.
        /// </summary>
        private DataSet ExcelToDataSet(string FileName, string SheetName = "")
        {
            DataSet dataset = null;
            // Excel 8.0 in Extended Properties selects the binary .xls format, and Jet addresses a
            // worksheet as [name$].
            string connstr = "Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=Excel 8.0;data source=" + FileName;
            try
            {
                System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(connstr);
                conn.Open();
                string query = " SELECT * FROM [Sheet1$]";
                if (!string.IsNullOrWhiteSpace(SheetName))
                {
                    // The adapter is filled without a table name, so the single table takes the
                    // adapter's default name rather than SheetName.
                    query = " SELECT * FROM [" + SheetName + "$]";
                    System.Data.OleDb.OleDbDataAdapter ada = new System.Data.OleDb.OleDbDataAdapter(query, conn);
                    dataset = new DataSet();
                    ada.Fill(dataset);
                    ada.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                else
                {
                    // The OLE DB connection is closed while GetSheetNames2 opens the file with its
                    // own FileStream, and it is reopened afterwards. The first Open means a file
                    // Jet cannot open goes to the catch before any sheet is listed.
                    conn.Close();
                    var sheetnames = GetSheetNames2(FileName);
                    if (sheetnames != null && sheetnames.Count > 0)
                    {
                        dataset = new DataSet();

                        conn.Open();
                        for (int i = 0; i < sheetnames.Count; i++)
                        {
                            query = "SELECT * FROM [" + sheetnames[i] + "$]";
                            System.Data.OleDb.OleDbDataAdapter ada = new System.Data.OleDb.OleDbDataAdapter(query, conn);

                            // Passing the sheet name makes Fill create, or append to, a table with
                            // that name, so each sheet lands in its own table.
                            ada.Fill(dataset, sheetnames[i]);

                            ada.Dispose();
                        }
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return dataset;
        }

        /// <summary>
        /// Reads sheets like the other overload, but also bulk-copies each sheet's 编号 and 阀门编号
        /// columns, with a layer name in 图层名称, into the SQL Server table TableName using
        /// ConnString. Bulk-copy failures are caught and ignored, so a non-null result does not
        /// show that the rows were stored. A sheet lacking either column throws and yields null.
        /// </summary>
        private DataSet ExcelToDataSet(string ConnString, string TableName, string FileName, string SheetName = "")
        {
            DataSet dataset = null;
            string connstr = "Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=Excel 8.0;data source=" + FileName;
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(connstr);
            try
            {
                
                string query = " SELECT * FROM [Sheet1$]";
                if (!string.IsNullOrWhiteSpace(SheetName))
                {
                    conn.Open();
                    query = " SELECT * FROM [" + SheetName + "$]";

                    System.Data.OleDb.OleDbDataAdapter ada = new System.Data.OleDb.OleDbDataAdapter(query, conn);
                    dataset = new DataSet();
                    ada.Fill(dataset);
                    ada.Dispose();
                    // SqlBulkCopy without column mappings maps source columns to destination
                    // columns by position. TableName's first three columns must therefore accept
                    // the layer name, 编号 and 阀门编号, in that order.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("图层名称");
                    dt.Columns.Add("编号");
                    dt.Columns.Add("阀门编号");
                    for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = dt.NewRow();
                        dr["图层名称"] = dataset.Tables[0].TableName;
                        dr["编号"] = dataset.Tables[0].Rows[i]["编号"].ToString();
                        dr["阀门编号"] = dataset.Tables[0].Rows[i]["阀门编号"].ToString();
                        dt.Rows.Add(dr);
                    }
                    using (System.Data.SqlClient.SqlConnection sqlconn = new System.Data.SqlClient.SqlConnection(ConnString))
                    {
                        sqlconn.Open();
                        using (System.Data.SqlClient.SqlBulkCopy sqlbulk = new System.Data.SqlClient.SqlBulkCopy(sqlconn))
                        {
                            sqlbulk.DestinationTableName = TableName;
                            try
                            {
                                sqlbulk.WriteToServer(dt);
                            }
                            catch (Exception ex)
                            {
                            }
                            sqlbulk.Close();
                        }
                        sqlconn.Close();
                        sqlconn.Dispose();
                    }
                    conn.Close();
                    conn.Dispose();
                }
                else
                {
                    // Here sheets is only checked for null, so an empty list yields an empty
                    // DataSet rather than null.
                    var sheets = GetSheetNames2(FileName);
                    if (sheets != null)
                    {
                        dataset = new DataSet();
                        conn.Open();
                        System.Data.OleDb.OleDbDataAdapter ada;
                        System.Data.OleDb.OleDbCommand cmd;
                        System.Data.OleDb.OleDbDataReader reader;
                        for (int i = 0; i < sheets.Count; i++)
                        {
                            query = "SELECT * FROM [" + sheets[i] + "$]";
                            ada = new System.Data.OleDb.OleDbDataAdapter(query, conn);

                            ada.Fill(dataset, sheets[i]);
                            ada.Dispose();

                            // A second query per sheet selects the sheet name as a literal 图层名称
                            // column next to 编号 and 阀门编号. This gives the same three-column order
                            // the bulk copy maps by position. A new SQL connection is opened for
                            // each sheet.
                            query = "SELECT '" + sheets[i] + "' as 图层名称,编号,阀门编号 FROM [" + sheets[i] + "$]";
                            cmd = new System.Data.OleDb.OleDbCommand(query, conn);
                            reader = cmd.ExecuteReader();
                            using (System.Data.SqlClient.SqlConnection sqlconn = new System.Data.SqlClient.SqlConnection(ConnString))
                            {
                                sqlconn.Open();
                                using (System.Data.SqlClient.SqlBulkCopy sqlbulk = new System.Data.SqlClient.SqlBulkCopy(sqlconn))
                                {
                                    sqlbulk.DestinationTableName = TableName;
                                    try
                                    {
                                        sqlbulk.WriteToServer((IDataReader)reader);
                                        reader.Close();
                                        reader.Dispose();
                                    }
                                    catch (Exception ex)
                                    {
                                        reader.Close();
                                        reader.Dispose();
                                        conn.Close();
                                        conn.Dispose();
                                    }
                                    sqlbulk.Close();
                                }
                                sqlconn.Close();
                                sqlconn.Dispose();
                            }
                        }

                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                conn.Dispose();
                return null;
            }
            return dataset;
        }



        /// <summary>  
        /// 获取Excel所有WorkSheet的名称。  
        /// </summary>  
        public List<string> GetSheetNames2(string FileName)
        {
            // Lists worksheet names in workbook order by reading the file with NPOI's
            // HSSFWorkbook, which handles the binary .xls format. Returns null when the file is
            // missing or cannot be opened or parsed, so callers must check for null.
            List<string> lstName = new List<string>();
            if (!System.IO.File.Exists(FileName))
            {
                return null;
            }
            try
            {
                // FileMode.Open with no FileAccess argument opens the file for reading and
                // writing. A read-only file, or one held open by another process, therefore ends
                // in the catch and returns null.
                using (System.IO.FileStream file = new System.IO.FileStream(FileName, System.IO.FileMode.Open))
                {
                    NPOI.HSSF.UserModel.HSSFWorkbook workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(file);
                    if (workbook != null)
                    {
                        for (int i = 0; i < workbook.NumberOfSheets; i++)
                        {
                            lstName.Add(workbook.GetSheetName(i));
                        }
                    }
                    file.Close();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return lstName;
        }



        /// <summary>
        /// 获取施工策划综合记录详细信息
        /// </summary>
        /// <param name="TableName">表名</param>
        public ConstructionAreaBase GetConstruAreaInfo(string ConnString, string MainValue, string TableName, string CaseNOKey, string MainKey, string PlanIDKey)
        {
            // Builds a ConstructionAreaBase for the TableName row whose MainKey column equals
            // MainValue. AreaInfo gets that row's columns plus the linked case's 活动名称 and the plan
            // area's AREARANGE. TaskInfo gets the tasks of the row's plan flow, each with its
            // feedback times and items. TableName and the key names enter the SQL as given; only
            // MainValue is quoted, with quotes doubled and null read as empty.
            ConstructionAreaBase Info = new ConstructionAreaBase();
            string strSQL = "";
            string mainValueSql = (MainValue ?? "").Replace("'", "''");
            try
            {
                // t1 is the record table. The left join keeps the record even without a matching
                // case. The inner joins require its PlanIDKey column to name a plan flow whose
                // plan has an area; otherwise no row comes back.
                strSQL = "select t1.*,t2.活动名称,t4.AREARANGE from " + TableName + " t1 left join FLOWDOINGCASE t2 on t1."+ CaseNOKey + "=t2.案件编号"
                    + ",PATROL_PLANTBL t3,PATROL_PLANAREA t4,PATROL_PLANFLOW t5 where t1." + PlanIDKey 
                    + "=t5.ID and t5.Plan_ID=t3.ID and t3.AREAID=t4.ID and t1." + MainKey + "='" + mainValueSql + "'";
            
                DataSet ds = new DataSet();
                ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet(strSQL);
                // Only the first row is used, copied column by column into AreaInfo under each
                // column name. No row ends the call with IsSuccess false, while a result with no
                // table at all falls through to the task queries.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                        {
                            Info.AreaInfo.Add(ds.Tables[0].Columns[i].ColumnName, ds.Tables[0].Rows[0][i].ToString());
                        }
                    }
                    else
                    {
                        Info.rnt.IsSuccess = false;
                        Info.rnt.Msg = "未查到区域信息";
                        return Info;
                    }
                }
                //工作任务
                strSQL = "SELECT distinct t1.[Task_ID],t1.[PlanFlowID],t1.[UserID],t1.[TaskStart],t1.[TaskEnd],t1.[IsArrive],t1.[IsFeedBack] "
                    + "FROM PATROL_TASKUNIT t1,PATROL_FBRESULTS t2,PATROL_PLANFLOW t3,"+ TableName + " t4 where t1.Task_ID= t2.TaskID "
                    + "and t1.PlanFlowID=t4." + PlanIDKey + " and t4." + MainKey + "='" + mainValueSql + "'";
                // Only task units with at least one PATROL_FBRESULTS row are returned, because of
                // the join on TaskID. distinct removes the duplicate rows the joins produce. Tasks
                // are tied to the record through PlanFlowID = t4.PlanIDKey.
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
                string strTaskIDs = "";
                string strPlanFlowIDs = "";
                int TaskCount = 0;
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        TotalTaskBase info = new TotalTaskBase();
                        info.Task_ID = dt.Rows[i]["Task_ID"].ToString();
                        info.PlanFlowID = dt.Rows[i]["PlanFlowID"].ToString();
                        info.TaskStart = dt.Rows[i]["TaskStart"].ToString();
                        info.TaskEnd = dt.Rows[i]["TaskEnd"].ToString();
                        info.IsArrive = dt.Rows[i]["IsArrive"].ToString();
                        info.IsFeedBack = dt.Rows[i]["IsFeedBack"].ToString();
                        info.TaskInfo = new List<OneTask>();
                        Info.TaskInfo.Add(info);
                        // Task IDs are gathered into a comma list for the IN clauses below.
                        // TaskCount counts the tasks added and bounds the matching loops.
                        strTaskIDs += dt.Rows[i]["Task_ID"].ToString() + ",";
                        strPlanFlowIDs += dt.Rows[i]["PlanFlowID"].ToString() + ",";
                        TaskCount++;
                    }
                }
                // The trailing comma is cut off. With no tasks, both feedback queries are skipped
                // and the call still reports success with only AreaInfo filled.
                if (strTaskIDs.Length > 0 && strPlanFlowIDs.Length > 0)
                {
                    strTaskIDs = strTaskIDs.Substring(0, strTaskIDs.Length - 1);
                    strPlanFlowIDs = strPlanFlowIDs.Substring(0, strPlanFlowIDs.Length - 1);
                    // First pass: each distinct (TaskID, FB_TIME) pair becomes a OneTask under the
                    // task with that ID, so each feedback submission time forms a group. Example:
                    // rows (7, 10:00), (7, 10:00) and (7, 11:00) give task 7 two groups.
                    strSQL = "SELECT distinct[TaskID],[FB_TIME] FROM PATROL_FBRESULTS where TaskID  in(" + strTaskIDs + ")";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            for (int j = 0; j < TaskCount; j++)
                            {
                                if (Info.TaskInfo[j].Task_ID == dt.Rows[i]["TaskID"].ToString())
                                {
                                    OneTask info = new OneTask();
                                    info.FbTime = dt.Rows[i]["FB_TIME"].ToString();
                                    info.TaskDesc = new List<TaskDescBase>();
                                    Info.TaskInfo[j].TaskInfo.Add(info);
                                }
                            }
                        }
                    }
                    // Second pass: every feedback row becomes a TaskDescBase under the group with
                    // the same task ID and feedback time, comparing times as their ToString text.
                    // The three nested loops cost rows × tasks × groups.
                    strSQL = "SELECT TaskID,[FB_TIME],[FB_DESC],[FB_VALUE],[FB_IMAGE] FROM PATROL_FBRESULTS where TaskID in(" + strTaskIDs + ")";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSQL);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            for (int j = 0; j < TaskCount; j++)
                            {
                                for (int k = 0; k < Info.TaskInfo[j].TaskInfo.Count; k++)
                                {

                                    if (Info.TaskInfo[j].Task_ID == dt.Rows[i]["TaskID"].ToString()
                                        && (Info.TaskInfo[j].TaskInfo[k].FbTime == dt.Rows[i]["FB_TIME"].ToString()))
                                    {
                                        TaskDescBase descbase = new TaskDescBase();
                                        descbase.desc = dt.Rows[i]["FB_DESC"].ToString();
                                        // An FB_VALUE of FB_IMAGE marks a row whose content is the
                                        // binary FB_IMAGE column. The bytes go through ZipOper,
                                        // and the string ZipToFile returns becomes the item's
                                        // value. A null FB_IMAGE makes the cast throw, which ends
                                        // the whole call with IsSuccess false.
                                        if (dt.Rows[i]["FB_VALUE"].ToString() == "FB_IMAGE")
                                        {
                                            byte[] FB_IMAGE_mydata = (byte[])dt.Rows[i]["FB_IMAGE"];
                                            string sOutFilesPath = EnvironmentTool.OutFilesDownloadPath??"";
                                            // If OutFilesDownloadPath is null, string
                                            // concatenation treats it as empty, so FilePath is
                                            // just DownPic.
                                            string FilePath = EnvironmentTool.OutFilesDownloadPath + "DownPic";

                                            CIVClient.ZipOper zip = new CIVClient.ZipOper();
                                            descbase.value = zip.ZipToFile(zip.GetByteToZip(FB_IMAGE_mydata, sOutFilesPath), FilePath,FB_IMAGE_mydata.Length);

                                        }
                                        else
                                        {
                                            descbase.value = dt.Rows[i]["FB_VALUE"].ToString();
                                        }
                                        Info.TaskInfo[j].TaskInfo[k].TaskDesc.Add(descbase);
                                    }
                                }

                            }
                        }
                    }
                    
                }
                // Success is reported even when no task or feedback rows were found.
                Info.rnt.IsSuccess = true;
            }
            catch (Exception ex)
            {
                // After an exception, anything already added to AreaInfo and TaskInfo remains in
                // the returned object.
                Info.rnt.IsSuccess = false;
                Info.rnt.Msg = ex.Message;
            }
            return Info;
            
        }
    }
}
