/*
 * Receives event reports and workflow node submissions and writes them to the database.
 * PostEventData screens each field value with CheckSql (which uses ProcessSqlStr) and CheckXSS
 * before EventMethod saves it. PostFlowNodeData looks up the node's table and field set in
 * 工单流程节点配置表 and turns the field configuration into FieldSchema objects. It then creates, hands
 * over or finishes the flow according to the node type, and runs follow-up updates for time limit,
 * event status and 活动名称. SaveFlowNodeData uses the same lookup to build merge SQL and runs it,
 * together with an optional sync statement, in one transaction. The Sync* helpers choose fields by
 * their IsSync flag (1 for the event main table, 2 for the case table) and hand SQL building to
 * the merge builders, while results return to callers as string status codes through out
 * parameters.
 */
using CityServer.LogManager;
using CityWorkFlow.CityFlowInterface.Manager;
using CityWorkFlow.CityFlowInterface.Model;
using CityWorkFlow.Module;
using CityWorkFlow.SysInterface.Model;
using RalveNia.DAL.Common_Model;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using TelnoDex.CaseTime;
using TelnoDex.DAL.CaseOptimization;
using TelnoDex.Department;
using TelnoDex.Users;
using VelmeTec.Module;

namespace TelnoDex
{
    public partial class FlowConfigOper
    {
        /// <summary>
        /// 反射调用接口
        /// </summary>
        /// <param name="param">EventInfoPostParam</param>
        /// <param name="statusCode">返回参数，请求状态码</param>
        /// <param name="errMsg">返回参数</param>
        /// <returns>创建的工单流程编号</returns>
        public int PostEventData(EventInfoPostParam param, out string statusCode, out string errMsg)
        {
            // Defaults mean success; every failure path overwrites both out values before
            // returning.
            statusCode = "0000";
            errMsg = "";

            int mainRowID = 0;//记录上报事件后返回的记录起始行号
            int rows = 0;//记录插入几条事件记录
            string caseNoStr = "";//记录生成的工单编号列表，用于返老业务中（移动端）关联多个工单带筛选条件的显示

            try
            {
                //进行非法字符的验证
                for (int i = 0; i < param.DataParam.flowNodeMeta.Values.Count; i++)
                {
                    // Empty or whitespace values skip both checks entirely and are stored
                    // unchanged.
                    string vstr = param.DataParam.flowNodeMeta.Values[i].FieldValue;
                    if (string.IsNullOrWhiteSpace(vstr))
                        continue;

                    string strNew = vstr;
                    // Throws when the value matches the keyword pattern or an aggregate call, and
                    // the exception lands in the catch below with status "1000". Only semicolons
                    // are rewritten into strNew.
                    CheckSql(vstr, out strNew);//sql注入检测
                    // Writing back replaces ASCII ';' with the full-width '；', so "a;b" is saved
                    // as "a；b".
                    param.DataParam.flowNodeMeta.Values[i].FieldValue = strNew;
                    // CheckXSS receives the value as it was before the semicolon replacement, and
                    // a match throws like the SQL check.
                    CheckXSS(vstr);//跨站脚本攻击检测
                }

                // rows and caseNoStr come back from the save; the returned row id is passed on to
                // the caller even when the save is judged a failure.
                mainRowID = EventMethod.SaveEventData(param, out rows, out caseNoStr, out errMsg);

                // Any one of three signals counts as failure: no rows, no case number string, or a
                // non-empty error message from the save.
                if (rows < 1 || caseNoStr == "" || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：事件信息保存失败：" + errMsg;
                    Logger.Append(DateTime.Now, "PostEventData", "TelnoDex",
                          1, "错误", "事件信息保存失败：" + errMsg,
                          DBTool.GetClientIP());
                    // The row id is returned even though statusCode reports failure, so callers
                    // must check statusCode rather than the return value.
                    return mainRowID;
                }

                // On success statusCode carries a count instead of "0000", so two created records
                // give "2".
                statusCode = rows.ToString();//返回创建的工单条数

                return mainRowID;
            }
            catch (System.Exception ex)
            {
                // Covers the exceptions thrown by CheckSql and CheckXSS as well as save errors,
                // and forces the return value to 0.
                statusCode = "1000";
                errMsg = ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// sql注入判断
        /// </summary>
        /// <param name="str"></param>
        /// <param name="strNew"></param>
        public void CheckSql(string str, out string strNew)
        {
            // This pattern is stricter than ProcessSqlStr's default: it also rejects a single
            // quote and the words and/or. Text such as "rock and roll" or "O'Neil" therefore
            // fails.
            string pattern = @"(?:')|(?:--)|(?:(/\*))|(\b(select|update|and|or|delete|insert|trancate|into|exec|into|drop|execute|ascii|left|load_file|union|sleep|substring)\b)";
            // strNew starts as the input, so it is defined when there is no semicolon and also
            // when the method throws.
            strNew = str;
            #region 重写优化
            string str1 = str;
            //sql 关键词校验
            if (!ProcessSqlStr(str1, pattern))
                throw new Exception(str1 + "：参数中存在非法字符，请修改！");

            // Semicolons are not rejected; they are swapped for the full-width character instead.
            if (str.ToString().Contains(";"))
                strNew = str.Replace(";", "；");
            #endregion
        }

        /// <summary>
        /// 对字符串进行sql判断
        /// </summary>
        /// <param name="Str"></param>
        /// <returns>True  is safe,False  is Unsafe</returns>
        public static bool ProcessSqlStr(string Str, string pattern = "")
        {
            #region 重写优化
            // Null, empty or whitespace input counts as acceptable without any matching.
            if (string.IsNullOrWhiteSpace(Str))
                return true;

            // The default pattern, used when no pattern is passed, leaves out the quote and the
            // and/or words that CheckSql's pattern includes.
            if (string.IsNullOrWhiteSpace(pattern))
                pattern = @"(?:--)|(?:(/\*))|(\b(select|update|delete|insert|trancate|into|exec|into|drop|execute|ascii|left|load_file|union|sleep|substring)\b)";


            // Lowercasing first means the IndexOf checks below only need lowercase forms.
            string Words_str = Str.ToLower();

            // Detection works by deleting every match and comparing the result with the input.
            // "union all" shrinks to " all", the strings differ, and false is returned.
            string replaceStr = System.Text.RegularExpressions.Regex.Replace(Words_str, pattern, "", RegexOptions.IgnoreCase);

            if (Words_str != replaceStr)
                return false;

            // The second test catches sum, count, avg, max, min and len immediately followed by
            // "(", such as "count(1)". "count (1)" with a space is not caught by this test.
            if ((Words_str.IndexOf("sum(") > -1 || Words_str.IndexOf("count(") > -1 || Words_str.IndexOf("avg(") > -1 || Words_str.IndexOf("max(") > -1 || Words_str.IndexOf("min(") > -1) || Words_str.IndexOf("len(") > -1)
                return false;

            return true;
            #endregion
        }

        /// <summary>
        /// 对数据字符进行XSS检测
        /// </summary>
        /// <param name="str"></param>
        public void CheckXSS(string str)
        {
            // Matching is by substring on the lowercased input, so "link" also rejects words such
            // as "hyperlink", and "script" rejects "description".
            List<string> injectList = new List<string>() { "<style>", "script", "javascript:", "onload=", "onerror(", "eval(", "alert(", "prompt(", "iframe", "link" };
            for (int i = 0; i < injectList.Count; i++)
            {
                string item = injectList[i];
                // The first list entry found is the one named in the message.
                if (str.ToLower().Contains(item))
                    throw new Exception("检测到存在非法字符" + item + "，请修改后再进行查询！");
            }
        }

        /// <summary>
        /// 设备故障告警事件上报
        /// </summary>
        /// <param name="param">设备故障信息集合</param>
        /// <param name="statusCode">返回参数，请求状态码</param>
        /// <param name="errMsg">返回参数，错误消息</param>
        /// <returns>创建的工单流程编号</returns>
        public int PostEquipmentFaultEventData(EquipmentFaultInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            int mainRowID = 0;//记录上报事件后返回的记录起始行号
            int rows = 0;//记录插入几条事件记录
            string caseNoStr = "";//记录生成的工单编号列表，用于返老业务中（移动端）关联多个工单带筛选条件的显示

            // Unlike PostEventData, no field screening or exception handling runs here, so an
            // exception inside SaveEquipmentFaultData propagates to the caller.
            mainRowID = EventMethod.SaveEquipmentFaultData(param, out rows, out caseNoStr);

            // Failure is judged only by rows and caseNoStr, because this save returns no error
            // message.
            if (rows < 1 || caseNoStr == "")
            {
                statusCode = "1001";
                errMsg = "EX1001：事件信息保存失败";
                return mainRowID;
            }

            statusCode = rows.ToString();//返回创建的工单条数

            return mainRowID;
        }

        /// <summary>
        /// 更新事件信息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public int EditEventData(string eventCode, EventInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            int mainRowID = 0;//记录上报事件后返回的记录起始行号
            // Success is judged solely by the returned id being at least 1.
            mainRowID = EventMethod.EditEventData(eventCode, param);

            if (mainRowID < 1)
            {
                // On failure the status is "1003", but the non-positive id is still returned.
                statusCode = "1003";
                errMsg = "EX1003：事件信息保存失败";
            }

            return mainRowID;
        }

        /// <summary>
        /// post流程节点数据
        /// EX1001：操作数据库失败  
        /// EX1002：此事件只允许调度一次
        /// EX1004：流程信息配置上有问题，以致查询不到对应信息，导致无法上报
        /// </summary>
        /// <param name="param">FlowInfoPostParam</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns>成功返回1，失败返回0</returns>
        public int PostFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //查询流程节点配置表
            string querySql = "select * from 工单流程节点配置表 where 1=1";
            // This list is cleared and reused later for the duplicate-report check.
            List<DbPara> querySqlParams = new List<DbPara>();
            //获取流程名称 拼装where子句 
            if (!string.IsNullOrWhiteSpace(param.caseInfo.FlowName))
            {
                querySql += " and 流程名称 = @FlowName";
                querySqlParams.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
            }
            //获取节点名称 拼装where子句
            if (!string.IsNullOrWhiteSpace(param.caseInfo.NodeName))
            {
                querySql += " and 节点名称 = @NodeName";
                querySqlParams.Add(DbPara.New("NodeName", param.caseInfo.NodeName));
            }

            //存该流程、节点的对象
            List<FlowInfoConfig> faceConfigList = new List<FlowInfoConfig>();
            DataTable flowList = null;
            //获取数据
            if (querySqlParams.Count > 0)
            {
                // When neither FlowName nor NodeName is given, the query selects every configured
                // row.
                flowList = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg, querySqlParams.ToArray());
            }
            else
            {
                flowList = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            }
            // This overwrites any errMsg set by the query.
            if (flowList == null || flowList.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004：流程信息未配置，无法查询到对应信息";
                return 0;//接口返回失败的情况
            }

