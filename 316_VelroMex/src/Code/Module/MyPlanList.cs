/*
 * Builds the current patrol task list for one user from the database and flattens it into
 * per-point status rows. GetPlan asks queryMyTask for a DataSet, maps each row into a PatrolTask,
 * converts bracketed range text through Range2Position and looks up a closing description per case
 * number. queryMyTask picks one of four SQL texts for each supported database type, depending on
 * whether two optional columns exist, and runs only the last one chosen. GetTaskState calls
 * GetPlan, counts distinct feedback times per task, and splits the packed arrive, feedback, type
 * and entity lists into one row per point. No state is kept between calls; all reads go through
 * DatabaseHelper.Instance.
 */
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Web;
using VelroMex.Code.Entity.MyPlan;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 我的计划列表
    /// </summary>
    internal class MyPlanList
    {
        /// <summary>
        /// 获取计划
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>巡检任务列表</returns>
        public ResultData<PatrolTask> GetPlan(int userID)
        {
            // The result starts with an empty DataList. Each path sets a code: -100 when nothing
            // came back, 200 after every row is mapped, -400 when mapping throws.
            ResultData<PatrolTask> result = new ResultData<PatrolTask>();
            try
            {
                // queryMyTask returns null both for an unrecognised database type and for any
                // exception of its own, so both of those land in the -100 branch here rather than
                // -400.
                DataSet ds = queryMyTask(Convert.ToInt32(userID));
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    result.ResultCode = -100;
                    result.ResultMessage = "没有巡检任务";
                    return result;
                }
                DataTable dt = ds.Tables[0];
                for (int rowIndex = 0; rowIndex < dt.Rows.Count; rowIndex++)
                {
                    PatrolTask task = new PatrolTask();
                    // DataTable column lookup falls back to a case-insensitive match, so "TASK_ID"
                    // finds the query's Task_ID and "ARRIVE_STATE" finds the Arrive_State alias. A
                    // DBNull cell becomes "" through ToString, so null columns reach the task as
                    // empty strings.
                    task.TaskID = dt.Rows[rowIndex]["TASK_ID"].ToString();
                    task.PlanFlowID = dt.Rows[rowIndex]["FLOWID"].ToString();
                    task.CaseNo=dt.Rows[rowIndex]["CASENO"].ToString();
                    task.StartTime = dt.Rows[rowIndex]["PLAN_STARTTIME"].ToString();
                    task.EndTime = dt.Rows[rowIndex]["PLAN_ENDTIME"].ToString();

                    task.ArriveState = dt.Rows[rowIndex]["ARRIVE_STATE"].ToString();
                    task.FeedBackState = dt.Rows[rowIndex]["FEEDBACK_STATE"].ToString();
                    task.IsRead = dt.Rows[rowIndex]["ISREAD"].ToString();

                    task.PlanInfo.PlanID = dt.Rows[rowIndex]["PLAN_ID"].ToString();
                    task.PlanInfo.PlanName = dt.Rows[rowIndex]["PLANNAME"].ToString();
                    task.PlanInfo.PlanType = dt.Rows[rowIndex]["PLANTYPE"].ToString();
                    task.PlanInfo.PType = dt.Rows[rowIndex]["PID"].ToString();
                    task.PlanInfo.IsFeedBack = dt.Rows[rowIndex]["ISFEEDBACK"].ToString();
                    task.PlanInfo.PlanCycle = dt.Rows[rowIndex]["PLANCYCLE"].ToString();
                    // "id2" is the alias the query gives the PATROL_PLANTYPE ID, while "PID" on
                    // the line above is that type's PID column.
                    task.PlanInfo.PlanTypeID = dt.Rows[rowIndex]["id2"].ToString();                                       

                    // Area, path and equipment come from left joins, so their columns are null
                    // when the plan has none; the blank check leaves the matching sub-object at
                    // its defaults in that case.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[rowIndex]["AREAID"].ToString()))
                    {
                        task.PlanInfo.PArea.AreaID = dt.Rows[rowIndex]["AREAID"].ToString();
                        task.PlanInfo.PArea.AreaName = dt.Rows[rowIndex]["AREANAME"].ToString();
                        task.PlanInfo.PArea.AreaRange = Range2Position(dt.Rows[rowIndex]["AREARANGE"].ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(dt.Rows[rowIndex]["PATHID"].ToString()))
                    {
                        task.PlanInfo.PPath.PathID = dt.Rows[rowIndex]["PATHID"].ToString();
                        task.PlanInfo.PPath.PathName = dt.Rows[rowIndex]["PATHNAME"].ToString();
                        task.PlanInfo.PPath.PathRange = (Range2Position(dt.Rows[rowIndex]["PATHRANGE"].ToString()));
                    }
                    // Equipment presence is judged by the joined EQUIP_ENTITIES text, not by the
                    // plan's EQUIP_ENTITYIDS. EquipArea filled here is what GetTaskState later
                    // uses to tell point tasks from path tasks.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[rowIndex]["EQUIP_ENTITIES"].ToString()))
                    {
                        task.PlanInfo.PEquip.EquipEntity = dt.Rows[rowIndex]["EQUIP_ENTITIES"].ToString();
                        task.PlanInfo.PEquip.EquipType = dt.Rows[rowIndex]["EQUIP_TYPE"].ToString();
                        task.PlanInfo.PEquip.EquipPos = dt.Rows[rowIndex]["EQUIP_POS"].ToString();
                        task.PlanInfo.PEquip.EquipArea = Range2Position(dt.Rows[rowIndex]["EQUIPAREA"].ToString());
                    }
                    // Kept in its own try so that a failed lookup leaves Desc unset while the task
                    // is still added below. The query takes the finished record with the highest
                    // ID0 for the case number, with single quotes doubled inside the literal.
                    try
                    {
                        if (!string.IsNullOrEmpty(task.CaseNo))
                        {
                            string descSql = "SELECT TOP 1 承办意见 FROM LANDFLOWGLOB WHERE 案件编号='" + task.CaseNo.Replace("'", "''") + "' AND 办结时间 IS NOT NULL ORDER BY ID0 DESC";
                            // Convert.ToString turns both a null scalar (no matching row) and
                            // DBNull into "", so Desc is empty rather than null when no finished
                            // record exists.
                            task.Desc = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(descSql));
                        }
                    }
                    catch { }
                    result.DataList.Add(task);
                }
                result.ResultCode = 200;
                result.ResultMessage = "获取巡检任务成功";
            }
            catch (Exception ex)
            {
                // Tasks mapped before the exception stay in DataList, so a -400 result can still
                // carry a partial list; a missing column name in the DataSet is one way to reach
                // here.
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Range转换成标准格式
        /// </summary>
        /// <param name="range">Range</param>
        /// <returns></returns>
        private string Range2Position(string range)
        {
            // A blank or null range gives "", which GetPlan stores directly and GetTaskState
            // treats as "no equipment area".
            if (string.IsNullOrWhiteSpace(range))
            {
                return "";
            }
            //[0,0,-377,278,1336,0,7071569725.34229][139649.448417369,25524.021238671]//[139785.322352456,25559.022853579]//[140259.097311446,25679.1219114221]//[140436.042327708,25716.881945359]//[140557.53434108,25744.363772596][140
            string tempStr = range;
            // The lazy groups stop at the first comma and then at the first closing bracket, so
            // each whole bracketed block becomes one match however many commas it holds. A block
            // without a comma does not match and is dropped, as is any text between blocks.
            MatchCollection ms = Regex.Matches(tempStr, @"\[(.*?),(.*?)\]");
            tempStr = "";
            foreach (Match va in ms)
            {
                // Groups[0] is the full match including brackets; trimming them leaves the inner
                // text. For example, "[1,2]//[3,4]" gives "1,2;" and then "1,2;3,4;".
                tempStr += va.Groups[0].Value.Trim('[', ']') + ";";
            }
            // Removes the separator after the last block; with no matches the string stays "".
            tempStr = tempStr.Trim(';');
            return tempStr;
        }

        /// <summary>
        /// 查询任务表，区分数据库
        /// </summary>
        /// <returns></returns>
        private DataSet queryMyTask(int userID)
        {
            string mySql = "";
            string retVal = "";
            try
            {
                // Only the exact values "SQLSERVER" and "ORACLE" are handled; the comparison is
                // case-sensitive, and anything else, including a missing setting, returns null.
                string curDbType = ConfigurationManager.AppSettings["DataServerType"];
                if (curDbType == "SQLSERVER")
                {
                    // Base query: joins plan, type, cycle, flow and task unit for the given user,
                    // keeps task units whose start and end bracket the current server time, and
                    // keeps flows whose window covers the value from GetDbSystemDate. That value
                    // fills both {0} and {1} and, like userID, is placed into the SQL text as-is.
                    // Left joins keep tasks that lack a path, area or equipment.
                    mySql = string.Format(@" with temp as 
( select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State,t8.ISREAD
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and t7.userid={2}
 ) 
select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                    // When the plan table has PIPE_ENTITYIDS, the query is replaced with one that
                    // also joins pipe equipment as t9 and returns its columns under PIPE_ aliases;
                    // GetPlan does not read those columns.
                    bool isPipeEntity = DatabaseHelper.Instance.ExistColumn("PATROL_PLANTBL", "PIPE_ENTITYIDS", ref retVal);//管线设备
                    if (isPipeEntity)
                    {
                        mySql = string.Format(@" with temp as 
( select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PIPE_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State,t8.ISREAD
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and t7.userid={2}
 ) 
select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
  ,t9.ID PIPEID,t9.EQUIP_TYPE PIPE_TYPE,t9.EQUIP_ENTITIES PIPE_ENTITIES,t9.EQUIP_POS PIPE_POS,t9.EQUIPAREA PIPEAREAID,t9.AREARANGE PIPEAREA
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
 left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from  Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t9
 on t1.PIPE_ENTITYIDS = t9.ID 
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                    }
                    // retVal is the same variable passed to both ExistColumn calls, so this test
                    // sees whatever this second call leaves in it. When it passes, the query is
                    // replaced again with one that also keeps only task units whose TASKSTATE is 0
                    // or null.
                    bool isCloumn2 = DatabaseHelper.Instance.ExistColumn("PATROL_TASKUNIT", "TASKSTATE", ref retVal);
                    if (isCloumn2 && retVal == "")
                    {
                        mySql = string.Format(@" with temp as 
( select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State,t8.ISREAD
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid={2}
 ) 
select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                        // This branch overwrote the pipe query above, so the pipe join is added
                        // back here. Because later assignments win, the final choice is state
                        // filter plus pipe, then state filter alone, then pipe alone, then the
                        // base query.
                        if (isPipeEntity)//管线设备
                        {
                            mySql = string.Format(@" with temp as 
( select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PIPE_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State,t8.ISREAD
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid={2}
 ) 
select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
  ,t9.ID PIPEID,t9.EQUIP_TYPE PIPE_TYPE,t9.EQUIP_ENTITIES PIPE_ENTITIES,t9.EQUIP_POS PIPE_POS,t9.EQUIPAREA PIPEAREAID,t9.AREARANGE PIPEAREA
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
 left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from  Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t9
 on t1.PIPE_ENTITYIDS = t9.ID 
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                        }
                    }
                }
                else if (curDbType == "ORACLE")
                {
                    // Same four-way choice as the SQL Server branch, written for Oracle: sysdate
                    // in place of getdate(), nvl in place of isnull, and quoted aliases so Oracle
                    // returns the names in the case GetPlan looks up.
                    mySql = string.Format(@" with temp as 
( select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"",t8.ISREAD ""ISREAD""
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and t7.userid={2}
 ) 
select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                    bool isPipeEntity = DatabaseHelper.Instance.ExistColumn("PATROL_PLANTBL", "PIPE_ENTITYIDS", ref retVal);//管线设备
                    if (isPipeEntity)
                    {
                        mySql = string.Format(@" with temp as 
( select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PIPE_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"",t8.ISREAD ""ISREAD""
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and t7.userid={2}
 ) 
select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
  ,t9.ID ""PIPEID"",t9.EQUIP_TYPE ""PIPE_TYPE"",t9.EQUIP_ENTITIES ""PIPE_ENTITIES"",t9.EQUIP_POS ""PIPE_POS"",t9.EQUIPAREA ""PIPEAREAID"",t9.AREARANGE ""PIPEAREA""
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t9
 on  t1.PIPE_ENTITYIDS =t9.id 
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                    }
                    // Shares retVal with the pipe check above in the same way as the SQL Server
                    // branch.
                    bool isCloumn2 = DatabaseHelper.Instance.ExistColumn("PATROL_TASKUNIT", "TASKSTATE", ref retVal);
                    if (isCloumn2 && retVal == "")
                    {
                        mySql = string.Format(@" with temp as 
( select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"",t8.ISREAD ""ISREAD""
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid={2}
 ) 
select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                        // Adds the pipe join back onto the state-filtered query, as in the SQL
                        // Server branch.
                        if (isPipeEntity)
                        {
                            mySql = string.Format(@" with temp as 
( select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PIPE_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"",t8.ISREAD ""ISREAD""
 from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<={0} and t7.PLAN_ENDTIME>={1} and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id 
 and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid={2}
 ) 
select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
  ,t9.ID ""PIPEID"",t9.EQUIP_TYPE ""PIPE_TYPE"",t9.EQUIP_ENTITIES ""PIPE_ENTITIES"",t9.EQUIP_POS ""PIPE_POS"",t9.EQUIPAREA ""PIPEAREAID"",t9.AREARANGE ""PIPEAREA""
 from temp t1 
 left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id
left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t9
 on  t1.PIPE_ENTITYIDS =t9.id 
 order by PLAN_CREATETIME desc"
, DatabaseHelper.Instance.Oper.GetDbSystemDate(), DatabaseHelper.Instance.Oper.GetDbSystemDate(), userID);
                        }
                    }
                }
                else
                {
                    // Reported by GetPlan as "no patrol tasks" (-100), the same as an empty
                    // result.
                    return null;
                }
                // Only the last text assigned to mySql is executed, once.
                return DatabaseHelper.Instance.ExecuteDataSet(mySql);
            }
            catch
            {
                // Any exception, whether from ExistColumn, GetDbSystemDate or the query itself,
                // becomes null, which GetPlan treats as an empty result.
                return null;
            }
        }

        /// <summary>
        /// 获取我的任务明细（包含反馈结果）信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataTable GetTaskState(int userID)
        {
            // Columns added by name only are string columns, so the ints passed to Rows.Add below
            // (the index i, 0, FeedbackTotal) are stored as their text.
            DataTable dt = new DataTable();
            dt.Columns.Add("taskId");
            dt.Columns.Add("layerName");
            dt.Columns.Add("pipeId");
            dt.Columns.Add("isArrive");
            dt.Columns.Add("isFeedback");
            dt.Columns.Add("feedbackTotal");
            try
            {
                // GetPlan reports its own failures through ResultCode rather than throwing, so a
                // failed or empty fetch shows up here as no rows, or fewer rows when DataList is
                // partial.
                ResultData<PatrolTask> tasks = GetPlan(userID);
                if (tasks == null || tasks.DataList.Count == 0) return dt;
                foreach (PatrolTask task in tasks.DataList)
                {
                    int FeedbackTotal = 0;
                    // Grouping by FB_TIME makes the row count the number of distinct feedback
                    // times; for example, three result rows sharing two times give 2. TaskID is
                    // put into the SQL unquoted, so this expects numeric text.
                    string tempsql = "SELECT FB_TIME FROM PATROL_FBRESULTS WHERE TaskID=" + task.TaskID + " GROUP BY FB_TIME";
                    DataTable tempdt = DatabaseHelper.Instance.ExecuteDataTable(tempsql);
                    if (tempdt != null)
                    {
                        FeedbackTotal = tempdt.Rows.Count;
                    }
                    // ArriveState is a comma-separated list with one entry per point, in the same
                    // order as the entity ids below.
                    string[] arrive = Convert.ToString(task.ArriveState).Split(',');
                    // A non-empty EquipArea marks a point task; Convert.ToString of null gives "",
                    // which sends the task down the path branch.
                    if (!string.IsNullOrEmpty(Convert.ToString(task.PlanInfo.PEquip.EquipArea)))//为点巡检任务
                    {
                        string[] feedback = Convert.ToString(task.FeedBackState).Split(',');
                        string[] layserName = Convert.ToString(task.PlanInfo.PEquip.EquipType).Split(',');
                        // EquipEntity holds one '|'-separated group per comma-separated EquipType,
                        // matched by position, and each group lists ids separated by commas. For
                        // example, types "A,B", entities "1,2|3", arrive "1,0,1" and feedback
                        // "0,0,1" give rows (A,1,1,0), (A,2,0,0) and (B,3,1,1).
                        string[] pipeIds = Convert.ToString(task.PlanInfo.PEquip.EquipEntity).Split('|');
                        // index runs across all groups, not per group, because arrive and feedback
                        // hold one entry for every id of every type.
                        int index = 0;
                        for (int i = 0; i < layserName.Length; i++)
                        {
                            string[] pipeId = pipeIds[i].Split(',');
                            foreach (string i_pipeId in pipeId)
                            {
                                string feed = "";
                                // Feedback values are used only when the two lists have the same
                                // length; otherwise isFeedback is "" for every point of this task.
                                if (arrive.Length == feedback.Length)
                                {
                                    feed = feedback[index];
                                }
                                // If arrive has fewer entries than there are ids, or there are
                                // fewer groups than types, the indexer throws and the outer catch
                                // ends the loop with the rows added so far.
                                dt.Rows.Add(task.TaskID, layserName[i], i_pipeId, arrive[index], feed, FeedbackTotal);
                                index++;
                            }
                        }
                    }
                    else//路径巡检任务
                    {
                        // Path tasks get one row per arrive entry, with an empty layer name, the
                        // entry's position as pipeId and 0 as isFeedback. An empty ArriveState
                        // splits into one "" entry and still produces one row.
                        for (int i = 0; i < arrive.Length; i++)
                        {
                            dt.Rows.Add(task.TaskID, "", i, arrive[i], 0, FeedbackTotal);
                        }
                    }
                }
            }
            catch
            {
            }
            // After an exception this returns the columns plus whatever rows were added before it,
            // never null.
            return dt;
        }
    }
}
