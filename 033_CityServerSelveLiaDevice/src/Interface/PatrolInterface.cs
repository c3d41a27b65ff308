/*
 * Workflow callbacks, overriding CaseManagerInjection, that keep device tables in step with flow
 * events. After a row insert, it gives material-claim and consumable rows a year-month serial
 * number. It also copies IP, MAC and user from inspection feedback into the ledger table that the
 * task point names. Before handover at 维修自处理 it creates an OA workflow request and stores its ID.
 * After finish it marks the device 正常 and records history, and after create it pushes 机房 repairs
 * on with the OA group as undertakers. The callbacks share no fields; they meet only through
 * database tables and the caseInfo values the engine passes in.
 */
using CityServer.SelveLia.Device.OAWorkflowService;
using CityServer.LogManager;
using CityServer.Lawer;
using CityServer.Maintenance;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.SelveLia.Device.Interface
{
    /// <summary>
    /// 设备巡检任务添加数据后回调的方法
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        #region 提交工单后回调方法
        /// <summary>
        /// 设置申领编号
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="nodeMeta"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            // This callback always returns true and never changes statusCode. Failures reach the
            // engine only through errMsg, so an insert is never rejected here.
            statusCode = "0000";
            errMsg = "";
            // Branches use Contains, not equality, so any table whose name includes the phrase
            // matches. They are independent ifs, so more than one could run for the same insert.
            if (tableName.Contains("设备管理_材料申领"))
            {
                string[] timeP = DateTime.Now.ToString("yyyy-MM-dd").Split('-');
                // The int year modulo 100 is concatenated with the two-digit month string. For
                // example, year 2024 and month "03" give 24 + "03" = "2403", the prefix searched
                // for below.
                string SerialNumber = Convert.ToInt32(timeP[0]) % 100 + timeP[1];
                // Finds the newest claim number containing the prefix anywhere, ordered by 录入时间.
                // The table name is concatenated unescaped into the SQL.
                string strSql = "select top 1 申领编号 from " + tableName + " where 申领编号 like '%" + SerialNumber + "%' order by 录入时间 desc";
                //将序列号设置为时间
                if (DataBaseHelper.ExecuteDataTable(strSql).Rows.Count < 1)
                {
                    // No number yet for this prefix, so numbering starts at 1, e.g. "2403" becomes
                    // "2403001".
                    SerialNumber += "001";
                }
                else
                {
                    // Reruns the same query and adds one to the newest number, e.g. "2403007"
                    // becomes "2403008". Convert.ToInt32 throws if the stored number is not purely
                    // numeric.
                    SerialNumber = (Convert.ToInt32(DataBaseHelper.ExecuteScalar(strSql)) + 1) + "";
                }
                // A zero row count only sets errMsg; the method still returns true, leaving the
                // row without a number.
                if (DataBaseHelper.ExecuteNonQuery("update " + tableName + " set 申领编号 = '" + SerialNumber + "' where ID = '" + (id ?? "").Replace("'", "''") + "'") < 1)
                {
                    errMsg = "设置申领编号失败";
                }
            }
            if (tableName.Contains("设备管理_设备巡检反馈表"))
            {
                #region 巡检完成将设备IP mac 责任人  更新到设备台账表里面  走这个回调就是为了判断从手机端传过来的jsonstr内容
                // Reads the task device point ID from the feedback row just inserted. ToString on
                // the scalar assumes the row exists.
                string sbjzxtjlID = (DataBaseHelper.ExecuteScalar("select 任务设备点ID from " + tableName + " where ID = '" + (id ?? "").Replace("'", "''") + "'")).ToString();
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 设备管理_养护任务设备点表 where ID = '" + sbjzxtjlID.Replace("'", "''") + "'", out errMsg);
                // On a query error the method returns true at once, skipping the ledger update
                // while errMsg still carries the error text.
                if (!string.IsNullOrEmpty(errMsg))
                    return true;
                // Rows[0] assumes the task point exists; an empty result throws here.
                DataRow row = dt.Rows[0];
                // 设备记录表 holds the name of the ledger table to update, and it is concatenated into
                // the update as is.
                string sbtzTableName = row["设备记录表"].ToString();
                string sbtzID = row["设备ID"].ToString();
                string IP = "";
                string MAC = "";
                string USER = "";
                // Scans every submitted field. If a name repeats, the last value wins. A field
                // that is missing leaves an empty string, so the update then blanks that ledger
                // column.
                var ss = nodeMeta.Values;
                for (int i = 0; i < ss.Count; i++)
                {
                    if (ss[i].FieldName == "IP")
                    {
                        IP = (ss[i].FieldValue ?? "").Replace("'", "''");
                    }
                    if (ss[i].FieldName == "MAC")
                    {
                        MAC = (ss[i].FieldValue ?? "").Replace("'", "''");
                    }
                    if (ss[i].FieldName == "使用人")
                    {
                        USER = (ss[i].FieldValue ?? "").Replace("'", "''");
                    }
                }
                // The affected row count is ignored, so a missing ledger row fails silently.
                DataBaseHelper.ExecuteNonQuery("update " + sbtzTableName + " set IP = '" + IP + "',MAC = '" + MAC + "',责任人 = '" + USER + "' where ID = '" + sbtzID.Replace("'", "''") + "'");
                #endregion
            }
            if (tableName.Contains("设备管理_维修耗材记录表"))
            {
                // Formats the date as "yyMM" and parses it to an int, e.g. "2403" becomes 2403,
                // the prefix for consumable numbers.
                int serialNumber = Convert.ToInt32(DateTime.Now.ToString("yyMM"));//将序列号设置为时间
                // Unlike the claim branch, this matches the prefix only at the start and takes the
                // highest ID rather than the latest 录入时间.
                string number = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select top 1 耗材编号 from 设备管理_维修耗材记录表 where 耗材编号 like '{0}%' order by ID desc", serialNumber)));
                // An empty result starts the sequence at "2403001"; otherwise the last number plus
                // one, e.g. 2403012 becomes "2403013".
                string number2 = string.IsNullOrEmpty(number) ? serialNumber + "001" : (Convert.ToInt32(number) + 1) + "";
                if (DataBaseHelper.ExecuteNonQuery("update 设备管理_维修耗材记录表 set 耗材编号 = '" + number2 + "' where ID = '" + (id ?? "").Replace("'", "''") + "'") < 1)
                {
                    errMsg = "设置耗材编号失败";
                }
            }
            return true;
        }
        /// <summary>
        /// 办结前回调
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            string nodeName = param.caseInfo.NodeName;
            string flowName = param.caseInfo.FlowName;
            string userId = param.caseInfo.Undertakeman.Split('/')[0];
            string statusName = param.caseInfo.OperType;
            errMsg = "";
            // A data-dictionary switch for external calls. When the first entry is anything but
            // "1", the OA call is skipped. With no entry at all, the call goes ahead.
            List<DataDict> relevances = WorkFlowSupport.getDataDict("允许调用外部接口");
            if (flowName == "设备维修流程" && nodeName == "维修自处理")
            {
                if (relevances.Count > 0 && relevances[0].NODEVALUE != "1")
                    return true;
                // Joins the event's main table with 设备养护配置表 on 业务名称. Rows[0] assumes the event row
                // exists.
                DataRow dr = DataBaseHelper.ExecuteDataTable("select a.*,b.设备台账表 from  " + param.caseInfo.EventMainTable + "  a " +
                                "join 设备养护配置表 b on a.业务名称=b.业务名称 where 事件编号 = '" + (param.caseInfo.EventCode ?? "").Replace("'", "''") + "'").Rows[0];
                // Repairs whose 来源 is already OA are not sent back to OA; only other sources
                // create an OA request.
                if (dr["来源"].ToString() != "OA")
                {
                    Logger.Append(DateTime.Now, "发起OA流程", "BeforeHandover", 1, "开始！", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                    WorkflowServicePortTypeClient client = new WorkflowServicePortTypeClient();
                    WorkflowRequestInfo request = new WorkflowRequestInfo();
                    string devMode = dr["型号规格"].ToString(), devName = dr["设备名称"].ToString(), creatorName = dr["上报人名称"].ToString();
                    string departName = dr["上报人部门"].ToString();
                    // The reporter name and department name are turned into OA IDs through
                    // FLOW_USERS and FLOW_GROUPS. Both lookups must succeed before anything is
                    // sent.
                    string ssql = "select OA用户ID from [dbo].[FLOW_USERS] where 名称 = '" + creatorName.Replace("'", "''") + "'";
                    string departSql = "select MidDepartID from [dbo].[FLOW_GROUPS] where 名称 = '" + departName.Replace("'", "''") + "'";
                    creatorName = DataBaseHelper.ExecuteScalar(ssql, out errMsg)?.ToString();
                    // A lookup error or a null result blocks the handover by returning false, with
                    // the reason prefixed to errMsg.
                    if (errMsg != "" || creatorName == null)
                    {
                        errMsg = "获取填报人ID失败" + errMsg;
                        return false;
                    }
                    departName = DataBaseHelper.ExecuteScalar(departSql, out errMsg)?.ToString();
                    if (errMsg != "" || departName == null)
                    {
                        errMsg = "获取填报部门ID失败" + errMsg;
                        return false;
                    }
                    // Keeps only the digits of the department ID, e.g. "D-012" becomes "012",
                    // since the OA field gets that numeric text.
                    string temp = "";
                    foreach (char item in departName)
                    {
                        if (item >= '0' && item <= '9')
                        {
                            temp += item;
                        }
                    }
                    departName = temp;
                    request.creatorId = creatorName;
                    request.canEdit = true;
                    request.canView = true;
                    // Takes the text before the first space of 上报时间 and replaces '/' with '-'. The
                    // result also ends the request name on the next line.
                    request.createTime = dr["上报时间"].ToString().Split(' ')[0].Replace('/', '-');
                    request.requestName = "设备与系统故障维修申报单-" + dr["上报人名称"].ToString() + "-" + request.createTime;
                    request.isnextflow = "1";
                    WorkflowBaseInfo baseInfo = new WorkflowBaseInfo();
                    baseInfo.workflowId = "4521";
                    baseInfo.workflowTypeId = "90";
                    request.workflowBaseInfo = baseInfo;
                    WorkflowMainTableInfo tableInfo = new WorkflowMainTableInfo();
                    WorkflowRequestTableRecord[] tableRecords = new WorkflowRequestTableRecord[1];
                    // The eleven slots are filled by index out of order. Every index from 0 to 10
                    // must be assigned, or a null element is sent. wxr, clgc, clxh and cljg go out
                    // empty.
                    WorkflowRequestTableField[] fields = new WorkflowRequestTableField[11];
                    tableRecords[0] = new WorkflowRequestTableRecord();
                    fields[0] = new WorkflowRequestTableField();
                    fields[0].fieldName = "sbmc";
                    fields[0].fieldValue = devName;
                    fields[0].view = true;
                    fields[0].edit = true;
                    fields[4] = new WorkflowRequestTableField();
                    fields[4].fieldName = "tbr";
                    fields[4].fieldValue = creatorName;
                    fields[4].view = true;
                    fields[4].edit = true;
                    fields[7] = new WorkflowRequestTableField();
                    fields[7].fieldName = "tbbm";
                    fields[7].fieldValue = departName;
                    fields[7].view = true;
                    fields[7].edit = true;
                    fields[1] = new WorkflowRequestTableField();
                    fields[1].fieldName = "ggxh ";
                    fields[1].fieldValue = devMode;
                    fields[1].view = true;
                    fields[1].edit = true;
                    fields[2] = new WorkflowRequestTableField();
                    fields[2].fieldName = "sbmc_view";
                    fields[2].fieldValue = dr["资产号"].ToString();
                    fields[2].view = true;
                    fields[2].edit = true;
                    fields[5] = new WorkflowRequestTableField();
                    fields[5].fieldName = "wxrq";
                    // Convert.ToDateTime throws on an empty or unparseable 维修时间, which aborts the
                    // callback before the OA call.
                    fields[5].fieldValue = Convert.ToDateTime(dr["维修时间"].ToString()).ToString("yyyy-MM-dd");
                    fields[5].view = true;
                    fields[5].edit = true;
                    fields[6] = new WorkflowRequestTableField();
                    fields[6].fieldName = "wxr";
                    fields[6].fieldValue = "";
                    fields[6].view = true;
                    fields[6].edit = true;
                    fields[3] = new WorkflowRequestTableField();
                    fields[3].fieldName = "gzxx";
                    fields[3].fieldValue = dr["维修原因"].ToString();
                    fields[3].view = true;
                    fields[3].edit = true;
                    fields[8] = new WorkflowRequestTableField();
                    fields[8].fieldName = "clgc";
                    fields[8].fieldValue = "";
                    fields[8].view = true;
                    fields[8].edit = true;
                    fields[9] = new WorkflowRequestTableField();
                    fields[9].fieldName = "clxh";
                    fields[9].fieldValue = "";
                    fields[9].view = true;
                    fields[9].edit = true;
                    fields[10] = new WorkflowRequestTableField();
                    fields[10].fieldName = "cljg";
                    fields[10].fieldValue = "";
                    fields[10].view = true;
                    fields[10].edit = true;
                    tableRecords[0].workflowRequestTableFields = fields;
                    tableInfo.requestRecords = tableRecords;
                    request.workflowMainTableInfo = tableInfo;
                    request.workflowMainTableInfo.tableDBName = null;
                    // creatorName now holds the OA user ID from FLOW_USERS and is also passed as
                    // an int, so it must be numeric.
                    string ret = client.doCreateWorkflowRequest(request, Convert.ToInt32(creatorName));
                    // The service returns the new request ID as text. Any value below 1 counts as
                    // failure: it is logged with the request and the handover is blocked.
                    if (Convert.ToInt32(ret) < 1)
                    {
                        Logger.Append(DateTime.Now, "发起OA流程", "BeforeHandover", 1, "失败", "errMsg:返回为" + ret + "," + JsonConvert.SerializeObject(request), DBTool.GetClientIP());
                        errMsg = "发起OA流程失败,返回" + ret;
                        return false;
                    }
                    // Stores the OA request ID and SendOAFlag = 1 in 设备管理_维修记录表 by event code.
                    // This table is fixed, not taken from EventMainTable.
                    DataBaseHelper.ExecuteNonQuery("update 设备管理_维修记录表 set flowId = '" + ret + "',SendOAFlag = 1  where 事件编号 = '" + (param.caseInfo.EventCode ?? "").Replace("'", "''") + "'");
                    Logger.Append(DateTime.Now, "发起OA流程", "BeforeHandover", 1, "成功！：" + ret, JsonConvert.SerializeObject(request), DBTool.GetClientIP());
                }
            }
            return true;
        }

        /// <summary>
        /// 流程走完回调，如果流程推给oa，自动办结维修处理
        /// </summary>
        /// <param name="param"></param>
        public override void AfterFinish(FlowInfoPostParam param)
        {

            string nodeName = param.caseInfo.NodeName;
            string flowName = param.caseInfo.FlowName;
            string userId = param.caseInfo.Undertakeman.Split('/')[0];
            if (flowName == "设备维修流程")
            {
                // Runs after finish only when the last node was the OA handling node or the
                // completion confirmation node of the repair flow.
                if (nodeName == "维修OA处理"|| nodeName == "维修处理完成确认")
                {
                    // Rows[0] assumes the event row exists. 资产号 is later matched against the
                    // ledger's 设备编号.
                    DataTable dt2 = DataBaseHelper.ExecuteDataTable("select 业务名称,资产号,设备名称,ID from " + param.caseInfo.EventMainTable + " where 事件编号 = '" + (param.caseInfo.EventCode ?? "").Replace("'", "''") + "'");
                    string ywmc = DBTool.ToString(dt2.Rows[0]["业务名称"]);
                    string sbmc = DBTool.ToString(dt2.Rows[0]["设备名称"]);
                    string bh = DBTool.ToString(dt2.Rows[0]["资产号"]);
                    string sbID = DBTool.ToString(dt2.Rows[0]["ID"]);
                    //设备台账表
                    string sbtzName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 设备台账表 from 设备养护配置表 where 业务名称='" + (ywmc ?? "").Replace("'", "''") + "'"));
                    // Only non-deleted ledger rows are considered for the ID that is passed to the
                    // history record.
                    int sbtzId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from " + sbtzName + " where 设备编号 = '" + (bh ?? "").Replace("'", "''") + "' and 是否删除<>1"));
                    // This update has no 是否删除 filter, so deleted rows with the same number are
                    // also set to 正常. History is written only when at least one row changed.
                    if (DataBaseHelper.ExecuteNonQuery("update " + sbtzName + " set 故障='正常' where 设备编号 = '" + (DBTool.ToString(dt2.Rows[0]["资产号"]) ?? "").Replace("'", "''") + "'") > 0)//修改设备为正常
                    {
                        //添加设备维修历史
                        AccountOper oper = new AccountOper();
                        string statusCode = "";
                        string errMsg = "";
                        // The status code and error from InsertEquipHistory are discarded; a
                        // failed history insert goes unnoticed.
                        oper.InsertEquipHistory(ywmc, sbtzId, sbmc, "维修反馈", userId, "设备修好了", param.caseInfo.EventMainTable, sbID, "", "", "", "", out statusCode, out errMsg);
                    }
                }
            }
        }
        /// <summary>
        /// 设备管手机端是开始，不需要门户里流程的开始节点。
        /// 设备维修系统，开始时跨节点办理。
        /// </summary>
        /// <param name="param"></param>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            // Acts only on the report node of the repair flow; other creations pass through
            // untouched.
            if (param.caseInfo.NodeName.Equals("设备维修上报") && param.caseInfo.FlowName.Equals("设备维修流程"))
            {
                // Without a submitted 业务名称 the parent type cannot be found, so nothing happens.
                TableValue ywmcTab = param.flowNodeMeta.Values.Find(item => item.FieldName == "业务名称");
                if (ywmcTab == null)
                    return;
                // Only types whose configured parent device name is 机房 are moved on automatically.
                string fatherType = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 父设备名称 from 设备关系配置表 where 业务类型 = '" + (ywmcTab.FieldValue ?? "").Replace("'", "''") + "'"));
                //如果服务器的机房设备维修，直接办结
                if (fatherType.Equals("机房"))
                {
                    // Rows[0] assumes the repair record exists. Of these columns, only 上报站点 is
                    // used below.
                    DataRow drDatabase = DataBaseHelper.ExecuteDataTable(@"select main.事件编号,main.上报站点,ca.流程名称,ca.活动名称,statu.工单编号,ca.ID0,ca.承办人ID from 设备管理_维修记录表 main 
                                                                    left join 工单流程状态表 statu on main.事件编号 = statu.事件编号
                                                                    left join FLOWDOINGCASE ca on ca.案件编号=statu.工单编号
                                                                    where main.事件编号='" + (param.caseInfo.EventCode ?? "").Replace("'", "''") + "'").Rows[0];
                    string errMsg = "";
                    string statusCode = "0000";
                    FlowConfigOper oper = new FlowConfigOper();
                    FlowInfoPostParam param1 = new FlowInfoPostParam();
                    // Collects every user of the group 设备管理系统_OA with 类型 2. These become the
                    // undertakers of the next step.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(@"select distinct c.用户ID from FLOW_GROUPS a
                                            join FLOW_USER_ROLE b on a.机构ID=b.机构ID
                                            join FLOW_USERS c on b.用户ID=c.用户ID where a.名称='设备管理系统_OA' and a.类型=2", out errMsg);
                    // Looks up the activity ID of the 维修OA处理 node in this case's flow. The errMsg
                    // from the previous query is overwritten here and neither is checked.
                    string stepID = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 活动ID from FLOWNODE where 流程ID=(select distinct 流程ID from LANDFLOWGLOB where 案件编号 = '" + (param.caseInfo.CaseNo ?? "").Replace("'", "''") + "') and 节点名称='维修OA处理'", out errMsg));
                    List<string> uids = new List<string>();
                    foreach (DataRow item in dt.Rows)
                    {
                        string userID = DBTool.ToString(item["用户ID"]);
                        // Each undertaker entry is "activityID/userID". The entries are joined
                        // with commas below, so several OA users receive the step.
                        uids.Add(stepID + "/" + userID);
                    }
                    param1.caseInfo.CaseNo = param.caseInfo.CaseNo;
                    param1.caseInfo.CloseEvent = 1;
                    param1.caseInfo.Direction = 1;
                    param1.caseInfo.EventCode = param.caseInfo.EventCode;
                    param1.caseInfo.EventMainTable = param.caseInfo.EventMainTable;
                    param1.caseInfo.FlowName = param.caseInfo.FlowName;
                    // Posts the case as if handled at 维修自处理 with 办理关单, sending it forward
                    // (Direction 1) to the OA users.
                    param1.caseInfo.NodeName = "维修自处理";
                    param1.caseInfo.OperType = "办理关单";
                    param1.caseInfo.Opinion = "";
                    param1.caseInfo.Undertakeman = string.Join(",", uids.ToArray());
                    param1.caseInfo.UserID = param.caseInfo.UserID;
                    param1.caseInfo.StepID = param.caseInfo.StepID;
                    param1.caseInfo.Station = DBTool.ToString(drDatabase["上报站点"]);
                    oper.PostFlowNodeData(param1, out statusCode, out errMsg);
                    // Failure is only logged. AfterCreate returns nothing, so the creation itself
                    // still stands.
                    if (errMsg != "" || statusCode != "0000")
                    {
                        Logger.Append(DateTime.Now, "跨节点", "AfterCreate", 1, "失败", "事件编号：" + param.caseInfo.EventCode + "的机房设备跨节点移交失败！" + errMsg, DBTool.GetClientIP()
                            );
                    }
                }
            }
        }

    }
    #endregion
}
