/*
 * Serves short-message requests over PATROLSHORTMESSAGE. List queries build a list of WHERE
 * conditions with matching parameters and hand them to Query, which joins FLOW_USERS twice for the
 * sender and receiver names and maps each row to a ShortMessageBean. Updates and deletes go
 * through Changed, which turns an error into -200 and zero affected rows into -404. Bad input is
 * refused with -100 through Refused before any database call. Condition text is fixed in code and
 * only values travel as parameters, so each condition's parameter must be added together with it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using Robot;
using SyraTix.Entity;

namespace SyraTix.Module
{
    /// <summary>
    /// Short messages between users, kept in PATROLSHORTMESSAGE (MSG_ID, MSG_TIME, SENDERID,
    /// PATROLERID the receiver, MSG_DETAIL, ISGET the state: 0 unread, 1 read; SESSION_ID the
    /// conversation), and the users that messages can be sent to (FLOW_USERS in departments,
    /// FLOW_GROUPS of type 1). A state or a user of -1 stands for any.
    /// </summary>
    public class ShortMessage
    {
        /// <summary>
        /// The left joins keep a message even when its sender or receiver is absent from
        /// FLOW_USERS, leaving SENDER or RECEIVER null; the trailing space lets Query append its
        /// where text directly.
        /// </summary>
        private const string Select = "select m.MSG_ID,m.MSG_TIME,m.SENDERID,m.PATROLERID,m.MSG_DETAIL,m.ISGET,m.SESSION_ID,s.名称 as SENDER,r.名称 as RECEIVER "
            + "from PATROLSHORTMESSAGE m left join FLOW_USERS s on m.SENDERID = s.用户ID left join FLOW_USERS r on m.PATROLERID = r.用户ID ";

        /// <summary>
        /// The messages the user received (or sent), in the state asked for, newest first.
        /// </summary>
        public ResultData<ShortMessageBean> GetShortMessage(int userID, int msgState, bool received)
        {
            // received chooses the column the user is matched on: PATROLERID for the inbox and
            // SENDERID for the sent box.
            var where = new List<string> { (received ? "m.PATROLERID" : "m.SENDERID") + " = @userID" };
            var ps = new List<DbParam> { DbParam.New("userID", userID) };
            AddState(where, ps, msgState);
            return Query(where, ps, "m.MSG_TIME desc");
        }

        /// <summary>
        /// The messages between the user and another (the sender of what the user received, or the
        /// receiver of what the user sent; -1 for any), in the state and the time span asked for.
        /// </summary>
        public ResultData<ShortMessageBean> GetShortMessagePC(int otherID, int userID, int msgState, bool received, string startTime, string endTime)
        {
            var where = new List<string>();
            var ps = new List<DbParam> { DbParam.New("userID", userID) };
            where.Add((received ? "m.PATROLERID" : "m.SENDERID") + " = @userID");
            // -1 drops the filter on the other party, so messages with everyone are returned.
            if (otherID != -1)
            {
                where.Add((received ? "m.SENDERID" : "m.PATROLERID") + " = @otherID");
                ps.Add(DbParam.New("otherID", otherID));
            }
            AddState(where, ps, msgState);
            DateTime time;
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // A time that is given but cannot be parsed refuses the whole call instead of
                // being dropped, so the span never silently widens; a blank time leaves that end
                // open.
                if (!DateTime.TryParse(startTime, out time))
                {
                    return Refused<ShortMessageBean>(-100, "开始时间无效");
                }
                where.Add("m.MSG_TIME >= @startTime");
                ps.Add(DbParam.New("startTime", time));
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                if (!DateTime.TryParse(endTime, out time))
                {
                    return Refused<ShortMessageBean>(-100, "结束时间无效");
                }
                where.Add("m.MSG_TIME <= @endTime");
                ps.Add(DbParam.New("endTime", time));
            }
            // Sorted oldest first, unlike GetShortMessage, which sorts newest first.
            return Query(where, ps, "m.MSG_TIME");
        }

        /// <summary>
        /// The number of the user's unread messages.
        /// </summary>
        public ResultData<string> GetUnReadCount(string user)
        {
            int userID;
            if (!int.TryParse(user, out userID))
            {
                return Refused<string>(-100, "用户ID无效");
            }
            string err;
            // Only ISGET = 0 counts as unread, so messages in any other state are excluded.
            object count = DatabaseHelper.Instance.ExecuteScalar("select count(*) from PATROLSHORTMESSAGE where PATROLERID = @userID and ISGET = 0", out err, DbParam.New("userID", userID));
            // Failure is detected through err, and count is not used in that case.
            if (!string.IsNullOrEmpty(err))
            {
                return Refused<string>(-200, err);
            }
            var result = new ResultData<string>();
            result.DataList.Add(Convert.ToString(count));
            result.Success();
            return result;
        }

        /// <summary>
        /// Sets the state of a message (1 read, 0 unread).
        /// </summary>
        public ResultWithoutData SetMessageState(string id, string status)
        {
            int msgID, state;
            // The state is not limited to 0 and 1 here; any integer sent is stored.
            if (!int.TryParse(id, out msgID) || !int.TryParse(status, out state))
            {
                // Refused builds a ResultData<string> that is returned where a ResultWithoutData
                // is expected, so ResultData<T> must convert to ResultWithoutData.
                return Refused<string>(-100, "消息ID或状态无效");
            }
            // A message ID that does not exist affects no rows, which Changed reports as -404.
            return Changed("update PATROLSHORTMESSAGE set ISGET = @state where MSG_ID = @id", DbParam.New("state", state), DbParam.New("id", msgID));
        }

        public ResultWithoutData DeleteMsgById(int msgId)
        {
            // Deleting a message that is already gone also gives -404, so a repeated delete is
            // reported as missing.
            return Changed("delete from PATROLSHORTMESSAGE where MSG_ID = @id", DbParam.New("id", msgId));
        }

        /// <summary>
        /// Sends the message to each receiver (ids separated by commas), unread, in the conversation given.
        /// </summary>
        public ResultWithoutData SendMessage(string msgDetail, string senderID, string msgID, string sessionID, string receiverID)
        {
            // session stays -1 when sessionID is blank, and -1 is then stored as the session,
            // which GetHistoryMessage reads as no conversation.
            int sender, session = -1;
            if (string.IsNullOrWhiteSpace(msgDetail))
            {
                return Refused<string>(-100, "消息内容不能为空");
            }
            if (!int.TryParse(senderID, out sender) || (!string.IsNullOrWhiteSpace(sessionID) && !int.TryParse(sessionID, out session)))
            {
                return Refused<string>(-100, "发送人或会话ID无效");
            }
            var receivers = new List<int>();
            // All receivers are parsed before anything is written, so one bad ID, as in "3,x",
            // refuses the call with no message sent. A null or blank list is refused too, because
            // splitting an empty string yields one empty item.
            foreach (string one in (receiverID ?? "").Split(','))
            {
                int receiver;
                if (!int.TryParse(one.Trim(), out receiver))
                {
                    return Refused<string>(-100, "接收人ID无效");
                }
                receivers.Add(receiver);
            }
            var result = new ResultWithoutData();
            // Each receiver gets its own row stamped with its own DateTime.Now. An error stops the
            // loop with -200, and rows already inserted for earlier receivers are not removed.
            foreach (int receiver in receivers)
            {
                string err;
                // ISGET is written as 0, so every new message starts unread for its receiver.
                DatabaseHelper.Instance.ExecuteNonQuery("insert into PATROLSHORTMESSAGE(MSG_TIME,PATROLERID,MSG_DETAIL,ISGET,SENDERID,SESSION_ID) values(@time,@receiver,@detail,0,@sender,@session)",
                    out err, DbParam.New("time", DateTime.Now), DbParam.New("receiver", receiver), DbParam.New("detail", msgDetail), DbParam.New("sender", sender), DbParam.New("session", session));
                if (!string.IsNullOrEmpty(err))
                {
                    result.ResultCode = -200;
                    result.ResultMessage = err;
                    return result;
                }
            }
            return result.Success();
        }

        /// <summary>
        /// The conversation of the message: the messages of its session (the message alone when it
        /// has none), oldest first.
        /// </summary>
        public ResultData<ShortMessageBean> GetHistoryMessage(string msgID)
        {
            int id;
            if (!int.TryParse(msgID, out id))
            {
                return Refused<ShortMessageBean>(-100, "消息ID无效");
            }
            string err;
            // First looks up the message's session; a failed query and a missing message both
            // return -404 here.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select SESSION_ID from PATROLSHORTMESSAGE where MSG_ID = @id", out err, DbParam.New("id", id));
            if (dt == null || dt.Rows.Count == 0)
            {
                return Refused<ShortMessageBean>(-404, "消息不存在");
            }
            // The raw value is checked for DBNull alongside the converted one, so both a NULL
            // session and -1 fall back to returning the message alone.
            int session = DBTool.ToInt(dt.Rows[0][0]);
            if (dt.Rows[0][0] == DBNull.Value || session == -1)
            {
                return Query(new List<string> { "m.MSG_ID = @id" }, new List<DbParam> { DbParam.New("id", id) }, "m.MSG_TIME");
            }
            // Otherwise every message that shares the session is returned, whoever sent or
            // received it.
            return Query(new List<string> { "m.SESSION_ID = @session" }, new List<DbParam> { DbParam.New("session", session) }, "m.MSG_TIME");
        }

        /// <summary>
        /// Lists the users of departments, which are groups of type 1, sorted by department and
        /// then user. distinct removes duplicate role rows, but a user in two departments appears
        /// once in each.
        /// </summary>
        public ResultData<MsgUserEntity> GetShortMsgUserList()
        {
            var result = new ResultData<MsgUserEntity>();
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(
                "select distinct t1.名称,t1.用户ID,t2.机构ID,t3.名称 部门名称 from FLOW_USERS t1, FLOW_USER_ROLE t2, FLOW_GROUPS t3 where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 order by t2.机构ID, t1.用户ID",
                out err);
            if (dt == null)
            {
                result.ResultCode = -200;
                result.ResultMessage = err;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                result.DataList.Add(new MsgUserEntity
                {
                    UserName = DBTool.ToString(row["名称"]),
                    UserID = DBTool.ToInt(row["用户ID"]),
                    DepartID = DBTool.ToInt(row["机构ID"]),
                    DepartName = DBTool.ToString(row["部门名称"])
                });
            }
            result.Success();
            return result;
        }

        /// <summary>
        /// Groups the flat list by department in the order Query returned them, taking the
        /// department name from the first user because every row of a department carries the same
        /// one. On a database error the result copies the error code and holds an empty list.
        /// </summary>
        public ResultData<MsgUserList> GetShortMsgUserListPC()
        {
            var users = GetShortMsgUserList();
            var result = new ResultData<MsgUserList>();
            result.ResultCode = users.ResultCode;
            result.ResultMessage = users.ResultMessage;
            foreach (var department in users.DataList.GroupBy(u => u.DepartID))
            {
                var list = new MsgUserList { DepartID = department.Key, DepartName = department.First().DepartName };
                list.Users.AddRange(department);
                result.DataList.Add(list);
            }
            return result;
        }

        /// <summary>
        /// -1 means any state and adds no condition; any other value, including values other than 0
        /// and 1, is matched exactly.
        /// </summary>
        private static void AddState(List<string> where, List<DbParam> ps, int msgState)
        {
            if (msgState != -1)
            {
                where.Add("m.ISGET = @state");
                ps.Add(DbParam.New("state", msgState));
            }
        }

        private static ResultData<ShortMessageBean> Query(List<string> where, List<DbParam> ps, string order)
        {
            var result = new ResultData<ShortMessageBean>();
            string err;
            // where must hold at least one condition because the word where is always written;
            // every caller adds a user or ID condition first.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(Select + "where " + string.Join(" and ", where) + " order by " + order, out err, ps);
            if (dt == null)
            {
                result.ResultCode = -200;
                result.ResultMessage = err;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                // A NULL SESSION_ID is reported as -1, the same value SendMessage stores when
                // there is no conversation.
                result.DataList.Add(new ShortMessageBean
                {
                    Msg_ID = DBTool.ToString(row["MSG_ID"]),
                    Msg_Time = DBTool.ToDateString(row["MSG_TIME"]),
                    SenderID = DBTool.ToInt(row["SENDERID"]),
                    Sender = DBTool.ToString(row["SENDER"]),
                    ReceiverID = DBTool.ToInt(row["PATROLERID"]),
                    Receiver = DBTool.ToString(row["RECEIVER"]),
                    Msg_Detail = DBTool.ToString(row["MSG_DETAIL"]),
                    Msg_State = DBTool.ToInt(row["ISGET"]),
                    SESSION_ID = row["SESSION_ID"] == DBNull.Value ? -1 : DBTool.ToInt(row["SESSION_ID"])
                });
            }
            result.Success();
            return result;
        }

        private static ResultWithoutData Changed(string sql, params DbParam[] ps)
        {
            var result = new ResultWithoutData();
            string err;
            // count is the number of affected rows, and 0 means no message had that ID.
            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out err, ps);
            if (!string.IsNullOrEmpty(err))
            {
                result.ResultCode = -200;
                result.ResultMessage = err;
                return result;
            }
            if (count <= 0)
            {
                result.ResultCode = -404;
                result.ResultMessage = "消息不存在";
                return result;
            }
            return result.Success();
        }

        /// <summary>
        /// Builds a failed result without touching the database; the caller chooses the code, -100
        /// for bad input or -404 for a missing message.
        /// </summary>
        private static ResultData<T> Refused<T>(int code, string message)
        {
            var result = new ResultData<T>();
            result.ResultCode = code;
            result.ResultMessage = message;
            return result;
        }
    }
}
