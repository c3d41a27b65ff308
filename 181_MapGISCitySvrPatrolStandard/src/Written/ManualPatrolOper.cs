using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// Tasks made by hand (written from its callers, beside IISCreatePatrolTask, the scheduled maker): all tasks of a plan
    /// over its whole time (PatrolOper.CreatePatrolTaskItem), of the plans a filter selects, and a task restored with its
    /// plan's points.
    /// </summary>
    public class ManualPatrolOper : PatrolOper
    {
        /// <summary>The tasks of one plan; "" when made, else why not.</summary>
        public string CreatePatrolTask_Mannul(long tmpID, out List<long> taskIds)
        {
            taskIds = new List<long>();
            if (tmpID < 1)
                return "传入的信息模板ID有误";
            return CreatePatrolTaskItem(GetPlanTempletInfo(tmpID), out taskIds);
        }

        /// <summary>The tasks of the plans the filter selects (as the plans' list filters them); "" when all were made, else each plan's reason.</summary>
        public string CreateAllPatrolTask(string myUser, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string datePlanFrom, string datePlanTo,
            string station, string creator, string patroler, string description, string useflag, string sqlWhere, string sysType)
        {
            List<PlanInfoEx> plans = GetParentTempletInfo(myUser, name, regName, filter, cycleName, dateFrom, dateTo, datePlanFrom, datePlanTo, station, creator, patroler, description, useflag, sqlWhere, sysType);
            if (plans == null || plans.Count == 0)
                return "没有符合条件的计划";
            StringBuilder errors = new StringBuilder();
            foreach (PlanInfoEx plan in plans)
            {
                List<long> taskIds;
                string error = CreatePatrolTaskItem(plan, out taskIds);
                if (!string.IsNullOrWhiteSpace(error))
                    errors.Append(plan.Name).Append("：").Append(error).Append("；");
            }
            return errors.ToString();
        }

        /// <summary>A task (CIV_PATROL_TASK), null when there is none.</summary>
        public TaskInfo GetTaskInfo(long taskId)
        {
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_PATROL_TASK where ID = @id", out err, DbParam.New("id", taskId));
            if (dt == null || dt.Rows.Count == 0)
                return null;
            DataRow row = dt.Rows[0];
            TaskInfo task = new TaskInfo();
            task.ID = DBTool.ToInt(row["ID"]);
            task.PlanID = DBTool.ToInt(row["PlanID"]);
            task.Name = DBTool.ToString(row["Name"]);
            task.Code = DBTool.ToString(row["Code"]);
            task.Type = DBTool.ToString(row["Type"]);
            task.AreaID = DBTool.ToInt(row["AreaID"]);
            task.StartTime = DBTool.ToDateString(row["StartTime"]);
            task.EndTime = DBTool.ToDateString(row["EndTime"]);
            task.UserIDs = DBTool.ToString(row["UserIDs"]).Trim(',');
            task.UserNames = DBTool.ToString(row["UserNames"]).Trim(',');
            task.CheckState = DBTool.ToString(row["CheckState"]);
            return task;
        }

        /// <summary>
        /// Restores a task from its plan: the points the plan gives now (fixed points and the layers' points) replace the
        /// task's, its counts are made again, and a deleted task is shown again. "" when done, else why not.
        /// </summary>
        public string CreatePatrolTaskByID(int planID, long taskId)
        {
            PlanInfoEx plan = GetPlanTempletInfo(planID);
            if (plan == null)
                return "计划已停用";
            List<KeyPointEx> points = new List<KeyPointEx>();
            KeyPointInfo fixedPoints = GetPlanPintsInfo(planID);
            if (fixedPoints != null)
                points.AddRange(fixedPoints.keyPointList);
            List<KeyPointInfo> layerPoints = GetKeyPointInfoList(plan);
            if (layerPoints != null)
            {
                foreach (KeyPointInfo info in layerPoints)
                    points.AddRange(info.keyPointList);
            }
            if (points.Count == 0)
                return "未查询到巡检点，请联系管理员检查GIS服务";
            string err;
            DatabaseHelper.Instance.ExecuteNonQuery("delete from CIV_PATROL_TASK_POINT where TaskID = @id", out err, DbParam.New("id", taskId));
            foreach (KeyPointEx point in points)
                point.PlanID = (int)taskId;
            InsertMulKeyPointRcd(points, 100, out err);
            if (!string.IsNullOrWhiteSpace(err))
                return err;
            DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_TASK set IsExist = 1, ArriveSum = 0, FeedbackSum = 0, PipeLenth = 0 where ID = @id", out err, DbParam.New("id", taskId));
            UpdateTaskInfoAfterCreated(taskId);
            return err ?? "";
        }
    }
}
