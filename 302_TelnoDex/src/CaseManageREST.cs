/*
 * Serves case and event requests by forwarding each call to a helper object created for that call
 * (FlowConfigOper, EventManageOper or LordaZoOper). The helper's out statusCode and errMsg are
 * copied into a Status, or into the say member of a Results wrapper whose getMe carries the
 * payload. The detailed logic is in flow posting. PostFlowNodeData sends a comma-separated flow
 * name to one of two batch routines, which clone the case info per flow and run each clone through
 * CreateFlow and PostFlowNode. PostFlowNode tries a custom handler looked up by flow name before
 * falling back to FlowConfigOper. No state is kept between requests, and the paging methods report
 * totals only when paging is fully specified.
 */
using Newtonsoft.Json.Linq;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using TelnoDex.DAL;
using TelnoDex.DAL.CaseOptimization;
using Newtonsoft.Json;
using System.Xml.XPath;
namespace TelnoDex
{
    /// <summary>
    /// 案件管理REST服务类
    /// </summary>
    public partial class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// 测试方法
        /// </summary>
        /// <returns></returns>
        public string test()
        {
            // Builds the bound parameters for a sys.columns lookup, so the table and column names
            // reach the query as values and are not spliced into the SQL text.
            List<DbParam> list = new List<DbParam>();
            list.Add(DbParam.New("TableName", "[FLOW_USERS]"));
            list.Add(DbParam.New("FieldName", "工号"));
            // string.Format has no arguments here, so the literal is used unchanged; @TableName
            // and @FieldName are filled from the DbParam list at execution time.
            string sql = string.Format(@"select 
                      name,type_name(system_type_id)as 类型,
                      max_length as 长度
                     from sys.columns where object_id=object_id(@TableName)
                     and name = @FieldName");
            //查看入参是否正确
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable(sql, out string errMsg, list);
            // The caller always gets the same constant; neither the DataTable nor errMsg from the
            // query affects the return value.
            return "success";
        }
        /// <summary>
        /// 获取物产配置信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Results<EnterpriseConfig> GetEnterpriseConfigInfo(string code, string name)
        {
            // A fresh wrapper per request: getMe receives the configuration payload and say
            // receives the status pair.
            Results<EnterpriseConfig> results = new Results<EnterpriseConfig>();
            // Both status strings start empty and are overwritten through the out parameters of
            // the operation call below.
            string statusCode = "";
            string errMsg = "";
            LordaZoOper op = new LordaZoOper();
            // The operation returns the payload and reports its outcome through the two out values
            // in the same call, so the wrapper is complete after this line and the two copies that
            // follow.
            results.getMe = op.GetEnterpriseConfigInfo(code, name, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 判断登录用户是否集团级用
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public Status IsGroupUser(string loginName)
        {
            // Returns only a Status, so the group-level answer reaches the caller solely through
            // statusCode and errMsg.
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            LordaZoOper op = new LordaZoOper();
            // The call is a statement, so any return value it has is discarded; only its out
            // values are read.
            op.IsGroupUser(loginName,out statusCode,out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 获取流程节点名称
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="nodeName">传入的节点名称，可不填</param>
        /// <returns>流程节点名称列表</returns>
        public Results<string> GetFlowNodeNameList(string flowName, string caseNo, string nodeName)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> nodeNameList = new Results<string>();
            FlowConfigOper flowOper = new FlowConfigOper();
            // nodeName is optional for this lookup, and an empty value is forwarded unchanged; the
            // operation decides what an empty name means.
            List<string> resList = flowOper.GetFlowNodeNameList(flowName, caseNo, nodeName, out statusCode, out errMsg);
            nodeNameList.say.statusCode = statusCode;
            nodeNameList.say.errMsg = errMsg;
            nodeNameList.getMe = resList;
            return nodeNameList;
        }

        /// <summary>
        /// 获取流程节点名称
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="nodeName">传入的节点名称，可不填</param>
        /// <returns>流程节点名称列表</returns>
        public Results<List<string>> GetFlowNodeNameListDetail(string flowName, string caseNo, string nodeName)
        {
            string statusCode = "";
            string errMsg = "";
            Results<List<string>> nodeNameList = new Results<List<string>>();
            FlowConfigOper flowOper = new FlowConfigOper();
            // The operation yields a list of lists, which is why this wrapper is typed
            // Results<List<string>>: each item in getMe is itself a string list rather than a
            // single name.
            List<List<string>> resList = flowOper.GetFlowNodeNameListDetail(flowName, caseNo, nodeName, out statusCode, out errMsg);
            nodeNameList.say.statusCode = statusCode;
            nodeNameList.say.errMsg = errMsg;
            nodeNameList.getMe = resList;
            return nodeNameList;
        }


        /// <summary>
        /// 获取上报页面的元数据信息
        /// </summary>
        /// <param name="flowName">流程名称[[i(⊙o⊙)]]可能会存在多个</param>
        /// <param name="nodeName">节点名称[[i(⊙o⊙)]]可能会存在多个</param>
        /// <param name="eventCode">事件编码[[i(⊙o⊙)]]可能会存在多个</param>
        /// <returns>元数据集合</returns>
        public Results<FlowNodeMeta> GetFlowNodeMeta(string flowName, string nodeName,string eventCode)
        {
            Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // eventCode comes after the two out parameters in the operation's signature, so the
            // argument order here differs from this method's own parameter order.
            results.getMe = flowOper.GetFlowNodeMeta(flowName, nodeName, out statusCode, out errMsg,eventCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取流程节点数据所属业务的元数据
        /// </summary>
        /// <param name="data">数据</param>
        /// TableName 数据表名
        ///PKName 表主键名称
        /// PKValue 表主键值
        /// CaseNo 业务数据的案件编号，如果有
        /// EventCode 业务数据的事件编码，如果有
        /// FlowUiType 流程节点 UI 类型: 查阅信息(MGN_RecordView) /修改登记(MGN_RecordSave) /查阅验收(MGN_RecordCheckView)
        /// /举报受理(MGN_RecordAccept)
        /// HasSub 如果业务属性中指定子元数据，则是否需要带出子元数据
        /// WithData 是否需要带出数据记录
        /// IncludingTables 仅仅获取指定表名以逗号分隔
        /// FilterCols 过滤数据表对应的列名称以逗号分隔
        /// FilterExts 过滤元数据的扩展属性
        /// <returns>元数据集合</returns>
        public Results<FlowNodeMeta> GetBizMetaData(FlowCenterData data)
        {
            Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // All filter options (table, key, UI type, sub-metadata, data, column filters) travel
            // inside FlowCenterData, so this method only forwards that object and wraps the
            // result.
            results.getMe = flowOper.GetBizMetaData(data, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取事件元数据
        /// </summary>
        /// <param name="item">事件信息</param>
        /// <param name="userID">-1是事件上报，1006是手机端改事件信息</param>
        /// <returns>元数据集合</returns>
        public Results<DealFlowInfo> GetEventMetaData(EventItem item,string userID)
        {
            Results<DealFlowInfo> results = new Results<DealFlowInfo>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // userID is forwarded unchanged; the operation chooses between the event-report and
            // mobile-edit behaviours from this value.
            results.getMe = flowOper.GetEventMetaData(item, userID,out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取事件元数据
        /// </summary>
        /// <param name="EventName">事件名</param>
        /// <param name="EventCode">事件编码</param>
        /// <param name="BusinessType">前端展示的事件类型</param>
        /// <returns>元数据集合</returns>
        public Results<DealFlowInfo> GetEventMetaDataV1(string EventName, string EventCode, string BusinessType)
        {
            Results<DealFlowInfo> results = new Results<DealFlowInfo>();
            string statusCode = "";
            string errMsg = "";
            // Builds an EventItem from the three loose strings, so clients that cannot post an
            // object can still reach GetEventMetaData.
            EventItem item = new EventItem();
            item.EventName = EventName;
            item.EventCode = EventCode;
            item.BusinessType = BusinessType;
            FlowConfigOper flowOper = new FlowConfigOper();
            // The user id is always "-1", so this variant takes the event-report path of
            // GetEventMetaData and never the mobile-edit one.
            results.getMe = flowOper.GetEventMetaData(item, "-1",out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 上报指定流程第一节点数据
        /// </summary>
        /// <param name="entity">
        /// 暂停使用 Undertakeman 流程节点办理人，传入的是人员ID，
        /// 集团巡检可能会出现多个有巡检工作的，后台进行处理，选择第一个
        /// </param>
        public Status PostFlowNodeData(FlowInfoPostParam param,string reportSingleEvent= "")
        {
            // Both outcome values start empty, and each of the three branches below fills them
            // through its own out parameters.
            string statusCode = string.Empty;
            string errMsg = string.Empty;
            // param.caseInfo must be non-null, because its FlowName is read before any branch is
            // chosen.
            string flowName= param.caseInfo.FlowName;
            //当存在“，”号时，采用批量上报（用于一件事多个流程的回退等操作）
            if (!string.IsNullOrWhiteSpace(flowName) && flowName.Contains(","))
            {
                // Example: FlowName "A,B" with reportSingleEvent "1" takes the chained batch,
                // where later flows reuse the first flow's event number; "A,B" with any other
                // value takes the independent batch; plain "A" takes PostFlowNode.
                if ("1".Equals(reportSingleEvent))
                {
                    BatchPostFlowNodeSingleEvent(param, out statusCode, out  errMsg);
                }
                else
                {
                    BatchPostFlowNode(param, out statusCode, out errMsg);
                }
            }
            else
            {
                // A null, blank or comma-free flow name lands here and is posted as one flow.
                PostFlowNode(param, out statusCode, out errMsg);
            } 
 
            // All three paths report through the same pair, so callers read batch and single
            // results the same way.
            return new Status {statusCode = statusCode,errMsg = errMsg};
        }
        /// <summary>
        /// Without the second argument the flag is empty, so comma-separated flows always go
        /// through the independent batch.
        /// </summary>
        public Status PostFlowNodeData(FlowInfoPostParam param)
        {
            return PostFlowNodeData(param,"");
        }

        /// <summary>
        /// 批量上报（用于一件事多个流程的回退等操作）
        /// </summary>
        /// <param name="param"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        private void BatchPostFlowNode(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            // baseCaseInfo stays as the template for every flow, because CreateFlow overwrites
            // param.caseInfo on each pass; after the loop, param.caseInfo refers to the last
            // per-flow case info.
            CaseInfo baseCaseInfo = param.caseInfo;
            // Flow and node names are split on commas, but handlers on semicolons; callers must
            // use the matching separator for each field.
            string[] flowNameList = baseCaseInfo.FlowName.Split(',');//流程名称列表
            // NodeName must be non-null here because Split is called on it directly, while a null
            // Undertakeman is turned into an empty string first.
            string[] nodeNameList = baseCaseInfo.NodeName.Split(',');//节点名称列表
            string[] undertakeMenList = (baseCaseInfo.Undertakeman ?? string.Empty).Split(';');//办理人列表
            // One attempt per comma-separated name: "A,B,C" gives 3, and a trailing comma such as
            // "A,B," also gives 3 with an empty third flow name.
            int addNum = flowNameList.Length;
            List<string> recordIdList = new List<string>(addNum);
            List<string> messageList = new List<string>(addNum);
            //是否全部成功标志列表
            List<bool> singleSuccessList = new List<bool>(addNum);

            // Every flow is attempted even after an earlier one fails, so a failure never stops
            // the remaining flows in this variant.
            for (int i = 0; i < addNum; i++)
            {
                // Missing positions default to empty. Example: flows "A,B,C", nodes "N1,N2",
                // handlers "u1" give C an empty node name and B and C an empty handler. The event
                // code is empty, so every flow is created on its own.
                CaseInfo caseInfo = CreateCaseInfo(baseCaseInfo, flowNameList[i], i < nodeNameList.Length ? nodeNameList[i] : string.Empty, i < undertakeMenList.Length ? undertakeMenList[i] : string.Empty, "");
                string recordId, message;
                // CreateFlow treats a blank error message as success and returns the record id and
                // a readable message for this flow.
                bool singleSuccessFlag = CreateFlow(param, caseInfo,out recordId,out message);

                recordIdList.Add(recordId);
                messageList.Add(message);
                singleSuccessList.Add(singleSuccessFlag);
            }

            //判断是否全部成功
            var res = !singleSuccessList.Contains(false);
            // Full success yields the first flow's record id as statusCode; any failure yields
            // "1005".
            statusCode = res ? recordIdList[0]:"1005";
            // On failure errMsg joins the messages of every flow with semicolons, successes
            // included, so the caller can see which flows were created and which were not.
            errMsg = res ? string.Empty:string.Join(";",messageList) ;

        }

        /// <summary>
        /// 批量上报，后续上报关联前一流程事件编码
        /// </summary>
        /// <param name="param"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        private void BatchPostFlowNodeSingleEvent(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            // Same setup as BatchPostFlowNode, including the comma and semicolon separators and
            // the NodeName precondition.
            CaseInfo baseCaseInfo = param.caseInfo;
            string[] flowNameList = baseCaseInfo.FlowName.Split(',');//流程名称列表
            string[] nodeNameList = baseCaseInfo.NodeName.Split(',');//节点名称列表
            string[] undertakeMenList = (baseCaseInfo.Undertakeman ?? string.Empty).Split(';');//办理人列表
            int addNum = flowNameList.Length;
            List<string> recordIdList = new List<string>(addNum);
            List<string> messageList = new List<string>(addNum);
            //是否全部成功标志列表
            List<bool> singleSuccessList = new List<bool>(addNum);

            // resList0 keeps the first flow's record id for the final status. eventCode is read
            // back from the first flow's record and passed to every later flow.
            string resList0 = string.Empty;
            string eventCode = string.Empty;
            for (int i = 0; i < addNum; i++)
            {
                // On the first pass eventCode is still empty, so the first flow is created
                // normally; from the second pass on the code is set and CreateCaseInfo marks the
                // case with IsCreate = 0.
                CaseInfo caseInfo = CreateCaseInfo(baseCaseInfo, flowNameList[i], i < nodeNameList.Length ? nodeNameList[i] : string.Empty, i < undertakeMenList.Length ? undertakeMenList[i] : string.Empty, eventCode);
                string recordId, message;
                bool singleSuccessFlag = CreateFlow(param, caseInfo, out recordId, out message);

                recordIdList.Add(recordId);
                messageList.Add(message);
                singleSuccessList.Add(singleSuccessFlag);

                //判断第一个节点是否上报成功，不成功直接跳出循环
                if (i == 0)
                {
                    // The first record id is the only one looked up; later flows reuse the event
                    // number derived from it.
                    if (singleSuccessFlag)
                    {
                        resList0 = recordId;
                        long recordKey;
                        // The record id must parse as a long and the event main table must exist.
                        // Only the parsed number, never the raw string, goes into the query text.
                        if (long.TryParse(recordId, out recordKey) && IsExistingTable(baseCaseInfo.EventMainTable))
                        {
                            // Reads the 事件编号 column of the row whose ID equals the new record id;
                            // DBTool.ToString turns the scalar into the string handed to later
                            // flows.
                            eventCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar($"SELECT TOP 1 事件编号 FROM {baseCaseInfo.EventMainTable} WHERE ID = {recordKey}"));
                        }
                    }
                    // A blank event code after the first flow ends the batch, even if that flow
                    // succeeded. Example: a non-numeric record id skips the lookup and stops after
                    // one flow.
                    if (string.IsNullOrWhiteSpace(eventCode))
                    {
                        break;
                    }
                }
            }

            //判断是否全部成功
            bool res = messageList.Count == addNum && !singleSuccessList.Contains(false);
            // Success requires both that every flow ran and that none failed. With three flows and
            // a break after the first, messageList holds one entry, so the batch reports "1005"
            // even if that first post succeeded.
            statusCode = res ? resList0 : "1005";
            errMsg = res ? string.Empty : string.Join(";", messageList);

        }

        /// <summary>
        /// 判断数据库中是否存在指定名称的表
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>存在返回true,否则返回false</returns>
        private static bool IsExistingTable(string tableName)
        {
            // A null or blank name returns false without touching the database.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return false;
            }
            List<DbParam> list = new List<DbParam>();
            list.Add(DbParam.New("TableName", tableName));
            // object_id yields NULL when no object has that name, so a DBNull in the single cell
            // means absent; a null table from a failed query also ends in false, and errMsg is not
            // read.
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable("select object_id(@TableName) as id", out string errMsg, list);
            // object_id resolves any schema-scoped object, so a view with that name also counts as
            // existing here.
            return data != null && data.Rows.Count > 0 && data.Rows[0][0] != DBNull.Value;
        }

        /// <summary>
        /// 创建caseInfo,批量上报用到
        /// </summary>
        /// <param name="baseCaseInfo"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <param name="undertakeMan"></param>
        /// <returns></returns>
        private CaseInfo CreateCaseInfo(CaseInfo baseCaseInfo, string flowName, string nodeName, string undertakeMan, string eventCode)
        {
            // The four per-flow values are set on the object Clone returns, and they replace
            // whatever the base carried for those fields.
            CaseInfo caseInfo = baseCaseInfo.Clone();
            caseInfo.FlowName = flowName;
            caseInfo.NodeName = nodeName;
            caseInfo.Undertakeman = undertakeMan;
            caseInfo.EventCode = eventCode;
            // Only a non-blank event code clears IsCreate, which ties the flow to an existing
            // event; with a blank code the clone keeps the base's IsCreate value. Only the
            // single-event batch ever passes a non-blank code.
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                caseInfo.IsCreate = 0;
            }
            return caseInfo;
        }

        /// <summary>
        /// 创建流程
        /// </summary>
        /// <param name="param"></param>
        /// <param name="caseInfo"></param>
        /// <returns>成功返回true,否则返回false</returns>
        private bool CreateFlow(FlowInfoPostParam param,CaseInfo caseInfo,out string recordId,out string message)
        {
            // Overwrites the shared param's case info, which is how PostFlowNode sees this flow's
            // values; the caller's param is changed by this line.
            param.caseInfo = caseInfo;
            string innerRecordId, innerMessage;
            // PostFlowNode's statusCode out is received as the record id, because a successful
            // post reports the new record's id through statusCode.
            this.PostFlowNode(param, out innerRecordId, out innerMessage);
            // Success depends only on a blank error message; the status code is not examined.
            // Example: the "NO1001" branch of PostFlowNode sets a message, so it counts as
            // failure.
            var res = string.IsNullOrWhiteSpace(innerMessage);
            // A failed flow contributes an empty record id, so recordIdList always has one entry
            // per attempted flow.
            recordId = res ? innerRecordId : string.Empty;
            // Success messages name the flow and record id; failure messages name the flow and
            // carry PostFlowNode's error text.
            message = res
                ? $@"[{caseInfo.FlowName}]-[{recordId}]流程上报成功"
                : $@"[{caseInfo.FlowName}]流程上报失败:[{innerMessage}]";
            return res;

        }


        /// <summary>
        /// 上报指定流程节点数据
        /// </summary>
        private void PostFlowNode(FlowInfoPostParam param,out string statusCode,out string errMsg)
        {
           
            // Both out values start empty, so a fallback post that sets no error leaves errMsg
            // blank, which CreateFlow reads as success.
            statusCode = string.Empty;
            errMsg = string.Empty;
            bool methodFlag = false;
            //反射调用自定义流程上报方法，如找到自定义方法则用自定义方法
            string methodName = FlowMethod.GetInterfaceDocByFlowName(param.caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(methodName))
            {
                // A true result means the custom handler processed the post. Its statusCode and
                // errMsg are already in the out parameters, and the case's 案卷 record is then
                // refreshed by CaseNo.
                methodFlag = Interface.CustomPostFlowNodeData(methodName,param, out statusCode, out errMsg);
                if (methodFlag)
                {
                    CaseOptimizationOper.UpdateNowLandflowglob(param.caseInfo.CaseNo);
                }
            }
            // Runs when no custom handler exists or the handler returned false; in the second case
            // the fallback may overwrite the handler's statusCode and errMsg.
            if (!methodFlag) {
                // EventMainTable must be non-null to get past the ToUpper comparison below; the
                // first comparison with == accepts null.
                string tableName = param.caseInfo.EventMainTable;
                // Exact, case-sensitive match on this table name rejects the post with status
                // "NO1001" and a message pointing to the web client.
                if (tableName == "设备养护审核表")
                {
                    errMsg = "当前设备不支持养护审核，请使用web端功能审核!";
                    statusCode = "NO1001";
                }
                else
                {
                    // Compared after ToUpper, so any letter case of this table name is rejected
                    // with "NO1002".
                    if(tableName.ToUpper() == "CIV_PATROL_CHECK")
                    {
                        errMsg = "当前设备不支持巡检计划审核，请使用web端功能审核!";
                        statusCode = "NO1002";
                    }
                    else
                    {
                        // Exceptions from the standard post are caught so that a single-flow post
                        // or one flow of a batch returns an error instead of failing the whole
                        // request.
                        try
                        {
                            FlowConfigOper flowOper = new FlowConfigOper();
                            // The int result is discarded; the outcome reaches the caller only
                            // through statusCode and errMsg.
                            int result = flowOper.PostFlowNodeData(param, out statusCode, out errMsg);
                        }
                        catch (Exception ex)
                        {
                            // statusCode keeps whatever it held when the exception was thrown,
                            // including any value the operation had already written; the non-empty
                            // errMsg makes CreateFlow count this flow as failed.
                            errMsg = "程序异常：" + ex.Message;
                        }
                    }
                    
                }
                

            }
        }

        /// <summary>
        /// 批量发送事件
        /// </summary>
        /// <param name="param">上报参数列表</param>
        /// <returns></returns>
        public Status MultiSendEvents(List<FlowInfoPostParam> param)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The whole list goes to one call, so per-item handling and the combined outcome are
            // decided by PostMultiSendEvents; no custom-handler lookup takes place here.
            int result = flowOper.PostMultiSendEvents(param, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 手机端领单，事件须为待处理状态
        /// </summary>
        /// <param name="param">上报参数</param>
        /// <param name="eventID">事件ID</param>
        /// <param name="eventMainTable">事件主表名</param>
        /// <returns></returns>
        public Status ReceiveCaseFromMobile(FlowInfoPostParam param, string eventID, string eventMainTable)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // An unknown table name gets the same "2001" reply as an event already claimed, so the
            // caller cannot tell these two cases apart.
            if (!IsExistingTable(eventMainTable))
            {
                status.statusCode = "2001";
                status.errMsg = "事件已经被领单，无法再次被处理";
                return status;
            }
            // eventID is bound as a parameter; the table name is placed in the SQL text, and this
            // line is only reached after IsExistingTable has found the name.
            List<DbParam> list = new List<DbParam>();
            list.Add(DbParam.New("eventID", eventID));
            // Only a row with the given ID that is still in the 待处理 state counts, which is what
            // makes a second claim fail.
            string sql = string.Format("select * from {0} where ID = @eventID and 事件状态 = '待处理'", eventMainTable);
            int count = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg, list);
            // A query error or zero matching rows both return "2001" without posting anything.
            if (errMsg != "" || count < 1)
            {
                status.statusCode = "2001";
                status.errMsg = "事件已经被领单，无法再次被处理";
                return status;
            }
            FlowConfigOper flowOper = new FlowConfigOper();
            // Posts straight through FlowConfigOper, so claims from mobile skip the custom-handler
            // lookup and the table checks of PostFlowNode.
            int result = flowOper.PostFlowNodeData(param, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 阅读案卷
        /// </summary>
        /// <param name="caseInfo">案卷信息</param>
        /// <returns></returns>
        public Status ReadCase(CaseInfo caseInfo)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The int result is discarded; only the status pair returned by ReadCase reaches the
            // caller.
            int result = flowOper.ReadCase(caseInfo, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 上报事件
        /// </summary>
        /// <param name="param">上报参数</param>
        /// <returns></returns>
        public Status PostEventData(EventInfoPostParam param)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // Same forwarding pattern: the int result is ignored and the outcome travels in
            // statusCode and errMsg.
            int result = flowOper.PostEventData(param, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 上报设备故障事件
        /// </summary>
        /// <param name="param">设备上报参数</param>
        /// <returns></returns>
        public Status PostEquipmentFaultEventData(EquipmentFaultInfoPostParam param)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The equipment-fault parameter type gets its own operation call, but the outcome is
            // reported in the same Status shape as ordinary events.
            int result = flowOper.PostEquipmentFaultEventData(param, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 编辑事件
        /// </summary>
        /// <param name="eventCode">需要编辑的事件编码</param>
        /// <param name="param">事件参数</param>
        /// <returns></returns>
        public Status EditEventData(string eventCode, EventInfoPostParam param)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The target event is named by eventCode, separate from the data in param; the
            // operation applies one to the other.
            int result = flowOper.EditEventData(eventCode, param, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 手机保存表单流程节点属性数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public Status SaveFlowNodeData(FlowInfoPostParam param)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // Only the status pair is returned, so the mobile client learns nothing about the
            // saved record beyond statusCode and errMsg.
            int result = flowOper.SaveFlowNodeData(param, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 保存表单数据信息
        /// </summary>
        /// <param name="param">Fields为字段键值对（NAME:主键D值） 如 EVENTCODE:20150902001-xx xx表示自编号不能重复，前端销毁。自编后台表ID修改为XX</param>
        /// <returns></returns>
        public Status SaveTableData(CorrectData param)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The Fields key-value pairs in CorrectData are interpreted by SaveTableData; this
            // method forwards them unchanged.
            int result = flowOper.SaveTableData(param, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 获取流程工作节点的工作信息（案卷已办理至某个节点），流程工作信息
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="caseNo">案卷编号</param> 
        /// <param name="flowName">流程名称 ：前端传入“流程名称/节点名称；流程名称/节点名称”标识节点</param>
        /// <returns></returns>
        public Results<FlowInfoItem> GetFlowInfo(string eventCode, string caseNo, string flowName, string nodeName)
        {
            Results<FlowInfoItem> results = new Results<FlowInfoItem>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // flowName and nodeName are forwarded as given, so any "flow/node;flow/node" list in
            // flowName is parsed by the operation.
            results.getMe = flowOper.GetFlowInfo(eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取案卷的流程历史和表名信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns>案卷的流程历史和表名集合</returns>
        public Results<FlowNodeTableInfo> GetFlowNodeTableInfo(string userId, string eventCode, string caseNo, string flowName, string nodeName)
        {
            Results<FlowNodeTableInfo> results = new Results<FlowNodeTableInfo>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // userId is passed first to this operation, ahead of the event and case identifiers.
            results.getMe = flowOper.GetFlowNodeTableInfo(userId, eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // totalRcdNum comes from the returned list's Count, so the operation must return a
            // non-null list or this line throws.
            results.totalRcdNum = results.getMe.Count;
            return results;
        }
        /// <summary>
        /// 获取流程历史记录对应的数据表，流程工作信息
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="flowName">流程名称 ：前端传入“流程名称/节点名称；流程名称/节点名称”标识节点</param>
        /// <returns></returns>
        public Results<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName)
        {
            Results<FlowTableInfo> results = new Results<FlowTableInfo>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // Unlike GetFlowNodeTableInfo, this method leaves totalRcdNum unset.
            results.getMe = flowOper.GetFlowTableInfo(eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取反馈信息
        /// </summary>
        /// <param name="fbBiz">业务类型，如COM_SYSCASE表示事件反馈 </param>
        /// <returns></returns>
        public Results<FeedbackInfo> GetFeedbackInfo(string fbBiz)
        {
            Results<FeedbackInfo> results = new Results<FeedbackInfo>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // fbBiz selects the feedback business type, for example COM_SYSCASE, and is forwarded
            // unchanged.
            results.getMe = flowOper.GetFeedbackInfo(fbBiz, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 全案概览获取历史记录
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="flowName">流程名称 ：前端传入“流程名称/节点名称；流程名称/节点名称”标识节点</param>
        /// <returns></returns>
        public Results<FlowTableInfo> CaseOverviewGetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName)
        {
            Results<FlowTableInfo> results = new Results<FlowTableInfo>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // Same arguments as GetFlowTableInfo, but routed to the case-overview query.
            results.getMe = flowOper.CaseOverviewGetFlowTableInfo(eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 单表获取元数据信息,获取信息后处理,如:子节点关联属性表数据了
        /// </summary>
        /// <param name="tableName">指定要获取元数据的表名</param>
        /// <param name="uiGroup">UIType属性值，可以获取查阅上报的（默认）子表数据；可以获取编辑上报的子表数据；可以获取查阅验收的（默认）子表数据</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetTableGroupMeta(string tableName, string uiGroup)
        {
            Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // uiGroup selects which set of sub-table metadata the operation returns for the table.
            results.getMe = flowOper.GetTableGroupMeta(tableName, uiGroup, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取业务属性数据没有进行额外的事件 ,流程属性处理
        /// </summary>
        /// <param name="tableName">指定要获取元数据的表名</param>
        /// <param name="uiGroup">UIType属性值，可以获取查阅上报的（默认）子表数据；</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetTableGroupMetaV2(string tableName, string uiGroup)
        {
            Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The V2 operation returns the business attribute metadata without the extra event and
            // flow processing done by GetTableGroupMeta.
            results.getMe = flowOper.GetTableGroupMetaV2(tableName, uiGroup, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }


        /// <summary>
        /// 获取案卷操作历史修改字段的名称
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Results<TableValue> GetCaseOperHistoryKeys(string caseNo)
        {
            Results<TableValue> results = new Results<TableValue>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The public method's name differs from the operation it calls; the history-field
            // lookup is done by GetCaseHistoryFieldKeys.
            results.getMe = flowOper.GetCaseHistoryFieldKeys(caseNo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 存储子事件事件编码和父事件编码
        /// </summary>
        /// <param name="parentEventName"></param>
        /// <param name="parentEventCode"></param>
        /// <param name="parentEventTable"></param>
        /// <param name="sonEventName"></param>
        /// <param name="sonEventTable"></param>
        /// <param name="sonEventID"></param>
        /// <returns></returns>
        public Results<int> InsertRelateEventTable(string parentEventName, string parentEventCode, string parentEventTable, string sonEventName, string sonEventTable, string sonEventID)
        {
            Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowOper = new FlowConfigOper();
            // The single int result from the insert is the only payload.
            int res = flowOper.InsertIntoRelateEventsTable(parentEventName, parentEventCode, parentEventTable, sonEventName, sonEventTable, sonEventID, out statusCode, out errMsg);
            // Add is called on getMe without assigning it, so this relies on a new Results already
            // holding a list; the int becomes a one-element list.
            results.getMe.Add(res);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;

        }

        /// <summary>
        /// 获取表中(第一个)字段的值
        /// </summary>
        /// <param name="tableName">字段名</param>
        /// <param name="fieldValue">字段值，可以选“，”分割的多个字段</param>
        /// <param name="filter">过滤条件如EVENTCODE='XX'</param>
        /// <param name="encryption">是否加密：0否 1是 默认0</param>
        /// <returns></returns>
        public Results<string> GetFieldValueFromTable(string tableName, string fieldValue, string filter,string encryption)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            // encryption is passed last, after the out parameters, matching the operation's
            // signature.
            List<string> resultList = eventOn.GetFieldValueFromTable(tableName, fieldValue, filter, out statusCode, out errMsg, encryption);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }

        /// <summary>
        /// 获取多个表(第一个)字段的值
        /// </summary>
        /// <param name="tableNames">表名，可以填多个，用“，”分割</param>
        /// <param name="fieldValue">字段值，可以选“，”分割的多个字段</param>
        /// <param name="filter">过滤条件如EVENTCODE='XX'</param>
        /// <returns></returns>
        public Results<string> GetFieldValueFromTables(string tableNames, string fieldValue, string filter)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            // tableNames may hold several comma-separated tables; splitting them is left to the
            // operation.
            List<string> resultList = eventOn.GetFieldValueFromTables(tableNames, fieldValue, filter, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }

        /// <summary>
        /// 获取表中(第一个)字段的值（传入多个字段，能返回值的字段）
        /// </summary>
        /// <param name="tableName">字段名</param>
        /// <param name="fieldsValue">多个字段值，以逗号“,”分割</param>
        /// <param name="filter">过滤条件如EVENTCODE='XX'</param>
        /// <returns></returns>
        public Results<string> GetFieldsValueFromTable(string tableName, string fieldsValue, string filter)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            // Several comma-separated fields are sent; the operation returns values for those
            // fields that yield one.
            List<string> resultList = eventOn.GetFieldsValueFromTable(tableName, fieldsValue, filter, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }

        #region 设备
        /// <summary>
        /// 获取系统对应的流程名称
        /// </summary>
        /// <param name="systemType">系统分类，前端传Device表示设备，传其他则不过滤</param>
        /// <param name="eventName">事件名称，注：后台是用 like判断的，如巡检，则会匹配到所有巡检相关的事件</param>
        /// <returns></returns>
        public Results<string> GetSysFlowNameList(string systemType, string eventName)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            // eventName is matched with LIKE by the operation, so a partial name returns every
            // flow whose event name contains it.
            List<string> resultList = eventOn.GetSysFlowNameList(systemType, eventName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }


        //通过事件ID查找对应事件编码
        public Results<string> GetEventCodeByID(string eventName, int eventId)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            // A blank or null code means no event was found for that ID.
            var code = eventOn.GetEventCodeByID(eventName, eventId,out statusCode,out errMsg);
            List<string> resultList = new List<string>();
            // totalRcdNum is 1 when a code was found and 0 otherwise, and getMe is always a list,
            // empty when nothing matched.
            if (!string.IsNullOrWhiteSpace(code))
            {
                results.totalRcdNum = 1;
                resultList.Add(code);
            }
            else
            {
                results.totalRcdNum = 0;
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }
        #endregion

        #region 事件管理信息箱

        /// <summary>
        /// Lists the event-box types for a user and system type through EventManageOper; the
        /// outcome is reported in say.
        /// </summary>
        public Results<string> GetEventBoxType(string userID, string sysType)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            List<string> resultList = eventOn.GetEventBoxType(userID, sysType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }

        /// <summary>
        /// Same as GetEventBoxType but routed to the operation that does not filter by flow.
        /// </summary>
        public Results<string> GetEventBoxTypeNoFlow(string userID, string sysType)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            List<string> resultList = eventOn.GetEventBoxTypeNoFlow(userID, sysType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }

        //探究不同业务类型下的事件统计信息
        public Results<string> GetAllEventBoxType(string sysType, string isSelfStation, string userID)
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            // The operation takes sysType, isSelfStation and userID in this order, which differs
            // from the userID, sysType order of GetEventBoxType.
            List<string> resultList = eventOn.GetAllEventBoxType(sysType, isSelfStation,userID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;
        }

        public Results<string> GetStationName()
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventOn = new EventManageOper();
            // Takes no input; the station list comes entirely from the operation.
            List<string> resultList = eventOn.GetStationName(out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            return results;

        }

        /// <summary>
        /// 事件管理
        /// </summary>
        /// <param name="pageSize">一页显示的个数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">事发单位</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>统计完事件信息的事件信息</returns>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            // The total count is filled by the operation but copied to the wrapper only when
            // paging is fully specified.
            int totalRcd = 0;
            int psize = 0;
            int pindex = 0;
            //字符串转化为数字，失败后面值为零
            int.TryParse(pageSize, out psize);
            // TryParse leaves 0 on failure, so a missing or non-numeric page size or index becomes
            // 0 and is passed to the operation as such.
            int.TryParse(pageIndex, out pindex);
            EventManageOper eventOn = new EventManageOper();
            List<EventItem> resultList = eventOn.GetEventBoxWithPaging(
                psize,
                pindex,
                sortFields,
                direction,
                userID,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                area,
                sysType,
                timeType,
                out totalRcd,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            //这大传的是字符串的转化，所以传数据也只能是字符串型，引入totalRcdNum变量总计记录个数
            if ((psize > 0) && (pindex > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                // Example: pageSize "20", pageIndex "2", sortFields "时间" set currentPageIndex 2
                // and the total; the same call with an empty sortFields returns the list but
                // leaves both fields unset.
                results.currentPageIndex = pindex;
                results.totalRcdNum = totalRcd;
            }
            return results;
        }

        /// <summary>
        /// 事件管理不过滤流程
        /// </summary>
        /// <param name="pageSize">一页显示的个数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">事发单位</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>统计完事件信息的事件信息</returns>
        public Results<EventItem> GetEventBoxWithPagingNoFlow(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int totalRcd = 0;
            int psize = 0;
            int pindex = 0;
            //字符串转化为数字，失败后面值为零
            int.TryParse(pageSize, out psize);
            // Same parsing rule as GetEventBoxWithPaging: an unparsable value becomes 0.
            int.TryParse(pageIndex, out pindex);
            EventManageOper eventOn = new EventManageOper();
            List<EventItem> resultList = eventOn.GetEventBoxWithPagingNoFlow(
                psize,
                pindex,
                sortFields,
                direction,
                userID,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                area,
                sysType,
                timeType,
                out totalRcd,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            //这大传的是字符串的转化，所以传数据也只能是字符串型，引入totalRcdNum变量总计记录个数
            if ((psize > 0) && (pindex > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                // Paging metadata follows the same three conditions as GetEventBoxWithPaging:
                // positive size, positive index and a non-blank sort field.
                results.currentPageIndex = pindex;
                results.totalRcdNum = totalRcd;
            }
            return results;
        }

        /// <summary>
        /// 事件历史
        /// </summary>
        /// <param name="pageSize">一页显示的个数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>统计完事件信息的事件信息</returns>
        public Results<EventItem> GetEventHistoryWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo)
        {
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int totalRcd = 0;
            int psize = 0;
            int pindex = 0;
            //字符串转化为数字，失败后面值为零
            int.TryParse(pageSize, out psize);
            // Same parsing rule; this history query takes no station, area, system type or time
            // type.
            int.TryParse(pageIndex, out pindex);
            EventManageOper eventOn = new EventManageOper();
            List<EventItem> resultList = eventOn.GetEventHistoryWithPaging(
                psize,
                pindex,
                sortFields,
                direction,
                userID,
                businessType,
                eventState,
                eventName,
                eventInfo,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                out totalRcd,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            //这大传的是字符串的转化，所以传数据也只能是字符串型，引入totalRcdNum变量总计记录个数
            if ((psize > 0) && (pindex > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                // As in the other paging methods, currentPageIndex and totalRcdNum are set only
                // when size, index and sort field are all present.
                results.currentPageIndex = pindex;
                results.totalRcdNum = totalRcd;
            }
            return results;
        }

        /// <summary>
        /// 删除事件的数据
        /// </summary>
        /// <param name="eventCode">事件的编码</param>
        /// <param name="eventMainTable">事件的主表名</param>
        /// <param name="isCreate">是否创建了案卷</param>
        /// <returns>统计完事件信息的事件信息</returns>
        public Status DeleteEventData(string eventCode, string eventMainTable, string isCreate, int userID)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventOn = new EventManageOper();
            // The event must pass IsAbleDeleteEventData first; otherwise "1004" is returned and
            // nothing is deleted.
            if (!eventOn.IsAbleDeleteEventData(eventCode, eventMainTable))
            {
                status.statusCode = "1004";
                status.errMsg = "事件已办理或已完成，无法撤回";
                return status;
            }
            // Deletion is only reached after the guard, and isCreate and userID are forwarded
            // unchanged for the operation to use.
            eventOn.DeleteEventData(eventCode, eventMainTable, isCreate, userID, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 导出事件管理列表
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">事发单位</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>导出的完整路径</returns>
        public Results<string> ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventOn = new EventManageOper();
            // The operation returns one string holding the export's full path.
            string resultList = eventOn.ExportEventBoxInfo(
                sortFields,
                direction,
                userID,
                sysType,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                exludeStates,
                area,
                timeType,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // Add is used on getMe, so the path becomes a one-element list; this relies on getMe
            // being non-null on a new Results.
            results.getMe.Add(resultList);
            return results;
        }

        /// <summary>
        /// 导出事件管理列表不过滤流程
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">事发单位</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>导出的完整路径</returns>
        public Results<string> ExportEventBoxInfoNoFlow(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventOn = new EventManageOper();
            // Same arguments as ExportEventBoxInfo, but routed to the variant that does not filter
            // by flow.
            string resultList = eventOn.ExportEventBoxInfoNoFlow(
                sortFields,
                direction,
                userID,
                sysType,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                exludeStates,
                area,
                timeType,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(resultList);
            return results;
        }

        /// <summary>
        /// 按类型导出事件管理列表
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">事发单位</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>导出的完整路径</returns>
        public Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventOn = new EventManageOper();
            // The by-type export returns a list, assigned directly to getMe in place of the single
            // path.
            results.getMe = eventOn.ExportEventBoxInfoByType(
                sortFields,
                direction,
                userID,
                sysType,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                exludeStates,
                area,
                timeType,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 按类型导出事件管理列表不过滤流程
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">事发单位</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>导出的完整路径</returns>
        public Results<string> ExportEventBoxInfoByTypeNoFlow(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventOn = new EventManageOper();
            // Same arguments as ExportEventBoxInfoByType, but the operation skips the flow filter.
            results.getMe = eventOn.ExportEventBoxInfoByTypeNoFlow(
                sortFields,
                direction,
                userID,
                sysType,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                exludeStates,
                area,
                timeType,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 事件级别导出事件管理列表
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">事发单位</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <returns>导出的完整路径</returns>
        public Results<string> ExportEventOverViewBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventOn = new EventManageOper();
            // Event-level overview export; as with the other by-type exports, the returned list
            // replaces getMe.
            results.getMe = eventOn.ExportEventOverViewBoxInfoByType(
                sortFields,
                direction,
                userID,
                sysType,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                exludeStates,
                area,
                timeType,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion

        #region 全案概览
        /// <summary>
        /// 获取最新案卷的详细信息
        /// </summary>
        /// <param name="sysType">数据来源DataAppiType</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="caseNo">事件领单后的案卷编号</param>
        /// <returns> 
        /// 案件编号CASENO
        /// 事件编码EVENTCODE
        /// 流程名称FLOWNAME
        /// </returns>
        public Results<CaseItem> GetCurCaseDetailInfo(string sysType, string eventCode, string caseNo)
        {
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventOn = new EventManageOper();
            // Exceptions are caught here, unlike the other forwarding methods, so a failure
            // becomes an error message in say instead of failing the request.
            try
            {
                results.getMe = eventOn.GetCurCaseDetailInfo(sysType, eventCode, caseNo, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept; statusCode keeps whatever it held when the
                // exception was thrown, and getMe keeps the value set when the wrapper was
                // created.
                errMsg = ex.Message;
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// （不过滤流程）事件级别导出事件管理列表
        /// </summary>
        /// <param name="pageSize">一页显示的个数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="userID">登录角色的ID</param>
        /// <param name="station">当前登录人员的机构</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始事件日期</param>
        /// <param name="dateTo">截至事件日期</param>
        /// <param name="sameStation">true 等于，false不等于</param>
        /// <returns></returns>
        public Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo,string sameStation, string sysType)
        {
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int totalRcd = 0;
            int psize = 0;
            int pindex = 0;
            //字符串转化为数字，失败后面值为零
            int.TryParse(pageSize, out psize);
            // Same parsing rule: a non-numeric page size or index becomes 0.
            int.TryParse(pageIndex, out pindex);
            EventManageOper eventOn = new EventManageOper();
            // sameStation is forwarded as a string; per the parameter doc, "true" selects events
            // equal to station and "false" selects the others.
            List<EventItem> resultList = eventOn.GetEventOverviewWithPaging(
                psize,
                pindex,
                sortFields,
                direction,
                userID,
                station,
                businessType,
                eventState,
                eventName,
                eventInfo,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                sameStation,
                sysType,
                out totalRcd,
                out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = resultList;
            //这大传的是字符串的转化，所以传数据也只能是字符串型，引入totalRcdNum变量总计记录个数
            if ((psize > 0) && (pindex > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                // Paging metadata is reported only for a positive size and index with a non-blank
                // sort field, as in the other paging methods.
                results.currentPageIndex = pindex;
                results.totalRcdNum = totalRcd;
            }
            return results;
        }

        #endregion
    }
}
