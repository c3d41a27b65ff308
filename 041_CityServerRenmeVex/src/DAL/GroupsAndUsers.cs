/*
 * Pulls an organization tree and a user list from a remote HTTP JSON service and mirrors them into
 * the local flow_groups, flow_users and flow_user_role tables. A second path copies the same kind
 * of data from the database behind the userDB connection instead. On the remote path GetToken must
 * run first, and its token feeds GetGroupsData and GetUserData, which SyncCompanyGroupsAndUsers
 * calls in that order. Groups are created top-down through AddOU, and each new local ID is
 * recorded against its source ID so users can later be bound to the right group. New IDs come from
 * GetMaxPlusOne, and CompatibleSYSSEQUENCETBL writes each issued ID back to syssequencetbl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Entity = CityWorkFlow.Entity;


namespace CityServer.RenmeVex.DAL
{
    /// <summary>
    /// 功能描述    ：组织架构同步则人员同步调用   
    /// </summary>
    public class TokenModal
    {
        /// <summary>
        /// Json.NET serializes these fields into the token request body, and the field names become
        /// the JSON keys as written.
        /// </summary>
        public string client_id;
        public string client_secret;
        /// <summary>
        /// GetToken leaves this at its default, so every token request sends this grant type.
        /// </summary>
        public string grant_type = "client_credentials";
    }

    /// <summary>
    /// Shape of the token reply; only access_token is read, and expires_in is kept as a string.
    /// </summary>
    public class TokenResModal
    { 
        public string access_token;
        public string expires_in;
        public string refresh_token;
        public string token_type;
    }


    /// <summary>
    /// Body for the user-list call, carrying just the token.
    /// </summary>
    public class RequestModal
    {
        public string access_token;
    }

    /// <summary>
    /// Body for the department-tree call; GetGroupsData does not set changed, so it is serialized
    /// as 0.
    /// </summary>
    public class RequestModal2
    {
        public string access_token;
        public int changed = 0;
    }

    /// <summary>
    /// Reply envelope; SyncCompanyGroupsAndUsers treats a Code above zero as failure, and the fetch
    /// methods set Code to 1 themselves when the call throws.
    /// </summary>
    public class GroupsModal
    {
        public int Code;
        public string Message;
        public List<GroupInfo> Response;
    }

    /// <summary>
    /// One node of the department tree; _id is the remote key that OuIdList maps to a local 机构ID.
    /// </summary>
    public class GroupInfo
    {
        public string _id;   //组织ID
        public long created;
        public long changed;
        public string cid;
        public string code;
        public string name;
        public string level;
        public string linkman;
        public string phone;
        public string remark;
        public int order;
        public string status;
        public string from;
        public string sourceid;
        /// <summary>
        /// Nested nodes; null or empty marks a leaf, and InsertGroup walks them depth-first.
        /// </summary>
        public List<GroupInfo> children; //子组织列表
    }

    /// <summary>
    /// Same envelope as GroupsModal, with a flat user list as Response.
    /// </summary>
    public class UserModal
    {
        public int Code;
        public string Message;
        public List<UserInfoN> Response;
    }

    public class UserInfoN
    {
        public string _id;   //用户ID
        public long created;
        public long changed;
        public string sn;
        public string cid;
        public string name; //姓名
        public string account; //账号
        public string sex;
        public string birth;
        public string idcard;
        public string job;
        public string email;
        public string mobile; //手机号
        public string imei;
        public string smobile;
        public string telephone;
        /// <summary>
        /// Remote group _id, resolved through OuIdList; when it has no match the user falls back to
        /// the 一般用户 group.
        /// </summary>
        public string group;  //所属组织ID
        public string role;
        public List<string> roless;
    }

    public class GroupsAndUserOper
    {
        /// <summary>
        /// Maps remote group _id (NODENAME) to the local 机构ID string (NODEVALUE). The tree walk
        /// fills it before users are processed, so the user loop can resolve groups. Entries
        /// accumulate on the instance, and Find returns the first match.
        /// </summary>
        public List<Entity.DataDict> OuIdList = new List<Entity.DataDict>();
        public static string clientId = "";
        public static string key = "";
        public static string url = "";
        /// <summary>
        /// Runs once before first use: reads the data dictionary entry 组织机构同步接口配置 and copies its
        /// clientId, key and url node values into the static fields. A null list or an absent node
        /// leaves the field empty, which GetToken reports as missing configuration.
        /// </summary>
        static GroupsAndUserOper()
        {
            List<Entity.DataDict> companyList = CityWorkFlow.Module.WorkFlowSupport.getDataDict("组织机构同步接口配置");
            if (companyList != null)
            {
                // Each Find runs twice, first to test for the node and then to read its value.
                clientId = companyList.Find(item => item.NODENAME == "clientId") == null ? "" : companyList.Find(item => item.NODENAME == "clientId").NODEVALUE;
                key = companyList.Find(item => item.NODENAME == "key") == null ? "" : companyList.Find(item => item.NODENAME == "key").NODEVALUE;
                url = companyList.Find(item => item.NODENAME == "url") == null ? "" : companyList.Find(item => item.NODENAME == "url").NODEVALUE;
            }
        }

        #region 获取全局口令 /hdl/oauth/v1.0/access.json
        /// <summary>
        /// 功能描述    ：获取全局口令  先调用这个方法，再调用“获取组织架构”和“获取用户列表”
        ///    接口地址   : url/hdl/oauth/v1.0/access.json   
        ///    接口方式    ：Post  Json
        /// </summary>
        /// <param name="errMsg">引用参数,错误信息</param>
        /// <returns></returns>
        public string GetToken(out string errMsg)
        {
            errMsg = "";
            // All three values are required; without them no request is made, and the caller gets
            // the message through errMsg rather than an exception.
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(url))
            {
                errMsg = "请配置组织信息同步接口的相关配置！";
                return "";
            }
            try
            {
                TokenModal para = new TokenModal();
                para.client_id = clientId;
                // The secret is the SHA256 of clientId, a dollar sign and key, in uppercase hex;
                // for example clientId A and key B hash the string A$B.
                para.client_secret = SHA256(clientId+"$"+ key);

                string uri = url+"/hdl/oauth/v1.0/access.json";
                HttpWebRequest myRequest = WebRequest.Create(uri) as HttpWebRequest;
                myRequest.Method = "POST";
                myRequest.ContentType = "application/json";
                // The JSON carries client_id, client_secret and grant_type and is sent as UTF-8
                // bytes.
                string json = JsonConvert.SerializeObject(para);
                byte[] paraData = System.Text.Encoding.UTF8.GetBytes(json);
                Stream newStream = myRequest.GetRequestStream();
                newStream.Write(paraData, 0, paraData.Length);
                newStream.Close();

                // GetResponse throws on a non-success HTTP status, and the catch below turns that
                // into errMsg and an empty token.
                WebResponse myResponse = myRequest.GetResponse();
                StreamReader reader = new StreamReader(myResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                string content = reader.ReadToEnd();
                reader.Close();
                TokenResModal right = JsonConvert.DeserializeObject(content, typeof(TokenResModal)) as TokenResModal;
                return right.access_token;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return "";
            }
        }
        #endregion

        #region SHA256 加密
        /// <summary>
        /// 功能描述    ：获取token时对应的SHA256加密方法
        /// </summary>
        /// <param name="data">要加密的字符串数据</param>
        /// <returns></returns>
        public string SHA256(string data)
        {
            // Hashes the UTF-8 bytes, so non-ASCII characters in clientId or key enter the digest
            // in their UTF-8 form.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
            byte[] hash = System.Security.Cryptography.SHA256.Create().ComputeHash(bytes);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // X2 writes two uppercase hex digits per byte, so the 32-byte digest becomes a
                // 64-character string; a byte 0x0A becomes 0A.
                builder.Append(hash[i].ToString("X2"));
            }
            return builder.ToString();
        }
        #endregion

        #region 获取组织架构 /hdl/uniwater/v1.0/dep/tree.json
        /// <summary>
        /// 功能描述    ：获取组织机构列表
        ///    接口地址   : url/hdl/uniwater/v1.0/dep/tree.json   
        ///    接口方式    ：Post  Json
        /// </summary>
        /// <param name="token">函数GetToken获取的口令</param>
        /// <returns></returns>
        public GroupsModal GetGroupsData(string token)
        {
            // Returned only on failure: any exception becomes Code 1 with the message prefixed, so
            // callers check Code rather than catching.
            GroupsModal mm = new GroupsModal();
            try
            {
                RequestModal2 para = new RequestModal2();
                para.access_token = token;

                string uri = url + "/hdl/uniwater/v1.0/dep/tree.json";
                HttpWebRequest myRequest = WebRequest.Create(uri) as HttpWebRequest;
                myRequest.Method = "POST";
                myRequest.ContentType = "application/json";
                string json = JsonConvert.SerializeObject(para);
                byte[] paraData = System.Text.Encoding.UTF8.GetBytes(json);
                Stream newStream = myRequest.GetRequestStream();
                newStream.Write(paraData, 0, paraData.Length);
                newStream.Close();

                WebResponse myResponse = myRequest.GetResponse();
                StreamReader reader = new StreamReader(myResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                string content = reader.ReadToEnd();
                reader.Close();
                // The parsed reply is returned as it is, with the server's own Code and Message;
                // an empty body deserializes to null.
                GroupsModal right = JsonConvert.DeserializeObject(content, typeof(GroupsModal)) as GroupsModal;
                return right;
            }
            catch (Exception ex)
            {
                mm.Code = 1;
                mm.Message = "程序异常：" + ex.Message;
                return mm;
            }
        }
        #endregion

        #region 获取用户列表 /hdl/uniwater/v1.0/user/list.json
        /// <summary>
        /// 功能描述    ：获取用户列表
        /// 接口地址   : url/hdl/uniwater/v1.0/user/list.json   
        /// 接口方式    ：Post  Json
        /// </summary>
        /// <returns></returns>
        public UserModal GetUserData(string token)
        {
            // Same request, failure and reply handling as GetGroupsData, against the user-list
            // path.
            UserModal mm = new UserModal();
            try
            {
                RequestModal para = new RequestModal();
                para.access_token = token;

                string uri = url+ "/hdl/uniwater/v1.0/user/list.json";
                HttpWebRequest myRequest = WebRequest.Create(uri) as HttpWebRequest;
                myRequest.Method = "POST";
                myRequest.ContentType = "application/json";
                string json = JsonConvert.SerializeObject(para);
                byte[] paraData = System.Text.Encoding.UTF8.GetBytes(json);
                Stream newStream = myRequest.GetRequestStream();
                newStream.Write(paraData, 0, paraData.Length);
                newStream.Close();

                WebResponse myResponse = myRequest.GetResponse();
                StreamReader reader = new StreamReader(myResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                string content = reader.ReadToEnd();
                reader.Close();

                UserModal right = JsonConvert.DeserializeObject(content, typeof(UserModal)) as UserModal;
                return right;
            }
            catch (Exception ex)
            {
                mm.Code = 1;
                mm.Message = "程序异常：" + ex.Message;
                return mm;
            }
        }
        #endregion

        #region 组织架构和用户信息同步
        /// <summary>
        /// 功能描述    ：同步组织架构和用户信息
        /// </summary>
        /// <returns></returns>
        public string SyncCompanyGroupsAndUsers()
        {
            string errMsg = "";
            // errMsg decides whether to continue, not the token itself, so any non-blank message
            // aborts the whole sync before anything is written.
            string token = GetToken(out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
           {
                return "获取token失败，错误信息为：" + errMsg;
           }
            try
            {
                
                // Groups are written before users because the user loop resolves group IDs through
                // OuIdList, which this pass fills.
                GroupsModal gm = GetGroupsData(token);
                if (gm.Code > 0)
                {
                    return "获取组织架构失败！err:" + gm.Message;
                }
                // Top-level nodes go in under pid -1, which AddOU turns into parent 1. AddOU
                // returns the existing ID when a type-1 group of that name exists, so a rerun
                // reuses rows rather than adding them again.
                for (int i = 0; i < gm.Response.Count; i++)
                {
                    GroupInfo info = gm.Response[i];
                    string name = info.name;
                    string remark = info.remark;
                    string OUID = AddOU("-1", name, "", remark) + "";

                    // Links the remote _id to the local ID so users naming this group can be bound
                    // to it.
                    Entity.DataDict jb = new Entity.DataDict();
                    jb.NODENAME = info._id;
                    jb.NODEVALUE = OUID;
                    OuIdList.Add(jb);
                    // Children are created with this node's local ID as parent, so a parent row
                    // always exists before its children.
                    if (info.children != null && info.children.Count > 0)
                    {
                        for (int j = 0; j < info.children.Count; j++)
                        {
                            InsertGroup(info.children[j], OUID);
                        }
                    }
                }

                UserModal um = GetUserData(token);
                if (um.Code > 0)
                {
                    return "获取用户列表失败！err:" + um.Message;
                }

                // Each user is matched to a local row by account, which is stored as 工号.
                for (int i = 0; i < um.Response.Count; i++)
                {
                    UserInfoN user = um.Response[i];
                    string account = user.account; //账号 入库工号 必填
                    string UserName = user.name; //入库名字 必填
                    string mobile = user.mobile; //入库mobile 手机号 必填
                    string email = CityServer.Lawer.DBTool.ToString(user.email); // 入库email 邮箱 必填
                    string groupId = user.group; //所属单位ID
                    // Find runs twice, as with the config lookup; an unmatched group gives an
                    // empty string and triggers the fallback below.
                    string GroupNewId = OuIdList.Find(item => item.NODENAME == groupId) == null ? "" : OuIdList.Find(item => item.NODENAME == groupId).NODEVALUE;
                    string sql1 = "select 用户ID from flow_users where 工号 = @account";
                    // A user counts as existing only when the 工号 lookup yields a positive ID; a
                    // null account is searched as an empty string.
                    int userId = CityServer.Lawer.DBTool.ToInt(CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql1, new SqlParameter[] { new SqlParameter("@account", account ?? "") }));
                    if (userId > 0)
                    {
                        //这个用户处理
                        int count = CityServer.Lawer.DataBaseHelper.GetRecordCount(string.Format("select A.机构ID from flow_user_role A join flow_groups B on A.机构ID = B.机构ID where A.用户ID = '{0}' and B.类型 = '1'",userId), out errMsg);
                        // Existing users keep any type-1 binding they already have; a binding is
                        // added only when there is none, so their group is not moved.
                        if(count < 1)
                        {
                            //说明这个用户没有绑定行政机构，看看需不需要绑定
                            if (string.IsNullOrWhiteSpace(GroupNewId))
                            {
                                // Fallback target is whatever group is named 一般用户.
                                GroupNewId = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where 名称 = '一般用户'"));
                            }
                            string sql2 = string.Format("insert into flow_user_role(用户ID,机构ID) values('{0}','{1}')", userId, GroupNewId);
                            CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql2);
                        }
                    }
                    else
                    {
                        //这个用户没有，处理用户
                        if (string.IsNullOrWhiteSpace(GroupNewId))
                        {
                            GroupNewId = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where 名称 = '一般用户'"));
                        }
                        // New users get the fixed password literal passed here and are bound to
                        // the resolved group inside AddUser; the returned ID is not used further.
                        int userId1 = AddUser(GroupNewId, account, "DEFAULT_PASSWORD_HASH", UserName, mobile, email);
                    }
                }
                return "";
            }
            catch(Exception ex)
            {
                errMsg = "程序异常" + ex.Message;
                return errMsg;
            }
        }
        #endregion

        #region 子递归方法
        /// <summary>
        /// Depth-first copy of one subtree: it creates the node under pId, records its mapping,
        /// then recurses into the children with the node's new local ID as their parent.
        /// </summary>
        public void InsertGroup(GroupInfo info,string pId)
        {
            string name = info.name;
            string remark = info.remark;
            string ouId = AddOU(pId, name, "", remark) + "";

            Entity.DataDict jb = new Entity.DataDict();
            jb.NODENAME = info._id;
            jb.NODEVALUE = ouId;
            OuIdList.Add(jb);

            if (info.children != null && info.children.Count > 0)
            {
                for (int i = 0; i < info.children.Count; i++)
                {
                    InsertGroup(info.children[i], ouId);
                }
            }
        }
        #endregion

        #region 添加一个单位
        /// <summary>
        /// 添加一个单位
        /// </summary>
        /// <param name="pid">父ID：添加层级关系用到，这个参数是必须的，如果为-1表示一级单位</param>
        /// <param name="OUName">单位名称： 必须有</param>
        /// <param name="description">描述或简写：可以是空</param>
        /// <param name="comment">说明：可以是空</param>
        /// <returns>返回新单位的ID，如果name已经存在，则返回已存在单位的ID，用来进行关联部门</returns>
        public int AddOU(string pid, string OUName, string description, string comment)
        {
            // Looks up the name among type 1 groups only, whatever the parent.
            string sql = "select [机构ID] from [FLOW_GROUPS] where [名称]=@OUName and [类型]=1";

            int existedID = CityServer.Lawer.DBTool.ToInt(CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, new SqlParameter[] { new SqlParameter("@OUName", OUName ?? "") }));
            // An existing ID is returned without touching that group's parent, code or level.
            if (existedID > 0)
            {
                return existedID;
            }
            else
            {
                //获取当前最大值+1
                int maxValuePlusONE = GetMaxPlusOne("flow_groups", "机构ID");
                int sysSequenceValuePlusONE = maxValuePlusONE;
                string pCode = "";
                string code = "";
                // -1 means top level, and such groups are stored under group 1.
                if (pid == "-1")
                {
                    pid = "1"; //默认为1
                }
                SqlParameter[] paras = { new SqlParameter("@pid", pid), new SqlParameter("@OUName", OUName), new SqlParameter("@description", description), new SqlParameter("@comment", comment) };
                // The child's code and level are both derived from the parent's 编码 read here.
                pCode = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select 编码 from flow_groups where 机构ID = @pid", paras));

                // The level is the number of hyphens in the parent code plus one. For parent code
                // 1-5-12, two hyphens give level 3, and with new ID 37 the new code is 1-5-12-37.
                code = (pCode.Length - pCode.Replace("-", "").Length).ToString();
                // New groups get type 1, indexorder 9999 and visible all. ID, code and level are
                // formatted into the text, while name, description and comment go in as
                // parameters.
                string sql1 = string.Format("insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible) values({0},@OUName,'1','{1}',@description,'{2}',@comment,'9999','all')",
                    maxValuePlusONE, pCode + "-" + maxValuePlusONE, Convert.ToInt32(code) + 1);

                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql1, paras);
                // Records the issued ID in syssequencetbl so the next GetMaxPlusOne call also sees
                // it.
                CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", sysSequenceValuePlusONE);
                return sysSequenceValuePlusONE;
            }
        }
        #endregion
        #region 添加用户信息
        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="OUID">所属行政机构ID</param>
        /// <param name="loginName">用户登录名</param>
        /// <param name="password">登录密码</param>
        /// <param name="userName">姓名</param>
        /// <param name="phone">电话</param>
        /// <param name="email">电子邮箱</param>
        /// <param name="coordinate">备用字段</param>
        /// <param name="ddid">钉钉帐号</param>
        /// <param name="wxid">微信帐号</param>
        /// <param name="mark">其他标记字段</param>
        /// <param name="userImage">用户头像</param>
        /// <returns>返回新创建的用户ID</returns>
        public int AddUser(
            string OUID, string loginName, string password, string userName,
            string phone, string email, string coordinate = "",
            string ddid = "", string wxid = "", string mark = "", string userImage = "")
        {
            // User IDs follow the same max-plus-one rule as group IDs.
            int maxuserIDPlusONE = GetMaxPlusOne("flow_users", "用户ID");

            // New users start with 状态 正常 and indexorder 0.
            string sql = string.Format(@"insert into flow_users(用户ID,名称,工号,password,indexorder,userimge,coordinate,phone,email,ddid,wxid,mark,状态)
                     values({0}, @userName, @loginName, @password, 0, @userImage, @coordinate, @phone, @email, @ddid, @wxid, @mark,'正常')", maxuserIDPlusONE);
            SqlParameter[] sp =
                       {
                           new SqlParameter("@OUID", OUID),
                            new SqlParameter("@userName", userName),
                           new SqlParameter("@loginName", loginName),
                           new SqlParameter("@password", password),
                 new SqlParameter("@userImage", userImage),
                 new SqlParameter("@coordinate", coordinate),
                 new SqlParameter("@phone", phone),
                 new SqlParameter("@email", email),
                 new SqlParameter("@ddid", ddid),
                 new SqlParameter("@wxid", wxid),
                 new SqlParameter("@mark", mark)
                       };
            CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, sp);

            //处理部门和用户关系
            sql = string.Format("delete flow_user_role where 用户ID = " + maxuserIDPlusONE);
            CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
            // OUID goes into 机构ID as a quoted value; an empty OUID inserts an empty string.
            sql = string.Format("insert into flow_user_role(用户ID,机构ID) values({0}, '{1}')", maxuserIDPlusONE, OUID);
            CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
            // Advances the stored sequence for users in the same way as AddOU does for groups.
            CompatibleSYSSEQUENCETBL("FLOW_USERS", "用户ID", maxuserIDPlusONE);
            return maxuserIDPlusONE;
        }
        #endregion
        #region 兼容处理
        /// <summary>
        /// Reads the stored sequence value for a table and field pair; no row gives 0.
        /// </summary>
        private int MaxValueInSYSSEQUENCETBL(string tblname, string fieldname)
        {

            string strSql = string.Format("select currentvalue from syssequencetbl where tblname = '{0}' and fieldname = '{1}'",tblname,fieldname);
            object obj = CityServer.Lawer.DataBaseHelper.ExecuteScalar(strSql);

            if (obj != null)
                return Convert.ToInt32(obj.ToString());
            else
                return 0;

        }
        /// <summary>
        /// Largest existing value in the column. An empty table returns DBNull, which is treated as
        /// 0, so the first ID is 1 when syssequencetbl also has no entry.
        /// </summary>
        private int MaxValueInTBL(string tblname, string fieldname)
        {
            string strSql = string.Format("select max({0}) from {1}", fieldname, tblname);
            object obj = CityServer.Lawer.DataBaseHelper.ExecuteScalar(strSql);
            if (obj != null && obj != DBNull.Value)
                return Convert.ToInt32(obj.ToString());
            else
                return 0;
        }

        /// <summary>
        /// Taking the larger of the two sources keeps an ID that either one has already handed out
        /// from being issued again.
        /// </summary>
        private int GetMaxPlusOne(string tblname, string fieldname)
        {
            return Math.Max(MaxValueInTBL(tblname, fieldname),
                MaxValueInSYSSEQUENCETBL(tblname, fieldname)) + 1;
        }

        /// <summary>
        /// Upserts the pair's current value: it inserts a row when none exists and otherwise
        /// overwrites it. Any exception is swallowed, so a failed write leaves the sequence behind
        /// without stopping the sync.
        /// </summary>
        public void CompatibleSYSSEQUENCETBL(string tblname, string fieldname, int currentvalue)
        {
            string strSql = "";
            try
            {
                strSql = string.Format("select currentvalue from SYSSEQUENCETBL where TBLNAME = '{0}' and FIELDNAME =  '{1}'",tblname, fieldname);
                // A null scalar means there is no row for the pair yet.
                if (CityServer.Lawer.DataBaseHelper.ExecuteScalar(strSql) == null)
                {
                    strSql = string.Format("insert into syssequencetbl(tblname,fieldname,currentvalue) values('{0}','{1}','{2}')", tblname, fieldname, currentvalue);
                }
                else
                    strSql = string.Format("update syssequencetbl set currentvalue = '{0}' where tblname = '{1}' and fieldname = '{2}'", currentvalue, tblname, fieldname);
                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(strSql);
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// 单位库的是新库，其他的所有业务库都是从旧库转换而来，那么这个方法最后执行就可以将单位库配置的组织架构和人员同步到所有的业务库中
        /// </summary>
        /// <returns></returns>
        public string SyncGroupsAndUserForLocal()
        {
            // Maps each source 机构ID to the local ID it became; DealChildGroups appends to this
            // same list.
            List<Entity.DataDict> companyList = new List<Entity.DataDict>();
            // Reads come from the userDB database; the writes through AddOU, AddUser and the calls
            // below that pass no connection string go to DataBaseHelper's default target.
            string DB = CityServer.Lawer.ConnectionStringManager.GetConnString("userDB");
            if (string.IsNullOrWhiteSpace(DB))
            {
                return "请配置本地的用户数据库标签。userDB";
            }
            try
            {
                // Only top-level type-1 groups are roots, skipping 一般用户 and 平台管理员; deeper groups
                // are reached by code prefix.
                string sql = "select * from flow_groups where 类型 = '1' and 级别 = '1' and 名称 not in ('一般用户','平台管理员')";
                string err;
                DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, DB, out err);
                // Each user is read once per type-1 binding, so a user in two such groups appears
                // twice; the second row finds the user created and bound, and is skipped.
                string sql1 = @"select A.*,B.机构ID from flow_users A join flow_user_role B on A.用户ID = B.用户ID join FLOW_GROUPS C
                                on B.机构ID = C.机构ID where C.类型= 1";
                DataTable dt1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql1, DB, out err);
                foreach (DataRow row in dt.Rows)
                {
                    string name = CityServer.Lawer.DBTool.ToString(row["名称"]);
                    string ouId = CityServer.Lawer.DBTool.ToString(row["机构ID"]);
                    string remark = CityServer.Lawer.DBTool.ToString(row["备注"]);
                    string code = CityServer.Lawer.DBTool.ToString(row["编码"]);

                    // Roots are placed under local group 1, like the remote top-level nodes.
                    string pid = "1";
                    string OUID = AddOU(pid, name, "", remark) + "";

                    Entity.DataDict jb = new Entity.DataDict();
                    jb.NODENAME = ouId;
                    jb.NODEVALUE = OUID;
                    companyList.Add(jb);

                    // Descendants are found by code prefix: for code 1-5 the pattern 1-5-% matches
                    // 1-5-9 and also 1-5-9-12, not only direct children.
                    string sql2 = "select * from flow_groups where 类型 = '1' and 编码 like '" + code + "-%' and 编码 <> '" + code + "'";
                    DataTable dt2 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql2, DB, out err);
                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        DealChildGroups(OUID, dt2, companyList, out companyList);
                    }
                }
               

                // Runs after all groups are copied, so groupOldId can be resolved through
                // companyList.
                foreach (DataRow row in dt1.Rows)
                {
                    string UserName = CityServer.Lawer.DBTool.ToString(row["名称"]); //入库名字 必填
                    string account = CityServer.Lawer.DBTool.ToString(row["工号"]); //账号 入库工号 必填
                    string groupOldId = CityServer.Lawer.DBTool.ToString(row["机构ID"]); //所属单位ID
                    string mobile = CityServer.Lawer.DBTool.ToString(row["PHONE"]); //入库mobile 手机号 必填
                    string email = CityServer.Lawer.DBTool.ToString(row["EMAIL"]); // 入库email 邮箱 必填
                    string pwd = CityServer.Lawer.DBTool.ToString(row["PASSWORD"]); //pwd
                    // A source group that was not copied, such as the two excluded names, leaves
                    // this empty, so the user falls back to 一般用户.
                    string GroupNewId = companyList.Find(item => item.NODENAME == groupOldId) == null ? "" : companyList.Find(item => item.NODENAME == groupOldId).NODEVALUE;
                    string sql3 = "select 用户ID from flow_users where 工号 = @account";
                    int userId = CityServer.Lawer.DBTool.ToInt(CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql3, new SqlParameter[] { new SqlParameter("@account", account ?? "") }));
                    if (userId > 0)
                    {
                        //这个用户处理
                        int count = CityServer.Lawer.DataBaseHelper.GetRecordCount(string.Format("select A.机构ID from flow_user_role A join flow_groups B on A.机构ID = B.机构ID where 用户ID = '{0}' and B.类型 = '1'", userId), out err);
                        if (count < 1)
                        {
                            if (string.IsNullOrWhiteSpace(GroupNewId))
                            {
                                GroupNewId = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where 名称 = '一般用户'"));
                            }
                            string sql2 = string.Format("insert into flow_user_role(用户ID,机构ID) values('{0}','{1}')", userId, GroupNewId);
                            CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql2);
                        }
                    }
                    else
                    {
                        //这个用户没有，处理用户
                        if (string.IsNullOrWhiteSpace(GroupNewId))
                        {
                            GroupNewId = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select 机构ID from flow_groups where 名称 = '一般用户'"));
                        }
                        // Unlike the remote path, this copies the source PASSWORD column value
                        // unchanged.
                        int userId1 = AddUser(GroupNewId, account, pwd, UserName, mobile, email);
                    }
                }
                return "";

            }
            catch(Exception ex)
            {
                return "异常：" + ex.Message;
            }
        }

        /// <summary>
        /// Creates each row's group under pid and appends its mapping. It then queries that row's
        /// own descendants from userDB and recurses with the new local ID as their parent.
        /// </summary>
        public void DealChildGroups( string pid,DataTable dt,List<Entity.DataDict> list,out List<Entity.DataDict> groupList)
        {
            string DB = CityServer.Lawer.ConnectionStringManager.GetConnString("userDB");
            // groupList is the same list object as list, so every addition reaches the caller's
            // companyList.
            groupList = list;
            foreach (DataRow row in dt.Rows)
            {
                string name = CityServer.Lawer.DBTool.ToString(row["名称"]);
                string ouId = CityServer.Lawer.DBTool.ToString(row["机构ID"]);
                string remark = CityServer.Lawer.DBTool.ToString(row["备注"]);
                string code = CityServer.Lawer.DBTool.ToString(row["编码"]);

                string OUID = AddOU(pid, name, "", remark) + "";
                Entity.DataDict jb = new Entity.DataDict();
                jb.NODENAME = ouId;
                jb.NODEVALUE = OUID;
                groupList.Add(jb);
                
                // Same code-prefix query as in SyncGroupsAndUserForLocal, run against userDB for
                // this row.
                string sql2 = "select * from flow_groups where 类型 = '1' and 编码 like '" + code + "-%' and 编码 <> '" + code + "'";
                string err;
                DataTable dt2 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql2, DB, out err);
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    // A deep group can be visited both here and from an ancestor's row. AddOU's
                    // name lookup then returns the existing ID and a second mapping entry is
                    // added, while Find keeps using the first.
                    DealChildGroups(OUID, dt2, groupList, out groupList);
                }
            }
        }
    }
}
