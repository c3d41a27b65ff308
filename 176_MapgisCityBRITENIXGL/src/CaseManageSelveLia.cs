/*
 * Relays repair-order actions between a local workflow database and a remote hotline task service
 * whose address comes from configuration. The mobile actions (accept, arrive, delay, repair,
 * return) look up the case's remote task ID in CIV_GD_WX_CASELIST, fetch a token through GetToken
 * and push the new task state first. Only then do they hand the same call to MobileCaseManage, and
 * a remote failure returns -405 without touching local data. In the other direction, incoming
 * tasks flow through CaseCreate, Dispatch, ReportEventEx, SaveCaseInfo and LaunchWXFlow, which
 * write a patrol event, a case row, a workflow case, feedback rows and report rows. Batch methods
 * close finished events, hand completed workflow steps on, and fill converted coordinates in a
 * separate GIS database, with the static baseUrl as the only shared state.
 */
using CitySvr_Repair_Standard.Entity.CaseManageEntity;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using MapgisCity_BRITENIX_GL_Mobile;
using MapgisCity_BRITENIX_GL;
using MapgisCity_BRITENIX_Product;
using MelveTec.Security;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using CaseInfo = GalroRex.CaseInfo;
using EventItemV2 = TelnoDex.EventItemV2;
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CitySvr_Repair_Standard.Module;
using CityServer.LogManager;

namespace MapgisCity_BRITENIX_GL
{
    /// <summary>
    /// Instances hold no state of their own: the constructor is empty and every instance method
    /// relies only on the static baseUrl, configuration values and the shared database helper, so
    /// creating a new instance per request costs nothing.
    /// </summary>
    public class CaseManageSelveLia
    {

