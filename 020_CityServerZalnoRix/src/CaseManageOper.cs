/*
 * Sends SMS and WeChat notifications about open work-order cases and pending events, and records
 * each attempt in send-record tables so later runs can skip successes and retry failures.
 * CaseInfoSendOut reads open flow cases together with the handler's phone or WeChat id. It sends
 * through ShortMessageService or REST, then merges one status row per case, flow, activity and
 * recipient. EventInfoSendOut reads the configured event tables, marks withdrawn or rolled-back
 * events as unsent, resends every unsent record, then sends new pending events to each recipient
 * configured in the system dictionary. Both methods report through errMsg and statusCode,
 * returning early when a query fails and collecting per-row write failures while processing goes
 * on.
 */
using CityServer.AlSMSService;
using CityServer.Common;
using CityServer.LogManager;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.ZalnoRix
{
    /// <summary>
    /// Has no fields; every call builds its own ShortMessageService, so nothing carries over
    /// between calls.
    /// </summary>
    public class CaseManageOper
    {
        /// <summary>
        /// 工单信息通知
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void CaseInfoSendOut(out string errMsg, out string statusCode)
        {
            errMsg = "";
            // statusCode stays "0000" only when no step leaves text in errMsg; any failure
            // switches it to "EX1001".
            statusCode = "0000";

            string mess = "0000";
            string sql;
            string errmsg;

            ShortMessageService messageservice = new ShortMessageService();

            // Picks cases whose handler has a non-empty phone, excluding any ID0 that already has
            // a record matching case number, flow, activity, handler and ID0 with SMS status 1, so
            // successful sends are not repeated while status-0 rows are sent again.
            DataTable infotable = DataBaseHelper.ExecuteDataTable(@"select t.*,t1.PHONE from FLOWDOINGCASE t left join FLOW_USERS t1 
                                on t.承办人ID = t1.用户ID where ID0 not in (
                                select t2.ID0 from FLOWDOINGCASE t2 left join 工单短信发送记录表 t3 on t2.案件编号 = t3.工单编号 
                                where t2.流程名称 = t3.流程名称 and t2.活动名称 = t3.活动名称 and t2.承办人 = t3.接收人 and t2.ID0 = t3.ID0 and 短信发送状态 = 1) and t1.PHONE is not null and t1.PHONE <> ''", out errMsg);
            // A non-empty errMsg here means the query failed, so the method stops before sending
            // anything.
            if (errMsg != "")
            {
                statusCode = "EX1001";
                errMsg = "获取需发送短信工单失败:" + errMsg;
                return;
            }

            foreach (DataRow dr in infotable.Rows)
            {
                //返回代码
                string code = "";
                //成功标志
                string sentstatus = "";

                string databaseid = DBTool.ToString(dr["ID0"]);
                string phone = DBTool.ToString(dr["PHONE"]);
                string caseid = DBTool.ToString(dr["案件编号"]);
                string typeName = DBTool.ToString(dr["流程名称"]);//流程名称
                string activeName = DBTool.ToString(dr["活动名称"]);//活动名称
                string oldUser = DBTool.ToString(dr["前承办人"]);//前承办人
                string oldDate = DBTool.ToDateString(dr["承办时间"]);//承办时间
                string nowuser = DBTool.ToString(dr["承办人"]);
                string nowdate = DBTool.ToDateString(DateTime.Now);//短信发送时间

                // The out message is not inspected; an empty out code is recorded as status 1 and
                // any other code as status 0.
                messageservice.SendOutCaseInfo(phone, caseid, typeName, activeName, oldUser, oldDate, out mess, out code);
                if (code == "")
                {
                    sentstatus = "1";
                }
                else
                {
                    sentstatus = "0";
                }

                // The merge is keyed on ID0, case number, flow, activity and recipient, so a retry
                // updates the same row's time and status instead of inserting another; ID0 and the
                // status are spliced as bare numbers, and text values go through SqlText.
                sql = @"merge into 工单短信发送记录表 l
                            using (select " + databaseid + " ID0,'" + SqlText(caseid) + "' 工单编号,'" + SqlText(typeName) + "' 流程名称,'" + SqlText(activeName) + "' 活动名称,'" + SqlText(nowuser) + "' 接收人,'" + SqlText(nowdate) + "' 短信发送时间," + sentstatus + @" 短信发送状态) r
                            on l.ID0 = r.ID0 and l.工单编号 = r.工单编号 and l.流程名称 = r.流程名称 and l.活动名称 = r.活动名称 and l.接收人 = r.接收人
                            when matched then update set 
	                        短信发送时间 = r.短信发送时间,
	                        短信发送状态 = r.短信发送状态
                            when not matched then insert(ID0,工单编号,流程名称,活动名称,接收人,短信发送时间,短信发送状态)values(r.ID0,r.工单编号,r.流程名称,r.活动名称,r.接收人,r.短信发送时间,r.短信发送状态);";

                // Zero or fewer affected rows counts as failure; the details are appended to
                // errMsg and the loop moves on to the next case.
                if (DataBaseHelper.ExecuteNonQuery(sql, out errmsg) <= 0)
                {
                    errMsg += "添加或修改短信发送记录失败，工单编号：" + caseid + ",流程名称：" + typeName + ",活动名称：" + activeName + ",接收人：" + nowuser + ",时间：" + nowdate + ",错误原因：" + errmsg + "；";
                }
            }

            // WeChat pass: excludes cases that have a record with WeChat status 1 matching case
            // number, flow, activity and handler, without comparing ID0 as the SMS query does.
            DataTable wxtable = DataBaseHelper.ExecuteDataTable(@"select t.*,t1.wxid from FLOWDOINGCASE t left join FLOW_USERS t1 
                                on t.承办人ID = t1.用户ID where ID0 not in (
                                select t2.ID0 from FLOWDOINGCASE t2 left join 工单短信发送记录表 t3 on t2.案件编号 = t3.工单编号 
                                where t2.流程名称 = t3.流程名称 and t2.活动名称 = t3.活动名称 and t2.承办人 = t3.接收人 and 微信发送状态 = 1) and t1.PHONE is not null and t1.wxid <> ''", out errMsg);
            if (errMsg != "")
            {
                statusCode = "EX1001";
                errMsg = "获取需发送微信工单失败:" + errMsg;
                return;
            }

            // The template is the dictionary node named for work orders under the WeChat push
            // template parent; SMS sends above have already happened when a blank template aborts
            // here.
            string template = DBTool.ToString(DataBaseHelper.ExecuteScalar("select NODEVALUE from SYSDATADICTIONARY where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '微信推送模板') and NODENAME = '工单模板'"));
            if (string.IsNullOrWhiteSpace(template))
            {
                statusCode = "EX1001";
                errMsg = "请配置微信工单推送模板！";
                return;
            }

            foreach (DataRow dr in wxtable.Rows)
            {
                //sentstatus:消息推送成功状态标识
                string sentstatus = "";

                string wxid = DBTool.ToString(dr["wxid"]);
                string caseid = DBTool.ToString(dr["案件编号"]);
                string typeName = DBTool.ToString(dr["流程名称"]);//流程名称
                string activeName = DBTool.ToString(dr["活动名称"]);//活动名称
                string oldUser = DBTool.ToString(dr["前承办人"]);//前承办人
                string oldDate = DBTool.ToDateString(dr["承办时间"]);//承办时间
                string nowuser = DBTool.ToString(dr["承办人"]);
                string nowdate = DBTool.ToDateString(DateTime.Now);//短信发送时间                

                // Template placeholders {0} to {4} receive case number, flow, activity, previous
                // handler and handling time; a placeholder index above 4 makes string.Format throw
                // FormatException.
                string content = string.Format(template, caseid, typeName, activeName, oldUser, oldDate);

                // Success is a returned statusCode of "0000"; a failed push is written to the log
                // only and is not added to errMsg.
                CityServer.Lawer.Status sta = new CityServer.Common.REST().SendWXTempleMsg_zalnorix("", wxid, content, "4");
                if (sta.statusCode == "0000")
                {
                    sentstatus = "1";
                }
                else
                {
                    sentstatus = "0";
                    Logger.Append(DateTime.Now, "CaseInfoSendOut", "CityServer.ZalnoRix", 0, "微信推送", "工单编号：" + caseid + ",流程名称：" + typeName + ",活动名称：" + activeName + ",接收人：" + nowuser + ",时间：" + nowdate + ",错误原因：" + sta.errMsg, "");
                }

                // Keyed on case number, flow, activity and recipient without ID0, and it touches
                // only the WeChat time and status columns, so SMS columns on an existing row are
                // kept; inserted rows do not supply ID0 or SMS columns.
                sql = @"merge into 工单短信发送记录表 l
                            using (select '" + SqlText(caseid) + "' 工单编号,'" + SqlText(typeName) + "' 流程名称,'" + SqlText(activeName) + "' 活动名称,'" + SqlText(nowuser) + "' 接收人,'" + SqlText(nowdate) + "' 微信发送时间," + sentstatus + @" 微信发送状态) r
                            on l.工单编号 = r.工单编号 and l.流程名称 = r.流程名称 and l.活动名称 = r.活动名称 and l.接收人 = r.接收人
                            when matched then update set 
	                        微信发送时间 = r.微信发送时间,
	                        微信发送状态 = r.微信发送状态
                            when not matched then insert(工单编号,流程名称,活动名称,接收人,微信发送时间,微信发送状态)values(r.工单编号,r.流程名称,r.活动名称,r.接收人,r.微信发送时间,r.微信发送状态);";

                if (DataBaseHelper.ExecuteNonQuery(sql, out errmsg) <= 0)
                {
                    errMsg += "添加或修改微信发送记录失败，工单编号：" + caseid + ",流程名称：" + typeName + ",活动名称：" + activeName + ",接收人：" + nowuser + ",时间：" + nowdate + ",错误原因：" + errmsg + "；";
                }
            }

            // Any accumulated write failure still turns the overall result into "EX1001".
            if (errMsg != "")
            {
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// 事件信息通知
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void EventInfoSendOut(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            string sql = "";
            string errmsg1 = "";
            string errmsg2 = "";
            // Holds the event table names from configuration; the reset, resend and new-event
            // queries all build their SQL from this list.
            List<string> tables = new List<string>();

            ShortMessageService messageservice = new ShortMessageService();

            // Each returned table name is later placed into SQL verbatim as a table identifier.
            sql = "select 事件主表 from 工单事件配置表 where 是否发起  = 0";
            DataTable tab = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "EX1001";
                errMsg = "获取事件配置信息失败:" + errMsg;
                return;
            }
            foreach (DataRow dr in tab.Rows)
            {
                tables.Add(DBTool.ToString(dr["事件主表"]));
            }

            // Resets to unsent any recorded event that is pending with update state withdrawn or
            // rollback-ended and whose update time differs from the recorded one or was never
            // recorded. For tables A and B this produces "in (select … from A t … union all select
            // … from B t …)".
            sql = "update 事件短信发送记录表 set 短信发送状态 = 0 where 事件编号 in (";
            for (int i = 0; i < tables.Count; i++)
            {
                sql += @"select t.事件编号 from " + tables[i] + @" t left join 事件短信发送记录表 t1 on t.事件编号 = t1.事件编号 where t.上报人名称 = t1.上报人名称 and t.上报时间 = t1.上报时间 and t.事件状态 = '待处理' and (t.更新状态 = '撤回' or t.更新状态 = '回退结束') and (t.更新时间 <> t1.更新时间 or t1.更新时间 is null)";
                // Breaking on the last table keeps a trailing "union all" out of the statement.
                if (i + 1 >= tables.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all ";
                }
            }
            sql += ")";
            DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "更新撤回事件短信发送状态失败:" + errMsg;
                return;
            }
            // Picks up both the rows just reset and any earlier send failures, since both carry
            // status 0.
            sql = @"select * from 事件短信发送记录表 where 短信发送状态 = 0";
            DataTable infotable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "EX1001";
                errMsg = "获取发送失败短信信息失败:" + errMsg;
                return;
            }
            foreach (DataRow dr in infotable.Rows)
            {
                //流水号
                string ID = "";
                //返回代码
                string code = "0000";
                //成功标志
                string sentstatus = "";
                string errmsg = "";

                string eventID = DBTool.ToString(dr["事件编号"]);
                string eventName = DBTool.ToString(dr["事件名称"]);
                string reportPerson = DBTool.ToString(dr["上报人名称"]);
                string reportTime = DBTool.ToString(dr["上报时间"]);
                string nowDate = DBTool.ToDateString(DateTime.Now);//短信发送时间
                string receiveName = DBTool.ToString(dr["接收人"]);
                string receivePhone = DBTool.ToString(dr["接收人电话"]);

                // Success is judged by the out ID being empty; the out code is not checked.
                messageservice.SendOutEventInfo(receivePhone, eventID, eventName, reportPerson, reportTime, out code, out ID);
                if (ID == "")
                {
                    sentstatus = "1";
                }
                else
                {
                    sentstatus = "0";
                }
                // Stores the event's latest update time across all event tables, formatted with
                // SQL Server style 121. The reset query above then stops matching this event until
                // its update time changes again. The WHERE clause includes recipient name and
                // phone, so each recipient's row is updated separately.
                sql = @"update 事件短信发送记录表 set 短信发送时间 = '" + SqlText(nowDate) + @"',短信发送状态 = " + sentstatus +
                    ",更新时间 = (select convert(nvarchar(50), max(u.更新时间), 121) from (" + string.Join(" union all ", tables.Select(tb => "select 事件编号,更新时间 from " + tb)) + ") u where u.事件编号 = '" + SqlText(eventID) + "')" +
                    " where 事件编号 = '" + SqlText(eventID) + "' and 事件名称 = '" + SqlText(eventName) + "' and 上报人名称 = '" + SqlText(reportPerson) + "' and 上报时间 = '" + SqlText(reportTime) + "' and 接收人 = '" + SqlText(receiveName) + "' and 接收人电话 = '" + SqlText(receivePhone) + "'";
                // Failures here go to errmsg1 so that later queries reusing errMsg do not
                // overwrite them.
                if (DataBaseHelper.ExecuteNonQuery(sql, out errmsg) <= 0)
                {
                    errmsg1 += "修改发送记录失败，事件编号：" + eventID + ",事件名称：" + eventName + ",接收人：" + receiveName + ",时间：" + nowDate + ",错误原因：" + errmsg + "；";
                }
            }

            // Recipients are child nodes of the dictionary entry for event-handling SMS
            // recipients: NODENAME is the recipient name and NODEVALUE the phone.
            sql = "select * from SYSDATADICTIONARY where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '事件办理短信接收人')";
            DataTable phonetable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "EX1001";
                errMsg = "获取短信接收人失败:" + errMsg;
                return;
            }
            // With no recipients configured the method stops here, after resends have already been
            // attempted.
            if (phonetable.Rows.Count <= 0)
            {
                statusCode = "EX1001";
                errMsg = "请配置事件办理短信接收人";
                return;
            }

            // Selects pending, not-deleted events that have no record at all, joining the
            // per-table selects with union all. Once rows are inserted below, an event leaves this
            // path and is only retried through the status-0 resend path.
            sql = "select 事件编号,事件名称,上报人名称,上报时间,更新时间";
            for (int i = 0; i < tables.Count; i++)
            {
                sql += " from " + tables[i] + " where 事件状态 = '待处理' and (是否删除 is null or 是否删除 =0) and 事件编号 not in (select distinct 事件编号 from 事件短信发送记录表)";
                if (i + 1 >= tables.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select 事件编号,事件名称,上报人名称,上报时间,更新时间";
                }
            }
            DataTable otherinfotable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "EX1001";
                errMsg = "获取事件待办信息失败:" + errMsg;
                return;
            }
            foreach (DataRow dr in otherinfotable.Rows)
            {
                //流水号
                string ID = "";
                //返回代码
                string code = "0000";
                //成功标志
                string sentstatus = "";
                string errmsg = "";

                string eventID = DBTool.ToString(dr["事件编号"]);
                string eventName = DBTool.ToString(dr["事件名称"]);
                string reportPerson = DBTool.ToString(dr["上报人名称"]);
                string reportTime = DBTool.ToString(dr["上报时间"]);
                string updateTime = DBTool.ToString(dr["更新时间"]);
                string nowDate = DBTool.ToDateString(DateTime.Now);//短信发送时间

                // Each new event goes to every configured recipient, one SMS and one inserted
                // record each.
                foreach (DataRow photr in phonetable.Rows)
                {
                    string receiveName = DBTool.ToString(photr["NODENAME"]);
                    string receivePhone = DBTool.ToString(photr["NODEVALUE"]);

                    messageservice.SendOutEventInfo(receivePhone, eventID, eventName, reportPerson, reportTime, out code, out ID);
                    if (ID == "")
                    {
                        sentstatus = "1";
                    }
                    else
                    {
                        sentstatus = "0";
                    }
                    // The event's current update time is stored as the baseline that the reset
                    // query compares against on later runs.
                    sql = "insert into 事件短信发送记录表(事件编号,事件名称,上报人名称,上报时间,更新时间,接收人,接收人电话,短信发送时间,短信发送状态) values('" + SqlText(eventID) + "','" + SqlText(eventName) + "','" + SqlText(reportPerson) + "','" + SqlText(reportTime) + "','" + SqlText(updateTime) + "','" + SqlText(receiveName) + "','" + SqlText(receivePhone) + "','" + SqlText(nowDate) + "'," + sentstatus + ")";
                    
                    if (DataBaseHelper.ExecuteNonQuery(sql, out errmsg) <= 0)
                    {
                        // Insert failures are collected in errmsg2 and the loop continues with the
                        // next recipient.
                        errmsg2 += "添加或修改发送记录失败，事件编号：" + eventID + ",事件名称：" + eventName + ",接收人：" + receiveName + ",时间：" + nowDate + ",错误原因：" + errmsg + "；";
                    }
                }
            }
            // errMsg is rebuilt from both collected lists, so any failure in either pass yields
            // "EX1001".
            errMsg = errmsg1 + errmsg2;
            if (errMsg != "")
            {
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// Doubles single quotes so a value fits inside a '…' SQL literal, and maps null to an
        /// empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
