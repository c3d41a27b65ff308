/*
 * Pushes daily patrol tasks from the local database to a remote gas-push service and answers the
 * caller with a JSON status. SendPatrolTaskInfo drives the run: it obtains a bearer token through
 * GetToken and queries unsent tasks whose time window contains the current moment. For each task
 * it builds the plan trail with GetPlanTrailData and posts the task with SendTask. It then posts
 * each task point with SendTaskEquip and SendTaskEquipInfo, and only afterwards flags the row as
 * sent. The service host, credentials and enterprise code come from the data dictionary node
 * "推送任务配置信息", which is read afresh on every call.
 */
using CityServer.LogManager;
using CityServer.Lawer;
using CivCoorTrans = CityServer.Lawer.CivCoorTrans;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;

namespace CityServer.GeneralPorject.DAL.浙里办
{
    /// <summary>
    /// Holds no fields, so calls share no state: the token and host are passed explicitly from
    /// SendPatrolTaskInfo into each send method.
    /// </summary>
    public class ZlbOper
    {
        /// <summary>
        /// Always returns an HTTP text reply of the form {"success":bool,"errMsg":string}; any
        /// exception inside the try stops the loop and turns into success=false with the exception
        /// message.
        /// </summary>
        public Message SendPatrolTaskInfo()
        {
            // These dictionary lookups sit outside the try, so a missing node throws out of the
            // method instead of producing the JSON error reply.
            var dictList = WorkFlowSupport.getDataDict("推送任务配置信息");
            var ip = dictList.Find(p => p.NODENAME == "IP").NODEVALUE;
            var appId = dictList.Find(p => p.NODENAME == "appId").NODEVALUE;
            var appSecret = dictList.Find(p => p.NODENAME == "appSecret").NODEVALUE;
            var entCode = dictList.Find(p => p.NODENAME == "entCode").NODEVALUE;

            JObject info = new JObject();
            info["success"] = true;
            info["errMsg"] = "";

            string strErr = "";

            try
            {
                Logger.Append(DateTime.Now, "浙里办", "SendPatrolTaskInfo", 1, "开始", "", DBTool.GetClientIP());

                // Adds the "已推送" flag column as VarChar(50) on first run, so the select and update
                // below can refer to it.
                if(!DataBaseHelper.ExistColumn("CIV_PATROL_TASK", "已推送", out strErr))
                {
                    DataBaseHelper.InsertColumn(new[] { "CIV_PATROL_TASK" },
                        new[] { "已推送" },
                        new[] { "VarChar(50)" },
                        out strErr);
                }

                // One token serves every task in this run; if fetching it fails, nothing is
                // queried or sent.
                var token = GetToken();

                var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Picks live tasks with CycleName '一日一次' that were never flagged (flag still NULL)
                // and whose StartTime..EndTime range includes now, compared against the formatted
                // "yyyy-MM-dd HH:mm:ss" string.
                var sql = "select * from CIV_PATROL_TASK where IsExist = 1 and CycleName = '一日一次' and 已推送 is NULL" +
                    " and StartTime <= '" + time + "' and EndTime >= '" + time + "'";
                var dtTask = DataBaseHelper.ExecuteDataTable(sql);

                Logger.Append(DateTime.Now, "浙里办", "SendPatrolTaskInfo", 1, "获取任务", "获取数量：" + dtTask.Rows.Count, DBTool.GetClientIP());

                foreach (DataRow dr in dtTask.Rows)
                {
                    // Round-trips each date through DateTime so the payload always carries the
                    // "yyyy-MM-dd HH:mm:ss" form regardless of how the column is stored.
                    var taskStartTime = DBTool.ToString(dr["StartTime"]);
                    taskStartTime = Convert.ToDateTime(taskStartTime).ToString("yyyy-MM-dd HH:mm:ss");
                    var taskEndTime = DBTool.ToString(dr["EndTime"]);
                    taskEndTime = Convert.ToDateTime(taskEndTime).ToString("yyyy-MM-dd HH:mm:ss");
                    var taskCode = DBTool.ToString(dr["Code"]);
                    var id = DBTool.ToString(dr["ID"]);
                    var users = DBTool.ToString(dr["UserIDs"]);
                    users = users.Trim(',');

                    SendDataModal dataModal = new SendDataModal();
                    dataModal.code = taskCode;
                    dataModal.inspectBeginTime = taskStartTime;
                    dataModal.inspectFinishTime = taskEndTime;
                    dataModal.entCode = entCode;
                    dataModal.type = "巡检";
                    dataModal.planTrailId = new PlanTrailModal();
                    dataModal.planTrailId.type = "MultiLineString";
                    dataModal.planTrailId.coordinates = GetPlanTrailData(id);

                    dataModal.realTrailId = new RealTrailModal();
                    dataModal.realTrailId.type = "MultiLineString";
                    // Assigns the same list instance, so both trail properties serialize identical
                    // coordinates.
                    dataModal.realTrailId.coordinates = dataModal.planTrailId.coordinates;

                    //推送任务
                    SendTask(dataModal, ip, token);
                    //推送任务设备
                    SendTaskEquip(id, ip, token);

                    // The flag is set only after both sends return; if the equipment push fails,
                    // this task stays unflagged and is sent again, task included, on the next run,
                    // while tasks already flagged earlier in the loop stay flagged.
                    var sql1 = "update CIV_PATROL_TASK set 已推送 = '1' where ID = '" + EscapeSql(id) + "'";
                    DataBaseHelper.ExecuteNonQuery(sql1);
                }
            }
            catch (Exception e)
            {
                // Logged and reported only; nothing rolls back the tasks already flagged in this
                // run.
                Logger.Append(DateTime.Now, "浙里办", "SendPatrolTaskInfo", 1, "程序异常", "异常信息：" + e.Message, DBTool.GetClientIP());

                info["success"] = false;
                info["errMsg"] = e.Message;
            }

            // Relies on a current WCF web operation context; without one,
            // WebOperationContext.Current is null.
            Message response = WebOperationContext.Current.CreateTextResponse(
                JsonConvert.SerializeObject(info), "application/json; charset=utf-8");

            return response;
        }

