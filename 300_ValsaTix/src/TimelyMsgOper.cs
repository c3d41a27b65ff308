/*
 * Manages the short messages in PATROLSHORTMESSAGE, including the notices that AddReportMsg
 * creates. Listing returns one recipient's messages, paged, with recipient and sender names joined
 * in from FLOW_USERS. Messages can be deleted by a comma-separated ID string or by a list, and
 * marked by setting ISGET to '1', the column that AddReportMsg inserts as 0. Every ID is quoted
 * with its single quotes doubled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;

namespace ValsaTix
{
    public class TimelyMsgOper
    {
        public List<TimelyMsg> GetAllTimelyMsg(string userID, int pageSize, int pageNum, string sortField, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // The recipient is matched through the joined FLOW_USERS row, so a message whose
            // PATROLERID has no user row never appears.
            DataTable dt = CityServer.Lawer.DBTool.GetPagedDatatable(string.Format(@"select msg.*,users.名称 as 接收人,users.用户ID as 接收人ID,users2.名称 as 发送人 from  [PATROLSHORTMESSAGE]  msg
            left join [FLOW_USERS] users
            on msg.PATROLERID = users.用户ID
            left join [FLOW_USERS] users2
            on msg.SENDERID = users2.用户ID 
            where users.用户ID = '{0}'", (userID ?? "").Replace("'", "''")), pageNum, pageSize, sortField, direction, out totalNum, out errMsg);
            if (dt == null && errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<TimelyMsg> result = new List<TimelyMsg>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TimelyMsg timelyMsg = new TimelyMsg();
                timelyMsg.TimelyMsgID = dt.Rows[i]["MSG_ID"].ToString();
                timelyMsg.MsgContent = dt.Rows[i]["MSG_DETAIL"].ToString();
                timelyMsg.SendTime = dt.Rows[i]["MSG_TIME"].ToString();
                timelyMsg.Accepter = dt.Rows[i]["接收人"].ToString();
                timelyMsg.Sender = dt.Rows[i]["发送人"].ToString();
                // ReMark carries the raw ISGET value, which changeReMark sets to '1'.
                timelyMsg.ReMark = dt.Rows[i]["ISGET"].ToString();
                result.Add(timelyMsg);
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }

        public int DeleteTimelyMsg(string TimelyMsgID)
        {
            try
            {
                // IDs are trimmed and stripped of surrounding quotes before being requoted: "5,
                // '7'" becomes '5','7'. A null or empty input gives one empty ID.
                string msgids = string.Join(",", (TimelyMsgID ?? "").Split(',')
                    .Select(id => "'" + id.Trim().Trim('\'').Replace("'", "''") + "'").ToArray());
                string sqlStr = string.Format(@"delete  from PATROLSHORTMESSAGE where MSG_ID in ({0})", msgids);
                return Robot.DatabaseHelper.Instance.ExecuteNonQuery(sqlStr);
            }
            catch
            {
                // Any error surfaces as a bare Exception, without the original message.
                throw new Exception();
            }
        }

        public int oneKeyDelete(List<TimelyMsg> TimelyMsgList)
        {
            int result = 0;
            List<string> sqlList = new List<string>();
            foreach (TimelyMsg timelyMsg in TimelyMsgList)
            {
                string sql = string.Format("delete from  PATROLSHORTMESSAGE where MSG_ID in ('{0}')", (timelyMsg.TimelyMsgID ?? "").Replace("'", "''"));
                sqlList.Add(sql);
            }
            if (sqlList.Count > 0)
            {
                // All deletes run as one semicolon-joined batch in a single call; an empty list
                // returns 0 without touching the database, and a null list throws.
                string sqlStr = string.Join(";", sqlList);
                result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sqlStr);
            }
            return result;
        }

        public int changeReMark(List<TimelyMsg> timelyMsg)
        {
            List<String> MsgstrIDList = new List<string>();
            for (int i = 0, length = timelyMsg.Count; i < length; i++)
            {
                MsgstrIDList.Add("'" + (timelyMsg[i].TimelyMsgID ?? "").Replace("'", "''") + "'");
            }
            string[] msgidArray = MsgstrIDList.ToArray();
            string msgids = "";
            msgids = string.Join(",", msgidArray);
            // ISGET is set to '1' for every listed ID in one update, and the affected-row count is
            // returned.
            string sql = string.Format(@"update PATROLSHORTMESSAGE set ISGET = '{0}' where MSG_ID in ({1})", "1", msgids);

            return Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);
        }
    }
}
