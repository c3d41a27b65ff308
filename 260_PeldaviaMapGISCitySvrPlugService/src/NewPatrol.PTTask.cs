/*
 * Serves patrol-plan task queries and patrol-reported event queries against the patrol database
 * reached through DatabaseHelper.PatrolDBInstance. Each public method checks or parses its string
 * inputs, then builds SQL text. Dates in that text come from Oper.ConvertDate, and ID lists are
 * spliced in only after IsSafeIdList accepts them. The method runs the query, maps the rows into
 * the result's GetMe payload, and records a status code and message in Say. GetPTTask also sums
 * per-point arrival and feedback counts across tasks, while the event list and the export share
 * one query shape and differ only in column aliases and output. Each call works on its own locals
 * and result object, and nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Timers;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.DataBaseManager;
using Peldavia.MapGISCitySvr.Lawer;
using CitySupport;
using DatabaseDAL;
using PeldaviaWorkFlow;
using Robot.MQServer;
using _CitySvrClient.ServiceManage;
using CityServer.LogManager;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using Peldavia.MapGISCitySvr.NewPatrol;
using Peldavia.MapGISCitySvr.TaskProcess;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        #region service interface
        /// <summary>
        /// Returns the plans whose tasks fall in the time window and match the plan-type filters,
        /// one PPPatrolPlan per plan ID. It also fills PlanKeyPoints, with one entry per distinct
        /// equipment (type, entity) pair or path (x, y) vertex. Each entry holds arrival and
        /// feedback totals summed over every matching task row, plus one PPPointStateDetailBase per
        /// task. userIDs is a comma list applied after the query, and a blank one keeps all users.
        /// Bad times return 4002, and bad ID lists or a failed query return 1004.
        /// </summary>
        public GetPTTaskResult GetPTTask(string userIDs, string startTime, string endTime, string planTypeID, string planPTypeID)
        {
            GetPTTaskResult ret = new GetPTTaskResult();

            string strSql = "";
            string strErr = "";
            string strAdd = "";
            // The start bound applies to TASKSTART and is inclusive. A blank value adds no bound,
            // and any value Convert.ToDateTime rejects ends the call with 4002 before a query
            // runs.
            if (!String.IsNullOrWhiteSpace(startTime))
            {
                try
                {
                    DateTime dtStart = Convert.ToDateTime(startTime);
                    strAdd += " and t10.TASKSTART >= " + DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(dtStart);
                }
                catch (Exception)
                {
                    ret.Say.StatusCode = "4002";
                    ret.Say.Message = "EX14002:不合法的时间(an ex occured when convert to datetime)";
                    return ret;
                }
            }
            if (!String.IsNullOrWhiteSpace(endTime))
            {
                try
                {
                    DateTime dtEnd = Convert.ToDateTime(endTime);
                    // The end bound applies to TASKEND and is exclusive, so a task must finish
                    // before endTime to be returned.
                    strAdd += " and t10.TASKEND < " + DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(dtEnd);
                }
                catch (Exception)
                {
                    ret.Say.StatusCode = "4002";
                    ret.Say.Message = "EX14002:不合法的时间(an ex occured when convert to datetime)";
                    return ret;
                }
            }
            // Both lists are spliced into the SQL text as they are, so each non-blank one must
            // pass IsSafeIdList first. For example, "3, 7" passes, while "3;7" returns 1004 with
            // the same message as a failed query.
            if ((!String.IsNullOrWhiteSpace(planTypeID) && !IsSafeIdList(planTypeID))
                || (!String.IsNullOrWhiteSpace(planPTypeID) && !IsSafeIdList(planPTypeID)))
            {
                ret.Say.StatusCode = "1004";
                ret.Say.Message = "EX21004:查询计划信息失败";
                return ret;
            }
            // With both filters the conditions are ORed: a plan matches if its own type is in
            // planTypeID or its parent type (t9, reached through t2.PID) is in planPTypeID.
            if (!String.IsNullOrWhiteSpace(planTypeID) && !String.IsNullOrWhiteSpace(planPTypeID))
            {
                strAdd += " and ( t1.PLANTYPEID in (" + planTypeID + ") or t9.ID in (" + planPTypeID + ") )";
            }
            else if (!String.IsNullOrWhiteSpace(planTypeID))
            {
                strAdd += " and t1.PLANTYPEID in (" + planTypeID + ")";
            }
            else if (!String.IsNullOrWhiteSpace(planPTypeID))
            {
                strAdd += " and t9.ID in (" + planPTypeID + ")";
            }

            // The cycle columns are selected only when both the TASKCYCLEID column and the
            // CycleAndColor table exist. strErr from these two checks is overwritten by the query
            // call below.
            bool isContainCycle = DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_TASKUNIT", "TASKCYCLEID", out strErr);
            bool isContainCycleColor = DatabaseHelper.PatrolDBInstance.ExistTable("CycleAndColor", out strErr);
            // The fallback query selects empty literals under the same names PLANCYCLEID,
            // PLANCYCLE and CYCLECOLOR, so the row reading below works with either shape. In both
            // shapes, temp joins plan, type, parent type, flow, task unit and user rows. The outer
            // select then left-joins path, area and two copies of Patrol_equips, one matched on
            // EQUIP_ENTITYIDS and one on PIPE_ENTITYIDS, and orders the rows by TASKSTART with the
            // newest first.
            if (isContainCycle && isContainCycleColor)
                strSql = @"with temp as (  
                    select  t1.ID PLANID,PLANNAME,t1.ISFEEDBACK NEEDFB,t9.PLANTYPE,EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS
                    ,t10.ISARRIVE,t10.ISFEEDBACK,t10.USERID,t10.TASK_ID,t10.TASKSTART,t10.TASKEND,t11.名称 
                    ,t12.ID PLANCYCLEID,t12.PLANCYCLE,t13.Color CYCLECOLOR 
                    from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANTYPE t9, PATROL_PLANFLOW t7
                    ,PATROL_TASKUNIT t10 left join PATROL_PLANCYCLE t12 on t10.TASKCYCLEID = t12.ID 
                    left join CycleAndColor t13 on t12.ID = t13.CycleId 
                    ,FLOW_USERS t11 
                    where t2.PID = t9.ID and t7.ID = t10.PLANFLOWID and t7.Plan_ID= t1.ID and t1.PLANTYPEID =t2.ID 
                    and t10.USERID = t11.用户ID  
                    " + strAdd + @" 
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
                    ) t8 on  t1.PIPE_ENTITYIDS =t8.id 
                    
                    order by t1.TASKSTART desc";
            else
                strSql = @"with temp as (  
                    select  t1.ID PLANID,PLANNAME,t1.ISFEEDBACK NEEDFB,t9.PLANTYPE,EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS
                    ,t10.ISARRIVE,t10.ISFEEDBACK,t10.USERID,t10.TASK_ID,t10.TASKSTART,t10.TASKEND,t11.名称 
                    ,'' PLANCYCLEID,'' PLANCYCLE,'' CYCLECOLOR 
                    from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANTYPE t9, PATROL_PLANFLOW t7
                    ,PATROL_TASKUNIT t10 
                    ,FLOW_USERS t11 
                    where t2.PID = t9.ID and t7.ID = t10.PLANFLOWID and t7.Plan_ID= t1.ID and t1.PLANTYPEID =t2.ID 
                    and t10.USERID = t11.用户ID  
                    " + strAdd + @" 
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
                    ) t8 on  t1.PIPE_ENTITYIDS =t8.id 
                    
                    order by t1.TASKSTART desc";

            DataTable dtPP = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out strErr);
            // A null table or any error text counts as failure. An empty table is a success and
            // yields empty lists.
            if (dtPP == null || strErr != "")
            {
                ret.Say.StatusCode = "1004";
                ret.Say.Message = "EX21004:查询计划信息失败";
                return ret;
            }


            // User IDs are matched as exact strings from the split, without trimming. So "1, 2"
            // keeps user 1 but looks for " 2" with its leading space.
            List<string> userlist = null;
            if (!String.IsNullOrWhiteSpace(userIDs))
            {
                userlist = userIDs.Split(',').ToList();
            }
            // idlist holds the plan IDs already added and stays index-aligned with PatrolPlans,
            // PlanCycleID and CycleColor, because all four grow together further down.
            List<int> idlist = new List<int>();
            for (int i = 0; i < dtPP.Rows.Count; i++)
            {
                string userid = dtPP.Rows[i]["USERID"].ToString();
                if (userlist != null && !userlist.Contains(userid))
                {
                    continue;
                }

                // Any exception an inner handler does not catch, such as a non-numeric area ID or
                // a too-short path range, is swallowed by the empty catch at the end of the loop.
                // That drops only this row and its plan entry.
                try
                {
                    int vPlanID = 0;
                    // Rows without a plan ID are skipped before anything is built or counted.
                    if (!String.IsNullOrWhiteSpace(dtPP.Rows[i]["PLANID"].ToString()))
                    {
                        vPlanID = Convert.ToInt32(dtPP.Rows[i]["PLANID"]);
                    }
                    else
                        continue;

                    PPPatrolPlan onePlan = new PPPatrolPlan();
                    onePlan.ID = vPlanID;
                    onePlan.PatrolPlanName = dtPP.Rows[i]["PLANNAME"].ToString();
                    onePlan.PatrolPlanType = dtPP.Rows[i]["PLANTYPE"].ToString();

                    // Area and path details are filled only when their IDs are present. ISARRIVE
                    // is copied into PathArrive here and read again by the path branch.
                    if (!String.IsNullOrWhiteSpace(dtPP.Rows[i]["AREAID"].ToString()))
                    {
                        onePlan.PatrolPlanArea.ID = Convert.ToInt32(dtPP.Rows[i]["AREAID"]);
                        onePlan.PatrolPlanArea.AreaName = dtPP.Rows[i]["AreaName"].ToString();
                        onePlan.PatrolPlanArea.AreaRange = dtPP.Rows[i]["AreaRange"].ToString();
                    }
                    if (!String.IsNullOrWhiteSpace(dtPP.Rows[i]["PATHID"].ToString()))
                    {
                        onePlan.PatrolPlanPath.ID = Convert.ToInt32(dtPP.Rows[i]["PATHID"]);
                        onePlan.PatrolPlanPath.PathName = dtPP.Rows[i]["PATHNAME"].ToString();
                        onePlan.PatrolPlanPath.PathRange = dtPP.Rows[i]["PATHRANGE"].ToString();
                        onePlan.PatrolPlanPath.PathArrive = dtPP.Rows[i]["ISARRIVE"].ToString();
                    }
                    // The branch is chosen by the parent type's PLANTYPE text. The equipment
                    // branch reads the EQUIP_* columns and tracks point state, the pipeline branch
                    // reads the PIPE_* columns without state, and the path branch parses
                    // PathRange. Any other type adds the plan with no points.
                    if (onePlan.PatrolPlanType == "设备巡检")
                    {
                        if (!String.IsNullOrWhiteSpace(dtPP.Rows[i]["EQUIP_ENTITIES"].ToString()))
                        {
                            string arrEquipTypeAll = dtPP.Rows[i]["EQUIP_TYPE"].ToString();
                            string arrEntityAll = dtPP.Rows[i]["EQUIP_ENTITIES"].ToString();
                            string arrPosAll = dtPP.Rows[i]["EQUIP_POS"].ToString();
                            string arrIsArriveDone = dtPP.Rows[i]["ISARRIVE"].ToString();
                            string arrIsFeedbackDone = dtPP.Rows[i]["ISFEEDBACK"].ToString();
                            // All five strings must be non-blank; otherwise the row's plan is
                            // still added, but with no equipment points.
                            if (!String.IsNullOrWhiteSpace(arrEquipTypeAll) && !String.IsNullOrWhiteSpace(arrEntityAll)
                                && !String.IsNullOrWhiteSpace(arrPosAll) && !String.IsNullOrWhiteSpace(arrIsArriveDone) && !String.IsNullOrWhiteSpace(arrIsFeedbackDone))
                            {
                                // EQUIP_TYPE holds one type per group. EQUIP_ENTITIES and
                                // EQUIP_POS hold groups split by '|', with entities split by ','
                                // and positions split by '*', each position being "x,y". ISARRIVE
                                // and ISFEEDBACK hold one flag per entity across all groups in
                                // order. Example: types "A,B", entities "1,2|3" and positions
                                // "p1*p2|p3" give the points A/1, A/2 and B/3.
                                string[] arrEType = arrEquipTypeAll.Split(',');
                                string[] arrEntity = arrEntityAll.Split('|');
                                string[] arrPos = arrPosAll.Split('|');
                                string[] arrDone = arrIsArriveDone.Split(',');
                                string[] arrFBDone = arrIsFeedbackDone.Split(',');

                                // doneIndex walks the flag arrays across every group rather than
                                // per group, so the third entity overall (B/3 above) reads flag
                                // index 2.
                                int doneIndex = 0;
                                // The group counts of types, entities and positions must match,
                                // and the two flag arrays must be the same length. The flag count
                                // is not compared with the entity total; when the flags run out,
                                // the conversion at doneIndex throws inside the per-point try and
                                // that point is left out.
                                if (arrEType.Length == arrEntity.Length && arrEntity.Length == arrPos.Length && arrDone.Length == arrFBDone.Length)
                                {
                                    for (int j = 0; j < arrEType.Length; j++)
                                    {
                                        string[] arrEntityTemp = arrEntity[j].Split(',');
                                        string[] arrPosTemp = arrPos[j].Split('*');
                                        // A group whose entity and position counts differ stops
                                        // the loop over groups, and groups already processed keep
                                        // their points.
                                        if (arrEntityTemp.Length == arrPosTemp.Length)
                                        {
                                            for (int k = 0; k < arrEntityTemp.Length; k++)
                                            {
                                                try
                                                {
                                                    PPPoint onePoint = new PPPoint();
                                                    onePoint.EquipType = arrEType[j];
                                                    onePoint.EquipEntity = arrEntityTemp[k];
                                                    onePoint.TaskID = 0;
                                                    onePoint.FBTime = "";
                                                    onePoint.PointState = 0;
                                                    // Packs both flags into two bits, given 0/1 inputs:
                                                    // bit 0 is arrival and bit 1 is feedback. Trace:
                                                    // arrive 1 and fb 0 give 3 & 1 = 1; arrive 0 and fb
                                                    // 1 give 2 & 3 = 2; both 1 give 3 & 3 = 3; both 0
                                                    // give 2 & 1 = 0.
                                                    onePoint.PointState = (Convert.ToInt32(arrDone[doneIndex]) + 2) & ((Convert.ToInt32(arrFBDone[doneIndex])) << 1 | 1);
                                                    // The index advances only after both flags convert.
                                                    // If either conversion throws, the point is skipped
                                                    // and the next point reads the same index.
                                                    doneIndex++;
                                                    onePoint.Points = arrPosTemp[k];
                                                    onePlan.PatrolPlanEquip.Points.Add(onePoint);
                                                    onePlan.PatrolPlanEquip.EquipArea.AreaRange = dtPP.Rows[i]["EquipAREA"].ToString();

                                                    // Key points are shared across all rows and plans
                                                    // and are looked up by type and entity. So the same
                                                    // equipment seen in several tasks gets one entry,
                                                    // whose counters and PointDetails grow with each
                                                    // task.
                                                    PPPointStateDetail onePS = ret.GetMe.PlanKeyPoints.FirstOrDefault(item => item.EType == arrEType[j] && item.EEntity == arrEntityTemp[k]);
                                                    if (onePS == null)
                                                    {
                                                        onePS = new PPPointStateDetail();
                                                        onePS.EType = arrEType[j];
                                                        onePS.EEntity = arrEntityTemp[k];
                                                        // The coordinates come from splitting the position
                                                        // on ','. A position without a comma throws on the Y
                                                        // part and is caught below; the point is then
                                                        // already on the plan but gets no key-point entry.
                                                        onePS.XPos = arrPosTemp[k].Split(',')[0];
                                                        onePS.YPos = arrPosTemp[k].Split(',')[1];
                                                        ret.GetMe.PlanKeyPoints.Add(onePS);
                                                    }
                                                    PPPointStateDetailBase onePSDetail = new PPPointStateDetailBase();
                                                    // ArriveSum counts visits and ArriveNum counts
                                                    // arrivals. For example, three tasks with arrival
                                                    // flags 1, 0, 1 give ArriveNum 2 of ArriveSum 3.
                                                    onePS.ArriveNum += (onePoint.PointState & 1);
                                                    onePS.ArriveSum += 1;
                                                    onePSDetail.ArriveNum += (onePoint.PointState & 1);
                                                    onePSDetail.ArriveSum += 1;
                                                    // Feedback is counted only for plans whose own
                                                    // ISFEEDBACK, aliased NEEDFB, is "1". Otherwise both
                                                    // feedback counters stay unchanged.
                                                    if (dtPP.Rows[i]["NEEDFB"].ToString() == "1")
                                                    {
                                                        onePS.FeedbackNum += ((onePoint.PointState & 2) >> 1);
                                                        onePS.FeedbackSum += 1;
                                                        onePSDetail.FeedbackNum += ((onePoint.PointState & 2) >> 1);
                                                        onePSDetail.FeedbackSum += 1;
                                                    }
                                                    onePSDetail.TaskID = dtPP.Rows[i]["TASK_ID"].ToString();
                                                    onePSDetail.StartTime = dtPP.Rows[i]["TASKSTART"].ToString();
                                                    onePSDetail.EndTime = dtPP.Rows[i]["TASKEND"].ToString();
                                                    onePSDetail.UserID = dtPP.Rows[i]["USERID"].ToString();
                                                    onePSDetail.UserName = dtPP.Rows[i]["名称"].ToString();
                                                    onePS.PointDetails.Add(onePSDetail);
                                                }
                                                catch (Exception ex1)
                                                {
                                                    // A failing point only records its exception
                                                    // message, and the loop moves on to the next entity.
                                                    ret.Say.Message = ex1.Message;
                                                }
                                            }
                                            // CompareXY reorders the plan's points after each
                                            // group, so the sort covers every group added so far.
                                            onePlan.PatrolPlanEquip.Points.Sort(new CompareXY());
                                        }
                                        else
                                        {
                                            ret.Say.Message = "设备数据异常";
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    ret.Say.Message = "设备数据异常";
                                }
                            }
                            else
                            {
                                ret.Say.Message = "设备数据异常";
                            }
                        }
                        else
                        {
                            ret.Say.Message = "未查询到设备";
                        }
                    }
                    else if (onePlan.PatrolPlanType == "管线巡检")
                    {
                        // Pipeline points use the same group layout as equipment points but carry
                        // no flags. So no PointState is set and nothing is added to PlanKeyPoints.
                        string arrEquipTypeAll = dtPP.Rows[i]["PIPE_TYPE"].ToString();
                        string arrEntityAll = dtPP.Rows[i]["PIPE_ENTITIES"].ToString();
                        string arrPosAll = dtPP.Rows[i]["PIPE_POS"].ToString();
                        if (!String.IsNullOrWhiteSpace(arrEquipTypeAll) && !String.IsNullOrWhiteSpace(arrEntityAll)
                            && !String.IsNullOrWhiteSpace(arrPosAll))
                        {
                            string[] arrEType = arrEquipTypeAll.Split(',');
                            string[] arrEntity = arrEntityAll.Split('|');
                            string[] arrPos = arrPosAll.Split('|');
                            if (arrEType.Length == arrEntity.Length && arrEntity.Length == arrPos.Length)
                            {
                                for (int j = 0; j < arrEType.Length; j++)
                                {
                                    string[] arrEntityTemp = arrEntity[j].Split(',');
                                    string[] arrPosTemp = arrPos[j].Split('*');
                                    if (arrEntityTemp.Length == arrPosTemp.Length)
                                    {
                                        for (int k = 0; k < arrEntityTemp.Length; k++)
                                        {
                                            try
                                            {
                                                PPPoint onePoint = new PPPoint();
                                                onePoint.EquipType = arrEType[j];
                                                onePoint.EquipEntity = arrEntityTemp[k];
                                                onePoint.Points = arrPosTemp[k];
                                                onePlan.PatrolPlanEquip.Points.Add(onePoint);
                                                onePlan.PatrolPlanEquip.EquipArea.AreaRange = dtPP.Rows[i]["PIPEAREA"].ToString();
                                            }
                                            catch (Exception ex1)
                                            {
                                                ret.Say.Message = ex1.Message;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ret.Say.Message = "管线数据异常";
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                ret.Say.Message = "管线数据异常";
                            }
                        }
                        else
                        {
                            ret.Say.Message = "管线数据异常";
                        }
                    }
                    else if (onePlan.PatrolPlanType == "路径巡检")
                    {
                        // Path points come from PathRange, which is filled only when the row had a
                        // PATHID. Arrival flags come from PathArrive, one per vertex.
                        string vPathRange = onePlan.PatrolPlanPath.PathRange;
                        // After a fixed 12-character prefix is dropped, trailing ']' and '}' are
                        // trimmed and vertex separators become '|'. Example: a remainder
                        // "1,2],[3,4]]]}" becomes "1,2],[3,4", then "1,2|3,4", giving the vertices
                        // "1,2" and "3,4". A shorter string makes Substring throw, and the outer
                        // catch drops the row.
                        vPathRange = vPathRange.Substring(12);
                        vPathRange = vPathRange.TrimEnd(']', '}');
                        vPathRange = vPathRange.Replace("],[", "|");
                        string[] arrPos = vPathRange.Split('|');
                        string[] arrDone = onePlan.PatrolPlanPath.PathArrive.Split(',');
                        // When the vertex count and flag count differ, the plan is still added,
                        // but no path key points are recorded and no message is set.
                        if (arrPos.Length == arrDone.Length)
                        {
                            for (int k = 0; k < arrPos.Length; k++)
                            {
                                string strXPos = arrPos[k].Split(',')[0];
                                string strYPos = arrPos[k].Split(',')[1];

                                // Path vertices share PlanKeyPoints with equipment entries and are
                                // told apart by an empty EType and EEntity. They are matched on
                                // the exact coordinate strings, so "1,2" and "1.0,2" count as
                                // separate points.
                                PPPointStateDetail onePS = ret.GetMe.PlanKeyPoints.FirstOrDefault(item => item.EType == "" && item.EEntity == "" && item.XPos == strXPos && item.YPos == strYPos);
                                if (onePS == null)
                                {
                                    onePS = new PPPointStateDetail();
                                    onePS.EType = "";
                                    onePS.EEntity = "";
                                    onePS.XPos = strXPos;
                                    onePS.YPos = strYPos;
                                    ret.GetMe.PlanKeyPoints.Add(onePS);
                                }
                                PPPointStateDetailBase onePSDetail = new PPPointStateDetailBase();
                                int arriveNum = 0;
                                // A flag that is not an integer counts as 0 arrivals rather than
                                // failing.
                                int.TryParse(arrDone[k], out arriveNum);
                                onePS.ArriveNum += arriveNum;
                                onePS.ArriveSum += 1;
                                onePSDetail.ArriveNum += arriveNum;
                                onePSDetail.ArriveSum += 1;
                                // Path points take no feedback. Assigning zero on every visit
                                // keeps both feedback totals at 0.
                                onePS.FeedbackNum = 0;
                                onePS.FeedbackSum = 0;
                                onePSDetail.FeedbackNum = 0;
                                onePSDetail.FeedbackSum = 0;
                                onePSDetail.TaskID = dtPP.Rows[i]["TASK_ID"].ToString();
                                onePSDetail.StartTime = dtPP.Rows[i]["TASKSTART"].ToString();
                                onePSDetail.EndTime = dtPP.Rows[i]["TASKEND"].ToString();
                                onePSDetail.UserID = dtPP.Rows[i]["USERID"].ToString();
                                onePSDetail.UserName = dtPP.Rows[i]["名称"].ToString();
                                onePS.PointDetails.Add(onePSDetail);
                            }
                        }
                    }

                    // A plan seen before keeps the PPPatrolPlan from the first row reached, which
                    // is its newest task given the ordering. This row has already added its
                    // key-point counts above, but its plan object is dropped. Only the cycle ID
                    // and color can change: both are overwritten when both are non-blank, so
                    // colors A, empty and B from newest to oldest leave the plan with B.
                    if (idlist.Contains(vPlanID))
                    {
                        int index = idlist.IndexOf(vPlanID);
                        if (!String.IsNullOrWhiteSpace(dtPP.Rows[i]["PLANCYCLEID"].ToString()) && !String.IsNullOrWhiteSpace(dtPP.Rows[i]["CYCLECOLOR"].ToString()))
                        {
                            ret.GetMe.PlanCycleID[index] = dtPP.Rows[i]["PLANCYCLEID"].ToString();
                            ret.GetMe.CycleColor[index] = dtPP.Rows[i]["CYCLECOLOR"].ToString();
                        }
                        continue;
                    }
                    // These four adds keep the lists index-aligned. PlanCycleID and CycleColor may
                    // hold empty strings for plans without a cycle.
                    ret.GetMe.PatrolPlans.Add(onePlan);
                    idlist.Add(vPlanID);
                    ret.GetMe.PlanCycleID.Add(dtPP.Rows[i]["PLANCYCLEID"].ToString());
                    ret.GetMe.CycleColor.Add(dtPP.Rows[i]["CYCLECOLOR"].ToString());
                }
                catch (Exception)
                {
                }
            }
            // The status and message are set here unconditionally, so any message recorded for a
            // row above is replaced by an empty one.
            ret.Say.StatusCode = "0000";
            ret.Say.Message = "";
            return ret;
        }

        /// <summary>
        /// Returns field names in EventField and one list of strings per event in EventValue. Only
        /// events whose source is the patrol-report literal and whose report time lies within stime
        /// and etime, both inclusive, are returned, optionally narrowed by event type and reporter.
        /// </summary>
        public GetEventListResult GetPatrolEventList(string stime, string etime, string reporterID, string eventTypeID)
        {
            GetEventListResult ret = new GetEventListResult();

            try
            {
                // A time that Convert.ToDateTime rejects throws, and the catch returns the
                // exception message without setting StatusCode.
                DateTime dtStart = Convert.ToDateTime(stime);
                DateTime dtEnd = Convert.ToDateTime(etime);
                string strSql = @"select EVENTINFO.EVENT_ID,EVENTINFO.PATROLPOSITION,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话
                    , EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址  
                    from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID 
                    left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID 
                    left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  
                    where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_SOURCE = '巡检上报' 
                    and EVENTINFO.REPORT_TIME >= {0} and EVENTINFO.REPORT_TIME <= {1} ";
                // eventTypeID is spliced into the text and compared with '=', but only after
                // IsSafeIdList accepts it. A rejected value returns without a status code.
                if (!string.IsNullOrWhiteSpace(eventTypeID))
                {
                    if (!IsSafeIdList(eventTypeID))
                    {
                        ret.Say.Message = "事件类型编号不合法";
                        return ret;
                    }
                    strSql += " and EVENTINFO.EVENT_TYPEID = " + eventTypeID;
                }
                List<DbParameter> pars = new List<DbParameter>();
                // The trimmed reporter ID goes into pars and travels with the SQL to
                // ParameterExcuteDataSet instead of being spliced into the text.
                if (!string.IsNullOrWhiteSpace(reporterID))
                {
                    strSql += " and EVENTINFO.REPORTERID = " + Op.GetDbParameter("reporter");
                    pars.Add(Op.GetDbParameter("reporter", reporterID.Trim()));
                }
                strSql += " order by EVENTINFO.REPORT_TIME desc";
                // String.Format runs after every clause is appended and fills {0} and {1} with
                // database-specific date literals. Any appended text therefore must not contain
                // braces.
                strSql = String.Format(strSql, DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(dtStart), DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(dtEnd));

                // These names follow the select list's aliases in order, and each value row is
                // built by column index. So EventField and the SQL columns must stay in the same
                // order.
                ret.GetMe.EventField.Add("EVENT_ID");
                ret.GetMe.EventField.Add("PATROLPOSITION");
                ret.GetMe.EventField.Add("上报人");
                ret.GetMe.EventField.Add("上报时间");
                ret.GetMe.EventField.Add("联系电话");
                ret.GetMe.EventField.Add("事件类型");
                ret.GetMe.EventField.Add("事件内容");
                ret.GetMe.EventField.Add("地址");

                DataSet dsTotal = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(strSql, pars.ToArray());
                // A null data set is treated like no rows: the call still succeeds, returning only
                // the field names.
                DataTable dtTotal = dsTotal == null ? null : dsTotal.Tables[0];
                if (dtTotal != null && dtTotal.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTotal.Rows.Count; i++)
                    {
                        List<string> oneEvent = new List<string>();
                        for (int j = 0; j < dtTotal.Columns.Count; j++)
                        {
                            oneEvent.Add(dtTotal.Rows[i][j].ToString());
                        }
                        // A row is dropped when IsSameExceptFirstField matches it against any row
                        // already kept. With the descending time order, the newest row of such a
                        // group is the one kept.
                        List<string> finded = ret.GetMe.EventValue.FirstOrDefault(k => IsSameExceptFirstField(k, oneEvent));
                        if (finded != null)
                        {
                            continue;
                        }
                        else
                            ret.GetMe.EventValue.Add(oneEvent);
                    }
                }

                // Message is not set on success and keeps whatever value the result object starts
                // with.
                ret.Say.StatusCode = "0000";
                return ret;
            }
            catch (Exception ex)
            {
                ret.Say.Message = ex.Message;
                return ret;
            }
        }

        /// <summary>
        /// Writes the same filtered event query to a spreadsheet through Export2Excel and returns
        /// that method's file name in GetMe. Status and message are exactly what Export2Excel
        /// reports. Unlike GetPatrolEventList, the ID and position columns get display aliases
        /// here.
        /// </summary>
        public ExportResult ExportPatrolEvent2XLS(string stime, string etime, string reporterID, string eventTypeID)
        {
            ExportResult ret = new ExportResult();
            string codeOut = "";
            string descOut = "";
            string strSql = "";
            try
            {
                DateTime dtStart = Convert.ToDateTime(stime);
                DateTime dtEnd = Convert.ToDateTime(etime);
                strSql = @"select EVENTINFO.EVENT_ID 事件编号,EVENTINFO.PATROLPOSITION 坐标
                    ,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话
                    ,EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址  
                    from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID 
                    left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID 
                    left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  
                    where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_SOURCE = '巡检上报' 
                    and EVENTINFO.REPORT_TIME >= {0} and EVENTINFO.REPORT_TIME <= {1} ";
                if (!string.IsNullOrWhiteSpace(eventTypeID))
                {
                    if (!IsSafeIdList(eventTypeID))
                    {
                        ret.Say.Message = "事件类型编号不合法";
                        return ret;
                    }
                    strSql += " and EVENTINFO.EVENT_TYPEID = " + eventTypeID;
                }
                List<DbParameter> pars = new List<DbParameter>();
                if (!string.IsNullOrWhiteSpace(reporterID))
                {
                    strSql += " and EVENTINFO.REPORTERID = " + Op.GetDbParameter("reporter");
                    pars.Add(Op.GetDbParameter("reporter", reporterID.Trim()));
                }
                strSql += " order by EVENTINFO.REPORT_TIME desc";
                strSql = String.Format(strSql, DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(dtStart), DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(dtEnd));

                // If the query fails, reading its table throws and the catch returns the exception
                // text as the message.
                DataTable tableTotal = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(strSql, pars.ToArray()).Tables[0];
                // tableSummary copies only the schema of tableTotal and gets two blank rows before
                // Export2Excel receives it as the summary table.
                DataTable tableSummary = tableTotal.Clone();
                tableSummary.Rows.Add(tableSummary.NewRow());
                tableSummary.Rows.Add(tableSummary.NewRow());
                string filenameOut = CitySupport.ExportOper.Export2Excel(tableTotal, tableSummary, "事件列表", "", false, "", "事件列表", out codeOut, out descOut);

                ret.Say.StatusCode = codeOut;
                ret.Say.Message = descOut;
                ret.GetMe = filenameOut;
                return ret;
            }
            catch (Exception ex)
            {
                ret.Say.Message = ex.Message;
                return ret;
            }
        }

        /// <summary>
        /// Lists each distinct EVENT_SOURCE in EVENTTYPE, ordered by the lowest type ID within each
        /// source. For example, source X with IDs 3 and 7 and source Y with ID 1 come back as Y,
        /// then X.
        /// </summary>
        public EventSource GetEventSource(string DBType)
        {
            EventSource ret = new EventSource();
            
            string strSql = "select EVENT_SOURCE,min(EVENT_TYPEID) as EVENT_TYPEID from EVENTTYPE  group by EVENT_SOURCE order by  EVENT_TYPEID";
            try
            {
                DataTable table = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
                // An empty result and a thrown exception are both reported as 3002 with the same
                // message, so the caller cannot tell them apart.
                if (table == null || table.Rows.Count == 0)
                {
                    ret.Say.StatusCode = "3002";
                    ret.Say.Message = "事件来源为空！";
                    return ret;
                }
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string strEventSource = table.Rows[i]["EVENT_SOURCE"].ToString();

                    ret.ESource.Add(strEventSource);
                }
                ret.Say.StatusCode = "0000";
            }
            catch (Exception)
            {
                ret.Say.StatusCode = "3002";
                ret.Say.Message = "事件来源为空！";
            }       
            return ret;
        }
        #endregion

        /// <summary>
        /// Accepts one or more integers, each optionally negative, separated by commas with
        /// whitespace allowed around each. "12" and " -1 , 4 " pass, while "", "1,", "1.5" and "a"
        /// fail. Null returns false without calling Regex.
        /// </summary>
        private static bool IsSafeIdList(string ids)
        {
            return ids != null && Regex.IsMatch(ids, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$");
        }
    }
}
