/*
 * Copies an external organisation service into the local flow_groups and flow_users tables. The
 * static constructor reads the connection settings once. SyncCompanyGroupsAndUsers then gets an
 * access token and fetches the department tree. It inserts the tree depth-first through AddOU and
 * InsertGroup and records in OuIdList a map from each remote group id to its local 机构ID. Next it
 * fetches the user list and adds each user whose 工号 is not yet stored and whose group is in that
 * map. New IDs come from GetMaxPlusOne, and CompatibleSYSSEQUENCETBL writes each ID it uses back
 * to syssequencetbl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Data;
using CityServer.Lawer;
using CityWorkFlow;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using CityServer;
using CityServer.Common;
using System.Net;
using Newtonsoft.Json;
using System.IO;
using System.Data.SqlClient;

namespace CityServer.FenlaVo.DAL
{
    public class GroupsAndUsersOper
    {
        /// <summary>
        /// These static fields are shared by all instances and are set only by the static
        /// constructor. If any of them stays empty, GetToken refuses to call the service.
        /// </summary>
        public static string clientId;
        public static string key;
        public static string url;
        /// <summary>
        /// Each entry holds the remote group _id in NODENAME and the local 机构ID, as a string, in
        /// NODEVALUE. The user loop reads it, so groups must be synced on the same instance first.
        /// Nothing clears the list, and Find returns the first match.
        /// </summary>
        public List<DataDict> OuIdList = new List<DataDict>();
        /// <summary>
        /// This runs once, before the first use of the class. The fields start as "" so that a null
        /// dictionary list or a missing entry leaves them empty rather than null.
        /// </summary>
        static GroupsAndUsersOper()
        {
            clientId = "";
            key = "";
            url = "";
            List<CityWorkFlow.Entity.DataDict> list = WorkFlowSupport.getDataDict("组织机构同步接口配置");
            if (list != null)
            {
                // Find runs twice for each setting. An entry that is missing gives "" instead of a
                // NullReferenceException.
                clientId = list.Find(item => item.NODENAME == "clientId") == null ? "" : list.Find(item => item.NODENAME == "clientId").NODEVALUE;
                key = list.Find(item => item.NODENAME == "key") == null ? "" : list.Find(item => item.NODENAME == "key").NODEVALUE;
                url = list.Find(item => item.NODENAME == "url") == null ? "" : list.Find(item => item.NODENAME == "url").NODEVALUE;
            }
        }

        #region 获取token
        /// <summary>
        /// On missing configuration or any exception, this returns "" and puts the reason in
        /// errMsg. Callers detect failure through errMsg, not the token, so a reply without
        /// access_token returns null while errMsg stays empty.
        /// </summary>
        public string GetToken(out string errMsg)
        {
            errMsg = "";
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(url))
            {
                errMsg = "请配置组织信息同步接口的相关配置！";
                return "";
            }

            try
            {
                #region 获取token
                TokenModal t1 = new TokenModal();
                t1.client_id = clientId;
                // The secret is the uppercase hex SHA-256 of clientId, "$" and key joined
                // together. For example, clientId "a" and key "b" hash the string "a$b".
                t1.client_secret = SHA256(clientId + "$" + key);
                string getTokenUrl = url + @"/hdl/oauth/v1.0/access.json";

                HttpWebRequest hwrToken = WebRequest.Create(getTokenUrl) as HttpWebRequest;
                hwrToken.Method = "POST";
                hwrToken.ContentType = "application/json";
                string jsonStrToken = JsonConvert.SerializeObject(t1);
                //写入数据流
                byte[] headerBytes = Encoding.UTF8.GetBytes(jsonStrToken);
                // The JSON body must be written and the stream closed before GetResponse, which is
                // the call that sends the request and waits for the reply.
                Stream streamToken = hwrToken.GetRequestStream();
                streamToken.Write(headerBytes, 0, headerBytes.Length);
                streamToken.Close();
                //获取返回数据
                WebResponse wrToken = hwrToken.GetResponse();
                //读取返回数据 StreamReader
                StreamReader readerToken = new StreamReader(wrToken.GetResponseStream(), System.Text.Encoding.UTF8);
                string respToken = readerToken.ReadToEnd();
                readerToken.Close();
                // A reply that cannot be deserialized throws, and the catch turns that into
                // errMsg.
                TokenResModal tm = JsonConvert.DeserializeObject(respToken, typeof(TokenResModal)) as TokenResModal;
                return tm.access_token;
                #endregion

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// The UTF-8 bytes are hashed into 32 bytes, and each byte becomes two uppercase hex digits
        /// through X2, giving 64 characters.
        /// </summary>
        public string SHA256(string data)
        {
            byte[] c = System.Text.Encoding.UTF8.GetBytes(data);//将参加加密的字符串数据变成UTF8格式的字节数组 
            byte[] d = System.Security.Cryptography.SHA256.Create().ComputeHash(c);//将UTF8格式的字节数组二进制SHA256编码。
            StringBuilder st = new StringBuilder();
            for (int i = 0; i < d.Length; i++)
            {
                st.Append(d[i].ToString("X2"));//将二进制SHA返回值变成对应的string字符串。
            }
            return st.ToString();
        }
        #endregion

        #region 获取组织信息
        /// <summary>
        /// The token is posted to the department-tree path. Any exception returns a new GroupsModal
        /// with Code 1 and the message. Otherwise the server's own object is returned as
        /// deserialized, including whatever Code it set.
        /// </summary>
        public GroupsModal GetGroupsData(string token)
        {
            GroupsModal m = new GroupsModal();
            try
            {
                #region 获取组织信息
                RequestModal2 r = new RequestModal2();
                r.access_token = token;
                string tokenUrl = url + @"/hdl/uniwater/v1.0/dep/tree.json";

                // This uses the same request pattern as GetToken, but the body is a RequestModal2
                // that carries only the token.
                HttpWebRequest hwrToken = WebRequest.Create(tokenUrl) as HttpWebRequest;
                hwrToken.Method = "POST";
                hwrToken.ContentType = "application/json";
                string jsonStrToken = JsonConvert.SerializeObject(r);
                //写入数据流
                byte[] headerBytes = Encoding.UTF8.GetBytes(jsonStrToken);
                Stream streamToken = hwrToken.GetRequestStream();
                streamToken.Write(headerBytes, 0, headerBytes.Length);
                streamToken.Close();
                //获取返回数据
                WebResponse wrToken = hwrToken.GetResponse();
                //读取返回数据 StreamReader
                StreamReader readerToken = new StreamReader(wrToken.GetResponseStream(), System.Text.Encoding.UTF8);
                string respToken = readerToken.ReadToEnd();
                readerToken.Close();
                GroupsModal tm = JsonConvert.DeserializeObject(respToken, typeof(GroupsModal)) as GroupsModal;
                return tm;
                #endregion
            }
            catch (Exception ex)
            {
                m.Code = 1;
                m.Message = "程序异常：" + ex.Message;
                return m;
            }
        }
        #endregion

        #region 获取用户列表
        /// <summary>
        /// This works like GetGroupsData but posts a RequestModal to the user-list path. An
        /// exception likewise gives Code 1, so the caller treats it as failure.
        /// </summary>
        public UserModal GetUserData(string token)
        {
            UserModal m = new UserModal();
            try
            {
                #region 获取用户列表
                RequestModal r = new RequestModal();
                r.access_token = token;
                string tokenUrl = url + @"/hdl/uniwater/v1.0/user/list.json";

                HttpWebRequest hwrToken = WebRequest.Create(tokenUrl) as HttpWebRequest;
                hwrToken.Method = "POST";
                hwrToken.ContentType = "application/json";
                string jsonStrToken = JsonConvert.SerializeObject(r);
                //写入数据流
                byte[] headerBytes = Encoding.UTF8.GetBytes(jsonStrToken);
                Stream streamToken = hwrToken.GetRequestStream();
                streamToken.Write(headerBytes, 0, headerBytes.Length);
                streamToken.Close();
                //获取返回数据
                WebResponse wrToken = hwrToken.GetResponse();
                //读取返回数据 StreamReader
                StreamReader readerToken = new StreamReader(wrToken.GetResponseStream(), System.Text.Encoding.UTF8);
                string respToken = readerToken.ReadToEnd();
                readerToken.Close();
                UserModal tm = JsonConvert.DeserializeObject(respToken, typeof(UserModal)) as UserModal;
                return tm;
                #endregion
            }
            catch (Exception ex)
            {
                m.Code = 1;
                m.Message = "程序异常：" + ex.Message;
                return m;
            }
        }
        #endregion

        #region 同步数据
        /// <summary>
        /// Returns an error text on failure. On success it returns the user reply as JSON when
        /// detail is "1", and "" otherwise, so an empty result means success without detail.
        /// </summary>
        public string SyncCompanyGroupsAndUsers(string detail)
        {
            string result = "";

            #region 获取token
            string err = "";
            string token = GetToken(out err);
            // Failure is judged by err alone, so a null token with an empty err still goes on to
            // the data requests.
            if (!string.IsNullOrWhiteSpace(err))
            {
                return "获取token失败，错误信息为：" + err;
            }
            #endregion

            try
            {
                #region 获取组织架构，同步数据库
                GroupsModal gps = GetGroupsData(token);
                // Only a Code above zero stops the sync, and 0 or a negative Code carries on.
                // Groups inserted earlier in the loop are not rolled back.
                if (gps.Code > 0)
                {
                    return "获取组织架构失败！err:" + gps.Message;
                }
                for (int i = 0; i < gps.Response.Count; i++)
                {
                    GroupInfo g = gps.Response[i];
                    string gName = g.name;
                    string gRemark = g.remark;
                    // Top-level groups pass "-1", which AddOU maps to parent 机构ID 1. The int it
                    // returns is made a string for the map and for the children's parent id.
                    string id = AddOU("-1", gName, "", gRemark) + "";
                    DataDict d = new DataDict();
                    d.NODENAME = g._id;
                    d.NODEVALUE = id;
                    // The map entry is added before the children are inserted, and each child
                    // receives this group's local id as its parent.
                    OuIdList.Add(d);
                    if (g.children != null && g.children.Count > 0)
                    {
                        for (int j = 0; j < g.children.Count; j++)
                        {
                            InsertGroup(g.children[j], id);
                        }
                    }
                }
                #endregion

                #region 获取用户列表
                UserModal um = GetUserData(token);
                if (um.Code > 0)
                {
                    return "获取用户列表失败！err:" + um.Message;
                }
                for (int i = 0; i < um.Response.Count; i++)
                {
                    UserInfo u = um.Response[i];
                    string loginId = u.account;
                    string userName = u.name;
                    string phone = u.mobile;
                    string email = DBTool.ToString(u.email);
                    string groupId = u.group;
                    // Only the user's own group field is looked up. A user whose group is not in
                    // the map gets "" and is skipped below.
                    string ouId = OuIdList.Find(item => item.NODENAME == groupId) == null ? "" : OuIdList.Find(item => item.NODENAME == groupId).NODEVALUE;
                    // A positive 用户ID means an account with this 工号 already exists.
                    int userId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 工号 = @loginId", new SqlParameter[] { new SqlParameter("@loginId", loginId ?? "") }));
                    // Existing accounts are left unchanged, and no account is created without a
                    // resolved group.
                    if (userId > 0 || string.IsNullOrWhiteSpace(ouId))
                    {
                        continue;
                    }
                    else
                    {
                        // Each new account gets the stored password value of the setting FenlaVoSyncUserPassword.
                        int id = AddUser(ouId, loginId, System.Configuration.ConfigurationManager.AppSettings["FenlaVoSyncUserPassword"], userName, phone, email, "", "", "", "", "");
                    }
                }
                #endregion

                // With detail "1", the JSON includes every user the service returned, including
                // those that were skipped.
                if ("1" == detail)
                {
                    return JsonConvert.SerializeObject(um);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                result = "程序异常" + ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Recurses depth-first. Each group is inserted under pId, its mapping is recorded, and
        /// then each child is inserted with this group's new local id as parent.
        /// </summary>
        public void InsertGroup(GroupInfo info, string pId)
        {
            string gName = info.name;
            string gRemark = info.remark;
            string id = AddOU(pId, gName, "", gRemark) + "";
            DataDict d = new DataDict();
            d.NODENAME = info._id;
            d.NODEVALUE = id;
            OuIdList.Add(d);
            if (info.children != null && info.children.Count > 0)
            {
                for (int i = 0; i < info.children.Count; i++)
                {
                    InsertGroup(info.children[i], id);
                }
            }
        }
        #endregion

        /// <summary>
        /// Matches an existing group by 名称 and 类型 1 alone, whatever its parent. Two remote groups
        /// with the same name therefore map to one row, and the existing id is returned without any
        /// insert.
        /// </summary>
        public int AddOU(string pid, string OUName, string description, string comment)
        {
            string checkSql = @"select [机构ID] from [FLOW_GROUPS] where [名称]=@OUName and [类型]=1";
            int id = DBTool.ToInt(DataBaseHelper.ExecuteScalar(checkSql, new SqlParameter[] { new SqlParameter("@OUName", OUName ?? "") }));
            if (id > 0)
            {
                return id;
            }
            // The new id is one above the larger of the column maximum and the stored sequence
            // value.
            int sequenceId = GetMaxPlusOne("flow_groups", "机构ID");
            int retId = sequenceId;
            string ouLevelId = "";
            string degree = "";
            // "-1" stands for the top level, which hangs under group 1.
            if (pid == "-1")
            {
                pid = "1";
            }
            SqlParameter[] param = new SqlParameter[] {
                          new SqlParameter("@pid",pid),
                          new SqlParameter("@OUName",OUName),
                          new SqlParameter("@description",description),
                          new SqlParameter("@comment",comment ?? "")
                          };

            // Only @pid is used by this lookup, and the same array is passed to the insert below,
            // which needs @OUName, @description and @comment.
            ouLevelId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 编码 from flow_groups where 机构ID = @pid", param));
            // The level is one more than the number of dashes in the parent's 编码. For example,
            // parent code "1-5" with sequenceId 12 gives code "1-5-12" and level 2.
            degree = (ouLevelId.Length - ouLevelId.Replace("-", "").Length).ToString();
            string sql = string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible) values({0},@OUName,'1','{1}',@description,'{2}',@comment,'9999','all')", sequenceId, ouLevelId + "-" + sequenceId, Convert.ToInt32(degree) + 1);

            DataBaseHelper.ExecuteNonQuery(sql, param);
            // Recording the id keeps syssequencetbl at least as high as the ids already used.
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", retId);
            return retId;
        }

        public int AddUser(string OUID, string loginName, string password, string userName, string phone, string email, string coordinate = "", string ddid = "", string wxid = "", string mark = "", string userImage = "")
        {

            //增加一个用户并指定给一个OU
            int sequenceId = GetMaxPlusOne("flow_users", "用户ID");

            string sql = string.Format(@"insert into flow_users(用户ID,名称,工号,password,indexorder,userimge,coordinate,phone,email,ddid,wxid,mark,状态)
                     values({0}, @userName, @loginName, @password, 0, @userImage, @coordinate, @phone, @email, @ddid, @wxid, @mark,'正常')", sequenceId);
            SqlParameter[] parmSql = new SqlParameter[] { 
                           new SqlParameter("@OUID", OUID),
                           new SqlParameter("@userName", userName),
                           new SqlParameter("@loginName", loginName),
                           new SqlParameter("@password", password),
                           new SqlParameter("@userImage",userImage),
                           new SqlParameter("@coordinate", coordinate),
                           new SqlParameter("@phone",phone ?? ""),
                           new SqlParameter("@email", email),
                           new SqlParameter("@ddid", ddid),
                           new SqlParameter("@wxid",wxid),
                           new SqlParameter("@mark", mark)
                           };

            DataBaseHelper.ExecuteNonQuery(sql, parmSql);
            // Removing any rows already held under this 用户ID before the insert leaves exactly one
            // group link for the new user.
            sql = string.Format(@"delete flow_user_role where 用户ID = " + sequenceId);
            DataBaseHelper.ExecuteNonQuery(sql);
            sql = string.Format(@"insert into flow_user_role(用户ID,机构ID) values({0}, @OUID)", sequenceId);
            DataBaseHelper.ExecuteNonQuery(sql, new SqlParameter[] { new SqlParameter("@OUID", OUID ?? "") });
            CompatibleSYSSEQUENCETBL("FLOW_USERS", "用户ID", sequenceId);
            return sequenceId;
        }

        /// <summary>
        /// Returns the stored currentvalue, or 0 when no row exists for this table and field pair.
        /// </summary>
        private int MaxValueInSYSSEQUENCETBL(string tblname, string fieldname)
        {
            string sql = "select currentvalue from syssequencetbl where tblname = @tblname and fieldname = @fieldname";
            object obj = DataBaseHelper.ExecuteScalar(sql, new SqlParameter[] { new SqlParameter("@tblname", tblname ?? ""), new SqlParameter("@fieldname", fieldname ?? "") });
            if (obj != null) return Convert.ToInt32(obj.ToString());
            return 0;
        }

        /// <summary>
        /// The table and field names are formatted straight into the SQL, so callers pass only
        /// fixed names. An empty table gives DBNull, which counts as 0.
        /// </summary>
        private int MaxValueInTBL(string tblname, string fieldname)
        {
            string sql = string.Format("select max({0}) from {1}", fieldname, tblname);
            object obj = DataBaseHelper.ExecuteScalar(sql);
            if (obj != null && obj != DBNull.Value) return Convert.ToInt32(obj.ToString());
            return 0;
        }

        /// <summary>
        /// For example, a column maximum of 40 and a sequence value of 45 give 46. Taking the
        /// larger of the two avoids reusing ids that either source has already handed out.
        /// </summary>
        private int GetMaxPlusOne(string tblname, string fieldname)
        {
            return Math.Max(MaxValueInTBL(tblname, fieldname), MaxValueInSYSSEQUENCETBL(tblname, fieldname)) + 1;
        }

        /// <summary>
        /// This is an upsert of the sequence row. Every exception is swallowed, so a failure leaves
        /// the stored value stale while the caller still returns its id.
        /// </summary>
        public void CompatibleSYSSEQUENCETBL(string tblname, string fieldname, int currentvalue)
        {
            string sql = "";
            try
            {

                sql = "select currentvalue from SYSSEQUENCETBL where TBLNAME = @tblname and FIELDNAME = @fieldname";
                // A null scalar means there is no row yet, so an insert is chosen. Otherwise the
                // existing row is updated.
                if (DataBaseHelper.ExecuteScalar(sql, new SqlParameter[] { new SqlParameter("@tblname", tblname ?? ""), new SqlParameter("@fieldname", fieldname ?? "") }) == null)
                {
                    sql = "insert into syssequencetbl(tblname,fieldname,currentvalue) values(@tblname,@fieldname,@currentvalue)";
                }
                else
                    sql = "update syssequencetbl set currentvalue = @currentvalue where tblname = @tblname and fieldname = @fieldname";
                DataBaseHelper.ExecuteNonQuery(sql, new SqlParameter[] { new SqlParameter("@tblname", tblname ?? ""), new SqlParameter("@fieldname", fieldname ?? ""), new SqlParameter("@currentvalue", currentvalue.ToString()) });
            }
            catch { }
        }
    }
}
