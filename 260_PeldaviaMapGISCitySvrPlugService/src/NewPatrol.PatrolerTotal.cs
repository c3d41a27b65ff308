/*
 * Builds one patroller's daily summary from the patrol database into a single PatrolerTotal
 * result. The summary holds distance and duration totals, the tasks active on the given date with
 * their feedback grouped by time, the events the patroller reported, and the plans behind those
 * tasks. Each section first builds SQL Server text, swaps in Oracle text when the DataServerType
 * app setting asks for it, and runs the query through the shared PatrolDBInstance helper. The task
 * section must run before the feedback and plan sections, because it collects the comma-separated
 * task and plan-flow id lists those queries filter on. Any exception turns the whole result into a
 * failure message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
     /// <summary>
    /// 新版巡线地理数据服务类
    /// </summary>
    public partial class NewPatrol : Peldavia.MapGISCitySvr.NewPatrol.INewPatrolFactory, IServiceFactory, ICloneable
    {
         /// <summary>
        /// 获取巡线员当日巡线的基本信息
        /// </summary>
        /// <param name="ConnMsg">连接字符串</param>
        /// <param name="UserID">登录帐号</param>
        /// <param name="Dtime">日期</param>
        /// <param name="etime">截至时间</param>
        /// <returns>巡线员统计信息</returns>
        public Peldavia.MapGISCitySvr.NewPatrol.PatrolerTotal GetPatrolerTotalInfo(string ConnMsg, string UserID, string Dtime, string etime = "")
        {
            // The database kind is read once per call and only "SQLSERVER" and "ORACLE" are
            // recognised. Any other value, including a missing key, marks the result as failed in
            // each section, while the SQL Server text stays in sql and is still sent.
            string Type = ConfigurationManager.AppSettings["DataServerType"];
            Peldavia.MapGISCitySvr.NewPatrol.PatrolerTotal model = new Peldavia.MapGISCitySvr.NewPatrol.PatrolerTotal();
            // The caller's account string is stored before it is normalised below, so the result
            // echoes exactly what was passed in.
            model.UserID = UserID;
            long userNumber;
            // UserID is concatenated bare into every WHERE clause, so it is reduced to the text of
            // a parsed long. For example, "0042" becomes "42" and "abc" becomes "NULL". A
            // comparison with NULL matches no rows, so a non-numeric account gives empty sections
            // instead of an error.
            UserID = long.TryParse(UserID, out userNumber) ? userNumber.ToString() : "NULL";
            // Both date strings go inside single-quoted SQL literals, so each embedded quote is
            // doubled to keep the value inside its literal; null becomes the empty string.
            Dtime = (Dtime ?? "").Replace("'", "''");
            etime = (etime ?? "").Replace("'", "''");
            string sql= "";
            // A single try covers every section. An exception abandons the remaining sections, and
            // the returned model keeps whatever was filled in before the failure.
            try
            { 

            #region 巡线员基本信息统计
  
            //巡线员里程及时长
            sql = "  select convert(float,isnull([有效里程],0)/1000)," +
                        "convert(float,isnull([有效时长],0)/1000) "+
                        "from PATROLSTATISTICS where 在线日期>='" + Dtime + "' and 在线日期<= dateadd(day,1,'" + Dtime + "') and 用户编号 ="+UserID;
            // Mileage and duration come from PATROLSTATISTICS rows whose online date lies from
            // Dtime up to one day later, inclusive at both ends, with the stored values divided by
            // 1000. Only the first returned row is read below, so any further rows in the window
            // are ignored. The Oracle text expects Dtime in yyyy-mm-dd form.
            if (Type == "SQLSERVER")
            {
            }
            else if (Type == "ORACLE")
            {
                sql = "  select to_number(nvl(有效里程,0)/1000)," +
                        "to_number(nvl(有效时长,0)/1000) " +
                        "from PATROLSTATISTICS where 在线日期>= to_date('" + Dtime + "','yyyy-mm-dd') and 在线日期<= to_date('" + Dtime + "','yyyy-mm-dd')+1 and 用户编号 =" + UserID;
            }
            else
            {
                model.rnt.IsSuccess = false;
                model.rnt.Msg = "数据库连接字符串有误";
                
            }

            #endregion

            System.Data.DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            // When no statistics row exists, both fields become the text "0", so callers always
            // get a value.
            if (dt == null || dt.Rows.Count == 0)
            {
                model.Mileage = "0";
                model.Timelen = "0";
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                // The columns are read by position: column 0 is the mileage expression and column
                // 1 is the duration expression, in the order the SELECT lists them.
                model.Mileage = dt.Rows[0][0].ToString();
                model.Timelen = dt.Rows[0][1].ToString();
            }
            #region 巡线上报及巡线任务
            //巡线任务
            sql = "SELECT distinct t1.[Task_ID],t1.[PlanFlowID],t1.[UserID],t1.[TaskStart],t1.[TaskEnd],t1.[IsArrive],t1.[IsFeedBack]" +
                    " FROM PATROL_TASKUNIT t1 left join PATROL_FBRESULTS t2 on t1.[Task_ID]= t2.TaskID" +
                    " where UserID= " + UserID + " and TaskStart<= '" + Dtime + "' AND TaskEnd>= '" + Dtime + "'";
            // Selects the task units whose start is on or before Dtime and whose end is on or
            // after it. The left join to the feedback table adds no columns. DISTINCT collapses
            // the repeats that the join produces when a task has several feedback rows, so each
            // task appears once.
            if (Type == "SQLSERVER")
            {
            }
            else if (Type == "ORACLE")
            {
                sql = "SELECT distinct t1.Task_ID,t1.PlanFlowID,t1.UserID,t1.TaskStart,t1.TaskEnd,t1.IsArrive,t1.IsFeedBack" +
                    " FROM PATROL_TASKUNIT t1 left join PATROL_FBRESULTS t2 on t1.Task_ID= t2.TaskID" +
                    " where UserID= " + UserID + " and TaskStart<= to_date('" + Dtime +"','yyyy-mm-dd') AND TaskEnd>= to_date('" + Dtime + "','yyyy-mm-dd')";
            }
            else
            {
                model.rnt.IsSuccess = false;
                model.rnt.Msg = "数据库连接字符串有误";
               
            }

            dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            ;string Task_IDS = "";
            string PlanFlowIDs = "";
            // j counts the tasks appended by this loop. It bounds the matching loops below, which
            // index model.Task from 0 to j - 1.
            int j = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Peldavia.MapGISCitySvr.NewPatrol.TotalTaskBase task = new Peldavia.MapGISCitySvr.NewPatrol.TotalTaskBase();
                    task.Task_ID = dt.Rows[i]["Task_ID"].ToString();
                    task.PlanFlowID = dt.Rows[i]["PlanFlowID"].ToString();
                    task.TaskStart = dt.Rows[i]["TaskStart"].ToString();
                    task.TaskEnd = dt.Rows[i]["TaskEnd"].ToString();
                    task.IsArrive = dt.Rows[i]["IsArrive"].ToString();
                    task.IsFeedBack = dt.Rows[i]["IsFeedBack"].ToString();
                    task.TaskInfo = new List<Peldavia.MapGISCitySvr.NewPatrol.OneTask>();
                    model.Task.Add(task);
                    // Ids are joined with a trailing comma; for example, tasks 5 and 9 give
                    // "5,9,", which is trimmed to "5,9" before being used in IN clauses.
                    Task_IDS = Task_IDS + dt.Rows[i]["Task_ID"].ToString() + ",";
                    PlanFlowIDs = PlanFlowIDs + dt.Rows[i]["PlanFlowID"].ToString() + ",";
                    j++;
                }
            }
            // Both lists are empty when no task was found. In that case both feedback passes are
            // skipped, and the plan query is later not sent.
            if (Task_IDS.Length > 0 && PlanFlowIDs.Length>0)
            {
                Task_IDS = Task_IDS.Substring(0, Task_IDS.Length - 1);
                PlanFlowIDs = PlanFlowIDs.Substring(0, PlanFlowIDs.Length - 1);

                // The first pass creates one OneTask per distinct pair of task id and feedback
                // time and attaches it to the task whose id text matches. Each group's TaskDesc
                // list starts empty and is filled by the second pass.
                sql = "SELECT distinct TaskID,FB_TIME FROM PATROL_FBRESULTS where TaskID  in(" + Task_IDS + ")";
                dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int x = 0; x < j; x++)
                        {
                            if (model.Task[x].Task_ID == dt.Rows[i]["TaskID"].ToString())
                            {
                                Peldavia.MapGISCitySvr.NewPatrol.OneTask one = new Peldavia.MapGISCitySvr.NewPatrol.OneTask();
                                one.FbTime = dt.Rows[i]["FB_TIME"].ToString();
                                one.TaskDesc = new List<Peldavia.MapGISCitySvr.NewPatrol.TaskDescBase>();
                                model.Task[x].TaskInfo.Add(one);
                            }
                        }
                    }
                }

                // The second pass reads every feedback row with its description and value. It adds
                // a TaskDescBase to the group whose task id and feedback time text both equal the
                // row's. Both passes convert FB_TIME from the same table with ToString, so every
                // row finds the group built for it.
                sql = "SELECT TaskID,FB_TIME,FB_DESC,FB_VALUE,FB_IMAGE FROM PATROL_FBRESULTS where TaskID in(" + Task_IDS + ")";
                dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int x = 0; x < j; x++)
                        {
                            for (int y = 0; y < model.Task[x].TaskInfo.Count; y++)
                            {
                                if (model.Task[x].Task_ID == dt.Rows[i]["TaskID"].ToString() &&
                                    model.Task[x].TaskInfo[y].FbTime == dt.Rows[i]["FB_TIME"].ToString())
                                {
                                    Peldavia.MapGISCitySvr.NewPatrol.TaskDescBase one = new Peldavia.MapGISCitySvr.NewPatrol.TaskDescBase();
                                    one.desc = dt.Rows[i]["FB_DESC"].ToString();
                                    // A value equal to the literal text "FB_IMAGE" means the
                                    // content is held in the FB_IMAGE blob column. The cast throws
                                    // when that column is null, and the outer catch then fails the
                                    // whole call.
                                    if (dt.Rows[i]["FB_VALUE"].ToString() == "FB_IMAGE")
                                    {
                                        byte[] buffer = (byte[])dt.Rows[i]["FB_IMAGE"];
                                        string djsDownloadPath = EnvironmentTool.OutFilesDownloadPath ?? "";
                                        // Only djsDownloadPath is null-coalesced; if the
                                        // configured path is null, C# string concatenation makes
                                        // downurl just "DownPic".
                                        string downurl = EnvironmentTool.OutFilesDownloadPath + "DownPic";
                                        CIVClient.ZipOper zip = new CIVClient.ZipOper();
                                        // The blob is passed to ZipOper with the download path,
                                        // and the string that ZipToFile returns, given the target
                                        // and the original byte length, becomes the stored value.
                                        one.value = zip.ZipToFile(zip.GetByteToZip(buffer, djsDownloadPath), downurl, buffer.Length);
                                    }
                                    else {
                                        one.value = dt.Rows[i]["FB_VALUE"].ToString();
                                    }
                                    model.Task[x].TaskInfo[y].TaskDesc.Add(one);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region 巡线事件
            // Events reported by this user come from EVENTINFO paired with PATROL_EVENTINFO on
            // EVENT_SID, within the same one-day window from Dtime. The outer left join to
            // EVENTTYPE keeps events with no matching type, and their type name reads as empty.
            sql = "with temp as" +
                "(select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID," +
                        " t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME" +
                      " from EVENTINFO t1,PATROL_EVENTINFO t2" +
                      " where t1.EVENT_SID = t2.ID" +
                            " and t1.REPORTERID = " + UserID +
                            " and  t1.REPORT_Time>='" + Dtime + "' and t1.REPORT_Time<= dateadd(day,1,'" + Dtime + "'))  " +
                       "select t.*,t4.EVENT_TYPE from temp t"+
                       "  left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                        // A non-blank etime replaces the one-day upper bound, so the window runs
                        // from Dtime to etime instead.
                        if (!string.IsNullOrWhiteSpace(etime)) 
                            {
                                 sql = "with temp as" +
                                    "(select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC," +
                                        "t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID," +
                                        " t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME" +
                                      " from EVENTINFO t1,PATROL_EVENTINFO t2" +
                                      " where t1.EVENT_SID = t2.ID" +
                                            " and t1.REPORTERID = " + UserID +
                                            " and  t1.REPORT_Time>='" + Dtime + "' and t1.REPORT_Time<= '" + etime + "')  " +
                                       "select t.*,t4.EVENT_TYPE from temp t" +
                                       "  left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                            }
            // The Oracle branch rebuilds both variants from scratch, so the SQL Server text chosen
            // above is always discarded here.
            if (Type == "SQLSERVER")
            {
            }
            else if (Type == "ORACLE")
            {
                sql = "with temp as" +
                "(select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID," +
                        " t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME" +
                      " from EVENTINFO t1,PATROL_EVENTINFO t2" +
                      " where t1.EVENT_SID = t2.ID" +
                            " and t1.REPORTERID = " + UserID +
                            " and  t1.REPORT_Time>= to_date('" + Dtime + "','yyyy-mm-dd') and t1.REPORT_Time<= to_date('" + Dtime + "','yyyy-mm-dd')+1)  " +
                       "select t.*,t4.EVENT_TYPE from temp t" +
                       "  left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                // In the Oracle form, etime is parsed with the yyyy-mm-dd format to midnight at
                // the start of that day. Events later on the etime day therefore fall outside the
                // window.
                if (!string.IsNullOrWhiteSpace(etime)) 
                {
                    sql = "with temp as" +
                "(select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION," +
                 "t1.EVENT_TYPEID, t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME" +
                      " from EVENTINFO t1,PATROL_EVENTINFO t2" +
                      " where t1.EVENT_SID = t2.ID" +
                            " and t1.REPORTERID = " + UserID +
                            " and  t1.REPORT_Time>= to_date('" + Dtime + "','yyyy-mm-dd') and t1.REPORT_Time<= to_date('" + etime + "','yyyy-mm-dd'))  " +
                       "select t.*,t4.EVENT_TYPE from temp t" +
                       "  left join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";

                }
            }
            else
            {
                model.rnt.IsSuccess = false;
                model.rnt.Msg = "数据库连接字符串有误";
               
            }

            dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Peldavia.MapGISCitySvr.NewPatrol.EventDescBase one = new Peldavia.MapGISCitySvr.NewPatrol.EventDescBase();
                    one.eventid = dt.Rows[i]["EVENT_ID"].ToString();
                    one.esource = dt.Rows[i]["EVENT_SOURCE"].ToString();
                    one.ename = dt.Rows[i]["EVENTDESC"].ToString();
                    one.reporter = dt.Rows[i]["REPORTER"].ToString();
                    one.position = dt.Rows[i]["PATROLPOSITION"].ToString();
                    one.eventAddr = dt.Rows[i]["EVENTADDR"].ToString();
                    one.reporttime = dt.Rows[i]["REPORT_Time"].ToString();
                    one.Tel = dt.Rows[i]["TEL"].ToString();
                    // A null column converts to the empty string, so events without a first
                    // picture skip the blob cast, and FIRSTPICS is left unset.
                    if (dt.Rows[i]["FIRSTPICS"].ToString() != "") {
                        byte[] buffer = (byte[])dt.Rows[i]["FIRSTPICS"];
                        string djsDownloadPath = EnvironmentTool.OutFilesDownloadPath ?? "";
                        string downurl = EnvironmentTool.OutFilesDownloadPath + "DownPic";
                        CIVClient.ZipOper zip = new CIVClient.ZipOper();
                        one.FIRSTPICS = zip.ZipToFile(zip.GetByteToZip(buffer, djsDownloadPath), downurl, buffer.Length);
                    }
                    one.PIPEID0 = dt.Rows[i]["PIPEID0"].ToString();
                    one.TABLENAME = dt.Rows[i]["TABLENAME"].ToString();
                    // This query has no opinion or completion-time columns, so both fields are
                    // always returned as empty strings.
                    one.opinion = "";
                    one.undertime = "";
                    one.eventtype = dt.Rows[i]["EVENT_TYPE"].ToString();
                    model.Event.Add(one);
                }
            }
            #endregion

            #region 巡线计划
             // Plan details are looked up for each plan flow id collected from the tasks. Flow,
             // plan, plan type and plan cycle are joined inner. Path, area and an
             // equipment-with-area derived table are joined left, so a plan missing any of them
             // still appears. The derived table is joined twice: once on EQUIP_ENTITYIDS for
             // equipment and once on PIPE_ENTITYIDS for pipes. The pipe columns get PIPE_ aliases
             // so both sets can be read by name.
             sql = " with temp as " +
                      "  (select distinct t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE,"+
                      " ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID  cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,"+
                      " EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS,t7.ID as PlanFlowID "+
                      " from PATROL_PLANTBL t1,PATROL_PLANTYPE t2, PATROL_PLANFLOW t7, PATROL_PLANCYCLE t6 "+
                      " where t7.ID in (" + PlanFlowIDs + ") and t7.Plan_ID= t1.id and t1.PLANTYPEID =t2.id "+
                      " and t1.PLANCYCLEID =t6.id ) "+
                      " select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,"+
                      " t4.id,t4.PATHNAME,t4.PATHRANGE ,"+
                      " t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS,"+
                       "  t8.EQUIP_TYPE as PIPE_TYPE,t8.EQUIP_ENTITIES as PIPE_ENTITIES,t8.AREARANGE as PIPEAREA,t8.EQUIP_POS as PIPE_POS" +
                      " from temp t1" +
                      "  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id" +
                      "  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id"+
                      " left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID"+
                        ") t5 on  t1.EQUIP_ENTITYIDS =t5.id"+
                                 " left outer join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID"+
                        ") t8 on  t1.PIPE_ENTITYIDS =t8.id";
                    
            if (Type == "SQLSERVER")
            {
            }
            else if (Type == "ORACLE")
            {
                sql = " with temp as " +
                      "  (select distinct t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE," +
                      " ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID  cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN," +
                      " EQUIP_ENTITYIDS,PATHID ,AREAID,PIPE_ENTITYIDS,t7.ID as PlanFlowID " +
                      " from PATROL_PLANTBL t1,PATROL_PLANTYPE t2, PATROL_PLANFLOW t7, PATROL_PLANCYCLE t6 " +
                      " where t7.ID in (" + PlanFlowIDs + ") and t7.Plan_ID= t1.id and t1.PLANTYPEID =t2.id " +
                      " and t1.PLANCYCLEID =t6.id ) " +
                      " select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE," +
                      " t4.id,t4.PATHNAME,t4.PATHRANGE ," +
                      " t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS," +
                      " t8.EQUIP_TYPE as PIPE_TYPE,t8.EQUIP_ENTITIES as PIPE_ENTITIES,t8.AREARANGE as PIPEAREA,t8.EQUIP_POS as PIPE_POS" +
                      " from temp t1" +
                      "  left join PATROL_PLANPATH t4 on  t1.PATHID =t4.id" +
                      "  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id" +
                      " left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID" +
                      " ) t5 on  t1.EQUIP_ENTITYIDS =t5.id" +
                                " left join (select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID" +
                      ") t8 on  t1.PIPE_ENTITYIDS =t8.id";
            }
            else
            {
                model.rnt.IsSuccess = false;
                model.rnt.Msg = "数据库连接字符串有误";
                
            }

            // With no plan flow ids the IN list would be empty, so the query is not sent, dt is
            // null and Plan stays empty.
            dt = PlanFlowIDs.Length > 0 ? DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql) : null;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Every returned row becomes its own PatrolPlanbase. A plan joined to several
                // equipment or area rows therefore appears once per combination.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Peldavia.MapGISCitySvr.NewPatrol.PatrolPlanbase one = new Peldavia.MapGISCitySvr.NewPatrol.PatrolPlanbase();
                    // A null column converts to empty text, so integer fields are converted only
                    // when the value is present and keep their defaults otherwise. Convert.ToInt32
                    // throws on non-numeric text, and the outer catch handles that.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PlanFlowID"].ToString()))
                    {
                        one.PlanFlowID = Convert.ToInt32(dt.Rows[i]["PlanFlowID"]);
                    }
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["id1"].ToString()))
                    {
                        one.ID = Convert.ToInt32(dt.Rows[i]["id1"]);
                    }
                    one.PLANNAME = dt.Rows[i]["PLANNAME"].ToString();
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["id2"].ToString()))
                    {
                        one.PLANTYPE.ID = Convert.ToInt32(dt.Rows[i]["id2"]);
                    }
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PID"].ToString()))
                    {
                        one.PLANTYPE.PID = Convert.ToInt32(dt.Rows[i]["PID"]);
                    }
                    one.PLANTYPE.PLANTYPE = dt.Rows[i]["PLANTYPE"].ToString();
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["AREAID"].ToString()))
                    {
                     one.AREA.ID = Convert.ToInt32(dt.Rows[i]["AREAID"]);
                    }
                    one.AREA.AreaName = dt.Rows[i]["AreaName"].ToString();
                    one.AREA.AreaRange = dt.Rows[i]["AreaRange"].ToString();
                    one.ISFEEDBACK = dt.Rows[i]["ISFEEDBACK"].ToString();
                    one.PLAN_MAKER = dt.Rows[i]["PLAN_MAKER"].ToString();
                    one.PLAN_CREATETIME = dt.Rows[i]["PLAN_CREATETIME"].ToString();
                    // The cycle id and every column from here on are copied as text with no
                    // conversion, so a null becomes an empty string.
                    one.PLANCYCLE.ID = dt.Rows[i]["cid"].ToString();
                    one.PLANCYCLE.PLANCYCLE = dt.Rows[i]["PLANCYCLE"].ToString();
                    one.PLANCYCLE.TIMELEN = dt.Rows[i]["TIMELEN"].ToString();
                    one.PLANCYCLE.TIMEUNIT = dt.Rows[i]["TIMEUNIT"].ToString();
                    one.ISOPEN = dt.Rows[i]["ISOPEN"].ToString();
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PATHID"].ToString()))
                    {
                        one.PATH.ID = Convert.ToInt32(dt.Rows[i]["PATHID"]);
                    }
                    one.PATH.PathName = dt.Rows[i]["PATHNAME"].ToString();
                    one.PATH.PathRange = dt.Rows[i]["PATHRANGE"].ToString();
                    one.EQUIP_ENTITY.ID = dt.Rows[i]["EQUIP_ENTITYIDS"].ToString();
                    one.EQUIP_ENTITY.EQUIP_TYPE = dt.Rows[i]["EQUIP_TYPE"].ToString();
                    one.EQUIP_ENTITY.EQUIP_ENTITIES = dt.Rows[i]["EQUIP_ENTITIES"].ToString();
                    one.EQUIP_ENTITY.EquipAREA = dt.Rows[i]["EquipAREA"].ToString();
                    one.EQUIP_ENTITY.EQUIP_POS = dt.Rows[i]["EQUIP_POS"].ToString();
                    one.PIPE_ENTITY.ID = dt.Rows[i]["PIPE_ENTITYIDS"].ToString();
                    one.PIPE_ENTITY.EQUIP_TYPE = dt.Rows[i]["PIPE_TYPE"].ToString();
                    one.PIPE_ENTITY.EQUIP_ENTITIES = dt.Rows[i]["PIPE_ENTITIES"].ToString();
                    one.PIPE_ENTITY.EquipAREA = dt.Rows[i]["PIPEAREA"].ToString();
                    one.PIPE_ENTITY.EQUIP_POS = dt.Rows[i]["PIPE_POS"].ToString();

                    model.Plan.Add(one);
                }
            }
            #endregion
            // This line is reached only when every section above finished without throwing.
            model.rnt.IsSuccess = true;
                }
            catch (Exception)
            {
                // Whatever the cause of the exception, the message is the same "no record for
                // today" text, and sections completed before the failure stay in the returned
                // model.
                model.rnt.IsSuccess = false;
                model.rnt.Msg = "未查到巡线员当日记录！";
            }
            return model;
        }
    }
}