        /// <summary>
        /// Posts the task as a JSON body with the token in the Authorization header, and returns
        /// normally only when the service's msg is exactly "推送成功".
        /// </summary>
        public void SendTask(SendDataModal task, string ip, string token)
        {
            try
            {
                Logger.Append(DateTime.Now, "浙里办", "SendTask", 1, "发送任务", "开始发送任务信息," + task.code, DBTool.GetClientIP());
                var url = ip + "/api/gasPush/gas-push-data-server/api/push/gasPatrolTask/pushData";
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Headers["Authorization"] = token;
                //添加参数  
                var taskStr = JsonConvert.SerializeObject(task);
                byte[] bs = Encoding.UTF8.GetBytes(taskStr);
                Stream reqStream = req.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                WebResponse wr = req.GetResponse();//响应结果  
                var sr = new StreamReader(wr.GetResponseStream(), Encoding.UTF8);
                string html = sr.ReadToEnd();//获取html  
                sr.Close();

                var modal = JsonConvert.DeserializeObject<ResModal2>(html);
                // Any other msg, including a null msg from a response lacking that field, counts
                // as failure.
                if(modal.msg == "推送成功")
                {
                    return;
                }
                else
                {
                    Logger.Append(DateTime.Now, "浙里办", "GetToken", 1, "发送任务失败", "错误信息," + modal.msg, DBTool.GetClientIP());
                    throw new Exception(modal.msg);
                }


            }
            catch (Exception e)
            {
                // Re-throws a new exception carrying only the message, which is what
                // SendPatrolTaskInfo later reports as errMsg.
                Logger.Append(DateTime.Now, "浙里办", "GetToken", 1, "发送任务异常", "异常信息," + e.Message, DBTool.GetClientIP());
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Sends one request per point of Type '1' belonging to the task, in query order; the first
        /// failing request throws and skips the remaining points.
        /// </summary>
        public void SendTaskEquip(string id, string ip, string token)
        {
            Logger.Append(DateTime.Now, "浙里办", "GetToken", 1, "发送任务设备", "开始,任务Id" + id, DBTool.GetClientIP());

            // The join against CIV_PATROL_TASK supplies the task Code that each item request must
            // reference.
            var sql = @"select A.FieldValue,A.Geom,B.Code from CIV_PATROL_TASK_POINT A join CIV_PATROL_TASK B on A.TaskID = B.ID
                            where A.TaskID = '" + EscapeSql(id) + "' and A.Type = '1'";
            var dt = DataBaseHelper.ExecuteDataTable(sql);

            foreach(DataRow dr in dt.Rows)
            {
                var modal = new ItemModal();
                modal.taskCode = DBTool.ToString(dr["Code"]);
                modal.itemCode = DBTool.ToString(dr["FieldValue"]);

                var geom = DBTool.ToString(dr["Geom"]);
                var lat = 0.0;
                var lon = 0.0;
                // Geom is expected as "x,y"; an empty value or one without a comma leaves lat and
                // lon at 0, so the point is still sent, at 0,0.
                if(!string.IsNullOrWhiteSpace(geom) && geom.Contains(","))
                {
                    var x2 = DBTool.ToDouble(geom.Split(',')[0]);
                    var y2 = DBTool.ToDouble(geom.Split(',')[1]);

                    // The arguments are passed y first, then x, and the results come back as lat
                    // then lon; GetPlanTrailData uses the same order.
                    CivCoorTrans.CoorTrans.CoorTransBackward(y2, x2, out lat, out lon);
                }

                modal.lat = Math.Round(lat, 6);
                modal.lon = Math.Round(lon, 6);

                SendTaskEquipInfo(ip, token, modal);
            }
        }

        /// <summary>
        /// Sends every field as a query-string parameter instead of a body; the values are inserted
        /// by string.Format without URL encoding.
        /// </summary>
        public void SendTaskEquipInfo(string ip, string token, ItemModal item)
        {
            var url = ip + "/api/gasPush/gas-push-data-server/api/push/gasPatrolItem/pushData";
            // For example, itemCode "A1", taskCode "T9", lat 30.1, lon 120.2 produce
            // "?itemCode=A1&itemType=...&taskCode=T9&lat=30.1&lon=120.2".
            url += string.Format("?itemCode={0}&itemType={1}&taskCode={2}&lat={3}&lon={4}",
                item.itemCode, item.itemType, item.taskCode, item.lat, item.lon);

            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "POST";
            req.ContentType = "application/json";
            req.Headers["Authorization"] = token;
            // No body: its length 0 said, as .NET Framework sends it (Mono sends none, which an HTTP server refuses with 411).
            req.ContentLength = 0;

            WebResponse wr = req.GetResponse();//响应结果  
            var sr = new StreamReader(wr.GetResponseStream(), Encoding.UTF8);
            string html = sr.ReadToEnd();//获取html  
            sr.Close();

            // This method does not log; a failure message propagates through SendTaskEquip to the
            // catch in SendPatrolTaskInfo.
            var modal = JsonConvert.DeserializeObject<ResModal2>(html);
            if(modal.msg == "推送成功")
            {
                return;
            }
            else
            {
                throw new Exception(modal.msg);
            }
        }

        /// <summary>
        /// Requests an access token with a signed timestamp; returns the token only when the
        /// reply's code is 200 and throws with the reply's message otherwise, logging both cases of
        /// failure.
        /// </summary>
        public string GetToken()
        {
            string token = "";

            Logger.Append(DateTime.Now, "浙里办", "GetToken", 1, "开始", "获取token", DBTool.GetClientIP());

            // Only IP, appId and appSecret are needed here; entCode is read by SendPatrolTaskInfo
            // alone.
            var dictList = WorkFlowSupport.getDataDict("推送任务配置信息");
            var ip = dictList.Find(p => p.NODENAME == "IP").NODEVALUE;
            var appId = dictList.Find(p => p.NODENAME == "appId").NODEVALUE;
            var appSecret = dictList.Find(p => p.NODENAME == "appSecret").NODEVALUE;

            var url = ip + "/api/gasPush/app-register/enterprise/register/getAccessToken";

            try
            {
                DateTime nowTime = DateTime.Now;
                // Subtracting 1970-01-01 08:00 from local time yields Unix epoch milliseconds
                // exactly when the server clock runs at UTC+8; the value is truncated to a whole
                // number by Convert.ToInt64.
                DateTime unixStart = new DateTime(1970, 1, 1, 8, 0, 0);
                var timespan = Convert.ToInt64(nowTime.Subtract(unixStart).TotalMilliseconds);

                // The signature is the MD5 hex of appId, appSecret and the decimal timestamp
                // concatenated with no separators, and the same timestamp is sent as timeStamp so
                // the server can rebuild it.
                var sign = GetMD5str(appId + appSecret + timespan);

                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                JObject infos = new JObject();

                infos["timeStamp"] = timespan;
                infos["appId"] = appId;
                infos["sign"] = sign;

                byte[] bs = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(infos));
                Stream reqStream = req.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                WebResponse wr = req.GetResponse();//响应结果  
                var sr = new StreamReader(wr.GetResponseStream(), Encoding.UTF8);
                string html = sr.ReadToEnd();//获取html  
                sr.Close();

                var modal = JsonConvert.DeserializeObject<TokenModal>(html);
                // The service signals success in the body's code field, not through the HTTP
                // status.
                if(modal.code == 200)
                {
                    token = modal.token;
                }
                else
                {
                    throw new Exception(modal.message);
                }
            }
            catch (Exception e)
            {
                Logger.Append(DateTime.Now, "浙里办", "GetToken", 1, "异常", "获取token失败，" + e.Message, DBTool.GetClientIP());
                throw new Exception(e.Message);
            }

            return token;
        }

        /// <summary>
        /// Builds a GeoJSON-style MultiLineString coordinate list: each Type '2' point row becomes
        /// one two-point segment of [lon, lat] pairs rounded to 6 decimals.
        /// </summary>
        public List<List<List<double>>> GetPlanTrailData(string taskId)
        {
            var sql = @"select * from CIV_PATROL_TASK_POINT where TaskID = '" + EscapeSql(taskId) + "' and Type = '2'";
            var dt = DataBaseHelper.ExecuteDataTable(sql);

            var data = new List<List<List<double>>>();

            foreach(DataRow dr in dt.Rows)
            {
                var dataModal = new List<List<double>>();

                var geomStr = DBTool.ToString(dr["Geom"]);

                // Geom must look like "x1,y1|x2,y2"; a value without '|' or without a comma throws
                // IndexOutOfRangeException, which aborts the whole push.
                var x1 = DBTool.ToDouble(geomStr.Split('|')[0].Split(',')[0]);
                var y1 = DBTool.ToDouble(geomStr.Split('|')[0].Split(',')[1]);
                var x2 = DBTool.ToDouble(geomStr.Split('|')[1].Split(',')[0]);
                var y2 = DBTool.ToDouble(geomStr.Split('|')[1].Split(',')[1]);

                var lat1 = 0.0;
                var lon1 = 0.0;
                var lat2 = 0.0;
                var lon2 = 0.0;

                // Each end is converted separately from the stored x,y into latitude and
                // longitude.
                CivCoorTrans.CoorTrans.CoorTransBackward(y1, x1, out lat1, out lon1);
                CivCoorTrans.CoorTrans.CoorTransBackward(y2, x2, out lat2, out lon2);

                // Longitude comes first in each pair, as GeoJSON coordinates require.
                var data1 = new List<double>();
                data1.Add(Math.Round(lon1, 6));
                data1.Add(Math.Round(lat1, 6));

                var data2 = new List<double>();
                data2.Add(Math.Round(lon2, 6));
                data2.Add(Math.Round(lat2, 6));

                dataModal.Add(data1);
                dataModal.Add(data2);

                data.Add(dataModal);
            }


            return data;
        }

        /// <summary>
        /// Collects patrol track points for the given users between two times, ordered by
        /// PATROLTIME, and pairs them into two-point segments.
        /// </summary>
        public List<List<List<double>>> GetRealTrailData(string userId, string startTime, string endTime)
        {
            var data = new List<List<List<double>>>();

            // For example, userId "u1,u2" becomes ('u1','u2'); an empty userId yields ('').
            var userIds = "(";
            for (int i = 0; i < userId.Split(',').Length; i++)
            {
                userIds += "'" + EscapeSql(userId.Split(',')[i]) + "',";
            }
            userIds = userIds.Trim(',');
            userIds += ")";
            var sql = "select * from PATROLHISTORY where PATROLERID in " + userIds + " and PATROLTIME >= '" + EscapeSql(startTime) + "' and PATROLTime <= '" + EscapeSql(endTime) + "' " +
                            "order by PATROLTIME";
            var dt = DataBaseHelper.ExecuteDataTable(sql);

            var dstData = new List<string>();

            foreach (DataRow dr in dt.Rows)
            {
                string strData = DBTool.ToString(dr["TRACESTR"]);
                for (int i = 0; i < strData.Split('|').Length; i++)
                {
                    var lat = 0.0;
                    var lon = 0.0;
                    if (string.IsNullOrWhiteSpace(strData.Split('|')[i]))
                    {
                        continue;
                    }
                    else
                    {
                        var x2 = 0.0;
                        var y2 = 0.0;

                        var gjlx = strData.Split('|')[i];
                        // Each '|'-separated record keeps its position data in the eighth comma
                        // field, itself split on '_' with index 2 read as y and index 3 as x;
                        // shorter records throw IndexOutOfRangeException.
                        gjlx = gjlx.Split(',')[7];
                        if (gjlx.Contains("BD-GPS"))
                        {
                            var gjx = DBTool.ToDouble(gjlx.Split('_')[3]);
                            var gjy = DBTool.ToDouble(gjlx.Split('_')[2]);

                            // Records tagged "BD-GPS" are converted from Baidu BD-09 coordinates;
                            // only the other branch rounds to 6 decimals.
                            CivCoorTrans.supportClasses.WGS84Convert.FromBaidu09(gjy, gjx, out y2, out x2);
                        }
                        else
                        {
                            x2 = DBTool.ToDouble(gjlx.Split('_')[3]);
                            y2 = DBTool.ToDouble(gjlx.Split('_')[2]);

                            x2 = Math.Round(x2, 6);
                            y2 = Math.Round(y2, 6);
                        }

                        // Stored as "y,x" text and parsed back below, so the first element of each
                        // output pair is the index-2 value.
                        dstData.Add(y2 + "," + x2);
                    }
                }
            }


            var dataModal = new List<List<double>>();
            // Points are taken two at a time without overlap, and a lone last point is doubled:
            // five points p0..p4 give [p0,p1], [p2,p3], [p4,p4], with no segment joining p1 to p2.
            for (int i = 0; i < dstData.Count; i++)
            {
                if (i % 2 == 0)
                {
                    dataModal = new List<List<double>>();
                    var modal = new List<double>();

                    modal.Add(DBTool.ToDouble(dstData[i].Split(',')[0]));
                    modal.Add(DBTool.ToDouble(dstData[i].Split(',')[1]));
                    dataModal.Add(modal);

                    if (i == dstData.Count - 1)
                    {
                        dataModal.Add(modal);

                        data.Add(dataModal);
                    }
                }
                else
                {
                    var modal = new List<double>();

                    modal.Add(DBTool.ToDouble(dstData[i].Split(',')[0]));
                    modal.Add(DBTool.ToDouble(dstData[i].Split(',')[1]));
                    dataModal.Add(modal);

                    data.Add(dataModal);
                }
            }

            return data;
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters; "x2" already emits
        /// lowercase, so the final ToLower changes nothing.
        /// </summary>
        public string GetMD5str(string str)
        {
            string output = "";
            MD5 md5 = MD5.Create();
            byte[] buffer = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            for (int i = 0; i < buffer.Length; i++)
            {
                output += buffer[i].ToString("x2");
            }

            return output.ToLower();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. a'b
        /// becomes a''b; null is returned as null and concatenates as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
