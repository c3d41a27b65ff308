/*
 * Synchronises patrol-robot tasks from a remote HTTP service into a local table and reads them
 * back page by page. The static constructor sets the service URL, user name, hashed password and
 * robotDB connection, and entries of the "机器人巡检接口配置" data dictionary can override the defaults.
 * SyncRobotPatrolTaskData drives the sync: GetTaskInfo lists task IDs in a time range, rows not
 * marked '已执行' are deleted, and InsertTask fetches and stores each task not already present.
 * GetToken is called afresh for every service request. GetRobotPatrolTask filters and pages the
 * stored rows, turning their JSON columns back into EquipModal lists.
 */
using CityServer.LogManager;
using CityServer.Lawer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using CityServer.DataTypes;
using System.Data.SqlClient;
using System.Data;
using Robot;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

namespace CityServer.SOLDAFEN.DAL
{
    public class RobotPatrolOper
    {
        /// <summary>
        /// These fields are shared by all instances and are set once by the static constructor. As
        /// set there, password holds the MD5 hex string that GetToken sends, not the plain text.
        /// </summary>
        public static string userName;
        public static string password;
        public static string url;
        public static string robotDB;

        static RobotPatrolOper()
        {
            userName = "<USERNAME>";
            password = GetMD5str("<PASSWORD>");
            url = "http://robot.example:20002";

            robotDB = ConnectionStringManager.GetConnString("robotDB");
            // Dictionary entries are looked up by NODENAME, and each one replaces only its own
            // default, so a missing "密码" entry keeps the default password. A configured password
            // is hashed the same way as the default.
            List<CityWorkFlow.Entity.DataDict> dataDictList = WorkFlowSupport.getDataDict("机器人巡检接口配置");
            if (dataDictList != null)
            {
                CityWorkFlow.Entity.DataDict urlItem = dataDictList.Find(item => item.NODENAME == "请求Url");
                if (urlItem != null) url = urlItem.NODEVALUE;
                CityWorkFlow.Entity.DataDict userItem = dataDictList.Find(item => item.NODENAME == "用户名");
                if (userItem != null) userName = userItem.NODEVALUE;
                CityWorkFlow.Entity.DataDict pwdItem = dataDictList.Find(item => item.NODENAME == "密码");
                if (pwdItem != null) password = GetMD5str(pwdItem.NODEVALUE);
            }
               
        }

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so values fit inside the '...' literals of the SQL built
            // below. Null stays null, and string.Format then writes it as an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns></returns>
        public string GetToken()
        {
            // Returns an empty string when the service reports failure or any exception occurs, so
            // callers still send their request, with an empty Authorization header.
            string token = "";
            try
            {
                Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetToken", 1, "开始", "username=" + userName, DBTool.GetClientIP());
                HttpWebRequest req = WebRequest.Create(url + "/token/getToken") as HttpWebRequest;

                req.Method = "POST";
                req.ContentType = @"application/json";
                TokenModal modal = new TokenModal();
                modal.username = userName;
                modal.password = password;
                string paraJson = JsonConvert.SerializeObject(modal);
                byte[] data = Encoding.UTF8.GetBytes(paraJson);
                Stream newStream = req.GetRequestStream();
                newStream.Write(data, 0, data.Length);
                newStream.Close();

                //获取请求响应
                var resp = req.GetResponse();
                StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);
                string s = reader.ReadToEnd();
                reader.Close();

                TokenResModal res = JsonConvert.DeserializeObject(s, typeof(TokenResModal)) as TokenResModal;
                // status.succeed decides the outcome, and data is read as the token only on
                // success.
                if (res.status.succeed)
                {
                    Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetToken", 1, "成功", "token获取成功", DBTool.GetClientIP());
                    token = res.data;
                }
                else
                {
                    Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetToken", 1, "失败", "错误信息为：" + res.status.msg, DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetToken", 1, "异常", "异常信息为：" + ex.Message, DBTool.GetClientIP());
            }
            return token;
        }

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetMD5str(string value)
        {
            string md5 = "";
            MD5 m = MD5.Create();
            // The salt is appended before hashing the UTF-8 bytes. The 16-byte digest becomes 32
            // lowercase hex characters, two per byte, and a null value hashes the salt alone.
            byte[] bt = m.ComputeHash(Encoding.UTF8.GetBytes(value + "<SALT>"));
            for (int i = 0; i < bt.Length; i++)
            {
                md5 += bt[i].ToString("x2");
            }
            return md5.ToLower();
        }

