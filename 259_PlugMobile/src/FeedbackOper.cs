/*
 * Records a mobile patrol inspection feedback against the task that is active now, and marks the
 * reported piece of equipment as inspected. Feedback pulls the flow ID and equipment keys from the
 * submitted items and finds the task. It writes each plain item as a PATROL_FBRESULTS row, hands
 * media items to MobileThread, and then updates the task's ISFEEDBACK state: through a stored
 * procedure on SQL Server, otherwise through setTaskFeedbacked. A separate path (autoReportEvents,
 * fillAttDictionary, reportEvent) compares feedback rows against PATROLFEEDBACKWORDS trigger rules
 * and raises events through the callback given to the constructor. That path relies on the
 * instance fields tableName, planID, items, userID and eventSource being set beforehand.
 */
using DatabaseDAL;
using MelveTec.Membership;
using Peldavia_MapGISCitySvr_Mobile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Data.SqlClient;
using System.Data.Common;
using CIVClient;

namespace Plug.Mobile
{
    /// <summary>
    /// 反馈操作
    /// </summary>
    public class FeedbackOper
    {
        /// <summary>
        /// Text describing the triggered condition, built by autoReportEvents and read by
        /// reportEvent for both the event content and the callback argument.
        /// </summary>
        private  string eventSituation=null;
        private string position =null;
        private string roadname =null;
        private string tableName =null;
        private string planID =null;
        private int userID;
        private string eventSource = null;
        /// <summary>
        /// The matched rule's 事件描述 value; reportEvent uses it as the key into eventWords, so it
        /// must match a WORDDETAIL value.
        /// </summary>
        private object caseName = null;
        private DataTable items = null;
        /// <summary>
        /// Filled lazily on the first reportEvent call of this instance; holds the plan row's
        /// linked columns except 区域 and 位置.
        /// </summary>
        private Dictionary<string, object> attDictionary = null;
        /// <summary>
        /// Static, so one WORDDETAIL-to-FLOWID map is loaded once and shared by every instance for
        /// the life of the process.
        /// </summary>
        private static Dictionary<object, int> eventWords=null;
        //声明回调函数
        private ReportEventHandle reportEventHandle = null;
        /// <summary>
        /// The callback is stored as is and invoked only from reportEvent.
        /// </summary>
        public FeedbackOper(ReportEventHandle reportEventHandle)
        {
            this.reportEventHandle = reportEventHandle;
        }

