/*
 * Gates WCF REST operations behind a cookie-based login check and maintains the cookies that carry
 * it. StartVerification runs its checks in order: the switches from GetAuCheck, the Referer
 * against the allowed publish hosts, the base64 JSON authorizationID cookie, a per-service
 * permission query when the ServiceCheckList table exists, and then the idle timeout. It throws an
 * exception with an error-N message at the first failure. On success it reissues the
 * authorizationID cookie stamped with the current time, so the timeout counts from the last
 * verified request. Every method reads or writes WebOperationContext.Current, so each must run
 * inside a web operation call.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.Lawer;

namespace CityServer.Lawer
{
    public class AuthorizationOper
    {
        /// <summary>
        /// Once a lookup finds the ServiceCheckList table, this stays true for the life of the
        /// process; while it is false, the table is looked up again on every verified request.
        /// </summary>
        private static bool ServiceChecked = false;

        /// <summary>
        /// 权限认证
        /// </summary>
        /// <param name="operationName"></param>
        public static void StartVerification(string operationName, string dllName)
        {
            //1.先判断认证系统是否开启了认证，如果没有开启，则不进行任何处理的操作。
            AuCheck auInfo = GetAuCheck();
            // With checking off, which is also the default when OMSConfig.txt is missing or
            // unreadable, every request passes without any header being read.
            if (!auInfo.auIDCheck) return;

            //2.开启了认证，进行相关获取值的操作
            //2.1判断发布IP是否符合要求（当出现空缺的时候就可以不再进行判断）
            string referer = WebOperationContext.Current.IncomingRequest.Headers.Get("Referer");
            if (string.IsNullOrWhiteSpace(referer)) throw new System.Exception("error-1：非法访问！");
            if (!string.IsNullOrEmpty(auInfo.publishIP))
            {
                bool isLgeal = false;
                foreach (string ip in auInfo.publishIP.Split(','))
                {
                    if (referer.StartsWith("http://" + ip)) isLgeal = true;
                }
                if (!isLgeal) throw new System.Exception("error-2：非法访问！");
            }

            //2.2判断是否具备操作该服务的权限
            string authorizationID = "";
            string headerCookie = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Cookie];
            // The cookie header is a ';'-separated list, and the first segment containing
            // authorizationID= is the one used.
            if (string.IsNullOrEmpty(headerCookie) || headerCookie.Split(';').ToList().Find(item => item.Trim().Contains("authorizationID=")) == null)
                throw new Exception("error-3：权限不足，无法访问！");
            // 找到我们期望的，包含“authorizationID”的cookie片段
            string authorizationIDStr = headerCookie.Split(';').ToList().Find(item => item.Trim().Contains("authorizationID="));
            // Everything after the key is the value: the segment " authorizationID=eyJ..." gives
            // "eyJ...".
            authorizationID = authorizationIDStr.Substring(authorizationIDStr.IndexOf("authorizationID=") + "authorizationID=".Length);
            if (string.IsNullOrEmpty(authorizationID)) throw new Exception("error-4：权限不足，无法访问！");
            AuthorizationInfo authorizationInfo = null;
            try
            {
                // The value must be base64 of UTF-8 JSON in the AuthorizationInfo shape; any
                // decode or parse failure becomes error-5.
                byte[] bytes = Convert.FromBase64String(authorizationID);
                authorizationInfo = JsonConvert.DeserializeObject<AuthorizationInfo>(Encoding.UTF8.GetString(bytes));
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("error-5：权限不足，无法访问！");
            }

            //判断是否开启了服务级别的权限控制
            if (!ServiceChecked)
            {
                ServiceChecked = DataBaseHelper.ExistTable("ServiceCheckList");
            }
            if (ServiceChecked)//开启了服务级别的权限控制
            {
                // Maps the assembly name to the service path used in ServiceCheckList:
                // "CityServer.Services" gives services.svc, and "CityServer.MapServer" gives
                // services/mapserver.svc from the second dot-separated segment.
                dllName = dllName == "CityServer.Services" ? "services.svc" : $"services/{dllName.Split('.')[1].ToLower()}.svc";
                
                //以下需要参考服务的命名规范
                string methodName = WebOperationContext.Current.GetUriTemplate(operationName).ToString().Split('?')[0].ToLower();
                // Single quotes are doubled so the user name stays inside the SQL string literal.
                string safeUserName = (authorizationInfo.userName ?? "").Replace("'", "''");

                // Counts entries for this service URL that the user may reach. A URL of '/' is
                // open to every user. Otherwise the user, matched by 工号 with status 正常, must
                // belong through FLOW_USER_ROLE to an organisation holding a type-2 group
                // (excluding names starting 站点_ or 地图_) whose SYSPURVIEW grants a webgis menu
                // node. That node's PAGEURL must end with '/'+url or contain url followed by '|'.
                string sql = $@"select count(*) from ServiceCheckList t1
                                where LOWER(t1.serviceUrl) = 'cityinterface/rest/{dllName}/{methodName}'
                                and (
	                                exists (
		                                select 0 from (
			                                select * from SYSMENUTREE 
			                                where NODEID in
			                                (
				                                select RESID from SYSPURVIEW where ROLECODE in
				                                (
					                                select 编码 
					                                from FLOW_GROUPS
					                                where 类型 = 2
					                                and 名称 not like '站点[_]%'
					                                and 名称 not like '地图[_]%'                                            
					                                and 机构ID in
					                                (
						                                select 机构ID from FLOW_USER_ROLE
						                                where 用户ID in
						                                (
							                                select 用户ID from FLOW_USERS
							                                where 工号 = '{safeUserName}'
							                                and 状态 = '正常'
						                                )
					                                )
				                                )
			                                )
			                                and VISIBLE = 'webgis'
		                                )t2
		                                where (t2.PAGEURL like '%[/]' + t1.url or t2.PAGEURL like '%' + t1.url + '[|]%')
	                                )
	                                or t1.url = '/'
                                )";
                //弹出错误信息
                if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql)) <= 0)
                {
                    throw new Exception("error-6：权限不足，无法访问！");
                }
            }

            try
            {
                // auInfo.time is the idle limit in minutes, compared in the same
                // Utils.ToMilliseconds1970 units that AddAuthorizationCookie stamps. With time
                // "30", a cookie stamped at 10:00 and a request at 10:31 give now-minus-30 =
                // 10:01, which is later, so the request is expired.
                if (!string.IsNullOrEmpty(auInfo.time)
                    && Utils.ToMilliseconds1970(DateTime.Now.AddMinutes(-System.Convert.ToInt32(auInfo.time))) > Convert.ToDouble(authorizationInfo.time))
                {
                    AddExpiredCookie();
                    throw new Exception("error-7：登录超时，请重新登录！");
                }
                // Reissuing the cookie on every success slides the timeout window forward.
                AddAuthorizationCookie(authorizationInfo.userName);
                RemoveExpiredCookie();
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including the error-7 timeout, is rethrown as
                // error-8, with the decoded cookie and the inner message appended.
                throw new Exception("error-8：权限不足，无法访问！" + JsonConvert.SerializeObject(authorizationInfo) + " [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// 在响应字节里面加入cookie
        /// </summary>
        /// <param name="username"></param>
        public static void AddAuthorizationCookie(string username)
        {
            AuCheck auInfo = GetAuCheck();
            if (!auInfo.auIDCheck) return;

            // Same JSON shape that StartVerification decodes, with the time stamped by the same
            // function it later compares against.
            AuthorizationInfo authorizationInfo = new AuthorizationInfo()
            {
                ip = Utils.GetClientIP(),
                userName = username,
                time = Utils.ToMilliseconds1970(DateTime.Now).ToString()
            };
            byte[] bytes = Encoding.Default.GetBytes(JsonConvert.SerializeObject(authorizationInfo));
            string authorizationID = Convert.ToBase64String(bytes);
            // Set replaces any Set-Cookie value already on the response, and HttpOnly keeps the
            // cookie away from page script.
            WebOperationContext.Current.OutgoingResponse.Headers.Set(HttpResponseHeader.SetCookie, "authorizationID=" + authorizationID + ";Path=/; HttpOnly");
        }

        public static void AddExpiredCookie()
        {
            // Add appends rather than replaces; this expired=1 marker is what RemoveExpiredCookie
            // later clears once a request verifies.
            WebOperationContext.Current.OutgoingResponse.Headers.Add(HttpResponseHeader.SetCookie, "expired=1;Path=/;");
        }
        public static void RemoveExpiredCookie()
        {
            RemoveCookie("expired");
        }
        public static void RemoveSessionIdCookie()
        {
            RemoveCookie("sessionId");
        }
        public static void RemoveCookie(string cookieName = "authorizationID")
        {
            //移除cookie的过程确实是在Response对象上增加了一个cookie，这个cookie的过期时间设定为过去的某个时间，比如一天前。
            var expires = DateTime.Now;
            //响应头中附加Cookie的信息设定为昨日时间意味着告知浏览器立即删除cookie。这样就可以移除cookie了。
            expires = expires.AddDays(-1);
            // "r" gives the RFC1123 date form expected by the Expires attribute.
            string expireStr = expires.ToString("r");
            string headerCookie = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Cookie];
            // The deleting header is emitted only when the request actually carries a segment
            // containing the cookie name followed by '='.
            if (!string.IsNullOrEmpty(headerCookie) && headerCookie.Split(';').ToList().Find(item => item.Trim().Contains(cookieName+"=")) != null)
            {
                WebOperationContext.Current.OutgoingResponse.Headers.Set(HttpResponseHeader.SetCookie, cookieName+"=;Expires=" + expireStr + ";Path=/");
            }
        }

        
        /// <summary>
        /// 获取开关参数
        /// </summary>
        /// <returns></returns>
        public static AuCheck GetAuCheck()
        {
            AuCheck auCheck = new AuCheck();
            // Defaults are checking off and a 30-minute timeout; they are returned when the file
            // is missing or fails to parse.
            auCheck.time = "30";
            string file = AppHome.ConfigCenter + $"\\{AppConfigXml.SolutionName}\\OMS\\OMSConfig.txt";

            if (File.Exists(file))
            {
                try
                {
                    // A parsed file replaces every default, so a file without a time field leaves
                    // time null, and StartVerification then skips the timeout check.
                    AuCheck auData = JsonConvert.DeserializeObject<AuCheck>(File.ReadAllText(file, Encoding.UTF8));
                    return auData;
                }
                catch (System.Exception ex)
                {
                    return auCheck;
                }

            }
            return auCheck;
        }
    }
}