            //遍历数据
            string tableName = "";
            // tableName ends as the last row's table, while the schema lookup below uses row 0.
            // The two agree when the filter yields one row or when all rows share one table.
            foreach (DataRow dr in flowList.Rows)
            {
                FlowInfoConfig info = new FlowInfoConfig();
                info.FlowName = dr["流程名称"].ToString();
                info.NodeName = dr["节点名称"].ToString();
                info.TableName = dr["表名"].ToString();
                tableName = info.TableName;
                info.FieldGroup = dr["字段集"].ToString();
                faceConfigList.Add(info);
            }

            #region 获取表配置字段只用于判断是否取到
            // Only the first configuration row drives the field lookup. Its result is needed both
            // as an existence check and as the source of schemaList.
            DataTable tableFieldConfigList = ToolMethod.DTTableFieldConfigQuery(faceConfigList[0].TableName, faceConfigList[0].FieldGroup);
            if (tableFieldConfigList == null || tableFieldConfigList.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX004：流程信息已配置，但缺少对表字段的配置";
                return 0;//接口返回失败的情况
            }

            //查询功能：将表数据转成对象
            List<FieldSchema> schemaList = new List<FieldSchema>();
            foreach (DataRow dr in tableFieldConfigList.Rows)
            {
                FieldSchema schema = GetFieldSchemaByDataRow(dr, 0);
                schemaList.Add(schema);
            }
            #endregion