        /// <summary>
        /// Base address of the remote task service, read once from application settings. Every
        /// request URL is this value followed directly by a relative path such as
        /// "wap/v1/mobile/auth" with no separator added, so the setting has to end with a slash.
        /// CaseReceive and CaseArrive skip their remote calls when it is empty, while the other
        /// methods build their URLs without checking it.
        /// </summary>
        private static string baseUrl = System.Configuration.ConfigurationManager.AppSettings["3HHotLineServiceUrl"];
        public CaseManageSelveLia()
        {
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a single-quoted SQL literal
            // assembled with string.Format; for example O'Brien becomes O''Brien. Null is passed
            // through as null, and string.Format then renders it as an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取上传目录下的文件完整路径
        /// </summary>
        private static string GetUploadFilePath(string root)
        {
            // Resolves a client-supplied relative file path under the configured upload root and
            // throws when the result would lie outside that root. A missing root is treated as an
            // empty string so the concatenation below still works.
            string basePath = EnvironmentTool.OutFilesUploadPath ?? "";
            // Converting forward slashes to backslashes lets both separator styles split and
            // resolve the same way, e.g. "img/a.jpg" becomes "img\a.jpg".
            string relative = root.Replace("/", "\\");
            string fileTrueName = basePath + relative;
            // With no root there is nothing to resolve against, so the only rule is that no path
            // segment, after trimming spaces, equals "..". For example "a\ ..\b" is rejected,
            // while "a\b.jpg" is returned unchanged as a path relative to the process's current
            // directory.
            if (basePath.Length == 0)
            {
                if (relative.Split('\\').Any(s => s.Trim() == ".."))
                {
                    throw new Exception("文件路径无效");
                }
                return fileTrueName;
            }
            string baseFull = Path.GetFullPath(basePath).TrimEnd('\\') + "\\";
            // GetFullPath collapses "." and ".." segments, so the prefix test below sees the
            // location the file really resolves to.
            string fullName = Path.GetFullPath(fileTrueName);
            if (!fullName.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("文件路径无效");
            }
            // Returns the unresolved concatenation rather than fullName; once the check has
            // passed, both name the same file.
            return fileTrueName;
        }

        /// <summary>
        /// 上传图片至三高
        /// </summary>
        public int UploadFile(string taskId, string Photo,string Record,string Head)
        {
            // Uploads every comma-separated photo path as fileType IMAGE, then every recording
            // path as SOUND, one multipart POST per file, and finally attaches all collected file
            // IDs to the task with a single PUT. Head prefixes each uploaded name, so Head "到场"
            // and "a.jpg" give "到场-a.jpg". Both phases swallow every exception and the method
            // always returns 1, so callers learn nothing about the outcome.
            List<string> files = new List<string>();
            // One try covers both loops: the first failing upload, photo or recording, skips every
            // file after it, but the IDs gathered before the failure are still attached in the
            // second phase.
            try
            {
                //上传图片接口
                if (!string.IsNullOrEmpty(Photo))
                {
                    // RemoveEmptyEntries drops empty items, so "a.jpg,,b.jpg" yields two paths and
                    // the empty-string test inside the loop never fires for them.
                    string[] pths = Photo.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string root in pths)
                    {
                        if (!string.IsNullOrEmpty(root))
                        {
                            // Throws for a path that leaves the upload root, which ends both loops
                            // through the shared catch.
                            string fileTrueName = GetUploadFilePath(root);
                            var fileName = Path.GetFileName(fileTrueName);
                            // userId is always "0" here; the query string carries the type IMAGE
                            // and the prefixed file name as given.
                            var url = baseUrl + string.Format( "wap/v1/mobile/resource/upload?userId={0}&fileType={1}&fileName={2}","0", "IMAGE", Head + "-" + fileName);
                            WebClient client = new WebClient();

                            // WebClient.UploadFile sends the file as multipart form data with POST
                            // and returns the raw response body; a non-success HTTP status
                            // surfaces as a WebException.
                            byte[] responseArray = client.UploadFile(url, "POST", fileTrueName ?? "");
                            // The body is decoded with the system default code page, not UTF-8,
                            // before being parsed as JSON.
                            var str2 = Encoding.Default.GetString(responseArray);
                            var fileInfo = JsonConvert.DeserializeObject(str2, typeof(MapgisCity_BRITENIX_GL.fileResponse)) as MapgisCity_BRITENIX_GL.fileResponse;
                            // Any code other than "0" counts as a failure; throwing here abandons
                            // this file and all remaining ones.
                            if (fileInfo.Code != "0")
                            {
                                throw new Exception(fileInfo.Message);
                            }
                            else
                            {
                                // File IDs are kept in upload order, so in the final list photos
                                // always precede recordings.
                                files.Add(fileInfo.Data.data.fileId);
                            }
                        }
                    }
                }
                //录音
                if (!string.IsNullOrEmpty(Record))
                {
                    string[] pths = Record.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string root in pths)
                    {
                        if (!string.IsNullOrEmpty(root))
                        {
                            string fileTrueName = GetUploadFilePath(root);
                            var fileName = Path.GetFileName(fileTrueName);
                            // Same request as for photos, only typed SOUND; recordings get the
                            // same Head prefix.
                            var url = baseUrl +string.Format("wap/v1/mobile/resource/upload?userId={0}&fileType={1}&fileName={2}", "0", "SOUND", Head + "-" + fileName);
                            WebClient client = new WebClient();

                            byte[] responseArray = client.UploadFile(url, "POST", fileTrueName ?? "");
                            var str2 = Encoding.Default.GetString(responseArray);
                            var fileInfo = JsonConvert.DeserializeObject(str2, typeof(MapgisCity_BRITENIX_GL.fileResponse)) as MapgisCity_BRITENIX_GL.fileResponse;
                            if (fileInfo.Code != "0")
                            {
                                throw new Exception(fileInfo.Message);
                            }
                            else
                            {
                                files.Add(fileInfo.Data.data.fileId);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
            //上传文件到任务
            try
            {
                // An empty task ID throws into the swallowed catch, so files already uploaded are
                // then never attached to any task.
                if (string.IsNullOrEmpty(taskId))
                {
                    throw new Exception("任务编号为空");
                }
                var url = baseUrl + "wap/v1/mobile/task/" + taskId + "/files/upload";
                //计算时间戳
                DBTool.ConvertDateTimeInt(System.DateTime.Now);
                // Token for the default account; GetToken returns an empty string on any failure,
                // and that empty value is still sent in the header below.
                var userId = GetToken();
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "PUT";
                req.ContentType = "application/json";
                //添加主体
                req.Headers.Add("X-Access-Token", userId);
                UploadInfo point = new UploadInfo();
                point.taskId = taskId;
                // Joins the IDs with a trailing comma: IDs "11" and "12" give "11,12,". With no
                // IDs the field keeps the value UploadInfo starts with, and the PUT is still sent.
                if (files.Count > 0)
                {
                    for (int i = 0; i < files.Count; i++)
                    {
                        point.files += files[i] + ",";
                    }

                }
                string p = JsonConvert.SerializeObject(point);
                string responseText = "";
                byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                // The serialized JSON is written to the request stream before GetResponse actually
                // sends the request and waits for the reply.
                req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                {
                    responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                }
                // Only Code "0" is success; other codes throw, and that exception is swallowed
                // like any transport error.
                var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                if (resInfo.Code != "0")
                {
                    throw new Exception(resInfo.Message);
                }
            }
            catch (Exception ee)
            {
            }

            // Reached on every path, whatever happened above.
            return 1;
        }

        /// <summary>
        /// 接单 
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="CaseID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public ResultWithoutData CaseReceive(int UserID, int CaseID, string opinion)
        {
            //返回结果
            ResultWithoutData result = new ResultWithoutData();

            // Accepting an order calls the remote "accept" endpoint and then "go" for the linked
            // task, and only afterwards records the acceptance locally through MobileCaseManage.
            // The remote part runs only when baseUrl is configured and the case has a task ID, so
            // orders without a remote task go straight to the local step. Either remote failure
            // returns -405 with a prefixed message and leaves the local record untouched; a
            // successful accept is not undone when "go" fails.
            if (!string.IsNullOrEmpty(baseUrl))
            {
                //获得任务编号
                var taskCode = GetTaskIDByCaseID(CaseID.ToString());
                //任务编号不为空，进行三高调用
                if (!string.IsNullOrWhiteSpace(taskCode))
                {
                    try
                    {
                        // Both calls share one pattern: PUT a JSON body with the X-Access-Token
                        // header and read a simpleResponse whose Code must be "0".
                        var url = baseUrl + "wap/v1/mobile/task/" + taskCode + "/accept";
                        // Acceptance time is the current time converted by ConvertDateTimeInt and
                        // sent as its string form.
                        double t = DBTool.ConvertDateTimeInt(System.DateTime.Now);
                        // A fresh token is requested for the acting user before each remote call,
                        // so one acceptance costs two auth round trips.
                        var userId = GetToken(UserID.ToString());
                        HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                        req.Method = "PUT";
                        req.ContentType = "application/json";
                        req.Headers.Add("X-Access-Token", userId);
                        AcceptInfo point = new AcceptInfo();
                        point.taskId = taskCode;
                        // The user ID in the body is the remote user stored on the case row as
                        // HotLineUserID by Dispatch, not the local UserID passed in.
                        point.userId = Get3HUserIDByCaseID(CaseID.ToString());
                        point.acceptTime = t.ToString();
                        string p = JsonConvert.SerializeObject(point);
                        string responseText = "";
                        byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                        req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                        using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                        {
                            responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                        }
                        var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                        if (resInfo.Code != "0")
                        {
                            throw new Exception(resInfo.Message);
                        }
                    }
                    catch (Exception e)
                    {
                        // On failure the method returns here, so neither the "go" call nor the
                        // local acceptance runs.
                        result.ResultCode = -405;
                        result.ResultMessage = "调用接单接口失败" + e.Message;
                        return result;
                    }

                    //出发接口
                    try
                    {
                        var url = baseUrl + "wap/v1/mobile/task/" + taskCode + "/go";
                        // Departure is stamped one minute after the current time, so it always
                        // lies after the acceptTime sent by the previous call.
                        double t = DBTool.ConvertDateTimeInt(System.DateTime.Now.AddMinutes(1));
                        var userId = GetToken(UserID.ToString());
                        HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                        req.Method = "PUT";
                        req.ContentType = "application/json";
                        req.Headers.Add("X-Access-Token", userId);
                        GoInfo point = new GoInfo();
                        point.taskId = taskCode;
                        point.userId = Get3HUserIDByCaseID(CaseID.ToString());
                        point.goTime = t.ToString();
                        string p = JsonConvert.SerializeObject(point);
                        string responseText = "";
                        byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                        req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                        using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                        {
                            responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                        }
                        var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                        if (resInfo.Code != "0")
                        {
                            throw new Exception(resInfo.Message);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed "go" returns before the local step even though the remote
                        // accept already succeeded.
                        result.ResultCode = -405;
                        result.ResultMessage = "调用出发接口失败" + e.Message;
                        return result;
                    }
                }
            }

            CitySvr_Repair_Standard.Module.MobileCaseManage cm = new CitySvr_Repair_Standard.Module.MobileCaseManage();

            // Runs when both remote calls succeeded or were skipped; its result is returned
            // unchanged.
            return cm.CaseReceive(UserID, CaseID, opinion);
        }

        /// <summary>
        /// 到场
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="CaseId"></param>
        /// <param name="feedback"></param>
        /// <returns></returns>
        public ResultWithoutData CaseArrive(int CaseID, int UserID, CitySvr_Repair_Standard.Entity.CaseManageEntity.FeedbackV2 feedback)
        {
            //返回结果
            ResultWithoutData result = new ResultWithoutData();
            // Arrival takes its parameters in the order CaseID then UserID, unlike CaseReceive. A
            // photo is mandatory even when no remote task exists; without one the method returns
            // -405 before any remote or local change.
            if (string.IsNullOrEmpty(feedback.Photo))
            {
                result.ResultCode = -405;
                result.ResultMessage = "未上传照片，请拍摄照片后再进行操作"; ;
                return result;
            }
            // Same gating as CaseReceive: no base URL or no task ID means only the local arrival
            // is recorded.
            if (!string.IsNullOrEmpty(baseUrl))
            {
                //获得任务编号
                var taskCode = GetTaskIDByCaseID(CaseID.ToString());
                //任务编号不为空，进行三高调用
                if (!string.IsNullOrWhiteSpace(taskCode))
                {
                    //到场图片上传
                    try
                    {
                        // Attachments are uploaded under the "到场" prefix before the arrival call;
                        // UploadFile swallows its own errors and always returns 1, so arrival is
                        // reported even if no file reached the service.
                        UploadFile(taskCode, feedback.Photo, feedback.Record, "到场");
                        // The arrival time sent below is one minute after the current time, the
                        // same offset used for the departure stamp.
                        var url = baseUrl + "wap/v1/mobile/task/" + taskCode + "/arrived";
                        //计算时间戳
                        long t = DBTool.ConvertDateTimeInt(System.DateTime.Now.AddMinutes(1));
                        var userId = GetToken(UserID.ToString());
                        HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                        req.Method = "PUT";
                        req.ContentType = "application/json";
                        req.Headers.Add("X-Access-Token", userId);
                        ArriveInfo point = new ArriveInfo();
                        point.taskId = taskCode;
                        // As in CaseReceive, the body carries the stored remote user ID of the
                        // case.
                        point.userId = Get3HUserIDByCaseID(CaseID.ToString());
                        point.arrivedTime = t.ToString();
                        string p = JsonConvert.SerializeObject(point);
                        string responseText = "";
                        byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                        req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                        using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                        {
                            responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                        }
                        var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                        if (resInfo.Code != "0")
                        {
                            throw new Exception(resInfo.Message);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure, including an empty token rejected by the service or a
                        // non-"0" code, returns -405 and skips the local arrival.
                        result.ResultCode = -405;
                        result.ResultMessage = "调用到场接口失败" + e.Message;
                        return result;
                    }
                }
            }

            CitySvr_Repair_Standard.Module.MobileCaseManage cm = new CitySvr_Repair_Standard.Module.MobileCaseManage();
            // Local arrival runs only after the remote step succeeded or was skipped.
            return cm.CaseArrive(CaseID, UserID, feedback);
        }

        /// <summary>
        /// 申请延期
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="CaseId"></param>
        /// <param name="ApplyFinishTime"></param>
        /// <param name="Opinion"></param>
        /// <returns></returns>
        public ResultWithoutData CaseDelay(int CaseID, int UserID, string ApplyFinishTime, string Opinion)
        {
            //返回结果
            ResultWithoutData result = new ResultWithoutData();
            //获得任务编号
            var taskCode = GetTaskIDByCaseID(CaseID.ToString());
            //任务编号不为空，进行三高调用
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                // A delay request is first sent to the remote "delay" endpoint and then recorded
                // through MobileCaseManage.CaseDelay. Unlike CaseReceive and CaseArrive there is
                // no baseUrl test: whenever the case has a task ID the remote call is attempted,
                // and a failure returns -405 without the local request.
                try
                {
                    var url = baseUrl + "wap/v1/mobile/task/" + taskCode + "/delay";
                    double t = DBTool.ConvertDateTimeInt(System.DateTime.Now);
                    // ApplyFinishTime is parsed with the current culture; a string that cannot be
                    // parsed throws inside the try and is reported as a failed delay call.
                    double d = DBTool.ConvertDateTimeInt(Convert.ToDateTime(ApplyFinishTime));
                    var userId = GetToken(UserID.ToString());
                    HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                    req.Method = "PUT";
                    req.ContentType = "application/json";
                    req.Headers.Add("X-Access-Token", userId);
                    DelayInfo point = new DelayInfo();
                    point.taskId = taskCode;
                    point.userId = Get3HUserIDByCaseID(CaseID.ToString());
                    // delayTime is the moment of the request and deadline the requested finish
                    // time, both converted the same way.
                    point.delayTime = t.ToString();
                    point.deadline = d.ToString();
                    // The reason field is always the same fixed code whatever the user wrote; the
                    // free text travels in comment.
                    point.reason = 574.ToString();
                    // A null Opinion throws here and is reported as a failed remote call.
                    point.comment = Opinion.ToString();
                    string p = JsonConvert.SerializeObject(point);
                    string responseText = "";
                    byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                    req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                    using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                    {
                        responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                    }
                    var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                    if (resInfo.Code != "0")
                    {
                        throw new Exception(resInfo.Message);
                    }
                }
                catch (Exception e)
                {
                    result.ResultCode = -405;
                    result.ResultMessage = "调用申请延期接口失败" + e.Message;
                    return result;
                }
            }
            CitySvr_Repair_Standard.Module.MobileCaseManage cm = new CitySvr_Repair_Standard.Module.MobileCaseManage();
            // The local result is returned as is; the remote outcome only matters when it failed.
            result = cm.CaseDelay(CaseID, UserID, ApplyFinishTime, Opinion);
            return result;
        }

        /// <summary>
        /// 完工
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="CaseId"></param>
        /// <param name="StepId"></param>
        /// <param name="feedback"></param>
        /// <returns></returns>
        public ResultWithoutData CaseRepair(int CaseID, int UserID, CitySvr_Repair_Standard.Entity.CaseManageEntity.FeedbackV2 feedback)
        {
            // Completing a repair requires a photo, uploads the attachments under the "维修" prefix
            // when the case has a remote task, and then records the repair locally. No remote
            // state call is made here, and because UploadFile never reports failure, the local
            // step always runs once a photo is given.
            ResultWithoutData result = new ResultWithoutData();
            if (string.IsNullOrEmpty(feedback.Photo))
            {
                result.ResultCode = -405;
                result.ResultMessage = "未上传照片，请拍摄照片后再进行操作"; ;
                return result;
            }

            //获得任务编号
            var taskCode = GetTaskIDByCaseID(CaseID.ToString());
            //任务编号不为空，进行三高调用
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                UploadFile(taskCode, feedback.Photo, feedback.Record, "维修");
            }

            CitySvr_Repair_Standard.Module.MobileCaseManage cm = new CitySvr_Repair_Standard.Module.MobileCaseManage();
            result = cm.CaseRepair(CaseID, UserID, feedback);
            return result;
        }
        /// <summary>
        /// Pass-through to MobileCaseManage.CaseDone with no remote call; parameter order is UserID
        /// then CaseID, as in CaseReceive.
        /// </summary>
        public static ResultWithoutData CaseDone(int UserID, int CaseID, long StepID, FeedbackV2 feedback)
        {
            CitySvr_Repair_Standard.Module.MobileCaseManage cm = new CitySvr_Repair_Standard.Module.MobileCaseManage();
            return cm.CaseDone(UserID, CaseID, StepID, feedback);
        }

        /// <summary>
        /// 退单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="CaseID"></param>
        /// <param name="StepID"></param>
        /// <param name="Opinion"></param>
        /// <returns></returns>
        public ResultWithoutData CaseBack(int UserID, int CaseID, long StepID, string Opinion)
        {
            // Returning an order: accept it first if it was never accepted, send "reject" to the
            // remote task, mark the feedback row 退单, run the local CaseBack, then delete the case
            // list row and its patrol event. The template puts the case ID inside quotes as a
            // string literal.
            const string upStr = "update CIV_GD_WX_FEEDBACK set 处理状态='退单' where CaseID = '{0}'";
            //如果不是，则先接单
            var selstr = "select 接单时间 from CIV_GD_WX_FEEDBACK where CASEID = '" + CaseID + "'";
            var errMsg = "";
            // Reads the acceptance time of the feedback row for this case; with no row the
            // automatic acceptance below is skipped.
            var cycle = DatabaseHelper.Instance.ExecuteDataTable(selstr, out errMsg);

            if (cycle != null && cycle.Rows.Count > 0)
            {
                var time = cycle.Rows[0]["接单时间"].ToString();
                // An empty acceptance time means the order was never accepted, so CaseReceive runs
                // first with the same opinion, sending accept and go remotely and recording
                // acceptance locally. Its result is ignored, so a failed acceptance does not stop
                // the return.
                if (string.IsNullOrEmpty(time))
                {
                    //如果工单没有接单时间，则调用接单接口
                    this.CaseReceive(UserID, CaseID, Opinion);
                }
            }

            //返回结果
            ResultWithoutData result = new ResultWithoutData();

            //获得任务编号
            var taskCode = GetTaskIDByCaseID(CaseID.ToString());
            //任务编号不为空，进行三高调用
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                try
                {
                    var url = baseUrl + "wap/v1/mobile/task/" + taskCode + "/reject";
                    // The rejection is stamped two minutes after now, so it lies after the
                    // one-minute "go" stamp that the automatic acceptance may have just sent.
                    double t = DBTool.ConvertDateTimeInt(System.DateTime.Now.AddMinutes(2));
                    var userId = GetToken(UserID.ToString());
                    HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                    req.Method = "PUT";
                    req.ContentType = "application/json";
                    req.Headers.Add("X-Access-Token", userId);
                    RejectInfo point = new RejectInfo();
                    point.taskId = taskCode;
                    point.userId = Get3HUserIDByCaseID(CaseID.ToString());
                    point.rejectTime = t.ToString();
                    // The user's opinion text is sent as the rejection reason.
                    point.rejectReason = Opinion;
                    string p = JsonConvert.SerializeObject(point);
                    string responseText = "";
                    byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                    req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                    using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                    {
                        responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                    }
                    var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                    if (resInfo.Code != "0")
                    {
                        throw new Exception(resInfo.Message);
                    }
                }
                catch (Exception e)
                {
                    // A remote failure returns before any local change: status, workflow and case
                    // rows stay as they were.
                    result.ResultCode = -405;
                    result.ResultMessage = "调用退单服务失败" + e.Message;
                    return result;
                }
            }

            //退单后，将工单状态改为“退单”
            DatabaseHelper.Instance.ExecuteNonQuery(string.Format(upStr, CaseID));
            // The status column has just been set to 退单 without checking the affected row count;
            // the workflow-side return runs next, and its result becomes the method's result
            // regardless of the cleanup below.
            ResultWithoutData result2 = new CitySvr_Repair_Standard.Module.MobileCaseManage().CaseBack(UserID, CaseID, StepID, Opinion);

            //删除任务消息表中的数据
            var sql = string.Format("select EVENTID from CIV_GD_WX_CASELIST where CASECODE='{0}'", taskCode);
            // Runs even when taskCode is empty; the check below then prevents any delete.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(taskCode) && dt != null && dt.Rows.Count > 0)
            {
                // Deletes the case list row for the task and the patrol event of the first
                // matching row in one batch. With the row gone, a later CaseCreate for the same
                // task no longer finds its CASECODE and imports it again.
                sql = string.Format("delete from CIV_GD_WX_CASELIST where CASECODE='{0}';", taskCode);

                sql += string.Format("delete from CIV_GD_PATROLEVENT where ID='{0}'", dt.Rows[0]["EVENTID"].ToString());

                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            }

            return result2;
        }

        /// <summary>
        /// 获取指定taskId的任务
        /// </summary>
        /// <param name="newTask"></param>
        /// <returns></returns>
        public ResultWithoutData CaseCreate(TaskDispatchMessage newTask)
        {
            // Imports one remote task as a local order. An empty TaskId, or an existing
            // CIV_GD_WX_CASELIST row with that CASECODE, returns the default result at once;
            // otherwise the task detail is fetched, the assignee from the message is stamped on
            // it, and Dispatch stores it. Failures map to -406 when Dispatch reports a storage
            // error and to -405 when the remote call or anything else throws.
            ResultWithoutData resultWithoutdata = new ResultWithoutData();
            if (string.IsNullOrEmpty(newTask.TaskId))
                return resultWithoutdata;

            //看本地是否有此taskId的记录，有的话直接退出
            try
            {
                string errMsg = "";
                string str = string.Format("select * from CIV_GD_WX_CASELIST where CASECODE='{0}'", EscapeSql(newTask.TaskId));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(str, out errMsg);
                // If the lookup itself fails, for example because the table comes back null, the
                // exception is swallowed and the import continues, leaving duplicate protection to
                // the checks inside Dispatch.
                if (dt.Rows.Count > 0)
                {
                    return resultWithoutdata;
                }
            }
            catch (Exception)
            {

            }

            //获取任务详细信息
            try
            {
                var taskId = newTask.TaskId;
                // The detail endpoint is fetched with GET and the default-account token.
                var url = baseUrl + "wap/v1/mobile/hotline/task/" + taskId + "/detail";
                var token = GetToken();
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "GET";
                req.ContentType = "application/json";
                req.Headers.Add("X-Access-Token", token);
                string responseText = "";
                using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                {
                    responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                }
                var taskDetail = JsonConvert.DeserializeObject(responseText, typeof(TaskDetailResponse)) as TaskDetailResponse;
                // A non-"0" code is logged with the service's message and then thrown, ending in
                // the -405 branch below.
                if (taskDetail.Code != "0")
                {
                    Logger.Append(DateTime.Now, "任务获取序列化失败，任务编号：" + taskId, "某市巡检养护", 1, "热线接口失败", taskDetail.Message);
                    throw new Exception(taskDetail.Message);
                }

                // Overwrites the account and user ID in the detail with those from the message:
                // Dispatch matches userAccount against 工号 in FLOW_USERS to find the local handler
                // and stores userID as the case's HotLineUserID.
                taskDetail.Data.userAccount = newTask.UserAccount;
                taskDetail.Data.userID = newTask.UserId.ToString();

                Result<string> res2 = new Result<string>();
                res2 = CaseManageSelveLia.Dispatch(taskDetail.Data);
                // Dispatch returns 1 both on success and when the task already exists, and -1 on
                // any storage or workflow error.
                if (res2 == null || res2.ResultCode <= 0)
                {
                    Logger.Append(DateTime.Now, "任务同步失败，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口");

                    resultWithoutdata.ResultCode = -406;
                    resultWithoutdata.ResultMessage = "数据存储失败";
                    return resultWithoutdata;
                }
                else
                {

                    Logger.Append(DateTime.Now, "任务同步成功，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口");
                }
            }
            catch (Exception e)
            {
                // Also catches exceptions thrown out of Dispatch itself, such as a null address or
                // description in the detail.
                resultWithoutdata.ResultCode = -405;
                resultWithoutdata.ResultMessage = "调用三高服务失败" + e.Message;
                return resultWithoutdata;
            }

            return resultWithoutdata;
        }

        /// <summary>
        /// 未接单任务补偿机制
        /// </summary>
        /// <returns></returns>
        public ResultWithoutData CaseCreateUnAccepted()
        {
            // Compensation pass: fetches the tasks the remote service still lists as unaccepted
            // for devices and runs CaseCreate for each. Tasks already stored are skipped by
            // CaseCreate's CASECODE lookup, so running this repeatedly does not duplicate existing
            // rows. Only a failure of the list request itself yields -405; per-task results are
            // ignored.
            ResultWithoutData resultWithoutdata = new ResultWithoutData();
            //从派发接口获取任务详细信息
            try
            {
                var url = baseUrl + "wap/v1/mobile/tasksync/task/getPDAUnAccepted";
                var token = GetToken();
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "GET";
                req.ContentType = "application/json";
                req.Headers.Add("X-Access-Token", token);
                string responseText = "";
                using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                {
                    responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                }
                var resultInfo = JsonConvert.DeserializeObject(responseText, typeof(UnAcceptedResponse)) as UnAcceptedResponse;
                if (resultInfo.Code != "0")
                {
                    throw new Exception(resultInfo.Message);
                }

                // A null Data list throws here and is reported as -405, like a failed request.
                foreach (var item in resultInfo.Data)
                {
                    try
                    {
                        TaskDispatchMessage newTask = new TaskDispatchMessage();
                        newTask.TaskId = item.taskId;
                        newTask.UserAccount = item.userAccount;
                        // Convert.ToInt32 turns a null userId into 0 and throws on non-numeric
                        // text; the inner catch then skips only this task.
                        newTask.UserId = Convert.ToInt32(item.userId);
                        // CaseCreate's return value is discarded, so a task that fails to import
                        // is simply tried again on the next pass.
                        CaseCreate(newTask);
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                resultWithoutdata.ResultCode = -405;
                resultWithoutdata.ResultMessage = "调用三高服务失败" + e.Message;
                return resultWithoutdata;
            }
            return resultWithoutdata;
        }

        /// <summary>
        /// 通过任务编号创建工单
        /// </summary>
        /// <param name="taskCode"></param>
        /// <returns></returns>
        public ResultWithoutData CaseCreateByTaskCode(string taskCode)
        {
            // Import by task code alone: UserAccount stays null and UserId keeps its default, so
            // Dispatch queries FLOW_USERS with an empty 工号, falls back to handler "1" when nothing
            // matches, and stores that default as HotLineUserID.
            var task = new TaskDispatchMessage();
            task.TaskId = taskCode;
            return CaseCreate(task);
        }

        /// <summary>
        /// 事件上报接口
        /// </summary>
        /// <param name="item">事件信息</param>
        /// <param name="code">任务编码</param>
        /// <param name="source">事件来源</param>
        /// <returns>事件ID</returns>
        public static string ReportEventEx(EventItem item, string code, string source)
        {
            // Inserts one patrol event row and returns its identity as a string, or "" on any
            // failure. The reporter's department, when found, replaces item.DistrictName, and a
            // missing report time is filled with the current time in "yyyy-MM-dd HH:mm:ss" form.
            Result<string> info = new Result<string>();
            string errMsg = "";
            try
            {
                //获取上报人部门
                string sql = "SELECT T3.名称 FROM FLOW_USERS T1,FLOW_USER_ROLE T2,FLOW_GROUPS T3 WHERE T1.用户ID=T2.用户ID AND T2.机构ID=T3.机构ID AND T3.类型=1 AND T1.用户ID=" + item.ReportID;
                // Only the first group of type 1 linked to the user through FLOW_USER_ROLE is
                // used; when none is found, DistrictName keeps the value the caller set, which
                // Dispatch takes from assignStation.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    item.DistrictName = dt.Rows[0]["名称"].ToString();
                }
                if (string.IsNullOrEmpty(item.ReportTime))
                {
                    item.ReportTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                // Placeholders do not follow column order: source {11} goes to EVENTSOURCE, code
                // {12} to EventCode, and EVENTSTATE is always 未处理 whatever item.EventState holds.
                // The trailing SELECT @@IDENTITY makes ExecuteScalar return the new row's ID.
                sql = "INSERT INTO CIV_GD_PATROLEVENT(EVENTSOURCE,EVENTSTATE,EVENTTYPE,EVENTCLASS,REPORTERGROUP,ADDRESS,DESCRIPTION,IMAGES,AUDIOS,REPORTERID,REPORTERNAME,REPORTTIME,POSITION,EventCode,USERCODE,USERNAME,USERTEL) VALUES ('{11}','未处理','{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{12}','{13}','{14}','{15}');SELECT @@IDENTITY";
                sql = string.Format(sql, EscapeSql(item.EventType), EscapeSql(item.EventClass), EscapeSql(item.DistrictName), EscapeSql(item.Address), EscapeSql(item.Description), EscapeSql(item.ImageUrl), EscapeSql(item.AudiosUrl), EscapeSql(item.ReportID), EscapeSql(item.ReportName), EscapeSql(item.ReportTime), EscapeSql(item.Position), EscapeSql(source), EscapeSql(code), EscapeSql(item.UserCode), EscapeSql(item.UserTrueName), EscapeSql(item.UserTel));
                string val = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
                // A null or empty scalar means no ID was produced and is treated as a failed
                // insert.
                if (string.IsNullOrEmpty(val))
                {
                    throw new Exception("插入事件失败");
                }
                return val;
            }
            catch (Exception e)
            {
                // The error text stays in this local variable; callers only see the empty string
                // returned below.
                errMsg = e.Message;
            }
            return "";

        }
        /// <summary>
        /// 工单自动派发
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static Result<string> Dispatch(TaskDetail taskDetail)
        {
            // Stores one remote task as a patrol event, a case row and a started workflow case.
            // The method is static and marked Synchronized, so calls lock on the type and run one
            // at a time in the process, and another Dispatch cannot interleave between the
            // CASECODE check and the insert. Order: duplicate check, resolve dispatcher and
            // handler IDs, convert times, ReportEventEx, second duplicate check, SaveCaseInfo,
            // TASKID update, LaunchWXFlow.
            Result<string> result = new Result<string>();
            // Starts as success, so the early return for an existing task also reports 1.
            result.ResultCode = 1;
            string sql = "";
            string userIDEvent = "";

            //检查是否存在工单
            string errMsg = "";
            try
            {
                sql = string.Format("select * from CIV_GD_WX_CASELIST where CASECODE='{0}'", EscapeSql(taskDetail.taskId));
                // A failing lookup is swallowed and processing continues; the second check further
                // down runs again before the case row is written.
                if (DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg).Rows.Count > 0)
                {
                    return result;
                }
            }
            catch (Exception e)
            {

            }

            // A null dispatcher name becomes "", so both the lookup and the event's ReportName use
            // an empty string.
            if (string.IsNullOrEmpty(taskDetail.assignPerson))
                taskDetail.assignPerson = "";
            //获取派发人ID
            sql = "select 用户ID from FLOW_USERS where 名称 = '" + EscapeSql(taskDetail.assignPerson) + "'";
            // Finds the dispatcher's user ID by display name; with no match, Rows[0] throws and
            // the ID falls back to "1". The same value later becomes dispatchManID in
            // LaunchWXFlow.
            try
            {
                userIDEvent = DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0][0].ToString();

            }
            catch (Exception e)
            {
                userIDEvent = "1";
            }

            //获取处理人Id
            sql = string.Format("select 用户ID from FLOW_USERS where 工号= '{0}'", EscapeSql(taskDetail.userAccount));
            string underTaskPersonID = "";

            try
            {
                // The handler is found by job number 工号 equal to userAccount, falling back to "1".
                // The result is a single ID with no comma or slash, so LaunchWXFlow creates
                // exactly one workflow case through its non-designated branch.
                underTaskPersonID = DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0][0].ToString();
            }
            catch (Exception e)
            {
                underTaskPersonID = "1";
            }

            // Each remote time value is converted to a DateTime and written back as that
            // DateTime's default, culture-dependent ToString text; later code parses these strings
            // again with Convert.ToDateTime under the same culture.
            taskDetail.acceptTime = DBTool.ConvertIntDateTime(taskDetail.acceptTime).ToString();
            taskDetail.createTime = DBTool.ConvertIntDateTime(taskDetail.createTime).ToString();
            taskDetail.assignTime = DBTool.ConvertIntDateTime(taskDetail.assignTime).ToString();
            taskDetail.bookingStartTime = DBTool.ConvertIntDateTime(taskDetail.bookingStartTime).ToString();
            taskDetail.bookingEndtime = DBTool.ConvertIntDateTime(taskDetail.bookingEndtime).ToString();
            taskDetail.arrivedDeadLine = DBTool.ConvertIntDateTime(taskDetail.arrivedDeadLine).ToString();
            taskDetail.replyDeadLine = DBTool.ConvertIntDateTime(taskDetail.replyDeadLine).ToString();

            EventItem item = new EventItem();
            item.EventState = "未处理";
            item.EventType = taskDetail.issueType;
            item.EventClass = taskDetail.issueContent;
            item.DistrictName = taskDetail.assignStation;
            // Single quotes in address and description become spaces before reaching SQL; a null
            // address or description throws here and, since this part of the method has no catch,
            // propagates to the caller.
            item.Address = taskDetail.issueAddress.Replace('\'', ' ');
            item.Description = taskDetail.receiveComment.Replace('\'', ' ');
            item.ReportTime = taskDetail.createTime;
            item.ReportID = userIDEvent;
            item.ReportName = taskDetail.assignPerson;
            item.UserTel = taskDetail.contactPhone;
            item.UserTrueName = taskDetail.contactName;

            // The source is fixed for every task coming through here and is stored on both the
            // event and the case.
            taskDetail.source = "热线上报";
            //接口返回 上报事件报错
            string eventID = item.ID = CaseManageSelveLia.ReportEventEx(item, taskDetail.taskId, taskDetail.source);

            // The event is written first so that its ID can be set on the case; an empty ID means
            // ReportEventEx failed and nothing else has been written.
            if (string.IsNullOrEmpty(eventID))
            {
                result.ResultCode = -1;
                return result;
            }

            EventManageOperV2 eventManage = new EventManageOperV2();
            string err;
            CaseItemV2 caseItem = new CaseItemV2();
            caseItem.EventID = item.ID;
            caseItem.EventSource = taskDetail.source;
            caseItem.ReportMan = item.ReportName;
            caseItem.ReportType = item.EventType;
            caseItem.ReportContent = item.EventClass;
            caseItem.ReportForm = "";
            caseItem.ReportSource = taskDetail.source;
            caseItem.ReportGroup = item.DistrictName;
            caseItem.EmergencyLevel = "一般";
            caseItem.Remark = taskDetail.assignComment;
            // The meter card number from the remote task is carried into 表卡号.
            caseItem.WaterMeterNo = taskDetail.meterCardId;

            //计算处理时效
            DateTime startReceive = Convert.ToDateTime(taskDetail.assignTime);
            DateTime endReceive = Convert.ToDateTime(taskDetail.replyDeadLine);
            int toc = 0;
            // Handling time limit in whole hours: the span from assign time to reply deadline plus
            // one, rounded by Convert.ToInt32 to the nearest even number on ties. Assigned at
            // 08:00 with a deadline of 20:30 gives 12.5 + 1 = 13.5, stored as 14; an overflowing
            // span is caught and leaves 0.
            try { toc = Convert.ToInt32((endReceive - startReceive).TotalHours + 1); } catch (Exception e) { }

            // This hour count is saved in 处理级别; GongDanInfo later looks it up in the 维修工单处理级别
            // dictionary or shows it with an hour suffix, such as "14小时".
            caseItem.Level = toc.ToString();
            caseItem.ReceiveTime = taskDetail.acceptTime;
            caseItem.OccurTime = item.ReportTime;
            // The assign station fills every department field of the case.
            caseItem.ReportST = item.DistrictName;
            caseItem.ReportDepartment = item.DistrictName;
            caseItem.AcceptDepartment = item.DistrictName;

            caseItem.Address = item.Address;
            caseItem.Description = item.Description;
            caseItem.Position = item.Position;
            caseItem.Picture = item.ImageUrl;
            caseItem.Recording = item.AudiosUrl;
            caseItem.PredictFinishTime = taskDetail.bookingEndtime;

            caseItem.DispatchMan = taskDetail.assignPerson;
            caseItem.DispatchDepartment = taskDetail.assignStation;
            caseItem.DispatchTime = taskDetail.assignTime;


            caseItem.UserTel = item.UserTel;
            caseItem.UserTrueName = item.UserTrueName;
            caseItem.UserCode = item.UserCode;
            //保存客服人员提交的工单信息
            caseItem.CaseCode = taskDetail.taskId;
            //检查是否存在工单
            errMsg = "";
            // CaseCode holds the task ID and is the key of every duplicate check. If a row with
            // this task ID has appeared since the first check, the event just inserted is deleted
            // so it is not left without a case, and success is returned.
            try
            {
                sql = string.Format("select * from CIV_GD_WX_CASELIST where CASECODE='{0}'", EscapeSql(taskDetail.taskId));
                if (DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg).Rows.Count > 0)
                {
                    /*存在工单则删除派发生成的事件，返回*/
                    sql = string.Format("delete from CIV_GD_PATROLEVENT where ID='{0}'", caseItem.EventID);
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                    return result;
                }
            }
            catch (Exception e)
            {

            }

            // Inserts the case row; on success the list holds the re-read row, whose CaseID equals
            // the new identity.
            List<CaseItemV2> cases = SaveCaseInfo(caseItem, out err, out errMsg);

            // Both an empty errMsg and at least one returned row are required; otherwise the event
            // written above stays in place and -1 is returned.
            if (string.IsNullOrEmpty(errMsg) && cases.Count >= 1)
            {
                // Updating by ID with cases[0].CaseID works because SaveCaseInfo sets CaseID equal
                // to ID. The TASKID and HotLineUserID written here are what GetTaskIDByCaseID and
                // Get3HUserIDByCaseID later read for every remote call.
                string s = string.Format("update CIV_GD_WX_CASELIST set TASKID='{0}',HotLineUserID='{1}' where ID = {2}", EscapeSql(taskDetail.taskId), EscapeSql(taskDetail.userID), cases[0].CaseID);
                DatabaseHelper.Instance.ExecuteNonQuery(s);
                // Starts the workflow named 维修工单流程 with an empty opinion, using the assign time as
                // the dispatch time and the reply deadline as the expected finish time.
                int rt = LaunchWXFlow(taskDetail.assignPerson, userIDEvent, "维修工单流程", underTaskPersonID, cases[0].CaseID, eventID, "", taskDetail.assignTime, taskDetail.replyDeadLine, out err, out errMsg);
                // The event, the case row and any rows LaunchWXFlow wrote before failing are not
                // removed here.
                if (rt < 1)
                {
                    result.ResultCode = -1;
                    result.ResultMessage = errMsg;
                    return result;
                }
            }
            else
            {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            return result;
        }

        /// <summary>
        /// 事件/工单派发微信端事件
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="caseID"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName,
            string underTakeMan, string caseID, string eventID,
            string opinion, string startTime, string finishTime, out string statusCode, out string errMsg)
        {
            // Starts one workflow case per entry of underTakeMan, a comma-separated list. The
            // first entry uses caseID; each later entry first copies the current case through
            // SaveCaseInfo(string) and works on the copy, so "12,15" yields the original case for
            // 12 and a new copy for 15. Per case it creates the workflow case, a
            // CIV_GD_WX_CASE_FLOW row, marks the event 已分派, adds a 待接受 feedback row, fills
            // reporter and dispatcher data, adds 上报 and 分派 report rows and stores CaseNO. It
            // returns 1 with "0000", or 0 with "1001", keeping earlier entries' rows.
            errMsg = "";
            try
            {
                //判断是否有全部下发人员
                string case_NO = "";
                int dispatchManId = 0;
                string workFlowSql = "";
                string nCaseID = caseID;
                // A non-numeric dispatcher ID throws here, and the method returns 0 before
                // anything is written.
                dispatchManId = Convert.ToInt32(dispatchManID);
                string[] underTaskPerson = underTakeMan.Split(',');
                for (int i = 0; i < underTaskPerson.Length; i++)
                {
                    try
                    {//全部下发工单裂变
                        if (i > 0)
                        {
                            // Each copy is taken from the previous iteration's case because
                            // nCaseID is reassigned; a null copy surfaces as an exception and
                            // fails the whole call.
                            nCaseID = CaseManageSelveLia.SaveCaseInfo(nCaseID, out statusCode, out errMsg).CaseID;
                            if (string.IsNullOrEmpty(nCaseID))
                            {
                                throw new Exception("工单复制异常");
                            }
                        }
                        string item = underTaskPerson[i];
                        string underTaskUserID = "0";

                        /*指定下发工单*/
                        if (item.Split(new char[] { '/' }).Length > 1)
                        {
                            // An entry containing "/" is a designated dispatch: the whole entry
                            // goes to WFCreateNewCase, and the part after the first slash, e.g. 12
                            // in "x/12", becomes the handler ID. Each creation is retried once
                            // when it returns an empty case number.
                            case_NO = WorkFlowSupport.WFCreateNewCase(flowName, item, dispatchManId, "", opinion);
                            if (string.IsNullOrEmpty(case_NO))
                            {
                                case_NO = WorkFlowSupport.WFCreateNewCase(flowName, item, dispatchManId, "", opinion);
                            }
                            underTaskUserID = item.Split(new char[] { '/' })[1];

                        }
                        /*全部下发工单*/
                        else
                        {
                            // Plain entries are passed in the other argument order of
                            // WFCreateNewCase and used directly as the handler ID.
                            case_NO = WorkFlowSupport.WFCreateNewCase(flowName, dispatchManId, item, "", opinion);
                            if (string.IsNullOrEmpty(case_NO))
                            {
                                case_NO = WorkFlowSupport.WFCreateNewCase(flowName, dispatchManId, item, "", opinion);
                            }
                            underTaskUserID = item;

                        }

                        // Two empty results in a row abort the call.
                        if (string.IsNullOrEmpty(case_NO))
                        {
                            throw new Exception("工作流案卷创建失败");
                        }
                        //添加案件-工单对照表数据
                        workFlowSql = @"Insert into CIV_GD_WX_CASE_FLOW(CaseNO, CaseID, CreateTime, FinishFlag) values('{0}','{1}','{2}',0);select @@IDENTITY;";
                        // Links the workflow case number to the order; FinishFlag starts at 0, and
                        // the identity is read back only to check the insert.
                        workFlowSql = string.Format(workFlowSql, case_NO, nCaseID, DateTime.Now.ToString());
                        int tat = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(workFlowSql, ref errMsg));
                        if ((errMsg != "") || tat < 0)
                        {
                            throw new Exception(errMsg);
                        }

                        //更新状态
                        workFlowSql = "update CIV_GD_PATROLEVENT set EVENTSTATE='{0}', REASON='{1}' where ID = {2}";
                        // The event ID is inserted unquoted, so it has to be numeric; with several
                        // handlers, the same event is set to 已分派 again for each.
                        workFlowSql = string.Format(workFlowSql, "已分派", "", eventID);
                        int row = DatabaseHelper.Instance.ExecuteNonQuery(workFlowSql, ref errMsg);
                        if ((errMsg != "") || (row < 0))
                        {
                            throw new Exception(errMsg);
                        }

                        //生成反馈表记录
                        string unDertakeName = WorkFlowSupport.GetUserNameByID(Convert.ToInt32(underTaskUserID));
                        // Handler name and first department; a non-numeric handler ID throws, and
                        // an empty department list becomes the specific "无法获取维修人员的所在部门" error.
                        string underTaskDepartment = "";

                        try
                        {
                            underTaskDepartment = WorkFlowSupport.GetDepartmentByUserID2(Convert.ToInt32(underTaskUserID))[0];
                        }
                        catch (Exception e)
                        {
                            throw new Exception("无法获取维修人员的所在部门");
                        }
                        workFlowSql = "insert into CIV_GD_WX_FEEDBACK (CaseID,处理状态,维修人员ID,维修人员,维修部门) values ('{0}','待接受','{1}','{2}','{3}')";
                        workFlowSql = string.Format(workFlowSql, nCaseID, underTaskUserID, EscapeSql(unDertakeName), EscapeSql(underTaskDepartment));
                        row = DatabaseHelper.Instance.ExecuteNonQuery(workFlowSql, ref errMsg);
                        // Only errMsg is checked for this insert, not the affected row count.
                        if (errMsg != "")
                        {
                            throw new Exception(errMsg);
                        }
                        //生成报表记录
                        string sql = string.Empty;

                        string data_Sql = string.Empty;

                        //对上报和分派赋初值
                        string reporterName = "";
                        string reporterId = "";
                        string reporterDepartment = "";
                        string reportTime = "";
                        string dispatchDepartment = "";
                        double PHOD = 0;

                        // The case row is read by CASEID, which SaveCaseInfo made equal to its ID,
                        // to copy reporter data into the feedback and report rows.
                        data_Sql = string.Format("select * from CIV_GD_WX_CASELIST where CASEID = {0}", nCaseID);
                        System.Data.DataTable dataInfo = DatabaseHelper.Instance.ExecuteDataTable(data_Sql, out errMsg);

                        if (dataInfo == null || dataInfo.Rows.Count < 1 || errMsg != "")
                        {
                            throw new Exception(errMsg);
                        }

                        reporterName = dataInfo.Rows[0]["反映人"].ToString();
                        reporterId = dataInfo.Rows[0]["反映人ID"].ToString();
                        reporterDepartment = dataInfo.Rows[0]["反映人部门"].ToString();
                        reportTime = dataInfo.Rows[0]["发生时间"].ToString();
                        double.TryParse(dataInfo.Rows[0]["处理级别"].ToString(), out PHOD);

                        // Empty times default to now; the parameters themselves are overwritten,
                        // so later entries reuse the first default.
                        if (string.IsNullOrEmpty(startTime))
                        {
                            startTime = DateTime.Now.ToString();
                        }
                        if (string.IsNullOrEmpty(finishTime))
                        {
                            finishTime = DateTime.Now.ToString();
                        }

                        try
                        {
                            dispatchDepartment = WorkFlowSupport.GetDepartmentByUserID2(Convert.ToInt32(dispatchManID))[0];
                        }
                        catch (Exception e)
                        {
                            throw new Exception("无法获取分派人的所在部门");
                        }

                        //工单总表添加上报和分派人信息
                        sql = @"update CIV_GD_WX_FEEDBACK 
                                                set 
                                                上报人='{0}'
                                               ,上报人ID='{1}'
                                               ,上报人部门='{2}'
                                               ,上报时间='{3}'
                                               ,分派人员ID='{4}'
                                               ,分派人员='{5}'
                                               ,分派部门='{6}'
                                               ,分派时间='{7}' 
                                               ,预计完成时间='{8}'
                                                WHERE CaseID = '{9}'";

                        // startTime is stored as 分派时间 and finishTime as 预计完成时间; the dispatcher ID
                        // is inserted as given.
                        sql = string.Format(sql, EscapeSql(reporterName), EscapeSql(reporterId), EscapeSql(reporterDepartment), EscapeSql(reportTime),
                            dispatchManID, EscapeSql(dispatchMan), EscapeSql(dispatchDepartment), EscapeSql(startTime), EscapeSql(finishTime), nCaseID);
                        row = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);

                        // Fewer than one updated row means the feedback row just inserted was not
                        // matched, and the call fails with whatever errMsg holds, possibly empty.
                        if (row < 1)
                        {
                            throw new Exception(errMsg);
                        }

                        //工单报表添加上报记录
                        {
                            // The 上报 record copies the reporter from the case row, with a fixed
                            // description.
                            sql = "insert into CIV_GD_WX_REPORT (CaseID, 类型名, 上报人, 上报人ID, 上报人部门, 上报时间, 描述) values ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}')";
                            sql = string.Format(sql, nCaseID, "上报", EscapeSql(reporterName), EscapeSql(reporterId), EscapeSql(reporterDepartment), EscapeSql(reportTime), "上报事件");

                            row = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                            if (row < 1)
                            {
                                throw new Exception(errMsg);
                            }
                        }

                        //工单报表添加分派记录
                        sql = @"insert into CIV_GD_WX_REPORT (CaseID, 类型名, 上报人, 上报人ID, 上报人部门, 上报时间, 描述) values ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}')";

                        // The 分派 record reuses the reporter columns for the dispatcher, with the
                        // dispatch time and the opinion as description.
                        sql = string.Format(sql, nCaseID, "分派", EscapeSql(dispatchMan), dispatchManID, EscapeSql(dispatchDepartment), EscapeSql(startTime), EscapeSql(opinion));

                        row = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);


                        if (row < 1)
                        {
                            throw new Exception(errMsg);
                        }

                        //更新工单列表的案件编号
                        {
                            // CaseNO is written last; HandOverFinishCase later joins
                            // FLOWDOINGCASE.案件编号 on this column to find finished orders.
                            sql = string.Format("update CIV_GD_WX_CASELIST set CaseNO = '{0}' where CaseID = '{1}'", case_NO, nCaseID);

                            row = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);

                            if (row < 1)
                            {
                                throw new Exception(errMsg);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Rethrows only the message so the outer catch can turn it into the
                        // 0/"1001" result.
                        throw new Exception(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                statusCode = "1001";
                return 0;
            }

            statusCode = "0000";
            errMsg = "";
            return 1;
        }

        /// <summary>
        /// 保存案件信息
        /// </summary>
        /// <param name="caseID">案件编</param>
        /// <param name="statusCode">0000表示成功，其他的均指示失败，errMsg为具体的错误信息</param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static CaseItemV2 SaveCaseInfo(string caseID, out string statusCode, out string errMsg)
        {
            // Duplicates an existing case row as a new case: it reads the row by ID, copies its
            // fields into a CaseItemV2 and saves it through the other overload, returning the
            // re-read copy or null. The copy keeps the original EventID, so both cases point at
            // the same patrol event.
            statusCode = "";
            errMsg = "";
            // An empty ID returns null with both out values empty, which callers cannot tell apart
            // from a missing row.
            if (string.IsNullOrEmpty(caseID)) { return null; }
            string sql = @"select * from CIV_GD_WX_CASELIST where ID = " + caseID;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt != null && dt.Rows.Count > 0)
            {
                CaseItemV2 item = new CaseItemV2
                {
                    EventSource = Convert.ToString(dt.Rows[0]["EventSource"]),
                    EventID = Convert.ToString(dt.Rows[0]["EventID"]),
                    ReceiveTime = Convert.ToString(dt.Rows[0]["接报时间"]),
                    EmergencyLevel = Convert.ToString(dt.Rows[0]["紧急程度"]), Level = Convert.ToString(dt.Rows[0]["处理级别"]),
                    ReportMan = Convert.ToString(dt.Rows[0]["反映人"]), ReportManID = Convert.ToString(dt.Rows[0]["反映人ID"]),
                    ReportGroup = Convert.ToString(dt.Rows[0]["反映人部门"]), ReportType = Convert.ToString(dt.Rows[0]["反映类别"]),
                    ReportContent = Convert.ToString(dt.Rows[0]["反映内容"]),
                };
                DateTime d1;
                d1 = new DateTime();
                // An unparsable occurrence time leaves d1 at DateTime.MinValue, so OccurTime
                // becomes "0001-01-01 00:00:00".
                DateTime.TryParse(dt.Rows[0]["发生时间"].ToString(), out d1);
                item.OccurTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", d1);
                item.AppointmentTime = Convert.ToString(dt.Rows[0]["预约时间"]);
                item.Address = Convert.ToString(dt.Rows[0]["发生地址"]);
                item.Remark = Convert.ToString(dt.Rows[0]["受理备注"]);
                item.Description = Convert.ToString(dt.Rows[0]["事件描述"]);
                item.Position = Convert.ToString(dt.Rows[0]["坐标"]);
                item.Picture = Convert.ToString(dt.Rows[0]["图片"]);
                item.Recording = Convert.ToString(dt.Rows[0]["录音"]);
                item.UserCode = Convert.ToString(dt.Rows[0]["用户编号"]);
                item.UserTel = Convert.ToString(dt.Rows[0]["用户电话"]);
                item.UserTrueName = Convert.ToString(dt.Rows[0]["用户姓名"]);
                item.WaterMeterNo = Convert.ToString(dt.Rows[0]["表卡号"]);
                // The saved copy gets a fresh identity, and the overload sets its CaseID to that
                // identity.
                List<CaseItemV2> realItems = SaveCaseInfo(item, out statusCode, out errMsg);
                if (realItems != null && realItems.Count > 0)
                {
                    return realItems[0];
                }
            }
            return null;
        }

        /// <summary>
        /// 保存案件信息
        /// </summary>
        /// <param name="item">案件信息</param>
        /// <param name="statusCode">0000表示成功，其他的均指示失败，errMsg为具体的错误信息</param>
        /// <param name="errMsg"></param>
        /// <returns>保存后的案件信息</returns>
        public static System.Collections.Generic.List<CaseItemV2> SaveCaseInfo(CaseItemV2 item, out string statusCode, out string errMsg)
        {
            // Inserts a case row, sets its CaseID to the new identity and re-reads the row.
            // Returns the rows found with that CaseID, normally one, or null with statusCode
            // "1003" or "1004" and a fixed message.
            statusCode = "0000";
            errMsg = "";

            string sql = "";
            try
            {
                // Only the first 24 slots are filled and escaped; string.Format receives the
                // string array as its argument array, so placeholders {0} to {23} index it
                // directly.
                string[] pars = new string[100];
                // Every field is trimmed, so a null field throws and ends in the catch below with
                // "字段同步失败".
                pars[0] = item.EventSource.Trim();          //事件来源
                pars[1] = item.EventID.Trim();              //事件ID
                pars[2] = item.CaseCode.Trim();             //案件编号--＝任务编号

                pars[3] = item.ReceiveTime.Trim();          //接报时间
                pars[4] = item.Level.Trim();                //处理时限
                pars[5] = item.ReportMan.Trim();            //上报人
                pars[6] = item.ReportManID.Trim();          //上报人ID
                pars[7] = item.ReportDepartment.Trim();     //上报人部门

                pars[8] = item.ReportType.Trim();           //反映类型
                pars[9] = item.ReportContent.Trim();        //反映内容
                pars[10] = item.OccurTime.Trim();           //发生时间
                pars[11] = item.AppointmentTime.Trim();     //预约时间
                pars[12] = item.Address.Trim();             //发生地址

                pars[13] = item.Description.Trim();         //事件描述
                pars[14] = item.Position.Trim();            //坐标
                pars[15] = item.Picture.Trim();             //图片
                pars[16] = item.Recording.Trim();           //录音
                pars[17] = item.UserCode.Trim();            //用户编号

                pars[18] = item.UserTel.Trim();             //用户电话
                pars[19] = item.UserTrueName.Trim();        //用户姓名
                pars[20] = item.ReportGroup.Trim();         //上报部门
                pars[21] = item.EmergencyLevel.Trim();      //紧急程度
                pars[22] = item.Remark.Trim();              //备注
                pars[23] = item.WaterMeterNo.Trim();        //表卡号

                // Escaping covers exactly the slots used by the insert.
                for (int i = 0; i < 24; i++)
                {
                    pars[i] = EscapeSql(pars[i]);
                }

                // {1}, the event ID, is the only unquoted value and has to be numeric.
                // ReportDepartment ({7}) goes to 反映单位 and ReportGroup ({20}) to 反映人部门. EXIST is
                // always 1, and SELECT @@IDENTITY returns the new ID.
                sql = @"insert into 
                                        CIV_GD_WX_CASELIST 
                                        (EVENTSOURCE,EVENTID,CASECODE
                                        ,接报时间,处理级别,反映人,反映人ID
                                        ,反映单位,反映类别,反映内容
                                        ,发生时间,预约时间,发生地址
                                        ,事件描述,坐标,图片
                                        ,录音,用户编号,用户电话
                                        ,用户姓名,反映人部门,紧急程度
                                        ,受理备注,表卡号
                                        ,EXIST)
                                        values
                                        ('{0}',{1},'{2}'
                                        ,'{3}','{4}','{5}','{6}'
                                        ,'{7}','{8}','{9}'
                                        ,'{10}','{11}','{12}'
                                        ,'{13}','{14}','{15}'
                                        ,'{16}','{17}','{18}'
                                        ,'{19}','{20}','{21}'
                                        ,'{22}','{23}'
                                        ,1);SELECT @@IDENTITY;";

                sql = string.Format(sql, pars);
                object val = DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg);

                // A null scalar converts to 0 and counts as failure; CaseID has already been set
                // to the raw value even then.
                int newID = Convert.ToInt32(val);
                item.CaseID = Convert.ToString(val);
                if (newID <= 0 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX1003:保存事件基础信息失败";
                    return null;
                }
                //获取刚插入的事件编号
                sql = string.Format("select * from CIV_GD_WX_CASELIST where EventID = '{0}'", item.EventID);
                int sjRowCount = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
                string dateStr = "GD" + DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", newID);
                sql = @"update CIV_GD_WX_CASELIST set CaseID = '{0}'
                        where EventID = '{2}' and ID = '{3}'";
                // Sets CaseID to the new identity on the row matching both that ID and the
                // EventID. After this update CaseID equals ID, which Dispatch, LaunchWXFlow and
                // SaveCaseInfo(string) rely on when they query by either column.
                sql = string.Format(sql, newID, dateStr, item.EventID, newID);
                // A negative count or a non-empty errMsg counts as failure; zero rows updated does
                // not.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 0 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX51003:更新工单CaseID失败";
                    return null;
                }
                statusCode = "0000";
                errMsg = "";

                //返回保存后的记录.
                sql = string.Format("select * from CIV_GD_WX_CASELIST where CASEID = {0}", newID);

                // Re-reads by the new CaseID; a null table or an error message ends with "1004".
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                if (dt == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX31004:获取事件信息失败，请联系DBA";
                    return null;
                }

                List<CaseItemV2> lstItems = new List<CaseItemV2>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    CaseItemV2 itemv320 = new CaseItemV2();

                    itemv320.CaseID = Convert.ToString(dt.Rows[i]["CaseID"]);
                    itemv320.EventSource = Convert.ToString(dt.Rows[i]["EventSource"]);
                    itemv320.EventID = Convert.ToString(dt.Rows[i]["EventID"]);
                    itemv320.CaseCode = Convert.ToString(dt.Rows[i]["CaseCode"]);
                    // Code and CaseCode both receive the stored CASECODE, the task ID.
                    itemv320.Code = Convert.ToString(dt.Rows[i]["CaseCode"]);
                    itemv320.ReceiveTime = Convert.ToString(dt.Rows[i]["接报时间"]);
                    itemv320.EmergencyLevel = Convert.ToString(dt.Rows[i]["紧急程度"]);
                    itemv320.Level = Convert.ToString(dt.Rows[i]["处理级别"]);
                    itemv320.ReportMan = Convert.ToString(dt.Rows[i]["反映人"]);
                    itemv320.ReportManID = Convert.ToString(dt.Rows[i]["反映人ID"]);
                    itemv320.ReportGroup = Convert.ToString(dt.Rows[i]["反映人部门"]);
                    itemv320.ReportType = Convert.ToString(dt.Rows[i]["反映类别"]);
                    itemv320.ReportContent = Convert.ToString(dt.Rows[i]["反映内容"]);

                    DateTime d1;
                    d1 = new DateTime();
                    DateTime.TryParse(dt.Rows[i]["发生时间"].ToString(), out d1);
                    // As in the other overload, an unparsable time becomes "0001-01-01 00:00:00".
                    itemv320.OccurTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", d1);

                    itemv320.AppointmentTime = Convert.ToString(dt.Rows[i]["预约时间"]);
                    itemv320.Address = Convert.ToString(dt.Rows[i]["发生地址"]);
                    itemv320.Remark = Convert.ToString(dt.Rows[i]["受理备注"]);
                    itemv320.Description = Convert.ToString(dt.Rows[i]["事件描述"]);
                    itemv320.Position = Convert.ToString(dt.Rows[i]["坐标"]);
                    itemv320.Picture = Convert.ToString(dt.Rows[i]["图片"]);
                    itemv320.Recording = Convert.ToString(dt.Rows[i]["录音"]);
                    itemv320.UserCode = Convert.ToString(dt.Rows[i]["用户编号"]);
                    itemv320.UserTel = Convert.ToString(dt.Rows[i]["用户电话"]);
                    itemv320.UserTrueName = Convert.ToString(dt.Rows[i]["用户姓名"]);
                    itemv320.WaterMeterNo = Convert.ToString(dt.Rows[i]["表卡号"]);

                    lstItems.Add(itemv320);
                }


