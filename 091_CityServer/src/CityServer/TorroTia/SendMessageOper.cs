/*
 * Sends text messages through an HTTP JSON gateway and reports finished repair cases back to a
 * hotline web service. SendMessage reads the account and password from a data dictionary and posts
 * one message to all recipients. On success it writes one record row per recipient in a single
 * insert. HotInterfaceBackfill loads the case row by event code, builds an XML parameter string
 * with the handling result and photo URLs, calls the hotline service and parses its XML reply.
 * SendMessage lets network and parse exceptions reach its caller, while HotInterfaceBackfill
 * catches those raised inside its try.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using CityServer.Lawer;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Data;
using System.Xml;
using System.Security.Cryptography;
using System.Data.SqlClient;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;


namespace CityServer.TorroTia
{
    public class SendMessageOper
    {
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="userInfos">包含用户编号、姓名、号码的数组，方便批量</param>
        /// <param name="content">短信内容</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void SendMessage(string userInfos, string content, out string statusCode, out string errMsg)
        {
            // Defaults to success; only the two failure branches below overwrite these.
            statusCode = "0000";
            errMsg = "";
            var userInfo = JsonConvert.DeserializeObject<List<UserModel>>(userInfos);
            string urladd = "http://sms.example:8080/json/sms/Submit";
            string ret = "";
            string account = "";
            string password = "";
            string phone = "";
            string insertSql = "";
            string sendTime = "";
            // All recipients go into one comma-joined phones field, e.g. users with phones a and b
            // give "a,b", so the gateway receives a single submission.
            phone = string.Join(",", userInfo.Select(t => t.userPhone));

            List<DataDict> dataDictList = WorkFlowSupport.getDataDict("短信平台对接配置");
            
            // If several entries share a node name, the last one wins; a missing entry leaves the
            // value empty.
            foreach (DataDict item in dataDictList)
            {
                if (item.NODENAME == "短信平台账号")
                {
                    account = item.NODEVALUE;
                }
                if (item.NODENAME == "短信平台密码")
                {
                    password = item.NODEVALUE;
                }
            }
            //创建远程请求对象     
            HttpWebRequest webRequest = System.Net.WebRequest.Create(urladd) as HttpWebRequest;
            webRequest.ContentType = "application/json";
            webRequest.Method = "POST";
            //创建请求内容     
            MessageModel msgModel = new MessageModel();
            msgModel.account = account;
            // The gateway receives the lowercase hex MD5 of the trimmed password; msgid, sign,
            // subcode and sendtime stay null, and Newtonsoft's default settings still write them
            // as null.
            msgModel.password = MD5Encrypt(password);
            msgModel.phones = phone;
            msgModel.content = content;
            byte[] bytes = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(msgModel));
            // ContentLength must be set before GetRequestStream and equals the UTF-8 byte count,
            // which is larger than the string length for Chinese text.
            webRequest.ContentLength = bytes.Length;  //设置长度     
            using (Stream reqStream = webRequest.GetRequestStream())  //写入     
            {
                reqStream.Write(bytes, 0, bytes.Length);
                reqStream.Close();
            }
            // GetResponse throws WebException for non-success HTTP statuses; nothing here catches
            // it, so it reaches the caller.
            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
            Stream responseStream = response.GetResponseStream();
            //读取返回结果     
            using (StreamReader sr = new StreamReader(responseStream, Encoding.UTF8))
            {
                ret = sr.ReadToEnd();
            }
            RequestModel m = JsonConvert.DeserializeObject<RequestModel>(ret);
            // Any result other than "0" returns before the insert, so rejected submissions leave
            // no send record.
            if (m.result != "0")
            {
                statusCode = "EX1001";
                errMsg = m.desc;
                return;
            }

            sendTime = DBTool.ToDateString(DateTime.Now);
            insertSql = "insert into 短信发送记录表(用户编号,用户姓名,用户电话,短信内容,发送时间) values";
            foreach (var item in userInfo)
            {
                // Each value passes through SqlText; every recipient adds one "(...)," tuple with
                // the same content and timestamp, and the trailing comma is trimmed next.
                insertSql += "('" + SqlText(item.userCode) + "'" + ",'" + SqlText(item.userName) + "'" + ",'" + SqlText(item.userPhone) + "','" + SqlText(content) + "','" + sendTime + "'),";
            }
            insertSql = insertSql.Trim(',');
            // Failure comes back through errMsg; a non-blank value is prefixed and turned into
            // EX1001, although the SMS has already been sent by then.
            DataBaseHelper.ExecuteNonQuery(insertSql,out errMsg);
            if(!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "添加短信发送记录失败："+errMsg;
                statusCode = "EX1001";
                return;
            }
          
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal, e.g. O'Neil becomes
        /// O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Hashes the trimmed text, encoded with the platform default encoding, and returns 32
        /// lowercase hex characters, two per byte of the 16-byte digest; null input throws at Trim.
        /// </summary>
        public static string MD5Encrypt(string strText)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hash = System.Text.Encoding.Default.GetBytes(strText.Trim());
            byte[] result = md5.ComputeHash(hash);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in result)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();

        }

        /// <summary>
        /// Returns a Status with statusCode "-0001" and errMsg set on query failure, service
        /// rejection or any exception inside the try; on success it returns the Status as
        /// constructed.
        /// </summary>
        public Status HotInterfaceBackfill(string taskNo)
        {
            LogManager.Logger.Append(DateTime.Now, "示范热线回填", "AfterEventReport", 1, "开始", "1", DBTool.GetClientIP());
            var status = new Status();
            // Used as the remark when the case's handling-result column is blank.
            string handdleResult = "已处理";

            //获取文件上传服务器域名
            var configList = WorkFlowSupport.getDataDict("通用配置");
            //File Server URL
            var ourFileUrl = configList.Find(item => item.NODENAME == "FileDownOurUrl").NODEVALUE;
            string mapRoot = ourFileUrl + "/cityinterface/rest/services/filedownload.svc/download/";

            try
            {
                //获取工单信息
                string sql = "select * from 巡检维修事件表 where 事件编号='" + SqlText(taskNo) + "' and (是否删除 is null or 是否删除 <>1)";
                string errMsg;
                var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                //未处理状态 处理结果为空
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["处理结果"])))
                {
                    handdleResult = DBTool.ToString(dt.Rows[0]["处理结果"]);
                }
                //获取工单热线编号
                string pointID = DBTool.ToString(dt.Rows[0]["热线ID"]);
                //现场照片
                var presentPicList = new List<string>();
                // Site photos and completion photos go into one list; each comma-separated path
                // loses its leading slashes and gets mapRoot in front, e.g. "/up/1.jpg" becomes
                // mapRoot + "up/1.jpg".
                string[] presentpic = DBTool.ToString(dt.Rows[0]["现场图片"]).Split(new char[] { ',' });
                foreach (var item in presentpic)
                {
                    presentPicList.Add(mapRoot + item.TrimStart('/'));
                }
                //竣工照片
                string[] representeap = DBTool.ToString(dt.Rows[0]["完工照片"]).Split(new char[] { ',' });
                foreach (var item in representeap)
                {
                    presentPicList.Add(mapRoot + item.TrimStart('/'));
                }

                string authCode = "YOUR_AUTH_CODE";
                // Only the remark is XML-escaped; dealtime is a 24-hour timestamp, and the photo
                // URLs are comma-joined into othersystemfilestr.
                string requestPara = "<params>" +
                                        "<param name=\"taskid\"></param>" +
                                        "<param name=\"billno\">" + pointID + "</param>" +
                                        "<param name=\"pointtype\">5</param>" +  
                                        "<param name=\"remark\">" + System.Security.SecurityElement.Escape(handdleResult) + "</param>" +  //处理意见
                                        "<param name=\"dealdept\">D0001</param>" +  //处理单位
                                        "<param name=\"dealuser\">1000</param>" +  //指派人ID
                                        "<param name=\"fileno\"></param>" +  //处理文件号
                                        "<param name=\"dealtime\">" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</param>" +  //处理时间
                                        "<param name=\"state\">2</param>" +  //环节状态
                                        "<param name=\"othersystemfilestr\">" + string.Join(",", presentPicList) + "</param>" +  //处理文件地址
                                        "<param name=\"authcode\">" + authCode + "</param>" +
                                      "</params>";
                // The auth code is masked before the parameters are logged.
                LogManager.Logger.Append(DateTime.Now, "示范热线回填", "AfterEventReport", 1, "开始", "参数：" + requestPara.Replace(authCode, "******"), DBTool.GetClientIP());
                var proxy = new CityServer.TZ.TZHotLineWebService.CallServicePortTypeClient();
                string result = proxy.dealAcceptBillPublic(requestPara);

                //Crlf XML时报不能有字符串错误
                string pattern = "^<result>[\\s\\S]*</result>";
                // Without Multiline, ^ anchors to the start of the reply and the greedy pattern
                // runs to the last </result>; if nothing matches, indexing [0] throws and the
                // catch handles it.
                result = Regex.Matches(result, pattern)[0].Value;

                //xml 转换为 datatable
                StringReader stream = new StringReader(result);
                XmlTextReader reader = null;
                DataSet ds = new DataSet();
                using (reader = new XmlTextReader(stream))
                {
                    // A null resolver keeps ReadXml from fetching external resources.
                    reader.XmlResolver = null;
                    ds.ReadXml(reader);
                }
                //成功状态
                string requestStatus = DBTool.ToString(ds.Tables["result"].Rows[0]["success"]);
                //报错信息
                string requestError = DBTool.ToString(ds.Tables["result"].Rows[0]["error"]);
                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
                // throws FormatException, which the catch turns into "-0001".
                var success = Convert.ToBoolean(requestStatus);
                if (!success)
                {
                    LogManager.Logger.Append(DateTime.Now, "示范热线回填", "AfterEventReport", 1, "失败", "报错：" + result, DBTool.GetClientIP());
                    status.errMsg = requestError;
                    status.statusCode = "-0001";
                    return status;
                }
                else
                {
                    LogManager.Logger.Append(DateTime.Now, "示范热线回填", "AfterEventReport", 1, "成功", "结果：" + result, DBTool.GetClientIP());
                }
                return status;

            }
            catch (Exception ex)
            {
                LogManager.Logger.Append(DateTime.Now, "示范热线回填", "AfterEventReport", 1, "失败", "报错：" + ex.Message, DBTool.GetClientIP());
                status.errMsg = ex.Message;
                status.statusCode = "-0001";
                return status;
            }
        }
    }
}
