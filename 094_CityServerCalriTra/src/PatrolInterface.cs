/*
 * After an event is reported into the patrol repair event table, reads that event's row and pushes
 * it to the hotline system over HTTP in three calls: a GET for an authorization code, a POST
 * trading that code for an access token, then a POST of the event as JSON. The host comes from the
 * data dictionary, and the area field is looked up from the reporter's group. Errors inside the
 * sync are logged and caught, after which the base hook still runs. HotlineEntity signs a
 * HotlineInfo with an upper-case MD5 of app id, secret and a second-resolution timestamp;
 * HotlineRet holds a code and message.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.CalriTra.Model;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using TelnoDex;

namespace CityServer.CalriTra
{
    /// <summary>
    /// 巡检事件同步到热线系统（智慧环境）
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// Both out values are preset so every path has them assigned; on the normal path the final
        /// base call assigns them again, and its return value is what the caller gets.
        /// </summary>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Any other main table skips the sync entirely and goes straight to the base hook.
            if ("巡检维修事件表" == eventMainTable)
            {
                try
                {
                    Logger.Append(DateTime.Now, "AfterEventReport", "CityServer.CalriTra", 1, "开始同步", "事件编号为：" + eventCode, DBTool.GetClientIP());
                    //一、查询当前事件【提交状态】的案件
                    string sql = "select * from " + eventMainTable + " where 事件编号='" + EscapeSql(eventCode) + "'";
                    // The event code is quoted through EscapeSql, so a code such as A'1 is sent as
                    // A''1 inside the literal.
                    System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                    #region 同步案卷把信息同时传递给热线系统（智慧环境）
                    //先获取事件详细信息
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        // No matching row returns true at once, so the base hook is not called and
                        // the out values stay "0000" and empty.
                        return true;
                    }
                    var dr = dt.Rows[0];

                    //2.1获取配置的内网地址 以及 具体的请求URI
                    string ip = "";
                    string code = "";
                    string token = "";
                    //2.1.1获取IP
                    ip = WorkFlowSupport.getDataDictValue("热线系统IP");
                    // A blank host is only logged here; execution still goes on to the requests
                    // below.
                    if (string.IsNullOrWhiteSpace(ip))
                    {
                        Logger.Append(DateTime.Now, "AfterEventReport", "CityServer.CalriTra", 1, "同步失败", eventCode + "未配置热线系统ip", DBTool.GetClientIP());
                    }
                    //2.1.2获取Code
                    HttpWebRequest request0 = WebRequest.Create("http://" + ip + "/api/Oauth/Authorize") as HttpWebRequest;
                    request0.Method = "GET";
                    request0.ContentType = "application/json";
                    request0.Headers["Appid"] = "YOUR_APP_ID";
                    request0.Headers["Appsecret"] = "YOUR_APP_SECRET";
                    StreamReader sr0 = new StreamReader(request0.GetResponse().GetResponseStream(), Encoding.UTF8);
                    string result0 = sr0.ReadToEnd();
                    sr0.Close();
                    ResponseModal resModal = JsonConvert.DeserializeObject(result0, typeof(ResponseModal)) as ResponseModal;//返回的类型
                    // A false Suc throws, and that exception lands in the catch below, so the
                    // token and submit calls are never made.
                    if (resModal.Suc)
                    {
                        code = resModal.Result.code;
                    }
                    else
                    {
                        throw new Exception("获取身份标识失败！");
                    }

                    //2.1.3获取Token
                    HttpWebRequest request = WebRequest.Create("http://" + ip + "/api/Oauth/AccessToken") as HttpWebRequest;
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.Headers["Code"] = code;
                    // The body is empty: its length is said, as this host's client sends none of its own.
                    request.ContentLength = 0;
                    StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8);
                    string result = sr.ReadToEnd();
                    sr.Close();
                    ResponseModal2 resModal2 = JsonConvert.DeserializeObject(result, typeof(ResponseModal2)) as ResponseModal2;//返回的类型
                    if (resModal2.Suc)
                    {
                        token = resModal2.Result.AccessToken;
                    }
                    else
                    {
                        throw new Exception("获取身份令牌失败！");
                    }

                    //1获取接口获取地址
                    HttpWebRequest request2 = WebRequest.Create("http://" + ip + "/api/ManualDataSubmit/Submit") as HttpWebRequest;
                    request2.Method = "POST";
                    request2.ContentType = "application/json";

                    //2.3获取要传递的参数
                    request2.Headers["Accesstoken"] = token;
                    // Each field maps one column of the event row; area starts empty and is filled
                    // from the reporter's group below.
                    SendDataModal modal = new SendDataModal
                    {
                        exterId = DBTool.ToString(dr["事件编号"]),
                        area = "",
                        phone = DBTool.ToString(dr["用户电话"]),
                        name = DBTool.ToString(dr["上报人名称"]),
                        address = DBTool.ToString(dr["事发地址"]),
                        repType = DBTool.ToString(dr["事件类型"]),
                        repContent = DBTool.ToString(dr["事件内容"]),
                        on = DBTool.ToString(dr["上报时间"]),
                        remark = DBTool.ToString(dr["事件描述"]),
                    };

                    // Area is only looked up when a reporter name exists; the join goes from user
                    // to role to group, keeping groups of type '1', and ExecuteScalar keeps just
                    // the first name when several groups match.
                    if (!string.IsNullOrWhiteSpace(modal.name))
                    {
                        string sql1 = @"select c.名称 from FLOW_USERS A join FLOW_USER_ROLE B on
                                                A.用户ID = B.用户ID join FLOW_GROUPS C on B.机构ID = C.机构ID
                                                where A.名称 = '" + EscapeSql(modal.name) + "'  and 类型 = '1'";
                        modal.area = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql1));
                    }


                    //2.2请求
                    string json = JsonConvert.SerializeObject(modal);
                    byte[] bs = Encoding.UTF8.GetBytes(json);
                    // The body has to be written and its stream closed before GetResponse is
                    // called on the same request.
                    var stream = request2.GetRequestStream();
                    stream.Write(bs, 0, bs.Length);
                    stream.Close();
                    //2.31获取返回值
                    StreamReader reader2 = new StreamReader(request2.GetResponse().GetResponseStream(), Encoding.UTF8);
                    string ret = reader2.ReadToEnd();
                    reader2.Close();

                    // The reply is parsed once to read Suc, and on failure the same text is parsed
                    // again as ResFailModal to get ErrMsg; the sent JSON is logged with it to show
                    // what was rejected.
                    var ret2 = JsonConvert.DeserializeObject(ret, typeof(ResModal)) as ResModal;

                    if (ret2.Suc)
                    {
                        Logger.Append(DateTime.Now, "AfterEventReport", "CityServer.CalriTra", 1, "同步成功", "事件编号：" + eventCode, DBTool.GetClientIP());
                    }
                    else
                    {
                        var ret3 = JsonConvert.DeserializeObject(ret, typeof(ResFailModal)) as ResFailModal;
                        Logger.Append(DateTime.Now, "AfterEventReport", "CityServer.CalriTra", 1, "同步失败", "错误信息：" + ret3.ErrMsg + ",参数信息：" + json, DBTool.GetClientIP());
                    }

                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "AfterEventReport", "CityServer.CalriTra", 1, "同步失败", eventCode + "同步到热线抛出异常信息为:" + ex.Message, DBTool.GetClientIP());
                    //如果出现异常不影响案卷的提交
                }
                #endregion
            }
            // The base result decides the final return and out values whenever the early empty-row
            // return was not taken.
            return base.AfterEventReport(eventName, eventMainTable, eventCode, out statusCode, out errMsg);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a SQL string literal; null is passed
        /// through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
    /// <summary>
    /// Wraps a HotlineInfo with an app id, timestamp and signature token.
    /// </summary>
    public class HotlineEntity
    {
        public string appId;
        public string timeSpan;
        public string token;//MD5($"{appId}{appSecret}{timespan}")
        public HotlineInfo info;
        /// <summary>
        /// Leaves every field null; only the other constructor fills them.
        /// </summary>
        public HotlineEntity()
        {

        }
        public HotlineEntity(HotlineInfo info)
        {
            this.appId = "YOUR_HOTLINE_APP_ID";
            // The timestamp is local time to the second, always 14 digits.
            this.timeSpan = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The token is the upper-case MD5 hex of app id, secret and timestamp, so entities
            // built in different seconds get different tokens.
            this.token = Md5(this.appId + "YOUR_HOTLINE_APP_SECRET" + this.timeSpan).ToUpper();
            this.info = info;
        }

        /// <summary>
        /// A null or empty input returns an empty string without hashing; the using block disposes
        /// the hasher.
        /// </summary>
        public string Md5(string value)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(value))
            {
                return result;
            }

            using (System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create())
            {
                result = GetMd5Hash(md5Hash, value);
            }

            return result;
        }
        /// <summary>
        /// Hashes the UTF-8 bytes of the input into a 16-byte digest and returns it as 32 lowercase
        /// hex characters.
        /// </summary>
        public string GetMd5Hash(System.Security.Cryptography.MD5 md5Hash, string input)
        {

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" pads each byte to two digits, so 0x0A becomes "0a" rather than "a", keeping
                // the length at 32.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
    }
    /// <summary>
    /// Same event fields as SendDataModal, without tmpKey.
    /// </summary>
    public class HotlineInfo
    {
        public string exterId;
        public string area;
        public string phone;
        public string name;
        public string address;
        public string repType;
        public string repContent;
        public string on;
        public string remark;
    }
    /// <summary>
    /// A numeric code with its message text.
    /// </summary>
    public class HotlineRet
    {
        public int code;
        public string message;
    }
}
