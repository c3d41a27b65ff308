/*
 * Pushes a work order's new workflow stage to an HTTP service whose host is read from the data
 * dictionary entry 微信掌上营业厅地址. PojStatus2WeiXin looks up the application number and the activity
 * that followed preNodeName. It maps that activity to a stage with
 * CaseManageOper.GetPojWeiXinStatus, gets a token through GetAccesstoken, and posts the stage to
 * /RqOrder/SyncState. The token is kept in one static field shared by every call and is refreshed
 * once its expiry time has passed. Failures are only logged, and the caller gets no result.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CityServer.LORROVEX.WeiXin
{
  public  class PojStatusCallBackOper
    {
        /// <summary>
        /// A single cache for the whole process. Null means no token has been obtained yet, or the
        /// last refresh failed. Either way, the next call runs the full authorize-and-exchange
        /// sequence.
        /// </summary>
        private static AccessTokenRet AccessTokenRet;

        public static void PojStatus2WeiXin(string caseNo, string preNodeName)
        {
            string applyNo = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 申请号 from [户表报装工单表] where 工单编号='" + CaseManageOper.SqlText(caseNo) + "'"));

            // The current activity is the FLOWDOINGCASE row whose 前活动 equals preNodeName. So the
            // caller passes the node that was just completed, and the stage that gets pushed is
            // the one the case moved into.
            string nodeName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 活动名称 from [FLOWDOINGCASE] where 案件编号='" + CaseManageOper.SqlText(caseNo) + "' and [前活动]='" + CaseManageOper.SqlText(preNodeName) + "'"));

            string host = WorkFlowSupport.getDataDictValue("微信掌上营业厅地址");

            #region 获取ACCESSTOKEN

            string accesstoken = GetAccesstoken(host);

            #endregion

            #region 回填状态

            string url2 = "http://" + host + "/RqOrder/SyncState";

            PojStatusCallBack postCallBack = new PojStatusCallBack();

            postCallBack.orderCode = applyNo;

            postCallBack.busKey = "project";

            // An activity that the mapping does not list gives an empty stepName, which is still
            // posted.
            postCallBack.stepName = CaseManageOper.GetPojWeiXinStatus(nodeName);

            // The send time in local clock time, 24-hour, formatted as yyyy-MM-dd HH:mm:ss.
            postCallBack.stepTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            postCallBack.stepKey = "";

            Dictionary<string, string> dic2 = new Dictionary<string, string>();

            // The token travels in the Accesstoken header, not in the body. An empty token is sent
            // as is if acquisition failed.
            dic2.Add("Accesstoken", accesstoken);

            string retStr2 = POSTRequest(url2, postCallBack, dic2);

            if (string.IsNullOrWhiteSpace(retStr2))
            {
                Logger.Append("工程状态回填微信", "LORROVEX_WeiXin", 0, "err", "工程状态回填微信失败", "");
            }

            ///返回结果
            PojStatusCallBackRet ret = JsonConvert.DeserializeObject<PojStatusCallBackRet>(retStr2);

            // Success is judged only by the Suc field of the reply.
            if (ret == null || !ret.Suc)
            {
                Logger.Append("工程状态回填微信", "LORROVEX_WeiXin", 0, "err", "工程状态回填微信失败", "");
            }
            #endregion
        }

        /// <summary>
        /// 获取口令
        /// </summary>
        /// <returns></returns>
        private static string GetAccesstoken(string host)
        {
            // Full acquisition is a GET to Authorize with Appid and Appsecret headers, which
            // returns a code. That code is then POSTed in the Code header, with an empty body, to
            // AccessToken. Any empty or unsuccessful reply returns an empty string and leaves the
            // cache null.
            if (AccessTokenRet == null)
            {
                string url = "http://" + host + "/thirdApi/Oauth/Authorize";

                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("Appid", "YOUR_APP_ID");

                dic.Add("Appsecret", "YOUR_APP_SECRET");

                string retStr = GetRequest(url, dic);

                if (string.IsNullOrWhiteSpace(retStr)) return "";

                WeiXinRet<AuthorizeRet> weiXinRet = JsonConvert.DeserializeObject<WeiXinRet<AuthorizeRet>>(retStr);

                if (weiXinRet == null || !weiXinRet.Suc) return "";

                string code = weiXinRet.Result.code;

                string url2 = "http://" + host + "/thirdApi/Oauth/AccessToken";

                Dictionary<string, string> dic2 = new Dictionary<string, string>();

                dic2.Add("Code", code);

                string retStr2 = POSTRequest(url2, null, dic2);

                if (string.IsNullOrWhiteSpace(retStr2)) return "";

                WeiXinRet<AccessTokenRet> weiXinRet2 = JsonConvert.DeserializeObject<WeiXinRet<AccessTokenRet>>(retStr2);

                if (weiXinRet2 == null || !weiXinRet2.Suc) return "";

                AccessTokenRet = weiXinRet2.Result;
            }

            // ExpiresIn is parsed with DateTime.Parse as an absolute time, not as a duration. If
            // it is missing, or at or before now, the stored RefreshToken is used to get a new
            // token. This check also runs right after a fresh acquisition.
            if (string.IsNullOrWhiteSpace(AccessTokenRet.ExpiresIn) || DateTime.Parse(AccessTokenRet.ExpiresIn) <= DateTime.Now)
            {
                string url2 = "http://" + host + "/thirdApi/Oauth/RefreshToken";

                Dictionary<string, string> dic2 = new Dictionary<string, string>();

                dic2.Add("RefreshToken", AccessTokenRet.RefreshToken);

                string retStr2 = POSTRequest(url2, null, dic2);

                if (string.IsNullOrWhiteSpace(retStr2))
                {
                    // Clearing the cache means the next call starts over from Authorize instead of
                    // retrying with the same refresh token.
                    AccessTokenRet = null;
                    return "";
                }

                WeiXinRet<AccessTokenRet> weiXinRet2 = JsonConvert.DeserializeObject<WeiXinRet<AccessTokenRet>>(retStr2);

                if (weiXinRet2 == null || !weiXinRet2.Suc)
                {
                    AccessTokenRet = null;
                    return "";
                }

                AccessTokenRet = weiXinRet2.Result;
            }

            return AccessTokenRet.AccessToken;
        }

        /// <summary>
        /// Sends each header verbatim. Any exception is logged together with the URL and turned
        /// into an empty string, including the WebException that GetResponse throws for an error
        /// status.
        /// </summary>
        private static string GetRequest(string url, Dictionary<string, string> heads)
        {
            try
            {
                HttpWebRequest httpbathWebRs = (HttpWebRequest)WebRequest.Create(url);
                httpbathWebRs.Method = "GET";
                httpbathWebRs.ContentType = "application/json";

                if (heads != null)
                {
                    foreach (string key in heads.Keys)
                    {
                        httpbathWebRs.Headers.Add(key, heads[key]);
                    }
                }

                string strReturn = "";
                using (HttpWebResponse httpWebRep = (HttpWebResponse)httpbathWebRs.GetResponse())
                {
                    strReturn = new StreamReader(httpWebRep.GetResponseStream()).ReadToEnd(); ;
                }

                return strReturn;
            }
            catch (Exception e)
            {
                Logger.Append("工程状态回填微信", "LORROVEX_WeiXin", 0, "err", "工程状态回填微信失败（" + url + "）" + e.Message, "");

                return "";
            }
        }

        private static string POSTRequest(string url, object dataObject, Dictionary<string, string> heads)
        {
            try
            {
                HttpWebRequest httpbathWebRs = (HttpWebRequest)WebRequest.Create(url);
                httpbathWebRs.Method = "POST";
                httpbathWebRs.ContentType = "application/json";

                if (heads != null)
                {
                    foreach (string key in heads.Keys)
                    {
                        httpbathWebRs.Headers.Add(key, heads[key]);
                    }
                }

                // The object is serialized by Json.NET to UTF-8 and written to the request stream
                // before GetResponse sends the request.
                if (dataObject != null)
                {
                    string stringData = JsonConvert.SerializeObject(dataObject);
                    byte[] postBytes = Encoding.UTF8.GetBytes(stringData);
                    httpbathWebRs.GetRequestStream().Write(postBytes, 0, postBytes.Length);
                }
                else
                {
                    // A POST without a body: Mono's HttpWebRequest sends no Content-Length then (.NET sends 0), which servers refuse (411).
                    httpbathWebRs.ContentLength = 0;
                }

                string strReturn = "";
                // The whole response body is read as a string and returned unparsed. Callers
                // deserialize it themselves.
                using (HttpWebResponse httpWebRep = (HttpWebResponse)httpbathWebRs.GetResponse())
                {
                    strReturn = new StreamReader(httpWebRep.GetResponseStream()).ReadToEnd(); ;
                }

                return strReturn;
            }
            catch (Exception e)
            {
                Logger.Append("工程状态回填微信", "LORROVEX_WeiXin", 0, "err", "工程状态回填微信失败（" + url + "）" + e.Message, "");

                return "";
            }
        }
    }
}
