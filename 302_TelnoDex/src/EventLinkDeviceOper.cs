/*
 * Links a reported device to an existing event record and to the patrol task the report came from.
 * The event name selects the event's master table from the 工单事件配置表 configuration table, and the
 * patrol number leads through CIV_PATROL_TASK_POINT to a task code. GIS layer, GIS number and task
 * code are written into the master-table row, each only if that table has the matching column.
 * When a task code is found, EventManageOper.RelateEventToTask then records the event against the
 * task.
 */
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoDex
{
    /// <summary>
    /// Has no fields; its only method reads and writes the database through
    /// DatabaseHelper.Instance.
    /// </summary>
    class EventLinkDeviceOper
    {
        /// <summary>
        /// 上报设备上报关联事件信息。
        /// </summary>
        /// <param name="eventLinkDevice">上报设备的具体信息。</param>
        /// <param name="statusCode">操作结果状态码。</param>
        /// <param name="errMsg">操作结果描述。</param>
        public void PostEventDeviceData(EventLinkDeviceItem eventLinkDevice,
            out string statusCode, out string errMsg)
        {
            try
            {
                statusCode = "0000"; errMsg = "";
                List<DbParam> dbParams = new List<DbParam>();

                // 检查是否符合关联条件，存在事件类型相同，则关联上
                dbParams.Add(DbParam.New("eventName", eventLinkDevice.eventName));
                // An event name with no configured master table ends the call early, with status
                // still "0000" and nothing written.
                string sql = string.Format("select 事件主表 from 工单事件配置表 where 事件名称 = @eventName");
                string masterTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg, dbParams));
                if (string.IsNullOrEmpty(masterTable))
                {
                    //未存在则不处理
                    return;
                }

                // 根据巡检编号获得巡检任务编号
                dbParams.Add(DbParam.New("patrolNo", eventLinkDevice.patrolNo));
                // If the patrol point is not found, taskCode comes back empty. The 巡检任务编号 column
                // may then be set to that empty value, and the task link at the end is skipped.
                sql = string.Format("select code from CIV_PATROL_TASK where ID in (select taskID from  CIV_PATROL_TASK_POINT where ID = @patrolNo)");
                string taskCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg, dbParams));

                List<string> dbKeys = new List<string>();
                if (DatabaseHelper.Instance.ExistColumn(masterTable, "GIS图层", out errMsg))
                {
                    dbParams.Add(DbParam.New("layerName", eventLinkDevice.layerName));
                    dbKeys.Add(string.Format("GIS图层 = @layerName"));
                }
                if (DatabaseHelper.Instance.ExistColumn(masterTable, "GIS编号", out errMsg))
                {
                    dbParams.Add(DbParam.New("filedVal", eventLinkDevice.filedVal));
                    dbKeys.Add(string.Format("GIS编号 = @filedVal"));
                }
                if (DatabaseHelper.Instance.ExistColumn(masterTable, "巡检任务编号", out errMsg))
                {
                    dbParams.Add(DbParam.New("taskCode", taskCode));
                    dbKeys.Add(string.Format("巡检任务编号 = @taskCode"));
                }

                // 上报关联事件
                if (dbKeys.Count > 0)
                {
                    dbParams.Add(DbParam.New("eventID", eventLinkDevice.eventID));
                    // The SET clause joins the chosen assignments with commas, for example "GIS图层
                    // = @layerName,GIS编号 = @filedVal".
                    sql = string.Format("update {0} set {1} where ID = @eventID", masterTable, string.Join(",", dbKeys));
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, dbParams);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        statusCode = "1001";
                        return;
                    }
                }
                
                //添加事件关联任务列表
                if (!string.IsNullOrWhiteSpace(taskCode))
                {
                    // An empty or blank description is replaced with "巡检任务" before the event is
                    // linked. The status and error text of this final call become the method's own
                    // result.
                    string desc = string.IsNullOrWhiteSpace(eventLinkDevice.eventDesc) ? "巡检任务" : eventLinkDevice.eventDesc;
                    EventManageOper.RelateEventToTask(desc, taskCode, eventLinkDevice.eventName, masterTable, eventLinkDevice.eventID, eventLinkDevice.reporterID, "巡检任务", out statusCode, out errMsg);
                }
            }
            catch (Exception e)
            {
                // Any exception inside the method is turned into status 1001 carrying the
                // exception message. Nothing is rethrown to the caller.
                statusCode = "1001";
                errMsg = e.Message;
            }
        }
    }
}
