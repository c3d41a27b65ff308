/*
 * Exposes the IThreePartREST operations for DingTalk, WeChat, a service-account push channel and a
 * chat-room message store. Almost all of them delegate to DDModule, WXModule, FWHModule or
 * WebSocketMsgOper. The DingTalk calls follow one chain: GetConfigInfo reads corpId, corpSecret
 * and agentId, the first two are exchanged for an access token, the token is exchanged for a
 * ticket, and the ticket signs a page url. Failures are thrown inside a try block and turned into
 * the returned ResultData by Exception, so callers check ResultCode and ResultMessage instead of
 * catching anything. The class keeps no instance state, and its only fields are static.
 */
using System;
using System.ServiceModel.Activation;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using MelveTec.Base.Base.Common;
using MelveTec.Base.Entity;
using MelveTec.Base.Platform.Module.Message;
using MelveTec.Base.Support;
using Robot;
using CityServer.Lawer;
using SyraTix;
using SyraTix.CommonManage;
using SyraTix.Entity;
using SyraTix.Module;
using SyraTix.Utils;
using Peldavia.MapGISCitySvr.Lawer.Security;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityServer.LogManager;
using System.Data.OracleClient;

namespace VelroMex
{
    public class ThreePartREST : IThreePartREST
    {
        /// <summary>
        /// 钉钉结案通知
        /// </summary>
        public string DDDoingCaseNotification(string appName, string flowName, string nodeName)
        {
            // Passes straight through; the returned string is whatever DDModule reports.
            return DDModule.DDDoingCaseNotification(appName, flowName, nodeName);
        }

        #region 钉钉

