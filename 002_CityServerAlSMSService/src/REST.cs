/*
 * Exposes SMS sending as WCF REST GET endpoints and turns each call into a Status reply. The case
 * and event endpoints create a ShortMessageService and copy its out status code and message into
 * the reply. The two login endpoints first resolve one phone number from the FLOW_USERS table,
 * either by phone or by login name. They then generate a four-digit code with
 * ShortMessageService.CreateValidateCode and pass it to SendSmsVerificationCode, which sends the
 * code and caches it. Empty input answers with 1001 and lookup problems with 1002 or 1003.
 */
using CityServer.AlSMSService.Model;
using CityServer.Lawer;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.AlSMSService
{
    /// <summary>
    /// All inputs travel in the query string, so each UriTemplate placeholder must match a
    /// parameter name of its method. Every operation is also marked with CityOperationInterceptor
    /// at AllAccess.
    /// </summary>
    [ServiceContract(Namespace = "http://www.cityplatform.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 发送工单办理信息
        /// </summary>
        /// <param name="phoneNumbers">发送的手机号</param>
        /// <param name="caseno">工单编号</param>
        /// <param name="processname">流程名称</param>
        /// <param name="nodename">节点名称</param>
        /// <param name="assignor">派单人</param>
        /// <param name="time">派单时间</param>
        /// <returns>服务器响应，响应码0000为成功，其他为失败</returns>        
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/SendOutCaseInfo?phoneNumbers={phoneNumbers}&caseno={caseno}&processname={processname}&nodename={nodename}&assignor={assignor}&time={time}")]
        [CityOperationInterceptor(InterceptionType.AllAccess)]
        Status SendOutCaseInfo(string phoneNumbers, string caseno, string processname, string nodename, string assignor, string time);

        /// <summary>
        /// 发送事件办理信息
        /// </summary>
        /// <param name="phoneNumbers">发送手机号</param>
        /// <param name="eventcode">编号</param>
        /// <param name="eventname">名称</param>
        /// <param name="reportr">上报人</param>
        /// <param name="reporttime">上报时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/SendOutEventInfo?phoneNumbers={phoneNumbers}&eventcode={eventcode}&eventname={eventname}&reportr={reportr}&reporttime={reporttime}")]
        [CityOperationInterceptor(InterceptionType.AllAccess)]
        Status SendOutEventInfo(string phoneNumbers, string eventcode, string eventname, string reportr, string reporttime);

        /// <summary>
        /// 给指定手机发送验证码短信用于登陆（是手机表中有的指定号码）
        /// </summary>
        /// <param name="phoneNumber">手机号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/SendSmsVerificationCodeForLogin?phoneNumber={phoneNumber}")]
        [CityOperationInterceptor(InterceptionType.AllAccess)]
        Status SendSmsVerificationCodeForLogin(string phoneNumber);

        /// <summary>
        /// 通过登录名给绑定的手机号发送验证码短信（用于登陆）
        /// <param name="loginName">登录名</param>
        /// </summary>

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/SendSmsVerificationCodeForLoginByUserName?loginName={loginName}")]
        [CityOperationInterceptor(InterceptionType.AllAccess)]
        Status SendSmsVerificationCodeForLoginByUserName(string loginName);
    }

    /// <summary>
    /// Keeps no state between calls: each call creates its own ShortMessageService, which reloads
    /// the SMS configuration from the database every time.
    /// </summary>
    public class REST : IREST
    {
        public Status SendOutCaseInfo(string phoneNumbers, string caseno, string processname, string nodename, string assignor, string time)
        {
            Status status = new Status();
            // These defaults are replaced, because the service method assigns both out values on
            // every return path; a successful send leaves them at 0000 and empty.
            string statusCode = "0000";
            string errMsg = "";
            ShortMessageService shortMessageService = new ShortMessageService();
            shortMessageService.SendOutCaseInfo(phoneNumbers, caseno, processname, nodename, assignor, time, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Same pattern as SendOutCaseInfo, but the service reads the event SMS configuration group
        /// and template model.
        /// </summary>
        public Status SendOutEventInfo(string phoneNumbers, string eventcode, string eventname, string reportr, string reporttime)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ShortMessageService shortMessageService = new ShortMessageService();
            shortMessageService.SendOutEventInfo(phoneNumbers, eventcode, eventname, reportr, reporttime, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        public Status SendSmsVerificationCodeForLogin(string phoneNumber)
        {
            // Empty or whitespace input is rejected before any database access.
            if (string.IsNullOrWhiteSpace(phoneNumber))
                return new Status("1001", "手机号码不能为空");

            // Only accounts whose 状态 column is 正常 are counted; single quotes in the number are
            // doubled so they stay inside the SQL string literal.
            string sql = string.Format("SELECT COUNT(*) FROM FLOW_USERS WHERE PHONE = '{0}' AND 状态 = '正常'", phoneNumber.Replace("'", "''"));
            string errMsg = "";
            object obj = DataBaseHelper.ExecuteScalar(sql, out errMsg);
            // A non-empty errMsg from DataBaseHelper means the query failed, and its text becomes
            // the 1002 message.
            if (!string.IsNullOrWhiteSpace(errMsg))
                return new Status("1002", errMsg);

            int count = 0;

            // Because of short-circuit evaluation, count is converted only when obj is not null; a
            // null result and a count of 0 both mean the number is unregistered.
            if (obj == null || (count = DBTool.ToInt(obj)) < 1)
                return new Status("1002", "该手机号未注册");
            // A count of 2 or more stops here, so a code is sent only when exactly one active
            // account matched.
            if (count > 1)
                return new Status("1002", "检测到该手机号绑定了多个账号，请联系管理员");

            // Produces four digits, each equally likely, with leading zeros kept. Sending, logging
            // and caching happen in SendSmsVerificationCode, whose Status is returned unchanged.
            string verificationCode = ShortMessageService.CreateValidateCode(4);
            return new ShortMessageService().SendSmsVerificationCode(phoneNumber, verificationCode);
        }
        public Status SendSmsVerificationCodeForLoginByUserName(string loginName)
        {
            // Same empty check as the phone path, with its own message.
            if (string.IsNullOrWhiteSpace(loginName))
                return new Status("1001", "用户名不能为空");

            // The using block disposes the connection on every return, including the early returns
            // inside the try.
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                try
                {
                    connection.Open();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        //进行参数化查询，这样就避免了SQL注入的风险，同时
                        //也让代码看着比较清晰明了，提高了代码的可读性
                        command.CommandText = "select PHONE from flow_users where 工号 = @loginName";
                        command.Parameters.AddWithValue("@loginName", loginName);
                        // No 状态 condition is applied here, and only the first returned row is
                        // read.
                        SqlDataReader reader = command.ExecuteReader();
                        // An unknown login name gives 1003, the same code the catch block uses.
                        if (!reader.Read())
                        {
                            return new Status("1003", "手机号查询失败");
                        }
                        // A DBNull PHONE becomes an empty string, which the next check turns into
                        // 1002.
                        string phoneNumber = reader["PHONE"].ToString();
                        if (string.IsNullOrWhiteSpace(phoneNumber))
                        {
                            return new Status("1002", "获取当前用户的手机号码失败，请确定该用户是否绑定手机！");
                        }
                        String strCode = ShortMessageService.CreateValidateCode(4);
                        Status status = new ShortMessageService().SendSmsVerificationCode(phoneNumber, strCode);
                        return status;
                    }
                }
                catch (Exception)
                {
                    // Any exception inside the try, whether from opening, querying or sending, is
                    // reported as this same lookup failure, and its details are dropped.
                    return new Status("1003", "手机号查询失败");
                }
            }
        }

    }
}
