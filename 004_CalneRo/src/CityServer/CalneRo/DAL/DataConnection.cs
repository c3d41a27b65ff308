/*
 * Pushes patrol tasks and their GPS trails for a date window to an external data center over HTTP.
 * DataConnectionOfPatrol reads configuration and tasks from the database, builds one JSON record
 * per task and one per user trail, can encrypt each record through a Thrift service, and posts it
 * through SendDataConnectionRequest. The tables PatrolTaskDataConnection and
 * PatrolTrailDataConnection keep the last record built for each task and each task/user trail, so
 * a later run resends the stored record while it still matches instead of rebuilding it. Database
 * errors end the run with code -0001, while a reply whose code is not "200" is only logged and the
 * loop moves on.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RSAUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Thrift.Protocol;
using Thrift.Transport;
using Peldavia.MapGISCitySvr.NewPatrol;
using Status = CityServer.Lawer.Status;

namespace CityServer.CalneRo.DAL
{
    class DataConnection
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b, and null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="uri">请求方式</param>
        /// <param name="jsonStr">发送数据</param>
        /// <returns></returns>
        public Status SendDataConnectionRequest(string uri, string jsonStr, string Url)
        {
            Status status = new Status();
            // The target is the configured base address and the per-call path joined with one
            // slash.
            string sURL = Url + @"/" + uri;
            HttpWebRequest request = WebRequest.Create(sURL) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";
            // Sends the body at once instead of first waiting for an HTTP 100-Continue reply.
            request.ServicePoint.Expect100Continue = false;
            // The payload, either the JSON array text or its encrypted form, is placed as the
            // string value of a single data field.
            jsonStr = "{\"data\":\"" + jsonStr + "\"}";
            byte[] postData = Encoding.UTF8.GetBytes(jsonStr);
            request.ContentLength = postData.Length;
            using (Stream writer = request.GetRequestStream()) //POST请求中参数传递
            {
                writer.Write(postData, 0, postData.Length);
                writer.Close();
            }
            //发送巡检信息对接日志
            Logger.Append(DateTime.Now, "巡检信息对接", "Result", 1, "发送请求", "url：" + sURL + "参数：" + jsonStr, DBTool.GetClientIP());
            // HttpWebRequest.GetResponse throws WebException for error HTTP statuses, and nothing
            // here catches it, so it reaches the caller's catch block.
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse) //返回值
            {
                // If the reply body is not a JSON object, result is null and the lines below
                // throw.
                JObject result = JToken.ReadFrom(new JsonTextReader(new StreamReader(response.GetResponseStream()))) as JObject;
                //发送巡检信息对接日志
                Logger.Append(DateTime.Now, "巡检信息对接", "Result", 1, "返回结果", "url：" + sURL + "结果：" + result.ToString(), DBTool.GetClientIP());
                // Callers treat "200" in the reply's code field as success.
                status.statusCode = DBTool.ToString(result["code"]);
                status.errMsg = DBTool.ToString(result["msg"]);
                return status;
            }
        }

        /// <summary>
        /// Passing "1" in isEncryption turns on encryption; the dates are strings compared directly
        /// in SQL, in the same "yyyy-MM-dd HH:mm:ss" form used for the default below.
        /// </summary>
        public Status DataConnectionOfPatrol(string isEncryption, string dateFrom, string dateTo)
        {
            string error = "";
            Logger.Append(DateTime.Now, "巡检信息对接", "Result", 1, "开始", "1", DBTool.GetClientIP());
            Status status = new Status();
            try
            {
                // If either bound is blank, both are replaced, so the window becomes the whole
                // current day.
                if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
                {
                    string date = DateTime.Now.ToString("yyyy-MM-dd");
                    dateFrom = date + " 00:00:00";
                    dateTo = date + " 23:59:59";
                }
                //获取配置
                List<DataDict> pzxxs = WorkFlowSupport.getDataDict("业务数据接口对接配置");
                // Find returns null for a missing setting, so reading NODEVALUE then throws and
                // the outer catch returns -0001.
                string QYID = pzxxs.Find(s => s.NODENAME == "企业ID").NODEVALUE;
                string QYMC = pzxxs.Find(s => s.NODENAME == "企业名称").NODEVALUE;
                string FaIP = pzxxs.Find(s => s.NODENAME == "加密程序IP").NODEVALUE;
                string Url = pzxxs.Find(s => s.NODENAME == "接口url").NODEVALUE;
                string PAT_URL = pzxxs.Find(s => s.NODENAME == "巡检信息url").NODEVALUE;
                string POSITION_URL = pzxxs.Find(s => s.NODENAME == "巡检轨迹url").NODEVALUE;
                // The user table is loaded once and searched in memory to turn task user IDs into
                // phone numbers.
                DataTable users = DataBaseHelper.ExecuteDataTable("select * from FLOW_USERS", out error);
                DataBaseHelper.ExecuteDataTable("select * from CIV_TRACE_HISTORY where ReportTime between '" + EscapeSql(dateFrom) + "' and '" + EscapeSql(dateTo) + "' order by UserID,ID", out error);
                // Selects tasks that overlap the window: a task from the day before to the day
                // after a one-day window still matches, because it starts before the window's end
                // and ends after its start.
                DataTable pats = DataBaseHelper.ExecuteDataTable("select * from CIV_PATROL_TASK where IsExist >= 1 and IsSend in ('0','1') and StartTime<='" + EscapeSql(dateTo) + "' and EndTime>='" + EscapeSql(dateFrom) + "'", out error);
                // Each query call overwrites error, so at this point it holds the result of the
                // task query.
                if (!string.IsNullOrWhiteSpace(error))
                {
                    status.errMsg = error;
                    status.statusCode = "-0001";
                    return status;
                }
                foreach (DataRow pat in pats.Rows)
                {
                    // A task counts as done only when both counters are full, e.g. ArriveSum 5 of
                    // TotalSum 5 and FeedbackSum 3 of TotalFBSum 3; 5 of 4 makes it unfinished.
                    string state = DBTool.ToInt(pat["ArriveSum"]) == DBTool.ToInt(pat["TotalSum"]) && DBTool.ToInt(pat["FeedbackSum"]) == DBTool.ToInt(pat["TotalFBSum"]) ? "已完成" : "未完成";
                    //获取记录
                    DataTable dataTable = DataBaseHelper.ExecuteDataTable("select * from PatrolTaskDataConnection where Missioncode='" + EscapeSql(DBTool.ToString(pat["Code"])) + "' and Status='" + state + "'", out error);
                    // Outer commas are trimmed first, e.g. ",u1,u2," gives u1 and u2; an empty
                    // field gives one empty ID.
                    string[] userIDs = DBTool.ToString(pat["UserIDs"]).Trim(',').Split(',');
                    JObject jObject = new JObject();
                    if (dataTable.Rows.Count > 0)
                    {
                        DataRow dataRow = dataTable.Rows[0];
                        jObject["COMPANY_ID"] = QYID;
                        jObject["COMPANY_NAME"] = QYMC;
                        jObject["PAT_TASK"] = DBTool.ToString(dataRow["PAT_TASK"]);
                        jObject["PAT_PERSON"] = DBTool.ToString(dataRow["PAT_PERSON"]);
                        jObject["PAT_PHONE"] = DBTool.ToString(dataRow["PAT_PHONE"]);
                        jObject["PAT_TIME"] = DBTool.ToString(dataRow["PAT_TIME"]).Replace('/', '-');
                        jObject["Missioncode"] = DBTool.ToString(dataRow["Missioncode"]);
                        jObject["Status"] = DBTool.ToString(dataRow["Status"]);
                    }
                    else
                    {
                        List<string> phones = new List<string>();
                        foreach (var item in userIDs)
                        {
                            // IDs with no user row are skipped, so phones can be shorter than
                            // userIDs.
                            DataRow[] drs = users.Select("用户ID='" + EscapeSql(item) + "'");
                            if (drs.Length > 0)
                            {
                                phones.Add(DBTool.ToString(drs[0]["PHONE"]));
                            }
                        }
                        jObject["COMPANY_ID"] = QYID;
                        jObject["COMPANY_NAME"] = QYMC;
                        jObject["PAT_TASK"] = DBTool.ToString(pat["Name"]);
                        jObject["PAT_PERSON"] = DBTool.ToString(pat["UserNames"]);
                        // Phones are joined with a comma on each end, e.g. ",p1,p2,".
                        jObject["PAT_PHONE"] = phones.Count > 0 ? "," + string.Join(",", phones) + "," : "";
                        jObject["PAT_TIME"] = DBTool.ToString(pat["StartTime"]).Replace('/', '-');
                        jObject["Missioncode"] = DBTool.ToString(pat["Code"]);
                        jObject["Status"] = state;
                        // The delete matches Missioncode only, so the record with the older state
                        // is removed before the new one is inserted; the stored phone field is
                        // ",," when no phones were found.
                        DataBaseHelper.ExecuteNonQuery(@"delete from PatrolTaskDataConnection where Missioncode='" + EscapeSql(DBTool.ToString(pat["Code"])) + @"';
                                         insert into PatrolTaskDataConnection(PAT_TASK,PAT_PERSON,PAT_PHONE,PAT_TIME,Missioncode,Status)
                                         values('" + EscapeSql(DBTool.ToString(pat["Name"])) + @"','" + EscapeSql(DBTool.ToString(pat["UserNames"])) + @"','," + EscapeSql(string.Join(",", phones)) + @",','" + EscapeSql(DBTool.ToString(pat["StartTime"]).Replace('/', '-')) + @"','" + EscapeSql(DBTool.ToString(pat["Code"])) + @"','" + state + @"')", out error);
                        if (!string.IsNullOrWhiteSpace(error))
                        {
                            status.errMsg = error;
                            status.statusCode = "-0001";
                            return status;
                        }
                    }
                    // The receiver gets a one-element JSON array per task.
                    string jsonStr = "[" + jObject.ToString() + "]";
                    Logger.Append(DateTime.Now, "巡检信息对接", "Result", 1, "加密前", "参数：" + jsonStr, DBTool.GetClientIP());
                    if (isEncryption == "1")
                    {
                        //加密数据
                        try
                        {
                            // A new Thrift binary-protocol socket to port 9090 on the configured
                            // host is opened for each record.
                            TTransport transport = new TSocket(FaIP, 9090);
                            Client client = new Client(new TBinaryProtocol(transport));
                            transport.Open();
                            try
                            {
                                jsonStr = client.encrypt(jsonStr);
                            }
                            finally
                            {
                                // The socket is closed even when encrypt throws.
                                transport.Close();
                            }
                        }
                        catch (TransException x)
                        {
                            // Only TransException is handled here, so jsonStr keeps the value it
                            // had before the call; other exceptions reach the outer catch.
                            Console.WriteLine(x.StackTrace);
                        }
                    }
                    Status result1 = SendDataConnectionRequest(PAT_URL, jsonStr, Url);
                    // A rejected task is logged and its trails are still processed and sent.
                    if (result1.statusCode != "200")
                    {
                        Logger.Append(DateTime.Now, "巡检信息对接", "", 1, "传输巡检任务失败", "任务编号：" + DBTool.ToString(pat["Code"]) + "错误码：" + result1.statusCode + "错误信息：" + result1.errMsg, DBTool.GetClientIP());
                    }
                    //获取巡检轨迹
                    var posList = new NewPatrolREST().GetPerHisPosition(string.Join(",", userIDs), DBTool.ToString(pat["StartTime"]), DBTool.ToString(pat["EndTime"]), "", "", "", "", false, true, false).Ppoint;
                    foreach (OneHisPosition item in posList)
                    {
                        //获取记录
                        JObject jObject_POSITION = new JObject();
                        // A stored trail is reused only if it was written at or after the task's
                        // end time; one saved while the task was still running is rebuilt on the
                        // next run.
                        DataTable dataTable_POSITION = DataBaseHelper.ExecuteDataTable("select * from PatrolTrailDataConnection where PAT_ID='" + EscapeSql(DBTool.ToString(pat["Code"])) + "' and UserID='" + EscapeSql(Convert.ToString(item.PerID)) + "' and CraterTime>='" + EscapeSql(DBTool.ToString(pat["EndTime"])) + "'", out error);
                        if (dataTable_POSITION.Rows.Count > 0)
                        {
                            DataRow dataRow = dataTable_POSITION.Rows[0];
                            jObject_POSITION["COMPANY_ID"] = QYID;
                            jObject_POSITION["PAT_ID"] = DBTool.ToString(dataRow["PAT_ID"]);
                            jObject_POSITION["PAT_RrolLength"] = DBTool.ToString(dataRow["PAT_RrolLength"]);
                            jObject_POSITION["Positions"] = DBTool.ToString(dataRow["Positions"]);
                            jObject_POSITION["UserID"] = DBTool.ToString(dataRow["UserID"]);
                        }
                        else
                        {
                            jObject_POSITION["COMPANY_ID"] = QYID;
                            jObject_POSITION["PAT_ID"] = DBTool.ToString(pat["Code"]);
                            // On a miss the trail is built from the live positions and saved for
                            // reuse.
                            jObject_POSITION["PAT_RrolLength"] = item.Pdistance;
                            //拼接巡检轨迹
                            List<string> pointList = new List<string>();
                            // Points are separated by '|'; empty pieces, such as one after a
                            // trailing '|', are skipped.
                            foreach (string point in item.Ppoint.Split('|'))
                            {
                                if (!string.IsNullOrWhiteSpace(point))
                                {
                                    string[] pointArr = point.Split(',');
                                    JObject jOb = new JObject();
                                    // A point's eighth comma field is split on '_', and its third
                                    // and fourth parts are taken as longitude and latitude, so
                                    // a_b_x_y gives x and y; a point with fewer fields throws and
                                    // ends the run through the outer catch.
                                    jOb["LONGITUDE"] = pointArr[7].Split('_')[2];
                                    jOb["LATITUDE"] = pointArr[7].Split('_')[3];
                                    jOb["PAT_TIME"] = pointArr[0].Replace('/', '-');
                                    pointList.Add(jOb.ToString(Newtonsoft.Json.Formatting.None));
                                }
                            }
                            jObject_POSITION["Positions"] = "[" + string.Join(",", pointList) + "]";
                            // Any older trail for this task and user is deleted, and the new one
                            // is stored with the current time as CraterTime, which the reuse check
                            // above compares with the task's end time.
                            DataBaseHelper.ExecuteNonQuery(string.Format(@"delete from PatrolTrailDataConnection where PAT_ID='{0}' and UserID='{1}' ;
                                         insert into PatrolTrailDataConnection(PAT_ID,Positions,PAT_RrolLength,UserID,CraterTime)
                                         values('{2}','{3}','{4}','{5}','{6}')", EscapeSql(DBTool.ToString(pat["Code"])), EscapeSql(Convert.ToString(item.PerID)), EscapeSql(DBTool.ToString(pat["Code"])), EscapeSql("[" + string.Join(",", pointList) + "]"), EscapeSql(Convert.ToString(item.Pdistance)), EscapeSql(Convert.ToString(item.PerID)), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), out error);
                            if (!string.IsNullOrWhiteSpace(error))
                            {
                                status.errMsg = error;
                                status.statusCode = "-0001";
                                return status;
                            }
                        }
                        // As with tasks, each trail is sent as a one-element array.
                        string jsonStr_POSITION = "[" + jObject_POSITION.ToString() + "]";
                        Logger.Append(DateTime.Now, "巡检信息对接", "Result", 1, "加密前", "参数：" + jsonStr_POSITION, DBTool.GetClientIP());
                        if (isEncryption == "1")
                        {
                            //加密数据
                            try
                            {
                                // Same per-record encryption call as for the task payload.
                                TTransport transport = new TSocket(FaIP, 9090);
                                Client client = new Client(new TBinaryProtocol(transport));
                                transport.Open();
                                try
                                {
                                    jsonStr_POSITION = client.encrypt(jsonStr_POSITION);
                                }
                                finally
                                {
                                    transport.Close();
                                }
                            }
                            catch (TransException x)
                            {
                                Console.WriteLine(x.StackTrace);
                            }
                        }

                        //传输到数据中心
                        Status result_position = SendDataConnectionRequest(POSITION_URL, jsonStr_POSITION, Url);
                        // A rejected trail is only logged, and the next trail or task follows.
                        if (result_position.statusCode != "200")
                        {
                            Logger.Append(DateTime.Now, "巡检信息对接", "", 1, "传输巡检轨迹失败", "任务编号：" + DBTool.ToString(pat["Code"]) + "错误码：" + result_position.statusCode + "错误信息：" + result_position.errMsg, DBTool.GetClientIP());
                        }
                    }
                }
                // On success the status is returned without setting any field.
                return status;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed HTTP request or a missing setting, stops the
                // remaining tasks and is reported as -0001 with its message.
                Logger.Append(DateTime.Now, "巡检信息对接", "", 1, "错误", "错误信息：" + ex.Message, DBTool.GetClientIP());
                status.errMsg = ex.Message;
                status.statusCode = "-0001";
                return status;
            }
        }
    }
}
