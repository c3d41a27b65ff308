/*
 * Sends template SMS messages through the Alibaba Cloud SMS API using the Aliyun core SDK. Each
 * public send method first loads a named configuration group from the SYSDATADICTIONARY table with
 * LoadSmsApiConfig and serializes its own parameter model to JSON as the template parameters. It
 * then hands both to SendSMS, which builds the SendSms request and maps the response or exception
 * to a Status code. The case, event and alarm senders report through out parameters and log
 * failures. The verification sender returns a Status and, only after a successful send, caches the
 * code under the phone number for five minutes.
 */
#region using

using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs.Core.Profile;
using CityServer.AlSMSService.Model;
using CityServer.Lawer;
using CityServer.Lawer.Redis;
using CityServer.LogManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;

#endregion using

namespace CityServer.AlSMSService
{
    public class ShortMessageService
    {
        /// <summary>
        /// Returns 0000 only when the response JSON has Code equal to OK; any other Code gives 1000
        /// with that code in the message. SDK server errors, client errors and all other exceptions
        /// give 1001, 1002 and 1003 with the exception message. A response without a Code field
        /// leaves code_token null, so the ToString call throws and is reported as 1003.
        /// LoadSmsApiConfig also uses 1001, for configuration problems.
        /// </summary>
        public static Status SendSMS(SmsApiConfig smsApiConfig, SendSmsRequest sendSmsRequest)
        {
            //初始化ascClient需要的几个参数
            IClientProfile profile = DefaultProfile.GetProfile("", smsApiConfig.AccessKeyId, smsApiConfig.AccessKeySecret);
            DefaultAcsClient client = new DefaultAcsClient(profile);
            // The profile, client and request are built before the try, so the catch blocks cover
            // only the call itself and the parsing of the response.
            CommonRequest request = CreateRequest(sendSmsRequest);
            try
            {
                CommonResponse response = client.GetCommonResponse(request);
                string responseString = System.Text.Encoding.Default.GetString(response.HttpResponse.Content);
                JToken code_token = JObject.Parse(responseString)["Code"];
                string code = code_token.ToString();
                // The comparison is exact and case-sensitive, so any other Code text counts as a
                // failure.
                if (code == "OK")
                    return new Status("0000", "");
                else
                    return new Status("1000", string.Format("状态码 {0}", code));
            }
            catch (ServerException e)
            {
                return new Status("1001", e.Message);
            }
            catch (ClientException e)
            {
                return new Status("1002", e.Message);
            }
            catch (Exception ex)
            {
                return new Status("1003", ex.Message);
            }
        }

        /// <summary>
        /// Builds a POST to the SendSms action with all four fields sent as query parameters.
        /// TemplateParam carries the JSON whose keys fill the variables of the configured template.
        /// </summary>
        private static CommonRequest CreateRequest(SendSmsRequest sendSmsRequest)
        {
            CommonRequest request = new CommonRequest();
            request.Method = MethodType.POST;
            request.Domain = "dysmsapi.aliyuncs.com";
            request.Version = "2017-05-25";
            request.Action = "SendSms";
            request.AddQueryParameters("PhoneNumbers", sendSmsRequest.PhoneNumbers);
            request.AddQueryParameters("SignName", sendSmsRequest.SignName);
            request.AddQueryParameters("TemplateCode", sendSmsRequest.TemplateCode);
            request.AddQueryParameters("TemplateParam", sendSmsRequest.TemplateParam);
            return request;
        }

        /// <summary>
        /// Reads the child rows of the dictionary node named smsConfigName and maps their
        /// NODENAME/NODEVALUE pairs onto an SmsApiConfig. On any failure it returns null with
        /// statusCode 1001 and a message; otherwise every one of the four values is non-blank.
        /// </summary>
        public static SmsApiConfig LoadSmsApiConfig(string smsConfigName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A null name is queried as an empty string, and quotes are doubled to keep the name
            // inside the literal. The subquery finds the group node and the outer query selects
            // its children.
            string sql = string.Format("select * from SYSDATADICTIONARY where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '{0}')", (smsConfigName ?? "").Replace("'", "''"));
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // The errMsg from DataBaseHelper is passed through unchanged as the caller's message.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }
            // Both an unknown group name and a group with no children end up here.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg = string.Format("缺少'{0}'配置", smsConfigName);
                return null;

            }
            string accessKeyId = "";
            string accessKeySecret = "";
            string SignName = "";
            string TemplateCode = "";
            foreach (DataRow dr in dt.Rows)
            {
                string NODENAME = DBTool.ToString(dr["NODENAME"]);
                string NODEVALUE = DBTool.ToString(dr["NODEVALUE"]);
                // Names are matched case-sensitively and unknown names are ignored; if a name
                // repeats, the last row read wins. The dictionary key accessSecret fills
                // AccessKeySecret.
                switch (NODENAME)
                {
                    case "accessKeyId":
                        accessKeyId = NODEVALUE;
                        break;
                    case "accessSecret":
                        accessKeySecret = NODEVALUE;
                        break;
                    case "SignName":
                        SignName = NODEVALUE;
                        break;
                    case "TemplateCode":
                        TemplateCode = NODEVALUE;
                        break;
                    default:
                        break;
                }

            }
            // The values are checked in this order, so only the first missing one is reported; for
            // example, a group lacking both accessKeyId and SignName reports only accessKeyId.
            if (string.IsNullOrWhiteSpace(accessKeyId))
            {
                statusCode = "1001";
                errMsg = "请在运维数据字段中配置 accessKeyId！";
                return null;
            }
            if (string.IsNullOrWhiteSpace(accessKeySecret))
            {
                statusCode = "1001";
                errMsg = "请在运维数据字段中配置 accessSecret！";
                return null;
            }
            if (string.IsNullOrWhiteSpace(SignName))
            {
                statusCode = "1001";
                errMsg = "请在运维数据字段中配置 SignName！";
                return null;
            }
            if (string.IsNullOrWhiteSpace(TemplateCode))
            {
                statusCode = "1001";
                errMsg = "请在运维数据字段中配置 TemplateCode！";
                return null;
            }
            return new SmsApiConfig { AccessKeyId = accessKeyId, AccessKeySecret = accessKeySecret, SignName = SignName, TemplateCode = TemplateCode };
        }