                return lstItems;
            }
            catch (Exception)
            {
                // Any exception, including a null field above or a failed conversion, ends here,
                // and the original exception text is replaced by the fixed message.
                statusCode = "1003";
                errMsg = "字段同步失败,可能是字段差异导致";
                return null;
            }


        }

        /// <summary>
        /// 延期审核通过
        /// </summary>
        /// <param name="delayInfo"></param>
        /// <returns></returns>
        public ResultWithoutData CaseDelay(DelayTaskInfo delayInfo)
        {
            // Applies an approved delay reported by the remote service: task ID to local case ID,
            // case ID to delay record, then marks that record 审核通过 with the reviewer's name.
            // Missing mappings pass empty IDs on; the status and message from
            // UpdateDelayVerifyState are not examined, so only an exception produces -405.
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string statusCode, errMsg;
                var caseId = GetCaseIDByTaskID(delayInfo.taskId);
                // Only the first delay row of the case is used when there are several.
                var delayId = GetDelayIDByCaseID(caseId);
                new CaseManageV2().UpdateDelayVerifyState(delayId, "审核通过", delayInfo.reviewPerson, "", out statusCode, out errMsg);
            }
            catch (Exception e)
            {
                result.ResultCode = -405;
                result.ResultMessage = "调用三高服务失败" + e.Message;
                return result;
            }
            return result;
        }

        /// <summary>
        /// 新任务消息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public ResultWithoutData NewMessage(TaskDispatchMessage info)
        {
            // The result is marked successful before any work and all exceptions are swallowed, so
            // the sender always sees success; CaseCreate's own result code is discarded. A task
            // that failed here can still arrive later through CaseCreateUnAccepted.
            ResultWithoutData result = new ResultWithoutData();
            result.Success();
            try
            {
                CaseCreate(info);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// 获取taskID
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public static string GetTaskIDByCaseID(string caseId)
        {
            // Returns "" when the case has no row; a NULL taskID also becomes "" through ToString.
            // Callers treat empty or whitespace as "no remote task" and skip the remote calls.
            string sql = string.Format("select taskID from CIV_GD_WX_CASELIST where caseID = '{0}'", EscapeSql(caseId));
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return "";
            }
            return dt.Rows[0]["taskID"].ToString();
        }

        /// <summary>
        /// 获取三高的用户ID
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public static string Get3HUserIDByCaseID(string caseId)
        {
            // Remote user ID written by Dispatch into HotLineUserID, or "" when absent. It is sent
            // in the body of the accept, go, arrive, delay, reject and reply calls.
            string sql = string.Format("select HotLineUserID from CIV_GD_WX_CASELIST where caseID = '{0}'", EscapeSql(caseId));
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return "";
            }
            return dt.Rows[0]["HotLineUserID"].ToString();
        }

        /// <summary>
        /// 获取caseID
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public string GetCaseIDByTaskID(string caseId)
        {
            // The parameter receives a task ID, matched against TASKID; returns the first case ID
            // or "".
            string sql = string.Format("select CASEID from CIV_GD_WX_CASELIST where TASKID = '{0}'", EscapeSql(caseId));
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return "";
            }
            return dt.Rows[0]["CASEID"].ToString();
        }

        /// <summary>
        /// 获取delayID
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public string GetDelayIDByCaseID(string caseId)
        {
            // Returns the ID of the first delay row for the case, or "" when none exists; with
            // several rows the database decides which comes first.
            string sql = string.Format("select ID from CIV_GD_CASEDELAY where CASEID = '{0}'", EscapeSql(caseId));
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return "";
            }
            return dt.Rows[0]["ID"].ToString();
        }

        /// <summary>
        /// 获取token
        /// </summary>
        /// <param name="userId">各巡养护人员的userId</param>
        /// <returns></returns>
        public static string GetToken(string userId = "hotline")
        {
            // Logs in to the remote auth endpoint with form-encoded fields built from the local
            // user record of the given numeric ID, and returns data.access_token. Any exception,
            // from the user lookup, the request or the parsing, yields an empty string, which
            // callers send as the header value without checking.
            try
            {
                var url = baseUrl + "wap/v1/mobile/auth";
                var strs = WorkFlowSupport.GetUserInfoByUserID(Convert.ToInt32(userId));
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                //准备数据
                StringBuilder builder = new StringBuilder();
                // UrlEncode keeps characters such as spaces, & and = in the values from breaking
                // the form body.
                builder.Append("account=" + HttpUtility.UrlEncode(strs.UserLoginName));//HttpUtility.UrlEncode()这个方式是将字符转意会标准的url
                builder.Append("&userId=" + HttpUtility.UrlEncode(strs.UserPwd));
                byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());
                // ContentLength must be set before the request stream is opened; the using block
                // closes the stream before GetResponse.
                request.ContentLength = bytes.Length;
                // 流中写入准备好的请求数据
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
                string responseText = "";
                //不同类型的请求响应
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    responseText = new StreamReader(response.GetResponseStream()).ReadToEnd();
                }
                var tokenObj = JsonConvert.DeserializeObject(responseText, typeof(TokenResponse)) as TokenResponse;

                // A response without data throws here, and the method returns "".
                var token = tokenObj.data.access_token;
                return token;
            }
            catch (Exception e)
            {
                return "";
            }
        }
        /// <summary>
        /// 通过CaseID返回工单详细信息
        /// </summary>
        /// <param name="CaseID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static List<CaseItemV2> GongDanInfo(string CaseID, out string statusCode, out string errMsg)
        {
            // Builds the detail view of one case by joining the case row, its optional patrol
            // event (left join) and its feedback row (inner join, so a case without feedback
            // returns nothing). At most one item is returned; an empty list comes back with
            // "EX31001" for a blank ID or "EX31002" when the query fails.
            List<CaseItemV2> retList = new List<CaseItemV2>();
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(CaseID))
            {
                statusCode = "EX31001";
                errMsg = "错误的CaseID";
                return retList;
            }
            string sql = @"select main.*,feedback.*,patrolevent.EVENTCODE,patrolevent.LayerName,patrolevent.FieldValue
                        from dbo.CIV_GD_WX_CASELIST main left join CIV_GD_PATROLEVENT patrolevent 
                        on main.EVENTID = patrolevent.ID
                        , CIV_GD_WX_FEEDBACK feedback
                        where main.CaseID='{0}' and main.CASEID = feedback.CASEID";
            sql = string.Format(sql, EscapeSql(CaseID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "执行查询SQL出错";
                return retList;
            }
            // Dictionary of handling levels, used to turn the stored hour count into a display
            // name.
            List<DataDict> levels = WorkFlowSupport.getDataDict("维修工单处理级别");
            if (dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                var caseItem = new CaseItemV2();
                caseItem.Code = row["CaseCode"].ToString();
                // Code gets the case's own CASECODE, the task ID, while CaseCode gets the event's
                // EVENTCODE, the reverse of what SaveCaseInfo fills.
                caseItem.CaseCode = row["EVENTCODE"].ToString();
                try
                {
                    // Dates are normalised to "yyyy-MM-dd HH:mm:ss"; values that do not parse are
                    // shown as stored.
                    caseItem.OccurTime = Convert.ToDateTime(row["发生时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception e)
                {
                    caseItem.OccurTime = row["发生时间"].ToString(); ;
                }
                caseItem.EmergencyLevel = row["紧急程度"].ToString();

                //处理级别需要通过数据字典查询
                caseItem.Level = "";
                // Matches the stored 处理级别 against the dictionary NODEVALUE; without a match the
                // number is shown with an hour suffix, so "14" becomes "14小时".
                var matchLevel = levels.FirstOrDefault(e => e.NODEVALUE.ToString() == row["处理级别"].ToString());
                if (matchLevel != null)
                {
                    caseItem.Level = matchLevel.NODENAME;
                }
                else
                {
                    caseItem.Level = row["处理级别"].ToString() + "小时";
                }
                caseItem.ReportMan = row["反映人"].ToString();
                caseItem.ReportManID = row["反映人ID"].ToString();
                caseItem.ReportGroup = row["反映人部门"].ToString();
                caseItem.FieldValue = row["FieldValue"].ToString();
                caseItem.LayerName = row["LayerName"].ToString();
                caseItem.UserCode = row["用户编号"].ToString();
                caseItem.UserTel = row["用户电话"].ToString();
                caseItem.UserTrueName = row["用户姓名"].ToString();
                caseItem.ReportType = row["反映类别"].ToString();
                caseItem.ReportContent = row["反映内容"].ToString();
                caseItem.EventSource = row["EventSource"].ToString();
                caseItem.Picture = row["图片"].ToString();
                caseItem.Recording = row["录音"].ToString();
                caseItem.Position = row["坐标"].ToString();
                caseItem.DispatchMan = row["分派人员"].ToString();
                caseItem.RepairMan = row["维修人员"].ToString();
                caseItem.RepairDepartment = row["维修部门"].ToString();
                caseItem.Description = row["事件描述"].ToString();
                caseItem.WaterMeterNo = row["表卡号"].ToString();
                // When a name or a phone exists, they are prefixed to the description, e.g. name X
                // and phone 1 give "用户姓名:X;用户电话:1;" followed by the stored description.
                if (!string.IsNullOrEmpty(caseItem.UserTrueName) || !string.IsNullOrEmpty(caseItem.UserTel))
                {
                    var descriptionAdd = "用户姓名:" + caseItem.UserTrueName + ";用户电话:" + caseItem.UserTel + ";";
                    caseItem.Description = descriptionAdd + caseItem.Description;
                }
                caseItem.Address = row["发生地址"].ToString();
                caseItem.fbDepartment = row["fbDepartment"].ToString();
                caseItem.fbLeiBie = row["fbLeiBie"].ToString();
                caseItem.fbContent = row["fbContent"].ToString();
                caseItem.fbReason = row["fbReason"].ToString();
                caseItem.fbSolution = row["fbSolution"].ToString();
                caseItem.fbResult = row["fbResult"].ToString();
                // Reads the column spelled fbCommet, the same one HandFixRepaireData sends as the
                // reply comment.
                caseItem.fbComment = row["fbCommet"].ToString();
                try
                {
                    caseItem.DispatchTime = Convert.ToDateTime(row["分派时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception e)
                {
                    caseItem.DispatchTime = row["分派时间"].ToString();
                }
                try
                {
                    caseItem.PredictFinishTime = Convert.ToDateTime(row["预计完成时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception e)
                {
                    caseItem.PredictFinishTime = row["预计完成时间"].ToString();
                }
                try
                {
                    // The delay finish time follows the same parse-or-raw rule as the other dates.
                    caseItem.DelayFinishTime = Convert.ToDateTime(row["延期完成时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception e)
                {
                    caseItem.DelayFinishTime = row["延期完成时间"].ToString();
                }
                retList.Add(caseItem);
            }
            return retList;
        }

        /// <summary>
        /// 创建热线任务（单独创建或创建并派发）
        /// </summary>
        /// <returns></returns>
        public static CityServer.Lawer.ResultWithoutData CreatedlAndpq(string uid, MapgisCity_BRITENIX_GL.Code.Model.ReportInfo reportInfo)
        {
            // Creates a hotline task remotely for the user uid: DLType 0 calls "createdl", any
            // other value "createdlandpq". The result is Success when the service answers with
            // Code "0"; any other code or exception is recorded through res.Exception.
            CityServer.Lawer.ResultWithoutData res = new CityServer.Lawer.ResultWithoutData();
            try
            {
                var method = (reportInfo.mobileDLObj.DLType == 0) ? "createdl" : "createdlandpq";

                var url = baseUrl + "wap/v1/mobile/hotline/task/" + method;
                var token = CaseManageSelveLia.GetToken(uid);
                //创建请求
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";

                // The creation time is stamped on the report before it is converted and
                // serialized.
                reportInfo.mobileDLObj.CreateTime = CityServer.Lawer.DBTool.ConvertDateTimeInt(System.DateTime.Now);
                // The body sent is the JSON of ConvertReportInfo's result, not of reportInfo
                // itself.
                string p = JsonConvert.SerializeObject(reportInfo.ConvertReportInfo());
                string responseText = "";

                //不同类型的请求响应
                byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                using (HttpWebResponse res2 = req.GetResponse() as HttpWebResponse)
                {
                    responseText = new StreamReader(res2.GetResponseStream()).ReadToEnd();
                }
                var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                if (resInfo.Code != "0")
                {
                    throw new Exception(resInfo.Message);
                }

                res.Success();
                return res;
            }
            catch (Exception e)
            {
                res.Exception(e);
                return res;
            }
        }
        /// <summary>
        /// Marks patrol events 已处理 when at least one of their cases is finished. The inner query
        /// groups each unfinished event (type other than 管网普查, EXIST 1 or NULL) with its cases and
        /// feedback, counting all cases (num1), 已完工 (num2), 退单 (num3) and 已审核 (num4); COUNT skips
        /// the NULL that CASE yields for other states. An event qualifies when num2 or num4 is
        /// above zero, so an event with three cases, one 已完工 and two still open, is closed too.
        /// </summary>
        public static CityServer.Lawer.ResultWithoutData FinishEvent()
        {
            ResultWithoutData result = new ResultWithoutData();
            string sql = @"select T1.ID
                                    ,T1.EVENTCODE
                                    ,T1.EVENTSOURCE
                                    ,T1.EVENTSTATE
                                    ,T1.EVENTTYPE
                                    ,T1.EVENTCLASS
                                    ,T1.POSITION
                                    ,T1.DISTRICTNAME
                                    ,T1.USERCODE
                                    ,T1.USERTEL
                                    ,T1.USERNAME
                                    ,T1.ADDRESS
                                    ,T1.DESCRIPTION
                                    ,T1.IMAGES
                                    ,T1.AUDIOS
                                    ,T1.REPORTERID
                                    ,T1.REPORTERNAME
                                    ,T1.REPORTERGROUP
                                    ,T1.REPORTTIME
                                    ,T1.REASON
                                    ,T.num1,T.num2,T.num3,T.num4
                                    from (select eventTb.ID
                                    ,COUNT(caselist.CASEID) num1
                                    ,COUNT(case when feedback.处理状态 = '已完工' then '' end) num2
                                    ,COUNT(case when feedback.处理状态 = '退单' then '' end) num3
                                    ,COUNT(case when feedback.处理状态 = '已审核' then '' end) num4
                                    from CIV_GD_PATROLEVENT eventTb, dbo.CIV_GD_WX_FEEDBACK feedback, dbo.CIV_GD_WX_CASELIST caselist
                                     where eventTb.EVENTTYPE <> '管网普查' and (eventTb.EXIST=1 or eventTb.EXIST is null) 
                                    and eventTb.ID = caselist.EVENTID and caselist.CASEID = feedback.CASEID and eventTb.EVENTSTATE <> '已处理'
                                    group by eventTb.id) T left join CIV_GD_PATROLEVENT T1 on T1.ID = T.ID
                                    where (num2 > 0  or num4 > 0) ";//退单的工单不算到已完工里

            string errMsg = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed query returns the default result without reporting the error.
            if (dt == null || errMsg != "")
            {
                return result;
            }
            System.Collections.Generic.List<EventItemV2> eventList = new System.Collections.Generic.List<EventItemV2>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    sql = string.Format("update CIV_GD_PATROLEVENT set EventState = '已处理' where ID = '{0}'", dt.Rows[i]["ID"].ToString());

                    // Each update is independent; a failing row is ignored and the loop continues.
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);


                }
                catch (Exception ex)
                {

                }
            }

            return result;
        }
        /// <summary>
        /// Moves finished repair orders on in the workflow. It selects in-progress steps of 维修工单流程
        /// whose feedback status is 已完工, builds a forward hand-over (direction 1) from each row and
        /// calls CaseManageV2.CaseHandOver. At the 工单维修 step the repair feedback is first sent to
        /// the remote task, with errors ignored. Each result is appended after a semicolon; an
        /// exception anywhere replaces the whole message with its text and stops the remaining
        /// rows.
        /// </summary>
        public static CityServer.Lawer.ResultWithoutData HandOverFinishCase()
        {
            CityServer.Lawer.ResultWithoutData res = new CityServer.Lawer.ResultWithoutData();
            try
            {
                string sql = "select FLOWDOINGCASE.*,CIV_GD_WX_CASELIST.CASEID as 工单ID from \r\n                        FLOWDOINGCASE \r\n                        join CIV_GD_WX_CASELIST on FLOWDOINGCASE.案件编号 = CIV_GD_WX_CASELIST.CASENO\r\n                        join CIV_GD_WX_FEEDBACK on CIV_GD_WX_CASELIST.CASEID = CIV_GD_WX_FEEDBACK.CASEID\r\n                        where 流程名称 = '维修工单流程' and 处理状态 = '已完工'";
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

                foreach (DataRow item in dt.Rows)
                {
                    CaseInfo caseInfo = new CaseInfo();
                    // Convert.ToInt32 throws on a NULL activity ID, which ends the loop through
                    // the outer catch.
                    caseInfo.activeID = Convert.ToInt32(item["活动ID"]);
                    caseInfo.activeName = item["活动名称"].ToString();
                    caseInfo.CaseID = item["工单ID"].ToString();
                    caseInfo.CaseNO = item["案件编号"].ToString();
                    caseInfo.direction = 1;
                    caseInfo.flowID = DBTool.ToInt(item["流程ID"]);
                    caseInfo.IsOver = 0;
                    caseInfo.stepID = Convert.ToInt32(item["ID0"]);
                    caseInfo.userID = item["承办人ID"].ToString();
                    caseInfo.userTrueName = item["承办人"].ToString();
                    caseInfo.opinion = "";
                    /*如果在修复工单节点，则修复一次数据*/
                    if ("工单维修" == caseInfo.activeName)
                    {
                        try
                        {
                            HandFixRepaireData(caseInfo);
                        }
                        catch { }
                    }
                    // The hand-over runs whether or not the remote reply above succeeded.
                    var r = CaseManageV2.CaseHandOver(caseInfo);

                    res.ResultMessage += ";" + r;
                }
            }
            catch (Exception e)
            {
                res.ResultMessage = e.Message;
            }
            return res;

        }

        /// <summary>
        /// 根据字典名称获取字典ID
        /// </summary>
        private static string GetIdByWords(List<Code.DAL.LevelItem> items, string parentType, string sonType, string sonsonType = null)
        {
            // Looks up a dictionary ID by names: the top-level item named parentType, its child
            // sonType and, optionally, the grandchild sonsonType. A missing parent or child gives
            // "0"; a missing grandchild falls back to the child's ID, so with child "A" (ID 5) and
            // no grandchild "B" the result is "5".
            var id = "0";
            var curItem = items.Find(item => item.name == parentType);
            if (curItem == null)
            {
                return id;
            }
            var curSonItem = curItem.children.Find(item => item.name == sonType);
            if (curSonItem == null)
            {
                return id;
            }
            id = curSonItem.id.ToString();
            if (!string.IsNullOrWhiteSpace(sonsonType))
            {
                var curSonSonItem = curSonItem.children.Find(item => item.name == sonsonType);
                if (curSonSonItem != null)
                {
                    id = curSonSonItem.id.ToString();
                }
            }

            return id;
        }

        /// <summary>
        /// 上传完工附件，上传后的文件编号加入列表
        /// </summary>
        private static void UploadFinishFiles(string paths, string fileType, List<string> files)
        {
            // Uploads each comma-separated path under the "完工-" prefix with the given file type
            // and appends the returned IDs to files. Empty entries are skipped; the first failure
            // throws, leaving the IDs already added in the list.
            if (string.IsNullOrEmpty(paths))
            {
                return;
            }
            foreach (string root in paths.Split(','))
            {
                if (string.IsNullOrEmpty(root))
                {
                    continue;
                }
                // Same root check as for the other uploads; a path outside the root throws and
                // stops the remaining files.
                string fileTrueName = GetUploadFilePath(root);
                var fileName = Path.GetFileName(fileTrueName);
                var url = baseUrl + string.Format("wap/v1/mobile/resource/upload?userId={0}&fileType={1}&fileName={2}", "0", fileType, "完工-" + fileName);
                WebClient client = new WebClient();
                byte[] responseArray = client.UploadFile(url, "POST", fileTrueName ?? "");
                var fileInfo = JsonConvert.DeserializeObject(Encoding.Default.GetString(responseArray), typeof(fileResponse)) as fileResponse;
                if (fileInfo.Code != "0")
                {
                    throw new Exception(fileInfo.Message);
                }
                files.Add(fileInfo.Data.data.fileId);
            }
        }

        /// <summary>
        /// 修复数据
        /// </summary>
        private static void HandFixRepaireData(CaseInfo caseInfo)
        {
            // Sends the locally recorded repair feedback of a case to the remote task as a
            // "reply". Steps: read the feedback row, load the feedback dictionary, map the
            // maintenance person's name to a remote user ID (log and stop if none), fetch the task
            // detail, and, unless its state is "99", upload finish files and POST the reply. If
            // the reply response is not "0" or cannot be parsed, the detail is fetched again, and
            // state "99" is logged as success despite the reply error.
            var taskId = GetTaskIDByCaseID(caseInfo.CaseID.ToString());
            // The case ID is concatenated unquoted, so it has to be numeric.
            string sql2 = "select * from [CIV_GD_WX_FEEDBACK] where CaseId=" + caseInfo.CaseID;
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql2);
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            var items = Code.DAL.FeedbackDicManager.FetchFeedbackDic().DataList;

            var item = dt.Rows[0];
            var o_fbMaintenancePerson = DBTool.ToString(item["fbMaintenancePerson"]);
            var o_repairManID = DBTool.ToString(item["维修人员ID"]);
            var o_fbHistoryImage = "";
            var o_fbHistoryVoice = "";
            var s_fbMaintenancePersonID = Code.DAL.FeedbackDicManager.Get3HUserIDByName(o_fbMaintenancePerson);
            var feedbackPictures = new List<string>();

            // Without a remote user for the maintenance person no reply can be built, so the
            // failure is logged and the method returns.
            if (string.IsNullOrEmpty(s_fbMaintenancePersonID))
            {
                Logger.Append(DateTime.Now, "任务反馈失败：Get3HUserIDByName，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口", "Get3HUserIDByName");
                return;
            }
            var url = baseUrl + "wap/v1/mobile/hotline/task/" + taskId + "/detail";
            var token = GetToken();
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "GET";
            req.ContentType = "application/json";
            req.Headers.Add("X-Access-Token", token);
            string responseText = "";
            using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
            {
                responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
            }
            var taskDetail = JsonConvert.DeserializeObject(responseText, typeof(TaskDetailResponse)) as TaskDetailResponse;
            // A non-"0" detail code is logged and ends the method without an exception.
            if (taskDetail.Code != "0")
            {
                Logger.Append(DateTime.Now, "任务反馈失败：" + taskDetail.Message + "，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口", taskDetail.Message);
                return;
            }
            // The reply is sent only while the task state differs from "99", the same state the
            // fallback below accepts as already replied.
            if (taskDetail.Data.state != "99")
            {
                //上传完工图片
                try
                {
                    token = GetToken(o_repairManID);
                    UploadFinishFiles(o_fbHistoryImage, "IMAGE", feedbackPictures);
                }
                catch (Exception e)
                {
                }
                //上传完工录音
                try
                {
                    token = GetToken(o_repairManID);
                    UploadFinishFiles(o_fbHistoryVoice, "SOUND", feedbackPictures);
                }
                catch (Exception e)
                {
                    // Recording upload errors are logged, while image upload errors above are
                    // dropped silently.
                    Logger.Append(DateTime.Now, "任务反馈失败：" + e.Message + "，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口", e.Message);
                }
                try
                {
                    url = baseUrl + "wap/v1/mobile/hotline/task/" + taskId + "/reply";
                    // The reply time is one minute after now.
                    double t = DBTool.ConvertDateTimeInt(System.DateTime.Now.AddMinutes(1));
                    token = GetToken();
                    var dict = WorkFlowSupport.GetDepartmentByUserID2(DBTool.ToInt(o_repairManID))[0];
                    ReplyInfo point = new ReplyInfo();
                    point.taskId = taskId;
                    point.userId = MapgisCity_BRITENIX_GL.CaseManageSelveLia.Get3HUserIDByCaseID(caseInfo.CaseID);
                    point.opTime = t.ToString();
                    // Each dictionary lookup pairs a fixed top-level name with the stored text;
                    // unmatched text becomes "0" through GetIdByWords.
                    point.opDepartment = GetIdByWords(items, "水表口径", DBTool.ToString(item["fbDepartment"]));
                    point.opPerson = s_fbMaintenancePersonID;
                    point.opLeiBie = GetIdByWords(items, "处理类别", DBTool.ToString(item["fbLeiBie"]));
                    // Stored text has the form "category-subcategory", split on the hyphen, so
                    // "A-B" looks up child A and grandchild B under 处理内容. Text without a hyphen
                    // makes index [1] throw, and the reply is abandoned with a log entry in the
                    // outer catch.
                    point.opContent = GetIdByWords(items, "处理内容", DBTool.ToString(item["fbContent"]).Split(new char[] { '-' })[0], DBTool.ToString(item["fbContent"]).Split(new char[] { '-' })[1]);
                    point.reason = GetIdByWords(items, "发生原因", DBTool.ToString(item["fbReason"]).Split(new char[] { '-' })[0], DBTool.ToString(item["fbReason"]).Split(new char[] { '-' })[1]);
                    point.solution = GetIdByWords(items, "解决措施", DBTool.ToString(item["fbSolution"]).Split(new char[] { '-' })[0], DBTool.ToString(item["fbSolution"]).Split(new char[] { '-' })[1]);
                    point.result = GetIdByWords(items, "处理结果", DBTool.ToString(item["fbResult"]).Split(new char[] { '-' })[0], DBTool.ToString(item["fbResult"]).Split(new char[] { '-' })[1]);
                    point.replayComment = DBTool.ToString(item["fbCommet"]);
                    if (feedbackPictures.Count > 0)
                    {
                        for (int i = 0; i < feedbackPictures.Count; i++)
                        {
                            point.files += feedbackPictures[i] + ",";
                        }
                    }
                    // Removes the trailing comma, e.g. "11,12," becomes "11,12".
                    point.files = point.files.Trim(',');
                    req = WebRequest.Create(url) as HttpWebRequest;
                    req.Method = "POST";
                    req.ContentType = "application/json";
                    req.Headers.Add("X-Access-Token", token);
                    string p = JsonConvert.SerializeObject(point);

                    responseText = "";
                    byte[] reqBytes = Encoding.UTF8.GetBytes(p);
                    req.GetRequestStream().Write(reqBytes, 0, reqBytes.Length);
                    using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                    {
                        responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                    }
                    try
                    {
                        // Parsing and checking the reply share this try, so an unparsable body
                        // takes the same fallback as a non-"0" code.
                        var resInfo = JsonConvert.DeserializeObject(responseText, typeof(simpleResponse)) as simpleResponse;
                        if (resInfo.Code != "0")
                        {
                            Logger.Append(DateTime.Now, "任务反馈接口失败，任务编号：" + taskId, "某市巡检养护", 1, "热线接口失败", resInfo.Message);
                            throw new Exception("反馈异常");
                        }
                    }
                    catch (Exception e)
                    {
                        //通过三高查询
                        url = baseUrl + "wap/v1/mobile/hotline/task/" + taskId + "/detail";
                        token = GetToken();
                        req = WebRequest.Create(url) as HttpWebRequest;
                        req.Method = "GET";
                        req.ContentType = "application/json";
                        req.Headers.Add("X-Access-Token", token);
                        responseText = "";
                        using (HttpWebResponse res = req.GetResponse() as HttpWebResponse)
                        {
                            responseText = new StreamReader(res.GetResponseStream()).ReadToEnd();
                        }
                        var taskDetail2 = JsonConvert.DeserializeObject(responseText, typeof(TaskDetailResponse)) as TaskDetailResponse;
                        if (taskDetail2.Code != "0")
                        {
                            Logger.Append(DateTime.Now, "三高接口失败，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口", taskDetail2.Message + url);
                            throw new Exception(taskDetail2.Message);
                        }
                        // The detail is queried again; only state "99" is taken as proof that the
                        // reply arrived, otherwise the failure is thrown to the outer catch and
                        // logged.
                        if (taskDetail2.Data.state != "99")
                        {
                            Logger.Append(DateTime.Now, "三高接口失败，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口", "工单状态为：" + taskDetail2.Data.state + url);
                            throw new Exception("工单状态为：" + taskDetail2.Data.state);
                        }
                        // Reached only when the reply call reported failure but the task already
                        // shows state "99".
                        Logger.Append(DateTime.Now, "任务反馈接口返回失败但内部成功，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口", e.Message);
                    }
                }
                catch (Exception e)
                {
                    Logger.Append(DateTime.Now, "任务反馈接口失败：" + e.Message + "，任务编号：" + taskId, "某市巡检养护", 1, "某市热线接口", e.Message);
                }
            }
        }

        /// <summary>
        /// 将WGS84转换为四参数坐标
        /// </summary>
        /// <returns></returns>
        public static CityServer.Lawer.ResultWithoutData ConvertUserInfoXY(string oid)
        {
            // Fills GPS coordinates for water users that have GIS coordinates but none yet, using
            // the reverse of a fixed four-parameter transform. Rows are read from the database
            // named by the GISConnectionString setting, optionally limited to one oid. Success is
            // ResultCode 200; otherwise the message is set and the code left at its default.
            CityServer.Lawer.ResultWithoutData res = new CityServer.Lawer.ResultWithoutData();
            try
            {
                var radian = "111";
                var outputLonOrLat = "1";

                var trans = new Peldavia.MapGISCitySvr.Lawer.Base.FourParamCoorTrans(new FourParam
                {
                    x_off = 35417285.178463,
                    y_off = 1600099.728382,
                    angle = -0.0103578966,
                    m = 0.000522772495999968
                }, System.Double.Parse(radian), System.Int32.Parse(outputLonOrLat));
                string curStr1 = "";
                var connStr = System.Configuration.ConfigurationManager.AppSettings["GISConnectionString"];
                if (string.IsNullOrEmpty(connStr))
                {
                    throw new Exception("配置获取失败");
                }

                var baseUrl = new Peldavia.MapGISCitySvr.CoorTrans.CoorTransREST();
                var gisDbHelper = new DatabaseHelper(connStr);
                // Rows that already have a GPSX value are not selected, so a rerun only touches
                // rows still unconverted.
                string sql12 = "select * from wateruserInfo where (GPSX = '' or GPSX is null or GPSX=0) and GISX<>'' and GISX is not null and GISX<>0";
                if (!string.IsNullOrEmpty(oid)) {
                    long oidValue;
                    // The oid must parse as a long before it is appended to the query, so only a
                    // number reaches the SQL text.
                    if (!long.TryParse(oid, out oidValue))
                    {
                        throw new Exception("oid格式错误");
                    }
                    sql12 += " and oid=" + oidValue;
                }
                var dt = gisDbHelper.ExecuteDataTable(sql12, out curStr1);
                // An empty result is treated as an error, carrying whatever message the query
                // produced, possibly empty.
                if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
                {
                    throw new Exception(curStr1);
                }
                var curStr = "";
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var GISX = dt.Rows[i]["GISX"].ToString();
                    var GISY = dt.Rows[i]["GISY"].ToString();
                    double cgcsX, cgcsY;
                    // Double.Parse uses the current culture; a value that fails to parse throws
                    // and stops the loop, keeping the updates already made.
                    trans.CoorTransReverse(Double.Parse(GISX), Double.Parse(GISY), out cgcsX, out cgcsY);
                    // Placeholder {1} receives cgcsY and goes to GPSX, while {2} receives cgcsX
                    // and goes to GPSY, so the transformed pair is stored crossed.
                    curStr = string.Format("update wateruserInfo set GPSX='{1}', GPSY='{2}'  where 用户号='{0}';",
                        EscapeSql(dt.Rows[i]["用户号"].ToString()), cgcsY.ToString(),cgcsX.ToString());
                    // Update errors only overwrite curStr1 and do not stop the loop.
                    gisDbHelper.ExecuteNonQuery(curStr, ref curStr1);
                }
            }
            catch (Exception e)
            {
                res.ResultMessage = e.Message;
                return res;
            }
            res.ResultCode = 200;
            return res;
        }

        /// <summary>
        /// 将CGCS转换为WGS84
        /// </summary>
        /// <returns></returns>
        public static CityServer.Lawer.ResultWithoutData ConvertUserInfoXYV2(string oid)
        {
            // Same procedure as ConvertUserInfoXY with a different fixed parameter set, selecting
            // rows without WGSX and writing WGSX and WGSY instead.
            CityServer.Lawer.ResultWithoutData res = new CityServer.Lawer.ResultWithoutData();
            try
            {
                var radian = "111";
                var outputLonOrLat = "1";

                var trans = new Peldavia.MapGISCitySvr.Lawer.Base.FourParamCoorTrans(new FourParam
                {
                    x_off = -9.298286,
                    y_off = 36999997.917414,
                    angle = 4.0806054169217237E-05,
                    m = 1.07859E-06
                }, System.Double.Parse(radian), System.Int32.Parse(outputLonOrLat));
                string curStr1 = "";
                var connStr = System.Configuration.ConfigurationManager.AppSettings["GISConnectionString"];
                if (string.IsNullOrEmpty(connStr))
                {
                    throw new Exception("配置获取失败");
                }

                var baseUrl = new Peldavia.MapGISCitySvr.CoorTrans.CoorTransREST();
                var gisDbHelper = new DatabaseHelper(connStr);
                string sql12 = @"select * from wateruserInfo where (WGSX = '' or WGSX is null or WGSX=0) 
                               and (GISX<>'' and GISX is not null and GISX<>0)";
                if (!string.IsNullOrEmpty(oid))
                {
                    long oidValue;
                    if (!long.TryParse(oid, out oidValue))
                    {
                        throw new Exception("oid格式错误");
                    }
                    // Same numeric check as above before the oid is appended.
                    sql12 += " and oid=" + oidValue;
                }
                var dt = gisDbHelper.ExecuteDataTable(sql12, out curStr1);
                if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
                {
                    throw new Exception(curStr1);
                }
                var curStr = "";
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var GISX = dt.Rows[i]["GISX"].ToString();
                    var GISY = dt.Rows[i]["GISY"].ToString();
                    double wgsx, wgsy;
                    // Here GISY is passed as the first input and GISX as the second, and the
                    // update below again stores the outputs crossed: wgsy goes to WGSX and wgsx to
                    // WGSY.
                    trans.CoorTransReverse(Double.Parse(GISY), Double.Parse(GISX), out wgsx, out wgsy);//X和Y后台易写反
                    curStr = string.Format("update wateruserInfo set WGSX='{1}', WGSY='{2}'  where 用户号='{0}';",
                        EscapeSql(dt.Rows[i]["用户号"].ToString()), wgsy.ToString(), wgsx.ToString());
                    // As above, per-row errors are kept only in curStr1.
                    gisDbHelper.ExecuteNonQuery(curStr, ref curStr1);
                }
            }
            catch (Exception e)
            {
                res.ResultMessage = e.Message;
                return res;
            }
            res.ResultCode = 200;
            return res;
        }
    }
}
