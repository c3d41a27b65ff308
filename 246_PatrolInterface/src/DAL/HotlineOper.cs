/*
 * Receives hotline work orders and turns them into flow cases in the workflow database.
 * HotEventReport parses a JSON list of field values and passes it to EventReport. EventReport
 * looks up the event's configuration row, prepares the reporter account and role, and runs
 * optional before and after interface hooks. It then takes one of two paths based on the
 * configured 是否发起 flag. A zero flag goes to reportEvent, which attaches a handling-station field
 * and posts plain event data; any other value goes to reportAndHandOut, which resolves the flow's
 * node and next step and posts node data with receivers. Public entries return either a Status
 * with code 0000 or an error code, or an int that is above zero only when the post succeeded, with
 * failures logged through Logger.
 */
using CityServer.FileDownload;
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow;
using MelveTec.EgovInterface;
using PatrolInterface.DAL;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using TelnoDex;
using Peldavia_MapGISCitySvr_NewPatrol;

namespace PatrolInterface.DAL
{
    /// <summary>
    /// 热线操作类
    /// </summary>
    public class HotlineOper
    {
        /// <summary>
        /// 上报
        /// </summary>
        public int reportEvent(int reportUserID, List<TableValue> values, System.Data.DataTable eventDt, out string eventID, out string errMsg)
        {
            // Both outputs start empty so every early return leaves them defined; errMsg is later
            // overwritten by the station query and by PostEventData.
            errMsg = "";
            eventID = "";
            string sql = "";
            string stations = "";
            EventInfoPostParam eventInfo = new EventInfoPostParam();
            FlowConfigOper fgo = new FlowConfigOper();
            // In a T-SQL LIKE pattern the bracketed underscore is a literal underscore, so only
            // group names starting with 站点 followed by an underscore match, and only those with 类型
            // 2.
            sql = "select * from FLOW_GROUPS where 名称 like '站点[_]%' and 类型 = 2";
            // A station list assigned to the reporter takes priority; the fallback query above
            // runs only when this lookup returns blank.
            stations = FlowMethod.GetUserStationByUserID(reportUserID.ToString());
            if (string.IsNullOrWhiteSpace(stations))
            {
                //取站点
                System.Data.DataTable stationDt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "")
                {
                    errMsg = "获取站点失败:" + errMsg;
                    Logger.Append(DateTime.Now, "reportEvent", "HotlineToGISWebService", 0, "热线事件对接", "参数：" + reportUserID + "；错误信息：" + errMsg, "");
                    return 0;
                }
                // Names are joined with a trailing comma: rows 站点_A and 站点_B give "站点_A,站点_B,",
                // which Trim(',') reduces to "站点_A,站点_B".
                foreach (System.Data.DataRow dr in stationDt.Rows)
                {
                    stations += DBTool.ToString(dr["名称"]) + ",";
                }
            }
            //添加站点字段
            if (values.Find(item => item.FieldName == "处理站点") == null)
                values.Add(new TableValue("处理站点", stations.Trim(',')));
            // The 处理站点 field is added only when the caller's values lack it, so a supplied station
            // is kept. Only the first configuration row is read; EventReport has already rejected
            // an empty table before calling here.
            eventInfo.BizCode = DBTool.ToString(eventDt.Rows[0]["业务编码"]);
            eventInfo.EventName = DBTool.ToString(eventDt.Rows[0]["事件名称"]);
            eventInfo.TableName = DBTool.ToString(eventDt.Rows[0]["事件主表"]);
            eventInfo.DataParam.caseInfo.BizCode = DBTool.ToString(eventDt.Rows[0]["业务编码"]);
            eventInfo.DataParam.caseInfo.EventMainTable = DBTool.ToString(eventDt.Rows[0]["事件主表"]);
            eventInfo.DataParam.caseInfo.EventName = DBTool.ToString(eventDt.Rows[0]["事件名称"]);
            // caseInfo.Station always carries the computed list, even when values already held a
            // different 处理站点 entry.
            eventInfo.DataParam.caseInfo.Station = stations.Trim(',');
            eventInfo.DataParam.caseInfo.UserID = reportUserID;
            eventInfo.DataParam.flowNodeMeta.Values.AddRange(values);
            // The count and eventID come straight from PostEventData; EventReport treats a count
            // of zero or a non-empty errMsg as failure.
            return fgo.PostEventData(eventInfo, out eventID, out errMsg);
        }

