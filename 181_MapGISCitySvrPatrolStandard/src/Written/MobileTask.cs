/*
 * Serves a handset's patrol work from the database through DatabaseHelper.Instance. FetchTasks
 * selects a patroller's sent, unfinished tasks whose time window holds the present moment, and
 * ToTaskInfo maps each row and reads its area. ReadPoints reads a task's points and is shared by
 * the plain, zipped and state-only point fetches. Reaching or feeding back a point updates its row
 * and then CountTask recounts the task's totals, so each change of a point's state goes through
 * ArriveKeyPoint or SetFeedback to keep those totals in step. Feedback answers are inserted into a
 * per-layer or named table and the new record's ID is stored on the point. Daily notes are kept
 * per user per calendar day, updated in place or else inserted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using MapGISCitySvr_Patrol_Standard.Entity;
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using DbPara = Robot.DbPara;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// The handset's patrol tasks (written from the service's calls and the tables the plans and tasks are kept in):
    /// a patroller's sent tasks of the day (CIV_PATROL_TASK, his ID in UserIDs as ",id,"), their points
    /// (CIV_PATROL_TASK_POINT) reached and fed back, the feedback forms of the points' layers (工单设备反馈配置表 and
    /// the fields of 工单表字段配置表; the answers go into the layer's feedback table), and the day's notes (CIV_PATROL_NOTE).
    /// </summary>
    public class MobileTask
    {
        /// <summary>
        /// FetchTasks returns only tasks whose CheckState equals this value; tasks in any other
        /// state never reach the handset.
        /// </summary>
        const string SentState = "已派发";

        #region 任务
        /// <summary>A patroller's sent, unfinished tasks that run now, each with its area.</summary>
        public static ResultData<TaskInfo> FetchCurrentTask(int userID)
        {
            // Empty existIDs and patrolType add no filters, and the two false flags keep tasks
            // with no pipe length and leave Equipment unset.
            return FetchTasks(userID, "", "", false, false);
        }

        /// <summary>The patroller's current tasks that hold a point of that GIS code.</summary>
        public static ResultData<TaskInfo> FetchPatrolTaskByGisCode(int userID, string gisCode)
        {
            ResultData<TaskInfo> result = new ResultData<TaskInfo>();
            if (string.IsNullOrWhiteSpace(gisCode))
            {
                result.ResultMessage = "GIS编号不能为空";
                return result;
            }
            // The patroller's current tasks are fetched first because the point query below covers
            // all tasks; it is only intersected with this list.
            ResultData<TaskInfo> tasks = FetchTasks(userID, "", "", false, false);
            if (tasks.ResultCode != 200)
                return tasks;
            string err;
            // A point matches only when its FieldValue equals the code exactly; distinct keeps one
            // row per task even when the task holds the code at several points.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select distinct TaskID from CIV_PATROL_TASK_POINT where FieldValue = @code", out err, DbParam.New("code", gisCode));
            // A null table gives an empty set, so the answer is then an empty list marked as
            // success rather than a failure.
            HashSet<int> ids = new HashSet<int>(dt == null ? new int[0] : dt.Rows.Cast<DataRow>().Select(r => DBTool.ToInt(r["TaskID"])));
            result.DataList = tasks.DataList.Where(t => ids.Contains(t.ID)).ToList();
            result.Success();
            return result;
        }

        /// <summary>
        /// The patroller's current tasks without their points, leaving out those the handset holds (existIDs), of the
        /// patrol type given (none: all); requireUnbrokenLine keeps the tasks that have pipes to walk.
        /// </summary>
        public static ResultData<TaskInfo> FetchCurrentTaskNoPoints(int userID, string existIDs, string patrolType, bool requireUnbrokenLine)
        {
            return FetchTasks(userID, existIDs, patrolType, requireUnbrokenLine, false);
        }

        /// <summary>As FetchCurrentTaskNoPoints, each task with the equipment (feedback forms) of its plan's layers.</summary>
        public static ResultData<TaskInfo> FetchCurrentTaskNoPointsV2(int userID, string existIDs, string patrolType, bool requireUnbrokenLine)
        {
            return FetchTasks(userID, existIDs, patrolType, requireUnbrokenLine, true);
        }

        /// <summary>
        /// Shared by every task fetch: requireUnbrokenLine adds the pipe filter and withEquipment
        /// fills each task's Equipment. On a bad user ID or a failed query it returns with only a
        /// message set and Success never called; exceptions go to result.Exception.
        /// </summary>
        static ResultData<TaskInfo> FetchTasks(int userID, string existIDs, string patrolType, bool requireUnbrokenLine, bool withEquipment)
        {
            ResultData<TaskInfo> result = new ResultData<TaskInfo>();
            // IDs of zero or below are refused before any query is run.
            if (userID <= 0)
            {
                result.ResultMessage = "用户ID有误";
                return result;
            }
            try
            {
                // UserIDs holds IDs wrapped in commas, so the pattern "%,12,%" matches user 12 but
                // not 112 or 123; this relies on the stored list keeping its outer commas, as
                // ChangePartolMan writes it. The task must also have started and not yet ended at
                // the server's local time.
                List<DbParam> pars = new List<DbParam> { DbParam.New("user", "%," + userID + ",%"), DbParam.New("state", SentState), DbParam.New("now", DateTime.Now) };
                string sql = @"select t.*, a.Name as AreaName from CIV_PATROL_TASK t left join CIV_PATROL_AREA a on t.AreaID = a.ID
                               where (t.IsExist = 1 or t.IsExist is null) and t.CheckState = @state and (t.IsFinish = 0 or t.IsFinish is null)
                               and t.UserIDs like @user and t.StartTime <= @now and t.EndTime >= @now";
                // An existIDs of "5,x,,7" gives [5, 7]: parts that do not parse as a long, or are
                // not above zero, are dropped, and only the parsed numbers are joined into the
                // not-in list.
                List<long> exist = (existIDs ?? "").Split(',').Select(s => { long id; return long.TryParse(s, out id) ? id : 0; }).Where(id => id > 0).ToList();
                if (exist.Count > 0)
                    sql += " and t.ID not in (" + string.Join(",", exist) + ")";
                if (!string.IsNullOrWhiteSpace(patrolType))
                {
                    sql += " and t.PatrolType = @type";
                    pars.Add(DbParam.New("type", patrolType));
                }
                // With requireUnbrokenLine set, tasks whose total pipe length is zero or null are
                // left out.
                if (requireUnbrokenLine)
                    sql += " and t.TotalLenth > 0";
                string err;
                // Ordering by start time and then ID gives a fixed order to tasks that start at
                // the same moment.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by t.StartTime, t.ID", out err, pars);
                // A non-empty err counts as failure even when a table came back.
                if (dt == null || !string.IsNullOrEmpty(err))
                {
                    result.ResultMessage = "查询任务失败:" + err;
                    return result;
                }
                foreach (DataRow row in dt.Rows)
                {
                    // Each row costs one more query for its area in ToTaskInfo, and one more for
                    // equipment when withEquipment is set.
                    TaskInfo task = ToTaskInfo(row);
                    if (withEquipment)
                        task.Equipment = MyPlan.GetfilterEquipmentInfo(task.PlanID.ToString(), task.FilterID);
                    result.DataList.Add(task);
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// Expects the AreaName column that the FetchTasks query adds through its join with
        /// CIV_PATROL_AREA.
        /// </summary>
        static TaskInfo ToTaskInfo(DataRow row)
        {
            TaskInfo task = new TaskInfo();
            task.ID = DBTool.ToInt(row["ID"]);
            task.PlanID = DBTool.ToInt(row["PlanID"]);
            task.Type = DBTool.ToString(row["Type"]);
            task.Code = DBTool.ToString(row["Code"]);
            task.Name = DBTool.ToString(row["Name"]);
            task.CycleID = DBTool.ToInt(row["CycleID"]);
            task.CycleName = DBTool.ToString(row["CycleName"]);
            task.AreaID = DBTool.ToInt(row["AreaID"]);
            task.AreaName = DBTool.ToString(row["AreaName"]);
            // These lists are stored wrapped in commas; trimming gives the handset "3,5" from
            // ",3,5,".
            task.FilterID = DBTool.ToString(row["FilterID"]).Trim(',');
            task.FilterName = DBTool.ToString(row["FilterName"]).Trim(',');
            task.TolenceTime = DBTool.ToInt(row["TolenceTime"]);
            task.Travel = DBTool.ToString(row["Travel"]);
            task.Creator = DBTool.ToString(row["Creator"]);
            task.Station = DBTool.ToString(row["Station"]);
            task.CreateTime = DBTool.ToDateString(row["CreateTime"]);
            task.StartTime = DBTool.ToDateString(row["StartTime"]);
            task.EndTime = DBTool.ToDateString(row["EndTime"]);
            task.UserIDs = DBTool.ToString(row["UserIDs"]).Trim(',');
            task.UserNames = DBTool.ToString(row["UserNames"]).Trim(',');
            task.Description = DBTool.ToString(row["Description"]);
            task.CheckState = DBTool.ToString(row["CheckState"]);
            task.IsSend = DBTool.ToInt(row["IsSend"]);
            task.IsFinish = DBTool.ToInt(row["IsFinish"]);
            task.TotalSum = DBTool.ToInt(row["TotalSum"]);
            task.ArriveSum = DBTool.ToInt(row["ArriveSum"]);
            task.TotalFBSum = DBTool.ToInt(row["TotalFBSum"]);
            task.FeedbackSum = DBTool.ToInt(row["FeedbackSum"]);
            // Lengths are rounded to two decimals, so 12.3456 becomes 12.35.
            task.PipeLenth = Math.Round(DBTool.ToDouble(row["PipeLenth"]), 2);
            task.TotalLength = Math.Round(DBTool.ToDouble(row["TotalLenth"]), 2);
            // With ArriveSum 3 and TotalSum 10 the text starts with "3/10"; the feedback and pipe
            // parts follow in the same "done/total" form.
            task.TaskDesc = "到位数:" + task.ArriveSum + "/" + task.TotalSum + "       反馈数:" + task.FeedbackSum + "/" + task.TotalFBSum
                + "       管线长度:" + task.PipeLenth + "/" + task.TotalLength;
            string err;
            // The area is read again by ID to get its polygons and other fields; an error of this
            // query is ignored.
            DataTable area = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_PATROL_AREA where ID = @id", out err, DbParam.New("id", task.AreaID));
            // Area is never null: when the area row is missing it stays a new AreaInfo with its
            // default values.
            task.Area = new AreaInfo();
            if (area != null && area.Rows.Count > 0)
            {
                DataRow a = area.Rows[0];
                task.Area.ID = task.AreaID;
                task.Area.Name = DBTool.ToString(a["Name"]);
                task.Area.PathPolygon = DBTool.ToString(a["PathPolygon"]);
                task.Area.AreaPolygon = DBTool.ToString(a["AreaPolygon"]);
                task.Area.AreaType = DBTool.ToString(a["AreaType"]);
                task.Area.Station = DBTool.ToString(a["Station"]);
                task.Area.Area = DBTool.ToFloat(a["Area"]);
            }
            return task;
        }

        /// <summary>Hands the task of one patroller (oldMan, a user ID) on to another (newMan): his ID and name in the task's lists.</summary>
        public static ResultWithoutData ChangePartolMan(string taskID, string oldMan, string newMan)
        {
            ResultWithoutData result = new ResultWithoutData();
            // All three inputs are text and are turned into numbers here; IDs and names in the
            // task are matched by position.
            int task = DBTool.ToInt(taskID), oldID = DBTool.ToInt(oldMan), newID = DBTool.ToInt(newMan);
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select UserIDs, UserNames from CIV_PATROL_TASK where ID = @id", out err, DbParam.New("id", task));
            if (dt == null || dt.Rows.Count == 0)
            {
                result.ResultMessage = "任务不存在";
                return result;
            }
            // Both lists are split after trimming the outer commas, so ",3,5," gives ["3","5"];
            // the index found among the IDs is used for the names as well.
            List<string> ids = DBTool.ToString(dt.Rows[0]["UserIDs"]).Trim(',').Split(',').ToList();
            List<string> names = DBTool.ToString(dt.Rows[0]["UserNames"]).Trim(',').Split(',').ToList();
            // Only the first occurrence of the old ID is replaced.
            int index = ids.IndexOf(oldID.ToString());
            string newName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from FLOW_USERS where 用户ID = @id", out err, DbParam.New("id", newID)));
            // The new name comes from FLOW_USERS; a user with no name there is treated as not
            // existing.
            if (index < 0 || string.IsNullOrEmpty(newName))
            {
                result.ResultMessage = index < 0 ? "原巡检人员不在任务中" : "新巡检人员不存在";
                return result;
            }
            ids[index] = newID.ToString();
            // When the names list is shorter than the IDs list, only the ID is changed.
            if (index < names.Count)
                names[index] = newName;
            // Both lists are written back wrapped in commas, keeping the ",id," form that
            // FetchTasks matches with like.
            DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_TASK set UserIDs = @ids, UserNames = @names where ID = @id", out err,
                DbParam.New("ids", "," + string.Join(",", ids) + ","), DbParam.New("names", "," + string.Join(",", names) + ","), DbParam.New("id", task));
            if (!string.IsNullOrEmpty(err))
                return result.Exception(new Exception(err));
            return result.Success();
        }

        /// <summary>Finishes a task.</summary>
        public static ResultWithoutData FinishTask(int id)
        {
            ResultWithoutData result = new ResultWithoutData();
            string err;
            // Deleted tasks (IsExist neither 1 nor null) are not finished. A count of zero, from a
            // missing task or a failed command, gives a failure carrying err; finishing a task
            // that is already finished still counts its row and succeeds.
            int count = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_TASK set IsFinish = 1 where ID = @id and (IsExist = 1 or IsExist is null)", out err, DbParam.New("id", id));
            if (count <= 0)
            {
                result.ResultMessage = "任务不存在:" + err;
                return result;
            }
            return result.Success();
        }
        #endregion

        #region 巡检点
        /// <summary>The task's points, with the names of who reached and fed them back.</summary>
        public static ResultData<KeyPoint> FetchKeyPoints(int taskID)
        {
            ResultData<KeyPoint> result = new ResultData<KeyPoint>();
            try
            {
                // ReadPoints throws when its query fails, and the catch turns that into
                // result.Exception.
                result.DataList = ReadPoints(taskID);
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// Shared by all point fetches; unlike the public methods it throws instead of returning a
        /// result on a failed query.
        /// </summary>
        static List<KeyPoint> ReadPoints(int taskID)
        {
            string err;
            // The names come from left joins, so a point nobody has reached or fed back is still
            // returned, with the joined name null in the row.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select p.*, a.名称 as ArriveManName, f.名称 as FeedbackManName from CIV_PATROL_TASK_POINT p
                left join FLOW_USERS a on p.ArriveMan = a.用户ID left join FLOW_USERS f on p.FeedbackMan = f.用户ID where p.TaskID = @id order by p.ID", out err, DbParam.New("id", taskID));
            if (dt == null)
                throw new Exception("查询巡检点失败:" + err);
            List<KeyPoint> points = new List<KeyPoint>();
            int index = 0;
            foreach (DataRow row in dt.Rows)
            {
                KeyPoint p = new KeyPoint();
                p.ID = DBTool.ToInt(row["ID"]);
                // Index is the point's 1-based position in ID order, not a stored value: the third
                // point read gets 3, and it shifts when an earlier point is removed.
                p.Index = ++index;
                p.Type = DBTool.ToInt(row["Type"]);
                p.TaskID = taskID;
                p.LayerName = DBTool.ToString(row["LayerName"]);
                p.GisLayer = DBTool.ToString(row["GisLayer"]);
                p.FieldName = DBTool.ToString(row["FieldName"]);
                p.FieldValue = DBTool.ToString(row["FieldValue"]);
                p.Position = DBTool.ToString(row["Position"]);
                p.Geom = DBTool.ToString(row["Geom"]);
                p.Lenth = DBTool.ToDouble(row["Lenth"]);
                p.IsArrive = DBTool.ToInt(row["IsArrive"]);
                p.ArriveMan = DBTool.ToInt(row["ArriveMan"]);
                p.ArriveManName = DBTool.ToString(row["ArriveManName"]);
                p.ArriveTime = DBTool.ToDateString(row["ArriveTime"]);
                p.IsFeedback = DBTool.ToInt(row["IsFeedback"]);
                p.FeedbackMan = DBTool.ToInt(row["FeedbackMan"]);
                p.FeedbackManName = DBTool.ToString(row["FeedbackManName"]);
                p.FeedbackTime = DBTool.ToDateString(row["FeedbackTime"]);
                p.FeedbackID = DBTool.ToInt(row["FeedbackID"]);
                p.Remark = DBTool.ToString(row["Remark"]);
                // The table's Class column is read into KClass.
                p.KClass = DBTool.ToString(row["Class"]);
                p.Radius = DBTool.ToInt(row["Radius"]);
                points.Add(p);
            }
            return points;
        }

        /// <summary>The task's points as JSON, gzipped and in Base64 (the handset's download of a large task).</summary>
        public static ResultData<string> FetchPointsByZip(int taskID)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                // The point list is serialized, encoded as UTF-8, gzipped and turned into Base64,
                // giving one string that is the only item of DataList.
                result.DataList.Add(Convert.ToBase64String(GZip(JsonConvert.SerializeObject(ReadPoints(taskID)))));
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>The task's points as gzipped JSON.</summary>
        public static Stream FetchPointsWithGZip(int taskID)
        {
            // Unlike FetchPointsByZip, this serializes the whole ResultData, so the stream also
            // carries the result code and message; a failed read gives a zipped failure result
            // rather than an exception.
            return new MemoryStream(GZip(JsonConvert.SerializeObject(FetchKeyPoints(taskID))));
        }

        /// <summary>The states (reached, fed back) of the points of the patroller's current tasks, as gzipped JSON.</summary>
        public static Stream FetchPointStateByGZip(int userID)
        {
            // A stream is returned even when the task fetch fails; it then holds a zipped result
            // with that message.
            ResultData<KeyPoint> result = new ResultData<KeyPoint>();
            ResultData<TaskInfo> tasks = FetchTasks(userID, "", "", false, false);
            if (tasks.ResultCode != 200)
            {
                result.ResultMessage = tasks.ResultMessage;
            }
            else
            {
                foreach (TaskInfo task in tasks.DataList)
                {
                    // Each point is cut down to its ID, task, flags and times to keep the payload
                    // small; an exception from ReadPoints is not caught here and leaves the
                    // method.
                    result.DataList.AddRange(ReadPoints(task.ID).Select(p => new KeyPoint { ID = p.ID, TaskID = p.TaskID, IsArrive = p.IsArrive, IsFeedback = p.IsFeedback, ArriveTime = p.ArriveTime, FeedbackTime = p.FeedbackTime }));
                }
                result.Success();
            }
            return new MemoryStream(GZip(JsonConvert.SerializeObject(result)));
        }

        /// <summary>
        /// Compresses the UTF-8 bytes of the text with gzip and returns the whole compressed
        /// buffer.
        /// </summary>
        static byte[] GZip(string text)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The GZipStream is disposed before ms.ToArray because disposing writes the last
                // block and the gzip trailer; MemoryStream.ToArray still works after its stream is
                // closed.
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>A point reached by the patroller at that time (none: now); the task's count of reached points follows.</summary>
        public static ResultWithoutData ArriveKeyPoint(int id, int userID, string arriveTime)
        {
            ResultWithoutData result = new ResultWithoutData();
            DateTime time;
            // A null, empty or unreadable time falls back to the server's present time.
            if (!DateTime.TryParse(arriveTime, out time))
                time = DateTime.Now;
            string err;
            // The task ID is read first, both to check that the point exists and to recount that
            // task afterwards.
            object task = DatabaseHelper.Instance.ExecuteScalar("select TaskID from CIV_PATROL_TASK_POINT where ID = @id", out err, DbParam.New("id", id));
            if (task == null || task == DBNull.Value)
            {
                result.ResultMessage = "巡检点不存在";
                return result;
            }
            // The IsArrive guard keeps the first patroller and time; a second arrival changes
            // nothing but still succeeds and still recounts.
            DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_TASK_POINT set IsArrive = 1, ArriveMan = @user, ArriveTime = @time where ID = @id and (IsArrive = 0 or IsArrive is null)", out err,
                DbParam.New("user", userID), DbParam.New("time", time), DbParam.New("id", id));
            if (!string.IsNullOrEmpty(err))
                return result.Exception(new Exception(err));
            // The task is recounted after every arrival, and an error of the recount is not
            // checked.
            CountTask(DBTool.ToInt(task));
            return result.Success();
        }

        /// <summary>Points reached offline, sent together.</summary>
        public static ResultWithoutData ArriveKeyPoints(int userID, List<ArrivedTask> taskList)
        {
            ResultWithoutData result = new ResultWithoutData();
            if (taskList == null || taskList.Count == 0)
            {
                result.ResultMessage = "没有到位信息";
                return result;
            }
            List<string> failed = new List<string>();
            // Each point is handled on its own, so a failure does not stop the rest and the points
            // reached before it stay reached.
            foreach (ArrivedTask arrived in taskList)
            {
                ResultWithoutData one = ArriveKeyPoint(arrived.ID, userID, arrived.ArriveTime);
                if (one.ResultCode != 200)
                    failed.Add(arrived.ID + ":" + one.ResultMessage);
            }
            if (failed.Count > 0)
            {
                // Failures are listed as "id:message" joined by ";", for example the entries for
                // points 7 and 9 in one string.
                result.ResultMessage = string.Join(";", failed);
                return result;
            }
            return result.Success();
        }

        /// <summary>The task's counts of reached and fed back points (points of type 1) and the pipe walked (type 2, reached).</summary>
        static void CountTask(int taskID)
        {
            string err;
            DatabaseHelper.Instance.ExecuteNonQuery(@"update CIV_PATROL_TASK set
                ArriveSum = (select count(*) from CIV_PATROL_TASK_POINT where TaskID = @id and Type = 1 and IsArrive = 1),
                FeedbackSum = (select count(*) from CIV_PATROL_TASK_POINT where TaskID = @id and Type = 1 and IsFeedback = 1),
                PipeLenth = (select isnull(sum(Lenth), 0) from CIV_PATROL_TASK_POINT where TaskID = @id and Type = 2 and IsArrive = 1)
                where ID = @id", out err, DbParam.New("id", taskID));
        }
        #endregion

        #region 反馈
        /// <summary>
        /// The feedback form of a filter (equipment) of the plan: the fields of its feedback table, as the plan's
        /// equipment (MyPlan.GetfilterEquipmentInfo) gives them.
        /// </summary>
        public static ResultData<FeedbackDicItem> FetchFeedbackDicItems(int planID, int filterID)
        {
            ResultData<FeedbackDicItem> result = new ResultData<FeedbackDicItem>();
            try
            {
                // The filter must be one of the plan's equipment; an empty list ends with a
                // failure message before any field is read.
                List<工单设备反馈配置表> equipment = MyPlan.GetfilterEquipmentInfo(planID.ToString(), filterID.ToString());
                if (equipment.Count == 0)
                {
                    result.ResultMessage = "计划中没有该设备";
                    return result;
                }
                // The form's fields are the getMe list MyPlan.FetchFeedbackItem gives for the
                // filter, one FeedbackDicItem per field.
                foreach (工单表字段配置表 field in MyPlan.FetchFeedbackItem(filterID.ToString()).getMe)
                {
                    result.DataList.Add(new FeedbackDicItem
                    {
                        ID = field.ID,
                        FilterID = filterID,
                        Name = field.Name,
                        FeedbackType = field.形态,
                        DefaultValues = string.IsNullOrEmpty(field.预设值) ? field.配置信息 : field.预设值,
                        IsEnable = 1,
                        IsRequired = field.只读,
                        OrderID = field.显示顺序
                    });
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// A point's feedback: the answers (field name, value) go into the feedback table of the point's layer
        /// (工单设备反馈配置表.反馈表名) with the point's GIS layer, code and position, the patroller and the time; the
        /// point is then fed back with that record.
        /// </summary>
        public static ResultWithoutData Feedback(int pointID, int userID, List<FeedbackItem> items)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string err;
                DataTable point = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_PATROL_TASK_POINT where ID = @id", out err, DbParam.New("id", pointID));
                if (point == null || point.Rows.Count == 0)
                {
                    result.ResultMessage = "巡检点不存在";
                    return result;
                }
                DataRow p = point.Rows[0];
                // A row matching the point's layer name is preferred over one matching only its
                // GIS layer, and the lowest ID wins among equals; top 1 keeps a single table name.
                string table = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select top 1 反馈表名 from 工单设备反馈配置表 where 图层名称 = @layer or GIS图层 = @gis order by case when 图层名称 = @layer then 0 else 1 end, ID", out err,
                    DbParam.New("layer", DBTool.ToString(p["LayerName"])), DbParam.New("gis", DBTool.ToString(p["GisLayer"]))));
                // A missing configuration and a named table that does not exist in the database
                // both give the same failure.
                if (string.IsNullOrEmpty(table) || !DatabaseHelper.Instance.ExistTable(table, out err))
                {
                    result.ResultMessage = "该设备没有配置反馈表";
                    return result;
                }
                string man = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from FLOW_USERS where 用户ID = @id", out err, DbParam.New("id", userID)));
                DateTime now = DateTime.Now;
                // The five fixed columns go in first; answers of the same names are then skipped
                // by the Exists check, so the handset cannot override the layer, code, position,
                // patroller or time.
                List<DbPara> values = new List<DbPara>
                {
                    DbPara.New("GIS图层", DBTool.ToString(p["GisLayer"])),
                    DbPara.New("GIS编号", DBTool.ToString(p["FieldValue"])),
                    DbPara.New("GIS坐标", DBTool.ToString(p["Position"])),
                    DbPara.New("反馈人", man),
                    DbPara.New("反馈时间", now)
                };
                foreach (FeedbackItem item in items ?? new List<FeedbackItem>())
                {
                    // Blank names are skipped, and for repeated names only the first value is
                    // kept.
                    if (string.IsNullOrWhiteSpace(item.Name) || values.Exists(v => v.Name == item.Name))
                        continue;
                    // Unlike PatrolPointFeedback, a name that is not a column of the table stops
                    // the whole feedback before anything is inserted.
                    if (!DatabaseHelper.Instance.ExistColumn(table, item.Name, out err))
                    {
                        result.ResultMessage = "反馈表中没有字段:" + item.Name;
                        return result;
                    }
                    // Null answers are stored as empty strings.
                    values.Add(DbPara.New(item.Name, item.Value ?? ""));
                }
                // An ID of zero or below is taken as a failed insert, and the point is then left
                // unchanged.
                int feedbackID = DatabaseHelper.Instance.InsertAndReturnID(table, values.ToArray());
                if (feedbackID <= 0)
                {
                    result.ResultMessage = "保存反馈失败";
                    return result;
                }
                // The same now is stored as the record's time and as the point's FeedbackTime; the
                // task to recount is the point's TaskID read above.
                return SetFeedback(pointID, DBTool.ToInt(p["TaskID"]), userID, feedbackID, now);
            }
            catch (Exception ex)
            {
                return result.Exception(ex);
            }
        }

        /// <summary>A point fed back through a form saved elsewhere (its record, feedbackID).</summary>
        public static ResultWithoutData FeedbackTask(int id, int userID, int feedbackID)
        {
            string err;
            // The point's task ID is read both to check that the point exists and for the recount
            // done in SetFeedback; feedbackID is stored as given.
            object task = DatabaseHelper.Instance.ExecuteScalar("select TaskID from CIV_PATROL_TASK_POINT where ID = @id", out err, DbParam.New("id", id));
            if (task == null || task == DBNull.Value)
            {
                ResultWithoutData result = new ResultWithoutData();
                result.ResultMessage = "巡检点不存在";
                return result;
            }
            return SetFeedback(id, DBTool.ToInt(task), userID, feedbackID, DateTime.Now);
        }

        /// <summary>
        /// Unlike ArriveKeyPoint there is no guard on IsFeedback, so a later feedback replaces the
        /// patroller, time and record ID of the earlier one; the task is recounted afterwards.
        /// </summary>
        static ResultWithoutData SetFeedback(int pointID, int taskID, int userID, int feedbackID, DateTime time)
        {
            ResultWithoutData result = new ResultWithoutData();
            string err;
            DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_TASK_POINT set IsFeedback = 1, FeedbackMan = @user, FeedbackTime = @time, FeedbackID = @fb where ID = @id", out err,
                DbParam.New("user", userID), DbParam.New("time", time), DbParam.New("fb", feedbackID), DbParam.New("id", pointID));
            if (!string.IsNullOrEmpty(err))
                return result.Exception(new Exception(err));
            CountTask(taskID);
            return result.Success();
        }

        /// <summary>
        /// A point's feedback through a feedback form (the table it names and its fields, as the case forms post
        /// them); answers the new record's ID.
        /// </summary>
        public static Results<int> PatrolPointFeedback(int userId, int taskPointId, TelnoDex.FeedbackData feedbackData)
        {
            Results<int> result = new Results<int>();
            // Status codes are "0000" for success, "0001" for empty or unusable input and "0002"
            // when saving or marking the point fails.
            if (feedbackData == null || string.IsNullOrWhiteSpace(feedbackData.TableName) || feedbackData.DataParam == null)
            {
                result.say = new Status("0001", "反馈数据为空");
                return result;
            }
            List<FeedbackItem> items = new List<FeedbackItem>();
            // A null Values list is treated as empty, so the form answers then come only from
            // DefaultParam.
            foreach (TelnoDex.TableValue value in feedbackData.DataParam.flowNodeMeta.Values ?? new List<TelnoDex.TableValue>())
                items.Add(new FeedbackItem { Name = value.FieldName, Value = value.FieldValue });
            if (!string.IsNullOrWhiteSpace(feedbackData.DefaultParam))
            {
                // DefaultParam is XML whose EnumItem child elements carry FieldName and FieldValue
                // attributes; they are added after the form's answers, so a form answer of the
                // same name is kept instead.
                foreach (System.Xml.Linq.XElement item in System.Xml.Linq.XElement.Parse(feedbackData.DefaultParam).Elements("EnumItem"))
                    items.Add(new FeedbackItem { Name = (string)item.Attribute("FieldName"), Value = (string)item.Attribute("FieldValue") });
            }
            string err;
            if (!DatabaseHelper.Instance.ExistTable(feedbackData.TableName, out err))
            {
                result.say = new Status("0001", "反馈表不存在:" + feedbackData.TableName);
                return result;
            }
            List<DbPara> values = new List<DbPara>();
            foreach (FeedbackItem item in items)
            {
                // Unlike Feedback, names that are not columns of the table are skipped silently,
                // and no fixed GIS or patroller columns are added.
                if (string.IsNullOrWhiteSpace(item.Name) || values.Exists(v => v.Name == item.Name) || !DatabaseHelper.Instance.ExistColumn(feedbackData.TableName, item.Name, out err))
                    continue;
                values.Add(DbPara.New(item.Name, item.Value ?? ""));
            }
            // When no answer survives the filtering, nothing is inserted.
            if (values.Count == 0)
            {
                result.say = new Status("0001", "反馈数据为空");
                return result;
            }
            int id = DatabaseHelper.Instance.InsertAndReturnID(feedbackData.TableName, values.ToArray());
            // FeedbackTask marks the point only after the insert; if the point is missing, the
            // record stays inserted and the answer carries "0002" with its message.
            ResultWithoutData set = id > 0 ? FeedbackTask(taskPointId, userId, id) : null;
            if (set == null || set.ResultCode != 200)
            {
                result.say = new Status("0002", set == null ? "保存反馈失败" : set.ResultMessage);
                return result;
            }
            // The new record's ID is the only item of getMe.
            result.getMe.Add(id);
            result.say = new Status("0000", "");
            return result;
        }
        #endregion

        #region 日志
        /// <summary>The patroller's note of today (CIV_PATROL_NOTE).</summary>
        public static ResultData<NoteInfo> FetchTodayNote(int userID)
        {
            ResultData<NoteInfo> result = new ResultData<NoteInfo>();
            string err;
            // Today runs from midnight to the next midnight by the server's local time; more than
            // one note of the day can come back, ordered by ID.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select n.*, u.名称 as UserName from CIV_PATROL_NOTE n left join FLOW_USERS u on n.UserID = u.用户ID
                where n.UserID = @user and n.NoteTime >= @day and n.NoteTime < @next order by n.ID", out err,
                DbParam.New("user", userID), DbParam.New("day", DateTime.Today), DbParam.New("next", DateTime.Today.AddDays(1)));
            if (dt == null)
            {
                result.ResultMessage = err;
                return result;
            }
            result.DataList = dt.Rows.Cast<DataRow>().Select(ToNote).ToList();
            result.Success();
            return result;
        }

        /// <summary>The patroller's note of today, written or replaced (userID a user's ID).</summary>
        public static ResultWithoutData ReportTodayNoteRemark(string userID, string detail, string remark)
        {
            ResultWithoutData result = new ResultWithoutData();
            int user = DBTool.ToInt(userID);
            if (user <= 0)
            {
                result.ResultMessage = "用户ID有误";
                return result;
            }
            string err;
            // The update comes first; a count of zero, meaning no note today, leads to an insert
            // with the present time as NoteTime. When several notes of the day exist, all of them
            // get the same text.
            int count = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_NOTE set Detail = @detail, Remark = @remark where UserID = @user and NoteTime >= @day and NoteTime < @next", out err,
                DbParam.New("detail", detail ?? ""), DbParam.New("remark", remark ?? ""), DbParam.New("user", user), DbParam.New("day", DateTime.Today), DbParam.New("next", DateTime.Today.AddDays(1)));
            if (count <= 0)
            {
                DatabaseHelper.Instance.ExecuteNonQuery("insert into CIV_PATROL_NOTE (UserID, NoteTime, Detail, Remark) values (@user, @time, @detail, @remark)", out err,
                    DbParam.New("user", user), DbParam.New("time", DateTime.Now), DbParam.New("detail", detail ?? ""), DbParam.New("remark", remark ?? ""));
            }
            // After an insert, err holds that command's error and no longer the update's.
            if (!string.IsNullOrEmpty(err))
                return result.Exception(new Exception(err));
            return result.Success();
        }

        /// <summary>All patrollers' notes, a page of them (pageNum from 1) in the order given (a column of CIV_PATROL_NOTE; none: newest first).</summary>
        public ResultData<NoteInfo> FetchPatrolNotes(int pageSize, int pageNum, string sortFields, string direction)
        {
            ResultData<NoteInfo> result = new ResultData<NoteInfo>();
            string err;
            string order = "NoteTime";
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                // The sort field must be the name of an existing column of CIV_PATROL_NOTE before
                // it is placed in brackets in the SQL.
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_NOTE", sortFields, out err))
                {
                    result.ResultMessage = "排序字段不存在:" + sortFields;
                    return result;
                }
                order = sortFields;
            }
            // With no sort field the order is newest first; with one it is descending only when
            // direction is "desc" in any case, otherwise ascending.
            bool desc = string.IsNullOrWhiteSpace(sortFields) || "desc".Equals(direction, StringComparison.OrdinalIgnoreCase);
            // ID is the second key, so rows with equal sort values keep a fixed order across
            // pages.
            string sql = "select n.*, u.名称 as UserName from CIV_PATROL_NOTE n left join FLOW_USERS u on n.UserID = u.用户ID order by n.[" + order + "]" + (desc ? " desc" : "") + ", n.ID";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            if (dt == null)
            {
                result.ResultMessage = err;
                return result;
            }
            IEnumerable<DataRow> rows = dt.Rows.Cast<DataRow>();
            // pageSize 20 with pageNum 3 skips 40 rows and returns rows 41 to 60; a zero or
            // negative value in either returns every note.
            if (pageSize > 0 && pageNum > 0)
                rows = rows.Skip(pageSize * (pageNum - 1)).Take(pageSize);
            result.DataList = rows.Select(ToNote).ToList();
            result.Success();
            return result;
        }

        /// <summary>
        /// Expects the UserName column that the queries of both note fetches add through their join
        /// with FLOW_USERS.
        /// </summary>
        static NoteInfo ToNote(DataRow row)
        {
            return new NoteInfo
            {
                ID = DBTool.ToInt(row["ID"]),
                UserID = DBTool.ToInt(row["UserID"]),
                UserName = DBTool.ToString(row["UserName"]),
                NoteTime = DBTool.ToDateString(row["NoteTime"]),
                Detail = DBTool.ToString(row["Detail"]),
                Remark = DBTool.ToString(row["Remark"])
            };
        }
        #endregion
    }
}
