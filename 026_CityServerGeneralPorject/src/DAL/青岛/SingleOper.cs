/*
 * Synchronises an organisation tree from a remote master-data service into the flow_groups table,
 * performs an OAuth-style single sign-on that maps a remote login to a local user token, and finds
 * which patrol area, and which organisation, contains a map point. SyncGroups posts an
 * AES-encrypted query, decrypts the reply into RecordModal rows, then walks them top-down: it
 * handles roots itself and recurses through InsertChild for each level of children. New groups
 * come from AddOU, which allocates IDs through GetMaxPlusOne and records the last one with
 * CompatibleSYSSEQUENCETBL, so the two ID sources stay in step. GetAreaNameAndGroupNoOfQD relies
 * on the geometry helpers at the end, IsPolygonContainPoint and the distance functions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer;
using Newtonsoft.Json.Linq;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.Data.SqlClient;
using TelnoDex;
using System.Data;
using CityServer.Lawer;
using Point = CityServer.Maintenance.Point;

namespace CityServer.GeneralPorject.DAL.青岛
{
    #region 接口用到的Modal

    /// <summary>
    /// Outer reply envelope of the master-data service; SyncGroups trusts data only when code
    /// equals 200.
    /// </summary>
    public class ResModal
    {
        public int code;
        public string msg;
        /// <summary>
        /// URL-encoded, Base64 AES ciphertext whose plaintext is the JSON of a DataModal.
        /// </summary>
        public string data;
        public bool success;
    }

    public class DataModal
    {
        public int total;
        public List<RecordModal> records;
    }

    /// <summary>
    /// One organisation record; parent_code links it to the code of its parent, and a blank
    /// parent_code marks a root.
    /// </summary>
    public class RecordModal
    {
        public string code;
        /// <summary>
        /// Zero means the record is created when missing; any other value deletes the matching
        /// group if it exists.
        /// </summary>
        public int status;
        public string C0001;
        public string C0002;
        public string C0003;
        public string C0004;
        public string C0005;
        public string C0007;
        /// <summary>
        /// Compared by exact string equality with a parent's code when the tree is rebuilt.
        /// </summary>
        public string parent_code;
        public string update_time;
    }
    #endregion

    #region 单点登陆用到的Modal

    /// <summary>
    /// Success body of the token call; a null access_token makes SingleLogin re-read the same body
    /// as an ErrModal.
    /// </summary>
    public class TokenModal
    {
        public string access_token;
        public string expires_in;
        public string refresh_token;
        public string uid;
    }

    public class ErrModal
    {
        public string errcode;
        public string msg;
    }

    public class UserModal
    {
        /// <summary>
        /// Matched against the 工号 column of flow_users to pick the local token.
        /// </summary>
        public string loginName;
        public List<string> spRoleList;
    }
    #endregion
    /// <summary>
    /// 定制对接功能：组织机构同步、单点登陆、区域查询
    /// </summary>
    public class SingleOper
    {
        /// <summary>
        /// 从主数据服务同步组织机构信息
        /// </summary>
        /// <returns></returns>
        public Status SyncGroups()
        {
            Status status = new Status();
            // The key's UTF-8 bytes become the AES key, so it must encode to 16, 24 or 32 bytes;
            // the same key decrypts the reply.
            string decodeStr = "", key = "YOUR_AES_KEY_16B", encodeStr = "";
            try
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "SyncGroups", "CityServer.GeneralPorject.dll", 0, "开始", "开始同步组织机构", DBTool.GetClientIP());
                string url = "http://mdm-server.example:8089/mdm-api/open-api/data/fetch";
                DateTime updateTime = Convert.ToDateTime("2021-11-01");
                DateTime startTime = new DateTime(1970, 1, 1, 8, 0, 0);
                // Millisecond count from the fixed origin on the line above, which is the form the
                // service's updateTime parameter takes.
                long timeStamp = Convert.ToInt64(updateTime.Subtract(startTime).TotalMilliseconds);
                JObject par = new JObject();
                par["updateTime"] = timeStamp;
                par["dataCode"] = "organize";
                // Only this single page of at most 600 records is requested; records beyond it are
                // never fetched.
                par["pageNo"] = 1;
                par["pageSize"] = 600;
                encodeStr = JsonConvert.SerializeObject(par);
                encodeStr = AESEncrypt(encodeStr, key);
                //发起postHttp请求
                HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/x-www-form-urlencoded";

                // Both values are URL-encoded because the Base64 ciphertext can contain '+', '/'
                // and '=', which would otherwise be altered in a form body.
                string postData = "systemCode=" + System.Web.HttpUtility.UrlEncode("gis") + "&params=" + System.Web.HttpUtility.UrlEncode(encodeStr);
                byte[] postdatabyte = Encoding.UTF8.GetBytes(postData);
                // ContentLength has to be set before GetRequestStream is called, since the request
                // headers are fixed at that point.
                httpRequest.ContentLength = postdatabyte.Length;
                Stream stream1 = httpRequest.GetRequestStream();
                stream1.Write(postdatabyte, 0, postdatabyte.Length);
                stream1.Close();
                //创建请求的响应
                var response = httpRequest.GetResponse();
                StreamReader sr1 = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                //返回值赋给returnValue
                var returnValue = sr1.ReadToEnd();
                sr1.Close();
                CityServer.LogManager.Logger.Append(DateTime.Now, "SyncGroups", "CityServer.GeneralPorject.dll", 0, "获取数据", "结果为：" + returnValue, DBTool.GetClientIP());
                ResModal resModal = JsonConvert.DeserializeObject<ResModal>(returnValue);
                if (resModal.code == 200)
                {
                    // Reverses the service's encoding: the data is URL-decoded first, then
                    // Base64-decoded and decrypted with the same key.
                    decodeStr = System.Web.HttpUtility.UrlDecode(resModal.data, Encoding.UTF8);
                    decodeStr = AesDecryptor(decodeStr, key);
                    DataModal dataModal = JsonConvert.DeserializeObject<DataModal>(decodeStr);
                    CityServer.LogManager.Logger.Append(DateTime.Now, "SyncGroups", "CityServer.GeneralPorject.dll", 0, "获取数据", "解析为：" + JsonConvert.SerializeObject(dataModal), DBTool.GetClientIP());
                    // Only roots are handled here; every deeper level is reached through
                    // InsertChild, so a record whose parent_code matches no code is never visited.
                    List<RecordModal> RecordModals = dataModal.records.FindAll(item => String.IsNullOrWhiteSpace(item.parent_code));
                    for (int i = 0; i < RecordModals.Count; i++)
                    {
                        string code = RecordModals[i].code;
                        string id = "";
                        // Disabled and present: user-role rows go first, because their delete
                        // finds the group through a subquery on flow_groups, which would match
                        // nothing once the group row is gone.
                        if (RecordModals[i].status != 0 && DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where ECODE = @code", GetCodeParas(code))) > 0)
                        {
                            DataBaseHelper.ExecuteNonQuery("delete from FLOW_USER_ROLE where 机构ID = (select 机构ID from flow_groups where ECODE = @code)", GetCodeParas(code));
                            DataBaseHelper.ExecuteNonQuery("delete from flow_groups where ECODE= @code", GetCodeParas(code));
                        }
                        else if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where ECODE = @code", GetCodeParas(code))) > 0)
                        {
                            // An existing group keeps its 机构ID, which becomes the parent ID for
                            // its children below.
                            id = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where ECODE= @code", GetCodeParas(code)));
                        }
                        else if (RecordModals[i].status == 0)
                        {
                            string groupName = RecordModals[i].C0003;
                            string description = "";
                            string comment = "";
                            // "-1" makes AddOU attach the new root under group 1.
                            id = AddOU("-1", groupName, description, comment) + "";
                            // AddOU does not store ECODE, so it is written afterwards; it is what
                            // later runs use to find the group again.
                            string sql1 = "update flow_groups set ECODE = @code where 机构ID = '" + id + "'";
                            DataBaseHelper.ExecuteNonQuery(sql1, GetCodeParas(code));
                        }
                        // Recursion passes the full record list, so each level searches every
                        // record again for its own children.
                        List<RecordModal> RecordModalList = dataModal.records.FindAll(item => item.parent_code == code);
                        if (RecordModalList.Count > 0)
                        {
                            InsertChild(code, id, dataModal.records);
                        }
                    }
                }
                else
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "SyncGroups", "CityServer.GeneralPorject.dll", 0, "失败", "错误信息：" + resModal.msg + decodeStr, DBTool.GetClientIP());
                    // 1006 marks a non-200 reply from the service; 1004 below marks any exception
                    // on the way.
                    status.statusCode = "1006";
                    status.errMsg = resModal.msg;
                }
            }
            catch (Exception ex)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "SyncGroups", "CityServer.GeneralPorject.dll", 0, "异常", "程序异常，" + ex.Message, DBTool.GetClientIP());
                status.statusCode = "1004";
                status.errMsg = "接口异常，" + ex.Message;
            }
            return status;
        }

        // 把子机构添加到数据库中
        public void InsertChild(string parent_code, string groupParentId, List<RecordModal> data)
        {
            // Same three-way decision as for roots in SyncGroups, but new groups are created under
            // groupParentId, the 机构ID of the parent just handled.
            List<RecordModal> RecordModalList = data.FindAll(item => item.parent_code == parent_code);
            for (int j = 0; j < RecordModalList.Count; j++)
            {
                string C0003 = RecordModalList[j].C0003;
                string description = "";
                string code = RecordModalList[j].code;
                string id = "";
                if (RecordModalList[j].status != 0 && DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where ECODE = @code", GetCodeParas(code))) > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from FLOW_USER_ROLE where 机构ID = (select 机构ID from flow_groups where ECODE = @code)", GetCodeParas(code));
                    DataBaseHelper.ExecuteNonQuery("delete from flow_groups where ECODE= @code", GetCodeParas(code));
                }
                else if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where ECODE = @code", GetCodeParas(code))) > 0)
                {
                    id = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where ECODE= @code", GetCodeParas(code)));
                }
                else if (RecordModalList[j].status == 0)
                {
                    // The description argument here is empty, so both the description and the
                    // comment columns get empty strings.
                    id = AddOU(groupParentId, C0003, "", description) + "";
                    string sql1 = "update flow_groups set ECODE = @code where 机构ID = '" + id + "'";
                    DataBaseHelper.ExecuteNonQuery(sql1, GetCodeParas(code));
                }
                List<RecordModal> RecordModalList1 = data.FindAll(item => item.parent_code == code);
                if (RecordModalList1.Count > 0)
                {
                    // Depth-first: the whole subtree of one child is finished before the next
                    // sibling is processed.
                    InsertChild(code, id, data);
                }
            }
        }

        // 机构编码查询参数
        private SqlParameter[] GetCodeParas(string code)
        {
            // A new array on every call keeps queries from sharing SqlParameter objects; a null
            // code becomes an empty string because a SqlParameter with a null value counts as not
            // supplied.
            return new SqlParameter[] { new SqlParameter("@code", code ?? "") };
        }

        //AES加密方法
        public string AESEncrypt(string toEncrypt, string key)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            // ECB mode uses no IV, so the service only needs the key to decrypt, and equal
            // plaintext blocks give equal ciphertext blocks.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            // Base64 output is what the form body and the service expect.
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        //AES解密方法
        public string AesDecryptor(string decryptStr,string key)
        {
            try
            {
                Byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                // Throws on malformed Base64; that error is caught below like any other.
                Byte[] toDecryptArray = Convert.FromBase64String(decryptStr);
                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.PKCS7;
                ICryptoTransform cTransform = rDel.CreateDecryptor();
                Byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                return Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception ex)
            {
                // Any failure returns the exception message in place of plaintext instead of
                // throwing, so in SyncGroups that text reaches the JSON parser.
                return ex.Message;
            }
        }

        /// <summary> 添加机构(必需要在数据库中存在父机构 ID为-1的除外)
        /// 
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="OUName"></param>
        /// <param name="description"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public int AddOU(string pid, string OUName, string description, string comment)
        {
            // Taking the larger of the table maximum and the sequence-table value avoids reusing
            // an ID issued elsewhere. For example, a max of 120 and a sequence value of 125 give
            // 126.
            int maxID = GetMaxPlusOne("flow_groups", "机构ID");
            int result = maxID;
            string code = "";
            string level = "";
            // Root-level requests are stored under group 1, so its 编码 becomes the prefix of the
            // new code.
            if (pid == "-1")
            {
                pid = "1";
            }
            SqlParameter[] paras = new SqlParameter[4];

            paras[0] = new SqlParameter("@pid", pid);
            paras[1] = new SqlParameter("@OUName", OUName);
            paras[2] = new SqlParameter("@description", description);
            paras[3] = new SqlParameter("@comment", comment);

            code = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 编码 from flow_groups where 机构ID = @pid", paras));
            // The level is the number of '-' in the parent's code: "1-5-12" has 6 characters, 4
            // without dashes, so level 2, and the child is stored at level 3 with code
            // "1-5-12-126".
            level = (code.Length - code.Replace("-", "").Length).ToString();
            // The ID, code and level are formatted into the SQL text; the name, description and
            // comment travel as parameters.
            string sql = string.Format("insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible) "
            + " values({0},@OUName,'1','{1}',@description,'{2}',@comment,'9999','all')", maxID, code + "-" + maxID, Convert.ToInt32(level)+1);
            DataBaseHelper.ExecuteNonQuery(sql, paras);
            // The sequence table is advanced to the ID just used, so the next GetMaxPlusOne call
            // starts after it.
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", result);
            return result;
        }

        private int MaxValueInSYSSEQUENCETBL(string tblname, string fieldname)
        {
            // With no row for this table and field, 0 is returned, so only the table's own maximum
            // counts.
            string strSQL = string.Format("select currentvalue from syssequencetbl where tblname = '{0}' and fieldname = '{1}'", tblname, fieldname);
            object obj = DataBaseHelper.ExecuteScalar(strSQL);
            if (obj != null)
                return Convert.ToInt32(obj.ToString());
            else
                return 0;
        }

        private int MaxValueInTBL(string tblname, string fieldname)
        {
            string strSQL = string.Format("select max({0}) from {1}", fieldname, tblname);
            object obj = DataBaseHelper.ExecuteScalar(strSQL);
            // MAX over an empty table yields DBNull, which is treated as 0, so the first ID
            // becomes 1.
            if (obj != null && obj != DBNull.Value)
                return Convert.ToInt32(obj.ToString());
            else
                return 0;
        }

        /// <summary>
        /// 获取表的指定字段的最大ID加1
        /// </summary>
        /// <param name="tblname"></param>
        /// <param name="fieldname"></param>
        /// <returns></returns>
        private int GetMaxPlusOne(string tblname, string fieldname)
        {
            // Math.Max of the two sources, plus one.
            return Math.Max(MaxValueInTBL(tblname, fieldname), MaxValueInSYSSEQUENCETBL(tblname, fieldname)) + 1;
        }

        /// <summary>
        /// 同步流程表主键
        /// </summary>
        /// <param name="tblname"></param>
        /// <param name="fieldname"></param>
        /// <param name="currentvalue"></param>
        public void CompatibleSYSSEQUENCETBL(string tblname, string fieldname, int currentvalue)
        {
            string sql = "";
            try
            {
                // Upsert: inserts a row when none exists, otherwise overwrites currentvalue.
                // Errors are swallowed, so AddOU succeeds even if this step fails.
                sql = string.Format("select currentvalue from SYSSEQUENCETBL where TBLNAME = '{0}' and FIELDNAME =  '{1}'", tblname, fieldname);
                object obj = DataBaseHelper.ExecuteScalar(sql);
                if (obj == null)
                {
                    sql = string.Format("insert into syssequencetbl(tblname,fieldname,currentvalue) values('{0}','{1}','{2}')", tblname, fieldname, currentvalue);

                }
                else
                    sql = string.Format("update syssequencetbl set currentvalue = '{0}' where tblname = '{1}' and fieldname = '{2}'", currentvalue, tblname, fieldname);
                DataBaseHelper.ExecuteNonQuery(sql);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 单点登陆接口
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public Message SingleLogin(string code)
        {
            // Every path answers with this JSON shape (success, errMsg, token) as UTF-8 text
            // through the WCF WebOperationContext.
            JObject returnJOjbect = new JObject();
            returnJOjbect["success"] = true;
            returnJOjbect["errMsg"] = "";
            returnJOjbect["token"] = "";
            string client_id = "YOUR_CLIENT_ID";
            string client_secret = "YOUR_CLIENT_SECRET";
            try
            {
                // An empty authorization code is rejected before any remote call is made.
                if (string.IsNullOrWhiteSpace(code))
                {
                    returnJOjbect["success"] = false;
                    returnJOjbect["errMsg"] = "code不能为空";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
                }
                //获取数据字典中单点登陆对接的配置
                List<DataDict> confing = WorkFlowSupport.getDataDict("单点登陆对接配置");
                // Data-dictionary entries named IP, client_secret and client_id override the
                // built-in defaults one by one; a missing entry keeps the default.
                string IP = confing.Find(item => item.NODENAME == "IP") == null ? "https://iam.water-group.example:8083" : confing.Find(item => item.NODENAME == "IP").NODEVALUE;
                client_secret = confing.Find(item => item.NODENAME == "client_secret") == null ? client_secret : confing.Find(item => item.NODENAME == "client_secret").NODEVALUE;
                client_id = confing.Find(item => item.NODENAME == "client_id") == null ? client_id : confing.Find(item => item.NODENAME == "client_id").NODEVALUE;
                //1、获取token
                string url = IP + "/bam-protocol-service/oauth2/getToken?";
                // Exchanges the one-time authorization code for an access token, with every
                // parameter in the query string and none in the body.
                url += "client_id=" + client_id + "&client_secret=" + client_secret + "&code=" + code + "&grant_type=authorization_code";
                // ServicePointManager is process-wide, so this enables TLS 1.0 through 1.2 for
                // every later HTTPS request in the process, not just this one.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/json;charset=utf-8";
                // No body: its length 0 said, as .NET Framework sends it (Mono sends none, which an HTTP server refuses with 411).
                httpRequest.ContentLength = 0;
                //创建请求的响应
                var response = httpRequest.GetResponse();
                StreamReader sr1 = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                //返回值赋给returnValue
                var returnValue = sr1.ReadToEnd();
                sr1.Close();

                TokenModal tokenModal = JsonConvert.DeserializeObject<TokenModal>(returnValue);
                // On success only the phrase is logged, not the raw body that holds the token.
                LogManager.Logger.Append(DateTime.Now, "SingleLogin", "CityServer.GeneralPorject.dll", 0, "获取token", "返回结果" + (tokenModal == null || tokenModal.access_token == null ? returnValue : "获取token成功"), DBTool.GetClientIP());

                // If the body did not deserialize at all, tokenModal is null and this line throws;
                // the catch below then reports it as a program exception.
                if (tokenModal.access_token == null)
                {
                    ErrModal errModal = JsonConvert.DeserializeObject<ErrModal>(returnValue);
                    returnJOjbect["success"] = false;
                    returnJOjbect["errMsg"] = errModal.msg;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
                }
                //2、获取登陆人信息
                string token = tokenModal.access_token;
                string getUser = IP + "/bam-protocol-service/oauth2/getUserInfo";
                // The access token from the first call identifies the user to the second call.
                getUser += "?access_token=" + token + "&client_id=" + client_id;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest httpRequest1 = WebRequest.Create(getUser) as HttpWebRequest;
                httpRequest1.Method = "GET";
                httpRequest1.ContentType = "application/json;charset=utf-8";
                //创建GET请求的响应
                var response1 = httpRequest1.GetResponse();
                StreamReader sr2 = new StreamReader(response1.GetResponseStream(), Encoding.UTF8);
                //返回值赋给returnValue
                var returnValue1 = sr2.ReadToEnd();
                sr2.Close();
                LogManager.Logger.Append(DateTime.Now, "SingleLogin", "CityServer.GeneralPorject.dll", 0, "获取用户", "返回结果" + returnValue1, DBTool.GetClientIP());
                UserModal userModal = JsonConvert.DeserializeObject<UserModal>(returnValue1);
                // A reply without loginName is read as an error body, and its msg becomes errMsg.
                if (userModal.loginName == null)
                {
                    ErrModal errModal = JsonConvert.DeserializeObject<ErrModal>(returnValue1);
                    returnJOjbect["success"] = false;
                    returnJOjbect["errMsg"] = errModal.msg;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
                }
                string userName = userModal.loginName;
                //3、获取登陆人token
                string sql = "select token from flow_users where 工号 = '" + userName.Replace("'", "''") + "'";
                DataTable TableUsers = DataBaseHelper.ExecuteDataTable(sql);
                // The first matching row wins if several users share the same 工号; no match gives
                // success false and names the user.
                if (TableUsers != null && TableUsers.Rows.Count > 0)
                {
                    returnJOjbect["token"] = DBTool.ToString(TableUsers.Rows[0]["token"]);

                }
                else
                {
                    returnJOjbect["success"] = false;
                    returnJOjbect["errMsg"] = userName + "在gis系统中未查询到！";
                }
            }
            catch (Exception ex)
            {
                // Any exception during the three steps still returns the JSON shape, with success
                // false.
                returnJOjbect["success"] = false;
                returnJOjbect["errMsg"] = "程序异常，" + ex.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 通过位置查询所属区域名称和所属组织机构ECode
        /// </summary>
        /// <returns></returns>
        public Message GetAreaNameAndGroupNoOfQD(string position,string BusinessType)
        {
            JObject returnJOjbect = new JObject();
            returnJOjbect["errMsg"] = "";
            returnJOjbect["success"] = true;
            returnJOjbect["data"] = new JObject();
            // The position is split as "x,y" before any check, so a missing comma or a non-numeric
            // part throws out of the method instead of producing a JSON error.
            double x = Convert.ToDouble(position.Split(',')[0]);
            double y = Convert.ToDouble(position.Split(',')[1]);
            Point p = new Point(x, y);
            string sql = "select * from CIV_PATROL_AREA where IsExist=1 and AreaType=0";
            // The business type is compared case-insensitively; only PAISHUI and GONGSHUI pass.
            if (string.IsNullOrWhiteSpace(BusinessType) || (BusinessType.ToUpper() != "PAISHUI" && BusinessType.ToUpper() != "GONGSHUI" ))
            {
                returnJOjbect["errMsg"] = "请输入正确的业务类型";
                returnJOjbect["success"] = false;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
            }
            else
            {
                if(BusinessType.ToUpper() == "GONGSHUI")
                {
                    // The station column holds comma-delimited names, and the surrounding commas
                    // in each pattern make it match whole entries only.
                    sql += " and (station like '%,站点_海润集团,%' or station like '%,站点_高新海润,%' or station like '%,站点_胶州水司,%')";
                }
                if (BusinessType.ToUpper() == "PAISHUI")
                {
                    sql += " and station like '%,站点_排水公司,%'";
                }
                string errMsg;
                DataTable TablePatrolArea = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    returnJOjbect["errMsg"] = errMsg;
                    returnJOjbect["success"] = false;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
                }
                else
                {
                    JObject data = new JObject();
                    foreach (DataRow rowPatrolArea in TablePatrolArea.Rows)
                    {
                        // Cuts out the coordinate array: text after the first ':' up to the first
                        // '}'. For example, {"rings":[[[1,2],[3,4],[5,6]]]} becomes
                        // [[[1,2],[3,4],[5,6]]].
                        string str = DBTool.ToString(rowPatrolArea["AreaPolygon"]).Split(':')[1].Split('}')[0];
                        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(str));
                        List<List<List<double>>> deserialized = (List<List<List<double>>>)new DataContractJsonSerializer(typeof(List<List<List<double>>>)).ReadObject(stream);
                        // Only the first ring is tested; any further rings in the array are
                        // ignored.
                        List<List<double>> RegionPoints = deserialized[0];
                        List<Point> pArray = new List<Point>();
                        for (int j = 0; j < RegionPoints.Count; j++)
                        {
                            Point point = new Point(RegionPoints[j][0], RegionPoints[j][1]);
                            pArray.Add(point);
                        }
                        // A tolerance of 0 counts boundary points only when their distance to an
                        // edge is exactly zero. The first containing area wins and the loop stops.
                        if (IsPolygonContainPoint(p, pArray, 0))
                        {
                            data["areaName"] = DBTool.ToString(rowPatrolArea["Name"]);
                            break;
                        }
                    }
                    // When no area contains the point, data has no areaName key at this point.
                    string areaName = DBTool.ToString(data["areaName"]) ?? "";
                    // The area's name is matched exactly against group names; quotes are doubled
                    // as in SingleLogin.
                    string getGroupname = "select * from FLOW_GROUPS where 名称='" + areaName.Replace("'", "''") + "'";
                    DataTable TableGroups = DataBaseHelper.ExecuteDataTable(getGroupname, out errMsg);
                    if (!String.IsNullOrWhiteSpace(errMsg))
                    {
                        returnJOjbect["errMsg"] = errMsg;
                        returnJOjbect["success"] = false;
                        return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
                    }
                    else if (TableGroups.Rows.Count == 0)
                    {
                        returnJOjbect["errMsg"] = "未找到所属区域对应机构代码";
                        returnJOjbect["success"] = false;
                        return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");

                    }
                    else
                    {
                       // Only the first group with that name supplies ECode; the reply carries
                       // areaName and ECode together.
                       data["ECode"] = DBTool.ToString(TableGroups.Rows[0]["ECODE"]);
                       returnJOjbect["data"] = data;
                       return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(returnJOjbect), "application/json; charset=utf-8");
                    }
                }
            }
            
            
           
        }

        /// <summary>
        /// 计算点到点的距离
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double GetPointToPointlength(Point p1, Point p2)
        {
            // Plain Euclidean distance, in the same units as the coordinates.
            double distance = Math.Sqrt(Math.Pow((p1.X - p2.X), 2) + Math.Pow((p1.Y - p2.Y), 2));
            return distance;
        }

        /// <summary>
        /// 计算点到线段的最短距离
        /// </summary>
        /// <param name="point"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double GetPointToLinelength(Point point, Point p1, Point p2)
        {
            double distance = 0;
            //第一步：求点到两个端点的距离
            double a = GetPointToPointlength(point, p1);
            double b = GetPointToPointlength(point, p2);
            double c = GetPointToPointlength(p1, p2);
            // A point that sits on an endpoint, within 0.00001, is treated as distance 0.
            if (a <= 0.00001 || b <= 0.00001)
            {
                distance = 0;
                return distance;
            }
            // A segment whose endpoints coincide reduces to the distance to p1.
            if (c <= 0.00001)
            {
                distance = a;
                return distance;
            }
            //--第二步：根据余弦定理求出距离 
            if (a * a >= c * c + b * b)
            {
                // If the angle at p2 is right or obtuse, the nearest point of the segment is p2
                // itself; the next test handles p1 the same way.
                distance = b;
                return distance;
            }
            if (b * b >= c * c + a * a)
            {
                distance = a;
                return distance;
            }
            //第三步：根据海伦公式求点到线段的最短距离distance            
            double p = (c + a + b) / 2;
            // Heron's formula gives the triangle's area s, and its height over base c is 2s/c. For
            // point (0,1) and segment (-1,0)-(1,0): a=b≈1.414, c=2, p≈2.414, s=1, distance=1.
            double s = Math.Sqrt(p * (p - b) * (p - a) * (p - c));
            distance = 2 * s / c;
            return distance;
        }

        /// <summary>
        /// 判断点是否在面里面,包括在边上
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="polygon">面点集</param>
        /// <param name="diff">允许的误差距离</param>
        /// <returns></returns>
        public static bool IsPolygonContainPoint(Point point, List<Point> polygon, int diff)
        {
            // Ray casting: counts how many edges a horizontal ray from the point toward +X
            // crosses; an odd count means inside.
            int nCross = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                // The modulo closes the ring from the last vertex back to the first. A ring that
                // already repeats its first point adds a zero-length edge, which the equal-Y test
                // skips.
                Point p2 = polygon[(i + 1) % polygon.Count];
                // 求解 y=p.y 与 p1p2 的交点
                if (p1.Y == p2.Y)
                {// p1p2 与 y=p0.y平行
                    continue;
                }

                // The half-open range, including the lower Y and excluding the upper Y, keeps a
                // vertex shared by two edges from being counted twice.
                if (point.Y < Math.Min(p1.Y, p2.Y))
                { // 交点在p1p2延长线上
                    continue;
                }

                if (point.Y >= Math.Max(p1.Y, p2.Y))
                { // 交点在p1p2延长线上
                    continue;
                }
                // 求交点的X坐标
                double x = (point.Y - p1.Y) * (p2.X - p1.X)
                        / (p2.Y - p1.Y) + p1.X;

                // Only crossings strictly to the right count. For the square
                // (0,0),(2,0),(2,2),(0,2) and point (1,1), only the edge at x=2 counts, giving
                // nCross=1, so inside.
                if (x > point.X)
                {
                    nCross++; // 只统计单边交点
                }
            }
            // 单边交点为偶数，点在多边形之外 --- 
            if (nCross % 2 == 1)
            {
                // An even count falls through to the boundary test below; an empty polygon runs
                // neither loop and returns false.
                return true;
            }

            //需要计算的误差
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                Point p2 = polygon[(i + 1) % polygon.Count];
                double distance = GetPointToLinelength(point, p1, p2);
                // diff widens the boundary into a band, so points within that distance of any edge
                // count as inside.
                if (distance <= diff)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
