/*
 * Hook overrides on CaseManagerInjection, run after an event report, a maintenance plan creation
 * or an event state change. For CIV_GD_PATROLEVENT, the report hook copies event code, state,
 * reporter ID and position into that table's own columns and adds coordinates converted through
 * CaseManageOper. The state hook sets the row's EXIST flag to 0. The plan hook clears the
 * December-to-March window from the plan and shifts the ledger's planned maintenance start past
 * it. All SQL goes through DataBaseHelper, with text values escaped by
 * EventManageOper.EscapeSqlValue.
 */
using CityServer.Lawer;
using System;
using TelnoDex;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.GARRENIX.DAL;

namespace CityServer.GARRENIX
{
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 这个方法在事件上报之后调用，实现同步一些字段
        /// </summary>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string strSql = "";
            // Only the patrol event table is synced; any other table returns true without touching
            // the database.
            if (eventMainTable == "CIV_GD_PATROLEVENT")
            {
                double X = 0;
                double Y = 0;
                double B = 0;
                double L = 0;
                strSql = "select * from " + eventMainTable + " where 事件编号 = '" + EventManageOper.EscapeSqlValue(eventCode) + "'";
                
                var dt = DataBaseHelper.ExecuteDataTable(strSql,out errMsg);


                // A query error or a missing row fails with EX1001, and errMsg keeps the database
                // message, which can be empty when only the row is missing.
                if (!string.IsNullOrWhiteSpace(errMsg) || dt.Rows.Count <= 0)
                {
                    statusCode = "EX1001";
                    return false;
                }

                DataRow dr = dt.Rows[0];

                // The reporter's user ID is looked up by display name in FLOW_USERS, and the
                // result is written unquoted to REPORTERID.
                int intReportId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where 名称 = '" + EventManageOper.EscapeSqlValue(DBTool.ToString(dr["REPORTERNAME"])) + "'"));
                //B树的状态是未处理
                string strEventStatus = DBTool.ToString(dr["事件状态"]) == "待处理" ? "未处理" : DBTool.ToString(dr["事件状态"]);
                strSql = string.Format("update {0} set EVENTCODE = '{1}',EVENTSTATE='{2}',REPORTERID = {3},坐标位置 = '{4}'"
                                        , eventMainTable, EventManageOper.EscapeSqlValue(eventCode), EventManageOper.EscapeSqlValue(strEventStatus), intReportId, EventManageOper.EscapeSqlValue(DBTool.ToString(dr["POSITION"])));

                // Coordinates are added only when POSITION contains a comma. Its first two parts
                // become X and Y, so "100,200" gives X 100 and Y 200, and the converted degrees
                // are appended to the SET list.
                if (DBTool.ToString(dr["POSITION"]).IndexOf(',') > -1)
                {
                    X = DBTool.ToDouble(DBTool.ToString(dr["POSITION"]).Split(new char[] { ',' })[0]);
                    Y = DBTool.ToDouble(DBTool.ToString(dr["POSITION"]).Split(new char[] { ',' })[1]);
                    //坐标反转
                    CaseManageOper objOper = new CaseManageOper();
                    objOper.CoorTransBackward(X, Y, out B, out L);

                    strSql += string.Format(",经度={0},纬度={1}", B, L);
                }

                // The WHERE clause goes on last so the optional coordinate assignments stay inside
                // the SET list.
                strSql += " where 事件编号 = '" + EventManageOper.EscapeSqlValue(eventCode) + "'";

                // Zero affected rows counts as a failure, just like a database error.
                if (DataBaseHelper.ExecuteNonQuery(strSql, out errMsg) <= 0 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "字段同步失败：" + errMsg;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 拓展方法，维护计划创建之后调用进行业务处理
        /// </summary>
        /// <param name="bizName">类型(整改计划,小修计划,专项维护计划)</param>
        /// <param name="accouctId">台账ID</param>
        /// <param name="planType">计划类型(养护,小修,专项)</param>
        /// <param name="accoutTableName">台账表名</param>
        /// <param name="maintainCycle">维护年月</param>
        /// <param name="planStartTime">计划开始时间</param>
        /// <param name="planEndTime">计划结束时间</param>
        /// <param name="taskId">计划ID</param>
        /// <param name="taskTable">计划表名</param>
        /// <param name="errMsg">错误信息</param>
        public override void AfterMaintanceTaskCreate(string bizName, long accouctId, string planType,
                                                string accoutTableName, string maintainCycle,
                                                string planStartTime, string planEndTime, long taskId, string taskTable, out string errMsg)
        {
            //第一步处理计划业务数据
            errMsg = "";
            //如果不存在对应的计划就返回
            if (taskId <= 0)
            {
                // A non-positive plan ID means there is no plan, so neither the plan nor the
                // ledger is touched.
                return;
            }
            //查询维护计划数据
            DataTable planTable = DataBaseHelper.ExecuteDataTable(string.Format("select * from {0} where ID={1}",taskTable,taskId));
            if (planTable == null || planTable.Rows.Count == 0)
            {
                return;
            }
            DataRow maintainRow = planTable.Rows[0];
            DateTime dtPlanBegin = DateTime.Parse(DBTool.ToDateString(maintainRow["开始时间"]));
            DateTime dtPlanFinish = DateTime.Parse(DBTool.ToDateString(maintainRow["结束时间"]));
            //当年12月1日和次年3月1日
            DateTime dtPlanBeginLower = new DateTime(DateTime.Now.Year, 12, 1);
            DateTime dtPlanFinishUpper = new DateTime(DateTime.Now.Year + 1, 3, 1);
            //标识　需要删除的计划
            if (dtPlanBegin >= dtPlanBeginLower
                && dtPlanFinish < dtPlanFinishUpper)
            {
                // A plan lying wholly inside the window is flagged with 是否存在=0 rather than
                // deleted.
                DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 是否存在=0 where ID={1}", taskTable, taskId));
            }
            else
            {
                //修正落在该时间范围内的计划开始结束时间
                if (dtPlanBegin >= dtPlanBeginLower && dtPlanBegin < dtPlanFinishUpper)
                {
                    // A start inside the window moves out to the window end, and a finish inside
                    // it moves back to the window start. A plan that starts before the window and
                    // ends inside it therefore ends at the window start, and one spanning the
                    // whole window keeps its times.
                    dtPlanBegin = dtPlanFinishUpper;
                }
                if (dtPlanFinish < dtPlanFinishUpper && dtPlanFinish >= dtPlanBeginLower)
                {
                    dtPlanFinish = dtPlanBeginLower;
                }
                // If the start now lies after the finish, the plan is flagged as not existing
                // instead of being rewritten.
                if (dtPlanBegin > dtPlanFinish)
                {
                    DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 是否存在=0 where ID={1}", taskTable, taskId));
                }
                else
                {
                    // Clipped or unchanged times are written back in yyyy-MM-dd HH:mm:ss form.
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"update {0} set 开始时间='{1}',结束时间='{2}'
                                    where ID={3}", taskTable, dtPlanBegin.ToString("yyyy-MM-dd HH:mm:ss"), dtPlanFinish.ToString("yyyy-MM-dd HH:mm:ss"), taskId));
                }
            }

            //第二步处理计划内的养护台账数据

            DataTable accTable = DataBaseHelper.ExecuteDataTable(string.Format("select * from {0} where ID={1}", accoutTableName, accouctId));
            // The ledger step runs after either plan branch, and a missing ledger row simply ends
            // the method.
            if (accTable == null || accTable.Rows.Count == 0)
            {
                return;
            }
            DataRow maintainAcc = accTable.Rows[0];
            DateTime planMaintainBegin = DateTime.Parse(DBTool.ToDateString(maintainAcc["计划养护开始时间"]));
            DateTime planMaintainFinish = DateTime.Parse(DBTool.ToDateString(maintainAcc["计划养护结束时间"]));
            //最初的计划养护周期
            TimeSpan oldTimeSpan = planMaintainFinish.Subtract(planMaintainBegin);
            //开始时间位于该时间范围内，顺延到次年3月1日
            if (planMaintainBegin >= dtPlanBeginLower && planMaintainBegin < dtPlanFinishUpper)
            {
                planMaintainBegin = dtPlanFinishUpper;
                // Only the start is tested, and the finish is rebuilt from the original span, so a
                // 30-day span starting inside the window ends 30 days after the window end.
                planMaintainFinish = planMaintainBegin.Add(oldTimeSpan);
                DataBaseHelper.ExecuteNonQuery(string.Format(@"update {0} 
                                            set 计划养护开始时间='{1}'
                                               ,计划养护结束时间='{2}'
                                            where ID={3}", accoutTableName, planMaintainBegin.ToString("yyyy-MM-dd HH:mm:ss"),
                                        planMaintainFinish.ToString("yyyy-MM-dd HH:mm:ss"), accouctId));
            }
        }

        /// <summary>
        /// 修改事件状态之后调用的方法
        /// </summary>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="eventStatus"></param>
        /// <param name="reason"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterEditEventState(string eventMainTable, string eventCode, string eventStatus,
                                                string reason, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // For the patrol table, a state change sets EXIST = 0 on the event's row; other tables
            // return true untouched.
            if (eventMainTable == "CIV_GD_PATROLEVENT")
            {
                // No matching row counts as a failure, reported as EX1001.
                if (DataBaseHelper.ExecuteNonQuery("update " + eventMainTable + " set EXIST = 0 where 事件编号 = '" + EventManageOper.EscapeSqlValue(eventCode) + "'", out errMsg) <= 0 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "同步事件状态失败：" + errMsg;
                    return false;
                }
            }
            return true;
        }
    }
}
