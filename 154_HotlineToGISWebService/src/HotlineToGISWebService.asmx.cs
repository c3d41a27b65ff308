/*
 * Exposes SOAP web methods through which a hotline system files cases into the GIS workflow
 * database, pulls cases back out and withdraws them. HotlineEventReport hands a fixed reporter
 * name to EventReport. EventReport validates input, optionally reshapes the data through an
 * interface document and ensures the reporter exists with a role. It then reads the event
 * configuration and calls reportEvent or reportAndHandOut. FetchCases and DrawBackCase first
 * resolve the event's main table from 工单事件配置表 by event name. Failure paths set statusCode EX1001
 * with a message and log it, and values placed inside quoted SQL literals pass through EscapeSql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data;
using CityServer.Lawer;
using System.Data.SqlClient;
using CityServer.LogManager;
using TelnoDex;
using HotlineToGISWebService.Model;
using Newtonsoft.Json;

namespace HotlineToGISWebService
{
    /// <summary>
    /// HotlineToGISWebService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class HotlineToGISWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// Returns a fixed string and reads no data.
        /// </summary>
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }
        /// <summary>
        /// Every hotline report is filed under the single reporter name 热线上报人, so all such cases
        /// share one FLOW_USERS account, which EventReport creates on first use.
        /// </summary>
        [WebMethod]
        public Status HotlineEventReport(string eventName,string flowName, string hotlineCode,List<TableValue> data)
        {
            return EventReport("热线上报人", eventName, flowName, hotlineCode, data);
        }
        /// <summary>
        /// Returns cases of the named event whose report time falls in the window and whose flow
        /// status row has the given flow name. Each case comes back as the flow's case number plus
        /// field name/value pairs. Every failure returns early with say set to EX1001 and no items
        /// added.
        /// </summary>
        [WebMethod]
        public Results<GisCaseItem> FetchCases (string eventName ,string flowName, string startTime ,string endTime)
        {
            Results <GisCaseItem> result = new Results<GisCaseItem>();
            string sql = "";
            string errMsg = "";
            string field = "";
            List<string> listField = new List<string>();
            if (string.IsNullOrWhiteSpace(eventName) || string.IsNullOrWhiteSpace(flowName))
            {
                result.say.statusCode = "EX1001";
                result.say.errMsg = "请检查参数！";

                Logger.Append(DateTime.Now, "FetchCases", "HotlineToGISWebService", 0d, "热线系统从GIS系统拉取所需工单", "参数：" + eventName + "," + flowName + "；错误信息：" + result.say.errMsg, "");
                return result;
            }
            // A blank start defaults to midnight today in yyyy-MM-dd 00:00:00 form, so a call with
            // no window covers today up to now.
            if (string.IsNullOrWhiteSpace(startTime))
            {
                startTime = DateTime.Today.ToString("yyyy-MM-dd") + " 00:00:00";
            }
            if (string.IsNullOrWhiteSpace(endTime))
            {
                endTime = DBTool.ToDateString (DateTime.Now);
            }
            // The event name maps to its main table; a name with no configuration row yields a
            // blank table and the request ends here.
            sql = "select 事件主表 from 工单事件配置表 where 事件名称 = '" + EscapeSql(eventName) + "'";
            string table = DBTool.ToString (DataBaseHelper.ExecuteScalar(sql));
            if (string.IsNullOrWhiteSpace(table))
            {
                result.say.statusCode = "EX1001";
                result.say.errMsg = "获取事件信息失败！";

                Logger.Append(DateTime.Now, "FetchCases", "HotlineToGISWebService", 0d, "热线系统从GIS系统拉取所需工单", "参数：" + eventName + "," + flowName + "；错误信息：" + result.say.errMsg + ",sql:" + sql, "");
                return result;
            }
            // The field list comes from the children of the dictionary node 第三方施工记录字段配置, ordered
            // by ORDERID then ID0. That order is also the order of each item's data pairs.
            sql = @"select NODEVALUE from SYSDATADICTIONARY 
                                WHERE PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '第三方施工记录字段配置') order by ORDERID,ID0";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                result.say.statusCode = "EX1001";
                result.say.errMsg = "获取事件字段配置失败！";

                Logger.Append(DateTime.Now, "FetchCases", "HotlineToGISWebService", 0d, "热线系统从GIS系统拉取所需工单", "参数：" + eventName + "," + flowName + "；错误信息：" + result.say.errMsg + ",sql:" + sql, "");
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                listField.Add(DBTool.ToString (row["NODEVALUE"]));
            }
            //字段配置为空
            if (listField.Count <= 0)
            {
                // With no configured fields, every column of the event's main table is read from
                // syscolumns, so all of them are returned.
                sql = "select name from syscolumns Where ID=OBJECT_ID('" + table + "')";
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (dt2.Rows.Count <= 0 || errMsg != "")
                {
                    result.say.statusCode = "EX1001";
                    result.say.errMsg = "获取事件表字段失败：" + errMsg;

                    Logger.Append(DateTime.Now, "FetchCases", "HotlineToGISWebService", 0d, "热线系统从GIS系统拉取所需工单", "参数：" + eventName + "," + flowName + "；错误信息：" + result.say.errMsg + ",sql:" + sql, "");
                    return result;
                }
                foreach (DataRow row in dt2.Rows)
                {
                    listField.Add(DBTool.ToString(row["name"]));
                }
            }


            // Each field gets the main table alias t and a trailing comma, and the flow case
            // number is appended last. Fields A and B therefore give "t.A,t.B,t1.工单编号 as 工单编号1"
            // with no trailing comma.
            foreach (string item in listField)
            {
                field = field + "t." + item + ",";
            }
            // The alias keeps the flow table's 工单编号 apart from any same-named column of the main
            // table, and caseNo reads it below.
            field = field + "t1.工单编号 as 工单编号1";//获取事件流程工单编号

            // Both 上报时间 bounds are inclusive. Because the WHERE clause filters on t1.流程名称,
            // main-table rows with no matching flow status row drop out despite the left join.
            sql = @"select " + field + " from " + table + " t left join 工单流程状态表 t1 on t.事件编号 = t1.事件编号 where 上报时间 >= '" + EscapeSql(startTime) + "' and 上报时间 <= '" + EscapeSql(endTime) + "' and t1.流程名称 = '" + EscapeSql(flowName) + "'";
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "")
            {
                result.say.statusCode = "EX1001";
                result.say.errMsg = "获取工单信息失败：" + errMsg;

                Logger.Append(DateTime.Now, "FetchCases", "HotlineToGISWebService", 0d, "热线系统从GIS系统拉取所需工单", "参数：" + eventName + "," + flowName + "；错误信息：" + result.say.errMsg + ",sql:" + sql, "");
                return result;
            }
            foreach (DataRow row in dt1.Rows)
            {
                GisCaseItem item = new GisCaseItem();
                item.data = new List<TableValue>();
                // listField names are looked up directly as result columns, which works because
                // the select listed exactly those names under alias t.
                item.caseNo = DBTool.ToString(row["工单编号1"]) ;
                foreach (string fieldName in listField)
                {
                    TableValue tableValue = new TableValue();
                    tableValue.FieldName = fieldName;
                    tableValue.FieldValue = DBTool.ToString(row[fieldName]);
                    item.data.Add(tableValue);
                }
                result.getMe.Add(item);
            }
            return result;
        }
        /// <summary>
        /// 撤回工单
        /// </summary>
        /// <param name="hotlineCode"></param>
        /// <param name="eventName"></param>
        /// <param name="drawBackReason"></param>
        /// <returns></returns>
        [WebMethod]
        public Status DrawBackCase(string hotlineCode, string eventName, string drawBackReason)
        {
            // statusCode and errMsg are only assigned on the failure paths; success returns the
            // Status as constructed.
            Status result = new Status();
            string sql = "";
            string errMsg = "";
            string table = "";
            Logger.Append(DateTime.Now, "DrawBackCase", "HotlineToGISWebService", 0d, "热线事件对接", "开始调用，参数:" + hotlineCode + "；"+ eventName + "；"+ drawBackReason, "");
            if (string.IsNullOrWhiteSpace(hotlineCode) ||string.IsNullOrWhiteSpace(eventName)|| string.IsNullOrWhiteSpace(drawBackReason))
            {
                result.statusCode = "EX1001";
                result.errMsg = "请检查参数！";

                Logger.Append(DateTime.Now, "DrawBackCase", "HotlineToGISWebService", 0d, "热线事件对接", "参数:" + hotlineCode + "；" + eventName + "；" + drawBackReason + "；错误信息：" + errMsg, "");
                return result;
            }
            sql = "select 事件主表 from 工单事件配置表 where 事件名称 = '" + EscapeSql(eventName) + "'";
            table = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            if (string.IsNullOrWhiteSpace(table))
            {
                result.statusCode = "EX1001";
                result.errMsg = "获取事件信息失败！";

                Logger.Append(DateTime.Now, "DrawBackCase", "HotlineToGISWebService", 0d, "热线事件对接", "参数:" + hotlineCode + "；" + eventName + "；" + drawBackReason + "；"+ "sql:" + sql + "；错误信息：" + errMsg, "");
                return result;
            }

            // Withdrawal is a soft delete: matching rows stay in place, are flagged 是否删除 = 1 and
            // store the reason in 更新状态. Every row carrying that hotline code is affected.
            sql = "update " + table + " set 是否删除 = 1,更新状态 = '" + EscapeSql(drawBackReason) + "' where 热线工单编号 = '" + EscapeSql(hotlineCode) + "'";
            // Only errMsg decides failure, so a hotline code matching no row still returns the
            // Status as constructed.
            int affect = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (errMsg!="")
            {
                result.statusCode = "EX1001";
                result.errMsg = "撤回工单失败！";

                Logger.Append(DateTime.Now, "DrawBackCase", "HotlineToGISWebService", 0d, "热线事件对接", "参数:" + hotlineCode + "；" + eventName + "；" + drawBackReason + "；" + "sql:" + sql + "；错误信息：" + errMsg, "");
                return result;
            }
            return result;
        }
        /// <summary>
        /// Files an event without starting a flow and returns the PostEventData result, passing its
        /// event ID and error back through the out parameters.
        /// </summary>
        public int reportEvent(int reportUserID,List <TableValue >values,DataTable eventDt, out string eventID, out string errMsg)
        {
            errMsg = "";
            eventID = "";
            string sql = "";
            string station = "";
            EventInfoPostParam param = new EventInfoPostParam();
            FlowConfigOper flowConfig = new FlowConfigOper();
            
            // The square brackets make the underscore literal in LIKE, so only groups of 类型 2
            // whose names start with 站点_ match.
            sql = "select * from FLOW_GROUPS where 名称 like '站点[_]%' and 类型 = 2";//获取登记人站点
            station = FlowMethod.GetUserStationByUserID(reportUserID.ToString());
            // When the user has no station of their own, the event goes to every matching station.
            // Names 站点_A and 站点_B become "站点_A,站点_B,", which is trimmed to "站点_A,站点_B" below.
            if (string.IsNullOrWhiteSpace(station))
            {
                DataTable dtStation = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "")
                {
                    errMsg = "获取站点失败:" + errMsg;
                    Logger.Append(DateTime.Now, "reportEvent", "HotlineToGISWebService", 0d, "热线事件对接", "参数：" + reportUserID + "；错误信息：" + errMsg, "");
                    return 0;
                }
                foreach (DataRow row in dtStation.Rows)
                {
                    station = station + DBTool.ToString(row["名称"]) + ",";
                }
            }
            // This adds to the caller's list, so EventReport's listValues also gains the 处理站点
            // entry.
            values.Add(new TableValue("处理站点", station.Trim(new char[] { ',' })));//站点

            // Only the first row of eventDt is read; EventReport has already ensured it has at
            // least one.
            param.BizCode = DBTool.ToString(eventDt.Rows[0]["业务编码"]);
            param.EventName = DBTool.ToString(eventDt.Rows[0]["事件名称"]);
            param.TableName = DBTool.ToString(eventDt.Rows[0]["事件主表"]);
            param.DataParam.caseInfo.BizCode = DBTool.ToString(eventDt.Rows[0]["业务编码"]);
            param.DataParam.caseInfo.EventMainTable = DBTool.ToString(eventDt.Rows[0]["事件主表"]);
            param.DataParam.caseInfo.EventName = DBTool.ToString(eventDt.Rows[0]["事件名称"]);
            param.DataParam.caseInfo.Station = station.Trim(new char[] { ',' });
            param.DataParam.caseInfo.UserID = reportUserID;
            param.DataParam.flowNodeMeta.Values.AddRange(values);
            return flowConfig.PostEventData(param, out eventID, out errMsg);
        }
        /// <summary>
        /// 上报并派发
        /// </summary>
        /// <param name="reportUserID"></param>
        /// <param name="flowName"></param>
        /// <param name="values"></param>
        /// <param name="eventDt"></param>
        /// <param name="eventID"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int reportAndHandOut (int reportUserID,string flowName, List<TableValue> values, DataTable eventDt, out string eventID, out string errMsg)
        {
            // Files the event and starts its flow at the first node; a positive return with a
            // filled eventID means success.
            errMsg = "";
            eventID = "";
            string sql = "";
            string flowEventID = "";
            FlowInfoPostParam param = new FlowInfoPostParam();
            FlowConfigOper flowConfig = new FlowConfigOper();
            // The node with 节点ID 1 supplies the activity and node name the new case starts at. An
            // unknown flow name, or a flow without that node, returns 0 here.
            sql = @"select t1.活动ID,t1.节点名称 from FLOWCTRLTBL t left join FLOWNODE t1 on t.流程ID = t1.流程ID where t.流程名称 = '" + EscapeSql(flowName) + "' and t1.节点ID = 1";
            DataTable dtFlow = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg!=""||dtFlow.Rows .Count<=0)
            {
                errMsg = "获取流程信息失败:" + errMsg;
                Logger.Append(DateTime.Now, "reportAndHandOut", "HotlineToGISWebService", 0d, "热线事件对接", "参数："+ reportUserID + "；错误信息：" + errMsg, "");
                return 0;
            }

            param.caseInfo.BizCode = DBTool.ToString(eventDt.Rows[0]["业务编码"]);
            param.caseInfo.EventMainTable = DBTool.ToString(eventDt.Rows[0]["事件主表"]);
            param.caseInfo.EventName = DBTool.ToString(eventDt.Rows[0]["事件名称"]);
            param.caseInfo.FlowName = flowName;
            param.caseInfo.IsCreate = DBTool.ToInt(eventDt.Rows[0]["是否发起"]);
            param.caseInfo.NodeName = DBTool.ToString(dtFlow.Rows[0]["节点名称"]);
            // The undertaker is the activity ID and user ID joined by a slash, so activity 12 and
            // user 305 give "12/305".
            param.caseInfo.Undertakeman = DBTool.ToString(dtFlow.Rows[0]["活动ID"]) + "/" + reportUserID;
            param.caseInfo.UserID = reportUserID;
            param.flowNodeMeta.Values.AddRange(values);

            // eventID stays empty unless PostFlowNodeData returns a positive count.
            int affect = flowConfig.PostFlowNodeData(param, out flowEventID, out errMsg);
            if (affect > 0)
            {
                eventID = flowEventID;
            }
            return affect;
        }
        /// <summary>
        /// 事件上报
        /// </summary>
        /// <param name="reportor">上报人</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="hotlineCode">热线工单编号</param>
        /// <param name="data">事件值</param>
        /// <returns>状态类及事件编号</returns>
        public Status EventReport(string reportor, string eventName, string flowName, string hotlineCode, List<TableValue> data)
        {
            string sql = "";
            string errMsg = "";
            string eventID = "";
            int userID = 0;
            int result = 0;
            // The log entry is written before validation, so rejected calls also leave a record
            // together with the client IP.
            Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "热线事件", "reportor:" + reportor + "eventName:" + eventName + ";flowName:" + flowName + ";hotlineCode:" + hotlineCode + "data:" + JsonConvert.SerializeObject (data), DBTool.GetClientIP ());
            Status status = new Status();
            List<TableValue> listValues = new List<TableValue>();

            // flowName is not required here; it becomes mandatory only when the configuration says
            // the event starts a flow.
            if (string.IsNullOrWhiteSpace(reportor) || string.IsNullOrWhiteSpace(hotlineCode)||string.IsNullOrWhiteSpace (eventName))
            {
                status.statusCode = "EX1001";
                status.errMsg = "请检查参数！";

                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "热线事件对接", "参数：" + reportor + "," + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                return status;
            }
            // This appends to the caller's list, so both the interface document and the fallback
            // path below see the hotline code among the values.
            data.Add(new TableValue("热线工单编号", hotlineCode));//将热线工单编号添加至事件表
            //接口处理事件数据
            string InterfaceDoc = FlowMethod.GetInterfaceDocByEventName(eventName);

            // A blank interface document passes the data through unchanged. Otherwise
            // BeforeHotlineImport may reject the call or supply a replacement value list.
            if (!string.IsNullOrWhiteSpace(InterfaceDoc))
            {
                bool rel = Interface.BeforeHotlineImport(InterfaceDoc, data, eventName, flowName, out listValues, out errMsg);
                if (!rel)
                {
                    status.statusCode = "EX1001";
                    status.errMsg = errMsg;

                    Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "接口调用", "参数：" + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                    return status;
                }
            }

            //接口未返回数据则用原始数据上报
            if (listValues.Count == 0)
            {
                // If no interface ran or it returned an empty list, the original data, including
                // the hotline code, is posted.
                listValues.AddRange(data);
            }


            sql = "select 用户ID from FLOW_USERS where 名称 = '" + EscapeSql(reportor) + "'";
            object reportID = DataBaseHelper.ExecuteScalar(sql);
            // A missing or non-positive user ID means the reporter is created here.
            if (DBTool.ToInt(reportID) <= 0)
            {
                // The new ID is one above the current maximum, so a table whose highest 用户ID is 57
                // gives 58.
                int userId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select max(用户ID) from FLOW_USERS")) + 1;
                //创建上报人，随机密码，rexian的工号
                sql = string.Format(@"insert into FLOW_USERS(用户ID,名称,工号,PASSWORD,INDEXORDER,COORDINATE,状态) values({0},'{1}','rexian','{2}',0,'true','正常')", userId, EscapeSql(reportor), Guid.NewGuid().ToString("N"));
                // The reporter is inserted with 工号 rexian, status 正常 and a random 32-character hex
                // password from the GUID "N" format.
                int insertResult = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (insertResult <= 0 || errMsg!="")
                {
                    status.statusCode = "EX1001";
                    status.errMsg = "创建上报人失败:"+ errMsg;

                    Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "创建上报人", "参数：" + reportor + "," + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                    return status;
                }
                userID = userId;
            }
            else userID = DBTool.ToInt(reportID);
            //当前上报人无角色则分配一个
            sql = string.Format("select top 1 机构ID from FLOW_USER_ROLE where 用户ID = '{0}'", userID);
            // A user with no FLOW_USER_ROLE row is given the group named 平台管理员.
            object role = DataBaseHelper.ExecuteScalar(sql);
            if (DBTool.ToInt(role) <= 0)
            {
                object roleID = DataBaseHelper.ExecuteScalar("select top 1 机构ID from FLOW_GROUPS where 名称 = '平台管理员'");
                DataBaseHelper.ExecuteNonQuery(string.Format("insert into FLOW_USER_ROLE(用户ID,机构ID) values('{0}','{1}')", userID, EscapeSql(DBTool.ToString(roleID))));
            }
            

            //获取事件主表信息
            sql = "select * from 工单事件配置表 where 事件名称 = '" + EscapeSql(eventName) + "'";
            // eventDt is passed on to reportEvent or reportAndHandOut, which read only its first
            // row.
            DataTable eventDt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg!="" || eventDt.Rows.Count<=0)
            {
                status.statusCode = "EX1001";
                status.errMsg = "获取事件配置失败:"+ errMsg;

                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "热线事件对接", "参数：" + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                return status;
            }

            //上报并派发时流程名称必填
            if (DBTool.ToInt(eventDt.Rows[0]["是否发起"]) != 0)
            {
                // A nonzero 是否发起 means report-and-dispatch, which needs a flow name to find the
                // first node.
                if (string.IsNullOrWhiteSpace(flowName))
                {
                    status.statusCode = "EX1001";
                    status.errMsg = "flowName不能为空";

                    Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "热线事件对接", "参数：" + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                    return status;
                }
            }
            

            // The value list always carries 热线工单编号, so the main table must have that column before
            // the event is posted. When it is missing, it is added as varchar(100).
            bool isExit = DataBaseHelper.ExistColumn(DBTool.ToString(eventDt.Rows[0]["事件主表"]), "热线工单编号", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "EX1001";

                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "热线事件对接", "参数：" + DBTool.ToString(eventDt.Rows[0]["事件主表"]) + "；错误信息：" + errMsg, "");
                return status;
            }
            if (!isExit)
            {
                string[] insertTables = new string[] { DBTool.ToString(eventDt.Rows[0]["事件主表"]) };
                string[] insertColumns = new string[] { "热线工单编号" };
                string[] insertColumnsType = new string[] { "varChar(100)" };

                DataBaseHelper.InsertColumn(insertTables, insertColumns, insertColumnsType, out errMsg);
            }

            // A 是否发起 of 0 files the event only; any other value also dispatches it into flowName.
            if (DBTool.ToInt(eventDt.Rows[0]["是否发起"]) == 0)//上报事件
            {
                result = reportEvent(userID, listValues, eventDt, out eventID, out errMsg);
            }
            else//上报并派发
            {
                result = reportAndHandOut(userID,flowName, listValues, eventDt, out eventID, out errMsg);
            }

            // Either a message or a non-positive result counts as failure, since the helpers can
            // return 0 with errMsg set.
            if (!String.IsNullOrWhiteSpace (errMsg) || result<=0)
            {
                status.errMsg = errMsg;
                status.statusCode = "EX1001";

                Logger.Append(DateTime.Now, "HotlineEventReport", "HotlineToGISWebService", 0d, "热线事件对接", "参数：" + eventName + "," + flowName + "," + hotlineCode + "；错误信息：" + errMsg, "");
                return status;
            }

            //接口数据回写处理
            if (!string.IsNullOrWhiteSpace(InterfaceDoc))
            {
                // This receives the data as sent, with the hotline code appended, rather than the
                // transformed listValues.
                Interface.AfterHotlineImport(InterfaceDoc, data, eventName, flowName);
            }

            // eventID is the new row's ID in the main table. Its 事件编号 becomes status.info, and the
            // call is marked successful with 0000.
            sql = "select 事件编号 from " + DBTool.ToString(eventDt.Rows[0]["事件主表"]) + " where ID = " + eventID;
            status.info = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            status.statusCode = "0000";
            status.errMsg = "";
            return status;
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
            // becomes O''Neil, and null comes back as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
