/*
 * Sends Android push messages through the JPush SDK to users whose device registration IDs are
 * stored in RE_USER_NOTIFICATION. The public overloads only choose the lookup column (user_id,
 * login_name or user_name) and funnel into pushMsg. pushMsg queries the matching rows in a
 * background task, collects their registration IDs and sends one payload. Whether anything is
 * sent, and with which keys, is read from MobileDictCacheManeger on each call, and the SDK client
 * is cached across calls until those keys change. Failures never reach the caller; they are
 * written to the log.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using cn.jpush.api;
using cn.jpush.api.push.mode;
using cn.jpush.api.push.notification;

namespace VelmeTec.Module
{
    // The push SDK's Platform (the global namespace Platform is the host platform's entities, 067's).
    using Platform = cn.jpush.api.push.mode.Platform;
    public class MobilePushHelper
    {

        static MobilePushHelper instance = null;
        public static MobilePushHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MobilePushHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// underTakeMan is a comma-separated list whose items are either a number or text followed
        /// by '/' and a number; for "3,dept/12" the IDs pushed are 3 and 12. A non-numeric item
        /// makes int.Parse throw, which is logged and stops the whole push.
        /// </summary>
        public void pushByCaseInfo(string flowName,string nodeName,string underTakeMan)
        {
            try
            {
                if (string.IsNullOrEmpty(underTakeMan))
                {
                    return;
                }
                string[] idss = underTakeMan.Split(',');
                List<int> ids = new List<int>();
                foreach (string id in idss)
                {
                    if (id.Contains('/'))
                    {
                        ids.Add(int.Parse(id.Split('/')[1]));
                    }
                    else
                    {
                        ids.Add(int.Parse(id));
                    }
                }
                pushByUserId(string.Format("您有1条[{0}][{1}]任务，请及时处理",flowName,nodeName),ids.ToArray());
            }
            catch (Exception ex)
            {
                AppUtil.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 通过UserId发送消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="ids"></param>
        public void pushByUserId(string msg, params int[] ids)
        {
            pushByUserId(null, msg, ids);
        }

        public void pushByUserId(string msg, params string[] ids)
        {
            pushByUserId(null, msg, ids);
        }


        public void pushByUserId(string title, string msg, params int[] userIds)
        {
            pushMsg(title, msg, "user_id", userIds);
        }

        public void pushByUserId(string title,string msg, params string[] userIds)
        {
            pushMsg(title, msg, "user_id", userIds);
        }

        public void pushByLoginName(string msg, params string[] LoginNames)
        {
            pushByLoginName(null, msg, LoginNames);
        }

        public void pushByLoginName(string title, string msg, params string[] names)
        {
            pushMsg(title, msg, "login_name", names);
        }

        public void pushByUserName(string msg, params string[] UserNames)
        {
            pushByUserName(null, msg, UserNames);
        }
        public void pushByUserName(string title, string msg, params string[] UserNames)
        {
            pushMsg(title, msg, "user_name", UserNames);
        }

        /// <summary>
        /// queryField is placed into the SQL text as is, so only the fixed column names passed by
        /// the overloads above belong there; the values go in as parameters. The method returns as
        /// soon as the task is started, so callers get no result and see no error.
        /// </summary>
        private void pushMsg<T>(string title, string msg, string queryField, T[] valus)
        {
            // The switch is checked before any work is queued; any value other than "1", including
            // a missing entry, disables pushing.
            if (isEnabled() == false)
            {
                return;
            }
            Task task = new Task( () =>
            {
                ResultWithoutData result = new ResultWithoutData();
                string errorLog = null;
                if (valus == null || valus.Length == 0)
                {
                    result.ResultCode = -104;
                    result.ResultMessage = "信息为空请检查";
                    AppUtil.WriteLog("手持通知发送失败 :参数缺失");
                }
                else
                {
                    try
                    {
                        List<DbParam> dbParams = new List<DbParam>();
                        // DbInClauseParam supplies both the parameter list and the placeholder
                        // text for the IN list, so both must come from the same instance.
                        DbInClauseParam<T> inParam = new DbInClauseParam<T>(valus.ToList(), "");
                        dbParams.AddRange(inParam.ToDbParamList());
                        string sql = string.Format("SELECT * from RE_USER_NOTIFICATION where {0} IN ({1})", queryField, inParam.ParamsInSql());
                        DataTable result1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errorLog,dbParams);
                        if (result1 == null || result1.Rows.Count == 0)
                        {
                            result.ResultCode = -101;
                            result.ResultMessage = "手持通知发送失败  :未查询到用户信息";
                        }
                        else
                        {
                            List<string> rids = GetRegistrationIds(result1);
                            string reason = pushToServerBySDK(rids, title, msg);
                            if (!string.IsNullOrEmpty(reason))
                            {
                                result.ResultCode = 200;
                                result.ResultMessage = reason;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result.ResultCode = -102;
                        result.ResultMessage = "手持通知发送失败 Exception :" + ex.Message;
                    }
                    // Errors set above are logged here; a result with code 200 is not.
                    if (result.ResultCode != 200)
                    {
                        AppUtil.WriteLog(result.ResultMessage);
                    }
                }
            });
            task.Start();
        }

        private string pushToServerBySDK(List<string> registrationIds, string title, string content)
        {
            // A null client means pushing is off or a key is missing; the message below is
            // returned instead of sending.
            JPushClient client = getJPushClient();
            if (client == null)
            {
                return "初始化失败，请检查JPushAPPKEY和JPushMasterSecret";
            }
            PushPayload payload = GetPushPayload(title, content, registrationIds.ToArray<string>());
            // SendPush runs synchronously inside the background task; an exception from it is
            // caught in pushMsg and logged with code -102.
            var result = client.SendPush(payload);
            return result.ToString();
        }

        public PushPayload GetPushPayload(string title, string content, params string[] registrationIds)
        {
            // The payload targets Android devices only and addresses each device by its
            // registration ID.
            PushPayload payload = new PushPayload
            {
                platform = Platform.android(),
                
                //设定接受的设备
                audience =Audience.s_registrationId(registrationIds),

                //消息不能和通知同时使用
                message = getMessage(title, content)
            };
            
            return payload;
        }
        /// <summary>
        /// Builds a message whose body is the content; the title is assigned even when it is null.
        /// </summary>
        private Message getMessage(string title, string content)
        {
            Message message= Message.content(content);
            message.title = title;
            return message;
        }

        /// <summary>
        /// The title is applied only when non-empty; the alert carries the content, with fixed
        /// intent, channel and priority values.
        /// </summary>
        private AndroidNotification getAndroidNotification(string title, string content)
        {
            //Android平台推送附加Android参数
            AndroidNotification android = new AndroidNotification();
            if (!string.IsNullOrEmpty(title))
            {
                android.setTitle(title);
            }
            android.setAlert(content);
            android.setIntent("intent:#Intent;action=android.intent.action.MAIN;end");
            android.setChannelId("MMT_CHANNEL_ID");
            android.setPriority(2); //默认为0
            return android;
        }

        /// <summary>
        /// Yields one registration ID per row, in row order; duplicates are kept.
        /// </summary>
        private List<string> GetRegistrationIds(DataTable dt)
        {
            List<string> ids1 = new List<string>();
            foreach (DataRow r in dt.Rows)
            {
                ids1.Add(DBTool.ToString(r["registration_id"]));
            }
            return ids1;
        }

        /// <summary>
        /// The cached client and the two keys it was built with; getJPushClient compares these with
        /// the current dictionary values.
        /// </summary>
        JPushClient client = null;
        string JPushAPPKEY;
        string MasterSecret;

        private JPushClient getJPushClient()
        {
            if (isEnabled())
            {
                string appKey = MobileDictCacheManeger.INSTANCE.GetMobileDictValueByName("JPushAPPKEY");
                string mastKey = MobileDictCacheManeger.INSTANCE.GetMobileDictValueByName("JPushMasterSecret");
                // The cached client is reused only while both dictionary keys still equal the ones
                // it was built with; changing either key and reloading the dictionary makes the
                // next call build a new client.
                if (client != null && appKey == JPushAPPKEY && mastKey == MasterSecret)
                {
                    return client;
                }
                // Both keys must be present; a missing or empty one drops the cached client so the
                // next call tries again.
                if (!string.IsNullOrEmpty(appKey) && !string.IsNullOrEmpty(mastKey))
                {
                    JPushAPPKEY = appKey;
                    MasterSecret = mastKey;
                    client = new JPushClient(appKey, mastKey);
                }
                else
                {
                    client = null;
                }
            }
            else
            {
                client = null;
            }

          
            return client;
        }
        /// <summary>
        /// Read on every call, so reloading the dictionary cache turns pushing on or off without a
        /// restart.
        /// </summary>
        bool isEnabled()
        {

           string val= MobileDictCacheManeger.INSTANCE.GetMobileDictValueByName("EnableJPush");
            return (val == "1");
        }

     
    }
}