        /// <summary>
        /// 上报并派单
        /// </summary>
        /// <param name="reportUserID"></param>
        /// <param name="flowName"></param>
        /// <param name="values"></param>
        /// <param name="eventDt"></param>
        /// <param name="acceptId"></param>
        /// <param name="eventID"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int reportAndHandOut(int reportUserID,string flowName, List<TableValue> values, System.Data.DataTable eventDt,  int acceptId, out string eventID, out string errMsg)
        {
            // The single receiver ID becomes a one-item list string, so the string overload builds
            // the receiver text the same way for one or many users.
            return reportAndHandOut(reportUserID, flowName, values, eventDt, acceptId + "", out eventID, out errMsg);

        }

        /// <summary>
        /// acceptIds is a comma-separated list of user IDs. The flow is found by name, its node
        /// whose 节点类型 is '1' becomes the current node, each receiver is attached to the first next
        /// step, and node data is posted.
        /// </summary>
        public int reportAndHandOut(int reportUserID, string flowName, List<TableValue> values, System.Data.DataTable eventDt, string acceptIds, out string eventID, out string errMsg)
        {
            errMsg = "";
            eventID = "";
            String sql = "";
            string stations = "";
            FlowInfoPostParam flowInfo = new FlowInfoPostParam();
            FlowConfigOper fgo = new FlowConfigOper();
            // Single quotes in flowName are doubled so the name stays one string literal; a null
            // name becomes an empty string.
            sql = "select t1.活动ID,t1.节点名称 from FLOWCTRLTBL t left join FLOWNODE t1 on t.流程ID = t1.流程ID where t.流程名称 = '" + (flowName ?? "").Replace("'", "''") + "' and t1.节点类型 = '1'";
            System.Data.DataTable flowNodeDt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A missing node row is handled like a query error, so the method returns 0 before any
            // node data is built.
            if (errMsg != "" || !(flowNodeDt.Rows.Count > 0))
            {
                errMsg = "获取流程信息失败:" + errMsg;
                Logger.Append(DateTime.Now, "reportAndHandOut", "HotlineToGISWebService", 0, "热线事件对接", "参数：" + reportUserID + "；错误信息：" + errMsg, "");
                return 0;
            }
            flowInfo.caseInfo.BizCode = DBTool.ToString(eventDt.Rows[0]["业务编码"]);
            flowInfo.caseInfo.EventMainTable = DBTool.ToString(eventDt.Rows[0]["事件主表"]);
            flowInfo.caseInfo.EventName = DBTool.ToString(eventDt.Rows[0]["事件名称"]);
            flowInfo.caseInfo.FlowName = flowName;
            // IsCreate comes from the same 是否发起 column that made EventReport choose this path, so
            // it is non-zero when called from there.
            flowInfo.caseInfo.IsCreate = DBTool.ToInt(eventDt.Rows[0]["是否发起"]);
            flowInfo.caseInfo.NodeName = DBTool.ToString(flowNodeDt.Rows[0]["节点名称"]);
            long currNodeId = DBTool.ToInt(flowNodeDt.Rows[0]["活动ID"]);
            //获取下一步节点ID
            var nextNode = FlowManage.GetNextActives(currNodeId);
            if (!string.IsNullOrWhiteSpace(acceptIds))
            {
                //获取每个人的帮办段
                string str1 = "";
                // Each receiver becomes "nextStepID/userID". For next step 12 and acceptIds "5,7",
                // the loop builds "12/5,12/7," and the trim leaves "12/5,12/7". A blank acceptIds
                // leaves Undertakeman unset.
                for (var i = 0; i < acceptIds.Split(',').Length; i++)
                {
                    str1 += nextNode[0].ID + "/" + acceptIds.Split(',')[i] + ",";
                }
                str1 = str1.Trim(',');
                flowInfo.caseInfo.Undertakeman = str1;
            }
            flowInfo.caseInfo.UserID = reportUserID;
            flowInfo.flowNodeMeta.Values.AddRange(values);
            // The second output of PostFlowNodeData is the new event ID, and it is copied to
            // eventID only when the returned count is positive.
            int resNum = fgo.PostFlowNodeData(flowInfo, out stations, out errMsg);
            if (resNum > 0)
            {
                eventID = stations;
            }
            // A non-empty errMsg is logged with the whole serialized request, but the count is
            // returned unchanged, so callers must check both errMsg and the count.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                Logger.Append(DateTime.Now, "reportAndHandOut", "HotlineToGISWebService", 0, "热线事件对接", "上报并派单失败，参数："+ Newtonsoft.Json.JsonConvert.SerializeObject(flowInfo), "");
            }
            return resNum;
        }

        /// <summary>
        /// 热线事件上报
        /// </summary>
        /// <param name="reportor">上报人</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="hotlineCode">热线工单编号</param>
        /// <param name="acceptManNo">分配人工号</param>
        /// <param name="t_data">数据项</param>
        /// <returns></returns>
        public Status EventReport(string reportor, string eventName, string flowName, string hotlineCode, string acceptManNo, List<T_TableValue> t_data)
        {
            // Passes an empty acceptRoles, so the receiver is chosen from acceptManNo and then
            // falls back to the reporter.
            return EventReport(reportor, eventName, flowName, hotlineCode, acceptManNo, "", t_data);
        }

        /// <summary>
        /// When acceptRoles is non-blank, it is a comma-separated list of group names and takes
        /// precedence over acceptManNo.
        /// </summary>
        public Status EventReport(string reportor, string eventName, string flowName, string hotlineCode, string acceptManNo, string acceptRoles, List<T_TableValue> t_data)
        {
            string errMsg, sql, eventID;
            int userId;
            Status status = new Status();
            if (string.IsNullOrWhiteSpace(reportor) || string.IsNullOrWhiteSpace(eventName))
            {
                errMsg = "请检查参数";
                status.statusCode = "EX1001";
                status.errMsg = errMsg;
                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "热线事件对接", "参数：" + reportor + "," + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                return status;
            }
            //获取eventMainTable
            sql = "select * from 工单事件配置表 where 事件名称 = '" + eventName.Replace("'", "''") + "'";
            // The event name selects the configuration row whose main table, business code and
            // 是否发起 flag drive the rest of the method; if several rows match, only the first is
            // used.
            System.Data.DataTable eventDt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "" || !(eventDt.Rows.Count > 0))
            {
                status.statusCode = "EX1001";
                status.errMsg = "获取事件配置失败:" + errMsg;
                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "热线事件对接", "参数：" + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                return status;
            }
            // A null list is replaced so the hotline code field can still be appended and the
            // conversion below can iterate.
            if (t_data == null)
            {
                t_data = new List<T_TableValue>();
            }
            // A given hotline code is stored as an extra field, and the event main table gets a
            // varchar(100) 热线工单编号 column when it does not have one yet.
            if (!string.IsNullOrWhiteSpace(hotlineCode))
            {
                t_data.Add(new T_TableValue("热线工单编号", hotlineCode));
                bool isExist = DataBaseHelper.ExistColumn(DBTool.ToString(eventDt.Rows[0]["事件主表"]), "热线工单编号", out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "EX1001";
                    Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "热线事件对接", "参数："+DBTool.ToString(eventDt.Rows[0]["事件主表"]) + "；错误信息：" + errMsg, "");
                    return status;
                }
                if (!isExist)
                {
                    string[] strArray = new string[] { DBTool.ToString(eventDt.Rows[0]["事件主表"]) };
                    string[] strArray2 = new string[] { "热线工单编号" };
                    string[] strArray3 = new string[] { "varChar(100)" };
                    DataBaseHelper.InsertColumn(strArray, strArray2, strArray3, out errMsg);
                }
            }
            //添加数据到flow_case,flow_node_meta
            string tableName = eventDt.Rows[0]["事件主表"].ToString();
            // The conversion runs after the hotline field is appended, so values includes it.
            List<TableValue> values = TList2TvList(t_data, reportor, eventName, tableName);
            List<TableValue> beforeValues = new List<TableValue>();
            //填充前接口处理
            var iDoc = FlowMethod.GetInterfaceDocByEventName(eventName);
            // An interface document configured for the event name turns on the before hook; a
            // false result aborts the report with the hook's errMsg.
            if (!string.IsNullOrWhiteSpace(iDoc))
            {
                var beforeIF = Interface.BeforeHotlineImport(iDoc, values, eventName, flowName, out beforeValues, out errMsg);
                if (!beforeIF)
                {
                    status.statusCode = "EX1001";
                    status.errMsg = errMsg;
                    Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "接口调用", "参数：" + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                    return status;
                }
            }
            // When there is no hook, or the hook returns no values, the converted values are
            // posted unchanged.
            if (beforeValues.Count == 0)
            {
                //为空使用默认
                beforeValues.AddRange(values);
            }
            //上报人不存在时创建上报人
            sql = "select 用户ID from FLOW_USERS where 名称 = '" + reportor.Replace("'", "''") + "'";
            object userID = DataBaseHelper.ExecuteScalar(sql);
            // A reporter not found by name is created with ID max+1 (a highest existing ID of 41
            // gives 42) and a random nine-digit numeric password.
            if (!(DBTool.ToInt(userID) > 0))
            {
                int maxid = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select max(用户ID) from FLOW_USERS")) + 1;
                sql = string.Format("insert into FLOW_USERS(用户ID,名称,工号,PASSWORD,INDEXORDER,COORDINATE,状态) values({0},'{1}','rexian',{2},0,'true','正常')", maxid, reportor.Replace("'", "''"), NewAccountPassword());
                int res = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (res <= 0 || errMsg != "")
                {
                    status.statusCode = "EX1001";
                    status.errMsg = "创建上报人失败:" + errMsg;
                    Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "创建上报人", "参数：" + reportor + "," + eventName + "," + flowName + "," + hotlineCode +  "；错误信息：" + errMsg, "");
                    return status;
                }
                userId = maxid;
            }
            else userId = DBTool.ToInt(userID);
            //防止没机构，添加到平台管理员机构
            sql = string.Format("select top 1 机构ID from FLOW_USER_ROLE where 用户ID = '{0}'", userId);
            // A user with no role row is linked to the group named 平台管理员, and the method continues
            // whatever that insert's outcome.
            object groupID = DataBaseHelper.ExecuteScalar(sql);
            if (!(DBTool.ToInt(groupID) > 0))
            {
                object groupId = DataBaseHelper.ExecuteScalar("select top 1 机构ID from FLOW_GROUPS where 名称 = '平台管理员'");
                DataBaseHelper.ExecuteNonQuery(string.Format("insert into FLOW_USER_ROLE(用户ID,机构ID) values('{0}','{1}')", userId, DBTool.ToString(groupId)), new CityServer.Lawer.DbPara[0]);
            }
            //是否发起，发起的情况下才接受流程名称
            if (DBTool.ToInt(eventDt.Rows[0]["是否发起"]) != 0)
            {
                // A flow name is required only when 是否发起 is non-zero, because only
                // reportAndHandOut uses it.
                if (string.IsNullOrWhiteSpace(flowName))
                {
                    status.statusCode = "EX1001";
                    status.errMsg = "flowName不能为空";
                    Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "热线事件对接", "参数：" + eventName + "," + flowName + "," + hotlineCode +  "；错误信息：" + errMsg, "");
                    return status;
                }
            }
            int res2;
            // A zero flag posts event data without receivers. Otherwise the receiver is chosen in
            // this order: roles, then work number, then the reporter.
            if (DBTool.ToInt(eventDt.Rows[0]["是否发起"]) == 0)
            {
                res2 = reportEvent(userId, beforeValues, eventDt, out eventID, out errMsg);
            }
            else
            {
                int acceptmanID = 0;
                if (!string.IsNullOrWhiteSpace(acceptRoles))
                {
                    string acceptManIds = "";
                    string inStr = "(";
                    // Each role name is quoted and escaped, so "A,B" becomes ('A','B') for the IN
                    // clause.
                    for (var i = 0; i < acceptRoles.Split(',').Length; i++)
                    {
                        inStr += "'" + acceptRoles.Split(',')[i].Replace("'", "''") + "',";
                    }
                    inStr = inStr.Trim(',');
                    inStr += ")";
                    string search_role_sql = "select A.用户ID from flow_users A join   FLOW_USER_ROLE B  on A.用户ID = B.用户ID join flow_groups C on B.机构ID = C.机构ID\r\n                                            where c.名称 in " + inStr;
                    System.Data.DataTable dn_dt = DataBaseHelper.ExecuteDataTable(search_role_sql);
                    // If no user belongs to any listed group, the reporter alone becomes the
                    // receiver. Otherwise every member is listed, and a user who belongs to
                    // several of the groups appears once per group.
                    if(dn_dt==null || dn_dt.Rows.Count < 1)
                    {
                        acceptManIds = userId + "";
                    }
                    else 
                    {
                        foreach(System.Data.DataRow dr in dn_dt.Rows)
                        {
                            acceptManIds = acceptManIds + DBTool.ToString(dr["用户ID"]) + ",";
                        }
                        acceptManIds = acceptManIds.Trim(',');
                    }
                    res2 = reportAndHandOut(userId, flowName, beforeValues, eventDt, acceptManIds, out eventID, out errMsg);
                }else
                if (!string.IsNullOrWhiteSpace(acceptManNo))
                {
                    //获取分配人ID
                    string sql2 = "select 用户ID from Flow_users where 工号 = '" + acceptManNo.Replace("'", "''") + "'";
                    acceptmanID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql2));
                    // An unknown work number returns EX1001 before anything is posted, without
                    // writing to Logger.
                    if (acceptmanID < 1)
                    {
                        status.errMsg = "工号：" + acceptManNo + "未在gis系统中找到！";
                        status.statusCode = "EX1001";
                        return status;
                    }
                    res2 = reportAndHandOut(userId, flowName, beforeValues, eventDt,  acceptmanID, out eventID, out errMsg);
                }
                else
                {
                    // With neither roles nor a work number, the reporter is assigned to the next
                    // step.
                    acceptmanID = userId;
                    res2 = reportAndHandOut(userId, flowName, beforeValues, eventDt, acceptmanID, out eventID, out errMsg);
                }
            }
            // Either a non-empty error message or a non-positive count counts as failure.
            if (!string.IsNullOrWhiteSpace(errMsg) || !(res2 > 0))
            {
                status.errMsg = errMsg;
                status.statusCode = "EX1001";
                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "热线事件对接", "参数：" + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                return status;
            }
            else
            {
                //填充数据后接口处理
                if (!string.IsNullOrWhiteSpace(iDoc))
                {
                    // The after hook receives the converted values rather than beforeValues, and
                    // its result is not checked.
                    Interface.AfterHotlineImport(iDoc, values, eventName, flowName);
                }
                // eventID is the new row's ID; the event number is read back from the main table
                // by that ID and returned in status.info.
                sql = "select 事件编号 from " + DBTool.ToString(eventDt.Rows[0]["事件主表"]) + " where ID = " + eventID;
                status.info = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                status.statusCode = "0000";
                status.errMsg = "";
                return status;
            }
        }
        /// <summary>
        /// Returns a value from 100000000 to 999999999. Masking with int.MaxValue clears the sign
        /// bit, the modulo leaves 0 to 899999999, and the offset adds 100000000. For example, a
        /// masked value of 1234567890 gives 334567890 + 100000000 = 434567890.
        /// </summary>
        private static int NewAccountPassword()
        {
            byte[] buf = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(buf);
            }
            return (BitConverter.ToInt32(buf, 0) & int.MaxValue) % 900000000 + 100000000;
        }

        /// <summary>
        /// Converts each item with the reporter name, event name and main table, keeping input
        /// order; EventReport replaces a null list before calling.
        /// </summary>
        private List<TableValue> TList2TvList(List<T_TableValue> t_tvs,string userName, string eventName,string tableName)
        {
            var tvList = new List<TableValue>();
            foreach (var t_tv in t_tvs)
            {
                tvList.Add(t_tv.T_TV2TableValue(userName,eventName,tableName));
            }
            return tvList;
        }

        /// <summary>
        /// 热线事件上报（无图片、无位置
        /// </summary>
        /// <param name="reportor"></param>
        /// <param name="eventName"></param>
        /// <param name="flowName"></param>
        /// <param name="hotlineCode"></param>
        /// <param name="datatmp"></param>
        /// <returns></returns>
        public Status HotEventReport(string reportor, string eventName, string flowName, string hotlineCode, string datatmp)
        {
            AppUtil.WriteLog("reportor:" + reportor + "eventName:" + eventName + ";flowName:" + flowName + ";hotlineCode:" + hotlineCode + "data:" + datatmp);
            Status status = new Status();
            List<T_TableValue> t_Datas = new List<T_TableValue>();
            try
            {
                // A parse failure returns code 1000 rather than EX1001, and nothing is written to
                // Logger for it.
                t_Datas = Newtonsoft.Json.JsonConvert.DeserializeObject(datatmp, typeof(List<T_TableValue>)) as List<T_TableValue>;
            }
            catch (Exception e)
            {
                status.errMsg = "参数转换失败" + e.Message;
                status.statusCode = "1000";
                return status;
            }
            if (t_Datas == null)
            {
                t_Datas = new List<T_TableValue>();
            }
            // Each occurrence of "jinghao" in a non-null field value is replaced with '#' before
            // the data is logged and posted.
            for(int i=0;i<t_Datas.Count;i++)
            {
                if (t_Datas[i].FieldValue != null)
                    t_Datas[i].FieldValue = t_Datas[i].FieldValue.Replace("jinghao", "#");
            }
            AppUtil.WriteLog("reportor:" + reportor + "eventName:" + eventName + ";flowName:" + flowName + ";hotlineCode:" + hotlineCode + "data:" + Newtonsoft.Json.JsonConvert.SerializeObject(t_Datas));
            Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "热线事件", "reportor:" + reportor + "eventName:" + eventName + ";flowName:" + flowName + ";hotlineCode:" + hotlineCode + "data:" + Newtonsoft.Json.JsonConvert.SerializeObject(t_Datas), DBTool.GetClientIP());
            // Unlike EventReport, this entry also requires a hotline code, so every report made
            // here gets the 热线工单编号 field.
            if (!(!string.IsNullOrWhiteSpace(reportor) && !string.IsNullOrWhiteSpace(hotlineCode) && !string.IsNullOrWhiteSpace(eventName)))
            {
                status.statusCode = "EX1001";
                status.errMsg = "请检查参数！";
                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0, "热线事件对接", "参数：" + reportor + "," + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + status.errMsg, "");
                return status;
            }
            // An empty acceptManNo, together with the empty acceptRoles added by the six-argument
            // overload, means a flow-starting event is assigned to the reporter.
            status = EventReport(reportor, eventName, flowName, hotlineCode, "", t_Datas);
            if (status.statusCode == "0000")
            {
                AppUtil.WriteLog(hotlineCode + "同步成功");
            }
            else
            {
                AppUtil.WriteLog(hotlineCode + "同步失败:" + status.errMsg);
            }
            return status;
        }
    }
}