        /// <summary>
        /// 将值转为SQL字符串常量中可用的文本(单引号转义)
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        private static string sqlValue(object value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal; for
            // example O'Neil becomes O''Neil. A null object converts to an empty string, so null
            // values are written as ''.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 根据反馈的设备类型与设备对象ID将任务的设备巡检状态修改
        /// 已巡检设备在字段ISFEEDBACK值设为1
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="layerName">设备类型</param>
        /// <param name="pipeId">设备对象ID</param>
        /// <returns></returns>
        private int setTaskFeedbacked(int taskId, string layerName, string pipeId)
        {
            // Any failure returns -1. That includes no plan equipment row (dr stays null), a
            // missing ISFEEDBACK entry, or no match, where layerIndex ends at the total entity
            // count and the array write throws. Callers treat -1 as "already fed back".
            try
            {
                //取出该任务所属计划包含的设备
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT e.* FROM PATROL_TASKUNIT t,PATROL_PLANFLOW f,PATROL_PLANTBL p,PATROL_EQUIPS e WHERE t.Task_ID=" + taskId +
                    " AND t.PlanFlowID=f.id AND p.id=f.Plan_ID AND e.id=p.EQUIP_ENTITYIDS");

                //从计划包含设备中过滤出反馈的
                DataRow dr = null;
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    // Only the first equipment row is used; any further rows for the same task are
                    // ignored.
                    dr = dt.Rows[0];
                } 

                // EQUIP_TYPE lists layers separated by commas, and EQUIP_ENTITIES holds one comma
                // list of entity IDs per layer, with groups separated by '|'. Group j belongs to
                // layer j.
                string[] arr1 = Convert.ToString(dr["EQUIP_TYPE"]).Split(',');
                string[] arr2 = Convert.ToString(dr["EQUIP_ENTITIES"]).Split('|');

                bool isfound = false;
                // layerIndex is the match's position in the flattened list of all entities across
                // layers. Example: types "A,B" with entities "1,2|3", looking for B/3, gives index
                // 2 (after skipping A/1 and A/2).
                int layerIndex = 0;
                for (int j = 0; j < arr1.Length; j++)
                {
                    string[] arr3 = arr2[j].Split(',');
                    for (int k = 0; k < arr3.Length; k++)
                    {
                        string entityID = arr3[k];
                        if (arr1[j].Equals(layerName) && entityID.Equals(pipeId))
                        {
                            isfound = true;
                            break;
                        }
                        layerIndex++;
                    }
                    if (isfound)
                    {
                        break;
                    }
                }

                //修改巡检状态(0未巡检/1已巡检)
                string[] isFeed = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT ISFEEDBACK FROM PATROL_TASKUNIT WHERE TASK_ID=" + taskId)).Split(',');//根据TASK_ID来判断
                // ISFEEDBACK is a comma list in the same flattened order, so for the example
                // "0,0,0" becomes "0,0,1". Setting an already-set entry to "1" still writes the
                // row.
                isFeed[layerIndex] = "1";

                return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROL_TASKUNIT SET ISFEEDBACK='" + string.Join(",", isFeed) + "' WHERE TASK_ID=" + taskId);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 反馈
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public string Feedback(List<Peldavia_MapGISCitySvr_Mobile.FeedItem> items)
        {
            string flowID="";
            string equipType="";
            string equipEntity="";
            Int32 taskID=0;

            // The DataServerType setting picks the SQL dialect for the date functions and date
            // literals; only SQLSERVER and ORACLE are handled.
            string dbSetting = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            try
            {
                // A null or empty list is rejected before any database work.
                if (items == null || items.Count == 0)
                    return "无反馈内容";

                // Only items of Type "0" supply the routing keys. Matching on Name ignores case,
                // and if a name repeats, the last value wins.
                foreach (Peldavia_MapGISCitySvr_Mobile.FeedItem item in items)
                {
                    if (item.Name.ToUpper() == "FLOWID" && item.Type == "0")
                    { flowID = item.Value; }
                    if (item.Name.ToUpper() == "EQUIPTYPE" && item.Type == "0")
                    { equipType = item.Value; }
                    if (item.Name.ToUpper() == "EQUIPENTITY" && item.Type == "0")
                    { equipEntity = item.Value; }
                }

                string sql = "";
                if (dbSetting == "SQLSERVER")
                {
                    // This selects the task for this flow whose window contains the current server
                    // time. If several match, ExecuteScalar takes the first row.
                    sql = "select isnull( Task_ID,0) from PATROL_TASKUNIT where PlanFlowID ='" + sqlValue(flowID) + "' " +
                                    " and TaskStart<= getdate() and TaskEnd>=getdate()";
                    
                }
                else if (dbSetting == "ORACLE")
                {
                    sql = "select nvl( Task_ID,0) from PATROL_TASKUNIT where PlanFlowID ='" + sqlValue(flowID) + "' " +
                                    " and TaskStart<= sysdate and TaskEnd>= sysdate";
                }
                else
                {
                    return "反馈失败，原因是:数据库连接异常";
                }

                // When no task matches, ExecuteScalar yields null, which Convert.ToInt32 turns
                // into 0; that case produces the "no valid task" reply below.
                taskID = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql));
                if (taskID == 0)
                    return "反馈失败，原因是:当前无有效巡检任务";

                int count = 0;
                //反馈日期可控
                string feedbacktime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // This match is case-sensitive, unlike the name checks above. The item is removed
                // so its value becomes the timestamp of every row instead of a result row of its
                // own.
                FeedItem feedtime = items.Find(i => i.Name == "feedbacktime" && i.Type == "0");

                if (feedtime != null)
                {
                    // This value is inserted as text. On Oracle it must fit the 'yyyy-mm-dd
                    // hh24:mi:ss' mask of to_date, or the insert fails.
                    feedbacktime = feedtime.Value;
                    items.Remove(feedtime);
                }

                #region 
                /*将反馈记录多值插入数据库中*/

                //保存媒体对应的反馈字段名及反馈值
                List<Peldavia_MapGISCitySvr_Mobile.FeedItem> pics = new List<Peldavia_MapGISCitySvr_Mobile.FeedItem>();

                foreach (Peldavia_MapGISCitySvr_Mobile.FeedItem item in items)
                {
                    // Type "2" marks media, but a media item with an empty value is stored like a
                    // plain item.
                    if ((item.Type != "2") || (string.IsNullOrEmpty(item.Value)))
                    {//不是媒体
                        if (dbSetting == "SQLSERVER")
                        {
                            // Plain items (not Type "0") keep their name as sent. Type "0" items
                            // are stored with upper-cased names, and FLOWID itself is not stored.
                            if (item.Type != "0")
                            {
                                sql = "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE) values(" +
                                    taskID + ",'" + sqlValue(feedbacktime) + "','" + sqlValue(item.Name) + "','" + sqlValue(item.Value) + "')";

                                // count adds up the rows affected by the inserts, so it stays 0
                                // only when nothing was written.
                                count = count + DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                            }
                            else
                            {
                                if (item.Name.ToUpper() == "FLOWID")
                                    continue;

                                sql = "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE) values(" +
                                    taskID + ",'" + sqlValue(feedbacktime) + "','" + sqlValue(item.Name.ToUpper()) + "','" + sqlValue(item.Value) + "')";

                                count = count + DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                            }
                        }
                        else if (dbSetting == "ORACLE")
                        {
                            if (item.Type != "0")
                            {
                                sql = "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE) values(" +
                                    taskID + ",to_date('" + sqlValue(feedbacktime) + "','yyyy-mm-dd hh24:mi:ss'),'" + sqlValue(item.Name) + "','" + sqlValue(item.Value) + "')";

                                count = count + DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                            }
                            else
                            {
                                if (item.Name.ToUpper() == "FLOWID")
                                    continue;

                                sql = "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE) values(" +
                                    taskID + ",to_date('" + sqlValue(feedbacktime) + "','yyyy-mm-dd hh24:mi:ss'),'" + sqlValue(item.Name.ToUpper()) + "','" + sqlValue(item.Value) + "')";

                                count = count + DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                            }
                        }
                        else
                        {
                            // Reached only if the setting changes between the earlier check and
                            // this loop; any rows already inserted remain.
                            return "反馈失败，原因是:数据库连接异常";
                        }
                    }
                    else
                    {
                        pics.Add(item);
                        // Each media item counts as one result, so a submission made only of media
                        // still goes on to the status update.
                        count++;
                    }
                }

                // The media list, task and timestamp are handed to MobileThread.MediasPic, which
                // runs whether or not pics is empty.
                MobileThread thead = new MobileThread();
                thead.TaskID = taskID;
                thead.FeedBackTime = feedbacktime;
                thead.pics = pics;
                thead.MediasPic();

                #endregion

                //数据插入成功则进行巡检状态更新操作
                if (count > 0)
                {
                    int tf = -1;
                    //调用存储过程执行添加管件巡检反馈和更新巡检状态
                    if (dbSetting == "SQLSERVER")
                    {
                        List<DbParameter> objlist = new List<DbParameter>();
                        // The parameters are added in the order itaskid, ietype, ientity, and the
                        // values below are assigned by that same index.
                        objlist.Add(DatabaseHelper.PatrolDBInstance.Oper.GetIntDbParameter("itaskid"));
                        objlist.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("ietype", 50));
                        objlist.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("ientity", 50));

                        objlist[0].Value = taskID;
                        objlist[1].Value = equipType;
                        objlist[2].Value = equipEntity;
                        tf = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("IsFeedback", objlist, CommandType.StoredProcedure);
                    }
                    else
                    {
                        // Every non-SQL Server database (in practice Oracle, since others returned
                        // earlier) uses the in-code update of the ISFEEDBACK list.
                        tf = setTaskFeedbacked(taskID, equipType, equipEntity);
                    }

