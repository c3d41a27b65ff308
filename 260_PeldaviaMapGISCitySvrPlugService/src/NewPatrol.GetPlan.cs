/*
 * Reads and maintains patrol-plan data in the patrol database through
 * DatabaseDAL.DatabaseHelper.PatrolDBInstance, using SQL text built by string concatenation.
 * GetPlan joins plans with their type, cycle, path, area and equipment records. The other methods
 * add, delete, update and list plan types, and add or update equipment-area records. ID values
 * pass through KeepIdListChars and free text through EscapeSqlText before they are put into the
 * SQL. Each method catches its own exceptions and reports them in an IsSuccess and Msg result
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Peldavia.MapGISCitySvr.NewPatrol;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : Peldavia.MapGISCitySvr.NewPatrol.INewPatrolFactory, Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, ICloneable
    {
        /// <summary>
        /// 查寻巡检计划
        /// </summary>
        /// <param name="ConnMsg">连接参数</param>
        /// <param name="IDListORName">ID列表或计划名称，为空时查询全部</param>
        /// <param name="flag">0表示按ID列表查询;其他值表示按计划名称模糊查询</param>
        /// <returns></returns>
        public PatrolPlan GetPlan(string ConnMsg, string IDListORName, string flag)
        {
            PatrolPlan Outdata = new PatrolPlan();
            string sql = "";
            try
            {
                // DataServerType from appSettings picks the SQL dialect. SQLSERVER uses a WITH
                // clause and isnull, while ORACLE uses an inline view and nvl. Any other value
                // keeps the generic statement assigned just before it and writes a message into
                // rntinfo.Msg.
                string DataServerType = ConfigurationManager.AppSettings["DataServerType"];
                // An empty or whitespace argument lists every plan. In every branch, a plan counts
                // when its ISEXIT is 1 or null.
                if (string.IsNullOrWhiteSpace(IDListORName))
                {
                    sql = " with temp as (  select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID   from PATROL_PLANTBL t1,PATROL_PLANTYPE t2, PATROL_PLANCYCLE t6 where t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null) ) select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id ";
                    if (DataServerType == "SQLSERVER")
                    {
                        // Equipment rows are joined twice from the same Patrol_equips and
                        // PATROL_PLANAREA subquery: t5 through EQUIP_ENTITYIDS and t7 through
                        // PIPE_ENTITYIDS. The t7 columns are renamed PIPE_* so both sets fit in
                        // one row. The left outer joins keep plans without a path, area or
                        // equipment and leave those columns null.
                        sql = @"with temp as (  
                                select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, 
                                ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID,PIPE_ENTITYIDS 
                                from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 
                                where t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)
                                ) 
                                select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID
                                ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS 
                                ,t7.EQUIP_TYPE as PIPE_TYPE,t7.EQUIP_ENTITIES as PIPE_ENTITIES,t7.AREARANGE as PIPEAREA,t7.EQUIP_POS as PIPE_POS
                                from temp t1  
                                left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  
                                left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id 
                                left outer join (
                                select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                                left outer join (
                                select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t7 on  t1.PIPE_ENTITYIDS =t7.id ";
                    }
                    else if (DataServerType == "ORACLE")
                    {
                        // Oracle gets the same query with the plan subquery inlined and aliased t1
                        // instead of a WITH clause, and with nvl in place of isnull.
                        sql = @"select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID
                                ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS 
                                ,t7.EQUIP_TYPE as PIPE_TYPE,t7.EQUIP_ENTITIES as PIPE_ENTITIES,t7.AREARANGE as PIPEAREA,t7.EQUIP_POS as PIPE_POS
                                from (  
                                select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, 
                                ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID,PIPE_ENTITYIDS 
                                from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 
                                where t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)
                                ) t1  
                                left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  
                                left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id 
                                left outer join (
                                select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                                left outer join (
                                select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t7 on  t1.PIPE_ENTITYIDS =t7.id ";
                    }
                    else
                    {
                        Outdata.rntinfo.IsSuccess = false;
                        Outdata.rntinfo.Msg = "仅支持SQLSERVER和ORACLE数据库";
                    }
                }
                else if (!string.IsNullOrWhiteSpace(IDListORName) && flag == "0")
                {
                    sql = " with temp as (  select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID  cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID ,AREAID   from PATROL_PLANTBL t1,PATROL_PLANTYPE t2, PATROL_PLANCYCLE t6 where t1.ID in (" + KeepIdListChars(IDListORName) + ") and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)) select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id ";
                    if (DataServerType == "SQLSERVER")
                    {
                        sql = @"with temp as (  
                                select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, 
                                ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID,PIPE_ENTITYIDS 
                                from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 
                                where t1.ID in (" + KeepIdListChars(IDListORName) + @") and t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)
                                ) 
                                select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID
                                ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS 
                                ,t7.EQUIP_TYPE as PIPE_TYPE,t7.EQUIP_ENTITIES as PIPE_ENTITIES,t7.AREARANGE as PIPEAREA,t7.EQUIP_POS as PIPE_POS
                                from temp t1  
                                left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  
                                left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id 
                                left outer join (
                                select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                                left outer join (
                                select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t7 on  t1.PIPE_ENTITYIDS =t7.id ";
                    }
                    else if (DataServerType == "ORACLE")
                    {
                        sql = @"select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID
                                ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS 
                                ,t7.EQUIP_TYPE as PIPE_TYPE,t7.EQUIP_ENTITIES as PIPE_ENTITIES,t7.AREARANGE as PIPEAREA,t7.EQUIP_POS as PIPE_POS
                                from (  
                                select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, 
                                ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID,PIPE_ENTITYIDS 
                                from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 
                                where t1.ID in (" + KeepIdListChars(IDListORName) + @") and t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)
                                ) t1  
                                left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  
                                left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id 
                                left outer join (
                                select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                                left outer join (
                                select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t7 on  t1.PIPE_ENTITYIDS =t7.id ";
                    }
                    else
                    {
                        Outdata.rntinfo.IsSuccess = false;
                        Outdata.rntinfo.Msg = "仅支持SQLSERVER和ORACLE数据库";
                    }
                }
                else
                {
                    // Any flag other than "0" searches PLANNAME with LIKE '%text%' on the argument
                    // after EscapeSqlText.
                    sql = " with temp as (  select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE,t3.ID id3,t3.AREANAME,t3.AREARANGE, ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID  cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID ,AREAID   from PATROL_PLANTBL t1,PATROL_PLANTYPE t2, PATROL_PLANCYCLE t6 where t1.PLANNAME like '%" + EscapeSqlText(IDListORName) + "%' and t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)) select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id ";
                    if (DataServerType == "SQLSERVER")
                    {
                        sql = @"with temp as (  
                                select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, 
                                ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID,PIPE_ENTITYIDS 
                                from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 
                                where t1.PLANNAME like '%" + EscapeSqlText(IDListORName) + @"%' and t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)
                                ) 
                                select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID
                                ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS 
                                ,t7.EQUIP_TYPE as PIPE_TYPE,t7.EQUIP_ENTITIES as PIPE_ENTITIES,t7.AREARANGE as PIPEAREA,t7.EQUIP_POS as PIPE_POS
                                from temp t1  
                                left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  
                                left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id 
                                left outer join (
                                select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                                left outer join (
                                select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t7 on  t1.PIPE_ENTITYIDS =t7.id ";
                    }
                    else if (DataServerType == "ORACLE")
                    {
                        sql = @"select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID
                                ,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.AREARANGE as EquipAREA,t5.EQUIP_POS 
                                ,t7.EQUIP_TYPE as PIPE_TYPE,t7.EQUIP_ENTITIES as PIPE_ENTITIES,t7.AREARANGE as PIPEAREA,t7.EQUIP_POS as PIPE_POS
                                from (  
                                select t1.ID id1,PLANNAME,t2.ID id2,t2.PID,t2.PLANTYPE, 
                                ISFEEDBACK,PLAN_MAKER,PLAN_CREATETIME,t6.ID cid,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID,PIPE_ENTITYIDS 
                                from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 
                                where t1.PLANNAME like '%" + EscapeSqlText(IDListORName) + @"%' and t1.PLANTYPEID =t2.id and t1.PLANCYCLEID =t6.id and (t1.ISEXIT = 1 or t1.ISEXIT is null)
                                )  t1  
                                left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  
                                left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id 
                                left outer join (
                                select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
                                left outer join (
                                select nvl(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* 
                                from Patrol_equips,PATROL_PLANAREA 
                                where EquipAREA =PATROL_PLANAREA.ID
                                ) t7 on  t1.PIPE_ENTITYIDS =t7.id ";
                    }
                    else
                    {
                        Outdata.rntinfo.IsSuccess = false;
                        Outdata.rntinfo.Msg = "仅支持SQLSERVER和ORACLE数据库";
                    }
                }
                // The statement runs even when the dialect was not recognised. Each result row
                // becomes one PatrolPlanbase, in the order the database returns them.
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PatrolPlanbase basedata = new PatrolPlanbase();
                        // Integer IDs are converted only when the column is non-empty, so nulls
                        // from the outer joins keep the defaults. Text columns become "" for null
                        // because DBNull.ToString returns an empty string.
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["id1"].ToString()))
                        {
                            basedata.ID = Convert.ToInt32(dt.Rows[i]["id1"]);
                        }
                        basedata.PLANNAME = dt.Rows[i]["PLANNAME"].ToString();
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["id2"].ToString()))
                        {
                            basedata.PLANTYPE.ID = Convert.ToInt32(dt.Rows[i]["id2"]);
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PID"].ToString()))
                        {
                            basedata.PLANTYPE.PID = Convert.ToInt32(dt.Rows[i]["PID"]);
                        }
                        basedata.PLANTYPE.PLANTYPE = dt.Rows[i]["PLANTYPE"].ToString();

                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["AREAID"].ToString()))
                        {
                            // The area ID comes from the plan's own AREAID column, not from the
                            // joined t3.ID that the query returns as id3.
                            basedata.AREA.ID = Convert.ToInt32(dt.Rows[i]["AREAID"]);
                        }
                        basedata.AREA.AreaName = dt.Rows[i]["AreaName"].ToString();
                        basedata.AREA.AreaRange = dt.Rows[i]["AreaRange"].ToString();

                        basedata.ISFEEDBACK = dt.Rows[i]["ISFEEDBACK"].ToString();
                        basedata.PLAN_MAKER = dt.Rows[i]["PLAN_MAKER"].ToString();
                        basedata.PLAN_CREATETIME = dt.Rows[i]["PLAN_CREATETIME"].ToString();
                        // Cycle and equipment IDs are kept as strings, while plan, type, area and
                        // path IDs are converted to int.
                        basedata.PLANCYCLE.ID = dt.Rows[i]["cid"].ToString();
                        basedata.PLANCYCLE.PLANCYCLE = dt.Rows[i]["PLANCYCLE"].ToString();
                        basedata.PLANCYCLE.TIMELEN = dt.Rows[i]["TIMELEN"].ToString();
                        basedata.PLANCYCLE.TIMEUNIT = dt.Rows[i]["TIMEUNIT"].ToString();
                        basedata.ISOPEN = dt.Rows[i]["ISOPEN"].ToString();
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PATHID"].ToString()))
                        {
                            basedata.PATH.ID = Convert.ToInt32(dt.Rows[i]["PATHID"]);
                        }
                        basedata.PATH.PathName = dt.Rows[i]["PATHNAME"].ToString();
                        basedata.PATH.PathRange = dt.Rows[i]["PATHRANGE"].ToString();

                        // EQUIP_ENTITY.ID takes the plan's EQUIP_ENTITYIDS value. EquipAREA is the
                        // AREARANGE of the equipment's area, which the query aliases as EquipAREA.
                        basedata.EQUIP_ENTITY.ID = dt.Rows[i]["EQUIP_ENTITYIDS"].ToString();
                        basedata.EQUIP_ENTITY.EQUIP_TYPE = dt.Rows[i]["EQUIP_TYPE"].ToString();
                        basedata.EQUIP_ENTITY.EQUIP_ENTITIES = dt.Rows[i]["EQUIP_ENTITIES"].ToString();

                        basedata.EQUIP_ENTITY.EquipAREA = dt.Rows[i]["EquipAREA"].ToString();
                        basedata.EQUIP_ENTITY.EQUIP_POS = dt.Rows[i]["EQUIP_POS"].ToString();

                        // PIPE_ENTITY is filled the same way from the t7 pipe join, through its
                        // PIPE_TYPE, PIPE_ENTITIES, PIPEAREA and PIPE_POS aliases.
                        basedata.PIPE_ENTITY.ID = dt.Rows[i]["PIPE_ENTITYIDS"].ToString();
                        basedata.PIPE_ENTITY.EQUIP_TYPE = dt.Rows[i]["PIPE_TYPE"].ToString();
                        basedata.PIPE_ENTITY.EQUIP_ENTITIES = dt.Rows[i]["PIPE_ENTITIES"].ToString();
                        basedata.PIPE_ENTITY.EquipAREA = dt.Rows[i]["PIPEAREA"].ToString();
                        basedata.PIPE_ENTITY.EQUIP_POS = dt.Rows[i]["PIPE_POS"].ToString();

                        Outdata.PlanList.Add(basedata);

                    }
                }
                // A query with no rows is still a success, with an empty PlanList.
                Outdata.rntinfo.IsSuccess = true;
            }
            catch (Exception ex)
            {
                // Any error, such as a missing column, a failed conversion or a database error, is
                // returned with the exception message. PlanList may already hold the plans added
                // before the failing row.
                Outdata.rntinfo.IsSuccess = false;
                Outdata.rntinfo.Msg = ex.Message;
            }
            return Outdata;
        }

        /// <summary>
        /// 新建巡检计划类型
        /// </summary>
        /// <param name="ConnMsg">连接参数</param>
        /// <param name="Pid">父类ID</param>
        /// <param name="PlanType">计划类型名</param>
        /// <returns></returns>
        public InsertRnt InsertPlanType(string ConnMsg, int Pid, string PlanType)
        {
            InsertRnt Outdata = new InsertRnt();
            string sql = "";
            try
            {
                // A type counts as a duplicate only when the same PLANTYPE text already exists
                // under the same PID, so one name can repeat under different parents.
                sql = "select 1 from Patrol_plantype where PID = " + Pid + " and  PLANTYPE = '" + EscapeSqlText(PlanType) + "'";
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    Outdata.IsSuccess = false;
                    Outdata.Msg = "此巡检计划类型已经被存在，请更换！";
                }
                else
                {
                    // The new ID is read back by the same PID and name pair that was just checked.
                    // IsSuccess is set before that lookup, but a failure there is caught and sets
                    // it back to false.
                    sql = "insert into Patrol_plantype(PID,PLANTYPE ) values(" + Pid + ",'" + EscapeSqlText(PlanType) + "')";
                    DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                    Outdata.IsSuccess = true;
                    sql = "select ID from Patrol_plantype where PID = " + Pid + " and  PLANTYPE = '" + EscapeSqlText(PlanType) + "'";
                    Outdata.ID = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql).ToString();

                }
            }
            catch (Exception ex)
            {
                Outdata.IsSuccess = false;
                Outdata.Msg = ex.Message;
            }
            return Outdata;
        }
        /// <summary>
        /// 删除巡检计划类型
        /// </summary>
        /// <param name="ConnMsg">连接参数</param>
        /// <param name="IDList">ID列表</param>
        /// <returns></returns>
        public Rnt DelPlanPlanType(string ConnMsg, string IDList)
        {
            Rnt Outdata = new Rnt();
            string sql = "";
            try
            {
                // Deletes the listed types and their direct children, meaning rows whose pid is in
                // the list. For example, "4,9" removes IDs 4 and 9 and every row with pid 4 or 9,
                // while deeper descendants stay. Success means only that the statement ran, even
                // when it affected zero rows.
                sql = "delete from Patrol_plantype where ID in (" + KeepIdListChars(IDList) + ") OR pid IN (" + KeepIdListChars(IDList) + ")";
                DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                Outdata.IsSuccess = true;
            }
            catch (Exception ex)
            {
                Outdata.IsSuccess = false;
                Outdata.Msg = ex.Message;
            }
            return Outdata;
        }

        /// <summary>
        /// 更新巡检计划类型
        /// </summary>
        /// <param name="ConnMsg">连接参数</param>
        /// <param name="ID">ID</param>
        /// <param name="PlanType">计划类型</param>
        /// <param name="LayerFilter">图层过滤条件</param>
        /// <returns></returns>
        public Rnt UpdatePlanType(string ConnMsg, string ID, string PlanType, string LayerFilter = "")
        {
            Rnt Outdata = new Rnt();
            // This runs outside the try, so a null LayerFilter throws to the caller. Angle
            // brackets become entities and single quotes are doubled for the SQL literal, so
            // "a<'b'" is stored as "a&lt;'b'".
            LayerFilter = LayerFilter.Replace("<", "&lt;").Replace(">", "&gt;").Replace("'", "''");
            string sql = "";
            try
            {
                // The type must exist by ID first, or nothing is updated and IsSuccess is false.
                // An ID that filters down to an empty string makes the SQL invalid, and the
                // resulting error lands in the catch.
                sql = "select 1 from Patrol_plantype where ID=" + KeepIdListChars(ID);
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    Outdata.IsSuccess = false;
                    Outdata.Msg = "此类型不存在，请更换！";
                }
                else
                {
                    // PlanType goes through EscapeSqlText, while LayerFilter uses the replacements
                    // made above, so each string is escaped only once.
                    sql = "update Patrol_plantype set PlanType ='" + EscapeSqlText(PlanType) + "',LAYERFILTER = '" + LayerFilter + "' where ID= " + KeepIdListChars(ID);
                    DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);

                    Outdata.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                Outdata.IsSuccess = false;
                Outdata.Msg = ex.Message;
            }
            return Outdata;
        }

        /// <summary>
        /// 获得巡检计划类型
        /// </summary>
        /// <param name="ConnMsg">连接参数</param>
        /// <returns></returns>
        public Plantype GetPlanType(string ConnMsg)
        {
            Plantype Outdata = new Plantype();
            string sql = "";

            try
            {
                // All types whose EXIST is null or 1 are loaded in one query, and the tree is
                // built in memory from that table.
                sql = "select id,pid,plantype,layerfilter from PATROL_PLANTYPE where EXIST is null or EXIST = 1";
                DataTable dtNode = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                for (int i = 0; i < dtNode.Rows.Count; i++)
                {
                    // Roots are rows whose pid text is "0". Each root's children come from a scan
                    // of the same table, which gives a two-level tree. Types whose parent is
                    // itself a child, or whose parent was not loaded, appear in no list.
                    if (dtNode.Rows[i]["pid"].ToString() == "0")
                    {
                        Plantypebase ptbase = new Plantypebase();
                        ptbase.ID = Convert.ToInt32(dtNode.Rows[i]["id"]);
                        ptbase.PID = Convert.ToInt32(dtNode.Rows[i]["pid"]);
                        ptbase.PLANTYPE = dtNode.Rows[i]["plantype"].ToString();
                        ptbase.Childnode = GetPlanTypeChild(dtNode, ptbase.ID);
                        ptbase.LAYERFILTER = dtNode.Rows[i]["layerfilter"].ToString();
                        Outdata.PTbase.Add(ptbase);
                    }
                }
                Outdata.rntinfo.IsSuccess = true;
            }
            catch (Exception ex)
            {
                Outdata.rntinfo.IsSuccess = false;
                Outdata.rntinfo.Msg = ex.Message;
            }
            return Outdata;
        }
        /// <summary>
        /// 获得子级节点
        /// </summary>
        /// <param name="dt">数据集</param>
        /// <param name="pid">父类ID</param>
        /// <returns></returns>
        private List<Plantypebase> GetPlanTypeChild(DataTable dt, int pid)
        {
            // Returns the direct children of pid in table order. Their Childnode is null, so
            // nesting stops one level below the root. GetPlanType calls this once for each root,
            // scanning the whole table each time.
            List<Plantypebase> ListPlantypebase = new List<Plantypebase>();
            foreach (DataRow item in dt.Rows)
            {
                // Every row's pid is converted on each call, so a single null pid makes
                // Convert.ToInt32 throw and GetPlanType report failure.
                if (Convert.ToInt32(item["pid"]) == pid)
                {
                    Plantypebase ptb = new Plantypebase();
                    ptb.ID = Convert.ToInt32(item["id"]);
                    ptb.PID = Convert.ToInt32(item["pid"]);
                    ptb.PLANTYPE = item["plantype"].ToString();
                    ptb.LAYERFILTER = item["layerfilter"].ToString();
                    ptb.Childnode = null;
                    ListPlantypebase.Add(ptb);
                }
            }
            return ListPlantypebase;
        }


        /// <summary>
        /// 新加巡检设备特定区域
        /// </summary>
        /// <param name="ConnMsg">连接参数</param>
        /// <param name="Etypes">设备类型</param>
        /// <param name="Eentities">设备名称</param>
        /// <param name="Earea">特定区域</param>
        /// <param name="Epos">设备位置</param>
        /// <returns></returns>
        public InsertRnt InsertPlanEquips(string ConnMsg, string Etypes, string Eentities, string Earea, string Epos)
        {
            InsertRnt Outdata = new InsertRnt();
            string sql = "";
            try
            {
                // The four text values become one new Patrol_equips row, and each passes through
                // EscapeSqlText.
                sql = "insert into Patrol_equips(EQUIP_TYPE,EQUIP_ENTITIES,EquipAREA,EQUIP_POS) values('" + EscapeSqlText(Etypes) + "','" + EscapeSqlText(Eentities) + "','" + EscapeSqlText(Earea) + "','" + EscapeSqlText(Epos) + "')";
                DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                // The returned ID is the table's max(ID), read by a second statement after the
                // insert.
                sql = "select max(ID) FROM Patrol_equips";
                Outdata.IsSuccess = true;
                Outdata.ID = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql).ToString();
            }
            catch (Exception ex)
            {
                Outdata.IsSuccess = false;
                Outdata.Msg = ex.Message;
            }
            return Outdata;
        }

        /// <summary>
        ///  更新巡检设备特定区
        /// </summary>
        /// <param name="ConnMsg">连接参数</param>
        /// <param name="ID">ID</param>
        /// <param name="EQUIP_TYPE">设备类型</param>
        /// <param name="EQUIP_ENTITIES">名称</param>
        /// <param name="EquipAREA">特定区域</param>
        /// <returns></returns>
        public Rnt UpdatePlanEquips(string ConnMsg, string ID, string EQUIP_TYPE, string EQUIP_ENTITIES, string EquipAREA)
        {
            Rnt Outdata = new Rnt();
            string sql = "";
            try
            {
                // The row must exist by ID, or nothing is updated and IsSuccess is false.
                sql = "select 1 from Patrol_equips where ID=" + KeepIdListChars(ID);
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    Outdata.IsSuccess = false;
                    Outdata.Msg = "此特定区域不存在或者区域名已存在，请更换！";
                }
                else
                {
                    // Type, entities and area are rewritten, and EQUIP_POS is not among the
                    // updated columns.
                    sql = "update Patrol_equips set EQUIP_TYPE = '" + EscapeSqlText(EQUIP_TYPE) + "',EQUIP_ENTITIES='" + EscapeSqlText(EQUIP_ENTITIES) + "',EquipAREA='" + EscapeSqlText(EquipAREA) + "' where ID= " + KeepIdListChars(ID);
                    DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                    Outdata.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                Outdata.IsSuccess = false;
                Outdata.Msg = ex.Message;
            }
            return Outdata;
        }

        /// <summary>
        /// 只保留ID列表中的数字、逗号、负号和空格
        /// </summary>
        private static string KeepIdListChars(string value)
        {
            // Null or empty input is returned unchanged. Concatenating a null adds nothing to the
            // SQL text, so the statement then fails and lands in the caller's catch.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Every other character is dropped rather than rejected, so "1, 2;3a" becomes "1, 23".
            // Separators other than commas therefore merge neighbouring IDs into one number.
            return new string(value.Where(c => char.IsDigit(c) || c == ',' || c == '-' || c == ' ').ToArray());
        }
    }
}
