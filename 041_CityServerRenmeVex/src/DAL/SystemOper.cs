/*
 * Turns a login token into user profiles and site configurations for the main workflow database
 * and a linked "repairDB" subsystem. The link between them is 子系统用户关联关系表, which maps a main 工号
 * (gonghao) to a subsystem 工号 (wxgonghao). getUserInfo and GetWebSiteConfig both follow main user,
 * then mapping row, then subsystem token, and return main-only results when any link is missing.
 * SyncUserForSonSystem creates the mapping table if needed and fills it for users whose 工号 exists
 * in both databases.
 */
using CityServer.RenmeVex.Model;
using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.Services;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace CityServer.RenmeVex.DAL
{
    public class SystemOper
    {
        public SystemOper()
        {
        }

        /// <summary>
        /// Element 0 is always the main-system user. Element 1 exists only when a mapping row and a
        /// subsystem token are both found.
        /// </summary>
        public List<UserInfoLogin> getUserInfo(string token)
        {
            List<UserInfoLogin> list = new List<UserInfoLogin>();
            // 先获取主系统的用户信息
            string workflowConn = ConnectionStringManager.WorkflowConnectionString;
            UserInfoLogin userInfo = getUserInfoItem(token, workflowConn);

            list.Add(userInfo);

            // 再获取二级子系统的用户信息
            string sql = "select wxgonghao from 子系统用户关联关系表 where gonghao = '" + SqlText(userInfo.loginName) + "'";
            string wxgonghao = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            if (string.IsNullOrWhiteSpace(wxgonghao))
            {
                return list;
            }
            string repairConn = ConnectionStringManager.GetConnString("repairDB");
            sql = "select token from flow_users where 工号 = '" + SqlText(wxgonghao) + "'";
            string err;
            // The subsystem token is read from repairDB and then resolved with the same
            // per-database logic as the main token.
            string wxtoken = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql,repairConn,out err));
            if (string.IsNullOrWhiteSpace(wxtoken))
            {
                return list;
            }

            UserInfoLogin wxUserInfo = getUserInfoItem(wxtoken, repairConn);

            list.Add(wxUserInfo);

            return list;
        }

        /// <summary>
        /// Builds one user from db, which may be either database. Optional columns are probed first
        /// because the flow_users schema can differ between the two databases.
        /// </summary>
        public UserInfoLogin getUserInfoItem(string token, string db)
        {
            UserInfoLogin userInfo = new UserInfoLogin();

            try
            {
                string err = "";
                // 判断表是否有wxid
                bool haswxid = false;
                bool hasddid = false;
                bool hasmark = false;
                bool haspwdSafety = false;
                bool haslvRegion = false;
                // Each optional column found in syscolumns adds a "t1.x ," fragment that slots in
                // before t1.UserImge. For example, wxid and mark alone give "t1.wxid ,t1.mark ,".
                // Missing columns are then filled with "".
                string sqlField = "select count(*) from syscolumns where id=object_id('flow_users') and name = 'wxid'";
                string selField = "";
                if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sqlField, db, out err)) > 0)
                {
                    haswxid = true;
                    selField += "t1.wxid ,";
                }
                sqlField = "select count(*) from syscolumns where id=object_id('flow_users') and name = 'ddid'";
                if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sqlField, db, out err)) > 0)
                {
                    hasddid = true;
                    selField += "t1.ddid ,";
                }
                sqlField = "select count(*) from syscolumns where id=object_id('flow_users') and name = 'mark'";
                if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sqlField, db, out err)) > 0)
                {
                    hasmark = true;
                    selField += "t1.mark ,";
                }
                sqlField = "select count(*) from syscolumns where id=object_id('flow_users') and name = 'pwdSafety'";
                if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sqlField, db, out err)) > 0)
                {
                    haspwdSafety = true;
                    selField += "t1.pwdSafety ,";
                }
                // Region permissions are loaded only when the MAP_REGION_PLAN table exists in this
                // database.
                sqlField = "select count(*) from syscolumns where id=object_id('MAP_REGION_PLAN')";
                if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sqlField, db, out err)) > 0)
                    haslvRegion = true;

                // The join returns one row per group the user belongs to, ordered by 类型, so row 0
                // (the depart) is the group with the lowest 类型. Only users whose 状态 is 正常 match.
                string sql = "select t1.用户ID,t1.名称 as XingMing,t1.EMAIL," + selField + "t1.UserImge ,t1.phone ,t3.机构ID, t3.名称, t3.编码, t3.类型,t1.工号,t1.tokenexpiration from " +
                    "FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID " +
                    "and t1.token = '" + SqlText(token) + "' and t1.状态 = '正常' order by 类型";

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, db, out err);
                // A token that matches no active user leaves no rows, so Rows[0] throws and the
                // catch block rethrows the message.
                DataRow row = dt.Rows[0];
                userInfo.OID = int.Parse(row["用户ID"].ToString());
                userInfo.loginName = row["工号"].ToString();
                userInfo.fullName = row["XingMing"].ToString();
                userInfo.Email = row["EMAIL"].ToString();
                userInfo.DDid = hasddid ? row["ddid"].ToString() : "";
                userInfo.WXid = haswxid ? row["wxid"].ToString() : "";
                userInfo.UserImge = row["UserImge"].ToString();
                userInfo.Mark = hasmark ? row["mark"].ToString() : "";
                userInfo.Phone = row["phone"].ToString();
                userInfo.pwdSafety = haspwdSafety ? row["pwdSafety"].ToString() : "";
                userInfo.depart = new DepartRole { OID = int.Parse(row["机构ID"].ToString()), name = row["名称"].ToString(), code = row["编码"].ToString() };
                userInfo.roles = new List<DepartRole>();
                string tokenexpiration = row["tokenexpiration"].ToString();
                // tokenexpiration is compared with Utils.ToMilliseconds1970 of the current time.
                // An empty value never expires; any stored value below the current count throws.
                if (!string.IsNullOrEmpty(tokenexpiration))
                {
                    //如果过时了
                    if (double.Parse(tokenexpiration) < Utils.ToMilliseconds1970(DateTime.Now))
                    {
                        throw new Exception("登录已失效，请重新登录");
                    }
                }
                // Every joined row becomes a role, including the one already used as depart.
                foreach (DataRow drole in dt.Rows)
                {
                    DepartRole odepart = new DepartRole();
                    odepart.OID = int.Parse(drole["机构ID"].ToString());
                    odepart.name = drole["名称"].ToString();
                    odepart.code = drole["编码"].ToString();
                    userInfo.roles.Add(odepart);
                }
                if (haslvRegion)
                {
                    userInfo.regions = new List<RegionPower>();
                    // OID is an int, so it goes into the SQL as a number. With the LEFT JOIN, a
                    // contact row without a plan gives DBNull columns, whose ToString yields "".
                    string regionSql = $@"SELECT m.*  FROM REGION_USER_CONTACT r
                                                                LEFT JOIN MAP_REGION_PLAN m
                                                                    ON r.planID = m.ID
                                                                WHERE r.userID = {userInfo.OID}";
                    DataTable regionDt = DataBaseHelper.ExecuteDataTable(regionSql, db, out err);
                    foreach (DataRow drow in regionDt.Rows)
                    {
                        RegionPower judRegion = new RegionPower();
                        judRegion.mapName = drow["mapName"].ToString();
                        judRegion.regionRange = drow["regionRange"].ToString();
                        userInfo.regions.Add(judRegion);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is carried on, so callers see the original text but not the
                // original exception type.
                throw new Exception(e.Message);
            }
            return userInfo;
        }

        /// <summary>
        /// Gives back the main system's configurations, followed by the first configuration of the
        /// subsystem when the user is linked. Any failure is rethrown with its message only.
        /// </summary>
        public List<WebSiteConfig> GetWebSiteConfig(string client, string token, string isShowAllMenu)
        {
            try
            {
                List<WebSiteConfig> list = new List<WebSiteConfig>();
                string repairConn = ConnectionStringManager.GetConnString("repairDB");
                // The subsystem address and client name come from the 维修子系统配置 dictionary. A
                // missing node makes Find return null, so reading NODEVALUE throws.
                List<DataDict> dicts = WorkFlowSupport.getDataDict("维修子系统配置");
                string ip = dicts.Find(item => item.NODENAME == "IP").NODEVALUE;
                string sonClient = dicts.Find(item => item.NODENAME == "client").NODEVALUE;
                string sql = "select 工号 from flow_users where token = '" + SqlText(token) + "'";
                string gonghao = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                string err;
                // The REST result is serialized and read back as WebSiteConfig, converting it to
                // this list's element type.
                string configJson = JsonConvert.SerializeObject(new REST().GetWebSiteConfigList(client, token, isShowAllMenu, out err));
                List<WebSiteConfig> mainList = JsonConvert.DeserializeObject<List<WebSiteConfig>>(configJson);
                list.AddRange(mainList);

                // 获取子系统关联的工号
                string wxgonghao = DBTool.ToString(DataBaseHelper.ExecuteScalar("select wxgonghao from 子系统用户关联关系表 where gonghao = '" + SqlText(gonghao) + "'"));
                if (string.IsNullOrWhiteSpace(wxgonghao))
                {
                    return list;
                }
                string otherToken = DBTool.ToString(DataBaseHelper.ExecuteScalar("select token from flow_users where 工号 = '" + SqlText(wxgonghao) + "'", repairConn, out err));
                // Logs only whether a subsystem token exists, masking its value.
                CityServer.LogManager.Logger.Append(DateTime.Now, "子系统升级", "CityServer.RenmeVex.dll", 0, "info", "otherToken:" + (string.IsNullOrWhiteSpace(otherToken) ? "" : "******"), DBTool.GetClientIP());
                if (string.IsNullOrWhiteSpace(otherToken))
                {
                    // A subsystem user without a token gets a new 32-hex-digit GUID (format "N")
                    // written to repairDB, so the request below can authenticate.
                    otherToken = Guid.NewGuid().ToString("N");
                    DataBaseHelper.ExecuteNonQuery("update flow_users set token ='" + otherToken + "' where 工号 = '" + SqlText(wxgonghao) + "'", repairConn, out err);
                }

                // 请求子系统的网站配置
                string url = ip + "CityInterface/rest/services.svc/GetWebSiteConfig?client=" + sonClient + "&token=" + otherToken;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                string result;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    result = reader.ReadToEnd();
                }
                CityServer.LogManager.Logger.Append(DateTime.Now, "子系统升级", "CityServer.RenmeVex.dll", 0, "info", "获取的巡检子系统的值:" + result, DBTool.GetClientIP());
                List<WebSiteConfig> sonList = JsonConvert.DeserializeObject<List<WebSiteConfig>>(result);
                // Only the first subsystem entry is added. An empty or null response list throws
                // here.
                list.Add(sonList[0]);
                return list;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Failures are reported through statusCode "1000" and errMsg rather than thrown, so
        /// callers must check the returned status.
        /// </summary>
        public Status SyncUserForSonSystem()
        {
            Status status = new Status();
            try
            {
                string repairConn = ConnectionStringManager.GetConnString("repairDB");
                // Existence check and creation use the default connection, the same one
                // getUserInfo reads the mapping from.
                if (!DataBaseHelper.ExistTable("子系统用户关联关系表"))
                {
                    string createSql = "CREATE TABLE [dbo].[子系统用户关联关系表](\r\n" +
                        "\t                                [ID] [int] IDENTITY(1,1) NOT NULL,\r\n" +
                        "\t                                [gonghao] [varchar](50) NULL,\r\n" +
                        "\t                                [wxgonghao] [varchar](50) NULL,\r\n" +
                        "\t                                [名称] [varchar](50) NULL,\r\n" +
                        "                                    CONSTRAINT [PK_子系统用户关联关系表] PRIMARY KEY CLUSTERED \r\n" +
                        "                                    ([ID] ASC )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, \r\n" +
                        "                                    IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
                        "                                    ) ON [PRIMARY] ";
                    DataBaseHelper.ExecuteNonQuery(createSql);
                }
                // Only users with no mapping row are considered, so repeated runs never add a
                // second row for a user who already has one.
                string sql = "select * from flow_users A where not exists (select 1 from 子系统用户关联关系表 B where A.工号 = B.gonghao)";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow row in dt.Rows)
                {
                    string gonghao = DBTool.ToString(row["工号"]);
                    string userSql = "select 用户ID from flow_users where 工号 = '" + SqlText(gonghao) + "'";
                    string err;
                    // A user is mapped only when the same 工号 exists in repairDB. gonghao and
                    // wxgonghao are then stored with the same value.
                    if (DataBaseHelper.GetRecordCount(userSql, repairConn, out err) > 0)
                    {
                        string insertSql = "insert into 子系统用户关联关系表([gonghao],[wxgonghao],[名称]) values('" + SqlText(gonghao) + "','" + SqlText(gonghao) + "', '" + SqlText(DBTool.ToString(row["名称"])) + "')";
                        DataBaseHelper.ExecuteNonQuery(insertSql);
                    }
                }
            }
            catch (Exception e)
            {
                status.statusCode = "1000";
                status.errMsg = "异常：" + e.Message;
            }
            return status;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. A null value comes back as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
