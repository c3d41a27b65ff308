/*
 * Sends text-message reminders to a list of user IDs. SendMessage checks a general on/off setting,
 * turns the IDs into phone numbers through GetMobiles, reads the gateway account from
 * configuration, calls the SMS gateway with an HTTP GET and parses its XML reply for a status.
 * Failures are written to the logs rather than thrown, so callers get nothing back.
 * SendMessageForWard instead relays the same request to another service's SendMessage endpoint,
 * and it does so only when a proxy is configured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using System.Net;
using System.Data;
using System.Xml;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using Robot;
using CityServer.LogManager;
using System.ServiceModel.Web;
using System.IO;

namespace CityServer.NormeNo.DAL
{
    public class MessageOper
    {

        /// <summary>
        /// 仅发送短信
        /// </summary>
        /// <param name="userIds"></param>
        /// <param name="content"></param>
        public void SendMessage(string userIds,string content)
        {
            // A missing "是否发送短信提醒" entry means messages are sent; only the exact value "否" stops
            // them.
            List<DataDict> dataDicts = WorkFlowSupport.getDataDict("通用配置");

            if (dataDicts.Find(item => item.NODENAME == "是否发送短信提醒") != null)
            {
                if (dataDicts.Find(item => item.NODENAME == "是否发送短信提醒").NODEVALUE == "否")
                {
                    return;
                }
            }


            // Nothing is sent when no user has a phone number, for example when every ID is
            // unknown or every phone is blank.
            string Mobiles = GetMobiles(userIds);
            if (string.IsNullOrWhiteSpace(Mobiles)) { return; }
            AppUtil.WriteLog("开始发送短信：", true);
            DataTable com_inf = new DataTable();
            string URL = "http://203.0.113.10:81/sms.aspx?action=send";
            string account = "";
            string password = "";
            string result = "";
            //短信内容utf-8转16进制
            byte[] bytes = System.Text.Encoding.GetEncoding("utf-8").GetBytes(content);
            string o_value_no = "";
            foreach (byte b in bytes)
            {
                o_value_no = o_value_no + string.Format("%{0:X}", b);
            }

            //读配置的平台参数
            List<DataDict> mesPara = WorkFlowSupport.getDataDict("短信平台对接配置");
            // If an entry appears more than once, the last match wins because the loop keeps
            // overwriting.
            foreach (DataDict dd in mesPara)
            {
                
                if (dd.NODENAME == "用户账号")
                {
                    account = dd.NODEVALUE;
                }
                if (dd.NODENAME == "用户密码")
                {
                    password = dd.NODEVALUE;
                }
            }
            // If either value is blank, both are replaced together, so a configured account is
            // never paired with the fallback password.
            if (string.IsNullOrWhiteSpace(account) || string.IsNullOrWhiteSpace(password)) { 
               account = "YOUR_SMS_ACCOUNT";
               password = "YOUR_SMS_PASSWORD";
            }

            //电话短信类型采用电话类型url+参数请求方式
            URL = URL + "&account=" + Uri.EscapeDataString(account) + "&password=" + Uri.EscapeDataString(password) + "&mobile=" + Uri.EscapeDataString(Mobiles) + "&content=" + Uri.EscapeDataString(content);
            // The query string above escapes each value on its own, so the comma-separated mobile
            // list arrives as one mobile parameter.
            try
            {
                //用http get的方式调用短信发送接口

                HttpWebRequest httpRequest = HttpWebRequest.Create(URL) as HttpWebRequest;
                httpRequest.ContentType = "application/json";
                httpRequest.Method = "GET";
                // The reply is read whole as UTF-8; a non-success HTTP status makes GetResponse
                // throw, which lands in the catch below.
                using (StreamReader sr = new StreamReader(httpRequest.GetResponse().GetResponseStream(), Encoding.UTF8))
                {
                    result = sr.ReadToEnd();
                }

                //解析返回的xml
                DataSet s2 = new DataSet();
                // The reply is parsed as an XML element fragment, and with the resolver cleared no
                // external resources are fetched.
                XmlTextReader fileSteam = new XmlTextReader(result, System.Xml.XmlNodeType.Element, null);
                fileSteam.XmlResolver = null;
                // InferSchema turns the reply's elements into tables; the first table is expected
                // to carry returnstatus and message columns.
                s2.ReadXml(fileSteam, System.Data.XmlReadMode.InferSchema);
                if (s2 != null && s2.Tables.Count > 0)
                {
                    com_inf = s2.Tables[0];
                }
                // Only an exact, case-sensitive "Success" counts as delivered; any other status is
                // logged with the gateway message and not retried.
                if (com_inf.Rows.Count == 0 || DBTool.ToString(com_inf.Rows[0]["returnstatus"]) !="Success")
                {
                    AppUtil.WriteLog("参数：" + content + "发送接口报错："+ DBTool.ToString(com_inf.Rows[0]["returnstatus"]), true);
                    Logger.Append(DateTime.Now, "SendMessage", "SendMessage", 0, "发送信息接口请求失败：",
                       "参数：" + content + "；错误信息：" + DBTool.ToString(com_inf.Rows[0]["message"]), "");
                }
                
            }
            catch (Exception ex)
            {
                // The password is masked as *** in the logged URL, matching the escaped form used
                // when the URL was built.
                AppUtil.WriteLog("参数：" + content + "抛出异常：" + ex.Message + ",URL:" + URL.Replace("&password=" + Uri.EscapeDataString(password), "&password=***"), true);
                Logger.Append(DateTime.Now, "SendMessage", "SendMessage", 0, "发送短信异常", "抛出异常,参数：" + content + "；错误信息：" + ex.Message, "");
            }

        }

        /// <summary>
        /// 多个人员,获取个人手机号码
        /// </summary>
        /// <param name="userIds"></param>
        public string GetMobiles(string userIds)
        {
            string Mobiles = "";
            // userIds must not be null. Each ID is looked up on its own with quotes doubled, and
            // IDs without a phone are skipped, so "a,b,c" with no phone for b gives "pa,pc".
            if (userIds.Contains(','))
            {
                int len = userIds.Split(',').Length;
                for (int i = 0; i < len; i++)
                {
                    string phone = DBTool.ToString(DataBaseHelper.ExecuteScalar("select PHONE from FLOW_USERS where 用户ID = '" + userIds.Split(',')[i].Replace("'", "''") + "'"));
                    if (!string.IsNullOrWhiteSpace(phone))
                    {
                        Mobiles += phone + ",";
                    }
                }
                Mobiles = Mobiles.Trim(',');
            }
            else
            {
                // A single ID is one lookup, without the blank check or comma trimming.
                Mobiles = DBTool.ToString(DataBaseHelper.ExecuteScalar("select PHONE from FLOW_USERS where 用户ID = '" + userIds.Replace("'", "''") + "'"));
            }
            return Mobiles;

        }

        /// <summary>
        /// 仅执行短信转发
        /// </summary>
        /// <param name="userIds"></param>
        /// <param name="content"></param>
        public void SendMessageForWard(string userIds, string content)
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/javascript; charset=utf-8";
            string url = "http://cityinterface.example:8117/CityInterface/rest/services/NormeNo.svc/CaseManage/SendMessage?userIds=" + Uri.EscapeDataString(userIds ?? "") + "&content=" + Uri.EscapeDataString(content ?? "");
            AppUtil.WriteLog("转发接口开始：,URL:"+ url, true);
            // The target URL is posted as the body to the proxy's CommonProxy endpoint, the reply
            // is discarded and errors are only logged.
            if (CityServerProxyConfig.UseProxy)
            {
                try
                {
                    byte[] bytes = Encoding.Default.GetBytes(url);
                    HttpWebRequest httpRequest = HttpWebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                    httpRequest.Method = "POST";
                    httpRequest.GetRequestStream().Write(bytes, 0, bytes.Length);

                    using (StreamReader sr = new StreamReader(httpRequest.GetResponse().GetResponseStream()))
                    {
                        sr.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    AppUtil.WriteLog("转发接口抛出异常：" + ex.Message + ",URL:" + url, true);
                }
            }
        }

    }
}
