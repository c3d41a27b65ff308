/*
 * Creates an ad-hoc patrol task ("临时") from a list of selected event records and reports the
 * outcome through the status fields of a ResultsEx. Each event row supplies a GIS layer, feature
 * number and position that become one key point. Then the task row is inserted and receives a
 * generated code, the filter layer link and its points are stored, and totals and station data are
 * updated last. Every statement is built as SQL text, with values escaped by SqlText and table
 * names bracketed by SqlName. Several lookup failures only set an error status and let the insert
 * go ahead.
 */
using MapGISCitySvr_Patrol_Standard;
using MapGISCitySvr_Patrol_Standard.Module;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.ELNOTOR.DAL
{
    public class TaskOper
    {
        /// <summary>
        /// Only the say fields of the result are set here: errMsg and statusCode report the
        /// outcome, and an unset statusCode accompanies success.
        /// </summary>
        public static ResultsEx<string> InsertTempTask(string name, int cycleID, int areaID, string filterIDs, string travel, string startTime,
                                                    string endTime, string userIDs, int creatorID, string description, string planType, string userNames, List<Model.TempTask> data)
        {
            ResultsEx<string> taskID = new ResultsEx<string>();
            List<KeyPointInfo> keyPList = new List<KeyPointInfo>();
            string error = "";
            for (int i = 0; i < data.Count; i++)
            {
                KeyPointInfo info = new KeyPointInfo();
                // The table name comes from the caller, so it is bracketed. The first matching row
                // is taken, and the query is assumed to return one.
                string sqlText = $"select * from {SqlName(data[i].tableName)} where ID = '{SqlText(Convert.ToString(data[i].id))}'";
                DataRow row = DatabaseHelper.Instance.ExecuteDataTable(sqlText).Rows[0];
                string layerName = row["GIS图层"].ToString();
                string strNum = row["GIS编号"].ToString();
                string position = row["GIS坐标"].ToString();
                string eventNum = row["事件编号"].ToString();
                // This check runs before any write. One event with no GIS layer therefore aborts
                // the whole call and nothing is stored.
                if (string.IsNullOrEmpty(layerName))
                {
                    taskID.say.errMsg = eventNum+"该事件没有关联的GIS设备，请重新选择！";
                    taskID.say.statusCode = "1005";
                    return taskID;
                }
                var point = new KeyPointEx()
                {
                    FiledName = "编号",
                    FiledVal = strNum,
                    LayerName = layerName,
                    GisLayer = layerName,
                    Type = 1,
                    position = position
                };
                // Each event contributes exactly one point, so nPntCount is always 1 here.
                info.keyPointList.Add(point);
                info.nPntCount = info.keyPointList.Count;
                keyPList.Add(info);
            }
            string areaName = "";
            // The first cycle row overrides the cycleID argument, and its name is stored as
            // CycleName.
            string sql = $"select top 1 * from CIV_PATROL_CYCLE";
            DataTable cycleTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref error);
            areaName = cycleTable.Rows[0]["name"].ToString();
            cycleID = Convert.ToInt32(cycleTable.Rows[0]["ID"]);
            string userName = "";
            sql = @"select 名称 from FLOW_USERS where 用户ID = " + creatorID;
            try
            {
                userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            }
            catch (Exception ex)
            {
                // The failure is recorded, but the method goes on with an empty creator name.
                taskID.say.statusCode = "1004";
                taskID.say.errMsg = "查询创建人姓名失败";
            }

            //赋站点权限信息
            var result = MyPlan.FetchPlanStationList(Convert.ToString(creatorID), "");
            // A station list of [3,7] becomes ",3,7,", which keeps each ID delimited on both
            // sides. A null result gives "".
            var stationids = result != null ? "," + string.Join(",", result.getMe) + "," : "";
            string realUserIDs = userIDs;
            string realUserNames = userNames;
            var filterStr = string.Concat(",", filterIDs);
            var shortFilterNames = ",";
            // filterIDs must be non-empty and end in one separator. For example, "2,5," gives
            // filterStr ",2,5," for the task row and "2,5" for the lookups.
            filterIDs = filterIDs.Substring(0, filterIDs.Length - 1);
            if (filterIDs.Length == 1)
            {
                sql = @"select 图层名称 from 工单设备反馈配置表 where ID = '" + SqlText(filterIDs) + "'";
                try
                {
                    string shortFilterName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                    shortFilterNames = shortFilterNames + shortFilterName + ",";
                }
                catch (Exception ex)
                {
                    taskID.say.errMsg = "查询设备名称出错:" + ex.Message;
                    taskID.say.statusCode = "1004";
                }
            }
            else
            {
                string[] filterIDArr = filterIDs.Split(',');
                for (int i = 0; i < filterIDArr.Length; i++)
                {
                    sql = @"select 图层名称 from 工单设备反馈配置表 where ID = '" + SqlText(filterIDArr[i]) + "'";
                    try
                    {
                        string shortFilterName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                        // The names build up in the same comma-wrapped form, for example ",A,B,".
                        // A failed lookup adds nothing but sets status 1004.
                        shortFilterNames = shortFilterNames + shortFilterName + ",";
                    }
                    catch (Exception ex)
                    {
                        taskID.say.errMsg = "查询设备名称出错:" + ex.Message;
                        taskID.say.statusCode = "1004";
                    }
                }
            }
            // The trailing select @@IDENTITY returns the new task ID from the same batch.
            sql = string.Format(@"insert into CIV_PATROL_TASK (PlanID,Type,Name,CycleID,CycleName,AreaID,FilterID,FilterName,TolenceTime,Travel,StartTime,EndTime,CheckState,CheckID,UserIDs,UserNames,IsSend,IsFinish,ArriveSum,FeedbackSum,PipeLenth,CreateTime,Creator,Station,Description,IsExist) values (0,'临时','{0}',{1},'{2}',{3},'{4}','{5}',1,'{6}','{7}','{8}','已派发',0,'{9}','{10}',1,0,0,0,0,getdate(),'{11}','{12}','{13}',1);select @@IDENTITY", SqlText(name), cycleID, SqlText(areaName), areaID, SqlText(filterStr), SqlText(shortFilterNames), SqlText(travel), SqlText(startTime), SqlText(endTime), SqlText(realUserIDs), SqlText(realUserNames), SqlText(userName), SqlText(stationids), SqlText(description));
            long count = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref error));
            // A positive identity means the insert succeeded, and the steps below all key on that
            // ID.
            if (count > 0)
            {
                var task = new MapGISCitySvr_Patrol_Standard.Module.TaskInfoEx()
                {
                    ID = DBTool.ToInt(count)
                };
                // The code depends on the new ID, so it can only be written after the insert.
                string code = task.GetCode(planType);
                sql = $@"update CIV_PATROL_TASK set Code = '{SqlText(code)}' where Id ={count}";
                var j = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                if (j > 0)
                {
                    ///任务添加成功，更新过滤图层表
                    sql = $"insert into CIV_PATROL_PLAN_LAYERS(TaskID,LayerID) values ({count},'{SqlText(filterIDs)}')";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error);
                    taskID.say.errMsg = "添加成功";
                }
                else
                {
                    taskID.say.errMsg = "添加失败";
                    taskID.say.statusCode = "1001";
                }
                try
                {
                    var oper = new PatrolOper();
                    long cnt = 0;
                    double tot = 0.0;
                    // This clears any points already stored under this task ID before the points
                    // are inserted again.
                    sql = "delete from CIV_PATROL_TASK_POINT where TaskID =" + count;
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error);
                    foreach (var item in keyPList)
                    {
                        // cnt ends up equal to data.Count. tot adds dPipeLen, which this method
                        // never assigns.
                        cnt += item.nPntCount;
                        tot += item.dPipeLen;
                        foreach (var pointItem in item.keyPointList)
                        {
                            pointItem.PlanID = Convert.ToInt32(count);
                            oper.InsertKeyPointRcd(pointItem); ;
                        }
                    }
                    // The feedback table configured for the "关键点" layer is applied to every point
                    // of the task.
                    string feedbackTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 反馈表名 from [工单设备反馈配置表] where [图层名称]='关键点'"));
                    string sqlforFeedback = $"update CIV_PATROL_TASK_POINT set [feedbackTable] = '{SqlText(feedbackTableName)}' where TaskID = '{count}'";
                    DatabaseHelper.Instance.ExecuteNonQuery(sqlforFeedback);
                    // TotalFBSum counts the type-1 points whose Class is null or non-zero. Because
                    // of the left join it becomes null when no point qualifies.
                    sql = $@"update CIV_PATROL_TASK set TotalSum ={cnt},TotalLenth={tot},TotalFBSum = t2.总数量 from CIV_PATROL_TASK t1 left join
                                         (select count(lenth) as 总数量, TaskID from CIV_PATROL_TASK_POINT where type = 1 and (Class != 0 or Class is null) group by TaskID) t2 on (t1.ID = t2.TaskID)
                                         where t1.ID ={count}";
                    // Any error from the totals update is ignored and does not change the result.
                    try { var k = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error); } catch (Exception ex) { }
                }
                catch (Exception e)
                {
                    // Only the message changes here, and statusCode keeps any value set earlier.
                    taskID.say.errMsg = "插入KeyPoint信息出错: " + e.Message;
                }
                // The station update runs whenever the task row exists, even if the code update
                // failed.
                MyPlan.UpdateTaskStation(count.ToString());
            }
            else
            {
                taskID.say.errMsg = "添加失败";
                taskID.say.statusCode = "1001";
            }
            return taskID;
        }

        /// <summary>
        /// Doubles single quotes for embedding inside a quoted SQL literal, so O'Neil becomes
        /// O''Neil. Null passes through unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Brackets each dot-separated name part. Existing brackets are removed first and "]" is
        /// doubled, so "dbo.[Event]" becomes "[dbo].[Event]" and "a]b" becomes "[a]]b]".
        /// </summary>
        private static string SqlName(string value)
        {
            if (value == null) return null;
            string[] parts = value.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.StartsWith("[") && part.EndsWith("]") && part.Length >= 2)
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }
    }
}
