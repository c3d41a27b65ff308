/*
 * Pushes inspection and repair events from local tables to a remote work-order service over HTTP
 * and keeps the local rows in step with it. QD_SendCaseInfo reads one event row and builds a JSON
 * work order, resolving the reporter's remote id through GetUserId. It posts the order, uploads
 * and links any site photos through SendFileToCaseQD (which calls UpLoadFileToCaseQD per file),
 * and stores the returned id in 对接工单ID. GetCaseNumberByEventNo later fills 对接工单编号 for rows that
 * have an id but no number, calling SetCaseNumber per row, while CaseStatusUpdate maps a status
 * sent back by the remote side onto 事件状态. Endpoints, the app key and routing headers are read from
 * the "工单对接配置" dictionary on every call, and the HTTP-calling methods other than GetUserId catch
 * and log failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using CityServer.FileDownload;
using Newtonsoft.Json;
using static CityServer.GeneralPorject.Model.青岛.ProjectInfoQd;
using CityServer.LogManager;

namespace CityServer.GeneralPorject.DAL.青岛
{
    /// <summary>
    /// Has no fields; every method reads its configuration afresh, so separate instances behave the
    /// same.
    /// </summary>
    public class QD_CaseOper
    {
        /// <summary>
        /// 生成工单
        /// </summary>
        public void QD_SendCaseInfo(string eventCode, string tableName, string eventName)
        {
            // 对接工单ID must exist before the final update writes the returned id into it. These
            // schema calls sit outside the try, so an exception they raise reaches the caller
            // instead of being logged.
            string errorMesssage = "";
            if (!DataBaseHelper.ExistColumn(tableName, "对接工单ID", out errorMesssage))
            {
                DataBaseHelper.InsertColumn(new string[] { tableName }, new string[] { "对接工单ID" }, new string[] { "VarChar(50)" }, out errorMesssage);
            }
            try
            {
                Logger.Append(DateTime.Now, "青岛推送工单接口", "QD_SendCaseInfo", 1, "开始", "事件编号：" + eventCode, DBTool.GetClientIP());
                // Each Find returns null for a missing NODENAME, and the .NODEVALUE access then
                // throws; the catch at the end logs it and nothing is pushed, so all eight keys
                // must be present.
                List<CityWorkFlow.Entity.DataDict> configList = WorkFlowSupport.getDataDict("工单对接配置");
                string sendFlowPath = configList.Find(it => it.NODENAME == "工单推送URL").NODEVALUE;
                string getUserIdURL = configList.Find(it => it.NODENAME == "用户ID获取URL").NODEVALUE;
                string caseSourceFilePaths = configList.Find(ite => ite.NODENAME == "附件事件关联URL").NODEVALUE;
                string appKey = configList.Find(ite => ite.NODENAME == "AppKey").NODEVALUE;
                string uploadUrl = configList.Find(ite => ite.NODENAME == "附件上传URL").NODEVALUE;
                string sourceSystem = configList.Find(ite => ite.NODENAME == "sourceSystem").NODEVALUE;
                string targetSystem = configList.Find(ite => ite.NODENAME == "targetSystem").NODEVALUE;
                string serviceNameSB = configList.Find(ite => ite.NODENAME == "serviceNameSB").NODEVALUE;

                //生成工单
                var spString = "select * from " + tableName + " where 事件编号 = '" + EscapeSql(eventCode) + "'";
                DataTable jbjbsj = DataBaseHelper.ExecuteDataTable(spString);
                // If no row matches eventCode, Rows[0] throws and the push ends in the catch
                // without any HTTP call.
                DataRow dr = jbjbsj.Rows[0];
                List<DataDict> typeListQD = new List<DataDict>();
                bizDatasetModal bizModal = new bizDatasetModal();
                //工单主表字段，固定表
                bizModal.fields = new List<FieldModal>();

                //工单主表详细字段配置,固定表
                List<FieldModal> fieldList = new List<FieldModal>();
                // Only these two event names choose a type dictionary and a target form table. For
                // any other name typeListQD stays empty, the lookup on typeName finds nothing, and
                // the push ends in the catch.
                if (eventName == "事件上报(排水)")
                {
                    typeListQD = WorkFlowSupport.getDataDict("工单对接排水类型");
                    bizModal.table = "IS_FORM_PS";
                }
                else if (eventName == "事件上报(供水)")
                {
                    typeListQD = WorkFlowSupport.getDataDict("工单对接供水类型");
                    bizModal.table = "IS_FORM_GS";
                }
                string requestReportperson = DBTool.ToString(dr["上报人名称"]);
                // The reporter's display name is mapped to an account through flow_users (first
                // row only) and then to a remote id by GetUserId. GetUserId throws when the
                // service reports failure, which also ends the push here.
                string strSql = "select top 1 工号 from flow_users where 名称 = '" + EscapeSql(requestReportperson) + "'";
                string userAccount = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSql));
                string userId = GetUserId(userAccount, getUserIdURL, appKey);
                ParamModal paraModal = new ParamModal();
                // The remote type code is keyed by event type and content joined with a dash. For
                // example, type "A" with content "B" looks up NODENAME "A-B" in the selected
                // dictionary.
                string typeName = DBTool.ToString(dr["事件类型"]) + "-" + DBTool.ToString(dr["事件内容"]);
                string type = typeListQD.Find(it => it.NODENAME == typeName).NODEVALUE;
                string imagePath = DBTool.ToString(dr["现场图片"]);

                paraModal.type = type;
                // This is the push time, not the time the event was recorded.
                paraModal.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                paraModal.reportperson = userId;
                paraModal.address = DBTool.ToString(dr["事发地址"]);
                LocationModal locationModal = new LocationModal();
                locationModal.type = "WGS84";
                string jhd = DBTool.ToString(dr["坐标位置"]);
                // The location goes out with type "gis" and the raw 坐标位置 text as coordinates; it
                // is not passed through GetCoorTransToBLOfQD.
                locationModal.type = "gis";
                locationModal.coordinates = jhd;
                paraModal.location = locationModal;
                paraModal.comment = "";
                // Urgency and status are fixed for every pushed order, and the remaining fields
                // are sent as empty strings.
                paraModal.urgencyLevel = "1";
                paraModal.status = "2";
                paraModal.wsId = "";
                paraModal.driver = "";
                paraModal.vehicleNo = "";
                paraModal.otherOperator = "";
                paraModal.formId = "";

                //工单详细字段
                FieldModal fieldModalGisId = new FieldModal();
                fieldModalGisId.name = "FACILITIES_NUMBER";
                fieldModalGisId.value = DBTool.ToString(dr["GIS编号"]);
                fieldList.Add(fieldModalGisId);
                FieldModal fieldModalKind = new FieldModal();
                fieldModalKind.name = "FACILITIES_CATEGORY";
                fieldModalKind.value = DBTool.ToString(dr["GIS图层"]);
                fieldList.Add(fieldModalKind);
                FieldModal fieldModalSource = new FieldModal();
                fieldModalSource.name = "SOURCE";
                fieldModalSource.value = "4";
                fieldList.Add(fieldModalSource);
                FieldModal fieldModalEpiboly = new FieldModal();
                fieldModalEpiboly.name = "EPIBOLY_DISPOSE";
                fieldModalEpiboly.value = "0";
                fieldList.Add(fieldModalEpiboly);
                FieldModal fieldModalCompetent = new FieldModal();
                fieldModalCompetent.name = "WS_SOURCE";
                fieldModalCompetent.value = "gisxunchashangbao";
                fieldList.Add(fieldModalCompetent);
                bizModal.fields = fieldList;
                //工单主表字段集合
                List<bizDatasetModal> bizModalList = new List<bizDatasetModal>();
                bizModalList.Add(bizModal);
                paraModal.bizDataset = bizModalList;
                // The payload is logged before sending, so the exact JSON is on record even when
                // the request fails.
                string jsonStr = JsonConvert.SerializeObject(paraModal);
                Logger.Append(DateTime.Now, "青岛推送工单接口", "QD_SendCaseInfo", 1, "进行", "参数：" + jsonStr, DBTool.GetClientIP());
                // The create call carries the app key plus source, target and service-name routing
                // headers; serviceNameSB selects the create service.
                HttpWebRequest webReqPostImg = WebRequest.Create(sendFlowPath) as HttpWebRequest;
                webReqPostImg.Method = "POST";
                webReqPostImg.ContentType = "application/json";
                webReqPostImg.Headers["X-AppKey"] = appKey;
                webReqPostImg.Headers["sourceSystem"] = sourceSystem;
                webReqPostImg.Headers["targetSystem"] = targetSystem;
                webReqPostImg.Headers["serviceName"] = serviceNameSB;
                var bs = System.Text.Encoding.UTF8.GetBytes(jsonStr);
                var reqStream = webReqPostImg.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();
                // A non-success HTTP status makes GetResponse throw a WebException into the catch.
                // A 2xx reply with a nonzero code is turned into an exception on the else branch
                // instead.
                WebResponse webResponse = webReqPostImg.GetResponse();
                StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
                string str = streamReader.ReadToEnd();
                streamReader.Close();
                ResSendModal caseres = JsonConvert.DeserializeObject<ResSendModal>(str);
                if (caseres.code == 0)
                {
                    Logger.Append(DateTime.Now, "青岛推送工单接口", "QD_SendCaseInfo", 1, "成功", "返回ID：" + caseres.data.id, DBTool.GetClientIP());
                    // Photos are sent only after the order exists, because linking needs the
                    // returned id. 现场图片 may hold several comma-separated paths, and attachment
                    // failures are logged inside SendFileToCaseQD without blocking the id update
                    // below.
                    if (!string.IsNullOrWhiteSpace(imagePath))
                    {
                        SendFileToCaseQD(imagePath, caseres.data.id, caseSourceFilePaths, uploadUrl, appKey);
                    }
                    // The id is written last, so a row gets 对接工单ID only after a successful create.
                    // GetCaseNumberByEventNo and CaseStatusUpdate both find rows through this
                    // column.
                    DataBaseHelper.ExecuteNonQuery("update " + tableName + " set 对接工单ID  = '" + EscapeSql(caseres.data.id) + "' where 事件编号 = '" + EscapeSql(eventCode) + "'");
                }
                else
                {
                    throw (new Exception("生成工单失败！" + JsonConvert.SerializeObject(caseres)));
                }
            }
            catch (Exception ex)
            {
                // Every failure stops here; callers learn the outcome only from the log or from
                // whether 对接工单ID was filled.
                Logger.Append(DateTime.Now, "青岛推送工单接口", "QD_SendCaseInfo", 1, "异常", "异常信息：" + ex.Message, DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// 获取userid
        /// </summary>
        public string GetUserId(string account, string ipUrl, string appKey)
        {
            // Asks the user service to convert an account into a remote id; the account is
            // appended to the query as given.
            string qdUrl = ipUrl + "?to=id&param=" + account;

            // Reads only the routing values here; serviceNameUser picks the user-lookup service.
            List<CityWorkFlow.Entity.DataDict> configList = WorkFlowSupport.getDataDict("工单对接配置");
            string sourceSystem = configList.Find(ite => ite.NODENAME == "sourceSystem").NODEVALUE;
            string targetSystem = configList.Find(ite => ite.NODENAME == "targetSystem").NODEVALUE;
            string serviceNameUser = configList.Find(ite => ite.NODENAME == "serviceNameUser").NODEVALUE;
            HttpWebRequest webReqPostImg = WebRequest.Create(qdUrl) as HttpWebRequest;
            webReqPostImg.Method = "GET";
            webReqPostImg.Headers["X-AppKey"] = appKey;
            webReqPostImg.Headers["sourceSystem"] = sourceSystem;
            webReqPostImg.Headers["targetSystem"] = targetSystem;
            webReqPostImg.Headers["serviceName"] = serviceNameUser;
            // This method has no catch, so HTTP errors and a reply with success false both reach
            // the caller, which is QD_SendCaseInfo's try.
            WebResponse webResponse = webReqPostImg.GetResponse();
            StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
            string str = streamReader.ReadToEnd();
            streamReader.Close();
            UserRes userRes = JsonConvert.DeserializeObject<UserRes>(str);
            if (userRes.success)
            {
                return userRes.data;
            }
            else
            {
                throw (new Exception(userRes.message));
            }
        }
        /// <summary>
        /// 上传附件
        /// </summary>
        public UpLoadCaseFileQDModal UpLoadFileToCaseQD(string filePath, string url, string appKey)
        {
            Logger.Append(DateTime.Now, "青岛推送工单接口", "UpLoadFileToCaseQD", 1, "开始上传图片", "地址：" + filePath, DBTool.GetClientIP());
            try
            {
                // Title and type come from the last '/' segment, split at '.'. "a/b/photo.jpg"
                // gives title "photo" and type "jpg", and "x.tar.gz" gives "x" and "tar". A name
                // without a dot makes [1] throw, and the method returns null.
                int length = filePath.Split('/').Length;
                string title = filePath.Split('/')[length-1].Split('.')[0];
                string fileType = filePath.Split('/')[length-1].Split('.')[1];
                List<UpLoadCaseFileQDModal> jsonMsg = new List<UpLoadCaseFileQDModal>();
                HttpWebRequest webReqPostImg = WebRequest.Create(url) as HttpWebRequest;
                webReqPostImg.Headers["X-AppKey"] = appKey;
                // The boundary comes from the current tick count in hex, so each request gets its
                // own separator.
                string boundary = "---------------" + DateTime.Now.Ticks.ToString("x");
                byte[] itemBoundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
                byte[] endBoundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

                webReqPostImg.Method = "POST";
                webReqPostImg.ContentType = "multipart/form-data; boundary=" + boundary;

                // The whole body is built in memory first, because ContentLength must be set
                // before GetRequestStream. Parts are written in this order: file header and bytes,
                // then title, then fileType, then the closing boundary.
                MemoryStream streamData = new MemoryStream();
                string formdataTemplateFile = "\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";
                string formdataTemplate = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                string formitem = string.Format(formdataTemplateFile, "file", title + "." + fileType);
                byte[] formitembytes = null;
                formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem.Substring(0, formitem.Length));
                streamData.Write(formitembytes, 0, formitembytes.Length);
                // The file is copied in 1 KB chunks until Read returns 0, which marks the end of
                // the stream.
                Stream fileStream = FileCenter.FetchFile(filePath);
                byte[] v_Bytes = new byte[1024];
                int v_BytesRead = 0;
                while ((v_BytesRead = fileStream.Read(v_Bytes, 0, v_Bytes.Length)) != 0)
                {
                    streamData.Write(v_Bytes, 0, v_BytesRead);
                }
                string titleItem = string.Format(formdataTemplate, "title", title);
                byte[] titleBytes = null;
                titleBytes = System.Text.Encoding.UTF8.GetBytes(titleItem);
                streamData.Write(titleBytes, 0, titleBytes.Length);

                string fileTypeItem = string.Format(formdataTemplate, "fileType", fileType);
                byte[] fileTypeBytes = null;
                fileTypeBytes = System.Text.Encoding.UTF8.GetBytes(fileTypeItem);
                streamData.Write(fileTypeBytes, 0, fileTypeBytes.Length);
                byte[] endBoundaryB = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                streamData.Write(endBoundaryB, 0, endBoundaryB.Length);
                webReqPostImg.ContentLength = streamData.Length;
                var reqStream = webReqPostImg.GetRequestStream();

                // The buffer is rewound before it is read back out, otherwise Read would start at
                // the end and copy nothing.
                streamData.Position = 0;
                byte[] formbytes = new byte[streamData.Length];
                streamData.Read(formbytes, 0, formbytes.Length);
                streamData.Close();
                reqStream.Write(formbytes, 0, formbytes.Length);
                reqStream.Close();

                WebResponse webResponse = webReqPostImg.GetResponse();
                StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
                string str = streamReader.ReadToEnd();
                streamReader.Close();
                Logger.Append(DateTime.Now, "青岛推送工单接口", "UpLoadFileToCaseQD", 1, "上传图片结束", "地址：" + filePath + ",返回信息：" + str, DBTool.GetClientIP());
                // The reply is a JSON array, and only its first element is used; an empty array
                // yields null.
                jsonMsg = JsonConvert.DeserializeObject<List<UpLoadCaseFileQDModal>>(str);
                if (jsonMsg.Count > 0)
                {
                    return jsonMsg[0];
                }
                return null;
            }
            catch (Exception ex)
            {
                // Any failure returns null, so SendFileToCaseQD simply leaves that file out of the
                // link request.
                Logger.Append(DateTime.Now, "青岛推送工单接口", "UpLoadFileToCaseQD", 1, "上传图片异常", "地址：" + filePath + ",错误信息：" + ex.Message, DBTool.GetClientIP());
                return null;
            }
        }
        /// <summary>
        /// 文件关联工单
        /// </summary>
        public void SendFileToCaseQD(string filePaths, string caseNo, string url, string fileUploadUrl, string appKey)
        {
            List<UpLoadCaseFileQDModal> uploadList = new List<UpLoadCaseFileQDModal>();
            // Each comma-separated path is uploaded on its own, and paths whose upload returns
            // null are skipped. An empty segment, as from a trailing comma, has no '.', so its
            // upload fails and it is dropped.
            for (int i = 0; i < filePaths.Split(',').Length; i++)
            {
                UpLoadCaseFileQDModal upqdModal = UpLoadFileToCaseQD(filePaths.Split(',')[i], fileUploadUrl, appKey);
                if (upqdModal != null)
                {
                    uploadList.Add(upqdModal);
                }
            }
            // When no upload succeeded there is nothing to link, and no request is sent.
            if (uploadList.Count == 0)
            {
                return;
            }
            try
            {
                FileSendModal sendFile = new FileSendModal();
                // relationType "2" with relationId set to the created order's id ties the
                // attachments to that work order.
                sendFile.relationType = "2";
                sendFile.relationId = caseNo;
                List<FileInfoModal> fileInfoList = new List<FileInfoModal>();
                for (int v = 0; v < uploadList.Count; v++)
                {
                    //单个附件
                    FileInfoModal fileInfo = new FileInfoModal();

                    // The upload result is mapped field by field: originFileName becomes fileName,
                    // url becomes previewUrl, and downloadUrl becomes fileUrl, while mediaType is
                    // fixed at "1".
                    fileInfo.fileId = DBTool.ToString(uploadList[v].fileId);
                    fileInfo.fileHash = uploadList[v].fileHash;
                    fileInfo.fileName = uploadList[v].originFileName;
                    fileInfo.fileSize = uploadList[v].fileSize;
                    fileInfo.fileType = uploadList[v].fileType;
                    fileInfo.mediaType = "1";
                    fileInfo.previewUrl = uploadList[v].url;
                    fileInfo.fileUrl = uploadList[v].downloadUrl;

                    fileInfoList.Add(fileInfo);
                }
                sendFile.fileInfos = fileInfoList;
                string jsonStr = JsonConvert.SerializeObject(sendFile);
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SendFileToCaseQD", 1, "事件关联附件开始", "工单ID：" + caseNo + "参数：" + jsonStr, DBTool.GetClientIP());
                HttpWebRequest webReqPostImg = WebRequest.Create(url) as HttpWebRequest;
                webReqPostImg.Method = "POST";
                webReqPostImg.ContentType = "application/json";
                webReqPostImg.Headers["X-AppKey"] = appKey;
                var bs = System.Text.Encoding.UTF8.GetBytes(jsonStr);
                var reqStream = webReqPostImg.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();
                WebResponse webResponse = webReqPostImg.GetResponse();
                StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
                string str = streamReader.ReadToEnd();
                streamReader.Close();
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SendFileToCaseQD", 1, "事件关联附件返回", "结果：" + str, DBTool.GetClientIP());
                FileResModal fileResult = JsonConvert.DeserializeObject<FileResModal>(str);
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SendFileToCaseQD", 1, "事件关联附件异常", "异常信息：" + ex.Message, DBTool.GetClientIP());
            }

        }
        /// <summary>
        /// 坐标转换
        /// </summary>
        public string GetCoorTransToBLOfQD(string X, string Y)
        {
            string gwGeometry = "";
            double pX = 0; double pY = 0;
            // Y is passed as the first input and X as the second; the result string puts the
            // second output first, as "pY,pX".
            CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(DBTool.ToDouble(Y), DBTool.ToDouble(X), out pX, out pY);

            gwGeometry = DBTool.ToString(pY) + "," + DBTool.ToString(pX);
            return gwGeometry;
        }

        /// <summary>
        /// 测试文件关联工单
        /// </summary>
        public string SentImgUrlQD(string number, string path)
        {
            // Posts one fixed attachment record to the link endpoint for order `number` and
            // returns an empty string in every case; the outcome appears only in the log.
            List<CityWorkFlow.Entity.DataDict> configList = WorkFlowSupport.getDataDict("工单对接配置");
            string sendFlowPath = configList.Find(it => it.NODENAME == "工单推送URL").NODEVALUE;
            string getUserIdURL = configList.Find(it => it.NODENAME == "用户ID获取URL").NODEVALUE;
            string caseSourceFilePaths = configList.Find(ite => ite.NODENAME == "附件事件关联URL").NODEVALUE;
            string appKey = configList.Find(ite => ite.NODENAME == "AppKey").NODEVALUE;
            string uploadUrl = configList.Find(ite => ite.NODENAME == "附件上传URL").NODEVALUE;
            string sourceSystem = configList.Find(ite => ite.NODENAME == "sourceSystem").NODEVALUE;
            string targetSystem = configList.Find(ite => ite.NODENAME == "targetSystem").NODEVALUE;
            string serviceNameSB = configList.Find(ite => ite.NODENAME == "serviceNameSB").NODEVALUE;
            try
            {
                FileSendModal sendFile = new FileSendModal();
                sendFile.relationType = "2";
                sendFile.relationId = number;
                List<FileInfoModal> fileInfoList = new List<FileInfoModal>();
                // Runs exactly once, so one attachment record is sent.
                for (int v = 0; v < 1; v++)
                {
                    //单个附件
                    FileInfoModal fileInfo = new FileInfoModal();

                    fileInfo.fileId = "606";
                    fileInfo.fileHash = "8f25c3150e5b15729aa83678c665f87b";
                    fileInfo.fileName = "230704_162645.jpg";
                    fileInfo.fileSize = "475831";
                    fileInfo.fileType = "jpg";
                    fileInfo.mediaType = "1";
                    fileInfo.previewUrl = "http://203.0.113.15:8083/api/wap/v2/fs/image/8f25c3150e5b15729aa83678c665f87b";
                    fileInfo.fileUrl = "http://203.0.113.15:8083/api/wap/v2/fs/606/origin";

                    fileInfoList.Add(fileInfo);
                }
                sendFile.fileInfos = fileInfoList;
                string jsonStr = JsonConvert.SerializeObject(sendFile);
                // Entries are logged under the SendFileToCaseQD name, so they appear alongside
                // that method's own entries.
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SendFileToCaseQD", 1, "事件关联附件开始", "fileUrl:" + caseSourceFilePaths + ",工单ID：" + number + "参数：" + jsonStr, DBTool.GetClientIP());
                HttpWebRequest webReqPostImg = WebRequest.Create(caseSourceFilePaths) as HttpWebRequest;
                webReqPostImg.Method = "POST";
                webReqPostImg.ContentType = "application/json";
                webReqPostImg.Headers["X-AppKey"] = appKey;
                var bs = System.Text.Encoding.UTF8.GetBytes(jsonStr);
                var reqStream = webReqPostImg.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();
                WebResponse webResponse = webReqPostImg.GetResponse();
                StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
                string str = streamReader.ReadToEnd();
                streamReader.Close();
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SendFileToCaseQD", 1, "事件关联附件返回", "结果：" + str, DBTool.GetClientIP());
                List<FileResModal> fileResult = JsonConvert.DeserializeObject<List<FileResModal>>(str);
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SendFileToCaseQD", 1, "事件关联附件异常", "异常信息：" + ex.Message, DBTool.GetClientIP());
            }
            return "";
        }

        /// <summary>
        /// 更新工单状态
        /// </summary>
        public QD_CaseStatusModal CaseStatusUpdate(QD_CaseInfoModal data)
        {
            // result starts at "1". It changes to "0", with a message, only when no local event
            // matches.
            QD_CaseStatusModal qd_statusModal = new QD_CaseStatusModal();
            qd_statusModal.result = "1";
            Logger.Append(DateTime.Now, "青岛推送工单接口", "CaseStatusUpdate", 1, "开始", "更改工单状态，参数=" + Newtonsoft.Json.JsonConvert.SerializeObject(data), DBTool.GetClientIP());
            string tableName = "巡检维修事件表";
            string tableName2 = "供水巡检维修事件表";
            string tableName3 = "巡检维修事件表";
            // A row matches when its 对接工单ID equals originData or its 对接工单编号 equals id. The first
            // table is searched before the water-supply table, and tableName3 records which one
            // matched so the update targets it. Both tables need the 对接工单编号 column, which
            // GetCaseNumberByEventNo creates.
            string strSql = "select 事件编号 from " + tableName + " where 对接工单ID = '" + EscapeSql(data.originData) + "' or 对接工单编号 = '" + EscapeSql(data.id) + "'";
            string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSql));
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                strSql = "select 事件编号 from " + tableName2 + " where 对接工单ID = '" + EscapeSql(data.originData) + "' or 对接工单编号 = '" + EscapeSql(data.id) + "'";
                tableName3 = "供水巡检维修事件表";
                eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSql));
            }
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                qd_statusModal.result = "0";
                qd_statusModal.message="未查询到具体的工单！";
                return qd_statusModal;
            }
            string wfStatus = "";
            // Any status other than these four leaves wfStatus empty, and the update then writes
            // an empty 事件状态.
            switch (data.status)
            {
                case "1":
                    wfStatus = "进行中";
                    break;
                case "2":
                    wfStatus = "已挂起";
                    break;
                case "3":
                    wfStatus = "已结束";
                    break;
                case "-1":
                    wfStatus = "已作废";
                    break;
            }
            // data.id is also stored as 对接工单编号, so later updates can match on the number alone.
            DataBaseHelper.ExecuteNonQuery("update " + tableName3 + " set 事件状态 = '" + wfStatus + "',对接工单编号 = '" + EscapeSql(data.id) + "' where 事件编号 = '" + EscapeSql(eventCode) + "'");
            return qd_statusModal;
        }
        /// <summary>
        /// 保存青岛工单编号
        /// </summary>
        public string GetCaseNumberByEventNo()
        {
            string tableName = "巡检维修事件表";
            string tableName2 = "供水巡检维修事件表";
            string errorMsg;
            // Both tables get 对接工单编号 before it is queried, since CaseStatusUpdate and the selects
            // below rely on it.
            if (!DataBaseHelper.ExistColumn(tableName, "对接工单编号", out errorMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { tableName }, new string[] { "对接工单编号" }, new string[] { "VarChar(100)" }, out errorMsg);
            }
            if (!DataBaseHelper.ExistColumn(tableName2, "对接工单编号", out errorMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { tableName2 }, new string[] { "对接工单编号" }, new string[] { "VarChar(100)" }, out errorMsg);
            }
            // Selects rows that were pushed, so they have 对接工单ID, but have no order number yet.
            string strSql = "select * from " + tableName + " where (对接工单ID is not null and 对接工单ID <> '') and (对接工单编号 is NULL or 对接工单编号 = '')";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql);
            foreach (DataRow dr in dt.Rows)
            {
                string id = DBTool.ToString(dr["对接工单ID"]);
                // Makes one HTTP call per row. SetCaseNumber logs its own errors, so a failing row
                // does not stop the rest and stays pending for the next run.
                SetCaseNumber(id, tableName);
            }
            string strSQl2 = "select * from " + tableName2 + " where (对接工单ID is not null and 对接工单ID <> '') and (对接工单编号 is NULL or 对接工单编号 = '')";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(strSQl2);
            foreach (DataRow dr in dt2.Rows)
            {
                string id = DBTool.ToString(dr["对接工单ID"]);
                SetCaseNumber(id, tableName2);
            }

            return "";
        }

        public void SetCaseNumber(string id, string table)
        {
            try
            {
                List<CityWorkFlow.Entity.DataDict> configList = WorkFlowSupport.getDataDict("工单对接配置");
                // The configuration is read again for every row that is processed.
                string getWsIdUrl = configList.Find(it => it.NODENAME == "获取工单编号URL").NODEVALUE;
                string appKey = configList.Find(ite => ite.NODENAME == "AppKey").NODEVALUE;
                string sourceSystem = configList.Find(ite => ite.NODENAME == "sourceSystem").NODEVALUE;
                string targetSystem = configList.Find(ite => ite.NODENAME == "targetSystem").NODEVALUE;
                string serviceNameCaseNumber = configList.Find(ite => ite.NODENAME == "serviceNameCaseNumber").NODEVALUE;


                Logger.Append(DateTime.Now, "青岛推送工单接口", "SetCaseNumber", 1, "开始获取工单编号", "事件ID：" + id + ",表：" + table, DBTool.GetClientIP());
                getWsIdUrl += "?param=" + id;
                HttpWebRequest webReqPostImg = WebRequest.Create(getWsIdUrl) as HttpWebRequest;
                webReqPostImg.Method = "GET";
                webReqPostImg.ContentType = "application/json";
                webReqPostImg.Headers["X-AppKey"] = appKey;
                webReqPostImg.Headers["sourceSystem"] = sourceSystem;
                webReqPostImg.Headers["targetSystem"] = targetSystem;
                webReqPostImg.Headers["serviceName"] = serviceNameCaseNumber;
                WebResponse webResponse = webReqPostImg.GetResponse();
                StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
                string str = streamReader.ReadToEnd();
                streamReader.Close();
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SetCaseNumber", 1, "获取工单编号结束", "事件ID：" + id + ",表：" + table + "结果：" + str, DBTool.GetClientIP());
                // The number is saved only when the body contains "wsId". Otherwise 对接工单编号 stays
                // empty and the row is picked up again on the next GetCaseNumberByEventNo run.
                if (str.Contains("wsId"))
                {

                    QD_CaseNumberResModal caseWsIdRes = Newtonsoft.Json.JsonConvert.DeserializeObject<QD_CaseNumberResModal>(str);
                    // The update is keyed by 对接工单ID, so every row in the table carrying that id
                    // receives the number.
                    DataBaseHelper.ExecuteNonQuery("update " + table + " set 对接工单编号 = '" + EscapeSql(caseWsIdRes.data.wsId) + "' where 对接工单ID = '" + EscapeSql(id) + "'");
                }
            }
            catch (Exception e)
            {
                Logger.Append(DateTime.Now, "青岛推送工单接口", "SetCaseNumber", 1, "异常", "信息为：" + e.Message, DBTool.GetClientIP());
            }

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; O'Neil
        /// becomes O''Neil. A null becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
