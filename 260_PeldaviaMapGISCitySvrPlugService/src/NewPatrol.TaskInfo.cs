/*
 * Reads and rewrites patrol tasks in the patrol database through DatabaseHelper.PatrolDBInstance,
 * building SQL text from the caller's IDs. GetTaskInfoByTid gathers a task's assigned user, its
 * base row, its feedback grouped by feedback time (image feedback is unpacked to files through
 * ZipOper), and the plan rows reached through the task's plan flow; the DataServerType app setting
 * picks the plan query. UpdateTask does not edit the plan in place. It copies the plan and
 * plan-flow rows into new temporary rows, writes any new area, path or equipment IDs into the
 * copy, and repoints one task or the flow's not-yet-started tasks at the copied flow. Both methods
 * report through a Rnt result and turn exceptions into its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseDAL;
using System.Data;
using Peldavia.MapGISCitySvr.NewPatrol;

using System.Configuration;
using CIVClient;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using CityWorkFlow;



namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 2012.09.17添加巡检计划
    /// 2012.09.18更新任务
    /// </summary>
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// Static, so it is shared by every instance. UpdateTask holds it while it inserts a copied
        /// row and then reads the highest ID back. Within this process, no other call's insert can
        /// fall between those two steps.
        /// </summary>
        private static readonly object planCopyLock = new object();

        /// <summary>
        /// 根据TaskID获取任务信息
        /// </summary>
        /// <param name="ConnMsg">数据库连接字符串</param>
        /// <param name="TaskID">任务ID</param>
        /// <returns>返回任务信息，包括巡检计划和反馈信息</returns>
        public TaskInfo GetTaskInfoByTid(string ConnMsg, string TaskID)
        {
      

            // Read on each call. Only "SQLSERVER" and "ORACLE" are recognised, and only when
            // choosing the plan query further down.
            string DataServerType = ConfigurationManager.AppSettings["DataServerType"]; //数据库类型

            // The result's rnt, Taskbase and Plan members are filled in below without being
            // created in this method.
            TaskInfo res = new TaskInfo();
            string sql = "";
            try
            {
                long taskIdValue;
                // TaskID is spliced straight into each query's text, so it must parse as a long
                // first. For example, "12a" returns 任务ID无效 before any query runs.
                if (!long.TryParse(TaskID, out taskIdValue))
                {
                    res.rnt.IsSuccess = false;
                    res.rnt.Msg = "任务ID无效";
                    return res;
                }

                // Joins the task unit with FLOW_USERS on UserID and keeps only the first matching
                // row. With no match, User and UserID keep the values TaskInfo already had.
                sql = "  select 名称,用户ID from PATROL_TASKUNIT,FLOW_USERS where 用户ID =UserID and Task_ID =" + TaskID ;
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    res.User = dt.Rows[0]["名称"].ToString();
                    res.UserID= dt.Rows[0]["用户ID"].ToString();
                }

                //根据TaskID获取TaskBase
                sql = "SELECT distinct t1.Task_ID,t1.PlanFlowID,t1.UserID,t1.TaskStart,t1.TaskEnd,t1.IsArrive,t1.IsFeedBack FROM PATROL_TASKUNIT t1 where Task_ID= " + TaskID  ;
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                // Only the first row is read. The Taskbase.TaskInfo list is created only when this
                // task row exists; the feedback loops below add to that list.
                if (dt != null && dt.Rows.Count > 0)
                {
                    res.Taskbase.Task_ID = dt.Rows[0]["Task_ID"].ToString();
                    res.Taskbase.PlanFlowID = dt.Rows[0]["PlanFlowID"].ToString();
                    res.Taskbase.TaskStart = dt.Rows[0]["TaskStart"].ToString();
                    res.Taskbase.TaskEnd = dt.Rows[0]["TaskEnd"].ToString();
                    res.Taskbase.IsArrive = dt.Rows[0]["IsArrive"].ToString();
                    res.Taskbase.IsFeedBack = dt.Rows[0]["IsFeedBack"].ToString();
                    res.Taskbase.TaskInfo = new List<OneTask>();
                }
                // Distinct (TaskID, FB_TIME) pairs give one OneTask per distinct feedback time.
                // FbTimeNumber counts these entries so the next loop indexes only them. For
                // example, feedback rows at times A, A, B give two entries, A and B.
                sql = "SELECT distinct TaskID,FB_TIME FROM PATROL_FBRESULTS where TaskID =" + TaskID;
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                int FbTimeNumber = 0;
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        OneTask ot = new OneTask();
                        ot.FbTime = dt.Rows[i]["FB_TIME"].ToString();
                        ot.TaskDesc = new List<TaskDescBase>();
                        res.Taskbase.TaskInfo.Add(ot);//添加一条反馈信息（时间）
                        FbTimeNumber++;
                    
                    }
                    
                }

                // Loads every feedback row for the task, which the loop below then distributes
                // into the time groups created above.
                sql = "SELECT TaskID,FB_TIME,FB_DESC,FB_VALUE,FB_IMAGE FROM PATROL_FBRESULTS where TaskID =" + TaskID;
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Despite the note, this groups rather than sorts. Each group keeps the order
                    // of the distinct query, and every row whose FB_TIME text equals the group's
                    // time is appended to that group. For example, rows (A,x), (B,y), (A,z) give
                    // A:[x,z] and B:[y]. The cost is groups × rows comparisons.
                    for (int i = 0; i < FbTimeNumber; i++)//根据时间对结果进行排序
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            if (dt.Rows[j]["FB_TIME"].ToString() == res.Taskbase.TaskInfo[i].FbTime)
                            {
                                TaskDescBase td=new TaskDescBase ();
                                td.desc = dt.Rows[j]["FB_DESC"].ToString();
                                // The literal text "FB_IMAGE" in FB_VALUE marks an image row,
                                // whose bytes sit in the FB_IMAGE column. If that column is
                                // DBNull, the byte[] cast throws, the catch below takes over, and
                                // the whole call fails.
                                if (dt.Rows[j]["FB_VALUE"].ToString() == "FB_IMAGE")//FB_IMAGE 图片类型的
                                {
                                    byte[] Image = (byte[])dt.Rows[j]["FB_IMAGE"];
                                    // A null download path becomes "" for the zip location.
                                    // readFilePath has "DownPic" appended directly, with no
                                    // separator added between the two parts.
                                    string ZipFilePhysicalPath = EnvironmentTool.OutFilesDownloadPath??"";
                                    string readFilePath = EnvironmentTool.OutFilesDownloadPath + "DownPic"; //存储图片路径
                                    // The image bytes are written out as a zip under the download
                                    // path and extracted under DownPic. td.value receives whatever
                                    // ZipToFile returns, not the bytes themselves.
                                    ZipOper oper = new ZipOper();
                                    //将byte[]转换成zip.gzip文件
                                    string zipPath = oper.GetByteToZip(Image, ZipFilePhysicalPath);
                                    //读取zip文件将其压缩文件写入指定路径
                                    td.value = oper.ZipToFile(zipPath, readFilePath, Image.Length);
                                }
                                else
                                {

                                    td.value = dt.Rows[j]["FB_VALUE"].ToString();
                                }
                                res.Taskbase.TaskInfo[i].TaskDesc.Add(td);
                                
                            }
                        }
                    }
                
                }



                //根据OTaskID获取对应的计划信息
                sql = " with temp as (  select distinct t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID  cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS,t7.ID as PlanFlowID   from PATROL_PLANTBL t1,PATROL_PLANTYPE t2, PATROL_PLANFLOW t7, PATROL_PLANCYCLE t6 where t7.ID =(select distinct PlanFlowID from PATROL_TASKUNIT where Task_ID = " + TaskID + ") and t7.Plan_ID= t1.id and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id ) select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS,t8.EQUIP_TYPE as PIPE_TYPE,t8.EQUIP_ENTITIES as PIPE_ENTITIES,t8.AREARANGE as PIPEAREA,t8.EQUIP_POS as PIPE_POS from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id left outer join (\r\n                        select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* \r\n                        from Patrol_equips,PATROL_PLANAREA \r\n                        where EquipAREA =PATROL_PLANAREA.ID\r\n                        ) t8 on  t1.PIPE_ENTITYIDS =t8.id";
                // The query assigned just above is the SQL Server form, using isnull and left
                // outer join, and it is kept for "SQLSERVER". Its temp CTE resolves the task's
                // PlanFlowID to its flow, plan, plan type and cycle. It then left-joins the path,
                // the area, and two passes over Patrol_equips joined to their area. The first pass
                // is keyed by EQUIP_ENTITYIDS, and the second, keyed by PIPE_ENTITYIDS, is aliased
                // PIPE_*. Left joins keep the plan row when a part is missing, leaving its columns
                // null.
                if (DataServerType == "SQLSERVER")
                {
                    
                }
                else if (DataServerType == "ORACLE")
                {
                    // Same query in Oracle form: nvl replaces isnull and left join replaces left
                    // outer join.
                    sql = " with temp as (  select distinct t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID  cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS,t7.ID as PlanFlowID   from PATROL_PLANTBL t1,PATROL_PLANTYPE t2, PATROL_PLANFLOW t7, PATROL_PLANCYCLE t6 where t7.ID =(select distinct PlanFlowID from PATROL_TASKUNIT where Task_ID = " + TaskID + ") and t7.Plan_ID= t1.id and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id ) select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS,t8.EQUIP_TYPE as PIPE_TYPE,t8.EQUIP_ENTITIES as PIPE_ENTITIES,t8.AREARANGE as PIPEAREA,t8.EQUIP_POS as PIPE_POS from temp t1  left join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  left join PATROL_PLANAREA t3 on  t1.AREAID =t3.id left  join (select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id left join (\r\n                        select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* \r\n                        from Patrol_equips,PATROL_PLANAREA \r\n                        where EquipAREA =PATROL_PLANAREA.ID\r\n                        ) t8 on  t1.PIPE_ENTITYIDS =t8.id";
                }
                else
                {
                    // Any other setting records this message but does not stop the method. The SQL
                    // Server query still runs, and IsSuccess is set to true further down while
                    // this message stays in place.
                    res.rnt.IsSuccess = false;
                    res.rnt.Msg = "数据库连接字符串有误";
                }
              
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // One PatrolPlanbase per joined row. Its nested parts (PLANTYPE, AREA,
                    // PLANCYCLE, PATH, EQUIP_ENTITY, PIPE_ENTITY) are assigned into as existing
                    // objects.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PatrolPlanbase ppb = new PatrolPlanbase();
                        // A null column gives DBNull, whose ToString is empty, and Convert.ToInt32
                        // would throw on DBNull. So each integer ID is converted only when its
                        // text is non-blank; otherwise the ID keeps its default.
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PlanFlowID"].ToString())) {
                            ppb.PlanFlowID = Convert.ToInt32(dt.Rows[i]["PlanFlowID"]);
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["id1"].ToString()))
                        {
                            ppb.ID = Convert.ToInt32(dt.Rows[i]["id1"]);
                        }
                        ppb.PLANNAME = dt.Rows[i]["PLANNAME"].ToString();
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["id2"].ToString()))
                        {
                            ppb.PLANTYPE.ID = Convert.ToInt32(dt.Rows[i]["id2"]);
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PID"].ToString()))
                        {
                            ppb.PLANTYPE.PID = Convert.ToInt32(dt.Rows[i]["PID"]);
                        }
                         ppb.PLANTYPE.PLANTYPE = dt.Rows[i]["PLANTYPE"].ToString();
                         if (!string.IsNullOrWhiteSpace(dt.Rows[i]["AREAID"].ToString()))
                         {
                             ppb.AREA.ID = Convert.ToInt32(dt.Rows[i]["AREAID"]);
                         }
                         ppb.AREA.AreaName = dt.Rows[i]["AreaName"].ToString();
                         ppb.AREA.AreaRange = dt.Rows[i]["AreaRange"].ToString();
                         ppb.ISFEEDBACK = dt.Rows[i]["ISFEEDBACK"].ToString();
                         ppb.PLAN_MAKER = dt.Rows[i]["PLAN_MAKER"].ToString();
                         ppb.PLAN_CREATETIME = dt.Rows[i]["PLAN_CREATETIME"].ToString();
                         // Plan cycle fields, including the cycle ID, are kept as strings and need
                         // no null guard, since DBNull turns into "".
                         ppb.PLANCYCLE.ID = dt.Rows[i]["cid"].ToString();
                         ppb.PLANCYCLE.PLANCYCLE = dt.Rows[i]["PLANCYCLE"].ToString();
                         ppb.PLANCYCLE.TIMELEN = dt.Rows[i]["TIMELEN"].ToString();
                         ppb.PLANCYCLE.TIMEUNIT = dt.Rows[i]["TIMEUNIT"].ToString();
                         ppb.ISOPEN = dt.Rows[i]["ISOPEN"].ToString();
                         if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PATHID"].ToString())) {
                             ppb.PATH.ID = Convert.ToInt32(dt.Rows[i]["PATHID"]);
                         }
                         ppb.PATH.PathName = dt.Rows[i]["PATHNAME"].ToString();
                         ppb.PATH.PathRange = dt.Rows[i]["PATHRANGE"].ToString();
                         // The equipment and pipe IDs come from the plan's own EQUIP_ENTITYIDS and
                         // PIPE_ENTITYIDS columns, not from the joined rows. EquipAREA and
                         // PIPEAREA hold the joined area's AREARANGE text, not an area ID.
                         ppb.EQUIP_ENTITY.ID = dt.Rows[i]["EQUIP_ENTITYIDS"].ToString();
                         ppb.EQUIP_ENTITY.EQUIP_TYPE = dt.Rows[i]["EQUIP_TYPE"].ToString();
                         ppb.EQUIP_ENTITY.EQUIP_ENTITIES = dt.Rows[i]["EQUIP_ENTITIES"].ToString();
                         ppb.EQUIP_ENTITY.EquipAREA = dt.Rows[i]["EquipAREA"].ToString();
                         ppb.EQUIP_ENTITY.EQUIP_POS = dt.Rows[i]["EQUIP_POS"].ToString();
                         ppb.PIPE_ENTITY.ID = dt.Rows[i]["PIPE_ENTITYIDS"].ToString();
                         ppb.PIPE_ENTITY.EQUIP_TYPE = dt.Rows[i]["PIPE_TYPE"].ToString();
                         ppb.PIPE_ENTITY.EQUIP_ENTITIES = dt.Rows[i]["PIPE_ENTITIES"].ToString();
                         ppb.PIPE_ENTITY.EquipAREA = dt.Rows[i]["PIPEAREA"].ToString();
                         ppb.PIPE_ENTITY.EQUIP_POS = dt.Rows[i]["PIPE_POS"].ToString();
                         res.Plan.Add(ppb);
                    }
                
                }
                // Reached whenever no exception occurs, so a task with no rows in any query still
                // returns success.
                res.rnt.IsSuccess = true;
            }
            catch(Exception ex)
            {
                // Any database, cast or file error ends up here, and the partly filled res is
                // returned with the exception text.
                res.rnt.IsSuccess = false;
                res.rnt.Msg = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 更新计划和任务
        /// </summary>
        /// <param name="ConnMsg">数据库连接字符串</param>
        /// <param name="PlanID">计划ID</param>
        /// <param name="TaskID">任务ID</param>
        /// <param name="PlanFlowID">流程ID</param>
        /// <param name="PatrolArea">巡检范围</param>
        /// <param name="PatrolPath">巡检路线</param>
        /// <param name="PatrolPathPoly">巡检路线</param>
        /// <param name="EquipArea">设备区域</param>
        /// <param name="EquipType">设备类型</param>
        /// <param name="EquipEntities">设备集合</param>
        /// <param name="EquipPos">设备位置</param>
        /// <param name="IsOnlyOneTask">是否仅更新此任务</param>
        /// <returns></returns>
        public Rnt UpdateTask(string ConnMsg, string PlanID, string TaskID, string PlanFlowID, string PatrolArea, string PatrolPath, string PatrolPathPoly, string EquipArea, string EquipEntities, string EquipType, string EquipPos, bool IsOnlyOneTask,bool IsEquip)
        {
            Rnt rnt = new Rnt();
            // Returns success without touching the database when all five geometry arguments are
            // the literal "NoChange". A change to only EquipType or EquipPos does not get past
            // this check, and the IDs are not validated on this path.
            if (PatrolArea == "NoChange" && PatrolPath == "NoChange" && PatrolPathPoly == "NoChange" && EquipArea=="NoChange"&&EquipEntities=="NoChange")
            {//巡检区域 巡检路线 设备区域  设备集合  不做修改 直接返回Success
                rnt.IsSuccess = true;
                return rnt;
            }
            long idValue;
            // PlanID and PlanFlowID are always spliced into SQL, so they must parse as long
            // values. TaskID is checked only when IsOnlyOneTask is set, since only then does it
            // reach a query. idValue is just the parse target.
            if (!long.TryParse(PlanID, out idValue) || !long.TryParse(PlanFlowID, out idValue) || (IsOnlyOneTask && !long.TryParse(TaskID, out idValue)))
            {
                rnt.IsSuccess = false;
                rnt.Msg = "参数无效";
                return rnt;
            }
            // "-1" means "leave this column of the copied plan as copied" when the update
            // statement is built below. planTblID and planFlowID are replaced by real IDs before
            // use, or the method returns first.
            string patrolAreaID = "-1";
            string patrolPathID = "-1";
            string equipArea = "-1";
            string equipEntitiesID = "-1";
            string planTblID = "-1";
            string planFlowID = "-1";
            string sql = "";
            string isArrive = "";
            string isFeedBack = "";
            DataTable dt = null;
            try
            {

                //插入巡检区域                
                if (PatrolArea == "NoChange")
                {
                    patrolAreaID = "-1";//无变化
                }
                else
                {
                    string areaName = "";
                    // The plan's current area name is looked up so the new area row carries the
                    // same name. If the plan has no area, the name is empty.
                    sql = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2 where t1.ID=t2.AREAID and t2.ID=" + PlanID;
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        areaName = dt.Rows[0]["AREANAME"].ToString();
                    }
                    // If adding the area fails, the edit stops with an error.
                    AddPatrolAreaResult res0 = AddPatrolArea(ConnMsg, areaName, PatrolArea, "2", "", "");
                    if (res0.Success)
                    {
                        patrolAreaID = res0.PatrolAreaInfo.AreaID;
                    }
                    else
                    {
                        rnt.IsSuccess = false;
                        rnt.Msg = "插入计划区域失败";
                        return rnt;
                    }
                }

                //插入巡检路线
                if (PatrolPath == "NoChange" || PatrolPathPoly == "NoChange")
                {
                    patrolPathID = "-1";
                }
                else
                {
                    string pathName = "";
                    sql = "select t1.PATHNAME from PATROL_PLANPATH t1,PATROL_PLANTBL t2 where t1.ID=t2.PATHID and t2.ID=" + PlanID;
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        pathName = dt.Rows[0]["PATHNAME"].ToString();
                        // The PATHNAME just read is overwritten by a new GUID. InsertPlanPath
                        // therefore gets a GUID when the plan already has a path, and an empty
                        // name otherwise.
                        pathName = Guid.NewGuid().ToString();
                    }
                    InsertRnt res1 = InsertPlanPath(ConnMsg, pathName, PatrolPath, PatrolPathPoly);
                    if (res1.IsSuccess)
                    {
                        patrolPathID = res1.ID;
                    }
                    else
                    {
                        rnt.IsSuccess = false;
                        rnt.Msg = "插入计划路径失败";
                        return rnt;
                    }
                }
                //插入设备列表
                if (IsEquip)
                {
                    // equipArea starts as the plan's current equipment area ID. A new equipment
                    // row built only from new entities then keeps the old area. It stays "-1" if
                    // the plan has no equipment row.
                    sql = "select t1.EQUIPAREA from PATROL_EQUIPS t1,PATROL_PLANTBL t2 where t1.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + PlanID;
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        equipArea = dt.Rows[0]["EQUIPAREA"].ToString();
                    }
                    if (EquipArea == "NoChange")
                    {
                        //nothing
                    }
                    else
                    {
                        string areaName2 = "";
                        sql = "select t1.AREANAME from PATROL_PLANAREA t1,PATROL_PLANTBL t2,PATROL_EQUIPS t3 where t1.ID=t3.EQUIPAREA and t3.ID=t2.EQUIP_ENTITYIDS and t2.ID=" + PlanID;
                        dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            areaName2 = dt.Rows[0]["AREANAME"].ToString();
                        }
                        // A new area row is made from the EquipArea geometry, named after the old
                        // equipment area. Its ID replaces equipArea for the equipment insert
                        // below.
                        AddPatrolAreaResult res0 = AddPatrolArea(ConnMsg, areaName2, EquipArea, "2", "", "");
                        if (res0.Success)
                        {
                            equipArea = res0.PatrolAreaInfo.AreaID;
                        }
                        else
                        {
                            rnt.IsSuccess = false;
                            rnt.Msg = "插入计划区域失败";
                            return rnt;
                        }
                    }
                    // A change to either the entities or the area produces a new equipment row,
                    // built from the four equipment arguments and the resolved area ID. Its ID is
                    // later written into the copied plan.
                    if (EquipEntities == "NoChange" && EquipArea == "NoChange")
                    {
                        equipEntitiesID = "-1";
                    }
                    else
                    {
                        InsertRnt res2 = InsertPlanEquips(ConnMsg, EquipType, EquipEntities, equipArea, EquipPos);
                        if (res2.IsSuccess)
                        {
                            equipEntitiesID = res2.ID;
                        }
                        else
                        {
                            rnt.IsSuccess = false;
                            rnt.Msg = "插入设备失败";
                            return rnt;
                        }
                    }
                }
                else
                {
                    equipEntitiesID = "-1";
                }
                int res;
                // Inside the lock, the plan row is copied by insert…select. The newest ID is then
                // taken as the copy's ID by reading the top row of a descending ID sort, which
                // relies on IDs increasing. The plan-flow row is copied and read back the same
                // way. The lock covers only callers in this process.
                lock (planCopyLock)
                {
                //插入临时计划
                sql = "insert PATROL_PLANTBL select PLANNAME,PLANTYPEID,AREAID,PATHID,EQUIP_ENTITYIDS,PIPE_ENTITYIDS,ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,PLANCYCLEID,ISOPEN,ISTEMP,ISEXIT,PLAN_MAKERID from PATROL_PLANTBL where ID=" + PlanID;
                res = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                // res is the affected row count. Zero means PlanID matched no plan row, so nothing
                // was copied.
                if (res > 0)
                {
                    //nothing
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "修改计划失败";
                    return rnt;
                }
                sql = "select ID from PATROL_PLANTBL order by ID desc";
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    planTblID = dt.Rows[0]["ID"].ToString();
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "修改计划失败";
                    return rnt;
                }
                // Builds the update for the copy. ISTEMP=1 is always set, and only columns whose
                // ID is not "-1" are added, then the trailing comma is trimmed. For example, area
                // 15, path -1 and equipment 22 give "set ISTEMP=1, AREAID=15, EQUIP_ENTITYIDS=22
                // where ID=<copy>". With no changes, the statement becomes "set ISTEMP=1 where
                // ID=<copy>".
                sql = "update PATROL_PLANTBL set ISTEMP=1,";
                if (patrolAreaID != "-1")
                {
                    sql += " AREAID=" + patrolAreaID + ",";
                }
                if (patrolPathID != "-1")
                {
                    sql += " PATHID=" + patrolPathID + ",";
                }
                if (equipEntitiesID != "-1")
                {
                    sql += " EQUIP_ENTITYIDS=" + equipEntitiesID + ",";
                }
                sql = sql.TrimEnd(',');
                sql += " where ID=" + planTblID;
                res = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                if (res > 0)
                {
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "修改计划失败";
                    return rnt;
                }
                //插入临时计划流程
                sql = "insert PATROL_PLANFLOW select " + planTblID + ",CASENO,PLAN_STARTTIME,PLAN_ENDTIME,USERID,PATROLMANNAME,PATROL_AGENCY,ASSIGN_TIME,ASSIGNER,ISFEEDBACKED from PATROL_PLANFLOW where ID=" + PlanFlowID;
                // Copies the plan-flow row given by PlanFlowID. Its plan column is replaced by the
                // copied plan's ID, and the other columns are carried over.
                res = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                if (res > 0)
                {
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "修改计划失败";
                    return rnt;
                }

                sql = "select ID from PATROL_PLANFLOW order by ID desc";
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    planFlowID = dt.Rows[0]["ID"].ToString();
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "修改计划失败";
                    return rnt;
                }


                }

                // New arrival and feedback flag strings are built only when the equipment list or
                // the path changes. N equipment entities, counted after treating '|' as ',', give
                // N+1 zeros. For example, "a,b|c" counts 3 and gives "0,0,0,0". The same value
                // resets both ISARRIVE and ISFEEDBACK.
                if (IsEquip && EquipEntities != "NoChange")
                {//修改设备时

                    int equipLength = EquipEntities.Replace('|', ',').Split(',').Length;

                    string equipID = "";
                    for (int i = 0; i < equipLength; i++)
                    {
                        equipID += "0,";
                    }
                    equipID += "0";
                    isArrive = ",ISARRIVE = '" + equipID + "'";
                    isFeedBack = ",ISFEEDBACK = '" + equipID + "'";
                }
                else if (!IsEquip && PatrolPath != "NoChange")
                {//修改路线时

                    // Path segments are counted by splitting on "],[". For example, "[1,2],[3,4]"
                    // counts 2 and gives ISARRIVE '0,0,0'. ISFEEDBACK is left untouched here. When
                    // neither branch runs, only PLANFLOWID changes below.
                    int pathLength = PatrolPath.Replace("],[", "|").Split('|').Length;
                    string pathEntityID = "";
                    for (int i = 0; i < pathLength; i++)
                    {
                        pathEntityID += "0,";
                    }
                    pathEntityID += "0";
                    isArrive = ",ISARRIVE='" + pathEntityID + "'";
                    isFeedBack = "";
                }


                //修改任务
                if (IsOnlyOneTask)
                {//只修改一条任务时，根据TaskID更改任务
                    // Moves only the given task onto the copied flow.
                    sql = "update PATROL_TASKUNIT set PLANFLOWID=" + planFlowID + isArrive + isFeedBack + " where TASK_ID=" + TaskID;
                }
                else
                {//修改一个计划下的所有子任务
                    // Moves every task still on the old flow whose TASKSTART is later than the
                    // database's current date, as given by GetDbSystemDate. Tasks already started
                    // or past stay on the old flow.
                    sql = "update PATROL_TASKUNIT set PLANFLOWID=" + planFlowID + isArrive + isFeedBack + " where PLANFLOWID=" + PlanFlowID + " and TASKSTART > " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate();
                }
                res = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                // Zero updated rows is reported as failure, for example when the flow has no
                // future tasks. The plan and flow copies inserted above are not removed on this
                // path.
                if (res > 0)
                {
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "修改任务失败";
                    return rnt;
                }

                rnt.IsSuccess = true;
            }
            catch (Exception ex)
            {
                // Errors thrown by the database or by the helper calls become the returned
                // message. Rows already inserted before the error stay in place.
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }

            return rnt;


          
        }
    }
}
