/*
 * Implements the notification contract by building SQL text and running it through DataBaseHelper
 * against the notification table, the patrol-user table and the system dictionary. The class keeps
 * no instance state, so under ConcurrencyMode.Multiple concurrent requests share only the
 * database. A receiver of "ALL" is stored as -1, and the notice queries treat that as a broadcast
 * row visible to every uid unless onlySelf is "1". Text values are embedded after EscapeSql
 * doubles their quotes, and id lists pass IsIdList before being placed into SQL unquoted. Write
 * methods report through Status, with "0000" for success and "0001" for a validation or database
 * error.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace CityServer.WebSocket
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
        #region 接口实现

        public string test()
        {
            string error = "";
            // Returns the first 名称 from FLOW_USERS. When the helper reports an error, that error
            // text is returned instead of the name.
            string str= DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS",out error));
            if(error != "")
            {
                return error;
            }
            return str;
        }
        /// <summary>
        /// 记录系统消息
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        public Status RecordSysNofication(SysNotification notification)
        {
            Status result = new Status();
            result.statusCode = "0000";
            result.message = "";
            // The receiver is checked before any defaults are applied, so a rejected request
            // leaves notification unchanged.
            if (string.IsNullOrWhiteSpace(notification.receiver))
            {
                result.statusCode = "0001";
                result.message = "接收人不能为空";
                return result;
            }
            List<string> receivers = new List<string>();
            if (string.IsNullOrWhiteSpace(notification.sender))
            {
                notification.sender = "-1";//为空表示系统自动推送
            }
            if (string.IsNullOrWhiteSpace(notification.senderName))
            {
                notification.senderName = "system";
            }
            // "ALL" is not expanded into individual users; it becomes the single receiver -1, so
            // exactly one row is inserted and every uid sees it when onlySelf is not "1".
            if (notification.receiver == "ALL")
            {
                receivers.Add("-1");
            }
            else
            {
                receivers.Add(notification.receiver);
            }
            string sql = "";
            string error2 = "";
            List<int> insertIds = new List<int>();
            foreach (string item in receivers)
            {
                // Each value passes through EscapeSql, so it's becomes it''s and stays inside its
                // literal. The send time comes from the server clock in yyyy-MM-dd HH:mm:ss form,
                // and the trailing SELECT @@IDENTITY makes ExecuteScalar return the new row's id.
                sql = @"insert into [CIV_系统通知记录表]([通知类型]
                                                          ,[通知内容]
                                                          ,[通知时间]
                                                          ,[发送人]
                                                          ,[发送人名称]
                                                          ,[发送人头像]
                                                          ,[接收人]) 
                         values('" + EscapeSql(notification.msgType) + @"'
                                  ,'" + EscapeSql(notification.msgContent) + @"'
                                  ,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                                  ,'" + EscapeSql(notification.sender) + @"'
                                  ,'" + EscapeSql(notification.senderName) + @"'
                                  ,'" + EscapeSql(notification.senderHead) + @"'
                                  ,'" + EscapeSql(item) + @"');SELECT @@IDENTITY";
                // error2 is overwritten on every pass, so with several receivers only the last
                // insert's error would reach the status.
                insertIds.Add(DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, out error2)));
            }
            result.statusCode = string.IsNullOrWhiteSpace(error2) ? "0000" : "0001";
            result.message = error2;
            // info holds the new ids joined by commas; for example, a single insert with id 57
            // yields "57".
            result.info = string.Join(",", insertIds);
            return result;
        }


        /// <summary>
        /// 更新用户在线状态
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="isOnline"></param>
        /// <returns></returns>
        public Status UpdateUserState(string uid, string isOnline)
        {
            Status status = new Status();
            status.statusCode = "0000";
            status.message = "";
            // isOnline is checked first and must be exactly "0" or "1", because it is concatenated
            // into the UPDATE without quotes.
            if (isOnline != "0" && isOnline != "1")
            {
                status.statusCode = "0001";
                status.message = "isOnline只能传0或1";
                return status;
            }
            if (string.IsNullOrWhiteSpace(uid))
            {
                status.statusCode = "0001";
                status.message = "uid不能为空";
                return status;
            }
            // IsIdList accepts comma-separated numbers, so the extra comma test limits uid to one
            // id: "12" passes, while "12,13" is rejected.
            if (!IsIdList(uid) || uid.Contains(","))
            {
                status.statusCode = "0001";
                status.message = "uid必须为数字";
                return status;
            }
            // Both values are numeric text by this point, which is why they go in unquoted; STATE
            // becomes 0 or 1 on the PATROLMAN row whose USERID matches.
            string sql = @"UPDATE PATROLMAN SET [STATE] = "+isOnline+ @" WHERE USERID="+uid;
            string error = "";
            DataBaseHelper.ExecuteNonQuery(sql, out error);
            status.statusCode = string.IsNullOrWhiteSpace(error) ? "0000" : "0001";
            status.message = error;
            return status;
        }

        /// <summary>
        /// 是否制动系统消息
        /// </summary>
        /// <returns></returns>
        public bool IsAbleNewMessageTip()
        {
            // Reads the 开启推送 entry whose parent node is 通用配置. Push is enabled only when that value
            // is exactly 是, and any other result gives false.
            string sql = @"select [NODEVALUE] from [SYSDATADICTIONARY] where [NODENAME]='开启推送' 
                           and [PARENTID] in 
                           (select [NODEID] from [SYSDATADICTIONARY] where [NODENAME]='通用配置')";
            return DBTool.ToString(DataBaseHelper.ExecuteScalar(sql))=="是";
        }

        /// <summary>
        /// 获取全部通知
        /// </summary>
        /// <returns></returns>
        public List<SysNotification> GetAllNotice(string uid,string onlySelf)
        {
            List<SysNotification> notifications = new List<SysNotification>();
            string sql = @"select t1.* from [CIV_系统通知记录表] t1
                            where t1.是否有效=1";
            // onlySelf "1" restricts rows to those addressed to uid. Any other value, including
            // null, also includes broadcast rows with receiver -1.
            if ("1" == onlySelf)
            {
                sql += " and t1.接收人='" + EscapeSql(uid) + "'";
            }
            else
            {
                sql += " and (t1.接收人='" + EscapeSql(uid) + "' or t1.接收人='-1')";
            }
            // Newest notifications come first.
            sql += " order by 通知时间 desc";
            string error = "";
            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(sql,out error);
            // A query error or a null table returns an empty list, so callers see failure the same
            // way as having no notices.
            if (!string.IsNullOrEmpty(error) || dt == null)
            {
                return notifications;
            }
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                // Columns map one-to-one onto SysNotification fields; isExisted keeps its default
                // of 1 because no column feeds it.
                notifications.Add(new SysNotification()
                {
                    msgId = DBTool.ToString(dr["ID"]),
                    msgType = DBTool.ToString(dr["通知类型"]),
                    msgContent = DBTool.ToString(dr["通知内容"]),
                    sender = DBTool.ToString(dr["发送人"]),
                    senderName = DBTool.ToString(dr["发送人名称"]),
                    receiver = DBTool.ToString(dr["接收人"]),
                    sendTime = DBTool.ToString(dr["通知时间"]),
                    senderHead = DBTool.ToString(dr["发送人头像"]),
                    isReaded = DBTool.ToInt(dr["是否已阅读"]),
                    detailUrl= DBTool.ToString(dr["通知详情"])
                });
            }
            return notifications;
        }
        /// <summary>
        /// 获取未读通知
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="onlySelf">是否只是获取个人的通知，包含发送给-1的全部消息会导致复杂操作</param>
        /// <returns></returns>
        public List<SysNotification> GetUnreadNotice(string uid,string onlySelf)
        {
            List<SysNotification> notifications = new List<SysNotification>();
            // The query matches GetAllNotice plus an unread filter. The mapping below leaves
            // isReaded at its default 0, which is true of every row returned.
            string sql = @"select t1.* from [CIV_系统通知记录表] t1
                            where t1.是否已阅读=0 and t1.是否有效=1";
            if ("1" == onlySelf)
            {
                sql += " and t1.接收人='" + EscapeSql(uid) + "'";
            }
            else
            {
                sql += " and (t1.接收人='" + EscapeSql(uid) + "' or t1.接收人='-1')";
            }
            sql += " order by 通知时间 desc";
            string error = "";
            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error) || dt == null)
            {
                return notifications;
            }
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                notifications.Add(new SysNotification()
                {
                    msgId = DBTool.ToString(dr["ID"]),
                    msgType = DBTool.ToString(dr["通知类型"]),
                    msgContent = DBTool.ToString(dr["通知内容"]),
                    sender = DBTool.ToString(dr["发送人"]),
                    senderName = DBTool.ToString(dr["发送人名称"]),
                    receiver = DBTool.ToString(dr["接收人"]),
                    sendTime = DBTool.ToString(dr["通知时间"]),
                    senderHead = DBTool.ToString(dr["发送人头像"]),
                    detailUrl = DBTool.ToString(dr["通知详情"])
                });
            }
            return notifications;
        }

        /// <summary>
        /// 更新通知状态
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="noticeIds"></param>
        /// <returns></returns>
        public Status UpdateNoticeState(string uid,string noticeIds)
        {
            Status status = new Status();
            status.statusCode = "0000";
            status.message = "";
            // Checks run in order: uid present, ids non-blank, then every piece a valid long. The
            // first failure returns "0001" with its message.
            if(string.IsNullOrEmpty(uid))
            {
                status.statusCode = "0001";
                status.message = "用户id不能为空";
                return status;
            }
            if (string.IsNullOrWhiteSpace(noticeIds))
            {
                status.statusCode = "0001";
                status.message = "消息id不能为空";
                return status;
            }
            if (!IsIdList(noticeIds))
            {
                status.statusCode = "0001";
                status.message = "消息id必须为数字";
                return status;
            }
            string noticeIdSql = "";
            // A single id uses equality and a list uses IN: "5" gives ID = 5, and "5,6" gives ID
            // IN (5,6).
            if (noticeIds.Contains(","))
            {
                noticeIdSql = string.Format(" ID IN ({0})", noticeIds);
            }
            else
            {
                noticeIdSql = string.Format(" ID = {0}", noticeIds);
            }
            // Only rows whose receiver equals uid are marked read. Broadcast rows stored as -1
            // stay unread unless uid is -1, and ids belonging to other users are left unchanged.
            string sql = @"UPDATE [CIV_系统通知记录表] SET 是否已阅读 = 1 WHERE 1=1 AND " + noticeIdSql + " AND 接收人='" + EscapeSql(uid) + "'";
            string error = "";
            DataBaseHelper.ExecuteNonQuery(sql, out error);
            status.statusCode = string.IsNullOrWhiteSpace(error) ? "0000" : "0001";
            status.message = error;
            return status;
        }
        #endregion

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal. null is
            // returned as null, which string concatenation then renders as an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsIdList(string ids)
        {
            // Every comma-separated piece must parse as a long. "1,2,3" and "1, 2" pass, while
            // "1,,2" or "1,a" fail. Callers ensure ids is not null before calling.
            foreach (string id in ids.Split(','))
            {
                long number;
                if (!long.TryParse(id, out number))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
