/*
 * Posts a work-order case at a workflow node. PostFlowNodeData reads the node's configuration and
 * field schema, then uses the node type to create the case, hand it over or finish it. After that
 * it updates time limits, event status and case status, and sends a mobile push. WorkFlowHandover
 * does its database writes in one transaction on the default connection, between optional before
 * and after interface hooks looked up by flow name. HandAddappointHandRols builds the undertaker
 * string: it adds activity-ID prefixes and appends people found by station and role. Most failures
 * come back as a status code and message rather than an exception.
 */
using CityServer.LogManager;
using CityWorkFlow.Module;
using MelveTec.WorkFlowModel.Entity;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using TelnoDex;
using TelnoDex.DAL.CaseOptimization;
using VelmeTec.Module;
using MelveTec.EgovInterface;
using DBTool = CityServer.Lawer.DBTool;

namespace TordaNia.Code.DAL
{
    /// <summary>
    /// Holds no fields; every call works only on its arguments, locals and the shared
    /// DatabaseHelper instance.
    /// </summary>
    public class FlowConfigOperJN
    {
        /// <summary>
        /// Returns 1 on success and 0 on failure, with statusCode and errMsg saying why. On success
        /// statusCode stays "0000" unless case creation sets it to its positive result, or a
        /// handover or finish call overwrites it through its out parameter.
        /// </summary>
        public int PostFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The "1=1" lets each optional filter be appended as " and ...". If both names are
            // blank, the whole configuration table is read.
            string sqlStr = "select * from 工单流程节点配置表 where 1=1";
            List<DbPara> paraList = new List<DbPara>();
            if (!string.IsNullOrWhiteSpace(param.caseInfo.FlowName))
            {
                sqlStr += " and 流程名称 = @FlowName";
                paraList.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
            }
            if (!string.IsNullOrWhiteSpace(param.caseInfo.NodeName))
            {
                sqlStr += " and 节点名称 = @NodeName";
                paraList.Add(DbPara.New("NodeName", param.caseInfo.NodeName));
            }
            List<FlowInfoConfig> listFlowConfig = new List<FlowInfoConfig>();
            DataTable dtFlowConfig;
            // Uses the parameterless overload when no filter was added, so an empty parameter
            // array is never passed.
            if (paraList.Count > 0)
            {
                dtFlowConfig = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg, paraList.ToArray());
            }
            else
                dtFlowConfig = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);

            // When no configuration row matches, returns "1004" before any database write.
            if (dtFlowConfig == null || dtFlowConfig.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "请联系管理人员，修改问题工单";
                return 0;
            }

            // tableName ends up holding the table name of the last row read, while the field
            // configuration below is taken from the first row.
            string tableName = "";
            foreach (DataRow dr in dtFlowConfig.Rows)
            {
                FlowInfoConfig infoConfig = new FlowInfoConfig();
                infoConfig.FlowName = dr["流程名称"].ToString();
                infoConfig.NodeName = dr["节点名称"].ToString();
                infoConfig.TableName = dr["表名"].ToString();
                tableName = infoConfig.TableName;
                infoConfig.FieldGroup = dr["字段集"].ToString();

                listFlowConfig.Add(infoConfig);
            }
            
            // The field schema comes from the first configuration row's table and field group. If
            // nothing is found, the method returns "1004" without writing anything.
            DataTable dtFieldConfig = ToolMethod.DTTableFieldConfigQuery(listFlowConfig[0].TableName, listFlowConfig[0].FieldGroup);
            if (dtFieldConfig == null || dtFieldConfig.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "请联系管理人员，修改问题工单";

                return 0;
            }
            List<FieldSchema> schemaList = new List<FieldSchema>();

            foreach (DataRow drFieldConfig in dtFieldConfig.Rows)
            {
                // Each field-configuration row becomes one FieldSchema. The list is passed to the
                // create, handover and finish calls and to the time-limit update.
                FieldSchema fieldSchema = FlowConfigOper.GetFieldSchemaByDataRow(drFieldConfig, 0);
                schemaList.Add(fieldSchema);
            }
            
            //判断是否为完工节点
            try
            {
                // Only node types -1, 0, 1 and 2 are handled. Setting ToFinishCase to 1 forces
                // type 2 (finish) whatever the configuration says. Any other value skips every
                // branch and goes straight to the follow-up updates.
                int flowNodeType = FlowMethod.GetFlowNodeType(param.caseInfo.FlowName, param.caseInfo.NodeName);
                if (param.caseInfo.ToFinishCase == 1)
                {
                    flowNodeType = 2;
                }

                if (flowNodeType == -1)
                {
                    statusCode = "1001";
                    errMsg = "请联系管理人员，修改问题工单";
                    return 0;
                }

                // The test compares with "" only. A null CaseNo fails this test and passes the
                // next one (null != ""), so it is treated as a handover.
                if (flowNodeType == 1 && param.caseInfo.CaseNo == "")  // 创建案件
                {

                    // When the configured table is the event main table and the case is not
                    // already marked as created, any existing work-order number for this event
                    // rejects the request with "1001". This keeps one event from being dispatched
                    // twice.
                    if (tableName == param.caseInfo.EventMainTable && param.caseInfo.IsCreate<=0)//只能调度一次
                    {
                        // paraList is reused, so it is cleared first; otherwise the FlowName and
                        // NodeName parameters would be sent with this query.
                        paraList.Clear();
                        paraList.Add(DbPara.New("EventCode", param.caseInfo.EventCode));
                        // A table name cannot be a SQL parameter, so it is quoted into the text
                        // instead (for example Events becomes [Events]).
                        string sqlStr1 = "select 工单编号 from " + QuoteTableName(param.caseInfo.EventMainTable) + " where 事件编号 = @EventCode";
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlStr1, paraList.ToArray()))))
                        {
                            statusCode = "1001";
                            errMsg = "请联系管理人员，修改问题工单";
                            return 0;
                        }
                    }
                    // A positive result becomes the status code. Zero or less is thrown so the
                    // shared catch block reports it.
                    int postStatus = FlowMethod.WorkFlowCreate(param, out errMsg, tableName, schemaList);

                    if (postStatus > 0)
                    {
                        statusCode = postStatus.ToString();
                    }
                    else
                    {
                        throw new Exception("请联系管理人员，修改问题工单");
                    }
                }
                else if (flowNodeType == 1 && param.caseInfo.CaseNo != "")  // 工单移交
                {
                    int handoverCount = WorkFlowHandover(param, out statusCode, out errMsg, tableName, schemaList);

                    // WorkFlowHandover reports failure through its return value and errMsg, not by
                    // throwing, so a zero result or non-empty message is turned into an exception
                    // to reach the shared error handling.
                    if (handoverCount == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("请联系管理人员，修改问题工单"); 
                    }
                }
                else if (flowNodeType == 0)
                {

                    int handoverCount = WorkFlowHandover(param, out statusCode, out errMsg, tableName, schemaList);

                    if (handoverCount == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("请联系管理人员，修改问题工单"); 
                    }
                }
                else if (flowNodeType == 2)
                {
                    // At a finish node, Direction 0 is handled as an ordinary handover. Any other
                    // direction first checks for pending countersign steps and then finishes the
                    // case.
                    if (param.caseInfo.Direction == 0)
                    {
                        if (WorkFlowHandover(param, out statusCode, out errMsg, tableName, schemaList) == 0 || !string.IsNullOrWhiteSpace(errMsg))
                        {
                            throw new Exception("请联系管理人员，修改问题工单");
                        }
                    }
                    else
                    {
                        //看前面是否有发起会签的情况
                        string checkStr = @"select COUNT(*) as ActiveNum from
	                    (
		                    select node.活动ID,preDoing.案件编号 from 
		                    FLOWNODE node 
		                    join FLOWTEMPRLA line on node.节点ID =  line.ENDNOD  and node.流程ID = line.流程ID
		                    join FLOWNODE nodePre on line.流程ID = nodePre.流程ID and line.STNOD = nodePre.节点ID
		                    join FLOWDOINGCASE preDoing on nodePre.活动ID = preDoing.活动ID and preDoing.案件编号 = @CaseNo
		                    where line.线ID is not null and node.节点名称 = @NodeName
	                    ) PreActive
	                    group by 活动ID,案件编号";
                        List<DbPara> paralst = new List<DbPara>();
                        paralst.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
                        paralst.Add(DbPara.New("NodeName", param.caseInfo.NodeName));
                        // The query groups predecessor-node rows in FLOWDOINGCASE for this case by
                        // activity. If any predecessor activity still has a row for this case, a
                        // positive count comes back and the finish is aborted.
                        int nActiveNum = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(checkStr, out errMsg, paralst.ToArray()));

                        if (nActiveNum > 0)
                        {
                            throw new Exception("请联系管理人员，修改问题工单"); 
                        }
                        else
                        {
                            // The finish call's own message is rethrown, but the catch replaces
                            // errMsg with a generic text; only the log keeps ex.Message.
                            if (FlowMethod.WorkFlowFinish(param, out statusCode, out errMsg, tableName, schemaList) == 0)
                            {
                                throw new Exception(errMsg);
                            }
                        }

                    }
                }
                // These follow-up updates run after every branch that did not throw, in this
                // order: time limits, event status, node-to-case status, then the global flow
                // record for the case.
                FlowConfigOper.SetTimeLimitByCaseInfo(param, schemaList, tableName);
                FlowConfigOper.UpdateEventStatusWhenHandOverFlow(param);

                FlowConfigOper foper = new FlowConfigOper();
                foper.UpdateNodeToCaseStatus(param);
                CaseOptimizationOper.UpdateNowLandflowglob(param.caseInfo.CaseNo);
            }
            catch (Exception ex)
            {
                FlowConfigOper c = new FlowConfigOper();

                // Every exception in the try block ends as "1001" with one generic message.
                // Whatever statusCode or errMsg a branch set is discarded here.
                statusCode = "1001";
              errMsg = "操作数据库失败";

               
                Logger.Append(DateTime.Now, "PostFlowNodeData", "TelnoDex", 1, "异常", "事件编号:" + param.caseInfo.EventCode + ";ErrMsg:" + ex.Message, DBTool.GetClientIP());
                
                try
                {
                    // The sequence realignment runs after any failure. Its own exceptions are
                    // swallowed so the caller still gets the 0 result.
                    FixWorkFlowErr();
                }
                catch { }
                
                return 0;
            }

            //推送
            if (param != null && param.caseInfo != null)
            {
                // Push errors are swallowed, so a failed notification never changes the successful
                // result of 1.
                try
                {
                    MobilePushHelper.Instance.pushByCaseInfo(param.caseInfo.FlowName, param.caseInfo.NodeName, param.caseInfo.Undertakeman);
                }
                catch { }
            }

            return 1;
        }


        /// <summary>
        /// SqlCommandBuilder.QuoteIdentifier wraps the name in brackets and doubles any closing
        /// bracket, so a]b becomes [a]]b].
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            return new System.Data.SqlClient.SqlCommandBuilder().QuoteIdentifier(tableName);
        }

        /// <summary>
        /// Compares the largest ID0 in LANDFLOWGLOB with the value stored for that table in
        /// SYSSEQUENCETBL. If the stored value is lower, raises it to the maximum. Example: max 120
        /// and stored 118 sets the stored value to 120; stored 120 or more leaves it unchanged.
        /// </summary>
        private void FixWorkFlowErr()
        {
            long maxid = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select max(ID0) from [LANDFLOWGLOB]"));
            long curid = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select [CURRENTVALUE] from [SYSSEQUENCETBL] where [TBLNAME]='LANDFLOWGLOB'"));

            if (maxid > curid)
            {
                DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
                conn.Open();
                DbCommand comm = conn.CreateCommand();
                DbTransaction tran = conn.BeginTransaction();
                comm.Transaction = tran;

                try
                {
                    // The maximum is read again inside the transaction, so the value written is
                    // the one seen under the transaction rather than the earlier read.
                    comm.CommandText = "select max(ID0) from [LANDFLOWGLOB]";
                    long max = DBTool.ToInt(comm.ExecuteScalar());

                    // max is a long, so formatting it into the statement yields a plain number.
                    comm.CommandText =
                        string.Format(@"update [SYSSEQUENCETBL] set [CURRENTVALUE]={0} 
                                         where [TBLNAME]='LANDFLOWGLOB'", max);
                    comm.ExecuteNonQuery();



                    tran.Commit();
                }
                catch (Exception)
                {
                    // A failed update is rolled back and not reported; the method returns normally
                    // either way.
                    tran.Rollback();
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 工单移交
        /// </summary>
        /// <param name="param">FlowInfoPostParam实体</param>
        /// <param name="statusCode">状态吗</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="operTable">操作表名</param>
        /// <param name="schemaList">字段集合</param>
        /// <returns>受影响行数，失败时为0</returns>
        public static int WorkFlowHandover(FlowInfoPostParam param, out string statusCode, out string errMsg, string operTable = "", List<FieldSchema> schemaList = null)
        {          
            // Returns the row count from the last statement run in the transaction, or 0 on any
            // failure. statusCode is "3001" only when the before-hook rejects the handover.
            int count = 0;
            errMsg = "";
            statusCode = "0000";

            //前置接口
            string interfaceDoc = FlowMethod.GetInterfaceDocByFlowName(param.caseInfo.FlowName);
            // The before-hook runs only when the flow has an interface document. If it returns
            // false, the method stops before opening any connection, and errMsg comes from the
            // hook.
            if (!string.IsNullOrWhiteSpace(interfaceDoc) && !Interface.BeforeHandover(interfaceDoc, param, out errMsg))
            {
                statusCode = "3001";
                return 0;
            }

            // The operator's name and department are written into the history record below.
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
            string deptName = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));

            string operDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


            // One connection and one command carry every statement through commit. The finally
            // block closes the connection on all exits from the try block, including the early
            // returns.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand comm = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            comm.Transaction = tran;
            comm.CommandTimeout = 180;
            try
            {
                if (param.caseInfo == null)
                {
                    return 0;
                }
                // When no step ID is supplied, it takes the newest FLOWDOINGCASE ID0 for the case,
                // narrowed to the user when UserID is positive. Example: rows 10 and 14 give 14.
                // This lookup runs through DatabaseHelper, outside the transaction.
                if (!string.IsNullOrWhiteSpace(param.caseInfo.CaseNo) && param.caseInfo.StepID <= 0)
                {
                    string sqlStr = @"select max(ID0) from [FLOWDOINGCASE] 
                                          where [案件编号]=@CaseNo";
                    List<DbPara> paraList = new List<DbPara>();
                    paraList.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
                    if (param.caseInfo.UserID > 0)
                    {
                        sqlStr += " and [承办人ID]=@UserId";
                        paraList.Add(DbPara.New("UserId", param.caseInfo.UserID));
                    }
                    param.caseInfo.StepID =
                        DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlStr, paraList.ToArray()));
                }
                // Without a step, nothing is handed over and 0 is returned with an empty errMsg.
                // PostFlowNodeData turns that 0 into its generic failure.
                if (param.caseInfo.StepID <= 0)
                {
                    return 0;
                }

                // A negative direction skips choosing an undertaker and the handover call. It only
                // binds @CaseNo, which the status update below needs.
                if (param.caseInfo.Direction >= 0)
                {
                    string handOverType = ToolMethod.GetFlowConfigByFlowNode(param.caseInfo.FlowName, param.caseInfo.NodeName).HandOverMode;

                    // The undertaker is tried from sources in turn. First come the role-based
                    // additions, then GetHandoverMen with the station. If that is still empty, a
                    // station was given and the node is in default-person mode, GetHandoverMen is
                    // tried without the station. If all are empty, the exception rolls the
                    // transaction back.
                    param.caseInfo.Undertakeman = HandAddappointHandRols(param, (handOverType == "移交默认人"));

                    if (string.IsNullOrEmpty(param.caseInfo.Undertakeman))
                    {
                        param.caseInfo.Undertakeman = TelnoDex.WorkFlowManageOper.GetHandoverMen(param.caseInfo.StepID, param.caseInfo.Direction, param.caseInfo.Station, (handOverType == "移交默认人"));
                    }

                    if (string.IsNullOrEmpty(param.caseInfo.Undertakeman) && !string.IsNullOrWhiteSpace(param.caseInfo.Station))
                    {
                        if ("移交默认人" == handOverType ) //根据配置判断是否采用默承办人的岗位，如果不符合，则根据工作组和系统角色，重新查询默承办人
                        {
                            param.caseInfo.Undertakeman = TelnoDex.WorkFlowManageOper.GetHandoverMen(param.caseInfo.StepID, param.caseInfo.Direction, "", (handOverType == "移交默认人"));
                        }
                    }

                    if (string.IsNullOrEmpty(param.caseInfo.Undertakeman))
                    {
                        throw new Exception("创建案卷失败,未设置承办人");
                    }

                    // WFCaseHandOver reports failure as a non-empty string. That string is logged
                    // with the step, undertaker, direction and opinion, then thrown to roll back.
                    errMsg = WorkFlowSupport.WFCaseHandOver(param.caseInfo.StepID, param.caseInfo.Undertakeman, param.caseInfo.Direction, param.caseInfo.Opinion);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        Logger.Append(DateTime.Now, "WFCaseHandOver", "WFCaseHandOver", 1, "err", errMsg + "[StepID:" + param.caseInfo.StepID + " Undertakeman:" + param.caseInfo.Undertakeman + " Direction:" + param.caseInfo.Direction + " Opinion:" + param.caseInfo.Opinion + "]", DBTool.GetClientIP());
                        throw new Exception(errMsg);
                    }

                    //写入意见,
                    string sqlUpdDoingCase = @"update FlowDoingCase set 承办意见 = @Opinion
                                  where 案件编号 = @CaseNo 
                                  and ID0 in 
                                 (
                                    select ID0 from [LANDFLOWGLOB] 
                                    where 案件编号 = @CaseNo 
                                    and PRESTEP=@PRESTEP
                                  )";
                    // Writes the opinion onto the doing-case rows that LANDFLOWGLOB links to this
                    // step as their previous step. A null opinion is stored as DBNull.
                    comm.CommandText = sqlUpdDoingCase;
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Opinion", (object)param.caseInfo.Opinion ?? DBNull.Value));
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CaseNo", param.caseInfo.CaseNo));
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@PRESTEP", param.caseInfo.StepID));

                    comm.ExecuteNonQuery();
                }
                else
                {
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CaseNo", param.caseInfo.CaseNo));
                }

                string esql = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) VALUES ('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}','{9}','{10}')";
                esql = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) 
                                                    VALUES (@CaseNo,@FlowName,@NodeName,@FX,@UserName,@Dept,@STime,@TP,@LY,@MS,@FJ)";

                // Parameters build up on the single command, and each name is added once on every
                // path. @EventCode is shared with the event-status update further down.
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@EventCode", param.caseInfo.EventCode));
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@EventName", param.caseInfo.EventName));
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@FlowName", param.caseInfo.FlowName));
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@STime", operDate));                     
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@NodeName", param.caseInfo.NodeName));
                // The direction recorded in the history row is always 1, whatever Direction holds.
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@FX", 1));
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@UserName", userName));
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Dept", deptName));
                comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@MS", param.caseInfo.Opinion ?? ""));
                // The attachment dictionary must contain the picture, recording and attachment
                // keys. A missing key throws KeyNotFoundException, which rolls the whole handover
                // back.
                if (schemaList != null)
                {
                    Dictionary<string, string> attFieldDic = FlowConfigOper.GetAttachmentsFromSchema(param);
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@TP", attFieldDic["图片"]));
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@LY", attFieldDic["录音"]));
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@FJ", attFieldDic["附件"]));


                    comm.CommandText = string.Format(esql, param.caseInfo.CaseNo, param.caseInfo.FlowName, param.caseInfo.NodeName, 1, userName, deptName, operDate, attFieldDic["图片"], attFieldDic["录音"], param.caseInfo.Opinion, attFieldDic["附件"]);
                }
                else
                {
                    comm.CommandText = string.Format(esql, param.caseInfo.CaseNo, param.caseInfo.FlowName, param.caseInfo.NodeName, 1, userName, deptName, operDate, "", "", param.caseInfo.Opinion, "");
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@TP", ""));
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@LY", ""));
                    comm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@FJ", ""));
                }
                // The history insert runs as a parameterized statement using the values bound
                // above.
                comm.CommandText = esql;

                // count is overwritten by the status-table update, so the returned value is the
                // number of status rows reset. A case with no row there gives 0 even though the
                // transaction commits.
                count = comm.ExecuteNonQuery();
                comm.CommandText = @"update [工单流程状态表] set [是否结束]=0 where [工单编号]=@CaseNo";
                count = comm.ExecuteNonQuery();
                // The event status is set only when an event main table is named. Its name is
                // quoted the same way as in the duplicate-dispatch check.
                if (!string.IsNullOrWhiteSpace(param.caseInfo.EventMainTable))
                {
                    //更新事件状态为处理中
                    comm.CommandText = "UPDATE " + QuoteTableName(param.caseInfo.EventMainTable) + " set 事件状态='处理中' where 事件编号=@EventCode";
                    comm.ExecuteNonQuery();
                }
                // The sync to other cases runs before the commit, so an exception from it rolls
                // back every write above.
                if (param.caseInfo.IsCreate == 0)
                {
                    FlowMethod.Sync2OhterCase(param, schemaList);
                }

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                errMsg = ex.Message;
                return 0;
            }
            finally
            {
                conn.Close();
            }

            //后置接口调用
            try
            {
                // The after-hook runs only after a commit. Its exceptions are logged under
                // PostFlowNodeData and never change the returned count.
                if (!string.IsNullOrWhiteSpace(interfaceDoc))
                {
                    Interface.AfterHandover(interfaceDoc, param);
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "AfterHandover", "PostFlowNodeData", 1, "AfterHandover调用抛错", ex.Message, DBTool.GetClientIP());
            }
            return count;
        }

        /// <summary>
        /// 根据系统角色和工作组重新获取承办人
        /// </summary>
        /// <param name="param">创建案件参数实体</param>
        /// <param name="handOverDefault">移交默认人标识:true-配置为移交默认人，false-自选</param>
        /// <returns>多个承办人时以,隔开</returns>
        private static string HandAddappointHandRols(FlowInfoPostParam param, bool handOverDefault = false)
        {
            // Starts from the caller's Undertakeman. Any exception returns whatever value has been
            // built up to that point.
            string undertakeman = param.caseInfo.Undertakeman;
            string undertakemanNotExite;
            List<string> undertakemanList;

            try
            {
                // Without extra roles (empty, or "undefined" or "null" in any letter case), the
                // caller's value is returned unchanged.
                if (string.IsNullOrEmpty(param.caseInfo.AddappointHandRols) || param.caseInfo.AddappointHandRols.ToLower().Equals("undefined") || param.caseInfo.AddappointHandRols.ToLower().Equals("null"))
                {
                    return undertakeman;
                }
                if (string.IsNullOrEmpty(undertakeman))
                {
                    // An empty undertaker is looked up by node type: type 1 uses the second-node
                    // people by station, and type 0 uses GetHandoverMen for the current step.
                    int FlowNodeType = FlowMethod.GetFlowNodeType(param.caseInfo.FlowName, param.caseInfo.NodeName);
                    if (FlowNodeType == 1)
                    {
                        undertakeman = TelnoDex.WorkFlowManageOper.WFGetSecondNodeMenByStation(param.caseInfo.FlowName, param.caseInfo.UserID.ToString(), param.caseInfo.Station, param.flowNodeMeta.Values, handOverDefault, param.caseInfo.Direction);
                    }
                    if (FlowNodeType == 0)
                    {
                        undertakeman = TelnoDex.WorkFlowManageOper.GetHandoverMen(param.caseInfo.StepID, param.caseInfo.Direction, param.caseInfo.Station, handOverDefault);
                    }
                }
                if (string.IsNullOrEmpty(undertakeman))
                {
                    return undertakeman;
                }

                // A value with no '/' has no activity prefix. Each comma-separated entry then gets
                // the ID of the first activity after the flow's start. Example: activity 7 and
                // "u1,u2" give "7/u1,7/u2".
                if (undertakeman.Split('/').Length <= 1)
                {
                    int flowID = WorkFlowSupport.GetFlowIDByName(param.caseInfo.FlowName);

                    // If the flow, the start activity or any next activity cannot be found, the
                    // value is returned without prefixes and without role additions.
                    if (flowID <= 0)
                    {
                        return undertakeman;
                    }
                    long pFirstActId = WorkFlowSupport.GetFirstActiveIDByFlowID(flowID);

                    if (pFirstActId <= 0)
                    {
                        return undertakeman;
                    }

                    MwFlowNode[] pNextActArray = FlowManage.GetNextActives(pFirstActId);

                    if (pNextActArray == null || pNextActArray.Length == 0)
                    {
                        return undertakeman;
                    }

                    int actId = pNextActArray[0].ID;

                    string[] undertakemans = undertakeman.Split(',');

                    List<string> undertakemanNew = new List<string>();

                    foreach (string s in undertakemans)
                    {
                        undertakemanNew.Add(actId + "/" + s);
                    }
                    if (undertakemanNew.Count > 0)
                    {
                        undertakeman = string.Join(",", undertakemanNew);
                    }
                }

                // People found by station and role are appended only if not already present. The
                // check is a substring test, so with "7/u10" already present, "7/u1" counts as
                // present. Example: "7/u1" plus "7/u1,7/u3" gives "7/u1,7/u3".
                undertakemanNotExite = TelnoDex.WorkFlowManageOper.WFGetSecondNodeMenByStationAndRole(param.caseInfo.FlowName, param.caseInfo.UserID.ToString(), param.caseInfo.Station, param.caseInfo.AddappointHandRols);

                if (string.IsNullOrEmpty(undertakemanNotExite))
                {
                    return undertakeman;
                }

                string[] undertakemanArray;

                undertakemanArray = undertakemanNotExite.Split(',');
                undertakemanList = new List<string>();
                foreach (string s in undertakemanArray)
                {
                    if (!undertakeman.Contains(s))
                    {
                        undertakemanList.Add(s);
                    }
                }

                if (undertakemanList.Count > 0)
                {
                    undertakeman = undertakeman + "," + string.Join(",", undertakemanList);
                }
                return undertakeman;
            }
            catch
            {
                return undertakeman;
            }
        }
    }
}
