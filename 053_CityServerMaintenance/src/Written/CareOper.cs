// Written from their callers (053's REST and TaskOper): a device point of a maintenance task
// (设备管理_养护任务设备点表) reached and fed back, its feedback kept in the business's feedback
// table of 设备养护反馈配置表 (设备反馈表, its 包含字段集/排除字段集) under 任务设备点ID; and a
// department's feedback on a task (设备管理_部门巡检反馈表).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.Maintenance.DAL
{
    /// <summary>
    /// Looks up a device point of a maintenance task and its business's feedback configuration,
    /// then serves and saves that point's feedback form and marks points as reached; a separate
    /// class does the same form work for a department's feedback on a task. A CareOper is only
    /// built through the two factories, which go through Create; the constructor then loads
    /// feedbackTable and its field sets, which both instance methods depend on. Saving feedback
    /// finds or inserts the point's feedback row, flags the point as fed back and reached, and
    /// writes an equipment history entry. The static arrival paths select point IDs and pass them
    /// to Arrive. DeptOper keys one record on task ID plus department name and rewrites those keys
    /// on every save.
    /// </summary>
    public class CareOper
    {
        /// <summary>
        /// Forwards to AccountOper.P, so every parameter in this file is built the same way.
        /// </summary>
        private static DbPara P(string name, object value)
        {
            return AccountOper.P(name, value);
        }

        /// <summary>
        /// The point row chosen by Create; its ID, 设备业务名称, 设备ID and 设备名称 are read by the methods
        /// below.
        /// </summary>
        private DataRow point;
        /// <summary>
        /// Stays empty when the business has no config row, and both instance methods then return
        /// code 1001 before touching any table.
        /// </summary>
        private string feedbackTable = "";
        private string includeFields = "";
        private string excludeFields = "";

        private CareOper(DataRow point)
        {
            this.point = point;
            // Only the lowest-ID config row for the business is used, so further rows for the same
            // business are ignored.
            DataTable cfg = DataBaseHelper.ExecuteDataTable("select top 1 * from 设备养护反馈配置表 where 业务名称 = @biz order by ID", P("biz", DBTool.ToString(point["设备业务名称"])));
            if (cfg != null && cfg.Rows.Count > 0)
            {
                feedbackTable = DBTool.ToString(cfg.Rows[0]["设备反馈表"]);
                // Trim(',') strips only leading and trailing commas, e.g. ",a,b," becomes "a,b".
                includeFields = DBTool.ToString(cfg.Rows[0]["包含字段集"]).Trim(',');
                excludeFields = DBTool.ToString(cfg.Rows[0]["排除字段集"]).Trim(',');
            }
        }

        private static CareOper Create(string where, string taskNo, DbPara device)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select p.* from 设备管理_养护任务设备点表 p join 设备管理_养护任务表 t on t.ID = p.任务ID
                where t.任务编号 = @taskNo and " + where + " and (p.是否删除 is null or p.是否删除 <> 1) and (t.是否删除 is null or t.是否删除 <> 1)", P("taskNo", taskNo ?? ""), device);
            if (dt == null || dt.Rows.Count == 0)
            {
                // Missing points raise an exception rather than a status code, so callers of both
                // factories must catch it.
                throw new Exception("任务" + taskNo + "中没有该设备");
            }
            // The query has no order by, so if several points match, which row is taken is not
            // fixed by the query.
            return new CareOper(dt.Rows[0]);
        }

        /// <summary>
        /// 任务（编号）中设备编号为deviceNo的设备点
        /// </summary>
        public static CareOper CreateByDeviceNo(string deviceNo, string taskNo)
        {
            // A null device number becomes "", which matches only points stored with an empty
            // number.
            return Create("p.设备编号 = @dev", taskNo, P("dev", deviceNo ?? ""));
        }

        /// <summary>
        /// 任务（编号）中设备ID为deviceId的设备点
        /// </summary>
        public static CareOper CreateByDeviceId(string deviceId, string taskNo)
        {
            return Create("p.设备ID = @dev", taskNo, P("dev", DBTool.ToInt(deviceId)));
        }

        /// <summary>
        /// The link between this point and its row in the feedback table, through the 任务设备点ID
        /// column.
        /// </summary>
        private int PointId
        {
            get { return DBTool.ToInt(point["ID"]); }
        }

        /// <summary>
        /// 设备点的反馈表单：已反馈时带其值
        /// </summary>
        public List<FlowNodeMeta> GetFeedbackTableSchema(out string status, out string errMsg)
        {
            if (string.IsNullOrWhiteSpace(feedbackTable))
            {
                status = "1001";
                errMsg = "业务" + DBTool.ToString(point["设备业务名称"]) + "未配置反馈表";
                return null;
            }
            FlowConfigOper oper = new FlowConfigOper();
            List<FlowNodeMeta> metas = null;
            // Filled data is requested only when a feedback row for this point already exists.
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from " + feedbackTable + " where 任务设备点ID = @id", P("id", PointId))) > 0)
            {
                metas = oper.GetTableDataInfo(feedbackTable, "任务设备点ID", PointId.ToString(), includeFields, excludeFields, out status, out errMsg);
            }
            // Reached both when there is no row and when GetTableDataInfo returned null; status
            // and errMsg then come from the empty-schema call.
            if (metas == null)
            {
                metas = oper.GetTableGroupMetaByFieldGroup(feedbackTable, includeFields, excludeFields, out status, out errMsg);
            }
            else
            {
                // Once filled data is found, success is reported whatever GetTableDataInfo set.
                status = "0000";
                errMsg = "";
            }
            return metas;
        }

        /// <summary>
        /// 设备反馈：反馈表记一行（再次反馈时改其值），设备点记为已到位、已反馈，设备生命周期记一次养护；返回反馈记录的ID
        /// </summary>
        public int SaveFeedbackData(string userID, FlowNodeMeta flowNodeMeta, out string errCode, out string errMsg)
        {
            if (string.IsNullOrWhiteSpace(feedbackTable))
            {
                errCode = "1001";
                errMsg = "业务" + DBTool.ToString(point["设备业务名称"]) + "未配置反馈表";
                return 0;
            }
            if (flowNodeMeta == null || flowNodeMeta.Values == null || flowNodeMeta.Values.Count == 0)
            {
                errCode = "2001";
                errMsg = "EX2001：没有需要保存的信息";
                return 0;
            }
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            // An unknown user is recorded under the raw userID string.
            if (string.IsNullOrWhiteSpace(userName)) userName = userID;
            FlowConfigOper oper = new FlowConfigOper();
            // The lowest-ID row for the point is reused, so repeated feedback edits that row
            // rather than adding another.
            int recordId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select top 1 ID from " + feedbackTable + " where 任务设备点ID = @id order by ID", P("id", PointId)));
            if (recordId > 0)
            {
                // Only counted as a failure when no row was changed and errCode is not 0000; zero
                // rows with 0000 goes on.
                if (oper.EditTableDataInfo(feedbackTable, "ID", recordId.ToString(), flowNodeMeta, out errCode, out errMsg, userID) < 1 && errCode != "0000")
                {
                    return 0;
                }
            }
            else
            {
                recordId = oper.SaveTableDataInfo(feedbackTable, flowNodeMeta, out errCode, out errMsg, userID);
                if (recordId <= 0)
                {
                    // An insert that failed yet reported 0000 gets 1004, so callers always see a
                    // failure code.
                    if (errCode == "0000") errCode = "1004";
                    return 0;
                }
                // The point link is written here, after the insert, and the lookups in both
                // instance methods find the row only through it.
                DataBaseHelper.ExecuteNonQuery("update " + feedbackTable + " set 任务设备点ID = @pid where ID = @id", P("pid", PointId), P("id", recordId));
            }
            // One timestamp is used for feedback and arrival, so both match when the point is
            // first reached by feedback.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Earlier arrival data is kept: a point reached at 09:00 and fed back at 10:00 keeps
            // 09:00 and its first arriver.
            DataBaseHelper.ExecuteNonQuery(@"update 设备管理_养护任务设备点表 set 是否反馈 = 1, 反馈人 = @user, 反馈时间 = @now, 设备巡检状态 = '已巡检',
                是否到位 = 1, 到位人 = case when 到位人 is null or 到位人 = '' then @user else 到位人 end, 到位时间 = case when 到位时间 is null then @now else 到位时间 end where ID = @id",
                P("user", userName), P("now", now), P("id", PointId));
            string code, msg;
            // The result code and message of the history insert are not checked; the method still
            // returns success.
            new AccountOper().InsertEquipHistory(DBTool.ToString(point["设备业务名称"]), DBTool.ToInt(point["设备ID"]), DBTool.ToString(point["设备名称"]), "养护", userName, "养护反馈",
                feedbackTable, recordId.ToString(), "", "", "", "", out code, out msg);
            errCode = "0000";
            errMsg = "";
            return recordId;
        }

        /// <summary>
        /// Unlike feedback, this overwrites 到位人 and 到位时间 on every call, and each row gets its own
        /// DateTime.Now.
        /// </summary>
        private static void Arrive(DataTable points, string userID, out string status, out string errMsg)
        {
            status = "0000";
            errMsg = "";
            if (points == null || points.Rows.Count == 0)
            {
                status = "1002";
                errMsg = "当前没有该设备的养护任务";
                return;
            }
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            if (string.IsNullOrWhiteSpace(userName)) userName = userID;
            foreach (DataRow dr in points.Rows)
            {
                DataBaseHelper.ExecuteNonQuery("update 设备管理_养护任务设备点表 set 是否到位 = 1, 到位人 = @user, 到位时间 = @now where ID = @id",
                    P("user", userName), P("now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), P("id", DBTool.ToInt(dr["ID"])));
            }
        }

        /// <summary>
        /// 设备到位：任务中的该设备记为到位
        /// </summary>
        public static void DeviceArrive(string deviceId, string taskId, string userID, out string status, out string errMsg)
        {
            // Both IDs must convert to at least 1.
            if (DBTool.ToInt(deviceId) < 1 || DBTool.ToInt(taskId) < 1)
            {
                status = "1001";
                errMsg = "参数有误";
                return;
            }
            // Matches the task by its ID rather than by 任务编号 as Create does, and does not check
            // whether the task itself is deleted.
            Arrive(DataBaseHelper.ExecuteDataTable("select ID from 设备管理_养护任务设备点表 where 任务ID = @task and 设备ID = @dev and (是否删除 is null or 是否删除 <> 1)",
                P("task", DBTool.ToInt(taskId)), P("dev", DBTool.ToInt(deviceId))), userID, out status, out errMsg);
        }

        /// <summary>
        /// 设备到位（扫码）：用户当前已分派任务中该编号的设备都记为到位
        /// </summary>
        public static void DeviceArrive(string deviceNo, string userID, out string status, out string errMsg)
        {
            if (string.IsNullOrWhiteSpace(deviceNo) || DBTool.ToInt(userID) < 1)
            {
                status = "1001";
                errMsg = "参数有误";
                return;
            }
            // Only tasks that are 已分派 and whose start–end window contains the server's current
            // time count. 执行人Id is wrapped in commas and searched for ",uid,", so user 12 matches
            // "3,12" (",3,12,") but not "112".
            Arrive(DataBaseHelper.ExecuteDataTable(@"select p.ID from 设备管理_养护任务设备点表 p join 设备管理_养护任务表 t on t.ID = p.任务ID
                where p.设备编号 = @no and t.任务状态 = '已分派' and getdate() between t.任务开始时间 and t.任务结束时间
                and CHARINDEX(@uid, ',' + convert(varchar(50), t.执行人Id) + ',', 0) > 0
                and (p.是否删除 is null or p.是否删除 <> 1) and (t.是否删除 is null or t.是否删除 <> 1)",
                P("no", deviceNo), P("uid", "," + DBTool.ToInt(userID) + ",")), userID, out status, out errMsg);
        }
    }

    /// <summary>
    /// Keeps one feedback record per task ID and department name in a fixed table.
    /// </summary>
    public class DeptOper
    {
        private const string Table = "设备管理_部门巡检反馈表";

        /// <summary>
        /// Returns the lowest-ID record for the pair, so if duplicates exist, reads and edits
        /// always hit the same one.
        /// </summary>
        private static int FindRecord(string deptName, int taskId)
        {
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("select top 1 ID from " + Table + " where 任务ID = @task and 部门名称 = @dept order by ID",
                AccountOper.P("task", taskId), AccountOper.P("dept", deptName)));
        }

        /// <summary>
        /// 部门对任务的反馈表单：已反馈时带其值
        /// </summary>
        public FlowNodeMeta GetDeptFeedbackInfo(string userID, string deptName, int taskId, out string errCode, out string errMsg)
        {
            // Only counts the task row by ID, without looking at its 是否删除 flag.
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from 设备管理_养护任务表 where ID = @id", AccountOper.P("id", taskId))) < 1)
            {
                errCode = "1002";
                errMsg = "任务不存在";
                return null;
            }
            FlowConfigOper oper = new FlowConfigOper();
            int id = FindRecord(deptName, taskId);
            List<FlowNodeMeta> metas = id > 0
                ? oper.GetTableDataInfo(Table, "ID", id.ToString(), "", "", out errCode, out errMsg)
                : oper.GetTableGroupMetaByFieldGroup(Table, "", "", out errCode, out errMsg);
            // Only the first meta group is returned, and null when there is none.
            return metas != null && metas.Count > 0 ? metas[0] : null;
        }

        /// <summary>
        /// 保存部门对任务的反馈（反馈人、反馈时间），返回其记录ID
        /// </summary>
        public int SaveDeptFeedbackInfo(FlowNodeMeta flowNodeMeta, string userID, string deptName, int taskId, out string errCode, out string errMsg)
        {
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from 设备管理_养护任务表 where ID = @id", AccountOper.P("id", taskId))) < 1)
            {
                errCode = "1002";
                errMsg = "任务不存在";
                return 0;
            }
            FlowConfigOper oper = new FlowConfigOper();
            int id = FindRecord(deptName, taskId);
            if (id > 0)
            {
                // Here any errCode other than 0000 fails, however many rows were changed.
                oper.EditTableDataInfo(Table, "ID", id.ToString(), flowNodeMeta, out errCode, out errMsg, userID);
                if (errCode != "0000") return 0;
            }
            else
            {
                id = oper.SaveTableDataInfo(Table, flowNodeMeta, out errCode, out errMsg, userID);
                if (id <= 0) return 0;
            }
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            // Runs after both edit and insert, so a new record gets the task and department keys
            // that FindRecord looks up later.
            DataBaseHelper.ExecuteNonQuery("update " + Table + " set 任务ID = @task, 部门名称 = @dept, 反馈人 = @user, 反馈时间 = @now where ID = @id",
                AccountOper.P("task", taskId), AccountOper.P("dept", deptName), AccountOper.P("user", string.IsNullOrWhiteSpace(userName) ? userID : userName),
                AccountOper.P("now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), AccountOper.P("id", id));
            errCode = "0000";
            errMsg = "";
            return id;
        }
    }
}
