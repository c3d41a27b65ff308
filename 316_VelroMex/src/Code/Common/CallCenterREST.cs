/*
 * Serves hotline work orders to field staff from one of two back ends. The first is a remote JSON
 * HTTP interface whose requests are signed with a timestamp, token and key. The second is a set of
 * SQL Server stored procedures. The constructor picks the back end through useInterface when it
 * finds all three settings. Listing, counting and status updates each dispatch to a ByInterface or
 * ByDB variant, while feedback rows are written to and read from the local CallCenter_Feedback
 * table through DatabaseHelper.Instance. On the interface path, SetCaseState merges those stored
 * rows into the fetched tasks, and Feedback and SetCaseRead insert a row first and only then
 * report the step through SetCaseDone.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Net;
using System.Web;
using CityServer.LogManager;
using Newtonsoft.Json;
using VelroMex.Code.Entity.CallCenter;
using VelroMex.Code.Common;
using System.Linq;

namespace VelroMex.Code.Common
{
    /// <summary>
    /// 绍兴新热线服务
    /// </summary>
    class CallCenterREST : ICallCenterREST
    {
        /// <summary>
        /// Base URL of the hotline API. When useInterface is true, the constructor makes it end
        /// with "/", so endpoint names are appended to it directly.
        /// </summary>
        private string ipAddr;
        /// <summary>
        /// Assigned only when useInterface is true, and DownloadByteResource reads it only on that
        /// branch.
        /// </summary>
        private string imageServiceUrl;
        private string token; // 令牌，这个是跟ip地址绑定的
        private string key; // 秘钥
        /// <summary>
        /// Shared by every instance and created lazily by DBInstance from its own connection
        /// string. The feedback table is reached through DatabaseHelper.Instance instead.
        /// </summary>
        private static DatabaseHelper dbInstance = null;
        /// <summary>
        /// 是否调用热线接口获取数据（否则从数据库获取）
        /// </summary>
        public static bool useInterface = false;

        /// <summary>
        /// 节点状态顺序
        /// </summary>
        private List<int> nodeTypeSequence = new List<int>() { -1, 0, 4, 1, 2, 3 };
        /// <summary>
        /// Parallel to nodeTypeSequence: the name at index i belongs to the node type at index i.
        /// The index order is the progress order used to keep the furthest step: -1 (unread) &lt; 0
        /// (read) &lt; 4 (accepted) &lt; 1 (arrived) &lt; 2 (processing) &lt; 3 (completed). Change
        /// both lists together.
        /// </summary>
        private List<string> nodeNameSequence = new List<string>() { "未阅读", "已查阅", "已接单", "已现场到达", "处理中", "已完成" };

        /// <summary>
        /// Reads the three hotline settings from the data dictionary. If any of them is missing or
        /// blank, useInterface is switched off and later calls use the stored procedures. Because
        /// the flag is static, each construction overwrites it for all instances.
        /// </summary>
        public CallCenterREST()
        {
            ipAddr = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("绍兴热线_IPAddr");
            token = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("绍兴热线_Token");
            key = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("绍兴热线_Key");

            useInterface = !(string.IsNullOrWhiteSpace(ipAddr) || string.IsNullOrWhiteSpace(token) || string.IsNullOrWhiteSpace(key));
            if (useInterface)
            {
                // Guarantees the trailing slash, so that ipAddr + "GetUndoingCaseTable" forms a
                // valid path.
                if (!ipAddr.EndsWith("/"))
                    ipAddr += "/";

                imageServiceUrl = ipAddr.Replace("api", "WorkTaskImages");
            }
        }

        #region 数据库连接实例和通用数据结构(IO交互时的数据约定格式)
        /// <summary>
        /// 数据库连接实例
        /// </summary>
        public DatabaseHelper DBInstance
        {
            get
            {
                if(dbInstance==null)
                {
                    // Reads the REST service's Web.config as text and pulls the
                    // CallCenterConnection value with a regex. The pattern matches only the exact
                    // form <add key="CallCenterConnection" value="..."/> with no space before
                    // "/>". The result is cached in the static field, so the file is read once per
                    // process.
                    string fileContent = System.IO.File.ReadAllText(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ServicesPath + @"VelroMex\REST\Web.config");
                    var matchRes = System.Text.RegularExpressions.Regex.Match(fileContent, "<add key=\"CallCenterConnection\" value=\"(.*?)\"/>");
                    var conStr = matchRes.Groups[1].Value;
                    dbInstance = new DatabaseHelper("SQLSERVER", conStr);
                }
                return dbInstance;
            }
        }

        /// <summary>
        /// Envelope for every signed POST to the hotline. The constructor fills Ticket, Token and
        /// Sign, and callers set Data through an object initializer.
        /// </summary>
        public class RequestData<T>
        {
            public string Ticket;
            public string Token;
            public string Sign;
            public T Data;

            public RequestData(string token, string key)
            {
                var timestamp = CreateTimestamp();
                // Sign is the MD5 of timestamp + token + key, so it changes every second and the
                // key itself is never placed in the request body.
                var signature = CreateSignature(timestamp, token, key);
                this.Ticket = timestamp;
                this.Token = token;
                this.Sign = signature;
            }
        }

        public class ResponseData<T>
        {
            public int Code;
            public string Message;
            public T Data;

            /// <summary>
            /// Only Code 1 counts as success. Any other value, including the default 0 left when
            /// the field is absent from the JSON, is treated as failure by the callers.
            /// </summary>
            public bool IsSuccess()
            {
                return this.Code == 1;
            }
        }

        /// <summary>
        /// Body of GetUndoingCaseTable: operate_type carries the caller's type argument unchanged.
        /// </summary>
        public class GetCaseListRequestData
        {
            public string userId;
            public int operate_type;
        }
        /// <summary>
        /// One work order as returned by the hotline, with field names matching the JSON keys.
        /// </summary>
        public class GetCaseListResponseData
        {
            public int work_task_seq;
            public string save_date;
            public int service_time;
            public string complain_person;
            public string complain_root_type;
            public string complain_type_path;
            public string state_name;
            public string relation_tel;
            public string customer_id;
            public string address_tablet;
            public string dealtimelongdate;
            public string question_memo;
            public string Memo;
            public string add_file_save;
            public string preengage_time;

            /// <summary>
            /// Maps the hotline fields onto CallTask. CurrentNodeType starts at -1 (unread) and is
            /// replaced later by SetCaseState from the local feedback rows.
            /// </summary>
            public CallTask ToCallTask()
            {
                CallTask task = new CallTask();
                try
                {
                    task.WorkTaskSeq = work_task_seq.ToString();
                    task.SaveDate = save_date;
                    task.ComplainTypeName = complain_root_type;
                    task.ComplainTypeinfoName = complain_type_path;
                    task.ComplainPerson = complain_person;
                    task.RelationTel = relation_tel;
                    task.CustomerId = customer_id;
                    task.AddressTablet = address_tablet;
                    task.DealtimeLongdate = dealtimelongdate;
                    task.QuestionMemo = question_memo;
                    task.Memo = Memo;
                    task.ServiceTime = service_time;
                    task.AddFileSave = add_file_save;
                    task.StateName = state_name;
                    task.PreengageTime = preengage_time;
                    task.CurrentNodeType = -1;
                }
                catch { }
                return task;
            }
        }
        /// <summary>
        /// caseNo is an int, so SetCaseDoneByInterface parses the string case number with int.Parse
        /// before filling it.
        /// </summary>
        public class SetCaseDoneRequestData
        {
            public int caseNo;
            public int operate_type;
            public string add_file;
            public string save_date;
        }
        /// <summary>
        /// Ret 2 is the only value SetCaseDoneByInterface maps to success.
        /// </summary>
        public class SetCaseDoneResponseData
        {
            public int Ret;
            public string Memo;
        }
        public class GetUndoingCaseNumRequestData
        {
            public string userId;
        }
        /// <summary>
        /// ret 0 means the two counts are valid. Any other value makes GetUndoingCaseNumByInterface
        /// report zero counts.
        /// </summary>
        public class GetUndoingCaseNumResponseData
        {
            public int ret;
            public int UndoingNum;
            public int ApproveNum;
        }
        #endregion

        #region 工具方法
        /// <summary>
        /// 设置成功时的返回结果
        /// </summary>
        /// <param name="data"></param>
        private void successData(ResultWithoutData data)
        {
            // Success code 200 with a fixed message. Callers fill DataList before or after calling
            // it, since it leaves DataList untouched.
            data.ResultCode = 200;
            data.ResultMessage = "操作成功";
        }

        private void exceptionData(ResultWithoutData data,Exception ex)
        {
            exceptionData(data, ex.Message);
        }
        private void exceptionData(ResultWithoutData data, string message)
        {
            // -100 marks an exception or protocol error. This is distinct from -200, which the
            // methods below use for empty results or refusals.
            data.ResultCode = -100;
            data.ResultMessage = "出现异常，可能原因:\n" + message;
        }
        #endregion

        #region 接口签名
        private static string CreateTimestamp()
        {
            //返回秒级unix时间戳
            long ret;
            // Converts the local time to UTC and subtracts the tick count of the Unix epoch.
            // Dividing by 10,000,000 ticks per second then gives whole seconds, truncated: a UTC
            // time 90.5 s after the epoch yields "90".
            DateTime utcTime = DateTime.Now;
            utcTime = utcTime.ToUniversalTime();
            ret = (utcTime.Ticks - 621355968000000000) / 10000000;
            return ret.ToString(); 
        }

        private static string CreateSignature(string timestamp, string token, string key)
        {
            // The order (timestamp, token, key) with no separators is part of the signature;
            // reordering changes the hash.
            string temp = timestamp + token + key;
            return CreateMD5(temp);
        }

        //生成MD5摘要。
        private static string CreateMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                // ASCII encoding replaces any non-ASCII character with '?' before hashing.
                byte[] bts = Encoding.ASCII.GetBytes(input);
                byte[] hash = md5.ComputeHash(bts);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    // "X2" writes each of the 16 digest bytes as two uppercase hex digits, giving
                    // a 32-character string; byte 10 becomes "0A".
                    sb.Append(hash[i].ToString("X2"));
                }
                
                return sb.ToString();
            }
        }
        #endregion

        /// <summary>
        /// 根据用户id查询工单（从数据库接口获取）
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type">类型（0为未办结热线全部工单; 1为已办结热线全部工单）</param>
        /// <returns></returns>
        public ResultData<CallTask> GetCaseListByDB(int userId, int type)
        {
            ResultData<CallTask> resData = new ResultData<CallTask>();

            try
            {
                //执行SQL语句
                DbParameter[] param = new DbParameter[3];

                // Parameter names must match those of the stored procedure
                // [CallCenter].[GetUndoingCaseTable].
                param[0] = DBInstance.Oper.GetIntDbParameter("userId");
                param[0].Value = userId;

                param[1] = DBInstance.Oper.GetIntDbParameter("operate_type");
                param[1].Value = type;

                param[2] = DBInstance.Oper.GetIntDbParameter("ret"); ;
                param[2].Direction = ParameterDirection.Output;

                DataSet ds = DBInstance.ParameterExecuteDataSet("[CallCenter].[GetUndoingCaseTable]", param, CommandType.StoredProcedure);
 
                // A DataSet without tables counts as "no work orders" (-200). A first table with
                // zero rows falls through to success with an empty list.
                if (ds == null || ds.Tables.Count == 0)
                {
                    resData.ResultCode = -200;
                    resData.ResultMessage = "当前无未办理的热线工单";
                    return resData;
                }
                // Only the first result table is used, and rows are mapped by
                // CallTask.BuildFromDataRow without the feedback merge done on the interface path.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    resData.DataList.Add(CallTask.BuildFromDataRow(dr));
                }

                successData(resData);
            }
            catch (Exception ex)
            {
                exceptionData(resData, ex);
            }

            return resData;
        }
        /// <summary>
        /// 根据用户id查询工单（从接口webservice获取）
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type">类型（0为未办结热线全部工单; 1为已办结热线全部工单）</param>
        /// <returns></returns>
        public ResultData<CallTask> GetCaseListByInterface(int userId, int type)
        {
            ResultData<CallTask> resData = new ResultData<CallTask>();

            var postUserObj = new GetCaseListRequestData()
            {
                userId = userId.ToString(),
                operate_type = type,
            };
            // The envelope is built before the try block, so the signature's timestamp is taken at
            // the start of the call.
            var postData = new RequestData<GetCaseListRequestData>(token, key)
            {
                Data = postUserObj
            };
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.Headers["Content-Type"] = "application/json; charset=utf-8";
                    // Posts the signed JSON to the GetUndoingCaseTable endpoint. Network errors
                    // throw and end in the catch as -100.
                    var resultJsonString = webClient.UploadString(ipAddr + "GetUndoingCaseTable", JsonConvert.SerializeObject(postData));
                    if (string.IsNullOrWhiteSpace(resultJsonString))
                    {
                        exceptionData(resData, "接口网络请求失败");
                        return resData;
                    }
                    else
                    {
                        // The raw response is logged on every non-empty reply, before it is
                        // checked for success.
                        Logger.Append(DateTime.Now, "绍兴新热线接口", "GetUndoingCaseTable", 1, "接口调用成功", resultJsonString, DBTool.GetClientIP());
                    }

                    ResponseData<List<GetCaseListResponseData>> resultObj = JsonConvert.DeserializeObject<ResponseData<List<GetCaseListResponseData>>>(resultJsonString);
                    // A reply whose Code is not 1 is reported as -100 with the hotline's message
                    // appended.
                    if (!resultObj.IsSuccess())
                    {
                        exceptionData(resData, "接口异常-" + resultObj.Message);
                        return resData;
                    }

                    // No data maps to -200, the same code GetCaseListByDB uses for an empty
                    // result.
                    if (resultObj.Data == null || resultObj.Data.Count == 0)
                    {
                        resData.ResultCode = -200;
                        resData.ResultMessage = "当前无未办理的热线工单";
                        return resData;
                    }
                    foreach (GetCaseListResponseData item in resultObj.Data)
                    {
                        resData.DataList.Add(item.ToCallTask());
                    }
                }

                //解析任务的节点状态
                string errMsg = "";
                // Runs after the list is built, so each task's CurrentNodeType and StateName
                // reflect local feedback. A database error here turns the result into -100, but
                // the tasks already added stay in DataList.
                SetCaseState(resData.DataList, userId,out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    exceptionData(resData, errMsg);
                    return resData;
                }

                successData(resData);
            }
            catch (Exception ex)
            {
                exceptionData(resData, ex);
            }
            return resData;
        }
        /// <summary>
        /// Merges the local feedback table into tasks fetched from the hotline. It reads all
        /// feedback rows for these task ids, deletes rows written by other users, and keeps per
        /// task the furthest step this user reached. It also resets tasks whose appointment time
        /// changed. errMsg is empty on success, and once a query reports an error the remaining
        /// steps are skipped.
        /// </summary>
        private void SetCaseState(List<CallTask> tasks, int userId, out string errMsg)
        {
            errMsg = "";

            // Returns with errMsg empty, so an empty list counts as success.
            if (tasks == null || tasks.Count == 0)
            { return; }

            //查询这些任务在反馈表中的已有反馈
            string sqlStr = string.Format("select ID, TaskID, ReporterID, NodeType, PreengageTime FROM CallCenter_Feedback WHERE TaskID IN ({0})", string.Join(",", tasks.Select(id => string.Format("'{0}'", id.WorkTaskSeq))));
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return;
            }

            //删除其他人对已方任务的操作
            var otherUserItems = dt.Select(string.Format("ReporterID <> {0}", userId));
            if (otherUserItems != null && otherUserItems.Length > 0)
            {
                // Deletes those rows by their integer ID, e.g. "... IN (5,9)".
                sqlStr = string.Format("DELETE FROM CallCenter_Feedback WHERE ID IN ({0})", string.Join(",", otherUserItems.Select(dr => DBTool.ToInt(dr["ID"]))));
                DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return;
                }
            }

            //查询自己操作的任务状态
            var selfOprs = dt.Select(string.Format("ReporterID = {0}", userId));

            Dictionary<string, TaskState> taskStates = new Dictionary<string, TaskState>();
            foreach (DataRow dr in selfOprs)
            {
                string taskId = DBTool.ToString(dr["TaskID"]);
                int nodeType = DBTool.ToInt(dr["NodeType"]);
                string preengageTime = DBTool.ToString(dr["PreengageTime"]);

                if (taskStates.ContainsKey(taskId))
                {
                    // Keeps the row whose node type sits furthest in nodeTypeSequence, together
                    // with that row's appointment time. Example: rows with NodeType 0 and 4 give
                    // indexes 1 and 2, so 4 (accepted) wins. A type not in the list has index -1,
                    // so it never replaces a known one, but it is kept if it is the first row
                    // seen.
                    if (nodeTypeSequence.IndexOf(taskStates[taskId].nodeType) < nodeTypeSequence.IndexOf(nodeType))
                    {
                        taskStates[taskId].nodeType = nodeType;
                        taskStates[taskId].preengageTime = preengageTime;
                    }
                }
                else
                {
                    taskStates.Add(taskId, new TaskState(nodeType, preengageTime));
                }
            }

            //处理受理状态
            List<string> taskToDelRescheduleOpr = new List<string>();
            foreach (CallTask task in tasks)
            {
                string taskId = task.WorkTaskSeq;
                // Tasks with no row from this user are set to -1 (unread).
                if (taskStates.ContainsKey(taskId))
                {
                    SetTaskStateField(task, taskStates[taskId].nodeType);
                    // Applies only when the hotline's appointment time is non-blank and differs
                    // from the one stored with the furthest step. The task is then shown as read
                    // (node 0) with the state name "已约定", and the task is queued so its later step
                    // rows are deleted.
                    if (!string.IsNullOrWhiteSpace(task.PreengageTime) && task.PreengageTime != taskStates[taskId].preengageTime)
                    {
                        SetTaskStateField(task, 0);
                        task.StateName = "已约定";
                        taskToDelRescheduleOpr.Add(taskId);
                    }
                }
                else
                {
                    SetTaskStateField(task, -1);
                }
            }

            //删掉改约的操作记录
            if (taskToDelRescheduleOpr.Count > 0)
            {
                // Removes only this user's rows with NodeType above 0 for the rescheduled tasks,
                // so read rows (0) remain. Any error here reaches the caller through errMsg.
                sqlStr = string.Format("DELETE FROM CallCenter_Feedback WHERE ReporterID = {0} AND TaskID IN ({1}) AND NodeType > 0", userId, string.Join(",", taskToDelRescheduleOpr.Select(id => string.Format("'{0}'", id))));
                DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
            }
        }

        /// <summary>
        /// Sets both the numeric node type and its display name. A type missing from
        /// nodeTypeSequence gets index -1 and is shown as "已查阅"; 2 has index 4 and maps to "处理中".
        /// </summary>
        private void SetTaskStateField(CallTask task,int taskNodeType)
        {
            task.CurrentNodeType = taskNodeType;
            int ind = nodeTypeSequence.IndexOf(taskNodeType);
            task.StateName = (ind < 0) ? "已查阅" : nodeNameSequence[ind];
        }

        /// <summary>
        /// 根据用户id查询工单（经判断后分配到数据库接口获取或者webservice获取）
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type">类型（0为未办结热线全部工单; 1为已办结热线全部工单）</param>
        /// <returns></returns>
        public ResultData<CallTask> GetCaseListByUserIdAndType(int userId, int type)
        {
            // Dispatches on the static flag set by the constructor; both paths return the same
            // result shape.
            if (useInterface) return GetCaseListByInterface(userId, type); else return GetCaseListByDB(userId, type);
        }

        /// <summary>
        /// 根据路径获取资源文件（不调用热线接口时只取热线服务器（绍兴热线_IPAddr）上的地址）
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public ResultData<byte[]> DownloadByteResource(string path)
        {
            string actualUrl;
            if (useInterface)
            {
                actualUrl = imageServiceUrl + (path.StartsWith("/") ? path.Substring(1) : path);
            }
            else
            {
                // Without the interface, path must already be a full URL.
                actualUrl = path;
            }

            ResultData<byte[]> resData = new ResultData<byte[]>();

            Uri resourceUri, hotlineUri;
            if (!Uri.TryCreate(actualUrl, UriKind.Absolute, out resourceUri)
                || (resourceUri.Scheme != Uri.UriSchemeHttp && resourceUri.Scheme != Uri.UriSchemeHttps)
                || (!useInterface && !(Uri.TryCreate(ipAddr, UriKind.Absolute, out hotlineUri) && resourceUri.Authority == hotlineUri.Authority)))
            {
                exceptionData(resData, "资源路径无效");
                return resData;
            }

            try
            {
                WebClient client = new WebClient();
                // Downloads the whole resource into memory and returns it as the single item of
                // DataList.
                byte[] bt = client.DownloadData(resourceUri);
                resData.DataList.Add(bt);

                successData(resData);
            }
            catch (Exception ex)
            {
                exceptionData(resData, ex);
            }
            
            return resData;
        }

        /// <summary>
        /// 对工单进行反馈（接单、到达、反馈）
        /// </summary>
        /// <param name="feedback"></param>
        /// <returns></returns>
        public ResultWithoutData Feedback(CallFeedback feedback)
        {
            ResultWithoutData resData = new ResultWithoutData();

            //查找反馈人名称。...ReporterID
            string errMsg = "";
            // Looks up the reporter's display name by ReporterID. If the query fails or finds no
            // user, the Reporter supplied with the feedback is stored unchanged.
            string sqlStr_1 = "select 名称 from FLOW_USERS where 用户ID = @reporterId";
            DataTable dtTmp = DatabaseHelper.Instance.ExecuteDataTable(sqlStr_1, ref errMsg, new DbParam[] { DbParam.New("reporterId", feedback.ReporterID) });
            if(dtTmp!=null && dtTmp.Rows.Count>0 && errMsg=="")
            {
                feedback.Reporter = dtTmp.Rows[0][0].ToString();
            }

            //添加反馈到数据库
            DateTime dateTimeNow = DateTime.Now;
            // One timestamp, dateTimeNow, is used both for the stored ReportTime and for the
            // save_date sent onward, so both record the same moment.
            List<DbParam> parms = new List<DbParam>() 
            {
                DbParam.New("TaskID", feedback.TaskID),
                DbParam.New("Description", feedback.Description),
                DbParam.New("Picture", feedback.Picture),
                DbParam.New("NodeType", feedback.NodeType),
                DbParam.New("Reporter", feedback.Reporter),
                DbParam.New("ReporterID", feedback.ReporterID),
                DbParam.New("ReportTime", dateTimeNow),
                DbParam.New("Position", feedback.Position),
                DbParam.New("PreengageTime", feedback.PreengageTime)
            };
            string sqlStr_2 = @"INSERT INTO CallCenter_Feedback(TaskID,Description,Picture,NodeType,Reporter,ReporterID,ReportTime,Position,PreengageTime) 
                        VALUES (@TaskID, @Description, @Picture, @NodeType, @Reporter, @ReporterID, @ReportTime, @Position, @PreengageTime)";
            int ret = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr_2, ref errMsg, parms);
            // ExecuteNonQuery returns the affected row count. Only a successful insert goes on to
            // notify; otherwise the result is -100.
            if (ret>0)  //反馈成功，修改工单状态
            {
                //调用接口告知WEB服务器操作情况
                int retType;
                string retMemo;
                // Reports the step through SetCaseDone. The inserted row is kept whatever the
                // outcome, and a non-zero result is returned as -200 with the hotline's or
                // procedure's message.
                SetCaseDone(feedback.TaskID, feedback.NodeType, feedback.Picture, dateTimeNow, out retType, out retMemo);
                if (retType!=0)
                {
                    resData.ResultCode = -200;
                    resData.ResultMessage = retMemo; //返回的反馈结果描述
                    return resData;
                }
                successData(resData);
            }
            else
            {
                exceptionData(resData, new Exception("操作数据库失败"));
            }

            return resData;
        }

        /// <summary>
        /// 阅单操作
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultWithoutData SetCaseRead(string caseNo,string reporter,string reporterId,string position,string preengageTime)
        {
            ResultWithoutData resData = new ResultWithoutData();
            string errMsg = "";

            // A blank case number is rejected with -3001 before anything is written.
            if(string.IsNullOrWhiteSpace(caseNo))
            {
                resData.ResultCode = -3001;
                resData.ResultMessage = "EX13001:未知工单";
                return resData;
            }

            //添加反馈到数据库
            DateTime dateTimeNow = DateTime.Now;
            // Records the read step as NodeType 0 with an empty picture, in the same row layout as
            // Feedback, so SetCaseState counts it like any other step.
            List<DbParam> parms = new List<DbParam>() 
            {
                DbParam.New("TaskID", caseNo),
                DbParam.New("Description", "已查阅"),
                DbParam.New("Picture", ""),
                DbParam.New("NodeType", 0),
                DbParam.New("Reporter", reporter),
                DbParam.New("ReporterID", reporterId),
                DbParam.New("ReportTime", dateTimeNow),
                DbParam.New("Position", position),
                DbParam.New("PreengageTime", preengageTime)
            };
            string sqlStr = @"INSERT INTO CallCenter_Feedback(TaskID,Description,Picture,NodeType,Reporter,ReporterID,ReportTime,Position,PreengageTime) 
                        VALUES (@TaskID, @Description, @Picture, @NodeType, @Reporter, @ReporterID, @ReportTime, @Position, @PreengageTime)";
            int ret = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, parms);
            if(ret > 0) //反馈成功，修改工单状态
            {
                int retType;
                string retMemo;
                // Notifies with operation 0; on the database path SetCaseDone remaps it to 1.
                SetCaseDone(caseNo,0,"", dateTimeNow, out retType, out retMemo);
                if (retType!=0)
                {
                    resData.ResultCode = -200;
                    resData.ResultMessage = retMemo; //返回的反馈结果描述
                    return resData;
                }

                successData(resData);
            }
            else
            {
                exceptionData(resData, new Exception("操作数据库失败"));
            }

            return resData;
        }

        /// <summary>
        /// 设置工单操作状态
        /// </summary>
        /// <param name="caseNo">任务号</param>
        /// <param name="operType">操作类型 阅读0 接单4 到场1 处理2</param>
        /// <param name="add_file">附加照片，逗号分隔</param>
        /// <param name="operTime"></param>
        /// <param name="ret"></param>
        /// <param name="retMemo"></param>
        private void SetCaseDone(string caseNo, int operType, string add_file, DateTime operTime, out int ret, out string retMemo)
        {
            if (useInterface)
            {
                // The interface receives the caller's operation code unchanged.
                SetCaseDoneByInterface(caseNo, operType, add_file, operTime, out ret, out retMemo);
            }
            else
            {
                // Processing (2) is answered with success and no call on the database path.
                if (operType == 2) //处理的时候不用调用接口（和点到达一起做了即可）
                {
                    ret = 0;
                    retMemo = "";
                }
                else
                {
                    // Remaps codes for the stored procedure: read 0 becomes 1 and arrival 1
                    // becomes 2, while 4 and other codes pass through. The else-if stops a
                    // remapped 0 from being turned into 2 as well.
                    if (operType == 0) operType = 1;
                    else if (operType == 1) operType = 2;
                    SetCaseDoneByDB(caseNo, operType, out ret, out retMemo);
                }
            }
        }

        /// <summary>
        /// 设置工单操作状态(接口实现)
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="operType"></param>
        /// <param name="add_file"></param>
        /// <param name="operTime"></param>
        /// <param name="ret"></param>
        /// <param name="retMemo"></param>
        private void SetCaseDoneByInterface(string caseNo, int operType, string add_file, DateTime operTime,out int ret,out string retMemo)
        {
            try
            {
                // Makes each comma-separated picture path start with "/" and contain
                // "/SXRepairImage". For example, "a.jpg,/SXRepairImage/b.jpg" becomes
                // "/SXRepairImage/a.jpg,/SXRepairImage/b.jpg". The prefix check is a substring
                // test, so a path containing it anywhere is left as is.
                if (!string.IsNullOrWhiteSpace(add_file))
                {
                    List<string> tempList = new List<string>();
                    string[] pathList = add_file.Split(',');
                    string prefix = "/SXRepairImage";
                    foreach (var item in pathList)
                    {
                        var mod = item;
                        if (item.IndexOf('/') != 0)
                        {
                            mod = '/' + mod;
                        }

                        if (!mod.Contains(prefix))
                        {
                            mod = prefix + mod;
                        }

                        tempList.Add(mod);
                    }
                    add_file = string.Join(",", tempList);
                }

                // A non-numeric case number throws here and ends in the catch with ret -1 and the
                // exception message.
                int caseNoInt = int.Parse(caseNo);
                // The joined list is URL-encoded as one field, so commas and slashes are sent
                // percent-encoded. save_date uses the 's' format, local time as
                // yyyy-MM-ddTHH:mm:ss with no zone.
                var postUserObj = new SetCaseDoneRequestData()
                {
                    caseNo = caseNoInt,
                    operate_type = operType,
                    add_file = HttpUtility.UrlEncode(add_file),
                    save_date = operTime.GetDateTimeFormats('s')[0].ToString()
                };
                var postData = new RequestData<SetCaseDoneRequestData>(token, key)
                {
                    Data = postUserObj
                };

                //调用接口操作
                string interfaceName = "SetCaseDone";
                // These names only label the log entries. Every operation posts to the same
                // SetCaseDone endpoint.
                if (operType == 0) interfaceName = "阅单";
                if (operType == 4) interfaceName = "接单";
                if (operType == 1) interfaceName = "到场";
                if (operType == 2) interfaceName = "处理";
                if (operType == 3) interfaceName = "销单";
                var requestJson = JsonConvert.SerializeObject(postData);
                // Logs only the inner request data, so the token and signature in the envelope do
                // not reach the log.
                Logger.Append(DateTime.Now, "绍兴新热线接口", interfaceName, 1, "开始请求", JsonConvert.SerializeObject(postUserObj), DBTool.GetClientIP());

                using (WebClient webClient = new WebClient())
                {
                    webClient.Headers["Content-Type"] = "application/json; charset=utf-8";
                    var resultJsonString = webClient.UploadString(ipAddr + "SetCaseDone", requestJson);
                    // ret -1 marks transport or protocol failures; -2 means the hotline answered
                    // but did not report Ret 2.
                    if (string.IsNullOrWhiteSpace(resultJsonString))
                    {
                        Logger.Append(DateTime.Now, "绍兴新热线接口", interfaceName, 1, "接口调用失败", "接口网络请求失败:" + resultJsonString, DBTool.GetClientIP());
                        ret = -1;
                        retMemo = "接口网络请求失败";
                        return;
                    }

                    ResponseData<SetCaseDoneResponseData> resultObj = JsonConvert.DeserializeObject<ResponseData<SetCaseDoneResponseData>>(resultJsonString);
                    Logger.Append(DateTime.Now, "绍兴新热线接口", interfaceName, 1, "接口返回", JsonConvert.SerializeObject(resultObj), DBTool.GetClientIP());
                    if (!resultObj.IsSuccess())
                    {
                        Logger.Append(DateTime.Now, "绍兴新热线接口", interfaceName, 1, "接口调用失败", JsonConvert.SerializeObject(resultObj), DBTool.GetClientIP());
                        ret = -1;
                        retMemo = "接口异常-" + resultObj.Message;
                        return;
                    }

                    Logger.Append(DateTime.Now, "绍兴新热线接口", interfaceName, 1, "接口调用成功", JsonConvert.SerializeObject(resultObj), DBTool.GetClientIP());
                    // Success requires Code 1 and Data.Ret 2, giving 0. Any other Ret gives -2
                    // with the hotline's memo, and a reply with null Data throws and ends as -1.
                    ret = resultObj.Data.Ret == 2 ? 0 : -2;
                    retMemo = resultObj.Data.Memo;
                }
            }
            catch (Exception ex)
            {
                // Every exception, including parse and network errors, comes back as -1 with its
                // message instead of propagating.
                ret = -1;
                retMemo = ex.Message;
            }
        }

        /// <summary>
        /// 设置工单操作状态（数据库操作）
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="operType"></param>
        /// <param name="ret"></param>
        /// <param name="retMemo"></param>
        private void SetCaseDoneByDB(string caseNo,int operType,out int ret,out string retMemo)
        {
            try
            {
                //执行SQL语句
                List<DbParameter> param = new List<DbParameter>();
                // Output parameters are read back by position after the call, as param[2] for ret
                // and param[3] for retMemo. The order of the Add calls must therefore stay as it
                // is.
                param.Add(DBInstance.Oper.GetIntDbParameter("caseNo"));
                param[0].Value = caseNo;

                param.Add(DBInstance.Oper.GetIntDbParameter("operate_type"));
                param[1].Value = operType;

                param.Add(DBInstance.Oper.GetIntDbParameter("ret")); ;
                param[2].Direction = ParameterDirection.Output;

                param.Add(DBInstance.Oper.GetStringDbParameter("retMemo", 100));
                param[3].Direction = ParameterDirection.Output;

                string errMsg = "";
                DBInstance.ParameterExecuteNoQuery("CallCenter.SetCaseDone", param, CommandType.StoredProcedure, ref errMsg);

                // Any database error reported through errMsg becomes -1 with that message.
                if(errMsg!="")
                {
                    ret = -1;
                    retMemo = errMsg;
                    return;
                }
                // The procedure's own result code is passed back unchanged, and SetCaseDone's
                // callers treat any value other than 0 as a refusal.
                Int32.TryParse(param[2].Value.ToString(), out ret);
                retMemo = param[3].Value.ToString();
            }
            catch(Exception ex)
            {
                ret = -1;
                retMemo = ex.Message;
            }
        }

        /// <summary>
        /// 获取对工单的操作情况
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultData<CallFeedback> GetCaseFeedbackInfo(string caseNo)
        {
            ResultData<CallFeedback> resData = new ResultData<CallFeedback>();

            try
            {
                string errMsg = "";
                // Returns every feedback row for the task, from all reporters. A null case number
                // is queried as an empty string.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("SELECT * FROM CallCenter_Feedback WHERE TaskID=@caseNo", ref errMsg, new DbParam[] { DbParam.New("caseNo", caseNo ?? "") });
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    exceptionData(resData, errMsg);
                    return resData;
                }
                // No rows gives -200 rather than an empty success.
                if (dt == null || dt.Rows.Count == 0)
                {
                    resData.ResultCode = -200;
                    resData.ResultMessage = "未找到关联的反馈信息，可能工单还未反馈";
                    return resData;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    resData.DataList.Add(CallFeedback.BuildFromDataRow(dr));
                }

                successData(resData);
            }
            catch(Exception ex)
            {
                exceptionData(resData, ex);
            }

            return resData;
        }

        /// <summary>
        /// 根据用户id查询未处理工单数量
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResultData<int> GetUndoingCaseNumByUserId(int userId)
        {
            // On success, both paths put two counts in DataList: index 0 pending acceptance, index
            // 1 in progress.
            if (useInterface) return GetUndoingCaseNumByInterface(userId); else return GetUndoingCaseNumByDB(userId);
        }
        public ResultData<int> GetUndoingCaseNumByInterface(int userId)
        {
            ResultData<int> resData = new ResultData<int>();

            var postUserObj = new GetUndoingCaseNumRequestData()
            {
                userId = userId.ToString(),
            };
            // The envelope, and with it the signature timestamp, is built before the try block.
            var postData = new RequestData<GetUndoingCaseNumRequestData>(token, key)
            {
                Data = postUserObj
            };
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.Headers["Content-Type"] = "application/json; charset=utf-8";
                    var resultJsonString = webClient.UploadString(ipAddr + "GetUndoingCaseNum", JsonConvert.SerializeObject(postData));
                    if (string.IsNullOrWhiteSpace(resultJsonString))
                    {
                        exceptionData(resData, "接口网络请求失败");
                        return resData;
                    }

                    ResponseData<GetUndoingCaseNumResponseData> resultObj = JsonConvert.DeserializeObject<ResponseData<GetUndoingCaseNumResponseData>>(resultJsonString);
                    if (!resultObj.IsSuccess())
                    {
                        // An unmatched job number is treated as a user with no orders, returning
                        // 200 with counts 0 and 0. Other refusals give -100.
                        if(resultObj.Message == "未匹配到该工号") //此条件下不报错，默认为0
                        {
                            resData.ResultCode = 200;
                            resData.ResultMessage = "";
                            resData.DataList.Add(0);
                            resData.DataList.Add(0);
                            return resData;
                        }
                        exceptionData(resData, "接口异常-" + resultObj.Message);
                        return resData;
                    }

                    GetUndoingCaseNumResponseData dataObj = resultObj.Data;
                    // Only ret 0 yields the reported counts. Any other ret gives 200 with zeros,
                    // which looks the same as an empty workload.
                    if (dataObj.ret == 0)
                    {
                        resData.ResultCode = 200;
                        resData.ResultMessage = "";
                        resData.DataList.Add(dataObj.UndoingNum);
                        resData.DataList.Add(dataObj.ApproveNum);
                        return resData;
                    }
                    else
                    {
                        resData.ResultCode = 200;
                        resData.ResultMessage = "";
                        resData.DataList.Add(0);
                        resData.DataList.Add(0);
                        return resData;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionData(resData, ex);
            }
            return resData;
        }
        public ResultData<int> GetUndoingCaseNumByDB(int userId)
        {
            ResultData<int> resData = new ResultData<int>();

            try
            {
                //执行SQL语句
                List<DbParameter> param = new List<DbParameter>();
                // The three output parameters are read back by position 1 to 3 after the call, so
                // the order of the Add calls must match.
                param.Add(DBInstance.Oper.GetIntDbParameter("userId"));
                param[0].Value = userId;

                param.Add(DBInstance.Oper.GetIntDbParameter("ret")); ;
                param[1].Direction = ParameterDirection.Output;

                param.Add(DBInstance.Oper.GetIntDbParameter("retUndoingNum")); ;
                param[2].Direction = ParameterDirection.Output;

                param.Add(DBInstance.Oper.GetIntDbParameter("retApproveNum")); ;
                param[3].Direction = ParameterDirection.Output;

                int success = 0;
                string errMsg = "";
                success = DBInstance.ParameterExecuteNoQuery("CallCenter.GetUndoingCaseNum", param, CommandType.StoredProcedure, ref errMsg);
                // Database errors are returned as -100 with the raw message, without the prefix
                // that exceptionData adds.
                if (errMsg != "")
                {
                    resData.ResultCode = -100;
                    resData.ResultMessage = errMsg;
                    return resData;
                }

                int ret = -1;
                // If ret does not parse, TryParse sets it to 0 and the counts branch runs. -1 and
                // any other non-zero value give zeros.
                int.TryParse(param[1].Value.ToString(), out ret);
                if (ret == -1)
                {
                    resData.ResultCode = 200;
                    resData.ResultMessage = "";
                    resData.DataList.Add(0);
                    resData.DataList.Add(0);
                    return resData;
                }
                else if (ret == 0)
                {
                    //待接单数量
                    int retUndoingNum = 0;
                    //处理中数量
                    int retApproveNum = 0;

                    // Counts that do not parse become 0.
                    int.TryParse(param[2].Value.ToString(), out retUndoingNum);
                    int.TryParse(param[3].Value.ToString(), out retApproveNum);

                    resData.ResultCode = 200;
                    resData.ResultMessage = "";
                    resData.DataList.Add(retUndoingNum);
                    resData.DataList.Add(retApproveNum);
                    return resData;
                }
                else
                {
                    resData.ResultCode = 200;
                    resData.ResultMessage = "";
                    resData.DataList.Add(0);
                    resData.DataList.Add(0);
                    return resData;
                }
            }
            catch (Exception ex)
            {
                exceptionData(resData, ex);
                return resData;
            }
        }

        /// <summary>
        /// Mutable holder, so SetCaseState can raise a task's furthest step and its appointment
        /// time in place inside its dictionary.
        /// </summary>
        public class TaskState
        {
            public int nodeType;
            public string preengageTime;
            public TaskState(int nodeType,string preengageTime)
            {
                this.nodeType = nodeType;
                this.preengageTime = preengageTime;
            }
        }
    }


}