            try
            {
                // In the branches below, -1 means the node was not found, 1 creates or re-enters
                // the start node, 0 hands over, and 2 finishes or hands over.
                int nodeType = FlowMethod.GetFlowNodeType(param.caseInfo.FlowName, param.caseInfo.NodeName);
                //如果是结案，则节点类型为2
                if (param.caseInfo.ToFinishCase == 1)
                    nodeType = 2;

                if (nodeType == -1)
                {
                    statusCode = "1001";
                    errMsg = "EX1001：不存在此节点类型，请检查相关流程";
                    return 0;
                }

                // CaseNo is compared only with "", so a null CaseNo on a type-1 node takes the
                // handover branch.
                if (nodeType == 1 && param.caseInfo.CaseNo == "")
                {
                    //如果节点类型为1，并且案件编号为空，则认为是首次创建流程
                    int result;
                    // The duplicate check runs only when the node writes to the event main table
                    // and IsCreate is not positive; forced creations skip it.
                    if (tableName == param.caseInfo.EventMainTable && !(param.caseInfo.IsCreate > 0))
                    {
                        //校验是否能重复上报
                        querySqlParams.Clear();
                        querySqlParams.Add(DbPara.New("EventCode", param.caseInfo.EventCode));
                        string checkReportSql = "select 工单编号 from " + param.caseInfo.EventMainTable + " where 事件编号 = @EventCode";
                        // Any non-blank 工单编号 already stored for this 事件编号 blocks a second
                        // dispatch.
                        string caseNoIn = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(checkReportSql, querySqlParams.ToArray()));
                        if (!string.IsNullOrWhiteSpace(caseNoIn))
                        {
                            statusCode = "1001";
                            errMsg = "EX1002：此事件只允许调度一次";
                            return 0;
                        }
                    }
                    // A positive result becomes the status code; anything else is thrown as
                    // failure.
                    result = FlowMethod.WorkFlowCreate(param, out errMsg, tableName, schemaList);
                    if (result > 0)
                        statusCode = result.ToString();
                    else
                    {
                        // Throwing sends control to the shared catch, which logs, repairs the
                        // sequence and returns 0.
                        throw new Exception("EX1004：流程创建或事件上报失败，" + errMsg);
                    }
                }
                else if (nodeType == 1 && param.caseInfo.CaseNo != "")
                {
                    //如果节点类型为1，但案件编号不为空，则认为是再次从起始节点上报，走移交逻辑
                    if (FlowMethod.WorkFlowHandover(param, out statusCode, out errMsg, tableName, schemaList) == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("移交失败Ex001：" + errMsg);
                    }
                }
                else if (nodeType == 0)
                {
                    //如果节点类型为0，则直接调用移交方法
                    if (FlowMethod.WorkFlowHandover(param, out statusCode, out errMsg, tableName, schemaList) == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("移交失败Ex002：" + errMsg);
                    }
                }
                else if (nodeType == 2)
                {
                    //如果节点类型为2，则判断当前操作是否为回退，根据direction判断| 增加判断 是否办理本步操作后是否结案
                    if (param.caseInfo.Direction == 0)
                    {
                        if (FlowMethod.WorkFlowHandover(param, out statusCode, out errMsg, tableName, schemaList) == 0 || !string.IsNullOrWhiteSpace(errMsg))
                        {
                            throw new Exception(errMsg);
                        }
                    }
                    else
                    {
                        // Counts, per activity, the predecessor nodes of @NodeName whose activity
                        // still holds this case in FLOWDOINGCASE. ExecuteScalar takes the first
                        // group's count, and no rows gives no count.
                        string chekcSql = @"select COUNT(*) as ActiveNum from
	                    (
		                    select node.活动ID,preDoing.案件编号 from 
		                    FLOWNODE node 
		                    join FLOWTEMPRLA line on node.节点ID =  line.ENDNOD  and node.流程ID = line.流程ID
		                    join FLOWNODE nodePre on line.流程ID = nodePre.流程ID and line.STNOD = nodePre.节点ID
		                    join FLOWDOINGCASE preDoing on nodePre.活动ID = preDoing.活动ID and preDoing.案件编号 = @CaseNo
		                    where line.线ID is not null and node.节点名称 = @NodeName
	                    ) PreActive
	                    group by 活动ID,案件编号";

                        List<DbPara> dbParaList = new List<DbPara>();
                        dbParaList.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
                        dbParaList.Add(DbPara.New("NodeName", param.caseInfo.NodeName));

                        int cnt = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(chekcSql, ref errMsg, dbParaList.ToArray()));
                        // Finishing is refused while any predecessor branch still holds the case.
                        if (cnt > 0)
                        {
                            throw new Exception("EX1004：无法办理，该流程发起了会签，需等待分支节点全部办理完成。");
                        }

                        // Only a zero return is treated as failure here; errMsg is not checked the
                        // way the handover branches check it.
                        int ret = FlowMethod.WorkFlowFinish(param, out statusCode, out errMsg, tableName, schemaList);
                        if (ret == 0)
                        {
                            throw new Exception(errMsg);
                        }

                    }
                }