        /// <summary>
        /// 获取钉钉config配置信息
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public ResultData<string> GetDDConfigInfo(string appName)
        {
            // The shape of the result is positional. Slot 0 holds corpId, slot 1 is always empty,
            // and slot 2 holds agentId. Callers read by index, so this order must not change.
            ResultData<string> result = new ResultData<string>();
            try
            {
                string corpId = string.Empty;
                string corpSecret = string.Empty;
                string agentId = string.Empty;
                
                // A non-empty errMsg means the configuration read failed. After that, corpId and
                // corpSecret are both required here, while agentId may be blank.
                string errMsg = DDModule.GetConfigInfo(appName, out corpId, out corpSecret, out agentId);
                if (!string.IsNullOrWhiteSpace(errMsg)) throw new Exception(errMsg);
                if (string.IsNullOrWhiteSpace(corpId)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpID)");
                if (string.IsNullOrWhiteSpace(corpSecret)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpSecret)");

                result.DataList.Add(corpId);
                // The secret is never returned; this empty entry only keeps agentId at index 2.
                result.DataList.Add(string.Empty);
                result.DataList.Add(agentId);
                result.Success();                
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 获取钉钉token
        /// </summary>
        /// <returns></returns>
        public ResultData<string> GetToken()
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                string corpId = string.Empty;
                string corpSecret = string.Empty;
                string agentId = string.Empty;
                // The empty app name passed here is the same one used by GetAllUseInfo, GetTicket
                // and GetWUserInfo, so all of them work against the same configuration.
                string errMsg = DDModule.GetConfigInfo("", out corpId, out corpSecret, out agentId);
                if (!string.IsNullOrWhiteSpace(errMsg)) throw new Exception(errMsg);
                if (string.IsNullOrWhiteSpace(corpId)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpID)");
                if (string.IsNullOrWhiteSpace(corpSecret)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpSecret)");

                // An empty or whitespace token counts as failure.
                var token = DDModule.GetAccessToken(corpId, corpSecret);
                if (string.IsNullOrWhiteSpace(token)) throw new Exception("钉钉微应用token获取失败");

                result.DataList.Add(token);
                result.Success();
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 获取钉钉所有用户
        /// </summary>
        /// <returns></returns>
        public ResultData<SimpleUserInfo> GetAllUseInfo()
        {
            ResultData<SimpleUserInfo> result = new ResultData<SimpleUserInfo>();
            try
            {
                string corpId = string.Empty;
                string corpSecret = string.Empty;
                string agentId = string.Empty;
                string errMsg = DDModule.GetConfigInfo("", out corpId, out corpSecret, out agentId);
                if (!string.IsNullOrWhiteSpace(errMsg)) throw new Exception(errMsg);
                if (string.IsNullOrWhiteSpace(corpId)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpID)");
                if (string.IsNullOrWhiteSpace(corpSecret)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpSecret)");

                var token = DDModule.GetAccessToken(corpId, corpSecret);
                if (string.IsNullOrWhiteSpace(token)) throw new Exception("钉钉微应用token获取失败");

                // A null list means the fetch failed, while an empty list is also reported as an
                // error, so success always carries at least one user.
                var userInfoList = DDModule.GetDDAllUserInfo(token);
                if (userInfoList == null) throw new Exception("钉钉用户列表获取失败");
                if (userInfoList.Count == 0) throw new Exception("请添加钉钉用户");

                result.DataList.AddRange(userInfoList);
                result.Success();
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 获取钉钉ticket
        /// </summary>
        /// <returns></returns>
        public ResultData<string> GetTicket()
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                // Reuses GetToken instead of repeating the config and token steps. A ResultCode of
                // zero or below counts as failure, and only then is the message rethrown;
                // otherwise the token sits in slot 0.
                ResultData<string> tokenResult = GetToken();
                if (tokenResult.ResultCode <= 0) throw new Exception(tokenResult.ResultMessage);
                string token = tokenResult.DataList[0];

                var ticket = DDModule.getTicket(token);
                if (string.IsNullOrWhiteSpace(ticket)) throw new Exception("ticket获取失败");

                result.DataList.Add(ticket);
                result.Success();
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }


        /// <summary>
        /// 获取钉钉签名
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public ResultData<DDSignInfo> GetSignInfo(string appName, string url)
        {
            ResultData<DDSignInfo> result = new ResultData<DDSignInfo>();
            try
            {
                // Unlike the other DingTalk calls, this one uses the caller's app name and also
                // requires agentId, because the signature info hands agentId to the page.
                if (string.IsNullOrWhiteSpace(appName)) throw new Exception("WebApp名未指定");
                if (string.IsNullOrWhiteSpace(url)) throw new Exception("url不能为空");

                string corpId = string.Empty;
                string corpSecret = string.Empty;
                string agentId = string.Empty;
                string errMsg = DDModule.GetConfigInfo(appName, out corpId, out corpSecret, out agentId);
                if (!string.IsNullOrWhiteSpace(errMsg)) throw new Exception(errMsg);
                if (string.IsNullOrWhiteSpace(corpId)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpID)");
                if (string.IsNullOrWhiteSpace(corpSecret)) throw new Exception("请先在数据字典中配置钉钉微应用参数(corpSecret)");
                if (string.IsNullOrWhiteSpace(agentId)) throw new Exception("请先在数据字典中配置钉钉微应用参数(agentID)");

                var token = DDModule.GetAccessToken(corpId, corpSecret);
                if (string.IsNullOrWhiteSpace(token)) throw new Exception("token获取失败");

                var ticket = DDModule.getTicket(token);
                if (string.IsNullOrWhiteSpace(ticket)) throw new Exception("ticket获取失败");

                // The nonce is a fixed string and the timestamp is taken once. The same two values
                // go into the signature and into the returned object, so the client can resend
                // exactly what was signed. The url must match the page that uses the signature.
                var timeStamp = DDUtils.GetTimeStamp();
                var nonceStr = "civ";
                var signature = DDUtils.GenSigurate(nonceStr, timeStamp, ticket, url);
                if (string.IsNullOrWhiteSpace(signature)) throw new Exception("sign生成失败");

                DDSignInfo signInfo = new DDSignInfo();
                signInfo.agentId = agentId;
                signInfo.corpId = corpId;
                signInfo.nonceStr = nonceStr;
                signInfo.signature = signature;
                signInfo.timeStamp = timeStamp;
                signInfo.url = url;

                result.DataList.Add(signInfo);
                result.Success();
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 获取钉钉用户id
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public ResultData<string> GetWUserInfo(string code)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                if (string.IsNullOrWhiteSpace(code)) throw new Exception("code不能为空");

                ResultData<string> tokenResult = GetToken();
                if (tokenResult.ResultCode <= 0) throw new Exception(tokenResult.ResultMessage);
                string token = tokenResult.DataList[0];


                // The module writes any error text straight into this result's ResultMessage
                // through the out argument, so a non-empty message right after the call means
                // failure.
                var userInfo = DDModule.getWUserInfo(token, code, out result.ResultMessage);
                if (!string.IsNullOrWhiteSpace(result.ResultMessage)) throw new Exception(result.ResultMessage);

                // Only the DingTalk userid is returned, in slot 0.
                result.DataList.Add(userInfo.userid);
                result.Success();

                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
                       
        }

        /// <summary>
        /// 获取钉钉登录用户信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public ResultData<UserBean> GetWUserUserBean(string code)
        {
            ResultData<UserBean> result = new ResultData<UserBean>();
            try
            {
                if (string.IsNullOrWhiteSpace(code)) throw new Exception("code不能为空");
                // On success, the module's own ResultData is returned as it is. The local result
                // is only used on the failure path, where the module's out message is rethrown.
                ResultData<UserBean> userResult = DDModule.GetWUserUserBean(code, out result.ResultMessage);
                if (userResult == null) throw new Exception(result.ResultMessage);
                return userResult;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }            
        }

        /// <summary>
        /// 根据真实姓名获取信息
        /// </summary>
        /// <param name="trueName"></param>
        /// <returns></returns>
        public ResultData<UserBean> GetUserInfoByTrueName(string trueName)
        {
            ResultData<UserBean> result = new ResultData<UserBean>();
            try
            {
                string errMsg = "";
                // Same pattern: a null reply from the module becomes an error carrying errMsg, and
                // any other reply is passed through unchanged.
                ResultData<UserBean> userResult = DDModule.GetUserInfoByTrueName(trueName, out errMsg);
                if (userResult == null) throw new Exception(errMsg);
                return userResult;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 根据钉钉人员id获取信息
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public ResultData<UserBean> GetUserInfoByUid(string uid)
        {
            ResultData<UserBean> result = new ResultData<UserBean>();
            try
            {
                string errMsg = "";
                // A null reply is turned into an error result carrying errMsg.
                ResultData<UserBean> userResult = DDModule.GetUserInfoByUid(uid, out errMsg);
                if (userResult == null) throw new Exception(errMsg);
                return userResult;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }



        /// <summary>
        /// 钉钉文件上传
        /// </summary>
        /// <param name="imgList">文件base64字符串</param>
        /// <returns>上传成功返回图片在服务器上的相对路径，上传不成功图片不返回路径</returns>
        public ResultData<string> UploadBase64ImgResource(List<ImgBase64> imgList)
        {
            ResultData<string> result = new ResultData<string>();
            // An empty or null list fails at once with -200, before any folder name is built.
            if (imgList == null || imgList.Count == 0)
            {
                result.ResultCode = -200;
                result.ResultMessage = "上传数据为空";
                return result;
            }
            // All files in one call share this timestamp folder name, down to ten-thousandths of a
            // second. Each file then adds its own index, so a name looks like <timestamp>_0.png,
            // <timestamp>_1.png, and so on.
            var folder = DateTime.Now.ToString("yyyyMMdd_HHmmssffff");
            // The base path is joined by plain concatenation, so it must end with a directory
            // separator.
            var baseDirecotry = EnvironmentTool.OutFilesUploadPath;
            for (int i = 0; i < imgList.Count; i++)
            {
                try
                {
                    var img = imgList.ElementAt(i);
                    // The type is checked after trimming a leading dot and lowercasing, so ".PNG"
                    // is accepted. The file extension below, however, uses imgType exactly as
                    // sent.
                    if (!new[] { "jpg", "jpeg", "png", "gif", "bmp", "webp" }.Contains((img.imgType ?? string.Empty).TrimStart('.').ToLowerInvariant()))
                        throw new Exception("文件类型不合法");
                    var path = "WebApp\\";
                    // A non-empty code becomes a subfolder under WebApp; for example, code "A1"
                    // gives WebApp\A1\<timestamp>_0.png.
                    if (!string.IsNullOrEmpty(img.code))
                        path += img.code.Trim() + "\\";
                    path += folder + "_" + i.ToString() + "." + img.imgType;
                    var base64Bytes = Convert.FromBase64String(img.base64Str);
                    // Both paths are resolved to full form before the prefix comparison. As a
                    // result, a code containing .. segments that would leave the WebApp folder is
                    // rejected and that image fails.
                    string uploadRoot = Path.GetFullPath(baseDirecotry + "WebApp\\");
                    string saveFilePath = Path.GetFullPath(baseDirecotry + path);
                    if (!saveFilePath.StartsWith(uploadRoot, StringComparison.OrdinalIgnoreCase))
                        throw new Exception("文件路径不合法");
                    string dir = Path.GetDirectoryName(saveFilePath);

                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    //写入文件
                    using (FileStream fs = System.IO.File.Create(saveFilePath))
                    {
                        fs.Write(base64Bytes, 0, base64Bytes.Length);
                        fs.Close();
                    }

                    // The returned path is relative to the upload base and uses forward slashes.
                    var ret = path.Replace("\\", "/");
                    result.DataList.Add(ret);
                }
                catch (Exception)
                {
                    // One bad image does not stop the loop. Its 1-based number is appended with a
                    // comma, and an empty entry keeps DataList aligned with imgList by position.
                    result.ResultCode = -200;
                    result.ResultMessage += (i + 1).ToString() + ",";
                    result.DataList.Add(string.Empty);
                }

            }
            if (result.ResultCode == -200)
            {
                // The trailing comma is cut off. For example, if images 2 and 4 fail, the
                // collected text "2,4," becomes "2,4" inside the message.
                result.ResultMessage = "图片上传失败：第" + result.ResultMessage.Substring(0, result.ResultMessage.Length - 1) + "张图片上传失败";
            }
            else
            {
                // This branch is reached only when no image failed, and it marks the whole call
                // with 200.
                result.ResultCode = 200;
                result.ResultMessage = "图片上传成功";
            }
            return result;
        }
        #endregion

        #region 微信公众号
        /// <summary>
        /// 获取微信配置信息
        /// </summary>
        /// <returns></returns>
        public List<DataDict> GetWXConfigInfo()
        {
            // The dictionary is read under the key WXModule.DDKEY.
            List<DataDict> list = WorkFlowSupport.getDataDict(WXModule.DDKEY);
            // An app's value is "agentid,corpsecret": only the agentid is handed out.
            foreach (DataDict item in list)
                if (item.NODEVALUE != null && item.NODEVALUE.Contains(",")) item.NODEVALUE = item.NODEVALUE.Split(',')[0] + ",";
            return list;
        }

        /// <summary>
        /// 获取登录用户信息userBean
        /// </summary>
        /// <param name="code"></param>
        /// <param name="appName"></param>
        /// <returns></returns>
        public ResultData<UserBean> GetWXUserUserBean(string code, string appName)
        {
            return WXModule.GetWXUserUserBean(code, appName);
        }

        public ResultData<UserBean> GetWXUserUserBeanV2(string code, string agentId)
        {
            // Same as GetWXUserUserBean, except the application is chosen by agentId instead of by
            // app name.
            return WXModule.GetWXUserUserBeanV2(code, agentId);
        }



        /// <summary>
        /// 微信结案通知
        /// </summary>
        public string WXDoingCaseNotification(string appName, string flowName, string nodeName)
        {
            return WXModule.WXDoingCaseNotification(appName, flowName, nodeName);
        }

        /// <summary>
        /// 同步信息系统和公众号用户
        /// </summary>
        public string WXUserSync()
        {
            return WXModule.WXUserSync();
        }

        
        #endregion

        #region 上报xy接口(临时)
        /// <summary>
        /// 上报xy
        /// </summary>
        /// <param name="xy"></param>
        public ResultWithoutData ReportXY(string xy)
        {
            ResultWithoutData result = new ResultWithoutData();
            // The value is quoted only after EscapeSql has doubled its single quotes.
            string sql = "  insert into [WebAppPatrolTest] ([xy]) values('{0}')";
            sql = string.Format(sql, ThreeCommon.EscapeSql(xy));
            // The affected row count is not checked, and there is no try block here, so a database
            // exception reaches the caller instead of an error result.
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
            result.Success();
            return result;
        }
        #endregion

        #region 微信公众号(天地图H5)
        /// <summary>
        /// 获取微信jsapi ticket
        /// </summary>
        /// <returns></returns>
        public ResultData<string> GetJSTicket()
        {
            // Uses the same empty app name as the DingTalk token calls.
            return WXModule.GetJSTicket("");
        }

        #endregion

        #region 服务号消息推送(临时)

        /// <summary>
        /// 保存token
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public string SaveToken(string msg)
        {
            return FWHModule.SaveToken(msg);
        }

        /// <summary>
        /// 消息推送测试
        /// </summary>
        /// <returns></returns>
        public string MsgPushTest()
        {
            // Each user's reply is appended with no separator, in the order the users come back.
            List<string> userIdList = FWHModule.GetAllUser();
            string result = "";
            foreach (var userId in userIdList)
            {
                result += FWHModule.MsgPushTest(userId);
            }
            return result;
        }

        /// <summary>
        /// Being static, these fields are shared by every instance of the service.
        /// </summary>
        private static Dictionary<string, int> caseNumDic = new Dictionary<string, int>();

        private static bool isLimited = false;

        /// <summary>
        /// 消息推送测试
        /// </summary>
        /// <returns></returns>
        public string MsgPushGDTest()
        {
            List<string> userIdList = FWHModule.GetAllUser();
            string result = "";
            foreach (var userId in userIdList)
            {
                // Same loop as MsgPushTest, but it calls the module's GD test push for each user.
                result += FWHModule.MsgPushGDTest(userId);
            }
            return result;
        }

        #endregion

        #region 微信服务号

        /// <summary>
        /// 微信推送消息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public string MsgPushForCheckWXService(string msg)
        {
            // Passes msg through unchanged and returns the module's text.
            return FWHModule.MsgPushForCheckWXService(msg);
        }

        #endregion

        #region WebSocket/聊天室消息交互

        /// <summary>
        /// 创建webSocket消息存储表
        /// </summary>
        /// <returns></returns>
        public string CreateMsgTable()
        {
            return WebSocketMsgOper.CreateMsgTable();
        }

        /// <summary>
        /// 获取历史聊天消息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="msgId"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public MsgListEntity GetHistoryRoomChatMsg(string key, string msgId, string pageSize)
        {
            // msgId and pageSize are passed on as strings, without being parsed here.
            return WebSocketMsgOper.GetHistoryRoomChatMsg(key, msgId, pageSize);
        }

        /// <summary>
        /// 聊天室消息入库
        /// </summary>
        public string RecordChatMsg(string msg, string sender, string receiver)
        {
            return WebSocketMsgOper.RecordChatMsg(msg, sender, receiver);
        }

        /// <summary>
        /// 记录用户离线时间
        /// </summary>
        public string RecordUserOffLineTime(string datetime, string userName)
        {
            // The time is passed as text, exactly as the caller sent it, without being parsed
            // here.
            return WebSocketMsgOper.RecordUserOffLineTime(datetime, userName);
        }
        #endregion

    }
}
