/*
 * Hooks into the case framework's workflow lifecycle by overriding CaseManagerInjection members.
 * Each override first checks the flow, event or node name and does nothing for the others. A
 * handover submission is checked against the attendance schedule table 钉钉考勤排班表 to refuse a
 * duplicate. Confirming a handover writes the receivers' names back to the case. Closing an
 * inspection-exception case posts a system notice, and closing a dispatch instruction is
 * time-limited. Abnormal device patrol feedback starts a new inspection-exception flow through
 * FlowConfigOper, and a reported event sends a DingTalk message. No state is kept between calls;
 * the two helpers prepare values that are concatenated into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using CityServer.Lawer;
using System.Data;
using CityWorkFlow.Module;
using CityServer.LogManager;
using Newtonsoft.Json;

namespace CityServer.ZalnoVio
{
    /// <summary>
    /// 泰和一巡查处理模块,一个流程实例完成之后该类如果被实例化，那么函数将会被自动调用
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal of concatenated
        /// SQL; null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any ']' inside it; null becomes '[]'.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 后处理流程回传数据
        /// </summary>
        /// <param name="param">传入的参数信息</param>
        /// <param name="statusCode">返回得结果代码</param>
        /// <param name="errMsg">返回的错误信息</param>
        /// <returns></returns>
        public override bool CustomPostFlowNodeData(TelnoDex.FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            // These defaults mean no objection; only the duplicate path below changes them.
            statusCode = "0000";
            errMsg = "";
            string eventName = param.caseInfo.EventName;//事件名称
            string flowNodeName = param.caseInfo.NodeName;//流程环节名称
            // Both handover event types are screened the same way, and only at the 交接班申请 node; any
            // other event or node returns false untouched.
            if ((eventName == "交接班" && flowNodeName == "交接班申请") || (eventName == "调度交接班" && flowNodeName == "交接班申请"))
            {
                int userID = param.caseInfo.UserID;//提交流程的用户ID
                string EventMainTable = param.caseInfo.EventMainTable;//事件主表

                //1) 根据流程提交用户ID查询当前用户名
                string userName = DataBaseHelper.ExecuteScalar(string.Format("select 名称 from FLOW_USERS where 用户ID = {0}", userID)).ToString();
                //2) 根据数据字典表中的“交接班滞后缓冲时间”获取需要滞后的时间(单位分钟 )
                int minuts = DBTool.ToInt(WorkFlowSupport.getDataDictValue("交接班滞后缓冲时间"));
                //2) 根据userName和getdate()在排班表里面找出 转换时间 1 = (getdate()-30min) <= 需要交接班人员dateTo时间 <= (getdate() + minuts) 2 = getdate()-30min < 未来交接班人员dateFrom时间 <= (getdate() + minutes) 和当前时间大于排班起始时间的记录
                DataTable dt = DataBaseHelper.ExecuteDataTable($@"select * from 钉钉考勤排班表 where userName = '{EscapeSql(userName)}' and getdate() >=DATEADD(MINUTE,-30,dateTo) and getdate()< DATEADD(MINUTE,{minuts},dateTo) 
                                       order by dateFrom asc", new DbPara[] { });

                if (dt != null && dt.Rows.Count > 0)
                {//当物理工单表中不存在当前需要交接班人与当前用户排班记录相等的记录 那么就可以发起流程
                    // When several shifts qualify, only the earliest-starting one is used.
                    string dateFrom = dt.Rows[0]["dateFrom"].ToString();
                    string dateTo = dt.Rows[0]["dateTo"].ToString();
                    DateTime dataTo = Convert.ToDateTime(dateTo);
                    //滞后指定分钟
                    dataTo = dataTo.AddMinutes(minuts);
                    // The window end is pushed out by the same buffer and reformatted for
                    // comparison in SQL. Example: a 20:00–08:00 shift with minuts 15 searches
                    // reports from 20:00 to 08:15.
                    dateTo = dataTo.ToString("yyyy-MM-dd HH:mm:ss");

                    // Counts this user's reports inside the shift window, ignoring rows flagged
                    // deleted (是否删除 = 1) and rows whose state is 无效. One or more means a handover
                    // was already submitted for this shift.
                    if (Convert.ToInt32(DataBaseHelper.ExecuteScalar("select count(ID) as num from " + EventMainTable + " where 上报人名称 = '" + EscapeSql(userName) + "' and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <= '" + dateTo + @"' and (是否删除 is NULL or 是否删除 != 1) and 事件状态 != '无效'")) > 0)
                    {//如果存在那么提示已经存在
                        errMsg = "该用户已经提交了排班流程，请勿重复提交!";
                        statusCode = "1000";
                        // True with status 1000 is returned only here; every other path returns
                        // false with status 0000.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 流程完成后处理
        /// </summary>
        /// <param name="param"></param>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string eventName = param.caseInfo.EventName;//事件名称
            string flowNodeName = param.caseInfo.NodeName;//流程环节名称
            string caseNo = param.caseInfo.CaseNo;//工单编号
            string EventMainTable = param.caseInfo.EventMainTable;//主表名
            string flowName = param.caseInfo.FlowName;//流程名称
            int userID = param.caseInfo.UserID;//提交流程的用户ID

            // Runs when the receiving side confirms a handover (接班确认) for either handover event
            // type.
            if ((eventName == "交接班" && flowNodeName == "接班确认") || (eventName == "调度交接班" && flowNodeName == "接班确认"))
            {
                string ID = "";
                // The names are delimited with leading and trailing commas, e.g. ',A,B,', and the
                // result is stored in 计划接班人.
                string MailAddr = ",";
                
                // Loads all handler rows of this case from LANDFLOWGLOB; the current user's row
                // identifies the activity being confirmed.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select 承办人ID,活动ID from  [LANDFLOWGLOB] where 案件编号 = '" + EscapeSql(caseNo) + "'");
                foreach (DataRow em in dt.Rows)
                {
                    // The first row whose handler is the submitting user supplies the activity ID;
                    // later rows are not checked.
                    if (Convert.ToInt32(em["承办人ID"]) == userID)
                    {
                        ID = em["活动ID"].ToString();
                        break;
                    }
                }
                // The second pass gathers every handler on that same activity, looking up each
                // name and skipping blanks and names already in the string.
                foreach (DataRow em in dt.Rows)
                {
                    if (em["活动ID"].ToString() == ID)
                    {
                        string userName = DBTool.ToString( DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + EscapeSql(em["承办人ID"].ToString()) + "'"));
                        if (userName != "" && !MailAddr.Contains(userName))
                        {
                            MailAddr = MailAddr + userName + ",";
                        }
                    }
                }

                // Overwrites the planned-receivers field of the case's main-table row with the
                // collected names.
                DataBaseHelper.ExecuteNonQuery("update " + EventMainTable + " set 计划接班人 = '" + EscapeSql(MailAddr) + "' where 工单编号 = '" + EscapeSql(caseNo) + "'");
            }

            // Independent of the handover branch: closing any case of the inspection-exception
            // flow posts a system notice.
            if (flowName == "巡查异常处理流程")
            {
                int userId = param.caseInfo.UserID;//提交流程的用户ID
                // Undertakeman is used when it is non-empty; otherwise the submitter's name is
                // read from FLOW_USERS.
                string undertakeman = param.caseInfo.Undertakeman == "" ? DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 名称 from FLOW_USERS where 用户ID = '{0}'", userId))) : param.caseInfo.Undertakeman;
                string EventCode = param.caseInfo.EventCode;
                string NoticeToUser = ",1,";
                // Detail link for the notice, built from the case number, event code, flow name
                // and node name separated by commas.
                string caseUrl = "/caseMange/casedetail/" + caseNo + "," + EventCode + "," + flowName + "," + flowNodeName + "/0/nocheckmenu";
                // Inserts an active notice (是否有效 = 1) of type 流程结案提醒, stamped with the current
                // local time.
                DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into CIV_系统通知记录表(通知类型,通知内容,通知时间,发送人,发送人名称,接收人,是否有效,通知详情) values('流程结案提醒',
                                '{0}的巡查异常处理流程已经结案，请知悉!','{1}','{2}','{3}','{4}','1','{5}')", EscapeSql(caseNo), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userId, EscapeSql(undertakeman), NoticeToUser, EscapeSql(caseUrl)));
            }
        }

        /// <summary>
        /// 流程结束前处理信息：调度指令在“指令反馈”环节超过5分钟处理时限时不允许结束流程
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeFinish(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            bool flag = true;
            string flowName = param.caseInfo.FlowName;
            string flowNodeName = param.caseInfo.NodeName;

            // Only the 指令反馈 node of the 调度指令 flow is time-limited; everything else returns true.
            if (flowName == "调度指令" && flowNodeName == "指令反馈")
            {
                //判断调度指令自上报起是否已经超过了5分钟的处理时限
                string caseNo = param.caseInfo.CaseNo;
                // Elapsed time runs from the case's report time in 事件工单表调度指令 to the server clock.
                DateTime createDate = Convert.ToDateTime(DataBaseHelper.ExecuteScalar("select 上报时间  from 事件工单表调度指令 where 工单编号 = '" + EscapeSql(caseNo) + "'", out errMsg));
                TimeSpan SPAN = DateTime.Now - createDate;
                // Seconds is only the seconds component of the span (0–59), while the cast
                // truncates TotalMinutes to whole minutes.
                int ss = SPAN.Seconds;//多出来的秒数
                int mm = (int)SPAN.TotalMinutes;//分钟数

                // Together the two branches block once the span passes exactly five minutes.
                // Example: 5m00s gives mm 5 and ss 0, so it is allowed; 5m01s gives mm 5 and ss 1,
                // so it is blocked; 6m00s gives mm 6, so it is blocked.
                if (ss > 0)
                {
                    if (mm >= 5)
                    {
                        flag = false;
                        errMsg = "已经超过了5分钟的处理时限";
                    } 
                }else
                {
                    if (mm > 5)
                    {
                        flag = false;
                        errMsg = "已经超过了5分钟的处理时限";
                    }

                }
            }
            // False, with errMsg set, is the refusal to finish; otherwise the method returns true.
            return flag;
        }

        /// <summary>
        /// 移动端设备反馈信息给流程后的处理
        /// </summary>
        /// <param name="flowNodeMeta"></param>
        /// <param name="feedbackTable"></param>
        /// <param name="feedbackId"></param>
        /// <param name="accountTable"></param>
        /// <param name="equipId"></param>
        /// <param name="userId"></param>
        public override void AfterDeviceFeedBackData(FlowNodeMeta flowNodeMeta, string feedbackTable, string feedbackId, string accountTable, string equipId, string userId)
        {
            //巡查发现异常自动发起流程，这个需要将移动端传回的反馈信息装换成流程的数据然后发起流程
            //判断反馈物理表是否是"设备管理_设备巡查反馈表_1"那么转换成异常处理流程的环节数据表

            string statusCode = "";
            string errMsg = "";


            // Only feedback stored in this patrol feedback table can start a flow; feedback from
            // other tables is ignored.
            if (feedbackTable == "设备管理_设备巡查反馈表_1")
            {//将环节数据表对应的字段名称以及字段值取出，然后对照异常处理流式字段转化存储，且设置异常处理流程移动端发起
                //只有“运行是否正常”字段为“否”时才发起流程
                if (flowNodeMeta.Values.Find(e => e.FieldName == "运行是否正常").FieldValue != "否")
                {//非异常
                    return;
                }

                //获取台账表中的巡查分类
                string type = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 巡查分类 from " + QuoteIdentifier(accountTable) + " where ID = '" + EscapeSql(equipId) + "'"));
                // Without a category nothing is started; the gap is logged rather than reported to
                // the caller.
                if (string.IsNullOrWhiteSpace(type))
                {
                    Logger.Append(DateTime.Now, "发起异常巡查流程", "AfterFeedBackData", 1, "失败", "台账表:" + accountTable + "设备ID:" + equipId + "该设备没有配置巡查分类", DBTool.GetClientIP());
                    return;
                }
                
                List<TableValue> feedbackValues = flowNodeMeta.Values;
                
                FlowConfigOper configOper = new FlowConfigOper();
                FlowInfoPostParam postParam = new FlowInfoPostParam();
                //填入回传过来的信息到对应的中间参数存储表
                List<TableValue> tvs = new List<TableValue>();
                //初始参数表信息必须填入caseInfo参数
                postParam.caseInfo.BizCode = "SBXC";//业务类型
                postParam.caseInfo.FlowName = "巡查异常处理流程";
                postParam.caseInfo.EventName = "设备巡查异常处理";
                postParam.caseInfo.EventMainTable = "设备管理_巡查异常记录表";
                // userId must parse as an integer or int.Parse throws; the same ID string is also
                // set as the undertaker.
                postParam.caseInfo.UserID = int.Parse(userId);
                postParam.caseInfo.Undertakeman = userId;//设置事件环节办理人
                postParam.caseInfo.NodeName = "异常上报";//设置流程环节起始
                postParam.caseInfo.IsCreate = 1;//1.流程发起
                postParam.caseInfo.Opinion = "";//流程发起时没有意见内容
                postParam.caseInfo.TableGroup = "";
                //将设备巡查反馈表的字段值取出转化存储到异常巡查上报表的相对应字段中

                for (int i = 0; i < feedbackValues.Count; i++)
                {
                    // Copies only feedback fields whose names also exist as columns in
                    // 设备管理_巡查异常记录表, so fields with no matching column are dropped.
                    if (DataBaseHelper.ExistColumn("设备管理_巡查异常记录表", feedbackValues[i].FieldName, out errMsg))
                    {
                        tvs.Add(new TableValue(feedbackValues[i].FieldName, feedbackValues[i].FieldValue));
                    }
                }
                //另外还需要告知该条异常与相关联的台账设备是什么巡查分类
                tvs.Add(new TableValue("巡查分类", type));
                //插入参数信息
                postParam.flowNodeMeta.Values.AddRange(tvs);

                // Posts the new case at the 异常上报 node as a creation (IsCreate = 1). Any error text
                // is only logged, since this method returns nothing.
                configOper.PostFlowNodeData(postParam, out statusCode, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    Logger.Append(DateTime.Now, "发起异常巡查流程", "AfterFeedBackData", 1, "失败", "台账表:" + accountTable + "设备ID:" + equipId + "状态码:" + statusCode + "错误信息:" + errMsg, DBTool.GetClientIP());
                }
            }
        }


        /// <summary>
        /// 事件上报完成后云端代码
        /// </summary>
        /// <param name="eventName">事件名称（对应数据字典表WORKFLOWEVENTNOTIFYCONFIG字段EVENTNAME）</param>
        /// <param name="eventMainTable">事件主表（新上报的存在实体记录主表）</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="statusCode">返回的状态码（0成功，其他失败）</param>
        /// <param name="errMsg">返回的错误信息</param>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Reads the push settings, turns each configured phone number into a DingTalk user ID,
            // then sends one text message to all of them.
            NailDockingOper oper = new NailDockingOper();
            string userIDs = "";//json类型
            string noticeText = "";//通知内容
            string tels = "";//手机号码
            int AgentId = 0;//应用id

            //获取数据字典中钉钉通知相关信息
            List<CityWorkFlow.Entity.DataDict> dataDicts = WorkFlowSupport.getDataDict("钉钉消息推送配置");
            List<CityWorkFlow.Entity.DataDict> noticeConfig = WorkFlowSupport.getDataDict("钉钉事件提醒配置");
            // Both dictionary groups need at least one entry; a missing group fails with EX1001.
            if (dataDicts.Count == 0)
            {
                statusCode = "EX1001";
                errMsg = "向钉钉推送事件提醒失败,请在数据字典中添加 钉钉消息推送配置";
                return false;
            }
            if (noticeConfig.Count == 0)
            {
                statusCode = "EX1001";
                errMsg = "向钉钉推送事件提醒失败,请在数据字典中添加 钉钉事件提醒配置";
                return false;
            }

            //获取应用id
            foreach (CityWorkFlow.Entity.DataDict item in dataDicts)
            {
                // If AgentId appears more than once the last value wins; if it is absent the value
                // stays 0.
                if (item.NODENAME == "AgentId")
                {
                    AgentId = DBTool.ToInt(item.NODEVALUE);
                }
            }
            //获取推送内容和通知人信息
            foreach (CityWorkFlow.Entity.DataDict item in noticeConfig)
            {
                if (item.NODENAME == "推送内容")
                {
                    noticeText = DBTool.ToString(item.NODEVALUE);
                }
                if (item.NODENAME == "接收人电话")
                {
                    tels = DBTool.ToString(item.NODEVALUE);
                }
            }
            // Fails when either the message text or the receiver phones is empty.
            if (string.IsNullOrEmpty(noticeText) || string.IsNullOrEmpty(tels))
            {
                statusCode = "EX1001";
                errMsg ="请正确配置参数：推送内容、接收人电话同时为空";
                return false;
            }

            // Failure is detected by a non-empty errMsg, not by statusCode.
            string access_token = oper.GetAccess_token("钉钉消息推送配置", out statusCode, out errMsg);//获取access_token
            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = "向钉钉推送事件提醒失败,失败原因:" + errMsg;
                return false;
            }
            //获取userId
            if (!string.IsNullOrEmpty(tels))
            {
                // Phones are comma-separated, and the first lookup failure aborts the whole send.
                // Example: tels 'A,B' resolving to u1 and u2 builds 'u1,u2,', which the trim below
                // turns into 'u1,u2'.
                foreach (var item in tels.Split(','))
                {
                    string userId = oper.GetUserId( access_token, item , out statusCode,out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = "获取电话号码："+ item+ " 的用户信息失败，原因："+errMsg;
                        return false;
                    }
                    userIDs = userIDs + userId + ",";
                }
            }
            userIDs = userIDs.Trim(',');
            //发送钉钉消息
            DingTalk.Api.DefaultDingTalkClient client = new DingTalk.Api.DefaultDingTalkClient("https://oapi.dingtalk.com/topapi/message/corpconversation/asyncsend_v2");
            DingTalk.Api.Request.OapiMessageCorpconversationAsyncsendV2Request req = new DingTalk.Api.Request.OapiMessageCorpconversationAsyncsendV2Request();
            req.AgentId = AgentId;
            req.UseridList = userIDs;
            DingTalk.Api.Request.OapiMessageCorpconversationAsyncsendV2Request.MsgDomain obj2 = new DingTalk.Api.Request.OapiMessageCorpconversationAsyncsendV2Request.MsgDomain();
            obj2.Msgtype = "text";
            DingTalk.Api.Request.OapiMessageCorpconversationAsyncsendV2Request.TextDomain obj3 = new DingTalk.Api.Request.OapiMessageCorpconversationAsyncsendV2Request.TextDomain();
            obj3.Content = noticeText;
            obj2.Text = obj3;
            req.Msg_ = obj2;
            DingTalk.Api.Response.OapiMessageCorpconversationAsyncsendV2Response rsp = client.Execute(req, access_token);
            // Only a zero Errcode from DingTalk counts as success.
            if (rsp.Errcode != 0)
            {
                statusCode = "EX1001";
                errMsg = "向钉钉推送事件提醒失败,失败原因:"+ rsp.Errmsg;
                return false;
            }

            return true;

        }
    }
}
