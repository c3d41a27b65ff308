/*
 * Mirrors hotline work orders to an external hotline service as JSON over HTTP, hooked into the
 * case workflow. After a hotline-event case is created, AfterCreate reads its hotline order number
 * and sends a receive-order message. After such a case finishes, AfterFinish gathers the handling
 * record and flow times, sends a handling message, and uploads any recorded repair photos
 * base64-encoded in a third message. Each message carries a head with a message code and a
 * millisecond timestamp. A reply counts as a success only when body.state is "success". Results
 * and exceptions inside the try blocks are only logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using CityServer.LogManager;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using TelnoDex;
using Newtonsoft.Json;
using CityServer.FileDownload;
using CityServer.GaldaRex.Model;
using System.IO;

namespace CityServer.GaldaRex
{
    //事件流程中CIS与热线的对接
    public class PatrolInterface : CaseManagerInjection
	{
        public override void AfterCreate(FlowInfoPostParam param)
		{
			string eventCode = param.caseInfo.EventCode;
            // Only cases with this event name are synced; all other cases pass through untouched.
            if(param.caseInfo.EventName == "热线工单事件")
            {
                Logger.Append(DateTime.Now, "AfterCreate", "HotlineToGISWebService", 0,"CIS系统派发工单同步到热线系统", "开始,事件编号:" + eventCode);
                string eMainTable = param.caseInfo.EventMainTable;      //事件业务表
                // Single quotes in the event code are doubled, and a null code becomes empty. The
                // table name comes from the case info. This query and the Rows[0] read below run
                // outside the try, so an event with no row throws to the caller instead of being
                // logged.
                DataTable eventTable = DataBaseHelper.ExecuteDataTable("select * from " + eMainTable + " where 事件编号 = '" + (eventCode ?? "").Replace("'", "''") + "'");
                HotLineModalNew requestModel = new HotLineModalNew();
                requestModel.body = new BodyNew();
                requestModel.head = new Head();
                requestModel.body.req = new ReqNew();
                requestModel.head.msgcode = "crm_receiveWorkForm";

                // Ticks count 100-nanosecond units, so subtracting the fixed offset and dividing
                // by 10000 gives milliseconds. For example, a difference of 15,000,000 ticks
                // becomes 1500.
                requestModel.head.time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
                requestModel.body.req.orderId = DBTool.ToString(eventTable.Rows[0]["热线编号"]);
                requestModel.body.req.userId = "gis_test";
                //推送热线系统
                try
                {
                    System.Net.HttpWebRequest request = System.Net.WebRequest.Create("http://203.0.113.230:9999/rest/ewideInterface") as System.Net.HttpWebRequest;
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    // Every message to the hotline service carries this header with the same
                    // value.
                    request.Headers["Gddx-Access-ThirdPartyCode"] = "hotline";
                    string data = JsonConvert.SerializeObject(requestModel);
                    byte[] bs = Encoding.UTF8.GetBytes(data);
                    System.IO.Stream reqStream = request.GetRequestStream();
                    reqStream.Write(bs, 0, bs.Length);
                    reqStream.Close();

                    StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8);
                    string ret = sr.ReadToEnd();
                    sr.Close();
                    // Any state other than "success", including a missing one, is logged as a
                    // failure with the service's errMsg. Network and parse errors fall through to
                    // the catch.
                    ResponseModal modal = JsonConvert.DeserializeObject<ResponseModal>(ret) as ResponseModal;
                    if (modal.body.state == "success")
                    {
                        Logger.Append(DateTime.Now, "AfterCreate", "HotlineToGISWebService", 0, "CIS系统派发工单同步到热线系统", "同步成功" + eventCode);
                    }
                    else
                    {
                        Logger.Append(DateTime.Now, "AfterCreate", "HotlineToGISWebService", 0, "CIS系统派发工单同步到热线系统", "同步失败，errMsg:" + modal.body.errMsg);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "AfterCreate", "HotlineToGISWebService", 0, "CIS系统派发工单同步到热线系统", "同步失败，errMsg:"+ex.Message);
                };
                
            }
		}

        /// <summary>
        /// The hotline order number is looked up by event code, but the handling record and flow
        /// times by case number, so the case needs both keys.
        /// </summary>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string caseNo = param.caseInfo.CaseNo;//工单号
            string eventCode = param.caseInfo.EventCode;//事件编号
            string eMainTable = "热线工单事件表";//事件表
            if (param.caseInfo.EventName == "热线工单事件")
            {
                Logger.Append(DateTime.Now, "AfterFinish", "HotlineToGISWebService", 0, "CIS系统工单结案同步到热线系统", "开始,事件编号:" + caseNo);
                //根据事件编号查询热线工单编号
                string orderId = DBTool.ToString(DataBaseHelper.ExecuteDataTable("select * from " + eMainTable + " where 事件编号 = '" + (eventCode ?? "").Replace("'", "''") + "'").Rows[0]["热线编号"]);
                //根据工单编号查询工单处理信息
                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 热线工单处理过程表 where 工单编号 = '" + (caseNo ?? "").Replace("'", "''") + "'");
                System.Data.DataTable flowtable = DataBaseHelper.ExecuteDataTable("select 开始时间,结束时间 from 工单流程状态表 where 工单编号 = '" + (caseNo ?? "").Replace("'", "''") + "'");
                //发送时间为工单派发时间
                string dtsendOrderTime = "", dtcompleteTime = "";
                // Both times are cut to minute precision: a value at 14:05:59 is sent as its date
                // plus 14:05. A null time makes Convert.ToDateTime throw, and this also happens
                // outside the try.
                dtsendOrderTime = Convert.ToDateTime(flowtable.Rows[0]["开始时间"]).ToString("yyyy-MM-dd HH:mm");
                dtcompleteTime = Convert.ToDateTime(flowtable.Rows[0]["结束时间"]).ToString("yyyy-MM-dd HH:mm");
                try
                {
                    //推送热线系统
                    System.Net.HttpWebRequest request = System.Net.WebRequest.Create("http://203.0.113.230:9999/rest/ewideInterface") as System.Net.HttpWebRequest;
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.Headers["Gddx-Access-ThirdPartyCode"] = "hotline";
                    HotLineModal requestModel = new HotLineModal();
                    requestModel.head = new Head();
                    requestModel.body = new Body();
                    requestModel.body.req = new Req();
                    requestModel.head.msgcode = "crm_createWorkFormDeal";
                    requestModel.head.time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
                    requestModel.body.req.orderId = orderId;
                    requestModel.body.req.userId = "gis_test";
                    requestModel.body.req.dtsendOrderTime = dtsendOrderTime;
                    // Only the first handling row is used. A missing handling row throws here
                    // inside the try and is logged by the catch.
                    requestModel.body.req.dtarriveTime = Convert.ToDateTime(dt.Rows[0]["到场时间"]).ToString("yyyy-MM-dd HH:mm");
                    requestModel.body.req.dtcompleteTime = dtcompleteTime;
                    // Every finish message sends this same fixed overhaul result code.
                    requestModel.body.req.nvoverHaul = "GD-GDCL-CLJG-YCL";
                    requestModel.body.req.nvdealUserName = DBTool.ToString(dt.Rows[0]["到场人员"]);
                    requestModel.body.req.nvoccurReason = DBTool.ToString(dt.Rows[0]["发生原因"]);
                    requestModel.body.req.nvdealedMeasure = DBTool.ToString(dt.Rows[0]["解决措施"]);
                    requestModel.body.req.nvdealedRemark = DBTool.ToString(dt.Rows[0]["处理备注"]);
                    //调用转json方法转换为字符串，不然传递到热线端是带有实体类的命名空间
                    string data = requestModel.ToString();
                    byte[] bs = Encoding.UTF8.GetBytes(data);
                    System.IO.Stream reqStream = request.GetRequestStream();
                    reqStream.Write(bs, 0, bs.Length);
                    reqStream.Close();
                    StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8);
                    string ret = sr.ReadToEnd();
                    sr.Close();
                    ResponseModal modal = JsonConvert.DeserializeObject(ret, typeof(ResponseModal)) as ResponseModal;
                    if (modal.body.state == "success")
                    {
                        Logger.Append(DateTime.Now, "AfterFinish", "HotlineToGISWebService", 0, "CIS系统工单结束同步到热线系统", "同步成功" + caseNo);
                    }
                    else
                    {
                        Logger.Append(DateTime.Now, "AfterFinish", "HotlineToGISWebService", 0, "CIS系统工单结束同步到热线系统", "工单编号："+ caseNo+",同步失败，errMsg:" + modal.body.errMsg);
                    }
                    //工单结束时如果有附件，调用热线工单现场图片上传功能
                    string fileUrl = DBTool.ToString(dt.Rows[0]["维修图片"]);
                    if (!string.IsNullOrWhiteSpace(fileUrl))
                    {
                        Logger.Append(DateTime.Now, "AfterCreate", "HotlineToGISWebService", 0, "CIS系统工单结束同步到热线系统", "现场图片信息同步:" + caseNo);
                        HotLineModalFile requestFileModel = new HotLineModalFile();
                        requestFileModel.body = new BodyFile();
                        requestFileModel.head = new Head();
                        requestFileModel.body.req = new Req();
                        requestFileModel.body.files = new List<Files>();
                        requestFileModel.head.msgcode = "fileUpload";
                        requestFileModel.head.time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
                        requestFileModel.body.req.orderId = orderId;
                        requestFileModel.body.req.userId = "gis_test";
                        // The field is split on commas into one URL per photo. For example,
                        // "a/b/p1.jpg,a/b/p2.jpg" gives two Files entries, and all of them go out
                        // together in one upload message.
                        for (int i = 0; i < fileUrl.Split(',').Length; i++)
                        {
                            string url = fileUrl.Split(',')[i];
                            //获取文件名
                            string name = url.Split('/')[url.Split('/').Length - 1];
                            Stream stream = FileCenter.FetchFile(url);
                            byte[] stm2 = new byte[stream.Length];
                            stream.Read(stm2, 0, stm2.Length);
                            // The first read leaves the stream at its end, so it is rewound here
                            // for the next read to fill imagestreambyte from the start.
                            stream.Seek(0, SeekOrigin.Begin);

                            string image = "";
                            byte[] imagestreambyte = new byte[stream.Length];
                            int length = Convert.ToInt32(stream.Length);//把文件附件内容读到字节数组 以备运用
                            stream.Read(imagestreambyte, 0, length);
                            image = Convert.ToBase64String(imagestreambyte);

                            Files cs = new Files();
                            // p1.jpg gives fileName p1 and fileSuffix .jpg. A name with no dot
                            // makes the [1] index throw; the outer catch logs it, and nothing is
                            // uploaded.
                            cs.fileName = name.Split('.')[0];
                            // fileSize is the byte count of the fetched stream, written as a
                            // decimal string.
                            cs.fileSize = stream.Length.ToString();
                            cs.fileSuffix = "."+name.Split('.')[1];
                            cs.filePath = "";
                            cs.fileBase64 = image;
                            requestFileModel.body.files.Add(cs);
                        }        
                        //推送热线系统
                        System.Net.HttpWebRequest requestFile = System.Net.WebRequest.Create("http://203.0.113.230:9999/rest/ewideInterface") as System.Net.HttpWebRequest;
                        requestFile.Method = "POST";
                        requestFile.ContentType = "application/json";
                        requestFile.Headers["Gddx-Access-ThirdPartyCode"] = "hotline";
                        // Unlike the handling message, this upload model is serialized directly
                        // with JsonConvert.
                        string dataFile = JsonConvert.SerializeObject(requestFileModel);
                        byte[] bsFile = Encoding.UTF8.GetBytes(dataFile);
                        System.IO.Stream reqStreamFile = requestFile.GetRequestStream();
                        reqStreamFile.Write(bsFile, 0, bsFile.Length);
                        reqStreamFile.Close();
                        StreamReader srFile = new StreamReader(requestFile.GetResponse().GetResponseStream(), Encoding.UTF8);
                        string retFile = srFile.ReadToEnd();
                        srFile.Close();
                        ResponseModal modalFile = JsonConvert.DeserializeObject(retFile, typeof(ResponseModal)) as ResponseModal;
                        if (modalFile.body.state == "success")
                        {
                            Logger.Append(DateTime.Now, "AfterFinishFile", "HotlineToGISWebService", 0, "CIS系统工单结束同步到热线系统", "同步成功" + caseNo);
                        }
                        else
                        {
                            Logger.Append(DateTime.Now, "AfterFinishFile", "HotlineToGISWebService", 0, "CIS系统工单结束同步到热线系统", "工单编号：" + caseNo + ",同步失败，errMsg:" + modalFile.body.errMsg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The handling and upload steps share this one catch, so an exception in the
                    // handling step also skips the photo upload.
                    Logger.Append(DateTime.Now, "AfterFinish", "HotlineToGISWebService", 0, "CIS系统工单结束同步到热线系统", "同步失败，errMsg:"+ex.Message);
                };
            }
        }
    }
}