        public void SendOutCaseInfo(string phoneNumbers, string caseno, string processname, string nodename, string assignor, string time, out string statusCode, out string errMsg)
        {

            statusCode = "0000";
            errMsg = "";
            // These out values replace the defaults above, so a configuration failure reaches the
            // caller unchanged and is not logged. A successful send then leaves 0000 and an empty
            // message.
            SmsApiConfig smsApiConfig = LoadSmsApiConfig("工单办理短信服务配置", out statusCode, out errMsg);
            if (smsApiConfig == null)
                return;

            // Json.NET writes these public fields under their own names, e.g.
            // {"caseno":"A1","processname":...}, so renaming a field changes the key the template
            // receives.
            InfoParamModel paramModel = new InfoParamModel
            {
                caseno = caseno,
                processname = processname,
                nodename = nodename,
                assignor = assignor,
                time = time
            };
            SendSmsRequest sendSmsRequest = new SendSmsRequest
            {
                SignName = smsApiConfig.SignName,//签名名称
                TemplateCode = smsApiConfig.TemplateCode,//模板code
                PhoneNumbers = phoneNumbers,//手机号
                TemplateParam = JsonConvert.SerializeObject(paramModel)
            };
            Status status = SendSMS(smsApiConfig, sendSmsRequest);
            // On failure the code copied out is one of SendSMS's 1000 to 1003; the message is
            // prefixed and the failure is logged.
            if (!status.IsSuccess())
            {
                statusCode = status.statusCode;
                errMsg = "短信发送失败，" + status.errMsg;
                Logger.Append(DateTime.Now, "SendOutInfo", "CityServer.AlSMSService", 0, "短信发送", "错误信息：" + errMsg, "");
            }

        }

        /// <summary>
        /// 发送事件详情信息
        /// </summary>
        /// <param name="phoneNumbers">发送的手机号</param>
        /// <param name="eventcode">编号</param>
        /// <param name="eventname">名称</param>
        /// <param name="reportr">上报人</param>
        /// <param name="reporttime">上报时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        public void SendOutEventInfo(string phoneNumbers, string eventcode, string eventname, string reportr, string reporttime, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Same flow as SendOutCaseInfo, using the event configuration group and model; its
            // failure log uses the same SendOutInfo source name.
            SmsApiConfig smsApiConfig = LoadSmsApiConfig("事件办理短信服务配置", out statusCode, out errMsg);
            if (smsApiConfig == null)
                return;