        /// <summary>
        /// 获取任务ID
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public TaskModal GetTaskInfo(string startTime,string endTime,out string errMsg)
        {
            // Callers must check errMsg before using the result. After an exception, res may still
            // be the empty TaskModal with null data and status, or it may be null if the reply
            // deserialised to nothing.
            errMsg = "";
            TaskModal res = new TaskModal();
            try
            {
                Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetTaskInfo", 1, "开始", "查询所有的巡检机器人任务ID", DBTool.GetClientIP());
                string token = GetToken();
                HttpWebRequest req = WebRequest.Create(url + "/waterService/findTaskByTime") as HttpWebRequest;

                req.Method = "POST";
                req.ContentType = @"application/json";
                // The token from GetToken is sent as-is, with no scheme prefix.
                req.Headers["Authorization"] = token;
                TimeModal modal = new TimeModal();
                modal.startTime = startTime;
                modal.endTime = endTime;
                string paraJson = JsonConvert.SerializeObject(modal);
                byte[] data = Encoding.UTF8.GetBytes(paraJson);
                Stream newStream = req.GetRequestStream();
                newStream.Write(data, 0, data.Length);
                newStream.Close();

                //获取请求响应
                var resp = req.GetResponse();
                StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);
                string s = reader.ReadToEnd();
                reader.Close();

               res = JsonConvert.DeserializeObject(s, typeof(TaskModal)) as TaskModal;
                if (res.status.succeed)
                {
                    Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetTaskInfo", 1, "成功", "获取任务id成功" + s, DBTool.GetClientIP());
                }
                else
                {
                    // On a reported failure the service message goes out through errMsg, which
                    // SyncRobotPatrolTaskData treats as a reason to stop.
                    errMsg = res.status.msg;
                    Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetTaskInfo", 1, "失败", "获取任务id失败，错误信息：" + res.status.msg, DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "示例城市巡检机器人", "GetTaskInfo", 1, "异常", "获取任务id异常，异常信息：" + ex.Message, DBTool.GetClientIP());
                errMsg = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 同步机器人巡检任务数据
        /// </summary>
        /// <returns></returns>
        public string SyncRobotPatrolTaskData(string startTime, string endTime)
        {
            string errMsg = "";
            try
            {
                // Without the robotDB connection nothing is fetched or deleted.
                if (string.IsNullOrWhiteSpace(robotDB))
                {
                    return "请配置robotDB数据库连接标签！";
                }

                string subErrMsg = "";
                // If either bound is blank, both are replaced, so the sync covers the whole
                // current calendar year from its first second to its last.
                if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
                {
                    startTime = DateTime.Now.Year + "-01-01 00:00:00";
                    endTime = DateTime.Now.Year + "-12-31 23:59:59";
                }

                // Any error from listing tasks stops the sync before the delete, so stored rows
                // survive a failed or unreachable service.
                TaskModal list = GetTaskInfo(startTime, endTime,out subErrMsg);

                //检查是否有错误，如果有，直接返回
                if (!string.IsNullOrWhiteSpace(subErrMsg)) return subErrMsg;

                // Only rows in state '已执行' are kept. Deleting the rest first means CheckTaskFinish
                // below skips just those rows, so every other task in the range is fetched again
                // and stored with its current details. Rows whose taskstate is NULL are not
                // matched by <> and also stay.
                string delSql = "delete from 机器人巡检任务表 where taskstate <> '已执行'";
                // The delete's errMsg is what the method returns when nothing later throws. Errors
                // from InsertTask are only logged.
                DataBaseHelper.ExecuteNonQuery(delSql, robotDB, out errMsg);

                if (list.data != null && list.data.Count > 0)
                {
                    for (int i = 0; i < list.data.Count; i++)
                    {
                        string taskId = list.data[i].taskid; //当前任务ID
                        // A task whose ID is still stored was kept by the delete, so it is not
                        // fetched again.
                        if (CheckTaskFinish(taskId)) continue;

                        this.InsertTask(taskId);
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = "程序异常，" + ex.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// 检查任务是否已完成（已完成则在数据库表中存在）
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool CheckTaskFinish(string taskId)
        {
            string errMsg = "";
            // Any stored row with this ID counts as finished, whatever its state.
            string sql = "select count(taskId) from 机器人巡检任务表 where taskId = '" + EscapeSql(taskId) + "'";
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, robotDB, out errMsg)) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 任务数据入库
        /// </summary>
        /// <param name="taskId"></param>
        public void InsertTask(string taskId)
        {
            // Failures are logged and swallowed, so one bad task does not stop the loop in
            // SyncRobotPatrolTaskData.
            try
            {
                string errMsg = "";
                Logger.Append(DateTime.Now, "示例城市巡检机器人", "InsertTask", 1, "成功", "获取具体的任务信息，taskid=" + taskId, DBTool.GetClientIP());
                //获取token
                string token = GetToken();
                HttpWebRequest req = WebRequest.Create(url + "/waterService/findStructuredDataByTaskid") as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = @"application/json";
                req.Headers["Authorization"] = token;
                TaskIdModal idModal = new TaskIdModal();
                idModal.taskid = taskId;
                string paraJson = JsonConvert.SerializeObject(idModal);
                byte[] data = Encoding.UTF8.GetBytes(paraJson);
                Stream newStream = req.GetRequestStream();
                newStream.Write(data, 0, data.Length);
                newStream.Close();

                //获取请求响应
                var resp = req.GetResponse();
                StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);
                string s = reader.ReadToEnd();
                reader.Close();

                TaskInfoResModal res = JsonConvert.DeserializeObject(s, typeof(TaskInfoResModal)) as TaskInfoResModal;
                if (res.status.succeed)
                {
                    // The insert gives 18 values by position, with no column names. The table's
                    // columns must therefore be ordered taskid, taskname, starttime, endtime,
                    // totaltime, taskstate, taskstateValue, the six counts, temprature, humidity,
                    // then the normal, alarm and unrecognized lists. The counts are written as
                    // quoted literals. The lists are written as JSON text that GetRobotPatrolTask
                    // parses back, and a null list is stored as the text null.
                    TaskInfoModal info = res.data;
                    Logger.Append(DateTime.Now, "示例城市巡检机器人", "InsertTask", 1, "成功", taskId + "获取任务详情成功", DBTool.GetClientIP());

                    //任务数据入库
                    #region 任务数据入库
                    string inserSql = string.Format(@"insert into 机器人巡检任务表 values('{0}','{1}','{2}','{3}',
                                        '{4}','{5}','{6}','{7}','{8}',
                                        '{9}','{10}','{11}','{12}','{13}',
                                        '{14}','{15}','{16}','{17}')", EscapeSql(taskId), EscapeSql(info.taskname), EscapeSql(info.starttime), EscapeSql(info.endtime), EscapeSql(info.totaltime), EscapeSql(info.taskstate), EscapeSql(info.taskstateValue), info.taskallnum, info.taskfinishednum,
                     info.taskunfinishednum, info.normalnum, info.alarmdnum, info.unrecognizednum, EscapeSql(info.temprature), EscapeSql(info.humidity), EscapeSql(JsonConvert.SerializeObject(info.normalList)), EscapeSql(JsonConvert.SerializeObject(info.alarmList)), EscapeSql(JsonConvert.SerializeObject(info.unrecognizedList)));
                    DataBaseHelper.ExecuteNonQuery(inserSql, robotDB,out errMsg);
                    #endregion
                }
                else
                {
                    Logger.Append(DateTime.Now, "示例城市巡检机器人", "InsertTask", 1, "失败", taskId + "获取任务详情失败，错误信息：" + res.status.msg, DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "示例城市巡检机器人", "InsertTask", 1, "异常", taskId + "获取任务详情异常，异常信息：" + ex.Message, DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// 本地获取任务
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="desc"></param>
        /// <param name="sTimeF"></param>
        /// <param name="sTimeT"></param>
        /// <param name="eTimeF"></param>
        /// <param name="eTimeT"></param>
        /// <param name="taskStatus"></param>
        /// <param name="taskInfo"></param>
        /// <param name="totalNum"></param>
        /// <returns></returns>
        public List<TaskInfoModal2> GetRobotPatrolTask(int pageIndex, int pageSize, string sortField, string desc, string sTimeF, string sTimeT,string eTimeF,string eTimeT,string taskStatus,string taskInfo, out int totalNum)
        {
            List<TaskInfoModal2> modals = new List<TaskInfoModal2>();
            string sErrMsg = "";
            List<SqlParameter> parasList = new List<SqlParameter>();

            // where 1=1 lets each optional filter be appended as an "and" clause.
            string seleteTaskSql = "select * from 机器人巡检任务表 where 1=1";
            //添加巡检开始时间筛选
            if (!string.IsNullOrWhiteSpace(sTimeF) && !string.IsNullOrWhiteSpace(sTimeT))
            { 
                // A time filter applies only when both of its bounds are given; a single bound is
                // ignored.
                seleteTaskSql += " and starttime >='" + EscapeSql(sTimeF) + "' and starttime <= '" + EscapeSql(sTimeT) + "'";
            }
            //添加巡检结束时间筛选
            if (!string.IsNullOrWhiteSpace(eTimeF) && !string.IsNullOrWhiteSpace(eTimeT))
            {
                seleteTaskSql += " and endtime >='" + EscapeSql(eTimeF) + "' and endtime <= '" + EscapeSql(eTimeT) + "'";
            }
            //添加巡检状态筛选
            if (!string.IsNullOrWhiteSpace(taskStatus))
            {
                seleteTaskSql += " and taskstate = '" + EscapeSql(taskStatus) + "'";
            }
            //添加任务名称筛选
            if (!string.IsNullOrWhiteSpace(taskInfo))
            { 
                // taskname is matched as a substring anywhere in the name.
                seleteTaskSql += " and taskname like '%" + EscapeSql(taskInfo) + "%'";
            }
            // totalNum counts every filtered row before paging, so it is the full match count, not
            // the page size.
            totalNum = DataBaseHelper.GetRecordCount(seleteTaskSql, robotDB, out sErrMsg);
            // Pages are 1-based: pageIndex 3 with pageSize 10 gives bounds 21 and 31, which go to
            // GetPagedQuerySql2 with endtime as the ordering column. A zero or negative index or
            // size returns all matching rows.
            if (pageIndex > 0 && pageSize > 0)
            {
                int sPageIndex = pageSize * (pageIndex - 1) + 1;
                int ePageIndex = pageSize * pageIndex + 1;
                seleteTaskSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(seleteTaskSql, "endtime", sPageIndex, ePageIndex, true);
            }
            DataTable taskDt = DataBaseHelper.ExecuteDataTable(seleteTaskSql, robotDB, out sErrMsg);
            // Returns an empty list rather than null when nothing matches or the query yields no
            // table.
            if (taskDt == null || taskDt.Rows.Count < 1) return modals;
            foreach (DataRow row in taskDt.Rows)
            {
                TaskInfoModal2 modal = new TaskInfoModal2();
                modal.taskId = DBTool.ToString(row["taskid"]);
                modal.taskname = DBTool.ToString(row["taskname"]);
                modal.taskstate = DBTool.ToString(row["taskstate"]);
                modal.taskstateValue = DBTool.ToString(row["taskstateValue"]);
                modal.starttime = DBTool.ToString(row["starttime"]);
                modal.endtime = DBTool.ToString(row["endtime"]);
                modal.totaltime = DBTool.ToString(row["totaltime"]);
                modal.taskallnum = DBTool.ToInt(row["taskallnum"]);
                modal.taskfinishednum = DBTool.ToInt(row["taskfinishednum"]);
                modal.taskunfinishednum = DBTool.ToInt(row["taskunfinishednum"]);
                modal.normalnum = DBTool.ToInt(row["normalnum"]);
                modal.alarmdnum = DBTool.ToInt(row["alarmdnum"]);
                modal.unrecognizednum = DBTool.ToInt(row["unrecognizednum"]);
                modal.temprature = DBTool.ToString(row["temprature"]);
                modal.humidity = DBTool.ToString(row["humidity"]);
                
                // A blank JSON column leaves the list null, and the stored text null also
                // deserialises to a null list.
                string normalList = DBTool.ToString(row["normalList"]);
                if (!string.IsNullOrWhiteSpace(normalList))
                    modal.normalList = JsonConvert.DeserializeObject(normalList, typeof(List<EquipModal>)) as List<EquipModal>;
                string alarmList = DBTool.ToString(row["alarmList"]);
                if (!string.IsNullOrWhiteSpace(alarmList))
                    modal.alarmList = JsonConvert.DeserializeObject(alarmList, typeof(List<EquipModal>)) as List<EquipModal>;
                string unrecognizedList = DBTool.ToString(row["unrecognizedList"]);
                if (!string.IsNullOrWhiteSpace(unrecognizedList))
                    modal.unrecognizedList = JsonConvert.DeserializeObject(unrecognizedList, typeof(List<EquipModal>)) as List<EquipModal>;

                modals.Add(modal);
            }
            return modals;
        }
    }

    #region 01获取Token相关
    //Token请求model
    public class TokenModal
    { 
        /// <summary>
        /// This is serialised as the JSON body of the token request, and password is expected to be
        /// the string produced by GetMD5str.
        /// </summary>
        public string username;
        public string password;
    }

    //Token响应model
    public class TokenResModal
    {
        public string sequence;
        /// <summary>
        /// Carries the token text and is read only when status.succeed is true.
        /// </summary>
        public string data;
        public StatusModal status;
    }

    //状态model
    public class StatusModal
    {
        public int code;
        public string msg;
        /// <summary>
        /// The callers branch only on this field, and msg is logged or returned as the error when
        /// it is false.
        /// </summary>
        public bool succeed;
    }
    #endregion

    #region 02根据时间获取任务ID
    //任务列表model
    public class TaskBaseModal
    {
        /// <summary>
        /// The sync uses only taskid. The state here is a number, while TaskInfoModal carries
        /// taskstate as a string.
        /// </summary>
        public string taskid;
        public string taskname;
        public string taskstartdatetime;
        public int taskstate; //0,初始化，1排队中，2执行中，3待提交，4待验收，5已验收。
        public string taskstateValue;
    }

    public class TaskModal
    {
        public string sequence;
        /// <summary>
        /// Lists the tasks in the requested range. It may be null, which the sync treats as no
        /// tasks.
        /// </summary>
        public List<TaskBaseModal> data;
        public StatusModal status;
    }

    //请求modal
    public class TimeModal
    {
        /// <summary>
        /// The field names become the JSON keys startTime and endTime of the task-list request.
        /// </summary>
        public string startTime;
        public string endTime;
    }
    #endregion

    #region 03获取任务详情
    public class TaskIdModal
    {
        /// <summary>
        /// This is the body of the task-detail request, under the key taskid.
        /// </summary>
        public string taskid;
    }

    public class TaskInfoResModal
    {
        public string sequence;
        /// <summary>
        /// Holds the details of one task, and InsertTask reads it only when status.succeed is true.
        /// </summary>
        public TaskInfoModal data;
        public StatusModal status;
    }

    public class TaskInfoModal
    {
        public string taskname; //任务名称
        public string starttime; //开始时间
        public string endtime; //结束时间
        public string totaltime; //耗时
        /// <summary>
        /// Stored as-is into the taskstate column, where the value '已执行' is what the sync keeps.
        /// </summary>
        public string taskstate;
        //0,初始化，1排队中，2执行中，3待提交，4待验收，5已验收，6自主执行中，7自主执行完成
        public string taskstateValue;
        public int taskallnum; //巡检项目总数
        public int taskfinishednum; //已完成项目
        public int taskunfinishednum; //未完成项目
        public int normalnum; //正常项目个数
        public int alarmdnum; //异常项目个数
        public int unrecognizednum; //疑似问题项目个数
        public string temprature; //巡检过程机室平均温度
        public string humidity; //机室平均湿度
        public List<EquipModal> unrecognizedList; //疑似问题设备List
        public List<EquipModal> alarmList; //异常设备List
        public List<EquipModal> normalList; //正常设备List
    }

    public class TaskInfoModal2: TaskInfoModal
    {
        /// <summary>
        /// Adds the task ID, which the detail reply does not carry but the stored row does, so rows
        /// that are read back keep it.
        /// </summary>
        public string taskId; //任务ID
    }

    public class EquipModal
    {
        /// <summary>
        /// These are the entries of the three equipment lists, stored as JSON inside one task row.
        /// </summary>
        public string devicename; //类型
        public string devicepatroltime; //巡检时间
        public string infraredvideoimgpath; //红外图片或录像
        public string visiblevideoimgpath; //可见光图片或录像
        public string status; //仿真结果
        public float tem; //温度
        public float hum; //湿度
        public int key; //主键
        public int checkid; //检查项目id
        public string resultStr; //PLC值
    }
    #endregion
}
