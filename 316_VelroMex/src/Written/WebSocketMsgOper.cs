/*
 * Stores and reads chat-room messages and users' offline times in two SQL Server tables.
 * CreateMsgTable creates both tables when they are absent, and the other methods depend on those
 * tables. RecordChatMsg appends a message stamped with the server's clock. GetHistoryRoomChatMsg
 * reads messages a page at a time, going backwards by identity ID. RecordUserOffLineTime keeps one
 * offline time per user. Success is reported as "OK" or by Success(); otherwise the caller gets
 * the helper's error text or a fixed message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.Lawer;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace VelroMex
{
    /// <summary>
    /// 聊天室的一条消息
    /// </summary>
    public class ChatMsgEntity
    {
        /// <summary>
        /// Identity value that grows with each insert; it is the paging cursor, passed back as
        /// msgId to fetch the page before this message.
        /// </summary>
        public long ID;
        public string Msg;
        public string Sender;
        public string Receiver;
        /// <summary>
        /// Holds "yyyy-MM-dd HH:mm:ss" when the column comes back as a DateTime, otherwise the
        /// column's text as DBTool gives it.
        /// </summary>
        public string SendTime;
    }

    /// <summary>
    /// 聊天室历史消息（按消息ID倒序的一页）
    /// </summary>
    public class MsgListEntity : ResultWithoutData
    {
        public List<ChatMsgEntity> MsgList = new List<ChatMsgEntity>();
    }

    /// <summary>
    /// WebSocket 聊天室消息的存取：消息表 CIV_CHAT_MSG，用户离线时间表 CIV_CHAT_USEROFFLINE
    /// </summary>
    public static class WebSocketMsgOper
    {
        /// <summary>
        /// Each CREATE runs only when OBJECT_ID finds no such table, so repeated calls change
        /// nothing. The first error stops the method, so the offline table is not tried if the
        /// message table fails.
        /// </summary>
        public static string CreateMsgTable()
        {
            string err;
            string sql = @"IF OBJECT_ID('CIV_CHAT_MSG') IS NULL CREATE TABLE CIV_CHAT_MSG(ID bigint IDENTITY(1,1) PRIMARY KEY, MSG nvarchar(max), SENDER nvarchar(100), RECEIVER nvarchar(100), SENDTIME datetime)";
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
            if (!string.IsNullOrEmpty(err)) return err;
            sql = @"IF OBJECT_ID('CIV_CHAT_USEROFFLINE') IS NULL CREATE TABLE CIV_CHAT_USEROFFLINE(USERNAME nvarchar(100) PRIMARY KEY, OFFLINETIME datetime)";
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
            return string.IsNullOrEmpty(err) ? "OK" : err;
        }

        /// <summary>
        /// 房间 key 的消息（发给它的，或它发出的），msgId 之前（为空则最新）的 pageSize 条
        /// </summary>
        public static MsgListEntity GetHistoryRoomChatMsg(string key, string msgId, string pageSize)
        {
            MsgListEntity result = new MsgListEntity();
            int size;
            long before = 0;
            // A blank msgId leaves before at 0 and asks for the newest page. A msgId that does not
            // parse rejects the call. A pageSize that is missing, non-numeric or not above zero is
            // also rejected.
            if (string.IsNullOrWhiteSpace(key) || !int.TryParse(pageSize, out size) || size <= 0
                || (!string.IsNullOrWhiteSpace(msgId) && !long.TryParse(msgId, out before)))
            {
                result.ResultMessage = "参数错误";
                return result;
            }
            string err;
            // Only the validated int goes into TOP, so just digits are concatenated. Example: key
            // "room1", msgId "120", pageSize "20" gives up to 20 messages to or from room1 with ID
            // below 120, newest first. The next page passes the smallest ID of that page. A msgId
            // of 0 or less drops the ID filter and gives the newest page.
            string sql = "select top " + size + " ID, MSG, SENDER, RECEIVER, SENDTIME from CIV_CHAT_MSG where (RECEIVER = @key or SENDER = @key)"
                + (before > 0 ? " and ID < @before" : "") + " order by ID desc";
            // @before is passed even when the filter leaves it unused. A null table means the
            // query failed, and err carries the reason.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err, DbParam.New("key", key), DbParam.New("before", before));
            if (dt == null)
            {
                result.ResultMessage = err;
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                result.MsgList.Add(new ChatMsgEntity
                {
                    ID = Convert.ToInt64(dr["ID"]),
                    Msg = DBTool.ToString(dr["MSG"]),
                    Sender = DBTool.ToString(dr["SENDER"]),
                    Receiver = DBTool.ToString(dr["RECEIVER"]),
                    SendTime = dr["SENDTIME"] is DateTime t ? t.ToString("yyyy-MM-dd HH:mm:ss") : DBTool.ToString(dr["SENDTIME"]),
                });
            }
            // An empty page still counts as a success.
            result.Success();
            return result;
        }

        public static string RecordChatMsg(string msg, string sender, string receiver)
        {
            if (string.IsNullOrWhiteSpace(msg) || string.IsNullOrWhiteSpace(sender) || string.IsNullOrWhiteSpace(receiver))
                return "消息、发送人和接收人不能为空";
            string err;
            // SENDTIME is the server's local time at insert, not a time from the client. Success
            // is judged by the affected row count, and err is returned otherwise.
            int n = DatabaseHelper.Instance.ExecuteNonQuery("insert into CIV_CHAT_MSG(MSG, SENDER, RECEIVER, SENDTIME) values(@msg, @sender, @receiver, @time)",
                out err, DbParam.New("msg", msg), DbParam.New("sender", sender), DbParam.New("receiver", receiver), DbParam.New("time", DateTime.Now));
            return n > 0 ? "OK" : err;
        }

        public static string RecordUserOffLineTime(string datetime, string userName)
        {
            DateTime time;
            // The time text is parsed by DateTime.TryParse under the current culture; an
            // unparsable time or blank user name is rejected before any query.
            if (string.IsNullOrWhiteSpace(userName) || !DateTime.TryParse(datetime, out time))
                return "用户名或时间不正确";
            string err;
            int n = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_CHAT_USEROFFLINE set OFFLINETIME = @time where USERNAME = @user",
                out err, DbParam.New("time", time), DbParam.New("user", userName));
            // The update runs first, and the insert happens only when no row matched and no error
            // came back. This keeps one row per USERNAME, the table's primary key. If the update
            // reported an error, the insert is skipped and that error is returned.
            if (n == 0 && string.IsNullOrEmpty(err))
                n = DatabaseHelper.Instance.ExecuteNonQuery("insert into CIV_CHAT_USEROFFLINE(USERNAME, OFFLINETIME) values(@user, @time)",
                    out err, DbParam.New("time", time), DbParam.New("user", userName));
            return n > 0 ? "OK" : err;
        }
    }
}