                    // Any result other than a positive row count, including setTaskFeedbacked's
                    // -1, is reported as already fed back.
                    if (tf > 0)
                    {
                        return "反馈成功";
                    }
                    else
                        return "该设备已经反馈";

                }
                else
                    return "填充巡检计划反馈表失败";
            }
            catch(Exception ce)
            { 
               // All exceptions, including database errors, become a reply string carrying the
               // exception message; nothing is rethrown.
               return "反馈失败，可能原因： "+ce.Message;
            }
        }

        /// <summary>
        /// 获取媒体数据
        /// </summary>
        /// <param name="source">源媒体数据</param>
        /// <param name="range">获取区域</param>
        /// <returns></returns>
        public byte[] getMediaByRange(byte[][] source, string range)
        {
            try
            {
                // range is "start,end" with both indexes inclusive; for example "2,4" returns
                // source[2], source[3] and source[4] packed together.
                if (string.IsNullOrEmpty(range))
                    return null;

                List<byte[]> collection = new List<byte[]>();
                string[] temp = range.Split(',');
                for (int i = Convert.ToInt32(temp[0]); i <= Convert.ToInt32(temp[1]); i++)
                {
                    collection.Add(source[i]);
                }

                //对文件打包
                return PatrolHelper.Instance.CompressMedias(collection.ToArray());
            }
            catch
            {
                // A malformed range, indexes outside source, or a packing failure all give null,
                // the same as an empty range.
                return null;
            }
        }

        /// <summary>
        /// 自动上报事件
        /// </summary>
        private void autoReportEvents()
        { 
            //获取该表对应事件表配置
            DataTable dtEvt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT * FROM PATROLFEEDBACKWORDS WHERE 计划表名称='" + sqlValue(tableName) + "'");
            //移动端反馈数据
            foreach (DataRow dr in items.Rows)
            {
                try
                {
                    // The description is placed in a filter expression without escaping, so a
                    // quote in it makes Select throw; the catch below then skips that row.
                    DataRow[] evts = dtEvt.Select("反馈描述='" + dr["反馈描述"] + "'");
                    if (evts == null || evts.Length == 0) continue;
                    DataRow evt = evts[0];

                    // Only rules whose 是否触发事件 flag is "1" can raise an event.
                    if (evt["是否触发事件"].ToString() != "1")
                        continue;

                    switch (evt["反馈值类型"].ToString())
                    {
                        case "bool":
                            // Bool rules compare the feedback value and the condition as plain
                            // strings, so case and spelling must match exactly.
                            if (dr["反馈值"].ToString() == evt["触发条件"].ToString())
                            {
                                /* 触发事件 */
                                eventSituation = dr["反馈描述"] + " 值为 " + dr["反馈值"] + "(触发条件: " + evt["触发条件"] + ")";
                                caseName = evt["事件描述"];
                                reportEvent();
                            }
                            break;
                        case "int":
                        case "double":
                            
                             {
                                // Numeric conditions have the form x|op|target, with a fourth
                                // upper bound for "^". Example: "|>|10" with value 12 triggers;
                                // "|^|5|8" triggers for 5 through 8 inclusive.
                                string[] pattern = evt["触发条件"].ToString().Split('|');
                                double value = Convert.ToDouble(dr["反馈值"]);
                                double targetValue = Convert.ToDouble(pattern[2]);
                                bool _case = false;
                                // The text is started before the comparison. With an unknown
                                // operator, _case stays false, no event is raised, and the partial
                                // text is overwritten by the next match.
                                eventSituation = dr["反馈描述"] + " 值为 " + dr["反馈值"] + "(触发条件: ";
                                switch (pattern[1])
                                {
                                    case "=":
                                        _case = value == targetValue;
                                        eventSituation += "等于 " + targetValue;
                                        break;
                                    case ">":
                                        _case = value > targetValue;
                                        eventSituation += "大于 " + targetValue;
                                        break;
                                    case "<":
                                        _case = value < targetValue;
                                        eventSituation += "小于 " + targetValue;
                                        break;
                                    case "!=":
                                        _case = value != targetValue;
                                        eventSituation += "不等于 " + targetValue;
                                        break;
                                    case ">=":
                                        _case = value >= targetValue;
                                        eventSituation += "大于等于 " + targetValue;
                                        break;
                                    case "<=":
                                        _case = value <= targetValue;
                                        eventSituation += "小于等于 " + targetValue;
                                        break;
                                    case "^":
                                        _case = value >= targetValue && value <= Convert.ToDouble(pattern[3]);
                                        eventSituation += "介于 " + targetValue + " 和 " + Convert.ToDouble(pattern[3]);
                                        break;
                                }
                                if (_case)
                                {
                                    /* 触发事件 */
                                    eventSituation += ")";
                                    caseName = evt["事件描述"];
                                    reportEvent();
                                }
                                break;
                            }
                    }
                }
                catch
                {
                    // A failure on one row, including one thrown from reportEvent, skips only that
                    // row; the remaining rows are still checked.
                    continue;
                }
            }
        }

        /// <summary>
        /// 填充管件属性(自动上报事件使用)
        /// </summary>
        private void fillAttDictionary()
        {
            attDictionary = new Dictionary<string, object>();

            //获取计划表有效字段
            DataColumnCollection dtFields = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT * FROM " + tableName + " WHERE ID=-1").Columns;//ID不存在的记录
            //获取当前计划表设置的关联字段
            DataTable dtLinkWords = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT 关联字段 FROM EVENTLINKWORDS WHERE 计划表名='" + sqlValue(tableName) + "'");

            //查询区域、位置及计划表中存在的关联字段
            string sql = "SELECT 区域,";
            if (dtFields.Contains("位置"))
            {
                sql += "位置,";
            }
            foreach (DataRow linkWord in dtLinkWords.Rows)
            {
                //若当前字段存在，则将字段添加到查询语句中
                if (dtFields.Contains(linkWord[0].ToString()))
                {
                    sql += linkWord[0] + ",";
                }
            }
            // For example, with 位置 and a link field F present, the query becomes "SELECT 区域,位置,F
            // FROM table WHERE ID=planID". The table must have a 区域 column.
            sql = sql.Trim(',') + " FROM " + tableName + " WHERE ID=" + planID;

            DataTable dtPlan = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            // Assumes the plan row exists; an empty result throws here.
            DataRow planRow = dtPlan.Rows[0];
            string columnName = "";
            object columnValue = "";
            foreach (DataColumn column in dtPlan.Columns)
            {
                columnName = column.ColumnName;
                columnValue = planRow[column.ColumnName];
                if (columnName == "区域")
                {
                    // Only the part of 区域 before the first '|' is kept as the event position.
                    position = columnValue.ToString().Split('|')[0];
                }
                else if (columnName == "位置")
                {
                    roadname = columnValue.ToString();
                }
                else
                {
                    // Add throws on a repeated key, so a link field named twice in EVENTLINKWORDS
                    // makes this method fail.
                    attDictionary.Add(columnName, columnValue);
                }
            }
        }

        /// <summary>
        /// 上报事件
        /// </summary>
        private void reportEvent()
        {
            /* 自动上报 */
            if (attDictionary == null) fillAttDictionary(); 

            // Loaded once from EVENTWORDS; when WORDDETAIL repeats, the first FLOWID read is kept.
            // The unguarded check-then-fill is not synchronized across threads.
            if (eventWords == null)
            {
                eventWords = new Dictionary<object, int>();
                DataTable dtWords = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT WORDDETAIL,FLOWID FROM EVENTWORDS");
                foreach (DataRow row in dtWords.Rows)
                {
                    if(!eventWords.ContainsKey(row[0]))
                        eventWords.Add(row[0], (int)row[1]);
                }
            }

            string eventCtx = tableName + "(ID: " + planID + ") 自动触发的事件==》" + eventSituation + "\n关联管件属性信息==》";
            string linkSQL="";
            // A new GUID links this event's EVENTLINK rows to its content, which ends with "_"
            // plus the same GUID.
            string eventLinkID=System.Guid.NewGuid().ToString();


            foreach (KeyValuePair<string, object> att in attDictionary)
            {
                eventCtx += att.Key + ":" + att.Value + ";";
                linkSQL += "INSERT INTO EVENTLINK VALUES(" + planID + ",'" + sqlValue(tableName) + "','','" + sqlValue(att.Key) + "','" + sqlValue(att.Value) + "','" + eventLinkID + "');";
            }
            // All link inserts go in one batch of semicolon-separated statements; with no
            // attributes, the batch is an empty string.
            DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(linkSQL);

            
            Peldavia_MapGISCitySvr_Mobile.EventDetail detail = new Peldavia_MapGISCitySvr_Mobile.EventDetail();
            detail.eventcontent = eventCtx + "_" + eventLinkID;
            detail.position = position;
            // When the plan has no 位置 column or it is empty, a fixed placeholder road name is sent
            // instead.
            detail.roadname = string.IsNullOrEmpty(roadname) ? "(巡检计划表中无位置信息)" : roadname;
 
            // eventWords[caseName] throws when the case name has no configured flow. In that case
            // the link rows above are already written, but no event is reported.
            reportEventHandle.Invoke(userID, eventWords[caseName], caseName.ToString(), detail, eventSituation, DateTime.Now.ToString(), eventSource);
        }
    }
}
