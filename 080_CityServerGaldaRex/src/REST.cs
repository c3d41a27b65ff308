/*
 * Several REST operations build a data-access operation object (CaseMangeOper, EventOper,
 * GisManageOper or EventAndCaseOper) and pass the caller's filters through unchanged, copying the
 * returned list, total count and out status code and message into a Lawer.Results or Lawer.Status
 * wrapper. Each Post variant reads a form-encoded request body, picks fields by name and calls the
 * matching string-parameter method, so both entry points share one path. ReceiveWork reads work
 * orders from a linked-server view, reports each order that has no live row in the GIS event table
 * through HotlineToGISWebService, and marks still-pending events as handled. TestOne and TestTwo
 * serialize Head and Body request objects to JSON and POST them to an external interface; TestTwo
 * also sends files encoded as base64.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using System.Text;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using Newtonsoft.Json;
using System.Net;
using CityServer.GaldaRex.DAL;
using System.Data;
using CityServer.GaldaRex.Model;
using TelnoDex;
using HotlineToGISWebService;
using CityServer.FileDownload;

namespace CityServer.GaldaRex
{
    public class REST : IREST
    {
        /// <summary>
        /// Returns the 名称 value of the first FLOW_USERS row. If the query reports an error,
        /// errString is non-empty and its text is returned in place of the name.
        /// </summary>
        public string test()
        {
            string errString = "";
            string name = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS",out errString));
            if (errString != "")
            {
                return errString;
            }
            return name;
        }

        /// <summary>
        /// 接受工作单，同步到GIS
        /// </summary>
        public string ReceiveWork()
        {
            string errMsg = "";
            // OPENQUERY passes the inner statement unchanged to the ORCL linked server and returns
            // its rows here. The whole view is read on each call, with no filter applied on this
            // side.
            string postData = "select * from openquery(ORCL,'select * from tazls.view_gis_order')";
            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(postData);
            
            // An empty view ends the call with a notice. A completed sync returns the empty string
            // instead.
            if (dt.Rows.Count < 1)
            {
                return "今天没有数据需要同步";
            }

            // This GIS table is used for the existence check, the pending-state check and the
            // status update below.
            string layerName = "热线工单事件表";
            HotlineToGISWebService.HotlineToGISWebService hs = new HotlineToGISWebService.HotlineToGISWebService();

            foreach (DataRow dr in dt.Rows)
            {
                // Builds one list of field name/value pairs per source row, mapping each view
                // column to the GIS field with the same meaning. The list is only used if the
                // order is reported below.
                List<TelnoDex.TableValue> tvlist = new List<TelnoDex.TableValue>();
                TelnoDex.TableValue tv;
                string orderId = CityServer.Lawer.DBTool.ToString(dr["ORDERID"]);
                // Doubles single quotes so the id can sit inside the quoted SQL literals below;
                // for example, A'1 becomes A''1. A null id becomes an empty string.
                string orderIdSql = (orderId ?? "").Replace("'", "''");
                tv = new TelnoDex.TableValue("热线编号", CityServer.Lawer.DBTool.ToString(dr["ORDERID"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("发生时间", CityServer.Lawer.DBTool.ToString(dr["OCCTIME"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("联系电话", CityServer.Lawer.DBTool.ToString(dr["PHONE"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("反映形式", CityServer.Lawer.DBTool.ToString(dr["REFMODE"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("反映地区", CityServer.Lawer.DBTool.ToString(dr["REFAREA"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("反映类别", CityServer.Lawer.DBTool.ToString(dr["REFTYPE"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("反映内容", CityServer.Lawer.DBTool.ToString(dr["REFCONTENT"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("表位状态", CityServer.Lawer.DBTool.ToString(dr["METERSTATE"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("反映来源", CityServer.Lawer.DBTool.ToString(dr["INRESOURCE"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("预约时间", CityServer.Lawer.DBTool.ToString(dr["PRETIME"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("用户编号", CityServer.Lawer.DBTool.ToString(dr["CONNUM"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("受理备注", CityServer.Lawer.DBTool.ToString(dr["REMARK"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("发生地址", CityServer.Lawer.DBTool.ToString(dr["ADDRESS"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("处理时限", CityServer.Lawer.DBTool.ToString(dr["DISLEVEL"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("受理单位", CityServer.Lawer.DBTool.ToString(dr["CUSERDEPT"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("反映人", CityServer.Lawer.DBTool.ToString(dr["CUSERNAME"]));
                tvlist.Add(tv);
                tv = new TelnoDex.TableValue("来电电话", CityServer.Lawer.DBTool.ToString(dr["MOBILEPHONE"]));
                tvlist.Add(tv);

                // An order counts as present when a row with its hotline number exists and its
                // 是否删除 is null or anything other than '1'. The event is reported only when no such
                // row exists, so orders that already have a live row are skipped.
                if (CityServer.Lawer.DataBaseHelper.GetRecordCount("select 热线编号 from " + layerName + " where 热线编号 = '" + orderIdSql + "' "
                                                         + "and (是否删除 is NULL or 是否删除 <> '1')", out errMsg) < 1)
                {
                    // Reports the order using the event and flow names given here, its raw
                    // (unescaped) id, and the field list built above.
                    hs.HotlineEventReport("热线工单事件", "热线工单处理流程", orderId, tvlist);
                }
                // This status step runs for every row, whether or not the order was just reported.
                string state = CityServer.Lawer.DBTool.ToString(dr["STATE"]);
                string eventSql = "select * from " + layerName + " where 事件状态 = '待处理' "
                                                             + "and (是否删除 is NULL or 是否删除 <> '1') and 热线编号 = '" + orderIdSql + "'";
                // Updates only orders that the source marks 已处理 and whose non-deleted GIS event is
                // still 待处理. Any other source state leaves the GIS row untouched.
                if (state == "已处理" && (CityServer.Lawer.DataBaseHelper.GetRecordCount(eventSql, out errMsg) > 0))
                {
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery("update " + layerName + " set 事件状态 = '已处理' where 热线编号 = '" + orderIdSql + "'");
                }
            }
            // Reaching this line means the loop went through every row of the view.
            return "";
        }

        /// <summary>
        /// 消息推送
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="first"></param>
        /// <param name="type"></param>
        /// <param name="date"></param>
        /// <param name="region"></param>
        /// <param name="remark"></param>
        public CityServer.Lawer.Status MessagePush(string ID, string first, string type, string date, string region, string remark)
        {
            // Both variables are out arguments, so GisManageOper.MessagePush must assign them.
            // These starting values never reach the returned Status.
            string statusCode = "0000";
            string errMsg = "";
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            GisManageOper gis = new GisManageOper();
            gis.MessagePush(ID, first, type, date, region, remark, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 大调用中心新接口
        /// </summary>
        /// <returns></returns>
        public string TestOne()
        {
            HotLineModalNew hotLine = new HotLineModalNew();
            hotLine.body = new BodyNew();
            // Head's field initializers supply msgid, source and target, so only msgcode and time
            // are set here. The body's req carries only the order id and operator.
            hotLine.head = new Head();

            hotLine.body.req = new ReqNew();
            hotLine.head.msgcode = "crm_receiveWorkForm";
            // Computes Unix time in milliseconds. The constant is the tick count at the Unix
            // epoch, and dividing 100-nanosecond ticks by 10000 gives milliseconds; for example,
            // 10,000,000 ticks past the epoch become 1000.
            hotLine.head.time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
            hotLine.body.req.orderId = "202107160083";
            hotLine.body.req.userId = "gis_test";

            string json;
            byte[] datas;
            // Json.NET serializes public fields under their own names, so the JSON nests head and
            // body with exactly the field names of the model classes.
            json = JsonConvert.SerializeObject(hotLine);
            datas = Encoding.UTF8.GetBytes(json);
            try
            {
                HttpWebRequest httpWebRequest = WebRequest.Create("http://203.0.113.10:9999/rest/ewideInterface") as HttpWebRequest;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                // Each request in this file to this interface carries this third-party code
                // header. TestTwo sets the same header on its upload.
                httpWebRequest.Headers["Gddx-Access-ThirdPartyCode"] = "hotline";
                // The request stream is written and closed before GetResponse is called, so the
                // full JSON body is sent with the request.
                Stream stream = httpWebRequest.GetRequestStream();
                stream.Write(datas, 0, datas.Length);
                stream.Close();
                HttpWebResponse httpResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
                string json1 = streamReader.ReadToEnd();
                streamReader.Close();
                // Parses the reply into ResponseModal. Only a body state of "success" returns the
                // re-serialized reply. Any other state, a reply with no body (which throws
                // NullReferenceException) or any other thrown exception ends in the empty string
                // below.
                ResponseModal jsons = JsonConvert.DeserializeObject(json1, typeof(ResponseModal)) as ResponseModal;
                if (jsons.body.state == "success")
                {
                    return JsonConvert.SerializeObject(jsons);
                }
            }
            catch (Exception en)
            {
                string error = en.Message;
            }
            return "";
        }


        /// <summary>
        /// 第一步-工单完成-工单上传
        /// </summary>
        /// <returns></returns>
        public string TestTwo()
        {
            // Builds the work-form completion request with msgcode crm_createWorkFormDeal, the
            // order id, operator, send, arrival and completion times, and the repair details. It
            // is serialized to JSON in datas.
            HotLineModal hotLine = new HotLineModal();
            Head head = new Head();
            Body body = new Body();
            Req req = new Req();
            head.msgcode = "crm_createWorkFormDeal";
            head.time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
            
            req.orderId = "202107160083";
            req.userId = "gis_test";
            req.dtsendOrderTime = "2021-07-16 08:00";
            req.dtarriveTime = "2021-07-16 09:00";
            req.dtcompleteTime = "2021-07-16 10:00";
            req.nvoverHaul = "GD-GDCL-CLJG-YCL";
            req.nvdealUserName = "admin";
            req.nvoccurReason = "测试，水管破裂";
            req.nvdealedMeasure = "测试，更换水管";
            req.nvdealedRemark = "测试，完成";
            body.req = req;
            hotLine.body = body;
            hotLine.head = head;
            string json;
            byte[] datas;
            json = JsonConvert.SerializeObject(hotLine);
            datas = Encoding.UTF8.GetBytes(json);
            try
            {
                // Holds a comma-separated list of paths in the file store. Each entry becomes one
                // item in a single fileUpload request.
                string filePath = "/维修处理反馈表/现场照片/WXGD-2021-0000169/flag_admin_2021_05_31_18_17_45/2021-05-31-18-17-45.png";
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    HotLineModalFile hotLine1 = new HotLineModalFile();
                    Head head1 = new Head();
                    BodyFile body1 = new BodyFile();
                    body1.files = new List<Files>();
                    Req req2 = new Req();
                    // The upload has its own Head and Req, using the fileUpload msgcode and the
                    // same order id and operator as the completion request.
                    head1.msgcode = "fileUpload";
                    head1.time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
                    req2.orderId = "202107160083";
                    req2.userId = "gis_test";
                    // Each pass takes one comma-separated entry, and the file name is the text
                    // after its last '/'. For example, "a/b/photo.png,a/c/map.jpg" gives two
                    // passes with file names photo.png and map.jpg.
                    for (int i = 0; i < filePath.Split(',').Length; i++)
                    {
                        string path = filePath.Split(',')[i];
                        string fileName = path.Split('/')[path.Split('/').Length - 1];
                        //step1：要上传的文件先转成Base64
                        Stream fileToUpload = FileCenter.FetchFile(path);
                        // The stream is read into filebuffer and then rewound with Seek, so the
                        // read into buffer starts again at byte 0. Length and Seek require a
                        // seekable stream; a stream that is not seekable throws, and the catch
                        // below ends the method with the empty string.
                        byte[] filebuffer = new byte[fileToUpload.Length];
                        fileToUpload.Read(filebuffer, 0, filebuffer.Length);
                        fileToUpload.Seek(0, SeekOrigin.Begin);
                        string bs64 = "";
                        byte[] buffer = new byte[fileToUpload.Length];
                        int bytesRead = Convert.ToInt32(fileToUpload.Length);
                        fileToUpload.Read(buffer, 0, bytesRead);
                        // The encoded buffer is filled after the rewind, so the base64 text covers
                        // the file from its first byte. fileSize is the stream length in bytes, as
                        // text.
                        bs64 = Convert.ToBase64String(buffer);
                        Files file = new Files();
                        // The name is the text before the first dot, and the suffix is '.' plus
                        // the text between the first and second dots; for example, photo.png gives
                        // photo and .png. A name with no dot throws IndexOutOfRangeException,
                        // which the outer catch turns into the empty return.
                        file.fileName = fileName.Split('.')[0];
                        file.fileSize = fileToUpload.Length.ToString();
                        file.fileSuffix = "." + fileName.Split('.')[1];
                        // filePath is sent empty; the file content travels only in fileBase64.
                        file.filePath = "";
                        file.fileBase64 = bs64;
                        body1.files.Add(file);
                    }
                    body1.req = req2;
                    hotLine1.body = body1;
                    hotLine1.head = head1;
                    HttpWebRequest httpWebRequest1 = WebRequest.Create("http://203.0.113.10:9999/rest/ewideInterface") as HttpWebRequest;
                    httpWebRequest1.Method = "POST";
                    httpWebRequest1.ContentType = "application/json";
                    httpWebRequest1.Headers["Gddx-Access-ThirdPartyCode"] = "hotline";
                    string json1;
                    byte[] datas1;
                    json1 = JsonConvert.SerializeObject(hotLine1);
                    datas1 = Encoding.UTF8.GetBytes(json1);
                    Stream stream = httpWebRequest1.GetRequestStream();
                    stream.Write(datas1, 0, datas1.Length);
                    stream.Close();
                    HttpWebResponse httpResponse = httpWebRequest1.GetResponse() as HttpWebResponse;
                    StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
                    string json2 = streamReader.ReadToEnd();
                    streamReader.Close();
                    // Parses the upload reply with the same ResponseModal shape that TestOne uses.
                    ResponseModal jsons = JsonConvert.DeserializeObject(json2, typeof(ResponseModal)) as ResponseModal;
                    bool success = jsons.body.state == "success";
                }
            }
            catch (Exception e)
            {
                string error = e.Message;
            }

            // The method returns the empty string on every path, whether or not the upload
            // succeeded.
            return "";
        }

        public CityServer.Lawer.Status SendMessage(string userInfos, string content)
        {
            // As in MessagePush, the out arguments replace these starting values before they are
            // copied into the Status.
            string statusCode = "0000";
            string errMsg = "";
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            GisManageOper gis = new GisManageOper();
            gis.SendMessage(userInfos, content, out statusCode, out errMsg);

            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        public CityServer.Lawer.Status SendMessagePost(System.IO.Stream requestStream)
        {
            string userInfos = "";
            string content = "";
            // On .NET Framework, Encoding.Default is the system's default code page, so the body
            // is decoded with it. ParseQueryString then URL-decodes each value (for example,
            // content=a%20b gives "a b") and returns null for absent keys.
            StreamReader body = new StreamReader(requestStream, Encoding.Default);
            string text = body.ReadToEnd();
            NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(text);
            userInfos = nameValueCollection["userInfos"];
            content = nameValueCollection["content"];
            return SendMessage(userInfos, content);
        }

        public Lawer.Results<CaseManageModal.EventItemNew> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {
            Lawer.Results<CaseManageModal.EventItemNew> results = new Lawer.Results<CaseManageModal.EventItemNew>();
            int totalRcdNum = 0;
            int pgSize = 0;
            int curPageIdx = 0;
            string statusCode = "";
            string errMsg = "";
            // TryParse leaves 0 when the text is missing or not a number; for example, pageSize
            // "abc" or null gives pgSize 0. That zero is still passed to CaseMangeOper.
            int.TryParse(pageSize, out pgSize);
            int.TryParse(pageIndex, out curPageIdx);
            CaseMangeOper caseMangeOper = new CaseMangeOper();
            List<CaseManageModal.EventItemNew> getMe = caseMangeOper.GetEventOverviewWithPaging(pgSize, curPageIdx, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = getMe;
            // Paging fields are filled only when page size and page index are positive and
            // sortFields is not blank. For example, pageSize 20 with pageIndex 0 leaves
            // currentPageIndex and totalRcdNum unset here, even though the operation returned a
            // total.
            if (pgSize > 0 && curPageIdx > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = curPageIdx;
                results.totalRcdNum = totalRcdNum;
            }
            return results;
        }

        public Lawer.Results<CaseManageModal.EventItemNew> GetEventOverviewWithPagingPost(Stream requestStream)
        {
            // The using block disposes the reader after the call returns, and disposing the reader
            // also disposes the request stream it wraps.
            using (StreamReader body = new StreamReader(requestStream, Encoding.Default))
            {
                string text = body.ReadToEnd();
                NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(text);
                // Form keys match the parameter names one to one and are passed in the same order
                // as GetEventOverviewWithPaging's parameter list.
                return GetEventOverviewWithPaging(nameValueCollection["pageSize"], nameValueCollection["pageIndex"], nameValueCollection["sortFields"], nameValueCollection["direction"], nameValueCollection["userID"], nameValueCollection["station"], nameValueCollection["businessType"], nameValueCollection["eventState"], nameValueCollection["eventName"], nameValueCollection["eventInfo"], nameValueCollection["reportDepart"], nameValueCollection["reporter"], nameValueCollection["dateFrom"], nameValueCollection["dateTo"], nameValueCollection["sameStation"], nameValueCollection["sysType"]);
            }
        }

        /// <summary>
        /// 新增接口-添加部门过滤
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="department"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="underDept"></param>
        /// <returns></returns>
        public Lawer.Results<CaseManageModal.CaseItemNew> GetCaseOverviewBoxWithPagingGaldaRex(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string department, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string underDept)
        {
            Lawer.Results<CaseManageModal.CaseItemNew> results = new Lawer.Results<CaseManageModal.CaseItemNew>();
            string statusCode = "0000";
            string errMsg = "";
            int pgSize = 0;
            int curPageIdx = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out curPageIdx);
            int.TryParse(pageSize, out pgSize);
            CaseMangeOper caseMangeOper = new CaseMangeOper();
            // The operation takes reporDateFrom and reporDateTo after userId, followed by
            // underDept, which differs from this method's parameter order. Any change to these
            // positional arguments must follow the callee's order.
            results.getMe = caseMangeOper.GetCaseOverviewBoxWithPagingGaldaRex(pgSize, curPageIdx, sortFields, direction, sysType, eventType, businessType, operType, department, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo,underDept, out totalRcdNum, out statusCode, out errMsg);
            // Unlike GetEventOverviewWithPaging, this copies the total and page index every time,
            // including a page index of 0 from an unparsable pageIndex.
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = curPageIdx;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Returns the department list that CaseMangeOper produces for the given flow name, with no
        /// status wrapper around it.
        /// </summary>
        public List<string> GetDepartmentList(string flowName)
        {
            List<string> list = new List<string>();
            string statusCode = "0000";
            string errMsg = "";
            CaseMangeOper caseMangeOper = new CaseMangeOper();
            list = caseMangeOper.GetDepartmentList(flowName, out statusCode, out errMsg);
            return list;

        }
        
        public Lawer.Results<CaseManageModal.CaseItemNew> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string dcMan)
        {
            Lawer.Results<CaseManageModal.CaseItemNew> results = new Lawer.Results<CaseManageModal.CaseItemNew>();
            string statusCode = "0000";
            string errMsg = "";
            int pgSize = 0;
            int curPageIdx = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out curPageIdx);
            int.TryParse(pageSize, out pgSize);
            CaseMangeOper caseMangeOper = new CaseMangeOper();
            // As in the GaldaRex variant, reporDateFrom and reporDateTo go after userId, and dcMan
            // takes the last filter position before the out arguments.
            results.getMe = caseMangeOper.GetCaseOverviewBoxWithPaging(pgSize, curPageIdx, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo,dcMan, out totalRcdNum, out statusCode, out errMsg);
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = curPageIdx;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Lawer.Results<CaseManageModal.CaseItemNew> GetCaseOverviewBoxWithPagingPost(Stream requestStream)
        {
            using (StreamReader body = new StreamReader(requestStream, Encoding.Default))
            {
                // Reads the whole form body and maps keys to parameters by name. Keys such as
                // reporDateFrom and dcMan must be sent with exactly this spelling, or the matching
                // filter arrives as null.
                NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(body.ReadToEnd());
                return GetCaseOverviewBoxWithPaging(nameValueCollection["pageSize"], nameValueCollection["pageIndex"], nameValueCollection["sortFields"], nameValueCollection["direction"], nameValueCollection["sysType"], nameValueCollection["eventType"], nameValueCollection["businessType"], nameValueCollection["operType"], nameValueCollection["station"], nameValueCollection["eventState"], nameValueCollection["eventInfo"], nameValueCollection["dateFrom"], nameValueCollection["dateTo"], nameValueCollection["reporDateFrom"], nameValueCollection["reporDateTo"], nameValueCollection["flowName"], nameValueCollection["flowNodeName"], nameValueCollection["caseState"], nameValueCollection["userId"], nameValueCollection["dcMan"]);
            }
        }

        public Lawer.Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType)
        {
            Lawer.Results<string> results = new Lawer.Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventOper eventOper = new EventOper();
            // Here the status code starts empty rather than "0000", but the out argument replaces
            // it either way. results.getMe receives the strings EventOper produces for the export.
            results.getMe = eventOper.ExportEventBoxInfoByType(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter, dateFrom, dateTo, exludeStates, area, timeType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// GIS微服务-查询事件与案卷档案
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public List<CaseInfoList> GetEventAndCaseInfoByKHBH(string eventName, string eventCode)
        {
            // Passes both filters unchanged to EventAndCaseOper and returns its CaseInfoList
            // entries, with no status wrapper. Each entry has fields for khbh, caseNo, a list of
            // FlowNodeMeta case details, eventCode and an eventDetail.
            EventAndCaseOper eventAndCase = new EventAndCaseOper();
            return eventAndCase.GetEventAndCaseInfoByKHBH(eventName, eventCode);
        }
    }
}