            eventInfoParamModel paramModel = new eventInfoParamModel
            {
                eventcode = eventcode,
                eventname = eventname,
                reportr = reportr,
                reporttime = reporttime
            };
            SendSmsRequest sendSmsRequest = new SendSmsRequest
            {
                SignName = smsApiConfig.SignName,//签名名称
                TemplateCode = smsApiConfig.TemplateCode,//模板code
                PhoneNumbers = phoneNumbers,//手机号
                TemplateParam = JsonConvert.SerializeObject(paramModel)
            };
            Status status = SendSMS(smsApiConfig, sendSmsRequest);
            if (!status.IsSuccess())
            {
                statusCode = status.statusCode;
                errMsg = "短信发送失败，" + status.errMsg;
                Logger.Append(DateTime.Now, "SendOutInfo", "CityServer.AlSMSService", 0, "短信发送", "错误信息：" + errMsg, "");
            }
        }

        /// <summary>
        /// 发送验证码短信（用于登陆）
        /// </summary>
        /// <param name="phoneNumber">手机号</param>
        /// <param name="verificationCode">验证码</param>
        /// <returns></returns>
        public Status SendSmsVerificationCode(string phoneNumber, string verificationCode)
        {
            string statusCode = "0000";
            string errMsg = "";
            // The value is in minutes and is used both as validityPeriod in the template and as
            // the cache expiry, so the text and the expiry stay in step.
            int validityPeriod = 5;
            SmsApiConfig smsApiConfig = LoadSmsApiConfig("验证码短信服务参数", out statusCode, out errMsg);
            // A configuration failure returns the LoadSmsApiConfig code and message, e.g. 1001,
            // and is not logged.
            if (smsApiConfig == null)
                return new Status(statusCode, errMsg);
            // For the code 0718 this serializes as {"code":"0718","validityPeriod":5}.
            SmsVerificationCode smsVerificationCode = new SmsVerificationCode
            {
                code = verificationCode,
                validityPeriod = validityPeriod
            };
            SendSmsRequest sendSmsRequest = new SendSmsRequest
            {
                SignName = smsApiConfig.SignName,//签名名称
                TemplateCode = smsApiConfig.TemplateCode,//模板code
                PhoneNumbers = phoneNumber,//手机号
                TemplateParam = JsonConvert.SerializeObject(smsVerificationCode)
            };
            Status status = SendSMS(smsApiConfig, sendSmsRequest);
            if (!status.IsSuccess())
            {
                // The log receives the unprefixed SDK message, while the returned Status carries
                // the prefixed one.
                Logger.Append(DateTime.Now, "SendOutInfo", "CityServer.AlSMSService", 0, "短信发送", "错误信息：" + status.errMsg, "");
                status.errMsg = "短信发送失败，" + status.errMsg;
                return status;
            }
            // Reached only after a successful send, so a failed send writes nothing to the cache.
            // The key uses the phone number exactly as passed in.
            Cache.InsertT("SmsVerificationCode_Login_" + phoneNumber, verificationCode, DateTime.Now.AddMinutes(validityPeriod));
            return status;
        }
        public void SendScadaAlarmInfo(string phoneNumbers, string alarmCount, string alarmStation, string alarmSensor, string alarmTime, string alarmState, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Same out-parameter flow as SendOutCaseInfo, using the monitoring alarm configuration
            // group; the alarm values reach the template as the strings given.
            SmsApiConfig smsApiConfig = LoadSmsApiConfig("监测报警短信服务参数配置", out statusCode, out errMsg);
            if (smsApiConfig == null)
                return;

            scadaAlarmParamModel paramModel = new scadaAlarmParamModel
            {
                alarmCount = alarmCount,
                alarmStation = alarmStation,
                alarmSensor = alarmSensor,
                alarmState = alarmState,
                alarmTime = alarmTime
            };
            SendSmsRequest sendSmsRequest = new SendSmsRequest
            {
                SignName = smsApiConfig.SignName,//签名名称
                TemplateCode = smsApiConfig.TemplateCode,//模板code
                PhoneNumbers = phoneNumbers,//手机号
                TemplateParam = JsonConvert.SerializeObject(paramModel)
            };
            Status status = SendSMS(smsApiConfig, sendSmsRequest);
            if (!status.IsSuccess())
            {
                statusCode = status.statusCode;
                errMsg = "短信发送失败，" + status.errMsg;
                Logger.Append(DateTime.Now, "SendOutInfo", "CityServer.AlSMSService", 0, "短信发送", "错误信息：" + errMsg, "");
            }
        }

        /// <summary>
        /// Builds a string of length random decimal digits from a cryptographic generator, using
        /// one accepted byte per digit; a length of 0 returns an empty string.
        /// </summary>
        public static string CreateValidateCode(int length)
        {
            StringBuilder str = new StringBuilder();
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[1];
                for (int i = 0; i < length; i++)
                {
                    // Only bytes 0 to 249 are kept, which gives 25 byte values per digit, so every
                    // digit is equally likely; for example, 252 is drawn again and 137 gives 7.
                    do
                    {
                        rng.GetBytes(buffer);
                    } while (buffer[0] >= 250);
                    // The digit itself is appended, so leading zeros stay; for example, 0718 is a
                    // valid four-character code.
                    str.Append(buffer[0] % 10);
                }
            }

            return str.ToString();
        }
    }

    /// <summary>
    /// These are public fields, not properties; Json.NET serializes each one under its name into
    /// TemplateParam, so each field name is the key the case template sees.
    /// </summary>
    public class InfoParamModel
    {
        public string caseno;
        public string processname;
        public string nodename;
        public string assignor;
        public string time;
    }

    /// <summary>
    /// Fields serialize by name into the event template parameters; for example, reportr stays
    /// reportr in the JSON.
    /// </summary>
    public class eventInfoParamModel
    {
        public string eventcode;
        public string eventname;
        public string reportr;
        public string reporttime;
    }

    /// <summary>
    /// Every alarm value is a string, so the template receives the count and time exactly as the
    /// caller formatted them.
    /// </summary>
    public class scadaAlarmParamModel
    {
        public string alarmCount;
        public string alarmStation;
        public string alarmSensor;
        public string alarmState;
        public string alarmTime;
    }
}
