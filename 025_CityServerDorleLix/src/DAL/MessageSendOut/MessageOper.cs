/*
 * Sends one text message for each in-progress case row that has not been messaged yet, then marks
 * that row as sent. It selects rows from FLOWDOINGCASE joined to FLOW_USERS on the handler ID,
 * which supplies the phone number, and skips flows listed in flowIDs. For each row it builds the
 * message text, using the "在办案件提醒" template when one exists, sends it through MailContext and
 * writes 是否发送短信=1. The outcome is reported through statusCode and errMsg.
 */
using System;
using System.Linq;
using System.Data;
using TalreLia;
using Robot;

namespace CityServer.DorleLix.DAL.MessageSendOut
{
    class MessageOper
    {
        /// <summary>
        /// 未发送且正在流程中的消息 发送手机短信，目前用于除了调度派工以外的各类消息
        /// </summary>
        /// <param name="flowIDs">调度派工的NEXTIDs</param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void SendMailByDoingTable(string flowIDs, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            try
            {
                //目前调度工单逻辑是不走工作流 由flowdoingcase表找到调度派工的那条数据并发送手机短信 didnot相关可能会出现重复发送
                //避免这种情况 调度工单过滤掉
                string sql = @"select a.*,c.PHONE from FLOWDOINGCASE a ,FLOW_USERS c 
                                    where a.承办人ID=c.用户ID and a.前承办人<>c.名称 and (a.是否发送短信=0 or a.是否发送短信 is null) and a.流程ID not in ({0})";
                // flowIDs is pasted verbatim inside NOT IN (...), so the caller must pass a ready
                // comma-separated list of SQL values; for example "12,15" gives "not in (12,15)".
                sql = string.Format(sql, flowIDs);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // An empty errMsg is the only success signal checked here; any error text returns
                // 1001 before any message is sent.
                if (errMsg != "")
                {
                    statusCode = "1001";
                    return;
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The templates are fetched once for the whole batch and reused for every row.
                    MailTemplatesResult templates = new MailREST().GetMailTemplates();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string receiver = dt.Rows[i]["PHONE"].ToString();//用户手机
                        string flowName = dt.Rows[i]["流程名称"].ToString();
                        string caseDID = dt.Rows[i]["案件编号"].ToString();
                        if (string.IsNullOrWhiteSpace(caseDID))
                            caseDID = dt.Rows[i]["案件编号"].ToString();
                        // This default text is used unless a template titled "在办案件提醒" is found
                        // below.
                        string content = "您有一条新案件" + caseDID + "需要及时办理";
                        if (templates.templates.Count > 0)
                        {
                            // The template's 【案件编号】 placeholder is replaced with the case number,
                            // so a template containing "【案件编号】" and case A17 yields the same text
                            // with A17 in that spot.
                            if (templates.templates.FindAll(item => item.title == "在办案件提醒").Count > 0)
                            {
                                content = templates.templates.Find(item => item.title == "在办案件提醒").
                                    content.Replace("【案件编号】", caseDID);
                            }
                        }
                        // Rows without a phone number are not sent, but they are still marked as
                        // sent below, so they are not picked up again.
                        if (!string.IsNullOrWhiteSpace(receiver))
                        {
                            new MailContext("SOLDANIA", content, receiver, "").Send();
                        }
                        string sql1 = "update FLOWDOINGCASE set 是否发送短信=1 where ID0={0}";
                        sql1 = string.Format(sql1, dt.Rows[i]["ID0"].ToString());
                        // Each row is marked right after its send. If an update affects no rows,
                        // the loop stops with 1001: the current row has already been sent, and
                        // later rows stay unsent and unmarked for a later run.
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sql1, ref errMsg) <= 0)
                        {
                            statusCode = "1001";
                            return;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                statusCode = "0000";
                errMsg = ex.Message;
            }
        }
    }
}
