/*
 * Serves three patrol-plan queries against the patrol database and packs the rows into result
 * objects whose Say part carries a status code and a message. GetPatrolPlan takes a task number,
 * reads one plan row with its area, path, equipment or pipeline data, expands the packed equipment
 * or pipeline strings into individual points, and adds position feedback from PATROL_FBRESULTS.
 * GetOneFeedBack reads every feedback item a task recorded at one feedback time and turns each
 * value into display form by its declared type. GetPatrolPlanByMaker reads an IsAll switch from an
 * XML config file, asks GetDepartment for department IDs and lists the active, non-temporary plans
 * made by users in those departments. Each SQL text is built by string concatenation and run
 * through DatabaseDAL.DatabaseHelper.PatrolDBInstance; the codes seen here are 0000 success, 0001
 * exception, 1004 query failure, 1005 unsupported database and 3001 no user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.NewPatrol;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// Only the first row of the joined query is read, and the plan type picked from it chooses
        /// which branch fills the equipment points or the position feedback.
        /// </summary>
        public GetPatrolPlanResult GetPatrolPlan(string DBType, string TaskID)
        {
            GetPatrolPlanResult aResult = new GetPatrolPlanResult();
            // The SQL text is chosen per database dialect below; it stays empty only on the
            // unsupported-type path, which returns before it is used.
            string comm = "";

            DataTable dt = null;
            DataTable dt3 = null;

            int taskNo;
            // A task ID that does not parse as an int returns at once with status 0000 and an
            // empty plan, so callers cannot tell it apart from a task that has no plan.
            if (!int.TryParse(TaskID, out taskNo))
            {
                aResult.Say.StatusCode = "0000";
                return aResult;
            }
            // Rewrites TaskID in canonical integer form before it is spliced into SQL, since
            // int.TryParse accepts surrounding whitespace and a sign: " +42 " becomes "42".
            TaskID = taskNo.ToString();

            if (DBType == "SQLSERVER")
            {
                // The plan type is taken from the parent row (t9, reached through t2.PID), not
                // from the plan's own type row. Equipment and pipeline rows are both joined from
                // Patrol_equips, once on EQUIP_ENTITYIDS and once on PIPE_ENTITYIDS, and the outer
                // columns are aliased so both sets can sit in one row.
                comm = @"with temp as (  
                    select distinct t1.ID PLANID,PLANNAME,t9.PLANTYPE,EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS
                    ,t10.ISARRIVE,t10.ISFEEDBACK 
                    from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANTYPE t9, PATROL_PLANFLOW t7,PATROL_TASKUNIT t10 
                    where t2.PID = t9.ID and t7.ID = t10.PLANFLOWID and t7.Plan_ID= t1.ID and t1.PLANTYPEID =t2.ID and t10.TASK_ID = " + TaskID + @"
                    )
                    select t1.*,t3.AREANAME,t3.AREARANGE,t4.PATHNAME,t4.PATHRANGE 
                    ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS
                    ,t8.EQUIP_TYPE as PIPE_TYPE,t8.EQUIP_ENTITIES as PIPE_ENTITIES
                    ,t8.AREARANGE as PIPEAREA,t8.EQUIP_POS as PIPE_POS
                    from temp t1  left join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
                    left join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
                    left  join (
                    select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                    from Patrol_equips left join PATROL_PLANAREA on EquipAREA =PATROL_PLANAREA.ID
                    ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                    left join (
                    select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                    from Patrol_equips left join PATROL_PLANAREA on EquipAREA =PATROL_PLANAREA.ID
                    ) t8 on  t1.PIPE_ENTITYIDS =t8.id";
            }
            else if (DBType == "ORACLE")
            {
                // Same query as the SQL Server text except that nvl replaces isnull, so column
                // names read below are identical for both databases.
                comm = @"with temp as (  
                    select distinct t1.ID PLANID,PLANNAME,t9.PLANTYPE,EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS
                    ,t10.ISARRIVE,t10.ISFEEDBACK 
                    from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANTYPE t9, PATROL_PLANFLOW t7,PATROL_TASKUNIT t10 
                    where t2.PID = t9.ID and t7.ID = t10.PLANFLOWID and t7.Plan_ID= t1.ID and t1.PLANTYPEID =t2.ID and t10.TASK_ID = " + TaskID + @"
                    )
                    select t1.*,t3.AREANAME,t3.AREARANGE,t4.PATHNAME,t4.PATHRANGE 
                    ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS
                    ,t8.EQUIP_TYPE as PIPE_TYPE,t8.EQUIP_ENTITIES as PIPE_ENTITIES
                    ,t8.AREARANGE as PIPEAREA,t8.EQUIP_POS as PIPE_POS
                    from temp t1  left join PATROL_PLANPATH t4 on  t1.PATHID =t4.id 
                    left join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
                    left  join (
                    select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                    from Patrol_equips left join PATROL_PLANAREA on EquipAREA =PATROL_PLANAREA.ID
                    ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                    left join (
                    select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                    from Patrol_equips left join PATROL_PLANAREA on EquipAREA =PATROL_PLANAREA.ID
                    ) t8 on  t1.PIPE_ENTITYIDS =t8.id";
            }
            else
            {
                aResult.Say.StatusCode = "1005";
                aResult.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                return aResult;
            }

            // A null or empty table skips all parsing and falls through to status 0000 with an
            // empty plan.
            dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(comm);

            if (dt != null && dt.Rows.Count > 0)
            {
                try
                {
                    // DBNull.ToString() gives an empty string, so this check keeps Convert.ToInt32
                    // from being handed DBNull, which would throw InvalidCastException.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[0]["PLANID"].ToString()))
                    {
                        aResult.PatrolPlan.ID = Convert.ToInt32(dt.Rows[0]["PLANID"]);
                    }
                    aResult.PatrolPlan.PatrolPlanName = dt.Rows[0]["PLANNAME"].ToString();
                    aResult.PatrolPlan.PatrolPlanType=dt.Rows[0]["PLANTYPE"].ToString();

                    // Area and path are filled only when their IDs are present; otherwise the
                    // sub-objects keep whatever defaults the result type gives them.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[0]["AREAID"].ToString()))
                    {
                        aResult.PatrolPlan.PatrolPlanArea.ID = Convert.ToInt32(dt.Rows[0]["AREAID"]);
                        aResult.PatrolPlan.PatrolPlanArea.AreaName = dt.Rows[0]["AreaName"].ToString();
                        aResult.PatrolPlan.PatrolPlanArea.AreaRange = dt.Rows[0]["AreaRange"].ToString();
                    }

                    if (!string.IsNullOrWhiteSpace(dt.Rows[0]["PATHID"].ToString()))
                    {
                        aResult.PatrolPlan.PatrolPlanPath.ID = Convert.ToInt32(dt.Rows[0]["PATHID"]);
                        aResult.PatrolPlan.PatrolPlanPath.PathName = dt.Rows[0]["PATHNAME"].ToString();
                        aResult.PatrolPlan.PatrolPlanPath.PathRange = dt.Rows[0]["PATHRANGE"].ToString();
                        // ISARRIVE is the whole comma list for the task unit, stored unsplit on
                        // the path here.
                        aResult.PatrolPlan.PatrolPlanPath.PathArrive = dt.Rows[0]["ISARRIVE"].ToString();
                    }

                    // The literal is the parent plan-type name for equipment patrols; the other
                    // literal below selects pipeline patrols, and any other type only gets
                    // position feedback.
                    if (aResult.PatrolPlan.PatrolPlanType == "设备巡检")
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[0]["EQUIP_ENTITIES"].ToString()))
                        {
                            //设备类型
                            string eType = dt.Rows[0]["EQUIP_TYPE"].ToString();
                            //设备
                            string eEntity = dt.Rows[0]["EQUIP_ENTITIES"].ToString();
                            //空间对象形状对应的数据点
                            string ePoints = dt.Rows[0]["EQUIP_POS"].ToString();
                            //设备到达情况
                            string eArrive = dt.Rows[0]["ISARRIVE"].ToString();
                            //设备反馈情况
                            string eFeedback = dt.Rows[0]["ISFEEDBACK"].ToString();

                            // All five packed strings are required; if any is blank no points are
                            // built and only the message is set.
                            if (!string.IsNullOrWhiteSpace(eType) && !string.IsNullOrWhiteSpace(eEntity) 
                                && !string.IsNullOrWhiteSpace(ePoints)
                                && !string.IsNullOrWhiteSpace(eArrive) && !string.IsNullOrWhiteSpace(eFeedback))
                            {

                                // Pairs each EQUIPTYPE feedback row with the EQUIPENTITY row
                                // sharing its FB_TIME, giving the latest feedback time per type
                                // and entity pair; it is later matched to each point to set
                                // FBTime.
                                string comm2 = @"select max(t1.FB_TIME) FB_TIME,t1.FB_VALUE ETYPE,t2.FB_VALUE EENTITY from PATROL_FBRESULTS t1,PATROL_FBRESULTS t2 
                                    where t1.TASKID = " + TaskID + @" and t1.FB_TIME = t2.FB_TIME and t1.FB_DESC = 'EQUIPTYPE' and t2.FB_DESC = 'EQUIPENTITY' 
                                    group by t1.FB_VALUE,t2.FB_VALUE";
                                dt3 = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(comm2);

                                // Layout: types are comma separated, one per group; entities and
                                // positions are '|' separated groups, entities within a group
                                // comma separated and positions '*' separated. Types "A,B",
                                // entities "1,2|3", positions "p1*p2|p3" give points (A,1,p1),
                                // (A,2,p2), (B,3,p3).
                                string[] types = eType.Split(',');
                                string[] entitys = eEntity.Split('|');
                                string[] posss = ePoints.Split('|');

                                // Arrival and feedback flags are flat comma lists with one entry
                                // per point in the order the nested loops produce them, read
                                // through the shared index.
                                string[] arrives = eArrive.Split(',');
                                string[] feedbacks = eFeedback.Split(',');

                                // Counts points across all groups; it is not reset per group, so
                                // group B's first entity in the example reads flag entry 2.
                                int index = 0;
                                // Only the two flag lists are compared with each other here; a
                                // total point count larger than the lists raises
                                // IndexOutOfRangeException, which reaches the general catch and
                                // returns status 0001.
                                if (arrives.Length == feedbacks.Length)
                                {
                                    if (types.Length == entitys.Length && entitys.Length == posss.Length)
                                    {
                                        for (int i = 0; i < types.Length; i++)
                                        {
                                            string[] entity1s = entitys[i].Split(',');
                                            string[] pos1s = posss[i].Split('*');
                                            // Within a group, entity and position counts must
                                            // match; a mismatch stops the outer loop, leaving
                                            // points from earlier groups in the result.
                                            if (entity1s.Length == pos1s.Length)
                                            {
                                                for (int j = 0; j < entity1s.Length; j++)
                                                {
                                                    try
                                                    {
                                                        PPPoint pt = new PPPoint();

                                                        pt.EquipType = types[i];
                                                        pt.EquipEntity = entity1s[j];
                                                        pt.TaskID = Convert.ToInt32(TaskID);
                                                        // Shift binds tighter than &, and + tighter than
                                                        // shift, so this is (arrive + 2) & ((feedback << 1)
                                                        // + 1): arrive 0, feedback 0 gives 2 & 1 = 0; 1,0
                                                        // gives 3 & 1 = 1; 0,1 gives 2 & 3 = 2; 1,1 gives 3
                                                        // & 3 = 3.
                                                        pt.PointState = Convert.ToInt32(arrives[index]) + 2
                                                            & (Convert.ToInt32(feedbacks[index]) << 1) + 1; //设备状态
                                                        // Advanced only after both flag conversions succeed,
                                                        // so a point that fails conversion does not consume
                                                        // a flag entry.
                                                        index++;

                                                        pt.Points = pos1s[j];

                                                        if (dt3 != null && dt3.Rows.Count > 0)
                                                        {
                                                            for (int t = 0; t < dt3.Rows.Count; t++)
                                                            {
                                                                // Every matching row is checked and the last match
                                                                // wins; the grouped query normally yields at most
                                                                // one row per pair.
                                                                if (dt3.Rows[t]["ETYPE"].ToString() == types[i] && dt3.Rows[t]["EENTITY"].ToString() == entity1s[j])
                                                                {
                                                                    pt.FBTime = dt3.Rows[t]["FB_TIME"].ToString();
                                                                }
                                                            }
                                                        }

                                                        aResult.PatrolPlan.PatrolPlanEquip.Points.Add(pt);
                                                        // Same value on every iteration; it is set inside
                                                        // the loop so the area is filled only once at least
                                                        // one point is added.
                                                        aResult.PatrolPlan.PatrolPlanEquip.EquipArea.AreaRange = dt.Rows[0]["EquipAREA"].ToString();
                                                    }
                                                    catch (FormatException)
                                                    {
                                                        aResult.Say.Message = "部分数据格式不正确，已过滤";
                                                    }
                                                    catch (InvalidCastException)
                                                    {
                                                        aResult.Say.Message = "部分数据格式不正确，已过滤";
                                                    }
                                                    catch (OverflowException)
                                                    {
                                                        aResult.Say.Message = "部分数据格式不正确，已过滤";
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        aResult.Say.StatusCode = "0001";
                                                        aResult.Say.Message = ex.Message;
                                                        return aResult;
                                                    }
                                                    
                                                }
                                            }
                                            else
                                            {
                                                aResult.Say.Message = "设备数据异常";
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        aResult.Say.Message = "设备数据异常";
                                    }
                                }
                                else
                                {
                                    aResult.Say.Message = "设备数据异常";
                                }
                            }
                            else
                            {
                                aResult.Say.Message = "设备数据异常";
                            }
                        }
                        else
                        {
                            aResult.Say.Message = "未查询到设备";
                        }
                    } 
                    else if (aResult.PatrolPlan.PatrolPlanType == "管线巡检") 
                    {
                         //管线类型
                        string eType = dt.Rows[0]["PIPE_TYPE"].ToString();
                        //管线
                        string eEntity = dt.Rows[0]["PIPE_ENTITIES"].ToString();
                        //空间对象形状对应的数据点
                        string ePoints = dt.Rows[0]["PIPE_POS"].ToString();
                        //管线到达情况
                        string eArrive = dt.Rows[0]["ISARRIVE"].ToString();

                        // The arrival list is not required here; pipeline points carry no TaskID
                        // and no combined state.
                        if (!string.IsNullOrWhiteSpace(eType) && !string.IsNullOrWhiteSpace(eEntity) && !string.IsNullOrWhiteSpace(ePoints))
                        {
                            string[] types = eType.Split(',');
                            string[] entitys = eEntity.Split('|');
                            string[] posss = ePoints.Split('|');


                            // Same group layout and count checks as the equipment branch.
                            if (types.Length == entitys.Length && entitys.Length == posss.Length)
                            {
                                for (int i = 0; i < types.Length; i++)
                                {
                                    string[] entity1s = entitys[i].Split(',');
                                    string[] pos1s = posss[i].Split('*');
                                    if (entity1s.Length == pos1s.Length)
                                    {
                                        for (int j = 0; j < entity1s.Length; j++)
                                        {
                                            try
                                            {
                                                PPPoint pt = new PPPoint();

                                                pt.EquipType = types[i];
                                                pt.EquipEntity = entity1s[j];
                                              
                                                pt.Points = pos1s[j];

                                                aResult.PatrolPlan.PatrolPlanEquip.Points.Add(pt);
                                                // Pipeline area comes from the PIPEAREA alias but is
                                                // stored in the same equipment-area slot the
                                                // equipment branch uses.
                                                aResult.PatrolPlan.PatrolPlanEquip.EquipArea.AreaRange = dt.Rows[0]["PIPEAREA"].ToString();
                                            
                                            }
                                            catch (Exception ex)
                                            {
                                                aResult.Say.Message = ex.Message;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        aResult.Say.Message = "管线数据异常";
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                aResult.Say.Message = "管线数据异常";
                            }
                            try
                            {
                                string[] arrives = eArrive.Split(',');

                               
                                // Arrival flags are applied by position in the collected point
                                // list, and only when their count equals the number of points; a
                                // "1" marks the point as Send, other values leave the state
                                // unchanged.
                                if (arrives.Length == aResult.PatrolPlan.PatrolPlanEquip.Points.Count)
                                {
                                    for (int i = 0; i < arrives.Length; i++)
                                    {
                                        if (arrives[i] == "1")
                                        {
                                            aResult.PatrolPlan.PatrolPlanEquip.Points.ElementAt(i).PointState = (int)PPPointState.Send;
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
                            aResult.Say.Message = "管线数据异常";
                        }
                        /* 获取定位点的反馈信息*/
                        string comm1 = @"select FB_TIME,FB_VALUE from PATROL_FBRESULTS t1 where TASKID = " + TaskID + @" and FB_DESC = 'POSITION'";
                        dt3 = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(comm1);
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt3.Rows.Count; i++)
                            {
                                try
                                {
                                    FBPoint ept = new FBPoint();
                                    ept.TaskID = Convert.ToInt32(TaskID);
                                    ept.FBTime = dt3.Rows[i]["FB_TIME"].ToString();
                                    ept.Point = dt3.Rows[i]["FB_VALUE"].ToString();
                                    // Every position feedback row is marked as a reply; FB_VALUE
                                    // is passed through as the point text.
                                    ept.PointState = (int)PPPointState.Reply;

                                    aResult.PatrolPlan.FBInfo.Add(ept);
                                }
                                catch (FormatException)
                                {
                                    aResult.Say.Message = "部分数据格式不正确，已过滤";
                                }
                                catch (InvalidCastException)
                                {
                                    aResult.Say.Message = "部分数据格式不正确，已过滤";
                                }
                                catch (OverflowException)
                                {
                                    aResult.Say.Message = "部分数据格式不正确，已过滤";
                                }
                                catch (Exception ex)
                                {
                                    aResult.Say.StatusCode = "0001";
                                    aResult.Say.Message = ex.Message;
                                    return aResult;
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        /* 获取定位点的反馈信息*/
                        string comm1 = @"select FB_TIME,FB_VALUE from PATROL_FBRESULTS t1 where TASKID = " + TaskID + @" and FB_DESC = 'POSITION'";
                        dt3 = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(comm1);
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt3.Rows.Count; i++)
                            {
                                try
                                {
                                    FBPoint ept = new FBPoint();
                                    ept.TaskID = Convert.ToInt32(TaskID);
                                    ept.FBTime = dt3.Rows[i]["FB_TIME"].ToString();
                                    ept.Point = dt3.Rows[i]["FB_VALUE"].ToString();
                                    ept.PointState = (int)PPPointState.Reply;

                                    aResult.PatrolPlan.FBInfo.Add(ept);
                                }
                                catch (FormatException)
                                {
                                    aResult.Say.Message = "部分数据格式不正确，已过滤";
                                }
                                catch (InvalidCastException)
                                {
                                    aResult.Say.Message = "部分数据格式不正确，已过滤";
                                }
                                catch (OverflowException)
                                {
                                    aResult.Say.Message = "部分数据格式不正确，已过滤";
                                }
                                catch (Exception ex)
                                {
                                    aResult.Say.StatusCode = "0001";
                                    aResult.Say.Message = ex.Message;
                                    return aResult;
                                }
                            }
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    // Catches failures while reading the first row, such as a non-numeric AREAID
                    // or PATHID, and returns the partial plan with status 0001.
                    aResult.Say.StatusCode = "0001";
                    aResult.Say.Message = ex.Message;
                    return aResult;
                }
            }
            // Success status is set even when a data message such as the filtered-format note was
            // recorded above.
            aResult.Say.StatusCode = "0000";
            return aResult;
        }

        /// <summary>
        /// Returns each feedback item a task saved at one feedback time, with its value converted
        /// by the item's declared type from PATROL_FBBASEINFO.
        /// </summary>
        public GetFeedBackResult GetOneFeedBack(string DBType, string TaskID, string FBTime)
        {
            GetFeedBackResult aResult = new GetFeedBackResult();

            int taskNo;
            // As in GetPatrolPlan, a non-numeric task ID returns status 0000 with no items, and
            // the parsed form is what reaches the SQL.
            if (!int.TryParse(TaskID, out taskNo))
            {
                aResult.Say.StatusCode = "0000";
                return aResult;
            }
            TaskID = taskNo.ToString();
            // Null becomes an empty string and each single quote is doubled so the value stays
            // inside the SQL literal: a'b becomes a''b.
            string safeFBTime = (FBTime ?? "").Replace("'", "''");

            // This default text compares FB_TIME with a string literal and is the one kept for SQL
            // Server. The FB_DESC join to PATROL_FBBASEINFO for the plan's type supplies FB_TYPE.
            string comm = @"SELECT t1.FB_DESC,t1.FB_VALUE,t1.FB_IMAGE,t5.FB_TYPE 
                    FROM PATROL_FBRESULTS t1,PATROL_TASKUNIT t2,PATROL_PLANFLOW t3,PATROL_PLANTBL t4,PATROL_FBBASEINFO t5 
                    where t1.TASKID = t2.TASK_ID and t2.PLANFLOWID = t3.ID and t3.PLAN_ID = t4.ID 
                    and t4.PLANTYPEID = t5.PLANTYPEID and t1.FB_DESC = t5.FB_DESC 
                    and t1.TASKID = " + TaskID + @" and t1.FB_TIME = '" + safeFBTime + "'";

            // Left empty so the default SQL Server text above is used unchanged.
            if (DBType == "SQLSERVER")
            {

            }
            else if (DBType == "ORACLE")
            {
                // Oracle needs the time text turned into a date with to_date in yyyy-mm-dd
                // hh24:mi:ss form before the comparison.
                comm = @"SELECT t1.FB_DESC,t1.FB_VALUE,t1.FB_IMAGE,t5.FB_TYPE 
                    FROM PATROL_FBRESULTS t1,PATROL_TASKUNIT t2,PATROL_PLANFLOW t3,PATROL_PLANTBL t4,PATROL_FBBASEINFO t5 
                    where t1.TASKID = t2.TASK_ID and t2.PLANFLOWID = t3.ID and t3.PLAN_ID = t4.ID 
                    and t4.PLANTYPEID = t5.PLANTYPEID and t1.FB_DESC = t5.FB_DESC 
                    and t1.TASKID = " + TaskID + @" and t1.FB_TIME = to_date('" + safeFBTime + "','yyyy-mm-dd hh24:mi:ss')";
            }
            else
            {
                aResult.Say.StatusCode = "1005";
                aResult.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                return aResult;
            }

            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(comm);

            // No rows, or a null table, still returns status 0000 with an empty list.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        FeedBackBase fb = new FeedBackBase();
                        fb.desc = dt.Rows[i]["FB_DESC"].ToString();
                        fb.type = dt.Rows[i]["FB_TYPE"].ToString();
                        // Three cases by declared type: "image" converts the stored bytes through
                        // the zip helper, "bool" becomes a yes or no word, and anything else
                        // passes through as text.
                        if (fb.type == "image")
                        {
                            // A DBNull image cell makes this cast throw, and the catch below drops
                            // the row.
                            byte[] imageByte = (byte[])dt.Rows[i]["FB_IMAGE"];//任务反馈图片
                            string savepath = EnvironmentTool.OutFilesDownloadPath ?? "";
                            // Uses the raw property, so a null download path yields just "DownPic"
                            // here, while savepath falls back to an empty string.
                            string uploadPath = EnvironmentTool.OutFilesDownloadPath + "DownPic";//拼接图片路径
                            CIVClient.ZipOper zipf = new CIVClient.ZipOper();
                            // The stored value is whatever ZipToFile returns for the bytes packed
                            // by GetByteToZip, the target folder and the original byte length.
                            fb.value = zipf.ZipToFile(zipf.GetByteToZip(imageByte, savepath), uploadPath, imageByte.Length);

                        }
                        else if (fb.type == "bool")
                        {
                            // DataRow lookups by name ignore case when only one column matches, so
                            // "FB_Value" reads the FB_VALUE column; only exactly "1" maps to the
                            // yes word.
                            if (dt.Rows[i]["FB_Value"].ToString() == "1")
                            {
                                fb.value = "是";
                            }
                            else
                            {
                                fb.value = "否";
                            }
                        }
                        else
                        {
                            fb.value = dt.Rows[i]["FB_Value"].ToString();
                        }
                        aResult.FBInfo.Add(fb);
                    }
                    catch (Exception)
                    {
                    }
                }
                
            }
            aResult.Say.StatusCode = "0000";
            return aResult;
        }

        /// <summary>
        /// 获取指定用户所在机构创建的巡检计划
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public GetPatrolPlanByMakerResult GetPatrolPlanByMaker(string UserID)
        {
            GetPatrolPlanByMakerResult aResult = new GetPatrolPlanByMakerResult();
            string isValide = "";
            string comm = "";
            // Defaults to "0"; it changes only if the config file has a matching IsAll parameter.
            string isAll = "0";

            //判断指定用户是否登录
            if (string.IsNullOrWhiteSpace(UserID))
            {
                aResult.Say.StatusCode = "3001";
                aResult.Say.Message = "用户未登录或已退出";
                return aResult;
            }

            try
            {
                // The config file is found relative to the application's base directory, not to
                // the current working directory.
                string filestr = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\Conf\\PatrolConfig.xml";
                XmlDocument doc = new XmlDocument();
                doc.Load(filestr);
                XmlNodeList mxnl = doc.SelectNodes("//Parameter");
                foreach (XmlNode mxn in mxnl)
                {
                    // Each Parameter node is read as name in its first child and value in its last
                    // child; if several are named IsAll, the last one wins.
                    if (mxn.FirstChild.InnerText == "IsAll")
                    {
                        isAll = mxn.LastChild.InnerText;
                    }
                }
            }
            catch (Exception)
            {
                // A missing file, bad XML or a Parameter node with no children all end here, so
                // the setting falls back to "0".
                isAll = "0";
            }


            // The third argument is true when IsAll is "0" or could not be read, and false for any
            // other configured value.
            List<SimpleDeptInfo> deptIDs = GetDepartment("", UserID, isAll == "0");

            //获取deptID
            string strDeptID = "";
            // Joins the department IDs into a comma list for the SQL IN clause; IDs 3 and 7 become
            // "3,2,7," before the trailing comma is trimmed, giving "3,7" when only those two
            // exist.
            for (int i = 0; i < deptIDs.Count; i++)
            {
                strDeptID += deptIDs[i].DeptID + ",";
            }
            strDeptID = strDeptID.TrimEnd(new char[] { ',' });

            // Lists plans still flagged ISEXIT = 1 and ISTEMP = 0 whose maker belongs to any
            // listed department, with the same double join on PATROL_EQUIPS as in GetPatrolPlan
            // but without isnull or nvl.
            comm = @"select t1.ID PLANID,t1.PLANNAME,t7.PLANTYPE,t1.PLAN_MAKERID,t1.AREAID,t1.PATHID,t1.EQUIP_ENTITYIDS,t1.PIPE_ENTITYIDS
                    ,t2.AREANAME,t2.AREARANGE
                    ,t3.PATHNAME,t3.PATHRANGE
                    ,t4.EQUIP_TYPE,t4.EQUIP_ENTITIES,t4.EQUIP_POS,t4.EQUIPAREA EQUIPAREAID,t4.AREARANGE EQUIPAREA
                    ,t5.EQUIP_TYPE PIPE_TYPE,t5.EQUIP_ENTITIES PIPE_ENTITIES,t5.EQUIP_POS PIPE_POS,t5.EQUIPAREA PIPEAREAID,t5.AREARANGE PIPEAREA 
                    from PATROL_PLANTBL t1 
                    left join PATROL_PLANAREA t2 on t1.AREAID = t2.ID 
                    left join PATROL_PLANPATH t3 on t1.PATHID = t3.ID 
                    left  join (
                    select PATROL_PLANAREA.ID AREAID,AREARANGE,PATROL_EQUIPS.* 
                    from PATROL_EQUIPS left join PATROL_PLANAREA on EQUIPAREA = PATROL_PLANAREA.ID
                    ) t4 on  t1.EQUIP_ENTITYIDS = t4.ID 
                    left join (
                    select PATROL_PLANAREA.ID AREAID,AREARANGE,PATROL_EQUIPS.* 
                    from PATROL_EQUIPS left join PATROL_PLANAREA on EQUIPAREA = PATROL_PLANAREA.ID
                    ) t5 on  t1.PIPE_ENTITYIDS = t5.ID
                    ,PATROL_PLANTYPE t6,PATROL_PLANTYPE t7 
                    where t1.PLANTYPEID = t6.ID and t6.PID = t7.ID and t1.ISEXIT = 1 and t1.ISTEMP = 0 
                    and t1.PLAN_MAKERID in (
                    select distinct 用户ID 
                    from FLOW_USER_ROLE 
                    where 机构ID in (" + strDeptID + @")
                    )";

            // This overload reports an error text through isValide; a null table or any non-empty
            // text counts as failure.
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(comm, out isValide);
            if (dt == null || isValide != "")
            {
                aResult.Say.StatusCode = "1004";
                aResult.Say.Message = "获取计划失败";
                return aResult;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                PPPatrolPlan plan = new PPPatrolPlan();
                try
                {
                    // The same DBNull guard as in GetPatrolPlan keeps Convert.ToInt32 from seeing
                    // an empty cell.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PLANID"].ToString()))
                    {
                        plan.ID = Convert.ToInt32(dt.Rows[i]["PLANID"]);
                    }
                    plan.PatrolPlanName = dt.Rows[i]["PLANNAME"].ToString();
                    plan.PatrolPlanType = dt.Rows[i]["PLANTYPE"].ToString();
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["AREAID"].ToString()))
                    {
                        plan.PatrolPlanArea.ID = Convert.ToInt32(dt.Rows[i]["AREAID"]);
                        plan.PatrolPlanArea.AreaName = dt.Rows[i]["AREANAME"].ToString();
                        plan.PatrolPlanArea.AreaRange = dt.Rows[i]["AREARANGE"].ToString();
                    }
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PATHID"].ToString()))
                    {
                        plan.PatrolPlanPath.ID = Convert.ToInt32(dt.Rows[i]["PATHID"]);
                        plan.PatrolPlanPath.PathName = dt.Rows[i]["PATHNAME"].ToString();
                        plan.PatrolPlanPath.PathRange = dt.Rows[i]["PATHRANGE"].ToString();
                    }
                    // Unlike GetPatrolPlan, neither patrol type expands points here; only the area
                    // range is copied when the packed data is present.
                    if (plan.PatrolPlanType == "设备巡检")
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["EQUIP_ENTITIES"].ToString()))
                        {
                            plan.PatrolPlanEquip.EquipArea.AreaRange = dt.Rows[i]["EQUIPAREA"].ToString();
                        }
                        else
                        {
                            aResult.Say.Message = "未查询到设备";
                        }
                    }
                    else if (plan.PatrolPlanType == "管线巡检")
                    {
                        string eType = dt.Rows[i]["PIPE_TYPE"].ToString();
                        string eEntity = dt.Rows[i]["PIPE_ENTITIES"].ToString();
                        string ePoints = dt.Rows[i]["PIPE_POS"].ToString();

                        if (!string.IsNullOrWhiteSpace(eType) && !string.IsNullOrWhiteSpace(eEntity) && !string.IsNullOrWhiteSpace(ePoints))
                        {
                            plan.PatrolPlanEquip.EquipArea.AreaRange = dt.Rows[i]["PIPEAREA"].ToString();
                        }
                        else
                        {
                            aResult.Say.Message = "管线数据异常";
                        }
                    }
                    else
                    {
                    }
                }
                catch (Exception)
                {
                    // A row that fails to convert is left out of the list and the loop moves on to
                    // the next plan.
                    continue;
                }
                aResult.GetMe.Add(plan);
            }



            aResult.Say.StatusCode = "0000";
            // Success always ends with an empty message, so any per-plan note set in the loop does
            // not reach the caller.
            aResult.Say.Message = "";

            return aResult;
        }
    }
}
