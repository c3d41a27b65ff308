/*
 * Sends SMS reminders for project audit records in the proGis database and then records each
 * notification, so a later run skips that record. Users are loaded once from FLOW_USERS on the
 * default connection and matched in memory by name or staff number. Pending records (no
 * ActualAuditor) and finished records (ActualAuditor set) are handled in two passes, and each pass
 * excludes IDs that already have a matching SendType row in PROJECT_MESSAGE_SENDING. SendMessage
 * signs every request with an MD5 hex digest built from credentials stored in a data dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using System.Data;
using System.Data.OleDb;
using CityServer.GISProject;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using System.IO;
using CityServer.GeocodeServer;
using CityServer.DataTypes;
using System.Net;
using CityServer.LogManager;
using System.Web;
using System.Security.Cryptography;

namespace CityServer.FenlaVo
{
    public class MessageSendingOper
    {
        /// <summary>
        /// Read once when the type initializes, and used for the PROJECT_* tables, while FLOW_USERS
        /// is read through the default connection.
        /// </summary>
        public static string proGis = ConnectionStringManager.GetConnString("proGis");

        #region 短信发送

        /// <summary>
        /// 获取流程短信发送的内容
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void FlowNodeSendMessage(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // The deadline is three days from now in yyyy-MM-dd form and appears in the pending
            // and rejection texts.
            string sendMess = DBTool.ToDateString(DateTime.Now.AddDays(3), "yyyy-MM-dd");

            #region 获取所有用户

            string sql = "SELECT * FROM FLOW_USERS";
            DataTable dtUser = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取用户信息失败:" + errMsg;
                return;
            }

            #endregion

            #region 待办事项消息

            // The NOT IN subquery makes this pass pick a record only once, and the 已审核 pass can
            // pick the same ID again after ActualAuditor is filled.
            sql = "SELECT * FROM PROJECT_AUDITOR_INFO WHERE ActualAuditor IS NULL AND ID NOT IN (SELECT RecordID FROM PROJECT_MESSAGE_SENDING WHERE SendType = '待审核')";
            DataTable dtTodo = DataBaseHelper.ExecuteDataTable(sql, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1002";
                errMsg = "获取待审核记录失败:" + errMsg;
                return;
            }

            // A send record is added after the loop whether or not any SMS succeeded, so a record
            // whose sends all failed is not picked up again.
            foreach (DataRow dr in dtTodo.Rows)
            {
                string recordID = DBTool.ToString(dr["ID"]);
                string projectCode = DBTool.ToString(dr["ProjectCode"]);
                string projectNode = DBTool.ToString(dr["ProjectNode"]);

                string sendComment = "您在 " + projectNode + " 节点有新的待办事项，编号：" + projectCode + "，请在 " + sendMess + " 前办理！";

                #region 根据审核人发送短信

                string nameString = DBTool.ToString(dr["Auditor"]);
                // Trim(',') drops outer commas: ",甲,乙," yields two names, but spaces around names
                // are not trimmed.
                string[] names = nameString.Trim(',').Split(',');

                foreach (string name in names)
                {
                    // Quotes are doubled because the name sits inside a DataTable filter literal,
                    // and only the first matching user's PHONE is used.
                    DataRow[] drs = dtUser.Select(" 名称 = '" + EscapeQuote(name) + "' or 工号 = '" + EscapeQuote(name) + "'");
                    if (drs.Length == 0)
                    {
                        continue;
                    }

                    string phone = DBTool.ToString(drs[0]["PHONE"]);
                    if (string.IsNullOrWhiteSpace(phone))
                    {
                        continue;
                    }

                    string comment = "";
                    // A failure reported through comment is logged and the loop moves on to the
                    // next name, while an exception thrown inside SendMessage is not caught here.
                    SendMessage(phone, sendComment, out comment);
                    if (!string.IsNullOrWhiteSpace(comment))
                    {
                        Logger.Append(DateTime.Now, "CityServer.FenlaVo", "FlowNodeSendMessage",
                          0, "待审核短信发送", "用户：" + name + ",工程编号：" + projectCode + "，节点：" + projectNode + "；错误信息：" + comment, "");
                    }
                }

                #endregion

                #region 加短信记录

                string sendComm = "";
                // Insert errors are logged inside AddSendRecord, and sendComm is not checked here.
                AddSendRecord(recordID, projectCode, projectNode, "待审核", nameString, out sendComm);

                #endregion
            }

            #endregion

            #region 审核结果消息

            // Same layout as the pending pass, but it selects audited records and tags the send
            // record 已审核.
            sql = "SELECT * FROM PROJECT_AUDITOR_INFO  WHERE ActualAuditor IS NOT NULL AND ID NOT IN (SELECT RecordID FROM PROJECT_MESSAGE_SENDING WHERE SendType = '已审核')";
            DataTable dtFinished = DataBaseHelper.ExecuteDataTable(sql, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1002";
                errMsg = "获取已审核记录失败:" + errMsg;
                return;
            }

            foreach (DataRow dr in dtFinished.Rows)
            {
                string recordID = DBTool.ToString(dr["ID"]);
                string projectCode = DBTool.ToString(dr["ProjectCode"]);
                string projectNode = DBTool.ToString(dr["ProjectNode"]);
                string auditoOperation = DBTool.ToString(dr["AuditoOperation"]);

                string sendComment = "您提交的 " + projectNode + " 节点，编号为：" + projectCode + " 的工程已审核通过！";
                // Only the exact value "驳回" selects the rejection text, and any other value,
                // including empty, sends the approval text.
                if (auditoOperation == "驳回")
                {
                    sendComment = "您提交的 " + projectNode + " 节点，编号为：" + projectCode + " 的工程被驳回，请在 " + sendMess + " 前办理！";
                }

                // Recipients again come from the Auditor column, the same column the pending pass
                // uses.
                string nameString = DBTool.ToString(dr["Auditor"]);
                string[] names = nameString.Trim(',').Split(',');

                #region 根据被审核人发送短信

                foreach (string name in names)
                {
                    DataRow[] drs = dtUser.Select(" 名称 = '" + EscapeQuote(name) + "' or 工号 = '" + EscapeQuote(name) + "'");
                    if (drs.Length == 0)
                    {
                        continue;
                    }

                    string phone = DBTool.ToString(drs[0]["PHONE"]);
                    if (string.IsNullOrWhiteSpace(phone))
                    {
                        continue;
                    }

                    string comment = "";
                    SendMessage(phone, sendComment, out comment);
                    if (!string.IsNullOrWhiteSpace(comment))
                    {
                        Logger.Append(DateTime.Now, "CityServer.FenlaVo", "FlowNodeSendMessage",
                          0, "已审核短信发送", "用户：" + name + ",工程编号：" + projectCode + "，节点：" + projectNode + "；错误信息：" + comment, "");
                    }
                }

                #endregion

                #region 加短信记录

                string sendComm = "";
                AddSendRecord(recordID, projectCode, projectNode, "已审核", nameString, out sendComm);

                #endregion
            }

            #endregion
        }

        /// <summary>
        /// 短信发送接口
        /// </summary>
        /// <param name="phones"></param>
        /// <param name="content"></param>
        public void SendMessage(string phones, string content, out string errMsg)
        {
            errMsg = "";

            // The timestamp is ten digits (month, day, hour, minute, second) and must be the same
            // value that is signed and sent.
            string timestamp = DateTime.Now.ToString("MMddHHmmss");
            string msgid = "00000000";

            string url = "http://203.0.113.10:8901/sms/v2/std/send_batch";
            string sendString = "";
            string userid = "";
            string paswCharacter = "";
            string pwd = "";
            MessageParams smsParams = new MessageParams();

            // Uses the 用户账号 and 用户密码 entries, and if either is missing it stays empty and still
            // goes into the signature.
            List<DataDict> dictList = WorkFlowSupport.getDataDict("短信平台对接配置");
            foreach (DataDict dd in dictList)
            {
                if (dd.NODENAME == "用户账号")
                {
                    userid = dd.NODEVALUE.ToUpper();
                }
                if (dd.NODENAME == "用户密码")
                {
                    paswCharacter = dd.NODEVALUE;
                }
            }

            // Only the MD5 of userid + msgid + password + timestamp is sent, and the upper-cased
            // userid is used both in the signature and in the userid field.
            pwd = getMd5HexString(userid + msgid + paswCharacter + timestamp);
            smsParams.userid = userid;
            smsParams.pwd = pwd;
            smsParams.mobile = phones;
            // The text is URL-encoded before being placed in the JSON body.
            smsParams.content = HttpUtility.UrlEncode(content);
            smsParams.timestamp = timestamp;

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.ContentType = "application/json	";
            request.Method = "POST";

            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(smsParams));
            // ContentLength is the UTF-8 byte count, not the character count, which matters for
            // Chinese text.
            request.ContentLength = data.Length;
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(data, 0, data.Length);
                reqStream.Close();
            }
            // HttpWebRequest.GetResponse throws a WebException for network failures and error
            // status codes, and SendMessage does not catch it.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream stream = response.GetResponseStream();
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                sendString = sr.ReadToEnd();
            }

            MessageResult sendRestult = JsonConvert.DeserializeObject<MessageResult>(sendString);
            // A result of 0 counts as success, and any other value sets errMsg.
            if (sendRestult.result != 0)
            {
                errMsg = "第三方短信接口返回失败";
            }
        }

        /// <summary>
        /// 新加短信发送记录
        /// </summary>
        /// <param name="recordID"></param>
        /// <param name="projectCode"></param>
        /// <param name="projectNode"></param>
        /// <param name="SendType"></param>
        /// <param name="uString"></param>
        /// <param name="addErrMsg"></param>
        public void AddSendRecord(string recordID, string projectCode, string projectNode, string SendType, string uString, out string addErrMsg)
        {
            addErrMsg = "";
            // recordID goes in unquoted as a numeric literal, while the text values are
            // quote-escaped.
            string addSql = @" INSERT INTO PROJECT_MESSAGE_SENDING(RecordID,ProjectCode,ProjectNode,SendType,SendTime,SendUser) 
                                    VALUES("
                           + recordID + ",'" + EscapeQuote(projectCode) + "','" + EscapeQuote(projectNode) + "','" + EscapeQuote(SendType) + "','" + DBTool.ToDateString(DateTime.Now) + "','" + EscapeQuote(uString) + "')";

            DataBaseHelper.ExecuteNonQuery(addSql, proGis, out addErrMsg);
            if (!string.IsNullOrWhiteSpace(addErrMsg))
            {
                Logger.Append(DateTime.Now, "CityServer.FenlaVo", "AddSendRecord",
                    0, "添加短信发送记录", "recordID：" + recordID + ",工程编号：" + projectCode + "，节点：" + projectNode + "；错误信息：" + addErrMsg, "");
            }
        }

        /// <summary>
        /// 转义单引号
        /// </summary>
        /// <param name="value"></param>
        private static string EscapeQuote(string value)
        {
            // Null stays null; "it's" becomes "it''s".
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 生成字符串的MD5值，并转化为16进制文本
        /// </summary>
        /// <param name="strInput">原始字符串</param>
        /// <returns>MD5值文本</returns>
        public static string getMd5HexString(string strInput)
        {
            try
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

                //编码方式可以是Default或者UTF8(根据构造实例时的情况)
                //大部分默认使用UTF8
                byte[] byte_Result = Encoding.UTF8.GetBytes(strInput);

                //开始加密
                byte[] byte_Output = md5.ComputeHash(byte_Result);

                // The hash is already computed, so clearing the provider here does not affect the
                // returned value.
                md5.Clear();
                //返回值
                return ByteArrayToHexString(byte_Output);
            }
            catch (Exception)
            {
                // Any exception yields null, which the caller then sends as pwd.
                return null;
            }
        }

        /// <summary>
        /// 将一字节数组转换成16进制字符串
        /// </summary>
        /// <param name="bArray"></param>
        private static string ByteArrayToHexString(byte[] bArray)
        {
            string sTemp = "";

            for (int i = 0; i < bArray.Length; i++)
            {
                // Each byte adds two hex digits, so a 16-byte MD5 digest gives 32 characters.
                sTemp += ByteToHexString(bArray[i]);
            }

            return sTemp;
        }

        /// <summary>
        /// 将一个8位无符号整型数转换成一个16进制的字符串格式
        /// </summary>
        /// <param name="bt"></param>
        private static string ByteToHexString(byte bt)
        {
            //byte转化成hex格式
            string sTemp;
            // "x" gives lowercase hex without padding, so 0x0A becomes "a" and then "0a" after
            // PadLeft.
            sTemp = string.Format("{0:x}", bt);
            return sTemp.PadLeft(2, '0');
        }

        #endregion
    }
}
