/*
 * Keeps an external work-order service in step with local patrol-and-repair records by overriding
 * the workflow engine's case hooks for create, handover, handback and drawback. Each Before hook
 * first checks the current node name and reads the event's external task number from 巡检维修事件表. If
 * there is no such number, the step goes ahead untouched. Otherwise it asks billService for the
 * task status through GetTaskStatus, and only for certain statuses does it send a dispatch, finish
 * or cancel call, logging each exchange through Logger. Returning false with errMsg stops the
 * workflow step, while AfterHandover only rewrites the handling department once the "到场" node is
 * done. The two classes at the end are plain data holders.
 */
using System;
using System.Data;
using System.Linq;
using CityServer.LogManager;
using CityWorkFlow.Module;
using MapgisCity_PatrolRepair_EVLENOR.evlenorInterface;
using Robot;
using TelnoDex;

namespace MapgisCity_PatrolRepair_EVLENOR
{
    /// <summary>
    /// Hook overrides for CaseManagerInjection; every Before method returns true to let the
    /// workflow step proceed, or false with errMsg to stop it. The class holds no fields, and each
    /// call builds its own billService instances, so nothing carries over from one hook call to the
    /// next.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, and
            // turns null into an empty string, so a null event code becomes a query for ''.
            // Example: O'Neil becomes O''Neil.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 获取工单的状态
        /// </summary>
        /// <param name="service"></param>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public string GetTaskStatus(evlenorInterface.billService service, string eventId)
        {
            // A null service or empty id returns "" rather than "Error"; callers compare the
            // result against fixed status words, so both values simply match nothing and no
            // synchronisation happens.
            if (service == null || string.IsNullOrEmpty(eventId))
            {
                return "";
            }
            //获取工单的状态
            string queryTaskStatusResult = service.taskStatus(eventId);
            // The reply is pipe-delimited with the status in the second field, so fewer than two
            // parts is reported as "Error". Example: "ok| Receive " gives "Receive", while
            // "failed" gives "Error".
            if (queryTaskStatusResult.Split('|').Length < 2)
            {
                return "Error";
            }
            return queryTaskStatusResult.Split('|')[1].Trim();
        }
        /// <summary>
        /// 检测工单是否真实存在
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool GetCaseCondition(FlowInfoPostParam param,out string errMsg)
        {
            // The out parameter must be assigned before any return, so it starts empty and only
            // the duplicate case fills it.
            errMsg = "";
            // Counts flow-state rows for this event whose [是否结束] is not 2. Any such row means a
            // work order is still active, so creation is refused. Example: one row with value 0
            // gives a count of 1 and the method returns false.
            String sql = String.Format(@"select COUNT(*) from  工单流程状态表  
                       where 事件编号='{0}' and [是否结束] <> 2 ", SqlText(param.caseInfo.EventCode));
            if (Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(sql)) > 0)
            {
                errMsg = "该事件已经分派工单，请不要重复操作！";
                return false;
            }
            return true;
        }
        public override bool BeforeCreate(FlowInfoPostParam param,out string errMsg)
        {
            errMsg = "";
            // Only the "调度分派" node is checked here; every other node falls through to return true
            // without any lookup.
            if (param.caseInfo.NodeName == "调度分派")
            {
                //检测工单是否真实存在
                if (!GetCaseCondition(param, out errMsg))
                {
                    return false;
                }
                //获取东西湖接口工单编号
                string sql = "";
                // Convert.ToString yields "" for a missing row or DBNull, so an event that never
                // came from the external system counts as purely local, and creation continues
                // with true.
                sql = string.Format("select 热线工单编号 from dbo.巡检维修事件表 where 事件编号='{0}'", SqlText(param.caseInfo.EventCode));
                string taskID = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                if (string.IsNullOrWhiteSpace(taskID))
                {
                    return true;
                }
                billService service = new billService();
                string queryTaskStatusResult = GetTaskStatus(service, taskID);
                //检测是否被退回或转派
                if (queryTaskStatusResult == "BackReceive" || queryTaskStatusResult == "Return" || queryTaskStatusResult == "Shift")
                {
                    try
                    {
                        // Reads the handling department from the event's main table, whose name
                        // comes from EventMainTable, and uses only the first matching row.
                        sql = string.Format("select 处理部门 from {1} where 事件编号='{0}'", SqlText(param.caseInfo.EventCode), param.caseInfo.EventMainTable);
                        DataTable dtRevince = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                        if (dtRevince == null || dtRevince.Rows.Count < 1)
                        {
                            throw new Exception("获取工单信息失败");
                        }
                        string deparName = dtRevince.Rows[0]["处理部门"].ToString().Trim();
                        // Maps the department name to a receiving staff number through the
                        // data-dictionary key "部门接单员工号". An empty value aborts with an exception,
                        // which the outer catch turns into errMsg.
                        string userID = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic(deparName, "部门接单员工号").NODEVALUE;
                        if (userID == "")
                        {
                            throw new Exception("受理部门不存在，请检查核对");
                        }
                        string queryPersonStr = "";
                        // Undertakeman holds comma-separated entries, each of which has the user
                        // ID after the first '/'. Example: "a/u01,b/u02" becomes 'u01','u02' once
                        // the trailing comma is trimmed. An entry without '/' throws
                        // IndexOutOfRangeException, which the outer catch reports through errMsg.
                        if (!string.IsNullOrWhiteSpace(param.caseInfo.Undertakeman))
                        {
                            string[] underTakeMansplitArray = param.caseInfo.Undertakeman.Split(',');
                            for (int i = 0; i < underTakeMansplitArray.Length; i++)
                            {
                                queryPersonStr = queryPersonStr + "'" + SqlText(underTakeMansplitArray[i].Split('/')[1]) + "',";
                            }
                            queryPersonStr = queryPersonStr.Trim(',');
                            // Turns the user IDs into display names from FLOW_USERS, and the
                            // comma-joined names replace the ID list. When Undertakeman is blank
                            // this block is skipped, and taskDispatch receives an empty person
                            // string.
                            sql = string.Format("select 名称 from dbo.FLOW_USERS where 用户ID in ({0})", queryPersonStr);
                            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                            if (dt == null || dt.Rows.Count < 1)
                            {
                                throw new Exception("获取人员信息失败");
                            }
                            queryPersonStr = "";
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                queryPersonStr = queryPersonStr + dt.Rows[i]["名称"].ToString() + ",";
                            }
                            queryPersonStr = queryPersonStr.Trim(',');
                        }
                        billService _service = new billService();
                        try
                        {
                            // The reply is logged before it is checked, so failed attempts are
                            // recorded too. If its first pipe field is not "success", the thrown
                            // message carries every value that was sent, and that message becomes
                            // errMsg.
                            string taskDispatchResult = _service.taskDispatch(deparName, userID, taskID, queryPersonStr);
                            string showResult = string.Format("工单状态：{0}|同步数据：{1},{2},{3},{4}|返回数据：{5}",
                            queryTaskStatusResult, deparName, userID, taskID, queryPersonStr, taskDispatchResult);
                            Logger.Append(DateTime.Now, "调度分派", "东西湖接口业务", 1, "东西湖接口",
                                showResult, "");
                            if (taskDispatchResult.Split('|')[0] != "success")
                            {
                                throw new Exception("调度分派同步信息失败" + deparName + "|" + userID + "|" + taskID + "|" + queryPersonStr + "|" + taskDispatchResult);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in the dispatch call itself ends here. The outer catch
                            // covers the earlier lookups, and both paths give the same result:
                            // errMsg holds the message and the step is blocked.
                            errMsg = ex.Message;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        return false;
                    }

                }

            }
            return true;
        }
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            // Only leaving the "现场处理" node triggers the finish synchronisation; any other node
            // returns true at once.
            if (param.caseInfo.NodeName == "现场处理")
            {
                string sql = "";
                sql = string.Format("select 热线工单编号 from dbo.巡检维修事件表 where 事件编号='{0}'", SqlText(param.caseInfo.EventCode));
                string taskID = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                if (string.IsNullOrWhiteSpace(taskID))
                {
                    return true;
                }
                string caseNo = param.caseInfo.CaseNo;
                try
                {
                    billService service = new evlenorInterface.billService();
                    string queryTaskStatusResult = "";
                    try
                    {
                        // An exception from the status query is swallowed, which leaves the status
                        // as "". That matches no branch below, so the handover goes ahead with
                        // true and no finish call is made.
                        queryTaskStatusResult = GetTaskStatus(service, taskID);
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        //已接单状态可以完工
                        if (queryTaskStatusResult == "Receive")
                        {
                            //工单信息
                            DataTable dtRevince = PatrolRepairOper.GetDispatchInfo(caseNo, param.caseInfo.FlowName);
                            if (dtRevince == null || dtRevince.Rows.Count < 1)
                            {
                                throw new Exception("获取工单信息失败");
                            }
                            //部门
                            string deparName = dtRevince.Rows[0]["处理部门"].ToString().Trim();
                            //员工号
                            string userID = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic(deparName, "部门接单员工号").NODEVALUE;
                            if (userID == "")
                            {
                                throw new Exception("受理部门不存在，请检查核对"); ;
                            }
                            //接口工单编码
                            workFormDeal workForm = new workFormDeal();
                            // The task number sent here comes from the dispatch row, not from the
                            // taskID read from 巡检维修事件表 earlier.
                            workForm.taskID = dtRevince.Rows[0]["热线工单编号"].ToString();
                            workForm.arriveTime = dtRevince.Rows[0]["到场时间"].ToString();
                            workForm.finishContent = dtRevince.Rows[0]["备注"].ToString();
                            // When 完工时间 is blank, the current local time is used.
                            // DateTime.ToString() with no format follows the current culture, so
                            // the text sent depends on the server's culture settings.
                            workForm.finishTime = string.IsNullOrWhiteSpace(dtRevince.Rows[0]["完工时间"].ToString()) ?
                                DateTime.Now.ToString() : dtRevince.Rows[0]["完工时间"].ToString();
                            workForm.opPerson = userID;
                            workForm.opDept = deparName;
                            //同步数据
                            string synStr = string.Format("同步数据：{0},{1},{2},{3},{4},{5}",
                                workForm.taskID, workForm.arriveTime, workForm.finishContent,
                                workForm.finishTime, userID, deparName);

                            billService _service = new billService();
                            try
                            {
                                string taskFinishResult = _service.taskFinish(workForm);
                                string showResult = string.Format("工单状态：{0}|{1}|返回数据：{2}", queryTaskStatusResult,
                                    synStr,taskFinishResult);
                                Logger.Append(DateTime.Now, "工单完成", "东西湖接口业务", 1, "东西湖接口",
                                showResult, "");
                                // Any first pipe field other than "success" is treated as a
                                // failure and thrown into the catch below, as is any exception
                                // from taskFinish itself.
                                if (taskFinishResult.Split('|')[0] != "success")
                                {
                                    throw new Exception("调度分派同步信息失败");
                                }
                            }
                            catch (Exception ex)
                            {
                                // On failure, the payload summary, not the exception text, is
                                // written to the 错误 column of 巡检维修事件表 for this event. errMsg gets
                                // a fixed prefix, and returning false blocks the handover.
                                errMsg = "接口调用错误，传入信息为：" + ex.Message;
                                //更新错误信息
                                string updateError = string.Format("update 巡检维修事件表 set 错误='{1}' where 事件编号='{0}'",
                                    SqlText(param.caseInfo.EventCode), SqlText(synStr));
                                Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateError);
                                //写入日志
                                Logger.Append(DateTime.Now, "工单完成", "东西湖接口业务", 1, "东西湖接口",errMsg, "");
                                return false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {  

                        // Failures in the Receive branch outside the finish call, such as a
                        // missing dispatch row or an unmapped department, are rethrown with the
                        // same message, and the outer catch turns them into errMsg and false.
                        throw new Exception(ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// 办结后操作
        /// </summary>
        /// <param name="param"></param>
        public override void AfterHandover(FlowInfoPostParam param)
        {
            // Runs after a handover out of the "到场" node; other nodes do nothing. There is no
            // return value, so this hook cannot block the step.
            if (param.caseInfo.NodeName == "到场")
            {
                // Sends two UPDATE statements in one batch, one for each work-order table, both
                // filtered by the same escaped case number. Each sets 处理部门 to the name of a
                // FLOW_GROUPS entry of 类型 1 that the undertaker at the "到场" activity belongs to,
                // skipping flow rows whose 已办事件 is empty. A case found in only one table changes
                // just that table; the other statement affects zero rows.
                string strSql = String.Format(@"
                update 巡检维修工单表 set 处理部门 = T.名称
                from 巡检维修工单表,
                (select FLOW_GROUPS.名称,LANDFLOWGLOB.承办人ID,巡检维修工单表.ID 
                from LANDFLOWGLOB 
                join 巡检维修工单表 on LANDFLOWGLOB.案件编号 = 巡检维修工单表.工单编号
                join FLOW_USERS on FLOW_USERS.用户ID = LANDFLOWGLOB.承办人ID
                join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                join FLOW_GROUPS on FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID and FLOW_GROUPS.类型 = 1
                join FLOWNODE on FLOWNODE.活动ID = LANDFLOWGLOB.活动ID and FLOWNODE.节点名称 = '到场'
                where 1=1
                and 已办事件 != '') T
                where 巡检维修工单表.ID = T.ID and 巡检维修工单表.工单编号 = '{0}'

                update 一般维修工单表 set 处理部门 = T.名称
                from 一般维修工单表,
                (select FLOW_GROUPS.名称,LANDFLOWGLOB.承办人ID,一般维修工单表.ID 
                from LANDFLOWGLOB 
                join 一般维修工单表 on LANDFLOWGLOB.案件编号 = 一般维修工单表.工单编号
                join FLOW_USERS on FLOW_USERS.用户ID = LANDFLOWGLOB.承办人ID
                join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                join FLOW_GROUPS on FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID and FLOW_GROUPS.类型 = 1
                join FLOWNODE on FLOWNODE.活动ID = LANDFLOWGLOB.活动ID and FLOWNODE.节点名称 = '到场'
                where 1=1
                and 已办事件 != '') T
                where 一般维修工单表.ID = T.ID and 一般维修工单表.工单编号 = '{0}'
                ", SqlText(param.caseInfo.CaseNo));
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSql);
            }
        }

        
        /// <summary>
        /// 退单前的操作  
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeHandback(CaseInfo param, out string errMsg)
        {
            // The timestamp is computed but never read below.
            string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            errMsg = "";
            // Only a handback from the "到场" node is synchronised; every other node returns true at
            // once.
            if (param.NodeName == "到场")
            {
                //获取东西湖接口工单编号
                string sql = "";
                sql = string.Format("select 热线工单编号 from dbo.巡检维修事件表 where 事件编号='{0}'", SqlText(param.EventCode));
                string taskID = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                string caseNo = param.CaseNo;
                // As in the other hooks, an event with no external task number needs no remote
                // cancel, so the handback proceeds.
                if (string.IsNullOrWhiteSpace(taskID))
                {
                    return true;
                }
                billService service = new evlenorInterface.billService();
                string queryTaskStatusResult = "";
                try
                {
                    // A failed status query is logged but does not block. The status stays "",
                    // which skips the cancel and returns true.
                    queryTaskStatusResult = GetTaskStatus(service, taskID);
                }
                catch (Exception ex)
                {
                    //错误不处理继续执行
                    //写log
                    Logger.Append(System.DateTime.Now, "工单回退", "东西湖接口业务", 1, "东西湖接口", ex.Message, ""); 
                }
                //工单已被接单需要同步
                if (queryTaskStatusResult == "Receive")
                {
                    try
                    {
                        //工单信息
                        DataTable dtRevince = PatrolRepairOper.GetDispatchInfo(caseNo, param.FlowName);
                        if (dtRevince == null || dtRevince.Rows.Count < 1)
                        {
                            throw new Exception("获取工单信息失败");
                        }
                        //部门
                        string deparName = dtRevince.Rows[0]["处理部门"].ToString().Trim();
                        //员工号
                        string userID = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic(deparName, "部门接单员工号").NODEVALUE;
                        if (userID == "")
                        {
                            throw new Exception("受理部门不存在，请检查核对"); ;
                        }
                        billService _service = new billService();
                        // The department sent to taskCancel is the untrimmed cell value, while the
                        // staff-number lookup above used the trimmed name.
                        string taskReturn = _service.taskCancel(dtRevince.Rows[0]["处理部门"].ToString(),
                            userID, dtRevince.Rows[0]["热线工单编号"].ToString());
                        string showResult = string.Format("工单状态：{0}|同步数据：{1},{2},{3}|返回数据：{4}",
                            queryTaskStatusResult,
                            dtRevince.Rows[0]["处理部门"].ToString(), userID,
                            dtRevince.Rows[0]["热线工单编号"].ToString(), taskReturn);
                        //写log
                        Logger.Append(System.DateTime.Now, "工单回退", "东西湖接口业务", 1, "东西湖接口", showResult, ""); 
                        // A reply whose first pipe field is not "success" makes its second field
                        // the errMsg. Example: "fail|closed" gives "closed" and false. A reply
                        // with no '|' throws IndexOutOfRangeException, which lands in the catch
                        // below.
                        if (taskReturn.Split('|')[0] != "success")
                        {
                            errMsg = taskReturn.Split('|')[1];
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        //更新错误信息
                        string updateError = string.Format("UPDATE {0} SET 错误='{2}' WHERE 事件编号 = '{1}'", "巡检维修事件表", SqlText(param.EventCode), SqlText(ex.Message));
                        Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateError);
                        errMsg = ex.Message;
                        //写log
                        Logger.Append(System.DateTime.Now, "工单回退", "东西湖接口业务", 1, "东西湖接口", errMsg, ""); 
                        return false;

                    }

                }
            }
            return true;
        }

        /// <summary>
        /// 撤回前的操作  
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeDrawBack(CaseInfo param, out string errMsg)
        {
            errMsg = "";
            string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Only withdrawing from the "调度分派" node is synchronised; other nodes return true.
            if (param.NodeName == "调度分派")
            {
                //获取东西湖接口工单编号
                string sql = "";
                sql = string.Format("select 热线工单编号 from dbo.巡检维修事件表 where 事件编号='{0}'", SqlText(param.EventCode));
                string taskID = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                string caseNo = param.CaseNo;
                // An event with no external task number has nothing to cancel remotely, so the
                // withdrawal proceeds.
                if (string.IsNullOrWhiteSpace(taskID))
                {
                    return true;
                }
                string queryTaskStatusResult = "";
                billService service = new evlenorInterface.billService();
                try
                {
                    // Unlike the handback hook, a failed status query here blocks the withdrawal.
                    // It returns false with errMsg still empty and logs at level 0.
                    queryTaskStatusResult = GetTaskStatus(service, taskID);
                }
                catch (Exception ex)
                {
                    //写log
                    Logger.Append(System.DateTime.Now, "工单撤回", "东西湖接口业务", 0, "东西湖接口", ex.Message, "");
                    return false;
                }
                //工单已被接单需要同步
                if (queryTaskStatusResult == "Receive")
                {
                    try
                    {
                        //工单信息
                        DataTable dtRevince = PatrolRepairOper.GetDispatchInfo(caseNo, param.FlowName);
                        if (dtRevince == null || dtRevince.Rows.Count < 1)
                        {
                            throw new Exception("获取工单信息失败");
                        }
                        //部门
                        string deparName = dtRevince.Rows[0]["处理部门"].ToString().Trim();
                        //员工号
                        string userID = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic(deparName, "部门接单员工号").NODEVALUE;
                        if (userID == "")
                        {
                            throw new Exception("受理部门不存在，请检查核对"); ;
                        }
                        billService _service = new billService();
                        string taskReturn = _service.taskCancel(dtRevince.Rows[0]["处理部门"].ToString(),
                            userID, dtRevince.Rows[0]["热线工单编号"].ToString());
                        string showResult = string.Format("工单状态：{0}|同步数据：{1},{2},{3}|返回数据：{4}",
                            queryTaskStatusResult,
                            dtRevince.Rows[0]["处理部门"].ToString(), userID,
                            dtRevince.Rows[0]["热线工单编号"].ToString(), taskReturn);
                        //写log
                        Logger.Append(System.DateTime.Now, "工单撤回", "东西湖接口业务", 1, "东西湖接口", showResult, "");
                              
                        // A non-success reply makes its second pipe field the errMsg and blocks
                        // the withdrawal. A reply with no '|' throws, and the catch below handles
                        // it.
                        if (taskReturn.Split('|')[0] != "success")
                        {
                            errMsg = taskReturn.Split('|')[1];
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is only logged at level 0 and reported through errMsg.
                        // Unlike the handback hook, nothing is written to the 错误 column.
                        errMsg = ex.Message;
                        //写log
                        Logger.Append(System.DateTime.Now, "工单撤回", "东西湖接口业务", 0, "东西湖接口", errMsg, "");
                        return false;
                    }
                }
            }
            return true;
        }
    }
    /// <summary>
    /// 单条案件信息，包括附件、照片信息
    /// </summary>
    public class EVLENOR_CaseItem
    {
        /// <summary>
        /// Every string field starts as "", so consumers can compare or concatenate without null
        /// checks, and CloseEvent starts at 0. ReceivedState is the one string field left out, so
        /// it starts as null. IsArrive and IsFeedback start at -1 in their declarations, a value
        /// outside their documented 1/0 range, which marks them as not yet set.
        /// </summary>
        public EVLENOR_CaseItem()
        {
            this.CaseNo = "";
            this.ActiveName = "";
            this.NodeType = "";
            this.ActiveID = "";
            this.NextNodeID = "";
            this.NextStepID = "";
            this.IsOver = "";
            this.StepID = "";
            this.FlowID = "";
            this.FlowName = "";
            this.UnderTakeMan = "";
            this.UnderTakeManID = "";
            this.UnderTakeTime = "";
            this.Direction = "";
            this.Opinion = "";
            this.FinishTime = "";
            this.UndertakeNodes = "";
            this.DoingPage = "";
            this.MobileDoingPage = "";
            this.CloseEvent = 0;
            this.OperType = "";
            this.FlowMap = "";
            this.IsOverTime = "";
            this.OverTimeInfo = "";
            this.ReadCaseTime = "";
            this.BusinessType = "";
            this.EventName = "";
            this.EventCode = "";
            this.EventState = "";
            this.Station = "";
            this.ReporterName = "";
            this.ReporterDepart = "";
            this.ReportTime = "";
            this.XY = "";
            this.Summary = "";
            this.SummaryDetail = "";
            this.BusinessCode = "";
            this.EventMainTable = "";
            this.FieldGroup = "";
            this.SummaryField = "";
            this.EventPurview = "";
            this.IsCreate = "";
            this.IsReport = "";
            this.InterfaceConfig = "";
            this.DealDept = "";
            this.GeoPath = "";
            this.GeoArea = "";
            this.CaseState = "";
        }
        /// <summary>
        /// DealDept and CaseState are auto-properties while every other member is a public field;
        /// the constructor sets both to "".
        /// </summary>
        public string DealDept { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo;
        /// <summary>
        /// 是否已到场（1：已到场，0：未到场）
        /// </summary>
        public int IsArrive = -1;
        /// <summary>
        /// 是否已反馈（1：已反馈，0：未反馈）
        /// </summary>
        public int IsFeedback = -1;
        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActiveName;
        /// <summary>
        /// 活动类型
        /// </summary>
        public string NodeType;
        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActiveID;
        /// <summary>
        /// 转派节点ID
        /// </summary>
        public string NextNodeID;
        /// <summary>
        /// 办理级起点
        /// </summary>
        public string NextStepID;
        /// <summary>
        /// 是否办结（1：办结，0：未办结）
        /// </summary>
        public string IsOver;
        /// <summary>
        /// 节点所在的ID，用于已办件回退，[离线事件处置方案]表里的
        /// </summary>
        public string StepID;
        /// <summary>
        /// 案件所属方案的ID
        /// </summary>
        public string FlowID;
        /// <summary>
        /// 案件所属方案的名称
        /// </summary>
        public string FlowName;
        /// <summary>
        /// 案件实际承办人名称,多个承办人时用逗号隔开
        /// </summary>
        public string UnderTakeMan;
        /// <summary>
        /// 案件实际承办人的ID，多个承办人时用逗号隔开
        /// </summary>
        public string UnderTakeManID;
        /// <summary>
        /// 转派时间
        /// </summary>
        public string UnderTakeTime;
        /// <summary>
        /// 案件之前的操作，如：转派、反馈
        /// </summary>
        public string Direction;
        /// <summary>
        /// 案件之前的办理意见
        /// </summary>
        public string Opinion;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string FinishTime;
        /// <summary>
        /// 案件已经流转过的所有节点
        /// </summary>
        public string UndertakeNodes;
        /// <summary>
        /// 节点对应的ASPX页面地址
        /// </summary>
        public string DoingPage;
        /// <summary>
        /// 节点对应的手机页面地址
        /// </summary>
        public string MobileDoingPage;
        /// <summary>
        /// 事件关闭
        /// </summary>
        public int CloseEvent;
        /// <summary>
        /// 操作类型  转派、发起、反馈
        /// </summary>
        public string OperType;
        /// <summary>
        /// 方案流程对应的日志
        /// </summary>
        public string FlowMap;
        /// <summary>
        /// 是否超时
        /// </summary>
        public string IsOverTime;
        /// <summary>
        /// 超时提示信息
        /// </summary>
        public string OverTimeInfo;
        /// <summary>
        /// 阅件时间
        /// </summary>
        public string ReadCaseTime;
        /// <summary>
        /// 接收状态
        /// </summary>
        public string ReceivedState;
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType;
        /// <summary>
        /// 事件名称
        /// </summary>
        public string EventName;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventCode;
        /// <summary>
        /// 事件状态
        /// </summary>
        public string EventState;
        /// <summary>
        /// 所在站点
        /// </summary>
        public string Station;
        /// <summary>
        /// 上报人姓名
        /// </summary>
        public string ReporterName;
        /// <summary>
        /// 上报人部门
        /// </summary>
        public string ReporterDepart;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime;
        /// <summary>
        /// 案件所在经纬度
        /// </summary>
        public string XY;
        /// <summary>
        /// 摘要字段，多个字段情况下，这个属性为配置的主要字段
        /// </summary>
        public string Summary;
        /// <summary>
        /// 摘要字段值，多个字段情况下，这个字段值为配置的主要字段的值
        /// </summary>
        public string SummaryDetail;
        /// <summary>
        /// 案件状态
        /// </summary>
        public string CaseState { get; set; }
        /// <summary>
        /// 业务编码
        /// </summary>
        public string BusinessCode;
        /// <summary>
        /// 数据主表
        /// </summary>
        public string EventMainTable;
        /// <summary>
        /// 字段分组
        /// </summary>
        public string FieldGroup;
        /// <summary>
        /// 摘要显示字段
        /// </summary>
        public string SummaryField;
        /// <summary>
        /// 条件权限
        /// </summary>
        public string EventPurview;
        /// <summary>
        /// 是否允许上报
        /// </summary>
        public string IsCreate;
        /// <summary>
        /// 是否允许上报
        /// </summary>
        public string IsReport;
        /// <summary>
        /// 接口配置信息
        /// </summary>
        public string InterfaceConfig;
        /// <summary>
        /// 事件区域
        /// </summary>
        public string GeoArea;
        /// <summary>
        /// 区域路径
        /// </summary>
        public string GeoPath;
    }
    /// <summary>
    /// 标准化绩效考核详情实体
    /// </summary>
    public class MaintainOfDetailSpssDetailModel
    {
        #region
        /// <summary>
        /// 序号
        /// </summary>
        public int 序号;
        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号;
        /// <summary>
        /// 事件类型
        /// </summary>
        public string 事件类型;
        /// <summary>
        /// 事件内容
        /// </summary>
        public string 事件内容;
        /// <summary>
        /// 处理时限
        /// </summary>
        public string 处理时限;
        /// <summary>
        /// 到场处理时长
        /// </summary>
        public string 到场处理时长;
        /// <summary>
        /// 现场维修处理时长
        /// </summary>
        public string 现场维修处理时长;
        /// <summary>
        /// 是否完成
        /// </summary>
        public string 是否完成;
        /// <summary>
        /// 分派时间
        /// </summary>
        public string 分派时间;
        /// <summary>
        /// 工单有效性
        /// </summary>
        public string 工单有效性;
        /// <summary>
        /// 事发地址
        /// </summary>
        public string 事发地址;
        /// <summary>
        /// 事件描述
        /// </summary>
        public string 事件描述;
        /// <summary>
        /// 到场描述
        /// </summary>
        public string 到场描述;
        /// <summary>
        /// 处理结果
        /// </summary>
        public string 处理结果;
        /// <summary>
        /// 备注
        /// </summary>
        public string 备注;
        /// <summary>
        /// 审核信息
        /// </summary>
        public string 审核信息;
        /// <summary>
        /// 口径
        /// </summary>
        public string 口径;
        /// <summary>
        /// 材质
        /// </summary>
        public string 材质;
        /// <summary>
        /// 年限
        /// </summary>
        public string 年限;
        /// <summary>
        /// 工单处理总时长
        /// </summary>
        public string 工单处理总时长;
        /// <summary>
        /// 机构
        /// </summary>
        public string 机构;
        /// <summary>
        /// 名称
        /// </summary>
        public string 名称;
        #endregion
    }
}
