/*
 * Checks a license before each WCF operation runs and times the call. BeforeCall starts a
 * stopwatch in a correlation state object, reads a Base64 license code from the LocalSystem user
 * registry hive, and checks its hash part against a data-dictionary value and its expiry part
 * against a web server's clock. Any failed check throws, so the operation does not run; otherwise
 * WCF hands the state object to AfterCall, which stops the stopwatch.
 */
using CityServer.Lawer;
using CityWorkFlow.Module;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;
namespace CityServer.MelvoTecAuth
{
    public class CivParameterValidaterAuth : IParameterInspector
    {
        /// <summary>
        /// Shared by all instances and loaded on the first call; a null result is looked up again
        /// on the next call.
        /// </summary>
        private static string secretkey;
        private static string GetSecreKey()
        {
            if (secretkey == null)
            {
                secretkey = WorkFlowSupport.getDataDictValue("系统标识");
            }
            return secretkey;
        }
        #region IParameterInspector

        public object BeforeCall(string operationName, object[] inputs)
        {
            #region 添加审计
            CivCorrelationState correlationState = new CivCorrelationState()
            {
                stopWatch = new Stopwatch(),
                startTime = DateTime.Now,
                clientIP = Utils.GetClientIP(),
                dllName = Utils.GetOperationDllName(),
                comment = ""
            };
            correlationState.stopWatch.Start(); //开始监视
            #endregion

            string authcode = string.Empty;
            try
            {
                // Opened read-only; any error here is swallowed, which leaves authcode empty so
                // the check below rejects the call.
                using (RegistryKey regkey = Registry.Users.OpenSubKey("S-1-5-18\\SOFTWARE\\MapGIS\\CIV", false))
                {
                    if (regkey != null)
                    {
                        authcode = regkey.GetValue("Auth", "").ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrWhiteSpace(authcode))
            {
                throw new Exception("系统未授权，请联系管理员!");
            }
            // The decoded text must be a hash and a Base64 expiry joined by '@'; "h@t" gives two
            // items, while "h@t@x" gives three and is rejected.
            authcode = new UTF8Encoding().GetString(Convert.FromBase64String(authcode));
            string[] items = authcode.Split('@');
            if (string.IsNullOrWhiteSpace(GetSecreKey()))
            {
                throw new Exception("请联系厂家授权!");
            }
            if (items.Length != 2)
            {
                throw new Exception("授权码错误，请联系管理员!");
            }
            // The secret key was loaded by the GetSecreKey check above, so the cached field can be
            // read directly.
            if (items[0] != EncryptHelper.SHA_EncryptHash("MapGIS_CIV_" + secretkey))
            {
                throw new Exception("授权码错误，请联系管理员!");
            }
            string authtime = new UTF8Encoding().GetString(Convert.FromBase64String(items[1]));
            // The literal 9999 marks a license with no expiry, so no network time lookup is made.
            if ("9999" == authtime)
            {
                //授权码为永久授权
                return correlationState;
            }
            DateTime nowtime = GetNetDateTime();
            if (nowtime == DateTime.MinValue)
            {
                throw new Exception("服务器网络异常，请联系管理员!");
            }
            DateTime authtimestamp = DateTime.MinValue;
            if (!DateTime.TryParse(authtime, out authtimestamp))
            {
                throw new Exception("授权码错误，请联系管理员!");
            }
            if (authtimestamp == DateTime.MinValue)
            {
                throw new Exception("授权码错误，请联系管理员!");
            }
            // The comparison ignores DateTimeKind, so the stored expiry is read as wall-clock time
            // in UTC+8, matching GetNetDateTime.
            if (authtimestamp < nowtime)
            {
                throw new Exception("授权已到期，请联系管理员!");
            }
            return correlationState;
        }

        /// <summary>
        /// 通过访问网络获取当前日期时间
        /// </summary>
        private DateTime GetNetDateTime()
        {
            // Returns DateTime.MinValue when the request fails, takes longer than 3 seconds or has
            // no Date header; BeforeCall treats that as a network error.
            WebRequest request = null;
            WebResponse response = null;
            WebHeaderCollection headerCollection = null;
            try
            {
                request = WebRequest.Create("https://www.baidu.com");
                request.Timeout = 3000;
                request.Credentials = CredentialCache.DefaultCredentials;
                response = request.GetResponse();
                headerCollection = response.Headers;
                foreach (var h in headerCollection.AllKeys)
                {
                    if (h == "Date")
                    {
                        // The Date header is in GMT; Parse gives local time, ToUniversalTime turns
                        // it back into UTC, and eight hours are added, so a header of 04:00 GMT
                        // gives 12:00.
                        return DateTime.Parse(headerCollection[h]).ToUniversalTime().AddHours(8);
                    }
                }
                return DateTime.MinValue;
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
            finally
            {
                if (request != null)
                {
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (headerCollection != null)
                {
                    headerCollection.Clear();
                }
            }
        }

        /// <summary>
        /// Receives the object that BeforeCall returned; only the stopwatch is stopped, and the
        /// other recorded fields are not read here.
        /// </summary>
        public void AfterCall(string operationName, object[] outputs,
                      object returnValue, object correlationState)
        {
            #region 添加审计
            //结束监视
            (correlationState as CivCorrelationState).stopWatch.Stop();

            #endregion
        }
        #endregion

        /// <summary>
        /// Per-call audit data that WCF passes from BeforeCall to AfterCall as the correlation
        /// state.
        /// </summary>
        private class CivCorrelationState
        {
            public Stopwatch stopWatch;
            public DateTime startTime;
            public string clientIP;
            public string comment;
            public string dllName;
        }
    }
}
