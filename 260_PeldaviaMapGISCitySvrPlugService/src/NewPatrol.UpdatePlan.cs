/*
 * Updates a patrol plan by copying its row instead of editing it in place. Any changed area, path,
 * equipment or pipe data is first inserted as new rows. The old plan row is then copied, the copy
 * is pointed at the new rows, and the old row is marked with ISEXIT = 0. Each stage finds the old
 * plan's linked row by a join on PlanID, and the first failed lookup, insert or update returns a
 * status code (1001 insert, 1003 update, 1004 query) together with the old PlanID. When task sets
 * already exist, their plan flows move to the new plan and their task units' arrival flags are
 * reset to one zero per entity or path segment.
 */
using System;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.Data;
using Peldavia.MapGISCitySvr.NewPatrol.NewPatrolBLL;
using Peldavia.MapGISCitySvr.NewPatrol.NewPatrolProtocol;
using Peldavia.MapGISCitySvr;
using Peldavia.MapGISCitySvr.NewPatrol.NewPatrolProtocol.URProtocol;
using System.Net.Mail;
using Robot.Base;
using Peldavia.MapGISCitySvr.Plug.RobotRecord.BLL;
using FileUtilHelper;
using System.Security.Cryptography;
using DatabaseDAL;
using DatabaseDAL.DBUtility;
using Peldavia.MapGISCitySvr.NewPatrol.SortModel;
using Peldavia.MapGISCitySvr.NewPatrol.NewPatrolBLL.BLL;
using CityServer;
using CityWorkFlow;
using Peldavia.MapGISCitySvr.NewPatrol.CityWorkFlow.WorkFlowBLL;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : INewPatrolFactory
    {
        #region 计划管理
        /// <summary>
        /// The string "NoChange" in an area, path or entity field means the copy keeps the old
        /// plan's value. The steps must run in this order, because the new child rows must exist
        /// before the copied plan row can be updated with their IDs. On success GetMe holds the new
        /// plan ID, so callers must use that ID from then on. On failure or when nothing changed,
        /// GetMe holds the request's PlanID.
        /// </summary>
        public UpdatePlanResult UpdatePlan(UpdatePlanParams UPParams)
        {
            UpdatePlanResult result = new UpdatePlanResult();
            string sql = "";
            string PlanID = UPParams.PlanID;                //计划编号  *
            string PatrolArea = UPParams.PatrolArea;        //巡查区域  对应结果XML
            string PatrolPath = UPParams.PatrolPath;        //巡查路径  对应结果XML
            string PatrolPathPoly = UPParams.PatrolPathPoly;//巡查路径面
            string EquipArea = UPParams.EquipArea;          //设备区域  对应结果XML
            string EquipEntities = UPParams.EquipEntities;  //设备实体
            string EquipType = UPParams.EquipType;          //设备类型
            string EquipPos = UPParams.EquipPos;            //设备点位
            string PipeArea = UPParams.PipeArea;            //管线区域
            string PipeEntities = UPParams.PipeEntities;    //管线实体
            string PipeType = UPParams.PipeType;            //管线类型
            string PipePos = UPParams.PipePos;              //管线点位
            bool IsOnlyPlan = UPParams.IsOnlyPlan;          //仅有计划，是否存在已经生成的任务集
            string PlanType = UPParams.PlanType;            //计划类型

            DataTable tbTemp;
            string errmsg = "";
            // Only these seven fields decide whether anything changed. A request that differs only
            // in EquipType, EquipPos, PipeType, PipePos or IsOnlyPlan returns 0000 here and writes
            // nothing.
            if (PatrolArea == "NoChange" && PatrolPath == "NoChange" && PatrolPathPoly == "NoChange" && EquipArea == "NoChange" && EquipEntities == "NoChange" && PipeArea == "NoChange" && PipeEntities == "NoChange")
            {
                result.Say.StatusCode = "0000";
                result.Say.Message = "计划无改动";
                result.GetMe = PlanID;
                return result;
            }

            long planIdValue;
            // Every later query splices PlanID into its SQL text as a number. A value such as
            // "12a" is turned away with 1003 before any query runs. The parsed value itself is not
            // used again.
            if (!long.TryParse(PlanID, out planIdValue))
            {
                result.Say.StatusCode = "1003";//修改失败
                result.Say.Message = "修改计划失败";
                result.GetMe = PlanID;
                return result;
            }

            // "-1" is a sentinel meaning "keep the column as copied from the old plan". The final
            // update checks each of these IDs against it.
            string planAreaID = "-1";//区域编号
            string planPathID = "-1";//路径编号
            string planEquipAreaID = "-1";//设备区域编号
            string planEquipEntitiesID = "-1";//设备实体编号
            string planPipeAreaID = "-1";//管线区域编号
            string planPipeEntitiesID = "-1";//管线实体编号
            string PlanID_new = "-1";//新计划编号
            string strNewPlanAreaName = "";//新计划名称
            string strColName = "";
            try
            {
                #region 处理巡查区域
                if (PatrolArea == "NoChange")
                {
                    planAreaID = "-1";
                }
                else
                {
                    string strAreaName = "";
                    // The old area name is read through the plan's AREAID. If the plan has no
                    // matching area row, the update fails with 1004 even though new area data was
                    // supplied.
                    strColName = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2 where t1.ID=t2.AREAID and t2.ID=" + PlanID;
                    tbTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strColName, out errmsg);
                    if (tbTemp != null && tbTemp.Rows.Count > 0 && errmsg == "")
                    {
                        strAreaName = tbTemp.Rows[0]["AREANAME"].ToString();
                    }
                    else
                    {
                        result.Say.StatusCode = "1004";//查询失败
                        result.Say.Message = "获取计划区域失败";
                        result.GetMe = PlanID;
                        return result;
                    }
                    // The new area reuses the old area's name. If the insert fails, the update
                    // stops with an error and the plan keeps its old area.
                    AddPatrolAreaResult aprt = AddPatrolArea(sql, strAreaName, PatrolArea, "2", "", "");
                    if (aprt.Success == true)
                    {
                        planAreaID = aprt.PatrolAreaInfo.AreaID;
                    }
                    else
                    {
                        result.Say.StatusCode = "1001";//插入失败
                        result.Say.Message = "插入计划区域失败";
                        result.GetMe = PlanID;
                        return result;
                    }
                }

                #endregion

                #region 处理巡查路径
                // The path is replaced only when both the line and the polygon changed. If either
                // one is "NoChange", the other's new value is ignored and the copy keeps its old
                // PATHID.
                if (PatrolPath == "NoChange" || PatrolPathPoly == "NoChange")
                {
                    planPathID = "-1";
                }
                else
                {
                    string strPathName = "";
                    strColName = "select t1.PATHNAME from PATROL_PLANPATH t1,PATROL_PLANTBL t2 where t1.ID=t2.PATHID and t2.ID=" + PlanID;
                    tbTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strColName, out errmsg);
                    if (tbTemp != null && tbTemp.Rows.Count > 0 && errmsg == "")
                    {
                        strPathName = tbTemp.Rows[0]["PATHNAME"].ToString();
                        // The name read on the line above is overwritten by a fresh GUID. The
                        // query therefore only confirms that the old plan has a path row, and the
                        // new path row is given a unique GUID name.
                        strPathName = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        result.Say.StatusCode = "1004";//查询失败
                        result.Say.Message = "获取计划路径失败";
                        result.GetMe = PlanID;
                        return result;
                    }
                    // sql is still the empty string at this point, as it is for every helper call
                    // made before the plan copy.
                    InsertRnt irt = InsertPlanPath(sql, strPathName, PatrolPath, PatrolPathPoly);
                    if (irt.IsSuccess == true)
                    {
                        planPathID = irt.ID;
                    }
                    else
                    {
                        result.Say.StatusCode = "1001";//插入失败
                        result.Say.Message = "插入计划路径失败";
                        result.GetMe = PlanID;
                        return result;
                    }
                }
                #endregion

                // PlanType chooses which entity column is rebuilt; equipment and pipe handling
                // exclude each other. Any other type, including 路径巡检, leaves both entity columns
                // as they were copied.
                if (PlanType == "设备巡检")
                {
                    #region 处理设备
                    #region 获取计划设备区域编号
                    strColName = "select t1.EQUIPAREA from PATROL_EQUIPS t1,PATROL_PLANTBL t2 where t1.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + PlanID;
                    // Unlike the other lookups, this call has no error output and no failure
                    // branch. If no row is found, planEquipAreaID stays "-1", and that value is
                    // passed to InsertPlanEquips when the entities change but the area does not.
                    tbTemp = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strColName);
                    if (tbTemp != null && tbTemp.Rows.Count > 0)
                    {
                        planEquipAreaID = tbTemp.Rows[0]["EQUIPAREA"].ToString();
                    }
                    #endregion
                    #region 处理设备巡查区域
                    // When the area is unchanged, planEquipAreaID keeps the old area ID read
                    // above, so a new entity row still points at the old area.
                    if (EquipArea == "NoChange")
                    {
                    }
                    else
                    {
                        //获取计划区域名
                        string strAreaName2 = "";
                        // The area name is reached through the plan's equipment row, not through
                        // the plan's own AREAID.
                        strColName = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2,PATROL_EQUIPS t3 where t1.ID=t3.EQUIPAREA and t3.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + PlanID;
                        tbTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strColName, out errmsg);
                        if (tbTemp != null && tbTemp.Rows.Count > 0 && errmsg == "")
                        {
                            strAreaName2 = tbTemp.Rows[0]["AREANAME"].ToString();
                        }
                        else
                        {
                            result.Say.StatusCode = "1004";//查询失败
                            result.Say.Message = "获取设备区域失败";
                            result.GetMe = PlanID;
                            return result;
                        }
                        AddPatrolAreaResult aprt2 = AddPatrolArea(sql, strAreaName2, EquipArea, "2", "", "");
                        if (aprt2.Success == true)
                        {
                            planEquipAreaID = aprt2.PatrolAreaInfo.AreaID;
                        }
                        else
                        {
                            result.Say.StatusCode = "1001";//插入失败
                            result.Say.Message = "插入计划区域失败";
                            result.GetMe = PlanID;
                            return result;
                        }
                    }
                    #endregion
                    #region 处理设备巡查实体
                    // The area ID is stored in the PATROL_EQUIPS row, not in the plan row. A new
                    // equipment row is therefore written when either the entities or the area
                    // changed, and changing only the area also gives the copy a new
                    // EQUIP_ENTITYIDS.
                    if (EquipEntities == "NoChange" && EquipArea == "NoChange")
                    {
                        planEquipEntitiesID = "-1";
                    }
                    else
                    {
                        InsertRnt irt2 = InsertPlanEquips(sql, EquipType, EquipEntities, planEquipAreaID, EquipPos);
                        if (irt2.IsSuccess == true)
                        {
                            planEquipEntitiesID = irt2.ID;
                        }
                        else
                        {
                            result.Say.StatusCode = "1001";//插入失败
                            result.Say.Message = "插入设备失败";
                            result.GetMe = PlanID;
                            return result;
                        }
                    }
                    #endregion
                    #endregion
                }
                else if (PlanType == "管线巡检")
                {
                    #region 处理管线
                    #region 获取计划管线区域编号
                    // Pipe data live in the same PATROL_EQUIPS table as equipment, linked through
                    // PIPE_ENTITYIDS, and their area column is still EQUIPAREA. Unlike the
                    // equipment branch, a missing row here fails with 1004.
                    strColName = "select t1.EQUIPAREA from PATROL_EQUIPS t1,PATROL_PLANTBL t2 where t1.ID=t2.PIPE_ENTITYIDS and t2.ID=" + PlanID;
                    tbTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strColName, out errmsg);
                    if (tbTemp != null && tbTemp.Rows.Count > 0 && errmsg == "")
                    {
                        planPipeAreaID = tbTemp.Rows[0]["EQUIPAREA"].ToString();
                    }
                    else
                    {
                        result.Say.StatusCode = "1004";//查询失败
                        result.Say.Message = "获取管线区域失败";
                        result.GetMe = PlanID;
                        return result;
                    }
                    #endregion
                    #region 处理管线巡查区域
                    // When the pipe area is unchanged, planPipeAreaID keeps the old ID read above
                    // and is reused by the entity insert below.
                    if (PipeArea == "NoChange")
                    {
                    }
                    else
                    {
                        //获取计划区域名
                        string strAreaName2 = "";
                        strColName = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2,PATROL_EQUIPS t3 where t1.ID=t3.EQUIPAREA and t3.ID=t2.PIPE_ENTITYIDS and t2.ID=" + PlanID;
                        tbTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strColName, out errmsg);
                        if (tbTemp != null && tbTemp.Rows.Count > 0 && errmsg == "")
                        {
                            strAreaName2 = tbTemp.Rows[0]["AREANAME"].ToString();
                        }
                        else
                        {
                            result.Say.StatusCode = "1004";//查询失败
                            result.Say.Message = "获取管线区域失败";
                            result.GetMe = PlanID;
                            return result;
                        }
                        AddPatrolAreaResult aprt2 = AddPatrolArea(sql, strAreaName2, PipeArea, "2", "", "");
                        if (aprt2.Success == true)
                        {
                            planPipeAreaID = aprt2.PatrolAreaInfo.AreaID;
                        }
                        else
                        {
                            result.Say.StatusCode = "1001";//插入失败
                            result.Say.Message = "插入计划区域失败";
                            result.GetMe = PlanID;
                            return result;
                        }
                    }
                    #endregion
                    #region 处理管线巡查实体
                    // As with equipment, either a changed pipe area or changed pipe entities
                    // yields a new entity row, because the area ID is kept in that row.
                    if (PipeEntities == "NoChange" && PipeArea == "NoChange")
                    {
                        planPipeEntitiesID = "-1";
                    }
                    else
                    {
                        InsertRnt irt2 = InsertPlanEquips(sql, PipeType, PipeEntities, planPipeAreaID, PipePos);
                        if (irt2.IsSuccess == true)
                        {
                            planPipeEntitiesID = irt2.ID;
                        }
                        else
                        {
                            result.Say.StatusCode = "1001";//插入失败
                            result.Say.Message = "插入管线失败";
                            result.GetMe = PlanID;
                            return result;
                        }
                    }
                    #endregion
                    #endregion
                }
                else
                {
                    // These sentinels make the final update leave both entity columns exactly as
                    // copied from the old plan.
                    planEquipEntitiesID = "-1";
                    planPipeEntitiesID = "-1";
                }


                #region 添加新计划
                // INSERT ... SELECT copies the listed columns of the old row, including its old
                // AREAID, PATHID, entity IDs, PLAN_CREATETIME, ISTEMP and ISEXIT. The new row's ID
                // is assigned by the database. A PlanID that matches no row gives count 0 and
                // fails with 1001.
                sql = @"insert into PATROL_PLANTBL(PLANNAME,PLANTYPEID,AREAID,PATHID,EQUIP_ENTITYIDS,PIPE_ENTITYIDS,ISFEEDBACK
                    ,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID) 
                    select PLANNAME,PLANTYPEID,AREAID,PATHID,EQUIP_ENTITYIDS,PIPE_ENTITYIDS,ISFEEDBACK
                    ,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID from PATROL_PLANTBL where ID = " + PlanID;
                int count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errmsg);
                if (count <= 0 || errmsg != "")
                {
                    result.Say.StatusCode = "1001";//插入失败
                    result.Say.Message = "插入计划失败";
                    result.GetMe = PlanID;
                    return result;
                }
                #endregion

                #region 爬取新计划编号
                // The copy's ID is taken as the largest ID in PATROL_PLANTBL. For example, with
                // existing IDs 5 and 9 and a copy given 10, the first row is 10. This depends on
                // the insert above having produced the highest ID in the table.
                sql = @"select ID from PATROL_PLANTBL order by ID desc";
                tbTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errmsg);
                if (tbTemp != null && tbTemp.Rows.Count > 0 && errmsg == "")
                {
                    PlanID_new = tbTemp.Rows[0]["ID"].ToString();
                }
                else
                {
                    result.Say.StatusCode = "1004";//查询失败
                    result.Say.Message = "获取新计划失败";
                    result.GetMe = PlanID;
                    return result;
                }
                #endregion
                // The SET clause always starts with ISTEMP = 0, so it is never empty. Each ID that
                // is not "-1" appends "COL=id,", and TrimEnd drops the last comma. Example: if
                // only the path changed, with new ID 42, the statement reads "update
                // PATROL_PLANTBL set ISTEMP = 0, PATHID=42 where ID=<new>".
                sql = @"update PATROL_PLANTBL set ISTEMP = 0,";
                if (planAreaID != "-1")
                {
                    sql += " AREAID=" + planAreaID + ",";
                }
                if (planPathID != "-1")
                {
                    sql += " PATHID=" + planPathID + ",";
                }
                if (planEquipEntitiesID != "-1")
                {
                    sql += " EQUIP_ENTITYIDS=" + planEquipEntitiesID + ",";
                }
                if (planPipeEntitiesID != "-1")
                {
                    sql += " PIPE_ENTITYIDS=" + planPipeEntitiesID + ",";
                }
                sql = sql.TrimEnd(',');
                sql += " where ID=" + PlanID_new;
                count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errmsg);
                if (count <= 0 || errmsg != "")
                {
                    result.Say.StatusCode = "1003";//修改失败
                    result.Say.Message = "修改计划失败";
                    result.GetMe = PlanID;
                    return result;
                }

                #region 删除老计划
                // The old plan row is kept and only flagged with ISEXIT = 0. If this step fails,
                // the new plan row already exists, yet the result returns the old PlanID. This
                // method does not remove rows written by earlier steps when a later step fails.
                sql = @"update PATROL_PLANTBL set ISEXIT = 0 where ID=" + PlanID;
                count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errmsg);
                if (count <= 0 || errmsg != "")
                {
                    result.Say.StatusCode = "1003";//修改失败
                    result.Say.Message = "删除计划失败";
                    result.GetMe = PlanID;
                    return result;
                }
                #endregion
                // Per the field's note, IsOnlyPlan true means no task sets have been generated
                // yet, so there are no plan flows to move.
                if (IsOnlyPlan == false)
                {
                    sql = @"update PATROL_PLANFLOW set PLAN_ID = " + PlanID_new + @" where PLAN_ID = " + PlanID;
                    count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errmsg);
                    // This check uses count < 0 rather than <= 0, so moving zero plan flows still
                    // counts as success.
                    if (count < 0 || errmsg != "")
                    {
                        result.Say.StatusCode = "1003";//修改失败
                        result.Say.Message = "修改任务集失败";
                        result.GetMe = PlanID;
                        return result;
                    }

                    if (PlanType == "设备巡检" )
                    {
                        if (EquipEntities != "NoChange")
                        {
                            // Entities may be separated by '|' or ','; both count as separators.
                            // For example, "a,b|c" becomes "a,b,c", which gives 3. The loop adds
                            // entity_count - 1 copies of "0," and then a final "0", giving
                            // "0,0,0". An empty string still yields a single "0".
                            int entity_count = EquipEntities.Replace('|', ',').Split(',').Length;
                            string arrive = "";
                            for (int i = 1; i < entity_count; i++)
                            {
                                arrive += "0,";
                            }
                            arrive += "0";
                            // ISARRIVE and ISFEEDBACK of every task unit under the new plan's
                            // flows are both reset to the same zero list. This runs only when
                            // EquipEntities changed, not when only the equipment area changed.
                            sql = @"update PATROL_TASKUNIT set ISARRIVE = '" + arrive + @"',ISFEEDBACK = '" + arrive + @"' where PLANFLOWID in (select ID from PATROL_PLANFLOW where PLAN_ID = " + PlanID_new + ")";
                            count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errmsg);
                            if (count < 0 || errmsg != "")
                            {
                                result.Say.StatusCode = "1003";//修改失败
                                result.Say.Message = "修改任务失败";
                                result.GetMe = PlanID;
                                return result;
                            }
                        }
                    }
                    else if (PlanType == "路径巡检")
                    {
                        if (PatrolPath != "NoChange")
                        {
                            // Path points are counted by turning each "],[" boundary into '|'. For
                            // example, "[1,2],[3,4],[5,6]" becomes "[1,2|3,4|5,6]", which splits
                            // into 3 parts and gives "0,0,0".
                            int entity_count = PatrolPath.Replace("],[", "|").Split('|').Length;
                            string arrive = "";
                            for (int i = 1; i < entity_count; i++)
                            {
                                arrive += "0,";
                            }
                            arrive += "0";
                            // Only ISARRIVE is reset for path plans; ISFEEDBACK is left as it was.
                            // Pipe plans have no reset branch at all.
                            sql = @"update PATROL_TASKUNIT set ISARRIVE = '" + arrive + @"' where PLANFLOWID in (select ID from PATROL_PLANFLOW where PLAN_ID = " + PlanID_new + ")";
                            count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errmsg);
                            if (count < 0 || errmsg != "")
                            {
                                result.Say.StatusCode = "1003";//修改失败
                                result.Say.Message = "修改任务失败";
                                result.GetMe = PlanID;
                                return result;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown in the steps above ends here as 1003 with the old PlanID.
                // The exception itself is neither logged nor returned.
                result.Say.StatusCode = "1003";//修改失败
                result.Say.Message = "修改计划失败";
                result.GetMe = PlanID;
                return result;
            }
            // On success the message is empty, and GetMe carries the new plan ID rather than the
            // PlanID from the request.
            result.Say.StatusCode = "0000";//修改成功
            result.Say.Message = "";
            result.GetMe = PlanID_new;
            return result;

        }

        #endregion
    }
}
