/*
 * Gathers statistics for a map dashboard from several branch servers and from the local database.
 * GetOnlineUser, GetEventYHSumByType and GetArriveSumAll share one pattern. Each reads every row
 * of 资产汇总表 that has a non-empty bizIp and calls that host over HTTP through GetServiceData. It
 * then wraps each company's reply in a JSON Message built by hand. The per-branch routes they call
 * are served by GetYHEventSum and GetArriveSum, which work out figures from local tables. GetToken
 * passes a token request on to one company's webgisIp host. A host whose call throws is left out
 * of the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using CityServer.CalneRo.Model;
using CityServer.Lawer;
using MapGISCitySvr_Patrol_Standard.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Peldavia.MapGISCitySvr.Lawer;
using PeldaviaCitySys_Result;
using System.Web;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.Data;
using System.ServiceModel;


namespace CityServer.CalneRo.DAL
{
    public class OnePictureOper
    {
        /// <summary>
        /// Sends a GET to url and reads the whole body as UTF-8. It turns that JSON into T and
        /// replaces whatever result held. Network errors, non-success HTTP status (WebException)
        /// and JSON errors are not caught here. They pass up to the caller, and each caller catches
        /// them one host at a time.
        /// </summary>
        public void GetServiceData<T>(string url, ref T result)
        {
            var stream = (HttpWebRequest.Create(url) as HttpWebRequest).GetResponse().GetResponseStream();
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                string s = sr.ReadToEnd();
                result = JsonConvert.DeserializeObject<T>(s);
            }
        }

        /// <summary>
        /// 连接巡线主机获取在线巡线数量
        /// </summary>
        /// <returns></returns>
        public Message GetOnlineUser()
        {
            JObject result = new JObject();
            result["data"] = "";
            result["success"] = true; result["message"] = "";
            string requestURL = "/CityInterface/services/peldavia_mapgiscitysvr_newpatrol/rest/newpatrolrest.svc/GetPatrolerPosition";
            string station = "";
            // Each row gives at most one entry in data. That entry is labelled with the row's
            // companyName.
            var dt = DataBaseHelper.ExecuteDataTable("select * from 资产汇总表 where bizIp is not null and bizIp <> ''");
            var jArry = new JArray();
            int allcount = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var ip = DBTool.ToString(dt.Rows[i]["bizIp"]);
                // Any exception for this row skips the row completely. Causes include an
                // unreachable host, bad JSON, or a null Ppoint or Role. So data can have fewer
                // entries than rows, and total counts only hosts that answered.
                try
                {
                    var url = "http://" + ip + requestURL;
                    station = DBTool.ToString(dt.Rows[i]["station"]);//维修站名称
                    var patrolInfo = new Peldavia.MapGISCitySvr.NewPatrol.PatrolerPosition();
                    // The remote service returns every patroler it knows. This code does the
                    // filtering by station below.
                    GetServiceData<Peldavia.MapGISCitySvr.NewPatrol.PatrolerPosition>(url, ref patrolInfo);
                    int count = 0;
                    int sumCount = 0;
                    for (int j = 0; j < patrolInfo.Ppoint.Count; j++)
                    {
                        // A patroler counts only when Role contains both the station name and 巡线员
                        // as substrings. An empty station matches every role, because Contains("")
                        // is true.
                        if (patrolInfo.Ppoint[j].Perinfo.Role.Contains(station) && patrolInfo.Ppoint[j].Perinfo.Role.Contains("巡线员"))
                        {
                            // sumCount counts all matching patrolers. count adds only those whose
                            // IsOline is exactly "1", so null or any other value counts as
                            // offline.
                            sumCount++;
                            //是否上线(0:不在线  1：在线)
                            if (patrolInfo.Ppoint[j].Perinfo.IsOline == "1")
                            {
                                count++;
                            }
                        }
                    }
                    var eachCompany = new JObject();
                    eachCompany["company"] = dt.Rows[i]["companyName"].ToString();
                    eachCompany["onlineSum"] = count;
                    eachCompany["sum"] = sumCount;
                    // Only online counts go into the top-level total. The per-company sum values
                    // are never added together.
                    allcount += count;
                    jArry.Add(eachCompany);
                }
                catch (Exception)
                {

                }
            }
            result["data"] = jArry;
            result["total"] = allcount;
            // The JSON is returned as raw text so the framework does not wrap it again. success
            // stays true even when every host failed and data is empty.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 用户是否属于该维修站
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public bool IsInStation(string userId, string station)
        {
            bool b = false;
            string err;
            // Counts the user's rows joined through flow_user_role to flow_groups whose name
            // contains station. Any count above zero means true. A null station becomes an empty
            // pattern, like '%%', which matches any group, so then any user with a role passes.
            if ((DataBaseHelper.GetRecordCount(@"select A.用户ID from flow_users A join flow_user_role B on A.用户ID = B.用户ID join flow_groups C on B.机构ID = C.机构ID
                            where A.用户ID = '" + (userId ?? "").Replace("'", "''") + "' and C.名称 like '%" + (station ?? "").Replace("'", "''") + "%'", out err)) > 0)
            {
                b = true;
            }
            return b;
        }
        /// <summary>
        /// 所有分公司巡检事件按级别和类型分类统计
        /// </summary>
        /// <param name="type">级别和事件类型</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Message GetEventYHSumByType(string type, string startTime, string endTime)
        {
            JObject result = new JObject();
            List<string> list = new List<string>() { "级别", "事件类型" };
            // If either bound is missing, both are cleared, so each branch applies no time filter
            // at all. A one-sided range is never sent.
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                startTime = endTime = "";
            }
            // Only the two values in list are accepted. Anything else returns success false with
            // an empty data array and makes no remote calls.
            if (!list.Contains(type))
            {
                result["success"] = false;
                result["message"] = "type参数的值为：【级别】或者【事件类型】";
                result["data"] = new JArray();
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }
            // Points at the per-branch OnePicture/GetYHEventSum route. Each host gets the same
            // type and range, plus its own row's station added in the loop.
            string requestURL = "/cityinterface/rest/services/CalneRo.svc/OnePicture/GetYHEventSum?type=" + type + "&startTime=" + startTime + "&endTime=" + endTime;
            var dt = DataBaseHelper.ExecuteDataTable("select * from 资产汇总表 where bizIp is not null and bizIp <> ''");
            string station = "";
            List<YHEventModal> jArry = new List<YHEventModal>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var ip = DBTool.ToString(dt.Rows[i]["bizIp"]);
                try
                {
                    station = DBTool.ToString(dt.Rows[i]["station"]);//维修站名称
                    var url = "http://" + ip + requestURL + "&station=" + station;
                    List<YHEventList> info = new List<YHEventList>();
                    // T is inferred from info, so each host's reply must deserialize as a list of
                    // YHEventList.
                    GetServiceData(url, ref info);
                    YHEventModal jo = new YHEventModal();
                    jo.company = dt.Rows[i]["companyName"].ToString();
                    jo.data = info;
                    jArry.Add(jo);
                }
                catch (Exception)
                {

                }
            }
            // Entries follow row order, and hosts that failed are left out.
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true,\"message\":\"\",\"data\":" + JsonConvert.SerializeObject(jArry) + "}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// 某一个分公司巡检事件按级别和类型分类统计
        /// </summary>
        /// <param name="type">级别和事件类型</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="station">维修站</param>
        /// <returns></returns>
        public List<YHEventList> GetYHEventSum(string type, string startTime, string endTime, string station)
        {
            var li = new List<YHEventList>();
            // type is concatenated into the SQL as a column name in select, group by and order by.
            // Limiting it to these two column names keeps the query to known columns. Any other
            // value returns an empty list.
            if (type != "事件类型" && type != "级别")
            {
                return li;
            }
            // Deleted rows are left out, where 是否删除 equals '1'. Rows in the three closed states
            // are left out too.
            string requestSQL = "select count(事件编号) as sum,事件状态," + type + " from 巡检维修事件表 where (是否删除 is null or 是否删除 <> '1')\r\n                            and 事件状态 <> '直接关闭' and 事件状态 <>'注销' and 事件状态 <> '无效' ";
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                // The range is used only when both bounds are given. The comparisons are strict,
                // so events reported exactly at either bound are left out.
                requestSQL += " and 上报时间 > '" + startTime.Replace("'", "''") + "' and 上报时间 < '" + endTime.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // A station matches by substring against 处理站点, so an empty or missing station adds
                // no filter.
                requestSQL += " and 处理站点 like '%" + station.Replace("'", "''") + "%'";
            }
            // The table has one row per pair of state and type value, with that pair's count in
            // sum.
            requestSQL += " group by 事件状态," + type + " order by 事件状态," + type;
            var data = DataBaseHelper.ExecuteDataTable(requestSQL);
            if (type == "事件类型")
            {
                string[] tplx = new string[] { "阀门", "管网", "调压", "流量计" };
                for (int i = 0; i < tplx.Length; i++)
                {
                    var eachModel = new YHEventList();
                    eachModel.name = tplx[i];
                    var dataList = new List<KeyValue>();
                    // Buckets use a LIKE match on the type column. A value containing 阀门 goes into
                    // the 阀门 bucket. A value that matches two bucket names is counted in both, and
                    // a value that matches none appears nowhere.
                    var drs = data.Select(type + " like '%" + tplx[i] + "%'");
                    var onHand = new KeyValue(); onHand.key = "在办";
                    var report = new KeyValue(); report.key = "上报";
                    var finish = new KeyValue(); finish.key = "已办";
                    // 上报 adds up every state, 在办 only 待处理 and 已办 only 已处理. For example, rows
                    // (待处理,5), (已处理,3) and (other,2) give 上报 10, 已办 3 and 在办 5.
                    for (int j = 0; j < drs.Length; j++)
                    {
                        if (drs[j]["事件状态"].ToString() == "待处理")
                        {
                            onHand.value += DBTool.ToInt(drs[j]["sum"]);
                        }
                        if (drs[j]["事件状态"].ToString() == "已处理")
                        {
                            finish.value += DBTool.ToInt(drs[j]["sum"]);
                        }
                        report.value += DBTool.ToInt(drs[j]["sum"]);
                    }
                    // Every bucket lists its values in the order 上报, 已办, 在办, even when the bucket
                    // is all zeros.
                    dataList.Add(report);
                    dataList.Add(finish);
                    dataList.Add(onHand);
                    eachModel.data = dataList;
                    li.Add(eachModel);
                }
            }
            else if (type == "级别")
            {
                // Same logic as the 事件类型 branch, using the three level names as buckets.
                string[] tplx = new string[] { "一级", "二级", "三级" };
                for (int i = 0; i < tplx.Length; i++)
                {
                    var eachModel = new YHEventList();
                    eachModel.name = tplx[i];
                    var dataList = new List<KeyValue>();
                    var drs = data.Select(type + " like '%" + tplx[i] + "%'");
                    var onHand = new KeyValue(); onHand.key = "在办";
                    var report = new KeyValue(); report.key = "上报";
                    var finish = new KeyValue(); finish.key = "已办";
                    for (int j = 0; j < drs.Length; j++)
                    {
                        if (drs[j]["事件状态"].ToString() == "待处理")
                        {
                            onHand.value += DBTool.ToInt(drs[j]["sum"]);
                        }
                        if (drs[j]["事件状态"].ToString() == "已处理")
                        {
                            finish.value += DBTool.ToInt(drs[j]["sum"]);
                        }
                        report.value += DBTool.ToInt(drs[j]["sum"]);
                    }
                    dataList.Add(report);
                    dataList.Add(finish);
                    dataList.Add(onHand);
                    eachModel.data = dataList;
                    li.Add(eachModel);
                }
            }
            return li;
        }
        /// <summary>
        /// 所有分公司准点完成率
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Message GetArriveSumAll(string startTime, string endTime)
        {
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                startTime = "";
                endTime = "";
            }
            string requestURL = "/cityinterface/rest/services/CalneRo.svc/OnePicture/GetArriveSum?startTime="
                                + startTime + "&endTime=" + endTime;
            string requestSQL = "select * from 资产汇总表 where bizIp is not null and bizIp <> ''";
            var dt = DataBaseHelper.ExecuteDataTable(requestSQL);
            List<ArriveAllModal> list = new List<ArriveAllModal>();
            // Hosts are queried at the same time, so the time taken is about that of the slowest
            // host, not the sum of all hosts. Entries are added in the order the hosts finish, not
            // in row order.
            System.Threading.Tasks.Parallel.For(0, dt.Rows.Count, (i) =>
            {
                var ip = DBTool.ToString(dt.Rows[i]["bizIp"]);
                try
                {
                    var station = DBTool.ToString(dt.Rows[i]["station"]);//维修站名称
                    var url = "http://" + ip + requestURL + "&station=" + station;
                    ArriveModal info = new ArriveModal();
                    GetServiceData(url, ref info);
                    ArriveAllModal jo = new ArriveAllModal();
                    jo.company = dt.Rows[i]["companyName"].ToString();
                    jo.data = info;
                    // List<T> is not thread-safe, so adds from parallel iterations are serialized
                    // on the list itself.
                    lock (list)
                    {
                        list.Add(jo);
                    }
                }
                catch (Exception)
                {

                }
            });
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true,\"message\":\"\",\"data\":" + JsonConvert.SerializeObject(list) + "}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// 准点完成率统计
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station">维修站</param>
        /// <returns></returns>
        public ArriveModal GetArriveSum(string startTime, string endTime, string station)
        {
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                startTime = "";
                endTime = "";
            }
            // Only station and the possibly cleared time range are passed. All other arguments are
            // empty strings.
            DataTable dt = MyPlan.TaskStatistical("", "", station, startTime, endTime, "", "", "", "", "");
            var arriveModal = new ArriveModal();
            arriveModal.total = 0;
            arriveModal.arriveSum = 0;
            arriveModal.feedbackSum = 0;
            arriveModal.feedbackTotalNum = 0;
            // Only the first row for each ID is summed. Later rows with an ID already in planID
            // are ignored. The Contains lookup is linear, so cost grows with the square of the
            // number of rows.
            List<string> planID = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                if (!planID.Contains(DBTool.ToString(dr["ID"]))) {
                    planID.Add(DBTool.ToString(dr["ID"]));
                    // An empty ArriveSum counts as zero. For TotalSum and FeedbackSum, the "—"
                    // placeholder counts as zero instead.
                    arriveModal.arriveSum += dr["ArriveSum"].ToString() == "" ? 0 : DBTool.ToInt(dr["ArriveSum"]);
                    arriveModal.total += dr["TotalSum"].ToString() == "—" ? 0 : DBTool.ToInt(dr["TotalSum"]);
                    arriveModal.feedbackSum += dr["FeedbackSum"].ToString() == "—" ? 0 : DBTool.ToInt(dr["FeedbackSum"]);
                    int totalFB = DBTool.ToInt(dr["TotalFBSum"]);
                    // When TotalFBSum converts to zero, the plan's TotalSum is used in its place.
                    // For example, TotalFBSum 0 and TotalSum 8 add 8 to feedbackTotalNum.
                    if (totalFB == 0)
                    {
                        totalFB = dr["TotalSum"].ToString() == "—" ? 0 : DBTool.ToInt(dr["TotalSum"]);
                    }
                    arriveModal.feedbackTotalNum += totalFB;
                }
            }
            return arriveModal;
        }
        /// <summary>
        /// 获取现场系统的token,传入当前登录人的id和公司
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="company"></param>
        /// <returns></returns>
        public Message GetToken(string userName, string company)
        {
            // userName is passed to the remote GeneratSubToken route, and the connection name is
            // fixed to workflow.
            string url = "/cityinterface/rest/services.svc/GeneratSubToken?userName=" + userName +
                "&dbConnectionName=workflow";
            // Uses webgisIp, not bizIp, and needs an exact companyName match. ExecuteScalar takes
            // the first column of the first row when more than one company row matches.
            var sql = "select webgisIp from 资产汇总表 where companyName = '" + (company ?? "").Replace("'", "''") + "'";
            var result = new GenerateSubTokenResult();
            try
            {
                var obj = DataBaseHelper.ExecuteScalar(sql);
                if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                {
                    var quryUrl = "http://" + obj.ToString() + url;
                    // On success, the remote reply replaces result completely, including its
                    // success and message fields.
                    GetServiceData(quryUrl, ref result);
                }
                else
                {
                    result.success = false;
                    result.message = "未找到该公司";
                }
            }
            catch (Exception ex)
            {
                // The exception text goes back to the caller in the same GenerateSubTokenResult
                // shape as the normal path.
                result.success = false;
                result.message = ex.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
    }
}