                //根据返回的工单编号，查找工单，设置工单格式化的限时办结时间
                SetTimeLimitByCaseInfo(param, schemaList, tableName);

                //更新事件的状态为未接收(此修复是由于用手机端办理时存在Bug，所以在数据库审核模块，增加事件状态设置)
                UpdateEventStatusWhenHandOverFlow(param);

                //引用表格SP大数据污染时，工单编号与状态表活动名称不同步的情况
                UpdateNodeToCaseStatus(param);

                //增加封装跑数据SP判断办理下一节案件信息是否丢失
                TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(param.caseInfo.CaseNo);
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the ones thrown on purpose above, ends
                // here with "1001" and the exception text.
                statusCode = "1001";
                errMsg = "EX1001：操作数据库失败，" + ex.Message;
                Logger.Append(DateTime.Now, "PostFlowNodeData", "TelnoDex",
                        1, "异常", "事件编号:" + param.caseInfo.EventCode + ";ErrMsg:" + ex.Message,
                        DBTool.GetClientIP());
                try
                {
                    // Runs after every failure; its own exceptions are swallowed so the original
                    // status and message are returned.
                    FixWorkFlowErr();
                }
                catch
                { }
                return 0;
            }

            //非断调用，根据配置判断是否发起移动端推送
            if (param != null && param.caseInfo != null)
            {
                try
                {
                    // A failed push is ignored and does not change the return value of 1.
                    MobilePushHelper.Instance.pushByCaseInfo(param.caseInfo.FlowName, param.caseInfo.NodeName, param.caseInfo.Undertakeman);
                }
                catch
                { }
            }
            // 1 means success. statusCode may still be "0000", a create result, or whatever the
            // handover or finish method set.
            return 1;
        }

        /// <summary>
        /// 是否是单人调度
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="undertakeman"></param>
        /// <returns></returns>
        public void IsOnlyOneManDeal(string flowName, string undertakeman, out string errMsg)
        {
            errMsg = "";
            // A single entry with no comma needs no check.
            if (!undertakeman.Contains(","))
            {
                return;
            }
            //用户Id、用户名、节点Id三级结构，“/”切割，“,”切割
            List<string> nodeIdList = new List<string>();
            List<string> deptidList = new List<string>();
            // Each comma-separated entry is split on '/' and its first segment is used as the node
            // id. For "N1/x,N1/y,N2/z", deptidList is [N1,N1,N2] and nodeIdList is [N1,N2].
            for (int i = 0; i < undertakeman.Split(',').Length; i++)
            {
                string message = undertakeman.Split(',')[i];//单条办理信息
                deptidList.Add(message.Split('/')[0]);//节点Id
                if (nodeIdList.Contains(message.Split('/')[0]) == false)
                    nodeIdList.Add(message.Split('/')[0]);//去重后节点ID集合，无序
            }

            for (int i = 0; i < nodeIdList.Count; i++)
            {
                string nodeId = nodeIdList[i];
                // Continuing the example, N1 occurs twice and is queried, while N2 occurs once and
                // is skipped.
                int currentNum = deptidList.FindAll(item => item == nodeId).Count;//当前办理节点有多少人
                if (currentNum == 1)
                    continue;
                //单独人，限制为1
                string queryNodeRule = "select B.本节点协办标志,B.节点名称 from FLOWCTRLTBL A join FLOWNODE B on A.流程ID = B.流程ID \r\n                                where A.流程名称 = @FlowName and B.活动ID = @NodeId";
                List<DbPara> nodeRuleParas = new List<DbPara>();
                nodeRuleParas.Add(DbPara.New("FlowName", flowName));
                nodeRuleParas.Add(DbPara.New("NodeId", nodeId));
                string queryErr;

                // This reads through CaseInstance rather than Instance. Rows[0] is read with no
                // row check, so a node with no configuration row throws.
                DataTable queryNodeRuleTable = DatabaseHelper.CaseInstance.ExecuteDataTable(queryNodeRule, out queryErr, nodeRuleParas.ToArray());
                string appointFlag = DBTool.ToString(queryNodeRuleTable.Rows[0]["本节点协办标志"]);
                // Flag "2" marks a single-handler node. A later match overwrites errMsg, so only
                // the last offending node is reported, and the caller must check errMsg because
                // nothing is thrown.
                if (appointFlag == "2")//2为单独调度人环节
                {
                    errMsg = "【" + DBTool.ToString(queryNodeRuleTable.Rows[0]["节点名称"]) + "】" + "只允许一个人处理该节点！";
                }
            }
        }

        /// <summary>
        /// 更新工单状态表中的活动名称
        /// </summary>
        /// <param name="param"></param>
        public void UpdateNodeToCaseStatus(FlowInfoPostParam param)
        {
            string errMsg = "";

            //活动名称字段如果不存在，插入字段《20200713，add》
            bool ret = DatabaseHelper.Instance.ExistColumn("工单流程状态表", "活动名称", out errMsg);
            if (!ret)
            {
                ret = DatabaseHelper.Instance.InsertColumn(new string[] { "工单流程状态表" }, new string[] { "活动名称" }, new string[] { "varchar(200)" }, ref errMsg);
            }

            // Collects the distinct activity names under which this case currently sits in
            // FLOWDOINGCASE.
            string sql = @"select  distinct lob.案件编号,lob.活动名称,sta.是否结束 from FLOWDOINGCASE lob
                            join 工单流程状态表 sta on lob.案件编号=sta.工单编号
                            where sta.工单编号=@CaseNo";
            List<DbPara> paras = new List<DbPara>();
            paras.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, paras.ToArray());
            List<string> nodes = new List<string>();
            foreach (DataRow dataRow in dataTable.Rows)
                nodes.Add(DBTool.ToString(dataRow["活动名称"]));
            // Adding to the same list lets the update reuse @CaseNo. The names are joined with
            // commas: parallel activities A and B give "A,B", and no rows give an empty string.
            paras.Add(DbPara.New("NodeNames", string.Join(",", nodes)));

            int n = DatabaseHelper.Instance.ExecuteNonQuery("update 工单流程状态表 set 活动名称=@NodeNames where 工单编号=@CaseNo",
                ref errMsg, paras.ToArray());
            // Failure is only logged; the method neither throws nor reports back to
            // PostFlowNodeData.
            if (n <= 0 || errMsg != "")
            {
                Logger.Append(DateTime.Now, "UpdateNodeToCaseStatus", "TelnoDex",
                        1, "异常", "工单编号:" + param.caseInfo.CaseNo + ";ErrMsg:" + errMsg,
                        DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// 修复LandFlowGlob与Sys问题
        /// </summary>
        private void FixWorkFlowErr()
        {
            // Compares the highest ID0 in LANDFLOWGLOB with the current value recorded for that
            // table in SYSSEQUENCETBL.
            long maxLandId = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select max(ID0) from [LANDFLOWGLOB]"));
            long landSysID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select [CURRENTVALUE] from [SYSSEQUENCETBL] where [TBLNAME]='LANDFLOWGLOB'"));
            // The sequence is raised only when the table is ahead of it. A maximum of 120 against
            // a sequence of 115 sets the sequence to 120.
            if (maxLandId > landSysID)
            {
                DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                DbTransaction trans = conn.BeginTransaction();
                cmd.Transaction = trans;
                try
                {
                    // The maximum is read again inside the transaction, so the value written
                    // reflects the table at that point rather than the earlier read.
                    cmd.CommandText = "select max(ID0) from [LANDFLOWGLOB]";
                    long maxIDInTable = DBTool.ToInt(cmd.ExecuteScalar());

                    // The value is a number read from the database and is formatted directly into
                    // the statement text.
                    cmd.CommandText = string.Format(@"update [SYSSEQUENCETBL] set [CURRENTVALUE]={0} 
                                         where [TBLNAME]='LANDFLOWGLOB'", maxIDInTable);
                    cmd.ExecuteNonQuery();

                    trans.Commit();
                }
                catch (Exception)
                {
                    // The error is swallowed after rollback, and PostFlowNodeData ignores it as
                    // well.
                    trans.Rollback();
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 批量接收一组事件，判断依据：事件behavior，根据behavior进行捏合判断
        /// 不同事件有不同FlowName、NodeName、caseNo认定为不同的事件
        /// 不同事件时间间隔10分钟内认为不同的事件，此时需要创建新的工单
        /// 反射调用接口
        /// </summary>
        /// <param name="param">批量上报</param>
        /// <param name="statusCode">返回参数，请求状态码</param>
        /// <param name="errMsg">返回参数</param>
        /// <returns>参数为空返回-1，否则返回0</returns>
        public int PostMultiSendEvents(List<FlowInfoPostParam> param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (param == null || param.Count == 0)
            {
                statusCode = "11001";
                errMsg = "事件参数为空";
                return -1;
            }

            // Items are processed in order. Each call overwrites statusCode and errMsg, so after a
            // break they describe the failing item.
            foreach (FlowInfoPostParam multiPost in param)
            {
                PostFlowNodeData(multiPost, out statusCode, out errMsg);
                // Stops at the first item that reports an error; items already processed are not
                // undone.
                if (errMsg != "")
                {
                    break;
                }
            }

            // Returns 0 whether or not an item failed, so callers must inspect statusCode and
            // errMsg.
            return 0;
        }

        /// <summary>
        /// 阅单操作，为不影响主流程办理，使用异常处理
        /// </summary>
        /// <param name="caseInfo">工单信息</param>
        /// <returns></returns>
        public int ReadCase(CaseInfo caseInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //用户名称
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(caseInfo.UserID).UserName;
            //用户部门
            string dept = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(caseInfo.UserID));
            string operatDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            List<DbPara> readParaList = new List<DbPara>();
            readParaList.Add(DbPara.New("CaseNo", caseInfo.CaseNo));
            readParaList.Add(DbPara.New("FlowName", caseInfo.FlowName));
            readParaList.Add(DbPara.New("NodeName", caseInfo.NodeName));
            // Read records are stored with direction 0, and this one parameter list serves both
            // the existence check and the insert.
            readParaList.Add(DbPara.New("Direction", 0));
            readParaList.Add(DbPara.New("UserName", userName));
            readParaList.Add(DbPara.New("UserDept", dept));
            readParaList.Add(DbPara.New("OperatDate", operatDate));

            string existSql = @"select count(*) from 工单历史操作记录表 
                            where 工单编号=@CaseNo and 流程名称=@FlowName and 节点名称=@NodeName and 移交方向=@Direction";
            existSql += " and 操作人名称=@UserName and 操作人部门=@UserDept";

            // A matching record for the same user name, department, case and node means the case
            // was already read. The method then returns 1 without inserting, so repeated reads add
            // no rows.
            int count = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(existSql, ref errMsg, readParaList.ToArray()));
            if (count > 0)
            {
                return 1;
            }

            // A blank interface document means the flow has no hooks, and both hook calls are
            // skipped.
            string interDoc = FlowMethod.GetInterfaceDocByFlowName(caseInfo.FlowName);
            //方法执行前执行数据接口的方法
            if (!string.IsNullOrWhiteSpace(interDoc))
            {
                // A false from BeforeReadCase aborts before the insert with "1001" and the hook's
                // own message.
                if (!Interface.BeforeReadCase(interDoc, caseInfo, out errMsg))
                {
                    statusCode = "1001";
                    return 0;
                }
            }

            //插入历史操作记录的sql
            string saveSql = @"INSERT INTO [工单历史操作记录表] 
                                                (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间) 
                                                VALUES 
                                                (@CaseNo,@FlowName,@NodeName,@Direction,@UserName,@UserDept,@OperatDate)";

            count = DatabaseHelper.Instance.ExecuteNonQuery(saveSql, ref errMsg, readParaList.ToArray());
            // Exactly one inserted row is required; any other count reports "1002".
            if (count != 1)
            {
                statusCode = "1002";
                errMsg = "EX1002：插入阅单记录失败";
                return 0;
            }


            //方法执行后执行数据接口的方法
            if (!string.IsNullOrWhiteSpace(interDoc))
            {
                // The result of AfterReadCase is not checked; its errMsg can still reach the
                // caller while the return value is 1.
                Interface.AfterReadCase(interDoc, caseInfo, out errMsg);
            }
            return 1;
        }

        /// <summary>
        /// 保存流程节点数据（先根据节点编号，从流程节点配置表获取节点表名，再根据表名从流程与节点字段配置表获取字段集，继根据字段集从流程表字段配置表获取字段集详细情况，继而根据个关联表的信息生成sql）
        /// </summary>
        /// <param name="param">FlowInfoPostParam参数</param>
        /// <param name="statusCode">返回参数，请求状态码</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns>等于0失败或找不到配置，大于0成功</returns>
        public int SaveFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //1、获取接口
            string interDoc = FlowMethod.GetInterfaceDocByFlowName(param.caseInfo.FlowName);
            //方法执行前执行数据接口的方法
            if (!string.IsNullOrWhiteSpace(interDoc))
            {
                // A false from the hook stops the save before any query runs, with "1001" and the
                // hook's message.
                bool isOK = Interface.BeforeSaveFlowNodeData(interDoc, param, out errMsg);
                if (!isOK)
                {
                    statusCode = "1001";
                    return 0;//接口返回失败的情况
                }
            }

            //2、查询流程节点配置表
            string querySql = "select * from 工单流程节点配置表 where 1=1";
            List<DbPara> querySqlParams = new List<DbPara>();
            //获取流程名称 拼装where子句 
            if (!string.IsNullOrWhiteSpace(param.caseInfo.FlowName))
            {
                querySql += " and 流程名称 = @FlowName";
                querySqlParams.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
            }
            //获取节点名称 拼装where子句
            if (!string.IsNullOrWhiteSpace(param.caseInfo.NodeName))
            {
                querySql += " and 节点名称 = @NodeName";
                querySqlParams.Add(DbPara.New("NodeName", param.caseInfo.NodeName));
            }

            //存该流程、节点的对象
            List<FlowInfoConfig> faceConfigList = new List<FlowInfoConfig>();
            DataTable flowList = null;
            //获取流程表数据
            if (querySqlParams.Count > 0)
            {
                // Same configuration lookup as in PostFlowNodeData: with neither name given, every
                // configured row is selected.
                flowList = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg, querySqlParams.ToArray());
            }
            else
            {
                flowList = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            }

            if (flowList == null || flowList.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004:流程信息未配置，无法查询到对应信息";
                return 0;//接口返回失败的情况
            }

            //遍历数据
            string tableName = "";
            foreach (DataRow dr in flowList.Rows)
            {
                FlowInfoConfig info = new FlowInfoConfig();
                info.FlowName = dr["流程名称"].ToString();
                info.NodeName = dr["节点名称"].ToString();
                info.TableName = dr["表名"].ToString();
                // As in PostFlowNodeData, tableName ends as the last row's table.
                tableName = info.TableName;
                info.FieldGroup = dr["字段集"].ToString();
                faceConfigList.Add(info);
            }

            //3、根据字段集、表名，查找对应的表字段集合信息
            #region 查询表字段集合信息
            DataTable tableFieldConfigList = ToolMethod.DTTableFieldConfigQuery(faceConfigList[0].TableName, faceConfigList[0].FieldGroup);
            if (tableFieldConfigList == null || tableFieldConfigList.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004:流程信息已配置，但缺少对表字段的配置";
                return 0;//接口返回失败的情况
            }

            //查询功能：将表数据转成对象
            List<FieldSchema> schemaList = new List<FieldSchema>();
            foreach (DataRow dr in tableFieldConfigList.Rows)
            {
                FieldSchema schema = GetFieldSchemaByDataRow(dr, 0);
                schemaList.Add(schema);
            }
            #endregion

            //5、生成插入SQL拼装语句（没必+事务）
            #region 生成SQL拼装语句
            string sqlRun = GetMergeIntoSqlAndParams(schemaList, tableName, param, out List<DbPara> dbParaList);

            #region 新增功能：2020年1月7日
            string sqlRun1 = "";
            List<DbPara> dbParaList1 = new List<DbPara>();
            //如果表名不为主表，而且关系表不为空
            if (tableName != param.caseInfo.EventMainTable)
            {
                sqlRun1 = SyncToEventDataAndParams(schemaList, param, out dbParaList1);
            }


            // Both statements share one connection and one transaction, so a failure in the sync
            // statement also rolls back the node write.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            // Both statements share this 180-second timeout.
            cmd.CommandTimeout = 180;//超时时间
            try
            {
                //执行语句
                cmd.CommandText = sqlRun;
                for (int j = 0; j < dbParaList.Count; j++)
                {
                    // DbPara names are stored without the '@' prefix, which is added here.
                    cmd.Parameters.Add(new SqlParameter("@" + dbParaList[j].Name, dbParaList[j].Value));
                }
                cmd.ExecuteNonQuery();
                //执行关联语句

                if (!string.IsNullOrEmpty(sqlRun1))
                {
                    cmd.CommandText = sqlRun1;
                    // Parameters are cleared so that names from the first statement do not clash
                    // with the second.
                    cmd.Parameters.Clear();
                    for (int j = 0; j < dbParaList1.Count; j++)
                    {
                        cmd.Parameters.Add(new SqlParameter("@" + dbParaList1[j].Name, dbParaList1[j].Value));
                    }
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                statusCode = "1001";
                errMsg = "操作数据库失败:" + ex.Message;
                return 0;//接口返回失败的情况
            }
            finally
            {
                // Closes the connection on every path, including the early return in the catch.
                conn.Close();
            }

            //6、写入同步并配置到工单配置表的业务流程表字段（2020年5月22日修复漏洞问题，由空值问题导致，之后无接口调用无法生成）
            try
            {
                // The interface document is looked up again here instead of reusing interDoc.
                string interDoc1 = FlowMethod.GetInterfaceDocByFlowName(param.caseInfo.FlowName);
                //方法执行后执行数据接口的方法
                if (!string.IsNullOrWhiteSpace(interDoc1))
                {
                    // Runs only after the commit. An exception here is only logged, so the saved
                    // data stands and 1 is still returned.
                    Interface.AfterSaveFlowNodeData(interDoc1, param);
                }
            }
            //执行异常时，直接跳出，因为已经执行存储过程完毕了
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "AfterSaveFlowNodeData", "PostFlowNodeData",
                      1, "AfterSaveFlowNodeData执行异常", ex.Message,
                      DBTool.GetClientIP());
            }

            #endregion

            #endregion
            return 1;
        }

        /// <summary>
        /// 同步数据到工单关联业务表
        /// </summary>
        /// <param name="schemaList"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string SyncToEventData(List<FieldSchema> schemaList, FlowInfoPostParam param)
        {
            //判断关联表是否为空
            if (!string.IsNullOrEmpty(param.caseInfo.EventMainTable))
            {
                // Reads the event main table's configured fields; with none configured, no
                // statement is built.
                DataTable dt = ToolMethod.DTTableFieldConfigQuery(param.caseInfo.EventMainTable, "");
                if (dt == null || dt.Rows.Count == 0)
                {
                    return "";
                }
                // Names from the 字段名 column limit which node fields can be mirrored.
                List<string> fieldNames = dt.AsEnumerable().Select(d => d.Field<string>("字段名")).ToList();
                List<FieldSchema> schemaListSync = new List<FieldSchema>();
                for (int i = 0; i < schemaList.Count; i++)
                {
                    FieldSchema schema = schemaList[i];
                    // A field is mirrored only when the main table has a field of the same name
                    // and the field's IsSync is 1.
                    if (!fieldNames.Contains(schema.FieldName))
                    {
                        continue;
                    }
                    if (schema.IsSync == 1)
                    {
                        schemaListSync.Add(schema);
                    }
                }
                // Returns only SQL text, with no parameter list; the AndParams variant below
                // returns both.
                return GetMergeIntoSqlEvent(schemaListSync, param.caseInfo.EventMainTable, param);
            }
            return "";
        }

        /// <summary>
        /// 同步数据到工单关联业务表
        /// </summary>
        /// <param name="schemaList"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string SyncToEventDataAndParams(List<FieldSchema> schemaList, FlowInfoPostParam param, out List<DbPara> dbParas)
        {
            // dbParas is assigned up front, so callers get an empty list when no statement is
            // built.
            dbParas = new List<DbPara>();

            //判断关联表是否为空
            if (!string.IsNullOrEmpty(param.caseInfo.EventMainTable))
            {
                DataTable dt = ToolMethod.DTTableFieldConfigQuery(param.caseInfo.EventMainTable, "");
                if (dt == null || dt.Rows.Count == 0)
                {
                    return "";
                }
                List<string> fieldNames = dt.AsEnumerable().Select(d => d.Field<string>("字段名")).ToList();
                List<FieldSchema> schemaListSync = new List<FieldSchema>();
                for (int i = 0; i < schemaList.Count; i++)
                {
                    FieldSchema schema = schemaList[i];
                    if (!fieldNames.Contains(schema.FieldName))
                    {
                        continue;
                    }
                    if (schema.IsSync == 1)
                    {
                        schemaListSync.Add(schema);
                    }
                }
                // Same selection as SyncToEventData, but the parameters come back separately for
                // use on a command.
                return GetMergeIntoSqlEventAndParams(schemaListSync, param.caseInfo.EventMainTable, param, out dbParas);
            }

            return "";
        }

        /// <summary>
        /// 根据为2的同步标识，从工单上报表中，同步相同字段名到工单关联表
        /// </summary>
        /// <param name="schemaList"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string SyncToCaseDataV2(List<FieldSchema> schemaList, string caseTabble, FlowInfoPostParam param)
        {
            try
            {
                // There is nothing to sync when the case table is the event main table itself.
                if (caseTabble == param.caseInfo.EventMainTable)
                {
                    return "";
                }
                List<FieldSchema> schemaListSync = new List<FieldSchema>();
                for (int i = 0; i < schemaList.Count; i++)
                {
                    FieldSchema schema = schemaList[i];
                    // Only IsSync 2 fields are taken here, unlike the event sync, which takes
                    // IsSync 1.
                    if (schema.IsSync == 2)
                    {
                        schemaListSync.Add(schema);
                    }
                }
                // An empty selection yields an empty string rather than a statement with no
                // fields.
                if (schemaListSync.Count == 0)
                {
                    return "";
                }

                return GetMergeIntoSql(schemaListSync, caseTabble, param);
            }
            catch (Exception)
            {
                // Any exception becomes an empty string, which callers cannot tell apart from
                // having nothing to sync.
                return "";
            }
        }

        /// <summary>
        /// 根据为2的同步标识，从工单上报表中，同步相同字段名到工单关联表
        /// </summary>
        /// <param name="schemaList"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string SyncToCaseDataV2AndParams(List<FieldSchema> schemaList, string caseTabble, FlowInfoPostParam param, out List<DbPara> dbParas)
        {
            // dbParas is assigned before the try, so the early returns leave an empty list.
            dbParas = new List<DbPara>();

            try
            {
                if (caseTabble == param.caseInfo.EventMainTable)
                {
                    return "";
                }
                List<FieldSchema> schemaListSync = new List<FieldSchema>();
                for (int i = 0; i < schemaList.Count; i++)
                {
                    FieldSchema schema = schemaList[i];
                    if (schema.IsSync == 2)
                    {
                        schemaListSync.Add(schema);
                    }
                }
                if (schemaListSync.Count == 0)
                {
                    return "";
                }

                return GetMergeIntoSqlAndParams(schemaListSync, caseTabble, param, out dbParas);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Finds the table configured with 操作类型 '上报' for this flow and node, then builds the IsSync
        /// 2 statement for it. If no such table exists, it returns an empty string.
        /// </summary>
        public static string SyncToCaseData(List<FieldSchema> schemaList, FlowInfoPostParam param)
        {
            List<DbPara> dbParas = new List<DbPara>();
            dbParas.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
            dbParas.Add(DbPara.New("NodeName", param.caseInfo.NodeName));

            string querySql = @"select 表名 from 工单流程节点配置表 where 流程名称 = @FlowName and 节点名称 = @NodeName and 操作类型 = '上报'";
            string caseTabble = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(querySql, dbParas.ToArray()));
            if (string.IsNullOrWhiteSpace(caseTabble))
            {
                return "";
            }
            return SyncToCaseDataV2(schemaList, caseTabble, param);
        }

        /// <summary>
        /// Same lookup as SyncToCaseData but also returns parameters. The lookup uses its own list,
        /// so the out list holds only the merge parameters.
        /// </summary>
        public static string SyncToCaseDataAndParams(List<FieldSchema> schemaList, FlowInfoPostParam param, out List<DbPara> dbParas)
        {
            List<DbPara> dbParas1 = new List<DbPara>();
            dbParas1.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
            dbParas1.Add(DbPara.New("NodeName", param.caseInfo.NodeName));

            dbParas = new List<DbPara>();
            string querySql = @"select 表名 from 工单流程节点配置表 where 流程名称 = @FlowName and 节点名称 = @NodeName and 操作类型 = '上报'";
            string caseTabble = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(querySql, dbParas1.ToArray()));
            // A blank table name stops here and leaves dbParas as an empty list.
            if (string.IsNullOrWhiteSpace(caseTabble))
            {
                return "";
            }
            return SyncToCaseDataV2AndParams(schemaList, caseTabble, param, out dbParas);
        }
    }
}
