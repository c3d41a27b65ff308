/*
 * Queues and delivers template notifications through a database table. The reminder and test
 * generators build template data with CreateMsgJO and insert rows with RecordMsgPush, which
 * resolves the recipient and template id. MsgPush later reads rows not yet pushed but flagged for
 * pushing, sends WeChat rows through FWHModule with one shared token, and marks each success with
 * its send time and returned msgid. Every method reports failure as a returned string, empty on
 * success, and callers concatenate these strings.
 */
using CityServer.LogManager;
using CityServer.Portal.Model;
using Platform.Common.Entity;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
// The WeChat push's reply (errcode, errmsg, msgid) is the portal's WXPushRet.
using FWHPushRet = CityServer.Portal.WXPushRet;
using VelroMex;
using System;
using System.Json;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.Portal
{
    /// <summary>
    /// 消息推送封装类
    /// </summary>
    public class MsgPushOper
    {
        /// <summary>
        /// 消息推送
        /// </summary>
        internal static string MsgPush()
        {
            // Filled through the out parameter of the query; a non-empty value means the query
            // failed and the table is not used.
            string errorMsg = "";
            // Selects the queue: rows RecordMsgPush inserted with 是否已推送=0 whose 是否需要推送 flag is 1.
            string strSql = "select * from [CIV_门户_消息推送中心表] where [是否已推送]=0 and [是否需要推送]=1";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errorMsg);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                return errorMsg;
            }
            // Returning before GetToken means an empty queue costs no token request.
            if (dt.Rows.Count == 0)
            {
                return "";
            }
            List<string> retErrList = new List<string>();
            // Fetched once per run and reused for every row in this loop.
            string atoken = FWHModule.GetToken();
            foreach (DataRow row in dt.Rows)
            {
                string pushPlatform = DBTool.ToString(row["推送平台"]);
                // Only "微信" rows are sent; "短信" and any other platform value fall through
                // untouched, so those rows stay unpushed and are selected again on every run.
                switch (pushPlatform)
                {
                    case "微信":
                        {
                            int pushOid = DBTool.ToInt(row["ID"]);
                            string msgJson = DBTool.ToString(row["消息内容JSON串"]);
                            string skipUrl = DBTool.ToString(row["跳转URL"]);
                            string templateId = DBTool.ToString(row["消息模板ID"]);
                            string wxId = DBTool.ToString(row["接收人标志"]);
                            // A row missing either the template id or the recipient is skipped
                            // without an error entry and stays pending.
                            if (!string.IsNullOrWhiteSpace(templateId) && !string.IsNullOrWhiteSpace(wxId))
                            { 
                                // Request body fields: touser, template_id, then data and url when
                                // present.
                                JsonObject jo = new JsonObject();
                                jo["touser"] = wxId;
                                jo["template_id"] = templateId;

                                if (!string.IsNullOrWhiteSpace(msgJson))
                                {
                                    try {
                                        // A msgJson that fails to parse is dropped by the empty
                                        // catch, and the message is still sent without a data
                                        // block.
                                        JsonObject dataJo = JsonObject.Parse(msgJson);
                                        jo["data"] = dataJo;
                                    } catch (Exception ex) {  }

                                }

                                if (!string.IsNullOrWhiteSpace(skipUrl))
                                {
                                    jo["url"] = skipUrl;
                                }

                                // An empty reply is recorded as a network error for this row,
                                // which keeps it pending.
                                string pushRestr = FWHModule.FWHPushMsg(atoken, jo);
                                if (string.IsNullOrWhiteSpace(pushRestr))
                                {
                                    retErrList.Add(pushOid + ":网络异常");
                                }
                                else
                                {
                                    // A reply that deserializes to null is reported the same way
                                    // as an empty one.
                                    FWHPushRet pushRetModel = Newtonsoft.Json.JsonConvert.DeserializeObject(pushRestr, typeof(FWHPushRet)) as FWHPushRet;

                                    if (pushRetModel == null)
                                        retErrList.Add(pushOid + ":网络异常");
                                    else {
                                        // Only errcode 0 counts as delivered; any other code
                                        // leaves the row pending and records "ID:errmsg" for it.
                                        if (pushRetModel.errcode == 0)
                                        {
                                            string ntime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                            // Marks the row pushed so the next run skips it,
                                            // saving the local send time and the msgid from the
                                            // reply.
                                            string ur_sql = string.Format("update [CIV_门户_消息推送中心表] set [是否已推送]=1,[推送时间]='{0}',平台后台消息ID='{1}' where ID={2}", ntime, pushRetModel.msgid, pushOid);
                                            DatabaseHelper.Instance.ExecuteNonQuery(ur_sql);
                                        }
                                        else {
                                            retErrList.Add(pushOid + ":" + pushRetModel.errmsg);
                                        }
                                    }
                                }
                            }

                            break;
                        }
                    case "短信":
                        {
                            break;
                        }
                }
            }
            // Joins per-row errors with commas, e.g. rows 12 and 15 failing gives "12:网络异常,15:"
            // followed by the reply's errmsg.
            errorMsg = string.Join(",", retErrList);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // Logs only when some row failed, then returns the same text to the caller.
                Logger.Append(DateTime.Now, "MsgPush", "CityServer.Portal", 0d, "error", errorMsg, CityServer.Lawer.DBTool.GetClientIP());
            }
            return errorMsg;
        }
        /// <summary>
        /// 彻底释放提醒
        /// </summary>
        internal static string PortReleaseTipMsg()
        {
            string errorMsg = "";
            // datediff(day, getdate(), t) between 0 and 7 keeps companies whose release date falls
            // from today up to seven days ahead: today the 1st and release on the 5th gives 4
            // (kept); release yesterday gives -1 (dropped).
            string strSql = @"select [企业名称],[彻底释放时间],[认证发起人ID] from [CIV_门户_企业信息表] where [彻底释放时间] is not null and 彻底释放时间 <>'' and datediff(day,getdate(),彻底释放时间)<=7 and datediff(day,getdate(),彻底释放时间)>=0";
            DataTable dt_po = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errorMsg);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                return errorMsg;
            }

            foreach (DataRow row in dt_po.Rows)
            {
                // DateTime.Parse throws on text it cannot parse, and that exception leaves the
                // method.
                DateTime endTimeDate = DateTime.Parse(DBTool.ToString(row["彻底释放时间"]));
                string endTime = endTimeDate.ToString("yyyy-MM-dd");
                string coun = "产品将于" + endTime + "终止服务，如需继续试用请尽快与工作人员联系!（如已收到请忽略本条消息）";

                PushMsgInfo msgModel = new PushMsgInfo();
                // Only the user id is set, so RecordMsgPush looks up the recipient's wxid in
                // FLOW_USERS.
                msgModel.receiverUid = DBTool.ToInt(row["认证发起人ID"]);
                // keyword1 is the product name and keyword2 the release date; the type passed
                // below maps to YOUR_TEMPLATE_ID_SITE_NOTICE in RecordMsgPush.
                msgModel.msgJson = MsgPushOper.CreateMsgJO("产品即将彻底回收提醒！",
                    coun,
                        new List<string> { "DMA漏损控制系统", endTime }).ToString();
                ////记录推送到数据库
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.企业站点试用期到期提醒, msgModel);
            }
            // Nothing checks for an earlier queued row, so each run inside the seven-day window
            // queues another reminder per company. Errors are appended with no separator.
            return errorMsg ;

        }

        /// <summary>
        /// 试用到期提醒
        /// </summary>
        internal static string ProbationEndTipMsg()
        {
            string errorMsg = "";
            // Same seven-day window as PortReleaseTipMsg, applied to the trial end date.
            string strSql = @"select [企业名称],[认证发起人ID],[试用到期时间] from [CIV_门户_企业信息表]  
                         where [试用到期时间] is not null and 试用到期时间 <>'' and datediff(day,getdate(),试用到期时间)<=7 and datediff(day,getdate(),试用到期时间)>=0";
            DataTable dt_po = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errorMsg);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                return errorMsg;
            }

            foreach (DataRow row in dt_po.Rows)
            {
                // An unparsable stored date throws out of the method here too.
                DateTime endTimeDate = DateTime.Parse(DBTool.ToString(row["试用到期时间"]));
                string endTime = endTimeDate.ToString("yyyy-MM-dd");
                string coun = "产品试用期将于" + endTime + "到期，请尽快与工作人员联系!（如已收到请忽略本条消息）";

                PushMsgInfo msgModel = new PushMsgInfo();
                msgModel.receiverUid = DBTool.ToInt(row["认证发起人ID"]);
                // Built exactly like the release reminder, with a different title and text.
                msgModel.msgJson = MsgPushOper.CreateMsgJO("产品试用即将到期提醒！",
                    coun,
                        new List<string> { "DMA漏损控制系统", endTime }).ToString();
                ////记录推送到数据库
                errorMsg+=MsgPushOper.RecordMsgPush(MsgPushType.企业站点试用期到期提醒, msgModel);
            }

            // Errors from each queued row are concatenated without a separator; empty means every
            // insert succeeded.
            return errorMsg;
        }

        /// <summary>
        /// 测试消息生成
        /// </summary>
        internal static string TestMsgCreate()
        {
            string errorMsg = "";
            // Queues one sample message of each of the seven types RecordMsgPush knows for every
            // user under the "研发" tag.
            List<string> wxids = FWHModule.GetAllTagUser("研发");
            foreach (string wxid in wxids)
            {
               

                PushMsgInfo msgModel = new PushMsgInfo();
                msgModel.msgJson = MsgPushOper.CreateMsgJO("企业权限已发生变更！",
                   "请知晓!",
                       new List<string> { "新增权限 / 解除权限" , "新增GIS系统", "管理查看管网等"}).ToString();
                msgModel.senderUid = 1;
                // Setting receiverId directly skips the FLOW_USERS lookup in RecordMsgPush.
                msgModel.receiverId = wxid;
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.企业权限变更通知, msgModel);


               
                PushMsgInfo model1 = new PushMsgInfo();
                model1.msgJson = MsgPushOper.CreateMsgJO("产品即将彻底回收警告！",
                   "系统即将彻底回收，无法恢复，请知晓!",
                       new List<string> { "DMA漏损控制系统", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }).ToString();

                model1.senderUid = 1;
                model1.receiverId = wxid;
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.企业站点彻底回收警告, model1);


                PushMsgInfo msgModel2 = new PushMsgInfo();
                msgModel2.msgJson = MsgPushOper.CreateMsgJO("产品试用期即将到期提醒！",
                   "产品试用期即将到期，如继续试用请与工作人员联系!",
                       new List<string> { "DMA漏损控制系统", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }).ToString();

                msgModel2.senderUid = 1;
                msgModel2.receiverId = wxid;
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.企业站点试用期到期提醒, msgModel2);

                
                PushMsgInfo msgModel3 = new PushMsgInfo();
                msgModel3.msgJson = MsgPushOper.CreateMsgJO("您好，您的注册申请已审核完毕！",
                   "请知晓!",
                       new List<string> { "员工申请加入", "审核通过" , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }).ToString();

                msgModel3.senderUid = 1;
                msgModel3.receiverId = wxid;
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.企业管理员审核注册结果通知, msgModel3);

              
                PushMsgInfo msgModel4 = new PushMsgInfo();
                msgModel4.msgJson = MsgPushOper.CreateMsgJO("您好，很抱歉的通知您，您的企业认证申请未通过！",
                   "请完善企业信息!",
                       new List<string> { "示例企业", "01000000000" }).ToString();
                msgModel4.senderUid = 1;
                msgModel4.receiverId = wxid;
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.企业认证审核结果通知, msgModel4);

               
                PushMsgInfo msgModel5 = new PushMsgInfo();
                msgModel5.msgJson = MsgPushOper.CreateMsgJO("示例企业申请加入样例集团业务平台，请您确认！",
                   "请知晓!",
                       new List<string> { "示例企业", "企业认证", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }).ToString();

                msgModel5.senderUid = 1;
                msgModel5.receiverId = wxid;
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.企业认证申请通知, msgModel5);

                
                PushMsgInfo msgModel6 = new PushMsgInfo();
                msgModel6.msgJson = MsgPushOper.CreateMsgJO("申请加入你的企业，请您确认！",
                   "请知晓!",
                       new List<string> { "张三" , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }).ToString();

                msgModel6.senderUid = 1;
                msgModel6.receiverId = wxid;
                errorMsg += MsgPushOper.RecordMsgPush(MsgPushType.用户申请加入企业通知, msgModel6);

            }
            // Up to seven error texts per user, joined with no separator.
            return errorMsg;
        }
        /// <summary>
        /// 微信Jo构建
        /// </summary>
        public static JsonObject CreateMsgJO(string firstStr, string remarkStr, List<string> keywords)
        {
            // Builds the WeChat template data object: first, remark and keyword1…N, each as
            // {value, color}.
            JsonObject msgJo = new JsonObject();
            // Blank strings are left out, so the template shows nothing for that slot.
            if (!string.IsNullOrWhiteSpace(firstStr))
            {
                JsonObject firstObj = new JsonObject();
                firstObj["value"] = firstStr;
                firstObj["color"] = "#173177";
                msgJo["first"] =firstObj;
            }
            if (!string.IsNullOrWhiteSpace(remarkStr))
            {
                JsonObject keyObj = new JsonObject();
                keyObj["value"] = remarkStr;
                keyObj["color"] = "#173177";
                msgJo["remark"] = keyObj;

            }
          
            // Numbering follows list position, not the count of non-blank entries: ["A", "", "C"]
            // gives keyword1 = A and keyword3 = C, with no keyword2. A null list throws at
            // keywords.Count.
            for (int i = 0; i < keywords.Count; i++)
            {
                string keyw = keywords[i];
                if (!string.IsNullOrWhiteSpace(keyw))
                {
                    int index = i + 1;
                    string keyName = "keyword" + index;

                    JsonObject keyObj = new JsonObject();
                    keyObj["value"] = keyw;
                    keyObj["color"] = "#173177";
                    msgJo[keyName] = keyObj;
                }
            }
            return msgJo;
        }


        /// <summary>
        /// 消息记录，用于后续推送
        /// </summary>
        public static string RecordMsgPush(MsgPushType msgPushType, PushMsgInfo msg)
        {
            // Null or blank content is rejected before any database access.
            if (msg == null)
            {
                return "消息体不能为空";
            }
            if (string.IsNullOrWhiteSpace(msg.msgJson))
            {
                return "消息体不能为空";
            }

            string msgName = "";
            string receiver = msg.receiverId;
            // With no explicit receiverId, the recipient comes from the wxid column of FLOW_USERS
            // for receiverUid, whatever pushPlatform says.
            if (string.IsNullOrWhiteSpace(receiver))
            {
                switch (msg.pushPlatform)
                {
                    case "微信":
                        {
                            break;
                        }
                    case "短信":
                        {
                            break;
                        }
                }
                receiver = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select [wxid] from [FLOW_USERS] where [用户ID]=" + msg.receiverUid));
            }
            string tempId = "";
            // The type chooses the stored message name and template id; the recall warning and the
            // trial reminder share YOUR_TEMPLATE_ID_SITE_NOTICE. An unlisted type returns an error
            // and inserts nothing.
            switch (msgPushType)
            {
                case MsgPushType.用户申请加入企业通知:
                    {
                        msgName = "用户申请加入企业通知";
                        tempId = "YOUR_TEMPLATE_ID_USER_JOIN_APPLY";
                        break;
                    }
                case MsgPushType.企业管理员审核注册结果通知:
                    {
                        msgName = "企业管理员审核注册结果通知";
                        tempId = "YOUR_TEMPLATE_ID_REGISTER_AUDIT_RESULT";
                        break;
                    }
                case MsgPushType.企业权限变更通知:
                    {
                        msgName = "企业权限变更通知";
                        tempId = "YOUR_TEMPLATE_ID_PERMISSION_CHANGE";
                        break;
                    }
                case MsgPushType.企业站点彻底回收警告:
                    {
                        msgName = "企业站点彻底回收警告";
                        tempId = "YOUR_TEMPLATE_ID_SITE_NOTICE";
                        break;
                    }
                case MsgPushType.企业站点试用期到期提醒:
                    {
                        msgName = "企业站点试用期到期提醒";
                        tempId = "YOUR_TEMPLATE_ID_SITE_NOTICE";
                        break;
                    }
                case MsgPushType.企业认证审核结果通知:
                    {
                        msgName = "企业认证审核结果通知";
                        tempId = "YOUR_TEMPLATE_ID_CERTIFY_AUDIT_RESULT";
                        break;
                    }
                case MsgPushType.企业认证申请通知:
                    {
                        msgName = "企业认证申请通知";
                        tempId = "YOUR_TEMPLATE_ID_CERTIFY_APPLY";
                        break;
                    }
                default:
                    {
                        return "未知消息类型";
                    }
            }
            string msgContent = msg.msgJson;
            // Inserts with 是否已推送 = 0 so MsgPush finds the row, provided isNeedPush is written as
            // 1. Free-text values go through EscapeSql; msgName and tempId come from the constants
            // above.
            string upsql = string.Format(@"INSERT INTO [CIV_门户_消息推送中心表]
                           ([消息类型]
                           ,[消息内容JSON串]
                           ,[跳转URL]
                           ,[消息模板ID]
                           ,[是否需要推送]
                           ,[是否已推送]
                           ,[创建时间]
                           ,[推送平台]
                           ,[接收人用户ID]
                           ,[接收人标志]
                           ,[发送人用户ID]
                           ,[消息来源]
                           ,[消息来源ID])
                        VALUES 
                        ('{0}',
                         '{1}',
                         '{2}',
                         '{3}',
                         {4},
                          0,
                         '{5}',
                         '{6}',
                         '{7}',
                         '{8}',
                         '{9}',
                         '{10}',
                         '{11}'
                        )", msgName, EscapeSql(msgContent), EscapeSql(msg.url), tempId, msg.isNeedPush, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(msg.pushPlatform), msg.receiverUid, EscapeSql(receiver), msg.senderUid, EscapeSql(msg.msgSource), msg.msgSourceId);

            string errorMsg = "";
            // Any insert failure comes back through errorMsg and is returned as is.
            DatabaseHelper.Instance.ExecuteNonQuery(upsql, out errorMsg);

            return errorMsg;
        }

        /// <summary>
        /// SQL文本转义
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its T-SQL string literal:
            // O'Brien becomes O''Brien. Null stays null, and string.Format writes a null argument
            // as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
